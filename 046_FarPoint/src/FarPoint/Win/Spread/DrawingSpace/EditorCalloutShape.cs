using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// A rectangular callout for notes written on the sheet: a box with a pointer from its lower
    /// left edge towards the cell it refers to; it shows its text.
    /// </summary>
    [Serializable]
    public class EditorCalloutShape : PSShape, ISerializable
    {
        public EditorCalloutShape() : base()
        {
            this.CanRenderText = true;
        }

        public EditorCalloutShape(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public EditorCalloutShape(EditorCalloutShape shape) : base(shape)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public override object Clone()
        {
            return new EditorCalloutShape(this);
        }

        /// <summary>A box over the top four fifths and a pointer below its left quarter.</summary>
        protected override void SetInitialShape()
        {
            SetBounds(0, 0, 100, 100);
            Point[] points = new Point[]
            {
                new Point(0, 0), new Point(100, 0), new Point(100, 80), new Point(40, 80),
                new Point(10, 100), new Point(20, 80), new Point(0, 80)
            };
            GraphicsPath p = new GraphicsPath();
            p.AddLines(points);
            p.CloseFigure();
            theShape = p;
        }
    }
}
