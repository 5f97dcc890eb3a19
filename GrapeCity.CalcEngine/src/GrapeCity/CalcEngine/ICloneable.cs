namespace GrapeCity.CalcEngine
{
    /// <summary>An object that copies itself as <typeparamref name="T"/>.</summary>
    public interface ICloneable<T>
    {
        T Clone();
    }
}
