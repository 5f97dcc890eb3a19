/*
 * Design-time URL picker for cursor images, titled "Select Cursor", whose file dialog lists .cur
 * and .ani files first, then all files.
 */
using System.Web.UI.Design;

namespace FarPoint.Web.Spread
{
    internal class CursorImageUrlEditor : UrlEditor
    {
        protected override string Caption
        {
            get
            {
                return "Select Cursor";
            }
        }

        protected override string Filter
        {
            get
            {
                return "Cursor Files(*.cur;*.ani)|*.cur;*.ani|All Files(*.*)|*.*|";
            }
        }
    }
}
