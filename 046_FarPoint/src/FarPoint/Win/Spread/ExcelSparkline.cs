/*
 * A sparkline whose data comes from a cell range, held either attached to an engine Sparkline
 * object or detached. When attached, Row, Column and Formula are read from and written to that
 * object. When detached, they live in the base fields and _formula. Binary and XML serialization
 * store only row, column and formula text, so a restored instance starts detached. Changing the
 * formula raises FormulaChanged and a property-changed notification.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Design;
using GrapeCity.CalcEngine;
using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;

namespace FarPoint.Win.Spread
{
	[TypeConverter(typeof(ExcelSparklineConverter))]
	[Serializable]
	public class ExcelSparkline : BaseSparkline, ISheetCellRangeSupport, IDisposable
	{
		/// <summary>
		/// The group passed to the internal constructor; GetFormulaText compares its Worksheet with
		/// the worksheet of the referenced range.
		/// </summary>
		internal SparklineStorage storage;
		/// <summary>
		/// Engine object; null means the instance is detached.
		/// </summary>
		internal GrapeCity.Spreadsheet.Sparkline sparkline;
		bool _referenceError = false;
		/// <summary>
		/// Formula text used only while detached.
		/// </summary>
		string _formula;
		/// <summary>
		/// The handler list is kept out of binary serialization.
		/// </summary>
		[NonSerialized]
		ReloadSheetCellRangeEventHandler _reloadFormulaSheetCellRange;

		internal ExcelSparkline(
			SparklineStorage group,
			GrapeCity.Spreadsheet.Sparkline sparkline)
		{
			storage = group;
			this.sparkline = sparkline;
		}

		/// <summary>
		/// Two wrappers are equal when they wrap the same engine sparkline by reference. When
		/// neither wraps one, only the same instance is equal. The casts to object keep the null
		/// checks from calling this operator again.
		/// </summary>
		public static bool operator ==(ExcelSparkline p1, ExcelSparkline p2)
		{
			if (((object)p1 == null) && ((object)p2 == null))
			{
				return true;
			}
			if (((object)p1 == null) || ((object)p2 == null))
			{
				return false;
			}

			if ((object)p1.sparkline != null && (object)p2.sparkline != null)
			{
				return (object)p1.sparkline == (object)p2.sparkline;
			}
			if ((object)p1.sparkline != null || (object)p2.sparkline != null)
			{
				return false;
			}

			return (object)p1 == (object)p2;
		}

		public static bool operator !=(ExcelSparkline p1, ExcelSparkline p2)
		{
			return !(p1 == p2);
		}

		/// <summary>
		/// Returns null when detached, when there is no data range, when the worksheet is not a
		/// SpreadWorksheet2, or when the range is empty. Otherwise the segment covers the data
		/// range and records this sparkline's own cell as its origin.
		/// </summary>
		public override object GetSparkLineData()
		{
			if ((object)sparkline != null && (object)sparkline.DataRange != null)
			{
				SpreadWorksheet2 worksheet = ((GrapeCity.Spreadsheet.Data.CellRangeDataSource<double>)sparkline.DataRange).Reference.Worksheet as SpreadWorksheet2;
				if ((object)worksheet != null)
				{
					Reference range = ((GrapeCity.Spreadsheet.Data.CellRangeDataSource<double>)sparkline.DataRange).Reference.Range;
					if (!range.IsEmpty())
					{
						return new CellRangeSegmentData(worksheet.SheetView, range.Row, range.Column, range.RowCount, range.ColumnCount, false, false, null, false, new SparklineOrigin(Row, Column, worksheet.SheetView), false);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Writes the keys that the protected constructor reads back; Formula is the engine's text
		/// when attached.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("row", Row);
			info.AddValue("column", Column);
			info.AddValue("formula", Formula);
		}

		/// <summary>
		/// Restores a detached instance. A null or empty stored formula is ignored by the Formula
		/// setter, so _formula stays null.
		/// </summary>
		protected ExcelSparkline(SerializationInfo info, StreamingContext context)
		{
			this.Row = (int)info.GetValue("row", typeof(int));
			this.Column = (int)info.GetValue("column", typeof(int));
			this.Formula = (string)info.GetValue("formula", typeof(string));
		}

		public ExcelSparkline(int row, int column, SheetView sheetView, CellRange cellRange)
			: this(row, column, sheetView, cellRange, true, true, false)
		{
		}

		/// <summary>
		/// Rejects invalid ranges before any formula is built, so an instance from this constructor
		/// always has formula text.
		/// </summary>
		internal ExcelSparkline(int row, int column, SheetView sheetView, CellRange cellRange, bool relativeRow, bool relativeColumn, bool enhancedCell)
			: base(row, column)
		{
			if (!IsCellRangeAvaiable(cellRange, sheetView))
			{
				throw new System.ArgumentException(SpreadResources.ResourceStrings2.GetString("Sparkline.InvalidCellRange"));
			}

			// Both ends of the range get the same relation. Relative row and relative column give
			// Relative, fixed row and fixed column give Absolute, and the mixed cases give
			// RowRelative (fixed column) or ColumnRelative (fixed row).
			CellRelation rowRelation = relativeRow ? (relativeColumn ? CellRelation.Relative : CellRelation.RowRelative) : (relativeColumn ? CellRelation.ColumnRelative : CellRelation.Absolute);
			RangeReference rng = new RangeReference(cellRange.Row, cellRange.Column, rowRelation, cellRange.Row2, cellRange.Column2, rowRelation);
			if (sheetView.ReferenceStyle == ReferenceStyle.A1)
			{
				_formula = FormulaEngine.UnparseA1Reference(rng, sheetView.Worksheet, null);
			}
			else
			{
				// In R1C1 style only the axes marked relative are passed to ToRelative with the
				// sparkline's own row or column. Absolute ranges fall through unchanged.
				switch (rowRelation)
				{
					case CellRelation.ColumnRelative:
						rng = rng.ToRelative(0, column);
						break;
					case CellRelation.RowRelative:
						rng = rng.ToRelative(row, 0);
						break;
					case CellRelation.Relative:
						rng = rng.ToRelative(row, column);
						break;
				}
				_formula = FormulaEngine.UnparseR1C1Reference(rng, sheetView.Worksheet, null);
			}
		}

		/// <summary>
		/// A valid range starts at a non-negative cell and spans at least one row and one column.
		/// It must be a single row or a single column, and it must fit inside the sheet when one is
		/// given. For example, row 3 with 1 row × 4 columns passes, but 2 × 2 fails.
		/// </summary>
		private bool IsCellRangeAvaiable(CellRange cellRange, SheetView sheetView)
		{
			if (cellRange.ColumnCount < 1 || cellRange.RowCount < 1 || cellRange.Column < 0 || cellRange.Row < 0)
			{
				return false;
			}

			if (cellRange.RowCount > 1 && cellRange.ColumnCount > 1)
			{
				return false;
			}

			if (sheetView != null)
			{
				if (cellRange.Row + cellRange.RowCount > sheetView.RowCount || 
					cellRange.Column + cellRange.ColumnCount > sheetView.ColumnCount)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Stores the text as given, without validation, and leaves the instance detached.
		/// </summary>
		public ExcelSparkline(
			int row,
			int column,
			string formula)
			: base(row, column)
		{
			_formula = formula;
		}

		public override object Clone()
		{
			// Detached copies share the same FormulaChanged handlers through the copied delegate
			// field.
			if (sparkline == null)
			{
				return this.MemberwiseClone();
			}

			// The engine object is cloned, and its Tag points back to the new wrapper, which has
			// no storage.
			GrapeCity.Spreadsheet.Sparkline clone = sparkline.Clone();
			ExcelSparkline ret = new ExcelSparkline(null, clone);
			ret.Formula = this.Formula;
			clone.Tag = ret;

			return ret;
		}

		/// <summary>
		/// The formula is read before cloning. In A1 style it is moved from the old cell to the new
		/// one on the clone when the position changes, so that relative references shift with the move.
		/// </summary>
		internal ExcelSparkline CloneRelocated(int row, int column)
		{
			if (sparkline == null)
			{
				return (ExcelSparkline)this.MemberwiseClone();
			}
			else
			{
				string formula = this.Formula;
				GrapeCity.Spreadsheet.Sparkline clone = sparkline.Clone();
				ExcelSparkline ret = new ExcelSparkline(null, clone);
				// Only A1 text is rewritten on a move; otherwise the formula is copied as it was
				// read.
				if (row != this.Row || column != this.Column)
				{
					if (sparkline.Worksheet != null && sparkline.Worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1)
					{
						SparklineDataSource name = clone.DataRange;
						if (name != null)
						{
							name.Formula = formula = name.MovedFormula(this.Row, this.Column, row, column);
						}
					}
				}
				ret.Formula = formula;
				clone.Tag = ret;

				return ret;
			}
		}

		/// <summary>
		/// Returns the data range in model coordinates, or null when detached or when there is no
		/// data range.
		/// </summary>
		internal CellRange GetCellRange()
		{
			if (sparkline == null || sparkline.DataRange == null)
			{
				return null;
			}
			// The cast throws if DataRange is not a CellRangeDataSource<double>.
			Reference reference = ((GrapeCity.Spreadsheet.Data.CellRangeDataSource<double>)sparkline.DataRange).Reference.Range;
			if ((object)sparkline != null)
			{
				return new CellRange(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
			}
			return null;
		}

		#region File IO
		/// <summary>
		/// Writes the attributes that Deserialize expects; the method always reports success.
		/// </summary>
		public override bool Serialize(XmlTextWriter w)
		{
			w.WriteAttributeString("row", Row.ToString(CultureInfo.InvariantCulture));
			w.WriteAttributeString("column", Column.ToString(CultureInfo.InvariantCulture));
			w.WriteAttributeString("formula", Formula);

			return true;
		}

		/// <summary>
		/// Creates an empty, detached instance for Deserialize to fill.
		/// </summary>
		public ExcelSparkline()
		{
		}

		[Browsable(false)]
		public bool ReferenceError
		{
			get
			{
				return _referenceError;
			}
		}

		public override int Row
		{
			get
			{
				if (sparkline == null)
				{
					return base.Row;
				}
				return sparkline.Row;
			}
			set
			{
				// When attached, the move goes to the engine object and keeps its current column.
				if (sparkline != null)
				{
					sparkline.ModifyLocation(value, sparkline.Column, true);
				}
				else
				{
					base.Row = value;
				}
			}
		}

		public override int Column
		{
			get
			{
				if (sparkline == null)
				{
					return base.Column;
				}
				return sparkline.Column;
			}
			set
			{
				if (sparkline != null)
				{
					sparkline.ModifyLocation(sparkline.Row, value, true);
				}
				else
				{
					base.Column = value;
				}
			}
		}

		/// <summary>
		/// Uses A1 text relative to the sparkline's cell when isA1ReferenceStyle is true, or when
		/// it is null and the engine uses A1; otherwise uses R1C1 text. With removeSheetName, text
		/// such as "Sheet1!A1:A5" becomes "A1:A5" only when the range is on this storage's
		/// worksheet. When detached, both arguments are ignored.
		/// </summary>
		internal string GetFormulaText(bool removeSheetName, bool? isA1ReferenceStyle = null)
		{
			if (sparkline != null && sparkline.Worksheet != null && sparkline.DataRange != null)
			{
				SparklineDataSource name = sparkline.DataRange;
				string retString = (((!isA1ReferenceStyle.HasValue && (sparkline.Worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1)) ||
					(isA1ReferenceStyle.HasValue && isA1ReferenceStyle.Value))) ? name.GetRefersTo(sparkline.Row, sparkline.Column) :
					name.RefersToR1C1;
				if (removeSheetName)
				{
					IRange rangeModel = ((GrapeCity.Spreadsheet.IName)name).RefersToRange(sparkline.Row, sparkline.Column);
					if (rangeModel != null && rangeModel.Worksheet == this.storage.Worksheet)
					{
						int index = retString.IndexOf("!"); // find '!', if sheet name exists in name expression.
						if (index != -1)
						{
							return retString.Substring(index + 1);
						}
					}
				}
				return retString;
			}
			return _formula;
		}

		public string Formula
		{
			get
			{
				return GetFormulaText(false);
			}
			set
			{
				// Null or empty values are ignored, and an unchanged value raises no events.
				if (!string.IsNullOrEmpty(value))
				{
					string oldValue = this.Formula;
					if (oldValue != value)
					{
                        if (sparkline != null && sparkline.Worksheet != null)
                        {
                            // When attached, the engine receives the new source, and _formula is
                            // left as it was.
                            sparkline.ModifySourceData(value, true);
                        }
                        else
                        {
                            _formula = value;
                        }
						FireFormulaChanged();
						// When attached, _formula is not updated by this setter, so the new-value
						// argument of this event is the value just set.
						FirePropertyChanged("Formula", oldValue, value);
					}
				}
			}
		}

		/// <summary>
		/// Returns false at the first missing attribute, and any earlier values stay applied. The
		/// formula goes straight into _formula, bypassing the engine and events.
		/// </summary>
		public override bool Deserialize(XmlNodeReader r)
		{
			if (!r.MoveToAttribute("row"))
			{
				return false;
			}
			this.Row = XmlConvert.ToInt32(r.Value);

			if (!r.MoveToAttribute("column"))
			{
				return false;
			}
			this.Column = XmlConvert.ToInt32(r.Value);

			if (!r.MoveToAttribute("formula"))
			{
				return false;
			}
			_formula = (r.Value);
			return true;
		}

		internal void DetachFromSheet()
		{
			// Row, column and formula are read while still attached, because they come from the
			// engine object. After sparkline is cleared, the setters write them into the detached
			// fields and events fire if the formula text differs.
			string formula = this.Formula;
			int row = Row;
			int column = Column;
			sparkline = null;
			this.Formula = formula;
			this.Row = row;
			this.Column = column;
		}
		#endregion

		#region ISheetCellRangeSupport
		public void ReLoadFormula(RalraNo spread, SheetView ownerSheetView)
		{
		}

		#region Events
		/// <summary>
		/// Synchronized accessors lock on the instance while adding or removing a handler.
		/// </summary>
		public event ReloadSheetCellRangeEventHandler FormulaChanged
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				_reloadFormulaSheetCellRange += value;
			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				_reloadFormulaSheetCellRange -= value;
			}
		}

		internal virtual void RaiseFormulaChanged(ReloadSheetCellRangeFormulaEventArgs e)
		{
			// With no handlers attached, raising the event does nothing.
			if (_reloadFormulaSheetCellRange != null)
			{
				_reloadFormulaSheetCellRange(this, e);
			}
		}

		protected internal virtual void FireFormulaChanged()
		{
			RaiseFormulaChanged(new ReloadSheetCellRangeFormulaEventArgs(this));
		}
		#endregion
		#endregion

		public void Dispose()
		{
		}
	}
}
