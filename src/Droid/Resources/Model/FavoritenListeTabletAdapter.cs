/*
 * Binds a two-column list for a tablet screen: each row shows up to two favorites with buy and
 * sell prices, a favorite toggle, a cart button and a price-alarm button. Tapping the alarm button
 * opens a number-entry dialog. Its OK button or the Enter key checks the value against a limit,
 * stores the alert on the matching entry of PreiseActivity.favoritenListe, pushes all alarms to
 * the server and rebinds the rows through UpdateData. Tapping the button on a row that already has
 * an alarm asks whether to delete it instead. The shared fields posi, al, al2, DBpreisAlarm,
 * DBpreisAlarm2 and tastaturOffen carry state from the tap to these handlers, so a tap must set
 * them before its dialog's buttons run. Most handlers bracket their work between
 * PreiseActivity.SperreInitUpdate and ErlaubeInitUpdate.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Firebase.Iid;
using Gold_Ticker.Class;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Gold_Ticker.Droid.Resources.Model
{
    class FavoritenListeTabletAdapter : BaseAdapter
    {
        /// <summary>
        /// Each entry is one row holding the left favorite at [0] and the right one at [1]. The
        /// handlers expect row p's favorites at PreiseActivity.favoritenListe[2p] and [2p+1], so
        /// row 3 maps to entries 6 and 7.
        /// </summary>
        List<Class.Favorit[]> items;
        Activity context;

        /// <summary>
        /// These view fields are overwritten by every GetView call, so they point at the slot bound
        /// most recently, not at any particular row. The click delegates capture the local view and
        /// f instead.
        /// </summary>
        EditText preisAlarm;
        EditText preisAlarm2;
        ImageView favoritenWarenkorb;
        ImageView favoritenWarenkorb2;
        ImageView favoritenFavoriten2;
        ImageView favoritenFavoriten;
        /// <summary>
        /// al holds both the delete-confirmation dialog (left or right slot) and the left entry
        /// dialog, and NeinClicked and CancelClicked dismiss whichever is stored there. al2 holds
        /// only the right entry dialog.
        /// </summary>
        public AlertDialog al, al2;
        /// <summary>
        /// Input fields inside the entry dialogs, reassigned each time a dialog opens. OkClicked,
        /// OkClicked2 and the key handlers read the price from them.
        /// </summary>
        TextView DBpreisAlarm, DBpreisAlarm2;
        List<string> preisAlarmListe = new List<string>();
        /// <summary>
        /// Set to 1 by ShowKeyboard and back to 0 by HideKeyboard. While it is 1, a tap on an alarm
        /// button closes the keyboard instead of opening another dialog.
        /// </summary>
        int tastaturOffen = 0;
        /// <summary>
        /// Row position of the last tapped alarm button. The left and right slots share it, so the
        /// value from the most recent tap decides which favorite the confirm handlers change.
        /// </summary>
        int posi;
        /// <summary>
        /// A parsed entry must be strictly below this value to be stored. 99999.98 passes, while
        /// 99999.99 and 100000 lead to the error dialog.
        /// </summary>
        double grenze = 99999.99;
        AndroidX.Core.App.NotificationManagerCompat notificationManager = AndroidX.Core.App.NotificationManagerCompat.From(Application.Context);

        [Android.Runtime.Preserve]
        public FavoritenListeTabletAdapter(Activity context)
        {
            this.context = context;

        }

        public FavoritenListeTabletAdapter(Activity context, List<Class.Favorit[]> items)
            : base()
        {
            this.context = context;
            this.items = items;
        }
        /// <summary>
        /// Counts rows, that is pairs of favorites, not single favorites.
        /// </summary>
        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Always inflates a fresh row and ignores convertView, so each bind wires new handlers
        /// onto new views. The left slot is filled only when its name is neither empty nor "Dummy".
        /// The right slot's views are hidden when its name is empty, and they keep their layout
        /// defaults when the name is "Dummy".
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView,
            ViewGroup parent)
        {
            var view = context.LayoutInflater.Inflate(Resource.Layout.FavoritenListeItem2, parent, false);
            Class.Favorit[] f = items[position];

            if (f[0].Name != "" && f[0].Name != "Dummy")
            {
                // Long names are cut to their first 28 characters plus "...". A 30-character name
                // therefore shows as 31 characters, and a 28-character name is shown whole.
                if (f[0].Name.Length > 28)
                {
                    string neu = f[0].Name;
                    neu = neu.Substring(0, 28);
                    neu += "...";
                    view.FindViewById<TextView>(Resource.Id.textViewName).Text = neu;
                }
                else
                {
                    view.FindViewById<TextView>(Resource.Id.textViewName).Text = f[0].Name;
                }

                // The prices are joined to the label and the euro sign exactly as their string
                // form comes out, with no number formatting.
                view.FindViewById<TextView>(Resource.Id.textViewAnkauf).Text = "Ankaufspreis: " + f[0].Ankauf + "€";
                view.FindViewById<TextView>(Resource.Id.textViewVerkauf).Text = f[0].Verkauf + "€";

                preisAlarm = view.FindViewById<EditText>(Resource.Id.editTextPreisAlarm);
                preisAlarm.Background.SetAlpha(24);
                preisAlarmListe.Add("");

                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.textViewName), TordeviaFont.StandardText, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.textViewVerkauf), TordeviaFont.PreiseListItemVK, context.Assets);
                TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.textViewAnkauf), TordeviaFont.PreiseListItemAK, context.Assets);
                TordeviaStyle.setFont(preisAlarm, TordeviaFont.PreiseButton, context.Assets);

                favoritenFavoriten = view.FindViewById<ImageView>(Resource.Id.imageFavorit);

                favoritenWarenkorb = view.FindViewById<ImageView>(Resource.Id.imageWarenkorb);

                // The icon and label are set per entry until a favorite with the same Gattung is
                // found. A match after earlier mismatches keeps the "Preisalarm einrichten" label
                // unless AlarmButtonText is non-empty. If favoritenListe is empty, the loop does
                // not run and the layout defaults stay.
                for (int i = 0; i < PreiseActivity.favoritenListe.Count; i++)
                {
                    if (f[0].Gattung == PreiseActivity.favoritenListe[i].Gattung)
                    {
                        favoritenFavoriten.SetImageResource(Resource.Drawable.favoritfull1);

                        if (f[0].AlarmButtonText != "")
                        {
                            preisAlarm.Text = f[0].AlarmButtonText;
                        }
                        break;
                    }
                    else
                    {
                        favoritenFavoriten.SetImageResource(Resource.Drawable.favoritempty1);
                        preisAlarm.Text = "Preisalarm einrichten";
                    }
                }

                // Touching the row, or the row gaining focus, hides the keyboard. Because
                // HideKeyboard also calls UpdateData, this rebinds the whole list.
                view.FocusChange += FocusChangeCloseKeyboard;
                view.Touch += TouchCloseKeyboard;

                // With FocusableInTouchMode off, a tap on the alarm EditText fires its Click
                // handler instead of focusing it for typing, so it acts as a button. The image
                // views are taken out of focus handling entirely.
                favoritenWarenkorb.Focusable = false;
                favoritenWarenkorb.FocusableInTouchMode = false;
                preisAlarm.Focusable = true;
                preisAlarm.FocusableInTouchMode = false;
                favoritenFavoriten.Focusable = false;
                favoritenFavoriten.FocusableInTouchMode = false;


                // The builder is prepared once per bind and a dialog is created from it on each
                // tap. Every such dialog for this row reuses the same inflated text_entry_view.
                context.Window.SetSoftInputMode(SoftInput.AdjustResize);
                var factory = LayoutInflater.From(context);
                var text_entry_view = factory.Inflate(Resource.Layout.AlertDialog_TextEntry, null);
                var builder = new AlertDialog.Builder(context)
                    .SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
                    .SetTitle(Resource.String.preisAlarmeinstellen)
                    .SetView(text_entry_view)
                     .SetPositiveButton(Resource.String.Ok, OkClicked)
                    .SetNegativeButton(Resource.String.Cancel, CancelClicked);

                // Opens an ActionView intent for a shop address built from the favorite's Gattung
                // and Stueckelung, with quantity 1.
                favoritenWarenkorb.Click += delegate {
                    var warenkorb = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://shop.metalshop.example/addprodukt?gatnr=" + f[0].Gattung + "/" + f[0].Stueckelung + "&menge=1"));
                    warenkorb.SetFlags(ActivityFlags.NoAnimation);
                    if (warenkorb != null)
                        context.StartActivity(warenkorb);
                };

                // If the notification check throws, the exception is swallowed and the alarm
                // button stays visible with no click handler. If notifications are disabled, the
                // button is hidden.
                try
                {
                    if (notificationManager.AreNotificationsEnabled())
                    {
                        preisAlarm.Click += delegate {

                            // Any label other than "Preisalarm einrichten" means an alarm is
                            // already set, so the tap asks whether to delete it (JaClicked1 or
                            // NeinClicked) instead of opening the entry dialog.
                            if (view.FindViewById<EditText>(Resource.Id.editTextPreisAlarm).Text != "Preisalarm einrichten")
                            {
                                // Stored before the dialog is shown because JaClicked1 reads posi
                                // to find favoritenListe[posi*2].
                                this.posi = position;

                                View view2 = LayoutInflater.From(context).Inflate(Resource.Layout.preisalarm_loeschen_gattung, null);
                                var builder2 = new AlertDialog.Builder(context)
                                .SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
                                .SetTitle("Preisalarm löschen")
                                .SetView(view2)
                                .SetPositiveButton("Ja", JaClicked1)
                                .SetNegativeButton("Nein", NeinClicked);

                                al = builder2.Create();
                                this.al.Show();

                                return;
                            }

                            // With the keyboard closed, the entry dialog opens. The updates
                            // blocked here stay blocked until HideKeyboard allows them again.
                            if (tastaturOffen == 0)
                            {
                                PreiseActivity.SperreInitUpdate();
                                PreiseActivity.SperreRTUpdate();
                                try
                                {
                                    this.al = builder.Create();

                                    DBpreisAlarm = text_entry_view.FindViewById<TextView>(Resource.Id.textViewListitemDBpreisAlarm);
                                    DBpreisAlarm.KeyPress += DBpreisAlarmKeyPressHandler1;
                                    this.DBpreisAlarm.FocusableInTouchMode = true;
                                    // Restricts the keyboard to digits with a decimal separator.
                                    DBpreisAlarm.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;

                                    this.posi = position;

                                    this.al.Show();
                                    this.DBpreisAlarm.RequestFocus();
                                    this.ShowKeyboard(DBpreisAlarm);

                                    // Cleared after showing so text left from an earlier opening
                                    // of the shared field does not reappear.
                                    DBpreisAlarm.Text = "";
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {
                                // A tap while the keyboard is open only closes it and allows both
                                // update kinds again.
                                PreiseActivity.ErlaubeInitUpdate();
                                PreiseActivity.ErlaubeRTUpdate();
                                this.HideKeyboard(DBpreisAlarm);
                            }
                        };
                    }
                    else
                    {
                        preisAlarm.Visibility = ViewStates.Gone;
                    }
                }
                catch (Exception)
                {

                }


                // Removes this favorite from the shared list. When it was the last remaining row,
                // RestartFavoriten saves the list and relaunches PreiseActivity. Otherwise the
                // list is saved and the rows are rebound.
                favoritenFavoriten.Click += delegate
                {
                    PreiseActivity.SperreInitUpdate();
                    Gold_Ticker.Class.Favorit.DeleteFavorit(PreiseActivity.favoritenListe, f[0]);
                    if (items.Count == 1)
                    {
                        RestartFavoriten();
                    }
                    else
                    {
                        Gold_Ticker.Class.Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);

                        UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, null));
                    }
                    PreiseActivity.ErlaubeInitUpdate();
                };

            }

            // The right slot mirrors the left one with the ...2 views, builder2, al2, OkClicked2,
            // CancelClicked2 and JaClicked2.
            if (f[1].Name != "")
            {
                if (f[1].Name != "Dummy")
                {
                    if (f[1].Name.Length > 28)
                    {
                        string neu = f[1].Name;
                        neu = neu.Substring(0, 28);
                        neu += "...";
                        view.FindViewById<TextView>(Resource.Id.textViewName2).Text = neu;
                    }
                    else
                    {
                        view.FindViewById<TextView>(Resource.Id.textViewName2).Text = f[1].Name;
                    }



                    view.FindViewById<TextView>(Resource.Id.textViewAnkauf2).Text = "Ankaufspreis: " + f[1].Ankauf + "€";
                    view.FindViewById<TextView>(Resource.Id.textViewVerkauf2).Text = f[1].Verkauf + "€";

                    preisAlarm2 = view.FindViewById<EditText>(Resource.Id.editTextPreisAlarm2);
                    preisAlarm2.Background.SetAlpha(24);
                    preisAlarmListe.Add("");

                    TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.textViewName2), TordeviaFont.StandardText, context.Assets);
                    TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.textViewVerkauf2), TordeviaFont.PreiseListItemVK, context.Assets);
                    TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.textViewAnkauf2), TordeviaFont.PreiseListItemAK, context.Assets);
                    TordeviaStyle.setFont(preisAlarm2, TordeviaFont.PreiseButton, context.Assets);

                    favoritenFavoriten2 = view.FindViewById<ImageView>(Resource.Id.imageFavorit2);

                    favoritenWarenkorb2 = view.FindViewById<ImageView>(Resource.Id.imageWarenkorb2);

                    for (int i = 0; i < PreiseActivity.favoritenListe.Count; i++)
                    {
                        if (f[1].Gattung == PreiseActivity.favoritenListe[i].Gattung)
                        {
                            favoritenFavoriten2.SetImageResource(Resource.Drawable.favoritfull1);

                            if (f[1].AlarmButtonText != "")
                            {
                                preisAlarm2.Text = f[1].AlarmButtonText;
                            }

                            break;
                        }
                        else
                        {
                            favoritenFavoriten2.SetImageResource(Resource.Drawable.favoritempty1);
                            preisAlarm2.Text = "Preisalarm einrichten";
                        }
                    }


                    favoritenWarenkorb2.Focusable = false;
                    favoritenWarenkorb2.FocusableInTouchMode = false;
                    preisAlarm2.Focusable = true;
                    preisAlarm2.FocusableInTouchMode = false;
                    favoritenFavoriten2.Focusable = false;
                    favoritenFavoriten2.FocusableInTouchMode = false;

                    context.Window.SetSoftInputMode(SoftInput.AdjustResize);
                    var factory = LayoutInflater.From(context);
                    var text_entry_view = factory.Inflate(Resource.Layout.AlertDialog_TextEntry, null);
                    var builder2 = new AlertDialog.Builder(context)
                        .SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
                        .SetTitle(Resource.String.preisAlarmeinstellen)
                        .SetView(text_entry_view)
                        .SetPositiveButton(Resource.String.Ok, OkClicked2)
                        .SetNegativeButton(Resource.String.Cancel, CancelClicked2);

                    favoritenWarenkorb2.Click += delegate {
                        var warenkorb = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://shop.metalshop.example/addprodukt?gatnr=" + f[1].Gattung + "/" + f[1].Stueckelung + "&menge=1"));
                        warenkorb.SetFlags(ActivityFlags.NoAnimation);
                        if (warenkorb != null)
                            context.StartActivity(warenkorb);
                    };

                    try
                    {
                        if (notificationManager.AreNotificationsEnabled())
                        {

                            preisAlarm2.Click += delegate
                            {
                                // Like the left slot, an existing alarm leads to the delete
                                // question, but here JaClicked2 targets favoritenListe[posi*2+1].
                                // The dialog is still stored in al, so NeinClicked can dismiss it.
                                if (view.FindViewById<EditText>(Resource.Id.editTextPreisAlarm2).Text != "Preisalarm einrichten")
                                {
                                    this.posi = position;

                                    View view2 = LayoutInflater.From(context).Inflate(Resource.Layout.preisalarm_loeschen_gattung, null);
                                    var builder3 = new AlertDialog.Builder(context)
                                    .SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
                                    .SetTitle("Preisalarm löschen")
                                    .SetView(view2)
                                    .SetPositiveButton("Ja", JaClicked2)
                                    .SetNegativeButton("Nein", NeinClicked);

                                    al = builder3.Create();
                                    this.al.Show();

                                    return;
                                }

                                if (tastaturOffen == 0)
                                {
                                    PreiseActivity.SperreInitUpdate();
                                    PreiseActivity.SperreRTUpdate();
                                    try
                                    {
                                        this.al2 = builder2.Create();

                                        DBpreisAlarm2 = text_entry_view.FindViewById<TextView>(Resource.Id.textViewListitemDBpreisAlarm);
                                        DBpreisAlarm2.KeyPress += DBpreisAlarmKeyPressHandler2;
                                        this.DBpreisAlarm2.FocusableInTouchMode = true;
                                        DBpreisAlarm2.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;

                                        this.posi = position;

                                        this.al2.Show();
                                        this.DBpreisAlarm2.RequestFocus();
                                        this.ShowKeyboard(DBpreisAlarm2);

                                        DBpreisAlarm2.Text = "";
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                else
                                {
                                    PreiseActivity.ErlaubeInitUpdate();
                                    PreiseActivity.ErlaubeRTUpdate();
                                    this.HideKeyboard(DBpreisAlarm2);
                                }
                            };
                        }
                        else
                        {
                            preisAlarm2.Visibility = ViewStates.Gone;
                        }
                    }
                    catch (Exception)
                    {

                    }




                    // Unlike the left slot, this path always saves and rebinds and has no last-row
                    // check.
                    favoritenFavoriten2.Click += delegate
                    {
                        PreiseActivity.SperreInitUpdate();

                        Gold_Ticker.Class.Favorit.DeleteFavorit(PreiseActivity.favoritenListe, f[1]);
                        Gold_Ticker.Class.Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);

                        UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, null));

                        PreiseActivity.ErlaubeInitUpdate();
                    };
                }
            }
            else
            {
                // An empty right name hides all six right-hand views, which leaves a row with only
                // its left favorite.
                view.FindViewById<TextView>(Resource.Id.textViewName2).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.textViewAnkauf2).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.textViewVerkauf2).Visibility = ViewStates.Gone;
                view.FindViewById<EditText>(Resource.Id.editTextPreisAlarm2).Visibility = ViewStates.Gone;
                view.FindViewById<ImageView>(Resource.Id.imageFavorit2).Visibility = ViewStates.Gone;
                view.FindViewById<ImageView>(Resource.Id.imageWarenkorb2).Visibility = ViewStates.Gone;
            }

            return view;
        }

        /// <summary>
        /// Dismisses the stored dialog and rebinds the rows, so a label changed during the dialog
        /// is redrawn from favoritenListe. It does nothing when al is null.
        /// </summary>
        private void NeinClicked(object sender, DialogClickEventArgs e)
        {

            if (al != null)
            {
                al.Dismiss();
                UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, null));
            }
        }

        /// <summary>
        /// Deletes the alert on the left favorite of row posi and pushes the full alarm list to the
        /// server with the messaging token and the device details. It then saves the list and
        /// relaunches the screen through RestartFavoriten.
        /// </summary>
        private void JaClicked1(object sender, DialogClickEventArgs e)
        {
            PreiseActivity.favoritenListe[posi * 2].DeletePriceAlert();

            Gold_Ticker.Class.Favorit.PushAlarmsToServer(PreiseActivity.favoritenListe, FirebaseInstanceId.Instance.Token,
            FirebaseIIDService.HoleDeviceInfos(), FirebaseIIDService.HoleBaseOS());

            RestartFavoriten();
        }

        /// <summary>
        /// Same as JaClicked1 for the right favorite at index posi*2+1.
        /// </summary>
        [Obsolete]
        private void JaClicked2(object sender, DialogClickEventArgs e)
        {
            PreiseActivity.favoritenListe[posi * 2 + 1].DeletePriceAlert();

            Gold_Ticker.Class.Favorit.PushAlarmsToServer(PreiseActivity.favoritenListe, FirebaseInstanceId.Instance.Token,
            FirebaseIIDService.HoleDeviceInfos(), FirebaseIIDService.HoleBaseOS());

            RestartFavoriten();
        }

        /// <summary>
        /// Saves favoritenListe to the device first, then starts PreiseActivity with the extra
        /// "LadeFav" set to 1 and no transition animation.
        /// </summary>
        private void RestartFavoriten()
        {
            PreiseActivity.SperreInitUpdate();
            Gold_Ticker.Class.Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, DeviceBSSystem.ANDROID);

            PreiseActivity.ErlaubeInitUpdate();
            var intent = new Intent(context, typeof(PreiseActivity));
            intent.SetFlags(ActivityFlags.NoAnimation);
            intent.PutExtra("LadeFav", 1);
            context.StartActivity(intent);
        }

        /// <summary>
        /// Any touch on a row hides the keyboard for that row's view.
        /// </summary>
        private void TouchCloseKeyboard(object sender, View.TouchEventArgs e)
        {
            this.HideKeyboard(sender as View);
        }

        /// <summary>
        /// Hides the keyboard only when the row gains focus, not when it loses it.
        /// </summary>
        private void FocusChangeCloseKeyboard(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                this.HideKeyboard(sender as View);
            }
        }

        private void FocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                this.HideKeyboard(sender as View);
            }
        }

        /// <summary>
        /// Handles keys in the left entry field. The Enter key is treated like the OK button and
        /// Del removes one character by hand. SperreInitUpdate at the top is paired with
        /// ErlaubeInitUpdate at the bottom for every key, including keys that take neither branch.
        /// </summary>
        private void DBpreisAlarmKeyPressHandler1(object senr, View.KeyEventArgs er)
        {
            PreiseActivity.SperreInitUpdate();
            if (er.Event.Action == KeyEventActions.Down && er.KeyCode == Keycode.Enter)
            {
                TextView viewd = senr as TextView;
                if (viewd.Text != "")
                {
                    string preisText = viewd.Text;
                    // "." is turned into "," before parsing, so both separators are accepted for
                    // the limit check; text that is no number sets no alarm. SetPriceAlert2 still
                    // receives the original text.
                    if (preisText.Contains("."))
                    {
                        preisText = preisText.Replace(".", ",");
                    }
                    // "1.5" becomes "1,5" and parses as 1.5, and "1.000" becomes "1,000" and
                    // parses as 1.0. "120000" is not below grenze, so the else branch runs. Text
                    // that fails to parse makes the negated TryParse true, so this first branch
                    // also runs and stores the raw text.
                    if (!double.TryParse(preisText, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out double wert) || wert < grenze)
                    {
                        // The old alert is deleted before the new one is set, so an entry replaces
                        // the alert rather than adding to it.
                        PreiseActivity.favoritenListe[posi*2].DeletePriceAlert();
                        PreiseActivity.favoritenListe[posi * 2].SetPriceAlert2(DBpreisAlarm.Text);
                        HideKeyboard(DBpreisAlarm);

                        al.Dismiss();

                        // The whole list is pushed, not just the changed favorite, and the rows
                        // are then rebound so the new label appears.
                        Gold_Ticker.Class.Favorit.PushAlarmsToServer(PreiseActivity.favoritenListe, FirebaseInstanceId.Instance.Token,
                        FirebaseIIDService.HoleDeviceInfos(), FirebaseIIDService.HoleBaseOS());

                        UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));
                    }
                    else
                    {
                        // An entry that is too large removes any existing alert, closes the entry
                        // dialog and opens the error dialog from AddDialogTextEntry2.
                        PreiseActivity.favoritenListe[posi*2].DeletePriceAlert();
                        HideKeyboard(DBpreisAlarm);
                        al.Dismiss();
                        var d2 = AddDialogTextEntry2();
                        DBpreisAlarm.Text = preisText;
                        d2.Show();
                    }
                }
                else
                {
                    // Pressing Enter on an empty field deletes the alert on that favorite and
                    // rebinds the rows.
                    HideKeyboard(DBpreisAlarm);
                    PreiseActivity.favoritenListe[posi*2].DeletePriceAlert();
                    UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));
                }
            }
            else if (er.Event.Action == KeyEventActions.Down && er.KeyCode == Keycode.Del)
            {
                // Del is done by hand and marked Handled so the system does not remove a second
                // character. An empty field stays empty, and "12" becomes "1".
                string prueft = DBpreisAlarm.Text;
                if (prueft.Length > 0)
                {
                    prueft = prueft.Substring(0, prueft.Length - 1);
                }
                DBpreisAlarm.Text = prueft;
                er.Handled = true;
            }
            PreiseActivity.ErlaubeInitUpdate();
        }

        /// <summary>
        /// Mirror of DBpreisAlarmKeyPressHandler1 for the right slot, using DBpreisAlarm2, al2 and
        /// index posi*2+1.
        /// </summary>
        private void DBpreisAlarmKeyPressHandler2(object senr, View.KeyEventArgs er)
        {
            PreiseActivity.SperreInitUpdate();
            if (er.Event.Action == KeyEventActions.Down && er.KeyCode == Keycode.Enter)
            {
                TextView viewd = senr as TextView;
                if (viewd.Text != "")
                {

                    string preisText = viewd.Text;
                    if (preisText.Contains("."))
                    {
                        preisText = preisText.Replace(".", ",");
                    }
                    if (!double.TryParse(preisText, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out double wert) || wert < grenze)
                    {
                        PreiseActivity.favoritenListe[posi*2+1].DeletePriceAlert();
                        PreiseActivity.favoritenListe[posi*2+1].SetPriceAlert2(DBpreisAlarm2.Text);
                        HideKeyboard(DBpreisAlarm2);

                        al2.Dismiss();

                        Gold_Ticker.Class.Favorit.PushAlarmsToServer(PreiseActivity.favoritenListe, FirebaseInstanceId.Instance.Token,
                        FirebaseIIDService.HoleDeviceInfos(), FirebaseIIDService.HoleBaseOS());

                        UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));
                    }
                    else
                    {
                        PreiseActivity.favoritenListe[posi*2+1].DeletePriceAlert();
                        HideKeyboard(DBpreisAlarm2);
                        al2.Dismiss();
                        var d2 = AddDialogTextEntry2();
                        DBpreisAlarm2.Text = preisText;
                        d2.Show();
                    }
                }
                else
                {
                    HideKeyboard(DBpreisAlarm2);
                    PreiseActivity.favoritenListe[posi*2+1].DeletePriceAlert();
                    UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));
                }
            }
            else if (er.Event.Action == KeyEventActions.Down && er.KeyCode == Keycode.Del)
            {
                string prueft = DBpreisAlarm2.Text;
                if (prueft.Length > 0)
                {
                    prueft = prueft.Substring(0, prueft.Length - 1);
                }
                DBpreisAlarm2.Text = prueft;
                er.Handled = true;
            }
            PreiseActivity.ErlaubeInitUpdate();
        }

        /// <summary>
        /// Forces the keyboard open and sets tastaturOffen to 1. Updates stay blocked until
        /// HideKeyboard runs.
        /// </summary>
        public void ShowKeyboard(View pView)
        {
            PreiseActivity.SperreInitUpdate();
            pView.RequestFocus();

            InputMethodManager imm = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
            imm.ShowSoftInput(pView, Android.Views.InputMethods.ShowFlags.Forced);
            imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);

            this.tastaturOffen = 1;
        }

        /// <summary>
        /// Also resets tastaturOffen and rebinds the rows. Errors, such as a view with no window, are
        /// swallowed, but init and realtime updates are always allowed again afterwards.
        /// </summary>
        public void HideKeyboard(View pView)
        {
            try
            {
                // If pView is null, reading WindowToken throws, and the exception is swallowed
                // before tastaturOffen is reset or the rows are rebound.
                InputMethodManager imm = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(pView.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
                this.tastaturOffen = 0;
                this.UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));
            }
            catch (Exception)
            {

            }
            PreiseActivity.ErlaubeInitUpdate();
            PreiseActivity.ErlaubeRTUpdate();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        [Android.Runtime.Preserve]
        internal AlertDialog AddDialogTextEntry()
        {

            // Builds a left entry dialog with its own input field and points DBpreisAlarm at that
            // field, so OkClicked and CancelClicked read it. The dialog is returned without being
            // shown.
            var factory = LayoutInflater.From(context);
            var text_entry_view = factory.Inflate(Resource.Layout.AlertDialog_TextEntry, null);
            this.DBpreisAlarm = text_entry_view.FindViewById<TextView>(Resource.Id.textViewListitemDBpreisAlarm);
            this.DBpreisAlarm.Focusable = true;
            DBpreisAlarm.Text = "";
            var builder = new AlertDialog.Builder(context)
                .SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
                .SetTitle(Resource.String.preisAlarmeinstellen)
                .SetView(text_entry_view)
                .SetPositiveButton(Resource.String.Ok, OkClicked)
                    .SetNegativeButton(Resource.String.Cancel, CancelClicked);

            return builder.Create();
        }

        /// <summary>
        /// Error dialog with only an OK button, handled by OkClickedTextEntry2. It inflates its own
        /// entry view, separate from DBpreisAlarm and DBpreisAlarm2.
        /// </summary>
        internal AlertDialog AddDialogTextEntry2()
        {
            var factory = LayoutInflater.From(context);
            var text_entry_view = factory.Inflate(Resource.Layout.AlertDialog_TextEntry, null);
            var builder = new AlertDialog.Builder(context)
                .SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
                .SetTitle("Bitte Wert kleiner als 100000 € eingeben")
                .SetView(text_entry_view)
                .SetPositiveButton(Resource.String.Ok, OkClickedTextEntry2);
                

            return builder.Create();
        }

        /// <summary>
        /// HideKeyboard resets tastaturOffen and rebinds the rows before the dialog in al is
        /// closed.
        /// </summary>
        private void CancelClicked(object sender, DialogClickEventArgs e)
        {
            this.HideKeyboard(this.DBpreisAlarm);
            al.Dismiss();
        }

        /// <summary>
        /// OK in the left entry dialog follows the same rules as Enter in
        /// DBpreisAlarmKeyPressHandler1: a value below grenze or unparsable text stores the alert,
        /// a value that is too large shows the error dialog, and an empty field deletes the alert.
        /// </summary>
        private void OkClicked(object sender, DialogClickEventArgs e)
        {
            PreiseActivity.SperreInitUpdate();
            var d = sender as AlertDialog;

            if (DBpreisAlarm.Text != "")
            {
                string preisText = DBpreisAlarm.Text;
                preisText = preisText.Replace(".", ",");
                // Parsed with the comma as decimal separator, so "1.5" becomes "1,5" and is read
                // as 1.5; text that is no number sets no alarm.
                if (!double.TryParse(preisText, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out double wert) || wert < grenze)
                {
                    PreiseActivity.favoritenListe[posi*2].DeletePriceAlert();

                    PreiseActivity.favoritenListe[posi*2].SetPriceAlert2(DBpreisAlarm.Text);

                    this.HideKeyboard(DBpreisAlarm);

                    // In this branch the dialog is not dismissed here. The server push comes after
                    // HideKeyboard has already allowed updates again.
                    Gold_Ticker.Class.Favorit.PushAlarmsToServer(PreiseActivity.favoritenListe,FirebaseInstanceId.Instance.Token,
                    FirebaseIIDService.HoleDeviceInfos(),FirebaseIIDService.HoleBaseOS());

                    UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));
                }
                else
                {
                    PreiseActivity.favoritenListe[posi*2].DeletePriceAlert();
                    HideKeyboard(DBpreisAlarm);
                    // d is the clicked dialog taken from sender, so closing it does not rely on
                    // the al field.
                    d.Dismiss();
                    var dialog2 = AddDialogTextEntry2();
                    DBpreisAlarm.Text = preisText;
                    dialog2.Show();
                }
            }
            else
            {
                HideKeyboard(DBpreisAlarm);
                PreiseActivity.SperreInitUpdate();
                PreiseActivity.favoritenListe[posi*2].DeletePriceAlert();
                UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));
            }
            PreiseActivity.ErlaubeInitUpdate();
        }

        /// <summary>
        /// Closes the right entry dialog and rebinds the rows without changing any alert.
        /// </summary>
        private void CancelClicked2(object sender, DialogClickEventArgs e)
        {
            PreiseActivity.SperreInitUpdate();

            HideKeyboard(DBpreisAlarm2);
            al2.Dismiss();
            UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));

            PreiseActivity.ErlaubeInitUpdate();
        }
        /// <summary>
        /// Closes the error dialog and rebinds so the cleared alert shows in the list.
        /// </summary>
        private void OkClickedTextEntry2(object sender, DialogClickEventArgs e)
        {
            PreiseActivity.SperreInitUpdate();
            (sender as AlertDialog).Dismiss();
            UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));
            PreiseActivity.ErlaubeInitUpdate();
        }
        /// <summary>
        /// Mirror of OkClicked for the right favorite, reading DBpreisAlarm2 and writing
        /// favoritenListe[posi*2+1].
        /// </summary>
        private void OkClicked2(object sender, DialogClickEventArgs e)
        {
            PreiseActivity.SperreInitUpdate();
            var d = sender as AlertDialog;

            if (DBpreisAlarm2.Text != "")
            {

                string preisText = DBpreisAlarm2.Text;
                preisText = preisText.Replace(".", ",");
                if (!double.TryParse(preisText, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out double wert) || wert < grenze)
                {
                    PreiseActivity.favoritenListe[posi*2+1].DeletePriceAlert();

                    PreiseActivity.favoritenListe[posi*2+1].SetPriceAlert2(DBpreisAlarm2.Text);

                    this.HideKeyboard(DBpreisAlarm2);

                    Gold_Ticker.Class.Favorit.PushAlarmsToServer(PreiseActivity.favoritenListe, FirebaseInstanceId.Instance.Token,
                    FirebaseIIDService.HoleDeviceInfos(), FirebaseIIDService.HoleBaseOS());

                    UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));
                }
                else
                {
                    PreiseActivity.favoritenListe[posi * 2 + 1].DeletePriceAlert();
                    HideKeyboard(DBpreisAlarm2);
                    d.Dismiss();
                    var dialog2 = AddDialogTextEntry2();
                    DBpreisAlarm2.Text = preisText;
                    dialog2.Show();
                }
            }
            else
            {
                HideKeyboard(DBpreisAlarm2);
                PreiseActivity.SperreInitUpdate();
                PreiseActivity.favoritenListe[posi*2+1].DeletePriceAlert();
                UpdateData(Gold_Ticker.Class.Favorit.GetFavoritsAsList4TabletView(PreiseActivity.favoritenListe, new List<Favorit[]>()));
            }
            PreiseActivity.ErlaubeInitUpdate();
        }

        /// <summary>
        /// Replaces the row list and calls NotifyDataSetChanged, which makes the list call GetView
        /// again for the visible rows. Every dialog and handler is therefore rewired after each
        /// change.
        /// </summary>
        internal void UpdateData(List<Class.Favorit[]> i)
        {
            PreiseActivity.SperreInitUpdate();
            items = i;
            NotifyDataSetChanged();
            PreiseActivity.ErlaubeInitUpdate();
        }
    }
}
