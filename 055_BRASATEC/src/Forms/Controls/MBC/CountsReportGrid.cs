using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using BRASATEC.MBC.Counts;
using Font = System.Drawing.Font;

namespace BRASATEC.Forms.Controls.MBC
{
	public partial class CountsReportGrid : UserControl, ICountsGridReport
	{
		#region Private Fields

		/// <summary>
		/// Set by BeginWriting and used only to pick the default file name in SaveResults. A type
		/// not listed there leaves the file name empty.
		/// </summary>
		CountsReportType enumType;

		/// <summary>
		/// These hold the largest preferred width per column and height per row for the tab being
		/// written. They are applied when that tab is closed by AddTab or FinishedWriting, then
		/// cleared for the next tab.
		/// </summary>
		Dictionary<int, int> dicAutoWidthColumns = new Dictionary<int,int>();
		Dictionary<int, int> dicAutoHeightRows = new Dictionary<int, int>();
	
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the precision for this Counts report
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public int Precision { get; set; }

		/// <summary>
		/// Gets whether this instance is ready to show the save results menu as an option
		/// </summary>
		public bool ShowSaveResultsMenu
		{
			// True from the first BeginWriting or DuplicateData until Clear.
			get { return gridReport.Sheets.Count > 0; }
		}

		#endregion
		
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CountsReportGrid"/> class.
		/// </summary>
		public CountsReportGrid()
		{
			InitializeComponent();
		}

		#endregion

		#region ICountsGridReport members

