/*
 * Shows the spreadsheet's current zoom as a percentage in the status bar, and opens the zoom
 * dialog when left-clicked. On attach, it subscribes to the spread's active-sheet and
 * sheet-collection changes, and also to the property and reset events of whichever sheet is
 * active. Each subscription route ends in CalculateValue, which rebuilds the text and raises a
 * Value change. The zoomsheet field tracks which sheet currently holds the per-sheet handlers, so
 * they can be moved on sheet changes and removed on detach. Hover state drives a highlight drawn
 * in Dopaint.
 */
namespace FarPoint.Win.Spread
{
	using FarPoint.Win.Spread;
	using FarPoint.Win.Spread.DrawingSpace;
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;

	[TypeConverter(typeof(ZoomElementConverter))]
	public class ZoomStatusBarElement : FpBaseStatusBarElement
	{
		/// <summary>
		/// Holds the displayed percentage text, which is also what Value returns.
		/// </summary>
		private string _text;
		private bool isHover;
		/// <summary>
		/// The sheet whose PropertyChanged and SheetViewEndReset events currently point at this
		/// element. It is null before attach and after detach.
		/// </summary>
		SheetView zoomsheet;

		internal override object Value
		{
			get { return this._text; }
		}

		/// <summary>
		/// This replaces the text without raising a change, so nothing repaints until another
		/// change fires.
		/// </summary>
		internal void SetDisplayText(string text)
		{
			this._text = text;
		}

		public override void OnAttachSpreadContext()
		{
			if ((this.Owner != null) && (this.Owner.Owner != null))
			{
				this.MenuText = Localizer.Instance.GetLocalizedText(this.Owner.Owner, "StatusBar.ContextMenu.Zoom", SpreadResources.FolderErrorStrings.GetString(@"StatusBar.ZoomMenuStrip"));
				Owner.Owner.ActiveSheetChanged += this.ActiveSheetChangeHandler;
				Owner.Owner.Sheets.Changed += this.ActiveSheetChangeHandler;
				CalculateValue();

				if (Owner.Owner.ActiveSheet != null)
				{
					// Handlers are unhooked from the previous sheet before hooking the new one.
					// Without this, a repeated attach would leave one sheet notifying twice.
					if (this.zoomsheet != null)
					{
						this.zoomsheet.PropertyChanged -= this.ZoomChanged;
						this.zoomsheet.SheetViewEndReset -= this.SheetViewEndInitHandler;
					}
					this.zoomsheet = Owner.Owner.ActiveSheet;
					this.zoomsheet.PropertyChanged += this.ZoomChanged;
					this.zoomsheet.SheetViewEndReset += this.SheetViewEndInitHandler;
				}
			}
		}

		protected void SheetViewEndInitHandler(object sender, EventArgs e)
		{
			CalculateValue();
		}


		/// <summary>
		/// This undoes both the spread-level subscriptions and the per-sheet ones, then forgets the
		/// tracked sheet.
		/// </summary>
		public override void OnDetachSpreadContext()
		{
			if ((this.Owner != null) && (this.Owner.Owner != null))
			{
				Owner.Owner.ActiveSheetChanged -= this.ActiveSheetChangeHandler;
				Owner.Owner.Sheets.Changed -= this.ActiveSheetChangeHandler;
			}

			if (this.zoomsheet != null)
			{
				this.zoomsheet.PropertyChanged -= this.ZoomChanged;
				this.zoomsheet.SheetViewEndReset -= this.SheetViewEndInitHandler;
				this.zoomsheet = null;
			}
		}

