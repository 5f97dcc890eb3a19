/*
 * A dialog that attaches an "equal to" style of conditional format to the cell ranges it was
 * given: the user enters a value or a formula, then picks a named style. InitializeFromRule
 * prepares the form, and it hides the value box for operators that test a cell's state. It also
 * pre-fills a midpoint value and builds the style list. Pressing OK validates the input, sets _ab
 * and closes the form, and OnClosed then commits. Picking a style in the combo also commits at
 * once while _ab is still false, which takes the direct, non-undo path. _ac is shared state that
 * tells the combo handler to ignore selection changes raised while the list is being rebuilt or
 * the style editor is open.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;

using Expression = FarPoint.CalcEngine.Expression;

internal class ConditionalEqualForm : ConditionalFormatBaseForm
{
	public ConditionalEqualForm(RalraNo spread) : base(spread, true)
	{
		this.InitializeComponent();

		// This must follow InitializeComponent, because that call creates tbFormula.
		this.tbFormula.AutoExcludeSheetName = true;

		this.LocalizeString();
	}

	#region Private methods

	/// <summary>
	/// Replaces the designer's literal texts with resource strings. It also loads m_customFormat,
	/// the combo entry that opens the named-style editor instead of naming a style.
	/// </summary>
	private void LocalizeString()
	{
		System.Resources.ResourceManager resManager = null;
		resManager = SpreadResources.ResourceStrings2;

		this.Text = resManager.GetString("ConditionalEqualForm.Title");
		this.lbWith.Text = resManager.GetString("Label.With");
		this.btnOk.Text = resManager.GetString("Button.OK");
		btnCancel.Text = resManager.GetString("Button.Cancel");

		m_customFormat = resManager.GetString("ConditionalEqualForm.CutsomFormat");
	}

	#endregion

	#region Protected methods

	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		if (spread != null)
		{
			spread.p_d.IsModelessSelecting = true;
		}
	}

	/// <summary>
	/// Only an OK press sets _ab, so Cancel or the window's close box add nothing new here.
	/// Invalidate repaints either way, which also shows formats already applied from the combo.
	/// </summary>
	protected override void OnClosed(EventArgs e)
	{
		base.OnClosed(e);
		if (_ab)
		{
			CommitRule();
		}
		spread.Invalidate();
	}

	/// <summary>
	/// On a CompactMode change, focus returns to the active text box and both buttons are shown
	/// again before the base reacts.
	/// </summary>
	protected override void OnPropertyChanged(PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "CompactMode")
		{
			ActiveTextBox.Focus();
			this.btnOk.Visible = true;
			btnCancel.Visible = true;
		}
		base.OnPropertyChanged(e);
	}

	#endregion

	#region Public methods

	/// <summary>
	/// defaultValue2 becomes the bold description label. The four state operators need no
	/// comparison value, so the text box and the "with" label are hidden. The style combo is then
	/// moved to the left margin of that row and widened to fill it. Other operators get a midpoint
	/// pre-filled from GetInitialFormulaValue.
	/// </summary>
	public override void InitializeFromRule(RalraNo spread, string defaultValue1, string defaultValue2, ComparisonOperator selectedOperator, CellRange[] ranges)
	{
		base.InitializeFromRule(spread, defaultValue1, defaultValue2, selectedOperator, ranges);

		this.lbDesc.Text = defaultValue2;
		if (selectedOperator == ComparisonOperator.IsEmpty ||
		selectedOperator == ComparisonOperator.IsBlank ||
		selectedOperator == ComparisonOperator.IsTrue ||
		selectedOperator == ComparisonOperator.IsFalse)
		{
			m_isTrueOrFalse = true;
			this.tbFormula.Visible = false;
			this.lbWith.Visible = false;
			// The width is the form width less 28 pixels of margin.
			this.cbNameStyle.Location = new Point(10, 36);
			this.cbNameStyle.Width = this.Width - 28;
		}
		else
		{
			this.tbFormula.Text = GetInitialFormulaValue();
		}

		InitializeStyleList();

		_ac = false;
	}

	#endregion

	#region Data validation

	/// <summary>
	/// This only checks for an empty value when the operator needs one. Whether a formula is well
	/// formed is checked separately by m_f in OnOkButtonClicked and in CommitRule.
	/// </summary>
	protected override bool IsInputValid()
	{
		if (!m_isTrueOrFalse && string.IsNullOrEmpty(tbFormula.Text))
		{
			return false;
		}

		return true;
	}

	#endregion

	#region CommitRule

	/// <summary>
	/// Returns without applying anything when the input is empty, when a formula fails m_f, or when
	/// the chosen style name is found in neither style list.
	/// </summary>
	protected override void CommitRule()
	{
		if (!IsInputValid())
		{
			return;
		}

		bool isFormula = false;
		Expression expressFormula = null;
		// Text that starts with "=" is treated as a formula and has the "=" stripped before
		// checking and parsing. Any m_f result that is not positive aborts the commit.
		if (!m_isTrueOrFalse && this.tbFormula.Text.StartsWith("="))
		{
			if (m_f(this.tbFormula.Text.Substring(1)) > 0)
			{
				ArrayList sheetModelList = new ArrayList();
				foreach (SheetView sheet in spread.Sheets)
				{
					sheetModelList.Add(sheet.DataModel);
				}
				DefaultSheetDataModel model = _at.DataModel as DefaultSheetDataModel;
				// The first parse uses the model's custom functions and names. If that throws
				// ParseException, the text is parsed again with the flag set to true and the calc
				// controller's function and cell lists. expressFormula is used only by the undo
				// action; the direct path below passes the formula text instead.
				try
				{
					expressFormula = _ah.Parse(this.tbFormula.Text.Substring(1),
						0, 0, false,
						model.GetCustomFunctions(), model.GetCustomNames(), sheetModelList);
				}
				catch (FarPoint.Win.Spread.Model.ParseException)
				{
					expressFormula = _ah.Parse(this.tbFormula.Text.Substring(1),
						0, 0, true,
						model.CalcController.functions, model.CalcController.cells, sheetModelList);
				}
				isFormula = true;
			}
			else
			{
				return;
			}
		}

		// _ai is checked first, and InitializeStyleList adds the _aj to _ao styles to it; spread's
		// NamedStyles is checked second.
		NamedStyle namedStyle = _ai.Find(cbNameStyle.Text);
		if (namedStyle == null)
		{
			namedStyle = spread.NamedStyles.Find(cbNameStyle.Text);
			if (namedStyle == null)
			{
				return;
			}
		}

		// Only the path after OK, with undo allowed, lands here. A single undo action then covers
		// every range in _as and gets both the parsed expression and the raw text.
		if (_ab && spread.AllowUndo)
		{
			ConditionalFormatUndoAction action = new ConditionalFormatUndoAction(_at, _as, namedStyle, _aq, expressFormula, null, tbFormula.Text, null);

			spread.UndoManager.PerformUndoAction(action);
		}
		else
		{
			#region code for CellRanges.
			// Each range is classified by its -1 markers. Both -1 means the whole sheet, with the
			// counts forced to 0. Only Row -1 means whole columns, only Column -1 means whole
			// rows, and both non-negative means a block of cells. The counts start at -1, so a
			// column range keeps rowCount -1 and a row range keeps colCount -1, which sends both
			// to the final else branch.
			int rowCount = -1;
			int colCount = -1;
			int row = 0;
			int col = 0;
			CellRangeType type = CellRangeType.Sheet;
			foreach (CellRange range in _as)
			{
				type = CellRangeType.Sheet;
				rowCount = -1;
				colCount = -1;
				row = 0;
				col = 0;
				if (range.Row == -1 && range.Column == -1)
				{
					rowCount = 0;
					colCount = 0;
				}
				else if (range.Row == -1 && range.Column != -1)
				{
					type = CellRangeType.Column;
					col = range.Column;
					colCount = range.ColumnCount;
				}
				else if (range.Row != -1 && range.Column == -1)
				{
					type = CellRangeType.Row;
					row = range.Row;
					rowCount = range.RowCount;
				}
				else if (range.Row >= 0 && range.Column >= 0)
				{
					type = CellRangeType.Cell;
					row = range.Row;
					col = range.Column;
					rowCount = range.RowCount;
					colCount = range.ColumnCount;
				}

				ConditionalFormat conditionalFormat = null;

				// For a sheet range, m_j receives range.Row and range.Column, so it gets -1, -1
				// and is called once for the whole sheet.
				if (rowCount == 0 && colCount == 0)
				{
					if (type == CellRangeType.Sheet)
					{
						if (m_isTrueOrFalse)
						{
							// State operators pass no formula text.
							conditionalFormat = new ConditionalFormat(null, null, namedStyle, _aq);
						}
						else if (isFormula)
						{
							conditionalFormat = new ConditionalFormat(this.tbFormula.Text.Substring(1), null, namedStyle, _aq);
						}
						else
						{
							// Plain, non-formula text goes through m_b before it becomes the
							// condition.
							string formula = m_b(this.tbFormula.Text);

							conditionalFormat = new ConditionalFormat(formula, null, namedStyle, _aq);
						}
						m_j(range.Row, range.Column, conditionalFormat);
					}
				}
				else if (rowCount > 0 && colCount > 0)//cells
				{
					for (int i = 0; i < rowCount; i++)
					{
						for (int j = 0; j < colCount; j++)
						{
							if (type == CellRangeType.Cell)
							{
								if (m_isTrueOrFalse)
								{
									conditionalFormat = new ConditionalFormat(null, null, namedStyle, _aq);
								}
								else if (isFormula)
								{
									conditionalFormat = new ConditionalFormat(this.tbFormula.Text.Substring(1), null, namedStyle, _aq);
								}
								else
								{
									string formula = m_b(this.tbFormula.Text);

									conditionalFormat = new ConditionalFormat(formula, null, namedStyle, _aq);
								}

								m_j(row + i, col + j, conditionalFormat);//use the method defined in the base class.
							}
						}
					}
				}
				else
				{
					int r = -1;
					int c = -1;
					// The unused count is -1, so the larger value is the real count. For example,
					// Row -1, Column 2, ColumnCount 3 gives tempCount 3, and m_j is called for
					// columns 2, 3 and 4 with a row of -1.
					int tempCount = (rowCount > colCount) ? rowCount : colCount;
					for (int i = 0; i < tempCount; i++)
					{
						if (type == CellRangeType.Column)
						{
							r = -1;
							c = range.Column + i;
						}
						else if (type == CellRangeType.Row)
						{
							r = range.Row + i;
							c = -1;
						}

						if (m_isTrueOrFalse)
						{
							conditionalFormat = new ConditionalFormat(null, null, namedStyle, _aq);
						}
						else if (isFormula)
						{
							conditionalFormat = new ConditionalFormat(this.tbFormula.Text.Substring(1), null, namedStyle, _aq);
						}
						else
						{
							string formula = m_b(this.tbFormula.Text);

							conditionalFormat = new ConditionalFormat(formula, null, namedStyle, _aq);
						}

						m_j(r, c, conditionalFormat);//use the method defined in the base class.
					}
				}
			}
			#endregion

			// Called once after all ranges are done, not once per cell.
			spread.m_nx();
		}
	}

	/// <summary>
	/// With both date bounds still at their extremes, the value is the numeric midpoint formatted
	/// to one decimal in the current culture. For example, 10 and 25 give "17.5". An empty string
	/// is returned if either numeric bound is still at its extreme. Otherwise the midpoint of the
	/// two dates is taken by ticks and formatted as yyyy-MM-dd.
	/// </summary>
	private string GetInitialFormulaValue()
	{
		if (_ag == DateTime.MinValue && _af == DateTime.MaxValue)
		{
			if (_ad == double.MinValue || _ae == double.MaxValue)
			{
				return "";
			}
			return ((this._ae + this._ad) / 2).ToString("#0.0");
		}
		else
		{
			// Two DateTime tick counts summed stay below long.MaxValue, so this addition cannot
			// overflow.
			long t = (this._ag.Ticks + this._af.Ticks) / 2;
			DateTime time = new DateTime(t);
			return time.ToString("yyyy-MM-dd");
		}
	}

	/// <summary>
	/// _ac is held true while the list is rebuilt. The names come from _ap's keys when _ap is set
	/// and the Style legacy flag is off. Otherwise they are spread's named styles followed by the
	/// names in _ai.
	/// </summary>
	private void InitializeStyleList()
	{
		this._ac = true;
		cbNameStyle.Items.Clear();
		if (_ap != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
		{
			System.Collections.Generic.Dictionary<string, int>.KeyCollection colKeys = _ap.Keys;
			foreach (string key in colKeys)
			{
				cbNameStyle.Items.Add(key);
			}
		}
		else
		{
			_ai.Add(_aj);
			_ai.Add(_ak);
			_ai.Add(_al);
			_ai.Add(_am);
			_ai.Add(_an);
			_ai.Add(_ao);
			for (int i = 0; i < spread.NamedStyles.Count; i++)
			{
				cbNameStyle.Items.Add(spread.NamedStyles[i].Name);
			}
			for (int i = 0; i < _ai.Count; i++)
			{
				cbNameStyle.Items.Add(_ai[i].Name);
			}
		}

		// m_customFormat is always added last, so index 0 is a real style whenever at least one
		// style was listed.
		cbNameStyle.Items.Add(m_customFormat);

		// Clearing the items reset the selection to -1, so this raises SelectedIndexChanged, and
		// the handler runs before _ac is cleared, so it ignores the change.
		cbNameStyle.SelectedIndex = 0;
		this._ac = false;
	}
	#endregion

	#region Events

	/// <summary>
	/// While _ac is true this does nothing. The custom entry opens the named-style collection
	/// editor and then rebuilds the list. Any other choice runs m_g and commits straight away.
	/// </summary>
	private void OnComboSelectedIndexChanged(object sender, EventArgs e)
	{
		if (_ac)
		{
			return;
		}

		if (this.cbNameStyle.Text.Equals(m_customFormat))
		{
			// _ac stays true while the editor is open, so selection changes raised meanwhile are
			// ignored until the list is rebuilt.
			_ac = true;
			spread.ShowCollectionEditor(spread, CollectionEditorOptions.NamedStyles);
			_ac = false;
			InitializeStyleList();
		}
		else
		{
			base.m_g();
			CommitRule();
		}
	}

	/// <summary>
	/// A formula is accepted only when m_f returns a positive value. The results 0, -1 and -2 each
	/// show their own resource message and leave the dialog open, and any other negative value does
	/// nothing. When the value box is hidden its text is empty, so the else branch runs and
	/// IsInputValid accepts it.
	/// </summary>
	private void OnOkButtonClicked(object sender, EventArgs e)
	{
		if (tbFormula.Text.StartsWith("="))
		{
			int r = m_f(this.tbFormula.Text.Substring(1));
			if (r > 0)
			{
				_ab = true;
				Close();
			}
			else if (r == 0)
			{
				System.Windows.Forms.MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.DirectWorksheetRefInConditionalFormat"),
				spread.MessageBoxCaption,
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Exclamation);

				tbFormula.Focus();
			}
			else if (r == -1)
			{
				System.Windows.Forms.MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.UnionIntersectionOrConstantArrayInConditionalFormat"),
				spread.MessageBoxCaption,
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Exclamation);
				ActiveTextBox.Focus();
			}
			else if (r == -2)//valid Formula required
			{
				System.Windows.Forms.MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.ValidFormulaRequired"),
				spread.MessageBoxCaption,
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Exclamation);
				ActiveTextBox.Focus();
			}
		}
		else
		{
			if (IsInputValid())
			{
				_ab = true;
				Close();
			}
			else
			{
				System.Windows.Forms.MessageBox.Show(
					SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEnteredValue"),
					spread.MessageBoxCaption,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Exclamation);
				tbFormula.Focus();
			}
		}
	}

	private void OnCancelButtonClicked(object sender, EventArgs e)
	{
		Close();
	}

	#endregion

	#region Disposing

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#endregion
	#region Component Designer generated code

	/// <summary>
	/// Designer layout; LocalizeString later replaces the literal texts. DropDownList keeps the
	/// combo text equal to one of its items. AcceptButton and CancelButton bind Enter to OK and
	/// Escape to Cancel.
	/// </summary>
	void InitializeComponent()
	{
		this.tbFormula = new FarPoint.Win.Spread.ModelessTextBox();
		this.lbDesc = new System.Windows.Forms.Label();
		this.cbNameStyle = new System.Windows.Forms.ComboBox();
		this.lbWith = new System.Windows.Forms.Label();
		this.btnOk = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// tbFormula
		// 
		this.tbFormula.IsCompact = false;
		this.tbFormula.PreferModifyRangeReference = false;
		this.tbFormula.LastText = "";
		this.tbFormula.Location = new System.Drawing.Point(12, 36);
		this.tbFormula.Name = "tbFormula";
		this.tbFormula.Size = new System.Drawing.Size(210, 20);
		this.tbFormula.TabIndex = 0;
		// 
		// lbDesc
		// 
		this.lbDesc.AutoSize = true;
		this.lbDesc.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		this.lbDesc.Location = new System.Drawing.Point(12, 9);
		this.lbDesc.Name = "lbDesc";
		this.lbDesc.Size = new System.Drawing.Size(41, 13);
		this.lbDesc.TabIndex = 1;
		this.lbDesc.Text = "label1";
		// 
		// cbNameStyle
		// 
		this.cbNameStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbNameStyle.FormattingEnabled = true;
		this.cbNameStyle.Location = new System.Drawing.Point(268, 35);
		this.cbNameStyle.Name = "cbNameStyle";
		this.cbNameStyle.Size = new System.Drawing.Size(190, 21);
		this.cbNameStyle.TabIndex = 2;
		this.cbNameStyle.SelectedIndexChanged += new System.EventHandler(this.OnComboSelectedIndexChanged);
		// 
		// lbWith
		// 
		this.lbWith.AutoSize = true;
		this.lbWith.Location = new System.Drawing.Point(230, 43);
		this.lbWith.Name = "label2";
		this.lbWith.Size = new System.Drawing.Size(26, 13);
		this.lbWith.TabIndex = 3;
		this.lbWith.Text = "with";
		// 
		// btnOk
		// 
		this.btnOk.Location = new System.Drawing.Point(303, 72);
		this.btnOk.Name = "button1";
		this.btnOk.Size = new System.Drawing.Size(75, 23);
		this.btnOk.TabIndex = 4;
		this.btnOk.Text = "OK";
		this.btnOk.UseVisualStyleBackColor = true;
		this.btnOk.Click += new System.EventHandler(this.OnOkButtonClicked);
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(384, 72);
		this.btnCancel.Name = "button2";
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 5;
		this.btnCancel.Text = "Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new System.EventHandler(this.OnCancelButtonClicked);
		// 
		// ConditionalEqualForm
		// 
		this.AcceptButton = this.btnOk;
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.CancelButton = this.btnCancel;
		this.ClientSize = new System.Drawing.Size(467, 100);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.btnOk);
		this.Controls.Add(this.lbWith);
		this.Controls.Add(this.cbNameStyle);
		this.Controls.Add(this.lbDesc);
		this.Controls.Add(this.tbFormula);
		this.Name = "ConditionalEqualForm";
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Set to true only by InitializeFromRule and never cleared afterwards. While true, the dialog
	/// needs no comparison value.
	/// </summary>
	private bool m_isTrueOrFalse = false;

	string m_customFormat;
	System.ComponentModel.IContainer components;
	FarPoint.Win.Spread.ModelessTextBox tbFormula;
	System.Windows.Forms.Label lbDesc;
	System.Windows.Forms.ComboBox cbNameStyle;
	System.Windows.Forms.Label lbWith;
	System.Windows.Forms.Button btnOk;
	System.Windows.Forms.Button btnCancel;
	#endregion
}
