using System;
using System.Drawing.Printing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// Handlers of the print area, paper size, margins and scaling pickers of the enhanced layout.
/// Like the other settings, they do nothing while the dialog loads its controls, write the choice
/// into the print info and ask the spread to refresh the preview. The last entry of the paper,
/// margin and scaling lists opens the page setup dialog; afterwards the pickers show the sheet's
/// settings again.
/// </summary>
internal partial class SpreadPrintPreviewDialog
{
    private void cbOption_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        // Index 0 is the active sheet, 1 the entire workbook and 2 the selection of the active
        // sheet (printed as a cell range, as the page setup dialog prints a selection).
        int option = this.cbOption.ListPanel.SelectedIndex;
        SheetView sheet = this.mySpread.Sheets[this.sheetIndex];
        PrintInfo info = sheet.PrintInfo;
        if (option == 2)
        {
            info.PrintType = PrintType.CellRange;
            CellRange range = sheet.GetSelection(0);
            if (range != null)
            {
                info.RowStart = range.Row;
                info.RowEnd = range.Row + range.RowCount - 1;
                info.ColStart = range.Column;
                info.ColEnd = range.Column + range.ColumnCount - 1;
            }
        }
        else if (this.oldSheets != null && this.oldSheets.ContainsKey(this.sheetIndex))
        {
            // Leaving the selection gives the sheet back the range it had when the dialog opened.
            PrintInfo old = this.oldSheets[this.sheetIndex];
            info.PrintType = old.PrintType;
            info.RowStart = old.RowStart;
            info.RowEnd = old.RowEnd;
            info.ColStart = old.ColStart;
            info.ColEnd = old.ColEnd;
        }

        this.mySpread.printArea = option == 1 ? PrintArea.EntireWorkbook : PrintArea.SelectedSheets;
        this.pageCounter.Value = 1;
        RaisePrintSettingsChanged(new PrintRefreshEventArgs { RefreshAll = true, SheetIndexes = GetPrintingSheets(option != 1) });
    }

    private void pnPaperSize_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        PrintOptionItem item = this.pnPaperSize.ListPanel.SelectedItem;
        if (item == null)
        {
            return;
        }

        PaperSize paperSize = item.Data as PaperSize;
        if (paperSize == null)
        {
            // "More sizes" carries no paper size.
            ShowCustomSettings();
            return;
        }

        int index = GetCurrentSheetIndex();
        this.mySpread.Sheets[index].PrintInfo.PaperSize = paperSize;
        this.myPrinterSettings.DefaultPageSettings.PaperSize = paperSize;
        RaisePrintSettingsChanged(new PrintRefreshEventArgs { RefreshAll = true, SheetIndexes = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1) });
    }

    private void pnMargins_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        int preset = this.pnMargins.ListPanel.SelectedIndex;
        if (preset < 0)
        {
            return;
        }

        // The entries follow marginPresets (last custom setting, normal, wide, narrow); the one
        // after them is "custom margins".
        if (preset >= this.marginPresets.Count)
        {
            ShowCustomSettings();
            return;
        }

        int index = GetCurrentSheetIndex();
        PrintMargin margin = this.marginPresets[preset];
        // A copy, so the sheet and the preset list never share one margin object.
        this.mySpread.Sheets[index].PrintInfo.Margin = new PrintMargin(margin.Left, margin.Top, margin.Right, margin.Bottom, margin.Header, margin.Footer);
        RaisePrintSettingsChanged(new PrintRefreshEventArgs { RefreshAll = true, SheetIndexes = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1) });
    }

    private void pnScale_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.isLoading)
        {
            return;
        }

        int index = GetCurrentSheetIndex();
        PrintInfo info = this.mySpread.Sheets[index].PrintInfo;
        // The entries are: no scaling, sheet on one page, all columns on one page, all rows on
        // one page, custom scaling (the same page counts UpdateOrientationAndScale reads back).
        switch (this.pnScale.ListPanel.SelectedIndex)
        {
            case 0:
                info.UseSmartPrint = false;
                info.ZoomFactor = 1f;
                break;
            case 1:
                info.SmartPrintPagesTall = 1;
                info.SmartPrintPagesWide = 1;
                info.UseSmartPrint = true;
                break;
            case 2:
                info.SmartPrintPagesTall = 0;
                info.SmartPrintPagesWide = 1;
                info.UseSmartPrint = true;
                break;
            case 3:
                info.SmartPrintPagesTall = 1;
                info.SmartPrintPagesWide = 0;
                info.UseSmartPrint = true;
                break;
            case 4:
                ShowCustomSettings();
                return;
            default:
                return;
        }

        if (info.UseSmartPrint)
        {
            // The same single rule the page setup path gives a smart-print sheet: scale from 1
            // down in steps of 0.01.
            SmartPrintRulesCollection rules = new SmartPrintRulesCollection();
            rules.Add(new ScaleRule(ResetOption.None, 1f, 0.01f, 0.01f));
            info.SmartPrintRules = rules;
        }

        RaisePrintSettingsChanged(new PrintRefreshEventArgs { RefreshAll = true, SheetIndexes = GetPrintingSheets(this.cbOption.ListPanel.SelectedIndex != 1) });
    }

    /// <summary>
    /// Opens the page setup dialog for the sheet of the shown page, then shows that sheet's
    /// orientation, scaling, margins and paper size again, whether the dialog was accepted or not.
    /// </summary>
    private void ShowCustomSettings()
    {
        ShowPageSetup();
        StartPageValueChanged(null, EventArgs.Empty);
    }
}
