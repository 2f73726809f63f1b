using Android.OS;

namespace Gold_Ticker.Droid
{
    /// <summary>
    /// Gerätedaten, die mit den Preisalarmen an den Server gehen.
    /// </summary>
    public class FirebaseIIDService
    {
        internal static string HoleDeviceInfos()
        {
            return Build.Manufacturer + " " + Build.Model;
        }

        internal static string HoleBaseOS()
        {
            return "Android " + Build.VERSION.Release;
        }
    }
}
