/*
 * Wraps a FarPoint ColorPicker as a child control so it can serve as a drop-down sub-editor. When
 * the picker's color changes, ValueChanged and then CloseUp are raised. GetValue and SetValue read
 * and write the picker's Color directly. The drop-down is placed just below the cell and sized to
 * the picker.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread.CellType;

	/// <summary>
	/// colorpicker editor
	/// </summary>
	[Serializable]
	internal class ColorCellEditor : Control, ISubEditor
	{
		#region event
		/// <summary>
		/// value改变事件
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// 关闭事件
		/// </summary>
		public event EventHandler CloseUp;
		#endregion
		public ColorCellEditor(System.Drawing.Color color)
		{
			_cp = new FarPoint.Win.ColorPicker(color,true);
			// Each color change in the picker is forwarded to this editor's own events.
			_cp.ColorChanged += new EventHandler(OnColorChanged);
			this.Controls.Add(_cp);
		}

		private FarPoint.Win.ColorPicker _cp;

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged (e);
			// Keeps the child picker's text direction matching this container's.
			_cp.RightToLeft = RightToLeft;
		}

		internal virtual void OnColorChanged(object sender, EventArgs e)
		{
			// ValueChanged is raised before CloseUp; events with no subscribers are skipped.
			if(ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
			if(CloseUp != null)
			{
				CloseUp(this,EventArgs.Empty);
			}
		}

		#region ISubEditor
		public Control GetSubEditorControl()
		{
			return this;
		}

		public object GetValue()
		{
			return _cp.Color;
		}

		public void SetValue(object val)
		{
			// Null and non-Color values are ignored, so the picker keeps its current color.
			if(val is Color)
			{
				_cp.Color = (Color)val;
			}
		}
		


		public FarPoint.Win.ColorPicker Picker
		{

			get
			{
				return _cp;
			}
			set
			{ 
			}

		}
		
		#endregion

		public Point GetLocation(Rectangle rect)
		{
			// A cell at (10,20) with height 16 gives (10,36), the point just below the cell.
			return new Point(rect.X, rect.Y + rect.Height);
		}
	
		public Size GetPreferredSize()
		{
			return new Size ( _cp.Width, _cp.Height );
		}
    }
