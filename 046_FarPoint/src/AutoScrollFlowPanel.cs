/*
 * Flow layout panel that keeps its scroll position when a child control is activated.
 */
using System.Windows.Forms;

	/// <summary>
	///  This class is used internally.
	/// </summary>
	internal class AutoScrollFlowPanel : FlowLayoutPanel
	{
		public const int FirstStyleFlag = 0x100000;
		public const int SecondStyleFlag = 0x200000;
		protected override System.Drawing.Point ScrollToControl(System.Windows.Forms.Control activeControl) {
			// Returning the current position tells WinForms not to scroll the focused control into
			// view.
			return this.AutoScrollPosition;
		}
		protected override CreateParams CreateParams {
			get { CreateParams cp = base.CreateParams;
				return cp;
			}
		}
	}
