/*
 * Drives the header or footer page of a page-setup dialog: three rich-text editors for the left,
 * center and right sections, plus a toolbar that inserts field codes and pictures. Initialize must
 * run first; it stores the sheet and page setup, parses the existing code into the editors and
 * clones each section's picture into that editor's Tag. Typing and toolbar actions mark sections
 * dirty and act on whichever editor last took focus. ApplyToPageSetup validates the pictures,
 * rebuilds code from each dirty editor's formatted runs and copies the Tag pictures back.
 */
#pragma warning disable 1591
using System;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Printing;

internal class PageSetupHeaderFooterForm : UserControl
{
    /// <summary>
    /// Editor that the toolbar buttons act on. txt_GotFocus updates it, and ValidateSections moves
    /// it through all three editors, leaving it on the right one.
    /// </summary>
    private CellEditorTextBox currentEditor;
    private GrapeCity.Spreadsheet.Printing.IPageSetup pageSetup;
    private Worksheet sheet;
    /// <summary>
    /// Set by ApplyToPageSetup so that ValidateSections hides the hosting form after its picture
    /// checks; ValidateSections clears it once it has hidden a form.
    /// </summary>
    private bool hideOnValidate;
    /// <summary>
    /// Chooses between the header and footer members of the page setup, both when loading and when
    /// writing back.
    /// </summary>
    private bool isHeader;
    /// <summary>
    /// Per-section change flags. They are only ever set (see Dirty), and ApplyToPageSetup writes
    /// back only the sections whose flag is set.
    /// </summary>
    private bool leftDirty;
    private bool centerDirty;
    private bool rightDirty;
    private FarPoint.MultilingualResourcesManager resources;

    /// <summary>
    /// Produces the code text for one field by building a CodeFormatter for that code and taking
    /// its CenterCode; every toolbar insert goes through here.
    /// </summary>
    public static string FormatCode(IWorkbook wb, HeaderFooterParser.Codes code)
    {
        CodeFormatter parser = new CodeFormatter(wb, code);
        return parser.CenterCode;
    }

    public PageSetupHeaderFooterForm()
    {
        this.InitializeComponent();
        this.currentEditor = this.txtLeft;
    }

    private void LocalizeControls()
    {
        // FindForm returns null while the control has no parent form; the result is passed to the
        // localizer unchanged.
        System.Windows.Forms.Control parent = base.FindForm();

        this.resources = new FarPoint.MultilingualResourcesManager(typeof(PageSetupHeaderFooterForm));

        // Each text is looked up by key through the localizer, with the resource string as the
        // fallback text.
        tipsTool.SetToolTip(this.btnFont, Localizer.Instance.GetLocalizedText(parent, "FormatText.Tooltip", this.resources.GetString("FormatText")));
        tipsTool.SetToolTip(this.btnPageNumber, Localizer.Instance.GetLocalizedText(parent, "PageNumber.Tooltip", this.resources.GetString("InsertPageNumber")));
        tipsTool.SetToolTip(this.btnNumberOfPage, Localizer.Instance.GetLocalizedText(parent, "NumberOfPages.Tooltip", this.resources.GetString("InsertNumberOfPages")));
        tipsTool.SetToolTip(this.btnDate, Localizer.Instance.GetLocalizedText(parent, "Date.Tooltip", this.resources.GetString("InsertDate")));
        tipsTool.SetToolTip(this.btnTime, Localizer.Instance.GetLocalizedText(parent, "Time.Tooltip", this.resources.GetString("InsertTime")));
        tipsTool.SetToolTip(this.btnFilePath, Localizer.Instance.GetLocalizedText(parent, "FilePath.Tooltip", this.resources.GetString("InsertFilePath")));
        tipsTool.SetToolTip(this.btnFileName, Localizer.Instance.GetLocalizedText(parent, "FileName.Tooltip", this.resources.GetString("InsertFileName")));
        tipsTool.SetToolTip(this.btnSheetName, Localizer.Instance.GetLocalizedText(parent, "SheetName.Tooltip", this.resources.GetString("InsertSheetName")));
        tipsTool.SetToolTip(this.btnPicture, Localizer.Instance.GetLocalizedText(parent, "Picture.Tooltip", this.resources.GetString("InsertPicture")));
        tipsTool.SetToolTip(this.btnFormatPicture, Localizer.Instance.GetLocalizedText(parent, "FormatPicture.Tooltip", this.resources.GetString("FormatPicture")));

        this.lblLeft.Text = Localizer.Instance.GetLocalizedText(parent, "LeftSection", this.resources.GetString("lblLeftSection"));
        this.lblCenter.Text = Localizer.Instance.GetLocalizedText(parent, "CenterSection", this.resources.GetString("lblCenterSection"));
        this.lblRight.Text = Localizer.Instance.GetLocalizedText(parent, "RightSection", this.resources.GetString("lblRightSection"));
        this.lblDescription1.Text = Localizer.Instance.GetLocalizedText(parent, "Descriptions", this.resources.GetString("lblDescription1"));
    }

    /// <summary>
    /// Reaches the host RalraNo through the sheet's implementation. It is valid only after
    /// Initialize has set the sheet.
    /// </summary>
    private RalraNo HostSpread
    {
        get
        {
            return ((SpreadWorksheet2)(object)this.sheet).SheetView.RalraNo;
        }
    }

