/*
 * Bridges Spread sheets and Excel import and export data, covering three areas: formula expression
 * trees, cell styles, and default or per-index row and column sizes. The formula helpers walk an
 * Expression tree recursively by node type. They collect names, detect whether any cell reference
 * is reachable (expanding custom names along the way), unparse a formula, or rebuild the tree with
 * references moved by header offsets and names swapped through nameReplacements. ExcelSetStyle
 * turns each parsed XML style into a StyleInfo through CreateStyleInfo and CreateBorderSide, then
 * registers it as a NamedStyle on the control or on the single sheetView. The size methods read or
 * write the default axis size (index -1) and scale it by RowEmuFactor or ColumnEmuFactor against
 * 72.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Appends, in depth-first left-to-right order, the name of every NameExpression and
    /// ExternalNameExpression reachable through parentheses, function arguments, binary,
    /// multi-range and unary nodes. The caller owns the list, which is never cleared, and repeated
    /// names are added again each time. Unlike ContainsCellReference, a name is not expanded into
    /// its definition, so names used only inside another name's formula are not collected.
    /// Reference and literal nodes add nothing.
    /// </summary>
    void CollectNameReferences(Expression expression, List<string> names)
    {
        if (expression == null)
        {
            return;
        }
        if ((object)expression is NameExpression)
        {
            names.Add(((NameExpression)((object)expression)).Name);
            return;
        }
        // External names are recorded by name only, so a local name and an external name with the
        // same text both appear as that text.
        if ((object)expression is ExternalNameExpression)
        {
            names.Add(((ExternalNameExpression)((object)expression)).Name);
            return;
        }
        if ((object)expression is ParenthesesExpression)
        {
            ParenthesesExpression parentheses = (ParenthesesExpression)((object)expression);
            this.CollectNameReferences(parentheses.Arg, names);
        }
        else
        {
            if ((object)expression is FunctionExpression)
            {
                FunctionExpression function = (FunctionExpression)((object)expression);
                int argCount = function.ArgCount;
                for (int index = 0; index < argCount; index++)
                {
                    this.CollectNameReferences(function.GetArg(index), names);
                }
                return;
            }
            // A binary node adds Arg0's names before Arg1's, so the list follows the formula's
            // reading order.
            if ((object)expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binary = (BinaryOperatorExpression)((object)expression);
                this.CollectNameReferences(binary.Arg0, names);
                this.CollectNameReferences(binary.Arg1, names);
            }
            else if ((object)expression is MultiRangeExpression)
            {
                MultiRangeExpression multiRange = (MultiRangeExpression)((object)expression);
                this.CollectNameReferences(multiRange.FirstReference, names);
                this.CollectNameReferences(multiRange.LastReference, names);
            }
            else if ((object)expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unary = (UnaryOperatorExpression)((object)expression);
                this.CollectNameReferences(unary.Arg, names);
            }
        }
    }

    /// <summary>
    /// Reports whether the expression reaches any ReferenceExpression, looking through name
    /// definitions as well as operators and function arguments. For example, SUM(Total) where the
    /// custom name Total is defined as A1:A3 returns true, because the name is resolved through the
    /// model and its definition is searched in turn. Literals and unknown node types give false.
    /// </summary>
    internal static bool ContainsCellReference(Expression expression, ISheetDataModel model)
    {
        if (expression == null)
        {
            return false;
        }
        // Any reference node ends the search at once with true, without checking its coordinates.
        if ((object)expression is ReferenceExpression)
        {
            return true;
        }
        if ((object)expression is NameExpression)
        {
            NameExpression name = (NameExpression)((object)expression);
            // A local name is only expanded when the model supports custom names; otherwise it
            // counts as containing no reference.
            if ((object)model is ICustomNameSupport)
            {
                // The key uses a null source for local names, so it cannot collide with the key of
                // an external name of the same text.
                DefaultSheetDataModel.NameKey key = new DefaultSheetDataModel.NameKey(name.Name, null);
                // noteEntries is static and holds every name currently being expanded further up
                // the call stack. A name that refers back to itself, directly or through other
                // names, is found here and that branch yields false instead of recursing without
                // end.
                if (!SpreadExcelBridge.noteEntries.Contains(key))
                {
                    SpreadExcelBridge.noteEntries.Add(key);
                    bool result = SpreadExcelBridge.ContainsCellReference(((ICustomNameSupport)((object)model)).GetCustomName(name.Name), model);
                    // The key is removed after the lookup, so the same name can be expanded again
                    // later in a sibling branch or another call.
                    SpreadExcelBridge.noteEntries.Remove(key);
                    return result;
                }
            }
            return false;
        }
        if ((object)expression is ExternalNameExpression)
        {
            ExternalNameExpression externalName = (ExternalNameExpression)((object)expression);
            // An external name is resolved through its own source's model-scope lookup, but the
            // resulting definition is still searched against the model passed in.
            if (externalName.Source is IEnhancedCustomNameSupport)
            {
                DefaultSheetDataModel.NameKey key = new DefaultSheetDataModel.NameKey(externalName.Name, externalName.Source);
                if (!SpreadExcelBridge.noteEntries.Contains(key))
                {
                    SpreadExcelBridge.noteEntries.Add(key);
                    bool result = SpreadExcelBridge.ContainsCellReference(((IEnhancedCustomNameSupport)((object)externalName.Source)).GetModelScopeCustomName(externalName.Name), model);
                    SpreadExcelBridge.noteEntries.Remove(key);
                    return result;
                }
            }
            return false;
        }
        if ((object)expression is ParenthesesExpression)
        {
            ParenthesesExpression parentheses = (ParenthesesExpression)((object)expression);
            return SpreadExcelBridge.ContainsCellReference(parentheses.Arg, model);
        }
        // A function with no arguments, or with none holding a reference, falls through to the
        // final false.
        if ((object)expression is FunctionExpression)
        {
            FunctionExpression function = (FunctionExpression)((object)expression);
            int argCount = function.ArgCount;
            for (int index = 0; index < argCount; index++)
            {
                if (SpreadExcelBridge.ContainsCellReference(function.GetArg(index), model))
                {
                    return true;
                }
            }
        }
        else
        {
            if ((object)expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binary = (BinaryOperatorExpression)((object)expression);
                if (SpreadExcelBridge.ContainsCellReference(binary.Arg0, model))
                {
                    return true;
                }
                return SpreadExcelBridge.ContainsCellReference(binary.Arg1, model);
            }
            if ((object)expression is MultiRangeExpression)
            {
                MultiRangeExpression multiRange = (MultiRangeExpression)((object)expression);
                if (SpreadExcelBridge.ContainsCellReference(multiRange.FirstReference, model))
                {
                    return true;
                }
                return SpreadExcelBridge.ContainsCellReference(multiRange.LastReference, model);
            }
            if ((object)expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unary = (UnaryOperatorExpression)((object)expression);
                return SpreadExcelBridge.ContainsCellReference(unary.Arg, model);
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the formula text of an Expression as seen from the given data-model cell, so
    /// relative references are written relative to that column and row. Any object that is not an
    /// Expression, including null, yields an empty string. A new Parser is built for each call with
    /// IsExcel12 and Flagged both set to true.
    /// </summary>
    public string ExcelGetCellFormulaString(object a, int dataModelColumn, int dataModelRow)
    {
        Expression expression = a as Expression;
        if ((object)expression == null)
        {
            return string.Empty;
        }
        FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();
        parser.IsExcel12 = true;
        parser.Flagged = true;
        return parser.Unparse(expression, dataModelColumn, dataModelRow, false);
    }

    /// <summary>
    /// Returns a copy of a formula tree with names swapped through nameReplacements and reference
    /// coordinates moved by the given offsets. Only absolute row or column parts are shifted;
    /// relative parts are kept as they are. For example, with rowOffset 2 an absolute row 3 becomes
    /// 5 while a relative row 3 stays 3. A negative absolute coordinate is written as -1 and never
    /// shifted. Node types not handled below are returned as the same instance.
    /// </summary>
    Expression ShiftExpression(Expression expression, int columnOffset, int rowOffset)
    {
        if (expression == null)
        {
            return null;
        }
        Expression result;
        // Top-level name nodes are renamed before the flag and offset check, so a rename applies
        // even when no shifting happens. Names with no entry in nameReplacements are returned as
        // the same instance.
        if ((object)expression is NameExpression)
        {
            string replacement = null;
            if (this.nameReplacements.TryGetValue(((NameExpression)((object)expression)).Name, out replacement))
            {
                return new NameExpression(replacement);
            }
            return expression;
        }
        if ((object)expression is ExternalNameExpression)
        {
            string replacement = null;
            if (this.nameReplacements.TryGetValue(((ExternalNameExpression)((object)expression)).Name, out replacement))
            {
                return new ExternalNameExpression(((ExternalNameExpression)((object)expression)).Source, replacement);
            }
            return expression;
        }
        // Unless HasSaveFlag2 or HasSaveFlag4 is true and both offsets are zero or more, the tree
        // is returned untouched. Names nested inside operators or function arguments are then not
        // renamed either, because the recursion below is never reached.
        if (!(this.HasSaveFlag2() || this.HasSaveFlag4()) || (columnOffset < 0 || rowOffset < 0))
        {
            return expression;
        }
        result = null;
        // Direct cell and range references are rebuilt with the same relative flags, and a range
        // keeps its row and column counts; only its top-left corner moves.
        if ((object)expression is CellExpression)
        {
            ReferenceExpression cell = (ReferenceExpression)((object)expression);
            result = new CellExpression(
                cell.Row < 0 && !cell.RowRelative ? -1 : (cell.RowRelative ? cell.Row : cell.Row + rowOffset),
                cell.Column < 0 && !cell.ColumnRelative ? -1 : (cell.ColumnRelative ? cell.Column : cell.Column + columnOffset),
                cell.RowRelative,
                cell.ColumnRelative);
        }
        else if ((object)expression is RangeExpression)
        {
            ReferenceExpression range = (ReferenceExpression)((object)expression);
            result = new RangeExpression(
                range.Row < 0 && !range.RowRelative ? -1 : (range.RowRelative ? range.Row : range.Row + rowOffset),
                range.Column < 0 && !range.ColumnRelative ? -1 : (range.ColumnRelative ? range.Column : range.Column + columnOffset),
                range.RowCount,
                range.ColumnCount,
                range.RowRelative,
                range.ColumnRelative);
        }
        else if ((object)expression is BinaryOperatorExpression)
        {
            BinaryOperatorExpression binary = (object)expression as BinaryOperatorExpression;
            Expression left = this.ShiftExpression(binary.Arg0, columnOffset, rowOffset);
            Expression right = this.ShiftExpression(binary.Arg1, columnOffset, rowOffset);
            result = new BinaryOperatorExpression(binary.Operator, left, right);
        }
        else if ((object)expression is MultiRangeExpression)
        {
            MultiRangeExpression multiRange = (object)expression as MultiRangeExpression;
            Expression first = this.ShiftExpression(multiRange.FirstReference, columnOffset, rowOffset);
            Expression last = this.ShiftExpression(multiRange.LastReference, columnOffset, rowOffset);
            result = new MultiRangeExpression(first, last);
        }
        else if ((object)expression is FunctionExpression)
        {
            // Each argument is shifted first, and the function is then rebuilt from its Function
            // object when present, or else from its FunctionName.
            FunctionExpression function = (object)expression as FunctionExpression;
            int argCount = function.ArgCount;
            Expression[] args = new Expression[argCount];
            for (int index = 0; index < argCount; index++)
            {
                args[index] = this.ShiftExpression(function.GetArg(index), columnOffset, rowOffset);
            }
            if ((object)function.Function != null)
            {
                result = new FunctionExpression(function.Function, args);
            }
            else if (function.FunctionName != null)
            {
                result = new FunctionExpression(function.FunctionName, args);
            }
        }
        else if ((object)expression is ParenthesesExpression)
        {
            ParenthesesExpression parentheses = (object)expression as ParenthesesExpression;
            Expression inner = this.ShiftExpression(parentheses.Arg, columnOffset, rowOffset);
            result = new ParenthesesExpression(inner);
        }
        else if ((object)expression is UnaryOperatorExpression)
        {
            UnaryOperatorExpression unary = (object)expression as UnaryOperatorExpression;
            Expression operand = this.ShiftExpression(unary.Arg, columnOffset, rowOffset);
            result = new UnaryOperatorExpression(unary.Operator, operand);
        }
        else if ((object)expression is ExternalCellExpression)
        {
            // An external reference into another sheet of this control ignores the caller's
            // offsets and uses that sheet's own header sizes. The row offset is the column
            // header's row count when HasSaveFlag4 is true, and the column offset is the row
            // header's column count when HasSaveFlag2 is true; otherwise each offset is zero.
            ExternalReferenceExpression externalCell = (ExternalReferenceExpression)((object)expression);
            if (externalCell.Source is ISheetDataModel)
            {
                ISheetDataModel sourceModel = externalCell.Source as ISheetDataModel;
                foreach (SheetView sheet in this.spreadControl.Sheets)
                {
                    // The target sheet is found by reference equality of its DataModel with the
                    // expression's source; if no sheet matches, the expression is returned
                    // unchanged.
                    if ((object)sheet.DataModel == (object)sourceModel)
                    {
                        int originalRowOffset = rowOffset;
                        int originalColumnOffset = columnOffset;
                        rowOffset = 0;
                        columnOffset = 0;
                        if (this.HasSaveFlag4())
                        {
                            rowOffset = sheet.ColumnHeader.RowCount;
                        }
                        if (this.HasSaveFlag2())
                        {
                            columnOffset = sheet.RowHeader.ColumnCount;
                        }
                        // An absolute part gets the target sheet's offset. A relative part gets
                        // the difference between the target's offset and the caller's original
                        // offset. Example: the caller passes rowOffset 2 and the target sheet's
                        // column header has 1 row with HasSaveFlag4 true. A relative row 5 becomes
                        // 5 + 1 - 2 = 4, and an absolute row 5 becomes 6.
                        result = new ExternalCellExpression(
                            externalCell.Source,
                            externalCell.Row < 0 && !externalCell.RowRelative ? -1 : (externalCell.RowRelative ? externalCell.Row + rowOffset - originalRowOffset : externalCell.Row + rowOffset),
                            externalCell.Column < 0 && !externalCell.ColumnRelative ? -1 : (externalCell.ColumnRelative ? externalCell.Column + columnOffset - originalColumnOffset : externalCell.Column + columnOffset),
                            externalCell.RowRelative,
                            externalCell.ColumnRelative);
                        return result;
                    }
                }
                return expression;
            }
            // External cells whose source is not a sheet data model are kept as the same instance.
            result = expression;
        }
        else if ((object)expression is ExternalRangeExpression)
        {
            ExternalReferenceExpression externalRange = (ExternalReferenceExpression)((object)expression);
            if (externalRange.Source is ISheetDataModel)
            {
                ISheetDataModel sourceModel = externalRange.Source as ISheetDataModel;
                foreach (SheetView sheet in this.spreadControl.Sheets)
                {
                    if ((object)sheet.DataModel == (object)sourceModel)
                    {
                        int originalRowOffset = rowOffset;
                        int originalColumnOffset = columnOffset;
                        rowOffset = 0;
                        columnOffset = 0;
                        if (this.HasSaveFlag4())
                        {
                            rowOffset = sheet.ColumnHeader.RowCount;
                        }
                        if (this.HasSaveFlag2())
                        {
                            columnOffset = sheet.RowHeader.ColumnCount;
                        }
                        // Same offset rule as the external cell branch; the range's row and column
                        // counts pass through unchanged.
                        result = new ExternalRangeExpression(
                            externalRange.Source,
                            externalRange.Row < 0 && !externalRange.RowRelative ? -1 : (externalRange.RowRelative ? externalRange.Row + rowOffset - originalRowOffset : externalRange.Row + rowOffset),
                            externalRange.Column < 0 && !externalRange.ColumnRelative ? -1 : (externalRange.ColumnRelative ? externalRange.Column + columnOffset - originalColumnOffset : externalRange.Column + columnOffset),
                            externalRange.RowCount,
                            externalRange.ColumnCount,
                            externalRange.RowRelative,
                            externalRange.ColumnRelative);
                        return result;
                    }
                }
                return expression;
            }
            result = expression;
        }
        else
        {
            result = expression;
        }
        return result;
    }

    /// <summary>
    /// Reports the sheet's default column size (axis index -1) as stored in the column axis model,
    /// truncated to short with no unit conversion, unlike ExcelGetDefColWidth. It always returns
    /// true and reads the sheet straight from spreadControl.Sheets by index.
    /// </summary>
    public bool ExcelGetDefColWidthXML(short sheetIndex, ref short width)
    {
        width = (short)this.spreadControl.Sheets[(int)sheetIndex].ColumnAxisModel.GetSize(-1);
        return true;
    }

    /// <summary>
    /// Switches the control to collapsed borders when a control is attached; it returns true
    /// whether or not one is.
    /// </summary>
    public bool ExcelXML()
    {
        if (this.spreadControl != null)
        {
            this.spreadControl.BorderCollapse = BorderCollapse.Collapse;
        }
        return true;
    }

    /// <summary>
    /// Converts one parsed XML style into a NamedStyle and registers it. An empty or null name is
    /// replaced by a generated name from BuildSheetName(cellXFIndex), which is recorded in
    /// generatedStyleNames. For index 0 that generated name also becomes defaultStyleName, and its
    /// font becomes the control's font. It always returns true, even when neither a control nor a
    /// sheet view is present and the style is not stored.
    /// </summary>
    public bool ExcelSetStyle(ExcelXMLStyle xmlStyle, string name, int cellXFIndex)
    {
        StyleInfo styleInfo = this.CreateStyleInfo(xmlStyle);
        if (name == null || name.Length == 0)
        {
            name = this.BuildSheetName(cellXFIndex);
            this.generatedStyleNames.Add(name);
            if (cellXFIndex == 0)
            {
                this.defaultStyleName = name;
                if (this.spreadControl != null)
                {
                    this.spreadControl.Font = styleInfo.Font;
                }
            }
        }
        NamedStyle namedStyle = new NamedStyle(name, (string)null, styleInfo);
        // The style at index 0 is parented to "DataAreaDefault" whether or not it had a name of
        // its own.
        if (cellXFIndex == 0)
        {
            namedStyle.Parent = "DataAreaDefault";
        }
        if (this.spreadControl != null)
        {
            this.spreadControl.NamedStyles.Add(namedStyle);
        }
        else if (this.sheetView != null)
        {
            if (this.sheetView.NamedStyles == null)
            {
                this.sheetView.NamedStyles = new NamedStyleCollection();
            }
            this.sheetView.NamedStyles.Add(namedStyle);
        }
        return true;
    }

    /// <summary>
    /// Parses a rotation value and folds angles outside -90..90 back into that range. For example,
    /// "135" gives 90 - 135 = -45 and "-120" gives -90 - (-120) = 30. Text that double.Parse
    /// rejects, under the current culture, yields 0.
    /// </summary>
    double ParseRotationAngle(string text)
    {
        double angle = 0;
        try
        {
            angle = double.Parse(text);
        }
        catch
        {
            return angle;
        }
        if (angle > 90)
        {
            return 90 - angle;
        }
        if (angle < -90)
        {
            return -90 - angle;
        }
        return angle;
    }

    /// <summary>
    /// Builds a StyleInfo from an XML style. The number format is applied first, through the
    /// converter, and it may set a cell type. The later rotation, wrap and shrink steps only create
    /// a GeneralCellType when none exists yet, so they all set properties on one shared cell type
    /// and their effects combine.
    /// </summary>
    StyleInfo CreateStyleInfo(ExcelXMLStyle xmlStyle)
    {
        StyleInfo styleInfo = new StyleInfo();
        ExcelXFormat format = new ExcelXFormat();
        format.FormatID = xmlStyle.NumFormatId;
        format.Format = xmlStyle.FormatCode;
        ExcelFormatConverter converter = new ExcelFormatConverter(this, this.warnings);
        converter.m_e(format, styleInfo);
        styleInfo.BackColor = xmlStyle.BackColor;
        styleInfo.ForeColor = xmlStyle.ForeColor;
        styleInfo.Font = xmlStyle.Font;
        // Each indent level counts as 9 units, truncated to int; an indent of 3 gives TextIndent
        // 27.
        if (xmlStyle.Indent != 0)
        {
            float indentWidth = 9;
            styleInfo.TextIndent = (int)(xmlStyle.Indent * indentWidth);
        }
        // An unrecognised horizontal value leaves the alignment at StyleInfo's default; only a
        // missing value is forced to General. centerContinuous has no separate setting and maps to
        // Center.
        if (xmlStyle.HorizontalAlignment != null)
        {
            switch (xmlStyle.HorizontalAlignment)
            {
                case "left":
                    styleInfo.HorizontalAlignment = CellHorizontalAlignment.Left;
                    break;
                case "center":
                    styleInfo.HorizontalAlignment = CellHorizontalAlignment.Center;
                    break;
                case "centerContinuous":
                    styleInfo.HorizontalAlignment = CellHorizontalAlignment.Center;
                    break;
                case "right":
                    styleInfo.HorizontalAlignment = CellHorizontalAlignment.Right;
                    break;
                case "justify":
                    styleInfo.HorizontalAlignment = CellHorizontalAlignment.Justify;
                    break;
                case "distributed":
                    styleInfo.HorizontalAlignment = CellHorizontalAlignment.Distributed;
                    break;
                case "general":
                    styleInfo.HorizontalAlignment = CellHorizontalAlignment.General;
                    break;
            }
        }
        else
        {
            styleInfo.HorizontalAlignment = CellHorizontalAlignment.General;
        }
        // A missing vertical alignment defaults to Bottom, while an unrecognised one leaves
        // StyleInfo's default.
        if (xmlStyle.VerticalAlignment != null)
        {
            switch (xmlStyle.VerticalAlignment)
            {
                case "top":
                    styleInfo.VerticalAlignment = CellVerticalAlignment.Top;
                    break;
                case "center":
                    styleInfo.VerticalAlignment = CellVerticalAlignment.Center;
                    break;
                case "bottom":
                    styleInfo.VerticalAlignment = CellVerticalAlignment.Bottom;
                    break;
                case "justify":
                    styleInfo.VerticalAlignment = CellVerticalAlignment.Justify;
                    break;
                case "distributed":
                    styleInfo.VerticalAlignment = CellVerticalAlignment.Distributed;
                    break;
            }
        }
        else
        {
            styleInfo.VerticalAlignment = CellVerticalAlignment.Bottom;
        }
        if (xmlStyle.Rotation != null)
        {
            if (styleInfo.CellType == null)
            {
                styleInfo.CellType = new GeneralCellType();
            }
            EditBaseCellType rotatedType = (EditBaseCellType)((object)styleInfo.CellType);
            // The rotation is compared as text, so only the exact strings "90", "180" and "255"
            // pick a fixed orientation. Anything else, such as "45" or "90.0", becomes a custom
            // angle through ParseRotationAngle.
            switch (xmlStyle.Rotation)
            {
                case "90":
                    rotatedType.TextOrientation = FarPoint.Win.TextOrientation.TextVerticalFlipped;
                    break;
                case "180":
                    rotatedType.TextOrientation = FarPoint.Win.TextOrientation.TextVertical;
                    break;
                case "255":
                    rotatedType.TextOrientation = FarPoint.Win.TextOrientation.TextTopDownRTL;
                    break;
                default:
                    rotatedType.TextOrientation = FarPoint.Win.TextOrientation.TextRotateCustom;
                    rotatedType.TextRotationAngle = this.ParseRotationAngle(xmlStyle.Rotation);
                    break;
            }
        }
        // Wrapping turns on WordWrap, and also Multiline when the cell type supports it.
        if (xmlStyle.Wrap)
        {
            if (styleInfo.CellType == null)
            {
                styleInfo.CellType = new GeneralCellType();
            }
            EditBaseCellType wrapType = (EditBaseCellType)((object)styleInfo.CellType);
            wrapType.WordWrap = true;
            if ((object)styleInfo.CellType is IMultilineSupport)
            {
                ((IMultilineSupport)styleInfo.CellType).Multiline = true;
            }
        }
        if (xmlStyle.ShrinkToFit)
        {
            if (styleInfo.CellType == null)
            {
                styleInfo.CellType = new GeneralCellType();
            }
            EditBaseCellType shrinkType = (EditBaseCellType)((object)styleInfo.CellType);
            shrinkType.ShrinkToFit = true;
        }
        // Only sides marked IsSet are built. A side whose style code is outside what
        // CreateBorderSide maps comes back null and is dropped, and when every side is null no
        // border is assigned at all.
        if ((object)xmlStyle.Border != null)
        {
            ComplexBorderSide left = null;
            ComplexBorderSide top = null;
            ComplexBorderSide right = null;
            ComplexBorderSide bottom = null;
            ComplexBorderSide diagonal = null;
            FarPoint.Excel.Border.BorderSide side = xmlStyle.Border.Left;
            if (side.IsSet)
            {
                left = this.CreateBorderSide(side.Color, side.Width, side.Style);
            }
            side = xmlStyle.Border.Top;
            if (side.IsSet)
            {
                top = this.CreateBorderSide(side.Color, side.Width, side.Style);
            }
            side = xmlStyle.Border.Right;
            if (side.IsSet)
            {
                right = this.CreateBorderSide(side.Color, side.Width, side.Style);
            }
            side = xmlStyle.Border.Bottom;
            if (side.IsSet)
            {
                bottom = this.CreateBorderSide(side.Color, side.Width, side.Style);
            }
            side = xmlStyle.Border.Diagonal;
            if (side.IsSet)
            {
                diagonal = this.CreateBorderSide(side.Color, side.Width, side.Style);
            }
            if ((object)left != null || (object)top != null || (object)right != null || (object)bottom != null || (object)diagonal != null)
            {
                // The diagonal direction flags are passed through as given, alongside the diagonal
                // side itself.
                styleInfo.Border = new ComplexBorder(left, top, right, bottom, diagonal, xmlStyle.Border.diagonalUp, xmlStyle.Border.diagonalDown);
            }
        }
        // Locked follows the style's Protect flag, and it is set on every style whether or not
        // Protect is true.
        styleInfo.Locked = xmlStyle.Protect;
        return styleInfo;
    }

    /// <summary>
    /// Maps a numeric border style code (0 through 13) to a ComplexBorderSideStyle with the given
    /// color; any other code returns null. The width argument does not affect the result.
    /// </summary>
    ComplexBorderSide CreateBorderSide(Color color, int width, int style)
    {
        ComplexBorderSide side = null;
        switch (style)
        {
            case 0:
                side = new ComplexBorderSide(ComplexBorderSideStyle.None, color);
                break;
            case 1:
                side = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine, color);
                break;
            case 2:
                side = new ComplexBorderSide(ComplexBorderSideStyle.MediumLine, color);
                break;
            case 5:
                side = new ComplexBorderSide(ComplexBorderSideStyle.ThickLine, color);
                break;
            case 7:
                side = new ComplexBorderSide(ComplexBorderSideStyle.HairLine, color);
                break;
            case 3:
                side = new ComplexBorderSide(ComplexBorderSideStyle.Dashed, color);
                break;
            case 8:
                side = new ComplexBorderSide(ComplexBorderSideStyle.MediumDashed, color);
                break;
            case 9:
                side = new ComplexBorderSide(ComplexBorderSideStyle.DashDot, color);
                break;
            case 10:
                side = new ComplexBorderSide(ComplexBorderSideStyle.MediumDashDot, color);
                break;
            case 13:
                side = new ComplexBorderSide(ComplexBorderSideStyle.SlantedDashDot, color);
                break;
            case 4:
                side = new ComplexBorderSide(ComplexBorderSideStyle.Dotted, color);
                break;
            case 11:
                side = new ComplexBorderSide(ComplexBorderSideStyle.DashDotDot, color);
                break;
            case 12:
                side = new ComplexBorderSide(ComplexBorderSideStyle.MediumDashDotDot, color);
                break;
            case 6:
                side = new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, color);
                break;
        }
        return side;
    }

    /// <summary>
    /// Converts the sheet's default row size into points as size * 72 / RowEmuFactor, the inverse
    /// of ExcelSetDefaultRowHeight. The stored size is cast to short before the conversion, and the
    /// method always returns true.
    /// </summary>
    public bool ExcelGetDefaultRowHeight(short sheetIndex, ref double height)
    {
        int size = (short)this.spreadControl.Sheets[(int)sheetIndex].RowAxisModel.GetSize(-1);
        height = System.Convert.ToDouble(size, System.Globalization.CultureInfo.InvariantCulture) * 72d / SpreadExcelBridge.RowEmuFactor;
        return true;
    }

    /// <summary>
    /// Stores a default row height given in points as defrowHt * RowEmuFactor / 72, rounded by
    /// Convert.ToInt32 to the nearest integer, with halves going to the even value. The sheet is
    /// resolved through GetSheet rather than direct indexing.
    /// </summary>
    public bool ExcelSetDefaultRowHeight(short sheetIndex, double defrowHt)
    {
        SheetView sheet = this.GetSheet(sheetIndex);
        double pixels = System.Convert.ToDouble(defrowHt, System.Globalization.CultureInfo.InvariantCulture) * SpreadExcelBridge.RowEmuFactor / 72d;
        int size = System.Convert.ToInt32(pixels, System.Globalization.CultureInfo.InvariantCulture);
        sheet.RowAxisModel.SetSize(-1, size);
        return true;
    }

    /// <summary>
    /// Converts the sheet's default column size into the same units ExcelSetDefColWidth accepts, as
    /// size * 72 / ColumnEmuFactor; size * 72 is computed in int arithmetic first.
    /// </summary>
    public bool ExcelGetDefColWidth(short sheetIndex, ref double width)
    {
        short size = (short)this.spreadControl.Sheets[(int)sheetIndex].ColumnAxisModel.GetSize(-1);
        width = size * 72 / SpreadExcelBridge.ColumnEmuFactor;
        return true;
    }

    /// <summary>
    /// Stores a default column width as defcolWd * ColumnEmuFactor / 72, rounded by
    /// Convert.ToInt32. With a control, the sheet index is first mapped through MapSheetIndex.
    /// Without one, the single sheetView is used and sheetIndex is ignored.
    /// </summary>
    public bool ExcelSetDefColWidth(short sheetIndex, double defcolWd)
    {
        defcolWd = defcolWd * SpreadExcelBridge.ColumnEmuFactor / 72d;
        if (this.spreadControl != null)
        {
            this.spreadControl.Sheets[this.MapSheetIndex(sheetIndex)].ColumnAxisModel.SetSize(-1, System.Convert.ToInt32(defcolWd));
        }
        else
        {
            this.sheetView.ColumnAxisModel.SetSize(-1, System.Convert.ToInt32(defcolWd));
        }
        return true;
    }

    /// <summary>
    /// Fills the axis lists through ExcelGetAxisInfo and then rewrites every entry of colWidths in
    /// place, from the integer sizes it returned into doubles. When isRowHeight is true each value
    /// v becomes (72 * v / 1440) / RowEmuFactor, so v = 1440 gives 72 / RowEmuFactor. Otherwise it
    /// becomes v * 72 / ColumnEmuFactor, the same scaling as ExcelGetDefColWidth. Only colWidths is
    /// converted; the other lists are left as filled. The extra list and count are discarded, and
    /// the result of ExcelGetAxisInfo is returned.
    /// </summary>
    public bool ConvertAxisSizes(short sheetIndex, System.Collections.ArrayList colIndexes, System.Collections.ArrayList colWidths, System.Collections.ArrayList rowIndexes, System.Collections.ArrayList rowHeights, System.Collections.ArrayList hiddencol, System.Collections.ArrayList hiddenrow, System.Collections.ArrayList defTypes, bool isRowHeight)
    {
        int count = 0;
        System.Collections.ArrayList extra = new System.Collections.ArrayList();
        bool result = this.ExcelGetAxisInfo(sheetIndex, colIndexes, colWidths, rowIndexes, rowHeights, hiddenrow, hiddencol, extra, defTypes, isRowHeight, ref count);
        for (int index = 0; index < colWidths.Count; index++)
        {
            // Each entry must still be a boxed int here; after this loop it holds a double, so the
            // conversion can only be run once on a given list.
            int size = (int)colWidths[index];
            if (isRowHeight)
            {
                double height = System.Convert.ToDouble(size, System.Globalization.CultureInfo.InvariantCulture);
                height = (72d * height / 1440d) / SpreadExcelBridge.RowEmuFactor;
                colWidths[index] = height;
            }
            else
            {
                double width = System.Convert.ToDouble(size, System.Globalization.CultureInfo.InvariantCulture);
                width = width * 72d / SpreadExcelBridge.ColumnEmuFactor;
                colWidths[index] = width;
            }
        }
        return result;
    }
}
