// Stand-in for the Android framework (Xamarin's Mono.Android), not the real one: Context, Intent,
// shared preferences, assets and the app's resources (found through ResourceDesignerAttribute and
// read from the Resources/ and Assets/ folders copied next to the app).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Locations;
using Android.Views.InputMethods;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";

        public Context ApplicationContext => Application.Context;
        public AssetManager Assets { get; } = new AssetManager();
        public Resources Resources => new Resources();

        public void StartActivity(Intent intent) => Device.StartActivity(intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        /// <summary>
        /// An id with no string resource throws a plain Java.Lang.RuntimeException in this stub,
        /// unlike Android, which throws Resources.NotFoundException.
        /// </summary>
        public string GetString(int resId) => AppResources.GetString(resId);

        /// <summary>
        /// Any name other than the input-method and location services gives null in this stub,
        /// unlike Android, which returns a manager for each of its system services; each call here
        /// also builds a new manager.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) =>
            name == InputMethodService ? new InputMethodManager() : name == LocationService ? new LocationManager() : null;

        /// <summary>
        /// Every permission other than the two location ones counts as granted in this stub, unlike
        /// Android, which checks the manifest and what the user has granted; the location ones
        /// follow the device's single LocationPermission setting.
        /// </summary>
        public Permission CheckSelfPermission(string permission)
        {
            bool location = permission == Manifest.Permission.AccessFineLocation || permission == Manifest.Permission.AccessCoarseLocation;
            return !location || Device.LocationPermission ? Permission.Granted : Permission.Denied;
        }

        /// <summary>A private file of the app, in files/ of the device's data folder.</summary>
        public Stream OpenFileOutput(string name, FileCreationMode mode) =>
            new FileStream(Path.Combine(Device.DataDir("files"), name), FileMode.Create, FileAccess.Write);

        public Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(Device.DataDir(type == null ? "external/files" : Path.Combine("external/files", type)));

        public Java.IO.File[] GetExternalFilesDirs(string type) => new[] { GetExternalFilesDir(type) };
        public Java.IO.File[] GetExternalMediaDirs() => new[] { new Java.IO.File(Device.DataDir("external/media")) };
    }

    [Flags]
    public enum ActivityFlags
    {
        NoAnimation = 0x10000,
        NewTask = 0x10000000,
        NoHistory = 0x40000000
    }

    public enum FileCreationMode { Private = 0 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        /// <summary>An explicit intent for the activity class type.</summary>
        public Intent(Context packageContext, Type type) { TargetType = type; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; }
        public Android.Net.Uri Data { get; }
        /// <summary>The activity class of an explicit intent (null for an implicit one).</summary>
        public Type TargetType { get; }
        public ActivityFlags Flags { get; private set; }
        public string Package { get; private set; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        Intent Put(string name, object value) { extras[name] = value; return this; }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out object v) ? v as string : null;
        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out object v) && v is int i ? i : defaultValue;

        public override string ToString() => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "")
            + (Package != null ? "pkg=" + Package + " " : "") + (TargetType != null ? "cmp=" + TargetType.FullName + " " : "") + "}";
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs(int which) { Which = which; }

        /// <summary>-1 for the positive button, -2 for the negative one.</summary>
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        internal AssetManager() { }

        /// <summary>Opens Assets/fileName next to the app; throws an IOException when it is missing.</summary>
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppResources.Root, "Assets", fileName));
    }

    public class Resources : Java.Lang.Object
    {
        internal Resources() { }

        public Configuration Configuration => new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics();
    }

    public class Configuration : Java.Lang.Object
    {
        internal Configuration()
        {
            ScreenWidthDp = (int)(Device.WidthPx / Device.Density);
            ScreenHeightDp = (int)(Device.HeightPx / Device.Density);
            SmallestScreenWidthDp = Math.Min(ScreenWidthDp, ScreenHeightDp);
        }

        public int SmallestScreenWidthDp { get; }
        public int ScreenWidthDp { get; }
        public int ScreenHeightDp { get; }
    }

    /// <summary>The app's Resource class (ids by type and name) and its resource files.</summary>
    internal static class AppResources
    {
        static readonly object gate = new object();
        static Assembly app;
        static readonly Dictionary<string, Dictionary<string, int>> tables = new Dictionary<string, Dictionary<string, int>>();
        static Dictionary<string, string> strings;

        internal static Assembly AppAssembly
        {
            get
            {
                lock (gate)
                {
                    if (app == null)
                    {
                        app = Find();
                        if (app == null)
                        {
                            try { Assembly.Load("Gold_Ticker.Droid"); } catch (IOException) { }
                            app = Find();
                        }
                    }
                    return app;
                }
            }
        }

        static Assembly Find() => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic
            && a.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>()?.IsApplication == true);

        /// <summary>The folder holding Resources/ and Assets/: the program's, else the app assembly's.</summary>
        internal static string Root
        {
            get
            {
                string folder = AppContext.BaseDirectory;
                if (!Directory.Exists(Path.Combine(folder, "Resources")) && AppAssembly != null)
                    folder = Path.GetDirectoryName(AppAssembly.Location);
                return folder;
            }
        }

        /// <summary>name -> id of one nested class of Resource (Layout, Id, String, Drawable, Raw...).</summary>
        static Dictionary<string, int> Table(string type)
        {
            lock (gate)
            {
                if (!tables.TryGetValue(type, out Dictionary<string, int> table))
                {
                    table = new Dictionary<string, int>();
                    var designer = AppAssembly?.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
                    Type nested = designer == null ? null : AppAssembly.GetType(designer.FullName)?.GetNestedType(type);
                    if (nested != null)
                    {
                        foreach (FieldInfo field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                        {
                            if (field.FieldType == typeof(int))
                                table[field.Name] = (int)field.GetValue(null);
                        }
                    }
                    tables[type] = table;
                }
                return table;
            }
        }

        /// <summary>The id of a resource by name (case-insensitive as a fallback), 0 when unknown.</summary>
        internal static int Id(string type, string name)
        {
            Dictionary<string, int> table = Table(type);
            if (table.TryGetValue(name, out int id))
                return id;
            return table.FirstOrDefault(e => string.Equals(e.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        }

        internal static string Name(string type, int id) => Table(type).FirstOrDefault(e => e.Value == id).Key;

        internal static string LayoutFile(int id)
        {
            string name = Name("Layout", id);
            string folder = Path.Combine(Root, "Resources", "layout");
            string file = name == null || !Directory.Exists(folder) ? null : Directory.EnumerateFiles(folder, "*.xml")
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
            return file ?? throw new Java.Lang.RuntimeException("Resource ID #0x" + id.ToString("x") + " is not a layout file");
        }

        internal static string GetString(int id) => (Name("String", id) is string name ? StringByName(name) : null)
            ?? throw new Java.Lang.RuntimeException("String resource ID #0x" + id.ToString("x") + " not found");

        internal static string StringByName(string name)
        {
            lock (gate)
            {
                if (strings == null)
                {
                    strings = new Dictionary<string, string>();
                    string folder = Path.Combine(Root, "Resources", "values");
                    foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0])
                    {
                        foreach (XElement s in XDocument.Load(file).Root.Elements("string"))
                            strings[(string)s.Attribute("name")] = Unescape(s.Value);
                    }
                }
                return strings.TryGetValue(name, out string value) ? value : null;
            }
        }

        /// <summary>Android's escapes in resource text: \n, \t, \', \" and \\.</summary>
        internal static string Unescape(string text)
        {
            var result = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    c = text[++i];
                    c = c == 'n' ? '\n' : c == 't' ? '\t' : c;
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }
}