    private void LoadButtonImages()
    {
        var asm = typeof(RalraNo).Assembly;
        var factor = DPIUtils.ScaleFactor;
        // Icon edge in pixels: 16 scaled by the DPI factor and rounded away from zero, e.g. 1.0
        // gives 16, 1.25 gives 20, 1.5 gives 24, and 1.03125 gives 16.5, which rounds to 17.
        int size = (int)Math.Round(factor * 16f, MidpointRounding.AwayFromZero);
        this.btnFont.Image = DPIUtils.GetIcon(asm, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.FormatText.ico", size).ToBitmap();
        this.btnPageNumber.Image = DPIUtils.GetIcon(asm, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertPageNumber.ico", size).ToBitmap();
        this.btnNumberOfPage.Image = DPIUtils.GetIcon(asm, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertNumberOfPages.ico", size).ToBitmap();
        this.btnDate.Image = DPIUtils.GetIcon(asm, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertDate.ico", size).ToBitmap();
        this.btnTime.Image = DPIUtils.GetIcon(asm, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertTime.ico", size).ToBitmap();
        this.btnFilePath.Image = DPIUtils.GetIcon(asm, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertFilePath.ico", size).ToBitmap();
        this.btnFileName.Image = DPIUtils.GetIcon(asm, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertFileName.ico", size).ToBitmap();
        this.btnSheetName.Image = DPIUtils.GetIcon(asm, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertSheetName.ico", size).ToBitmap();
        this.btnPicture.Image = DPIUtils.GetIcon(asm, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertPicture.ico", size).ToBitmap();
        this.btnFormatPicture.Image = DPIUtils.GetIcon(asm, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.FormatPicture.ico", size).ToBitmap();
    }

    /// <summary>
    /// Loads one header or footer into the editors. fHeader picks header or footer members. The
    /// sheet must be stored before HostSpread is read, because HostSpread casts this.sheet.
    /// </summary>
    public void Initialize(Worksheet sheet, IPageSetup ps, bool fHeader = true)
    {
        this.LoadButtonImages();
        this.LocalizeControls();

        this.pageSetup = ps;
        this.isHeader = fHeader;
        this.sheet = sheet;

        // The three editors share a private RalraNo. When a host exists, it takes the host's
        // LegacyBehaviors, compatible features and theme; otherwise it is built with default
        // behaviors.
        RalraNo dialogSpread = new RalraNo(this.HostSpread != null ? this.HostSpread.LegacyBehaviors : default);
        if (this.HostSpread != null)
        {
            Workbook hostWorkbook = (Workbook)(object)this.HostSpread.AsWorkbook();
            Workbook dialogWorkbook = (Workbook)(object)dialogSpread.AsWorkbook();
            dialogWorkbook.CompatibleFeatures.CopyFrom(hostWorkbook.CompatibleFeatures);

            dialogSpread.AsWorkbook().ApplyTheme(this.HostSpread.AsWorkbook().Theme);
        }

        dialogSpread.SheetCount = 1;

        this.txtLeft.Spread = dialogSpread;
        this.txtCenter.Spread = dialogSpread;
        this.txtRight.Spread = dialogSpread;

        // The workbook's Normal style font becomes the base font of all three editors.
        GrapeCity.Spreadsheet.Font dialogSheetFont = this.sheet.Workbook.Styles.NormalStyle.Font;
        ((FarPoint.Win.Spread.CellType.IRichTextEditor)this.txtLeft).ApplyFont(dialogSheetFont, -2, 0);
        ((FarPoint.Win.Spread.CellType.IRichTextEditor)this.txtCenter).ApplyFont(dialogSheetFont, -2, 0);
        ((FarPoint.Win.Spread.CellType.IRichTextEditor)this.txtRight).ApplyFont(dialogSheetFont, -2, 0);

        // Only the selection alignment is set, and at this point the editors are still empty, so
        // the parsed text below is aligned accordingly.
        this.txtCenter.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Center;
        this.txtRight.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Right;

        // Reads the combined code for all three sections of the chosen header or footer, and
        // SectionLayoutParser splits it into the left, center and right editors.
        string code = ((GrapeCity.Spreadsheet.Printing.PageSetup)this.pageSetup).GetHeaderFooter(this.isHeader, false);
        SectionLayoutParser codeParser = new SectionLayoutParser(sheet.Workbook, this.txtLeft, this.txtCenter, this.txtRight, code, false);
        codeParser.ParseSection(HeaderFooterParser.Section.All);

        // Each picture is cloned into the editor's Tag, which replaces the 0/1/2 designer Tags, so
        // dialog edits change only the copy until ApplyToPageSetup copies it back. A missing
        // picture leaves the Tag null.
        IGraphic picture = fHeader ? ps.LeftHeaderPicture : ps.LeftFooterPicture;
        this.txtLeft.Tag = picture == null ? null : ((GrapeCity.CalcEngine.ICloneable<IGraphic>)picture).Clone();
        picture = fHeader ? ps.CenterHeaderPicture : ps.CenterFooterPicture;
        this.txtCenter.Tag = picture == null ? null : ((GrapeCity.CalcEngine.ICloneable<IGraphic>)picture).Clone();
        picture = fHeader ? ps.RightHeaderPicture : ps.RightFooterPicture;
        this.txtRight.Tag = picture == null ? null : ((GrapeCity.CalcEngine.ICloneable<IGraphic>)picture).Clone();

        this.btnFont.Click += new EventHandler(this.FormatText);
        this.btnPageNumber.Click += new EventHandler(this.InsertPageNumber);
        this.btnNumberOfPage.Click += new EventHandler(this.InsertNumberOfPages);
        this.btnDate.Click += new EventHandler(this.InsertDate);
        this.btnTime.Click += new EventHandler(this.InsertTime);
        this.btnFilePath.Click += new EventHandler(this.InsertFilePath);
        this.btnFileName.Click += new EventHandler(this.InsertFileName);
        this.btnSheetName.Click += new EventHandler(this.InsertSheetName);
        this.btnPicture.Click += new EventHandler(this.InsertPicture);
        this.btnFormatPicture.Click += new EventHandler(this.FormatPicture);

        this.txtLeft.GotFocus += new EventHandler(this.txt_GotFocus);
        this.txtCenter.GotFocus += new EventHandler(this.txt_GotFocus);
        this.txtRight.GotFocus += new EventHandler(this.txt_GotFocus);

        // TextChanged is hooked only after the parsed text has been loaded, so the initial load
        // does not mark any section dirty.
        this.txtLeft.TextChanged += new EventHandler(this.text_TextChanged);
        this.txtCenter.TextChanged += new EventHandler(this.text_TextChanged);
        this.txtRight.TextChanged += new EventHandler(this.text_TextChanged);

        // The left section starts focused with all text selected. Format Picture is enabled only
        // when the text holds a picture code and the Tag holds a picture.
        this.currentEditor = this.txtLeft;
        this.SetFocus(this.currentEditor);
        this.currentEditor.SelectAll();
        // Format Picture needs both a picture code in the text and a Tag picture with a positive
        // width and height.
        this.btnFormatPicture.Enabled = this.IsPictureExist(this.currentEditor.Text) && this.IsPictureExit(this.currentEditor);
    }

    /// <summary>
    /// Writes the edited sections into ps. It returns without writing anything when ps is null or
    /// no section is dirty; clean sections keep their code and picture as they were.
    /// </summary>
    public void ApplyToPageSetup(IPageSetup ps)
    {
        // Raised before ValidateSections so that validation, after prompting for missing pictures,
        // hides the hosting form.
        this.hideOnValidate = true;
        if (ps == null || !this.ValidateSections())
        {
            return;
        }
        if (!this.leftDirty && !this.centerDirty && !rightDirty)
        {
            return;
        }

        if (this.isHeader)
        {
            if (this.leftDirty)
            {
                // Code is rebuilt from the editor's runs so that font formatting becomes codes.
                // The picture is then copied only if the text still holds a picture code and the
                // Tag picture has a positive size; otherwise the page setup's picture is reset.
                ps.LeftHeader = this.GetCodeFromRichTextBox(ref this.txtLeft);

                if (this.IsPictureExist(this.txtLeft.Text))
                {
                    IGraphic newPic = this.txtLeft.Tag as IGraphic;
                    if (newPic != null && newPic.Width > 0 && newPic.Height > 0)
                        CopyPicture(ps.LeftHeaderPicture, newPic);
                    else
                        ps.LeftHeaderPicture.Reset();
                }
                else
                    ps.LeftHeaderPicture.Reset();
            }
            if (this.centerDirty)
            {
                ps.CenterHeader = this.GetCodeFromRichTextBox(ref this.txtCenter);

                if (this.IsPictureExist(this.txtCenter.Text))
                {
                    IGraphic newPic = this.txtCenter.Tag as IGraphic;
                    if (newPic != null && newPic.Width > 0 && newPic.Height > 0)
                        CopyPicture(ps.CenterHeaderPicture, newPic);
                    else
                        ps.CenterHeaderPicture.Reset();
                }
                else
                    ps.CenterHeaderPicture.Reset();
            }
            if (this.rightDirty)
            {
                ps.RightHeader = this.GetCodeFromRichTextBox(ref this.txtRight);

                if (this.IsPictureExist(this.txtRight.Text))
                {
                    IGraphic newPic = this.txtRight.Tag as IGraphic;
                    if (newPic != null && newPic.Width > 0 && newPic.Height > 0)
                        CopyPicture(ps.RightHeaderPicture, newPic);
                    else
                        ps.RightHeaderPicture.Reset();
                }
                else
                    ps.RightHeaderPicture.Reset();
            }
        }
        else
        {
            // Footer branch: the same per-section rules as the header branch, applied to the
            // footer members.
            if (this.leftDirty)
            {
                ps.LeftFooter = this.GetCodeFromRichTextBox(ref this.txtLeft);

                if (this.IsPictureExist(this.txtLeft.Text))
                {
                    IGraphic newPic = this.txtLeft.Tag as IGraphic;
                    if (newPic != null && newPic.Width > 0 && newPic.Height > 0)
                        CopyPicture(ps.LeftFooterPicture, newPic);
                    else
                        ps.LeftFooterPicture.Reset();
                }
                else
                    ps.LeftFooterPicture.Reset();
            }
            if (this.centerDirty)
            {
                ps.CenterFooter = this.GetCodeFromRichTextBox(ref this.txtCenter);

                if (this.IsPictureExist(this.txtCenter.Text))
                {
                    IGraphic newPic = this.txtCenter.Tag as IGraphic;
                    if (newPic != null && newPic.Width > 0 && newPic.Height > 0)
                        CopyPicture(ps.CenterFooterPicture, newPic);
                    else
                        ps.CenterFooterPicture.Reset();
                }
                else
                    ps.CenterFooterPicture.Reset();
            }
            if (this.rightDirty)
            {
                ps.RightFooter = this.GetCodeFromRichTextBox(ref this.txtRight);

                if (this.IsPictureExist(this.txtRight.Text))
                {
                    IGraphic newPic = this.txtRight.Tag as IGraphic;
                    if (newPic != null && newPic.Width > 0 && newPic.Height > 0)
                        CopyPicture(ps.RightFooterPicture, newPic);
                    else
                        ps.RightFooterPicture.Reset();
                }
                else
                    ps.RightFooterPicture.Reset();
            }
        }
        // Cleared here as well, because ValidateSections clears the flag only when it finds a form
        // to hide.
        this.hideOnValidate = false;
    }

    /// <summary>
    /// Runs on every edit: it marks the section dirty and refreshes Format Picture using both the
    /// text's picture code and the Tag picture.
    /// </summary>
    private void text_TextChanged(object sender, EventArgs e)
    {
        CellEditorTextBox txt = (CellEditorTextBox)sender;
        bool flagText = IsPictureExist(txt.Text);
        this.btnFormatPicture.Enabled = (flagText && this.IsPictureExit(txt));
        this.Dirty(txt);
    }

    /// <summary>
    /// Compares by reference against the three editors, so any other text box sets no flag. The
    /// flags are ORed, so an edit never clears a flag set earlier.
    /// </summary>
    private void Dirty(CellEditorTextBox textBox)
    {
        this.leftDirty |= textBox == this.txtLeft;
        this.centerDirty |= textBox == this.txtCenter;
        this.rightDirty |= textBox == this.txtRight;
    }

    /// <summary>
    /// Makes the focused editor the toolbar target and selects its text. Here Format Picture
    /// depends only on the Tag picture and not on the text's picture code.
    /// </summary>
    private void txt_GotFocus(object sender, EventArgs e)
    {
        this.currentEditor = (CellEditorTextBox)sender;
        this.currentEditor.SelectAll();
        this.btnFormatPicture.Enabled = this.IsPictureExit(this.currentEditor);
    }

    /// <summary>
    /// The picture dialog starts from the section's Tag picture. On OK the result is copied into
    /// that same Tag object, so the Tag reference stays the same.
    /// </summary>
    private void FormatPicture(object sender, EventArgs e)
    {
        PictureFormatDialog dlg = new PictureFormatDialog(this.HostSpread);
        dlg.LoadGraphic((IGraphic)this.currentEditor.Tag);

        if (dlg.ShowDialog() == DialogResult.OK && dlg.Graphic != null)
        {
            CopyPicture((IGraphic)this.currentEditor.Tag, dlg.Graphic);
            Dirty(this.currentEditor);
            this.SetFocus(this.currentEditor);
        }
    }

    /// <summary>
    /// Case by case: if the Tag already holds a sized picture, a text that also has a picture code
    /// needs a confirmation (Cancel stops here), and a text without one just gets the code inserted
    /// again, reusing the picture without a file dialog. In every other case a file is chosen.
    /// Choosing a file inserts the code when it is missing and sets the Tag picture's Filename;
    /// cancelling strips picture handling from a non-empty text as shown below.
    /// </summary>
    private void InsertPicture(object sender, EventArgs e)
    {
        CellEditorTextBox textBox = this.currentEditor;
        bool flagText = IsPictureExist(textBox.Text);

        if (IsPictureExit(textBox))
            if (flagText)
            {
                PictureChangeConfirmDialog confirmDlg = new PictureChangeConfirmDialog(this.HostSpread, this.isHeader);
                if (confirmDlg.ShowDialog(base.FindForm()) == DialogResult.Cancel)
                {
                    return;
                }
            }
            else
            {
                textBox.SelectedText = PageSetupHeaderFooterForm.FormatCode(this.sheet.Workbook, HeaderFooterParser.Codes.Picture);
                return;
            }

        OpenFileDialog dlg = new OpenFileDialog()
        {
            Filter = "All Pictures(*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;*.wmz;*.tif;*.tiff)|*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;*.wmz;*.tif;*.tiff"
        };
        if (dlg.ShowDialog() == DialogResult.OK)
        {
            if (!flagText)
                textBox.SelectedText = PageSetupHeaderFooterForm.FormatCode(this.sheet.Workbook, HeaderFooterParser.Codes.Picture);

            IGraphic pic = textBox.Tag as IGraphic;
            // The file name is stored only when the Tag holds an IGraphic. A null Tag, or one
            // still holding a designer int, keeps no file name.
            if (pic != null)
                pic.Filename = dlg.FileName;
        }
        else if (!string.IsNullOrEmpty(this.currentEditor.Text))
        {
            // The parser needs a section marker, so "&L", "&C" or "&R" is added before the text.
            // For example, a center text "Logo" is parsed as "&CLogo", and CenterCode is read
            // back.
            string text = (textBox == this.txtLeft ? "&L" : (textBox == this.txtCenter ? "&C" : "&R")) + textBox.Text;

            HeaderFooterTextParser parser = new HeaderFooterTextParser(this.sheet.Workbook, text, true);
            parser.ParseSection(HeaderFooterParser.Section.All);

            // When the parsed text had a picture code, the Tag picture is reset. The editor text
            // is then replaced with the code for the matching section that the parser returns.
            if (parser.IsPictureExist)
            {
                //remove picture
                IGraphic pic = textBox.Tag as IGraphic;
                if (pic != null)
                    pic.Reset();
            }

            textBox.Text = textBox == this.txtLeft ? parser.LeftCode : (textBox == this.txtCenter ? parser.CenterCode : parser.RightCode);
        }

        // Marks the section dirty even when the file dialog was cancelled.
        this.SetFocus(textBox);
        Dirty(textBox);
    }

    private void InsertSheetName(object sender, EventArgs e)
    {
        this.currentEditor.SelectedText = FormatCode(this.sheet.Workbook, HeaderFooterParser.Codes.SheetName);
        this.SetFocus(this.currentEditor);
        Dirty(this.currentEditor);
    }

    private void InsertFileName(object sender, EventArgs e)
    {
        this.currentEditor.SelectedText = FormatCode(this.sheet.Workbook, HeaderFooterParser.Codes.FileName);
        this.SetFocus(this.currentEditor);
        Dirty(this.currentEditor);
    }

    private void InsertFilePath(object sender, EventArgs e)
    {
        // Inserts the file-path code and then the file-name code, one after the other, at the
        // caret.
        this.currentEditor.SelectedText = FormatCode(this.sheet.Workbook, HeaderFooterParser.Codes.FilePath);
        this.currentEditor.SelectedText = FormatCode(this.sheet.Workbook, HeaderFooterParser.Codes.FileName);
        this.SetFocus(this.currentEditor);
        Dirty(this.currentEditor);
    }

    private void InsertTime(object sender, EventArgs e)
    {
        this.currentEditor.SelectedText = FormatCode(this.sheet.Workbook, HeaderFooterParser.Codes.CurrentTime);
        this.SetFocus(this.currentEditor);
        Dirty(this.currentEditor);
    }

    private void InsertDate(object sender, EventArgs e)
    {
        this.currentEditor.SelectedText = FormatCode(this.sheet.Workbook, HeaderFooterParser.Codes.CurrentDate);
        this.SetFocus(this.currentEditor);
        Dirty(this.currentEditor);
    }

    private void InsertPageNumber(object sender, EventArgs e)
    {
        this.currentEditor.SelectedText = FormatCode(this.sheet.Workbook, HeaderFooterParser.Codes.PageNumber);
        this.SetFocus(this.currentEditor);
        Dirty(this.currentEditor);
    }

    private void InsertNumberOfPages(object sender, EventArgs e)
    {
        this.currentEditor.SelectedText = FormatCode(this.sheet.Workbook, HeaderFooterParser.Codes.Pages);
        this.SetFocus(this.currentEditor);
        Dirty(this.currentEditor);
    }

    /// <summary>
    /// Does nothing when the control is not on a form. Otherwise it activates the editor, collapses
    /// the selection and puts the caret back where it was before activation.
    /// </summary>
    private void SetFocus(CellEditorTextBox ctl)
    {
        System.Windows.Forms.Form form = FindForm();
        if (form != null)
        {
            int selection = ctl.CaretPosition;
            form.ActiveControl = ctl;
            ctl.SelectionLength = 0;

            //focus move to another control, this control perform validation
            //but form's activecontrol is not textbox, so default scroll to caret position
            //scroll to selection start
            ctl.CaretPosition = selection;
        }
    }

    /// <summary>
    /// The selection is saved before the format dialog and restored after SetFocus, because
    /// SetFocus sets SelectionLength to 0 and would otherwise drop the selection.
    /// </summary>
    private void FormatText(object sender, EventArgs e)
    {
        int start = this.currentEditor.SelectionStart;
        int length = this.currentEditor.SelectionLength;
        FarPoint.Win.Spread.Dialogs.BuiltInDialogs.FormatRichTextEditor(this.currentEditor, false, false);
        this.SetFocus(this.currentEditor);
        this.currentEditor.SelectionStart = start;
        this.currentEditor.SelectionLength = length;
        Dirty(this.currentEditor);
    }

    /// <summary>
    /// For each section whose text has a picture code but whose Tag has no usable picture,
    /// InsertPicture runs with that editor as the target, so the user picks a file or the picture
    /// code is dealt with on cancel. It returns true in every path.
    /// </summary>
    internal bool ValidateSections()
    {
        this.currentEditor = this.txtLeft;
        if (IsPictureExist(this.txtLeft.Text) && !IsPictureExit(this.txtLeft))
            InsertPicture(null, null);

        this.currentEditor = this.txtCenter;
        if (IsPictureExist(this.txtCenter.Text) && !IsPictureExit(this.txtCenter))
            InsertPicture(null, null);

        this.currentEditor = this.txtRight;
        if (IsPictureExist(this.txtRight.Text) && !IsPictureExit(this.txtRight))
            InsertPicture(null, null);

        if (this.hideOnValidate)
        {
            //close dialog
            System.Windows.Forms.Form form = base.FindForm();
            if (form != null)
            {
                this.hideOnValidate = false;
                form.Hide();
            }
        }
        return true;
    }

    /// <summary>
    /// The editor's rich text is split into formatted runs, and the font code of each run is
    /// written before its text. A run that is exactly "&amp;" is held back and written after the
    /// next run's font code, so it stays next to the following characters. For example, the runs
    /// "Page ", "&amp;", "P" give code(Page font) + "Page " + code(P font) + "&amp;P". A final
    /// parse returns CenterCode. With no sheet, the result is an empty string.
    /// </summary>
    private string GetCodeFromRichTextBox(ref SectionEditor textBox)
    {
        if (this.sheet == null)
            return "";
        StringBuilder sb = new StringBuilder();
        RichText rtf = RichTextBoxEx.GetRichText(textBox, false);
        int n = rtf.RunCount;
        string pendingAmpersand = "";
        for (int i = 0; i < n; ++i)
        {
            int index, length;
            GrapeCity.Spreadsheet.Font font;
            rtf.GetRun(i, out index, out length, out font);
            string runText = rtf.Text.Substring(index, length);

            if (runText == "&")
            {
                pendingAmpersand = runText;
            }
            else
            {
                CodeFormatter parser1 = new CodeFormatter(this.sheet.Workbook, ref font);
                string code1 = parser1.CenterCode;
                sb.Append(code1);
                sb.Append(pendingAmpersand);
                sb.Append(runText);
                pendingAmpersand = "";
            }
        }

        TextHeaderFooterParser parser = new TextHeaderFooterParser(this.sheet.Workbook, sb.ToString(), true);
        parser.ParseSection(HeaderFooterParser.Section.All);
        return parser.CenterCode;
    }

    /// <summary>
    /// An empty or null text counts as having no picture; any other text is parsed to look for a
    /// picture code. this.sheet must already be set.
    /// </summary>
    private bool IsPictureExist(string text)
    {
        if (string.IsNullOrEmpty(text))
            return false;

        HeaderFooterTextParser parser = new HeaderFooterTextParser(this.sheet.Workbook, text, false);
        parser.ParseSection(HeaderFooterParser.Section.All);
        return parser.IsPictureExist;
    }

    /// <summary>
    /// True only when the Tag is an IGraphic with a positive width and height. The designer's int
    /// Tags and null both give false.
    /// </summary>
    private bool IsPictureExit(CellEditorTextBox textBox)
    {
        IGraphic pic = textBox.Tag as IGraphic;
        return pic != null && pic.Width > 0 && pic.Height > 0;
    }

    /// <summary>
    /// Nothing happens when source is null or equals target. A source without a filename, or with a
    /// width or height below 1, resets target.
    /// </summary>
    internal static void CopyPicture(IGraphic target, IGraphic source)
    {
        if (source == null || (target != null && target.Equals(source)))
            return;

        var filename = source.Filename;
        if (filename == null || source.Width < 1 || source.Height < 1)
        {
            target.Reset();
            return;
        }

        // Filename is assigned only when it differs, ignoring case, and it is written before the
        // crop and size values so that the source's values are the last ones written.
        if (!string.Equals(target.Filename, filename, StringComparison.OrdinalIgnoreCase))
            target.Filename = filename;
        target.CropBottom = source.CropBottom;
        target.CropLeft = source.CropLeft;
        target.CropRight = source.CropRight;
        target.CropTop = source.CropTop;
        target.Width = source.Width;
        target.Height = source.Height;
        target.ColorType = source.ColorType;
        target.Brightness = source.Brightness;
        target.Contrast = source.Contrast;
        target.LockAspectRatio = source.LockAspectRatio;
        target.RelativeOriginalSize = source.RelativeOriginalSize;
        target.AlternateText = source.AlternateText;
    }

    /// <summary>
    /// Returns null when the graphic is not an IMedia, has no data, or its data fails to load; load
    /// exceptions are swallowed.
    /// </summary>
    internal static System.Windows.Media.Imaging.BitmapSource ToBitmapSource(IGraphic pic)
    {
        System.Windows.Media.Imaging.BitmapSource bitmap = null;
        IMedia media = pic as IMedia;
        if (media != null && media.Data != null)
        {
            try
            {
                bitmap = LoadBitmap(media.Data, true);
            }
            catch
            {
            }
        }
        return bitmap;
    }

    /// <summary>
    /// The stream is rewound first, so it must be seekable. With copystream it is copied into a
    /// MemoryStream of the same length; otherwise the image reads the caller's stream directly.
    /// </summary>
    internal static System.Windows.Media.Imaging.BitmapImage LoadBitmap(System.IO.Stream st, bool copystream = true, bool freeze = true)
    {
        var img = new System.Windows.Media.Imaging.BitmapImage();
        st.Seek(0, System.IO.SeekOrigin.Begin);
        if (copystream)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream((int)st.Length);
            st.CopyTo(ms);
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            img.BeginInit();
            img.StreamSource = ms;
        }
        else
        {
            img.BeginInit();
            img.StreamSource = st;
        }
        // OnLoad decodes the whole image during EndInit, so the stream is no longer needed
        // afterwards. Freeze makes the WPF bitmap immutable and usable from other threads.
        img.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
        img.EndInit();
        if (freeze)
        {
            img.Freeze();
        }

        return img;
    }

    /// <summary>
    /// Disposing the components container also disposes the tooltip created in it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out a description row, a button row and the editor grid. In the button row, the 6-pixel
    /// columns 1, 4, 7 and 11 split the ten buttons into groups: format; page number and count;
    /// date and time; path, file and sheet; picture and format picture. The editors' 0/1/2 Tags are
    /// replaced in Initialize.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.tipsTool = new System.Windows.Forms.ToolTip(this.components);
        this.tblMainLayout = new System.Windows.Forms.TableLayoutPanel();
        this.lblDescription1 = new System.Windows.Forms.Label();
        this.tblButtonSettings = new System.Windows.Forms.TableLayoutPanel();
        this.btnFont = new System.Windows.Forms.Button();
        this.btnPageNumber = new System.Windows.Forms.Button();
        this.btnNumberOfPage = new System.Windows.Forms.Button();
        this.btnDate = new System.Windows.Forms.Button();
        this.btnTime = new System.Windows.Forms.Button();
        this.btnFilePath = new System.Windows.Forms.Button();
        this.btnFileName = new System.Windows.Forms.Button();
        this.btnSheetName = new System.Windows.Forms.Button();
        this.btnPicture = new System.Windows.Forms.Button();
        this.btnFormatPicture = new System.Windows.Forms.Button();
        this.tblSettings = new System.Windows.Forms.TableLayoutPanel();
        this.lblLeft = new System.Windows.Forms.Label();
        this.lblCenter = new System.Windows.Forms.Label();
        this.lblRight = new System.Windows.Forms.Label();
        this.txtLeft = new SectionEditor();
        this.txtCenter = new SectionEditor();
        this.txtRight = new SectionEditor();
        this.tblMainLayout.SuspendLayout();
        this.tblButtonSettings.SuspendLayout();
        this.tblSettings.SuspendLayout();
        this.SuspendLayout();
        //
        // tblMainLayout
        //
        this.tblMainLayout.AutoSize = true;
        this.tblMainLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMainLayout.ColumnCount = 1;
        this.tblMainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMainLayout.Controls.Add(this.lblDescription1, 0, 0);
        this.tblMainLayout.Controls.Add(this.tblButtonSettings, 0, 1);
        this.tblMainLayout.Controls.Add(this.tblSettings, 0, 2);
        this.tblMainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMainLayout.Location = new System.Drawing.Point(0, 0);
        this.tblMainLayout.Name = "tblMainLayout";
        this.tblMainLayout.RowCount = 4;
        this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMainLayout.TabIndex = 0;
        //
        // lblDescription1
        //
        this.lblDescription1.Margin = new System.Windows.Forms.Padding(2);
        this.lblDescription1.AutoSize = true;
        this.lblDescription1.Name = "lblDescription1";
        this.lblDescription1.TabIndex = 2;
        this.lblDescription1.Text = "To format text:  select the text, then choose the Format Text button.";
        //
        // tblButtonSettings
        //
        this.tblButtonSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
        this.tblButtonSettings.AutoSize = true;
        this.tblButtonSettings.ColumnCount = 14;
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6F));
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6F));
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6F));
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6F));
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtonSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtonSettings.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
        this.tblButtonSettings.Controls.Add(this.btnFont, 0, 0);
        this.tblButtonSettings.Controls.Add(this.btnPageNumber, 2, 0);
        this.tblButtonSettings.Controls.Add(this.btnNumberOfPage, 3, 0);
        this.tblButtonSettings.Controls.Add(this.btnDate, 5, 0);
        this.tblButtonSettings.Controls.Add(this.btnTime, 6, 0);
        this.tblButtonSettings.Controls.Add(this.btnFilePath, 8, 0);
        this.tblButtonSettings.Controls.Add(this.btnFileName, 9, 0);
        this.tblButtonSettings.Controls.Add(this.btnSheetName, 10, 0);
        this.tblButtonSettings.Controls.Add(this.btnPicture, 12, 0);
        this.tblButtonSettings.Controls.Add(this.btnFormatPicture, 13, 0);
        this.tblButtonSettings.Location = new System.Drawing.Point(107, 114);
        this.tblButtonSettings.Name = "tblButtonSettings";
        this.tblButtonSettings.RowCount = 1;
        this.tblButtonSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblButtonSettings.Size = new System.Drawing.Size(428, 38);
        this.tblButtonSettings.TabIndex = 1;
        //
        // btnFont
        //
        this.btnFont.Name = "btnFont";
        this.btnFont.Size = new System.Drawing.Size(32, 32);
        this.btnFont.TabIndex = 2;
        this.btnFont.UseVisualStyleBackColor = true;
        //
        // btnPageNumber
        //
        this.btnPageNumber.Location = new System.Drawing.Point(91, 3);
        this.btnPageNumber.Name = "btnPageNumber";
        this.btnPageNumber.Size = new System.Drawing.Size(32, 32);
        this.btnPageNumber.TabIndex = 3;
        this.btnPageNumber.UseVisualStyleBackColor = true;
        //
        // btnNumberOfPage
        //
        this.btnNumberOfPage.Location = new System.Drawing.Point(53, 3);
        this.btnNumberOfPage.Name = "btnNumberOfPage";
        this.btnNumberOfPage.Size = new System.Drawing.Size(32, 32);
        this.btnNumberOfPage.TabIndex = 4;
        this.btnNumberOfPage.UseVisualStyleBackColor = true;
        //
        // btnDate
        //
        this.btnDate.Location = new System.Drawing.Point(141, 3);
        this.btnDate.Name = "btnDate";
        this.btnDate.Size = new System.Drawing.Size(32, 32);
        this.btnDate.TabIndex = 5;
        this.btnDate.UseVisualStyleBackColor = true;
        //
        // btnTime
        //
        this.btnTime.Location = new System.Drawing.Point(179, 3);
        this.btnTime.Name = "btnTime";
        this.btnTime.Size = new System.Drawing.Size(32, 32);
        this.btnTime.TabIndex = 6;
        this.btnTime.UseVisualStyleBackColor = true;
        //
        // btnFilePath
        //
        this.btnFilePath.Location = new System.Drawing.Point(229, 3);
        this.btnFilePath.Name = "btnFilePath";
        this.btnFilePath.Size = new System.Drawing.Size(32, 32);
        this.btnFilePath.TabIndex = 7;
        this.btnFilePath.UseVisualStyleBackColor = true;
        //
        // btnFileName
        //
        this.btnFileName.Location = new System.Drawing.Point(267, 3);
        this.btnFileName.Name = "btnFileName";
        this.btnFileName.Size = new System.Drawing.Size(32, 32);
        this.btnFileName.TabIndex = 8;
        this.btnFileName.UseVisualStyleBackColor = true;
        //
        // btnSheetName
        //
        this.btnSheetName.Location = new System.Drawing.Point(305, 3);
        this.btnSheetName.Name = "btnSheetName";
        this.btnSheetName.Size = new System.Drawing.Size(32, 32);
        this.btnSheetName.TabIndex = 9;
        this.btnSheetName.UseVisualStyleBackColor = true;
        //
        // btnPicture
        //
        this.btnPicture.Location = new System.Drawing.Point(355, 3);
        this.btnPicture.Name = "btnPicture";
        this.btnPicture.Size = new System.Drawing.Size(32, 32);
        this.btnPicture.TabIndex = 10;
        this.btnPicture.UseVisualStyleBackColor = true;
        //
        // btnFormatPicture
        //
        this.btnFormatPicture.Location = new System.Drawing.Point(393, 3);
        this.btnFormatPicture.Name = "btnFormatPicture";
        this.btnFormatPicture.Size = new System.Drawing.Size(32, 32);
        this.btnFormatPicture.TabIndex = 11;
        this.btnFormatPicture.UseVisualStyleBackColor = true;
        //
        // tblSettings
        //
        this.tblSettings.AutoSize = true;
        this.tblSettings.ColumnCount = 3;
        this.tblSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this.tblSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
        this.tblSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
        this.tblSettings.Controls.Add(this.lblLeft, 0, 0);
        this.tblSettings.Controls.Add(this.lblCenter, 1, 0);
        this.tblSettings.Controls.Add(this.lblRight, 2, 0);
        this.tblSettings.Controls.Add(this.txtLeft, 0, 1);
        this.tblSettings.Controls.Add(this.txtCenter, 1, 1);
        this.tblSettings.Controls.Add(this.txtRight, 2, 1);
        this.tblSettings.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblSettings.Name = "tblSettings";
        this.tblSettings.RowCount = 2;
        this.tblSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSettings.TabIndex = 12;
        //
        // lblLeft
        //
        this.lblLeft.AutoSize = true;
        this.lblLeft.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblLeft.Location = new System.Drawing.Point(0, 0);
        this.lblLeft.Margin = new System.Windows.Forms.Padding(0, 3, 3, 2);
        this.lblLeft.Name = "lblLeft";
        this.lblLeft.Size = new System.Drawing.Size(65, 13);
        this.lblLeft.TabIndex = 13;
        this.lblLeft.Text = "Left section:";
        this.lblLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lblCenter
        //
        this.lblCenter.AutoSize = true;
        this.lblCenter.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblCenter.Location = new System.Drawing.Point(207, 0);
        this.lblCenter.Margin = new System.Windows.Forms.Padding(0, 3, 3, 2);
        this.lblCenter.Name = "lblCenter";
        this.lblCenter.Size = new System.Drawing.Size(78, 13);
        this.lblCenter.TabIndex = 15;
        this.lblCenter.Text = "Center section:";
        this.lblCenter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lblRight
        //
        this.lblRight.AutoSize = true;
        this.lblRight.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblRight.Location = new System.Drawing.Point(415, 0);
        this.lblRight.Margin = new System.Windows.Forms.Padding(0, 3, 3, 2);
        this.lblRight.Name = "lblRight";
        this.lblRight.Size = new System.Drawing.Size(72, 13);
        this.lblRight.TabIndex = 17;
        this.lblRight.Text = "Right section:";
        this.lblRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // txtLeft
        //
        this.txtLeft.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
        this.txtLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtLeft.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtLeft.Name = "txtLeft";
        this.txtLeft.Size = new System.Drawing.Size(202, 98);
        this.txtLeft.TabIndex = 14;
        this.txtLeft.Text = "";
        this.txtLeft.Tag = 0;
        //
        // txtCenter
        //
        this.txtCenter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtCenter.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
        this.txtCenter.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtCenter.Name = "txtCenter";
        this.txtCenter.Size = new System.Drawing.Size(202, 98);
        this.txtCenter.TabIndex = 16;
        this.txtCenter.Text = "";
        this.txtCenter.Tag = 1;
        //
        // txtRight
        //
        this.txtRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtRight.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
        this.txtRight.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtRight.Name = "txtRight";
        this.txtRight.Size = new System.Drawing.Size(202, 98);
        this.txtRight.TabIndex = 18;
        this.txtRight.Text = "";
        this.txtRight.Tag = 2;
        //
        // PageSetupHeaderFooterForm
        //
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.tblMainLayout);
        this.Name = "PageSetupHeaderFooterForm";
        this.Text = "PageSetupHeaderFooterForm";
        this.tblMainLayout.ResumeLayout(false);
        this.tblMainLayout.PerformLayout();
        this.tblButtonSettings.ResumeLayout(false);
        this.tblSettings.ResumeLayout(false);
        this.tblSettings.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolTip tipsTool;
    private System.Windows.Forms.TableLayoutPanel tblMainLayout;
    private System.Windows.Forms.TableLayoutPanel tblSettings;
    private System.Windows.Forms.Label lblLeft;
    private System.Windows.Forms.Label lblCenter;
    private System.Windows.Forms.Label lblRight;
    private System.Windows.Forms.TableLayoutPanel tblButtonSettings;
    private System.Windows.Forms.Button btnFont;
    private System.Windows.Forms.Button btnPageNumber;
    private System.Windows.Forms.Button btnNumberOfPage;
    private System.Windows.Forms.Button btnDate;
    private System.Windows.Forms.Button btnTime;
    private System.Windows.Forms.Button btnFilePath;
    private System.Windows.Forms.Button btnFileName;
    private System.Windows.Forms.Button btnPicture;
    private System.Windows.Forms.Button btnFormatPicture;
    private System.Windows.Forms.Button btnSheetName;
    /// <summary>
    /// The section editors: code is parsed into them in Initialize and rebuilt from them in
    /// GetCodeFromRichTextBox, and each one's Tag holds its section's picture copy.
    /// </summary>
    private SectionEditor txtRight;
    private SectionEditor txtCenter;
    private SectionEditor txtLeft;
    private System.Windows.Forms.Label lblDescription1;
}
#pragma warning restore 1591
