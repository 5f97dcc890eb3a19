/*
 * Builds a header and footer settings page: UpdateControl clones a worksheet's page setup and
 * print info into private working copies, fills both combo boxes with preset header/footer codes,
 * and selects the entry matching the current code, adding a custom entry when none matches. Preset
 * choices, the checkboxes and the custom dialog then edit only those copies. Preset and dialog
 * changes also redraw the two preview panels. ApplyTo or ApplyToPageSetup later copies the working
 * state onto a caller's target. UpdateControl must run first, because every handler and both apply
 * methods read worksheet, pageSetup and printInfo, which start out null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win;

class HeaderFooterSettings : UserControl
{
    /// <summary>
    /// Supplies fallback captions and the format strings that FillPresets fills in.
    /// </summary>
    System.Resources.ResourceManager resources;
    /// <summary>
    /// Set only by UpdateControl, from a SpreadWorksheetAdapter, which the Spread and Sheet
    /// properties depend on when they cast it back.
    /// </summary>
    GrapeCity.Spreadsheet.Worksheet worksheet;
    /// <summary>
    /// Field codes that FillPresets embeds into preset codes; assigned once in the constructor and
    /// never changed.
    /// </summary>
    string pageCode;
    string pagesCode;
    string dateCode;
    string pathCode;
    string fileCode;
    string sheetCode;
	/// <summary>
	/// Working copy cloned from the caller's setup in UpdateControl; handlers edit it and the apply
	/// methods copy it out, so the caller's setup is untouched until then.
	/// </summary>
	GrapeCity.Spreadsheet.Printing.IPageSetup pageSetup;
	/// <summary>
	/// Clone of the active sheet's PrintInfo; the custom dialog writes into it and ApplyTo copies
	/// its header, footer, color and image values out.
	/// </summary>
	FarPoint.Win.Spread.PrintInfo printInfo;
    /// <summary>
    /// Captured by FillPresets, so preset texts show the date at the time the list was filled.
    /// </summary>
    string dateText;
    string timeText;
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TableLayoutPanel tblMainLayout;
	private PrintPreviewPanel pnHeaderPreview;
	private Label lblHeader;
	private ComboBox cmbHeader;
	private Button btnHeader;
	private Button btnFooter;
	private Label lblFooter;
	private ComboBox cmbFooter;
	private PrintPreviewPanel pnFooterPreview;
	private CheckBox chkDifferentOdd;
	private CheckBox chkDifferentFirst;
	private CheckBox chkScale;
	private CheckBox chkAlign;

    public HeaderFooterSettings()
    {
		InitializeComponent();
        resources = new FarPoint.MultilingualResourcesManager(typeof(HeaderFooterSettings));
        pageCode = "&P";
        pagesCode = "&N";
        dateCode = "&D";
        pathCode = "&Z";
        fileCode = "&F";
        sheetCode = "&A";
    }

	/// <summary>
	/// Each combo item is a tuple of display text and header/footer code. The code is parsed into
	/// left, center and right sections, which replace the three header sections when the sender is
	/// cmbHeader and the three footer sections otherwise.
	/// </summary>
	void OnPresetSelected(object sender, EventArgs e)
	{
		ComboBox combo = (ComboBox)sender;
		string text = ((Tuple<string, string>)combo.SelectedItem).Item1;
		string fmt = ((Tuple<string, string>)combo.SelectedItem).Item2;
		GrapeCity.Spreadsheet.Printing.TextHeaderFooterParser parser = new GrapeCity.Spreadsheet.Printing.TextHeaderFooterParser(worksheet.Workbook, fmt, true);
		parser.ParseSection(GrapeCity.Spreadsheet.Printing.HeaderFooterParser.Section.HeaderFooter);
		// Any sender other than cmbHeader is treated as the footer combo.
		if (combo == this.cmbHeader)
		{
			pageSetup.LeftHeader = parser.LeftCode;
			pageSetup.CenterHeader = parser.CenterCode;
			pageSetup.RightHeader = parser.RightCode;
		}
		else
		{
			pageSetup.LeftFooter = parser.LeftCode;
			pageSetup.CenterFooter = parser.CenterCode;
			pageSetup.RightFooter = parser.RightCode;
		}
		// Both previews are redrawn from the working copy, passing true for the header panel and
		// false for the footer panel, even though only one side changed.
		pnHeaderPreview.SetPageSetup(pageSetup, printInfo, true);
		pnFooterPreview.SetPageSetup(pageSetup, printInfo, false);
	}

    /// <summary>
    /// Each caption comes from Localizer, given the hosting form, a key and the string read from
    /// the resource manager.
    /// </summary>
    void LocalizeControls()
    {
		Form form = this.FindForm();
		lblHeader.Text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.Header", resources.GetString("lblHeader"));
		lblFooter.Text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.Footer", resources.GetString("lblFooter"));
		btnHeader.Text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.CustomHeader", resources.GetString("btnCustomHeader"));
		btnFooter.Text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.CustomFooter", resources.GetString("btnCustomFooter"));
		chkDifferentOdd.Text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.DifferentOddAndEvenPages", resources.GetString("chkDifferentOdd"));
		chkDifferentFirst.Text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.DifferentFirstPages", resources.GetString("chkDifferentFirst"));
		chkScale.Text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.ScaleWithDocument", resources.GetString("chkScaleWithDocument"));
		chkAlign.Text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.AlignWithPageMargins", resources.GetString("chkAlignWithPageMargins"));
    }

    /// <summary>
    /// Reads RalraNo from the active view of the worksheet cast to SpreadWorksheetAdapter. Its
    /// Features.ExcelCompatiblePrinting setting gates combo enabling, the align checkbox and
    /// copying of the align flag. It dereferences worksheet, so it can only be used after
    /// UpdateControl.
    /// </summary>
    FarPoint.Win.Spread.RalraNo Spread
    {
		get { return ((SpreadWorksheetAdapter)worksheet).ActiveView.RalraNo; }
    }

    /// <summary>
    /// Active view of the adapter; UpdateControl clones its PrintInfo.
    /// </summary>
    FarPoint.Win.Spread.SheetView Sheet
    {
        get { return ((SpreadWorksheetAdapter)worksheet).ActiveView; }
    }

    /// <summary>
    /// Order matters here. The worksheet is set before FillPresets, which returns without filling
    /// anything when worksheet is null, and before SelectHeaderFooter, which parses codes against
    /// it. Handlers are wired only after the checkboxes and combo selections are set, so those
    /// initial assignments do not write back into pageSetup.
    /// </summary>
    public void UpdateControl(SpreadWorksheetAdapter adapter, GrapeCity.Spreadsheet.Printing.IPageSetup source)
    {
        LocalizeControls();
        worksheet = adapter;
		// Cloned, so edits made through this page stay off the sheet's own PrintInfo until ApplyTo
		// copies them.
		printInfo = (FarPoint.Win.Spread.PrintInfo)Sheet.PrintInfo.Clone();
		printInfo.AttachSheet(adapter, false);
		pnFooterPreview.SetWorksheet(adapter);
		pnHeaderPreview.SetWorksheet(adapter);
		// The source must implement ICloneable of IPageSetup; every later edit touches only this
		// clone.
		pageSetup = ((GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.Printing.IPageSetup>)source).Clone();
        FillPresets(this.cmbHeader);
        FillPresets(cmbFooter);

        // GetHeaderFooter with false as its second argument returns the full code of the
        // non-first-page header or footer. SelectHeaderFooter matches that code against the preset
        // codes.
        var setup = (GrapeCity.Spreadsheet.Printing.PageSetup)pageSetup;
		string headerCode = setup.GetHeaderFooter(true, false);
		string footerCode = setup.GetHeaderFooter(false, false);
		SelectHeaderFooter(headerCode, true);
		SelectHeaderFooter(footerCode, false);
        chkDifferentOdd.Checked = pageSetup.OddAndEvenPagesHeaderFooter;
        chkDifferentFirst.Checked = pageSetup.DifferentFirstPageHeaderFooter;
        chkScale.Checked = pageSetup.ScaleWithDocHeaderFooter;
        chkAlign.Checked = pageSetup.AlignMarginsHeaderFooter;
        // In Excel-compatible mode, the combos are usable only when neither pageSetup nor its
        // FirstPage has the different-first-page flag set. In any other mode, both combos are
        // disabled and the align checkbox is hidden, which matches ApplyTo copying the align flag
        // only in that mode.
        if (Spread.Features.ExcelCompatiblePrinting)
        {
            cmbFooter.Enabled = cmbHeader.Enabled = !pageSetup.DifferentFirstPageHeaderFooter && !pageSetup.FirstPage.DifferentFirstPageHeaderFooter;
        }
        else
        {
            cmbFooter.Enabled = cmbHeader.Enabled = false;
            chkAlign.Visible = false;
        }
        // Subscribed only now, so the Checked and SelectedIndex assignments above ran without any
        // handler.
        chkDifferentFirst.CheckedChanged += new EventHandler(OnDifferentFirstCheckedChanged);
        chkDifferentOdd.CheckedChanged += new EventHandler(OnDifferentOddCheckedChanged);
        cmbFooter.SelectedIndexChanged += new EventHandler(OnPresetSelected);
        this.cmbHeader.SelectedIndexChanged += new EventHandler(OnPresetSelected);
        chkScale.CheckedChanged += new EventHandler(OnScaleCheckedChanged);
        chkAlign.CheckedChanged += new EventHandler(OnAlignCheckedChanged);
        if (!Spread.Features.ExcelCompatiblePrinting)
        {
            this.cmbHeader.Enabled = false;
            cmbFooter.Enabled = false;
        }
        pnHeaderPreview.SetPageSetup(pageSetup, printInfo, true);
        pnFooterPreview.SetPageSetup(pageSetup, printInfo, false);
    }

    /// <summary>
    /// Updates only the working copy; the previews are not redrawn here or in
    /// OnScaleCheckedChanged.
    /// </summary>
    void OnAlignCheckedChanged(object sender, EventArgs e)
    {
        pageSetup.AlignMarginsHeaderFooter = chkAlign.Checked;
    }

    void OnScaleCheckedChanged(object sender, EventArgs e)
    {
        pageSetup.ScaleWithDocHeaderFooter = chkScale.Checked;
    }

    /// <summary>
    /// Copies the flags (the align flag only in Excel-compatible mode) and the default, first-page
    /// and even-page header, footer, color and image values from the working PrintInfo. Section
    /// codes held in pageSetup are not copied here; ApplyToPageSetup copies those.
    /// </summary>
    public void ApplyTo(GrapeCity.Spreadsheet.Printing.IPageSetup target, FarPoint.Win.Spread.PrintInfo targetInfo)
    {
        target.OddAndEvenPagesHeaderFooter = pageSetup.OddAndEvenPagesHeaderFooter;
        target.DifferentFirstPageHeaderFooter = pageSetup.DifferentFirstPageHeaderFooter;
        target.ScaleWithDocHeaderFooter = pageSetup.ScaleWithDocHeaderFooter;
        if (Spread.Features.ExcelCompatiblePrinting) target.AlignMarginsHeaderFooter = pageSetup.AlignMarginsHeaderFooter;
        targetInfo.Header = printInfo.Header;
        targetInfo.Footer = printInfo.Footer;
        targetInfo.Images = printInfo.Images;
        targetInfo.Colors = printInfo.Colors;
        targetInfo.FirstHeader = printInfo.FirstHeader;
        targetInfo.FirstFooter = printInfo.FirstFooter;
        targetInfo.FirstColors = printInfo.FirstColors;
        targetInfo.FirstImages = printInfo.FirstImages;
        targetInfo.EvenHeader = printInfo.EvenHeader;
        targetInfo.EvenFooter = printInfo.EvenFooter;
        targetInfo.EvenColors = printInfo.EvenColors;
        targetInfo.EvenImages = printInfo.EvenImages;
    }

	/// <summary>
	/// Copies all four flags unconditionally, then the codes and pictures of the main, first-page
	/// and even-page sections through CopyHeaderFooter.
	/// </summary>
	public void ApplyToPageSetup(GrapeCity.Spreadsheet.Printing.IPageSetup target)
	{
		target.OddAndEvenPagesHeaderFooter = pageSetup.OddAndEvenPagesHeaderFooter;
		target.DifferentFirstPageHeaderFooter = pageSetup.DifferentFirstPageHeaderFooter;
		target.ScaleWithDocHeaderFooter = pageSetup.ScaleWithDocHeaderFooter;
		target.AlignMarginsHeaderFooter = pageSetup.AlignMarginsHeaderFooter;
		CopyHeaderFooter(target, pageSetup);
		CopyHeaderFooter(target.FirstPage, pageSetup.FirstPage);
		CopyHeaderFooter(target.EvenPage, pageSetup.EvenPage);
	}

	/// <summary>
	/// Both arguments are cast to the concrete PageSetup to reach Get/SetHeaderFooter, so another
	/// IPageSetup implementation throws InvalidCastException. The target's header and footer codes
	/// are each replaced by the source's code only when the strings differ. An empty source code is
	/// passed as null; for example, target header "abc" and source header "" differ, so
	/// SetHeaderFooter(null, null, true) runs on target.
	/// </summary>
	void CopyHeaderFooter(GrapeCity.Spreadsheet.Printing.IPageSetup target, GrapeCity.Spreadsheet.Printing.IPageSetup source)
	{
		GrapeCity.Spreadsheet.Printing.PageSetup setupSource = (GrapeCity.Spreadsheet.Printing.PageSetup)target;
		GrapeCity.Spreadsheet.Printing.PageSetup setupTarget = (GrapeCity.Spreadsheet.Printing.PageSetup)source;

		string headerOdd1 = setupSource.GetHeaderFooter(true /* header */, false /* not first page */);
		string headerOdd2 = setupTarget.GetHeaderFooter(true /* header */, false /* not first page */);
		if (headerOdd1 != headerOdd2)
		{
			setupSource.SetHeaderFooter(string.IsNullOrEmpty(headerOdd2) ? null : headerOdd2, null, true /* header */);
		}
		string footerOdd1 = setupSource.GetHeaderFooter(false /* footer */, false /* not first page */);
		string footerOdd2 = setupTarget.GetHeaderFooter(false /* footer */, false /* not first page */);
		if (footerOdd1 != footerOdd2)
		{
			setupSource.SetHeaderFooter(string.IsNullOrEmpty(footerOdd2) ? null : footerOdd2, null, false /* footer */);
		}

		// The six picture slots of target and source are passed pairwise to
		// HeaderFooterDialog.CopyPicture: left, center and right for the header, then for the
		// footer.
		HeaderFooterDialog.CopyPicture(target.LeftHeaderPicture, source.LeftHeaderPicture);
		HeaderFooterDialog.CopyPicture(target.CenterHeaderPicture, source.CenterHeaderPicture);
		HeaderFooterDialog.CopyPicture(target.RightHeaderPicture, source.RightHeaderPicture);
		HeaderFooterDialog.CopyPicture(target.LeftFooterPicture, source.LeftFooterPicture);
		HeaderFooterDialog.CopyPicture(target.CenterFooterPicture, source.CenterFooterPicture);
		HeaderFooterDialog.CopyPicture(target.RightFooterPicture, source.RightFooterPicture);
	}

	/// <summary>
	/// Derives display text by joining the non-empty left, center and right sections with ", ". For
	/// example, left "A", center "", right "B" gives "A" after the first step, then "A, B"; left
	/// "", center "C", right "" gives "C".
	/// </summary>
	void SelectHeaderFooter(string code, bool isHeader = true)
    {
        var hfParser = new SheetHeaderFooterParser(worksheet, code);
		hfParser.ParseSection(GrapeCity.Spreadsheet.Printing.HeaderFooterParser.Section.HeaderFooter);

        var text = hfParser.LeftCode;
        if (!string.IsNullOrEmpty(text))
        {
            if (!string.IsNullOrEmpty(hfParser.CenterCode))
            {
                text +=  ", " + hfParser.CenterCode;
            }
        }
        else
        {
            text = hfParser.CenterCode;
        }
        if (!string.IsNullOrEmpty(text))
        {
            if (!string.IsNullOrEmpty(hfParser.RightCode))
            {
                text += ", " + hfParser.RightCode;
            }
        }
        else
        {
            text = hfParser.RightCode;
        }

        // Matching uses exact string equality on the code. The None preset holds a null code, so a
        // null code selects it, while an empty string does not.
        var combo = isHeader ? cmbHeader : cmbFooter;
		int count = combo.Items.Count;
        int found = -1;
        for (int index = 0; index < count; index++)
        {
			Tuple<string, string> item = (Tuple<string, string>)combo.Items[index];
			string itemCode = item.Item2;
            if (code == itemCode)
            {
                found = index;
                break;
            }
        }
        // With no match, the code is appended as a custom entry with the derived text and then
        // selected. A later call with the same code finds that entry instead of adding another.
        // When the selection changes after handlers are wired, OnPresetSelected writes the code
        // back into pageSetup.
        if (found == -1)
        {
			combo.Items.Add(new Tuple<string, string>(text, code));
            combo.SelectedIndex = combo.Items.Count - 1;
        }
        else
        {
            combo.SelectedIndex = found;
        }
    }

    /// <summary>
    /// Rebuilds the preset list as tuples of display text and code: 13 items, or 16 when the
    /// workbook path is non-empty. Display texts show the current date, the names and a sample page
    /// number of 1, while the codes carry the field codes in their place.
    /// </summary>
    void FillPresets(ComboBox combo)
    {
		if (worksheet == null) return;

		// Takes BuildCode's result for the page code, drops its first two characters and trims
		// trailing ']' characters; the result is the word written before " 1" in the page presets.
		string pageWord = HeaderFooterDialog.BuildCode(worksheet.Workbook, GrapeCity.Spreadsheet.Printing.HeaderFooterParser.Codes.Page).Substring(2).TrimEnd(']');

		// pageText is the display form of the page number with the sample value 1; pageCodeText
		// uses the same format with the page field code, and most later presets pair the two.
		string pageText = string.Format(resources.GetString("Predefined_PageText"), pageWord, 1);
		string pageCodeText = string.Format(resources.GetString("Predefined_PageCode"), pageWord, pageCode);

        string date = dateText = DateTime.Now.Date.ToShortDateString();
        timeText = DateTime.Now.ToShortTimeString();
        string fileName = worksheet.Workbook.Name;
        string sheetName = worksheet.Name;
        string path = worksheet.Workbook.Path;
        // Clearing first makes a repeat call replace the list instead of appending to it; Item1
        // and Item2 of each tuple serve as display and value members.
        combo.Items.Clear();
        combo.DisplayMember = "Item1";
        combo.ValueMember = "Item2";

		var form = FindForm();
		string text;
		string code;

		text = resources.GetString("None");
		// The None preset stores a null code.
		code = null;
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.None", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		text = pageWord + " 1";
		code = string.Format(resources.GetString("Predefined_CenterCode"), pageCodeText);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.Page1", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		text = string.Format(resources.GetString("Predefined_NumberOfPagesText"), pageWord, 1, "?");
		code = string.Format(resources.GetString("Predefined_CenterCode"), string.Format(resources.GetString("Predefined_NumberOfPagesCode"), pageWord, pageCode, pagesCode));
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.PageOneOf", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		text = sheetName;
		code = string.Format(resources.GetString("Predefined_CenterCode"), sheetCode);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.SheetName", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		text = string.Format(resources.GetString("Predefined_LeftCenterRightText"), resources.GetString("Confidential"), date, pageText);
		code = string.Format(resources.GetString("Predefined_LeftCenterRightCode"), resources.GetString("ConfidentialCode"), dateCode, pageCodeText);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.ConfidentialDatePage1", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		text = fileName;
		code = string.Format(resources.GetString("Predefined_CenterCode"), fileCode);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.FileName", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		// Presets that include the full path are added only when Workbook.Path is non-empty; this
		// happens here and in two later places.
		if (!string.IsNullOrEmpty(path))
        {
			text = string.Format("{0}{1}", path, fileName);
			code = string.Format(resources.GetString("Predefined_CenterCode"), string.Format("{0}{1}", pathCode, fileCode));
			text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.FullPathFileName", text);
			combo.Items.Add(new Tuple<string, string>(text, code));
        }

		text = string.Format("{0}, {1}", sheetName, pageText);
		code = string.Format(resources.GetString("Predefined_CenterRightCode"), sheetCode, pageCodeText);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.SheetNamePage1", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		text = string.Format(resources.GetString("Predefined_LeftCenterRightText"), sheetName, resources.GetString("Confidential"), pageText);
		code = string.Format(resources.GetString("Predefined_LeftCenterRightCode"), sheetCode, resources.GetString("ConfidentialCode"), pageCodeText);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.SheetNameConfidentialPage1", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		text = string.Format("{0}, {1}", fileName, pageText);
		code = string.Format(resources.GetString("Predefined_CenterRightCode"), fileCode, pageCodeText);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.FilNamePage1", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		if (!string.IsNullOrEmpty(path))
		{
			text = string.Format("{0}{1}, {2}", path, fileName, pageText);
			code = string.Format(resources.GetString("Predefined_CenterRightCode"), string.Format("{0}{1}", pathCode, fileCode), pageCodeText);
			text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.FullPathFileNamePage1", text);
			combo.Items.Add(new Tuple<string, string>(text, code));
		}

		text = string.Format("{0}, {1}", pageText, sheetName);
		code = string.Format(resources.GetString("Predefined_CenterRightCode"), pageCodeText, sheetCode);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.Page1SheetName", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		text = string.Format("{0}, {1}", pageText, fileName);
		code = string.Format(resources.GetString("Predefined_CenterRightCode"), pageCodeText, fileCode);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.Page1FileName", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		if (!string.IsNullOrEmpty(path))
		{
			text = string.Format("{0}, {1}{2}", pageText, path, fileName);
			code = string.Format(resources.GetString("Predefined_CenterRightCode"), pageCodeText, string.Format("{0}{1}", pathCode, fileCode));
			text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.Page1FullPathFileName", text);
			combo.Items.Add(new Tuple<string, string>(text, code));
		}

		// The current user name is written literally into both the text and the code, so the
		// stored code holds the name as fixed text rather than as a field.
		string author = System.Environment.UserName;
		text = string.Format(resources.GetString("Predefined_LeftCenterRightText"), author, pageText, date);
		code = string.Format(resources.GetString("Predefined_LeftCenterRightCode"), author, pageCodeText, dateCode);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.AuthorPage1Date", text);
		combo.Items.Add(new Tuple<string, string>(text, code));

		text = string.Format(resources.GetString("Predefined_PreparedByPageText"), resources.GetString("PreparedBy"), author, date, pageText);
		code = string.Format(resources.GetString("Predefined_CenterRightCode"), string.Format(resources.GetString("Predefined_PreparedByText"), resources.GetString("PreparedBy"), author, dateCode), pageCodeText);
		text = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.PreparedByAuthorDatePage1", text);
		combo.Items.Add(new Tuple<string, string>(text, code));
        // Resets the selection to None; in UpdateControl this runs before the handlers are wired.
        combo.SelectedIndex = 0;
    }

    /// <summary>
    /// In Excel-compatible mode, the combos stay enabled only when both flags are clear. For
    /// example, odd checked and first clear gives !true &amp;&amp; !false = false, so both combos
    /// are disabled. The flag is then written to the working copy.
    /// </summary>
    void OnDifferentOddCheckedChanged(object sender, EventArgs e)
    {
        if (Spread.Features.ExcelCompatiblePrinting)
            cmbFooter.Enabled = cmbHeader.Enabled = !chkDifferentOdd.Checked && !chkDifferentFirst.Checked;
        pageSetup.OddAndEvenPagesHeaderFooter = chkDifferentOdd.Checked;
    }

    /// <summary>
    /// Applies the same enabling rule as OnDifferentOddCheckedChanged, then stores the first-page
    /// flag.
    /// </summary>
    void OnDifferentFirstCheckedChanged(object sender, EventArgs e)
    {
        if (Spread.Features.ExcelCompatiblePrinting)
            cmbFooter.Enabled = cmbHeader.Enabled = !chkDifferentOdd.Checked && !chkDifferentFirst.Checked;
        pageSetup.DifferentFirstPageHeaderFooter = chkDifferentFirst.Checked;
    }

    /// <summary>
    /// The header/footer choice comes from comparing the sender with btnHeader. On OK, the dialog
    /// writes into printInfo and pageSetup, and the resulting header or footer code is selected in
    /// the combo, or added as a custom entry if no entry matches. The previews are redrawn whether
    /// the dialog was accepted or cancelled.
    /// </summary>
    void OnCustomButtonClick(object sender, EventArgs e)
    {
		bool isHeader = sender == btnHeader;
		var dialog = new CustomHeaderFooterDialog();
		dialog.UpdateControl(worksheet, printInfo, pageSetup, isHeader, chkDifferentOdd.Checked, chkDifferentFirst.Checked);
        if (dialog.ShowDialog(this.FindForm()) == DialogResult.OK)
        {
			dialog.ApplyTo(printInfo, pageSetup);
			GrapeCity.Spreadsheet.Printing.PageSetup setup = (GrapeCity.Spreadsheet.Printing.PageSetup)pageSetup;
			var code = setup.GetHeaderFooter(isHeader, false);
			this.SelectHeaderFooter(code, isHeader);
        }
		pnHeaderPreview.SetPageSetup(pageSetup, printInfo, true);
		pnFooterPreview.SetPageSetup(pageSetup, printInfo, false);
    }

	#region Reconcile components

	/// <summary>
	/// Disposes the designer container only when disposing and when it is non-null.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Lays out a two-column table of 12 rows whose last row takes the remaining height. Only the
	/// two custom buttons sit in separate columns; every other control spans both. The tab-order
	/// block at the end overrides the TabIndex values set earlier in this method.
	/// </summary>
	private void InitializeComponent()
	{
		this.tblMainLayout = new System.Windows.Forms.TableLayoutPanel();
		this.pnHeaderPreview = new PrintPreviewPanel();
		this.lblHeader = new System.Windows.Forms.Label();
		this.cmbHeader = new System.Windows.Forms.ComboBox();
		this.btnHeader = new System.Windows.Forms.Button();
		this.btnFooter = new System.Windows.Forms.Button();
		this.lblFooter = new System.Windows.Forms.Label();
		this.cmbFooter = new System.Windows.Forms.ComboBox();
		this.pnFooterPreview = new PrintPreviewPanel();
		this.chkDifferentOdd = new System.Windows.Forms.CheckBox();
		this.chkDifferentFirst = new System.Windows.Forms.CheckBox();
		this.chkScale = new System.Windows.Forms.CheckBox();
		this.chkAlign = new System.Windows.Forms.CheckBox();
		this.SuspendLayout();
		this.tblMainLayout.SuspendLayout();
		this.pnFooterPreview.SuspendLayout();
		this.pnHeaderPreview.SuspendLayout();
		//
		// tblMainLayout
		//
		this.tblMainLayout.ColumnCount = 2;
		this.tblMainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
		this.tblMainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
		this.tblMainLayout.Controls.Add(this.pnHeaderPreview, 0, 0);
		this.tblMainLayout.Controls.Add(this.lblHeader, 0, 1);
		this.tblMainLayout.Controls.Add(this.cmbHeader, 0, 2);
		this.tblMainLayout.Controls.Add(this.btnHeader, 0, 3);
		this.tblMainLayout.Controls.Add(this.btnFooter, 1, 3);
		this.tblMainLayout.Controls.Add(this.lblFooter, 0, 4);
		this.tblMainLayout.Controls.Add(this.cmbFooter, 0, 5);
		this.tblMainLayout.Controls.Add(this.pnFooterPreview, 0, 6);
		this.tblMainLayout.Controls.Add(this.chkDifferentOdd, 0, 7);
		this.tblMainLayout.Controls.Add(this.chkDifferentFirst, 0, 8);
		this.tblMainLayout.Controls.Add(this.chkScale, 0, 9);
		this.tblMainLayout.Controls.Add(this.chkAlign, 0, 10);
		this.tblMainLayout.SetColumnSpan(this.pnHeaderPreview, 2);
		this.tblMainLayout.SetColumnSpan(this.lblHeader, 2);
		this.tblMainLayout.SetColumnSpan(this.cmbHeader, 2);
		this.tblMainLayout.SetColumnSpan(this.lblFooter, 2);
		this.tblMainLayout.SetColumnSpan(this.cmbFooter, 2);
		this.tblMainLayout.SetColumnSpan(this.pnFooterPreview, 2);
		this.tblMainLayout.SetColumnSpan(this.chkDifferentOdd, 2);
		this.tblMainLayout.SetColumnSpan(this.chkDifferentFirst, 2);
		this.tblMainLayout.SetColumnSpan(this.chkScale, 2);
		this.tblMainLayout.SetColumnSpan(this.chkAlign, 2);
		this.tblMainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tblMainLayout.Location = new System.Drawing.Point(0, 0);
		this.tblMainLayout.Name = "tblMainLayout";
		this.tblMainLayout.RowCount = 12;
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tblMainLayout.AutoSize = true;
		this.tblMainLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tblMainLayout.TabIndex = 0;
		//
		// pnHeaderPreview
		//
		this.pnHeaderPreview.Dock = System.Windows.Forms.DockStyle.Fill;
		this.pnHeaderPreview.Name = "pnHeaderPreview";
		this.pnHeaderPreview.Height = 49;
		this.pnHeaderPreview.TabIndex = 0;
		//
		// lblHeader
		//
		this.lblHeader.AutoSize = true;
		this.lblHeader.Dock = System.Windows.Forms.DockStyle.Left;
		this.lblHeader.Name = "lblHeader";
		this.lblHeader.TabIndex = 1;
		this.lblHeader.Text = "He&ader:";
		this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.lblHeader.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
		//
		// cmbHeader
		//
		this.cmbHeader.Dock = System.Windows.Forms.DockStyle.Fill;
		this.cmbHeader.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbHeader.FormattingEnabled = true;
		this.cmbHeader.Name = "cmbHeader";
		this.cmbHeader.TabIndex = 2;
		//
		// btnHeader
		//
		this.btnHeader.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.btnHeader.Name = "btnHeader";
		this.btnHeader.AutoSize = true;
		this.btnHeader.MinimumSize = new System.Drawing.Size(100, 0);
		this.btnHeader.MaximumSize = new System.Drawing.Size(0, 23);
		this.btnHeader.TabIndex = 0;
		this.btnHeader.Text = "&Custom Header...";
		this.btnHeader.UseVisualStyleBackColor = true;
		this.btnHeader.Click += new System.EventHandler(this.OnCustomButtonClick);
		//
		// btnFooter
		//
		this.btnFooter.Name = "btnFooter";
		this.btnFooter.AutoSize = true;
		this.btnFooter.MinimumSize = new System.Drawing.Size(100, 0);
		this.btnFooter.MaximumSize = new System.Drawing.Size(0, 23);
		this.btnFooter.TabIndex = 1;
		this.btnFooter.Text = "C&ustom Footer...";
		this.btnFooter.UseVisualStyleBackColor = true;
		this.btnFooter.Click += new System.EventHandler(this.OnCustomButtonClick);
		//
		// lblFooter
		//
		this.lblFooter.AutoSize = true;
		this.lblFooter.Name = "lblFooter";
		this.lblFooter.TabIndex = 3;
		this.lblFooter.Text = "&Footer:";
		this.lblFooter.Dock = System.Windows.Forms.DockStyle.Left;
		this.lblFooter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.lblFooter.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
		//
		// cmbFooter
		//
		this.cmbFooter.Dock = System.Windows.Forms.DockStyle.Fill;
		this.cmbFooter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbFooter.FormattingEnabled = true;
		this.cmbFooter.Name = "cmbFooter";
		this.cmbFooter.TabIndex = 0;
		//
		// pnFooterPreview
		//
		this.pnFooterPreview.Dock = System.Windows.Forms.DockStyle.Fill;
		this.pnFooterPreview.Name = "pnFooterPreview";
		this.pnFooterPreview.Height = 49;
		this.pnFooterPreview.TabIndex = 4;
		//
		// chkDifferentOdd
		//
		this.chkDifferentOdd.AutoSize = true;
		this.chkDifferentOdd.Name = "chkDifferentOdd";
		this.chkDifferentOdd.TabIndex = 5;
		this.chkDifferentOdd.Text = "&Different odd and even pages";
		this.chkDifferentOdd.UseVisualStyleBackColor = true;
		this.chkDifferentOdd.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		//
		// chkDifferentFirst
		//
		this.chkDifferentFirst.AutoSize = true;
		this.chkDifferentFirst.Name = "chkDifferentFirst";
		this.chkDifferentFirst.TabIndex = 6;
		this.chkDifferentFirst.Text = "Different first page";
		this.chkDifferentFirst.UseVisualStyleBackColor = true;
		this.chkDifferentFirst.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		//
		// chkScale
		//
		this.chkScale.AutoSize = true;
		this.chkScale.Name = "chkScale";
		this.chkScale.TabIndex = 7;
		this.chkScale.Text = "Scale with document";
		this.chkScale.UseVisualStyleBackColor = true;
		this.chkScale.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		//
		// chkAlign
		//
		this.chkAlign.AutoSize = true;
		this.chkAlign.Name = "chkAlign";
		this.chkAlign.TabIndex = 8;
		this.chkAlign.Text = "Align with page margins";
		this.chkAlign.UseVisualStyleBackColor = true;
		this.chkAlign.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
		//
		// Tab order
		//
		this.tblMainLayout.TabIndex = 0;
		this.lblHeader.TabIndex = 1;
		this.cmbHeader.TabIndex = 2;
		this.btnHeader.TabIndex = 3;
		this.btnFooter.TabIndex = 4;
		this.lblFooter.TabIndex = 5;
		this.cmbFooter.TabIndex = 6;
		this.chkDifferentOdd.TabIndex = 7;
		this.chkDifferentFirst.TabIndex = 8;
		this.chkScale.TabIndex = 9;
		this.chkAlign.TabIndex = 10;
		this.pnHeaderPreview.TabStop = false;
		this.pnFooterPreview.TabStop = false;
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		this.Controls.Add(this.tblMainLayout);
		this.Name = "HeaderFooterSettings";
		this.AutoSize = true;
		this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;

	    this.pnFooterPreview.ResumeLayout(false);
		this.pnHeaderPreview.ResumeLayout(false);
		this.tblMainLayout.ResumeLayout(false);
	    this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion
}
