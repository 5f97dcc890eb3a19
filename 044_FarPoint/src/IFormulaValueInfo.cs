/// <summary>
/// Contract exposing a read-only IsFormulaValue flag.
/// </summary>
internal interface IFormulaValueInfo
{
    bool IsFormulaValue { get; }
}
