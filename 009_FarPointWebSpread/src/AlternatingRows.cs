/*
 * Exposes the alternating-row styles of one region of a SheetView as a read-only list whose items
 * are created on demand. The region is the row header, column header, sheet corner, column footer
 * or data area. AlternatingRows holds no styles itself: each access picks a style model from the
 * region flags, and the number of styles is that model's AltRowCount. Each AlternatingRow is a
 * small handle (sheet, index, region flags). Its getters copy the direct style for its index out
 * of the model into a cached StyleInfo, and its setters change that copy and write it back.
 * Equality compares the handle fields, so separately created handles for the same slot are equal.
 */
namespace FarPoint.Web.Spread;

using System;
using System.Web;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using System.Web.UI;
using System.Web.UI.WebControls;

using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;
using FarPoint.Web.Spread.Editor;

public class AlternatingRows : IList
{
	/// <summary>
	/// Only one region flag is meant to be set; if several are true, the order checked in
	/// GetStyleModel decides, and all false means the data area.
	/// </summary>
	private SheetView sheetView;
	private bool rowheader;
	private bool columnheader;
	private bool sheetCorner;
	private bool columnFooter;

	internal AlternatingRows(SheetView sheetView, bool rowheader, bool columnheader, bool corner, bool columnFooter)
	{
		this.sheetView = sheetView;
		this.rowheader = rowheader;
		this.columnheader = columnheader;
		this.sheetCorner = corner;
		this.columnFooter = columnFooter;
	}

	/// <summary>
	/// Checks the flags in a fixed order and the first true one wins, so rowheader beats
	/// columnheader and so on; with none set the sheet's main StyleModel is used. The result may be
	/// null, which every caller checks before use.
	/// </summary>
	private ISheetStyleModel GetStyleModel()
	{
        ISheetStyleModel model;
		if ( rowheader )
			model = sheetView.RowHeaderStyleModel;
		else if ( columnheader )
			model = sheetView.ColumnHeaderStyleModel;
		else if ( sheetCorner)
			model = sheetView.SheetCornerStyleModel;
		else if ( columnFooter)
			model = sheetView.ColumnFooterStyleModel;
		else
			model = sheetView.StyleModel;
		
		return model;
	}

	/// <summary>
	/// Returns a new handle on each call rather than a stored item. The valid range is 0 to
	/// AltRowCount - 1; with AltRowCount 2, index 2 or a null model throws
	/// IndexOutOfRangeException.
	/// </summary>
	public AlternatingRow this[int index]
	{
		get
		{
			ISheetStyleModel model = GetStyleModel();

			if (model != null && 0 <= index && index < model.AltRowCount)
				return new AlternatingRow(sheetView, index, rowheader, columnheader, sheetCorner, columnFooter);
			else
				throw new IndexOutOfRangeException("Invalid index: " + index);
		}
	}

	/// <summary>
	/// Reads 0 when the region has no style model. The setter ignores negative values and does
	/// nothing without a model, so it is the only way to change the collection's size.
	/// </summary>
	[
	DefaultValue(2),
	Description("Gets or sets the number of alternating row styles in this collection.")
	]
	public int Count
	{
		get
		{
			ISheetStyleModel model = GetStyleModel();

			if (model != null)
				return model.AltRowCount;
			else
				return 0;
		}
		set
		{
			ISheetStyleModel model = GetStyleModel();

			if (model != null && 0 <= value)
				model.AltRowCount = value;
		}
	}

	/// <summary>
	/// Returns the header, corner, footer or sheet object the collection belongs to, not another
	/// collection.
	/// </summary>
	[Browsable(false)]
	public object Parent
	{
		get
		{
			if (rowheader)
				return sheetView.RowHeader;
			else if (columnheader)
				return sheetView.ColumnHeader;
			else if (sheetCorner)
				return sheetView.SheetCorner;
			else if (columnFooter)
				return sheetView.ColumnFooter;
			else
				return sheetView;
		}
	}

	#region ICollection interfaces

	int ICollection.Count
	{
		get
		{
			return this.Count;
		}
	}

	bool ICollection.IsSynchronized 
	{
		get { return false; }
	}
     
