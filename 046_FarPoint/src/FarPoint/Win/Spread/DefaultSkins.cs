using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The built-in sheet skins, in the order the sheet skin dialog lists them. The first one is the
    /// look of a new sheet.
    /// </summary>
    public sealed class DefaultSkins
    {
        private DefaultSkins()
        {
        }

        /// <summary>
        /// Gets the skin with the look of a new sheet: system colours, light gray grid lines both
        /// ways and raised headers with row and column headers shown.
        /// </summary>
        public static readonly SheetSkin Default = new SheetSkin("Default", SystemColors.Control, SystemColors.Window, SystemColors.WindowText,
            Color.LightGray, GridLines.Both, SystemColors.Control, SystemColors.ControlText, SystemColors.Highlight, SystemColors.HighlightText,
            Color.Empty, Color.Empty, false, false, false, true, true);

        /// <summary>
        /// Gets the classic skin, named Classic: the system colours, grid lines and raised headers of
        /// the default look.
        /// </summary>
        public static readonly SheetSkin Classic = new SheetSkin("Classic", SystemColors.Control, SystemColors.Window, SystemColors.WindowText,
            Color.LightGray, GridLines.Both, SystemColors.Control, SystemColors.ControlText, SystemColors.Highlight, SystemColors.HighlightText,
            Color.Empty, Color.Empty, false, false, false, true, true);

        /// <summary>
        /// The built-in skins; a skin saved by the user comes after them.
        /// </summary>
        public static readonly SheetSkin[] Skins = new SheetSkin[] { Default, Classic };

        /// <summary>
        /// Gets the number of built-in skins.
        /// </summary>
        public static int Count
        {
            get { return Skins.Length; }
        }
    }
}
