using System.Drawing;

namespace FarPoint.Win
{
	/// <summary>
	/// A push button element: a raised bevel that looks pressed while the element is Inverted
	/// (pressing the left button inverts it, releasing it restores it), with its glyph drawn as
	/// the foreground image.
	/// </summary>
	public class ButtonElement : ElementWindowless
	{
		public ButtonElement()
		{
		}

		public ButtonElement(object cloneFrom) : base(cloneFrom)
		{
		}

		public override void Reset()
		{
			base.Reset();
			Border = new BevelBorder(BevelBorderType.Raised, SystemColors.ControlLightLight, SystemColors.ControlDark, 1);
			BackColor = SystemColors.Control;
		}

		public override object Clone()
		{
			return new ButtonElement(this);
		}
	}
}
