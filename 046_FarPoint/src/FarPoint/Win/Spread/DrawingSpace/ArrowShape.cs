using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// A block arrow pointing right (turned for the other directions); the base of the curved and
    /// bent arrows.
    /// </summary>
    [Serializable]
    public class ArrowShape : PSShape, ISerializable
    {
        public ArrowShape() : base()
        {
        }

        public ArrowShape(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ArrowShape(ArrowShape shape) : base(shape)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public override object Clone()
        {
            return new ArrowShape(this);
        }

        /// <summary>
        /// A shaft of half the height from the left edge to two thirds of the width, then a head
        /// of the full height to the point at the right edge.
        /// </summary>
        protected override void SetInitialShape()
        {
            SetBounds(0, 0, 120, 40);
            Point[] points = new Point[]
            {
                new Point(0, 10),
                new Point(80, 10),
                new Point(80, 0),
                new Point(120, 20),
                new Point(80, 40),
                new Point(80, 30),
                new Point(0, 30)
            };
            GraphicsPath p = new GraphicsPath();
            p.AddLines(points);
            p.CloseFigure();
            theShape = p;
        }
    }
}
