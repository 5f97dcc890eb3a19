using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A value slot of the formula engine (a function argument or a result): it reads as any primitive kind, as the
    /// references it holds, or as an array, and a function writes its result into it.
    /// </summary>
    public interface IValue
    {
        ValueType ValueType { get; }

        object GetObject(IEvaluationContext context, bool coerce);

        string GetText(IEvaluationContext context, bool coerce);

        double GetNumber(IEvaluationContext context, bool coerce);

        bool GetLogical(IEvaluationContext context, bool coerce);

        CalcError GetError(IEvaluationContext context);

        DateTime GetDate(IEvaluationContext context, bool coerce);

        TimeSpan GetTime(IEvaluationContext context, bool coerce);

        /// <summary>The number of references held (0 for a value that is not a reference).</summary>
        int ReferenceCount { get; }

        /// <summary>The reference at <paramref name="index"/>, absolute, or null.</summary>
        RangeReference GetReference(IEvaluationContext context, int index);

        /// <summary>The sheet of the references (the context's sheet when they name none).</summary>
        IReferenceSource GetReferenceSource(IEvaluationContext context);

        /// <summary>The last sheet of a reference over several sheets (the same as <see cref="GetReferenceSource"/> otherwise).</summary>
        IReferenceSource GetReferenceSource2(IEvaluationContext context);

        void CopyReferenceTo(IEvaluationContext context, RangeReference[] references, int start);

        /// <summary>A new rows x columns array of empty values, to fill and give to <see cref="SetValue(CellValue[,])"/>.</summary>
        CellValue[,] CreateValuesArray(int rows, int columns);

        /// <summary>The values of an array (a single value as a 1x1 array).</summary>
        CellValue[,] GetValuesArray();

        void Reset();

        void SetValue(double value);

        void SetValue(IEvaluationContext context, double value);

        void SetValue(string value);

        void SetValue(bool value);

        void SetValue(CalcError error);

        void SetValue(DateTime value);

        void SetValue(TimeSpan value);

        void SetValue(object value);

        void SetValue(CellValue[,] values);

        void SetReference(IEvaluationContext context, RangeReference reference, IReferenceSource source);

        void SetReference(IEvaluationContext context, RangeReference reference, IReferenceSource source, IReferenceSource source2);

        void SetReference(IEvaluationContext context, RangeReference[] references, IReferenceSource source);
    }
}
