using System;
using System.Collections;
using System.ComponentModel;

namespace FarPoint.Web.Spread
{
	#region Columns

	/// <summary>
	/// Encapsulates a collection of <see cref="FarPoint.Web.Spread.Column"/> objects.
	/// </summary>
	/// <example>
	/// <code>
	/// // Set properties for the 10th column to a fixed width of 80 pixels in column header using a <see cref="System.Drawing.Color"/> object to represent the color white for the foreground.
	/// SheetView1.Columns[10].ColumnHeader.Width = Unit.Pixel(80);
	/// SheetView1.Columns[10].ColumnHeader.ForeColor = Color.White;
	/// </code>
	/// <code>
	/// // Set properties for the 10th column  to a fixed width of 80 pixels using a <see cref="System.Drawing.Color"/> object to represent the color white for the foreground.
	/// Column c = SheetView1.Columns[10];
	/// c.Width = Unit.Pixel(80);
	/// c.ForeColor = Color.White;
	/// </code>
  /// <code>
  /// ' Set properties for the 10th column to a fixed width of 80 pixels using a <see cref="System.Drawing.Color"/> object to represent the color white for the foreground.
  /// Dim c as Column
  /// c = SheetView1.Columns(10)
  /// c.Width = Unit.Pixel(80)
  /// c.ForeColor = Color.White
  /// </code>
  /// </example>
  /// <remarks>Each SheetView object contains a Columns collection that represents the columns in the sheet. Each <see cref="FarPoint.Web.Spread.Column"/> object in the Columns collection can have unique format, data type, and cell type properties. You can add or remove <see cref="FarPoint.Web.Spread.Column"/> objects using the Add and Remove methods for <see cref="FarPoint.Web.Spread.SheetView"/> objects.</remarks>
  public class Columns : IList
  {
    private SheetView sheetView;
    private bool rowheader;
    private bool columnheader;
    private bool sheetCorner;
    private bool columnFooter;
    private DefaultColumn defaultcolumn;

    internal Columns(SheetView sheetView, bool rowheader, bool columnheader, bool corner, bool columnFooter)
    {
      this.sheetView = sheetView;
      this.rowheader = rowheader;
      this.columnheader = columnheader;
      this.sheetCorner = corner;
      this.columnFooter = columnFooter;
    }

    private Model.ISheetDataModel GetDataModel()
    {
      Model.ISheetDataModel model;
      // The flags are checked in a fixed order (row header, column header, corner, footer), so if
      // more than one is set, the first match decides the model. When no flag is set, the sheet's
      // data model is used.
      if (rowheader)
      {
        model = sheetView.RowHeaderDataModel;
      }
      else if (columnheader)
      {
        model = sheetView.ColumnHeaderDataModel;
      }
      else if (sheetCorner)
      {
        model = sheetView.SheetCornerDataModel;
      }
      else if (columnFooter)
      {
        return sheetView.ColumnFooterDataModel;
      }
      else
      {
        model = sheetView.DataModel;
      }
      return model;
    }

    /// <summary>
    /// Gets a <see cref="FarPoint.Web.Spread.Column"/> object from the collection. (Specific for -1)
    /// </summary>
    /// <example>
    /// <code>
    /// // Set the width to 150 pixels for column 0 (the first column).
    /// SheetView1.Columns[0].Width = Unit.Pixel(150);
    /// </code>
    /// </example>
    public Column this[int column]
    {
      get
      {
        Model.ISheetDataModel model = GetDataModel();
        // An index of -1 is accepted, so this getter can return the default-column placeholder as
        // well as real columns 0 to ColumnCount - 1. A null model or any other index throws.
        if (model != null && -1 <= column && column < (int)(model.ColumnCount))
        {
          // A new Column object is built on every access, so two reads of the same index return
          // different instances.
          return new Column(sheetView, column, rowheader, columnheader, sheetCorner, columnFooter);
        }
        throw new IndexOutOfRangeException("Invalid column index: " + column.ToString());
      }
    }

    /// <summary>
    /// Gets a <see cref="FarPoint.Web.Spread.Column"/> object for a range of columns.
    /// </summary>
    public Column this[int column, int column2]
    {
      get
      {
        Model.ISheetDataModel model = GetDataModel();
        if (model != null)
        {
          int colCount = (int)model.ColumnCount;
          // The first index may be -1, but column2 must lie between column and ColumnCount - 1.
          // For example, with 5 columns, [1, 4] is valid, while [3, 2] and [0, 5] throw.
          if (model != null && -1 <= column && column < colCount && column <= column2 && column2 < colCount)
          {
            return new Column(sheetView, column, column2, rowheader, columnheader, sheetCorner, columnFooter);
          }
        }
        throw new IndexOutOfRangeException("Invalid column index: " + column.ToString() + " or " + column2.ToString());
      }
    }

