using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Ellipse shape
    /// </summary>
    [Serializable]
    public class EllipseShape : PSShape, ISerializable
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public EllipseShape()
            : base()
        {
        }

        /// <summary>
        /// Deserializing constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EllipseShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// GetObjectData
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No fields of its own; the base class saves all state.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="shape"></param>
        public EllipseShape(EllipseShape shape)
            : base(shape) 
        {
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new EllipseShape(this);
        }
        #endregion

        /// <summary>
        /// SetInitialShape
        /// </summary>
        protected override void SetInitialShape()
        {
            // Bounds are set first, because the ellipse is built from Rectangle, here 75 by 75 at
            // the origin.
            SetBounds(0, 0, 75, 75);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(Rectangle);
            // The path fills the whole bounds and is owned by the shape from here on.
            theShape = path;
        }
    }
}
