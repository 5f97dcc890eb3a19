using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread.UI;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents the AnnotationMode event arguments.
	/// </summary>
	public class AnnotationModeEventArgs : CancelEventArgs
	{
		// Fields
        private Control drawingSurface;
        /// <summary>
        /// The setter is private, so the mode is fixed at construction.
        /// </summary>
        private AnnotationMode _mode;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.AnnotationModeEventArgs"/> class using the
		/// specified drawing surface.
		/// </summary>
        public AnnotationModeEventArgs(Control drawingSurface)
            : this(drawingSurface,FarPoint.Win.Spread.AnnotationMode.Legacy)
		{
		}

        /// <summary>
        /// The public constructor forwards here with AnnotationMode.Legacy. Only internal callers
        /// can choose another mode.
        /// </summary>
        internal AnnotationModeEventArgs(Control surface,AnnotationMode mode)
        {
            drawingSurface = surface;
            // This explicit assignment matches the CancelEventArgs default of false.
            this.Cancel = false;
            AnnotationMode = mode;
        }

        public AnnotationMode AnnotationMode
        {
            get { return _mode; }
            private set { _mode = value; }
        }
        /// <summary>
        /// Gets the control that renders the shape.
		/// </summary>
        public Control DrawingSurface
        {
            // This returns the control passed in. It can be null.
            get { return drawingSurface; }
        }
	}
}
