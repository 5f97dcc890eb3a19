/*
 * Paints the chrome around a spreadsheet view with configurable colors: the scroll box, the
 * sheet-tab strip with its navigation buttons and special new-sheet tab, split boxes and bars, the
 * gray area and the range-group outline controls. It also writes those settings to XML and reads
 * them back. Most gradient areas are painted from pairs of start and end colors. The public
 * base-color setters derive each pair from one color, as ControlPaint.Light of it fading into the
 * color itself, or reset it to a built-in pair when given Color.Empty. Each paint method creates
 * and releases its own GDI+ brushes and pens per call, and most return early on non-positive
 * sizes. PaintSheetTab and MeasureTabText apply the same shape-dependent x and width adjustments,
 * so measured label bounds line up with painted text. Serialize writes the derived pairs, the base
 * colors and the style enums as named elements, and Deserialize stores them straight back into the
 * fields.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Xml;

#region EnhancedInterfaceRenderer
namespace FarPoint.Win.Spread
    {
    /// <summary>
    /// Serializable allows runtime serialization of instances. The TypeConverter and
    /// DesignerSerializer attributes name the converter and code-serializer types used at design
    /// time, partly as strings, so moving or renaming those types breaks design-time persistence of
    /// a renderer without a compile error.
    /// </summary>
    [Serializable,TypeConverter(typeof(InterfaceRendererConverter)),DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class EnhancedInterfaceRenderer : IInterfaceRenderer, ISerializeSupport, ITabStripLayout, IEnhancedInterfaceRenderer, ICustomizeColor
    {
        #region CustomPaintHelper
        /// <summary>
        /// Backing store for ITabStripLayout.TabPadding. PaintSheetTab subtracts it from the label
        /// rectangle, and MeasureTabText hands it to SpreadView.GetCenteredTextBounds. It defaults
        /// to all zeros, in which case the label area is the shape-adjusted tab bounds less one
        /// pixel of width.
        /// </summary>
        private Padding tabPadding;
        /// <summary>
        /// Size in pixels of the new-sheet image at the design DPI. PaintSpecialSheetTab scales
        /// both values by g.DpiX / designDPI and truncates, so at 144 DPI the image is drawn 19 by
        /// 18 (13 * 1.5 = 19.5 and 12 * 1.5 = 18).
        /// </summary>
        private const int NewTabWidth = 13;
        private const int NewTabHeight = 12;
        /// <summary>
        /// Reference DPI for scaling. At 96 DPI the scale factor is exactly 1, so drawn sizes equal
        /// the constants above.
        /// </summary>
        private const float designDPI = 96.0f;

#endregion
        #region Var
        /// <summary>
        /// These start/end pairs are what actually gets painted: each gradient runs from its start
        /// color to its end color. The public base-color setters overwrite a pair, and the internal
        /// solidColors constructor copies each end color over its start. Serialize writes the pairs
        /// themselves, so a restored renderer paints the same without re-deriving them.
        /// </summary>
        private Color scrollBoxStartColor = Color.FromArgb(127,161,209);
        private Color scrollBoxEndColor = Color.FromArgb(161,186,221);
        private Color tabStripBackgroundStartColor = Color.FromArgb(127,161,209);
        private Color tabStripBackgroundEndColor = Color.FromArgb(161,186,221);
        private Color sheetTabUpperNormalStartColor = Color.FromArgb(216,231,250);
        private Color sheetTabUpperNormalEndColor = Color.FromArgb(213,229,249);
        private Color sheetTabLowerNormalStartColor = Color.FromArgb(182,210,245);
        private Color sheetTabLowerNormalEndColor = Color.FromArgb(217,231,249);
        /// <summary>
        /// The active sheet-tab pairs are used for an enabled tab that is hovered or focused. The
        /// lower-start color stays White even through the SheetTabLowerActiveColor setter.
        /// </summary>
        private Color sheetTabUpperActiveStartColor = Color.White;
        private Color sheetTabUpperActiveEndColor = Color.White;
        private Color sheetTabLowerActiveStartColor = Color.White;
        private Color sheetTabLowerActiveEndColor = Color.FromArgb(183,210,244);
        private Color sheetTabBorderColor = Color.FromArgb(146,165,199);
        private Color foreColor = Color.Black;
        private Color grayAreaColor = Color.LightBlue;
        /// <summary>
        /// The button pairs for the Enhanced style come in three layers. Normal is the full-width
        /// base fill. Hover is painted over it when the mouse is over an enabled button. Pressed
        /// replaces Hover when the enabled button is pressed.
        /// </summary>
        private Color tabStripButtonUpperNormalStartColor = Color.FromArgb(216,231,250);
        private Color tabStripButtonUpperNormalEndColor = Color.FromArgb(213,229,249);
        private Color tabStripButtonLowerNormalStartColor = Color.FromArgb(182,210,245);
        private Color tabStripButtonLowerNormalEndColor = Color.FromArgb(217,231,249);
        private Color tabStripButtonUpperHoverStartColor = Color.FromArgb(234,241,249);
        private Color tabStripButtonUpperHoverEndColor = Color.FromArgb(216,228,244);
        private Color tabStripButtonLowerHoverStartColor = Color.FromArgb(219,230,245);
        private Color tabStripButtonLowerHoverEndColor = Color.FromArgb(232,239,249);
        private Color tabStripButtonUpperPressedStartColor = Color.FromArgb(199,217,243);
        private Color tabStripButtonUpperPressedEndColor = Color.FromArgb(195,214,242);
        private Color tabStripButtonLowerPressedStartColor = Color.FromArgb(146,182,232);
        private Color tabStripButtonLowerPressedEndColor = Color.FromArgb(190,212,241);
        /// <summary>
        /// Shared by both button styles. Enhanced buttons draw their top and bottom lines and the
        /// inset hover rectangle with it. Flat styles draw their outlines with it.
        /// </summary>
        private Color tabStripButtonBorderColor = Color.FromArgb(146,161,189);
        private Color splitBoxBorderColor = Color.FromArgb(104,140,175);
        private Color splitBoxBackgroundColor = Color.FromArgb(215,230,247);
        private Color splitBarBackgroundColor = Color.FromArgb(215,230,247);
        private Color splitBarDarkColor = Color.FromArgb(104,140,175);
        private Color splitBarLightColor = Color.White;
        /// <summary>
        /// Base colors behind the public properties. The getters return these exactly as set, while
        /// painting mostly reads the derived pairs above. Only the Flat button style reads
        /// tabStripButtonLowerNormalColor, tabStripButtonLowerActiveColor and
        /// tabStripButtonLowerPressedColor directly, as solid fills.
        /// </summary>
        private Color scrollBoxBackgroundColor = Color.FromArgb(161, 186, 221);
        private Color tabStripBackgroundColor = Color.FromArgb(161, 186, 221);
        private Color sheetTabUpperNormalColor = Color.FromArgb(213, 229, 249);
        private Color sheetTabLowerNormalColor = Color.FromArgb(217, 231, 249);
        private Color sheetTabUpperActiveColor = Color.FromArgb(216, 228, 244);
        private Color sheetTabLowerActiveColor = Color.FromArgb(183, 210, 244);
        private Color tabStripButtonUpperNormalColor = Color.FromArgb(213, 229, 249);
        private Color tabStripButtonLowerNormalColor = Color.FromArgb(217, 231, 249);
        private Color tabStripButtonUpperActiveColor = Color.FromArgb(216, 228, 244);
        private Color tabStripButtonLowerActiveColor = Color.FromArgb(232, 239, 249);
        private Color tabStripButtonUpperPressedColor = Color.FromArgb(195, 214, 242);
        private Color tabStripButtonLowerPressedColor = Color.FromArgb(190, 212, 241);
        private Color rangeGroupBackgroundColor = Color.FromArgb(215, 230, 247);
        private Color rangeGroupButtonBackColor = Color.Empty;
        private Color rangeGroupLineColor = Color.Black;
        private Color rangeGroupButtonBorderColor = Color.FromArgb(127,157,185);
        /// <summary>
        /// Enabled arrows are filled with arrowColorEnabled. A disabled arrow gets a
        /// ControlLightLight copy offset one pixel right and down, with an arrowColorDisabled copy
        /// drawn over it in the original position.
        /// </summary>
        private Color arrowColorEnabled = Color.SlateBlue;
        private Color arrowColorDisabled = SystemColors.ControlDark;

        /// <summary>
        /// Style selectors read on every paint. tabShape picks the polygon set in both sheet-tab
        /// painters and the text offsets in MeasureTabText. tabStripButtonStyle chooses Enhanced
        /// gradients or Flat drawing. tabStripButtonFlatStyle is consulted only when the style is
        /// Flat.
        /// </summary>
        private SheetTabShape tabShape = SheetTabShape.Trapezoid;
        private ButtonStyles tabStripButtonStyle = ButtonStyles.Enhanced;
        private FlatStyle tabStripButtonFlatStyle = FlatStyle.Standard;
#endregion

        #region ctor
        /// <summary>
        /// Keeps the field initializers as they are, so the derived pairs start at their initial
        /// values without running any setter.
        /// </summary>
        public EnhancedInterfaceRenderer() {}

        /// <summary>
        /// Creates a new renderer with the specified colors and styles.
        /// </summary>
        public EnhancedInterfaceRenderer(Color arrowColorEnabled, Color arrowColorDisabled, Color foreColor, Color grayAreaColor, Color rangeGroupBackgroundColor, Color rangeGroupButtonBorderColor, Color rangeGroupLineColor, Color scrollBoxBackgroundColor, Color sheetTabBorderColor, Color sheetTabLowerActiveColor, Color sheetTabLowerNormalColor, Color sheetTabUpperActiveColor, Color sheetTabUpperNormalColor, Color splitBarBackgroundColor, Color splitBarDarkColor, Color splitBarLightColor, Color splitBoxBackgroundColor, Color splitBoxBorderColor, SheetTabShape tabShape, Color tabStripBackgroundColor, FlatStyle tabStripButtonFlatStyle, Color tabStripButtonLowerActiveColor, Color tabStripButtonLowerNormalColor, Color tabStripButtonLowerPressedColor, ButtonStyles tabStripButtonStyle, Color tabStripButtonUpperActiveColor, Color tabStripButtonUpperNormalColor, Color tabStripButtonUpperPressedColor, Color tabStripButtonBorderColor)
        {
            // Assigning through the properties rather than the fields runs each setter's
            // derivation, so every gradient pair ends up matching its base color. For a non-empty
            // base B, most pairs become ControlPaint.Light(B) fading into B. For Color.Empty, they
            // become the setter's built-in pair.
            this.ScrollBoxBackgroundColor = scrollBoxBackgroundColor;
            this.TabStripBackgroundColor = tabStripBackgroundColor;
            this.SheetTabUpperNormalColor = sheetTabUpperNormalColor;
            this.SheetTabLowerNormalColor = sheetTabLowerNormalColor;
            this.SheetTabUpperActiveColor = sheetTabUpperActiveColor;
            this.SheetTabLowerActiveColor = sheetTabLowerActiveColor;
            this.SheetTabBorderColor = sheetTabBorderColor;
            this.TabStripButtonUpperNormalColor = tabStripButtonUpperNormalColor;
            this.TabStripButtonLowerNormalColor = tabStripButtonLowerNormalColor;
            this.TabStripButtonUpperActiveColor = tabStripButtonUpperActiveColor;
            this.TabStripButtonLowerActiveColor = tabStripButtonLowerActiveColor;
            this.TabStripButtonUpperPressedColor = tabStripButtonUpperPressedColor;
            this.TabStripButtonLowerPressedColor = tabStripButtonLowerPressedColor;
            this.SplitBoxBackgroundColor = splitBoxBackgroundColor;
            this.SplitBoxBorderColor = splitBoxBorderColor;
            this.SplitBarBackgroundColor = splitBarBackgroundColor;
            this.SplitBarDarkColor = splitBarDarkColor;
            this.SplitBarLightColor = splitBarLightColor;
            this.ForeColor = foreColor;
            this.GrayAreaColor = grayAreaColor;
            this.RangeGroupBackgroundColor = rangeGroupBackgroundColor;
            this.RangeGroupLineColor = rangeGroupLineColor;
            this.RangeGroupButtonBorderColor = rangeGroupButtonBorderColor;
            this.ArrowColorEnabled = arrowColorEnabled;
            this.ArrowColorDisabled = arrowColorDisabled;
            // Style enums and plain colors are stored exactly as given. None of these setters
            // writes another property's field, so reordering the assignments does not change the
            // result.
            this.TabShape = tabShape;
            this.TabStripButtonStyle = tabStripButtonStyle;
            this.TabStripButtonFlatStyle = tabStripButtonFlatStyle;
            this.TabStripButtonBorderColor = tabStripButtonBorderColor;
        }

        /// <summary>
        /// Creates a new renderer with the specified colors and styles, optionally using solid colors
        /// instead of gradients.
        /// </summary>
        internal EnhancedInterfaceRenderer(Color arrowColorEnabled, Color arrowColorDisabled, Color foreColor, Color grayAreaColor, Color rangeGroupBackgroundColor, Color rangeGroupButtonBorderColor, Color rangeGroupLineColor, Color scrollBoxBackgroundColor, Color sheetTabBorderColor, Color sheetTabLowerActiveColor, Color sheetTabLowerNormalColor, Color sheetTabUpperActiveColor, Color sheetTabUpperNormalColor, Color splitBarBackgroundColor, Color splitBarDarkColor, Color splitBarLightColor, Color splitBoxBackgroundColor, Color splitBoxBorderColor, SheetTabShape tabShape, Color tabStripBackgroundColor, FlatStyle tabStripButtonFlatStyle, Color tabStripButtonLowerActiveColor, Color tabStripButtonLowerNormalColor, Color tabStripButtonLowerPressedColor, ButtonStyles tabStripButtonStyle, Color tabStripButtonUpperActiveColor, Color tabStripButtonUpperNormalColor, Color tabStripButtonUpperPressedColor, Color tabStripButtonBorderColor, bool solidColors)
            : this(arrowColorEnabled, arrowColorDisabled, foreColor, grayAreaColor, rangeGroupBackgroundColor, rangeGroupButtonBorderColor, rangeGroupLineColor, scrollBoxBackgroundColor, sheetTabBorderColor, sheetTabLowerActiveColor, sheetTabLowerNormalColor, sheetTabUpperActiveColor, sheetTabUpperNormalColor, splitBarBackgroundColor, splitBarDarkColor, splitBarLightColor, splitBoxBackgroundColor, splitBoxBorderColor, tabShape, tabStripBackgroundColor, tabStripButtonFlatStyle, tabStripButtonLowerActiveColor, tabStripButtonLowerNormalColor, tabStripButtonLowerPressedColor, tabStripButtonStyle, tabStripButtonUpperActiveColor, tabStripButtonUpperNormalColor, tabStripButtonUpperPressedColor, tabStripButtonBorderColor)
        {
            // Runs after the chained constructor has derived every pair. Copying each end color
            // over its start turns every gradient into a uniform fill; for example, a pair running
            // from ControlPaint.Light(B) to B becomes B to B. Setting one of the base-color
            // properties later re-derives that pair and brings its gradient back.
            if (solidColors)
            {
                this.scrollBoxStartColor = this.scrollBoxEndColor;
                this.tabStripBackgroundStartColor = this.tabStripBackgroundEndColor;
                this.sheetTabUpperNormalStartColor = this.sheetTabUpperNormalEndColor;
                this.sheetTabLowerNormalStartColor = this.sheetTabLowerNormalEndColor;
                this.sheetTabUpperActiveStartColor = this.sheetTabUpperActiveEndColor;
                this.sheetTabLowerActiveStartColor = this.sheetTabLowerActiveEndColor;
                this.tabStripButtonUpperNormalStartColor = this.tabStripButtonUpperNormalEndColor;
                this.tabStripButtonLowerNormalStartColor = this.tabStripButtonLowerNormalEndColor;
                this.tabStripButtonUpperHoverStartColor = this.tabStripButtonUpperHoverEndColor;
                this.tabStripButtonLowerHoverStartColor = this.tabStripButtonLowerHoverEndColor;
                this.tabStripButtonUpperPressedStartColor = this.tabStripButtonUpperPressedEndColor;
                this.tabStripButtonLowerPressedStartColor = this.tabStripButtonLowerPressedEndColor;
            }
        }
#endregion

        #region Properties
        
        /// <summary>
        /// Gets or sets the scroll box background color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the scroll box background.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.ScrollBoxBackgroundColor")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color ScrollBoxBackgroundColor
        {
            get { return this.scrollBoxBackgroundColor; }
            // Rewrites the pair that PaintScrollBox uses. A non-empty color B gives a gradient
            // from ControlPaint.Light(B) at the top into B, with B filling the rest of the box.
            // Color.Empty restores the built-in pair instead of painting with an empty color.
            set
            {
                this.scrollBoxBackgroundColor = value;
                if (this.scrollBoxBackgroundColor != Color.Empty)
                {
                    this.scrollBoxStartColor = ControlPaint.Light(this.scrollBoxBackgroundColor);
                    this.scrollBoxEndColor = this.scrollBoxBackgroundColor;
                }
                else
                {
                    // Color.Empty means "use the built-in colors". The getter then still reports
                    // Empty while the scroll box is painted with these values.
                    this.scrollBoxStartColor = Color.FromArgb(127, 161, 209);
                    this.scrollBoxEndColor = Color.FromArgb(161, 186, 221);

                }
            }
        }
        /// <summary>
        /// Gets or sets the tab strip background color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the tab strip background.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabStripBackgroundColor")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color TabStripBackgroundColor
        {
            get { return this.tabStripBackgroundColor; }
            // Feeds PaintTabStripBackground in the same way. ControlPaint.Light(value) fades into
            // value over the top two fifths of the strip, and value fills the rest. Empty restores
            // a built-in pair equal to the scroll box defaults.
            set
            {
                this.tabStripBackgroundColor = value;
                if (this.tabStripBackgroundColor != Color.Empty)
                {
                    this.tabStripBackgroundStartColor = ControlPaint.Light(this.tabStripBackgroundColor);
                    this.tabStripBackgroundEndColor = this.tabStripBackgroundColor;
                }
                else
                {
                    this.tabStripBackgroundStartColor = Color.FromArgb(127, 161, 209);
                    this.tabStripBackgroundEndColor = Color.FromArgb(161, 186, 221);
                }
            }
        }
        /// <summary>
        /// Gets or sets the sheet tab upper normal color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the upper half of the normal sheet tabs.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.SheetTabUpperNormalColor")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color SheetTabUpperNormalColor
        {
            get { return this.sheetTabUpperNormalColor; }
            // Drives the upper half of idle sheet tabs in both PaintSheetTab and
            // PaintSpecialSheetTab. Disabled tabs paint this same pair passed through
            // ControlPaint.Light once more, so a disabled tab is lighter still than an idle one.
            set
            {
                this.sheetTabUpperNormalColor = value;
                if (this.sheetTabUpperNormalColor != Color.Empty)
                {
                    this.sheetTabUpperNormalStartColor = ControlPaint.Light(this.sheetTabUpperNormalColor);
                    this.sheetTabUpperNormalEndColor = this.sheetTabUpperNormalColor;
                }
                else
                {
                    this.sheetTabUpperNormalStartColor = Color.FromArgb(216, 230, 249);
                    this.sheetTabUpperNormalEndColor = Color.FromArgb(213, 229, 249);
                }
            }
        }
        /// <summary>
        /// Gets or sets the sheet tab lower normal color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the lower half of the normal sheet tabs.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.SheetTabLowerNormalColor")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color SheetTabLowerNormalColor
        {
            get { return this.sheetTabLowerNormalColor; }
            // Same derivation, for the lower half of idle tabs. The painters build and fill a
            // lower half only when the tab is taller than one pixel.
            set
            {
                this.sheetTabLowerNormalColor = value;
                if (this.sheetTabLowerNormalColor != Color.Empty)
                {
                    this.sheetTabLowerNormalStartColor = ControlPaint.Light(this.sheetTabLowerNormalColor);
                    this.sheetTabLowerNormalEndColor = this.sheetTabLowerNormalColor;
                }
                else
                {
                    this.sheetTabLowerNormalStartColor = Color.FromArgb(179, 208, 245);
                    this.sheetTabLowerNormalEndColor = Color.FromArgb(243, 247, 253);
                }
            }
        }
        /// <summary>
        /// Gets or sets the sheet tab upper active color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the upper half of the active sheet tabs.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.SheetTabUpperActiveColor")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color SheetTabUpperActiveColor
        {
            get { return this.sheetTabUpperActiveColor; }
            // Used for enabled tabs that are hovered or focused; the special tab reacts to hover
            // only. For Top placement, the painters draw this pair end-to-start in the lower half
            // instead of start-to-end in the upper half.
            set
            {
                this.sheetTabUpperActiveColor = value;
                if (this.sheetTabUpperActiveColor != Color.Empty)
                {
                    this.sheetTabUpperActiveStartColor = ControlPaint.Light(this.sheetTabUpperActiveColor);
                    this.sheetTabUpperActiveEndColor = this.sheetTabUpperActiveColor;
                }
                else
                {
                    this.sheetTabUpperActiveStartColor = Color.White;
                    this.sheetTabUpperActiveEndColor = Color.White;
                }
            }
        }
        /// <summary>
        /// Gets or sets the sheet tab lower active color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the lower half of the active sheet tabs.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.SheetTabLowerActiveColor")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color SheetTabLowerActiveColor
        {
            get { return this.sheetTabLowerActiveColor; }
            // Unlike the other setters, this one fixes the start color at White rather than
            // ControlPaint.Light of the value. The lower active gradient therefore fades from
            // White to the chosen color, and Empty restores White with the built-in end.
            set
            {
                this.sheetTabLowerActiveColor = value;
                if (this.sheetTabLowerActiveColor != Color.Empty)
                {
                    this.sheetTabLowerActiveStartColor = Color.White;
                    this.sheetTabLowerActiveEndColor = this.sheetTabLowerActiveColor;
                }
                else
                {
                    this.sheetTabLowerActiveStartColor = Color.White;
                    this.sheetTabLowerActiveEndColor = Color.FromArgb(183, 210, 244);
                }
            }
        }
        /// <summary>
        /// Gets or sets the sheet tab border color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the sheet tab border.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.SheetTabBorderColor")]
        [DefaultValue(typeof(Color), "146, 165, 199")]
        public Color SheetTabBorderColor
        {
            get { return this.sheetTabBorderColor; }
            // Both sheet-tab painters build a new one-pixel pen from this on every call, so a
            // change shows on the next paint.
            set { this.sheetTabBorderColor = value; }
        }
        /// <summary>
        /// Gets or sets the tab strip button upper normal color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the upper half of the normal tab strip buttons.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabStripButtonUpperNormalColor")]
        [DefaultValue(typeof(Color), "213, 229, 249")]
        public Color TabStripButtonUpperNormalColor
        {
            get { return this.tabStripButtonUpperNormalColor; }
            // Sets the base gradient for the upper half of Enhanced-style buttons, and disabled
            // buttons lighten both ends again. The Flat styles never read this value.
            set
            {
                this.tabStripButtonUpperNormalColor = value;
                if (this.tabStripButtonUpperNormalColor != Color.Empty)
                {
                    this.tabStripButtonUpperNormalStartColor = ControlPaint.Light(this.tabStripButtonUpperNormalColor);
                    this.tabStripButtonUpperNormalEndColor = this.tabStripButtonUpperNormalColor;
                }
                else
                {
                    this.tabStripButtonUpperNormalStartColor = Color.FromArgb(216, 230, 249);
                    this.tabStripButtonUpperNormalEndColor = Color.FromArgb(213, 229, 249);
                }
            }
        }
        /// <summary>
        /// Gets or sets the tab strip button lower normal color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the lower half of the normal tab strip buttons.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabStripButtonLowerNormalColor")]
        [DefaultValue(typeof(Color), "217, 231, 249")]
        public Color TabStripButtonLowerNormalColor
        {
            get { return this.tabStripButtonLowerNormalColor; }
            // Besides setting the Enhanced lower-half gradient, the stored base value is the solid
            // fill of Flat, Popup and non-visual-style buttons in their normal state.
            set
            {
                this.tabStripButtonLowerNormalColor = value;
                if (this.tabStripButtonLowerNormalColor != Color.Empty)
                {
                    this.tabStripButtonLowerNormalStartColor = ControlPaint.Light(this.tabStripButtonLowerNormalColor);
                    this.tabStripButtonLowerNormalEndColor = this.tabStripButtonLowerNormalColor;
                }
                else
                {
                    this.tabStripButtonLowerNormalStartColor = Color.FromArgb(184, 211, 245);
                    this.tabStripButtonLowerNormalEndColor = Color.FromArgb(209, 226, 248);
                }
            }
        }
        /// <summary>
        /// Gets or sets the tab strip button upper active color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the upper half of the active tab strip buttons.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabStripButtonUpperActiveColor")]
        [DefaultValue(typeof(Color), "216, 228, 244")]
        public Color TabStripButtonUpperActiveColor
        {
            get { return this.tabStripButtonUpperActiveColor; }
            // Although named Active, this writes the Hover pair, which PaintButton paints over the
            // normal gradient when the mouse is over an enabled Enhanced button.
            set
            {
                this.tabStripButtonUpperActiveColor = value;
                if (this.tabStripButtonUpperActiveColor != Color.Empty)
                {
                    this.tabStripButtonUpperHoverStartColor = ControlPaint.Light(this.tabStripButtonUpperActiveColor);
                    this.tabStripButtonUpperHoverEndColor = this.tabStripButtonUpperActiveColor;
                }
                else
                {
                    this.tabStripButtonUpperHoverStartColor = Color.FromArgb(234, 241, 249);
                    this.tabStripButtonUpperHoverEndColor = Color.FromArgb(216, 228, 244);
                }
            }
        }
        /// <summary>
        /// Gets or sets the tab strip button border color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the tab strip button border.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabStripButtonBorderColor")]
        [DefaultValue(typeof(Color), "146, 161, 189")]
        public Color TabStripButtonBorderColor
        {
            get { return this.tabStripButtonBorderColor; }
            // Plain storage. Popup and Standard sunken states also use ControlPaint.Dark of this
            // color for their outer outline.
            set { this.tabStripButtonBorderColor = value; }
        }
        /// <summary>
        /// Gets or sets the tab strip button lower active color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the lower half of the active tab strip buttons.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabStripButtonLowerActiveColor")]
        [DefaultValue(typeof(Color), "232, 239, 249")]
        public Color TabStripButtonLowerActiveColor
        {
            get { return this.tabStripButtonLowerActiveColor; }
            // Writes the lower Hover pair for Enhanced buttons. The stored base is also the solid
            // fill of a FlatStyle.Flat button that is under the mouse and not pressed.
            set
            {
                this.tabStripButtonLowerActiveColor = value;
                if (this.tabStripButtonLowerActiveColor != Color.Empty)
                {
                    this.tabStripButtonLowerHoverStartColor = ControlPaint.Light(this.tabStripButtonLowerActiveColor);
                    this.tabStripButtonLowerHoverEndColor = this.tabStripButtonLowerActiveColor;
                }
                else
                {
                    this.tabStripButtonLowerHoverStartColor = Color.FromArgb(219, 230, 245);
                    this.tabStripButtonLowerHoverEndColor = Color.FromArgb(232, 239, 249);
                }
            }
        }
        /// <summary>
        /// Gets or sets the tab strip button upper pressed color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the upper half of the pressed tab strip buttons.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabStripButtonUpperPressedColor")]
        [DefaultValue(typeof(Color), "195, 214, 242")]
        public Color TabStripButtonUpperPressedColor
        {
            get { return this.tabStripButtonUpperPressedColor; }
            // The Pressed pair is assigned in PaintButton after the Hover pair, so when an enabled
            // button is both hovered and pressed, the pressed colors win.
            set
            {
                this.tabStripButtonUpperPressedColor = value;
                if (this.tabStripButtonUpperPressedColor != Color.Empty)
                {
                    this.tabStripButtonUpperPressedStartColor = ControlPaint.Light(this.tabStripButtonUpperPressedColor);
                    this.tabStripButtonUpperPressedEndColor = this.tabStripButtonUpperPressedColor;
                }
                else
                {
                    this.tabStripButtonUpperPressedStartColor = Color.FromArgb(199, 217, 243);
                    this.tabStripButtonUpperPressedEndColor = Color.FromArgb(195, 214, 242);
                }
            }
        }
        /// <summary>
        /// Gets or sets the tab strip button lower pressed color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the lower half of the pressed tab strip buttons.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabStripButtonLowerPressedColor")]
        [DefaultValue(typeof(Color), "190, 212, 241")]
        public Color TabStripButtonLowerPressedColor
        {
            get { return this.tabStripButtonLowerPressedColor; }
            // The stored base is also the solid fill of a FlatStyle.Flat button that is hovered
            // and pressed. A button that is pressed without the mouse over it keeps the normal
            // fill.
            set
            {
                this.tabStripButtonLowerPressedColor = value;
                if (this.tabStripButtonLowerPressedColor != Color.Empty)
                {
                    this.tabStripButtonLowerPressedStartColor = ControlPaint.Light(this.tabStripButtonLowerPressedColor);
                    this.tabStripButtonLowerPressedEndColor = this.tabStripButtonLowerPressedColor;
                }
                else
                {
                    this.tabStripButtonLowerPressedStartColor = Color.FromArgb(146, 182, 232);
                    this.tabStripButtonLowerPressedEndColor = Color.FromArgb(190, 212, 241);
                }
            }
        }
        /// <summary>
        /// Gets or sets the split box background color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the split box background.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.SplitBoxBackgroundColor")]
        [DefaultValue(typeof(Color), "215, 230, 247")]
        public Color SplitBoxBackgroundColor
        {
            get { return this.splitBoxBackgroundColor; }
            // PaintSplitBox fills the box interior with this color. Its edge pens come from
            // SplitBoxBorderColor instead.
            set { this.splitBoxBackgroundColor = value; }
        }
        /// <summary>
        /// Gets or sets the split box border color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the split box border.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.SplitBoxBorderColor")]
        [DefaultValue(typeof(Color), "104, 140, 175")]
        public Color SplitBoxBorderColor
        {
            get { return this.splitBoxBorderColor; }
            // PaintSplitBox uses this unblended for the box border and the grip groove. It also
            // derives the two outer edge pens from it by blending with white at amounts 130 and
            // 240 through ColorHelper.BlendWithWhite.
            set { this.splitBoxBorderColor = value; }
        }
        /// <summary>
        /// Gets or sets the split bar background color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the split bar background.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.SplitBarBackgroundColor")]
        [DefaultValue(typeof(Color), "215, 230, 247")]
        public Color SplitBarBackgroundColor
        {
            get { return this.splitBarBackgroundColor; }
            // Shared by PaintSplitBar and PaintSplitBarCrossover. Both use it for the fill, and
            // the crossover also uses it to paint over the middle of its edge lines.
            set { this.splitBarBackgroundColor = value; }
        }
        /// <summary>
        /// Gets or sets the split bar dark color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the dark borders of the split bar.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.SplitBarDarkColor")]
        [DefaultValue(typeof(Color), "104, 140, 175")]
        public Color SplitBarDarkColor
        {
            get { return this.splitBarDarkColor; }
            // Drawn on the trailing edge of a split bar: the bottom row when horizontal, the right
            // column when vertical. In the crossover it keeps only the last pixel of the bottom
            // row.
            set { this.splitBarDarkColor = value; }
        }
        /// <summary>
        /// Gets or sets the split bar light color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the light borders of the split bar.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.SplitBarLightColor")]
        [DefaultValue(typeof(Color), "White")]
        public Color SplitBarLightColor
        {
            get { return this.splitBarLightColor; }
            // Drawn on the leading edge of a split bar: the top row when horizontal, the left
            // column when vertical.
            set { this.splitBarLightColor = value; }
        }

        /// <summary>
        /// Gets or sets the fore color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the fore color.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.ForeColor")]
        [DefaultValue(typeof(Color), "Black")]
        public Color ForeColor
        {
            get { return this.foreColor; }
            // Color.Empty is allowed here. Painters then use the shared Brushes.Black and do not
            // dispose it; otherwise they create their own SolidBrush and dispose it.
            set { this.foreColor = value; }
        }
        /// <summary>
        /// Gets or sets the gray area color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the gray (or background) area.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.GrayAreaColor")]
        [DefaultValue(typeof(Color), "LightBlue")]
        public Color GrayAreaColor
        {
            get { return this.grayAreaColor; }
            // PaintGrayArea fills its whole rectangle with this color.
            set { this.grayAreaColor = value; }
        }
        /// <summary>
        /// Gets or sets the range group background color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the range group background.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.RangeGroupBackgroundColor")]
        [DefaultValue(typeof(Color), "215, 230, 247")]
        public Color RangeGroupBackgroundColor
        {
            get { return rangeGroupBackgroundColor; }
            // PaintRangeGroupArea fills its whole rectangle with this color.
            set { rangeGroupBackgroundColor = value; }
        }
        /// <summary>
        /// Gets or sets the range group line color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the group lines.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.RangeGroupLineColor")]
        [DefaultValue(typeof(Color), "Black")]
        public Color RangeGroupLineColor
        {
            get { return rangeGroupLineColor; }
            // Used with a two-pixel pen for group lines and for the minus and plus strokes on
            // group buttons. It is also the fill of the group end point.
            set { rangeGroupLineColor = value; }
        }
        /// <summary>
        /// Gets or sets the range group button border color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the border of the group button.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.RangeGroupButtonBorderColor")]
        [DefaultValue(typeof(Color), "127, 157, 185")]
        public Color RangeGroupButtonBorderColor
        {
            get { return rangeGroupButtonBorderColor; }
            // Used with a one-pixel pen to outline both the level boxes and the group buttons.
            set { rangeGroupButtonBorderColor = value; }
        }
        /// <summary>
        /// Gets or sets the range group button back color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the background of the group button.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.RangeGroupButtonBackColor")]
        [DefaultValue(typeof(Color), "0, 0, 0")]
        internal Color RangeGroupButtonBackColor
        {
            get { return rangeGroupButtonBackColor; }
            set { rangeGroupButtonBackColor = value; }
        }
        /// <summary>
        /// Gets or sets the arrow color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the arrows on the spin buttons when they are
        /// enabled.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.ArrowColorEnabled")]
        [DefaultValue(typeof(Color), "SlateBlue")]
        public Color ArrowColorEnabled
        {
            get { return this.arrowColorEnabled; }
            // The solid brush for the arrow triangles and for the Home/End bars on tab-strip
            // buttons.
            set { this.arrowColorEnabled = value; }
        }
        /// <summary>
        /// Gets or sets the disabled arrow color.
        /// </summary>
        /// <value>
        /// The <see cref="System.Drawing.Color"/> used for the shadow on the arrows of spin buttons when they
        /// are disabled.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.ArrowColorDisabled")]
        [DefaultValue(typeof(Color), "ControlDark")]
        public Color ArrowColorDisabled
        {
            get { return this.arrowColorDisabled; }
            // Disabled arrows draw this layer on top of the offset highlight layer, so this color
            // forms the arrow body.
            set { this.arrowColorDisabled = value; }
        }

        /// <summary>
        /// Gets or sets the shape of the tabs.
        /// </summary>
        /// <value>
        /// A <see cref="EnhancedInterfaceRenderer.SheetTabShape"/> value specifying the tab shape for
        /// the sheets.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabShape")]
        [DefaultValue(SheetTabShape.Trapezoid)]
        public SheetTabShape TabShape
        {
            get { return this.tabShape; }
            // Changing this changes the outline polygons and the label offsets together, because
            // PaintSheetTab, PaintSpecialSheetTab and MeasureTabText all branch on it.
            set { this.tabShape = value; }
        }
        /// <summary>
        /// Gets or sets the button style for the spin buttons.
        /// </summary>
        /// <value>
        /// A <see cref="EnhancedInterfaceRenderer.ButtonStyles"/> value indicating the button style used for
        /// spin buttons and the spin button in the tab strip.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabStripButtonStyle")]
        [DefaultValue(ButtonStyles.Enhanced)]
        public ButtonStyles TabStripButtonStyle
        {
            get { return this.tabStripButtonStyle; }
            // Enhanced paints layered gradients and the top and bottom border lines. Flat defers
            // to TabStripButtonFlatStyle for the exact look.
            set { this.tabStripButtonStyle = value; }
        }
        /// <summary>
        /// Gets or sets the flat style for the button.
        /// </summary>
        /// <value>
        /// A <see cref="System.Windows.Forms.FlatStyle"/> value indicating the flat style of spin buttons
        /// and the spin button in the tab strip.
        /// </value>
        [FpDescription("EnhancedInterfaceRenderer.TabStripButtonFlatStyle")]
        [DefaultValue(FlatStyle.Standard)]
        public FlatStyle TabStripButtonFlatStyle
        {
            get { return this.tabStripButtonFlatStyle; }
            // Consulted only when TabStripButtonStyle is Flat. System draws an OS push button when
            // visual styles are supported and enabled by the user; otherwise it falls through to
            // the Standard drawing.
            set { this.tabStripButtonFlatStyle = value; }
            }

        #endregion

        #region PaintLightWeightTabStrip

        /// <summary>
        /// Paints the scroll box.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        public void PaintScrollBox(Graphics g, int x, int y, int width, int height)
        {
            // Non-positive sizes return before any brush is created, so nothing is painted.
            if (width <= 0 || height <= 0)
            {
                return;
            }
            // Uses float math. With height 20, the gradient covers 2 * 20 / 5 = 8 pixels from the
            // top, fading start to end, and the solid end color fills the remaining 12. With
            // height 1, the split is 0.4 and 0.6 pixels.
            LinearGradientBrush gradientBrush = new LinearGradientBrush(new PointF(x, y), new PointF(x, y + 2f * height / 5f), scrollBoxStartColor, scrollBoxEndColor);
            g.FillRectangle(gradientBrush, x, y, width, 2f * height / 5f);
            SolidBrush solidBrush = new SolidBrush(scrollBoxEndColor);
            g.FillRectangle(solidBrush, x, y + 2f * height / 5f, width, height - 2f * height / 5f);
            // Both brushes are disposed only after both fills, because each one owns a GDI+
            // handle.
            gradientBrush.Dispose();
            solidBrush.Dispose();
        }

        /// <summary>
        /// Paints the tab strip background.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        /// <param name="placement">A <see cref="FarPoint.Win.Spread.TabStripPlacement"/> value
        /// specifying the placement of the tab strip.</param>
        public void PaintTabStripBackground(Graphics g, int x, int y, int width, int height, TabStripPlacement placement)
        {
            // Non-positive sizes leave the area unpainted.
            if (width <= 0 || height <= 0)
            {
                return;
            }
            // Integer split. Height 20 gives 8 gradient rows. Height 2 gives 4 / 5 = 0, so the
            // next line returns and the brush is never built with two equal points, leaving a
            // strip 1 or 2 high unpainted.
            int gradientHeight = (2 * height) / 5;
            if (gradientHeight == 0) return;
            LinearGradientBrush gradientBrush = new LinearGradientBrush(new Point(x, y), new Point(x, y + gradientHeight), tabStripBackgroundStartColor, tabStripBackgroundEndColor);
            g.FillRectangle(gradientBrush, x, y, width, gradientHeight);
            using (SolidBrush solidBrush = new SolidBrush(tabStripBackgroundEndColor))
            {
                // The solid part is one row taller than the remaining height, so it reaches y +
                // height. With height 20, it covers rows 8 through 20 relative to y.
                g.FillRectangle(solidBrush, x, y + gradientHeight, width, height - gradientHeight + 1);
            }
            gradientBrush.Dispose();
        }

        /// <summary>
        /// Paints the sheet tab.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="sheet">The associated sheet index.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        /// <param name="mouseOver">A value indicating whether the mouse is over the tab.</param>
        /// <param name="focused">A value indicating whether the tab is focused.</param>
        /// <param name="placement">A <see cref="FarPoint.Win.Spread.TabStripPlacement"/> value specifying
        /// the position of the tab strip.</param>
        /// <param name="isLeftToRight">true if the spreadsheet is read from left-to-right</param>
        /// <param name="enabled">true if the tab strip is enabled.</param>
        /// <param name="font">The font for the sheet tab.</param>
        /// <param name="activeFont">The font for the active sheet tab.</param>
        public void PaintSheetTab(Graphics g, int sheet, string text, int x, int y, int width, int height, bool mouseOver, bool focused, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont)
        {
            // Non-positive sizes return before any pen, brush or path is created.
            if (width <= 0 || height <= 0)
            {
                return;
            }
            // Splits the tab into halves. Height 21 gives 10 and 10, and the lower fill is later
            // drawn 11 rows tall so the odd row is covered. Height 1 gives an upper half of 1 and
            // no lower half, so no lower brush is made.
            int upperHeight = (height > 1) ? height / 2 : 1;
            int lowerHeight = (height > 1) ? height / 2 : 0;
            LinearGradientBrush upperBrush = null;
            LinearGradientBrush lowerBrush = null;
            // Created before the shape branches and disposed after drawing. Its one-pixel width
            // lets it sit exactly on the outline polygon's edge.
            Pen borderPen = new Pen(sheetTabBorderColor, 1f);
            // Picks the colors by state. An enabled tab that is hovered or focused gets the active
            // pairs, a disabled tab gets the normal pairs lightened again, and any other tab gets
            // the normal pairs. Disabled wins over hover and focus, because this first test
            // requires enabled.
            if ((mouseOver || focused) && enabled)
            {
                // hover
                if (placement == TabStripPlacement.Top)
                {
                    // For Top placement, the upper half uses the lower active pair run
                    // end-to-start and the lower half uses the upper pair reversed. This mirrors
                    // the bottom-placement color sequence top to bottom.
                    upperBrush = new LinearGradientBrush(new Rectangle(x, y, width, upperHeight), sheetTabLowerActiveEndColor, sheetTabLowerActiveStartColor, LinearGradientMode.Vertical);
                    if (lowerHeight > 0)
                    {
                        lowerBrush = new LinearGradientBrush(new Rectangle(x, y, width, lowerHeight), sheetTabUpperActiveEndColor, sheetTabUpperActiveStartColor, LinearGradientMode.Vertical);
                    }
                }
                else
                {
                    upperBrush = new LinearGradientBrush(new Rectangle(x, y, width, upperHeight), sheetTabUpperActiveStartColor, sheetTabUpperActiveEndColor, LinearGradientMode.Vertical);
                    if (lowerHeight > 0)
                    {
                        lowerBrush = new LinearGradientBrush(new Rectangle(x, y, width, lowerHeight), sheetTabLowerActiveStartColor, sheetTabLowerActiveEndColor, LinearGradientMode.Vertical);
                    }
                }
            }
            else
            {
                // Disabled tabs pass both ends of each normal pair through ControlPaint.Light
                // again, so they come out lighter than idle tabs.
                if (!enabled)
                {
                    // disabled
                    upperBrush = new LinearGradientBrush(new Rectangle(x, y, width, upperHeight), ControlPaint.Light(sheetTabUpperNormalStartColor), ControlPaint.Light(sheetTabUpperNormalEndColor), LinearGradientMode.Vertical);
                    if (lowerHeight > 0)
                    {
                        lowerBrush = new LinearGradientBrush(new Rectangle(x, y, width, lowerHeight), ControlPaint.Light(sheetTabLowerNormalStartColor), ControlPaint.Light(sheetTabLowerNormalEndColor), LinearGradientMode.Vertical);
                    }
                }
                else
                {
                    // normal
                    upperBrush = new LinearGradientBrush(new Rectangle(x, y, width, upperHeight), sheetTabUpperNormalStartColor, sheetTabUpperNormalEndColor, LinearGradientMode.Vertical);
                    if (lowerHeight > 0)
                    {
                        lowerBrush = new LinearGradientBrush(new Rectangle(x, y, width, lowerHeight), sheetTabLowerNormalStartColor, sheetTabLowerNormalEndColor, LinearGradientMode.Vertical);
                    }
                }
            }
            // Null fonts fall back to 8-point regular and bold fonts created here for this call.
            if (font == null) font = new Font("MS Sans Serif", 8, FontStyle.Regular);
            if (activeFont == null) activeFont = new Font("MS Sans Serif", 8, FontStyle.Bold);
            // Brushes.Black is a shared system brush that must not be disposed. That is why the
            // final Dispose is guarded by the same foreColor.IsEmpty test.
            Brush brush = (foreColor.IsEmpty) ? Brushes.Black : new SolidBrush(foreColor);
            RectangleF textBounds = new RectangleF();
            // NoWrap keeps the label on one line, EllipsisCharacter trims it with an ellipsis when
            // it is wider than the label rectangle, and both alignments center it.
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;
            Point[] outlinePoints = null;
            Point[] clipPoints = null;
            Point[] highlightPoints = null;
            // Builds three paths. outlinePath bounds the fill and is stroked as the border.
            // clipPath is a slightly larger polygon used as the clip while stroking, so border
            // pixels on the outline's edge are kept. highlightPath is inset by about one pixel and
            // stroked in white.
            GraphicsPath clipPath = new GraphicsPath();
            GraphicsPath highlightPath = new GraphicsPath();
            GraphicsPath outlinePath = new GraphicsPath();
            if (tabShape == SheetTabShape.Trapezoid)
            {
                // The slanted side's horizontal run equals the tab height. For a tab 80 wide and
                // 20 high at the bottom, left to right, the top edge spans x to x+79 and the
                // bottom edge ends at x+60 on the right. The bottom-left corner has a small cut
                // from (x+3, y+19) to (x, y+16).
                int slant = height;
                if (placement == TabStripPlacement.WithHorizontalScrollBar || placement == TabStripPlacement.Bottom)
                {
                    if (isLeftToRight)
                    {
                        // Bottom placement, left to right: a square top edge against the strip, a
                        // slanted right side and a small cut at the bottom-left corner.
                        outlinePoints = new Point[]{
												new Point(x, y),
												new Point(x + width - 1, y),
												new Point(x + width - slant, y + height - 1),
												new Point(x + 3, y + height - 1),
												new Point(x, y + height - 4)
											  };
                        clipPoints = new Point[]{
												new Point(x, y),
												new Point(x + width, y),
												new Point(x + width - slant + 1, y + height - 1),
												new Point(x + 3, y + height - 1),
												new Point(x, y + height - 4)
											  };
                        highlightPoints = new Point[]{
												new Point(x + 1, y + 1),
												new Point(x + width - 3, y + 1),
												new Point(x + width - slant, y + height - 2),
												new Point(x + 3, y + height - 2),
												new Point(x + 1, y + height - 4)
											  };
                    }
                    else
                    {
                        // Right to left mirrors it. The slant is on the left, from x+slant-1 on
                        // the bottom edge up to x at the top, and the small cut moves to the
                        // bottom-right corner.
                        outlinePoints = new Point[]{
												new Point(x, y),
												new Point(x + width - 1, y),
												new Point(x + width - 1, y + height - 4),
												new Point(x + width - 4, y + height - 1),
												new Point(x + slant - 1, y + height - 1)
											  };
                        clipPoints = new Point[]{
												new Point(x - 1, y - 1),
												new Point(x + width, y),
												new Point(x + width, y + height - 4),
												new Point(x + width - 3, y + height - 1),
												new Point(x + slant - 2, y + height - 1)
											  };
                        highlightPoints = new Point[]{
												new Point(x + 2, y + 1),
												new Point(x + width - 2, y + 1),
												new Point(x + width - 2, y + height - 4),
												new Point(x + width - 4, y + height - 2),
												new Point(x + slant - 1, y + height - 2)
											  };
                    }
                }
                else if (placement == TabStripPlacement.Top)
                {
                    if (isLeftToRight)
                    {
                        // Top placement flips the shape vertically. The long edge is at the
                        // bottom, the slant climbs on the left from (x, bottom) to x+slant-1 on
                        // the top edge, and the small cut sits at the top-right corner.
                        outlinePoints = new Point[]{
												new Point(x,y + height - 1),
												new Point(x + slant - 1, y),
												new Point(x + width - 4, y),
												new Point(x + width - 1, y + 4),
												new Point(x + width - 1, y + height - 1)
											  };
                        clipPoints = new Point[]{
												new Point(x-1, y+height),
												new Point(x + slant - 1, y - 1),
												new Point(x + width - 4, y - 1),
												new Point(x + width - 1, y + 4),
												new Point(x + width, y + height)
											  };
                        highlightPoints = new Point[]{
												new Point(x + 2, y + height - 2),
												new Point(x + slant - 1, y + 1),
												new Point(x + width - 4, y + 1),
												new Point(x + width - 2, y + 4),
												new Point(x + width - 2, y + height - 2)
											  };
                    }
                    else
                    {
                        // Top placement, right to left: the small cut is at the top-left, and the
                        // slant runs down on the right from x+width-slant to the bottom-right
                        // corner.
                        outlinePoints = new Point[]{
												new Point(x, y + height - 1),
												new Point(x, y + 4),
												new Point(x + 4, y),
												new Point(x + width - slant, y),
												new Point(x + width - 1, y + height -1)
											  };
                        clipPoints = new Point[]{
												new Point(x - 1, y + height),
												new Point(x - 1, y + 4),
												new Point(x + 5, y - 1),
												new Point(x + width - slant - 1, y - 1),
												new Point(x + width + 1, y + height)
											  };
                        highlightPoints = new Point[]{
												new Point(x + 1, y + height - 2),
												new Point(x + 1, y + 4),
												new Point(x + 4, y + 1),
												new Point(x + width - slant, y + 1),
												new Point(x + width - 3, y + height - 2)
											  };
                    }
                }
                // AddPolygon closes each figure, so the last point joins back to the first without
                // being repeated.
                clipPath.AddPolygon(clipPoints);
                highlightPath.AddPolygon(highlightPoints);
                outlinePath.AddPolygon(outlinePoints);
            }
            else if (tabShape == SheetTabShape.Rectangle)
            {
                // Rectangle tabs are 8 pixels narrower than their slot. For right to left, tabX
                // moves right by 8, so the gap falls on the right for left to right and on the
                // left for right to left. A slot 80 wide gives a 72-pixel tab starting at x or at
                // x+8.
                int tabWidth = width - 8;
                int tabX = x;
                if (!isLeftToRight)
                {
                    tabX += 8;
                }
                outlinePoints = new Point[]{
										new Point(tabX, y),
										new Point(tabX + tabWidth - 1, y),
										new Point(tabX + tabWidth - 1, y + height - 1),
										new Point(tabX, y + height - 1)
									  };
                clipPoints = new Point[]{
										new Point(tabX, y),
										new Point(tabX + tabWidth, y),
										new Point(tabX + tabWidth, y + height),
										new Point(tabX, y + height)
									  };
                highlightPoints = new Point[]{
										new Point(tabX + 1, y + 1),
										new Point(tabX + tabWidth - 2, y + 1),
										new Point(tabX + tabWidth - 2, y + height - 2),
										new Point(tabX + 1, y + height - 2)
									  };
                clipPath.AddPolygon(clipPoints);
                highlightPath.AddPolygon(highlightPoints);
                outlinePath.AddPolygon(outlinePoints);
            }
            else if (tabShape == SheetTabShape.IsoscelesTrapezoid)
            {
                // Isosceles tabs inset both ends of the far edge by half the height. A tab 80 by
                // 20 at the bottom has its top edge from x to x+79 and its bottom edge from x+10
                // to x+69. Reading direction does not change the shape.
                int inset = height / 2;
                if (placement == TabStripPlacement.WithHorizontalScrollBar || placement == TabStripPlacement.Bottom)
                {
                    outlinePoints = new Point[]{
										new Point(x, y),
										new Point(x + width - 1, y),
										new Point(x + width - inset - 1, y + height - 1),
										new Point(x + inset, y + height - 1)
									  };
                    clipPoints = new Point[]{
										new Point(x - 1, y - 1),
										new Point(x + width + 1, y - 1),
										new Point(x + width - inset - 1, y + height),
										new Point(x + inset, y + height)
									  };
                    highlightPoints = new Point[]{
										new Point(x + 2, y + 1),
										new Point(x + width - 2, y + 1),
										new Point(x + width - inset - 2, y + height - 2),
										new Point(x + inset + 1, y + height - 2)
									  };
                }
                else if (placement == TabStripPlacement.Top)
                {
                    // Top placement puts the long edge at the bottom and the narrow edge along y.
                    outlinePoints = new Point[]{
										new Point(x, y + height - 1),
										new Point(x + width - 1, y + height - 1),
										new Point(x + width - inset - 1, y),
										new Point(x + inset, y)
									  };
                    clipPoints = new Point[]{
										new Point(x - 2, y + height),
										new Point(x + width + 1, y + height),
										new Point(x + width - inset + 1, y - 1),
										new Point(x + inset - 2, y - 1)
									  };
                    highlightPoints = new Point[]{
										new Point(x + 2, y + height - 2),
										new Point(x + width - 3, y + height - 2),
										new Point(x + width - inset - 2, y + 1),
										new Point(x + inset + 1, y + 1)
									  };
                }
                clipPath.AddPolygon(clipPoints);
                highlightPath.AddPolygon(highlightPoints);
                outlinePath.AddPolygon(outlinePoints);
            }
            else if (tabShape == SheetTabShape.RoundedRectangle)
            {
                // Uses the same 8-pixel narrowing and right-to-left shift as Rectangle. The far
                // corners are approximated by short segments that step in by 1, 3 and 6 pixels and
                // reach 6 or 7 rows in from the far edge.
                int tabWidth = width - 8;
                int tabX = x;
                if (!isLeftToRight)
                {
                    tabX += 8;
                }
                if (placement == TabStripPlacement.WithHorizontalScrollBar || placement == TabStripPlacement.Bottom)
                {
                    outlinePoints = new Point[]{
										new Point(tabX, y),
										new Point(tabX, y + height - 7),
										new Point(tabX + 1, y + height - 4),
										new Point(tabX + 3, y + height - 2),
										new Point(tabX + 6, y + height - 1),
										new Point(tabX + tabWidth - 7, y + height - 1),
										new Point(tabX + tabWidth - 4, y + height - 2),
										new Point(tabX + tabWidth - 2, y + height - 4),
										new Point(tabX + tabWidth - 1, y + height - 7),
										new Point(tabX + tabWidth - 1, y)
									  };
                    // The clip is a plain rectangle. Only the outline path needs the rounded
                    // corners, since the fill is clipped to the outline.
                    clipPoints = new Point[]{
										new Point(tabX, y),
										new Point(tabX + tabWidth, y),
										new Point(tabX + tabWidth, y + height),
										new Point(x, y + height)
									  };
                    highlightPoints = new Point[]{
										new Point(tabX + 1, y + 1),
										new Point(tabX + 1, y + height - 7),
										new Point(tabX + 2, y + height - 4),
										new Point(tabX + 6, y + height - 2),
										new Point(tabX + tabWidth - 7, y + height - 2),
										new Point(tabX + tabWidth - 3, y + height - 4),
										new Point(tabX + tabWidth - 2, y + height - 7),
										new Point(tabX + tabWidth - 2, y + 1)
									  };
                }
                else if (placement == TabStripPlacement.Top)
                {
                    outlinePoints = new Point[]{
										new Point(tabX, y + height - 1),
										new Point(tabX, y + 6),
										new Point(tabX + 1, y + 3),
										new Point(tabX + 3, y + 1),
										new Point(tabX + 6, y),
										new Point(tabX + tabWidth - 7, y),
										new Point(tabX + tabWidth - 4, y + 1),
										new Point(tabX + tabWidth - 2, y + 3),
										new Point(tabX + tabWidth - 1, y + 6),
										new Point(tabX + tabWidth - 1, y + height - 1)
									  };
                    clipPoints = new Point[]{
										new Point(tabX, y),
										new Point(tabX + tabWidth, y),
										new Point(tabX + tabWidth, y + height),
										new Point(x, y + height)
									  };
                    highlightPoints = new Point[]{
										new Point(tabX + 1, y + height - 2),
										new Point(tabX + 1, y + 6),
										new Point(tabX + 2, y + 3),
										new Point(tabX + 6, y + 1),
										new Point(tabX + tabWidth - 7, y + 1),
										new Point(tabX + tabWidth - 3, y + 3),
										new Point(tabX + tabWidth - 2, y + 6),
										new Point(tabX + tabWidth - 2, y + height - 2)
									  };
                }
                clipPath.AddPolygon(clipPoints);
                highlightPath.AddPolygon(highlightPoints);
                outlinePath.AddPolygon(outlinePoints);
            }

            // Saves the graphics state first. g.Clip returns a copy of the current clip, so that
            // copy can be put back after the clip has been narrowed to the outline.
            GraphicsState state = g.Save();
            Region oldClip = g.Clip;
            // Intersecting with outlinePath confines both gradient fills to the tab shape, so the
            // fill rectangles below can use the full slot size.
            g.SetClip(outlinePath, CombineMode.Intersect);
            g.FillRectangle(upperBrush, x, y, width, upperHeight);
            if (lowerHeight > 0)
            {
                // The lower fill starts at y + height/2 and is height - lowerHeight rows tall.
                // With height 21, it covers rows 10 through 20 and meets the upper half exactly.
                g.FillRectangle(lowerBrush, x, y + height / 2, width, height - lowerHeight);
            }
            // Returns to the caller's clip, then narrows it to clipPath. clipPath extends about a
            // pixel past the outline, so the stroked border is not cut off.
            g.SetClip(oldClip, CombineMode.Replace);
            g.SetClip(clipPath, CombineMode.Intersect);
            g.DrawPath(borderPen, outlinePath);
            // The white highlight inside the border uses the fixed Pens.White, so no color
            // property affects it.
            g.DrawPath(Pens.White, highlightPath);
            // For the focused tab in WithHorizontalScrollBar placement, the top border row between
            // the corners is overwritten with white.
            if (focused && placement == TabStripPlacement.WithHorizontalScrollBar)
            {
                g.DrawLine(Pens.White, new Point(x + 1, y), new Point(x + width - 2, y));
            }
            borderPen.Dispose();
            upperBrush.Dispose();
            if (lowerBrush != null)
            {
                lowerBrush.Dispose();
            }
            // Restores the clip and any other state saved above, so the label is drawn under the
            // caller's clip.
            g.Restore(state);
            // Shifts the label area off the slanted or offset parts of the shape. MeasureTabText
            // repeats exactly these steps, so the two must change together. For example, an
            // 80-wide Trapezoid at the bottom, left to right, keeps width 70, and after the
            // one-pixel ellipsis allowance and zero padding the label gets 69 pixels.
            if (tabShape == SheetTabShape.Trapezoid)
            {
                if (placement == TabStripPlacement.Bottom || placement == TabStripPlacement.WithHorizontalScrollBar)
                {
                    if (isLeftToRight)
                    {
                        width -= 10;
                    }
                    else
                    {
                        x += 8;
                    }
                }
                else if (placement == TabStripPlacement.Top)
                {
                    if (isLeftToRight)
                    {
                        x += 4;
                    }
                    else
                    {
                        width -= 10;
                    }
                }
            }
            else if (tabShape == SheetTabShape.Rectangle || tabShape == SheetTabShape.RoundedRectangle)
            {
                // Matches the 8-pixel narrowing and the right-to-left shift used when building the
                // Rectangle and RoundedRectangle outlines.
                width -= 8;
                if (!isLeftToRight)
                {
                    x += 8;
                }
            }

            // Disabled tabs draw their text in the system gray-text color. An enabled, focused tab
            // uses activeFont and every other tab uses font, so hover alone does not switch to the
            // active font.
            Brush textBrush = (enabled) ? brush : SystemBrushes.GrayText;
            Font textFont = (enabled && focused) ? activeFont : font;

            // TabPadding is an explicit interface implementation, so it can only be reached
            // through a cast to ITabStripLayout.
            Padding padding = ((ITabStripLayout)this).TabPadding;
            // subtract 1 from the width so the ellipsis shows up with enough room
            width--;
            // Padding shrinks the label rectangle from each side. Padding of 2 all around moves
            // the origin 2 right and 2 down and takes 4 from both width and height.
            x += padding.Left;
            y += padding.Top;
            width -= (padding.Left + padding.Right);
            height -= (padding.Top + padding.Bottom);
            textBounds = new RectangleF(x, y, width, height);
            // Large padding or a narrow tab can leave a non-positive rectangle, in which case no
            // text is drawn.
            if (textBounds.Width > 0 && textBounds.Height > 0)
            {
                g.DrawString(text, textFont, textBrush, textBounds, format);
            }
            format.Dispose();
            // Only the brush created for a non-empty foreColor is disposed; the shared black brush
            // is left alone.
            if (!foreColor.IsEmpty) brush.Dispose();
        }

        /// <summary>
        /// Returns the rectangle the sheet-tab label occupies, given the same arguments
        /// PaintSheetTab receives. It repeats the shape-based x and width adjustments and the
        /// one-pixel ellipsis allowance, then measures the text with the same centered, no-wrap,
        /// ellipsis format within that width and the full height. The measured size, TabPadding and
        /// the adjusted box go to SpreadView.GetCenteredTextBounds for the final bounds. Unlike
        /// PaintSheetTab, this method does not subtract padding before measuring.
        /// </summary>
        RectangleF ITabStripLayout.MeasureTabText(Graphics graphics, int sheetIndex, string text, int x, int y, int width, int height, bool mouseOver, bool focused, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont)
        {
            // Null fonts fall back to the same 8-point defaults PaintSheetTab uses, so a
            // measurement and a paint with null fonts agree.
            if (font == null) font = new Font("MS Sans Serif", 8, FontStyle.Regular);
            if (activeFont == null) activeFont = new Font("MS Sans Serif", 8, FontStyle.Bold);
            // Same format settings as PaintSheetTab, so the ellipsis trimming during measurement
            // matches what is drawn.
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;
            // Same per-shape, per-placement and per-direction offsets as the text step in
            // PaintSheetTab. Keep the two in step.
            if (tabShape == SheetTabShape.Trapezoid)
            {
                if (placement == TabStripPlacement.Bottom || placement == TabStripPlacement.WithHorizontalScrollBar)
                {
                    if (isLeftToRight)
                    {
                        width -= 10;
                    }
                    else
                    {
                        x += 8;
                    }
                }
                else if (placement == TabStripPlacement.Top)
                {
                    if (isLeftToRight)
                    {
                        x += 4;
                    }
                    else
                    {
                        width -= 10;
                    }
                }
            }
            else if (tabShape == SheetTabShape.Rectangle || tabShape == SheetTabShape.RoundedRectangle)
            {
                width -= 8;
                if (!isLeftToRight)
                {
                    x += 8;
                }
            }
            // Same font choice as PaintSheetTab, so the active font is measured for a focused,
            // enabled tab.
            Font textFont = (focused && enabled) ? activeFont : font;

            // subtract 1 from the width so the ellipsis shows up with enough room
            width--;

            // Measure string.
            SizeF textSize = graphics.MeasureString(text, textFont, new SizeF(width, height), format);

            // Read through the interface cast, like PaintSheetTab, because the property is
            // implemented explicitly.
            Padding padding = ((ITabStripLayout)this).TabPadding;

            format.Dispose();
            // The format is released before returning. The bounds depend only on the measured
            // size, the padding and the adjusted box.
            return SpreadView.GetCenteredTextBounds(textSize, padding, x, y, width, height);
        }

        /// <summary>
        /// Plain storage with no validation. Set it before painting or measuring, because both read
        /// it on every call.
        /// </summary>
        Padding ITabStripLayout.TabPadding
        {
            get { return this.tabPadding; }
            set { this.tabPadding = value; }
        }

        /// <summary>
        /// Paints the special sheet tab.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        /// <param name="mouseOver">A value indicating whether the mouse is over the button.</param>
        /// <param name="placement">A <see cref="FarPoint.Win.Spread.TabStripPlacement"/> value specifying
        /// the placement of the tab strip control.</param>
        /// <param name="isLeftToRight">true if the spreadsheet is read from left-to-right.</param>
        /// <param name="enabled">true if the button is enabled.</param>
        /// <param name="font">The normal font.</param>
        /// <param name="activeFont">The active font.</param>
        public void PaintSpecialSheetTab(Graphics g, int x, int y, int width, int height, bool mouseOver, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont)
        {
            // Forwards with a null image, which makes the full overload load the built-in new-tab
            // bitmap.
            PaintSpecialSheetTab(g, x, y, width, height, mouseOver, placement, isLeftToRight, enabled, font, activeFont, null);
        }
        /// <summary>
        /// Paints the special sheet tab.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        /// <param name="mouseOver">A value indicating whether the mouse is over the button.</param>
        /// <param name="placement">A <see cref="FarPoint.Win.Spread.TabStripPlacement"/> value specifying
        /// the placement of the tab strip control.</param>
        /// <param name="isLeftToRight">true if the spreadsheet is read from left-to-right.</param>
        /// <param name="enabled">true if the button is enabled.</param>
        /// <param name="font">The normal font.</param>
        /// <param name="activeFont">The active font.</param>
        /// <param name="newSheetImage">Can pass null. The image displayed for the new sheet.</param>
        public void PaintSpecialSheetTab(Graphics g, int x, int y, int width, int height, bool mouseOver, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont, Image newSheetImage)
        {
            // Non-positive sizes return before anything is drawn, including the new-sheet image.
            if (width <= 0 || height <= 0)
            {
                return;
            }
            // Same halving as PaintSheetTab: height 21 gives 10 and 10, and height 1 gives 1 and
            // 0.
            int upperHeight = (height > 1) ? height/2 : 1;
            int lowerHeight = (height > 1) ? height/2 : 0;
            LinearGradientBrush upperBrush = null;
            LinearGradientBrush lowerBrush = null;
            Pen borderPen = new Pen(sheetTabBorderColor, 1f);
            // Unlike PaintSheetTab, only mouseOver selects the active colors, since this tab has
            // no focused state.
            if (mouseOver && enabled)
            {
                // hover
                if (placement == TabStripPlacement.Top)
                {
                    // Top placement reverses both pairs and swaps the halves, as in PaintSheetTab.
                    upperBrush = new LinearGradientBrush(new Rectangle(x, y, width, upperHeight), sheetTabLowerActiveEndColor, sheetTabLowerActiveStartColor, LinearGradientMode.Vertical);
                    if (lowerHeight > 0)
                    {
                        lowerBrush = new LinearGradientBrush(new Rectangle(x, y, width, lowerHeight), sheetTabUpperActiveEndColor, sheetTabUpperActiveStartColor, LinearGradientMode.Vertical);
                    }
                }
                else
                {
                    upperBrush = new LinearGradientBrush(new Rectangle(x, y, width, upperHeight), sheetTabUpperActiveStartColor, sheetTabUpperActiveEndColor, LinearGradientMode.Vertical);
                    if (lowerHeight > 0)
                    {
                        lowerBrush = new LinearGradientBrush(new Rectangle(x, y, width, lowerHeight), sheetTabLowerActiveStartColor, sheetTabLowerActiveEndColor, LinearGradientMode.Vertical);
                    }
                }
            }
            else
            {
                // Disabled special tabs lighten the normal pairs once more, the same way ordinary
                // disabled tabs do.
                if (!enabled)
                {
                    // disabled
                    upperBrush = new LinearGradientBrush(new Rectangle(x, y, width, upperHeight), ControlPaint.Light(sheetTabUpperNormalStartColor), ControlPaint.Light(sheetTabUpperNormalEndColor), LinearGradientMode.Vertical);
                    if (lowerHeight > 0)
                    {
                        lowerBrush = new LinearGradientBrush(new Rectangle(x, y, width, lowerHeight), ControlPaint.Light(sheetTabLowerNormalStartColor), ControlPaint.Light(sheetTabLowerNormalEndColor), LinearGradientMode.Vertical);
                    }
                }
                else
                {
                    // normal
                    upperBrush = new LinearGradientBrush(new Rectangle(x, y, width, upperHeight), sheetTabUpperNormalStartColor, sheetTabUpperNormalEndColor, LinearGradientMode.Vertical);
                    if (lowerHeight > 0)
                    {
                        lowerBrush = new LinearGradientBrush(new Rectangle(x, y, width, lowerHeight), sheetTabLowerNormalStartColor, sheetTabLowerNormalEndColor, LinearGradientMode.Vertical);
                    }
                }
            }
            // These fallback fonts matter only if the fallback text path runs, since the image
            // path does not use them.
            if (font == null) font = new Font("MS Sans Serif", 8, FontStyle.Regular);
            if (activeFont == null) activeFont = new Font("MS Sans Serif", 8, FontStyle.Bold);
            // The brush is used only by the fallback text below.
            Brush brush = (foreColor.IsEmpty) ? Brushes.Black : new SolidBrush(foreColor);
            RectangleF textBounds;
            // Only horizontal centering is set. The fallback text is placed vertically by
            // offsetting its rectangle instead.
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Alignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;
            Point[] outlinePoints = null;
            Point[] clipPoints = null;
            Point[] highlightPoints = null;
            GraphicsPath clipPath = new GraphicsPath();
            GraphicsPath highlightPath = new GraphicsPath();
            GraphicsPath outlinePath = new GraphicsPath();
            // Shape geometry repeats PaintSheetTab point for point, so any change to a tab outline
            // must be mirrored here.
            if (tabShape == SheetTabShape.Trapezoid)
            {
                int slant = height;
                if (placement == TabStripPlacement.WithHorizontalScrollBar || placement == TabStripPlacement.Bottom)
                {
                    if (isLeftToRight)
                    {
                        outlinePoints = new Point[]{
												new Point(x, y),
												new Point(x + width - 1, y),
												new Point(x + width - slant, y + height - 1),
												new Point(x + 3, y + height - 1),
												new Point(x, y + height - 4)
										  };
                        clipPoints = new Point[]{
												new Point(x, y),
												new Point(x + width, y),
												new Point(x + width - slant + 1, y + height - 1),
												new Point(x + 3, y + height - 1),
												new Point(x, y + height - 4)
										  };
                        highlightPoints = new Point[]{
												new Point(x + 1, y + 1),
												new Point(x + width - 3, y + 1),
												new Point(x + width - slant, y + height - 2),
												new Point(x + 3, y + height - 2),
												new Point(x + 1, y + height - 4)
										  };
                    }
                    else
                    {
                        outlinePoints = new Point[]{
												new Point(x, y),
												new Point(x + width - 1, y),
												new Point(x + width - 1, y + height - 4),
												new Point(x + width - 4, y + height - 1),
												new Point(x + slant - 1, y + height - 1)
										  };
                        clipPoints = new Point[]{
												new Point(x - 1, y - 1),
												new Point(x + width, y),
												new Point(x + width, y + height - 4),
												new Point(x + width - 3, y + height - 1),
												new Point(x + slant - 2, y + height - 1)
											  };
                        highlightPoints = new Point[]{
												new Point(x + 2, y + 1),
												new Point(x + width - 2, y + 1),
												new Point(x + width - 2, y + height - 4),
												new Point(x + width - 4, y + height - 2),
												new Point(x + slant - 1, y + height - 2)
										  };
                    }
                }
                else if (placement == TabStripPlacement.Top)
                {
                    if (isLeftToRight)
                    {
                        outlinePoints = new Point[]{
												new Point(x, y + height - 1),
												new Point(x + slant - 1, y),
												new Point(x + width - 4, y),
												new Point(x + width - 1, y + 4),
												new Point(x + width - 1, y + height - 1)
										  };
                        clipPoints = new Point[]{
												new Point(x - 1, y + height),
												new Point(x + slant - 1, y - 1),
												new Point(x + width - 4, y - 1),
												new Point(x + width - 1, y + 4),
												new Point(x + width, y + height)
											  };
                        highlightPoints = new Point[]{
												new Point(x + 2, y + height - 2),
												new Point(x + slant - 1, y + 1),
												new Point(x + width - 4, y + 1),
												new Point(x + width - 2, y + 4),
												new Point(x + width - 2, y + height - 2)
										  };
                    }
                    else
                    {
                        outlinePoints = new Point[]{
												new Point(x, y + height - 1),
												new Point(x, y + 4),
												new Point(x + 4, y),
												new Point(x + width - slant, y),
												new Point(x + width - 1, y + height -1)
											  };
                        clipPoints = new Point[]{
												new Point(x - 1, y + height),
												new Point(x - 1, y + 4),
												new Point(x + 5, y - 1),
												new Point(x + width - slant - 1, y - 1),
												new Point(x + width + 1, y + height)
											  };
                        highlightPoints = new Point[]{
												new Point(x + 1, y + height - 2),
												new Point(x + 1, y + 4),
												new Point(x + 4, y + 1),
												new Point(x + width - slant, y + 1),
												new Point(x + width - 3, y + height - 2)
											  };
                    }
                }
                clipPath.AddPolygon(clipPoints);
                highlightPath.AddPolygon(highlightPoints);
                outlinePath.AddPolygon(outlinePoints);
            }
            else if (tabShape == SheetTabShape.Rectangle)
            {
                int tabWidth = width - 8;
                int tabX = x;
                if (!isLeftToRight)
                {
                    tabX += 8;
                }
                outlinePoints = new Point[]{
										new Point(tabX, y),
										new Point(tabX + tabWidth - 1, y),
										new Point(tabX + tabWidth - 1, y + height - 1),
										new Point(tabX, y + height - 1)
									  };
                clipPoints = new Point[]{
										new Point(tabX, y),
										new Point(tabX + tabWidth, y),
										new Point(tabX + tabWidth, y + height),
										new Point(tabX, y + height)
									  };
                highlightPoints = new Point[]{
										new Point(tabX + 1, y + 1),
										new Point(tabX + tabWidth - 2, y + 1),
										new Point(tabX + tabWidth - 2, y + height - 2),
										new Point(tabX + 1, y + height - 2)
									  };
                clipPath.AddPolygon(clipPoints);
                highlightPath.AddPolygon(highlightPoints);
                outlinePath.AddPolygon(outlinePoints);
            }
            else if (tabShape == SheetTabShape.IsoscelesTrapezoid)
            {
                int inset = height / 2;
                if (placement == TabStripPlacement.WithHorizontalScrollBar || placement == TabStripPlacement.Bottom)
                {
                    outlinePoints = new Point[]{
											new Point(x, y),
											new Point(x + width - 1, y),
											new Point(x + width - inset - 1, y + height - 1),
											new Point(x + inset, y + height - 1)
										  };
                    clipPoints = new Point[]{
											new Point(x - 1, y - 1),
											new Point(x + width + 1, y - 1),
											new Point(x + width - inset - 1, y + height),
											new Point(x + inset, y + height)
										  };
                    highlightPoints = new Point[]{
											new Point(x + 2, y + 1),
											new Point(x + width - 2, y + 1),
											new Point(x + width - inset - 2, y + height - 2),
											new Point(x + inset + 1, y + height - 2)
										  };
                }
                else if (placement == TabStripPlacement.Top)
                {
                    outlinePoints = new Point[]{
											new Point(x, y + height - 1),
											new Point(x + width - 1, y + height - 1),
											new Point(x + width - inset - 1, y),
											new Point(x + inset, y)
										  };
                    clipPoints = new Point[]{
											new Point(x - 2, y + height),
											new Point(x + width + 1, y + height),
											new Point(x + width - inset + 1, y - 1),
											new Point(x + inset - 2, y - 1)
										  };
                    highlightPoints = new Point[]{
											new Point(x + 2, y + height - 2),
											new Point(x + width - 3, y + height - 2),
											new Point(x + width - inset - 2, y + 1),
											new Point(x + inset + 1, y + 1)
										  };
                }
                clipPath.AddPolygon(clipPoints);
                highlightPath.AddPolygon(highlightPoints);
                outlinePath.AddPolygon(outlinePoints);
            }
            else if (tabShape == SheetTabShape.RoundedRectangle)
            {
                int tabWidth = width - 8;
                int tabX = x;
                if (!isLeftToRight)
                {
                    tabX += 8;
                }
                if (placement == TabStripPlacement.WithHorizontalScrollBar || placement == TabStripPlacement.Bottom)
                {
                    outlinePoints = new Point[]{
											new Point(tabX, y),
											new Point(tabX, y + height - 7),
											new Point(tabX + 1, y + height - 4),
											new Point(tabX + 3, y + height - 2),
											new Point(tabX + 6, y + height - 1),
											new Point(tabX + tabWidth - 7, y + height - 1),
											new Point(tabX + tabWidth - 4, y + height - 2),
											new Point(tabX + tabWidth - 2, y + height - 4),
											new Point(tabX + tabWidth - 1, y + height - 7),
											new Point(tabX + tabWidth - 1, y)
										  };
                    clipPoints = new Point[]{
											new Point(tabX, y),
											new Point(tabX + tabWidth, y),
											new Point(tabX + tabWidth, y + height),
											new Point(x, y + height)
										  };
                    highlightPoints = new Point[]{
											new Point(tabX + 1, y + 1),
											new Point(tabX + 1, y + height - 7),
											new Point(tabX + 2, y + height - 4),
											new Point(tabX + 6, y + height - 2),
											new Point(tabX + tabWidth - 7, y + height - 2),
											new Point(tabX + tabWidth - 3, y + height - 4),
											new Point(tabX + tabWidth - 2, y + height - 7),
											new Point(tabX + tabWidth - 2, y + 1)
										  };
                }
                else if (placement == TabStripPlacement.Top)
                {
                    outlinePoints = new Point[]{
											new Point(tabX, y + height - 1),
											new Point(tabX, y + 6),
											new Point(tabX + 1, y + 3),
											new Point(tabX + 3, y + 1),
											new Point(tabX + 6, y),
											new Point(tabX + tabWidth - 7, y),
											new Point(tabX + tabWidth - 4, y + 1),
											new Point(tabX + tabWidth - 2, y + 3),
											new Point(tabX + tabWidth - 1, y + 6),
											new Point(tabX + tabWidth - 1, y + height - 1)
										  };
                    clipPoints = new Point[]{
											new Point(tabX, y),
											new Point(tabX + tabWidth, y),
											new Point(tabX + tabWidth, y + height),
											new Point(x, y + height)
										  };
                    highlightPoints = new Point[]{
											new Point(tabX + 1, y + height - 2),
											new Point(tabX + 1, y + 6),
											new Point(tabX + 2, y + 3),
											new Point(tabX + 6, y + 1),
											new Point(tabX + tabWidth - 7, y + 1),
											new Point(tabX + tabWidth - 3, y + 3),
											new Point(tabX + tabWidth - 2, y + 6),
											new Point(tabX + tabWidth - 2, y + height - 2)
										  };
                }
                clipPath.AddPolygon(clipPoints);
                highlightPath.AddPolygon(highlightPoints);
                outlinePath.AddPolygon(outlinePoints);
            }
            // Same clip sequence as PaintSheetTab: the fill is clipped to the outline, then the
            // border and highlight are stroked under the caller's clip narrowed to clipPath.
            GraphicsState state = g.Save();
            Region oldClip = g.Clip;
            g.SetClip(outlinePath, CombineMode.Intersect);
            // The upper half fills rows y to y+upperHeight-1 of the slot. The outline clip trims
            // it to the tab shape.
            g.FillRectangle(upperBrush, x, y, width, upperHeight);
            if (lowerHeight > 0)
            {
                g.FillRectangle(lowerBrush, x, y + height/2, width, height - lowerHeight);
            }
            g.SetClip(oldClip, CombineMode.Replace);
            g.SetClip(clipPath, CombineMode.Intersect);
            g.DrawPath(borderPen, outlinePath);
            g.DrawPath(Pens.White, highlightPath);
            borderPen.Dispose();
            upperBrush.Dispose();
            if (lowerBrush != null) lowerBrush.Dispose();
            g.Restore(state);
            // Reuses the label-area adjustments so the image is centered in the same region a
            // label would occupy on an ordinary tab.
            if (tabShape == SheetTabShape.Trapezoid)
            {
                if (placement == TabStripPlacement.Bottom || placement == TabStripPlacement.WithHorizontalScrollBar)
                {
                    if (isLeftToRight)
                    {
                        width -= 10;
                    }
                    else
                    {
                        x += 8;
                    }
                }
                else if (placement == TabStripPlacement.Top)
                {
                    if (isLeftToRight)
                    {
                        x += 4;
                    }
                    else
                    {
                        width -= 10;
                    }
                }
            }
            else if (tabShape == SheetTabShape.Rectangle || tabShape == SheetTabShape.RoundedRectangle)
            {
                // Matches the 8-pixel narrowing of the Rectangle and RoundedRectangle outlines.
                width -= 8;
                if (!isLeftToRight)
                {
                    x += 8;
                }

            }

            // Always draw at least the new sheet indicator
            try
            {
                // Both image dimensions scale with the horizontal DPI. The size is 13 by 12 at 96
                // DPI and 16 by 15 at 120 DPI (16.25 truncated, and 15).
                int imageWidth = (int)(NewTabWidth * g.DpiX / designDPI);
                int imageHeight = (int)(NewTabHeight * g.DpiX / designDPI);

                // A caller-supplied image is drawn stretched to the scaled size.
                if (newSheetImage != null)
                {
                    // Center the image
                    int newSheetImage_X = x;
                    // Both direction branches compute the same centered x. For a box 70 wide and a
                    // 13-pixel image, that is x + (70 - 13) / 2 = x + 28.
                    if (isLeftToRight)
                    {
                        newSheetImage_X += (width - imageWidth) / 2;
                    }
                    else
                    {
                        newSheetImage_X += (width - imageWidth) / 2;
                    }
                    // Vertical centering: a box 20 high and an image 12 high give y + 4.
                    int newSheetImage_Y = y + (height - imageHeight) / 2;

                    // Draw the image
                    g.DrawImage(newSheetImage, new Rectangle(newSheetImage_X, newSheetImage_Y, imageWidth, imageHeight));
                }
                else
                {
                    // Use default image
                    Bitmap newSheet = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.SpreadView.newTab.png");
                    // A missing resource is turned into an exception, so the catch below draws the
                    // text fallback instead.
                    if (newSheet == null) throw new Exception();

                    // Center the image
                    int newSheetImage_X = x;
                    // Centered the same way as the caller-supplied image.
                    if (isLeftToRight)
                    {
                        newSheetImage_X += (width - imageWidth) / 2;
                    }
                    else
                    {
                        newSheetImage_X += (width - imageWidth) / 2;
                    }
                    // Vertical centering matches the caller-image path.
                    int newSheetImage_Y = y + (height - imageHeight) / 2;

                    // Draw the image
                    g.DrawImage(newSheet, new Rectangle(newSheetImage_X, newSheetImage_Y, imageWidth, imageHeight));
                    // The loaded bitmap is owned here and disposed after drawing. A
                    // caller-supplied newSheetImage is never disposed by this method.
                    newSheet.Dispose();
                }
            }
            catch
            {
                // Show new sheet text if there is no resource
                string text = "New*";
                // Any exception from loading or drawing ends up here. The fixed label is moved
                // down by half the height less half the font height: height 20 and font.Height 13
                // give y + 4, and its width is one pixel less than the box.
                textBounds = new RectangleF(x, y + (height / 2 - font.Height / 2), width - 1, height);
                if (textBounds.Width > 0 && textBounds.Height > 0)
                {
                    g.DrawString(text, font, brush, textBounds, format);
                }
                format.Dispose();
                if (!foreColor.IsEmpty) brush.Dispose();
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public void PaintSheetTabPartial(Graphics g, int sheet, string text, int x, int y, int width, int height, bool mouseOver, bool focused, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont)
        {
        }

        /// <summary>
        /// Paints the button.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        /// <param name="button">A <see cref="FarPoint.Win.Spread.TabStripButton"/> value specifying the
        /// button type.</param>
        /// <param name="mouseOver">A value indicating whether the mouse is over the button.</param>
        /// <param name="pressed">A value indicating whether the button is pressed.</param>
        /// <param name="isLeftToRight">true if the spreadsheet is read from left-to-right.</param>
        /// <param name="enabled">true if the button is enabled.</param>
        public void PaintButton(Graphics g, int x, int y, int width, int height, TabStripButton button, bool mouseOver, bool pressed, bool isLeftToRight, bool enabled)
        {
            // Non-positive sizes return before anything is drawn, arrows included.
            if (width <= 0 || height <= 0)
            {
                return;
            }
            // Same halving as the tab painters. For Enhanced buttons the lower gradient starts at
            // y + lowerHeight, so with height 20 the upper half is rows 0 to 9 and the lower half
            // is rows 10 to 19.
            int upperHeight = (height > 1) ? height/2 : 1;
            int lowerHeight = (height > 1) ? height/2 : 0;
            int arrowSize, arrowX, arrowY;

            // The Enhanced style paints in layers. First comes a full-width base gradient. An
            // enabled hovered or pressed button then gets a second gradient inset 2 pixels on each
            // side. Next come white lines on the second and second-to-last rows, an inset border
            // for hover or press and, after the arrows, border-colored top and bottom lines.
            if (tabStripButtonStyle == ButtonStyles.Enhanced)
            {
                Rectangle bounds = new Rectangle(x, y, width, height);
                LinearGradientBrush upperBrush, lowerBrush;
                // normal
                if (enabled)
                {
                    // Each base gradient runs from the top of its half to its end, so its colors
                    // line up with that half rather than with the whole button.
                    upperBrush = new LinearGradientBrush(new Point(x, y), new Point(x, y + upperHeight), tabStripButtonUpperNormalStartColor, tabStripButtonUpperNormalEndColor);
                    lowerBrush = (lowerHeight == 0) ? null : new LinearGradientBrush(new Point(x, y + lowerHeight), new Point(x, y + height), tabStripButtonLowerNormalStartColor, tabStripButtonLowerNormalEndColor);
                }
                else
                {
                    // Disabled buttons lighten both ends of both normal pairs.
                    upperBrush = new LinearGradientBrush(new Point(x, y), new Point(x, y + upperHeight), ControlPaint.Light(tabStripButtonUpperNormalStartColor), ControlPaint.Light(tabStripButtonUpperNormalEndColor));
                    lowerBrush = (lowerHeight == 0) ? null : new LinearGradientBrush(new Point(x, y + lowerHeight), new Point(x, y + height), ControlPaint.Light(tabStripButtonLowerNormalStartColor), ControlPaint.Light(tabStripButtonLowerNormalEndColor));
                }
                g.FillRectangle(upperBrush, x, y, width, upperHeight);
                if (lowerHeight > 0)
                {
                    g.FillRectangle(lowerBrush, x, y + lowerHeight, width, height - lowerHeight);
                }
                upperBrush.Dispose();
                if (lowerBrush != null)
                {
                    lowerBrush.Dispose();
                }

                // hover
                if (mouseOver && enabled)
                {
                    // The hover brushes replace the already-disposed base brushes. The pressed
                    // block below runs after this one, so pressed colors override hover when both
                    // apply.
                    upperBrush = new LinearGradientBrush(new Point(x, y), new Point(x, y + upperHeight), tabStripButtonUpperHoverStartColor, tabStripButtonUpperHoverEndColor);
                    if (lowerHeight > 0)
                    {
                        lowerBrush = new LinearGradientBrush(new Point(x, y + lowerHeight), new Point(x, y + height), tabStripButtonLowerHoverStartColor, tabStripButtonLowerHoverEndColor);
                    }
                }
                // pressed
                if (pressed && enabled)
                {
                    upperBrush = new LinearGradientBrush(new Point(x, y), new Point(x, y + upperHeight), tabStripButtonUpperPressedStartColor, tabStripButtonUpperPressedEndColor);
                    if (lowerHeight > 0)
                    {
                        lowerBrush = new LinearGradientBrush(new Point(x, y + lowerHeight), new Point(x, y + height), tabStripButtonLowerPressedStartColor, tabStripButtonLowerPressedEndColor);
                    }
                }
                // The overlay is inset 2 pixels horizontally, which leaves the base gradient
                // showing as a 2-pixel margin on each side.
                if ((mouseOver || pressed) && enabled)
                {
                    g.FillRectangle(upperBrush, x + 2, y, width - 4, upperHeight);
                    if (lowerHeight > 0)
                    {
                        g.FillRectangle(lowerBrush, x + 2, y + lowerHeight, width - 4, height - lowerHeight);
                    }
                }
                // White lines on the second row and the second-to-last row. The very top and
                // bottom rows are covered later by the border lines drawn at the end of the
                // method.
                g.DrawLine(Pens.White, new Point(x, y + height - 2), new Point(x + width - 1, y + height - 2));
                g.DrawLine(Pens.White, new Point(x, y + 1), new Point(x + width - 1, y + 1));

                // dispose
                upperBrush.Dispose();
                if (lowerBrush != null)
                {
                    lowerBrush.Dispose();
                }
                if ((mouseOver || pressed) && enabled)
                {

                    // Inflate(-2, -1) takes 2 pixels off the left and right and 1 off the top and
                    // bottom. DrawRectangle then strokes out to the shrunk rectangle's right and
                    // bottom coordinates. For a 16 by 18 button at (0, 0), the border spans
                    // columns 2 to 14 and rows 1 to 17.
                    bounds.Inflate(-2, -1);
                    Brush newBrush = new SolidBrush(tabStripButtonBorderColor);
                    Pen borderPen = new Pen(newBrush);
                    g.DrawRectangle(borderPen, bounds);
                    // dispose
                    newBrush.Dispose();
                    borderPen.Dispose();
                }
            }
            else if (tabStripButtonStyle == ButtonStyles.Flat)
            {
                // For FlatStyle.Flat, the button gets one solid fill chosen by state, a border on
                // the full bounds, and a second inner border when pressed. The checks run in
                // order: hover without press, hover with press, then disabled. A button pressed
                // without the mouse over it keeps the normal fill but still gets the inner border
                // if enabled.
                if (tabStripButtonFlatStyle == FlatStyle.Flat)
                {
                    SolidBrush fillBrush = new SolidBrush(tabStripButtonLowerNormalColor);
                    if (mouseOver && !pressed && enabled)
                    {
                        fillBrush.Dispose();
                        fillBrush = new SolidBrush(tabStripButtonLowerActiveColor);
                    }
                    else if (mouseOver && pressed && enabled)
                    {
                        fillBrush.Dispose();
                        fillBrush = new SolidBrush(tabStripButtonLowerPressedColor);
                    }
                    else if (!enabled)
                    {
                        fillBrush.Dispose();
                        fillBrush = new SolidBrush(Color.LightGray);
                    }
                    g.FillRectangle(fillBrush, new Rectangle(x, y, width, height));
                    using (Pen borderPen = new Pen(tabStripButtonBorderColor))
                    {
                        // DrawRectangle with the full width and height strokes the right and
                        // bottom edges at x+width and y+height, one pixel past the fill.
                        g.DrawRectangle(borderPen, new Rectangle(x, y, width, height));
                    }
                    // An enabled pressed button gets a second border one pixel inside the first,
                    // whether or not the mouse is over it.
                    if (pressed && enabled)
                    {
                        using (Pen borderPen = new Pen(tabStripButtonBorderColor))
                        {
                            g.DrawRectangle(borderPen, new Rectangle(x + 1, y + 1, width - 2, height - 2));
                        }
                    }
                    fillBrush.Dispose();
                }
                else if (tabStripButtonFlatStyle == FlatStyle.Popup)
                {
                    // Popup always starts from the normal fill. Hover shows a raised look: a
                    // 2-pixel border plus a white top-left highlight. Hover with press shows a
                    // sunken look: a dark outer and a normal inner outline. Otherwise it draws a
                    // plain 2-pixel border, over a light gray fill when disabled.
                    SolidBrush fillBrush = new SolidBrush(tabStripButtonLowerNormalColor);
                    g.FillRectangle(fillBrush, new Rectangle(x, y, width, height));
                    fillBrush.Dispose();

                    if (mouseOver && !pressed && enabled)
                    {
                        using (Pen borderPen = new Pen(tabStripButtonBorderColor, 2))
                        {
                            g.DrawRectangle(borderPen, new Rectangle(x, y, width, height));
                        }
                        // The white polyline runs up the left edge and along the top, one pixel
                        // in, highlighting those two sides.
                        g.DrawLines(Pens.White, new Point[] { new Point(x + 1, y + height - 1), new Point(x + 1, y + 1), new Point(x + width - 1, y + 1) });
                    }
                    else
                    {
                        // The sunken look uses ControlPaint.Dark of the border color outside and
                        // the plain border color one pixel inside.
                        if (mouseOver && pressed && enabled)
                        {
                            Rectangle rect = new Rectangle(x, y, width, height);
                            using (Pen borderPen = new Pen(ControlPaint.Dark(tabStripButtonBorderColor), 1))
                            {
                                g.DrawRectangle(borderPen, rect);
                            }
                            rect.Inflate(-1, -1);
                            using (Pen borderPen = new Pen(tabStripButtonBorderColor, 1))
                            {
                                g.DrawRectangle(borderPen, rect);
                            }
                        }
                        else
                        {
                            // A disabled Popup button repaints the area light gray before its
                            // border is drawn.
                            if (!enabled)
                            {
                                fillBrush.Dispose();
                                fillBrush = new SolidBrush(Color.LightGray);
                                g.FillRectangle(fillBrush, new Rectangle(x, y, width, height));
                            }
                            using (Pen borderPen = new Pen(tabStripButtonBorderColor, 2))
                            {
                                g.DrawRectangle(borderPen, new Rectangle(x, y, width, height));
                            }
                        }
                    }
                }
                else
                {
                    // Handles any other flat style. For System, visual styles are used when the OS
                    // supports them and the user has them enabled. Every other case falls through
                    // to the drawn Standard look below.
                    bool useVisualStyles = false;
                    useVisualStyles = (VisualStyleInformation.IsSupportedByOS && VisualStyleInformation.IsEnabledByUser);
                    if (useVisualStyles && (tabStripButtonFlatStyle == FlatStyle.System))
                    {
                        Rectangle bounds = new Rectangle(x, y, width, height);

                        // The push-button element is Pressed when pressed, Hot when the mouse is
                        // over it, and Normal otherwise. The enabled flag is not consulted on this
                        // path.
                        VisualStyleElement element = pressed ? VisualStyleElement.Button.PushButton.Pressed : (mouseOver ? VisualStyleElement.Button.PushButton.Hot : VisualStyleElement.Button.PushButton.Normal);

                        // IsElementDefined asks the current visual style whether it defines that
                        // part and state. Only a defined element is drawn.
                        if (VisualStyleRenderer.IsElementDefined(element))
                        {
                            // Draws the themed button background into the full bounds. The arrow
                            // is painted on top of it later.
                            FpVisualStyleRenderer renderer = new FpVisualStyleRenderer(element);
                            renderer.DrawBackground(g, bounds);
                        }
                        else
                        {
                            useVisualStyles = false;
                        }
                    }

                    else if (enabled)
                    {
                        // Without visual styles, an enabled button gets the normal solid fill. It
                        // then gets either a sunken double outline, when pressed under the mouse,
                        // or a raised one-pixel border with a white top-left highlight.
                        SolidBrush fillBrush = new SolidBrush(tabStripButtonLowerNormalColor);
                        g.FillRectangle(fillBrush, new Rectangle(x, y, width, height));
                        fillBrush.Dispose();

                        if (pressed && mouseOver)
                        {
                            Rectangle rect = new Rectangle(x, y, width, height);
                            using (Pen borderPen = new Pen(ControlPaint.Dark(tabStripButtonBorderColor), 1))
                            {
                                g.DrawRectangle(borderPen, rect);
                            }
                            rect.Inflate(-1, -1);
                            using (Pen borderPen = new Pen(tabStripButtonBorderColor, 1))
                            {
                                g.DrawRectangle(borderPen, rect);
                            }
                        }
                        else
                        {
                            using (Pen borderPen = new Pen(tabStripButtonBorderColor, 1))
                            {
                                g.DrawRectangle(borderPen, new Rectangle(x, y, width, height));
                            }
                            g.DrawLines(Pens.White, new Point[] { new Point(x + 1, y + height - 1), new Point(x + 1, y + 1), new Point(x + width - 1, y + 1) });
                        }
                    }
                    else
                    {
                        // A disabled button gets a light gray fill with the same raised border and
                        // highlight.
                        SolidBrush fillBrush = new SolidBrush(Color.LightGray);
                        g.FillRectangle(fillBrush, new Rectangle(x, y, width, height));
                        using (Pen borderPen = new Pen(tabStripButtonBorderColor, 1))
                        {
                            g.DrawRectangle(borderPen, new Rectangle(x, y, width, height));
                        }
                        g.DrawLines(Pens.White, new Point[] { new Point(x + 1, y + height - 1), new Point(x + 1, y + 1), new Point(x + width - 1, y + 1) });
                    }
                }
            }
            // Arrow geometry comes from the button size. For 16 by 18, arrowSize = min(14/3, 16/3)
            // = 4, arrowX = x + (16 - 4)/2 = x+6 and arrowY = y + 17/2 = y+8. Each coordinate
            // moves by 1 when pressed, so the arrow shifts with the press.
            arrowSize = Math.Min((width - 2)/3, (height - 2)/3);
            arrowX = x + (width - arrowSize)/2 + ((pressed) ? 1 : 0);
            arrowY = y + (height - 1)/2 + ((pressed) ? 1 : 0);
            // A button 2 pixels or less in either dimension gets no arrow.
            if (width > 2 && height > 2)
            {
                Brush brush = new SolidBrush(arrowColorEnabled);
                Brush highlightBrush = SystemBrushes.ControlLightLight;
                Brush shadowBrush = new SolidBrush(arrowColorDisabled);
                // Right to left swaps Home with End and Previous with Next, so the mirrored
                // buttons get the opposite arrow direction.
                if ((isLeftToRight) ? (button == TabStripButton.Home) : (button == TabStripButton.End))
                {
                    if (enabled)
                    {
                        for (int i = 0; i < arrowSize; i++)
                        {
                            // Column i sits at arrowX + i and is 2i+1 pixels tall, centered on
                            // arrowY. Together the columns form a triangle pointing left with its
                            // tip at arrowX; with arrowSize 4, the columns are 1, 3, 5 and 7
                            // pixels tall.
                            g.FillRectangle(brush, arrowX + i, arrowY - i, 1, 2 * i + 1);
                        }
                        // The Home bar sits two pixels left of the tip. It is 2*arrowSize - 1 rows
                        // tall (7 for size 4) and lines up with the triangle's tallest column.
                        g.FillRectangle(brush, arrowX - 2, arrowY - arrowSize + 1, 1, 2 * arrowSize - 1);
                    }
                    else
                    {
                        // Disabled arrows are drawn twice. A highlight copy offset one pixel right
                        // and down goes first, then the shadow copy in the original position goes
                        // over it, so only the highlight's lower-right edge stays visible.
                        for (int i = 0; i < arrowSize; i++)
                        {
                            g.FillRectangle(highlightBrush, arrowX + i + 1, arrowY - i + 1, 1, 2 * i + 1);
                        }
                        // The bar's highlight copy is offset one right and one down, like the
                        // triangle's.
                        g.FillRectangle(highlightBrush, arrowX - 1, arrowY - arrowSize + 2, 1, 2 * arrowSize - 1);
                        for (int i = 0; i < arrowSize; i++)
                        {
                            g.FillRectangle(shadowBrush, arrowX + i, arrowY - i, 1, 2 * i + 1);
                        }
                        // The shadow bar sits where the enabled bar would be.
                        g.FillRectangle(shadowBrush, arrowX - 2, arrowY - arrowSize + 1, 1, 2 * arrowSize - 1);
                    }
                }
                else if ((isLeftToRight) ? (button == TabStripButton.Previous) : (button == TabStripButton.Next))
                {
                    // Previous uses the same left-pointing triangle as Home, without the bar.
                    if (enabled)
                    {
                        for (int i = 0; i < arrowSize; i++)
                        {
                            g.FillRectangle(brush, arrowX + i, arrowY - i, 1, 2 * i + 1);
                        }
                    }
                    else
                    {
                        // Same two-layer etched drawing as the disabled Home arrow.
                        for (int i = 0; i < arrowSize; i++)
                        {
                            g.FillRectangle(highlightBrush, arrowX + i + 1, arrowY - i + 1, 1, 2 * i + 1);
                        }
                        for (int i = 0; i < arrowSize; i++)
                        {
                            g.FillRectangle(shadowBrush, arrowX + i, arrowY - i, 1, 2 * i + 1);
                        }
                    }
                }
                else if ((isLeftToRight) ? (button == TabStripButton.Next) : (button == TabStripButton.Previous))
                {
                    // Next points right, mirrored inside the arrowSize-wide box.
                    if (enabled)
                    {
                        for (int i = 0; i < arrowSize; i++)
                        {
                            // Column i sits at arrowX + arrowSize - 1 - i, so the tip is at arrowX
                            // + arrowSize - 1 and the tall base is on the left at arrowX.
                            g.FillRectangle(brush, arrowX + arrowSize - 1 - i, arrowY - i, 1, 2 * i + 1);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < arrowSize; i++)
                        {
                            // The highlight copy of the right-pointing arrow is offset one right
                            // (arrowSize - 0 - i instead of arrowSize - 1 - i) and one down.
                            g.FillRectangle(highlightBrush, arrowX + arrowSize - 0 - i, arrowY - i + 1, 1, 2 * i + 1);
                        }
                        for (int i = 0; i < arrowSize; i++)
                        {
                            g.FillRectangle(shadowBrush, arrowX + arrowSize - 1 - i, arrowY - i, 1, 2 * i + 1);
                        }
                    }
                }
                else if ((isLeftToRight) ? (button == TabStripButton.End) : (button == TabStripButton.Home))
                {
                    // End is the right-pointing triangle with a bar.
                    if (enabled)
                    {
                        for (int i = 0; i < arrowSize; i++)
                        {
                            g.FillRectangle(brush, arrowX + arrowSize - 1 - i, arrowY - i, 1, 2 * i + 1);
                        }
                        // The End bar sits two pixels beyond the right-pointing tip, at arrowX +
                        // arrowSize + 1, and is as tall as the tallest column.
                        g.FillRectangle(brush, arrowX + arrowSize + 1, arrowY - arrowSize + 1, 1, 2 * arrowSize - 1);
                    }
                    else
                    {
                        // The disabled End arrow uses the same highlight-then-shadow layering,
                        // with the highlight offset one right and one down.
                        for (int i = 0; i < arrowSize; i++)
                        {
                            g.FillRectangle(highlightBrush, arrowX + arrowSize - i, arrowY - i + 1, 1, 2 * i + 1);
                        }
                        // The highlight bar is offset by one pixel to the right and one down from
                        // the shadow bar.
                        g.FillRectangle(highlightBrush, arrowX + arrowSize + 2, arrowY - arrowSize + 2, 1, 2 * arrowSize - 1);
                        for (int i = 0; i < arrowSize; i++)
                        {
                            g.FillRectangle(shadowBrush, arrowX + arrowSize - 1 - i, arrowY - i, 1, 2 * i + 1);
                        }
                        g.FillRectangle(shadowBrush, arrowX + arrowSize + 1, arrowY - arrowSize + 1, 1, 2 * arrowSize - 1);
                    }
                }
                brush.Dispose();
            }
            // Last step for Enhanced buttons: border-colored lines on the top and bottom rows,
            // drawn over the earlier fills and the white lines.
            if (tabStripButtonStyle == ButtonStyles.Enhanced)
            {
                Brush brush = new SolidBrush(tabStripButtonBorderColor);
                Pen p = new Pen(brush);
                g.DrawLine(p, x, y, x + width - 1, y);
                g.DrawLine(p, x, y + height - 1, x + width - 1, y + height - 1);

                // dispose
                brush.Dispose();
                p.Dispose();
            }
        }

        /// <summary>
        /// Paints the gray area.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        public void PaintGrayArea(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }
            // A single solid fill of the whole rectangle; no gradient pair is involved.
            SolidBrush brush = new SolidBrush(grayAreaColor);
            g.FillRectangle(brush, x, y, width, height);
            brush.Dispose();
        }
        #endregion

        #region PaintSplitBox
        /// <summary>
        /// Paints the split box.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        public void PaintSplitBox(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }

            // Uses five GDI+ objects, all disposed together at the end of the method.
            SolidBrush backBrush = new SolidBrush(splitBoxBackgroundColor);
            SolidBrush borderBrush = new SolidBrush(splitBoxBorderColor);
            Pen borderPen = new Pen(borderBrush);
            // The leading and trailing pens blend the border color with white at amounts 130 and
            // 240 through ColorHelper.BlendWithWhite. The exact blend comes from that helper.
            Pen leadingPen = new Pen(ColorHelper.BlendWithWhite(splitBoxBorderColor, 130));
            Pen trailingPen = new Pen(ColorHelper.BlendWithWhite(splitBoxBorderColor, 240));

            // Orientation follows the longer side. A box wider than tall is treated as horizontal,
            // with its edge lines in the left and right columns; square or taller boxes are
            // vertical.
            if (width > height)
            {
                int start = x + 1;
                int length = width - 2;
                // The box itself is inset one pixel from each end, leaving those columns free for
                // the leading and trailing lines.
                Rectangle box = new Rectangle(start, y, length, height);
                // The leading line goes in the first column and the trailing line in the last.
                g.DrawLine(leadingPen, new Point(x, y), new Point(x, y + height));
                g.DrawLine(trailingPen, new Point(x + width - 1, y), new Point(x + width - 1, y + height));
                g.FillRectangle(backBrush, box);
                // The border is length-1 by height-1 so its strokes stay inside the box. The white
                // lines just inside its top and left edges add a highlight.
                g.DrawRectangle(borderPen, start, y, length - 1, height - 1);
                g.DrawLine(Pens.White, new Point(start + 1, y + 1), new Point(start + 1, y + height - 2));
                g.DrawLine(Pens.White, new Point(start + 1, y + 1), new Point(start + length - 2, y + 1));
                box.Inflate(-1, -1);

                // Two small lines in middle
                int lineLength = length / 2; // Line length
                // The grip line is half the box length, rounded down to an even number and
                // centered. Width 30 gives length 28 and a 14-pixel line starting at start + 7.
                // Width 32 gives length 30, and 15 rounds down to 14, starting at start + 8.
                if (lineLength % 2 != 0) lineLength -= 1;
                int lineStart = start + (length - lineLength) / 2;
                // A border-colored line at mid-height, with a white line one row below it, forms
                // the groove.
                g.DrawLine(borderPen, lineStart, y + height / 2, lineStart + lineLength, y + height / 2);
                g.DrawLine(Pens.White, lineStart, y + height / 2 + 1, lineStart + lineLength, y + height / 2 + 1);
            }
            else
            {
                // The vertical case is the horizontal one transposed: the inset, the edge lines
                // and the groove run along y instead of x.
                int start = y + 1;
                int length = height - 2;
                Rectangle box = new Rectangle(x, start, width, length);
                // The leading line goes in the top row and the trailing line in the bottom row.
                g.DrawLine(leadingPen, new Point(x, y), new Point(x + width, y));
                g.DrawLine(trailingPen, new Point(x, y + height - 1), new Point(x + width, y + height - 1));
                g.FillRectangle(backBrush, box);
                g.DrawRectangle(borderPen, x, start, width - 1, length - 1);
                g.DrawLine(Pens.White, new Point(x + 1, start + 1), new Point(x + 1, start + length - 2));
                g.DrawLine(Pens.White, new Point(x + 1, start + 1), new Point(x + width - 2, start + 1));
                box.Inflate(-1, -1);

                // Two small lines in middle
                int lineLength = length / 2; // Line length
                // Same even-length rule: height 30 gives a 14-pixel groove starting at start + 7.
                if (lineLength % 2 != 0) lineLength -= 1;
                int lineStart = start + (length - lineLength) / 2;
                // The groove sits at the horizontal middle, with its white partner one column to
                // the right.
                g.DrawLine(borderPen, x + width / 2, lineStart, x + width / 2, lineStart + lineLength);
                g.DrawLine(Pens.White, x + width / 2 + 1, lineStart, x + width / 2 + 1, lineStart + lineLength);
            }
            backBrush.Dispose();
            borderPen.Dispose();
            borderBrush.Dispose();
            leadingPen.Dispose();
            trailingPen.Dispose();
        }

        /// <summary>
        /// Paints the split bar.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        public void PaintSplitBar(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }
            Rectangle bounds = new Rectangle(x, y, width, height);
            // Three GDI+ objects, all disposed at the end of the method.
            Brush backBrush = new SolidBrush(splitBarBackgroundColor);
            Pen darkPen = new Pen(splitBarDarkColor, 1f);
            Pen lightPen = new Pen(splitBarLightColor, 1f);

            g.FillRectangle(backBrush, bounds);
            // Draws a light line on the leading edge (the top row when horizontal, the left column
            // when vertical) and a dark line on the trailing edge (the bottom row or the right
            // column).
            if (width > height)
            {
                g.DrawLine(lightPen, new Point(x, y), new Point(x + width - 1, y));
                g.DrawLine(darkPen, new Point(x, y + height - 1), new Point(x + width - 1, y + height - 1));
            }
            else
            {
                g.DrawLine(lightPen, new Point(x, y), new Point(x, y + height - 1));
                g.DrawLine(darkPen, new Point(x + width - 1, y), new Point(x + width - 1, y + height - 1));
            }
            backBrush.Dispose();
            darkPen.Dispose();
            lightPen.Dispose();
        }

        /// <summary>
        /// Paints the crossover point.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        public void PaintSplitBarCrossover(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }
            Rectangle bounds = new Rectangle(x, y, width, height);
            Brush backBrush = new SolidBrush(splitBarBackgroundColor);
            Pen backPen = new Pen(backBrush);
            Pen darkPen = new Pen(splitBarDarkColor, 1f);
            Pen lightPen = new Pen(splitBarLightColor, 1f);

            g.FillRectangle(backBrush, bounds);

            // Draws light and dark lines along the top and bottom rows, then repaints all but
            // their first and last pixels in the background color. For width 5, only pixels x and
            // x+4 keep the light and dark colors.
            g.DrawLine(lightPen, new Point(x, y), new Point(x + width - 1, y));
            g.DrawLine(darkPen, new Point(x, y + height - 1), new Point(x + width - 1, y + height - 1));
            // The back pen is built from the background brush, so the overdraw matches the fill
            // exactly.
            g.DrawLine(backPen, new Point(x + 1, y), new Point(x + width - 2, y));
            g.DrawLine(backPen, new Point(x + 1, y + height - 1), new Point(x + width - 2, y + height - 1));
            backPen.Dispose();
            darkPen.Dispose();
            lightPen.Dispose();
            backBrush.Dispose();
        }
        #endregion

        #region PaintRange Groups
        /// <summary>
        /// Paints the range group area.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        public void PaintRangeGroupArea(Graphics g, int x, int y, int width, int height)
        {
            if (width == 0 || height == 0)
            {
                return;
            }
            // A solid fill in RangeGroupBackgroundColor; the using block disposes the brush.
            using (SolidBrush b = new SolidBrush(rangeGroupBackgroundColor))
            {
                g.FillRectangle(b, x, y, width, height);
            }
        }

        /// <summary>
        /// Paints the level indicating box.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        /// <param name="groupLevel">The group level to display.</param>
        /// <param name="rowGroup">true to signify the group is rowGroup already</param>
        /// <param name="isLeftToRight">true if the spreadsheet is read Left-to-Right</param>
        public void PaintRangeGroupLevelBox(Graphics g, int x, int y, int width, int height, int groupLevel, bool rowGroup, bool isLeftToRight)
        {
            // DrawRectangle with the full width and height strokes the right and bottom edges at
            // x+width and y+height.
            using (Pen p = new Pen(rangeGroupButtonBorderColor, 1))
            {
                g.DrawRectangle(
                    p,
                    new Rectangle(x, y, width, height));
            }

            StringFormat format = new StringFormat();
            if (isLeftToRight)
            {
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            // The number is centered both horizontally and vertically in the box.
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            if (foreColor.IsEmpty)
            {
                // The level is formatted with the current culture and drawn in the system default
                // font. When ForeColor is Empty, the shared black brush is used and not disposed.
                g.DrawString(groupLevel.ToString(CultureInfo.CurrentCulture),
                             SystemFonts.DefaultFont,
                             Brushes.Black,
                             new RectangleF(x, y, width, height),
                             format);
            }
            else
            {
                // A non-empty ForeColor gets its own brush, released by the using block.
                using (Brush brush = new SolidBrush(foreColor))
                {
                    g.DrawString(groupLevel.ToString(CultureInfo.CurrentCulture),
                                 SystemFonts.DefaultFont,
                                 brush,
                                 new RectangleF(x, y, width, height),
                                 format);
                }
            }
        }

        /// <summary>
        /// Paints the range group button.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="x">The x-coordinate in pixels.</param>
        /// <param name="y">The y-coordinate in pixels.</param>
        /// <param name="width">The width in pixels.</param>
        /// <param name="height">The height in pixels.</param>
        /// <param name="groupState">A <see cref="FarPoint.Win.Spread.GroupState"/> value specifying whether the group button is expanded or collapsed.</param>
        /// <param name="rowGroup">true to signify the group is rowGroup already</param>
        /// <param name="isLeftToRight">true if the spreadsheet is read Left-to-Right</param>
        public void PaintRangeGroupButton(Graphics g, int x, int y, int width, int height, GroupState groupState, bool rowGroup, bool isLeftToRight)
        {
            // Outline in the range-group button border color, using the same stroke extent as the
            // level box.
            using (Pen p = new Pen(rangeGroupButtonBorderColor, 1))
            {
                g.DrawRectangle(p, new Rectangle(x, y, width, height));
            }

            // One two-pixel pen in the line color draws both strokes of the button.
            using (Pen p = new Pen(rangeGroupLineColor, 2))
            {
                // The minus bar is a two-pixel line at y + height/2 + 1, starting at x + width/4 +
                // 1 and width/2 long. For a 12 by 12 button, it runs from (x+4, y+7) to (x+10,
                // y+7).
                int lineY = y + height / 2 + 1;
                int lineX = x + width / 4 + 1;
                int lineWidth = width / 2;
                int lineHeight = 2;
                g.DrawLine(p, new Point(lineX, lineY), new Point(lineX + lineWidth, lineY));
                // Collapsed and PartCollapsed add a vertical stroke to turn the minus into a plus;
                // for 12 by 12, it runs from (x+7, y+4) to (x+7, y+10). Any other state leaves
                // just the minus.
                if (groupState == GroupState.Collapsed || groupState == GroupState.PartCollapsed)
                {
                    lineX = x + width / 2 + 1;
                    lineY = y + height / 4 + 1;
                    lineWidth = 2;
                    lineHeight = height / 2;
                    g.DrawLine(p, new Point(lineX, lineY), new Point(lineX, lineY + lineHeight));
                }
            }
        }

        /// <summary>
        /// Paints the range group line.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to
        /// paint.</param>
        /// <param name="startPoint">The starting point for the line.</param>
        /// <param name="endPoint">The ending point for the line.</param>
        public void PaintRangeGroupLine(Graphics g, Point startPoint, Point endPoint)
        {
            // A two-pixel pen in the line color, drawn straight between the two given points.
            using (Pen p = new Pen(this.rangeGroupLineColor, 2))
            {
                g.DrawLine(p, startPoint, endPoint);
            }
        }

        /// <summary>
        /// Paints the dot to show at the end of the group without a parent.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> used to paint.</param>
        /// <param name="point">The <see cref="System.Drawing.Point"/> to draw the line at.</param>
        public void PaintRangeGroupPoint(Graphics g, Point point)
        {
            // The dot's size scales with the horizontal DPI and rounds up: 2 pixels at 96 DPI,
            // ceil(2.5) = 3 at 120 DPI and 3 at 144 DPI. Its top-left corner is at point.
            float scale = g.DpiX / designDPI;
            using (SolidBrush brush = new SolidBrush(this.rangeGroupLineColor))
            {
                int h = (int)Math.Ceiling(2 * scale);
                g.FillRectangle(brush, new Rectangle(point, new Size(h, h)));
            }
        }
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/>representing the current object.
        /// </summary>
        /// <returns>A <see cref="System.String"/>.</returns>
        /// <example>This example gets the String representation of this object:
        /// <code>
        /// Label1.Text = myRenderer.ToString()
        /// </code>
        /// </example>
        public override string ToString()
        {
            // A fixed name that does not depend on any setting, so renderers with different colors
            // produce the same string.
            return "EnhancedInterfaceRenderer";
        }


#region Enumerators
        /// <summary>
        /// Specifies the sheet tab shape.
        /// </summary>
        public enum SheetTabShape
        {
            /// <summary>
            /// Sheet tabs are of three dimensional rectangle shape.
            /// </summary>
            Rectangle,
            /// <summary>
            /// Sheet tabs are of rounded three dimensional rectangle shape.
            /// </summary>
            RoundedRectangle,
            /// <summary>
            /// Sheet tabs are of trapezoid shape.
            /// </summary>
            Trapezoid,
            /// <summary>
            /// Sheet tabs are of isosceles trapezoid shape.
            /// </summary>
            IsoscelesTrapezoid
        }

        /// <summary>
        /// Specifies the button style.
        /// </summary>
        public enum ButtonStyles
        {
            /// <summary>
            /// Buttons are of flat style.
            /// </summary>
            Flat,
            /// <summary>
            /// Buttons are of enhanced style.
            /// </summary>
            Enhanced
        }
#endregion

        /// <summary>
        /// A shallow MemberwiseClone. Every instance field is a Color, an enum or a Padding value,
        /// so the copy shares no mutable state with the original.
        /// </summary>
        internal object Clone()
        {
            return this.MemberwiseClone();
        }

        #region ISerializeSupport Members

        /// <summary>
        /// Writes one element per field through Serializer. The derived start/end pairs come first,
        /// then the plain colors and the base colors, then the range-group and arrow colors, and
        /// the three style enums last. The element names must match those Deserialize looks for;
        /// note that the active sheet-tab pairs are written under Hover names. Always returns true.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            // The derived pairs are written explicitly because Deserialize stores fields directly.
            // A restored renderer therefore paints with exactly these pairs, even if they no
            // longer match their base colors.
            Serializer.SerializeColor(this.scrollBoxStartColor, "ScrollBoxStartColor", writer);
            Serializer.SerializeColor(this.scrollBoxEndColor, "ScrollBoxEndColor", writer);
            Serializer.SerializeColor(this.tabStripBackgroundStartColor, "TabStripBackGroundStartColor", writer);
            Serializer.SerializeColor(this.tabStripBackgroundEndColor, "TabStripBackGroundEndColor", writer);
            Serializer.SerializeColor(this.sheetTabUpperNormalStartColor, "SheetTabUpperNormalStartColor", writer);
            Serializer.SerializeColor(this.sheetTabUpperNormalEndColor, "SheetTabUpperNormalEndColor", writer);
            Serializer.SerializeColor(this.sheetTabLowerNormalStartColor, "SheetTabLowerNormalStartColor", writer);
            Serializer.SerializeColor(this.sheetTabLowerNormalEndColor, "SheetTabLowerNormalEndColor", writer);
            Serializer.SerializeColor(this.sheetTabUpperActiveStartColor, "SheetTabUpperHoverStartColor", writer);
            Serializer.SerializeColor(this.sheetTabUpperActiveEndColor, "SheetTabUpperHoverEndColor", writer);
            Serializer.SerializeColor(this.sheetTabLowerActiveStartColor, "SheetTabLowerHoverStartColor", writer);
            Serializer.SerializeColor(this.sheetTabLowerActiveEndColor, "SheetTabLowerHoverEndColor", writer);
            Serializer.SerializeColor(this.sheetTabBorderColor, "SheetTabBorderColor", writer);
            Serializer.SerializeColor(this.foreColor, "ForeColor", writer);
            Serializer.SerializeColor(this.grayAreaColor, "GrayAreaColor", writer);
            Serializer.SerializeColor(this.tabStripButtonUpperNormalStartColor, "TabStripButtonUpperNormalStartColor", writer);
            Serializer.SerializeColor(this.tabStripButtonUpperNormalEndColor, "TabStripButtonUpperNormalEndColor", writer);
            Serializer.SerializeColor(this.tabStripButtonLowerNormalStartColor, "TabStripButtonLowerNormalStartColor", writer);
            Serializer.SerializeColor(this.tabStripButtonLowerNormalEndColor, "TabStripButtonLowerNormalEndColor", writer);
            Serializer.SerializeColor(this.tabStripButtonUpperHoverStartColor, "TabStripButtonUpperHoverStartColor", writer);
            Serializer.SerializeColor(this.tabStripButtonUpperHoverEndColor, "TabStripButtonUpperHoverEndColor", writer);
            Serializer.SerializeColor(this.tabStripButtonLowerHoverStartColor, "TabStripButtonLowerHoverStartColor", writer);
            Serializer.SerializeColor(this.tabStripButtonLowerHoverEndColor, "TabStripButtonLowerHoverEndColor", writer);
            Serializer.SerializeColor(this.tabStripButtonUpperPressedStartColor, "TabStripButtonUpperPressedStartColor", writer);
            Serializer.SerializeColor(this.tabStripButtonUpperPressedEndColor, "TabStripButtonUpperPressedEndColor", writer);
            Serializer.SerializeColor(this.tabStripButtonLowerPressedStartColor, "TabStripButtonLowerPressedStartColor", writer);
            Serializer.SerializeColor(this.tabStripButtonLowerPressedEndColor, "TabStripButtonLowerPressedEndColor", writer);
            Serializer.SerializeColor(this.tabStripButtonBorderColor, "TabStripButtonBorderColor", writer);
            Serializer.SerializeColor(this.splitBoxBorderColor, "SplitBoxBorderColor", writer);
            Serializer.SerializeColor(this.splitBoxBackgroundColor, "SplitBoxBackgroundColor", writer);
            Serializer.SerializeColor(this.splitBarBackgroundColor, "SplitBarBackgroundColor", writer);
            Serializer.SerializeColor(this.splitBarDarkColor, "SplitBarDarkColor", writer);
            Serializer.SerializeColor(this.splitBarLightColor, "SplitBarLightColor", writer);
            // The base colors follow their pairs. When read back, they are stored without
            // re-deriving the pairs that were read earlier, so both survive a round trip as saved.
            Serializer.SerializeColor(this.scrollBoxBackgroundColor, "ScrollBoxBackgroundColor", writer);
            Serializer.SerializeColor(this.tabStripBackgroundColor, "TabStripBackgroundColor", writer);
            Serializer.SerializeColor(this.sheetTabUpperNormalColor, "SheetTabUpperNormalColor", writer);
            Serializer.SerializeColor(this.sheetTabLowerNormalColor, "SheetTabLowerNormalColor", writer);
            Serializer.SerializeColor(this.sheetTabUpperActiveColor, "SheetTabUpperActiveColor", writer);
            Serializer.SerializeColor(this.sheetTabLowerActiveColor, "SheetTabLowerActiveColor", writer);
            Serializer.SerializeColor(this.tabStripButtonUpperNormalColor, "TabStripButtonUpperNormalColor", writer);
            Serializer.SerializeColor(this.tabStripButtonLowerNormalColor, "TabStripButtonLowerNormalColor", writer);
            Serializer.SerializeColor(this.tabStripButtonUpperActiveColor, "TabStripButtonUpperActiveColor", writer);
            Serializer.SerializeColor(this.tabStripButtonLowerActiveColor, "TabStripButtonLowerActiveColor", writer);
            Serializer.SerializeColor(this.tabStripButtonUpperPressedColor, "TabStripButtonUpperPressedColor", writer);
            Serializer.SerializeColor(this.tabStripButtonLowerPressedColor, "TabStripButtonLowerPressedColor", writer);
            Serializer.SerializeColor(this.rangeGroupBackgroundColor, "RangeGroupBackColor", writer);
            Serializer.SerializeColor(this.rangeGroupButtonBackColor, "RangeGroupButtonBackColor", writer);
            Serializer.SerializeColor(this.rangeGroupLineColor, "RangeGroupLineColor", writer);
            Serializer.SerializeColor(this.rangeGroupButtonBorderColor, "RangeGroupButtonBorderColor", writer);
            Serializer.SerializeColor(this.arrowColorEnabled, "ArrowColorEnabled", writer);
            Serializer.SerializeColor(this.arrowColorDisabled, "ArrowColorDisabled", writer);
            // The enums are written last, under the element names SheetTabShape, ButtonStyle and
            // FlatStyle.
            Serializer.SerializeEnum(this.tabShape, "SheetTabShape", writer);
            Serializer.SerializeEnum(this.tabStripButtonStyle, "ButtonStyle", writer);
            Serializer.SerializeEnum(this.tabStripButtonFlatStyle, "FlatStyle", writer);
            return true;
        }

        /// <summary>
        /// Reads nodes until reader.Read returns false. An Element with a known name sets its flag,
        /// a Text node is stored into the field for the first set flag in the chain, and the
        /// matching EndElement clears the flag; unknown element names are passed over. Values go
        /// into the fields, not through the property setters, so no pair is recomputed.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            bool readNext = true;
            // One flag per serialized element. Each flag is cleared at its own end tag, so in
            // well-formed input only one is set at a time.
            bool inScrollBoxStart = false;
            bool inScrollBoxEnd = false;
            bool inTabStripBackStart = false;
            bool inTabStripBackEnd = false;
            bool inSheetTabUpperNormalStart = false;
            bool inSheetTabUpperNormalEnd = false;
            bool inSheetTabLowerNormalStart = false;
            bool inSheetTabLowerNormalEnd = false;
            bool inSheetTabUpperHoverStart = false;
            bool inSheetTabUpperHoverEnd = false;
            bool inSheetTabLowerHoverStart = false;
            bool inSheetTabLowerHoverEnd = false;
            bool inSheetTabBorder = false;
            bool inFore = false;
            bool inGrayArea = false;
            bool inButtonUpperNormalStart = false;
            bool inButtonUpperNormalEnd = false;
            bool inButtonLowerNormalStart = false;
            bool inButtonLowerNormalEnd = false;
            bool inButtonUpperHoverStart = false;
            bool inButtonUpperHoverEnd = false;
            bool inButtonLowerHoverStart = false;
            bool inButtonLowerHoverEnd = false;
            bool inButtonUpperPressedStart = false;
            bool inButtonUpperPressedEnd = false;
            bool inButtonLowerPressedStart = false;
            bool inButtonLowerPressedEnd = false;
            bool inButtonBorder = false;
            bool inSplitBoxBorder = false;
            bool inSplitBoxBack = false;
            bool inSplitBarBack = false;
            bool inSplitBarDark = false;
            bool inSplitBarLight = false;
            bool inTabShape = false;
            bool inButtonStyle = false;
            bool inFlatStyle = false;
            bool inScrollBoxBack = false;
            bool inTabStripBack = false;
            bool inSheetTabUpperNormal = false;
            bool inSheetTabLowerNormal = false;
            bool inSheetTabUpperActive = false;
            bool inSheetTabLowerActive = false;
            bool inButtonUpperNormal = false;
            bool inButtonLowerNormal = false;
            bool inButtonUpperActive = false;
            bool inButtonLowerActive = false;
            bool inButtonUpperPressed = false;
            bool inButtonLowerPressed = false;
            bool inRangeGroupBack = false;
            bool inRangeGroupButtonBack = false;
            bool inRangeGroupLine = false;
            bool inRangeGroupButtonBorder = false;
            bool inArrowEnabled = false;
            bool inArrowDisabled = false;
            while (true)
            {
                if (readNext)
                {
                    if (!reader.Read()) break;
                }
                else readNext = true;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Instance string.Equals is ordinal and case-sensitive, so element names
                        // must match exactly as Serialize writes them.
                        if (reader.Name.Equals("ScrollBoxStartColor"))
                        {
                            inScrollBoxStart = true;
                        }
                        else if (reader.Name.Equals("ScrollBoxEndColor"))
                        {
                            inScrollBoxEnd = true;
                        }
                        else if (reader.Name.Equals("TabStripBackGroundStartColor"))
                        {
                            inTabStripBackStart = true;
                        }
                        else if (reader.Name.Equals("TabStripBackGroundEndColor"))
                        {
                            inTabStripBackEnd = true;
                        }
                        else if (reader.Name.Equals("SheetTabUpperNormalStartColor"))
                        {
                            inSheetTabUpperNormalStart = true;
                        }
                        else if (reader.Name.Equals("SheetTabUpperNormalEndColor"))
                        {
                            inSheetTabUpperNormalEnd = true;
                        }
                        else if (reader.Name.Equals("SheetTabLowerNormalStartColor"))
                        {
                            inSheetTabLowerNormalStart = true;
                        }
                        else if (reader.Name.Equals("SheetTabLowerNormalEndColor"))
                        {
                            inSheetTabLowerNormalEnd = true;
                        }
                        else if (reader.Name.Equals("SheetTabUpperHoverStartColor"))
                        {
                            inSheetTabUpperHoverStart = true;
                        }
                        else if (reader.Name.Equals("SheetTabUpperHoverEndColor"))
                        {
                            inSheetTabUpperHoverEnd = true;
                        }
                        else if (reader.Name.Equals("SheetTabLowerHoverStartColor"))
                        {
                            inSheetTabLowerHoverStart = true;
                        }
                        else if (reader.Name.Equals("SheetTabLowerHoverEndColor"))
                        {
                            inSheetTabLowerHoverEnd = true;
                        }
                        else if (reader.Name.Equals("SheetTabBorderColor"))
                        {
                            inSheetTabBorder = true;
                        }
                        else if (reader.Name.Equals("ForeColor"))
                        {
                            inFore = true;
                        }
                        else if (reader.Name.Equals("GrayAreaColor"))
                        {
                            inGrayArea = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonUpperNormalStartColor"))
                        {
                            inButtonUpperNormalStart = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonUpperNormalEndColor"))
                        {
                            inButtonUpperNormalEnd = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonLowerNormalStartColor"))
                        {
                            inButtonLowerNormalStart = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonLowerNormalEndColor"))
                        {
                            inButtonLowerNormalEnd = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonUpperHoverStartColor"))
                        {
                            inButtonUpperHoverStart = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonUpperHoverEndColor"))
                        {
                            inButtonUpperHoverEnd = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonLowerHoverStartColor"))
                        {
                            inButtonLowerHoverStart = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonLowerHoverEndColor"))
                        {
                            inButtonLowerHoverEnd = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonUpperPressedStartColor"))
                        {
                            inButtonUpperPressedStart = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonUpperPressedEndColor"))
                        {
                            inButtonUpperPressedEnd = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonLowerPressedStartColor"))
                        {
                            inButtonLowerPressedStart = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonLowerPressedEndColor"))
                        {
                            inButtonLowerPressedEnd = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonBorderColor"))
                        {
                            inButtonBorder = true;
                        }
                        else if (reader.Name.Equals("SplitBoxBorderColor"))
                        {
                            inSplitBoxBorder = true;
                        }
                        else if (reader.Name.Equals("SplitBoxBackgroundColor"))
                        {
                            inSplitBoxBack = true;
                        }
                        else if (reader.Name.Equals("SplitBarBackgroundColor"))
                        {
                            inSplitBarBack = true;
                        }
                        else if (reader.Name.Equals("SplitBarDarkColor"))
                        {
                            inSplitBarDark = true;
                        }
                        else if (reader.Name.Equals("SplitBarLightColor"))
                        {
                            inSplitBarLight = true;
                        }
                        else if (reader.Name.Equals("ScrollBoxBackgroundColor"))
                        {
                            inScrollBoxBack = true;
                        }
                        else if (reader.Name.Equals("TabStripBackgroundColor"))
                        {
                            inTabStripBack = true;
                        }
                        else if (reader.Name.Equals("SheetTabUpperNormalColor"))
                        {
                            inSheetTabUpperNormal = true;
                        }
                        else if (reader.Name.Equals("SheetTabLowerNormalColor"))
                        {
                            inSheetTabLowerNormal = true;
                        }
                        else if (reader.Name.Equals("SheetTabUpperActiveColor"))
                        {
                            inSheetTabUpperActive = true;
                        }
                        else if (reader.Name.Equals("SheetTabLowerActiveColor"))
                        {
                            inSheetTabLowerActive = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonUpperNormalColor"))
                        {
                            inButtonUpperNormal = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonLowerNormalColor"))
                        {
                            inButtonLowerNormal = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonUpperActiveColor"))
                        {
                            inButtonUpperActive = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonLowerActiveColor"))
                        {
                            inButtonLowerActive = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonUpperPressedColor"))
                        {
                            inButtonUpperPressed = true;
                        }
                        else if (reader.Name.Equals("TabStripButtonLowerPressedColor"))
                        {
                            inButtonLowerPressed = true;
                        }
                        else if (reader.Name.Equals("RangeGroupBackColor"))
                        {
                            inRangeGroupBack = true;
                        }
                        else if (reader.Name.Equals("RangeGroupButtonBackColor"))
                        {
                            inRangeGroupButtonBack = true;
                        }
                        else if (reader.Name.Equals("RangeGroupLineColor"))
                        {
                            inRangeGroupLine = true;
                        }
                        else if (reader.Name.Equals("RangeGroupButtonBorderColor"))
                        {
                            inRangeGroupButtonBorder = true;
                        }
                        else if (reader.Name.Equals("ArrowColorEnabled"))
                        {
                            inArrowEnabled = true;
                        }
                        else if (reader.Name.Equals("ArrowColorDisabled"))
                        {
                            inArrowDisabled = true;
                        }
                        else if (reader.Name.Equals("SheetTabShape"))
                        {
                            inTabShape = true;
                        }
                        else if (reader.Name.Equals("ButtonStyle"))
                        {
                            inButtonStyle = true;
                        }
                        else if (reader.Name.Equals("FlatStyle"))
                        {
                            inFlatStyle = true;
                        }
                        break;
                    // Each value is parsed with Serializer.DeserializeColorValue or
                    // DeserializeEnumValue, according to the flag. If several flags were set, the
                    // earliest in this chain wins.
                    case XmlNodeType.Text:
                        if (inScrollBoxStart) this.scrollBoxStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inScrollBoxEnd) this.scrollBoxEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inTabStripBackStart) this.tabStripBackgroundStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inTabStripBackEnd) this.tabStripBackgroundEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabUpperNormalStart) this.sheetTabUpperNormalStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabUpperNormalEnd) this.sheetTabUpperNormalEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabLowerNormalStart) this.sheetTabLowerNormalStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabLowerNormalEnd) this.sheetTabLowerNormalEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabUpperHoverStart) this.sheetTabUpperActiveStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabUpperHoverEnd) this.sheetTabUpperActiveEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabLowerHoverStart) this.sheetTabLowerActiveStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabLowerHoverEnd) this.sheetTabLowerActiveEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabBorder) this.sheetTabBorderColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inFore) this.foreColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inGrayArea) this.grayAreaColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonUpperNormalStart) this.tabStripButtonUpperNormalStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonUpperNormalEnd) this.tabStripButtonUpperNormalEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonLowerNormalStart) this.tabStripButtonLowerNormalStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonLowerNormalEnd) this.tabStripButtonLowerNormalEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonUpperHoverStart) this.tabStripButtonUpperHoverStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonUpperHoverEnd) this.tabStripButtonUpperHoverEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonLowerHoverStart) this.tabStripButtonLowerHoverStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonLowerHoverEnd) this.tabStripButtonLowerHoverEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonUpperPressedStart) this.tabStripButtonUpperPressedStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonUpperPressedEnd) this.tabStripButtonUpperPressedEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonLowerPressedStart) this.tabStripButtonLowerPressedStartColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonLowerPressedEnd) this.tabStripButtonLowerPressedEndColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonBorder) this.tabStripButtonBorderColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSplitBoxBorder) this.splitBoxBorderColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSplitBoxBack) this.splitBoxBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSplitBarBack) this.splitBarBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSplitBarDark) this.splitBarDarkColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSplitBarLight) this.splitBarLightColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inScrollBoxBack) this.scrollBoxBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inTabStripBack) this.tabStripBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabUpperNormal) this.sheetTabUpperNormalColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabLowerNormal) this.sheetTabLowerNormalColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabUpperActive) this.sheetTabUpperActiveColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inSheetTabLowerActive) this.sheetTabLowerActiveColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonUpperNormal) this.tabStripButtonUpperNormalColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonLowerNormal) this.tabStripButtonLowerNormalColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonUpperActive) this.tabStripButtonUpperActiveColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonLowerActive) this.tabStripButtonLowerActiveColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonUpperPressed) this.tabStripButtonUpperPressedColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inButtonLowerPressed) this.tabStripButtonLowerPressedColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inRangeGroupBack) this.rangeGroupBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inRangeGroupButtonBack) this.rangeGroupButtonBackColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inRangeGroupLine) this.rangeGroupLineColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inRangeGroupButtonBorder) this.rangeGroupButtonBorderColor = Serializer.DeserializeColorValue(reader.Value);
                        else if (inArrowEnabled) this.arrowColorEnabled = Serializer.DeserializeColorValue(reader.Value);
                        else if (inArrowDisabled) this.arrowColorDisabled = Serializer.DeserializeColorValue(reader.Value);
                        else if (inTabShape) this.tabShape = (SheetTabShape)Serializer.DeserializeEnumValue(reader.Value, typeof(SheetTabShape));
                        else if (inButtonStyle) this.tabStripButtonStyle = (ButtonStyles)Serializer.DeserializeEnumValue(reader.Value, typeof(ButtonStyles));
                        else if (inFlatStyle) this.tabStripButtonFlatStyle = (FlatStyle)Serializer.DeserializeEnumValue(reader.Value, typeof(FlatStyle));
                        break;
                    case XmlNodeType.EndElement:
                        // A flag is cleared only when it is set and the end tag's name matches, so
                        // unrelated end tags leave the state unchanged.
                        if (inScrollBoxStart && reader.Name.Equals("ScrollBoxStartColor"))
                        {
                            inScrollBoxStart = false;
                        }
                        else if (inScrollBoxEnd && reader.Name.Equals("ScrollBoxEndColor"))
                        {
                            inScrollBoxEnd = false;
                        }
                        else if (inTabStripBackStart && reader.Name.Equals("TabStripBackGroundStartColor"))
                        {
                            inTabStripBackStart = false;
                        }
                        else if (inTabStripBackEnd && reader.Name.Equals("TabStripBackGroundEndColor"))
                        {
                            inTabStripBackEnd = false;
                        }
                        else if (inSheetTabUpperNormalStart && reader.Name.Equals("SheetTabUpperNormalStartColor"))
                        {
                            inSheetTabUpperNormalStart = false;
                        }
                        else if (inSheetTabUpperNormalEnd && reader.Name.Equals("SheetTabUpperNormalEndColor"))
                        {
                            inSheetTabUpperNormalEnd = false;
                        }
                        else if (inSheetTabLowerNormalStart && reader.Name.Equals("SheetTabLowerNormalStartColor"))
                        {
                            inSheetTabLowerNormalStart = false;
                        }
                        else if (inSheetTabLowerNormalEnd && reader.Name.Equals("SheetTabLowerNormalEndColor"))
                        {
                            inSheetTabLowerNormalEnd = false;
                        }
                        else if (inSheetTabUpperHoverStart && reader.Name.Equals("SheetTabUpperHoverStartColor"))
                        {
                            inSheetTabUpperHoverStart = false;
                        }
                        else if (inSheetTabUpperHoverEnd && reader.Name.Equals("SheetTabUpperHoverEndColor"))
                        {
                            inSheetTabUpperHoverEnd = false;
                        }
                        else if (inSheetTabLowerHoverStart && reader.Name.Equals("SheetTabLowerHoverStartColor"))
                        {
                            inSheetTabLowerHoverStart = false;
                        }
                        else if (inSheetTabLowerHoverEnd && reader.Name.Equals("SheetTabLowerHoverEndColor"))
                        {
                            inSheetTabLowerHoverEnd = false;
                        }
                        else if (inSheetTabBorder && reader.Name.Equals("SheetTabBorderColor"))
                        {
                            inSheetTabBorder = false;
                        }
                        else if (inFore && reader.Name.Equals("ForeColor"))
                        {
                            inFore = false;
                        }
                        else if (inGrayArea && reader.Name.Equals("GrayAreaColor"))
                        {
                            inGrayArea = false;
                        }
                        else if (inButtonUpperNormalStart && reader.Name.Equals("TabStripButtonUpperNormalStartColor"))
                        {
                            inButtonUpperNormalStart = false;
                        }
                        else if (inButtonUpperNormalEnd && reader.Name.Equals("TabStripButtonUpperNormalEndColor"))
                        {
                            inButtonUpperNormalEnd = false;
                        }
                        else if (inButtonLowerNormalStart && reader.Name.Equals("TabStripButtonLowerNormalStartColor"))
                        {
                            inButtonLowerNormalStart = false;
                        }
                        else if (inButtonLowerNormalEnd && reader.Name.Equals("TabStripButtonLowerNormalEndColor"))
                        {
                            inButtonLowerNormalEnd = false;
                        }
                        else if (inButtonUpperHoverStart && reader.Name.Equals("TabStripButtonUpperHoverStartColor"))
                        {
                            inButtonUpperHoverStart = false;
                        }
                        else if (inButtonUpperHoverEnd && reader.Name.Equals("TabStripButtonUpperHoverEndColor"))
                        {
                            inButtonUpperHoverEnd = false;
                        }
                        else if (inButtonLowerHoverStart && reader.Name.Equals("TabStripButtonLowerHoverStartColor"))
                        {
                            inButtonLowerHoverStart = false;
                        }
                        else if (inButtonLowerHoverEnd && reader.Name.Equals("TabStripButtonLowerHoverEndColor"))
                        {
                            inButtonLowerHoverEnd = false;
                        }
                        else if (inButtonUpperPressedStart && reader.Name.Equals("TabStripButtonUpperPressedStartColor"))
                        {
                            inButtonUpperPressedStart = false;
                        }
                        else if (inButtonUpperPressedEnd && reader.Name.Equals("TabStripButtonUpperPressedEndColor"))
                        {
                            inButtonUpperPressedEnd = false;
                        }
                        else if (inButtonLowerPressedStart && reader.Name.Equals("TabStripButtonLowerPressedStartColor"))
                        {
                            inButtonLowerPressedStart = false;
                        }
                        else if (inButtonLowerPressedEnd && reader.Name.Equals("TabStripButtonLowerPressedEndColor"))
                        {
                            inButtonLowerPressedEnd = false;
                        }
                        else if (inButtonBorder && reader.Name.Equals("TabStripButtonBorderColor"))
                        {
                            inButtonBorder = false;
                        }
                        else if (inSplitBoxBorder && reader.Name.Equals("SplitBoxBorderColor"))
                        {
                            inSplitBoxBorder = false;
                        }
                        else if (inSplitBoxBack && reader.Name.Equals("SplitBoxBackgroundColor"))
                        {
                            inSplitBoxBack = false;
                        }
                        else if (inSplitBarBack && reader.Name.Equals("SplitBarBackgroundColor"))
                        {
                            inSplitBarBack = false;
                        }
                        else if (inSplitBarDark && reader.Name.Equals("SplitBarDarkColor"))
                        {
                            inSplitBarDark = false;
                        }
                        else if (inSplitBarLight && reader.Name.Equals("SplitBarLightColor"))
                        {
                            inSplitBarLight = false;
                        }
                        else if (inScrollBoxBack && reader.Name.Equals("ScrollBoxBackgroundColor"))
                        {
                            inScrollBoxBack = false;
                        }
                        else if (inTabStripBack && reader.Name.Equals("TabStripBackgroundColor"))
                        {
                            inTabStripBack = false;
                        }
                        else if (inSheetTabUpperNormal && reader.Name.Equals("SheetTabUpperNormalColor"))
                        {
                            inSheetTabUpperNormal = false;
                        }
                        else if (inSheetTabLowerNormal && reader.Name.Equals("SheetTabLowerNormalColor"))
                        {
                            inSheetTabLowerNormal = false;
                        }
                        else if (inSheetTabUpperActive && reader.Name.Equals("SheetTabUpperActiveColor"))
                        {
                            inSheetTabUpperActive = false;
                        }
                        else if (inSheetTabLowerActive && reader.Name.Equals("SheetTabLowerActiveColor"))
                        {
                            inSheetTabLowerActive = false;
                        }
                        else if (inButtonUpperNormal && reader.Name.Equals("TabStripButtonUpperNormalColor"))
                        {
                            inButtonUpperNormal = false;
                        }
                        else if (inButtonLowerNormal && reader.Name.Equals("TabStripButtonLowerNormalColor"))
                        {
                            inButtonLowerNormal = false;
                        }
                        else if (inButtonUpperActive && reader.Name.Equals("TabStripButtonUpperActiveColor"))
                        {
                            inButtonUpperActive = false;
                        }
                        else if (inButtonLowerActive && reader.Name.Equals("TabStripButtonLowerActiveColor"))
                        {
                            inButtonLowerActive = false;
                        }
                        else if (inButtonUpperPressed && reader.Name.Equals("TabStripButtonUpperPressedColor"))
                        {
                            inButtonUpperPressed = false;
                        }
                        else if (inButtonLowerPressed && reader.Name.Equals("TabStripButtonLowerPressedColor"))
                        {
                            inButtonLowerPressed = false;
                        }
                        else if (inRangeGroupBack && reader.Name.Equals("RangeGroupBackColor"))
                        {
                            inRangeGroupBack = false;
                        }
                        else if (inRangeGroupButtonBack && reader.Name.Equals("RangeGroupButtonBackColor"))
                        {
                            inRangeGroupButtonBack = false;
                        }
                        else if (inRangeGroupLine && reader.Name.Equals("RangeGroupLineColor"))
                        {
                            inRangeGroupLine = false;
                        }
                        else if (inRangeGroupButtonBorder && reader.Name.Equals("RangeGroupButtonBorderColor"))
                        {
                            inRangeGroupButtonBorder = false;
                        }
                        else if (inArrowEnabled && reader.Name.Equals("ArrowColorEnabled"))
                        {
                            inArrowEnabled = false;
                        }
                        else if (inArrowDisabled && reader.Name.Equals("ArrowColorDisabled"))
                        {
                            inArrowDisabled = false;
                        }
                        else if (inTabShape && reader.Name.Equals("SheetTabShape"))
                        {
                            inTabShape = false;
                        }
                        else if (inButtonStyle && reader.Name.Equals("ButtonStyle"))
                        {
                            inButtonStyle = false;
                        }
                        else if (inFlatStyle && reader.Name.Equals("FlatStyle"))
                        {
                            inFlatStyle = false;
                        }
                        break;
                }
            }
            // The result does not report which elements were found. Fields with no matching
            // element keep their current values.
            return true;
        }

        #endregion
    }
#endregion
}
