/*
 * Turns a sheet's conditional formats into per-cell lists of formula tokens, Excel styles and
 * numeric operator codes, and provides helpers for the rule-based conditional formatting model.
 * BuildBiffConditionalFormats walks each ConditionalFormat of one cell. It turns the first and
 * last condition into expressions, rewrites external references that point back at this sheet into
 * local cell or range references, and converts the result to tokens with a FormulaParser.
 * ConvertRuleToExpressions and ToExpression do the same job for highlight rules, producing an
 * operator code and up to two expressions. GetSortedFormattings orders formattings by the lowest
 * priority among their rules. The two public entry points both delegate to
 * CollectConditionalFormats and differ only in the flag they pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using System.Resources;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using CalcEngine = FarPoint.CalcEngine;
using Spread = FarPoint.Win.Spread;
using Model = FarPoint.Win.Spread.Model;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Rewrites only the top level of an expression: the two direct operands of a binary operator,
    /// each direct argument of a function, or the expression itself when it is a reference. Deeper
    /// nesting, such as a function inside a binary operand, is left as it is. A new
    /// BinaryOperatorExpression or FunctionExpression is built even when nothing changed. When
    /// errorOnExternal is true and an operand points at another data model, the ErrorExpression is
    /// returned in place of the whole expression.
    /// </summary>
    internal static CalcEngine.Expression ResolveExternalReferences(SheetView sheet, CalcEngine.Expression expression, bool errorOnExternal)
    {
        if (expression is CalcEngine.BinaryOperatorExpression)
        {
            CalcEngine.BinaryOperatorExpression binary = (CalcEngine.BinaryOperatorExpression)expression;
            CalcEngine.Expression left = binary.Arg0;
            CalcEngine.Expression right = binary.Arg1;
            // An operand that is not an external reference is kept as the same object in the
            // rebuilt expression.
            if (binary.Arg0 is CalcEngine.ExternalReferenceExpression)
            {
                left = ConvertExternalReference(sheet, binary.Arg0, errorOnExternal);
                if (left is CalcEngine.ErrorExpression)
                    return left;
            }

            if (binary.Arg1 is CalcEngine.ExternalReferenceExpression)
            {
                right = ConvertExternalReference(sheet, binary.Arg1, errorOnExternal);
                if (right is CalcEngine.ErrorExpression)
                    return right;
            }

            binary = new CalcEngine.BinaryOperatorExpression(binary.Operator, left, right);
            return binary;
        }

        if (expression is CalcEngine.FunctionExpression)
        {
            CalcEngine.FunctionExpression function = (CalcEngine.FunctionExpression)expression;
            int argCount = function.ArgCount;
            List<CalcEngine.Expression> args = new List<CalcEngine.Expression>();
            // Every argument goes through ConvertExternalReference, which returns non-external
            // arguments unchanged, so only the direct arguments are examined.
            for (int index = 0; index < argCount; index++)
            {
                CalcEngine.Expression arg = ConvertExternalReference(sheet, function.GetArg(index), errorOnExternal);
                // The first failing argument stops the loop, and the arguments converted so far
                // are discarded.
                if (arg is CalcEngine.ErrorExpression)
                    return arg;
                args.Add(arg);
            }

            return new CalcEngine.FunctionExpression(function.Function, args.ToArray());
        }

        // A plain ReferenceExpression is passed on, but ConvertExternalReference changes it only
        // if it is also an ExternalReferenceExpression.
        if (expression is CalcEngine.ReferenceExpression)
            return ConvertExternalReference(sheet, expression, errorOnExternal);
        return expression;
    }

    /// <summary>
    /// Converts one external reference whose Source is this sheet's data model into the equivalent
    /// local reference, copying row, column, size and the relative flags. A reference to any other
    /// source is returned unchanged when errorOnExternal is false and becomes a Reference error
    /// otherwise. A null sheet or expression, a non-external expression, and an external reference
    /// that is neither a cell nor a range all come back untouched.
    /// </summary>
    private static CalcEngine.Expression ConvertExternalReference(SheetView sheet, CalcEngine.Expression expression, bool errorOnExternal)
    {
        if (sheet == null || expression == null)
            return expression;
        if (expression is CalcEngine.ExternalReferenceExpression)
        {
            if (expression is CalcEngine.ExternalRangeExpression)
            {
                CalcEngine.ExternalRangeExpression range = (CalcEngine.ExternalRangeExpression)expression;
                // Source is compared by reference with sheet.DataModel. For example, an external
                // range at row 2, column 3, four rows by one column on the same model becomes
                // RangeExpression(2, 3, 4, 1, ...) with the same relative flags.
                if (((CalcEngine.ExternalReferenceExpression)range).Source == sheet.DataModel)
                    return new CalcEngine.RangeExpression(((CalcEngine.ExternalReferenceExpression)range).Row, ((CalcEngine.ExternalReferenceExpression)range).Column,
                        ((CalcEngine.ExternalReferenceExpression)range).RowCount, ((CalcEngine.ExternalReferenceExpression)range).ColumnCount, ((CalcEngine.ExternalReferenceExpression)range).RowRelative, ((CalcEngine.ExternalReferenceExpression)range).ColumnRelative);
                if (!errorOnExternal)
                {
                    return expression;
                }
                else
                {
                    return new CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
                }
            }
            else if (expression is CalcEngine.ExternalCellExpression)
            {
                CalcEngine.ExternalCellExpression cell = (CalcEngine.ExternalCellExpression)expression;
                if (((CalcEngine.ExternalReferenceExpression)cell).Source == sheet.DataModel)
                    return new CalcEngine.CellExpression(((CalcEngine.ExternalReferenceExpression)cell).Row, ((CalcEngine.ExternalReferenceExpression)cell).Column, ((CalcEngine.ExternalReferenceExpression)cell).RowRelative, ((CalcEngine.ExternalReferenceExpression)cell).ColumnRelative);
                if (!errorOnExternal)
                {
                    return expression;
                }
                else
                {
                    return new CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Reference);
                }
            }

            return expression;
        }

        return expression;
    }

    /// <summary>
    /// Builds the tokens, styles and operator codes for all conditional formats of one cell and
    /// appends them, one list each, to the four output lists. A FormulaParser is made per format
    /// with the cell as origin. A negative row or column is clamped to 0 for the parser, while -1
    /// switches token conversion from Relative to Cell address mode. result is never changed, so
    /// the method returns true.
    /// </summary>
    private bool BuildBiffConditionalFormats(SheetView sheet, Model.DefaultSheetDataModel dataModel, ConditionalFormat[] formats, short sheetIndex, int row, int column, ArrayList sheetList, ArrayList nameList, ArrayList functionList, ArrayList styleLists, ArrayList firstConditionLists, ArrayList lastConditionLists, ArrayList operatorLists)
    {
        bool result = true;
        ArrayList styleList = new ArrayList();
        ArrayList firstList = new ArrayList();
        ArrayList lastList = new ArrayList();
        ArrayList operatorList = new ArrayList();
        if (formats != null && formats.Length != 0)
        {
            foreach (ConditionalFormat format in formats)
            {
                FormulaParser parser = new FormulaParser((int)sheetIndex, row < 0 ? 0 : row, column < 0 ? 0 : column, sheetList, nameList, functionList);
                ArrayList tokens = null;
                CalcEngine.Expression expression = null;
                // The model's current style is saved here so it can be restored at the end of each
                // format, whichever branch switched it.
                FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle = dataModel.ReferenceStyle;
                parser.ParsedTokens = SharedFormulaIndexes;
                parser.SheetIndexes = columnIndexes;
                parser.IsArrayContext = compatibilityMode;
                // A condition held as an expression object takes precedence over the
                // FirstCondition string.
                if (format.FirstConditionExpression != null)
                {
                    expression = format.FirstConditionExpression;
                    // A SheetExpression is turned into a CalcEngine expression with the clamped
                    // cell as origin.
                    if (expression is SheetExpression)
                        expression = ConvertFormulaToExpression(expression as SheetExpression, row < 0 ? 0 : row, column < 0 ? 0 : column, dataModel);
                    // IsFalse wraps the condition with NotFunctionInfo. IsEmpty discards the
                    // condition and applies IsBlankFunctionInfo to the format's own cell. IsTrue
                    // resolves external references and turns any that point at another model into
                    // a Reference error.
                    if (format.ComparisonOperator == ComparisonOperator.IsFalse)
                    {
                        expression = new FunctionExpression(new FarPoint.CalcEngine.NotFunctionInfo(), new CalcEngine.Expression[] { expression });
                    }
                    else if (format.ComparisonOperator == ComparisonOperator.IsEmpty)
                    {
                        expression = new FunctionExpression(new FarPoint.CalcEngine.IsBlankFunctionInfo(), new CalcEngine.Expression[] { new CalcEngine.CellExpression(row, column) });
                    }
                    else if (format.ComparisonOperator == Spread.ComparisonOperator.IsTrue)
                    {
                        expression = ResolveExternalReferences(sheet, expression, true);
                    }

                    if (row == -1 || column == -1)
                    {
                        tokens = parser.Convert(sheetIndex, expression, SharedFormulaRecords, dataModels, FormulaParser.ArgumentKind.Reference, FormulaParser.AddressMode.Cell);
                    }
                    else
                    {
                        tokens = parser.Convert(sheetIndex, expression, SharedFormulaRecords, dataModels, FormulaParser.ArgumentKind.Reference, FormulaParser.AddressMode.Relative);
                    }
                }
                else
                {
                    // The switch to R1C1 is made on the data model itself for this format. The
                    // original style is restored after both conditions are built.
                    if (format.FirstConditionDeserializedFromExpression)
                        dataModel.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                    expression = ParseFormulaExpression(format.FirstCondition, row, column, dataModel, dataModel.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                    // If parsing gave null, IsFalse becomes the literal FALSE parsed at origin
                    // 0,0; otherwise the parsed condition is wrapped with NotFunctionInfo.
                    if (format.ComparisonOperator == Spread.ComparisonOperator.IsFalse)
                    {
                        if (expression == null)
                        {
                            expression = ParseFormulaExpression("FALSE", 0, 0, dataModel, dataModel.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                        }
                        else
                        {
                            expression = new FunctionExpression(new FarPoint.CalcEngine.NotFunctionInfo(), new CalcEngine.Expression[] { expression });
                        }
                    }
                    else if (format.ComparisonOperator == Spread.ComparisonOperator.IsTrue && expression == null)
                    {
                        // With no parsed condition, IsTrue becomes the literal TRUE parsed at
                        // origin 0,0.
                        expression = ParseFormulaExpression("TRUE", 0, 0, dataModel, dataModel.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                    }
                    else if (format.ComparisonOperator == Spread.ComparisonOperator.IsTrue && expression != null)
                    {
                        // Here errorOnExternal follows the reference style: references to other
                        // models become errors only while the model is in R1C1, and otherwise stay
                        // external.
                        expression = ResolveExternalReferences(sheet, expression, dataModel.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                    }
                    else if (format.ComparisonOperator == FarPoint.Win.Spread.ComparisonOperator.IsEmpty)
                    {
                        // With a negative row or column, the IsBlankFunctionInfo argument is a
                        // cell expression at 0,0 with both relative flags set. Otherwise the
                        // two-argument CellExpression constructor is used with the given row and
                        // column.
                        if (row < 0 || column < 0)
                        {
                            expression = new FunctionExpression(new FarPoint.CalcEngine.IsBlankFunctionInfo(), new CalcEngine.Expression[] { new CalcEngine.CellExpression(0, 0, true, true) });
                        }
                        else
                        {
                            expression = new FunctionExpression(new FarPoint.CalcEngine.IsBlankFunctionInfo(), new CalcEngine.Expression[] { new CalcEngine.CellExpression(row, column) });
                        }
                    }

                    // Same address-mode rule as the expression branch: -1 in either coordinate
                    // selects Cell mode, and any other values select Relative.
                    if (row == -1 || column == -1)
                    {
                        tokens = parser.Convert(sheetIndex, expression, SharedFormulaRecords, dataModels, FormulaParser.ArgumentKind.Reference, FormulaParser.AddressMode.Cell);
                    }
                    else
                    {
                        tokens = parser.Convert(sheetIndex, expression, SharedFormulaRecords, dataModels, FormulaParser.ArgumentKind.Reference, FormulaParser.AddressMode.Relative);
                    }
                }

                // firstList gets exactly one entry per format, keeping it aligned with lastList
                // and styleList.
                firstList.Add(tokens);

                if (format.LastConditionExpression != null)
                {
                    expression = format.LastConditionExpression;
                    if (expression is SheetExpression)
                        expression = ConvertFormulaToExpression(expression as SheetExpression, row < 0 ? 0 : row, column < 0 ? 0 : column, dataModel);
                    // The last condition is converted with ConvertDefault, without the
                    // operator-specific wrapping applied to the first condition.
                    tokens = parser.ConvertDefault(sheetIndex, expression, SharedFormulaRecords, dataModels);
                }
                else
                {
                    // The check uses FirstConditionDeserializedFromExpression for the last
                    // condition too, so both conditions of a format share one reference style.
                    if (format.FirstConditionDeserializedFromExpression)
                        dataModel.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                    // The last condition is parsed in the data model's reference style, like the
                    // first condition.
                    tokens = parser.ConvertDefault(sheetIndex, ParseFormulaExpression(format.LastCondition, row, column, dataModel, dataModel.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1), SharedFormulaRecords, dataModels);
                }
                lastList.Add(tokens);
                // Restoring here, once per format, means each later format starts from the model's
                // saved reference style.
                dataModel.ReferenceStyle = referenceStyle;
                // The cell's composite style is fetched first and format.Style is composed onto
                // it. ToExcelFormat then converts the result against the sheet's default style.
                StyleInfo style = sheet.StyleModel.GetCompositeInfo(row, column, -1, null);
                style.Compose(format.Style);
                styleList.Add(ToExcelFormat(style, sheet.DefaultStyle, false, false, false));

                // These numeric codes match the ones ConvertRuleToExpressions returns for the same
                // comparisons, for example EqualTo 3 and Between 1.
                switch (format.ComparisonOperator)
                {
                    case Spread.ComparisonOperator.Between:
                        operatorList.Add(1);
                        break;
                    case Spread.ComparisonOperator.EqualTo:
                        operatorList.Add(3);
                        break;
                    case Spread.ComparisonOperator.GreaterThan:
                        operatorList.Add(5);
                        break;
                    case Spread.ComparisonOperator.GreaterThanOrEqualTo:
                        operatorList.Add(7);
                        break;
                    case Spread.ComparisonOperator.IsTrue:
                        // IsTrue with no first condition expression and a null or empty
                        // FirstCondition gets 3, the same code as EqualTo, and any other IsTrue
                        // gets 0. For example, FirstCondition "" gives 3, while FirstCondition
                        // "A1>5" gives 0.
                        if (format.FirstConditionExpression == null)
                        {
                            if (format.FirstCondition == null || format.FirstCondition.Length == 0)
                            {
                                operatorList.Add(3);
                                break;
                            }
                        }
                        operatorList.Add(0);
                        break;
                    case Spread.ComparisonOperator.IsFalse:
                        // IsFalse follows the same rule as IsTrue.
                        if (format.FirstConditionExpression == null)
                        {
                            if (format.FirstCondition == null || format.FirstCondition.Length == 0)
                            {
                                operatorList.Add(3);
                                break;
                            }
                        }
                        operatorList.Add(0);
                        break;
                    case Spread.ComparisonOperator.LessThan:
                        operatorList.Add(6);
                        break;
                    case Spread.ComparisonOperator.LessThanOrEqualTo:
                        operatorList.Add(8);
                        break;
                    case Spread.ComparisonOperator.NotBetween:
                        operatorList.Add(2);
                        break;
                    case Spread.ComparisonOperator.NotEqualTo:
                        operatorList.Add(4);
                        break;
                    case Spread.ComparisonOperator.IsEmpty:
                        operatorList.Add(0);
                        break;
                    // Any other operator appends no entry, so operatorList can then be shorter
                    // than the other three lists.
                    default:
                        break;
                }
            }

            // The output lists receive entries only when the cell has at least one format; with
            // null or empty formats nothing is appended.
            styleLists.Add(styleList);
            firstConditionLists.Add(firstList);
            lastConditionLists.Add(lastList);
            operatorLists.Add(operatorList);
        }

        return result;
    }

    /// <summary>
    /// Differs from ExcelGetConditionalFormatsXML only in passing false as the last argument to
    /// CollectConditionalFormats.
    /// </summary>
    public bool ExcelGetConditionalFormats(short sheetIndex, ref int[] rows, ref int[] columns, ref System.Collections.ArrayList[] styles, ref System.Collections.ArrayList[] firstConditions, ref System.Collections.ArrayList[] lastConditions, ref System.Collections.ArrayList[] operators)
    {
        return CollectConditionalFormats(sheetIndex, ref rows, ref columns, ref styles, ref firstConditions, ref lastConditions, ref operators, false);
    }

    public bool ExcelGetConditionalFormatsXML(short sheetIndex, ref int[] rows, ref int[] columns, ref System.Collections.ArrayList[] styles, ref System.Collections.ArrayList[] firstConditions, ref System.Collections.ArrayList[] lastConditions, ref System.Collections.ArrayList[] operators)
    {
        // Same delegation as ExcelGetConditionalFormats, with true as the last argument.
        return CollectConditionalFormats(sheetIndex, ref rows, ref columns, ref styles, ref firstConditions, ref lastConditions, ref operators, true);
    }

    /// <summary>
    /// Turns a rule's constant value into an expression. Null stays null, an Expression is returned
    /// as is, and strings and chars become string expressions. A DateTime becomes an OLE Automation
    /// date number. Anything else becomes a number if its ToString parses as a double, and a string
    /// otherwise. For example, int 42 gives DoubleExpression 42, while bool true gives "True",
    /// which does not parse, so it becomes StringExpression "True".
    /// </summary>
    private CalcEngine.Expression ToExpression(object value)
    {
        if (value == null)
            return null;
        if (value is CalcEngine.Expression)
            return value as CalcEngine.Expression;
        if (value is string || value is char)
            return new FarPoint.CalcEngine.StringExpression(value.ToString());
        if (value is System.DateTime)
        {
            System.DateTime date = (System.DateTime)value;
            // Every date before 1900, and any date in 1900 up to and including 1 March, is moved
            // back one day before ToOADate. For example, 15 Feb 1900 is converted as 14 Feb 1900,
            // while 2 March 1900 is converted unchanged.
            if (date.Year < 1900 || (date.Year == 1900 && (date.Month < 3 || date.Month == 3 && date.Day == 1 || date.Month == 1 && date.Day == 1)))
                date = date.AddDays(-1);
            return new FarPoint.CalcEngine.DoubleExpression(date.ToOADate());
        }

        string text = value.ToString();
        double number;
        // double.TryParse without a format provider uses the current culture, so whether text such
        // as "1,5" counts as a number depends on the thread culture.
        if (double.TryParse(value.ToString(), out number))
            return (new FarPoint.CalcEngine.DoubleExpression(number));
        return (new FarPoint.CalcEngine.StringExpression(text));
    }

    /// <summary>
    /// Maps a highlight rule to an operator code, using the same numbers as
    /// BuildBiffConditionalFormats, and fills first and, for between rules, second. Returns -1 for
    /// any other rule type and for a unary operator outside the six listed. When dataModel is null,
    /// only the code is computed, and first and second keep whatever the caller passed. Formulas
    /// are parsed at the given row and column in the model's reference style.
    /// </summary>
    private int ConvertRuleToExpressions(HighlightConditionalFormattingRule rule, ref CalcEngine.Expression first, ref CalcEngine.Expression second, DefaultSheetDataModel dataModel, int row, int column)
    {
        // The static LocalSupport.ignoreLocalSupport flag is forced to false while parsing and
        // restored in the finally block, so the previous value comes back even if parsing throws.
        // Because the flag is static, the change is visible to any other code that reads it during
        // this call.
        bool supt = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
        FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = false;

        try
        {
            int operatorCode = -1;

            if (rule is UnaryComparisonConditionalFormattingRule)
            {
                UnaryComparisonConditionalFormattingRule unary = rule as UnaryComparisonConditionalFormattingRule;
                switch (unary.Operator)
                {
                    case UnaryComparisonOperator.EqualTo:
                        operatorCode = 3;
                        break;
                    case UnaryComparisonOperator.NotEqualTo:
                        operatorCode = 4;
                        break;
                    case UnaryComparisonOperator.GreaterThan:
                        operatorCode = 5;
                        break;
                    case UnaryComparisonOperator.LessThan:
                        operatorCode = 6;
                        break;
                    case UnaryComparisonOperator.GreaterThanOrEqualTo:
                        operatorCode = 7;
                        break;
                    case UnaryComparisonOperator.LessThanOrEqualTo:
                        operatorCode = 8;
                        break;
                }

                // A non-empty Formula takes precedence over the constant Value.
                if (dataModel != null)
                {
                    string formula = unary.Formula;
                    if (!string.IsNullOrEmpty(formula))
                    {
                        first = ParseFormulaExpression(formula, row, column, dataModel, dataModel.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                    }
                    else
                    {
                        first = ToExpression(unary.Value);
                    }
                }
            }
            else if (rule is BetweenValuesConditionalFormattingRule)
            {
                BetweenValuesConditionalFormattingRule between = rule as BetweenValuesConditionalFormattingRule;

                // NotBetween gives 2 and Between gives 1. Each bound is then chosen separately,
                // formula before value, so one bound may be a formula while the other is a
                // constant.
                operatorCode = between.IsNotBetween ? 2 : 1;

                if (dataModel != null)
                {
                    string firstFormula = between.FirstFormula;
                    if (!string.IsNullOrEmpty(firstFormula))
                    {
                        first = ParseFormulaExpression(firstFormula, row, column, dataModel, dataModel.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                    }
                    else
                    {
                        first = ToExpression(between.FirstValue);
                    }

                    string secondFormula = between.SecondFormula;
                    if (!string.IsNullOrEmpty(secondFormula))
                    {
                        second = ParseFormulaExpression(secondFormula, row, column, dataModel, dataModel.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                    }
                    else
                    {
                        second = ToExpression(between.SecondValue);
                    }
                }
            }
            else if (rule is FormulaConditionalFormattingRule)
            {
                // Formula rules always get code 0 and only set first. Unlike the other rule kinds,
                // the formula is parsed without checking for an empty string.
                operatorCode = 0;

                FormulaConditionalFormattingRule formulaRule = rule as FormulaConditionalFormattingRule;

                if (dataModel != null)
                {
                    first = ParseFormulaExpression(formulaRule.Formula, row, column, dataModel, dataModel.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                }
            }

            return operatorCode;
        }
        finally
        {
            FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = supt;
        }
    }

    /// <summary>
    /// Recursively replaces external names and references whose Source is this sheet's data model
    /// with a local NameExpression, CellExpression or RangeExpression. It returns false as soon as
    /// one points at any other source. Expressions exposing IArgumentExpressionSupport are walked
    /// argument by argument, and converted arguments are written back into the array returned by
    /// Arguments. A null expression, or one of none of these kinds, counts as success.
    /// </summary>
    private bool TryConvertExternalReferences(SheetView sheet, ref CalcEngine.Expression expression)
    {
        if (expression != null)
        {
            if (expression is CalcEngine.ExternalNameExpression)
            {
                CalcEngine.ExternalNameExpression name = (CalcEngine.ExternalNameExpression)expression;
                // Unlike ConvertExternalReference, a foreign source never yields an error
                // expression here; the caller learns of it only through the false return.
                if (name.Source == sheet.DataModel)
                    expression = new CalcEngine.NameExpression(name.Name);
                else
                    return false;
            }
            else if (expression is CalcEngine.ExternalReferenceExpression)
            {
                CalcEngine.ExternalReferenceExpression reference = (CalcEngine.ExternalReferenceExpression)expression;
                if (reference.Source == sheet.DataModel)
                {
                    // A same-source external reference that is neither a cell nor a range is left
                    // unchanged and still counts as converted.
                    if (expression is CalcEngine.ExternalCellExpression)
                    {
                        CalcEngine.ExternalCellExpression cell = (CalcEngine.ExternalCellExpression)expression;
                        expression = new CalcEngine.CellExpression(((CalcEngine.ExternalReferenceExpression)cell).Row, ((CalcEngine.ExternalReferenceExpression)cell).Column, ((CalcEngine.ExternalReferenceExpression)cell).RowRelative, ((CalcEngine.ExternalReferenceExpression)cell).ColumnRelative);
                    }
                    else if (expression is CalcEngine.ExternalRangeExpression)
                    {
                        CalcEngine.ExternalRangeExpression range = (CalcEngine.ExternalRangeExpression)expression;
                        expression = new CalcEngine.RangeExpression(((CalcEngine.ExternalReferenceExpression)range).Row, ((CalcEngine.ExternalReferenceExpression)range).Column,
                            ((CalcEngine.ExternalReferenceExpression)range).RowCount, ((CalcEngine.ExternalReferenceExpression)range).ColumnCount, ((CalcEngine.ExternalReferenceExpression)range).RowRelative, ((CalcEngine.ExternalReferenceExpression)range).ColumnRelative);
                    }
                }
                else
                    return false;
            }
            else if (expression is CalcEngine.IArgumentExpressionSupport)
            {
                CalcEngine.IArgumentExpressionSupport support = (CalcEngine.IArgumentExpressionSupport)expression;
                // If Arguments is not an Expression array, the arguments are not visited and the
                // method returns true.
                CalcEngine.Expression[] args = support.Arguments as CalcEngine.Expression[];
                if (args != null)
                {
                    int count = args.Length;
                    for (int index = 0; index < count; index++)
                    {
                        CalcEngine.Expression arg = args[index];
                        // When false is returned, the arguments before the failing one have
                        // already been written back.
                        if (TryConvertExternalReferences(sheet, ref arg))
                            args[index] = arg;
                        else
                            return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Orders formattings by their lowest rule priority, ascending. For example, minimums of 3 and
    /// 1 give 2, so the first formatting is placed after the second. A null formatting or one with
    /// no rules counts as priority -1 and sorts ahead of the rest.
    /// </summary>
    private static int CompareByPriority(ConditionalFormatting x, ConditionalFormatting y)
    {
        return GetMinPriority(x) - GetMinPriority(y);
    }

    private static int GetMinPriority(ConditionalFormatting formatting)
    {
        if (formatting == null)
            return -1;
        int min = int.MaxValue;
        foreach (IConditionalFormattingRule rule in formatting.Rules)
        {
            if (rule.Priority < min)
                min = rule.Priority;
        }

        // min is still int.MaxValue only when no rule had a smaller priority, so a formatting
        // whose lowest priority is exactly int.MaxValue is also reported as -1.
        if (min == int.MaxValue)
            return -1;

        return min;
    }

    /// <summary>
    /// Copies the model's formattings into a new list sorted by CompareByPriority, and returns null
    /// rather than an empty list for a null or empty model. List.Sort is not stable, so formattings
    /// that share the same lowest priority may come out in any order.
    /// </summary>
    private List<ConditionalFormatting> GetSortedFormattings(IConditionalFormattingModel model)
    {
        // The model is read through its ICollection and IEnumerable views by casts, which throw if
        // the model does not implement those interfaces.
        if (model == null || ((ICollection<ConditionalFormatting>)model).Count == 0)
            return null;

        List<ConditionalFormatting> list = new List<ConditionalFormatting>();
        list.AddRange((IEnumerable<ConditionalFormatting>)model);

        list.Sort(CompareByPriority);

        return list;
    }
}
