/*
 * Start screen that shows product prices for one metal, or the stored favourites when LadeFav is
 * 1. Phones get a one-column list and screens at least 600 dp wide get a paired list. OnCreate
 * loads products and favourites and starts a repeating job. Each run of Aktualisieren copies spot
 * prices into static fields and reloads products and favourites, each step gated by a static lock
 * set through the Sperre/Erlaube methods, and then redraws on the UI thread. Adapters are created
 * on the first ListeAnzeigen and only updated afterwards. OnPause makes later runs do nothing and
 * saves the favourites.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Firebase.Iid;
using Gold_Ticker.Class;
using Gold_Ticker.Droid.Resources.Model;

namespace Gold_Ticker.Droid
{
    /// <summary>
    /// Startseite mit den Preisen des im Spinner gewählten Metalls; mit dem Extra "LadeFav" = 1
    /// zeigt sie die Favoriten. Die Adapter lesen die statischen Felder. LondonSpot.JobScheduler
    /// lädt alle RefreshIntervall neu, solange die Sperren nicht gesetzt sind.
    /// </summary>
    [Activity(Label = "Gold Ticker", MainLauncher = true)]
    public class PreiseActivity : Activity
    {
        /// <summary>
        /// The value is static, so it outlives a single instance. It must be one of metalle,
        /// because ListeAnzeigen looks up its index there and an index of -1 would throw.
        /// </summary>
        internal static string spinnerwahl = "Goldpreise";
        /// <summary>
        /// These fields are filled only by Aktualisieren from LondonSpot and stay empty until a run
        /// happens while the RT lock is open.
        /// </summary>
        internal static string GoldUSD = "";
        internal static string GoldEur = "";
        internal static string SilberUSD = "";
        internal static string SilberEur = "";
        internal static string PlatinUSD = "";
        internal static string PlatinEur = "";
        internal static string PalladiumUSD = "";
        internal static string PalladiumEur = "";
        internal static List<Favorit> favoritenListe = new List<Favorit>();
        /// <summary>
        /// sperreInit blocks the product and favourite reload in Aktualisieren, and sperreRT blocks
        /// the spot-price load. Both locks are static, so they apply to every instance.
        /// </summary>
        static bool sperreInit;
        static bool sperreRT;

        /// <summary>
        /// Spinner-Einträge und der Kategoriefilter je Eintrag, gleich sortiert.
        /// </summary>
        static readonly string[] metalle = { "Goldpreise", "Silberpreise", "Platinpreise", "Palladiumpreise", "RH / RU / IR - Preise" };
        /// <summary>
        /// This array must stay index-aligned with metalle. For example, Silberpreise at position 1
        /// maps to the category Silber.
        /// </summary>
        static readonly string[] kategorien = { "Gold", "Silber", "Platin", "Palladium", "RH / RU / IR" };

        List<Produkt> produkte = new List<Produkt>();
        bool ladeFav;
        bool tablet;
        bool pausiert;
        ListView liste;
        TextView letztesUpdate;
        PreisXXXBarrenAdapter preisAdapter;
        PreisXXXBarrenTabletAdapter preisTabletAdapter;
        FavoritenListeAdapter favoritenAdapter;
        FavoritenListeTabletAdapter favoritenTabletAdapter;

        internal static void SperreInitUpdate() { sperreInit = true; }
        internal static void ErlaubeInitUpdate() { sperreInit = false; }
        internal static void SperreRTUpdate() { sperreRT = true; }
        internal static void ErlaubeRTUpdate() { sperreRT = false; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Preise);
            // A missing extra gives 0, so a plain launch shows prices.
            ladeFav = Intent.GetIntExtra("LadeFav", 0) == 1;
            // SmallestScreenWidthDp does not change with rotation, so the layout choice stays the
            // same when the device is turned.
            tablet = Resources.Configuration.SmallestScreenWidthDp >= 600;
            liste = FindViewById<ListView>(Resource.Id.lvPreise);
            letztesUpdate = FindViewById<TextView>(Resource.Id.tvLetztesUpdate);
            TordeviaStyle.setFont(letztesUpdate, TordeviaFont.PreiseLastUpdate, Assets);
            UntereLeisteEinrichten();

            // Die Favoriten brauchen Produkt.Items, also zuerst die Produkte.
            produkte = Produkt.getDataListFromServer(DeviceBSSystem.ANDROID) ?? new List<Produkt>();
            favoritenListe = Favorit.LoadFromLokalDevice(DeviceBSSystem.ANDROID);

            Spinner spinner = FindViewById<Spinner>(Resource.Id.spinnerMetall);
            if (ladeFav)
            {
                // With the spinner hidden, spinnerwahl keeps whatever value it had, and
                // ListeAnzeigen returns before using it.
                spinner.Visibility = ViewStates.Gone;
                Favorit.GetInactiveAlarmsFromServer(favoritenListe, FirebaseInstanceId.Instance.Token);
            }
            else
            {
                spinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, metalle);
                // Each selection stores the entry in the shared spinnerwahl and redraws. Android
                // also raises ItemSelected for the spinner's initial selection, so the first entry
                // replaces an older stored choice.
                spinner.ItemSelected += (sender, e) =>
                {
                    spinnerwahl = metalle[e.Position];
                    ListeAnzeigen();
                };
            }
            // Der erste Lauf kommt sofort, die weiteren im Hintergrund.
            LondonSpot.JobScheduler(Aktualisieren, LondonSpot.RefreshIntervall);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // This clears the flag that OnPause sets, so scheduled runs of Aktualisieren do their
            // work again.
            pausiert = false;
            ListeAnzeigen();
        }

        /// <summary>
        /// Die Alarm-Dialoge und der Server-Abgleich ändern die Favoriten ohne zu speichern; beim
        /// Verlassen wird gespeichert.
        /// </summary>
        protected override void OnPause()
        {
            // The flag is set before saving, so a job run from here on skips both loads.
            pausiert = true;
            Favorit.SaveToLokalDevice(favoritenListe, DeviceBSSystem.ANDROID);
            base.OnPause();
        }

        void Aktualisieren()
        {
            if (pausiert)
            {
                return;
            }
            if (!sperreRT)
            {
                // The eight price fields are copied right after this load, so they reflect the
                // same LondonSpot refresh.
                LondonSpot.LoadFromServer();
                GoldUSD = LondonSpot.Gold_USD;
                GoldEur = LondonSpot.Gold_EUR;
                SilberUSD = LondonSpot.Silber_USD;
                SilberEur = LondonSpot.Silber_EUR;
                PlatinUSD = LondonSpot.Platin_USD;
                PlatinEur = LondonSpot.Platin_EUR;
                PalladiumUSD = LondonSpot.Palladium_USD;
                PalladiumEur = LondonSpot.Palladium_EUR;
            }
            if (!sperreInit)
            {
                List<Produkt> neu = Produkt.getDataListFromServer(DeviceBSSystem.ANDROID);
                // A null result keeps the previous products instead of clearing the list.
                if (neu != null)
                {
                    produkte = neu;
                }
                // Favourites are refreshed from the current products even when the download
                // returned null. RunOnUiThread posts the redraw, because views may only be changed
                // on the UI thread.
                Favorit.reloadData(favoritenListe, produkte);
                RunOnUiThread(ListeAnzeigen);
            }
        }

        /// <summary>
        /// Zeile 0 ist bei den Preis-Adaptern der Kopf, daher steht ein Platzhalter vor den
        /// Produkten (auf dem Tablet ein Platzhalter-Paar vor den Paaren).
        /// </summary>
        void ListeAnzeigen()
        {
            letztesUpdate.Text = Produkt.LastUpdateText;
            if (ladeFav)
            {
                if (tablet)
                {
                    // Unlike the price lists, no header placeholder is added for favourites. On
                    // later calls the existing adapter receives the new data instead of being
                    // replaced.
                    List<Favorit[]> paare = Favorit.GetFavoritsAsList4TabletView(favoritenListe, null);
                    if (favoritenTabletAdapter == null)
                        liste.Adapter = favoritenTabletAdapter = new FavoritenListeTabletAdapter(this, paare);
                    else
                        favoritenTabletAdapter.UpdateData(paare);
                }
                else
                {
                    if (favoritenAdapter == null)
                        liste.Adapter = favoritenAdapter = new FavoritenListeAdapter(this, favoritenListe);
                    else
                        favoritenAdapter.OnUpdateData(favoritenListe);
                }
                return;
            }

            // For example, with 3 gold products the phone list becomes the header plus 3 rows, 4
            // in total. On a tablet, the product pairs follow one header pair.
            Produkt kopf = new Produkt("LISTHEADER", "", "", "", "", "", "", "", "");
            List<Produkt> gefiltert = Produkt.getListWithCategoryFilter(produkte, kategorien[Array.IndexOf(metalle, spinnerwahl)]);
            if (tablet)
            {
                List<Produkt[]> paare = Produkt.GetProductsAsList4TabletView(gefiltert, null);
                paare.Insert(0, new Produkt[] { kopf, kopf });
                if (preisTabletAdapter == null)
                    liste.Adapter = preisTabletAdapter = new PreisXXXBarrenTabletAdapter(this, paare);
                else
                    preisTabletAdapter.OnUpdateData(paare);
            }
            else
            {
                gefiltert.Insert(0, kopf);
                if (preisAdapter == null)
                    liste.Adapter = preisAdapter = new PreisXXXBarrenAdapter(this, gefiltert);
                else
                    preisAdapter.OnUpdateData(gefiltert);
            }
        }

        /// <summary>
        /// Die Knöpfe der unteren Leiste sind für 375 x 667 entworfen und werden mit ScreenSize auf
        /// die Bildschirmgröße umgerechnet.
        /// </summary>
        void UntereLeisteEinrichten()
        {
            // The ScreenSize object is not kept, so only what its constructor does with the
            // current width and height in dp matters. It must run before the sizing calls below.
            new ScreenSize(Resources.Configuration.ScreenWidthDp, Resources.Configuration.ScreenHeightDp);
            // knoepfe and ziele are index-aligned, so button i opens activity i. Preise and
            // Favoriten both open PreiseActivity and are told apart only by LadeFav.
            int[] knoepfe = { Resource.Id.btnPreise, Resource.Id.btnFavoriten, Resource.Id.btnNiederlassungen, Resource.Id.btnService, Resource.Id.btnMenu };
            Type[] ziele = { typeof(PreiseActivity), typeof(PreiseActivity), typeof(NiederlassungenActivity), typeof(ServiceActivity), typeof(MenuActivity) };
            for (int i = 0; i < knoepfe.Length; i++)
            {
                Button knopf = FindViewById<Button>(knoepfe[i]);
                ScreenSize.SetzeButtonGroesseBreiteUndHoehe(50, 75, knopf);
                TordeviaStyle.setFont(knopf, TordeviaFont.BlackButtomButton, Assets);
                // Each button's handler captures its own Intent, so every tap starts a new
                // instance of the target, even when the target is PreiseActivity itself.
                Intent intent = new Intent(this, ziele[i]);
                if (knoepfe[i] == Resource.Id.btnFavoriten)
                {
                    intent.PutExtra("LadeFav", 1);
                }
                knopf.Click += delegate { StartActivity(intent); };
            }
        }
    }
}
