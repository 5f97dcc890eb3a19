using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// Base of the simple controls that can also paint themselves for another owner (for
	/// example a grid cell) with a value that replaces their own: OnPaint(e, val) does the
	/// painting, and the control's own paint passes no value.
	/// </summary>
	[ToolboxItem(false)]
	public class ControlBase : Control
	{
		public ControlBase()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			OnPaint(e, null);
			base.OnPaint(e);
		}

		/// <summary>
		/// Paints the control; a non-null val is shown instead of the control's own value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void OnPaint(PaintEventArgs e, object val)
		{
		}
	}
}
