using System;
using System.ComponentModel;
namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Represents the coordinate information of Bitmap width and height. 
    /// </summary>
    /// <remarks>
    /// This class is a base class for all bevel object.
    /// </remarks>
    [Serializable]
    [Editor("FarPoint.Win.Chart.Design.BevelEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [TypeConverter(typeof(FarPoint.Win.Chart.Design.BevelConverter))]
    public abstract class Bevel
    {
        #region Property

        /// <summary>
        /// Gets a value indicating the width of the bevel.
        /// </summary>
        public abstract float Width
        {
            get;
        }
        /// <summary>
        /// Gets a value indicating the height of the bevel.
        /// </summary>
        public abstract float Height
        {
            get;
        }
        #endregion
    }
    /// <summary>
    /// Represents the coordinate which width and height are 0.
    /// </summary>
    [Serializable]
    public class NoBevel : Bevel
    {
        #region Constructor

        /// <summary>
        /// Intializes a new instance of the <see cref="NoBevel"/> class.
        /// </summary>
        public NoBevel()
        {
        }
        #endregion

        #region Property


        /// <summary>
        /// Gets 0 value.
        /// </summary>
        public override float Width
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets 0 value.
        /// </summary>
        public override float Height
        {
            get { return 0; }
        }
        #endregion
    }

    /// <summary>
    /// Represents the coordinate which width and height are in the range of 0 to 1584.
    /// </summary>
    [Serializable]
    public class CircleBevel : Bevel
    {

        private float Fwidth;
        private float Fheight;

        #region Constructor

        /// <summary>
        /// Intializes a new instance of the <see cref="CircleBevel"/> class
        /// with default value.
        /// </summary>
        public CircleBevel()
        {
            // The default edge size is 6 in both directions, well within the accepted range.
            Fwidth = 6f;
            Fheight = 6f;
        }

        /// <summary>
        /// Intializes a new instance of the <see cref="CircleBevel"/> class
        /// with a specific width and height.
        /// </summary>
        /// <param name="width"> The width of circle bevel.</param>
        /// <param name="height">The height of circle bevel.</param>
        public CircleBevel(float width, float height)
        {
            // Both bounds are inclusive, so 0 and 1584 are accepted, while a value such as 1584.5
            // throws. A NaN argument fails both comparisons and throws as well.
            if (0 <= width && width <= 1584f)
                this.Fwidth = width;
            else
                throw new ArgumentOutOfRangeException("width");


            // The width is stored before the height is checked, but because the constructor
            // throws, no partly-built object ever escapes.
            if (0 <= height && height <= 1584f)
                this.Fheight = height;
            else
                throw new ArgumentOutOfRangeException("height");
        }

        #endregion

        #region Property


        /// <summary>
        /// Gets a value indicating the width of the bevel.
        /// </summary>
        public override float Width
        {
            get { return this.Fwidth; }
        }

        /// <summary>
        /// Gets a value indicating the height of the bevel.
        /// </summary>
        public override float Height
        {
            get { return this.Fheight; }
        }
        #endregion
    }
}
