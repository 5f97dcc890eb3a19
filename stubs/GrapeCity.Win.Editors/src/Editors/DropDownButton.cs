// Stand-in for the vendor's GrapeCity.Win.Editors.DropDownButton: the side button that opens an editor's drop-down
// (the stand-in's combo box keeps its own arrow; date and number editors take typed input).
namespace GrapeCity.Win.Editors
{
    public class DropDownButton : SideButtonBase
    {
    }
}
