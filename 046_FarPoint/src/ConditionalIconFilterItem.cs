/// <summary>
/// Filters a sheet column by a conditional-formatting icon held in one field, which Serialize and
/// Deserialize store under an IconFilter element. Filter(column) passes through the three-argument
/// interface overload to the four-argument one, which walks the sheet's model rows. In that walk
/// only the None icon adds rows. For any other icon the list stays empty and null comes back.
/// ObjectValue exposes the icon as an image from IconSetCache, or as an empty string for None.
/// </summary>
[System.SerializableAttribute()]
internal class ConditionalIconFilterItem : FarPoint.Win.Spread.BaseFilterItem, IFilterListItem, FarPoint.Win.Spread.IFilterItem, System.ICloneable, IIntegerFilterB, IIntegerFilterA {
	private FarPoint.Win.Spread.ConditionalFormattingIcon icon;
	private bool displayAtTopOfList;

	public FarPoint.Win.Spread.ConditionalFormattingIcon Icon {
		get { return icon; }
		set {
			// Custom icons throw ArgumentOutOfRangeException. The public constructor also goes
			// through this setter.
			if (value == FarPoint.Win.Spread.ConditionalFormattingIcon.Custom) {
				throw new System.ArgumentOutOfRangeException("Cannot filter a custom icon");
			}
			icon = value;
		}
	}

	public override bool Equals(object obj) {
		if (!(obj is ConditionalIconFilterItem)) {
			return false;
		}
		ConditionalIconFilterItem other = (ConditionalIconFilterItem)obj;
		// The same instance is equal at once. Otherwise the display name (ignoring case) and the
		// icon must both match.
		if (this == other) {
			return true;
		}
		return DisplayName.Equals(other.DisplayName, System.StringComparison.CurrentCultureIgnoreCase) && Icon == other.Icon;
	}

	public override int GetHashCode() {
		return base.GetHashCode();
	}

	private ConditionalIconFilterItem() {
	}

	public ConditionalIconFilterItem(FarPoint.Win.Spread.ConditionalFormattingIcon icon) {
		Icon = icon;
	}

	public override bool Deserialize(System.Xml.XmlNodeReader reader) {
		bool result = base.Deserialize(reader);
		if (result && !reader.IsEmptyElement) {
			bool inFilter = false;
			bool inDisplayAtTopOfList = false;
			bool inIcon = false;
			bool done = false;
			while (!done && reader.Read()) {
				switch (reader.NodeType) {
				case System.Xml.XmlNodeType.Element:
					if (reader.Name.Equals("IconFilter")) {
						inFilter = true;
					} else if (reader.Name.Equals("displayAtTopOfList")) {
						inDisplayAtTopOfList = true;
					} else if (reader.Name.Equals("icon")) {
						inIcon = true;
					}
					break;
				case System.Xml.XmlNodeType.Text:
					if (inDisplayAtTopOfList) {
						displayAtTopOfList = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
					} else if (inIcon) {
						// The text is the enum name written by Serialize and is parsed by name.
						icon = (FarPoint.Win.Spread.ConditionalFormattingIcon)System.Enum.Parse(typeof(FarPoint.Win.Spread.ConditionalFormattingIcon), reader.Value);
					}
					break;
				case System.Xml.XmlNodeType.EndElement:
					if (inFilter && reader.Name.Equals("IconFilter")) {
						done = true;
					} else if (inDisplayAtTopOfList && reader.Name.Equals("displayAtTopOfList")) {
						inDisplayAtTopOfList = false;
					} else if (inIcon && reader.Name.Equals("icon")) {
						inIcon = false;
					}
					break;
				}
			}
		}
		return result;
	}

	public override bool Serialize(System.Xml.XmlTextWriter writer) {
		bool result = base.Serialize(writer);
		if (result) {
			writer.WriteStartElement("IconFilter");
			// XmlConvert writes lower-case true or false, which Deserialize reads back after
			// lowering.
			writer.WriteElementString("displayAtTopOfList", System.Xml.XmlConvert.ToString(displayAtTopOfList));
			writer.WriteElementString("icon", icon.ToString());
			writer.WriteEndElement();
		}
		return result;
	}

	public override string DisplayName {
		get { return ResourceStrings3.GetString("DisplayName.IconFilter"); }
	}

	public override bool DisplayAtTopOfList {
		get { return displayAtTopOfList; }
		set { displayAtTopOfList = value; }
	}

	public override int[] Filter(int column) {
		return ((IIntegerFilterB)this).Filter(column, -1, -1);
	}

