namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>
    /// Sets a named option of a bar code from its serialized value.
    /// </summary>
    public interface IOptionSetter
    {
        void SetOptionValue(string name, object value);
    }
}
