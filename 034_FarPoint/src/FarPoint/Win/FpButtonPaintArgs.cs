using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace FarPoint.Win
{
	/// <summary>
	/// Everything FpButton.DoPaint and FpButton.GetPreferredSize need to draw or measure a
	/// button, gathered in one object instead of a long parameter list.
	/// </summary>
	public class FpButtonPaintArgs
	{
		public Graphics g;
		/// <summary>
		/// The button face.
		/// </summary>
		public Rectangle r;
		/// <summary>
		/// The area text and picture are laid out in; usually the same as r.
		/// </summary>
		public Rectangle rectTextIn;
		public Color backColor;
		public Color foreColor;
		public Font font;
		public HorizontalAlignment halign;
		public VerticalAlignment valign;
		public bool pressed;
		public bool focus;
		public string text;
		/// <summary>
		/// Text shown while the button is pressed; null shows text.
		/// </summary>
		public string textDown;
		public ButtonTextAlign nAlign;
		public TextOrientation textOrientation;
		public bool wordWrap;
		public int shadowSize;
		public Color darkColor;
		public Color lightColor;
		public Image pictUp;
		public Image pictDown;
		public bool bLocked;
		public HotkeyPrefix prefix;
		public VisualStyles style;
		public bool mouseOver;
		public Color backcolor2;
		public BackStyle backstyle;
		public LinearGradientMode mode;
		public bool rightToLeft;
		public double txtRotationAngle;
		public int txtIndent;
		public bool useVSBackColor;
		public bool isGrayScale;
		public FarPoint.Win.Text.PreferredSizeDirection getPreferredSizeDirection;
	}
}