	int[] IIntegerFilterB.Filter(int column, int startRow, int endRow) {
		// The given bounds are replaced by -1, so this overload covers the whole sheet.
		return ((IIntegerFilterA)this).Filter(column, -1, -1, false);
	}

	int[] IIntegerFilterA.Filter(int column, int startRow, int endRow, bool unused) {
		System.Collections.Generic.List<int> rows = new System.Collections.Generic.List<int>();
		if (sheetView == null) {
			return null;
		}
		if (startRow < 0) {
			startRow = 0;
		}
		if (endRow < 0) {
			endRow = sheetView.RowCount - 1;
		}
		if (endRow < 0 || endRow < startRow) {
			return null;
		}
		int row = startRow - 1;
		int stopRow = endRow + 1;
		bool isBound = sheetView.DataSource != null;
		FarPoint.Win.Spread.Model.ISheetDataModel dataModel = sheetView.DataModel;
		FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 nextRowSupport = null;
		FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport rowUsedSupport = null;
		bool useNextRow = !isBound && dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
		bool useRowUsed = !isBound && dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport;
		if (useNextRow) {
			nextRowSupport = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)dataModel;
		} else if (useRowUsed) {
			rowUsedSupport = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)dataModel;
		}
		// On the IsRowUsed path row starts on startRow itself and moves on at the end of each
		// pass. The other paths advance first.
		if (!useNextRow && useRowUsed) {
			row = startRow;
		}
		// When the data model is not a group model and conditional formatting offers the optimized
		// interface, the method returns null at once.
		FarPoint.Win.Spread.IOptimizedFilterConditionalFormattingModel optimizedModel = sheetView.DataModel is FarPoint.Win.Spread.Model.IGroupSupport ? null : sheetView.ConditionalFormatting as FarPoint.Win.Spread.IOptimizedFilterConditionalFormattingModel;
		if (optimizedModel != null) {
			return null;
		}
		bool matchNone = icon == FarPoint.Win.Spread.ConditionalFormattingIcon.None;
		while (true) {
			int previousRow = row;
			if (useNextRow) {
				row = nextRowSupport.NextNonEmptyRow(row);
				if (row == -1) {
					row = stopRow;
				}
			} else if (useRowUsed) {
				if (row >= stopRow) {
					break;
				}
				// Unused rows are passed over without being added.
				if (!rowUsedSupport.IsRowUsed(row)) {
					row++;
					continue;
				}
			} else {
				row++;
			}
			if (matchNone) {
				// For None, empty rows jumped over by NextNonEmptyRow are added too.
				for (int skippedRow = previousRow + 1; skippedRow < row; skippedRow++) {
					rows.Add(sheetView.GetViewRowFromModelRow(skippedRow));
				}
			}
			if (row >= stopRow) {
				break;
			}
			if (matchNone) {
				rows.Add(sheetView.GetViewRowFromModelRow(row));
			}
			if (!useNextRow && useRowUsed) {
				row++;
			}
		}
		if (rows.Count > 0) {
			int[] result = rows.ToArray();
			if (sheetView.HasHorizontalGridLines) {
				System.Array.Sort<int>(result);
			}
			return result;
		}
		return null;
	}

	public override bool ShowInDropDown(int column, int[] rows) {
		return true;
	}

	public string Label {
		get { return ResourceStrings3.GetString("IconFilter.Label"); }
	}

	public object ObjectValue {
		get {
			// None maps to an empty string, and any other icon maps to its image.
			if (icon == FarPoint.Win.Spread.ConditionalFormattingIcon.None) {
				return string.Empty;
			}
			return IconSetCache.GetIconImage(icon);
		}
		set {
			// null selects None. Other values are turned into an enum name and parsed; if that
			// throws, icon keeps its old value.
			if (value == null) {
				icon = FarPoint.Win.Spread.ConditionalFormattingIcon.None;
				return;
			}
			try {
				string name = System.Enum.GetName(typeof(FarPoint.Win.Spread.ConditionalFormattingIcon), value);
				icon = (FarPoint.Win.Spread.ConditionalFormattingIcon)System.Enum.Parse(typeof(FarPoint.Win.Spread.ConditionalFormattingIcon), name);
			} catch {
			}
		}
	}

	public bool IsObjectValueEditable {
		get { return false; }
	}

	public object Clone() {
		// The copy is an IconFilterItem carrying the same icon.
		return new FarPoint.Win.Spread.IconFilterItem(icon);
	}

	internal override bool IsCustomFilter() {
		return true;
	}
}
