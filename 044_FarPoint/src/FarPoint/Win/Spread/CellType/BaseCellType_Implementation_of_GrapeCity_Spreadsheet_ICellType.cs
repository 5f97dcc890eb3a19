/*
 * Implements the spreadsheet engine's cell-type interfaces explicitly, forwarding to protected
 * virtual Core methods that derived cell types override. By default these methods use the General
 * formatter, return parsed text unchanged and return this same instance as the clone. The number
 * format comes from SpreadExcelBridge.
 */
using System;
using System.Globalization;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Represents a base cell type that acts as the ancestor to all cell types in the Spread component.
	/// </summary>
	/// <exclude />
	public abstract partial class BaseCellType : GrapeCity.Spreadsheet.ICellType
	{
		/// <exclude />
		GrapeCity.Spreadsheet.IFormatter GrapeCity.Spreadsheet.ICellType.GetFormatter(System.Globalization.CultureInfo culture)
		{
			return this.GetFormatterCore(culture);
		}

		/// <exclude />
		object GrapeCity.Spreadsheet.ICellType.Parse(string s)
		{
			return this.ParseCore(s);
		}

		/// <exclude />
		GrapeCity.Spreadsheet.NumberFormat GrapeCity.Spreadsheet.ICellType.ToNumberFormat()
		{
			return this.ToNumberFormatCore();
		}

		/// <exclude />
		bool GrapeCity.Spreadsheet.INumFmtSupportCellType.Supported
		{
			get
			{
				// Always false, though the format-string GetFormatter below still builds a
				// formatter from any string it receives.
				return false;
			}
		}

		/// <exclude />
		GrapeCity.Spreadsheet.IFormatter GrapeCity.Spreadsheet.INumFmtSupportCellType.GetFormatter(CultureInfo culture, string format)
		{
			GrapeCity.Spreadsheet.NumberFormat nf = new GrapeCity.Spreadsheet.NumberFormat(format);
			// No workbook is passed, so the formatter depends only on the format string and
			// culture.
			return nf.GetFormatter(null, culture);
		}

		/// <exclude />
		protected virtual GrapeCity.Spreadsheet.IFormatter GetFormatterCore(CultureInfo culture)
		{
			GrapeCity.Spreadsheet.NumberFormat nf = GrapeCity.Spreadsheet.NumberFormat.General;
			return nf.GetFormatter(null, culture);
		}

		/// <exclude />
		protected virtual object ParseCore(string s)
		{
			// The text is returned as-is, so the value stays a string unless a subclass overrides
			// this.
			return s;
		}

		/// <exclude />
		protected virtual GrapeCity.Spreadsheet.NumberFormat ToNumberFormatCore()
		{
			// The -1 sentinel stays when ResolveFormatString assigns no built-in id.
			short id = -1;
			string formatString = string.Empty;
			SpreadExcelBridge.ResolveFormatString(ref formatString, ref id, this, this, false);
			// A positive id gives a built-in format. An id of 0 or an empty string gives General.
			// Otherwise, for example id -1 with "0.00", a custom format is built from the string.
			if (id > 0)
			{
				var nf = new GrapeCity.Spreadsheet.NumberFormat(id, formatString);
				return nf;
			}
			else if (id == 0 || string.IsNullOrEmpty(formatString))
			{
				return GrapeCity.Spreadsheet.NumberFormat.General;
			}
			else
			{
				var nf = new GrapeCity.Spreadsheet.NumberFormat(formatString);
				return nf;
			}
		}

		/// <exclude />
		GrapeCity.Spreadsheet.ICellType GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>.Clone()
		{
			return this.CloneCore();
		}

		/// <exclude />
		protected virtual GrapeCity.Spreadsheet.ICellType CloneCore()
		{
			// Unlike Clone(), this shares the instance and makes no copy.
			return this;
		}

		System.Drawing.Rectangle IEditorBorderEnhancedSupport.GetEditorRectangle(System.Drawing.Rectangle bounds, object value, ref GrapeCity.Spreadsheet.CfExecutedResult result)
		{
			// Keeps the origin and trims one pixel from each size, so 100x20 becomes 99x19.
			return new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		}
	}

}
