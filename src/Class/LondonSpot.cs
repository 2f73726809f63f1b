/*
 * Fetches the London spot prices of gold, silver, platinum and palladium in USD and EUR from one
 * ';'-separated server string. Each value is formatted for display with two decimals and a
 * currency sign. setActiveSpot copies the selected metal's pair into ActiveSpot_USD and
 * ActiveSpot_EUR, so it shows fresh values only when called after LoadFromServer. JobScheduler can
 * repeat such a load at an interval such as RefreshIntervall. The raw string can also be cached in
 * Android shared preferences.
 */
using Android.App;
using Android.Content;
using Android.Preferences;

using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Gold_Ticker.Class
{
    public class LondonSpot
    {
        static public string Gold_USD { get; private set; } = "";
        static public string Silber_USD { get; private set; } = "";
        static public string Platin_USD { get; private set; } = "";
        static public string Palladium_USD { get; private set; } = "";

        static public string Gold_EUR { get; private set; } = "";
        static public string Silber_EUR { get; private set; } = "";
        static public string Platin_EUR { get; private set; } = "";
        static public string Palladium_EUR { get; private set; } = "";

        static internal string ServerUrl { get; set; } = "https://app-data.metals-dealer.example/londonspot/getAll.aspx?mode=native";
        static public string LastUpdate { get; private set; } = "";

        static public TimeSpan RefreshIntervall { get; private set; } = TimeSpan.FromSeconds(30);

        static public SpotKategorie ActiveSpotKat { get; private set; }
        static public string ActiveSpot_USD { get; private set; } = "";
        static public string ActiveSpot_EUR { get; private set; } = "";

        public LondonSpot()
        {
            LoadFromServer();
        }

        /// <summary>
        /// Runs the action synchronously and then waits for the interval, so the time between runs
        /// is the interval plus the action's run time. An exception from the action ends the
        /// returned task.
        /// </summary>
        public static async Task JobScheduler(Action action, TimeSpan interval)
        {
            while (true)
            {
                // Run action
                action();

                // Create delay
                Task delayTask = Task.Delay(interval);
                try
                {
                    // Wait
                    await delayTask;
                }
                // Break the loop when it gets canceled
                catch (TaskCanceledException) { break; }
            }
        }

        /// <summary>
        /// SpotKategorie.Null keeps the current category and only refreshes its values, for example
        /// after a reload. RHODIUM has no spot price here, so both strings become empty.
        /// </summary>
        public static void setActiveSpot(SpotKategorie kat)
        {
            if (kat == SpotKategorie.Null)
            {
                kat = ActiveSpotKat;
            }
            else
            {
                ActiveSpotKat = kat;
            }

            if (kat == SpotKategorie.GOLD)
            {
                ActiveSpot_USD = Gold_USD;
                ActiveSpot_EUR = Gold_EUR;
            }
            if (kat == SpotKategorie.SILBER)
            {
                ActiveSpot_USD = Silber_USD;
                ActiveSpot_EUR = Silber_EUR;
            }
            if (kat == SpotKategorie.PLATIN)
            {
                ActiveSpot_USD = Platin_USD;
                ActiveSpot_EUR = Platin_EUR;
            }
            if (kat == SpotKategorie.PALLADIUM)
            {
                ActiveSpot_USD = Palladium_USD;
                ActiveSpot_EUR = Palladium_EUR;
            }
            if (kat == SpotKategorie.RHODIUM)
            {
                ActiveSpot_USD = "";
                ActiveSpot_EUR = "";
            }
        }

        /// <summary>
        /// The download blocks the calling thread. The reply must hold at least eight ';'-separated
        /// values, ordered Gold USD, Gold EUR, Silber USD, Silber EUR, Platin, then Palladium.
        /// Fewer values, or any failure, clear all eight prices to "", and LastUpdate keeps its old
        /// value.
        /// </summary>
        public static void LoadFromServer()
        {
            WebClient webClient = new WebClient();

            try
            {
                MemoryStream stream = new MemoryStream(webClient.DownloadData(ServerUrl));
                StreamReader reader = new StreamReader(stream);

                string spotString = reader.ReadToEnd();
                stream.Close();
                string[] spotEinzel = spotString.Split(';');
                Gold_USD = GetSecondDigit(spotEinzel[0]) + " " + "$";
                Gold_EUR = GetSecondDigit(spotEinzel[1]) + " " + "€";
                Silber_USD = GetSecondDigit(spotEinzel[2]) + " " + "$";
                Silber_EUR = GetSecondDigit(spotEinzel[3]) + " " + "€";
                Platin_USD = GetSecondDigit(spotEinzel[4]) + " " + "$";
                Platin_EUR = GetSecondDigit(spotEinzel[5]) + " " + "€";
                Palladium_USD = GetSecondDigit(spotEinzel[6]) + " " + "$";
                Palladium_EUR = GetSecondDigit(spotEinzel[7]) + " " + "€";
                LastUpdate = DateTime.Now.ToString("yyyyMMdd HH:mm:ss:fff");
            }
            catch (Exception)
            {
                Gold_USD = "";
                Gold_EUR = "";
                Silber_USD = "";
                Silber_EUR = "";
                Platin_USD = "";
                Platin_EUR = "";
                Palladium_USD = "";
                Palladium_EUR = "";
            }
        }

        /// <summary>
        /// Pads a single decimal digit after a comma, so "1850,5" becomes "1850,50". "1850,55",
        /// "1850", and text with more than one comma are returned unchanged.
        /// </summary>
        private static string GetSecondDigit(string v)
        {
            string erg = "";
            var t = v.Split(',');
            if (t.Length == 2)
            {
                if (t[1].Length == 1)
                {
                    erg = v + "0";
                }
                else
                {
                    return v;
                }
            }
            else
            {
                return v;
            }
            return erg;
        }

        /// <summary>
        /// Returns null on any system other than Android, and "" when nothing has been stored under
        /// "LondonSpotXML".
        /// </summary>
        public static string LoadFromLokalDevice(DeviceBSSystem system)
        {
            string ret = null;
            if (system == DeviceBSSystem.ANDROID)
            {
                try
                {
                    string xmlString = PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString("LondonSpotXML", "");
                    ret = xmlString;
                }
                catch (Exception)
                {
                    ret = null;
                }

            }
            return ret;
        }

        /// <summary>
        /// Uses Android shared preferences with no system check, and overwrites the previous value
        /// under the same key that LoadFromLokalDevice reads.
        /// </summary>
        public static void SaveToLokalDevice(string s)
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();
            editor.PutString("LondonSpotXML", s);
            editor.Commit();
        }
    }
}
