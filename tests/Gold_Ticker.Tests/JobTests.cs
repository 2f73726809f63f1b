/*
 * Drives the app through whole user journeys on the device of stubs/Device and asserts what each
 * screen shows. Each test opens one or two TestGeraet instances in using blocks, a phone one and
 * often a tablet: true one whose screens show two items per row. Server data is changed mid-test
 * by rewriting the files named by g.ServerDatei; the back end rereads them at each request, so the
 * next load sees the edit. Neustart checks what the app kept, Offline what it shows from stored
 * lists, and alarm tests read the server's stored alarms back through g.Server.Alarms.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Gold_Ticker.Class;
using Gold_Ticker.Droid;
using Gold_Ticker.Droid.Helper;
using Xunit;
using static Gold_Ticker.Tests.TestGeraet;

namespace Gold_Ticker.Tests
{
    /// <summary>
    /// One test a job of the app, started and acted out on the device as stubs/Device does it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Collects the text of view id from rows 1 to Count-1 and leaves out row 0, which on the
        /// phone price screen holds the spot header; with the 7 rows of the gold list, Range(1, 6)
        /// yields rows 1 to 6 and so the six product names.
        /// </summary>
        static string[] Namen(int id) => Enumerable.Range(1, Liste.Rows.Count - 1).Select(i => Text(i, id)).ToArray();

        static void Klick(int id) => Device.Current.FindViewById(id).PerformClick();

        /// <summary>
        /// Types into whichever view has focus, so the caller must first click the field that opens
        /// the input; enter chooses between confirming with the Enter key and with the dialog's
        /// positive button, and the tests use both.
        /// </summary>
        static void Eingeben(string text, bool enter)
        {
            ((TextView)Device.Focused).Text = text;
            if (enter)
                Device.Focused.DispatchKey(Keycode.Enter);
            else
                Device.PressDialogButton(true);
            Device.RunPending();
        }

        /// <summary>
        /// Runs the step on a device whose culture writes decimals with a dot.
        /// </summary>
        static void Englisch(Action schritt)
        {
            // Only the culture is switched, so a typed "10000.5" is read with a dot as decimal
            // separator; the finally block sets de-DE even if the step throws, the culture whose
            // formats such as "2.000,00" the other assertions expect.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                schritt();
            }
            finally
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            }
        }

        /// <summary>
        /// The gold ounce as the only favourite, with an alarm of 2000 set on the favourites screen.
        /// </summary>
        static void AlarmAufUnze()
        {
            // Row 3 of the gold list is the ounce bar, product 1003/31; starring it makes it the
            // only favourite and so row 0 on the favourites screen. The target 2000 lies above its
            // sell price of 1.834,50, and the tests expect the server to hold this alarm with
            // operator gt.
            Zeile<ImageView>(3, Resource.Id.preiseLl_ImageFavorit).PerformClick();
            Klick(Resource.Id.btnFavoriten);
            Zeile<EditText>(0, Resource.Id.listview_itemImage).PerformClick();
            Eingeben("2000", enter: false);
        }

        [Fact]
        public void Preise_je_Metall_mit_London_Spot_und_Stand()
        {
            using (TestGeraet g = new TestGeraet())
            {
                g.Starten();
                // The header shows the London spot figures from LondonSpot.txt, the rows come from
                // Produkte.xml; row 3 is the ounce bar, its sell price in German format with a
                // thousands separator.
                Assert.Equal("2034,50 $", Text(0, Resource.Id.tvPreisHeaderKauf));
                Assert.Equal("1872,15 €", Text(0, Resource.Id.tvPreisHeaderVerkauf));
                Assert.Equal(new[] { "Goldbarren 1 g", "Goldbarren 10 g", "Goldbarren 1 Unze", "Goldbarren 100 g", "Goldmünze Adler 1 Unze", "Goldmünze Krone 8 g" }, Namen(Resource.Id.tvListitemName));
                Assert.Equal("1.834,50 €", Text(3, Resource.Id.tvListitemPreis));
                Button preise = Device.Current.FindViewById<Button>(Resource.Id.btnPreise);
                Assert.Equal(new[] { 82, 54 }, new[] { preise.MinWidth, preise.MinHeight });
                Assert.Equal("Die Tordevia Preisliste wurde das letzte mal am\n14. Dezember 2026 um 09:30 Uhr aktualisiert.", Device.Current.FindViewById<TextView>(Resource.Id.tvLetztesUpdate).Text);

                Spinner spinner = Device.Current.FindViewById<Spinner>(Resource.Id.spinnerMetall);
                // Index 1 of the metal spinner switches to silver and index 4 to rhodium, for
                // which the spot header must stay empty while its two products are still listed.
                spinner.SetSelection(1);
                Assert.Equal("23,85 $", Text(0, Resource.Id.tvPreisHeaderKauf));
                Assert.Equal(new[] { "Silberbarren 1 Unze", "Silberbarren 250 g", "Silberbarren 1000 g" }, Namen(Resource.Id.tvListitemName));
                spinner.SetSelection(4);
                Assert.Equal("", Text(0, Resource.Id.tvPreisHeaderKauf));
                Assert.Equal(new[] { "Rhodiumbarren 1 g", "Rhodiumbarren 1 Unze" }, Namen(Resource.Id.tvListitemName));
            }
            using (TestGeraet g = new TestGeraet(tablet: true))
            {
                g.Starten();
                Assert.Equal("2034,50 $", Text(0, Resource.Id.item_PreiseDetailansichtBigNunberText));
                // Four rows on the tablet: the header row 0 and three rows with a left and a right
                // view each, which hold the six gold products.
                Assert.Equal(4, Liste.Rows.Count);
                Assert.Equal("Goldbarren 1 g", Text(1, Resource.Id.item_PreisXXXPreiseListRightView));
                Assert.Equal("Goldmünze Krone 8 g", Text(3, Resource.Id.item_PreisXXXPreiseListLeftView));
                Device.Current.FindViewById<Spinner>(Resource.Id.spinnerMetall).SetSelection(3);
                Assert.Equal("1021,50 $", Text(0, Resource.Id.item_PreiseDetailansichtBigNunberText));
                Assert.Equal("Palladiumbarren 100 g", Text(1, Resource.Id.item_PreisXXXPreiseListLeftView));
            }
        }

        [Fact]
        public void Spot_wird_im_Intervall_neu_geladen_ausser_bei_Sperre()
        {
            // RefreshIntervall is a static property set through reflection, so its setter need not
            // be public; 200 ms lets the reload show within a short wait, and the finally block
            // sets 30 seconds again so later tests in the same process do not run with the short
            // interval.
            typeof(LondonSpot).GetProperty("RefreshIntervall").SetValue(null, TimeSpan.FromMilliseconds(200));
            try
            {
                using (TestGeraet g = new TestGeraet())
                {
                    g.Starten();
                    // The back end rereads LondonSpot.txt at each request, so the next timed
                    // reload shows the first figure, 2100, as "2100 $".
                    File.WriteAllText(g.ServerDatei("LondonSpot.txt"), "2100;1900;24;22;1013;932;1022;940");
                    Warten(() => Text(0, Resource.Id.tvPreisHeaderKauf) == "2100 $");
                    // While the lock is set, pumping the device for one second spans about five
                    // 200 ms intervals, and the header must still show 2100 although the file now
                    // says 2200.
                    PreiseActivity.SperreRTUpdate();
                    File.WriteAllText(g.ServerDatei("LondonSpot.txt"), "2200;2000;24;22;1013;932;1022;940");
                    Device.Pump(TimeSpan.FromSeconds(1));
                    Assert.Equal("2100 $", Text(0, Resource.Id.tvPreisHeaderKauf));
                    // Lifting the lock must let a following reload show 2200.
                    PreiseActivity.ErlaubeRTUpdate();
                    Warten(() => Text(0, Resource.Id.tvPreisHeaderKauf) == "2200 $");
                }
            }
            finally
            {
                typeof(LondonSpot).GetProperty("RefreshIntervall").SetValue(null, TimeSpan.FromSeconds(30));
            }
        }

        [Fact]
        public void Favoritenstern_bleibt_nach_Neustart()
        {
            using (TestGeraet g = new TestGeraet())
            {
                g.Starten();
                // A star set on row 3 must survive a restart while an unstarred row such as row 1
                // keeps the empty star; unstarring and restarting again must clear it.
                Zeile<ImageView>(3, Resource.Id.preiseLl_ImageFavorit).PerformClick();
                g.Neustart();
                Assert.Equal(Resource.Drawable.stern_gold, Zeile<ImageView>(3, Resource.Id.preiseLl_ImageFavorit).ImageResourceId);
                Assert.Equal(Resource.Drawable.stern_leer_gold, Zeile<ImageView>(1, Resource.Id.preiseLl_ImageFavorit).ImageResourceId);
                Zeile<ImageView>(3, Resource.Id.preiseLl_ImageFavorit).PerformClick();
                g.Neustart();
                Assert.Equal(Resource.Drawable.stern_leer_gold, Zeile<ImageView>(3, Resource.Id.preiseLl_ImageFavorit).ImageResourceId);
            }
            using (TestGeraet g = new TestGeraet(tablet: true))
            {
                g.Starten();
                // The tablet marks a favourite with a drawable of its own, checked here after a
                // restart.
                Zeile<ImageView>(2, Resource.Id.item_GoldbarrenTabletFavorit).PerformClick();
                g.Neustart();
                Assert.Equal(Resource.Drawable.btn_favolierteitem_selected, Zeile<ImageView>(2, Resource.Id.item_GoldbarrenTabletFavorit).ImageResourceId);
            }
        }

        [Fact]
        public void Warenkorb_und_Detail_gehen_an_den_Browser()
        {
            using (TestGeraet g = new TestGeraet())
            {
                g.Starten();
                // The cart icon of the ounce row must hand on a shop URL with its
                // Gattung/Stueckelung 1003/31 and quantity 1; only the prefix up to the trailing &
                // is checked, as more query parameters follow.
                Zeile<ImageView>(3, Resource.Id.preiseLl_ImageWarenkorb).PerformClick();
                Assert.StartsWith("https://shop.metal-store.example/addprodukt?gatnr=1003/31&menge=1&", Device.HandedOn.Last().Data.ToString());
                // A click on the row itself must open the detail page of the same product in the
                // browser through an ActionView intent.
                Zeile<RelativeLayout>(3, Resource.Id.rlClickPreisDetail).PerformClick();
                Assert.StartsWith("https://shop.metal-store.example/detailansicht?sku=1003/31&", Device.HandedOn.Last().Data.ToString());
                Assert.Equal(Intent.ActionView, Device.HandedOn.Last().Action);
            }
        }

        [Fact]
        public void Favoriten_zeigen_aktuelle_Preise_und_lassen_sich_entfernen()
        {
            using (TestGeraet g = new TestGeraet())
            {
                g.Starten();
                // Rows 1 and 3, the 1 g and the ounce bar, become favourites; the server price is
                // then changed to 1.900,00 before the favourites open, so they must show the
                // freshly loaded price, written without a space before €.
                Zeile<ImageView>(1, Resource.Id.preiseLl_ImageFavorit).PerformClick();
                Zeile<ImageView>(3, Resource.Id.preiseLl_ImageFavorit).PerformClick();
                File.WriteAllText(g.ServerDatei("Produkte.xml"), File.ReadAllText(g.ServerDatei("Produkte.xml")).Replace("1.834,50", "1.900,00"));
                Klick(Resource.Id.btnFavoriten);
                Assert.Equal(new[] { "Goldbarren 1 g", "Goldbarren 1 Unze" }, Enumerable.Range(0, 2).Select(i => Text(i, Resource.Id.listview_itemName)));
                Assert.Equal("1.900,00€", Text(1, Resource.Id.listview_itemVerkaufspreis));
                // Removing the first favourite leaves one row, which must still be there after a
                // restart; removing it too empties the list, and the current activity's intent is
                // then expected to carry LadeFav = 1.
                Zeile<ImageView>(0, Resource.Id.favorit).PerformClick();
                Assert.Equal("Goldbarren 1 Unze", Text(0, Resource.Id.listview_itemName));
                Assert.Single(Liste.Rows);
                g.Neustart();
                Klick(Resource.Id.btnFavoriten);
                Assert.Single(Liste.Rows);
                Zeile<ImageView>(0, Resource.Id.favorit).PerformClick();
                Assert.Empty(Liste.Rows);
                Assert.Equal(1, Device.Current.Intent.GetIntExtra("LadeFav", 0));

                Klick(Resource.Id.btnPreise);
                Zeile<ImageView>(1, Resource.Id.preiseLl_ImageFavorit).PerformClick();
                Zeile<ImageView>(3, Resource.Id.preiseLl_ImageFavorit).PerformClick();
                // After the Gattung 1001 entries of the price list are changed to 1009 and the app
                // restarts, the ounce bar must be the first favourite; only that first row is
                // checked.
                File.WriteAllText(g.ServerDatei("Produkte.xml"), File.ReadAllText(g.ServerDatei("Produkte.xml")).Replace("<Gattung>1001</Gattung>", "<Gattung>1009</Gattung>"));
                g.Neustart();
                Klick(Resource.Id.btnFavoriten);
                Assert.Equal("Goldbarren 1 Unze", Text(0, Resource.Id.listview_itemName));
            }
        }

        [Fact]
        public void Preisalarm_setzen_warnen_und_loeschen()
        {
            using (TestGeraet g = new TestGeraet())
            {
                g.Starten();
                AlarmAufUnze();
                // The stored target is shown in German format with thousands separator and EUR.
                Assert.Equal("Mein Preisziel: 2.000,00 EUR", Text(0, Resource.Id.listview_itemImage));
                // The alarm reaches the server in the background, so the test waits until it is
                // stored; the server's Alarms getter rereads alarms.txt under its lock at each
                // call.
                Warten(() => g.Server.Alarms.Any(a => a.Produkt == "1003/31" && a.Operator == "gt" && a.Ziel == 2000));
                // A new spot in the file shows on return to the prices screen, with no restart.
                File.WriteAllText(g.ServerDatei("LondonSpot.txt"), "2100;1900;24;22;1013;932;1022;940");
                Klick(Resource.Id.btnPreise);
                Assert.Equal("2100 $", Text(0, Resource.Id.tvPreisHeaderKauf));
                g.Neustart();
                Klick(Resource.Id.btnFavoriten);
                Assert.Equal("Mein Preisziel: 2.000,00 EUR", Text(0, Resource.Id.listview_itemImage));

                // A click on a field that already holds a target opens a delete dialog instead of
                // input; its positive button turns the field back into the "Preisalarm einrichten"
                // prompt.
                Zeile<EditText>(0, Resource.Id.listview_itemImage).PerformClick();
                Assert.Equal("Preisalarm löschen", Device.Dialogs.Last().Title);
                Device.PressDialogButton(true);
                Assert.Equal("Preisalarm einrichten", Text(0, Resource.Id.listview_itemImage));

                Zeile<EditText>(0, Resource.Id.listview_itemImage).PerformClick();
                // 100000 is refused with a dialog, so the limit excludes 100000 itself, and
                // confirming the dialog leaves no target.
                Eingeben("100000", enter: true);
                Assert.Equal("Bitte Wert kleiner als 100000 € eingeben", Device.Dialogs.Last().Title);
                Device.PressDialogButton(true);
                Assert.Equal("Preisalarm einrichten", Text(0, Resource.Id.listview_itemImage));

                Zeile<EditText>(0, Resource.Id.listview_itemImage).PerformClick();
                // Empty input stores nothing: the prompt stays and the favourite's Alarmwert is 0.
                Eingeben("", enter: false);
                Assert.Equal("Preisalarm einrichten", Text(0, Resource.Id.listview_itemImage));
                Assert.Equal(0, PreiseActivity.favoritenListe[0].Alarmwert);

                Zeile<EditText>(0, Resource.Id.listview_itemImage).PerformClick();
                // A lone "." is no number and is refused the same way.
                Eingeben(".", enter: false);
                Assert.Equal("Preisalarm einrichten", Text(0, Resource.Id.listview_itemImage));
                Zeile<EditText>(0, Resource.Id.listview_itemImage).PerformClick();
                // Under en-US "10000.5" is accepted and shown back in German format as 10.000,50.
                Englisch(() => Eingeben("10000.5", enter: false));
                Assert.Equal("Mein Preisziel: 10.000,50 EUR", Text(0, Resource.Id.listview_itemImage));
            }
            using (TestGeraet g = new TestGeraet(tablet: true))
            {
                g.Starten();
                // Two favourites on the tablet fill both columns of row 0; editTextPreisAlarm2 is
                // the second column, which the server check below ties to the ounce bar 1003/31.
                Zeile<ImageView>(1, Resource.Id.item_GoldbarrenTabletFavorit2).PerformClick();
                Zeile<ImageView>(2, Resource.Id.item_GoldbarrenTabletFavorit).PerformClick();
                Klick(Resource.Id.btnFavoriten);
                Zeile<EditText>(0, Resource.Id.editTextPreisAlarm2).PerformClick();
                Eingeben(".", enter: false);
                Assert.Equal("Preisalarm einrichten", Text(0, Resource.Id.editTextPreisAlarm2));
                Zeile<EditText>(0, Resource.Id.editTextPreisAlarm2).PerformClick();
                // 1500 lies below the ounce's sell price of 1.834,50, and the server must hold
                // this alarm as lt; confirming with Enter must open no dialog.
                Eingeben("1500", enter: true);
                Assert.Equal("Mein Preisziel: 1.500,00 EUR", Text(0, Resource.Id.editTextPreisAlarm2));
                Assert.Empty(Device.Dialogs);
                Warten(() => g.Server.Alarms.Any(a => a.Produkt == "1003/31" && a.Operator == "lt" && a.Ziel == 1500));
                // The first column keeps its own target, entered here under en-US.
                Zeile<EditText>(0, Resource.Id.editTextPreisAlarm).PerformClick();
                Englisch(() => Eingeben("10000.5", enter: false));
                Assert.Equal("Mein Preisziel: 10.000,50 EUR", Text(0, Resource.Id.editTextPreisAlarm));
                File.WriteAllText(g.ServerDatei("LondonSpot.txt"), "2100;1900;24;22;1013;932;1022;940");
                Klick(Resource.Id.btnPreise);
                Assert.Equal("2100 $", Text(0, Resource.Id.item_PreiseDetailansichtBigNunberText));
            }
        }

        [Fact]
        public void Erreichter_Preisalarm_wird_vom_Server_geloescht()
        {
            using (TestGeraet g = new TestGeraet())
            {
                g.Starten();
                // The server must hold exactly one alarm before the price is changed.
                AlarmAufUnze();
                Warten(() => g.Server.Alarms.Count == 1);
                // With the ounce's sell price raised to 2.050,00 the gt target 2000 is reached:
                // the server reads the fifth child of entry 1003/31 as sell price, answers
                // "1003/31;" to the app's query and drops the alarm from alarms.txt.
                File.WriteAllText(g.ServerDatei("Produkte.xml"), File.ReadAllText(g.ServerDatei("Produkte.xml")).Replace("1.834,50", "2.050,00"));
                Device.Back();
                Klick(Resource.Id.btnFavoriten);
                // Going back and reopening the favourites makes the app ask the server, and the
                // test waits until the favourite's AlarmStatus is cleared.
                Warten(() => PreiseActivity.favoritenListe[0].AlarmStatus == "");
                // The prompt is read after a round trip through the menu and again after a
                // restart, so both the redrawn screen and the stored Alarmwert of 0 must show the
                // alarm gone.
                Klick(Resource.Id.btnMenu);
                Device.Back();
                Assert.Equal("Preisalarm einrichten", Text(0, Resource.Id.listview_itemImage));
                g.Neustart();
                Klick(Resource.Id.btnFavoriten);
                Assert.Equal("Preisalarm einrichten", Text(0, Resource.Id.listview_itemImage));
                Assert.Equal(0, PreiseActivity.favoritenListe[0].Alarmwert);
            }
        }

        [Fact]
        public void Niederlassungen_mit_Entfernung_und_Navigation()
        {
            // The device position 51.52 / 13.405 fixes the distances; the list has four rows with
            // two branches each, Berlin as left branch of row 1 at 145 km.
            using (TestGeraet g = new TestGeraet(breite: 51.52, laenge: 13.405))
            {
                g.Starten();
                Klick(Resource.Id.btnNiederlassungen);
                Assert.Equal(4, Liste.Rows.Count);
                Assert.Equal("Berlin", Text(1, Resource.Id.NiederlassungenListItemOrt));
                Assert.Equal("145 km", Text(1, Resource.Id.NiederlassungenListDistanzText));
                // The Berlin header must use the Berlin flag as background.
                Assert.Equal(Resource.Raw.FlagBerlin, Zeile<RelativeLayout>(1, Resource.Id.NiederlassungenLlDistanzHeader).BackgroundResourceId);
                Assert.Equal("Köln", Text(3, Resource.Id.NiederlassungenListItemOrt));
                Zeile<RelativeLayout>(1, Resource.Id.rlNiedLLHeaderCombine).PerformClick();
                // Navigation URIs join street, postcode and city with + and ask for mode d; while
                // a maps app exists no toast may appear.
                Assert.Equal("google.navigation:q=Lindenallee+12+10117+Berlin&mode=d", Device.HandedOn.Last().Data.ToString());
                Zeile<RelativeLayout>(1, Resource.Id.rlNiedLLHeaderCombine2).PerformClick();
                Assert.Equal("google.navigation:q=Mainufer+7+60311+Frankfurt&mode=d", Device.HandedOn.Last().Data.ToString());
                Assert.Empty(Device.Toasts);
            }
        }

        [Fact]
        public void Navigation_ohne_Karten_App_zeigt_Hinweis()
        {
            // Without a maps app the click must show the English hint as a toast and hand on no
            // intent.
            using (TestGeraet g = new TestGeraet(kartenApp: false))
            {
                g.Starten();
                Klick(Resource.Id.btnNiederlassungen);
                Zeile<RelativeLayout>(1, Resource.Id.rlNiedLLHeaderCombine).PerformClick();
                Assert.Equal("Please install a maps application", Device.Toasts.Last());
                Assert.Empty(Device.HandedOn);
            }
        }

        [Fact]
        public void Niederlassung_Detail_mit_Oeffnungszeiten()
        {
            using (TestGeraet g = new TestGeraet(breite: 51.52, laenge: 13.405))
            {
                g.Starten();
                Klick(Resource.Id.btnNiederlassungen);
                // Header2 in row 1 is the right-hand branch, Frankfurt, and opens the detail
                // activity with its two opening-time spans; "Sa. " keeps its trailing space.
                Zeile<RelativeLayout>(1, Resource.Id.NiederlassungenLlDistanzHeader2).PerformClick();
                Activity detail = Device.Current;
                Assert.IsType<NiederlassungenDetailLlActivity>(detail);
                Assert.Equal("Niederlassung Frankfurt", detail.FindViewById<TextView>(Resource.Id.tvDetailName).Text);
                Assert.Equal("60311 Frankfurt", detail.FindViewById<TextView>(Resource.Id.tvDetailOrt).Text);
                Assert.Equal("Mo. - Fr.", detail.FindViewById<TextView>(Resource.Id.tvDetailTagEins).Text);
                Assert.Equal("9:00 - 18:00 Uhr", detail.FindViewById<TextView>(Resource.Id.tvDetailUhrzeitEins).Text);
                Assert.Equal("Sa. ", detail.FindViewById<TextView>(Resource.Id.tvDetailTagZwei).Text);
                Assert.Equal("10:00 - 14:00 Uhr", detail.FindViewById<TextView>(Resource.Id.tvDetailUhrzeitZwei).Text);

                Device.Back();
                Zeile<RelativeLayout>(3, Resource.Id.NiederlassungenLlDistanzHeader).PerformClick();
                // The Köln branch in row 3 has one span only, so the second day label stays empty.
                Assert.Equal("10:00 - 18:00 Uhr", Device.Current.FindViewById<TextView>(Resource.Id.tvDetailUhrzeitEins).Text);
                Assert.Equal("", Device.Current.FindViewById<TextView>(Resource.Id.tvDetailTagZwei).Text);
            }
        }

        [Fact]
        public void Services_oeffnen_ihre_Infoseite()
        {
            using (TestGeraet g = new TestGeraet())
            {
                g.Starten();
                Klick(Resource.Id.btnService);
                // The phone service list has a header row 0, so item 3 is the third service,
                // Wertlager, and the WebView in the new content must load its page.
                Assert.Equal(new[] { "Altgold vor Ort", "Altgold per Post", "Wertlager", "Goldsparplan", "Numismatik" }, Namen(Resource.Id.item_serviceItemHeadline));
                Liste.PerformItemClick(3);
                Assert.Equal("https://www.example.com/service/wertlager", Finde<WebView>(Device.Current.ContentView).Url);
            }
            using (TestGeraet g = new TestGeraet(tablet: true))
            {
                g.Starten();
                Klick(Resource.Id.btnService);
                // On the tablet the five services share rows two by two after the header, four
                // rows in all.
                Assert.Equal(4, Liste.Rows.Count);
                Assert.Equal("Numismatik", Text(3, Resource.Id.item_ServiceItemLinksHeadline));
                Zeile<RelativeLayout>(2, Resource.Id.ServiceItemRelativLayoutRechts).PerformClick();
                Assert.Equal("Goldsparplan", Device.Current.Title);
                Assert.Equal("https://www.example.com/service/goldsparplan", Finde<WebView>(Device.Current.ContentView).Url);
            }
        }

        [Fact]
        public void Menue_oeffnet_seine_Seiten()
        {
            using (TestGeraet g = new TestGeraet())
            {
                g.Starten();
                Klick(Resource.Id.btnMenu);
                Assert.Equal(4, Liste.Rows.Count);
                // Menu rows are plain TextViews: Impressum in row 0, Datenschutz in row 1, which
                // opens its page with that title.
                Assert.Equal("Datenschutz", ((TextView)Liste.Rows[1]).Text);
                Liste.PerformItemClick(1);
                Assert.Equal("Datenschutz", Device.Current.Title);
                Assert.Equal("https://www.example.com/datenschutz", Finde<WebView>(Device.Current.ContentView).Url);
            }
        }

        [Fact]
        public void WebView_laedt_die_Seite_mit_dem_eigenen_Client()
        {
            using (TestGeraet g = new TestGeraet())
            {
                // The WebView activity is started by intent without g.Starten; IsService goes as
                // the string "false", and the page must load through CustomWebViewClient with the
                // item name as title.
                Intent intent = new Intent(Application.Context, typeof(WebViewActivity));
                intent.PutExtra("menuurl", "https://www.example.com/agb");
                intent.PutExtra("IsService", "false");
                intent.PutExtra("WebViewItemName", "AGB");
                Application.Context.StartActivity(intent);
                WebView web = Device.Current.FindViewById<WebView>(Resource.Id.webView);
                Assert.Equal("https://www.example.com/agb", web.Url);
                Assert.IsType<CustomWebViewClient>(web.WebViewClient);
                Assert.Equal("AGB", Device.Current.FindViewById<TextView>(Resource.Id.tvWebViewTitel).Text);
            }
        }

        [Fact]
        public void Offline_zeigt_die_gespeicherten_Listen()
        {
            using (TestGeraet g = new TestGeraet(breite: 51.52, laenge: 13.405))
            {
                g.Starten();
                // Each of these screens is opened once while online so the app has stored their
                // lists for the offline part.
                foreach (int knopf in new[] { Resource.Id.btnService, Resource.Id.btnMenu, Resource.Id.btnNiederlassungen })
                {
                    Klick(knopf);
                    Device.Back();
                }
                // An empty <NewDataSet/> from the server must not wipe the price list: after
                // restart the seven rows seen before are still there.
                File.WriteAllText(g.ServerDatei("Produkte.xml"), "<NewDataSet/>");
                g.Neustart();
                Assert.Equal(7, Liste.Rows.Count);
                // Offline the spot header is empty, yet prices, services, menu and branches, with
                // the 145 km distance, come from what was stored.
                g.Offline();
                g.Neustart();
                Assert.Equal("", Text(0, Resource.Id.tvPreisHeaderKauf));
                Assert.Equal(7, Liste.Rows.Count);
                Klick(Resource.Id.btnService);
                Assert.Equal("Altgold vor Ort", Text(1, Resource.Id.item_serviceItemHeadline));
                Device.Back();
                Klick(Resource.Id.btnMenu);
                Assert.Equal("Impressum", ((TextView)Liste.Rows[0]).Text);
                Device.Back();
                Klick(Resource.Id.btnNiederlassungen);
                Assert.Equal("145 km", Text(1, Resource.Id.NiederlassungenListDistanzText));
            }
        }

        [Fact]
        public void Ohne_Standortrecht_fragt_der_Dialog_danach()
        {
            // Without location permission, opening the branches shows one dialog and hides the
            // distance headers; its positive button must request coarse and fine location.
            using (TestGeraet g = new TestGeraet(breite: 51.52, laenge: 13.405, standortRecht: false))
            {
                g.Starten();
                Klick(Resource.Id.btnNiederlassungen);
                AlertDialog dialog = Device.Dialogs.Single();
                Assert.StartsWith("Bitte vergeben Sie die Berechtigungen", dialog.View.FindViewById<TextView>(Resource.Id.Neu_Dialog_text).Text);
                Assert.Equal(ViewStates.Gone, Zeile<RelativeLayout>(1, Resource.Id.rlNiedLLHeaderCombine).Visibility);
                Device.PressDialogButton(true);
                Assert.Empty(Device.Dialogs);
                Assert.Equal(new[] { "android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION" }, Device.RequestedPermissions);
            }
        }
    }
}
