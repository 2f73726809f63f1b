/*
 * Loads the branches, adds distances from the device's last GPS fix when fine location permission
 * is granted, and shows them two to a row. The list is kept in a static field so that
 * NiederlassungenDetailLlActivity can look a branch up by index. That index counts the header
 * placeholder inserted at position 0. Without permission a permission dialog is shown and no
 * distances are calculated.
 */
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Widget;
using Gold_Ticker.Class;
using Gold_Ticker.Droid.Resources.Model;

namespace Gold_Ticker.Droid
{
    /// <summary>
    /// Liste der Niederlassungen mit der Entfernung vom Standort des Geräts.
    /// </summary>
    [Activity(Label = "Niederlassungen")]
    public class NiederlassungenActivity : Activity
    {
        /// <summary>
        /// Eintrag 0 ist der Platzhalter für die Kopfzeile; die Detailansicht liest "posi" hier.
        /// </summary>
        internal static List<Niederlassung> niederlassungen = new List<Niederlassung>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Niederlassungen);

            niederlassungen = Niederlassung.GetNiederlassungenAsList(DeviceBSSystem.ANDROID) ?? new List<Niederlassung>();
            // The placeholder is inserted after the null check, so the list has at least this
            // entry and Count > 1 below means at least one real branch.
            niederlassungen.Insert(0, new Niederlassung("LISTHEADER", "", "", "", "", "", "", "", "", ""));

            if (CheckSelfPermission(Manifest.Permission.AccessFineLocation) == Permission.Granted)
            {
                // GetLastKnownLocation returns null when the GPS provider has no last fix, and the
                // check below covers that case.
                Location standort = ((LocationManager)GetSystemService(LocationService)).GetLastKnownLocation(LocationManager.GpsProvider);
                // Ohne Niederlassungen gibt es keine Entfernungen zu berechnen.
                if (standort != null && niederlassungen.Count > 1)
                {
                    Niederlassung.CalcDistanzList(niederlassungen, standort.Latitude, standort.Longitude);
                }
            }
            else
            {
                new PermissionCheck(this).RechtDialog().Show();
            }

            // Both Distanz values of each pair are copied into a parallel list for the adapter.
            // Because this reads paar[1], every pair array needs at least two elements.
            List<Niederlassung[]> paare = Niederlassung.GetNiederlassungenAsList4TabletView(niederlassungen);
            List<string[]> distanzen = new List<string[]>();
            foreach (Niederlassung[] paar in paare)
            {
                distanzen.Add(new string[] { paar[0].Distanz, paar[1].Distanz });
            }
            FindViewById<ListView>(Resource.Id.lvNiederlassungen).Adapter = new NiederlassungenListTabletAdapter(this, paare, distanzen);
        }
    }
}