    /// <summary>
    /// Gets or sets the number of <see cref="FarPoint.Web.Spread.Column"/> objects in the collection.
    /// </summary>
    /// <value>An integer value representing the number of column objects.</value>
    /// <remarks>This property is used to obtain a count of the number of columns in the sheet.</remarks>
    [
    FpDescription("Columns.Count"),
    DefaultValue(500)
    ]
    public int Count
    {
      get
      {
        Model.ISheetDataModel model = GetDataModel();
        if (model != null)
        {
          return (int)model.ColumnCount;
        }
        // A missing data model reads as an empty collection rather than throwing.
        return 0;
      }
      set
      {
        Model.ISheetDataModel model;
        // Header and footer collections set the count on the sheet's own data model rather than on
        // their own model. Reading Count still goes through GetDataModel.
        if (columnheader || columnFooter)
        {
          model = sheetView.DataModel;
        }
        else
        {
          model = GetDataModel();
        }
        // Negative values and Int32.MaxValue are ignored silently, as is a null model. The setter
        // never throws.
        if (model != null && value >= 0 && value < Int32.MaxValue)
        {
          model.ColumnCount = value;
        }
      }
    }

    /// <summary>
    /// Gets a <see cref="FarPoint.Web.Spread.Columns.DefaultColumn"/> object for the default column (-1).
    /// </summary>
    [
    Description("Gets a DefaultColumn object for the default column (-1)."),
    TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
    ]
    public DefaultColumn Default
    {
      get
      {
        // The placeholder is created on first use and then cached, so every later read returns the
        // same DefaultColumn, bound to index -1.
        if (defaultcolumn == null)
        {
          defaultcolumn = new DefaultColumn(sheetView, rowheader, columnheader, -1, sheetCorner, columnFooter);
        }
        return defaultcolumn;
      }
    }

    /// <summary>
    /// Gets the owner object of the collection.
    /// </summary>
    [Browsable(false)]
    public object Parent
    {
      // The owner is checked in the same flag order as GetDataModel, and falls back to the sheet
      // itself.
      get
      {
        if (rowheader)
        {
          return sheetView.RowHeader;
        }
        if (columnheader)
        {
          return	sheetView.ColumnHeader;
        }
        if (sheetCorner)
        {
          return	sheetView.SheetCorner;
        }
        if (columnFooter)
        {
          return	sheetView.ColumnFooter;
        }
        return sheetView;
      }
    }

    /// <summary>
    /// Creates new <see cref="FarPoint.Web.Spread.Column"/> objects and adds them to the collection at the specified position.
    /// </summary>
    /// <param name="index">Specifies where the first new <see cref="FarPoint.Web.Spread.Column"/> object is added to the collection.</param>
    /// <param name="count">Specifies the number of <see cref="FarPoint.Web.Spread.Column"/> objects to add.</param>
    /// <example>
    /// <code>
    /// // Adds 10 columns at the 10th position in the sheet.
    /// SheetView1.Columns.Add(10, 10);
    /// </code>
    /// </example>
    public void Add(int index, int count)
    {
      Model.ISheetDataModel model = GetDataModel() ;
      // Models without IRangeSupport make Add a silent no-op.
      if (model is Model.IRangeSupport)
      {
        ((Model.IRangeSupport)model).AddColumns(index, count);
      }
    }

    /// <summary>
    /// Removes a sequence of <see cref="FarPoint.Web.Spread.Column"/> objects from the collection, starting with the object at the specified position.
    /// </summary>
    /// <param name="index">Specifies the first <see cref="FarPoint.Web.Spread.Column"/> object to remove.</param>
    /// <param name="count">Specifies the number of <see cref="FarPoint.Web.Spread.Column"/> objects to remove.</param>
    /// <example>
    /// <code>
    /// // Removes 10 column objects, starting with the column object at position 10.
    /// SheetView1.Columns.Remove(10, 10);
    /// </code>
    /// </example>
    public void Remove(int index, int count)
    {
      Model.ISheetDataModel model = GetDataModel();
      if (model is Model.IRangeSupport)
      {
        for ( ; count > 0; count--)
        {
          ((Model.IRangeSupport)model).RemoveColumns(sheetView.GetModelColumnFromViewColumn(index), 1);
        }
      }
    }

    #region ICollection Members

    int ICollection.Count
    {
      get { return Count; }
    }

