/*
 * Turns sheet custom names, the print area and print titles into defined-name entries for an Excel
 * save, and turns formula expressions into Excel formula text. CollectNameDefinitions fills a
 * caller-owned Hashtable. Along the way it calls OffsetExpression to shift references by the
 * header rows and columns that the save flags include, ContainsReference to decide whether a name
 * is sheet-bound, and CollectReferencedNames to record the names each formula uses. The
 * name-validity cache drawingSaveFlags and the CustomNameAliases map are shared across calls.
 * ContainsReference uses the static CellNotes set as a guard against cycles between names. The
 * remaining methods are export callbacks that unparse cell formulas, read default column widths,
 * register named styles and normalize rotation angles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Parser = FarPoint.Win.Spread.Model.Parser;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier,
    JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized,
    JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2,
    JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel,
    ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport,
    JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Adds one entry to definedNames for each acceptable custom name the iterator yields, keyed by
    /// the name or by the name plus sheetIndex. After that it adds the sheet's print area and print
    /// titles, keyed by their name plus sheetIndex. Custom-name entries are five-element arrays:
    /// scope sheet index (-1 for workbook scope), exported name, formula text, comment, and the
    /// list of names the formula references. Print entries hold only the first three of these.
    /// </summary>
    private void CollectNameDefinitions(IEnumerator iterator, Parser parser, ISheetDataModel dataModel, Hashtable definedNames, SheetView sheetView, short sheetIndex, bool collectModelScopeNameAsWell)
    {
        // If the model lacks the enhanced name interface, nothing is collected at all, not even
        // the print area or print titles.
        IEnhancedCustomNameSupport customNameSupport = dataModel as IEnhancedCustomNameSupport;
        if (iterator == null || customNameSupport == null)
        {
            return;
        }
        // The passed parser is reconfigured here and keeps these settings after return; every
        // Unparse call below depends on them.
        parser.IsExcel12 = true;
        parser.Source = customNameSupport as INameSupport;
        // When the compatibility flag puts the column header rows into the saved grid, absolute
        // row references must move down by that many rows.
        int headerOffsetRow = 0;
        if (IsSaveCompatibilityFlagSet())
        {
            headerOffsetRow = sheetView.ColumnHeader.RowCount;
        }
        // Likewise, the styles flag adds the row header columns, so absolute column references
        // move right by that many columns.
        int headerOffsetColumn = 0;
        if (IsSaveStylesFlagSet())
        {
            headerOffsetColumn = sheetView.RowHeader.ColumnCount;
        }
        ExcelHelper excelHelper = Helper;

        // The whole custom-name loop runs only when this check passes; the print area and print
        // title sections below run either way.
        if (NeedsNameSanitizing())
            while (iterator.MoveNext())
            {
                string name = (string)iterator.Current;
                // drawingSaveFlags caches the IsValidName verdict per name, so each name is
                // validated once and a name already rejected is skipped on later sheets too.
                if (drawingSaveFlags.ContainsKey(name))
                {
                    if (!drawingSaveFlags[name])
                    {
                        continue;
                    }
                }
                else
                {
                    bool accept = IsValidName(name, true);
                    drawingSaveFlags.Add(name, accept);
                    if (!accept)
                    {
                        continue;
                    }
                }
                // With collectModelScopeNameAsWell the workbook-level definition and comment are
                // read; otherwise the sheet-level ones are read.
                object cust = collectModelScopeNameAsWell ? customNameSupport.GetModelScopeCustomName(name) : ((ICustomNameSupport)customNameSupport).GetCustomName(name);
                string comment = collectModelScopeNameAsWell ? customNameSupport.GetModelScopeCustomNameComment(name) : customNameSupport.GetCustomNameComment(name);

                string n;
                // The alias, when present, replaces the name that is exported, looked up by
                // HasScopeName, tested for built-in status and used as the key.
                if (CustomNameAliases.TryGetValue(name, out n))
                {
                    name = n;
                }
                Expression expr = cust as Expression;
                // The expression is rebuilt with header offsets applied and any aliased names
                // inside it renamed; a value that is not an Expression ends up null and is
                // skipped.
                expr = OffsetExpression(expr, headerOffsetColumn, headerOffsetRow);

                if (expr != null)
                {
                    bool containsReference = ContainsReference(expr, dataModel);
                    bool containsName = Parser.HasScopeName(customNameSupport, name);

                    // addIndex makes the key sheet-specific, so the same name can exist once per
                    // sheet. Example: name Total on sheet 3 with addIndex gets key "Total3";
                    // without addIndex the key is just "Total", and the first sheet to add it
                    // wins.
                    bool addIndex = (collectModelScopeNameAsWell || containsReference && !containsName);

                    // Names Excel reserves as built-ins get the "_xlnm." prefix, so both the
                    // stored name and the key carry it.
                    if (excelHelper.GetBuiltInDefinedNameCode(name) >= 0)
                    {
                        name = "_xlnm." + name;
                    }

                    //when containsReference == true AND containsName == true, we are dealing with worksheet scope named
                    // formula that has a range reference, the following if prevents the if from evaluating to add
                    // in the same defined name as a model scope name
                    if (!(collectModelScopeNameAsWell == false && containsReference == true && containsName == true))
                    {
                        // Contains is checked before Add because Hashtable.Add throws on a
                        // duplicate key; a later duplicate is silently dropped.
                        if ((addIndex && !definedNames.Contains(name + sheetIndex.ToString())) ||
                            (!addIndex && !definedNames.Contains(name)))
                        {
                            object[] definedName = new object[5];
                            // Scope is the sheet index when the name is workbook-level or refers
                            // to cells; a pure value formula gets -1, which marks workbook scope.
                            definedName[0] = (collectModelScopeNameAsWell || containsReference) ? sheetIndex : (short)-1;
                            definedName[4] = new List<string>();
                            // The expression is walked for referenced names before it is unparsed,
                            // filling the list stored at index 4.
                            CollectReferencedNames(expr, (List<string>)definedName[4]);
                            definedName[1] = name;
                            definedName[2] = parser.Unparse(expr, 0, 0, false);
                            definedName[3] = comment;
                            if (addIndex)
                            {
                                definedNames.Add(name + sheetIndex.ToString(), definedName);
                            }
                            else
                            {
                                definedNames.Add(name, definedName);
                            }
                        }
                    }
                }
            }

        // DataOnly saves skip both the print area and the print titles.
        bool noArea = (saveFlags & ExcelSaveFlags.DataOnly) == ExcelSaveFlags.DataOnly ? true : false;
        if (sheetView.PrintInfo != null && sheetView.PrintInfo.PrintType == PrintType.CellRange && !noArea)
        {
            // A print area is written only if at least one bound is set; all four being -1 means
            // no explicit range.
            if (sheetView.PrintInfo.RowStart != -1 || sheetView.PrintInfo.RowEnd != -1
                || sheetView.PrintInfo.ColStart != -1 || sheetView.PrintInfo.ColEnd != -1)
            {
                int firstRow = sheetView.PrintInfo.RowStart;
                // Counts come from inclusive bounds before the header offset is applied. Example:
                // RowStart 4, RowEnd 9 gives 6 rows, and with 2 header rows firstRow becomes 6. A
                // start of -1 leaves both start and count at -1.
                int rowCount = firstRow == -1 ? -1 : sheetView.PrintInfo.RowEnd - firstRow + 1;
                if (firstRow > -1) firstRow = firstRow + headerOffsetRow;
                int firstRowCount = rowCount;

                int firstColumn = sheetView.PrintInfo.ColStart;
                int columnCount = firstColumn == -1 ? -1 : sheetView.PrintInfo.ColEnd - firstColumn + 1;
                if (firstColumn > -1) firstColumn = firstColumn + headerOffsetColumn;
                int firstColumnCount = columnCount;

                ExternalRangeExpression range = new ExternalRangeExpression(sheetView.DataModel, firstRow, firstColumn, rowCount, columnCount);
                string printArea = PrintAreaName; // "_xlnm.Print_Area";
                Expression customNameExpression = sheetView.GetCustomName("Print_Area");
                bool duplicateNameExpression = false;
                // An existing Print_Area custom name with an identical range is treated as already
                // covering it, so no second entry is produced from PrintInfo.
                if (customNameExpression != null
                    && (customNameExpression) is ExternalRangeExpression)
                {
                    ExternalRangeExpression existingNameExpression = (ExternalRangeExpression)customNameExpression;
                    duplicateNameExpression = existingNameExpression.Row == range.Row &&
                    existingNameExpression.Column == range.Column &&
                    existingNameExpression.RowCount == range.RowCount &&
                    existingNameExpression.ColumnCount == range.ColumnCount &&
                    existingNameExpression.Source == range.Source &&
                    existingNameExpression.RowRelative == range.RowRelative &&
                    existingNameExpression.ColumnRelative == range.ColumnRelative;
                }

                if (!duplicateNameExpression)
                {
                    object[] definedName = new object[3];
                    definedName[0] = sheetIndex;
                    definedName[1] = printArea;
                    definedName[2] = parser.Unparse(range, 0, 0, false);

                    // The indexer assignment replaces any entry under the same key instead of
                    // throwing as Add would.
                    definedNames[printArea + sheetIndex.ToString()] = definedName;
                }
            }
        }
        if (sheetView.PrintInfo != null && !noArea)
        {
            int firstRepeatRow = -1;
            int repeatRowCount = -1;
            int firstRepeatColumn = -1;
            int repeatColumnCount = -1;

            // Fills the repeat row and column ranges; values left at -1 mean no repeated rows or
            // columns.
            GetPrintTitleRange(sheetView, true, ref firstRepeatRow, ref firstRepeatColumn, ref repeatRowCount, ref repeatColumnCount);

            if (firstRepeatRow > -1)
            {
                firstRepeatRow += headerOffsetRow;
            }
            if (firstRepeatColumn > -1)
            {
                firstRepeatColumn += headerOffsetColumn;
            }

            // A Print_Titles custom name with the same row and column bounds suppresses the
            // generated entry; a missing or non-range name never does.
            ExternalRangeExpression customName = sheetView.GetCustomName("Print_Titles") as ExternalRangeExpression;
            if (customName == null ||
                customName.Row != firstRepeatRow ||
                customName.Column != firstRepeatColumn ||
                customName.RowCount != repeatRowCount ||
                customName.ColumnCount != repeatColumnCount)
            {
                // Passing -1 for the other axis and its count makes these whole-row and
                // whole-column ranges respectively.
                ExternalRangeExpression referenceRow = firstRepeatRow != -1 ? new ExternalRangeExpression(sheetView.DataModel, firstRepeatRow, -1, repeatRowCount, -1) : null;
                ExternalRangeExpression referenceColumn = firstRepeatColumn != -1 ? new ExternalRangeExpression(sheetView.DataModel, -1, firstRepeatColumn, -1, repeatColumnCount) : null;

                string printTitle = PrintTitlesName; // "_xlnm.Print_Titles";

                if (referenceRow != null || referenceColumn != null)
                {
                    object[] definedName = new object[3];
                    definedName[0] = sheetIndex;
                    definedName[1] = printTitle;
                    if (referenceRow != null)
                    {
                        definedName[2] = parser.Unparse(referenceRow, 0, 0, false);
                    }
                    if (referenceColumn != null)
                    {
                        // When both parts exist, Excel's union form is produced: the row part, a
                        // comma, then the column part; with only columns, the column part alone.
                        definedName[2] += (referenceRow != null ? "," + parser.Unparse(referenceColumn, 0, 0, false) : parser.Unparse(referenceColumn, 0, 0, false));
                    }

                    definedNames[printTitle + sheetIndex.ToString()] = definedName;
                }
            }
        }
    }

    /// <summary>
    /// Recursively appends every name referenced in the tree, in left-to-right order. Duplicates
    /// are kept, and node kinds not listed here (such as cell or range references) add nothing.
    /// </summary>
    private void CollectReferencedNames(Expression expression, List<string> definedNames)
    {
        if (expression == null)
        {
            return;
        }
        if (expression is NameExpression)
        {
            definedNames.Add(((NameExpression)expression).Name);
        }
        else if (expression is ExternalNameExpression)
        {
            definedNames.Add(((ExternalNameExpression)expression).Name);
        }
        else if (expression is ParenthesesExpression)
        {
            ParenthesesExpression parneExp = (ParenthesesExpression)expression;
            CollectReferencedNames(parneExp.Arg, definedNames);
        }
        else if (expression is FunctionExpression)
        {
            FunctionExpression funcExp = (FunctionExpression)expression;
            int argCount = funcExp.ArgCount;
            for (int i = 0; i < argCount; ++i)
            {
                CollectReferencedNames(funcExp.GetArg(i), definedNames);
            }
        }
        else if (expression is BinaryOperatorExpression)
        {

            BinaryOperatorExpression bOpExp = (BinaryOperatorExpression)expression;
            CollectReferencedNames(bOpExp.Arg0, definedNames);
            CollectReferencedNames(bOpExp.Arg1, definedNames);
        }
        else if (expression is MultiRangeExpression)
        {
            MultiRangeExpression multiExp = (MultiRangeExpression)expression;
            CollectReferencedNames(multiExp.FirstReference, definedNames);
            CollectReferencedNames(multiExp.LastReference, definedNames);
        }
        else if (expression is UnaryOperatorExpression)
        {
            UnaryOperatorExpression ueOpExp = (UnaryOperatorExpression)expression;
            CollectReferencedNames(ueOpExp.Arg, definedNames);
        }
    }

    /// <summary>
    /// Reports whether the tree contains any cell or range reference, following names into their
    /// definitions. Calls through a function stop at the first argument that has one; unknown node
    /// kinds give false.
    /// </summary>
    internal static bool ContainsReference(Expression expression, ISheetDataModel dataModel)
    {
        if (expression == null)
        {
            return false;
        }
        if (expression is ReferenceExpression)
        {
            return true;
        }
        else if (expression is NameExpression)
        {
            NameExpression nameExp = (NameExpression)expression;
            if (dataModel is ICustomNameSupport)
            {
                // The entry being expanded is held in CellNotes for the duration of the recursive
                // call. A name that refers back to itself, directly or through others, then yields
                // false instead of recursing without end.
                DefaultSheetDataModel.NameEntry candidate = new DefaultSheetDataModel.NameEntry(nameExp.Name, null);
                if (!CellNotes.Contains(candidate))
                {
                    CellNotes.Add(candidate);
                    bool returnValue = ContainsReference(((ICustomNameSupport)dataModel).GetCustomName(nameExp.Name), dataModel);
                    // Removing the entry afterwards lets the same name be followed again on
                    // another branch or in a later call.
                    CellNotes.Remove(candidate);

                    return returnValue;
                }
            }
            // A name is treated as having no reference when the model cannot resolve custom names
            // or the name is already being expanded.
            return false;
        }
        else if (expression is ExternalNameExpression)
        {
            ExternalNameExpression nameExp = (ExternalNameExpression)expression;
            if (nameExp.Source is IEnhancedCustomNameSupport)
            {
                DefaultSheetDataModel.NameEntry candidate = new DefaultSheetDataModel.NameEntry(nameExp.Name, nameExp.Source);
                if (!CellNotes.Contains(candidate))
                {
                    CellNotes.Add(candidate);
                    // An external name is resolved at workbook level in its own source, while the
                    // recursion keeps the caller's dataModel for nested plain names.
                    bool returnValue = ContainsReference(((IEnhancedCustomNameSupport)nameExp.Source).GetModelScopeCustomName(nameExp.Name), dataModel);
                    CellNotes.Remove(candidate);

                    return returnValue;
                }
            }
            return false;
        }
        else if (expression is ParenthesesExpression)
        {
            ParenthesesExpression parneExp = (ParenthesesExpression)expression;
            return ContainsReference(parneExp.Arg, dataModel);
        }
        else if (expression is FunctionExpression)
        {
            FunctionExpression funcExp = (FunctionExpression)expression;
            int argCount = funcExp.ArgCount;
            for (int i = 0; i < argCount; ++i)
            {
                if (ContainsReference(funcExp.GetArg(i), dataModel))
                {
                    return true;
                }
            }
        }
        else if (expression is BinaryOperatorExpression)
        {

            BinaryOperatorExpression bOpExp = (BinaryOperatorExpression)expression;
            if (ContainsReference(bOpExp.Arg0, dataModel))
            {
                return true;
            }
            return ContainsReference(bOpExp.Arg1, dataModel);
        }
        else if (expression is MultiRangeExpression)
        {
            MultiRangeExpression multiExp = (MultiRangeExpression)expression;
            if (ContainsReference(multiExp.FirstReference, dataModel))
            {
                return true;
            }
            return ContainsReference(multiExp.LastReference, dataModel);
        }
        else if (expression is UnaryOperatorExpression)
        {
            UnaryOperatorExpression ueOpExp = (UnaryOperatorExpression)expression;
            return ContainsReference(ueOpExp.Arg, dataModel);
        }
        return false;
    }


    /// <summary>
    /// Returns the Excel formula text of a cell expression, relative to the given column and row;
    /// any value that is not an Expression yields an empty string.
    /// </summary>
    public string ExcelGetCellFormulaString(object expression, int column, int row)
    {
        Expression expr = expression as Expression;
        if (expr == null)
        {
            return string.Empty;
        }

        // A fresh parser is created per call, so the shared parser configured in
        // CollectNameDefinitions is left untouched.
        Parser p = new Parser();
        p.IsExcel12 = true;
        p.Flagged = true;
        return p.Unparse(expr, column, row, false);
    }

    /// <summary>
    /// Returns a copy of the tree with absolute references shifted by the header offsets and
    /// aliased names renamed. Unchanged subtrees and leaf kinds are returned as the same objects.
    /// The original tree is never modified.
    /// </summary>
    private Expression OffsetExpression(Expression root, int headerOffsetColumn, int headerOffsetRow)
    {
        if (root == null)
        {
            return null;
        }

        // Name renaming happens before the flag check below, so aliases apply even when no offsets
        // are in effect.
        if (root is NameExpression)
        {
            String rootValue = null;
            if (CustomNameAliases.TryGetValue(((NameExpression)root).Name, out rootValue))
            {
                return new NameExpression(rootValue);
            }
            return root;
        }
        else if (root is ExternalNameExpression)
        {
            String rootValue = null;
            if (CustomNameAliases.TryGetValue(((ExternalNameExpression)root).Name, out rootValue))
            {
                return new ExternalNameExpression(((ExternalNameExpression)root).Source, rootValue);
            }
            return root;
        }
        // With neither header flag set, or a negative offset, references are returned unshifted.
        if (!(IsSaveStylesFlagSet() || IsSaveCompatibilityFlagSet()) || headerOffsetRow < 0 || headerOffsetColumn < 0)
        {
            return root;
        }
        
        Expression columnOffsetExpression = null;
        
        if (root is CellExpression)
        {
            CellExpression cellRoot = (CellExpression)(Expression)root;
            // Only absolute coordinates move; relative ones are already offsets and stay as they
            // are. A negative absolute coordinate becomes -1, an entire row or column. Example:
            // absolute row 3 with 2 header rows becomes row 5.
            columnOffsetExpression = new CellExpression(
                (cellRoot.Row < 0 && !cellRoot.RowRelative) ? -1 : (cellRoot.RowRelative ? cellRoot.Row : cellRoot.Row + headerOffsetRow),
                (cellRoot.Column < 0 && !cellRoot.ColumnRelative) ? -1 : (cellRoot.ColumnRelative ? cellRoot.Column : cellRoot.Column + headerOffsetColumn),
                cellRoot.RowRelative,
                cellRoot.ColumnRelative);
        }
        else if (root is RangeExpression)
        {
            RangeExpression rangeRoot = (RangeExpression)(Expression)root;
            columnOffsetExpression = new RangeExpression(
                (rangeRoot.Row < 0 && !rangeRoot.RowRelative) ? -1 : (rangeRoot.RowRelative ? rangeRoot.Row : rangeRoot.Row + headerOffsetRow),
                (rangeRoot.Column < 0 && !rangeRoot.ColumnRelative) ? -1 : (rangeRoot.ColumnRelative ? rangeRoot.Column : rangeRoot.Column + headerOffsetColumn),
                rangeRoot.RowCount,
                rangeRoot.ColumnCount,
                rangeRoot.RowRelative,
                rangeRoot.ColumnRelative);
        }
        else if (root is BinaryOperatorExpression)
        {
            BinaryOperatorExpression root1 = (BinaryOperatorExpression)(Expression)root;
            Expression arg1 = OffsetExpression(root1.Arg0, headerOffsetColumn, headerOffsetRow);
            Expression arg0 = OffsetExpression(root1.Arg1, headerOffsetColumn, headerOffsetRow);
            // arg1 holds the shifted left operand and arg0 the right one, so operand order is
            // preserved.
            columnOffsetExpression = new BinaryOperatorExpression(root1.Operator, arg1, arg0);
        }
        else if (root is MultiRangeExpression)
        {
            MultiRangeExpression root2 = (MultiRangeExpression)(Expression)root;
            Expression first = OffsetExpression(root2.FirstReference, headerOffsetColumn, headerOffsetRow);
            Expression last = OffsetExpression(root2.LastReference, headerOffsetColumn, headerOffsetRow);
            columnOffsetExpression = new MultiRangeExpression(first, last);
        }
        else if (root is FunctionExpression)
        {
            FunctionExpression root3 = (FunctionExpression)(Expression)root;
            int argCount = root3.ArgCount;
            Expression[] args = new Expression[argCount];
            for (int i = 0; i < argCount; ++i)
            {
                args[i] = OffsetExpression(root3.GetArg(i), headerOffsetColumn, headerOffsetRow);
            }
            // If neither Function nor FunctionName is set, the result stays null and the function
            // node is dropped from the returned tree.
            if (root3.Function != null)
            {
                columnOffsetExpression = new FunctionExpression(root3.Function, args);
            }
            else if (root3.FunctionName != null)
            {
                columnOffsetExpression = new FunctionExpression(root3.FunctionName, args);
            }
        }
        else if (root is ParenthesesExpression)
        {
            ParenthesesExpression root6 = (ParenthesesExpression)(Expression)root;
            Expression arg2 = OffsetExpression(root6.Arg, headerOffsetColumn, headerOffsetRow);
            columnOffsetExpression = new ParenthesesExpression(arg2);
        }
        else if (root is UnaryOperatorExpression)
        {
            UnaryOperatorExpression root4 = (UnaryOperatorExpression)(Expression)root;
            Expression arg3 = OffsetExpression(root4.Arg, headerOffsetColumn, headerOffsetRow);
            columnOffsetExpression = new UnaryOperatorExpression(root4.Operator, arg3);
        }
        else if (root is ExternalCellExpression)
        {
            ExternalCellExpression extCellRoot = (ExternalCellExpression)(Expression)root;
            if (extCellRoot.Source is ISheetDataModel)
            {
                ISheetDataModel dataModel = (extCellRoot.Source as ISheetDataModel);
                // References to another sheet use that sheet's own header counts, found by
                // matching its data model among the control's sheets.
                foreach (SheetView sView in spreadControl.Sheets)
                {
                    if (sView.DataModel == dataModel)
                    {
                        int origRowOffset = headerOffsetRow;
                        int origColOffset = headerOffsetColumn;

                        headerOffsetRow = 0;
                        headerOffsetColumn = 0;

                        if (IsSaveCompatibilityFlagSet())
                            headerOffsetRow = sView.ColumnHeader.RowCount;
                        if (IsSaveStylesFlagSet())
                            headerOffsetColumn = sView.RowHeader.ColumnCount;

                        // Absolute parts get the target sheet's offset. Relative parts get the
                        // difference between the target's offset and the current sheet's. Example:
                        // current sheet 1 header row, target 3, relative row 0 becomes 2.
                        columnOffsetExpression = new ExternalCellExpression(extCellRoot.Source,
                            (extCellRoot.Row < 0 && !extCellRoot.RowRelative) ? -1 : (extCellRoot.RowRelative ? extCellRoot.Row + headerOffsetRow - origRowOffset : extCellRoot.Row + headerOffsetRow),
                            (extCellRoot.Column < 0 && !extCellRoot.ColumnRelative) ? -1 : (extCellRoot.ColumnRelative ? extCellRoot.Column + headerOffsetColumn - origColOffset : extCellRoot.Column + headerOffsetColumn),
                            extCellRoot.RowRelative,
                            extCellRoot.ColumnRelative);

                        return columnOffsetExpression;
                    }
                }

                // If no sheet owns the referenced model, the reference is returned unshifted.
                return root;
            }
            else
            {
                // Sources that are not sheet data models are left as they are.
                columnOffsetExpression = root;
            }
        }
        else if (root is ExternalRangeExpression)
        {
            ExternalRangeExpression extRangeRoot = (ExternalRangeExpression)(Expression)root;
            if (extRangeRoot.Source is ISheetDataModel)
            {
                ISheetDataModel dataModel = (extRangeRoot.Source as ISheetDataModel);
                foreach (SheetView sView in spreadControl.Sheets)
                {
                    if (sView.DataModel == dataModel)
                    {
                        int origRowOffset = headerOffsetRow;
                        int origColOffset = headerOffsetColumn;

                        headerOffsetRow = 0;
                        headerOffsetColumn = 0;
                        if (IsSaveCompatibilityFlagSet())
                            headerOffsetRow = sView.ColumnHeader.RowCount;
                        if (IsSaveStylesFlagSet())
                            headerOffsetColumn = sView.RowHeader.ColumnCount;

                        columnOffsetExpression = new ExternalRangeExpression(extRangeRoot.Source,
                            (extRangeRoot.Row < 0 && !extRangeRoot.RowRelative) ? -1 : (extRangeRoot.RowRelative ? extRangeRoot.Row + headerOffsetRow - origRowOffset : extRangeRoot.Row + headerOffsetRow),
                            (extRangeRoot.Column < 0 && !extRangeRoot.ColumnRelative) ? -1 : (extRangeRoot.ColumnRelative ? extRangeRoot.Column + headerOffsetColumn - origColOffset : extRangeRoot.Column + headerOffsetColumn),
                            extRangeRoot.RowCount,
                            extRangeRoot.ColumnCount,
                            extRangeRoot.RowRelative,
                            extRangeRoot.ColumnRelative);

                        return columnOffsetExpression;
                    }
                }

                return root;
            }
            else
            {
                columnOffsetExpression = root;
            }
        }
        else
        {
            columnOffsetExpression = root;
        }
        return columnOffsetExpression;
    }

    /// <summary>
    /// Reports the sheet's default column width, the column axis size for index -1, cast to short.
    /// </summary>
    public bool ExcelGetDefColWidthXML(short sheet, ref short xml)
    {
        xml = (short)(this.spreadControl.Sheets[(int)sheet].ColumnAxisModel.GetSize(-1));

        return true;
    }

    /// <summary>
    /// Switches the control to collapsed borders; it always reports success and is a no-op when
    /// there is no control.
    /// </summary>
    public bool ExcelXML()
    {
        if (this.spreadControl != null)
            this.spreadControl.BorderCollapse = BorderCollapse.Collapse;
        return true;
    }

    /// <summary>
    /// Converts an XML style into a named style and registers it with the control, or with the
    /// active sheet when there is no control. Always returns true.
    /// </summary>
    public bool ExcelSetStyle(ExcelXMLStyle cell, string sStyleName, int id)
    {
        StyleInfo fpCell = CreateStyleInfo(cell);
        // Unnamed styles get a generated name from their id and are recorded in NamedStyleNames.
        // Id 0 also becomes the default style and sets the control's font.
        if (sStyleName == null || sStyleName.Length == 0)
        {
            sStyleName = BuildSheetName(id);
            NamedStyleNames.Add(sStyleName);
            if (id == 0)
            {
                DefaultStyleName = sStyleName;
                if (this.spreadControl != null)
                    this.spreadControl.Font = fpCell.Font;
            }
        }
        NamedStyle n = new NamedStyle(sStyleName, null, fpCell);
        // Only the style with id 0 inherits from "DataAreaDefault"; all others have no parent.
        if (id == 0)
            n.Parent = "DataAreaDefault";
        if (this.spreadControl != null)
            this.spreadControl.NamedStyles.Add(n);
        else if (this.activeSheet != null)
        {
            // The sheet's collection is created on first use so the Add below has a target.
            if (this.activeSheet.NamedStyles == null)
            {
                this.activeSheet.NamedStyles = new NamedStyleCollection();
            }
            this.activeSheet.NamedStyles.Add(n);
        }

        return true;
    }

    /// <summary>
    /// Parses a rotation angle and folds values beyond ±90 back into range. Example: 120 gives -30
    /// and -120 gives 30. Text that does not parse gives 0.
    /// </summary>
    private double ParseRotationAngle(string sVal)
    {
        double d = 0;
        try
        {
            d = double.Parse(sVal);
        }
        catch
        {
            return d;
        }
        if (d > 90)
            return (90 - d);
        else if (d < -90)
            return (-90 - d);
        return d;
    }
}
