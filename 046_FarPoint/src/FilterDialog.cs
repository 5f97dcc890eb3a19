/*
 * A modal dialog that lets the user pick a fill colour or an icon in a FillIconPicker and turns
 * that choice into a filter. The constructors build the picker, set localized texts and then call
 * ArrangeLayout to size the form around it. The overloads that take a preselected value apply it
 * only when the picker's mode matches. After the dialog closes, the caller reads ResultFilter or
 * SelectedValue, which read the picker's current selection on each access.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

internal class FilterDialog : System.Windows.Forms.Form
{
	private FillIconPicker picker;

	/// <summary>
	/// In fill mode, true builds the filter from the fill's PatternColor alone instead of from the
	/// whole fill.
	/// </summary>
	private bool isFontColor;
	private GrapeCity.Spreadsheet.Worksheet worksheet;
	/// <summary>
	/// True makes ResultFilter return plain ColorFilter or IconFilter objects. False returns
	/// adapter filters bound to the worksheet's SheetView.
	/// </summary>
	private bool createPlainFilter;
	private IContainer components;
	private Label labelTitle;
	private Button btnCancel;
	private Button btnOk;
	private TableLayoutPanel tableLayoutPanel1;
	private TableLayoutPanel tableLayoutPanel2;

	/// <summary>
	/// Returns null only when no picker exists, which happens only with the private constructor.
	/// The branches choose font colour, fill, or icon in the plain or adapter form.
	/// </summary>
	public GrapeCity.Spreadsheet.Filter ResultFilter
	{
		get
		{
			if (this.picker != null)
			{
				SpreadWorkbookImpl workbook = this.worksheet.Workbook as SpreadWorkbookImpl;
				if (this.createPlainFilter)
				{
					if (this.picker.IsFillMode)
					{
						if (this.isFontColor)
						{
							GrapeCity.Spreadsheet.Fill fill = this.picker.SelectedFill;
							return new GrapeCity.Spreadsheet.ColorFilter(fill.PatternColor, false);
						}
						return new GrapeCity.Spreadsheet.ColorFilter(workbook, this.picker.SelectedFill);
					}
					return new GrapeCity.Spreadsheet.IconFilter(this.picker.SelectedIcon.ToCfIcon());
				}
				GrapeCity.Spreadsheet.Filter filter;
				if (this.picker.IsFillMode)
				{
					if (this.isFontColor)
					{
						GrapeCity.Spreadsheet.Fill fill = this.picker.SelectedFill;
						filter = new ColorFilterAdapter(fill.PatternColor, false, true);
					}
					else
					{
						filter = new ColorFilterAdapter(workbook, this.picker.SelectedFill);
					}
				}
				else
				{
					filter = new IconFilterAdapter(this.picker.SelectedIcon.ToCfIcon());
				}
				// The adapter is bound to the SheetView, which requires the worksheet to be a
				// SpreadWorksheet2, or the cast throws.
				IFilterItemProvider provider = (IFilterItemProvider)filter;
				provider.FilterItem.SheetView = ((SpreadWorksheet2)worksheet).SheetView;
				return filter;
			}
			return null;

		}
	}

	public object SelectedValue
	{
		get
		{
			if (this.picker != null)
			{
				if (this.picker.IsFillMode)
				{
					return this.picker.SelectedFill;
				}
				return this.picker.SelectedIcon;
			}
			// Without a picker the value is Fill.Empty rather than null.
			return GrapeCity.Spreadsheet.Fill.Empty;
		}
	}
	/// <summary>
	/// The last horizontal factor seen by ScaleControl, with 1 as the default; ArrangeLayout uses
	/// it to scale the picker and padding.
	/// </summary>
	private float scaleFactor = 1f;
	private FilterDialog()
	{

		this.InitializeComponent();
		this.btnCancel.Text = ResourceStrings3.GetString("Button.Cancel");
		this.btnOk.Text = ResourceStrings3.GetString("Button.OK");
	}
	/// <summary>
	/// createPlainFilter and isFontColor stay false here, so ResultFilter yields the adapter form.
	/// </summary>
	public FilterDialog(FarPoint.Win.Spread.ConditionalFormattingIconSetIndex[] icons, bool pickerOption, GrapeCity.Spreadsheet.Worksheet worksheet)
		: this()
	{
		this.worksheet = (worksheet);
		this.picker = new FillIconPicker(icons, pickerOption);
		this.picker.FooterText = (ResourceStrings3.GetString("Dialog.Selected"));
		this.Text = (ResourceStrings3.GetString("Dialog.CellIconForm"));
		this.labelTitle.Text = (ResourceStrings3.GetString("ColorFilter.LableFilter.ByIcon.CellIcon"));
		this.picker.HeaderText = (ResourceStrings3.GetString("IconFilter.Value"));
		this.ArrangeLayout();
	}

	public FilterDialog(FarPoint.Win.Spread.ConditionalFormattingIconSetIndex[] icons, bool pickerOption, FarPoint.Win.Spread.ConditionalFormattingIconSetIndex selectedIcon, GrapeCity.Spreadsheet.Worksheet worksheet)
		: this(icons, pickerOption, worksheet)
	{
		// The preselected icon is applied only if the picker ended up in icon mode.
		if (!this.picker.IsFillMode)
		{
			this.picker.SelectedIcon = selectedIcon;
		}
	}
	public FilterDialog(GrapeCity.Spreadsheet.Fill[] fills, bool pickerOption, bool isFontColor, bool createPlainFilter, GrapeCity.Spreadsheet.Worksheet worksheet)
		: this()
	{
		this.createPlainFilter = createPlainFilter;
		this.worksheet = (worksheet);
		this.isFontColor = isFontColor;
		this.picker = new FillIconPicker(fills, pickerOption, worksheet.Workbook);
		this.picker.FooterText = (ResourceStrings3.GetString("Dialog.Selected"));
		if (isFontColor)
		{
			this.Text = (ResourceStrings3.GetString("Dialog.FontColorForm"));
			this.labelTitle.Text = (ResourceStrings3.GetString("ColorFilter.LableFilter.ByColor.Text"));
			this.picker.HeaderText = (ResourceStrings3.GetString("ColorFilter.byFontValue"));
		}
		else
		{
			this.Text = (ResourceStrings3.GetString("Dialog.CellColorForm"));
			this.labelTitle.Text = (ResourceStrings3.GetString("ColorFilter.LableFilter.ByColor.BackColor"));
			this.picker.HeaderText = (ResourceStrings3.GetString("ColorFilter.byCellValue"));
		}
		this.ArrangeLayout();
	}
	public FilterDialog(GrapeCity.Spreadsheet.Fill[] fills, bool pickerOption, bool isFontColor, GrapeCity.Spreadsheet.Fill selectedFill, bool createPlainFilter, GrapeCity.Spreadsheet.Worksheet worksheet)
		: this(fills, pickerOption, isFontColor, createPlainFilter, worksheet)
	{
		// The preselected fill is applied only if the picker is in fill mode.
		if (this.picker.IsFillMode)
		{
			this.picker.SelectedFill = (selectedFill);
		}
	}
	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		base.ScaleControl(factor, specified);
		this.scaleFactor = (factor.Width);
	}
	/// <summary>
	/// The picker is scaled before it is measured, and row 1 becomes its compact height plus 10
	/// scaled pixels. The client height is the sum of all row heights, and the width is the larger
	/// of the title and picker widths plus twice the label's X offset, at least 289. A 200x120
	/// picker at scale 1 gives row 1 = 130 and height 22+130+30+10 = 192.
	/// </summary>
	private void ArrangeLayout()
	{

		Graphics graphics = this.CreateGraphics();
		SizeF textSize = graphics.MeasureString(this.labelTitle.Text, this.labelTitle.Font);
		graphics.Dispose();
		this.picker.Scale(new SizeF(this.scaleFactor, this.scaleFactor));
		System.Drawing.Size pickerSize = this.picker.CalculateCompactSize();
		this.tableLayoutPanel1.RowStyles[1].Height = (pickerSize.Height + (int)(10f * this.scaleFactor));
		this.picker.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel1.Controls.Add(this.picker, 0, 1);
		int totalHeight = 0;
		foreach (RowStyle rowStyle in this.tableLayoutPanel1.RowStyles)
		{
			totalHeight += (int)rowStyle.Height;
		}
		int width = (int)(Math.Max(textSize.Width, pickerSize.Width) + (2 * this.labelTitle.Location.X));
		this.ClientSize = (new System.Drawing.Size(Math.Max(289, width), totalHeight));
	}

	/// <summary>
	/// Sets the title again from the picker's current mode, with the same resource keys the
	/// constructors use.
	/// </summary>
	public void UpdateLabelText()
	{
		if (this.picker != null)
		{
			if (this.picker.IsFillMode)
			{
				if (this.isFontColor)
				{
					this.labelTitle.Text = (ResourceStrings3.GetString("ColorFilter.LableFilter.ByColor.Text"));
					return;
				}
				this.labelTitle.Text = (ResourceStrings3.GetString("ColorFilter.LableFilter.ByColor.BackColor"));
				return;
			}
			this.labelTitle.Text = (ResourceStrings3.GetString("ColorFilter.LableFilter.ByIcon.CellIcon"));
		}
	}

	protected override void Dispose(bool disposing)
	{

		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds a four-row layout of title, picker slot, buttons and spacer; ArrangeLayout later
	/// replaces the picker row's height of 115. OK and Cancel fill columns 1 and 2 of a 40/30/30
	/// split and serve as the accept and cancel buttons.
	/// </summary>
	private void InitializeComponent()
	{

		this.labelTitle = (new Label());
		this.btnCancel = (new Button());
		this.btnOk = (new Button());
		this.tableLayoutPanel1 = (new TableLayoutPanel());
		this.tableLayoutPanel2 = (new TableLayoutPanel());
		this.SuspendLayout();
		this.tableLayoutPanel1.SuspendLayout();
		this.tableLayoutPanel2.SuspendLayout();
		this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22f));
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 115f));
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
		this.tableLayoutPanel1.Controls.Add(this.labelTitle, 0, 0);
		this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
		this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel1.BackColor = (System.Drawing.Color.White);
		this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
		this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30f));
		this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30f));
		this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		this.tableLayoutPanel2.Controls.Add(this.btnOk, 1, 0);
		this.tableLayoutPanel2.Controls.Add(this.btnCancel, 2, 0);
		this.labelTitle.AutoSize = (true);
		this.labelTitle.Location = (new System.Drawing.Point(12, 9));
		this.labelTitle.Name = ("label1");
		this.labelTitle.Size = (new System.Drawing.Size(33, 13));
		this.labelTitle.TabIndex = (0);
		this.labelTitle.Text = ("Label");
		this.labelTitle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.labelTitle.Dock = System.Windows.Forms.DockStyle.Fill;
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = (new System.Drawing.Point(197, 108));
		this.btnCancel.Name = ("button3");
		this.btnCancel.Size = (new System.Drawing.Size(80, 27));
		this.btnCancel.TabIndex = (11);
		this.btnCancel.Text = ("Cancel");
		this.btnCancel.UseVisualStyleBackColor = (true);
		this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOk.Location = (new System.Drawing.Point(111, 108));
		this.btnOk.Name = ("btnOk");
		this.btnOk.Size = (new System.Drawing.Size(80, 27));
		this.btnOk.TabIndex = (10);
		this.btnOk.Text = ("OK");
		this.btnOk.UseVisualStyleBackColor = (true);
		this.AcceptButton = this.btnOk;
		this.AutoScaleDimensions = (new SizeF(96f, 96f));
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.CancelButton = this.btnCancel;
		this.Controls.Add(this.tableLayoutPanel1);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = (false);
		this.MinimizeBox = (false);
		this.Name = ("ColorFilterDialog");
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Size = (new System.Drawing.Size(289, 200));
		this.Text = ("ColorFilter");
		this.tableLayoutPanel2.ResumeLayout(false);
		this.tableLayoutPanel1.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
