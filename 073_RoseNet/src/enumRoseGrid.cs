/*
 * Grid options: None, Angle, Circle, or Both.
 */
namespace Rose.Net
{
    using Microsoft.VisualBasic.CompilerServices;


    public enum enumRoseGrid
    {
        None,
        Angle,
        Circle,
        Both
    }
}
