/*
 * Gives a five-pointed star shape: SetInitialShape builds a closed path of ten points, alternating
 * outer tips and inner corners, inside a 96 by 96 box at the origin and stores it as theShape.
 * Serialization, copying and cloning are left to the base class.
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
    /// The FivePointStarShape class
    /// </summary>
    [Serializable]
    public class FivePointStarShape : PSShape, ISerializable
    {
        #region Constructor 

        public FivePointStarShape()
            : base()
        {

        }

        public FivePointStarShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
          
        }

        #endregion


        #region Methods

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);           
        }

        public FivePointStarShape(FivePointStarShape shape)
            : base(shape)
        {

        }

        public override object Clone()//cloned object copy too
        {
            return new FivePointStarShape(this);
        }
        #endregion

        protected override void SetInitialShape()
        {
            // Starts at the top tip (48,0) and alternates tip and inner corner. The tips (48,0),
            // (96,34), (78,96), (18,96) and (0,34) touch the box edges, so the path bounds match
            // the 96 by 96 bounds set below.
            Point[] pointList = new Point[] {
                                new Point(48, 0),
                                new Point(58, 34),
                                new Point(96, 34),    
                                new Point(66, 58),        
                                new Point(78, 96),             
                                new Point(48, 72),
                                new Point(18, 96),
                                new Point(28, 58),
                                new Point(0, 34),
                                new Point(38, 34) };
            
                        
            SetBounds(0, 0, 96, 96);

            GraphicsPath path = new GraphicsPath();

            //for outside of shape
            path.AddLines(pointList);
            // CloseFigure adds the last edge, from (38,34) back to (48,0).
            path.CloseFigure();
            theShape = path;
        }
    }
}
