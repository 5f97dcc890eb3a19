/*
 * Builds a fixed set of eighteen SpreadSkin objects once, in static field initializers, and
 * exposes them through read-only static properties, the public Skins array and a few lookup
 * helpers. Each skin is assembled positionally from a name, an interface renderer, a scroll bar
 * renderer, a focus indicator renderer, a selection renderer, eight styles from
 * DefaultStyleCollection and a status bar skin. Static initializers run in declaration order, so
 * Skins, declared after every skin field, is filled from the properties only once all of those
 * fields exist. Count, GetAt, IndexOf, Contains, Find and CopyTo all read Skins at call time.
 * Reset hands the Default skin to its Apply method.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Represents Default Skins in Spread control.
    /// </summary>
    [Serializable]
    [FpDescription("DefaultSpreadSkins")]
    public sealed class DefaultSpreadSkins
    {
        /// <summary>
        /// Constructor of DefaultSpreadSkins class.
        /// </summary>
        public DefaultSpreadSkins()
        { }

        /// <summary>
        /// Backs the Default property but carries the name "Spread11Default", so a name lookup
        /// through Find has to use that string rather than "Default". It passes null where every
        /// other skin passes a scroll bar renderer. Its EnhancedInterfaceRenderer call ends with a
        /// trailing true and uses ButtonStyles.Flat, which none of the later
        /// EnhancedInterfaceRenderer calls in this class do. All of these arguments bind by
        /// position, so inserting or moving one changes the meaning of every argument after it.
        /// </summary>
        private static SpreadSkin Spread11Default = new SpreadSkin("Spread11Default",
            new EnhancedInterfaceRenderer(Color.FromArgb(166, 172, 179),
                Color.FromArgb(178, 178, 178), Color.Black, Color.White, Color.White,
                Color.FromArgb(102, 102, 102), Color.FromArgb(102, 102, 102),
                Color.White, Color.FromArgb(166, 172, 179), Color.FromArgb(186, 234, 253),
                Color.White, Color.FromArgb(186, 234, 253),
                Color.White, Color.FromArgb(223, 227, 240), Color.FromArgb(223, 227, 240),
                Color.FromArgb(223, 227, 240), Color.FromArgb(213, 213, 213),
                Color.FromArgb(213, 213, 213), EnhancedInterfaceRenderer.SheetTabShape.Trapezoid,
                Color.White, FlatStyle.Flat, Color.FromArgb(186, 234, 253),
                Color.White, Color.FromArgb(186, 234, 253), EnhancedInterfaceRenderer.ButtonStyles.Flat,
                Color.FromArgb(186, 234, 253), Color.White, Color.FromArgb(186, 234, 253),
                Color.FromArgb(166, 172, 179), true), null,
             new FlatFocusIndicatorRenderer(3, Color.Black, Color.Empty),
             new FlatSelectionRenderer(Color.FromArgb(193, 224, 255), Color.Empty, Color.Empty,
                Color.FromArgb(186, 234, 253), Color.FromArgb(186, 234, 253),
                Color.FromArgb(186, 234, 253), Color.FromArgb(186, 234, 253),
                Color.FromArgb(193, 224, 255)), DefaultStyleCollection.DataAreaDefault,
             DefaultStyleCollection.ColumnHeaderDefaultEnhanced,
             DefaultStyleCollection.ColumnHeaderDefaultEnhanced,
             DefaultStyleCollection.RowHeaderDefaultEnhanced,
             DefaultStyleCollection.CornerDefaultEnhanced,
             DefaultStyleCollection.CornerFooterDefaultEnhanced,
             DefaultStyleCollection.FilterBarDefaultEnhanced,
             DefaultStyleCollection.RowHeaderDefaultEnhanced,
             StatusBarDefaultSkin.DefaultStatusBarSkin);

        /// <summary>
        /// Sets values through object initializers on parameterless flat renderers. Each listed
        /// property overrides one value, and every property left out keeps whatever the
        /// FlatInterfaceRenderer or FlatScrollBarRenderer constructor gives it. After
        /// DataAreaDefault, its seven remaining style arguments are all distinct Office2016Colorful
        /// entries. The focus indicator and selection renderers are plain parameterless instances.
        /// </summary>
        private static SpreadSkin office2016ColorfulSkin = new SpreadSkin("Office2016Colorful",
            new FlatInterfaceRenderer()
            {
                ButtonTaptripActiveColor = Color.FromArgb(190, 190, 190),
                BackColor = Color.FromArgb(230, 230, 230),
                RangeGroupBackgroundColor = Color.FromArgb(230, 230, 230),
                RangeGroupButtonBackColor = Color.FromArgb(230, 230, 230),
                SplitBoxBackgroundColor = Color.FromArgb(230, 230, 230),
                SplitBoxBorderColor = Color.FromArgb(153, 153, 153),
                ArrowColorEnabled = Color.FromArgb(171, 171, 171),
                ArrowColorDisabled = Color.FromArgb(87, 87, 87),
                ButtonNormalColor = Color.FromArgb(119, 119, 119),
                GrayAreaColor = Color.FromArgb(230, 230, 230),
                RangeGroupButtonForeColor = Color.FromArgb(130, 135, 144)
            },
            new FlatScrollBarRenderer()
            {
                BackColor = Color.FromArgb(255, 255, 255),
                TrackBarBackColor = Color.FromArgb(219, 219, 219),
                ArrowColor = Color.FromArgb(121, 121, 121),
                MouseHoverBackColor = Color.FromArgb(240, 240, 240)
            },
            new FlatFocusIndicatorRenderer(),
            new FlatSelectionRenderer(),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderFlatOffice2016Colorful,
            DefaultStyleCollection.ColumnFooterFlatOffice2016Colorful,
            DefaultStyleCollection.RowHeaderFlatOffice2016Colorful,
            DefaultStyleCollection.CornerHeaderFlatOffice2016Colorful,
            DefaultStyleCollection.CornerFooterFlatOffice2016Colorful,
            DefaultStyleCollection.FilterBarFlatOffice2016Colorful,
            DefaultStyleCollection.FilterBarHeaderFlatOffice2016Colorful,
            StatusBarDefaultSkin.Office2016ColorfulStatusBarSkin);

        /// <summary>
        /// Sets more overrides than the other two Office2016 skins: ForeColor, ActiveTabBackColor,
        /// SplitBarBackgroundColor and the scroll bar's BorderColor, BorderActiveColor and
        /// MouseHoverArrowButtonBackColor. The Colorful and White initializers set none of these. A
        /// property added to one of the three initializers is not picked up by the others. The
        /// status bar argument is the member named Office2016DarkGreyStatusBarSkin.
        /// </summary>
        private static SpreadSkin office2016DarkGraySkin = new SpreadSkin("Office2016DarkGray",
            new FlatInterfaceRenderer()
            {
                ButtonTaptripActiveColor = Color.FromArgb(190, 190, 190),
                BackColor = Color.FromArgb(106, 106, 106),
                RangeGroupButtonBackColor = Color.FromArgb(228, 228, 228),
                RangeGroupButtonForeColor = Color.FromArgb(130, 135, 144),
                RangeGroupBackgroundColor = Color.FromArgb(106, 106, 106),
                SplitBarBackgroundColor = Color.FromArgb(153, 153, 153),
                SplitBoxBackgroundColor = Color.FromArgb(106, 106, 106),
                SplitBoxBorderColor = Color.FromArgb(59, 59, 59),
                ForeColor = Color.White,
                ArrowColorEnabled = Color.FromArgb(171, 171, 171),
                ArrowColorDisabled = Color.FromArgb(87, 87, 87),
                ButtonNormalColor = Color.White,
                ActiveTabBackColor = Color.White,
                GrayAreaColor = Color.FromArgb(106, 106, 106)
            },
            new FlatScrollBarRenderer()
            {
                BackColor = Color.FromArgb(153, 153, 153),
                TrackBarBackColor = Color.FromArgb(87, 87, 87),
                ArrowColor = Color.FromArgb(61, 61, 61),
                BorderColor = Color.FromArgb(59, 59, 59),
                BorderActiveColor = Color.FromArgb(59, 59, 59),
                MouseHoverBackColor = Color.FromArgb(179, 179, 179),
                MouseHoverArrowButtonBackColor = Color.FromArgb(179, 179, 179)
            },
            new FlatFocusIndicatorRenderer(),
            new FlatSelectionRenderer(),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderFlatOffice2016DarkGray,
            DefaultStyleCollection.ColumnFooterFlatOffice2016DarkGray,
            DefaultStyleCollection.RowHeaderFlatOffice2016DarkGray,
            DefaultStyleCollection.CornerHeaderFlatOffice2016DarkGray,
            DefaultStyleCollection.CornerFooterFlatOffice2016DarkGray,
            DefaultStyleCollection.FilterBarFlatOffice2016DarkGray,
            DefaultStyleCollection.FilterBarHeaderFlatOffice2016DarkGray,
            StatusBarDefaultSkin.Office2016DarkGreyStatusBarSkin);

        /// <summary>
        /// Overrides only four interface properties and one scroll bar property. Its
        /// RangeGroupButtonForeColor and arrow colors equal the values Office2013 sets. Apart from
        /// styles and status bar, it therefore differs from Office2013 only by
        /// RangeGroupButtonBackColor (228, 228, 228) and the scroll bar's MouseHoverBackColor (240,
        /// 240, 240).
        /// </summary>
        private static SpreadSkin office2016WhiteSkin = new SpreadSkin("Office2016White",
            new FlatInterfaceRenderer()
            {
                RangeGroupButtonBackColor = Color.FromArgb(228, 228, 228),
                RangeGroupButtonForeColor = Color.FromArgb(130, 135, 144),
                ArrowColorEnabled = Color.FromArgb(171, 171, 171),
                ArrowColorDisabled = Color.FromArgb(87, 87, 87)
            },
            new FlatScrollBarRenderer()
            {
                MouseHoverBackColor = Color.FromArgb(240, 240, 240)
            },
            new FlatFocusIndicatorRenderer(),
            new FlatSelectionRenderer(),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderFlatOffice2016White,
            DefaultStyleCollection.ColumnFooterFlatOffice2016White,
            DefaultStyleCollection.RowHeaderFlatOffice2016White,
            DefaultStyleCollection.CornerHeaderFlatOffice2016White,
            DefaultStyleCollection.CornerFooterFlatOffice2016White,
            DefaultStyleCollection.FilterBarFlatOffice2016White,
            DefaultStyleCollection.FilterBarHeaderFlatOffice2016White,
            StatusBarDefaultSkin.Office2016WhiteStatusBarSkin);

        /// <summary>
        /// Overrides just three interface properties and builds the scroll bar, focus indicator and
        /// selection renderers with no arguments. Beyond those three values and the unsuffixed Flat
        /// styles such as ColumnHeaderFlat and ColumnFooterFlat, its look comes from those
        /// constructors' defaults.
        /// </summary>
        private static SpreadSkin office2013Skin = new SpreadSkin("Office2013",
            new FlatInterfaceRenderer()
            {
                RangeGroupButtonForeColor = Color.FromArgb(130, 135, 144),
                ArrowColorEnabled = Color.FromArgb(171, 171, 171),
                ArrowColorDisabled = Color.FromArgb(87, 87, 87)
            },
            new FlatScrollBarRenderer(),
            new FlatFocusIndicatorRenderer(),
            new FlatSelectionRenderer(),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderFlat,
            DefaultStyleCollection.ColumnFooterFlat,
            DefaultStyleCollection.RowHeaderFlat,
            DefaultStyleCollection.CornerHeaderFlat,
            DefaultStyleCollection.CornerFooterFlat,
            DefaultStyleCollection.FilterBarFlat,
            DefaultStyleCollection.FilterBarHeaderFlat,
            StatusBarDefaultSkin.Office2013StatusBarSkin);

        /// <summary>
        /// Every renderer here comes from its parameterless constructor: Enhanced interface, scroll
        /// bar and focus renderers, paired with DefaultSelectionRenderer. CornerEnhanced fills both
        /// positions where the Office2016 skins pass their CornerHeader and CornerFooter styles.
        /// RowHeaderEnhanced fills both the row header position and the last style position.
        /// </summary>
        private static SpreadSkin office2007Skin = new SpreadSkin("Office2007",
            new EnhancedInterfaceRenderer(), new EnhancedScrollBarRenderer(),
            new EnhancedFocusIndicatorRenderer(), new DefaultSelectionRenderer(),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderEnhanced,
            DefaultStyleCollection.ColumnFooterEnhanced,
            DefaultStyleCollection.RowHeaderEnhanced,
            DefaultStyleCollection.CornerEnhanced,
            DefaultStyleCollection.CornerEnhanced,
            DefaultStyleCollection.FilterBarEnhanced,
            DefaultStyleCollection.RowHeaderEnhanced,
            StatusBarDefaultSkin.Office2007StatusBarSkin);

        /// <summary>
        /// The only skin here that passes null for the interface renderer. It pairs that with the
        /// Default scroll bar, focus and selection renderers. HeaderDefault is passed twice, and
        /// RowHeaderDefault four times, covering the row header, both corner positions and the
        /// final style position.
        /// </summary>
        private static SpreadSkin classicSkin = new SpreadSkin("Classic", null,
            new DefaultScrollBarRenderer(), new DefaultFocusIndicatorRenderer(),
            new DefaultSelectionRenderer(),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.HeaderDefault, DefaultStyleCollection.HeaderDefault,
            DefaultStyleCollection.RowHeaderDefault,
            DefaultStyleCollection.RowHeaderDefault,
            DefaultStyleCollection.RowHeaderDefault,
            DefaultStyleCollection.FilterBarDefault, DefaultStyleCollection.RowHeaderDefault,
            StatusBarDefaultSkin.ClassicStatusBarSkin);

        /// <summary>
        /// Sets the layout that every named-color skin down to Midnight repeats with its own
        /// colors. It has a 29-argument EnhancedInterfaceRenderer with SystemColors.ControlDark
        /// second, SheetTabShape.Trapezoid at position 19, FlatStyle.Flat at 21 and
        /// ButtonStyles.Enhanced at 25, plus an 11-color EnhancedScrollBarRenderer. ControlDark is
        /// a system color, so its actual value comes from the desktop settings rather than being
        /// fixed here. Its own style family fills the slots in pairs: column header twice, corner
        /// twice, and row header in the row and last positions.
        /// </summary>
        private static SpreadSkin shamrockSkin = new SpreadSkin("Shamrock",
            new EnhancedInterfaceRenderer(Color.Green, SystemColors.ControlDark, Color.Black,
                Color.Green, Color.PaleGreen,
                Color.DarkSeaGreen, Color.DarkGreen, Color.PaleGreen, Color.SeaGreen,
                Color.White, Color.PaleGreen, Color.White, Color.White, Color.PaleGreen,
                Color.DarkSeaGreen, Color.White, Color.PaleGreen, Color.DarkSeaGreen,
                EnhancedInterfaceRenderer.SheetTabShape.Trapezoid, Color.DarkSeaGreen,
                FlatStyle.Flat, Color.DarkSeaGreen, Color.PaleGreen, Color.SeaGreen,
                EnhancedInterfaceRenderer.ButtonStyles.Enhanced,
                Color.White, Color.White, Color.White, Color.DarkSeaGreen),
            new EnhancedScrollBarRenderer(Color.Green, Color.Green, Color.LightGreen,
                Color.PaleGreen, Color.SeaGreen, Color.DarkSeaGreen, Color.SeaGreen,
                Color.SeaGreen, Color.PaleGreen, Color.MediumSeaGreen, Color.SeaGreen),
            new EnhancedFocusIndicatorRenderer(),
            new GradientSelectionRenderer(Color.SeaGreen, Color.SeaGreen,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal, 80),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderShamrock,
            DefaultStyleCollection.ColumnHeaderShamrock,
            DefaultStyleCollection.RowHeaderShamrock,
            DefaultStyleCollection.CornerShamrock,
            DefaultStyleCollection.CornerShamrock,
            DefaultStyleCollection.FilterBarShamrock,
            DefaultStyleCollection.RowHeaderShamrock,
            StatusBarDefaultSkin.ShamrockStatusBarSkin);

        /// <summary>
        /// Follows the Shamrock layout. Its GradientSelectionRenderer passes 100 as the last
        /// argument, where every other gradient skin in this class passes 80. Its status bar
        /// argument is the member named SandStormStatusBarSkin.
        /// </summary>
        private static SpreadSkin sandstormSkin = new SpreadSkin("Sandstorm",
            new EnhancedInterfaceRenderer(Color.SaddleBrown, SystemColors.ControlDark,
                Color.Black, Color.Wheat, Color.NavajoWhite, Color.Tan, Color.Black,
                Color.NavajoWhite, Color.Tan, Color.NavajoWhite, Color.BurlyWood, Color.White,
                Color.NavajoWhite, Color.NavajoWhite, Color.BurlyWood, Color.White,
                Color.NavajoWhite, Color.Tan, EnhancedInterfaceRenderer.SheetTabShape.Trapezoid,
                Color.NavajoWhite, FlatStyle.Flat, Color.BurlyWood, Color.NavajoWhite,
                Color.Goldenrod, EnhancedInterfaceRenderer.ButtonStyles.Enhanced,
                Color.NavajoWhite, Color.NavajoWhite, Color.NavajoWhite, Color.Tan),
            new EnhancedScrollBarRenderer(Color.SaddleBrown, Color.SaddleBrown,
                Color.SaddleBrown, Color.NavajoWhite, Color.Tan, Color.BurlyWood, Color.Tan,
                Color.Goldenrod, Color.Tan, Color.BurlyWood, Color.SandyBrown),
            new EnhancedFocusIndicatorRenderer(),
            new GradientSelectionRenderer(Color.Tan, Color.Tan,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal, 100),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderSandstorm,
            DefaultStyleCollection.ColumnHeaderSandstorm,
            DefaultStyleCollection.RowHeaderSandstorm,
            DefaultStyleCollection.CornerSandstorm,
            DefaultStyleCollection.CornerSandstorm,
            DefaultStyleCollection.FilterBarSandstorm,
            DefaultStyleCollection.RowHeaderSandstorm,
            StatusBarDefaultSkin.SandStormStatusBarSkin);

        /// <summary>
        /// Follows the Shamrock layout, with Navy in the first three scroll bar colors and both
        /// gradient selection colors. Its third interface argument is Navy, where most named-color
        /// skins pass Black; Pastel is the other exception, with SteelBlue.
        /// </summary>
        private static SpreadSkin arcticSeaSkin = new SpreadSkin("ArcticSea",
            new EnhancedInterfaceRenderer(Color.Navy, SystemColors.ControlDark, Color.Navy,
                Color.LightBlue, Color.LightBlue, Color.SteelBlue, Color.Navy,
                Color.LightBlue, Color.DeepSkyBlue, Color.LightBlue, Color.SteelBlue,
                Color.White, Color.LightSteelBlue, Color.DeepSkyBlue, Color.SlateBlue,
                Color.White, Color.LightSteelBlue, Color.SteelBlue,
                EnhancedInterfaceRenderer.SheetTabShape.Trapezoid, Color.LightBlue,
                FlatStyle.Flat, Color.LightBlue, Color.SteelBlue, Color.PowderBlue,
                EnhancedInterfaceRenderer.ButtonStyles.Enhanced, Color.White,
                Color.LightSteelBlue, Color.LightSteelBlue, Color.SteelBlue),
            new EnhancedScrollBarRenderer(Color.Navy, Color.Navy, Color.Navy,
                Color.LightSteelBlue, Color.SteelBlue, Color.DeepSkyBlue, Color.DeepSkyBlue,
                Color.SteelBlue, Color.LightSteelBlue, Color.LightSkyBlue, Color.SteelBlue),
            new EnhancedFocusIndicatorRenderer(),
            new GradientSelectionRenderer(Color.Navy, Color.Navy,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal, 80),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderArcticSea,
            DefaultStyleCollection.ColumnHeaderArcticSea,
            DefaultStyleCollection.RowHeaderArcticSea,
            DefaultStyleCollection.CornerArcticSea,
            DefaultStyleCollection.CornerArcticSea,
            DefaultStyleCollection.FilterBarArcticSea,
            DefaultStyleCollection.RowHeaderArcticSea,
            StatusBarDefaultSkin.ArcticSeaStatusBarSkin);

        /// <summary>
        /// Follows the Shamrock layout using only named grays, black and white. It keeps
        /// DataAreaDefault as its first style, which is where it differs structurally from
        /// Grayscale.
        /// </summary>
        private static SpreadSkin metallicSkin = new SpreadSkin("Metallic",
            new EnhancedInterfaceRenderer(Color.Black, SystemColors.ControlDark, Color.Black,
                Color.LightGray, Color.LightGray, Color.DarkGray, Color.Black,
                Color.LightGray, Color.DarkGray, Color.LightGray, Color.Silver, Color.White,
                Color.LightGray, Color.Silver, Color.DarkGray, Color.White, Color.Silver,
                Color.DarkGray, EnhancedInterfaceRenderer.SheetTabShape.Trapezoid,
                Color.LightGray, FlatStyle.Flat, Color.DarkGray, Color.Silver, Color.DarkGray,
                EnhancedInterfaceRenderer.ButtonStyles.Enhanced, Color.LightGray,
                Color.LightGray, Color.DarkGray, Color.White),
            new EnhancedScrollBarRenderer(Color.Black, Color.Black, Color.Black, Color.Silver,
                Color.DarkGray, Color.DarkGray, Color.DimGray, Color.DimGray, Color.Gray,
                Color.DarkGray, Color.Gray),
            new EnhancedFocusIndicatorRenderer(),
            new GradientSelectionRenderer(Color.DarkGray, Color.DarkGray,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal, 80),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderMetallic,
            DefaultStyleCollection.ColumnHeaderMetallic,
            DefaultStyleCollection.RowHeaderMetallic,
            DefaultStyleCollection.CornerMetallic,
            DefaultStyleCollection.CornerMetallic,
            DefaultStyleCollection.FilterBarMetallic,
            DefaultStyleCollection.RowHeaderMetallic,
            StatusBarDefaultSkin.MetallicStatusBarSkin);

        /// <summary>
        /// One of two skins, with Midnight, that pass a dedicated data-area style,
        /// DataAreaGrayscale, instead of DataAreaDefault. Its status bar argument is the member
        /// named GraysaleStatusBarSkin.
        /// </summary>
        private static SpreadSkin grayscaleSkin = new SpreadSkin("Grayscale",
            new EnhancedInterfaceRenderer(Color.Black, SystemColors.ControlDark, Color.Black,
                Color.LightGray, Color.LightGray, Color.Gray, Color.Black,
                Color.LightGray, Color.DarkGray, Color.LightGray, Color.Gray, Color.White,
                Color.DarkGray, Color.Gray, Color.DimGray, Color.Gainsboro, Color.DarkGray,
                Color.Gray, EnhancedInterfaceRenderer.SheetTabShape.Trapezoid, Color.LightGray,
                FlatStyle.Flat, Color.Gray, Color.DarkGray, Color.LightGray,
                EnhancedInterfaceRenderer.ButtonStyles.Enhanced, Color.LightGray,
                Color.LightGray, Color.DarkGray, Color.White),
            new EnhancedScrollBarRenderer(Color.Black, Color.Black, Color.Black, Color.DimGray,
                Color.DarkGray, Color.DarkGray, Color.Silver, Color.Silver, Color.DimGray,
                Color.LightGray, Color.DarkGray),
            new EnhancedFocusIndicatorRenderer(),
            new GradientSelectionRenderer(Color.DarkGray, Color.DarkGray,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal, 80),
            DefaultStyleCollection.DataAreaGrayscale,
            DefaultStyleCollection.ColumnHeaderGrayscale,
            DefaultStyleCollection.ColumnHeaderGrayscale,
            DefaultStyleCollection.RowHeaderGrayscale,
            DefaultStyleCollection.CornerGrayscale,
            DefaultStyleCollection.CornerGrayscale,
            DefaultStyleCollection.FilterBarGrayscale,
            DefaultStyleCollection.RowHeaderGrayscale,
            StatusBarDefaultSkin.GraysaleStatusBarSkin);

        /// <summary>
        /// Mixes named colors with FromArgb(241, 193, 96), which appears in nine places: seven in
        /// the interface renderer and two in the scroll bar renderer. Changing that shade means
        /// editing every occurrence.
        /// </summary>
        private static SpreadSkin sunburstSkin = new SpreadSkin("Sunburst",
            new EnhancedInterfaceRenderer(Color.DarkRed, SystemColors.ControlDark, Color.Black,
                Color.FromArgb(241, 193, 96), Color.FromArgb(241, 193, 96),
                Color.Orange, Color.DarkRed, Color.Orange, Color.DarkOrange,
                Color.FromArgb(241, 193, 96), Color.Orange, Color.White,
                Color.FromArgb(241, 193, 96), Color.DarkOrange, Color.OrangeRed, Color.White,
                Color.Orange, Color.DarkOrange, EnhancedInterfaceRenderer.SheetTabShape.Trapezoid,
                Color.Orange, FlatStyle.Flat, Color.Orange, Color.FromArgb(241, 193, 96),
                Color.Orange, EnhancedInterfaceRenderer.ButtonStyles.Enhanced, Color.DarkOrange,
                Color.Orange, Color.FromArgb(241, 193, 96), Color.FromArgb(241, 193, 96)),
            new EnhancedScrollBarRenderer(Color.DarkRed, Color.DarkRed, Color.DarkRed, Color.FromArgb(241, 193, 96),
                Color.Orange, Color.Orange, Color.DarkOrange, Color.DarkOrange,
                Color.Orange, Color.FromArgb(241, 193, 96), Color.Orange),
            new EnhancedFocusIndicatorRenderer(),
            new GradientSelectionRenderer(Color.DarkOrange, Color.DarkOrange,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal, 80),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderSunburst,
            DefaultStyleCollection.ColumnHeaderSunburst,
            DefaultStyleCollection.RowHeaderSunburst,
            DefaultStyleCollection.CornerSunburst,
            DefaultStyleCollection.CornerSunburst,
            DefaultStyleCollection.FilterBarSunburst,
            DefaultStyleCollection.RowHeaderSunburst,
            StatusBarDefaultSkin.SunburstStatusBarSkin);

        /// <summary>
        /// Follows the Shamrock layout, built from slate, cadet and gray named colors. CadetBlue
        /// fills both gradient selection colors, and DarkSlateGray fills the first three scroll bar
        /// colors.
        /// </summary>
        private static SpreadSkin seashellSkin = new SpreadSkin("Seashell",
            new EnhancedInterfaceRenderer(Color.DarkSlateGray, SystemColors.ControlDark,
                Color.Black, Color.LightGray, Color.LightGray,
                Color.CadetBlue, Color.Gray, Color.DarkGray, Color.SlateGray,
                Color.LightGray, Color.CadetBlue, Color.White, Color.LightGray,
                Color.CadetBlue, Color.SlateGray, Color.White, Color.CadetBlue,
                Color.Gray, EnhancedInterfaceRenderer.SheetTabShape.Trapezoid,
                Color.DarkGray, FlatStyle.Flat, Color.SlateGray, Color.CadetBlue,
                Color.DarkSlateGray, EnhancedInterfaceRenderer.ButtonStyles.Enhanced,
                Color.LightGray, Color.LightGray, Color.DarkGray, Color.DarkSlateGray),
            new EnhancedScrollBarRenderer(Color.DarkSlateGray, Color.DarkSlateGray,
                Color.DarkSlateGray, Color.CadetBlue, Color.SlateGray, Color.SlateGray,
                Color.DarkGray, Color.DarkGray, Color.CadetBlue, Color.CadetBlue,
                Color.SlateGray),
            new EnhancedFocusIndicatorRenderer(),
            new GradientSelectionRenderer(Color.CadetBlue, Color.CadetBlue,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal, 80),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderSeashell,
            DefaultStyleCollection.ColumnHeaderSeashell,
            DefaultStyleCollection.RowHeaderSeashell,
            DefaultStyleCollection.CornerSeashell,
            DefaultStyleCollection.CornerSeashell,
            DefaultStyleCollection.FilterBarSeashell,
            DefaultStyleCollection.RowHeaderSeashell,
            StatusBarDefaultSkin.SeashellStatusBarSkin);

        /// <summary>
        /// The only named-color skin that uses DefaultSelectionRenderer instead of a
        /// GradientSelectionRenderer, so it has no selection colors to keep in step with its
        /// palette. Its third interface argument is SteelBlue rather than Black.
        /// </summary>
        private static SpreadSkin pastelSkin = new SpreadSkin("Pastel",
            new EnhancedInterfaceRenderer(Color.SteelBlue, SystemColors.ControlDark,
                Color.SteelBlue, Color.LightGoldenrodYellow, Color.LightGoldenrodYellow,
                Color.Aqua, Color.SteelBlue, Color.Aqua, Color.DeepSkyBlue,
                Color.LemonChiffon, Color.PaleGoldenrod, Color.White, Color.LemonChiffon,
                Color.LemonChiffon, Color.DeepSkyBlue, Color.Aqua, Color.LemonChiffon,
                Color.SkyBlue, EnhancedInterfaceRenderer.SheetTabShape.Trapezoid, Color.Aqua,
                FlatStyle.Flat, Color.Aqua, Color.PaleGoldenrod, Color.LemonChiffon,
                EnhancedInterfaceRenderer.ButtonStyles.Enhanced, Color.LemonChiffon,
                Color.LemonChiffon, Color.Aqua, Color.LemonChiffon),
            new EnhancedScrollBarRenderer(Color.SteelBlue, Color.SteelBlue, Color.SteelBlue,
                Color.LemonChiffon, Color.SkyBlue, Color.SkyBlue, Color.DeepSkyBlue,
                Color.DeepSkyBlue, Color.LemonChiffon, Color.Aqua, Color.SkyBlue),
            new EnhancedFocusIndicatorRenderer(), new DefaultSelectionRenderer(),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderPastel,
            DefaultStyleCollection.ColumnHeaderPastel,
            DefaultStyleCollection.RowHeaderPastel,
            DefaultStyleCollection.CornerPastel,
            DefaultStyleCollection.CornerPastel,
            DefaultStyleCollection.FilterBarPastel,
            DefaultStyleCollection.RowHeaderPastel,
            StatusBarDefaultSkin.PastelStatusBarSkin);

        /// <summary>
        /// Follows the Shamrock layout. Its gradient selection uses HotPink, which appears nowhere
        /// else in this skin's renderers. Crimson fills the first interface argument and the first
        /// three scroll bar colors.
        /// </summary>
        private static SpreadSkin roseSkin = new SpreadSkin("Rose",
            new EnhancedInterfaceRenderer(Color.Crimson, SystemColors.ControlDark, Color.Black,
                Color.LightPink, Color.LightPink, Color.PaleVioletRed, Color.Crimson,
                Color.LightPink, Color.DeepPink, Color.LightPink, Color.PaleVioletRed,
                Color.White, Color.LightPink, Color.LightPink, Color.PaleVioletRed, Color.White,
                Color.LightPink, Color.PaleVioletRed, EnhancedInterfaceRenderer.SheetTabShape.Trapezoid,
                Color.LightPink, FlatStyle.Flat, Color.DeepPink, Color.PaleVioletRed,
                Color.LightPink, EnhancedInterfaceRenderer.ButtonStyles.Enhanced, Color.Pink,
                Color.LightPink, Color.PaleVioletRed, Color.DeepPink),
            new EnhancedScrollBarRenderer(Color.Crimson, Color.Crimson, Color.Crimson,
                Color.PaleVioletRed, Color.DeepPink, Color.DeepPink, Color.MediumVioletRed,
                Color.MediumVioletRed, Color.PaleVioletRed, Color.LightPink, Color.DeepPink),
            new EnhancedFocusIndicatorRenderer(),
            new GradientSelectionRenderer(Color.HotPink, Color.HotPink,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal, 80),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderRose,
            DefaultStyleCollection.ColumnHeaderRose,
            DefaultStyleCollection.RowHeaderRose,
            DefaultStyleCollection.CornerRose,
            DefaultStyleCollection.CornerRose,
            DefaultStyleCollection.FilterBarRose,
            DefaultStyleCollection.RowHeaderRose,
            StatusBarDefaultSkin.RoseStatusBarSkin);

        /// <summary>
        /// Follows the Shamrock layout. AntiqueWhite appears in both the interface and scroll bar
        /// renderers, and DeepSkyBlue supplies both gradient selection colors.
        /// </summary>
        private static SpreadSkin newspaperSkin = new SpreadSkin("Newspaper",
            new EnhancedInterfaceRenderer(Color.SteelBlue, SystemColors.ControlDark,
                Color.Black, Color.AntiqueWhite, Color.AntiqueWhite, Color.DeepSkyBlue,
                Color.SteelBlue, Color.Aqua, Color.DeepSkyBlue, Color.Aqua,
                Color.DeepSkyBlue, Color.White, Color.LightSkyBlue, Color.SkyBlue,
                Color.DeepSkyBlue, Color.White, Color.AntiqueWhite,
                Color.DeepSkyBlue, EnhancedInterfaceRenderer.SheetTabShape.Trapezoid,
                Color.Aqua, FlatStyle.Flat, Color.DeepSkyBlue, Color.Aqua, Color.SkyBlue,
                EnhancedInterfaceRenderer.ButtonStyles.Enhanced, Color.SkyBlue,
                Color.White, Color.DeepSkyBlue, Color.DeepSkyBlue),
            new EnhancedScrollBarRenderer(Color.SteelBlue, Color.SteelBlue, Color.SteelBlue,
                Color.AntiqueWhite, Color.LightSkyBlue, Color.LightSkyBlue, Color.DeepSkyBlue,
                Color.DeepSkyBlue, Color.AntiqueWhite, Color.Aqua, Color.AntiqueWhite),
            new EnhancedFocusIndicatorRenderer(),
            new GradientSelectionRenderer(Color.DeepSkyBlue, Color.DeepSkyBlue,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal, 80),
            DefaultStyleCollection.DataAreaDefault,
            DefaultStyleCollection.ColumnHeaderNewspaper,
            DefaultStyleCollection.ColumnHeaderNewspaper,
            DefaultStyleCollection.RowHeaderNewspaper,
            DefaultStyleCollection.CornerNewspaper,
            DefaultStyleCollection.CornerNewspaper,
            DefaultStyleCollection.FilterBarNewspaper,
            DefaultStyleCollection.RowHeaderNewspaper,
            StatusBarDefaultSkin.NewspaperStatusBarSkin);

        /// <summary>
        /// Follows the Shamrock layout and, like Grayscale, passes its own data-area style,
        /// DataAreaMidnight. MidnightBlue fills the first interface argument, the first three
        /// scroll bar colors and both gradient selection colors.
        /// </summary>
        private static SpreadSkin midnightSkin = new SpreadSkin("Midnight",
            new EnhancedInterfaceRenderer(Color.MidnightBlue, SystemColors.ControlDark,
                Color.Black, Color.LightSlateGray, Color.DarkSlateBlue, Color.MidnightBlue,
                Color.MidnightBlue, Color.SteelBlue, Color.MidnightBlue, Color.DarkGray,
                Color.MidnightBlue, Color.LightGray, Color.DarkSlateBlue,
                Color.DarkSlateBlue, Color.MidnightBlue, Color.DarkGray,
                Color.DarkSlateBlue, Color.MidnightBlue, EnhancedInterfaceRenderer.SheetTabShape.Trapezoid,
                Color.SteelBlue, FlatStyle.Flat, Color.DarkSlateBlue, Color.MidnightBlue,
                Color.DimGray, EnhancedInterfaceRenderer.ButtonStyles.Enhanced, Color.DarkGray,
                Color.SlateBlue, Color.DarkSlateBlue, Color.MidnightBlue),
            new EnhancedScrollBarRenderer(Color.MidnightBlue, Color.MidnightBlue,
                Color.MidnightBlue, Color.DarkSlateBlue, Color.MidnightBlue, Color.MidnightBlue,
                Color.Black, Color.SteelBlue, Color.DarkSlateBlue, Color.SteelBlue,
                Color.DarkSlateBlue),
            new EnhancedFocusIndicatorRenderer(),
            new GradientSelectionRenderer(Color.MidnightBlue, Color.MidnightBlue,
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal, 80),
            DefaultStyleCollection.DataAreaMidnight,
            DefaultStyleCollection.ColumnHeaderMidnight,
            DefaultStyleCollection.ColumnHeaderMidnight,
            DefaultStyleCollection.RowHeaderMidnight,
            DefaultStyleCollection.CornerMidnight,
            DefaultStyleCollection.CornerMidnight,
            DefaultStyleCollection.FilterBarMidnight,
            DefaultStyleCollection.RowHeaderMidnight,
            StatusBarDefaultSkin.MidnightStatusBarSkin);

        /// <summary>
        /// Retrieves and gets Default 11 skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Default")]
        public static SpreadSkin Default
        {
            // Returns the same spread11 instance on every call. It sits at index 0 of the initial
            // Skins array and is the skin Reset applies.
            get { return Spread11Default; }
        }

        /// <summary>
        /// Retrieves and gets Office 2007 skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Excel2007")]
        public static SpreadSkin Office2007
        {
            // Returns the shared office2007Skin instance, found at index 1 of the initial Skins
            // array.
            get { return office2007Skin; }
        }

        /// <summary>
        /// Retrieves and gets Office 2013 skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Excel2013")]
        public static SpreadSkin Office2013
        {
            // Returns the shared office2013Skin instance, found at index 2 of the initial Skins
            // array.
            get { return office2013Skin; }
        }

        /// <summary>
        /// Retrieves and gets Office 2016 colorful skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Office2016Colorful")]
        public static SpreadSkin Office2016Colorful
        {
            // Returns the shared office2016ColorfulSkin instance, found at index 3 of the initial
            // Skins array.
            get { return office2016ColorfulSkin; }
        }

        /// <summary>
        /// Retrieves and gets Office 2016 DarkGray skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Office2016DarkGray")]
        public static SpreadSkin Office2016DarkGray
        {
            // Returns the shared office2016DarkGraySkin instance, found at index 4 of the initial
            // Skins array.
            get { return office2016DarkGraySkin; }
        }

        /// <summary>
        /// Retrieves and gets Office 2016 white skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Office2016White")]
        public static SpreadSkin Office2016White
        {
            // Returns the shared office2016WhiteSkin instance, found at index 5 of the initial
            // Skins array.
            get { return office2016WhiteSkin; }
        }
        
        /// <summary>
        /// Retrieves and gets classic skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Classic")]
        public static SpreadSkin Classic
        {
            // Returns the shared classicSkin instance, found at index 6. Skins lists the remaining
            // named skins alphabetically from index 7 on.
            get { return classicSkin; }
        }

        /// <summary>
        /// Retrieves and gets Shamrock skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Shamrock")]
        public static SpreadSkin Shamrock
        {
            // Returns the shared shamrockSkin instance, found at index 16 of the initial Skins
            // array.
            get { return shamrockSkin; }
        }

        /// <summary>
        /// Retrieves and gets Sandstorm skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Sandstorm")]
        public static SpreadSkin Sandstorm
        {
            // Returns the shared sandstormSkin instance, found at index 14 of the initial Skins
            // array.
            get { return sandstormSkin; }
        }

        /// <summary>
        /// Retrieves and gets ArcticSea skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.ArcticSea")]
        public static SpreadSkin ArcticSea
        {
            // Returns the shared arcticSeaSkin instance, found at index 7 of the initial Skins
            // array.
            get { return arcticSeaSkin; }
        }

        /// <summary>
        /// Retrieves and gets Metallic skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Metallic")]
        public static SpreadSkin Metallic
        {
            // Returns the shared metallicSkin instance, found at index 9 of the initial Skins
            // array.
            get { return metallicSkin; }
        }

        /// <summary>
        /// Retrieves and gets Grayscale skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Grayscale")]
        public static SpreadSkin Grayscale
        {
            // Returns the shared grayscaleSkin instance, found at index 8 of the initial Skins
            // array.
            get { return grayscaleSkin; }
        }

        /// <summary>
        /// Retrieves and gets Sunburst skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Sunburst")]
        public static SpreadSkin Sunburst
        {
            // Returns the shared sunburstSkin instance, the last entry (index 17) of the initial
            // Skins array.
            get { return sunburstSkin; }
        }

        /// <summary>
        /// Retrieves and gets Seashell skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Seashell")]
        public static SpreadSkin Seashell
        {
            // Returns the shared seashellSkin instance, found at index 15 of the initial Skins
            // array.
            get { return seashellSkin; }
        }

        /// <summary>
        /// Retrieves and gets Pastel skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Pastel")]
        public static SpreadSkin Pastel
        {
            // Returns the shared pastelSkin instance, found at index 12 of the initial Skins
            // array.
            get { return pastelSkin; }
        }

        /// <summary>
        /// Retrieves and gets Rose skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Rose")]
        public static SpreadSkin Rose
        {
            // Returns the shared roseSkin instance, found at index 13 of the initial Skins array.
            get { return roseSkin; }
        }

        /// <summary>
        /// Retrieves and gets Newspaper skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Newspaper")]
        public static SpreadSkin Newspaper
        {
            // Returns the shared newspaperSkin instance, found at index 11 of the initial Skins
            // array.
            get { return newspaperSkin; }
        }

        /// <summary>
        /// Retrieves and gets Midnight skin of Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Midnight")]
        public static SpreadSkin Midnight
        {
            // Returns the shared midnightSkin instance, found at index 10 of the initial Skins
            // array.
            get { return midnightSkin; }
        }

        #region DefaultSpreadSkin Arrays

        /// <summary>
        /// Represents different types of skin for Spread control.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Skins")]
        public static SpreadSkin[] Skins = new SpreadSkin[]
            {
                Default,
                Office2007,
                Office2013,
                Office2016Colorful,
                Office2016DarkGray,
                Office2016White,
                Classic,
                ArcticSea,
                Grayscale,
                Metallic,
                Midnight,
                Newspaper,
                Pastel,
                Rose,
                Sandstorm,
                Seashell,
                Shamrock,
                Sunburst  
            }; 
        #endregion

        #region Static methods

        /// <summary>
        /// Search a specified SpreadSkin value, and return true if specfied value exists in default spread skins.
        /// </summary>
        /// <param name="skin">SpreadSkin value to search for. </param>
        /// <returns>Return true if specfied value exists in default spread skins, otherwise false</returns>
        [FpDescription("DefaultSpreadSkins.Contains")]
        public static bool Contains(SpreadSkin skin)
        {
            // Reduces to IndexOf(skin) > -1, so it matches through the same Equals call over the
            // same Skins array. For example, Contains(DefaultSpreadSkins.Midnight) is true because
            // IndexOf returns 10 for the initial array.
            return IndexOf(skin) > -1;
        }

        /// <summary>
        /// Copys entire DefaultSpreadSkins to a compatible one-dimensional  DefaultSpreadSkins.
        /// </summary>
        /// <param name="array">A one-dimensional array that is the destination of the elements copied from SpreadSkin. 
        /// The Array must have length defined.</param>
        /// <param name="index">The Zero-based index in array  at which copying begins.</param>
        /// <exception cref="ArgumentNullException">if array is Null reference.</exception>
        /// <exception cref="ArgumentException">if array has Invalid rank. If array does not have length.</exception>
        /// <exception cref="IndexOutOfRangeException">if array is not within the valid range.</exception>
        [FpDescription("DefaultSpreadSkins.CopyTo")]
        public static void CopyTo(System.Array array, int index)
        {
            // Null is rejected first because the following checks read array.Rank and
            // array.Length.
            if (array == null)
                throw new System.ArgumentNullException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.NullOrEmptyArrayArgument"));
            // Only a one-dimensional destination is accepted. A 2-by-10 array fails here with its
            // rank, 2, in the message, even though it has 20 slots.
            if (array.Rank != 1)
                throw new System.ArgumentException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidArrayRank"), array.Rank.ToString()));
            // Requires room for all of Skins from index onward. With Skins.Length 18 and
            // array.Length 20, index 2 passes (18 > 18 is false) and fills positions 2 to 19.
            // Index 3 fails (18 > 17), with 20 and 21 formatted into the message. Any index at or
            // past array.Length also fails here, so an empty array always fails.
            if ((index >= array.Length) || (Skins.Length > (array.Length - index)))
                throw new System.ArgumentException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InsufficientArrayLength"), array.Length.ToString(), (Skins.Length + index).ToString()));
            // Runs after the length check, so the exception a negative index gets depends on the
            // array size. With array.Length 20 and index -1, 18 > 21 is false and this line throws
            // IndexOutOfRangeException. With array.Length 16, 18 > 17 is true and the previous
            // check throws ArgumentException first.
            if (index < 0)
                throw new System.IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex4"), index.ToString()));
            try
            {
                // Array.Copy copies element references, so the destination ends up holding the
                // same SpreadSkin objects the properties return. A destination whose element type
                // cannot hold SpreadSkin makes Array.Copy itself throw.
                System.Array.Copy(Skins, 0, array, index,
                    Skins.Length);
            }
            catch (Exception)
            {
                // throw; rethrows the caught exception unchanged, keeping its stack trace, so
                // callers see Array.Copy's own exception types.
                throw;
            }
        }

        /// <summary>
        /// Searches for the specified SpreadSkin and returns the first skin found.
        /// </summary>
        /// <param name="name">Skin name to search for. </param>
        /// <returns>returns the first skin found if found,else null.</returns>
        [FpDescription("DefaultSpreadSkins.Find")]
        public static SpreadSkin Find(string name)
        {
            // A null name skips the loop entirely and falls through to return null, so Find(null)
            // returns without touching Skins.
            if (name != null)
            {
                // Walks Skins in array order and returns the first skin whose Name equals the
                // argument. For strings, Equals is ordinal and case-sensitive: Find("Classic")
                // finds the Classic skin, while Find("classic") returns null. The Default skin is
                // reached with "Spread11Default", not "Default".
                foreach (SpreadSkin item in Skins)
                    if (item.Name.Equals(name))
                        return item;
            }
            // Reached for a null name and for any name no skin in Skins carries, so callers must
            // check the result for null.
            return null;
        }

        /// <summary>
        /// Gets SpreadSkin  value at index.
        /// </summary>
        /// <param name="index">Zero-based skin index value, must be less than Count. </param>
        /// <returns>Returns SpreadSkin value at index start.</returns>
        /// <exception cref="IndexOutOfRangeException">Specified index is out of range.</exception>
        [FpDescription("DefaultSpreadSkins.GetAt")]
        public static SpreadSkin GetAt(int index)
        {
            // Bounds come from Count, which is Skins.Length. With the initial 18 skins, GetAt(0)
            // is Default and GetAt(17) is Sunburst, while 18 or -1 fall through to the throw.
            if ((0 <= index) && (index < Count))
                return Skins[index];

            // The message is a resource string with the rejected index appended directly after it;
            // no separator is added here.
            throw new System.IndexOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5") + index.ToString());
        }

        /// <summary>
        /// Searches for the specified SpreadSkin value and returns the 
        /// zero-based index of the first occurrence within the DefaultSkins.
        /// </summary>
        /// <param name="skin">SpreadSkin value to search for.</param>
        /// <returns>The zero-based index of the first occurrence of skin within DefaultSkins,
        /// if found; otherwise -1</returns>
        [FpDescription("DefaultSpreadSkins.IndexOf")]
        public static int IndexOf(SpreadSkin skin)
        {
            // Scans from index 0, calling Equals on each stored skin with the argument, so the
            // earliest match wins. IndexOf(Rose) returns 13 for the initial array. Whether a
            // separately built SpreadSkin with equal settings matches depends on
            // SpreadSkin.Equals.
            for(int i= 0;i < Count;i++)
                if (Skins[i].Equals(skin))
                    return i;
            // -1 is the not-found value that Contains compares against.
            return -1;
        }

        /// <summary>
        /// Resets DefaultSpreadSkins on user specified Spread.
        /// </summary>
        /// <param name="spread">RalraNo to reset.</param>
        [FpDescription("DefaultSpreadSkins.Reset")]
        public static void Reset(RalraNo spread)
        {
            // Applies the skin returned by the Default property, the one named "Spread11Default",
            // through SpreadSkin.Apply. It does not read Skins, so replacing Skins[0] does not
            // change what Reset applies.
            Default.Apply(spread);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets default skin collection count.
        /// </summary>
        [FpDescription("DefaultSpreadSkins.Count")]
        public static int Count
        {
            // Read from Skins.Length on every access rather than stored, so GetAt, IndexOf and
            // CopyTo follow any array assigned to the public Skins field. With the initial array
            // it is 18.
            get { return Skins.Length; }
        }
        #endregion
    }
}
