/*
 * Builds the keyboard bindings for a spreadsheet view: input maps that pair keystrokes with action
 * names, and an action map that pairs those names with action objects. Static factories build the
 * maps and link them through their Parent property, in some cases to shared static maps. Instance
 * methods pick a factory for each input-map mode and operation mode, store the result in one of
 * the view's fourteen per-mode fields, and may swap in a base map as its parent. Reset methods
 * rebuild all fields at once, and the load and save methods pass the view to an XML helper.
 * Several factories read the current input language, so results can change when it changes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization; //for ISerializable
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        #region build-in actions and input maps

        /// <summary>
        /// Builds a new map with no parent on each call. Each Put pairs one keystroke, meaning a
        /// key plus its modifier set, with one action name.
        /// </summary>
        private static InputMap CreateDefaultInputMap()
        {
            InputMap inputMap = new InputMap();
            // The ISO 639-2 code "jpn" means a Japanese input language. There, DisplayFormulas
            // takes Ctrl+Shift with the tilde key; elsewhere it takes Ctrl alone. The language is
            // read when the map is built, so maps built before and after a language switch can
            // differ.
            if ("jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName))
            {
                inputMap.Put(new Keystroke(Keys.Oemtilde, Keys.Control | Keys.Shift), SpreadActions.DisplayFormulas);
            }
            else
            {
                inputMap.Put(new Keystroke(Keys.Oemtilde, Keys.Control), SpreadActions.DisplayFormulas);
            }
            inputMap.Put(new Keystroke(Keys.D1, Keys.Control), SpreadActions.ShowFormatCellsDialog);
            inputMap.Put(new Keystroke(Keys.F5, Keys.Control | Keys.Shift), SpreadActions.ShowCard);
            inputMap.Put(new Keystroke(Keys.Return, Keys.Control), SpreadActions.EditMultipleCells);
            // Ctrl+Shift+Plus inserts from the clipboard and Ctrl+Minus deletes cells.
            // RegisterBuiltInActions gives both their own action classes rather than
            // BuiltInAction.
            inputMap.Put(new Keystroke(Keys.Oemplus, Keys.Control | Keys.Shift), SpreadActions.ClipboardInsert);
            inputMap.Put(new Keystroke(Keys.OemMinus, Keys.Control), SpreadActions.DeleteCells);
            inputMap.Put(new Keystroke(Keys.Prior, Keys.Control), SpreadActions.MoveToPreviousSheet);
            inputMap.Put(new Keystroke(Keys.Next, Keys.Control), SpreadActions.MoveToNextSheet);
            // F3 is used three times in this map: Shift toggles insert-function, no modifier
            // (below) pastes a name, and Control opens the name manager. The modifiers make them
            // separate keystrokes.
            inputMap.Put(new Keystroke(Keys.F3, Keys.Shift), SpreadActions.ToggleInsertFunction);
            inputMap.Put(new Keystroke(Keys.Up, Keys.Alt), SpreadActions.DataValidationShowList);

            inputMap.Put(new Keystroke(Keys.F3, Keys.None), SpreadActions.PasteName);
            inputMap.Put(new Keystroke(Keys.F2, Keys.Shift), SpreadActions.CreateComment);
            // Ctrl+V with Shift pastes values only. Both T bindings differ only by Shift: Ctrl+T
            // creates a table and Ctrl+Shift+T toggles its total row.
            inputMap.Put(new Keystroke(Keys.V, Keys.Control | Keys.Shift), SpreadActions.ClipboardPasteValues);
            inputMap.Put(new Keystroke(Keys.T, Keys.Control), SpreadActions.CreateTable);
            inputMap.Put(new Keystroke(Keys.F3, Keys.Control), SpreadActions.ShowNameManager);
            inputMap.Put(new Keystroke(Keys.T, Keys.Control | Keys.Shift), SpreadActions.ToggleTableTotalRow);
            // Plain F9 recalculates the whole workbook, while Shift+F9 recalculates only the
            // current sheet.
            inputMap.Put(new Keystroke(Keys.F9, Keys.None), SpreadActions.CalculateEntireWorkbook);
            inputMap.Put(new Keystroke(Keys.F9, Keys.Shift), SpreadActions.CalculateSheet);
            // Alt+Shift with Right groups and with Left ungroups. Both names go to
            // OutlineGroupAction with opposite GroupActions values.
            inputMap.Put(new Keystroke(Keys.Right, Keys.Shift | Keys.Alt), SpreadActions.Group);
            inputMap.Put(new Keystroke(Keys.Left, Keys.Shift | Keys.Alt), SpreadActions.Ungroup);
            // These four keystrokes lead to one BuiltInAction kind, FormatCell, whose second
            // argument (font attribute or number format) sets the change. Ctrl+Shift+5 applies the
            // percent format.
            inputMap.Put(new Keystroke(Keys.B, Keys.Control), SpreadActions.FormatsTextAsBold);
            inputMap.Put(new Keystroke(Keys.I, Keys.Control), SpreadActions.FormatsTextAsItalic);
            inputMap.Put(new Keystroke(Keys.U, Keys.Control), SpreadActions.FormatsTextAsUnderline);
            inputMap.Put(new Keystroke(Keys.D5, Keys.Control | Keys.Shift), SpreadActions.FormatsTextAsPercent);

            // Plain F2 goes to _a here, while CreateEditingInputMap binds the same keystroke to
            // StartEditing.
            inputMap.Put(new Keystroke(Keys.F2, Keys.None), SpreadActions._a);
            
            return inputMap;
        }

        /// <summary>
        /// Returns an empty map whose Parent is the static baseInputMap itself, not a copy. When
        /// attachSharedParent is true, it also sets that shared map's Parent to
        /// SharedParentInputMap. This changes every map chained to baseInputMap, not just the one
        /// returned.
        /// </summary>
        private static InputMap CreateShapeFocusInputMap(bool attachSharedParent)
        {
            InputMap inputMap = new InputMap();
            InputMap parent = baseInputMap;
            if (attachSharedParent)
            {
                InputMap temp = CreateHyperlinkInputMap();
                // This assignment mutates shared static state. ResetInputMaps and
                // ResetInputMapsWithDefaults pass useKEHomeEnd here, so a view whose control sets
                // that flag changes the chain for all views.
                parent.Parent = SharedParentInputMap;
            }
            inputMap.Parent = parent;
            return inputMap;
        }

        /// <summary>
        /// Holds just two bindings: the same language-dependent DisplayFormulas keystroke used by
        /// CreateDefaultInputMap, plus Ctrl+K for the hyperlink dialog.
        /// </summary>
        private static InputMap CreateHyperlinkInputMap()
        {
            InputMap inputMap = new InputMap();
            if ("jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName))
            {
                inputMap.Put(new Keystroke(Keys.Oemtilde, Keys.Control | Keys.Shift), SpreadActions.DisplayFormulas);
            }
            else
            {
                inputMap.Put(new Keystroke(Keys.Oemtilde, Keys.Control), SpreadActions.DisplayFormulas);
            }
            inputMap.Put(new Keystroke(Keys.K, Keys.Control), SpreadActions.ShowHyperlinkDialog);
            return inputMap;
        }

        /// <summary>
        /// Returns a new empty map over the static childFocusBaseMap. Entries put into the result
        /// stay in the new map and leave the shared base untouched.
        /// </summary>
        private static InputMap CreateChildFocusInputMap()
        {
            InputMap inputMap = new InputMap();
            inputMap.Parent = childFocusBaseMap;
            return inputMap;
        }

        /// <summary>
        /// Ctrl+A here selects the whole table or worksheet. In contrast, CreateEditingInputMap
        /// binds Ctrl+A to SelectSheet.
        /// </summary>
        private static InputMap CreateSelectAllInputMap()
        {
            InputMap inputMap = new InputMap();
            inputMap.Put(new Keystroke(Keys.A, Keys.Control), SpreadActions.SelectEntireTableOrWorksheet);
            return inputMap;
        }
        /// <summary>
        /// Returns a new, empty ActionMap that is always chained to a parent. With useSharedMap
        /// true (the default), the parent is the static SpreadView.actionMap, so two such calls
        /// give two distinct maps over one shared parent. Otherwise, a private parent is built for
        /// this call.
        /// </summary>
        internal static ActionMap CreateBuiltInActionMap(bool useExcelShortcuts, bool useSharedMap = true)
        {
            ActionMap actionMap = new ActionMap();
            ActionMap parent;

            if (useSharedMap)
            {
                parent = SpreadView.actionMap;
            }
            else
            {
                // This branch runs only when useSharedMap is false, so CreateActionMap always
                // receives false here.
                parent = CreateActionMap(useSharedMap);                   
            }

            actionMap.Parent = parent;
            return actionMap;
        }

        /// <summary>
        /// Fills the given map with action-name-to-object pairs. Most names wrap a BuiltInAction
        /// enum value with a null argument, and some use dedicated action classes. Every call
        /// creates new action objects, so maps filled by separate calls do not share instances.
        /// </summary>
        private static void RegisterBuiltInActions(ActionMap builtInActionMap)
        {
            // The merge actions, the threaded-comment actions and ShowActivateSheetDialog are
            // registered here, but none of the input maps built in this file binds a keystroke to
            // them.
            builtInActionMap.Put(SpreadActions.MergeCells, new BuiltInAction(BuiltInAction.Actions.MergeCells, null));
            builtInActionMap.Put(SpreadActions.MergeCellsAcross, new BuiltInAction(BuiltInAction.Actions.MergeCellsAcross, null));
            builtInActionMap.Put(SpreadActions.MergeCellsCenter, new BuiltInAction(BuiltInAction.Actions.MergeCellsCenter, null));
            builtInActionMap.Put(SpreadActions.UnmergeCells, new BuiltInAction(BuiltInAction.Actions.UnmergeCells, null));
            builtInActionMap.Put(SpreadActions.DisplayFormulas, new BuiltInAction(BuiltInAction.Actions.DisplayFormulas, null));
            builtInActionMap.Put(SpreadActions.ShowFormatCellsDialog, new BuiltInAction(BuiltInAction.Actions.ShowFormatCellsDialog, null));
            builtInActionMap.Put(SpreadActions.ShowCard, new BuiltInAction(BuiltInAction.Actions.ShowCard, null));
            builtInActionMap.Put(SpreadActions.ShowHyperlinkDialog, new BuiltInAction(BuiltInAction.Actions.ShowHyperlinkDialog, null));
            // This action is reached by Ctrl+Return in CreateDefaultInputMap.
            builtInActionMap.Put(SpreadActions.EditMultipleCells, new EditMultipleCellsAction(ResultKind.Partial));
            builtInActionMap.Put(SpreadActions.ClipboardInsert, new ClipboardInsertAction());
            builtInActionMap.Put(SpreadActions.DeleteCells, new DeleteCellsUndoAction());
            builtInActionMap.Put(SpreadActions.SelectEntireTableOrWorksheet, new BuiltInAction(BuiltInAction.Actions.SelectEntireTableOrWorksheet, null));
            builtInActionMap.Put(SpreadActions.MoveToPreviousSheet, new MoveToPreviousSheetAction());
            builtInActionMap.Put(SpreadActions.MoveToNextSheet, new MoveToNextSheetAction());
            builtInActionMap.Put(SpreadActions.StartAddingCommentThreaded, new BuiltInAction(BuiltInAction.Actions.StartAddingCommentThreaded, null));
            // Unlike its neighbours, DeleteCommentThreaded gets its action object from the static
            // UndoRedo.UndoAction.DeleteThreadedComment call instead of a constructor.
            builtInActionMap.Put(SpreadActions.DeleteCommentThreaded, UndoRedo.UndoAction.DeleteThreadedComment());
            builtInActionMap.Put(SpreadActions.StartReplyingToCommentThreaded, new BuiltInAction(BuiltInAction.Actions.StartReplyingToCommentThreaded, null));
            builtInActionMap.Put(SpreadActions.CancelCommentThreaded, new BuiltInAction(BuiltInAction.Actions.CancelCommentThreaded, null));
            builtInActionMap.Put(SpreadActions.ToggleInsertFunction, new BuiltInAction(BuiltInAction.Actions.ToggleInsertFunction, null));
            // Reached by Alt+Up in CreateDefaultInputMap.
            builtInActionMap.Put(SpreadActions.DataValidationShowList, new ComboShowListAction(true));
            builtInActionMap.Put(SpreadActions.PasteName, new BuiltInAction(BuiltInAction.Actions.PasteName, null));
            builtInActionMap.Put(SpreadActions.CreateComment, new CreateCommentAction());
            builtInActionMap.Put(SpreadActions.ToggleTableTotalRow, new BuiltInAction(BuiltInAction.Actions.ToggleTableTotalRow, null));
            builtInActionMap.Put(SpreadActions.CalculateEntireWorkbook, new BuiltInAction(BuiltInAction.Actions.CalculateEntireWorkbook, null));
            builtInActionMap.Put(SpreadActions.CalculateSheet, new BuiltInAction(BuiltInAction.Actions.CalculateSheet, null));

            // The only difference between these four registrations is the second constructor
            // argument: a FontAttributes value for bold, italic and underline, or
            // PredefinedNumberFormats.Percent.
            builtInActionMap.Put(SpreadActions.FormatsTextAsBold, new BuiltInAction(BuiltInAction.Actions.FormatCell, FontAttributes.Bold));
            builtInActionMap.Put(SpreadActions.FormatsTextAsItalic, new BuiltInAction(BuiltInAction.Actions.FormatCell, FontAttributes.Italic));
            builtInActionMap.Put(SpreadActions.FormatsTextAsUnderline, new BuiltInAction(BuiltInAction.Actions.FormatCell, FontAttributes.Underline));
            builtInActionMap.Put(SpreadActions.FormatsTextAsPercent, new BuiltInAction(BuiltInAction.Actions.FormatCell, PredefinedNumberFormats.Percent));

            builtInActionMap.Put(SpreadActions.CreateTable, new BuiltInAction(BuiltInAction.Actions.CreateTable, null));
            builtInActionMap.Put(SpreadActions.ShowNameManager, new BuiltInAction(BuiltInAction.Actions.ShowNameManager, null));
            // Both outline entries use OutlineGroupAction. The GroupActions value from the
            // commands namespace sets whether rows or columns are grouped or ungrouped.
            builtInActionMap.Put(SpreadActions.Group, new OutlineGroupAction(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.GroupActions.Group));
            builtInActionMap.Put(SpreadActions.Ungroup, new OutlineGroupAction(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.GroupActions.Ungroup));

            builtInActionMap.Put(SpreadActions.ShowActivateSheetDialog, new BuiltInAction(BuiltInAction.Actions.ShowActivateSheetDialog, null));
        }

        /// <summary>
        /// Picks the base-map factory for a mode pair. Two input-map modes times six operation
        /// modes give twelve cases, and each call builds a new map. Callers attach the result as
        /// the Parent of the mode's own map.
        /// </summary>
        internal static InputMap GetBaseInputMap(InputMapMode inputMapMode, OperationMode operationMode)
        {
            switch (inputMapMode)
            {
                case InputMapMode.WhenFocused:
                    switch (operationMode)
                    {
                        case OperationMode.Normal:                         return CreateEditingInputMap(true);
                        case OperationMode.ReadOnly:                       return CreateClipboardInputMap();
                        case OperationMode.RowMode:                        return CreateComboInputMap();
                        case OperationMode.SingleSelect:                   return CreateUndoCopyInputMap();
                        case OperationMode.MultiSelect:                    return CreateListCopyInputMap();
                        case OperationMode.ExtendedSelect:                 return CreateListUndoInputMap();
                    }
                    // The break leaves the outer switch when the operation mode is none of the six
                    // listed, so control reaches the null return.
                    break;
                case InputMapMode.WhenAncestorOfFocused:
                    switch (operationMode)
                    {
                        case OperationMode.Normal:                         return CreateNavigationInputMap(true);
                        case OperationMode.ReadOnly:                       return CreateScrollInputMap();
                        case OperationMode.RowMode:                        return CreateCellInputMap();
                        case OperationMode.SingleSelect:                   return CreateListSelectionInputMap();
                        case OperationMode.MultiSelect:                    return CreateListNavigationInputMap();
                        case OperationMode.ExtendedSelect:                 return CreateListExtendInputMap();
                    }
                    break;
            }

            // Null is returned for any inputMapMode other than the two handled or any unlisted
            // operation mode. A caller that assigns this as Parent leaves the map with no base.
            return null;
        }

        /// <summary>
        /// Internal wrapper that exposes the private child-input factory. Each call returns a new
        /// map.
        /// </summary>
        internal static InputMap GetChildFocusParentMap()
        {
            return CreateChildInputMap();
        }

        /// <summary>
        /// Internal wrapper that exposes the private shape-input factory. Each call returns a new
        /// map.
        /// </summary>
        internal static InputMap GetShapeFocusParentMap()
        {
            return CreateShapeInputMap();
        }

        /// <summary>
        /// Builds a new map for one mode pair with its parent attached, without storing it on the
        /// view. The pairs use the same factories as SetInputMapsForMode, but the
        /// WhenAncestorOfFocused+Normal case here ignores option. That differs from
        /// SetInputMapsForMode, which branches on it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public InputMap GetInputMapBuildIn(SetInputMapOption option, InputMapMode inputMapMode, OperationMode operationMode)
        {
            InputMap retInputMap = null;
            InputMap parentInputMap = null;
            // The base lookup is skipped only for WhenFocused+Normal, because that case picks its
            // parent from option below.
            if (inputMapMode != InputMapMode.WhenFocused || operationMode != OperationMode.Normal)
            {
                parentInputMap = GetBaseInputMap(inputMapMode, operationMode);
            }

            if (inputMapMode == InputMapMode.WhenFocused)
            {
                // useKEHomeEnd is false when no control is attached, so a detached view always
                // gets the maps built with false.
                bool useKEHomeEnd = (this.spreadControl != null && this.spreadControl.UsesExcelKeyboardShortcuts);
                switch (operationMode)
                {
                    case OperationMode.Normal:
                        // Under this option the parent is the editing map built with true and the
                        // map is the shape chain. Under the other option, the parent is the
                        // parameterless editing map and the map is an empty map over the static
                        // sheetInputMap.
                        if (option == SetInputMapOption.FarPointCompatibility)
                        {
                            parentInputMap = CreateEditingInputMap(true);
                            retInputMap = CreateShapeInputMapChain(useKEHomeEnd, true);
                        }
                        else
                        {
                            parentInputMap = CreateEditingInputMap();
                            retInputMap = CreateSheetInputMap();
                        }
                        break;
                    case OperationMode.ReadOnly:
                        retInputMap = CreateNavigationInputMap2(useKEHomeEnd);
                        break;
                    case OperationMode.RowMode:
                        retInputMap = CreateRowInputMap(useKEHomeEnd);
                        break;
                    case OperationMode.SingleSelect:
                        retInputMap = CreateCellInputMap(useKEHomeEnd);
                        break;
                    case OperationMode.MultiSelect:
                        retInputMap = CreateSheetInputMap(useKEHomeEnd);
                        break;
                    case OperationMode.ExtendedSelect:
                        retInputMap = CreateScrollInputMap(useKEHomeEnd);
                        break;
                }
            }
            else if (inputMapMode == InputMapMode.WhenAncestorOfFocused)
            {
                bool useKEHomeEnd = (this.spreadControl != null && this.spreadControl.UsesExcelKeyboardShortcuts);
                switch (operationMode)
                {
                    case OperationMode.Normal:                        
                        retInputMap = CreateChildInputMapChain(useKEHomeEnd, true);
                        break;
                    case OperationMode.ReadOnly:
                        retInputMap = CreateSelectionInputMap(useKEHomeEnd);
                        break;
                    case OperationMode.RowMode:
                        retInputMap = CreateColumnInputMap(useKEHomeEnd);
                        break;
                    case OperationMode.SingleSelect:
                        retInputMap = CreateItemInputMap(useKEHomeEnd);
                        break;
                    case OperationMode.MultiSelect:
                        retInputMap = CreateExtendInputMap(useKEHomeEnd);
                        break;
                    case OperationMode.ExtendedSelect:
                        retInputMap = CreateEditInputMap(useKEHomeEnd);
                        break;
                }
            }

            // Precondition: inputMapMode must be one of the two values handled above; otherwise
            // retInputMap is still null and this line throws NullReferenceException. The parent is
            // replaced only when InputMapsEqual reports a difference. A chain that already carries
            // an equal parent keeps its own object.
            if (!InputMapXml.InputMapsEqual(retInputMap.Parent, parentInputMap))
            {
                retInputMap.Parent = parentInputMap;
            }

            return retInputMap;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public InputMap GetInputMapBuildInWhenShapeHasFocus()
        {
            InputMap retInputMap = CreateShapeFocusInputMap(false); 
            InputMap parentInputMap = CreateShapeInputMap(); 

            if (!InputMapXml.InputMapsEqual(retInputMap.Parent, parentInputMap))
            {
                retInputMap.Parent = parentInputMap;
            }

            return retInputMap;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public InputMap GetInputMapBuildInWhenChildHasFocus()
        {
            InputMap retInputMap = CreateChildFocusInputMap();
            InputMap parentInputMap = CreateChildInputMap(); 

            if (!InputMapXml.InputMapsEqual(retInputMap.Parent, parentInputMap))
            {
                retInputMap.Parent = parentInputMap;
            }

            return retInputMap;
        }

        /// <summary>
        /// Installs the default map for one mode pair into the matching view field, then attaches a
        /// base parent. Here the base lookup is skipped for WhenAncestorOfFocused+Normal, whose
        /// branch below sets _inputMap itself. So WhenFocused+Normal takes the editing map built
        /// with true as its base.
        /// </summary>
        internal void SetInputMapsForMode(SpreadView.SetInputMapOption option, InputMapMode inputMapMode, OperationMode operationMode)
        {
            InputMap _inputMap = null;

            if (operationMode != OperationMode.Normal || inputMapMode != InputMapMode.WhenAncestorOfFocused)
            {
                _inputMap = GetBaseInputMap(inputMapMode, operationMode);
            }

            InputMap retInputMap = null;

            if (inputMapMode == InputMapMode.WhenFocused)
            {
                bool useKEHomeEnd = this.spreadControl != null && this.spreadControl.UsesExcelKeyboardShortcuts;

                switch (operationMode)
                {
                    case OperationMode.Normal:
                        if (option == SpreadView.SetInputMapOption.FarPointCompatibility)
                        {
                            this.normalInputMap = CreateShapeInputMapChain(useKEHomeEnd, true);
                        }
                        else
                        {
                            this.normalInputMap = new InputMap();
                            this.normalInputMap.Parent = CreateEditingInputMap(true);
                        }
                        retInputMap = this.normalInputMap;
                        break;

                    case OperationMode.ReadOnly:
                        this.readOnlyInputMap = CreateNavigationInputMap2(useKEHomeEnd);
                        retInputMap = this.readOnlyInputMap;
                        break;

                    case OperationMode.RowMode:
                        this.rowModeInputMap = CreateRowInputMap(useKEHomeEnd);
                        retInputMap = this.rowModeInputMap;
                        break;

                    case OperationMode.SingleSelect:
                        this.singleSelectInputMap = CreateCellInputMap(useKEHomeEnd);
                        retInputMap = this.singleSelectInputMap;
                        break;

                    case OperationMode.MultiSelect:
                        this.multiSelectInputMap = CreateSheetInputMap(useKEHomeEnd);
                        retInputMap = this.multiSelectInputMap;
                        break;

                    case OperationMode.ExtendedSelect:
                        this.extendedSelectInputMap = CreateScrollInputMap(useKEHomeEnd);
                        retInputMap = this.extendedSelectInputMap;
                        break;
                }
            }
            else if (inputMapMode == InputMapMode.WhenAncestorOfFocused)
            {
                bool useKEHomeEnd = this.spreadControl != null && this.spreadControl.UsesExcelKeyboardShortcuts;

                switch (operationMode)
                {
                    case OperationMode.Normal:
                        // Both option branches overwrite _inputMap, so for this pair the earlier
                        // base lookup result would not be used anyway.
                        if (option == SpreadView.SetInputMapOption.FarPointCompatibility)
                        {
                            _inputMap = CreateNavigationInputMap(true);
                            this.AncestorOfFocusedNormalMap = CreateChildInputMapChain(useKEHomeEnd, true);
                            retInputMap = this.AncestorOfFocusedNormalMap;
                        }
                        else
                        {
                            _inputMap = CreateEditingInputMap();
                            this.AncestorOfFocusedNormalMap = CreateSheetInputMap();
                            retInputMap = this.AncestorOfFocusedNormalMap;
                        }
                        break;

                    case OperationMode.ReadOnly:
                        this.AncestorOfFocusedReadOnlyMap = CreateSelectionInputMap(useKEHomeEnd);
                        retInputMap = this.AncestorOfFocusedReadOnlyMap;
                        break;

                    case OperationMode.RowMode:
                        this.AncestorOfFocusedRowModeMap = CreateColumnInputMap(useKEHomeEnd);
                        retInputMap = this.AncestorOfFocusedRowModeMap;
                        break;

                    case OperationMode.SingleSelect:
                        this.AncestorOfFocusedSingleSelectMap = CreateItemInputMap(useKEHomeEnd);
                        retInputMap = this.AncestorOfFocusedSingleSelectMap;
                        break;

                    case OperationMode.MultiSelect:
                        // For this mode the MultiSelect and ExtendedSelect maps go to the fields
                        // named focusedMultiSelectInputMap and ancestorExtendedFocusMap. The reset
                        // methods and SetInputMapToOtherSpreadView use the same pairing.
                        this.focusedMultiSelectInputMap = CreateExtendInputMap(useKEHomeEnd);
                        retInputMap = this.focusedMultiSelectInputMap;
                        break;

                    case OperationMode.ExtendedSelect:
                        this.ancestorExtendedFocusMap = CreateEditInputMap(useKEHomeEnd);
                        retInputMap = this.ancestorExtendedFocusMap;
                        break;
                }
            }

            // Precondition as in GetInputMapBuildIn: an inputMapMode outside the two handled
            // values leaves retInputMap null and throws here.
            if (!InputMapXml.InputMapsEqual(retInputMap.Parent, _inputMap))
            {
                retInputMap.Parent = _inputMap;
            }

            // For the option tested here, in WhenFocused+Normal only, plain F4 (Redo) and plain
            // Return (MoveToNextRow) are removed from the parent. This runs after the Parent swap
            // above, so it acts on the map that is actually attached.
            if (option == SpreadView.SetInputMapOption.ExcelCompatibility && operationMode == OperationMode.Normal && inputMapMode == InputMapMode.WhenFocused)
            {
                retInputMap.Parent.Remove(new Keystroke(Keys.F4, Keys.None));
                retInputMap.Parent.Remove(new Keystroke(Keys.Return, Keys.None));
            }
        }

        /// <summary>
        /// Rebuilds shapeFocusInputMap over baseInputMap without attaching the shared parent. The
        /// parent is swapped here only when the two maps compare equal, so content stays the same
        /// and only the object becomes the new CreateShapeInputMap result.
        /// </summary>
        internal void ResetShapeFocusInputMap()
        {
            InputMap _inputMap = CreateShapeInputMap();
            this.shapeFocusInputMap = CreateShapeFocusInputMap(false);

            if (InputMapXml.InputMapsEqual(_inputMap, this.shapeFocusInputMap.Parent))
            {
                this.shapeFocusInputMap.Parent = _inputMap;
            }
        }

        /// <summary>
        /// Same as ResetShapeFocusInputMap for child focus: the new CreateChildInputMap result
        /// becomes Parent only when it compares equal to the current one.
        /// </summary>
        internal void ResetChildFocusInputMap()
        {
            InputMap _inputMap = CreateChildInputMap();
            this.childFocusInputMap = CreateChildFocusInputMap();

            if (InputMapXml.InputMapsEqual(_inputMap, this.childFocusInputMap.Parent))
            {
                this.childFocusInputMap.Parent = _inputMap;
            }
        }

        /// <summary>
        /// Replaces all fourteen per-mode fields with new factory results. Unlike
        /// SetInputMapsForMode, it attaches no GetBaseInputMap parents. Each map keeps whatever
        /// parent its factory gave it, except the normal map under the second option.
        /// </summary>
        internal void ResetInputMaps(SpreadView.SetInputMapOption option)
        {
            bool useKEHomeEnd = this.spreadControl != null && this.spreadControl.UsesExcelKeyboardShortcuts;

            // The factory chains receive a constant true here; ResetInputMapsWithDefaults passes
            // its legacyDefaults flag in the same places.
            if (option == SpreadView.SetInputMapOption.FarPointCompatibility)
            {
                this.AncestorOfFocusedNormalMap = CreateChildInputMapChain(useKEHomeEnd, true);
                this.normalInputMap = CreateShapeInputMapChain(useKEHomeEnd, true);
            }
            else
            {
                this.AncestorOfFocusedNormalMap = CreateSheetInputMap();
                this.normalInputMap = new InputMap();
                this.normalInputMap.Parent = CreateEditingInputMap(true);
                // Removing plain Return and F4 matches the removal at the end of
                // SetInputMapsForMode. This keeps a reset view in line with a view whose mode was
                // set individually.
                this.normalInputMap.Parent.Remove(new Keystroke(Keys.Return, Keys.None));
                this.normalInputMap.Parent.Remove(new Keystroke(Keys.F4, Keys.None));
            }

            this.readOnlyInputMap = CreateNavigationInputMap2(useKEHomeEnd);
            this.AncestorOfFocusedReadOnlyMap = CreateSelectionInputMap(useKEHomeEnd);
            this.rowModeInputMap = CreateRowInputMap(useKEHomeEnd);
            this.AncestorOfFocusedRowModeMap = CreateColumnInputMap(useKEHomeEnd);
            this.singleSelectInputMap = CreateCellInputMap(useKEHomeEnd);
            this.AncestorOfFocusedSingleSelectMap = CreateItemInputMap(useKEHomeEnd);
            this.multiSelectInputMap = CreateSheetInputMap(useKEHomeEnd);
            this.focusedMultiSelectInputMap = CreateExtendInputMap(useKEHomeEnd);
            this.extendedSelectInputMap = CreateScrollInputMap(useKEHomeEnd);
            this.ancestorExtendedFocusMap = CreateEditInputMap(useKEHomeEnd);
            // useKEHomeEnd is passed as attachSharedParent. When it is true, this call also
            // rewires the Parent of the static baseInputMap shared by all views.
            this.shapeFocusInputMap = CreateShapeFocusInputMap(useKEHomeEnd);
            this.childFocusInputMap = CreateChildFocusInputMap();
        }

        /// <summary>
        /// Like ResetInputMaps, but each built map is deep-copied. Later edits to this view's maps
        /// then do not reach the defaults built here. spreadControl is read for LegacyBehaviors
        /// with the same null check used one line above.
        /// </summary>
        internal void ResetInputMapsWithDefaults(SpreadView.SetInputMapOption option)
        {
            bool useKEHomeEnd = this.spreadControl != null && this.spreadControl.UsesExcelKeyboardShortcuts;
            // legacyDefaults is true only if a control is attached and its LegacyBehaviors flags
            // include the PropertyDefaults bit. Example: with no control, both chain factories get
            // false, while ResetInputMaps would pass true.
            bool legacyDefaults = this.spreadControl != null && ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != LegacyBehaviors.None);
            // The normal map comes from the shape chain for both options. In ResetInputMaps, by
            // contrast, the second option gets an empty map over an editing map.
            this.normalInputMap = CreateShapeInputMapChain(useKEHomeEnd, legacyDefaults).DeepCopy();

            if (option == SpreadView.SetInputMapOption.FarPointCompatibility)
            {
                this.AncestorOfFocusedNormalMap = CreateChildInputMapChain(useKEHomeEnd, legacyDefaults).DeepCopy();
            }
            else
            {
                this.AncestorOfFocusedNormalMap = CreateSheetInputMap().DeepCopy();
                // Under the second option, plain Return and F4 are removed from the parent of the
                // copied shape chain, not from an editing map as in ResetInputMaps.
                this.normalInputMap.Parent.Remove(new Keystroke(Keys.Return, Keys.None));
                this.normalInputMap.Parent.Remove(new Keystroke(Keys.F4, Keys.None));
            }

            this.readOnlyInputMap = CreateNavigationInputMap2(useKEHomeEnd).DeepCopy();
            this.AncestorOfFocusedReadOnlyMap = CreateSelectionInputMap(useKEHomeEnd).DeepCopy();
            this.rowModeInputMap = CreateRowInputMap(useKEHomeEnd).DeepCopy();
            this.AncestorOfFocusedRowModeMap = CreateColumnInputMap(useKEHomeEnd).DeepCopy();
            this.singleSelectInputMap = CreateCellInputMap(useKEHomeEnd).DeepCopy();
            this.AncestorOfFocusedSingleSelectMap = CreateItemInputMap(useKEHomeEnd).DeepCopy();
            this.multiSelectInputMap = CreateSheetInputMap(useKEHomeEnd).DeepCopy();
            this.focusedMultiSelectInputMap = CreateExtendInputMap(useKEHomeEnd).DeepCopy();
            this.extendedSelectInputMap = CreateScrollInputMap(useKEHomeEnd).DeepCopy();
            this.ancestorExtendedFocusMap = CreateEditInputMap(useKEHomeEnd).DeepCopy();
            // The copy is taken after CreateShapeFocusInputMap has run. When useKEHomeEnd is true,
            // the change it made to the shared baseInputMap's Parent therefore stays in place.
            this.shapeFocusInputMap = CreateShapeFocusInputMap(useKEHomeEnd).DeepCopy();
            this.childFocusInputMap = CreateChildFocusInputMap().DeepCopy();
        }

        /// <summary>
        /// Copies references, not contents: after the call both views hold the same fourteen map
        /// objects, so a Put on one view's map is seen by the other. A null target does nothing.
        /// </summary>
        public void SetInputMapToOtherSpreadView(SpreadView otherSpreadView)
        {
            if (otherSpreadView != null)
            {
                otherSpreadView.normalInputMap = this.normalInputMap;
                otherSpreadView.AncestorOfFocusedNormalMap = this.AncestorOfFocusedNormalMap;
                otherSpreadView.readOnlyInputMap = this.readOnlyInputMap;
                otherSpreadView.AncestorOfFocusedReadOnlyMap = this.AncestorOfFocusedReadOnlyMap;
                otherSpreadView.rowModeInputMap = this.rowModeInputMap;
                otherSpreadView.AncestorOfFocusedRowModeMap = this.AncestorOfFocusedRowModeMap;
                otherSpreadView.singleSelectInputMap = this.singleSelectInputMap;
                otherSpreadView.AncestorOfFocusedSingleSelectMap = this.AncestorOfFocusedSingleSelectMap;
                otherSpreadView.multiSelectInputMap = this.multiSelectInputMap;
                otherSpreadView.focusedMultiSelectInputMap = this.focusedMultiSelectInputMap;
                otherSpreadView.extendedSelectInputMap = this.extendedSelectInputMap;
                otherSpreadView.ancestorExtendedFocusMap = this.ancestorExtendedFocusMap;
                otherSpreadView.shapeFocusInputMap = this.shapeFocusInputMap;
                otherSpreadView.childFocusInputMap = this.childFocusInputMap;
            }
        }

        /// <summary>
        /// Instance-level, parameterless version that returns an empty map over the static
        /// sheetInputMap. Calls with a useKEHomeEnd argument resolve to a different overload.
        /// </summary>
        private InputMap CreateSheetInputMap()
        {
            InputMap inputMap = new InputMap();
            inputMap.Parent = sheetInputMap;
            return inputMap;
        }

        /// <summary>
        /// Builds the editing and navigation bindings that the Normal-mode maps use as a base. Each
        /// call returns a new map, so the Remove calls elsewhere affect only the map they are
        /// given.
        /// </summary>
        private static InputMap CreateEditingInputMap()
        {
            InputMap inputKeyMap = new InputMap();

            inputKeyMap.Put(new Keystroke(Keys.F2, Keys.None), SpreadActions.StartEditing);
            // Plain F4 and plain Return are the two entries that SetInputMapsForMode and both
            // reset methods remove under the second option.
            inputKeyMap.Put(new Keystroke(Keys.F4, Keys.None), SpreadActions.Redo);
            // Return moves down a row and Shift+Return moves up. Ctrl+Shift+Return, bound below,
            // stops editing through CSEStopEditing.
            inputKeyMap.Put(new Keystroke(Keys.Return, Keys.None), SpreadActions.MoveToNextRow);
            inputKeyMap.Put(new Keystroke(Keys.Return, Keys.Shift), SpreadActions.MoveToPreviousRow);
            inputKeyMap.Put(new Keystroke(Keys.Prior, Keys.Control), SpreadActions.MoveToPreviousSheet);
            inputKeyMap.Put(new Keystroke(Keys.Next, Keys.Control), SpreadActions.MoveToNextSheet);
            inputKeyMap.Put(new Keystroke(Keys.Prior, Keys.Alt), SpreadActions.MoveToPreviousPageOfColumns);
            inputKeyMap.Put(new Keystroke(Keys.Next, Keys.Alt), SpreadActions.MoveToNextPageOfColumns);
            inputKeyMap.Put(new Keystroke(Keys.Delete, Keys.None), SpreadActions.ClearSelectedCellsData);
            inputKeyMap.Put(new Keystroke(Keys.OemSemicolon, Keys.Control), SpreadActions.DateTimeNow);
            // Tab and Shift+Tab move by visual column order, using the Visual variants of the
            // column actions.
            inputKeyMap.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.MoveToNextColumnVisual);
            inputKeyMap.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.MoveToPreviousColumnVisual);
            inputKeyMap.Put(new Keystroke(Keys.A, Keys.Control), SpreadActions.SelectSheet);
            inputKeyMap.Put(new Keystroke(Keys.Back, Keys.Alt), SpreadActions.Undo);
            // F3, End and Shift+End are entered explicitly with SpreadActions.None rather than
            // left out of the map.
            inputKeyMap.Put(new Keystroke(Keys.F3, Keys.None), SpreadActions.None);
            inputKeyMap.Put(new Keystroke(Keys.End, Keys.None), SpreadActions.None);
            inputKeyMap.Put(new Keystroke(Keys.End, Keys.Shift), SpreadActions.None);

            // With Control, the arrow keys move to the next row or column with data; adding Shift
            // extends the selection there instead.
            inputKeyMap.Put(new Keystroke(Keys.Up, Keys.Control), SpreadActions.MoveToPreviousRowWithData);
            inputKeyMap.Put(new Keystroke(Keys.Down, Keys.Control), SpreadActions.MoveToNextRowWithData);
            inputKeyMap.Put(new Keystroke(Keys.Left, Keys.Control), SpreadActions.MoveToPreviousColumnWithData);
            inputKeyMap.Put(new Keystroke(Keys.Right, Keys.Control), SpreadActions.MoveToNextColumnWithData);
            inputKeyMap.Put(new Keystroke(Keys.Up, Keys.Shift | Keys.Control), SpreadActions.ExtendToPreviousRowWithData);
            inputKeyMap.Put(new Keystroke(Keys.Down, Keys.Shift | Keys.Control), SpreadActions.ExtendToNextRowWithData);
            inputKeyMap.Put(new Keystroke(Keys.Left, Keys.Shift | Keys.Control), SpreadActions.ExtendToPreviousColumnWithData);
            inputKeyMap.Put(new Keystroke(Keys.Right, Keys.Shift | Keys.Control), SpreadActions.ExtendToNextColumnWithData);
            inputKeyMap.Put(new Keystroke(Keys.Return, Keys.Shift | Keys.Control), SpreadActions.CSEStopEditing);
            // AutoSum is bound by a literal name instead of a SpreadActions member. A Japanese
            // input language uses Alt+Shift+Minus; otherwise it is Alt+Plus.
            if ("jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName))
            {
                inputKeyMap.Put(new Keystroke(Keys.OemMinus, Keys.Shift | Keys.Alt), "AutoSum");
            }
            else
            {
                inputKeyMap.Put(new Keystroke(Keys.Oemplus, Keys.Alt), "AutoSum");
            }
            return inputKeyMap;
        }

        /// <summary>
        /// All load overloads hand this view to InputMapXml, and three booleans choose the target.
        /// The operation-mode loads set the first, the child-focus loads the second, and the
        /// shape-focus loads the third. These first two use the scope combination InputMapScope.a |
        /// InputMapScope.Focused instead of a single InputMapMode.
        /// </summary>
        public void LoadXmlInputMapFile(string fileName, OperationMode operationMode)
        {
            InputMapXml.LoadInputMapFileWithScope(fileName, this, true, false, false, InputMapXml.InputMapScope.a | InputMapXml.InputMapScope.Focused, operationMode);
        }
        public void LoadXmlInputMapFile(Stream stream, OperationMode operationMode)
        {
            InputMapXml.LoadInputMapWithScope(stream, this, true, false, false, InputMapXml.InputMapScope.a | InputMapXml.InputMapScope.Focused, operationMode);
        }
        /// <summary>
        /// Loads into one explicit mode pair, with the same target booleans as the scope-based
        /// overloads.
        /// </summary>
        public void LoadXmlInputMapFile(string fileName, InputMapMode inputMapMode, OperationMode operationMode)
        {
            InputMapXml.LoadInputMapFile(fileName, this, true, false, false, inputMapMode, operationMode);
        }
        public void LoadXmlInputMapFile(Stream stream, InputMapMode inputMapMode, OperationMode operationMode)
        {
            InputMapXml.LoadInputMap(stream, this, true, false, false, inputMapMode, operationMode);
        }
        /// <summary>
        /// Child-focus and shape-focus loads always pass WhenFocused and Normal; only their target
        /// booleans differ.
        /// </summary>
        public void LoadXmlInputMapFileWhenChildHasFocus(string fileName)
        {
            InputMapXml.LoadInputMapFile(fileName, this, false, true, false, InputMapMode.WhenFocused, OperationMode.Normal);
        }
        public void LoadXmlInputMapFileWhenChildHasFocus(Stream stream)
        {
            InputMapXml.LoadInputMap(stream, this, false, true, false, InputMapMode.WhenFocused, OperationMode.Normal);
        }
        public void LoadXmlInputMapFileWhenShapeHasFocus(string fileName)
        {
            InputMapXml.LoadInputMapFile(fileName, this, false, false, true, InputMapMode.WhenFocused, OperationMode.Normal);
        }
        public void LoadXmlInputMapFileWhenShapeHasFocus(Stream stream)
        {
            InputMapXml.LoadInputMap(stream, this, false, false, true, InputMapMode.WhenFocused, OperationMode.Normal);
        }
        /// <summary>
        /// Loads every map set from one file or stream in a single call.
        /// </summary>
        public void LoadXmlInputMapFile(string fileName)
        {
            InputMapXml.LoadAllInputMapsFromFile(fileName, this);
        }
        public void LoadXmlInputMapFile(Stream stream)
        {
            InputMapXml.LoadAllInputMaps(stream, this);
        }
        /// <summary>
        /// The save overloads mirror the loads. Shape-focus, child-focus, one mode pair, or all
        /// maps can each go to a file name or a stream.
        /// </summary>
        public void SaveXmlInputMapFileWhenShapeHasFocus(string fileName)
        {
            InputMapXml.SaveWhenShapeHasFocusToFile(fileName, this);
        }
        public void SaveXmlInputMapFileWhenShapeHasFocus(Stream stream)
        {
            InputMapXml.SaveWhenShapeHasFocus(stream, this);
        }
        public void SaveXmlInputMapFileWhenChildHasFocus(string fileName)
        {
            InputMapXml.SaveWhenChildHasFocusToFile(fileName, this);
        }
        public void SaveXmlInputMapFileWhenChildHasFocus(Stream stream)
        {
            InputMapXml.SaveWhenChildHasFocus(stream, this);
        }
        public void SaveXmlInputMapFile(string fileName, InputMapMode inputMapMode, OperationMode operationMode)
        {
            InputMapXml.SaveInputMapToFile(fileName, this, inputMapMode, operationMode);
        }
        public void SaveXmlInputMapFile(Stream stream, InputMapMode inputMapMode, OperationMode operationMode)
        {
            InputMapXml.SaveInputMap(stream, this, inputMapMode, operationMode);
        }
        public void SaveXmlInputMapFile(string fileName)
        {
            InputMapXml.SaveAllInputMapsToFile(fileName, this);
        }
        public void SaveXmlInputMapFile(Stream stream)
        {
            InputMapXml.SaveAllInputMaps(stream, this);
        }

        /// <summary>
        /// Forwards with the view's OperationMode as read at call time. After the mode changes, the
        /// same call returns the other mode's map.
        /// </summary>
        public virtual InputMap GetInputMap(InputMapMode inputMapMode)
        {
            return GetInputMap(inputMapMode, this.OperationMode);
        }

        /// <summary>
        /// Stores into the slot for the current OperationMode, so the value set depends on the mode
        /// at the moment of the call.
        /// </summary>
        public virtual void SetInputMap(InputMapMode inputMapMode, InputMap value)
        {
            SetInputMap(inputMapMode, this.OperationMode, value);
        }

        #endregion
    }
}
