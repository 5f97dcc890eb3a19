/*
 * Provides a multiline text box for editing the alternative text of a cell note or shape and
 * writes the result back to a target. Both argument constructors load the starting text through
 * DisplayAltText, which also sets the localized captions and clears the modified flag that typing
 * sets. ApplyAltText writes to a graphic only when that flag is set, while AcceptData always
 * writes to a shape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Drawing;
using Color = System.Drawing.Color;

internal class AltTextControl : UserControl, IDataAcceptor
{
	#region Properties

	internal string AlternativeText
	{
		get { return this.textBox.Text; }
	}

	#endregion

	#region Fields

	private bool isTextModified;
	private System.ComponentModel.IContainer components;
	private TextBox textBox;
	private Label labelAlternativeText;
	private TableLayoutPanel tableLayoutPanel;
	#endregion

	public AltTextControl()
	{
		this.InitializeComponent();

		this.textBox.TextChanged += this.OnTextChanged;
	}

	private void LocalizeTexts()
	{
		System.Windows.Forms.Control _local1 = base.FindForm();
		FarPoint.MultilingualResourcesManager _local2 = new FarPoint.MultilingualResourcesManager(typeof(AltTextControl));

		this.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(_local1, "PictureFormat.Tab.AltText.Text", _local2.GetString("txtAltText"));
		this.labelAlternativeText.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(_local1, "PictureFormat.Tab.AltText.AlternativeText", _local2.GetString("txt&Alternativetext"));
	}

	private void OnTextChanged(
		object a,
		EventArgs b)
	{
		this.isTextModified = true;
	}

	protected override bool ProcessDialogKey(
		Keys a)
	{
		// When the textbox has focus, do not "Accept" the dialog, and just insert a line break.
		// when it doesn't have focus, then allow the dialog to Accept.
		if (this.textBox.ContainsFocus && a == Keys.Enter)
		{
			return false;
		}
		return base.ProcessDialogKey(a);
	}

	public AltTextControl(
		CellNote a)
		: this()
	{
		this.DisplayAltText(a.Comment.Text);
	}

	public AltTextControl(
		ControlShape a)
		: this()
	{
		this.DisplayAltText(a.AlternativeText);
	}

	internal void DisplayAltText(
		string a)
	{
		this.LocalizeTexts();

		if (a != null)
		{
			// "\r\n" is collapsed to "\n" first so the second replace does not double it; "a\r\nb"
			// becomes "a\nb", then "a" + NewLine + "b".
			this.textBox.Text = a
				.Replace("\r\n", "\n")
				.Replace("\n", (Environment.NewLine));
			// Assigning the text above raises TextChanged and sets the flag, so it is cleared
			// here; a null argument leaves both the text and the flag unchanged.
			this.isTextModified = false;
		}
	}

	internal bool ApplyAltText(
		IGraphic a)
	{
		// Returns false and leaves the graphic untouched when nothing was typed since the last
		// DisplayAltText.
		if (this.isTextModified)
		{
			a.AlternateText
				= this.AlternativeText;
			return true;
		}

		return false;
	}

	#region IDataAcceptor Members

	public bool ValidateData()
	{
		// No input is rejected, so any text, including empty, is accepted.
		return true;
	}

	public void AcceptData(
		IShape a)
	{
		a.AlternativeText
			= this.AlternativeText;
	}

	public void AcceptData(
		FormatControlCommand a)
	{
	}

	#endregion

	protected override void Dispose(
		bool a)
	{
		if (a
			&& this.components != null)
		{
			this.components.Dispose();
		}

		base.Dispose(a);
	}

	private void InitializeComponent()
	{
		this.tableLayoutPanel = new TableLayoutPanel();
		this.textBox = new TextBox();
		this.labelAlternativeText = new Label();

		base.SuspendLayout();

		this.tableLayoutPanel.SuspendLayout();
		this.tableLayoutPanel.AutoSize = true;
		this.tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tableLayoutPanel.ColumnCount = 1;
		this.tableLayoutPanel.ColumnStyles
			.Add(new ColumnStyle());

		this.tableLayoutPanel.Controls.Add(this.textBox, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.labelAlternativeText, 0, 0);

		this.tableLayoutPanel.Dock = DockStyle.Fill;
		this.tableLayoutPanel.Name = "tableLayoutPanel1";
		this.tableLayoutPanel.RowCount = 2;
		this.tableLayoutPanel.RowStyles
			.Add(new RowStyle());
		this.tableLayoutPanel.RowStyles
			.Add(new RowStyle());

		this.tableLayoutPanel.TabIndex = 0;

		this.textBox.Dock = DockStyle.Fill;
		this.textBox.Multiline = true;
		this.textBox.Name = "tbText";
			this.textBox.ScrollBars = ScrollBars.Vertical;
		this.textBox.TabIndex = 2;

		this.labelAlternativeText.AutoSize = true;
		this.labelAlternativeText.Name = "lblAlt";
			this.labelAlternativeText.TabIndex = 1;
		this.labelAlternativeText.Text = "Alternative text:";

		this.AutoScaleDimensions = new SizeF(96f, 96f);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.Controls.Add(this.tableLayoutPanel);
		this.Name = "AltTextControl";

		this.BackColor = Color.White;
		this.tableLayoutPanel.ResumeLayout(false);
		this.tableLayoutPanel.PerformLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
