/*
 * Handles the events raised by the in-cell editor of a SpreadView. When an edit ends, the entered
 * value or formula is written into the sheet; when it is cancelled, the entry is discarded; the
 * other handlers pass editor errors, focus, hyperlink clicks, text changes and dropdowns on to the
 * spread control. On stop, the value is read from the formula bar, from a formula-aware cell
 * editor or from the active cell type's editor. It may then be turned into formula text or
 * re-parsed with a table cell's formatter. It is written through an undo action that
 * ApplyResolveAction may replace, through commands from UIHelper.GetEditCommands, or straight onto
 * the sheet when undo is off. Stop and cancel share the editSuspended re-entry guard and both
 * finish by calling RemoveEditorControl, clearing activeEditor and refreshing the selection;
 * RemoveEditorControl hides reusable editors, disposes the others, and outside a restart resets
 * EditingSheetViewIndex to -1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread {
	public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext {

		/// <summary>
		/// Writes the editor's content into the active cell when an edit ends. It then tears the
		/// editor down, restores focus, optionally fits the row height and refreshes the selection.
		/// Everything inside the main block runs only when an editor is active and editSuspended is
		/// false.
		/// </summary>
		private void OnEditorEditStopped(object sender, EventArgs e) {
			SheetView sheet = GetSheetView();
			// With no sheet view or no spread control there is nowhere to write, so the event is
			// ignored and nothing is torn down.
			if (sheet == null || spreadControl == null)
				return;

			// This must be read before the editor is committed, because committing can change the
			// formula bar's interactive state.
			bool fromFormulaTextBox = this.formulaTextBox != null && this.formulaTextBox.IsInteractive;
			// If there is an active cell editor, it is committed before any editor value is read
			// below.
			global::IFormulaEditor2 activeCellEditor = ActiveCellEditor;
			if (activeCellEditor != null)
				activeCellEditor.Commit();

			// formula is null when the editor control is not an ICellEditor. Most later branches
			// then fall back to the cell type's GetEditorValue instead of formula.CurrentValue and
			// formula.IsEditing.
			global::ICellEditor formula = editorControl as global::ICellEditor;
			// v records whether ApplyResolveAction returned a different action; success starts
			// true and becomes false when reading, parsing or writing the value fails.
			bool v = false;
			bool success = true;

			// editSuspended guards against re-entry, since detaching handlers and moving focus can
			// raise this event again.
			if (activeEditor != null && !editSuspended) {
				// Row height is fitted at the end only when the legacy AutoRowHeight flag is not
				// set.
				bool autoRowHeight = (spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0;
				editSuspended = true;
				DetachEditorHandlers();
				DetachEditorEvents();

				// SkipListSync picks the branch that stores the value. For the formula bar it
				// comes from IsFormulaWithSheet(false); in interactive mode it comes from the cell
				// editor's ShouldCommit or the cell type's IsFormulaValue. If none of these
				// applies, the field keeps the value it had before.
				if (fromFormulaTextBox)
					SkipListSync = this.formulaTextBox.IsFormulaWithSheet(false);
				else if (IsInteractive) {
					if (formula != null) {
						SkipListSync = formula.ShouldCommit(false);
					} else {
						FarPoint.Win.Spread.CellType.IFormulaEditor formulaEditor = activeEditor as FarPoint.Win.Spread.CellType.IFormulaEditor;
						if (formulaEditor != null)
							SkipListSync = formulaEditor.IsFormulaValue;
						else {
							global::IFormulaValueInfo formulaValueInfo = activeEditor as global::IFormulaValueInfo;
							if (formulaValueInfo != null)
								SkipListSync = formulaValueInfo.IsFormulaValue;
						}
					}
				}
				// valid starts true and is lowered only by an editor's IsValid check; parsestr and
				// formatProvider receive the editor's parse format by ref when it is captured.
				bool valid = true;
				string parsestr = null;
				IFormatProvider formatProvider = null;

				bool hasParseFormat = false;
				// The parse format is captured only for non-formula values, so a formula is never
				// parsed as formatted text.
				if (activeEditor is IParseFormatSupport && sheet.StyleModel is IParseFormatSupport) {
					IParseFormatSupport parseSupport = (IParseFormatSupport)activeEditor;
					if (!(activeEditor is FarPoint.Win.Spread.CellType.IFormulaEditor)
						|| !((FarPoint.Win.Spread.CellType.IFormulaEditor)activeEditor).IsFormulaValue) {
						parseSupport.GetParseFormat(ActiveRow, ActiveColumn, ref parsestr, ref formatProvider);
						hasParseFormat = true;
					}
				}

				// isDropDownEditor is also passed to GetEditCommands on the plain-value path, and
				// it decides whether a direction can be read from the event arguments.
				bool isDropDownEditor = formula is global::DropDownFormulaTextBox;
				// Only the dropdown formula editor passes a direction, taken from its event
				// arguments; otherwise the default direction is used.
				GrapeCity.Core.ReturnEventArgs<global::DirectionHolder> e1 = isDropDownEditor ? e as GrapeCity.Core.ReturnEventArgs<global::DirectionHolder> : null;
				GrapeCity.Spreadsheet.Direction direction = e1 == null ? default(GrapeCity.Spreadsheet.Direction) : e1.Result.direction;
				// This branch handles formula-capable input; the else branch handles plain editor
				// values.
				if ((IsInteractive || fromFormulaTextBox) && SkipListSync) {
					// value holds the raw entry. omitResult copies the cell editor's IsEditing
					// state and is handed on to the undo actions and the edit commands.
					object value = null;
					bool omitResult = false;
					if (fromFormulaTextBox) {
						string formulaStr = formulaTextBox.Text;
						// When the data model supports expressions, a leading apostrophe marks
						// literal text and is dropped before storing.
						if (sheet.DataModel is IExpressionSupport && formulaStr.StartsWith("'"))
							formulaStr = formulaStr.Remove(0, 1);
						value = formulaStr;
					} else if (formulaTextBox != null && IsInteractive && !(activeEditor is IFormulaEditingSupport)
						&& (!(activeEditor is IFormulaEditingSupport2) || !((IFormulaEditingSupport2)activeEditor).CanSupportFormulaEditing)) {
						string formulaStr = formulaTextBox.Text;
						if (sheet.DataModel is IExpressionSupport && formulaStr.StartsWith("'"))
							formulaStr = formulaStr.Remove(0, 1);
						value = formulaStr;
					} else {
						// In the remaining case the value comes from the cell editor or the cell
						// type and may then be re-parsed if the active cell lies in a table header
						// or totals row.
						if (formula != null) {
							value = formula.CurrentValue;
							omitResult = formula.IsEditing;
						} else {
							value = activeEditor.GetEditorValue();
						}

						// The table lookup and the header/totals checks use model coordinates,
						// while ResolveStyleInfo below receives both the view and the model
						// position.
						int modelRow2 = sheet.GetModelRowFromViewRow(ActiveRow);
						int modelColumn2 = sheet.GetModelColumnFromViewColumn(ActiveColumn);
						Table table2 = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Tables.Get(modelRow2, modelColumn2);
						// Table header and total rows are parsed with the cell's own formatter,
						// and the parse format is copied to the style model so the stored value
						// and the model agree.
						if (table2 != null
							&& ((table2.ShowHeaders && (modelRow2 == table2.Range.Row))
							|| (table2.ShowTotals && (modelRow2 == table2.Range.Row2)))) {
							// Reached only for the first table row when headers are shown, or the
							// last row (Range.Row2) when totals are shown; for a table spanning
							// rows 4 to 10, that means row 4 or row 10.
							CfExecutedResult executedCf;
							// The style is resolved into a fresh StyleInfo, and the
							// conditional-format result is not used afterwards; only the resolved
							// Formatter matters here.
							StyleInfo style = sheet.ResolveStyleInfo(ActiveRow, ActiveColumn, new StyleInfo(), null, modelRow2, modelColumn2, out executedCf, false);
							if (style != null && style.Formatter != null) {
								// A null value is passed to Parse as a null string rather than as
								// empty text.
								string evalStr = value == null ? null : value.ToString();
								value = style.Formatter.Parse(evalStr);
								// Need to sync the parse format to the model
								if (style.Formatter is IParseFormatSupport && sheet.Models.Style is IParseFormatSupport) {
									IParseFormatSupport formatterSupport = (IParseFormatSupport)style.Formatter;
									IParseFormatSupport StyleSupport = (IParseFormatSupport)sheet.Models.Style;
									// GetParseFormat fills formatStr and provider by ref, starting
									// from an empty string and a null provider.
									string formatStr = string.Empty;
									IFormatProvider provider = null;
									formatterSupport.GetParseFormat(ActiveRow, ActiveColumn, ref formatStr, ref provider);
									StyleSupport.SetParseFormat(sheet.GetModelRowFromViewRow(ActiveRow), sheet.GetModelColumnFromViewColumn(ActiveColumn), formatStr, provider);
								} else if (sheet.Models.Style is IParseFormatSupport) {
									IParseFormatSupport StyleSupport = (IParseFormatSupport)sheet.Models.Style;
									StyleSupport.SetParseFormat(sheet.GetModelRowFromViewRow(ActiveRow), sheet.GetModelColumnFromViewColumn(ActiveColumn), string.Empty, null);
								}

								// If the formatter cannot parse the text, the raw text is kept;
								// total cells are re-formatted back to text.
								if (value == null) {
									value = evalStr;
								} else {
									// Only total cells are formatted back to text with the same
									// formatter; header cells keep the parsed value.
									if (sheet.IsTableTotalCell(ActiveRow, ActiveColumn))
										value = style.Formatter.Format(value);
								}
							}
						}
					}

					// A non-null formulaEditingStr later means the entry is stored as formula
					// text; null means it is stored as a plain value.
					string formulaEditingStr = null;
					// 使用 CellValue 进行保存.
					if (value != null) {
						// CellValue strings use Text directly so the exact string is kept; other
						// types are converted through GetText.
						if (value is CellValue) {
							CellValue cellValue = (CellValue)value;
							formulaEditingStr = cellValue.Type2 == GrapeCity.CalcEngine.ValueType.String
							                    	? cellValue.Text
							                    	: cellValue.GetText(null);
						} else
							formulaEditingStr = value.ToString();
					}

					// A one-character entry is never treated as a formula, so a lone "=" or digit
					// falls through to plain value validation.
					if (formulaEditingStr != null
							&& formulaEditingStr.Length != 1
							&& sheet.DataModel is IExpressionSupport) {
						// The leading "=" is removed before storing; if nothing is left, the entry
						// is treated as a plain value instead of an empty formula.
						if(formulaEditingStr.StartsWith("="))
							formulaEditingStr = formulaEditingStr.Remove(0,1);
						// For example, "=SUM(A1:A3" becomes "SUM(A1:A3" and is then passed to
						// BalanceParentheses. Text of two or more characters without a leading
						// "=", such as "12", also stays in formulaEditingStr unchanged.
						if (formulaEditingStr.Length == 0) {
							formulaEditingStr = null;
						}
						else {
							// Unclosed parentheses are balanced before the formula reaches the
							// parser.
							formulaEditingStr = BalanceParentheses(formulaEditingStr);
						}
					}
					else {
						// On this side the entry is checked with the cell type's IsValid, and the
						// value is carried on as a plain value.
						valid = activeEditor.IsValid(value);
						formulaEditingStr = null;
					}

					// The active selection is used for multi-cell edits and as the starting range
					// of array-formula edits.
					Model.CellRange activeRange = sheet.GetActiveSelectionRange();
					// With undo enabled the write goes through an action or edit commands. Without
					// undo, only formula text is written, directly with SetFormula.
					if (UndoEnabled) {
						Action action;
						Action resolved;
						// Array formula edits are widened to the whole array range below and
						// applied with the array flag set, so every cell of the array is written
						// together.
						if (!isArrayFormula) {
							// Three cases follow: formula text, a value from a cell editor, or a
							// plain value. Each has a single-cell variant (ActionType.EditCell)
							// and a multi-cell variant chosen by isMultipleCellEdit
							// (ActionType.EditMultipleCells).
							if (formulaEditingStr != null) {
								if (isMultipleCellEdit) {
									// The auto-formatting argument is true only when the
									// workbook's AutoFormatting feature is on and a cell editor is
									// present.
									action = new global::RangeEditUndoAction(sheet, ActiveRow, ActiveColumn,
                                        activeRange.Row, activeRange.Column, 
                                        activeRange.Row2, activeRange.Column2, formulaEditingStr,
                                        true, false, ((GrapeCity.Spreadsheet.Workbook)sheet.Worksheet.p_f).Features.AutoFormatting && formula != null);
									resolved = spreadControl.ApplyResolveAction(action, ActionType.EditMultipleCells);
								} else {
									action = new CellEditUndoAction(sheet, ActiveRow, ActiveColumn, formulaEditingStr, 
										true, defaultParseFormat, defaultFormatProvider, parsestr, formatProvider, hasParseFormat, 
                                        ((GrapeCity.Spreadsheet.Workbook)sheet.Worksheet.p_f).Features.AutoFormatting && formula != null, direction);
									resolved = spreadControl.ApplyResolveAction(action, ActionType.EditCell);
								}

							} else if (formula != null) {
								// A CellValue entry is used as it is; otherwise the cell editor's
								// current value is read again, and omitResult is refreshed along
								// with it.
								CellValue lastEditValue;
								if (value is CellValue) {
									lastEditValue = (CellValue)value;
								} else {
									lastEditValue = formula.CurrentValue;
									omitResult = formula.IsEditing;
								}
								if (isMultipleCellEdit) {
									action = new global::RangeEditUndoAction(sheet, activeRange.Row, activeRange.Column,
                                        activeRange.Row2, activeRange.Column2, ref lastEditValue, omitResult, formula.CurrentNumberFormat, formula.IsReadOnly);
									resolved = spreadControl.ApplyResolveAction(action, ActionType.EditMultipleCells);
								} else {
									action = new CellEditUndoAction(sheet, ActiveRow, ActiveColumn, ref lastEditValue, omitResult, cellNumberFormat, formula.CurrentNumberFormat, formula.IsReadOnly, direction);
									resolved = spreadControl.ApplyResolveAction(action, ActionType.EditCell);
								}
							} else {
								if (isMultipleCellEdit) {
									action = new global::RangeEditUndoAction(sheet, ActiveRow, ActiveColumn,
                                        activeRange.Row, activeRange.Column,
                                        activeRange.Row2, activeRange.Column2, value, false, false, false);
									resolved = spreadControl.ApplyResolveAction(action, ActionType.EditMultipleCells);
								} else {
									action = new CellEditUndoAction(sheet, ActiveRow, ActiveColumn, value,
										false, defaultParseFormat, defaultFormatProvider, parsestr, formatProvider, hasParseFormat, false, direction);
									resolved = spreadControl.ApplyResolveAction(action, ActionType.EditCell);
								}
							}
						} else {
							bool isFormulaArray = false;
							// A single selected cell inside an existing array formula is widened
							// to that array's full range; a larger selection is used as it is.
							if (activeRange.RowCount == 1 && activeRange.ColumnCount == 1) {
								GrapeCity.CalcEngine.RangeReference formulaRange;
								bool ignored;
								// With true passed, GetFormula reports through isFormulaArray
								// whether the cell belongs to an array formula, and reports that
								// array's range through formulaRange.
								WorksheetExtension.GetFormula((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet, activeRange.Row, activeRange.Column,
                                    out isFormulaArray, out formulaRange, true, out ignored);
								if (isFormulaArray) {
                                    activeRange = new Model.CellRange(formulaRange);
								}
							}

							if (formulaEditingStr != null) {
                                // End row and column are computed from counts: a range at row 5
                                // with 3 rows ends at row 5 + 3 - 1 = 7.
                                action = new global::RangeEditUndoAction(sheet, activeRange.Row, activeRange.Column,
                                    activeRange.Row, activeRange.Column, 
                                    activeRange.Row + activeRange.RowCount - 1, activeRange.Column + activeRange.ColumnCount - 1,
                                    formulaEditingStr,  true, true, false);
								resolved = spreadControl.ApplyResolveAction(action, ActionType.EditFormulaArray);
							} else if (value is CellValue) {
								CellValue lastEditValue = (CellValue)value;
								// A string value containing a line break is flagged as multi-line
								// for the action, and the number format is set to General.
								bool  isMultiLine = lastEditValue.Type2 == GrapeCity.CalcEngine.ValueType.String && lastEditValue.Text.IndexOf('\n') >= 0;
								action = 
                                    new global::RangeEditUndoAction(sheet, 
                                        activeRange.Row, activeRange.Column,
                                        activeRange.Row + activeRange.RowCount - 1, activeRange.Column + activeRange.ColumnCount - 1, 
                                        ref lastEditValue, omitResult, NumberFormat.General, isMultiLine);
								resolved = spreadControl.ApplyResolveAction(action, ActionType.EditMultipleCells);
							} else {
								action = 
                                    new global::RangeEditUndoAction(sheet, activeRange.Row, activeRange.Column,
                                        activeRange.Row, activeRange.Column, 
                                        activeRange.Row + activeRange.RowCount - 1, activeRange.Column + activeRange.ColumnCount - 1, 
                                        value, false, true, false);
								resolved = spreadControl.ApplyResolveAction(action, ActionType.EditCell);
							}
						}
						// A resolver hook may replace the action; when it does, the replacement
						// runs directly and the built-in edit commands are skipped.
						v = action != resolved;
						action = resolved;
						try {
							// A replaced action that is an UndoAction goes through
							// UndoManager.PerformUndoAction, which supplies success. Any other
							// replacement runs through PerformAction on this view and leaves
							// success true.
							if (v) {
							    if (action is FarPoint.Win.Spread.UndoRedo.UndoAction undoAction) {
							        success = UndoManager.PerformUndoAction(undoAction);
							    } else {
							        action.PerformAction(this);
							    }
							} else {
								// Plain values are wrapped in a new CellValue for GetEditCommands.
								// The number-format ID passed is int.MinValue when there is no
								// cell editor.
								CellValue editValue;
								if (value is CellValue) {
									editValue = (CellValue)value;
								} else {
									editValue = new CellValue(value);
								}

								// Edit commands take priority; the undo action runs only when no
								// commands are produced for this cell.
								var editCommands = UIHelper.GetEditCommands(
                                    (IWorksheet)sheet.Worksheet,
                                    ActiveRow, ActiveColumn, isMultipleCellEdit, spreadControl.Features.AutoCreateCalculatedTableColumns, spreadControl.Features.AutoExpandTable,
                                    editValue, omitResult, formulaEditingStr, isArrayFormula,
									formula == null ? int.MinValue : formula.CurrentNumberFormat.BuiltInID, false, direction);
								// A null command array means this edit produces no commands, so
								// the built action is performed through the undo manager instead.
								if (editCommands == null) {
									success = UndoManager.Perform(action);
								} else {
									success = UndoManager.Execute(editCommands);
								}
							}
						} catch (Exception ex) {
							success = false;
							// The error kind and its resource message depend on whether formula
							// text was being stored. A true result from RaiseEditError suppresses
							// the default message.
							EditError editError = formulaEditingStr != null ? EditError.InvalidCellFormula : EditError.InvalidCellValue;
							if (!spreadControl.RaiseEditError(this, true, editError, ActiveRow, ActiveColumn,
									global::ResourceHolder.Resources.GetString(formulaEditingStr != null ? "EditError.InvalidFormula" : "EditError.InvalidCellValue"), ex, false)) {
								spreadControl.ShowEditErrorMessage(this, editError, ActiveRow, ActiveColumn);
							}
						}
					} else if (formulaEditingStr != null) {
						try {
							// The formula is set only when it differs from the current one, so
							// re-entering an unchanged formula raises no UserFormulaEntered event.
							if (sheet.GetFormula(ActiveRow, ActiveColumn) != formulaEditingStr) {
								sheet.SetFormula(ActiveRow, ActiveColumn, formulaEditingStr);
								spreadControl.RaiseUserFormulaEntered(this, ActiveRow, ActiveColumn);
							}
						} catch (Model.ParseException) {
							// When the handler does not cancel, the default invalid-formula
							// message is shown.
							if (!spreadControl.RaiseEditError(this, true, EditError.InvalidCellFormula, ActiveRow, ActiveColumn,
									global::ResourceHolder.Resources.GetString("EditError.InvalidFormula"), null, false)) {
								spreadControl.ShowEditErrorMessage(this, EditError.InvalidCellFormula, ActiveRow, ActiveColumn);
							}
						}
					}
				} else {
					// Plain-value path: cellValue is filled when a cell editor is present, and
					// parsedValue when only a cell type is.
					CellValue cellValue = new CellValue();
					bool omitResult = false;

					object parsedValue = null;
					try {
						// From the formula bar without a cell editor, only cell types implementing
						// IFormatter parse the bar text; for any other editor parsedValue stays
						// null.
						if (fromFormulaTextBox) {
							if (formula != null) {
								cellValue = formula.CurrentValue;
								omitResult = formula.IsEditing;
							} else if (activeEditor is FarPoint.Win.Spread.CellType.IFormatter) {
								string formulaStr = formulaTextBox.Text;
								if (sheet.DataModel is IExpressionSupport && formulaStr.StartsWith("'"))
									formulaStr = formulaStr.Remove(0, 1);
								parsedValue = ((FarPoint.Win.Spread.CellType.IFormatter)activeEditor).Parse(formulaStr);
							}
						} else {
							if (formula != null) {
								cellValue = formula.CurrentValue;
								omitResult = formula.IsEditing;
							} else {
								parsedValue = activeEditor.GetEditorValue();
							}
						}

						// The table header/totals re-parse is applied to parsedValue only; a value
						// read from a cell editor into cellValue is not re-parsed.
						int modelRow2 = sheet.GetModelRowFromViewRow(ActiveRow);
						int modelColumn2 = sheet.GetModelColumnFromViewColumn(ActiveColumn);
						Table table2 = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Tables.Get(modelRow2, modelColumn2);
						if (table2 != null
							&& ((table2.ShowHeaders && (modelRow2 == table2.Range.Row))
							|| (table2.ShowTotals && (modelRow2 == table2.Range.Row2)))) {
							CfExecutedResult executedCf;
							StyleInfo style = sheet.ResolveStyleInfo(ActiveRow, ActiveColumn, new StyleInfo(), null, modelRow2, modelColumn2, out executedCf, false);
							if (style != null && style.Formatter != null) {
								string evalStr = parsedValue == null ? null : parsedValue.ToString();
								parsedValue = style.Formatter.Parse(evalStr);
								// Need to sync the parse format to the model
								if (style.Formatter is IParseFormatSupport && sheet.Models.Style is IParseFormatSupport) {
									IParseFormatSupport formatterSupport = (IParseFormatSupport)style.Formatter;
									IParseFormatSupport StyleSupport = (IParseFormatSupport)sheet.Models.Style;
									string formatStr = string.Empty;
									IFormatProvider provider = null;
									formatterSupport.GetParseFormat(ActiveRow, ActiveColumn, ref formatStr, ref provider);
									StyleSupport.SetParseFormat(sheet.GetModelRowFromViewRow(ActiveRow), sheet.GetModelColumnFromViewColumn(ActiveColumn), formatStr, provider);
								} else if (sheet.Models.Style is IParseFormatSupport) {
									IParseFormatSupport StyleSupport = (IParseFormatSupport)sheet.Models.Style;
									StyleSupport.SetParseFormat(sheet.GetModelRowFromViewRow(ActiveRow), sheet.GetModelColumnFromViewColumn(ActiveColumn), string.Empty, null);
								}

								if (parsedValue == null) {
									parsedValue = evalStr;
								} else {
									if (sheet.IsTableTotalCell(ActiveRow, ActiveColumn))
										parsedValue = style.Formatter.Format(parsedValue);
								}

							}
						}

					} catch {
						// Any exception while reading or parsing ends up here and marks the edit
						// as failed.
						success = false;
					}

					// A failed read or parse skips the write entirely.
					if (success) {
						// A cell editor's value is checked with CellValue.IsValid; a cell type's
						// parsed value is checked with the editor's IsValid.
						valid = formula != null ? cellValue.IsValid() : activeEditor.IsValid(parsedValue);

                        Model.CellRange selection = sheet.GetActiveSelectionRange();
                        // rowIndex and colIndex are model coordinates used by the edit commands
                        // and direct writes, while the undo actions below still receive the view's
                        // ActiveRow and ActiveColumn.
                        int rowIndex = sheet.GetModelRowFromViewRow(ActiveRow);
						int colIndex = sheet.GetModelColumnFromViewColumn(ActiveColumn);
						// In a grouped data model the row index is mapped back to its underlying
						// index before writing.
						GroupDataModel gdm = sheet.DataModel as GroupDataModel;
						if (gdm != null) {
							rowIndex = gdm.GetIndex(rowIndex);
						}
						// An invalid value writes nothing on either side of this branch.
						if (UndoEnabled) {
                            Action action = null;

                            if (valid) {
                                Action resolved;
                                // editValue starts from cellValue; for a cell type it takes
                                // parsedValue through SetValue, so the edit commands always
                                // receive a CellValue.
                                CellValue editValue = cellValue;
                                if (formula == null) {
                                    editValue.SetValue(parsedValue);
                                }
                                // Universal cell types build edit commands first, and the last
                                // CellEditCommand becomes the undo action.
                                bool allowUR = activeEditor is IUniversalCellType;
                                Command[] editCommands=null;
                                if (allowUR) {
                                    editCommands = UIHelper.GetEditCommands(
                                        (IWorksheet)sheet.Worksheet,
                                        rowIndex, colIndex, isMultipleCellEdit, spreadControl.Features.AutoCreateCalculatedTableColumns, spreadControl.Features.AutoExpandTable,
                                        editValue, omitResult, null, isArrayFormula,
                                        formula == null ? int.MinValue : formula.CurrentNumberFormat.BuiltInID, isDropDownEditor, direction);
                                    if (editCommands != null) {
                                        // If no command is a CellEditCommand, action stays null
                                        // and is built by one of the branches below.
                                        for (int i = 0; i < editCommands.Length; i++) {
                                            var e1Command = editCommands[i] as CellEditCommand;
                                            if (e1Command != null) {
                                                action = new global::CellEditUndoAction2(e1Command);
                                            }
                                        }
                                    }
                                }

                                // Array edits widen a single selected cell to its array's range,
                                // as on the formula path. Each "action == null" check keeps an
                                // action that was already built from the edit commands.
                                if (isArrayFormula) {
                                    bool isFormulaArray = false;
                                    if (selection.RowCount == 1 && selection.ColumnCount == 1) {
                                        GrapeCity.CalcEngine.RangeReference formulaRange;
                                        bool ignored;
                                        WorksheetExtension.GetFormula((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet, selection.Row, selection.Column,
                                            out isFormulaArray, out formulaRange, true, out ignored);
                                        if (isFormulaArray) {
                                            selection = new Model.CellRange(formulaRange);
                                        }
                                    }
                                    if (formula == null) {
                                        if (action == null) {
                                            action = new global::RangeEditUndoAction(sheet,
                                                selection.Row, selection.Column,
                                                selection.Row, selection.Column, 
                                                selection.Row + selection.RowCount - 1, selection.Column + selection.ColumnCount - 1,  
                                                parsedValue, false, true, false);
                                        }
                                        resolved = spreadControl.ApplyResolveAction(action, ActionType.EditMultipleCells);
                                    } else {
                                        if (action == null) {
                                            action = new global::RangeEditUndoAction(sheet,
                                                selection.Row, selection.Column,
                                                selection.Row + selection.RowCount - 1, selection.Column + selection.ColumnCount - 1,
                                                ref cellValue, omitResult, formula.CurrentNumberFormat, formula.IsReadOnly);
                                        }
                                        resolved = spreadControl.ApplyResolveAction(action, ActionType.EditMultipleCells);
                                    }
                                } else {
                                    if (formula != null) {
                                        // Non-array edits pick a range or single-cell action the
                                        // same way as on the formula path, but from cellValue or
                                        // parsedValue.
                                        if (isMultipleCellEdit) {
                                            if (action == null) {
                                                action = new global::RangeEditUndoAction(sheet,
                                                    selection.Row, selection.Column,
                                                    selection.Row2, selection.Column2,
                                                    ref cellValue, omitResult, formula.CurrentNumberFormat, formula.IsReadOnly);
                                            }
                                            resolved = spreadControl.ApplyResolveAction(action, ActionType.EditMultipleCells);
                                        } else {
                                            if (action == null) {
                                                action = new CellEditUndoAction(sheet, ActiveRow, ActiveColumn,
                                                    ref cellValue, omitResult, cellNumberFormat, formula.CurrentNumberFormat, formula.IsReadOnly, direction);
                                            }
                                            resolved = spreadControl.ApplyResolveAction(action, ActionType.EditCell);
                                        }
                                    } else {
                                        if (isMultipleCellEdit) {
                                            if (action == null) {
                                                action = new global::RangeEditUndoAction(sheet, ActiveRow, ActiveColumn,
                                                    selection.Row, selection.Column,
                                                    selection.Row2, selection.Column2, 
                                                    parsedValue, false, false, false);
                                            }
                                            resolved = spreadControl.ApplyResolveAction(action, ActionType.EditMultipleCells);
                                        } else {
                                            if (action == null) {
                                                action = new CellEditUndoAction(sheet, ActiveRow, ActiveColumn,
                                                    parsedValue, false, defaultParseFormat, defaultFormatProvider, parsestr, formatProvider, hasParseFormat, false, direction);
                                            }
                                            resolved = spreadControl.ApplyResolveAction(action, ActionType.EditCell);
                                        }
                                    }
                                }

                                v = action != resolved;
                                action = resolved;
                                // Row height is not auto-fitted after a valid undoable edit on
                                // this path, so the AutoFitRow call near the end is skipped.
                                autoRowHeight = false;
                                try {
                                    // The resize flag is saved and set while a formula-bar edit is
                                    // applied, then restored; if an exception is thrown, the catch
                                    // below sets success to false and the restore is skipped.
                                    bool ahl = IsResizing;
                                    if (fromFormulaTextBox) {
                                        IsResizing = true;
                                    }

                                    // Only bound tables that do not allow adding rows are kept,
                                    // compacted in place; an empty result becomes null so the
                                    // check below can test for null alone.
                                    Table[] ctabless = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Tables.Query(selection.Row, selection.Column, 
                                        selection.Row2, selection.Column2, true);
                                    // For example, tables [A bound without add-new, B unbound, C
                                    // bound without add-new] leave j at 2, and the array is
                                    // resized to [A, C].
                                    if (ctabless != null) {
                                        int j = 0;
                                        for (int i = 0; i < ctabless.Length; i++) {
                                            if (ctabless[i].IsBinding() && !ctabless[i].DataAllowAddNew) {
                                                if (j != i) {
                                                    ctabless[j] = ctabless[i];
                                                }
                                                j++;
                                            }
                                        }

                                        if (j > 0) {
                                            Array.Resize(ref ctabless, j);
                                        } else {
                                            ctabless = null;
                                        }
                                    }

                                    // Numeric values on sheets with no bound, non-appendable
                                    // tables also go through the action path instead of the edit
                                    // commands.
                                    if (v || (ctabless == null && cellValue.Type2 == GrapeCity.CalcEngine.ValueType.Number)) {
										// Here success is updated only when the action is an
										// UndoAction; other actions run through PerformAction on
										// this view.
										action.Enabled = true;
										FarPoint.Win.Spread.UndoRedo.UndoAction undoAction = action as FarPoint.Win.Spread.UndoRedo.UndoAction;
										if (undoAction != null) {
											success = UndoManager.PerformUndoAction(undoAction);
										} else {
											action.PerformAction(this);
										}
                                    } else {
                                        // Without a universal cell type the commands were not
                                        // built earlier, so they are built now with the same
                                        // arguments.
                                        if (!allowUR) {
                                            editCommands = UIHelper.GetEditCommands(
                                                (IWorksheet)sheet.Worksheet,
                                                rowIndex, colIndex, isMultipleCellEdit, spreadControl.Features.AutoCreateCalculatedTableColumns, spreadControl.Features.AutoExpandTable,
                                                editValue, omitResult, null, isArrayFormula,
                                                formula == null ? int.MinValue : formula.CurrentNumberFormat.BuiltInID, isDropDownEditor, direction);
                                        }
                                        if (editCommands == null) {
                                            success = UndoManager.Perform(action);
                                        } else {
                                            success = UndoManager.Execute(editCommands);
                                        }
                                    }

                                    // The saved resize flag is put back only for formula-bar
                                    // edits, the only case in which it was changed.
                                    if (fromFormulaTextBox) {
                                       IsResizing = ahl;
                                    }
                                } catch {
                                    success = false;
                                }
                            }
                            
                        } else {
                            // Without undo, a valid value is written through edit commands when
                            // there are any, and otherwise directly on the sheet.
                            try {
                                if (valid) {
                                    CellValue cellValue1 = cellValue;
                                    if (formula == null) {
                                        cellValue1.SetValue(parsedValue);
                                    }
                                    Command[] editCommands = UIHelper.GetEditCommands(
                                        (IWorksheet)sheet.Worksheet,
                                        rowIndex, colIndex, isMultipleCellEdit, spreadControl.Features.AutoCreateCalculatedTableColumns, spreadControl.Features.AutoExpandTable,
                                        cellValue1, omitResult, null, isArrayFormula,
										formula == null ? int.MinValue : formula.CurrentNumberFormat.BuiltInID, false, default(GrapeCity.Spreadsheet.Direction));
                                    if (editCommands == null) {
                                        if (formula != null) {
                                            // A cell editor's value is written only if it is still
                                            // valid; a cell type's value goes to SetValue with
                                            // false as the last argument.
                                            if (cellValue1.IsValid()) {
                                                NumberFormat numberFormat = formula.CurrentNumberFormat;
                                                // A built-in number format from the editor is
                                                // applied before the value, so the cell shows it
                                                // formatted.
                                                if (numberFormat.BuiltInID != 0) {
                                                    // The number format is applied to the worksheet cell
                                                    // only when the style model is a
                                                    // WorksheetStyleModel, and not at all when BuiltInID
                                                    // is 0.
                                                    if (sheet.StyleModel is WorksheetStyleModel) {
                                                        ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Cells[rowIndex, colIndex]
                                                            .ApplyNumberFormat(numberFormat);
                                                    }
                                                }
                                                sheet.SetCalcEngineValue(rowIndex, colIndex, ref cellValue1);
                                            }
                                        } else {
                                            sheet.SetValue(rowIndex, colIndex, parsedValue, false);
                                        }
                                    } else {
                                        // The result of Execute is not stored here, so success is
                                        // left as it was.
                                        UndoManager.Execute(editCommands);
                                    }
                                }
                            } catch (Exception ex) {
                                // Any exception during this direct write is reported as an invalid
                                // cell value, with the exception attached to the event.
                                if (!spreadControl.RaiseEditError(this, true, EditError.InvalidCellValue, ActiveRow, ActiveColumn,
                                        global::ResourceHolder.Resources.GetString("EditError.InvalidCellValue"), ex, false)) {
                                    spreadControl.ShowEditErrorMessage(this, EditError.InvalidCellValue, ActiveRow, ActiveColumn);
                                }
                            }
                        }
                    }
				}

				// Focus returns to a visible filter bar first, otherwise to the grid if it still
				// holds focus.
				if (FilterBarBox != null && FilterBarBox.Visible)
					FilterBarBox.Focus();
				else if (!IsStoppingEdit && spreadControl.ContainsFocus) {
					spreadControl.Focus();
				}

				// IME mode is updated before the editor is removed, while the editor state is
				// still present.
				if (editorControl != null) {
					// The IME mode is updated only when skipEditorCleanup is false.
					if (!skipEditorCleanup) {
						UpdateImeModeForActiveCell();
					}

					// Editing state is cleared before the editor control is removed.
					spreadControl.ClearEditingState();
					RemoveEditorControl();
				}

				DisposeCachedFonts();

				// activeEditor is cleared only after RemoveEditorControl, because that method
				// reads it to decide whether the editor is reused or disposed.
				activeEditor = null;
				defaultCellType = null;

				// The cached active cell is used because the active cell may have moved during the
				// edit.
				if (autoRowHeight) {
					// This runs only when the legacy flag is clear and no valid undoable
					// plain-value edit has already turned autoRowHeight off.
					sheet.Worksheet.AutoFitRow(cachedActiveRow, cachedActiveColumn, cachedActiveRow, cachedActiveColumn, false, true);
				}

				// The selection is refreshed while editSuspended is still set, and the guard is
				// released last.
				UpdateActiveSelection(false);
				editSuspended = false;
			}
		}

		/// <summary>
		/// Cancel discards the editor value, so nothing is written to the sheet; editSuspended
		/// blocks re-entry as in OnEditorEditStopped.
		/// </summary>
		private void OnEditorEditCanceled(object sender, EventArgs e) {
			// The teardown order differs from the stop handler: the IME mode and editing state are
			// handled before events are detached and focus is moved.
			if (activeEditor != null && !editSuspended) {
				editSuspended = true;
				if (!skipEditorCleanup) {
					UpdateImeModeForActiveCell();
				}

				spreadControl.ClearEditingState();
				DetachEditorEvents();
				if (FilterBarBox != null && FilterBarBox.Visible)
					FilterBarBox.Focus();
				else if (!IsStoppingEdit && spreadControl.ContainsFocus) {
					spreadControl.Focus();
				}

				DetachEditorHandlers();
				// activeEditor is still set when RemoveEditorControl runs, so the reuse check
				// there sees the cancelled editor.
				RemoveEditorControl();
				activeEditor = null;
				defaultCellType = null;
				DisposeCachedFonts();
				// A pending drag-fill range is committed only during full cleanup.
				if (!skipEditorCleanup) {
					// Skipped together with the IME update when skipEditorCleanup is set.
					CommitDragFillRange();
				}

				UpdateActiveSelection(false);
				// The guard is cleared only after the selection has been refreshed, as in the stop
				// handler.
				editSuspended = false;
			}
		}

		/// <summary>
		/// Reusable editors are hidden and disabled instead of disposed; other editors are removed
		/// from the control and disposed.
		/// </summary>
		internal void RemoveEditorControl(bool restartEditor = false) {
			try {
				// Failures while removing the overlay or releasing editors are ignored so the
				// editor is still torn down.
				if (spreadControl != null && spreadControl.Controls.Contains(overlayControl)) {
					spreadControl.Controls.Remove(overlayControl);
				}
				ReleaseEditors();
			} catch {
            }

			// Editors implementing IReuseEditorControl, and all ICellEditor editors, are kept for
			// later use rather than disposed.
			if (editorControl != null) {
				global::ICellEditor cellEditor = editorControl as global::ICellEditor;

				if (activeEditor is IReuseEditorControl || cellEditor != null) {
					// Focus is read before the editor is hidden, so focus can be moved back to the
					// grid.
					bool focused = spreadControl != null && spreadControl.Controls.Contains(editorControl) && editorControl.Focused;

					// Restart begins editing again on the same editor and cell, and keeps the
					// editor attached.
					if (restartEditor && cellEditor != null) {
                        // With no sheet view being edited, BeginEditWithHandler is skipped but the
                        // method still returns without hiding the editor.
                        SheetView sh = editingSheetView;
                        if (sh != null)
                            cellEditor.BeginEditWithHandler(sh.Worksheet, ActiveEditRow, ActiveEditColumn, null);

						if (focused)
							spreadControl.Focus();

                        return;
                    }
					DetachEditorEvents();
					if (focused) {
						spreadControl.Focus();
					}
					// The reused editor is hidden, disabled and released, but it is not removed
					// from spreadControl.Controls.
					editorControl.Visible = false;
					editorControl.Enabled = false;
					editorControl.Font = null; // Save memory use
					editorControl = null;
					// -1 marks that no sheet view is being edited.
					EditingSheetViewIndex = -1;
					return;
				}
			}

			// A non-reusable editor is removed from the control after focus is moved to the grid;
			// if removal throws, the editor is only disabled. In both cases it is then detached
			// and disposed.
			if (editorControl != null) {
				try {
					if (spreadControl != null && spreadControl.Controls.Contains(editorControl)) {
						if (editorControl.Focused) {
							spreadControl.Focus();
						}
						spreadControl.Controls.Remove(editorControl);
					}
				} catch {
					try {
						editorControl.Enabled = false;
					} catch {
						// ignored
					}
				}

				if (editorControl != null) {
					DetachEditorEvents();
					editorControl.Font = null; // Save memory use
					editorControl.Dispose();
					editorControl = null;
				}
			}

			// Reached when there is no editor control or after one has been disposed; the reuse
			// and restart paths return before this line.
			EditingSheetViewIndex = -1;
		}

		/// <summary>
		/// Reports an invalid hyperlink through the EditError event and shows the default message
		/// unless a handler cancelled.
		/// </summary>
		private void OnEditorInvalidHyperlink(object sender, EventArgs e) {
			bool cancel = spreadControl.RaiseEditError(this, true, EditError.InvalidHyperlink, ActiveRow, ActiveColumn,
                global::ResourceHolder.Resources.GetString("EditError.InvalidHyperlink"), null, false);
			if (!cancel) {
				spreadControl.ShowEditErrorMessage(this, EditError.InvalidHyperlink, ActiveRow, ActiveColumn);
			}

			// Cancel is set only when the error handler cancelled, so default hyperlink handling
			// is skipped only then.
			if (e is InvalidHyperLinkEventArgs) {
				((InvalidHyperLinkEventArgs)e).Cancel = cancel;
			}
        }

        /// <summary>
        /// Raises the control's editor-focused event with the editor control and the active cell.
        /// </summary>
        private void OnEditorGotFocus(object sender, EventArgs e) {
			spreadControl.RaiseEditorFocused(this, editorControl, ActiveRow, ActiveColumn);
		}

		/// <summary>
		/// Uses the editor's own ErrorInfo text as the error message instead of a resource string.
		/// </summary>
		private void OnEditorUserError(object sender, FarPoint.Win.SuperEdit.UserErrorEventArgs e) {
			if (!spreadControl.RaiseEditError(this, true, EditError.InvalidCellData, ActiveRow, ActiveColumn,
                e.ErrorInfo, null, false)) {
				spreadControl.ShowEditErrorMessage(this, EditError.InvalidCellData, ActiveRow, ActiveColumn);
			}
		}

		/// <summary>
		/// Same reporting pattern as the other error handlers, using the resource text for invalid
		/// cell data.
		/// </summary>
		private void OnEditorInvalidData(object sender, EventArgs e) {
			if (!spreadControl.RaiseEditError(this, true, EditError.InvalidCellData, ActiveRow, ActiveColumn,
                global::ResourceHolder.Resources.GetString("EditError.InvalidCellData"), null, false)) {
				spreadControl.ShowEditErrorMessage(this, EditError.InvalidCellData, ActiveRow, ActiveColumn);
			}
		}

		/// <summary>
		/// The sender must be an FpHyperlink, because it is cast directly. Both the
		/// hyperlink-clicked and button-clicked events are raised, in that order.
		/// </summary>
		private void OnHyperlinkClicked(object sender, EventArgs e) {
			FpHyperlink link = (FpHyperlink)sender;
			// For example, with two links and ActiveLink 2, the index is out of range and the
			// destination is empty.
			int i = link.ActiveLink;
            // An out-of-range link index gives an empty destination instead of throwing.
            string destination = link.Links != null && i < link.Links.Length ? link.Links[i] : string.Empty;

			spreadControl.RaiseHyperLinkClicked(this, (Control)sender, ActiveRow, ActiveColumn, i, destination);
			spreadControl.RaiseButtonClicked(this, (Control)sender, ActiveRow, ActiveColumn);
        }

		/// <summary>
		/// Mirrors the editor's content into the formula bar, refreshes formula reference
		/// highlights, and raises ButtonClicked on each change.
		/// </summary>
		private void OnEditorEditChange(object sender, EventArgs e) {
			// The formula bar mirrors the editor text unless the user is editing in the formula
			// bar itself.
			if (formulaTextBox != null && !IsFormulaEditing2) {
				// The old references are saved before the text changes so their ranges can be
				// redrawn after FormulaReferences is replaced.
				global::FormulaReference[] selrange = this.FormulaReferences;

				if (editorControl is FpCheckBox) {
					if (!SkipListSync) {
						// A check box's Value is mirrored as text unless SkipListSync is set.
						formulaTextBox.SetTextInternal(((FpCheckBox)editorControl).Value.ToString() ?? "", false, true);
					}
				} else if (editorControl is FpMultiOption) {
					if (!SkipListSync) {
						FpMultiOption mop = editorControl as FpMultiOption;
						// For example, with the list ["A", "B"], Value 1 puts "B" in the formula
						// bar, and Value -1 leaves the text unchanged.
						int int1 = mop.Value;
						// Only an index inside the option list is mirrored; -1 means nothing is
						// selected.
						if (mop != null && mop.List != null && int1 > -1 && int1 < mop.List.Count) {
							formulaTextBox.SetTextInternal(mop.List[int1]?.ToString() ?? "", false, true);
						}
					}
				} else if (!(editorControl is FpButton)) {
					// Button editors are not mirrored; any other editor's Text is copied as it is.
					formulaTextBox.SetTextInternal(editorControl.Text, false, true);
				}

				// Formula references are refreshed from the new text, and the previous ranges are
				// redrawn.
				this.FormulaReferences = formulaTextBox.ReferenceTokenArray;
				RefreshRanges(selrange);
			}

			// Raised on each change, whether or not a formula bar exists.
			spreadControl.RaiseButtonClicked(this, (Control) sender, ActiveRow, ActiveColumn);
		}

		/// <summary>
		/// Passes the editor's dropdown on as a combo dropdown event for the active cell.
		/// </summary>
		private void OnEditorDropDown(object sender, DropDownEventArgs e) {
			spreadControl.RaiseComboDropDown(this, (Control) sender, ActiveRow, ActiveColumn);
		}
	}
}
