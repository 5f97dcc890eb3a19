namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The error values a formula can give, as a worksheet shows them (#NULL!, #DIV/0!, #VALUE!, #REF!, #NAME?, #NUM!, #N/A).
    /// </summary>
    public enum CalcError
    {
        None = 0,
        Null = 1,
        DivideByZero = 2,
        Value = 3,
        Reference = 4,
        Name = 5,
        Number = 6,
        NotAvailable = 7,
        GettingData = 8,
        Spill = 9,
        Calc = 10,
    }
}
