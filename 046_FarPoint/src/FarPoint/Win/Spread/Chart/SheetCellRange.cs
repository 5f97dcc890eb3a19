/*
 * Ties a block of cells to one sheet, which is held either as a live SheetView or only as its
 * name. The constructors and the SheetName and SheetView setters keep the two in step. Setting a
 * view copies its name. Setting a name looks for a sheet with that name across the current view's
 * spread views, and drops the view when none matches. A Row or Column of -1 stands for the full
 * extent on that axis; ToReference turns it into concrete bounds, and Combine depends on that
 * before merging two adjacent blocks. The range also serves chart segments cell by cell in row
 * order.
 */
namespace FarPoint.Win.Spread.Chart;

using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Xml;

// Represents a range of cells in Spread within in a single sheet.
[TypeConverter(typeof(SheetCellRangeConverter))]
[Serializable()]
[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification="Keeping name for backward compatibility.")]
public class SheetCellRange : CellRange, ISerializable, ISerializeSupport, ISegmentData
{
    /// <summary>
    /// The name is the only sheet identity that survives ISerializable, so a range built or
    /// restored without a view still knows its sheet.
    /// </summary>
    private string _sheetName;
    /// <summary>
    /// Not serialized, so a deserialized range has no view until one is assigned through SheetView.
    /// </summary>
    [NonSerialized]
    private SheetView _sheetView;

    //------------------------------------------------------------------
    //
    //  Public Methods
    //
    //-------------------------------------------------------------------

    // Sets the cell range from an existing FarPoint.Win.Spread.Model.CellRange instance.
    internal void CopyRangeFrom(CellRange cellRange)
    {
        // A null source leaves this range unchanged.
        if (cellRange == null) return;
        Row = cellRange.Row;
        Column = cellRange.Column;
        RowCount = cellRange.RowCount;
        ColumnCount = cellRange.ColumnCount;
    }

    // Gets the cell range with whole rows or columns expanded to the size of the sheet.
    internal SheetCellRange ToReference()
    {
        if (SheetView != null)
        {
            // Example: Row 2, Column -1, RowCount 3 on a sheet with 10 columns gives row 2, column
            // 0, 3 rows, 10 columns. The ColumnCount of a full-column axis is ignored.
            if (Column == -1 || Row == -1)
            {
                bool fullCol = (Column == -1);
                int col = fullCol ? 0 : Column;
                int colCount = fullCol ? SheetView.ColumnCount : ColumnCount;
                bool fullRow = (Row == -1);
                int row = fullRow ? 0 : Row;
                int rowCount = fullRow ? SheetView.RowCount : RowCount;
                return new SheetCellRange(SheetView, row, col, rowCount, colCount);
            }
        }
        // Without a view, or without any -1, this returns the same instance rather than a copy, so
        // changing the result changes this range.
        return this;
    }
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public SheetCellRange() : base(0, 0, 0, 0) { }

    // Creates a SheetCellRange instance with the specified sheet name and coordinates.
    public SheetCellRange(string sheetName, int row, int column, int rowCount, int columnCount)
        : base(row, column, rowCount, columnCount)
    {
        _sheetName = sheetName;
        _sheetView = null;
    }

