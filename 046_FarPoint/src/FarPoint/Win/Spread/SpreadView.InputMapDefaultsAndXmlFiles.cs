/*
 * Builds the keyboard bindings of a SpreadView and reads or writes them as XML. Static builders
 * create InputMap objects that map a Keystroke to a SpreadActions name, and RegisterBuiltInActions
 * fills an ActionMap that maps those same names to action objects, so a key press goes from
 * keystroke to name to action. Maps are chained through Parent: a view-level map is often empty
 * and draws its bindings from a shared or freshly built parent. ApplyInputMap, ResetInputMaps and
 * ResetInputMapsWithLegacy store results in the view's per-mode map properties. They choose
 * builders by InputMapMode, OperationMode, the SetInputMapOption and the control's
 * UsesExcelKeyboardShortcuts flag.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Builds a map with no Parent set, holding spreadsheet-style shortcuts such as Ctrl+T for
		/// a table, Ctrl+B/I/U for font styles and Ctrl+Shift+5 for percent format. The map stores
		/// only SpreadActions names. RegisterBuiltInActions registers the action objects for most
		/// of them under the same names, including DisplayFormulas, CreateTable, Group and the
		/// FormatsTextAs entries.
		/// </summary>
		private static InputMap CreateDefaultInputMap()
		{
			InputMap p_oInputMap = new InputMap();
			
			if ("jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName))
				p_oInputMap.Put(new Keystroke(Keys.Oemtilde, Keys.Control), SpreadActions.DisplayFormulas);
			else
				p_oInputMap.Put(new Keystroke(Keys.Oemtilde, Keys.Control), SpreadActions.DisplayFormulas);
			 
			p_oInputMap.Put(new Keystroke(Keys.D1, Keys.Control), SpreadActions.ShowFormatCellsDialog);
			p_oInputMap.Put(new Keystroke(Keys.F5, Keys.Control | Keys.Shift), SpreadActions.ShowCard);
			p_oInputMap.Put(new Keystroke(Keys.Enter, Keys.Control), SpreadActions.EditMultipleCells);
			p_oInputMap.Put(new Keystroke(Keys.Oemplus, Keys.Control | Keys.Shift), SpreadActions.ClipboardInsert);
			p_oInputMap.Put(new Keystroke(Keys.OemMinus, Keys.Control), SpreadActions.DeleteCells);
			p_oInputMap.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToPreviousSheet);
			p_oInputMap.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToNextSheet);
			// F3 alone, Shift+F3 and Ctrl+F3 are three distinct keystrokes in this map: PasteName,
			// ToggleInsertFunction and ShowNameManager. The modifier flags are part of each
			// Keystroke.
			p_oInputMap.Put(new Keystroke(Keys.F3, Keys.Shift), SpreadActions.ToggleInsertFunction);
			p_oInputMap.Put(new Keystroke(Keys.Up, Keys.Alt), SpreadActions.DataValidationShowList);
			p_oInputMap.Put(new Keystroke(Keys.F3, Keys.None), SpreadActions.PasteName);
			p_oInputMap.Put(new Keystroke(Keys.F2, Keys.Shift), SpreadActions.CreateComment);
			p_oInputMap.Put(new Keystroke(Keys.V, Keys.Control | Keys.Shift), SpreadActions.ClipboardPasteValues);
			p_oInputMap.Put(new Keystroke(Keys.T, Keys.Control), SpreadActions.CreateTable);
			p_oInputMap.Put(new Keystroke(Keys.F3, Keys.Control), SpreadActions.ShowNameManager);
			p_oInputMap.Put(new Keystroke(Keys.T, Keys.Control | Keys.Shift), SpreadActions.ToggleTableTotalRow);
			// F9 recalculates the whole workbook, while Shift+F9 limits recalculation to the
			// current sheet. Both are BuiltInAction entries in RegisterBuiltInActions.
			p_oInputMap.Put(new Keystroke(Keys.F9, Keys.None), SpreadActions.CalculateEntireWorkbook);
			p_oInputMap.Put(new Keystroke(Keys.F9, Keys.Shift), SpreadActions.CalculateSheet);

			// Alt+Shift+Right groups and Alt+Shift+Left ungroups. Both resolve to
			// RowColumnGroupAction instances that differ only by the GroupActions value they are
			// given.
			p_oInputMap.Put(new Keystroke(Keys.Right, Keys.Alt | Keys.Shift), SpreadActions.Group);
			p_oInputMap.Put(new Keystroke(Keys.Left, Keys.Alt | Keys.Shift), SpreadActions.Ungroup);

			p_oInputMap.Put(new Keystroke(Keys.B, Keys.Control), SpreadActions.FormatsTextAsBold);
			p_oInputMap.Put(new Keystroke(Keys.I, Keys.Control), SpreadActions.FormatsTextAsItalic);
			p_oInputMap.Put(new Keystroke(Keys.U, Keys.Control), SpreadActions.FormatsTextAsUnderline);
			p_oInputMap.Put(new Keystroke(Keys.D5, Keys.Control | Keys.Shift), SpreadActions.FormatsTextAsPercent);
			// Plain F2 is bound to StartEditingFormula here, while CreateNormalInputMap binds the
			// same key to StartEditing. Which binding applies depends on how these maps are
			// chained for a mode.
			p_oInputMap.Put(new Keystroke(Keys.F2, Keys.None), SpreadActions.StartEditingFormula);
		
			return p_oInputMap;
		}
		/// <summary>
		/// Returns a new empty map whose Parent is the shared static defaultInputMap3, so the
		/// returned map holds no bindings of its own. A false argument leaves defaultInputMap3
		/// unchanged.
		/// </summary>
		private static InputMap CreateShapeInputMap(bool attachClipboardMap)
		{
			InputMap p_oInputMap = new InputMap();
			InputMap l3 = defaultInputMap3;
			if (attachClipboardMap)
			{
				InputMap p_oMenuShortcutInputMap = CreateHyperlinkInputMap();
				// l3 refers to the same object as defaultInputMap3, so this assignment re-parents
				// the shared map itself. It changes the chain for every map already parented to
				// defaultInputMap3, not only the one returned here.
				l3.Parent = clipboardInputMap;
			}
			p_oInputMap.Parent = l3;
			return p_oInputMap;
		}
		/// <summary>
		/// Builds a small parentless map with Ctrl+` for DisplayFormulas and Ctrl+K for
		/// ShowHyperlinkDialog. Both names have BuiltInAction entries in RegisterBuiltInActions.
		/// </summary>
		private static InputMap CreateHyperlinkInputMap()
		{
			InputMap p_oInputMap = new InputMap();
		
			if ("jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName))
				p_oInputMap.Put(new Keystroke(Keys.Oemtilde, Keys.Control), SpreadActions.DisplayFormulas);
			else
				p_oInputMap.Put(new Keystroke(Keys.Oemtilde, Keys.Control), SpreadActions.DisplayFormulas);
		
			p_oInputMap.Put(new Keystroke(Keys.K, Keys.Control), SpreadActions.ShowHyperlinkDialog);
			return p_oInputMap;
		}
		/// <summary>
		/// Each call returns a fresh empty map parented to childFocusBaseMap. Put calls on the
		/// returned map land in that new map and leave childFocusBaseMap unchanged.
		/// </summary>
		private static InputMap CreateChildFocusInputMap()
		{
			InputMap l4 = new InputMap();
			l4.Parent = childFocusBaseMap;
			return l4;
		}
		/// <summary>
		/// Parentless map holding only Ctrl+A for SelectEntireTableOrWorksheet. In contrast,
		/// CreateNormalInputMap binds Ctrl+A to SelectSheet.
		/// </summary>
		private static InputMap CreateSelectTableInputMap()
		{
			InputMap l4 = new InputMap();
			l4.Put(new Keystroke(Keys.A, Keys.Control), SpreadActions.SelectEntireTableOrWorksheet);
			return l4;
		}
		/// <summary>
		/// Returns a new empty ActionMap layered over a parent. With useShared true, the parent is
		/// the shared static defaultActionMap. With useShared false, the method calls itself as
		/// (false, true). That inner call returns its own empty map parented to defaultActionMap,
		/// giving the chain new map → new map → defaultActionMap. The recursion stops after one
		/// level because the inner call takes the default useShared value of true.
		/// </summary>
		internal static ActionMap CreateDefaultActionMap(bool excelCompatible, bool useShared = true)
		{
			ActionMap p_oActionMap = new ActionMap();
			ActionMap l6 = useShared ? defaultActionMap : CreateDefaultActionMap(useShared);
			p_oActionMap.Parent = l6;
			return p_oActionMap;
		}
		/// <summary>
		/// Fills actionMap with the action objects for 34 distinct SpreadActions names, the second
		/// half of the keystroke → name → action lookup. Each name is put once. Most entries are
		/// BuiltInAction instances carrying a BuiltInAction.Actions value; the rest are dedicated
		/// action classes.
		/// </summary>
		private static void RegisterBuiltInActions(ActionMap actionMap)
		{
			// The merge and unmerge actions, the threaded-comment actions and
			// ShowActivateSheetDialog get no keystroke in the input maps built in this file. They
			// are still registered, so any map that binds those names can resolve them.
			actionMap.Put(SpreadActions.MergeCells, new BuiltInAction(BuiltInAction.Actions.MergeCells));
			actionMap.Put(SpreadActions.MergeCellsAcross, new BuiltInAction(BuiltInAction.Actions.MergeCellsAcross));
			actionMap.Put(SpreadActions.MergeCellsCenter, new BuiltInAction(BuiltInAction.Actions.MergeCellsCenter));
			actionMap.Put(SpreadActions.UnmergeCells, new BuiltInAction(BuiltInAction.Actions.UnmergeCells));
			actionMap.Put(SpreadActions.DisplayFormulas, new BuiltInAction(BuiltInAction.Actions.DisplayFormulas));
			actionMap.Put(SpreadActions.ShowFormatCellsDialog, new BuiltInAction(BuiltInAction.Actions.ShowFormatCellsDialog));
			actionMap.Put(SpreadActions.ShowCard, new BuiltInAction(BuiltInAction.Actions.ShowCard));
			actionMap.Put(SpreadActions.ShowHyperlinkDialog, new BuiltInAction(BuiltInAction.Actions.ShowHyperlinkDialog));
			actionMap.Put(SpreadActions.EditMultipleCells, new EditKeyAction(global::Layout.Layout1));
			actionMap.Put(SpreadActions.ClipboardInsert, new ClipboardInsertAction());
			actionMap.Put(SpreadActions.DeleteCells, new ActionHelpers());
			actionMap.Put(SpreadActions.SelectEntireTableOrWorksheet, new BuiltInAction(BuiltInAction.Actions.SelectEntireTableOrWorksheet));
			actionMap.Put(SpreadActions.MoveToPreviousSheet, new MoveToPreviousSheetAction());
			actionMap.Put(SpreadActions.MoveToNextSheet, new MoveToNextSheetAction());
			actionMap.Put(SpreadActions.StartAddingCommentThreaded, new BuiltInAction(BuiltInAction.Actions.StartAddingCommentThreaded));
			// DeleteCommentThreaded is the only entry here whose action comes from a factory call
			// rather than a constructor.
			actionMap.Put(SpreadActions.DeleteCommentThreaded, UndoRedo.UndoAction.DeleteThreadedComment());
			actionMap.Put(SpreadActions.StartReplyingToCommentThreaded, new BuiltInAction(BuiltInAction.Actions.StartReplyingToCommentThreaded));
			actionMap.Put(SpreadActions.CancelCommentThreaded, new BuiltInAction(BuiltInAction.Actions.CancelCommentThreaded));
			actionMap.Put(SpreadActions.ToggleInsertFunction, new BuiltInAction(BuiltInAction.Actions.ToggleInsertFunction));
			actionMap.Put(SpreadActions.DataValidationShowList, new ComboShowListAction(true));
			actionMap.Put(SpreadActions.PasteName, new BuiltInAction(BuiltInAction.Actions.PasteName));
			actionMap.Put(SpreadActions.CreateComment, new NoteEditOrAddAction());
			actionMap.Put(SpreadActions.ToggleTableTotalRow, new BuiltInAction(BuiltInAction.Actions.ToggleTableTotalRow));
			actionMap.Put(SpreadActions.CalculateEntireWorkbook, new BuiltInAction(BuiltInAction.Actions.CalculateEntireWorkbook));
			actionMap.Put(SpreadActions.CalculateSheet, new BuiltInAction(BuiltInAction.Actions.CalculateSheet));
			// The four formatting entries share BuiltInAction.Actions.FormatCell and differ only
			// in the second argument. Bold, italic and underline pass a FontAttributes flag;
			// percent passes PredefinedNumberFormats.Percent.
			actionMap.Put(SpreadActions.FormatsTextAsBold, new BuiltInAction(BuiltInAction.Actions.FormatCell, GrapeCity.Spreadsheet.FontAttributes.Bold));
			actionMap.Put(SpreadActions.FormatsTextAsItalic, new BuiltInAction(BuiltInAction.Actions.FormatCell, GrapeCity.Spreadsheet.FontAttributes.Italic));
			actionMap.Put(SpreadActions.FormatsTextAsUnderline, new BuiltInAction(BuiltInAction.Actions.FormatCell, GrapeCity.Spreadsheet.FontAttributes.Underline));
			actionMap.Put(SpreadActions.FormatsTextAsPercent, new BuiltInAction(BuiltInAction.Actions.FormatCell, GrapeCity.Spreadsheet.PredefinedNumberFormats.Percent));
			actionMap.Put(SpreadActions.CreateTable, new BuiltInAction(BuiltInAction.Actions.CreateTable));
			actionMap.Put(SpreadActions.ShowNameManager, new BuiltInAction(BuiltInAction.Actions.ShowNameManager));
			
			// Group and Ungroup use the same action class; the GroupActions value passed to each
			// instance tells them apart.
			actionMap.Put(SpreadActions.Group, new RowColumnGroupAction(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.GroupActions.Group));
			actionMap.Put(SpreadActions.Ungroup, new RowColumnGroupAction(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.GroupActions.Ungroup));

			actionMap.Put(SpreadActions.ShowActivateSheetDialog, new BuiltInAction(BuiltInAction.Actions.ShowActivateSheetDialog));
		}
		
		/// <summary>
		/// Static lookup of the parent map for each mode pair, calling a separate builder for each
		/// of the six OperationMode cases under WhenFocused and under WhenAncestorOfFocused. Any
		/// other operation mode, or any other InputMapMode, returns null. Example:
		/// (WhenAncestorOfFocused, ReadOnly) returns CreateScrollKeyMap().
		/// </summary>
		internal static InputMap GetInputMapForMode(InputMapMode inputMapMode, OperationMode operationMode)
		{
			if (inputMapMode == InputMapMode.WhenFocused)
			{
				switch (operationMode)
				{
					case OperationMode.Normal: return CreateDefaultKeyMap(true);
					case OperationMode.ReadOnly: return CreateClipboardKeyMap();
					case OperationMode.RowMode: return CreateComboEditorKeyMap();
					case OperationMode.SingleSelect: return CreateCopyUndoKeyMap();
					case OperationMode.MultiSelect: return CreateClipboardHistoryKeyMap();
					case OperationMode.ExtendedSelect: return CreateUndoClipboardKeyMap();
					default: return null;
				}
			}
			else if (inputMapMode == InputMapMode.WhenAncestorOfFocused)
			{
				switch (operationMode)
				{
					case OperationMode.Normal: return CreateNavigationKeyMap(true);
					case OperationMode.ReadOnly: return CreateScrollKeyMap();
					case OperationMode.RowMode: return CreateFullEditKeyMap();
					case OperationMode.SingleSelect: return CreateListNavigationKeyMap();
					case OperationMode.MultiSelect: return CreateItemNavigationKeyMap();
					case OperationMode.ExtendedSelect: return CreateNavigationInputMap();
					default: return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Serves as the comparison target for the child-focus parent in
		/// GetInputMapBuildInWhenChildHasFocus and ApplyChildFocusMap.
		/// </summary>
		internal static InputMap GetChildBaseInputMap()
		{
			return CreateChildInputMap();
		}

		/// <summary>
		/// Serves as the comparison target for the shape-focus parent in
		/// GetInputMapBuildInWhenShapeHasFocus.
		/// </summary>
		internal static InputMap GetShapeBaseInputMap()
		{
			return CreateShapeInputMap();
		}

		/// <summary>
		/// Gets a <c>FarPoint.Win.Spread.InputMap</c> for the specified mode and operation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public InputMap GetInputMapBuildIn(SetInputMapOption option, InputMapMode inputMapMode, OperationMode operationMode)
		{
			// Builds the built-in map for one mode pair without storing it on the view.
			// p_oInputMap is the map returned to the caller, and inputMap1 is the parent it should
			// end with. The caller must pass WhenFocused or WhenAncestorOfFocused together with
			// one of the six handled operation modes. Otherwise p_oInputMap stays null and reading
			// its Parent below throws NullReferenceException.
			InputMap p_oInputMap = null;
			InputMap inputMap1 = null;

			// The parent is looked up for every pair except (Normal, WhenFocused), where the
			// switch picks it from option. Example: (ReadOnly, WhenFocused) takes
			// CreateClipboardKeyMap() here.
			if (operationMode != OperationMode.Normal || inputMapMode != InputMapMode.WhenFocused)
				inputMap1 = GetInputMapForMode(inputMapMode, operationMode);

			if (inputMapMode == InputMapMode.WhenFocused) {
				// Each builder receives whether the hosting control uses Excel keyboard shortcuts.
				// With no spreadControl, the flag is false.
				bool p_bUseCustomShortcutKeys = spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts;
				switch (operationMode)
				{
					case OperationMode.Normal:
						// Only this case reads option. Default pairs CreateBaseInputMap with the
						// parent CreateDefaultKeyMap(true). Any other value pairs
						// CreateSelectionInputMap with the parentless CreateNormalInputMap as
						// parent.
						if (option == SetInputMapOption.Default)
						{
							inputMap1 = CreateDefaultKeyMap(true);
							p_oInputMap = CreateBaseInputMap(p_bUseCustomShortcutKeys, true);
						}
						else
						{
							inputMap1 = CreateNormalInputMap();
							p_oInputMap = CreateSelectionInputMap();
						}
						break;
					case OperationMode.ReadOnly:
						p_oInputMap = CreateCellInputMap(p_bUseCustomShortcutKeys);
						break;
					case OperationMode.RowMode:
						p_oInputMap = CreateRowInputMap(p_bUseCustomShortcutKeys);
						break;
					case OperationMode.SingleSelect:
						p_oInputMap = CreateColumnInputMap(p_bUseCustomShortcutKeys);
						break;
					case OperationMode.MultiSelect:
						p_oInputMap = CreatePageInputMap(p_bUseCustomShortcutKeys);
						break;
					case OperationMode.ExtendedSelect:
						p_oInputMap = CreateItemInputMap(p_bUseCustomShortcutKeys);
						break;
				}
			} else if (inputMapMode == InputMapMode.WhenAncestorOfFocused) {
				bool p_bUseCustomShortcutKeys = spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts;
				switch (operationMode)
				{
					case OperationMode.Normal:
						// The Normal ancestor map comes from CreateSheetInputMap whatever option
						// is. Its parent is the CreateNavigationKeyMap(true) result taken from the
						// lookup above.
						p_oInputMap = CreateSheetInputMap(p_bUseCustomShortcutKeys, true);
						break;
					case OperationMode.ReadOnly:
						p_oInputMap = CreateCellRangeInputMap(p_bUseCustomShortcutKeys);
						break;
					case OperationMode.RowMode:
						p_oInputMap = CreateRowRangeInputMap(p_bUseCustomShortcutKeys);
						break;
					case OperationMode.SingleSelect:
						p_oInputMap = CreateColumnRangeInputMap(p_bUseCustomShortcutKeys);
						break;
					case OperationMode.MultiSelect:
						p_oInputMap = CreatePageRangeInputMap(p_bUseCustomShortcutKeys);
						break;
					case OperationMode.ExtendedSelect:
						p_oInputMap = CreateItemRangeInputMap(p_bUseCustomShortcutKeys);
						break;
				}
			}

			// The builder may already have given the map a parent. That parent is replaced only
			// when AreInputMapsEqual reports a difference, so an equal existing parent object is
			// kept.
			if (!InputMapPersistence.AreInputMapsEqual(p_oInputMap.Parent, inputMap1))
				p_oInputMap.Parent = inputMap1;

			return p_oInputMap;
		}

		/// <summary>
		/// Gets the built-in <c>FarPoint.Win.Spread.InputMap</c> used when a shape has focus.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public InputMap GetInputMapBuildInWhenShapeHasFocus()
		{
			// Returns a new map on each call and stores nothing on the view.
			// CreateShapeInputMap(false) parents the result to defaultInputMap3 without touching
			// that map's own parent. The parent is then swapped for GetShapeBaseInputMap() when
			// the two compare unequal.
			InputMap shapeInputMap = CreateShapeInputMap(false);
			InputMap inputMap = GetShapeBaseInputMap();
			if (!InputMapPersistence.AreInputMapsEqual(shapeInputMap.Parent, inputMap))
				shapeInputMap.Parent = inputMap;

			return shapeInputMap;
		}

		/// <summary>
		/// Gets the built-in <c>FarPoint.Win.Spread.InputMap</c> used when a child component has focus.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public InputMap GetInputMapBuildInWhenChildHasFocus()
		{
			// Returns a new map on each call without storing it. The map starts parented to
			// childFocusBaseMap and takes GetChildBaseInputMap() as its parent when the two
			// compare unequal.
			InputMap TbInputMap = CreateChildFocusInputMap();
			InputMap inputMap = GetChildBaseInputMap();
			if (!InputMapPersistence.AreInputMapsEqual(TbInputMap.Parent, inputMap))
				TbInputMap.Parent = inputMap;

			return TbInputMap;
		}

		/// <summary>
		/// Works like GetInputMapBuildIn, but writes the built map into the view property for the
		/// mode pair, so only that one property is replaced. Example: (WhenAncestorOfFocused,
		/// SingleSelect) stores CreateColumnRangeInputMap in CornerKeyMap and parents it to
		/// CreateListNavigationKeyMap(). The same precondition on the two modes holds, because
		/// p_oInputMap is read after the switch.
		/// </summary>
		internal void ApplyInputMap(SetInputMapOption option, InputMapMode inputMapMode, OperationMode operationMode)
		{
			InputMap inputMap1 = null;
			// Here the pair left to the switch is (Normal, WhenAncestorOfFocused), whose parent
			// depends on option. (Normal, WhenFocused) takes CreateDefaultKeyMap(true) from the
			// lookup.
			if (operationMode != OperationMode.Normal || inputMapMode != InputMapMode.WhenAncestorOfFocused)
				inputMap1 = GetInputMapForMode(inputMapMode, operationMode);

			InputMap p_oInputMap = null;
			if (inputMapMode == InputMapMode.WhenFocused) {
				bool p_bUseCustomShortcutKeys = spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts;
				switch (operationMode)
				{
					case OperationMode.Normal:
						// Default uses CreateBaseInputMap with its own parent, which the
						// comparison below checks against the CreateDefaultKeyMap(true) lookup
						// result.
						if (option == SetInputMapOption.Default)
							NormalInputMap = CreateBaseInputMap(p_bUseCustomShortcutKeys, true);
						else
						{
							// For a non-Default option, NormalInputMap becomes an empty map over
							// CreateDefaultKeyMap(true). The check below then keeps that parent or
							// replaces it with the lookup's own CreateDefaultKeyMap(true) result.
							NormalInputMap = new InputMap();
							NormalInputMap.Parent = CreateDefaultKeyMap(true);
						}
						p_oInputMap = NormalInputMap;
						break;
					case OperationMode.ReadOnly:
						ReadOnlyInputMap = CreateCellInputMap(p_bUseCustomShortcutKeys);
						p_oInputMap = ReadOnlyInputMap;
						break;
					case OperationMode.RowMode:
						RowModeInputMap = CreateRowInputMap(p_bUseCustomShortcutKeys);
						p_oInputMap = RowModeInputMap;
						break;
					case OperationMode.SingleSelect:
						FooterKeyMap = CreateColumnInputMap(p_bUseCustomShortcutKeys);
						p_oInputMap = FooterKeyMap;
						break;
					case OperationMode.MultiSelect:
						MultiSelectInputMap = CreatePageInputMap(p_bUseCustomShortcutKeys);
						p_oInputMap = MultiSelectInputMap;
						break;
					case OperationMode.ExtendedSelect:
						ExtendedSelectInputMap = CreateItemInputMap(p_bUseCustomShortcutKeys);
						p_oInputMap = ExtendedSelectInputMap;
						break;
					default:
						break;
				}
			} else if (inputMapMode == InputMapMode.WhenAncestorOfFocused) {
				bool p_bUseCustomShortcutKeys = spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts;
				switch (operationMode)
				{
					case OperationMode.Normal:
						if (option == SetInputMapOption.Default)
						{
							// Default uses the navigation parent with the sheet map. Any other
							// option takes CreateSelectionInputMap, whose commandInputMap parent
							// is compared below against the parentless CreateNormalInputMap.
							inputMap1 = CreateNavigationKeyMap(true);
							NormalAncestorInputMap = CreateSheetInputMap(p_bUseCustomShortcutKeys, true);
						}
						else
						{
							inputMap1 = CreateNormalInputMap();
							NormalAncestorInputMap = CreateSelectionInputMap();
						}
						p_oInputMap = NormalAncestorInputMap;
						break;
					case OperationMode.ReadOnly:
						ReadOnlyAncestorInputMap = CreateCellRangeInputMap(p_bUseCustomShortcutKeys);
						p_oInputMap = ReadOnlyAncestorInputMap;
						break;
					case OperationMode.RowMode:
						RowModeAncestorInputMap = CreateRowRangeInputMap(p_bUseCustomShortcutKeys);
						p_oInputMap = RowModeAncestorInputMap;
						break;
					case OperationMode.SingleSelect:
						CornerKeyMap = CreateColumnRangeInputMap(p_bUseCustomShortcutKeys);
						p_oInputMap = CornerKeyMap;
						break;
					case OperationMode.MultiSelect:
						MultiSelectAncestorInputMap = CreatePageRangeInputMap(p_bUseCustomShortcutKeys);
						p_oInputMap = MultiSelectAncestorInputMap;
						break;
					case OperationMode.ExtendedSelect:
						ExtendedSelectAncestorInputMap = CreateItemRangeInputMap(p_bUseCustomShortcutKeys);
						p_oInputMap = ExtendedSelectAncestorInputMap;
						break;
					default:
						break;
				}
			}

			// Same parent rule as GetInputMapBuildIn: the builder's parent is replaced only when
			// it differs from inputMap1.
			if (!InputMapPersistence.AreInputMapsEqual(p_oInputMap.Parent, inputMap1))
				p_oInputMap.Parent = inputMap1;

			// For ExcelCompatibility with (Normal, WhenFocused), plain F4 and plain Enter are
			// removed from the parent map rather than from NormalInputMap. NormalInputMap's own
			// entries therefore stay as built.
			if (option == SetInputMapOption.ExcelCompatibility && operationMode == OperationMode.Normal && inputMapMode == InputMapMode.WhenFocused)
			{
				p_oInputMap.Parent.Remove(new Keystroke(Keys.F4, Keys.None));
				p_oInputMap.Parent.Remove(new Keystroke(Keys.Enter, Keys.None));
			}
		}
		/// <summary>
		/// Rebuilds ShapeFocusInputMap as a fresh map over defaultInputMap3 via
		/// CreateShapeInputMap(false). It leaves the shared map's own parent as it was.
		/// </summary>
		internal void ApplyShapeFocusMap()
		{
			InputMap shapeInputMap = CreateShapeInputMap();
			ShapeFocusInputMap = CreateShapeInputMap(false);
			if (InputMapPersistence.AreInputMapsEqual(shapeInputMap, ShapeFocusInputMap.Parent))
				ShapeFocusInputMap.Parent = shapeInputMap;
		}
		/// <summary>
		/// Rebuilds ChildFocusInputMap as a fresh map over childFocusBaseMap and compares that
		/// parent with GetChildBaseInputMap().
		/// </summary>
		internal void ApplyChildFocusMap()
		{
			InputMap TbInputMap = GetChildBaseInputMap();
			ChildFocusInputMap = CreateChildFocusInputMap();
			if (InputMapPersistence.AreInputMapsEqual(TbInputMap, ChildFocusInputMap.Parent))
				ChildFocusInputMap.Parent = TbInputMap;
		}

		/// <summary>
		/// Rebuilds all fourteen per-mode map properties at once. Each of the twelve operation-mode
		/// maps comes from the builder that ApplyInputMap uses for its mode pair. Unlike
		/// ApplyInputMap, this sets no lookup parents, so every map keeps the parent its builder
		/// gave it.
		/// </summary>
		internal  void ResetInputMaps(SetInputMapOption option)
		{
			// Computed once and passed to every builder below. It is false when no spreadControl
			// is attached.
			bool useExcelShortcuts = (spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts);

			if (option == SetInputMapOption.Default)
			{
				NormalAncestorInputMap = CreateSheetInputMap(useExcelShortcuts, true);
				NormalInputMap = CreateBaseInputMap(useExcelShortcuts, true);
			}
			else
			{
				// Any non-Default option removes plain Enter and F4 from the
				// CreateDefaultKeyMap(true) parent. ApplyInputMap removes the same keys only for
				// ExcelCompatibility.
				NormalAncestorInputMap = CreateSelectionInputMap();
				NormalInputMap = new InputMap();
				NormalInputMap.Parent = CreateDefaultKeyMap(true);
				NormalInputMap.Parent.Remove(new Keystroke(Keys.Enter, Keys.None));
				NormalInputMap.Parent.Remove(new Keystroke(Keys.F4, Keys.None));
			}

			ReadOnlyInputMap = CreateCellInputMap(useExcelShortcuts);
			ReadOnlyAncestorInputMap = CreateCellRangeInputMap(useExcelShortcuts);
			RowModeInputMap = CreateRowInputMap(useExcelShortcuts);
			RowModeAncestorInputMap = CreateRowRangeInputMap(useExcelShortcuts);
			FooterKeyMap = CreateColumnInputMap(useExcelShortcuts);
			CornerKeyMap = CreateColumnRangeInputMap(useExcelShortcuts);
			MultiSelectInputMap = CreatePageInputMap(useExcelShortcuts);
			MultiSelectAncestorInputMap = CreatePageRangeInputMap(useExcelShortcuts);
			ExtendedSelectInputMap = CreateItemInputMap(useExcelShortcuts);
			ExtendedSelectAncestorInputMap = CreateItemRangeInputMap(useExcelShortcuts);
			// useExcelShortcuts is passed as attachClipboardMap. With Excel shortcuts on, this
			// call also re-parents the shared defaultInputMap3 to clipboardInputMap.
			ShapeFocusInputMap = CreateShapeInputMap(useExcelShortcuts);
			ChildFocusInputMap = CreateChildFocusInputMap();
		}
		/// <summary>
		/// Variant of ResetInputMaps that stores the CloneMap() result of each built map rather
		/// than the built map itself. l2 replaces the constant true that ResetInputMaps passes to
		/// CreateBaseInputMap and CreateSheetInputMap.
		/// </summary>
		internal void ResetInputMapsWithLegacy(SetInputMapOption option)
		{
			bool useExcelShortcuts = (spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts);
			// l2 is true when spreadControl.LegacyBehaviors includes the PropertyDefaults bit.
			// spreadControl is dereferenced here without a null test, so this method requires a
			// hosting control, unlike ResetInputMaps.
			bool l2 = (spreadControl.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0;

			// NormalInputMap is built before the option check because the non-Default branch
			// removes Enter and F4 from its parent.
			NormalInputMap = CreateBaseInputMap(useExcelShortcuts, l2).CloneMap();
			if (option == SetInputMapOption.Default)
			{
				NormalAncestorInputMap = CreateSheetInputMap(useExcelShortcuts, l2).CloneMap();
			}
			else
			{
				NormalAncestorInputMap = CreateSelectionInputMap().CloneMap();
				NormalInputMap.Parent.Remove(new Keystroke(Keys.Enter, Keys.None));
				NormalInputMap.Parent.Remove(new Keystroke(Keys.F4, Keys.None));
			}
		
			ReadOnlyInputMap = CreateCellInputMap(useExcelShortcuts).CloneMap();
			ReadOnlyAncestorInputMap = CreateCellRangeInputMap(useExcelShortcuts).CloneMap();
			RowModeInputMap = CreateRowInputMap(useExcelShortcuts).CloneMap();
			RowModeAncestorInputMap = CreateRowRangeInputMap(useExcelShortcuts).CloneMap();
			FooterKeyMap = CreateColumnInputMap(useExcelShortcuts).CloneMap();
			CornerKeyMap = CreateColumnRangeInputMap(useExcelShortcuts).CloneMap();
			MultiSelectInputMap = CreatePageInputMap(useExcelShortcuts).CloneMap();
			MultiSelectAncestorInputMap = CreatePageRangeInputMap(useExcelShortcuts).CloneMap();
			ExtendedSelectInputMap = CreateItemInputMap(useExcelShortcuts).CloneMap();
			ExtendedSelectAncestorInputMap = CreateItemRangeInputMap(useExcelShortcuts).CloneMap();
			// As in ResetInputMaps, useExcelShortcuts arrives as attachClipboardMap and may
			// re-parent defaultInputMap3 before the clone is taken.
			ShapeFocusInputMap = CreateShapeInputMap(useExcelShortcuts).CloneMap();
			ChildFocusInputMap = CreateChildFocusInputMap().CloneMap();
		}

		/// <summary>
		/// Assigns this view's fourteen map properties to otherSpreadView one by one; a null
		/// argument does nothing. The target receives the values these properties hold at call
		/// time. Later reassignment of a property on this view is not carried over.
		/// </summary>
		public void SetInputMapToOtherSpreadView(SpreadView otherSpreadView)
		{
			if (otherSpreadView != null)
			{
				otherSpreadView.NormalInputMap = NormalInputMap;
				otherSpreadView.NormalAncestorInputMap = NormalAncestorInputMap;
				otherSpreadView.ReadOnlyInputMap = ReadOnlyInputMap;
				otherSpreadView.ReadOnlyAncestorInputMap = ReadOnlyAncestorInputMap;
				otherSpreadView.RowModeInputMap = RowModeInputMap;
				otherSpreadView.RowModeAncestorInputMap = RowModeAncestorInputMap;
				otherSpreadView.FooterKeyMap = FooterKeyMap;
				otherSpreadView.CornerKeyMap = CornerKeyMap;
				otherSpreadView.MultiSelectInputMap = MultiSelectInputMap;
				otherSpreadView.MultiSelectAncestorInputMap = MultiSelectAncestorInputMap;
				otherSpreadView.ExtendedSelectInputMap = ExtendedSelectInputMap;
				otherSpreadView.ExtendedSelectAncestorInputMap = ExtendedSelectAncestorInputMap;
				otherSpreadView.ShapeFocusInputMap = ShapeFocusInputMap;
				otherSpreadView.ChildFocusInputMap = ChildFocusInputMap;
			}
		}

		/// <summary>
		/// Instance method returning a new empty map parented to commandInputMap. It serves as the
		/// non-Default Normal ancestor map.
		/// </summary>
		private InputMap CreateSelectionInputMap()
		{
			InputMap p_oInputMap = new InputMap();
			p_oInputMap.Parent = commandInputMap;
			return p_oInputMap;
		}

		/// <summary>
		/// Parentless map of navigation and editing keys, used as a parent in the non-Default
		/// option paths. Ctrl+arrows move to the next cell with data, and Ctrl+Shift+arrows extend
		/// the selection to it.
		/// </summary>
		private static InputMap CreateNormalInputMap()
		{
			InputMap p_oInputMap = new InputMap();
			p_oInputMap.Put(new Keystroke(Keys.F2, Keys.None), SpreadActions.StartEditing);
			// Plain F4 and plain Enter are the keystrokes that ApplyInputMap and ResetInputMaps
			// remove from the default key map parent in their Excel-style paths.
			p_oInputMap.Put(new Keystroke(Keys.F4, Keys.None), SpreadActions.Redo);
			p_oInputMap.Put(new Keystroke(Keys.Enter, Keys.None), SpreadActions.MoveToNextRow);
			p_oInputMap.Put(new Keystroke(Keys.Enter, Keys.Shift), SpreadActions.MoveToPreviousRow);
			p_oInputMap.Put(new Keystroke(Keys.PageUp, Keys.Control), SpreadActions.MoveToPreviousSheet);
			p_oInputMap.Put(new Keystroke(Keys.PageDown, Keys.Control), SpreadActions.MoveToNextSheet);
			p_oInputMap.Put(new Keystroke(Keys.PageUp, Keys.Alt), SpreadActions.MoveToPreviousPageOfColumns);
			p_oInputMap.Put(new Keystroke(Keys.PageDown, Keys.Alt), SpreadActions.MoveToNextPageOfColumns);
			p_oInputMap.Put(new Keystroke(Keys.Delete, Keys.None), SpreadActions.ClearSelectedCellsData);
			p_oInputMap.Put(new Keystroke(Keys.OemSemicolon, Keys.Control), SpreadActions.DateTimeNow);
			p_oInputMap.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextColumnVisual);
			p_oInputMap.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumnVisual);
			p_oInputMap.Put(new Keystroke(Keys.A, Keys.Control), SpreadActions.SelectSheet);
			p_oInputMap.Put(new Keystroke(Keys.Back, Keys.Alt), SpreadActions.Undo);
			// F3, End and Shift+End get explicit SpreadActions.None entries, so this map holds a
			// binding for them instead of leaving them absent.
			p_oInputMap.Put(new Keystroke(Keys.F3, Keys.None), SpreadActions.None);
			p_oInputMap.Put(new Keystroke(Keys.End, Keys.None), SpreadActions.None);
			p_oInputMap.Put(new Keystroke(Keys.End, Keys.Shift), SpreadActions.None);
			p_oInputMap.Put(new Keystroke(Keys.Up, Keys.Control), SpreadActions.MoveToPreviousRowWithData);
			p_oInputMap.Put(new Keystroke(Keys.Down, Keys.Control), SpreadActions.MoveToNextRowWithData);
			p_oInputMap.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.MoveToPreviousColumnWithData);
			p_oInputMap.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.MoveToNextColumnWithData);
			p_oInputMap.Put(new Keystroke(Keys.Up, Keys.Control | Keys.Shift), SpreadActions.ExtendToPreviousRowWithData);
			p_oInputMap.Put(new Keystroke(Keys.Down, Keys.Control | Keys.Shift), SpreadActions.ExtendToNextRowWithData);
			p_oInputMap.Put(new Keystroke(Keys.Left, Keys.Control | Keys.Shift), SpreadActions.ExtendToPreviousColumnWithData);
			p_oInputMap.Put(new Keystroke(Keys.Right, Keys.Control | Keys.Shift), SpreadActions.ExtendToNextColumnWithData);
			p_oInputMap.Put(new Keystroke(Keys.Enter, Keys.Control | Keys.Shift), SpreadActions.CSEStopEditing);

			// With a Japanese input language, AutoSum moves to Alt+Shift+OemMinus; otherwise it
			// uses Alt+Oemplus. The value is stored as the literal text "AutoSum" rather than a
			// SpreadActions member.
			if ("jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName))
				p_oInputMap.Put(new Keystroke(Keys.OemMinus, Keys.Alt | Keys.Shift), "AutoSum");
			else
				p_oInputMap.Put(new Keystroke(Keys.Oemplus, Keys.Alt), "AutoSum");
			
			return p_oInputMap;

		}

		/// <summary>
		/// Loads the mapping of <c>FarPoint.Win.Spread.InputMap</c> and <c>FarPoint.Win.Spread.InputMap</c> for the specified mode and operation.
		/// </summary>
		/// <param name="fileName">The file that contains the InputMap data.</param>
		/// <param name="operationMode">One of the <c>FarPoint.Win.Spread.OperationMode</c> values.</param>
		public void LoadXmlInputMapFile(string fileName, OperationMode operationMode)
		{
			InputMapPersistence.SaveInputMapToFileWithFilter(fileName, this, true, false, false, InputMapPersistence.InputMapModeFilter.WhenAncestorOfFocused2 | InputMapPersistence.InputMapModeFilter.WhenFocused, operationMode);
		}

		/// <summary>
		/// Loads the mapping of <c>FarPoint.Win.Spread.InputMap</c> and <c>FarPoint.Win.Spread.InputMap</c> for the specified mode and operation.
		/// </summary>
		/// <param name="stream">The stream that contains the InputMap data.</param>
		/// <param name="operationMode">One of the <c>FarPoint.Win.Spread.OperationMode</c> values.</param>
		public void LoadXmlInputMapFile(Stream stream, OperationMode operationMode)
		{
			// Loads through LoadInputMapWithFilter, limited by the filter to the
			// WhenAncestorOfFocused2 and WhenFocused maps of the given operation mode. The three
			// booleans follow one pattern across these loaders. The first is true for the main
			// maps, the second for the child-focus loaders and the third for the shape-focus
			// loaders.
			InputMapPersistence.LoadInputMapWithFilter(stream, this, true, false, false, InputMapPersistence.InputMapModeFilter.WhenAncestorOfFocused2 | InputMapPersistence.InputMapModeFilter.WhenFocused, operationMode);
		}

		/// <summary>
		/// Loads the mapping of <c>FarPoint.Win.Spread.InputMap</c> and <c>FarPoint.Win.Spread.InputMap</c> for the specified mode and operation.
		/// </summary>
		/// <param name="fileName">The file that contains the InputMap data.</param>
		/// <param name="inputMapMode">One of the <c>FarPoint.Win.Spread.InputMapMode</c> values.</param>
		/// <param name="operationMode">One of the <c>FarPoint.Win.Spread.OperationMode</c> values.</param>
		public void LoadXmlInputMapFile(string fileName, InputMapMode inputMapMode, OperationMode operationMode)
		{
			InputMapPersistence.SaveInputMapByMode(fileName, this, true, false, false, inputMapMode, operationMode);
		}

		/// <summary>
		/// Loads the mapping of <c>FarPoint.Win.Spread.InputMap</c> and <c>FarPoint.Win.Spread.InputMap</c> for the specified mode and operation.
		/// </summary>
		/// <param name="stream">The stream that contains the InputMap data.</param>
		/// <param name="inputMapMode">One of the <c>FarPoint.Win.Spread.InputMapMode</c> values.</param>
		/// <param name="operationMode">One of the <c>FarPoint.Win.Spread.OperationMode</c> values.</param>
		public void LoadXmlInputMapFile(Stream stream, InputMapMode inputMapMode, OperationMode operationMode)
		{
			// Same flags as the filtered loader, but targets a single InputMapMode instead of a
			// filter.
			InputMapPersistence.LoadInputMapByMode(stream, this, true, false, false, inputMapMode, operationMode);
		}

		/// <summary>
		/// Loads the mapping of <c>FarPoint.Win.Spread.InputMap</c> for the specified mode and operation.
		/// </summary>
		/// <param name="fileName">The file that contains the InputMap data.</param>
		public void LoadXmlInputMapFileWhenChildHasFocus(string fileName)
		{
			InputMapPersistence.SaveInputMapByMode(fileName, this, false, true, false, InputMapMode.WhenFocused, OperationMode.Normal);
		}

		/// <summary>
		/// Loads the mapping of <c>FarPoint.Win.Spread.InputMap</c> for the specified mode and operation.
		/// </summary>
		/// <param name="stream">The stream that contains the InputMap data.</param>
		public void LoadXmlInputMapFileWhenChildHasFocus(Stream stream)
		{
			// Child-focus loading uses the fixed pair (WhenFocused, Normal) with only the second
			// flag set.
			InputMapPersistence.LoadInputMapByMode(stream, this, false, true, false, InputMapMode.WhenFocused, OperationMode.Normal);
		}

		/// <summary>
		/// Loads the mapping of <c>FarPoint.Win.Spread.InputMap</c> for the specified mode and operation.
		/// </summary>
		/// <param name="fileName">The file that contains the InputMap data.</param>
		public void LoadXmlInputMapFileWhenShapeHasFocus(string fileName)
		{
			InputMapPersistence.SaveInputMapByMode(fileName, this, false, false, true, InputMapMode.WhenFocused, OperationMode.Normal);
		}

		/// <summary>
		/// Loads the mapping of <c>FarPoint.Win.Spread.InputMap</c> for the specified mode and operation.
		/// </summary>
		/// <param name="stream">The stream that contains the InputMap data.</param>
		public void LoadXmlInputMapFileWhenShapeHasFocus(Stream stream)
		{
			// Shape-focus loading uses the fixed pair (WhenFocused, Normal) with only the third
			// flag set.
			InputMapPersistence.LoadInputMapByMode(stream, this, false, false, true, InputMapMode.WhenFocused, OperationMode.Normal);
		}

		/// <summary>
		/// Loads the mapping of <c>FarPoint.Win.Spread.ActionMap</c> and <c>FarPoint.Win.Spread.InputMap</c> based on the specified file.
		/// </summary>
		/// <param name="fileName">The file that contains the ActionMap and InputMap data.</param>
		public void LoadXmlInputMapFile(string fileName)
		{
			// Loads every map from the file in one call; the stream overload below does the same
			// through LoadAllInputMaps.
			InputMapPersistence.LoadAllInputMapsFromFile(fileName, this);
		}

		/// <summary>
		/// Loads the mapping of <c>FarPoint.Win.Spread.ActionMap</c> and <c>FarPoint.Win.Spread.InputMap</c> based on the specified stream.
		/// </summary>
		/// <param name="stream">The stream containing the ActionMap and InputMap data.</param>
		public void LoadXmlInputMapFile(Stream stream)
		{
			InputMapPersistence.LoadAllInputMaps(stream, this);
		}

		/// <summary>
		/// Saves the mapping of <c>FarPoint.Win.Spread.InputMap</c> and <c>FarPoint.Win.Spread.InputMap</c> based on the specified file.
		/// </summary>
		/// <param name="fileName">The file that contains the InputMap data.</param>
		public void SaveXmlInputMapFileWhenShapeHasFocus(string fileName)
		{
			// Writes only the shape-focus map; the stream overload below writes the same map
			// through WriteWhenShapeHasFocusMap.
			InputMapPersistence.SaveWhenShapeHasFocusMapToFile(fileName, this);
		}

		/// <summary>
		/// Saves the mapping of <c>FarPoint.Win.Spread.InputMap</c> and <c>FarPoint.Win.Spread.InputMap</c> based on the specified stream.
		/// </summary>
		/// <param name="stream">The stream that contains the InputMap data.</param>
		public void SaveXmlInputMapFileWhenShapeHasFocus(Stream stream)
		{
			InputMapPersistence.WriteWhenShapeHasFocusMap(stream, this);
		}

		/// <summary>
		/// Saves the mapping of <c>FarPoint.Win.Spread.InputMap</c> used when a child component has focus to the specified file.
		/// </summary>
		/// <param name="fileName">The file that contains the InputMap data.</param>
		public void SaveXmlInputMapFileWhenChildHasFocus(string fileName)
		{
			// Writes only the child-focus map; the stream overload below writes it through
			// WriteWhenChildHasFocusMap.
			InputMapPersistence.SaveWhenChildHasFocusMapToFile(fileName, this);
		}

		/// <summary>
		/// Saves the mapping of <c>FarPoint.Win.Spread.InputMap</c> used when a child component has focus to the specified stream.
		/// </summary>
		/// <param name="stream">The stream that contains the InputMap data.</param>
		public void SaveXmlInputMapFileWhenChildHasFocus(Stream stream)
		{
			InputMapPersistence.WriteWhenChildHasFocusMap(stream, this);
		}

		/// <summary>
		/// Saves the mapping by the specified mode of <c>FarPoint.Win.Spread.InputMap</c> and <c>FarPoint.Win.Spread.InputMap</c> based on the specified file.
		/// </summary>
		/// <param name="fileName">The file that contains the InputMap data.</param>
		/// <param name="inputMapMode">One of the <c>FarPoint.Win.Spread.InputMapMode</c> values.</param>
		/// <param name="operationMode">One of the <c>FarPoint.Win.Spread.OperationMode</c> values.</param>
		public void SaveXmlInputMapFile(string fileName, InputMapMode inputMapMode, OperationMode operationMode)
		{
			// Writes only the map for the given mode pair, not the full set written by
			// SaveAllInputMaps.
			InputMapPersistence.SaveInputMapToFile(fileName, this, inputMapMode, operationMode);
		}

		/// <summary>
		/// Saves the mapping by the specified mode of <c>FarPoint.Win.Spread.InputMap</c> and <c>FarPoint.Win.Spread.InputMap</c> based on the specified stream.
		/// </summary>
		/// <param name="stream">The stream that contains the InputMap data.</param>
		/// <param name="inputMapMode">One of the <c>FarPoint.Win.Spread.InputMapMode</c> values.</param>
		/// <param name="operationMode">One of the <c>FarPoint.Win.Spread.OperationMode</c> values.</param>
		public void SaveXmlInputMapFile(Stream stream, InputMapMode inputMapMode, OperationMode operationMode)
		{
			InputMapPersistence.WriteInputMap(stream, this, inputMapMode, operationMode);
		}

		/// <summary>
		/// Saves the mapping of <c>FarPoint.Win.Spread.ActionMap</c> and <c>FarPoint.Win.Spread.InputMap</c> based on the specified file.
		/// </summary>
		/// <param name="fileName">The file that contains the ActionMap and InputMap data.</param>
		public void SaveXmlInputMapFile(string fileName)
		{
			// Writes every map in one call; the stream overload below does the same through
			// WriteAllInputMaps.
			InputMapPersistence.SaveAllInputMaps(fileName, this);
		}

		/// <summary>
		/// Saves the mapping of <c>FarPoint.Win.Spread.ActionMap</c> and <c>FarPoint.Win.Spread.InputMap</c> based on the specified stream.
		/// </summary>
		/// <param name="stream">The stream that contains the ActionMap and InputMap data.</param>
		public void SaveXmlInputMapFile(Stream stream)
		{
			InputMapPersistence.WriteAllInputMaps(stream, this);
		}

		/// <summary>
		/// Resolves the map for the view's current OperationMode, so the same inputMapMode can
		/// return a different map after OperationMode changes.
		/// </summary>
		public virtual InputMap GetInputMap(InputMapMode inputMapMode)
		{
			return GetInputMap(inputMapMode, this.OperationMode);
		}

		/// <summary>
		/// Passes the current OperationMode, so the slot that receives value is chosen by that
		/// property at call time.
		/// </summary>
		public virtual void SetInputMap(InputMapMode inputMapMode, InputMap value)
		{
			SetInputMap(inputMapMode, this.OperationMode, value);
		}
	}
}
