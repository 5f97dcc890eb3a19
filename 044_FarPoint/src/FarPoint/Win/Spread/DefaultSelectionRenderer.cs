using System;
using System.Drawing;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Summary description for DefaultSelectionRenderer.
	/// </summary>
    /// <remarks>
    /// This renderers is the default managed implementation of the ISelectionRenderer.
    /// </remarks>
    /// <seealso cref="FarPoint.Win.Spread.ISelectionRenderer"/>
    /// <seealso cref="FarPoint.Win.Spread.SheetView.SelectionRenderer"/>
    [Serializable]
    [TypeConverter(typeof(GradientSelectionRendererConverter))]
    [DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class DefaultSelectionRenderer : 
		ISelectionRenderer,				// spread renderer
		FarPoint.Win.Spread.ISerializeSupport		// serialize / deserialize be overridden
    {
        /// <summary>
        /// Highlight color at alpha 100 out of 255, so the cells show through.
        /// </summary>
        internal Color selectionColor = Color.FromArgb(100, SystemColors.Highlight);

		/// <summary>
		/// Create a selection renderer
		/// </summary>
        public DefaultSelectionRenderer()
        {
        }

        virtual public void PaintSelection(Graphics g, int x, int y, int width, int height)
        {
            // Nothing is drawn for an empty or negative area.
            if (width > 0 && height > 0 ) 
            {
                Brush brush = new SolidBrush (selectionColor);
                g.FillRectangle(brush, x, y, width, height);
                brush.Dispose();
            }
        }

		/// <summary>
		/// Overrides the ToString method
		/// </summary>
        /// <returns>object string</returns>
        public override string ToString()
        {
            return "DefaultSelectionRenderer";
        }

        // serialize / deserialize
        virtual public bool Serialize(XmlTextWriter w)
        {
            if (w == null)
                return true;

            return true;
        }

		/// <summary>
        /// deserialize renderer info 
		/// </summary>
        /// <param name="r">XmlNodeReader</param>
		/// <returns>true</returns>
        virtual public bool Deserialize(XmlNodeReader r)
        {
			if (r == null)
                return true;

            return true;
        }

		
    }
}