namespace Android.Preferences
{
    using Android.Content;

    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => SharedPreferences.Default;
    }

    /// <summary>
    /// The default preferences: one XML file (Android's format) in shared_prefs/ of the device's
    /// data folder, read when first needed and written by Commit.
    /// </summary>
    internal sealed class SharedPreferences : ISharedPreferences
    {
        static readonly object gate = new object();
        static SharedPreferences current;
        readonly string file;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        SharedPreferences(string file)
        {
            this.file = file;
            if (!File.Exists(file))
                return;
            foreach (XElement e in XDocument.Load(file).Root.Elements("string"))
                values[(string)e.Attribute("name")] = e.Value;
        }

        internal static SharedPreferences Default
        {
            get { lock (gate) return current ??= new SharedPreferences(Path.Combine(Device.DataDir("shared_prefs"), "default_preferences.xml")); }
        }

        /// <summary>Drops the cache, so the file is read again (a new process).</summary>
        internal static void Forget() { lock (gate) current = null; }

        public string GetString(string key, string defValue) { lock (values) return values.TryGetValue(key, out string v) ? v : defValue; }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Write(Dictionary<string, string> changes)
        {
            lock (values)
            {
                foreach (KeyValuePair<string, string> change in changes)
                {
                    if (change.Value == null)
                        values.Remove(change.Key);
                    else
                        values[change.Key] = change.Value;
                }
                var map = new XElement("map", values.Select(v => new XElement("string", new XAttribute("name", v.Key), v.Value)));
                string temp = file + ".tmp";
                File.WriteAllText(temp, "<?xml version='1.0' encoding='utf-8' standalone='yes' ?>\n" + map);
                File.Move(temp, file, true);
            }
        }

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, string> changes = new Dictionary<string, string>();

            internal Editor(SharedPreferences owner) { this.owner = owner; }

            public ISharedPreferencesEditor PutString(string key, string value) => Set(key, value);

            ISharedPreferencesEditor Set(string key, string value)
            {
                lock (changes)
                    changes[key] = value;
                return this;
            }

            public bool Commit()
            {
                lock (changes)
                {
                    owner.Write(changes);
                    changes.Clear();
                }
                // This stub writes the file at once and always returns true; a failed write throws
                // from File.WriteAllText or File.Move instead of giving false as Android's Commit
                // does.
                return true;
            }
        }
    }
}
