// The start: plays the device's part for the app on the Android stand-in (stubs/Mono.Android).
// It starts the back end stand-in (stubs/Server) unless --offline, points the app's server
// addresses at it, starts the launcher activity, then reads one command a line and prints the
// screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Gold_Ticker;
using Gold_Ticker.Class;
using Server;
using Geraet = Android.App.Device;

namespace DeviceStart
{
    public static class Start
    {
        /// <summary>
        /// Points every server address of the app at basis ("http://127.0.0.1:PORT"); the paths
        /// and queries stay as the app names them.
        /// </summary>
        public static void ServerAdressenSetzen(string basis)
        {
            Produkt.DownloadUrl = basis + new Uri(Produkt.DownloadUrl).PathAndQuery;
            Service.DownloadUrl = basis + new Uri(Service.DownloadUrl).PathAndQuery;
            Niederlassung.DownloadUrl = basis + new Uri(Niederlassung.DownloadUrl).PathAndQuery;
            MenuDatenschutz.DownloadUrl = basis + new Uri(MenuDatenschutz.DownloadUrl).PathAndQuery;
            LondonSpot.ServerUrl = basis + new Uri(LondonSpot.ServerUrl).PathAndQuery;
            Favorit.AlarmUrl = basis + new Uri(Favorit.AlarmUrl).PathAndQuery;
        }

        /// <summary>
        /// A loopback port that nothing listens on: the address of an unreachable server.
        /// </summary>
        public static int GeschlossenerPort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The back end's data files in the device folder, copied from stubs/Server/Data the first
        /// time, so a price can be edited there while the app runs.
        /// </summary>
        public static string ServerDaten(string datenOrdner)
        {
            string ordner = Path.Combine(datenOrdner, "server");
            if (!Directory.Exists(ordner))
            {
                Directory.CreateDirectory(ordner);
                foreach (string datei in Directory.GetFiles(BackendServer.DefaultDataFolder))
                {
                    File.Copy(datei, Path.Combine(ordner, Path.GetFileName(datei)));
                }
            }
            return ordner;
        }

        static int Main(string[] args)
        {
            CultureInfo deutsch = new CultureInfo("de-DE");
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = deutsch;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = deutsch;

            bool tablet = false, offline = false, standortRecht = true;
            double? breite = null, laenge = null;
            string daten = Path.Combine(Path.GetTempPath(), "gold-ticker-device");
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--tablet": tablet = true; break;
                    case "--offline": offline = true; break;
                    case "--no-location-permission": standortRecht = false; break;
                    case "--data": daten = Path.GetFullPath(args[++i]); break;
                    case "--location":
                        string[] teile = args[++i].Split(',');
                        breite = double.Parse(teile[0], CultureInfo.InvariantCulture);
                        laenge = double.Parse(teile[1], CultureInfo.InvariantCulture);
                        break;
                    default:
                        Console.Error.WriteLine("usage: [--tablet] [--offline] [--location LAT,LON] [--no-location-permission] [--data DIR]");
                        return 2;
                }
            }

            Geraet.Reset(daten, tablet, breite, laenge, standortRecht);
            BackendServer server = null;
            if (offline)
            {
                ServerAdressenSetzen("http://127.0.0.1:" + GeschlossenerPort());
            }
            else
            {
                server = new BackendServer(ServerDaten(daten));
                server.Start();
                ServerAdressenSetzen(server.BaseUrl);
                Console.WriteLine("back end: " + server.BaseUrl + " (data: " + Path.Combine(daten, "server") + ")");
            }

            Bildschirm bildschirm = new Bildschirm();
            Geraet.StartLauncher();
            bildschirm.Zeigen();
            string zeile;
            while ((zeile = Console.ReadLine()) != null)
            {
                zeile = zeile.Trim();
                if (zeile == "")
                    continue;
                if (zeile == "quit")
                    break;
                try
                {
                    Befehl(zeile);
                    Geraet.RunPending();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("! " + ex.GetType().Name + ": " + ex.Message);
                }
                bildschirm.Zeigen();
                if (Geraet.Current == null)
                    break;
            }
            Geraet.Quit();
            server?.Dispose();
            return 0;
        }

        static void Befehl(string zeile)
        {
            string[] teile = zeile.Split(' ', 2);
            string rest = teile.Length > 1 ? teile[1] : "";
            switch (teile[0])
            {
                case "click":
                    string[] ziel = rest.Split(' ');
                    if (ziel.Length > 1)
                        Bildschirm.ZeileKlicken(ziel[0], int.Parse(ziel[1]));
                    else
                        Bildschirm.Finde(ziel[0]).PerformClick();
                    break;
                case "select":
                    string[] wahl = rest.Split(' ', 2);
                    Spinner spinner = (Spinner)Bildschirm.Finde(wahl[0]);
                    for (int i = 0; i < spinner.Adapter.Count; i++)
                    {
                        if (spinner.Adapter.GetView(i, null, spinner) is TextView text && text.Text == wahl[1])
                        {
                            spinner.SetSelection(i);
                            return;
                        }
                    }
                    throw new ArgumentException("no entry " + wahl[1]);
                case "type":
                    ((TextView)Geraet.Focused).Text += rest;
                    break;
                case "key":
                    Geraet.Focused.DispatchKey((Keycode)Enum.Parse(typeof(Keycode), rest, true));
                    break;
                case "dialog":
                    Geraet.PressDialogButton(rest == "ok");
                    break;
                case "back":
                    Geraet.Back();
                    break;
                case "wait":
                    Geraet.Pump(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    break;
                case "screen":
                    break;
                default:
                    throw new ArgumentException("unknown command " + teile[0]);
            }
        }
    }
}
