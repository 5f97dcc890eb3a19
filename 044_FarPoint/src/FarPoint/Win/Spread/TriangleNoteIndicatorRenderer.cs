using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies the default note indicator renderer for the spreadsheet.
    /// </summary>
    /// <remarks>
    /// <para>Use <see cref="DefaultNoteIndicatorRenderer"/> to return a note indicator rectangle at the upper right corner of a cell.</para>
    /// <para>To specify that the red note indicator is contained in the upper right corner of the cell, call <see cref="DefaultNoteIndicatorRenderer"/>.</para>
    /// <para>For an example of creating a new DefaultNoteIndicatorRenderer instance and calling the <see cref="DefaultNoteIndicatorRenderer.Paint"/> method to paints the note indicator as a red rectangle in the upper right corner of the cell,
    /// see the <see cref="DefaultNoteIndicatorRenderer.Paint"/> method.</para>
    /// </remarks>
    public class DefaultNoteIndicatorRenderer : INoteIndicatorRenderer2, INoteIndicatorRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultNoteIndicatorRenderer"/> class.
        /// </summary>
        /// <remarks>
        /// <para>To use the default renderer for note indicators, call <see cref="DefaultNoteIndicatorRenderer"/>. If you want to use another color, set <see cref="NoteIndicatorColor"/> to that color.</para>
        ///	<para>For an example of specifying the new value for a note indicator, see the <see cref="NoteIndicatorColor"/> property.</para>
        /// </remarks>
        public DefaultNoteIndicatorRenderer()
        {
        }
		/// <summary>
		/// Paints a red rectangle in the upper right corner of a cell.
		/// </summary>
		/// <param name="g">The System.Drawing.Graphics for the note indicator rectangle to be drawn within.</param>
		/// <param name="x">An integer representing the x coordinate of the upper left corner of the bounding rectangle of the cell.</param>
		/// <param name="y">An integer representing the y coordinate of the upper left corner of the bounding rectangle of the cell.</param>
		/// <param name="width">An integer representing the width of the note indicator.</param>
		/// <param name="height">An integer representing the height of the note indicator.</param>
		/// <remarks>
		/// <para>This method is not intended to be called from user code. It is called by internal code.</para>
        /// <para>Default Note Indicator is a red rectangle. It contained in upper-right coner of  the cell.</para>        
		/// </remarks>
        public void Paint(Graphics g, int x, int y, int width, int height)
        {
            // Always red here; the colour overload is used when another colour is wanted.
            Brush _bgc = new SolidBrush(Color.Red);
            // The cell-corner rectangle is filled as given; the caller supplies its position and
            // size.
            g.FillRectangle(_bgc, x, y, width, height);
            _bgc.Dispose();
        }
        /// <summary>
        /// Paints a rectangle in the upper right corner of a cell.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> for the note indicator rectangle to be drawn within.</param>
        /// <param name="x">An integer representing the x coordinate of the upper left corner of the bounding rectangle of the cell.</param>
        /// <param name="y">An integer representing the y coordinate of the upper left corner of the bounding rectangle of the cell.</param>
        /// <param name="width">An integer representing the width of the note indicator.</param>
        /// <param name="height">An integer representing the height of the note indicator.</param>
        /// <param name="indicatorColor">The color of the indicator.</param>
        /// <remarks>
        /// <para>This method is not intended to be called from user code. It is called by internal code.</para>
        /// <para>Default Note Indicator is a red rectangle. It contained in upper-right coner of  the cell.</para>
        /// </remarks>
        public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor)
        {
            Brush _bgc = new SolidBrush(indicatorColor);
            g.FillRectangle(_bgc, x, y, width, height);
            _bgc.Dispose();
        }
    }
    /// <summary>
    /// Specifies a note indicator renderer that creates a triangular note indicator.
    /// </summary>
    /// <remarks>
    /// <para>Use <see cref="TriangleNoteIndicatorRenderer"/> to return a note indicator triangle at the upper right corner of a cell.</para>
    /// <para>To specify that the red notend indicator is contained in the upper right corner of the cell, call <see cref="TriangleNoteIndicatorRenderer"/>.</para>
    /// <para>For an example of creating a new <see cref="TriangleNoteIndicatorRenderer"/> instance and calling the <see cref="Paint"/> method to paint the note indicator as a red triangle in the upper right corner of the cell,
    /// see the <see cref="Paint"/> method.</para>
    /// </remarks>
    public class TriangleNoteIndicatorRenderer : INoteIndicatorRenderer2, INoteIndicatorRenderer, ISerializeSupport, INotifyPropertyChanged, INoteIndicatorRenderer3
    {
        /// <summary>
        /// Color.Empty means no colour of its own, so the colour passed to Paint is used instead.
        /// </summary>
        private System.Drawing.Color _color;
        /// <summary>
        /// Initializes a new instance of the TriangleNoteIndicatorRenderer class.
        /// </summary>
        public TriangleNoteIndicatorRenderer()
            : this(Color.Empty)
        {            
        }
        /// <summary>
        /// Initializes a new instance of the TriangleNoteIndicatorRenderer class.
        /// </summary>
        /// <param name="clr">Specify the note indicator color.</param>
        public TriangleNoteIndicatorRenderer(Color clr)
        {
            _color = clr;
        }
		/// <summary>
		/// Paints a red triangle in the upper right corner of a cell.
		/// </summary>
		/// <param name="g">The <see cref="System.Drawing.Graphics"/> for which the triangle to be painted as a note indicator.</param>
		/// <param name="x">An integer representing the x coordinate of the upper left corner of the bounding rectangle of the interior area of the cell.</param>
		/// <param name="y">An integer representing the y coordinate of the upper left corner of the bounding rectangle of the interior area of the cell.</param>
		/// <param name="width">An integer representing the width of the note indicator.</param>
		/// <param name="height">An integer representing the height of the note indicator.</param>
		/// <remarks>
		/// <para>This method is not intended to be called from user code.  It is called by internal code.
		/// </para>
		/// </remarks>
        public void Paint(Graphics g, int x, int y, int width, int height)
        {
            // Red is only the fallback; a non-empty Color set on the renderer still wins in the
            // overload.
            this.Paint(g, x, y, width, height, Color.Red);
        }
		/// <summary>
		/// Paints a red triangle in the upper right corner of a cell.
		/// </summary>
		/// <param name="g">The <see cref="System.Drawing.Graphics"/> for which the triangle to be painted as a note indicator.</param>
		/// <param name="x">An integer representing the x coordinate of the upper left corner of the bounding rectangle of the interior area of the cell.</param>
		/// <param name="y">An integer representing the y coordinate of the upper left corner of the bounding rectangle of the interior area of the cell.</param>
		/// <param name="width">An integer representing the width of the note indicator.</param>
		/// <param name="height">An integer representing the height of the note indicator.</param>
        /// <param name="indicatorColor">The color of the indicator.</param>
        /// <remarks>
        /// <para>This method is not intended to be called from user code.  It is called by internal code.
        /// </para>
        /// </remarks>
        public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor)
        {
            // A renderer colour set to anything but Color.Empty overrides the passed
            // indicatorColor.
            Brush brush = new SolidBrush(_color == Color.Empty ? indicatorColor : _color);
            // Right triangle filling the top-right half of the box: (x,y), (x+width,y),
            // (x+width,y+height). With x=10,y=0,width=5,height=5 that is (10,0),(15,0),(15,5).
            Point[] _ptArray = new Point[3];
            _ptArray[0].X = x;
            _ptArray[0].Y = y;
            _ptArray[1].X = x + width;
            _ptArray[1].Y = y;
            _ptArray[2].X = x + width;
            _ptArray[2].Y = y + height;
            g.FillPolygon(brush, _ptArray);
            brush.Dispose();
        }

        /// <summary>
        /// Paints a red triangle in the upper right corner of a cell.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> for which the triangle to be painted as a note indicator.</param>
        /// <param name="x">An integer representing the x coordinate of the upper left corner of the bounding rectangle of the interior area of the cell.</param>
        /// <param name="y">An integer representing the y coordinate of the upper left corner of the bounding rectangle of the interior area of the cell.</param>
        /// <param name="width">An integer representing the width of the note indicator.</param>
        /// <param name="height">An integer representing the height of the note indicator.</param>
        /// <param name="indicatorColor">The color of the indicator.</param>
        /// <param name="indicatorPosition">Specifies the note indicator position.</param>
        /// <param name="rightToLeft">
        /// Indicates a right-to-left layout.
        /// </param>
        /// <remarks>
        /// <para>This method is not intended to be called from user code.  It is called by internal code.
        /// </para>
        /// </remarks>
        public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft)
        {
            // Same colour rule as the other overloads: _color wins unless it is Color.Empty.
            Brush brush = new SolidBrush(_color == Color.Empty ? indicatorColor : _color);
            Point[] ptArray = new Point[3];
            // The first vertex is the top-left corner except in the two bottom-right visual cases,
            // where it moves to the top-right.
            ptArray[0].X = x;
            ptArray[0].Y = y;
            if((indicatorPosition == NoteIndicatorPosition.BottomRight && !rightToLeft)
                || (indicatorPosition == NoteIndicatorPosition.BottomLeft && rightToLeft))
            {
                ptArray[0].X = x + width;
            }
            // In right-to-left layout TopLeft and TopRight swap triangles, so the mark appears at
            // the mirrored corner.
            if (!rightToLeft)
            {
                switch (indicatorPosition)
                {
                    // Vertices (x,y), (x+width,y), (x,y+height): the triangle in the top-left
                    // half.
                    case NoteIndicatorPosition.TopLeft:
                        ptArray[1].X = x + width;
                        ptArray[1].Y = y;
                        ptArray[2].X = x;
                        ptArray[2].Y = y + height;
                        break;
                    case NoteIndicatorPosition.TopRight:
                        ptArray[1].X = x + width;
                        ptArray[1].Y = y;
                        ptArray[2].X = x + width;
                        ptArray[2].Y = y + height;
                        break;
                    // Vertices (x,y), (x+width,y+height), (x,y+height): the triangle in the
                    // bottom-left half.
                    case NoteIndicatorPosition.BottomLeft:
                        ptArray[1].X = x + width;
                        ptArray[1].Y = y + height;
                        ptArray[2].X = x;
                        ptArray[2].Y = y + height;
                        break;
                    // With ptArray[0] moved to (x+width,y), this gives (x+width,y),
                    // (x+width,y+height), (x,y+height): the bottom-right half.
                    case NoteIndicatorPosition.BottomRight:
                        ptArray[1].X = x + width;
                        ptArray[1].Y = y + height;
                        ptArray[2].X = x;
                        ptArray[2].Y = y + height;
                        break;
                }
            }
            else
            {
                switch (indicatorPosition)
                {
                    // Right-to-left TopLeft draws the triangle the left-to-right TopRight case
                    // draws.
                    case NoteIndicatorPosition.TopLeft:
                        ptArray[1].X = x + width;
                        ptArray[1].Y = y;
                        ptArray[2].X = x + width;
                        ptArray[2].Y = y + height;
                        break;
                    // Right-to-left TopRight draws the triangle the left-to-right TopLeft case
                    // draws.
                    case NoteIndicatorPosition.TopRight:
                        ptArray[1].X = x + width;
                        ptArray[1].Y = y;
                        ptArray[2].X = x;
                        ptArray[2].Y = y + height;
                        break;
                    case NoteIndicatorPosition.BottomLeft:
                        ptArray[1].X = x + width;
                        ptArray[1].Y = y + height;
                        ptArray[2].X = x;
                        ptArray[2].Y = y + height;
                        break;
                    // Right-to-left BottomRight keeps ptArray[0] at (x,y), so it draws the same
                    // triangle as BottomLeft.
                    case NoteIndicatorPosition.BottomRight:
                        ptArray[1].X = x + width;
                        ptArray[1].Y = y + height;
                        ptArray[2].X = x;
                        ptArray[2].Y = y + height;
                        break;
                }
            }
            g.FillPolygon(brush, ptArray);
            brush.Dispose();
        }
		/// <summary>
		/// Gets or sets the color of a note indicator.
		/// </summary>
		/// <value>The System.Drawing.Color for the note indicator. The default	is Color.Red.</value>
		/// <remarks>
        /// <para>To use the default renderer for note indicators, call <see cref="TriangleNoteIndicatorRenderer"/> and set the <see cref="Renderer"/> property to the renderer.</para>
        /// <para>To use a renderer that makes a triangle at the upper right corner of the cell, call <see cref="Renderer"/>.</para>
        /// <para>For an example of overriding a cells <see cref="DefaultNoteIndicatorRenderer.Paint"/> method to modify the interior drawing behavior,
        /// see the <see cref="DefaultNoteIndicatorRenderer.Paint"/> method.</para> 
		/// </remarks>
		[
		DefaultValue(typeof(Color), "Red"),
		FpDescriptionAttribute("TriangleNoteIndicatorRenderer.Color")
		]
        public System.Drawing.Color Color
        {
            // Returns Color.Empty for a renderer made with the parameterless constructor, not the
            // Red named by DefaultValue.
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged(new PropertyChangedEventArgs("Color"));
            }
        }

        bool ISerializeSupport.Serialize(XmlTextWriter xmlWriter)
        {
            // Only the colour is written; the renderer has no other state.
            Serializer.SerializeColor(_color, "Color", xmlWriter);
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader xmlReader)
        {
            bool flag = true;
            bool flag2 = false;
            // Reads the whole remaining stream; flag is always true at the loop test, so every
            // pass advances the reader.
            while (flag ? xmlReader.Read() : true)
            {
                flag = true;
                switch (xmlReader.NodeType)
                {
                    // Marks that the next text node belongs to the Color element.
                    case XmlNodeType.Element:
                        if (xmlReader.Name.Equals("Color"))
                        {
                            flag2 = true;
                        }
                        break;

                    case XmlNodeType.Text:
                        if (flag2)
                        {
                            // The text inside <Color> replaces the colour directly, without
                            // raising PropertyChanged.
                            _color = Serializer.DeserializeColorValue(xmlReader.Value);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Leaving </Color> stops later text nodes from being taken as the colour.
                        if (flag2 && xmlReader.Name.Equals("Color"))
                        {
                            flag2 = false;
                        }
                        break;
                }
            }
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
