/*
 * Lets the user pick one of the given names and either insert it into the active cell's text or
 * write the whole list of names into the sheet. The constructor fills the list box and widens the
 * form to fit the longest name. It hides the list button while a cell is being edited, or when the
 * target block would touch locked cells on a protected sheet. ConvertToActiveRange computes that
 * block twice: once for this check and again when the list button is clicked, from the selection
 * at that moment.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

internal class PasteDefinedNameDialog : Form
{
	public PasteDefinedNameDialog(RalraNo spread, IName[] names)
	{
		this._spread = spread;
		this.InitializeComponent();
		this.LoadResource();
		this.SetItemSource(names);
		if (spread.ActiveView.EditMode)
		{
			this.btnPasteList.Visible = false;
			return;
		}
		SheetView activeSheet = spread.ActiveSheet;
		GrapeCity.Spreadsheet.Reference target = this.ConvertToActiveRange(activeSheet.Worksheet, names);
		// An empty target (several selections) keeps the button visible, so that a click can show
		// the multi-selection warning.
		this.btnPasteList.Visible = (target.IsEmpty() || !activeSheet.Protect || !activeSheet.HasLockedCells(target.Row, target.Column, target.Row2, target.Column2));
	}

	/// <summary>
	/// Builds a block of names.Length rows by two columns, anchored at the active cell or at the
	/// top-left of the single selection. For example, the active cell at row 5, column 2 with 3
	/// names gives rows 5–7 and columns 2–3, clipped to the sheet's last row and column. A
	/// multi-row selection instead limits the block to its intersection with that selection. More
	/// than one selection gives Empty.
	/// </summary>
	private GrapeCity.Spreadsheet.Reference ConvertToActiveRange(Worksheet ws, IName[] names)
	{
		GrapeCity.Spreadsheet.Reference[] selections = ws.View.GetSelections(false);
		if (selections.Length > 1)
		{
			return GrapeCity.Spreadsheet.Reference.Empty;
		}
		int row;
		int column;
		if (selections.Length == 0)
		{
			ws.View.GetActiveCell(out row, out column);
		}
		else
		{
			GrapeCity.Spreadsheet.Reference activeRange = selections[0];
			ws.RefineAccessibleRangeReference(ref activeRange);
			row = activeRange.Row;
			column = activeRange.Column;
			if (activeRange.RowCount != 1)
			{
				GrapeCity.Spreadsheet.Reference listRange = new GrapeCity.Spreadsheet.Reference(row, column, row + names.Length - 1, column + 1);
				return listRange.IntersectWith(ref activeRange);
			}
		}
		return new GrapeCity.Spreadsheet.Reference(row, column, Math.Min(row + names.Length - 1, ws.RowCount - 1), Math.Min(column + 1, ws.ColumnCount - 1));
	}

	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		// Keeps at least 10 pixels between the list button and OK. For example, a gap of 4 widens
		// the form by 6.
		int distance = this.btnOk.Left - this.btnPasteList.Right;
		if (distance < 10)
		{
			base.Width += 10 - distance;
		}
	}

	private void SetItemSource(IName[] names)
	{
		base.SuspendLayout();
		Worksheet worksheet = this._spread.ActiveSheet.Worksheet;
		this.lstPatseName.DataSource = names;
		this.lstPatseName.DisplayMember = "Name";
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < this.lstPatseName.Items.Count; i++)
		{
			string name = ((DefinedName)this.lstPatseName.Items[i]).Name;
			stringBuilder.Append(name);
			stringBuilder.Append('\n');
		}
		// Joining the names with newlines makes the measured width that of the widest name; the
		// always-visible scrollbar is added on top. The form then grows by the shortfall, capped
		// by the list's maximum width of 550.
		int width = TextRenderer.MeasureText(stringBuilder.ToString(), this.lstPatseName.Font).Width + SystemInformation.VerticalScrollBarWidth;
		if (width > this.lstPatseName.Size.Width)
		{
			int maxWidth = Math.Min(width, this.lstPatseName.MaximumSize.Width);
			int diff = maxWidth - this.lstPatseName.Size.Width;
			base.Width += diff;
		}
		base.ResumeLayout();
	}

	private void LoadResource()
	{
		MultilingualResourcesManager rm = new MultilingualResourcesManager(typeof(PasteDefinedNameDialog));
		this.lbPasteName.Text = rm.GetString("lbPasteName.Text");
		this.Text = rm.GetString("this.Text");
		this.btnPasteList.Text = rm.GetString("btnPasteList.Text");
		this.btnOk.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.OK");
		this.btnCancel.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.Cancel");
	}

	private void btnOk_Click(object sender, EventArgs e)
	{
		IName item = (IName)this.lstPatseName.SelectedItem;
		RalraNo spread = this._spread;
		SpreadView view = spread.ActiveView;
		if (view.EditMode)
		{
			IEditorHost editor = view.EditingControl as IEditorHost;
			if (editor != null)
			{
				string name = item.Name;
				int selectionStart = editor.SelectionStart;
				// At the start of the editor text the name gets '=', which makes the entry a
				// formula. After a character that IsNcharValue accepts, it gets '+' so that it
				// does not merge with the preceding token.
				if (selectionStart == 0)
				{
					name = "=" + name;
				}
				else if (this.IsNcharValue(editor.Text[selectionStart - 1]))
				{
					name = "+" + name;
				}
				editor.SelectedText = name;
			}
		}
		else
		{
			QueryValueEventArgs e2 = new QueryValueEventArgs(null);
			e2.Result = item.Name;
			view.StartCellEditing(e2, true);
		}
		this.DialogResult = DialogResult.OK;
		base.Close();
	}

	/// <summary>
	/// Returns false for whitespace and for the separator and operator characters listed; anything
	/// else, such as letters, digits or ')', returns true.
	/// </summary>
	private bool IsNcharValue(char ch)
	{
		switch (ch)
		{
		case '\t':
		case '\n':
		case '\r':
		case ' ':
		case '!':
		case '&':
		case '(':
		case '*':
		case '+':
		case ',':
		case '-':
		case '.':
		case '/':
		case ':':
		case '<':
		case '=':
		case '>':
		case '@':
		case '^':
		case 'Š':
			return false;
		default:
			return true;
		}
	}

	private void btnPasteList_Click(object sender, EventArgs e)
	{
		IName[] names = (IName[])this.lstPatseName.DataSource;
		RalraNo spread = this._spread;
		Worksheet worksheet = spread.ActiveSheet.Worksheet;
		GrapeCity.Spreadsheet.Reference range = this.ConvertToActiveRange(worksheet, names);
		// The dialog result reports whether the paste command succeeded; an empty range instead
		// shows the warning and cancels.
		if (range.IsEmpty())
		{
			ResourceManager rm = SpreadResources.ResourceStrings2;
			MessageBox.Show(rm.GetString("RalraNo.MultiSelectionWarningMessage"), this._spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			this.DialogResult = DialogResult.Cancel;
		}
		else
		{
			CommandResult commandResult = spread.ActiveView.ExecuteCommand(new PasteDefinedNameListCommand(worksheet, range.Row, range.Column, range.RowCount, range.ColumnCount));
			this.DialogResult = (commandResult.Success ? DialogResult.OK : DialogResult.Cancel);
		}
		base.Close();
	}

	private void btnCancel_Click(object sender, EventArgs e)
	{
		base.Close();
	}

	private void lstPatseName_MouseDoubleClick(object sender, MouseEventArgs e)
	{
		this.btnOk.PerformClick();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.lbPasteName = new Label();
		this.lstPatseName = new ListBox();
		this.btnOk = new Button();
		this.btnCancel = new Button();
		this.btnPasteList = new Button();
		base.SuspendLayout();
		this.lbPasteName.AutoSize = true;
		this.lbPasteName.Location = new System.Drawing.Point(3, 8);
		this.lbPasteName.Margin = new Padding(3);
		this.lbPasteName.Name = "lbPasteName";
		this.lbPasteName.Size = new System.Drawing.Size(63, 13);
		this.lbPasteName.TabIndex = 0;
		this.lbPasteName.Text = "Patse name";
		this.lstPatseName.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
		this.lstPatseName.FormattingEnabled = true;
		this.lstPatseName.IntegralHeight = false;
		this.lstPatseName.Location = new System.Drawing.Point(6, 24);
		this.lstPatseName.Margin = new Padding(2, 0, 2, 6);
		this.lstPatseName.Name = "lstPatseName";
		this.lstPatseName.ScrollAlwaysVisible = true;
		this.lstPatseName.Size = new System.Drawing.Size(242, 109);
		this.lstPatseName.MaximumSize = new System.Drawing.Size(
			550, 
			150
		);
		this.lstPatseName.TabIndex = 1;
		this.lstPatseName.MouseDoubleClick += new MouseEventHandler(this.lstPatseName_MouseDoubleClick);
		this.btnOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
		this.btnOk.AutoSize = true;
		this.btnOk.Location = new System.Drawing.Point(90, 142);
		this.btnOk.Name = "btnOK";
		this.btnOk.Size = new System.Drawing.Size(75, 23);
		this.btnOk.TabIndex = 2;
		this.btnOk.Text = "OK";
		this.btnOk.UseVisualStyleBackColor = true;
		this.btnOk.Click += new EventHandler(this.btnOk_Click);
		this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
		this.btnCancel.AutoSize = true;
		this.btnCancel.DialogResult = DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(173, 142);
		this.btnCancel.Margin = new Padding(3, 3, 0, 3);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 3;
		this.btnCancel.Text = "Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
		this.btnPasteList.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
		this.btnPasteList.AutoSize = true;
		this.btnPasteList.Location = new System.Drawing.Point(6, 142);
		this.btnPasteList.Margin = new Padding(0, 3, 3, 3);
		this.btnPasteList.Name = "btnPasteList";
		this.btnPasteList.Size = new System.Drawing.Size(75, 23);
		this.btnPasteList.TabIndex = 4;
		this.btnPasteList.Text = "Patse List";
		this.btnPasteList.UseVisualStyleBackColor = true;
		this.btnPasteList.Click += new EventHandler(this.btnPasteList_Click);
		base.AcceptButton = this.btnOk;
		base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoSize = true;
		base.CancelButton = this.btnCancel;
		base.ClientSize = new System.Drawing.Size(254, 174);
		base.Controls.Add(this.btnPasteList);
		base.Controls.Add(this.btnCancel);
		base.Controls.Add(this.btnOk);
		base.Controls.Add(this.lstPatseName);
		base.Controls.Add(this.lbPasteName);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "PasteNameDialog";
		base.Padding = new Padding(6);
		base.ShowIcon = false;
		base.StartPosition = FormStartPosition.CenterParent;
		this.Text = "Paste Name";
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	private RalraNo _spread;

	private IContainer components;

	private Label lbPasteName;

	private ListBox lstPatseName;

	private Button btnOk;

	private Button btnCancel;

	private Button btnPasteList;
}
