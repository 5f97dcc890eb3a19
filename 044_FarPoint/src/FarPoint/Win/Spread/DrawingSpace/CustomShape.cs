/*
 * Defines a shape whose geometry comes from outside the class, as a non-empty GraphicsPath, a
 * Picture, a Region or a Bitmap, and is not built by the class itself. The Shape setter does the
 * work. It may size the bounds from an image, disposes the previous geometry, stores a clone of
 * the new value, rebuilds the hit region and raises change notifications. Construction, copying
 * and binary serialization add no state and pass straight to PSShape.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Custom shape based on a graphics path, a region, a picture or a bitmap.
    /// </summary>
    [Serializable]
    public class CustomShape : PSShape , ISerializable
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public CustomShape()
            : base()
        {
        }

        /// <summary>
        /// Deserializing constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CustomShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// GetObjectData.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No fields of its own, so only base state is written, matching the deserializing
            // constructor.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Copy constructor.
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
        public override object Clone()
        {
            // Goes through the copy constructor, so a clone carries exactly what PSShape copies.
            return new CustomShape(this);
        }
        #endregion

        /// <summary>
        /// SetInitialShape
        /// </summary>
        protected override void SetInitialShape()
        {
            // Only a default 75 by 75 box is set here and no geometry is assigned, so the shape
            // stays empty until Shape is set.
            SetBounds(0, 0, 75, 75);
        }

        #region Props
        /// <summary>
        /// Gets or sets shape value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object Shape
        {
            get
            {
                return base.Shape;
            }
            set
            {
                // Any other value, including null or a path with no points, is ignored: nothing
                // changes and no events fire.
                if ((value is GraphicsPath && ((GraphicsPath)value).PointCount > 0) ||
                    value is Picture || value is Region || value is Bitmap)
                {
                    // Bounds come from the image only while the rectangle has no area, and a path
                    // or region never resizes the shape; a 120 by 40 Bitmap on an empty shape at
                    // (10,10) gives bounds (10,10,120,40).
                    if (this.Rectangle.Width <= 0 || this.Rectangle.Height <= 0)
                    {
                        if (value is Picture)
                        {
                            this.SetBounds(this.Location.X, this.Location.Y, ((Picture)value).Image.Width, ((Picture)value).Image.Height);
                        }
                        else if (value is Bitmap)
                        {
                            this.SetBounds(this.Location.X, this.Location.Y, ((Bitmap)value).Width, ((Bitmap)value).Height);
                        }
                    }
                    // The shape owns its current geometry, so it is disposed before being
                    // replaced.
                    if (theShape != null)
                    {
                        // dispose
                        if (theShape is GraphicsPath)
                        {
                            ((GraphicsPath)theShape).Dispose();
                        }
                        else if (theShape is Region)
                        {
                            ((Region)theShape).Dispose();
                        }
                        else if (theShape is Image)
                        {
                            ((Image)theShape).Dispose();
                        }
                    }
                    // A clone is stored, so the caller keeps ownership of the value passed in and
                    // may dispose it afterwards.
                    if (value is GraphicsPath)
                    {
                        theShape = ((GraphicsPath)value).Clone();
                        EnsureAtLeast2D(theShape);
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
                        theShape = ((Region)value).Clone();
                    }
                    // redo region
                    if (region != null)
                    {
                        region.Dispose();
                    }
                    // The hit region is rebuilt from the new geometry at the current size, then
                    // moved to the shape's location; during deserialization that move is skipped.
                    region = null;
                    SizeRegion(-1, -1, Rectangle.Width, Rectangle.Height);
                    if (!deserializing)
                    {
                        region.Translate(Location.X, Location.Y);
                    }
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Shape"));
                }
            }
        }
        #endregion

    }

}
