/*
 * Feeds the tablet list of services with two services per row: s[0] on the left and s[1] on the
 * right. Row 0 is the same intro layout as on phones. Each side gets a background chosen by its
 * lowercased image name, and tapping a side opens WebViewActivity with that service's info URL and
 * name. A side whose URL is empty does nothing when tapped.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Content.Res;
using Gold_Ticker.Class;

using Gold_Ticker.Droid.Resources.Model;

namespace Gold_Ticker.Droid.Resources.Model
{
    class ServiceListTabletAdapter : BaseAdapter
    {
        /// <summary>
        /// Each entry is a pair of services; entry 0 is never read because the intro takes position
        /// 0.
        /// </summary>
        private List<Service[]> items;
        private Activity context;

        public ServiceListTabletAdapter()
        {
        }

        public ServiceListTabletAdapter(Activity context)
        {
            this.context = context;    
        }

        public ServiceListTabletAdapter(Activity context, List<Service[]> items)
        {
            this.context = context;
            this.items = items;
        }

        public override int Count
        {
            // items must be set by the list-taking constructor before Count is read.
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// convertView is never reused, so the click handlers below are attached only to newly
        /// inflated views.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            View view = null;

            if (position == 0)
            {

                view = context.LayoutInflater.Inflate(Resource.Layout.serviceItemStart, parent, false);

                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_serviceItemStartHeadline),   TordeviaFont.BigHeadline, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_serviceItemStartText),       TordeviaFont.StandardText, context.Assets);
       
            }
            else {

                // s must hold at least two services. Both sides are read without a check, so a
                // shorter array throws IndexOutOfRangeException.
                Service[] s = items[position];

                view = context.LayoutInflater.Inflate(Resource.Layout.serviceItemTablet, parent, false);
                view.FindViewById<TextView>(Resource.Id.item_ServiceItemLinksHeadline).Text = s[0].Name;
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_ServiceItemLinksHeadline), TordeviaFont.SubHeadline, context.Assets);

                view.FindViewById<ImageView>(Resource.Id.item_ServiceItemImageView1QQ2).Visibility = ViewStates.Gone;

                view.FindViewById<TextView>(Resource.Id.item_ServiceItemLinksText).Text = s[0].SubHeadline;
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_ServiceItemLinksText), TordeviaFont.StandardText, context.Assets);


                // An unknown image name keeps the layout background. An empty name blanks the
                // headline but leaves the subheadline as set above.
                switch (s[0].Bild.ToLower())
                {

                    case "altgold-vor-ort.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutLinks).SetBackgroundResource(Resource.Drawable.Altgold_vor_ort);
                        break;
                    case "altgold-postversand.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutLinks).SetBackgroundResource(Resource.Drawable.Altgold_Postversand);
                        break;
                    case "wertlager.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutLinks).SetBackgroundResource(Resource.Drawable.Wertlager);
                        break;
                    case "goldsparplan.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutLinks).SetBackgroundResource(Resource.Drawable.Goldsparplan);
                        break;
                    case "ideenplattform.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutLinks).SetBackgroundResource(Resource.Drawable.Ideenplattform);
                        break;
                    case "numismatik.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutLinks).SetBackgroundResource(Resource.Drawable.Numismatik);
                        break;
                    case "industrie.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutLinks).SetBackgroundResource(Resource.Drawable.Industrie_und_Veredelung);
                        break;
                    case "":
                        view.FindViewById<TextView>(Resource.Id.item_ServiceItemLinksHeadline).Text = "";
     
                        break;
                    
                }
               

                // The side layouts are made focusable and clickable, unlike the icons in the price
                // adapter.
                view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutLinks).Focusable = true;
                // The handler captures s from this call, so each side opens its own service.
                view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutLinks).Click += delegate
                {
                    // Only a non-empty URL starts the web view. The extras pass the URL, an
                    // "IsService" flag and the title to WebViewActivity.
                    if (s[0].InfoSeiteURL != "")
                    {
                        Intent intent = new Intent(Application.Context, typeof(WebViewActivity));
                        intent.PutExtra("menuurl", s[0].InfoSeiteURL);
                        intent.PutExtra("IsService", "true");
                        intent.PutExtra("WebViewItemName", s[0].Name);

                        // NewTask is needed because the activity is started from the application
                        // context, not from an Activity. NoHistory keeps the web view off the back
                        // stack.
                        intent.SetFlags(ActivityFlags.NoHistory | ActivityFlags.NewTask);
                        Application.Context.StartActivity(intent);
                    }
                };

                // The right-hand side follows the same steps for s[1].
                view.FindViewById<TextView>(Resource.Id.item_ServiceItemRechtsHeadline).Text = s[1].Name;
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_ServiceItemRechtsHeadline), TordeviaFont.SubHeadline, context.Assets);

                view.FindViewById<ImageView>(Resource.Id.item_ServiceItemImageView1QQ3).Visibility = ViewStates.Gone;

                view.FindViewById<TextView>(Resource.Id.item_ServiceItemRechtsText).Text = s[1].SubHeadline;
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_ServiceItemRechtsText), TordeviaFont.StandardText, context.Assets);


                 // The same case-insensitive image mapping, applied to the right-hand layout.
                 switch (s[1].Bild.ToLower())
                 {

                     case "altgold-vor-ort.jpg":
                         view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutRechts).SetBackgroundResource(Resource.Drawable.Altgold_vor_ort);
                         break;
                     case "altgold-postversand.jpg":
                         view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutRechts).SetBackgroundResource(Resource.Drawable.Altgold_Postversand);
                         break;
                     case "wertlager.jpg":
                         view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutRechts).SetBackgroundResource(Resource.Drawable.Wertlager);
                         break;
                     case "goldsparplan.jpg":
                         view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutRechts).SetBackgroundResource(Resource.Drawable.Goldsparplan);
                         break;
                     case "ideenplattform.jpg":
                         view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutRechts).SetBackgroundResource(Resource.Drawable.Ideenplattform);
                         break;
                     case "numismatik.jpg":
                         view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutRechts).SetBackgroundResource(Resource.Drawable.Numismatik);
                         break;
                     case "industrie.jpg":
                         view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutRechts).SetBackgroundResource(Resource.Drawable.Industrie_und_Veredelung);
                         break;
                     // An empty image name blanks only the right headline.
                     case "":
                         view.FindViewById<TextView>(Resource.Id.item_ServiceItemRechtsHeadline).Text = "";

                         break;

                 }


                 view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutRechts).Focusable = true;
                 // Opens the right-hand service's info page under the same non-empty URL rule and
                 // flags.
                 view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayoutRechts).Click += delegate
                 {
                    if (s[1].InfoSeiteURL != "")
                    {
                        Intent intent = new Intent(Application.Context, typeof(WebViewActivity));
                        intent.PutExtra("menuurl", s[1].InfoSeiteURL);
                        intent.PutExtra("IsService", "true");
                        intent.PutExtra("WebViewItemName", s[1].Name);

                        intent.SetFlags(ActivityFlags.NoHistory | ActivityFlags.NewTask);
                        Application.Context.StartActivity(intent);
                    }
                 };

            }

            return view;

        }

        /// <summary>
        /// Returns null for every position, so callers must use the position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }
    }
}
