// Stand-in for the Android framework (Xamarin's Mono.Android), not the real one: views that keep
// their state, the layout inflater that builds them from the app's layout XML, key events, the
// window and the soft keyboard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Webkit;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        bool focusable, focusableInTouchMode;
        internal IBinder token;

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewStates Visibility { get; set; }
        public object Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int BackgroundResourceId { get; private set; }
        public Drawable Background { get; internal set; }

        /// <summary>Setting it false also clears FocusableInTouchMode, as on Android.</summary>
        public bool Focusable
        {
            get => focusable;
            set { focusable = value; focusableInTouchMode &= value; }
        }

        /// <summary>Setting it true also makes the view focusable, as on Android.</summary>
        public bool FocusableInTouchMode
        {
            get => focusableInTouchMode;
            set { focusableInTouchMode = value; focusable |= value; }
        }

        /// <summary>The token of the window the view is shown in (activity or dialog), else null.</summary>
        public IBinder WindowToken
        {
            get
            {
                View root = this;
                while (root.Parent != null)
                    root = root.Parent;
                return root.token;
            }
        }

        public event EventHandler Click;
#pragma warning disable CS0067 // raw touches are not simulated by the device
        public event EventHandler<TouchEventArgs> Touch;
#pragma warning restore CS0067
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<KeyEventArgs> KeyPress;

        public bool HasClickHandlers => Click != null;

        public void SetBackgroundResource(int resid)
        {
            BackgroundResourceId = resid;
            Background = resid == 0 ? null : new Drawable();
        }

        /// <summary>Calls the Click handlers; false when there are none.</summary>
        public bool PerformClick()
        {
            EventHandler handler = Click;
            if (handler == null)
                return false;
            handler(this, EventArgs.Empty);
            return true;
        }

        /// <summary>A key pressed down while the view has the focus: raises KeyPress, returns Handled.</summary>
        public bool DispatchKey(Keycode code)
        {
            EventHandler<KeyEventArgs> handler = KeyPress;
            if (handler == null)
                return false;
            var e = new KeyEventArgs(code, new KeyEvent(KeyEventActions.Down, code));
            handler(this, e);
            return e.Handled;
        }

        /// <summary>In touch mode a view takes the focus when it is focusable in touch mode and visible.</summary>
        public bool RequestFocus() => FocusableInTouchMode && Visibility == ViewStates.Visible && Device.Focus(this);

        internal void RaiseFocusChange(bool hasFocus) => FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));

        public View FindViewById(int id) => id == -1 ? null : Find(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        internal virtual View Find(int id) => Id == id ? this : null;

        public class TouchEventArgs : EventArgs
        {
            internal TouchEventArgs() { }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            internal FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            internal KeyEventArgs(Keycode keyCode, KeyEvent e) { KeyCode = keyCode; Event = e; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
            /// <summary>True unless the handler clears it (Xamarin's default for listener events).</summary>
            public bool Handled { get; set; } = true;
        }
    }

    public class ViewGroup : View
    {
        List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;

        public View GetChildAt(int index)
        {
            List<View> list = children;
            return index >= 0 && index < list.Count ? list[index] : null;
        }

        public void AddView(View child)
        {
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent.");
            child.Parent = this;
            children.Add(child);
        }

        /// <summary>Replaces all children at once (list rows), so readers never see a half-built list.</summary>
        internal void ReplaceChildren(List<View> views)
        {
            foreach (View old in children)
                old.Parent = null;
            foreach (View view in views)
                view.Parent = this;
            children = views;
        }

        internal override View Find(int id)
        {
            View found = base.Find(id);
            foreach (View child in children)
            {
                if (found != null)
                    break;
                found = child.Find(id);
            }
            return found;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    /// <summary>Builds view trees from the app's layout XML (Resources/layout/NAME.xml).</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// As on Android: with a root the view gets layout parameters, and with attachToRoot it is
        /// added to the root, which is returned; without a root it has no layout parameters.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            XElement top = XDocument.Load(AppResources.LayoutFile(resource)).Root;
            View view = Build(top);
            if (root == null)
                return view;
            view.LayoutParameters = Params(top);
            if (!attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }

        View Build(XElement element)
        {
            string name = element.Name.LocalName;
            View view;
            if (name == "include")
            {
                int layout = AppResources.Id("Layout", ((string)element.Attribute("layout")).Split('/')[1]);
                view = Build(XDocument.Load(AppResources.LayoutFile(layout)).Root);
            }
            else
            {
                view = Create(name.Substring(name.LastIndexOf('.') + 1));
            }
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.Name.Namespace == android)
                    Apply(view, attribute.Name.LocalName, attribute.Value);
            }
            if (view is ViewGroup group && name != "include")
            {
                foreach (XElement child in element.Elements())
                {
                    View childView = Build(child);
                    childView.LayoutParameters = Params(child);
                    group.AddView(childView);
                }
            }
            return view;
        }

        View Create(string name)
        {
            switch (name)
            {
                case "View": return new View(context);
                case "TextView": return new TextView(context);
                case "EditText": return new EditText(context);
                case "Button": return new Button(context);
                case "ImageView": return new ImageView(context);
                case "ImageButton": return new ImageButton(context);
                case "RelativeLayout": return new RelativeLayout(context);
                case "LinearLayout": return new LinearLayout(context);
                case "FrameLayout": return new FrameLayout(context);
                case "ScrollView": return new ScrollView(context);
                case "ListView": return new ListView(context);
                case "Spinner": return new Spinner(context);
                case "WebView": return new WebView(context);
                case "Toolbar": return new Toolbar(context);
                // Android throws an InflateException for a view class it cannot find; this stub
                // makes a plain ViewGroup for any tag not listed above.
                default: return new ViewGroup(context);
            }
        }

        /// <summary>
        /// Attributes not handled below are ignored in this stub, where Android applies them to the
        /// view.
        /// </summary>
        static void Apply(View view, string name, string value)
        {
            switch (name)
            {
                case "id":
                    // Android resolves framework ids such as @android:id/list; this stub leaves
                    // such views without an id (-1).
                    int id = value.StartsWith("@android:") ? 0 : AppResources.Id("Id", value.Substring(value.IndexOf('/') + 1));
                    view.Id = id == 0 ? -1 : id;
                    break;
                case "text" when view is TextView text:
                    text.Text = value.StartsWith("@string/") ? AppResources.StringByName(value.Substring(8)) ?? "" : AppResources.Unescape(value);
                    break;
                case "visibility":
                    view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
                    break;
                case "src" when view is ImageView image:
                    image.SetImageResource(Reference(value));
                    break;
                case "background":
                    view.SetBackgroundResource(Reference(value));
                    view.Background ??= new Drawable(); // a colour
                    break;
                case "focusable":
                    view.Focusable = value == "true";
                    break;
                case "focusableInTouchMode":
                    view.FocusableInTouchMode = value == "true";
                    break;
            }
        }

        /// <summary>"@drawable/x", "@raw/x"... -> the id from the app's Resource class; 0 otherwise.</summary>
        static int Reference(string value)
        {
            int slash = value.IndexOf('/');
            // Framework references such as @android:drawable/x give 0 here, where Android resolves
            // them to the framework's resource.
            if (!value.StartsWith("@") || value.StartsWith("@android:") || slash < 0)
                return 0;
            string type = value.Substring(1, slash - 1);
            return AppResources.Id(char.ToUpperInvariant(type[0]) + type.Substring(1), value.Substring(slash + 1));
        }

        static ViewGroup.LayoutParams Params(XElement element) =>
            new ViewGroup.LayoutParams(Size((string)element.Attribute(android + "layout_width")), Size((string)element.Attribute(android + "layout_height")));

        static int Size(string value)
        {
            if (value == "match_parent" || value == "fill_parent")
                return ViewGroup.LayoutParams.MatchParent;
            foreach (string unit in new[] { "dip", "dp", "sp", "px" })
            {
                if (value != null && value.EndsWith(unit) && float.TryParse(value.Substring(0, value.Length - unit.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
                    return (int)Math.Round(unit == "px" ? number : number * Device.Density);
            }
            // A missing layout_width or layout_height gives WrapContent here, where Android
            // throws; units such as in, mm or pt also give WrapContent, where Android converts
            // them.
            return ViewGroup.LayoutParams.WrapContent;
        }
    }

    public enum KeyEventActions { Down = 0, Up = 1 }
    public enum Keycode { Back = 4, Enter = 66, Del = 67 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    [Flags]
    public enum SoftInput { AdjustResize = 16 }

    public class Window : Java.Lang.Object
    {
        internal Window() { }

        public SoftInput SoftInputMode { get; private set; }
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    /// <summary>The soft keyboard, following Android's rules for explicit and forced showing.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }

        /// <summary>Shows the keyboard for the focused view of a shown window.</summary>
        public bool ShowSoftInput(View view, ShowFlags flags) => view != null && view == Device.Focused && Device.ShowKeyboard(flags);
        /// <summary>
        /// Any non-null token hides the keyboard here; Android hides it only when the token is that
        /// of the window holding the view that has the input focus.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => windowToken != null && Device.HideKeyboard(flags);

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
            if (Device.KeyboardShown)
                Device.HideKeyboard(hideFlags);
            else
                Device.ShowKeyboard(showFlags);
        }
    }
}
