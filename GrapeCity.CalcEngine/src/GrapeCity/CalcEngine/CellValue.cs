/*
 * Holds one formula value in a single object field and reads it back as whichever kind a caller
 * asks for. Dates and times are stored as DateTime and TimeSpan, but reads through BasicValue turn
 * them into numbers, so functions see only the engine's kinds. The getters that take a context
 * first reduce a reference or array to one value through Scalar, then coerce it with Conversion;
 * Enumerate walks every cell or element instead. A second reference source is set only by the
 * SetReference overload that takes it, and is cleared by the other SetReference overloads, by
 * Reset and by the object and array forms of SetValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// One value of the formula engine: empty, a number, text, a logical, an error, a date or time, a reference
    /// (absolute, with its sheet), several references, an array (object[,]) or an object (rich text, a picture).
    /// The engine computes with the normalized form (<see cref="BasicValue"/>: dates and times as numbers).
    /// </summary>
    [Serializable]
    public struct CellValue : IValue, IPrimitiveValue
    {
        /// <summary>Marks a slot that holds no valid value yet (the callers' "not set" sentinel).</summary>
        public static readonly CellValue Invalid = new CellValue(CalcError.None);

        /// <summary>
        /// Through the constructor and SetValue(object), this is one of the kinds BasicValue lists,
        /// or a DateTime, TimeSpan or rich value kept as given.
        /// </summary>
        private object value;
        /// <summary>
        /// A second source beside a single reference; while it is set, ValueType reports
        /// UniReferenceArray instead of UniReference or Reference.
        /// </summary>
        private IReferenceSource source2;

        public CellValue(object value)
        {
            // DateTime and TimeSpan skip Normalize so that Type can still report them as dates and
            // times; anything else is normalized, so an int 3 is stored as 3.0.
            this.value = value is DateTime || value is TimeSpan ? value : Normalize(value);
            source2 = null;
        }

        /// <summary>The value as the engine computes with it: null, double, string, bool, CalcError, RangeReference, RangeReference[], object[,] or a LAMBDA's <see cref="Function"/>.</summary>
        public object BasicValue => value is DateTime || value is TimeSpan ? Normalize(value) : value;

        public ValueType ValueType
        {
            get
            {
                switch (value)
                {
                    case null: return ValueType.Empty;
                    case double _: return ValueType.Number;
                    case string _: return ValueType.Text;
                    case bool _: return ValueType.Logical;
                    case CalcError _: return ValueType.Error;
                    case DateTime _: return ValueType.DateTime;
                    case TimeSpan _: return ValueType.TimeSpan;
                    // A reference with a second source is UniReferenceArray. Otherwise a one-cell
                    // range with non-negative row and column, such as A1:A1 at (0,0), is
                    // UniReference, and a wider range like A1:B2, or one with a negative index, is
                    // Reference.
                    case RangeReference r: return source2 != null ? ValueType.UniReferenceArray : r.Row == r.Row2 && r.Column == r.Column2 && r.Row >= 0 && r.Column >= 0 ? ValueType.UniReference : ValueType.Reference;
                    case RangeReference[] _: return ValueType.ReferenceArray;
                    case object[,] _: return ValueType.Array;
                    // Rich values are tested before the default case, so only other objects read
                    // as Object.
                    case IRichValue _: return ValueType.RichValue;
                    default: return ValueType.Object;
                }
            }
        }

        /// <summary>The same as <see cref="ValueType"/> (the name the grid reads).</summary>
        public ValueType Type2 => ValueType;

        /// <summary>The kind of value, as a cell holds it.</summary>
        public CellValueType Type
        {
            get
            {
                // References, arrays, rich values and other objects all report Object, since the
                // cell kinds have no separate member for them.
                switch (ValueType)
                {
                    case ValueType.Empty: return CellValueType.Empty;
                    case ValueType.Number: return CellValueType.Number;
                    case ValueType.Text: return CellValueType.Text;
                    case ValueType.Logical: return CellValueType.Logical;
                    case ValueType.Error: return CellValueType.Error;
                    case ValueType.DateTime: return CellValueType.DateTime;
                    case ValueType.TimeSpan: return CellValueType.TimeSpan;
                    default: return CellValueType.Object;
                }
            }
        }

        public PrimitiveValueType PrimitiveValueType
        {
            get
            {
                // Kinds a primitive value cannot hold, such as references, arrays and objects,
                // report Empty.
                switch (ValueType)
                {
                    case ValueType.Number: return PrimitiveValueType.Number;
                    case ValueType.DateTime: return PrimitiveValueType.Date;
                    case ValueType.TimeSpan: return PrimitiveValueType.Time;
                    case ValueType.Text: return PrimitiveValueType.Text;
                    case ValueType.Logical: return PrimitiveValueType.Logical;
                    case ValueType.Error: return PrimitiveValueType.Error;
                    default: return PrimitiveValueType.Empty;
                }
            }
        }

        /// <summary>
        /// The interface reads the primitive kind here, not the wider ValueType of this struct.
        /// </summary>
        PrimitiveValueType IReadonlyPrimitiveValue.ValueType => PrimitiveValueType;

        /// <summary>False for <see cref="Invalid"/>.</summary>
        public bool IsValid() => !(value is CalcError e && e == CalcError.None);

        public string Text
        {
            get => value as string;
            set => this.value = value;
        }

        public double Number
        {
            // Anything not held as a double reads 0, a DateTime included; GetNumber converts
            // instead.
            get => value is double d ? d : 0.0;
            set => this.value = value;
        }

        public bool Logical
        {
            get => value is bool b && b;
            set => this.value = value;
        }

        public CalcError Error
        {
            // Every non-error reads as CalcError.None, the same value Invalid holds, so IsValid is
            // what tells Invalid apart.
            get => value is CalcError e ? e : CalcError.None;
            set => this.value = value;
        }

        public DateTime DateTime
        {
            // A number converts as an OLE date, so 1.0 reads as 31 Dec 1899; any other kind reads
            // as DateTime.MinValue.
            get => value is DateTime dt ? dt : value is double d ? Conversion.FromOADate(d) : DateTime.MinValue;
            set => this.value = value;
        }

        public TimeSpan TimeSpan
        {
            // A number counts days, so 0.25 reads as 6 hours.
            get => value is TimeSpan ts ? ts : value is double d ? TimeSpan.FromDays(d) : TimeSpan.Zero;
            set => this.value = value;
        }

        /// <summary>The value as held, any object (rich text, a picture) kept as it is.</summary>
        public object Object
        {
            get => value;
            set => this.value = value;
        }

        /// <summary>The value as a plain object (what a cell stores).</summary>
        public object Box() => value;

        /// <summary>Turns a cell's stored object into the engine's kinds (ints and decimals to double, DateTime to its OLE number).</summary>
        public static object Normalize(object value)
        {
            switch (value)
            {
                case null: return null;
                case double d: return d;
                case string s: return s;
                case bool b: return b;
                case CalcError e: return e;
                case RangeReference r: return r;
                case RangeReference[] rs: return rs;
                case object[,] a: return a;
                case Function f: return f;
                // Noon on 1 Jan 1900, for example, becomes 2.5.
                case DateTime dt: return dt.ToOADate();
                case TimeSpan ts: return ts.TotalDays;
                case char c: return c.ToString();
                case Enum en: return en.ToString();
                case IConvertible conv:
                    try { return conv.ToDouble(CultureInfo.InvariantCulture); }
                    catch (FormatException) { return value.ToString(); }
                    catch (InvalidCastException) { return value.ToString(); }
                // Any other object becomes its ToString text.
                default: return value.ToString();
            }
        }

        /// <summary>The single value behind a reference (its only cell) or an array (its first element).</summary>
        internal object Scalar(IEvaluationContext context)
        {
            // BasicValue is read so that a stored date or time comes back as its number.
            object v = BasicValue;
            if (v is RangeReference r)
                return FormulaEngine.Dereference(context, r);
            if (v is RangeReference[] rs)
                return rs.Length == 1 ? FormulaEngine.Dereference(context, rs[0]) : CalcError.Value;
            if (v is object[,] a)
                return a.Length == 0 ? null : Normalize(a[0, 0]);
            return v;
        }

        public object GetObject(IEvaluationContext context, bool coerce)
        {
            object v = Scalar(context);
            // With coerce, empty reads as 0.0 so that it counts as zero.
            return coerce && v == null ? (object)0.0 : v;
        }

        public string GetText(IEvaluationContext context) => GetText(context, true);

        public string GetText(IEvaluationContext context, bool coerce)
        {
            // A held string is returned without going through Scalar; coerce is not consulted, so
            // every other kind is converted by Conversion.ToText, for example TRUE or 1.5.
            if (value is string s) return s;
            return Conversion.ToText(Scalar(context));
        }

        public double GetNumber(IEvaluationContext context, bool coerce)
        {
            object v = Scalar(context);
            if (v is double x) return x;
            // Without coerce only a real number counts; text, logicals and empty all read 0.
            if (!coerce) return 0.0;
            // With coerce, text is parsed, so "50%" reads 0.5 and TRUE reads 1; an error or
            // unparsable text reads 0.
            return Conversion.TryToNumber(v, out double d) ? d : 0.0;
        }

        public bool GetLogical(IEvaluationContext context, bool coerce)
        {
            object v = Scalar(context);
            if (v is bool b) return b;
            // Any nonzero number is true, -2 included.
            if (v is double d) return d != 0.0;
            // Text counts only with coerce and only if bool.TryParse accepts it, as with "true" or
            // "FALSE"; other text and errors read false.
            if (v is string s && coerce && bool.TryParse(s, out b)) return b;
            return false;
        }

        public CalcError GetError(IEvaluationContext context)
        {
            // The value is reduced by Scalar first, so a list of two or more references reports
            // CalcError.Value.
            return Scalar(context) is CalcError e ? e : CalcError.None;
        }

        public DateTime GetDate(IEvaluationContext context, bool coerce)
        {
            // A held DateTime comes back unchanged; anything else goes through GetNumber, so text
            // without coerce reads 0 and gives the date of OLE number 0.
            if (value is DateTime dt) return dt;
            double d = GetNumber(context, coerce);
            return Conversion.FromOADate(d);
        }

        public TimeSpan GetTime(IEvaluationContext context, bool coerce)
        {
            if (value is TimeSpan ts) return ts;
            // A number 1.5, for example, gives 36 hours.
            return TimeSpan.FromDays(GetNumber(context, coerce));
        }

        /// <summary>Each value the slot stands for: the cells of a reference (row by row), the items of an array, or itself.</summary>
        internal IEnumerable<object> Enumerate(IEvaluationContext context)
        {
            // The iteration is lazy, so references are read only as the caller iterates. A list of
            // references yields each range's cells in list order; an array yields row by row, so
            // {1,2;3,4} gives 1, 2, 3, 4, each normalized.
            object v = BasicValue;
            if (v is RangeReference r)
            {
                foreach (object c in FormulaEngine.EnumerateCells(context, r))
                    yield return c;
            }
            else if (v is RangeReference[] rs)
            {
                foreach (var one in rs)
                    foreach (object c in FormulaEngine.EnumerateCells(context, one))
                        yield return c;
            }
            else if (v is object[,] a)
            {
                for (int i = 0; i < a.GetLength(0); i++)
                    for (int j = 0; j < a.GetLength(1); j++)
                        yield return Normalize(a[i, j]);
            }
            else
                yield return v;
        }

        #region references

        /// <summary>
        /// 0 for any value that is not a reference.
        /// </summary>
        public int ReferenceCount => value is RangeReference ? 1 : value is RangeReference[] rs ? rs.Length : 0;

        public RangeReference GetReference(IEvaluationContext context, int index)
        {
            // A single reference answers only index 0; other indexes, and values that are not
            // references, give RangeReference.Empty.
            if (value is RangeReference r) return index == 0 ? r : RangeReference.Empty;
            if (value is RangeReference[] rs) return index >= 0 && index < rs.Length ? rs[index] : RangeReference.Empty;
            return RangeReference.Empty;
        }

        public IReferenceSource GetReferenceSource(IEvaluationContext context)
        {
            var first = GetReference(context, 0);
            // The first reference's own source comes first, then the context's; the result is null
            // when neither is there.
            return first.Source ?? context?.ReferenceSource;
        }

        /// <summary>
        /// Falls back to the first reference's source when no second source is set.
        /// </summary>
        public IReferenceSource GetReferenceSource2(IEvaluationContext context) => source2 ?? GetReferenceSource(context);

        public void CopyReferenceTo(IEvaluationContext context, RangeReference[] references, int start)
        {
            // Copies only as many as fit: with 3 references, start 8 and a 10-slot array, 2 are
            // copied.
            for (int i = 0; i < ReferenceCount && start + i < references.Length; i++)
                references[start + i] = GetReference(context, i);
        }

        public void SetReference(IEvaluationContext context, RangeReference reference, IReferenceSource source)
        {
            // A source is attached only to a reference that has none; a reference that already
            // carries a source keeps it.
            value = source != null && reference.Source == null ? reference.WithSource(source) : reference;
            source2 = null;
        }

        public void SetReference(IEvaluationContext context, RangeReference reference, IReferenceSource source, IReferenceSource source2)
        {
            // The plain overload clears source2 first; it is then kept only when it differs from
            // source, so passing the same source twice still reads as UniReference or Reference.
            SetReference(context, reference, source);
            this.source2 = source2 != null && source2 != source ? source2 : null;
        }

        public void SetReference(IEvaluationContext context, RangeReference[] references, IReferenceSource source)
        {
            // The references are copied into a new array, so later changes to the caller's array
            // do not reach this value.
            var list = new RangeReference[references.Length];
            for (int i = 0; i < list.Length; i++)
                list[i] = source != null && references[i].Source == null ? references[i].WithSource(source) : references[i];
            value = list;
            source2 = null;
        }

        #endregion

        #region arrays

        /// <summary>
        /// Negative sizes become 0, giving an empty array instead of an exception.
        /// </summary>
        public CellValue[,] CreateValuesArray(int rows, int columns) => new CellValue[Math.Max(0, rows), Math.Max(0, columns)];

        public CellValue[,] GetValuesArray()
        {
            if (value is object[,] a)
            {
                // Each element is wrapped through the constructor and so normalized.
                var result = new CellValue[a.GetLength(0), a.GetLength(1)];
                for (int i = 0; i < a.GetLength(0); i++)
                    for (int j = 0; j < a.GetLength(1); j++)
                        result[i, j] = new CellValue(a[i, j]);
                return result;
            }
            // A value that is not an array comes back as a 1×1 array holding this value.
            return new[,] { { this } };
        }

        public void SetValue(CellValue[,] values)
        {
            var a = new object[values.GetLength(0), values.GetLength(1)];
            for (int i = 0; i < a.GetLength(0); i++)
                for (int j = 0; j < a.GetLength(1); j++)
                    a[i, j] = values[i, j].BasicValue;
            value = a;
            source2 = null;
        }

        #endregion

        #region setting

        public void Reset()
        {
            // Clearing both fields gives the Empty kind.
            value = null;
            source2 = null;
        }

        public void SetValue(double value) => this.value = value;

        public void SetValue(string value) => this.value = value;

        public void SetValue(bool value) => this.value = value;

        public void SetValue(CalcError error) => value = error;

        public void SetValue(DateTime value) => this.value = value;

        public void SetValue(TimeSpan value) => this.value = value;

        public void SetValue(object value)
        {
            // Rich values are kept as given because Normalize has no case for them and would store
            // their text.
            this.value = value is DateTime || value is TimeSpan || value is IRichValue ? value : Normalize(value);
            source2 = null;
        }

        /// <summary>Sets a value of an array element (normalized unless <paramref name="keepAsIs"/>).</summary>
        public void SetValue(object value, bool keepAsIs) => this.value = keepAsIs ? value : Normalize(value);

        public void SetValue(IEvaluationContext context, double value) => this.value = value;

        public void SetValue(IEvaluationContext context, string value) => this.value = value;

        public void SetValue(IEvaluationContext context, bool value) => this.value = value;

        /// <summary>
        /// This goes through SetValue(object), so the value is normalized and the second source
        /// cleared.
        /// </summary>
        public void SetValue(IEvaluationContext context, object value) => SetValue(value);

        #endregion

        /// <summary>
        /// Dates and times print as numbers because BasicValue has already turned them into
        /// numbers, so 12 hours prints as 0.5.
        /// </summary>
        public override string ToString() => Conversion.ToText(BasicValue);
    }
}
