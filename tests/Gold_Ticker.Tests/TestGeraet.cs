/*
 * Sets up each test's device and back end and tears them down again. The constructor resets the
 * device on a fresh data folder. It then either starts a BackendServer on data prepared in that
 * folder and points the app's server addresses at it, or points them at a closed port. Dispose
 * quits the device, stops the server and deletes the folder. Device, the app's addresses and its
 * model lists are process-wide, which is why the assembly turns off parallel test runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gold_Ticker.Tests
{
    /// <summary>
    /// A fresh device of the Android stand-in with the back end stand-in on a loopback port,
    /// started the way stubs/Device starts the app.
    /// </summary>
    sealed class TestGeraet : IDisposable
    {
        /// <summary>
        /// Runs once when the test assembly loads, before any test, so German number and date
        /// formats hold even in tests that never create a device.
        /// </summary>
        [ModuleInitializer]
        internal static void Deutsch()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("de-DE");
        }

        /// <summary>
        /// A new folder per instance, with the server's files in its server subfolder.
        /// </summary>
        public readonly string Daten = Path.Combine(Path.GetTempPath(), "gold-ticker-test-" + Guid.NewGuid().ToString("N"));
        public BackendServer Server;
        /// <summary>
        /// The device settings are kept so that Neustart can reset the device the same way.
        /// </summary>
        readonly bool tablet;
        readonly double? breite, laenge;
        readonly bool standortRecht, kartenApp;

        public TestGeraet(bool tablet = false, double? breite = null, double? laenge = null, bool standortRecht = true, bool offline = false, bool kartenApp = true)
        {
            this.tablet = tablet;
            this.breite = breite;
            this.laenge = laenge;
            this.standortRecht = standortRecht;
            this.kartenApp = kartenApp;
            // The device is reset before any server address is set, on the folder that Dispose
            // later deletes.
            Device.Reset(Daten, tablet, breite, laenge, standortRecht, mapsApp: kartenApp);
            if (offline)
                Offline();
            else
            {
                // The server's data is prepared inside the device folder, and the app's addresses
                // take Server.BaseUrl only after Start.
                Server = new BackendServer(DeviceStart.Start.ServerDaten(Daten));
                Server.Start();
                DeviceStart.Start.ServerAdressenSetzen(Server.BaseUrl);
            }
        }

        /// <summary>
        /// Tests write here to change what the server returns.
        /// </summary>
        public string ServerDatei(string name) => Path.Combine(Daten, "server", name);

        public void Offline()
        {
            DeviceStart.Start.ServerAdressenSetzen("http://127.0.0.1:" + DeviceStart.Start.GeschlossenerPort());
        }

        public Activity Starten() => Device.StartLauncher();

        /// <summary>
        /// Ends the app's process and starts it again on the same data folder.
        /// </summary>
        public Activity Neustart()
        {
            // The server is left running across the restart.
            Device.Quit();
            Device.Reset(Daten, tablet, breite, laenge, standortRecht, mapsApp: kartenApp);
            return Starten();
        }

        public static ListView Liste => Finde<ListView>(Device.Current.ContentView);

        /// <summary>
        /// Depth-first search that returns the first match. A ListView's children are not searched;
        /// its rows are reached through Rows instead.
        /// </summary>
        public static T Finde<T>(View view) where T : View
        {
            if (view is T treffer)
                return treffer;
            if (view is ViewGroup gruppe && !(view is ListView))
            {
                for (int i = 0; i < gruppe.ChildCount; i++)
                {
                    T kind = Finde<T>(gruppe.GetChildAt(i));
                    if (kind != null)
                        return kind;
                }
            }
            return null;
        }

        public static T Zeile<T>(int zeile, int id) where T : View => Liste.Rows[zeile].FindViewById<T>(id);

        public static string Text(int zeile, int id) => Zeile<TextView>(zeile, id).Text;

        /// <summary>
        /// Runs the device's UI work until the condition holds (at most 10 s).
        /// </summary>
        public static void Warten(Func<bool> bedingung)
        {
            // Up to 200 rounds of 50 ms pumping, about 10 s. The final assert fails the test if
            // the condition never held.
            for (int i = 0; i < 200 && !bedingung(); i++)
                Device.Pump(TimeSpan.FromMilliseconds(50));
            Assert.True(bedingung());
        }

        public void Dispose()
        {
            Device.Quit();
            // Server is null when the device was created offline.
            Server?.Dispose();
            Directory.Delete(Daten, true);
        }
    }
}
