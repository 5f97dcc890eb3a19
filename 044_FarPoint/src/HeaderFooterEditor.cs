/*
 * Lets the user edit one header or footer of a print setup as three rich text sections (left,
 * center, right) that hold slash codes such as /p, /pc, /ds, /tl, /cl and /g. LoadSheet fills the
 * combos, reads the chosen header or footer text from a PrintInfo, and splits it into the three
 * editors with SplitSections. It attaches the change handlers only after that, so loading does not
 * count as an edit. Buttons and combos insert codes into ActiveEditor and set modified; picked
 * colors and images go into lists that the codes index by position. The preview and SavePrintInfo
 * both rebuild one string from the editors with BuildHeaderFooterText, and ConvertFontSizes keeps
 * /fz sizes in invariant culture when stored and in the current culture while edited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Printing;

using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;


internal partial class HeaderFooterEditor : UserControl
{
	/// <summary>
	/// Filled by LoadResources and read again in LoadSheet for the combo texts, so LoadResources
	/// has to run first.
	/// </summary>
	private System.Resources.ResourceManager resources;
	private GrapeCity.Spreadsheet.IWorksheet worksheet;
    /// <summary>
    /// Target of every button and combo insertion. LoadSheet sets it to the left editor, then focus
    /// changes and combo selections move it.
    /// </summary>
    internal FarPoint.Win.Spread.CellType.RichTextEditor ActiveEditor;
	/// <summary>
	/// Set by every edit path once the handlers are attached. SavePrintInfo writes nothing while it
	/// is still false.
	/// </summary>
	private bool modified;
    private PrintInfo printInfo;

    /// <summary>
    /// Returns a new array snapshot of the picked colors, so callers cannot change the list through
    /// it.
    /// </summary>
    public Color[] PageColors
    {
        get
        {
            Color[] items = new Color[colors.Count];
            colors.CopyTo(items);
            return items;
        }
    }

    /// <summary>
    /// Returns a new array snapshot of the loaded images in list order, the same order the /g codes
    /// index.
    /// </summary>
    public System.Drawing.Image[] PageImages
    {
        get
        {
            System.Drawing.Image[] items = new System.Drawing.Image[images.Count];
            images.CopyTo(items);
            return items;
        }
    }

    /// <summary>
    /// Colors picked in this editor. A /cl code holds a zero-based position in this list, so
    /// entries must keep their order while text refers to them.
    /// </summary>
    private ArrayList colors = new ArrayList();

	/// <summary>
	/// Images for /g codes, indexed by position. LoadHeaderFooterText replaces this list with the
	/// PrintInfo array that matches the section being edited.
	/// </summary>
	private ArrayList images = new ArrayList();

    public HeaderFooterEditor()
        : base()
    {
        InitializeComponent();
    }

	/// <summary>
	/// Sets the button images and section label texts. It runs from LoadSheet rather than the
	/// constructor because it calls FindForm, which needs the control to be placed on a form.
	/// </summary>
	private void LoadResources()
	{
        // Every button image is loaded at this scale, so the icons match the display DPI.
        float scale = DPIUtils.ScaleFactor;

        //Read the localized strings
        this.resources = SpreadResources.p_ae;

		// Each icon is read by manifest resource name from the assembly that holds the PageSetup
		// type.
		this.fontButton.Image = DPIUtils.GetImage(typeof(FarPoint.Win.Spread.PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.font.gif", scale);
		this.pageButton.Image = DPIUtils.GetImage(typeof(FarPoint.Win.Spread.PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.page.gif", scale);
		this.pagesButton.Image = DPIUtils.GetImage(typeof(FarPoint.Win.Spread.PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.page2.gif", scale);

		this.imageButton.Image = DPIUtils.GetImage(typeof(FarPoint.Win.Spread.PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.picture.gif", scale);
		this.dateButton.Image = DPIUtils.GetImage(typeof(FarPoint.Win.Spread.PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.date.gif", scale);
		this.timeButton.Image = DPIUtils.GetImage(typeof(FarPoint.Win.Spread.PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.time.gif", scale);
		this.longTimeButton.Image = DPIUtils.GetImage(typeof(FarPoint.Win.Spread.PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.timelong.gif", scale);
		this.longDateButton.Image = DPIUtils.GetImage(typeof(FarPoint.Win.Spread.PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.datelong.gif", scale);

		this.colorButton.Image = DPIUtils.GetImage(typeof(FarPoint.Win.Spread.PageSetup).Assembly, "FarPoint.Win.Spread.SpreadResources.colorBtn.gif", scale);

        // These label texts replace the ones set in InitializeComponent. Each is looked up by key
        // for the containing form, and the resource string is passed as the last argument.
        Control findForm = this.FindForm();
		this.leftLabel.Text = Localizer.Instance.GetLocalizedText(findForm, "Left", resources.GetString("Label.Left"));
		this.centerLabel.Text = Localizer.Instance.GetLocalizedText(findForm, "Center", resources.GetString("Label.Center"));

		this.rightLabel.Text = Localizer.Instance.GetLocalizedText(findForm, "Right", resources.GetString("Label.Right"));
		this.previewLabel.Text = Localizer.Instance.GetLocalizedText(findForm, "Preview", resources.GetString("Label.Preview"));
	}

	/// <summary>
	/// Entry point: binds the editor to a sheet and print settings. isFirstPage takes precedence
	/// over isEvenPage, and with neither set the default header or footer is used. The combo item
	/// order below must match the case numbers in the three combo handlers.
	/// </summary>
	internal void LoadSheet(GrapeCity.Spreadsheet.IWorksheet sheet, PrintInfo info, bool isHeader = true, bool isFirstPage = false, bool isEvenPage = false)
	{
		this.worksheet = sheet;
		this.printInfo = info;

		this.LoadResources();

		// Clearing the selection before the handlers are attached means no combo insertion fires
		// here.
		leftComboBox.SelectedIndex = -1;
		centerComboBox.SelectedIndex = -1;
		rightComboBox.SelectedIndex = -1;

		ActiveEditor = leftEditor;

        // Turns off the editors' own context menus, so editing goes through the buttons, the
        // combos and the keyboard.
        leftEditor.DisableContextMenu(true);
        centerEditor.DisableContextMenu(true);
        rightEditor.DisableContextMenu(true);

        ActiveEditor = leftEditor;

        Control fm = FindForm();

        // Both option texts are looked up with the same resource string and differ only in key.
        // Their "1" and "?" characters are later turned into page codes by the combo handlers.
        string pgvalTxt = Localizer.Instance.GetLocalizedText(fm, "Page1", resources.GetString("HeaderFooter.Option"));
        string ofvalTxt = Localizer.Instance.GetLocalizedText(fm, "Page1Of", resources.GetString("HeaderFooter.Option"));

		// Items 0 to 7 are page, page-of, sheet name, short date, long date, short time, long time
		// and workbook name. Each combo handler maps these positions to codes or literal text.
		this.leftComboBox.Items.Add(pgvalTxt);
		this.leftComboBox.Items.Add(ofvalTxt);
		this.leftComboBox.Items.Add(worksheet.Name);
		this.leftComboBox.Items.Add(DateTime.Now.Date.ToShortDateString());
		this.leftComboBox.Items.Add(DateTime.Now.Date.ToLongDateString());
		this.leftComboBox.Items.Add(DateTime.Now.Date.ToShortTimeString());
		this.leftComboBox.Items.Add(DateTime.Now.Date.ToLongTimeString());
		this.leftComboBox.Items.Add(worksheet.Workbook.Name);

		centerComboBox.Items.Add(pgvalTxt);
		centerComboBox.Items.Add(ofvalTxt);
		centerComboBox.Items.Add(worksheet.Name);
		centerComboBox.Items.Add(DateTime.Now.Date.ToShortDateString());
		centerComboBox.Items.Add(DateTime.Now.Date.ToLongDateString());
		centerComboBox.Items.Add(DateTime.Now.Date.ToShortTimeString());
		centerComboBox.Items.Add(DateTime.Now.Date.ToLongTimeString());
		centerComboBox.Items.Add(worksheet.Workbook.Name);

		rightComboBox.Items.Add(pgvalTxt);
		rightComboBox.Items.Add(ofvalTxt);
		rightComboBox.Items.Add(worksheet.Name);
		rightComboBox.Items.Add(DateTime.Now.Date.ToShortDateString());
		rightComboBox.Items.Add(DateTime.Now.Date.ToLongDateString());
		rightComboBox.Items.Add(DateTime.Now.Date.ToShortTimeString());
		rightComboBox.Items.Add(DateTime.Now.Date.ToLongTimeString());
		rightComboBox.Items.Add(worksheet.Workbook.Name);

		// Text has to be loaded before AttachEventHandlers. Otherwise setting the editor texts
		// would raise TextChanged and mark the content as modified.
		LoadHeaderFooterText(isHeader, isFirstPage, isEvenPage);
		// Calling LoadSheet again would attach these handlers a second time.
		AttachEventHandlers();
	}

	/// <summary>
	/// From here on any typing or combo choice invalidates the preview and sets modified.
	/// </summary>
	private void AttachEventHandlers()
	{
		this.leftEditor.TextChanged += new EventHandler(OnEditorTextChanged);
		this.centerEditor.TextChanged += new EventHandler(OnEditorTextChanged);
		this.rightEditor.TextChanged += new EventHandler(OnEditorTextChanged);
		this.leftComboBox.SelectedIndexChanged += new EventHandler(OnLeftComboChanged);
		centerComboBox.SelectedIndexChanged += new EventHandler(OnCenterComboChanged);
		rightComboBox.SelectedIndexChanged += new EventHandler(OnRightComboChanged);
	}

    /// <summary>
    /// Copies the edited text, images and colors into the PrintInfo slot picked by the same flag
    /// precedence as LoadSheet. Images and colors are written only when their lists are non-empty,
    /// so an empty list leaves the existing arrays in info untouched.
    /// </summary>
    internal void SavePrintInfo(PrintInfo info, bool isHeader = true, bool isFirstPage = false, bool isEvenPage = false)
    {
	    // Unmodified content is not rebuilt, so the stored text keeps its exact original form.
	    if (this.modified)
	    {
	        string text = BuildHeaderFooterText();
	        // First-page slots win over even-page slots when both flags are set.
	        if (isFirstPage)
	        {
	            if (isHeader)
	                info.FirstHeader = text;
	            else
	                info.FirstFooter = text;

	            // The list is copied into a freshly allocated array, so later edits here do not
	            // reach info.
	            if (this.images.Count > 0)
	            {
	                info.FirstImages = new System.Drawing.Image[this.images.Count];
	                this.images.CopyTo(info.FirstImages);
	            }

	            if (this.colors.Count > 0)
	            {
	                info.FirstColors = new System.Drawing.Color[this.colors.Count];
	                this.colors.CopyTo(info.FirstColors);
	            }
	        }
	        else if (isEvenPage)
	        {
	            if (isHeader)
	                info.EvenHeader = text;
	            else
	                info.EvenFooter = text;

	            if (this.images.Count > 0)
	            {
	                info.EvenImages = new System.Drawing.Image[this.images.Count];
	                this.images.CopyTo(info.EvenImages);
	            }

	            if (this.colors.Count > 0)
	            {
	                info.EvenColors = new System.Drawing.Color[this.colors.Count];
	                this.colors.CopyTo(info.EvenColors);
	            }
	        }
	        else
	        {
	            if (isHeader)
	                info.Header = text;
	            else
	                info.Footer = text;

	            if (this.images.Count > 0)
	            {
	                info.Images = new System.Drawing.Image[this.images.Count];
	                this.images.CopyTo(info.Images);
	            }

	            if (this.colors.Count > 0)
	            {
	                info.Colors = new System.Drawing.Color[this.colors.Count];
	                this.colors.CopyTo(info.Colors);
	            }
	        }
	    }
	}

	/// <summary>
	/// Casts the worksheet through object to SpreadWorksheetAdapter and returns its active view's
	/// RalraNo. A worksheet of another type makes this cast throw; OnPreviewPaint catches that.
	/// </summary>
	private RalraNo Spread
	{
		get
		{
			return ((SpreadWorksheetAdapter)(object)worksheet).ActiveView.RalraNo;
		}
	}

	/// <summary>
	/// Active view of the adapted worksheet. The combo handlers take the sheet name from it.
	/// </summary>
	private SheetView Sheet
	{
		get
		{
			return ((SpreadWorksheetAdapter)(object)worksheet).ActiveView;
		}
	}

    /// <summary>
    /// Picks the stored text and images using the same flag precedence as SavePrintInfo, then
    /// splits the text into the three editors. Only images are loaded here; the colors list is left
    /// as it is.
    /// </summary>
    private void LoadHeaderFooterText(bool isHeader, bool isFirstPage, bool isEvenPage)
    {
        string text;
        // Headers and footers share the same image arrays for each page kind, so only the text
        // field differs between the two branches.
        if (isHeader)
	    {
	        if (isFirstPage)
	        {
	            text = this.printInfo.FirstHeader;
	            // A null image array keeps the current list rather than clearing it.
	            if (this.printInfo.FirstImages != null)
	            {
	                this.images = new System.Collections.ArrayList();
	                this.images.AddRange(this.printInfo.FirstImages);
	            }
	        }
	        else if (isEvenPage)
	        {
	            text = this.printInfo.EvenHeader;
	            if (this.printInfo.EvenImages != null)
	            {
	                this.images = new System.Collections.ArrayList();
	                this.images.AddRange(this.printInfo.EvenImages);
	            }
	        }
	        else
	        {
	            text = this.printInfo.Header;
	            if (this.printInfo.Images != null)
	            {
	                this.images = new System.Collections.ArrayList();
	                this.images.AddRange(this.printInfo.Images);
	            }
	        }
	    }
	    else if (isFirstPage)
	    {
	        text = this.printInfo.FirstFooter;
	        if (this.printInfo.FirstImages != null)
	        {
	            this.images = new System.Collections.ArrayList();
	            this.images.AddRange(this.printInfo.FirstImages);
	        }
	    }
	    else if (isEvenPage)
	    {
	        text = this.printInfo.EvenFooter;
	        if (this.printInfo.EvenImages != null)
	        {
	            this.images = new System.Collections.ArrayList();
	            this.images.AddRange(this.printInfo.EvenImages);
	        }
	    }
	    else
	    {
	        text = this.printInfo.Footer;
	        if (this.printInfo.Images != null)
	        {
	            this.images = new System.Collections.ArrayList();
	            this.images.AddRange(this.printInfo.Images);
	        }
	    }

		// Null or empty text leaves all three editors at their designer value of an empty string.
		if (!String.IsNullOrEmpty(text))
		{
			StringBuilder str = new StringBuilder();
			StringBuilder str2 = new StringBuilder();
			StringBuilder str3 = new StringBuilder();

			// The argument order is left, center, right, so str3 holds the center section and str2
			// the right.
			SplitSections(text, str, str3, str2);
			this.leftEditor.Text = str.ToString();
			this.rightEditor.Text = str2.ToString();
			this.centerEditor.Text = str3.ToString();
		}
	}

	/// <summary>
	/// Splits a stored string into its left, center and right parts, one "/n" line at a time. Each
	/// line after the first starts its part with "/n" plus that section's code, so
	/// BuildHeaderFooterText can rebuild the same lines.
	/// </summary>
	private void SplitSections(string text, StringBuilder left, StringBuilder center, StringBuilder right)
	{
		bool isFirstLine = true;

        // Sizes are shown in the current culture while editing, e.g. /fz"10.5" becomes /fz"10,5"
        // in a culture whose decimal separator is a comma.
        text = ConvertFontSizes(text, false);

        // "/n" is the line break code, not a newline character. Splitting keeps empty lines so
        // every section gets the same line count.
        string[] lines = text.Split(new string[]
		{
			"/n"
		}, StringSplitOptions.None);

		foreach (string line in lines)
		{
			// Parts are cut from the end: right first, then center, and whatever is left is the
			// left section.
			string rest = line;
			// Everything after the first "/r" goes to the right section, including any later "/c".
			int rightIndex = rest.IndexOf("/r");
			if (!isFirstLine)
			{
				right.Append("/n/r");
			}
			// The 2 skips the "/r" code itself, so only the content after it is appended.
			if (rightIndex != -1)
			{
				int length = rest.Length - rightIndex - 2;
				string part = rest.Substring(rightIndex + 2, length);
				right.Append(part);
				rest = rest.Substring(0, rightIndex);
			}
			// A "/cl" color code also matches "/c", so the two positions are compared to find a
			// real center code.
			int centerIndex = rest.IndexOf("/c");
			int colorIndex = rest.IndexOf("/cl");

			// While the found "/c" is the start of "/cl", search further. For /lA/cl"0"B/cC both
			// start at 3; the next "/c" is at 10 and there is no further "/cl", so the loop stops
			// and the center part is C.
			while (colorIndex == centerIndex && centerIndex != -1)
			{
				centerIndex = rest.IndexOf("/c", centerIndex + 1);
				colorIndex = rest.IndexOf("/cl", colorIndex + 1);
			}

			// The separator is added even if this line has no center text, so the center lines
			// stay aligned with the other sections.
			if (!isFirstLine)
			{
				center.Append("/n/c");
			}
			if (centerIndex != -1)
			{
				int length = rest.Length - centerIndex - 2;
				string part = rest.Substring(centerIndex + 2, length);
				center.Append(part);
				rest = rest.Substring(0, centerIndex);
			}
			if (!isFirstLine)
			{
				left.Append("/n/l");
			}
			// A leading "/l" is dropped because BuildHeaderFooterText adds it back. Left text with
			// no code is kept as is.
			int start =  (rest.StartsWith("/l"))?2:0;
			int leftLength = rest.Length - start;
			if (leftLength > 0)
			{
				string part = rest.Substring(start, leftLength);
				left.Append(part);
			}
			if (isFirstLine)
			{
                isFirstLine = false;
			}
		}
	}

	/// <summary>
	/// Joins the three editors into one stored string, line by line. Each editor is split on "/n"
	/// into at most 32 lines, and line i of each section is emitted as /l, /c, /r parts followed by
	/// "/n". For example, left "A/nB" and center "C" give "/lA/cC/n/lB".
	/// </summary>
	private string BuildHeaderFooterText()
	{
		StringBuilder result = new StringBuilder();

		// Fixed at 32 lines per section; the loops below stop filling at that count and drop any
		// further lines.
		string[] leftLines = new string[32];
		string[] centerLines = new string[32];
		string[] rightLines = new string[32];
		int index = 0;
		// Starts at 1, so three empty editors still produce one pass of the loop and an empty
		// result.
		int lineCount = 1;
		int count = 0;

		string remaining = leftEditor.Text;
		while (remaining != null && remaining.Length > 0 && index < 32)
		{
			int pos = remaining.IndexOf("/n");
			if (pos != -1)
			{
				leftLines[index++] = remaining.Substring(0, pos);
				// The 2 removes the "/n" code itself along with the text before it.
				remaining = remaining.Remove(0, pos + 2);
			}
			else
			{
				leftLines[index++] = remaining;
				remaining = null;
			}
			count++;
		}
		// The longest section decides how many lines are emitted; shorter sections just have null
		// entries there.
		lineCount = Math.Max(count, lineCount);
		count = 0;

		remaining = centerEditor.Text;
		index = 0;
		while (remaining != null && remaining.Length > 0 && index < 32)
		{
			int pos = remaining.IndexOf("/n");
			if (pos != -1)
			{
				centerLines[index++] = remaining.Substring(0, pos);
				remaining = remaining.Remove(0, pos + 2);
			}
			else
			{
				centerLines[index++] = remaining;
				remaining = null;
			}
			count++;
		}
		lineCount = Math.Max(count, lineCount);
		count = 0;

		remaining = rightEditor.Text;
		index = 0;
		while (remaining != null && remaining.Length > 0 && index < 32)
		{
			int pos = remaining.IndexOf("/n");
			if (pos != -1)
			{
				rightLines[index++] = remaining.Substring(0, pos);
				remaining = remaining.Remove(0, pos + 2);
			}
			else
			{
				rightLines[index++] = remaining;
				remaining = null;
			}
			count++;
		}
		lineCount = Math.Max(count, lineCount);

		// Empty or missing parts emit nothing, not even their section code.
		for (int i = 0; i < lineCount; i++)
		{
			if (leftLines[i] != null && leftLines[i].Length > 0)
			{
				// Lines split from loaded text already start with "/l" (see SplitSections), so the
				// code is added only when it is missing.
				if (leftLines[i].IndexOf("/l") != 0)
				{
					result.Append("/l");
				}
				result.Append(leftLines[i]);
			}
			if (centerLines[i] != null && centerLines[i].Length > 0)
			{
				// A line starting with "/cl" begins with a color code, not a center code, so "/c"
				// is still added in front of it.
				if (centerLines[i].StartsWith("/cl") || centerLines[i].IndexOf("/c") != 0)
				{
					result.Append("/c");
				}
				result.Append(centerLines[i]);
			}
			if (rightLines[i] != null && rightLines[i].Length > 0)
			{
				if (rightLines[i].IndexOf("/r") != 0)
				{
					result.Append("/r");
				}
				result.Append(rightLines[i]);
			}
			// No "/n" after the last line, so the line count survives a round trip through
			// SplitSections.
			if (i + 1 < lineCount)
			{
				result.Append("/n");
			}
		}
		// Turns /fz sizes typed in the current culture into invariant form before the string is
		// stored or laid out.
		return ConvertFontSizes(result.ToString(), true);
	}

	/// <summary>
	/// Rewrites the number inside each unescaped /fz"…" code between the current culture and
	/// invariant culture, in the direction given by toInvariant. It scans a working copy,
	/// remaining, for slash codes and edits result in place. If no size changes, the original
	/// string is returned unchanged.
	/// </summary>
	private string ConvertFontSizes(string text, bool toInvariant)
	{
		StringBuilder remaining = null;
		StringBuilder result = new StringBuilder(text);
		int searchStart = 0;
		bool changed = false;
		int slashIndex = -1;
        // Empty text, or text starting with a null character, skips the scan and is returned
        // unchanged.
        if (text.Length > 0 && text[0] != '\0')
        {
            remaining = new StringBuilder(text);
            do
            {
                // Each pass drops everything before the next "/" in remaining; the loop ends when
                // no slash is left.
                slashIndex = remaining.ToString().IndexOf("/");
                if (slashIndex != -1)
                {
                    remaining.Remove(0, slashIndex);
                }
                if (remaining.Length != 0 && slashIndex != -1)
                {
                    // The slash is consumed, so a "//" pair is read as a slash followed by another
                    // code start.
                    remaining.Remove(0, 1);
                    if (remaining.Length == 0)
                    {
                        break;
                    }
                    char c = remaining[0];
                    // Both cases of F and Z are accepted, and the value must follow in double
                    // quotes.
                    if (c == 'F' || c == 'f')
                    {
                        remaining.Remove(0, 1);
                        if (remaining.Length != 0)
                        {
                            char c2 = remaining[0];
                            if (c2 == 'Z' || c2 == 'z')
                            {
                                remaining.Remove(0, 1);
                                // A /fz without an opening quote is passed over.
                                if (remaining.Length != 0 && remaining[0] == '"')
                                {
                                    remaining.Remove(0, 1);
                                    // Without a closing quote the code is left as is and the scan
                                    // goes on.
                                    int quoteIndex = remaining.ToString().IndexOf("\"");
                                    if (quoteIndex != -1)
                                    {
                                        string converted = "";
                                        string original = remaining.ToString().Substring(0, quoteIndex);
                                        float size = 0;
                                        // Only sizes that parse and are above zero get a converted
                                        // text; otherwise converted stays empty and this code is
                                        // not replaced.
                                        if (toInvariant)
                                        {
                                            if (float.TryParse(original, NumberStyles.Any, CultureInfo.CurrentCulture, out size) && size > 0)
                                            {
                                                converted = size.ToString(CultureInfo.InvariantCulture);
                                            }
                                        }
                                        else if (float.TryParse(original, NumberStyles.Any, CultureInfo.InvariantCulture, out size) && size > 0)
                                        {
                                            converted = size.ToString(CultureInfo.CurrentCulture);
                                        }

                                        // Consumes the value and its closing quote, so the next
                                        // pass starts after this code.
                                        remaining.Remove(0, quoteIndex + 1);
                                        // The lowercase "/fz" form is searched for in result, so a
                                        // code written with F or Z in upper case is matched only
                                        // as lowercase text.
                                        original = "/fz\"" + original + "\"";
                                        // searchStart moves forward after each match, so an
                                        // identical earlier code is not found again.
                                        int foundIndex = result.ToString().IndexOf(original, searchStart);
                                        if (foundIndex > -1 && !string.IsNullOrEmpty(converted))
                                        {
                                            converted = "/fz\"" + converted + "\"";
                                            string prefix = result.ToString(searchStart, foundIndex - searchStart);
                                            // Counts the run of slashes directly before the match;
                                            // a non-slash resets it.
                                            int slashCount = 0;
                                            for (int i = 0; i < prefix.Length; i++)
                                            {
                                                if (prefix[i] == '/')
                                                {
                                                    slashCount++;
                                                }
                                                else
                                                {
                                                    slashCount = 0;
                                                }
                                            }
                                            // Adds the slash of "/fz" itself.
                                            slashCount++;
                                            // An odd total means the code is not escaped: in
                                            // a//fz"12" the count is 1+1=2, so that one is left
                                            // alone.
                                            if (slashCount % 2 == 1)
                                            {
                                                searchStart = foundIndex + converted.Length;
                                                changed = true;
                                                result = result.Replace(original, converted, foundIndex, original.Length);
                                            }
                                            else
                                            {
                                                // An escaped match is skipped by moving searchStart
                                                // past it.
                                                searchStart = foundIndex + original.Length;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            while (slashIndex != -1);
        }
		// Returning the original string keeps the exact input when nothing changed.
		if (!changed)
		{
			return text;
		}
		return result.ToString();
	}

	/// <summary>
	/// Inserts a full font code run: name, size, and bold, italic, underline and strikeout each as
	/// 1 or 0. Cancel inserts nothing.
	/// </summary>
	private void OnFontClick(object sender, EventArgs e)
	{
        FontDialog fontDialog = new FontDialog();
        if (fontDialog.ShowDialog() == DialogResult.Cancel)
        {
            return;
        }
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("/fn\"" + fontDialog.Font.Name + "\"");
		// The size is written in the current culture here; BuildHeaderFooterText later makes it
		// invariant.
		stringBuilder.Append("/fz\"" + fontDialog.Font.Size.ToString() + "\"");
		if (fontDialog.Font.Bold)
		{
			stringBuilder.Append("/fb1");
		}
		else
		{
			stringBuilder.Append("/fb0");
		}
		if (fontDialog.Font.Italic)
		{
			stringBuilder.Append("/fi1");
		}
		else
		{
			stringBuilder.Append("/fi0");
		}
		if (fontDialog.Font.Underline)
		{
			stringBuilder.Append("/fu1");
		}
		else
		{
			stringBuilder.Append("/fu0");
		}
		if (fontDialog.Font.Strikeout)
		{
			stringBuilder.Append("/fk1");
		}
		else
		{
			stringBuilder.Append("/fk0");
		}

		// A zero selection length makes SelectedText insert at the caret instead of replacing
		// selected text.
		ActiveEditor.SelectionLength = 0;
		ActiveEditor.SelectedText = stringBuilder.ToString();

		previewPanel.Invalidate();
		this.modified = true;
	}

	/// <summary>
	/// Appends the picked color, then inserts a /cl code with its zero-based position; the first
	/// color gives /cl"0". Cancel changes nothing.
	/// </summary>
	private void OnColorClick(object sender, EventArgs e)
	{
		ColorDialog colorDialog = new ColorDialog();
		if (colorDialog.ShowDialog() == DialogResult.OK)
		{
			this.colors.Add(colorDialog.Color);

			ActiveEditor.SelectionLength = 0;
			// The index is taken after the Add, so Count - 1 points at the new color.
			ActiveEditor.SelectedText = "/cl\"" + (this.colors.Count - 1).ToString() + "\"";

			previewPanel.Invalidate();
			this.modified = true;
		}
	}

	/// <summary>
	/// Wired to all three editors, so whichever editor last got focus receives the button
	/// insertions.
	/// </summary>
	private void OnEditorGotFocus(object sender, EventArgs e)
	{
	    ActiveEditor = (FarPoint.Win.Spread.CellType.RichTextEditor)sender;
	}

	/// <summary>
	/// All the single-code buttons below insert their code at the caret of ActiveEditor, repaint
	/// the preview and mark the content modified.
	/// </summary>
	private void OnPageClick(object sender, EventArgs e)
	{
		ActiveEditor.SelectionLength = 0;
		ActiveEditor.SelectedText = "/p";

		this.previewPanel.Invalidate();
		this.modified = true;
	}

	private void OnPagesClick(object sender, EventArgs e)
	{
		ActiveEditor.SelectionLength = 0;
		ActiveEditor.SelectedText = "/pc";

		this.previewPanel.Invalidate();
		this.modified = true;
	}

	private void OnDateClick(object sender, EventArgs e)
	{
		ActiveEditor.SelectionLength = 0;
		ActiveEditor.SelectedText = "/ds";

		this.previewPanel.Invalidate();
		this.modified = true;
	}

	private void OnLongDateClick(object sender, EventArgs e)
	{
		ActiveEditor.SelectionLength = 0;
		ActiveEditor.SelectedText = "/dl";

		this.previewPanel.Invalidate();
		this.modified = true;
	}

	private void OnTimeClick(object sender, EventArgs e)
	{
		ActiveEditor.SelectionLength = 0;
		ActiveEditor.SelectedText = "/ts";

		this.previewPanel.Invalidate();
		this.modified = true;
	}

	private void OnLongTimeClick(object sender, EventArgs e)
	{
		ActiveEditor.SelectionLength = 0;
		ActiveEditor.SelectedText = "/tl";

		this.previewPanel.Invalidate();
		this.modified = true;
	}

	/// <summary>
	/// Loads a picked picture into images and inserts a /g code with its zero-based position.
	/// Cancel changes nothing.
	/// </summary>
	private void OnImageClick(object sender, EventArgs e)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Filter = "All Pictures(*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;"
								+ "*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;*.wmz;*.tif;*.tiff)"
								+ "|*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;"
								+ "*.wmz;*.tif;*.tiff";
		if (openFileDialog.ShowDialog() == DialogResult.OK)
		{
			// Image.FromFile throws on a file that is not a readable image; nothing here catches
			// it.
			this.images.Add(System.Drawing.Image.FromFile(openFileDialog.FileName));

			ActiveEditor.SelectionLength = 0;
			// The index is taken after the Add, so the first image gives /g"0".
			ActiveEditor.SelectedText = "/g\"" + (this.images.Count - 1).ToString() + "\"";

			previewPanel.Invalidate();
			this.modified = true;
		}
	}

	/// <summary>
	/// Draws the preview from the current editor text and lists on every repaint.
	/// </summary>
	private void OnPreviewPaint(object sender, PaintEventArgs e)
	{
		// Array copies of the lists are passed, so layout works on arrays that match the /cl and
		// /g positions.
		Color[] colorArray = new Color[this.colors.Count];
		System.Drawing.Image[] imageArray = new System.Drawing.Image[this.images.Count];
		this.colors.CopyTo(colorArray);
		this.images.CopyTo(imageArray);
		try
		{
            // The whole string is rebuilt on each paint and laid out in the clip rectangle with a
            // fixed 12-point font.
            Spread.LayoutHeaderFooterLines(e.Graphics, BuildHeaderFooterText(), e.ClipRectangle, new Font("MS Sans Serif",
						12f), 1, 4, 1f, false, imageArray, colorArray, null, true);
		}
		catch
		{
			// Any failure in the build, the cast or the layout just blanks the clipped area with
			// the control color.
			e.Graphics.FillRectangle(SystemBrushes.Control, e.ClipRectangle);
		}
	}

	/// <summary>
	/// Repaints and marks modified. None of the handlers attached in the shown code point to it.
	/// </summary>
	private void OnContentChanged(object sender, EventArgs e)
	{
		previewPanel.Invalidate();
		this.modified = true;
	}

	/// <summary>
	/// Choosing an item writes into the left editor: page items become page codes, positions 3 to 6
	/// become date and time codes, and 2 and 7 insert the sheet or workbook name as literal text.
	/// </summary>
	private void OnLeftComboChanged(object sender, EventArgs e)
	{
	    ActiveEditor = leftEditor;
        // Index -1 matches no case, so nothing is inserted but the select-all and modified flag
        // still happen.
        switch (leftComboBox.SelectedIndex)
        {
            case 0:
            case 1:
		// Each "1" becomes "/p" and each "?" becomes "/pc"; an item reading Page 1 of ? would
		// insert Page /p of /pc.
		ActiveEditor.SelectedText = leftComboBox.SelectedItem.ToString().Replace("1", "/p").Replace("?", "/pc");
                break;
            case 2:
                // Inserts the active view's sheet name as plain text, not as a code, so later
                // renames do not update it.
                ActiveEditor.SelectedText = Sheet.SheetName;
                break;
            case 3:
                ActiveEditor.SelectedText = "/ds";
                break;
            case 4:
                ActiveEditor.SelectedText = "/dl";
                break;
            case 5:
                ActiveEditor.SelectedText = "/ts";
                break;
            case 6:
                ActiveEditor.SelectedText = "/tl";
                break;
            case 7:
		ActiveEditor.SelectedText = worksheet.Workbook.Name;
                break;
        }


		// Selecting all the text afterwards means the next combo choice replaces the whole
		// section.
		ActiveEditor.SelectAll();
		previewPanel.Invalidate();
		this.modified = true;
	}

	/// <summary>
	/// Same item mapping as OnLeftComboChanged, but writing into the center editor.
	/// </summary>
	private void OnCenterComboChanged(object sender, EventArgs e)
	{
	    ActiveEditor = centerEditor;
        switch (centerComboBox.SelectedIndex)
        {
            case 0:
            case 1:
		ActiveEditor.SelectedText = centerComboBox.SelectedItem.ToString().Replace("1", "/p").Replace("?", "/pc");
                break;
            case 2:
                ActiveEditor.SelectedText = Sheet.SheetName;
                break;
            case 3:
                ActiveEditor.SelectedText = "/ds";
                break;
            case 4:
                ActiveEditor.SelectedText = "/dl";
                break;
            case 5:
                ActiveEditor.SelectedText = "/ts";
                break;
            case 6:
                ActiveEditor.SelectedText = "/tl";
                break;
            case 7:
		ActiveEditor.SelectedText = worksheet.Workbook.Name;
                break;
        }

		ActiveEditor.SelectAll();
		previewPanel.Invalidate();
		this.modified = true;
	}

	/// <summary>
	/// Same item mapping as OnLeftComboChanged, but writing into the right editor.
	/// </summary>
	private void OnRightComboChanged(object sender, EventArgs e)
	{
	    ActiveEditor = rightEditor;
        switch (rightComboBox.SelectedIndex)
        {
            case 0:
            case 1:
		ActiveEditor.SelectedText = rightComboBox.SelectedItem.ToString().Replace("1", "/p").Replace("?", "/pc");
                break;
            case 2:
                ActiveEditor.SelectedText = Sheet.SheetName;
                break;
            case 3:
                ActiveEditor.SelectedText = "/ds";
                break;
            case 4:
                ActiveEditor.SelectedText = "/dl";
                break;
            case 5:
                ActiveEditor.SelectedText = "/ts";
                break;
            case 6:
                ActiveEditor.SelectedText = "/tl";
                break;
            case 7:
		ActiveEditor.SelectedText = worksheet.Workbook.Name;
                break;
        }

		ActiveEditor.SelectAll();
		previewPanel.Invalidate();
		this.modified = true;
	}

	/// <summary>
	/// Shared by all three editors once AttachEventHandlers has run, so typing also refreshes the
	/// preview.
	/// </summary>
	private void OnEditorTextChanged(object sender, EventArgs e)
	{
		previewPanel.Invalidate();
		this.modified = true;
	}
}
