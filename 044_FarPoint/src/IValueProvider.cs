/// <summary>
/// Contract returning a double value for a given index.
/// </summary>
internal interface IValueProvider
{
    double GetValue(int index);
}
