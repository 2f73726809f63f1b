// Part of the start (stubs/Device): prints what the device shows and finds views by the id
// names of the app's Resource class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Geraet = Android.App.Device;

namespace DeviceStart
{
    class Bildschirm
    {
        static readonly Dictionary<int, string> ids = Namen("Id");
        static readonly Dictionary<int, string> bilder = Namen("Drawable", "Raw");
        int toasts, intents, rechte;

        static Dictionary<int, string> Namen(params string[] klassen)
        {
            Dictionary<int, string> namen = new Dictionary<int, string>();
            foreach (string klasse in klassen)
            {
                foreach (FieldInfo feld in typeof(Gold_Ticker.Droid.Resource).GetNestedType(klasse).GetFields())
                    namen[(int)feld.GetValue(null)] = feld.Name;
            }
            return namen;
        }

        public void Zeigen()
        {
            Activity activity = Geraet.Current;
            Console.WriteLine("== " + (activity == null ? "(no activity)" : activity.GetType().Name + " - " + activity.Title) + " ==");
            if (activity != null)
                Baum(activity.ContentView, "  ");
            foreach (AlertDialog dialog in Geraet.Dialogs)
            {
                Console.WriteLine("-- dialog: " + dialog.Title);
                if (dialog.View != null)
                    Baum(dialog.View, "  ");
                Console.WriteLine("  buttons: ok = " + dialog.PositiveButtonText + ", cancel = " + dialog.NegativeButtonText);
            }
            for (; toasts < Geraet.Toasts.Count; toasts++)
                Console.WriteLine("-- toast: " + Geraet.Toasts[toasts]);
            for (; intents < Geraet.HandedOn.Count; intents++)
                Console.WriteLine("-- handed on: " + Geraet.HandedOn[intents].Action + " " + Geraet.HandedOn[intents].Data);
            for (; rechte < Geraet.RequestedPermissions.Count; rechte++)
                Console.WriteLine("-- permission asked: " + Geraet.RequestedPermissions[rechte]);
        }

        static void Baum(View view, string einzug)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            string zeile = Beschreibung(view);
            if (zeile != null)
                Console.WriteLine(einzug + zeile);
            if (view is ListView liste)
            {
                for (int i = 0; i < liste.Rows.Count; i++)
                {
                    Console.WriteLine(einzug + "  row " + i + ":");
                    Baum(liste.Rows[i], einzug + "    ");
                }
            }
            else if (view is ViewGroup gruppe)
            {
                for (int i = 0; i < gruppe.ChildCount; i++)
                    Baum(gruppe.GetChildAt(i), zeile == null ? einzug : einzug + "  ");
            }
        }

        static string Beschreibung(View view)
        {
            ids.TryGetValue(view.Id, out string name);
            string inhalt = null;
            if (view is Spinner spinner)
                inhalt = spinner.Adapter == null ? "" : "\"" + ((TextView)spinner.Adapter.GetView(spinner.SelectedItemPosition, null, spinner)).Text + "\"";
            else if (view is WebView web)
                inhalt = "page " + web.Url;
            else if (view is TextView text && text.Text != "")
                inhalt = "\"" + text.Text.Replace("\n", "\\n") + "\"";
            else if (view is ImageView bild && bild.ImageResourceId != 0)
                inhalt = "image " + Bild(bild.ImageResourceId);
            if (view.BackgroundResourceId != 0)
                inhalt += " background " + Bild(view.BackgroundResourceId);
            if (name == null && inhalt == null)
                return null;
            return "[" + (name ?? view.GetType().Name) + "] " + inhalt;
        }

        static string Bild(int id)
        {
            return bilder.TryGetValue(id, out string name) ? name : id.ToString();
        }

        static IEnumerable<View> Alle(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            IEnumerable<View> kinder = Enumerable.Empty<View>();
            if (view is ListView liste)
                kinder = liste.Rows;
            else if (view is ViewGroup gruppe)
                kinder = Enumerable.Range(0, gruppe.ChildCount).Select(gruppe.GetChildAt);
            foreach (View kind in kinder)
                foreach (View v in Alle(kind))
                    yield return v;
        }

        static int Id(string name)
        {
            foreach (KeyValuePair<int, string> paar in ids)
                if (paar.Value == name)
                    return paar.Key;
            throw new ArgumentException("no id " + name);
        }

        /// <summary>
        /// The newest dialog first, then the screen.
        /// </summary>
        static IEnumerable<View> Sichtbar()
        {
            IEnumerable<View> views = Enumerable.Empty<View>();
            foreach (AlertDialog dialog in Geraet.Dialogs.Reverse())
                views = views.Concat(Alle(dialog.View));
            return views.Concat(Alle(Geraet.Current.ContentView));
        }

        public static View Finde(string name)
        {
            int id = Id(name);
            return Sichtbar().FirstOrDefault(v => v.Id == id) ?? throw new ArgumentException(name + " is not on the screen");
        }

        /// <summary>
        /// A view inside list row `zeile`, or the row itself when the name is the list's; a view
        /// without a click handler of its own passes the tap to the row, as on the device.
        /// </summary>
        public static void ZeileKlicken(string name, int zeile)
        {
            int id = Id(name);
            foreach (ListView liste in Sichtbar().OfType<ListView>())
            {
                if (liste.Id == id)
                {
                    liste.PerformItemClick(zeile);
                    return;
                }
                if (zeile >= liste.Rows.Count)
                    continue;
                View view = Alle(liste.Rows[zeile]).FirstOrDefault(v => v.Id == id);
                if (view == null)
                    continue;
                if (view.HasClickHandlers)
                    view.PerformClick();
                else
                    liste.PerformItemClick(zeile);
                return;
            }
            throw new ArgumentException(name + " is not in row " + zeile);
        }
    }
}
