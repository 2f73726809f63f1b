/*
 * Shows one product price list for the metal chosen in PreiseActivity, with row 0 as a header and
 * every later row as a product. The header texts come from static fields of PreiseActivity,
 * selected by its spinnerwahl value. Product rows read Name, Verkauf, Ankauf, Gattung and
 * Stueckelung from the items list. Each product row wires three handlers: the star toggles the
 * product in PreiseActivity.favoritenListe and saves that list, while the cart icon and the detail
 * area open shop web pages through StartPreisActivity. OnUpdateData swaps the list and redraws.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Gold_Ticker.Class;
using System;
using System.Collections.Generic;
using System.Linq;
using static Android.Widget.AdapterView;

namespace Gold_Ticker.Droid.Resources.Model
{
	//This is the Preise XXX Adapter
	class PreisXXXBarrenAdapter : BaseAdapter<string>
    {
        /// <summary>
        /// Shared across all rows and overwritten on each GetView, so it points to the icon of the
        /// last row bound; the star click handler re-reads its own row's icon for that reason.
        /// </summary>
        ImageView _favorit;
        ImageView _warenkorb;

        List<Produkt> items;
        Activity preisAktivitaet;
        public int Counter;


        public PreisXXXBarrenAdapter(Activity preisAktivitaet, List<Produkt> data) : base()
        {
            this.preisAktivitaet = preisAktivitaet;
            items = data;
        }

        public override string this[int position]
        {
            get { return items[position].ToString(); }
        }
        /// <summary>
        /// Counts the header too, so items[0] occupies the header slot and is never shown; N
        /// entries display as N-1 product rows.
        /// </summary>
        public override int Count
        {
            get { return items.Count; }
        }
        public override long GetItemId(int position)
        {
            return position;
        }

       

        /// <summary>
        /// Inflates a new view on every call and ignores convertView, so each row gets its own
        /// fresh click handlers.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            View view;
            if (position == 0)
            {
                view = preisAktivitaet.LayoutInflater.Inflate(Resource.Layout.PreislistItemHeader, parent, false);
                TextView Produkt = view.FindViewById<TextView>(Resource.Id.tvPreisHeaderProdukt);
                TextView Kauf = view.FindViewById<TextView>(Resource.Id.tvPreisHeaderKauf);
                TextView Verkauf = view.FindViewById<TextView>(Resource.Id.tvPreisHeaderVerkauf);
                // For the four single-metal choices, the two header columns show the USD and EUR
                // figures. For the mixed RH / RU / IR choice, all three header texts are blanked.
                // Any other value leaves the layout's texts unchanged.
                switch (PreiseActivity.spinnerwahl)
                {
                    case "Goldpreise":
                        Kauf.Text = PreiseActivity.GoldUSD;
                        Verkauf.Text = PreiseActivity.GoldEur;
                        break;
                    case "Silberpreise":
                        Kauf.Text = PreiseActivity.SilberUSD;
                        Verkauf.Text = PreiseActivity.SilberEur;
                        break;
                    case "Palladiumpreise":
                        Kauf.Text = PreiseActivity.PalladiumUSD;
                        Verkauf.Text = PreiseActivity.PalladiumEur;
                        break;
                    case "Platinpreise":
                        Kauf.Text = PreiseActivity.PlatinUSD;
                        Verkauf.Text = PreiseActivity.PlatinEur;
                        break;
                    case "RH / RU / IR - Preise":

                        Produkt.Text = "";
                        Kauf.Text = "";
                        Verkauf.Text = "";

                        break;
                }
                TordeviaStyle.setFont(Produkt, TordeviaFont.PreiseListLondonspot, preisAktivitaet.Assets);
                TordeviaStyle.setFont(Kauf, TordeviaFont.PreiseListLondonspot, preisAktivitaet.Assets);
                TordeviaStyle.setFont(Verkauf, TordeviaFont.PreiseListLondonspot, preisAktivitaet.Assets);
            }
            else
            {
                view = preisAktivitaet.LayoutInflater.Inflate(Resource.Layout.PreislistItem, parent, false);

                view.FindViewById<TextView>(Resource.Id.tvListitemName).Text = items[position].Name;
                // Both prices are shown as stored strings with a euro sign appended; no number
                // formatting is applied here.
                view.FindViewById<TextView>(Resource.Id.tvListitemPreis).Text = items[position].Verkauf + " €";
                view.FindViewById<TextView>(Resource.Id.tvListitemAnkaufspreis).Text = "Ankaufspreis: " + items[position].Ankauf + " €";

                RelativeLayout detailView = view.FindViewById<RelativeLayout>(Resource.Id.rlClickPreisDetail);

                // Die TordeviaFont.PreiseListProduktname wird bewusst im Code gesetzt, damit man sich nicht in
                // verschiedenen Styles verliert, wenn mal etwas geändert wird und man nicht daran denkt überall die
                // Schrift anzupasssen. Es wird an dieser Stelle also zwingen der TordeviaFont als Parameter benötigt.
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.tvListitemName), TordeviaFont.StandardText2, preisAktivitaet.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.tvListitemPreis), TordeviaFont.PreiseListItemVK2, preisAktivitaet.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.tvListitemAnkaufspreis), TordeviaFont.PreiseListItemAK, preisAktivitaet.Assets);

                _favorit = view.FindViewById<ImageView>(Resource.Id.preiseLl_ImageFavorit);
                _warenkorb = view.FindViewById<ImageView>(Resource.Id.preiseLl_ImageWarenkorb);

                // The star turns gold as soon as a favourite shares this product's Gattung, and
                // the loop stops there; non-matching entries before it set the empty star. With an
                // empty favourites list the loop never runs, so the layout's own image stays.
                for (int i = 0; i < PreiseActivity.favoritenListe.Count; i++)
                {
                    if (items[position].Gattung == PreiseActivity.favoritenListe[i].Gattung)
                    {



                        _favorit.SetImageResource(Resource.Drawable.stern_gold);

                        break;
                    }
                    else
                    {
                        _favorit.SetImageResource(Resource.Drawable.stern_leer_gold);
                    }
                }

                // The icons are made non-focusable so they do not take focus inside the list row,
                // while they still receive their own clicks.
                _favorit.Focusable = false;
                _favorit.FocusableInTouchMode = false;
                _warenkorb.Focusable = false;
                _warenkorb.FocusableInTouchMode = false;

                _favorit.Click += delegate
                {
                    // Re-read from this row's view because the shared field may by now hold
                    // another row's icon.
                    _favorit = view.FindViewById<ImageView>(Resource.Id.preiseLl_ImageFavorit);

                    // Toggle: a favourite with a matching Gattung is removed and the list saved;
                    // if nothing matched, the product is added and saved. For example, with
                    // favourites A and B and this product B, the second pass deletes B and shows
                    // the empty star; with product C, neither entry matches and C is added.
                    if (PreiseActivity.favoritenListe.Count > 0)
                    {
                        bool wurdeEntfernt = false;
                        for (int i = 0; i < PreiseActivity.favoritenListe.Count; i++)
                        {
                            if (items[position].Gattung == PreiseActivity.favoritenListe[i].Gattung)
                            {
                                if (PreiseActivity.favoritenListe.Count < 1)
                                {
                                    continue;
                                }

                                Favorit.DeleteFavoritWithProduktInfo(PreiseActivity.favoritenListe, items[position]);
                                _favorit.SetImageResource(Resource.Drawable.stern_leer_gold);
                                wurdeEntfernt = true;

                                // Saving right after each change keeps the stored favourites in
                                // step with the in-memory list that every row reads.
                                Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);
                                break;
                            }
                            else
                            {
                                _favorit.SetImageResource(Resource.Drawable.stern_leer_gold);
                            }
                        }
                        if (!wurdeEntfernt)
                        {
                            Favorit.setProductAsFavorit(PreiseActivity.favoritenListe, items[position]);
                            _favorit.SetImageResource(Resource.Drawable.stern_gold);

                            Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);
                        }
                    }
                    else
                    {
                        Favorit.setProductAsFavorit(PreiseActivity.favoritenListe, items[position]);
                        _favorit.SetImageResource(Resource.Drawable.stern_gold);

                        Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);
                    }
                };

                // Opens the shop's add-to-cart page for this product with quantity 1; Gattung and
                // Stueckelung, joined by a slash, form the product key.
                _warenkorb.Click += delegate
                {
					Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(
                        "https://shop.metal-store.example/addprodukt?gatnr=" +
                        items[position].Gattung + "/" +
                        items[position].Stueckelung + "&menge=1&utm_source=gold_ticker&utm_medium=app&utm_campaign=tordevia_gold_ticker_app&utm_content=link_warenkorb"));
                    StartPreisActivity(intent);
                };

                // The text area opens the shop's product detail page using the same
                // Gattung/Stueckelung key.
                detailView.Click += delegate
                {
					Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(
                        "https://shop.metal-store.example/detailansicht?sku=" +
                        items[position].Gattung + "/" +
                        items[position].Stueckelung + "&utm_source=gold_ticker&utm_medium=app&utm_campaign=tordevia_gold_ticker_app&utm_content=link_detailseite"));
                    StartPreisActivity(intent);
                };
            }
            return view;
        }

        /// <summary>
        /// Shortens a name to at most 80 characters at word boundaries. While the name is too long,
        /// it drops the last word (and any trailing " ..." left by the previous pass), appends
        /// "...", then checks again. For example, "a b c ..." becomes "a b ...". A single word
        /// longer than 80 ends as just "...".
        /// </summary>
        void CutTextAndFill(string name, TextView textView)
        {
            string Name = name;
            if (Name.Length > 80)
            {
                string[] piecesOfString = Name.Split(' ');
                int letztesWort = Name.EndsWith(" ...") ? piecesOfString.Length - 2 : piecesOfString.Length - 1;
                string remakeName = "";
                for (int i = 0; i < letztesWort; i++)
                {
                    remakeName = remakeName + piecesOfString[i] + " ";
                }
                remakeName = remakeName + "...";
                CutTextAndFill(remakeName, textView); // wird restartet damit die Überprüfung "> 80" noch einmal stattfinden kann
            }
            else
            {
                textView.Text = Name;
            }
        }

        /// <summary>
        /// SetFlags replaces any flags already on the intent with NoAnimation alone, before the
        /// price activity starts the intent.
        /// </summary>
        void StartPreisActivity(Intent intent)                        
        {
            intent.SetFlags(ActivityFlags.NoAnimation);
            if (!(intent is null))
            {
                preisAktivitaet.StartActivity(intent);
            }
        }

        /// <summary>
        /// Replaces the whole product list, header slot included, and redraws the list.
        /// </summary>
        internal void OnUpdateData(List<Produkt> i)
        {
            items = i;
            this.NotifyDataSetChanged();
        }
    }
}