    // Creates a SheetCellRange instance with the specified sheetView and coordinates.
    public SheetCellRange(SheetView sheetView, int row, int column, int rowCount, int columnCount)
        : base(row, column, rowCount, columnCount)
    {
        _sheetView = sheetView;
        // The name is copied once here and is not re-read from the view afterwards.
        if (_sheetView != null) _sheetName = _sheetView.SheetName;
        else _sheetName = null;
    }
    //-----------------------------------------------------------------
    //
    //  ISerializable Implementation
    //
    //------------------------------------------------------------------

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public SheetCellRange(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        // Only the name is restored here, so the view stays null.
        _sheetName = info.GetString("SheetName");
    }
    
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        GetObjectData(info, context);
        // The name is stored under the same key that the deserializing constructor reads.
        info.AddValue("SheetName", _sheetName);
    }

    //--------------------------------------------------------------
    //
    //  Public Properties
    //
    //---------------------------------------------------------------

    // Gets or sets the name of the sheet.
    public virtual string SheetName
    {
        get { return _sheetName; }
        set
        {
            // Assigning the current name again skips the lookup and keeps the existing view.
            if (_sheetName != value)
            {
                _sheetName = value;
                // A range without a view only records the new name.
                if (_sheetView != null)
                {
                    bool found = false;
                    // Every spread view showing the current sheet is searched, and the first sheet
                    // with a matching name becomes the new view.
                    foreach (SpreadView view in _sheetView.SpreadViews)
                    {
                        foreach (SheetView sheetView in view.Sheets)
                        {
                            if (sheetView.SheetName == value)
                            {
                                _sheetView = sheetView;
                                found = true;
                                break;
                            }
                        }
                        if (found) break;
                    }
                    // With no match, the view is dropped so that it never contradicts the name.
                    if (!found) _sheetView = null;
                }
            }
        }
    }

    // Gets or sets the associated sheet.
    [Browsable(false)]
    public virtual SheetView SheetView
    {
        get { return _sheetView; }
        set
        {
            if (_sheetView != value)
            {
                _sheetView = value;
                // Assigning null clears the name as well.
                _sheetName = value == null ? null : value.SheetName;
            }
        }
    }

    // Combine cell ranges.
    [Browsable(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public SheetCellRange Combine(SheetCellRange cellRange)
    {
        // Both ranges must refer to the same view object and the same name, or they cannot be
        // merged and null is returned.
        if (cellRange == null || _sheetView != cellRange._sheetView || _sheetName != cellRange._sheetName)
        {
            return null;
        }

        // The flags are read before any expansion so that the result can be marked as full on the
        // same axes again.
        bool fullCol = Column == -1;
        bool fullRow = Row == -1;
        if (_sheetView != null)
        {
            // A copy of this range is expanded to the full sheet extent and combined, so this
            // instance keeps its -1 Row or Column.
            if (Row == -1 || Column == -1)
            {
                SheetCellRange expanded = ToReference();
                expanded._sheetName = _sheetName;
                // The expanded copy has no -1 left, so this recursive call goes straight to the
                // merge steps below.
                SheetCellRange combined = expanded.Combine(cellRange);
                if (combined != null && fullCol)
                {
                    combined.Column = combined.ColumnCount = -1;
                }
                if (combined != null && fullRow)
                {
                    combined.Row = combined.RowCount = -1;
                }
                return combined;
            }
        }

        // The argument is expanded too, so its -1 markers are compared as concrete bounds; without
        // a view it stays as it is.
        cellRange = cellRange.ToReference();

        SheetCellRange destRange = null;
        SheetCellRange rightRange = null;
        SheetCellRange leftRange = null;
        // If the columns differ, the rows must match exactly and the blocks join side by side;
        // otherwise they join top to bottom. Example: Column 0 with 3 columns plus Column 3 with 2
        // columns on the same rows gives Column 0 with 5 columns.
        if (Column != cellRange.Column || ColumnCount != cellRange.ColumnCount)
        {
            if (Row != cellRange.Row || RowCount != cellRange.RowCount)
            {
                return null;
            }
            if (Column < cellRange.Column)
            {
                leftRange = this;
                rightRange = cellRange;
            }
            else
            {
                leftRange = cellRange;
                rightRange = this;
            }
            // The blocks must touch exactly; a gap or an overlap returns null.
            if (leftRange.Column + leftRange.ColumnCount != rightRange.Column)
            {
                return null;
            }
            destRange = new SheetCellRange(_sheetView, Row, leftRange.Column, RowCount, leftRange.ColumnCount + rightRange.ColumnCount);
        }
        else
        {
            // Two identical ranges take this path and fail the adjacency test below unless
            // RowCount is 0.
            if (Row < cellRange.Row)
            {
                leftRange = this;
                rightRange = cellRange;
            }
            else
            {
                leftRange = cellRange;
                rightRange = this;
            }
            if (leftRange.Row + leftRange.RowCount != rightRange.Row)
            {
                return null;
            }
            destRange = new SheetCellRange(_sheetView, leftRange.Row, Column, leftRange.RowCount + rightRange.RowCount, ColumnCount);
        }
        // The constructor sets a null name when there is no view, so the name is put back here.
        if (destRange._sheetView == null) destRange._sheetName = _sheetName;
        if (fullCol)
        {
            destRange.Column = destRange.ColumnCount = -1;
        }
        if (fullRow)
        {
            destRange.Row = destRange.RowCount = -1;
        }

        return destRange;
    }

    //--------------------------------------------------------------------
    //
    //  Public Operators
    //
    //--------------------------------------------------------------------

    public static bool operator ==(SheetCellRange obj1, SheetCellRange obj2)
    {
        // Casting to object keeps these null checks from calling this operator again.
        bool isNull1 = (object)obj1 == null;
        bool isNull2 = (object)obj2 == null;
        if (isNull1 && isNull2) return true;
        if ((isNull1 && !isNull2) || (!isNull1 && isNull2)) return false;
        return obj1.Equals(obj2);
    }

    public static bool operator !=(SheetCellRange obj1, SheetCellRange obj2)
    {
        return !(obj1 == obj2);
    }

    public override bool Equals(object item)
    {
        SheetCellRange cellRange = item as SheetCellRange;
        if ((object)cellRange == null) return false;
        // View and name must both match before the base class compares coordinates.
        if (cellRange._sheetView != _sheetView || cellRange._sheetName != _sheetName) return false;
        return base.Equals(item);
    }

    public override int GetHashCode()
    {
        // Equal ranges share view, name and coordinates, so they produce the same text and
        // therefore the same hash.
        return ToString().GetHashCode();
    }

    public override string ToString()
    {
        // A grouped model is unwrapped to its target model, which is passed on only if it supports
        // names.
        object dataModel = (SheetView == null ? null : SheetView.DataModel);
        if (dataModel is IGroupSupport) dataModel = ((IGroupSupport)dataModel).TargetModel;
        if (!(dataModel is INameSupport)) dataModel = null;

        ExternalRangeExpression exp = new ExternalRangeExpression(dataModel, Row, Column, RowCount, ColumnCount);
        FarPoint.Win.Spread.Model.Parser parser = FarPoint.Win.Spread.Model.Parser.LocalSupport;
        if (SheetView != null)
        {
            // With a view, the text follows the sheet's R1C1 or A1 style, and every "$?" is
            // removed.
            return parser.Unparse(exp, 0, 0, SheetView.ReferenceStyle == ReferenceStyle.R1C1).Replace("$?", string.Empty);
        }
        else
        {
            // Without a view, the stored name is placed directly before the A1 text, with no
            // separator added here.
            return _sheetName + parser.Unparse(exp, 0, 0, false);
        }
    }

    [Browsable(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public SheetCellRange Clone()
    {
        // The copy is bound to the same view and carries the name, so a range that holds only a
        // name and no view keeps it.
        SheetCellRange copy = new SheetCellRange(_sheetView, Row, Column, RowCount, ColumnCount);
        copy._sheetName = _sheetName;
        return copy;
    }
    #region ISerializeSupport Members

    bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
    {
        CellRangeConverter cellRangeConverter = new CellRangeConverter();
        // The range is written as the converter's string form, as element text.
        writer.WriteString(cellRangeConverter.ConvertToString(this));
        return true;
    }

    bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
    {
        string xml = reader.ReadString();
        CellRangeConverter cellRangeConverter = new CellRangeConverter();
        // The parsed range is copied into this instance. The name goes through the SheetName
        // setter, so a range that already has a view rebinds to the matching sheet.
        SheetCellRange range = (SheetCellRange)cellRangeConverter.ConvertFromString(xml);
        Row = range.Row;
        Column = range.Column;
        RowCount = range.RowCount;
        ColumnCount = range.ColumnCount;
        SheetName = range._sheetName;
        return true;
    }

    #endregion

    #region ISegmentData Members

    /// <summary>The number of cells of the range.</summary>
    int ISegmentData.Count
    {
        // Negative counts, such as the -1 markers, count as zero. Example: RowCount 3 and
        // ColumnCount -1 give 0 cells.
        get { return Math.Max(0, RowCount) * Math.Max(0, ColumnCount); }
    }

    /// <summary>The value of the cell at the index, counting row by row; null without a sheet.</summary>
    object ISegmentData.GetValue(int index)
    {
        // Returning null for a non-positive column count also keeps the division below from
        // dividing by zero.
        if (_sheetView == null || ColumnCount <= 0)
        {
            return null;
        }
        // Cells are numbered row by row. Example: with ColumnCount 4, index 6 maps to Row + 1 and
        // Column + 2.
        return _sheetView.GetValue(Row + index / ColumnCount, Column + index % ColumnCount);
    }

    /// <summary>Cell changes reach charts through their data fields, so the range raises no event of its own.</summary>
    event SegmentDataChangedEventHandler ISegmentData.DataChanged
    {
        // Handlers are accepted and then discarded.
        add { }
        remove { }
    }

    #endregion
}