		/// <summary>
		/// Saves the results contained in this grid as an Excel workbook
		/// </summary>
        public void SaveResults(string strFolder)
        {
            SaveFileDialog saveDlg = new SaveFileDialog();
            saveDlg.Title = "Save as";
            saveDlg.Filter = "Microsoft Excel (*.xlsx)|*.xlsx";
            switch (enumType)
            {
                case CountsReportType.OneWayFrequencies:
                    saveDlg.FileName = "One Way Frequencies Report.xlsx";
                    break;

                case CountsReportType.EffectsIVonDV:
                    saveDlg.FileName = "IV Effects Report.xlsx";
                    break;

                case CountsReportType.MostFreqCombo:
                    saveDlg.FileName = "Most Frequent Combinations Report.xlsx";
                    break;
            }
			saveDlg.InitialDirectory = strFolder;
            if (saveDlg.ShowDialog() == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;
                gridReport.SaveExcel(saveDlg.FileName, FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat);
                this.Cursor = Cursors.Default;
				
				// Only offer to open the file when it is actually on disk.
				if (File.Exists(saveDlg.FileName)
						&& MessageBox.Show("The file saved successfully.  Would you like to open it?", "Export successful",
											MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)

					System.Diagnostics.Process.Start(saveDlg.FileName);
            }
        }

		/// <summary>
		/// Duplicates the Excel sheets from the given source CountsReportGrid into this instance
		/// </summary>
		public void DuplicateData(CountsReportGrid grid)
		{
			// Existing sheets go first so this grid ends up with exactly the source's tabs. Each
			// tab is cloned rather than shared between the two controls.
			gridReport.Sheets.Clear();
			foreach (SheetView sv in grid.gridReport.Sheets)
			{
				SheetView svcopy = sv.Clone();
				gridReport.Sheets.Add(svcopy);
			}
			gridReport.ActiveSheetIndex = 0;
			gridReport.Visible = true;
		}

		/// <summary>
		/// Clears this instance
		/// </summary>
		public void Clear()
		{
			gridReport.Sheets.Clear();
		}

		/// <summary>
		/// Signals the user has started writing the specified counts report. Required to reset the grid contents.
		/// </summary>
		/// <param name="type">Type.</param>
		public void BeginWriting(CountsReportType type, string strTabTitle = "")
		{
			enumType = type;
			// Overflow and visibility are restored by FinishedWriting.
			gridReport.AllowCellOverflow = false;
			gridReport.Visible = false;
			gridReport.Sheets.Clear();
			
			AddTab(strTabTitle);
		}

		/// <summary>
		/// Gets the precision to use when writing a value
		/// </summary>
		/// <returns><c>The precision</c></returns>
		public int GetPrecision()
		{
			return Precision;
		}

		/// <summary>
		/// Writes the specified object to the result (e.g. switching to another column)
		/// </summary>
		public void Write(object obj, StringAlignment alignment = StringAlignment.Near, FontStyle fstyle = FontStyle.Regular, ReportCellStyles cstyle = ReportCellStyles.None)
		{
			Cell c = gridReport.ActiveSheet.ActiveCell;
			c.Value = obj;
			int iRow = gridReport.ActiveSheet.ActiveRowIndex;
			int iCol = gridReport.ActiveSheet.ActiveColumnIndex;

			switch (alignment)
			{
				case StringAlignment.Near:
					c.HorizontalAlignment = CellHorizontalAlignment.Left;
					break;
				
				case StringAlignment.Center: 
					c.HorizontalAlignment = CellHorizontalAlignment.Center;
					break;
				
				case StringAlignment.Far: 
					c.HorizontalAlignment = CellHorizontalAlignment.Right;
					break;
			}
	
			c.Font = new Font(gridReport.Font, fstyle);

			// The merge covers the entire row, not just the cells from this one onward.
			if ((cstyle & ReportCellStyles.RowCellsMerged) == ReportCellStyles.RowCellsMerged)
				gridReport.ActiveSheet.SetRowMerge(iRow, MergePolicy.Always);

			if ((cstyle & ReportCellStyles.AutoWidth) == ReportCellStyles.AutoWidth)
			{
				// Each column keeps the widest size any AutoWidth cell asked for. For example,
				// cells wanting 40 and 75 give the column a width of 75. This has to run after the
				// value and font are set, because it measures them.
				Size size = gridReport.ActiveSheet.GetPreferredCellSize(iRow, iCol);
				if (dicAutoWidthColumns.ContainsKey(iCol))
					dicAutoWidthColumns[iCol] = Math.Max(dicAutoWidthColumns[iCol], size.Width);
				else
					dicAutoWidthColumns[iCol] = size.Width;
			}

			if ((cstyle & ReportCellStyles.AutoHeight) == ReportCellStyles.AutoHeight)
			{
				Size size = gridReport.ActiveSheet.GetPreferredCellSize(iRow, iCol);
				if (dicAutoHeightRows.ContainsKey(iRow))
					dicAutoHeightRows[iRow] = Math.Max(dicAutoHeightRows[iRow], size.Height);
				else
					dicAutoHeightRows[iRow] = size.Height;
			}

			bool bRight = (cstyle & ReportCellStyles.RightBorder) == ReportCellStyles.RightBorder;
			bool bBottom = (cstyle & ReportCellStyles.BottomBorder) == ReportCellStyles.BottomBorder;
			if (bRight || bBottom)
				gridReport.ActiveSheet.ActiveCell.Border = new FarPoint.Win.LineBorder(Color.Black, 1, false, false, bRight, bBottom);

			Write();
		}

		/// <summary>
		/// Writes the specified object to the result (e.g. switching to another column)
		/// </summary>
		public void Write()
		{
			// Check if there aren't enough columns
			if (gridReport.ActiveSheet.ColumnCount == gridReport.ActiveSheet.ActiveColumnIndex + 1)
				gridReport.ActiveSheet.ColumnCount++;

			gridReport.ActiveSheet.ActiveColumnIndex++;
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Signals a carriage return (e.g. switch to first column and write next row)
		/// </summary>
		public void LineFeed(int iNumLines = 1)
		{
			// The row count and active row grow by the same amount, so the active row stays the
			// last one. LineFeed(2) leaves one blank row, and 0 only returns to column 0.
			gridReport.ActiveSheet.RowCount += iNumLines;
			gridReport.ActiveSheet.ActiveRowIndex += iNumLines;
			gridReport.ActiveSheet.ActiveColumnIndex = 0;
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Signals that a new tab is about to get started with the given title
		/// </summary>
		public void AddTab(string strTitle = "")
		{
			// Before moving on, finish the current tab the same way FinishedWriting does. The size
			// maps are keyed by that sheet's indexes and are cleared below. The check is needed
			// because the sheet can be null after the sheets are cleared.
			if (gridReport.ActiveSheet != null)
			{
				for (int iRow = 0; iRow < gridReport.ActiveSheet.RowCount; iRow++)
				{
					// Row merging joins neighbouring cells with equal values, so column 0's value
					// is copied across the whole row.
					if (gridReport.ActiveSheet.GetRowMerge(iRow) == MergePolicy.Always)
						for (int iCol = 1; iCol < gridReport.ActiveSheet.ColumnCount; iCol++)
							gridReport.ActiveSheet.Cells[iRow, iCol].Value = gridReport.ActiveSheet.Cells[iRow, 0].Value;
				}
				foreach (int iCol in dicAutoWidthColumns.Keys)
					gridReport.ActiveSheet.Columns[iCol].Width = dicAutoWidthColumns[iCol];
				foreach (int iRow in dicAutoHeightRows.Keys)
					gridReport.ActiveSheet.Rows[iRow].Height = dicAutoHeightRows[iRow];
			}

			SheetView sheet = new SheetView();
			sheet.SheetName = strTitle;
			sheet.DefaultStyle.VerticalAlignment = CellVerticalAlignment.Center;
			sheet.GrayAreaBackColor = System.Drawing.SystemColors.AppWorkspace;
			sheet.AutoUpdateNotes = false;
			
			// Don't want it calculating anything
			sheet.AutoCalculation = false;

			// Disable protection so that we can write to the cells
			sheet.Protect = false;

			gridReport.Sheets.Add(sheet);
			gridReport.ActiveSheet = sheet;
			// A new tab starts as a single cell at 0,0 and grows through Write and LineFeed.
			gridReport.ActiveSheet.RowCount = 1;
			gridReport.ActiveSheet.ColumnCount = 1;
			gridReport.ActiveSheet.ActiveRowIndex = 0;
			gridReport.ActiveSheet.ActiveColumnIndex = 0;
			// Cleared once the new sheet is active, so the maps only ever refer to this tab.
			dicAutoWidthColumns.Clear();
			dicAutoHeightRows.Clear();
		}

		/// <summary>
		/// Signals the user has ended writing the current Counts report
		/// </summary>
		public void FinishedWriting()
		{
			// Fill out the merged rows
			for (int iRow = 0; iRow < gridReport.ActiveSheet.RowCount; iRow++)
			{
				if (gridReport.ActiveSheet.GetRowMerge(iRow) == MergePolicy.Always)
					for (int iCol = 1; iCol < gridReport.ActiveSheet.ColumnCount; iCol++)
						gridReport.ActiveSheet.Cells[iRow, iCol].Value = gridReport.ActiveSheet.Cells[iRow, 0].Value;
			}
			foreach (int iCol in dicAutoWidthColumns.Keys)
				gridReport.ActiveSheet.Columns[iCol].Width = dicAutoWidthColumns[iCol];
			foreach (int iRow in dicAutoHeightRows.Keys)
				gridReport.ActiveSheet.Rows[iRow].Height = dicAutoHeightRows[iRow];

			gridReport.AllowCellOverflow = true;
			// The view returns to the first tab, not the last one written.
			gridReport.ActiveSheetIndex = 0;
			gridReport.Visible = true;
		}

		#endregion
	}
}
