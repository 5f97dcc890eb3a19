using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a low level enhanced renderer for a vertical or horizontal scroll bar of a viewport.
    /// </summary>
    /// <seealso cref="IScrollBarRenderer"/>
    /// <seealso cref="ScrollBarRenderer"/>
    [Serializable, TypeConverter(typeof(ScrollBarRendererConverter)), DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class EnhancedScrollBarRenderer : IScrollBarRenderer, ICloneable, ISerializeSupport
    {
        #region Constant - Colors

        private const int Control_BackColor = 195;
        private const int Control_ControlBackColor = 195;
        private const int Control_BackgroundColor = 195;

        // Adjustment for the outer edge band of a gradient
        private const int Arrow_ForeColor = 115;
        // Adjustment for the closing band of a gradient
        private const int Arrow_HotForeColor = 230;
        // Adjustment for the colors of disabled elements
        private const int Arrow_SelectedForeColor = 80;

        #endregion

        #region Constant - Scales

        // Width of the triangle that appears within vertical scroll arrow buttons (unit : pixel).
        private const int VERTICALARROW_TRIANGLE_WIDTH = 9;
        /// <summary>
        /// The pixel sizes below scale by horizontal DPI over 96 and are truncated. At 144 DPI, 9
        /// becomes 13 (13.5 truncated) and 5 becomes 7.
        /// </summary>
        internal int V_TRIANGLE_WIDTH_DPI { get { return (int)(VERTICALARROW_TRIANGLE_WIDTH * DPIUtils.CurrentDPI.Width / 96); } }
        
        // Height of the triangle that appears within vertical scroll arrow buttons
        private const int VERTICALARROW_TRIANGLE_HEIGHT = 5;
        internal int V_TRIANGLE_HEIGHT_DPI { get { return (int)(VERTICALARROW_TRIANGLE_HEIGHT * DPIUtils.CurrentDPI.Width / 96); } }
        
        // Width of the triangle that appears within horizontal scroll arrow buttons
        private const int HORIZONTALARROW_TRIANGLE_WIDTH = 5;
        internal int H_TRIANGLE_WIDTH_DPI { get { return (int)(HORIZONTALARROW_TRIANGLE_WIDTH * DPIUtils.CurrentDPI.Width / 96); } }

        // Height of the triangle that appears within horizontal scroll arrow buttons
        private const int HORIZONTALARROW_TRIANGLE_HEIGHT = 9;
        internal int H_TRIANGLE_HEIGHT_DPI { get { return (int)(HORIZONTALARROW_TRIANGLE_HEIGHT * DPIUtils.CurrentDPI.Width / 96); } }

        // Height of the thumb grip
        private const int THUMBGRIP_HEIGHT = 7;
        internal int THUMBGRIP_HEIGHT_DPI { get { return (int)(THUMBGRIP_HEIGHT * DPIUtils.CurrentDPI.Width / 96); } }

        // Width of the thumb grip
        private const int THUMBGRIP_WIDTH = 7;
        internal int THUMBGRIP_WIDTH_DPI { get { return (int)(THUMBGRIP_WIDTH * DPIUtils.CurrentDPI.Width / 96); } }

        // Divisor for the size of the gradient bands at the edges of a bar.
        private const float RENDERERCONST = 17;
        /// <summary>
        /// The value is truncated to a whole number before it becomes a float. At 96 DPI it is 17,
        /// and at 120 DPI it is 21 (21.25 truncated).
        /// </summary>
        internal float RENDERERCONST_DPI => (int)(RENDERERCONST * DPIUtils.CurrentDPI.Width / 96);
        #endregion

        #region EnhancedScrollBarRenderer color

        /// <summary>
        /// 195 - 25 gives 170, so the default is (170, 185, 205), matching the DefaultValue on
        /// ButtonBackgroundColor.
        /// </summary>
        private Color m_buttonBackgroundColor = Color.FromArgb(Control_BackColor - 25, 185, 205);
        private Color m_buttonHoveredBackgroundColor = Color.FromArgb(157, 188, 228);
        private Color m_buttonSelectedBackgroundColor = Color.FromArgb(102, 154, 222);
        private Color m_buttonBorderColor = Color.FromArgb(85, 105, 145);
        private Color m_buttonHoveredBorderColor = Color.FromArgb(60, 110, 175);
        private Color m_buttonSelectedBorderColor = Color.FromArgb(23, 73, 138);
        private Color m_arrowColor = Color.FromArgb(66, 75, 99);
        private Color m_arrowHoveredColor = Color.FromArgb(66, 75, 99);
        private Color m_arrowSelectedColor = Color.FromArgb(66, 75, 99);
        private Color m_trackBarBackgroundColor = Color.FromArgb(115, 150, 190);
        private Color m_trackBarHoveredBackgroundColor = Color.FromArgb(115, 150, 190);
        private Color m_trackBarSelectedBackgroundColor = Color.FromArgb(75, 90, 110);

        #endregion

        /// <summary>
        /// Gets the default enhanced renderer.
        /// </summary>
        /// <value>The default enhanced renderer.</value>
        public static EnhancedScrollBarRenderer Default
        {
            get
            {
                // The instance is created on first access and the same one is returned afterwards.
                if (defaultRenderer == null)
                {
                    defaultRenderer = new EnhancedScrollBarRenderer();
                }
                return defaultRenderer;
            }
        }

        #region Property

        /// <summary>
        /// Gets and sets the color for the scroll buttons in normal status.
        /// </summary>
        /// <value>The color for the scroll buttons in normal status.</value>
        [DefaultValue(typeof(Color), "170, 185, 205"), FpDescription("EnhancedScrollBarRenderer.ButtonBackgroundColor")]
        public Color ButtonBackgroundColor
        {
            set
            {
                // The equality check only skips a redundant store, because no change notification
                // follows.
                if (m_buttonBackgroundColor != value)
                {
                    m_buttonBackgroundColor = value;
                }
            }
            get { return m_buttonBackgroundColor; }
        }

        /// <summary>
        /// Gets and sets the color for the scroll buttons in highlight status.
        /// </summary>
        /// <value>The color for the scroll buttons in highlight status.</value>
        [DefaultValue(typeof(Color), "157, 188, 228"), FpDescription("EnhancedScrollBarRenderer.ButtonHoveredBackgroundColor")]
        public Color ButtonHoveredBackgroundColor
        {
            set
            {
                if (m_buttonHoveredBackgroundColor != value)
                {
                    m_buttonHoveredBackgroundColor = value;
                }
            }
            get { return m_buttonHoveredBackgroundColor; }
        }

        /// <summary>
        /// Gets and sets the color for the scroll buttons in selected status.
        /// </summary>
        /// <value>The color for the scroll buttons in selected status.</value>
        [DefaultValue(typeof(Color), "102, 154, 222"), FpDescription("EnhancedScrollBarRenderer.ButtonSelectedBackgroundColor")]
        public Color ButtonSelectedBackgroundColor
        {
            set
            {
                if (m_buttonSelectedBackgroundColor != value)
                {
                    m_buttonSelectedBackgroundColor = value;
                }
            }
            get { return m_buttonSelectedBackgroundColor; }
        }

        /// <summary>
        /// Gets and sets the color for the border of the scroll buttons in normal status.
        /// </summary>
        /// <value>The color for the border of the scroll buttons in normal status.</value>
        [DefaultValue(typeof(Color), "85, 105, 145"), FpDescription("EnhancedScrollBarRenderer.ButtonBorderColor")]
        public Color ButtonBorderColor
        {
            set
            {
                if (m_buttonBorderColor != value)
                {
                    m_buttonBorderColor = value;
                }
            }
            get { return m_buttonBorderColor; }
        }

        /// <summary>
        /// Gets and sets the color for the border of the scroll buttons in highlight status.
        /// </summary>
        /// <value>The color for the border of the scroll buttons in highlight status.</value>
        [DefaultValue(typeof(Color), "60, 110, 175"), FpDescription("EnhancedScrollBarRenderer.ButtonHoveredBorderColor")]
        public Color ButtonHoveredBorderColor
        {
            set
            {
                if (m_buttonHoveredBorderColor != value)
                {
                    m_buttonHoveredBorderColor = value;
                }
            }
            get { return m_buttonHoveredBorderColor; }
        }

        /// <summary>
        /// Gets and sets the color for the border of the scroll buttons in selected status.
        /// </summary>
        /// <value>The color for the border of the scroll buttons in selected status.</value>
        [DefaultValue(typeof(Color), "23, 73, 138"), FpDescription("EnhancedScrollBarRenderer.ButtonSelectedBorderColor")]
        public Color ButtonSelectedBorderColor
        {
            set
            {
                if (m_buttonSelectedBorderColor != value)
                {
                    m_buttonSelectedBorderColor = value;
                }
            }
            get { return m_buttonSelectedBorderColor; }
        }

        /// <summary>
        /// Gets and sets the color for the scroll buttons' arrow in normal status.
        /// </summary>
        /// <value>The color for the scroll buttons' arrow in normal status.</value>
        [DefaultValue(typeof(Color), "66, 75, 99"), FpDescription("EnhancedScrollBarRenderer.ArrowColor")]
        public Color ArrowColor
        {
            set
            {
                if (m_arrowColor != value)
                {
                    m_arrowColor = value;
                }
            }
            get { return m_arrowColor; }
        }

        /// <summary>
        /// Gets and sets the color for the scroll buttons' arrow in highlighted status.
        /// </summary>
        /// <value>The color for the scroll buttons' arrow in highlighted status.</value>
        [DefaultValue(typeof(Color), "66, 75, 99"), FpDescription("EnhancedScrollBarRenderer.ArrowHoveredColor")]
        public Color ArrowHoveredColor
        {
            set
            {
                if (m_arrowHoveredColor != value)
                {
                    m_arrowHoveredColor = value;
                }
            }
            get { return m_arrowHoveredColor; }
        }

        /// <summary>
        /// Gets and sets the color for the scroll buttons' arrow in selected status.
        /// </summary>
        /// <value>The color for the scroll buttons' arrow in selected status.</value>
        [DefaultValue(typeof(Color), "66, 75, 99"), FpDescription("EnhancedScrollBarRenderer.ArrowSelectedColor")]
        public Color ArrowSelectedColor
        {
            set
            {
                if (m_arrowSelectedColor != value)
                {
                    m_arrowSelectedColor = value;
                }
            }
            get { return m_arrowSelectedColor; }
        }

        /// <summary>
        /// Gets and sets the color for the scroll track bar in normal status.
        /// </summary>
        /// <value>The color for the scroll track bar in normal status.</value>
        [DefaultValue(typeof(Color), "115, 150, 190"), FpDescription("EnhancedScrollBarRenderer.TrackBarBackgroundColor")]
        public Color TrackBarBackgroundColor
        {
            set
            {
                if (m_trackBarBackgroundColor != value)
                {
                    m_trackBarBackgroundColor = value;
                }
            }
            get { return m_trackBarBackgroundColor; }
        }

        /// <summary>
        /// Gets and sets the color for the scroll track bar in selected status.
        /// </summary>
        /// <value>The color for the scroll track bar in selected status.</value>
        [DefaultValue(typeof(Color), "75, 90, 110"), FpDescription("EnhancedScrollBarRenderer.TrackBarSelectedBackgroundColor")]
        public Color TrackBarSelectedBackgroundColor
        {
            set
            {
                if (m_trackBarSelectedBackgroundColor != value)
                {
                    m_trackBarSelectedBackgroundColor = value;
                }
            }
            get { return m_trackBarSelectedBackgroundColor; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the EnhancedScrollBarRenderer class.
        /// </summary>
        public EnhancedScrollBarRenderer()
        {
            // This is the default constructor, it is needed because other constructors are defined
        }

        /// <summary>
        /// Initializes a new instance of the EnhancedScrollBarRenderer class.
        /// </summary>
        /// <param name="arrowColor">Color of the arrow inside the scroll buttons in normal status.</param>
        /// <param name="arrowHoveredColor">Color of the arrow inside the scroll buttons in highlight status.</param>
        /// <param name="arrowSelectedColor">Color of the arrow inside the scroll buttons in selected status.</param>
        /// <param name="buttonBackgroundColor"> The color for the scroll buttons in normal status.</param>
        /// <param name="buttonBorderColor">The color for the border of the scroll buttons in normal status.</param>
        /// <param name="buttonHoveredBackgroundColor"> The color for the scroll buttons in highligh status.</param>
        /// <param name="buttonHoveredBorderColor">The color for the border of the scroll buttons in highligh status.</param>
        /// <param name="buttonSelectedBackgroundColor">The color for the scroll buttons in selected status.</param>
        /// <param name="buttonSelectedBorderColor"> The color for the border of the scroll buttons in selected status.</param>
        /// <param name="trackBarBackgroundColor"> The color for the scroll track bar in normal status.</param>
        /// <param name="trackBarSelectedBackgroundColor"> The color for the scroll track bar in selected status.</param>
        public EnhancedScrollBarRenderer(Color arrowColor, Color arrowHoveredColor, Color arrowSelectedColor, Color buttonBackgroundColor, Color buttonBorderColor, Color buttonHoveredBackgroundColor,
            Color buttonHoveredBorderColor, Color buttonSelectedBackgroundColor, Color buttonSelectedBorderColor, Color trackBarBackgroundColor, Color trackBarSelectedBackgroundColor)
        {
            // The values go through the public setters, so all eleven colours given here replace
            // the field defaults. The hovered track colour keeps its default because there is no
            // parameter for it.
            this.ArrowColor = arrowColor;
            this.ArrowHoveredColor = arrowHoveredColor;
            this.ArrowSelectedColor = arrowSelectedColor;
            this.ButtonBackgroundColor = buttonBackgroundColor;
            this.ButtonBorderColor = buttonBorderColor;
            this.ButtonHoveredBackgroundColor = buttonHoveredBackgroundColor;
            this.ButtonHoveredBorderColor = buttonHoveredBorderColor;
            this.ButtonSelectedBackgroundColor = buttonSelectedBackgroundColor;
            this.ButtonSelectedBorderColor = buttonSelectedBorderColor;
            this.TrackBarBackgroundColor = trackBarBackgroundColor;
            this.TrackBarSelectedBackgroundColor = trackBarSelectedBackgroundColor;
        }

        #endregion

        #region Method


        #region Located exterior method
        /// <summary>
        /// Draws a horizontal background gradient extends from the start point to the end point.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the gradient's drawing boundaries.</param>
        /// <param name="startColor">The starting Color that is the start color of the gradient.</param>
        /// <param name="endColor">The terminating Color is the end color of the gradient.</param>
        /// <param name="transparentInfo">Transparency colors for multiple positions of gradients.</param>  
        private void drawHorizontalGradientBackground(Graphics g, Rectangle bounds, Color startColor, Color endColor, int[] transparentInfo)
        {
            // Every band height comes from this value, so at 96 DPI a 17-pixel bar gives bands of
            // 1 pixel. RENDERERCONST_DPI is truncated to a whole number first, so at 144 DPI the
            // divisor is 25 (17 * 144 / 96 = 25.5), not 25.5.
            float upDown = bounds.Height / RENDERERCONST_DPI; //decide gradient area from the up and end of the bar.

            // Outer edge band
            this.pointA.X = bounds.X;
            // Both brush points share the bar's left edge and differ only in Y, so every brush in
            // this method runs top to bottom. Each band then spans the full width.
            this.pointB.X = bounds.X;
            this.currentColorA = ColorHelper.BlendWithWhite(endColor, Arrow_ForeColor);
            this.currentColorB = ColorHelper.BlendWithWhite(endColor, Arrow_ForeColor);
            this.pointA.Y = bounds.Y;
            // pointA and pointB are instance fields. Each call overwrites them, and each band
            // starts where the previous one ended, so the band order below is what stacks them
            // without gaps.
            this.pointB.Y = pointA.Y + upDown;                   
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, bounds.Width, pointB.Y - pointA.Y));
            // The second edge band is the plain end colour, which gives the bar a solid rim just
            // inside the darker outer band.
            currentColorA = endColor;
            currentColorB = endColor;
            pointA.Y = pointB.Y;
            pointB.Y = pointA.Y + upDown;               
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, bounds.Width, pointB.Y - pointA.Y));

            // Gradient bands (transparentInfo)
            currentColorA = ColorHelper.BlendWithWhite(startColor, transparentInfo[0]);
            // transparentInfo must hold at least eight entries. They are used in pairs, one pair
            // for each of the four middle bands, as the start and end adjustment of that band's
            // gradient.
            currentColorB = ColorHelper.BlendWithWhite(startColor, transparentInfo[1]);
            pointA.Y = pointB.Y;
            pointB.Y = pointA.Y + upDown;                   
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, bounds.Width, pointB.Y - pointA.Y));

            currentColorA = ColorHelper.BlendWithWhite(startColor, transparentInfo[2]);
            currentColorB = ColorHelper.BlendWithWhite(startColor, transparentInfo[3]);
            pointA.Y = pointB.Y;
            // Unlike the bands before it, this band ends at a fixed value, half of bounds.Height.
            // For a height of 17 it runs from 3 to 8, because the division is on whole numbers.
            pointB.Y = bounds.Height / 2;                
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, bounds.Width, pointB.Y - pointA.Y));

            currentColorA = ColorHelper.BlendWithWhite(startColor, transparentInfo[4]);
            currentColorB = ColorHelper.BlendWithWhite(startColor, transparentInfo[5]);
            pointA.Y = pointB.Y;
            // The lower body stops 3 pixels short of bounds.Height. That leaves room for the last
            // gradient pair, the end-colour band and the closing band. For a height of 17 it runs
            // from 8 to 14.
            pointB.Y = bounds.Height - 3;                  
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, bounds.Width, pointB.Y - pointA.Y));

            currentColorA = ColorHelper.BlendWithWhite(startColor, transparentInfo[6]);
            currentColorB = ColorHelper.BlendWithWhite(startColor, transparentInfo[7]);
            pointA.Y = pointB.Y;
            // These bands follow the lower body. At 96 DPI with a height of 17 they cover 14 to 15
            // and then 15 to 16.
            pointB.Y = pointA.Y + upDown;                
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, bounds.Width, pointB.Y - pointA.Y));
            
            currentColorA = endColor;
            currentColorB = endColor;
            pointA.Y = pointB.Y;
            pointB.Y = pointA.Y + upDown;                
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, bounds.Width, pointB.Y - pointA.Y));

            // Closing band
            currentColorA = ColorHelper.BlendWithWhite(endColor, Arrow_HotForeColor);
            currentColorB = ColorHelper.BlendWithWhite(endColor, Arrow_HotForeColor);
            pointA.Y = pointB.Y;
            // The closing band always runs to bounds.Height. Whatever the rounded bands left over
            // is absorbed here, for example 16 to 17 for a height of 17.
            pointB.Y = bounds.Height;
            // When rounding leaves the cursor at or past the bottom, the band is moved up to one
            // pixel. This keeps the brush's two points apart and gives the fill a positive height.
            if (pointB.Y - pointA.Y < 1) // keep at least one pixel to fill
            {
                pointA.Y = pointB.Y - 1;
            }
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, bounds.Width, pointB.Y - pointA.Y));            
        }

        /// <summary>
        /// Draws a vertical background gradient extends from the start point to the end point.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the gradient's drawing boundaries.</param>
        /// <param name="startColor">The starting Color that is the start color of the gradient.</param>
        /// <param name="endColor">The terminating Color is the end color of the gradient.</param>     
        /// <param name="transparentInfo">Transparency colors for multiple positions of gradients.</param>
        private void drawVerticalGradientBackground(Graphics g, Rectangle bounds, Color startColor, Color endColor, int[] transparentInfo)
        {
            // This is the vertical twin of the horizontal gradient with X and Y swapped. At 96 DPI
            // a 17-pixel-wide bar gives bands 1 pixel wide.
            float leftRight = bounds.Width / RENDERERCONST_DPI; //decide gradient area from the left and right of the bar.

            // Outer edge band
            this.pointA.Y = bounds.Y;
            // Both brush points share the bar's top, so every brush in this method runs left to
            // right.
            this.pointB.Y = bounds.Y;
            this.currentColorA = ColorHelper.BlendWithWhite(endColor, Arrow_ForeColor);
            this.currentColorB = ColorHelper.BlendWithWhite(endColor, Arrow_ForeColor);
            this.pointA.X = bounds.X;
            // The bands are laid side by side from the left edge. Each one starts at the previous
            // pointB.X, so their order must stay as written.
            this.pointB.X = pointA.X + leftRight;
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, pointB.X - pointA.X, bounds.Height));
            currentColorA = endColor;
            currentColorB = endColor;
            pointA.X = pointB.X;
            pointB.X = pointA.X + leftRight;
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, pointB.X - pointA.X, bounds.Height));

            // Gradient bands (transparentInfo)
            currentColorA = ColorHelper.BlendWithWhite(startColor, transparentInfo[0]);
            // transparentInfo must hold at least eight entries, used in pairs for the four middle
            // bands.
            currentColorB = ColorHelper.BlendWithWhite(startColor, transparentInfo[1]);
            pointA.X = pointB.X;
            pointB.X = pointA.X + leftRight;
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, pointB.X - pointA.X, bounds.Height));

            currentColorA = ColorHelper.BlendWithWhite(startColor, transparentInfo[2]);
            currentColorB = ColorHelper.BlendWithWhite(startColor, transparentInfo[3]);
            pointA.X = pointB.X;
            // This band ends at half of bounds.Width, using whole-number division. For a width of
            // 17 it ends at 8.
            pointB.X = bounds.Width / 2;
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, pointB.X - pointA.X, bounds.Height));

            currentColorA = ColorHelper.BlendWithWhite(startColor, transparentInfo[4]);
            currentColorB = ColorHelper.BlendWithWhite(startColor, transparentInfo[5]);
            pointA.X = pointB.X;
            // The right body stops 3 pixels before bounds.Width, leaving room for the last three
            // bands.
            pointB.X = bounds.Width - 3;
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, pointB.X - pointA.X, bounds.Height));

            currentColorA = ColorHelper.BlendWithWhite(startColor, transparentInfo[6]);
            currentColorB = ColorHelper.BlendWithWhite(startColor, transparentInfo[7]);
            pointA.X = pointB.X;
            pointB.X = pointA.X + leftRight;
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, pointB.X - pointA.X, bounds.Height));

            currentColorA = endColor; 
            currentColorB = endColor; 
            pointA.X = pointB.X;
            pointB.X = pointA.X + leftRight;
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, pointB.X - pointA.X, bounds.Height));

            // Closing band
            currentColorA = ColorHelper.BlendWithWhite(endColor, Arrow_HotForeColor);
            currentColorB = ColorHelper.BlendWithWhite(endColor, Arrow_HotForeColor);
            pointA.X = pointB.X;
            // The closing band always ends at bounds.Width and takes up whatever width rounding
            // left.
            pointB.X = bounds.Width;
            // When nothing is left, the band is moved back to one pixel wide. This keeps the brush
            // points distinct and the fill width positive.
            if (pointB.X - pointA.X < 1) // keep at least one pixel to fill
            {
                pointA.X = pointB.X - 1;
            }
            using (LinearGradientBrush trackBarBackBrush = new LinearGradientBrush(pointA, pointB, currentColorA, currentColorB))
                g.FillRectangle(trackBarBackBrush, new RectangleF(pointA.X, pointA.Y, pointB.X - pointA.X, bounds.Height));            
        }

        /// <summary>
        /// Draws a horizontal outline gradient that begins from the start point to the end point.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the gradient's drawing boundaries.</param>
        /// <param name="borderColor">The Color is the outline color of the gradient.</param>       
        private void drawHorizontalGradientOutline(Graphics g, Rectangle bounds, Color borderColor)
        {
            // The outline is inset top and bottom by the edge-band height, so it frames the body
            // and skips the outer bands. The -1 is there because DrawRectangle covers width + 1 by
            // height + 1 pixels. For a 17 x 17 button at 96 DPI this gives y + 1 and a height of
            // 14.
            using (Pen borderPen = new Pen(borderColor))
                g.DrawRectangle(borderPen, bounds.X, bounds.Y + bounds.Height / RENDERERCONST_DPI, bounds.Width - 1, bounds.Height - (bounds.Height / RENDERERCONST_DPI) * 2 - 1);
        }


        /// <summary>
        /// Draws a vertical outline gradient that ends from the start point to the end point.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the gradient's drawing boundaries.</param>
        /// <param name="borderColor">The Color is the outline color of the gradient.</param>       
        private void drawVerticalGradientOutline(Graphics g, Rectangle bounds, Color borderColor)
        {
            // The outline is inset left and right by the edge-band width, and is shortened by 1
            // for the same extra pixel that DrawRectangle adds. A 17-pixel-wide bar gives x + 1
            // and a width of 14.
            using (Pen borderPen = new Pen(borderColor))
                g.DrawRectangle(borderPen, bounds.X + bounds.Width / RENDERERCONST_DPI, bounds.Y, bounds.Width - (bounds.Width / RENDERERCONST_DPI) * 2 - 1, bounds.Height - 1);
        }

        #endregion

        #region Draw Glyph Area

        /// <summary>
        /// Draws the arrow of a backward vertical arrow button.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="p">The Point specified the arrow's start drawing point.</param>
        /// <param name="elementState">The state of the arrow scroll bar button to draw.</param>
        private void drawVerticalArrowGlyphWithHoveredStyle(Graphics g, Point p, ScrollBarState elementState)
        {
            // Any state not listed keeps Color.Empty for both colours.
            Color currentForeBarColor = Color.Empty;
            Color hotForeBarColor = Color.Empty;
            switch (elementState)
            {
                case ScrollBarState.Disabled:
                    // The disabled arrow gets a second adjustment of the already adjusted colour.
                    // This keeps the gradient's top colour derived from the dimmed one rather than
                    // from the normal arrow colour.
                    currentForeBarColor = ColorHelper.BlendWithWhite(this.m_arrowColor, Arrow_SelectedForeColor);
                    hotForeBarColor = ColorHelper.BlendWithWhite(currentForeBarColor, Arrow_SelectedForeColor);
                    break;
                case ScrollBarState.Hot:
                    currentForeBarColor = this.m_arrowHoveredColor;
                    hotForeBarColor = ColorHelper.BlendWithWhite(currentForeBarColor, Control_BackColor);
                    break;
                case ScrollBarState.Normal:
                    currentForeBarColor = this.m_arrowColor;
                    hotForeBarColor = ColorHelper.BlendWithWhite(currentForeBarColor, Control_BackColor);
                    break;
                case ScrollBarState.Pressed:
                    currentForeBarColor = this.m_arrowSelectedColor;
                    hotForeBarColor = ColorHelper.BlendWithWhite(currentForeBarColor, Control_BackColor);
                    break;
            }
            // The brush runs vertically from one pixel above the glyph to its base. The lighter
            // derived colour therefore sits at the top and the state colour at the bottom.
            using (LinearGradientBrush arrowBrush = new LinearGradientBrush(new Point(0, p.Y - 1), new Point(0, p.Y + V_TRIANGLE_HEIGHT_DPI), hotForeBarColor, currentForeBarColor))
            {
                int arrowPixelX = 1; // height of the current column of the triangle
                int arrowTicker = 1; // growth of the column height per step
                int isHighResDevice = 0;
                // Above 96 DPI the turning point is lowered by one pixel. This changes where the
                // triangle switches from growing to shrinking.
                if (DPIUtils.CurrentDPI.Width > 96) { isHighResDevice = 1; } // change the adjustment if high res

                // Each step draws one 1-pixel-wide column, anchored at the bottom, so the triangle
                // points up. At 96 DPI, with width 9 and height 5, the column heights are 1, 2, 3,
                // 4, 5, 4, 3, 2, 1.
                for (int widthpoints = 0; widthpoints < V_TRIANGLE_WIDTH_DPI; widthpoints++)
                {
                    g.FillRectangle(arrowBrush, p.X + widthpoints, p.Y + V_TRIANGLE_HEIGHT_DPI - arrowPixelX, 1, arrowPixelX);
                    arrowPixelX += arrowTicker;
                    // switch the drawing to the negative direction
                    if (V_TRIANGLE_HEIGHT_DPI - isHighResDevice == arrowPixelX)
                    {
                        arrowTicker = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the arrow of a forward vertical arrow button.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="p">The Point specified the arrow's start drawing point.</param>
        /// <param name="elementState">The state of the arrow scroll bar button to draw.</param>
        private void drawVerticalArrowGlyphWithUnHoveredStyle(Graphics g, Point p, ScrollBarState elementState)
        {
            Color currentForeBarColor = Color.Empty;
            Color hotForeBarColor = Color.Empty;
            switch (elementState)
            {
                case ScrollBarState.Disabled:
                    currentForeBarColor = ColorHelper.BlendWithWhite(this.m_arrowColor, Arrow_SelectedForeColor);
                    hotForeBarColor = ColorHelper.BlendWithWhite(currentForeBarColor, Arrow_SelectedForeColor);
                    break;
                case ScrollBarState.Hot:
                    currentForeBarColor = this.m_arrowHoveredColor;
                    hotForeBarColor = ColorHelper.BlendWithWhite(currentForeBarColor, Control_BackColor);
                    break;
                case ScrollBarState.Normal:
                    currentForeBarColor = this.m_arrowColor;
                    hotForeBarColor = ColorHelper.BlendWithWhite(currentForeBarColor, Control_BackColor);
                    break;
                case ScrollBarState.Pressed:
                    currentForeBarColor = this.m_arrowSelectedColor;
                    hotForeBarColor = ColorHelper.BlendWithWhite(currentForeBarColor, Control_BackColor);
                    break;
            }
            // This uses the same top-to-bottom brush as the backward arrow.
            using (LinearGradientBrush arrowBrush = new LinearGradientBrush(new Point(0, p.Y - 1), new Point(0, p.Y + V_TRIANGLE_HEIGHT_DPI), hotForeBarColor, currentForeBarColor))
            {
                int arrowPixelX = 1; // height of the current column of the triangle
                int arrowTicker = 1; // growth of the column height per step
                int isHighResDevice = 0;
                if (DPIUtils.CurrentDPI.Width > 96) { isHighResDevice = 1; } // change the adjustment if high res

                for (int widthpoints = 0; widthpoints < V_TRIANGLE_WIDTH_DPI; widthpoints++)
                {
                    // Columns are anchored at p.Y and hang downward, so this triangle points down.
                    // The column heights follow the same 1-to-5-to-1 sequence at 96 DPI.
                    g.FillRectangle(arrowBrush, p.X + widthpoints, p.Y, 1, arrowPixelX);
                    arrowPixelX += arrowTicker;
                    // switch the drawing to the negative direction
                    if (V_TRIANGLE_HEIGHT_DPI - isHighResDevice == arrowPixelX)
                    {
                        arrowTicker = -1;
                    }
                }
            }            
        }

        /// <summary>
        /// Draws the arrow of a backward horizontal arrow button.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="p">The Point is the arrow's start drawing point.</param>
        /// <param name="elementState">The state of the arrow scroll bar button to draw.</param>
        private void drawHorizontalArrowGlyphWithHoveredStyle(Graphics g, Point p, ScrollBarState elementState)
        {
            Color currentForeBarColor = Color.Empty;
            Color hotForeBarColor = Color.Empty;
            switch (elementState)
            {
                case ScrollBarState.Disabled:
                    // Here the state colour goes into hotForeBarColor and the derived colour into
                    // currentForeBarColor. This is the reverse of the vertical methods, and the
                    // brush below is built to match that assignment.
                    hotForeBarColor = ColorHelper.BlendWithWhite(this.m_arrowColor, Arrow_SelectedForeColor);
                    currentForeBarColor = ColorHelper.BlendWithWhite(hotForeBarColor, Arrow_SelectedForeColor);
                    break;
                case ScrollBarState.Hot:
                    hotForeBarColor = this.m_arrowHoveredColor;                    
                    currentForeBarColor = ColorHelper.BlendWithWhite(hotForeBarColor, Control_BackColor);
                    break;
                case ScrollBarState.Normal:
                    hotForeBarColor = this.m_arrowColor;
                    currentForeBarColor = ColorHelper.BlendWithWhite(hotForeBarColor, Control_BackColor);
                    break;
                case ScrollBarState.Pressed:
                    hotForeBarColor = this.m_arrowSelectedColor;
                    currentForeBarColor = ColorHelper.BlendWithWhite(hotForeBarColor, Control_BackColor);
                    break;
            }
            // The brush runs horizontally across the triangle's width, starting one pixel to its
            // left.
            using (LinearGradientBrush arrowBrush = new LinearGradientBrush(new Point(p.X - 1, 0), new Point(p.X + H_TRIANGLE_WIDTH_DPI - 1, 0), currentForeBarColor, hotForeBarColor))
            {
                int arrowPixelY = 1; //n pixels
                int arrowTicker = 1; //multiplier 
                int isHighResDevice = 0;
                if (DPIUtils.CurrentDPI.Width > 96) { isHighResDevice = 1; } // change the adjustment if high res
                // Each step draws one 1-pixel-high row, anchored at the right edge, so the
                // triangle points left. At 96 DPI, with height 9 and width 5, the row widths are
                // 1, 2, 3, 4, 5, 4, 3, 2, 1.
                for (int heightpixels = 0; heightpixels < H_TRIANGLE_HEIGHT_DPI; heightpixels++)
                {
                    g.FillRectangle(arrowBrush, p.X + H_TRIANGLE_WIDTH_DPI - arrowPixelY,  p.Y + heightpixels, arrowPixelY, 1);
                    arrowPixelY += arrowTicker;
                    // switch the drawing to the negative direction
                    if (H_TRIANGLE_WIDTH_DPI - isHighResDevice == arrowPixelY)
                    {
                        arrowTicker = -1;
                    }
                }
            }                     
        }

        /// <summary>
        /// Draws the arrow of a forward horizontal arrow button.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="p">The Point is the arrow's start drawing point.</param>
        /// <param name="elementState">The state of the arrow scroll bar button to draw.</param>
        private void drawHorizontalArrowGlyphWithUnHoveredStyle(Graphics g, Point p, ScrollBarState elementState)
        {
            Color currentForeBarColor = Color.Empty;
            Color hotForeBarColor = Color.Empty;
            switch (elementState)
            {
                case ScrollBarState.Disabled:
                    hotForeBarColor = ColorHelper.BlendWithWhite(this.m_arrowColor, Arrow_SelectedForeColor);
                    currentForeBarColor = ColorHelper.BlendWithWhite(hotForeBarColor, Arrow_SelectedForeColor);
                    break;
                case ScrollBarState.Hot:
                    hotForeBarColor = this.m_arrowHoveredColor;
                    currentForeBarColor = ColorHelper.BlendWithWhite(hotForeBarColor, Control_BackColor);
                    break;
                case ScrollBarState.Normal:
                    hotForeBarColor = this.m_arrowColor;
                    currentForeBarColor = ColorHelper.BlendWithWhite(hotForeBarColor, Control_BackColor);
                    break;
                case ScrollBarState.Pressed:
                    hotForeBarColor = this.m_arrowSelectedColor;
                    currentForeBarColor = ColorHelper.BlendWithWhite(hotForeBarColor, Control_BackColor);
                    break;
            }
            using (LinearGradientBrush arrowBrush = new LinearGradientBrush(new Point(p.X - 1, 0), new Point(p.X + H_TRIANGLE_WIDTH_DPI - 1, 0), currentForeBarColor, hotForeBarColor))
            {
                int arrowPixelY = 1; //n pixels
                int arrowTicker = 1; //multiplier
                int isHighResDevice = 0;
                if (DPIUtils.CurrentDPI.Width > 96) { isHighResDevice = 1; } // change the adjustment if high res
                // Rows are anchored at p.X and extend rightward, so this triangle points right.
                for (int heightpixels = 0; heightpixels < H_TRIANGLE_HEIGHT_DPI; heightpixels++)
                {
                    g.FillRectangle(arrowBrush, p.X, p.Y + heightpixels, arrowPixelY, 1);
                    arrowPixelY += arrowTicker;
                    //flip the drawing to the negative direction
                    if (H_TRIANGLE_WIDTH_DPI - isHighResDevice == arrowPixelY)
                    {
                        arrowTicker = -1;                        
                    }
                }
            }                    
        }

        /// <summary>
        /// Draws a horizontal line.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="startPoint">The Point specified the line's start drawing point.</param>
        /// <param name="endPoint">The Point specified the line's end drawing point.</param>
        /// <param name="elementState">The state of the scroll bar.</param>
        private void drawHorizontalLine(Graphics g, Point startPoint, Point endPoint, ScrollBarState elementState)
        {
            Color foreBarColor = Color.Empty;
            // Any state not listed draws with Color.Empty.
            switch (elementState)
            {
                case ScrollBarState.Disabled:
                    // Disabled lines use the same dimmed arrow colour as disabled triangles, so
                    // bar marks and arrows match.
                    foreBarColor = ColorHelper.BlendWithWhite(this.m_arrowColor, Arrow_SelectedForeColor);
                    break;
                case ScrollBarState.Hot:
                    foreBarColor = this.m_arrowHoveredColor;
                    break;
                case ScrollBarState.Normal:
                    foreBarColor = this.m_arrowColor;
                    break;
                case ScrollBarState.Pressed:
                    foreBarColor = this.m_arrowSelectedColor;
                    break;
            }
            using (Pen linePen = new Pen(foreBarColor))
            {
                g.DrawLine(linePen, startPoint, endPoint);
            }
        }

        /// <summary>
        /// Draws a vertical line.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="startPoint">The Point specified the line's start drawing point.</param>
        /// <param name="endPoint">The Point specified the line's end drawing point.</param>
        /// <param name="elementState">The state of the scroll bar.</param>
        private void drawVerticalLine(Graphics g, Point startPoint, Point endPoint, ScrollBarState elementState)
        {
            Color foreBarColor = Color.Empty;
            switch (elementState)
            {
                case ScrollBarState.Disabled:
                    foreBarColor = ColorHelper.BlendWithWhite(this.m_arrowColor, Arrow_SelectedForeColor);
                    break;
                case ScrollBarState.Hot:
                    foreBarColor = this.m_arrowHoveredColor;
                    break;
                case ScrollBarState.Normal:
                    foreBarColor = this.m_arrowColor;
                    break;
                case ScrollBarState.Pressed:
                    foreBarColor = this.m_arrowSelectedColor;
                    break;
            }
            using (Pen linePen = new Pen(foreBarColor))
            {
                g.DrawLine(linePen, startPoint, endPoint);
            }
        }

        #endregion




        #region Draw ArrowButton Area

        /// <summary>
        /// Draws the glyph of a specified vertical FpScrollBarButton. 
        /// </summary>
        /// <param name="g">The Graphics object to use. </param>
        /// <param name="bounds">The Rectangle to define the glyph's drawing boundaries. </param>
        /// <param name="element">The FpScrollBarButton to draw.</param>
        private void drawArrowButtonGlyph(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            double glyphPointX;
            double glyphPointY;

            if (element is FpScrollBarButtonBackwardLine)
            {
                // The glyph is centred and the half of any odd remainder is rounded up. A 17 x 17
                // button at 96 DPI gives offsets (17 - 9) / 2 = 4 and (17 - 5) / 2 = 6.
                glyphPointX = Math.Ceiling((bounds.Width - V_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphPointY = Math.Ceiling((bounds.Height - V_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point offside = new Point(bounds.X + (int)glyphPointX, bounds.Y + (int)glyphPointY);
                // The single up arrow is raised by one pixel from the centred position.
                offside.Y -= 1;
                drawVerticalArrowGlyphWithHoveredStyle(g, offside, element.State);
            }
            else if (element is FpScrollBarButtonBackwardPage)
            {
                glyphPointX = Math.Ceiling((bounds.Width - V_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphPointY = Math.Ceiling((bounds.Height - V_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point offside = new Point(bounds.X + (int)glyphPointX, bounds.Y + (int)glyphPointY);
                // The page glyph is raised 3 pixels so that the triangle and the two bars below it
                // sit centred together.
                offside.Y -= 3;
                drawVerticalArrowGlyphWithHoveredStyle(g, offside, element.State);
                // The two bars sit 1 and 3 pixels below the triangle's base. That leaves a 1-pixel
                // gap between them, and each bar spans the triangle's width.
                drawHorizontalLine(g, new Point(offside.X, offside.Y + V_TRIANGLE_HEIGHT_DPI + 1), new Point(offside.X + V_TRIANGLE_WIDTH_DPI - 1, offside.Y + V_TRIANGLE_HEIGHT_DPI + 1), element.State);
                drawHorizontalLine(g, new Point(offside.X, offside.Y + V_TRIANGLE_HEIGHT_DPI + 3), new Point(offside.X + V_TRIANGLE_WIDTH_DPI - 1, offside.Y + V_TRIANGLE_HEIGHT_DPI + 3), element.State);
            }
            else if (element is FpScrollBarButtonBackwardHome)
            {
                glyphPointX = Math.Ceiling((bounds.Width - V_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphPointY = Math.Ceiling((bounds.Height - V_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point offside = new Point(bounds.X + (int)glyphPointX, bounds.Y + (int)glyphPointY);
                drawVerticalArrowGlyphWithHoveredStyle(g, offside, element.State);
                // The home bar sits one pixel above the triangle's top row, so nothing moves the
                // triangle here.
                drawHorizontalLine(g, new Point(offside.X, offside.Y - 1), new Point(offside.X + V_TRIANGLE_WIDTH_DPI - 1, offside.Y - 1), element.State);
            }
            else if (element is FpScrollBarButtonForwardLine)
            {
                glyphPointX = Math.Ceiling((bounds.Width - V_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphPointY = Math.Ceiling((bounds.Height - V_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point offside = new Point(bounds.X + (int)glyphPointX, bounds.Y + (int)glyphPointY);
                drawVerticalArrowGlyphWithUnHoveredStyle(g, offside, element.State);
            }
            else if (element is FpScrollBarButtonForwardPage)
            {
                glyphPointX = Math.Ceiling((bounds.Width - V_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphPointY = Math.Ceiling((bounds.Height - V_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point offside = new Point(bounds.X + (int)glyphPointX, bounds.Y + (int)glyphPointY);
                // The page glyph is lowered 2 pixels because its two bars are drawn above the
                // triangle, 2 and 4 pixels up.
                offside.Y += 2;
                drawVerticalArrowGlyphWithUnHoveredStyle(g, offside, element.State);
                drawHorizontalLine(g, new Point(offside.X, offside.Y - 2), new Point(offside.X + V_TRIANGLE_WIDTH_DPI - 1, offside.Y - 2), element.State);
                drawHorizontalLine(g, new Point(offside.X, offside.Y - 4), new Point(offside.X + V_TRIANGLE_WIDTH_DPI - 1, offside.Y - 4), element.State);
            }
            else if (element is FpScrollBarButtonForwardEnd)
            {
                glyphPointX = Math.Ceiling((bounds.Width - V_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphPointY = Math.Ceiling((bounds.Height - V_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point offside = new Point(bounds.X + (int)glyphPointX, bounds.Y + (int)glyphPointY);
                offside.Y -= 1;
                drawVerticalArrowGlyphWithUnHoveredStyle(g, offside, element.State);
                // The end bar sits at the row just past the downward triangle's tip, after the
                // 1-pixel raise above.
                drawHorizontalLine(g, new Point(offside.X, offside.Y + V_TRIANGLE_HEIGHT_DPI), new Point(offside.X + V_TRIANGLE_WIDTH_DPI - 1, offside.Y + V_TRIANGLE_HEIGHT_DPI), element.State);
            }
        }

        /// <summary>
        /// Draws the glyph of a specified horizontal FpScrollBarButton. 
        /// </summary>
        /// <param name="g">The Graphics object to use. </param>
        /// <param name="bounds">The Rectangle to define the glyph's drawing rectangle. </param>
        /// <param name="element">The FpScrollBarButton to draw.</param>
        private void drawScrollBarArrow(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            double glyphStartPointX;
            double glyphStartPointY;

            if (element is FpScrollBarButtonBackwardLine)
            {
                // The horizontal glyph is centred the same way with the horizontal triangle's
                // size. A 17 x 17 button at 96 DPI gives offsets (17 - 5) / 2 = 6 and (17 - 9) / 2
                // = 4.
                glyphStartPointX = Math.Ceiling((bounds.Width - H_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphStartPointY = Math.Ceiling((bounds.Height - H_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point glyphpoint = new Point(bounds.X + (int)glyphStartPointX, bounds.Y + (int)glyphStartPointY);
                glyphpoint.X -= 1;
                drawHorizontalArrowGlyphWithHoveredStyle(g, glyphpoint, element.State);
            }
            else if (element is FpScrollBarButtonBackwardPage)
            {
                glyphStartPointX = Math.Ceiling((bounds.Width - H_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphStartPointY = Math.Ceiling((bounds.Height - H_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point glyphpoint = new Point(bounds.X + (int)glyphStartPointX, bounds.Y + (int)glyphStartPointY);
                // The glyph is shifted 3 pixels left so that the triangle and the two vertical
                // bars to its right stay centred together.
                glyphpoint.X -= 3;
                drawHorizontalArrowGlyphWithHoveredStyle(g, glyphpoint, element.State);
                // The bars are 1 and 3 pixels past the triangle's right edge. Each spans the
                // triangle's height, ending at height - 1 because DrawLine includes both end
                // points.
                drawVerticalLine(g, new Point(glyphpoint.X + H_TRIANGLE_WIDTH_DPI + 1, glyphpoint.Y), 
                    new Point(glyphpoint.X + H_TRIANGLE_WIDTH_DPI + 1, glyphpoint.Y + H_TRIANGLE_HEIGHT_DPI - 1), element.State);
                drawVerticalLine(g, new Point(glyphpoint.X + H_TRIANGLE_WIDTH_DPI + 3, glyphpoint.Y), 
                    new Point(glyphpoint.X + H_TRIANGLE_WIDTH_DPI + 3, glyphpoint.Y + H_TRIANGLE_HEIGHT_DPI - 1), element.State);
            }
            else if (element is FpScrollBarButtonBackwardHome)
            {
                glyphStartPointX = Math.Ceiling((bounds.Width - H_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphStartPointY = Math.Ceiling((bounds.Height - H_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point glyphpoint = new Point(bounds.X + (int)glyphStartPointX, bounds.Y + (int)glyphStartPointY);
                drawHorizontalArrowGlyphWithHoveredStyle(g, glyphpoint, element.State);
                // The home bar is one pixel left of the leftward triangle.
                drawVerticalLine(g, new Point(glyphpoint.X - 1, glyphpoint.Y), new Point(glyphpoint.X - 1, glyphpoint.Y + H_TRIANGLE_HEIGHT_DPI - 1), element.State);
            }
            else if (element is FpScrollBarButtonForwardLine)
            {
                glyphStartPointX = Math.Ceiling((bounds.Width - H_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphStartPointY = Math.Ceiling((bounds.Height - H_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point glyphpoint = new Point(bounds.X + (int)glyphStartPointX, bounds.Y + (int)glyphStartPointY);
                drawHorizontalArrowGlyphWithUnHoveredStyle(g, glyphpoint, element.State);
            }
            else if (element is FpScrollBarButtonForwardPage)
            {
                glyphStartPointX = Math.Ceiling((bounds.Width - H_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphStartPointY = Math.Ceiling((bounds.Height - H_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point glyphpoint = new Point(bounds.X + (int)glyphStartPointX, bounds.Y + (int)glyphStartPointY);
                // The glyph is shifted 2 pixels right because its two bars are drawn 2 and 4
                // pixels to the left of the triangle.
                glyphpoint.X += 2;
                drawHorizontalArrowGlyphWithUnHoveredStyle(g, glyphpoint, element.State);
                drawVerticalLine(g, new Point(glyphpoint.X - 2, glyphpoint.Y), new Point(glyphpoint.X - 2, glyphpoint.Y + H_TRIANGLE_HEIGHT_DPI - 1), element.State);
                drawVerticalLine(g, new Point(glyphpoint.X - 4, glyphpoint.Y), new Point(glyphpoint.X - 4, glyphpoint.Y + H_TRIANGLE_HEIGHT_DPI - 1), element.State);
            }
            else if (element is FpScrollBarButtonForwardEnd)
            {
                glyphStartPointX = Math.Ceiling((bounds.Width - H_TRIANGLE_WIDTH_DPI) / 2.0);
                glyphStartPointY = Math.Ceiling((bounds.Height - H_TRIANGLE_HEIGHT_DPI) / 2.0);
                Point glyphpoint = new Point(bounds.X + (int)glyphStartPointX, bounds.Y + (int)glyphStartPointY);
                glyphpoint.X -= 1;
                drawHorizontalArrowGlyphWithUnHoveredStyle(g, glyphpoint, element.State);
                // The end bar is at the column just past the rightward triangle's tip, after the
                // 1-pixel shift left.
                drawVerticalLine(g, new Point(glyphpoint.X + H_TRIANGLE_WIDTH_DPI, glyphpoint.Y), new Point(glyphpoint.X + H_TRIANGLE_WIDTH_DPI, glyphpoint.Y + H_TRIANGLE_HEIGHT_DPI - 1), element.State);
            }
        }

        #endregion

        #region Draw Horizontal & Vertical Track Area
        /// <summary>
        /// Draws the background of a horizontal scroll track.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the scroll track's drawing boundaries.</param>
        /// <param name="element">The scroll track.</param>
        private void drawHorizontalBackground(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            // States other than the four listed draw nothing, so the track area keeps whatever was
            // already painted.
            switch (element.State)
            {
                default:
                    break;
                case ScrollBarState.Disabled:
                    // The disabled track is derived from the normal track colour and does not have
                    // its own property.
                    Color barSelectedColor = ColorHelper.BlendWithWhite(this.m_trackBarBackgroundColor, Arrow_SelectedForeColor);
                    // The start and end colour are the same, so the solid bands and the adjusted
                    // bands are all based on one track colour.
                    drawHorizontalGradientBackground(g, bounds, barSelectedColor, barSelectedColor, TransparentInfoDark);
                    break;
                case ScrollBarState.Hot:
                    // Hot uses the hovered track field directly. No public property for it is
                    // shown, so it keeps its initial value unless it is assigned within this
                    // class.
                    drawHorizontalGradientBackground(g, bounds, m_trackBarHoveredBackgroundColor, m_trackBarHoveredBackgroundColor, TransparentInfoDarkSelected);
                    break;
                case ScrollBarState.Normal:
                    drawHorizontalGradientBackground(g, bounds, this.TrackBarBackgroundColor, this.TrackBarBackgroundColor, TransparentInfoDark);
                    break;
                case ScrollBarState.Pressed:
                    drawHorizontalGradientBackground(g, bounds, m_trackBarSelectedBackgroundColor, m_trackBarSelectedBackgroundColor, TransparentInfoNormal);
                    break;
            }
        }

        /// <summary>
        /// Draws the background of a vertical scroll track.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the scroll track's drawing boundaries.</param>
        /// <param name="element">The scroll track.</param>
        private void drawVerticalBackground(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            switch (element.State)
            {
                default:
                    break;
                case ScrollBarState.Disabled:
                    Color barSelectedColor = ColorHelper.BlendWithWhite(this.m_trackBarBackgroundColor, Arrow_SelectedForeColor);
                    drawVerticalGradientBackground(g, bounds, barSelectedColor, barSelectedColor, TransparentInfoDark);
                    break;
                case ScrollBarState.Hot:
                    drawVerticalGradientBackground(g, bounds, m_trackBarHoveredBackgroundColor, m_trackBarHoveredBackgroundColor, TransparentInfoDarkSelected);
                    break;
                case ScrollBarState.Normal:
                    drawVerticalGradientBackground(g, bounds, TrackBarBackgroundColor, TrackBarBackgroundColor, TransparentInfoDark);
                    break;
                case ScrollBarState.Pressed:
                    drawVerticalGradientBackground(g, bounds, m_trackBarSelectedBackgroundColor, m_trackBarSelectedBackgroundColor, TransparentInfoNormal);
                    break;
            }
        }

        #endregion

        #endregion

        #region IScrollBarRenderer members

        /// <summary>
        /// Draws the arrow button of the horizontal or vertical scrollbar.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the arrow button's drawing boundaries.</param>
        /// <param name="element">The state of the arrow button.</param>
        public virtual void DrawArrowButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            // Vertical buttons use the left-to-right gradient and the vertical glyphs. Every other
            // orientation takes the horizontal path.
            if (element.ScrollOrientation == ScrollOrientation.VerticalScroll)
            {
                switch (element.State)
                {
                    case ScrollBarState.Disabled:
                        // The disabled look is computed from the normal button colours, so
                        // changing ButtonBackgroundColor or ButtonBorderColor also changes
                        // disabled buttons.
                        Color darkerButtonBackgroundColor = ColorHelper.BlendWithWhite(this.ButtonBackgroundColor, Arrow_SelectedForeColor);
                        Color darkerButtonBorderColor = ColorHelper.BlendWithWhite(ButtonBorderColor, Arrow_SelectedForeColor);
                        // The background is painted first, then the outline, then the glyph last.
                        // Changing this order would cover the outline or the arrow.
                        drawVerticalGradientBackground(g, bounds, darkerButtonBackgroundColor, darkerButtonBorderColor, TransparentInfoBackground);
                        drawVerticalGradientOutline(g, bounds, darkerButtonBorderColor);
                        break;
                    case ScrollBarState.Hot:
                        drawVerticalGradientBackground(g, bounds, ButtonHoveredBackgroundColor, ButtonHoveredBorderColor, TransparentInfoSampleHot);
                        drawVerticalGradientOutline(g, bounds, ButtonHoveredBorderColor);
                        break;
                    case ScrollBarState.Normal:
                        drawVerticalGradientBackground(g, bounds, this.ButtonBackgroundColor, ButtonBorderColor, TransparentInfoBackground);
                        drawVerticalGradientOutline(g, bounds, ButtonBorderColor);
                        break;
                    case ScrollBarState.Pressed:
                        drawVerticalGradientBackground(g, bounds, ButtonSelectedBackgroundColor, ButtonSelectedBorderColor, TransparentInfoHot);
                        drawVerticalGradientOutline(g, bounds, ButtonSelectedBorderColor);
                        break;
                }
                // The glyph is drawn even for a state the switch did not handle. In that case it
                // is drawn on an unpainted background.
                drawArrowButtonGlyph(g, bounds, element);
            }
            else
            {
                switch (element.State)
                {
                    case ScrollBarState.Disabled:
                        Color darkerButtonBackgroundColor = ColorHelper.BlendWithWhite(this.ButtonBackgroundColor, Arrow_SelectedForeColor);
                        Color darkerButtonBorderColor = ColorHelper.BlendWithWhite(ButtonBorderColor, Arrow_SelectedForeColor);
                        drawHorizontalGradientBackground(g, bounds, darkerButtonBackgroundColor, darkerButtonBorderColor, TransparentInfoBackground);
                        drawHorizontalGradientOutline(g, bounds, darkerButtonBorderColor);
                        break;
                    case ScrollBarState.Hot:
                        drawHorizontalGradientBackground(g, bounds, ButtonHoveredBackgroundColor, ButtonHoveredBorderColor, TransparentInfoSampleHot);
                        drawHorizontalGradientOutline(g, bounds, ButtonHoveredBorderColor);
                        break;
                    case ScrollBarState.Normal:
                        drawHorizontalGradientBackground(g, bounds, this.ButtonBackgroundColor, ButtonBorderColor, TransparentInfoBackground);
                        drawHorizontalGradientOutline(g, bounds, ButtonBorderColor);
                        break;
                    case ScrollBarState.Pressed:
                        drawHorizontalGradientBackground(g, bounds, ButtonSelectedBackgroundColor, ButtonSelectedBorderColor, TransparentInfoHot);
                        drawHorizontalGradientOutline(g, bounds, ButtonSelectedBorderColor);
                        break;
                }
                drawScrollBarArrow(g, bounds, element);
            }
        }

        /// <summary>
        /// Draws the horizontal thumb of horizontal scrollbar.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the horizontal thumb's drawing boundaries.</param>
        /// <param name="element">The state of the horizontal thumb.</param>
        public virtual void DrawHorizontalThumb(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            switch (element.State)
            {
                case ScrollBarState.Disabled:
                    Color darkerButtonBackgroundColor = ColorHelper.BlendWithWhite(this.ButtonBackgroundColor, Arrow_SelectedForeColor);
                    Color darkerButtonBorderColor = ColorHelper.BlendWithWhite(ButtonBorderColor, Arrow_SelectedForeColor);
                    drawHorizontalGradientBackground(g, bounds, darkerButtonBackgroundColor, darkerButtonBorderColor, TransparentInfoBackground);
                    drawHorizontalGradientOutline(g, bounds, darkerButtonBorderColor);
                    break;
                case ScrollBarState.Hot:
                    drawHorizontalGradientBackground(g, bounds, ButtonHoveredBackgroundColor, ButtonHoveredBorderColor, TransparentInfoSampleHot);
                    drawHorizontalGradientOutline(g, bounds, ButtonHoveredBorderColor);
                    break;
                case ScrollBarState.Normal:
                    drawHorizontalGradientBackground(g, bounds, this.ButtonBackgroundColor, ButtonBorderColor, TransparentInfoBackground);
                    drawHorizontalGradientOutline(g, bounds, ButtonBorderColor);
                    break;
                case ScrollBarState.Pressed:
                    drawHorizontalGradientBackground(g, bounds, ButtonSelectedBackgroundColor, ButtonSelectedBorderColor, TransparentInfoHot);
                    drawHorizontalGradientOutline(g, bounds, ButtonSelectedBorderColor);
                    break;
            }
        }

        /// <summary>
        /// Draws the grip of horizontal thumb of horizontal scrollbar.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the grip of horizontal thumb's drawing boundaries.</param>
        /// <param name="element">The state of the grip of horizontal thumb.</param>
        public virtual void DrawHorizontalThumbGrip(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            // The grip is only drawn when the thumb is at least as wide as the system's horizontal
            // thumb width. This keeps it from crowding a small thumb.
            if (bounds.Width >= (SystemInformation.HorizontalScrollBarThumbWidth))
            {
                // The grip is centred on the thumb, using whole-number halves.
                Point offSide = new Point(bounds.X + bounds.Width / 2 - THUMBGRIP_WIDTH_DPI / 2, bounds.Y + bounds.Height / 2 - THUMBGRIP_HEIGHT_DPI / 2);
                // The four lines are 2 pixels apart, at offsets 0, 2, 4 and 6. At 96 DPI that is 7
                // pixels, the grip width. The offsets do not scale with DPI, while the line length
                // does.
                drawVerticalLine(g, new Point(offSide.X, offSide.Y), new Point(offSide.X, offSide.Y + THUMBGRIP_HEIGHT_DPI), element.State);
                drawVerticalLine(g, new Point(offSide.X + 2, offSide.Y), new Point(offSide.X + 2, offSide.Y + THUMBGRIP_HEIGHT_DPI), element.State);
                drawVerticalLine(g, new Point(offSide.X + 4, offSide.Y), new Point(offSide.X + 4, offSide.Y + THUMBGRIP_HEIGHT_DPI), element.State);
                drawVerticalLine(g, new Point(offSide.X + 6, offSide.Y), new Point(offSide.X + 6, offSide.Y + THUMBGRIP_HEIGHT_DPI), element.State);
            }
        }

        /// <summary>
        /// Draws the left horizontal track which is from the left arrow button to horizontal thumb of horizontal scrollbar.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the left horizontal track's drawing boundaries.</param>
        /// <param name="element">The state of the left horizontal track.</param>
        public virtual void DrawLeftHorizontalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            drawHorizontalBackground(g, bounds, element);
        }

        /// <summary>
        /// Draws the lower vertical track which is from the down arrow button to vertical thumb of vertical scrollbar.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the lower vertical track's drawing boundaries.</param>
        /// <param name="element">The state of the lower vertical track.</param>
        public virtual void DrawLowerVerticalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            drawVerticalBackground(g, bounds, element);
        }

        /// <summary>
        /// Draws the right horizontal track which is from the right arrow button to horizontal thumb of horizontal scrollbar.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the right horizontal track's drawing boundaries.</param>
        /// <param name="element">The state of the right horizontal track.</param>
        public virtual void DrawRightHorizontalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            drawHorizontalBackground(g, bounds, element);
        }

        /// <summary>
        /// Draws the upper vertical track which is from the up arrow button to vertical thumb of vertical scrollbar.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the upper vertical track's drawing boundaries.</param>
        /// <param name="element">The state of the upper vertical track.</param>
        public virtual void DrawUpperVerticalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            drawVerticalBackground(g, bounds, element);
        }

        /// <summary>
        /// Draws the vertical thumb of vertical scrollbar.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the vertical thumb's drawing boundaries.</param>
        /// <param name="element">The state of the vertical thumb.</param>
        public virtual void DrawVerticalThumb(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            switch (element.State)
            {
                case ScrollBarState.Disabled:
                    Color darkerButtonBackgroundColor = ColorHelper.BlendWithWhite(this.ButtonBackgroundColor, Arrow_SelectedForeColor);
                    Color darkerButtonBorderColor = ColorHelper.BlendWithWhite(ButtonBorderColor, Arrow_SelectedForeColor);
                    drawVerticalGradientBackground(g, bounds, darkerButtonBackgroundColor, darkerButtonBorderColor, TransparentInfoBackground);
                    drawVerticalGradientOutline(g, bounds, darkerButtonBorderColor);
                    break;
                case ScrollBarState.Hot:
                    drawVerticalGradientBackground(g, bounds, ButtonHoveredBackgroundColor, ButtonHoveredBorderColor, TransparentInfoSampleHot);
                    drawVerticalGradientOutline(g, bounds, ButtonHoveredBorderColor);
                    break;
                case ScrollBarState.Normal:
                    drawVerticalGradientBackground(g, bounds, this.ButtonBackgroundColor, ButtonBorderColor, TransparentInfoBackground);
                    drawVerticalGradientOutline(g, bounds, ButtonBorderColor);
                    break;
                case ScrollBarState.Pressed:
                    drawVerticalGradientBackground(g, bounds, ButtonSelectedBackgroundColor, ButtonSelectedBorderColor, TransparentInfoHot);
                    drawVerticalGradientOutline(g, bounds, ButtonSelectedBorderColor);
                    break;
            }
        }

        /// <summary>
        /// Draws the grip of vertical thumb of vertical scrollbar.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the grip of vertical thumb's drawing boundaries.</param>
        /// <param name="element">The state of the grip of vertical thumb.</param>
        public virtual void DrawVerticalThumbGrip(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            // The grip is only drawn when the thumb is at least as tall as the system's vertical
            // thumb height.
            if (bounds.Height >= (SystemInformation.VerticalScrollBarThumbHeight))
            {
                Point offSide = new Point(bounds.X + bounds.Width / 2 - THUMBGRIP_WIDTH_DPI / 2, bounds.Y + bounds.Height / 2 - THUMBGRIP_HEIGHT_DPI / 2);
                // Line length uses THUMBGRIP_HEIGHT_DPI. This is the same as the width because
                // both base constants are 7. The four lines are 2 pixels apart at fixed offsets.
                drawHorizontalLine(g, new Point(offSide.X, offSide.Y), new Point(offSide.X + THUMBGRIP_HEIGHT_DPI, offSide.Y), element.State);                
                drawHorizontalLine(g, new Point(offSide.X, offSide.Y + 2), new Point(offSide.X + THUMBGRIP_HEIGHT_DPI, offSide.Y + 2), element.State);
                drawHorizontalLine(g, new Point(offSide.X, offSide.Y + 4), new Point(offSide.X + THUMBGRIP_HEIGHT_DPI, offSide.Y + 4), element.State);
                drawHorizontalLine(g, new Point(offSide.X, offSide.Y + 6), new Point(offSide.X + THUMBGRIP_HEIGHT_DPI, offSide.Y + 6), element.State);
            }
        }

        /// <summary>
        /// Draws the custom button of horizontal or vertical scrollbar.
        /// </summary>
        /// <param name="g">The Graphics object to use.</param>
        /// <param name="bounds">The Rectangle to define the Customer button's drawing boundaries.</param>
        /// <param name="element">The state of the Customer button.</param>
        public virtual void DrawCustomButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            // Custom buttons get the same background and outline as arrow buttons but no glyph.
            if (element.ScrollOrientation == ScrollOrientation.VerticalScroll)
            {
                switch (element.State)
                {
                    case ScrollBarState.Disabled:
                        Color darkerButtonBackgroundColor = ColorHelper.BlendWithWhite(this.ButtonBackgroundColor, Arrow_SelectedForeColor);
                        Color darkerButtonBorderColor = ColorHelper.BlendWithWhite(ButtonBorderColor, Arrow_SelectedForeColor);
                        drawVerticalGradientBackground(g, bounds, darkerButtonBackgroundColor, darkerButtonBorderColor, TransparentInfoBackground);
                        drawVerticalGradientOutline(g, bounds, darkerButtonBorderColor);
                        break;
                    case ScrollBarState.Hot:
                        drawVerticalGradientBackground(g, bounds, ButtonHoveredBackgroundColor, ButtonHoveredBorderColor, TransparentInfoSampleHot);
                        drawVerticalGradientOutline(g, bounds, ButtonHoveredBorderColor);
                        break;
                    case ScrollBarState.Normal:
                        drawVerticalGradientBackground(g, bounds, this.ButtonBackgroundColor, ButtonBorderColor, TransparentInfoBackground);
                        drawVerticalGradientOutline(g, bounds, ButtonBorderColor);
                        break;
                    case ScrollBarState.Pressed:
                        drawVerticalGradientBackground(g, bounds, ButtonSelectedBackgroundColor, ButtonSelectedBorderColor, TransparentInfoHot);
                        drawVerticalGradientOutline(g, bounds, ButtonSelectedBorderColor);
                        break;
                }
            }
            else
            {
                switch (element.State)
                {
                    case ScrollBarState.Disabled:
                        Color darkerButtonBackgroundColor = ColorHelper.BlendWithWhite(this.ButtonBackgroundColor, Arrow_SelectedForeColor);
                        Color darkerButtonBorderColor = ColorHelper.BlendWithWhite(ButtonBorderColor, Arrow_SelectedForeColor);
                        drawHorizontalGradientBackground(g, bounds, darkerButtonBackgroundColor, darkerButtonBorderColor, TransparentInfoBackground);
                        drawHorizontalGradientOutline(g, bounds, darkerButtonBorderColor);
                        break;
                    case ScrollBarState.Hot:
                        drawHorizontalGradientBackground(g, bounds, ButtonHoveredBackgroundColor, ButtonHoveredBorderColor, TransparentInfoSampleHot);
                        drawHorizontalGradientOutline(g, bounds, ButtonHoveredBorderColor);
                        break;
                    case ScrollBarState.Normal:
                        drawHorizontalGradientBackground(g, bounds, this.ButtonBackgroundColor, ButtonBorderColor, TransparentInfoBackground);
                        drawHorizontalGradientOutline(g, bounds, ButtonBorderColor);
                        break;
                    case ScrollBarState.Pressed:
                        drawHorizontalGradientBackground(g, bounds, ButtonSelectedBackgroundColor, ButtonSelectedBorderColor, TransparentInfoHot);
                        drawHorizontalGradientOutline(g, bounds, ButtonSelectedBorderColor);
                        break;
                }
            }
        }

        #endregion
        #region ISerializeSupport members

        /// <summary>
        /// Serialises this instance with specified arguments.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <returns>
        /// <b>true</b> means success; <b>false</b> otherwise.
        /// </returns>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {

            // Elements are written in a fixed order and named after the properties. Deserialize
            // matches these names exactly, so renaming one on either side stops that colour from
            // loading.
            Serializer.SerializeColor(m_buttonBackgroundColor, "ButtonBackgroundColor", writer);
            Serializer.SerializeColor(m_buttonHoveredBackgroundColor, "ButtonHoveredBackgroundColor", writer);
            Serializer.SerializeColor(m_buttonSelectedBackgroundColor, "ButtonSelectedBackgroundColor", writer);
            Serializer.SerializeColor(m_buttonBorderColor, "ButtonBorderColor", writer);
            Serializer.SerializeColor(m_buttonHoveredBorderColor, "ButtonHoveredBorderColor", writer);
            Serializer.SerializeColor(m_buttonSelectedBorderColor, "ButtonSelectedBorderColor", writer);
            Serializer.SerializeColor(m_arrowColor, "ArrowColor", writer);
            Serializer.SerializeColor(m_arrowHoveredColor, "ArrowHoveredColor", writer);
            Serializer.SerializeColor(m_arrowSelectedColor, "ArrowSelectedColor", writer);
            Serializer.SerializeColor(m_trackBarBackgroundColor, "TrackBarBackgroundColor", writer);
            Serializer.SerializeColor(m_trackBarSelectedBackgroundColor, "TrackBarSelectedBackgroundColor", writer);
            // This always reports success. Failures inside SerializeColor are not caught here.
            return true;
        }

        /// <summary>
        /// Deserializes this instance with specified arguments.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <returns>
        /// <b>true</b> means success; <b>false</b> otherwise.
        /// </returns>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            // This is a small state machine. An opening element raises the flag for its colour,
            // the text node is stored into the flagged field, and the matching end element lowers
            // the flag again.
            bool bMove = true;
            bool bButtonBackgroundColor = false;
            bool bButtonHoveredBackgroundColor = false;
            bool bButtonSelectedBackgroundColor = false;
            bool bButtonBorderColor = false;
            bool bButtonHoveredBorderColor = false;
            bool bButtonSelectedBorderColor = false;
            bool bArrowColor = false;
            bool bArrowHoveredColor = false;
            bool bArrowSelectedColor = false;
            bool bTrackBarBackgroundColor = false;
            bool bTrackBarSelectedBackgroundColor = false;
            // Reading continues until the reader has no more nodes, so this consumes the rest of
            // the given reader rather than just this object's elements.
            while (true)
            {
                if (bMove)
                {
                    if (!reader.Read())
                        break;
                }
                else
                    bMove = true;
                // Unknown elements and other node types fall through unchanged. Colours absent
                // from the input keep their current values.
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("ButtonBackgroundColor"))
                        {
                            bButtonBackgroundColor = true;
                        }
                        else if (reader.Name.Equals("ButtonHoveredBackgroundColor"))
                        {
                            bButtonHoveredBackgroundColor = true;
                        }
                        else if (reader.Name.Equals("ButtonSelectedBackgroundColor"))
                        {
                            bButtonSelectedBackgroundColor = true;
                        }
                        else if (reader.Name.Equals("ButtonBorderColor"))
                        {
                            bButtonBorderColor = true;
                        }
                        else if (reader.Name.Equals("ButtonHoveredBorderColor"))
                        {
                            bButtonHoveredBorderColor = true;
                        }
                        else if (reader.Name.Equals("ButtonSelectedBorderColor"))
                        {
                            bButtonSelectedBorderColor = true;
                        }
                        else if (reader.Name.Equals("ArrowColor"))
                        {
                            bArrowColor = true;
                        }
                        else if (reader.Name.Equals("ArrowHoveredColor"))
                        {
                            bArrowHoveredColor = true;
                        }
                        else if (reader.Name.Equals("ArrowSelectedColor"))
                        {
                            bArrowSelectedColor = true;
                        }
                        else if (reader.Name.Equals("TrackBarBackgroundColor"))
                        {
                            bTrackBarBackgroundColor = true;
                        }
                        else if (reader.Name.Equals("TrackBarSelectedBackgroundColor"))
                        {
                            bTrackBarSelectedBackgroundColor = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        // The first raised flag in this order wins. With well-formed input only
                        // one is raised at a time.
                        if (bButtonBackgroundColor)
                        {
                            this.m_buttonBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (bButtonHoveredBackgroundColor)
                        {
                            this.m_buttonHoveredBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (bButtonSelectedBackgroundColor)
                        {
                            this.m_buttonSelectedBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (bButtonBorderColor)
                        {
                            this.m_buttonBorderColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (bButtonHoveredBorderColor)
                        {
                            this.m_buttonHoveredBorderColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (bButtonSelectedBorderColor)
                        {
                            this.m_buttonSelectedBorderColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (bArrowColor)
                        {
                            this.m_arrowColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (bArrowHoveredColor)
                        {
                            this.m_arrowHoveredColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (bArrowSelectedColor)
                        {
                            this.m_arrowSelectedColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (bTrackBarBackgroundColor)
                        {
                            this.m_trackBarBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        else if (bTrackBarSelectedBackgroundColor)
                        {
                            this.m_trackBarSelectedBackgroundColor = Serializer.DeserializeColorValue(reader.Value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // A flag is cleared only by an end element with the same name, so text in
                        // a nested element would still be assigned to the open colour.
                        if (bButtonBackgroundColor && reader.Name.Equals("ButtonBackgroundColor"))
                            bButtonBackgroundColor = false;
                        else if (bButtonHoveredBackgroundColor && reader.Name.Equals("ButtonHoveredBackgroundColor"))
                            bButtonHoveredBackgroundColor = false;
                        else if (bButtonSelectedBackgroundColor && reader.Name.Equals("ButtonSelectedBackgroundColor"))
                            bButtonSelectedBackgroundColor = false;
                        else if (bButtonBorderColor && reader.Name.Equals("ButtonBorderColor"))
                            bButtonBorderColor = false;
                        else if (bButtonHoveredBorderColor && reader.Name.Equals("ButtonHoveredBorderColor"))
                            bButtonHoveredBorderColor = false;
                        else if (bButtonSelectedBorderColor && reader.Name.Equals("ButtonSelectedBorderColor"))
                            bButtonSelectedBorderColor = false;
                        else if (bArrowColor && reader.Name.Equals("ArrowColor"))
                            bArrowColor = false;
                        else if (bArrowHoveredColor && reader.Name.Equals("ArrowHoveredColor"))
                            bArrowHoveredColor = false;
                        else if (bArrowSelectedColor && reader.Name.Equals("ArrowSelectedColor"))
                            bArrowSelectedColor = false;
                        else if (bTrackBarBackgroundColor && reader.Name.Equals("TrackBarBackgroundColor"))
                            bTrackBarBackgroundColor = false;
                        else if (bTrackBarSelectedBackgroundColor && reader.Name.Equals("TrackBarSelectedBackgroundColor"))
                            bTrackBarSelectedBackgroundColor = false;
                        break;
                }
            }
            // This always reports success. A value that DeserializeColorValue rejects is not
            // caught here.
            return true;
        }

        #endregion

        #region System methods

        /// <summary>
        /// Returns the string representation of this instance.
        /// </summary>
        /// <returns>
        /// String representation of this instance.
        /// </returns>
        public override string ToString()
        {
            return "EnhancedScrollBarRenderer";
        }

        /// <summary>
        /// Return <b>true</b> if A and B are the same theme.
        /// </summary>
        /// <param name="obj">The renderer to test.</param>
        /// <returns>
        /// <b>true</b> if A and B are the same theme; <b>false</b> otherwise.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A null or non-renderer argument makes the result false.
            EnhancedScrollBarRenderer renderer = obj as EnhancedScrollBarRenderer;
            if (renderer == null)
            {
                return false;
            }
            // All twelve colour fields must match, including the hovered track colour, and the
            // runtime types must be identical. A subclass instance never equals a base instance,
            // even with the same colours.
            if (renderer.m_arrowColor != this.m_arrowColor || renderer.m_arrowHoveredColor != this.m_arrowHoveredColor || renderer.m_arrowSelectedColor != this.m_arrowSelectedColor
                || renderer.m_buttonBackgroundColor != this.m_buttonBackgroundColor || renderer.m_buttonBorderColor != this.m_buttonBorderColor
                || renderer.m_buttonHoveredBackgroundColor != this.m_buttonHoveredBackgroundColor || renderer.m_buttonHoveredBorderColor != this.m_buttonHoveredBorderColor
                || renderer.m_buttonSelectedBackgroundColor != this.m_buttonSelectedBackgroundColor || renderer.m_buttonSelectedBorderColor != this.m_buttonSelectedBorderColor
                || renderer.m_trackBarBackgroundColor != this.m_trackBarBackgroundColor || renderer.m_trackBarHoveredBackgroundColor != this.m_trackBarHoveredBackgroundColor
                || renderer.m_trackBarSelectedBackgroundColor != this.m_trackBarSelectedBackgroundColor
                || !this.GetType().Equals(obj.GetType()))
            {

                return false;
            }
            // If all properties are the same, then the two renderers are the same.
            return true;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region ICloneable members

        /// <summary>
        /// Clone's this instance of EnhancedScrollBarRenderer.
        /// </summary>
        /// <returns>
        /// Cloned object.
        /// </returns>
        public virtual object Clone()
        {
            // The copy is always a plain EnhancedScrollBarRenderer, whatever the runtime type of
            // this instance.
            EnhancedScrollBarRenderer renderer = new EnhancedScrollBarRenderer();
            // The fields are assigned directly, bypassing the property setters. Color is a value
            // type, so the copy shares nothing with the source.
            renderer.m_arrowColor = this.m_arrowColor;
            renderer.m_arrowHoveredColor = this.m_arrowHoveredColor;
            renderer.m_arrowSelectedColor = this.m_arrowSelectedColor;
            renderer.m_buttonBackgroundColor = this.m_buttonBackgroundColor;
            renderer.m_buttonBorderColor = this.m_buttonBorderColor;
            renderer.m_buttonHoveredBackgroundColor = this.m_buttonHoveredBackgroundColor;
            renderer.m_buttonHoveredBorderColor = this.m_buttonHoveredBorderColor;
            renderer.m_buttonSelectedBackgroundColor = this.m_buttonSelectedBackgroundColor;
            renderer.m_buttonSelectedBorderColor = this.m_buttonSelectedBorderColor;
            renderer.m_trackBarBackgroundColor = this.m_trackBarBackgroundColor;
            renderer.m_trackBarHoveredBackgroundColor = this.m_trackBarHoveredBackgroundColor;
            renderer.m_trackBarSelectedBackgroundColor = this.m_trackBarSelectedBackgroundColor;
            return renderer;
        }

        #endregion

        #region Private member
        /// <summary>
        /// This is created lazily by Default and then shared. Changing its colours affects every
        /// user of Default.
        /// </summary>
        private static EnhancedScrollBarRenderer defaultRenderer = null;

        /// <summary>
        /// These are drawing scratch state, written by the gradient methods during each call.
        /// Concurrent drawing with the same instance would make those calls overwrite each other.
        /// </summary>
        private PointF pointA;
        private PointF pointB;
        private Color currentColorA;
        private Color currentColorB;

        /// <summary>
        /// Each array holds eight adjustments, read in pairs by the four middle bands of a
        /// gradient. Entries 0 and 1 feed the band after the solid rim, and entries 6 and 7 feed
        /// the band before it on the far side.
        /// </summary>
        private static readonly int[] TransparentInfoBackground = { 31, 31, 44, 88, 148, 255, 195, 195 };
        private static readonly int[] TransparentInfoSampleHot = { 40, 40, 107, 138, 221, 255, 78, 78 };
        private static readonly int[] TransparentInfoHot = { 60, 60, 118, 152, 242, 255, 157, 157 };

        /// <summary>
        /// This array is passed to tracks for the normal and disabled states.
        /// </summary>
        private static readonly int[] TransparentInfoDark = { 255, 255, 255, 249, 249, 249, 240, 240 };
        /// <summary>
        /// The hot track uses this array, which holds the same values as TransparentInfoDark.
        /// </summary>
        private static readonly int[] TransparentInfoDarkSelected = { 255, 255, 255, 249, 249, 249, 240, 240 };
        /// <summary>
        /// The pressed track uses this array.
        /// </summary>
        private static readonly int[] TransparentInfoNormal = { 250, 250, 246, 229, 225, 250, 255, 255 };
        #endregion
    }
}
