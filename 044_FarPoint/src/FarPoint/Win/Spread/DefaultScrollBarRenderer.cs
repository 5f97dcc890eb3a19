/*
 * Paints the parts of a custom scroll bar (arrow, page, home and end buttons, thumb, grip and
 * track) for FpScrollBarButton elements. Each public Draw method checks IsSupported on every call.
 * When it is true, drawing goes to System.Windows.Forms.VisualStyles.ScrollBarRenderer; when it is
 * false, the classic path uses ControlPaint, system pens and brushes, and hand-built triangles.
 * The page, home and end buttons have no themed part of their own, so the themed path builds them
 * from ordinary arrow-button images drawn into temporary bitmaps and stamped at DPI-scaled
 * offsets. The classic path draws a 3D frame first and then a triangle glyph with extra bars. The
 * only instance state is one flag that can turn visual styles off, and Default hands out a lazily
 * created shared instance.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Instances differ only in one flag, so they are interchangeable: Clone copies that flag,
	/// Equals compares it (through IsSupported) together with the runtime type, and
	/// ISerializeSupport writes and reads nothing. The attributes send design-time conversion and
	/// code generation through the named converter and serializer types.
	/// </summary>
	[System.Serializable]
	[System.ComponentModel.TypeConverter(typeof(global::FlatScrollBarRendererConverter))]
	[System.ComponentModel.Design.Serialization.DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class DefaultScrollBarRenderer : IScrollBarRenderer, ICloneable, ISerializeSupport
    {
        #region static
        /// <summary>
        /// Extra arrow-button state values, formed by adding 0x10 through 0x13 to UpNormal, one per
        /// direction. m_GetArrowButtonState returns them in place of the plain Normal member only
        /// when the element's scroll bar has IsDokapon set and the OS major version is 6 or higher.
        /// They are then passed straight to ScrollBarRenderer.DrawArrowButton.
        /// </summary>
        internal const System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState UpNormalAero = ScrollBarArrowButtonState.UpNormal + 0x10;
        internal const System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState DownNormalAero = ScrollBarArrowButtonState.UpNormal + 0x11;
        internal const System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState LeftNormalAero = ScrollBarArrowButtonState.UpNormal + 0x12;
        internal const System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState RightNormalAero = ScrollBarArrowButtonState.UpNormal + 0x13;


        /// <summary>
        /// Thumb counterpart of the arrow values above, Normal plus 4. DrawHorizontalThumb and
        /// DrawVerticalThumb put it in place of Normal under the same IsDokapon and OS version
        /// test.
        /// </summary>
        internal const System.Windows.Forms.VisualStyles.ScrollBarState ThumbNormalAero = ScrollBarState.Normal + 0x4;
        #endregion

        #region static non-share
        /// <summary>
        /// Backing field for Default; it stays null until Default is first read.
        /// </summary>
        private static DefaultScrollBarRenderer m_visualStylesRenderer = null; 
        #endregion

        #region field
        /// <summary>
        /// Per-instance switch that IsSupported combines with the application's visual-style check.
        /// It starts true, so a new renderer uses themes whenever the application does.
        /// </summary>
        private bool m_VisualStylesSupported = true; 
        #endregion

        #region constructor
        public DefaultScrollBarRenderer()
        {

        }

        #endregion

        #region static public

        /// <summary>
        /// The shared instance is created on the first read and the same object is returned on
        /// every later read. Because every caller of Default gets that one object, setting
        /// VisualStylesSupported on it changes drawing for all of them.
        /// </summary>
        public static DefaultScrollBarRenderer Default
        {
            get
            {
                if (m_visualStylesRenderer == null)
                    m_visualStylesRenderer = new DefaultScrollBarRenderer();
                return m_visualStylesRenderer;
            }
        }

        #endregion

        #region static private

        /// <summary>
        /// Fills a small triangle pointing in the given direction, centred in loc, and returns the
        /// triangle's bounding box so callers can place bars next to it. Example: loc (0,0,16,16)
        /// with Up shrinks to 15 by 15, giving Left = (15-7)/2 = 4, Top = (15-4)/2 = 5, Right 11,
        /// Bottom 9, CenterX 7 and CenterY 7. The filled points are then (3,9), (7,4) and (12,9). A
        /// direction outside the four cases fills nothing but still returns the box.
        /// </summary>
        private ArrowMetrics m_GetButtonInfo(Graphics g, Rectangle loc, ScrollButton type , Brush brush)
        {
            // loc is the caller's Rectangle passed by value, so this shrink stays local. Shrinking
            // makes Right and Bottom name the last pixel inside the button instead of the first
            // pixel past it, so the centring below works on pixel positions.
            loc.Height--;
            loc.Width--;
            ArrowMetrics info;
            // Up and Down triangles get a wide, flat 7 by 4 box; Left and Right get a tall, narrow
            // 4 by 7 one.
            int polygonHeight = ((type == ScrollButton.Up) || type == ScrollButton.Down )? 4 : 7;
            int polygonWidth = ((type == ScrollButton.Up) || type == ScrollButton.Down) ? 7 : 4;
            // Integer division rounds the centring down, so when the spare space is odd the extra
            // pixel goes to the right or bottom side.
            int polygonLeft = loc.Left + (loc.Width - polygonWidth) / 2;
            int polygonTop = loc.Top + (loc.Height - polygonHeight) / 2;
            int polygonRight = polygonLeft + polygonWidth;
            int polygonBottom = polygonTop + polygonHeight;
            int polygonXCenter = (polygonLeft + polygonRight) / 2;
            int polygonYCenter = (polygonTop + polygonBottom) / 2;
            Point[] points = null;

            switch (type)
            {

                // The Up polygon reaches one pixel past the box on the left, on the right and at
                // the apex, so the filled triangle is wider than the 7-pixel box it reports.
                case ScrollButton.Up:
                    points = new Point[] {
                            new Point(polygonLeft - 1, polygonBottom),
                            new Point(polygonXCenter, polygonTop - 1),
                            new Point(polygonRight + 1, polygonBottom)
                    };

                    g.FillPolygon(brush, points);
                    break;
                // Down uses the box corners as they are: a flat top edge from Left to Right, with
                // the apex at CenterX on Bottom.
                case ScrollButton.Down:
                    points = new Point[] {
                            new Point(polygonLeft, polygonTop),
                            new Point(polygonRight, polygonTop),
                            new Point(polygonXCenter, polygonBottom)
                    };

                    g.FillPolygon(brush, points);
                    break;
                // Left puts its apex at (Left, CenterY); its vertical back edge on the Right
                // column starts one pixel above Top.
                case ScrollButton.Left:
                    points = new Point[] {
                            new Point(polygonLeft, polygonYCenter),
                            new Point(polygonRight, polygonTop - 1),
                            new Point(polygonRight, polygonBottom)
                    };

                    g.FillPolygon(brush, points);
                    break;
                // Right mirrors Left: the apex is at (Right, CenterY) and the back edge runs down
                // the Left column from Top - 1 to Bottom.
                case ScrollButton.Right:
                    points = new Point[] {
                            new Point(polygonRight, polygonYCenter),
                            new Point(polygonLeft, polygonTop - 1),
                            new Point(polygonLeft, polygonBottom)
                    };

                    g.FillPolygon(brush, points);
                    break;
            }

            // The box returned leaves out the one-pixel polygon extensions above, and callers
            // measure offsets such as Bottom + 1 or Left - 2 from it.
            info = new ArrowMetrics();


            info.Left = polygonLeft;
            info.Right = polygonRight;
            info.Top = polygonTop;
            info.Bottom = polygonBottom;
            info.CenterX = polygonXCenter;
            info.CenterY = polygonYCenter;
            return info;


        }
        /// <summary>
        /// Classic raised two-pixel frame. The outer ring is lit with Control on top and left and
        /// shaded with ControlDarkDark on bottom and right. The inner ring, one pixel in, uses
        /// ControlLightLight and ControlDark. Each top-left polyline is drawn before its
        /// bottom-right one, so the shared top-right and bottom-left corner pixels end up in the
        /// darker colour.
        /// </summary>
        private void m_DrawBorder3D3D(Graphics g, Rectangle loc)
        {
            // DrawLines draws through its end coordinates inclusively, so shrinking first keeps
            // the right and bottom lines on the last column and row inside loc.
            loc.Height--;
            loc.Width--;

            Rectangle rc = loc;

			g.DrawLines(SystemPens.Control, new Point[] {new Point(rc.Left, rc.Bottom), new Point(rc.Left, rc.Top), new Point(rc.Right, rc.Top)});			
			g.DrawLines(SystemPens.ControlDarkDark, new Point[] {new Point(rc.Right, rc.Top), new Point(rc.Right, rc.Bottom), new Point(rc.Left, rc.Bottom)});			
  
            rc.Inflate(-1, -1);

			g.DrawLines(SystemPens.ControlLightLight, new Point[] {new Point(rc.Left, rc.Bottom), new Point(rc.Left, rc.Top), new Point(rc.Right, rc.Top)});			
			g.DrawLines(SystemPens.ControlDark, new Point[] {new Point(rc.Right, rc.Top), new Point(rc.Right, rc.Bottom), new Point(rc.Left, rc.Bottom)});			
        }

        /// <summary>
        /// Flat frame used for the pressed-type states: one ControlDark rectangle on the outermost
        /// pixels. The one-pixel shrink is needed because DrawRectangle covers Width + 1 columns
        /// and Height + 1 rows.
        /// </summary>
        private void m_DrawBorderSense_61(Graphics g, Rectangle loc)
        {
            loc.Height--;
            loc.Width--;

            g.DrawRectangle(SystemPens.ControlDark, loc);
        }
        /// <summary>
        /// Draws only the button frame for the classic page, home and end buttons; one of the
        /// m_DrawScrollButton methods draws the glyph afterwards. Normal and Inactive get the
        /// raised frame, while Checked, Flat and Pushed get the flat one. Any other value, such as
        /// the -1 from m_GetButtonState, matches no case and draws no frame.
        /// </summary>
        private void m_DrawArrowButtonDark(Graphics g, Rectangle loc, ScrollButton type, ButtonState state)
        {
            switch (state)
            {
                case ButtonState.Normal:
                    m_DrawBorder3D3D(g, loc);
                    break;
                case ButtonState.Checked:
                case ButtonState.Flat:
                case ButtonState.Pushed:
                    m_DrawBorderSense_61(g, loc);
                    break;
                case ButtonState.Inactive:
                    m_DrawBorder3D3D(g, loc);
                    break;
            }
        }

        /// <summary>
        /// Classic glyph for the vertical page-backward button: an Up triangle with two horizontal
        /// bars under it, at Bottom + 1 and Bottom + 3. Inactive buttons use GrayText and get
        /// ControlLightLight lines, moved one pixel right, at rows Bottom, Bottom + 2 and Bottom +
        /// 4, interleaved with the bars for an etched look. Every other state uses ControlText.
        /// </summary>
        private void m_DrawScrollButtonLeftMinus(Graphics g, Rectangle loc, ButtonState state)
        {
            // Moving the local loc up one pixel before m_GetButtonInfo centres the triangle shifts
            // the whole glyph up, leaving room for the bars below it.
            loc.Offset(0, -1);

            Pen pen;
            Brush brush;

            if (state == ButtonState.Inactive)
            {
                pen = SystemPens.GrayText;
                brush = SystemBrushes.GrayText;
            }
            else
            {
                pen = SystemPens.ControlText;
                brush = SystemBrushes.ControlText;
            }

            // m_GetButtonInfo fills the triangle as a side effect; the box it returns is used only
            // to place the bars.
            ArrowMetrics info = m_GetButtonInfo(g, loc, ScrollButton.Up, brush);			
			
			g.DrawLine(pen, new Point(info.Left, info.Bottom + 1), new Point(info.Right-1, info.Bottom + 1));
			g.DrawLine(pen, new Point(info.Left, info.Bottom + 3), new Point(info.Right-1, info.Bottom + 3));

            //inactive
            if (state == ButtonState.Inactive)
            {
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Bottom), new Point(info.Right, info.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Bottom + 2), new Point(info.Right, info.Bottom + 2));
				 g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Bottom + 4), new Point(info.Right, info.Bottom + 4));
            }
        }
        /// <summary>
        /// Classic glyph for the vertical page-forward button: a Down triangle with two bars above
        /// it, at Top - 2 and Top - 4. In the inactive state there are highlight rows at Top - 1
        /// and Top - 3. Two diagonal ControlLightLight lines also run from just right of CenterX at
        /// the bottom up toward the right corner, tracing the lower-right edge of the triangle.
        /// </summary>
        private void m_DrawScrollButtonLeftPlus(Graphics g, Rectangle loc, ButtonState state)
        {
            // The bars go above the triangle, so the glyph is first moved three pixels down to
            // keep it centred as a whole.
            loc.Offset(0, 3);

            Pen pen;
            Brush brush;

            if (state == ButtonState.Inactive)
            {
                pen = SystemPens.GrayText;
                brush = SystemBrushes.GrayText;
            }
            else
            {
                pen = SystemPens.ControlText;
                brush = SystemBrushes.ControlText;
            }

            ArrowMetrics info = m_GetButtonInfo(g, loc, ScrollButton.Down, brush);

			g.DrawLine(pen, new Point(info.Left, info.Top - 2), new Point(info.Right - 1, info.Top - 2));
			g.DrawLine(pen, new Point(info.Left, info.Top - 4), new Point(info.Right - 1, info.Top - 4));
		
			
			//inactive
            if (state == ButtonState.Inactive)
            {
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.CenterX + 1, info.Bottom - 1), new Point(info.Right - 1, info.Top + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.CenterX + 1, info.Bottom), new Point(info.Right, info.Top + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Top - 1), new Point(info.Right, info.Top - 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Top - 3), new Point(info.Right, info.Top - 3));
            
			}
        }

        /// <summary>
        /// Classic glyph for the horizontal page-backward button: a Left triangle, moved one pixel
        /// left, with two vertical bars to its right at Right + 1 and Right + 3. Inactive highlight
        /// columns fall at Right, Right + 2 and Right + 4 and start one pixel lower than the bars.
        /// </summary>
        private void m_DrawScrollButtonUpMinus(Graphics g, Rectangle loc, ButtonState state)
        {
            loc.Offset(-1, 0);

            Pen pen;
            Brush brush;

            if (state == ButtonState.Inactive)
            {
                pen = SystemPens.GrayText;
                brush = SystemBrushes.GrayText;
            }
            else
            {
                pen = SystemPens.ControlText;
                brush = SystemBrushes.ControlText;
            }

            ArrowMetrics info = m_GetButtonInfo(g, loc, ScrollButton.Left, brush);

			g.DrawLine(pen, new Point(info.Right + 1, info.Top), new Point(info.Right + 1, info.Bottom - 1));
			g.DrawLine(pen, new Point(info.Right + 3, info.Top), new Point(info.Right + 3, info.Bottom - 1));
			
			
			//inactive
            if (state == ButtonState.Inactive)
            {
				 g.DrawLine(SystemPens.ControlLightLight, new Point(info.Right, info.Top + 1), new Point(info.Right, info.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Right + 2, info.Top + 1), new Point(info.Right + 2, info.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Right + 4, info.Top + 1), new Point(info.Right + 4, info.Bottom));
            }
        }

        /// <summary>
        /// Classic glyph for the horizontal page-forward button: a Right triangle, moved two pixels
        /// right, with two vertical bars before it at Left - 2 and Left - 4. Inactive adds
        /// highlight columns at Left - 1 and Left - 3, plus two lines from the triangle's lower
        /// left up to just below its apex.
        /// </summary>
        private void m_DrawScrollButtonRightPlus(Graphics g, Rectangle loc, ButtonState state)
        {
            loc.Offset(2, 0);

            Pen pen;
            Brush brush;

            if (state == ButtonState.Inactive)
            {
                pen = SystemPens.GrayText;
                brush = SystemBrushes.GrayText;
            }
            else
            {
                pen = SystemPens.ControlText;
                brush = SystemBrushes.ControlText;
            }

            ArrowMetrics info = m_GetButtonInfo(g, loc, ScrollButton.Right, brush);


			g.DrawLine(pen, new Point(info.Left - 2, info.Top), new Point(info.Left - 2, info.Bottom - 1));
			g.DrawLine(pen, new Point(info.Left - 4, info.Top), new Point(info.Left - 4, info.Bottom - 1));

			
			
			//inactive
            if (state == ButtonState.Inactive)
            {
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Bottom), new Point(info.Right, info.CenterY + 1));
				 g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Bottom - 1), new Point(info.Right - 1, info.CenterY + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left - 1, info.Top + 1), new Point(info.Left - 1, info.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left - 3, info.Top + 1), new Point(info.Left - 3, info.Bottom));
            }
        }

        /// <summary>
        /// Classic glyph for the vertical home button: an Up triangle, moved two pixels down, with
        /// one bar above it at Top - 2. Inactive adds highlight rows just under the triangle base
        /// and just under the bar.
        /// </summary>
        private void m_DrawScrollButtonDownMinus(Graphics g, Rectangle loc, ButtonState state)
        {
            loc.Offset(0, 2);

            Pen pen;
            Brush brush;

            if (state == ButtonState.Inactive)
            {
                pen = SystemPens.GrayText;
                brush = SystemBrushes.GrayText;
            }
            else
            {
                pen = SystemPens.ControlText;
                brush = SystemBrushes.ControlText;
            }

            ArrowMetrics info = m_GetButtonInfo(g, loc, ScrollButton.Up, brush);

			g.DrawLine(pen, new Point(info.Left, info.Top - 2), new Point(info.Right - 1, info.Top - 2));

			
			
			
			//inactive
            if (state == ButtonState.Inactive)
            {
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Bottom), new Point(info.Right, info.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Top - 1), new Point(info.Right, info.Top - 1));
            }
        }


        /// <summary>
        /// Classic glyph for the horizontal home button: a Left triangle, moved one pixel right,
        /// with one vertical bar at Left - 2 in front of the apex. Inactive adds highlight columns
        /// at Left - 1 and on the triangle's back edge at Right.
        /// </summary>
        private void m_DrawScrollButtonDownPlus(Graphics g, Rectangle loc, ButtonState state)
        {
            loc.Offset(1, 0);

            Pen pen;
            Brush brush;

            if (state == ButtonState.Inactive)
            {
                pen = SystemPens.GrayText;
                brush = SystemBrushes.GrayText;
            }
            else
            {
                pen = SystemPens.ControlText;
                brush = SystemBrushes.ControlText;
            }

            ArrowMetrics info = m_GetButtonInfo(g, loc, ScrollButton.Left, brush);

			g.DrawLine(pen, new Point(info.Left - 2, info.Top), new Point(info.Left - 2, info.Bottom - 1));

			
			
			//inactive
            if (state == ButtonState.Inactive)
            {
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left - 1, info.Top + 1), new Point(info.Left - 1, info.Bottom));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Right, info.Top + 1), new Point(info.Right, info.Bottom));
            }
        }


        /// <summary>
        /// Classic glyph for the horizontal end button: a Right triangle, moved one pixel left,
        /// with one vertical bar just past the apex at Right + 1. Inactive adds two lines along the
        /// triangle's lower edge and a highlight column at Right + 2.
        /// </summary>
        private void m_DrawScrollButtonUpPlus(Graphics g, Rectangle loc , ButtonState state)
        {
            loc.Offset(-1 , 0);

            Pen pen;
            Brush brush;

            if (state == ButtonState.Inactive)
            {
                pen = SystemPens.GrayText;
                brush = SystemBrushes.GrayText;
            }
            else
            {
                pen = SystemPens.ControlText;
                brush = SystemBrushes.ControlText;
            }

            ArrowMetrics info = m_GetButtonInfo(g, loc, ScrollButton.Right, brush);

			g.DrawLine(pen, new Point(info.Right + 1, info.Top), new Point(info.Right + 1, info.Bottom - 1));

			
			//inactive
            if (state == ButtonState.Inactive)
            {
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Bottom), new Point(info.Right, info.CenterY + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Bottom - 1), new Point(info.Right - 1, info.CenterY + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Right + 2, info.Top + 1), new Point(info.Right + 2, info.Bottom));
            }


        }

        /// <summary>
        /// Classic glyph for the vertical end button: a Down triangle, moved one pixel up, with one
        /// bar just under the apex at Bottom + 1. Inactive adds two lines along the triangle's
        /// lower-right edge and a highlight row at Bottom + 2.
        /// </summary>
        private void m_DrawScrollButtonRightMinus(Graphics g, Rectangle loc, ButtonState state)
        {
            loc.Offset(0, -1);

            Pen pen;
            Brush brush;

            if (state == ButtonState.Inactive)
            {
                pen = SystemPens.GrayText;
                brush = SystemBrushes.GrayText;
            }
            else
            {
                pen = SystemPens.ControlText;
                brush = SystemBrushes.ControlText;
            }

            ArrowMetrics info = m_GetButtonInfo(g, loc, ScrollButton.Down, brush);

			g.DrawLine(pen, new Point(info.Left, info.Bottom + 1), new Point(info.Right - 1, info.Bottom + 1));

			//inactive
            if (state == ButtonState.Inactive)
            {
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.CenterX + 1, info.Bottom - 1), new Point(info.Right - 1, info.Top + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.CenterX + 1, info.Bottom), new Point(info.Right, info.Top + 1));
				g.DrawLine(SystemPens.ControlLightLight, new Point(info.Left + 1, info.Bottom + 2), new Point(info.Right, info.Bottom + 2));
            }
        }
        #endregion

        #region public method
        /// <summary>
        /// Maps the element's ScrollBarState to the ButtonState used by the classic paths. Normal
        /// and Hot both give Normal, so hover has no classic look. Pressed gives Flat, which
        /// m_DrawArrowButtonDark draws with the flat frame. Disabled gives Inactive, which switches
        /// the glyphs to grey. Any other value falls through to (ButtonState)(-1).
        /// </summary>
        private ButtonState m_GetButtonState(FpScrollBarButton element)
        {
            switch (element.State)
            {
                case ScrollBarState.Normal:
                    return ButtonState.Normal;
                case ScrollBarState.Hot: //not support
                    return ButtonState.Normal;
                case ScrollBarState.Pressed:
                    return ButtonState.Flat;
                case ScrollBarState.Disabled:
                    return ButtonState.Inactive;
            }

            return (ButtonState)(-1);
        }

        /// <summary>
        /// Works out the themed arrow state in two steps. First, the element's runtime type and
        /// ScrollOrientation give the direction: backward types point Left or Up, forward types
        /// Right or Down. Then element.State picks the matching Normal, Hot, Pressed or Disabled
        /// member. Example: a FpScrollBarButtonForwardPage on a vertical bar in the Pressed state
        /// gives DownPressed. An element of none of the six types, or a state none of the inner
        /// switches match, ends in (ScrollBarArrowButtonState)(-1).
        /// </summary>
        private ScrollBarArrowButtonState m_GetArrowButtonState(FpScrollBarButton element)
        {

            // Set only when the element has a scroll bar, that bar's IsDokapon is true and the OS
            // major version is at least 6. It matters only for the Normal state, where
            // UpNormalAero and its siblings replace the standard members.
            bool isWin7 = false; 

            FpScrollBar _scroll = element.ScrollBar;
            if (_scroll != null)
            {
                if (_scroll.IsDokapon
                    && (System.Environment.OSVersion.Version.Major >= 6) )
                    isWin7 = true;
            }
            // Starts at -1, which no case below matches, so an unrecognised element type falls
            // through to the final return.
            ScrollButton ArrowType = (ScrollButton)(-1);
            //buttonの種類
            if (element.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                if (element is FpScrollBarButtonBackwardHome) ArrowType = ScrollButton.Left;
                else if (element is FpScrollBarButtonBackwardLine) ArrowType = ScrollButton.Left;
                else if (element is FpScrollBarButtonBackwardPage) ArrowType = ScrollButton.Left;

                else if (element is FpScrollBarButtonForwardLine) ArrowType = ScrollButton.Right;
                else if (element is FpScrollBarButtonForwardPage) ArrowType = ScrollButton.Right;
                else if (element is FpScrollBarButtonForwardEnd) ArrowType = ScrollButton.Right;
            }
            else
            {
                if (element is FpScrollBarButtonBackwardHome) ArrowType = ScrollButton.Up;
                else if (element is FpScrollBarButtonBackwardLine) ArrowType = ScrollButton.Up;
                else if (element is FpScrollBarButtonBackwardPage) ArrowType = ScrollButton.Up;

                else if (element is FpScrollBarButtonForwardLine) ArrowType = ScrollButton.Down;
                else if (element is FpScrollBarButtonForwardPage) ArrowType = ScrollButton.Down;
                else if (element is FpScrollBarButtonForwardEnd) ArrowType = ScrollButton.Down;
            }

            switch (ArrowType)
            {
                case ScrollButton.Down:
                    switch (element.State)
                    {
                        case ScrollBarState.Normal:
                            if(!isWin7)
                            return ScrollBarArrowButtonState.DownNormal;
                            return DownNormalAero;
                        case ScrollBarState.Hot:
                            return ScrollBarArrowButtonState.DownHot;
                        case ScrollBarState.Pressed:
                            return ScrollBarArrowButtonState.DownPressed;
                        case ScrollBarState.Disabled:
                            return ScrollBarArrowButtonState.DownDisabled;
                    }
                    break;
                case ScrollButton.Left:
                    switch (element.State)
                    {
                        case ScrollBarState.Normal:
                            if(!isWin7)
                            return ScrollBarArrowButtonState.LeftNormal;
                            return LeftNormalAero;
                        case ScrollBarState.Hot:
                            return ScrollBarArrowButtonState.LeftHot;
                        case ScrollBarState.Pressed:
                            return ScrollBarArrowButtonState.LeftPressed;
                        case ScrollBarState.Disabled:
                            return ScrollBarArrowButtonState.LeftDisabled;
                    }
                    break;
                case ScrollButton.Right:
                    switch (element.State)
                    {
                        case ScrollBarState.Normal:
                            if(!isWin7)
                            return ScrollBarArrowButtonState.RightNormal;
                            return RightNormalAero;
                        case ScrollBarState.Hot:
                            return ScrollBarArrowButtonState.RightHot;
                        case ScrollBarState.Pressed:
                            return ScrollBarArrowButtonState.RightPressed;
                        case ScrollBarState.Disabled:
                            return ScrollBarArrowButtonState.RightDisabled;
                    }
                    break;
                case ScrollButton.Up:
                    switch (element.State)
                    {
                        case ScrollBarState.Normal:
                            if (!isWin7)
                                return ScrollBarArrowButtonState.UpNormal;
                            return UpNormalAero;
                        case ScrollBarState.Hot:
                            return ScrollBarArrowButtonState.UpHot;
                        case ScrollBarState.Pressed:
                            return ScrollBarArrowButtonState.UpPressed;
                        case ScrollBarState.Disabled:
                            return ScrollBarArrowButtonState.UpDisabled;
                    }
                    break;
            }

            return (ScrollBarArrowButtonState)(-1);
        }

        /// <summary>
        /// True only when both dimensions are positive. m_DrawThumb uses it to stop once the nested
        /// shrinking has used up the rectangle.
        /// </summary>
        private bool m_IsSize(Rectangle bounds)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// Classic fill shared by all four track methods: a 50 percent hatch that alternates two
        /// colours pixel by pixel. Normal and Disabled use Control with White. Every other state
        /// (Hot, Pressed) uses ControlDarkDark with a darkened ControlDark, so that part of the
        /// track looks darker.
        /// </summary>
        private void m_DrawLowerTrack(Graphics g, Rectangle bounds, ScrollBarState state)
        {
            Color backgroundColor, foregroundColor;
            if ((state == ScrollBarState.Normal) || (state == ScrollBarState.Disabled))
            {
                backgroundColor = SystemColors.Control;
                foregroundColor = Color.White;

            }
            else
            {
                backgroundColor = SystemColors.ControlDarkDark;
                foregroundColor = ControlPaint.Dark(SystemColors.ControlDark);

            }


            // The HatchBrush is created on every call and released by the using block, unlike the
            // SystemBrushes and SystemPens used elsewhere, which belong to the framework.
            using (Brush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, backgroundColor, foregroundColor))
            { 
                g.FillRectangle(brush, bounds); 
            }
        }

        /// <summary>
        /// Classic thumb in three layers, shrinking one pixel per side between them and returning
        /// early when nothing is left: an outer frame lit Control and shaded ControlDarkDark, an
        /// inner frame in ControlLightLight and ControlDark, then a Control fill. Example: a 17 by
        /// 40 thumb gets the outer frame on 17 by 40, the inner one on 15 by 38 and a 13 by 36
        /// fill. A 2 by 40 thumb gets only the outer frame, because the first shrink leaves width
        /// 0.
        /// </summary>
        private void m_DrawThumb(Graphics g, Rectangle bounds, ScrollBarState state)
        {
            m_DrawBorder(g, SystemColors.Control, SystemColors.ControlDarkDark, bounds, 1);

            bounds.Inflate(-1, -1);


            if (!m_IsSize(bounds))
                return;

            m_DrawBorder(g, SystemColors.ControlLightLight,
                SystemColors.ControlDark,
             bounds
               , 1);

            bounds.Inflate(-1 ,  -1);


            if (!m_IsSize(bounds))
                return;

            g.FillRectangle(SystemBrushes.Control, bounds);
        }



        /// <summary>
        /// Single-colour border made of abs(BorderSize) one-pixel rings; zero draws nothing. A
        /// positive size draws nested rectangles going inward, stopping early once i reaches half
        /// the height or width plus one. A negative size draws rings going outward, starting just
        /// outside rect. Example: rect (0,0,10,6) with BorderSize 2 draws (0,0,9,5) and (1,1,7,3),
        /// covering pixels 0-9 by 0-5 and 1-8 by 1-4.
        /// </summary>
        private void m_DrawBorder(Graphics g , Color color , Rectangle rect , int BorderSize)
        {
            if (BorderSize == 0)
                return; 

            using (Pen pen = new Pen(color))
            {
                if (BorderSize < 0)
                {
                    for (int i = 0; i > (BorderSize); i--)
                    {
                        // For i = 0 this gives (X - 1, Y - 1, Width + 1, Height + 1), the ring one
                        // pixel outside rect; each step after that moves one pixel further out.
                        Rectangle r = new Rectangle(rect.X - 1 + i, rect.Y - 1 + i, rect.Width + 1 - i - i, rect.Height + 1 - i - i);

                        // Widths and heights of zero or less are raised to 1, so a ring that has
                        // collapsed is still drawn as a thin rectangle.
                        if (r.Width <= 0) r.Width = 1;
                        if (r.Height <= 0) r.Height = 1; 

                        g.DrawRectangle(pen, r);
                    }

                    return; 

                }

                for (int i = 0; (i < BorderSize) && (i < rect.Height / 2 + 1) && (i < rect.Width / 2 + 1); i++)
                {
                    // Subtracting 1 from the size allows for DrawRectangle covering Width + 1
                    // pixels, so ring 0 lies exactly on rect's outermost pixels.
                    Rectangle r = new Rectangle(rect.X + i, rect.Y + i, rect.Width - 1 - i - i, rect.Height - 1 - i - i);

                    if (r.Width <= 0) r.Width = 1;
                    if (r.Height <= 0) r.Height = 1; 


                    g.DrawRectangle(pen, r);
                }

            }

        }

        /// <summary>
        /// Two-colour border BorderSize pixels thick, filled with SolidBrush rectangles rather than
        /// drawn with lines: lefttop paints the top and left strips and rightbottom the bottom and
        /// right strips. Zero draws nothing; m_DrawThumb calls it with 1.
        /// </summary>
        private void m_DrawBorder(Graphics g , Color lefttop , Color rightbottom , Rectangle rect , int BorderSize)
        {
            if (BorderSize == 0)
                return; 

            int _left, _top, _right, _bottom;

            if (BorderSize < 0)
            {
                _left = rect.Left;
                _top = rect.Top;
                _right = rect.Right;
                _bottom = rect.Bottom;

                //左上
				 using (Brush brush = new SolidBrush(lefttop))
				{
					
					g.FillRectangle(brush, Rectangle.FromLTRB(_left - BorderSize, _top - BorderSize, _right + BorderSize, _top));
					g.FillRectangle(brush, Rectangle.FromLTRB(_left - BorderSize, _top - BorderSize, _left, _bottom + BorderSize));
				}
                //右下
                using (Brush brush = new SolidBrush(rightbottom))
                {
					
					g.FillRectangle(brush, Rectangle.FromLTRB(_left, _bottom, _right + BorderSize,  _bottom + BorderSize));
					g.FillRectangle(brush, Rectangle.FromLTRB(_right, _top, _right + BorderSize,  _bottom + BorderSize));
                }

            }
            else
            {
                // The strips don't overlap. The top strip spans the full width and the left strip
                // the full height, while the bottom strip starts at left + BorderSize and the
                // right strip at top + BorderSize. So the top-right and bottom-left corners take
                // the lefttop colour. Example: rect (0,0,17,40) with size 1 fills (0,0)-(17,1) and
                // (0,0)-(1,40) in lefttop, then (1,39)-(17,40) and (16,1)-(17,40) in rightbottom.
                _left = rect.Left;
                _top = rect.Top;
                _right = rect.Right;
                _bottom = rect.Bottom;


                using (Brush brush = new SolidBrush(lefttop))
                {
					
					g.FillRectangle(brush, Rectangle.FromLTRB(_left, _top, _right, _top + BorderSize));
					g.FillRectangle(brush, Rectangle.FromLTRB(_left, _top, _left + BorderSize, _bottom));
                }
                using (Brush brush = new SolidBrush(rightbottom))
                {
					
					g.FillRectangle(brush, Rectangle.FromLTRB(_left + BorderSize, _bottom - BorderSize, _right, _bottom));
					g.FillRectangle(brush, Rectangle.FromLTRB(_right - BorderSize, _top + BorderSize, _right, _bottom));
                }

            }

        }

        /// <summary>
        /// Backward line button, the plain arrow. With visual styles it draws the themed arrow for
        /// the state from m_GetArrowButtonState. Otherwise ControlPaint.DrawScrollButton draws a
        /// classic Left or Up button for the mapped ButtonState. An orientation other than the two
        /// cases draws nothing.
        /// </summary>
        private void M_DrawArrowButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (IsSupported)
            {
                ScrollBarArrowButtonState state = m_GetArrowButtonState(element);
                ScrollBarRenderer.DrawArrowButton(g, bounds, state);
                return;
            }

            ButtonState state2 = m_GetButtonState(element);

            switch (element.ScrollOrientation)
            {
                case ScrollOrientation.HorizontalScroll:
                    ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Left, state2);
                    break;
                case ScrollOrientation.VerticalScroll:
                    ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Up, state2);
                    break;
            }



        }

        /// <summary>
        /// Backward page button. The themed path renders the ordinary arrow button twice in memory:
        /// whole into bit, and into the narrow strip bit2 with the button shifted so that only a
        /// slice starting 4 * dpiwidth in lands there. It paints the whole button, then stamps the
        /// strip twice, so the arrow slice appears twice in a row. The classic path draws a frame
        /// and a triangle-with-two-bars glyph.
        /// </summary>
        private void M_DrawArrowPageBackward(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            // Scale from 96 DPI to the target's horizontal DPI. Every pixel offset below is
            // multiplied by it and truncated to int: at 96 DPI it is 1 and at 144 DPI it is 1.5,
            // so 6 * dpiwidth gives 6 and 9 pixels.
            float dpiwidth = ((float)g.DpiX) / 96;

            if (IsSupported)
            {
                ScrollBarArrowButtonState state = m_GetArrowButtonState(element);
                switch (element.ScrollOrientation)
                {
                    case ScrollOrientation.HorizontalScroll:
                        Rectangle _rect1 = new Rectangle(0, 0, bounds.Width, bounds.Height);


                        // bit holds the full themed button at the target size; bit2 is 6 *
                        // dpiwidth wide and as tall as the button.
                        Bitmap bit = new Bitmap(_rect1.Width, _rect1.Height);
                        Graphics g1 = Graphics.FromImage(bit);
                        Bitmap bit2 = new Bitmap((int)(6 * dpiwidth), _rect1.Height);
                        Graphics g2 = Graphics.FromImage(bit2);


                        // Drawing the button at x = -4 * dpiwidth into the narrow bitmap clips it,
                        // so at 96 DPI bit2 holds button columns 4 to 9.
                        ScrollBarRenderer.DrawArrowButton(g2, new Rectangle((int)(-4 * dpiwidth), 0, _rect1.Width, _rect1.Height), state);
                        ScrollBarRenderer.DrawArrowButton(g1, new Rectangle(0, 0, _rect1.Width, _rect1.Height), state);

                        // Whole button first, then the strip at 2 * dpiwidth and again at 8 *
                        // dpiwidth. At 96 DPI the two copies cover x 2 to 7 and 8 to 13 of the
                        // button.
                        g.DrawImageUnscaled(bit, new Rectangle(bounds.Left, bounds.Top, _rect1.Width, _rect1.Height));
                        g.DrawImageUnscaled(bit2, new Rectangle(bounds.Left + (int)(2 * dpiwidth), bounds.Top, (int)(6 * dpiwidth), _rect1.Height));

                        g.DrawImageUnscaled(bit2, new Rectangle(bounds.Left + (int)(8 * dpiwidth), bounds.Top, (int)(6 * dpiwidth), _rect1.Height));

                        // The temporary bitmaps and their Graphics are created on every paint and
                        // released here before the case ends.
                        bit.Dispose();
                        bit2.Dispose();
                        g1.Dispose();
                        g2.Dispose();

                        break;
                    case ScrollOrientation.VerticalScroll:
                        Rectangle _rect2 = new Rectangle(0, 0, bounds.Width, bounds.Height);


                        Bitmap bit_ = new Bitmap(_rect2.Width, _rect2.Height);
                        Graphics g1_ = Graphics.FromImage(bit_);
                        Bitmap bit2_ = new Bitmap(_rect2.Width, (int)(6 * dpiwidth));
                        Graphics g2_ = Graphics.FromImage(bit2_);
                        // The vertical case slices rows instead of columns. The button is shifted
                        // up by 5 * dpiwidth (the horizontal case uses 4), and the strip is
                        // stamped 2 * dpiwidth and 8 * dpiwidth below the top.
                        ScrollBarRenderer.DrawArrowButton(g2_, new Rectangle(0, (int)(-5 * dpiwidth), _rect2.Width, _rect2.Height), state);
                        ScrollBarRenderer.DrawArrowButton(g1_, new Rectangle(0, 0, _rect2.Width, _rect2.Height), state);

                        g.DrawImageUnscaled(bit_, new Rectangle(bounds.Left, bounds.Top, _rect2.Width, _rect2.Height));
                        g.DrawImageUnscaled(bit2_, new Rectangle(bounds.Left, (bounds.Top + (int)(2 * dpiwidth)), _rect2.Width, (int)(6 * dpiwidth)));
                        g.DrawImageUnscaled(bit2_, new Rectangle(bounds.Left, (bounds.Top + (int)(8 * dpiwidth)), _rect2.Width, (int)(6 * dpiwidth)));

                        bit_.Dispose();
                        bit2_.Dispose();
                        g1_.Dispose();
                        g2_.Dispose();

                        break;
                }
                return;
            }

            // Classic path: a frame from the mapped state, then the two-bar glyph. Horizontal bars
            // use m_DrawScrollButtonUpMinus (Left triangle, bars to its right); vertical bars use
            // m_DrawScrollButtonLeftMinus (Up triangle, bars below it).
            ButtonState state3 = m_GetButtonState(element);

            switch (element.ScrollOrientation)
            {
                case ScrollOrientation.HorizontalScroll:
                    m_DrawArrowButtonDark(g, bounds, ScrollButton.Left, state3);
                    this.m_DrawScrollButtonUpMinus(g, bounds, state3);
                    break;
                case ScrollOrientation.VerticalScroll:
                    m_DrawArrowButtonDark(g, bounds, ScrollButton.Up, state3);
                    this.m_DrawScrollButtonLeftMinus(g, bounds, state3);
                    break;
            }


        }

        /// <summary>
        /// Forward page button, built like M_DrawArrowPageBackward except that the strip starts 6 *
        /// dpiwidth into the button in both orientations. The classic path pairs the Right or Down
        /// frame with the glyph whose bars come before the triangle.
        /// </summary>
        private void M_DrawArrowPageForward(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            float dpiwidth = ((float)g.DpiX) / 96;

            if (IsSupported)
            {
                ScrollBarArrowButtonState state = m_GetArrowButtonState(element);
                switch (element.ScrollOrientation)
                {
                    case ScrollOrientation.HorizontalScroll:
                        Rectangle _rect1 = new Rectangle(0, 0, bounds.Width, bounds.Height);
                        Bitmap bit = new Bitmap(_rect1.Width, _rect1.Height);
                        Graphics g1 = Graphics.FromImage(bit);
                        Bitmap bit2 = new Bitmap((int)(6 * dpiwidth), _rect1.Height);
                        Graphics g2 = Graphics.FromImage(bit2);
                        // At 96 DPI the strip holds button columns 6 to 11, and the two copies
                        // land over x 2 to 7 and 8 to 13.
                        ScrollBarRenderer.DrawArrowButton(g2, new Rectangle((int)(-6 * dpiwidth), 0, _rect1.Width, _rect1.Height), state);
                        ScrollBarRenderer.DrawArrowButton(g1, new Rectangle(0, 0, _rect1.Width, _rect1.Height), state);

                        g.DrawImageUnscaled(bit, new Rectangle(bounds.Left, bounds.Top, _rect1.Width, _rect1.Height));
                        g.DrawImageUnscaled(bit2, new Rectangle(bounds.Left + (int)(2 * dpiwidth), bounds.Top, (int)(6 * dpiwidth), _rect1.Height));

                        g.DrawImageUnscaled(bit2, new Rectangle(bounds.Left + (int)(8 * dpiwidth), bounds.Top, (int)(6 * dpiwidth), _rect1.Height));

                        bit.Dispose();
                        bit2.Dispose();
                        g1.Dispose();
                        g2.Dispose();

                        break;
                    case ScrollOrientation.VerticalScroll:
                        Rectangle _rect2 = new Rectangle(0, 0, bounds.Width, bounds.Height);


                        Bitmap bit_ = new Bitmap(_rect2.Width, _rect2.Height);
                        Graphics g1_ = Graphics.FromImage(bit_);
                        Bitmap bit2_ = new Bitmap(_rect2.Width, (int)(6 * dpiwidth));
                        Graphics g2_ = Graphics.FromImage(bit2_);

                        ScrollBarRenderer.DrawArrowButton(g2_, new Rectangle(0, (int)(-6 * dpiwidth), _rect2.Width, _rect2.Height), state);
                        ScrollBarRenderer.DrawArrowButton(g1_, new Rectangle(0, 0, _rect2.Width, _rect2.Height), state);

                        g.DrawImageUnscaled(bit_, new Rectangle(bounds.Left, bounds.Top, _rect2.Width, _rect2.Height));
                        g.DrawImageUnscaled(bit2_, new Rectangle(bounds.Left, (bounds.Top + (int)(2 * dpiwidth)), _rect2.Width, (int)(6 * dpiwidth)));

                        g.DrawImageUnscaled(bit2_, new Rectangle(bounds.Left, (bounds.Top + (int)(8 * dpiwidth)), _rect2.Width, (int)(6 * dpiwidth)));

                        bit_.Dispose();
                        bit2_.Dispose();
                        g1_.Dispose();
                        g2_.Dispose();
                        break;
                }
                return;
            }

            ButtonState state3 = m_GetButtonState(element);

            switch (element.ScrollOrientation)
            {
                case ScrollOrientation.HorizontalScroll:
                    m_DrawArrowButtonDark(g, bounds, ScrollButton.Right, state3);
                    this.m_DrawScrollButtonRightPlus(g, bounds, state3);
                    break;
                case ScrollOrientation.VerticalScroll:
                    m_DrawArrowButtonDark(g, bounds, ScrollButton.Down, state3);
                    this.m_DrawScrollButtonLeftPlus(g, bounds, state3);
                    break;
            }

        }

        /// <summary>
        /// Home button. The themed path draws the arrow and copies a 6 * dpiwidth slice of it once,
        /// at 6 * dpiwidth. It then draws a 2-pixel-wide bar in front, with a colour read from the
        /// rendered strip, so the bar takes its colour from the theme's own drawing rather than a
        /// fixed value. The classic path draws a frame and a triangle with one bar in front of the
        /// apex.
        /// </summary>
        private void M_DrawArrowHomeBackward(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            float dpiwidth = ((float)g.DpiX) / 96;

            if (IsSupported)
            {
                ScrollBarArrowButtonState state = m_GetArrowButtonState(element);

                switch (element.ScrollOrientation)
                {
                    case ScrollOrientation.HorizontalScroll:
                        Rectangle _rect1 = new Rectangle(0, 0, bounds.Width, bounds.Height);


                        Bitmap bit = new Bitmap(_rect1.Width, _rect1.Height);
                        Graphics g1 = Graphics.FromImage(bit);
                        Bitmap bit2 = new Bitmap((int)(6 * dpiwidth), _rect1.Height);
                        Graphics g2 = Graphics.FromImage(bit2);


                        ScrollBarRenderer.DrawArrowButton(g2, new Rectangle((int)(-6 * dpiwidth), 0, _rect1.Width, _rect1.Height), state);
                        ScrollBarRenderer.DrawArrowButton(g1, new Rectangle(0, 0, _rect1.Width, _rect1.Height), state);

                        // The sample point is 1 * dpiwidth from the strip's left edge, at
                        // mid-height. GetPixel must stay before the Dispose calls below, while
                        // bit2 still exists.
                        Color color = bit2.GetPixel((int)(1 * dpiwidth), bit2.Height / 2);

                        g.DrawImageUnscaled(bit, new Rectangle(bounds.Left, bounds.Top, _rect1.Width, _rect1.Height));
                        g.DrawImageUnscaled(bit2, new Rectangle(bounds.Left + (int)(6 * dpiwidth), bounds.Top, (int)(6 * dpiwidth), _rect1.Height));
                        // Centres a bar 9 * dpiwidth long vertically. For a 17-pixel-high button
                        // at 96 DPI, (17 - 9) / 2 = 4, so the line runs from top + 4 to top + 13
                        // at x = left + 3.
                        int _centralPoint = ((_rect1.Height - (int)(9 * dpiwidth)) / 2);
                        using (Pen middlepen = new Pen(color, 2f))
                        {
                            g.DrawLine(middlepen,
                               new Point(bounds.Left + (int)(3 * dpiwidth), bounds.Top + _centralPoint),
                               new Point(bounds.Left + (int)(3 * dpiwidth), bounds.Top + _centralPoint + (int)(9 * dpiwidth))
                               );
                        }

                        bit.Dispose();
                        bit2.Dispose();
                        g1.Dispose();
                        g2.Dispose();
                        break;

                    case ScrollOrientation.VerticalScroll:
                        Rectangle _rect2 = new Rectangle(0, 0, bounds.Width, bounds.Height);


                        Bitmap bit__ = new Bitmap(_rect2.Width, _rect2.Height);
                        Graphics g1__ = Graphics.FromImage(bit__);
                        Bitmap bit2__ = new Bitmap(_rect2.Width, (int)(6 * dpiwidth));
                        Graphics g2__ = Graphics.FromImage(bit2__);

                        ScrollBarRenderer.DrawArrowButton(g2__, new Rectangle(0, (int)(-6 * dpiwidth), _rect2.Width, _rect2.Height), state);
                        ScrollBarRenderer.DrawArrowButton(g1__, new Rectangle(0, 0, _rect2.Width, _rect2.Height), state);

                        // The vertical variant samples at the strip's horizontal middle, 1 *
                        // dpiwidth from its top. It draws a horizontal bar at top + 4 * dpiwidth,
                        // centred across the width in the same way.
                        Color color12 = bit2__.GetPixel(bit2__.Width / 2, (int)(1 * dpiwidth));

                        g.DrawImageUnscaled(bit__, new Rectangle(bounds.Left, bounds.Top, _rect2.Width, _rect2.Height));
                        g.DrawImageUnscaled(bit2__, new Rectangle(bounds.Left, (bounds.Top + (int)(6 * dpiwidth)), _rect2.Width, (int)(6 * dpiwidth)));
                        int _centralPoint_ = ((_rect2.Width - (int)(9 * dpiwidth)) / 2);
                        using (Pen middlepen = new Pen(color12, 2f))
                        {
                            g.DrawLine(middlepen,
                               new Point(bounds.Left + _centralPoint_, bounds.Top + (int)(4 * dpiwidth)),
                               new Point(bounds.Left + _centralPoint_ + (int)(9 * dpiwidth), bounds.Top + (int)(4 * dpiwidth))
                               );
                        }

                        bit__.Dispose();
                        bit2__.Dispose();
                        g1__.Dispose();
                        g2__.Dispose();
                        break;
                }
                return;
            }

            // Classic path: both orientations pass ScrollButton.Left to m_DrawArrowButtonDark,
            // which chooses the frame from the state alone. The glyph is a Left triangle with a
            // bar for horizontal bars and an Up triangle with a bar above it for vertical ones.
            ButtonState state3 = m_GetButtonState(element);

            switch (element.ScrollOrientation)
            {
                case ScrollOrientation.HorizontalScroll:
                    m_DrawArrowButtonDark(g, bounds, ScrollButton.Left, state3);
                    this.m_DrawScrollButtonDownPlus(g, bounds, state3);
                    break;
                case ScrollOrientation.VerticalScroll:
                    m_DrawArrowButtonDark(g, bounds, ScrollButton.Left, state3);
                    this.m_DrawScrollButtonDownMinus(g, bounds, state3);
                    break;
            }
        }

        /// <summary>
        /// Forward line button, the mirror of M_DrawArrowButton: the themed arrow when supported,
        /// otherwise a classic Right or Down button.
        /// </summary>
        private void M_DrawArrowLineForward(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (IsSupported)
            {
                ScrollBarArrowButtonState state = m_GetArrowButtonState(element);
                ScrollBarRenderer.DrawArrowButton(g, bounds, state);
                return;
            }

            ButtonState state2 = m_GetButtonState(element);

            switch (element.ScrollOrientation)
            {
                case ScrollOrientation.HorizontalScroll:
                    ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Right, state2);
                    break;
                case ScrollOrientation.VerticalScroll:
                    ControlPaint.DrawScrollButton(g, bounds, ScrollButton.Down, state2);
                    break;
            }

        }

        /// <summary>
        /// End button, the forward counterpart of M_DrawArrowHomeBackward: the arrow, one copied
        /// slice at 6 * dpiwidth, then a 2-pixel bar after the arrows. The bar's colour is sampled
        /// near the far end of the strip.
        /// </summary>
        private void M_DrawArrowEndForward(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            float dpiwidth = ((float)g.DpiX) / 96;

            if (IsSupported)
            {
                ScrollBarArrowButtonState state = m_GetArrowButtonState(element);

                switch (element.ScrollOrientation)
                {
                    case ScrollOrientation.HorizontalScroll:
                        Rectangle _rect1 = new Rectangle(0, 0, bounds.Width, bounds.Height);


                        Bitmap bit = new Bitmap(_rect1.Width, _rect1.Height);
                        Graphics g1 = Graphics.FromImage(bit);
                        Bitmap bit2 = new Bitmap((int)(6 * dpiwidth), _rect1.Height);
                        Graphics g2 = Graphics.FromImage(bit2);
                        ScrollBarRenderer.DrawArrowButton(g2, new Rectangle((int)(-6 * dpiwidth), 0, _rect1.Width, _rect1.Height), state);
                        ScrollBarRenderer.DrawArrowButton(g1, new Rectangle(0, 0, _rect1.Width, _rect1.Height), state);

                        // Sampled 2 * dpiwidth in from the strip's right edge, at mid-height,
                        // before bit2 is disposed.
                        Color color = bit2.GetPixel(bit2.Width - (int)(2 * dpiwidth), bit2.Height / 2);

                        g.DrawImageUnscaled(bit, new Rectangle(bounds.Left, bounds.Top, _rect1.Width, _rect1.Height));
                        g.DrawImageUnscaled(bit2, new Rectangle(bounds.Left + (int)(6 * dpiwidth), bounds.Top, (int)(6 * dpiwidth), _rect1.Height));

                        int _centralPoint = ((_rect1.Height - (int)(9 * dpiwidth)) / 2);
                        using (Pen middlepen = new Pen(color, 2f))
                        {
                            // 13.5 * dpiwidth is truncated by the int cast: 13 at 96 DPI, and 20
                            // at 144 DPI (from 20.25).
                            g.DrawLine(middlepen,
                               new Point(bounds.Left + (int)(13.5 * dpiwidth), bounds.Top + _centralPoint),
                               new Point(bounds.Left + (int)(13.5 * dpiwidth), bounds.Top + _centralPoint + (int)(9 * dpiwidth))
                               );
                        }

                        bit.Dispose();
                        bit2.Dispose();
                        g1.Dispose();
                        g2.Dispose();
                        break;
                    case ScrollOrientation.VerticalScroll:
                        Rectangle _rect2 = new Rectangle(0, 0, bounds.Width, bounds.Height);


                        Bitmap bit_ = new Bitmap(_rect2.Width, _rect2.Height);
                        Graphics g1_ = Graphics.FromImage(bit_);
                        Bitmap bit2_ = new Bitmap(_rect2.Width, (int)(6 * dpiwidth));
                        Graphics g2_ = Graphics.FromImage(bit2_);
                        ScrollBarRenderer.DrawArrowButton(g2_, new Rectangle(0, (int)(-6 * dpiwidth), _rect2.Width, _rect2.Height), state);
                        ScrollBarRenderer.DrawArrowButton(g1_, new Rectangle(0, 0, _rect2.Width, _rect2.Height), state);

                        // The vertical variant samples at the strip's horizontal middle, 2 *
                        // dpiwidth above its bottom. The bar is drawn horizontally at top +
                        // (int)(14 * dpiwidth).
                        Color color2 = bit2_.GetPixel(bit2_.Width / 2, bit2_.Height - (int)(2 * dpiwidth));

                        g.DrawImageUnscaled(bit_, new Rectangle(bounds.Left, bounds.Top, _rect2.Width, _rect2.Height));
                        g.DrawImageUnscaled(bit2_, new Rectangle(bounds.Left, (bounds.Top + (int)(6 * dpiwidth)), _rect2.Width, (int)(6 * dpiwidth)));

                        int _centralPoint2 = ((_rect2.Width - (int)(9 * dpiwidth)) / 2);
                        using (Pen middlepen = new Pen(color2, 2f))
                        {
                            int _pen_position = (bounds.Top + (int)(14 * dpiwidth));
                            g.DrawLine(middlepen,
                               new Point(bounds.Left + _centralPoint2, _pen_position),
                               new Point(bounds.Left + _centralPoint2 + (int)(9 * dpiwidth), _pen_position)
                               );
                        }

                        bit_.Dispose();
                        bit2_.Dispose();
                        g1_.Dispose();
                        g2_.Dispose();
                        break;
                }
                return;
            }

            // Classic path: a Right or Down frame, then either a Right triangle with a bar past
            // its apex (horizontal) or a Down triangle with a bar below it (vertical).
            ButtonState state3 = m_GetButtonState(element);

            switch (element.ScrollOrientation)
            {
                case ScrollOrientation.HorizontalScroll:
                    m_DrawArrowButtonDark(g, bounds, ScrollButton.Right, state3);
                    this.m_DrawScrollButtonUpPlus(g, bounds, state3);
                    break;
                case ScrollOrientation.VerticalScroll:
                    m_DrawArrowButtonDark(g, bounds, ScrollButton.Down, state3);
                    this.m_DrawScrollButtonRightMinus(g, bounds, state3);
                    break;
            }
        }




        #endregion

        #region IScrollBarRenderer Members
        /// <summary>
        /// Entry point for every button. The element's runtime type picks the routine, tested in
        /// the order below with the first match winning, and any other type goes to
        /// DrawCustomButton. This and the other IScrollBarRenderer methods are virtual, so a
        /// subclass can restyle single parts by overriding them.
        /// </summary>
        public virtual void DrawArrowButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (element is FpScrollBarButtonBackwardLine)
            {
                M_DrawArrowButton(g, bounds, element);
                return;
            }

            if (element is FpScrollBarButtonBackwardPage)
            {
                M_DrawArrowPageBackward(g, bounds, element);
                return;
            }
            if (element is FpScrollBarButtonBackwardHome)
            {
                M_DrawArrowHomeBackward(g, bounds, element);
                return;
            }

            if (element is FpScrollBarButtonForwardLine)
            {
                M_DrawArrowLineForward(g, bounds, element);
                return;
            }

            if (element is FpScrollBarButtonForwardPage)
            {
                M_DrawArrowPageForward(g, bounds, element);
                return;
            }
            if (element is FpScrollBarButtonForwardEnd)
            {
                M_DrawArrowEndForward(g, bounds, element);
                return;
            }

            DrawCustomButton(g, bounds, element);
        }

        /// <summary>
        /// The themed path passes the element state through, except that Normal becomes
        /// ThumbNormalAero when the element's scroll bar has IsDokapon set and the OS major version
        /// is 6 or more; Hot, Pressed and Disabled are never replaced. Without visual styles the
        /// classic bevelled thumb is drawn.
        /// </summary>
        public virtual void DrawHorizontalThumb(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {

                if (IsSupported)
                {
                ScrollBarState tmp = element.State;
                if (tmp == ScrollBarState.Normal)
                {
                    FpScrollBar _scroll = element.ScrollBar;
                    if (_scroll != null)
                    {
                        if (_scroll.IsDokapon
                            && (System.Environment.OSVersion.Version.Major >= 6))
                            tmp = ThumbNormalAero;
                    }
                }

                ScrollBarRenderer.DrawHorizontalThumb(g, bounds, tmp);
                return;
                }
                m_DrawThumb(g, bounds, element.State);


        }

        /// <summary>
        /// The grip is drawn only with visual styles, and only when the thumb is wider than
        /// SystemInformation.HorizontalScrollBarThumbWidth, so a short thumb shows no grip. The
        /// classic path draws nothing here.
        /// </summary>
        public virtual void DrawHorizontalThumbGrip(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (IsSupported && (bounds.Width > SystemInformation.HorizontalScrollBarThumbWidth))
            {
                ScrollBarRenderer.DrawHorizontalThumbGrip(g, bounds, element.State);
            }
        }

        /// <summary>
        /// Left part of a horizontal track. It is themed when supported; otherwise it gets the same
        /// hatch fill as every other track part.
        /// </summary>
        public virtual void DrawLeftHorizontalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (IsSupported)
            {
                ScrollBarRenderer.DrawLeftHorizontalTrack(g, bounds, element.State);
            }
            else
            {
                m_DrawLowerTrack(g, bounds, element.State);
            }
        }

        /// <summary>
        /// Lower part of a vertical track, themed or hatched like the other track parts.
        /// </summary>
        public virtual void DrawLowerVerticalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (IsSupported)
            {
                ScrollBarRenderer.DrawLowerVerticalTrack(g, bounds, element.State);
            }
            else
            {
                m_DrawLowerTrack(g, bounds, element.State);
            }
        }

        /// <summary>
        /// Right part of a horizontal track, themed or hatched like the other track parts.
        /// </summary>
        public virtual void DrawRightHorizontalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (IsSupported)
            {
                ScrollBarRenderer.DrawRightHorizontalTrack(g, bounds, element.State);
            }
            else
            {
                m_DrawLowerTrack(g, bounds, element.State);
            }
        }

        /// <summary>
        /// Upper part of a vertical track, themed or hatched like the other track parts.
        /// </summary>
        public virtual void DrawUpperVerticalTrack(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (IsSupported)
            {
                ScrollBarRenderer.DrawUpperVerticalTrack(g, bounds, element.State);
            }
            else
            {
                m_DrawLowerTrack(g, bounds, element.State);
            }
        }

        /// <summary>
        /// Vertical counterpart of DrawHorizontalThumb, with the same Normal-to-ThumbNormalAero
        /// substitution under the same test.
        /// </summary>
        public virtual void DrawVerticalThumb(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            
                if (IsSupported)
                {
                ScrollBarState tmp = element.State;
                if (tmp == ScrollBarState.Normal)
                {
                    FpScrollBar _scroll = element.ScrollBar;
                    if (_scroll != null)
                    { 
                        if(_scroll.IsDokapon
                            && (System.Environment.OSVersion.Version.Major >= 6)  )
                        tmp = ThumbNormalAero;
                    }
                }

                ScrollBarRenderer.DrawVerticalThumb(g, bounds, tmp);                
                return;
                 }
                m_DrawThumb(g, bounds, element.State);
        }

        /// <summary>
        /// Drawn only with visual styles and only when the thumb is taller than
        /// SystemInformation.VerticalScrollBarThumbHeight; otherwise nothing is drawn.
        /// </summary>
        public virtual void DrawVerticalThumbGrip(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (IsSupported && (bounds.Height > SystemInformation.VerticalScrollBarThumbHeight))
            {
                ScrollBarRenderer.DrawVerticalThumbGrip(g, bounds, element.State);
            }
        }

        /// <summary>
        /// Fallback for button types DrawArrowButton does not recognise. It draws them like a
        /// thumb, horizontal or vertical according to ScrollOrientation, using the element's own
        /// state without the ThumbNormalAero substitution.
        /// </summary>
        public virtual void DrawCustomButton(Graphics g, Rectangle bounds, FpScrollBarButton element)
        {
            if (IsSupported)
            {
                if (element.ScrollOrientation == ScrollOrientation.HorizontalScroll)
                {
                    ScrollBarRenderer.DrawHorizontalThumb(g, bounds, element.State);
                }
                else
                {
                    ScrollBarRenderer.DrawVerticalThumb(g, bounds, element.State);
                }
            }
            else
            {
                m_DrawThumb(g, bounds, element.State);
            }
        }

        #endregion

        #region override
        /// <summary>
        /// Fixed text, whatever the flag or the runtime type, so a subclass that does not override
        /// this shows the same name.
        /// </summary>
        public override string ToString()
        {
            return "DefaultScrollBarRenderer";
        }

        #endregion

        #region internal
        /// <summary>
        /// Evaluated on every call, so a change to the application's visual-style state or to
        /// VisualStylesSupported takes effect at the next paint without a new renderer. Both the
        /// VisualStyle.UseVisualStyles check and the per-instance flag must be true.
        /// </summary>
        internal bool IsSupported
        {
            get
            {
                return (VisualStyle.UseVisualStyles(Application.VisualStyleState , VisualStyles.Scrollbar))
                && m_VisualStylesSupported;
            }
        }

        /// <summary>
        /// Setting false forces classic drawing on this instance even when the application uses
        /// visual styles. Setting true only allows themes, because IsSupported also needs the
        /// application check.
        /// </summary>
        internal bool VisualStylesSupported
        {
            get { return m_VisualStylesSupported; }
            set { m_VisualStylesSupported = value; }
        } 
        #endregion

        #region ISerializeSupport

        /// <summary>
        /// Writes nothing and reports success, so VisualStylesSupported is not carried in the XML.
        /// </summary>
        bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
        {
            //nothing

            return true;
        }

        /// <summary>
        /// Reads nothing and reports success, leaving the flag as it is.
        /// </summary>
        bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
        {
            //nothing

            return true;
        }

        #endregion

        #region ICloneable メンバ

        /// <summary>
        /// Equal when obj is a DefaultScrollBarRenderer of exactly the same runtime type and
        /// IsSupported matches. Both instances share the application-level part of IsSupported. So
        /// while that check returns true this compares VisualStylesSupported, and while it returns
        /// false any two instances of the same type compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            DefaultScrollBarRenderer _rendere  = obj as DefaultScrollBarRenderer;
            if (_rendere == null)
                return false;

            if (IsSupported != _rendere.IsSupported)
                return false;


            if (GetType().Equals(obj.GetType()))
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }            


        /// <summary>
        /// Creates a new DefaultScrollBarRenderer and copies over VisualStylesSupported, the only
        /// instance field.
        /// </summary>
        public virtual object Clone()
        {
            DefaultScrollBarRenderer clone = new DefaultScrollBarRenderer();
            clone.VisualStylesSupported = VisualStylesSupported;

            return clone; 
        }

        #endregion

        /// <summary>
        /// Bounding box of the triangle filled by m_GetButtonInfo, without its one-pixel polygon
        /// extensions. The glyph methods place their bars and highlight lines relative to these
        /// edges and centres.
        /// </summary>
        private struct ArrowMetrics
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;
            public int CenterX;
            public int CenterY;
        }
    }




}
