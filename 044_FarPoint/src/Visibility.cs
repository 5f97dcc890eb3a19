/// <summary>
/// Hidden is the zero default and Visible is one; IFormulaContext.CalcMode has this type.
/// </summary>
internal enum Visibility
{
    Hidden,
    Visible
}