	object ICollection.SyncRoot
	{
		get { return this; }
	}
        
	/// <summary>
	/// Does no bounds check of its own; if the array is too short, Array.SetValue throws partway
	/// through the copy.
	/// </summary>
	void ICollection.CopyTo(Array array, int index)
	{
		int count = this.Count;

		for (int i = 0; i < count; i ++)
			array.SetValue(this[i], index + i);
	}
        
	#endregion
        
	#region IList interfaces

	/// <summary>
	/// Structural edits (Add, Insert, Remove, Clear, indexer set) all throw
	/// InvalidOperationException.
	/// </summary>
	bool IList.IsFixedSize 
	{
		get { return true; }
	}

	bool IList.IsReadOnly 
	{
		get { return true; }
	}

	int IList.Add(object value)
	{
		throw new InvalidOperationException();
	}

	public virtual void AddRange(System.Collections.ICollection c)
	{
		throw new InvalidOperationException();
	}

	public virtual void Clear()
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Relies on AlternatingRow.Equals, so only a handle for the same sheet, region and index
	/// matches; objects of other types never match.
	/// </summary>
	bool IList.Contains(object value)
	{
		int count = Count;

		for (int i = 0; i < count; i ++)
		{
			AlternatingRow row = this[i];

			if (row.Equals(value))
				return true;
		}

		return false;
	}

	int IList.IndexOf(object value)
	{
		int count = Count;

		for (int i = 0; i < count; i ++)
		{
			AlternatingRow row = this[i];

			if (row.Equals(value))
				return i;
		}

		return -1;
	}

	void IList.Insert(int index, object value)
	{
		throw new InvalidOperationException();
	}

	void IList.Remove(object value)
	{
		throw new InvalidOperationException();
	}

	void IList.RemoveAt(int index)
	{
		throw new InvalidOperationException();
	}
    
	object IList.this[int index] 
	{
		get 
		{
			return this[index];
		}
		set 
		{
			throw new InvalidOperationException();
		}
	}
    
	#endregion
    
	#region IEnumerable interfaces
	/// <summary>
	/// Builds the array before returning, so the enumeration is a snapshot and a later change to
	/// Count does not affect it.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator() 
	{
		int count = this.Count;
		AlternatingRow[] array = new AlternatingRow[count];

		for (int i = 0; i < count; i ++)
			array[i] = this[i];

		return array.GetEnumerator();
	}
	#endregion
}

public class AlternatingRow
{
	private SheetView sheetView;
	private int index;
	private bool rowheader;
	private bool columnheader;
	private bool sheetCorner;
	private bool columnFooter;
	/// <summary>
	/// Scratch copy of the style for this index, replaced on each read; it keeps its last value
	/// when the handle becomes invalid.
	/// </summary>
	StyleInfo styleInfo = new StyleInfo();

	internal AlternatingRow(SheetView sheetView, int index, bool rowheader, bool columnheader, bool corner, bool columnFooter)
	{
		this.sheetView = sheetView;
		this.index = index;
		this.rowheader = rowheader;
		this.columnheader = columnheader;
		this.sheetCorner = corner;
		this.columnFooter = columnFooter;
	}
    
	private ISheetStyleModel GetStyleModel()
	{
        ISheetStyleModel model;
		if ( rowheader )
			model = sheetView.RowHeaderStyleModel;
		else if ( columnheader )
			model = sheetView.ColumnHeaderStyleModel;
		else if ( sheetCorner)
			model = sheetView.SheetCornerStyleModel;
		else if ( columnFooter)
			model = sheetView.ColumnFooterStyleModel;
		else
			model = sheetView.StyleModel;
		
		return model;
	}

