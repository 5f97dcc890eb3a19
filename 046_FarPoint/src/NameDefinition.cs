/*
 * Keeps one named formula together with every cell, row, column, other name and CalcLink whose
 * formula refers to it, and keeps those formulas and their calculation state in step with the
 * name. Dependents sit in hash sets that are created on first use. Renaming rewrites each
 * dependent's stored expression tree through ReplaceName, while AdjustDependentExpressions runs
 * the parser's custom-name adjustment over the same formulas. RebindDependents, DetachFromSheets
 * and ReattachToSheets move dependents between this definition, the sheet-level or model-level
 * definition of the same name and the pending-names table of the calc settings store, choosing the
 * branch by whether the definition has a sheet. After dependents move, each new owner gets
 * ResetCalcFlags, ClearDirtyFlags and NotifyDependents in that order, and SetExpression wraps the
 * expression swap in the first two.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;

#pragma warning disable 1591
/// <summary>
/// Holds one name's expression but never evaluates it. It reaches dependents only through the sets
/// below, so a formula that refers to this name is renamed, rebound and notified only after it has
/// been registered with the matching Add method.
/// </summary>
[Serializable]
class NameDefinition
{
    /// <summary>
    /// Comes from the settings constructor or from the model's CalcSettingsStore. It stays null
    /// when the model constructor gets a null model.
    /// </summary>
    DefaultSheetDataModel.CalcSettings calcSettings;
    /// <summary>
    /// Stored as given. The rebinding methods use it as the key into FindCustomNameRecord, the
    /// pending-names table, ModelNameTable and FindModelScopeName.
    /// </summary>
    string name;
    /// <summary>
    /// The formula tree the name stands for. The property setter replaces it without touching any
    /// dependent's flags, unlike SetExpression.
    /// </summary>
    Expression expression;
    /// <summary>
    /// Each dependent set stays null until its first Add call, so every reader checks for null
    /// first. Remove never sets a set back to null. Only DetachFromSheets drops whole cell, row and
    /// column sets, and it does so on the source definition.
    /// </summary>
    internal HashSet<CellCalc> cellDependents;
    internal HashSet<RowCalc> rowDependents;
    internal HashSet<ColumnCalc> columnDependents;
    /// <summary>
    /// Other names whose expressions refer to this one. Rename and the three recursive walks
    /// include them, but the rebinding methods and AdjustDependentExpressions do not.
    /// </summary>
    internal HashSet<NameDefinition> nameDependents;
    string description = string.Empty;
    /// <summary>
    /// Guards the walks over nameDependents. A child is listed only while this instance is
    /// recursing into it, so the list is empty between calls. Example: A's nameDependents holds B
    /// and B's holds A. A lists B and calls B, B lists A and calls A, and that inner A call finds B
    /// listed and does not descend again, so the walk ends after A has run twice.
    /// </summary>
    List<NameDefinition> visitedNames = new List<NameDefinition>();
    /// <summary>
    /// A CalcLink dependent reaches its formula through link.Sheet and link.Index instead of
    /// through a sheet's cell, row or column storage.
    /// </summary>
    internal HashSet<CalcLink> customDependents;
    /// <summary>
    /// Null when the definition is built through the settings constructor. Whether it is null
    /// chooses the branch in RebindDependents, DetachFromSheets and ReattachToSheets, and Rename
    /// uses it as the sheet that external-name references must match.
    /// </summary>
    DefaultSheetDataModel sheetModel;

    /// <summary>
    /// Leaves sheetModel null, so this definition takes the model-table branches of the rebinding
    /// methods.
    /// </summary>
    public NameDefinition(DefaultSheetDataModel.CalcSettings settings, string name)
    {
        calcSettings = settings;
        this.name = name;
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            // The comparison ignores case, so a change only in letter case skips Rename and the
            // stored name stays as it was. Any other change rewrites every dependent formula
            // before the new name is stored.
            if (string.Compare(name, value, true) != 0)
            {
                // sheetModel is passed as the object that an external-name node's Source must be
                // to count as a match.
                Rename(name, value, sheetModel);
            }
        }
    }

    /// <summary>
    /// Same reference as sheetModel. DetachFromSheets compares another definition's Sheet with its
    /// own sheet.
    /// </summary>
    internal DefaultSheetDataModel Sheet
    {
        get
        {
            return sheetModel;
        }
    }

    /// <summary>
    /// Takes the settings from the model, so both constructors fill calcSettings when a model is
    /// given. A null model leaves both sheetModel and calcSettings null.
    /// </summary>
    public NameDefinition(DefaultSheetDataModel model, string name)
    {
        sheetModel = model;
        this.name = name;
        if (model != null)
            calcSettings = model.CalcSettingsStore;
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    /// <summary>
    /// Calc flags are reset on the current dependents before the new tree is stored, and dirty
    /// flags are cleared after it. Assigning through the Expression property skips both steps.
    /// </summary>
    public void SetExpression(Expression expression)
    {
        ResetCalcFlags();
        this.expression = expression;
        ClearDirtyFlags();
    }

    public Expression Expression
    {
        get
        {
            return expression;
        }
        set
        {
            expression = value;
        }
    }

    /// <summary>
    /// Returns a tree in which each reference to oldName is replaced by name. Only the nodes on the
    /// path to a change are rebuilt, and the same node instance comes back when nothing below it
    /// changed; the recursion compares each result with the original child to detect a change.
    /// Example: for A1+Old*2 renamed to New, the node for Old*2 and the top addition node are
    /// rebuilt, while the A1 and 2 nodes are reused.
    /// </summary>
    private Expression ReplaceName(Expression node, string name, string oldName, object oldParentSheet)
    {
        if (node is NameExpression)
        {
            // Plain names match ignoring case. The replacement node carries the new name exactly
            // as given.
            if (String.Compare(((NameExpression)node).Name, oldName, true) == 0)
                return new NameExpression(name);
        }
        else if (node is ExternalNameExpression)
        {
            // An external name matches only when its name agrees ignoring case and its Source is
            // the very object passed as oldParentSheet. The rebuilt node keeps that Source.
            if (String.Compare(((ExternalNameExpression)node).Name.ToLower(), oldName, true) == 0 && oldParentSheet == ((ExternalNameExpression)node).Source)
            {
                ExternalNameExpression expression = (ExternalNameExpression)node;
                return new ExternalNameExpression(expression.Source, name);
            }
        }
        else if (node is UnaryOperatorExpression)
        {
            Expression arg = ReplaceName(((UnaryOperatorExpression)node).Arg, name, oldName, oldParentSheet);
            if (arg != ((UnaryOperatorExpression)node).Arg)
                return new UnaryOperatorExpression(((UnaryOperatorExpression)node).Operator, arg);
        }
        else if (node is BinaryOperatorExpression)
        {
            Expression arg0 = ReplaceName(((BinaryOperatorExpression)node).Arg0, name, oldName, oldParentSheet);
            Expression arg1 = ReplaceName(((BinaryOperatorExpression)node).Arg1, name, oldName, oldParentSheet);
            // A change in either operand rebuilds the node with the same operator. The operand
            // that did not change is reused as it is.
            if (arg0 != ((BinaryOperatorExpression)node).Arg0 || arg1 != ((BinaryOperatorExpression)node).Arg1)
                return new BinaryOperatorExpression(((BinaryOperatorExpression)node).Operator, arg0, arg1);
        }
        else if (node is MultiRangeExpression)
        {
            // Both ends of the range are searched, so a name on either side is renamed.
            Expression start = ReplaceName(((MultiRangeExpression)node).FirstReference, name, oldName, oldParentSheet);
            Expression end = ReplaceName(((MultiRangeExpression)node).LastReference, name, oldName, oldParentSheet);
            if (start != ((MultiRangeExpression)node).FirstReference || end != ((MultiRangeExpression)node).LastReference)
                return new MultiRangeExpression(start, end);
        }
        else if (node is FunctionExpression)
        {
            FunctionExpression nodeFuncExpr = (FunctionExpression)node;
            FunctionInfo functionInfo = nodeFuncExpr.Function;
            bool changedChild = false;
            Expression[] newArgs = new Expression[nodeFuncExpr.ArgCount];
            // Arguments for which the function reports IgnoresValues are skipped. Their slot in
            // newArgs keeps the original argument, and only the other arguments are recursed into.
            for (int i = 0; i < nodeFuncExpr.ArgCount; i++)
            {
                // A null FunctionInfo means every argument is searched.
                if (functionInfo == null || !functionInfo.IgnoresValues(i))
                {
                    Expression arg = ReplaceName(nodeFuncExpr.GetArg(i), name, oldName, oldParentSheet);
                    if (arg != nodeFuncExpr.GetArg(i))
                        changedChild = true;
                    newArgs[i] = arg;
                }
                else
                    newArgs[i] = nodeFuncExpr.GetArg(i);
            }
            // A new node is built only if a searched argument changed. It is made from the
            // FunctionInfo when there is one, and otherwise from the function name alone, so an
            // unresolved function keeps its name.
            if (changedChild)
            {
                if (nodeFuncExpr.Function != null)
                    return new FunctionExpression(nodeFuncExpr.Function, newArgs);
                return new FunctionExpression(nodeFuncExpr.FunctionName, newArgs);
            }
        }
        else if (node is ParenthesesExpression)
        {
            Expression arg = ReplaceName(((ParenthesesExpression)node).Arg, name, oldName, oldParentSheet);
            if (arg != ((ParenthesesExpression)node).Arg)
                return new ParenthesesExpression(arg);
        }
        // Reached when nothing matched or nothing below changed, and also for null or any node
        // type not tested above. A null stored formula therefore stays null.
        return node;
    }

    /// <summary>
    /// Writes the result back into CellExpressions of the dependent's own sheet at its row and
    /// column. When nothing changed, the same tree is simply stored again.
    /// </summary>
    private void RenameInCell(CellCalc info, string name, string oldName, object oldParentSheet)
    {
        DefaultSheetDataModel model = info.SheetModel;
        SparseMatrix spreadModel = model.CellExpressions;
        Expression expression = spreadModel[info.Row, info.Column] as Expression;
        spreadModel[info.Row, info.Column] = ReplaceName(expression, name, oldName, oldParentSheet);
    }

    /// <summary>
    /// Row formulas are kept per sheet in rowFormulas2, keyed by RowIndex. They are read, rewritten
    /// and stored back the same way as cells.
    /// </summary>
    private void RenameInRow(RowCalc info, string name, string oldName, object oldParentSheet)
    {
        DefaultSheetDataModel model = info.Sheet;
        Expression expression = model.rowFormulas2[info.RowIndex] as Expression;
        model.rowFormulas2[info.RowIndex] = ReplaceName(expression, name, oldName, oldParentSheet);
    }

    /// <summary>
    /// Column formulas live in columnFormulas2 of the dependent's sheet, keyed by column index.
    /// </summary>
    private void RenameInColumn(ColumnCalc info, string name, string oldName, object oldParentSheet)
    {
        DefaultSheetDataModel model = info.SheetModel;
        Expression expression = model.columnFormulas2[info.Column] as Expression;
        model.columnFormulas2[info.Column] = ReplaceName(expression, name, oldName, oldParentSheet);
    }

    /// <summary>
    /// Runs the parser's AdjustExpressionByCustomName over the formula of each cell, row, column
    /// and CalcLink dependent and stores the result back in the same place. Each call gets the
    /// sheet model that owns that formula, not this definition's sheet. One Parser instance serves
    /// the whole pass, and name dependents are not visited.
    /// </summary>
    internal void AdjustDependentExpressions()
    {
        FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();

        if (cellDependents != null)
        {
            foreach (CellCalc cell in cellDependents)
            {
                DefaultSheetDataModel model = cell.SheetModel;
                SparseMatrix spreadModel = model.CellExpressions;

                Expression expression = spreadModel[cell.Row, cell.Column] as Expression;
                expression = parser.AdjustExpressionByCustomName(expression, model) as Expression;
                spreadModel[cell.Row, cell.Column] = expression;
            }
        }

        if (rowDependents != null)
        {
            foreach (RowCalc row in rowDependents)
            {
                DefaultSheetDataModel model = row.Sheet;
                Expression expression = model.rowFormulas2[row.RowIndex] as Expression;
                expression = parser.AdjustExpressionByCustomName(expression, model) as Expression;
                model.rowFormulas2[row.RowIndex] = expression;
            }
        }

        if (columnDependents != null)
        {
            foreach (ColumnCalc column in columnDependents)
            {
                DefaultSheetDataModel model = column.SheetModel;
                Expression expression = model.columnFormulas2[column.Column] as Expression;
                expression = parser.AdjustExpressionByCustomName(expression, model) as Expression;
                model.columnFormulas2[column.Column] = expression;
            }
        }
        if (customDependents != null)
        {
            foreach (CalcLink link in customDependents)
            {
                // A CalcLink formula is read and written through the link's sheet by index, and
                // adjusted against that sheet's Model.
                Expression expression = parser.AdjustExpressionByCustomName(link.Sheet.GetExpression(link.Index), link.Sheet.Model) as Expression;
                link.Sheet.SetExpression(link.Index, expression);
            }
        }
    }

    /// <summary>
    /// Rewrites references in every dependent's formula before newName is stored, because the
    /// search must still look for oldName. When the names differ only by case no formula is
    /// touched, but the name field still takes newName.
    /// </summary>
    private void Rename(string oldName, string newName, object oldSheet)
    {
        if (String.Compare(oldName, newName, true) != 0)
        {
            if (cellDependents != null)
            {
                foreach (CellCalc cell in cellDependents)
                {
                    RenameInCell(cell, newName, oldName, oldSheet);
                }
            }

            if (rowDependents != null)
            {
                foreach (RowCalc row in rowDependents)
                {
                    RenameInRow(row, newName, oldName, oldSheet);
                }
            }

            if (columnDependents != null)
            {
                foreach (ColumnCalc column in columnDependents)
                {
                    RenameInColumn(column, newName, oldName, oldSheet);
                }
            }

            // A name dependent gets its rewritten tree through the Expression setter, which resets
            // and clears no flags. This definition's own expression is not searched.
            if (nameDependents != null)
            {
                foreach (var item in nameDependents)
                {
                    item.Expression = ReplaceName(item.Expression, newName, oldName, oldSheet);
                }
            }
            if (customDependents != null)
            {
                foreach (CalcLink link in customDependents)
                {
                    // CalcLink formulas get the same rewrite, read and written through the link's
                    // sheet at its index.
                    link.Sheet.SetExpression(link.Index, ReplaceName(link.Sheet.GetExpression(link.Index), newName, oldName, oldSheet));
                }
            }
        }
        name = newName;
    }

    /// <summary>
    /// Creates the set when it is null, ignores a duplicate and returns the set, so a caller that
    /// passes null gets the new set back.
    /// </summary>
    private HashSet<NameDefinition> AddToSet(HashSet<NameDefinition> formulaNameSet, NameDefinition info)
    {
        if (formulaNameSet == null)
        {
            formulaNameSet = new HashSet<NameDefinition>();
        }

        if (!formulaNameSet.Contains(info))
            formulaNameSet.Add(info);
        return formulaNameSet;
    }

    /// <summary>
    /// Hands each dependent to the definition that should now resolve the name for it. With a
    /// sheet, the candidates are the definition the dependent's own sheet finds through
    /// FindModelScopeName, the one sheetModel.FindCustomNameRecord finds, and otherwise the
    /// pending-names entry. Without a sheet, the entry in the dependent's sheet's ModelNameTable is
    /// used. A dependent leaves this definition only when FindCustomNameRecord returned a
    /// definition.
    /// </summary>
    public void RebindDependents()
    {
        // Collects the definitions that took dependents away from this one. Each is reset, cleared
        // and notified once at the end, however many dependents it received.
        HashSet<NameDefinition> parentNameHash = new HashSet<NameDefinition>();
        if (cellDependents != null)
        {
            // Removals are collected and applied after the loop, because removing from
            // cellDependents while it is being enumerated would throw.
            HashSet<CellCalc> changeRefers = new HashSet<CellCalc>();
            foreach (CellCalc cell in cellDependents)
            {
                if (sheetModel != null)
                {
                    // The dependent lives on a different sheet from this definition.
                    if (cell.SheetModel != sheetModel)
                    {
                        DefaultSheetDataModel model = cell.SheetModel;

                        NameDefinition info = model.FindModelScopeName(this.Name);

                        // The dependent's sheet has no definition of its own for the name. The
                        // cell goes to the definition found through this sheet, or failing that to
                        // the pending entry.
                        if (info == null)
                        {
                            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
                            if (parentInfo == null)
                            {
                                // A pending entry takes the dependent without the dependent
                                // leaving this definition, so both end up holding it.
                                parentInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                            }
                            else
                            {
                                changeRefers.Add(cell);
                                AddToSet(parentNameHash, parentInfo);
                            }
                            if (parentInfo != null)
                            {
                                parentInfo.AddCellDependent(cell);
                            }
                        }
                        else
                        {
                            // The dependent's sheet has its own definition. The dependent moves to
                            // it only when this sheet's lookup also finds the name; otherwise it
                            // is added to the pending entry and kept here.
                            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
                            if (parentInfo != null)
                            {
                                info.AddCellDependent(cell);
                                AddToSet(parentNameHash, info);
                                changeRefers.Add(cell);
                            }
                            else
                            {
                                parentInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                                if (parentInfo != null)
                                {
                                    parentInfo.AddCellDependent(cell);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same-sheet dependent. It moves to the definition FindCustomNameRecord
                        // returns, or it is added to the pending entry and also stays here.
                        NameDefinition info = sheetModel.FindCustomNameRecord(name);
                        if (info == null)
                        {
                            info = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                        }
                        else
                        {
                            AddToSet(parentNameHash, info);
                            changeRefers.Add(cell);
                        }

                        if (info != null)
                        {
                            info.AddCellDependent(cell);
                        }
                    }
                }
                else
                {
                    // Without a sheet, the dependent is added to the ModelNameTable entry for this
                    // name on its own sheet and is not removed from this definition.
                    DefaultSheetDataModel model = cell.SheetModel;

                    NameDefinition info = (NameDefinition)model.ModelNameTable[this.Name];
                    if (info != null)
                    {
                        info.AddCellDependent(cell);
                    }
                }
            }
            foreach (CellCalc item in changeRefers)
            {
                RemoveCellDependent(item);
            }
        }

        if (rowDependents != null)
        {
            // Rows go through the same three cases as cells, with row.Sheet as the owning sheet.
            HashSet<RowCalc> changeReferences = new HashSet<RowCalc>();
            foreach (RowCalc row in rowDependents)
            {
                if (sheetModel != null)
                {
                    if (row.Sheet != sheetModel)
                    {
                        DefaultSheetDataModel model = row.Sheet;

                        NameDefinition info = model.FindModelScopeName(this.Name);

                        if (info == null)
                        {
                            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
                            if (parentInfo == null)
                            {
                                parentInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                            }
                            else
                            {
                                changeReferences.Add(row);
                                AddToSet(parentNameHash, parentInfo);
                            }
                            if (parentInfo != null)
                            {
                                parentInfo.AddRowDependent(row);
                            }
                        }
                        else
                        {
                            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
                            if (parentInfo != null)
                            {
                                info.AddRowDependent(row);
                                AddToSet(parentNameHash, info);
                                changeReferences.Add(row);
                            }
                            else
                            {
                                parentInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                                if (parentInfo != null)
                                {
                                    parentInfo.AddRowDependent(row);
                                }
                            }
                        }
                    }
                    else
                    {
                        NameDefinition info = sheetModel.FindCustomNameRecord(name);
                        if (info == null)
                        {
                            info = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                        }
                        else
                        {
                            AddToSet(parentNameHash, info);
                            changeReferences.Add(row);
                        }

                        if (info != null)
                        {
                            info.AddRowDependent(row);
                        }
                    }
                }
                else
                {
                    DefaultSheetDataModel model = row.Sheet;

                    NameDefinition info = (NameDefinition)model.ModelNameTable[this.Name];
                    if (info != null)
                        info.AddRowDependent(row);
                }
            }
            foreach (RowCalc item in changeReferences)
            {
                RemoveRowDependent(item);
            }
        }

        if (columnDependents != null)
        {
            // Columns go through the same cases, with column.SheetModel as the owning sheet.
            HashSet<ColumnCalc> changeColumns = new HashSet<ColumnCalc>();
            foreach (ColumnCalc column in columnDependents)
            {
                if (sheetModel != null)
                {
                    if (column.SheetModel != sheetModel)
                    {
                        DefaultSheetDataModel model = column.SheetModel;

                        NameDefinition info = model.FindModelScopeName(this.Name);

                        if (info == null)
                        {
                            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
                            if (parentInfo == null)
                            {
                                parentInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                            }
                            else
                            {
                                changeColumns.Add(column);
                                AddToSet(parentNameHash, parentInfo);
                            }
                            if (parentInfo != null)
                            {
                                parentInfo.AddColumnDependent(column);
                            }
                        }
                        else
                        {
                            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
                            if (parentInfo != null)
                            {
                                info.AddColumnDependent(column);
                                AddToSet(parentNameHash, info);
                                changeColumns.Add(column);
                            }
                            else
                            {
                                parentInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                                if (parentInfo != null)
                                {
                                    parentInfo.AddColumnDependent(column);
                                }
                            }
                        }
                    }
                    else
                    {
                        NameDefinition info = sheetModel.FindCustomNameRecord(name);
                        if (info == null)
                        {
                            info = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                        }
                        else
                        {
                            AddToSet(parentNameHash, info);
                            changeColumns.Add(column);
                        }
                        if (info != null)
                        {
                            info.AddColumnDependent(column);
                        }
                    }
                }
                else
                {
                    DefaultSheetDataModel model = column.SheetModel;

                    NameDefinition info = (NameDefinition)model.ModelNameTable[this.Name];
                    if (info != null)
                    {
                        info.AddColumnDependent(column);
                    }
                }
            }
            foreach (ColumnCalc item in changeColumns)
            {
                RemoveColumnDependent(item);
            }
        }

        if (customDependents != null)
        {
            // CalcLink dependents use link.Sheet.Model as their sheet, and otherwise go through
            // the same cases.
            HashSet<CalcLink> changeLinks = new HashSet<CalcLink>();
            foreach (CalcLink link in customDependents)
            {
                if (sheetModel != null)
                {
                    if (link.Sheet.Model != sheetModel)
                    {
                        DefaultSheetDataModel model = link.Sheet.Model;

                        NameDefinition info = model.FindModelScopeName(this.Name);

                        if (info == null)
                        {
                            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
                            if (parentInfo == null)
                            {
                                parentInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                            }
                            else
                            {
                                changeLinks.Add(link);
                                AddToSet(parentNameHash, parentInfo);
                            }
                            if (parentInfo != null)
                            {
                                parentInfo.AddCustomDependent(link);
                            }
                        }
                        else
                        {
                            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
                            if (parentInfo != null)
                            {
                                info.AddCustomDependent(link);
                                AddToSet(parentNameHash, info);
                                changeLinks.Add(link);
                            }
                            else
                            {
                                parentInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                                if (parentInfo != null)
                                {
                                    parentInfo.AddCustomDependent(link);
                                }
                            }
                        }
                    }
                    else
                    {
                        NameDefinition info = sheetModel.FindCustomNameRecord(name);
                        if (info == null)
                        {
                            info = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                        }
                        else
                        {
                            AddToSet(parentNameHash, info);
                            changeLinks.Add(link);
                        }
                        if (info != null)
                        {
                            info.AddCustomDependent(link);
                        }
                    }
                }
                else
                {
                    DefaultSheetDataModel model = link.Sheet.Model;

                    NameDefinition info = (NameDefinition)model.ModelNameTable[this.Name];
                    if (info != null)
                    {
                        info.AddCustomDependent(link);
                    }
                }
            }
            foreach (CalcLink item in changeLinks)
            {
                RemoveCustomDependent(item);
            }
        }
        // Each new owner resets calc flags, then clears dirty flags, then notifies its dependents,
        // which now include the ones moved to it.
        foreach (NameDefinition item in parentNameHash)
        {
            item.ResetCalcFlags();
            item.ClearDirtyFlags();
            item.NotifyDependents();
        }
    }

    /// <summary>
    /// Moves dependents from info into this definition. With a sheet, it takes all of info's
    /// dependents when info belongs to the same sheet, and otherwise only those whose own sheet is
    /// this sheet, then removes the taken ones from info. Without a sheet, it takes every dependent
    /// of info and strips each one from the ModelNameTable entry for this name in every sheet of
    /// datamodels. A null info does nothing. datamodels is read only in the branch without a sheet,
    /// and each of its elements must be a DefaultSheetDataModel.
    /// </summary>
    public void DetachFromSheets(NameDefinition info, ArrayList datamodels)
    {
        // One set is shared by all four kinds. The cell removal loop casts every element to
        // CellCalc, so it works only because cells are collected before any other kind; the later
        // loops filter with OfType.
        HashSet<object> childSubList = new HashSet<object>();
        if (info != null)
        {
            if (sheetModel != null)
            {
                if (info.cellDependents != null)
                {
                    foreach (CellCalc cell in info.cellDependents)
                    {
                        // When info is on the same sheet, every dependent is taken, whatever sheet
                        // the dependent itself is on.
                        if (info.Sheet == sheetModel)
                        {
                            AddCellDependent(cell);
                            childSubList.Add(cell);
                        }
                        else if (cell.SheetModel == sheetModel)
                        {
                            AddCellDependent(cell);
                            childSubList.Add(cell);
                        }
                    }
                    // Removal waits until after the loop because info.cellDependents is being
                    // enumerated above.
                    foreach (CellCalc cell in childSubList)
                    {
                        info.RemoveCellDependent(cell);
                    }
                }
                if (info.rowDependents != null)
                {
                    foreach (RowCalc row in info.rowDependents)
                    {
                        if (info.Sheet == sheetModel)
                        {
                            AddRowDependent(row);
                            childSubList.Add(row);
                        }
                        else if (row.Sheet == sheetModel)
                        {
                            AddRowDependent(row);
                            childSubList.Add(row);
                        }
                    }
                    foreach (RowCalc row in childSubList.OfType<RowCalc>())
                    {
                        info.RemoveRowDependent(row);
                    }
                }
                if (info.columnDependents != null)
                {
                    foreach (ColumnCalc column in info.columnDependents)
                    {
                        if (info.Sheet == sheetModel)
                        {
                            AddColumnDependent(column);
                            childSubList.Add(column);
                        }
                        else if (column.SheetModel == sheetModel)
                        {
                            AddColumnDependent(column);
                            childSubList.Add(column);
                        }
                    }
                    foreach (ColumnCalc column in childSubList.OfType<ColumnCalc>())
                    {
                        info.RemoveColumnDependent(column);
                    }
                }
                if (info.customDependents != null)
                {
                    foreach (CalcLink link in info.customDependents)
                    {
                        // The same two conditions as for the other kinds, written as one test.
                        if (info.Sheet == sheetModel || link.Sheet.Model == sheetModel)
                        {
                            AddCustomDependent(link);
                            childSubList.Add(link);
                        }
                    }
                    foreach (CalcLink link in childSubList.OfType<CalcLink>())
                    {
                        info.RemoveCustomDependent(link);
                    }
                }
            }
            else
            {
                if (info.cellDependents != null)
                {
                    // Each dependent is taken out of every sheet's model-table entry for this name
                    // and then added here.
                    foreach (CellCalc cell in info.cellDependents)
                    {
                        foreach (DefaultSheetDataModel sheet in datamodels)
                        {
                            NameDefinition parentInfo = (NameDefinition)sheet.ModelNameTable[this.name];

                            if (parentInfo != null)
                            {
                                parentInfo.RemoveCellDependent(cell);
                            }
                        }
                        AddCellDependent(cell);
                    }
                    // Every cell in info's set was added here, so the set is dropped whole instead
                    // of being emptied item by item.
                    info.cellDependents = null;
                }

                if (info.rowDependents != null)
                {
                    foreach (RowCalc row in info.rowDependents)
                    {
                        foreach (DefaultSheetDataModel sheet in datamodels)
                        {
                            NameDefinition parentInfo = (NameDefinition)sheet.ModelNameTable[this.name];

                            if (parentInfo != null)
                            {
                                parentInfo.RemoveRowDependent(row);
                            }
                        }
                        AddRowDependent(row);
                    }
                    info.rowDependents = null;
                }

                if (info.columnDependents != null)
                {
                    foreach (ColumnCalc column in info.columnDependents)
                    {
                        foreach (DefaultSheetDataModel sheet in datamodels)
                        {
                            NameDefinition parentInfo = (NameDefinition)sheet.ModelNameTable[this.name];

                            if (parentInfo != null)
                            {
                                parentInfo.RemoveColumnDependent(column);
                            }
                        }
                        AddColumnDependent(column);
                    }
                    info.columnDependents = null;
                }

                if (info.customDependents != null)
                {
                    foreach (CalcLink link in info.customDependents)
                    {
                        foreach (DefaultSheetDataModel sheet in datamodels)
                        {
                            NameDefinition parentInfo = (NameDefinition)sheet.ModelNameTable[this.name];

                            if (parentInfo != null)
                            {
                                parentInfo.RemoveCustomDependent(link);
                            }
                        }
                        AddCustomDependent(link);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds dependent ownership in four parallel blocks for cells, rows, columns and CalcLinks.
    /// With a sheet: if sheetModel.FindCustomNameRecord finds nothing, this definition's dependents
    /// are removed from the pending entry for the name; if it finds a definition, that definition's
    /// dependents whose sheet is this sheet move here. Without a sheet: a dependent whose own sheet
    /// has a model-scope definition of the name moves to it, and every dependent is removed from
    /// the ModelNameTable entry in each sheet of datamodels.
    /// </summary>
    public void ReattachToSheets(ArrayList datamodels)
    {
        // Filled only in the branches without a sheet, so only those branches end with
        // notifications.
        HashSet<NameDefinition> parentNameHash = new HashSet<NameDefinition>();
        if (sheetModel != null)
        {
            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
            NameDefinition pendingInfo = null;
            // No definition was found for this sheet, so the pending entry must stop holding this
            // definition's dependents.
            if (parentInfo == null)
            {
                if (cellDependents != null)
                {
                    pendingInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                    if (pendingInfo != null)
                    {
                        foreach (CellCalc cell in cellDependents)
                        {
                            pendingInfo.RemoveCellDependent(cell);
                        }
                    }
                }
            }
            else
            {
                if (parentInfo.cellDependents != null)
                {
                    // Moves are collected and applied after the loop, because
                    // parentInfo.cellDependents is being enumerated.
                    HashSet<CellCalc> removeRefers = new HashSet<CellCalc>();
                    foreach (CellCalc cell in parentInfo.cellDependents)
                    {
                        DefaultSheetDataModel model = cell.SheetModel;
                        if (model == sheetModel)
                        {
                            AddCellDependent(cell);
                            removeRefers.Add(cell);
                        }
                    }
                    foreach (CellCalc item in removeRefers)
                    {
                        parentInfo.RemoveCellDependent(item);
                    }
                }
            }
        }
        else
        {
            if (cellDependents != null)
            {
                HashSet<CellCalc> removeRefers = new HashSet<CellCalc>();
                foreach (CellCalc cell in cellDependents)
                {
                    DefaultSheetDataModel model2 = cell.SheetModel;
                    // A definition of the name on the dependent's own sheet takes the dependent
                    // away from this one.
                    NameDefinition parentInfo2 = model2.FindModelScopeName(name);
                    if (parentInfo2 != null)
                    {
                        parentInfo2.AddCellDependent(cell);
                        removeRefers.Add(cell);
                        AddToSet(parentNameHash, parentInfo2);
                    }

                    // Runs for every dependent, moved or not, so no sheet's model-table entry
                    // keeps it. datamodels must not be null whenever this definition has cell
                    // dependents here.
                    foreach (DefaultSheetDataModel model in datamodels)
                    {
                        NameDefinition sheetInfo = (NameDefinition)model.ModelNameTable[name];
                        if (sheetInfo != null)
                        {
                            sheetInfo.RemoveCellDependent(cell);
                        }
                    }
                }
                foreach (CellCalc item in removeRefers)
                {
                    RemoveCellDependent(item);
                }
            }
        }

        // Rows follow the same steps as cells, with row.Sheet as the owning sheet.
        if (sheetModel != null)
        {
            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
            NameDefinition pendingInfo = null;
            if (parentInfo == null)
            {
                if (rowDependents != null)
                {
                    pendingInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                    if (pendingInfo != null)
                    {
                        foreach (RowCalc row in rowDependents)
                        {
                            pendingInfo.RemoveRowDependent(row);
                        }
                    }
                }
            }
            else
            {
                if (parentInfo.rowDependents != null)
                {
                    HashSet<RowCalc> removeRefers = new HashSet<RowCalc>();
                    foreach (RowCalc row in parentInfo.rowDependents)
                    {
                        DefaultSheetDataModel model = row.Sheet;
                        if (model == sheetModel)
                        {
                            AddRowDependent(row);
                            removeRefers.Add(row);
                        }
                    }
                    foreach (RowCalc item in removeRefers)
                    {
                        parentInfo.RemoveRowDependent(item);
                    }
                }
            }
        }
        else
        {
            if (rowDependents != null)
            {
                HashSet<RowCalc> removeRefers = new HashSet<RowCalc>();
                foreach (RowCalc row in rowDependents)
                {
                    DefaultSheetDataModel model2 = row.Sheet;
                    NameDefinition parentInfo2 = model2.FindModelScopeName(name);
                    if (parentInfo2 != null)
                    {
                        parentInfo2.AddRowDependent(row);
                        removeRefers.Add(row);
                        AddToSet(parentNameHash, parentInfo2);
                    }

                    foreach (DefaultSheetDataModel model in datamodels)
                    {
                        NameDefinition sheetInfo = (NameDefinition)model.ModelNameTable[name];
                        if (sheetInfo != null)
                        {
                            sheetInfo.RemoveRowDependent(row);
                        }
                    }
                }
                foreach (RowCalc item in removeRefers)
                {
                    RemoveRowDependent(item);
                }
            }
        }

        // Columns follow the same steps, with column.SheetModel as the owning sheet.
        if (sheetModel != null)
        {
            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
            NameDefinition pendingInfo = null;
            if (parentInfo == null)
            {
                if (columnDependents != null)
                {
                    pendingInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                    if (pendingInfo != null)
                    {
                        foreach (ColumnCalc column in columnDependents)
                        {
                            pendingInfo.RemoveColumnDependent(column);
                        }
                    }
                }
            }
            else
            {
                if (parentInfo.columnDependents != null)
                {
                    HashSet<ColumnCalc> removeOwners = new HashSet<ColumnCalc>();
                    foreach (ColumnCalc column in parentInfo.columnDependents)
                    {
                        DefaultSheetDataModel model = column.SheetModel;
                        if (model == sheetModel)
                        {
                            AddColumnDependent(column);
                            removeOwners.Add(column);
                        }
                    }
                    foreach (ColumnCalc item in removeOwners)
                    {
                        parentInfo.RemoveColumnDependent(item);
                    }
                }
            }
        }
        else
        {
            if (columnDependents != null)
            {
                HashSet<ColumnCalc> removeOwners = new HashSet<ColumnCalc>();
                foreach (ColumnCalc column in columnDependents)
                {
                    DefaultSheetDataModel model2 = column.SheetModel;
                    NameDefinition parentInfo2 = model2.FindModelScopeName(name);
                    if (parentInfo2 != null)
                    {
                        parentInfo2.AddColumnDependent(column);
                        removeOwners.Add(column);
                        AddToSet(parentNameHash, parentInfo2);
                    }

                    foreach (DefaultSheetDataModel model in datamodels)
                    {
                        NameDefinition sheetInfo = (NameDefinition)model.ModelNameTable[name];
                        if (sheetInfo != null)
                        {
                            sheetInfo.RemoveColumnDependent(column);
                        }
                    }
                }
                foreach (ColumnCalc item in removeOwners)
                {
                    RemoveColumnDependent(item);
                }
            }
        }

        // CalcLinks follow the same steps, with link.Sheet.Model as the owning sheet.
        if (sheetModel != null)
        {
            NameDefinition parentInfo = sheetModel.FindCustomNameRecord(name);
            NameDefinition pendingInfo = null;
            if (parentInfo == null)
            {
                if (customDependents != null)
                {
                    pendingInfo = (NameDefinition)sheetModel.CalcSettingsStore.pendingNames[this.name];
                    if (pendingInfo != null)
                    {
                        foreach (CalcLink link in customDependents)
                        {
                            pendingInfo.RemoveCustomDependent(link);
                        }
                    }
                }
            }
            else
            {
                if (parentInfo.customDependents != null)
                {
                    HashSet<CalcLink> removeOwners = new HashSet<CalcLink>();
                    foreach (CalcLink link in parentInfo.customDependents)
                    {
                        DefaultSheetDataModel model = link.Sheet.Model;
                        if (model == sheetModel)
                        {
                            AddCustomDependent(link);
                            removeOwners.Add(link);
                        }
                    }
                    foreach (CalcLink item in removeOwners)
                    {
                        parentInfo.RemoveCustomDependent(item);
                    }
                }
            }
        }
        else
        {
            if (customDependents != null)
            {
                HashSet<CalcLink> removeOwners = new HashSet<CalcLink>();
                foreach (CalcLink link in customDependents)
                {
                    DefaultSheetDataModel model2 = link.Sheet.Model;
                    NameDefinition parentInfo2 = model2.FindModelScopeName(name);
                    if (parentInfo2 != null)
                    {
                        parentInfo2.AddCustomDependent(link);
                        removeOwners.Add(link);
                        AddToSet(parentNameHash, parentInfo2);
                    }

                    foreach (DefaultSheetDataModel model in datamodels)
                    {
                        NameDefinition sheetInfo = (NameDefinition)model.ModelNameTable[name];
                        if (sheetInfo != null)
                        {
                            sheetInfo.RemoveCustomDependent(link);
                        }
                    }
                }
                foreach (CalcLink item in removeOwners)
                {
                    RemoveCustomDependent(item);
                }
            }
        }
        foreach (NameDefinition item in parentNameHash)
        {
            item.ResetCalcFlags();
            item.ClearDirtyFlags();
            item.NotifyDependents();
        }
    }

    /// <summary>
    /// Calls Refresh on the sheet of each CalcLink dependent. Cell, row and column dependents are
    /// not touched.
    /// </summary>
    public void RefreshCustomDependents()
    {
        if (customDependents != null)
        {
            foreach (CalcLink link in customDependents)
            {
                link.Sheet.Refresh();
            }
        }
    }

    /// <summary>
    /// Passes false to each dependent's state setter for its kind: SetCellState for cells,
    /// SetLocked for rows, SetColumnState for columns and RegisterFormula at the link's index for
    /// CalcLinks. It also recurses into name dependents under the visitedNames guard. SetExpression
    /// calls it after storing the new tree, and the rebinding methods call it between
    /// ResetCalcFlags and NotifyDependents.
    /// </summary>
    public void ClearDirtyFlags()
    {
        if (cellDependents != null)
        {
            foreach (CellCalc cell in cellDependents)
            {
                cell.SetCellState(false);
            }
        }
        if (rowDependents != null)
        {
            foreach (RowCalc row in rowDependents)
            {
                row.SetLocked(false);
            }
        }
        if (columnDependents != null)
        {
            foreach (ColumnCalc column in columnDependents)
            {
                column.SetColumnState(false);
            }
        }
        if (nameDependents != null)
        {
            foreach (NameDefinition info in nameDependents)
            {
                // Guards against cycles among names; see the visitedNames field.
                if (!visitedNames.Contains(info))
                {
                    visitedNames.Add(info);
                    info.ClearDirtyFlags();
                    visitedNames.Remove(info);
                }
            }
        }
        if (customDependents != null)
        {
            foreach (CalcLink link in customDependents)
            {
                link.Sheet.RegisterFormula(link.Index, false);
            }
        }
    }

    /// <summary>
    /// The counterpart of ClearDirtyFlags with a second set of calls, each given false: SetCellFlag
    /// for cells, SetHidden for rows, SetColumnFlag for columns and ReleaseFormula at the link's
    /// index for CalcLinks. It walks name dependents recursively in the same way. SetExpression
    /// calls it before the tree is replaced.
    /// </summary>
    public void ResetCalcFlags()
    {
        if (cellDependents != null)
        {
            foreach (CellCalc cell in cellDependents)
            {
                cell.SetCellFlag(false);
            }
        }
        if (rowDependents != null)
        {
            foreach (RowCalc row in rowDependents)
            {
                row.SetHidden(false);
            }
        }
        if (columnDependents != null)
        {
            foreach (ColumnCalc column in columnDependents)
            {
                column.SetColumnFlag(false);
            }
        }
        if (nameDependents != null)
        {
            foreach (NameDefinition info in nameDependents)
            {
                // The entry is removed once the call returns, so a later walk from this instance
                // can visit the same child again.
                if (!visitedNames.Contains(info))
                {
                    visitedNames.Add(info);
                    info.ResetCalcFlags();
                    visitedNames.Remove(info);
                }
            }
        }
        if (customDependents != null)
        {
            foreach (CalcLink link in customDependents)
            {
                link.Sheet.ReleaseFormula(link.Index, false);
            }
        }
    }


    /// <summary>
    /// Creates the set on first use. HashSet.Add leaves the set unchanged when the link is already
    /// present.
    /// </summary>
    public void AddCustomDependent(CalcLink info)
    {
        if (customDependents == null)
            customDependents = new HashSet<CalcLink>();
        customDependents.Add(info);
    }
    /// <summary>
    /// Does nothing when the set was never created.
    /// </summary>
    public void RemoveCustomDependent(CalcLink info)
    {
        if (customDependents != null)
            customDependents.Remove(info);
    }
    /// <summary>
    /// Calls RemoveFromDirty on each CalcLink dependent; no other kind of dependent is touched.
    /// </summary>
    public void InvalidateCustomDependents()
    {
        if (customDependents != null)
        {
            foreach (CalcLink info in customDependents)
            {
                info.RemoveFromDirty();
            }
        }
    }

    /// <summary>
    /// Creates the set on first use and ignores a cell that is already present.
    /// </summary>
    public void AddCellDependent(CellCalc info)
    {
        if (cellDependents == null)
            cellDependents = new HashSet<CellCalc>();
        if (!cellDependents.Contains(info))
            cellDependents.Add(info);
    }

    public void RemoveCellDependent(CellCalc info)
    {
        if (cellDependents != null)
            cellDependents.Remove(info);
    }

    /// <summary>
    /// Creates the set on first use and ignores a row that is already present.
    /// </summary>
    public void AddRowDependent(RowCalc info)
    {
        if (rowDependents == null)
            rowDependents = new HashSet<RowCalc>();
        if (!rowDependents.Contains(info))
            rowDependents.Add(info);
    }

    public void RemoveRowDependent(RowCalc info)
    {
        if (rowDependents != null)
            rowDependents.Remove(info);
    }

    /// <summary>
    /// Creates the set on first use and ignores a column that is already present.
    /// </summary>
    public void AddColumnDependent(ColumnCalc info)
    {
        if (columnDependents == null)
            columnDependents = new HashSet<ColumnCalc>();
        if (!columnDependents.Contains(info))
            columnDependents.Add(info);
    }

    public void RemoveColumnDependent(ColumnCalc info)
    {
        if (columnDependents != null)
            columnDependents.Remove(info);
    }

    /// <summary>
    /// Registers a name whose expression refers to this one, so renames rewrite that name's tree
    /// and the recursive walks reach it.
    /// </summary>
    public void AddNameDependent(NameDefinition dependence)
    {
        if (nameDependents == null)
            nameDependents = new HashSet<NameDefinition>();
        nameDependents.Add(dependence);
    }

    public void RemoveNameDependent(NameDefinition dependence)
    {
        if (nameDependents != null)
            nameDependents.Remove(dependence);
    }

    /// <summary>
    /// Passes a change on to every dependent. Cells, columns and CalcLinks call UnregisterCalc,
    /// rows call Recalculate, and name dependents are notified recursively under the visitedNames
    /// guard. The rebinding methods call it last, after the flags have been reset and cleared.
    /// </summary>
    public void NotifyDependents()
    {
        if (cellDependents != null)
        {
            foreach (CellCalc cell in cellDependents)
            {
                cell.UnregisterCalc();
            }
        }
        if (rowDependents != null)
        {
            foreach (RowCalc row in rowDependents)
            {
                row.Recalculate();
            }
        }
        if (columnDependents != null)
        {
            foreach (ColumnCalc column in columnDependents)
            {
                column.UnregisterCalc();
            }
        }
        if (nameDependents != null)
        {
            foreach (NameDefinition info in nameDependents)
            {
                if (!visitedNames.Contains(info))
                {
                    visitedNames.Add(info);
                    info.NotifyDependents();
                    visitedNames.Remove(info);
                }
            }
        }
        if (customDependents != null)
        {
            foreach (CalcLink link in customDependents)
            {
                link.UnregisterCalc();
            }
        }
    }
}
#pragma warning restore 1591
