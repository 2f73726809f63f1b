// Stand-in for the Android framework (Xamarin's Mono.Android), not the real one: Activity,
// Application and AlertDialog. The lifecycle is driven by Android.App.Device (Host.cs).
using System;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
    }

    public class Application : Context
    {
        static readonly Application instance = new Application();

        internal Application() { }

        /// <summary>The application context.</summary>
        public static Context Context => instance;
    }

    public class Activity : Context
    {
        internal bool resumed;
        internal readonly IBinder token = new Android.OS.Binder();

        /// <summary>The title starts as the [Activity] label, as on Android.</summary>
        public Activity() { Title = GetType().GetCustomAttribute<ActivityAttribute>()?.Label; }

        public Intent Intent { get; set; }
        public string Title { get; set; }
        public bool IsFinishing { get; internal set; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public Window Window { get; } = new Window();
        /// <summary>The view tree set by SetContentView (for the device's screen).</summary>
        public View ContentView { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }
        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// The saved state is always null in this stub, unlike Android, which passes the bundle
        /// saved before the activity was recreated.
        /// </summary>
        internal void Create() => OnCreate(null);
        internal void Resume() { resumed = true; OnResume(); }
        internal void Pause() { resumed = false; OnPause(); }

        internal void Destroy()
        {
            OnDestroy();
            if (ContentView != null)
                ContentView.token = null;
        }

        public void SetContentView(int layoutResID)
        {
            if (ContentView != null)
                ContentView.token = null;
            ContentView = LayoutInflater.Inflate(layoutResID, null);
            ContentView.token = token;
        }

        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>Runs the action now on the UI thread, else queues it for the UI thread.</summary>
        public void RunOnUiThread(Action action) => Device.RunOnUiThread(action);
        public void Finish() => Device.Finish(this);
        /// <summary>
        /// The request code is ignored and the request is only recorded by the device in this stub,
        /// unlike Android, which shows the permission prompt and later reports the outcome to the
        /// activity.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) => Device.Request(permissions);
    }

    public class AlertDialog : Java.Lang.Object
    {
        EventHandler<DialogClickEventArgs> positive, negative;
        internal Context context;

        AlertDialog() { }

        public string Title { get; private set; }
        public View View { get; private set; }
        public string PositiveButtonText { get; private set; }
        public string NegativeButtonText { get; private set; }
        public bool IsShowing { get; internal set; }

        public void Show() => Device.Show(this);
        public void Dismiss() => Device.Dismiss(this);

        /// <summary>A button press: its handler gets the dialog as sender, then the dialog closes.</summary>
        internal void Press(bool positiveButton)
        {
            if ((positiveButton ? PositiveButtonText : NegativeButtonText) == null)
                throw new InvalidOperationException("The dialog has no " + (positiveButton ? "positive" : "negative") + " button.");
            (positiveButton ? positive : negative)?.Invoke(this, new DialogClickEventArgs(positiveButton ? -1 : -2));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, positiveText, negativeText;
            View view;
            EventHandler<DialogClickEventArgs> positive, negative;

            public Builder(Context context) { this.context = context; }

            /// <summary>The icon is not drawn by the stand-in.</summary>
            public Builder SetIconAttribute(int attrId) => this;
            public Builder SetTitle(int titleId) => SetTitle(context.GetString(titleId));
            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(context.GetString(textId), handler);
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { positiveText = text; positive = handler; return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(context.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { negativeText = text; negative = handler; return this; }

            public AlertDialog Create() => new AlertDialog
            {
                context = context, Title = title, View = view,
                PositiveButtonText = positiveText, positive = positive,
                NegativeButtonText = negativeText, negative = negative
            };
        }
    }
}
