using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Rectangle shape.
    /// </summary>
    [Serializable]
    public class RectangleShape : PSShape, ISerializable
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public RectangleShape()
            : base()
        {
        }

        /// <summary>
        /// Deserializing constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public RectangleShape(SerializationInfo info, StreamingContext context)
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
            // No fields of its own; the base class saves all state.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="shape"></param>
        public RectangleShape(RectangleShape shape)
            : base(shape)
        {
        }

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new RectangleShape(this);
        }
        #endregion

        /// <summary>
        /// SetInitialShape.
        /// </summary>
        protected override void SetInitialShape()
        {
            // Bounds are set first, because the path is built from Rectangle, here 75 by 75 at the
            // origin.
            SetBounds(0, 0, 75, 75);
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(Rectangle);
            // The path covers the whole bounds and is owned by the shape from here on.
            theShape = path;
        }
    
    }
}
