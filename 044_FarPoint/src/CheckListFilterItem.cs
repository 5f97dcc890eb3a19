/*
 * Implements a checklist filter for one spreadsheet column: it keeps the rows whose cell matches
 * any entry in a list of string or date values, and it can also keep blank rows. Filter walks the
 * sheet's data model row by row, picking the fastest enumeration the model offers, and collects
 * view-row indexes. Serialize and Deserialize write and read the same MultiValuesFilter XML
 * element, with the value list delegated to the collection's own serializer. When the value list
 * is empty, Filter switches to a plain blank or non-blank test, and Label reports that mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

[Serializable]
internal class CheckListFilterItem : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
{
	private bool displayAtTopOfList;

	/// <summary>
	/// Values a cell is tested against, where any match keeps the row; when it is empty, Filter
	/// keeps only blank or only non-blank rows, depending on filterBlank.
	/// </summary>
	private FilterItemValueCollection filterItems;

	/// <summary>
	/// When true, rows with no value, whitespace-only strings, text that displays as blank, or
	/// hidden zeros are also kept.
	/// </summary>
	private bool filterBlank;

	/// <summary>
	/// Never returns null: the collection is created on first read if it is unset.
	/// </summary>
	public FilterItemValueCollection HasWorksheetData
	{
		get
		{
			if (filterItems == null)
			{
				filterItems = new FilterItemValueCollection();
			}
			return filterItems;
		}
	}

	public bool FilterBlank
	{
		get
		{
			return filterBlank;
		}
		set
		{
			filterBlank = value;
		}
	}

	public CheckListFilterItem()
	{
		filterItems = new FilterItemValueCollection();
	}

	public CheckListFilterItem(IEnumerable<FilterItemValue> values)
		: this()
	{
		foreach (FilterItemValue item in values)
		{
			filterItems.Add(item);
		}
	}

	public CheckListFilterItem(FilterItemValue[] values)
		: this()
	{
		foreach (FilterItemValue value in values)
		{
			filterItems.Add(value);
		}
	}

	/// <summary>
	/// A null argument keeps the empty list created by the default constructor.
	/// </summary>
	public CheckListFilterItem(FilterItemValueCollection values)
		: this()
	{
		if (values != null)
		{
			// The passed collection itself is stored rather than copied, so later edits to it
			// change this filter.
			filterItems = values;
		}
	}

	public override bool Equals(object obj)
	{
		// Only another filter of this class can compare equal.
		if (!(obj is CheckListFilterItem) || !base.Equals(obj))
		{
			return false;
		}
		CheckListFilterItem multiValuesFilterItem = (CheckListFilterItem)obj;
		// Value lists are compared by content through ContentEquals, and FilterBlank must match
		// too.
		return FilterBlank == multiValuesFilterItem.FilterBlank && FilterItemValueCollection.ContentEquals(HasWorksheetData, multiValuesFilterItem.HasWorksheetData);
	}

	public override int GetHashCode()
	{
		// Only base state is hashed, so filters differing only in values or FilterBlank share a
		// hash code, which stays consistent with Equals.
		return base.GetHashCode();
	}

	internal override bool IsSpecialItem()
	{
		return true;
	}

	public override bool Deserialize(XmlNodeReader reader)
	{
		bool result = base.Deserialize(reader);
		// An empty element carries no child data, so only the base state is read.
		if (result && !reader.IsEmptyElement)
		{
			bool readNext = true;
			bool inFilter = false;
			bool inDisplayAtTopOfList = false;
			bool inFilterBlank = false;
			bool done = false;
			// Each flag marks which child element's text is next; the loop ends at the closing
			// MultiValuesFilter tag or when the reader runs out of nodes.
			do
			{
				if (readNext)
				{
					if (!reader.Read())
					{
						break;
					}
				}
				else
				{
					readNext = true;
				}
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("MultiValuesFilter"))
					{
						inFilter = true;
					}
					else if (reader.Name.Equals("displayAtTopOfList"))
					{
						inDisplayAtTopOfList = true;
					}
					else if (reader.Name.Equals("filterBlank"))
					{
						inFilterBlank = true;
					}
					else if (reader.Name.Equals("ValueFilterItems"))
					{
						// The collection reads its own child nodes from this position.
						filterItems.Deserialize(reader);
					}
					break;
				case XmlNodeType.Text:
					if (inDisplayAtTopOfList)
					{
						// The text is lowercased because Serialize writes bool.ToString
						// ("True"/"False"), while XmlConvert.ToBoolean accepts only the lowercase
						// forms.
						displayAtTopOfList = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
					}
					else if (inFilterBlank)
					{
						filterBlank = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
					}
					break;
				case XmlNodeType.EndElement:
					if (inFilter && reader.Name.Equals("MultiValuesFilter"))
					{
						done = true;
					}
					else if (inDisplayAtTopOfList && reader.Name.Equals("displayAtTopOfList"))
					{
						inDisplayAtTopOfList = false;
					}
					else if (inFilterBlank && reader.Name.Equals("filterBlank"))
					{
						inFilterBlank = false;
					}
					break;
				}
			}
			while (!done);
		}
		return result;
	}

	public override bool Serialize(XmlTextWriter writer)
	{
		bool result = base.Serialize(writer);
		if (result)
		{
			// Writes the element layout that Deserialize expects: two flags, then the value list
			// inside ValueFilterItems.
			writer.WriteStartElement("MultiValuesFilter");
			writer.WriteElementString("displayAtTopOfList", displayAtTopOfList.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("filterBlank", filterBlank.ToString(CultureInfo.InvariantCulture));
			writer.WriteStartElement("ValueFilterItems");
			filterItems.Serialize(writer);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		return result;
	}

	public override string DisplayName => LocalizedStrings.GetString("DisplayName.MultiValuesFilter");

	public override bool DisplayAtTopOfList
	{
		get
		{
			return displayAtTopOfList;
		}
		set
		{
			displayAtTopOfList = value;
		}
	}

	public override int[] Filter(int column)
	{
		// Passes -1 for the row bounds, so the whole sheet is scanned.
		return ((IIntFilter3)this).Filter(column, -1, -1);
	}

	int[] IIntFilter3.Filter(int column, int startRow, int endRow)
	{
		return ((IIntFilter4)this).Filter(column, startRow, endRow, false);
	}

	/// <summary>
	/// Returns the view-row indexes to keep in model rows startRow..endRow, or null when none match
	/// or the sheet is missing; a negative bound means the sheet edge.
	/// </summary>
	int[] IIntFilter4.Filter(int column, int startRow, int endRow, bool noExcessiveFiltering)
	{
		if (OwnerSheet == null)
		{
			return null;
		}
		List<FilterItemValue> values = filterItems.Innerlist;
		if (values == null)
		{
			return null;
		}
		int count = values.Count;
		IList<int> list = new List<int>();
		object value = null;
		bool hasDataSource = false;
		if (startRow < 0)
		{
			startRow = 0;
		}
		if (endRow < 0)
		{
			endRow = OwnerSheet.RowCount - 1;
		}
		// A sheet with zero rows gives endRow = -1, so nothing is scanned.
		if (endRow < 0 || endRow < startRow)
		{
			return null;
		}
		// Starts one row before the first, because the next-non-empty search, the used-row walk
		// and the plain counter all step past the current row first.
		int row = startRow - 1;
		int rowLimit = endRow + 1;
		int viewColumn = -1;
		bool viewColumnKnown = false;
		hasDataSource = OwnerSheet.DataSource != null;
		IOptimizedEnumerationSupport2 nonEmptyEnumerator = null;
		IOptimizedEnumerationSupport rowUsage = null;
		ISheetDataModel dataModel = OwnerSheet.DataModel;
		// Sparse enumeration is used only without a bound data source; NextNonEmptyRow is
		// preferred over IsRowUsed when both are available.
		bool useNextNonEmpty = !hasDataSource && dataModel is IOptimizedEnumerationSupport2;
		bool useRowUsed = !hasDataSource && dataModel is IOptimizedEnumerationSupport;
		if (useNextNonEmpty)
		{
			nonEmptyEnumerator = (IOptimizedEnumerationSupport2)dataModel;
		}
		else if (useRowUsed)
		{
			rowUsage = (IOptimizedEnumerationSupport)dataModel;
		}
		IOptimizedFilterStyleModel filterStyleModel = OwnerSheet.StyleModel as IOptimizedFilterStyleModel;
		bool hasFilterStyleModel = filterStyleModel != null;
		bool hasMappedRow = OwnerSheet.HasMappedRow;
		// When zeros are not displayed, a numeric zero is treated as blank below.
		bool hideZero = !OwnerSheet.DisplayZero;
		while (true)
		{
			int previousRow = row;
			if (useNextNonEmpty)
			{
				row = nonEmptyEnumerator.NextNonEmptyRow(row);
				if (row == -1)
				{
					// A result of -1 means no non-empty row remains, so the limit is forced to end
					// the loop after the gap is filled.
					row = rowLimit;
				}
			}
			else if (useRowUsed)
			{
				row++;
				// Unused rows are skipped here, but the blank pass below still picks them up
				// through the gap between previousRow and row.
				if (row < rowLimit && !rowUsage.IsRowUsed(row))
				{
					continue;
				}
			}
			else
			{
				row++;
			}
			if (filterBlank)
			{
				// Rows the enumerator jumped over are empty, so they count as blank. Example:
				// previousRow 3 and row 7 add the view rows of 4, 5 and 6.
				int skippedRow = previousRow + 1;
				while (skippedRow < row)
				{
					int skippedViewRow = OwnerSheet.GetViewRowFromModelRow(skippedRow);
					list.Add(skippedViewRow);
					skippedRow++;
				}
			}
			if (row >= rowLimit)
			{
				break;
			}
			value = dataModel.GetValue(row, column);
			bool isHiddenZero = hideZero && CalcConvert.IsNumber(value) && CalcConvert.ToDouble(value) == 0.0;
			// A null value, a whitespace-only string or a hidden zero is blank; it is kept only
			// under filterBlank and never tested against the values.
			if ((value == null || (value is string && LocalizedStrings.IsEmpty(value.ToString().Trim(' ')))) | isHiddenZero)
			{
				if (filterBlank)
				{
					int blankViewRow = OwnerSheet.GetViewRowFromModelRow(row);
					list.Add(blankViewRow);
				}
				continue;
			}
			// With no values, the displayed text decides: under filterBlank only rows whose text
			// is blank are kept (a value can format to empty), otherwise only rows with non-blank
			// text.
			if (count == 0)
			{
				if (!viewColumnKnown)
				{
					viewColumn = OwnerSheet.GetViewColumnFromModelColumn(column);
					viewColumnKnown = true;
				}
				int textViewRow = OwnerSheet.GetViewRowFromModelRow(row);
				string text = OwnerSheet.GetCellText(textViewRow, viewColumn);
				if (!filterBlank || (text != null && !LocalizedStrings.IsEmpty(text.Trim(' '))))
				{
					if (filterBlank)
					{
						continue;
					}
					if (text == null)
					{
						continue;
					}
					if (LocalizedStrings.IsEmpty(text.Trim(' ')))
					{
						continue;
					}
				}
				list.Add(textViewRow);
				continue;
			}
			int viewRow = OwnerSheet.GetViewRowFromModelRow(row);
			bool styleLoaded = false;
			ICellType cellType = null;
			IFormatter formatter = null;
			bool matched = false;
			bool dateChecked = false;
			bool isDate = value is DateTime || value is DateTimeOffset;
			DateTime dateTime = (isDate ? CalcConvert.ToDateTime(value) : DateTime.FromOADate(0.0));
			if (!viewColumnKnown)
			{
				viewColumn = OwnerSheet.GetViewColumnFromModelColumn(column);
				viewColumnKnown = true;
			}
			string cellText = OwnerSheet.GetCellText(viewRow, viewColumn);
			// Under filterBlank, a non-empty value whose displayed text is blank is kept outright,
			// and the value loop is skipped because matched starts true.
			bool isBlankText = filterBlank && (cellText == null || LocalizedStrings.IsEmpty(cellText.Trim(' ')));
			matched = isBlankText;
			if (isBlankText)
			{
				list.Add(viewRow);
			}
			// The loop stops at the first matching value, so each row is added at most once.
			for (int i = 0; i < count && !matched; i++)
			{
				FilterItemValue filterValue = values[i];
				switch (filterValue.valueType)
				{
				case FilterItemValue.ValueType.DateTime:
				{
					// Whether the cell counts as a date is worked out once per row and reused for
					// every DateTime value in the list.
					if (!dateChecked)
					{
						if (!styleLoaded)
						{
							// The optimized style model reads by model row and column, while the
							// fallback reads StyleInfo by view coordinates.
							if (hasFilterStyleModel)
							{
								filterStyleModel.GetCompositeCellType(row, column, out cellType, out formatter);
							}
							else
							{
								StyleInfo styleInfo = OwnerSheet.GetStyleInfo(viewRow, viewColumn);
								cellType = styleInfo.CellType;
								formatter = styleInfo.Formatter;
							}
							styleLoaded = true;
						}
						if (isDate)
						{
							if (formatter != null)
							{
								IFormatter2 formatter2 = formatter as IFormatter2;
								// A date stays a date only if formatting it and parsing it back
								// gives a date again; formatters reporting no standard
								// format-string support skip this round trip.
								if (formatter2 == null || formatter2.SupportStandardFormatString)
								{
									object parsed = formatter.Parse(formatter.Format(dateTime));
									isDate = parsed is DateTime || parsed is DateTimeOffset;
								}
							}
							// The cell type then overrides the round-trip result; for example, a
							// DateTimeCellType set to TimeOnly makes the value not count as a
							// date.
							if (cellType is DateTimeCellType)
							{
								DateTimeCellType dateTimeCellType = cellType as DateTimeCellType;
								if (dateTimeCellType.DateTimeFormat == DateTimeFormat.UserDefined)
								{
									isDate = LocalizedStrings.HasText(dateTimeCellType.GetFormatString());
								}
								else
								{
									isDate = dateTimeCellType.DateTimeFormat != DateTimeFormat.TimeOnly;
								}
							}
							else if (cellType is GeneralCellType)
							{
								GeneralCellType generalCellType = cellType as GeneralCellType;
								IFormatProvider formatProvider = null;
								string formatString = null;
								generalCellType.GetParseFormat(-1, -1, ref formatString, ref formatProvider);
								isDate = (formatProvider == null || formatProvider is DateTimeFormatInfo) && LocalizedStrings.HasText(formatString);
							}
						}
						else if (CalcConvert.IsNumber(value))
						{
							GeneralCellType numberGeneralCellType = cellType as GeneralCellType;
							if (numberGeneralCellType != null)
							{
								isDate = numberGeneralCellType.IsDateFormat && LocalizedStrings.HasText(numberGeneralCellType.FormatString);
							}
							else
							{
								DateTimeCellType numberDateTimeCellType = cellType as DateTimeCellType;
								isDate = numberDateTimeCellType != null && numberDateTimeCellType.DateTimeFormat != DateTimeFormat.TimeOnly && LocalizedStrings.HasText(numberDateTimeCellType.GetFormatString());
							}
							if (isDate)
							{
								dateTime = CalcConvert.ToDateTime(value);
							}
						}
						dateChecked = true;
					}
					// Each component flag set in groupingType must be equal, and unset components
					// are ignored. Example: with Year|Month set, any day in the same year and
					// month matches.
					if (isDate && ((filterValue.groupingType & DateTimeGroupingType.Year) == 0 || dateTime.Year == filterValue.dateValue.Year) && ((filterValue.groupingType & DateTimeGroupingType.Month) == 0 || dateTime.Month == filterValue.dateValue.Month) && ((filterValue.groupingType & DateTimeGroupingType.Day) == 0 || dateTime.Day == filterValue.dateValue.Day) && ((filterValue.groupingType & DateTimeGroupingType.Hour) == 0 || dateTime.Hour == filterValue.dateValue.Hour) && ((filterValue.groupingType & DateTimeGroupingType.Minute) == 0 || dateTime.Minute == filterValue.dateValue.Minute) && ((filterValue.groupingType & DateTimeGroupingType.Second) == 0 || dateTime.Second == filterValue.dateValue.Second))
					{
						list.Add(viewRow);
						matched = true;
					}
					break;
				}
				case FilterItemValue.ValueType.String:
					// The trimmed text is stored back, so later String values compare against it
					// directly.
					cellText = ((cellText == null) ? string.Empty : cellText.Trim(' '));
					if (filterValue.stringValue.Equals(cellText, StringComparison.CurrentCultureIgnoreCase))
					{
						list.Add(viewRow);
						matched = true;
					}
					break;
				}
			}
		}
		if (list.Count > 0)
		{
			int[] array = ((List<int>)list).ToArray();
			// With mapped rows, the view indexes can come out of model order, so they are sorted.
			if (hasMappedRow)
			{
				Array.Sort(array);
			}
			return array;
		}
		return null;
	}

	public override bool ShowInDropDown(int column, int[] rows)
	{
		return true;
	}

	public string Label
	{
		get
		{
			// Matches the three modes of Filter: an empty list with filterBlank, an empty list
			// without it, or a checklist.
			if (filterItems == null || filterItems.Count == 0)
			{
				if (filterBlank)
				{
					return LocalizedStrings.GetString("MultiValuesFilter.byBlank");
				}
				return LocalizedStrings.GetString("MultiValuesFilter.byNotBlank");
			}
			return LocalizedStrings.GetString("MultiValuesFilter.byChecklist");
		}
	}

	public object ObjectValue
	{
		// This filter has no single value, so the getter returns null and the setter ignores its
		// input.
		get
		{
			return null;
		}
		set
		{
		}
	}

	public bool IsObjectValueEditable => false;

	public object Clone()
	{
		// The clone gets a new collection built from the current values, plus FilterBlank.
		CheckListFilterItem checkListFilterItem = new CheckListFilterItem(filterItems.Innerlist.ToArray());
		checkListFilterItem.filterBlank = filterBlank;
		return checkListFilterItem;
	}
}
