/*
 * Feeds the phone list of services. Row 0 is a fixed intro layout with styled headline and text,
 * and each later row shows one Service's name and subheadline. A row's background is picked by
 * matching its image file name without regard to case. Rows have no click handlers, and GetItem
 * returns null, so callers work by position.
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
    class ServiceListAdapter : BaseAdapter
    {
        /// <summary>
        /// Entry 0 is never read, because position 0 always draws the intro layout; Count still
        /// counts it.
        /// </summary>
        private List<Service> items;
        private Activity context;

        public ServiceListAdapter()
        {
        }

        public ServiceListAdapter(Activity context)
        {
            this.context = context;    
        }

        public ServiceListAdapter(Activity context, List<Service> items)
        {
            this.context = context;
            this.items = items;
        }

        public override int Count
        {
            // items must be set by the list-taking constructor before the ListView asks for Count.
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// convertView is ignored, so each call inflates a new row view.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            View view;

            if (position == 0)
            {

                view = context.LayoutInflater.Inflate(Resource.Layout.serviceItemStart, parent, false);

                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_serviceItemStartHeadline), TordeviaFont.BigHeadline, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_serviceItemStartText), TordeviaFont.StandardText, context.Assets);
            }
            else
            {

                view = context.LayoutInflater.Inflate(Resource.Layout.serviceItem, parent, false);
                view.FindViewById<TextView>(Resource.Id.item_serviceItemHeadline).Text = items[position].Name;
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_serviceItemHeadline), TordeviaFont.SubHeadline, context.Assets);

                // The image view is always hidden, so the picture shows only as the layout
                // background.
                view.FindViewById<ImageView>(Resource.Id.item_ServiceItemImageView1QQ).Visibility = ViewStates.Gone;

                view.FindViewById<TextView>(Resource.Id.item_serviceItemText).Text = items[position].SubHeadline;
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.item_serviceItemText), TordeviaFont.StandardText, context.Assets);

                // ToLower makes the match case-insensitive, so "Wertlager.JPG" also picks the
                // Wertlager drawable. An unknown name keeps the layout's background, and a null
                // Bild throws.
                switch (items[position].Bild.ToLower())
                {
                  
                    case "altgold-vor-ort.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayout).SetBackgroundResource(Resource.Drawable.Altgold_vor_ort);
                        break;
                    case "altgold-postversand.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayout).SetBackgroundResource(Resource.Drawable.Altgold_Postversand);
                        break;
                    case "wertlager.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayout).SetBackgroundResource(Resource.Drawable.Wertlager);
                        break;
                    case "goldsparplan.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayout).SetBackgroundResource(Resource.Drawable.Goldsparplan);
                        break;
                    case "ideenplattform.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayout).SetBackgroundResource(Resource.Drawable.Ideenplattform);
                        break;
                    case "numismatik.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayout).SetBackgroundResource(Resource.Drawable.Numismatik);
                        break;
                    case "industrie.jpg":
                        view.FindViewById<RelativeLayout>(Resource.Id.ServiceItemRelativLayout).SetBackgroundResource(Resource.Drawable.Industrie_und_Veredelung);
                        break;
                }
     
            }
            
          
            return view;

        }

        /// <summary>
        /// Returns null for every position, so an item can be reached only through the position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }
    }
}
