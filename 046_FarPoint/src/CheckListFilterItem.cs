/// <summary>
/// Filters a sheet column by a checklist of values, keeping the view rows whose cells match any
/// checked string or date group, and blank cells too when filterBlank is set. Filter(column) goes
/// through the three-argument interface overload to the four-argument Filter, which walks model
/// rows and turns each hit into a view row. That walk reads the valueItems list and the filterBlank
/// flag, the same state that Serialize and Deserialize store under a MultiValuesFilter element and
/// that Equals compares. With no checked values the item acts as a plain blank or not-blank filter,
/// as Label reports.
/// </summary>
[System.SerializableAttribute()]
internal class CheckListFilterItem : FarPoint.Win.Spread.BaseFilterItem, IFilterListItem, FarPoint.Win.Spread.IFilterItem, System.ICloneable, IIntegerFilterB, IIntegerFilterA {
	private bool displayAtTopOfList;
	/// <summary>
	/// The checked values. A cell passes when any one of them matches, and an empty list makes
	/// Filter compare display-text blankness with filterBlank instead.
	/// </summary>
	private FarPoint.Win.Spread.FilterItemValueCollection valueItems;
	/// <summary>
	/// When true, blank cells pass alongside the checked values. With no checked values it selects
	/// blank rows instead of non-blank ones.
	/// </summary>
	private bool filterBlank;

	/// <summary>
	/// Equal only to a MultiValuesFilterItem whose base state, blank flag and value collection, as
	/// judged by FilterItemValueCollection.AreEqual, all match.
	/// </summary>
	public override bool Equals(object obj) {
		if (!(obj is FarPoint.Win.Spread.MultiValuesFilterItem) || !base.Equals(obj)) {
			return false;
		}
		FarPoint.Win.Spread.MultiValuesFilterItem other = (FarPoint.Win.Spread.MultiValuesFilterItem)obj;
		return FilterBlank == other.FilterBlank && FarPoint.Win.Spread.FilterItemValueCollection.AreEqual(ValueItems, other.FilterItems);
	}

	public override int GetHashCode() {
		return base.GetHashCode();
	}

	public override bool Deserialize(System.Xml.XmlNodeReader reader) {
		bool result = base.Deserialize(reader);
		// Children are read only when base reading succeeded and the current element is not
		// self-closing.
		if (result && !reader.IsEmptyElement) {
			bool inFilter = false;
			bool inDisplayAtTopOfList = false;
			bool inFilterBlank = false;
			bool done = false;
			// Reads until the closing MultiValuesFilter tag. The in* flags record which element
			// the next text node belongs to.
			while (!done && reader.Read()) {
				switch (reader.NodeType) {
				case System.Xml.XmlNodeType.Element:
					if (reader.Name.Equals("MultiValuesFilter")) {
						inFilter = true;
					} else if (reader.Name.Equals("displayAtTopOfList")) {
						inDisplayAtTopOfList = true;
					} else if (reader.Name.Equals("filterBlank")) {
						inFilterBlank = true;
					} else if (reader.Name.Equals("ValueFilterItems")) {
						// The value collection reads its own children from the same reader.
						valueItems.Deserialize(reader);
					}
					break;
				case System.Xml.XmlNodeType.Text:
					if (inDisplayAtTopOfList) {
						// bool.ToString writes True or False, while XmlConvert.ToBoolean accepts
						// only lower-case true and false (or 1 and 0), hence the lowering.
						displayAtTopOfList = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
					} else if (inFilterBlank) {
						filterBlank = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
					}
					break;
				case System.Xml.XmlNodeType.EndElement:
					if (inFilter && reader.Name.Equals("MultiValuesFilter")) {
						done = true;
					} else if (inDisplayAtTopOfList && reader.Name.Equals("displayAtTopOfList")) {
						inDisplayAtTopOfList = false;
					} else if (inFilterBlank && reader.Name.Equals("filterBlank")) {
						inFilterBlank = false;
					}
					break;
				}
			}
		}
		return result;
	}

