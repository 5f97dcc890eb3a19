namespace BRASATEC.Application
{
    /// <summary>
    /// One problem an object reports when asked for its errors.
    /// </summary>
    public interface IErrorQueryInfo
    {
    }
}
