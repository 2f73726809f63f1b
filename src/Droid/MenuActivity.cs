/*
 * Shows the info-page menu as a plain text list and opens the tapped entry in WebViewActivity. The
 * click handler captures the same menu list that supplied the row texts, so a row position indexes
 * the matching entry. The URL, IsService and title extras it sets are the ones WebViewActivity
 * reads.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Gold_Ticker.Class;

namespace Gold_Ticker.Droid
{
    /// <summary>
    /// Menü der Infoseiten (Impressum, Datenschutz ...); ein Tipp öffnet die Seite.
    /// </summary>
    [Activity(Label = "Menü")]
    public class MenuActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MenuListe);

            // A null result becomes an empty list, which gives an empty ListView instead of a
            // NullReferenceException in the foreach below.
            List<MenuDatenschutz> menu = MenuDatenschutz.GetMenuAsList(DeviceBSSystem.ANDROID) ?? new List<MenuDatenschutz>();
            List<string> beschreibungen = new List<string>();
            foreach (MenuDatenschutz eintrag in menu)
            {
                beschreibungen.Add(eintrag.Beschreibung);
            }

            ListView liste = FindViewById<ListView>(Resource.Id.lvMenu);
            liste.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, beschreibungen);
            liste.ItemClick += (sender, e) =>
            {
                Intent intent = new Intent(this, typeof(WebViewActivity));
                intent.PutExtra("menuurl", menu[e.Position].URL);
                intent.PutExtra("IsService", "false");
                intent.PutExtra("WebViewItemName", menu[e.Position].Beschreibung);
                StartActivity(intent);
            };
        }
    }
}
