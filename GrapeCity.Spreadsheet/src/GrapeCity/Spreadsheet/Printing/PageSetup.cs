using System.Text;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>The page setup of a sheet.</summary>
    public class PageSetup : IPageSetup
    {
        private PageSetup firstPage, evenPage;

        public PageSetup()
        {
            LeftMargin = RightMargin = 0.7;
            TopMargin = BottomMargin = 0.75;
            HeaderMargin = FooterMargin = 0.3;
            Zoom = 100;
            FitToPagesWide = FitToPagesTall = 1;
            PaperSize = PaperSize.Letter;
            ScaleWithDocHeaderFooter = AlignMarginsHeaderFooter = true;
            PrintArea = PrintTitleRows = PrintTitleColumns = Reference.Empty;
        }

        public double LeftMargin { get; set; }

        public double RightMargin { get; set; }

        public double TopMargin { get; set; }

        public double BottomMargin { get; set; }

        public double HeaderMargin { get; set; }

        public double FooterMargin { get; set; }

        public string LeftHeader { get; set; }

        public string CenterHeader { get; set; }

        public string RightHeader { get; set; }

        public string LeftFooter { get; set; }

        public string CenterFooter { get; set; }

        public string RightFooter { get; set; }

        public IGraphic LeftHeaderPicture { get; } = new HeaderFooterPicture();

        public IGraphic CenterHeaderPicture { get; } = new HeaderFooterPicture();

        public IGraphic RightHeaderPicture { get; } = new HeaderFooterPicture();

        public IGraphic LeftFooterPicture { get; } = new HeaderFooterPicture();

        public IGraphic CenterFooterPicture { get; } = new HeaderFooterPicture();

        public IGraphic RightFooterPicture { get; } = new HeaderFooterPicture();

        public bool DifferentFirstPageHeaderFooter { get; set; }

        public bool OddAndEvenPagesHeaderFooter { get; set; }

        public bool ScaleWithDocHeaderFooter { get; set; }

        public bool AlignMarginsHeaderFooter { get; set; }

        public IPageSetup FirstPage => firstPage ?? (firstPage = new PageSetup());

        public IPageSetup EvenPage => evenPage ?? (evenPage = new PageSetup());

        public Reference PrintArea { get; set; }

        public Reference PrintTitleRows { get; set; }

        public Reference PrintTitleColumns { get; set; }

        public PageOrientation Orientation { get; set; }

        public PaperSize PaperSize { get; set; }

        public Order Order { get; set; }

        public PrintErrors PrintErrors { get; set; }

        public CellComments PrintComments { get; set; }

        public int Zoom { get; set; }

        public int FitToPagesWide { get; set; }

        public int FitToPagesTall { get; set; }

        /// <summary>True when the sheet is scaled to <see cref="FitToPagesWide"/> by <see cref="FitToPagesTall"/> pages instead of by <see cref="Zoom"/>.</summary>
        public bool FitToPages { get; set; }

        public int NumberOfCopies { get; set; } = 1;

        /// <summary>True when copies print one whole copy after another.</summary>
        public bool Collated { get; set; } = true;

        /// <summary>Whether the column headers print; null leaves it to the sheet.</summary>
        public bool? PrintColumnHeader { get; set; }

        /// <summary>Whether the row headers print; null leaves it to the sheet.</summary>
        public bool? PrintRowHeader { get; set; }

        public bool CenterHorizontally { get; set; }

        public bool CenterVertically { get; set; }

        public bool PrintGridlines { get; set; }

        public bool PrintHeadings { get; set; }

        public bool BlackAndWhite { get; set; }

        public bool Draft { get; set; }

        public int FirstPageNumber { get; set; }

        /// <summary>The text a host gave for the header and footer before it was turned into codes.</summary>
        public string HeaderSource { get; set; }

        public string FooterSource { get; set; }

        /// <summary>The header or footer as one code text ("&amp;L...&amp;C...&amp;R..."); of the first page when <paramref name="firstPage"/> and it differs.</summary>
        public string GetHeaderFooter(bool header, bool firstPage)
        {
            var s = firstPage && DifferentFirstPageHeaderFooter ? (PageSetup)FirstPage : this;
            string l = header ? s.LeftHeader : s.LeftFooter, c = header ? s.CenterHeader : s.CenterFooter, r = header ? s.RightHeader : s.RightFooter;
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(l)) sb.Append("&L").Append(l);
            if (!string.IsNullOrEmpty(c)) sb.Append("&C").Append(c);
            if (!string.IsNullOrEmpty(r)) sb.Append("&R").Append(r);
            return sb.ToString();
        }

        /// <summary>Sets the header or footer from one code text (null clears it); <paramref name="source"/> is kept as the host's text.</summary>
        public void SetHeaderFooter(string code, string source, bool header)
        {
            Split(code, out string l, out string c, out string r);
            if (header) { LeftHeader = l; CenterHeader = c; RightHeader = r; HeaderSource = source; }
            else { LeftFooter = l; CenterFooter = c; RightFooter = r; FooterSource = source; }
        }

        /// <summary>Splits a code text at its &amp;L, &amp;C and &amp;R codes (text before any section code is centered).</summary>
        internal static void Split(string code, out string left, out string center, out string right)
        {
            left = center = right = null;
            if (string.IsNullOrEmpty(code)) return;
            var parts = new StringBuilder[3] { new StringBuilder(), new StringBuilder(), new StringBuilder() };
            bool[] used = new bool[3];
            int current = 1;
            for (int i = 0; i < code.Length; i++)
            {
                if (code[i] == '&' && i + 1 < code.Length)
                {
                    char n = char.ToUpperInvariant(code[i + 1]);
                    int s = n == 'L' ? 0 : n == 'C' ? 1 : n == 'R' ? 2 : -1;
                    if (s >= 0) { current = s; used[s] = true; i++; continue; }
                    parts[current].Append(code[i]).Append(code[i + 1]);
                    i++;
                    continue;
                }
                used[current] = true;
                parts[current].Append(code[i]);
            }
            if (used[0]) left = parts[0].ToString();
            if (used[1]) center = parts[1].ToString();
            if (used[2]) right = parts[2].ToString();
        }
    }
}
