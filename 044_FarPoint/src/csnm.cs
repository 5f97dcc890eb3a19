/// <summary>
/// Bridges functions and values written for the FarPoint calc API onto the GrapeCity calc engine,
/// and also filters workbook names for enumeration. A function call runs through
/// CalcFunctionAdapter. It screens the engine's arguments and turns each one into an old-style
/// object with CalcValueHelper.ReadValue. It then runs the wrapped FunctionInfo and writes the
/// answer back through CalcValueHelper.AssignResult. Cell ranges cross the boundary as
/// ConcreteCalcReference or ConcreteCalcArray objects, which CalcArrayHelper reads in row-major
/// order alongside plain scalars. NameEnumerator yields the Name strings of names whose scope
/// matches a flag, and FormulaUnparser turns either kind of expression back into formula text.
/// </summary>
internal class NameEnumerator : System.Collections.Generic.IEnumerator<string>, System.IDisposable, System.Collections.IEnumerator
{
    /// <summary>
    /// Underlying enumerator, owned by this object: Dispose and Reset are passed straight through
    /// to it.
    /// </summary>
    private System.Collections.Generic.IEnumerator<GrapeCity.Spreadsheet.IName> names;
    /// <summary>
    /// When true, only names bound to a worksheet are yielded; when false, only names with no
    /// worksheet.
    /// </summary>
    private bool localNames;
    private bool visibleOnly;
    /// <summary>
    /// Leaves both flags false, so this form yields only names with no worksheet, whether visible
    /// or not.
    /// </summary>
    public NameEnumerator(System.Collections.Generic.IEnumerator<GrapeCity.Spreadsheet.IName> names)
    {
        this.names = names;
    }
    public NameEnumerator(System.Collections.Generic.IEnumerable<GrapeCity.Spreadsheet.IName> names, bool localNames, bool visibleOnly = false)
    {
        this.names = names.GetEnumerator();
        this.localNames = localNames;
        this.visibleOnly = visibleOnly;
    }
    public string Current
    {
        get
        {
            // Valid only after MoveNext has returned true, because it reads the underlying
            // enumerator's current item.
            return this.names.Current.Name;
        }
    }
    object System.Collections.IEnumerator.Current
    {
        get
        {
            return this.names.Current.Name;
        }
    }
    public void Dispose()
    {
        this.names.Dispose();
    }
    /// <summary>
    /// Advances the underlying enumerator past every name the filter rejects and stops at the first
    /// one it accepts. Returns false once the underlying sequence ends.
    /// </summary>
    public bool MoveNext()
    {
        GrapeCity.Spreadsheet.IName name;
        do
        {
            bool moved = this.names.MoveNext();
            if (!moved)
            {
                return moved;
            }
            name = this.names.Current;
        } while (this.localNames ^ name.Worksheet != null || this.visibleOnly && !this.names.Current.Visible);
        return true;
    }
    public void Reset()
    {
        // Only the position is rewound; the scope and visibility flags stay as constructed.
        this.names.Reset();
    }
}
[System.Serializable]
internal class CalcFunctionAdapter : GrapeCity.CalcEngine.Function, System.Runtime.Serialization.ISerializable
{
    private FarPoint.CalcEngine.FunctionInfo functionInfo;
    public FarPoint.CalcEngine.FunctionInfo FunctionInfo
    {
        get
        {
            return functionInfo;
        }
    }
    /// <summary>
    /// Name and argument limits are taken from the FunctionInfo, so the engine enforces the same
    /// arity as the wrapped function.
    /// </summary>
    public CalcFunctionAdapter(FarPoint.CalcEngine.FunctionInfo functionInfo) : base(functionInfo.Name, functionInfo.MinArgs, functionInfo.MaxArgs, (GrapeCity.CalcEngine.FunctionAttributes)4611686018427387904L)
    {
        this.functionInfo = functionInfo;
        IsAttached = false;
    }
    /// <summary>
    /// Deserialization reads back only the FunctionInfo that GetObjectData stored and rebuilds
    /// everything else through the main constructor.
    /// </summary>
    protected CalcFunctionAdapter(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : this((FarPoint.CalcEngine.FunctionInfo)info.GetValue("functionInfo", typeof(FarPoint.CalcEngine.FunctionInfo)))
    {
    }
    /// <summary>
    /// The copy shares the same FunctionInfo instance and gets fresh base state from the
    /// constructor.
    /// </summary>
    protected override GrapeCity.CalcEngine.Function Clone()
    {
        return new CalcFunctionAdapter(functionInfo);
    }
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        info.AddValue("functionInfo", this.functionInfo);
    }
    /// <summary>
    /// Screens the arguments, converts them, evaluates, and converts the answer back. Any failure
    /// leaves an error both in result and in the evaluation context.
    /// </summary>
    protected override void Evaluate(GrapeCity.CalcEngine.IArguments args, GrapeCity.CalcEngine.IValue result)
    {
        // A null argument list is treated as zero arguments.
        int count = args == null ? 0 : args.Count;
        for (int index = 0; index < count; index++)
        {
            // Arguments are scanned in index order and the first rejected one decides the result.
            // At a given index, the error check comes before the empty check.
            if (!this.functionInfo.AcceptsError(index) && args[index].ValueType == GrapeCity.CalcEngine.ValueType.Error)
            {
                ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)args[index]).GetError((GrapeCity.CalcEngine.IEvaluationContext)null));
                // The error is copied into the context as well as the result, so the engine sees
                // the call as failed.
                args.EvaluationContext.Error = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)result).GetError((GrapeCity.CalcEngine.IEvaluationContext)null);
                return;
            }
            // An empty argument at a position that doesn't accept missing arguments yields #N/A
            // without calling the function.
            if (!this.functionInfo.AcceptsMissingArgument(index) && args[index].ValueType == GrapeCity.CalcEngine.ValueType.Empty)
            {
                ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(GrapeCity.CalcEngine.CalcError.NotAvailable);
                args.EvaluationContext.Error = GrapeCity.CalcEngine.CalcError.NotAvailable;
                return;
            }
        }
        try
        {
            // One converted object per argument, in the same order as args.
            object[] values = new object[count];
            object value;
            for (int index = 0; index < count; index++)
            {
                // The function's per-index AcceptsReference flag decides whether a range arrives
                // as a ConcreteCalcReference or is read as values. No target is passed, so nothing
                // is written back to the engine here.
                values[index] = CalcValueHelper.ReadValue(args[index], args.EvaluationContext, this.functionInfo.AcceptsReference(index), null);
            }
            // Only context-sensitive functions receive the calling cell, and only when
            // FunctionInfo confirms that for this argument count.
            if (this.functionInfo.IsContextSensitive && this.functionInfo.IsContextSensitiveWhenHasArguments(args.Count))
            {
                SpreadWorksheetAdapter adapter = args.EvaluationContext.ReferenceSource as SpreadWorksheetAdapter;
                if (adapter != null)
                {
                    // The calling cell is passed as a 1×1 reference into the adapter's bound data
                    // model, at the context row and column.
                    value = this.functionInfo.Evaluate(values, new FarPoint.Win.Spread.Model.DefaultSheetDataModel.ConcreteCalcReference(adapter.BoundDataModel, null, args.EvaluationContext.ContextRow, args.EvaluationContext.ContextColumn, 1, 1));
                }
                else
                {
                    // Without a SpreadWorksheetAdapter there is no data model to point at, so the
                    // call answers #VALUE!. AssignResult then carries that error into result.
                    value = FarPoint.CalcEngine.CalcError.Value;
                }
            }
            else
            {
                value = this.functionInfo.Evaluate(values);
            }
            // The converted answer is written into result itself, which is the object the engine
            // reads after this call.
            result = CalcValueHelper.AssignResult(value, result, args.EvaluationContext);
        }
        catch (System.InvalidCastException)
        {
            ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(GrapeCity.CalcEngine.CalcError.Value);
            args.EvaluationContext.Error = GrapeCity.CalcEngine.CalcError.Value;
        }
    }
}
/// <summary>
/// Converts values in both directions between the old object model and the engine's IValue.
/// </summary>
internal class CalcValueHelper
{
    /// <summary>
    /// Writes an old-style function answer into result and returns that same object. Null resets
    /// the result to empty, an old CalcError becomes the matching engine error, references and
    /// arrays are unpacked, and scalars are set by type.
    /// </summary>
    public static GrapeCity.CalcEngine.IValue AssignResult(object value, GrapeCity.CalcEngine.IValue result, GrapeCity.CalcEngine.IEvaluationContext context)
    {
        if (value == null)
        {
            ((GrapeCity.CalcEngine.IPrimitiveValue)result).Reset();
        }
        else if (value is FarPoint.CalcEngine.CalcError)
        {
            ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(((FarPoint.CalcEngine.CalcError)value).Error);
        }
        else if (CalcArrayHelper.IsArrayOrReference(value))
        {
            // IsArrayOrReference has already passed, so a value that is not a reference must be a
            // CalcArray. That makes the array branch below the only other case.
            if (value is FarPoint.CalcEngine.CalcReference)
            {
                FarPoint.CalcEngine.CalcReference reference = (FarPoint.CalcEngine.CalcReference)value;
                FarPoint.Win.Spread.Model.DefaultSheetDataModel.ConcreteCalcReference concreteReference = reference.GetSource() as FarPoint.Win.Spread.Model.DefaultSheetDataModel.ConcreteCalcReference;
                if (concreteReference != null)
                {
                    // The older reference stores a start and counts, the newer one inclusive end
                    // points: row 3 with RowCount 2 ends at row 3 + 2 - 1 = 4. The reference keeps
                    // the sheet it came from; one without a worksheet is on the context's sheet.
                    result.SetReference(context, new GrapeCity.CalcEngine.RangeReference(reference.Row, reference.Column, reference.Row + reference.RowCount - 1, reference.Column + reference.ColumnCount - 1), concreteReference.WorksheetBase as GrapeCity.CalcEngine.IReferenceSource ?? context.ReferenceSource);
                }
                else
                {
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(GrapeCity.CalcEngine.CalcError.Reference);
                }
            }
            else
            {
                // Each element is copied into a new engine array of the same shape, position by
                // position.
                FarPoint.CalcEngine.CalcArray array = value as FarPoint.CalcEngine.CalcArray;
                if (array != null)
                {
                    int rowCount = array.RowCount;
                    int columnCount = array.ColumnCount;
                    GrapeCity.CalcEngine.IValuesArray values = result.CreateValuesArray(rowCount, columnCount);
                    for (int row = 0; row < rowCount; row++)
                    {
                        for (int column = 0; column < columnCount; column++)
                        {
                            values[row, column].SetValue((object)array.GetValue(row, column), false);
                        }
                    }
                    result.SetValue(values);
                }
            }
        }
        else
        {
            // Every numeric CLR type is widened to double before it reaches the engine. A DateTime
            // becomes its OLE Automation serial number.
            switch (System.Type.GetTypeCode(value.GetType()))
            {
                case System.TypeCode.Boolean:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue((bool)value);
                    return result;
                case System.TypeCode.Byte:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)(byte)value);
                    return result;
                case System.TypeCode.DateTime:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, ((System.DateTime)value).ToOADate());
                    return result;
                case System.TypeCode.Decimal:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)(decimal)value);
                    return result;
                case System.TypeCode.Double:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)value);
                    return result;
                case System.TypeCode.Int16:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)(short)value);
                    return result;
                case System.TypeCode.Int32:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)(int)value);
                    return result;
                case System.TypeCode.Int64:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)(long)value);
                    return result;
                case System.TypeCode.SByte:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)(sbyte)value);
                    return result;
                case System.TypeCode.Single:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)(float)value);
                    return result;
                case System.TypeCode.UInt16:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)(ushort)value);
                    return result;
                case System.TypeCode.UInt32:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)(uint)value);
                    return result;
                case System.TypeCode.UInt64:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (double)(ulong)value);
                    return result;
                case System.TypeCode.String:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, (string)value);
                    return result;
                // Char and DBNull have no engine equivalent and become #VALUE!.
                case System.TypeCode.Empty:
                case System.TypeCode.DBNull:
                case System.TypeCode.Char:
                    ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(GrapeCity.CalcEngine.CalcError.Value);
                    return result;
            }
            // A TimeSpan becomes a fraction of days, so 12 hours gives 0.5. A DateTimeOffset keeps
            // only its clock time, and its offset is dropped.
            if (value is System.TimeSpan)
            {
                ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, ((System.TimeSpan)value).TotalDays);
            }
            else if (value is System.DateTimeOffset)
            {
                ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, ((System.DateTimeOffset)value).DateTime.ToOADate());
            }
            else
            {
                ((GrapeCity.CalcEngine.IPrimitiveValue)result).SetValue(context, System.Convert.ToDouble(value, System.Globalization.CultureInfo.CurrentCulture));
            }
        }
        return result;
    }
    /// <summary>
    /// Turns an engine value into an old-style object. When target is not null, it also copies the
    /// value into target in engine form. Ranges are expanded, then returned as a reference or an
    /// array, or, for one cell, read down to that cell's value.
    /// </summary>
    public static object ReadValue(GrapeCity.CalcEngine.IValue value, GrapeCity.CalcEngine.IEvaluationContext context, bool asReference, GrapeCity.CalcEngine.IValue target)
    {
        // An error already pending in the context wins over the argument itself. It is mapped and
        // returned without looking at value.
        if (context.Error != GrapeCity.CalcEngine.CalcError.None)
        {
            if (target != null)
            {
                ((GrapeCity.CalcEngine.IPrimitiveValue)target).SetValue(context.Error);
            }
            return MapError(context.Error);
        }
        // The loop lets the single-cell path at the bottom fill value with the cell's content. The
        // switch then runs again on the new type.
        while (true)
        {
            switch (value.ValueType)
            {
                // Empty reads as null, which AssignResult turns back into an empty result.
                case GrapeCity.CalcEngine.ValueType.Empty:
                    if (target != null)
                    {
                        ((GrapeCity.CalcEngine.IPrimitiveValue)target).Reset();
                    }
                    return null;
                // Engine errors are returned as the matching FarPoint CalcError via MapError.
                case GrapeCity.CalcEngine.ValueType.Error:
                    GrapeCity.CalcEngine.CalcError error = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetError(context);
                    if (target != null)
                    {
                        ((GrapeCity.CalcEngine.IPrimitiveValue)target).SetValue(error);
                    }
                    return MapError(error);
                case GrapeCity.CalcEngine.ValueType.Logical:
                    bool logical = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetLogical(context, true);
                    if (target != null)
                    {
                        ((GrapeCity.CalcEngine.IPrimitiveValue)target).SetValue(logical);
                    }
                    return logical;
                case GrapeCity.CalcEngine.ValueType.Text:
                    string text = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetText(context, true);
                    if (target != null)
                    {
                        ((GrapeCity.CalcEngine.IPrimitiveValue)target).SetValue((object)text, false);
                    }
                    return text;
                case GrapeCity.CalcEngine.ValueType.Number:
                    double number = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetNumber(context, true);
                    if (target != null)
                    {
                        ((GrapeCity.CalcEngine.IPrimitiveValue)target).SetValue((object)number, false);
                    }
                    return number;
                case GrapeCity.CalcEngine.ValueType.Date:
                    System.DateTime date = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetDate(context, true);
                    if (target != null)
                    {
                        ((GrapeCity.CalcEngine.IPrimitiveValue)target).SetValue(date);
                    }
                    return date;
                case GrapeCity.CalcEngine.ValueType.Time:
                    System.TimeSpan time = ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetTime(context, true);
                    if (target != null)
                    {
                        ((GrapeCity.CalcEngine.IPrimitiveValue)target).SetValue(time);
                    }
                    return time;
                // An inline array is passed through to target as it stands, but a function reading
                // it here gets #VALUE!.
                case GrapeCity.CalcEngine.ValueType.ValuesArray:
                    if (target != null)
                    {
                        target.SetValue(value.GetValuesArray());
                    }
                    return FarPoint.CalcEngine.CalcError.Value;
                // Both of these cast types copy their references into target and hand the function
                // #VALUE!. They are never expanded into values.
                case (GrapeCity.CalcEngine.ValueType)20:
                    if (target != null)
                    {
                        int referenceCount = value.ReferenceCount;
                        GrapeCity.CalcEngine.RangeReference[] references = new GrapeCity.CalcEngine.RangeReference[referenceCount];
                        value.CopyReferenceTo(context, references, 0);
                        target.SetReference(context, references, value.GetReferenceSource(context));
                    }
                    return FarPoint.CalcEngine.CalcError.Value;
                case (GrapeCity.CalcEngine.ValueType)21:
                    if (target != null)
                    {
                        target.SetReference(context, value.GetReference(context, 0), value.GetReferenceSource(context), value.GetReferenceSource2(context));
                    }
                    return FarPoint.CalcEngine.CalcError.Value;
                // These two cast types break out of the switch and are read as a single range
                // below.
                case (GrapeCity.CalcEngine.ValueType)18:
                    break;
                case (GrapeCity.CalcEngine.ValueType)19:
                    break;
                default:
                    return null;
            }
            // Only the first range and its source are used.
            GrapeCity.CalcEngine.RangeReference range = value.GetReference(context, 0);
            GrapeCity.CalcEngine.IReferenceSource source = value.GetReferenceSource(context);
            if (target != null)
            {
                target.SetReference(context, range, source);
            }
            // A row of -1 marks a span that covers every row. It is widened to rows 0 through
            // source.RowCount - 1, so a source with 100 rows gives rows 0 to 99.
            if (range.Row == -1)
            {
                // Likewise, a column of -1 is widened to columns 0 through source.ColumnCount - 1.
                range = new GrapeCity.CalcEngine.RangeReference(0, range.Column, source.RowCount - 1, range.Column2);
            }
            else if (range.Column == -1)
            {
                range = new GrapeCity.CalcEngine.RangeReference(range.Row, 0, range.Row2, source.ColumnCount - 1);
            }
            // Inclusive end points become counts here: rows 2 to 4 give a RowCount of 4 - 2 + 1 =
            // 3.
            if (asReference)
            {
                GrapeCity.Spreadsheet.WorksheetBase referenceSheet = source as GrapeCity.Spreadsheet.WorksheetBase;
                return new FarPoint.Win.Spread.Model.DefaultSheetDataModel.ConcreteCalcReference(null, referenceSheet, range.Row, range.Column, range.Row2 - range.Row + 1, range.Column2 - range.Column + 1);
            }
            // Any range wider or taller than one cell becomes a ConcreteCalcArray over the same
            // sheet and bounds.
            if (range.Row != range.Row2 || range.Column != range.Column2)
            {
                GrapeCity.Spreadsheet.WorksheetBase arraySheet = source as GrapeCity.Spreadsheet.WorksheetBase;
                return new FarPoint.Win.Spread.Model.DefaultSheetDataModel.ConcreteCalcArray(null, arraySheet, range.Row, range.Column, range.Row2 - range.Row + 1, range.Column2 - range.Column + 1);
            }
            // This cast throws when the context is another type, and CalcFunctionAdapter.Evaluate
            // turns that into #VALUE!.
            GrapeCity.Spreadsheet.Win.SpreadWinEvaluationContext winContext = (GrapeCity.Spreadsheet.Win.SpreadWinEvaluationContext)context;
            // After this call the loop switches on value again. If a target was given, it was
            // first set to the reference and is then overwritten with the cell's value on the next
            // pass.
            winContext.GetValueInternal(source, range.Row, range.Column, value);
        }
    }
    /// <summary>
    /// Maps engine errors onto the old error set one to one. Anything without a match, None
    /// included, becomes Value.
    /// </summary>
    public static FarPoint.CalcEngine.CalcError MapError(GrapeCity.CalcEngine.CalcError error)
    {
        switch (error)
        {
            case GrapeCity.CalcEngine.CalcError.DivideByZero:
                return FarPoint.CalcEngine.CalcError.DivideByZero;
            case GrapeCity.CalcEngine.CalcError.Name:
                return FarPoint.CalcEngine.CalcError.Name;
            case GrapeCity.CalcEngine.CalcError.NotAvailable:
                return FarPoint.CalcEngine.CalcError.NotAvailable;
            case GrapeCity.CalcEngine.CalcError.Null:
                return FarPoint.CalcEngine.CalcError.Null;
            case GrapeCity.CalcEngine.CalcError.Number:
                return FarPoint.CalcEngine.CalcError.Number;
            case GrapeCity.CalcEngine.CalcError.Reference:
                return FarPoint.CalcEngine.CalcError.Reference;
            default:
                return FarPoint.CalcEngine.CalcError.Value;
        }
    }
}
/// <summary>
/// Reads CalcArray and CalcReference values and plain scalars through one interface. A scalar acts
/// as a 1×1 block holding itself.
/// </summary>
internal class CalcArrayHelper
{
    public static bool IsArrayOrReference(object value)
    {
        return value is FarPoint.CalcEngine.CalcArray || value is FarPoint.CalcEngine.CalcReference;
    }
    /// <summary>
    /// A scalar counts as one cell, so callers can loop over every argument the same way.
    /// </summary>
    public static int GetCellCount(object value)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            FarPoint.CalcEngine.CalcArray array = (FarPoint.CalcEngine.CalcArray)value;
            return array.RowCount * array.ColumnCount;
        }
        if (value is FarPoint.CalcEngine.CalcReference)
        {
            FarPoint.CalcEngine.CalcReference reference = (FarPoint.CalcEngine.CalcReference)value;
            return reference.RowCount * reference.ColumnCount;
        }
        return 1;
    }
    public static int GetRowCount(object value)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            return ((FarPoint.CalcEngine.CalcArray)value).RowCount;
        }
        if (value is FarPoint.CalcEngine.CalcReference)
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
        if (value is FarPoint.CalcEngine.CalcReference)
        {
            return ((FarPoint.CalcEngine.CalcReference)value).ColumnCount;
        }
        return 1;
    }
    /// <summary>
    /// Index runs in row-major order. With 3 columns, index 7 is row 7 / 3 = 2 and column 7 % 3 =
    /// 1.
    /// </summary>
    public static object GetValueByIndex(object value, int index)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            FarPoint.CalcEngine.CalcArray array = (FarPoint.CalcEngine.CalcArray)value;
            int arrayColumns = array.ColumnCount;
            return array.GetValue(index / arrayColumns, index % arrayColumns);
        }
        if (value is FarPoint.CalcEngine.CalcReference)
        {
            FarPoint.CalcEngine.CalcReference reference = (FarPoint.CalcEngine.CalcReference)value;
            int referenceColumns = reference.ColumnCount;
            // A reference reads through absolute sheet coordinates. With Row 5, Column 2 and 3
            // columns, index 7 reads cell (7, 3).
            return reference.GetValue(reference.Row + index / referenceColumns, reference.Column + index % referenceColumns);
        }
        return value;
    }
    /// <summary>
    /// Row and column are relative to the block; a reference adds its own start before reading.
    /// </summary>
    public static object GetValueAt(object value, int row, int column)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            FarPoint.CalcEngine.CalcArray array = (FarPoint.CalcEngine.CalcArray)value;
            return array.GetValue(row, column);
        }
        if (value is FarPoint.CalcEngine.CalcReference)
        {
            FarPoint.CalcEngine.CalcReference reference = (FarPoint.CalcEngine.CalcReference)value;
            return reference.GetValue(reference.Row + row, reference.Column + column);
        }
        return value;
    }
    /// <summary>
    /// Only references can hold subtotal cells, so arrays and scalars always answer false.
    /// </summary>
    public static bool IsSubtotalByIndex(object value, int index)
    {
        if (value is FarPoint.CalcEngine.CalcReference)
        {
            FarPoint.CalcEngine.CalcReference reference = (FarPoint.CalcEngine.CalcReference)value;
            int columnCount = reference.ColumnCount;
            return reference.IsSubtotal(reference.Row + index / columnCount, reference.Column + index % columnCount);
        }
        return false;
    }
    public static bool IsSubtotalAt(object value, int row, int column)
    {
        if (value is FarPoint.CalcEngine.CalcReference)
        {
            FarPoint.CalcEngine.CalcReference reference = (FarPoint.CalcEngine.CalcReference)value;
            return reference.IsSubtotal(reference.Row + row, reference.Column + column);
        }
        return false;
    }
    /// <summary>
    /// Visibility exists only for references. Arrays and scalars return null, so callers must allow
    /// for no array.
    /// </summary>
    public static bool[] GetRowVisibility(object value)
    {
        if (value is FarPoint.CalcEngine.CalcArray)
        {
            return null;
        }
        if (value is FarPoint.CalcEngine.CalcReference)
        {
            FarPoint.CalcEngine.CalcReference reference = (FarPoint.CalcEngine.CalcReference)value;
            return reference.GetRowVisibles();
        }
        return null;
    }
    /// <summary>
    /// Picks one value from a reference for the cell at row and column. A single cell is returned
    /// directly. A one-row reference is read at the given column, and a one-column reference at the
    /// given row, when that position falls inside it.
    /// </summary>
    internal static object GetSingleValue(FarPoint.CalcEngine.CalcReference reference, int row, int column)
    {
        if (reference.RowCount == 1 && reference.ColumnCount == 1)
        {
            return GetValueByIndex(reference, 0);
        }
        // For a one-row reference starting at column 1 with 3 columns, column 2 lies within 1 ≤ 2
        // < 4 and reads index 2 - 1 = 1.
        if (reference.RowCount == 1 && reference.Column <= column && reference.Column + reference.ColumnCount > column)
        {
            return GetValueByIndex(reference, column - reference.Column);
        }
        if (reference.ColumnCount == 1 && reference.Row <= row && reference.Row + reference.RowCount > row)
        {
            return GetValueByIndex(reference, row - reference.Row);
        }
        // Any position outside the reference, or a block with more than one row and more than one
        // column, gives #VALUE!.
        return FarPoint.CalcEngine.CalcError.Value;
    }
}
/// <summary>
/// Turns expressions from either engine back into formula text.
/// </summary>
internal class FormulaUnparser
{
    internal string UnparseExpression(int row, int column, FarPoint.CalcEngine.Expression expression, bool excel12, bool r1c1, GrapeCity.Spreadsheet.Worksheet worksheet)
    {
        // An expression that wraps a new-engine expression is unparsed by the new engine's own
        // ExpressionUtils, against the given worksheet.
        if ((object)expression is SheetReferenceExpression)
        {
            return GrapeCity.Spreadsheet.Win.ExpressionUtils.UnparseFormula(((SheetReferenceExpression)(object)expression).InnerExpression, row, column, r1c1, worksheet);
        }
        // Any other expression uses the old parser, choosing between the Excel12 and the
        // LocalSupport parser by the excel12 flag.
        FarPoint.Win.Spread.Model.Parser parser = excel12 ? FarPoint.Win.Spread.Model.Parser.Excel12 : FarPoint.Win.Spread.Model.Parser.LocalSupport;
        // Negative row and column are raised to 0, so relative references resolve from the first
        // cell.
        return parser.Unparse(expression, 0 <= row ? row : 0, 0 <= column ? column : 0, r1c1);
    }
    /// <summary>
    /// A static pass-through to the new engine's unparser, taking a new-engine expression directly.
    /// </summary>
    public static string UnparseFormula(GrapeCity.CalcEngine.Expression expression, int row, int column, bool r1c1, GrapeCity.Spreadsheet.Worksheet worksheet)
    {
        return GrapeCity.Spreadsheet.Win.ExpressionUtils.UnparseFormula(expression, row, column, r1c1, worksheet);
    }
}
