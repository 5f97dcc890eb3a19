namespace GrapeCity.Spreadsheet
{
    /// <summary>A hyperlink of a cell or shape: an address (a file or web page) and/or a place in the workbook, with its tip.</summary>
    public class Hyperlink
    {
        public Hyperlink(HyperlinkType type)
        {
            Type = type;
        }

        public HyperlinkType Type { get; }

        public string Address { get; set; }

        /// <summary>A place in the workbook ("Sheet2!A1" or a name).</summary>
        public string SubAddress { get; set; }

        public string ScreenTip { get; set; }

        public string TextToDisplay { get; set; }

        /// <summary>The address to open: the address, or "#" and the place when there is only a place.</summary>
        public string NavigationAddress => string.IsNullOrEmpty(Address) ? (string.IsNullOrEmpty(SubAddress) ? null : "#" + SubAddress) : (string.IsNullOrEmpty(SubAddress) ? Address : Address + "#" + SubAddress);

        /// <summary>True when one click follows the link (else a click and hold).</summary>
        public static bool ClickOnceToFollow { get; set; } = true;
    }
}
