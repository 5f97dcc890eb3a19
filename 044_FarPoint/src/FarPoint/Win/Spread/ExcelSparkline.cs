/*
 * Represents a sparkline that is either attached to a spreadsheet Model object or detached and
 * holding its own cell position and source-data text. Row, Column and Formula read and write
 * through Model when it is set, and otherwise use the base position and the local _formula. The
 * range-based constructor checks that the data is a single in-bounds row or column, builds a
 * reference with the chosen relative or absolute parts, and turns it into A1 or R1C1 text. Clone
 * and CloneAt copy the model and point its Tag back to the new wrapper. CloneAt shifts A1 text
 * when the target cell differs. Both serialization paths store only row, column and formula.
 */
using System;
using System.Text;
using System.Globalization;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a sparkline, a mini chart that can appear in a single cell of a spreadsheet.
    /// </summary>
    [TypeConverterAttribute(typeof(ExcelSparklineConverter))]
    [Serializable()]
    public class ExcelSparkline : BaseSparkline, ISheetCellRangeSupport, IDisposable
    {
        /// <summary>
        /// Holds the worksheet that GetFormulaText compares against when it strips the sheet
        /// prefix. Clones are built with null here.
        /// </summary>
        internal GrapeCity.Spreadsheet.SparklineStorage Storage;
        internal GrapeCity.Spreadsheet.Sparkline Model;
        private bool _error;
        /// <summary>
        /// Source-data text that is used only while no model worksheet is attached. GetFormulaText
        /// falls back to it, and Deserialize writes it directly.
        /// </summary>
        private string _formula;

        /// <summary>
        /// Indicates whether the reference is valid or invalid. 
        /// </summary>
        [Browsable(false)]
        public bool ReferenceError
        {
            get { return _error; }
        }

        internal ExcelSparkline(GrapeCity.Spreadsheet.SparklineStorage sparklineStorage, GrapeCity.Spreadsheet.Sparkline sparkline)
        {
            Storage = sparklineStorage;
            Model = sparkline;
        }

        public ExcelSparkline()
        {
        }

        /// <summary>
        /// Two wrappers around the same Model are equal even if they are different objects. If only
        /// one of them has a Model they are never equal, and detached wrappers compare by
        /// reference.
        /// </summary>
        public static bool operator ==(ExcelSparkline p1, ExcelSparkline p2)
        {
            if (ReferenceEquals(p1, null) && ReferenceEquals(p2, null))
            {
                return true;
            }
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
            {
                return false;
            }
            if (p1.Model  != null && p2.Model  != null)
            {
                return ReferenceEquals(p1.Model, p2.Model);
            }
            else if (p1.Model != null || p2.Model != null)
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
        /// Returns null unless the model's data range lies on a SpreadWorksheetAdapter and is not
        /// empty. The returned segment covers that range on the adapter's view and is tagged with
        /// this sparkline's own cell.
        /// </summary>
        public override object GetSparkLineData()
        {
            if( Model != null && Model.DataRange != null )
            {
                SpreadWorksheetAdapter adapter = Model.DataRange.Reference.Worksheet as SpreadWorksheetAdapter;
                if( adapter != null )
                {
                    GrapeCity.Spreadsheet.Reference r = Model.DataRange.Reference.Range;
                    if (!r.IsEmpty()) 
                    {
                        return new Chart.CellRangeSegmentData(adapter.View, r.Row, r.Column, r.RowCount, r.ColumnCount, false, false, 
                            null, false, new SheetLocation(this.Row, this.Column, adapter.View), false);
                    }	        		
                }
            }
            return null;
        }

        #region Serialization
        /// <summary>
        /// Serializes a <see cref="FarPoint.Win.Spread.ExcelSparkline"/> object with a specified <see cref="System.Runtime.Serialization.SerializationInfo"/> and <see cref="System.Runtime.Serialization.StreamingContext"/>
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> to populate with the data</param>
        /// <param name="context">The destination for this serialization</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context) 
        {
            info.AddValue("row", this.Row);
            info.AddValue("column", this.Column);
            info.AddValue("formula", this.Formula);
        }

        /// <summary>
        /// Reads the same three keys that GetObjectData writes. Assigning through the properties
        /// sends the values to Model when one is present.
        /// </summary>
        protected ExcelSparkline(SerializationInfo info, StreamingContext context)
        {
            this.Row = (int)info.GetValue("row", typeof(int));
            this.Column = (int)info.GetValue("column", typeof(int));
            this.Formula = (string)info.GetValue("formula", typeof(string));
        }
        #endregion
        
        /// <summary>
        /// Uses a data reference that is relative in both row and column, with dataDirectionByRow
        /// set to false.
        /// </summary>
        public ExcelSparkline(int row, int column, FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.Model.CellRange cellRange) : this(row, column, sheetView, cellRange, true, true, false) { }

        /// <summary>
        /// Initializes a new instance of a sparkline that adds a sparkline to a specified cell.
        /// </summary>
        /// <param name="row">The row index of the cell</param>
        /// <param name="column">The column index of the cell</param>
        /// <param name="sheetView">The SheetView</param>
        /// <param name="cellRange">The source data</param>
        internal ExcelSparkline(int row, int column, FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.Model.CellRange cellRange, bool dataRelativeRow, bool dataRelativeColumn, bool dataDirectionByRow) : base(row, column)
        {
            // Invalid ranges throw before any reference or text is built.
            if (!CheckCellRange(cellRange, sheetView))
            {
                throw new ArgumentException(SpreadResources.Strings.GetString("Sparkline.InvalidCellRange"));
            }

            // Maps the two flags to a relation: both relative gives RelativeAll, only row relative
            // gives AbsoluteColumn, only column relative gives AbsoluteRow, and neither gives
            // AbsoluteAll. The same relation applies to both corners.
            GrapeCity.CalcEngine.CellRelation relation = dataRelativeRow ? (dataRelativeColumn ? GrapeCity.CalcEngine.CellRelation.RelativeAll : GrapeCity.CalcEngine.CellRelation.AbsoluteColumn) : (dataRelativeColumn ? GrapeCity.CalcEngine.CellRelation.AbsoluteRow : GrapeCity.CalcEngine.CellRelation.AbsoluteAll);
            var range = new GrapeCity.CalcEngine.RangeReference(cellRange.Row, cellRange.Column, relation, cellRange.Row2, cellRange.Column2, relation);

            if (sheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1)
            {
                _formula = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(range, sheetView.Worksheet, null);
            }
            else
            {
                // In R1C1 style, each relative part is shifted by the negated sparkline row or
                // column before the text is produced. Example: RelativeAll at cell (5, 2) calls
                // ToRelative(-5, -2). AbsoluteAll is not shifted. The A1 branch above uses the
                // indexes unchanged.
                switch (relation)
                {
                    case GrapeCity.CalcEngine.CellRelation.AbsoluteRow:
                        range = range.ToRelative(0, -column);
                        break;
                    case GrapeCity.CalcEngine.CellRelation.AbsoluteColumn:
                        range = range.ToRelative(-row, 0);
                        break;
                    case GrapeCity.CalcEngine.CellRelation.RelativeAll:
                        range = range.ToRelative(-row, -column);
                        break;
                }
                _formula = GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(range, sheetView.Worksheet, null);
            }
        }

        /// <summary>
        /// Accepts only a non-empty range that starts at a non-negative index and is one row tall
        /// or one column wide. If a sheet is given, the range must also fit inside it. Example: Row
        /// 3 with RowCount 5 on a 7-row sheet ends at 8, which is over 7, so it fails. A null sheet
        /// skips the bounds check.
        /// </summary>
        private bool CheckCellRange(FarPoint.Win.Spread.Model.CellRange value, FarPoint.Win.Spread.SheetView sheetView)
        {
            if (value.ColumnCount < 1 || value.RowCount < 1 || value.Column < 0 || value.Row < 0)
            {
                return false;
            }

            if (value.RowCount > 1 && value.ColumnCount > 1)
            {
                return false;
            }

            if (sheetView != null)
            {
                if (value.Row + value.RowCount > sheetView.RowCount || value.Column + value.ColumnCount > sheetView.ColumnCount)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Initializes a new instance of a sparkline that adds a sparkline to a specified cell.
        /// </summary>
        /// <param name="row">The row index of the cell</param>
        /// <param name="column">The column index of the cell</param>
        /// <param name="formula">The formula</param>
        public ExcelSparkline(int row, int column, string formula) : base(row, column)
        {
            // The text is stored as given, with no parsing or range check.
            _formula = formula;
        }

        /// <summary>
        /// Initializes a new instance of a <see cref="FarPoint.Win.Spread.ExcelSparkline"/>.
        /// </summary>
        public override object Clone()
        {
            // A detached sparkline gets a field-by-field copy, which also copies the
            // FormulaChanged delegate field.
            if( Model == null )
            {
                return this.MemberwiseClone();
            }

            // The copied model is wrapped with no storage, and Tag links the model back to its new
            // wrapper.
            GrapeCity.Spreadsheet.Sparkline clone = Model.Clone();
            ExcelSparkline sparkline = new ExcelSparkline( null, clone);
            sparkline.Formula = this.Formula;
            clone.Tag = sparkline;
            return sparkline;
        }

        /// <summary>
        /// Works like Clone, except that the copy is meant for the cell (row, column).
        /// </summary>
        internal ExcelSparkline CloneAt(int row, int column)
        {
            if (Model == null)
            {
                return (ExcelSparkline)this.MemberwiseClone();
            }

            string formula = this.Formula;
            GrapeCity.Spreadsheet.Sparkline clone = Model.Clone();
            ExcelSparkline sparkline = new ExcelSparkline(null, clone);

            // The text is moved only when the target cell differs and the engine uses A1 style.
            // R1C1 text is left unchanged.
            if (row != this.Row || column != this.Column)
            {
                if (Model.Worksheet != null && Model.Worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1 )
                {
                    GrapeCity.Spreadsheet.SparklineDataSource ds = clone.DataRange;
                    if (ds != null) 
                    {
                        // The text is moved from the source cell to the target cell, so its
                        // relative references shift with the copy.
                        ds.Formula = formula = ds.MovedFormula(this.Row, this.Column, row, column);
                    }
                }	     
            }

            sparkline.Formula = formula; 
            clone.Tag = sparkline;
            return sparkline;
        }

        /// <summary>
        /// Returns null for a detached sparkline. Otherwise it converts the model's data-range
        /// reference into a CellRange with the same row, column and counts.
        /// </summary>
        internal FarPoint.Win.Spread.Model.CellRange GetCellRange()
        {
            if (Model == null)
            {
                return null;
            }

            GrapeCity.Spreadsheet.Reference range = Model.DataRange.Reference.Range;
            return new FarPoint.Win.Spread.Model.CellRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
        }
        
        /// <summary>
        /// Gets or sets the formula of the source data.
        /// </summary>
        public string Formula
        {
            get { return this.GetFormulaText(false); }
            // Null or empty text is ignored, and text equal to the current formula changes nothing
            // and raises no events. On an attached model, new text goes through ModifySourceData;
            // otherwise it is stored in _formula. FormulaChanged is raised before PropertyChanged.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    string oldformula = Formula;
                    if (oldformula != value)
                    {
                        if (Model != null && Model.Worksheet != null )
                        {
                            Model.ModifySourceData(value, true);
                        }
                        else
                        {
                            _formula = value;
                        }

                        FireFormulaChanged();
                        FirePropertyChanged("Formula", oldformula, _formula);
                    }
                }
            }
        }

        /// <summary>
        /// The row index of the active cell in the source data.
        /// </summary>
        public override int Row
        {
            get
            {
            	if (Model == null)
            	{
            	    return base.Row;
            	}

                return Model.Row;
            }
            // When attached, the model is moved to the new row and keeps its current column.
            set
            {
            	if (Model != null)
            	{
                    Model.ModifyLocation(value, Model.Column, true);
            	}
            	else
            	{
                    base.Row = value;
            	}
            }
        }

        /// <summary>
        /// The column index of the active cell in the source data.
        /// </summary>
        public override int Column
        {
            get
            {
            	if (Model == null)
            	{
            	    return base.Column;
            	}

                return Model.Column;
            }
            // When attached, the model is moved to the new column and keeps its current row.
            set
            {
            	if (Model != null)
            	{
                    Model.ModifyLocation(Model.Row, value, true);
            	}
            	else
            	{
                    base.Column = value;
            	}
            }
        }

        /// <summary>
        /// A null referenceStyle follows the calculation engine's style. True forces A1 text
        /// resolved against the sparkline's cell, and false forces R1C1 text. Detached sparklines,
        /// or those without a data range, return _formula.
        /// </summary>
        internal string GetFormulaText(bool removeSheetName, bool? referenceStyle = null)
        {
            if (Model != null && Model.Worksheet != null && Model.DataRange != null )
            {
                GrapeCity.Spreadsheet.SparklineDataSource ds = Model.DataRange;
                string formula = ((!referenceStyle.HasValue && Model.Worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1 ) || (referenceStyle.HasValue && referenceStyle.Value == true ))
                    ? ds.GetRefersTo(Model.Row, Model.Column)
                    : ds.RefersToR1C1;

                // The prefix is cut only when the data range is on the sparkline's own storage
                // worksheet. Everything up to and including the first '!' is removed, so
                // "Sheet1!A1:E1" becomes "A1:E1".
                if ( removeSheetName ) 
                {
                    GrapeCity.Spreadsheet.IRange range = ds.RefersToRange(Model.Row, Model.Column);
                    if (range != null && range.Worksheet == Storage.Worksheet) 
                    {
                        int index = formula.IndexOf("!");
                        if (index != -1) 
                        {
                            return formula.Substring(index + 1);
                        }
                    }
                }
                return formula;
            }
            return _formula;
        }

        #region IXmlSerializable
        
        /// <summary>
        /// Serializes a <see cref="FarPoint.Win.Spread.ExcelSparkline"/> object.
        /// </summary>
        /// <param name="w">The <see cref="System.Xml.XmlTextWriter"/> to serialize the containing data.</param>
        public override bool Serialize(XmlTextWriter w)
        {
            // Numbers are written with the invariant culture so that Deserialize can read them
            // back with XmlConvert.
            w.WriteAttributeString("row", this.Row.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("column", this.Column.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("formula", Formula);
            return true;
        }

        /// <summary>
        /// Deserializes a <see cref="FarPoint.Win.Spread.ExcelSparkline"/> object using a specified <see cref="System.Xml.XmlNodeReader"/>.
        /// </summary>
        /// <param name="r">The <see cref="System.Xml.XmlNodeReader"/> to use deserialize into</param>
        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // The attributes are read in order: row, column, formula. A missing attribute returns
            // false, but any row or column already read stays applied. XmlConvert.ToInt32 throws
            // on text that is not an integer.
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

            // The formula is stored directly in the field, skipping the setter, so no events are
            // raised and no model is updated.
            _formula = r.Value;
            return true;
        }
        #endregion

        /// <summary>
        /// The values must be captured while Model is still set. Once Model is null, the getters
        /// return the local state, and the setters below copy the captured values into it.
        /// </summary>
        internal void DetachFromSheet()
        {
            string formula = Formula;
            int row = Row;
            int column = Column;

            Model = null;
            this.Formula = formula;
            this.Row = row;
            this.Column = column;
        }

        public void ReLoadFormula(RalraNo spread, SheetView ownerSheetView)
        {

        }

        /// <summary>
        /// Represents the method that will handle the FormulaChanged event. 
        /// </summary>
        [field: NonSerialized]
        public event ReloadSheetCellRangeEventHandler FormulaChanged;

        /// <summary>
        /// Raises FormulaChanged only if it has subscribers.
        /// </summary>
        internal virtual void OnFormulaChanged(ReloadSheetCellRangeFormulaEventArgs e) 
        {
            if (FormulaChanged != null) 
            {
                FormulaChanged(this, e);
            }
        }

        /// <summary>
        /// Wraps this sparkline in the event arguments and raises the event through the overridable
        /// OnFormulaChanged.
        /// </summary>
        protected internal virtual void FireFormulaChanged() 
        {
            OnFormulaChanged(new ReloadSheetCellRangeFormulaEventArgs(this));
        }

        #region IDisposable

        public void Dispose()
        {
          
        }
        #endregion IDisposable
    }
}
