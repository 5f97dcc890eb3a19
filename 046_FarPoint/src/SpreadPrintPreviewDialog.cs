/*
 * Shows a print preview for a RalraNo spread control. It also lets the user change print settings,
 * which are written straight into each sheet's PrintInfo. The constructor checks the active
 * sheet's PrintInfo and then either keeps the stock preview dialog, swaps its controls for a
 * simple tool strip, or builds an enhanced settings panel around the same PrintPreviewControl. In
 * enhanced mode, OnShown clones every sheet's PrintInfo, wires handlers through sets(), and fills
 * the printer, copies, duplex, collate, paper, margin and scale pickers while isLoading keeps
 * those handlers from writing back. Later edits go to the sheets returned by GetPrintingSheets and
 * raise PrintSettingsChanged so the owner can rebuild the preview. The spread's PrintDocument
 * event reports page counts back to the page counter. OnClosed applies the typed page range and
 * unhooks the handlers.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;

internal partial class SpreadPrintPreviewDialog : PrintPreviewDialog
{	
    /// <summary>
    /// Spread being previewed and edited; every handler reads or writes PrintInfo on its Sheets
    /// collection.
    /// </summary>
    private RalraNo mySpread;
    private ToolStripMenuItem autoToolStripMenuItem;
    private ToolStripButton closeToolStripButton;
    private ToolStripButton fourpagesToolStripButton;
    private ImageList imageList1;
    private ToolStripButton onepageToolStripButton;
    private ToolStripLabel pageToolStripLabel;
    private PrintPreviewControl pnPrintPreview;
    private ToolStripButton printToolStripButton;
    private ToolStripButton pageSetting;
    private ToolStripSeparator separatorToolStripSeparator;
    private ToolStripSeparator separatorToolStripSeparator1;
    private ToolStripButton sixpagesToolStripButton;
    private ToolStripButton threepagesToolStripButton;
    private ToolStrip toolStrip1;
    private ToolStripMenuItem toolStripMenuItem1;
    private ToolStripMenuItem toolStripMenuItem2;
    private ToolStripMenuItem toolStripMenuItem3;
    private ToolStripMenuItem toolStripMenuItem4;
    private ToolStripMenuItem toolStripMenuItem5;
    private ToolStripMenuItem toolStripMenuItem6;
    private ToolStripMenuItem toolStripMenuItem7;
    private ToolStripMenuItem toolStripMenuItem8;
    private ToolStripButton twopagesToolStripButton;
    private ToolStripSplitButton zoomToolStripSplitButton;
    /// <summary>
    /// Icon resources for the printer list; SetPrinter picks the "Active" variant for the system
    /// default printer and the fax pair for names starting with "Fax".
    /// </summary>
    private const string printerImageResourceName = "FarPoint.Win.Spread.SpreadResources.printer.ico";
    private const string printerActiveImageResourceName = "FarPoint.Win.Spread.SpreadResources.printerActive.ico";
    private const string faxImageResourceName = "FarPoint.Win.Spread.SpreadResources.Fax.ico";
    private const string faxActiveImageResourceName = "FarPoint.Win.Spread.SpreadResources.FaxActive.ico";
    /// <summary>
    /// Index into mySpread.Sheets taken from spread.cachedActiveRow at construction; it decides the
    /// layout and is the sheet whose printer, duplex and page range the dialog reads and writes.
    /// </summary>
    private int sheetIndex;
    /// <summary>
    /// Clones of every sheet's PrintInfo keyed by sheet index, taken in OnShown before any handler
    /// runs; ApplyPrintRange restores print type and row/column bounds from it when the whole
    /// workbook is chosen.
    /// </summary>
    private Dictionary<int, PrintInfo> oldSheets;
    /// <summary>
    /// Print area captured at construction, forced to SelectedSheets when the spread's
    /// FirstPrintSheet is -1; IsPrintInfoChange compares the spread's current value against it.
    /// </summary>
    private PrintArea printArea;
    /// <summary>
    /// Copied from spread.PrintSelectionOnly; when true, GetPrintingSheets never narrows the result
    /// to the single sheetIndex sheet.
    /// </summary>
    private bool copyToAllSheets;
    /// <summary>
    /// Localized margin captions set in SetImageAndFontAndText; they become the shared Values array
    /// on the four margin preset items in the order left, top, right, bottom, header, footer.
    /// </summary>
    private string TopDescription;
    private string leftDescription;
    private string headerDescription;
    private string bottomDescription;
    private string rightDescription;
    private string footerDescription;
    /// <summary>
    /// Both flags are snapshots from the sheet's PrintInfo at construction and are compared in
    /// IsPrintInfoChange; enhancePreview also gates ApplyPrintRange and the unSets call in
    /// OnClosed.
    /// </summary>
    private bool showPageSetupButton = true;
    private bool enhancePreview = true;
    /// <summary>
    /// True while code fills or re-selects pickers; the change handlers return at once when it is
    /// set, so loading values into controls does not write them back into PrintInfo or printer
    /// settings.
    /// </summary>
    private bool isLoading = false;
    /// <summary>
    /// Raised with a PrintRefreshEventArgs whenever a change needs the preview rebuilt; the owner
    /// is expected to react, since the dialog itself only edits PrintInfo.
    /// </summary>
    internal event EventHandler PrintSettingsChanged;
    private IContainer components;
    private LinkLabel labelPageSetup;
    private Panel pnPreviewHost;
    private DropDownPickerButton btPrint;
    private Label labelCopies;
    private NumericUpDown nbPageCopies;
    private Label lbSettings;
    private Label lbPages;
    private Label lbTo;
    private NumericUpDown nbFromPages;
    private NumericUpDown nbToPages;
    private TableLayoutPanel tableLayoutPanel1;
    private TableLayoutPanel tableLayoutPanel2;
    private TableLayoutPanel tableLayoutPanel3;
    private Panel pnPageCounter;
    private ComboBox cbZoom;
    private NumericUpDown pageCounter;
    private Label LblOf;
    private Panel panel1;
    private TableLayoutPanel tableLayoutPanel12;
    private Panel panel2;
    private Label lbTitle;
    private Panel panel3;
    private TableLayoutPanel pnCopies;
    private Label labelPrinterType;
    private LinkLabel lbPrinterProperties;
    private Panel pageMarginValueLayout;

    /// <summary>
    /// The defaults argument is a CellCoordinate passed by reference; ShowPrinterPropertiesDialog
    /// sets Row and Column to zero and puts the requested access mask in Layer.
    /// </summary>
    [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string printerName, out IntPtr printerHandle, ref CellCoordinate defaults);

    /// <summary>
    /// Called only with a null buffer and zero size, so its effect here is to report the byte count
    /// needed in bytesNeeded.
    /// </summary>
    [DllImport("winspool.Drv", EntryPoint = "GetPrinterA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern bool GetPrinter(IntPtr printerHandle, int level, IntPtr printer, int bufferSize, out int bytesNeeded);

    /// <summary>
    /// Mode 0 with null output returns the needed device mode size; mode 14 with an output buffer
    /// shows the driver's properties dialog and fills the buffer.
    /// </summary>
    [DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesW", ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern int DocumentProperties(IntPtr windowHandle, IntPtr printerHandle, [MarshalAs(UnmanagedType.LPWStr)] string deviceName, IntPtr devModeOutput, IntPtr devModeInput, int mode);

    /// <summary>
    /// Global memory helpers used around the device mode handle that PrinterSettings.GetHdevmode
    /// returns.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "GlobalFree", ExactSpelling = true)]
    private static extern IntPtr GlobalFree(IntPtr handle);

    [DllImport("kernel32.dll", EntryPoint = "GlobalLock", ExactSpelling = true)]
    private static extern IntPtr GlobalLock(IntPtr handle);

    [DllImport("kernel32.dll", EntryPoint = "GlobalUnlock", ExactSpelling = true)]
    private static extern IntPtr GlobalUnlock(IntPtr handle);

    /// <summary>
    /// Replaced in OnShown by Document.PrinterSettings, so from then on it normally is the same
    /// object the document prints with; Printer_Changed and Printer_Properties reassign it.
    /// </summary>
    private PrinterSettings myPrinterSettings = new PrinterSettings();
    /// <summary>
    /// Resource strings used as fallbacks behind the localizer and directly for messages and tool
    /// strip captions.
    /// </summary>
    private ResourceManager rsm = SpreadResources.ResourceStrings2;
    /// <summary>
    /// Margin choices indexed like the margin picker: 0 last custom (the sheet's margin), 1 Normal,
    /// 2 Wide, 3 Narrow; GetMarginPresetIndex returns these same indexes.
    /// </summary>
    private List<PrintMargin> marginPresets = new List<PrintMargin>();
    /// <summary>
    /// Composite format for the "of N pages" label, with {0} as the total; SetImageAndFontAndText
    /// replaces it with the localized label text.
    /// </summary>
    private string TabCross = "of {0}";
    /// <summary>
    /// Cleared only by PageCopies_ValueChanged while it raises PrintSettingsChanged, so
    /// RefreshPreview calls made by listeners during that raise do not invalidate the preview.
    /// </summary>
    private bool refreshPreviewEnabled = true;

    /// <summary>
    /// With a null spread nothing is set and the base dialog layout is kept. Otherwise
    /// EnhancePreview takes priority over ShowPageSetupButton, and with neither flag the stock
    /// controls stay.
    /// </summary>
    internal SpreadPrintPreviewDialog(RalraNo spread)
    {
        if (spread != null)
        {
            // A FirstPrintSheet of -1 overrides the spread's own printArea with SelectedSheets;
            // IsPrintInfoChange repeats the same rule, so the two must stay in step.
            printArea = spread.FirstPrintSheet == -1 ? PrintArea.SelectedSheets : spread.printArea;
            copyToAllSheets = spread.PrintSelectionOnly;
            this.mySpread = spread;
            this.sheetIndex = spread.cachedActiveRow;
            showPageSetupButton = this.mySpread.Sheets[this.sheetIndex].PrintInfo.ShowPageSetupButton;
            enhancePreview = this.mySpread.Sheets[this.sheetIndex].PrintInfo.EnhancePreview;

            this.PrintPreviewControl.ForeColor = SystemColors.ControlText;
            if (this.mySpread.Sheets[this.sheetIndex].PrintInfo.EnhancePreview)
            {
                // The base PrintPreviewControl is saved before Controls.Clear so it can be
                // re-hosted inside the new layout instead of being lost with the stock controls.
                pnPrintPreview = PrintPreviewControl;
                this.Controls.Clear();
                // Kept true across layout creation and item filling so that any picker change
                // handler fired by the first selections returns without writing PrintInfo.
                isLoading = true;
                InitializeEnhancedLayout();
                SetImageAndFontAndText();
                isLoading = false;
            }
            else if (this.mySpread.Sheets[this.sheetIndex].PrintInfo.ShowPageSetupButton)
            {
                pnPrintPreview = PrintPreviewControl;
                this.Controls.Clear();
                imageList1 = new ImageList();
                // AddStrip cuts the bitmap into square images of the list's size; the ImageIndex
                // values 0 to 7 set in InitializeToolStrip are positions in this strip.
                Bitmap b = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.PrintPreviewStrip.bmp");
                b.MakeTransparent();
                imageList1.Images.AddStrip(b);
                InitializeToolStrip();
            }
        }
    }

    /// <summary>
    /// Sets captions, fonts and images, and fills every picker. The order in which items are added
    /// fixes the indexes other methods switch on: print area 0 active sheet, 1 whole workbook, 2
    /// selection; duplex 0 one-sided, 1 vertical, 2 horizontal; collate 0 collated, 1 uncollated;
    /// orientation 0 portrait, 1 landscape; margins 0 to 4; scale 0 to 4; zoom 0 auto then 500%
    /// down to 10%.
    /// </summary>
    private void SetImageAndFontAndText()
    {
        // Each caption asks the localizer first and passes the resource string as the fallback
        // value.
        this.TopDescription = Localizer.Instance.GetLocalizedText(this, "Margin.Top", SpreadResources.ResourceStrings2.GetString("Margin.Top"));
        this.leftDescription = Localizer.Instance.GetLocalizedText(this, "Margin.Left", SpreadResources.ResourceStrings2.GetString("Margin.Left"));
        this.headerDescription = Localizer.Instance.GetLocalizedText(this, "Margin.Header", SpreadResources.ResourceStrings2.GetString("Margin.Header"));
        this.bottomDescription = Localizer.Instance.GetLocalizedText(this, "Margin.Bottom", SpreadResources.ResourceStrings2.GetString("Margin.Bottom"));
        this.rightDescription = Localizer.Instance.GetLocalizedText(this, "Margin.Right", SpreadResources.ResourceStrings2.GetString("Margin.Right"));
        this.footerDescription = Localizer.Instance.GetLocalizedText(this, "Margin.Footer", SpreadResources.ResourceStrings2.GetString("Margin.Footer"));

        this.rsm = SpreadResources.ResourceStrings2;

        //title
        lbTitle.Text = Localizer.Instance.GetLocalizedText(this, "PrintTitle", this.rsm.GetString("Label_Print_Title"));

        btPrint.Text = Localizer.Instance.GetLocalizedText(this, "Print", this.rsm.GetString("Label_Print"));
        Icon icon = DPIUtils.GetIcon(typeof(RalraNo).Assembly, SpreadPrintPreviewDialog.printerImageResourceName, (int)(32 * DPIUtils.ScaleFactor), (int)(32 * DPIUtils.ScaleFactor));
        this.btPrint.Image = icon.ToBitmap();
        labelCopies.Text = Localizer.Instance.GetLocalizedText(this, "Copies", this.rsm.GetString("Label_Copies"));
        // Places the copies box right after its caption, whose width depends on the localized
        // text.
        nbPageCopies.Left = labelCopies.Right;
        labelPrinterType.Text = Localizer.Instance.GetLocalizedText(this, "PrinterType", this.rsm.GetString("Label_Printer"));
        lbPrinterProperties.Text = Localizer.Instance.GetLocalizedText(this, "PrinterProperties", this.rsm.GetString("Label_PrinterProperties"));
        lbSettings.Text = Localizer.Instance.GetLocalizedText(this, "Settings", this.rsm.GetString("Label_Settings"));

        lbPages.Text = Localizer.Instance.GetLocalizedText(this, "FromPage", this.rsm.GetString("Pages"));
        lbTo.Text = Localizer.Instance.GetLocalizedText(this, "ToPage", this.rsm.GetString("to"));

        labelPageSetup.Text = Localizer.Instance.GetLocalizedText(this, "PageSetup", this.rsm.GetString("PageSetup"));

        LblOf.Text = Localizer.Instance.GetLocalizedText(this, "Of", this.rsm.GetString("Label_Of"));
        // The label text becomes the page-count format; a localized text without a {0} placeholder
        // is shown unchanged because string.Format then has nothing to replace.
        this.TabCross = LblOf.Text;

        PrintOptionItem item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "PrintArea.ActiveSheet", this.rsm.GetString("PrintArea_ActiveSheet"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.PrintType4.png", DPIUtils.ScaleFactor);
        item.Description = Localizer.Instance.GetLocalizedText(this, "PrintArea.ActiveSheet.Description", this.rsm.GetString("PrintArea_ActiveSheet_Description"));

        cbOption.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "PrintArea.EntrieWorkBook", this.rsm.GetString("PrintArea_EntrieWorkBook"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.PrintType5.png", DPIUtils.ScaleFactor);
        item.Description = Localizer.Instance.GetLocalizedText(this, "PrintArea.EntrieWorkBook.Description", this.rsm.GetString("PrintArea_EntrieWorkBook_Description"));
        cbOption.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "PrintArea.Selection", this.rsm.GetString("PrintArea_Selection"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.PrintType6.png", DPIUtils.ScaleFactor);
        item.Description = Localizer.Instance.GetLocalizedText(this, "PrintArea.Selection.Description", this.rsm.GetString("PrintArea_Selection_Description"));

        cbOption.ListPanel.Items.Add(item);
        // Active sheet is the default print area; OnShown switches to index 1 when the spread's
        // area is EntireWorkbook.
        cbOption.ListPanel.SelectedIndex = 0;

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "SupportSideOrFlip.1", this.rsm.GetString("cbSupportSideOrFlip.1"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.PrintType1.png", DPIUtils.ScaleFactor);
        item.Description = Localizer.Instance.GetLocalizedText(this, "SupportSideOrFlip.1.1", this.rsm.GetString("cbSupportSideOrFlip.1.1"));
        cbSupportSideOrFlip.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "SupportSideOrFlip.2", this.rsm.GetString("cbSupportSideOrFlip.2"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.PrintType2.png", DPIUtils.ScaleFactor);
        item.Description = Localizer.Instance.GetLocalizedText(this, "SupportSideOrFlip.2.1", this.rsm.GetString("cbSupportSideOrFlip.2.1"));
        cbSupportSideOrFlip.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "SupportSideOrFlip.3", this.rsm.GetString("cbSupportSideOrFlip.3"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.PrintType3.png", DPIUtils.ScaleFactor);
        item.Description = Localizer.Instance.GetLocalizedText(this, "SupportSideOrFlip.3.1", this.rsm.GetString("cbSupportSideOrFlip.3.1"));
        cbSupportSideOrFlip.ListPanel.Items.Add(item);
        // One-sided printing is preselected; UpdateSheetParameters later selects from the sheet's
        // or printer's duplex setting.
        cbSupportSideOrFlip.ListPanel.SelectedIndex = 0;

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "Collated", this.rsm.GetString("Print_Collated"));
        icon = DPIUtils.GetIcon(typeof(RalraNo).Assembly,
            "FarPoint.Win.Spread.Resources.Icons.Collated.ico", (int)(32 * DPIUtils.ScaleFactor), (int)(32 * DPIUtils.ScaleFactor));
        item.Image = icon.ToBitmap();
        item.Description = Localizer.Instance.GetLocalizedText(this, "Collated.Description", this.rsm.GetString("Print_Collated_Description"));
        pnCollate.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "Uncollated", this.rsm.GetString("Print_Uncollated"));
        icon = DPIUtils.GetIcon(typeof(RalraNo).Assembly,
            "FarPoint.Win.Spread.Resources.Icons.Uncollated.ico", (int)(32 * DPIUtils.ScaleFactor), (int)(32 * DPIUtils.ScaleFactor));
        item.Image = icon.ToBitmap();
        item.Description = Localizer.Instance.GetLocalizedText(this, "Uncollated.Description", this.rsm.GetString("Print_Uncollated_Description"));
        pnCollate.ListPanel.Items.Add(item);
        pnCollate.ListPanel.SelectedIndex = 0;

        item = new PrintOptionItem();
        item.Style = PreviewPrintItemStyle.ImageOnly;
        item.Text = Localizer.Instance.GetLocalizedText(this, "Orientation.Protrait", this.rsm.GetString("PrintOrientation_Protrait"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Portrait.png", DPIUtils.ScaleFactor);
        item.Description = "";
        pbOreintation.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Style = PreviewPrintItemStyle.ImageOnly;
        item.Text = Localizer.Instance.GetLocalizedText(this, "Orientation.Landscape", this.rsm.GetString("PrintOrientation_Landscape"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Lanscape.png", DPIUtils.ScaleFactor); item.Description = "";
        pbOreintation.ListPanel.Items.Add(item);
        pbOreintation.ListPanel.SelectedIndex = 0;

        // One array is shared by the four margin presets; only item 0's Description is rewritten
        // later, by UpdateLastCustomMarginText.
        string[] values = new string[] { this.leftDescription, this.TopDescription, this.rightDescription, this.bottomDescription, this.headerDescription, this.footerDescription };
        item = new PrintOptionItem();
        item.Style = PreviewPrintItemStyle.ShowValues;
        item.Values = values;
        item.Text = Localizer.Instance.GetLocalizedText(this, "Margin.LastCustomSetting", this.rsm.GetString("Margin_LastCustomSetting"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Margin1.png", DPIUtils.ScaleFactor);
        item.Description = this.rsm.GetString("Margin_LastCustomSetting_Description");
        pnMargins.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Style = PreviewPrintItemStyle.ShowValues;
        item.Values = values;
        item.Text = Localizer.Instance.GetLocalizedText(this, "Margin.Normal", this.rsm.GetString("Margin_Normal"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Margin2.png", DPIUtils.ScaleFactor);
        item.Description = this.rsm.GetString("Margin_Normal_Description");
        pnMargins.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Style = PreviewPrintItemStyle.ShowValues;
        item.Values = values;
        item.Text = Localizer.Instance.GetLocalizedText(this, "Margin.Wide", this.rsm.GetString("Margin_Wide"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Margin3.png", DPIUtils.ScaleFactor);
        item.Description = this.rsm.GetString("Margin_Wide_Description");
        pnMargins.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Style = PreviewPrintItemStyle.ShowValues;
        item.Values = values;
        item.Text = Localizer.Instance.GetLocalizedText(this, "Margin.Narrow", this.rsm.GetString("Margin_Narrow"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Margin4.png", DPIUtils.ScaleFactor);
        item.Description = this.rsm.GetString("Margin_Narrow_Description");
        pnMargins.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        // The Custom entry has no image and uses the CustomizeArea style, unlike the four preset
        // items above it.
        item.Style = PreviewPrintItemStyle.CustomizeArea;
        item.Text = Localizer.Instance.GetLocalizedText(this, "Margin.Custom", this.rsm.GetString("Margin_Custom"));
        pnMargins.ListPanel.Items.Add(item);
        pnMargins.ListPanel.SelectedIndex = 0;

        // The scale items are measured together: value collects every description on its own line
        // and maxHeight keeps the tallest item height, both used to widen the scale list below.
        int maxHeight = 0;
        string value = "";

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "Scale.NoScaling", this.rsm.GetString("Print_Scale_NoScaling"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Scale1.png", DPIUtils.ScaleFactor);
        item.Description = Localizer.Instance.GetLocalizedText(this, "Scale.NoScaling.Description", this.rsm.GetString("Print_Scale_NoScaling_Description"));
        value += item.Description + "\n";
        maxHeight = Math.Max(maxHeight, item.Height);
        pnScale.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "Scale.FitSheetOnOnePage", this.rsm.GetString("Print_Scale_FitSheetOnOnePage"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Scale2.png", DPIUtils.ScaleFactor);
        item.Description = Localizer.Instance.GetLocalizedText(this, "Scale.FitSheetOnOnePage.Description", this.rsm.GetString("Print_Scale_FitSheetOnOnePage_Description"));
        value += item.Description + "\n";
        maxHeight = Math.Max(maxHeight, item.Height);
        pnScale.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "Scale.FitAllColumnOnOnePage", this.rsm.GetString("Print_Scale_FitAllColumnOnOnePage"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Scale3.png", DPIUtils.ScaleFactor);
        item.Description = Localizer.Instance.GetLocalizedText(this, "Scale.FitAllColumnOnOnePage.Description", this.rsm.GetString("Print_Scale_FitAllColumnOnOnePage_Description"));
        value += item.Description + "\n";
        maxHeight = Math.Max(maxHeight, item.Height);
        pnScale.ListPanel.Items.Add(item);

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "Scale.FitAllRowonOnePage", this.rsm.GetString("Print_Scale_FitAllRowonOnePage"));
        item.Image = DPIUtils.GetBitmap(typeof(RalraNo).Assembly, "FarPoint.Win.Spread.SpreadResources.Scale4.png", DPIUtils.ScaleFactor);
        item.Description = Localizer.Instance.GetLocalizedText(this, "Scale.FitAllRowonOnePage.Description", this.rsm.GetString("Print_Scale_FitAllRowonOnePage_Description"));
        pnScale.ListPanel.Items.Add(item);
        value += item.Description + "\n";
        maxHeight = Math.Max(maxHeight, item.Height);

        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "Scale.CustomScaling", this.rsm.GetString("Print_Scale_CustomScaling"));
        item.Style = PreviewPrintItemStyle.CustomizeArea;
        value += item.Description + "\n";
        maxHeight = Math.Max(maxHeight, item.Height);
        pnScale.ListPanel.Items.Add(item);
        pnScale.ListPanel.SelectedIndex = 0;

        // Width = widest description line + tallest item height + twice the side gap + list
        // margins. Example at scale 1: lines up to 200 px, height 40, gap 4, margins 3 and 3 give
        // 200 + 40 + 8 + 6 = 254 px, rounded up.
        int imgWidth = (int)(4 * DPIUtils.ScaleFactor);
        Padding itemMargin = pnScale.ListPanel.Margin;
        Graphics g = this.CreateGraphics();
        int width = (int)Math.Ceiling(g.MeasureString(value.ToString(), item.Font).Width + maxHeight + imgWidth * 2 + itemMargin.Left + itemMargin.Right);
        // The list only grows; a width already larger than the measured one is kept.
        pnScale.ListPanel.Width = Math.Max(width, pnScale.ListPanel.Width);
        g.Dispose();

        // Entry order must match the cases in cbZoom_SelectedIndexChanged, where index 1 is 5.0
        // and index 8 is 0.1.
        this.cbZoom.Items.Add(Localizer.Instance.GetLocalizedText(this, "Zoom.Auto", this.rsm.GetString("Zoom_Auto")));
        this.cbZoom.Items.Add(Localizer.Instance.GetLocalizedText(this, "Zoom.500", this.rsm.GetString("Zoom_500")));
        this.cbZoom.Items.Add(Localizer.Instance.GetLocalizedText(this, "Zoom.250", this.rsm.GetString("Zoom_250")));
        this.cbZoom.Items.Add(Localizer.Instance.GetLocalizedText(this, "Zoom.150", this.rsm.GetString("Zoom_150")));
        this.cbZoom.Items.Add(Localizer.Instance.GetLocalizedText(this, "Zoom.100", this.rsm.GetString("Zoom_100")));
        this.cbZoom.Items.Add(Localizer.Instance.GetLocalizedText(this, "Zoom.75", this.rsm.GetString("Zoom_75")));
        this.cbZoom.Items.Add(Localizer.Instance.GetLocalizedText(this, "Zoom.50", this.rsm.GetString("Zoom_50")));
        this.cbZoom.Items.Add(Localizer.Instance.GetLocalizedText(this, "Zoom.25", this.rsm.GetString("Zoom_25")));
        this.cbZoom.Items.Add(Localizer.Instance.GetLocalizedText(this, "Zoom.10", this.rsm.GetString("Zoom_10")));
        this.cbZoom.SelectedIndex = 0;
    }

    /// <summary>
    /// Wires every enhanced-mode control to its handler; OnShown calls it once, with isLoading set,
    /// and unSets must remove exactly the same list.
    /// </summary>
    private void sets()
    {
        // Pass on to the associated Spread View!
        this.mySpread.PrintDocument += new PrintDocumentEventHandler(this.OnPrintPageEvent);

        // 0 Print button
        this.btPrint.Click += new EventHandler(this.btnPrint_Clicked);

        // 1 page copies
        this.nbPageCopies.ValueChanged += new EventHandler(this.PageCopies_ValueChanged);
        // LostFocus on the copies box uses PageCopies_KeyUp, which only puts the value back as
        // text when the box was left empty.
        this.nbPageCopies.LostFocus += new EventHandler(PageCopies_KeyUp);

        // 2 Printer display
        this.cmbPrinter.ListPanel.SelectedIndexChanged += new EventHandler(this.Printer_Changed);

        // 3 Printer properties
        this.lbPrinterProperties.LinkClicked += new LinkLabelLinkClickedEventHandler(this.Printer_Properties);

        // 4 Print Area
        this.cbOption.ListPanel.SelectedIndexChanged += new EventHandler(cbOption_SelectedIndexChanged);

        // 5 Page number
        this.nbFromPages.ValueChanged += new EventHandler(this.PageRange_ValueChanged);
        // Both range boxes share one handler, which tells them apart by sender.
        this.nbToPages.ValueChanged += new EventHandler(this.PageRange_ValueChanged);

        // 6 Duplex
        this.cbSupportSideOrFlip.ListPanel.SelectedIndexChanged += new EventHandler(cbSupportSideOrFlip_SelectedIndexChanged);

        // 7 Collated
        this.pnCollate.ListPanel.SelectedIndexChanged += new EventHandler(pnCollate_SelectedIndexChanged);

        // 8 PaperType Size
        this.labelPageSetup.LinkClicked += new LinkLabelLinkClickedEventHandler(labelPageSetup_LinkClicked);

        // 9 Oreintation
        this.pbOreintation.ListPanel.SelectedIndexChanged += new EventHandler(this.pbOreintation_SelectedIndexChanged);
        this.pnPaperSize.ListPanel.SelectedIndexChanged += new EventHandler(this.pnPaperSize_SelectedIndexChanged);

        // 10 Margin
        this.pnMargins.ListPanel.SelectedIndexChanged += new EventHandler(this.pnMargins_SelectedIndexChanged);

        // 11 Scale
        this.pnScale.ListPanel.SelectedIndexChanged += new EventHandler(this.pnScale_SelectedIndexChanged);

        // 12  Zoom
        this.cbZoom.SelectedIndexChanged += new EventHandler(this.cbZoom_SelectedIndexChanged);

        // 13 Page counter
        this.pageCounter.ValueChanged += new EventHandler(this.pageCounter_ValueChanged);
        // In enhanced mode the page counter handlers are wired only here; InitializeToolStrip
        // wires its own counter for the simple layout.
        this.pageCounter.KeyUp += new KeyEventHandler(this.pageCounter_KeyUp);
        this.pageCounter.LostFocus += new EventHandler(this.pageCounter_LostFocus);
    }

    /// <summary>
    /// Removal with fresh delegate objects works because delegates compare equal by target and
    /// method. Called from OnClosed only when enhancePreview is set, matching the single sets()
    /// call in OnShown.
    /// </summary>
    private void unSets()
    {
        // Pass on to the associated Spread View!
        this.mySpread.PrintDocument -= new PrintDocumentEventHandler(this.OnPrintPageEvent);

        // 0 Print button
        this.btPrint.Click -= new EventHandler(this.btnPrint_Clicked);

        // 1 page copies
        this.nbPageCopies.ValueChanged -= new EventHandler(this.PageCopies_ValueChanged);
        this.nbPageCopies.LostFocus -= new EventHandler(PageCopies_KeyUp);

        // 2 Printer display
        this.cmbPrinter.ListPanel.SelectedIndexChanged -= new EventHandler(this.Printer_Changed);

        // 3 Printer properties
        this.lbPrinterProperties.LinkClicked -= new LinkLabelLinkClickedEventHandler(this.Printer_Properties);

        // 4 Print Area
        this.cbOption.ListPanel.SelectedIndexChanged -= new EventHandler(cbOption_SelectedIndexChanged);

        // 5 Page number
        this.nbFromPages.ValueChanged -= new EventHandler(this.PageRange_ValueChanged);
        this.nbToPages.ValueChanged -= new EventHandler(this.PageRange_ValueChanged);

        // 6 Duplex
        this.cbSupportSideOrFlip.ListPanel.SelectedIndexChanged -= new EventHandler(cbSupportSideOrFlip_SelectedIndexChanged);

        // 7 Collated
        this.pnCollate.ListPanel.SelectedIndexChanged -= new EventHandler(pnCollate_SelectedIndexChanged);

        // 8 PaperType Size
        this.labelPageSetup.LinkClicked -= new LinkLabelLinkClickedEventHandler(labelPageSetup_LinkClicked);

        // 9 Oreintation
        this.pbOreintation.ListPanel.SelectedIndexChanged -= new EventHandler(this.pbOreintation_SelectedIndexChanged);
        this.pnPaperSize.ListPanel.SelectedIndexChanged -= new EventHandler(this.pnPaperSize_SelectedIndexChanged);

        // 10 Margin
        this.pnMargins.ListPanel.SelectedIndexChanged -= new EventHandler(this.pnMargins_SelectedIndexChanged);

        // 11 Scale
        this.pnScale.ListPanel.SelectedIndexChanged -= new EventHandler(this.pnScale_SelectedIndexChanged);

        // 12  Zoom
        this.cbZoom.SelectedIndexChanged -= new EventHandler(this.cbZoom_SelectedIndexChanged);

        // 13 Page counter
        this.pageCounter.ValueChanged -= new EventHandler(this.pageCounter_ValueChanged);
        this.pageCounter.KeyUp -= new KeyEventHandler(this.pageCounter_KeyUp);
        this.pageCounter.LostFocus -= new EventHandler(this.pageCounter_LostFocus);
    }

    /// <summary>
    /// True when the dialog was built for a different setup than the arguments describe: another
    /// sheet index, other EnhancePreview or ShowPageSetupButton flags, or another effective print
    /// area. Example: a dialog built with EnhancePreview true, given a PrintInfo whose
    /// EnhancePreview is false, returns true.
    /// </summary>
    internal bool IsPrintInfoChange(int sheetIndex, PrintInfo printInfo)
    {
        return !(this.sheetIndex == sheetIndex && printInfo.EnhancePreview == enhancePreview
            && printInfo.ShowPageSetupButton == showPageSetupButton
            && this.printArea == (this.mySpread.FirstPrintSheet == -1 ? PrintArea.SelectedSheets : this.mySpread.printArea));
    }

    protected override void OnShown(EventArgs e)
    {
        // Copies the document's orientation into the printer settings' defaults before the pickers
        // and properties dialog read them.
        Document.PrinterSettings.DefaultPageSettings.Landscape = Document.DefaultPageSettings.Landscape;

        PrintInfo info = this.mySpread.Sheets[this.sheetIndex].PrintInfo;
        bool enhancePreview = info.EnhancePreview;

        // These controls exist only in the enhanced layout; the row is laid out left to right with
        // 5 px gaps after the localized captions have their final widths.
        if (this.nbToPages != null && this.lbTo != null && this.lbPages != null && this.nbFromPages != null)
        {
            nbFromPages.Location = new Point(lbPages.Right + 5, nbFromPages.Location.Y);
            lbTo.Location = new Point(nbFromPages.Right + 5, lbPages.Location.Y);
            nbToPages.Location = new Point(lbTo.Right + 5, nbFromPages.Location.Y);
        }        

        // Snapshot of every sheet's print settings before any handler can change them;
        // ApplyPrintRange relies on an entry for each sheet index.
        oldSheets = new Dictionary<int, PrintInfo>();
        for (int i = 0; i < this.mySpread.SheetCount; ++i)
        {
            oldSheets.Add(i, (PrintInfo)this.mySpread.Sheets[i].PrintInfo.Clone());
        }

        if (enhancePreview)
        {
            // Copies are hidden when the sheet prints to PDF.
            this.pnCopies.Visible = !info.PrintToPdf;
            // Order matters: handlers are wired first but isLoading stays true, so the selections
            // made by SetPrinter, UpdateSheetParameters and the print-area switch only show values
            // and write nothing back. myPrinterSettings must be the document's settings before
            // UpdateSheetParameters reads copies, collate and duplex from it.
            isLoading = true;
            sets();
            this.myPrinterSettings = Document.PrinterSettings;
            InitMarginPresets();
            SetPrinter(this.myPrinterSettings.PrinterName);
            UpdateSheetParameters(this.sheetIndex, false);
            // UpdateSheetParameters always selects the active-sheet area, so the whole-workbook
            // case is restored after it.
            if (this.printArea == PrintArea.EntireWorkbook)
            {
                this.cbOption.ListPanel.SelectedIndex = 1;
            }

            isLoading = false;
        }

        base.OnShown(e);
    }

    /// <summary>
    /// Fits the margin value area into the height left under tableLayoutPanel3, less a fixed 42 px;
    /// e.g. 400 - 120 - 42 = 238 px.
    /// </summary>
    private void pnMargins_Resize(object sender, EventArgs e)
    {
        this.pageMarginValueLayout.Height = this.tableLayoutPanel12.Height - this.tableLayoutPanel3.Height - 42;
    }

    /// <summary>
    /// Handles page events only for preview rendering: it keeps StartPage inside the new page
    /// count, resyncs the pickers and updates the total shown next to the counter.
    /// </summary>
    private void OnPrintPageEvent(object sender, PrintDocumentEventArgs e)
    {
        if (e.PrintAction == PrintAction.PrintToPreview)
        {
            if (e.EventType == PrintDocumentEventType.BeginPrintDocument)
            {
                // A rebuilt document can have fewer pages; e.g. StartPage 4 with a new total of 3
                // jumps back to the first page.
                if (pnPrintPreview.StartPage >= e.TotalPage)
                {
                    pnPrintPreview.StartPage = 0;
                }

                // Called directly so the counter and pickers follow the new document even when
                // StartPage did not change and StartPageChanged does not fire.
                StartPageValueChanged(null, EventArgs.Empty);
            }

            // At the end the zero-based CurrentPage + 1 is the final count; before that, TotalPage
            // is shown.
            if (e.EventType == PrintDocumentEventType.EndPrintDocument)
            {
                SetPageTextOnPrinterEnd(e.CurrentPage + 1);
            }
            else
            {
                SetPageTextOnPrinterEnd(e.TotalPage);
            }

            // Do a yield
            if (e.CurrentPage >= 0)
            {
                this.mySpread.SafeAbort(this.mySpread);
            }
        }
    }

    /// <summary>
    /// Turns a 1-based page number into a sheet index by subtracting each printing sheet's page
    /// count in order until nothing is left. printArea is the print-area picker index; 1 means all
    /// visible sheets. Example: sheets with 3 and 4 pages, page 5: 5 - 3 = 2 moves on, 2 - 4 = -2
    /// stops, giving the second sheet; page 3 leaves 0 and stays on the first.
    /// </summary>
    private int getSheetIndexByPageIndex(int pageIndex, int printArea)
    {
        int[] sheets = this.GetPrintingSheets(printArea != 1);

        int sheetCount = sheets.Length;
        int i = 0;

        while (i < sheetCount && pageIndex > 0)
        {
            SheetView sheet = this.mySpread.Sheets[sheets[i]];
            PrintInfo info = sheet.PrintInfo;
            // A sheet without a printSession adds no pages to the count.
            if (info.printSession != null)
            {
                pageIndex -= info.printSession.Count;
            }

            // With notes printed at the end, info.currentRow is subtracted as well.
            if (info.PrintNotes == PrintNotes.AtEnd && info.currentRow > 0)
            {
                pageIndex -= info.currentRow;
            }

            // The index advances only while pages remain, so a page that ends exactly on a sheet's
            // last page stays on that sheet.
            if (pageIndex > 0)
            {
                i++;
            }
        }

        return sheets[i];
    }

    private void SetPageTextOnPrinterEnd(int totalPage)
    {
        // Clamped so an empty document still reads as one page. Tag keeps the number as an int for
        // btnPrint_Clicked and GetCurrentSheetIndex.
        totalPage = Math.Max(totalPage, 1);
        this.LblOf.Text = " " + string.Format(this.TabCross, totalPage);
        this.LblOf.Tag = totalPage;
        this.LblOf.Visible = true;
        this.pageCounter.Visible = true;
        // Repaints the label immediately, while the document is still being generated.
        this.LblOf.Update();
    }

    /// <summary>
    /// Checks only the given item. With a null item, as when the split button's own click passes
    /// null, every entry ends unchecked.
    /// </summary>
    private void SetZoomItemChecked(ToolStripMenuItem item)
    {
        foreach (ToolStripMenuItem control in this.zoomToolStripSplitButton.DropDownItems)
        {
            control.Checked = item == control;
        }
    }

    protected override void CreateHandle()
    {
        // Refusing to create the window for invalid printer settings means the dialog never
        // appears with a printer it cannot use.
        if (Document != null && !Document.PrinterSettings.IsValid)
        {
            throw new InvalidPrinterException(Document.PrinterSettings);
        }

        base.CreateHandle();
    }

    /// <summary>
    /// Builds the simple layout: print, page setup and zoom buttons, page-grid buttons and Close,
    /// with the page counter hosted at the right. Layout is suspended while items are configured
    /// and resumed at the end.
    /// </summary>
    private void InitializeToolStrip()
    {
        this.toolStrip1 = new ToolStrip();
        this.printToolStripButton = new ToolStripButton();
        this.pageSetting = new ToolStripButton();
        this.zoomToolStripSplitButton = new ToolStripSplitButton();
        this.autoToolStripMenuItem = new ToolStripMenuItem();
        this.toolStripMenuItem1 = new ToolStripMenuItem();
        this.toolStripMenuItem2 = new ToolStripMenuItem();
        this.toolStripMenuItem3 = new ToolStripMenuItem();
        this.toolStripMenuItem4 = new ToolStripMenuItem();
        this.toolStripMenuItem5 = new ToolStripMenuItem();
        this.toolStripMenuItem6 = new ToolStripMenuItem();
        this.toolStripMenuItem7 = new ToolStripMenuItem();
        this.toolStripMenuItem8 = new ToolStripMenuItem();
        this.separatorToolStripSeparator = new ToolStripSeparator();
        this.onepageToolStripButton = new ToolStripButton();
        this.twopagesToolStripButton = new ToolStripButton();
        this.threepagesToolStripButton = new ToolStripButton();
        this.fourpagesToolStripButton = new ToolStripButton();
        this.sixpagesToolStripButton = new ToolStripButton();
        this.separatorToolStripSeparator1 = new ToolStripSeparator();
        this.closeToolStripButton = new ToolStripButton();
        this.pageCounter = new NumericUpDown();
        this.pageToolStripLabel = new ToolStripLabel();
        this.toolStrip1.SuspendLayout();
        this.pageCounter.BeginInit();
        this.SuspendLayout();

        // Order here is the left-to-right order on the strip; the counter host and page label are
        // appended later with right alignment.
        this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.printToolStripButton,
            this.pageSetting,
            this.zoomToolStripSplitButton,
            this.separatorToolStripSeparator,
            this.onepageToolStripButton,
            this.twopagesToolStripButton,
            this.threepagesToolStripButton,
            this.fourpagesToolStripButton,
            this.sixpagesToolStripButton,
            this.separatorToolStripSeparator1,
            this.closeToolStripButton });
        this.toolStrip1.Name = "toolStrip1";
        this.toolStrip1.RenderMode = ToolStripRenderMode.System;
        this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;

        this.printToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.printToolStripButton.Name = "printToolStripButton";

        this.pageSetting.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.pageSetting.Name = "pageSetting";

        this.zoomToolStripSplitButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.zoomToolStripSplitButton.DoubleClickEnabled = true;
        this.zoomToolStripSplitButton.DropDownItems.AddRange(new ToolStripItem[] {
            this.autoToolStripMenuItem,
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4,
            this.toolStripMenuItem5,
            this.toolStripMenuItem6,
            this.toolStripMenuItem7,
            this.toolStripMenuItem8 });
        this.zoomToolStripSplitButton.Name = "zoomToolStripSplitButton";

        // Auto starts checked; every entry checks on click and SetZoomItemChecked unchecks the
        // others.
        this.autoToolStripMenuItem.CheckOnClick = true;
        this.autoToolStripMenuItem.DoubleClickEnabled = true;
        this.autoToolStripMenuItem.Checked = true;
        this.autoToolStripMenuItem.Name = "autoToolStripMenuItem";
        this.autoToolStripMenuItem.Text = this.rsm.GetString("Zoom_Auto");

        this.toolStripMenuItem1.CheckOnClick = true;
        this.toolStripMenuItem1.DoubleClickEnabled = true;
        this.toolStripMenuItem1.Name = "toolStripMenuItem1";
        this.toolStripMenuItem1.Text = this.rsm.GetString("Zoom_500");

        this.toolStripMenuItem2.CheckOnClick = true;
        this.toolStripMenuItem2.DoubleClickEnabled = true;
        this.toolStripMenuItem2.Name = "toolStripMenuItem2";
        this.toolStripMenuItem2.Text = this.rsm.GetString("Zoom_250");

        this.toolStripMenuItem3.CheckOnClick = true;
        this.toolStripMenuItem3.DoubleClickEnabled = true;
        this.toolStripMenuItem3.Name = "toolStripMenuItem3";
        this.toolStripMenuItem3.Text = this.rsm.GetString("Zoom_150");

        this.toolStripMenuItem4.CheckOnClick = true;
        this.toolStripMenuItem4.DoubleClickEnabled = true;
        this.toolStripMenuItem4.Name = "toolStripMenuItem4";
        this.toolStripMenuItem4.Text = this.rsm.GetString("Zoom_100");

        this.toolStripMenuItem5.CheckOnClick = true;
        this.toolStripMenuItem5.DoubleClickEnabled = true;
        this.toolStripMenuItem5.Name = "toolStripMenuItem5";
        this.toolStripMenuItem5.Text = this.rsm.GetString("Zoom_75");

        this.toolStripMenuItem6.CheckOnClick = true;
        this.toolStripMenuItem6.DoubleClickEnabled = true;
        this.toolStripMenuItem6.Name = "toolStripMenuItem6";
        this.toolStripMenuItem6.Text = this.rsm.GetString("Zoom_50");

        this.toolStripMenuItem7.CheckOnClick = true;
        this.toolStripMenuItem7.DoubleClickEnabled = true;
        this.toolStripMenuItem7.Name = "toolStripMenuItem7";
        this.toolStripMenuItem7.Text = this.rsm.GetString("Zoom_25");

        this.toolStripMenuItem8.CheckOnClick = true;
        this.toolStripMenuItem8.DoubleClickEnabled = true;
        this.toolStripMenuItem8.Name = "toolStripMenuItem8";
        this.toolStripMenuItem8.Text = this.rsm.GetString("Zoom_10");

        this.separatorToolStripSeparator.Name = "separatorToolStripSeparator";

        this.onepageToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.onepageToolStripButton.Name = "onepageToolStripButton";
        this.onepageToolStripButton.Text = this.rsm.GetString("Pages_Number_View_One");

        this.twopagesToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.twopagesToolStripButton.Name = "twopagesToolStripButton";
        this.twopagesToolStripButton.Text = this.rsm.GetString("Pages_Number_View_Two");

        this.threepagesToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.threepagesToolStripButton.Name = "threepagesToolStripButton";
        this.threepagesToolStripButton.Text = this.rsm.GetString("Pages_Number_View_Three");

        this.fourpagesToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.fourpagesToolStripButton.Name = "fourpagesToolStripButton";
        this.fourpagesToolStripButton.Text = this.rsm.GetString("Pages_Number_View_Four");

        this.sixpagesToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.sixpagesToolStripButton.Name = "sixpagesToolStripButton";
        this.sixpagesToolStripButton.Text = this.rsm.GetString("Pages_Number_View_Six");

        this.separatorToolStripSeparator1.Name = "separatorToolStripSeparator1";

        this.closeToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
        this.closeToolStripButton.Name = "closeToolStripButton";
        this.closeToolStripButton.Text = this.rsm.GetString("Button_Close");

        // Counter runs 1 to 1000 and stays hidden until SetPageTextOnPrinterEnd first reports a
        // total.
        this.pageCounter.Text = "1";
        this.pageCounter.DecimalPlaces = 0;
        this.pageCounter.Minimum = 1;
        this.pageCounter.Maximum = 1000;
        // Wired here because sets() is not used in this layout.
        this.pageCounter.ValueChanged += new EventHandler(this.pageCounter_ValueChanged);
        this.pageCounter.KeyUp += new KeyEventHandler(this.pageCounter_KeyUp);
        this.pageCounter.LostFocus += new EventHandler(this.pageCounter_LostFocus);
        this.pageCounter.Name = "pageCounter";
        this.pageCounter.Visible = false;

        this.pageToolStripLabel.Alignment = ToolStripItemAlignment.Right;
        this.pageToolStripLabel.Name = "pageToolStripLabel";

        // Dock Fill takes over the size and location set just before it.
        this.pnPrintPreview.Size = new Size(792, 610);
        this.pnPrintPreview.Location = new Point(0, 43);
        this.pnPrintPreview.Dock = DockStyle.Fill;
        // Keeps the counter in step when the preview control scrolls to another page.
        this.pnPrintPreview.StartPageChanged += new EventHandler(this.StartPageValueChanged);

        this.printToolStripButton.Click += new EventHandler(this.printToolStripButton_Click);
        this.pageSetting.Click += new EventHandler(this.pageSetting_Click);
        this.zoomToolStripSplitButton.ButtonClick += new EventHandler(this.zoomToolStripSplitButton_ButtonClick);
        this.autoToolStripMenuItem.Click += new EventHandler(this.zoomAuto_Click);
        this.toolStripMenuItem1.Click += new EventHandler(this.zoom500_Click);
        this.toolStripMenuItem2.Click += new EventHandler(this.zoom250_Click);
        this.toolStripMenuItem3.Click += new EventHandler(this.zoom150_Click);
        this.toolStripMenuItem4.Click += new EventHandler(this.zoom100_Click);
        this.toolStripMenuItem5.Click += new EventHandler(this.zoom75_Click);
        this.toolStripMenuItem6.Click += new EventHandler(this.zoom50_Click);
        this.toolStripMenuItem7.Click += new EventHandler(this.zoom25_Click);
        this.toolStripMenuItem8.Click += new EventHandler(this.zoom10_Click);
        this.onepageToolStripButton.Click += new EventHandler(this.onepageToolStripButton_Click);
        this.twopagesToolStripButton.Click += new EventHandler(this.twopagesToolStripButton_Click);
        this.threepagesToolStripButton.Click += new EventHandler(this.threepagesToolStripButton_Click);
        this.fourpagesToolStripButton.Click += new EventHandler(this.fourpagesToolStripButton_Click);
        this.sixpagesToolStripButton.Click += new EventHandler(this.sixpagesToolStripButton_Click);
        this.closeToolStripButton.Click += new EventHandler(this.closeToolStripButton_Click);
        this.closeToolStripButton.Paint += new PaintEventHandler(this.closeToolStripButton_Paint);

        // Indexes into the image strip loaded in the constructor; index 7 is the page setup image.
        this.toolStrip1.ImageList = this.imageList1;
        this.printToolStripButton.ImageIndex = 0;
        this.pageSetting.ImageIndex = 7;
        this.zoomToolStripSplitButton.ImageIndex = 1;
        this.onepageToolStripButton.ImageIndex = 2;
        this.twopagesToolStripButton.ImageIndex = 3;
        this.threepagesToolStripButton.ImageIndex = 4;
        this.fourpagesToolStripButton.ImageIndex = 5;
        this.sixpagesToolStripButton.ImageIndex = 6;

        this.pnPrintPreview.TabIndex = 0;
        this.toolStrip1.TabIndex = 1;

        this.zoomToolStripSplitButton.DefaultItem = this.autoToolStripMenuItem;
        ToolStripDropDownMenu dropDown = this.zoomToolStripSplitButton.DropDown as ToolStripDropDownMenu;
        if (dropDown != null)
        {
            dropDown.ShowCheckMargin = true;
            dropDown.ShowImageMargin = false;
            dropDown.RenderMode = ToolStripRenderMode.System;
        }

        // A NumericUpDown cannot sit on a ToolStrip directly, so it is wrapped in a control host.
        ToolStripControlHost counterHost = new ToolStripControlHost(this.pageCounter) { Alignment = ToolStripItemAlignment.Right };
        this.toolStrip1.Items.Add(counterHost);
        this.toolStrip1.Items.Add(this.pageToolStripLabel);

        this.Text = this.rsm.GetString("PrintPreviewDialog_Title");
        // The strip is added after the preview so it docks first at the top and the fill-docked
        // preview takes the remaining area.
        this.Controls.Add(this.pnPrintPreview);
        this.Controls.Add(this.toolStrip1);
        this.ClientSize = new Size(400, 300);
        this.MinimizeBox = false;
        this.ShowInTaskbar = false;
        this.SizeGripStyle = SizeGripStyle.Hide;
        this.toolStrip1.ResumeLayout(false);
        this.pageCounter.EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private void InitializeEnhancedLayout()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Sets title and section fonts, puts the page counter into its panel with limits 1 to 1000,
    /// and re-hosts the preview control to fill a scrolling panel with its page change handler
    /// attached.
    /// </summary>
    private void InitializeEnhancedControls()
    {
        lbTitle.Font = new Font(lbTitle.Font.FontFamily, 15f, FontStyle.Bold);
        labelPrinterType.Font = new Font(labelPrinterType.Font.FontFamily, 11f, FontStyle.Bold);
        lbSettings.Font = new Font(lbSettings.Font.FontFamily, 11f, FontStyle.Bold);

        this.pageCounter.Text = "1";
        this.pageCounter.DecimalPlaces = 0;
        this.pageCounter.Minimum = 1;
        this.pageCounter.Maximum = 1000;
        this.pnPageCounter.Controls.Add(this.pageCounter);

        this.pnPrintPreview.TabIndex = 0;
        this.pnPreviewHost.AutoScroll = true;
        this.pnPreviewHost.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.pnPreviewHost.Controls.Add(this.pnPrintPreview);
        this.pnPrintPreview.BackColor = SystemColors.Control;
        this.pnPrintPreview.Location = new Point(0, 0);
        this.pnPrintPreview.Dock = DockStyle.Fill;
        this.pnPrintPreview.StartPageChanged += new EventHandler(this.StartPageValueChanged);

        this.Text = this.rsm.GetString("PrintPreviewDialog_Title");
        this.MinimumSize = new Size(600, 480);
        this.MinimizeBox = false;
        this.ShowInTaskbar = false;
        this.SizeGripStyle = SizeGripStyle.Hide;
    }

    /// <summary>
    /// Maps the picker index to a zoom factor, where 1.0 is 100%. Index 0 turns on AutoZoom;
    /// assigning Zoom switches auto mode off.
    /// </summary>
    private void cbZoom_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        switch (this.cbZoom.SelectedIndex)
        {
            case 0:
                this.pnPrintPreview.AutoZoom = true;
                break;
            case 1:
                this.pnPrintPreview.Zoom = 5d;
                break;
            case 2:
                this.pnPrintPreview.Zoom = 2.5;
                break;
            case 3:
                this.pnPrintPreview.Zoom = 1.5;
                break;
            case 4:
                this.pnPrintPreview.Zoom = 1d;
                break;
            case 5:
                this.pnPrintPreview.Zoom = 0.75;
                break;
            case 6:
                this.pnPrintPreview.Zoom = 0.5;
                break;
            case 7:
                this.pnPrintPreview.Zoom = 0.25;
                break;
            case 8:
                this.pnPrintPreview.Zoom = 0.1;
                break;
        }
    }

    /// <summary>
    /// Rows × Columns sets how many pages show at once: 2 × 2 shows four, 2 × 3 six, 1 × 3 three, 1
    /// × 2 two.
    /// </summary>
    private void fourpagesToolStripButton_Click(object sender, EventArgs e)
    {
        this.pnPrintPreview.Rows = 2;
        this.pnPrintPreview.Columns = 2;
    }

    private void onepageToolStripButton_Click(object sender, EventArgs e)
    {
        this.pnPrintPreview.Rows = 1;
        this.pnPrintPreview.Columns = 1;
    }

    /// <summary>
    /// Prints the document as it is, without the range checks and PageState setup done by
    /// btnPrint_Clicked.
    /// </summary>
    private void printToolStripButton_Click(object sender, EventArgs e)
    {
        if (this.pnPrintPreview.Document != null)
        {
            this.pnPrintPreview.Document.Print();
        }
    }

    /// <summary>
    /// Opens page setup for the sheet that owns the current page; only OK refreshes every printing
    /// sheet.
    /// </summary>
    private void pageSetting_Click(object sender, EventArgs e)
    {
        int index = GetCurrentSheetIndex();
        if (this.mySpread.ShowPageSetupForSheet(index, false, false, this.myPrinterSettings, true, false) == DialogResult.OK)
        {
            RaisePrintSettingsChanged(new PrintRefreshEventArgs { RefreshAll = true, SheetIndexes = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1) });
        }
    }

    /// <summary>
    /// Called by the owner after settings change; skipped while refreshPreviewEnabled is cleared.
    /// </summary>
    internal void RefreshPreview()
    {
        if (this.refreshPreviewEnabled)
        {
            this.pnPrintPreview.InvalidatePreview();
        }
    }

    private void sixpagesToolStripButton_Click(object sender, EventArgs e)
    {
        this.pnPrintPreview.Rows = 2;
        this.pnPrintPreview.Columns = 3;
    }

    private void threepagesToolStripButton_Click(object sender, EventArgs e)
    {
        this.pnPrintPreview.Rows = 1;
        this.pnPrintPreview.Columns = 3;
    }

    private void twopagesToolStripButton_Click(object sender, EventArgs e)
    {
        this.pnPrintPreview.Rows = 1;
        this.pnPrintPreview.Columns = 2;
    }

    /// <summary>
    /// Clicking the button part resets to auto zoom, passing a null sender.
    /// </summary>
    private void zoomToolStripSplitButton_ButtonClick(object sender, EventArgs e)
    {
        zoomAuto_Click(null, EventArgs.Empty);
    }

    /// <summary>
    /// Resyncs the enhanced pickers to the sheet owning the first visible page. The counter is
    /// 1-based and StartPage 0-based, so StartPage 2 shows as 3; setting Value re-enters
    /// pageCounter_ValueChanged, which assigns the same StartPage back.
    /// </summary>
    private void StartPageValueChanged(object sender, EventArgs e)
    {
        this.pageCounter.Value = this.pnPrintPreview.StartPage + 1;
        // The previous isLoading value is restored at the end, so a call made during loading stays
        // in loading state.
        bool loading = this.isLoading;
        int index = getSheetIndexByPageIndex((int)this.pageCounter.Value, this.cbOption.ListPanel.SelectedIndex);
        this.isLoading = true;
        UpdateOrientationAndScale(index);
        this.pnMargins.ListPanel.SelectedIndex = GetMarginPresetIndex(index);
        PrintInfo info = this.mySpread.Sheets[index].PrintInfo;
        // When the sheet's margins match no preset, slot 0 of marginPresets is updated to this
        // sheet's margins.
        if (this.pnMargins.ListPanel.SelectedIndex == 0)
        {
            this.marginPresets[0] = info.Margin;
        }

        UpdateLastCustomMarginText(index);
        // The paper list always ends with the "more" item added by UpdatePrinterSettings; the loop
        // skips it and it is the fallback when no size matches.
        Control.ControlCollection paperItems = this.pnPaperSize.ListPanel.Items;
        if (paperItems.Count > 0)
        {
            int selected = paperItems.Count - 1;
            PaperSize paperSize = info.PaperSize;
            if (paperSize != null)
            {
                for (int i = 0; i < paperItems.Count - 1; i++)
                {
                    PrintOptionItem paperItem = (PrintOptionItem)paperItems[i];
                    PaperSize size = paperItem.Data as PaperSize;
                    // A size matches only when kind, raw kind, width and height are all equal;
                    // with several matches the last one wins.
                    if (size != null && size.Kind == paperSize.Kind && size.RawKind == paperSize.RawKind
                        && size.Width == paperSize.Width && size.Height == paperSize.Height)
                    {
                        selected = i;
                    }
                }

                this.pnPaperSize.ListPanel.SelectedIndex = selected;
            }
            else
            {
                // A sheet without a paper size shows the first listed size.
                this.pnPaperSize.ListPanel.SelectedIndex = 0;
            }
        }

        this.isLoading = loading;
    }

    /// <summary>
    /// Chart sheets follow their Orientation alone. Other sheets show landscape for Landscape, or
    /// for Auto on custom paper; Auto on other paper shows portrait.
    /// </summary>
    private void UpdateOrientationAndScale(int index)
    {
        SheetView sheet = this.mySpread.Sheets[index];
        PrintInfo info = sheet.PrintInfo;
        GrapeCity.Spreadsheet.ISheet worksheet = sheet.Worksheet;
        bool isChartSheet = worksheet != null && worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
        if (isChartSheet)
        {
            if (info.Orientation == PrintOrientation.Portrait)
            {
                pbOreintation.ListPanel.SelectedIndex = 0;
            }
            else
            {
                pbOreintation.ListPanel.SelectedIndex = 1;
            }
        }
        else if (info.Orientation == PrintOrientation.Landscape || (info.Orientation == PrintOrientation.Auto && this.mySpread.PageState.IsCustomPaper))
        {
            pbOreintation.ListPanel.SelectedIndex = 1;
        }
        else
        {
            pbOreintation.ListPanel.SelectedIndex = 0;
        }

        // Smart print maps pages tall × wide to a scale entry: 1 × 1 fit sheet, 0 tall × 1 wide
        // fit columns, 1 tall × 0 wide fit rows, anything else custom. Example: 2 tall × 1 wide
        // selects custom (4).
        if (info.UseSmartPrint)
        {
            if (info.SmartPrintPagesTall == 1 && info.SmartPrintPagesWide == 1)
            {
                this.pnScale.ListPanel.SelectedIndex = 1;
            }
            else if (info.SmartPrintPagesTall == 0 && info.SmartPrintPagesWide == 1)
            {
                this.pnScale.ListPanel.SelectedIndex = 2;
            }
            else if (info.SmartPrintPagesTall == 1 && info.SmartPrintPagesWide == 0)
            {
                this.pnScale.ListPanel.SelectedIndex = 3;
            }
            else
            {
                this.pnScale.ListPanel.SelectedIndex = 4;
            }
        }
        else
        {
            // Without smart print, a printing zoom of exactly 1 means no scaling; any other factor
            // shows as custom.
            this.pnScale.ListPanel.SelectedIndex = info.PrintingZoomFactor == 1f ? 0 : 4;
        }
    }

    protected override bool ProcessTabKey(bool forward)
    {
        // Tab moves through every selectable control, nested ones included, and wraps around at
        // either end.
        return this.SelectNextControl(this.ActiveControl, forward, true, true, true);
    }

    [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
    protected override bool ProcessDialogKey(Keys keyData)
    {
        // Plain arrow keys return false, so the dialog does not treat them as navigation and the
        // focused control can handle them.
        if ((keyData & (Keys.Control | Keys.Alt)) == Keys.None)
        {
            Keys keyCode = keyData & Keys.KeyCode;
            if (keyCode == Keys.Left || keyCode == Keys.Up || keyCode == Keys.Right || keyCode == Keys.Down)
            {
                return false;
            }
        }

        // Alt+R opens printer properties and Alt+G page setup; the key still goes on to the base
        // handler afterwards.
        if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
        {
            if ((keyData & Keys.KeyCode) == Keys.R)
            {
                Printer_Properties(null, null);
            }

            if ((keyData & Keys.KeyCode) == Keys.G)
            {
                labelPageSetup_LinkClicked(null, null);
            }
        }

        return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Pushes the typed page to the preview on each key release instead of waiting for focus to
    /// leave.
    /// </summary>
    private void pageCounter_KeyUp(object sender, KeyEventArgs e)
    {
        pageCounter_ValueChanged(sender, EventArgs.Empty);
    }

    private void pageCounter_LostFocus(object sender, EventArgs e)
    {
        // A box left empty gets its numeric value back as text; the same rule holds for the copies
        // box below.
        if (string.IsNullOrEmpty(this.pageCounter.Text) && (int)this.pageCounter.Value > 0)
        {
            this.pageCounter.Text = ((int)this.pageCounter.Value).ToString();
        }
    }

    private void PageCopies_KeyUp(object sender, EventArgs e)
    {
        if (string.IsNullOrEmpty(this.nbPageCopies.Text) && (int)this.nbPageCopies.Value > 0)
        {
            this.nbPageCopies.Text = ((int)this.nbPageCopies.Value).ToString();
        }
    }

    private void pageCounter_ValueChanged(object sender, EventArgs e)
    {
        // The counter is 1-based and StartPage 0-based: value 3 shows the third page as StartPage
        // 2. A value below 1 is replaced by the current StartPage + 1.
        int startPage = (int)this.pageCounter.Value - 1;
        if (startPage >= 0)
        {
            this.pnPrintPreview.StartPage = startPage;
            return;
        }

        this.pageCounter.Value = this.pnPrintPreview.StartPage + 1;
    }

    /// <summary>
    /// Each fixed zoom entry checks itself, then sets its factor, which turns AutoZoom off.
    /// </summary>
    private void zoom10_Click(object sender, EventArgs e)
    {
        SetZoomItemChecked(sender as ToolStripMenuItem);
        this.pnPrintPreview.Zoom = 0.1;
    }

    private void zoom100_Click(object sender, EventArgs e)
    {
        SetZoomItemChecked(sender as ToolStripMenuItem);
        this.pnPrintPreview.Zoom = 1d;
    }

    private void zoom150_Click(object sender, EventArgs e)
    {
        SetZoomItemChecked(sender as ToolStripMenuItem);
        this.pnPrintPreview.Zoom = 1.5;
    }

    private void zoom25_Click(object sender, EventArgs e)
    {
        SetZoomItemChecked(sender as ToolStripMenuItem);
        this.pnPrintPreview.Zoom = 0.25;
    }

    private void zoom250_Click(object sender, EventArgs e)
    {
        SetZoomItemChecked(sender as ToolStripMenuItem);
        this.pnPrintPreview.Zoom = 2.5;
    }

    private void zoom50_Click(object sender, EventArgs e)
    {
        SetZoomItemChecked(sender as ToolStripMenuItem);
        this.pnPrintPreview.Zoom = 0.5;
    }

    private void zoom500_Click(object sender, EventArgs e)
    {
        SetZoomItemChecked(sender as ToolStripMenuItem);
        this.pnPrintPreview.Zoom = 5d;
    }

    private void zoom75_Click(object sender, EventArgs e)
    {
        SetZoomItemChecked(sender as ToolStripMenuItem);
        this.pnPrintPreview.Zoom = 0.75;
    }

    private void zoomAuto_Click(object sender, EventArgs e)
    {
        SetZoomItemChecked(sender as ToolStripMenuItem);
        this.pnPrintPreview.AutoZoom = true;
    }

    private void closeToolStripButton_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    private void closeToolStripButton_Paint(object sender, PaintEventArgs e)
    {
        ToolStripItem item = sender as ToolStripItem;
        // A 1 px border is drawn only while the text-only Close button is not highlighted; width
        // and height are reduced by one so the right and bottom lines fall inside the item.
        if (item != null && !item.Selected)
        {
            Rectangle border = new Rectangle(0, 0, item.Bounds.Width - 1, item.Bounds.Height - 1);
            using (Pen pen = new Pen(SystemColors.ControlDark))
            {
                e.Graphics.DrawRectangle(pen, border);
            }
        }
    }

    /// <summary>
    /// Copies go into the printer settings and into every printing sheet's PrintInfo, cast to
    /// short. refreshPreviewEnabled is cleared around the raise so RefreshPreview calls made by
    /// listeners are skipped.
    /// </summary>
    private void PageCopies_ValueChanged(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        NumericUpDown copies = sender as NumericUpDown;
        this.myPrinterSettings.Copies = (short)copies.Value;
        this.refreshPreviewEnabled = false;
        int[] sheets = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1);
        for (int i = 0; i < sheets.Length; i++)
        {
            PrintInfo info = this.mySpread.Sheets[sheets[i]].PrintInfo;
            info.Copies = this.myPrinterSettings.Copies;
        }

        RaisePrintSettingsChanged(new PrintRefreshEventArgs { RefreshAll = true, SheetIndexes = sheets });
        this.refreshPreviewEnabled = true;
    }

    /// <summary>
    /// When a range box is emptied and the active sheet has no stored bound (-1), its value is
    /// reset to the minimum. The handler is detached while doing so to avoid re-entering itself.
    /// </summary>
    private void PageRange_ValueChanged(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        PrintInfo info = this.mySpread.Sheets[this.sheetIndex].PrintInfo;
        if (info != null && string.IsNullOrEmpty(this.nbFromPages.Text) && ((NumericUpDown)sender).Equals(this.nbFromPages) && info.PageStart == -1)
        {
            this.nbFromPages.ValueChanged -= new EventHandler(this.PageRange_ValueChanged);
            this.nbFromPages.Value = this.nbFromPages.Minimum;
            this.nbFromPages.ValueChanged += new EventHandler(this.PageRange_ValueChanged);
        }

        if (info != null && string.IsNullOrEmpty(this.nbToPages.Text) && ((NumericUpDown)sender).Equals(this.nbToPages) && info.PageEnd == -1)
        {
            this.nbToPages.ValueChanged -= new EventHandler(this.PageRange_ValueChanged);
            this.nbToPages.Value = this.nbToPages.Minimum;
            this.nbToPages.ValueChanged += new EventHandler(this.PageRange_ValueChanged);
        }
    }

    private void GetPageRange(out int pageStart, out int pageEnd)
    {
        // An empty box means no bound (-1); text is trimmed and anything below -1 is raised to -1.
        // Examples: " 3 " gives 3, "" gives -1, "-5" gives -1; non-numeric text throws from
        // Convert.ToInt32.
        pageStart = string.IsNullOrEmpty(this.nbFromPages.Text) ? -1 : Math.Max(-1, Convert.ToInt32(this.nbFromPages.Text.Trim()));
        pageEnd = string.IsNullOrEmpty(this.nbToPages.Text) ? -1 : Math.Max(-1, Convert.ToInt32(this.nbToPages.Text.Trim()));
    }

    /// <summary>
    /// Commits the typed range into PrintInfo; runs on Print and on close, and only in enhanced
    /// mode.
    /// </summary>
    private void ApplyPrintRange()
    {
        if (!this.enhancePreview)
        {
            return;
        }

        int pageStart, pageEnd;
        GetPageRange(out pageStart, out pageEnd);
        // For the whole workbook, each sheet's print type and row/column bounds are restored from
        // the snapshot taken in OnShown.
        if (this.cbOption.ListPanel.SelectedIndex == 1)
        {
            for (int i = 0; i < this.mySpread.Sheets.Count; i++)
            {
                PrintInfo info = this.mySpread.Sheets[i].PrintInfo;
                info.PrintType = this.oldSheets[i].PrintType;
                info.ColStart = this.oldSheets[i].ColStart;
                info.ColEnd = this.oldSheets[i].ColEnd;
                info.RowStart = this.oldSheets[i].RowStart;
                info.RowEnd = this.oldSheets[i].RowEnd;
            }

            return;
        }

        // For the active sheet, bounds are stored only when at least one box holds a value; the
        // selection area (index 2) writes nothing here.
        if (this.cbOption.ListPanel.SelectedIndex == 0)
        {
            PrintInfo info = this.mySpread.Sheets[this.sheetIndex].PrintInfo;
            if (pageStart != -1 || pageEnd != -1)
            {
                info.PageEnd = pageEnd;
                info.PageStart = pageStart;
            }
        }
    }

    private void btnPrint_Clicked(object sender, EventArgs e)
    {
        if (this.pnPrintPreview.Document == null)
        {
            return;
        }

        ApplyPrintRange();
        int pageStart, pageEnd;
        GetPageRange(out pageStart, out pageEnd);
        PrintState state = this.mySpread.PageState;
        // Nothing is printed when the start lies after a given end, or after the known page total.
        // Examples: from 5 to 3 fails; from 6 with 4 pages fails; an empty start (-1) passes. The
        // page state indexes are set to -1 before returning.
        if ((pageEnd != -1 && pageStart > pageEnd) || (this.LblOf.Tag != null && (int)this.LblOf.Tag < pageStart))
        {
            MessageBox.Show(this.rsm.GetString("NothingToPrint"));
            state.CurrentSheetIndex = -1;
            state.CurrentPageIndex = -1;
            return;
        }

        // The state is reset and the print area set from the picker before the range is handed to
        // PageState.
        this.mySpread.ResetPrintState();
        if (this.cbOption.ListPanel.SelectedIndex == 1)
        {
            this.mySpread.printArea = PrintArea.EntireWorkbook;
        }
        else
        {
            this.mySpread.printArea = PrintArea.SelectedSheets;
        }

        // The range travels in PageState: the end in CurrentSheetIndex and the start in
        // CurrentPageIndex, assigned right before Print.
        state.CurrentSheetIndex = pageEnd;
        state.CurrentPageIndex = pageStart;
        this.pnPrintPreview.Document.Print();
    }

    protected override void OnClosed(EventArgs e)
    {
        // The range is committed even when the dialog is closed without printing; ApplyPrintRange
        // returns at once outside enhanced mode.
        ApplyPrintRange();
        if (this.enhancePreview)
        {
            unSets();
        }
        base.OnClosed(e);
    }

    private void pnCollate_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        int[] sheets = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1);
        // Picker index 0 means collated; the choice is written to every printing sheet.
        bool collated = this.pnCollate.ListPanel.SelectedIndex == 0;
        for (int i = 0; i < sheets.Length; i++)
        {
            this.mySpread.Sheets[sheets[i]].PrintInfo.Collated = collated;
        }
    }

    private void pbOreintation_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        // Orientation is written only to the sheet that owns the current page, but a refresh is
        // requested for all printing sheets.
        int index = GetCurrentSheetIndex();
        PrintInfo info = this.mySpread.Sheets[index].PrintInfo;
        if (pbOreintation.ListPanel.SelectedIndex == 0)
        {
            info.Orientation = PrintOrientation.Portrait;
        }
        else
        {
            info.Orientation = PrintOrientation.Landscape;
        }

        RaisePrintSettingsChanged(new PrintRefreshEventArgs { RefreshAll = true, SheetIndexes = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1) });
    }

    /// <summary>
    /// Chooses the sheets a change applies to. When selectedOnly is true and copyToAllSheets is
    /// false, it returns just sheetIndex; otherwise visible sheets, tab-selected ones only when
    /// selectedOnly. Example: sheets 0 and 2 visible, 1 hidden, only 2 tab-selected: selectedOnly
    /// false gives {0, 2}, true with copyToAllSheets gives {2}. The result can be empty.
    /// </summary>
    private int[] GetPrintingSheets(bool selectedOnly)
    {
        if (selectedOnly && !this.copyToAllSheets)
        {
            return new int[] { this.sheetIndex };
        }

        List<int> sheets = new List<int>();
        for (int i = 0; i < this.mySpread.SheetCount; i++)
        {
            GrapeCity.Spreadsheet.IWorksheet worksheet = this.mySpread.Sheets[i].Worksheet;
            if (worksheet.Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible)
            {
                if (!selectedOnly || worksheet.View.TabSelected)
                {
                    sheets.Add(i);
                }
            }
        }

        return sheets.ToArray();
    }

    private void Printer_Changed(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        // Nothing happens when the chosen name equals the sheet's printer. Otherwise the document
        // switches printers, the copies limit and paper list are rebuilt, duplex is reset and the
        // preview refreshed.
        PrintInfo info = this.mySpread.Sheets[this.sheetIndex].PrintInfo;
        string printerName = this.cmbPrinter.ListPanel.SelectedItem.Text;
        if (info.Printer != printerName)
        {
            info.Printer = printerName;
            this.Document.PrinterSettings.PrinterName = printerName;
            this.myPrinterSettings = this.Document.PrinterSettings;
            UpdatePrinterSettings(this.myPrinterSettings);
            ResetDuplex();
            RaisePrintSettingsChanged(new PrintRefreshEventArgs { RefreshAll = true, SheetIndexes = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1) });
        }
    }

    /// <summary>
    /// Link labels show a hand cursor while hovered and the default cursor once the mouse leaves.
    /// </summary>
    private void labelPrinterProperties_MouseLeave(object sender, EventArgs e)
    {
        this.Cursor = Cursors.Default;
    }

    private void labelPrinterProperties_MouseEnter(object sender, EventArgs e)
    {
        this.Cursor = Cursors.Hand;
    }

    private void labelPageSetup_MouseLeave(object sender, EventArgs e)
    {
        this.Cursor = Cursors.Default;
    }

    private void labelPageSetup_MouseEnter(object sender, EventArgs e)
    {
        this.Cursor = Cursors.Hand;
    }

    /// <summary>
    /// Opens the driver's properties dialog on the current settings. Only when it reports a change
    /// are collate, paper, source, printer, duplex, orientation and copies copied into the
    /// PrintInfo of the sheet owning the current page.
    /// </summary>
    private void Printer_Properties(object sender, LinkLabelLinkClickedEventArgs e)
    {
        bool changed = false;
        IntPtr hDevMode = this.myPrinterSettings.GetHdevmode();
        this.myPrinterSettings.DefaultPageSettings.CopyToHdevmode(hDevMode);
        this.myPrinterSettings = ShowPrinterPropertiesDialog(this.myPrinterSettings, ref changed);
        if (changed)
        {
            int index = GetCurrentSheetIndex();
            PrintInfo info = this.mySpread.Sheets[index].PrintInfo;
            info.Collated = this.myPrinterSettings.Collate;
            info.PaperSize = this.myPrinterSettings.DefaultPageSettings.PaperSize;
            info.PaperSource = this.myPrinterSettings.DefaultPageSettings.PaperSource;
            info.Printer = this.myPrinterSettings.PrinterName;
            info.Duplex = this.myPrinterSettings.Duplex;
            info.Orientation = this.myPrinterSettings.DefaultPageSettings.Landscape ? PrintOrientation.Landscape : PrintOrientation.Portrait;
            // isLoading is still false here, so a new copy count also runs PageCopies_ValueChanged
            // for all printing sheets.
            this.nbPageCopies.Value = info.Copies = this.myPrinterSettings.Copies;
            RaisePrintSettingsChanged(new PrintRefreshEventArgs { RefreshAll = true, SheetIndexes = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1) });
            // The pickers are refreshed under isLoading so they only display the new values;
            // keepPageRange keeps the typed range.
            this.isLoading = true;
            UpdateSheetParameters(index, true);
            this.isLoading = false;
        }
    }

    private void labelPageSetup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        ShowPageSetup();
    }

    /// <summary>
    /// Picker index 0 is Simplex, 1 Vertical, 2 Horizontal; the choice goes to the active sheet and
    /// the printer settings, with no preview refresh requested.
    /// </summary>
    private void cbSupportSideOrFlip_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        PrintInfo info = this.mySpread.Sheets[this.sheetIndex].PrintInfo;
        if (this.cbSupportSideOrFlip.ListPanel.SelectedIndex == 0)
        {
            info.Duplex = Duplex.Simplex;
            this.myPrinterSettings.Duplex = Duplex.Simplex;
        }
        else if (this.cbSupportSideOrFlip.ListPanel.SelectedIndex == 1)
        {
            info.Duplex = Duplex.Vertical;
            this.myPrinterSettings.Duplex = Duplex.Vertical;
        }
        else
        {
            info.Duplex = Duplex.Horizontal;
            this.myPrinterSettings.Duplex = Duplex.Horizontal;
        }
    }

    /// <summary>
    /// Rebuilds the printer list sorted with the default string comparer and selects printerName,
    /// or the system default when it is empty. When the name is not installed, the first printer in
    /// sorted order stays selected.
    /// </summary>
    private void SetPrinter(string printerName)
    {
        int index = 0;
        int selected = 0;
        PrintOptionItem item = null;
        this.cmbPrinter.ListPanel.Items.Clear();
        PrinterSettings defaultSettings = new PrinterSettings();
        if (string.IsNullOrEmpty(printerName))
        {
            printerName = defaultSettings.PrinterName;
        }

        List<string> printers = PrinterSettings.InstalledPrinters.Cast<string>().ToList();
        printers = printers.OrderBy(printer => printer).ToList();
        foreach (string printer in printers)
        {
            string name = printer;
            // The active icon marks the system default printer, not the one being selected.
            string imageName = name == defaultSettings.PrinterName ? printerActiveImageResourceName : printerImageResourceName;
            if (name.StartsWith("Fax"))
            {
                imageName = name == defaultSettings.PrinterName ? faxActiveImageResourceName : faxImageResourceName;
            }

            if (name == printerName)
            {
                selected = index;
            }

            Icon icon = DPIUtils.GetIcon(typeof(RalraNo).Assembly, imageName, (int)(32 * DPIUtils.ScaleFactor), (int)(32 * DPIUtils.ScaleFactor));
            item = new PrintOptionItem();
            item.Text = name;
            item.Image = icon.ToBitmap();
            this.cmbPrinter.ListPanel.Items.Add(item);
            index++;
        }

        // Callers keep isLoading set, so Printer_Changed returns on this selection.
        this.cmbPrinter.ListPanel.SelectedIndex = selected;
    }

    private void ResetDuplex()
    {
        this.myPrinterSettings.Duplex = Duplex.Default;
        this.mySpread.Sheets[this.sheetIndex].PrintInfo.Duplex = Duplex.Default;
        // The duplex picker is enabled only when the printer can print both sides.
        if (this.myPrinterSettings.CanDuplex)
        {
            this.cbSupportSideOrFlip.Enabled = true;
            if (this.myPrinterSettings.Duplex == Duplex.Simplex)
            {
                this.cbSupportSideOrFlip.ListPanel.SelectedIndex = 0;
            }
            else if (this.myPrinterSettings.Duplex == Duplex.Vertical)
            {
                this.cbSupportSideOrFlip.ListPanel.SelectedIndex = 1;
            }
            else if (this.myPrinterSettings.Duplex == Duplex.Horizontal)
            {
                this.cbSupportSideOrFlip.ListPanel.SelectedIndex = 2;
            }
        }
        else
        {
            this.cbSupportSideOrFlip.Enabled = false;
        }
    }

    /// <summary>
    /// Reloads pickers from sheet and printer. Margins, orientation, scale and the custom-margin
    /// text use index; printer, duplex and page range use the active sheetIndex sheet. Callers set
    /// isLoading, and keepPageRange true leaves the range boxes and print area unchanged.
    /// </summary>
    private void UpdateSheetParameters(int index, bool keepPageRange = false)
    {
        UpdateLastCustomMarginText(index);
        PrintInfo info = this.mySpread.Sheets[this.sheetIndex].PrintInfo;
        // The sheet's printer is used only when it is installed; otherwise the current one stays.
        if (!string.IsNullOrEmpty(info.Printer) && this.myPrinterSettings.PrinterName != info.Printer)
        {
            List<string> printers = PrinterSettings.InstalledPrinters.Cast<string>().ToList();
            if (printers.Contains(info.Printer))
            {
                this.myPrinterSettings.PrinterName = info.Printer;
            }
        }

        if (this.myPrinterSettings.CanDuplex)
        {
            this.cbSupportSideOrFlip.Enabled = true;
            // When the sheet's duplex is none of the three explicit modes, the printer's own
            // duplex setting decides the selection.
            Duplex printerDuplex = this.myPrinterSettings.DefaultPageSettings.PrinterSettings.Duplex;
            if (info.Duplex == Duplex.Simplex)
            {
                this.cbSupportSideOrFlip.ListPanel.SelectedIndex = 0;
            }
            else if (info.Duplex == Duplex.Vertical)
            {
                this.cbSupportSideOrFlip.ListPanel.SelectedIndex = 1;
            }
            else if (info.Duplex == Duplex.Horizontal)
            {
                this.cbSupportSideOrFlip.ListPanel.SelectedIndex = 2;
            }
            else if (printerDuplex == Duplex.Simplex)
            {
                this.cbSupportSideOrFlip.ListPanel.SelectedIndex = 0;
            }
            else if (printerDuplex == Duplex.Vertical)
            {
                this.cbSupportSideOrFlip.ListPanel.SelectedIndex = 1;
            }
            else if (printerDuplex == Duplex.Horizontal)
            {
                this.cbSupportSideOrFlip.ListPanel.SelectedIndex = 2;
            }
        }
        else
        {
            this.cbSupportSideOrFlip.Enabled = false;
        }

        // At least one copy is shown even when the settings report zero.
        this.nbPageCopies.Value = Math.Max(this.myPrinterSettings.Copies, (short)1);
        if (this.myPrinterSettings.Collate)
        {
            this.pnCollate.ListPanel.SelectedIndex = 0;
        }
        else
        {
            this.pnCollate.ListPanel.SelectedIndex = 1;
        }

        if (!keepPageRange)
        {
            if (info.PrintType == PrintType.PageRange)
            {
                int pageStart = info.PageStart;
                if (pageStart >= 1)
                {
                    // When the box already holds 1, passing through 2 makes the final assignment
                    // of 1 a real value change, so the box text is rewritten even if ResetText had
                    // cleared it.
                    if (pageStart == 1 && this.nbFromPages.Value == 1)
                    {
                        this.nbFromPages.Value = 2;
                    }

                    this.nbFromPages.Value = pageStart;
                }
                else
                {
                    // A stored bound below 1 leaves the box empty, which GetPageRange reads back
                    // as -1.
                    this.nbFromPages.ResetText();
                }

                int pageEnd = info.PageEnd;
                if (pageEnd >= 1)
                {
                    if (pageEnd == 1 && this.nbToPages.Value == 1)
                    {
                        this.nbToPages.Value = 2;
                    }

                    this.nbToPages.Value = pageEnd;
                }
                else
                {
                    this.nbToPages.ResetText();
                }
            }
            else
            {
                this.nbFromPages.ResetText();
                this.nbToPages.ResetText();
            }

            // Without keepPageRange the print area goes back to the active sheet.
            this.cbOption.ListPanel.SelectedIndex = 0;
        }

        // Returns to the first page; with handlers wired this also sets StartPage to 0 through
        // pageCounter_ValueChanged.
        this.pageCounter.Value = 1;
        this.pnMargins.ListPanel.SelectedIndex = GetMarginPresetIndex(index);
        UpdateOrientationAndScale(index);
        if (info.PaperSource != null)
        {
            this.myPrinterSettings.DefaultPageSettings.PaperSource = info.PaperSource;
        }

        // Repaints before UpdatePrinterSettings rebuilds the copies limit and the paper list.
        this.Update();
        UpdatePrinterSettings(this.myPrinterSettings);
    }

    /// <summary>
    /// Matches the sheet's margins exactly against the presets, in hundredths of an inch: Normal
    /// 75/75/70/70/30/30, Wide 100 on all sides with 50 header and footer, Narrow
    /// 75/75/25/25/30/30. Any other set, even one unit off, returns 0, the last-custom slot.
    /// </summary>
    private int GetMarginPresetIndex(int index)
    {
        PrintInfo info = this.mySpread.Sheets[index].PrintInfo;
        PrintMargin margin = info.Margin;
        if (margin.Top == 75 && margin.Bottom == 75 && margin.Left == 70 && margin.Right == 70 && margin.Header == 30 && margin.Footer == 30)
        {
            return 1;
        }

        if (margin.Top == 100 && margin.Bottom == 100 && margin.Left == 100 && margin.Right == 100 && margin.Header == 50 && margin.Footer == 50)
        {
            return 2;
        }

        if (margin.Top == 75 && margin.Bottom == 75 && margin.Left == 25 && margin.Right == 25 && margin.Header == 30 && margin.Footer == 30)
        {
            return 3;
        }

        return 0;
    }

    /// <summary>
    /// Slot 0 holds the active sheet's margin; the other slots must stay in the order of the picker
    /// items and the values tested in GetMarginPresetIndex.
    /// </summary>
    private void InitMarginPresets()
    {
        PrintInfo info = this.mySpread.Sheets[this.sheetIndex].PrintInfo;
        this.marginPresets.Clear();
        this.marginPresets.Add(info.Margin);

        // Normal
        PrintMargin margin = new PrintMargin();
        margin.Top = 75;
        margin.Bottom = 75;
        margin.Left = 70;
        margin.Right = 70;
        margin.Header = 30;
        margin.Footer = 30;
        this.marginPresets.Add(margin);

        // Wide
        margin = new PrintMargin();
        margin.Top = 100;
        margin.Bottom = 100;
        margin.Left = 100;
        margin.Right = 100;
        margin.Header = 50;
        margin.Footer = 50;
        this.marginPresets.Add(margin);

        // Narrow
        margin = new PrintMargin();
        margin.Top = 75;
        margin.Bottom = 75;
        margin.Left = 25;
        margin.Right = 25;
        margin.Header = 30;
        margin.Footer = 30;
        this.marginPresets.Add(margin);
    }

    /// <summary>
    /// Writes the sheet's margins as inches into the first margin item, top, bottom, left, right,
    /// header, footer. Hundredths are divided by 100 and formatted with the current culture; Normal
    /// margins give 0.75 ",0.75 ",0.7 ",0.7 ",0.3 ",0.3 ".
    /// </summary>
    private void UpdateLastCustomMarginText(int index)
    {
        PrintInfo info = this.mySpread.Sheets[index].PrintInfo;
        PrintMargin margin = info.Margin;
        PrintOptionItem item = this.pnMargins.ListPanel.Items[0] as PrintOptionItem;
        item.Description = "";
        item.Description += (margin.Top / 100d).ToString() + " \",";
        item.Description += (margin.Bottom / 100d).ToString() + " \",";
        item.Description += (margin.Left / 100d).ToString() + " \",";
        item.Description += (margin.Right / 100d).ToString() + " \",";
        item.Description += (margin.Header / 100d).ToString() + " \",";
        item.Description += (margin.Footer / 100d).ToString() + " \"";
    }

    /// <summary>
    /// Before any page total is known (Tag unset), the first printing sheet is used; afterwards,
    /// the sheet owning the page in the counter. SetPageTextOnPrinterEnd stores at least 1, so 0 is
    /// possible only before the first page event.
    /// </summary>
    private int GetCurrentSheetIndex()
    {
        int totalPage = this.LblOf.Tag != null ? (int)this.LblOf.Tag : 0;
        int index;
        if (totalPage == 0)
        {
            int[] sheets = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1);
            index = sheets[0];
        }
        else
        {
            index = getSheetIndexByPageIndex((int)this.pageCounter.Value, this.cbOption.ListPanel.SelectedIndex);
        }

        return index;
    }

    /// <summary>
    /// Opens page setup for the current sheet, passing true as the last argument when the print
    /// area is the selection (index 2). Returns true only when the user accepts.
    /// </summary>
    private bool ShowPageSetup()
    {
        int index = GetCurrentSheetIndex();
        if (this.mySpread.ShowPageSetupForSheet(index, false, false, this.myPrinterSettings, true, this.cbOption.ListPanel.SelectedIndex == 2) == DialogResult.OK)
        {
            PrintInfo info = this.mySpread.Sheets[index].PrintInfo;
            // A smart-print sheet gets a single ScaleRule(ResetOption.None, 1f, 0.01f, 0.01f) in
            // place of its existing rules.
            if (info.UseSmartPrint)
            {
                SmartPrintRulesCollection rules = new SmartPrintRulesCollection();
                rules.Add(new ScaleRule(ResetOption.None, 1f, 0.01f, 0.01f));
                info.SmartPrintRules = rules;
            }

            RaisePrintSettingsChanged(new PrintRefreshEventArgs { RefreshAll = true, SheetIndexes = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1) });
            // The pickers are reloaded under isLoading, keeping the typed page range.
            this.isLoading = true;
            UpdateSheetParameters(index, true);
            this.isLoading = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Converts a length to inches: Display / 100, Document / 300, Millimeter × 5 / 127 (254 mm
    /// gives 10), Point / 72, World × 0.7499999999999999 / 72. Pixel needs direction 1 or 2 and
    /// divides by the spread's zoom × 96; other directions throw ArithmeticException, and unknown
    /// units throw ArgumentException.
    /// </summary>
    private double ConvertToInches(double value, GraphicsUnit unit, int direction)
    {
        switch (unit)
        {
            case GraphicsUnit.Display:
                return value / 100d;
            case GraphicsUnit.Document:
                return value / 300d;
            case GraphicsUnit.Inch:
                return value;
            case GraphicsUnit.Millimeter:
                return value * 5d / 127d;
            case GraphicsUnit.Pixel:
                if (direction == 2 || direction == 1)
                {
                    return value / (this.mySpread.EffectiveZoomFactor * 96d);
                }

                throw new ArithmeticException(SpreadResources.ResourceStrings2.GetString("RalraNo.ValueDirectionRequired"));
            case GraphicsUnit.Point:
                return value / 72d;
            case GraphicsUnit.World:
                return value * 0.7499999999999999 / 72d;
            default:
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidInput"));
        }
    }

    /// <summary>
    /// Builds a paper list entry, or returns null for a missing or unnamed size so the caller skips
    /// it. PaperSize values are hundredths of an inch, so Letter at 850 × 1100 reads 8.5" x 11".
    /// </summary>
    private PrintOptionItem CreatePaperSizeItem(PaperSize paperSize)
    {
        PrintOptionItem item = null;
        if (paperSize != null && !string.IsNullOrEmpty(paperSize.PaperName))
        {
            float width = (float)Math.Round(ConvertToInches(paperSize.Width, GraphicsUnit.Display, 2), 2);
            float height = (float)Math.Round(ConvertToInches(paperSize.Height, GraphicsUnit.Display, 1), 2);
            string description = width.ToString() + "\" x " + height.ToString() + "\"";
            item = new PrintOptionItem();
            item.Text = paperSize.PaperName;
            item.Data = paperSize;
            item.Description = description;
            if (paperSize.Kind == PaperKind.Letter || paperSize.Kind == PaperKind.Tabloid || paperSize.Kind == PaperKind.Legal
                || paperSize.Kind == PaperKind.Executive || paperSize.Kind == PaperKind.A3 || paperSize.Kind == PaperKind.A4
                || paperSize.Kind == PaperKind.A5 || paperSize.Kind == PaperKind.Standard11x17)
            {
                // Common sizes get a drawn preview whose longer side is 28 px × scale inside a 32
                // px × scale bitmap. Example at scale 1 for Letter: 28 × 850 / 1100 ≈ 21.6 px wide
                // and 28 px tall, drawn from (2, 2).
                float maxSide = Math.Max(paperSize.Width, paperSize.Height);
                float scale = DPIUtils.ScaleFactor;
                float imageWidth = scale * 28f * paperSize.Width / maxSide;
                float imageHeight = scale * 28f * paperSize.Height / maxSide;
                Bitmap bitmap = new Bitmap((int)(32f * scale), (int)(32f * scale));
                Graphics g = Graphics.FromImage(bitmap);
                g.DrawRectangle(Pens.Gray, 2f, 2f, imageWidth - 2f, imageHeight - 2f);
                g.Dispose();
                item.Image = bitmap;
            }
        }

        return item;
    }

    private void UpdatePrinterSettings(PrinterSettings settings)
    {
        // The current copy count is clamped first, then the limit is lowered to the printer's
        // maximum.
        int maxCopies = settings.MaximumCopies;
        if (this.nbPageCopies.Value > maxCopies)
        {
            this.nbPageCopies.Value = maxCopies;
        }

        this.nbPageCopies.Maximum = maxCopies;
        int selected = -1;
        this.pnPaperSize.ListPanel.Items.Clear();
        PrintOptionItem item = null;
        int index = 0;
        foreach (PaperSize paperSize in settings.PaperSizes)
        {
            item = CreatePaperSizeItem(paperSize);
            if (item != null)
            {
                this.pnPaperSize.ListPanel.Items.Add(item);
                // Only the first size that matches the default on kind, raw kind, width and height
                // is remembered.
                if (selected == -1)
                {
                    PaperSize defaultSize = settings.DefaultPageSettings.PaperSize;
                    if (paperSize.Kind == defaultSize.Kind && paperSize.RawKind == defaultSize.RawKind
                        && paperSize.Width == defaultSize.Width && paperSize.Height == defaultSize.Height)
                    {
                        selected = index;
                    }
                }
            }

            index++;
        }

        // The "more" entry always ends the list; StartPageValueChanged relies on it being last.
        item = new PrintOptionItem();
        item.Text = Localizer.Instance.GetLocalizedText(this, "PaperSize.More", this.rsm.GetString("PageSizeMore"));
        item.Style = PreviewPrintItemStyle.CustomizeArea;
        this.pnPaperSize.ListPanel.Items.Add(item);
        // The index is assigned only when it differs from the current one, sparing a redundant
        // change event; without a match the first size is chosen.
        if (selected != -1)
        {
            if (selected != this.pnPaperSize.ListPanel.SelectedIndex)
            {
                this.pnPaperSize.ListPanel.SelectedIndex = selected;
            }
        }
        else
        {
            this.pnPaperSize.ListPanel.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Shows the driver's properties dialog for settings.PrinterName and loads the edited device
    /// mode back into settings and its page defaults. It returns the same settings object. changed
    /// starts true and becomes false on a size error, a driver error, Cancel or an exception.
    /// </summary>
    private PrinterSettings ShowPrinterPropertiesDialog(PrinterSettings settings, ref bool changed)
    {
        changed = true;
        IntPtr hDevMode = IntPtr.Zero;
        IntPtr devModeBuffer = IntPtr.Zero;
        IntPtr printerHandle = IntPtr.Zero;
        string printerName = settings.PrinterName;
        try
        {
            // Orientation and the copy count from the dialog are pushed into the settings first,
            // so the driver dialog opens with them.
            settings.DefaultPageSettings.Landscape = this.Document.DefaultPageSettings.Landscape;
            settings.Copies = (short)this.nbPageCopies.Value;
            IntPtr devModeInput = IntPtr.Zero;
            int size = 0;
            hDevMode = settings.GetHdevmode(settings.DefaultPageSettings);
            devModeInput = GlobalLock(hDevMode);
            // Mode 0 with no output buffer asks only for the size the device mode needs.
            size = DocumentProperties(this.Handle, IntPtr.Zero, printerName, IntPtr.Zero, devModeInput, 0);
            if (size < 0)
            {
                Marshal.FreeHGlobal(devModeBuffer);
                Marshal.FreeHGlobal(hDevMode);
                devModeBuffer = IntPtr.Zero;
                hDevMode = IntPtr.Zero;
                // A negative size leads to asking the spooler instead: the printer is opened with
                // access 0xF0000 | 4 | 8 = 0xF000C and the level 2 data size is queried. If
                // opening fails, changed is set to false.
                int printerAccessAdminister = 4;
                int printerAccessUse = 8;
                int standardRightsRequired = 0xF0000;
                int printerAllAccess = standardRightsRequired | printerAccessAdminister | printerAccessUse;
                int level = 2;
                CellCoordinate defaults = new CellCoordinate { Row = 0, Column = 0, Layer = printerAllAccess };
                if (OpenPrinter(printerName, out printerHandle, ref defaults))
                {
                    GetPrinter(printerHandle, level, IntPtr.Zero, 0, out size);
                }
                else
                {
                    changed = false;
                }
            }

            // A size that is still negative ends with an error message, returning the settings
            // untouched.
            if (size < 0)
            {
                MessageBox.Show(this.rsm.GetString("PrinterError1"));
                Marshal.FreeHGlobal(devModeBuffer);
                Marshal.FreeHGlobal(hDevMode);
                devModeBuffer = IntPtr.Zero;
                hDevMode = IntPtr.Zero;
                printerHandle = IntPtr.Zero;
                changed = false;
                return settings;
            }

            devModeBuffer = Marshal.AllocHGlobal(size);
            // DM_IN_BUFFER | DM_IN_PROMPT | DM_OUT_BUFFER
            int result = DocumentProperties(this.Handle, IntPtr.Zero, printerName, devModeBuffer, devModeInput, 14);
            if (result < 0)
            {
                MessageBox.Show(this.rsm.GetString("PrinterError2"));
                Marshal.FreeHGlobal(devModeBuffer);
                Marshal.FreeHGlobal(hDevMode);
                devModeBuffer = IntPtr.Zero;
                hDevMode = IntPtr.Zero;
                changed = false;
                return settings;
            }

            // IDCANCEL
            if (result == 2)
            {
                GlobalUnlock(hDevMode);
                if (hDevMode != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(hDevMode);
                    hDevMode = IntPtr.Zero;
                }

                if (devModeBuffer != IntPtr.Zero)
                {
                    GlobalFree(devModeBuffer);
                    devModeBuffer = IntPtr.Zero;
                }

                changed = false;
            }

            GlobalUnlock(hDevMode);
            if (hDevMode != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(hDevMode);
                hDevMode = IntPtr.Zero;
            }

            // On success the buffer filled by the dialog becomes the device mode of both the
            // printer settings and their default page settings.
            if (devModeBuffer != IntPtr.Zero)
            {
                settings.SetHdevmode(devModeBuffer);
                settings.DefaultPageSettings.SetHdevmode(devModeBuffer);
                GlobalFree(devModeBuffer);
                devModeBuffer = IntPtr.Zero;
            }
        }
        catch (Exception ex)
        {
            changed = false;
            MessageBox.Show(this.rsm.GetString("PrinterError3") + ex.Message);
        }
        finally
        {
            if (hDevMode != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(hDevMode);
            }

            if (devModeBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(devModeBuffer);
            }
        }

        return settings;
    }

    protected void RaisePrintSettingsChanged(EventArgs e)
    {
        // Listeners get the dialog as sender; every raise in this class passes a
        // PrintRefreshEventArgs.
        if (this.PrintSettingsChanged != null)
        {
            this.PrintSettingsChanged(this, e);
        }
    }

    protected override void Dispose(bool disposing)
    {
        // components is null when InitializeComponent never ran, as in the simple layouts.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Payload for PrintSettingsChanged: every raise here sets RefreshAll to true and fills
    /// SheetIndexes from GetPrintingSheets.
    /// </summary>
    internal class PrintRefreshEventArgs : EventArgs
    {
        internal bool RefreshAll;
        internal int[] SheetIndexes;
    }

    internal enum PageLayoutKind
    {
        Default = 0,
        Alternate = 1,
        Extended = 2,
    }
}
