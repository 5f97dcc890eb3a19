/*
 * Filters sheet rows by the color of one column's cells, matching either the text (fore) color or
 * the background color against a target color or against no color at all. Both public Filter entry
 * points end in the four-argument IIntegerFilterA.Filter. That method takes a fast scan when the
 * style model supports optimized filtering and has no conditional format; otherwise it builds each
 * row's composite style and checks it. For the fast scan, FindFilterRows supplies the sorted
 * conditional-formatting rows plus a bitmask of which ones match. The Color setter caches the ARGB
 * value and emptiness that both scans compare against, and Serialize/Deserialize round-trip the
 * criteria as a ColorFilterItem element after the base data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// An IFilterItem implementation used for Color Filter of AutoFilter button.
/// </summary>
[Serializable]
internal class SerializableColorFilterItem : BaseFilterItem, IFilterListItem, IFilterItem, ICloneable, IIntegerFilterB, IIntegerFilterA
{
	#region Constructors
	/// <summary>
	/// Constructs SerializableColorFilterItem.
	/// </summary>
	public SerializableColorFilterItem(bool isByFontColor, Color value)
	{
		// isByFontColor picks the text color over the background color. Assigning through the
		// Color property rather than the field keeps colorValue and _isEmptyColor in step with the
		// color.
		this.isByFontColor = isByFontColor;
		this.Color = value;
	}
	private SerializableColorFilterItem()
	{
	}
	#endregion Constructors

	/// <summary>
	/// Determines whether the specified System.Object is equal to the current System.Object.
	/// </summary>
	public override bool Equals(object obj)
	{
		// Equality needs the same type, base equality, the same Color under Color.Equals and the
		// same font/background mode. Color.Equals also compares name state, so a named color and
		// an ARGB-identical unnamed color differ. DisplayAtTopOfList is not compared.
		if ((obj is SerializableColorFilterItem) && base.Equals(obj))
		{
			SerializableColorFilterItem item = (SerializableColorFilterItem)obj;
			return object.Equals(Color, item.Color) && FilterTextColor == item.FilterTextColor;
		}
		return false;
	}
	/// <summary>
	/// Serves as a hash function for a particular type.
	/// </summary>
	public override int GetHashCode()
	{
		// Equal items must first be equal under base.Equals, so using the base hash alone still
		// gives them the same hash.
		return base.GetHashCode();
	}

	/// <summary>
	/// Deserializes from XML reader.
	/// </summary>
	/// <param name="xnode"></param>
	/// <returns></returns>
	public override bool Deserialize(XmlNodeReader xnode)
	{
		// The base part is read first, and this part is read only if that succeeds. The loop moves
		// the reader forward and sets a flag for each child element that opens, so the next Text
		// node goes to the right property. It ends at the closing ColorFilterItem tag or when the
		// reader has no more nodes.
		bool result = base.Deserialize(xnode);
		if (result)
		{
			// A self-closing element has no child nodes, so the criteria keep their current
			// values.
			if (xnode.IsEmptyElement) return true;
			bool read = true;
			bool isColorFilterItem = false;
			bool isDisplayAtTopOfList = false;
			bool isFilterTextColor = false;
			bool isIncludeAlternateColor = false;
			bool isColor = false;
			bool done = false;
			while (!done)
			{
				if (read)
				{
					if (!xnode.Read())
					{
						break;
					}
				}
				else
				{
					read = true;
				}
				switch (xnode.NodeType)
				{
					case XmlNodeType.Element:
						// Child names count only after ColorFilterItem has opened, so elements
						// with the same names outside it are not picked up.
						if (xnode.Name.Equals("ColorFilterItem"))
						{ 
							isColorFilterItem = true;
						}
						else if (isColorFilterItem && xnode.Name.Equals("displayAtTopOfList"))
						{ 
							isDisplayAtTopOfList = true;
						}
						else if (isColorFilterItem && xnode.Name.Equals("filterTextColor"))
						{
							isFilterTextColor = true;
						}
						else if (isColorFilterItem && xnode.Name.Equals("includeAlternateColor"))
						{
							isIncludeAlternateColor = true;
						}
						else if (isColorFilterItem && xnode.Name.Equals("color"))
						{
							isColor = true;
						}
						break;
					// Serialize writes booleans as "True"/"False", while XmlConvert.ToBoolean
					// accepts only lower-case forms, hence the invariant ToLower. For example
					// "True" becomes "true" and gives true. Any other text makes XmlConvert throw
					// FormatException instead of returning false.
					case XmlNodeType.Text:
						if (isDisplayAtTopOfList)
						{
							DisplayAtTopOfList = XmlConvert.ToBoolean(xnode.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (isFilterTextColor)
						{
							FilterTextColor = XmlConvert.ToBoolean(xnode.Value.ToLower(CultureInfo.InvariantCulture));
						}
						else if (isColor)
						{
							// Going through the Color setter refreshes the cached ARGB value and
							// emptiness used by Filter.
							Color = FarPoint.Win.Serializer.DeserializeColorValue(xnode.Value);
						}
						break;
					case XmlNodeType.EndElement:
						if (isDisplayAtTopOfList && xnode.Name.Equals("displayAtTopOfList"))
						{
							isDisplayAtTopOfList = false;
						}
						else if (isFilterTextColor && xnode.Name.Equals("filterTextColor"))
						{
							isFilterTextColor = false;
						}
						else if (isIncludeAlternateColor && xnode.Name.Equals("includeAlternateColor"))
						{
							isIncludeAlternateColor = false;
						}
						else if (isColor && xnode.Name.Equals("color"))
						{
							isColor = false;
						}
						else if (isColorFilterItem && xnode.Name.Equals("ColorFilterItem"))
						{
							isColorFilterItem = false;
							// Stopping here leaves the reader on the closing ColorFilterItem tag
							// for whatever reads next.
							done = true;
						}
						break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Serializes to XML writer.
	/// </summary>
	/// <param name="xwriter"></param>
	/// <returns></returns>
	public override bool Serialize(XmlTextWriter xwriter)
	{
		// Writes the base data first, then the ColorFilterItem children under the names
		// Deserialize looks for. Nothing of this item is written if the base part fails.
		bool result = base.Serialize(xwriter);
		if (result)
		{
			xwriter.WriteStartElement("ColorFilterItem");
			xwriter.WriteElementString("displayAtTopOfList", displayAtTopOfList.ToString(CultureInfo.InvariantCulture));
			// The filterTextColor element carries isByFontColor, which is the same field that
			// FilterTextColor reads back into.
			xwriter.WriteElementString("filterTextColor", isByFontColor.ToString(CultureInfo.InvariantCulture));
			FarPoint.Win.Serializer.SerializeColor(color, "color", xwriter);
			xwriter.WriteEndElement();
		}
		return result;
	}

	#region Properties.
	/// <summary>
	/// Gets display string.
	/// </summary>
	public override string DisplayName
	{
		get { return ResourceStrings3.GetInvariantString("DisplayName.ColorFilter"); }
	}

	/// <summary>
	/// Gets or sets a value indicating whether DisplayAtTopOfList.
	/// </summary>
	public override bool DisplayAtTopOfList
	{
		get { return displayAtTopOfList; }
		set { displayAtTopOfList = value; }
	}
	#endregion Properties.

	#region Methods.
	/// <summary>
	/// Gets a list of row indices that match this IFilterItem implementations.
	/// </summary>
	/// <param name="columnIndex">Model column index.</param>
	/// <returns>A list of row indices.</returns>
	public override int[] Filter(int columnIndex)
	{
		// Passing -1 for both bounds means the whole sheet, with alternating-row styles taken into
		// account.
		return ((IIntegerFilterB)this).Filter(columnIndex, -1, -1);
	}

	/// <summary>
	/// Gets a list of row indices (in view coordinates) that match this IFilterItem implementations.
	/// </summary>
	/// <param name="columnIndex">Model column index.</param>
	/// <param name="firstModelRow">The first model row (inclusive) to be filtered; or -1 to indicate 0.</param>
	/// <param name="lastModelRow">The last model row (inclusive) to be filtered; or -1 to indicate the last row.</param>
	/// <returns>A list of row indices.</returns>
	int[] IIntegerFilterB.Filter(int columnIndex, int firstModelRow, int lastModelRow)
	{
		return ((IIntegerFilterA)this).Filter(
			columnIndex,
			firstModelRow,
			lastModelRow,
			false);
	}

	/// <summary>
	/// Gets a list of row indices (in view coordinates) that match this IFilterItem implementations.
	/// </summary>
	/// <param name="columnIndex">Model column index.</param>
	/// <param name="firstModelRow">The first model row (inclusive) to be filtered; or -1 to indicate 0.</param>
	/// <param name="lastModelRow">The last model row (inclusive) to be filtered; or -1 to indicate the last row.</param>
	/// <param name="ignoreAltRow">Ignore alternating row stypes.</param>
	/// <returns>A list of row indices.</returns>
	int[] IIntegerFilterA.Filter(
		int columnIndex,
		int firstModelRow,
		int lastModelRow,
		bool ignoreAltRow)
	{
		// With no sheet there is nothing to scan. Bounds of -1 are normalized; for example, first
		// = -1 and last = -1 on a 10-row sheet become rows 0..9. A sheet with 0 rows gives last =
		// -1 and returns null, and the method returns null rather than an empty array whenever no
		// row matches.
		if (sheetView == null) return null;

		if (firstModelRow < 0) firstModelRow = 0;
		if (lastModelRow < 0) lastModelRow = sheetView.RowCount - 1;
		if (lastModelRow < 0 || lastModelRow < firstModelRow) return null;

		// These two values act as sentinels: beforeFirstModelRow is where the NextNonEmptyRow
		// searches start, and afterLastModelRow stands in for "no further row" so a cursor never
		// equals a real row.
		int beforeFirstModelRow = firstModelRow - 1;
		int afterLastModelRow = lastModelRow + 1;

		ISheetStyleModel styleModel = sheetView.StyleModel;
		// With ignoreAltRow set, altrowCount is 0, so every modulo step that depends on
		// alternating rows is skipped.
		int altrowCount = ignoreAltRow ? 0 : styleModel.AltRowCount;
		bool defaultAssumption = false;
		bool[] assumptions = null;
		bool useAssumptions = false;

		// defaultAssumption is the outcome for a row that has no style of its own. A column-level
		// style (row -1) with the filtered color set decides it directly and alternating rows are
		// then ignored. Otherwise the sheet default style decides it, refined by each
		// alternating-row style.
		StyleInfo dataSpan = styleModel.GetDirectInfo(
			-1, columnIndex, null);
		if (dataSpan != null && !(FilterTextColor ? dataSpan.ForeColor : dataSpan.BackColor).IsEmpty)
		{
			Color backColor = FilterTextColor ? dataSpan.ForeColor : dataSpan.BackColor;
			// For example, with a target of Red and a column back color of Red, the ARGB values
			// are equal and the default is true. With an empty target, only an empty column color
			// gives true.
			defaultAssumption = (_isEmptyColor && backColor.IsEmpty) || (!_isEmptyColor && backColor.ToArgb() == colorValue);
			dataSpan = sheetView.GetStyleInfo(-1, -1);
		}
		else
		{
			dataSpan = sheetView.GetStyleInfo(-1, -1);
			Color backColor = FilterTextColor ? dataSpan.ForeColor : dataSpan.BackColor;
			defaultAssumption = (_isEmptyColor && backColor.IsEmpty) || (!_isEmptyColor && backColor.ToArgb() == colorValue);

			// Each alternating style's own color overrides the default, and an empty color falls
			// back to it. For example, with 2 alternating styles where style 0 has no color and
			// style 1 matches, assumptions becomes [defaultAssumption, true].
			if (altrowCount > 0 && !ignoreAltRow)
			{
				assumptions = new bool[altrowCount];
				for (int i = 0; i < altrowCount; i++)
				{
					dataSpan = styleModel.GetDirectAltRowInfo(i, null);
					if (dataSpan != null)
					{
						backColor = FilterTextColor ? dataSpan.ForeColor : dataSpan.BackColor;
						assumptions[i] = backColor.IsEmpty ?
							defaultAssumption : (backColor.ToArgb() == colorValue);
					}
					else
					{
						assumptions[i] = defaultAssumption;
					}
				}
				// If every alternating style gives the same answer, it is folded into
				// defaultAssumption. The per-row modulo lookup is then skipped because
				// useAssumptions stays false.
				bool firstOne = assumptions[0];
				for (int i = 1; i < altrowCount; i++)
				{
					if (assumptions[i] != firstOne)
					{
						useAssumptions = true;
						break;
					}
				}
				if (!useAssumptions)
				{
					defaultAssumption = firstOne;
				}
			}
		}

		bool isEmptyColor = _isEmptyColor;
		int colorArgb = this.colorValue;

		// When horizontal grid lines are on, reported rows are view rows mapped from model rows
		// and the list is sorted at the end. Otherwise model row indices are reported as they are.
		bool usePrePainting = sheetView.HasHorizontalGridLines;
		IOptimizedFilterStyleModel conditionalFormattingStyleModelInterface = styleModel as IOptimizedFilterStyleModel;
		// Conditional formatting is left out entirely when the data model supports grouping.
		IConditionalFormattingModel conditionalFormattingModel = sheetView.DataModel is IGroupSupport ? null : sheetView.ConditionalFormatting;
		IOptimizedFilterConditionalFormattingModel optCfModel = conditionalFormattingModel as IOptimizedFilterConditionalFormattingModel;
		List<int> filteredRowIndexes = new List<int>();
		// The fast scan needs both optimized interfaces and a style model whose
		// IsConditionalFormatEmpty is true. Every other case takes the per-row composite-style
		// loop below.
		if (conditionalFormattingStyleModelInterface != null
			&& optCfModel != null && conditionalFormattingStyleModelInterface.IsConditionalFormatEmpty)
		{
			bool includeCellLocked = conditionalFormattingStyleModelInterface.IncludeCellLocked;
			// IncludeCellLocked is switched off for the scan and restored from includeCellLocked
			// once the fast scan ends.
			conditionalFormattingStyleModelInterface.IncludeCellLocked = false;
			// There are two cursors: the next row with its own style in this column, and the next
			// row with a row-level style. A result of -1 (none) is mapped to afterLastModelRow so
			// it never equals a scanned row.
			int nextNonEmptyColumnCfRow = conditionalFormattingStyleModelInterface.NextNonEmptyRow(beforeFirstModelRow, columnIndex, isByFontColor);
			if (nextNonEmptyColumnCfRow == -1)
			{
				nextNonEmptyColumnCfRow = afterLastModelRow;
			}
			int nextNonEmptyCfRow = conditionalFormattingStyleModelInterface.NextNonEmptyRow(beforeFirstModelRow, isByFontColor);
			if (nextNonEmptyCfRow == -1)
			{
				nextNonEmptyCfRow = afterLastModelRow;
			}

			List<int> conditionRowIndexes;
			ulong[] maskBits;
			// FindFilterRows takes a view column. Font mode asks it to check fore colors, and cell
			// mode asks it to check back colors.
			FindFilterRows(sheetView, optCfModel, sheetView.GetViewColumnFromModelColumn(columnIndex),
				isByFontColor, !isByFontColor, false, color, ConditionalFormattingIcon.None, out conditionRowIndexes, out maskBits,
				firstModelRow, lastModelRow, ignoreAltRow);

			// conditionRowIndexes holds ascending model rows that have conditional formatting. Bit
			// k of maskBits is set when the k-th of those rows matched the target color.
			bool conditionRowIndexesIsEmpty = conditionRowIndexes == null;
			bool reachEnd = false;
			int tempCfIndex;
			int tempConditionRow = conditionRowIndexesIsEmpty ? 0 : conditionRowIndexes[0];
			int tempCountIndex = 0;
			int tempCount = conditionRowIndexesIsEmpty ? 0 : conditionRowIndexes.Count;
			int maskedColumnRow = -1;
			StyleInfo tempColumnStyle = null;
			// Each row is decided in this order: a conditional-formatting row's mask bit, then the
			// cell's own column style, then its row style, and finally the precomputed assumption.
			for (tempCfIndex = firstModelRow; tempCfIndex < afterLastModelRow; tempCfIndex++)
			{
				maskedColumnRow = usePrePainting ? sheetView.GetViewRowFromModelRow(tempCfIndex) : tempCfIndex;
				bool matchedConditionRow = false;
				if (!conditionRowIndexesIsEmpty)
				{
					if (tempCfIndex == tempConditionRow)
					{
						// The mask holds 64 bits per word. For example, tempCountIndex 70 tests
						// word 70 >> 6 = 1, bit 70 & 63 = 6.
						if ((maskBits[tempCountIndex >> 6] & unchecked(1UL << (tempCountIndex & 63))) != 0)
						{
							filteredRowIndexes.Add(maskedColumnRow);
						}
						matchedConditionRow = true;
					}
					else if (tempCfIndex > tempConditionRow)
					{
						// The scan has passed the cached condition row, so a binary search looks
						// for the current row. When it is not found, the complement of the result
						// is the insertion point, and that next larger condition row is cached. If
						// the insertion point is past the list, condition rows are no longer
						// checked.
						tempCountIndex = conditionRowIndexes.BinarySearch(tempCfIndex);
						if (tempCountIndex >= 0)
						{
							if ((maskBits[tempCountIndex >> 6] & unchecked(1UL << (tempCountIndex & 63))) != 0)
							{
								filteredRowIndexes.Add(maskedColumnRow);
							}
							matchedConditionRow = true;
						}
						else
						{
							tempCountIndex = ~tempCountIndex;
							if (tempCountIndex >= tempCount)
							{
								conditionRowIndexesIsEmpty = true;
							}
							else
							{
								tempConditionRow = conditionRowIndexes[tempCountIndex];
							}
						}
					}
				}
				if (!matchedConditionRow)
				{
					if (tempCfIndex == nextNonEmptyColumnCfRow)
					{
						// The fore or back color comes from the composite of this cell's direct
						// style, not from the sheet default.
						tempColumnStyle = styleModel.GetDirectInfo(tempCfIndex, columnIndex, null);
						Color cellBackColor = isByFontColor ? conditionalFormattingStyleModelInterface.GetCompositeForeColor(tempColumnStyle) : conditionalFormattingStyleModelInterface.GetCompositeBackColor(tempColumnStyle);
						if (isEmptyColor && cellBackColor.IsEmpty || !isEmptyColor && cellBackColor.ToArgb() == colorArgb)
						{
							filteredRowIndexes.Add(maskedColumnRow);
						}
					}
					else if (tempCfIndex == nextNonEmptyCfRow)
					{
						tempColumnStyle = styleModel.GetDirectInfo(tempCfIndex, -1, null);
						Color cellBackColor = isByFontColor ? conditionalFormattingStyleModelInterface.GetCompositeForeColor(tempColumnStyle) : conditionalFormattingStyleModelInterface.GetCompositeBackColor(tempColumnStyle);
						if (isEmptyColor && cellBackColor.IsEmpty || !isEmptyColor && cellBackColor.ToArgb() == colorArgb)
						{
							filteredRowIndexes.Add(maskedColumnRow);
						}
					}
					else
					{
						// Rows with no style of their own use the assumptions. The alternating
						// index comes from maskedColumnRow, so it is a view row when grid lines
						// are on. For example, with 3 alternating styles, row 7 uses
						// assumptions[1]. continue skips the cursor updates because neither cursor
						// is on this row.
						if (useAssumptions && !ignoreAltRow)
						{
							if (assumptions[maskedColumnRow % altrowCount])
							{
								filteredRowIndexes.Add(maskedColumnRow);
							}
						}
						else if (defaultAssumption)
						{
							filteredRowIndexes.Add(maskedColumnRow);
						}
						continue;
					}
				}
				// A cursor moves on only once its row has been handled. When both cursors have no
				// rows left, the loop breaks to the tail. The index is incremented by hand first
				// because break skips the for-increment.
				if (tempCfIndex == nextNonEmptyColumnCfRow)
				{
					nextNonEmptyColumnCfRow = conditionalFormattingStyleModelInterface.NextNonEmptyRow(nextNonEmptyColumnCfRow, columnIndex, isByFontColor);
					if (nextNonEmptyColumnCfRow == -1 || nextNonEmptyColumnCfRow >= afterLastModelRow)
					{
						nextNonEmptyColumnCfRow = afterLastModelRow;

						if (nextNonEmptyCfRow == afterLastModelRow)
						{
							reachEnd = true;
							++tempCfIndex;
							break;
						}
					}
				}
				if (tempCfIndex == nextNonEmptyCfRow)
				{
					nextNonEmptyCfRow = conditionalFormattingStyleModelInterface.NextNonEmptyRow(nextNonEmptyCfRow, isByFontColor);
					if (nextNonEmptyCfRow == -1 || nextNonEmptyCfRow >= afterLastModelRow)
					{
						nextNonEmptyCfRow = afterLastModelRow;

						if (nextNonEmptyColumnCfRow == afterLastModelRow)
						{
							reachEnd = true;
							++tempCfIndex;
							break;
						}
					}
				}
			}

			// Once no styled rows remain, each remaining row depends only on a condition-row mask
			// bit or an assumption. Remaining condition rows are walked first, then the rest of
			// the range from just after the last condition row.
			if (reachEnd)
			{
				if (conditionRowIndexes != null)
				{
					tempCountIndex = conditionRowIndexes.BinarySearch(tempCfIndex);
					if (tempCountIndex < 0)
					{
						tempCountIndex = ~tempCountIndex;
					}
					if (tempCountIndex < tempCount)
					{
						tempConditionRow = conditionRowIndexes[tempCountIndex];
						// This loop has no end condition of its own. It stops right after the last
						// condition row is handled, and rows before it fall back to the
						// assumptions.
						for (int row = tempCfIndex; ; row++)
						{
							maskedColumnRow = usePrePainting ? sheetView.GetViewRowFromModelRow(row) : row;
							if (row == tempConditionRow)
							{
								if ((maskBits[tempCountIndex >> 6] & unchecked(1UL << (tempCountIndex & 63))) != 0)
								{
									filteredRowIndexes.Add(maskedColumnRow);
								}
								tempCountIndex++;
								if (tempCountIndex >= tempCount)
								{
									break;
								}
								tempConditionRow = conditionRowIndexes[tempCountIndex];
							}
							else if (useAssumptions && !ignoreAltRow)
							{
								if (assumptions[maskedColumnRow % altrowCount])
								{
									filteredRowIndexes.Add(maskedColumnRow);
								}
							}
							else if (defaultAssumption)
							{
								filteredRowIndexes.Add(maskedColumnRow);
							}
						}
						// Continues from just after the last condition row so the loops below do
						// not repeat rows already handled.
						tempCfIndex = conditionRowIndexes[tempCount - 1] + 1;
					}
				}

				if (useAssumptions && !ignoreAltRow)
				{
					for (; tempCfIndex < afterLastModelRow; ++tempCfIndex)
					{
						maskedColumnRow = usePrePainting ? sheetView.GetViewRowFromModelRow(tempCfIndex) : tempCfIndex;
						if (assumptions[maskedColumnRow % altrowCount])
						{
							filteredRowIndexes.Add(maskedColumnRow);
						}
					}
				}
				else if (defaultAssumption)
				{
					for (; tempCfIndex < afterLastModelRow; ++tempCfIndex)
					{
						filteredRowIndexes.Add(sheetView.GetViewRowFromModelRow(tempCfIndex));
					}
				}
			}
			// Puts back the IncludeCellLocked value saved before the fast scan.
			conditionalFormattingStyleModelInterface.IncludeCellLocked = includeCellLocked;
		}
		else
		{
			// filterStyleModelEmpty is true when the style model implements the optimized
			// interface. conditionalFormattingModelEmpty is true when conditional formatting
			// exists and holds at least one entry.
			bool filterStyleModelEmpty = conditionalFormattingStyleModelInterface != null;
			bool conditionalFormattingModelEmpty = conditionalFormattingModel != null && conditionalFormattingModel.Count > 0;
			int maskedColumnRow;
			ISheetDataModel dataModel = sheetView.DataModel;
			IConditionalFormatSupport conditionalFormatStyleModel = sheetView.StyleModel as IConditionalFormatSupport;
			// isSheetView is true only for a DefaultSheetStyleModel that supports conditional
			// formats and reports old-style ones.
			bool isSheetView = conditionalFormatStyleModel != null && sheetView.StyleModel is DefaultSheetStyleModel && ((DefaultSheetStyleModel)sheetView.StyleModel).HaveOldConditionalFormat();
			// To resolve out of memory exception we are not creating a new instance of StyleInfo for every iteration
			if (ownStyle == null) ownStyle = new StyleInfo();
			for (int i = firstModelRow; i < afterLastModelRow; ++i)
			{
				maskedColumnRow = usePrePainting ? sheetView.GetViewRowFromModelRow(i) : i;
				ownStyle.ResetOverlayProperties();
				if (filterStyleModelEmpty)
				{
					if (conditionalFormattingStyleModelInterface is ICompositeStyleSource)
					{
						// An ICompositeStyleSource gets alternating index 0 plus the ignoreAltRow
						// flag. The other calls get the alternating index directly as row mod
						// altrowCount, or 0 when there are no alternating styles.
						ownStyle = ((ICompositeStyleSource)conditionalFormattingStyleModelInterface).GetCompositeInfo(i, columnIndex, 0, ownStyle, ignoreAltRow);
					}
					else
					{
						ownStyle = conditionalFormattingStyleModelInterface.GetCompositeInfo(i, columnIndex, altrowCount > 0 ? maskedColumnRow % altrowCount : 0, ownStyle);
					}
				}
				else
				{
					ownStyle = styleModel.GetCompositeInfo(i, columnIndex, altrowCount > 0 ? maskedColumnRow % altrowCount : 0, ownStyle);
				}

				// The cell value is fetched only when a conditional format will need it.
				object value = conditionalFormattingModelEmpty | isSheetView ? dataModel.GetValue(i, columnIndex) : null;

				if (isSheetView)
				{
					// An old-style conditional format that applies to this value overrides the
					// composite back and fore colors, but only the colors it actually sets.
					NamedStyle cfStyle = conditionalFormatStyleModel.GetValidConditionalFormat(i, columnIndex, value, dataModel);
					if (cfStyle != null)
					{
						if (cfStyle.IsBackColorSet())
						{
							ownStyle.BackColor = cfStyle.BackColor;
						}
						if (cfStyle.IsForeColorSet())
						{
							ownStyle.ForeColor = cfStyle.ForeColor;
						}
					}
				}

				if (conditionalFormattingModelEmpty)
				{
					ConditionalFormattingUtils.TryMaskPasswordValue(ref value, ownStyle.Renderer);
				}

				// The chosen color is compared with the cached target. An empty target matches
				// only empty cells, and any other target matches by exact ARGB value.
				Color cellColor = isByFontColor ? ownStyle.ForeColor : ownStyle.BackColor;
				if (isEmptyColor)
				{
					if (cellColor.IsEmpty)
					{
						filteredRowIndexes.Add(maskedColumnRow);
					}
				}
				else
				{
					if (isEmptyColor && cellColor.IsEmpty || !isEmptyColor && cellColor.ToArgb() == colorArgb)
					{
						filteredRowIndexes.Add(maskedColumnRow);
					}
				}
			}
		}

		// With grid lines on, view rows were gathered in model order and may be out of order, so
		// they are sorted ascending. An empty list returns null.
		if (usePrePainting && filteredRowIndexes.Count > 0)
		{
			int[] returnArray = filteredRowIndexes.ToArray();
			Array.Sort<int>(returnArray);
			return returnArray;
		}
		return filteredRowIndexes.Count > 0 ? filteredRowIndexes.ToArray() : null;
	}

	/// <summary>
	/// Orders sort keys by model row in ascending order.
	/// </summary>
	private static int IComparer_Compare(RowSortKey a, RowSortKey b)
	{
		return a.ModelRow - b.ModelRow;
	}

	/// <summary>
	/// Asks the conditional-formatting model for the view rows it covers in this column. When grid
	/// lines are on, it re-sorts them by model row. For each row that has rules, it builds the
	/// composite style and records the model row if the chosen fore or back color is non-empty,
	/// setting that row's mask bit when the color equals the target. Rows whose chosen color is
	/// empty are left out, so the caller decides them by other means.
	/// </summary>
	internal static void FindFilterRows(SheetView view, IOptimizedFilterConditionalFormattingModel conditionalFormattingModel,
			int viewColumnIndex, bool changeForeColor, bool changeBackColor, bool changeIconSet, Color conditionalFormattingColor, ConditionalFormattingIcon iconSetValue,
			out List<int> result_modelRows, out ulong[] maskBits, int firstModelRow, int lastModelRow, bool ignoreAltRow)
	{
		List<int> result = null;
		if (conditionalFormattingModel is IOptimizedFilterConditionalFormattingModel1)
		{
			result = ((IOptimizedFilterConditionalFormattingModel1)conditionalFormattingModel).FindIntersection(viewColumnIndex, firstModelRow, lastModelRow);
		}
		else
		{
			// Without the ranged interface, the only bound given is lastModelRow + 1.
			result = conditionalFormattingModel.FindIntersection(viewColumnIndex, lastModelRow + 1);
		}

		if (result == null)
		{
			result_modelRows = null;
			maskBits = null;
			return;
		}

		ISheetDataModel cfDataModel = view.DataModel;
		int modelColumn = view.GetModelColumnFromViewColumn(viewColumnIndex);
		object value;
		IConditionalFormattingModel cfModel = cfDataModel is IGroupSupport ? null : view.ConditionalFormatting;
		ISheetStyleModel stylemodel = view.StyleModel;
		IOptimizedFilterStyleModel optimzedFilterSupportModel = stylemodel as IOptimizedFilterStyleModel;
		bool hasOptimzedFilterSupportModel = optimzedFilterSupportModel != null;
		int virtualAltRowCount = ignoreAltRow ? 0 : stylemodel.AltRowCount;
		int count = result.Count;
		IList<int> conditionRowIndexes;
		int size;

		// Sort
		if (view.HasHorizontalGridLines)
		{
			RowSortKey[] model_result = new RowSortKey[count];
			for (int i = 0; i < count; ++i)
			{
				model_result[i] = new RowSortKey(view.GetModelRowFromViewRow(result[i]));
				model_result[i].ViewRow = result[i];
			}
			Array.Sort<RowSortKey>(model_result, IComparer_Compare);
			conditionRowIndexes = new int[count];
			for (int i = 0; i < count; ++i)
			{
				result[i] = model_result[i].ViewRow;
				conditionRowIndexes[i] = model_result[i].ModelRow;
			}
		}
		else
		{
			conditionRowIndexes = result;
		}

		// filtering
		maskBits = new ulong[16];
		size = 1024;
		result_modelRows = new List<int>();
		int nativeColor = conditionalFormattingColor.ToArgb();
		// With an empty target, isTrueColor is false and no bit is ever set. Colored rows are
		// still recorded, but as non-matching.
		bool isTrueColor = !conditionalFormattingColor.IsEmpty;
		if (cfModel != null)
		{
			for (int j = 0; j < count; ++j)
			{
				// Rows with no applicable rules are skipped and left to the caller's style and
				// assumption checks.
				IConditionalFormattingRule[] candidates = cfModel.FindRules(result[j], viewColumnIndex);

				if (candidates == null || candidates.Length == 0)
				{
					continue;
				}
				IPrePaintConditionalFormattingRule[] prePaintIcfRules;
				IPrePaintTextConditionalFormattingRule[] prePaintTextIcfRules;

				StyleInfo ownStyle = new StyleInfo();
				int modelRow = conditionRowIndexes[j];
				if (hasOptimzedFilterSupportModel)
				{
					if (optimzedFilterSupportModel is ICompositeStyleSource)
					{
						((ICompositeStyleSource)optimzedFilterSupportModel).GetCompositeInfo(modelRow, modelColumn, 0, ownStyle, ignoreAltRow);
					}
					else
					{
						optimzedFilterSupportModel.GetCompositeInfo(modelRow, modelColumn, virtualAltRowCount > 0 ? result[j] % virtualAltRowCount : 0, ownStyle);
					}
				}
				else
				{
					stylemodel.GetCompositeInfo(modelRow, modelColumn, virtualAltRowCount > 0 ? result[j] % virtualAltRowCount : 0, ownStyle);
				}
				value = cfDataModel.GetValue(modelRow, modelColumn);
				// normalize value for NumericRenderer, DateTimeRenderer
				ConditionalFormattingUtils.TryMaskPasswordValue(ref value, ownStyle.Renderer);
				ConditionalFormattingUtils.SplitPrePaintRules(true, changeIconSet, candidates, out prePaintIcfRules, out prePaintTextIcfRules);
				PrePaintConditionalFormattingRule prePaintIcfedRule = new PrePaintConditionalFormattingRule(prePaintIcfRules);
				PrePaintTextConditionalFormattingRule prePaintIcfedTextRule = new PrePaintTextConditionalFormattingRule(prePaintTextIcfRules);

				// Only one color is examined per call, and fore color wins when both flags are
				// set. The mask is grown before the bit for index result_modelRows.Count is
				// written.
				if (changeForeColor)
				{
					if (!ownStyle.ForeColor.IsEmpty)
					{
						if (result_modelRows.Count >= size)
						{
							Array.Resize(ref maskBits, maskBits.Length * 2);
							size = maskBits.Length << 6;
						}
						if (isTrueColor && ownStyle.ForeColor.ToArgb() == nativeColor)
						{
							maskBits[result_modelRows.Count >> 6] |= unchecked(1UL << (result_modelRows.Count & 63));
						}
						result_modelRows.Add(modelRow);
					}
				}
				else if (changeBackColor)
				{
					if (!ownStyle.BackColor.IsEmpty)
					{
						if (result_modelRows.Count >= size)
						{
							Array.Resize(ref maskBits, maskBits.Length * 2);
							size = maskBits.Length << 6;
						}
						if (isTrueColor && ownStyle.BackColor.ToArgb() == nativeColor)
						{
							maskBits[result_modelRows.Count >> 6] |= unchecked(1UL << (result_modelRows.Count & 63));
						}
						result_modelRows.Add(modelRow);
					}
				}
			}
		}

		// When nothing was recorded, both outputs are null, which the caller treats as having no
		// condition rows.
		if (result_modelRows.Count == 0)
		{
			result_modelRows = null;
			maskBits = null;
		}
	}

	/// <summary>
	/// Determines whether to add this IFilterItem object to the drop down for the specified column.
	/// </summary>
	/// <param name="columnIndex">The index of the column to consider.</param>
	/// <param name="selectedIndices">The selected row indices.</param>
	/// <returns>A value indicating whether to add this IFilterItem object to the drop down.</returns>
	public override bool ShowInDropDown(int columnIndex, int[] selectedIndices)
	{
		// The color filter is offered in the drop-down for every column, whatever rows are
		// selected.
		return true;
	}

	internal override bool IsCustomFilter()
	{
		return true;
	}
	#endregion Methods.

	#region properties for Datasoruce.
	/// <summary>
	/// Gets Value for DataSource.
	/// </summary>
	public string Label
	{
		get
		{
			// The label depends on whether text color or cell color is being filtered.
			if (isByFontColor)
				return ResourceStrings3.GetInvariantString("ColorFilter.byFontLabel");
			return ResourceStrings3.GetInvariantString("ColorFilter.byCellLabel");
		}
	}

	/// <summary>
	/// Gets the value of the list item.
	/// </summary>
	public object ObjectValue
	{
		get 
		{ 
			// An empty color appears as an empty string in the list. The setter maps any value
			// that is not a Color to Color.Empty.
			if (this.color.IsEmpty)
				return String.Empty;
			return this.color; 
		}
		set
		{
			if (value is System.Drawing.Color)
				this.Color = (System.Drawing.Color)value;
			else
				this.Color = System.Drawing.Color.Empty;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the value becomes editable in ListBox.
	/// ColorFilterItem will not be editable.
	/// </summary>
	public bool IsObjectValueEditable
	{
		get { return false; }
	}

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	public object Clone()
	{
		// The copy carries only the mode and the color. DisplayAtTopOfList keeps the new object's
		// default.
		return new ColorFilterItem(isByFontColor, color);
	}
	#endregion properties for Datasoruce.

	#region  Filter Criteria.
	/// <summary>
	/// Gets or sets a value indicating whether the color text is filtered.
	/// </summary>
	public bool FilterTextColor
	{
		get { return isByFontColor; }
		set { isByFontColor = value; }
	}
	/// <summary>
	/// Gets or sets the color to filter by.
	/// </summary>
	public Color Color
	{
		get { return color; }
		set
		{
			// Caches the ARGB value and emptiness so the filter loops compare integers and
			// booleans instead of Color values.
			color = value;
			colorValue = color.ToArgb();
			_isEmptyColor = color.IsEmpty;
		}
	}
	#endregion  Filter Criteria.

	#region Fileds.
	/// <summary>
	/// True to filter on text color, false to filter on background color.
	/// </summary>
	private bool isByFontColor;
	private bool displayAtTopOfList;
	private Color color = System.Drawing.Color.Empty;
	private int colorValue;
	/// <summary>
	/// A scratch style reused by the per-row loop. Being NonSerialized, it can come back null after
	/// deserialization, so Filter recreates it when needed.
	/// </summary>
	[NonSerialized]
	private StyleInfo ownStyle = new StyleInfo();
	[NonSerialized]
	private bool _isEmptyColor;
	#endregion Fileds.
}
