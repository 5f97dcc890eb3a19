/*
 * Implements an icon filter for one spreadsheet column, tied to a conditional-formatting icon. The
 * icon is set through the constructor, the ObjectValue setter or XML, and the property setter
 * rejects Custom. Filter walks the data model with the same sparse row enumeration as the other
 * list filters. It adds view rows only while the icon is None, so with any other icon it returns
 * null. Serialize writes an IconFilter element holding the display flag and the icon's enum name,
 * which Deserialize parses back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

[Serializable]
internal class ConditionalIconFilterItem : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
{
	private ConditionalFormattingIcon icon;

	private bool displayAtTopOfList;

	public ConditionalFormattingIcon HasWorksheetData
	{
		get
		{
			return icon;
		}
		set
		{
			if (value == ConditionalFormattingIcon.Custom)
			{
				// This is also the path the public constructor takes, so a Custom icon is rejected
				// at construction.
				throw new ArgumentOutOfRangeException("Cannot filter a custom icon");
			}
			icon = value;
		}
	}

	public override bool Equals(object obj)
	{
		bool result = false;
		if (!(obj is IconFilterItem))
		{
			return result;
		}
		IconFilterItem iconFilterItem = (IconFilterItem)obj;
		if ((object)this == (object)iconFilterItem)
		{
			return true;
		}
		// The display name is compared with the current culture, ignoring case, before the icon.
		if (!DisplayName.Equals(iconFilterItem.DisplayName, StringComparison.CurrentCultureIgnoreCase))
		{
			return false;
		}
		return HasWorksheetData == iconFilterItem.Icon;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	private ConditionalIconFilterItem()
	{
	}

	public ConditionalIconFilterItem(ConditionalFormattingIcon icon)
	{
		HasWorksheetData = icon;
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
			bool done = false;
			bool inIcon = false;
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
					if (reader.Name.Equals("IconFilter"))
					{
						inFilter = true;
					}
					else if (reader.Name.Equals("displayAtTopOfList"))
					{
						inDisplayAtTopOfList = true;
					}
					else if (reader.Name.Equals("icon"))
					{
						inIcon = true;
					}
					break;
				case XmlNodeType.Text:
					if (inDisplayAtTopOfList)
					{
						displayAtTopOfList = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
					}
					else if (inIcon)
					{
						// The value is assigned to the field directly, bypassing the Custom check
						// in the property setter; Enum.Parse throws on a name that is not defined.
						icon = (ConditionalFormattingIcon)Enum.Parse(typeof(ConditionalFormattingIcon), reader.Value);
					}
					break;
				case XmlNodeType.EndElement:
					if (inFilter && reader.Name.Equals("IconFilter"))
					{
						done = true;
					}
					else if (inDisplayAtTopOfList && reader.Name.Equals("displayAtTopOfList"))
					{
						inDisplayAtTopOfList = false;
					}
					else if (inIcon && reader.Name.Equals("icon"))
					{
						inIcon = false;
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
			writer.WriteStartElement("IconFilter");
			// XmlConvert writes lowercase true/false, which the lowercase read in Deserialize
			// accepts.
			writer.WriteElementString("displayAtTopOfList", XmlConvert.ToString(displayAtTopOfList));
			writer.WriteElementString("icon", icon.ToString());
			writer.WriteEndElement();
		}
		return result;
	}

	public override string DisplayName => LocalizedStrings.GetString("DisplayName.IconFilter");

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
		return ((IIntFilter3)this).Filter(column, -1, -1);
	}

	int[] IIntFilter3.Filter(int column, int startRow, int endRow)
	{
		return ((IIntFilter4)this).Filter(column, -1, -1, false);
	}

	/// <summary>
	/// Rows are scanned like the checklist filter: start one row before startRow, then step through
	/// NextNonEmptyRow, IsRowUsed or a plain counter.
	/// </summary>
	int[] IIntFilter4.Filter(int column, int startRow, int endRow, bool noExcessiveFiltering)
	{
		IList<int> list = new List<int>();
		if (OwnerSheet == null)
		{
			return null;
		}
		if (startRow < 0)
		{
			startRow = 0;
		}
		if (endRow < 0)
		{
			endRow = OwnerSheet.RowCount - 1;
		}
		if (endRow < 0 || endRow < startRow)
		{
			return null;
		}
		int row = startRow - 1;
		int rowLimit = endRow + 1;
		object value = null;
		bool hasDataSource = false;
		hasDataSource = OwnerSheet.DataSource != null;
		ISheetDataModel dataModel = OwnerSheet.DataModel;
		IOptimizedEnumerationSupport2 nonEmptyEnumerator = null;
		IOptimizedEnumerationSupport rowUsage = null;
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
		// When the data model does not support grouping and the conditional formatting is the
		// optimized filter model, null is returned without scanning any row.
		IOptimizedFilterConditionalFormattingModel conditionalFormattingModel = ((OwnerSheet.DataModel is IGroupSupport) ? null : (OwnerSheet.ConditionalFormatting as IOptimizedFilterConditionalFormattingModel));
		if (conditionalFormattingModel != null)
		{
			return null;
		}
		while (true)
		{
			int previousRow = row;
			if (useNextNonEmpty)
			{
				row = nonEmptyEnumerator.NextNonEmptyRow(row);
				if (row == -1)
				{
					row = rowLimit;
				}
			}
			else if (useRowUsed)
			{
				row++;
				if (row < rowLimit && !rowUsage.IsRowUsed(row))
				{
					continue;
				}
			}
			else
			{
				row++;
			}
			if (icon == ConditionalFormattingIcon.None)
			{
				// For None, rows jumped over by the enumerator are empty and are added as well.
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
			if (value == null)
			{
				if (icon == ConditionalFormattingIcon.None)
				{
					int emptyViewRow = OwnerSheet.GetViewRowFromModelRow(row);
					list.Add(emptyViewRow);
				}
				continue;
			}
			int viewRow = OwnerSheet.GetViewRowFromModelRow(row);
			int viewColumn = OwnerSheet.GetViewColumnFromModelColumn(column);
			IPrePaintConditionalFormattingRule[] appliedRules;
			IPrePaintTextConditionalFormattingRule[] appliedTextRules;
			// Both branches below add the row only for None, so the text-rule result does not
			// change the outcome.
			OwnerSheet.GetValidConditionalFormat(viewRow, viewColumn, out appliedRules, out appliedTextRules);
			if (appliedTextRules != null)
			{
				if (icon == ConditionalFormattingIcon.None)
				{
					list.Add(viewRow);
				}
			}
			else if (icon == ConditionalFormattingIcon.None)
			{
				list.Add(viewRow);
			}
		}
		if (list.Count > 0)
		{
			int[] array = ((List<int>)list).ToArray();
			// With mapped rows, view indexes can be out of model order, so they are sorted.
			if (OwnerSheet.HasMappedRow)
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

	public string Label => LocalizedStrings.GetString("IconFilter.Label");

	public object ObjectValue
	{
		get
		{
			// None is shown as an empty string; any other icon is looked up as an image in
			// IconCatalog.
			if (icon == ConditionalFormattingIcon.None)
			{
				return string.Empty;
			}
			return IconCatalog.GetIcon(icon);
		}
		set
		{
			if (value == null)
			{
				icon = ConditionalFormattingIcon.None;
				return;
			}
			try
			{
				// Enum.GetName returns null for a value that names no member, so Enum.Parse then
				// throws; the exception is swallowed and the icon stays unchanged.
				string name = Enum.GetName(typeof(ConditionalFormattingIcon), value);
				icon = (ConditionalFormattingIcon)Enum.Parse(typeof(ConditionalFormattingIcon), name);
			}
			catch
			{
			}
		}
	}

	public bool IsObjectValueEditable => false;

	public object Clone()
	{
		return new IconFilterItem(icon);
	}

	internal override bool IsSpecialItem()
	{
		return true;
	}
}
