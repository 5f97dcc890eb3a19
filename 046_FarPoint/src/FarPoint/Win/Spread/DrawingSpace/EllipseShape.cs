/*
 * Gives an ellipse shape: SetInitialShape sets 75 by 75 bounds at the origin and stores an ellipse
 * path inscribed in that box as theShape. Serialization, copying and cloning are left to the base
 * class.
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
    /// The EllipseShape class
    /// </summary>
    [Serializable]
    public class EllipseShape : PSShape, ISerializable
    {
        
        #region Constructor 

        public EllipseShape()
            : base()
        {

        }

        public EllipseShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            

        }

        #endregion


        #region Methods

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public EllipseShape(EllipseShape shape)
            : base(shape)
        {

        }

        public override object Clone()//cloned object copy too
        {
            return new EllipseShape(this); 
        }
        #endregion

        protected override void SetInitialShape()
        {
            // Bounds must be set first because AddEllipse reads Rectangle as the ellipse's box.
            SetBounds(0, 0, 75, 75);

            GraphicsPath path = new GraphicsPath();
           
            //for outside of shape
            path.AddEllipse(Rectangle);
            // The path is assigned to the field directly, so the Shape setter's region rebuild and
            // events do not run here.
            theShape = path;
        }
    }
}
