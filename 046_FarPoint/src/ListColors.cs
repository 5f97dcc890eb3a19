/*
 * Highlight colours used by IconSetListBox to fill and outline hovered and selected rows. The
 * fields are static and not readonly, so assigning one changes every row drawn afterwards.
 */
using System.Drawing;
using System.Windows.Forms;

internal class ListColors
{
    public ListColors()
    {
    }

    public static Color LightAmber = Color.FromArgb(255, 192, 111);
    public static Color Amber = Color.FromArgb(255, 171, 63);
    public static Color DarkOrange = Color.FromArgb(254, 128, 62);
    public static Color Orange = Color.FromArgb(251, 140, 60);
    public static Color PaleCream = Color.FromArgb(255, 238, 194);
    public static Color Gold = Color.FromArgb(241, 209, 77);
    public static Color SelectedOrange = Color.FromArgb(254, 128, 62);
}
