namespace FarPoint.Win
{
    /// <summary>
    /// The characters the edit part of a combo box accepts.
    /// </summary>
    public enum ComboCharacterSet
    {
        Ascii,
        AlphaNumeric,
        Alpha,
        Numeric
    }
}
