using System;
using System.Xml;
using System.Drawing;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Text;
using FarPoint.Win;



namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Base class for special rendering of flat style table cell which is base to column header and row header cell.
    /// </summary>
    [Browsable(false)]
    public abstract class BaseHeaderFlatStyleRenderer : ColumnHeaderRenderer, IRangeSelectionRenderer, IRenderer, IRenderCellGridLine, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// Specifies whether the grid line color will be displayed in the special active color when the cell is active.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [FpDescription("FlatHeaderRendererBase.IsGridLineGradientRevert")]
        internal bool IsGridLineGradientRevert
        {
            get
            {
                return this._isGridLineGradientRevert;
            }
            set
            {
                this._isGridLineGradientRevert = value;
            }
        }

        /// <summary>
        /// Get or set if and only if cell is active, the color to use for table cells or column headers text.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "33, 115, 70")]
        [FpDescription("FlatHeaderRendererBase.ActiveForeColor")]
        public Color ActiveForeColor
        {
            get
            {
                return this._activeForeColor;
            }
            set
            {
                this._activeForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets current cell's specific grid line color.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "33, 115, 70")]
        [FpDescription("FlatHeaderRendererBase.BottomLineActiveColor")]
        internal Color BottomLineActiveColor
        {
            get
            {
                return this._bottomLineActiveColor;
            }
            set
            {
                this._bottomLineActiveColor = value;
            }
        }
        

        /// <summary>
        /// Gets or sets the color of flat renderer cell's background when selection range contains the target cell.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "225, 225, 225")]
        [FpDescription("FlatHeaderRendererBase.ContainSelectBackColor")]
        public Color ContainSelectBackColor
        {
            get
            {
                return this._ctBackCol;
            }
            set
            {
                this._ctBackCol = value;
            }
        }        

        /// <summary>
        /// Gets or sets the color of flat header renderer cell's grid lines.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "212, 212, 212")]
        [FpDescription("FlatHeaderRendererBase.GridLineNormalColor")]
        public Color GridLineNormalColor
        {
            get
            {
                return this._normalGridLineColor;
            }
            set
            {
                this._normalGridLineColor = value;
            }
        }        

        /// <summary>
        /// Gets or sets the color of flat header renderer cell's grid lines when the cell is active.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "179, 179, 179")]
        [FpDescription("FlatHeaderRendererBase.GridLineActiveColor")]
        public Color GridLineActiveColor
        {
            get
            {
                return this._activeGridLineColor;
            }
            set
            {
                this._activeGridLineColor = value;
            }
        }       

        /// <summary>
        /// Gets or sets the color of flat header renderer cell's background When the mouse hovers over the cell and if the cell is active.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "159, 213, 183")]
        [FpDescription("FlatHeaderRendererBase.ActiveMouseOverBackColor")]
        public Color ActiveMouseOverBackColor
        {
            get
            {
                return this._activeMouseOverBackColor;
            }
            set
            {
                this._activeMouseOverBackColor = value;
            }
        }       

        /// <summary>
        /// Gets or sets the color of target cell's background if the cell is active.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "211, 240, 224")]
        [FpDescription("FlatHeaderRendererBase.ActiveSelectedBackColor")]
        public Color ActiveSelectedBackColor
        {
            get
            {
                return this._activeSelectedBackColor;
            }
            set
            {
                this._activeSelectedBackColor = value;
            }
        }        

        /// <summary>
        /// Gets or sets the color of the column header and row header cell.
        /// </summary>
        /// <remarks>
        /// Spread can display column header and row header cells in a color other than default gray.<br />
        /// You can set the color of the flat style cells using me property.
        /// </remarks>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "")]
        [FpDescription("FlatHeaderRendererBase.NormalBackgroundColor")]
        public Color NormalBackgroundColor
        {
            get
            {
                return this._normalBackgroundColor;
            }
            set
            {
                this._normalBackgroundColor = value;
            }
        }        

        /// <summary>
        /// Gets or sets the font style for the target cell if it is active.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(System.Drawing.FontStyle), "Bold")]
        [FpDescription("FlatHeaderRendererBase.ActiveFontStyle")]
        public FontStyle ActiveFontStyle
        {
            get
            {
                return this._activeFontStyle;
            }
            set
            {
                this._activeFontStyle = value;
            }
        }        

        //Dark slate green : Theme color = RGB 33, 115, 70.
        static Color _forDef = Color.FromArgb(33, 115, 70);
        /// <summary>
        /// Each instance field starts from the static default stored next to it. GetObjectData and
        /// Serialize compare against those same statics, so a default changed here changes both the
        /// initial value and what counts as "not worth saving".
        /// </summary>
        Color _activeForeColor = _forDef;

        static Color _bottomLineActiveDefault = Color.FromArgb(33, 115, 70);
        Color _bottomLineActiveColor = _bottomLineActiveDefault;

        static Color _ctBackColDef = Color.FromArgb(225, 225, 225);
        Color _ctBackCol = _ctBackColDef;

        static Color _normalGridLineColorDef = Color.FromArgb(212, 212, 212);
        Color _normalGridLineColor = _normalGridLineColorDef;

        static Color _activeGridLineColorDef = Color.FromArgb(179, 179, 179);
        Color _activeGridLineColor = _activeGridLineColorDef;

        static Color _activeMouseOverBackColorDef = Color.FromArgb(159, 213, 183);
        Color _activeMouseOverBackColor = _activeMouseOverBackColorDef;

        static Color _activeSelectedBackColorDef = Color.FromArgb(211, 240, 224);
        Color _activeSelectedBackColor = _activeSelectedBackColorDef;

        /// <summary>
        /// Color.Empty here means no flat background of its own. PaintBackground then falls back to
        /// appearance.BackColor, and NormalBackgroundColor is written out only once this has been
        /// set.
        /// </summary>
        Color _normalBackgroundColor = Color.Empty;
        FontStyle _activeFontStyle = FontStyle.Bold;

        bool _isGridLineGradientRevert = false;

        /// <summary>
        /// When true, PaintCell skips the underline drawn beneath selected headers. The internal
        /// constructor sets it from isRowHeader, so row headers never get that line.
        /// </summary>
        internal bool SuppressSpecialSelection;

        /// <summary>
        /// This must stay equal to the initial _activeFontStyle. Otherwise a renderer that was
        /// never changed would still write ActiveFontStyle on every save.
        /// </summary>
        static FontStyle _activeFontStyleDef = FontStyle.Bold;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public BaseHeaderFlatStyleRenderer()
            : base()
		{
		}

        /// <summary>
        /// isRowHeader only decides SuppressSpecialSelection. isflatLook is passed to the base
        /// renderer unchanged.
        /// </summary>
        internal BaseHeaderFlatStyleRenderer(bool isRowHeader, bool? isflatLook)
            : base(isflatLook)
        {
            this.SuppressSpecialSelection = isRowHeader;
        }

        /// <summary>
        /// Initializes a new instance of the class from serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        protected BaseHeaderFlatStyleRenderer(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // Entries are matched by name, in any order. A missing name keeps the field's default,
            // and unknown names are ignored. This matches GetObjectData, which leaves out any
            // value still at its default.
            SerializationInfoEnumerator sie = info.GetEnumerator();

            while (sie.MoveNext())
            {
                SerializationEntry cur = sie.Current;
                switch (cur.Name)
                {
                    case "ActiveForeColor":
                        // Each cast assumes the entry was written with the same type by
                        // GetObjectData. A value of another type throws InvalidCastException.
                        this._activeForeColor = (Color)cur.Value;
                        break;
                    case "BottomLineActiveColor":
                        this._bottomLineActiveColor = (Color)cur.Value;
                        break;
                    case "IsGridLineGradientRevert":
                        this._isGridLineGradientRevert = (bool)cur.Value;
                        break;
                    case "ContainSelectBackColor":
                        this._ctBackCol = (Color)cur.Value;
                        break;
                    case "GridLineNormalColor":
                        this._normalGridLineColor = (Color)cur.Value;
                        break;
                    case "GridLineActiveColor":
                        this._activeGridLineColor = (Color)cur.Value;
                        break;
                    case "ActiveMouseOverBackColor":
                        this._activeMouseOverBackColor = (Color)cur.Value;
                        break;
                    case "ActiveSelectedBackColor":
                        this._activeSelectedBackColor = (Color)cur.Value;
                        break;
                    case "NormalBackgroundColor":
                        this._normalBackgroundColor = (Color)cur.Value;
                        break;
                    case "ActiveFontStyle":
                        this._activeFontStyle = (FontStyle)cur.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Colors are compared with ToArgb so that a named color and an ARGB color with the
            // same channels count as equal. For example, Color.FromArgb(33, 115, 70) matches
            // _forDef and is not written.
            if (this._activeForeColor.ToArgb() != _forDef.ToArgb())
            {
                info.AddValue("ActiveForeColor", this._activeForeColor);
            }
            if (this._bottomLineActiveColor.ToArgb() != _bottomLineActiveDefault.ToArgb())
            {
                info.AddValue("BottomLineActiveColor", this._bottomLineActiveColor);
            }
            // Only true is written, because false is the default the constructor starts from.
            if (this._isGridLineGradientRevert)
            {
                info.AddValue("IsGridLineGradientRevert", this._isGridLineGradientRevert);
            }
            if (this._ctBackCol.ToArgb() != _ctBackColDef.ToArgb())
            {
                info.AddValue("ContainSelectBackColor", this._ctBackCol);
            }
            if (this._normalGridLineColor.ToArgb() != _normalGridLineColorDef.ToArgb())
            {
                info.AddValue("GridLineNormalColor", this._normalGridLineColor);
            }
            if (this._activeGridLineColor.ToArgb() != _activeGridLineColorDef.ToArgb())
            {
                info.AddValue("GridLineActiveColor", this._activeGridLineColor);
            }
            if (this._activeMouseOverBackColor.ToArgb() != _activeMouseOverBackColorDef.ToArgb())
            {
                info.AddValue("ActiveMouseOverBackColor", this._activeMouseOverBackColor);
            }
            if (this._activeSelectedBackColor.ToArgb() != _activeSelectedBackColorDef.ToArgb())
            {
                info.AddValue("ActiveSelectedBackColor", this._activeSelectedBackColor);
            }
            // Empty is the default, so any set color is saved. This includes one whose ARGB value
            // is zero, because IsEmpty is not an ARGB test.
            if (!this._normalBackgroundColor.IsEmpty)
            {
                info.AddValue("NormalBackgroundColor", this._normalBackgroundColor);
            }
            if (this._activeFontStyle != _activeFontStyleDef)
            {
                info.AddValue("ActiveFontStyle", this._activeFontStyle);
            }
        }

        /// <summary>
        /// Draws the visual representation of a cell (spreadsheet cell, column header, etc.) using the specified styles.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object used to draw the interface element.</param>
        /// <param name="r">The System.Drawing.Rectangle structure that represents the dimensions of the cell.</param>
        /// <param name="appearance">The appearance to use when painting the associated Element</param>
        /// <param name="value">The value of the cell.</param>        
        /// <param name="isSelected">Indicates whether cell is selected.</param>
        /// <param name="isLocked">Indicates whether cell is locked.</param>
        /// <param name="zoomFactor"><see cref="System.Single"/> value which indicated zoom factor (same as the one on <see cref="FarPoint.Win.Spread.Sheet.ZoomFactor"/>).</param>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // The base cell is painted inside the margin-adjusted rectangle. The grid lines and
            // underline below use the full r, so they land in the margin strip the base paint left
            // untouched.
            Rectangle cellRect = AdjustCellBounds(r, appearance);

            //Decide if the active color applies to the cell by active or selected.              
            bool showActiveSelection = appearance.ShowActive || appearance.ContainsSelection;            

            // Paint order matters here. Background and text go first, then grid lines, then the
            // underline. Drawing the lines before the base paint would let the fill cover them.
            base.PaintCell(g, cellRect, appearance, value, isSelected, isLocked, zoomFactor);

            // A focused header gets no grid line or underline.
            if (appearance.IsFocused == false)
            {
                PaintCellGridLine(g, r.X, r.Y, r.Width, r.Height, appearance);
                // The underline is drawn after the grid line, so it sits on top of the bottom grid
                // line where the two overlap.
                if (this.SuppressSpecialSelection == false) //Row header doesn't have a line drawn over the grid line. Special active selection applies to column headers only.
                {
                    PaintSpecialActiveSelection(g, r, this._bottomLineActiveColor, appearance);
                }
            }
        }

        /// <summary>
        /// Paints the cell grid line.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="x">The X.</param>
        /// <param name="y">The Y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="appearance">The appearance.</param>
        public virtual void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
        {            
        }

        /// <summary>
        /// Draws the visual background of the element for specified element style.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object to draw lines and curves.</param>
        /// <param name="useXpStyles">Indicatible if it is changed with using xp style. ("true" is changed.)</param>
        /// <param name="toscreen">Indicatible if it is drawn to screen. (false is "imprinted") to a printer, the screen buffer, or a memory buffer.</param>
        /// <param name="pressed">Indicatible if column was pressed.</param>
        /// <param name="focus">Indicatible if it is changed with "focus"-effect as return value.</param>
        /// <param name="r">Element's rectangle (this.Bounds).</param>
        /// <param name="dpx">x-scale of dpi.</param>
        /// <param name="dpy">y-scale of dpi.</param>
        /// <param name="style">indicatible the visual style of a control along with the current visual style of the operating system.</param>
        /// <param name="rightToLeft">Indicatible if it is RightToLeft (RTL).</param>
        /// <param name="backColor">it is type that description storage and expression of ColorRGBA.</param>
        protected override void PaintBackground(Graphics g, ref bool useXpStyles, bool toscreen, bool pressed, bool focus, Rectangle r, int dpx, int dpy, VisualStyles style, bool rightToLeft, Color backColor)
        {
            // useXpStyles is passed by reference and always overwritten here. The caller sees the
            // result for the current visual-style state, whatever value it passed in.
            useXpStyles = VisualStyle.UseVisualStyles(Application.VisualStyleState, style);
                        
            SolidBrush brs = null;
            
            //Determine back color for different cell situation
            if (appearance.MouseOver)
            {
                // Each state's appearance color takes priority over the renderer's own property
                // when it is set. Hover uses BorderHighlightColor, active uses BorderColor, and
                // contained-in-selection uses BorderShadowColor.
                if (!appearance.BorderHighlightColor.IsEmpty)
                {
                    brs = new SolidBrush(appearance.BorderHighlightColor);
                }
                else
                {
                    //Theme Color.
                    if (this.ActiveMouseOverBackColor.R == 33 && this.ActiveMouseOverBackColor.G == 115 && this.ActiveMouseOverBackColor.B == 70)
                    {
                        // When the hover color is exactly the theme green (33, 115, 70), a darker
                        // green is used for the fill. The check looks only at R, G and B, so alpha
                        // is ignored.
                        brs = new SolidBrush(Color.FromArgb(10, 99, 50));
                    }
                    else
                    {
                        brs = new SolidBrush(this.ActiveMouseOverBackColor);
                    }
                }
            }
            else if (appearance.ShowActive)
            {
                // The order of the branches sets priority: mouse-over first, then active, then
                // contained in selection, then the flat background, then the appearance back
                // color. A header that is both hovered and active is painted with the hover color.
                Color actionWithoutMouseOverBackColor = appearance.BorderColor.IsEmpty ? this.ActiveSelectedBackColor
                                                            : appearance.BorderColor;
                brs = new SolidBrush(actionWithoutMouseOverBackColor);
            }
            else if (appearance.ContainsSelection)
            {
                Color activeSelectedColor = appearance.BorderShadowColor.IsEmpty ? this.ContainSelectBackColor
                                                    : appearance.BorderShadowColor;

                brs = new SolidBrush(activeSelectedColor);
            }
            else if (!this._normalBackgroundColor.IsEmpty)
            {
                Color backgroundColor = this._normalBackgroundColor;
                // Only this branch converts the color to grayscale. The state colors above are
                // used as they are even when IsGrayscale is set.
                brs = new SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(backgroundColor) : backgroundColor);
            }
            else
            {
                brs = new SolidBrush(appearance.BackColor);
            }

            bool resetClip = false;
            // The old clip is captured before any change so it can be put back after the fill.
            // This keeps the clip from leaking into later painting on the same Graphics.
            System.Drawing.RectangleF oldClip = g.ClipBounds;

            if (!appearance.IsFocused)
            {
                if (appearance.IsDropped || appearance.IsActive)
                {
                    // With no margins, the fill uses r unchanged and the clip is not touched.
                    int[] margins = CellMargins;
                    if (margins != null)
                    {
                        // Margins are read in the order left, top, right, bottom. The array must
                        // hold at least four entries.
                        int leftMargin = margins[0];
                        int topMargin = margins[1];
                        int rightMargin = margins[2];
                        int bottomMargin = margins[3];
                        resetClip = true;
                        // r is first cut down to the current clip, then widened or heightened by
                        // the margins. The fill can therefore reach into the margin strips but not
                        // past the visible area.
                        r.Intersect(Rectangle.Round(oldClip));
                        if (appearance.IsDropped)
                        {
                            // For example, with margins {0, 0, 1, 1} and a dropped header 100
                            // pixels wide, the fill becomes 101 pixels wide. In right-to-left
                            // layout it is also shifted one pixel left.
                            r.Width = r.Width + leftMargin + rightMargin;
                            if (appearance.RightToLeft)
                            {
                                r.Offset(-rightMargin, 0);
                            }
                        }
                        if (appearance.IsActive)
                        {
                            // An active header grows by the top plus bottom margins, so its fill
                            // also covers the strip where the bottom grid line is drawn.
                            r.Height = r.Height + topMargin + bottomMargin;
                        }

                        g.SetClip(r);
                    }
                }
            }

            g.FillRectangle(brs, RectangleClamp.ClampRectangle(r));            
            // The brush is created in every branch above, so it is never null here.
            brs.Dispose();            
            if (resetClip)
            {
                g.SetClip(oldClip);
            }
        }        

        /// <summary>
        /// Render the header of target column
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object to draw lines and curves. </param>
        /// <param name="r">Column rectangle to draw (not column header)</param>
        /// <param name="rectTextIn">Text rectangle to draw column's contents.</param>
        /// <param name="backColor">it is type that description storage and expression of ColorRGBA</param>
        /// <param name="foreColor">Storage of fore color</param>
        /// <param name="font">The font to use for rendering the text.</param>
        /// <param name="halign">The horizontal alignment of text on a control</param>
        /// <param name="valign">The vertical alignment of text on a control</param>
        /// <param name="pressed">Indicates whether pressed. To return value, if it is true, display image(pictDown) instead of text(textDown).</param>
        /// <param name="focus">The horizontal alignment of a picture on a control. To return value, if it is true, paint with focus-effect.</param>
        /// <param name="text">Text that storage element's text.</param>
        /// <param name="textDown"> Text that storage element's text (when pressed is true).</param>
        /// <param name="nAlign">Both text and image relative to the control.</param>
        /// <param name="textOrientation">Rotation angle of a text on a control.</param>
        /// <param name="wordWrap">Specifying whether text wraps to next line in colum header.</param>
        /// <param name="shadowSize">The size of drop shadow drawing.</param>
        /// <param name="darkColor">Dark colors to approximate 3-d shading.</param>
        /// <param name="lightColor">Bright colors to approximate 3-d shading.</param>
        /// <param name="pictUp">image that an element renders in normal appearance state.</param>
        /// <param name="pictDown">image that an element renders in pressed state.</param>
        /// <param name="bLocked">Indicatible if cell is locked; Element may be inactive (data cell) or can't be pressed (column header cell).</param>
        /// <param name="prefix">Specifying the character that is used as an ampersand.</param>
        /// <param name="style">Specifies the appearance of the outer edge of the control.</param>
        /// <param name="mouseOver">Indicatible if mouse pointer is over a cell.</param>
        /// <param name="rightToLeft">Indicatible if it is RightToLeft (RTL).</param>
        /// <param name="appearance">Specifies how cell is drawn in its painting logic.</param>
        /// <param name="textRotationAngle">The angle that text should be rotated.</param>
        /// <param name="zoomFactor"><see cref="System.Single"/> value which is same as the one on <see cref="FarPoint.Win.Spread.Sheet.ZoomFactor"/>.</param>
        /// <remarks>
        /// Column header will be displayed in either active color or inactive color depending on its position in flat style rendering.
        /// </remarks>
        public override void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn, Color backColor, Color foreColor, Font font, HorizontalAlignment halign,
           VerticalAlignment valign, bool pressed, bool focus, string text, string textDown, ButtonTextAlign nAlign, TextOrientation textOrientation,
           bool wordWrap, int shadowSize, Color darkColor, Color lightColor, Image pictUp, Image pictDown, bool bLocked, System.Drawing.Text.HotkeyPrefix prefix,
           VisualStyles style, bool mouseOver, bool rightToLeft, Appearance appearance, double textRotationAngle, float zoomFactor)
        {
            // The fore color follows the same priority as the background: hover, then active, then
            // contained in selection. In each state the matching appearance color (HoverColor,
            // FocusColor, PressedColor) wins over ActiveForeColor.
            bool showActiveSelection = appearance.ShowActive || appearance.ContainsSelection;
            Font activeFont = null;

            #region Determine fore color                                    
            if (mouseOver)
            {
                if (!appearance.HoverColor.IsEmpty)
                {
                    foreColor = appearance.HoverColor;
                }
                else if (showActiveSelection)
                {
                    // A hover without active or selection state keeps the foreColor that was
                    // passed in.
                    foreColor = this.ActiveForeColor;
                }
            }
            else if (appearance.ShowActive)
            {
                if (!appearance.FocusColor.IsEmpty)
                {
                    foreColor = appearance.FocusColor;
                }
                else if (showActiveSelection)
                {
                    foreColor = this.ActiveForeColor;
                }
            }
            else if (appearance.ContainsSelection)
            {
                if (!appearance.PressedColor.IsEmpty)
                {
                    foreColor = appearance.PressedColor;
                }
                else if (showActiveSelection)
                {
                    foreColor = this.ActiveForeColor;
                }
            }
            #endregion

            #region Determine font to override default font                
            if (showActiveSelection && !string.IsNullOrEmpty(text))
            {
                // The copy uses ActiveFontStyle. The copy exists only for active or selected headers
                // with text, and it is disposed after painting. The caller's font is never disposed.
                activeFont = new Font(font.Name, font.Size, this.ActiveFontStyle, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
            }
            #endregion

            // Forcing focus off keeps the base renderer from adding its focus effect over the
            // color chosen in PaintBackground.
            focus = false; //3. In flat style, background color is determined by the color override. Not by focus.

            // activeFont ?? font passes the copy when one was made and the original otherwise.
            base.PaintHeader(g, r, rectTextIn, backColor, foreColor, activeFont ?? font, halign, valign, pressed, focus, text, textDown, nAlign, textOrientation,
            wordWrap, shadowSize, darkColor, lightColor, pictUp, pictDown, bLocked, prefix, style, mouseOver, rightToLeft, appearance, textRotationAngle, zoomFactor);

            if (activeFont != null)
            {
                activeFont.Dispose();
            }
        }

        /// <summary>
        /// Paints special active selection which applies to column header only.
        /// </summary>
        /// <param name="g">The System.Drawing.Graphics object to draw lines and curves. </param>
        /// <param name="r">The System.Drawing.Rectangle structure that represents the dimensions of the cell.</param>
        /// <param name="color">Color by which active selection is indicated.</param>
        /// <param name="appearance">The appearance to use when painting the associated Element.</param>
        protected virtual void PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
        {
        }

        /// <summary>
        /// Gets the special active selection region.
        /// </summary>
        /// <param name="r">The r.</param>
        /// <param name="appearance">The appearance.</param>
        protected virtual Region GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
        {
            // The base class has no underline region. Subclasses that draw one in
            // PaintSpecialActiveSelection should return the matching region here.
            return null;
        }
                
        /// <summary>
        /// The explicit interface members forward to the virtual methods, so overrides in
        /// subclasses are reached through IRangeSelectionRenderer as well.
        /// </summary>
        void IRangeSelectionRenderer.PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
        {
            PaintSpecialActiveSelection(g, r, color, appearance);
        }

        Region IRangeSelectionRenderer.GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
        {
            return GetPaintSpecialActiveSelectionRegion(r, appearance);
        }

        /// <summary>
        /// Saves settings of "FlatColumnHeaderRender" (Serialize method)
        /// </summary>
        /// <param name="w">xml file stream writer</param>
        /// <returns>If it is success serialize (default = true)</returns>
        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            return Serialize(w);
        }

        /// <summary>
        /// Saves settings of "FlatColumnHeaderRender" (FlatColumnHeaderRender method)
        /// </summary>
        /// <param name="w">xml file stream writer</param>
        /// <returns>If it is success serialize (default = true)</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool Serialize(XmlTextWriter w)
        {
            // The base settings are written first, and Deserialize reads the base part first too.
            // The two must stay in the same order.
            base.Serialize(w);

            // Only values that differ from their defaults are written, with the same tests
            // GetObjectData uses. Unlike GetObjectData, IsGridLineGradientRevert is never written
            // to XML, so a loaded renderer keeps that flag at its default.
            if (this._activeForeColor.ToArgb() != _forDef.ToArgb())
            {
                Serializer.SerializeColor(this._activeForeColor, "ActiveForeColor", w);
            }
            if (this._bottomLineActiveColor.ToArgb() != _bottomLineActiveDefault.ToArgb())
            {
                Serializer.SerializeColor(this._bottomLineActiveColor, "BottomLineActiveColor", w);
            }
            if (this._ctBackCol.ToArgb() != _ctBackColDef.ToArgb())
            {
                Serializer.SerializeColor(this._ctBackCol, "ContainSelectBackColor", w);
            }
            if (this._normalGridLineColor.ToArgb() != _normalGridLineColorDef.ToArgb())
            {
                Serializer.SerializeColor(this._normalGridLineColor, "GridLineNormalColor", w);
            }
            if (this._activeGridLineColor.ToArgb() != _activeGridLineColorDef.ToArgb())
            {
                Serializer.SerializeColor(this._activeGridLineColor, "GridLineActiveColor", w);
            }
            if (this._activeMouseOverBackColor.ToArgb() != _activeMouseOverBackColorDef.ToArgb())
            {
                Serializer.SerializeColor(this._activeMouseOverBackColor, "ActiveMouseOverBackColor", w);
            }
            if (this._activeSelectedBackColor.ToArgb() != _activeSelectedBackColorDef.ToArgb())
            {
                Serializer.SerializeColor(this._activeSelectedBackColor, "ActiveSelectedBackColor", w);
            }
            if (!this._normalBackgroundColor.IsEmpty)
            {
                Serializer.SerializeColor(this._normalBackgroundColor, "NormalBackgroundColor", w);
            }
            if (this._activeFontStyle != _activeFontStyleDef)
            {
                Serializer.SerializeEnum(this._activeFontStyle, "ActiveFontStyle", w);
            }

            return true;
        }

        /// <summary>
        /// Loads the settings of "FlatColumnHeaderRender" (Deserialize method)
        /// </summary>
        /// <param name="r">xml file stream reader</param>
        /// <returns>Default = true</returns>
        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            return Deserialize(r);
        }
        /// <summary>
        /// Loads the settings of "FlatColumnHeaderRender" (Deserialize method)
        /// </summary>
        /// <param name="r">xml file stream reader</param>
        /// <returns>Default = true</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override bool Deserialize(XmlNodeReader r)
        {
            // After the base has read its part, the reader moves on through the elements of this
            // renderer.
            base.Deserialize(r);

            // Parsing all the nodes
            bool bContinue_ = true;
            // looking for particular Nodes
            bool bActiveForeColor = false;
            // Each flag is true only between an element's start tag and its end tag. A text node
            // sets every field whose flag is on at that moment.
            bool bBottomLineActiveColor = false;
            bool bContainSelectBackColor = false;
            bool bGridLineNormalColor = false;
            bool bGridLineActiveColor = false;
            bool bActiveMouseOverBackColor = false;
            bool bActiveSelectedBackColor = false;
            bool bNormalBackgroundColor = false;
            bool bActiveFontStyle = false;

            while (true)
            {
                // The loop also ends when the reader runs out of nodes, so XML missing some or all
                // elements still returns true and leaves the unread fields unchanged.
                if (bContinue_ && !r.Read())
                    break;
                bContinue_ = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Names are matched exactly and are case-sensitive. Unknown elements are
                        // skipped.
                        if (r.Name.Equals("ActiveForeColor")) bActiveForeColor = true;

                        if (r.Name.Equals("BottomLineActiveColor")) bBottomLineActiveColor = true;

                        if (r.Name.Equals("ContainSelectBackColor")) bContainSelectBackColor = true;

                        if (r.Name.Equals("GridLineNormalColor")) bGridLineNormalColor = true;

                        if (r.Name.Equals("GridLineActiveColor")) bGridLineActiveColor = true;

                        if (r.Name.Equals("ActiveMouseOverBackColor")) bActiveMouseOverBackColor = true;

                        if (r.Name.Equals("ActiveSelectedBackColor")) bActiveSelectedBackColor = true;

                        if (r.Name.Equals("NormalBackgroundColor")) bNormalBackgroundColor = true;

                        if (r.Name.Equals("ActiveFontStyle")) bActiveFontStyle = true;
                        break;

                    case XmlNodeType.Text:
                        if (bActiveForeColor == true) { this._activeForeColor = Serializer.DeserializeColorValue(r.Value); }
                        if (bBottomLineActiveColor == true) { this._bottomLineActiveColor = Serializer.DeserializeColorValue(r.Value); }
                        if (bContainSelectBackColor == true) { this._ctBackCol = Serializer.DeserializeColorValue(r.Value); }
                        if (bGridLineNormalColor == true) { this._normalGridLineColor = Serializer.DeserializeColorValue(r.Value); }
                        if (bGridLineActiveColor == true) { this._activeGridLineColor = Serializer.DeserializeColorValue(r.Value); }
                        if (bActiveMouseOverBackColor == true) { this._activeMouseOverBackColor = Serializer.DeserializeColorValue(r.Value); }
                        if (bActiveSelectedBackColor == true) { this._activeSelectedBackColor = Serializer.DeserializeColorValue(r.Value); }
                        if (bNormalBackgroundColor == true) { this._normalBackgroundColor = Serializer.DeserializeColorValue(r.Value); }
                        // The enum text is parsed as FontStyle. Combined styles are accepted if
                        // DeserializeEnumValue accepts them.
                        if (bActiveFontStyle == true) { this._activeFontStyle = (FontStyle)Serializer.DeserializeEnumValue(r.Value, typeof(FontStyle)); }
                        break;

                    case XmlNodeType.EndElement:
                        // The flag is cleared only on the matching end tag, so text nested under
                        // another element is not taken for this value.
                        if (bActiveForeColor == true && r.Name.Equals("ActiveForeColor"))
                            bActiveForeColor = false;

                        if (bBottomLineActiveColor == true && r.Name.Equals("BottomLineActiveColor"))
                            bBottomLineActiveColor = false;

                        if (bContainSelectBackColor == true && r.Name.Equals("ContainSelectBackColor"))
                            bContainSelectBackColor = false;

                        if (bGridLineNormalColor == true && r.Name.Equals("GridLineNormalColor"))
                            bGridLineNormalColor = false;

                        if (bGridLineActiveColor == true && r.Name.Equals("GridLineActiveColor"))
                            bGridLineActiveColor = false;

                        if (bActiveMouseOverBackColor == true && r.Name.Equals("ActiveMouseOverBackColor"))
                            bActiveMouseOverBackColor = false;

                        if (bActiveSelectedBackColor == true && r.Name.Equals("ActiveSelectedBackColor"))
                            bActiveSelectedBackColor = false;

                        if (bNormalBackgroundColor == true && r.Name.Equals("NormalBackgroundColor"))
                            bNormalBackgroundColor = false;

                        if (bActiveFontStyle == true && r.Name.Equals("ActiveFontStyle"))
                        {
                            bActiveFontStyle = false;
                            // The end of ActiveFontStyle stops reading right away. That element is
                            // treated as the last of this renderer's settings. If it is absent,
                            // the loop reads on until the reader ends.
                            return true;
                        }
                        break;
                }

            }

            return true;
        }


    }
}
