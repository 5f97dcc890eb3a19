/*
 * A WinForms user control for picking a worksheet's page header and footer from preset lists,
 * editing them in a custom dialog, and setting the related page options. LoadPageSetup clones the
 * sheet's PrintInfo and the given page setup, fills both preset combo boxes, selects the entries
 * that match the current header and footer strings, sets the check boxes, and only then subscribes
 * the event handlers. From then on, each handler writes into the cloned page setup or PrintInfo
 * and refreshes the two previews. The caller's objects stay unchanged until ApplyTo or
 * ApplyPageSetupTo copies the clones back. LoadPageSetup must run before any handler or apply
 * method, because they all dereference worksheet, pageSetup and printInfo.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;
using PageSetup = GrapeCity.Spreadsheet.Printing.PageSetup;

/// <summary>
/// Holds the private working copies, and the WinForms controls that show and edit them.
/// </summary>
internal class HeaderFooterSettings : UserControl
{
    /// <summary>
    /// Resource strings from this manager supply the preset format patterns and label texts used in
    /// FillPresets and LocalizeTexts.
    /// </summary>
    private System.Resources.ResourceManager resources;
    /// <summary>
    /// Null until LoadPageSetup runs; FillPresets returns without adding items while it is null.
    /// </summary>
    private Worksheet worksheet;
    /// <summary>
    /// Excel header/footer field codes placed into preset code strings: &amp;P page number, &amp;N
    /// page count, &amp;D date, &amp;Z path, &amp;F file name, &amp;A sheet name.
    /// </summary>
    private string pageCode;
    private string pageCountCode;
    private string dateCode;
    private string pathCode;
    private string fileCode;
    private string sheetCode;
    /// <summary>
    /// A clone of the page setup passed to LoadPageSetup; every handler edits this copy, never the
    /// caller's object.
    /// </summary>
    private IPageSetup pageSetup;
    /// <summary>
    /// A clone of the sheet's PrintInfo, attached to the worksheet; it is shared with the previews
    /// and the custom dialog, and ApplyTo copies it out.
    /// </summary>
    private PrintInfo printInfo;

    /// <summary>
    /// Captured each time FillPresets runs, so preset labels show the date at the moment the list
    /// was built, while the stored codes use &amp;D.
    /// </summary>
    private string dateText;
    private string timeText;
    /// <summary>
    /// Builds the controls and sets the field codes only; nothing is bound to a worksheet until
    /// LoadPageSetup.
    /// </summary>
    public HeaderFooterSettings()
    {
        InitializeComponent();
        this.resources = new FarPoint.MultilingualResourcesManager(typeof(HeaderFooterSettings));
        this.pageCode = "&P";
        this.pageCountCode = "&N";
        this.dateCode = "&D";
        pathCode = "&Z";
        this.fileCode = "&F";
        this.sheetCode = "&A";
    }

    /// <summary>
    /// Shared by both combo boxes; each item is a Tuple of display text and code string, so
    /// SelectedItem is cast twice to read both parts.
    /// </summary>
    private void OnPresetSelectedIndexChanged(object a, EventArgs b)
    {
        ComboBox comboBox = (ComboBox)a;
        string text = ((Tuple<string, string>)comboBox.SelectedItem).Item1;
        string text2 = ((Tuple<string, string>)comboBox.SelectedItem).Item2;
        // Parses the preset's code string in the context of the workbook, so the three section
        // codes can be read separately.
        TextHeaderFooterParser textHeaderFooterParser = new TextHeaderFooterParser(this.worksheet.Workbook, text2, true);
        // OR-ing the three section flags parses left, center and right in a single call.
        textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Left | HeaderFooterParser.Section.Center | HeaderFooterParser.Section.Right);
        // The sender decides the target: cmbHeader writes the header triple, and anything else
        // writes the footer triple.
        if (comboBox == cmbHeader)
        {
            this.pageSetup.LeftHeader = textHeaderFooterParser.LeftCode;
            this.pageSetup.CenterHeader = textHeaderFooterParser.CenterCode;
            this.pageSetup.RightHeader = textHeaderFooterParser.RightCode;
        }
        else
        {
            this.pageSetup.LeftFooter = textHeaderFooterParser.LeftCode;
            this.pageSetup.CenterFooter = textHeaderFooterParser.CenterCode;
            this.pageSetup.RightFooter = textHeaderFooterParser.RightCode;
        }
        // Both previews are refreshed whichever combo changed; the bool passed to SetPageInfo is
        // true for the header preview and false for the footer preview.
        this.headerPreview.SetPageInfo(this.pageSetup, this.printInfo, true);
        this.footerPreview.SetPageInfo(this.pageSetup, this.printInfo, false);
    }

    /// <summary>
    /// Uses FindForm, so it depends on the control's parent at call time; each call passes the
    /// resource string as the third argument to the localizer.
    /// </summary>
    private void LocalizeTexts()
    {
        Form form = FindForm();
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
    /// Both properties cast worksheet to SpreadWorksheet2, so they throw before LoadPageSetup
    /// (null) or if a different worksheet type is stored.
    /// </summary>
    private RalraNo Spread => ((SpreadWorksheet2)this.worksheet).SheetView.RalraNo;

    private SheetView Sheet => ((SpreadWorksheet2)this.worksheet).SheetView;

    /// <summary>
    /// Order matters here: worksheet must be set before FillPresets, and handlers are subscribed
    /// only after all controls hold their initial values.
    /// </summary>
    public void LoadPageSetup(SpreadWorksheet2 a, IPageSetup b)
    {
        LocalizeTexts();
        this.worksheet = a;
        // Edits go to a clone of the sheet's PrintInfo, so cancelling the host form leaves the
        // sheet untouched.
        this.printInfo = (PrintInfo)Sheet.PrintInfo.Clone();
        this.printInfo.AttachSheet(a, false);
        this.footerPreview.SetWorksheet(a);
        this.headerPreview.SetWorksheet(a);
        // Cloned through ICloneable<IPageSetup>; b itself is never written by this control.
        this.pageSetup = ((ICloneable<IPageSetup>)b).Clone();
        FillPresets(cmbHeader);
        FillPresets(cmbFooter);
        // The concrete PageSetup is needed for GetHeaderFooter, which returns the whole header
        // (true) or footer (false) string.
        PageSetup pageSetup = (PageSetup)this.pageSetup;
        // No SelectedIndexChanged handler is attached yet, so selecting here does not write back
        // into pageSetup.
        SelectHeaderFooter(pageSetup.GetHeaderFooter(true, false));
        SelectHeaderFooter(pageSetup.GetHeaderFooter(false, false), false);
        this.chkDifferentOdd.Checked = this.pageSetup.OddAndEvenPagesHeaderFooter;
        this.chkDifferentFirst.Checked = this.pageSetup.DifferentFirstPageHeaderFooter;
        this.chkScale.Checked = this.pageSetup.ScaleWithDocHeaderFooter;
        this.chkAlign.Checked = this.pageSetup.AlignMarginsHeaderFooter;
        // In Excel-compatible mode, the presets are usable only when no different-first-page
        // setting is on; otherwise both combos are disabled and the align option is hidden.
        if (Spread.Features.ExcelCompatiblePrinting)
        {
            cmbFooter.Enabled = cmbHeader.Enabled = (!this.pageSetup.DifferentFirstPageHeaderFooter && !this.pageSetup.FirstPage.DifferentFirstPageHeaderFooter);
        }
        else
        {
            cmbFooter.Enabled = (cmbHeader.Enabled = false);
            this.chkAlign.Visible = false;
        }
        // Subscribing after the Checked and SelectedIndex values above are set keeps those initial
        // assignments from firing handlers.
        this.chkDifferentFirst.CheckedChanged += new EventHandler(OnDifferentFirstCheckedChanged);
        this.chkDifferentOdd.CheckedChanged += new EventHandler(OnDifferentOddCheckedChanged);
        cmbFooter.SelectedIndexChanged += new EventHandler(OnPresetSelectedIndexChanged);
        cmbHeader.SelectedIndexChanged += new EventHandler(OnPresetSelectedIndexChanged);
        this.chkScale.CheckedChanged += new EventHandler(OnScaleCheckedChanged);
        this.chkAlign.CheckedChanged += new EventHandler(OnAlignMarginsCheckedChanged);
        if (!Spread.Features.ExcelCompatiblePrinting)
        {
            cmbHeader.Enabled = false;
            cmbFooter.Enabled = false;
        }
        // Draws the initial previews from the cloned settings.
        this.headerPreview.SetPageInfo(this.pageSetup, this.printInfo, true);
        this.footerPreview.SetPageInfo(this.pageSetup, this.printInfo, false);
    }

    private void OnAlignMarginsCheckedChanged(object a, EventArgs b)
    {
        this.pageSetup.AlignMarginsHeaderFooter = this.chkAlign.Checked;
    }

    private void OnScaleCheckedChanged(object a, EventArgs b)
    {
        this.pageSetup.ScaleWithDocHeaderFooter = this.chkScale.Checked;
    }

    /// <summary>
    /// Copies the four option flags, then the text, images and colors for the normal, first and
    /// even page variants from the cloned PrintInfo; AlignMargins is copied only in
    /// Excel-compatible mode.
    /// </summary>
    public void ApplyTo(IPageSetup a, PrintInfo b)
    {
        a.OddAndEvenPagesHeaderFooter = this.pageSetup.OddAndEvenPagesHeaderFooter;
        a.DifferentFirstPageHeaderFooter = this.pageSetup.DifferentFirstPageHeaderFooter;
        a.ScaleWithDocHeaderFooter = this.pageSetup.ScaleWithDocHeaderFooter;
        if (Spread.Features.ExcelCompatiblePrinting)
        {
            a.AlignMarginsHeaderFooter = this.pageSetup.AlignMarginsHeaderFooter;
        }
        b.Header = this.printInfo.Header;
        b.Footer = this.printInfo.Footer;
        b.Images = this.printInfo.Images;
        b.Colors = this.printInfo.Colors;
        b.FirstHeader = this.printInfo.FirstHeader;
        b.FirstFooter = this.printInfo.FirstFooter;
        b.FirstColors = this.printInfo.FirstColors;
        b.FirstImages = this.printInfo.FirstImages;
        b.EvenHeader = this.printInfo.EvenHeader;
        b.EvenFooter = this.printInfo.EvenFooter;
        b.EvenColors = this.printInfo.EvenColors;
        b.EvenImages = this.printInfo.EvenImages;
    }

    /// <summary>
    /// Unlike ApplyTo, this copies AlignMargins unconditionally and transfers the header/footer
    /// strings and pictures of the default, first and even page setups.
    /// </summary>
    public void ApplyPageSetupTo(IPageSetup a)
    {
        a.OddAndEvenPagesHeaderFooter = this.pageSetup.OddAndEvenPagesHeaderFooter;
        a.DifferentFirstPageHeaderFooter = this.pageSetup.DifferentFirstPageHeaderFooter;
        a.ScaleWithDocHeaderFooter = this.pageSetup.ScaleWithDocHeaderFooter;
        a.AlignMarginsHeaderFooter = this.pageSetup.AlignMarginsHeaderFooter;
        CopyHeaderFooter(a, this.pageSetup);
        CopyHeaderFooter(a.FirstPage, this.pageSetup.FirstPage);
        CopyHeaderFooter(a.EvenPage, this.pageSetup.EvenPage);
    }

    /// <summary>
    /// Works through the concrete PageSetup type, so both arguments must be PageSetup instances or
    /// the casts throw.
    /// </summary>
    private void CopyHeaderFooter(IPageSetup a, IPageSetup b)
    {
        PageSetup pageSetup = (PageSetup)a;
        PageSetup pageSetup2 = (PageSetup)b;
        string text = pageSetup.GetHeaderFooter(true, false);
        string text2 = pageSetup2.GetHeaderFooter(true, false);
        // A string is written only when it differs; an empty source becomes null, so for example a
        // target of "&CPage &P" with an empty source is cleared.
        if (text != text2)
        {
            pageSetup.SetHeaderFooter((!string.IsNullOrEmpty(text2)) ? text2 : null, null, true);
        }
        text = (pageSetup.GetHeaderFooter(false, false));
        text2 = (pageSetup2.GetHeaderFooter(false, false));
        if (text != text2)
        {
            pageSetup.SetHeaderFooter((!string.IsNullOrEmpty(text2)) ? text2 : null, null, false);
        }
        // The picture slots are passed on every call, even when the strings matched.
        PageSetupHeaderFooterForm.CopyPicture(a.LeftHeaderPicture, b.LeftHeaderPicture);
        PageSetupHeaderFooterForm.CopyPicture(a.CenterHeaderPicture, b.CenterHeaderPicture);
        PageSetupHeaderFooterForm.CopyPicture(a.RightHeaderPicture, b.RightHeaderPicture);
        PageSetupHeaderFooterForm.CopyPicture(a.LeftFooterPicture, b.LeftFooterPicture);
        PageSetupHeaderFooterForm.CopyPicture(a.CenterFooterPicture, b.CenterFooterPicture);
        PageSetupHeaderFooterForm.CopyPicture(a.RightFooterPicture, b.RightFooterPicture);
    }

    /// <summary>
    /// Builds a display label by joining the non-empty left, center and right section results with
    /// ", ", then selects the combo item whose code equals customFormat, appending a new item when
    /// none matches.
    /// </summary>
    private void SelectHeaderFooter(string customFormat, bool header = true)
    {
        SheetHeaderFooterParser textHeaderFooterParser = new SheetHeaderFooterParser(this.worksheet, customFormat);
        textHeaderFooterParser.ParseSection(HeaderFooterParser.Section.Left | HeaderFooterParser.Section.Center | HeaderFooterParser.Section.Right);
        // Example: left empty, center "Sheet1", right "Page 1" gives text "Sheet1" after the first
        // block and "Sheet1, Page 1" after the second.
        string text = textHeaderFooterParser.LeftCode;
        if (!string.IsNullOrEmpty(text))
        {
            if (!string.IsNullOrEmpty(textHeaderFooterParser.CenterCode))
            {
                text = text + ", " + textHeaderFooterParser.CenterCode;
            }
        }
        else
        {
            text = textHeaderFooterParser.CenterCode;
        }
        if (!string.IsNullOrEmpty(text))
        {
            if (!string.IsNullOrEmpty(textHeaderFooterParser.RightCode))
            {
                text = text + ", " + textHeaderFooterParser.RightCode;
            }
        }
        else
        {
            text = textHeaderFooterParser.RightCode;
        }
        ComboBox comboBox = header ? cmbHeader : cmbFooter;
        int items = comboBox.Items.Count;
        int num = -1;
        // Matching uses exact string equality on the code, not the label, so a null customFormat
        // matches the first preset, whose code is null.
        for (int i = 0; i < items; i++)
        {
            Tuple<string, string> tuple = (Tuple<string, string>)comboBox.Items[i];
            string item = tuple.Item2;
            if (customFormat == item)
            {
                num = i;
                break;
            }
        }
        // An unmatched format is kept as a new last item, labelled with the joined text, so the
        // user's custom header stays selectable.
        if (num == -1)
        {
            string text2 = text;
            string text3 = customFormat;
            comboBox.Items.Add(new Tuple<string, string>(text2, text3));
            comboBox.SelectedIndex = comboBox.Items.Count - 1;
            return;
        }
        comboBox.SelectedIndex = num;
    }

    /// <summary>
    /// Rebuilds the whole preset list on each call; items with a path are added only when the
    /// workbook path is non-empty, so indices shift, and callers match by code string instead.
    /// </summary>
    private void FillPresets(ComboBox a)
    {
        if (this.worksheet == null)
        {
            return;
        }
        // Drops the first two characters and any trailing ']' of the formatted page-number code to
        // get the word used in the preset labels.
        string text = PageSetupHeaderFooterForm.FormatCode(worksheet.Workbook, HeaderFooterParser.Codes.PageNumber).Substring(2).TrimEnd(']');
        // text2 is the display form with page number 1, while arg is the code form using pageCode;
        // most presets pair one with the other.
        string text2 = string.Format(resources.GetString("Predefined_PageText"), text, 1);
        string arg = string.Format(resources.GetString("Predefined_PageCode"), text, pageCode);
        dateText = DateTime.Now.Date.ToShortDateString();
        timeText = DateTime.Now.ToShortTimeString();
        string name = worksheet.Workbook.Name;
        string name2 = worksheet.Name;
        string path = worksheet.Workbook.Path;
        a.Items.Clear();
        // The Tuple's Item1 is shown and Item2 is the value, which is the code string the handlers
        // parse.
        a.DisplayMember = ("Item1");
        a.ValueMember = ("Item2");
        Form form = FindForm();
        string text3 = resources.GetString("None");
        string item = null;
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.None", text3);
        // The first preset has a null code.
        a.Items.Add(new Tuple<string, string>(text3, item));
        text3 = text + " 1";
        item = string.Format(resources.GetString("Predefined_CenterCode"), arg);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.Page1", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        // "?" stands in the label for the page count, which is only known when printing.
        text3 = string.Format(resources.GetString("Predefined_NumberOfPagesText"), text, 1, "?");
        item = string.Format(resources.GetString("Predefined_CenterCode"), string.Format(resources.GetString("Predefined_NumberOfPagesCode"), text, pageCode, pageCountCode));
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.PageOneOf", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        text3 = name2;
        item = string.Format(resources.GetString("Predefined_CenterCode"), sheetCode);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.SheetName", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        text3 = string.Format(resources.GetString("Predefined_LeftCenterRightText"), resources.GetString("Confidential"), dateText, text2);
        item = string.Format(resources.GetString("Predefined_LeftCenterRightCode"), resources.GetString("ConfidentialCode"), dateCode, arg);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.ConfidentialDatePage1", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        text3 = name;
        item = string.Format(resources.GetString("Predefined_CenterCode"), fileCode);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.FileName", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        if (!string.IsNullOrEmpty(path))
        {
            text3 = string.Format("{0}{1}", path, name);
            item = string.Format(resources.GetString("Predefined_CenterCode"), string.Format("{0}{1}", pathCode, fileCode));
            text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.FullPathFileName", text3);
            a.Items.Add(new Tuple<string, string>(text3, item));
        }
        text3 = string.Format("{0}, {1}", name2, text2);
        item = string.Format(resources.GetString("Predefined_CenterRightCode"), sheetCode, arg);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.SheetNamePage1", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        text3 = string.Format(resources.GetString("Predefined_LeftCenterRightText"), name2, resources.GetString("Confidential"), text2);
        item = string.Format(resources.GetString("Predefined_LeftCenterRightCode"), sheetCode, resources.GetString("ConfidentialCode"), arg);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.SheetNameConfidentialPage1", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        text3 = string.Format("{0}, {1}", name, text2);
        item = string.Format(resources.GetString("Predefined_CenterRightCode"), fileCode, arg);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.FilNamePage1", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        if (!string.IsNullOrEmpty(path))
        {
            text3 = string.Format("{0}{1}, {2}", path, name, text2);
            item = string.Format(resources.GetString("Predefined_CenterRightCode"), string.Format("{0}{1}", pathCode, fileCode), arg);
            text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.FullPathFileNamePage1", text3);
            a.Items.Add(new Tuple<string, string>(text3, item));
        }
        text3 = string.Format("{0}, {1}", text2, name2);
        item = string.Format(resources.GetString("Predefined_CenterRightCode"), arg, sheetCode);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.Page1SheetName", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        text3 = string.Format("{0}, {1}", text2, name);
        item = string.Format(resources.GetString("Predefined_CenterRightCode"), arg, fileCode);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.Page1FileName", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        if (!string.IsNullOrEmpty(path))
        {
            text3 = string.Format("{0}, {1}{2}", text2, path, name);
            item = string.Format(resources.GetString("Predefined_CenterRightCode"), arg, string.Format("{0}{1}", pathCode, fileCode));
            text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.Page1FullPathFileName", text3);
            a.Items.Add(new Tuple<string, string>(text3, item));
        }
        // The current Windows user name is inserted as literal text in the code, not as a field
        // code, so it stays fixed once chosen.
        string userName = Environment.UserName;
        text3 = string.Format(resources.GetString("Predefined_LeftCenterRightText"), userName, text2, dateText);
        item = string.Format(resources.GetString("Predefined_LeftCenterRightCode"), userName, arg, dateCode);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.AuthorPage1Date", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        string text4 = resources.GetString("Predefined_PreparedByPageText");
        text3 = string.Format(text4, resources.GetString("PreparedBy"), userName, dateText, text2);
        item = string.Format(resources.GetString("Predefined_CenterRightCode"), string.Format(resources.GetString("Predefined_PreparedByText"), resources.GetString("PreparedBy"), userName, dateCode), arg);
        text3 = Localizer.Instance.GetLocalizedText(form, "HeaderFooter.PreparedByAuthorDatePage1", text3);
        a.Items.Add(new Tuple<string, string>(text3, item));
        // Always resets to the first item; LoadPageSetup then overrides this through
        // SelectHeaderFooter.
        a.SelectedIndex = 0;
    }

    /// <summary>
    /// In Excel-compatible mode, both preset combos stay enabled only while neither the odd/even
    /// box nor the first-page box is checked; the flag is then stored in the clone.
    /// </summary>
    private void OnDifferentOddCheckedChanged(object a, EventArgs b)
    {
        if (Spread.Features.ExcelCompatiblePrinting)
        {
            cmbFooter.Enabled = cmbHeader.Enabled = (!this.chkDifferentOdd.Checked && !this.chkDifferentFirst.Checked);
        }
        this.pageSetup.OddAndEvenPagesHeaderFooter = this.chkDifferentOdd.Checked;
    }

    /// <summary>
    /// Applies the same enable rule as the odd/even handler, so the two check boxes together decide
    /// whether the combos are enabled.
    /// </summary>
    private void OnDifferentFirstCheckedChanged(object a, EventArgs b)
    {
        if (Spread.Features.ExcelCompatiblePrinting)
        {
            cmbFooter.Enabled = cmbHeader.Enabled = (!this.chkDifferentOdd.Checked && !this.chkDifferentFirst.Checked);
        }
        this.pageSetup.DifferentFirstPageHeaderFooter = this.chkDifferentFirst.Checked;
    }

    /// <summary>
    /// Opens the custom editor for the header or the footer, depending on which button raised the
    /// event.
    /// </summary>
    private void OnCustomButtonClick(object a, EventArgs b)
    {
        bool flag = a == btnHeader;
        PageSetupHeaderFooterForm2 headerFooterEditorDialog = new PageSetupHeaderFooterForm2();
        headerFooterEditorDialog.Configure(this.worksheet, this.printInfo, this.pageSetup, flag, this.chkDifferentOdd.Checked, this.chkDifferentFirst.Checked);
        if (headerFooterEditorDialog.ShowDialog(FindForm()) == DialogResult.OK)
        {
            // Only OK writes back; setting SelectedIndex afterwards fires
            // OnPresetSelectedIndexChanged whenever the index actually changes, and that handler
            // re-parses the selected code into pageSetup.
            headerFooterEditorDialog.ApplyPageSetup(this.printInfo, this.pageSetup);
            PageSetup pageSetup = (PageSetup)this.pageSetup;
            SelectHeaderFooter(pageSetup.GetHeaderFooter(flag, false), flag);
        }
        // Previews are refreshed on Cancel as well, which is harmless because nothing changed.
        this.headerPreview.SetPageInfo(this.pageSetup, this.printInfo, true);
        this.footerPreview.SetPageInfo(this.pageSetup, this.printInfo, false);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The layout is a two-column table; previews, labels, combos and check boxes span both
    /// columns, and the two custom buttons sit side by side in row 3. The later TabIndex
    /// assignments replace the earlier ones.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblMainLayout = new TableLayoutPanel();
        this.headerPreview = new HeaderFooterPreview();
        this.lblHeader = new Label();
        this.cmbHeader = new ComboBox();
        this.btnHeader = new Button();
        this.btnFooter = new Button();
        this.lblFooter = new Label();
        this.cmbFooter = new ComboBox();
        this.footerPreview = new HeaderFooterPreview();
        this.chkDifferentOdd = new CheckBox();
        this.chkDifferentFirst = new CheckBox();
        this.chkScale = new CheckBox();
        this.chkAlign = new CheckBox();
        SuspendLayout();
        this.tblMainLayout.SuspendLayout();
        this.footerPreview.SuspendLayout();
        this.headerPreview.SuspendLayout();
        this.tblMainLayout.ColumnCount = 2;
        this.tblMainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this.tblMainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this.tblMainLayout.Controls.Add(this.headerPreview, 0, 0);
        this.tblMainLayout.Controls.Add(this.lblHeader, 0, 1);
        this.tblMainLayout.Controls.Add(this.cmbHeader, 0, 2);
        this.tblMainLayout.Controls.Add(this.btnHeader, 0, 3);
        this.tblMainLayout.Controls.Add(this.btnFooter, 1, 3);
        this.tblMainLayout.Controls.Add(this.lblFooter, 0, 4);
        this.tblMainLayout.Controls.Add(this.cmbFooter, 0, 5);
        this.tblMainLayout.Controls.Add(this.footerPreview, 0, 6);
        this.tblMainLayout.Controls.Add(this.chkDifferentOdd, 0, 7);
        this.tblMainLayout.Controls.Add(this.chkDifferentFirst, 0, 8);
        this.tblMainLayout.Controls.Add(this.chkScale, 0, 9);
        this.tblMainLayout.Controls.Add(this.chkAlign, 0, 10);
        this.tblMainLayout.SetColumnSpan(this.headerPreview, 2);
        this.tblMainLayout.SetColumnSpan(this.lblHeader, 2);
        this.tblMainLayout.SetColumnSpan(this.cmbHeader, 2);
        this.tblMainLayout.SetColumnSpan(this.lblFooter, 2);
        this.tblMainLayout.SetColumnSpan(this.cmbFooter, 2);
        this.tblMainLayout.SetColumnSpan(this.footerPreview, 2);
        this.tblMainLayout.SetColumnSpan(this.chkDifferentOdd, 2);
        this.tblMainLayout.SetColumnSpan(this.chkDifferentFirst, 2);
        this.tblMainLayout.SetColumnSpan(this.chkScale, 2);
        this.tblMainLayout.SetColumnSpan(this.chkAlign, 2);
        this.tblMainLayout.Dock = DockStyle.Fill;
        this.tblMainLayout.Location = new Point(0, 0);
        this.tblMainLayout.Name = "tblMainLayout";
        this.tblMainLayout.RowCount = 12;
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle());
        this.tblMainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.tblMainLayout.AutoSize = true;
        this.tblMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tblMainLayout.TabIndex = 0;
        this.headerPreview.Dock = DockStyle.Fill;
        this.headerPreview.Name = "pnHeaderPreview";
        this.headerPreview.Height = 49;
        this.headerPreview.TabIndex = 0;
        this.lblHeader.AutoSize = true;
        this.lblHeader.Dock = DockStyle.Left;
        this.lblHeader.Name = "lblHeader";
        this.lblHeader.TabIndex = 1;
        this.lblHeader.Text = "He&ader:";
        this.lblHeader.TextAlign = ContentAlignment.MiddleLeft;
        this.lblHeader.Margin = new Padding(0, 3, 3, 3);
        this.cmbHeader.Dock = DockStyle.Fill;
        this.cmbHeader.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cmbHeader.FormattingEnabled = true;
        this.cmbHeader.Name = "cmbHeader";
        this.cmbHeader.TabIndex = 2;
        this.btnHeader.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
        this.btnHeader.Name = "btnHeader";
        this.btnHeader.AutoSize = true;
        this.btnHeader.MinimumSize = new Size(100, 0);
        this.btnHeader.MaximumSize = new Size(0, 23);
        this.btnHeader.TabIndex = 0;
        this.btnHeader.Text = "&Custom Header...";
        this.btnHeader.UseVisualStyleBackColor = true;
        this.btnHeader.Click += new EventHandler(OnCustomButtonClick);
        this.btnFooter.Name = "btnFooter";
        this.btnFooter.AutoSize = true;
        this.btnFooter.MinimumSize = new Size(100, 0);
        this.btnFooter.MaximumSize = new Size(0, 23);
        this.btnFooter.TabIndex = 1;
        this.btnFooter.Text = "C&ustom Footer...";
        this.btnFooter.UseVisualStyleBackColor = true;
        this.btnFooter.Click += new EventHandler(OnCustomButtonClick);
        this.lblFooter.AutoSize = true;
        this.lblFooter.Name = "lblFooter";
        this.lblFooter.TabIndex = 3;
        this.lblFooter.Text = "&Footer:";
        this.lblFooter.Dock = DockStyle.Left;
        this.lblFooter.TextAlign = ContentAlignment.MiddleLeft;
        this.lblFooter.Margin = new Padding(0, 3, 3, 3);
        this.cmbFooter.Dock = DockStyle.Fill;
        this.cmbFooter.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cmbFooter.FormattingEnabled = true;
        this.cmbFooter.Name = "cmbFooter";
        this.cmbFooter.TabIndex = 0;
        this.footerPreview.Dock = DockStyle.Fill;
        this.footerPreview.Name = "pnFooterPreview";
        this.footerPreview.Height = 49;
        this.footerPreview.TabIndex = 4;

        this.chkDifferentOdd.AutoSize = true;
        this.chkDifferentOdd.Name = "chkDifferentOdd";
        this.chkDifferentOdd.TabIndex = 5;
        this.chkDifferentOdd.Text = "&Different odd and even pages";
        this.chkDifferentOdd.UseVisualStyleBackColor = true;
        this.chkDifferentOdd.Margin = new Padding(3, 0, 0, 0);
        this.chkDifferentFirst.AutoSize = true;
        this.chkDifferentFirst.Name = "chkDifferentFirst";
        this.chkDifferentFirst.TabIndex = 6;
        this.chkDifferentFirst.Text = "Different first page";
        this.chkDifferentFirst.UseVisualStyleBackColor = true;
        this.chkDifferentFirst.Margin = new Padding(3, 0, 0, 0);
        this.chkScale.AutoSize = true;
        this.chkScale.Name = "chkScale";
        this.chkScale.TabIndex = 7;
        this.chkScale.Text = "Scale with document";
        this.chkScale.UseVisualStyleBackColor = true;
        this.chkScale.Margin = new Padding(3, 0, 0, 0);
        this.chkAlign.AutoSize = true;
        this.chkAlign.Name = "chkAlign";
        this.chkAlign.TabIndex = 8;
        this.chkAlign.Text = "Align with page margins";
        this.chkAlign.UseVisualStyleBackColor = true;
        this.chkAlign.Margin = new Padding(3, 0, 0, 0);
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
        this.headerPreview.TabStop = false;
        this.footerPreview.TabStop = false;
        this.AutoScaleMode = AutoScaleMode.Inherit;
        this.Controls.Add(this.tblMainLayout);
        this.Name = "HeaderFooterSettings";
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.footerPreview.ResumeLayout(false);
        this.headerPreview.ResumeLayout(false);
        this.tblMainLayout.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

    private System.ComponentModel.IContainer components;
    private TableLayoutPanel tblMainLayout;
    /// <summary>
    /// Each preview renders from pageSetup and printInfo through SetPageInfo; its bool selects
    /// header (true) or footer (false).
    /// </summary>
    private HeaderFooterPreview headerPreview;
    private Label lblHeader;
    /// <summary>
    /// Items must be Tuple&lt;string, string&gt;, because SelectHeaderFooter and the selection
    /// handler cast every item to that type.
    /// </summary>
    private ComboBox cmbHeader;
    private Button btnHeader;
    private Button btnFooter;
    private ComboBox cmbFooter;
    private Label lblFooter;
    private HeaderFooterPreview footerPreview;
    /// <summary>
    /// Toggling this box changes whether the presets are enabled; see OnDifferentOddCheckedChanged.
    /// </summary>
    private CheckBox chkDifferentOdd;
    private CheckBox chkDifferentFirst;
    private CheckBox chkScale;
    private CheckBox chkAlign;
}
