/*
 * Exposes a read-only CSS class name.
 */
namespace FarPoint.Web.Spread.Renderer
{
    public interface ICSSClassSupport 
    {
        string CssClass { get; }
    }
}
