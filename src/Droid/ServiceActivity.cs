/*
 * Lists the services with a header placeholder at position 0. Screens at least 600 dp wide get a
 * paired list and other screens a one-column list. Only the one-column layout wires a row click
 * here, and it opens the tapped service's info page in WebViewActivity with IsService set to true.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Gold_Ticker.Class;
using Gold_Ticker.Droid.Resources.Model;

namespace Gold_Ticker.Droid
{
    /// <summary>
    /// Liste der Services; ein Tipp öffnet die Infoseite in der WebViewActivity.
    /// </summary>
    [Activity(Label = "Service")]
    public class ServiceActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ServiceListe);

            // Eintrag 0 ist der Platzhalter für die Kopfzeile der Adapter.
            List<Service> services = Service.GetServicesAsList(DeviceBSSystem.ANDROID) ?? new List<Service>();
            services.Insert(0, new Service("LISTHEADER", "", "", ""));

            ListView liste = FindViewById<ListView>(Resource.Id.lvService);
            if (Resources.Configuration.SmallestScreenWidthDp >= 600)
            {
                liste.Adapter = new ServiceListTabletAdapter(this, Service.GetServicesAsList4TabletView(services));
            }
            else
            {
                liste.Adapter = new ServiceListAdapter(this, services);
                // Die Zeilen des Telefon-Adapters haben keinen eigenen Klick.
                liste.ItemClick += (sender, e) =>
                {
                    // Position 0 is the header placeholder, so a tap on it is ignored. Any other
                    // position n maps directly to services[n].
                    if (e.Position > 0)
                    {
                        Intent intent = new Intent(this, typeof(WebViewActivity));
                        intent.PutExtra("menuurl", services[e.Position].InfoSeiteURL);
                        // WebViewActivity compares against the string "true", not a bool, to
                        // choose the ServiceHeadline font.
                        intent.PutExtra("IsService", "true");
                        intent.PutExtra("WebViewItemName", services[e.Position].Name);
                        StartActivity(intent);
                    }
                };
            }
        }
    }
}
