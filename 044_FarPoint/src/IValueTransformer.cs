/// <summary>
/// Maps one object to another through Transform.
/// </summary>
internal interface IValueTransformer
{
    object Transform(object value);
}