	/// <summary>
	/// Uses the same bound as the collection indexer. A handle can become invalid after Count
	/// shrinks. Then getters return the last cached value (a default StyleInfo if none was read)
	/// and setters do nothing.
	/// </summary>
	private bool IsValid()
	{
		ISheetStyleModel model = GetStyleModel();

		if (model != null && 0 <= index && index < model.AltRowCount)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Fills a fresh StyleInfo with the model's direct settings for this index. Edits to it reach
	/// the model only through SetStyleInfo.
	/// </summary>
	private void GetStyleInfo()
	{
		ISheetStyleModel model = GetStyleModel();
		styleInfo = new StyleInfo();
		model.GetDirectAltRowInfo(index, styleInfo);
	}

	/// <summary>
	/// Takes whatever object the model returns for this index. If there is none, it first stores an
	/// empty StyleInfo and reads again, so the getters that call this never dereference null. As a
	/// side effect, they create a direct entry for the index.
	/// </summary>
	private void GetStyleInfoObject()
	{
        ISheetStyleModel model = GetStyleModel();
		styleInfo = model.GetDirectAltRowInfo(index, null);

		if (styleInfo == null)
		{
            model.SetDirectAltRowInfo(index, new StyleInfo());
			styleInfo = model.GetDirectAltRowInfo(index, null);
		}
	}

	/// <summary>
	/// Writes the whole cached StyleInfo back, so it must have been refreshed by GetStyleInfo
	/// first, or stale values would overwrite other properties.
	/// </summary>
	private void SetStyleInfo()
	{
        ISheetStyleModel model = GetStyleModel();
		model.SetDirectAltRowInfo(index, styleInfo);
	}

	[Browsable(false)]
	public int Index
	{
		get
		{
			return index;
		}
	}

	[Browsable(false)]
	public AlternatingRows Parent
	{
		get
		{
			if (rowheader)
				return sheetView.RowHeader.AlternatingRows;
			else if (columnheader)
				return sheetView.ColumnHeader.AlternatingRows;
			else if (sheetCorner)
				return sheetView.SheetCorner.AlternatingRows;
			else if (columnFooter)
				return sheetView.ColumnFooter.AlternatingRows;
			else
				return sheetView.AlternatingRows;
		}
	}

	[
	FpDescription("AlternatingRow.StyleName"),
	RefreshProperties(RefreshProperties.All),
	DefaultValue(""),
	TypeConverter(typeof(StyleNameConverter))
	]
	public string StyleName
	{
		get
		{
			ISheetStyleModel model = GetStyleModel();
			
			// Named styles work only when the model implements INamedStyleSupport; otherwise the
			// getter returns an empty string and the setter is ignored.
			if (IsValid() && model is INamedStyleSupport)
				return ((INamedStyleSupport) model).GetDirectAltRowName(index);
			else
				return string.Empty;
		}
		set
		{
			ISheetStyleModel model = GetStyleModel();

			if (IsValid() && model is INamedStyleSupport)
				((INamedStyleSupport) model).SetDirectAltRowName(index, value);
		}
	}

	[
	FpDescription("AlternatingRow.ParentStyleName"),
	TypeConverter(typeof(ParentStyleNameConverter)),
	DefaultValue("")
	]
	public string ParentStyleName
	{
		get
		{
			if (IsValid())
				GetStyleInfo();
			
			return styleInfo.Parent;
		}
		set
		{
			// Read-modify-write: refresh from the model, change one property, then store the whole
			// style. Every setter below follows this order.
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.Parent = value;
				SetStyleInfo();
			}
		}
	}
    
