// Stand-in for the Android framework (Xamarin's Mono.Android, AndroidX, Firebase), not the real
// one: OS, net, graphics, location, util, text, manifest/framework constants, notifications and
// the push service token.
using System;
using System.Globalization;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.Res;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Internet = "android.permission.INTERNET";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string WriteSettings = "android.permission.WRITE_SETTINGS";
            public const string WriteSecureSettings = "android.permission.WRITE_SECURE_SETTINGS";
        }
    }

    /// <summary>The framework's resources (android.R).</summary>
    public static class Resource
    {
        public static class Attribute
        {
            public const int AlertDialogIcon = 0x01010355;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleSpinnerItem = 0x01090008;
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }
    public interface IBinder { }
    internal sealed class Binder : Java.Lang.Object, IBinder { }

    public static class Build
    {
        /// <summary>
        /// Build values default to fixed strings in this stub, where Android reports those of the
        /// device it runs on.
        /// </summary>
        public static string Manufacturer { get; internal set; } = "Generic";
        public static string Model { get; internal set; } = "Phone";

        public static class VERSION
        {
            public static string Release { get; internal set; } = "10";
        }
    }

    /// <summary>The shared ("external") storage lives in external/ of the device's data folder.</summary>
    public static class Environment
    {
        public const string MediaMounted = "mounted";
        public const string MediaMountedReadOnly = "mounted_ro";

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.DataDir("external"));
        public static Java.IO.File RootDirectory => new Java.IO.File("/system");
        /// <summary>
        /// The storage state is always mounted and the storage is never removable in this stub,
        /// where Android reports the state of the real storage.
        /// </summary>
        public static string ExternalStorageState => MediaMounted;
        public static bool IsExternalStorageRemovable => false;
        public static bool IsExternalStorageEmulated => true;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        /// <summary>The part before the first ':' when no '/', '?' or '#' comes before it, else null.</summary>
        public string Scheme
        {
            get
            {
                int colon = text.IndexOfAny(new[] { ':', '/', '?', '#' });
                return colon > 0 && text[colon] == ':' ? text.Substring(0, colon) : null;
            }
        }

        public override string ToString() => text;
    }
}

namespace Android.Graphics
{
    public enum TypefaceStyle { Normal = 0, Bold = 1 }

    public class Typeface : Java.Lang.Object
    {
        readonly string asset;

        Typeface(string asset, TypefaceStyle style) { this.asset = asset; Style = style; }

        public TypefaceStyle Style { get; }

        /// <summary>Opens the font asset; a missing one throws RuntimeException as on Android.</summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            try
            {
                using (mgr.Open(path)) { }
            }
            catch (IOException)
            {
                throw new Java.Lang.RuntimeException("Font asset not found " + path);
            }
            return new Typeface(path, TypefaceStyle.Normal);
        }

        internal Typeface WithStyle(TypefaceStyle style) => new Typeface(asset, style);
        public override string ToString() => asset + (Style == TypefaceStyle.Bold ? " (bold)" : "");
    }

    public struct Color
    {
        Color(int argb)
        {
            A = (byte)(argb >> 24);
            R = (byte)(argb >> 16);
            G = (byte)(argb >> 8);
            B = (byte)argb;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        /// <summary>"#RRGGBB" (opaque) or "#AARRGGBB".</summary>
        public static Color ParseColor(string colorString)
        {
            // Android's parseColor also accepts colour names such as "red" or "gray"; this stub
            // accepts only the two hex forms, and it throws ArgumentException instead of Android's
            // IllegalArgumentException.
            if (colorString == null || !colorString.StartsWith("#") || (colorString.Length != 7 && colorString.Length != 9)
                || !uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
                throw new ArgumentException("Unknown color");
            return new Color((int)(colorString.Length == 7 ? value | 0xFF000000 : value));
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal Drawable() { }

        public int Alpha { get; private set; } = 255;
        public void SetAlpha(int alpha) => Alpha = alpha;
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        internal Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        internal LocationManager() { }

        /// <summary>The device's position; null when it has none or the app may not know it.</summary>
        public Location GetLastKnownLocation(string provider) => Device.LocationPermission && Device.Latitude.HasValue && Device.Longitude.HasValue
            ? new Location(Device.Latitude.Value, Device.Longitude.Value) : null;
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public class DisplayMetrics : Java.Lang.Object
    {
        internal DisplayMetrics() { }

        public int WidthPixels => Device.WidthPx;
        public int HeightPixels => Device.HeightPx;
        public float Density => Device.Density;
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, NumberFlagDecimal = 0x2000 }
}

namespace Android.Telephony
{
    // The namespace is imported by the app; nothing of it is used.
    internal static class TelephonyNamespace { }
}

namespace AndroidX.Core.App
{
    public class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat() { }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public bool AreNotificationsEnabled() => Device.NotificationsEnabled;
    }
}

namespace Firebase.Iid
{
    /// <summary>Stand-in for the push service: a token of this device install, kept in the data folder.</summary>
    public class FirebaseInstanceId : Java.Lang.Object
    {
        static readonly object gate = new object();

        FirebaseInstanceId() { }

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Token
        {
            get
            {
                lock (gate)
                {
                    // The push service can give null until a token has been fetched; this stub
                    // makes a random token on the first read and keeps it in the data folder, so
                    // later reads on the same device data return the same token.
                    string file = Path.Combine(Device.DataDir("files"), "push_token");
                    if (!File.Exists(file))
                        File.WriteAllText(file, "stand-in:" + Guid.NewGuid().ToString("N"));
                    return File.ReadAllText(file);
                }
            }
        }
    }
}
