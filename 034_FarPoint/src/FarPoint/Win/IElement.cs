using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// What an element offers to its container, to the Elements collection and to an element
	/// built as a copy of it: appearance, state, bounds and painting. Both the windowless
	/// elements and the element controls implement it.
	/// </summary>
	public interface IElement
	{
		string Name { get; set; }
		object Tag { get; set; }
		string Text { get; set; }
		Font Font { get; set; }
		Color BackColor { get; set; }
		Color ForeColor { get; set; }
		HorizontalAlignment AlignHorz { get; set; }
		VerticalAlignment AlignVert { get; set; }
		TextAlign AlignText { get; set; }
		bool TextWrap { get; set; }
		TextOrientation TextOrientation { get; set; }
		Image Picture { get; set; }
		PictureOrientation PictureOrientation { get; set; }
		Color PictureTransparencyColor { get; set; }
		int PictureTransparencyTolerance { get; set; }
		int PictureMargin { get; set; }
		Picture ForegroundImage { get; set; }
		Picture BackgroundImage { get; set; }
		IBorder Border { get; set; }
		int MarginLeft { get; set; }
		int MarginTop { get; set; }
		int MarginRight { get; set; }
		int MarginBottom { get; set; }
		ElementState State { get; set; }
		bool CanFocus { get; set; }
		bool Visible { get; set; }
		bool Enabled { get; set; }
		bool Redraw { get; set; }
		bool ContainsFocus { get; }
		Control Parent { get; set; }
		Rectangle Rectangle { get; }
		/// <summary>
		/// The objects told about changes of the element's state.
		/// </summary>
		ArrayList StateNotifyList { get; }

		void OnPaintBackground(Graphics g, Rectangle rectInput);

		void OnPaint(Graphics g, Rectangle rectInput);

		/// <summary>
		/// Paints the background as the element would look with the set properties of
		/// overrideStyle (null paints it as it is).
		/// </summary>
		void OnPaintBackground(Graphics g, Rectangle rectInput, ElementStyle overrideStyle);

		void OnPaint(Graphics g, Rectangle rectInput, ElementStyle overrideStyle);

		/// <summary>
		/// The window of the element, or null for a windowless element.
		/// </summary>
		object GetControl();
	}
}
