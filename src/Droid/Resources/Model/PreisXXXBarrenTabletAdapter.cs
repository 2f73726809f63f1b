/*
 * Feeds the tablet price list. Row 0 is a header with the USD and EUR spot prices of the metal
 * named in PreiseActivity.spinnerwahl, and each later row shows a pair of products side by side.
 * Each product cell checks its Gattung against the static PreiseActivity.favoritenListe to pick
 * its favourite icon. Clicking the icon adds the product to that list or removes it, saves the
 * list to the device, and wraps the change in SperreInitUpdate and ErlaubeInitUpdate. The cart and
 * arrow clicks open shop web links built from Gattung and Stueckelung, and OnUpdateData swaps in a
 * new list and redraws.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Gold_Ticker.Class;
using Android.Util;
using Gold_Ticker.Droid.Resources.Model;
using Android.Net;

    
namespace Gold_Ticker.Droid.Resources.Model
{
    class PreisXXXBarrenTabletAdapter : BaseAdapter<string>
    {
        /// <summary>
        /// Each GetView call overwrites these four icon fields, so they always point at the icons
        /// of the row inflated most recently, not at any particular row.
        /// </summary>
        private ImageView _favorit;
        private ImageView _warenkorb;

        private ImageView _favorit2;
        private ImageView _warenkorb2;

        /// <summary>
        /// Each entry is a pair of products for one row. GetView never reads entry 0, because
        /// position 0 always draws the header, but Count still counts it.
        /// </summary>
        private List<Produkt[]> items; 
        public int Counter;
        /// <summary>
        /// Supplies the LayoutInflater, the Assets for fonts and StartActivity for links. The
        /// constructor without parameters leaves it null, and GetView would then throw.
        /// </summary>
        private PreiseActivity preiseActivity;

        /// <summary>
        /// Preserve keeps the Xamarin linker from stripping this constructor.
        /// </summary>
        [Preserve]
        public PreisXXXBarrenTabletAdapter() {
           
        }

        [Preserve]
        public PreisXXXBarrenTabletAdapter(PreiseActivity preiseActivity)
        {
            this.preiseActivity = preiseActivity;       
        }

        public PreisXXXBarrenTabletAdapter(PreiseActivity preiseActivity, List<Produkt[]> goldTabletListe)
        {
            this.preiseActivity = preiseActivity;
            items = goldTabletListe;
        }

        public override string this[int position]
        {
            get { return items[position].ToString(); }
        }

        /// <summary>
        /// items must be set, by the list-taking constructor or by OnUpdateData, before the
        /// ListView reads Count.
        /// </summary>
        public override int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// The position doubles as the row id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// convertView is never reused, so every call inflates a fresh row. Click handlers are
        /// attached only to that new view and do not pile up on a recycled one.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            View view; 

            // The header is drawn from static PreiseActivity fields, not from items[0].
            if (position == 0)
            {
                view = preiseActivity.LayoutInflater.Inflate(Resource.Layout.PreisDetailansichtStart, parent, false);
                view.Focusable = false;
                view.FocusableInTouchMode = false;

                TextView preisItemDatum = (TextView)view.FindViewById(Resource.Id.item_PreiseDetailansichtDatum);
                TextView preisItemPreisBigNUmberText = (TextView)view.FindViewById(Resource.Id.item_PreiseDetailansichtBigNunberText);
                TextView preisItemEUR = (TextView)view.FindViewById(Resource.Id.item_PreiseDetailansichtBigNunberTextEUR);

                // The match is an exact string comparison. Any other spinner value leaves the
                // header texts as the layout defines them, and only the last case clears the date.
                switch (PreiseActivity.spinnerwahl)
                {
                    case "Goldpreise":

                        preisItemPreisBigNUmberText.Text = PreiseActivity.GoldUSD;
                        preisItemEUR.Text = PreiseActivity.GoldEur;

                        break;
                    case "Silberpreise":

                        preisItemPreisBigNUmberText.Text = PreiseActivity.SilberUSD;
                        preisItemEUR.Text = PreiseActivity.SilberEur;

                        break;
                    case "Palladiumpreise":

                        preisItemPreisBigNUmberText.Text = PreiseActivity.PalladiumUSD;
                        preisItemEUR.Text = PreiseActivity.PalladiumEur;

                        break;
                    case "Platinpreise":

                        preisItemPreisBigNUmberText.Text = PreiseActivity.PlatinUSD;
                        preisItemEUR.Text = PreiseActivity.PlatinEur;

                        break;
                    case "RH / RU / IR - Preise":

                        preisItemDatum.Text = "";
                        preisItemPreisBigNUmberText.Text = "";
                        preisItemEUR.Text = "";
                      
                        break;
                }

                // The font is applied in every case, including the blanked one.
                TordeviaStyle.setFont(preisItemDatum, TordeviaFont.PreiseListLondonspot, preiseActivity.Assets);
                TordeviaStyle.setFont(preisItemPreisBigNUmberText, TordeviaFont.PreiseListLondonspot, preiseActivity.Assets);
                TordeviaStyle.setFont(preisItemEUR, TordeviaFont.PreiseListLondonspot, preiseActivity.Assets);

            }
            else {

                // p must hold at least two products: p[0] fills the views whose ids say Right, and
                // p[1] fills those whose ids say Left or end in 2.
                Produkt[] p = items[position];
                 view = preiseActivity.LayoutInflater.Inflate(Resource.Layout.PreisXXXBarrenTabletItem, parent, false);
                 view.Focusable = false;
                 view.FocusableInTouchMode = false;

                // p[0] // p[1]
                if (p[0].Name != "")
                {

                    // An empty Name hides the cell (see the else branch). The name "Dummy" leaves
                    // the cell visible but untouched, with the layout defaults and no click
                    // handlers. Any other name fills the cell.
                    if (p[0].Name != "Dummy")
                    {

                        view.FindViewById<TextView>(Resource.Id.item_PreisXXXPreiseListRightView).Text = p[0].Name;
                        // Ankauf and Verkauf are shown in their default string form followed by "
                        // €", so their formatting is decided by the Produkt values.
                        view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemAnkauf).Text = "Ankaufspreis: " + p[0].Ankauf + " €";
                        view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemVerkauf).Text = p[0].Verkauf + " €";

                        TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_PreisXXXPreiseListRightView), TordeviaFont.StandardText, preiseActivity.Assets);
                        TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemVerkauf), TordeviaFont.PreiseListItemVK, preiseActivity.Assets);
                        TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemAnkauf), TordeviaFont.PreiseListItemAK, preiseActivity.Assets);

                        _favorit = view.FindViewById<ImageView>(Resource.Id.item_GoldbarrenTabletFavorit);
                        _warenkorb = view.FindViewById<ImageView>(Resource.Id.item_PreisXXXGoldbarrenTabletWarenkorb);
                        // rangArrow is local, so each row's arrow handler captures only its own p.
                        RelativeLayout rangArrow = view.FindViewById<RelativeLayout>(Resource.Id.item_PreisXXXGoldbarrenTabletArrowListe);

                        //Favoritenabgleich
                        for (int k = 0; k < PreiseActivity.favoritenListe.Count; k++)
                        {
                            // Favourites match on Gattung alone, and the first match marks the
                            // icon as selected. Without a match the icon keeps the image from the
                            // layout.
                            if (p[0].Gattung == PreiseActivity.favoritenListe[k].Gattung)
                            {
                                _favorit.SetImageResource(Resource.Drawable.btn_favolierteitem_selected);
                                break;
                            }

                        }

                        // With focusability cleared, the icons in this row do not take focus away
                        // from the ListView row.
                        _favorit.Focusable = false;
                        _favorit.FocusableInTouchMode = false;

                        _warenkorb.Focusable = false;
                        _warenkorb.FocusableInTouchMode = false;

                        // The handler captures p and view from this call, so it still acts on the
                        // right product after other rows have been drawn.
                        _favorit.Click+=delegate {

                            // Looked up again from the captured view because the shared field may
                            // by now hold another row's icon; without this, the wrong row's image
                            // would change.
                            _favorit = view.FindViewById<ImageView>(Resource.Id.item_GoldbarrenTabletFavorit);

                            // An empty favourites list skips the search and goes straight to
                            // adding the product.
                            if (PreiseActivity.favoritenListe.Count > 0)
                            {
                                bool wurdeEntfernt = false;

                                //Alle Favoriten Produkte durchsuchen
                                for (int u = 0; u < PreiseActivity.favoritenListe.Count; u++)
                                {

                                    // The break after the deletion ends the loop right away, since
                                    // the list it walks has just been changed.
                                    if (p[0].Gattung == PreiseActivity.favoritenListe[u].Gattung && PreiseActivity.favoritenListe.Count >= 1)
                                    {

                                        PreiseActivity.SperreInitUpdate();

                                        Favorit.DeleteFavoritWithProduktInfo(PreiseActivity.favoritenListe, p[0]);
                                        _favorit.SetImageResource(Resource.Drawable.btn_favolierteitem_normal);

                                        wurdeEntfernt = true;

                                        // Saving after each toggle keeps the stored favourites in
                                        // step with the in-memory list.
                                        Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);

                                        PreiseActivity.ErlaubeInitUpdate();

                                        break;
                                    }
                                }

                                // No entry with this Gattung was found, so the click adds the
                                // product as a favourite.
                                if (!wurdeEntfernt)
                                {

                                    PreiseActivity.SperreInitUpdate();

                                    Favorit.setProductAsFavorit(PreiseActivity.favoritenListe, p[0]);
                                    _favorit.SetImageResource(Resource.Drawable.btn_favolierteitem_selected);

                                    Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);

                                    PreiseActivity.ErlaubeInitUpdate();
                                }

                            }
                            else {

                                PreiseActivity.SperreInitUpdate();

                                Favorit.setProductAsFavorit(PreiseActivity.favoritenListe, p[0]);
                                _favorit.SetImageResource(Resource.Drawable.btn_favolierteitem_selected);

                                Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);

                                PreiseActivity.ErlaubeInitUpdate();
                            }

                        };


                        _warenkorb.Click+=delegate {

                            // Opens the shop's add-to-cart link for this product, with Gattung and
                            // Stueckelung joined by a slash, in whatever app handles ActionView.
                            // NoHistory keeps that activity off the back stack.
                            var uri = Android.Net.Uri.Parse("https://shop.example/addprodukt?gatnr=" + p[0].Gattung + "/" + p[0].Stueckelung + "&menge=1&utm_source=gold_ticker&utm_medium=app&utm_campaign=tordevia_gold_ticker_app&utm_content=link_warenkorb");
                            var intent = new Intent(Intent.ActionView, uri);
                            intent.SetFlags(ActivityFlags.NoHistory);
                            if (intent != null)
                            {
                                preiseActivity.StartActivity(intent);
                            }

                        };


                        // The arrow opens the product's detail page in the same way, with the same
                        // NoHistory flag.
                        rangArrow.Click+=delegate {

                            var uri = Android.Net.Uri.Parse("https://shop.example/detailansicht?sku=" + p[0].Gattung + "/" + p[0].Stueckelung + "&utm_source=gold_ticker&utm_medium=app&utm_campaign=tordevia_gold_ticker_app&utm_content=link_detailseite");
                            var detailintent = new Intent(Intent.ActionView, uri);
                            detailintent.SetFlags(ActivityFlags.NoHistory);
                            if (detailintent != null)
                            {
                                preiseActivity.StartActivity(detailintent);
                            }

                        };

                    }
                }
                else {

                    // For an empty name, the texts and both icons are hidden, while the arrow
                    // layout stays as it was inflated and has no handler.
                    view.FindViewById<TextView>(Resource.Id.item_PreisXXXPreiseListRightView).Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemAnkauf).Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemVerkauf).Visibility = ViewStates.Gone;

                    // FavIcon --> Gone
                    // WarenkorbIcon --> Gone
                    view.FindViewById<ImageView>(Resource.Id.item_GoldbarrenTabletFavorit).Visibility = ViewStates.Gone;
                    view.FindViewById<ImageView>(Resource.Id.item_PreisXXXGoldbarrenTabletWarenkorb).Visibility = ViewStates.Gone;

                }

                // The second product follows the same three cases: empty, "Dummy" or filled.
                if (p[1].Name != "")
                {

                    if (p[1].Name != "Dummy")
                    {
                        // p[1] is drawn into the left-hand views, which are the ids ending in 2.
                        view.FindViewById<TextView>(Resource.Id.item_PreisXXXPreiseListLeftView).Text = p[1].Name;
                        view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemAnkauf2).Text = "Ankaufspreis: " + p[1].Ankauf + " €";
                        view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemVerkauf2).Text = p[1].Verkauf + " €";

                        TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_PreisXXXPreiseListLeftView), TordeviaFont.StandardText, preiseActivity.Assets);
                        TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemVerkauf2), TordeviaFont.PreiseListItemVK, preiseActivity.Assets);
                        TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemAnkauf2), TordeviaFont.PreiseListItemAK, preiseActivity.Assets);

                        _favorit2 = view.FindViewById<ImageView>(Resource.Id.item_GoldbarrenTabletFavorit2);
                        _warenkorb2 = view.FindViewById<ImageView>(Resource.Id.item_PreisXXXGoldbarrenTabletWarenkorb2);
                        RelativeLayout rangArrowLinks = view.FindViewById<RelativeLayout>(Resource.Id.item_PreisXXXGoldbarrenTabletArrowListe2);

                        //Favoritenabgleich
                        for (int j = 0; j < PreiseActivity.favoritenListe.Count; j++)
                        {
                            if (p[1].Gattung == PreiseActivity.favoritenListe[j].Gattung)
                            {
                                _favorit2.SetImageResource(Resource.Drawable.btn_favolierteitem_selected);
                                break;
                            }
                        }

                        _favorit2.Focusable = false;
                        _favorit2.FocusableInTouchMode = false;

                        _warenkorb2.Focusable = false;
                        _warenkorb2.FocusableInTouchMode = false;

                        // This toggle is the same as the first cell's, but for p[1] and the second
                        // icon.
                        _favorit2.Click += delegate
                        {
                            // Looked up again because _favorit2 is shared by all rows.
                            _favorit2 = view.FindViewById<ImageView>(Resource.Id.item_GoldbarrenTabletFavorit2);

                            if (PreiseActivity.favoritenListe.Count > 0)
                            {
                                bool wurdeEntfernt = false;

                                //Alle Favoriten Produkte durchsuchen
                                for (int g = 0; g < PreiseActivity.favoritenListe.Count; g++)
                                {

                                    // Removes the matching favourite and breaks at once, because
                                    // the list has just changed.
                                    if (p[1].Gattung == PreiseActivity.favoritenListe[g].Gattung && PreiseActivity.favoritenListe.Count >= 1)
                                    {

                                        PreiseActivity.SperreInitUpdate();

                                        Favorit.DeleteFavoritWithProduktInfo(PreiseActivity.favoritenListe, p[1]);
                                        _favorit2.SetImageResource(Resource.Drawable.btn_favolierteitem_normal);

                                        wurdeEntfernt = true;

                                        Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);

                                        PreiseActivity.ErlaubeInitUpdate();

                                        break;
                                    }
                                }

                                // No match was found, so the product is added.
                                if (!wurdeEntfernt)
                                {
                                    PreiseActivity.SperreInitUpdate();

                                    Favorit.setProductAsFavorit(PreiseActivity.favoritenListe, p[1]);
                                    _favorit2.SetImageResource(Resource.Drawable.btn_favolierteitem_selected);

                                    Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);

                                    PreiseActivity.ErlaubeInitUpdate();
                                }

                            }
                            else {

                                // An empty list goes straight to adding the product.
                                PreiseActivity.SperreInitUpdate();

                                Favorit.setProductAsFavorit(PreiseActivity.favoritenListe, p[1]);
                                _favorit2.SetImageResource(Resource.Drawable.btn_favolierteitem_selected);

                                Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);

                                PreiseActivity.ErlaubeInitUpdate();

                            }
                        };



                        // Opens the add-to-cart link for p[1].
                        _warenkorb2.Click += delegate
                        {
                            var uri = Android.Net.Uri.Parse("https://shop.example/addprodukt?gatnr=" + p[1].Gattung + "/" + p[1].Stueckelung + "&menge=1&utm_source=gold_ticker&utm_medium=app&utm_campaign=tordevia_gold_ticker_app&utm_content=link_warenkorb");
                            var intent = new Intent(Intent.ActionView, uri);
                            intent.SetFlags(ActivityFlags.NoHistory);
                            if (intent != null)
                            {
                                preiseActivity.StartActivity(intent);
                            }
                        };


                        // Opens the detail page for p[1].
                        rangArrowLinks.Click += delegate
                        {
                            var uri = Android.Net.Uri.Parse("https://shop.example/detailansicht?sku=" + p[1].Gattung + "/" + p[1].Stueckelung + "&utm_source=gold_ticker&utm_medium=app&utm_campaign=tordevia_gold_ticker_app&utm_content=link_detailseite");
                            var detailIntent = new Intent(Intent.ActionView, uri);
                            detailIntent.SetFlags(ActivityFlags.NoHistory);
                            if (detailIntent != null)
                            {
                                preiseActivity.StartActivity(detailIntent);
                            }

                        };
                    }
                }
                else {
                    // Hides the left cell's texts and icons for an empty name; its arrow layout
                    // stays visible.
                    view.FindViewById<TextView>(Resource.Id.item_PreisXXXPreiseListLeftView).Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemAnkauf2).Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.item_PreisXXXGoldbarrenTabletItemVerkauf2).Visibility = ViewStates.Gone;

                    view.FindViewById<ImageView>(Resource.Id.item_GoldbarrenTabletFavorit2).Visibility = ViewStates.Gone;
                    view.FindViewById<ImageView>(Resource.Id.item_PreisXXXGoldbarrenTabletWarenkorb2).Visibility = ViewStates.Gone;
                }

           }

            return view;
        }


        /// <summary>
        /// Stores the caller's list by reference, not as a copy. NotifyDataSetChanged makes the
        /// ListView call Count and GetView again, and the swap is wrapped in the same update lock
        /// as the favourite toggles.
        /// </summary>
        internal void OnUpdateData(List<Produkt[]> barrenArray)
        {
            PreiseActivity.SperreInitUpdate();

            items = barrenArray;
            NotifyDataSetChanged();

            PreiseActivity.ErlaubeInitUpdate();
        }
    }
}
