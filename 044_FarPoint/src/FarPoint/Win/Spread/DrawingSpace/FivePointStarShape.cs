/*
 * Defines a five-point star whose geometry is a fixed ten-vertex outline built in SetInitialShape;
 * construction, copying, cloning and binary serialization add no state and defer to PSShape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Five Point Star shape.
    /// </summary>
    [Serializable]
    public class FivePointStarShape : PSShape, ISerializable
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public FivePointStarShape()
            : base()
        {
        }

        /// <summary>
        /// Deserializing constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public FivePointStarShape(SerializationInfo info, StreamingContext context)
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
            // The star has no fields beyond PSShape, so only base state is written.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="shape"></param>
        public FivePointStarShape(FivePointStarShape shape)
            : base(shape)
        {
        }

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new FivePointStarShape(this);
        }
        #endregion

        /// <summary>
        /// SetInitialShape.
        /// </summary>
        protected override void SetInitialShape()
        {
            // 5 Point star
            Point[] pnts = new Point[]{new Point(48,0),
                    new Point(58,34),
                    new Point(96,34),
                    new Point(66,58),
                    new Point(78,96),
                    new Point(48,72),
                    new Point(18,96),
                    new Point(28,58),
                    new Point(0,34),
                    new Point(38,34)};
            // The vertices alternate outer tips and inner corners from the top tip (48,0), and the
            // tips reach x 0 and 96 and y 0 and 96, so this 96 by 96 box encloses the outline
            // exactly.
            SetBounds(0, 0, 96, 96);
            GraphicsPath path = new GraphicsPath();
            path.AddLines(pnts);
            // Closing the figure adds the last edge from the inner corner (38,34) back to the top
            // tip, which AddLines alone leaves open.
            path.CloseFigure();
            theShape = path;
        }
    }
}
