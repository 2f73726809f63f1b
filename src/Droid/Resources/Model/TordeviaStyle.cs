/*
 * Gives a Button or TextView the look of one TordeviaFont role by loading a font from the app's
 * assets and setting a text size in density-independent pixels. It also holds three brand colours
 * parsed once from hex strings. A caller passes the view, the role and an AssetManager. A switch
 * then picks the asset path and size and writes both onto the view. The two setFont overloads
 * repeat the same table, except that only the TextView one handles StandardText2 and
 * PreiseListItemVK2. Neither overload reads or changes the static fields, so no state passes
 * between calls.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Gold_Ticker.Droid.Resources.Model
{
    /// <summary>
    /// Stateless style table: brand colours plus a mapping from each TordeviaFont role to a font
    /// asset and a dip size. Every member is static.
    /// </summary>
    public class TordeviaStyle
    {
        /// <summary>
        /// Parsed once, when the type is first used. If a literal here were edited into a form
        /// ParseColor rejects, the static initialiser would throw, and every member of the class
        /// would fail with a TypeInitializationException. These fields are not readonly, so any
        /// code in the assembly may reassign them, and all later readers see the change.
        /// </summary>
        internal static Android.Graphics.Color dunkelgold = Android.Graphics.Color.ParseColor("#BE9E55");
        internal static Android.Graphics.Color gold = Android.Graphics.Color.ParseColor("#FDF8EA");
        internal static Android.Graphics.Color schwarz = Android.Graphics.Color.ParseColor("#323232");
        /// <summary>
        /// Starts at 0. Being a non-readonly static, it holds one value for the whole process.
        /// Neither setFont overload reads or writes it.
        /// </summary>
        internal static int DeviceWidth = 0;

        /// <summary>
        /// Public and empty. Every other member is static, so an instance gives access to nothing.
        /// </summary>
        public TordeviaStyle()
        {
        }

        /// <summary>
        /// For a Button argument, overload resolution picks this method, because Button derives
        /// from TextView and is the closer match. It has no case for StandardText2 or
        /// PreiseListItemVK2, so those roles reach default and leave the button's font as it was.
        /// Casting the button to TextView reaches the other overload, which handles both.
        /// </summary>
        public static void setFont(Android.Widget.Button viewObjekt, TordeviaFont fontstyle, AssetManager Assets)
        {

            // Each case does two separate steps. It first builds a Typeface from the asset path;
            // this happens on every call, and nothing is cached here. It then sets the size.
            // TypefaceStyle.Normal adds no synthetic styling, so any boldness comes only from the
            // ProximaNovaBold file itself.
            switch (fontstyle)
            {
                // Dip sizes scale with screen density, not with the user's font-size setting. For
                // example, 42 dip on a device of density 2.0 becomes 84 pixels.
                case TordeviaFont.BigHeadline:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 42);
                    break;
                // At 46 dip this is the largest size in the table, four above BigHeadline.
                case TordeviaFont.ServiceHeadline:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 46);
                    break;
                case TordeviaFont.BlackButtomButton:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 15);
                    break;
                // StandardText and StandardTextSelected share size 16 and differ only in the font
                // file. Switching a view between them changes the weight but not the text size.
                case TordeviaFont.StandardText:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 16);
                    break;
                case TordeviaFont.StandardTextSelected:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 16);
                    break;
                case TordeviaFont.MenuBigText:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 24);
                    break;
                case TordeviaFont.MenuButtonText:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 16);
                    break;
                // BlackHeaderText, DistanzSmall and PreiseLastUpdate give identical results: the
                // regular font at 12 dip. PreiseListItemAK is also 12 dip, but bold.
                case TordeviaFont.BlackHeaderText:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 12);
                    break;
                case TordeviaFont.SubHeadline:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 22);
                    break;
                // ListItemHeadline is bold at 26 dip, while ListItemText is regular at 17. The
                // pair therefore differs in both weight and size.
                case TordeviaFont.ListItemHeadline:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 26);
                    break;
                case TordeviaFont.ListItemText:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 17);
                    break;
                case TordeviaFont.DistanzBig:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 20);
                    break;
                case TordeviaFont.DistanzSmall:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 12);
                    break;
                case TordeviaFont.PreiseLastUpdate:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 12);
                    break;
                case TordeviaFont.PreiseButton:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 13);
                    break;
                case TordeviaFont.PreiseListItemName:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 16);
                    break;
                // Here PreiseListItemVK is bold at 16 dip. The TextView overload also offers
                // PreiseListItemVK2 at 15 dip, which a Button cannot get through this method.
                case TordeviaFont.PreiseListItemVK:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 16);
                    break;
                case TordeviaFont.PreiseListItemAK:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 12);
                    break;
                case TordeviaFont.PreiseListItemSetAlarm:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 14);
                    break;
                // PreiseListItemSetAlarm and PreiseListLondonspot produce the same result, bold at
                // 14 dip. They are separate cases, so editing one leaves the other unchanged.
                case TordeviaFont.PreiseListLondonspot:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 14);
                    break;

                // Debug is the smallest size in the table, bold at 9 dip.
                case TordeviaFont.Debug:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 9);
                    break;

                // Roles with no case return without error, including StandardText2 and
                // PreiseListItemVK2 in this overload. A null view is also left alone on this path,
                // while every listed case would throw a NullReferenceException on it.
                default:
                    break;
            }
        }

        /// <summary>
        /// Covers every role the Button overload covers, with the same fonts and sizes, and adds
        /// StandardText2 and PreiseListItemVK2. The two tables are separate copies, so a role's
        /// font or size must be changed in both to stay the same across Buttons and TextViews.
        /// </summary>
        public static void setFont(Android.Widget.TextView viewObjekt, TordeviaFont fontstyle, AssetManager Assets)
        {
            // Asset paths are relative to the app's assets folder. Each font file must therefore
            // sit under assets/font/ with exactly these names, including case.
            switch (fontstyle)
            {
                case TordeviaFont.BigHeadline:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 42);
                    break;
                case TordeviaFont.ServiceHeadline:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 46);
                    break;
                case TordeviaFont.BlackButtomButton:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 15);
                    break;
                case TordeviaFont.StandardText:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 16);
                    break;
                // StandardText2 uses the regular font at one dip below StandardText. The Button
                // overload has no such case.
                case TordeviaFont.StandardText2:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 15);
                    break;
                case TordeviaFont.StandardTextSelected:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 16);
                    break;
                case TordeviaFont.MenuBigText:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 24);
                    break;
                case TordeviaFont.MenuButtonText:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 16);
                    break;
                case TordeviaFont.BlackHeaderText:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 12);
                    break;
                case TordeviaFont.SubHeadline:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 22);
                    break;
                case TordeviaFont.ListItemHeadline:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 26);
                    break;
                case TordeviaFont.ListItemText:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 17);
                    break;
                case TordeviaFont.DistanzBig:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 20);
                    break;
                case TordeviaFont.DistanzSmall:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 12);
                    break;
                case TordeviaFont.PreiseLastUpdate:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 12);
                    break;
                // PreiseButton is bold at 13 dip, the same as in the Button overload.
                case TordeviaFont.PreiseButton:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 13);
                    break;
                case TordeviaFont.PreiseListItemName:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNova.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 16);
                    break;
                case TordeviaFont.PreiseListItemVK:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 16);
                    break;
                // PreiseListItemVK2 is bold at 15 dip, one below PreiseListItemVK. It exists only
                // in this overload.
                case TordeviaFont.PreiseListItemVK2:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 15);
                    break;
                case TordeviaFont.PreiseListItemAK:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 12);
                    break;
                case TordeviaFont.PreiseListItemSetAlarm:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 14);
                    break;
                case TordeviaFont.PreiseListLondonspot:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 14);
                    break;

                // Debug matches the Button overload: bold at 9 dip.
                case TordeviaFont.Debug:
                    viewObjekt.SetTypeface(Typeface.CreateFromAsset(Assets, "font/ProximaNovaBold.otf"), TypefaceStyle.Normal);
                    viewObjekt.SetTextSize(ComplexUnitType.Dip, 9);
                    break;
                // As in the Button overload, roles with no case leave the view unchanged and raise
                // no error.
                default:
                    break;
            }
        }
    }
}
