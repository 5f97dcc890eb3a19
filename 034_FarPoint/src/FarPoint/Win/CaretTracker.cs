using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// The touch grippers of an editor: one under the caret when nothing is selected, or one at
	/// each end of the selection. Dragging a gripper reports start, moves and end to the editor,
	/// telling whether the selection start (true) or end (false) gripper is dragged.
	/// </summary>
	internal class CaretTracker
	{
		public delegate void CaretHandler(bool isStart, LocationChangedEventArgs args);

		public delegate Point CaretPointProvider(out bool visible);

		private const int GripperDiameter = 20;

		private readonly ISelectionLengthProvider selection;
		private readonly CaretHandler moving;
		private readonly CaretPointProvider startPoint;
		private readonly CaretPointProvider endPoint;
		private readonly CaretHandler dragEnd;
		private readonly CaretHandler dragStart;
		private CaretWindow startGripper;
		private CaretWindow endGripper;

		public CaretTracker(ISelectionLengthProvider selection, CaretHandler moving, CaretPointProvider startPoint, CaretPointProvider endPoint, CaretHandler dragEnd, CaretHandler dragStart)
		{
			this.selection = selection;
			this.moving = moving;
			this.startPoint = startPoint;
			this.endPoint = endPoint;
			this.dragEnd = dragEnd;
			this.dragStart = dragStart;
		}

		/// <summary>
		/// Size of a gripper in screen pixels.
		/// </summary>
		public Size GripperSize
		{
			get { return new Size(GripperDiameter, GripperDiameter); }
		}

		/// <summary>
		/// Shows the grippers that fit the current selection at their places, hiding any that
		/// would stand outside the editor.
		/// </summary>
		public void UpdateGrippers()
		{
			SuperEditBase editor = selection as SuperEditBase;
			if (editor == null || !editor.CanShowSelectionGripper)
			{
				HideGrippers();
				return;
			}
			bool visible;
			Point start = startPoint(out visible);
			Place(ref startGripper, true, start, visible);

			if (selection != null && selection.gmn > 0)
			{
				Point end = endPoint(out visible);
				Place(ref endGripper, false, end, visible);
			}
			else if (endGripper != null)
			{
				endGripper.Hide();
			}
		}

		public void HideGrippers()
		{
			if (startGripper != null)
			{
				startGripper.Hide();
			}
			if (endGripper != null)
			{
				endGripper.Hide();
			}
		}

		private void Place(ref CaretWindow gripper, bool isStart, Point location, bool visible)
		{
			if (!visible)
			{
				if (gripper != null)
				{
					gripper.Hide();
				}
				return;
			}
			if (gripper == null)
			{
				gripper = CreateGripper(isStart);
			}
			gripper.Bounds = new Rectangle(location, GripperSize);
			gripper.Render();
		}

		private CaretWindow CreateGripper(bool isStart)
		{
			CaretWindow gripper = new CaretWindow(selection as Control);
			gripper.Image = DrawGripper();
			gripper.Showing += delegate(object sender, LocationChangedEventArgs e) { dragStart(isStart, e); };
			gripper.Moved += delegate(object sender, LocationChangedEventArgs e) { moving(isStart, e); };
			gripper.Hiding += delegate(object sender, LocationChangedEventArgs e) { dragEnd(isStart, e); };
			return gripper;
		}

		private static Bitmap DrawGripper()
		{
			Bitmap bmp = new Bitmap(GripperDiameter, GripperDiameter, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.Clear(Color.Transparent);
				using (Brush fill = new SolidBrush(SystemColors.Window))
				using (Pen outline = new Pen(SystemColors.Highlight, 2f))
				{
					g.FillEllipse(fill, 1, 1, GripperDiameter - 3, GripperDiameter - 3);
					g.DrawEllipse(outline, 1, 1, GripperDiameter - 3, GripperDiameter - 3);
				}
			}
			return bmp;
		}
	}
}
