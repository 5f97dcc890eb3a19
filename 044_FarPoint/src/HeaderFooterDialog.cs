/*
 * A WinForms user control for editing one header or one footer of a worksheet's page setup, split
 * into left, center and right rich-text editors. LoadFromPageSetup must run first. It sets up a
 * private one-sheet workbook for the editors, parses the stored header or footer string into them,
 * and puts a clone of each section's picture into that editor's Tag. It also wires the toolbar and
 * editor events. Toolbar buttons insert field codes from BuildCode at the caret of the editor that
 * last had focus, and every edit flags its section. ApplyToPageSetup calls CommitEdits, turns each
 * flagged editor's formatted runs back into a code string with GetSectionCode, and then copies or
 * resets that section's picture on the target page setup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using System.Windows.Media.Imaging;
using FarPoint.Win.DPISupporting;
using System.Reflection;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using Font = GrapeCity.Spreadsheet.Font;
using Size = System.Drawing.Size;

using Workbook = GrapeCity.Spreadsheet.Workbook;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using PageSetup = GrapeCity.Spreadsheet.Printing.PageSetup;
using IPageSetup = GrapeCity.Spreadsheet.Printing.IPageSetup;

internal class HeaderFooterDialog : UserControl
{
    #region 静的メソッド
    /// <summary>
    /// 指定したコードのヘッダー/フッター文字列を返す
    /// </summary>
    public static string BuildCode(IWorkbook workbook, HeaderFooterParser.Codes c)
    {
        // The code comes from the parser's CenterCode, so the same text is inserted into whichever
        // of the three editors is current.
        FontToCodeParser parser = new FontToCodeParser(workbook, c);
        return parser.CenterCode;
    }

    #endregion
    #region フィールド
    /// <summary>
    /// The editor that the toolbar handlers act on. It starts as txtLeft and follows
    /// OnSectionGotFocus. CommitEdits moves it through all three editors and leaves it on txtRight.
    /// </summary>
    DropDownFormulaTextBox currentEditor;//現在入力中のヘッダー/フッダーのテキストボックス(continuous input)

    private IPageSetup pageSetup;
    private Worksheet worksheet;
    /// <summary>
    /// Set by ApplyToPageSetup just before CommitEdits so that CommitEdits hides the owning form;
    /// CommitEdits clears it when it finds a form.
    /// </summary>
    private bool hideOnCommit;
    /// <summary>
    /// Chooses the header or footer properties in LoadFromPageSetup and ApplyToPageSetup, and is
    /// passed to PictureChangeConfirmDialog.
    /// </summary>
    private bool isHeader;
    /// <summary>
    /// Per-section change flags, set only through MarkSectionChanged with |=, so once true they
    /// stay true; nothing in this class clears them. ApplyToPageSetup writes only the flagged
    /// sections.
    /// </summary>
    private bool leftChanged;
    private bool centerChanged;
    private bool rightChanged;
    private MultilingualResourcesManager resources;
    #endregion
    #region 初期化
    public HeaderFooterDialog()
    {
        InitializeComponent();
        // Gives the toolbar handlers a target before any editor has received focus.
        currentEditor = txtLeft;
    }

    /// <summary>
    /// Uses FindForm, so it reads the owning form only once the control is placed on one. Each
    /// tooltip and label text comes from Localizer for that form, called with a key and a string
    /// from this class's resources.
    /// </summary>
    private void InitializeResources()
    {
        Form ownerForm = FindForm();

        resources = new MultilingualResourcesManager(typeof(HeaderFooterDialog));

        this.toolTip.SetToolTip((Control)btnFont, Localizer.Instance.GetLocalizedText(ownerForm, "FormatText.Tooltip", resources.GetString("FormatText")));
        this.toolTip.SetToolTip((Control)btnPageNumber, Localizer.Instance.GetLocalizedText(ownerForm, "PageNumber.Tooltip", resources.GetString("InsertPageNumber")));
        this.toolTip.SetToolTip((Control)btnNumberOfPage, Localizer.Instance.GetLocalizedText(ownerForm, "NumberOfPages.Tooltip", resources.GetString("InsertNumberOfPages")));
        this.toolTip.SetToolTip((Control)btnDate, Localizer.Instance.GetLocalizedText(ownerForm, "Date.Tooltip", resources.GetString("InsertDate")));
        this.toolTip.SetToolTip((Control)btnTime, Localizer.Instance.GetLocalizedText(ownerForm, "Time.Tooltip", resources.GetString("InsertTime")));
        this.toolTip.SetToolTip((Control)btnFilePath, Localizer.Instance.GetLocalizedText(ownerForm, "FilePath.Tooltip", resources.GetString("InsertFilePath")));
        this.toolTip.SetToolTip((Control)btnFileName, Localizer.Instance.GetLocalizedText(ownerForm, "FileName.Tooltip", resources.GetString("InsertFileName")));
        this.toolTip.SetToolTip((Control)btnSheetName, Localizer.Instance.GetLocalizedText(ownerForm, "SheetName.Tooltip", resources.GetString("InsertSheetName")));
        this.toolTip.SetToolTip((Control)btnPicture, Localizer.Instance.GetLocalizedText(ownerForm, "Picture.Tooltip", resources.GetString("InsertPicture")));
        this.toolTip.SetToolTip((Control)btnFormatPicture, Localizer.Instance.GetLocalizedText(ownerForm, "FormatPicture.Tooltip", resources.GetString("FormatPicture")));

        lblLeft.Text = Localizer.Instance.GetLocalizedText(ownerForm,"LeftSection",resources.GetString("lblLeftSection"));
        lblCenter.Text = Localizer.Instance.GetLocalizedText(ownerForm,"CenterSection",resources.GetString("lblCenterSection"));
        lblRight.Text = Localizer.Instance.GetLocalizedText(ownerForm,"RightSection",resources.GetString("lblRightSection"));
        lblDescription1.Text = Localizer.Instance.GetLocalizedText(ownerForm,"Descriptions", resources.GetString("lblDescription1"));

    }

    RalraNo OwnerSpread
    {
        // Valid only after LoadFromPageSetup has assigned worksheet, and only if that worksheet is
        // a SpreadWorksheetAdapter; otherwise the cast or the ActiveView access throws.
        get { return ((SpreadWorksheetAdapter)worksheet).ActiveView.RalraNo; }
    }

    void LoadButtonImages()
    {
        Assembly assem = typeof(RalraNo).Assembly;
        var scale = DPIUtils.ScaleFactor;
        // Icons are 16 pixels scaled by the DPI factor, with halves rounded up. For example, a
        // factor of 1.5 gives 24, and a factor of 1.03125 gives 16.5, which becomes 17.
        int size = (int)Math.Round(scale * 16, MidpointRounding.AwayFromZero);
    
        btnFont.Image = DPIUtils.GetIcon(assem, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.FormatText.ico", size).ToBitmap();
        btnPageNumber.Image = DPIUtils.GetIcon(assem, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertPageNumber.ico", size).ToBitmap();
        btnNumberOfPage.Image = DPIUtils.GetIcon(assem, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertNumberOfPages.ico", size).ToBitmap();
        btnDate.Image = DPIUtils.GetIcon(assem, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertDate.ico", size).ToBitmap();
        btnTime.Image = DPIUtils.GetIcon(assem, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertTime.ico", size).ToBitmap();
        btnFilePath.Image = DPIUtils.GetIcon(assem, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertFilePath.ico", size).ToBitmap();
        btnFileName.Image = DPIUtils.GetIcon(assem, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertFileName.ico", size).ToBitmap();
        btnSheetName.Image = DPIUtils.GetIcon(assem, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertSheetName.ico", size).ToBitmap();
        btnPicture.Image = DPIUtils.GetIcon(assem, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.InsertPicture.ico", size).ToBitmap();
        btnFormatPicture.Image = DPIUtils.GetIcon(assem, "FarPoint.Win.Spread.SpreadResources.Dialogs.PageSetupHeaderFooter.FormatPicture.ico", size).ToBitmap();
    }

    /// <summary>各種情報設定</summary>
    public void LoadFromPageSetup(Worksheet sheet, IPageSetup setup, bool header = true)
    {
        // 起動前に全ボタン画像初期化
        LoadButtonImages();

        // Initialize resource
        InitializeResources();

        // 各プロパティに値をセットする
        pageSetup = setup;
        // worksheet must be assigned before the private workbook is created on the next line,
        // because OwnerSpread reads it.
        isHeader = header;
        worksheet = sheet;

        // RalraNoの作成
        RalraNo cc = new RalraNo(OwnerSpread.LegacyBehaviors);

        // Copies the owning workbook's compatible features and theme into the private workbook, so
        // the editors' workbook matches those settings.
        if (OwnerSpread != null)
        {
            Workbook parent_workbook = (Workbook)OwnerSpread.AsWorkbook();
            Workbook cc_workbook = (Workbook)cc.AsWorkbook();
            cc_workbook.CompatibleFeatures.CopyFrom(parent_workbook.CompatibleFeatures);
            cc.AsWorkbook().ApplyTheme(OwnerSpread.AsWorkbook().Theme);
        }

        // All three editors share this single-sheet workbook.
        cc.SheetCount = 1;
        this.txtLeft.Spread = cc;
        this.txtCenter.Spread = cc;
        this.txtRight.Spread = cc;
        // Each editor gets the workbook's Normal-style font before the stored header or footer is
        // parsed into it.
        Font normalFont = this.worksheet.Workbook.Styles.NormalStyle.Font;
        ((IRichTextEditor)txtLeft).ApplyFont(normalFont, -2, 0);
        ((IRichTextEditor)txtCenter).ApplyFont(normalFont, -2, 0);
        ((IRichTextEditor)txtRight).ApplyFont(normalFont, -2, 0);
        // Center and right text take the alignment of their print position; the left editor keeps
        // the default.
        txtCenter.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Center;
        txtRight.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Right;

        // 変数初期化
        var header_footer = ((PageSetup)pageSetup).GetHeaderFooter(isHeader, false);
        // GetHeaderFooter returns the stored header or footer depending on isHeader. Parsing with
        // Section.All fills all three editors in one pass.
        HeaderFooterParser cp = new RichTextHeaderFooterParser2(sheet.Workbook, txtLeft, txtCenter, txtRight, header_footer, false);
        cp.ParseSection(HeaderFooterParser.Section.All);

        //LeftPicture等の状態を保持するため一時的に入れておく
        GrapeCity.Spreadsheet.IGraphic af = header ? setup.LeftHeaderPicture : setup.LeftFooterPicture;
        // Tag holds a clone of the section's picture, made through ICloneable, or null when there
        // is none. Format Picture and Insert Picture change only this clone. The page setup's
        // picture changes only when ApplyToPageSetup copies the clone back.
        txtLeft.Tag = af != null ? ((ICloneable<GrapeCity.Spreadsheet.IGraphic>)af).Clone() : null;
        af = header ? setup.CenterHeaderPicture : setup.CenterFooterPicture;
        txtCenter.Tag = af != null ? ((ICloneable<GrapeCity.Spreadsheet.IGraphic>)af).Clone() : null;
        af = header ? setup.RightHeaderPicture : setup.RightFooterPicture;
        txtRight.Tag = af != null ? ((ICloneable<GrapeCity.Spreadsheet.IGraphic>)af).Clone() : null;

        //ボタンのクリックイベントを追加
        btnFont.Click += OnFormatTextClick;
        // Each insert handler writes at currentEditor's caret, then restores focus and flags that
        // section.
        btnPageNumber.Click += OnInsertPageNumberClick;
        btnNumberOfPage.Click += OnInsertNumberOfPagesClick;
        btnDate.Click += OnInsertDateClick;
        btnTime.Click += OnInsertTimeClick;
        btnFilePath.Click += OnInsertFilePathClick;
        btnFileName.Click += OnInsertFileNameClick;
        btnSheetName.Click += OnInsertSheetNameClick;
        btnPicture.Click += OnInsertPictureClick;
        btnFormatPicture.Click += OnFormatPictureClick;

        // GotFocus decides which editor the toolbar targets.
        txtLeft.GotFocus += OnSectionGotFocus;
        txtCenter.GotFocus += OnSectionGotFocus;
        txtRight.GotFocus += OnSectionGotFocus;
        // These handlers are attached after the stored text has been parsed in, so loading does
        // not flag any section as changed.
        txtLeft.TextChanged += OnSectionTextChanged;
        txtCenter.TextChanged += OnSectionTextChanged;
        txtRight.TextChanged += OnSectionTextChanged;

        currentEditor = txtLeft;
        RestoreFocus(currentEditor);
        currentEditor.SelectAll();
        // The Format Picture button starts enabled only when the left text holds a picture code
        // and its stored picture has a size.
        btnFormatPicture.Enabled = HasPictureCode(currentEditor.Text) && HasPicture(currentEditor);
    }

    /// <summary>OKボタン押下時に情報を格納する</summary>
    public void ApplyToPageSetup(IPageSetup ps)
    {
        // Must be set before CommitEdits runs, so that call hides the owning form.
        hideOnCommit = true;
        // each values to set
        if (ps == null || !CommitEdits() || (!leftChanged && !centerChanged && !rightChanged)) return;

        // Reached only when ps is non-null, CommitEdits returned true and at least one section is
        // flagged. Each flagged section gets its code from GetSectionCode. Its picture is copied
        // from the editor's Tag only when the text still holds a picture code and the Tag graphic
        // has positive width and height; otherwise the page-setup picture is reset. Sections that
        // are not flagged keep their existing text and picture.
        if (isHeader)
        {
            //フィールドに入力あり
            if (leftChanged)
            {
                ps.LeftHeader = GetSectionCode(ref txtLeft);
                if (HasPictureCode(txtLeft.Text))
                {
                    GrapeCity.Spreadsheet.IGraphic tmp1 = txtLeft.Tag as GrapeCity.Spreadsheet.IGraphic;
                    // Same width and height test as HasPicture, repeated on the Tag graphic.
                    if (tmp1 != null && tmp1.Width > 0 && tmp1.Height > 0)
                        CopyPicture(ps.LeftHeaderPicture, tmp1);
                    else
                        ps.LeftHeaderPicture.Reset();
                }
                else
                    ps.LeftHeaderPicture.Reset();
            }
            //フィールドに入力あり
            if (centerChanged)
            {
                ps.CenterHeader = GetSectionCode(ref txtCenter);
                if (HasPictureCode(txtCenter.Text))
                {
                    GrapeCity.Spreadsheet.IGraphic tmp2 = txtCenter.Tag as GrapeCity.Spreadsheet.IGraphic;
                    if (tmp2 != null && tmp2.Width > 0 && tmp2.Height > 0)
                        CopyPicture(ps.CenterHeaderPicture, tmp2);
                    else
                        ps.CenterHeaderPicture.Reset();
                }
                else
                    ps.CenterHeaderPicture.Reset();
            }
            //フィールドに入力あり
            if (rightChanged)
            {
                ps.RightHeader = GetSectionCode(ref txtRight);
                if (HasPictureCode(txtRight.Text))
                {
                    GrapeCity.Spreadsheet.IGraphic tmp3 = txtRight.Tag as GrapeCity.Spreadsheet.IGraphic;
                    if (tmp3 != null && tmp3.Width > 0 && tmp3.Height > 0)
                        CopyPicture(ps.RightHeaderPicture, tmp3);
                    else
                        ps.RightHeaderPicture.Reset();
                }
                else
                    ps.RightHeaderPicture.Reset();
            }
        }
        else
        {
            //フィールドに入力あり
            if (leftChanged)
            {
                // The footer branch follows the same rules as the header branch but writes the
                // footer properties.
                ps.LeftFooter = GetSectionCode(ref txtLeft);
                if (HasPictureCode(txtLeft.Text))
                {
                    GrapeCity.Spreadsheet.IGraphic tmp1 = txtLeft.Tag as GrapeCity.Spreadsheet.IGraphic;
                    if (tmp1 != null && tmp1.Width > 0 && tmp1.Height > 0)
                        CopyPicture(ps.LeftFooterPicture, tmp1);
                    else
                        ps.LeftFooterPicture.Reset();
                }
                else
                    ps.LeftFooterPicture.Reset();
            }
            //フィールドに入力あり
            if (centerChanged)
            {
                ps.CenterFooter = GetSectionCode(ref txtCenter);
                if (HasPictureCode(txtCenter.Text))
                {
                    GrapeCity.Spreadsheet.IGraphic tmp2 = txtCenter.Tag as GrapeCity.Spreadsheet.IGraphic;
                    if (tmp2 != null && tmp2.Width > 0 && tmp2.Height > 0)
                        CopyPicture(ps.CenterFooterPicture, tmp2);
                    else
                        ps.CenterFooterPicture.Reset();
                }
                else
                    ps.CenterFooterPicture.Reset();
            }
            //フィールドに入力あり
            if (rightChanged)
            {
                ps.RightFooter = GetSectionCode(ref txtRight);
                if (HasPictureCode(txtRight.Text))
                {
                    GrapeCity.Spreadsheet.IGraphic tmp3 = txtRight.Tag as GrapeCity.Spreadsheet.IGraphic;
                    if (tmp3 != null && tmp3.Width > 0 && tmp3.Height > 0)
                        CopyPicture(ps.RightFooterPicture, tmp3);
                    else
                        ps.RightFooterPicture.Reset();
                }
                else
                    ps.RightFooterPicture.Reset();
            }
        }
        // Cleared once all flagged sections have been written.
        hideOnCommit = false;
    }
    #endregion

    #region イベントハンドラ－Continuous Edit
    /// <summary>テキスト入力時に画像を削除する目印を付ける</summary>
    private void OnSectionTextChanged(object sender, EventArgs e)
    {
        DropDownFormulaTextBox tbox = (DropDownFormulaTextBox)sender;
        bool bsame = HasPictureCode(tbox.Text);
        // Format Picture is enabled only when the text still holds a picture code and the Tag
        // graphic has a size. For example, deleting the picture code disables the button even
        // though the Tag picture remains.
        btnFormatPicture.Enabled = bsame && HasPicture(tbox);

        // Any text change flags the section, including changes made by the insert handlers.
        MarkSectionChanged(tbox);
    }

    /// <summary>
    /// 変更されたセクションを記録する
    /// </summary>
    private void MarkSectionChanged(DropDownFormulaTextBox editor)
    {
        // OR-assignment keeps earlier flags. Only the flag of the editor passed in can switch on.
        leftChanged |= editor == txtLeft;
        centerChanged |= editor == txtCenter;
        rightChanged |= editor == txtRight;
    }

    private void OnSectionGotFocus(object sender, EventArgs e)
    {
        currentEditor = (DropDownFormulaTextBox)sender;
        currentEditor.SelectAll();
        // Unlike OnSectionTextChanged, this checks only the Tag graphic, not whether the text
        // holds a picture code.
        btnFormatPicture.Enabled = HasPicture(currentEditor);
    }

    private void OnFormatPictureClick(object sender, EventArgs e)
    {
        // The dialog receives the current editor's Tag graphic. The result goes only into that Tag
        // through CopyPicture, never directly into the page setup.
        PictureFormatDialog f = new PictureFormatDialog(OwnerSpread);
        f.m_b((GrapeCity.Spreadsheet.IGraphic)currentEditor.Tag);

        // The section is flagged and focus restored only when the dialog returns OK and p_a is
        // non-null.
        if (f.ShowDialog() == DialogResult.OK && f.p_a != null)
        {
            CopyPicture((GrapeCity.Spreadsheet.IGraphic)currentEditor.Tag, f.p_a);
            MarkSectionChanged(currentEditor);
            RestoreFocus(currentEditor);
        }
    }

    private void OnInsertPictureClick(object sender, EventArgs e)
    {
        DropDownFormulaTextBox tbox = currentEditor;
        // There are three paths. If the Tag has a sized picture and the text has a code, the user
        // confirms replacement, and Cancel stops here. If the Tag has a picture but the text has
        // no code, only the code is inserted and the existing picture is reused. Otherwise the
        // flow goes straight to the file dialog.
        bool bsame = HasPictureCode(tbox.Text);
        if (HasPicture(tbox))
        {
            //画像コードがあれば差し替えを確認する
            if (bsame)
            {
                PictureChangeConfirmDialog qf = new PictureChangeConfirmDialog(OwnerSpread, isHeader);
                // When CommitEdits calls this method, sender is null. That does not matter,
                // because only currentEditor is used.
                if (qf.ShowDialog(FindForm()) == DialogResult.Cancel)
                    return;
            }
            else //画像コードがなければ挿入する
            {
                tbox.SelectedText = BuildCode(worksheet.Workbook, HeaderFooterParser.Codes.Picture);
                return;
            }
        }

        var obj = new OpenFileDialog();
        obj.Filter = "All Pictures(*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;*.wmz;*.tif;*.tiff)|" +
            "*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;*.wmz;*.tif;*.tiff";
        if (obj.ShowDialog() == DialogResult.OK)
        {
            // A picture code is inserted only if the text lacks one, so confirming a replacement
            // keeps the single existing code.
            if (!bsame) tbox.SelectedText = BuildCode(worksheet.Workbook, HeaderFooterParser.Codes.Picture);
            var g = tbox.Tag as GrapeCity.Spreadsheet.IGraphic;
            // Only a Tag that already holds a graphic receives the chosen file name.
            if (g != null) g.Filename = obj.FileName;
        }
        else if (!string.IsNullOrEmpty(currentEditor.Text))
        {
            // When the file dialog is cancelled, the text is prefixed with its section code so the
            // detector knows which section it belongs to. For example, center text "X" is parsed
            // as "&CX" and replaced with the detector's CenterCode.
            string txt = ((tbox == txtLeft ? "&L" : tbox == txtCenter ? "&C" : "&R") + tbox.Text) ?? "";
            var cp = new PictureCodeDetector(worksheet.Workbook, txt, true);
            cp.ParseSection(HeaderFooterParser.Section.All);

            // If a picture code was detected, the Tag graphic is reset as well.
            if (cp.HasPicture)
            {
                var g = tbox.Tag as GrapeCity.Spreadsheet.IGraphic;
                if (g != null) g.Reset();
            }

            tbox.Text = tbox == txtLeft ? cp.LeftCode : tbox == txtCenter ? cp.CenterCode : cp.RightCode;
        }

        // Runs on every path that does not return early, including a cancelled file dialog, so the
        // section is flagged either way.
        RestoreFocus(tbox);
        MarkSectionChanged(tbox);
    }

    private void OnInsertSheetNameClick(object sender, EventArgs e)
    {
        // Writing SelectedText replaces any selected text with the code, or inserts it at the
        // caret when nothing is selected.
        currentEditor.SelectedText = BuildCode(worksheet.Workbook, HeaderFooterParser.Codes.SheetName);

        RestoreFocus(currentEditor);
        MarkSectionChanged(currentEditor);
    }

    private void OnInsertFileNameClick(object sender, EventArgs e)
    {
        currentEditor.SelectedText = BuildCode(worksheet.Workbook, HeaderFooterParser.Codes.File);

        RestoreFocus(currentEditor);
        MarkSectionChanged(currentEditor);
    }

    private void OnInsertFilePathClick(object sender, EventArgs e)
    {
        // Two codes are inserted in turn, the file path and then the file name, so the section
        // prints the path followed by the name.
        currentEditor.SelectedText = BuildCode(worksheet.Workbook, HeaderFooterParser.Codes.FilePath);
        currentEditor.SelectedText = BuildCode(worksheet.Workbook, HeaderFooterParser.Codes.File);

        RestoreFocus(currentEditor);
        MarkSectionChanged(currentEditor);
    }

    private void OnInsertTimeClick(object sender, EventArgs e)
    {
        currentEditor.SelectedText = BuildCode(worksheet.Workbook, HeaderFooterParser.Codes.Time);

        RestoreFocus(currentEditor);
        MarkSectionChanged(currentEditor);
    }

    private void OnInsertDateClick(object sender, EventArgs e)
    {
        currentEditor.SelectedText = BuildCode(worksheet.Workbook, HeaderFooterParser.Codes.Date);

        RestoreFocus(currentEditor);
        MarkSectionChanged(currentEditor);
    }


    private void OnInsertNumberOfPagesClick(object sender, EventArgs e)
    {
        currentEditor.SelectedText = BuildCode(worksheet.Workbook, HeaderFooterParser.Codes.NumberOfPages);

        RestoreFocus(currentEditor);
        MarkSectionChanged(currentEditor);
    }

    private void OnInsertPageNumberClick(object sender, EventArgs e)
    {
        currentEditor.SelectedText = BuildCode(worksheet.Workbook, HeaderFooterParser.Codes.PageNumber);

        RestoreFocus(currentEditor);
        MarkSectionChanged(currentEditor);
    }

    private void RestoreFocus(DropDownFormulaTextBox tbox)
    //フォント変更とかで入力フィールドにフォーカスが戻らない対策
    {
        // Without an owning form nothing happens, and focus and caret are left unchanged.
        var form = FindForm();
        if (form != null)
        {
            // Setting ActiveControl can raise GotFocus, and OnSectionGotFocus selects all text. So
            // the caret position is saved first, and the selection is collapsed back to it
            // afterwards.
            int position = tbox.CaretPosition;
            form.ActiveControl = tbox;
            tbox.SelectionLength = 0;
            tbox.CaretPosition = position;
        }
    }

    private void OnFormatTextClick(object sender, EventArgs e)
    {
        // The selection is saved before the dialog opens because RestoreFocus collapses it.
        // Restoring it afterwards keeps the user's selection for further formatting.
        int selectionstart = currentEditor.SelectionStart;
        int selectionlength = currentEditor.SelectionLength;
        BuiltInDialogs.FormatRichText(currentEditor, false,false);
        RestoreFocus(currentEditor);

        currentEditor.SelectionStart = selectionstart;
        currentEditor.SelectionLength = selectionlength;
        
        // The section is flagged whether or not the format dialog changed anything.
        MarkSectionChanged(currentEditor);
    }
    #endregion

    /// <summary>継続的なページ設定を行うために、それぞれの入力フィールドの値を取得し保持する</summary>
    internal bool CommitEdits()
    {
        // For each editor whose text holds a picture code but whose Tag has no sized picture, the
        // insert-picture flow runs with that editor made current. This lets the user choose a
        // file, and a cancelled choice rebuilds the text through PictureCodeDetector.
        currentEditor = txtLeft;
        if (HasPictureCode(txtLeft.Text) && !HasPicture(txtLeft))
            OnInsertPictureClick(null, null);
        currentEditor = txtCenter;
        if (HasPictureCode(txtCenter.Text) && !HasPicture(txtCenter))
            OnInsertPictureClick(null, null);
        currentEditor = txtRight;
        if (HasPictureCode(txtRight.Text) && !HasPicture(txtRight))
            OnInsertPictureClick(null, null);

        if (hideOnCommit)
        {
            var f = FindForm();
            if (f != null)
            {//フォームを一度閉じたら値が中途半端になるので、値をキャッシュして開いたフォームを非表示にする
                hideOnCommit = false;
                f.Hide();
            }
        }
        // Always returns true, so ApplyToPageSetup stops early only when ps is null or no section
        // is flagged.
        return (true);
    }

    /// <summary>各テキストボックスからヘッダー・フッダーのテキストを返却する</summary>
    private string GetSectionCode(ref MultilineEditor f)
    {
        // Returns an empty string before LoadFromPageSetup has assigned worksheet.
        if (worksheet == null) return ("");
        StringBuilder sb = new StringBuilder();

        var r = RichTextBoxEx.ToRichText(f, false);
        int count = r.RunCount;
        int start, length;
        Font tmpf;
        string prev = "";
        // Each formatted run becomes its font codes from FontToCodeParser followed by its text.
        for (int l = 0; l < count; l++)
        {
            r.GetRun(l, out start, out length, out tmpf);
            string s = r.Text.Substring(start, length);
            // A run that is exactly "&" is held back and written after the next run's font codes.
            // For example, runs "&" and "P" give font codes for "P", then "&P", so the ampersand
            // stays next to the character it introduces.
            if (s == "&")
            {
                prev = s;
                continue;
            }
            var p = new FontToCodeParser(worksheet.Workbook, ref tmpf);
            var code = p.CenterCode;
            sb.Append(code);
            sb.Append(prev);
            sb.Append(s);
            prev = "";
        }

        // A final pass over the whole string with TextHeaderFooterParser produces the returned
        // CenterCode.
        var pFinal = new TextHeaderFooterParser(worksheet.Workbook, sb.ToString(), true);
        pFinal.ParseSection(HeaderFooterParser.Section.All);
        return (pFinal.CenterCode);
    }

    private bool HasPictureCode(string text)
    {
        // Null or empty text returns false without parsing. Any other text needs worksheet to be
        // set.
        if (string.IsNullOrEmpty(text)) return (false);

        PictureCodeDetector parser = new PictureCodeDetector(worksheet.Workbook, text, false);
        parser.ParseSection(HeaderFooterParser.Section.All);
        return (parser.HasPicture);
    }

    /// <summary>画像が挿入されているかどうか</summary>
    private bool HasPicture(DropDownFormulaTextBox f)
    {
        // A Tag that is not an IGraphic returns false, such as the designer's 0, 1 and 2 before
        // LoadFromPageSetup replaces them. Both width and height must be greater than zero.
        GrapeCity.Spreadsheet.IGraphic g = f.Tag as GrapeCity.Spreadsheet.IGraphic;
        return g != null && g.Width > 0 && g.Height > 0;
    }

    /// <summary>画像情報をコピーする</summary>
    /// <param name="target">コピー先</param>
    /// <param name="source">コピー元</param>
    internal static void CopyPicture(GrapeCity.Spreadsheet.IGraphic target, GrapeCity.Spreadsheet.IGraphic source)
    {
        // Nothing happens when source is null or when target equals source.
        if (source == null || target != null && target.Equals(source))
            return;

        string fileName = source.Filename;

        // A source with no file name, or with width or height below 1, resets the target instead
        // of copying.
        if (fileName == null || source.Width < 1 || source.Height < 1)
        {
            target.Reset();
            return;
        }

        // The file name is assigned only when it differs ignoring case. A name that differs only
        // in case leaves the target's name unchanged.
        if (!string.Equals(target.Filename, fileName, StringComparison.OrdinalIgnoreCase))
            target.Filename = fileName;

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

    internal static BitmapSource ToBitmapSource(GrapeCity.Spreadsheet.IGraphic graphic)
    {
        BitmapSource image = null;
        // Returns null when the graphic is not an IMedia, has no Data, or fails to decode. The
        // exception is swallowed, so callers must handle null.
        IMedia c = graphic as IMedia;
        if (c != null && c.Data != null)
        {
            try
            {
                //画像失敗しても飛ばしてしまう
                image = LoadBitmap(c.Data);
            }
            catch { }
        }
        return image;
    }

    internal static BitmapImage LoadBitmap(Stream source, bool copy = true, bool freeze = true)
    {
        BitmapImage image = new BitmapImage();
        // The stream is rewound first, so it must support seeking.
        source.Seek(0, SeekOrigin.Begin);
        if (copy)
        {
            // With copy true, the data is copied into a new MemoryStream sized from source.Length,
            // so the image does not depend on the caller's stream.
            MemoryStream stream = new MemoryStream((int)source.Length);
            source.CopyTo(stream);
            stream.Seek(0, SeekOrigin.Begin);
            image.BeginInit();
            image.StreamSource = stream;
        }
        else
        {
            image.BeginInit();
            image.StreamSource = source;
        }
    
        // OnLoad makes WPF read all the image data during EndInit, so the stream is no longer
        // needed once this method returns.
        image.CacheOption = BitmapCacheOption.OnLoad;
    
        image.EndInit();
        // A frozen BitmapImage cannot be changed and can be used from any thread.
        if (freeze)
            image.Freeze();
    
        return image;
    }
    #region デザイナー
    protected override void Dispose(bool disposing)
    {
        // Disposes the designer container, which owns the tooltip.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    #region Component Designer generated code
    
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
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
        this.txtLeft = new MultilineEditor();
        this.txtCenter = new MultilineEditor();
        this.txtRight = new MultilineEditor();
        this.tblMainLayout.SuspendLayout();
        this.tblButtonSettings.SuspendLayout();
        this.tblSettings.SuspendLayout();
        this.SuspendLayout();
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
        this.tblMainLayout.AutoSize = true;
        this.tblMainLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMainLayout.TabIndex = 0;
        this.lblDescription1.Margin = new System.Windows.Forms.Padding(2);
        this.lblDescription1.AutoSize = true;
        this.lblDescription1.Name = "lblDescription1";
        this.lblDescription1.TabIndex = 2;
        this.lblDescription1.Text = "To format text:  select the text, then choose the Format Text button.";
        this.tblButtonSettings.Anchor = AnchorStyles.Top |
            AnchorStyles.Bottom;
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
        this.btnFont.Name = "btnFont";
        this.btnFont.Size = new System.Drawing.Size(32, 32);
        this.btnFont.TabIndex = 0;
        this.btnFont.UseVisualStyleBackColor = true;
        this.btnPageNumber.Location = new System.Drawing.Point(91, 3);
        this.btnPageNumber.Name = "btnPageNumber";
        this.btnPageNumber.Size = new System.Drawing.Size(32, 32);
        this.btnPageNumber.TabIndex = 1;
        this.btnPageNumber.UseVisualStyleBackColor = true;
        this.btnNumberOfPage.Location = new System.Drawing.Point(53, 3);
        this.btnNumberOfPage.Name = "btnNumberOfPage";
        this.btnNumberOfPage.Size = new System.Drawing.Size(32, 32);
        this.btnNumberOfPage.TabIndex = 2;
        this.btnNumberOfPage.UseVisualStyleBackColor = true;
        this.btnDate.Location = new System.Drawing.Point(141, 3);
        this.btnDate.Name = "btnDate";
        this.btnDate.Size = new System.Drawing.Size(32, 32);
        this.btnDate.TabIndex = 3;
        this.btnDate.UseVisualStyleBackColor = true;
        this.btnTime.Location = new System.Drawing.Point(179, 3);
        this.btnTime.Name = "btnTime";
        this.btnTime.Size = new System.Drawing.Size(32, 32);
        this.btnTime.TabIndex = 4;
        this.btnTime.UseVisualStyleBackColor = true;
        this.btnFilePath.Location = new System.Drawing.Point(229, 3);
        this.btnFilePath.Name = "btnFilePath";
        this.btnFilePath.Size = new System.Drawing.Size(32, 32);
        this.btnFilePath.TabIndex = 5;
        this.btnFilePath.UseVisualStyleBackColor = true;
        this.btnFileName.Location = new System.Drawing.Point(267, 3);
        this.btnFileName.Name = "btnFileName";
        this.btnFileName.Size = new System.Drawing.Size(32, 32);
        this.btnFileName.TabIndex = 6;
        this.btnFileName.UseVisualStyleBackColor = true;
        this.btnSheetName.Location = new System.Drawing.Point(305, 3);
        this.btnSheetName.Name = "btnSheetName";
        this.btnSheetName.Size = new System.Drawing.Size(32, 32);
        this.btnSheetName.TabIndex = 9;
        this.btnSheetName.UseVisualStyleBackColor = true;
        this.btnPicture.Location = new System.Drawing.Point(355, 3);
        this.btnPicture.Name = "btnPicture";
        this.btnPicture.Size = new System.Drawing.Size(32, 32);
        this.btnPicture.TabIndex = 8;
        this.btnPicture.UseVisualStyleBackColor = true;
        this.btnFormatPicture.Location = new System.Drawing.Point(393, 3);
        this.btnFormatPicture.Name = "btnFormatPicture";
        this.btnFormatPicture.Size = new System.Drawing.Size(32, 32);
        this.btnFormatPicture.TabIndex = 7;
        this.btnFormatPicture.UseVisualStyleBackColor = true;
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
        this.tblSettings.AutoSize = true;
        this.tblSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblSettings.Name = "tblSettings";
        this.tblSettings.RowCount = 2;
        this.tblSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSettings.TabIndex = 0;
        this.lblLeft.AutoSize = true;
        this.lblLeft.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblLeft.Location = new System.Drawing.Point(0, 0);
        this.lblLeft.Margin = new System.Windows.Forms.Padding(0, 3, 3, 2);
        this.lblLeft.Name = "lblLeft";
        this.lblLeft.Size = new System.Drawing.Size(65, 13);
        this.lblLeft.TabIndex = 0;
        this.lblLeft.Text = "Left section:";
        this.lblLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblCenter.AutoSize = true;
        this.lblCenter.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblCenter.Location = new System.Drawing.Point(207, 0);
        this.lblCenter.Margin = new System.Windows.Forms.Padding(0, 3, 3, 2);
        this.lblCenter.Name = "lblCenter";
        this.lblCenter.Size = new System.Drawing.Size(78, 13);
        this.lblCenter.TabIndex = 1;
        this.lblCenter.Text = "Center section:";
        this.lblCenter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblRight.AutoSize = true;
        this.lblRight.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblRight.Location = new System.Drawing.Point(415, 0);
        this.lblRight.Margin = new System.Windows.Forms.Padding(0, 3, 3, 2);
        this.lblRight.Name = "lblRight";
        this.lblRight.Size = new System.Drawing.Size(72, 13);
        this.lblRight.TabIndex = 2;
        this.lblRight.Text = "Right section:";
        this.lblRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.txtLeft.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
        this.txtLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtLeft.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtLeft.Name = "txtLeft";
        this.txtLeft.Size = new System.Drawing.Size(202, 98);
        this.txtLeft.TabIndex = 46;
        this.txtLeft.Text = "";
        this.txtLeft.Tag = 0;
        this.txtCenter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtCenter.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
        this.txtCenter.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtCenter.Name = "txtCenter";
        this.txtCenter.Size = new System.Drawing.Size(202, 98);
        this.txtCenter.TabIndex = 46;
        this.txtCenter.Text = "";
        this.txtCenter.Tag = 1;
        this.txtRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.txtRight.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
        this.txtRight.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtRight.Name = "txtRight";
        this.txtRight.Size = new System.Drawing.Size(202, 98);
        this.txtRight.TabIndex = 46;
        this.txtRight.Text = "";
        this.txtRight.Tag = 2;
        this.tblMainLayout.TabIndex = 0;
        this.tblButtonSettings.TabIndex = 1;
        this.btnFont.TabIndex = 2;
        this.btnPageNumber.TabIndex = 3;
        this.btnNumberOfPage.TabIndex = 4;
        this.btnDate.TabIndex = 5;
        this.btnTime.TabIndex = 6;
        this.btnFilePath.TabIndex = 7;
        this.btnFileName.TabIndex = 8;
        this.btnSheetName.TabIndex = 9;
        this.btnPicture.TabIndex = 10;
        this.btnFormatPicture.TabIndex = 11;
        this.tblSettings.TabIndex = 12;
        this.lblLeft.TabIndex = 13;
        this.txtLeft.TabIndex = 14;
        this.lblCenter.TabIndex = 15;
        this.txtCenter.TabIndex = 16;
        this.lblRight.TabIndex = 17;
        this.txtRight.TabIndex = 18;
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
    #endregion
    #endregion
    #region デザイナー
    /// <summary>
    /// Created in InitializeComponent and disposed in Dispose.
    /// </summary>
    private IContainer components;
    private ToolTip toolTip;
    private TableLayoutPanel tblMainLayout;
    private TableLayoutPanel tblSettings;
    private Label lblLeft;
    private Label lblCenter;
    private Label lblRight;
    private TableLayoutPanel tblButtonSettings;
    private Button btnFont;
    private Button btnPageNumber;
    private Button btnNumberOfPage;
    private Button btnDate;
    private Button btnTime;
    private Button btnFilePath;
    private Button btnFileName;
    private Button btnPicture;
    private Button btnFormatPicture;
    private Button btnSheetName;
    /// <summary>
    /// Declared as MultilineEditor, but the handlers and currentEditor use them as
    /// DropDownFormulaTextBox. After LoadFromPageSetup, each Tag holds that section's picture clone
    /// or null, in place of the designer's index.
    /// </summary>
    private MultilineEditor txtRight;
    private MultilineEditor txtCenter;
    private MultilineEditor txtLeft;
    private Label lblDescription1;
    #endregion
}
