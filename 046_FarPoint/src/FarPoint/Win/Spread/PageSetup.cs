/*
 * Shows and edits the print settings of one sheet in a tabbed dialog. The constructor copies the
 * sheet's PrintInfo, its worksheet PageSetup and the printer's paper sizes into the controls, and
 * only then wires change handlers that set private dirty flags. OK runs the margin, reference and
 * first-page-number checks and then calls ApplyPageSetupDialog to write the controls back; Print
 * and Preview call it too and then call PrintSheet. With ExcelCompatiblePrinting on, the print
 * area and print titles are parsed references on the worksheet's IPageSetup; otherwise they are
 * row and column numbers on PrintInfo. Switching tabs re-runs the check for the tab held in
 * selectedTab.
 */
using System; using System.Drawing; using FarPoint.Win.DPISupporting;using GrapeCity.Spreadsheet;using System.Drawing.Printing;using FarPoint.Win.Spread.Model;using System.Windows.Forms;using GrapeCity.Spreadsheet.Printing;using GrapeCity.CalcEngine;using Color = System.Drawing.Color;using PaperSize = System.Drawing.Printing.PaperSize;using ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle;
namespace FarPoint.Win.Spread{[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]public class PageSetup:ModelessFormBase {private bool pageOrderChanged;private bool orientationChanged;[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]public int printSheet;private PrinterSettings currentPrinterSettings;private bool printErrorsChanged;private bool printTitleColumnsChanged;private bool printTitleRowsChanged;private bool printAreaChanged;private int selectedTab;private string validationMessage;private System.Resources.ResourceManager resourceManager;private System.ComponentModel.IContainer components;private global::HeaderFooterSettings headerFooterSettings;private System.Windows.Forms.TableLayoutPanel tblMainLayout;private System.Windows.Forms.TableLayoutPanel tblPrintPreviewButtons;private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;private System.Windows.Forms.Button btnPrintPreview;private System.Windows.Forms.Button btnPrintPreview2;private System.Windows.Forms.Button btnPrintPreview3;private System.Windows.Forms.Button btnPrintPreview4;private System.Windows.Forms.Button btnPrint;private System.Windows.Forms.Button btnPrint2;private System.Windows.Forms.Button btnPrint3;private System.Windows.Forms.Button btnPrint4;private System.Windows.Forms.TableLayoutPanel tblOkCancel;private System.Windows.Forms.TableLayoutPanel tblPageMainlayout;private System.Windows.Forms.TableLayoutPanel tblPageOrientation;private System.Windows.Forms.TableLayoutPanel tblPageScaling;private System.Windows.Forms.TableLayoutPanel tblPagePaperSize;private System.Windows.Forms.TableLayoutPanel tblPageFirstPageNumber;private System.Windows.Forms.TableLayoutPanel tblMarginsMainlayout;private System.Windows.Forms.TableLayoutPanel tblMargins;private System.Windows.Forms.TableLayoutPanel tblMarginsCenterOnPage;private global::HeaderFooterPreview pbMarginsPreview;private System.Windows.Forms.TableLayoutPanel tblHeaderFooterMainlayout;private System.Windows.Forms.TableLayoutPanel tblSheetMainlayout;private System.Windows.Forms.TableLayoutPanel tblSheetPrintType;private System.Windows.Forms.TableLayoutPanel tblSheetPrintTypeEx;private System.Windows.Forms.TableLayoutPanel tblSheetPrintTitles;private System.Windows.Forms.TableLayoutPanel tblSheetPrintTitlesEx;private System.Windows.Forms.TableLayoutPanel tblSheetPrint;private System.Windows.Forms.TableLayoutPanel tblSheetPrintOptions;private System.Windows.Forms.TableLayoutPanel tblSheetPageOrder;private System.Windows.Forms.TabControl tabControl1;private System.Windows.Forms.TabPage tabPage1;private System.Windows.Forms.TabPage tabPage2;private System.Windows.Forms.TabPage tabPage3;private System.Windows.Forms.TabPage tabPage4;private System.Windows.Forms.Button btnOK;private System.Windows.Forms.Button btnCancel;private System.Windows.Forms.RadioButton rdoFitTo;private System.Windows.Forms.RadioButton rdoAdjustTo;private System.Windows.Forms.Label lblPortrait;private System.Windows.Forms.Label lblPageTall;private System.Windows.Forms.Label lblPageWide;private System.Windows.Forms.Label lblSizePercent;private System.Windows.Forms.NumericUpDown nmPagesTall;private System.Windows.Forms.NumericUpDown nmPagesWide;private System.Windows.Forms.NumericUpDown nmAdjustPercent;private System.Windows.Forms.RadioButton rdoLandscape;private System.Windows.Forms.Label lblLandscape;private System.Windows.Forms.RadioButton rdoPortrait;private System.Windows.Forms.CheckBox chkCenterOnPageVertical;private System.Windows.Forms.CheckBox chkCenterOnPageHorizontal;private global::UnitNumericUpDown nmMarginFooter;private global::UnitNumericUpDown nmMarginHeader;private global::UnitNumericUpDown nmMarginBottom;private global::UnitNumericUpDown nmMarginRight;private global::UnitNumericUpDown nmMarginTop;private global::UnitNumericUpDown nmMarginLeft;private System.Windows.Forms.Label lblFooter;private System.Windows.Forms.Label lblHeader;private System.Windows.Forms.Label lblBottom;private System.Windows.Forms.Label lblTop;private System.Windows.Forms.Label lblRight;private System.Windows.Forms.Label lblLeft;private global::UnderlinedLabel grpSheetPrintType;private global::UnderlinedLabel grpSheetPrintTitles;private global::UnderlinedLabel grpSheetPrint;private global::UnderlinedLabel grpSheetPageOrder;private global::UnderlinedLabel grpMarginsCenterOnPage;private global::UnderlinedLabel grpPageOrientation;private global::UnderlinedLabel grpPageScaling;private global::UnderlinedLabel grpPageSeparator;private System.Windows.Forms.RadioButton rdoPrintSelected;private System.Windows.Forms.RadioButton rdoPrintAll;private System.Windows.Forms.NumericUpDown repeatColumnEnd;private System.Windows.Forms.NumericUpDown repeatColumnStart;private System.Windows.Forms.NumericUpDown repeatRowEnd;private System.Windows.Forms.NumericUpDown repeatRowStart;private System.Windows.Forms.Label lblColEnd;private System.Windows.Forms.Label lblColStart;private System.Windows.Forms.Label lblRowEnd;private System.Windows.Forms.Label lblRowStart;private System.Windows.Forms.Label lblColsToRepeat;private System.Windows.Forms.Label lblRowsToRepeat;private System.Windows.Forms.ComboBox cbbPrintNotes;private System.Windows.Forms.ComboBox cbbPrintErrors;private System.Windows.Forms.Label lblComments;private System.Windows.Forms.Label lblErrors;private System.Windows.Forms.CheckBox chkPrintRowHeaders;private System.Windows.Forms.CheckBox chkPrintBW;private System.Windows.Forms.CheckBox chkPrintGridlines;private System.Windows.Forms.CheckBox chkPrintColumnHeaders;private System.Windows.Forms.RadioButton pageOrderDown;private System.Windows.Forms.RadioButton pageOrderOver;private System.Windows.Forms.ComboBox cmbPaperSize;private System.Windows.Forms.Label lblPaperSize;private global::HeaderFooterPreview pageOrderImage;private System.Windows.Forms.Label label1;private ModelessTextBox txtSheetPrintArea;private System.Windows.Forms.Label label2;private System.Windows.Forms.Label label3;private ModelessTextBox txtSheetPrintTitlesRows;private ModelessTextBox txtSheetPrintTitlesColumns;private System.Windows.Forms.Label lblFirstPageNumber;private System.Windows.Forms.TextBox txtFirstPageNumber;private System.Windows.Forms.ToolTip toolTip;
/// <summary>
/// Hooked to rdoFitTo.CheckedChanged, not to the orientation buttons. It enables the pages-wide and
/// pages-tall boxes only while Fit To is checked.
/// </summary>
private void PageOrientationChanged(object sender,EventArgs e){
this.nmPagesTall.Enabled=this.rdoFitTo.Checked;
this.nmPagesWide.Enabled=this.rdoFitTo.Checked;
}
/// <summary>
/// Hooked to rdoAdjustTo.CheckedChanged. It enables the percent box only while Adjust To is
/// checked, so it works as the mirror of PageOrientationChanged.
/// </summary>
private void FitPageChanged(object sender,EventArgs e){
this.nmAdjustPercent.Enabled=this.rdoAdjustTo.Checked;
}
/// <summary>
/// KeyPreview is on, so the form sees Escape before the focused control does. Setting DialogResult
/// closes the form when it was shown with ShowDialog, and nothing is applied.
/// </summary>
private void PageSetup_KeyDown(object sender,System.Windows.Forms.KeyEventArgs e){
if(e.KeyCode==System.Windows.Forms.Keys.Escape){
DialogResult=System.Windows.Forms.DialogResult.Cancel;
}
}
/// <summary> 
/// Creates as new PageSetup dialog using an RalraNo instance and the 
/// containing view index. 
/// </summary> 
/// <param name="spread">The Spread containing the sheet.</param> 
/// <param name="sheet">Index of the viewer using this instance of the setup dialog.</param> 
/// <param name="showPrintButton">for rdlc printing</param> 
/// <param name="showPreviewButton">for rdlc preview</param>
/// <param name="activeTab">tab to display first</param>
public PageSetup(RalraNo spread,int sheet,bool showPrintButton,bool showPreviewButton,PageSetupTab activeTab=PageSetupTab.Page):
this(spread,sheet,showPrintButton,showPreviewButton,null,false,activeTab){
}
/// <summary>
/// spread and sheet must be set before InitializeComponent, because the layout code reads
/// spread.Sheets[printSheet] to leave out controls on chart sheets. printerSettings may be null, in
/// which case the default printer's settings are used. selected makes "print selection" the initial
/// print type when Excel-compatible printing is off. editDisabledbyViewer disables the reference
/// text boxes.
/// </summary>
internal PageSetup(RalraNo spread,int sheet,bool showPrintButton,bool showPreviewButton,
PrinterSettings printerSettings=null,
bool editDisabledbyViewer=false,
PageSetupTab activeTab=PageSetupTab.Page,
bool selected=false){
this.spread=spread;
printSheet=sheet;
InitializeComponent();
// The PageSetupTab values are cast straight to a tab index. For example, PageSetupTab.Margins (1)
// opens tabPage2, because the pages are added in Page, Margins, HeaderFooter, Sheet order.
tabControl1.SelectedIndex=(int)activeTab;
// selectedTab remembers which tab's checks tabControl1_Selecting must run before a switch.
selectedTab=this.tabControl1.SelectedIndex;
// Init reads resourceManager, so this assignment has to come before the Init call.
resourceManager=global::SpreadResources.ResourceStrings2;
Init();
this.lblPortrait.BackColor=Color.Transparent;
lblLandscape.BackColor=Color.Transparent;
// The orientation icons follow the DPI scale. At a scale factor of 1.5 the icon size is (int)(32 ×
// 1.5) = 48 pixels.
int iconSize=(int)(32f*DPIUtils.ScaleFactor);
this.lblPortrait.BackgroundImage=DPIUtils.GetIcon(typeof(global::FarPoint.Win.Spread.PageSetup).Assembly,"FarPoint.Win.Spread.SpreadResources.Dialogs.PageLayout.PageSetup.Orientation.Portrait.ico",iconSize).ToBitmap();
this.lblPortrait.BackgroundImageLayout=ImageLayout.Stretch;
lblLandscape.BackgroundImage=DPIUtils.GetIcon(typeof(global::FarPoint.Win.Spread.PageSetup).Assembly,"FarPoint.Win.Spread.SpreadResources.Dialogs.PageLayout.PageSetup.Orientation.Landscape.ico",iconSize).ToBitmap();
lblLandscape.BackgroundImageLayout=ImageLayout.Stretch;
SheetView view=spread.Sheets[printSheet];
// A chart sheet has no cell grid. The fit-to-pages controls are hidden, zoom is locked at 100 %,
// centering is disabled and the Sheet tab is relabelled as a chart tab.
bool isChartSheet=view.Worksheet.Type==global::GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
if(isChartSheet){
rdoFitTo.Visible=false;
nmPagesTall.Visible=false;
lblPageTall.Visible=false;
nmPagesWide.Visible=false;
lblPageWide.Visible=false;
rdoAdjustTo.Enabled=false;
chkCenterOnPageHorizontal.Enabled=false;
chkCenterOnPageVertical.Enabled=false;
nmAdjustPercent.Enabled=false;
nmAdjustPercent.Value=100m;
lblSizePercent.Enabled=false;
tabPage4.Text=Localizer.Instance.GetLocalizedText(this,"PageSetup.ChartTab",global::SpreadResources.ResourceStrings2.GetString("PageSetup.ChartTab"));
}else{
// A PrintInfo zoom of 0 means no print zoom was set, so the sheet's on-screen zoom is shown
// instead. For example, 0 with a sheet zoom of 0.75 shows 75 in the percent box.
float zoomFactor=(spread.Sheets[printSheet].PrintInfo.ZoomFactor==0.0f)?(spread.Sheets[printSheet].ZoomFactor):(spread.Sheets[printSheet].PrintInfo.ZoomFactor);
this.nmAdjustPercent.Value=System.Convert.ToDecimal(zoomFactor*100);
// NumericUpDown rejects a Value above Maximum, so Maximum is raised to the stored page count
// before Value is assigned.
if(spread.Sheets[printSheet].PrintInfo.SmartPrintPagesTall>this.nmPagesTall.Maximum){
this.nmPagesTall.Maximum=spread.Sheets[printSheet].PrintInfo.SmartPrintPagesTall;
}
// Math.Max against Minimum (1) keeps a stored count of 0 from falling below the control's range. A
// stored 0 is shown as 1.
this.nmPagesTall.Value=Math.Max(spread.Sheets[printSheet].PrintInfo.SmartPrintPagesTall,this.nmPagesTall.Minimum);
if(spread.Sheets[printSheet].PrintInfo.SmartPrintPagesWide>this.nmPagesWide.Maximum){
this.nmPagesWide.Maximum=spread.Sheets[printSheet].PrintInfo.SmartPrintPagesWide;
}
this.nmPagesWide.Value=Math.Max(spread.Sheets[printSheet].PrintInfo.SmartPrintPagesWide,this.nmPagesWide.Minimum);
// Checking a radio button here raises CheckedChanged. That runs PageOrientationChanged or
// FitPageChanged, so the enabled state of the scaling boxes already matches the stored mode.
if(spread.Sheets[printSheet].PrintInfo.UseSmartPrint){
this.rdoFitTo.Checked=true;
}else{
this.rdoAdjustTo.Checked=true;
}
}
// The PrintNotes value is used as an index into the three note items that Init added. This only
// works because Init ran earlier in this constructor.
this.cbbPrintNotes.SelectedIndex=System.Convert.ToInt32(spread.Sheets[printSheet].PrintInfo.PrintNotes);
this.chkPrintGridlines.Checked=spread.Sheets[printSheet].PrintInfo.ShowGrid;
// The sheet's own header visibility is passed to PrintInfo along with the request, and the result
// decides the check box.
this.chkPrintColumnHeaders.Checked=spread.Sheets[printSheet].PrintInfo.GetColumnHeaderVisible(spread.Sheets[printSheet].ColumnHeaderVisible);
this.chkPrintRowHeaders.Checked=spread.Sheets[printSheet].PrintInfo.GetRowHeaderVisible(spread.Sheets[printSheet].RowHeaderVisible);
// The black-and-white box is the inverse of ShowColor. ApplyPageSetupDialog inverts it again when
// writing back.
this.chkPrintBW.Checked=!spread.Sheets[printSheet].PrintInfo.ShowColor;
// The All/Selected radio buttons only exist in the non-Excel layout. The selected argument
// overrides the stored PrintType there.
if(!spread.Features.ExcelCompatiblePrinting){
if(selected){
this.rdoPrintSelected.Checked=true;
}else if(spread.Sheets[printSheet].PrintInfo.PrintType==PrintType.All){
this.rdoPrintAll.Checked=true;
}
}
// PrintInfo margins are stored in hundredths and the boxes show whole units. A stored Bottom of 75
// is shown as 0.75, and ApplyPageSetupDialog multiplies by 100 on the way back.
this.nmMarginBottom.Value=System.Convert.ToDecimal(spread.Sheets[printSheet].PrintInfo.Margin.Bottom/100.0);
this.nmMarginFooter.Value=System.Convert.ToDecimal(spread.Sheets[printSheet].PrintInfo.Margin.Footer/100.0);
this.nmMarginHeader.Value=System.Convert.ToDecimal(spread.Sheets[printSheet].PrintInfo.Margin.Header/100.0);
this.nmMarginLeft.Value=System.Convert.ToDecimal(spread.Sheets[printSheet].PrintInfo.Margin.Left/100.0);
this.nmMarginRight.Value=System.Convert.ToDecimal(spread.Sheets[printSheet].PrintInfo.Margin.Right/100.0);
this.nmMarginTop.Value=System.Convert.ToDecimal(spread.Sheets[printSheet].PrintInfo.Margin.Top/100.0);
// Centering.Both sets both check boxes. Horizontal or Vertical sets only one, and None sets
// neither.
this.chkCenterOnPageHorizontal.Checked=((spread.Sheets[printSheet].PrintInfo.Centering==Centering.Horizontal)||(spread.Sheets[printSheet].PrintInfo.Centering==Centering.Both));
this.chkCenterOnPageVertical.Checked=((spread.Sheets[printSheet].PrintInfo.Centering==Centering.Vertical)||(spread.Sheets[printSheet].PrintInfo.Centering==Centering.Both));
// An Auto page order is shown as down-then-over.
this.pageOrderDown.Checked=((spread.Sheets[printSheet].PrintInfo.PageOrder==PrintPageOrder.Auto)||(spread.Sheets[printSheet].PrintInfo.PageOrder==PrintPageOrder.DownThenOver));
// Only OverThenDown selects this button. Auto has already been mapped to pageOrderDown.
this.pageOrderOver.Checked=(spread.Sheets[printSheet].PrintInfo.PageOrder==PrintPageOrder.OverThenDown);
if(!spread.Features.ExcelCompatiblePrinting) {
// The legacy repeat-row and repeat-column numbers apply only when Excel-compatible printing is
// off. The Excel layout uses the reference text boxes instead.
this.repeatColumnEnd.Value=spread.Sheets[printSheet].PrintInfo.RepeatColEnd;
this.repeatColumnStart.Value=spread.Sheets[printSheet].PrintInfo.RepeatColStart;
this.repeatRowEnd.Value=spread.Sheets[printSheet].PrintInfo.RepeatRowEnd;
this.repeatRowStart.Value=spread.Sheets[printSheet].PrintInfo.RepeatRowStart;
}
#region Printer and PaperSizes 
// A temporary PrintDocument is created only when no settings were passed in. It is disposed at the
// end of this region, but currentPrinterSettings keeps the PrinterSettings object it supplied.
PrintDocument doc=null;
if(null==printerSettings){
doc=new PrintDocument();
printerSettings=doc.PrinterSettings;
}
this.currentPrinterSettings=printerSettings;
// count ends as the index of the last printer paper size that matches the sheet's paper size on
// Kind, Width, Height and RawKind all together. It stays -1 when the sheet has no paper size or
// nothing matches.
int count=-1;
int i=0;
PaperSize currentPageSize=spread.Sheets[printSheet].PrintInfo.PaperSize;
// Every paper name is added in printer order, so a combo index lines up with the printer's
// PaperSizes collection position. Later lookups, however, match by name.
foreach(PaperSize paperSize in this.currentPrinterSettings.PaperSizes){
this.cmbPaperSize.Items.Add(paperSize.PaperName);
if(currentPageSize!=null){
if(((currentPageSize.Kind==paperSize.Kind)&&(currentPageSize.Width==paperSize.Width))&&((currentPageSize.Height==paperSize.Height)&&(currentPageSize.RawKind==paperSize.RawKind))){
count=i;
}
}
i++;
}
if(count>=0){
this.cmbPaperSize.SelectedIndex=count;
}else{
// With no exact match, the printer's default paper is selected by name. If FindString finds
// nothing it returns -1, which leaves the combo with no selection.
this.cmbPaperSize.SelectedIndex=(this.cmbPaperSize.FindString(this.currentPrinterSettings.DefaultPageSettings.PaperSize.PaperName));
}
if(doc!=null){
doc.Dispose();
doc=null;
}
#endregion
global::SpreadWorksheet2 worksheet=spread.Sheets[printSheet].Worksheet;
var isSheetChart=worksheet.Type==WorksheetType.ChartSheet;
// On a chart sheet, every orientation except Portrait, including Auto, is shown as landscape. On a
// grid sheet, Auto follows the printer's default page orientation.
if(isSheetChart){
// On a chart sheet, every orientation except Portrait, including Auto, is shown as landscape.
this.rdoLandscape.Checked=spread.Sheets[printSheet].PrintInfo.Orientation!=(PrintOrientation.Portrait);
}else{
// On a grid sheet, Auto follows the printer's default page orientation.
this.rdoLandscape.Checked=(spread.Sheets[printSheet].PrintInfo.Orientation==(PrintOrientation.Landscape))||
(((spread.Sheets[printSheet].PrintInfo.Orientation==(PrintOrientation.Auto))&&currentPrinterSettings.DefaultPageSettings.Landscape));
}
// Portrait is checked explicitly so exactly one orientation button is on. The orientation handlers
// are wired later, so neither assignment marks the orientation as changed.
if(!this.rdoLandscape.Checked){
this.rdoPortrait.Checked=true;
}
// Each of the four tabs has its own Print and Preview pair, and all four follow the same flags.
btnPrint.Visible=btnPrint2.Visible=btnPrint3.Visible=btnPrint4.Visible=showPrintButton;
btnPrintPreview.Visible=btnPrintPreview2.Visible=btnPrintPreview3.Visible=btnPrintPreview4.Visible=showPreviewButton;
// The header/footer tab is filled from the worksheet's page setup. Its edits are written back by
// ApplyPageSetupTo or by ApplyTo, depending on the printing mode.
headerFooterSettings.LoadPageSetup(worksheet,worksheet.PageSetup);
// Called directly to load the first page-order icon. As a side effect it also sets
// pageOrderChanged.
pageOrderImage_Click(null,null);
if(!isChartSheet){
// InitializeComponent places both the legacy panels and the Excel-style text-box panels in rows 1
// and 3 of the sheet layout. One set is removed here, depending on the printing mode.
if(spread.Features.ExcelCompatiblePrinting){
tblSheetMainlayout.Controls.Remove(grpSheetPrintType);
tblSheetMainlayout.Controls.Remove(tblSheetPrintType);
tblSheetMainlayout.Controls.Remove(tblSheetPrintTitles);
this.txtSheetPrintArea.Enabled=!editDisabledbyViewer;
this.txtSheetPrintTitlesColumns.Enabled=this.txtSheetPrintTitlesRows.Enabled=!editDisabledbyViewer;
// An empty print area leaves the box blank. Otherwise the range is written in the calc engine's
// reference style, A1 or R1C1, which is the same style the validators parse back.
if(!worksheet.PageSetup.PrintArea.IsEmpty()){
RangeReference range2=worksheet.PageSetup.PrintArea;
this.txtSheetPrintArea.Text=(worksheet.WorkbookSet.CalculationEngine.ReferenceStyle==ReferenceStyle.A1)?
(FormulaEngine.UnparseA1Reference(range2)):
(FormulaEngine.UnparseR1C1Reference(range2));
}
// The TextChanged handlers are attached only after the initial text is filled in, so loading does
// not set the dirty flags. An untouched box is then never re-parsed or written back.
txtSheetPrintArea.TextBox.TextChanged+=new System.EventHandler(this.txtSheetPrintArea_TextChanged);
if(!worksheet.PageSetup.PrintTitleRows.IsEmpty()){
RangeReference range=worksheet.PageSetup.PrintTitleRows;
this.txtSheetPrintTitlesRows.TextBox.Text=(worksheet.WorkbookSet.CalculationEngine.ReferenceStyle==ReferenceStyle.A1)?(FormulaEngine.UnparseA1Reference(range)):(FormulaEngine.UnparseR1C1Reference(range));
}
txtSheetPrintTitlesRows.TextBox.TextChanged+=new System.EventHandler(this.txtSheetPrintTitlesRows_TextChanged);
if(!worksheet.PageSetup.PrintTitleColumns.IsEmpty()){
RangeReference range=worksheet.PageSetup.PrintTitleColumns;
this.txtSheetPrintTitlesColumns.Text=(worksheet.WorkbookSet.CalculationEngine.ReferenceStyle==ReferenceStyle.A1)?(FormulaEngine.UnparseA1Reference(range)):(FormulaEngine.UnparseR1C1Reference(range));
}
txtSheetPrintTitlesColumns.TextBox.TextChanged+=new System.EventHandler(this.txtSheetPrintTitlesColumns_TextChanged);
}else{
this.tblSheetMainlayout.Controls.Remove(tblSheetPrintTypeEx);
this.tblSheetMainlayout.Controls.Remove(tblSheetPrintTitlesEx);
}
}
// Print-errors support needs both the enhanced shape engine and flattened styles. When it is
// missing, the errors label and combo are removed from the layout instead.
if(spread.Features.EnhancedShapeEngine && worksheet.Workbook.Styles.IsFlattenStyles){
lblComments.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.Print.Comments",global::SpreadResources.ResourceStrings2.GetString("PageSetup.CommentsAndNote"));
(this.cbbPrintNotes.Items)[2]=Localizer.Instance.GetLocalizedText(this,"Sheet.Print.Comments.NotesDisplayedOnSheet",global::SpreadResources.ResourceStrings2.GetString("PageSetup.NotesDisplayedOnSheet"));
// PrintErrors is used as an index into the four items built in InitializeComponent. The
// SelectedIndexChanged handler is wired afterwards, so this assignment does not set
// printErrorsChanged.
cbbPrintErrors.SelectedIndex=(int)worksheet.PageSetup.PrintErrors;
this.cbbPrintErrors.SelectedIndexChanged+=new System.EventHandler(this.cbbPrintErrors_SelectedIndexChanged);
}else{
this.tblSheetPrint.Controls.Remove(lblErrors);
this.tblSheetPrint.Controls.Remove(cbbPrintErrors);
}
// The number is shown as text. ApplyPageSetupDialog turns any text that will not parse into 0.
txtFirstPageNumber.Text=spread.Sheets[printSheet].PrintInfo.FirstPageNumber.ToString();
// Both GotFocus and LostFocus on every margin box repaint the preview. The arrow marker moves to
// the margin being edited and disappears once focus leaves the margin boxes.
this.nmMarginBottom.GotFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginFooter.GotFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginHeader.GotFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginLeft.GotFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginRight.GotFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginTop.GotFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginBottom.LostFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginFooter.LostFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginHeader.LostFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginLeft.LostFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginRight.LostFocus+=new System.EventHandler(this.margins_GotFocus);
this.nmMarginTop.LostFocus+=new System.EventHandler(this.margins_GotFocus);
this.pageOrderDown.CheckedChanged+=new System.EventHandler(this.pageOrderImage_Click);
this.pageOrderOver.CheckedChanged+=new System.EventHandler(this.pageOrderImage_Click);
// The preview control's Paint event draws the mock page through DrawPreviewControl.
pbMarginsPreview.Paint+=new PaintEventHandler(this.pbMarginsPreview_Paint);
// These are wired after the initial orientation was checked, so only a change made by the user
// sets orientationChanged.
this.rdoLandscape.CheckedChanged+=new System.EventHandler(this.portraitLandscape_CheckedChanged);
this.rdoPortrait.CheckedChanged+=new System.EventHandler(this.portraitLandscape_CheckedChanged);
this.pageOrderDown.CheckedChanged+=new System.EventHandler(this.pageOrderImage_Click);
this.pageOrderOver.CheckedChanged+=new System.EventHandler(this.pageOrderImage_Click);
}
/// <summary>
/// orientationChanged makes ApplyPageSetupDialog overwrite Orientation. An untouched dialog
/// therefore keeps a stored Auto orientation instead of turning it into Portrait or Landscape.
/// </summary>
private void portraitLandscape_CheckedChanged(object sender,EventArgs e){
this.orientationChanged=true;
}
/// <summary>
/// Only this flag lets ApplyPageSetupDialog write PrintErrors, so an untouched combo leaves the
/// page setup value alone.
/// </summary>
private void cbbPrintErrors_SelectedIndexChanged(object sender,EventArgs e){
this.printErrorsChanged=true;
}
/// <summary>
/// With printTitleColumnsChanged unset, the columns text is neither validated nor applied.
/// </summary>
private void txtSheetPrintTitlesColumns_TextChanged(object sender,EventArgs e){
this.printTitleColumnsChanged=true;
}
/// <summary>
/// With printTitleRowsChanged unset, the rows text is neither validated nor applied.
/// </summary>
private void txtSheetPrintTitlesRows_TextChanged(object sender,EventArgs e){
this.printTitleRowsChanged=true;
}
/// <summary>
/// With printAreaChanged unset, the print area text is neither validated nor applied. When it is
/// set, the print type is also rewritten.
/// </summary>
private void txtSheetPrintArea_TextChanged(object sender,EventArgs e){
this.printAreaChanged=true;
}
/// <summary>
/// Called directly by the constructor and also as the page-order CheckedChanged handler. Every call
/// sets pageOrderChanged and swaps the icon.
/// </summary>
private void pageOrderImage_Click(object sender,EventArgs e){
pageOrderChanged=true;
int width=(int)Math.Round(DPIUtils.ScaleFactor*74f,MidpointRounding.AwayFromZero);
string resourceString=(pageOrderDown.Checked)?("FarPoint.Win.Spread.Resources.Icons.DownThenOver.ico"):("FarPoint.Win.Spread.Resources.Icons.OverThenDown.ico");
pageOrderImage.BackgroundImage=DPIUtils.GetIcon(typeof(FarPoint.Win.Spread.RalraNo).Assembly,resourceString,width).ToBitmap();
}
private void pbMarginsPreview_Paint(object sender,System.Windows.Forms.PaintEventArgs e){
DrawPreviewControl(e);
}
private void margins_GotFocus(object sender,EventArgs e){
this.pbMarginsPreview.Invalidate();
}
/// <summary>
/// Draws a mock page: a white sheet inset 9 scaled pixels, gray guides for the header, top, bottom,
/// footer, left and right margins, and a small ruled table. Then it adds an arrow marker on the
/// guide for the focused margin box, and finally a black border. At scale 1 with the 108×145
/// control, the page is (9,9) to (99,136).
/// </summary>
private void DrawPreviewControl(System.Windows.Forms.PaintEventArgs e){
Graphics g=e.Graphics;
Rectangle rect=this.pbMarginsPreview.ClientRectangle;
float scale=DPIUtils.ScaleFactor;
int i=(int)(9f*scale);
// A negative Inflate shrinks the rectangle on every side. At scale 1 it becomes X 9, Y 9, width
// 90, height 127.
rect.Inflate(-i,-i);
g.FillRectangle(Brushes.White,rect);
i=(int)(18f*scale);
// The y values 18 and 27 are the header and top guides. DrawPreviewControl reuses these same
// numbers when it places the marker, so the two must stay in step.
g.DrawLine(Pens.LightGray,new Point(rect.X,i),new Point(rect.Right,i));
i=(int)(27f*scale);
g.DrawLine(Pens.LightGray,new Point(rect.X,i),new Point(rect.Right,i));
int startPoint=(int)(23*scale);		
int endPoint=(int)(86*scale);	
// Twelve table rows are drawn 5 scaled pixels apart, starting below the top guide. At scale 1 they
// fall at y = 32, 37, …, 87, from x 23 to x 86.
for(int i1=0;i1<12;i1++){
i+=(int)(5*scale);
g.DrawLine(Pens.LightGray,new Point(startPoint,i),new Point(endPoint,i));
}
int startY=(int)(27*scale);		
int endY=(int)(83*scale);		
int x=(int)(23*scale);		
// Four column lines are drawn 13 scaled pixels apart. At scale 1 they fall at x = 36, 49, 62 and
// 75, from y 27 to y 83.
for(int i2=0;i2<4;i2++){
x+=(int)(13*scale);			
g.DrawLine(Pens.LightGray,new Point(x,startY),new Point(x,endY));
}
// The y values 119 and 128 are the bottom and footer guides.
i=(int)(119*scale);
g.DrawLine(Pens.LightGray,new Point(rect.X,i),new Point(rect.Right,i));
i=(int)(128*scale);
g.DrawLine(Pens.LightGray,new Point(rect.X,i),new Point(rect.Right,i));
// The x values 23 and 86 are the left and right guides, running the full height of the page.
x=(int)(23*scale);
g.DrawLine(Pens.LightGray,new Point(x,rect.Y),new Point(x,rect.Bottom));
x=(int)(86*scale);
g.DrawLine(Pens.LightGray,new Point(x,rect.Y),new Point(x,rect.Bottom));
// ActiveControl is only a margin box while one has focus. Any other focused control skips the
// marker.
global::UnitNumericUpDown nmControl=ActiveControl as global::UnitNumericUpDown;
if(nmControl!=null){
i=(int)(9f*scale);
x=rect.Left;
// Header, top, bottom and footer pick a y value and draw a horizontal marker. Left and right pick
// an x value and switch to a vertical marker. Each value matches one of the guide lines drawn
// above.
bool topSide=true;
if((object)nmControl==(object)this.nmMarginHeader){
i=(int)(18f*scale);
}else if((object)nmControl==(object)this.nmMarginTop){
i=(int)(27f*scale);
}else if((object)nmControl==(object)this.nmMarginBottom){
i=(int)(119*scale);
}else if((object)nmControl==(object)this.nmMarginFooter){
i=(int)(128*scale);
}else if((object)nmControl==(object)this.nmMarginLeft){
x=(int)(23*scale);
topSide=false;
}else if((object)nmControl==(object)this.nmMarginRight){
x=(int)(86*scale);
topSide=false;
}
DrawMouseLocation(g,rect,x,i,topSide);
}
// The border is drawn last so its 2-pixel black edge covers the ends of the guide lines.
using(Pen borderRectPen=new Pen(Color.Black,2)){
g.DrawRectangle(borderRectPen,rect);
}
}
/// <summary>
/// Draws a black line along the chosen guide, with a filled triangle at each end pointing inward.
/// For a horizontal line, the left triangle is (X,y),(X−5,y−3),(X−5,y+3): Sign(7) = 1, so its tip
/// sits on the page edge and its base lies outside. The right triangle mirrors it through Sign(−6)
/// = −1.
/// </summary>
private void DrawMouseLocation(Graphics g,Rectangle rect,int x,int y,bool topSide=true){
if(topSide){
g.DrawLine(Pens.Black,new System.Drawing.Point(rect.X,y),new System.Drawing.Point(rect.Right,y));
System.Drawing.Point[] points=new Point[3];
Point p=new Point(rect.X,y);
Point pForCalcOffset=new Point(rect.X-7,y);
points[0]=p;
points[1]=new Point(p.X-5*Math.Sign(p.X-pForCalcOffset.X),p.Y-3);
points[2]=new Point(p.X-5*Math.Sign(p.X-pForCalcOffset.X),p.Y+3);
g.DrawPolygon(Pens.Black,points);
g.FillPolygon(Brushes.Black,points);
points=new System.Drawing.Point[3];
p=new Point(rect.Right+6,y);
pForCalcOffset=new Point(rect.Right,y);
points[0]=pForCalcOffset;
points[1]=new Point(pForCalcOffset.X-5*Math.Sign(pForCalcOffset.X-p.X),pForCalcOffset.Y-3);
points[2]=new Point(pForCalcOffset.X-5*Math.Sign(pForCalcOffset.X-p.X),pForCalcOffset.Y+3);
g.DrawPolygon(Pens.Black,points);
g.FillPolygon(Brushes.Black,points);
}else{
// For a vertical line, the top triangle's tip is at Y−1, with its base at Y−6 spread 3 pixels
// either side. The bottom triangle's tip is at Bottom, with its base at Bottom+5.
g.DrawLine(Pens.Black,new System.Drawing.Point(x,rect.Y),new System.Drawing.Point(x,rect.Bottom));
System.Drawing.Point[] points=new Point[3];
Point p=new Point(x,rect.Y-9);
Point pForCalcOffset=new Point(x,rect.Y-1);
points[0]=pForCalcOffset;
points[1]=new Point(p.X-3,p.Y-3*Math.Sign(p.Y-pForCalcOffset.Y));
points[2]=new Point(p.X+3,p.Y-3*Math.Sign(p.Y-pForCalcOffset.Y));
g.DrawPolygon(Pens.Black,points);
g.FillPolygon(Brushes.Black,points);
points=new Point[3];
p=new Point(x,rect.Bottom+6);
pForCalcOffset=new Point(x,rect.Bottom);
points[0]=pForCalcOffset;
points[1]=new Point(pForCalcOffset.X-3,pForCalcOffset.Y-5*Math.Sign(pForCalcOffset.Y-p.Y));
points[2]=new Point(pForCalcOffset.X+3,pForCalcOffset.Y-5*Math.Sign(pForCalcOffset.Y-p.Y));
g.DrawPolygon(Pens.Black,points);
g.FillPolygon(Brushes.Black,points);
}
}
/// <summary> 
/// Initializes the PageSetup dialog with the desired data. 
/// </summary> 
private void Init(){
// Every caption passes a localization key plus a fallback string from the resource manager, so
// resourceManager has to be set before this runs.
this.Text=Localizer.Instance.GetLocalizedText(this,"Caption",resourceManager.GetString("PageSetup.Title"));
this.tabPage1.Text=Localizer.Instance.GetLocalizedText(this,"Page",resourceManager.GetString("TabPage.Page"));
this.tabPage2.Text=Localizer.Instance.GetLocalizedText(this,"Margins",resourceManager.GetString("TabPage.Margins"));
this.tabPage3.Text=Localizer.Instance.GetLocalizedText(this,"HeaderFooter",resourceManager.GetString("TabPage.HeaderFooter"));
this.tabPage4.Text=Localizer.Instance.GetLocalizedText(this,"Sheet",resourceManager.GetString("TabPage.Sheet"));
this.grpPageOrientation.Text=Localizer.Instance.GetLocalizedText(this,"Page.Orientation",resourceManager.GetString("GroupBox.Orientation"));
this.grpPageScaling.Text=Localizer.Instance.GetLocalizedText(this,"Page.Scaling",resourceManager.GetString("GroupBox.Scaling"));
this.rdoPortrait.Text=Localizer.Instance.GetLocalizedText(this,"Page.Orientation.Portrait",resourceManager.GetString("RadioButton.Portrait"));
this.rdoLandscape.Text=Localizer.Instance.GetLocalizedText(this,"Page.Orientation.Landscape",resourceManager.GetString("RadioButton.Landscape"));
this.rdoAdjustTo.Text=Localizer.Instance.GetLocalizedText(this,"Page.Scaling.Adjust",resourceManager.GetString("RadioButton.Adjust"));
this.lblSizePercent.Text=Localizer.Instance.GetLocalizedText(this,"Page.Scaling.SizePercent",resourceManager.GetString("Label.SizePercent"));
this.rdoFitTo.Text=Localizer.Instance.GetLocalizedText(this,"Page.Scaling.FitTo",resourceManager.GetString("Label.FitTo"));
this.lblPageWide.Text=Localizer.Instance.GetLocalizedText(this,"Page.Scaling.PageWide",resourceManager.GetString("Label.FitTo2"));
this.lblPageTall.Text=Localizer.Instance.GetLocalizedText(this,"Page.Scaling.PageTall",resourceManager.GetString("Label.FitTo3"));
this.lblPaperSize.Text=Localizer.Instance.GetLocalizedText(this,"Page.PaperSize",resourceManager.GetString("Label.PaperSize"));
this.lblFirstPageNumber.Text=Localizer.Instance.GetLocalizedText(this,"Page.FirstPageNumber",global::SpreadResources.ResourceStrings2.GetString("PageSetup.FirstPageNumber"));
this.btnOK.Text=Localizer.Instance.GetLocalizedText(this,"Page.OK",resourceManager.GetString("Button.OK"));
this.btnCancel.Text=Localizer.Instance.GetLocalizedText(this,"Page.Cancel",resourceManager.GetString("Button.Cancel"));
this.lblTop.Text=Localizer.Instance.GetLocalizedText(this,"Margins.Top",resourceManager.GetString("Label.Top"));
this.lblHeader.Text=Localizer.Instance.GetLocalizedText(this,"Margins.Header",resourceManager.GetString("Label.Header"));
this.lblLeft.Text=Localizer.Instance.GetLocalizedText(this,"Margins.Left",resourceManager.GetString("Label.Left"));
this.lblRight.Text=Localizer.Instance.GetLocalizedText(this,"Margins.Right",resourceManager.GetString("Label.Right"));
this.lblBottom.Text=Localizer.Instance.GetLocalizedText(this,"Margins.Bottom",resourceManager.GetString("Label.Bottom"));
this.lblFooter.Text=Localizer.Instance.GetLocalizedText(this,"Margins.Footer",resourceManager.GetString("Label.Footer"));
this.grpMarginsCenterOnPage.Text=Localizer.Instance.GetLocalizedText(this,"Margins.CenterOnPage",resourceManager.GetString("GroupBox.CenterOnPage"));
this.chkCenterOnPageHorizontal.Text=Localizer.Instance.GetLocalizedText(this,"Margins.CenterOnPage.Horizontal",resourceManager.GetString("CheckBox.Horizontal"));
this.chkCenterOnPageVertical.Text=Localizer.Instance.GetLocalizedText(this,"Margins.CenterOnPage.Vertical",resourceManager.GetString("CheckBox.Vertical"));
this.btnPrint3.Text=this.btnPrint4.Text=this.btnPrint2.Text=this.btnPrint.Text=Localizer.Instance.GetLocalizedText(this,"Page.Print",resourceManager.GetString("Button.Print"));
this.btnPrintPreview3.Text=this.btnPrintPreview4.Text=this.btnPrintPreview2.Text=this.btnPrintPreview.Text=Localizer.Instance.GetLocalizedText(this,"Page.PrintPreview",resourceManager.GetString("Button.Preview"));
this.label2.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PrintTitles.RowsToRepeatAtTop",global::SpreadResources.ResourceStrings2.GetString("PageSetup.SheetRows"));
this.label3.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PrintTitles.ColumnsToRepeatAtLeft",global::SpreadResources.ResourceStrings2.GetString("PageSetup.SheetColumns"));
this.label1.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PrintArea",global::SpreadResources.ResourceStrings2.GetString("PageSetup.SheetPrintArea"));
this.grpSheetPrintType.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PrintType",resourceManager.GetString("GroupBox.PrintType"));
this.grpSheetPrintTitles.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PrintTitles",resourceManager.GetString("GroupBox.PrintTitles"));
this.grpSheetPrint.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.Print",resourceManager.GetString("GroupBox.Print"));
this.grpSheetPageOrder.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PageOrder",resourceManager.GetString("GroupBox.PageOrder"));
this.rdoPrintSelected.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PrintType.Selected",resourceManager.GetString("RadioButton.Selected"));
this.rdoPrintAll.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PrintType.All",resourceManager.GetString("RadioButton.All"));
this.lblRowsToRepeat.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.RowToRepeat",resourceManager.GetString("Label.RowToRepeat"));
this.lblRowStart.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.RowStart",resourceManager.GetString("Label.RowStart"));
this.lblRowEnd.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.RowEnd",resourceManager.GetString("Label.RowEnd"));
this.lblColsToRepeat.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.ColToRepeat",resourceManager.GetString("Label.ColToRepeat"));
this.lblColStart.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.ColStart",resourceManager.GetString("Label.ColStart"));
this.lblColEnd.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.ColEnd",resourceManager.GetString("Label.ColEnd"));
this.chkPrintGridlines.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PrintGridLines",resourceManager.GetString("CheckBox.Gridlines"));
this.chkPrintBW.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.Print.BlackAndWhite",resourceManager.GetString("CheckBox.BW"));
this.chkPrintRowHeaders.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.RowHeader",resourceManager.GetString("CheckBox.RowHeadings"));
this.chkPrintColumnHeaders.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.ColumnHeader",resourceManager.GetString("CheckBox.ColHeading"));
this.lblComments.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.Comments",resourceManager.GetString("Label.Comment"));
this.pageOrderDown.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PageOrder.DownThenOver",resourceManager.GetString("RadioButton.DownNOver"));
this.pageOrderOver.Text=Localizer.Instance.GetLocalizedText(this,"Sheet.PageOrder.OverThenDown",resourceManager.GetString("RadioButton.OverNDown"));
// Items are added in PrintNotes order. The constructor casts PrintNotes to an index and
// ApplyPageSetupDialog casts the index back, so this order must not change.
this.cbbPrintNotes.Items.AddRange(new object[]{
Localizer.Instance.GetLocalizedText(this,"Sheet.Print.Comments.NotesNone",global::SpreadResources.ResourceStrings2.GetString("PageSetup.NotesNone")),
Localizer.Instance.GetLocalizedText(this,"Sheet.Print.Comments.NotesEnd",global::SpreadResources.ResourceStrings2.GetString("PageSetup.NotesEnd")),
Localizer.Instance.GetLocalizedText(this,"Sheet.Print.Comments.NotesDisplayed",global::SpreadResources.ResourceStrings2.GetString("PageSetup.NotesDisplayed"))
});
}
/// <summary>
/// Applies the current control values to the sheet before printing. Preview is cleared first, so
/// PrintSheet prints straight away.
/// </summary>
private void print_Click(System.Object sender,System.EventArgs e){
ApplyPageSetupDialog();
spread.Sheets[printSheet].PrintInfo.Preview=false;
spread.PrintSheet(printSheet);
}
/// <summary>
/// Same as print_Click, except Preview is set, so PrintSheet shows a preview.
/// </summary>
private void preview_Click(System.Object sender,System.EventArgs e){
ApplyPageSetupDialog();
spread.Sheets[printSheet].PrintInfo.Preview=true;
spread.PrintSheet(printSheet);
}
/// <summary>
/// Runs three checks in order: margins against the paper, then reference text, then the first page
/// number. The first failure shows a message and returns with the dialog still open, and nothing is
/// applied. Only when all pass are the values applied and the form closed with OK.
/// </summary>
private void OKButton_Click(System.Object sender,System.EventArgs e){
validationMessage=null;
if(!ValidateMarginFooterFooter(out validationMessage)){
MessageBox.Show(validationMessage,"RalraNo",MessageBoxButtons.OK);
return;
}
ModelessTextBox tip;
string tipMessage;
// On failure, tip names the offending text box, which is selected and focused so it can be
// corrected at once.
if(!ValidatePrintAreaTitleTextboxValues(out tip,out tipMessage)){
MessageBox.Show(tipMessage,"RalraNo",MessageBoxButtons.OK,MessageBoxIcon.Warning);
tip.TextBox.SelectAll();
tip.Focus();
return;
}
if(!ValidateFirstPageNumberTB()){
tipMessage=Localizer.Instance.GetLocalizedText(this,"TabPage.InvalidFirstPageNumber",resourceManager.GetString("TabPage.InvalidFirstPageNumber"));
MessageBox.Show(tipMessage,"RalraNo",MessageBoxButtons.OK,MessageBoxIcon.Warning);
this.txtFirstPageNumber.Focus();
this.txtFirstPageNumber.SelectAll();
return;
}
ApplyPageSetupDialog();
this.DialogResult=DialogResult.OK;
this.Close();
}
/// <summary>
/// The three references are checked in a fixed order (print area, title rows, title columns), and
/// the first failure is reported. A box is only parsed when its dirty flag is set and its text is
/// not empty. Empty text later clears the setting. The flags are only wired in the Excel-compatible
/// layout, so otherwise this returns true without parsing.
/// </summary>
private bool ValidatePrintAreaTitleTextboxValues(out ModelessTextBox tip,out string warningMessage){
bool isValid=true;
tip=null;
warningMessage=null;
if(this.txtSheetPrintArea.Enabled){
var sheet=spread.Sheets[printSheet].Worksheet;
RangeReference referenceTemp=RangeReference.Empty;
bool isA1=(sheet.WorkbookSet.CalculationEngine.ReferenceStyle==ReferenceStyle.A1);
if(printAreaChanged&&!string.IsNullOrEmpty(txtSheetPrintArea.Text)){
// Text is parsed in the calc engine's current style. With A1 style, "A1:D20" parses. An R1C1
// string would fail and get the invalid-print-area message.
isValid=isA1?(FormulaEngine.TryParseA1Reference(txtSheetPrintArea.Text,0,0,ref referenceTemp)):(FormulaEngine.TryParseR1C1Reference(txtSheetPrintArea.Text,ref referenceTemp));
// A reference that parses but has both Row2 and Column2 equal to int.MinValue is also rejected,
// this time with the ReferenceInvalid message instead.
if(!isValid||((referenceTemp.Row2==int.MinValue)&&(referenceTemp.Column2==int.MinValue))){
tip=txtSheetPrintArea;
warningMessage=Localizer.Instance.GetLocalizedText(this,(!isValid)?"TabPage.PrintAreaReferenceInvalid":"TabPage.ReferenceInvalid",(!isValid)?resourceManager.GetString("TabPage.PrintAreaReferenceInvalid"):resourceManager.GetString("TabPage.ReferenceInvalid"));
return false;
}
}
if(printTitleRowsChanged&&!string.IsNullOrEmpty(txtSheetPrintTitlesRows.Text)){
isValid=isA1?(FormulaEngine.TryParseA1Reference(txtSheetPrintTitlesRows.Text,0,0,ref referenceTemp)):(FormulaEngine.TryParseR1C1Reference(txtSheetPrintTitlesRows.Text,ref referenceTemp));
if(!isValid||((referenceTemp.Row2==int.MinValue)&&(referenceTemp.Column2==int.MinValue))){
tip=txtSheetPrintTitlesRows;
warningMessage=Localizer.Instance.GetLocalizedText(this,(!isValid)?"TabPage.InvalidPrintArea":"TabPage.ReferenceInvalid",(!isValid)?resourceManager.GetString("TabPage.InvalidPrintArea"):resourceManager.GetString("TabPage.ReferenceInvalid"));
return false;
}
}
if(printTitleColumnsChanged&&!string.IsNullOrEmpty(txtSheetPrintTitlesColumns.Text)){
isValid=isA1?(FormulaEngine.TryParseA1Reference(txtSheetPrintTitlesColumns.Text,0,0,ref referenceTemp)):(FormulaEngine.TryParseR1C1Reference(txtSheetPrintTitlesColumns.Text,ref referenceTemp));
if(!isValid||((referenceTemp.Row2==int.MinValue)&&(referenceTemp.Column2==int.MinValue))){
tip=txtSheetPrintTitlesColumns;
warningMessage=Localizer.Instance.GetLocalizedText(this,(!isValid)?"TabPage.InvalidPrintArea":"TabPage.ReferenceInvalid",(!isValid)?resourceManager.GetString("TabPage.InvalidPrintArea"):resourceManager.GetString("TabPage.ReferenceInvalid"));
return false;
}
}
}
return true;
}
/// <summary>
/// Copies every control back to the sheet. In Excel-compatible mode, header/footer, print area,
/// titles and print errors go to the worksheet's IPageSetup first. Scaling, notes, grid, headers,
/// colour, first page number, margins, centering, page order, paper size and orientation then go to
/// PrintInfo in either mode.
/// </summary>
private void ApplyPageSetupDialog(){
if(spread.Features.ExcelCompatiblePrinting){
GrapeCity.Spreadsheet.Printing.IPageSetup pageSetup=spread.Sheets[printSheet].Worksheet.PageSetup;
var sheet=spread.Sheets[printSheet].Worksheet;
headerFooterSettings.ApplyPageSetupTo(pageSetup);
if(this.txtSheetPrintArea.Enabled){
RangeReference range=RangeReference.Empty;
bool isA1=sheet.WorkbookSet.CalculationEngine.ReferenceStyle==ReferenceStyle.A1;
// Clearing the print area also sets PrintType.All, and a parsed area sets CellRange. Text that
// does not parse leaves both values unchanged, which is why OK validates first.
if(printAreaChanged){
if(string.IsNullOrEmpty(txtSheetPrintArea.Text)){
spread.Sheets[printSheet].PrintInfo.PrintType=global::FarPoint.Win.Spread.PrintType.All;
pageSetup.PrintArea=Reference.Empty;
}else if(isA1&&(FormulaEngine.TryParseA1Reference(txtSheetPrintArea.Text,0,0,ref range))){
spread.Sheets[printSheet].PrintInfo.PrintType=global::FarPoint.Win.Spread.PrintType.CellRange;
pageSetup.PrintArea=range;
}else if((!isA1)&&FormulaEngine.TryParseR1C1Reference(txtSheetPrintArea.Text,ref range)){
spread.Sheets[printSheet].PrintInfo.PrintType=global::FarPoint.Win.Spread.PrintType.CellRange;
pageSetup.PrintArea=range;
}
}
if(printTitleRowsChanged){
// An empty box clears the title rows. A parsed range replaces them.
if(string.IsNullOrEmpty(txtSheetPrintTitlesRows.Text)){
pageSetup.PrintTitleRows=Reference.Empty;
}else if(isA1&&FormulaEngine.TryParseA1Reference(txtSheetPrintTitlesRows.Text,0,0,ref range)){
pageSetup.PrintTitleRows=range;
}else if((!isA1)&&FormulaEngine.TryParseR1C1Reference(txtSheetPrintTitlesRows.Text,ref range)){
pageSetup.PrintTitleRows=range;
}
}
if(printTitleColumnsChanged){
// An empty box clears the title columns. A parsed range replaces them.
if(string.IsNullOrEmpty(txtSheetPrintTitlesColumns.Text)){
pageSetup.PrintTitleColumns=Reference.Empty;
}else if(isA1&&FormulaEngine.TryParseA1Reference(txtSheetPrintTitlesColumns.Text,0,0,ref range)){
pageSetup.PrintTitleColumns=range;
}else if((!isA1)&&FormulaEngine.TryParseR1C1Reference(txtSheetPrintTitlesColumns.Text,ref range)){
pageSetup.PrintTitleColumns=range;
}
}
}
// Print errors are only written when the combo was both shown (flattened styles) and changed.
if(sheet.Workbook.Styles.IsFlattenStyles){
if(printErrorsChanged){
// The combo index is cast through byte to PrintErrors, which relies on the item order set in
// InitializeComponent.
pageSetup.PrintErrors=(PrintErrors)(byte)cbbPrintErrors.SelectedIndex;
}
}
}
// Adjust To turns smart print off and stores the percentage as a fraction, so 150 becomes 1.5. Fit
// To stores the page counts and leaves ZoomFactor as it was.
if(this.rdoAdjustTo.Checked){
spread.Sheets[printSheet].PrintInfo.UseSmartPrint=false;
spread.Sheets[printSheet].PrintInfo.ZoomFactor=System.Convert.ToSingle(this.nmAdjustPercent.Value/new decimal(100));
}else{
spread.Sheets[printSheet].PrintInfo.SmartPrintPagesTall=System.Convert.ToInt32(this.nmPagesTall.Value);
spread.Sheets[printSheet].PrintInfo.SmartPrintPagesWide=System.Convert.ToInt32(this.nmPagesWide.Value);
spread.Sheets[printSheet].PrintInfo.UseSmartPrint=true;
}
spread.Sheets[printSheet].PrintInfo.PrintNotes=(PrintNotes)this.cbbPrintNotes.SelectedIndex;
spread.Sheets[printSheet].PrintInfo.ShowGrid=this.chkPrintGridlines.Checked;
spread.Sheets[printSheet].PrintInfo.SetColumnHeaderVisible(this.chkPrintColumnHeaders.Checked);
spread.Sheets[printSheet].PrintInfo.SetRowHeaderVisible(this.chkPrintRowHeaders.Checked);
spread.Sheets[printSheet].PrintInfo.ShowColor=!this.chkPrintBW.Checked;
if(!spread.Features.ExcelCompatiblePrinting){
if(this.rdoPrintAll.Checked){
spread.Sheets[printSheet].PrintInfo.PrintType=global::FarPoint.Win.Spread.PrintType.All;
}else if(this.rdoPrintSelected.Checked){
// Print selection uses only the first selection range. A range at row 2 with 3 rows prints rows 2
// to 4. With no selection, the stored row and column bounds stay as they were.
spread.Sheets[printSheet].PrintInfo.PrintType=PrintType.CellRange;
CellRange range=spread.Sheets[printSheet].GetSelection(0);
if(range!=null){
spread.Sheets[printSheet].PrintInfo.RowStart=range.Row;
spread.Sheets[printSheet].PrintInfo.RowEnd=range.Row+range.RowCount-1;
spread.Sheets[printSheet].PrintInfo.ColStart=range.Column;
spread.Sheets[printSheet].PrintInfo.ColEnd=range.Column+range.ColumnCount-1;
}
}
}
int firstPageNumberInput;
// Text that does not parse, including the default word accepted by ValidateFirstPageNumberTB, is
// stored as 0.
if(!int.TryParse(this.txtFirstPageNumber.Text,out firstPageNumberInput)){
firstPageNumberInput=0;
}
spread.Sheets[printSheet].PrintInfo.FirstPageNumber=firstPageNumberInput;
// Box values are converted back to hundredths with Math.Round, so 0.75 becomes 75. PrintMargin
// takes them in the order left, top, right, bottom, header, footer.
spread.Sheets[printSheet].PrintInfo.Margin=new PrintMargin((int)Math.Round(100.0*(double)this.nmMarginLeft.Value),
(int)Math.Round(100.0*(double)nmMarginTop.Value),(int)Math.Round(100.0*(double)this.nmMarginRight.Value),(int)Math.Round(100.0*(double)nmMarginBottom.Value),
(int)Math.Round(100.0*(double)nmMarginHeader.Value),(int)Math.Round(100.0*(double)this.nmMarginFooter.Value));
// Both boxes give Both, one box gives that direction, and neither gives None. This is the inverse
// of the mapping used in the constructor.
if(this.chkCenterOnPageHorizontal.Checked&&this.chkCenterOnPageVertical.Checked){
spread.Sheets[printSheet].PrintInfo.Centering=Centering.Both;
}else if(this.chkCenterOnPageHorizontal.Checked){
spread.Sheets[printSheet].PrintInfo.Centering=Centering.Horizontal;
}else if(this.chkCenterOnPageVertical.Checked){
spread.Sheets[printSheet].PrintInfo.Centering=Centering.Vertical;
}else{
spread.Sheets[printSheet].PrintInfo.Centering=Centering.None;
}
// The page order is always written from the radio buttons, so a stored Auto becomes DownThenOver
// once the dialog is applied.
if(this.pageOrderDown.Checked){
spread.Sheets[printSheet].PrintInfo.PageOrder=PrintPageOrder.DownThenOver;
}else{
spread.Sheets[printSheet].PrintInfo.PageOrder=PrintPageOrder.OverThenDown;
}
if(!spread.Features.ExcelCompatiblePrinting){
spread.Sheets[printSheet].PrintInfo.RepeatColEnd=System.Convert.ToInt32(this.repeatColumnEnd.Value);
spread.Sheets[printSheet].PrintInfo.RepeatColStart=System.Convert.ToInt32(this.repeatColumnStart.Value);
spread.Sheets[printSheet].PrintInfo.RepeatRowEnd=System.Convert.ToInt32(this.repeatRowEnd.Value);
spread.Sheets[printSheet].PrintInfo.RepeatRowStart=System.Convert.ToInt32(this.repeatRowStart.Value);
}
if(pageOrderChanged){
if(this.pageOrderDown.Checked){
spread.Sheets[printSheet].PrintInfo.PageOrder=PrintPageOrder.DownThenOver;
}else{
spread.Sheets[printSheet].PrintInfo.PageOrder=PrintPageOrder.OverThenDown;
}
}
// The constructor normally sets currentPrinterSettings. A fresh PrintDocument is only a fallback
// when it is still null, and it is disposed right after the lookup.
PrintDocument doc=null;
if(currentPrinterSettings==null){
doc=new PrintDocument();
currentPrinterSettings=doc.PrinterSettings;
}
// The paper is found by its display name. The last printer entry whose name matches wins, and if
// no name matches the sheet's PaperSize is left as it was.
foreach(PaperSize paperSize in this.currentPrinterSettings.PaperSizes){
if(string.Compare(System.Convert.ToString(this.cmbPaperSize.SelectedItem),paperSize.PaperName)==0){
spread.Sheets[printSheet].PrintInfo.PaperSize=paperSize;
}
}
if(doc!=null){
doc.Dispose();
doc=null;
}
// Orientation is only written after the user toggled it, so Auto survives an untouched dialog.
if(this.orientationChanged){
if(this.rdoLandscape.Checked){
spread.Sheets[printSheet].PrintInfo.Orientation=PrintOrientation.Landscape;
}else{
spread.Sheets[printSheet].PrintInfo.Orientation=PrintOrientation.Portrait;
}
}
// Outside Excel-compatible mode the header/footer tab writes through ApplyTo, which also receives
// PrintInfo. In that mode ApplyPageSetupTo has already run at the top.
if(!spread.Features.ExcelCompatiblePrinting){
GrapeCity.Spreadsheet.Printing.IPageSetup pageSetup=spread.Sheets[printSheet].Worksheet.PageSetup;
headerFooterSettings.ApplyTo(pageSetup,spread.Sheets[printSheet].PrintInfo);
}
}
/// <summary>
/// Closes without calling ApplyPageSetupDialog, so the sheet keeps its previous settings.
/// </summary>
private void CancelButton_Click(object sender,System.EventArgs e){
this.DialogResult=DialogResult.Cancel;
this.Close();
}
/// <summary>
/// Checks the tab recorded in selectedTab when another tab is chosen. A margin failure on tab 1 or
/// a reference failure on tab 3 sets e.Cancel and keeps the user on the tab. For tab 0, a bad first
/// page number shows a warning and refocuses the box.
/// </summary>
private void tabControl1_Selecting(object sender,TabControlCancelEventArgs e){
if(this.selectedTab==1){
validationMessage=null;
if(!ValidateMarginFooterFooter(out validationMessage)){
System.Windows.Forms.MessageBox.Show(validationMessage,"RalraNo",MessageBoxButtons.OK);
e.Cancel=true;
return;
}
// Once the margins pass, the newly selected index becomes the tab to check on the next switch.
selectedTab=this.tabControl1.SelectedIndex;
}else if(this.selectedTab==3){
ModelessTextBox tip;
string tipMessage;
if(!ValidatePrintAreaTitleTextboxValues(out tip,out tipMessage)){
System.Windows.Forms.MessageBox.Show(tipMessage,"RalraNo",MessageBoxButtons.OK,MessageBoxIcon.Warning);
e.Cancel=true;
tip.TextBox.SelectAll();
tip.Focus();
return;
}
}else if(this.selectedTab==0){
if(!ValidateFirstPageNumberTB()){
validationMessage=Localizer.Instance.GetLocalizedText(this,"TabPage.InvalidFirstPageNumber",resourceManager.GetString("TabPage.InvalidFirstPageNumber"));
System.Windows.Forms.MessageBox.Show(validationMessage,"RalraNo",MessageBoxButtons.OK,MessageBoxIcon.Warning);
this.txtFirstPageNumber.Focus();
this.txtFirstPageNumber.SelectAll();
return;
}
}else{
selectedTab=this.tabControl1.SelectedIndex;
}
}
/// <summary>
/// Empty text is accepted, and so is text equal to the resource's default first-page-number string
/// in any letter case. Anything else must parse as an int, so "3" passes and "3a" fails.
/// </summary>
private bool ValidateFirstPageNumberTB(){
int temp;
if((!string.IsNullOrEmpty(txtFirstPageNumber.Text))&&
(txtFirstPageNumber.Text.ToLowerInvariant()!=global::SpreadResources.ResourceStrings2.GetString("PageSetup.FirstPageNumber_Default").ToLowerInvariant())){
if(!int.TryParse(txtFirstPageNumber.Text,out temp)){
return false;
}
}
return true;
}
/// <summary>
/// Checks that opposite margins fit on the selected paper, whose sizes are in hundredths of an
/// inch. pageWidth holds the page's vertical extent and pageHeight its horizontal one. For 850×1100
/// paper in portrait, pageWidth is 11.00 and pageHeight 8.50, so a left of 5 plus a right of 4 (9
/// &gt; 8.5) fails. It returns false with a null message when the selected name matches no paper.
/// </summary>
private bool ValidateMarginFooterFooter(out string message){
decimal pageWidth,pageHeight;
PaperSize paperSize=null;
PrintDocument doc=null;
if(null==currentPrinterSettings){
doc=new PrintDocument();
currentPrinterSettings=doc.PrinterSettings;
}
foreach(PaperSize item in this.currentPrinterSettings.PaperSizes){
if(string.Compare(System.Convert.ToString(this.cmbPaperSize.SelectedItem),item.PaperName)==0){
paperSize=item;
}
}
if(doc!=null){
doc.Dispose();
doc=null;
}
if(null==paperSize){
message=null;
return false;
}
// Landscape keeps Width as the vertical extent, and portrait swaps the two, so the top and bottom
// sums are always compared against the paper's side that runs down the printed page.
if(this.rdoLandscape.Checked){
pageWidth=paperSize.Width/100m;
pageHeight=paperSize.Height/100m;
}else{
pageWidth=paperSize.Height/100m;
pageHeight=paperSize.Width/100m;
}
// Top plus bottom, and header plus footer, are each compared on their own against the vertical
// extent. Equal to the extent still passes.
if((this.nmMarginTop.Value+this.nmMarginBottom.Value)>pageWidth){
message=Localizer.Instance.GetLocalizedText(this,"TabPage.InvalidTopBottom",resourceManager.GetString("TabPage.InvalidTopBottom"));
return false;
}
if((this.nmMarginHeader.Value+this.nmMarginFooter.Value)>pageWidth){
message=Localizer.Instance.GetLocalizedText(this,"TabPage.InvalidHeaderFooter",resourceManager.GetString("TabPage.InvalidHeaderFooter"));
return false;
}
if((this.nmMarginRight.Value+this.nmMarginLeft.Value)>pageHeight){
message=Localizer.Instance.GetLocalizedText(this,"TabPage.InvalidRightLeft",resourceManager.GetString("TabPage.InvalidRightLeft"));
return false;
}
message=null;
return true;
}
/// <summary>
/// components holds the ToolTip created in InitializeComponent. It is disposed only on an explicit
/// Dispose, not during finalization.
/// </summary>
protected override void Dispose(bool disposing){
if(disposing&&(components!=null)){
components.Dispose();
}
base.Dispose(disposing);
}
void InitializeComponent()
{            
this.components=new System.ComponentModel.Container();
this.toolTip=new ToolTip(components);
this.tabControl1=new System.Windows.Forms.TabControl();
this.tabPage1=new System.Windows.Forms.TabPage();
this.lblPaperSize=new System.Windows.Forms.Label();
this.lblFirstPageNumber=new System.Windows.Forms.Label();
this.txtFirstPageNumber=new System.Windows.Forms.TextBox();
this.cmbPaperSize=new System.Windows.Forms.ComboBox();
this.lblPageTall=new System.Windows.Forms.Label();
this.lblPageWide=new System.Windows.Forms.Label();
this.lblSizePercent=new System.Windows.Forms.Label();
this.nmPagesTall=new System.Windows.Forms.NumericUpDown();
this.nmPagesWide=new System.Windows.Forms.NumericUpDown();
this.nmAdjustPercent=new System.Windows.Forms.NumericUpDown();
this.rdoFitTo=new System.Windows.Forms.RadioButton();
this.rdoAdjustTo=new System.Windows.Forms.RadioButton();
this.rdoLandscape=new System.Windows.Forms.RadioButton();
this.lblLandscape=new System.Windows.Forms.Label();
this.rdoPortrait=new System.Windows.Forms.RadioButton();
this.lblPortrait=new System.Windows.Forms.Label();
this.tabPage2=new System.Windows.Forms.TabPage();
this.btnPrintPreview=new System.Windows.Forms.Button();
this.btnPrintPreview2=new System.Windows.Forms.Button();
this.btnPrintPreview3=new System.Windows.Forms.Button();
this.btnPrintPreview4=new System.Windows.Forms.Button();
this.btnPrint=new System.Windows.Forms.Button();
this.btnPrint2=new System.Windows.Forms.Button();
this.btnPrint3=new System.Windows.Forms.Button();
this.btnPrint4=new System.Windows.Forms.Button();
this.nmMarginFooter=new global::UnitNumericUpDown();
this.nmMarginHeader=new global::UnitNumericUpDown();
this.nmMarginBottom=new global::UnitNumericUpDown();
this.nmMarginRight=new global::UnitNumericUpDown();
this.nmMarginTop=new global::UnitNumericUpDown();
this.nmMarginLeft=new global::UnitNumericUpDown();
this.lblFooter=new System.Windows.Forms.Label();
this.lblHeader=new System.Windows.Forms.Label();
this.lblBottom=new System.Windows.Forms.Label();
this.lblTop=new System.Windows.Forms.Label();
this.lblRight=new System.Windows.Forms.Label();
this.lblLeft=new System.Windows.Forms.Label();
this.chkCenterOnPageVertical=new System.Windows.Forms.CheckBox();
this.chkCenterOnPageHorizontal=new System.Windows.Forms.CheckBox();
this.tabPage3=new System.Windows.Forms.TabPage();
this.tabPage4=new System.Windows.Forms.TabPage();
this.pageOrderOver=new System.Windows.Forms.RadioButton();
this.pageOrderDown=new System.Windows.Forms.RadioButton();
this.chkPrintColumnHeaders=new System.Windows.Forms.CheckBox();
this.cbbPrintNotes=new System.Windows.Forms.ComboBox();
this.cbbPrintErrors=new System.Windows.Forms.ComboBox();
this.lblComments=new System.Windows.Forms.Label();
this.lblErrors=new System.Windows.Forms.Label();
this.chkPrintRowHeaders=new System.Windows.Forms.CheckBox();
this.chkPrintBW=new System.Windows.Forms.CheckBox();
this.chkPrintGridlines=new System.Windows.Forms.CheckBox();
this.repeatColumnEnd=new System.Windows.Forms.NumericUpDown();
this.repeatColumnStart=new System.Windows.Forms.NumericUpDown();
this.repeatRowEnd=new System.Windows.Forms.NumericUpDown();
this.repeatRowStart=new System.Windows.Forms.NumericUpDown();
this.lblColEnd=new System.Windows.Forms.Label();
this.lblColStart=new System.Windows.Forms.Label();
this.lblRowEnd=new System.Windows.Forms.Label();
this.lblRowStart=new System.Windows.Forms.Label();
this.lblColsToRepeat=new System.Windows.Forms.Label();
this.lblRowsToRepeat=new System.Windows.Forms.Label();
this.rdoPrintSelected=new System.Windows.Forms.RadioButton();
this.rdoPrintAll=new System.Windows.Forms.RadioButton();
this.grpSheetPrintType=new global::UnderlinedLabel();
this.grpSheetPageOrder=new global::UnderlinedLabel();
this.grpSheetPrint=new global::UnderlinedLabel();
this.grpSheetPrintTitles=new global::UnderlinedLabel();
this.grpMarginsCenterOnPage=new global::UnderlinedLabel();
this.grpPageOrientation=new global::UnderlinedLabel();
this.grpPageScaling=new global::UnderlinedLabel();
this.grpPageSeparator=new global::UnderlinedLabel();
this.btnOK=new System.Windows.Forms.Button();
this.btnCancel=new System.Windows.Forms.Button();
this.tblMainLayout=new System.Windows.Forms.TableLayoutPanel();
this.tblPageMainlayout=new System.Windows.Forms.TableLayoutPanel();
this.tblPrintPreviewButtons=new System.Windows.Forms.TableLayoutPanel();
this.tableLayoutPanel7=new System.Windows.Forms.TableLayoutPanel();
this.tableLayoutPanel8=new System.Windows.Forms.TableLayoutPanel();
this.tableLayoutPanel9=new System.Windows.Forms.TableLayoutPanel();
this.tblOkCancel=new System.Windows.Forms.TableLayoutPanel();
this.tblPageOrientation=new System.Windows.Forms.TableLayoutPanel();
this.tblPageScaling=new System.Windows.Forms.TableLayoutPanel();
this.tblPagePaperSize=new System.Windows.Forms.TableLayoutPanel();
this.tblPageFirstPageNumber=new System.Windows.Forms.TableLayoutPanel();
this.tblMarginsMainlayout=new System.Windows.Forms.TableLayoutPanel();
this.tblMargins=new System.Windows.Forms.TableLayoutPanel();
this.tblMarginsCenterOnPage=new System.Windows.Forms.TableLayoutPanel();
this.headerFooterSettings=new global::HeaderFooterSettings();
this.tblHeaderFooterMainlayout=new System.Windows.Forms.TableLayoutPanel();
this.tblSheetMainlayout=new System.Windows.Forms.TableLayoutPanel();
this.tblSheetPageOrder=new System.Windows.Forms.TableLayoutPanel();
this.tblSheetPrint=new System.Windows.Forms.TableLayoutPanel();
this.tblSheetPrintOptions=new System.Windows.Forms.TableLayoutPanel();
this.tblSheetPrintTitles=new System.Windows.Forms.TableLayoutPanel();
this.tblSheetPrintTitlesEx=new System.Windows.Forms.TableLayoutPanel();
this.tblSheetPrintType=new System.Windows.Forms.TableLayoutPanel();
this.tblSheetPrintTypeEx=new System.Windows.Forms.TableLayoutPanel();
this.label1=new System.Windows.Forms.Label();
this.txtSheetPrintArea=new ModelessTextBox();
this.label2=new System.Windows.Forms.Label();
this.label3=new System.Windows.Forms.Label();
this.txtSheetPrintTitlesRows=new ModelessTextBox();
this.txtSheetPrintTitlesColumns=new ModelessTextBox();
this.pbMarginsPreview=new global::HeaderFooterPreview();
this.pageOrderImage=new global::HeaderFooterPreview();
SheetView view=spread.Sheets[printSheet];
bool isChartSheet=view.Worksheet.Type==global::GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
this.pageOrderImage.SuspendLayout();
this.SuspendLayout();
this.tabControl1.SuspendLayout();
this.tabPage1.SuspendLayout();
((System.ComponentModel.ISupportInitialize)(this.nmPagesTall)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.nmPagesWide)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.nmAdjustPercent)).BeginInit();
this.tabPage2.SuspendLayout();
((System.ComponentModel.ISupportInitialize)(this.nmMarginFooter)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginHeader)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginBottom)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginRight)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginTop)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginLeft)).BeginInit();
this.tabPage3.SuspendLayout();
this.tabPage4.SuspendLayout();
((System.ComponentModel.ISupportInitialize)(this.repeatColumnEnd)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.repeatColumnStart)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.repeatRowEnd)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.repeatRowStart)).BeginInit();
this.tblMainLayout.SuspendLayout();
this.tblMarginsMainlayout.SuspendLayout();
this.tblMargins.SuspendLayout();
this.tblMarginsCenterOnPage.SuspendLayout();
this.tblPrintPreviewButtons.SuspendLayout();
this.tableLayoutPanel7.SuspendLayout();
this.tableLayoutPanel8.SuspendLayout();
this.tableLayoutPanel9.SuspendLayout();
this.tblOkCancel.SuspendLayout();
this.tblPageOrientation.SuspendLayout();
this.tblPageMainlayout.SuspendLayout();
this.tblPageScaling.SuspendLayout();
this.tblPagePaperSize.SuspendLayout();
this.tblPageFirstPageNumber.SuspendLayout();
this.headerFooterSettings.SuspendLayout();
this.tblHeaderFooterMainlayout.SuspendLayout();
this.tblSheetMainlayout.SuspendLayout();
this.tblSheetPageOrder.SuspendLayout();
this.tblSheetPrint.SuspendLayout();
this.tblSheetPrintTitles.SuspendLayout();
this.tblSheetPrintTitlesEx.SuspendLayout();
this.tblSheetPrintType.SuspendLayout();
this.tblSheetPrintTypeEx.SuspendLayout();
this.tblSheetPrintOptions.SuspendLayout();
// 
// tblMainLayout
// 
this.tblMainLayout.AutoSize=true;
this.tblMainLayout.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblMainLayout.ColumnCount=1;
this.tblMainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblMainLayout.Controls.Add(this.tabControl1,0,0);
this.tblMainLayout.Controls.Add(this.tblOkCancel,0,1);
this.tblMainLayout.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblMainLayout.Name="tblMainLayout";
this.tblMainLayout.RowCount=2;
this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblMainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblMainLayout.TabIndex=0;
//
// tblPrintPreviewButtons
// 
this.tblPrintPreviewButtons.AutoSize=true;
this.tblPrintPreviewButtons.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblPrintPreviewButtons.ColumnCount=3;
this.tblPrintPreviewButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblPrintPreviewButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPrintPreviewButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPrintPreviewButtons.Controls.Add(this.btnPrint,0,0);
this.tblPrintPreviewButtons.Controls.Add(this.btnPrintPreview,1,0);
this.tblPrintPreviewButtons.Anchor=System.Windows.Forms.AnchorStyles.Bottom|System.Windows.Forms.AnchorStyles.Right;
this.tblPrintPreviewButtons.Name="tblPrintPreviewButtons";
this.tblPrintPreviewButtons.RowCount=1;
this.tblPrintPreviewButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPrintPreviewButtons.TabIndex=17;
this.tblPrintPreviewButtons.Padding=new System.Windows.Forms.Padding(3);
// 
// tableLayoutPanel7
// 
this.tableLayoutPanel7.AutoSize=true;
this.tableLayoutPanel7.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tableLayoutPanel7.ColumnCount=3;
this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanel7.Controls.Add(this.btnPrint2,0,0);
this.tableLayoutPanel7.Controls.Add(this.btnPrintPreview2,1,0);
this.tableLayoutPanel7.Anchor=System.Windows.Forms.AnchorStyles.Bottom|System.Windows.Forms.AnchorStyles.Right;
this.tableLayoutPanel7.Name="tblPrintPreviewButtons";
this.tableLayoutPanel7.RowCount=1;
this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanel7.TabIndex=17;
this.tableLayoutPanel7.Padding=new System.Windows.Forms.Padding(3);
// 
// tableLayoutPanel8
// 
this.tableLayoutPanel8.AutoSize=true;
this.tableLayoutPanel8.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tableLayoutPanel8.ColumnCount=3;
this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanel8.Controls.Add(this.btnPrint3,0,0);
this.tableLayoutPanel8.Controls.Add(this.btnPrintPreview3,1,0);
this.tableLayoutPanel8.Anchor=System.Windows.Forms.AnchorStyles.Bottom|System.Windows.Forms.AnchorStyles.Right;
this.tableLayoutPanel8.Name="tblPrintPreviewButtons";
this.tableLayoutPanel8.RowCount=1;
this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanel8.TabIndex=17;
this.tableLayoutPanel8.Padding=new System.Windows.Forms.Padding(3);
// 
// tableLayoutPanel9
// 
this.tableLayoutPanel9.AutoSize=true;
this.tableLayoutPanel9.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tableLayoutPanel9.ColumnCount=3;
this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tableLayoutPanel9.Controls.Add(this.btnPrint4,0,0);
this.tableLayoutPanel9.Controls.Add(this.btnPrintPreview4,1,0);
this.tableLayoutPanel9.Anchor=System.Windows.Forms.AnchorStyles.Bottom|System.Windows.Forms.AnchorStyles.Right;
this.tableLayoutPanel9.Name="tblPrintPreviewButtons";
this.tableLayoutPanel9.RowCount=1;
this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tableLayoutPanel9.TabIndex=17;
this.tableLayoutPanel9.Padding=new System.Windows.Forms.Padding(3);
// 
// tblOkCancel
// 
this.tblOkCancel.AutoSize=true;
this.tblOkCancel.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblOkCancel.ColumnCount=3;
this.tblOkCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblOkCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblOkCancel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblOkCancel.Controls.Add(this.btnOK,0,0);
this.tblOkCancel.Controls.Add(this.btnCancel,1,0);
this.tblOkCancel.Anchor=System.Windows.Forms.AnchorStyles.Right;
this.tblOkCancel.Name="tblOkCancel";
this.tblOkCancel.RowCount=1;
this.tblOkCancel.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblOkCancel.Padding=new System.Windows.Forms.Padding(3);
this.tblOkCancel.TabIndex=2;
//
// tblPageOrientation
// 
this.tblPageOrientation.AutoSize=true;
this.tblPageOrientation.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblPageOrientation.ColumnCount=8;
this.tblPageOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute,16F));
this.tblPageOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute,16F));
this.tblPageOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute,16F));
this.tblPageOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageOrientation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblPageOrientation.Controls.Add(this.lblPortrait,0,0);
this.tblPageOrientation.Controls.Add(this.rdoPortrait,2,0);
this.tblPageOrientation.Controls.Add(this.lblLandscape,4,0);
this.tblPageOrientation.Controls.Add(this.rdoLandscape,6,0);
this.tblPageOrientation.Dock=System.Windows.Forms.DockStyle.Top;
this.tblPageOrientation.Name="tblPageOrientation";
this.tblPageOrientation.RowCount=1;
this.tblPageOrientation.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageOrientation.Padding=new System.Windows.Forms.Padding(9, 3, 3, 3);
// 
// tblPagePaperSize
// 
this.tblPagePaperSize.AutoSize=true;
this.tblPagePaperSize.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblPagePaperSize.ColumnCount=2;
this.tblPagePaperSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPagePaperSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPagePaperSize.Controls.Add(lblPaperSize,0,0);
this.tblPagePaperSize.Controls.Add(this.cmbPaperSize,1,0);
this.tblPagePaperSize.Dock=System.Windows.Forms.DockStyle.Top;
this.tblPagePaperSize.Name="tblPagePaperSize";
this.tblPagePaperSize.RowCount=1;
this.tblPagePaperSize.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPagePaperSize.Margin=new System.Windows.Forms.Padding(0);
// 
// tblPageFirstPageNumber
// 
this.tblPageFirstPageNumber.AutoSize=true;
this.tblPageFirstPageNumber.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblPageFirstPageNumber.ColumnCount=2;
this.tblPageFirstPageNumber.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageFirstPageNumber.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblPageFirstPageNumber.Controls.Add(this.lblFirstPageNumber,0,0);
this.tblPageFirstPageNumber.Controls.Add(this.txtFirstPageNumber,1,0);
this.tblPageFirstPageNumber.Dock=System.Windows.Forms.DockStyle.Top;
this.tblPageFirstPageNumber.Name="tblPageFirstPageNumber";
this.tblPageFirstPageNumber.RowCount=1;
this.tblPageFirstPageNumber.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageFirstPageNumber.Margin=new System.Windows.Forms.Padding(0);
// 
// tblPageScaling
// 
this.tblPageScaling.AutoSize=true;
this.tblPageScaling.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblPageScaling.ColumnCount=5;
this.tblPageScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageScaling.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageScaling.Controls.Add(this.rdoAdjustTo,0,0);
this.tblPageScaling.Controls.Add(this.nmAdjustPercent,1,0);
this.tblPageScaling.Controls.Add(this.lblSizePercent,2,0);
this.tblPageScaling.Controls.Add(this.rdoFitTo,0,2);
this.tblPageScaling.Controls.Add(this.nmPagesWide,1,2);
this.tblPageScaling.Controls.Add(this.lblPageWide,2,2);
this.tblPageScaling.Controls.Add(this.nmPagesTall,3,2);
this.tblPageScaling.Controls.Add(this.lblPageTall,4,2);
this.tblPageScaling.Dock=System.Windows.Forms.DockStyle.Top;
this.tblPageScaling.Name="tblPageScaling";
this.tblPageScaling.RowCount=4;
this.tblPageScaling.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageScaling.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute,2F));
this.tblPageScaling.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageScaling.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute,6F));
// 
// tblPageMainlayout
// 
this.tblPageMainlayout.AutoSize=true;
this.tblPageMainlayout.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblPageMainlayout.ColumnCount=1;
this.tblPageMainlayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblPageMainlayout.Controls.Add(this.grpPageOrientation,0,0);
this.tblPageMainlayout.Controls.Add(this.tblPageOrientation,0,1);
this.tblPageMainlayout.Controls.Add(this.grpPageScaling,0,2);
this.tblPageMainlayout.Controls.Add(this.tblPageScaling,0,3);
this.tblPageMainlayout.Controls.Add(this.grpPageSeparator,0,4);
this.tblPageMainlayout.Controls.Add(this.tblPagePaperSize,0,5);
this.tblPageMainlayout.Controls.Add(this.tblPageFirstPageNumber,0,6);
this.tblPageMainlayout.Controls.Add(this.tblPrintPreviewButtons,0,7);
this.tblPageMainlayout.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblPageMainlayout.Name="tblPageMainlayout";
this.tblPageMainlayout.RowCount=8;
this.tblPageMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblPageMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblPageMainlayout.Margin=new System.Windows.Forms.Padding(6);
// 
// tabControl1
// 
this.tabControl1.Controls.Add(this.tabPage1);
this.tabControl1.Controls.Add(this.tabPage2);
this.tabControl1.Controls.Add(this.tabPage3);
this.tabControl1.Controls.Add(this.tabPage4);
this.tabControl1.Name="tabControl1";
this.tabControl1.SelectedIndex=0;
this.tabControl1.Padding=new System.Drawing.Point(10, 3);
this.tabControl1.AutoSize=true;
this.tabControl1.Size=new System.Drawing.Size(520, 409);
this.tabControl1.Anchor=System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom | 
System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
this.tabControl1.TabIndex=0;
this.tabControl1.Selecting+=new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl1_Selecting);
// 
// tabPage1
// 
this.tabPage1.Controls.Add(this.tblPageMainlayout);
this.tabPage1.Location=new System.Drawing.Point(4, 22);
this.tabPage1.Name="tabPage1";
this.tabPage1.TabIndex=0;
this.tabPage1.AutoSize=true;
// 
// lblPaperSize
// 
this.lblPaperSize.AutoSize=true;
this.lblPaperSize.Name="lblPaperSize";
this.lblPaperSize.TabIndex=5;
this.lblPaperSize.Dock=System.Windows.Forms.DockStyle.Left;
this.lblPaperSize.Margin=new System.Windows.Forms.Padding(0,3,3,3);
this.lblPaperSize.TextAlign=ContentAlignment.MiddleLeft;
// 
// lblFirstPageNumber
// 
this.lblFirstPageNumber.AutoSize=true;
this.lblFirstPageNumber.Name="lblFirstPageNumber";
this.lblFirstPageNumber.TabIndex=8;
this.lblFirstPageNumber.Dock=System.Windows.Forms.DockStyle.Left;
this.lblFirstPageNumber.Margin=new System.Windows.Forms.Padding(0,3,3,3);
this.lblFirstPageNumber.TextAlign=ContentAlignment.MiddleLeft;
// 
// txtFirstPageNumber
// 
this.txtFirstPageNumber.Width=70;
this.txtFirstPageNumber.TabIndex=9;
// 
// cmbPaperSize
// 
this.cmbPaperSize.DropDownStyle=System.Windows.Forms.ComboBoxStyle.DropDownList;
this.cmbPaperSize.Name="cmbPaperSize";
this.cmbPaperSize.Width=150;
this.cmbPaperSize.TabIndex=7;
this.cmbPaperSize.Dock=System.Windows.Forms.DockStyle.Fill;
// 
// lblPageTall
// 
this.lblPageTall.AutoSize=true;
this.lblPageTall.Dock=System.Windows.Forms.DockStyle.Left;
this.lblPageTall.TextAlign=ContentAlignment.MiddleLeft;
this.lblPageTall.Name="lblPageTall";
this.lblPageTall.TabIndex=7;
this.lblPageTall.Margin=new System.Windows.Forms.Padding(0,0,0,0);
// 
// lblPageWide
// 
this.lblPageWide.AutoSize=true;
this.lblPageWide.Dock=System.Windows.Forms.DockStyle.Left;
this.lblPageWide.TextAlign=ContentAlignment.MiddleLeft;
this.lblPageWide.Name="lblPageWide";
this.lblPageWide.TabIndex=6;
this.lblPageWide.Margin=new System.Windows.Forms.Padding(0,0,0,0);
// 
// lblSizePercent
// 
this.lblSizePercent.AutoSize=true;
this.lblSizePercent.Dock=System.Windows.Forms.DockStyle.Left;
this.lblSizePercent.TextAlign=ContentAlignment.MiddleLeft;
this.lblSizePercent.Name="lblSizePercent";
this.lblSizePercent.TabIndex=5;
this.lblSizePercent.Margin=new System.Windows.Forms.Padding(0);
// 
// nmPagesTall
// 
this.nmPagesTall.Enabled=false;
this.nmPagesTall.Size=new System.Drawing.Size(66,20);
this.nmPagesTall.Minimum=new decimal(new int[]{1,0,0,0});
this.nmPagesTall.Name="nmPagesTall";
this.nmPagesTall.TabIndex=6;
this.nmPagesTall.Value=new decimal(new int[]{1,0,0,0});
this.nmPagesTall.Margin=new System.Windows.Forms.Padding(0,0,0,0);
// 
// nmPagesWide
// 
this.nmPagesWide.Enabled=false;
this.nmPagesWide.Size=new System.Drawing.Size(66,20);
this.nmPagesWide.Minimum=new decimal(new int[]{1,0,0,0});
this.nmPagesWide.Name="nmPagesWide";
this.nmPagesWide.TabIndex=5;
this.nmPagesWide.Value=new decimal(new int[]{1,0,0,0});
this.nmPagesWide.Margin=new System.Windows.Forms.Padding(0,0,0,0);
// 
// nmAdjustPercent
// 
this.nmAdjustPercent.Location=new System.Drawing.Point(130,18);
this.nmAdjustPercent.Size=new System.Drawing.Size(66,20);
this.nmAdjustPercent.Maximum=new decimal(new int[]{400,0,0,0});
this.nmAdjustPercent.Minimum=new decimal(new int[]{10,0,0,0});
this.nmAdjustPercent.Name="nmAdjustPercent";
this.nmAdjustPercent.TabIndex=3;
this.nmAdjustPercent.Value=new decimal(new int[]{10,0,0,0});
this.nmAdjustPercent.Margin=new System.Windows.Forms.Padding(0);
// 
// rdoFitTo
// 
this.rdoFitTo.Anchor=System.Windows.Forms.AnchorStyles.Left|System.Windows.Forms.AnchorStyles.Right;
this.rdoFitTo.AutoSize=true;
this.rdoFitTo.Name="rdoFitTo";
this.rdoFitTo.TabIndex=4;
this.rdoFitTo.CheckedChanged+=new System.EventHandler(this.PageOrientationChanged);
this.rdoFitTo.Margin=new System.Windows.Forms.Padding(9,0,0,0);
// 
// rdoAdjustTo
// 
this.rdoAdjustTo.Checked=true;
this.rdoAdjustTo.Anchor=System.Windows.Forms.AnchorStyles.Left|System.Windows.Forms.AnchorStyles.Right;
this.rdoAdjustTo.AutoSize=true;
this.rdoAdjustTo.Name="rdoAdjustTo";
this.rdoAdjustTo.TabIndex=2;
this.rdoAdjustTo.TabStop=true;
this.rdoAdjustTo.CheckedChanged+=new System.EventHandler(this.FitPageChanged);
this.rdoAdjustTo.Margin=new System.Windows.Forms.Padding(9,0,0,0);
// 
// rdoLandscape
// 
this.rdoLandscape.Location=new System.Drawing.Point(200,26);
this.rdoLandscape.Name="landscape";
this.rdoLandscape.Size=new System.Drawing.Size(90,17);
this.rdoLandscape.AutoSize=true;
this.rdoLandscape.TabIndex=1;
this.rdoLandscape.TabStop=true;
// 
// lblLandscape
// 
this.lblLandscape.Padding=new System.Windows.Forms.Padding(3);
this.lblLandscape.Name="pbLandscape";
this.lblLandscape.Text="A";
this.lblLandscape.Font=new System.Drawing.Font(lblPortrait.Font.FontFamily.Name, 16);
this.lblLandscape.AutoSize=true;
this.lblLandscape.TextAlign=ContentAlignment.MiddleCenter;
this.lblLandscape.TabIndex=2;
this.lblLandscape.TabStop=false;
this.lblLandscape.BackColor=SystemColors.Window;
// 
// rdoPortrait
// 
this.rdoPortrait.Checked=true;
this.rdoPortrait.Location=new System.Drawing.Point(67,26);
this.rdoPortrait.Name="rdoPortrait";
this.rdoPortrait.Size=new System.Drawing.Size(90,17);
this.rdoPortrait.AutoSize=true;
this.rdoPortrait.TabIndex=0;
this.rdoPortrait.TabStop=true;
// 
// lblPortrait
// 
this.lblPortrait.Padding=new System.Windows.Forms.Padding(3);
this.lblPortrait.Text="A";
this.lblPortrait.Font=new System.Drawing.Font(lblPortrait.Font.FontFamily.Name, 16);
this.lblPortrait.TextAlign=ContentAlignment.MiddleCenter;
this.lblPortrait.AutoSize=true;
this.lblPortrait.Name="pbPortrait";
this.lblPortrait.TabIndex=0;
this.lblPortrait.TabStop=false;
this.lblPortrait.BackColor=SystemColors.Window;
// 
// tblMarginsMainlayout
// 
this.tblMarginsMainlayout.AutoSize=true;
this.tblMarginsMainlayout.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblMarginsMainlayout.ColumnCount=1;
this.tblMarginsMainlayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblMarginsMainlayout.Controls.Add(this.tblMargins,0,0);
this.tblMarginsMainlayout.Controls.Add(this.tblMarginsCenterOnPage,0,1);
this.tblMarginsMainlayout.Controls.Add(this.tableLayoutPanel7,0,2);
this.tblMarginsMainlayout.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblMarginsMainlayout.Name="tblMarginsMainlayout";
this.tblMarginsMainlayout.RowCount=3;
this.tblMarginsMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblMarginsMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblMarginsMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblMarginsMainlayout.Margin=new System.Windows.Forms.Padding(6);
this.tblMarginsMainlayout.TabIndex=0;
//
// pbMarginsPreview
// 
this.pbMarginsPreview.Size=new System.Drawing.Size(108,145);
this.pbMarginsPreview.Margin=new System.Windows.Forms.Padding(9);
// 
// tblMargins
// 
this.tblMargins.TabIndex=1;
this.tblMargins.AutoSize=true;
this.tblMargins.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblMargins.ColumnCount=9;
this.tblMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,50F));
this.tblMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute,12F));
this.tblMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute,12F));
this.tblMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,50F));
this.tblMargins.Controls.Add(this.lblTop,4,0);
this.tblMargins.Controls.Add(this.nmMarginTop,4,1);
this.tblMargins.Controls.Add(this.lblHeader,7,0);
this.tblMargins.Controls.Add(this.nmMarginHeader,7,1);
this.tblMargins.Controls.Add(this.pbMarginsPreview,3,2);
this.tblMargins.SetRowSpan(this.pbMarginsPreview,2);
this.tblMargins.SetColumnSpan(this.pbMarginsPreview,3);
this.tblMargins.Controls.Add(this.lblLeft,1,2);
this.tblMargins.Controls.Add(this.nmMarginLeft,1,3);
this.tblMargins.Controls.Add(this.lblRight,7,2);
this.tblMargins.Controls.Add(this.nmMarginRight,7,3);
this.tblMargins.Controls.Add(this.lblBottom,4,4);
this.tblMargins.Controls.Add(this.nmMarginBottom,4,5);
this.tblMargins.Controls.Add(this.lblFooter,7,4);
this.tblMargins.Controls.Add(this.nmMarginFooter,7,5);
this.tblMargins.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblMargins.Name="tblMargins";
this.tblMargins.RowCount=6;
this.tblMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblMargins.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblMargins.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblMargins.Margin=new System.Windows.Forms.Padding(0);
// 
// tblMarginsCenterOnPage
// 
this.tblMarginsCenterOnPage.AutoSize=true;
this.tblMarginsCenterOnPage.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblMarginsCenterOnPage.ColumnCount=1;
this.tblMarginsCenterOnPage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblMarginsCenterOnPage.Controls.Add(this.grpMarginsCenterOnPage,0,0);
this.tblMarginsCenterOnPage.Controls.Add(this.chkCenterOnPageHorizontal,0,1);
this.tblMarginsCenterOnPage.Controls.Add(this.chkCenterOnPageVertical,0,2);
this.tblMarginsCenterOnPage.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblMarginsCenterOnPage.Name="tblMarginsCenterOnPage";
this.tblMarginsCenterOnPage.RowCount=3;
this.tblMarginsCenterOnPage.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblMarginsCenterOnPage.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblMarginsCenterOnPage.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblMarginsCenterOnPage.TabIndex=14;
this.tblMarginsCenterOnPage.Margin=new System.Windows.Forms.Padding(0);
// 
// tabPage2
// 
this.tabPage2.Controls.Add(this.tblMarginsMainlayout);
this.tabPage2.Location=new System.Drawing.Point(4, 22);
this.tabPage2.Name="tabPage2";
this.tabPage2.TabIndex=1;
this.tabPage2.AutoSize=true;
// 
// btnPrintPreview
// 
this.btnPrintPreview.Anchor=System.Windows.Forms.AnchorStyles.Right;
this.btnPrintPreview.Name="btnPrintPreview";
this.btnPrintPreview.AutoSize=true;
this.btnPrintPreview.MinimumSize=new System.Drawing.Size(85,0);
this.btnPrintPreview.TabIndex=19;
this.btnPrintPreview.Click += new System.EventHandler(this.preview_Click);
this.btnPrintPreview.Margin=new System.Windows.Forms.Padding(3,0,3,0);
// 
// btnPrintPreview2
// 
this.btnPrintPreview2.Anchor=System.Windows.Forms.AnchorStyles.Right;
this.btnPrintPreview2.Name="btnPrintPreview";
this.btnPrintPreview2.AutoSize=true;
this.btnPrintPreview2.MinimumSize=new System.Drawing.Size(85,0);
this.btnPrintPreview2.TabIndex=19;
this.btnPrintPreview2.Click += new System.EventHandler(this.preview_Click);
this.btnPrintPreview2.Margin=new System.Windows.Forms.Padding(3,0,3,0);
// 
// btnPrintPreview3
// 
this.btnPrintPreview3.Anchor=System.Windows.Forms.AnchorStyles.Right;
this.btnPrintPreview3.Name="btnPrintPreview";
this.btnPrintPreview3.AutoSize=true;
this.btnPrintPreview3.MinimumSize=new System.Drawing.Size(85,0);
this.btnPrintPreview3.TabIndex=19;
this.btnPrintPreview3.Click += new System.EventHandler(this.preview_Click);
this.btnPrintPreview3.Margin=new System.Windows.Forms.Padding(3,0,3,0);
// 
// btnPrintPreview4
// 
this.btnPrintPreview4.Anchor=System.Windows.Forms.AnchorStyles.Right;
this.btnPrintPreview4.Name="btnPrintPreview";
this.btnPrintPreview4.AutoSize=true;
this.btnPrintPreview4.MinimumSize=new System.Drawing.Size(85,0);
this.btnPrintPreview4.TabIndex=19;
this.btnPrintPreview4.Click += new System.EventHandler(this.preview_Click);
this.btnPrintPreview4.Margin=new System.Windows.Forms.Padding(3,0,3,0);
// 
// btnPrint
// 
this.btnPrint.Anchor=System.Windows.Forms.AnchorStyles.Right;
this.btnPrint.AutoSize=true;
this.btnPrint.MinimumSize=new System.Drawing.Size(85,0);          
this.btnPrint.Name="btnPrint";
this.btnPrint.Width=85;
this.btnPrint.TabIndex=18;
this.btnPrint.Margin=new System.Windows.Forms.Padding(3,0,3,0);
this.btnPrint.Click += new System.EventHandler(this.print_Click);
// 
// btnPrint2
// 
this.btnPrint2.Anchor=System.Windows.Forms.AnchorStyles.Right;
this.btnPrint2.AutoSize=true;
this.btnPrint2.MinimumSize=new System.Drawing.Size(85,0);          
this.btnPrint2.Name="btnPrint";
this.btnPrint2.Width=85;
this.btnPrint2.TabIndex=18;
this.btnPrint2.Margin=new System.Windows.Forms.Padding(3,0,3,0);
this.btnPrint2.Click += new System.EventHandler(this.print_Click);
// 
// btnPrint3
// 
this.btnPrint3.Anchor=System.Windows.Forms.AnchorStyles.Right;
this.btnPrint3.AutoSize=true;
this.btnPrint3.MinimumSize=new System.Drawing.Size(85,0);          
this.btnPrint3.Name="btnPrint";
this.btnPrint3.Width=85;
this.btnPrint3.TabIndex=18;
this.btnPrint3.Margin=new System.Windows.Forms.Padding(3,0,3,0);
this.btnPrint3.Click += new System.EventHandler(this.print_Click);
// 
// btnPrint4
// 
this.btnPrint4.Anchor=System.Windows.Forms.AnchorStyles.Right;
this.btnPrint4.AutoSize=true;
this.btnPrint4.MinimumSize=new System.Drawing.Size(85,0);          
this.btnPrint4.Name="btnPrint";
this.btnPrint4.Width=85;
this.btnPrint4.TabIndex=18;
this.btnPrint4.Margin=new System.Windows.Forms.Padding(3,0,3,0);
this.btnPrint4.Click += new System.EventHandler(this.print_Click);
// 
// nmMarginFooter
// 
this.nmMarginFooter.Location=new System.Drawing.Point(195,97);
this.nmMarginFooter.UseCurrencyFormat=true;
this.nmMarginFooter.Increment=0.25m;
this.nmMarginFooter.DecimalPlaces=16;
this.nmMarginFooter.Name="nmMarginFooter";
this.nmMarginFooter.Width=56;
this.nmMarginFooter.TabIndex=13;
this.nmMarginFooter.Maximum=decimal.MaxValue;
this.nmMarginFooter.Margin=new System.Windows.Forms.Padding(2, 0, 0, 0);
//
// nmMarginHeader
// 
this.nmMarginHeader.Location=new System.Drawing.Point(81,97);
this.nmMarginHeader.Name="nmMarginHeader";
this.nmMarginHeader.UseCurrencyFormat=true;
this.nmMarginHeader.DecimalPlaces=16;
this.nmMarginHeader.Increment=0.25m;
this.nmMarginHeader.Width=56;
this.nmMarginHeader.TabIndex=11;
this.nmMarginHeader.Maximum=decimal.MaxValue;
this.nmMarginHeader.Margin=new System.Windows.Forms.Padding(2, 0, 0, 0);
// 
// nmMarginBottom
// 
this.nmMarginBottom.Location=new System.Drawing.Point(195,59);
this.nmMarginBottom.UseCurrencyFormat=true;
this.nmMarginBottom.Increment=0.25m;
this.nmMarginBottom.DecimalPlaces=16;
this.nmMarginBottom.Name="nmMarginBottom";
this.nmMarginBottom.Width=56;
this.nmMarginBottom.TabIndex=5;
this.nmMarginBottom.Maximum=decimal.MaxValue;
this.nmMarginBottom.Margin=new System.Windows.Forms.Padding(2, 0, 0, 0);
// 
// nmMarginRight
// 
this.nmMarginRight.Location=new System.Drawing.Point(81,59);
this.nmMarginRight.Name="nmMarginRight";
this.nmMarginRight.UseCurrencyFormat=true;
this.nmMarginRight.DecimalPlaces=16;
this.nmMarginRight.Increment=0.25m;
this.nmMarginRight.Width=56;
this.nmMarginRight.TabIndex=9;
this.nmMarginRight.Maximum=decimal.MaxValue;
this.nmMarginRight.Margin=new System.Windows.Forms.Padding(2, 0, 0, 0);
// 
// nmMarginTop
// 
this.nmMarginTop.Location=new System.Drawing.Point(195,21);
this.nmMarginTop.Name="nmMarginTop";
this.nmMarginTop.UseCurrencyFormat=true;
this.nmMarginTop.DecimalPlaces=16;
this.nmMarginTop.Increment=0.25m;
this.nmMarginTop.Width=56;
this.nmMarginTop.TabIndex=3;
this.nmMarginTop.Maximum=decimal.MaxValue;
this.nmMarginTop.Margin=new System.Windows.Forms.Padding(2, 0, 0, 0);
// 
// nmMarginLeft
// 
this.nmMarginLeft.Location=new System.Drawing.Point(81,21);
this.nmMarginLeft.Name="nmMarginLeft";
this.nmMarginLeft.UseCurrencyFormat=true;
this.nmMarginLeft.DecimalPlaces=16;
this.nmMarginLeft.Increment=0.25m;
this.nmMarginLeft.Width=56;
this.nmMarginLeft.TabIndex=7;
this.nmMarginLeft.Maximum=decimal.MaxValue;
this.nmMarginLeft.Margin=new System.Windows.Forms.Padding(2, 0, 0, 0);
// 
// lblFooter
// 
this.lblFooter.AutoSize=true;
this.lblFooter.Dock=System.Windows.Forms.DockStyle.Left;
this.lblFooter.TextAlign=ContentAlignment.MiddleLeft;
this.lblFooter.Name="lblFooter";
this.lblFooter.TabIndex=12;
this.lblFooter.Margin=new System.Windows.Forms.Padding(0, 0, 0, 0);
// 
// lblHeader
// 
this.lblHeader.AutoSize=true;
this.lblHeader.Dock=System.Windows.Forms.DockStyle.Left;
this.lblHeader.TextAlign=ContentAlignment.MiddleLeft;
this.lblHeader.Name="lblHeader";
this.lblHeader.TabIndex=10;
this.lblHeader.Margin=new System.Windows.Forms.Padding(0, 0, 0, 0);
// 
// lblBottom
// 
this.lblBottom.AutoSize=true;
this.lblBottom.Dock=System.Windows.Forms.DockStyle.Left;
this.lblBottom.TextAlign=ContentAlignment.MiddleLeft;
this.lblBottom.Name="lblBottom";
this.lblBottom.TabIndex=4;
this.lblBottom.Margin=new System.Windows.Forms.Padding(0);
// 
// lblTop
// 
this.lblTop.AutoSize=true;
this.lblTop.Dock=System.Windows.Forms.DockStyle.Left;
this.lblTop.TextAlign=ContentAlignment.MiddleLeft;
this.lblTop.Name="lblTop";
this.lblTop.TabIndex=2;
this.lblTop.Margin=new System.Windows.Forms.Padding(0);
// 
// lblRight
// 
this.lblRight.AutoSize=true;
this.lblRight.Dock=System.Windows.Forms.DockStyle.Left;
this.lblRight.TextAlign=ContentAlignment.MiddleLeft;
this.lblRight.Name="lblRight";
this.lblRight.TabIndex=8;
this.lblRight.Margin=new System.Windows.Forms.Padding(0, 45, 0, 0);
// 
// lblLeft
// 
this.lblLeft.AutoSize=true;
this.lblLeft.Dock=System.Windows.Forms.DockStyle.Left;
this.lblLeft.TextAlign=ContentAlignment.MiddleLeft;
this.lblLeft.Name="lblLeft";
this.lblLeft.TabIndex=6;
this.lblLeft.Margin=new System.Windows.Forms.Padding(0, 45, 3, 2);
// 
// chkCenterOnPageVertical
// 
this.chkCenterOnPageVertical.Name="chkCenterOnPageVertical";
this.chkCenterOnPageVertical.AutoSize=true;
this.chkCenterOnPageVertical.TabIndex=16;
this.chkCenterOnPageVertical.Margin=new System.Windows.Forms.Padding(12, 0, 0, 0);
//
// chkCenterOnPageHorizontal
// 
this.chkCenterOnPageHorizontal.Name="chkCenterOnPageHorizontal";
this.chkCenterOnPageHorizontal.AutoSize=true;
this.chkCenterOnPageHorizontal.TabIndex=15;
this.chkCenterOnPageHorizontal.Margin=new System.Windows.Forms.Padding(12, 0, 0, 0);
// 
// headerFooterSettings
// 
this.headerFooterSettings.Dock=System.Windows.Forms.DockStyle.Fill;
this.headerFooterSettings.AutoSize=true;
this.headerFooterSettings.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
// 
// tblHeaderFooterMainlayout
// 
this.tblHeaderFooterMainlayout.AutoSize=true;
this.tblHeaderFooterMainlayout.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblHeaderFooterMainlayout.ColumnCount=1;
this.tblHeaderFooterMainlayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblHeaderFooterMainlayout.Controls.Add(this.headerFooterSettings,0,0);
this.tblHeaderFooterMainlayout.Controls.Add(this.tableLayoutPanel8,0,1);
this.tblHeaderFooterMainlayout.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblHeaderFooterMainlayout.Name="tblHeaderFooterMainlayout";
this.tblHeaderFooterMainlayout.RowCount=2;
this.tblHeaderFooterMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblHeaderFooterMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblHeaderFooterMainlayout.Margin=new System.Windows.Forms.Padding(6);
// 
// tabPage3
// 
this.tabPage3.Controls.Add(tblHeaderFooterMainlayout);
this.tabPage3.Location=new System.Drawing.Point(4, 22);
this.tabPage3.AutoSize=true;
this.tabPage3.Name="tabPage3";
this.tabPage3.TabIndex=2;
// 
// tblSheetPrintType
// 
this.tblSheetPrintType.AutoSize=true;
this.tblSheetPrintType.ColumnCount=3;
this.tblSheetPrintType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrintType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute,16F));
this.tblSheetPrintType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrintType.Controls.Add(this.rdoPrintAll,0,0);
this.tblSheetPrintType.Controls.Add(this.rdoPrintSelected,2,0);
this.tblSheetPrintType.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblSheetPrintType.Name="tblSheetPrintType";
this.tblSheetPrintType.RowCount=1;
this.tblSheetPrintType.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintType.Padding=new System.Windows.Forms.Padding(9, 0, 0, 0);
this.tblSheetPrintType.Margin=new System.Windows.Forms.Padding(0);
// 
// tblSheetPrintTypeEx
// 
this.tblSheetPrintTypeEx.AutoSize=true;
this.tblSheetPrintTypeEx.ColumnCount=2;
this.tblSheetPrintTypeEx.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrintTypeEx.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrintTypeEx.Controls.Add(this.label1,0,0);
this.tblSheetPrintTypeEx.Controls.Add(this.txtSheetPrintArea,1,0);
this.tblSheetPrintTypeEx.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblSheetPrintTypeEx.Name="tblSheetPrintTypeEx";
this.tblSheetPrintTypeEx.RowCount=1;
this.tblSheetPrintTypeEx.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintTypeEx.Margin=new System.Windows.Forms.Padding(0, 9, 0, 0);
// 
// label1
// 
this.label1.AutoSize=true;
this.label1.Dock=System.Windows.Forms.DockStyle.Left;
this.label1.TextAlign=ContentAlignment.MiddleLeft;
// 
// txtSheetPrintArea
// 
this.txtSheetPrintArea.Width=200;
this.txtSheetPrintArea.Dock=System.Windows.Forms.DockStyle.Fill;
this.txtSheetPrintArea.AutoExcludeSheetName=true;
this.txtSheetPrintArea.AutoIncludeEqualSign=false;
this.txtSheetPrintArea.DisableText="";
this.txtSheetPrintArea.FormulaAsRelative=false;
this.txtSheetPrintArea.IsCompact=false;
this.txtSheetPrintArea.LastText="";
this.txtSheetPrintArea.Name="txtSheetPrintArea";
this.txtSheetPrintArea.PreferModifyRangeReference=false;
this.txtSheetPrintArea.SeparatorChar=',';
// 
// tblSheetPrintTitlesEx
// 
this.tblSheetPrintTitlesEx.AutoSize=true;
this.tblSheetPrintTitlesEx.ColumnCount=2;
this.tblSheetPrintTitlesEx.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrintTitlesEx.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrintTitlesEx.Controls.Add(this.label2,0,0);
this.tblSheetPrintTitlesEx.Controls.Add(this.txtSheetPrintTitlesRows,1,0);
this.tblSheetPrintTitlesEx.Controls.Add(this.label3,0,1);
this.tblSheetPrintTitlesEx.Controls.Add(this.txtSheetPrintTitlesColumns,1,1);
this.tblSheetPrintTitlesEx.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblSheetPrintTitlesEx.Name="tblSheetPrintTitlesEx";
this.tblSheetPrintTitlesEx.RowCount=2;
this.tblSheetPrintTitlesEx.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintTitlesEx.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintTitlesEx.Padding=new System.Windows.Forms.Padding(9, 0, 0, 0);
this.tblSheetPrintTitlesEx.Margin=new System.Windows.Forms.Padding(0);
// 
// label2
// 
this.label2.AutoSize=true;
this.label2.Dock=System.Windows.Forms.DockStyle.Left;
this.label2.TextAlign=ContentAlignment.MiddleLeft;
// 
// label3
// 
this.label3.AutoSize=true;
this.label3.Dock=System.Windows.Forms.DockStyle.Left;
this.label3.TextAlign=ContentAlignment.MiddleLeft;
// 
// txtSheetPrintTitlesRows
// 
this.txtSheetPrintTitlesRows.Width=160;
this.txtSheetPrintTitlesRows.TextBox.SelectionUnit2=FarPoint.Win.Spread.Model.SelectionUnit.Row;
this.txtSheetPrintTitlesRows.Dock=System.Windows.Forms.DockStyle.Fill;
this.txtSheetPrintTitlesRows.AutoExcludeSheetName=true;
this.txtSheetPrintTitlesRows.AutoIncludeEqualSign=false;
this.txtSheetPrintTitlesRows.DisableText="";
this.txtSheetPrintTitlesRows.FormulaAsRelative=false;
this.txtSheetPrintTitlesRows.IsCompact=false;
this.txtSheetPrintTitlesRows.LastText="";
this.txtSheetPrintTitlesRows.Name="txtSheetPrintArea";
this.txtSheetPrintTitlesRows.PreferModifyRangeReference=false;
this.txtSheetPrintTitlesRows.SeparatorChar=',';
// 
// txtSheetPrintTitlesColumns
// 
this.txtSheetPrintTitlesColumns.Width=160;
this.txtSheetPrintTitlesColumns.TextBox.SelectionUnit2=FarPoint.Win.Spread.Model.SelectionUnit.Column;
this.txtSheetPrintTitlesColumns.Dock=System.Windows.Forms.DockStyle.Fill;
this.txtSheetPrintTitlesColumns.AutoExcludeSheetName=true;
this.txtSheetPrintTitlesColumns.AutoIncludeEqualSign=false;
this.txtSheetPrintTitlesColumns.DisableText="";
this.txtSheetPrintTitlesColumns.FormulaAsRelative=false;
this.txtSheetPrintTitlesColumns.IsCompact=false;
this.txtSheetPrintTitlesColumns.LastText="";
this.txtSheetPrintTitlesColumns.Name="txtSheetPrintArea";
this.txtSheetPrintTitlesColumns.PreferModifyRangeReference=false;
this.txtSheetPrintTitlesColumns.SeparatorChar=',';
// 
// tblSheetPrintTitles
// 
this.tblSheetPrintTitles.AutoSize=true;
this.tblSheetPrintTitles.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblSheetPrintTitles.ColumnCount=7;
this.tblSheetPrintTitles.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,4F));
this.tblSheetPrintTitles.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrintTitles.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrintTitles.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,4F));
this.tblSheetPrintTitles.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrintTitles.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrintTitles.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblSheetPrintTitles.Controls.Add(this.lblRowsToRepeat,0,0);
this.tblSheetPrintTitles.Controls.Add(this.lblRowStart,1,1);
this.tblSheetPrintTitles.Controls.Add(this.repeatRowStart,2,1);
this.tblSheetPrintTitles.Controls.Add(this.lblRowEnd,4,1);
this.tblSheetPrintTitles.Controls.Add(this.repeatRowEnd,5,1);
this.tblSheetPrintTitles.Controls.Add(this.lblColsToRepeat,0,2);
this.tblSheetPrintTitles.Controls.Add(this.lblColStart,1,3);
this.tblSheetPrintTitles.Controls.Add(this.repeatColumnStart,2,3);
this.tblSheetPrintTitles.Controls.Add(this.lblColEnd,4,3);
this.tblSheetPrintTitles.Controls.Add(this.repeatColumnEnd,5,3);
this.tblSheetPrintTitles.Dock=System.Windows.Forms.DockStyle.Top;
this.tblSheetPrintTitles.Name="tblSheetPrintTitles";
this.tblSheetPrintTitles.RowCount=4;
this.tblSheetPrintTitles.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintTitles.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintTitles.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintTitles.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintTitles.Margin=new System.Windows.Forms.Padding(0);
this.tblSheetPrintTitles.SetColumnSpan(this.lblRowsToRepeat,7);
this.tblSheetPrintTitles.SetColumnSpan(this.lblColsToRepeat,7);
// 
// tblSheetPrint
// 
this.tblSheetPrint.AutoSize=true;
this.tblSheetPrint.ColumnCount=4;
this.tblSheetPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute,6F));
this.tblSheetPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPrint.Controls.Add(this.tblSheetPrintOptions,0,0);
if(!isChartSheet){
this.tblSheetPrint.Controls.Add(this.lblComments,2,0);
this.tblSheetPrint.Controls.Add(this.cbbPrintNotes,3,0);
this.tblSheetPrint.Controls.Add(this.lblErrors,2,1);
this.tblSheetPrint.Controls.Add(this.cbbPrintErrors,3,1);
}
this.tblSheetPrint.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblSheetPrint.Name="tblSheetPrint";
this.tblSheetPrint.RowCount=3;
this.tblSheetPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrint.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent,100F));
this.tblSheetPrint.Padding=new System.Windows.Forms.Padding(9, 0, 0, 0);
this.tblSheetPrint.Margin=new System.Windows.Forms.Padding(3, 0, 3, 3);
this.tblSheetPrint.SetRowSpan(this.tblSheetPrintOptions,2);
// 
// tblSheetPrintOptions
// 
this.tblSheetPrintOptions.AutoSize=true;
this.tblSheetPrintOptions.ColumnCount=1;
this.tblSheetPrintOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
if(!isChartSheet){
this.tblSheetPrintOptions.Controls.Add(this.chkPrintGridlines,0,0);
}
this.tblSheetPrintOptions.Controls.Add(this.chkPrintBW,0,1);
if(!isChartSheet){
this.tblSheetPrintOptions.Controls.Add(this.chkPrintRowHeaders,0,2);
this.tblSheetPrintOptions.Controls.Add(this.chkPrintColumnHeaders,0,3);
}
this.tblSheetPrintOptions.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblSheetPrintOptions.Name="tblSheetPrintOptions";
this.tblSheetPrintOptions.RowCount=4;
this.tblSheetPrintOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPrintOptions.Margin=new System.Windows.Forms.Padding(0);
//
// tblSheetPageOrder
// 
this.tblSheetPageOrder.AutoSize=true;
this.tblSheetPageOrder.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblSheetPageOrder.ColumnCount=3;
this.tblSheetPageOrder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPageOrder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
this.tblSheetPageOrder.Controls.Add(this.pageOrderDown,0,0);
this.tblSheetPageOrder.Controls.Add(this.pageOrderOver,0,1);
this.tblSheetPageOrder.Controls.Add(this.pageOrderImage,1,0);
this.tblSheetPageOrder.SetRowSpan(this.pageOrderImage,2);
this.tblSheetPageOrder.Name="tblSheetPageOrder";
this.tblSheetPageOrder.RowCount=2;
this.tblSheetPageOrder.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPageOrder.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetPageOrder.Margin=new System.Windows.Forms.Padding(12, 0, 0, 0);
this.tblSheetPageOrder.Dock=System.Windows.Forms.DockStyle.Top;
this.pageOrderImage.Size=new System.Drawing.Size(74,64);
this.pageOrderImage.BackgroundImageLayout=System.Windows.Forms.ImageLayout.Stretch;
this.pageOrderImage.Anchor=System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Left;
this.pageOrderImage.Margin=new System.Windows.Forms.Padding(9, 0, 0, 0);
// 
// tblSheetMainlayout
// 
this.tblSheetMainlayout.AutoSize=true;
this.tblSheetMainlayout.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.tblSheetMainlayout.ColumnCount=1;
this.tblSheetMainlayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
if(!isChartSheet){
this.tblSheetMainlayout.Controls.Add(this.grpSheetPrintType,0,0);
this.tblSheetMainlayout.Controls.Add(this.tblSheetPrintType,0,1);
this.tblSheetMainlayout.Controls.Add(this.grpSheetPrintTitles,0,2);
this.tblSheetMainlayout.Controls.Add(this.tblSheetPrintTitles,0,3);
this.tblSheetMainlayout.Controls.Add(this.tblSheetPrintTypeEx,0,1);
this.tblSheetMainlayout.Controls.Add(this.tblSheetPrintTitlesEx,0,3);
}
this.tblSheetMainlayout.Controls.Add(this.grpSheetPrint,0,4);
this.tblSheetMainlayout.Controls.Add(this.tblSheetPrint,0,5);
if(!isChartSheet){
this.tblSheetMainlayout.Controls.Add(this.grpSheetPageOrder,0,6);
this.tblSheetMainlayout.Controls.Add(this.tblSheetPageOrder,0,7);
}
this.tblSheetMainlayout.Controls.Add(this.tableLayoutPanel9,0,8);
this.tblSheetMainlayout.Dock=System.Windows.Forms.DockStyle.Fill;
this.tblSheetMainlayout.Name="tblSheetMainlayout";
this.tblSheetMainlayout.RowCount=9;
this.tblSheetMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetMainlayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
this.tblSheetMainlayout.Margin=new System.Windows.Forms.Padding(6,6,6,0);
// 
// tabPage4
// 
this.tabPage4.Controls.Add(tblSheetMainlayout);
this.tabPage4.Location=new System.Drawing.Point(4, 22);
this.tabPage4.Name="tabPage4";
this.tabPage4.TabIndex=3;
this.tabPage4.AutoSize=true;
this.tabPage4.Margin=new System.Windows.Forms.Padding(0);
this.tabPage4.Padding=new System.Windows.Forms.Padding(0);
// 
// grpSheetPageOrder
// 
this.grpSheetPageOrder.Anchor=System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
this.grpSheetPageOrder.Margin=new System.Windows.Forms.Padding(3, 1, 3, 1);
// 
// grpMarginsCenterOnPage
// 
this.grpMarginsCenterOnPage.Text="Center on page";
this.grpMarginsCenterOnPage.Anchor=System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
//
// pageOrderOver
//
this.pageOrderOver.Name = "pageOrderOver";
this.pageOrderOver.AutoSize = true;
this.pageOrderOver.TabIndex = 11;
this.pageOrderOver.TabStop = true;
this.pageOrderOver.Margin=new System.Windows.Forms.Padding(0);
this.pageOrderOver.Anchor=System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Left;
//
// pageOrderDown
//
this.pageOrderDown.Name = "pageOrderDown";
this.pageOrderDown.AutoSize = true;
this.pageOrderDown.TabIndex = 11;
this.pageOrderDown.TabStop = true;
this.pageOrderDown.Margin=new System.Windows.Forms.Padding(0, 13, 0, 0);
this.pageOrderDown.Anchor=System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Left;
//
// grpSheetPrint
// 
this.grpSheetPrint.Anchor=System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
this.grpSheetPrint.Margin=new System.Windows.Forms.Padding(3, 1, 3, 1);
// 
// chkPrintColumnHeaders
// 
this.chkPrintColumnHeaders.Name="chkPrintColumnHeaders";
this.chkPrintColumnHeaders.AutoSize=true;
this.chkPrintColumnHeaders.TabIndex=9;
this.chkPrintColumnHeaders.Text=global::SpreadResources.ResourceStrings2.GetString("PageSetup.ColumnHeadings");
this.chkPrintColumnHeaders.Margin=new System.Windows.Forms.Padding(3, 0, 0, 0);
// 
// cbbPrintNotes
// 
this.cbbPrintNotes.Name="cbbPrintNotes";
this.cbbPrintNotes.DropDownStyle=ComboBoxStyle.DropDownList;
this.cbbPrintNotes.Width=150;
this.cbbPrintNotes.TabIndex=11;
this.cbbPrintNotes.Anchor=System.Windows.Forms.AnchorStyles.Left|System.Windows.Forms.AnchorStyles.Right;
// 
// cbbPrintErrors
// 
this.cbbPrintErrors.Items.AddRange(new object[]{
global::SpreadResources.ResourceStrings2.GetString("PageSetup.CellErrors.Displayed"),
"<"+global::SpreadResources.ResourceStrings2.GetString("PageSetup.CellErrors.Blank")+">",
"--",
global::SpreadResources.ResourceStrings2.GetString("PageSetup.CellErrors.NA")
});
this.cbbPrintErrors.Name="cbbPrintNotes";
this.cbbPrintErrors.DropDownStyle=ComboBoxStyle.DropDownList;
this.cbbPrintErrors.Width=150;
this.cbbPrintErrors.TabIndex=11;
this.cbbPrintErrors.Dock=System.Windows.Forms.DockStyle.Fill;
this.cbbPrintErrors.SelectedIndex=0;
this.cbbPrintErrors.Visible=false;
//
// lblComments
// 
this.lblComments.AutoSize=true;
this.lblComments.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
this.lblComments.Dock=System.Windows.Forms.DockStyle.Left;
this.lblComments.Name="lblComments";
this.lblComments.TabIndex=10;
//
// lblErrors
// 
this.lblErrors.AutoSize=true;
this.lblErrors.Dock=System.Windows.Forms.DockStyle.Left;
this.lblErrors.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
this.lblErrors.Name="lblComments";
this.lblErrors.TabIndex=10;
this.lblErrors.Visible = false;
//
// chkPrintRowHeaders
// 
this.chkPrintRowHeaders.Name="chkPrintRowHeaders";
this.chkPrintRowHeaders.AutoSize=true;
this.chkPrintRowHeaders.TabIndex=8;
this.chkPrintRowHeaders.Margin=new System.Windows.Forms.Padding(3, 0, 0, 0);
// 
// chkPrintBW
// 
this.chkPrintBW.Name="chkPrintBW";
this.chkPrintBW.AutoSize=true;
this.chkPrintBW.TabIndex=7;
this.chkPrintBW.Margin=new System.Windows.Forms.Padding(3, 0, 0, 0);
// 
// chkPrintGridlines
// 
this.chkPrintGridlines.Name="chkPrintGridlines";
this.chkPrintGridlines.AutoSize=true;
this.chkPrintGridlines.TabIndex=6;
this.chkPrintGridlines.Margin=new System.Windows.Forms.Padding(3, 0, 0, 0);
// 
// grpSheetPrintTitles
// 
this.grpSheetPrintTitles.Text="Print Titles";
this.grpSheetPrintTitles.Anchor=System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
this.grpSheetPrintTitles.Dock=System.Windows.Forms.DockStyle.Fill;
this.grpSheetPrintTitles.Margin=new System.Windows.Forms.Padding(3, 1, 3, 1);
//   
// repeatColumnEnd
// 
this.repeatColumnEnd.Maximum=new decimal(new int[]{32767,0,0,0});
this.repeatColumnEnd.Minimum=new decimal(new int[]{1,0,0,-2147483648});
this.repeatColumnEnd.Name="repeatColumnEnd";
this.repeatColumnEnd.Size=new System.Drawing.Size(66,20);
this.repeatColumnEnd.TabIndex=9;
this.repeatColumnEnd.Margin=new System.Windows.Forms.Padding(0);
// 
// repeatColumnStart
// 
this.repeatColumnStart.Maximum=new decimal(new int[]{32767,0,0,0});
this.repeatColumnStart.Minimum=new decimal(new int[]{1,0,0,-2147483648});
this.repeatColumnStart.Name="repeatColumnStart";
this.repeatColumnStart.Size=new System.Drawing.Size(66,20);
this.repeatColumnStart.TabIndex=7;
this.repeatColumnStart.Margin=new System.Windows.Forms.Padding(0);
// 
// repeatRowEnd
// 
this.repeatRowEnd.Location=new System.Drawing.Point(245,40);
this.repeatRowEnd.Maximum=new decimal(new int[]{32767,0,0,0});
this.repeatRowEnd.Minimum=new decimal(new int[]{1,0,0,-2147483648});
this.repeatRowEnd.Name="repeatRowEnd";
this.repeatRowEnd.Size=new System.Drawing.Size(66,20);
this.repeatRowEnd.Margin=new System.Windows.Forms.Padding(0);
this.repeatRowEnd.TabIndex=5;
// 
// repeatRowStart
// 
this.repeatRowStart.Maximum=new decimal(new int[]{32767,0,0,0});
this.repeatRowStart.Minimum=new decimal(new int[]{1,0,0,-2147483648});
this.repeatRowStart.Margin=new System.Windows.Forms.Padding(0);
this.repeatRowStart.Name="repeatRowStart";
this.repeatRowStart.Size=new System.Drawing.Size(66,20);
this.repeatRowStart.TabIndex=3;
// 
// lblColEnd
// 
this.lblColEnd.AutoSize=true;
this.lblColEnd.Dock=System.Windows.Forms.DockStyle.Left;
this.lblColEnd.Margin=new System.Windows.Forms.Padding(9, 0, 0, 0);
this.lblColEnd.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
this.lblColEnd.Name="lblColEnd";
this.lblColEnd.TabIndex=8;
// 
// lblColStart
// 
this.lblColStart.AutoSize=true;
this.lblColStart.Dock=System.Windows.Forms.DockStyle.Left;
this.lblColStart.Margin=new System.Windows.Forms.Padding(9, 0, 0, 0);
this.lblColStart.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
this.lblColStart.Name="lblColStart";
this.lblColStart.Size=new System.Drawing.Size(68,13);
this.lblColStart.TabIndex=6;
// 
// lblRowEnd
// 
this.lblRowEnd.AutoSize=true;
this.lblRowEnd.Dock=System.Windows.Forms.DockStyle.Left;
this.lblRowEnd.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
this.lblRowEnd.Margin=new System.Windows.Forms.Padding(9, 0, 0, 0);
this.lblRowEnd.Name="lblRowEnd";
this.lblRowEnd.TabIndex=4;
// 
// lblRowStart
// 
this.lblRowStart.AutoSize=true;
this.lblRowStart.Dock=System.Windows.Forms.DockStyle.Left;
this.lblRowStart.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
this.lblRowStart.Margin=new System.Windows.Forms.Padding(9, 0, 0, 0);
this.lblRowStart.Name="lblRowStart";
this.lblRowStart.TabIndex=2;
// 
// lblColsToRepeat
// 
this.lblColsToRepeat.Name="lblColsToRepeat";
this.lblColsToRepeat.Dock=System.Windows.Forms.DockStyle.Left;
this.lblColsToRepeat.Margin=new System.Windows.Forms.Padding(9, 1, 1, 1);
this.lblColsToRepeat.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
this.lblColsToRepeat.AutoSize=true;
this.lblColsToRepeat.TabIndex=15;
// 
// lblRowsToRepeat
// 
this.lblRowsToRepeat.AutoSize=true;
this.lblRowsToRepeat.Location=new System.Drawing.Point(0,0);
this.lblRowsToRepeat.Name="lblRowsToRepeat";
this.lblRowsToRepeat.TabIndex=14;
this.lblRowsToRepeat.Margin=new System.Windows.Forms.Padding(9, 0, 0, 1);
this.lblRowsToRepeat.Dock=System.Windows.Forms.DockStyle.Left;
this.lblRowsToRepeat.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
this.lblRowsToRepeat.Visible = true;
// 
// grpSheetPrintType
// 
this.grpSheetPrintType.Anchor=System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
this.grpSheetPrintType.Dock=System.Windows.Forms.DockStyle.Fill;
this.grpSheetPrintType.Margin=new System.Windows.Forms.Padding(3, 1, 3, 1);
// 
// grpPageOrientation
// 
this.grpPageOrientation.Text="Orientation";
this.grpPageOrientation.Anchor=System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
this.grpPageOrientation.Dock=System.Windows.Forms.DockStyle.Fill;
this.grpPageOrientation.Margin=new System.Windows.Forms.Padding(0, 1, 0, 1);
// 
// grpPageScaling
// 
this.grpPageScaling.Text="Scaling";
this.grpPageScaling.Anchor=System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
this.grpPageScaling.Dock=System.Windows.Forms.DockStyle.Fill;
this.grpPageScaling.Margin=new System.Windows.Forms.Padding(0, 1, 0, 1);
// 
// grpPageSeparator
// 
this.grpPageSeparator.Text="";
this.grpPageSeparator.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
this.grpPageSeparator.Dock=System.Windows.Forms.DockStyle.Fill;
this.grpPageSeparator.Margin=new System.Windows.Forms.Padding(0);
// 
// rdoPrintSelected
// 
this.rdoPrintSelected.Location=new System.Drawing.Point(88,16);
this.rdoPrintSelected.Name="rdoPrintSelected";
this.rdoPrintSelected.Size=new System.Drawing.Size(90,17);
this.rdoPrintSelected.AutoSize=true;
this.rdoPrintSelected.TabIndex=1;
this.rdoPrintSelected.TabStop=true;
this.rdoPrintSelected.Margin=new System.Windows.Forms.Padding(3, 0, 0, 0);
// 
// rdoPrintAll
// 
this.rdoPrintAll.Location=new System.Drawing.Point(18,16);
this.rdoPrintAll.Name="rdoPrintAll";
this.rdoPrintAll.Size=new System.Drawing.Size(80,17);
this.rdoPrintAll.AutoSize=true;
this.rdoPrintAll.TabIndex=0;
this.rdoPrintAll.TabStop=true;
this.rdoPrintAll.Margin=new System.Windows.Forms.Padding(3, 0, 0, 0);
// 
// btnOK
// 
this.btnOK.Name="btnOk";
this.btnOK.Width=85;
this.btnOK.TabIndex=1;
this.btnOK.AutoSize=true;
this.btnOK.Size=new System.Drawing.Size(85,23);
this.btnOK.MinimumSize=new System.Drawing.Size(85,0);
this.btnOK.Text="OK";
this.btnOK.Anchor=System.Windows.Forms.AnchorStyles.Bottom|System.Windows.Forms.AnchorStyles.Right;
this.btnOK.Click+=new System.EventHandler(this.OKButton_Click);
// 
// btnCancel
// 
this.btnCancel.DialogResult=System.Windows.Forms.DialogResult.Cancel;
this.btnCancel.Name="btnCancel";
this.btnCancel.AutoSize=true;
this.btnCancel.MinimumSize=new System.Drawing.Size(85,0);
this.btnCancel.TabIndex=2;
this.btnCancel.Anchor=System.Windows.Forms.AnchorStyles.Right;
this.btnCancel.Click += new System.EventHandler(this.CancelButton_Click);
//
// PageSetup
// 
this.AcceptButton=this.btnOK;
this.CancelButton=this.btnCancel;
this.ShowIcon=false;
this.AutoScaleDimensions=new System.Drawing.SizeF(96F,96F);
this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Dpi;
this.FormBorderStyle=System.Windows.Forms.FormBorderStyle.FixedSingle;
this.AutoSize=true;
this.AutoSizeMode=System.Windows.Forms.AutoSizeMode.GrowAndShrink;
this.Controls.Add(this.tblMainLayout);
this.KeyPreview=true;
this.MaximizeBox=false;
this.MinimizeBox=false;
this.Name="PageSetup";
this.Text="PageSetup";
this.KeyDown+=new System.Windows.Forms.KeyEventHandler(this.PageSetup_KeyDown);
((System.ComponentModel.ISupportInitialize)(this.nmPagesTall)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.nmPagesWide)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.nmAdjustPercent)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginFooter)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginHeader)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginBottom)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginRight)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginTop)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.nmMarginLeft)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.repeatColumnEnd)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.repeatColumnStart)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.repeatRowEnd)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.repeatRowStart)).EndInit();
this.tblOkCancel.ResumeLayout(false);
this.tblPrintPreviewButtons.ResumeLayout(false);
this.tableLayoutPanel7.ResumeLayout(false);
this.tableLayoutPanel8.ResumeLayout(false);
this.tableLayoutPanel9.ResumeLayout(false);
this.tblPageOrientation.ResumeLayout(false);
this.tblPagePaperSize.ResumeLayout(false);
this.tblPageFirstPageNumber.ResumeLayout(false);
this.tblPageScaling.ResumeLayout(false);
this.tblPageMainlayout.ResumeLayout(false);
this.pbMarginsPreview.ResumeLayout(false);
this.tblMarginsCenterOnPage.ResumeLayout(false);
this.tblMargins.ResumeLayout(false);
this.tblMarginsMainlayout.ResumeLayout(false);
this.headerFooterSettings.ResumeLayout(false);
this.tblHeaderFooterMainlayout.ResumeLayout(false);
this.tblSheetPrintOptions.ResumeLayout(false);
this.tblSheetPrint.ResumeLayout(false);
this.tblSheetPrintType.ResumeLayout(false);
this.tblSheetPrintTitles.ResumeLayout(false);
this.tblSheetPrintTypeEx.ResumeLayout(false);
this.tblSheetPrintTitlesEx.ResumeLayout(false);
this.pageOrderImage.ResumeLayout(false);
this.tblSheetPageOrder.ResumeLayout(false);
this.tblSheetMainlayout.ResumeLayout(false);
this.tabPage1.ResumeLayout(false);
this.tabPage2.ResumeLayout(false);
this.tabPage3.ResumeLayout(false);
this.tabPage4.ResumeLayout(false);
this.tblMainLayout.ResumeLayout(false);
this.ResumeLayout(false);
this.tabControl1.ResumeLayout(false);
this.PerformLayout();
}
#region EnumPageSetupTab
/// <summary>
/// Tab index
/// </summary>
public enum PageSetupTab {
/// <summary>
/// The numeric value of each member is used as the tab index, so the order must match the order tab
/// pages are added: Page 0, Margins 1, HeaderFooter 2, Sheet 3.
/// </summary>
Page,
/// <summary>
/// tabControl1_Selecting runs the margin checks when leaving this index.
/// </summary>
Margins,
HeaderFooter,
/// <summary>
/// tabControl1_Selecting runs the reference checks when leaving this index.
/// </summary>
Sheet
}
#endregion
}}
