namespace FarPoint.Win.Spread.Chart
{

using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;

/// <summary>Encapsulates a range and specifies the name of the sheet that contains the range.</summary>
[TypeConverter(typeof(SheetCellRangeConverter))]
[Serializable()]
public class SheetCellRange : CellRange, ISerializable, ISerializeSupport
{
    string sheetName;

    [NonSerialized]
    private SheetView sheetView;

    public virtual string SheetName
    {
        get { return sheetName; }
        set
        {
            // Changing the name also rebinds the range to the sheet with that name, searching
            // every SpreadView that shares the current sheet. If no sheet matches, the range keeps
            // only the name and becomes detached. A detached range is never rebound here.
            if (sheetName != value)
	            {
	            sheetName = value;
	            if (sheetView != null)
		            {
		            bool found = false;
		            foreach (SpreadView spreadView in sheetView.SpreadViews)
			            {
			            foreach (SheetView sheet in spreadView.Sheets)
				            {
				            if (sheet.SheetName == value)
					            {
					            sheetView = sheet;
					            found = true;
					            break;
					            }
				            }
			            if (found)
				            {
				            break;
				            }
			            }
		            if (!found)
			            {
			            sheetView = null;
			            }
		            }
	            }
        }
    }

    [Browsable(false)]
    public virtual SheetView SheetView
    {
        get { return sheetView; }
        set
        {
            // The name is kept in step with the sheet, so a null sheet also clears the name.
            if (sheetView != value)
	            {
	            sheetView = value;
	            sheetName = value == null ? (string)null : value.SheetName;
	            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public SheetCellRange Combine(SheetCellRange cellRange)
    {
        // Two ranges can merge only when both point at the same SheetView instance and carry the
        // same sheet name; otherwise the result is null rather than an exception.
        if (cellRange == null || sheetView != cellRange.sheetView || sheetName != cellRange.sheetName)
        {
            return null;
        }

        // Whether this range was whole-row or whole-column is captured before the expansion
        // below, so the -1 markers can be put back on the result.
        bool bColumnWholeRow = this.Column == -1;
        bool bRowWholeColumn = this.Row == -1;

        // A -1 in Row or Column means the range spans every row or column. When a sheet is
        // attached, a copy of this instance is expanded to the sheet's full size and combined, so
        // the numeric comparisons below work and this instance is left as it is.
        if (sheetView != null)
	        {
	        if (this.Row == -1 || this.Column == -1)
		        {
		        SheetCellRange expanded = ToReference();
		        expanded.sheetName = sheetName;
		        SheetCellRange combined = expanded.Combine(cellRange);
		        if (combined != null && bColumnWholeRow)
			        {
			        combined.Column = combined.ColumnCount = -1;
			        }
		        if (combined != null && bRowWholeColumn)
			        {
			        combined.Row = combined.RowCount = -1;
			        }
		        return combined;
		        }
	        }

        // The other range gets the same expansion through ToReference, which returns a new object,
        // so the caller's argument is left as it is.
        cellRange = cellRange.ToReference();
        SheetCellRange combinedRange = null;
        SheetCellRange rangeA = null;
        SheetCellRange rangeB = null;
        // Ranges that differ in columns must share exactly the same rows and sit side by side.
        // Otherwise they share the same columns and must sit one above the other. Any other layout
        // returns null.
        if (this.Column != cellRange.Column || ColumnCount != cellRange.ColumnCount)
        {
            if (this.Row != cellRange.Row || RowCount != cellRange.RowCount)
            {
                return null;
            }

            if (this.Column < cellRange.Column)
            {
                rangeA = this;
                rangeB = cellRange;
            }
            else
            {
                rangeA = cellRange;
                rangeB = this;
            }

            // The left range must end exactly where the right one starts. For example, Column 2
            // with ColumnCount 3 meets Column 5, giving Column 2 with ColumnCount 5. A gap or an
            // overlap returns null.
            if (rangeA.Column + rangeA.ColumnCount != rangeB.Column)
            {
                return null;
            }

            combinedRange = new SheetCellRange(sheetView, this.Row, rangeA.Column, RowCount, rangeA.ColumnCount + rangeB.ColumnCount);
        }
        else
        {
            if (this.Row < cellRange.Row)
            {
                rangeA = this;
                rangeB = cellRange;
            }
            else
            {
                rangeA = cellRange;
                rangeB = this;
            }

            // The upper range must end exactly where the lower one starts. For example, Row 4 with
            // RowCount 2 plus Row 6 with RowCount 3 gives Row 4 with RowCount 5.
            if (rangeA.Row + rangeA.RowCount != rangeB.Row)
            {
                return null;
            }

            combinedRange = new SheetCellRange(sheetView, rangeA.Row, this.Column, rangeA.RowCount + rangeB.RowCount, ColumnCount);
        }

        // The constructor takes its name from the sheet, which is null when detached, so the
        // detached name is copied over here.
        if (combinedRange.sheetView == null)
        {
            combinedRange.sheetName = sheetName;
        }

        // A whole-row or whole-column range that was expanded above is returned with its -1
        // markers restored.
        if (bColumnWholeRow)
        {
            combinedRange.Column = combinedRange.ColumnCount = -1;
        }

        if (bRowWholeColumn)
        {
            combinedRange.Row = combinedRange.RowCount = -1;
        }

        return combinedRange;
    }

    /// <summary>Determines whether two specified SheetCellRange objects have the same value.</summary>
    /// <param name="obj1">The first SheetCellRange object to compare, or null.</param>
    /// <param name="obj2">The second SheetCellRange object to compare, or null.</param>
    /// <returns>true if the objects have the same value or if both objects are null; otherwise, false.</returns>
    /// <example>This example determines whether two SheetCellRange objects refer to the same range.
    /// <code>
    /// SheetCellRange range1 = new SheetCellRange("sheetname", 0, 0, 3, 5);
    /// SheetCellRange range2 = new SheetCellRange("sheetname", 7, 3, 6, 7);
    /// bool doRangesEqual = SheetCellRange.Equals(range1, range2);
    /// </code>
    /// </example>
    public static bool operator ==(SheetCellRange obj1, SheetCellRange obj2)
    {
        bool isNull1 = (object)obj1 == null;
        bool isNull2 = (object)obj2 == null;

        if (isNull1 && isNull2)
        {
            return true;
        }

        if ((isNull1 && !isNull2) || (!isNull1 && isNull2))
        {
            return false;
        }

        return obj1.Equals(obj2);
    }

    /// <summary>Determines whether two specified SheetCellRange objects have different values.</summary>
    /// <param name="obj1">The first SheetCellRange object to compare, or null reference ( Nothing in Visual Basic).</param>
    /// <param name="obj2">The second SheetCellRange object to compare, or null reference ( Nothing in Visual Basic).</param>
    /// <returns>true if the object have different values; false if the objects are equal or if both objects are null references ( Nothing).</returns>
    /// <example>This example determines whether two SheetCellRange objects refer to different ranges.
    /// <code>
    /// SheetCellRange range1 = new SheetCellRange("sheetname", 0, 0, 3, 5);
    /// SheetCellRange range2 = new SheetCellRange("sheetname", 7, 3, 6, 7);
    /// bool doRangesDiffer = range1 != range2;
    /// </code>
    /// </example>
    public static bool operator !=(SheetCellRange obj1, SheetCellRange obj2)
    {
        return !(obj1 == obj2);
    }

    /// <summary>Determines whether the specified object is equal to the current object.</summary>
    /// <param name="item">The SheetCellRange object to compare with the current object.</param>
    /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
    public override bool Equals(object item)
    {
        SheetCellRange cellRange = item as SheetCellRange;
        // Sheets are compared by reference and names by ordinal string equality; the bounds
        // comparison is left to CellRange.
        if ((object)cellRange == null || cellRange.sheetView != sheetView || cellRange.sheetName != sheetName)
        {
            return false;
        }

        return base.Equals(item);
    }

    /// <summary>Returns the hash code for this SheetCellRange instance.</summary>
    /// <returns>A 32-bit signed integer hash code.</returns>
    public override int GetHashCode()
    {
        // The hash comes from the reference text, so ranges that Equals treats as equal produce
        // the same text and the same hash.
        return ToString().GetHashCode();
    }

    /// <summary>Returns a string that represents the current SheetCellRange.</summary>
    /// <returns>A string that represents the current SheetCellRange.</returns>
    public override string ToString()
    {
        // A grouped model is replaced by its target model. A model without name support is passed
        // as null, so the reference text carries no sheet qualifier from the model.
        object dataModel = SheetView == null ? (object)null : SheetView.DataModel;
        
        if (dataModel is IGroupSupport)
            {
            dataModel = ((IGroupSupport)dataModel).TargetModel;
            }

        if (!(dataModel is INameSupport))
            {
            dataModel = null;
            }

        var reference = new FarPoint.CalcEngine.ExternalRangeExpression(dataModel, Row, Column, RowCount, ColumnCount);
        var parser = FarPoint.Win.Spread.Model.Parser.LocalSupport;
        if (SheetView != null)
            {
            // An attached range follows the sheet's reference style, either A1 or R1C1, and has
            // "$?" stripped from the text.
            return parser.Unparse(reference, 0, 0, SheetView.ReferenceStyle == ReferenceStyle.R1C1).Replace("$?", string.Empty);
            }
        else
            {
            // A detached range always uses A1 style, with the stored name placed in front. A null
            // name adds nothing.
            return sheetName + parser.Unparse(reference, 0, 0, false);
            }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public SheetCellRange Clone()
    {
        // The copy is built from the sheet and carries the stored name, so a detached range keeps it.
        SheetCellRange copy = new SheetCellRange(sheetView, this.Row, this.Column, RowCount, ColumnCount);
        copy.sheetName = sheetName;
        return copy;
    }

    /// <summary>Initializes a new instance of the SheetCellRange class.</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public SheetCellRange()
        : base(0, 0, 0, 0)
    {
    }

    /// <summary>Initializes a new instance of the SheetCellRange class.</summary>
    /// <param name="sheetView">The sheet view containing the range.</param>
    /// <param name="row">The starting row index of the range.</param>
    /// <param name="column">The starting column index of the range.</param>
    /// <param name="rowCount">The number of rows in the range.</param>
    /// <param name="columnCount">The number of columns in the range.</param>
    public SheetCellRange(SheetView sheetView, int row, int column, int rowCount, int columnCount)
        : base(row, column, rowCount, columnCount)
    {
        this.sheetView = sheetView;
        if (this.sheetView != null)
            {
            sheetName = this.sheetView.SheetName;
            }
        else
            {
            sheetName = (string)null;
            }
    }

    /// <summary>Initializes a new instance of the SheetCellRange class.</summary>
    /// <param name="sheetName">The name of the sheet containing the range.</param>
    /// <param name="row">The starting row index of the range.</param>
    /// <param name="column">The starting column index of the range.</param>
    /// <param name="rowCount">The number of rows in the range.</param>
    /// <param name="columnCount">The number of columns in the range.</param>
    public SheetCellRange(string sheetName, int row, int column, int rowCount, int columnCount)
        : base(row, column, rowCount, columnCount)
    {
        this.sheetName = sheetName;
        // With no sheet attached, the SheetName setter cannot rebind this range until a SheetView
        // is assigned.
        sheetView = null;
    }

    /// <summary>Constructor for inherited classes.</summary>
    /// <param name="info">serialization info</param>
    /// <param name="context">serialization context</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public SheetCellRange(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
        // Only the name is restored because the sheet field is not serialized, so a deserialized
        // range is always detached.
        sheetName = info.GetString("SheetName");
    }

    /// <summary>Populates a SerializationInfo with the data needed to serialize the target object.</summary>
    /// <param name="info">The SerializationInfo to populate with data.</param>
    /// <param name="context">The destination (see StreamingContext) for this serialization.</param>
    void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        GetObjectData(info, context);
        info.AddValue("SheetName", this.sheetName);
    }

		/// <summary>
		/// A null source leaves the bounds unchanged.
		/// </summary>
		internal void CopyBoundsFrom(CellRange range) 
				{
					if (range == null) 
				            {
							return;
				            }
						this.Row    = range.Row;
						this.Column = range.Column;
						this.RowCount = range.RowCount;
						this.ColumnCount = range.ColumnCount;
					}

		/// <summary>
		/// This expands -1 markers into full sheet bounds on a new instance. Without a sheet, or
		/// with no -1 markers, the same instance is returned.
		/// </summary>
		internal SheetCellRange ToReference()
				{
					if (this.SheetView != null)
				            {
						if (this.Column == -1 || this.Row == -1)
					            {
						bool bColumnIsMinusOne = this.Column == -1;
						int column      = bColumnIsMinusOne ? 0 : this.Column;
						int columnCount = bColumnIsMinusOne ? this.SheetView.ColumnCount : this.ColumnCount;

						bool bRowIsMinusOne = this.Row == -1;
						int row      = bRowIsMinusOne ? 0 : this.Row;
						int rowCount = bRowIsMinusOne ? this.SheetView.RowCount : this.RowCount;

						return new SheetCellRange(this.SheetView, row, column, rowCount, columnCount);
					            }
				            }
				return this;
				}

			/// <summary>
			/// Serializes properties for SheetCellRange to the specified XmlTextWriter object. 
			/// </summary>
			/// <param name="writer"> The XmlTextWriter to which to write properties serialized. </param>
			/// <returns>
			/// true if success; otherwise false. 
			/// </returns>
		bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
			{
				CellRangeConverter converter = new CellRangeConverter();
				// Only the reference text is written, in the format CellRangeConverter produces.
				writer.WriteString(converter.ConvertToString (this));
				return true; 
			}

			/// <summary>
			/// Reads the properties serialized for SheetCellRange from the XmlNodeReader and sets the property values. 
			/// </summary>
			/// <param name="reader"> The XmlNodeReader from which to read serialized properties for the object. </param>
			/// <returns>
			/// true if success otherwise false. 
			/// </returns>
		bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
			{
		        string text = reader.ReadString();
		        FarPoint.Win.Spread.Model.CellRangeConverter converter  = new FarPoint.Win.Spread.Model.CellRangeConverter();
		        FarPoint.Win.Spread.Chart.SheetCellRange range = ( FarPoint.Win.Spread.Chart.SheetCellRange) converter.ConvertFromString (text);
		        this.Row    = range.Row;
		        this.Column = range.Column;
		        this.RowCount = range.RowCount;
		        this.ColumnCount = range.ColumnCount;
		        // The name is assigned through the property, so an attached range is rebound to
		        // the matching sheet or detached if none matches.
		        this.SheetName = range.sheetName;
				return true;
			}
}
}
