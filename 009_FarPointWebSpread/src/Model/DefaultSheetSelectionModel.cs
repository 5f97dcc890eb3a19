using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Xml;
using System.Globalization;
using FarPoint.Web.Spread;


namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Default Sheet Selection Model
	/// </summary>
	[Serializable]
	public class DefaultSheetSelectionModel : BaseSheetSelectionModel, ISerializeSupport, IEnumerable, ISerializable
	{
		/// <summary>
		/// Written under the key DefaultSheetSelectionModel_saveVersion; the deserializing
		/// constructor reads it but does not yet branch on it.
		/// </summary>
		private const int saveVersion = 0;
		ArrayList items;

		/// <summary>
		/// Create a new instance of the DefaultSheetSelectionModel class.
		/// </summary>
		public DefaultSheetSelectionModel()
		{
			this.items = new ArrayList();
		}

		/// <summary>
		/// Serialize the object from the SerializationInfo object of Sheet View.
		/// </summary>
		/// <param name="info">Serialized information.</param>
		/// <param name="context">Streaming context.</param>
		protected DefaultSheetSelectionModel(SerializationInfo info, StreamingContext context)
		{
			// Every key read here must match a key written in GetObjectData, or deserialization
			// throws for the missing entry.
			int version = info.GetInt32("DefaultSheetSelectionModel_saveVersion");
			this.items = (ArrayList) info.GetValue("items", typeof(ArrayList));
			this.anchorRow = info.GetInt32("anchorRow");
			this.anchorColumn = info.GetInt32("anchorColumn");
			this.leadRow = info.GetInt32("leadRow");
			this.leadColumn = info.GetInt32("leadColumn");
			this.selectionPolicy = (SelectionPolicy) info.GetValue("selectionPolicy", typeof(SelectionPolicy));
		}

		/// <summary>
		/// Store serialization information.
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("DefaultSheetSelectionModel_saveVersion", saveVersion);
			info.AddValue("items", this.items);
			info.AddValue("anchorRow", this.anchorRow);
			info.AddValue("anchorColumn", this.anchorColumn);
			info.AddValue("leadRow", this.leadRow);
			info.AddValue("leadColumn", this.leadColumn);
			info.AddValue("selectionPolicy", this.selectionPolicy);
		}

		int anchorRow;
		int anchorColumn;
		int leadRow;
		int leadColumn;


		/// <summary>
		/// Gets a value indicating the anchor row.
		/// </summary>
		public override int AnchorRow
		{
			get { return this.anchorRow; }
		}

		/// <summary>
		/// Gets value indicating the anchor column.
		/// </summary>
		public override int AnchorColumn
		{
			get { return this.anchorColumn; }
		}

		/// <summary>
		/// Sets the anchor row and anchor column. This also sets the lead row and the lead column to the same values.
		/// </summary>
		/// <param name="row">The anchor row.</param>
		/// <param name="column">The column row.</param>
		public override void SetAnchor(int row, int column)
		{
			this.anchorRow = row;
			this.anchorColumn = column;
			this.leadRow = row;
			this.leadColumn = column;
		}

		/// <summary>
		/// Gets a value indicating the lead row.
		/// </summary>
		public override int LeadRow
		{
			get {return this.leadRow;}
		}

		/// <summary>
		/// Gets a value indicating the lead column.
		/// </summary>
		public override int LeadColumn
		{
			get { return this.leadColumn; }
		}

		/// <summary>
		/// Range is the default, and Serialize leaves the SelectionPolicy element out for this
		/// value, so changing the default changes how older XML is read back.
		/// </summary>
		SelectionPolicy selectionPolicy = SelectionPolicy.Range;

		/// <summary>
		/// Gets or sets a value indicating the selection policy.
		/// </summary>
		public override SelectionPolicy SelectionPolicy
		{
			get
			{
				return this.selectionPolicy;
			}
			set
			{
				this.selectionPolicy = value;
			}
		}

		/// <summary>
		/// Gets a value indicating the number of selections.
		/// </summary>
		public override int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating the selection range at the specified index.
		/// </summary>
		public override CellRange this[int index]
		{
			get
			{
				// An index out of range yields null instead of throwing, matching the base
				// indexer.
				if (index >= 0 && index < this.Count)
					return (CellRange) this.items[index];
				return null;
			}
		}

		/// <summary>
		/// Adds a selection.
		/// </summary>
		/// <param name="row">The start row.</param>
		/// <param name="column">The start column.</param>
		/// <param name="rowCount">The number of rows to extend the selection in 
		/// the vertical direction.</param>
		/// <param name="columnCount">The number of columns to extend the selection
		/// in the horizontal direction.</param>
		public override void AddSelection(int row, int column, int rowCount, int columnCount)
		{
			// -1 stands for a whole-column or whole-row selection, so it is the one negative value
			// allowed, and its count is not checked.
			if (row < -1)
				throw new ArgumentOutOfRangeException("row");
			if (column < -1) 
				throw new ArgumentOutOfRangeException("column");
			if (row != -1 && rowCount < 1)
				throw new ArgumentOutOfRangeException("rowCount");
			if (column != -1 &&columnCount < 1) 
				throw new ArgumentOutOfRangeException("columnCount");

			// For a -1 start the anchor and lead fall back to 0; for example row 3 with rowCount 4
			// gives anchor row 3 and lead row 6.
			this.anchorRow = row >= 0 ? row : 0;
			this.anchorColumn = column >= 0 ? column : 0;
			this.leadRow = row >= 0 ? row + rowCount - 1 : 0;
			this.leadColumn = column >= 0 ? column + columnCount - 1 : 0;

			// Anchor and lead are set before the Single clamp, so in Single mode the lead can
			// still sit past the one stored cell.
			if (this.selectionPolicy == SelectionPolicy.Single)
			{
				// Math.Min leaves a count of -1 or 0 as it is and cuts larger counts to 1.
				rowCount = Math.Min(rowCount, 1);
				columnCount = Math.Min(columnCount, 1);
				ClearSelection();
			}
			else if (this.selectionPolicy == SelectionPolicy.Range)
			{
				// Range keeps only the newest range; MultiRange falls through and appends to the
				// existing list.
				ClearSelection();
			}

			// The range keeps the raw row, column and counts, including any -1, while anchor and
			// lead keep the clamped values.
			items.Add(new CellRange(row, column, rowCount, columnCount));
		}

		/// <summary>
		/// Removes the selection.
		/// </summary>
		/// <param name="row">The start row.</param>
		/// <param name="column">The start column.</param>
		/// <param name="rowCount">The number of rows.</param>
		/// <param name="columnCount">The number of columns.</param>
		public override void RemoveSelection(int row, int column, int rowCount, int columnCount)
		{
			for(int i=0;i < items.Count; i++)
			{
				// The decrement after RemoveAt stops the loop from skipping the element that
				// shifts into slot i, so every matching duplicate is removed.
				if (((CellRange) items[i]).Equals(row, column, rowCount, columnCount))
					items.RemoveAt(i--);
			}
		}

		/// <summary>
		/// Clears the selections.
		/// </summary>
		public override void ClearSelection()
		{
			// Removes from the end so that no elements shift.
			while (this.items.Count > 0)
			{
				CellRange item = (CellRange) this.items[this.items.Count - 1];
				this.items.RemoveAt(this.items.Count - 1);
			}
		}

		/// <summary>
		/// Selects cell(s) and event.
		/// </summary>
		/// <param name="row">The start row index.</param>
		/// <param name="column">The start column index.</param>
		/// <param name="rowCount">The number of rows.</param>
		/// <param name="columnCount">The number of columns.</param>
		public override void SetSelection(int row, int column, int rowCount, int columnCount)
		{
			// Skips the clear and re-add when the single range already matches, leaving anchor and
			// lead unchanged.
			if (this.items.Count == 1 && ((CellRange) items[0]).Equals(row, column, rowCount, columnCount))
				return;
			ClearSelection();
			AddSelection(row, column, rowCount, columnCount);
		}


		/// <summary>
		/// Gets whether the cell is selected. 
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <returns>True or false.</returns>
		public override bool IsSelected(int row, int column)
		{
			for(int i = 0; i < items.Count; i++)
			{
				if (((CellRange) items[i]).Contains(row, column))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets whether any cell in the row is selected. 
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <returns>True or false.</returns>
		public override bool IsAnyCellInRowSelected(int row)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (((CellRange)items[i]).IntersectRow(row))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets whether any cell in the column is selected.
		/// </summary>
		/// <param name="column">The column index.</param>
		/// <returns>True or false.</returns>
		public override bool IsAnyCellInColumnSelected(int column)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (((CellRange)items[i]).IntersectColumn(column))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets if the selection is empty
		/// </summary>
		public override bool IsEmpty()
		{
			return this.items.Count == 0;
		}

		/// <summary>
		/// Gets an enumerator that can iterate through a collection, by return a 
		/// new CellRange for each selection in the model.
		/// </summary>
		/// <returns></returns>
		public override IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		// * Serialize & Deserialize
		// * SelectionPolicy Serialize
		/// <summary>
		/// Serializes the Selections.
		///</summary>
		public bool Serialize(System.Xml.XmlTextWriter w)
		{
			// Only a policy other than Range is written; on reading, a missing element leaves the
			// Range default.
			if (this.SelectionPolicy != SelectionPolicy.Range)
			{
				Serializer.SerializeEnum(this.SelectionPolicy, "SelectionPolicy", w);
			}
			foreach (CellRange range in this)
			{
				w.WriteStartElement("CellRange");
				w.WriteAttributeString("Row", range.Row.ToString(CultureInfo.InvariantCulture));
				w.WriteAttributeString("Column", range.Column.ToString(CultureInfo.InvariantCulture));
				w.WriteAttributeString("RowCount", range.RowCount.ToString(CultureInfo.InvariantCulture));
				w.WriteAttributeString("ColumnCount", range.ColumnCount.ToString(CultureInfo.InvariantCulture));
				w.WriteEndElement();
				
			}
			return true;
	}


	/// <summary>
    /// Deserializes the Selections
	///</summary>
    public bool Deserialize(System.Xml.XmlNodeReader r)
	{
		bool getPolicy = false;
		// A self-closing element has no children, so reading on would move into sibling nodes.
		if (r.IsEmptyElement) return true;
		while(r.Read())
		{
			switch(r.NodeType)
			{
				case System.Xml.XmlNodeType.Element:
					if (r.Name.Equals("CellRange"))
					{
						// A CellRange with any attribute missing stops the whole read with false;
						// ranges read before it stay added.
						if (!r.MoveToAttribute("Row")) return false;
						int rw = XmlConvert.ToInt32(r.Value);
						if (!r.MoveToAttribute("Column")) return false;
						int col = XmlConvert.ToInt32(r.Value);
						if (!r.MoveToAttribute("RowCount")) return false;
						int rwc = XmlConvert.ToInt32(r.Value);
						if (!r.MoveToAttribute("ColumnCount")) return false;
						int colc = XmlConvert.ToInt32(r.Value);
						// Goes through AddSelection, so the policy already read decides whether
						// earlier ranges are cleared, and bad values throw.
						AddSelection(rw, col, rwc, colc);
						// Moves back from the attribute to the element so that Read continues with
						// the next node.
						r.MoveToElement();
					}
					else if (r.Name.Equals("SelectionPolicy"))
					{
						// The enum text arrives as the following Text node, so the flag carries
						// the element name across to it.
						getPolicy = true;
					}
					break;
				case System.Xml.XmlNodeType.Text:
					if (getPolicy)
					{
						this.SelectionPolicy = (SelectionPolicy)  Serializer.DeserializeEnumValue(r.Value, typeof(SelectionPolicy));
					}

					break;
				case System.Xml.XmlNodeType.EndElement:
					if (getPolicy && r.Name.Equals("SelectionPolicy"))
					{
						getPolicy = false;
					}
					break;
			}
		}
		return true;
	}


		/// <summary>
		/// Gets the extended selection for the specified roW and column
		/// </summary>
		/// <param name="extendRow">The extend row index.</param>
		/// <param name="extendColumn">The extend column index.</param>
		/// <returns></returns>
		public CellRange GetExtendedSelection(int extendRow, int extendColumn) 
		{
			// Works on copies and never changes the model's own anchor, lead or ranges.
			int row, col, rowCount, colCount;
			int leadRow = this.leadRow;
			int leadCol = this.leadColumn;
			int anchorRow = this.anchorRow;
			int anchorCol = this.anchorColumn;
			ArrayList newItems = new ArrayList(this.items);
			// A lead that has not moved means no new range, so null is returned.
			if (leadRow == extendRow && leadCol == extendColumn)
				return null;
			leadRow = extendRow >= 0 ? extendRow : 0;
			leadCol = extendColumn >= 0 ? extendColumn : 0;
			// Normalizes the range so it spans from the top-left corner; for example anchor 5 with
			// lead 2 gives row 2 and rowCount 4.
			row = Math.Min(anchorRow, leadRow);
			col = Math.Min(anchorCol, leadCol);
			rowCount = Math.Max(anchorRow, leadRow) - row + 1;
			colCount = Math.Max(anchorCol, leadCol) - col + 1;

			if (this.selectionPolicy == SelectionPolicy.Single)
			{
				// Single never extends, so null is returned even though the bounds were computed.
				return null;
			}
			else if (this.selectionPolicy == SelectionPolicy.Range)
			{
				// Under Range only the last range is kept, so it is the one checked below for
				// whole-row or whole-column markers.
				while(newItems.Count > 1)
				{
					CellRange item = (CellRange) newItems[0];
					newItems.RemoveAt(0);

				}
			}
			if (newItems.Count > 0)
			{
        CellRange range = (CellRange) newItems[newItems.Count - 1];


				// If the last range covers whole columns or rows, the -1 marker is carried into
				// the extended range so it keeps spanning the full extent.
				if (range.Row == -1) { row = -1; rowCount = -1;  }
				if (range.Column == -1) { col = -1; colCount = -1;  }
				return new CellRange(row, col, rowCount, colCount);
			}
			else
			{
				return new CellRange(row, col, rowCount, colCount);
			}
		}

	}

}
