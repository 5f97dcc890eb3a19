/*
 * Unidirectional or bidirectional handling of directions in the rose.
 */
namespace Rose.Net
{
    public enum enumRoseMode
    {
        Unidirectional,
        Bidirectional
    }
}
