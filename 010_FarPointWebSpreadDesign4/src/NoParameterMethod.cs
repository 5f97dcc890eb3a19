namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// General method that do not pass any parameter.
    /// </summary>
    internal delegate void NoParameterMethod();
}
