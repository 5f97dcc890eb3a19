using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// One value of the formula engine: empty, a number, text, a logical, an error, a resolved reference
    /// (absolute, with its sheet) or an array (object[,]). Dates are held as OLE automation numbers.
    /// </summary>
    [Serializable]
    public sealed class CellValue : IPrimitiveValue
    {
        /// <summary>Marks a slot that holds no valid value yet (the callers' "not set" sentinel).</summary>
        public static readonly CellValue Invalid = new CellValue(CalcError.None);

        private object value;

        public CellValue()
        {
        }

        public CellValue(object value)
        {
            this.value = Normalize(value);
        }

        /// <summary>The value as held: null, double, string, bool, CalcError, RangeReference or object[,].</summary>
        public object BasicValue => value;

        public ValueType ValueType
        {
            get
            {
                if (value == null) return ValueType.Empty;
                if (value is double) return ValueType.Number;
                if (value is string) return ValueType.Text;
                if (value is bool) return ValueType.Logical;
                if (value is CalcError) return ValueType.Error;
                if (value is RangeReference) return ValueType.Reference;
                if (value is object[,]) return ValueType.Array;
                return ValueType.Object;
            }
        }

        public PrimitiveValueType PrimitiveValueType
        {
            get
            {
                switch (ValueType)
                {
                    case ValueType.Number: return PrimitiveValueType.Number;
                    case ValueType.Text: return PrimitiveValueType.Text;
                    case ValueType.Logical: return PrimitiveValueType.Logical;
                    case ValueType.Error: return PrimitiveValueType.Error;
                    default: return PrimitiveValueType.Empty;
                }
            }
        }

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
                case object[,] a: return a;
                case DateTime dt: return dt.ToOADate();
                case TimeSpan ts: return ts.TotalDays;
                case char c: return c.ToString();
                case Enum en: return en.ToString();
                case IConvertible conv:
                    try { return conv.ToDouble(CultureInfo.InvariantCulture); }
                    catch (FormatException) { return value.ToString(); }
                    catch (InvalidCastException) { return value.ToString(); }
                default: return value.ToString();
            }
        }

        /// <summary>The single value behind a reference (its only cell) or an array (its first element).</summary>
        internal object Scalar(IEvaluationContext context)
        {
            if (value is RangeReference r)
                return FormulaEngine.Dereference(context, r);
            if (value is object[,] a)
                return a.Length == 0 ? null : Normalize(a[0, 0]);
            return value;
        }

        public object GetObject(IEvaluationContext context, bool coerce)
        {
            object v = Scalar(context);
            return coerce && v == null ? (object)0.0 : v;
        }

        public string GetText(IEvaluationContext context, bool coerce)
        {
            return Conversion.ToText(Scalar(context));
        }

        public double GetNumber(IEvaluationContext context, bool coerce)
        {
            double d;
            object v = Scalar(context);
            if (v is double x) return x;
            if (!coerce) return 0.0;
            return Conversion.TryToNumber(v, out d) ? d : 0.0;
        }

        public bool GetLogical(IEvaluationContext context, bool coerce)
        {
            object v = Scalar(context);
            if (v is bool b) return b;
            if (v is double d) return d != 0.0;
            if (v is string s && coerce && bool.TryParse(s, out b)) return b;
            return false;
        }

        public CalcError GetError(IEvaluationContext context)
        {
            return Scalar(context) is CalcError e ? e : CalcError.None;
        }

        /// <summary>Each value the slot stands for: the cells of a reference (row by row), the items of an array, or itself.</summary>
        internal IEnumerable<object> Enumerate(IEvaluationContext context)
        {
            if (value is RangeReference r)
            {
                foreach (object v in FormulaEngine.EnumerateCells(context, r))
                    yield return v;
            }
            else if (value is object[,] a)
            {
                for (int i = 0; i < a.GetLength(0); i++)
                    for (int j = 0; j < a.GetLength(1); j++)
                        yield return Normalize(a[i, j]);
            }
            else
                yield return value;
        }

        public void SetValue(IEvaluationContext context, double value) { this.value = value; }

        public void SetValue(IEvaluationContext context, string value) { this.value = value; }

        public void SetValue(IEvaluationContext context, bool value) { this.value = value; }

        public void SetValue(IEvaluationContext context, object value) { this.value = Normalize(value); }

        public void SetValue(CalcError error) { value = error; }

        public override string ToString() => Conversion.ToText(value);
    }
}
