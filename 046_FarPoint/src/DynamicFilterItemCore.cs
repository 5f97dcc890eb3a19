/*
 * Filters one sheet column by a relative date period, a calendar month, a calendar quarter, or by
 * whether values lie above or below the column's average, and saves and loads that choice as XML.
 * Filter first calls SetValues, which turns the filter type into bounds stored in baseValue and
 * maxValue. It then walks the rows from startRow to endRow, skips rows the sheet's row filter
 * lists, and collects the view-row indexes whose values fall inside those bounds. The date, month
 * and quarter checks go through GetSingleValueInfo, which refills the shared _tempCII style buffer
 * for each row and may take a formatter from conditional formatting. The average path computes the
 * mean first and stores it in baseValue, so the bounds are recomputed on every Filter call.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using Serializer = FarPoint.Win.Spread.Serializer;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

#region DynamicFilterItem
/// <summary>
/// Serializable filter item; its fields hold the filter type, the display-at-top flag and the
/// numeric bounds that the filter compares values against.
/// </summary>
[Serializable]
internal class DynamicFilterItemCore : BaseFilterItem, IFilterListItem, IFilterItem, ICloneable, IIntegerFilterB, IIntegerFilterA
{
	#region declarations
	/// <summary>
	/// Read and written as the displayAtTopOfList XML element and exposed through
	/// DisplayAtTopOfList.
	/// </summary>
	private bool b_displayAtTopOfList;
	/// <summary>
	/// Style buffer that is reused for every row lookup in GetSingleValueInfo and in the average
	/// pass, so each lookup overwrites the previous row's style; it is left out of binary
	/// serialization.
	/// </summary>
	[NonSerialized]
	private StyleInfo _tempCII;
	/// <summary>
	/// Exclusive upper bound: an OA date for the relative periods, or the month after a quarter's
	/// last month for Q1 to Q4; the month and average types do not read it.
	/// </summary>
	internal double maxValue;
	/// <summary>
	/// Inclusive lower bound: an OA date for relative periods, the month number 1 to 12 for M1 to
	/// M12, the first month of a quarter, or the computed mean after an average pass.
	/// </summary>
	internal double baseValue;
	/// <summary>
	/// Chooses which comparison Filter runs; it is set through FilterType, ObjectValue or
	/// Deserialize.
	/// </summary>
	DynamicFilterType dynamicFilterType;
	#endregion

	#region Equals
	/// <summary>
	/// Equal only to a DynamicFilterItem that the base class also calls equal and whose Type
	/// matches this FilterType; the bounds and the display flag take no part.
	/// </summary>
	public override bool Equals(Object obj)
	{
		if (!(obj is DynamicFilterItem)) return false;
		if (!base.Equals(obj)) return false;

		DynamicFilterItem rhs=(DynamicFilterItem) obj;
		return FilterType == rhs.Type;
	}

	#endregion

	#region Hashcode and Equals
	/// <summary>
	/// Uses only the base hash, which stays consistent with Equals because equal items must already
	/// be equal at the base level.
	/// </summary>
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	#endregion

	#region Deserialize
	/// <include file='RemarksIntellisense/Deserialize.xml' path='FormattedComments/Class[@name="DynamicFilterItem"]/*'/>
	public override bool Deserialize(XmlNodeReader xmlReader)
	{
		// The base class reads its own part first; an empty element carries no DynamicFilter
		// content, so the defaults stay.
		if (!base.Deserialize(xmlReader)) return false;
		if (xmlReader.IsEmptyElement) return true;

		bool readRequired=true;
		// Each flag marks the element whose text is being read; a flag is set at its start tag and
		// cleared at its end tag, so the Text case knows where a value belongs.
		bool inDynamicFilterElement=false;
		bool indisplayAtTopOfList=false;
		bool inbaseValue=false;
		bool inmaxValue=false;
		bool indynamicFilterType=false;
		bool done=false;
		while (!done)
		{
			if (readRequired)
			{
				if (!xmlReader.Read()) break;
			}
			else 
				readRequired=true;

			switch (xmlReader.NodeType )
			{
				case XmlNodeType.Element:
					if (xmlReader.Name=="DynamicFilter")
					{
						inDynamicFilterElement=true;
					}
					else if (xmlReader.Name=="displayAtTopOfList")
					{
						indisplayAtTopOfList=true;
					}
					else if (xmlReader.Name=="baseValue")
					{
						inbaseValue=true;
					}
					else if (xmlReader.Name=="maxValue")
					{	
						inmaxValue=true;
					}
					else if (xmlReader.Name=="dynamicFilterType")
					{	
						indynamicFilterType=true;
					}
					break;
				// Text goes to the field whose flag is open; dynamicFilterType text reaches the
				// last branch, since no other value flag is open inside DynamicFilter at that
				// point. The flag is lower-cased because bool.ToString writes True or False, while
				// XmlConvert.ToBoolean accepts only lower-case forms.
				case XmlNodeType.Text:							
					if (indisplayAtTopOfList)
					{
						b_displayAtTopOfList=XmlConvert.ToBoolean(xmlReader.Value.ToLower(CultureInfo.InvariantCulture));
					}
					else if (inbaseValue)
					{
						this.baseValue = XmlConvert.ToDouble(xmlReader.Value.ToLower(CultureInfo.InvariantCulture));
					}
					else if (inmaxValue)
					{
						this.maxValue=XmlConvert.ToDouble(xmlReader.Value.ToLower(CultureInfo.InvariantCulture));
					}
					else if (inDynamicFilterElement)
					{
						dynamicFilterType=(DynamicFilterType)Serializer.DeserializeEnumValue(xmlReader.Value,typeof(DynamicFilterType));
					}
					break;
				// Reading stops at the DynamicFilter end tag, or earlier if the reader runs out of
				// nodes; either way the method returns true.
				case XmlNodeType.EndElement:										
					if ((inDynamicFilterElement ) && (xmlReader.Name == "DynamicFilter"))
					{
						done=true;
					}
					else if (indisplayAtTopOfList && xmlReader.Name=="displayAtTopOfList")
					{
						indisplayAtTopOfList=false;						
					}
					else if (inbaseValue && xmlReader.Name=="baseValue")
					{
						inbaseValue=false;								
					}
					else if (inmaxValue && xmlReader.Name=="maxValue")
					{
						inmaxValue=false;								
					}
					else if (indynamicFilterType && xmlReader.Name=="dynamicFilterType")
					{
						indynamicFilterType=false;								
					}
					break;
			}
		}
		return true;
	}
	#endregion

	#region Serialize
	/// <include file='RemarksIntellisense/Serialize.xml' path='FormattedComments/Class[@name="DynamicFilterItem"]/*'/>
	public override bool Serialize(XmlTextWriter xmlWriter)
	{
		if (!base.Serialize(xmlWriter)) return false;
		// Writes the DynamicFilter element that Deserialize reads: the display flag, both bounds
		// in invariant culture so no decimal comma appears, then the enum value.
		xmlWriter.WriteStartElement("DynamicFilter");			
		xmlWriter.WriteElementString("displayAtTopOfList", b_displayAtTopOfList.ToString(CultureInfo.InvariantCulture));			
		xmlWriter.WriteElementString("baseValue",this.baseValue.ToString(CultureInfo.InvariantCulture));
		xmlWriter.WriteElementString("maxValue",this.maxValue.ToString(CultureInfo.InvariantCulture));
		Serializer.SerializeEnum(dynamicFilterType,"dynamicFilterType",xmlWriter);			
		xmlWriter.WriteEndElement();
		return true;
	}
	#endregion
	
	#region DisplayName
	public override string DisplayName
	{
		get 
		{
			return ResourceStrings3.GetString("DisplayName.DynamicFilter");
		}
	}
	#endregion

	#region DisplayAtTopOfList
	public override bool DisplayAtTopOfList
	{
		get
		{
			return b_displayAtTopOfList;
		}
		set	
		{
			b_displayAtTopOfList=value;
		}
	}
	#endregion

	#region Filter
	/// <summary>
	/// Filters the whole column: -1 for both bounds means from row 0 to the last row, and formats
	/// are not evaluated.
	/// </summary>
	public override int[] Filter(int modelColumn)
	{
		return ((IIntegerFilterB)this).Filter(modelColumn, -1, -1);
	}

	int[] IIntegerFilterB.Filter(int modelColumn, int startRow, int endRow)
	{
		return ((IIntegerFilterA)this).Filter(modelColumn, startRow, endRow, false);
	}

	/// <summary>
	/// Main filter: returns the view-row indexes whose values pass, or null when there is no sheet,
	/// no rows, an empty range or no match; it never returns an empty array.
	/// </summary>
	int[] IIntegerFilterA.Filter(int modelColumn, int startRow, int endRow, bool evalFormat)
	{
		//Check the Values
		if (sheetView == null) return null;
		// Sets baseValue and maxValue for the chosen type; every comparison below depends on them.
		SetValues();
	
		List<int> columnRange = new List<int>();

		bool hasRowModel = false;
		object valueObj = null;
		
		#region check row data model
		//special check for row data model 
		hasRowModel = (sheetView.DataSource != null);
		ISheetDataModel dataModel = sheetView.DataModel;

		IOptimizedEnumerationSupport2 rowModel2 = null;
		IOptimizedEnumerationSupport rowModel = null;
		// The row-skipping shortcuts apply only when the sheet is not bound to a data source:
		// NextNonEmptyRow jumps to the next filled row and IsRowUsed lets empty rows be passed
		// over cheaply; otherwise every row is visited.
		bool isRowModel2 = !hasRowModel && dataModel is IOptimizedEnumerationSupport2;
		bool isRowModel = !hasRowModel && dataModel is IOptimizedEnumerationSupport;
		if (isRowModel2)
		{
			rowModel2 = (IOptimizedEnumerationSupport2)dataModel;
		}
		else if (isRowModel)
		{
			rowModel = (IOptimizedEnumerationSupport)dataModel;
		}

		#endregion

		#region fetch style model info
		ISheetStyleModel styleModel = sheetView.StyleModel;			

		// check for row filter compose
		IOptimizedFilterStyleModel composedStyleModel = styleModel as IOptimizedFilterStyleModel;
		bool isComposedStyleModel = composedStyleModel != null ;
	
		// grouping model does not support CF
		IConditionalFormattingModel cfModel = (dataModel is IGroupSupport) ? null : sheetView.ConditionalFormatting;
		// Conditional formatting is ignored (cfModel null) when the data model supports grouping;
		// rules are looked up by view column, so the model column is converted once here.
		int viewColumn = sheetView.GetViewColumnFromModelColumn(modelColumn);

		// Set when a conditional format rule of any type covers this view column, which tells
		// GetSingleValueInfo to consult pre-paint rules.
		bool isConditionalFormatLbyte = false;
		ConditionalFormatting[] formatRuleList = null;			
		//cond format
		if (cfModel != null)
			formatRuleList = cfModel.Find(-1, viewColumn, -1, 1/*any type*/);
		if ((formatRuleList != null) && (formatRuleList.Length > 0))
			isConditionalFormatLbyte = true;

		//not classify the row if either row filter is true and model row is not in rowfilter's UnfilteredRows 
		//row filter and composed model will get both "invisible" rows and "unfiltered rows" 
		//, so it will need to check rowfilter as well			
		IRowFilter rowFilter = sheetView.RowFilter;			
		// True only when the row filter supports frozen rows, is set not to filter them, and the
		// sheet has leading or trailing frozen rows; those frozen rows must then be skipped here
		// as well.
		bool isRowFilterLbyte = (rowFilter != null
			&& rowFilter is IRowFilterFrozenSupport
			&& ((IRowFilterFrozenSupport)rowFilter).FilterFrozenRows == false
			&& (sheetView.FrozenRowCount > 0 || sheetView.FrozenTrailingRowCount > 0));
		
                // Rows that the row filter lists are kept out of the result; with no row filter
                // this array is empty.
                int[] unfilteredRows = (rowFilter != null ? rowFilter.UnfilteredRows : null) ?? new int[0];

			// Negative bounds mean open ends: startRow becomes 0 and endRow the last row. With
			// RowCount 0, endRow becomes -1 and the method returns null.
			if (startRow < 0)
			{
				startRow = 0 ;
			}

			if (endRow < 0)
			{
				endRow = sheetView.RowCount - 1;			
			}

			if (endRow < 0 || endRow < startRow)
				return null;

		bool isFilterLbyte = isRowFilterLbyte || unfilteredRows.Length > 0;

		if (isRowFilterLbyte)
		{
			// Example: with FrozenRowCount 2, FrozenTrailingRowCount 1, RowCount 10, startRow 0
			// and endRow 9, the loops add rows 0, 1 and 9 before the union.
			Array.Sort(unfilteredRows);
			List<int> frozenBottomRows = new List<int>();
			int i, count, j, countTrailing;
			for (i = startRow, count = sheetView.FrozenRowCount; i < count; i++) 
			{
				frozenBottomRows.Add(i);
			}
			for (j = sheetView.RowCount - sheetView.FrozenTrailingRowCount, countTrailing = endRow + 1; j < countTrailing; j++) 
			{
				frozenBottomRows.Add(j);
			}
			unfilteredRows = ArrayHelper2.Union(unfilteredRows, frozenBottomRows.ToArray());			
		}

		// Holds the same rows in model-row terms, because the loops below walk model rows.
		int[] rowFilterRows = new int[unfilteredRows.Length];
		//convert to model row when model is sorted
		if (sheetView.HasHorizontalGridLines)
		{
			// When HasHorizontalGridLines is true, each listed view row is mapped to its model row
			// one at a time.
			for (int i = 0; i < rowFilterRows.Length; i++)
			{
				//convert the unfiltered row to model row
				rowFilterRows[i] = sheetView.GetModelRowFromViewRow(unfilteredRows[i]);
			}
		}
		else
		{				
			// Otherwise the rows are copied unchanged; BlockCopy counts bytes, four per int, hence
			// the shift by 2.
			Buffer.BlockCopy(unfilteredRows, 0, rowFilterRows, 0, rowFilterRows.Length << 2);
		}

		//sort the array to do BinarySearch(foreach)
		Array.Sort<int>(rowFilterRows);
		
		// startPos and endPos are the start index and the length passed to Array.BinarySearch;
		// each hit moves the index up one and cuts the length by one, and at length zero the
		// search is switched off.
		int startPos = 0;
		int endPos = rowFilterRows.Length;
		// Every path advances first, so each starts one row before startRow.
		int rowIndex = startRow - 1;
		//temp column range
		int tempEndRow = endRow + 1;
		// The average types take the numeric path at the end; every other type is handled by the
		// switch, and a type the switch does not list finds nothing and returns null.
		bool isTakeRelativeToOADate = dynamicFilterType != DynamicFilterType.AboveAverage && dynamicFilterType != DynamicFilterType.BelowAverage;
		#endregion
		
		bool isDateType;	
		if (isTakeRelativeToOADate)
		{
			isDateType = false;
			// Filled by GetSingleValueInfo for each row so the date test can check the cell type
			// and formatter.
			ICellType dataCellType = null;
			IFormatter dataFormatter = null;

			switch (dynamicFilterType)
			{
					#region DateTime type
				// Relative periods keep numeric cells that the sheet treats as dates (a DateTime
				// or DateTimeOffset value, or a date cell type or formatter) whose number lies in
				// [baseValue, maxValue); plain numbers in general cells are ignored.
				case DynamicFilterType.LastMonth :
				case DynamicFilterType.LastQuarter :
				case DynamicFilterType.LastWeek :
				case DynamicFilterType.LastYear :
				case DynamicFilterType.NextMonth :
				case DynamicFilterType.NextQuarter :
				case DynamicFilterType.NextWeek :
				case DynamicFilterType.NextYear :
				case DynamicFilterType.ThisMonth :
				case DynamicFilterType.ThisQuarter :
				case DynamicFilterType.ThisWeek :
				case DynamicFilterType.ThisYear :
				case DynamicFilterType.Today :
				case DynamicFilterType.Tomorrow :
				case DynamicFilterType.YearToDate :
				case DynamicFilterType.Yesterday :
					// Three-way row advance shared by all loops: jump with NextNonEmptyRow, step
					// past rows IsRowUsed rejects, or step by one.
					while (true)
					{
						if (isRowModel2)
						{
							rowIndex = rowModel2.NextNonEmptyRow(rowIndex);
							if (rowIndex == -1)
								rowIndex = tempEndRow;
						}
						else if (isRowModel)
						{
							rowIndex++;
							if (rowIndex < tempEndRow && !rowModel.IsRowUsed(rowIndex))
							{
								continue;
							}
						}
						else
						{
							rowIndex++;
						}

						// Exit while loop if there are no more usable row index values
						if (rowIndex >= tempEndRow)
							break;
						
						if (isFilterLbyte)
						{
							//skip the rows listed by the row filter
							if (Array.BinarySearch(rowFilterRows, startPos, endPos, rowIndex) >= 0)
							{
								startPos++;
								endPos--;
								//if all Rows find end search
								if (endPos == 0)
									isFilterLbyte = false;
								continue;
							}
						}
						// get value info
						valueObj = dataModel.GetValue(rowIndex, modelColumn);
					
						//range[i] = index; is there a value?
						if (valueObj != null)							
						{
							// if is Numeric then tranfer value to double
							if (CalcConvert.IsNumber(valueObj))
							{
								// Fetches the style, may mask the value, and may take a formatter
								// from a conditional format rule.
								GetSingleValueInfo(rowIndex, modelColumn, viewColumn, isConditionalFormatLbyte, ref valueObj, styleModel, composedStyleModel, cfModel, out dataCellType, out dataFormatter, evalFormat);
								//if value None double
								if (!(valueObj is DateTime) && !(valueObj is DateTimeOffset) 
									&& !(dataCellType is GeneralCellType && ((GeneralCellType)dataCellType).IsDateFormat) 
									&& !(dataCellType is DateTimeCellType) 
									&& !(dataFormatter is GeneralFormatter && ((GeneralFormatter)dataFormatter).IsDateFormat))
								{
									isDateType = false;
								}
								else
								{
									isDateType = true;
								}
								
								if (isDateType)
								{
									double v = CalcConvert.ToDouble(valueObj);
									// Example: with baseValue 45000 and maxValue 45031, an OA
									// value of 45010.5 is kept and 45031 itself, the first moment
									// past the period, is dropped.
									if (v >= baseValue && v < maxValue)
									{
										// Results are view rows, while the walk runs over model
										// rows.
										columnRange.Add(sheetView.GetViewRowFromModelRow(rowIndex));
									}
								}									
							}
						}
					}
					#endregion
					break;
					#region DateTime type
				// Month types keep date cells whose month equals baseValue; DateTimeOffset values
				// are reduced to their DateTime first, and numbers in date-typed cells go through
				// CalcConvert.ToDateTime.
				case DynamicFilterType.M1 :
				case DynamicFilterType.M2 :
				case DynamicFilterType.M3 :
				case DynamicFilterType.M4 :
				case DynamicFilterType.M5 :
				case DynamicFilterType.M6 :
				case DynamicFilterType.M7 :
				case DynamicFilterType.M8 :
				case DynamicFilterType.M9 :
				case DynamicFilterType.M10 :
				case DynamicFilterType.M11 :
				case DynamicFilterType.M12 :
					while(true)
					{
						if (isRowModel2)
						{
							rowIndex = rowModel2.NextNonEmptyRow(rowIndex);
							if (rowIndex == -1)
								rowIndex = tempEndRow;
						}
						else if (isRowModel)
						{
							rowIndex++;
							if (rowIndex < tempEndRow && !rowModel.IsRowUsed(rowIndex))
							{
								continue;
							}
						}
						else
						{
							rowIndex++;
						}

						// Exit while loop if there are no more usable row index values
						if (rowIndex >= tempEndRow)
							break;

						if (isFilterLbyte)
						{
							//skip the rows listed by the row filter
							if (Array.BinarySearch(rowFilterRows, startPos, endPos, rowIndex) >= 0)
							{
								startPos++;
								endPos--;
								//if all Rows find end search
								if (endPos == 0)
									isFilterLbyte = false;
								continue;
							}
						}
						// get value info
						valueObj = dataModel.GetValue(rowIndex, modelColumn);
					
						//range[i] = index; is there a value?
						if (valueObj != null)							
						{
							GetSingleValueInfo(rowIndex, modelColumn, viewColumn, isConditionalFormatLbyte, ref valueObj, styleModel, composedStyleModel, cfModel, out dataCellType, out dataFormatter, evalFormat);

							if (valueObj is DateTimeOffset)
							{
								DateTimeOffset offset = (DateTimeOffset)valueObj;
								valueObj = offset.DateTime;
							}

							//if value None double
							if (!(valueObj is System.DateTime) 
								&& !(dataCellType is GeneralCellType && ((GeneralCellType)dataCellType).IsDateFormat) 
								&& !(dataCellType is DateTimeCellType) 
								&& !(dataFormatter is GeneralFormatter && ((GeneralFormatter)dataFormatter).IsDateFormat) )
							{
								isDateType = false;
							}
							else
							{
								isDateType = true;
							}								
							if (isDateType)
							{
								if (valueObj is DateTime)
								{
									//month is equal
									if (baseValue == ((DateTime)valueObj).Month)
									{
										columnRange.Add(sheetView.GetViewRowFromModelRow(rowIndex));
									}
								}
								else if (CalcConvert.IsNumber(valueObj))
								{
									//month is equal
									if (baseValue == FarPoint.CalcEngine.CalcConvert.ToDateTime(valueObj).Month)
									{
										columnRange.Add(sheetView.GetViewRowFromModelRow(rowIndex));
									}
								}
								
							}
						}
					}
					#endregion
					break;

				// Quarter types run the same checks as months but require the month to lie in
				// [baseValue, maxValue). Example: Q3 sets 7 and 10, so July, August and September
				// pass and October does not.
				case DynamicFilterType.Q1 :
				case DynamicFilterType.Q2 :
				case DynamicFilterType.Q3 :
				case DynamicFilterType.Q4 :
					#region DateTime type
					while(true)
					{
						if (isRowModel2)
						{
							rowIndex = rowModel2.NextNonEmptyRow(rowIndex);
							if (rowIndex == -1)
								rowIndex = tempEndRow;
						}
						else if (isRowModel)
						{
							rowIndex++;
							if (rowIndex < tempEndRow && !rowModel.IsRowUsed(rowIndex))
							{
								continue;
							}
						}
						else
						{
							rowIndex++;
						}

						// Exit while loop if there are no more usable row index values
						if (rowIndex >= tempEndRow)
							break;

						if (isFilterLbyte)
						{
							//skip the rows listed by the row filter
							if (Array.BinarySearch(rowFilterRows, startPos, endPos, rowIndex) >= 0)
							{
								startPos++;
								endPos--;
								//if all Rows find end search
								if (endPos == 0)
									isFilterLbyte = false;
								continue;
							}
						}
						// get value info
						valueObj = dataModel.GetValue(rowIndex, modelColumn);
					
						//range[i] = index; is there a value?
						if (valueObj != null)							
						{
							GetSingleValueInfo(rowIndex, modelColumn, viewColumn, isConditionalFormatLbyte, ref valueObj, styleModel, composedStyleModel, cfModel, out dataCellType, out dataFormatter, evalFormat);

							if (valueObj is DateTimeOffset)
							{
								DateTimeOffset offset = (DateTimeOffset)valueObj;
								valueObj = offset.DateTime;
							}

							//if value None double
							if (!(valueObj is System.DateTime) 
								&& !(dataCellType is GeneralCellType && ((GeneralCellType)dataCellType).IsDateFormat) 
								&& !(dataCellType is DateTimeCellType) 
								&& !(dataFormatter is GeneralFormatter && ((GeneralFormatter)dataFormatter).IsDateFormat))
							{
								isDateType = false;
							}
							else
							{
								isDateType = true;
							}								
							if (isDateType)
							{
								if (valueObj is DateTime)
								{
									double month = ((DateTime)valueObj).Month;
									if (month >= baseValue &&
										month < maxValue)
									{
										columnRange.Add(sheetView.GetViewRowFromModelRow(rowIndex));
									}
								}
								else if (CalcConvert.IsNumber(valueObj))
								{
									double month = CalcConvert.ToDateTime(valueObj).Month;
									if (month >= baseValue &&
										month < maxValue)
									{
										columnRange.Add(sheetView.GetViewRowFromModelRow(rowIndex));
									}
								}
								
							}
						}
					}
					#endregion
					break;
			}//switch (cType)

			// The result is sorted only when HasHorizontalGridLines is true, the same condition
			// under which listed rows were mapped to model rows.
			if (columnRange.Count > 0)
			{
				int[] result = columnRange.ToArray();

				if (sheetView.HasHorizontalGridLines)
					Array.Sort<int>(result);

				return result;
			}

			// No match gives null rather than an empty array.
			return null;
		} //if (isTakeRelativeToOADate)

		//take by value
		int compositeStyleModelRow = evalFormat? 0 : styleModel.AltRowCount;

		// Average path: the alternating-row index is the row modulo compositeStyleModelRow, which
		// is AltRowCount unless formats are evaluated.
		IRenderer dataCellRenderer;
		// Whole and fractional values are summed separately and added together after the walk.
		double total = 0f;
		double total1 = 0f;
			
		//Main logic
		while (true)
		{
			if (isRowModel2)
			{
				rowIndex = rowModel2.NextNonEmptyRow(rowIndex);
				if (rowIndex == -1)
					rowIndex = tempEndRow;
			}
			else if (isRowModel)
			{
				rowIndex++;
				if (rowIndex < tempEndRow && !rowModel.IsRowUsed(rowIndex))
				{
					continue;
				}
			}
			else
			{
				rowIndex++;
			}

			// Exit while loop if there are no more usable row index values
			if (rowIndex >= tempEndRow)
				break;

			if (isFilterLbyte) 
			{
				//skip the rows listed by the row filter
				if (Array.BinarySearch(rowFilterRows, startPos, endPos, rowIndex) >= 0)
				{
					startPos ++;
					endPos --;
					//if all Rows find end search
					if (endPos == 0)
						isFilterLbyte = false;
					continue;
				}
			}
			// get value info
			valueObj = dataModel.GetValue(rowIndex, modelColumn);
					
			//range[i] = index; is there a value?
			if (valueObj != null)							
			{
				// if is Numeric then tranfer value to double
				if (CalcConvert.IsNumber(valueObj))
				{
					// Only the renderer is needed here, to unmask password cells; cell types and
					// formatters are not checked, so any number counts.
					if (isComposedStyleModel)
					{
						if (composedStyleModel is ICompositeStyleSource)
						{
							dataCellRenderer = ((ICompositeStyleSource)composedStyleModel).GetCompositeInfo(rowIndex, modelColumn, 0, _tempCII, evalFormat).Renderer;
						}
						else
						{
							dataCellRenderer = composedStyleModel.GetCompositeInfo(rowIndex, modelColumn, rowIndex % compositeStyleModelRow, _tempCII).Renderer;
						}
					}
					else
					{
						dataCellRenderer = styleModel.GetCompositeInfo(rowIndex, modelColumn, rowIndex % compositeStyleModelRow, _tempCII).Renderer;
					}
					//if not double then use renderer to convert it to double
					if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref valueObj, dataCellRenderer) && !CalcConvert.IsNumber(valueObj))
					{
						// A value that the renderer did not convert and that is no longer numeric
						// is left out of both the sum and the count.
						continue;
					}
					double v = CalcConvert.ToDouble(valueObj);
					if (Math.Floor(v) == (double)v)
					{
						total = total + v;
					}
					else 
					{
						total1 = total1 + v;
					}
					// columnRange briefly holds model rows here; the second pass converts the kept
					// rows to view rows.
					columnRange.Add(rowIndex);
				}
			}
		}
			
		
		//add int and double
		total = total + total1;
		//If record count is greater than zero
		int minCount = columnRange.Count;
		// Example: values 2, 4 and 9 give a total of 15 and a mean of 5; AboveAverage keeps only
		// 9, BelowAverage keeps 2 and 4, and a value equal to the mean is never kept.
		if (minCount > 0)
		{
			double result = (double)(total / minCount);
			// The mean is stored in baseValue, so it stays readable after the filter runs and is
			// written out by Serialize.
			baseValue = result;
			int newCount = 0;
			// Values are read again from the data model, and kept rows are packed in place at the
			// front of columnRange, with newCount counting them.
			if (dynamicFilterType == DynamicFilterType.AboveAverage)
			{
				//if value > average then store it
				for (int i = 0; i < minCount; i++)
				{
					double v = CalcConvert.ToDouble(this.sheetView.DataModel.GetValue(columnRange[i], modelColumn));
					if (v > result)
					{
						columnRange[newCount] = this.sheetView.GetViewRowFromModelRow(columnRange[i]);
						newCount++;
					}
				}
			}
			else 
			{
				//if value < average then store it
				for (int i = 0; i < minCount; i++)
				{
					double v = CalcConvert.ToDouble(this.sheetView.DataModel.GetValue(columnRange[i], modelColumn));
					if (v < result)
					{
						columnRange[newCount] = this.sheetView.GetViewRowFromModelRow(columnRange[i]);
						newCount++;
					}
				}
			}
			//has avaliable record
			if (newCount > 0)
			{
				// Only the packed front part of the list is copied out.
				int [] resultList = new int[newCount];
				columnRange.CopyTo(0, resultList, 0, newCount);

				if (sheetView.HasHorizontalGridLines)
					Array.Sort<int>(resultList);

				return resultList;
			}
		}
		// Null when no row is numeric or none lies strictly on the chosen side of the mean.
		return null;
	}//Filter

	#region Set Take Value
	/// <summary>
	///Get Velue
	/// </summary>
	private void SetValues()
	{	
		System.DateTime a;
		System.DateTime b;

		// Relative periods take their start and end dates from ResourceStrings3 as OA dates;
		// months set only baseValue and leave maxValue unchanged; quarters set a month range whose
		// end is one past the last month. Any other type, including the averages, resets both
		// bounds to zero.
		switch (dynamicFilterType)
		{
			case DynamicFilterType.LastMonth:
				ResourceStrings3.GetLastMonth(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate() ;
				break;
			case DynamicFilterType.LastQuarter:
				ResourceStrings3.GetLastQuarter(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.LastWeek :
				ResourceStrings3.GetLastWeek(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.LastYear :
				ResourceStrings3.GetLastYear(out a,out b);
				this.baseValue  =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.M1:
				this.baseValue=1;
				break;
			case DynamicFilterType.M2:
				this.baseValue=2;
				break;
			case DynamicFilterType.M3:
				this.baseValue=3;
				break;
			case DynamicFilterType.M4:
				this.baseValue=4;
				break;
			case DynamicFilterType.M5:
				this.baseValue=5;
				break;
			case DynamicFilterType.M6:
				this.baseValue=6;
				break;
			case DynamicFilterType.M7:
				this.baseValue=7;
				break;
			case DynamicFilterType.M8:
				this.baseValue=8;
				break;
			case DynamicFilterType.M9:
				this.baseValue=9;
				break;
			case DynamicFilterType.M10:
				this.baseValue=10;
				break;
			case DynamicFilterType.M11:
				this.baseValue=11;
				break;
			case DynamicFilterType.M12:
				this.baseValue=12;
				break;
			case DynamicFilterType.NextMonth :
				ResourceStrings3.GetNextMonth(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.NextQuarter :
				ResourceStrings3.GetNextQuarter(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.NextWeek :
				ResourceStrings3.GetNextWeek(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.NextYear :
				ResourceStrings3.GetNextYear(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			// Q1 covers months 1 to 3: month 1 is included and month 4 is excluded.
			case DynamicFilterType.Q1 :
				baseValue=1;
				maxValue=4;
				break;
			case DynamicFilterType.Q2 :
				baseValue=4;
				maxValue=7;
				break;
			case DynamicFilterType.Q3 :
				baseValue=7;
				maxValue=10;
				break;
			case DynamicFilterType.Q4 :
				baseValue=10;
				maxValue=13;
				break;
			case DynamicFilterType.ThisMonth :
				ResourceStrings3.GetThisMonth(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.ThisQuarter :
				ResourceStrings3.GetThisQuarter(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.ThisWeek :
				ResourceStrings3.GetThisWeek(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.ThisYear :
				ResourceStrings3.GetThisYear(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.Today :
				ResourceStrings3.GetToday(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.Tomorrow :
				ResourceStrings3.GetTomorrow(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.YearToDate :
				ResourceStrings3.GetYearToDate(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			case DynamicFilterType.Yesterday :
				ResourceStrings3.GetYesterday(out a,out b);
				this.baseValue =a.ToOADate();
				this.maxValue=b.ToOADate();
				break;
			default:
				this.baseValue=0;
				this.maxValue=0;
				break;
		}
	}
	#endregion

	#region Single Value Convert
	/// <summary>
	/// Single Value Convert 
	/// </summary>
	private bool GetSingleValueInfo(int row, int column, int viewColumn, bool isConditionalFormatLbyte
		, ref object value, ISheetStyleModel styleModel, IOptimizedFilterStyleModel composedStyleModel
		, IConditionalFormattingModel cfModel, out ICellType dataCellType, out IFormatter dataFormatter
		, bool evalFormat)
	{
		// Fills _tempCII from the composed style model when there is one, otherwise from the plain
		// style model, and hands back the cell type and formatter for the date test. The return
		// value tells whether TryMaskPasswordValue changed the value.
		dataCellType = null;
		dataFormatter = null;

		// if is a composed model then get cell type info from that
		if (composedStyleModel != null)
		{
			if (composedStyleModel is ICompositeStyleSource)
			{
				// An ICompositeStyleSource receives evalFormat and alternating index 0; other
				// models receive the row modulo AltRowCount.
				_tempCII = ((ICompositeStyleSource)composedStyleModel).GetCompositeInfo(row, column, 0, _tempCII, evalFormat);
			}
			else
			{
				_tempCII = composedStyleModel.GetCompositeInfo(row, column, row % styleModel.AltRowCount, _tempCII);
			}
		}
		else
		{
			//get defaultstyle celltype and formatter
			_tempCII = styleModel.GetCompositeInfo(row, column, row % styleModel.AltRowCount, _tempCII);
		}

		dataCellType = _tempCII.CellType;
		dataFormatter = _tempCII.Formatter;
		
		bool isConverted = ConditionalFormattingUtils.TryMaskPasswordValue(ref value, _tempCII.Renderer);			

		//check conditional formatting
		//this part is slow
		row = this.sheetView.GetViewRowFromModelRow(row);
		// Pre-paint rules are looked up by view row and view column, so the row is converted to a
		// view row just above; this lookup runs once per row.
		if (isConditionalFormatLbyte)
		{
			IPrePaintTextConditionalFormattingRule rule1;
			IPrePaintConditionalFormattingRule rule2;
			this.sheetView.GetPrePaintRulesInternal(
				row, viewColumn, out rule2, out rule1, true, false);
			if (rule2 !=null)
			{					
				// Only a successful result that carries a style with a formatter replaces the
				// formatter; the cell type stays as the style gave it.
				PrePaintResult result = rule2.Execute(row, viewColumn, value);
				if (result.Success && result.Style != null)
				{
					if (result.Style.Formatter != null)
					{
						dataFormatter = result.Style.Formatter;
					}
				}
			}
		}

		return isConverted;
	}
	#endregion

	#region ShowInDropDown
	/// <summary>
	/// The item is always listed in the drop-down, whatever the column's rows.
	/// </summary>
	public override bool ShowInDropDown(int modelColumn, int[] rows)
	{
		return true;
	}
	#endregion
	
	#region Label
	public string Label
	{
		get 
		{
			// The label text is looked up under "DynamicFilter." followed by the enum member name.
			return ResourceStrings3.GetString("DynamicFilter." + this.dynamicFilterType.ToString());
		}
	}
	#endregion

	#region ObjectValue
	/// <summary>
	/// The getter always returns null; the setter accepts a DynamicFilterType or a value that
	/// Enum.IsDefined accepts, such as a member name, and any other value leaves the type
	/// unchanged.
	/// </summary>
	public object ObjectValue
	{
		get
		{
			return null;
		}
		set
		{	
			if (value is DynamicFilterType)
			{					
				this.dynamicFilterType = (DynamicFilterType)value;
			}
			else
			{
				if (Enum.IsDefined(typeof(DynamicFilterType), value))
				{
					this.dynamicFilterType = (DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), value.ToString());
				}
			}
		}
	}

	/// <summary>
	/// The value cannot be edited directly; the type changes only through the setters.
	/// </summary>
	public bool IsObjectValueEditable
	{
		get
		{
			return false;
		}
	}
	#endregion

	#region Clone
	///<summary>
	///Creates a new object that is a copy of the current instance.
	///
	///</summary>
	///<returns>
	///A new object that is a copy of this instance.
	///</returns>
	///<filterpriority>2</filterpriority>
	public object Clone()
	{
		// The copy gets the filter type and both bounds; the display-at-top flag is not copied
		// here.
		DynamicFilterItem clonedItem=new DynamicFilterItem(this.FilterType);
		clonedItem.baseValue=this.baseValue;
		clonedItem.maxValue=this.maxValue;
		return clonedItem;
	}
	#endregion
	
	public DynamicFilterType FilterType
	{
		get
		{
			return this.dynamicFilterType;
		}
		set
		{
			this.dynamicFilterType = value;
		}
	}
	#region ctor
	/// <summary>
	/// Every instance gets its own style buffer through this constructor.
	/// </summary>
	private DynamicFilterItemCore()
	{
		this._tempCII = new StyleInfo();
	}

	public DynamicFilterItemCore(DynamicFilterType value):this()
	{			
		FilterType=value;
	}
	#endregion

	#region IsCustomFilter
	/// <summary>
	/// Always reported as a custom filter.
	/// </summary>
	internal override bool IsCustomFilter()
	{
		return true;
	}
	#endregion
	#endregion
}
#endregion
