/*
 * Paints the parts of a flat-style scroll bar as solid rectangles and holds the seven colors used
 * for them. Each draw method is called for one element with a Graphics, a bounds rectangle and the
 * element. The element's State picks the border and fill colors, and its type and
 * ScrollOrientation pick the arrow glyph. Every draw call creates its own brushes and disposes
 * them before it returns. Clone and Serialize carry only the colors that differ from their
 * defaults, and Deserialize reads back the elements Serialize writes, matched by name.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// ScrollBar의 모양을 설정한다.
    /// </summary>
    [TypeConverter(typeof(ScrollBarRendererConverter))]
    [DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Serializable]
    public class FlatScrollBarRenderer : IScrollBarRenderer, ICloneable, ISerializeSupport
    {
        #region Members
        /// <summary>
        /// Default colors. The fields below start from these values, and Clone and Serialize
        /// compare against them to decide what to copy or write. They match the DefaultValue
        /// attributes on the corresponding properties.
        /// </summary>
        private static Color TrackBarBackColorDefault = Color.FromArgb(234, 234, 234);
        private static Color BackColorDefault = Color.FromArgb(255, 255, 255);
        private static Color BorderColorDefault = Color.FromArgb(171, 171, 171);
        private static Color BorderActiveColorDefault = Color.FromArgb(119, 119, 119);
        private const int Thumb_GripSize = 9;
        /// <summary>
        /// Button_ArrowLength and Pan_ArrowLength are glyph sizes in pixels at 96 DPI, which
        /// DrawArrowButton scales by DpiX / 96.
        /// </summary>
        private const int Button_ArrowLength = 5;
        private const int Button_ArrowWidth = 5;
        private const int Pan_ArrowLength = 9;
        private Color trackBarBackColor = TrackBarBackColorDefault;
        private Color backColor = BackColorDefault;
        private Color borderColor = BorderColorDefault;
        private Color borderActiveColor = BorderActiveColorDefault;
        /// <summary>
        /// The arrow color starts at the active border default, and Clone and Serialize treat that
        /// value as its default.
        /// </summary>
        private Color arrowColor = BorderActiveColorDefault;
        /// <summary>
        /// Color.Empty means no hover color is set, so hot or pressed elements keep backColor.
        /// </summary>
        private Color mouseHoverBackColor = Color.Empty;
        private Color mouseHoverArrowButtonBackColor = Color.Empty;
        #endregion
        #region Constructor
        /// <summary>
        /// FlatScrollBarRenderer의 생성자
        /// </summary>
        public FlatScrollBarRenderer()
        {            
        }
        #endregion
        #region Property
        /// <summary>
        /// Hover fill for thumbs. It is used only when it is not Color.Empty and the thumb is Hot
        /// or Pressed.
        /// </summary>
        internal Color MouseHoverBackColor 
        {
            get { return mouseHoverBackColor; }
            set { mouseHoverBackColor = value; }
        }
        /// <summary>
        /// Hover fill for arrow buttons, following the same Empty rule as the thumb hover color.
        /// </summary>
        internal Color MouseHoverArrowButtonBackColor 
        {
            get { return mouseHoverArrowButtonBackColor; }
            set { mouseHoverArrowButtonBackColor = value; }
        }

        /// <summary>
        /// 스크롤 바의 트랙 영역의 배경색을 가져오거나 설정합니다.
        /// </summary>
        [DefaultValue(typeof(Color), "234, 234, 234")]
        [FpDescription("FlatScrollBarRenderer.TrackBarBackColor")]
        public Color TrackBarBackColor
        {
            get { return trackBarBackColor; }
            // The value is stored as given and is read on the next paint, since the setter
            // triggers nothing.
            set { trackBarBackColor = value; }
        }    

        /// <summary>
        /// 스크롤 바의 화살표 버튼, 썸 버튼, 그립의 배경색을 가져오거나 설정합니다.
        /// </summary>
        [DefaultValue(typeof(Color), "255, 255, 255")]
        [FpDescription("FlatScrollBarRenderer.BackColor")]
        public Color BackColor
        {
            get { return backColor; }
            // Fills the inside of arrow buttons and thumbs whenever no hover color applies.
            set { backColor = value; }
        }

        /// <summary>
        /// 스크롤 바의 테두리 색을 가져오거나 설정합니다.
        /// </summary>
        [DefaultValue(typeof(Color), "171, 171, 171")]
        [FpDescription("FlatScrollBarRenderer.BorderColor")] 
        public Color BorderColor
        {
            get { return borderColor; }
            // Used for the one-pixel frame of buttons and thumbs in every state except Hot and
            // Pressed.
            set { borderColor = value; }
        }

        /// <summary>
        /// 스크롤 바의 선택 시의 테두리색을 가져오거나 설정합니다.
        /// </summary>
        [DefaultValue(typeof(Color), "119, 119, 119")]
        [FpDescription("FlatScrollBarRenderer.BorderActiveColor")] 
        public Color BorderActiveColor
        {
            get { return borderActiveColor; }
            // Replaces BorderColor for the frame while an element is Hot or Pressed.
            set { borderActiveColor = value; }
        }

        /// <summary>
        /// 스크롤 바 화살표 버튼, 썸 버튼의 아이콘 색을 가져오거나 설정합니다.
        /// </summary>
        [DefaultValue(typeof(Color), "119, 119, 119")]
        [FpDescription("FlatScrollBarRenderer.ArrowColor")]
        public Color ArrowColor
        {
            get { return arrowColor; }
            // Every glyph pixel in DrawArrowButton uses this color, including the extra bars on
            // page, home and end buttons.
            set { arrowColor = value; }
        }
        #endregion
        #region IScrollBarRenderer Members

        /// <summary>
        /// Draws an arrow button in three layers. The whole bound is filled in the border color,
        /// then the bound inset by one pixel in the fill color, leaving a one-pixel frame. Last
        /// comes the glyph in arrowColor: a triangle built from one-pixel lines, plus bars for
        /// page, home and end buttons. Backward types point left or up, and all other types point
        /// right or down.
        /// </summary>
        public void DrawArrowButton(Graphics g,Rectangle bound, FpScrollBarButton element)
        {
            // Scale factor for glyph sizes: 1 at 96 DPI and 1.5 at 144 DPI.
            float dpi = g.DpiX / 96;

            // At 144 DPI, 9 * 1.5 = 13.5 truncates to 13 and 5 * 1.5 = 7.5 truncates to 7. The
            // width is the triangle's base across the scroll direction, and the length is its
            // depth along it.
            int arrowButtonArrowWidth = (int)(Pan_ArrowLength * dpi);
            int arrowButtonArrowLength = (int)(Button_ArrowLength * dpi);
            int panButtonArrowWidth = (int)(Pan_ArrowLength * dpi);
            int panButtonArrowLength = (int)(Button_ArrowLength * dpi);

            Brush brush = null;
            ScrollBarState state = ScrollBarState.Normal;
                
            state = element.State;
            // Hot or Pressed gets the darker active border, and every other state gets the normal
            // border.
            if( state == ScrollBarState.Hot 
                || state == ScrollBarState.Pressed  
                )
            {
                brush = new SolidBrush(borderActiveColor);
            }
            else
            {
                brush = new SolidBrush(borderColor);
            }

            // 테두리
            g.FillRectangle(brush, bound);
            brush.Dispose();

            // The hover fill replaces backColor only when a hover color has been set.
            if ((state == ScrollBarState.Hot
               || state == ScrollBarState.Pressed)
               && !mouseHoverArrowButtonBackColor.IsEmpty)
            {
                brush = new SolidBrush(mouseHoverArrowButtonBackColor);
            }
            else
            {
                brush = new SolidBrush(backColor);
            }

            // Rectangle is a struct, so shrinking bound changes only this local copy. The
            // one-pixel ring left outside the inner fill becomes the frame.
            bound.Inflate(-1, -1);
            g.FillRectangle(brush, bound);
            brush.Dispose();

            // 배경

            bound.Inflate(1, 1);

            brush = new SolidBrush(arrowColor);

            Rectangle r = Rectangle.Empty;
            // Horizontal glyphs lie on their side: r is length wide and width tall, centered in
            // bound. With a 17x17 bound at 0,0 and dpi 1, r is 5x9 at X=6, Y=4.
            if (element.ScrollOrientation == ScrollOrientation.HorizontalScroll) {

                r = new Rectangle(0, 0, arrowButtonArrowLength, arrowButtonArrowWidth);                
                r.X += bound.X + (bound.Width - r.Width)/2;
                r.Y += bound.Y + (bound.Height - r.Height)/2;

                // The backward types draw a left-pointing triangle, and every other type falls to
                // the right-pointing branch.
                if ( element is FpScrollBarButtonBackwardLine ||
                     element is FpScrollBarButtonBackwardPage ||
                     element is FpScrollBarButtonBackwardHome )
                {
                    if (element is FpScrollBarButtonBackwardPage) 
                    {
                        // Page buttons shift the triangle 2 pixels toward its tip. They then draw
                        // two full-height bars 2 and 4 pixels past its base, on the base side.
                        r.X -= 2;
                        g.FillRectangle(brush, new Rectangle(r.Right + 2, r.Y, 1, r.Height));
                        g.FillRectangle(brush, new Rectangle(r.Right + 4, r.Y, 1, r.Height));
                    }
                    else if( element is FpScrollBarButtonBackwardHome)
                    {
                        // Home adds a full-height bar one pixel left of r.
                        g.FillRectangle(brush, new Rectangle(r.X - 1, r.Y, 1, r.Height)); 
                    }                        

                    // Starts at the base column r.Right with height r.Height. Each pass trims one
                    // pixel top and bottom and moves one column left. With r at 5x9 and X=6,
                    // columns 11, 10, 9, 8, 7 get heights 9, 7, 5, 3, 1.
                    Rectangle square = new Rectangle(r.Right, r.Y, 1, r.Height);                    
                    for (int i = 0; i < arrowButtonArrowLength; i++)
                    {                            
                        g.FillRectangle(brush, square);                        
                        square.Inflate(0, -1);
                        square.Offset(-1, 0);
                    }
                }
                else
                {
                    if (element is FpScrollBarButtonForwardPage) 
                    {
                        // Mirror of the backward page case: the triangle shifts right by 2, and
                        // bars go 2 and 4 pixels left of the shifted r.X.
                        r.X += 2;
                        g.FillRectangle(brush, new Rectangle(r.X - 2, r.Y, 1, r.Height));
                        g.FillRectangle(brush, new Rectangle(r.X - 4, r.Y, 1, r.Height));
                    }
                    else if( element is FpScrollBarButtonForwardEnd)
                    {
                        // End adds a full-height bar in column r.Right - 1, the same column the
                        // triangle's tip reaches.
                        g.FillRectangle(brush, new Rectangle(r.Right - 1, r.Y, 1, r.Height));
                    }

                    // Starts at the base column r.X and steps right. In the example above, columns
                    // 6 to 10 get heights 9, 7, 5, 3, 1, forming a right-pointing tip.
                    Rectangle square = new Rectangle(r.X, r.Y, 1, r.Height);
                    for( int i=0; i<arrowButtonArrowLength; i++)
                    {                                                    
                        g.FillRectangle(brush, square);
                        square.Inflate(0, -1);
                        square.Offset(1, 0);
                    }
                }              
            }
            else
            {
                // Vertical glyphs stand upright: r is width wide and length tall, centered the
                // same way.
                r = new Rectangle(0, 0, panButtonArrowWidth, panButtonArrowLength);
                r.X += bound.X + (bound.Width - r.Width) / 2;
                r.Y += bound.Y + (bound.Height - r.Height) / 2;

                if (element is FpScrollBarButtonBackwardLine ||
                     element is FpScrollBarButtonBackwardPage ||
                     element is FpScrollBarButtonBackwardHome)
                {
                    if (element is FpScrollBarButtonBackwardPage)
                    {
                        // Shifts the triangle up by 2 and draws two full-width bars 2 and 4 pixels
                        // below its base.
                        r.Y -= 2;
                        g.FillRectangle(brush, new Rectangle(r.X, r.Bottom + 2, r.Width, 1));
                        g.FillRectangle(brush, new Rectangle(r.X, r.Bottom + 4, r.Width, 1));
                    }
                    else if (element is FpScrollBarButtonBackwardHome)
                    {
                        // Home adds a full-width bar one pixel above r.
                        g.FillRectangle(brush, new Rectangle(r.X, r.Y - 1, r.Width, 1));
                    }

                    // Starts at the bottom row r.Bottom. Each pass narrows by one pixel per side
                    // and moves up one row, so the tip points up.
                    Rectangle square = new Rectangle(r.X, r.Bottom, r.Width, 1);
                    for (int i = 0; i < panButtonArrowLength; i++)
                    {
                        g.FillRectangle(brush, square);
                        square.Inflate(-1, 0);
                        square.Offset(0, -1);
                    }
                }
                else
                {
                    if (element is FpScrollBarButtonForwardPage)
                    {
                        // Shifts the triangle down by 2, with bars 2 and 4 pixels above the
                        // shifted r.Y.
                        r.Y += 2;
                        g.FillRectangle(brush, new Rectangle(r.X, r.Y-2, r.Width, 1));
                        g.FillRectangle(brush, new Rectangle(r.X, r.Y-4, r.Width, 1));
                    }
                    else if (element is FpScrollBarButtonForwardEnd)
                    {
                        // End adds a full-width bar at r.Bottom + 1, one row below r.
                        g.FillRectangle(brush, new Rectangle(r.X, r.Bottom + 1, r.Width, 1));
                    }

                    // Starts at the top row r.Y and steps down, so the tip points down.
                    Rectangle square = new Rectangle(r.X, r.Y, r.Width, 1);
                    for (int i = 0; i < panButtonArrowLength; i++)
                    {
                        g.FillRectangle(brush, square);
                        square.Inflate(-1, 0);
                        square.Offset(0, 1);
                    }                
                }
            }

            // The one arrow brush serves every glyph fill above and is freed once here.
            brush.Dispose();
        }

        /// <summary>
        /// Draws a horizontal thumb as a border-color fill over the whole bound, then an inner fill
        /// inset by one pixel. The inner color is MouseHoverBackColor only when that color is set
        /// and the thumb is Hot or Pressed, and backColor otherwise.
        /// </summary>
        public void DrawHorizontalThumb(Graphics g,Rectangle bound, FpScrollBarButton element)
        {
            Brush brush = null;

            ScrollBarState state = element.State;
            if (state == ScrollBarState.Hot
                || state == ScrollBarState.Pressed
                )
            {
                brush = new SolidBrush(borderActiveColor);
            }
            else 
            {
                brush = new SolidBrush(borderColor);
            }

            // 테두리
            g.FillRectangle(brush, bound);
            brush.Dispose();

            // Both branches fall back to backColor, so only a set hover color on a Hot or Pressed
            // thumb changes the fill.
            if( MouseHoverBackColor != Color.Empty )
            {
                if (state == ScrollBarState.Hot
                   || state == ScrollBarState.Pressed
                  )
                {
                    brush = new SolidBrush(MouseHoverBackColor);
                }
                else
                {
                    brush = new SolidBrush(backColor);
                }
            }
            else
            {
                brush = new SolidBrush(backColor);
            }

            // The one-pixel inset leaves the border color as a frame. A bound 2 pixels wide leaves
            // an inner width of 0, so only the frame shows.
            bound.Inflate(-1, -1);
            // 배경
            g.FillRectangle(brush, bound);

            brush.Dispose();            
        }

        /// <summary>
        /// Draws nothing, so the thumb shows only its frame and fill.
        /// </summary>
        public void DrawHorizontalThumbGrip(Graphics g,Rectangle bound, FpScrollBarButton element)
        {
        }

        /// <summary>
        /// The four track methods fill their whole bound with trackBarBackColor and read neither
        /// the state nor the element.
        /// </summary>
        public void DrawLeftHorizontalTrack(Graphics g,Rectangle bound,FpScrollBarButton element)
        {                        
            Brush brush = new SolidBrush(trackBarBackColor);

            g.FillRectangle(brush, bound);
            brush.Dispose();
        }

        /// <summary>
        /// Same solid fill as the other track parts, applied to the lower vertical part.
        /// </summary>
        public void DrawLowerVerticalTrack(Graphics g,Rectangle bound, FpScrollBarButton element)
        {
            Brush brush = new SolidBrush(trackBarBackColor);

            g.FillRectangle(brush, bound);
            brush.Dispose();
        }

        /// <summary>
        /// Same solid fill, applied to the right horizontal part.
        /// </summary>
        public void DrawRightHorizontalTrack(Graphics g,Rectangle bound, FpScrollBarButton element)
        {
            Brush brush = new SolidBrush(trackBarBackColor);
            
            g.FillRectangle(brush, bound);
            brush.Dispose();
        }

        /// <summary>
        /// Same solid fill, applied to the upper vertical part.
        /// </summary>
        public void DrawUpperVerticalTrack(Graphics g, Rectangle bound, FpScrollBarButton element)
        {
            Brush brush = new SolidBrush(trackBarBackColor);

            g.FillRectangle(brush, bound);
            brush.Dispose();
        }

        /// <summary>
        /// Vertical counterpart of DrawHorizontalThumb, with the same frame, one-pixel inset and
        /// hover rule.
        /// </summary>
        public void DrawVerticalThumb(Graphics g,Rectangle bound, FpScrollBarButton element)
        {
            Brush brush = null;
            
            ScrollBarState state = element.State;
            if ( state == ScrollBarState.Hot || state == ScrollBarState.Pressed ) 
            {
                brush = new SolidBrush(borderActiveColor);
            }
            else
            {
                brush = new SolidBrush(borderColor);
            }

            // 테두리
            g.FillRectangle(brush, bound);
            brush.Dispose();

            // The hover fill applies only when a hover color is set and the thumb is Hot or
            // Pressed, and backColor is used otherwise.
            if (MouseHoverBackColor != Color.Empty)
            {
                if (state == ScrollBarState.Hot
                   || state == ScrollBarState.Pressed
                  )
                {
                    brush = new SolidBrush(MouseHoverBackColor);
                }
                else
                {
                    brush = new SolidBrush(backColor);
                }
            }
            else
            {
                brush = new SolidBrush(backColor);
            }

            // The inset keeps a one-pixel frame of the border color around the fill.
            bound.Inflate(-1, -1);
            // 배경
            g.FillRectangle(brush, bound);

            brush.Dispose();
        }

        /// <summary>
        /// Draws nothing, so vertical thumbs also have no grip.
        /// </summary>
        public void DrawVerticalThumbGrip(Graphics g,Rectangle bound, FpScrollBarButton element)
        {
        }

        /// <summary>
        /// Custom buttons are painted as thumbs, chosen by orientation. Because the method is
        /// virtual, a subclass can paint them another way.
        /// </summary>
        public virtual void DrawCustomButton(Graphics g,Rectangle bound, FpScrollBarButton element)
        {
            if( element.ScrollOrientation == ScrollOrientation.HorizontalScroll ) {
                DrawHorizontalThumb(g, bound, element);
            
            }
            else {
                DrawVerticalThumb(g, bound, element);
            }
        }
        #endregion

        #region ICloneable & serialize Implement
        /// <summary>
        /// 현재 렌더러를 복사하여 출력합니다.
        /// </summary>
        /// <returns>복사된 렌더러</returns>
        public object Clone()
        {           
            // A new renderer already holds every default, so copying only the differing fields
            // gives the same colors as copying all of them. Color's != also compares name and
            // known-color state, so a named color with the default ARGB counts as different and is
            // copied.
            FlatScrollBarRenderer renderer = new FlatScrollBarRenderer();

            if (mouseHoverBackColor != Color.Empty)
            {
                renderer.mouseHoverBackColor = mouseHoverBackColor;
            }

            if (mouseHoverArrowButtonBackColor != Color.Empty)
            {
                renderer.mouseHoverArrowButtonBackColor = mouseHoverArrowButtonBackColor;
            }

            if (trackBarBackColor != TrackBarBackColorDefault)
            {
                renderer.trackBarBackColor = trackBarBackColor;
            }

            if (backColor != BackColorDefault)
            {
                renderer.backColor = backColor;
            }

            if (borderColor != BorderColorDefault)
            {
                renderer.borderColor = borderColor;
            }

            if (borderActiveColor != BorderActiveColorDefault)
            {
                renderer.borderActiveColor = borderActiveColor;
            }

            if (arrowColor != BorderActiveColorDefault)
            {
                renderer.arrowColor = arrowColor;
            }

            // Color is a value type, so later changes to either renderer do not reach the other.
            return renderer;
        }

        /// <summary>
        /// 해당 개체를 xml로 직렬화합니다.
        /// </summary>
        /// <param name="w">직렬화될 xml</param>
        /// <returns>직렬화의 성공여부</returns>
        public bool Serialize(System.Xml.XmlTextWriter w)
        {
            // Only non-default colors are written, each as its own element named after its
            // property. A renderer holding all defaults writes nothing.
            if (mouseHoverBackColor != Color.Empty)
            {
                Serializer.SerializeColor(mouseHoverBackColor, "MouseHoverBackColor", w);
            }

            if (mouseHoverArrowButtonBackColor != Color.Empty)
            {
                Serializer.SerializeColor(mouseHoverArrowButtonBackColor, "MouseHoverArrowButtonBackColor", w);
            }

            // Defaults are compared by ARGB here, so a named color with the default ARGB is left
            // out, and Deserialize then keeps the default.
            if (trackBarBackColor.ToArgb() != TrackBarBackColorDefault.ToArgb())
            {
                Serializer.SerializeColor(trackBarBackColor, "TrackBarBackColor", w);
            }

            if (backColor.ToArgb() != BackColorDefault.ToArgb())
            {
                Serializer.SerializeColor(backColor, "BackColor", w);
            } 

            if (borderColor.ToArgb()!= BorderColorDefault.ToArgb())
            {
                Serializer.SerializeColor(borderColor, "BorderColor", w);
            } 

            if (borderActiveColor.ToArgb() != BorderActiveColorDefault.ToArgb())
            {
                Serializer.SerializeColor(borderActiveColor, "BorderActiveColor", w);
            } 

            // ArrowColor's default is the active border default, matching the field initializer.
            if (arrowColor.ToArgb() != BorderActiveColorDefault.ToArgb())
            {
                Serializer.SerializeColor(arrowColor, "ArrowColor", w);
            } 

            // Always returns true.
            return true;
        }

        /// <summary>
        /// xml로부터 해당 개체를 역직렬화합니다.
        /// </summary>
        /// <param name="r">역직렬화될 xml(읽기전용)</param>
        /// <returns>역직렬화의 성공여부</returns>
        public bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // Reads forward with one flag per color that marks which known element is open. The
            // local flags shadow the fields, which is why the assignments use the this. prefix.
            // Colors whose elements are absent keep their current values.
            bool read = true;

            bool mouseDownBackColor = false;
            bool mouseHoverArrowBackColor = false;
            bool trackBarBackColor = false;
            bool backColor = false;
            bool borderColor = false;
            bool borderActiveColor = false;
            bool arrowColor = false;

            while (true)
            {
                if (read)
                {
                    if (!r.Read())
                        break;
                }
                else
                    read = true;

                // An Element node sets a flag, a Text node parses into the color whose flag is
                // set, and an EndElement node clears the flag for the matching name.
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Unknown element names leave every flag as it was.
                        if (r.Name.Equals("MouseHoverBackColor"))
                        {
                            mouseDownBackColor = true;
                        }
                        else if (r.Name.Equals("MouseHoverArrowButtonBackColor"))
                        {
                            mouseHoverArrowBackColor = true;
                        }
                        else if (r.Name.Equals("TrackBarBackColor"))
                        {
                            trackBarBackColor = true;
                        }
                        else if (r.Name.Equals("BackColor"))
                        {
                            backColor = true;
                        }
                        else if (r.Name.Equals("BorderColor"))
                        {
                            borderColor = true;
                        }
                        else if (r.Name.Equals("BorderActiveColor"))
                        {
                            borderActiveColor = true;
                        }
                        else if (r.Name.Equals("ArrowColor"))
                        {
                            arrowColor = true;
                        }
                        break;

                    case XmlNodeType.Text:
                        // If more than one flag is set, as with nested known elements, the first
                        // flag in this order wins.
                        if (mouseDownBackColor)
                        {
                            this.mouseHoverBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (mouseHoverArrowBackColor)
                        {
                            this.mouseHoverArrowButtonBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (trackBarBackColor)
                        {
                            this.trackBarBackColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (backColor)
                        {
                            this.backColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (borderColor)
                        {
                            this.borderColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (borderActiveColor)
                        {
                            this.borderActiveColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (arrowColor)
                        {
                            this.arrowColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (mouseDownBackColor && r.Name.Equals("MouseHoverBackColor"))
                        {
                            mouseDownBackColor = false;
                        }
                        else if (mouseHoverArrowBackColor && r.Name.Equals("MouseHoverArrowButtonBackColor"))
                        {
                            mouseHoverArrowBackColor = false;
                        }
                        else if (trackBarBackColor && r.Name.Equals("TrackBarBackColor"))
                        {
                            trackBarBackColor = false;
                        }
                        else if (backColor && r.Name.Equals("BackColor"))
                        {
                            backColor = false;
                        }
                        else if (borderColor && r.Name.Equals("BorderColor"))
                        {
                            borderColor = false;
                        }
                        else if (borderActiveColor && r.Name.Equals("BorderActiveColor"))
                        {
                            borderActiveColor = false;
                        }
                        else if (arrowColor && r.Name.Equals("ArrowColor"))
                        {
                            // The ArrowColor end tag stops reading at once and returns true.
                            // Without that element, the loop runs until the reader has no more
                            // nodes.
                            arrowColor = false;

                            return true;
                        }
                        break;
                }
            }

            // Reached when the reader runs out of nodes, and it also returns true.
            return true;
        }               

        /// <summary>
        /// 해당 클래스의 string을 문자열로 출력합니다.
        /// </summary>
        /// <returns>값이 출력된 문자열</returns>
        public override string ToString()
        {
            // Returns the type name rather than any color values.
            return "FlatScrollBarRenderer";
        }
        #endregion
    }
}
