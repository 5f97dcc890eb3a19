/*
 * Declares the lookups a filter uses to find styled rows and resolve colors, cell types and
 * composite styles.
 */
namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// optimized style model interface for filter row.
	/// </summary>
	public interface IOptimizedFilterStyleModel
	{
		bool IncludeCellLocked
		{
			get; set;
		}
		/// <summary>
		/// In the sheet style model, isRow true tests fore colors and false back colors.
		/// </summary>
		int NextNonEmptyRow(int row, bool isRow);
		System.Drawing.Color GetCompositeBackColor(StyleInfo si);
		System.Drawing.Color GetCompositeForeColor(StyleInfo si);
		StyleInfo GetCompositeInfo(int row, int column, int altRowIndex, StyleInfo si);
		void GetCompositeCellType(int r, int c, out FarPoint.Win.Spread.CellType.ICellType ict, out FarPoint.Win.Spread.CellType.IFormatter ifmt);
		bool IsConditionalFormatEmpty
		{
			get;
		}
		bool IsFilteredStyleEmpty
		{
			get;
		}
		int NextNonEmptyRow(int row, int column, bool isRow);
	}
}
