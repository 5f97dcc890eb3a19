/*
 * Rose scaling choice, Arithmetic or EqualArea, with default values 0 and 1.
 */
namespace Rose.Net
{
    public enum enumRoseType
    {
        Arithmetic,

        EqualArea
    }
}
