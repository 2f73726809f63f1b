// Stand-in for the Android framework (Xamarin's Mono.Android), not the real one: the widgets,
// adapters, lists, spinners, toasts and the web view, keeping their state for the device.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public string Text { get => text; set => text = value ?? ""; }

        public InputTypes InputType { get; set; }
        public Typeface Typeface { get; private set; }
        /// <summary>In pixels.</summary>
        public float TextSize { get; private set; }

        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = style == TypefaceStyle.Normal || tf == null ? tf : tf.WithStyle(style);
        /// <summary>
        /// Sp is multiplied by Density alone here; Android uses the scaled density, which also
        /// includes the user's font scale.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = unit == ComplexUnitType.Px ? size : size * Device.Density;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            FocusableInTouchMode = true;
            InputType = InputTypes.ClassText;
            Background = new Drawable();
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Focusable = true;
            Background = new Drawable();
        }

        public int MinWidth { get; private set; }
        public int MaxWidth { get; private set; }
        public int MinHeight { get; private set; }
        public int MaxHeight { get; private set; }

        /// <summary>Makes the button exactly this many pixels wide.</summary>
        public void SetWidth(int pixels) => MinWidth = MaxWidth = pixels;
        public void SetHeight(int pixels) => MinHeight = MaxHeight = pixels;
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public int ImageResourceId { get; private set; }
        public void SetImageResource(int resId) => ImageResourceId = resId;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Focusable = true;
            Background = new Drawable();
        }
    }

    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }
    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }
    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }
    public class ScrollView : FrameLayout { public ScrollView(Context context) : base(context) { } }
    public class Toolbar : ViewGroup { public Toolbar(Context context) : base(context) { } }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// The duration is dropped: the device receives only the text, where Android keeps the
        /// toast on screen for the short or long time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Device.Toast(text);
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        readonly List<AdapterView> views = new List<AdapterView>();

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>The lists and spinners using this adapter rebuild their rows.</summary>
        public void NotifyDataSetChanged()
        {
            AdapterView[] users;
            lock (views)
                users = views.ToArray();
            // Rows are rebuilt at once, on the calling thread; Android only marks the data as
            // changed and rebuilds the rows on the next layout pass.
            foreach (AdapterView view in users)
                view.DataChanged();
        }

        internal void Use(AdapterView view, bool use)
        {
            lock (views)
            {
                if (use)
                    views.Add(view);
                else
                    views.Remove(view);
            }
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => new Java.Lang.Object(this[position]);
    }

    /// <summary>Shows each item's ToString() in a TextView; the layout ids are not used.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly System.Collections.IList objects;

        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects) { this.context = context; this.objects = objects; }

        public override int Count => objects.Count;
        internal virtual object Item(int position) => objects[position];
        public override Java.Lang.Object GetItem(int position) => new Java.Lang.Object(Item(position));
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(context) { Text = Item(position)?.ToString() };
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        readonly IList<T> objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, null) { this.objects = objects; }

        public override int Count => objects.Count;
        internal override object Item(int position) => objects[position];
    }

    public abstract class AdapterView : ViewGroup
    {
        internal BaseAdapter adapter;

        internal AdapterView(Context context) : base(context) { }

        internal void SetAdapter(BaseAdapter value)
        {
            adapter?.Use(this, false);
            adapter = value;
            adapter?.Use(this, true);
        }

        internal abstract void DataChanged();

        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            internal ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    /// <summary>Holds one row per adapter position, made by GetView(i, null, this); the rows are its children.</summary>
    public class ListView : AdapterView
    {
        IReadOnlyList<View> rows = new View[0];

        public ListView(Context context) : base(context) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public IReadOnlyList<View> Rows => rows;

        public BaseAdapter Adapter
        {
            get => adapter;
            set { SetAdapter(value); DataChanged(); }
        }

        internal override void DataChanged()
        {
            BaseAdapter current = adapter;
            var views = new List<View>();
            for (int i = 0; current != null && i < current.Count; i++)
                views.Add(current.GetView(i, null, this));
            ReplaceChildren(new List<View>(views));
            rows = views.AsReadOnly();
        }

        /// <summary>A tap on the row: raises ItemClick; false when there is no handler.</summary>
        public bool PerformItemClick(int position)
        {
            EventHandler<ItemClickEventArgs> handler = ItemClick;
            if (handler == null)
                return false;
            handler(this, new ItemClickEventArgs(this, rows[position], position, adapter.GetItemId(position)));
            return true;
        }
    }

    public class Spinner : AdapterView
    {
        int selected = -1, reported = -1;

        public Spinner(Context context) : base(context) { }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public int SelectedItemPosition => selected;

        /// <summary>Setting an adapter with items selects position 0; ItemSelected is posted to the UI queue.</summary>
        public BaseAdapter Adapter
        {
            get => adapter;
            set
            {
                SetAdapter(value);
                selected = reported = -1;
                DataChanged();
            }
        }

        /// <summary>Raises ItemSelected when the selection changes.</summary>
        public void SetSelection(int position)
        {
            if (position == selected)
                return;
            selected = position;
            Report();
        }

        internal override void DataChanged()
        {
            int count = adapter?.Count ?? 0;
            selected = count == 0 ? -1 : Math.Min(Math.Max(selected, 0), count - 1);
            Device.Post(Report);
        }

        void Report()
        {
            int position = selected;
            if (position < 0 || position == reported)
                return;
            reported = position;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, adapter.GetView(position, null, this), position, adapter.GetItemId(position)));
        }
    }
}

namespace Android.Webkit
{
    using Android.Content;
    using Android.Views;

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
    }

    /// <summary>Records what it is asked to load; no page is rendered.</summary>
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }

        public string Url { get; private set; }
        public WebViewClient WebViewClient { get; private set; }
        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        public void LoadUrl(string url) => Url = url;
    }
}
