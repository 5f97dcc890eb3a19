/*
 * Holds a shape together with an integer top, left, height and width. Each is a virtual get/set
 * property over one private field with no range checks, so zero or negative sizes are stored as
 * given.
 */
using System;
using System.ComponentModel;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An object placed in the clipboard when a shape is cut or copied.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Serializable]
    public class ShapeClipboardObject
    {
        private int _top;
        private int _left;
        private int _height;
        private int _width;
        /// <summary>
        /// Backs the Shape property and stays null until a shape is assigned.
        /// </summary>
        private PSShape _pictureShape;

        public virtual int Top
        {
            get { return this._top; }
            set { this._top = value; }
        }

        public virtual int Left
        {
            get { return this._left; }
            set { this._left = value; }
        }

        public virtual int Height
        {
            get { return this._height; }
            set { this._height = value; }
        }

        public virtual int Width
        {
            get { return this._width; }
            set { this._width = value; }
        }

        public virtual PSShape Shape
        {
            get { return this._pictureShape; }
            set { this._pictureShape = value; }
        }
    }
}
