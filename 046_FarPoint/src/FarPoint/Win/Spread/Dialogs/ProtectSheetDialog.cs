/*
 * Shows a password dialog that either protects or unprotects the active sheet, and which one is
 * fixed when the dialog is built, from the sheet's protection mode at that time. The constructor
 * captures the sheet and two flags, then InitializeComponent builds the shared controls and calls
 * SetResourceLanguage. SetResourceLanguage localizes the texts and picks the layout: a list of
 * worksheet locks pre-checked from the sheet's current locks, a rebuilt form for chart sheets, or
 * a single password row for unprotecting. OnAccept either confirms the password through a second
 * dialog and calls ProtectSheet, or runs an unprotect command; both go through the sheet's undo
 * manager, and OnAccept then raises a full workbook state update. ProtectOptionList is the checked
 * list that draws each lock entry and keeps Tab navigation inside the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread.Dialogs
{
	/// <summary>
	/// Summary description for ProtectSheetDialog.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ProtectSheetDialog : InputTextDialog
	{
		/// <summary>
		/// Created in SetResourceLanguage and used again by OnAccept for its message boxes, so
		/// SetResourceLanguage must have run before the dialog is accepted.
		/// </summary>
		private FarPoint.MultilingualResourcesManager _resourceManager;
		/// <summary>
		/// The active sheet's worksheet at construction; it is later cast to Worksheet,
		/// SpreadWorksheet2 or IChart depending on the path, so the sheet must support those casts.
		/// </summary>
		private ISheet m_sheet;
		/// <summary>
		/// True when the sheet had any protection mode at construction; it selects the layout and
		/// the protect or unprotect branch in OnAccept, and it is not refreshed after a command
		/// runs.
		/// </summary>
		private bool m_protected;
		/// <summary>
		/// Set when the spread's LegacyBehaviors include Protect; it hides the lock options and
		/// skips moving the active cell after protecting.
		/// </summary>
		private bool m_legacyProtect;
		private IContainer components;
		
		#region constructor/dispose
		/// <summary>
		/// Initializes a new instance of the <see cref="ProtectSheetDialog"/> class.
		/// </summary>
		/// <param name="spread">The spread.</param>
		public ProtectSheetDialog( RalraNo spread )
		{
			this.m_sheet = spread.ActiveSheet.Worksheet;
			this.m_protected = this.m_sheet.ProtectionMode != ProtectionMode.None;
			this.m_legacyProtect = (spread.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
			// The three fields above must be set first, because InitializeComponent calls
			// SetResourceLanguage, which reads all of them.
			this.InitializeComponent();
		}

		/// <summary>
		/// Sets the resource language.
		/// </summary>
		private void SetResourceLanguage()
		{
			_resourceManager = new FarPoint.MultilingualResourcesManager(typeof(ProtectSheetDialog));
			
			// Unprotected sheet: build the protect layout.
			if (!this.m_protected)
			{
				this.Title = _resourceManager.GetString("ProtectSheetDialog_TitlePasswordProtect");
				TextInputPrompt.Text = _resourceManager.GetString("ProtectSheetDialog_lblPasswordProtect");
				// Legacy mode shows only the password box, with no per-lock options.
				this.lblOptions.Visible = this.lstOptions.Visible = !this.m_legacyProtect;

				if (!this.m_legacyProtect)
				{
					if (this.m_sheet.Type != WorksheetType.ChartSheet)
					{
						this.lblOptions.Text = _resourceManager.GetString("lblOptions");
						// The order of this list fixes the item indices used by the SetItemChecked
						// calls below and by OnItemCheck, where index 0 is selecting locked cells
						// and index 1 is selecting unlocked cells.
						var _nItems = new List<Tuple<WorksheetLocks, string>>()
						{
							new Tuple<WorksheetLocks, string>(WorksheetLocks.SelectLockedCells, _resourceManager.GetString("option_SelectedLockedCells")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.SelectUnlockedCells, _resourceManager.GetString("option_SelectedUnLockedCells")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.FormatCells, _resourceManager.GetString("option_FormatCells")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.FormatColumns, _resourceManager.GetString("option_FormatColumns")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.FormatRows, _resourceManager.GetString("option_FormatRows")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.InsertColumns, _resourceManager.GetString("option_InsertColumns")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.InsertRows, _resourceManager.GetString("option_InsertRows")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.InsertHyperlinks, _resourceManager.GetString("option_InsertHyperlinks")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.MoveColumns, _resourceManager.GetString("option_MoveColumns")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.MoveRows, _resourceManager.GetString("option_MoveRows")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.DeleteColumns, _resourceManager.GetString("option_DeleteColumns")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.DeleteRows, _resourceManager.GetString("option_DeleteRows")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.Sort, _resourceManager.GetString("option_Sort")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.AutoFilter, _resourceManager.GetString("option_UserAutoFilter")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.PivotTables, _resourceManager.GetString("option_UserPivotTableAndPivotChart")),
							new Tuple<WorksheetLocks, string>(WorksheetLocks.Objects, _resourceManager.GetString("option_EditObjects"))
						};
						var items = this.lstOptions.Items;

						for (int i = 0; i < _nItems.Count; i++)
						{
							items.Add(_nItems[i]);
						}
               
                           // The cast assumes that every sheet reaching this point that is not a
                           // chart sheet is a Worksheet.
                           var sheet = (Worksheet)this.m_sheet;
                           WorksheetLocks locks = sheet.Locks;

                           // Each flag is true when its lock bit is set on the sheet. A checked
                           // item means the action is allowed, so items start with the inverted
                           // flag; for example, if Locks contains FormatCells, flag3 is true and
                           // item 2 starts unchecked.
                           var flag = ((int)locks & (int)WorksheetLocks.Objects) != 0;
                           var flag2 = ((int)locks & (int)WorksheetLocks.AutoFilter) != 0;
                           var flag3 = ((int)locks & (int)WorksheetLocks.FormatCells) != 0;
                           var flag4 = ((int)locks & (int)WorksheetLocks.FormatColumns) != 0;
                           var flag5 = ((int)locks & (int)WorksheetLocks.FormatRows) != 0;
                           var flag6 = ((int)locks & (int)WorksheetLocks.InsertColumns) != 0;
                           var flag7 = ((int)locks & (int)WorksheetLocks.InsertRows) != 0;
                           var flag8 = ((int)locks & (int)WorksheetLocks.InsertHyperlinks) != 0;
                           var flag9 = ((int)locks & (int)WorksheetLocks.MoveColumns) != 0;
                           var flag10 = ((int)locks & (int)WorksheetLocks.MoveRows) != 0;
                           var flag11 = ((int)locks & (int)WorksheetLocks.DeleteColumns) != 0;
                           var flag12 = ((int)locks & (int)WorksheetLocks.DeleteRows) != 0;
                           var flag13 = ((int)locks & (int)WorksheetLocks.SelectLockedCells) != 0;
                           var flag14 = ((int)locks & (int)WorksheetLocks.Sort) != 0;
                           var flag15 = ((int)locks & (int)WorksheetLocks.PivotTables) != 0;
                           var flag16 = ((int)locks & (int)WorksheetLocks.SelectUnlockedCells) != 0;


                           // The indices must match the list order above: flag13 belongs to index
                           // 0 and flag16 to index 1, whatever their flag numbers suggest.
                           this.lstOptions.SetItemChecked(0, !flag13);
						this.lstOptions.SetItemChecked(1, !flag16);
						this.lstOptions.SetItemChecked(2, !flag3);
						this.lstOptions.SetItemChecked(3, !flag4);
						this.lstOptions.SetItemChecked(4, !flag5);
						this.lstOptions.SetItemChecked(5, !flag6);
						this.lstOptions.SetItemChecked(6, !flag7);
						this.lstOptions.SetItemChecked(7, !flag8);
						this.lstOptions.SetItemChecked(8, !flag9);
						this.lstOptions.SetItemChecked(9, !flag10);
						this.lstOptions.SetItemChecked(10, !flag11);
						this.lstOptions.SetItemChecked(11, !flag12);
						this.lstOptions.SetItemChecked(12, !flag14);
						this.lstOptions.SetItemChecked(13, !flag2);
						this.lstOptions.SetItemChecked(14, !flag15);
						this.lstOptions.SetItemChecked(15, !flag);
						// tblOptions is created in InitializeComponent but is placed in the main
						// layout only here, so the legacy and unprotect layouts never show it.
						this.tblMainLayout.Controls.Add(tblOptions, 0, 2);

						this.tblMainLayout.SetColumnSpan( this.tblOptions, 4);

						// The options list needs a taller, resizable form; OnShown later turns
						// AutoSize off so the user can resize it.
						MinimumSize = new Size( 320, 216);
						ClientSize = new Size( 320, 373);
						FormBorderStyle = FormBorderStyle.Sizable;

						// Index 0 brings the main layout to the front of the form's z-order.
						this.Controls.SetChildIndex(tblMainLayout, 0);
						this.tblMainLayout.TabStop = false;
						this.tblOptions.TabStop = false;
						
						// Tab order runs from the password, through the protect checkbox and the
						// options, to the buttons.
						TextInputPrompt.TabIndex = 1;
						TextInputInputBox.TabIndex = 2;							
						this.ckbProtect.TabIndex = 3;
						this.lblOptions.TabIndex = 4;
						this.lstOptions.TabIndex = 5;
						TextInputCapsLockWarning.TabIndex = 6;
						TextInputOkButton.TabIndex = 7;
						TextInputCancelButton.TabIndex = 8;
					}
					else 
					{
						// Chart sheets have no worksheet locks, so the inherited layout is
						// discarded and a smaller form is built with one Objects checkbox and the
						// password box.
						this.SuspendLayout();
						this.Controls.Clear();

						var tableLayout = new System.Windows.Forms.TableLayoutPanel();
						tableLayout.SuspendLayout();

						var protectLabel = new UnderlinedLabel();
						protectLabel.Width = 200;
						protectLabel.Text = _resourceManager.GetString("lblProtect");
						protectLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
						protectLabel.Margin = new Padding(1, 3, 3, 1);
						protectLabel.TabIndex = 1;

						// cbObjects exists only on this path, and ProtectSheet reads it only for
						// chart sheets.
						this.cbObjects = new CheckBox
						{
							AutoSize = true,
							Text = _resourceManager.GetString("cbObjects"),
							Margin = new Padding(9, 0, 0, 9),
							Checked = true,
							TabIndex = 3,
						};

						TextInputPrompt.AutoSize = true;
						TextInputPrompt.Margin = new Padding(1, 3, 3, 1);
						TextInputPrompt.Text = _resourceManager.GetString("lblPassword");
						TextInputPrompt.TabIndex = 4;

						TextInputInputBox.Width = 200;
						TextInputInputBox.Location = new Point(0, 0);
						TextInputInputBox.Dock = DockStyle.Fill;
						TextInputInputBox.Margin = new Padding(3);
						TextInputInputBox.TabIndex = 5;

						TextInputCapsLockWarning.AutoSize = true;
						TextInputCapsLockWarning.Dock = DockStyle.Left;
						TextInputCapsLockWarning.TextAlign = ContentAlignment.MiddleLeft;

						// Three columns, with the middle one taking the spare width, so the OK and
						// Cancel buttons sit at the right of row 5 while the caps lock warning
						// stays on the left.
						tableLayout.AutoSize = true;
						tableLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
						tableLayout.ColumnCount = 3;
						tableLayout.ColumnStyles.Add(new ColumnStyle());
						tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
						tableLayout.ColumnStyles.Add(new ColumnStyle());

								// col, row
						tableLayout.Controls.Add(protectLabel, 0, 0);
						tableLayout.Controls.Add(this.cbObjects, 0, 1);

						tableLayout.Controls.Add(TextInputPrompt, 0, 2);
						tableLayout.Controls.Add(TextInputInputBox, 0, 3);

						tableLayout.SetColumnSpan(protectLabel, 3);
						tableLayout.SetColumnSpan(this.cbObjects, 3);	
						tableLayout.SetColumnSpan(TextInputPrompt, 3);
						tableLayout.SetColumnSpan(TextInputInputBox, 3);

						tableLayout.Controls.Add(TextInputCapsLockWarning, 0, 5);
						tableLayout.Controls.Add(TextInputOkButton, 1, 5);
						tableLayout.Controls.Add(TextInputCancelButton, 2, 5);

						tableLayout.RowCount = 6;
						tableLayout.RowStyles.Add(new RowStyle());
						tableLayout.RowStyles.Add(new RowStyle());
						tableLayout.RowStyles.Add(new RowStyle());
						tableLayout.RowStyles.Add(new RowStyle());
						tableLayout.RowStyles.Add(new RowStyle());
						tableLayout.RowStyles.Add(new RowStyle());

						tableLayout.Padding = new Padding(6);
						tableLayout.Dock = DockStyle.Fill;
						tableLayout.TabIndex = 0;
						TextInputOkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
						TextInputOkButton.TabIndex = 6;
						TextInputCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
						TextInputCancelButton.TabIndex = 7;
						this.AcceptButton = TextInputOkButton;				// Respond to return key
						this.CancelButton = TextInputCancelButton;

						// A fixed border together with AutoSize lets the form size itself to the
						// table; OnShown leaves AutoSize on for chart sheets.
						this.FormBorderStyle = FormBorderStyle.FixedSingle;
					   this.Controls.Add(tableLayout);
						this.AutoSize = true;
						this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

						// Layout stays suspended until every control is placed, so the form is
						// measured only once.
						tableLayout.ResumeLayout( false );
						this.ResumeLayout();
					}
				}
			}
			else if ( this.m_protected || this.m_legacyProtect)
			{
				this.Title = _resourceManager.GetString("ProtectSheetDialog_TitlePasswordUnprotect");
				TextInputPrompt.Text = _resourceManager.GetString("ProtectSheetDialog_lblPasswordUnprotect");
				TextInputInputBox.Width = 200;
				TextInputPrompt.Dock = DockStyle.Left;
				TextInputPrompt.TextAlign = ContentAlignment.MiddleLeft;
				this.tblMainLayout.SetColumnSpan(this.TextInputPrompt, 1);
				this.tblMainLayout.SetColumnSpan( this.TextInputInputBox, 3);
				this.tblMainLayout.SetCellPosition(this.TextInputInputBox, new TableLayoutPanelCellPosition(1, 0));
			}

			// This runs for every layout. The handlers are attached before Checked is set to true,
			// so the change raises OnShouldProtect, which enables the OK button.
			this.ckbProtect.Text = _resourceManager.GetString("ProtectSheetDialog_ckbProtect");
			this.ckbProtect.CheckedChanged += this.OnShouldProtect;
			this.lstOptions.ItemCheck += this.OnItemCheck;
			this.ckbProtect.Checked = true;
		}

		/// <summary>
		/// Gets a value that determines if the caps lock warning is visible.
		/// </summary>
		/// <value><see langword="true" />; as caps lock is visible.</value>
		protected override bool CapsLockVisible
		{
			get
			{
				// The caps lock warning is always shown because the box takes a password.
				return true;
			}
		}

		/// <summary>
		/// Raises the Shown event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnShown( EventArgs e )
		{
			// Focus goes to the password box for the unprotect, legacy and chart layouts.
			base.OnShown (e);
			Control focusControl;
			if (this.m_protected || this.m_legacyProtect || this.m_sheet.Type == WorksheetType.ChartSheet)
			{
				focusControl = this.TextInputInputBox;
			}
			else
			{
				// In the worksheet options layout, AutoSize is dropped after the first show so the
				// sizable form keeps the user's size, and focus follows the tab order.
				this.AutoSize = false;
				return;
			}
			base.ActiveControl = focusControl;
		}

		/// <summary>
		/// Keeps items 0 and 1 consistent: allowing selection of locked cells also allows unlocked
		/// cells, and forbidding unlocked cells also forbids locked cells. Each adjustment raises
		/// ItemCheck for the other index with a value that matches neither rule, so the calls do
		/// not cascade.
		/// </summary>
		private void OnItemCheck(object sender, ItemCheckEventArgs e)
		{
			if ((e.Index == 0) && (e.NewValue == CheckState.Checked)) 
			{
				this.lstOptions.SetItemChecked(1, true);
				return;
			}
			if ((e.Index == 1) && (e.NewValue == CheckState.Unchecked)) 
			{
				this.lstOptions.SetItemChecked(0, false);
			}
		}

		/// <summary>
		/// Raches after the user changes the should protect checkbox.
		/// </summary>
		/// <param name="sender">Checkbox that sent the event.</param>
		/// <param name="e">EventArgs that contains the event data.</param>
		private void OnShouldProtect(object sender, EventArgs e)
		{
			// OK is enabled only while the protect checkbox is checked.
			this.TextInputOkButton.Enabled = ckbProtect.Checked;
		}


		/// <summary>
		/// Lets a mnemonic letter toggle an option item. This applies when focus is outside the
		/// password box, or when Alt alone is held, and never with Ctrl, so typing into the
		/// password box is unaffected.
		/// </summary>
		protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
		{
			if ((this.ActiveControl != this.TextInputInputBox) || ((keyData & Keys.Modifiers) == Keys.Alt))
			{
				if ((keyData & Keys.Control) != Keys.Control)
				{
					Keys keyCode = keyData & Keys.KeyCode;
					foreach (Tuple<WorksheetLocks, string> obj2 in this.lstOptions.Items)
					{
						// The character after the first '&' is upper-cased and compared with the
						// key code, because letter key codes equal the upper-case character codes;
						// for example, "Format &cells" gives 'C' (67), which matches Keys.C (67).
						var index = obj2.Item2.IndexOf("&");
						if (index != -1 && index + 1 < obj2.Item2.Length && Char.ToUpper(obj2.Item2[index + 1])== (int) keyCode)
						{
							int _nIndex = this.lstOptions.Items.IndexOf(obj2);
							if (_nIndex != -1)
							{
								// The first matching item is toggled, selected and focused, and
								// returning true consumes the key.
								this.lstOptions.SetItemChecked(_nIndex, !this.lstOptions.GetItemChecked(_nIndex));
								this.lstOptions.SelectedIndex = _nIndex;
								if (!this.lstOptions.Focused)
								{
									this.lstOptions.Focus();
								}
								return true;
							}
						}
					}
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}


		/// <summary>
		/// Builds a protect command and executes it through the undo manager, so protecting can be
		/// undone.
		/// </summary>
		private void ProtectSheet(string password)
		{
			RalraNo ralraNo = ((SpreadWorksheet2)this.m_sheet).SheetView.RalraNo;
			GrapeCity.Spreadsheet.Commands.Command command = null;
			if (this.m_sheet.Type == WorksheetType.ChartSheet)
			{
				// Chart path: it starts from ChartLocks.All and adds Objects when the Objects
				// checkbox is checked.
				var chartLocks = ChartLocks.All;
				if (this.cbObjects.Checked)
					chartLocks |= ChartLocks.Objects;
				command = GrapeCity.Spreadsheet.Commands.SheetActionsCommand.ProtectSheet((GrapeCity.Spreadsheet.Charts.IChart)this.m_sheet, chartLocks, password);
				ralraNo.UndoManager.Execute(command);				
				return;
			}

			// Unchecked items become lock bits. No checked items gives WorksheetLocks.All, and all
			// checked gives None; otherwise each unchecked item's lock is OR-ed in. For example,
			// with 16 items and only Sort and AutoFilter unchecked, the result is Sort |
			// AutoFilter.
			int num = this.lstOptions.CheckedItems.Count;
			int count = this.lstOptions.Items.Count;
			var worksheetLocks = num == 0 ? WorksheetLocks.All : WorksheetLocks.None;
			if ((num > 0) && (num != count))
			{
				for (int j = 0; j < count; j++)
				{
					if (!this.lstOptions.GetItemChecked(j))
						worksheetLocks |= ((System.Tuple<WorksheetLocks, string>)this.lstOptions.Items[j]).Item1;
				}
			}
			command = GrapeCity.Spreadsheet.Commands.SheetActionsCommand.ProtectSheet((IWorksheet)this.m_sheet, worksheetLocks, password);
			ralraNo.UndoManager.Execute(command);

			// When locked cells can no longer be selected but unlocked cells still can, and the
			// active cell is locked, the active cell moves forward one cell so it does not stay on
			// a cell that can no longer be selected.
			if ((!this.m_legacyProtect) && (((int)worksheetLocks & (int)WorksheetLocks.SelectUnlockedCells) == 0) && (((int)worksheetLocks & (int)WorksheetLocks.SelectLockedCells) != 0))
			{
				var worksheet = (Worksheet) this.m_sheet;
				int currentRow, currentColumn;
				worksheet.View.GetActiveCell(out currentRow, out currentColumn);
                if (worksheet.ContainsLockedCell(currentRow, currentColumn, currentRow, currentColumn))
                {
                    Command command2;
                    ((Worksheet) this.m_sheet).View.MoveOneCell(GrapeCity.Spreadsheet.Direction.Forward, out command2, true, true, true);
                }
			}
		}

		protected override void OnAccept()
		{
			RalraNo winRalraNo = ((SpreadWorksheet2)this.m_sheet).SheetView.RalraNo;
			// Protect branch; m_protected still holds the state from construction.
			if (!this.m_protected)
			{
				// A non-empty password must be confirmed in a second dialog; an empty password
				// protects without one, passing null.
				if (!string.IsNullOrEmpty(this.TextInputInputBox.Text))
				{
					// The form is hidden through Opacity while the confirm dialog is up. It is
					// restored on cancel or mismatch, and on success it stays hidden until it
					// closes.
					this.Opacity = 0;
					bool? result = this.ConfirmPassword(this, this.TextInputInputBox.Text);
					// OnAccept treats null as a cancelled confirmation and keeps this dialog open
					// without protecting.
					if (result == null)
					{
						this.Opacity = 1;
						return;
					}
					if (!result.Value)
					{
						this.Opacity = 1;
						MessageBox.Show(_resourceManager.GetString("ProtectSheetDialog_WarningPasswordNotIdentical"), _resourceManager.GetString("ProtectSheetDialog_TitlePasswordProtect"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						this.TextInputInputBox.SelectAll();
						this.TextInputInputBox.Focus();
						return;
					}
					this.ProtectSheet(this.TextInputInputBox.Text);
				}
				else
				{
					this.ProtectSheet(null);
				}
			}
			else
			{
				// The unprotect command reports a wrong password through its result. DialogResult
				// is set to Cancel before the message box, so a modal dialog closes with Cancel
				// instead of staying open for another try.
				var command = GrapeCity.Spreadsheet.Commands.SheetActionsCommand.UnprotectSheet(this.m_sheet, this.TextInputInputBox.Text);
				if (!winRalraNo.UndoManager.Execute(command).Success)
				{
					DialogResult = DialogResult.Cancel;
					MessageBox.Show(_resourceManager.GetString("ProtectSheetDialog_WarningPasswordNotCorrect"), _resourceManager.GetString("ProtectSheetDialog_TitlePasswordProtect"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			// Raises a full workbook state update so the UI can refresh state that depends on
			// protection; this is skipped when the UI manager is not a SpreadWinUIManager.
			SpreadWinUIManager uiManager = this.m_sheet.Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
			if (uiManager != null)
			{
				var args = StateEventArgs.GetFullUpdateEventArgs(StateType.Workbook);
				uiManager.RaiseStateChanged(args);
			}

			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The confirm dialog reports its answer through the one-element array it receives.
		/// OnAccept reads true as a match, false as a mismatch and null as no answer.
		/// </summary>
		private bool? ConfirmPassword(Form owner, string password)
		{
			bool?[] result = new bool?[1];
			var _cpd =  new ConfirmPasswordDialog(this.m_sheet, password, result);
			_cpd.ShowDialog(owner);
			return result[0];
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (this.components != null)) 
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Created in InitializeComponent, except cbObjects, which only the chart sheet path
		/// creates.
		/// </summary>
		CheckBox ckbProtect;
		Label lblOptions;
		CheckBox cbObjects;
		ProtectOptionList lstOptions;
		TableLayoutPanel tblOptions;

		/// <summary>
		/// Sets the default texts and the options table for every path, then calls
		/// SetResourceLanguage while layout is suspended, so the localized texts and the
		/// path-specific layout are in place before the first layout pass.
		/// </summary>
		void InitializeComponent()
		{
			this.tblOptions = new TableLayoutPanel();
			this.lstOptions = new ProtectOptionList();
			this.ckbProtect = new CheckBox();
			this.lblOptions = new Label();
			TextInputInputBox.Width = 288;
			TextInputInputBox.PasswordChar = '*';
			TextInputPrompt.Text = "&Password to unprotect sheet:";
			this.tblOptions.SuspendLayout();
			this.tblMainLayout.SuspendLayout();
			this.SuspendLayout();

			this.ckbProtect.AutoSize = true;
            this.ckbProtect.Name = "ckbProtect";
			this.ckbProtect.TabIndex = 2;
			this.ckbProtect.Text = "Protect worksheet and &contents of locked cells";
			this.ckbProtect.UseVisualStyleBackColor = true;
			this.lstOptions.Dock = DockStyle.Fill;
			this.lstOptions.IntegralHeight = false;
			this.lstOptions.Size = new System.Drawing.Size(200, 0);
			this.lblOptions.Name = "lblOptions";
			this.lblOptions.AutoSize = true;
			this.lblOptions.Text = "Allow all users of this worksheet to";
			this.tblOptions.AutoSize = true;
			this.tblOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tblOptions.Dock = DockStyle.Fill;
			this.tblOptions.ColumnCount = 1;
			this.tblOptions.ColumnStyles.Add(new ColumnStyle());
			this.tblOptions.Controls.Add(this.ckbProtect, 0, 0);
			this.tblOptions.Controls.Add(this.lblOptions, 0, 1);
			this.tblOptions.Controls.Add(this.lstOptions, 0, 2);
			this.tblOptions.RowCount = 3;
			this.tblOptions.RowStyles.Add(new RowStyle());
			this.tblOptions.RowStyles.Add(new RowStyle());
			this.tblOptions.RowStyles.Add(new RowStyle());
			this.tblOptions.Margin = new Padding(1);
			this.AutoScaleDimensions = new SizeF( 96, 96);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Name = "ProtectSheetDialog";
			this.ShowIcon = false;
			this.SetResourceLanguage();
			this.tblOptions.ResumeLayout(false);
			this.tblOptions.PerformLayout();
			this.tblMainLayout.ResumeLayout(false);
			this.tblMainLayout.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
	#endregion
}

#region CheckedListBox Helper
/// <summary>
/// A checked list whose items must all be Tuple&lt;WorksheetLocks, string&gt;, because drawing and
/// ProtectSheetDialog cast every item. CheckOnClick makes a single click toggle an item.
/// </summary>
internal class ProtectOptionList : CheckedListBox
{
	public ProtectOptionList()
	{
		this.DoubleBuffered = true;
		this.CheckOnClick = true;
	}
	protected override void OnDrawItem(DrawItemEventArgs e)
	{
		Size _nGlyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
		// The glyph is centered using the item height: with a height of 17 and a glyph of 13, the
		// offset is (17 - 13) / 2 = 2. The text starts at x equal to the item height.
		int _nOffs = (e.Bounds.Height - _nGlyphSize.Width )/2 ;
		var _nChecked = this.GetItemChecked( e.Index);
		var nItem = (Tuple<GrapeCity.Spreadsheet.WorksheetLocks, string>) this.Items[e.Index];

		StringFormat formatter = null;
		SizeF stringSize = SizeF.Empty;
		// Measuring and drawing follow UseCompatibleTextRendering. In the GDI+ path,
		// HotkeyPrefix.Show underlines the letter after '&' that ProcessCmdKey matches.
		if (this.UseCompatibleTextRendering)
		{
			formatter = new StringFormat
			{
				HotkeyPrefix = HotkeyPrefix.Show
			};
			stringSize = e.Graphics.MeasureString(nItem.Item2, e.Font, (e.Bounds.Width - e.Bounds.Height), formatter);
		}
		else
		{
			stringSize = TextRenderer.MeasureText(e.Graphics, nItem.Item2, e.Font);	
		}

		// Only the area behind the measured text is cleared with the window brush, and the same
		// rectangle serves as the focus rectangle.
		var _nStringRect = new Rectangle( e.Bounds.Height, e.Bounds.Top, (int) Math.Ceiling(stringSize.Width), (int) Math.Ceiling(stringSize.Height));
		e.Graphics.FillRectangle( System.Drawing.SystemBrushes.Window, _nStringRect);

		 CheckBoxRenderer.DrawCheckBox( e.Graphics , new System.Drawing.Point(_nOffs, e.Bounds.Top + _nOffs) , _nChecked? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal );
		
		if ((e.State & DrawItemState.Focus) != 0)
		{
			ControlPaint.DrawFocusRectangle(e.Graphics, _nStringRect);
        }

		if (this.UseCompatibleTextRendering)
		{
			e.Graphics.DrawString(nItem.Item2, this.Font, SystemBrushes.WindowText,  new Rectangle(e.Bounds.Height, e.Bounds.Top, e.Bounds.Width - e.Bounds.Height, e.Bounds.Height), formatter);
			// The StringFormat exists only in the GDI+ path, so it is disposed only there.
			formatter.Dispose();
		}
		else
		{
			TextRenderer.DrawText(e.Graphics, nItem.Item2, this.Font, new Point(e.Bounds.Height, e.Bounds.Top), SystemColors.WindowText);
		}
		
	}
	/// <summary>
	/// Tab and Shift+Tab move the selection inside the list, and leave the list only from the last
	/// or the first item, where the base handling moves focus to the next control.
	/// </summary>
	protected override bool ProcessDialogKey(Keys keyData)
	{
		int _nIndex;

		if (keyData == Keys.Tab && this.SelectedIndex < this.Items.Count - 1)
		{
			_nIndex = this.SelectedIndex;
			this.SelectedIndex = _nIndex + 1;
			return true;
		}
		else if (keyData == (Keys.Tab | Keys.Shift) && this.SelectedIndex > 0)
		{
			_nIndex = this.SelectedIndex;
			this.SelectedIndex = _nIndex - 1;
			return true;
		}
		return base.ProcessDialogKey(keyData);
	}

	protected override void Select( bool directed, bool forward )
	{
		base.Select(directed, forward);
		// Entering by tab selects the first item going forward or the last item going back,
		// matching the Tab handling above; with an empty list, Count - 1 is -1, which clears the
		// selection.
		this.SelectedIndex = forward ? 0 : this.Items.Count - 1;
	}
}
#endregion