		public override void CalculateValue()
		{
			if (this.Owner == null)
			{
				return;
			}
			RalraNo spread = this.Owner.Owner;
			if (spread != null)
			{
				// Normally the spread's ZoomFactor is used. For an Excel-type worksheet whose view
				// is set to ZoomToFit, the scale is instead computed from the worksheet and the
				// workbook's rendered width and height.
				float zoom = spread.ZoomFactor;
				var sheet = spread.ActiveSheet;
				if (sheet != null && sheet.Worksheet.View.ZoomToFit && ((GrapeCity.Spreadsheet.ISheet)sheet.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Excel)
				{
					var workbook = spread.GetRootWorkbook();
					zoom = (float)ShapePrinter.GetZoomScale(sheet.Worksheet,
						spread._shapeRenderer.GetWorkbookWidth(workbook, 0),
						spread._shapeRenderer.GetWorkbookHeight(workbook, 0));
				}
				// The percentage is rounded half away from zero. Example: a zoom of 0.125 gives
				// 12.5, which rounds to 13, so the text is "13%".
				this._text = ((int)(Math.Round(zoom * 100, MidpointRounding.AwayFromZero))) + "%";
				this.FireOnChanged("Value");
			}
		}

		public override string GetTextTip(Point pt)
		{
			return SpreadResources.FolderErrorStrings.GetString("StatusBar.ZoomTextTip");
		}

		public override int GetPreferedWidth()
		{
			FpStatusBar bar = this.Owner as FpStatusBar;
			// With no text there is nothing to measure, so the element takes no width.
			if (this._text == null)
			{
				return 0;
			}

			// A 1x1 bitmap provides a Graphics to measure with. The result adds 4 pixels and
			// rounds up. Example: a measured width of 27.3 becomes 31.3, which gives 32.
			var bitmap = new Bitmap(1, 1);
			var g = Graphics.FromImage(bitmap);
			int w = (int)Math.Ceiling(g.MeasureString(this._text, this.Owner.Font).Width + 4);
			g.Dispose();
			bitmap.Dispose();
			return w;
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			// The change is raised only on entering hover, not on every mouse move.
			if (!this.isHover)
			{
				this.isHover = true;
				this.FireOnChanged("Hover");
			}
		}

		public override void Dopaint(Graphics g, Rectangle r)
		{
			SolidBrush brush = null;
			Point mouseLocation = this.Owner.PointToClient(Control.MousePosition);

			// The hover fill is drawn only when the owner is an FpStatusBar that is neither
			// pressed nor dragging.
			if (this.isHover && Owner is FpStatusBar &&
				!((FpStatusBar)Owner).IsPressed && !((FpStatusBar)Owner).IsDragging)
			{
				brush = new SolidBrush(this.Owner.ZoomButtonHoverColor);
				g.FillRectangle(brush, r);
				brush.Dispose();
			}

			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;

			// Both text passes are shifted down by this font-dependent spacing.
			int moreAddingSpace = FarPoint.Win.Text.TextHelper.GetDefaultAddingSpace(g, this.Owner.Font);

			bool isDisabled = this.Owner.Owner != null && !this.Owner.Owner.Enabled;

			// When the spread is disabled, the text is first drawn in a light colour one pixel
			// right and down. The dark pass below is then drawn over it, which gives the text an
			// etched look.
			if (isDisabled)
			{
				RectangleF labelrect;
				labelrect = new RectangleF(r.Left + 1, r.Top + 1 + moreAddingSpace, r.Width, r.Height);
				brush = new SolidBrush(SystemColors.ControlLightLight);
				g.DrawString(this._text, this.Owner.Font, brush, labelrect, format);
				brush.Dispose();
			}

			Color foreColor = isDisabled ? SystemColors.ControlDark : this.Owner.ForeColor;
			brush = new SolidBrush(foreColor);
			Rectangle rect = new Rectangle(r.Left, r.Top + moreAddingSpace, r.Width, r.Height);
			g.DrawString(this._text, this.Owner.Font, brush, rect, format);
			brush.Dispose();

		}

		protected virtual void ZoomChanged(object sender, SheetViewPropertyChangeEventArgs e)
		{
			// Only ZoomFactor changes recompute the text. Other sheet property changes are
			// ignored.
			if (e.PropertyName.Equals("ZoomFactor"))
			{
				this.CalculateValue();
			}
		}


		public override void OnMouseDown(MouseEventArgs e)
		{
		}

		/// <summary>
		/// A left-button release opens the zoom dialog modally. The minimum zoom passed in is the
		/// active sheet's MinZoomFactor as a percent, or 10 when there is no sheet. Hover is
		/// cleared after any button release.
		/// </summary>
		public override void OnMouseUp(MouseEventArgs e)
		{
			if (this.Owner != null &&
				this.Owner.Owner != null &&
				e.Button == MouseButtons.Left)
			{
				SheetView sheet = this.Owner.Owner != null ? this.Owner.Owner.ActiveSheet : null;
				Zoom zoom = new Zoom(this.Owner.Owner, sheet != null ? (int)(sheet.MinZoomFactor * 100) : 10);
				zoom.ShowDialog(this.Owner.Owner);
			}
			this.isHover = false;
			FireOnChanged("Hover");
		}

		public override void OnMouseLeave(EventArgs e)
		{
			this.isHover = false;
			FireOnChanged("Hover");
		}

		/// <summary>
		/// This recomputes the text first, then moves the per-sheet subscriptions to the new active
		/// sheet. It unhooks the old sheet first so each sheet is hooked at most once.
		/// </summary>
		protected virtual void ActiveSheetChangeHandler(object sender, EventArgs e)
		{
			if (Owner != null && Owner.Owner != null)
			{
				this.CalculateValue();
				if (Owner.Owner.ActiveSheet != null)
				{
					if (this.zoomsheet != null)
					{
						this.zoomsheet.PropertyChanged -= this.ZoomChanged;
						this.zoomsheet.SheetViewEndReset -= this.SheetViewEndInitHandler;
					}
					this.zoomsheet = Owner.Owner.ActiveSheet;
					this.zoomsheet.PropertyChanged += this.ZoomChanged;
					this.zoomsheet.SheetViewEndReset += this.SheetViewEndInitHandler;
				}
			}
		}

		public ZoomStatusBarElement()
		{
			// This is shown until CalculateValue runs against a spread.
			this._text = "100%";
		}

		public ZoomStatusBarElement(bool visible, ElementAlign align) :
			this()
		{
			this.visible = visible;
			this.align = align;
		}

		/// <summary>
		/// Serializes the element as a call to its (bool, ElementAlign) constructor with the
		/// current Visible and Align. The true flag marks the description as complete.
		/// </summary>
		internal class ZoomElementConverter : InstanceDescriptorTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					ZoomStatusBarElement zoomElement = (ZoomStatusBarElement)value;
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(zoomElement.GetType().GetConstructor(
						new Type[] { typeof(bool), typeof(ElementAlign) }), new object[] { zoomElement.Visible, zoomElement.Align }, true);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
