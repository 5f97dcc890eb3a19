using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace FarPoint.Win
{
	/// <summary>
	/// Draws one element of the current visual style. The system renderer is created when the
	/// element is first drawn or measured, so building one where the element may not be defined
	/// costs nothing.
	/// </summary>
	internal sealed class FpVisualStyleRenderer
	{
		private readonly VisualStyleElement element;
		private VisualStyleRenderer renderer;

		public FpVisualStyleRenderer(VisualStyleElement element)
		{
			this.element = element;
		}

		private VisualStyleRenderer Renderer
		{
			get
			{
				if (renderer == null)
				{
					renderer = new VisualStyleRenderer(element);
				}
				return renderer;
			}
		}

		public void DrawBackground(Graphics g, Rectangle bounds)
		{
			Renderer.DrawBackground(g, bounds);
		}

		public int GetInteger(IntegerProperty prop)
		{
			return Renderer.GetInteger(prop);
		}
	}
}
