/*
 * Shows a web page in a WebView under a styled title. The URL, the title text and the font choice
 * all come from the extras that MenuActivity and ServiceActivity put on the Intent.
 */
using Android.App;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Gold_Ticker.Droid.Helper;
using Gold_Ticker.Droid.Resources.Model;

namespace Gold_Ticker.Droid
{
    /// <summary>
    /// Zeigt eine Infoseite ("menuurl") mit dem Namen des Eintrags ("WebViewItemName") als Titel.
    /// </summary>
    [Activity(Label = "Info")]
    public class WebViewActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.WebAnsicht);

            TextView titel = FindViewById<TextView>(Resource.Id.tvWebViewTitel);
            titel.Text = Title = Intent.GetStringExtra("WebViewItemName");
            // Any IsService value other than the exact string "true", including a missing extra,
            // gives the MenuBigText font.
            TordeviaStyle.setFont(titel, Intent.GetStringExtra("IsService") == "true" ? TordeviaFont.ServiceHeadline : TordeviaFont.MenuBigText, Assets);

            WebView webView = FindViewById<WebView>(Resource.Id.webView);
            webView.SetWebViewClient(new CustomWebViewClient());
            webView.LoadUrl(Intent.GetStringExtra("menuurl"));
        }
    }
}