	[
	TypeConverter(typeof(WebColorConverter)),
	FpDescription("AlternatingRow.BackColor")
	]
	public Color BackColor
	{
		get
		{
			if (IsValid())
				GetStyleInfo();
			
			return styleInfo.BackColor;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.BackColor = value;
				SetStyleInfo();
			}
		}
	}
    
	[
	FpDescription("AlternatingRow.ForeColor"),
	TypeConverter(typeof(WebColorConverter))
	]
	public Color ForeColor
	{
		get
		{
			if (IsValid())
				GetStyleInfo();
			
			return styleInfo.ForeColor;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.ForeColor = value;
				SetStyleInfo();
			}
		}
	}
    
	public Border Border
	{
		get
		{
			// Unlike the value-type getters, this goes through GetStyleInfoObject, so reading
			// Border on an index with no direct style creates one.
			if (IsValid())
				GetStyleInfoObject();
			
			return styleInfo.Border;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.Border = value;
				SetStyleInfo();
			}
		}
	}
    
	public Background Background
	{
		get
		{
			if (IsValid())
				GetStyleInfoObject();
			
			return styleInfo.Background;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.Background = value;
				SetStyleInfo();
			}
		}
	}
    
	[
	FpDescription("AlternatingRow.TabStop")
	]
	public bool TabStop
	{
		get
		{
			if (IsValid())
				GetStyleInfoObject();
			
			return styleInfo.TabStop;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.TabStop = value;
				SetStyleInfo();
			}
		}
	}
    
	public Inset Margin
	{
		get
		{
			if (IsValid())
				GetStyleInfoObject();
			
			return styleInfo.Margin;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.Margin = value;
				SetStyleInfo();
			}
		}
	}
    
	public FontInfo Font
	{
		get
		{
			if (IsValid())
				GetStyleInfoObject();
			
			return styleInfo.Font;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				// Clears the font settings in the copy and then takes the values from the given
				// font, rather than assigning the caller's FontInfo object.
				styleInfo.Reset(SheetStyleProperty.Font);
				styleInfo.Font.CopyFrom(value);
				SetStyleInfo();
			}
		}
	}
    
	public HorizontalAlign HorizontalAlign
	{
		get
		{
			if (IsValid())
				GetStyleInfo();
			
			return styleInfo.HorizontalAlign;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.HorizontalAlign = value;
				SetStyleInfo();
			}
		}
	}
    
	public VerticalAlign VerticalAlign
	{
		get
		{
			if (IsValid())
				GetStyleInfo();
			
			return styleInfo.VerticalAlign;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.VerticalAlign = value;
				SetStyleInfo();
			}
		}
	}

	[
	Browsable(false)
	]
	public IEditor Editor
	{
		get
		{
			if (IsValid())
				GetStyleInfoObject();
			
			return styleInfo.Editor;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.Editor = value;
				SetStyleInfo();
			}
		}
	}
	
	[
	Browsable(false)
	]
	public IRenderer Renderer
	{
		get
		{
			if (IsValid())
				GetStyleInfoObject();
			
			return styleInfo.Renderer;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.Renderer = value;
				SetStyleInfo();
			}
		}
	}
	
	[
	Browsable(false)
	]
	public IFormatter Formatter
	{
		get
		{
			if (IsValid())
				GetStyleInfoObject();
			
			return styleInfo.Formatter;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.Formatter = value;
				SetStyleInfo();
			}
		}
	}

	[
	DefaultValue(false),
	FpDescription("AlternatingRow.Locked")
	]
	public bool Locked
	{
		get
		{
			if (IsValid())
				GetStyleInfo();
			
			return styleInfo.Locked;
		}
		set
		{
			if (IsValid())
			{
				GetStyleInfo();
				styleInfo.Locked = value;
				SetStyleInfo();
			}
		}
	}

	[
	NotifyParentProperty(true),
	RefreshProperties(RefreshProperties.All),
	FpDescription("AlternatingRow.CellType"),
	TypeConverter(typeof(DesignTimeCellTypeConverter))
	]
	public ICellType CellType
	{
		get
		{
			if (IsValid())
				GetStyleInfoObject();
			
			return styleInfo.CellType;
		}
		set
		{
			if (IsValid())
			{
				// A cloneable cell type is cloned before storing, so the caller's instance is not
				// the one kept in the style.
				if (value is ICloneable)
					value = (ICellType) ((ICloneable) value).Clone();

				GetStyleInfo();
				styleInfo.CellType = value;
				SetStyleInfo();
			}
		}
	}

	public override bool Equals(object o)
	{
		// Two handles are equal when they point at the same sheet instance, index and region
		// flags; style contents are not compared.
		if (o is AlternatingRow)
		{
			AlternatingRow row = (AlternatingRow) o;

			return (sheetView == row.sheetView
				&& index == row.index
				&& rowheader == row.rowheader
				&& columnheader == row.columnheader
				&& sheetCorner == row.sheetCorner
				&& columnFooter == row.columnFooter);
		}

		return false;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	internal NamedStyleCollection NamedStyles
	{
		get
		{
			return sheetView.NamedStyles;
		}
	}
}
