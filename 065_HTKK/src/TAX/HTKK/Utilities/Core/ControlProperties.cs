namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// Name and position of a control, copied by value while the form arranges its panels.
    /// </summary>
    public struct ControlProperties
    {
        public string Name;
        public int X;
        public int Y;
    }
}
