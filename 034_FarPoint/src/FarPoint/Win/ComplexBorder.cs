/*
 * Describes a cell border with separate left, top, right and bottom sides, plus one diagonal side
 * whose up and down flags choose which diagonals are drawn, and paints it with GDI+ pens. The
 * public Paint overloads wrap the Graphics and call PaintBorder. PaintBorder draws the enabled
 * sides in a fixed order with one lazily created Pen, then hands that pen to PaintDiagonalLines.
 * Rotated cells go through the IBorderRotationSupport entry point to PaintRotatedBorder instead.
 * The same data round-trips through binary serialization (GetObjectData and the protected
 * constructor) and through an XML writer and reader (Serialize and Deserialize). The grayscale
 * flag, set through IBorderGrayscaleSupport, changes every pen color chosen after it is set.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using System.Collections.Generic;
using System.Collections;
using System.Security.Permissions;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;









using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;

namespace FarPoint.Win
{
    /// <summary>
    /// Allows four different sides of a border to be set separately. Defaults each side to set the look and feel 
    ///                 of different borders in major versions of Microsoft Excel.
    /// </summary>
    /// <example>
    /// This example demonstrates creating a <see cref="FarPoint.Win.ComplexBorder"/> with a thin line 
    ///             border and then sets the border of a cell in a sheet view to this complex border.
    /// <code>
    /// FarPoint.Win.ComplexBorderSide sides = new FarPoint.Win.ComplexBorderSide(true, Color.Black, 1, DashStyle.Solid);
    ///                 FarPoint.Win.ComplexBorder border = new FarPoint.Win.ComplexBorder(sides);
    ///                 ralraNo1.Sheets[0].Cells[0, 0].Border = border;
    ///</code></example>
    [System.ComponentModel.Design.Serialization.DesignerSerializerAttribute("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, " + "FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, " + "System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [TypeConverter(typeof(BorderConverter))]
    [Serializable()]
    public class ComplexBorder : IBorder, IBorder2, ISerializeSupport, ISerializable, ICloneable, IComparable, IBorder3, IBorderRotationSupport, IBorderGrayscaleSupport, IEnhancedBorder
    {
        // Fields
        private bool _bGrayscale;
        /// <summary>
        /// Side definitions are only assigned by the constructors and Deserialize, and every one of
        /// those paths stores a non-null value: null arguments become ComplexBorderSide.Empty, and
        /// the other paths construct new instances.
        /// </summary>
        private ComplexBorderSide _left;
        private ComplexBorderSide _top;
        private ComplexBorderSide _right;
        private ComplexBorderSide _bottom;
        /// <summary>
        /// The initializer matters for the serialization constructor, which assigns the diagonal
        /// only for save version 2 and above, and for the four-side constructor, which never
        /// touches it; both rely on this Empty default.
        /// </summary>
        private ComplexBorderSide _diagonal = ComplexBorderSide.Empty;
        /// <summary>
        /// Both flags are read at paint time together with the right-to-left setting. Up draws
        /// bottom-left to top-right in left-to-right layout, and the two flags trade roles when
        /// rightToLeft is true.
        /// </summary>
        private bool _bDiagonalUp;
        private bool _bDiagonalDown;
        /// <summary>
        /// Per-side widths reported through the Inset property. It is set once by each constructor
        /// and again when Deserialize closes the Sides element; painting never reads it.
        /// </summary>
        private Inset _inset;
        /// <summary>
        /// Written under "ComplexBorder_saveVersion". The reader reads the styles array only when
        /// the version is above 0, and the diagonal entries only when it is above 1.
        /// </summary>
        private const int SaveVersion = 2;
        /// <summary>
        /// Amount the clip rectangle is pushed past the outer edge of a side when that side uses a
        /// custom dash pattern, so dashes touching the edge are not cut off.
        /// </summary>
        private const float _DashDotOffset = 1f;
        /// <summary>
        /// A single band covering the full pen width. It replaces a compound array left on the
        /// reused pen by an earlier side, so that side's bands do not carry over to the next side.
        /// </summary>
        private float[] _CompoundArray2 = new float[] { 0f, 1f };

        // Methods
        internal ComplexBorder()
        {
            // All five slots share ComplexBorderSide.Empty and both diagonal flags stay false, so
            // nothing is painted until Deserialize fills the fields in.
            this._diagonal = ( this._left = ( this._top = ( this._right = ( this._bottom = ComplexBorderSide.Empty ) ) ) );
            this._inset = new Inset(0);
        }

        /// <summary>
        /// This constructor creates a <see cref="FarPoint.Win.ComplexBorder"/> with the specified values for the borders on all four sides of a cell.
        /// </summary>
        /// <param name="sides">A <see cref="FarPoint.Win.ComplexBorderSide"/> that represents the border value for all 4 sides of a cell.</param>
        public ComplexBorder(ComplexBorderSide sides)
        {
            // A null argument is treated as an empty side rather than throwing.
            if ( sides == null )
            {
                sides = ComplexBorderSide.Empty;
            }
            // The same instance fills all five slots, including the diagonal. The diagonal still
            // does not paint because both diagonal flags keep their default of false.
            this._diagonal = ( this._left = ( this._top = ( this._right = ( this._bottom = sides ) ) ) );
            // The inset uses the side width as given, whether or not the side's Draw flag is set;
            // the four-side constructor checks Draw.
            this._inset = new Inset( sides.Width );
        }

        /// <summary>
        /// This constructor creates a <see cref="FarPoint.Win.ComplexBorder"/> with the specified values for the  border on all four sides of a cell.
        /// </summary>
        /// <param name="left">A <see cref="FarPoint.Win.ComplexBorderSide"/> that represents the border value for the Left side of a cell.</param>
        /// <param name="top">A <see cref="FarPoint.Win.ComplexBorderSide"/> that represents the border value for the Top side of a cell.</param>
        /// <param name="right">A <see cref="FarPoint.Win.ComplexBorderSide"/> that represents the border value for the Right side of a cell.</param>
        /// <param name="bottom">A <see cref="FarPoint.Win.ComplexBorderSide"/> that represents the border value for the Bottom side of a cell.</param>
        public ComplexBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom)
        {
            // Each null side is replaced independently, so a caller can pass null for any side it
            // wants left blank.
            if ( left == null )
            {
                left = ComplexBorderSide.Empty;
            }
            if ( top == null )
            {
                top = ComplexBorderSide.Empty;
            }
            if ( right == null )
            {
                right = ComplexBorderSide.Empty;
            }
            if ( bottom == null )
            {
                bottom = ComplexBorderSide.Empty;
            }
            this._left = left;
            this._top = top;
            this._right = right;
            this._bottom = bottom;
            // Only sides that will be drawn count toward the inset. For example, left drawn with
            // width 2 and top not drawn with width 3 gives Inset(2, 0, …) for those two sides.
            this._inset = new Inset( left.Draw ? left.Width : 0, top.Draw ? top.Width : 0, right.Draw ? right.Width : 0, bottom.Draw ? bottom.Width : 0 );
        }  


        /// <summary>
        /// This constructor creates a <see cref="FarPoint.Win.ComplexBorder"/> with the specified values for the  border on all four sides of a cell.
        /// </summary>
        /// <param name="left">A <see cref="FarPoint.Win.ComplexBorderSide"/> that represents the border value for the Left side of a cell.</param>
        /// <param name="top">A <see cref="FarPoint.Win.ComplexBorderSide"/> that represents the border value for the Top side of a cell.</param>
        /// <param name="right">A <see cref="FarPoint.Win.ComplexBorderSide"/> that represents the border value for the Right side of a cell.</param>
        /// <param name="bottom">A <see cref="FarPoint.Win.ComplexBorderSide"/> that represents the border value for the Bottom side of a cell.</param>
        /// <param name="diagonal">A <see cref="FarPoint.Win.ComplexBorderSide"/> that represents the diagonal Border value of a cell.</param>
        /// <param name="diagonalUp">If true, diagonal border line runs from bottom left corner to the top right corner.</param>
        /// <param name="diagonalDown">If true, diagonal border line runs from top left corner to the bottom right corner.</param>
        public ComplexBorder( ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom, ComplexBorderSide diagonal, bool diagonalUp, bool diagonalDown )
            : this( left, top, right, bottom )
        {
            // A null diagonal keeps the Empty value from the field initializer, since the chained
            // constructor never assigns the diagonal.
            if ( diagonal != null )
                this._diagonal = diagonal;

            this._bDiagonalUp = diagonalUp;
            this._bDiagonalDown = diagonalDown;
        }


        /// <summary>
        /// The constructor for serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ComplexBorder( SerializationInfo info, StreamingContext context )
        {
            // Array slots 0 to 3 hold left, top, right and bottom and slot 4 holds the diagonal.
            // The bool array also has slots 4 and 5 for the up and down flags, matching the layout
            // GetObjectData writes.
            int version = info.GetInt32( "ComplexBorder_saveVersion" );
            // The inset is restored as stored rather than recomputed from the sides read below.
            _inset = (Inset)info.GetValue( "inset", typeof( Inset ) );

            bool[] sides = (bool[])info.GetValue( "sides", typeof( bool[] ) );
            Color[] col = (Color[])info.GetValue( "colors", typeof( Color[] ) );
            DashStyle[] style = (DashStyle[])info.GetValue( "dashStyles", typeof( DashStyle[] ) );
            float[][] pat = (float[][])info.GetValue( "dashPatterns", typeof( float[][] ) );
            float[][] array = (float[][])info.GetValue( "compoundArrays", typeof( float[][] ) );
            Int32[] width = (Int32[])info.GetValue( "widths", typeof( Int32[] ) );
            ComplexBorderSideStyle[] styles;
            // Data saved at version 0 has no styles entry, so every side is rebuilt as UserDefined
            // from its raw pen values.
            if ( version > 0 )
            {
                styles = (ComplexBorderSideStyle[])info.GetValue( "styles", typeof( ComplexBorderSideStyle[] ) );
            }
            else
            {
                styles = new ComplexBorderSideStyle[] { ComplexBorderSideStyle.UserDefined, ComplexBorderSideStyle.UserDefined, ComplexBorderSideStyle.UserDefined, ComplexBorderSideStyle.UserDefined };
            }

            // A UserDefined side is rebuilt from draw flag, color, width, dash style, pattern and
            // compound array. Any predefined style is rebuilt from the style and color alone, so
            // its stored width and dash values are ignored.
            _left = styles[0] == ComplexBorderSideStyle.UserDefined ? new ComplexBorderSide( sides[0], col[0], width[0], style[0], pat[0], array[0] ) : new ComplexBorderSide( styles[0], col[0] );
            _top = styles[1] == ComplexBorderSideStyle.UserDefined ? new ComplexBorderSide( sides[1], col[1], width[1], style[1], pat[1], array[1] ) : new ComplexBorderSide( styles[1], col[1] );
            _right = styles[2] == ComplexBorderSideStyle.UserDefined ? new ComplexBorderSide( sides[2], col[2], width[2], style[2], pat[2], array[2] ) : new ComplexBorderSide( styles[2], col[2] );
            _bottom = styles[3] == ComplexBorderSideStyle.UserDefined ? new ComplexBorderSide( sides[3], col[3], width[3], style[3], pat[3], array[3] ) : new ComplexBorderSide( styles[3], col[3] );

            // if saved an earlier version, take the defaults on Diagonal as empty border with no Diagonal lines.
            if ( version > 1 )
            {                
                // The diagonal's draw flag is passed as true because the writer stores the up and
                // down flags in its place. Whether diagonals appear is then decided by those two
                // flags.
                _diagonal = styles[4] == ComplexBorderSideStyle.UserDefined ? new ComplexBorderSide( true, col[4], width[4], style[4], pat[4], array[4] ) : new ComplexBorderSide( styles[4], col[4] );
                _bDiagonalUp = sides[4];
                _bDiagonalDown = sides[5];              
            }
        }


        /// <summary>
        /// The method used during serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission( SecurityAction.Demand, SerializationFormatter = true ),
        SecurityPermission( SecurityAction.LinkDemand, SerializationFormatter = true )]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            // Slots 4 and 5 carry the diagonal direction flags instead of the diagonal side's own
            // Draw value. This is why the reading constructor forces the diagonal's draw flag to
            // true.
            bool[] sides = new bool[] { this._left.Draw, this._top.Draw, this._right.Draw, this._bottom.Draw, _bDiagonalUp, _bDiagonalDown};
            Color[] col = new Color[] { this._left.Color, this._top.Color, this._right.Color, this._bottom.Color, _diagonal.Color };
            Int32[] width = new Int32[] { this._left.Width, this._top.Width, this._right.Width, this._bottom.Width, _diagonal.Width };
            DashStyle[] style = new DashStyle[] { this._left.DashStyle, this._top.DashStyle, this._right.DashStyle, this._bottom.DashStyle, _diagonal.DashStyle };
            float[][] pat = new float[][] { this._left.DashPattern, this._top.DashPattern, this._right.DashPattern, this._bottom.DashPattern, _diagonal.DashPattern };
            float[][] array = new float[][] { this._left.CompoundArray, this._top.CompoundArray, this._right.CompoundArray, this._bottom.CompoundArray, _diagonal.CompoundArray };
            // The loop covers the five side slots and stores empty dash patterns and compound
            // arrays as null in the serialized arrays.
            for ( int i = 0; i < 5; i++ )
            {
                if ( pat[i].Length == 0 )
                {
                    pat[i] = null;
                }
                if ( array[i].Length == 0 )
                {
                    array[i] = null;
                }
            }
            // Writing the style of every side lets the reader rebuild predefined styles from style
            // and color alone.
            ComplexBorderSideStyle[] styles = new ComplexBorderSideStyle[] { this._left.Style, this._top.Style, this._right.Style, this._bottom.Style, _diagonal.Style };
            // Always writes version 2, so the reading constructor takes both the styles branch and
            // the diagonal branch for data written here.
            info.AddValue( "ComplexBorder_saveVersion", SaveVersion );
            info.AddValue( "inset", _inset);
            info.AddValue( "sides", sides );
            info.AddValue( "colors", col );
            info.AddValue( "dashStyles", style );
            info.AddValue( "dashPatterns", pat );
            info.AddValue( "compoundArrays", array );
            info.AddValue( "widths", width );
            info.AddValue( "styles", styles );
        }

        
        /// <summary>
        /// Returns the inset of this border.
        /// </summary>
        /// <value type="FarPoint.Win.Inset">The Inset of this border</value>
        [Browsable( false )]
        public Inset Inset
        {
            // Returns the inset fixed at construction or by the last completed Deserialize.
            // Painting does not consult it.
            get
            {
                return _inset;
            }
        }

        /// <summary>
        /// Returns the left side of this <see cref="FarPoint.Win.ComplexBorder"/>.
        /// </summary>
        /// <value type="FarPoint.Win.ComplexBorderSide">A ComplexBorderSide that represents the Left side of the ComplexBorder</value>
        [PropertyKey( "ComplexBorder.Left" )]
        public ComplexBorderSide Left
        {
            // Returns the stored side object itself. Swapping left and right for right-to-left
            // layout happens only inside the paint methods, never here.
            get
            {
                return this._left;
            }
        }

        /// <summary>
        /// Returns the top side of this <see cref="FarPoint.Win.ComplexBorder"/>.
        /// </summary>
        /// <value type="FarPoint.Win.ComplexBorderSide">A ComplexBorderSide that represents the Top side of the ComplexBorder</value>
        [PropertyKey( "ComplexBorder.Top" )]
        public ComplexBorderSide Top
        {
            get
            {
                return this._top;
            }
        }

        /// <summary>
        /// Returns the right side of this <see cref="FarPoint.Win.ComplexBorder"/>.
        /// </summary>
        /// <value type="FarPoint.Win.ComplexBorderSide">A ComplexBorderSide that represents the Right side of the ComplexBorder</value>
        [PropertyKey( "ComplexBorder.Right" )]
        public ComplexBorderSide Right
        {
            get
            {
                return this._right;
            }
        }

        /// <summary>
        /// Returns the bottom side of this <see cref="FarPoint.Win.ComplexBorder"/>.
        /// </summary>
        /// <value type="FarPoint.Win.ComplexBorderSide">A ComplexBorderSide that represents the Bottom side of the ComplexBorder</value>
        [PropertyKey( "ComplexBorder.Bottom" )]
        public ComplexBorderSide Bottom
        {
            get
            {
                return this._bottom;
            }
        }

        /// <summary>
        /// Returns the diagonal side of this <see cref="FarPoint.Win.ComplexBorder"/>.
        /// </summary>
        /// <value type="FarPoint.Win.ComplexBorderSide">A ComplexBorderSide that represents the diagonal side of the ComplexBorder</value>
        [PropertyKey( "ComplexBorder.Diagonal" )]
        public ComplexBorderSide Diagonal
        {
            // The diagonal side is returned whether or not either direction flag is set;
            // GetBorderLine checks the flags before reporting it.
            get
            {
                return _diagonal;
            }
        }

        /// <summary>
        /// If true, diagonal border line runs from bottom left corner to the top right corner.
        /// </summary>
        /// <value type="System.Boolean">The value of Diagonal Up property</value>
        [PropertyKey( "ComplexBorder.DiagonalUp" )]
        public bool DiagonalUp
        {
            get
            {
                return _bDiagonalUp;
            }
        }

        /// <summary>
        /// If true, diagonal border line runs from top left corner to the bottom right corner.
        /// </summary>
        /// <value type="System.Boolean">The value of Diagonal down property</value>
        [PropertyKey( "ComplexBorder.DiagonalDown" )]
        public bool DiagonalDown
        {
            get
            {
                return _bDiagonalDown;
            }
        }


        /// <summary>
        /// Paints the border for the cell.
        /// </summary>
        /// <param name="g">A <see cref="System.Drawing.Graphics"/> to paint the border on and with.</param>
        /// <param name="x">The X value of the top left corner.</param>
        /// <param name="y">The Y value of the top left corner.</param>
        /// <param name="width">The width of the cell.</param>
        /// <param name="height">The height of the cell.</param>
        /// <example>
        /// This example demonstrates creating a <see cref="FarPoint.Win.ComplexBorder"/> with the specified values for the  border on all four 
        ///             sides of a cell and then sets the border of a cell in a sheet view to this complex border.
        /// <code>
        /// FarPoint.Win.ComplexBorderSide left = new FarPoint.Win.ComplexBorderSide(Color.Black, 1, DashStyle.Solid);
        /// FarPoint.Win.ComplexBorderSide top = new FarPoint.Win.ComplexBorderSide(true, Color.Black, 2, DashStyle.Solid);
        /// FarPoint.Win.ComplexBorderSide right = new FarPoint.Win.ComplexBorderSide(Color.Black, 1, DashStyle.Solid);
        /// FarPoint.Win.ComplexBorderSide bottom = new FarPoint.Win.ComplexBorderSide(Color.Black, 1, DashStyle.Solid);
        /// FarPoint.Win.ComplexBorderSide diagonal = new FarPoint.Win.ComplexBorderSide(false, Color.Gray, 1, DashStyle.Solid);
        /// FarPoint.Win.ComplexBorder border = new FarPoint.Win.ComplexBorder(left, top, right, bottom, diagonal, false, false);
        /// ralraNo1.Sheets[0].Cells[0, 0].Border = border;
        ///</code></example>
        public virtual void Paint( Graphics g, int x, int y, int width, int height )
        {
            // Forwards to the right-to-left overload with rightToLeft set to false.
            this.Paint( g, x, y, width, height, false );
        }

        /// <summary>
        /// Paints the border for the cell.
        /// </summary>
        /// <param name="g">A <see cref="System.Drawing.Graphics"/> to paint the border on and with.</param>
        /// <param name="x">The X value of the top left corner.</param>
        /// <param name="y">The Y value of the top left corner.</param>
        /// <param name="width">The width of the cell.</param>
        /// <param name="height">The height of the cell.</param>
        /// <param name="rightToLeft">true if the border is for a right-to-left cell; otherwise, false.</param>
        /// <example>
        /// This example demonstrates creating a <see cref="FarPoint.Win.ComplexBorder"/> with the specified values for the  border on all four 
        ///             sides of a cell and then sets the border of a cell in a sheet view to this complex border.
        /// <code>
        /// FarPoint.Win.ComplexBorderSide left = new FarPoint.Win.ComplexBorderSide(Color.Black, 1, DashStyle.Solid);
        /// FarPoint.Win.ComplexBorderSide top = new FarPoint.Win.ComplexBorderSide(true, Color.Black, 2, DashStyle.Solid);
        /// FarPoint.Win.ComplexBorderSide right = new FarPoint.Win.ComplexBorderSide(Color.Black, 1, DashStyle.Solid);
        /// FarPoint.Win.ComplexBorderSide bottom = new FarPoint.Win.ComplexBorderSide(Color.Black, 1, DashStyle.Solid);
        /// FarPoint.Win.ComplexBorderSide diagonal = new FarPoint.Win.ComplexBorderSide(false, Color.Gray, 1, DashStyle.Solid);
        /// FarPoint.Win.ComplexBorder border = new FarPoint.Win.ComplexBorder(left, top, right, bottom, diagonal, false, false);
        /// ralraNo1.Sheets[0].Cells[0, 0].Border = border;
        ///</code></example>
        public virtual void Paint( Graphics g, int x, int y, int width, int height, bool rightToLeft )
        {
            // Wraps the Graphics and passes LineBorder.GetLineScale(g) as the phase. PaintBorder
            // subtracts the phase from the end of a line only when that line is drawn without a
            // clip region.
            this.PaintBorder( new GraphicsBorderWrapper(g), x, y, width, height, rightToLeft, LineBorder.GetLineScale( g ) );
        }

        /// <summary>
        /// Used for every pen color in this class, so grayscale set through IBorderGrayscaleSupport
        /// affects all sides and the diagonal at the next paint.
        /// </summary>
        private Color GetSideColor( ComplexBorderSide border )
        {
            if ( !_bGrayscale )
                return border.Color;

            return ElementWindowless.ToGrayscale( border.Color );
        }

        /// <summary>
        /// Draws left, top, right and bottom in that order, then the diagonals. The Pen is created
        /// by the first enabled side and reused by the rest, which reset pattern, color and width
        /// before applying their own settings. Each side is wrapped in Save and Restore so its clip
        /// intersection does not narrow the area for the next side.
        /// </summary>
        private void PaintBorder( IBorderGraphics graphics, float x, float y, float width, float height, bool rightToLeft,float phase = 0 )
        {
            Pen pen = null;
            GraphicsPath path = null;
            Region r = null;
            object saveState = null;
            Matrix skewMatrix = null;
            // In right-to-left layout the right definition is painted at the left edge and the
            // left definition at the right edge; top and bottom are unaffected.
            ComplexBorderSide left = rightToLeft ? this._right : this._left;
            ComplexBorderSide right = rightToLeft ? this._left : this._right;
            ComplexBorderSide top = this._top;
            ComplexBorderSide bottom = this._bottom;

            // Every side branch overwrites this flag in each arm of its dash-style choice before
            // reading it, so its starting value never reaches a clip decision.
            bool bClipNeeded = true;
            if ( left.Draw && ( left.Width > 0 ) )
            {
                saveState = graphics.Save();

                // The pen width equals the side width in device units, and Center alignment
                // centers the stroke on the line drawn below.
                pen = new Pen( GetSideColor( left ), Convert.ToSingle( left.Width ) );
                pen.Alignment = PenAlignment.Center;

                float fOtherLineOffset = 0;



                // A custom dash with a non-empty pattern uses that pattern, forces a clip and
                // widens the clip outward by the dash offset. Any other non-custom style clips
                // unless it is Solid. A custom style with an empty pattern falls back to an
                // unclipped solid line.
                if ( left.DashStyle.Equals( DashStyle.Custom ) && ( left.DashPattern.Length != 0 ) )
                {
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = left.DashPattern;
                    bClipNeeded = true;
                    fOtherLineOffset = _DashDotOffset;
                }
                else if ( !left.DashStyle.Equals( DashStyle.Custom ) )
                {
                    pen.DashStyle = left.DashStyle;
                    bClipNeeded = !left.DashStyle.Equals( DashStyle.Solid );
                }
                else
                {
                    pen.DashStyle = DashStyle.Solid;
                    bClipNeeded = false;
                }
                // A compound array switches the pen to Inset alignment and always forces clipping.
                if ( left.CompoundArray.Length != 0 )
                {
                    pen.Alignment = PenAlignment.Inset;
                    pen.CompoundArray = left.CompoundArray;
                    bClipNeeded = true;
                }
                // The slanted dash-dot style shears the pen vertically and enforces a minimum
                // width of 3, so the slanted dashes stay visible on thin borders.
                if ( left.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    bClipNeeded = true;
                    skewMatrix = new Matrix();
                    skewMatrix.Shear( 0, -2 );
                    pen.MultiplyTransform( skewMatrix );
                    if ( pen.Width < 3 )
                        pen.Width = 3;
                }
                // create the clip region so we do not draw outside the lines.
                if ( bClipNeeded )
                {
                    // The clip rectangle spans from the outer edge, less the dash offset, to the
                    // inner edge across the full height. For x = 10 and width 2 with a custom
                    // pattern it covers 9 to 12.
                    path = new GraphicsPath();
                    path.AddLine( x - fOtherLineOffset, y, x + left.Width, y );
                    path.AddLine( x + left.Width, y, x + left.Width, y + height );
                    path.AddLine( x + left.Width, y + height, x - fOtherLineOffset, y + height );
                    path.AddLine( x - fOtherLineOffset, y + height, x - fOtherLineOffset, y );
                    r = new Region( path );
                    graphics.IntersectClip( r );
                }
                // Moves the stroke center half a pen width inward so the centered stroke lies
                // inside the cell. With x = 10 and width 2 the line runs at 11 and covers 10 to
                // 12; the next step restores x for the later sides.
                x = x + pen.Width / 2;

                // The phase shortens the line end only when no clip is active; a clipped line is
                // already trimmed by its region.
                graphics.DrawLine( pen, x, y, x, y + height - ( bClipNeeded ? 0 : phase ) );

                x = x - ( pen.Width / 2 );

                // Multiplying by the inverted shear undoes the transform on the shared pen before
                // the next side reuses it.
                if ( left.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix.Invert();
                    pen.MultiplyTransform( skewMatrix );
                    skewMatrix.Dispose();
                }
                // Reset empties the path so the next side can add its own rectangle to the same
                // GraphicsPath object.
                if ( bClipNeeded )
                {
                    r.Dispose();
                    path.Reset();
                }
                // Restores the clip that was in effect before this side, dropping this side's
                // intersection.
                graphics.Restore( saveState );
            }
            if ( top.Draw && top.Width > 0 )
            {
                float fOtherLineOffset = 0;
                saveState = graphics.Save();

                // The first drawn side creates the pen. Otherwise the pen left by the left side is
                // reset: its pattern, a compound array reduced to one full band, its color and its
                // width.
                if ( pen == null )
                {
                    pen = new Pen( GetSideColor( top ), Convert.ToSingle( top.Width ) );
                    pen.Alignment = PenAlignment.Inset;
                }
                else
                {
                    pen.DashPattern = new float[] { 1 };
                    if ( pen.CompoundArray.Length != 0 )
                        pen.CompoundArray = _CompoundArray2;
                    pen.Color = GetSideColor( top );
                    pen.Width = Convert.ToSingle( top.Width );
                }

                // Chooses dash and clip exactly as the left side does, using the top side's
                // values.
                if ( top.DashStyle.Equals( DashStyle.Custom ) && ( top.DashPattern.Length != 0 ) )
                {
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = top.DashPattern;
                    bClipNeeded = true;
                    fOtherLineOffset = _DashDotOffset;
                }
                else if ( !top.DashStyle.Equals( DashStyle.Custom ) )
                {
                    bClipNeeded = !top.DashStyle.Equals( DashStyle.Solid );
                    pen.DashStyle = top.DashStyle;
                }
                else
                {
                    pen.DashStyle = DashStyle.Solid;
                    bClipNeeded = false;
                }
                if ( top.CompoundArray.Length != 0 )
                {
                    bClipNeeded = true;
                    pen.Alignment = PenAlignment.Inset;
                    pen.CompoundArray = top.CompoundArray;
                }
                // The top edge shears horizontally, the counterpart of the vertical shear used for
                // the left and right edges.
                if ( top.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix = new Matrix();
                    skewMatrix.Shear( -2, 0 );
                    pen.MultiplyTransform( skewMatrix );
                    if ( pen.Width < 3 )
                        pen.Width = 3;
                }
                if ( bClipNeeded )
                {
                    if ( path == null )
                        path = new GraphicsPath();

                    // The clip band runs the full cell width, from the top edge, lifted by the
                    // dash offset, down to the side's width.
                    path.AddLine( x, y - fOtherLineOffset, x + width, y - fOtherLineOffset );
                    path.AddLine( x + width, y - fOtherLineOffset, x + width, y + top.Width );
                    path.AddLine( x + width, y + top.Width, x, y + top.Width );
                    path.AddLine( x, y + top.Width, x, y - fOtherLineOffset );
                    r = new Region( path );
                    graphics.IntersectClip( r );
                }
                // Moves the line center half a pen width down so the stroke sits inside the top
                // edge, then moves back after drawing.
                y += pen.Width / 2;

                graphics.DrawLine( pen, x, y, x + width - ( bClipNeeded ? 0 : phase ), y );

                y -= pen.Width / 2;

                if ( top.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix.Invert();
                    pen.MultiplyTransform( skewMatrix );
                    skewMatrix.Dispose();
                }
                if ( bClipNeeded )
                {
                    r.Dispose();
                    path.Reset();
                }
                graphics.Restore( saveState );
            }
            if ( right.Draw && ( right.Width > 0 ) )
            {
                saveState = graphics.Save();

                float fOtherLineOffset = 0;
                // Reuses or creates the pen following the same reset rules as the top side.
                if ( pen == null )
                {
                    pen = new Pen( GetSideColor( right ), Convert.ToSingle( right.Width ) );
                    pen.Alignment = PenAlignment.Center;
                }
                else
                {
                    pen.DashPattern = new float[] { 1 };
                    if ( pen.CompoundArray.Length != 0 )
                        pen.CompoundArray = _CompoundArray2;
                    pen.Color = GetSideColor( right );
                    pen.Width = Convert.ToSingle( right.Width );
                }
                if ( right.DashStyle.Equals( DashStyle.Custom ) && ( right.DashPattern.Length != 0 ) )
                {
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = right.DashPattern;
                    bClipNeeded = true;
                    fOtherLineOffset = _DashDotOffset;
                }
                else if ( !right.DashStyle.Equals( DashStyle.Custom ) )
                {
                    pen.DashStyle = right.DashStyle;
                    bClipNeeded = !right.DashStyle.Equals( DashStyle.Solid );
                }
                else
                {
                    pen.DashStyle = DashStyle.Solid;
                    bClipNeeded = false;
                }
                if ( right.CompoundArray.Length != 0 )
                {
                    pen.Alignment = PenAlignment.Inset;
                    pen.CompoundArray = right.CompoundArray;
                    bClipNeeded = true;
                }
                if ( right.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    bClipNeeded = true;
                    skewMatrix = new Matrix();
                    skewMatrix.Shear( 0, -2 );
                    pen.MultiplyTransform( skewMatrix );
                    if ( pen.Width < 3 )
                        pen.Width = 3;
                }
                if ( bClipNeeded )
                {
                    if ( path == null )
                        path = new GraphicsPath();

                    // The clip band covers the last right.Width units of the cell, widened inward
                    // by the dash offset. It is mirrored from the left band, so the offset points
                    // toward the cell interior.
                    path.AddLine( x + width - right.Width - fOtherLineOffset, y, x + width, y );
                    path.AddLine( x + width, y, x + width, y + height );
                    path.AddLine( x + width, y + height, x + width - right.Width - fOtherLineOffset, y + height );
                    path.AddLine( x + width - right.Width - fOtherLineOffset, y + height, x + width - right.Width - fOtherLineOffset, y );
                    r = new Region( path );
                    graphics.IntersectClip( r );
                }
                x = x + pen.Width / 2;

                // x was already moved by half a pen width, so drawing at x + width − pen.Width
                // puts the center at the original x + width − pen.Width/2. For x = 0, width 100
                // and pen width 2 the line runs at 99 and covers 98 to 100.
                graphics.DrawLine( pen, x + width - pen.Width, y, x + width - pen.Width, y + height - ( bClipNeeded ? 0 : phase ) );

                // Restores x so the bottom side and the diagonal start from the original left
                // edge.
                x = x - ( pen.Width / 2 );
                if ( right.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix.Invert();
                    pen.MultiplyTransform( skewMatrix );
                    skewMatrix.Dispose();
                }
                if ( bClipNeeded )
                {
                    r.Dispose();
                    path.Reset();
                }
                graphics.Restore( saveState );
            }
            if ( bottom.Draw && ( bottom.Width > 0 ) )
            {
                float fOtherLineOffset = 0;
                saveState = graphics.Save();

                if ( pen == null )
                {
                    pen = new Pen( GetSideColor( bottom ), Convert.ToSingle( bottom.Width ) );
                    pen.Alignment = PenAlignment.Center;
                }
                else
                {
                    pen.DashPattern = new float[] { 1 };
                    if ( pen.CompoundArray.Length != 0 )
                        pen.CompoundArray = _CompoundArray2;
                    pen.Color = GetSideColor( bottom );
                    pen.Width = Convert.ToSingle( bottom.Width );
                }

                if ( bottom.DashStyle.Equals( DashStyle.Custom ) && ( bottom.DashPattern.Length != 0 ) )
                {
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = bottom.DashPattern;
                    bClipNeeded = true;
                    fOtherLineOffset = _DashDotOffset;
                }
                else if ( !bottom.DashStyle.Equals( DashStyle.Custom ) )
                {
                    pen.DashStyle = bottom.DashStyle;
                    bClipNeeded = !bottom.DashStyle.Equals( DashStyle.Solid );
                }
                else
                {
                    pen.DashStyle = DashStyle.Solid;
                    bClipNeeded = false;
                }
                if ( bottom.CompoundArray.Length != 0 )
                {
                    pen.Alignment = PenAlignment.Inset;
                    pen.CompoundArray = bottom.CompoundArray;
                    bClipNeeded = true;
                }
                if ( bottom.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    bClipNeeded = true;
                    skewMatrix = new Matrix();
                    skewMatrix.Shear( -2, 0 );
                    pen.MultiplyTransform( skewMatrix );
                    if ( pen.Width < 3 )
                        pen.Width = 3;
                }
                if ( bClipNeeded )
                {

                    if ( path == null )
                        path = new GraphicsPath();
                    // The clip band covers the last bottom.Width units of the cell height across
                    // its full width, raised by the dash offset.
                    path.AddLine( x, y + height - bottom.Width - fOtherLineOffset, x + width, y + height - bottom.Width - fOtherLineOffset );
                    path.AddLine( x + width, y + height - bottom.Width - fOtherLineOffset, x + width, y + height );
                    path.AddLine( x + width, y + height, x, y + height );
                    path.AddLine( x, y + height, x, y + height - bottom.Width - fOtherLineOffset );
                    r = new Region( path );
                    graphics.IntersectClip( r );
                }
                y = y + pen.Width / 2;

                // As with the right edge, the earlier half-width shift puts the stroke center half
                // a pen width above the bottom edge. For y = 0, height 20 and width 2 the line
                // runs at y = 19 and covers 18 to 20.
                graphics.DrawLine( pen, x, y + height - pen.Width, x + width - ( bClipNeeded ? 0 : phase ), y + height - pen.Width );

                y = y - ( pen.Width / 2 );

                if ( bottom.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix.Invert();
                    pen.MultiplyTransform( skewMatrix );
                    skewMatrix.Dispose();
                }
                // The path is not reset here because no later side in this method adds to it; it
                // is disposed at the end.
                if ( bClipNeeded )
                {
                    r.Dispose();
                }
                graphics.Restore( saveState );
            }

            //
            // paint diagonal border lines
            //
            this.PaintDiagonalLines( graphics, ref pen, (int)x, (int)y, (int)width, (int)height, rightToLeft);

            // One disposal covers whichever step created the pen, since all steps share it.
            if ( pen != null )
                pen.Dispose();

            if ( path != null )
                path.Dispose();

        }

        // implements ISerializeSupport
        /// <summary>
        /// Serializes the border into the specified <see cref="T:System.Xml.XmlTextWriter" />.
        /// </summary>
        /// <param name="w">The <see cref="T:System.Xml.XmlTextWriter" /> to which the border will be serialized.</param>
        /// <returns>
        /// Whether or not the serialization was successful.
        /// </returns>
        public virtual bool Serialize( XmlTextWriter w )
        {
            // Writes a Sides element holding Bottom, Left, Right, Top and Diagonal in that order.
            // Each side writes Color, then either only Style for a predefined style, or
            // CompoundArray, DashStyle, DashPattern, Draw and Width for a UserDefined one.
            w.WriteStartElement( "Sides" );
            w.WriteStartElement( "Bottom" );
            Serializer.SerializeColor( _bottom.Color, "Color", w );
            if ( _bottom.Style != ComplexBorderSideStyle.UserDefined )
            {
                Serializer.SerializeEnum( _bottom.Style, "Style", w );
            }
            else
            {
                if ( _bottom.CompoundArray.Length != 0 )
                {
                    w.WriteStartElement( "CompoundArray" );
                    foreach ( float fV in _bottom.CompoundArray )
                    {
                        // Floats are written with the invariant culture, so decimal separators do
                        // not depend on the machine locale; the reader parses them with
                        // XmlConvert.
                        w.WriteElementString( "Item", fV.ToString( CultureInfo.InvariantCulture ) );
                    }
                    w.WriteEndElement();
                }
                Serializer.SerializeEnum( _bottom.DashStyle, "DashStyle", w );
                if ( _bottom.DashPattern.Length != 0 )
                {
                    w.WriteStartElement( "DashPattern" );
                    foreach ( float fV in _bottom.DashPattern )
                    {
                        w.WriteElementString( "Item", fV.ToString( CultureInfo.InvariantCulture ) );
                    }
                    w.WriteEndElement();
                }
                // bool.ToString yields "True" or "False". Deserialize lowercases the text before
                // XmlConvert.ToBoolean so it parses.
                w.WriteElementString( "Draw", _bottom.Draw.ToString() );
                // The inset is never written; Deserialize rebuilds it from the Draw and Width
                // values once Sides closes.
                w.WriteElementString( "Width", _bottom.Width.ToString( CultureInfo.InvariantCulture ) );
            }
            w.WriteEndElement();
            w.WriteStartElement( "Left" );
            Serializer.SerializeColor( _left.Color, "Color", w );
            if ( _left.Style != ComplexBorderSideStyle.UserDefined )
            {
                Serializer.SerializeEnum( _left.Style, "Style", w );
            }
            else
            {
                if ( _left.CompoundArray.Length != 0 )
                {
                    w.WriteStartElement( "CompoundArray" );
                    foreach ( float fV in _left.CompoundArray )
                    {
                        w.WriteElementString( "Item", fV.ToString( CultureInfo.InvariantCulture ) );
                    }
                    w.WriteEndElement();
                }
                Serializer.SerializeEnum( _left.DashStyle, "DashStyle", w );
                if ( _left.DashPattern.Length != 0 )
                {
                    w.WriteStartElement( "DashPattern" );
                    foreach ( float fV in _left.DashPattern )
                    {
                        w.WriteElementString( "Item", fV.ToString( CultureInfo.InvariantCulture ) );
                    }
                    w.WriteEndElement();
                }
                w.WriteElementString( "Draw", _left.Draw.ToString() );
                w.WriteElementString( "Width", _left.Width.ToString( CultureInfo.InvariantCulture ) );
            }
            w.WriteEndElement();
            w.WriteStartElement( "Right" );
            Serializer.SerializeColor( _right.Color, "Color", w );
            if ( _right.Style != ComplexBorderSideStyle.UserDefined )
            {
                Serializer.SerializeEnum( _right.Style, "Style", w );
            }
            else
            {
                if ( _right.CompoundArray.Length != 0 )
                {
                    w.WriteStartElement( "CompoundArray" );
                    foreach ( float fV in _right.CompoundArray )
                    {
                        w.WriteElementString( "Item", fV.ToString( CultureInfo.InvariantCulture ) );
                    }
                    w.WriteEndElement();
                }
                Serializer.SerializeEnum( _right.DashStyle, "DashStyle", w );
                if ( _right.DashPattern.Length != 0 )
                {
                    w.WriteStartElement( "DashPattern" );
                    foreach ( float fV in _right.DashPattern )
                    {
                        w.WriteElementString( "Item", fV.ToString( CultureInfo.InvariantCulture ) );
                    }
                    w.WriteEndElement();
                }
                w.WriteElementString( "Draw", _right.Draw.ToString() );
                w.WriteElementString( "Width", _right.Width.ToString( CultureInfo.InvariantCulture ) );
            }
            w.WriteEndElement();
            w.WriteStartElement( "Top" );
            Serializer.SerializeColor( _top.Color, "Color", w );
            if ( _top.Style != ComplexBorderSideStyle.UserDefined )
            {
                Serializer.SerializeEnum( _top.Style, "Style", w );
            }
            else
            {
                if ( _top.CompoundArray.Length != 0 )
                {
                    w.WriteStartElement( "CompoundArray" );
                    foreach ( float fV in _top.CompoundArray )
                    {
                        w.WriteElementString( "Item", fV.ToString( CultureInfo.InvariantCulture ) );
                    }
                    w.WriteEndElement();
                }
                Serializer.SerializeEnum( _top.DashStyle, "DashStyle", w );
                if ( _top.DashPattern.Length != 0 )
                {
                    w.WriteStartElement( "DashPattern" );
                    foreach ( float fV in _top.DashPattern )
                    {
                        w.WriteElementString( "Item", fV.ToString( CultureInfo.InvariantCulture ) );
                    }
                    w.WriteEndElement();
                }
                w.WriteElementString( "Draw", _top.Draw.ToString() );
                w.WriteElementString( "Width", _top.Width.ToString( CultureInfo.InvariantCulture ) );
            }
            w.WriteEndElement();
            w.WriteStartElement( "Diagonal" );
            // Direction flags become attributes with value "1", written only when true. A missing
            // attribute therefore leaves the reader's existing flag unchanged.
            if ( _bDiagonalUp )
                w.WriteAttributeString( "DiagonalUp", "1" );
            if ( _bDiagonalDown )
                w.WriteAttributeString( "DiagonalDown", "1" );           
            Serializer.SerializeColor( _diagonal.Color, "Color", w );
            if ( _diagonal.Style != ComplexBorderSideStyle.UserDefined )
            {
                Serializer.SerializeEnum( _diagonal.Style, "Style", w );
            }
            else
            {
                if ( _diagonal.CompoundArray.Length != 0 )
                {
                    w.WriteStartElement( "CompoundArray" );
                    foreach ( float fV in _diagonal.CompoundArray )
                    {
                        w.WriteElementString( "Item", fV.ToString( CultureInfo.InvariantCulture ) );
                    }
                    w.WriteEndElement();
                }
                Serializer.SerializeEnum( _diagonal.DashStyle, "DashStyle", w );
                if ( _diagonal.DashPattern.Length != 0 )
                {
                    w.WriteStartElement( "DashPattern" );
                    foreach ( float fV in _diagonal.DashPattern )
                    {
                        w.WriteElementString( "Item", fV.ToString( CultureInfo.InvariantCulture ) );
                    }
                    w.WriteEndElement();
                }
                w.WriteElementString( "Draw", _diagonal.Draw.ToString() );
                w.WriteElementString( "Width", _diagonal.Width.ToString( CultureInfo.InvariantCulture ) );
            }
            w.WriteEndElement();
            // Closes the Sides element. The reader rebuilds the inset and returns when it sees
            // that end tag.
            w.WriteEndElement();
            return true;
        }

        // implements ISerializeSupport

        /// <summary>
        /// Deserializes a border from the specified <see cref="T:System.Xml.XmlNodeReader" />.
        /// </summary>
        /// <param name="r">The <see cref="T:System.Xml.XmlNodeReader" /> from which the border will be deserialized.</param>
        /// <returns>
        /// Whether or not the serialization was successful.
        /// </returns>
        public virtual bool Deserialize( XmlNodeReader r )
        {
            // Flags track which element the reader is inside: the Sides container, the current
            // side, and the current property of that side. Text and end-tag handling below
            // dispatch on these flags.
            bool bBottom = false;
            bool bLeft = false;
            bool bRight = false;
            bool bTop = false;
            bool bDiagonal = false;
            bool bSides = false;
            bool bColor = false;
            bool bDashStyle = false;
            bool bDashPattern = false;
            bool bDraw = false;
            bool bCompoundArray = false;
            bool bWidth = false;
            bool bStyle = false;
            bool collect = false;
            // Collects the float values of Item elements for the current DashPattern or
            // CompoundArray until that element closes.
            ArrayList list = new ArrayList();
            // An empty element leaves every field as it was and reports success.
            if ( r.IsEmptyElement ) return true;
            bool bChanged = true;
            // Defaults for one side: WindowFrame color, width 1, solid dash, no pattern or
            // compound array, drawn, UserDefined style. Any property absent from the XML keeps its
            // default.
            Color colorTemp = SystemColors.WindowFrame;
            int iWidthTemp = 1;
            ComplexBorderSideStyle styleTemp = ComplexBorderSideStyle.UserDefined;
            DashStyle enumTemp = DashStyle.Solid;
            float[] patternTemp = null;
            float[] arrayTemp = null;
            bool bInitialize = true;
            while ( r.Read() )
            {
                // The defaults are restored at the start of the next read after a side closes, so
                // values from one side do not leak into the next.
                if ( bInitialize )
                {
                    bChanged = true;
                    colorTemp = SystemColors.WindowFrame;
                    iWidthTemp = 1;
                    enumTemp = DashStyle.Solid;
                    patternTemp = null;
                    arrayTemp = null;
                    bInitialize = false;
                    styleTemp = ComplexBorderSideStyle.UserDefined;
                }
                switch ( r.NodeType )
                {
                    case XmlNodeType.Element:
                        if ( r.Name.Equals( "Sides" ) )
                        {
                            bSides = true;
                        }
                        // Side names count only after Sides has been seen, so a stray Bottom or
                        // Top element elsewhere is not taken as a side.
                        if ( bSides && r.Name.Equals( "Bottom" ) )
                        {
                            bBottom = true;
                        }
                        else if ( bSides && r.Name.Equals( "Left" ) )
                        {
                            bLeft = true;
                        }
                        else if ( bSides && r.Name.Equals( "Right" ) )
                        {
                            bRight = true;
                        }
                        else if ( bSides && r.Name.Equals( "Top" ) )
                        {
                            bTop = true;
                        }
                        else if ( bSides && r.Name.Equals( "Diagonal" ) )
                        {
                            bDiagonal = true;
                            // Each flag is set only when its attribute is present, so an absent
                            // attribute keeps the flag's previous value rather than clearing it.
                            if ( r.MoveToAttribute( "DiagonalUp" ) )
                                this._bDiagonalUp = XmlConvert.ToBoolean( r.Value );

                            if ( r.MoveToAttribute( "DiagonalDown" ) )
                                this._bDiagonalDown = XmlConvert.ToBoolean( r.Value );
                        }
                        else if ( ( bDashPattern | bCompoundArray ) && r.Name.Equals( "Item" ) )
                        {
                            collect = true;
                        }
                        else if ( ( bBottom | bLeft | bRight | bTop | bDiagonal ) )
                        {
                            if ( r.Name.Equals( "Color" ) )
                            {
                                bColor = true;
                            }
                            else if ( r.Name.Equals( "DashStyle" ) )
                            {
                                bDashStyle = true;
                            }
                            else if ( r.Name.Equals( "DashPattern" ) )
                            {
                                bDashPattern = true;
                            }
                            else if ( r.Name.Equals( "Draw" ) )
                            {
                                bDraw = true;
                            }
                            else if ( r.Name.Equals( "CompoundArray" ) )
                            {
                                bCompoundArray = true;
                            }
                            else if ( r.Name.Equals( "Width" ) )
                            {
                                bWidth = true;
                            }
                            else if ( r.Name.Equals( "Style" ) )
                            {
                                bStyle = true;
                            }
                        }
                        break;
                    case XmlNodeType.Text:
                        // Text goes to the first open target in priority order: a pattern item,
                        // then color, dash style, draw, width and style.
                        if ( collect )
                        {
                            list.Add( XmlConvert.ToSingle( r.Value ) );
                        }
                        else if ( bColor )
                        {
                            colorTemp = Serializer.DeserializeColorValue( r.Value );
                        }
                        else if ( bDashStyle )
                        {
                            enumTemp = (DashStyle)Serializer.DeserializeEnumValue( r.Value, typeof( DashStyle ) );
                        }
                        else if ( bDraw )
                        {
                            // Lowercasing turns "True" into "true", the form XmlConvert.ToBoolean
                            // accepts.
                            bChanged = XmlConvert.ToBoolean( r.Value.ToLower( CultureInfo.InvariantCulture ) );
                        }
                        else if ( bWidth )
                        {
                            iWidthTemp = XmlConvert.ToInt32( r.Value );
                        }
                        else if ( bStyle )
                        {
                            // "NotSet" is accepted as UserDefined, so the side is rebuilt from its
                            // individual pen values.
                            if ( r.Value.Equals( "NotSet" ) )
                                styleTemp = ComplexBorderSideStyle.UserDefined;
                            else
                                styleTemp = (ComplexBorderSideStyle)Serializer.DeserializeEnumValue( r.Value, typeof( ComplexBorderSideStyle ) );
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Closing an Item ends collection for that value only; the enclosing
                        // pattern or array keeps gathering.
                        if ( collect && r.Name.Equals( "Item" ) )
                        {
                            collect = false;
                        }
                        else if ( ( bBottom | bLeft | bRight | bTop | bDiagonal ) )
                        {
                            if ( bColor && r.Name.Equals( "Color" ) )
                            {
                                bColor = false;
                            }
                            else if ( bDashStyle && r.Name.Equals( "DashStyle" ) )
                            {
                                bDashStyle = false;
                            }
                            else if ( bDashPattern && r.Name.Equals( "DashPattern" ) )
                            {
                                // An empty DashPattern leaves the pattern null, and the list is
                                // cleared only after its values are copied out.
                                if ( list.Count > 0 )
                                {
                                    patternTemp = new float[list.Count];
                                    list.CopyTo( patternTemp );
                                    list.Clear();
                                }
                                bDashPattern = false;
                            }
                            else if ( bCompoundArray && r.Name.Equals( "CompoundArray" ) )
                            {
                                if ( list.Count > 0 )
                                {
                                    arrayTemp = new float[list.Count];
                                    list.CopyTo( arrayTemp );
                                    list.Clear();
                                    // Compound array values are sorted ascending after reading;
                                    // they are written in stored order.
                                    Array.Sort<float>( arrayTemp );
                                }
                                bCompoundArray = false;
                            }
                            else if ( bDraw && r.Name.Equals( "Draw" ) )
                            {
                                bDraw = false;
                            }
                            else if ( bWidth && r.Name.Equals( "Width" ) )
                            {
                                bWidth = false;
                            }
                            else if ( bStyle && r.Name.Equals( "Style" ) )
                            {
                                bStyle = false;
                            }
                            else if ( bBottom && r.Name.Equals( "Bottom" ) )
                            {
                                // A predefined style builds the side from style and color only, so
                                // width, dash and draw text read for it are discarded.
                                if ( styleTemp != ComplexBorderSideStyle.UserDefined )
                                {
                                    _bottom = new ComplexBorderSide( styleTemp, colorTemp );
                                }
                                else
                                {
                                    _bottom = new ComplexBorderSide( bChanged, colorTemp, iWidthTemp, enumTemp, patternTemp, arrayTemp );
                                }
                                bBottom = false;
                                // Asks the next loop pass to reset the per-side defaults before
                                // reading the following side.
                                bInitialize = true;
                            }
                            else if ( bLeft && r.Name.Equals( "Left" ) )
                            {
                                if ( styleTemp != ComplexBorderSideStyle.UserDefined )
                                {
                                    _left = new ComplexBorderSide( styleTemp, colorTemp );
                                }
                                else
                                {
                                    _left = new ComplexBorderSide( bChanged, colorTemp, iWidthTemp, enumTemp, patternTemp, arrayTemp );
                                }
                                bLeft = false;
                                bInitialize = true;
                            }
                            else if ( bRight && r.Name.Equals( "Right" ) )
                            {
                                if ( styleTemp != ComplexBorderSideStyle.UserDefined )
                                {
                                    _right = new ComplexBorderSide( styleTemp, colorTemp );
                                }
                                else
                                {
                                    _right = new ComplexBorderSide( bChanged, colorTemp, iWidthTemp, enumTemp, patternTemp, arrayTemp );
                                }
                                bRight = false;
                                bInitialize = true;
                            }
                            else if ( bTop && r.Name.Equals( "Top" ) )
                            {
                                if ( styleTemp != ComplexBorderSideStyle.UserDefined )
                                {
                                    _top = new ComplexBorderSide( styleTemp, colorTemp );
                                }
                                else
                                {
                                    _top = new ComplexBorderSide( bChanged, colorTemp, iWidthTemp, enumTemp, patternTemp, arrayTemp );
                                }
                                bTop = false;
                                bInitialize = true;
                            }
                            else if ( bDiagonal && r.Name.Equals( "Diagonal" ) )
                            {
                                if ( styleTemp != ComplexBorderSideStyle.UserDefined )
                                {
                                    _diagonal = new ComplexBorderSide( styleTemp, colorTemp );
                                }
                                else
                                {
                                    _diagonal = new ComplexBorderSide( bChanged, colorTemp, iWidthTemp, enumTemp, patternTemp, arrayTemp );
                                }                                
                                bDiagonal = false;
                                bInitialize = true;
                            }
                        }
                        else if ( bSides && r.Name.Equals( "Sides" ) )
                        {
                            // Closing Sides recomputes the inset from the sides that are drawn,
                            // exactly as the four-side constructor does, and stops reading. A side
                            // missing from the XML keeps its earlier value.
                            _inset = new Inset( _left.Draw ? _left.Width : 0, _top.Draw ? _top.Width : 0, _right.Draw ? _right.Width : 0, _bottom.Draw ? _bottom.Width : 0 );
                            return true;
                        }
                        break;
                }
            }
            // Running out of input before Sides closes still reports success, but the inset is
            // left unchanged.
            return true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" /> is equal to the current <see cref="T:System.Object" />.
        /// </summary>
        /// <param name="o">The <see cref="T:System.Object" /> to compare to the current <see cref="T:System.Object" />.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object" /> is equal to the current <see cref="T:System.Object" />; otherwise, false.
        /// </returns>
        public override bool Equals( object o )
        {
            // Two borders are equal when all five sides match by their own Equals and both
            // direction flags match. The grayscale flag and the inset take no part.
            if ( o is ComplexBorder )
            {
                ComplexBorder b = (ComplexBorder)o;
                if ( b._bottom.Equals( _bottom ) && b._top.Equals( _top ) && b._right.Equals( _right ) && b._left.Equals( _left ) && b._diagonal.Equals(_diagonal)
                    && b._bDiagonalUp == _bDiagonalUp && b._bDiagonalDown == _bDiagonalDown)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode" /> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            // Combines the same members Equals compares, so equal borders hash equally. Equal
            // values cancel under XOR: Up and Down both true contributes the same as both false.
            return _bottom.GetHashCode() ^ _top.GetHashCode() ^ _right.GetHashCode() ^ _left.GetHashCode() ^ _diagonal.GetHashCode()
                 ^ _bDiagonalUp.GetHashCode() ^ _bDiagonalDown.GetHashCode();
        }

        /// <summary>
        /// Draws through an existing IBorderGraphics with the phase left at 0, so unclipped lines
        /// keep their full length.
        /// </summary>
        public void Paint( IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft )
        {
            PaintBorder( g, x, y, width, height, rightToLeft );
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public virtual object Clone()
        {
            // Looks at the caller's stack frame, skipping any frames whose method is named Clone,
            // to find the first caller outside the clone chain.
            StackFrame frame = new StackFrame( 1 );
            MethodInfo method = frame.GetMethod() as MethodInfo;
            int i = 1;
            while ( ( method != null ) && method.Name.Equals( "Clone" ) )
            {
                frame = new StackFrame( ++i );
                method = frame.GetMethod() as MethodInfo;
            }
            // When that caller is CopyValue on a type named MergePropertyDescriptor, the same
            // instance is returned instead of a copy.
            if ( ( method != null ) && ( method.Name.Equals( "CopyValue" ) && method.DeclaringType.Name.Equals( "MergePropertyDescriptor" ) ) )
            {
                return this;
            }
            // MemberwiseClone is shallow, so the copy shares the side objects and the
            // compound-array field with this instance.
            return MemberwiseClone();
        }

        /// <summary>
        /// Compares this instance to a specified object and returns an integer that indicates whether the value of this instance is less than, equal to, 
        ///             or greater than the value of the specified object.
        /// </summary>
        /// <param name="obj">An object to compare, or null.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and the value parameter.
        /// </returns>
        public int CompareTo( object obj )
        {
            int num;
            // BorderComparer.CompareBase settles the comparison first; when it reports a result,
            // that number is returned without comparing sides. Otherwise obj is used as a
            // ComplexBorder.
            if ( BorderComparer.CompareBase( this, obj, out num ) )
            {
                return num;
            }
            ComplexBorder border = obj as ComplexBorder;
            // Order of comparison: bottom, left, right, diagonal, the up flag, the down flag, and
            // top last. For the flags, false sorts before true.
            if ( ( num = BorderComparer.CompareSides( this.Bottom, border.Bottom ) ) != 0 )
            {
                return num;
            }
            if ( ( num = BorderComparer.CompareSides( this.Left, border.Left ) ) != 0 )
            {
                return num;
            }
            if ( ( num = BorderComparer.CompareSides( this.Right, border.Right ) ) != 0 )
            {
                return num;
            }
            if ( ( num = BorderComparer.CompareSides( this.Diagonal, border.Diagonal ) ) != 0 )
            {
                return num;
            }
            if ( ( num = this._bDiagonalUp.CompareTo( border._bDiagonalUp ) ) != 0 )
            {
                return num;
            }
            if ( ( num = this._bDiagonalDown.CompareTo( border._bDiagonalDown ) ) != 0 )
            {
                return num;
            }
            return BorderComparer.CompareSides( this.Top, border.Top );
        }


        // This method is about slant line for Rotate cell
        void IBorderRotationSupport.Paint( System.Drawing.Graphics graphics, Point p1, Point p2, Point p3, Point p4, bool rightToLeft, bool bCovered,
            bool bLeftBorder, bool bTopBorder, bool bRightBorder, bool bBottomBorder, int hCell, int vCell,int width,int height)
        {
            // Applies the same right-to-left swap of left and right definitions as PaintBorder.
            ComplexBorderSide left = rightToLeft ? this._right : this._left;
            ComplexBorderSide right = rightToLeft ? this._left : this._right;
            ComplexBorderSide top = this._top;
            ComplexBorderSide bottom = this._bottom;

            // Builds a clip polygon from the smallest and largest X of the four corners. For p1
            // (5,0), p2 (0,10), p3 (15,30) and p4 (20,20) the points are (0,0), (20,20), (20,30)
            // and (0,10).
            Point topLeft = new Point( Math.Min( Math.Min( p1.X, p4.X ), Math.Min( p2.X, p3.X ) ), p1.Y );
            Point bottomRight = new Point( Math.Max( Math.Max( p1.X, p4.X ), Math.Max( p2.X, p3.X ) ), p4.Y );
            Point pMaxX = new Point( bottomRight.X, p3.Y );
            Point pMinX = new Point( topLeft.X, p2.Y );

            //Region
            GraphicsPath gPath = new GraphicsPath();
            gPath.AddPolygon( new Point[] { topLeft, bottomRight, pMaxX, pMinX } );
            Region r = new Region( gPath );
            // The clip is intersected inside a saved state and restored after painting, so the
            // caller's clip is unchanged.
            GraphicsState gState = graphics.Save();
            graphics.IntersectClip( r );

            this.PaintRotatedBorder( new GraphicsBorderWrapper(graphics), left, right, top, bottom, p1, p2, p3, p4, rightToLeft, bCovered, bLeftBorder, bTopBorder, bRightBorder, bBottomBorder,
                hCell, vCell, width, height );

            // The region and path belong to this method and are released once the rotated painting
            // has finished.
            r.Dispose();
            gPath.Dispose();
            graphics.Restore( gState );
        }

        /// <summary>
        /// Unlike PaintBorder, no clip is set per edge and each edge is gated by a caller flag. The
        /// left definition draws p1 to p2 under bRightBorder; top draws p1 to p4 under bCovered;
        /// right draws p4 to p3 under bTopBorder; bottom draws p2 to p3 under bLeftBorder.
        /// </summary>
        private void PaintRotatedBorder( IBorderGraphics graphics, ComplexBorderSide left, ComplexBorderSide right, ComplexBorderSide top, ComplexBorderSide bottom, Point p1, Point p2,
            Point p3, Point p4, bool rightToLeft, bool bCovered, bool bLeftBorder, bool bTopBorder, bool bRightBorder, bool bBottomBorder,
            int hCell, int vCell,  int width, int height )
        {
            Pen pen = null;
            Matrix skewMatrix = null;

            if ( bRightBorder && left.Draw && ( left.Width > 0 ) )
            {
                pen = new Pen( GetSideColor( left ), Convert.ToSingle( left.Width ) );
                pen.Alignment = PenAlignment.Center;

                // Same dash choice as PaintBorder, without any clip decision.
                if ( left.DashStyle.Equals( DashStyle.Custom ) && ( left.DashPattern.Length != 0 ) )
                {
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = left.DashPattern;
                }
                else if ( !left.DashStyle.Equals( DashStyle.Custom ) )
                {
                    pen.DashStyle = left.DashStyle;
                }
                else
                {
                    pen.DashStyle = DashStyle.Solid;
                }
                if ( left.CompoundArray.Length != 0 )
                {
                    pen.Alignment = PenAlignment.Inset;
                    pen.CompoundArray = left.CompoundArray;
                }
                if ( left.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix = new Matrix();
                    skewMatrix.Shear( 0, -2 );
                    pen.MultiplyTransform( skewMatrix );
                    if ( pen.Width < 3 )
                        pen.Width = 3;
                }

                int xFirst = p1.X;
                int xLast = p2.X;
                int yFirst = p1.Y;
                int yLast = p2.Y;

                // The half-width shift applies only when the line runs left to right or straight
                // down. It is truncated to int, so a width of 3 shifts by 1.
                if ( xFirst <= xLast )
                {
                    xFirst += (int)(pen.Width / 2);
                    xLast += (int)(pen.Width / 2);
                }
                graphics.DrawLine( pen, xFirst, yFirst, xLast, yLast );

                if ( left.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix.Invert();
                    pen.MultiplyTransform( skewMatrix );
                    skewMatrix.Dispose();
                }
            }

            if ( bCovered && top.Draw && ( top.Width > 0 ) )
            {
                if ( pen == null )
                {
                    pen = new Pen( GetSideColor( top ), Convert.ToSingle( top.Width ) );
                    pen.Alignment = PenAlignment.Center;
                }
                else
                {
                    // Reuses the pen with the same reset as PaintBorder: pattern, a single
                    // compound band, color and width.
                    pen.DashPattern = new float[] { 1 };
                    if ( pen.CompoundArray.Length != 0 )
                        pen.CompoundArray = _CompoundArray2;
                    pen.Color = GetSideColor( top );
                    pen.Width = Convert.ToSingle( top.Width );
                }
                if ( top.DashStyle.Equals( DashStyle.Custom ) && ( top.DashPattern.Length != 0 ) )
                {
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = top.DashPattern;
                }
                else if ( !top.DashStyle.Equals( DashStyle.Custom ) )
                {
                    pen.DashStyle = top.DashStyle;
                }
                else
                {
                    pen.DashStyle = DashStyle.Solid;
                }
                if ( top.CompoundArray.Length != 0 )
                {
                    pen.Alignment = PenAlignment.Inset;
                    pen.CompoundArray = top.CompoundArray;
                }
                if ( top.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix = new Matrix();
                    skewMatrix.Shear( -2, 0 );
                    pen.MultiplyTransform( skewMatrix );
                    if ( pen.Width < 3 )
                        pen.Width = 3;
                }

                int xFirst = p1.X;
                int xLast = p4.X;
                int yFirst = p1.Y;
                int yLast = p4.Y;

                // Moves the p1–p4 edge down by half the pen width, truncated, so the stroke lies
                // on the inner side of that edge.
                yFirst += (int)(pen.Width / 2);
                yLast += (int)(pen.Width / 2);

                graphics.DrawLine( pen, xFirst, yFirst, xLast, yLast );

                if ( top.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix.Invert();
                    pen.MultiplyTransform( skewMatrix );
                    skewMatrix.Dispose();
                }
            }
            if ( bTopBorder && right.Draw && right.Width > 0 )
            {
                if ( pen == null )
                {
                    pen = new Pen( GetSideColor( right ), Convert.ToSingle( right.Width ) );
                    pen.Alignment = PenAlignment.Center;
                }
                else
                {
                    pen.DashPattern = new float[] { 1 };
                    if ( pen.CompoundArray.Length != 0 )
                        pen.CompoundArray = _CompoundArray2;
                    pen.Color = GetSideColor( right );
                    pen.Width = Convert.ToSingle( right.Width );
                }
                if ( right.DashStyle.Equals( DashStyle.Custom ) && ( right.DashPattern.Length != 0 ) )
                {
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = right.DashPattern;
                }
                else if ( !right.DashStyle.Equals( DashStyle.Custom ) )
                {
                    pen.DashStyle = right.DashStyle;
                }
                else
                {
                    pen.DashStyle = DashStyle.Solid;
                }
                if ( right.CompoundArray.Length != 0 )
                {
                    pen.Alignment = PenAlignment.Inset;
                    pen.CompoundArray = right.CompoundArray;
                }
                if ( right.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix = new Matrix();
                    skewMatrix.Shear( 0, -2 );
                    pen.MultiplyTransform( skewMatrix );
                    if ( pen.Width < 3 )
                        pen.Width = 3;
                }

                int xFirst = p4.X;
                int xLast = p3.X;
                int yFirst = p4.Y;
                int yLast = p3.Y;
                if ( xFirst <= xLast )
                {
                    xFirst += (int)(pen.Width / 2);
                    xLast += (int)(pen.Width / 2);
                }
                // After the optional half-width shift the line is drawn a full pen width to the
                // left, placing the p4–p3 stroke inside the shape.
                graphics.DrawLine( pen, xFirst - pen.Width, yFirst, xLast - pen.Width, yLast );

                if ( right.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix.Invert();
                    pen.MultiplyTransform( skewMatrix );
                    skewMatrix.Dispose();
                }
            }
            if ( bLeftBorder && bottom.Draw && ( bottom.Width > 0 ) )
            {
                if ( pen == null )
                {
                    pen = new Pen( GetSideColor( bottom ), Convert.ToSingle( bottom.Width ) );
                    pen.Alignment = PenAlignment.Center;
                }
                else
                {
                    pen.DashPattern = new float[] { 1 };
                    if ( pen.CompoundArray.Length != 0 )
                        pen.CompoundArray = _CompoundArray2;
                    pen.Color = GetSideColor( bottom );
                    pen.Width = Convert.ToSingle( bottom.Width );
                }
                if ( bottom.DashStyle.Equals( DashStyle.Custom ) && ( bottom.DashPattern.Length != 0 ) )
                {
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = bottom.DashPattern;
                }
                else if ( !bottom.DashStyle.Equals( DashStyle.Custom ) )
                {
                    pen.DashStyle = bottom.DashStyle;
                }
                else
                {
                    pen.DashStyle = DashStyle.Solid;
                }
                if ( bottom.CompoundArray.Length != 0 )
                {
                    pen.Alignment = PenAlignment.Inset;
                    pen.CompoundArray = bottom.CompoundArray;
                }
                if ( bottom.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix = new Matrix();
                    skewMatrix.Shear( -2, 0 );
                    pen.MultiplyTransform( skewMatrix );
                    if ( pen.Width < 3 )
                        pen.Width = 3;
                }

                int xFirst = p2.X;
                int xLast = p3.X;
                int yFirst = p2.Y;
                int yLast = p3.Y;

                // Adding half a width and then subtracting the full width moves the p2–p3 edge up.
                // For width 2 the net move is −1.
                yFirst += (int)(pen.Width / 2);
                yLast += (int)(pen.Width / 2);

                graphics.DrawLine( pen, xFirst, yFirst - pen.Width, xLast, yLast - pen.Width );

                if ( bottom.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    skewMatrix.Invert();
                    pen.MultiplyTransform( skewMatrix );
                    skewMatrix.Dispose();
                }
            }


            //
            // Draw diagonal border lines
            //
            if ( bBottomBorder )
            {
                // Diagonals are painted in the unrotated rectangle given by hCell, vCell, width
                // and height, and only when bBottomBorder is set.
                this.PaintDiagonalLines( graphics, ref pen, hCell, vCell, width, height, rightToLeft );
            }

            if ( pen != null )
                pen.Dispose();
        }

        /// <summary>
        /// Paints nothing unless the diagonal side is drawn, has positive width, and at least one
        /// direction flag is set. A pen created here is handed back through the ref parameter for
        /// the caller to dispose.
        /// </summary>
        private void PaintDiagonalLines( IBorderGraphics graphics, ref Pen pen, int x, int y, int width, int height, bool rightToLeft )
        {
            if ( _diagonal.Draw && _diagonal.Width > 0 && (this._bDiagonalUp || this._bDiagonalDown))
            {
                object saveState = graphics.Save();

                if ( pen == null )
                {
                    pen = new Pen( GetSideColor( _diagonal ), Convert.ToSingle( _diagonal.Width ) );
                    pen.Alignment = PenAlignment.Center;
                }
                else
                {
                    // Resets a reused pen the same way the side branches do before applying the
                    // diagonal's own settings.
                    pen.DashPattern = new float[] { 1 };
                    if ( pen.CompoundArray.Length != 0 )
                        pen.CompoundArray = _CompoundArray2;
                    pen.Color = GetSideColor( _diagonal );
                    pen.Width = Convert.ToSingle( _diagonal.Width );
                }
                if ( _diagonal.DashStyle.Equals( DashStyle.Custom ) && ( _diagonal.DashPattern.Length != 0 ) )
                {
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = _diagonal.DashPattern;
                }
                else if ( !_diagonal.DashStyle.Equals( DashStyle.Custom ) )
                {
                    pen.DashStyle = _diagonal.DashStyle;
                }
                else
                {
                    pen.DashStyle = DashStyle.Solid;
                }
                if ( _diagonal.CompoundArray.Length != 0 )
                {
                    pen.Alignment = PenAlignment.Inset;
                    pen.CompoundArray = _diagonal.CompoundArray;
                }

                // create the clip region so we do not draw outside the lines.
                GraphicsPath path = new GraphicsPath();
                // The clip rectangle is exactly the cell, so thick or sheared diagonal strokes
                // cannot spill into neighbouring cells.
                path.AddLine( x, y, x + width, y );
                path.AddLine( x + width, y, x + width, y + height );
                path.AddLine( x + width, y + height, x, y + height );
                path.AddLine( x, y + height, x, y );
                Region r = new Region( path );
                graphics.IntersectClip( r );

                #region Diagonal style 5 Dash
                // Slanted dash-dot diagonals get a minimum width of 3 and a sheared pen, like the
                // slanted side styles.
                if ( _diagonal.Style == ComplexBorderSideStyle.SlantedDashDot )
                {
                    if ( pen.Width < 3 )
                        pen.Width = 3;

                    Matrix matrix = new Matrix();
                    
                    // Vertical
                    if ( !rightToLeft && _bDiagonalUp || rightToLeft && _bDiagonalDown )
                    {                        
                       matrix.Shear( 0, -1);
                       pen.MultiplyTransform( matrix );
                       // The start point is raised by half the pen width, rounded up, so for width
                       // 3 it starts 2 units above the bottom.
                       graphics.DrawLine( pen, x, y + height - (int)Math.Ceiling( pen.Width / 2 ), x + width, y );
                       matrix.Invert();
                       pen.MultiplyTransform( matrix );
                    }

                    // Horizontal
                    if( !rightToLeft && _bDiagonalDown || rightToLeft && _bDiagonalUp )                    
                    {
                        // Reset clears the previous shear and its inverse before the horizontal
                        // shear is applied.
                        matrix.Reset();
                        matrix.Shear( 1, 0 );
                        pen.MultiplyTransform( matrix );
                        graphics.DrawLine( pen, x, y, x + width, y + height - (int)Math.Ceiling( pen.Width / 2 ) );
                        matrix.Invert();
                        pen.MultiplyTransform( matrix );
                    }
                    matrix.Dispose();
                }
                else
                {
                    // Pulls the line ends in by half the pen width. For width 2 and a 100 × 20
                    // cell at the origin, the up line runs from (0,19) to (99,0).
                    float offset = pen.Width / 2;

                    if ( !rightToLeft && _bDiagonalUp || rightToLeft && _bDiagonalDown )
                    {
                        graphics.DrawLine( pen, x, y + height - offset, x + width - offset, y );
                    }
                    if ( !rightToLeft && _bDiagonalDown || rightToLeft && _bDiagonalUp )
                    {
                        graphics.DrawLine( pen, x, y, x + width - offset, y + height - offset );
                    }            
                }
                #endregion

                // The clip is restored before the region and path are disposed, and the pen stays
                // alive for the caller.
                graphics.Restore( saveState );
                r.Dispose();
                path.Dispose();
            }
        }

        /// <summary>
        /// Stores the new grayscale flag and returns the old one, so a caller can paint in
        /// grayscale and then restore the previous setting. The argument must be a boxed bool, or
        /// the cast throws.
        /// </summary>
        [Browsable( false )]
        object IBorderGrayscaleSupport.GrayscaleSetting(object grayScaleValue)
        {
            bool bPrevState = _bGrayscale;
            _bGrayscale = (bool)grayScaleValue;
            return bPrevState;
        }

        void IEnhancedBorder.GetBorderLine(GrapeCity.Spreadsheet.BordersIndex index, out Color color, out int width, out ComplexBorderSideStyle style)
        {
            // Sentinel values for no line: an empty color, width −1 and a style of −1. They are
            // returned for an unlisted index and for a diagonal whose direction flag is off.
            color = Color.Empty;
            width = -1;
            style = (ComplexBorderSideStyle)(-1);

            ComplexBorderSide border = null;
            switch(index)
            {
                case BordersIndex.EdgeBottom:
                    border = this.Bottom;
                    break;
                case BordersIndex.EdgeRight:
                    border = this.Right;
                    break;
                case BordersIndex.EdgeTop:
                    border = this.Top;
                    break;
                case BordersIndex.EdgeLeft:
                    border = this.Left;
                    break;
                // A diagonal index reports the shared diagonal side only when its own direction
                // flag is set.
                case BordersIndex.DiagonalDown:
                    if (this.DiagonalDown)
                        border = this.Diagonal;
                    break;
                case BordersIndex.DiagonalUp:
                    if (this.DiagonalUp)
                        border = this.Diagonal;
                    break;
            }

            if(border!=null)
            {
                color = border.Color;
                width = border.Width;
                style = border.Style;
                
                // A UserDefined side is mapped to the closest named style from its dash style and
                // width. Dash, dash-dot-dot and solid split on width, and Dot always becomes
                // Dotted.
                if(style == ComplexBorderSideStyle.UserDefined)
                {
                    switch(border.DashStyle)
                    {
                        // Widths below 2 map to Dashed and all others to MediumDashed; for
                        // example, width 2 becomes MediumDashed.
                        case DashStyle.Dash:
                            if(width<2)
                                style = ComplexBorderSideStyle.Dashed;
                            else
                                style = ComplexBorderSideStyle.MediumDashed;
                            break;
                        case DashStyle.Dot:
                            style = ComplexBorderSideStyle.Dotted;
                            break;
                        // Width 1 maps to DashDot, 2 to MediumDashDot and 3 or more to
                        // SlantedDashDot. Width 0 or less keeps UserDefined.
                        case DashStyle.DashDot:
                            if(width>2)
                                style = ComplexBorderSideStyle.SlantedDashDot;
                            else if(width==2)
                                style = ComplexBorderSideStyle.MediumDashDot;
                            else if(width==1)
                                style = ComplexBorderSideStyle.DashDot;
                            break;
                        case DashStyle.DashDotDot:
                            if(width>=2)
                                style = ComplexBorderSideStyle.MediumDashDotDot;
                            else
                                style = ComplexBorderSideStyle.DashDotDot;
                            break;                            
                        // Width 1 maps to ThinLine, 2 to MediumLine and 3 or more to ThickLine.
                        // Width 0 or less, like any dash style not listed, keeps UserDefined.
                        case DashStyle.Solid:
                            if (width == 1)
                                style = ComplexBorderSideStyle.ThinLine;
                            else if (width == 2)
                                style = ComplexBorderSideStyle.MediumLine;
                            else if (width >= 3)
                                style = ComplexBorderSideStyle.ThickLine;
                            break;
                    }
                }
            }


        }

        }
}
