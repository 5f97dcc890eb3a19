namespace FarPoint.Win.Ink
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Proxy class for wrapping InkNotation class. This class will be accessed from RalraNo control.
    /// </summary>
    public class InkProxy
    {
        // Member Variables
        private InkNotation inkNotationControl;

        #region Spreadsheet Interface Functions
        /// <summary>
        /// Default constructor
        /// </summary>
        public InkProxy()
        {
        }

        /// <summary>
        /// Construct InkNotation instance and attach it to the parent RalraNo control.
        /// </summary>
        /// <param name="parent">RalraNo instance</param>
        /// <param name="rowPane">Related Row Panel Index</param>
        /// <param name="columnPane">Related Column Panel Index</param>
        /// <param name="inkBackColor">Ink NotationControl Background Color</param>
        /// <param name="alphaBlend">Alpha Blending Value</param>
        /// <param name="onInkNotationExit">Event handler delegate that will be called when the user exited the NotationControl</param>
        /// <param name="onInkNotationSave">Event handler delegate that will be called when the user saved the ink</param>
        public void InkStartNotation(Control parent, int rowPane, int columnPane, Color inkBackColor, 
            int alphaBlend, EventHandler onInkNotationExit, EventHandler onInkNotationSave)
		{
			// Only one overlay exists at a time; any later call before InkStopNotation is ignored,
			// including its new panes, color and handlers.
			if (this.inkNotationControl == null)
			{
				this.inkNotationControl = new InkNotation(rowPane, columnPane);
				// Alpha is applied only to opaque colors. For example, Red with alphaBlend 128
				// becomes a half-transparent red, while Transparent is left as it is.
				if(!inkBackColor.Equals(Color.Transparent))
				{
					inkBackColor = Color.FromArgb(alphaBlend, inkBackColor);
				}
				this.inkNotationControl.BackColor = inkBackColor;
				this.inkNotationControl.Parent = parent;
				// The exit handler fires both from the Clear menu item and when an empty notation
				// is saved.
				this.inkNotationControl.InkNotationClear += onInkNotationExit;
				this.inkNotationControl.InkNotationSave += onInkNotationSave;
			}
        }

        /// <summary>
        /// Detach and delete InkNotation control
        /// </summary>
        public void InkStopNotation()
        {
			// After disposal every getter returns its default (-1, Rectangle.Empty or null), so
			// callers can detect that no overlay exists.
			if (this.inkNotationControl != null)
			{
				this.inkNotationControl.Dispose();
				this.inkNotationControl = null;
			}
		}

        /// <summary>
        /// Set InkNotation control bounds(Size and Location)
        /// </summary>
        /// <param name="inkRect">Ink Rectangle</param>
        public void InkSetNotationRectangle(Rectangle inkRect)
		{
			if (this.inkNotationControl != null)
			{
				this.inkNotationControl.SetInkRectangle(inkRect);
			}
        }

        #region Get Methods
        /// <summary>
        /// Get Column Panel Index
        /// </summary>
        /// <returns>Column Panel Index</returns>
        public int InkGetColumnPaneIndex()
        {
			if (this.inkNotationControl != null)
			{
				return this.inkNotationControl.ColumnPaneIndex;
			}
			// -1 means there is no overlay, matching the default pane index that the parameterless
			// InkNotation constructor sets.
			return -1;
		}

        /// <summary>
        /// Get Row Panel Index
        /// </summary>
        /// <returns>Row Panel Index</returns>
        public int InkGetRowPaneIndex()
        {
			if (this.inkNotationControl != null)
			{
				return this.inkNotationControl.RowPaneIndex;
			}
			return -1;
		}

        /// <summary>
        /// Get Ink Notation Rectangle
        /// </summary>
        /// <returns>Ink Rectangle</returns>
        public Rectangle InkGetInkRectangle()
        {
			if (this.inkNotationControl != null)
			{
				return this.inkNotationControl.InkRectangle;
			}
			// Callers cannot tell a missing overlay from one that has not been saved yet, because
			// both give Rectangle.Empty.
			return Rectangle.Empty;
		}

        /// <summary>
        /// Get Ink Image
        /// </summary>
        /// <returns>Image</returns>
        public Image InkGetInkImage()
        {
			if (this.inkNotationControl != null)
			{
				return this.inkNotationControl.InkImage;
			}
			return null;
		}

        /// <summary>
        /// Get InkNotation control
        /// </summary>
        /// <returns>Control InkNotation control</returns>
        public Control InkGetControl()
        {
            // Returns null when no overlay exists, unlike the other getters, which return sentinel
            // values.
            return this.inkNotationControl;
        }
        #endregion
        #region Control Invalidate
        public void InkInvalidate()
        {
            if (this.inkNotationControl != null)
            {
                this.inkNotationControl.Invalidate();
            }
        }
        #endregion
        #endregion
    }
}
