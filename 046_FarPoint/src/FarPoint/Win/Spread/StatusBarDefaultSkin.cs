using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The built-in status bar skins, one for each built-in spread skin, in the colours of that skin
    /// (back and fore colour of the bar, hover colour of the zoom buttons, colours of the zoom slider
    /// and its track). The font is left to the control (null).
    /// </summary>
    public sealed class StatusBarDefaultSkin
    {
        private StatusBarDefaultSkin()
        {
        }

        /// <summary>Gets the status bar skin of the default skin.</summary>
        public static readonly StatusBarSkin DefaultStatusBarSkin = new StatusBarSkin("Default", Color.FromArgb(166, 172, 179), Color.Black, Color.FromArgb(186, 234, 253), Color.FromArgb(102, 102, 102), Color.Black, Color.FromArgb(213, 213, 213), null);

        /// <summary>Gets the status bar skin of the Office 2016 colorful skin.</summary>
        public static readonly StatusBarSkin Office2016ColorfulStatusBarSkin = new StatusBarSkin("Office2016Colorful", Color.FromArgb(33, 115, 70), Color.White, Color.FromArgb(16, 92, 51), Color.White, Color.FromArgb(230, 230, 230), Color.FromArgb(133, 189, 158), null);

        /// <summary>Gets the status bar skin of the Office 2016 dark gray skin.</summary>
        public static readonly StatusBarSkin Office2016DarkGreyStatusBarSkin = new StatusBarSkin("Office2016DarkGray", Color.FromArgb(68, 68, 68), Color.White, Color.FromArgb(106, 106, 106), Color.FromArgb(190, 190, 190), Color.White, Color.FromArgb(106, 106, 106), null);

        /// <summary>Gets the status bar skin of the Office 2016 white skin.</summary>
        public static readonly StatusBarSkin Office2016WhiteStatusBarSkin = new StatusBarSkin("Office2016White", Color.FromArgb(228, 228, 228), Color.FromArgb(68, 68, 68), Color.FromArgb(200, 200, 200), Color.FromArgb(130, 135, 144), Color.FromArgb(68, 68, 68), Color.FromArgb(171, 171, 171), null);

        /// <summary>Gets the status bar skin of the Office 2013 skin.</summary>
        public static readonly StatusBarSkin Office2013StatusBarSkin = new StatusBarSkin("Office2013", Color.FromArgb(33, 115, 70), Color.White, Color.FromArgb(16, 92, 51), Color.White, Color.FromArgb(230, 230, 230), Color.FromArgb(133, 189, 158), null);

        /// <summary>Gets the status bar skin of the Office 2007 skin.</summary>
        public static readonly StatusBarSkin Office2007StatusBarSkin = new StatusBarSkin("Office2007", Color.FromArgb(191, 219, 255), Color.Black, Color.FromArgb(255, 231, 162), Color.FromArgb(101, 147, 207), Color.FromArgb(21, 66, 139), Color.FromArgb(141, 178, 227), null);

        /// <summary>Gets the status bar skin of the classic skin.</summary>
        public static readonly StatusBarSkin ClassicStatusBarSkin = new StatusBarSkin("Classic", SystemColors.Control, SystemColors.ControlText, SystemColors.ControlLight, SystemColors.ControlDark, SystemColors.ControlDarkDark, SystemColors.ControlDark, null);

        /// <summary>Gets the status bar skin of the shamrock skin.</summary>
        public static readonly StatusBarSkin ShamrockStatusBarSkin = new StatusBarSkin("Shamrock", Color.Green, Color.White, Color.LightGreen, Color.White, Color.PaleGreen, Color.DarkGreen, null);

        /// <summary>Gets the status bar skin of the sandstorm skin.</summary>
        public static readonly StatusBarSkin SandStormStatusBarSkin = new StatusBarSkin("Sandstorm", Color.SaddleBrown, Color.White, Color.BurlyWood, Color.Wheat, Color.White, Color.Sienna, null);

        /// <summary>Gets the status bar skin of the arctic sea skin.</summary>
        public static readonly StatusBarSkin ArcticSeaStatusBarSkin = new StatusBarSkin("ArcticSea", Color.Navy, Color.White, Color.LightSteelBlue, Color.AliceBlue, Color.White, Color.SteelBlue, null);

        /// <summary>Gets the status bar skin of the metallic skin.</summary>
        public static readonly StatusBarSkin MetallicStatusBarSkin = new StatusBarSkin("Metallic", Color.DimGray, Color.White, Color.Silver, Color.Gainsboro, Color.White, Color.Gray, null);

        /// <summary>Gets the status bar skin of the grayscale skin.</summary>
        public static readonly StatusBarSkin GraysaleStatusBarSkin = new StatusBarSkin("Grayscale", Color.Gray, Color.White, Color.Silver, Color.Gainsboro, Color.White, Color.DimGray, null);

        /// <summary>Gets the status bar skin of the sunburst skin.</summary>
        public static readonly StatusBarSkin SunburstStatusBarSkin = new StatusBarSkin("Sunburst", Color.DarkRed, Color.White, Color.Orange, Color.Gold, Color.White, Color.Firebrick, null);

        /// <summary>Gets the status bar skin of the seashell skin.</summary>
        public static readonly StatusBarSkin SeashellStatusBarSkin = new StatusBarSkin("Seashell", Color.DarkSlateGray, Color.White, Color.PeachPuff, Color.SeaShell, Color.White, Color.SlateGray, null);

        /// <summary>Gets the status bar skin of the pastel skin.</summary>
        public static readonly StatusBarSkin PastelStatusBarSkin = new StatusBarSkin("Pastel", Color.SteelBlue, Color.White, Color.LightBlue, Color.AliceBlue, Color.White, Color.LightSteelBlue, null);

        /// <summary>Gets the status bar skin of the rose skin.</summary>
        public static readonly StatusBarSkin RoseStatusBarSkin = new StatusBarSkin("Rose", Color.Crimson, Color.White, Color.Pink, Color.MistyRose, Color.White, Color.PaleVioletRed, null);

        /// <summary>Gets the status bar skin of the newspaper skin.</summary>
        public static readonly StatusBarSkin NewspaperStatusBarSkin = new StatusBarSkin("Newspaper", Color.SteelBlue, Color.White, Color.LightGray, Color.WhiteSmoke, Color.White, Color.Gray, null);

        /// <summary>Gets the status bar skin of the midnight skin.</summary>
        public static readonly StatusBarSkin MidnightStatusBarSkin = new StatusBarSkin("Midnight", Color.MidnightBlue, Color.White, Color.SlateBlue, Color.Lavender, Color.White, Color.DarkSlateBlue, null);
    }
}
