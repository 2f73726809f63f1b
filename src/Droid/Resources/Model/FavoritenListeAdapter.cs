/*
 * Binds a list of Favorit entries to list rows and handles the actions on each row: removing the
 * favorite with the star, opening the shop page of the item, and setting or deleting a price alarm
 * through dialogs. GetView builds every row from scratch and attaches click handlers that capture
 * the row position. The dialog handlers then rely on the shared fields posi, al, DBpreisAlarm and
 * tastaturOffen to know which favorite and which dialog they act on. Changes go to
 * PreiseActivity.favoritenListe, are saved on the device or pushed to the server with the Firebase
 * token, and appear through OnUpdateData, which redraws the list. Many handlers are wrapped in
 * PreiseActivity.SperreInitUpdate and ErlaubeInitUpdate calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using Android.App;
using Android.Graphics;


namespace Gold_Ticker.Droid.Resources.Model
{
    /// <summary>
    /// Adapter whose rows are built in GetView. Its dialog callbacks share the fields below, so
    /// only one alarm dialog is expected to be active at a time.
    /// </summary>
    class FavoritenListeAdapter : BaseAdapter
    {
        /// <summary>
        /// Rows shown by the adapter. After OnUpdateData runs, this is the same list object as
        /// PreiseActivity.favoritenListe.
        /// </summary>
        private List<Gold_Ticker.Class.Favorit> items;
        private Activity context;
        private List<string> preisAlarmListe = new List<string>();   
        /// <summary>
        /// Alarm field of the row built most recently. Each GetView call overwrites it.
        /// </summary>
        private EditText preisAlarm;
        private ImageView favoritenWarenkorb;
        private ImageView favoritenFavoriten;
        /// <summary>
        /// Taken from the application context. GetView asks it whether notifications are enabled
        /// before offering the alarm control.
        /// </summary>
        private AndroidX.Core.App.NotificationManagerCompat notificationManager = AndroidX.Core.App.NotificationManagerCompat.From(Android.App.Application.Context);
        /// <summary>
        /// Dialog that is open right now, either the alarm entry or the delete confirmation.
        /// CancelClicked, NeinClicked and the Enter handler dismiss it.
        /// </summary>
        private AlertDialog al;
        /// <summary>
        /// Number field of the active alarm dialog. It is reassigned by the alarm click in GetView,
        /// by AddDialogTextEntry and by AddDialogTextEntry2, so handlers always read the field of
        /// the dialog created last.
        /// </summary>
        private TextView DBpreisAlarm;
        /// <summary>
        /// Set to 1 by ShowKeyboard and to 0 by HideKeyboard. A tap on the alarm control opens the
        /// entry dialog when it is 0 and closes the keyboard when it is 1.
        /// </summary>
        private int tastaturOffen;
        /// <summary>
        /// Row position stored when an alarm dialog opens. The dialog handlers use it as the index
        /// into PreiseActivity.favoritenListe.
        /// </summary>
        private int posi;
        /// <summary>
        /// Upper limit for an alarm price. Parsed values below it are accepted; 99999.99 or more
        /// opens the warning dialog instead.
        /// </summary>
        double grenze = 99999.99;
        /// <summary>
        /// Konstruktor mit Übergabewerten
        /// </summary>
        /// <param name="context">Gibt an zu welcher Klasse die Liste gehört</param>
        [Android.Runtime.Preserve]
        public FavoritenListeAdapter(Activity context) : base()
        {
            this.context = context;
        }
        /// <summary>
        /// Konstruktor mit Uebergabewerten
        /// </summary>
        /// <param name="context">Gibt an zu welcher Klasse die Liste gehört</param>
        /// <param name="items">Inhalt der Liste</param>
        public FavoritenListeAdapter(Activity context, List<Gold_Ticker.Class.Favorit> items) : base()
        {
            this.context = context;
            this.items = items;
        }
        /// <summary>
        /// Xamarin Funktion zahl der Items holen
        /// </summary>
        public override int Count
        {
            get { return items.Count; }
        }
        /// <summary>
        /// Xamarin Funktion Item-ID holen
        /// </summary>
        /// <param name="position">Position des Items in der Liste</param>
        /// <returns>Rückgabe ist Long</returns>
        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// Xamarin Funktion erstellt die Vorlage für die Darstellung
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new row is inflated on every call and convertView is not used, so the handlers
            // attached below belong only to this fresh row.
            View view = context.LayoutInflater.Inflate(Resource.Layout.cell_layout_preisefavoriten, parent, false);
            // Names longer than 28 characters are cut. A 30-character name becomes its first 28
            // characters plus "...", 31 characters in all.
            if (items[position].Name.Length > 28)
            {
                string _Ersatz = items[position].Name;
                _Ersatz = _Ersatz.Substring(0, 28);
                _Ersatz += "...";
                view.FindViewById<TextView>(Resource.Id.listview_itemName).Text = _Ersatz;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.listview_itemName).Text = items[position].Name;
            }
            view.FindViewById<TextView>(Resource.Id.listview_itemPreis).Text = "Ankaufspreis: " + items[position].Ankauf + "€";
            view.FindViewById<TextView>(Resource.Id.listview_itemVerkaufspreis).Text = items[position].Verkauf + "€";
            preisAlarm = view.FindViewById<EditText>(Resource.Id.listview_itemImage);
            preisAlarm.Background.SetAlpha(24);
            preisAlarmListe.Add("");
            TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.listview_itemName), TordeviaFont.StandardText, context.Assets);
            TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.listview_itemVerkaufspreis), TordeviaFont.PreiseListItemVK, context.Assets);
            TordeviaStyle.setFont(view.FindViewById<TextView>(Resource.Id.listview_itemPreis), TordeviaFont.PreiseListItemAK, context.Assets);
            TordeviaStyle.setFont(preisAlarm, TordeviaFont.PreiseButton, context.Assets);
            ///favoriten lacden
            favoritenFavoriten = view.FindViewById<ImageView>(Resource.Id.favorit);
            favoritenWarenkorb = view.FindViewById<ImageView>(Resource.Id.warenkorb);
            // Searches favoritenListe for this row's Gattung. A match gets the filled star and, if
            // set, the saved alarm text, and the loop stops. Each non-matching entry before it
            // sets the empty star and the default text. If favoritenListe is empty, the loop body
            // never runs and the layout defaults stay.
            for (int i = 0; i < PreiseActivity.favoritenListe.Count; i++)
            {
                if (items[position].Gattung == PreiseActivity.favoritenListe[i].Gattung)
                {
                    favoritenFavoriten.SetImageResource(Resource.Drawable.ic_star_black_600dp);
                    if (items[position].AlarmButtonText != "")
                    {
                        preisAlarm.Text = items[position].AlarmButtonText;
                    }
                    break;
                }
                else
                {
                    favoritenFavoriten.SetImageResource(Resource.Drawable.ic_star_border_black_600dp);
                    preisAlarm.Text = "Preisalarm einrichten";
                }
            }
            // Any touch on the row, or the row gaining focus, closes the keyboard. That in turn
            // refreshes the list through HideKeyboard.
            view.FocusChange += FocusChangeCloseKeyboard;
            view.Touch += TouchCloseKeyboard;
            favoritenWarenkorb.Focusable = false;
            favoritenWarenkorb.FocusableInTouchMode = false;
            // The alarm control can be focused but not in touch mode, so a tap raises Click
            // instead of putting a cursor in it.
            preisAlarm.Focusable = true;
            preisAlarm.FocusableInTouchMode = false;
            favoritenFavoriten.Focusable = false;
            favoritenFavoriten.FocusableInTouchMode = false;
            // Lets the window shrink when the keyboard opens, so the alarm dialog stays visible.
            context.Window.SetSoftInputMode(SoftInput.AdjustResize);
            // Each row gets its own alarm dialog builder and entry view. The alarm click below
            // creates the dialog from this builder.
            LayoutInflater factory = LayoutInflater.From(context);
            View text_entry_view = factory.Inflate(Resource.Layout.preispushdialog, null);
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
            builder.SetTitle(Resource.String.dialog_text_entry);
            builder.SetView(text_entry_view);
            builder.SetPositiveButton(Resource.String.ok, OkClicked);
            builder.SetNegativeButton(Resource.String.cancel, CancelClicked);
            favoritenWarenkorb.Click += (sender, e) =>
            {
                // Opens the shop page for this item's Gattung and Stueckelung with a quantity of
                // 1, in whichever app handles ACTION_VIEW for the address.
                var uri = Android.Net.Uri.Parse("https://shop.haendler.example/addprodukt?gatnr=" + items[position].Gattung + "/" + items[position].Stueckelung + "&menge=1");
                var intent = new Intent(Intent.ActionView, uri);
                intent.SetFlags(ActivityFlags.NoAnimation);
                if (intent != null)
                {
                    context.StartActivity(intent);
                }
                return;
            };
            try
            {
                // The alarm control gets a click handler only when notifications are enabled.
                // Otherwise it is hidden. Any exception thrown while setting this up is ignored.
                if (notificationManager.AreNotificationsEnabled())
                {
                    preisAlarm.Click += (sender, e) =>
                    {
                        // Reads the text through this row's view rather than the preisAlarm field,
                        // because that field points to the last row built. Any text other than the
                        // default means an alarm exists, so the delete confirmation opens.
                        if (view.FindViewById<EditText>(Resource.Id.listview_itemImage).Text != "Preisalarm einrichten")
                        {
                            posi = position;
                            View text_entry_view2 = LayoutInflater.From(context).Inflate(Resource.Layout.preispushloeschdialog, null);
                            text_entry_view2.FindViewById<TextView>(Resource.Id.textView1).Text = "Möchten Sie den Preisalarm löschen?";
                            AlertDialog.Builder builder2 = new AlertDialog.Builder(context);
                            builder2.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                            builder2.SetTitle("Preisalarm löschen");
                            builder2.SetView(text_entry_view2);
                            builder2.SetPositiveButton("Ja", JaClicked);
                            builder2.SetNegativeButton("Nein", NeinClicked);
                            al = builder2.Create();
                            al.Show();
                        }
                        else
                        {
                            // With the keyboard closed, the entry dialog opens with an empty
                            // numeric field and the keyboard is forced open. With it open, the tap
                            // instead releases the locks and hides the keyboard.
                            if (tastaturOffen == 0)
                            {
                                PreiseActivity.SperreInitUpdate();
                                PreiseActivity.SperreRTUpdate();
                                try
                                {
                                    al = builder.Create();
                                    DBpreisAlarm = text_entry_view.FindViewById<TextView>(Resource.Id.dbpreisAlarmTextView);
                                    DBpreisAlarm.KeyPress += DBpreisAlarmKeyPressHandler;
                                    DBpreisAlarm.FocusableInTouchMode = true;
                                    // Number input that allows a decimal point.
                                    DBpreisAlarm.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
                                    posi = position;
                                    al.Show();
                                    DBpreisAlarm.RequestFocus();
                                    ShowKeyboard(DBpreisAlarm);
                                    // Cleared after the dialog is shown, so no earlier entry
                                    // remains.
                                    DBpreisAlarm.Text = "";
                                }
                                catch (Exception ex)
                                {
                                    throw ex;
                                }
                            }
                            else
                            {
                                PreiseActivity.ErlaubeInitUpdate();
                                PreiseActivity.ErlaubeRTUpdate();
                                HideKeyboard(DBpreisAlarm);
                            }
                        }                       
                    };
                }
                else
                {
                    preisAlarm.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception) { }

            // A tap on the star removes this item from favoritenListe. If the list has become
            // empty, the activity is reloaded. Otherwise the list is saved and the rows are
            // redrawn.
            favoritenFavoriten.Click += (sender, e) =>
            {
                PreiseActivity.SperreInitUpdate();
                Gold_Ticker.Class.Favorit.DeleteFavorit(PreiseActivity.favoritenListe, items[position]);
                // The removal shows up in items once OnUpdateData has made items the same list as
                // favoritenListe.
                if(items.Count == 0)
                {
                    RestartFavoriten();
                }
                else
                {
                    Gold_Ticker.Class.Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, Gold_Ticker.Class.DeviceBSSystem.ANDROID);                
                    OnUpdateData(PreiseActivity.favoritenListe);
                }                
                PreiseActivity.ErlaubeInitUpdate();
                return;
            };
            return view;
        }
        /// <summary>
        /// Declining the delete keeps the alarm and redraws the current items.
        /// </summary>
        private void NeinClicked(object sender, DialogClickEventArgs e)
        {
            if (al != null)
            {
                al.Dismiss();
                OnUpdateData(items);
            }           
        }
        /// <summary>
        /// Deletes the alarm of the favorite at posi, sends the whole alarm list to the server with
        /// the device's Firebase token and device data, then reloads the activity through
        /// RestartFavoriten.
        /// </summary>
        private void JaClicked(object sender, DialogClickEventArgs e)
        {
            PreiseActivity.favoritenListe[posi].DeletePriceAlert();
            Gold_Ticker.Class.Favorit.PushAlarmsToServer(PreiseActivity.favoritenListe, Firebase.Iid.FirebaseInstanceId.Instance.Token, FirebaseIIDService.HoleDeviceInfos(), FirebaseIIDService.HoleBaseOS());
            RestartFavoriten();

        }
        /// <summary>
        /// Aktion die beim entfernen einer Favoritenzeile ausgeführt wird
        /// </summary>
        private void RestartFavoriten()
        {
            PreiseActivity.SperreInitUpdate();
            Gold_Ticker.Class.Favorit.SaveToLokalDevice(PreiseActivity.favoritenListe, Gold_Ticker.Class.DeviceBSSystem.ANDROID);
            PreiseActivity.ErlaubeInitUpdate();
            var intent2 = new Intent(context, typeof(PreiseActivity));
            intent2.SetFlags(ActivityFlags.NoAnimation);
            intent2.PutExtra("LadeFav", 1);
            context.StartActivity(intent2);
        }
        /// <summary>
        /// Aktion auf toches des Layout
        /// </summary>
        private void TouchCloseKeyboard(object sender, View.TouchEventArgs e)
        {
            // Hides the keyboard for any touch on a row.
            HideKeyboard(sender as View);
        }
        /// <summary>
        /// Aktion auf Focusänderung des Layout
        /// </summary>
        private void FocusChangeCloseKeyboard(object sender, View.FocusChangeEventArgs e)
        {
            // Only reacts when the row gains focus, not when it loses it.
            if (e.HasFocus)
            {
                HideKeyboard(sender as View);
            }
        }
        /// <summary>
        /// Aktion auf Key Press Event
        /// </summary>
        private void DBpreisAlarmKeyPressHandler(object senr, View.KeyEventArgs er)
        {
            PreiseActivity.SperreInitUpdate();
            // Enter finishes the entry. A dot is turned into a comma, and the text is parsed with
            // German number rules. For example, "12.5" becomes "12,5" and parses as 12.5, below
            // grenze, so the alarm is saved. "100000" parses as 100000, not below grenze, so the
            // warning dialog opens.
            if ((er.Event.Action == KeyEventActions.Down) && (er.KeyCode == Keycode.Enter))
            {
                EditText ed1 = senr as EditText;
                if (ed1.Text != "")
                {
                    string _pre = ed1.Text;
                    if (_pre.Contains("."))
                    {
                        _pre = _pre.Replace(".", ",");
                    }
                    // Read with the comma as decimal separator; text that is no number sets no alarm.
                    if (!double.TryParse(_pre, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out double wert) || wert < grenze)
                    {
                        PreiseActivity.favoritenListe[posi].DeletePriceAlert();
                        // Stores the text as typed, with dots kept, not the comma form used for
                        // parsing.
                        PreiseActivity.favoritenListe[posi].SetPriceAlert2(DBpreisAlarm.Text);
                        HideKeyboard(DBpreisAlarm);
                        al.Dismiss();
                        Gold_Ticker.Class.Favorit.PushAlarmsToServer(PreiseActivity.favoritenListe, Firebase.Iid.FirebaseInstanceId.Instance.Token, FirebaseIIDService.HoleDeviceInfos(), FirebaseIIDService.HoleBaseOS());
                        OnUpdateData(PreiseActivity.favoritenListe);
                    }
                    else
                    {
                        PreiseActivity.favoritenListe[posi].DeletePriceAlert();
                        HideKeyboard(DBpreisAlarm);
                        al.Dismiss();
                        // AddDialogTextEntry2 replaces DBpreisAlarm with the warning dialog's
                        // field. That is why the refused text is written after the call.
                        AlertDialog _WarnDialo = AddDialogTextEntry2();
                        DBpreisAlarm.Text = _pre;
                        _WarnDialo.Show();
                    }
                }
                else
                {
                    // Empty text on Enter removes any existing alarm for this favorite.
                    HideKeyboard(DBpreisAlarm);
                    PreiseActivity.favoritenListe[posi].DeletePriceAlert();
                    OnUpdateData(PreiseActivity.favoritenListe);
                }
            }
            else if ((er.Event.Action == KeyEventActions.Down) && (er.KeyCode == Keycode.Del))
            {
                // Delete removes the last character by hand and marks the key as handled. On empty
                // text, nothing changes.
                string _s = DBpreisAlarm.Text;
                if (_s.Length > 0)
                {
                    _s = _s.Substring(0, _s.Length - 1);
                }
                DBpreisAlarm.Text = _s;
                er.Handled = true;
            }
            PreiseActivity.ErlaubeInitUpdate();
        }
        /// <summary>
        /// Tastatur erzwingen
        /// </summary>
        /// <param name="pView"></param>
        public void ShowKeyboard(View pView)
        {
            PreiseActivity.SperreInitUpdate();
            pView.RequestFocus();
            var ShowMethod = (Android.Views.InputMethods.InputMethodManager)context.GetSystemService(Context.InputMethodService);
            // FindViewById also matches the view itself when its id is dbpreisAlarmTextView, so
            // passing the entry field here finds that field.
            EditText focusedView = pView.FindViewById<EditText>(Resource.Id.dbpreisAlarmTextView);
            ShowMethod.ShowSoftInput(focusedView, Android.Views.InputMethods.ShowFlags.Implicit);
            tastaturOffen = 1;
        }
        /// <summary>
        /// Taatstur ausschalten
        /// </summary>
        public void HideKeyboard(View pView)
        {
            // Errors, for example from a null view, are ignored. The update locks are released in
            // every case.
            try
            {
                var imm = (Android.Views.InputMethods.InputMethodManager)context.GetSystemService(Context.InputMethodService);
                // Needs the window token of a view that is attached to a window. tastaturOffen is
                // reset, and the list is redrawn only if hiding succeeds.
                imm.HideSoftInputFromWindow(pView.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
                tastaturOffen = 0;
                OnUpdateData(PreiseActivity.favoritenListe);
            }
            catch(Exception) { }
            PreiseActivity.ErlaubeInitUpdate();
            PreiseActivity.ErlaubeRTUpdate();
        }
        /// <summary>
        /// Xamarin Gibt item Object zurück
        /// </summary>
        /// <param name="position">Position des Items</param>
        /// <returns>Rückgabe object</returns>
        public override Java.Lang.Object GetItem(int position)
        {
            // Returns null for every position. The rows read their data straight from items.
            return null;
        }
        /// <summary>
        /// Erstellt Preisalarm Dialog
        /// </summary>
        /// <returns>Gibt Dialog zurück</returns>
        [Android.Runtime.Preserve]
        internal AlertDialog AddDialogTextEntry()
        {
            // Builds a fresh alarm dialog with its own empty field and points DBpreisAlarm to that
            // field, with the same buttons as the builder in GetView.
            LayoutInflater factory = LayoutInflater.From(context);
            View text_entry_view = factory.Inflate(Resource.Layout.preispushdialog, null);
            DBpreisAlarm = text_entry_view.FindViewById<EditText>(Resource.Id.dbpreisAlarmTextView);
            DBpreisAlarm.Focusable = true;
            DBpreisAlarm.Text = "";
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
            builder.SetTitle(Resource.String.dialog_text_entry);
            builder.SetView(text_entry_view);
            builder.SetPositiveButton(Resource.String.ok, OkClicked);
            builder.SetNegativeButton(Resource.String.cancel, CancelClicked);
            return builder.Create();
        }
        /// <summary>
        /// Erstellt Preiswarn Dialog
        /// </summary>
        /// <returns>Gibt Dialog zurück</returns>
        internal AlertDialog AddDialogTextEntry2()
        {
            LayoutInflater factory = LayoutInflater.From(context);
            View text_entry_view = factory.Inflate(Resource.Layout.preispushdialog, null);
            // The caller puts the refused value into this dialog's field.
            DBpreisAlarm = text_entry_view.FindViewById<EditText>(Resource.Id.dbpreisAlarmTextView);
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
            // Warning dialog with only an OK button. Its field shows the refused value, which the
            // caller puts there.
            builder.SetTitle("Bitte Wert kleiner als 100000 € eingeben");
            builder.SetView(text_entry_view);
            builder.SetPositiveButton(Resource.String.ok, OkClickedTextEntry2);
            return builder.Create();
        }
        /// <summary>
        /// Was soll passieren wenn auf "Ok" gedrückt wird des Dialogs
        /// </summary>
        private void OkClickedTextEntry2(object sender, DialogClickEventArgs e)
        {
            PreiseActivity.SperreInitUpdate();
            // The sender is the dialog whose button was pressed. Dismissing it and redrawing the
            // list ends the warning.
            Android.App.AlertDialog _Test = sender as Android.App.AlertDialog;          
            _Test.Dismiss();
            OnUpdateData(PreiseActivity.favoritenListe);
            PreiseActivity.ErlaubeInitUpdate();
        }
        /// <summary>
        /// Was soll passieren wenn auf "abbrechen" gedrückt wird des Dialogs
        /// </summary>
        private void CancelClicked(object sender, DialogClickEventArgs e)
        {
            PreiseActivity.SperreInitUpdate();
            // Closes the keyboard and the entry dialog without changing the alarm, then redraws
            // the list.
            HideKeyboard(DBpreisAlarm);
            al.Dismiss();
            OnUpdateData(PreiseActivity.favoritenListe);
            PreiseActivity.ErlaubeInitUpdate();
        }
        /// <summary>
        /// Was soll passieren wenn auf "Ok" gedrückt wird des Dialogs
        /// </summary>
        private void OkClicked(object sender, DialogClickEventArgs e)
        {
            PreiseActivity.SperreInitUpdate();
            Android.App.AlertDialog _Test = sender as Android.App.AlertDialog;
            // Follows the same rules as the Enter key: empty removes the alarm, values below
            // grenze are saved and pushed to the server, and larger values show the warning
            // dialog. Text that is no number sets no alarm.
            if (DBpreisAlarm.Text != "")
            {
                string _pre = DBpreisAlarm.Text;
                // Unlike the Enter handler, this replaces dots without checking for them first.
                // The result is the same.
                _pre = _pre.Replace(".", ",");
                if (!double.TryParse(_pre, NumberStyles.Number, CultureInfo.GetCultureInfo("de-DE"), out double wert) || wert < grenze)
                {
                    PreiseActivity.favoritenListe[posi].DeletePriceAlert();
                    PreiseActivity.favoritenListe[posi].SetPriceAlert2(DBpreisAlarm.Text);
                    Gold_Ticker.Class.Favorit.PushAlarmsToServer(PreiseActivity.favoritenListe, Firebase.Iid.FirebaseInstanceId.Instance.Token, FirebaseIIDService.HoleDeviceInfos(), FirebaseIIDService.HoleBaseOS());
                    HideKeyboard(DBpreisAlarm);
                    OnUpdateData(PreiseActivity.favoritenListe);
                }
                else
                {
                    HideKeyboard(DBpreisAlarm);
                    // The entry dialog is closed before the warning dialog takes over
                    // DBpreisAlarm.
                    _Test.Dismiss();
                    AlertDialog _WarnDialo = AddDialogTextEntry2();
                    DBpreisAlarm.Text = _pre;
                    _WarnDialo.Show();
                }
            }
            else
            {
                // Empty text on OK removes any existing alarm for this favorite.
                PreiseActivity.SperreInitUpdate();
                HideKeyboard(DBpreisAlarm);
                PreiseActivity.favoritenListe[posi].DeletePriceAlert();
                OnUpdateData(PreiseActivity.favoritenListe);
            }
            PreiseActivity.ErlaubeInitUpdate();
        }
        /// <summary>
        /// Aktualisieren der Inhalte der Liste
        /// </summary>
        /// <param name="i">in Parameter zum aktualisieren der Liste</param>
        internal void OnUpdateData(List<Gold_Ticker.Class.Favorit> i)
        {
            PreiseActivity.SperreInitUpdate();
            // Replaces the list reference and tells the list view to call GetView again for its
            // rows. Those rows get new handlers and new dialog builders.
            this.items = i;
            this.NotifyDataSetChanged();
            PreiseActivity.ErlaubeInitUpdate();
        }
    }
}
