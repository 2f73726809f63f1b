/*
 * Checks a fixed set of storage, location and settings permissions for one activity and requests
 * each one the activity does not yet hold. The class keeps the activity passed to its constructor,
 * and checkPermissions walks the static array. RechtDialog builds an explanatory dialog whose OK
 * handler calls checkPermissions again, so permissions still missing are requested anew after the
 * user confirms.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System.IO;
using static System.Net.Mime.MediaTypeNames;

namespace Gold_Ticker.Droid.Resources.Model
{
    class PermissionCheck
    {
        private TextView dialogText;
        private Activity activity;

        /// <summary>
        /// The activity checks and asks for the permissions.
        /// </summary>
        public PermissionCheck(Activity activity)
        {
            this.activity = activity;
        }

        /// <summary>
        /// This order is the order of the checks and requests; adding a permission to this array is
        /// enough for it to be checked and requested.
        /// </summary>
        static string[] permissions =
        {
            Manifest.Permission.ReadExternalStorage,
            Manifest.Permission.WriteExternalStorage,
            Manifest.Permission.AccessCoarseLocation,
            Manifest.Permission.AccessFineLocation,
            Manifest.Permission.WriteSettings,
            Manifest.Permission.WriteSecureSettings
        };

        public void checkPermissions()
        {
            for (int i = 0; i < permissions.Length; i++)
            {
                if (activity.CheckSelfPermission(permissions[i]) != Android.Content.PM.Permission.Granted)
                {
                    ReqPermissions(permissions[i]);
                }
            }
        }

        private void ReqPermissions(string v)
        {
            // Each missing permission gets its own request, all with request code 0, so a result
            // handler on the activity cannot tell them apart by code and must look at the returned
            // permission names.
            activity.RequestPermissions(new string[] { v }, 0);
        }

        /// <summary>
        /// Builds the dialog on the activity, whose window shows it; the OK button dismisses it and
        /// then runs checkPermissions.
        /// </summary>
        internal AlertDialog RechtDialog()
        {
            // Inflated from the application context with no parent; the builder attaches the view
            // to the dialog afterwards.
            View messageBodyView = LayoutInflater.From(Android.App.Application.Context).Inflate(Resource.Layout.RechtDialog, null);
            dialogText = messageBodyView.FindViewById<TextView>(Resource.Id.Neu_Dialog_text);
            dialogText.Focusable = true;
            dialogText.Text = "Bitte vergeben Sie die Berechtigungen. Ohne diese Berechtigungen funktionniert die App nicht.";

            var builder = new AlertDialog.Builder(activity);
            builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
            builder.SetTitle(Resource.String.Neu_Dialog);
            builder.SetView(messageBodyView);
            builder.SetPositiveButton(Resource.String.Neu_Dialog_OK, OkClicked);

            return builder.Create();
        }

        private void OkClicked(object sender, DialogClickEventArgs e)
        {
            (sender as AlertDialog).Dismiss();
            checkPermissions();
        }
    }
}
