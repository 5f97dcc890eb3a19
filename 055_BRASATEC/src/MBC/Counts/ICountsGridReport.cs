/*
 * Defines the calls a counts report makes as it writes cell by cell. In the grid, BeginWriting
 * resets the output and Write moves one column right. LineFeed goes to the next row's first
 * column, and FinishedWriting applies the layout.
 */
using System.Drawing;
using System.ComponentModel;
using System;

namespace BRASATEC.MBC.Counts
{
	public interface ICountsGridReport
	{
		#region Methods to write a counts report

		void Clear();

		void BeginWriting(CountsReportType type, string strTabTitle = "");

		int GetPrecision();

		/// <summary>
		/// In the grid, AutoWidth and AutoHeight only record sizes here; AddTab or FinishedWriting
		/// applies them.
		/// </summary>
		void Write(object obj, StringAlignment alignment = StringAlignment.Near, FontStyle fstyle = FontStyle.Regular, ReportCellStyles cstyle = ReportCellStyles.None);

		void Write();

		void LineFeed(int iNumLines = 1);

		void AddTab(string strTitle = "");

		void FinishedWriting();

		#endregion
	}

	/// <summary>
	/// The values are separate bits, so they combine; for example, AutoWidth | BottomBorder is 18.
	/// </summary>
	[Flags]
	public enum ReportCellStyles
	{
		None = 0,

		[Description("Indicates that the remaining cells on this row are merged with this one")]
		RowCellsMerged = 1,

		[Description("Indicates that the cell should autofit its width (affects the entire column)")]
		AutoWidth = 2,

		[Description("Indicates that the cell should autofit its height (affects the entire row)")]
		AutoHeight = 4,

		[Description("Indicates that the cell should have a border on the right side (e.g. row header)")]
		RightBorder = 8,

		[Description("Indicates that the cell should have a border on the bottom (e.g. column header)")]
		BottomBorder = 16,
	}
}
