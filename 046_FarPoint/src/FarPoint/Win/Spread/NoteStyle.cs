/*
 * Ways a note is displayed; Hidden is 0, so it is the default value.
 */
namespace FarPoint.Win.Spread
{
    public enum NoteStyle
    {
        Hidden,
        PopupNote,
        StickyNote,
        PopupStickyNote
    }
}