	public override bool Serialize(System.Xml.XmlTextWriter writer) {
		// Writes the layout Deserialize expects after the base output: displayAtTopOfList,
		// filterBlank and the ValueFilterItems wrapper, all inside MultiValuesFilter.
		bool result = base.Serialize(writer);
		if (result) {
			writer.WriteStartElement("MultiValuesFilter");
			writer.WriteElementString("displayAtTopOfList", displayAtTopOfList.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteElementString("filterBlank", filterBlank.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteStartElement("ValueFilterItems");
			valueItems.Serialize(writer);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		return result;
	}

	public override string DisplayName {
		get { return ResourceStrings3.GetString("DisplayName.MultiValuesFilter"); }
	}

	public override bool DisplayAtTopOfList {
		get { return displayAtTopOfList; }
		set { displayAtTopOfList = value; }
	}

	/// <summary>
	/// Whole column: the four-argument overload widens the -1 bounds to the first and last sheet
	/// row.
	/// </summary>
	public override int[] Filter(int column) {
		return ((IIntegerFilterB)this).Filter(column, -1, -1);
	}

	int[] IIntegerFilterB.Filter(int column, int startRow, int endRow) {
		// The bounds are passed through; -1 for either one means the start or end of the sheet.
		return ((IIntegerFilterA)this).Filter(column, startRow, endRow, false);
	}

	int[] IIntegerFilterA.Filter(int column, int startRow, int endRow, bool unused) {
		// Returns view row indexes, or null rather than an empty array when there is no sheet, no
		// value list, an empty range or no match.
		if (sheetView == null) {
			return null;
		}
		System.Collections.Generic.List<FarPoint.Win.Spread.FilterItemValue> values = valueItems.Innerlist;
		if (values == null) {
			return null;
		}
		int valueCount = values.Count;
		System.Collections.Generic.List<int> rows = new System.Collections.Generic.List<int>();
		if (startRow < 0) {
			startRow = 0;
		}
		if (endRow < 0) {
			endRow = sheetView.RowCount - 1;
		}
		// A sheet with no rows leaves endRow at -1, and a start past the end also yields null.
		if (endRow < 0 || endRow < startRow) {
			return null;
		}
		// row begins one before the range because each pass advances it first.
		int row = startRow - 1;
		int stopRow = endRow + 1;
		int viewColumn = -1;
		bool hasViewColumn = false;
		bool isBound = sheetView.DataSource != null;
		FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 nextRowSupport = null;
		FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport rowUsedSupport = null;
		FarPoint.Win.Spread.Model.ISheetDataModel dataModel = sheetView.DataModel;
		// Bound sheets walk every row. Unbound models that can report their next non-empty row let
		// the loop jump over empty stretches, and IsRowUsed is the fallback.
		bool useNextRow = !isBound && dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
		bool useRowUsed = !isBound && dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport;
		if (useNextRow) {
			nextRowSupport = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)dataModel;
		} else if (useRowUsed) {
			rowUsedSupport = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)dataModel;
		}
		FarPoint.Win.Spread.Model.IOptimizedFilterStyleModel filterStyleModel = sheetView.StyleModel as FarPoint.Win.Spread.Model.IOptimizedFilterStyleModel;
		bool hasFilterStyleModel = filterStyleModel != null;
		bool sortResult = sheetView.HasHorizontalGridLines;
		// With DisplayZero off a zero shows as empty, so it counts as blank below.
		bool hideZero = !sheetView.DisplayZero;
		while (true) {
			int previousRow = row;
			if (useNextRow) {
				// NextNonEmptyRow returns -1 past the last filled row. Mapping that to stopRow
				// lets the gap loop add the trailing empty rows before the walk ends.
				row = nextRowSupport.NextNonEmptyRow(row);
				if (row == -1) {
					row = stopRow;
				}
			} else if (useRowUsed) {
				row++;
				if (row < stopRow && !rowUsedSupport.IsRowUsed(row)) {
					continue;
				}
			} else {
				row++;
			}
			// Rows jumped over are empty, so they count as blanks. Example: previousRow 2 and row
			// 6 add the view rows for model rows 3, 4 and 5.
			if (filterBlank) {
				for (int skippedRow = previousRow + 1; skippedRow < row; skippedRow++) {
					rows.Add(sheetView.GetViewRowFromModelRow(skippedRow));
				}
			}
			if (row >= stopRow) {
				break;
			}
			object value = dataModel.GetValue(row, column);
			bool isHiddenZero = hideZero && FarPoint.CalcEngine.CalcConvert.IsNumber(value) && FarPoint.CalcEngine.CalcConvert.ToDouble(value) == 0d;
			// Blank means null, a string of only spaces, or a hidden zero.
			if ((value == null || value is string && ResourceStrings3.IsNullOrEmpty(value.ToString().Trim(' '))) | isHiddenZero) {
				if (filterBlank) {
					rows.Add(sheetView.GetViewRowFromModelRow(row));
				}
			} else if (valueCount == 0) {
				if (!hasViewColumn) {
					// The view column is looked up on first need and reused for every later row.
					viewColumn = sheetView.GetViewColumnFromModelColumn(column);
					hasViewColumn = true;
				}
				int viewRow = sheetView.GetViewRowFromModelRow(row);
				string text = sheetView.GetDisplayText(viewRow, viewColumn);
				bool isBlank = text == null || ResourceStrings3.IsNullOrEmpty(text.Trim(' '));
				if (isBlank == filterBlank) {
					rows.Add(viewRow);
				}
			} else {
				int viewRow = sheetView.GetViewRowFromModelRow(row);
				bool styleLoaded = false;
				FarPoint.Win.Spread.CellType.ICellType cellType = null;
				FarPoint.Win.Spread.CellType.IFormatter formatter = null;
				bool matched = false;
				bool dateChecked = false;
				bool isDate = value is System.DateTime || value is System.DateTimeOffset;
				System.DateTime dateValue = isDate ? FarPoint.CalcEngine.CalcConvert.ToDateTime(value) : System.DateTime.FromOADate(0d);
				if (!hasViewColumn) {
					viewColumn = sheetView.GetViewColumnFromModelColumn(column);
					hasViewColumn = true;
				}
				string text = sheetView.GetDisplayText(viewRow, viewColumn);
				// A value that displays as blank is kept when blanks are wanted. Setting matched
				// skips the value loop, so the row is added once.
				bool addAsBlank = filterBlank && (text == null || ResourceStrings3.IsNullOrEmpty(text.Trim(' ')));
				matched = addAsBlank;
				if (addAsBlank) {
					rows.Add(viewRow);
				}
				// Stops at the first matching value, so each row is added at most once.
				for (int index = 0; index < valueCount && !matched; index++) {
					FarPoint.Win.Spread.FilterItemValue item = values[index];
					switch (item.valueType) {
					case FarPoint.Win.Spread.FilterItemValue.ValueType.DateTime:
						// Whether the cell counts as a date is worked out once per row, on the
						// first DateTime item, and reused for the rest.
						if (!dateChecked) {
							if (!styleLoaded) {
								// The style is fetched once per row, from the optimized style
								// model when there is one, else from the cell's StyleInfo.
								if (hasFilterStyleModel) {
									filterStyleModel.GetCompositeCellType(row, column, out cellType, out formatter);
								} else {
									FarPoint.Win.Spread.StyleInfo styleInfo = sheetView.GetStyleInfo(viewRow, viewColumn);
									cellType = styleInfo.CellType;
									formatter = styleInfo.Formatter;
								}
								styleLoaded = true;
							}
							// A DateTime value stays a date only if its formatter's round trip
							// gives a date and its cell type carries a date part. A time-only
							// format makes it not a date.
							if (isDate) {
								if (formatter != null) {
									FarPoint.Win.Spread.CellType.IFormatter2 formatter2 = formatter as FarPoint.Win.Spread.CellType.IFormatter2;
									if (formatter2 == null || formatter2.SupportStandardFormatString) {
										object parsed = formatter.Parse(formatter.Format(dateValue));
										isDate = parsed is System.DateTime || parsed is System.DateTimeOffset;
									}
								}
								if (cellType is FarPoint.Win.Spread.CellType.DateTimeCellType) {
									FarPoint.Win.Spread.CellType.DateTimeCellType dateTimeCellType = (FarPoint.Win.Spread.CellType.DateTimeCellType)cellType;
									if (dateTimeCellType.DateTimeFormat == FarPoint.Win.Spread.CellType.DateTimeFormat.UserDefined) {
										isDate = ResourceStrings3.HasDatePart(dateTimeCellType.GetFormatString());
									} else {
										isDate = dateTimeCellType.DateTimeFormat != FarPoint.Win.Spread.CellType.DateTimeFormat.TimeOnly;
									}
								} else if (cellType is FarPoint.Win.Spread.CellType.GeneralCellType) {
									FarPoint.Win.Spread.CellType.GeneralCellType generalCellType = (FarPoint.Win.Spread.CellType.GeneralCellType)cellType;
									System.IFormatProvider provider = null;
									string format = null;
									generalCellType.GetParseFormat(-1, -1, ref format, ref provider);
									isDate = (provider == null || provider is System.Globalization.DateTimeFormatInfo) && ResourceStrings3.HasDatePart(format);
								}
							} else if (FarPoint.CalcEngine.CalcConvert.IsNumber(value)) {
								FarPoint.Win.Spread.CellType.GeneralCellType generalCellType = cellType as FarPoint.Win.Spread.CellType.GeneralCellType;
								if (generalCellType != null) {
									isDate = generalCellType.IsDateFormat && ResourceStrings3.HasDatePart(generalCellType.FormatString);
								} else {
									FarPoint.Win.Spread.CellType.DateTimeCellType dateTimeCellType = cellType as FarPoint.Win.Spread.CellType.DateTimeCellType;
									isDate = dateTimeCellType != null && dateTimeCellType.DateTimeFormat != FarPoint.Win.Spread.CellType.DateTimeFormat.TimeOnly && ResourceStrings3.HasDatePart(dateTimeCellType.GetFormatString());
								}
								if (isDate) {
									dateValue = FarPoint.CalcEngine.CalcConvert.ToDateTime(value);
								}
							}
							dateChecked = true;
						}
						// Each date part flagged in groupingType must be equal, and unflagged
						// parts are ignored. Example: an item grouped by Year and Month matches
						// any cell in that year and month, whatever its day or time.
						if (isDate
							&& ((item.groupingType & FarPoint.Win.Spread.DateTimeGroupingType.Year) == 0 || dateValue.Year == item.dateValue.Year)
							&& ((item.groupingType & FarPoint.Win.Spread.DateTimeGroupingType.Month) == 0 || dateValue.Month == item.dateValue.Month)
							&& ((item.groupingType & FarPoint.Win.Spread.DateTimeGroupingType.Day) == 0 || dateValue.Day == item.dateValue.Day)
							&& ((item.groupingType & FarPoint.Win.Spread.DateTimeGroupingType.Hour) == 0 || dateValue.Hour == item.dateValue.Hour)
							&& ((item.groupingType & FarPoint.Win.Spread.DateTimeGroupingType.Minute) == 0 || dateValue.Minute == item.dateValue.Minute)
							&& ((item.groupingType & FarPoint.Win.Spread.DateTimeGroupingType.Second) == 0 || dateValue.Second == item.dateValue.Second)) {
							rows.Add(viewRow);
							matched = true;
						}
						break;
					case FarPoint.Win.Spread.FilterItemValue.ValueType.String:
						// The trimmed text is stored back, so later String items compare against
						// the same form. null becomes empty.
						text = text == null ? string.Empty : text.Trim(' ');
						if (item.stringValue.Equals(text, System.StringComparison.CurrentCultureIgnoreCase)) {
							rows.Add(viewRow);
							matched = true;
						}
						break;
					}
				}
			}
		}
		// No matches gives null, not an empty array.
		if (rows.Count > 0) {
			int[] result = rows.ToArray();
			if (sortResult) {
				System.Array.Sort<int>(result);
			}
			return result;
		}
		return null;
	}

	public override bool ShowInDropDown(int column, int[] rows) {
		return true;
	}

	/// <summary>
	/// Dropdown caption: blank or not-blank wording when no values are checked, checklist wording
	/// otherwise.
	/// </summary>
	public string Label {
		get {
			if (valueItems == null || valueItems.Count == 0) {
				if (filterBlank) {
					return ResourceStrings3.GetString("MultiValuesFilter.byBlank");
				}
				return ResourceStrings3.GetString("MultiValuesFilter.byNotBlank");
			}
			return ResourceStrings3.GetString("MultiValuesFilter.byChecklist");
		}
	}

	/// <summary>
	/// There is no single editable value: the getter returns null and the setter ignores its input.
	/// </summary>
	public object ObjectValue {
		get { return null; }
		set { }
	}

	public bool IsObjectValueEditable {
		get { return false; }
	}

	/// <summary>
	/// Copies the value list into a new collection and carries over filterBlank.
	/// </summary>
	public object Clone() {
		CheckListFilterItem clone = new CheckListFilterItem(valueItems.Innerlist.ToArray());
		clone.filterBlank = filterBlank;
		return clone;
	}

	public FarPoint.Win.Spread.FilterItemValueCollection ValueItems {
		get {
			// Created on demand if the field is null.
			if (valueItems == null) {
				valueItems = new FarPoint.Win.Spread.FilterItemValueCollection();
			}
			return valueItems;
		}
	}

	public bool FilterBlank {
		get { return filterBlank; }
		set { filterBlank = value; }
	}

	public CheckListFilterItem() {
		valueItems = new FarPoint.Win.Spread.FilterItemValueCollection();
	}

	public CheckListFilterItem(System.Collections.Generic.IEnumerable<FarPoint.Win.Spread.FilterItemValue> values) : this() {
		foreach (FarPoint.Win.Spread.FilterItemValue value in values) {
			valueItems.Add(value);
		}
	}

	public CheckListFilterItem(FarPoint.Win.Spread.FilterItemValue[] values) : this() {
		foreach (FarPoint.Win.Spread.FilterItemValue value in values) {
			valueItems.Add(value);
		}
	}

	public CheckListFilterItem(FarPoint.Win.Spread.FilterItemValueCollection values) : this() {
		// The given collection is used as is, shared with the caller. null keeps the empty one
		// made by this().
		if (values != null) {
			valueItems = values;
		}
	}

	internal override bool IsCustomFilter() {
		return true;
	}
}
