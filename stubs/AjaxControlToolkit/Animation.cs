// Stand-in for AjaxControlToolkit.Animation: an animation an extender plays on the client (the stand-in carries none).
namespace AjaxControlToolkit
{
    public class Animation
    {
    }
}
