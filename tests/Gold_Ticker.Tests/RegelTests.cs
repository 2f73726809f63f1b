/*
 * Checks the app's model rules directly, mostly through static methods and shared static state
 * such as Produkt.Items, the LondonSpot values and Favorit.Items. Tests that need HTTP or the
 * device folders build a TestGeraet, which also starts the back end on loopback, and the iOS and
 * settings tests also swap HOME through ImHeimordner. These statics outlive a test, so several
 * tests set them first themselves (Produkt.Items, the Distanzrechner URLs), and tests run one at a
 * time. Number and date texts are expected in German form, which TestGeraet's module initializer
 * sets for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Android.App;
using Android.Preferences;
using Gold_Ticker.Class;
using Xunit;

namespace Gold_Ticker.Tests
{
    /// <summary>
    /// The rules the jobs rest on, related cases grouped.
    /// </summary>
    public class RegelTests
    {
        /// <summary>
        /// Runs the test with a temporary home folder holding Documents and Library, the layout
        /// the iOS branches and Settings write into.
        /// </summary>
        static void ImHeimordner(Action<string> test)
        {
            // HOME is saved before it is replaced and is restored in finally, so later tests see
            // the original value even when the test throws. The folder is then deleted with
            // everything the test wrote into it.
            string home = Environment.GetEnvironmentVariable("HOME");
            // A new GUID per call keeps the folders of separate runs apart.
            string ordner = Path.Combine(Path.GetTempPath(), "gold-ticker-home-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(ordner, "Documents"));
            Directory.CreateDirectory(Path.Combine(ordner, "Library"));
            Environment.SetEnvironmentVariable("HOME", ordner);
            try
            {
                test(ordner);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(ordner, true);
            }
        }

        /// <summary>
        /// One fixed product whose sale price can be varied, because the pairing test tells
        /// products apart by that price. Its ids 1003 and 31 are the ones the Favorit and product
        /// lookups below search for.
        /// </summary>
        static Produkt Unze(string verkauf = "1.834,50") => new Produkt("1003", "31", "Goldbarren 1 Unze", "Goldbarren", verkauf, "1.790,20", "steuerfrei", "EUR", "14.12.2026 09:30 Uhr");

        [Fact]
        public void Favorit_Preisalarm_Grenze_Richtung_und_leerer_Wert()
        {
            // With a sale price of 1.834,50, a target of 2000 above it is expected to give the
            // operator gt, the status open and a button text in German format with two decimals.
            Favorit f = new Favorit(Unze());
            Assert.True(f.SetPriceAlert("2000"));
            Assert.Equal("gt", f.AlarmVglOperator);
            Assert.Equal("open", f.AlarmStatus);
            Assert.Equal("Mein Preisziel: 2.000,00 EUR", f.AlarmButtonText);
            // A target below the price flips the operator to lt, and both a dot and a comma are
            // accepted as the decimal separator.
            Assert.True(f.SetPriceAlert2("1500.5"));
            Assert.Equal("lt", f.AlarmVglOperator);
            Assert.Equal(1500.5, f.Alarmwert);
            Assert.True(f.SetPriceAlert2("1500,5"));
            Assert.Equal(1500.5, f.Alarmwert);
            // 99999 is the highest accepted target. 99999.5 is refused and clears status and
            // button text, and empty input and 100000 are refused as well.
            Assert.True(f.SetPriceAlert("99999"));
            Assert.False(f.SetPriceAlert("99999.5"));
            Assert.Equal("", f.AlarmStatus);
            Assert.Equal("", f.AlarmButtonText);
            Assert.False(f.SetPriceAlert(""));
            Assert.False(f.SetPriceAlert2("100000"));
            Assert.True(f.SetPriceAlert("2000"));
            // Deleting resets the value to 0 and empties the button text.
            f.DeletePriceAlert();
            Assert.Equal(0, f.Alarmwert);
            Assert.Equal("", f.AlarmButtonText);
        }

        [Fact]
        public void Favorit_gespeicherte_Form_und_Schluessel()
        {
            // The stored-form constructor looks the product up by its ids to fill Name, so
            // Produkt.Items is set here first and the expected name doesn't depend on what an
            // earlier test left in it.
            Produkt.Items = new List<Produkt> { Unze() };
            // Stored form is the ids, the target as German text, the operator and the status. The
            // value is parsed back to 1234.5 and the button text is rebuilt from it.
            Favorit geladen = new Favorit("1003", "31", "1.234,50", "lt", "open");
            Assert.Equal(1234.5, geladen.Alarmwert);
            Assert.Equal("Mein Preisziel: 1.234,50 EUR", geladen.AlarmButtonText);
            Assert.Equal("Goldbarren 1 Unze", geladen.Name);
            // A zero target with no operator or status yields no button text.
            Assert.Equal("", new Favorit("1003", "31", "0,00", "", "").AlarmButtonText);
            Assert.Equal("lt", new Favorit("1003", "31", "2.000,00", "lt", "open").AlarmVglOperator);

            List<Favorit> liste = new List<Favorit> { geladen };
            // The lookup key is the first id, a slash and the second id with three digits, so
            // 1003/1 and a bare 1003 find nothing.
            Assert.Same(geladen, Favorit.getFavoritByID(liste, "1003/031"));
            Assert.Null(Favorit.getFavoritByID(liste, "1003/1"));
            Assert.Null(Favorit.getFavoritByID(liste, "1003"));
        }

        [Fact]
        public void Paare_fuer_Tablets_mit_Kopf_und_Dummy()
        {
            // The products differ only in sale price, so the flattened Verkauf values show the
            // order of the pairs.
            List<Produkt> drei = new List<Produkt> { Unze("1"), Unze("2"), Unze("3") };
            // A list holding an old pair is passed in. It is expected back as the same instance,
            // cleared of the old pair and refilled.
            List<Produkt[]> alt = new List<Produkt[]> { new Produkt[2] };
            List<Produkt[]> paare = Produkt.GetProductsAsList4TabletView(drei, alt);
            Assert.Same(alt, paare);
            // Three items give two pairs, and the odd slot is filled with a Dummy entry whose
            // price is empty.
            Assert.Equal(new[] { "1", "2", "3", "" }, paare.SelectMany(p => p).Select(p => p.Verkauf));
            Assert.Equal("Dummy", paare[1][1].Gattung);
            // Two items fill exactly one pair and need no Dummy, and null is accepted in place of
            // an existing list.
            Assert.Single(Produkt.GetProductsAsList4TabletView(drei.Take(2).ToList(), null));

            List<Favorit> favoriten = drei.Select(p => new Favorit(p)).ToList();
            Assert.Equal("Dummy", Favorit.GetFavoritsAsList4TabletView(favoriten, null)[1][1].Gattung);
            Assert.Single(Favorit.GetFavoritsAsList4TabletView(favoriten.Take(2).ToList(), null));

            // For services and branches the first pair is two LISTHEADER entries, followed by the
            // entries from the second one on and padded with a Dummy when needed. Four services
            // give S1, S2, S3 and Dummy, and three give two pairs.
            List<Service> services = Enumerable.Range(0, 4).Select(i => new Service("S" + i, "", "", "")).ToList();
            List<Service[]> s = Service.GetServicesAsList4TabletView(services);
            Assert.Equal(new[] { "LISTHEADER", "LISTHEADER", "S1", "S2", "S3", "Dummy" }, s.SelectMany(p => p).Select(p => p.Name));
            Assert.Equal(2, Service.GetServicesAsList4TabletView(services.Take(3).ToList()).Count);

            // Three branches give the header pair plus N1 and N2, and adding N3 makes the third
            // pair N3 and Dummy.
            List<Niederlassung> orte = Enumerable.Range(0, 3).Select(i => new Niederlassung("N" + i, "", "", "", "", "", "", "", "", "")).ToList();
            Assert.Equal(new[] { "LISTHEADER", "LISTHEADER", "N1", "N2" }, Niederlassung.GetNiederlassungenAsList4TabletView(orte).SelectMany(p => p).Select(p => p.Name));
            orte.Add(new Niederlassung("N3", "", "", "", "", "", "", "", "", ""));
            Assert.Equal("Dummy", Niederlassung.GetNiederlassungenAsList4TabletView(orte)[2][1].Name);
            // An empty list still yields exactly one pair.
            Assert.Single(Niederlassung.GetNiederlassungenAsList4TabletView(new List<Niederlassung>()));
            Assert.Single(Service.GetServicesAsList4TabletView(new List<Service>()));
        }

        [Fact]
        public void Entfernung_selbst_berechnet()
        {
            using (TestGeraet g = new TestGeraet())
            {
                // Berlin lies at 52.52/13.405. From 51.52 on the same longitude, one degree of
                // latitude away, the expected text is 145 km, and two degrees away (50.52) it is
                // 289 km.
                Niederlassung berlin = new Niederlassung("Berlin", "Berlin", "10117", "Lindenallee 12", "", "", "52.5200", "13.4050", "", "");
                berlin.CalcDistanz(51.52, 13.405);
                Assert.Equal("145 km", berlin.Distanz);
                // A latitude that can't be parsed leaves Distanz empty instead of throwing.
                Niederlassung kaputt = new Niederlassung("X", "", "", "", "", "", "x", "13.4050", "", "");
                kaputt.CalcDistanz(51.52, 13.405);
                Assert.Equal("", kaputt.Distanz);

                // The list starts with a header entry, which has to be skipped and keep an empty
                // distance.
                List<Niederlassung> liste = new List<Niederlassung> { new Niederlassung("LISTHEADER", "", "", "", "", "", "", "", "", ""), berlin };
                // Distanz is cleared first, so the next check shows that a latitude of 0 makes the
                // list method compute nothing.
                berlin.Distanz = "";
                Niederlassung.CalcDistanzList(liste, 0, 13.405);
                Assert.Equal("", berlin.Distanz);
                Niederlassung.CalcDistanzList(liste, 50.52, 13.405);
                Assert.Equal("289 km", berlin.Distanz);
                Assert.Equal("", liste[0].Distanz);
            }
        }

        [Fact]
        public void Distanzrechner_mit_der_letzten_Niederlassung()
        {
            using (TestGeraet g = new TestGeraet())
            {
                // All five country URLs point at the same file on the local back end, so each
                // lookup reads the same branches.
                Distanzrechner.NiederlassungUrlDe = Distanzrechner.NiederlassungUrlUk = Distanzrechner.NiederlassungUrlSuisse =
                    Distanzrechner.NiederlassungUrlEs = Distanzrechner.NiederlassungUrlSi = g.Server.BaseUrl + "/Niederlassung.xml";
                Func<string, Niederlassung>[] suchen = { Distanzrechner.GetNiederlassungAusDe, Distanzrechner.GetNiederlassungAusUK,
                    Distanzrechner.GetNiederlassungAusSuisse, Distanzrechner.GetNiederlassungAusEs, Distanzrechner.GetNiederlassungAusSi };
                foreach (Func<string, Niederlassung> suche in suchen)
                {
                    // Every country's lookup is expected to find the Köln branch by city name and,
                    // when asked again, to hand back the very same object.
                    Niederlassung koeln = suche("Köln");
                    Assert.Equal("Domgasse 18", koeln.Strasse);
                    Assert.Same(koeln, suche("Köln"));
                }
                // The distance URL builders run after the lookups and are expected to append the
                // last branch found, with city, street and postcode joined by +, just before the
                // mode parameter.
                Func<string, string, string>[] urls = { Distanzrechner.GetStandortDistanzUkUrl, Distanzrechner.GetStandortDistanzSuisseUrl,
                    Distanzrechner.GetStandortDistanzEsUrl, Distanzrechner.GetStandortDistanzSiUrl };
                foreach (Func<string, string, string> url in urls)
                    Assert.Contains("|Köln+Domgasse+18+50667&mode=", url("51.52", "13.405"));
            }
        }

        [Fact]
        public void Oeffnungszeiten_in_zwei_Zeilen()
        {
            // The opening hours are split at the line break, and each line is cut into its days
            // and its times, which land in static fields. The day part of the second line keeps
            // its trailing space.
            NiederlassungenDetailStringBefueller.Befuelle("Mo. - Fr. 9:00 - 18:00 Uhr\nSa. 10:00 - 14:00 Uhr");
            Assert.Equal("Mo. - Fr.", NiederlassungenDetailStringBefueller.tagEins);
            Assert.Equal("9:00 - 18:00 Uhr", NiederlassungenDetailStringBefueller.UhrzeitEins);
            Assert.Equal("Sa. ", NiederlassungenDetailStringBefueller.tagZwei);
            Assert.Equal("10:00 - 14:00 Uhr", NiederlassungenDetailStringBefueller.UhrzeitZwei);
        }

        [Fact]
        public void LondonSpot_Nachkommastellen_und_Fehler()
        {
            using (TestGeraet g = new TestGeraet())
            {
                // The spot file is written into the back end's data folder and fetched from there.
                // Its fields are separated by semicolons and use decimal commas, starting with
                // gold USD, gold EUR, silver USD, silver EUR and platinum USD.
                File.WriteAllText(g.ServerDatei("LondonSpot.txt"), "2034,5;1872,15;23;21,9;1,2,3;931,05;1021,5;939,8");
                LondonSpot.LoadFromServer();
                // 2034,5 is expected with two decimals. The whole number 23 stays without any, and
                // 1,2,3, which isn't a number, is passed through as it stands.
                Assert.Equal("2034,50 $", LondonSpot.Gold_USD);
                Assert.Equal("1872,15 €", LondonSpot.Gold_EUR);
                Assert.Equal("23 $", LondonSpot.Silber_USD);
                Assert.Equal("1,2,3 $", LondonSpot.Platin_USD);
                // Choosing silver makes the active spot values those of silver, here the fourth
                // field 21,9 shown as 21,90 €.
                LondonSpot.setActiveSpot(SpotKategorie.SILBER);
                Assert.Equal("21,90 €", LondonSpot.ActiveSpot_EUR);

                // A file with only two fields is refused as a whole, so even the gold value that
                // is present comes back empty.
                File.WriteAllText(g.ServerDatei("LondonSpot.txt"), "2034,5;1872,15");
                LondonSpot.LoadFromServer();
                Assert.Equal("", LondonSpot.Gold_USD);
                Assert.Equal("", LondonSpot.Palladium_EUR);
            }
        }

        [Fact]
        public void Produkte_umbenannt_und_Stand()
        {
            // The product list is read straight from the back end's default data file, without a
            // device or HTTP.
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Server.BackendServer.DefaultDataFolder, "Produkte.xml"));
            // Parsing is expected to store its result in Produkt.Items as the same list instance,
            // which later lookups such as getProduktByGattung search.
            List<Produkt> produkte = Produkt.ParseXMLData(doc, DeviceBSSystem.BOTH);
            Assert.Equal(15, produkte.Count);
            Assert.Same(produkte, Produkt.Items);
            // Category filter counts in that file: 2 for rh / ru / ir and 6 for Gold.
            Assert.Equal(2, Produkt.getListWithCategoryFilter(produkte, "rh / ru / ir").Count);
            Assert.Equal(6, Produkt.getListWithCategoryFilter(produkte, "Gold").Count);
            // The update text is expected with a German month name, which relies on the de-DE
            // culture set when the assembly loads.
            Assert.Equal("Die Tordevia Preisliste wurde das letzte mal am\n14. Dezember 2026 um 09:30 Uhr aktualisiert.", Produkt.LastUpdateText);
            Assert.Equal("Goldbarren 1 Unze", Produkt.getProduktByGattung("1003", "31").Name);
            Assert.Null(Produkt.getProduktByGattung("1003", "1"));
        }

        [Fact]
        public void Listen_vom_Server_und_aus_dem_Speicher()
        {
            using (TestGeraet g = new TestGeraet())
            {
                // Fetching from the server sets Mode to Server. Each list is also expected to be
                // kept on the device, because after going offline the same calls still return
                // data, with Mode set to Local.
                Assert.Equal(15, Produkt.getDataListFromServer(DeviceBSSystem.ANDROID).Count);
                Assert.Equal("Server", Produkt.Mode);
                Assert.Equal(5, Service.GetServicesAsList(DeviceBSSystem.ANDROID).Count);
                Assert.Equal(4, MenuDatenschutz.GetMenuAsList(DeviceBSSystem.ANDROID).Count);
                Assert.Equal("Server", MenuDatenschutz.Mode);

                // The server keeps running, but the app's addresses now point at a closed loopback
                // port.
                g.Offline();
                Assert.Equal(15, Produkt.getDataListFromServer(DeviceBSSystem.ANDROID).Count);
                Assert.Equal("Local", Produkt.Mode);
                Assert.Equal("Altgold vor Ort", Service.GetServicesAsList(DeviceBSSystem.ANDROID)[0].Name);
                Assert.Equal("Local", Service.Mode);
                Assert.Equal("Impressum", MenuDatenschutz.GetMenuAsList(DeviceBSSystem.ANDROID)[0].Beschreibung);
                // Branches were never fetched while online in this test, so offline there is
                // nothing to fall back on and null is expected.
                Assert.Null(Niederlassung.GetNiederlassungenAsList(DeviceBSSystem.ANDROID));
                Assert.Equal("Local", Niederlassung.Mode);
            }
        }

        [Fact]
        public void IOS_Dateien_in_Library()
        {
            // HOME is redirected first, since the iOS branches store their files under HOME. The
            // device is created offline and disposed at the end of the lambda, before ImHeimordner
            // deletes the folder.
            ImHeimordner(ordner =>
            {
                using TestGeraet g = new TestGeraet(offline: true);
                // Nothing is stored yet, so every iOS load is expected to come back empty rather
                // than null.
                Assert.Empty(Produkt.getDataListFromServer(DeviceBSSystem.IOS));
                Assert.Empty(Service.GetServicesAsList(DeviceBSSystem.IOS));
                Assert.Empty(MenuDatenschutz.GetMenuAsList(DeviceBSSystem.IOS));
                Assert.Empty(Favorit.LoadFromLokalDevice(DeviceBSSystem.IOS));

                XmlDocument produkte = new XmlDocument();
                produkte.Load(Path.Combine(Server.BackendServer.DefaultDataFolder, "Produkte.xml"));
                // Saving writes Produkte.xml into Library under the temporary home, and loading it
                // back yields the 15 products.
                Produkt.SaveToLokalDevice(produkte, DeviceBSSystem.IOS);
                Assert.True(File.Exists(Path.Combine(ordner, "Library", "Produkte.xml")));
                Assert.Equal(15, Produkt.LoadFromLokalDevice(DeviceBSSystem.IOS).Count);

                XmlDocument menu = new XmlDocument();
                menu.Load(Path.Combine(Server.BackendServer.DefaultDataFolder, "infocard.xml"));
                MenuDatenschutz.SaveToLokalDevice(menu, DeviceBSSystem.IOS);
                Assert.Equal("AGB", MenuDatenschutz.LoadFromLokalDevice(DeviceBSSystem.IOS)[2].Beschreibung);

                // The favorite is built from the product just loaded, so the product load above
                // has to come first.
                Favorit f = new Favorit(Produkt.getProduktByGattung("1003", "31"));
                f.SetPriceAlert("2000");
                Favorit.SaveToLokalDevice(new List<Favorit> { f }, DeviceBSSystem.IOS);
                // Loading favorites is expected to keep the alarm value and to put the loaded
                // objects into Favorit.Items.
                Favorit geladen = Favorit.LoadFromLokalDevice(DeviceBSSystem.IOS).Single();
                Assert.Equal(2000, geladen.Alarmwert);
                Assert.Same(geladen, Favorit.Items[0]);
            });
        }

        [Fact]
        public void Einstellungen_Startseite_und_Vorgaben()
        {
            ImHeimordner(ordner =>
            {
                // Library is removed so that settings are read and written in a home without it.
                Directory.Delete(Path.Combine(ordner, "Library"));
                // A fresh Settings on an empty home reports an empty start screen and creates no
                // file.
                Settings neu = new Settings();
                Assert.Equal("", neu.startScreen);
                Assert.False(File.Exists(neu.settingsFile));
                // Setting the start screen writes the file, and a new instance reads the value
                // back.
                neu.setStartScreen("Favoriten");
                Assert.Equal("Favoriten", new Settings().startScreen);

                // A file with an empty Settings element gives empty values instead of an error,
                // and setting the start screen over it still works.
                File.WriteAllText(neu.settingsFile, "<DataSet><Settings/></DataSet>");
                Settings kaputt = new Settings();
                Assert.Equal("", kaputt.startScreen);
                Assert.Equal("", kaputt.lastChange);
                kaputt.setStartScreen("Preise");
                Assert.Equal("Preise", new Settings().startScreen);
            });
        }
    }
}
