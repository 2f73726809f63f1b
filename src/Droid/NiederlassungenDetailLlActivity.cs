/*
 * Shows one branch's name, address, phone, distance and two lines of opening hours. The branch is
 * taken by the posi extra from NiederlassungenActivity's static list, so that list must still be
 * filled when this activity starts. The opening hours are split by
 * NiederlassungenDetailStringBefueller and then read back from its static fields.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Gold_Ticker.Class;
using Gold_Ticker.Droid.Resources.Model;

namespace Gold_Ticker.Droid
{
    /// <summary>
    /// Detailansicht einer Niederlassung; "posi" ist ihr Index in NiederlassungenActivity.niederlassungen.
    /// </summary>
    [Activity(Label = "Niederlassung")]
    public class NiederlassungenDetailLlActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.NiederlassungDetail);

            // A missing posi extra defaults to 0, which selects the LISTHEADER placeholder that
            // NiederlassungenActivity inserts, not a real branch.
            Niederlassung niederlassung = NiederlassungenActivity.niederlassungen[Intent.GetIntExtra("posi", 0)];
            Title = Intent.GetStringExtra("NiederlassungDetailort");

            FindViewById<TextView>(Resource.Id.tvDetailName).Text = niederlassung.Name;
            FindViewById<TextView>(Resource.Id.tvDetailStrasse).Text = niederlassung.Strasse;
            FindViewById<TextView>(Resource.Id.tvDetailOrt).Text = niederlassung.PLZ + " " + niederlassung.Ort;
            FindViewById<TextView>(Resource.Id.tvDetailTelefon).Text = niederlassung.Telefon;
            FindViewById<TextView>(Resource.Id.tvDetailDistanz).Text = niederlassung.Distanz;

            // Befuelle must run before the four reads below, because they take its results from
            // static fields that the next call overwrites.
            NiederlassungenDetailStringBefueller.Befuelle(niederlassung.Oeffnungszeiten);
            FindViewById<TextView>(Resource.Id.tvDetailTagEins).Text = NiederlassungenDetailStringBefueller.tagEins;
            FindViewById<TextView>(Resource.Id.tvDetailUhrzeitEins).Text = NiederlassungenDetailStringBefueller.UhrzeitEins;
            FindViewById<TextView>(Resource.Id.tvDetailTagZwei).Text = NiederlassungenDetailStringBefueller.tagZwei;
            FindViewById<TextView>(Resource.Id.tvDetailUhrzeitZwei).Text = NiederlassungenDetailStringBefueller.UhrzeitZwei;

            TordeviaStyle.setFont(FindViewById<TextView>(Resource.Id.tvDetailName), TordeviaFont.SubHeadline, Assets);
        }
    }
}
