// Stand-in for AjaxControlToolkit.SliderOrientation.
namespace AjaxControlToolkit
{
    public enum SliderOrientation
    {
        Horizontal,
        Vertical
    }
}
