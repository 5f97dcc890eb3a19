/*
 * Edits one header or footer of a PrintInfo as three section editors (left, center and right) that
 * hold slash codes such as /p, /pc, /ds, /fz and /cl. Load stores the sheet and PrintInfo, fills
 * the three preset combo boxes, splits the stored text into the editors through SetText and
 * ParseHeaderFooter, and only then attaches the change handlers. Toolbar buttons and combo choices
 * insert codes at the caret of activeEditor; colors and images picked by the user are appended to
 * m_colors and m_images and are referred to in the text by their list index. BuildText joins the
 * sections back into one string, which the preview panel draws on each repaint and
 * ApplyToPrintInfo writes back once m_textChanged is set. ConvertText keeps font sizes in
 * invariant culture in the stored text and in the current culture in the editors.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Text;
using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

internal class HeaderFooterEditor : System.Windows.Forms.UserControl
{
    /// <summary>
    /// Builds a new array from m_colors on each read, so element n is the color that a /cl"n" code
    /// in the text refers to.
    /// </summary>
    public Color[] Colors
    {
        get
        {
            Color[] colorArray = new Color[m_colors.Count];
            m_colors.CopyTo(colorArray);
            return colorArray;
        }
    }

    /// <summary>
    /// Builds a new array from m_images on each read, so element n is the image that a /g"n" code
    /// in the text refers to.
    /// </summary>
    public Image[] Images
    {
        get
        {
            Image[] imageArray = new Image[m_images.Count];
            m_images.CopyTo(imageArray);
            return imageArray;
        }
    }

    // Methods
    public HeaderFooterEditor()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Loads the toolbar icons from PageSetup's assembly and sets the section and preview label
    /// texts, falling back to ResourceStrings2 entries; it also sets m_manager, which Load reads
    /// right after this call.
    /// </summary>
    private void Localize()
    {
        this.m_manager = SpreadResources.ResourceStrings2;
        // One scale factor is applied to every icon so that the buttons match the current DPI.
        float scale = DPIUtils.ScaleFactor;
        this.btnFont.Image = DPIUtils.GetImage(typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.font.gif", scale);
        this.btnPage.Image = DPIUtils.GetImage(typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.page.gif", scale);
        this.btnPages.Image = DPIUtils.GetImage(typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.page2.gif", scale);
        this.imageBtn.Image = DPIUtils.GetImage(typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.picture.gif", scale);
        btnDate.Image = DPIUtils.GetImage(typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.date.gif", scale);
        btnTime.Image = DPIUtils.GetImage(typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.time.gif", scale);
        this.longTimeBtn.Image = DPIUtils.GetImage(typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.timelong.gif", scale);
        longDateBtn.Image = DPIUtils.GetImage(typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.datelong.gif", scale);
        this.btnColor.Image = DPIUtils.GetImage(typeof(PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.colorBtn.gif", scale);

        // FindForm returns null while the control is not yet placed on a form; the result is
        // passed to the localizer as is.
        var parentForm = FindForm();
        this.m_labelLeft.Text = Localizer.Instance.GetLocalizedText(parentForm, "Left",
            m_manager.GetString("Label.Left"));
        this.labelCenter.Text = Localizer.Instance.GetLocalizedText(parentForm, "Center",
            m_manager.GetString("Label.Center"));
        this.lblSectionsRight.Text = Localizer.Instance.GetLocalizedText(parentForm, "Right",
            m_manager.GetString("Label.Right"));
        this.m_labelPreview.Text = Localizer.Instance.GetLocalizedText(parentForm, "Preview",
            m_manager.GetString("Label.Preview"));
    }

    /// <summary>
    /// Must run before the user edits anything, because it sets m_sheet and m_printInfo, which
    /// later reads depend on. The same flags must later be passed to ApplyToPrintInfo. Each call
    /// appends more combo items and subscribes the handlers again.
    /// </summary>
    internal new void Load(IWorksheet sheet, PrintInfo printInfo, bool isPageHeader = true, bool isFirstPage = false, bool isEvenPage = false)
    {
        this.m_sheet = sheet;
        m_printInfo = printInfo;
        // Localize sets m_manager, and the GetString calls below need it.
        this.Localize();
        // Clears any preset choice while the handlers are still detached, so no insertion runs
        // here.
        this.cmbLeft.SelectedIndex = -1;
        this.cmbCenter.SelectedIndex = -1;
        this.cmbRight.SelectedIndex = -1;
        this.activeEditor = this.txtHeaderLeft; 
        this.txtHeaderLeft.DisableContextMenu(true);
        txtHeaderRight.DisableContextMenu(true);
        this.txtHeaderCenter.DisableContextMenu(true);

        this.activeEditor = this.txtHeaderLeft;
        var parentForm = FindForm();
        // Both page entries use the same fallback resource string but different localizer keys;
        // the item handlers rewrite '1' and '?' in whichever text ends up here.
        string headerPage1 = Localizer.Instance.GetLocalizedText(parentForm, "Page1",
            m_manager.GetString("HeaderFooter.Option"));
        string headerPage1Of = Localizer.Instance.GetLocalizedText(parentForm, "Page1Of",
            m_manager.GetString("HeaderFooter.Option"));
        // The order of these eight items is the index mapping that LeftItemChanged,
        // CenterItemChanged and RightItemChanged switch on: 0 and 1 are page templates, 2 is the
        // sheet name, 3 to 6 are date and time forms, and 7 is the workbook name.
        this.cmbLeft.Items.Add(headerPage1);
        this.cmbLeft.Items.Add(headerPage1Of);
        this.cmbLeft.Items.Add(m_sheet.Name);
        // These date and time entries are only sample captions; choosing one inserts a /ds, /dl,
        // /ts or /tl code rather than this text.
        this.cmbLeft.Items.Add(DateTime.Now.Date.ToShortDateString());
        this.cmbLeft.Items.Add(DateTime.Now.Date.ToLongDateString());
        this.cmbLeft.Items.Add(DateTime.Now.Date.ToShortTimeString());
        this.cmbLeft.Items.Add(DateTime.Now.Date.ToLongTimeString());
        this.cmbLeft.Items.Add(m_sheet.Workbook.Name);

        this.cmbCenter.Items.Add(headerPage1);
        this.cmbCenter.Items.Add(headerPage1Of);
        this.cmbCenter.Items.Add(m_sheet.Name);
        this.cmbCenter.Items.Add(DateTime.Now.Date.ToShortDateString());
        this.cmbCenter.Items.Add(DateTime.Now.Date.ToLongDateString());
        this.cmbCenter.Items.Add(DateTime.Now.Date.ToShortTimeString());
        this.cmbCenter.Items.Add(DateTime.Now.Date.ToLongTimeString());
        this.cmbCenter.Items.Add(m_sheet.Workbook.Name);


        this.cmbRight.Items.Add(headerPage1);
        this.cmbRight.Items.Add(headerPage1Of);
        this.cmbRight.Items.Add(m_sheet.Name);
        this.cmbRight.Items.Add(DateTime.Now.Date.ToShortDateString());
        this.cmbRight.Items.Add(DateTime.Now.Date.ToLongDateString());
        this.cmbRight.Items.Add(DateTime.Now.Date.ToShortTimeString());
        this.cmbRight.Items.Add(DateTime.Now.Date.ToLongTimeString());
        this.cmbRight.Items.Add(m_sheet.Workbook.Name);
        // SetText fills the editors before HookEvents runs, so loading the stored text raises no
        // txt_TextChanged and m_textChanged stays false until the user really edits.
        this.SetText(isPageHeader, isFirstPage, isEvenPage);
        this.HookEvents();
    }

    /// <summary>
    /// Wires change tracking for the editors and combos; the designer wires only focus, click and
    /// paint events.
    /// </summary>
    private void HookEvents()
    {
        this.txtHeaderLeft.TextChanged += new EventHandler(this.txt_TextChanged);
        this.txtHeaderRight.TextChanged += new EventHandler(this.txt_TextChanged);
        this.txtHeaderCenter.TextChanged += new EventHandler(this.txt_TextChanged);
        this.cmbLeft.SelectedIndexChanged += new EventHandler(this.LeftItemChanged);
        this.cmbCenter.SelectedIndexChanged += new EventHandler(this.CenterItemChanged);
        this.cmbRight.SelectedIndexChanged += new EventHandler(this.RightItemChanged);
    }

    /// <summary>
    /// Writes the edited text, images and colors into the header or footer slot picked by the
    /// flags; with no edits since Load it leaves printInfo untouched.
    /// </summary>
    internal void ApplyToPrintInfo(PrintInfo printInfo, bool isPageHeader = true, bool isFirstPage = false, bool isEvenPage = false)
    {
        if (m_textChanged)
        {
            string text = this.BuildText();
            // isFirstPage is checked before isEvenPage, so when both are true only the First slots
            // are written.
            if (isFirstPage)
            {
                if (isPageHeader)
                {
                    printInfo.FirstHeader = text;
                }
                else
                {
                    printInfo.FirstFooter = text;
                }
                // Arrays are replaced only when the lists are non-empty, so with no colors or
                // images the arrays already in printInfo stay. A header and a footer of the same
                // page kind write to one shared images and colors pair.
                if (m_images.Count > 0)
                {
                    printInfo.FirstImages = new Image[m_images.Count];
                    m_images.CopyTo(printInfo.FirstImages);
                }
                if (m_colors.Count > 0)
                {
                    printInfo.FirstColors = new Color[m_colors.Count];
                    m_colors.CopyTo(printInfo.FirstColors);
                }
            }
            else if (isEvenPage)
            {
                if (isPageHeader)
                {
                    printInfo.EvenHeader = text;
                }
                else
                {
                    printInfo.EvenFooter = text;
                }
                if (m_images.Count > 0)
                {
                    printInfo.EvenImages = new Image[m_images.Count];
                    m_images.CopyTo(printInfo.EvenImages);
                }
                if (m_colors.Count > 0)
                {
                    printInfo.EvenColors = new Color[m_colors.Count];
                    m_colors.CopyTo(printInfo.EvenColors);
                }
            }
            else
            {
                if (isPageHeader)
                {
                    printInfo.Header = text;
                }
                else
                {
                    printInfo.Footer = text;
                }
                if (m_images.Count > 0)
                {
                    printInfo.Images = new Image[m_images.Count];
                    m_images.CopyTo(printInfo.Images);
                }
                if (m_colors.Count > 0)
                {
                    printInfo.Colors = new Color[m_colors.Count];
                    m_colors.CopyTo(printInfo.Colors);
                }
            }
        }
    }

    /// <summary>
    /// The cast requires m_sheet to be a SpreadWorksheet2 and throws InvalidCastException
    /// otherwise; the RalraNo it returns is what the preview draws with.
    /// </summary>
    private RalraNo Spread
    {
        get 
        {
            var sh = ((SpreadWorksheet2)m_sheet).SheetView;
            return sh.RalraNo;
        }
    }

    /// <summary>
    /// Uses the same cast as Spread; LeftItemChanged and the other item handlers read SheetName
    /// from it.
    /// </summary>
    private SheetView ActiveSheet
    {
        get
        {
            return ((SpreadWorksheet2)m_sheet).SheetView;
        }
    }

    /// <summary>
    /// Copies the stored header or footer text for the chosen page kind into the three editors and
    /// reloads m_images and m_colors from PrintInfo. Header and footer of one page kind read the
    /// same image and color arrays.
    /// </summary>
    private void SetText(bool isPageHeader, bool isFirstPage, bool isEvenPage)
    {
        string text = null;
        if (isFirstPage)
        {
            if (isPageHeader)
            {
                text = this.m_printInfo.FirstHeader;
                if (this.m_printInfo.FirstImages != null)
                {
                    // A new list replaces m_images only when the stored array is non-null;
                    // otherwise the empty list created with the field stays.
                    this.m_images = new ArrayList();
                    this.m_images.AddRange(this.m_printInfo.FirstImages);
                }
            }
            else
            {
                text = this.m_printInfo.FirstFooter;
                if (this.m_printInfo.FirstImages != null)
                {
                    this.m_images = new ArrayList();
                    this.m_images.AddRange(this.m_printInfo.FirstImages);
                }
            }
        }
        else if (isEvenPage)
        {
            if (isPageHeader)
            {
                text = this.m_printInfo.EvenHeader;
                if (this.m_printInfo.EvenImages != null)
                {
                    this.m_images = new ArrayList();
                    this.m_images.AddRange(this.m_printInfo.EvenImages);
                }
            }
            else
            {
                text = this.m_printInfo.EvenFooter;
                if (this.m_printInfo.EvenImages != null)
                {
                    this.m_images = new ArrayList();
                    this.m_images.AddRange(this.m_printInfo.EvenImages);
                }
            }
        }
        else
        {
            if (isPageHeader)
            {
                text = this.m_printInfo.Header;
                if (this.m_printInfo.Images != null)
                {
                    this.m_images = new ArrayList();
                    this.m_images.AddRange(this.m_printInfo.Images);
                }
            }
            else
            {
                text = this.m_printInfo.Footer;
                if (this.m_printInfo.Images != null)
                {
                    this.m_images = new ArrayList();
                    this.m_images.AddRange(this.m_printInfo.Images);
                }
            }
        }
        // The color array is chosen by page kind alone, the same nesting as the image arrays
        // above.
        Color[] storedColors = isFirstPage ? this.m_printInfo.FirstColors : (isEvenPage ? this.m_printInfo.EvenColors : this.m_printInfo.Colors);
        if (storedColors != null)
        {
            this.m_colors = new ArrayList();
            this.m_colors.AddRange(storedColors);
        }
        // With null or empty stored text the editors keep their designer value, an empty string.
        if (!string.IsNullOrEmpty(text))
        {
            StringBuilder left = new StringBuilder();
            StringBuilder right = new StringBuilder();
            StringBuilder center = new StringBuilder();
            ParseHeaderFooter(text, left, center, right);
            this.txtHeaderLeft.Text = left.ToString();
            this.txtHeaderRight.Text = right.ToString();
            this.txtHeaderCenter.Text = center.ToString();
        }
    }

    /// <summary>
    /// Splits stored text into sections line by line. For example "/lA/cB/rC/nD" gives left
    /// "A/n/lD", center "B/n/c" and right "C/n/r". Lines after the first get "/n/l", "/n/c" and
    /// "/n/r" prefixes even when they are empty, so line positions stay aligned for BuildText.
    /// </summary>
    private void ParseHeaderFooter(string source, StringBuilder left, StringBuilder center, StringBuilder right)
    {
        bool first = true;
        // Font sizes are turned into the current culture so that the user sees them in local
        // number format.
        string str = ConvertText(source, false);
        string[] flagArray1 = str.Split(new string[] { "/n" }, System.StringSplitOptions.None);
        foreach (string text in flagArray1)
        {
            string text4 = text;
            // The right part is cut off first: everything after the first /r on the line goes to
            // the right section.
            int index = text4.IndexOf("/r");
            if (!first)
            {
                right.Append("/n/r");
            }
            if (index != -1)
            {
                // Length - index - 2 is the text after the two-character marker; for "AB/rCD",
                // index 2 gives length 2, which is "CD".
                int num4 = (text4.Length - index) - 2;
                string text2 = text4.Substring(index + 2, num4);
                right.Append(text2);
                text4 = text4.Substring(0, index);
            }
            // A /cl color code also matches "/c", so while both searches land on the same index
            // the hit is a color code; the loop moves on to the next "/c" that is a real center
            // marker.
            int num = text4.IndexOf("/c");
            int num2 = text4.IndexOf("/cl");
            while ((num2 == num) && (num != -1))
            {
                num = text4.IndexOf("/c", num + 1);
                num2 = text4.IndexOf("/cl", num2 + 1);
            }
            if (!first)
            {
                center.Append("/n/c");
            }
            if (num != -1)
            {
                int num3 = (text4.Length - num) - 2;
                string text3 = text4.Substring(num + 2, num3);
                center.Append(text3);
                text4 = text4.Substring(0, num);
            }
            if (!first)
            {
                left.Append("/n/l");
            }
            // A leading /l marker is dropped; what is left, if anything, is the left section's
            // text for this line.
            int startIndex = text4.StartsWith("/l") ? 2 : 0;
            int length = text4.Length - startIndex;
            if (length > 0)
            {
                string text5 = text4.Substring(startIndex, length);
                left.Append(text5);
            }
            if (first)
            {
                first = false;
            }
        }
    }

    /// <summary>
    /// Joins the three editors back into one string, line by line. Each section is split on /n, and
    /// line i of the result is the left, center and right line i, each with its marker added. For
    /// example left "A/n/lD", center "B/n/c" and right "C/n/r" give "/lA/cB/rC/n/lD/c/r". The
    /// result then goes through ConvertText into invariant culture.
    /// </summary>
    private string BuildText()
    {
        StringBuilder left = new StringBuilder();
        // Each section keeps at most 32 lines; text after the 32nd /n is dropped.
        string[] strArray = new string[0x20];
        string[] strArray2 = new string[0x20];
        string[] strArray3 = new string[0x20];
        int index = 0;
        // The line count starts at 1, so all-empty editors still make one pass of the loop below,
        // and that pass appends nothing, giving "".
        int num2 = 1;
        int num3 = 0;
        string text = this.txtHeaderLeft.Text;
        while (((text != null) && (text.Length > 0)) && (index < 0x20))
        {
            int length = text.IndexOf("/n");
            if (length != -1)
            {
                strArray[index++] = text.Substring(0, length);
                // Remove takes length + 2 characters, which drops the line's text and the
                // two-character /n marker together.
                text = text.Remove(0, length + 2);
            }
            else
            {
                strArray[index++] = text;
                text = null;
            }
            num3++;
        }
        // The longest section sets the number of output lines; shorter sections leave null
        // entries, which are skipped.
        num2 = Math.Max(num3, num2);
        num3 = 0;
        text = this.txtHeaderCenter.Text;
        index = 0;
        while (((text != null) && (text.Length > 0)) && (index < 0x20))
        {
            int num4 = text.IndexOf("/n");
            if (num4 != -1)
            {
                strArray2[index++] = text.Substring(0, num4);
                text = text.Remove(0, num4 + 2);
            }
            else
            {
                strArray2[index++] = text;
                text = null;
            }
            num3++;
        }
        num2 = Math.Max(num3, num2);
        num3 = 0;
        text = this.txtHeaderRight.Text;
        index = 0;
        while (((text != null) && (text.Length > 0)) && (index < 0x20))
        {
            int num5 = text.IndexOf("/n");
            if (num5 != -1)
            {
                strArray3[index++] = text.Substring(0, num5);
                text = text.Remove(0, num5 + 2);
            }
            else
            {
                strArray3[index++] = text;
                text = null;
            }
            num3++;
        }
        num2 = Math.Max(num3, num2);
        for (int i = 0; i < num2; i++)
        {
            if ((strArray[i] != null) && (strArray[i].Length > 0))
            {
                if (strArray[i].IndexOf("/l") != 0)
                {
                    left.Append("/l");
                }
                left.Append(strArray[i]);
            }
            if ((strArray2[i] != null) && (strArray2[i].Length > 0))
            {
                // A line that begins with a /cl color code still needs its own /c marker, or
                // ParseHeaderFooter would treat the color code as the center marker.
                if (strArray2[i].StartsWith("/cl") || (strArray2[i].IndexOf("/c") != 0))
                {
                    left.Append("/c");
                }
                left.Append(strArray2[i]);
            }
            if ((strArray3[i] != null) && (strArray3[i].Length > 0))
            {
                if (strArray3[i].IndexOf("/r") != 0)
                {
                    left.Append("/r");
                }
                left.Append(strArray3[i]);
            }
            // /n goes only between lines, never after the last one.
            if ((i + 1) < num2)
            {
                left.Append("/n");
            }
        }
        // Turns font sizes typed in the current culture into invariant form for storage.
        return ConvertText(left.ToString(), true);
    }

    /// <summary>
    /// Rewrites the number in each /fz"..." font-size code between cultures. If IAToC1 is true it
    /// parses in the current culture and writes invariant; if false it parses invariant and writes
    /// the current culture. For example, with a comma decimal culture and IAToC1 false, /fz"10.5"
    /// becomes /fz"10,5". Values that fail to parse or are not above zero are left as they are.
    /// </summary>
    private string ConvertText(string text, bool IAToC1)
    {
        StringBuilder builder = null;
        StringBuilder builder2 = new StringBuilder(text);
        int startIndex = 0;
        bool flag = false;
        int length = -1;
        // Empty text, or text that begins with a NUL character, is returned unchanged.
        if ((text.Length > 0) && (text[0] != '\0'))
        {
            builder = new StringBuilder(text);
            do
            {
                // builder is a scanning copy that is eaten from the front, one slash at a time;
                // builder2 collects the replacements. The loop ends once no slash is left.
                length = builder.ToString().IndexOf("/");
                if (length != -1)
                {
                    builder.Remove(0, length);
                }
                if ((builder.Length == 0) || (length == -1))
                {
                    continue;
                }
                builder.Remove(0, 1);
                if (builder.Length == 0)
                {
                    continue;
                }
                char ch = builder[0];
                if ((ch != 'F') && (ch != 'f'))
                {
                    continue;
                }
                builder.Remove(0, 1);
                if (builder.Length == 0)
                {
                    continue;
                }
                char ch2 = builder[0];
                // Goes on only for "/fz" in either letter case followed by a double quote; the
                // number then runs up to the next quote.
                if (((ch2 != 'Z') && (ch2 != 'z')) || ((builder.Length == 1) || (builder[1] != '"')))
                {
                    continue;
                }
                builder.Remove(0, 2);
                int num2 = builder.ToString().IndexOf("\"");
                if (num2 == -1)
                {
                    continue;
                }
                string text3 = "";
                string str2 = builder.ToString().Substring(0, num2);
                float result = 0f;
                if (IAToC1)
                {
                    if (float.TryParse(str2, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out result) && (result > 0f))
                    {
                        text3 = result.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else if (float.TryParse(str2, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result) && (result > 0f))
                {
                    text3 = result.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
                builder.Remove(0, num2 + 1);
                // The token is rebuilt in lowercase from the original number and searched for in
                // builder2 from startIndex, which is past any earlier rewrite.
                str2 = "/fz\"" + str2 + "\"";
                int num3 = builder2.ToString().IndexOf(str2, startIndex);
                // Skips the code when the token can't be found or when parsing gave no positive
                // value.
                if ((num3 <= -1) || string.IsNullOrEmpty(text3))
                {
                    continue;
                }
                text3 = "/fz\"" + text3 + "\"";
                // Counts the run of slashes right before the token, plus the token's own slash; an
                // even total means the slash is doubled, so "//fz" is left alone while "/fz" and
                // "///fz" are rewritten.
                string preceding = builder2.ToString(startIndex, num3 - startIndex);
                int slashCount = 0;
                for (int i = 0; i < preceding.Length; i++)
                {
                    if (preceding[i] == '/')
                    {
                        slashCount++;
                    }
                    else
                    {
                        slashCount = 0;
                    }
                }
                slashCount++;
                if ((slashCount % 2) == 1)
                {
                    // Moving startIndex past the new text keeps a later identical token from
                    // matching the one just rewritten.
                    startIndex = num3 + text3.Length;
                    flag = true;
                    builder2 = builder2.Replace(str2, text3, num3, str2.Length);
                }
                else
                {
                    startIndex = num3 + str2.Length;
                }
            }
            while (length != -1);
        }
        // Returns the original string object unless at least one size was rewritten.
        if (flag)
        {
            return builder2.ToString();
        }
        return text;
    }

    /// <summary>
    /// Inserts a full set of font codes for the chosen font at the caret: name, size, and a 1 or 0
    /// for each of bold, italic, underline and strikeout.
    /// </summary>
    private void FontBtn_Click(object sender, EventArgs e)
    {
        FontDialog dialog = new FontDialog();
        if (dialog.ShowDialog() == DialogResult.Cancel)
        {
            return;
        }
        StringBuilder builder = new StringBuilder();
        builder.Append("/fn\"" + dialog.Font.Name + "\"");
        // Size is written in the current culture; BuildText later turns it into invariant form.
        builder.Append("/fz\"" + dialog.Font.Size.ToString() + "\"");
        if (dialog.Font.Bold)
        {
            builder.Append("/fb1");
        }
        else
        {
            builder.Append("/fb0");
        }
        if (dialog.Font.Italic)
        {
            builder.Append("/fi1");
        }
        else
        {
            builder.Append("/fi0");
        }
        if (dialog.Font.Underline)
        {
            builder.Append("/fu1");
        }
        else
        {
            builder.Append("/fu0");
        }
        if (dialog.Font.Strikeout)
        {
            builder.Append("/fk1");
        }
        else
        {
            builder.Append("/fk0");
        }
        // Zero selection length makes SelectedText insert at the caret instead of replacing
        // selected text; the buttons below do the same.
        this.activeEditor.SelectionLength = 0;
        this.activeEditor.SelectedText = builder.ToString();
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    /// <summary>
    /// Appends the chosen color and inserts a code with its index; the first color added to an
    /// empty list gives /cl"0". Colors are never removed from the list here.
    /// </summary>
    private void ColorBtn_Click(object sender, EventArgs e)
    {
        ColorDialog dialog = new ColorDialog();
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            this.m_colors.Add(dialog.Color);
            this.activeEditor.SelectionLength = 0;
            this.activeEditor.SelectedText = "/cl\"" + (this.m_colors.Count - 1).ToString() + "\"";
            this.pnPreview.Invalidate();
            this.m_textChanged = true;
        }
    }

    /// <summary>
    /// The toolbar buttons take focus when clicked, so the editor that last had focus is remembered
    /// as the target for inserts.
    /// </summary>
    private void Text_GotFocus(object sender, EventArgs e)
    {
        this.activeEditor = (RichTextEditor)sender;
    }

    /// <summary>
    /// /p is the page-number code; the other code buttons below follow this same pattern with their
    /// own code.
    /// </summary>
    private void PageNumBtn_Click(object sender, EventArgs e)
    {
        this.activeEditor.SelectionLength = 0;
        this.activeEditor.SelectedText = "/p";
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    private void PageCountBtn_Click(object sender, EventArgs e)
    {
        this.activeEditor.SelectionLength = 0;
        this.activeEditor.SelectedText = "/pc";
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    private void DateBtn_Click(object sender, EventArgs e)
    {
        this.activeEditor.SelectionLength = 0;
        this.activeEditor.SelectedText = "/ds";
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    private void LongDateBtn_Click(object sender, EventArgs e)
    {
        this.activeEditor.SelectionLength = 0;
        this.activeEditor.SelectedText = "/dl";
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    private void TimeBtn_Click(object sender, EventArgs e)
    {
        this.activeEditor.SelectionLength = 0;
        this.activeEditor.SelectedText = "/ts";
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    private void LongTimeBtn_Click(object sender, EventArgs e)
    {
        this.activeEditor.SelectionLength = 0;
        this.activeEditor.SelectedText = "/tl";
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    /// <summary>
    /// Loads the chosen file with Image.FromFile and inserts /g with the image's index in m_images,
    /// counted the same way as colors.
    /// </summary>
    private void ImageBtn_Click(object sender, EventArgs e)
    {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Filter = "All Pictures(*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;*.wmz;*.tif;*.tiff)|*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;*.wmz;*.tif;*.tiff";
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            this.m_images.Add(Image.FromFile(dialog.FileName));
            this.activeEditor.SelectionLength = 0;
            this.activeEditor.SelectedText = "/g\"" + (this.m_images.Count - 1).ToString() + "\"";
            this.pnPreview.Invalidate();
            this.m_textChanged = true;
        }
    }

    /// <summary>
    /// Redraws the preview from the current editor text, so BuildText and ConvertText run on every
    /// repaint.
    /// </summary>
    private void pnPreview_Paint(object sender, PaintEventArgs e)
    {
        Color[] colors = new Color[this.m_colors.Count];
        Image[] images = new Image[this.m_images.Count];
        this.m_colors.CopyTo(colors);
        this.m_images.CopyTo(images);
        try
        {
            // The images and colors arrays are copied just above, so the codes in the text resolve
            // against the current lists.
            this.Spread.MeasureHeaderFooterHeight(e.Graphics, this.BuildText(), e.ClipRectangle, new Font("MS Sans Serif", 12f), 1, 4, 1f, false, images, colors, null, true);
        }
        catch
        {
            // Any exception while drawing leaves the clipped area filled with the control color
            // instead of a partial preview.
            e.Graphics.FillRectangle(SystemBrushes.Control, e.ClipRectangle);
        }
    }

    /// <summary>
    /// Attached only by HookEvents, so only edits made after Load count as changes.
    /// </summary>
    private void txt_TextChanged(object sender, EventArgs e)
    {
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    /// <summary>
    /// Targets the left editor and inserts the chosen preset, then selects everything, so a later
    /// preset choice replaces the whole section. A SelectedIndex of -1 matches no case but still
    /// marks the text changed.
    /// </summary>
    private void LeftItemChanged(object sender ,EventArgs e)
    {
        this.activeEditor = this.txtHeaderLeft;
        switch (this.cmbLeft.SelectedIndex)
        {
            case 0:
            case 1:
                // Each '1' becomes /p and each '?' becomes /pc; an item "Page 1 of ?" would become
                // "Page /p of /pc".
                this.activeEditor.SelectedText = this.cmbLeft.SelectedItem.ToString().Replace("1", "/p").Replace("?", "/pc");
                break;

            case 2:
                // Inserts the sheet name as literal text taken from the SheetView, not a code, so
                // a later rename of the sheet is not reflected.
                this.activeEditor.SelectedText = this.ActiveSheet.SheetName;
                break;

            case 3:
                this.activeEditor.SelectedText = "/ds";
                break;

            case 4:
                this.activeEditor.SelectedText = "/dl";
                break;

            case 5:
                this.activeEditor.SelectedText = "/ts";
                break;

            case 6:
                this.activeEditor.SelectedText = "/tl";
                break;

            case 7:
                this.activeEditor.SelectedText = m_sheet.Workbook.Name;
                break;
        }
        this.activeEditor.SelectAll();
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    /// <summary>
    /// Same as LeftItemChanged, but for the center editor and combo.
    /// </summary>
    private void CenterItemChanged(object sender, EventArgs e)
    {
        this.activeEditor = this.txtHeaderCenter;
        switch (this.cmbCenter.SelectedIndex)
        {
            case 0:
            case 1:
                this.activeEditor.SelectedText = this.cmbCenter.SelectedItem.ToString().Replace("1", "/p").Replace("?", "/pc");
                break;

            case 2:
                this.activeEditor.SelectedText = this.ActiveSheet.SheetName;
                break;

            case 3:
                this.activeEditor.SelectedText = "/ds";
                break;

            case 4:
                this.activeEditor.SelectedText = "/dl";
                break;

            case 5:
                this.activeEditor.SelectedText = "/ts";
                break;

            case 6:
                this.activeEditor.SelectedText = "/tl";
                break;

            case 7:
                this.activeEditor.SelectedText = m_sheet.Workbook.Name;
                break;
        }
        this.activeEditor.SelectAll();
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    /// <summary>
    /// Same as LeftItemChanged, but for the right editor and combo.
    /// </summary>
    private void RightItemChanged(object sender, EventArgs e)
    {
        this.activeEditor = this.txtHeaderRight;
        switch (this.cmbRight.SelectedIndex)
        {
            case 0:
            case 1:
                this.activeEditor.SelectedText = this.cmbRight.SelectedItem.ToString().Replace("1", "/p").Replace("?", "/pc");
                break;

            case 2:
                this.activeEditor.SelectedText = this.ActiveSheet.SheetName;
                break;

            case 3:
                this.activeEditor.SelectedText = "/ds";
                break;

            case 4:
                this.activeEditor.SelectedText = "/dl";
                break;

            case 5:
                this.activeEditor.SelectedText = "/ts";
                break;

            case 6:
                this.activeEditor.SelectedText = "/tl";
                break;

            case 7:
                this.activeEditor.SelectedText = m_sheet.Workbook.Name;
                break;
        }
        this.activeEditor.SelectAll();
        this.pnPreview.Invalidate();
        this.m_textChanged = true;
    }

    #region IDisposable Members

    /// <summary>
    /// Disposes the designer container, which holds the tooltip, before the base class disposes the
    /// child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code
	
	/// <summary>
	/// Lays out a button row of nine buttons and a filler column, a group of three labels with
	/// combos over three editors that each span two columns, a preview label, a preview panel and a
	/// 6-pixel spacer row. It wires focus, click and paint events; TextChanged and combo events are
	/// wired later in HookEvents.
	/// </summary>
	private void InitializeComponent()
	{
        this.components = new System.ComponentModel.Container();
        this.tttPrintInfo = new System.Windows.Forms.ToolTip(this.components);
        this.tblHeaderFooterMainlayout = new System.Windows.Forms.TableLayoutPanel();
        this.tblHeaderFooterFunctionButtons = new System.Windows.Forms.TableLayoutPanel();
        this.tblHeaderFooterSections = new System.Windows.Forms.TableLayoutPanel();
        this.grbSections = new System.Windows.Forms.GroupBox();
        this.cmbRight = new System.Windows.Forms.ComboBox();
        this.cmbCenter = new System.Windows.Forms.ComboBox();
        this.cmbLeft = new System.Windows.Forms.ComboBox();
        this.m_labelLeft = new System.Windows.Forms.Label();
        this.lblSectionsRight = new System.Windows.Forms.Label();
        this.labelCenter = new System.Windows.Forms.Label();
        this.txtHeaderRight = new FarPoint.Win.Spread.CellType.RichTextEditor();
        this.txtHeaderCenter = new FarPoint.Win.Spread.CellType.RichTextEditor();
        this.txtHeaderLeft = new FarPoint.Win.Spread.CellType.RichTextEditor();
        this.m_labelPreview = new System.Windows.Forms.Label();
        this.pnPreview = new System.Windows.Forms.Panel();
        this.longTimeBtn = new System.Windows.Forms.Button();
        this.imageBtn = new System.Windows.Forms.Button();
        this.btnTime = new System.Windows.Forms.Button();
        this.btnDate = new System.Windows.Forms.Button();
        this.btnPages = new System.Windows.Forms.Button();
        this.btnPage = new System.Windows.Forms.Button();
        this.btnColor = new System.Windows.Forms.Button();
        this.btnFont = new System.Windows.Forms.Button();
        this.longDateBtn = new System.Windows.Forms.Button();
        this.tblHeaderFooterMainlayout.SuspendLayout();
        this.tblHeaderFooterFunctionButtons.SuspendLayout();
        this.tblHeaderFooterSections.SuspendLayout();
        // 
        // tblHeaderFooterMainlayout
        // 
        this.tblHeaderFooterMainlayout.AutoSize = true;
        this.tblHeaderFooterMainlayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblHeaderFooterMainlayout.ColumnCount = 1;
        this.tblHeaderFooterMainlayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterMainlayout.Controls.Add(this.tblHeaderFooterFunctionButtons, 0, 0);
        this.tblHeaderFooterMainlayout.Controls.Add(this.grbSections, 0, 1);
        this.tblHeaderFooterMainlayout.Controls.Add(this.m_labelPreview, 0, 2);
        this.tblHeaderFooterMainlayout.Controls.Add(this.pnPreview, 0, 3);
        this.tblHeaderFooterMainlayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblHeaderFooterMainlayout.Name = "tblHeaderFooterMainlayout";
        this.tblHeaderFooterMainlayout.RowCount = 5;
        this.tblHeaderFooterMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblHeaderFooterMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblHeaderFooterMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblHeaderFooterMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblHeaderFooterMainlayout.RowStyles.Add(new  System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 6F));
        this.tblHeaderFooterMainlayout.Dock = System.Windows.Forms.DockStyle.Fill;
        // 
        // tblHeaderFooterFunctionButtons
        // 
        this.tblHeaderFooterFunctionButtons.AutoSize = true;
        this.tblHeaderFooterFunctionButtons.ColumnCount = 10;
        this.tblHeaderFooterFunctionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterFunctionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterFunctionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterFunctionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterFunctionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterFunctionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterFunctionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterFunctionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterFunctionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterFunctionButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblHeaderFooterFunctionButtons.Controls.Add(this.btnFont, 0, 0);
        this.tblHeaderFooterFunctionButtons.Controls.Add(this.btnColor, 1, 0);
        this.tblHeaderFooterFunctionButtons.Controls.Add(this.btnPage, 2, 0);
        this.tblHeaderFooterFunctionButtons.Controls.Add(this.btnPages, 3, 0);
        this.tblHeaderFooterFunctionButtons.Controls.Add(this.btnDate, 4, 0);
        this.tblHeaderFooterFunctionButtons.Controls.Add(this.longDateBtn, 5, 0);
        this.tblHeaderFooterFunctionButtons.Controls.Add(this.btnTime, 6, 0);
        this.tblHeaderFooterFunctionButtons.Controls.Add(this.longTimeBtn, 7, 0);
        this.tblHeaderFooterFunctionButtons.Controls.Add(this.imageBtn, 8, 0);
        this.tblHeaderFooterFunctionButtons.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblHeaderFooterFunctionButtons.Name = "tblHeaderFooterFunctionButtons";
        this.tblHeaderFooterFunctionButtons.RowCount = 1;
        this.tblHeaderFooterFunctionButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // tblHeaderFooterSections
        // 
        this.tblHeaderFooterSections.AutoSize = true;
        this.tblHeaderFooterSections.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblHeaderFooterSections.ColumnCount = 6;
        this.tblHeaderFooterSections.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterSections.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
        this.tblHeaderFooterSections.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterSections.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
        this.tblHeaderFooterSections.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblHeaderFooterSections.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
        this.tblHeaderFooterSections.Controls.Add(this.m_labelLeft, 0, 0);
        this.tblHeaderFooterSections.Controls.Add(this.cmbLeft, 1, 0);
        this.tblHeaderFooterSections.Controls.Add(this.labelCenter, 2, 0);
        this.tblHeaderFooterSections.Controls.Add(this.cmbCenter, 3, 0);
        this.tblHeaderFooterSections.Controls.Add(this.lblSectionsRight, 4, 0);
        this.tblHeaderFooterSections.Controls.Add(this.cmbRight, 5, 0);
        this.tblHeaderFooterSections.Controls.Add(this.txtHeaderLeft, 0, 1);
        this.tblHeaderFooterSections.Controls.Add(this.txtHeaderCenter, 2, 1);
        this.tblHeaderFooterSections.Controls.Add(this.txtHeaderRight, 4, 1);
        this.tblHeaderFooterSections.SetColumnSpan(this.txtHeaderLeft, 2);
        this.tblHeaderFooterSections.SetColumnSpan(this.txtHeaderCenter, 2);
        this.tblHeaderFooterSections.SetColumnSpan(this.txtHeaderRight, 2);
        this.tblHeaderFooterSections.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblHeaderFooterSections.Name = "tblHeaderFooterSections";
        this.tblHeaderFooterSections.RowCount = 2;
        this.tblHeaderFooterSections.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblHeaderFooterSections.RowStyles.Add(new System.Windows.Forms.RowStyle());
        // 
        // grbSections
        // 
        this.grbSections.Controls.Add(this.tblHeaderFooterSections);
        this.grbSections.Location = new System.Drawing.Point(6, 96);
        this.grbSections.Name = "grbSections";
        this.grbSections.Size = new System.Drawing.Size(589, 131);
        this.grbSections.AutoSize = true;
        this.grbSections.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.grbSections.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grbSections.TabIndex = 30;
        this.grbSections.TabStop = false;
        this.grbSections.Text = SpreadResources.ResourceStrings2.GetString("PageSetup.Sections");
        // 
        // cmbRight
        // 
        this.cmbRight.Location = new System.Drawing.Point(448, 21);
        this.cmbRight.Name = "cmbRight";
        this.cmbRight.Size = new System.Drawing.Size(153, 21);
        this.cmbRight.Dock = System.Windows.Forms.DockStyle.Fill;
        this.cmbRight.TabIndex = 16;
        // 
        // cmbCenter
        // 
        this.cmbCenter.Location = new System.Drawing.Point(248, 21);
        this.cmbCenter.Name = "cmbCenter";
        this.cmbCenter.Size = new System.Drawing.Size(153, 21);
        this.cmbCenter.Dock = System.Windows.Forms.DockStyle.Fill;
        this.cmbCenter.TabIndex = 14;
        // 
        // cmbLeft
        // 
        this.cmbLeft.Location = new System.Drawing.Point(51, 21);
        this.cmbLeft.Name = "cmbLeft";
        this.cmbLeft.Size = new System.Drawing.Size(153, 21);
        this.cmbLeft.Dock = System.Windows.Forms.DockStyle.Fill;
        this.cmbLeft.TabIndex = 12;
        // 
        // m_labelLeft
        // 
        this.m_labelLeft.AutoSize = true;
        this.m_labelLeft.Location = new System.Drawing.Point(5, 25);
        this.m_labelLeft.Name = "lblSectionsLeft";
        this.m_labelLeft.Size = new System.Drawing.Size(25, 13);
        this.m_labelLeft.Dock = System.Windows.Forms.DockStyle.Left;
        this.m_labelLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.m_labelLeft.TabIndex = 11;
        this.m_labelLeft.Text = SpreadResources.ResourceStrings2.GetString("PageSetup.LeftSection");
        // 
        // lblSectionsRight
        // 
        this.lblSectionsRight.AutoSize = true;
        this.lblSectionsRight.Location = new System.Drawing.Point(394, 25);
        this.lblSectionsRight.Name = "lblSectionsRight";
        this.lblSectionsRight.Size = new System.Drawing.Size(32, 13);
        this.lblSectionsRight.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblSectionsRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblSectionsRight.TabIndex = 15;
        this.lblSectionsRight.Text = SpreadResources.ResourceStrings2.GetString("PageSetup.RightSection");
        // 
        // labelCenter
        // 
        this.labelCenter.AutoSize = true;
        this.labelCenter.Location = new System.Drawing.Point(194, 25);
        this.labelCenter.Name = "lblSectionsCenter";
        this.labelCenter.Size = new System.Drawing.Size(38, 13);
        this.labelCenter.Dock = System.Windows.Forms.DockStyle.Left;
        this.labelCenter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.labelCenter.TabIndex = 13;
        this.labelCenter.Text = SpreadResources.ResourceStrings2.GetString("PageSetup.CenterSection");
        // 
        // txtHeaderRight
        // 
        this.txtHeaderRight.AllowClipboard = true;
        this.txtHeaderRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtHeaderRight.HideSelection = false;
        this.txtHeaderRight.Location = new System.Drawing.Point(399, 48);
        this.txtHeaderRight.Name = "txtHeaderRight";
        this.txtHeaderRight.Size = new System.Drawing.Size(190, 71);
        this.txtHeaderRight.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtHeaderRight.SubEditor = null;
        this.txtHeaderRight.TabIndex = 46;
        this.txtHeaderRight.Text = "";
        this.txtHeaderRight.Value = null;
        this.txtHeaderRight.GotFocus += new System.EventHandler(this.Text_GotFocus);
        // 
        // txtHeaderCenter
        // 
        this.txtHeaderCenter.AllowClipboard = true;
        this.txtHeaderCenter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtHeaderCenter.HideSelection = false;
        this.txtHeaderCenter.Location = new System.Drawing.Point(200, 48);
        this.txtHeaderCenter.Name = "txtHeaderCenter";
        this.txtHeaderCenter.Size = new System.Drawing.Size(190, 71);
        this.txtHeaderCenter.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtHeaderCenter.SubEditor = null;
        this.txtHeaderCenter.TabIndex = 45;
        this.txtHeaderCenter.Text = "";
        this.txtHeaderCenter.Value = null;
        this.txtHeaderCenter.GotFocus += new System.EventHandler(this.Text_GotFocus);
        // 
        // txtHeaderLeft
        // 
        this.txtHeaderLeft.AllowClipboard = true;
        this.txtHeaderLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtHeaderLeft.HideSelection = false;
        this.txtHeaderLeft.Location = new System.Drawing.Point(3, 48);
        this.txtHeaderLeft.Name = "txtHeaderLeft";
        this.txtHeaderLeft.Size = new System.Drawing.Size(190, 71);
        this.txtHeaderLeft.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtHeaderLeft.SubEditor = null;
        this.txtHeaderLeft.TabIndex = 42;
        this.txtHeaderLeft.Text = "";
        this.txtHeaderLeft.Value = null;
        this.txtHeaderLeft.GotFocus += new System.EventHandler(this.Text_GotFocus);
        // 
        // lblPreview
        // 
        this.m_labelPreview.AutoSize = true;
        this.m_labelPreview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.m_labelPreview.Location = new System.Drawing.Point(12, 230);
        this.m_labelPreview.Name = "lblPreview";
        this.m_labelPreview.Size = new System.Drawing.Size(51, 13);
        this.m_labelPreview.TabIndex = 29;
        this.m_labelPreview.Text = SpreadResources.ResourceStrings2.GetString("PageSetup.PreviewArea");
        // 
        // pnPreview
        // 
        this.pnPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pnPreview.Name = "pnPreview";
        this.pnPreview.Size = new System.Drawing.Size(590, 100);
        this.pnPreview.TabIndex = 28;
        this.pnPreview.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pnPreview_Paint);
        // 
        // longDateBtn
        // 
        this.longDateBtn.Location = new System.Drawing.Point(178, 55);
        this.longDateBtn.Name = "longDateBtn";
        this.longDateBtn.Size = new System.Drawing.Size(33, 31);
        this.longDateBtn.TabIndex = 7;
        this.tttPrintInfo.SetToolTip(this.longDateBtn, SpreadResources.ResourceStrings2.GetString("PageSetup.LongDate"));
        this.longDateBtn.Click += new System.EventHandler(this.LongDateBtn_Click);
        // 
        // longTimeBtn
        // 
        this.longTimeBtn.Location = new System.Drawing.Point(246, 55);
        this.longTimeBtn.Name = "longTimeBtn";
        this.longTimeBtn.Size = new System.Drawing.Size(33, 31);
        this.longTimeBtn.TabIndex = 9;
        this.tttPrintInfo.SetToolTip(this.longTimeBtn, SpreadResources.ResourceStrings2.GetString("PageSetup.LongTime"));
        this.longTimeBtn.Click += new System.EventHandler(this.LongTimeBtn_Click);
        // 
        // imageBtn
        // 
        this.imageBtn.Location = new System.Drawing.Point(280, 55);
        this.imageBtn.Name = "imageBtn";
        this.imageBtn.Size = new System.Drawing.Size(33, 31);
        this.imageBtn.TabIndex = 10;
        this.tttPrintInfo.SetToolTip(this.imageBtn, SpreadResources.ResourceStrings2.GetString("PageSetup.Image"));
        this.imageBtn.Click += new System.EventHandler(this.ImageBtn_Click);
        // 
        // btnTime
        // 
        this.btnTime.Location = new System.Drawing.Point(212, 55);
        this.btnTime.Name = "btnTime";
        this.btnTime.Size = new System.Drawing.Size(33, 31);
        this.btnTime.TabIndex = 8;
        this.tttPrintInfo.SetToolTip(this.btnTime, SpreadResources.ResourceStrings2.GetString("PageSetup.ShortTime"));
        this.btnTime.Click += new System.EventHandler(this.TimeBtn_Click);
        // 
        // btnDate
        // 
        this.btnDate.Location = new System.Drawing.Point(144, 55);
        this.btnDate.Name = "btnDate";
        this.btnDate.Size = new System.Drawing.Size(33, 31);
        this.btnDate.TabIndex = 6;
        this.tttPrintInfo.SetToolTip(this.btnDate, SpreadResources.ResourceStrings2.GetString("PageSetup.ShortDate"));
        this.btnDate.Click += new System.EventHandler(this.DateBtn_Click);
        // 
        // btnPages
        // 
        this.btnPages.Location = new System.Drawing.Point(110, 55);
        this.btnPages.Name = "btnPages";
        this.btnPages.Size = new System.Drawing.Size(33, 31);
        this.btnPages.TabIndex = 5;
        this.tttPrintInfo.SetToolTip(this.btnPages, SpreadResources.ResourceStrings2.GetString("PageSetup.PagesTT"));
        this.btnPages.Click += new System.EventHandler(this.PageCountBtn_Click);
        // 
        // btnPage
        // 
        this.btnPage.Location = new System.Drawing.Point(76, 55);
        this.btnPage.Name = "btnPage";
        this.btnPage.Size = new System.Drawing.Size(33, 31);
        this.btnPage.TabIndex = 4;
        this.tttPrintInfo.SetToolTip(this.btnPage, SpreadResources.ResourceStrings2.GetString("PageSetup.PageNum"));
        this.btnPage.Click += new System.EventHandler(this.PageNumBtn_Click);
        // 
        // btnColor
        // 
        this.btnColor.Location = new System.Drawing.Point(42, 55);
        this.btnColor.Name = "btnColor";
        this.btnColor.Size = new System.Drawing.Size(33, 31);
        this.btnColor.TabIndex = 3;
        this.tttPrintInfo.SetToolTip(this.btnColor, SpreadResources.ResourceStrings2.GetString("PageSetup.Color"));
        this.btnColor.Click += new System.EventHandler(this.ColorBtn_Click);
        // 
        // btnFont
        // 
        this.btnFont.Location = new System.Drawing.Point(8, 55);
        this.btnFont.Name = "btnFont";
        this.btnFont.Size = new System.Drawing.Size(33, 31);
        this.btnFont.TabIndex = 2;
        this.tttPrintInfo.SetToolTip(this.btnFont, SpreadResources.ResourceStrings2.GetString("PageSetup.Font"));
        this.btnFont.Click += new System.EventHandler(this.FontBtn_Click);
        // 
        // HeaderFooterEditor
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.tblHeaderFooterMainlayout);
        this.tblHeaderFooterMainlayout.ResumeLayout(false);
        this.tblHeaderFooterMainlayout.PerformLayout();
        this.tblHeaderFooterFunctionButtons.ResumeLayout(false);
        this.tblHeaderFooterFunctionButtons.PerformLayout();
        this.tblHeaderFooterSections.ResumeLayout(false);
        this.tblHeaderFooterSections.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion

    private System.ComponentModel.IContainer components;
    private System.Resources.ResourceManager m_manager;
    private IWorksheet m_sheet;
    /// <summary>
    /// Editor that receives inserted codes; it starts as the left editor and is changed by focus or
    /// by a combo choice.
    /// </summary>
    internal RichTextEditor activeEditor;
    /// <summary>
    /// Set by any edit or insert after Load; ApplyToPrintInfo writes nothing while it is false.
    /// </summary>
    private bool m_textChanged = false;
    /// <summary>
    /// Colors referred to by /cl"n" codes, where n is the list index; it only grows while the
    /// editor is open.
    /// </summary>
    private ArrayList m_colors = new ArrayList();
    /// <summary>
    /// Images referred to by /g"n" codes, where n is the list index.
    /// </summary>
    private ArrayList m_images = new ArrayList();
    /// <summary>
    /// Source of the text loaded by SetText; ApplyToPrintInfo writes to the PrintInfo passed to it
    /// instead.
    /// </summary>
    private PrintInfo m_printInfo;
    private TableLayoutPanel tblHeaderFooterMainlayout;
    private TableLayoutPanel tblHeaderFooterFunctionButtons;
    private TableLayoutPanel tblHeaderFooterSections;
    private Button btnFont;
    private Button btnPage;
    private Button btnPages;
    private Button btnDate;
    private Button btnTime;
    private Button imageBtn;
    private Button longDateBtn;
    private Button longTimeBtn;
    private Button btnColor;
    private Panel pnPreview;
    private ToolTip tttPrintInfo;
    private Label m_labelPreview;
    private GroupBox grbSections;
    private ComboBox cmbLeft;
    private ComboBox cmbCenter;
    private ComboBox cmbRight;
    private RichTextEditor txtHeaderLeft;
    private RichTextEditor txtHeaderCenter;
    private RichTextEditor txtHeaderRight;
    private Label m_labelLeft;
    private Label lblSectionsRight;
    private Label labelCenter;
}
