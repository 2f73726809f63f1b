/*
 * Scales design sizes, given in units of a 375 × 667 template, to the real screen size. The real
 * and template sizes are static, so one set of values applies across the app. Constructing a
 * ScreenSize with two arguments overwrites the stored real size for every caller, and the helpers
 * apply the scaled width and height to buttons, toolbars and image buttons.
 */
namespace Gold_Ticker.Droid.Resources.Model
{
    public class ScreenSize
    {
        public ScreenSize()
        {
        }

        /// <summary>
        /// The argument order is width then height, the reverse of the Setze helpers, and the
        /// values go into the shared statics, not into this instance.
        /// </summary>
        public ScreenSize(int dpbreite, int dphoehe) {
            RealHoehe = dphoehe;
            RealBreite = dpbreite;
        }

        /// <summary>
        /// These stay 0 until they are set, so every size computed before then comes out as 0.
        /// </summary>
        static int realHoehe = 0;

        public static int RealHoehe
        {
            get { return realHoehe; }
            set { realHoehe = value; }
        }

        static int realBreite = 0;

        public static int RealBreite
        {
            get { return realBreite; }
            set { realBreite = value; }
        }

        /// <summary>
        /// The template width used as the divisor. Setting it to 0 makes the width calculation
        /// throw.
        /// </summary>
        static int vorlagenBreite = 375;

        public static int VorlagenBreite
        {
            get { return vorlagenBreite; }
            set { vorlagenBreite = value; }
        }

        static int vorlagenHoehe = 667;

        public static int VorlagenHoehe
        {
            get { return vorlagenHoehe; }
            set { vorlagenHoehe = value; }
        }



        internal static int BerechneElementGroesseBreite(int ElementEinheit)
        {
            // Multiplied before the integer division, so only the result is truncated. For example,
            // 50 units on a screen 1080 wide give 1080 * 50 / 375 = 144.
            return (RealBreite * ElementEinheit) / VorlagenBreite;
        }

        internal static int BerechneElementGroesseHoehe(int ElementEinheit)
        {
            // Same rule as the width, for example 50 units on a screen 1920 high give 143. A
            // VorlagenHoehe of 0 throws DivideByZeroException.
            return (RealHoehe * ElementEinheit) / VorlagenHoehe;
        }

        /// <summary>
        /// The parameters come height first, then width. For example, (50, 100) on a 1080 × 1920
        /// screen gives a width of 288 and a height of 143.
        /// </summary>
        internal static void SetzeButtonGroesseBreiteUndHoehe(int elementhoehe, int elementbreite, Android.Widget.Button btn)
        {
            btn.SetWidth(BerechneElementGroesseBreite(elementbreite));
            btn.SetHeight(BerechneElementGroesseHoehe(elementhoehe));

        }

        internal static void SetzeToolbarGroesseBreiteUndHoehe(int elementhoehe, int elementbreite, Android.Widget.Toolbar tb)
        {       
            // LayoutParameters must already be set; on a view without them this assignment throws
            // NullReferenceException.
            tb.LayoutParameters.Width = ScreenSize.BerechneElementGroesseBreite(elementbreite);
            tb.LayoutParameters.Height = ScreenSize.BerechneElementGroesseHoehe(elementhoehe);
        }

        internal static void SetzeImageButtonGroesseBreiteUndHoehe(int elementhoehe, int elementbreite, Android.Widget.ImageButton ib)
        {
            // Same as the toolbar helper: the image button must already have LayoutParameters.
            ib.LayoutParameters.Width = ScreenSize.BerechneElementGroesseBreite(elementbreite);
            ib.LayoutParameters.Height = ScreenSize.BerechneElementGroesseHoehe(elementhoehe);
        }
    }
}
