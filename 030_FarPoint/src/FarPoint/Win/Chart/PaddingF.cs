using System;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Represents the space, in points, kept free inside each edge of a chart area or label.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(FarPoint.Win.Chart.Design.PaddingFConverter))]
    public struct PaddingF
    {
        private float left;
        private float top;
        private float right;
        private float bottom;

        /// <summary>
        /// Creates a padding of the same size on every side.
        /// </summary>
        public PaddingF(float all)
            : this(all, all, all, all)
        {
        }

        /// <summary>
        /// Creates a padding with a size for each side.
        /// </summary>
        public PaddingF(float left, float top, float right, float bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        /// <summary>Gets or sets the space inside the left edge.</summary>
        public float Left
        {
            get { return this.left; }
            set { this.left = value; }
        }

        /// <summary>Gets or sets the space inside the top edge.</summary>
        public float Top
        {
            get { return this.top; }
            set { this.top = value; }
        }

        /// <summary>Gets or sets the space inside the right edge.</summary>
        public float Right
        {
            get { return this.right; }
            set { this.right = value; }
        }

        /// <summary>Gets or sets the space inside the bottom edge.</summary>
        public float Bottom
        {
            get { return this.bottom; }
            set { this.bottom = value; }
        }

        /// <summary>Gets whether every side is 0.</summary>
        [Browsable(false)]
        public bool IsEmpty
        {
            get { return this.left == 0f && this.top == 0f && this.right == 0f && this.bottom == 0f; }
        }

        public override bool Equals(object obj)
        {
            return obj is PaddingF && this == (PaddingF)obj;
        }

        public override int GetHashCode()
        {
            return this.left.GetHashCode() ^ (this.top.GetHashCode() << 8) ^ (this.right.GetHashCode() << 16) ^ (this.bottom.GetHashCode() << 24);
        }

        public static bool operator ==(PaddingF a, PaddingF b)
        {
            return a.left == b.left && a.top == b.top && a.right == b.right && a.bottom == b.bottom;
        }

        public static bool operator !=(PaddingF a, PaddingF b)
        {
            return !(a == b);
        }
    }
}
