namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>EncodeType values as the callers name them.</summary>
    public enum EncodeType
    {
        None = 0,
        OneBracket = 1,
        TwoBrackets = 2,
    }
}
