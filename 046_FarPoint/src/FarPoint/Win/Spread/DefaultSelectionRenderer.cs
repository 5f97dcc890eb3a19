using System;
using System.Drawing;
using FarPoint.Win.Spread;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Default implementation of the ISelectionRenderer.
    /// </summary>
    /// <remarks>
    /// The default color of the selected indicator is a semi-transparent color (A = 100) with the system highlight color.
    /// </remarks>
    [Serializable()]
    [DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [System.ComponentModel.TypeConverter(typeof(GradientSelectionRendererConverter))]
    public class DefaultSelectionRenderer : ISelectionRenderer, ISerializeSupport
    {
        /// <summary>
        /// An alpha of 100 out of 255 lets the cell content show through the highlight.
        /// </summary>
        internal Color selectionColor = Color.FromArgb( 100, System.Drawing.SystemColors.Highlight );

        /// <summary>
        /// | Initializes a new instance of the FarPoint.Win.Spread.DefaultSelectionRenderer class.
        /// </summary>
        public DefaultSelectionRenderer()
        {
        }

        /// <summary>
        /// Renders the specified area as a selection.
        /// </summary>
        /// <param name="g">The Graphics object on which to paint.</param>
        /// <param name="x">The OUT value for the starting x-coordinate to paint the selection. </param>
        /// <param name="y">The OUT value for the starting y-coordinate to paint the selection. </param>
        /// <param name="width">The width, in pixels, to renders the selection.</param>
        /// <param name="height">The height, in pixels, to renders the selection.</param>
        public virtual void PaintSelection(System.Drawing.Graphics g, int x, int y, int width, int height)
        {
            // validate parameters
            if (width <= 0 || height <= 0) return;

            // Rectangles with zero or negative size were already rejected above, so only a real
            // area gets filled.
            Brush bkgrdBrush = new SolidBrush(selectionColor);
            g.FillRectangle(bkgrdBrush, x, y, width, height);
            bkgrdBrush.Dispose();
        }

        #region Overrides
        /// <summary>
        /// Returns the friendly name.
        /// </summary>
        /// <returns>The friendly name.</returns>
        public override string ToString()
		{
            // Gives this fixed name for display, such as in property grids.
            return "DefaultSelectionRenderer";
		}
        #endregion

        #region ISerializeSupport Members

        /// <summary>
        /// Writes the current settings to the XmlTextWriter object.
        /// </summary>
        /// <param name="w">The XmlTextWriter object to write the current settings to.</param>        
        /// <returns>Success flag</returns>
        public virtual bool Serialize(System.Xml.XmlTextWriter w)
        {
            // There is no state to write, because the selection color is internal and not
            // serialized.
            return true;
        }

        /// <summary>
        /// Reads the settings from the XmlNodeReader object.
        /// </summary>
        /// <param name="r">The XmlNodeReader object to read the settings from.</param>        
        /// <returns>Flag indicating the success of the deserialization</returns>
        public virtual bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // There is nothing to read, so the document is left untouched and the call reports
            // success.
            return true;
        }

        #endregion
    }
}
