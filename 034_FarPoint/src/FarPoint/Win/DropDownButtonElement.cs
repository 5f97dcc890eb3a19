using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// A drop-down arrow button element. Pressing it with the left button tells the host
	/// control (when it takes drop-down notifications) to drop its list down; the button looks
	/// pressed while its state is Inverted.
	/// </summary>
	public class DropDownButtonElement : ElementWindowless
	{
		public DropDownButtonElement()
		{
		}

		protected override void ProcessMouseDown(MouseEventArgs e)
		{
			base.ProcessMouseDown(e);
			if (e.Button == MouseButtons.Left && Enabled)
			{
				IDropDownNotify notify = Parent as IDropDownNotify;
				if (notify != null)
				{
					notify.DropDownNotify(this);
				}
			}
		}

		protected override void PaintSpecialBackground(Graphics g, Rectangle r)
		{
			if (r.Width <= 0 || r.Height <= 0)
			{
				return;
			}
			ButtonState look = State == ElementState.Inverted ? ButtonState.Pushed : ButtonState.Normal;
			if (!Enabled)
			{
				look |= ButtonState.Inactive;
			}
			ControlPaint.DrawComboButton(g, r, look);
		}
	}
}
