/*
 * Calculation context. It exposes value bounds, validity checks and resolvers, and the current
 * range with its first and last rows and columns, offsets and spans. It also provides row and
 * column geometry lookups and Begin, End and Reset calculation calls.
 */
using FarPoint.Win;

internal interface IFormulaContext
{
    Visibility CalcMode { get; }

    PrintMode CalcSettings { get; }

    double MinimumValue { get; }

    double MaximumValue { get; }

    bool IsEnabled { get; }

    bool IsValidReference(AxisMode mode);

    bool IsValidNumber(double value);

    /// <summary>
    /// Both Resolve methods return a value and also hand one back through an out parameter, so a
    /// caller gets two results from each call.
    /// </summary>
    AxisMode ResolveReference(AxisMode mode, out AxisMode resolved);

    double ResolveNumber(double value, out double resolved);

    ViewportState ResolveRange(ViewportState state, AxisMode mode);

    ViewportState CurrentRange { get; set; }

    int FirstRow { get; }

    int LastRow { get; }

    int FirstColumn { get; }

    int LastColumn { get; }

    int RowOffset { get; }

    int ColumnOffset { get; }

    int RowSpan { get; }

    int ColumnSpan { get; }

    double GetRowHeight(int row);

    double GetColumnWidth(int column);

    double GetRowTop(int row);

    double GetColumnLeft(int column);

    /// <summary>
    /// Registers a RefreshHandler, the parameterless callback delegate.
    /// </summary>
    void AddRefreshHandler(RefreshHandler handler);

    void BeginCalc();

    void EndCalc();

    void ResetCalc();
}