    bool ICollection.IsSynchronized
    {
      get { return false; }
    }

    object ICollection.SyncRoot
    {
      get { return this; }
    }

    void ICollection.CopyTo(Array array, int index)
    {
      int count = Count;
      for (int i = 0; i < count; i++)
      {
        array.SetValue(this[i], index + i);
      }
    }

    #endregion

    #region IList Members

    bool IList.IsFixedSize
    {
      // The list interface reports a fixed size and read-only state. Counts change only through
      // Add(int, int), Remove(int, int) and the Count setter, never through IList edits.
      get { return true; }
    }

    bool IList.IsReadOnly
    {
      get { return true; }
    }

    int IList.Add(Object value)
    {
      // Inserting arbitrary objects through IList is refused. Use Add(index, count) instead.
      throw new InvalidOperationException();
    }

    /// <summary>
    /// Not supported; always throws an <see cref="System.InvalidOperationException"/>.
    /// </summary>
    /// <param name="c">An object containing one or more <see cref="FarPoint.Web.Spread.Column"/> objects.</param>
    public virtual void AddRange(System.Collections.ICollection c)
    {
      throw new InvalidOperationException();
    }

    /// <summary>
    /// Not supported; always throws an <see cref="System.InvalidOperationException"/>.
    /// </summary>
    public virtual void Clear()
    {
      throw new InvalidOperationException();
    }

    bool IList.Contains(Object value)
    {
      int count = Count;
      for (int i = 0; i < count; i++)
      {
        Column column = this[i];
        // Because each this[i] is a fresh object, a match depends entirely on Column.Equals and
        // not on reference identity.
        if (column.Equals(value))
        {
          return true;
        }
      }
      return false;
    }

    int IList.IndexOf(Object value)
    {
      int count = Count;
      for (int i = 0; i < count; i++)
      {
        Column column = this[i];
        if (column.Equals(value))
        {
          return i;
        }
      }
      return -1;
    }

    void IList.Insert(int index, Object value)
    {
      throw new InvalidOperationException();
    }

    void IList.Remove(Object value)
    {
      throw new InvalidOperationException();
    }

    void IList.RemoveAt(int index)
    {
      throw new InvalidOperationException();
    }

    Object IList.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        // Slots cannot be replaced, because each column is a view onto the model rather than a
        // stored object.
        throw new InvalidOperationException();
      }
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      // The enumerator works on a snapshot taken here. Columns added or removed afterwards are not
      // seen, and the snapshot is empty when Count is 0.
      int count = Count;
      Column[] columns = new Column[count];

      for (int i = 0; i < count; i++)
      {
        columns[i] = this[i];
      }

      return columns.GetEnumerator();
    }

    #endregion

    /// <summary>
    /// DefaultColumn sets the properties for the default column (the placeholder column used to set default properties for the sheet). 
    /// </summary>
    /// <remarks>
    /// Used only for design-time support.
    /// </remarks>
    public class DefaultColumn : Column
    {
      /// <summary>
      /// The column index is passed in by the caller. Columns.Default always supplies -1.
      /// </summary>
      internal DefaultColumn(SheetView sheetView, bool rowheader, bool columnheader, int column, bool corner, bool columnFooter) : base(sheetView, column, rowheader, columnheader, corner, columnFooter)
      {}

      /// <summary>
      /// Gets or sets the Formula of the object.
      /// </summary>
      [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
      new public string Formula
      {
        // The placeholder has no formula of its own. Reads give an empty string and writes are
        // discarded.
        get { return String.Empty; }
        set { }
      }

      /// <summary>
      /// Gets or sets the Label of the object.
      /// </summary>
      [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
      new public string Label
      {
        // Writes to the label are discarded, and reads always give an empty string.
        get { return String.Empty; }
        set { }
      }

      /// <summary>
      /// Gets or sets the DataField of the object.
      /// </summary>
      [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
      new public string DataField
      {
        // Data binding does not apply to the placeholder, so a set has no effect.
        get { return String.Empty; }
        set { }
      }

      /// <summary>
      /// Gets or sets the AggregationType of the object.
      /// </summary>
      [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
      new public Model.AggregationType AggregationType
      {
        // The placeholder always reports no aggregation, whatever is assigned.
        get { return Model.AggregationType.None; }
        set { }
      }

      /// <summary>
      /// Returns string value of ToString.
      /// </summary>
      /// <returns>Empty string</returns>
      public override string ToString()
      {
        // An empty string here keeps the placeholder from showing any text in designers or lists.
        return String.Empty;
      }
    }
  }
  #endregion   
}
