// Stand-in for the Android framework (Xamarin's Mono.Android), not the real one: the device side.
// It holds the activity stack, dialogs, toasts, intents handed to other apps, focus, keyboard, the
// UI queue and the device's settings; the start program (stubs/Device) and the tests drive it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.App
{
    public static class Device
    {
        static readonly object gate = new object();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<AlertDialog> dialogs = new List<AlertDialog>();
        static readonly List<string> toasts = new List<string>();
        static readonly List<Intent> handedOn = new List<Intent>();
        static readonly List<string> requested = new List<string>();
        static ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        static int uiThread = -1;
        static View focused;
        static bool keyboard, shownExplicitly, shownForced;
        static string dataFolder = Path.Combine(Path.GetTempPath(), "android-device");

        internal static int WidthPx = 1080, HeightPx = 1920;
        internal static float Density = 2.625f;
        internal static double? Latitude, Longitude;
        internal static bool LocationPermission = true, NotificationsEnabled = true, MapsApp = true;

        /// <summary>
        /// A fresh device (the app's process starts anew): clears all state, uses dataFolder
        /// (created if missing) and makes the calling thread the UI thread. Phone: 411x731 dp at
        /// density 2.625; tablet: 1280x800 dp at density 2. Without mapsApp the device has only its browser.
        /// </summary>
        public static void Reset(string dataFolder, bool tablet = false, double? latitude = null, double? longitude = null,
            bool locationPermission = true, bool notificationsEnabled = true, bool mapsApp = true)
        {
            lock (gate)
            {
                stack.Clear();
                dialogs.Clear();
                toasts.Clear();
                handedOn.Clear();
                requested.Clear();
                queue = new ConcurrentQueue<Action>();
                focused = null;
                keyboard = shownExplicitly = shownForced = false;
                Device.dataFolder = Path.GetFullPath(dataFolder);
                Directory.CreateDirectory(Device.dataFolder);
                WidthPx = tablet ? 2560 : 1080;
                HeightPx = tablet ? 1600 : 1920;
                Density = tablet ? 2f : 2.625f;
                Latitude = latitude;
                Longitude = longitude;
                LocationPermission = locationPermission;
                NotificationsEnabled = notificationsEnabled;
                MapsApp = mapsApp;
                Build.Manufacturer = "Generic";
                Build.Model = tablet ? "Tablet" : "Phone";
                Build.VERSION.Release = "10";
                uiThread = System.Environment.CurrentManagedThreadId;
            }
            SharedPreferences.Forget();
        }

        /// <summary>Starts the app's [Activity(MainLauncher = true)] and runs the pending UI work.</summary>
        public static Activity StartLauncher()
        {
            Assembly app = AppResources.AppAssembly ?? throw new InvalidOperationException("The app assembly (with ResourceDesignerAttribute) is not loaded.");
            Type launcher = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true) ?? throw new InvalidOperationException("The app has no launcher activity.");
            Application.Context.StartActivity(new Intent(Application.Context, launcher));
            RunPending();
            return Current;
        }

        public static Activity Current { get { lock (gate) return stack.LastOrDefault(); } }
        public static IReadOnlyList<Activity> Stack { get { lock (gate) return stack.ToArray(); } }
        /// <summary>Shown and not dismissed, the newest last.</summary>
        public static IReadOnlyList<AlertDialog> Dialogs { get { lock (gate) return dialogs.ToArray(); } }
        public static IReadOnlyList<string> Toasts { get { lock (gate) return toasts.ToArray(); } }
        /// <summary>Intents given to other apps (the browser, the maps app).</summary>
        public static IReadOnlyList<Intent> HandedOn { get { lock (gate) return handedOn.ToArray(); } }
        public static IReadOnlyList<string> RequestedPermissions { get { lock (gate) return requested.ToArray(); } }
        public static bool KeyboardShown { get { lock (gate) return keyboard; } }

        /// <summary>The view with the focus, while it is in a shown window.</summary>
        public static View Focused { get { View view = focused; return view?.WindowToken != null ? view : null; } }

        /// <summary>The back key: closes the newest dialog, else goes to the current activity.</summary>
        public static void Back()
        {
            AlertDialog dialog = Dialogs.LastOrDefault();
            if (dialog != null)
                dialog.Dismiss();
            else
                Current?.OnBackPressed();
        }

        /// <summary>Presses the positive or negative button of the newest dialog.</summary>
        public static void PressDialogButton(bool positive)
        {
            (Dialogs.LastOrDefault() ?? throw new InvalidOperationException("No dialog is shown.")).Press(positive);
        }

        /// <summary>The app's process ends: every activity is paused and destroyed, top first.</summary>
        public static void Quit()
        {
            for (Activity top = Current; top != null; top = Current)
                Remove(top, false);
            foreach (AlertDialog dialog in Dialogs)
                dialog.Dismiss();
            lock (gate)
            {
                focused = null;
                keyboard = shownExplicitly = shownForced = false;
            }
        }

        /// <summary>Runs the queued UI actions on the calling thread.</summary>
        public static void RunPending()
        {
            while (queue.TryDequeue(out Action action))
                action();
        }

        /// <summary>Keeps running queued UI actions until the time is up.</summary>
        public static void Pump(TimeSpan time)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                RunPending();
                Thread.Sleep(TimeSpan.FromMilliseconds(Math.Max(0, Math.Min(20, (time - watch.Elapsed).TotalMilliseconds))));
            }
            while (watch.Elapsed < time);
            RunPending();
        }

        internal static string DataDir(string sub) => Directory.CreateDirectory(Path.Combine(dataFolder, sub)).FullName;

        internal static void RunOnUiThread(Action action)
        {
            if (System.Environment.CurrentManagedThreadId == uiThread)
                action();
            else
                queue.Enqueue(action);
        }

        internal static void Post(Action action) => queue.Enqueue(action);

        /// <summary>
        /// An explicit intent starts its activity on top (OnCreate, OnResume; the one below is paused,
        /// and removed when it was started with NoHistory). ACTION_VIEW of http(s) without a package
        /// goes to the browser, of google.navigation with the maps package or none to the maps app;
        /// anything else has no app here.
        /// </summary>
        internal static void StartActivity(Intent intent)
        {
            Type type = intent.TargetType;
            if (type == null)
            {
                string scheme = intent.Data?.Scheme?.ToLowerInvariant();
                bool browser = intent.Package == null && (scheme == "http" || scheme == "https");
                bool maps = MapsApp && (intent.Package == null || intent.Package == "com.google.android.apps.maps") && scheme == "google.navigation";
                if (intent.Action != Intent.ActionView || (!browser && !maps))
                    throw new ActivityNotFoundException("No Activity found to handle " + intent);
                lock (gate)
                    handedOn.Add(intent);
                return;
            }
            if (!typeof(Activity).IsAssignableFrom(type))
                throw new ActivityNotFoundException("Unable to find explicit activity class " + type.FullName);
            Activity below = Current;
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            if (below != null && below.resumed)
                below.Pause();
            lock (gate)
                stack.Add(activity);
            activity.Create();
            if (!activity.IsFinishing && Current == activity)
                activity.Resume();
            if (below != null && Stack.Contains(below) && Stack.Contains(activity) && (below.Intent.Flags & ActivityFlags.NoHistory) != 0)
                Remove(below, false);
        }

        internal static void Finish(Activity activity)
        {
            activity.IsFinishing = true;
            if (Stack.Contains(activity))
                Remove(activity, true);
        }

        static void Remove(Activity activity, bool resumeBelow)
        {
            activity.IsFinishing = true;
            if (activity.resumed)
                activity.Pause();
            bool wasTop = Current == activity;
            lock (gate)
                stack.Remove(activity);
            Activity top = Current;
            if (resumeBelow && wasTop && top != null && !top.resumed)
                top.Resume();
            Destroy(activity);
        }

        static void Destroy(Activity activity)
        {
            activity.Destroy();
            foreach (AlertDialog dialog in Dialogs.Where(d => d.context == activity))
                dialog.Dismiss();
        }

        /// <summary>A dialog needs the window of an activity, as on Android; one built on the application context throws.</summary>
        internal static void Show(AlertDialog dialog)
        {
            if (!(dialog.context is Activity))
                throw new Java.Lang.RuntimeException("Unable to add window -- token null is not valid; is your activity running?");
            lock (gate)
            {
                if (dialog.IsShowing)
                    return;
                dialog.IsShowing = true;
                dialogs.Add(dialog);
                if (dialog.View != null)
                    dialog.View.token = new Android.OS.Binder();
            }
        }

        /// <summary>Closes the dialog; when it had the focus, the focus and the keyboard go with it.</summary>
        internal static void Dismiss(AlertDialog dialog)
        {
            lock (gate)
            {
                if (!dialog.IsShowing)
                    return;
                dialog.IsShowing = false;
                dialogs.Remove(dialog);
                if (dialog.View == null)
                    return;
                if (focused != null && focused.WindowToken == dialog.View.token)
                {
                    focused = null;
                    keyboard = shownExplicitly = shownForced = false;
                }
                dialog.View.token = null;
            }
        }

        internal static void Toast(string text) { lock (gate) toasts.Add(text); }
        internal static void Request(string[] permissions) { lock (gate) requested.AddRange(permissions); }

        /// <summary>Moves the focus to the view: the old one gets FocusChange(false), the new one (true).</summary>
        internal static bool Focus(View view)
        {
            View old = Focused;
            if (old == view)
                return true;
            focused = view;
            old?.RaiseFocusChange(false);
            view.RaiseFocusChange(true);
            return true;
        }

        internal static bool ShowKeyboard(ShowFlags flags)
        {
            lock (gate)
            {
                shownExplicitly |= (flags & ShowFlags.Implicit) == 0 || (flags & ShowFlags.Forced) != 0;
                shownForced |= (flags & ShowFlags.Forced) != 0;
                keyboard = true;
                return true;
            }
        }

        /// <summary>Android's rules: ImplicitOnly keeps an explicitly shown keyboard, NotAlways a forced one.</summary>
        internal static bool HideKeyboard(HideSoftInputFlags flags)
        {
            lock (gate)
            {
                if (!keyboard || ((flags & HideSoftInputFlags.ImplicitOnly) != 0 && shownExplicitly)
                    || ((flags & HideSoftInputFlags.NotAlways) != 0 && shownForced))
                    return false;
                keyboard = shownExplicitly = shownForced = false;
                return true;
            }
        }
    }
}
