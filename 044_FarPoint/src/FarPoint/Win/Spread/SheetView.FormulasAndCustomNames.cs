/*
 * Forwards formula, array-formula, custom-name and custom-function calls from the sheet to its
 * data model, acting only when the model implements the matching interface and otherwise doing
 * nothing or returning null, false or an empty range. Column-header, footer, axis and span
 * accessors pass view indexes through GetModelColumnFromViewColumn or GetModelRowFromViewRow
 * before reaching the models, and convert found spans back to view indexes. Row removal, the model
 * property-changed handler and RefreshOwningViews walk the spread views of the root sheet, either
 * to raise edit errors or to reset their layout. Note events are relayed from internal cell notes
 * to public handlers.
 */
using System;
using System.Data;
using System.Text;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Serialization;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.ArrayFormula;
using System.Security.Permissions;
using FarPoint.Win.Spread.DrawingSpace;
using GrapeCity.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread.Rendering;
using FarPoint.Win.ComponentModel;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using FarPoint.Win.Spread.Shapes;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Treats the last range in SelectionModel as the active one. A Row or Column of -1 marks a
        /// whole-column or whole-row selection, and it is widened to start at 0 and span the full
        /// RowCount or ColumnCount. For example, a selected column 3 arrives as Row -1, Column 3
        /// and leaves as Row 0 with RowCount equal to the sheet's RowCount. With no selection, a
        /// 1x1 range at the active cell is returned.
        /// </summary>
        internal FarPoint.Win.Spread.Model.CellRange GetActiveSelectionRange()
        {
            FarPoint.Win.Spread.Model.CellRange return_v;

            if (SelectionModel.Count > 0)
            {
                return_v = SelectionModel[SelectionModel.Count - 1];

                if (return_v.Row == -1)
                {
                    return_v.Row = 0;
                    return_v.RowCount = RowCount;
                }
                if (return_v.Column == -1)
                {
                    return_v.Column = 0;
                    return_v.ColumnCount = ColumnCount;
                }
            }
            else
            {
                return_v = new FarPoint.Win.Spread.Model.CellRange(this.ActiveRowIndex, this.ActiveColumnIndex, 1, 1);
            }

            return return_v;
        }

        /// <summary>
        /// Validates the anchor cell and then hands the whole rectangle and the formula text to the
        /// worksheet data model; other model types ignore the call silently.
        /// </summary>
        internal void SetArrayFormulaRange(int row, int column, int rowCount, int columnCount, string fml, bool checkLock = true)
        {
            // A -1 in either row or column is rejected here, so whole-row or whole-column targets
            // never reach the range checks below, which then only fail for indexes below -1 or at
            // or past RowCount or ColumnCount.
            if (row == -1 || column == -1)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (row < -1 || this.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column < -1 || this.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column");
            }

            // Row and column reach the model without any view-to-model conversion, and this check
            // refuses the call whenever either axis state has a mapping.
            if (this.columnAxisState.MappingCount > 0 || this.rowAxisState.MappingCount > 0)
            {
                throw new NotSupportedException(SpreadResources.Strings.GetString(@"ArrayFormula.SetArrayFormula.NotSuccess"));
            }

            // Runs only when checkLock is true and the sheet is protected; one locked cell
            // anywhere in the rectangle refuses the whole range.
            if (checkLock && this.Protect && this.worksheet.HasAnyCellInRangeLocked(row, column, rowCount, columnCount))
            {
                throw new NotSupportedException(SpreadResources.Strings.GetString(@"ArrayFormula.SetArrayFormula.HasLockedCell"));
            }

            if (this.dataModel is WorksheetDataModel)
            {
                ((WorksheetDataModel)this.dataModel).SetFormulaArray(row, column, rowCount, columnCount, fml);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string GetFormulaArray(int row, int column, out RangeReference rangeApply)
        {
            // These checks use the data model's counts and accept -1, failing only below -1 or at
            // or past the count; the message reports the highest valid index, which is the count
            // minus one.
            if (row < -1 || this.dataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString(@"RalraNo.InvalidRowIndex2"), (this.dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || this.dataModel.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString(@"RalraNo.InvalidColumnIndex4"), (this.dataModel.ColumnCount - 1).ToString()));
            }

            if (this.dataModel is WorksheetDataModel)
            {
                bool isArrayFml;
                bool isHidden = false;
                // Reads the formula at the mapped model cell; the call also reports whether it is
                // an array formula and writes the range it applies to into rangeApply.
                string formulaArray = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetFormula(this.worksheet, this.GetModelRowFromViewRow(row), this.GetModelColumnFromViewColumn(column), out isArrayFml, out rangeApply, true, out isHidden);
                // Only array formulas are returned. An ordinary formula falls through, so the
                // caller gets null and rangeApply is overwritten with RangeReference.Empty.
                if (isArrayFml)
                {
                    return formulaArray;
                }
            }

            rangeApply = RangeReference.Empty;

            return null;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public RangeReference[] GetAllFormulaArray(out int length)
        {
            // Returns every array-formula range on the worksheet, with the count in length; any
            // other model gives length 0 and a null result.
            if (this.dataModel is WorksheetDataModel)
            {
                return this.worksheet.GetAllArrayFormulaInSheet(out length);
            }

            length = 0;
            return null;
        }

       [System.Obsolete("This method has been deprecated. Use GetFormula() to get formula instead.")] 
        [EditorBrowsable(EditorBrowsableState.Never)]
         public FarPoint.CalcEngine.Expression GetExpression(int row, int column)
        {
            // Same bounds rule as GetFormulaArray, checked against the data model's counts.
            if (row < -1 || this.dataModel.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString(@"RalraNo.InvalidRowIndex2"), (this.dataModel.RowCount - 1).ToString()));
            }
            if (column < -1 || this.dataModel.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString(@"RalraNo.InvalidColumnIndex4"), (this.dataModel.ColumnCount - 1).ToString()));
            }

            // Reads the expression at the mapped model cell through IExpressionSupport; null when
            // the model lacks that interface.
            if (this.dataModel is IExpressionSupport)
            {
                 return ((IExpressionSupport)this.dataModel).GetExpression(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
            }
            return null;
        }

        [System.Obsolete("This method has been deprecated. Use SetFormula() to set formula instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetExpression(int row, int column, FarPoint.CalcEngine.Expression value)
        {
            // Only the pair row -1 and column -1 is rejected outright; a single -1 passes the
            // checks below, which compare against the sheet's RowCount and ColumnCount.
            if (row == -1 && column == -1)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (row < -1 || this.RowCount <= row)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column < -1 || this.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column");
            }

            if (this.dataModel is IExpressionSupport)
            {
                ((IExpressionSupport)this.dataModel).SetExpression(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column), value);
            }
        }

        /// <summary>
        /// sheetViewScope selects between the model-scope and the general name sets of
        /// IEnhancedCustomNameSupport. baseRow and baseColumn are clamped so negatives become 0,
        /// e.g. baseRow -1 is stored as 0. Models without the interface ignore the call.
        /// </summary>
        public void AddCustomName(string name, string value, int baseRow, int baseColumn, bool sheetViewScope, string comment)
        {
            if (sheetViewScope)
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    ((IEnhancedCustomNameSupport)this.dataModel).AddModelScopeCustomName(name, value, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, comment);
                }
            }
            else
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    ((IEnhancedCustomNameSupport)this.dataModel).AddCustomName(name, value, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0, comment);
                }
            }
        }

        [System.Obsolete("This method has been deprecated. Use AddCustomName(string, string, int, int, bool, string) to add custom name instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddCustomName(string name, FarPoint.CalcEngine.Expression value, bool sheetViewScope, string comment)
        {
            // Same scope choice as the string overload, but for an expression value and with no
            // base cell.
            if (sheetViewScope)
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    ((IEnhancedCustomNameSupport)this.dataModel).AddModelScopeCustomName(name, value, comment);
                }
            }
            else
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    ((IEnhancedCustomNameSupport)this.dataModel).AddCustomName(name, value, comment);
                }
            }
        }

        /// <summary>
        /// Model scope goes straight to the enhanced interface; the other scope delegates to
        /// RemoveCustomName(name), which needs only ICustomNameSupport.
        /// </summary>
        public void RemoveCustomName(string name, bool SheetviewSCope)
        {
            if (SheetviewSCope)
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    ((IEnhancedCustomNameSupport)this.dataModel).RemoveModelScopeCustomName(name);
                }
            }
            else
            {
                RemoveCustomName(name);
            }
        }

        public string GetCustomNameComment(string name, bool SheetviewSCope)
        {
            // Both scopes require IEnhancedCustomNameSupport and return null without it.
            if (SheetviewSCope)
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    return ((IEnhancedCustomNameSupport)this.dataModel).GetModelScopeCustomNameComment(name);
                }
                return null;
            }
            else
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    return ((IEnhancedCustomNameSupport)this.dataModel).GetCustomNameComment(name);
                }
                return null;
            }
        }

        public void ClearCustomNames(bool SheetviewSCope)
        {
            // The non-model scope delegates to ClearCustomNames(), which requires
            // ICustomNameSupport2 rather than the enhanced interface.
            if (SheetviewSCope)
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    ((IEnhancedCustomNameSupport)this.dataModel).ClearModelScopeCustomName();
                }
            }
            else
            {
                ClearCustomNames();
            }
        }

        public string GetCustomName(string name, int baseRow, int baseColumn, bool SheetviewSCope)
        {
            // Model scope clamps the base cell here; the other branch passes baseRow and
            // baseColumn unchanged to the three-argument overload, which clamps them itself.
            if (SheetviewSCope)
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    return ((IEnhancedCustomNameSupport)this.dataModel).GetModelScopeCustomName(name, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0);
                }
                return null;
            }
            else
            {
                return GetCustomName(name, baseRow, baseColumn);
            }
        }

        [System.Obsolete("This method has been deprecated. Use GetCustomName(string, int, int) to get formula instead.")] 
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FarPoint.CalcEngine.Expression GetCustomName(string name, bool sheetViewScope)
        {
            // Model scope reads the expression from the enhanced interface; the other scope
            // delegates to GetCustomName(name).
            if (sheetViewScope)
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    return ((IEnhancedCustomNameSupport)this.dataModel).GetModelScopeCustomName(name);
                }
                return null;
            }
            else
            {
                return GetCustomName(name);
            }
        }

        public IEnumerator GetCustomNameEnumerator(bool sheetViewScope)
        {
            // Model scope needs the enhanced interface and returns null without it; the other
            // scope uses GetCustomNameEnumerator(), which needs ICustomNameSupport.
            if (sheetViewScope)
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    return ((IEnhancedCustomNameSupport)this.dataModel).GetModelScopeNameEnumerator();
                }
                return null;
            }
            else
            {
                return GetCustomNameEnumerator();
            }
        }

        internal IEnumerator GetVisibleCustomNameEnumerator(bool sheetViewScope, bool visibleOnly)
        {
            // Only with visibleOnly and a WorksheetDataModel are visible-name enumerators used,
            // chosen by scope. Every other case, including visibleOnly with another model type,
            // falls back to the full enumerator from GetCustomNameEnumerator(sheetViewScope).
            if (visibleOnly)
            {
                if (this.dataModel as WorksheetDataModel != null)
                {
                    if (sheetViewScope)
                        return ((WorksheetDataModel)this.dataModel).GetModelScopeVisibleNameEnumeratorInternal();
                    else
                        return ((WorksheetDataModel)this.dataModel).GetCustomVisibleNameEnumerator();
                }
            }
            return GetCustomNameEnumerator(sheetViewScope);
        }

        public bool SetCustomNameComment(string name, string comment, bool sheetViewScope)
        {
            // Returns the model's result, or false when the model lacks
            // IEnhancedCustomNameSupport, so a false result does not tell which of the two
            // happened.
            if (sheetViewScope)
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    return ((IEnhancedCustomNameSupport)this.dataModel).SetModelScopeCustomNameComment(name, comment);
                }
            }
            else
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    return ((IEnhancedCustomNameSupport)this.dataModel).SetCustomNameComment(name, comment);
                }
            }
            return false;
        }

        public bool ModifyCustomName(string currentName, string newName, bool sheetViewScope)
        {
            // Passes currentName and newName to the chosen scope and returns the model's result;
            // false without the enhanced interface.
            if (sheetViewScope)
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    return ((IEnhancedCustomNameSupport)this.dataModel).ModifyModelScopeCustomName(currentName, newName);
                }
            }
            else
            {
                if (this.dataModel is IEnhancedCustomNameSupport)
                {
                    return ((IEnhancedCustomNameSupport)this.dataModel).ModifyCustomName(currentName, newName);
                }
            }
            return false;
        }

        public void AddCustomName(string name, string value, int baseRow, int baseColumn)
        {
            // Uses ICustomNameSupport, not the enhanced interface; negative base row or column
            // become 0 before the call.
            if (this.dataModel is ICustomNameSupport)
            {
                ((ICustomNameSupport)this.dataModel).AddCustomName(name, value, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0);
            }
        }

        [System.Obsolete("This method has been deprecated. Use AddCustomName(string, string, int, int) to add custom name instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddCustomName(string name, FarPoint.CalcEngine.Expression value)
        {
            // Expression-valued overload of the same call, with no base cell.
            if (this.dataModel is ICustomNameSupport)
            {
                ((ICustomNameSupport)this.dataModel).AddCustomName(name, value);
            }
        }

        public void RemoveCustomName(string name)
        {
            // No-op when the model lacks ICustomNameSupport.
            if (this.dataModel is ICustomNameSupport)
            {
                ((ICustomNameSupport)this.dataModel).RemoveCustomName(name);
            }
        }

        public void ClearCustomNames()
        {
            // Needs ICustomNameSupport2; a model that implements only ICustomNameSupport is left
            // unchanged.
            if (this.dataModel is ICustomNameSupport2)
            {
                ((ICustomNameSupport2)this.dataModel).ClearCustomNames();
            }
        }

        public string GetCustomName(string name, int baseRow, int baseColumn)
        {
            if (this.dataModel is ICustomNameSupport)
            {
                // Clamps negative base indexes to 0, so GetCustomName(name, -3, -1) reads the name
                // relative to cell 0, 0; null without ICustomNameSupport.
                return ((ICustomNameSupport)this.dataModel).GetCustomName(name, baseRow > 0 ? baseRow : 0, baseColumn > 0 ? baseColumn : 0);
            }
            return null;
        }

        [System.Obsolete("This method has been deprecated. Use GetCustomName(string, int, int) to get formula instead.")] 
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FarPoint.CalcEngine.Expression GetCustomName(string name)
        {
            // Returns null when the model lacks ICustomNameSupport.
            if (this.dataModel is ICustomNameSupport)
            {
                return ((ICustomNameSupport)this.dataModel).GetCustomName(name);
            }

            return null;
        }

        public IEnumerator GetCustomNameEnumerator()
        {
            // Returns null, not an empty enumerator, when the model lacks ICustomNameSupport, so
            // callers must test for null before iterating.
            if (this.dataModel is ICustomNameSupport)
            {
                return ((ICustomNameSupport)this.dataModel).GetCustomNameEnumerator();
            }
            return null;
        }

        [System.Obsolete("This method has been deprecated. Use AddCustomFunction(GrapeCity.CalcEngine.Function) to add custom function instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddCustomFunction(FarPoint.CalcEngine.FunctionInfo functionInfo)
        {
            // Registers the function with the model only when it implements
            // ICustomFunctionSupport.
            if (this.dataModel is ICustomFunctionSupport)
            {
                ((ICustomFunctionSupport)this.dataModel).AddCustomFunction(functionInfo);
            }
        }

        public void RemoveCustomFunction(string name)
        {
            // No-op when the model lacks ICustomFunctionSupport.
            if (this.dataModel is ICustomFunctionSupport)
            {
                ((ICustomFunctionSupport)this.dataModel).RemoveCustomFunction(name);
            }
        }

        public void ClearCustomFunctions()
        {
            // Needs ICustomFunctionSupport2; ICustomFunctionSupport alone does not allow clearing.
            if (this.dataModel is ICustomFunctionSupport2)
            {
                ((ICustomFunctionSupport2)this.dataModel).ClearCustomFunctions();
            }
        }

        [System.Obsolete("This method has been deprecated.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FarPoint.CalcEngine.FunctionInfo GetCustomFunction(string name)
        {
            // Returns null when the model lacks ICustomFunctionSupport.
            if (this.dataModel is ICustomFunctionSupport)
            {
                return ((ICustomFunctionSupport)this.dataModel).GetCustomFunction(name);
            }
            return null;
        }

        public IEnumerator GetCustomFunctionEnumerator()
        {
            // Returns null, not an empty enumerator, when the model lacks ICustomFunctionSupport.
            if (this.dataModel is ICustomFunctionSupport)
            {
                return ((ICustomFunctionSupport)this.dataModel).GetCustomFunctionEnumerator();
            }
            return null;
        }

        // column accessors
        public string GetColumnLabel(int row, int column)
        {
            // T is string, so any stored header object is turned into text and a header row
            // without a value or auto text yields an empty string.
            return this.GetColumnHeaderValue<string>(row, column);            
        }

        /// <summary>
        /// Resolution order: an explicit value in the header data model wins; otherwise only the
        /// auto-text row gets generated text and every other header row yields an empty string for
        /// string T or null for other T.
        /// </summary>
        internal T GetColumnHeaderValue<T>(int row, int column) where T : class
        {
            int c = GetModelColumnFromViewColumn(column);
            // A negative model column yields null before any model is read.
            if (c < 0)
                return null;

            object label = this.ColumnHeaderDataModel.GetValue(row, c);
            // For string T, any stored object is converted with ToString; for other T it is cast
            // with as, so a value of another type yields null.
            if (label != null)
                return (typeof(T) == typeof(string) ? label.ToString() : label) as T;

            // The auto-text row is AutoTextIndex, or the last header row when AutoTextIndex is
            // outside 0 to RowCount-1. With 2 header rows and AutoTextIndex -1 only row 1
            // qualifies; with AutoTextIndex 0 only row 0 does.
            if (this.ColumnHeader.AutoTextIndex == row ||
                ((this.ColumnHeader.AutoTextIndex < 0 || this.ColumnHeader.AutoTextIndex >= this.ColumnHeader.RowCount) && row == this.ColumnHeader.RowCount - 1))
            {
                // For a bound column of a model with a data source and dataAutoHeadings on, the
                // caption comes from a public GetDataColumnCaption(int) found by reflection on the
                // model's runtime type, and from GetDataColumnName only when no such method
                // exists.
                if (dataAutoHeadings && this.DataModel is IDataSourceSupport && ((IDataSourceSupport)this.DataModel).DataSource != null && ((IDataSourceSupport)DataModel).IsColumnBound(c))
                {
                    MethodInfo mi = DataModel.GetType().GetMethod("GetDataColumnCaption", new Type[] { typeof(int) });
                    if (mi != null)
                        return mi.Invoke(DataModel, new object[] { c }) as T;

                    return ((IDataSourceSupport)this.DataModel).GetDataColumnName(c) as T;
                }
                // Grouping models supply the column name when it is non-empty; a null or empty
                // name falls through to the generic auto text.
                if (dataAutoHeadings && this.DataModel is IGroupSupport)
                {
                    string text = ((IGroupSupport)DataModel).GetColumnName(c);
                    if (text != null &&
                        !text.Equals(string.Empty))
                        return text as T;
                }

                    // GetColumnAutoText receives the view column, not the model column c.
                    return GetColumnAutoText(column) as T;
            }

            // string T gets an empty string; other T get null.
            return (typeof(T) == typeof(string) ? (T)(object)"" : null) as T;
        }

        public string GetColumnFooterText(int row, int column)
        {            
            // Unlike the header, the footer has no auto text: a stored value becomes its ToString
            // text, a missing one an empty string, and a negative model column null.
            int c = GetModelColumnFromViewColumn(column);
            if (c < 0)
                return null;
            
            if (this.ColumnFooterDataModel.GetValue(row, c) != null)
                return this.ColumnFooterDataModel.GetValue(row, c).ToString();

            return string.Empty;
        }

        public void SetColumnLabel(int row, int column, string value)
        {
            int c = GetModelColumnFromViewColumn(column);
            // An empty string is stored as null, so on the auto-text row a later read through
            // GetColumnHeaderValue falls back to generated text.
            this.ColumnHeaderDataModel.SetValue(row, c, value != "" ? value : null);
        }

        public SortIndicator GetColumnSortIndicator(int column)
        {
            // Sort indicators are kept per model column, so the view column is mapped before
            // reading.
            int c = GetModelColumnFromViewColumn(column);
            return this.ColumnAxisModel.GetSortIndicator(c);
        }

        public void SetColumnSortIndicator(int column, SortIndicator order)
        {
            // The view column is mapped to its model column before the indicator is stored.
            int c = GetModelColumnFromViewColumn(column);
            this.ColumnAxisModel.SetSortIndicator(c, order);
        }

        internal bool GetRowHeaderSizeable(int column)
        {
            // Row-header columns are used as given, with no view-to-model mapping.
            return this.RowHeaderColumnAxisModel.GetResizable(column);
        }

        internal void SetRowHeaderSizeable(int column, bool sizeable)
        {
            // Same unmapped column index as the getter.
            this.RowHeaderColumnAxisModel.SetResizable(column, sizeable);
        }

        public bool GetColumnSizeable(int column)
        {
            // Resizable flags live on the model column axis, so the view column is mapped first.
            int c = GetModelColumnFromViewColumn(column);

            return ColumnAxisModel.GetResizable(c);
        }

        public void SetColumnSizeable(int column, bool sizeable)
        {
            // The view column is mapped to its model column before the flag is stored.
            int c = GetModelColumnFromViewColumn(column);

            this.ColumnAxisModel.SetResizable(c, sizeable);
        }

        public bool GetColumnVisible(int column)
        {
            // Maps the view column and delegates to IsColumnVisibleModel.
            return IsColumnVisibleModel(GetModelColumnFromViewColumn(column));
        }

        internal bool IsColumnVisibleModel(int column)
        {
            // Takes a model column; -1 is answered by rowAxisModel2 at index -1 directly.
            if (column == -1)
                return this.rowAxisModel2.GetVisible(-1);

            // For a non-worksheet axis, a column is hidden when it is collapsed and
            // HasCollapsedGroup also holds, whatever its own visible flag; the non-short-circuit &
            // evaluates both tests every time.
            if (!(this.rowAxisModel2 is WorksheetAxisModel))
            {
                bool hasCollapsedGroup = this.HasCollapsedGroup(column, false);
                if (RangeGroupModel.IsCollapsed(column, false) & hasCollapsedGroup)
                    return false;

                return this.rowAxisModel2.GetVisible(column);
            }

            // Worksheet axes read the layout manager's column visibility bits, where a true entry
            // means the column is not visible, hence the negation.
            return !this.Worksheet.LayoutManager.GetColumnAxisVisibility().Get(column);
        }

        public void SetColumnVisible(int column, bool visible)
        {
            // Maps the view column to its model column before setting the flag.
            ColumnAxisModel.SetVisible(GetModelColumnFromViewColumn(column), visible);
        }

        public MergePolicy GetColumnMerge(int column)
        {
            // Merge policy is stored per model column, so the view column is mapped first.
            int c = GetModelColumnFromViewColumn(column);
            return ColumnAxisModel.GetMergePolicy(c);
        }

        public void SetColumnMerge(int column, MergePolicy value)
        {
            // The view column is mapped to its model column before the policy is stored.
            int c = GetModelColumnFromViewColumn(column);
            ColumnAxisModel.SetMergePolicy(c, value);
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A child sheet with no property-change handler does not raise the event; instead
            // every SpreadView of the root sheet resets its layout. In all other cases the
            // property name goes through FirePropertyChanged, including a root sheet with no
            // handler.
            if (propertyChangeHandler == null && parentSheet != null)
            {
                // GetRootSheet is called on each pass, so the loop reads the root sheet's current
                // view list.
                for (int n = 0; n < GetRootSheet().spreadViews.Count; n++)
                {
                    if (GetRootSheet().spreadViews[n] is SpreadView)
                    {
                        ((SpreadView)GetRootSheet().spreadViews[n]).ResetLayout();
                    }
                }
            }
            else
                FirePropertyChanged(e.PropertyName);
        }

        internal void RefreshOwningViews()
        {
            RalraNo sp = RalraNo;
            // Does nothing unless RalraNo is set and contains this sheet.
            if (sp == null || !sp.ContainsSheet(this))
                return;

            // Views are listed on the root sheet, so a child sheet refreshes the views that show
            // its root.
            SheetView root = GetRootSheet();
            ArrayList svs = root.SpreadViews;
            if (svs != null)
            {
                for (int i = 0; i < svs.Count; i++)
                {
                    SpreadView tv = svs[i] as SpreadView;
                    // A view is reset when it has no active sheet or shows the root sheet, and
                    // only once its owner's window handle exists. The negative index is tested
                    // first so Sheets is never indexed with it.
                    if (tv.ActiveSheetIndex < 0 || tv.Sheets[tv.ActiveSheetIndex] == root)
                    {
                        RalraNo s = tv.Owner;
                        if (tv != null && s != null && s.IsHandleCreated)
                        {
                            tv.ResetLayout();
                        }
                    }
                }
            }
        }

        public virtual void AddRows(int row, int count)
        {
            // Row and count go to the range model unconverted.
            if (dataModel is IRangeSupport)
            {
                ((IRangeSupport)dataModel).AddRows(row, count);
            }
        }

        public virtual void RemoveRows(int row, int count)
        {
            if (dataModel is IRangeSupport)
            {
                IRangeSupport range = dataModel as IRangeSupport;
                string auonErrorMsg = SpreadResources.Strings.GetString("RalraNo.CannotDeleteAutoAddNewUnboundRow");
                // Without row mappings the block is removed in one call, unless it covers
                // UnBoundNewRowIndex while auto filtering is off and the unbound new row is
                // allowed. In that case nothing is removed and every view's owner gets an edit
                // error carrying a DataAddNewException. Example: row 5, count 3 with
                // UnBoundNewRowIndex 6 is refused because 5 <= 6 and 8 > 6.
                if (this.rowLayout.MappingCount == 0)
                {
                    if (!this.isAutoFilterEnabled && row <= UnBoundNewRowIndex
                        && (row + count) > UnBoundNewRowIndex && AllowsUnboundNewRow 
                        && CanAddNew)
                    {
                        ArrayList list = GetRootSheet().SpreadViews;
                        if (list != null)
                        {
                            foreach (SpreadView v in list)
                            {
                                v.Owner.RaiseEditError(v, false, EditError.None, row, -1, auonErrorMsg, new DataAddNewException(auonErrorMsg), false);
                            }
                        }
                    }
                    else
                    {
                        range.RemoveRows(row, count);
                    }
                }
                else
                {
                    // With mappings, rows are removed one per pass; the view index row stays
                    // fixed, so each pass maps it afresh to a model row and removes one row there.
                    for (int i = 0; i < count; i++)
                    {
                        // A pass landing on UnBoundNewRowIndex or lastDesignIndex raises the edit
                        // error and removes nothing, but only when the new row is allowed; the
                        // pass still counts toward count.
                        if (!this.isAutoFilterEnabled && (row == UnBoundNewRowIndex || row == lastDesignIndex))
                        {
                            ////this means that we are trying to remove AutoAddNewUnboundRow
                            if (AllowsUnboundNewRow  && CanAddNew)
                            {
                                ArrayList list = GetRootSheet().SpreadViews;
                                if (list != null)
                                {
                                    foreach (SpreadView v in list)
                                    {
                                        v.Owner.RaiseEditError(v, false, EditError.None, row, -1, auonErrorMsg, new DataAddNewException(auonErrorMsg), false);
                                    }
                                }
                                continue;
                            }
                        }
                        range.RemoveRows(GetModelRowFromViewRow(row), 1);
                    }
                }
            }
        }


        public virtual void AddColumns(int column, int count)
        {
            // Column and count go to the range model unconverted.
            if (dataModel is IRangeSupport)
            {
                ((IRangeSupport)dataModel).AddColumns(column, count);
            }
        }


        public virtual void RemoveColumns(int column, int count)
        {
            if (dataModel is IRangeSupport)
            {
                IRangeSupport range = dataModel as IRangeSupport;
                // Mirrors RemoveRows without the unbound new-row guard: one call without mappings,
                // otherwise one mapped column per pass at the same view index.
                if (this.columnLayout.MappingCount == 0)
                {
                    range.RemoveColumns(column, count);
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        range.RemoveColumns(GetModelColumnFromViewColumn(column), 1);
                    }
                }
            }
        }

        public virtual FarPoint.Win.Spread.Model.CellRange GetSpanCell(int row, int column)
        {
            // Returns null early when there are no spans at all.
            if (spanModel.IsEmpty())
                return null;

            // Finds the span covering the mapped model cell; the returned copy has its anchor
            // converted back to view indexes while RowCount and ColumnCount are kept as stored.
            FarPoint.Win.Spread.Model.CellRange c = SpanModel.Find(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));
            if (c != null)
            {
                c = new FarPoint.Win.Spread.Model.CellRange(GetViewRowFromModelRow(c.Row), GetViewColumnFromModelColumn(c.Column), c.RowCount, c.ColumnCount);
            }
            return c;
        }

        public void AddSpanCell(int row, int column, int rowCount, int columnCount)
        {
            // Indexes go to SpanModel as given, with no view-to-model conversion, unlike
            // GetSpanCell.
            SpanModel.Add(row, column, rowCount, columnCount);
        }

        public virtual FarPoint.Win.Spread.Model.CellRange GetColumnHeaderSpanCell(int row, int column)
        {
            // Only the column is mapped; the row is a header row index and is used as given.
            FarPoint.Win.Spread.Model.CellRange c = ColumnHeaderSpanModel.Find(row, GetModelColumnFromViewColumn(column));
            if (c != null)
            {
                c = new FarPoint.Win.Spread.Model.CellRange(c.Row, GetViewColumnFromModelColumn(c.Column), c.RowCount, c.ColumnCount);
            }
            return c;
        }

        public void AddColumnHeaderSpanCell(int row, int column, int rowCount, int columnCount)
        {
            // Indexes are stored as given, with no column mapping.
            ColumnHeaderSpanModel.Add(row, column, rowCount, columnCount);
        }

        public void AddColumnFooterSpanCell(int row, int column, int rowCount, int columnCount)
        {
            // Indexes are stored as given, with no column mapping.
            ColumnFooterSpanModel.Add(row, column, rowCount, columnCount);
        }

        public virtual FarPoint.Win.Spread.Model.CellRange GetRowHeaderSpanCell(int row, int column)
        {
            // Only the row is mapped; the column is a row-header column and is used as given.
            FarPoint.Win.Spread.Model.CellRange c = RowHeaderSpanModel.Find(GetModelRowFromViewRow(row), column);
            if (c != null)
            {
                c = new FarPoint.Win.Spread.Model.CellRange(GetViewRowFromModelRow(c.Row), c.Column, c.RowCount, c.ColumnCount);
            }
            return c;
        }

        public void AddRowHeaderSpanCell(int row, int column, int rowCount, int columnCount)
        {
            // Indexes are stored as given, with no row mapping.
            RowHeaderSpanModel.Add(row, column, rowCount, columnCount);
        }

        internal FarPoint.Win.Spread.Model.CellRange FindSpanCellAt(int row, int column)
        {
            // Searches extraSpanModelD with the indexes exactly as given, with no view-to-model
            // mapping.
            FarPoint.Win.Spread.Model.CellRange cr = extraSpanModelD.Find(row, column);
            return cr;
        }

        public void ClearSpanCells()
        {
            // Removes every cell span from the data area; header and footer spans are kept.
            SpanModel.Clear();
        }

        public void ClearColumnHeaderSpanCells()
        {
            // Clears only the column-header spans.
            ColumnHeaderSpanModel.Clear();
        }

        public void ClearColumnFooterSpanCells()
        {
            // Clears only the column-footer spans.
            ColumnFooterSpanModel.Clear();
        }

        public void ClearRowHeaderSpanCells()
        {
            // Clears only the row-header spans.
            RowHeaderSpanModel.Clear();
        }

        public void RemoveSpanCell(int row, int column)
        {
            // Removes the span anchored at the given indexes, which are passed unmapped.
            SpanModel.Remove(row, column);
        }

        public void RemoveColumnHeaderSpanCell(int row, int column)
        {
            // Indexes are passed to the header span model unmapped.
            ColumnHeaderSpanModel.Remove(row, column);
        }

        public void RemoveColumnFooterSpanCell(int row, int column)
        {
            // Indexes are passed to the footer span model unmapped.
            ColumnFooterSpanModel.Remove(row, column);
        }

        public void RemoveRowHeaderSpanCell(int row, int column)
        {
            // Indexes are passed to the row-header span model unmapped.
            RowHeaderSpanModel.Remove(row, column);
        }

        #region Notes

        /// <summary>
        /// Occurs when a note is created.
        /// </summary>
        [
        FpDescriptionAttribute("SheetView.NoteCreated")
        ]
        public event NoteEventHandler NoteCreated;

        /// <summary>
        /// Handles internal NoteCreated event to trigger the SheetView.NoteCreated event.
        /// </summary>
        protected void OnNoteCreated(object sender, EventArgs e)
        {
            // Notes created while isMoveInProgress is set, and senders that are not CellNote,
            // raise nothing.
            if (this.isMoveInProgress || !(sender is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote))
                return;

            this.RaiseNoteCreated((FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)sender);
        }

        internal void RaiseNoteCreated(FarPoint.Win.Spread.DrawingSpace.Internal.CellNote cellNote)
        {
            // Handlers receive the note's current style info in NoteEventArgs, and the same object
            // is written back afterwards, so changes handlers make to it are stored. Without a
            // handler no style is read or written.
            if (NoteCreated != null) 
            {
                StickyNoteStyleInfo ns = this.GetStickyNoteStyleInfo(cellNote.Row, cellNote.Column);
                NoteCreated(this, new NoteEventArgs(ns));
                this.SetStickyNoteStyleInfo(cellNote.Row, cellNote.Column, ns);
            }
        }

        /// <summary>
        /// Handles internal NoteMoved event.
        /// </summary>
        protected void OnNoteMoved(object sender, EventArgs e)
        {
            // Senders that are not CellNote are ignored; others are forwarded to FireNoteMoved.
            if (!(sender is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote))
                return;

            this.FireNoteMoved((FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)sender);
        }

        #endregion
    }
}
