/*
 * Subclasses WebViewClient without changing any of its behaviour.
 */
using Android.Webkit;
using Gold_Ticker.Class;

namespace Gold_Ticker.Droid.Helper
{
    public class CustomWebViewClient : WebViewClient
    {
        public CustomWebViewClient() : base()
        {

        }
    }
}
