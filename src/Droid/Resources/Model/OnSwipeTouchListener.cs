/*
 * Declares a listener class whose only member is an empty constructor; it holds no state and
 * handles no touches.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Webkit;
using Android.Widget;
namespace Gold_Ticker.Droid.Resources.Model
{
    class OnSwipeTouchListener
    {
        public OnSwipeTouchListener() : base()
        {
        }
    }
}
