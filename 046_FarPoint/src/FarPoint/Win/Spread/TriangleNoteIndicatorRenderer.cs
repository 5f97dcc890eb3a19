using System;
using System.Drawing;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    /// <summary>Triangle Notes indicator renderer</summary>
    /// <seealso cref="INoteIndicatorRenderer" />    
    /// <remarks>Paints a triangle in a corner of the indicator area. When <see cref="Color"/> is set, it is used instead of the color passed to Paint.</remarks>
    public class TriangleNoteIndicatorRenderer : INoteIndicatorRenderer2, ISerializeSupport, INotifyPropertyChanged, INoteIndicatorRenderer3
    {
        /// <summary>
        /// Color.Empty means no color of its own: Paint then uses the color the caller passes.
        /// </summary>
        private Color _color;

        /// <summary>Creates a renderer that uses the color passed to Paint.</summary>
        public TriangleNoteIndicatorRenderer()
            : this(Color.Empty)
        {
        }

        /// <summary>Constructor</summary>
        /// <param name="clr">The indicator color; Color.Empty uses the color passed to Paint.</param>
        public TriangleNoteIndicatorRenderer(Color clr)
        {
            _color = clr;
        }

        /// <summary>Paints a red triangle in the top right corner of the current cell.</summary>
        /// <param name="g">The Spread Graphics object.</param>
        /// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
        /// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
        /// <param name="width">The width of the triangle.</param>
        /// <param name="height">The height of the triangle.</param>
        public void Paint(Graphics g, int x, int y, int width, int height)
        {
            // Red is passed as the caller color, so a nonempty Color still takes precedence.
            Paint(g, x, y, width, height, Color.Red);
        }


        /// <summary>Paints a colored triangle in the top right corner of the current cell.</summary>
        /// <param name="g">The Spread Graphics object.</param>
        /// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
        /// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
        /// <param name="width">The width of the triangle.</param>
        /// <param name="height">The height of the triangle.</param>
        /// <param name="indicatorColor">The color of the note indicator.</param>
        public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor)
        {
            // A set Color overrides indicatorColor; only Color.Empty lets the argument through.
            Brush myBrush = new SolidBrush(_color == Color.Empty ? indicatorColor : _color);

            Point[] points = new Point[3];

            // Vertices at the top left, top right and bottom right corners, giving a right
            // triangle along the top and right edges. For x=10, y=0, width=6, height=6: (10,0),
            // (16,0), (16,6).
            points[0].X = x;
            points[0].Y = y;
            points[1].X = x + width;
            points[1].Y = y;
            points[2].X = x + width;
            points[2].Y = y + height;

            g.FillPolygon(myBrush, points);
            myBrush.Dispose();
        }

        /// <summary>
        /// Paints a colored triangle in the specified corner of the current cell.
        /// </summary>
        /// <param name="g">The Spread Graphics object.</param>
        /// <param name="x">The x position, in the target coordinate, where the note should be rendered.</param>
        /// <param name="y">The y position, in the target coordinate, where the note should be rendered.</param>
        /// <param name="width">The width of the triangle.</param>
        /// <param name="height">The height of the triangle.</param>
        /// <param name="indicatorColor">The color of the note indicator.</param>
        /// <param name="indicatorPosition">The position of the corner in which to render the indicator.</param>
        /// <param name="rightToLeft"><b>true</b> if rendering in a right-to-left environment; False if rendering in a left-to-right environment.</param>
        public void Paint(Graphics g, int x, int y, int width, int height, Color indicatorColor, NoteIndicatorPosition indicatorPosition, bool rightToLeft)
        {
            Brush myBrush = new SolidBrush(_color == Color.Empty ? indicatorColor : _color);

            Point[] points = new Point[3];
            points[0].X = x;
            points[0].Y = y;
            // The first vertex moves to the right edge for BottomRight in left-to-right layout and
            // for BottomLeft in right-to-left layout; every other case starts from the top left.
            if ((indicatorPosition == NoteIndicatorPosition.BottomRight && !rightToLeft) ||
                (indicatorPosition == NoteIndicatorPosition.BottomLeft && rightToLeft))
            {
                points[0].X = x + width;
            }
             

            // In right-to-left layout TopLeft and TopRight swap triangles, so each marks the
            // mirrored corner on screen.
            if (!rightToLeft)
            {
                switch (indicatorPosition)
                {
                    case NoteIndicatorPosition.TopLeft:
                        points[1].X = x + width;
                        points[1].Y = y;
                        points[2].X = x;
                        points[2].Y = y + height;
                        break;
                    case NoteIndicatorPosition.TopRight:
                        points[1].X = x + width;
                        points[1].Y = y;
                        points[2].X = x + width;
                        points[2].Y = y + height;
                        break;
                    case NoteIndicatorPosition.BottomLeft:
                        points[1].X = x + width;
                        points[1].Y = y + height;
                        points[2].X = x;
                        points[2].Y = y + height;
                        break;
                    // BottomRight here uses the same second and third vertices as BottomLeft; it
                    // differs only because the first vertex was moved to the right edge above.
                    case NoteIndicatorPosition.BottomRight:
                        points[1].X = x + width;
                        points[1].Y = y + height;
                        points[2].X = x;
                        points[2].Y = y + height;
                        break;
                }
            }
            else
            {
                switch (indicatorPosition)
                {
                    case NoteIndicatorPosition.TopLeft:
                        points[1].X = x + width;
                        points[1].Y = y;
                        points[2].X = x + width;
                        points[2].Y = y + height;
                        break;
                    case NoteIndicatorPosition.TopRight:
                        points[1].X = x + width;
                        points[1].Y = y;
                        points[2].X = x;
                        points[2].Y = y + height;
                        break;
                    // Both bottom cases match the left-to-right ones; the mirroring comes from the
                    // first vertex chosen above.
                    case NoteIndicatorPosition.BottomLeft:
                        points[1].X = x + width;
                        points[1].Y = y + height;
                        points[2].X = x;
                        points[2].Y = y + height;
                        break;
                    case NoteIndicatorPosition.BottomRight:
                        points[1].X = x + width;
                        points[1].Y = y + height;
                        points[2].X = x;
                        points[2].Y = y + height;
                        break;
                }
            }

            g.FillPolygon(myBrush, points);
            myBrush.Dispose();
        }

        #region ISerializeSupport
        /// <summary>Color</summary>
        /// <remarks>Color of the note indicator</remarks>
        [DefaultValue(typeof(System.Drawing.Color), "Red")]
        [FpDescription("TriangleNoteIndicatorRenderer.Color")]
        public Color Color
        {
            get
            {
                return this._color;
            }
            set
            {
                // PropertyChanged is raised on every set, even when the value does not change.
                this._color = value;
                this.OnPropertyChanged( new PropertyChangedEventArgs("Color") );
            }
        }

        bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter xt)
        {
            // Only the color is written; it is read back by Deserialize under the element name
            // "Color".
            Serializer.SerializeColor(this._color, "Color", xt);
            return true;
        }

        bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
        {
            // deserialize Class members
            bool read = true;
            bool found = false;
            // The read flag is always true, so the loop reads every remaining node from the
            // reader, not only this object's part.
            while ((!read) || reader.Read())
            {
                read = true;
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (reader.Name.Equals("Color"))
                        {
                            // Text is taken only between a Color start tag and its end tag; all
                            // other elements are passed over.
                            found = true;
                        }
                        break;

                    case System.Xml.XmlNodeType.Text:
                        if (found)
                        {
                            this._color = Serializer.DeserializeColorValue(reader.Value);
                        }
                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        if (found)
                        {
                            if (reader.Name.Equals("Color"))
                            {
                                found = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
        #endregion

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Provides the PropertyChanged ability to clients.
        /// Property Changed will fire when any of the properties are changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires the property changed event.  This method can be overriden by derivatives
        /// to properly use the property changed pattern.
        /// </summary>
        /// <param name="e">The System.ComponentModel.PropertyChangedEventArgs to pass on to the handler.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
        #endregion
    }
}
