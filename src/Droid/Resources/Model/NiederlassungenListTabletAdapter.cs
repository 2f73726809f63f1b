/*
 * Binds a list of branch pairs to a tablet list in which row 0 is a fixed header and every later
 * row shows two branches side by side. The adapter keeps the activity, a list of Niederlassung
 * arrays and a parallel list of string arrays, and GetView reads both at the same position. Each
 * branch half fills its texts, hides its image, picks a city flag background and wires two click
 * handlers: one opens the detail activity and the other starts map navigation to the address.
 * UpdateData replaces the lists, and only the overloads that set distances ask the list to redraw.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;

namespace Gold_Ticker.Droid.Resources.Model
{
    /// <summary>
    /// Count comes from items, so items and distanz must be filled before the list asks for rows.
    /// The entry at index 0 of items is counted for the header row, but GetView never reads it.
    /// </summary>
    class NiederlassungenListTabletAdapter : BaseAdapter
    {
        /// <summary>
        /// Each element holds the two branches of one tablet row; GetView reads index 0 and index
        /// 1, so every array from position 1 on needs at least two entries.
        /// </summary>
        List<Niederlassung[]> items;
        Activity context;
        /// <summary>
        /// Kept parallel to items: GetView indexes it with the same position, so it needs an entry
        /// for every row past the header.
        /// </summary>
        List<string[]> distanz;


        /// <summary>
        /// This constructor and the next leave items null, and Count dereferences items, so an
        /// UpdateData overload must run before the adapter is shown.
        /// </summary>
        [Preserve]
        public NiederlassungenListTabletAdapter() : base()
        {
        }

        [Preserve]
        public NiederlassungenListTabletAdapter(Activity context) : base()
        {
            this.context = context;
        }


        /// <summary>
        /// Sets items but not distanz, so rows past the header need a distance list from UpdateData
        /// before GetView can read distanz[position].
        /// </summary>
        [Preserve]
        public NiederlassungenListTabletAdapter(Activity context, List<Niederlassung[]> items) : base()
        {
            this.context = context;
            this.items = items;
        }

        public NiederlassungenListTabletAdapter(Activity context, List<Niederlassung[]> items, List<string[]> dis) : base()
        {
            this.context = context;
            this.items = items;
            distanz = dis;
        }

        /// <summary>
        /// Returns no item object, so callers that need a branch must read the lists directly;
        /// GetItemId simply uses the row position as the id.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        List<View> viewList = new List<View>();

        /// <summary>
        /// No view recycling: convertView is ignored and each call inflates a fresh layout, so
        /// every click handler below is attached to a new view exactly once instead of piling up on
        /// a reused one.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = null;
            // Row 0 is the header with title and text fonts; every other position shows the branch
            // pair stored at that index.
            if (position == 0)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.NiederlassungslistItemHeader, parent, false);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.tvHeaderTitel), TordeviaFont.BigHeadline, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.tvHeaderText), TordeviaFont.SubHeadline, context.Assets);
                
            }
            else
            {
                // n[0] fills the left half and n[1] the right half; both halves repeat the same
                // steps with the views whose ids end in 2.
                Niederlassung[] n = items[position];
                string[] d = distanz[position];

                view = context.LayoutInflater.Inflate(Resource.Layout.NiederlassungslistItem_Tablet, parent, false);

                TextView NiederlassungenListDistanzText = view.FindViewById<TextView>(Resource.Id.NiederlassungenListDistanzText);
                TextView NiederlassungenListDistanzType = view.FindViewById<TextView>(Resource.Id.NiederlassungenListDistanzType);
                RelativeLayout NiederlassungenLlDistanzHeader = view.FindViewById<RelativeLayout>(Resource.Id.NiederlassungenLlDistanzHeader);
                ImageView niederlassungenLlImage = view.FindViewById<ImageView>(Resource.Id.niederlassungenLlImage);

                TextView NiederlassungenListItemOrt = view.FindViewById<TextView>(Resource.Id.NiederlassungenListItemOrt);
                TextView NiederlassungenListItemStrasse = view.FindViewById<TextView>(Resource.Id.NiederlassungenListItemStrasse);

                NiederlassungenListItemOrt.Text = n[0].Ort;
                NiederlassungenListItemStrasse.Text = n[0].Strasse;

                NiederlassungenListDistanzText.Text = n[0].Distanz;
                // The image is always hidden and the type label carries a fixed call to action,
                // while the distance text itself comes from the branch.
                niederlassungenLlImage.Visibility = ViewStates.Gone;
                NiederlassungenListDistanzType.Text = "Jetzt navigieren";


                RelativeLayout RLNiedLLICombine = view.FindViewById<RelativeLayout>(Resource.Id.rlNiedLLHeaderCombine);
                // Visibility is set back to visible before the check so the navigate block shows
                // for each branch with a distance; an empty Distanz string hides it, leaving that
                // branch with no navigation tap target.
                RLNiedLLICombine.Visibility = ViewStates.Visible;
                if (n[0].Distanz == "")
                {
                    RLNiedLLICombine.Visibility = ViewStates.Gone;
                }

                // Matches the lower-cased city name against a fixed set of flag backgrounds; a
                // city not listed keeps whatever background the layout defines.
                switch (n[0].Ort.ToLower())
                {
                    case "berlin":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagBerlin);
                        break;
                    case "frankfurt":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagFrankfurt);
                        break;
                    case "nürnberg":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagNuernberg);
                        break;
                    case "augsburg":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagAugsburg);
                        break;
                    case "hamburg":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagHamburg);
                        break;
                    case "hannover":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagHannover);
                        break;
                    case "köln":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagKoeln);
                        break;
                    case "münchen":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagMuenchen);
                        break;
                    case "stuttgart":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagStuttgart);
                        break;
                    case "genf":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagGenf);
                        break;
                    case "london":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagLondon);
                        break;
                    case "madrid":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagMadrid);
                        break;
                    case "pforzheim":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagPforzheim);
                        break;
                    case "zürich":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagZuerich);
                        break;
                    case "düsseldorf":
                        NiederlassungenLlDistanzHeader.SetBackgroundResource(Resource.Raw.FlagDuesseldorf);
                        break;
                }

                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.NiederlassungenListItemOrt), TordeviaFont.SubHeadline, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.NiederlassungenListItemStrasse), TordeviaFont.StandardText, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.NiederlassungenListDistanzText), TordeviaFont.DistanzBig, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.NiederlassungenListDistanzType), TordeviaFont.DistanzSmall, context.Assets);

                // Aufruf der LLDetailansicht
                NiederlassungenLlDistanzHeader.Click += delegate
                {
                    Intent intentDetail = new Intent(Application.Context, typeof(NiederlassungenDetailLlActivity));
                    // The detail index comes from the row: the left branch gets position*2-1 and
                    // the right branch position*2. Row 1 yields 1 and 2, and row 2 yields 3 and 4,
                    // so branches are numbered consecutively from 1 across rows.
                    intentDetail.PutExtra("posi", (position * 2) - 1);
                    intentDetail.PutExtra("NiederlassungDetailort", n[0].Name);
                    // NewTask is needed because the activity is started from the application
                    // context rather than from an Activity; NoAnimation suppresses the transition.
                    intentDetail.SetFlags(ActivityFlags.NewTask | ActivityFlags.NoAnimation);
                    Android.App.Application.Context.StartActivity(intentDetail);
                };

                // The navigate block is made non-focusable so it does not take focus inside the
                // list row, while it still handles its own Click.
                RLNiedLLICombine.Focusable = false;
                RLNiedLLICombine.FocusableInTouchMode = false;
                RLNiedLLICombine.Click += delegate
                {
                    // Builds a navigation URI from street, postal code and city, turning spaces in
                    // street and postal code into plus signs. For example, a three-word street
                    // becomes three parts joined by '+'. The city is appended unchanged, and
                    // mode=d asks for driving directions.
                    var uri = Uri.Parse("google.navigation:q=" + n[0].Strasse.Replace(' ', '+') + "+" + n[0].PLZ.Replace(' ', '+') + "+" + n[0].Ort + "&mode=d");
                    var intent = new Intent(Intent.ActionView, uri);
                    // Targets the Google Maps app first. If it is absent, StartActivity throws
                    // ActivityNotFoundException and the inner fallback resends the same URI
                    // without a package, so any installed handler can take it. Only when that also
                    // fails does a toast ask the user to install a maps app.
                    intent.SetPackage("com.google.android.apps.maps");
                    try
                    {
                        context.StartActivity(intent);
                    }
                    catch (ActivityNotFoundException)
                    {
                        try
                        {
                            var unrestrictedIntent = new Intent(Intent.ActionView, uri);
                            context.StartActivity(unrestrictedIntent);
                        }
                        catch (ActivityNotFoundException)
                        {
                            Toast.MakeText(context, "Please install a maps application", ToastLength.Long).Show();
                        }
                    }
                };

                TextView NiederlassungenListDistanzText2 = view.FindViewById<TextView>(Resource.Id.NiederlassungenListDistanzText2);
                TextView NiederlassungenListDistanzType2 = view.FindViewById<TextView>(Resource.Id.NiederlassungenListDistanzType2);
                RelativeLayout NiederlassungenLlDistanzHeader2 = view.FindViewById<RelativeLayout>(Resource.Id.NiederlassungenLlDistanzHeader2);
                ImageView niederlassungenLlImage2 = view.FindViewById<ImageView>(Resource.Id.niederlassungenLlImage2);

                TextView NiederlassungenListItemOrt2 = view.FindViewById<TextView>(Resource.Id.NiederlassungenListItemOrt2);
                TextView NiederlassungenListItemStrasse2 = view.FindViewById<TextView>(Resource.Id.NiederlassungenListItemStrasse2);

                NiederlassungenListItemOrt2.Text = n[1].Ort;
                NiederlassungenListItemStrasse2.Text = n[1].Strasse;


                NiederlassungenListDistanzText2.Text = n[1].Distanz;
                niederlassungenLlImage2.Visibility = ViewStates.Gone;
                NiederlassungenListDistanzType2.Text = "Jetzt navigieren";

                RelativeLayout RLNiedLLICombine2 = view.FindViewById<RelativeLayout>(Resource.Id.rlNiedLLHeaderCombine2);
                RLNiedLLICombine2.Visibility = ViewStates.Visible;
                // Same empty-distance rule as the left half: an empty Distanz in n[1] hides this
                // half's navigate block.
                if (n[1].Distanz == "")
                {
                    RLNiedLLICombine2.Visibility = ViewStates.Gone;
                }


                switch (n[1].Ort.ToLower())
                {
                    case "berlin":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagBerlin);
                        break;
                    case "frankfurt":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagFrankfurt);
                        break;
                    case "nürnberg":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagNuernberg);
                        break;
                    case "augsburg":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagAugsburg);
                        break;
                    case "hamburg":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagHamburg);
                        break;
                    case "hannover":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagHannover);
                        break;
                    case "köln":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagKoeln);
                        break;
                    case "münchen":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagMuenchen);
                        break;
                    case "stuttgart":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagStuttgart);
                        break;
                    case "genf":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagGenf);
                        break;
                    case "london":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagLondon);
                        break;
                    case "madrid":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagMadrid);
                        break;
                    case "pforzheim":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagPforzheim);
                        break;
                    case "zürich":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagZuerich);
                        break;
                    case "düsseldorf":
                        NiederlassungenLlDistanzHeader2.SetBackgroundResource(Resource.Raw.FlagDuesseldorf);
                        break;
                }


                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.NiederlassungenListItemOrt2), TordeviaFont.SubHeadline, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.NiederlassungenListItemStrasse2), TordeviaFont.StandardText, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.NiederlassungenListDistanzText2), TordeviaFont.DistanzBig, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.NiederlassungenListDistanzType2), TordeviaFont.DistanzSmall, context.Assets);

                // Aufruf der LLDetailansicht
                NiederlassungenLlDistanzHeader2.Click += delegate
                {
                    Intent intentDetail = new Intent(Application.Context, typeof(NiederlassungenDetailLlActivity));
                    // The right branch of a row gets the even detail index, one above the left
                    // branch's.
                    intentDetail.PutExtra("posi", (position * 2));
                    intentDetail.PutExtra("NiederlassungDetailort", n[1].Name);
                    intentDetail.SetFlags(ActivityFlags.NewTask | ActivityFlags.NoAnimation);
                    Android.App.Application.Context.StartActivity(intentDetail);
                };

                RLNiedLLICombine2.Focusable = false;
                RLNiedLLICombine2.FocusableInTouchMode = false;
                // Same two-step map launch as the left half, built from the address of n[1].
                RLNiedLLICombine2.Click += delegate
                {
                    var uri = Uri.Parse("google.navigation:q=" + n[1].Strasse.Replace(' ', '+') + "+" + n[1].PLZ.Replace(' ', '+') + "+" + n[1].Ort + "&mode=d");
                    var intent = new Intent(Intent.ActionView, uri);
                    intent.SetPackage("com.google.android.apps.maps");
                    try
                    {
                        context.StartActivity(intent);
                    }
                    catch (ActivityNotFoundException)
                    {
                        try
                        {
                            var unrestrictedIntent = new Intent(Intent.ActionView, uri);
                            context.StartActivity(unrestrictedIntent);
                        }
                        catch (ActivityNotFoundException)
                        {
                            Toast.MakeText(context, "Please install a maps application", ToastLength.Long).Show();
                        }
                    }
                };
            }
            // Header and branch rows both return a freshly inflated view.
            return view;
        }

        /// <summary>
        /// Includes the header row at index 0, so a list of N arrays gives one header plus N-1
        /// branch-pair rows.
        /// </summary>
        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Replaces only the branches and does not call NotifyDataSetChanged, so the list is not
        /// told of the change here; the distance overload or the two-list overload sends the
        /// notification.
        /// </summary>
        internal void UpdateData(List<Niederlassung[]> niederlassungenNachDistanz)
        {
            items = niederlassungenNachDistanz;
        }

        /// <summary>
        /// Replaces only the distance list and then notifies. Calling the branch overload first and
        /// this one second therefore updates both lists with a single redraw.
        /// </summary>
        internal void UpdateData(List<string[]> distanzAbstandBeider)
        {
            distanz = distanzAbstandBeider;
            this.NotifyDataSetChanged();
        }

        /// <summary>
        /// Sets both lists together before notifying, which keeps items and distanz aligned by
        /// position when the list rebuilds its rows.
        /// </summary>
        internal void UpdateData(List<Niederlassung[]> niederlassungenNachDistanz, List<string[]> distanzAbstandBeider)
        {
            items = niederlassungenNachDistanz;
            distanz = distanzAbstandBeider;
            this.NotifyDataSetChanged();
        }
    }
}
