/*
 * Gives a rectangle shape: SetInitialShape sets 75 by 75 bounds at the origin and stores a
 * rectangle path covering them as theShape. Serialization, copying and cloning are left to the
 * base class.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Drawing.Imaging;


namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// The RectangleShape class
    /// </summary>
    [Serializable]
    public class RectangleShape : PSShape, ISerializable
    {

        #region Constructor 

        public RectangleShape()
            : base()
        {

        }

        public RectangleShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        #endregion


        #region Methods

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        public RectangleShape(RectangleShape shape)
            : base(shape)
        {

        }

        public override object Clone()//cloned object copy too
        {
            return new RectangleShape(this);
        }

        #endregion

        protected override void SetInitialShape()
        {
            // Bounds come first because AddRectangle reads Rectangle.
            SetBounds(0, 0, 75, 75);

            GraphicsPath path = new GraphicsPath();

            //for outside of shape
            path.AddRectangle(Rectangle);
            // Assigned to the field directly, so the Shape setter's region rebuild and events do
            // not run here.
            theShape = path;
        }
    }
}
