/*
 * Builds the sets and lists of action names that input maps in the spreadsheet control work with.
 * Reflection over SpreadActions supplies three things: the set of reserved action strings (field
 * values plus "AutoSum"), the list of field names, and the FpDescriptionAttribute text for a named
 * field. GetUnreservedActionKeys subtracts the reserved set from an ActionMap's keys.
 * GetDefaultActionsForMode dispatches on an input map mode and an operation mode to one of twelve
 * hard-coded list builders, and two further builders cover child objects and shapes. All methods
 * are static and keep no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>
/// Provides the lists of actions that input maps can use, and lookups of action names and descriptions.
/// </summary>
internal static class ActionCatalog
{
    #region Methods

    // Gets the values of all action fields, plus AutoSum.
    private static HashSet<string> GetActionCollection()
    {

        // The Ordinal comparer makes membership case-sensitive, so "autosum" is not treated as the
        // reserved "AutoSum".
        HashSet<string> actions = new HashSet<string>(StringComparer.Ordinal);
         Type type = typeof(SpreadActions);
         foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
         {
             // GetValue(null) reads a static field. The "as string" cast yields null for any field
             // whose value is not a string, and the check below skips it.
             string strValue = field.GetValue(null) as string;
             if (strValue != null)
             {
                 // The set drops repeats, so two fields holding the same string count once.
                 actions.Add(strValue);
             }
         }
        // "AutoSum" is added by hand because it is reserved whether or not any field holds it.
        actions.Add("AutoSum");

        return actions;
    }
    /// <summary>
    /// Gets the keys of the action map that are not known action names.
    /// </summary>
    /// <param name="aMap">a map.</param>
    /// <returns>
    /// The list
    /// </returns>
    public static List<string> GetUnreservedActionKeys(ActionMap aMap)  
    {
        List<string> actions = new List<string>();

        object[] inputOutputManager = aMap.AllKeys();

        // The reserved set is rebuilt by reflection on every call and is not cached between calls.
        HashSet<string> actionsInAllButtonsAction = ActionCatalog.GetActionCollection();

        for (int index = 0; index < inputOutputManager.Length; index++)
        {
            // ToString is called on every key, so each entry of AllKeys must be non-null or a
            // NullReferenceException is thrown. The match then uses the key's text with ordinal,
            // case-sensitive comparison.
            string action = inputOutputManager[index].ToString();

            if (!actionsInAllButtonsAction.Contains(action))
            {
                actions.Add(action);
            }
        }

        return actions;
    } 

    // Method to get default actions for every allowable inputmap mode + operation mode.
    public static List<string> GetDefaultActionsForMode(InputMapMode inputMapMode, OperationMode operationMode)
    {
        // This empty list is the fallback result for unmatched modes. Every matched case replaces
        // it with a fresh list from a builder.
        List<string> actions = new List<string>();

        // Only these two input map modes are handled. Any other value skips both switches.
        if (inputMapMode == InputMapMode.WhenFocused)
        {
            switch (operationMode)
            {
                case OperationMode.Normal:
                    {
                        actions = ActionCatalog.GetNormalInputActions();
                    }
                    break;
                case OperationMode.ReadOnly:
                    {
                        actions = ActionCatalog.GetReadOnlyInputActions();
                    }
                    break;
                case OperationMode.RowMode:
                    {
                        actions = ActionCatalog.GetRowModeInputActions();
                    }
                    break;
                case OperationMode.SingleSelect:
                    {
                        actions = ActionCatalog.GetSingleSelectInputActions();
                    }
                    break;
                case OperationMode.MultiSelect:
                    {
                        actions = ActionCatalog.GetMultiSelectInputActions();
                    }
                    break;
                case OperationMode.ExtendedSelect:
                    {
                        actions = ActionCatalog.GetExtendedSelectInputActions();
                    }
                    break;
            }
        }
        else if (inputMapMode == InputMapMode.WhenAncestorOfFocused)
        {
            switch (operationMode)
            {
                case OperationMode.Normal:
                    {
                        actions = ActionCatalog.GetNormalAncestorInputActions();
                    }
                    break;
                case OperationMode.ReadOnly:
                    {
                        actions = ActionCatalog.GetReadOnlyAncestorInputActions();
                    }
                    break;
                case OperationMode.RowMode:
                    {
                        actions = ActionCatalog.GetRowModeAncestorInputActions();
                    }
                    break;
                case OperationMode.SingleSelect:
                    {
                        actions = ActionCatalog.GetSingleSelectAncestorInputActions();
                    }
                    break;
                case OperationMode.MultiSelect:
                    {
                        actions = ActionCatalog.GetMultiSelectAncestorInputActions();
                    }
                    break;
                case OperationMode.ExtendedSelect:
                    {
                        actions = ActionCatalog.GetExtendedSelectAncestorInputActions();
                    }
                    break;
            }
        }

        // Each builder creates a new list per call, so a caller may change the returned list
        // without affecting later calls.
        return actions;
    }

    /// <summary>
    /// Gets the description of the action field with the given name.
    /// </summary>
    /// <param name="keyConstant">The key constant.</param>
    public static string GetActionDescription(string keyConstant)
    {
        string strMapping = string.Empty;

        // A null keyConstant makes Type.GetField throw ArgumentNullException rather than return an
        // empty description.
        FieldInfo fieldInfo = typeof(SpreadActions).GetField(keyConstant, BindingFlags.Public | BindingFlags.Static);
        if (!(fieldInfo == null))
        {
            // Passing false for inherit limits the search to attributes declared directly on the
            // field.
            object[] customAttributes = fieldInfo.GetCustomAttributes(typeof(FpDescriptionAttribute), false);
            if (customAttributes.Length != 0)
            {
                // If several description attributes are present, only the first one returned is
                // used.
                FpDescriptionAttribute fpDescriptionAttribute = (FpDescriptionAttribute)customAttributes[0];
                strMapping = fpDescriptionAttribute.Description;
            }
        }

        return strMapping;
    }

    // Gets the names of all public static action fields.
    public static string[] GetSpreadActionNames()
    {
        // The result stays null, not an empty array, when the type has no public static fields, so
        // callers must check for null.
        string[] actions = null;
        FieldInfo[] strField = typeof(SpreadActions).GetFields(BindingFlags.Static | BindingFlags.Public);
        if (strField != null && strField.Length > 0)
        {
            // Copies each field name one-to-one, so the array length equals the field count.
            int count = strField.Length;
            actions = new string[count];
            for (int i = 0; i < count; i++)
            {
                actions[i] = strField[i].Name;
            }
        }

        return actions;
    }

    /// <summary>
    /// Gets the default actions for when focused mode in normal op mode.
    /// </summary>
    /// <returns>
    /// The list
    /// </returns>
    public static List<string> GetNormalInputActions()
    {
        List<string> actions = new List<string>();

        // Every default list in this class starts with "None", which gives a choice that maps a
        // key to no action.
        actions.Add("None");
        actions.Add("StartEditing");
        actions.Add("StartEditingFormula");
        actions.Add("ClipboardCut");
        actions.Add("ClipboardCutDataOnly");
        actions.Add("ClipboardCutAsString");
        actions.Add("ClipboardCutAsStringSkipHidden");
        actions.Add("ClipboardCutFormatting");
        actions.Add("ClipboardCutFormulas");
        actions.Add("ClipboardCutValues");
        actions.Add("ClipboardPasteAsStringSkipHidden");
        actions.Add("ClipboardCopy");
        actions.Add("ClipboardCopyAsString");
        actions.Add("ClipboardCopyAsStringSkipHidden");
        actions.Add("ClipboardCopyFormatting");
        actions.Add("ClipboardCopyFormulas");
        actions.Add("ClipboardCopyValues");
        actions.Add("ClipboardCopyActiveSheet");
        actions.Add("ClipboardCutActiveSheet");
        actions.Add("ClipboardPasteSheet");
        actions.Add("ClipboardPaste");
        actions.Add("ClipboardPasteAll");
        actions.Add("ClipboardPasteValues");
        actions.Add("ClipboardPasteFormatting");
        actions.Add("ClipboardPasteFormulas");
        actions.Add("ClipboardPasteAsLink");
        actions.Add("ClipboardPasteAsString");
        actions.Add("ShowSubEditor");
        actions.Add("ClearSelectedCells");
        actions.Add("Undo");
        actions.Add("Redo");
        actions.Add("ClearSelectedCellsData");
        actions.Add("MoveToPreviousRowWithData");
        actions.Add("MoveToNextRowWithData");
        actions.Add("MoveToPreviousColumnWithData");
        actions.Add("MoveToNextColumnWithData");
        // These two cell-then-control moves also appear in the Normal ancestor list, so a name can
        // belong to both the focused and the ancestor list of a mode.
        actions.Add("MoveToPreviousCellThenControl");
        actions.Add("MoveToNextCellThenControl");
        actions.Add("ExtendToPreviousRowWithData");
        actions.Add("ExtendToNextRowWithData");
        actions.Add("ExtendToPreviousColumnWithData");
        actions.Add("ExtendToNextColumnWithData");

        return actions;
    }

    // Default actions for operationMode = OperationMode.Normal and inputmapMode = whenantcestormode
    public static List<string> GetNormalAncestorInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("StopEditing");
        actions.Add("CancelEditing");
        actions.Add("MoveToPreviousRow");
        actions.Add("MoveToNextRow");
        actions.Add("MoveToPreviousColumn");
        actions.Add("MoveToNextColumn");
        actions.Add("MoveToPreviousColumnVisual");
        actions.Add("MoveToNextColumnVisual");
        actions.Add("MoveToPreviousRowWrap");
        actions.Add("MoveToNextRowWrap");
        actions.Add("MoveToPreviousColumnWrap");
        actions.Add("MoveToNextColumnWrap");
        actions.Add("MoveToPreviousRowFirstColumn");
        actions.Add("MoveToNextRowFirstColumn");
        actions.Add("MoveToPreviousColumnFirstRow");
        actions.Add("MoveToNextColumnFirstRow");
        actions.Add("MoveToPreviousPageOfRows");
        actions.Add("MoveToNextPageOfRows");
        actions.Add("MoveToPreviousPageOfColumns");
        actions.Add("MoveToNextPageOfColumns");
        actions.Add("MoveToFirstRow");
        actions.Add("MoveToLastRow");
        actions.Add("MoveToLastRowWithData");
        actions.Add("MoveToFirstColumn");
        actions.Add("MoveToLastColumn");
        actions.Add("MoveToLastColumnWithData");
        actions.Add("MoveToFirstCell");
        actions.Add("MoveToLastCell");
        actions.Add("MoveToLastCellWithData");
        actions.Add("MoveToPreviousSheet");
        actions.Add("MoveToNextSheet");
        actions.Add("MoveToPreviousCellThenControl");
        actions.Add("MoveToNextCellThenControl");
        actions.Add("ExtendToPreviousRow");
        actions.Add("ExtendToNextRow");
        actions.Add("ExtendToPreviousColumn");
        actions.Add("ExtendToNextColumn");
        actions.Add("ExtendToPreviousColumnVisual");
        actions.Add("ExtendToNextColumnVisual");
        actions.Add("ExtendToPreviousPageOfRows");
        actions.Add("ExtendToNextPageOfRows");
        actions.Add("ExtendToPreviousPageOfColumns");
        actions.Add("ExtendToNextPageOfColumns");
        actions.Add("ExtendToFirstRow");
        actions.Add("ExtendToLastRow");
        actions.Add("ExtendToLastRowWithData");
        actions.Add("ExtendToFirstColumn");
        actions.Add("ExtendToLastColumn");
        actions.Add("ExtendToLastColumnWithData");
        actions.Add("ExtendToFirstCell");
        actions.Add("ExtendToLastCell");
        actions.Add("ExtendToLastCellWithData");
        actions.Add("SelectRow");
        actions.Add("SelectColumn");
        actions.Add("SelectSheet");
        // ShowSubEditor is also in the Normal focused list, so it is offered under both input map
        // modes.
        actions.Add("ShowSubEditor");
        actions.Add("ClearCell");
        actions.Add("DateTimeNow");
        actions.Add("ComboShowList");

        return actions;
    }

    // Default actions for operationMode = OperationMode.ReadOnly and inputmapMode = whenfocused
    public static List<string> GetReadOnlyInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("ClipboardCopy");
        actions.Add("ClipboardCopyAsString");
        actions.Add("ClipboardCopyAsStringSkipHidden");
        actions.Add("ClipboardCopyFormatting");
        actions.Add("ClipboardCopyFormulas");
        actions.Add("ClipboardCopyValues");
        actions.Add("ClipboardCopyActiveSheet");
        actions.Add("Undo");
        actions.Add("Redo");

        return actions;
    }

    // Default actions for operationMode = OperationMode.ReadOnly and inputmapMode = whenantcestor
    public static List<string> GetReadOnlyAncestorInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("ScrollToPreviousRow");
        actions.Add("ScrollToNextRow");
        actions.Add("ScrollToPreviousColumn");
        actions.Add("ScrollToNextColumn");
        actions.Add("ScrollToPreviousColumnVisual");
        actions.Add("ScrollToNextColumnVisual");
        actions.Add("ScrollToPreviousPageOfRows");
        actions.Add("ScrollToNextPageOfRows");
        actions.Add("ScrollToPreviousPageOfColumns");
        actions.Add("ScrollToNextPageOfColumns");
        actions.Add("ScrollToFirstRow");
        actions.Add("ScrollToLastRow");
        actions.Add("ScrollToLastRowWithData");
        actions.Add("ScrollToFirstColumn");
        actions.Add("ScrollToLastColumn");
        actions.Add("ScrollToLastColumnWithData");
        actions.Add("ScrollToFirstCell");
        actions.Add("ScrollToLastCell");
        actions.Add("ScrollToLastCellWithData");

        return actions;
    }

    // Default actions for operationMode = OperationMode.RowMode and inputmapMode = whenfocused
    public static List<string> GetRowModeInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("StartEditing");
        actions.Add("StartEditingFormula");
        actions.Add("ShowSubEditor");
        actions.Add("ComboShowList");
        actions.Add("Undo");
        actions.Add("Redo");

        return actions;
    }

    // Default actions for operationMode = OperationMode.RowMode and inputmapMode = whenAncestormode
    public static List<string> GetRowModeAncestorInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("StopEditing");
        actions.Add("CancelEditing");
        actions.Add("MoveToPreviousRow");
        actions.Add("MoveToNextRow");
        actions.Add("MoveToPreviousColumnVisual");
        actions.Add("MoveToNextColumnVisual");
        actions.Add("MoveToPreviousColumnWrap");
        actions.Add("MoveToNextColumnWrap");
        actions.Add("MoveToPreviousRowFirstColumn");
        actions.Add("MoveToNextRowFirstColumn");
        actions.Add("MoveToPreviousPageOfRows");
        actions.Add("MoveToNextPageOfRows");
        actions.Add("MoveToPreviousPageOfColumns");
        actions.Add("MoveToNextPageOfColumns");
        actions.Add("MoveToFirstRow");
        actions.Add("MoveToLastRow");
        actions.Add("MoveToLastRowWithData");
        actions.Add("MoveToFirstColumn");
        actions.Add("MoveToLastColumn");
        actions.Add("MoveToLastColumnWithData");
        actions.Add("MoveToFirstCell");
        actions.Add("MoveToLastCell");
        actions.Add("MoveToLastCellWithData");
        actions.Add("MoveToPreviousSheet");
        actions.Add("MoveToNextSheet");
        actions.Add("ShowSubEditor");
        actions.Add("ClearCell");
        actions.Add("DateTimeNow");
        actions.Add("ComboShowList");

        return actions;
    }

    // Default actions for operationMode = OperationMode.SingleSelect and inputmapMode = whenfocused
    public static List<string> GetSingleSelectInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("ClipboardCopy");
        actions.Add("ClipboardCopyAsString");
        actions.Add("ClipboardCopyAsStringSkipHidden");
        actions.Add("ClipboardCopyFormatting");
        actions.Add("ClipboardCopyFormulas");
        actions.Add("ClipboardCopyValues");
        actions.Add("ClipboardCopyActiveSheet");
        actions.Add("ClipboardCutActiveSheet");
        actions.Add("ClipboardPasteSheet");
        actions.Add("ClipboardPaste");
        actions.Add("Undo");
        actions.Add("Redo");

        return actions;
    }

    // Default actions for operationMode = OperationMode.SingleSelect and inputmapMode = whenantcestor
    public static List<string> GetSingleSelectAncestorInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("ScrollToPreviousColumnVisual");
        actions.Add("ScrollToNextColumnVisual");
        actions.Add("SelectPreviousItem");
        actions.Add("SelectNextItem");
        actions.Add("SelectPreviousPageOfItems");
        actions.Add("SelectNextPageOfItems");
        actions.Add("SelectFirstItem");
        actions.Add("SelectLastItem");
        actions.Add("SelectLastItemWithData");

        return actions;
    }

    // Default actions for operationMode = OperationMode.MultiSelect and inputmapMode = whenfocused
    public static List<string> GetMultiSelectInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("ClipboardCopy");
        actions.Add("ClipboardCopyAsString");
        actions.Add("ClipboardCopyAsStringSkipHidden");
        actions.Add("ClipboardCopyFormatting");
        actions.Add("ClipboardCopyFormulas");
        actions.Add("ClipboardCopyValues");
        actions.Add("ClipboardCopyActiveSheet");
        actions.Add("ClipboardCutActiveSheet");
        actions.Add("ClipboardPasteSheet");
        actions.Add("ClipboardPaste");
        actions.Add("Undo");
        actions.Add("Redo");

        return actions;
    }

    // Default actions for operationMode = OperationMode.MultiSelect and inputmapMode = whenantcestor
    public static List<string> GetMultiSelectAncestorInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("ScrollToPreviousColumnVisual");
        actions.Add("ScrollToNextColumnVisual");
        actions.Add("MoveToPreviousItem");
        actions.Add("MoveToNextItem");
        actions.Add("MoveToPreviousPageOfItems");
        actions.Add("MoveToNextPageOfItems");
        actions.Add("MoveToFirstItem");
        actions.Add("MoveToLastItem");
        actions.Add("MoveToLastItemWithData");
        actions.Add("ToggleItem");

        return actions;
    }

    // Default actions for operationMode = OperationMode.ExtendedSelect and inputmapMode = whenFocused
    public static List<string> GetExtendedSelectInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("ClipboardCopy");
        actions.Add("ClipboardCopyAsString");
        actions.Add("ClipboardCopyAsStringSkipHidden");
        actions.Add("ClipboardCopyFormatting");
        actions.Add("ClipboardCopyFormulas");
        actions.Add("ClipboardCopyValues");
        actions.Add("ClipboardCopyActiveSheet");
        actions.Add("ClipboardCutActiveSheet");
        actions.Add("ClipboardPasteSheet");
        actions.Add("ClipboardPaste");
        actions.Add("Undo");
        actions.Add("Redo");

        return actions;
    }

    // Default actions for operationMode = OperationMode.ExtendedSelect and inputmapMode = whenantcestor
    public static List<string> GetExtendedSelectAncestorInputActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("ScrollToPreviousColumnVisual");
        actions.Add("ScrollToNextColumnVisual");
        actions.Add("ExtendToPreviousItem");
        actions.Add("ExtendToNextItem");
        actions.Add("ExtendToPreviousPageOfItems");
        actions.Add("ExtendToNextPageOfItems");
        actions.Add("ExtendToFirstItem");
        actions.Add("ExtendToLastItem");
        actions.Add("ExtendToLastItemWithData");
        actions.Add("SelectPreviousItem");
        actions.Add("SelectNextItem");
        actions.Add("SelectPreviousPageOfItems");
        actions.Add("SelectNextPageOfItems");
        actions.Add("SelectFirstItem");
        actions.Add("SelectLastItem");
        actions.Add("SelectLastItemWithData");

        return actions;
    }
    /// <summary>
    /// Gets the actions for child objects.
    /// </summary>
    /// <returns>
    /// The list
    /// </returns>
    public static List<string> GetChildObjectActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("MoveChildUp");
        actions.Add("MoveChildDown");
        actions.Add("MoveChildLeft");
        actions.Add("MoveChildRight");
        actions.Add("ActivateNextChild");
        actions.Add("ActivatePreviousChild");
        actions.Add("IncreaseChildWidth");
        actions.Add("DecreaseChildWidth");
        actions.Add("IncreaseChildHeight");
        actions.Add("DecreaseChildHeight");
        actions.Add("DeleteChild");
        actions.Add("DeactivateChild");
        actions.Add("Undo");
        actions.Add("Redo");
        return actions;
    }
    /// <summary>
    /// Gets the actions for shapes.
    /// </summary>
    /// <returns>
    /// The list
    /// </returns>
    public static List<string> GetShapeActions()
    {
        List<string> actions = new List<string>();

        actions.Add("None");
        actions.Add("MoveShapeUp");
        actions.Add("MoveShapeDown");
        actions.Add("MoveShapeLeft");
        actions.Add("MoveShapeRight");
        actions.Add("ActivateNextShape");
        actions.Add("ActivatePreviousShape");
        actions.Add("IncreaseShapeWidth");
        actions.Add("DecreaseShapeWidth");
        actions.Add("IncreaseShapeHeight");
        actions.Add("DecreaseShapeHeight");
        actions.Add("RotateShapeClockwise");
        actions.Add("RotateShapeCounterClockwise");
        actions.Add("DeleteShape");
        actions.Add("ClipboardCopyShape");
        actions.Add("ClipboardCutShape");
        actions.Add("ClipboardPasteShape");
        actions.Add("DeactivateShape");
        actions.Add("Undo");
        actions.Add("Redo");
        // A new list is returned on each call, so changes made by one caller are not seen by the
        // next.
        return actions;
    }
    #endregion
}
