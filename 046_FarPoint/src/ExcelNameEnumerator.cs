/*
 * Exposes spreadsheet names as strings, and bridges a FarPoint function library and reference
 * model onto the GrapeCity calculation engine. NameEnumerator filters an IName sequence by scope
 * and visibility. FunctionInfoAdapter runs a FarPoint FunctionInfo as an engine Function: it
 * screens the arguments, converts each through ValueConverter.ReadValue, calls the FarPoint
 * function, and writes the result back through ValueConverter.ToValue. CalcArrayHelper reads
 * FarPoint arrays and references, or plain scalars, through a single set of calls.
 * FormulaFormatter turns an expression back into formula text with whichever parser matches the
 * expression's kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;
using SFx = GrapeCity.Spreadsheet.Win.SpreadWinEvaluationContext;

internal class NameEnumerator : IEnumerator<string>
{
    /// <summary>
    /// The wrapped enumerator; every member reads from it or forwards to it, so Current is valid
    /// only after MoveNext returned true.
    /// </summary>
    private IEnumerator<GrapeCity.Spreadsheet.IName> _enumerator;
    /// <summary>
    /// Scope filter for MoveNext: true keeps only names that have a worksheet, false keeps only
    /// names without one.
    /// </summary>
    private bool _defined;
    private bool _visibleOnly;

    /// <summary>
    /// This overload leaves both filters false, so MoveNext yields only visible and hidden names
    /// that have no worksheet.
    /// </summary>
    public NameEnumerator(IEnumerator<GrapeCity.Spreadsheet.IName> enumerator)
    {
        _enumerator = enumerator;
    }

    public NameEnumerator(IEnumerable<GrapeCity.Spreadsheet.IName> enumerator, bool defined, bool visibleOnly = false)
    {
        _enumerator = enumerator.GetEnumerator();
        _defined = defined;
        _visibleOnly = visibleOnly;
    }

    /// <summary>
    /// Returns only the name text. It reads the wrapped enumerator's current item, so it has the
    /// same validity rules.
    /// </summary>
    public string Current
    {
        get
        {
            return _enumerator.Current.Name;
        }
    }

    object IEnumerator.Current
    {
        get
        {
            return _enumerator.Current.Name;
        }
    }

    public void Dispose()
    {
        _enumerator.Dispose();
    }

    /// <summary>
    /// Advances the wrapped enumerator, skipping items until one passes both filters. It returns
    /// false only when the source is exhausted.
    /// </summary>
    public bool MoveNext()
    {
        while (true)
        {
            var res = _enumerator.MoveNext();
            if (res == false) return res;
            var name = _enumerator.Current;
            // != binds tighter than ^, so an item is skipped when _defined differs from "has a
            // worksheet". For example, with _defined false, a name with a worksheet gives false ^
            // true, which is skipped.
            if (_defined ^ name.Worksheet != null) continue;  // ^ is XOR
            // Hidden names are dropped only when _visibleOnly was requested.
            if (_visibleOnly && _enumerator.Current.Visible == false) continue;
            break;
        }
        return true;
    }

    public void Reset()
    {
        _enumerator.Reset();
    }
}

#region FunctionInfoAdapter

/// <summary>
/// Runs a FarPoint FunctionInfo inside the GrapeCity engine. It always registers as context
/// sensitive, using the wrapped function's name and argument limits.
/// </summary>
[Serializable]
internal class FunctionInfoAdapter : Function, ISerializable
{
    private FarPoint.CalcEngine.FunctionInfo _functionInfo;

    public FarPoint.CalcEngine.FunctionInfo Info
    {
        get
        {
            return _functionInfo;
        }
    }

    public FunctionInfoAdapter(FarPoint.CalcEngine.FunctionInfo functionInfo)
        : base(functionInfo.Name, functionInfo.MinArgs, functionInfo.MaxArgs, FunctionAttributes.ContextSensitive)
    {
        _functionInfo = functionInfo;
    }

    /// <summary>
    /// Rebuilds the adapter from the value stored under "functionInfo" by GetObjectData. The key
    /// must match on both sides.
    /// </summary>
    protected FunctionInfoAdapter(SerializationInfo info, StreamingContext context)
        : this((FarPoint.CalcEngine.FunctionInfo)info.GetValue("functionInfo", typeof(FarPoint.CalcEngine.FunctionInfo)))
    {
    }

    /// <summary>
    /// The clone shares the same FunctionInfo instance instead of copying it.
    /// </summary>
    protected override GrapeCity.CalcEngine.Function Clone()
    {
        return new FunctionInfoAdapter(_functionInfo);
    }

    #region ISerializable メンバ

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("functionInfo", _functionInfo);
    }

    #endregion

    /// <summary>
    /// Argument screening runs over every index before any conversion takes place. The first
    /// rejected argument ends the call with its error written to both the return value and the
    /// context.
    /// </summary>
    protected override void Evaluate(IArguments arguments, IValue returnValue)
    {
        var argc = (arguments == null) ? 0 : arguments.Count;
        for (int i = 0; i < argc; i++)
        {
            // 呼び出し元が処理できるエラー値はそのまま受け入れる。
            // error があれば最初のエラー値を返す
            if (!_functionInfo.AcceptsError(i) && arguments[i].ValueType == ValueType.Error)
            {
                returnValue.SetValue(arguments[i].GetError(null));
                arguments.EvaluationContext.Error = returnValue.GetError(null);
                return;
            }
            // missing もエラー
            if (!_functionInfo.AcceptsMissingArgument(i) && arguments[i].ValueType == ValueType.Empty)
            {
                returnValue.SetValue(CalcError.NotAvailable);
                arguments.EvaluationContext.Error = CalcError.NotAvailable;
                return;
            }
        }
        try
        {
            // Each argument is converted with no refArg. Whether it stays a reference or is read
            // as a value depends on AcceptsReference for its index.
            object[] extractedArguments = new object[argc];
            for (int i = 0; i < argc; i++)
            {
                extractedArguments[i] = ValueConverter.ReadValue(arguments[i], arguments.EvaluationContext, _functionInfo.AcceptsReference(i), null);
            }
            object funcRes;
            // The context reference is passed only when the function is context sensitive and also
            // context sensitive for this argument count. Otherwise the plain Evaluate overload
            // runs.
            if (_functionInfo.IsContextSensitive && _functionInfo.IsContextSensitiveWhenHasArguments(arguments.Count))
            {
                var evaluator = arguments.EvaluationContext.ReferenceSource as SpreadWorksheet2;
                if (evaluator != null)
                {
                    // The context is a 1 by 1 reference to the calling cell (ContextRow,
                    // ContextColumn) on the evaluating sheet's data model.
                    funcRes = _functionInfo.Evaluate(extractedArguments, new FarPoint.Win.Spread.Model.DefaultSheetDataModel.ConcreteCalcReference(evaluator.DataModel, null, arguments.EvaluationContext.ContextRow, arguments.EvaluationContext.ContextColumn, 1, 1));
                }
                else
                {
                    // When the reference source is not a SpreadWorksheet2, no context cell can be
                    // built, so the result is #VALUE!.
                    funcRes = FarPoint.CalcEngine.CalcError.Value;
                }
            }
            else
            {
                funcRes = _functionInfo.Evaluate(extractedArguments);
            }
            returnValue = ValueConverter.ToValue(funcRes, returnValue, arguments.EvaluationContext);
        }
        catch (InvalidCastException)
        {
            returnValue.SetValue(CalcError.Value);
            arguments.EvaluationContext.Error = CalcError.Value;
        }
    }
}
#endregion
#region ValueConverter
/// <summary>
/// Converts values both ways between the two engines: ToValue writes FarPoint results into an
/// engine IValue, and ReadValue turns engine values into FarPoint objects.
/// </summary>
internal class ValueConverter
{
    /// <summary>
    /// Writes funcRes into arg and returns that same arg. The type checks run in order: null,
    /// error, array or reference, then scalars by TypeCode.
    /// </summary>
    public static IValue ToValue(object funcRes, IValue arg, IEvaluationContext context)
    {
        if (funcRes == null)
        {
            // A null result leaves the cell empty rather than zero.
            arg.Reset();
        }
        else if (funcRes is FarPoint.CalcEngine.CalcError)
        {
            // Errors are matched between the engines through their text form.
            GrapeCity.CalcEngine.CalcErrors.TryParse(funcRes.ToString(), out GrapeCity.CalcEngine.CalcError error);
            arg.SetValue(error);
        }
        else if (CalcArrayHelper.IsArrayOrReference(funcRes))
        {
            if (funcRes is FarPoint.CalcEngine.CalcReference)
            {
                var calcRef = (FarPoint.CalcEngine.CalcReference)funcRes;
                var concreteSheetRef = calcRef.GetSource() as FarPoint.Win.Spread.Model.DefaultSheetDataModel.ConcreteCalcReference;
                // Only references backed by a sheet data model can be mapped back, so any other
                // kind becomes #REF!.
                if (concreteSheetRef == null)
                {
                    arg.SetValue(CalcError.Reference);
                    return arg;
                }
                // Count-based bounds become inclusive end cells: row 3 with RowCount 2 gives rows
                // 3 to 4. The reference stays on its own sheet; one without a worksheet is on the calling sheet.
                arg.SetReference(context, new RangeReference(calcRef.Row, calcRef.Column, calcRef.Row + calcRef.RowCount - 1, calcRef.Column + calcRef.ColumnCount - 1), concreteSheetRef.WorksheetBase as IReferenceSource ?? context.ReferenceSource);
            }
            else
            {
                // Arrays are copied element by element into a new engine array of the same shape.
                var calcArray = funcRes as FarPoint.CalcEngine.CalcArray;
                if (calcArray != null)
                {
                    var row = calcArray.RowCount;
                    var col = calcArray.ColumnCount;

                    var rangeArray = arg.CreateValuesArray(row, col);
                    for (int i = 0; i < row; i++)
                    {
                        for (int j = 0; j < col; j++)
                        {
                            rangeArray[i, j].SetValue(calcArray.GetValue(i, j), false);
                        }
                    }
                    arg.SetValue(rangeArray);
                }
            }
        }
        else
        {
            switch (Type.GetTypeCode(funcRes.GetType()))
            {
                case TypeCode.Boolean:
                    arg.SetValue((bool)funcRes);
                    break;
                case TypeCode.Byte:
                    arg.SetValue(context, (byte)funcRes);
                    break;
                // Dates become OLE Automation serial numbers, the numeric date form the engine
                // stores.
                case TypeCode.DateTime:
                    arg.SetValue(context, ((DateTime)funcRes).ToOADate());
                    break;
                case TypeCode.Decimal:
                    arg.SetValue(context, (double)(Decimal)funcRes);
                    break;
                case TypeCode.Double:
                    arg.SetValue(context, (double)funcRes);
                    break;
                case TypeCode.Int16:
                    arg.SetValue(context, (Int16)funcRes);
                    break;
                case TypeCode.Int32:
                    arg.SetValue(context, (Int32)funcRes);
                    break;
                case TypeCode.Int64:
                    arg.SetValue(context, (Int64)funcRes);
                    break;
                case TypeCode.SByte:
                    arg.SetValue(context, (SByte)funcRes);
                    break;
                case TypeCode.Single:
                    arg.SetValue(context, (double)(Single)funcRes);
                    break;
                case TypeCode.String:
                    arg.SetValue((string)funcRes);
                    break;
                case TypeCode.UInt16:
                    arg.SetValue(context, (UInt16)funcRes);
                    break;
                case TypeCode.UInt32:
                    arg.SetValue(context, (UInt32)funcRes);
                    break;
                case TypeCode.UInt64:
                    arg.SetValue(context, (UInt64)funcRes);
                    break;
                // A char, an empty value or DBNull has no numeric meaning here, so each becomes
                // #VALUE!.
                case TypeCode.Char:
                case TypeCode.Empty:
                case TypeCode.DBNull:
                    arg.SetValue(CalcError.Value);
                    break;
                default:
                    // A TimeSpan becomes a fraction of days: 36 hours gives 1.5.
                    if (funcRes is TimeSpan)
                    {
                        arg.SetValue(context, ((TimeSpan)funcRes).TotalDays);
                    }
                    else if (funcRes is DateTimeOffset)
                    {
                        // Only the DateTime part of a DateTimeOffset is used, so the offset is
                        // dropped before the serial number is taken.
                        arg.SetValue(context, ((DateTimeOffset)funcRes).DateTime.ToOADate());
                    }
                    else
                    {
                        // Any other type is converted to a number with the current culture. An
                        // object without IConvertible throws InvalidCastException, which Evaluate
                        // turns into #VALUE!.
                        arg.SetValue(context, Convert.ToDouble(funcRes, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    break;
            }
        }
        return arg;
    }

    /// <summary>
    /// Converts arg into the object a FarPoint function expects, and optionally mirrors the engine
    /// value into refArg. The loop repeats only for a single-cell reference, which is first
    /// replaced by that cell's value.
    /// </summary>
    public static object ReadValue(IValue arg, IEvaluationContext context, bool isReference, IValue refArg)
    {
        object res = null;
        // A pending context error overrides the argument itself, so every later argument also
        // reads as that error.
        if (context.Error != CalcError.None)
        {
            if (refArg != null) refArg.SetValue(context.Error);
            res = ToFarPointError(context.Error);
            return res;
        }

        while (true)
        {
            switch (arg.ValueType)
            {
                case ValueType.Empty:
                    res = null;
                    if (refArg != null) refArg.Reset();
                    break;
                case ValueType.Error:
                    CalcError error = arg.GetError(context);
                    if (refArg != null) refArg.SetValue(error);
                    res = ToFarPointError(error);
                    break;
                case ValueType.Logical:
                    var logicalValue = arg.GetLogical(context, true);
                    if (refArg != null) refArg.SetValue(logicalValue);
                    res = logicalValue;
                    break;
                case ValueType.Number:
                    var number = arg.GetNumber(context, true);
                    if (refArg != null) refArg.SetValue(number);
                    res = number;
                    break;
                case ValueType.Text:
                    var text = arg.GetText(context, true);
                    if (refArg != null) refArg.SetValue(text);
                    res = text;
                    break;
                case ValueType.Reference:
                case ValueType.UniReference:
                    {
                        RangeReference range;
                        IReferenceSource source;

                        range = arg.GetReference(context, 0);
                        source = arg.GetReferenceSource(context);
                        // refArg receives the reference as written, before a whole row or whole
                        // column is widened below.
                        if (refArg != null) refArg.SetReference(context, range, source);

                        // A row of -1 marks a whole-column reference. It is widened to rows 0
                        // through RowCount - 1 of its source, and a column of -1 is widened in the
                        // same way.
                        if (range.Row == -1)
                        {
                            range = new RangeReference(0, range.Column, source.RowCount - 1, range.Column2);
                        }
                        else if (range.Column == -1)
                        {
                            range = new RangeReference(range.Row, 0, range.Row2, source.ColumnCount - 1);
                        }
                        // Counts are inclusive spans: rows 2 to 5 give RowCount 5 - 2 + 1 = 4.
                        if (isReference)
                        {
                            var sourceBase = source as GrapeCity.Spreadsheet.WorksheetBase;
                            res = new FarPoint.Win.Spread.Model.DefaultSheetDataModel.ConcreteCalcReference(null, sourceBase, range.Row, range.Column, range.Row2 - range.Row + 1, range.Column2 - range.Column + 1);
                        }
                        else
                        {
                            if (range.Row == range.Row2 && range.Column == range.Column2)
                            {
                                var fxContext = context as SFx;
                                // A single cell is read into arg itself, replacing the reference
                                // with its value before the next pass (from its sheet under the engine's own contexts).
                                if (fxContext != null) fxContext.GetValueInternal(source, range.Row, range.Column, arg);
                                else arg.SetValue(source.GetCellValue(range.Row, range.Column));
                                continue;
                            }
                            else
                            {
                                var sourceBase = source as GrapeCity.Spreadsheet.WorksheetBase;
                                res = new FarPoint.Win.Spread.Model.DefaultSheetDataModel.ConcreteCalcArray(null, sourceBase, range.Row, range.Column, range.Row2 - range.Row + 1, range.Column2 - range.Column + 1);
                            }
                        }
                    }
                    break;
                // Multi-area and array values have no FarPoint form here. The function receives
                // #VALUE! while refArg still gets the full value.
                case ValueType.UniReferenceArray:
                    if (refArg != null)
                    {
                        refArg.SetReference(context, arg.GetReference(context, 0), arg.GetReferenceSource(context), arg.GetReferenceSource2(context));
                    }
                    res = FarPoint.CalcEngine.CalcError.Value;
                    break;
                case ValueType.ReferenceArray:
                    if (refArg != null)
                    {
                        var refCount = arg.ReferenceCount;
                        var refcArray = new RangeReference[refCount];
                        arg.CopyReferenceTo(context, refcArray, 0);
                        refArg.SetReference(context, refcArray, arg.GetReferenceSource(context));
                    }
                    res = FarPoint.CalcEngine.CalcError.Value;
                    break;
                case ValueType.DateTime:
                    var date = arg.GetDate(context, true);
                    if (refArg != null) refArg.SetValue(date);
                    res = date;
                    break;
                case ValueType.TimeSpan:
                    var time = arg.GetTime(context, true);
                    if (refArg != null) refArg.SetValue(time);
                    res = time;
                    break;
                case ValueType.Array:
                    if (refArg != null) refArg.SetValue(arg.GetValuesArray());
                    res = FarPoint.CalcEngine.CalcError.Value;
                    break;
            }
            return res;
        }
    }

    /// <summary>
    /// Maps six engine errors to their FarPoint equivalents. Every other value, including one with
    /// no counterpart, becomes #VALUE!.
    /// </summary>
    public static FarPoint.CalcEngine.CalcError ToFarPointError(CalcError error)
    {
        switch (error)
        {
            case CalcError.DivideByZero:
                return FarPoint.CalcEngine.CalcError.DivideByZero;
            case CalcError.Name:
                return FarPoint.CalcEngine.CalcError.Name;
            case CalcError.NotAvailable:
                return FarPoint.CalcEngine.CalcError.NotAvailable;
            case CalcError.Null:
                return FarPoint.CalcEngine.CalcError.Null;
            case CalcError.Number:
                return FarPoint.CalcEngine.CalcError.Number;
            case CalcError.Reference:
                return FarPoint.CalcEngine.CalcError.Reference;
            default:
                return FarPoint.CalcEngine.CalcError.Value;
        }
    }
}
#endregion

#region CalcArrayHelper

/// <summary>
/// Lets callers treat a FarPoint array, a FarPoint reference or a plain scalar the same way. A
/// scalar counts as one 1 by 1 element equal to itself.
/// </summary>
internal class CalcArrayHelper
{
    public static bool IsArrayOrReference(object value)
    {
        return value is FarPoint.CalcEngine.CalcArray || value is FarPoint.CalcEngine.CalcReference;
    }


    /// <summary>
    /// Returns the element count, rows times columns: a 3 by 4 array gives 12, and a scalar gives
    /// 1.
    /// </summary>
    public static int GetCount(object value)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            var array = (FarPoint.CalcEngine.CalcArray)value;
            return array.RowCount * array.ColumnCount;
        }
        else if (value is FarPoint.CalcEngine.CalcReference)
        {
            var calcref = (FarPoint.CalcEngine.CalcReference)value;
            return calcref.RowCount * calcref.ColumnCount;
        }
        return 1;
    }

    public static int GetRowCount(object value)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            return ((FarPoint.CalcEngine.CalcArray)value).RowCount;
        }
        else if (value is FarPoint.CalcEngine.CalcReference)
        {
            return ((FarPoint.CalcEngine.CalcReference)value).RowCount;
        }
        return 1;
    }

    public static int GetColumnCount(object value)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            return ((FarPoint.CalcEngine.CalcArray)value).ColumnCount;
        }
        else if (value is FarPoint.CalcEngine.CalcReference)
        {
            return ((FarPoint.CalcEngine.CalcReference)value).ColumnCount;
        }
        return 1;
    }

    /// <summary>
    /// Index is row-major. With 3 columns, index 7 gives row 7 / 3 = 2 and column 7 % 3 = 1. For
    /// references the offset is added to the reference's own Row and Column.
    /// </summary>
    public static object GetElement(object value, int index)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            var array = (FarPoint.CalcEngine.CalcArray)value;
            int col = array.ColumnCount;
            return array.GetValue(index / col, index % col);
        }
        else if (value is FarPoint.CalcEngine.CalcReference)
        {
            var calcref = (FarPoint.CalcEngine.CalcReference)value;
            int col = calcref.ColumnCount;
            return calcref.GetValue(calcref.Row + index / col, calcref.Column + index % col);
        }
        return value;
    }

    /// <summary>
    /// Row and column are relative to the array or reference. For a reference they are shifted by
    /// its top-left cell before reading.
    /// </summary>
    public static object GetElementAt(object value, int row, int column)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            var array = (FarPoint.CalcEngine.CalcArray)value;
            return array.GetValue(row, column);
        }
        else if (value is FarPoint.CalcEngine.CalcReference)
        {
            var calcref = (FarPoint.CalcEngine.CalcReference)value;
            return calcref.GetValue(calcref.Row + row, calcref.Column + column);
        }
        return value;
    }
    /// <summary>
    /// Subtotal marks exist only on references, so arrays and scalars always report false.
    /// </summary>
    public static bool IsSubtotalByIndex(object value, int index)
    {
        if (value is FarPoint.CalcEngine.CalcReference)
        {
            var calcref = (FarPoint.CalcEngine.CalcReference)value;
            int col = calcref.ColumnCount;
            return calcref.IsSubtotal(calcref.Row + index / col, calcref.Column + index % col);
        }
        return false;
    }

    public static bool IsSubtotalAt(object value, int row, int column)
    {
        if (value is FarPoint.CalcEngine.CalcReference)
        {
            var calcref = (FarPoint.CalcEngine.CalcReference)value;
            return calcref.IsSubtotal(calcref.Row + row, calcref.Column + column);
        }
        return false;
    }

    /// <summary>
    /// Returns null for arrays and scalars, so callers must treat null as "no visibility
    /// information".
    /// </summary>
    public static bool[] GetRowVisibles(object value)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            return null;
        }
        else if (value is FarPoint.CalcEngine.CalcReference)
        {
            var calcref = (FarPoint.CalcEngine.CalcReference)value;
            return calcref.GetRowVisibles();
        }
        return null;
    }

    /// <summary>
    /// Picks the cell of reference that lines up with the given row or column. A single cell is
    /// always returned. For a single row the cell is chosen by column, and for a single column by
    /// row. Example: rows 2 to 4 in one column with row 3 gives GetElement index 1, the cell in row
    /// 3. Anything else, or a position outside the span, gives #VALUE!.
    /// </summary>
    internal static object GetCellValue(FarPoint.CalcEngine.CalcReference reference, int row, int column)
    {
        if (reference.RowCount == 1 && reference.ColumnCount == 1)
        {
            // 通常の単数参照
            return GetElement(reference, 0);
        }
        else if (reference.RowCount == 1
              && reference.Column <= column
              && reference.Column + reference.ColumnCount > column)
        {
            // AreaReference
            return GetElement(reference, column - reference.Column);
        }
        else if (reference.ColumnCount == 1
              && reference.Row <= row
              && reference.Row + reference.RowCount > row)
        {
            // AreaReference
            return GetElement(reference, row - reference.Row);
        }
        return FarPoint.CalcEngine.CalcError.Value;
    }
}
#endregion

#region FormulaFormatter
internal class FormulaFormatter
{
    /// <summary>
    /// Wrapped engine expressions are unparsed by the GrapeCity formatter against the sheet. Native
    /// FarPoint expressions use the Excel 2007 parser or the local one, depending on useXlsxParser.
    /// </summary>
    internal string Unparse(int row, int column, FarPoint.CalcEngine.Expression expression, bool useXlsxParser, bool useA1Style, GrapeCity.Spreadsheet.Worksheet sheet)
    {
        if (expression is SheetExpression)
        {
            return GrapeCity.Spreadsheet.Win.ExpressionUtils.UnparseFormula(((SheetExpression)expression).InnerExpression, row, column, useA1Style, sheet);
        }

        var parser = useXlsxParser ? FarPoint.Win.Spread.Model.Parser.Excel12 : FarPoint.Win.Spread.Model.Parser.LocalSupport;
        // Negative row and column are clamped to 0 before they reach the FarPoint parser.
        return parser.Unparse(expression, 0 < row ? row : 0, 0 < column ? column : 0, useA1Style);
    }

    public static string FormatFormula(GrapeCity.CalcEngine.Expression expression, int row, int column, bool useA1Style, GrapeCity.Spreadsheet.Worksheet sheet)
    {
        return GrapeCity.Spreadsheet.Win.ExpressionUtils.UnparseFormula(expression, row, column, useA1Style, sheet);
    }
}
#endregion
