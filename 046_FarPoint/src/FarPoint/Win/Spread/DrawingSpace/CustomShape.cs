/*
 * Gives a shape whose outline is whatever is assigned to Shape: a non-empty GraphicsPath, a
 * Picture, a Bitmap or a Region. Serialization, copy construction and cloning all pass straight to
 * the base class. Setting Shape disposes the object stored before, stores a clone of the new value
 * and rebuilds the cached region with SizeRegion at the current Rectangle size. Unless the shape
 * is deserializing, it then moves that region to Location and raises change events. A stored path
 * is first shifted out of negative coordinates. SetInitialShape only sets 75 by 75 bounds at the
 * origin and assigns no outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Drawing.Imaging;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The CustomShape class
    /// </summary>
    [Serializable]
    public class CustomShape : PSShape, ISerializable
    {

        #region Constructor 

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomShape()
            : base()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CustomShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            
        }

        #endregion

        #region Methods

        /// <summary>
        /// GetObjectData
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds nothing of its own, so only the base class's state is written.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="shape"></param>
        public CustomShape(CustomShape shape)
            : base(shape)
        {

        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()//cloned object copy too
        {
            // Goes through the copy constructor, which does nothing beyond base(shape), so the
            // clone holds what the base copy constructor copies.
            return new CustomShape(this);
        }


        /// <summary>
        /// Set Initial shape
        /// </summary>
        protected override void SetInitialShape()
        {
            // Only the bounds are set here; theShape keeps whatever it held until Shape is
            // assigned.
            SetBounds(0, 0, 75, 75);
        }

        /// <summary>
        /// Property shape
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object Shape
        {
            get
            {
                return base.Shape;
            }
            set
            {
                // Any other value, such as null, an empty path or an unsupported type, is ignored:
                // nothing changes and no events are raised.
                if (value is GraphicsPath && ((GraphicsPath)value).PointCount > 0 || 
                    value is Picture || value is Region || value is Bitmap)//prevent zero size
                {
                    // Only images size an empty shape from their own pixel size; a path or region
                    // keeps the zero rectangle. Example: a 40 by 30 Bitmap set on a 0 by 0 shape
                    // at (10,5) gives bounds (10,5,40,30).
                    if (Rectangle.Width <= 0 || Rectangle.Height <= 0)
                    {
                        if (value is Picture)
                        {
                            SetBounds(Location.X, Location.Y, ((Picture)value).Image.Width, ((Picture)value).Image.Height);
                        }
                        else if (value is Bitmap)
                        {
                            SetBounds(Location.X, Location.Y, ((Bitmap)value).Width, ((Bitmap)value).Height);
                        }
                    }

                    // Disposes the object this shape stored earlier; the new value is stored below
                    // as a clone rather than the caller's instance.
                    if (this.theShape != null)//dispose [old] shape 
                    {
                        if (this.theShape is GraphicsPath)
                        {
                            ((GraphicsPath)this.theShape).Dispose();
                        }
                        else if (this.theShape is Region)
                        {
                            ((Region)this.theShape).Dispose();
                        }
                        else if (theShape is Image)
                        {
                            ((Image)theShape).Dispose();
                        }
                    }

                    if (value is GraphicsPath)
                    {
                        this.theShape = ((GraphicsPath)value).Clone();
                        // Only the stored clone is shifted, so the caller's path keeps its own
                        // coordinates.
                        DeserializeSetCoordinate(theShape);//negative 
                    }
                    else if (value is Picture)
                    {
                        theShape = ((Picture)value).Clone();
                    }
                    else if (value is Bitmap)
                    {
                        theShape = ((Bitmap)value).Clone();
                    }
                    else if (value is Region)
                    {
                        this.theShape = ((Region)value).Clone();
                    }
                    

                    // The cached region is dropped so that SizeRegion builds a new one from the
                    // new shape at the current width and height.
                    if (this.region != null)
                    {
                        this.region.Dispose();
                    }
                    this.region = null;

                    SizeRegion(-1, -1, this.Rectangle.Width, this.Rectangle.Height);

                    // While deserializing, the region is left where SizeRegion built it; otherwise
                    // it is moved to the shape's Location.
                    if (!this.deserializing)
                    {
                        this.region.Translate(this.Location.X, this.Location.Y);
                    }

                    //redraw
                    OnChanged(this, EventArgs.Empty);
                    // Events are raised only after theShape and region have both been replaced.
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Shape"));
                }
            }
        }

        #endregion

        /// <summary>
        /// A path given to the shape is kept in the shape's own coordinates: a path that reaches
        /// into negative coordinates is moved so that its bounds start at 0,0.
        /// </summary>
        private static void DeserializeSetCoordinate(object shape)
        {
            // Any shape that is not a path passes through unchanged.
            GraphicsPath path = shape as GraphicsPath;
            if (path == null)
            {
                return;
            }
            RectangleF bounds = path.GetBounds();
            // Only the negative axes are corrected. Example: bounds starting at (-10,5) are
            // translated by (10,0), so X starts at 0 and Y stays 5. A path already in positive
            // coordinates is not moved, even if it starts away from 0,0.
            if (bounds.X < 0 || bounds.Y < 0)
            {
                using (Matrix matrix = new Matrix())
                {
                    matrix.Translate(Math.Max(0f, -bounds.X), Math.Max(0f, -bounds.Y));
                    path.Transform(matrix);
                }
            }
        }

    }
}
