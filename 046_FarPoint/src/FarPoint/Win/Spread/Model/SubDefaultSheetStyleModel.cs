/*
 * Maps one header or footer area of a Worksheet onto the sheet style model interfaces by
 * forwarding style reads, writes and queries to a SpreadWorksheet, chosen from the owning
 * worksheet by a Side value. Writes go through SetDirectInfo, which registers the style with the
 * workbook and then raises Changed. There are two persistence paths. The XML path, Serialize and
 * Deserialize, writes and reads DefaultStyle, ColumnStyles, RowStyles and CellStyles elements. The
 * binary path, GetObjectData and the serialization constructor, stages styles in the loaded*
 * fields until AttachWorksheet replays them onto the sub-worksheet. Members that read
 * _subWorksheet need a worksheet bound first, through the worksheet constructor, AttachWorksheet
 * or ChangeWorksheet.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using SD = System.Drawing;

using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.Model
{
	// Represents a default row header, column header or column footer.

	[Serializable()]
	internal sealed class SubDefaultSheetStyleModel : ISheetStyleModel, IRangeSupport, ISerializeSupport, ISerializable, ICellStyleQuery, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport
	{

		/// <summary>
		/// Owning worksheet; _subWorksheet is taken from it according to _modelType.
		/// </summary>
		internal Worksheet _worksheet;
		/// <summary>
		/// Side1 selects the column footer, Side2 the row header, and Side0 or any other value the
		/// column header.
		/// </summary>
		Side _modelType = 0;
		/// <summary>
		/// Target of nearly every forwarded call. It stays null until a worksheet is bound, and the
		/// 'as' cast also leaves it null if the chosen area is not a SpreadWorksheet.
		/// </summary>
		private SpreadWorksheet _subWorksheet;
		/// <summary>
		/// Written to the binary stream as the version entry by GetObjectData.
		/// </summary>
		private const int _saveVersion = 0;
		/// <summary>
		/// When false, Serialize also writes modelType, rows and columns, so a detached model can
		/// rebuild a worksheet in Deserialize; the binary constructor likewise creates a worksheet
		/// only when this is false.
		/// </summary>
		internal bool ignoreCreateWorksheetWhenSerialize = false;
		/// <summary>
		/// Staging area for sheet, row, column and cell styles. The binary constructor fills these
		/// fields, and AttachWorksheet replays them and then clears them; GetObjectData fills them
		/// only briefly while writing.
		/// </summary>
		private StyleInfo loadedSheetInfo;
		private SparseArray2 loadedRowInfo;
		private SparseArray2 loadedColumnInfo;
		private SparseMatrix loadedCellInfo;

		// This is the sub-worksheet to contain stuff, including serialization.
		// 

		internal SubDefaultSheetStyleModel()
		{
		}

		/// <summary>
		/// Binds right away. For example, Side.Side2 makes every later call act on the worksheet's
		/// RowHeader.
		/// </summary>
		public SubDefaultSheetStyleModel(Worksheet worksheet, Side subModelType)
		{
			_worksheet = worksheet;
			_modelType = subModelType;

			switch (_modelType)
			{
				case Side.Side1:
					_subWorksheet = _worksheet.ColumnFooter as SpreadWorksheet;
					break;
				case Side.Side2:
					_subWorksheet = _worksheet.RowHeader as SpreadWorksheet;
					break;
				default:
				case Side.Side0:
					_subWorksheet = _worksheet.ColumnHeader as SpreadWorksheet;
					break;
			}
		}

		/// <summary>
		/// NonSerialized keeps subscribers out of the binary stream, so after deserialization the
		/// handler list is null until handlers are added again.
		/// </summary>
		[NonSerialized()]
		private SheetStyleModelEventHandler changed;
        public event SheetStyleModelEventHandler Changed
		{
            // Synchronized locks on the instance, so concurrent add and remove calls do not lose
            // handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { changed += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { changed -= value; }
        }
        /// <summary>
        /// InfoModified is reported to listeners as CellsUpdated with a flag of 0; every other
        /// event type is passed on unchanged.
        /// </summary>
        internal void FireChanged(int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type, int flagStyleChange = 0)
        {
			if (type == SheetStyleModelEventType.InfoModified)
				OnChanged(new SheetStyleModelEventArgs(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated, 0));
			else
				OnChanged(new SheetStyleModelEventArgs(row, column, rowCount, columnCount, type));
		}

		/// <summary>
		/// The null check covers the case where nothing has subscribed.
		/// </summary>
		private void OnChanged(SheetStyleModelEventArgs e)
		{
            if (changed != null)
            {
                changed(this, e);
			}
		}
		/// <summary>
		/// Rebinds like ChangeWorksheet, then replays the staged styles in this order: sheet
		/// default, rows, columns, then cells. Each SetDirectInfo call raises Changed. If
		/// loadedSheetInfo is null, the sheet default at (-1,-1) is set to NoStyle.
		/// </summary>
		internal void AttachWorksheet(Worksheet worksheet)
		{
			_worksheet = worksheet;
			switch (_modelType)
			{
				case Side.Side1:
					_subWorksheet = _worksheet.ColumnFooter as SpreadWorksheet;
					break;
				case Side.Side2:
					_subWorksheet = _worksheet.RowHeader as SpreadWorksheet;
					break;
				default:
				case Side.Side0:
					_subWorksheet = _worksheet.ColumnHeader as SpreadWorksheet;
					break;
			}

			// Bind all the style values back from the serialized datastorage.
			//
			ISheetStyleModel ssm = this;

			ssm.SetDirectInfo(-1, -1, loadedSheetInfo);

			// PopulatedEnd > 0 skips empty arrays. The walk starts from index -1 and ends when
			// GetNext sets the index back to -1.
			if (loadedRowInfo != null && loadedRowInfo.PopulatedEnd > 0)
			{
				int row = -1;
				object si;
				si = loadedRowInfo.GetNext(ref row);
				while (row != -1)
				{
					ssm.SetDirectInfo(row, -1, si as StyleInfo);
					si = loadedRowInfo.GetNext(ref row);
				}
			}
			if (loadedColumnInfo != null && loadedColumnInfo.PopulatedEnd > 0)
			{
				int column = -1;
				object si;
				si = loadedColumnInfo.GetNext(ref column);
				while (column != -1)
				{
					ssm.SetDirectInfo(-1, column, si as StyleInfo);
					si = loadedColumnInfo.GetNext(ref column);
				}
			}
			// DataRows > 0 skips an empty matrix. Rows and, within each row, columns are walked
			// until the lookups return -1.
			if (loadedCellInfo != null && loadedCellInfo.DataRows > 0)
			{
				int row, column;
				object si;
				row = loadedCellInfo.GetNextRow(-1);
				while (row != -1)
				{
					column = loadedCellInfo.GetNextColumnAtOrAfter(row, -1);
					while (column != -1)
					{
						si = loadedCellInfo[row, column];
						ssm.SetDirectInfo(row, column, si as StyleInfo);
						column = loadedCellInfo.GetNextColumnAtOrAfter(row, column);
					}
					row = loadedCellInfo.GetNextRow(row);
				}
			}
			// Cleared so that a second attach does not apply the same styles again.
			loadedSheetInfo = null;
			loadedRowInfo = null;
			loadedColumnInfo = null;
			loadedCellInfo = null;
		}

		/// <summary>
		/// Rebinds only. Any staged loaded* data is neither applied nor cleared, unlike
		/// AttachWorksheet.
		/// </summary>
		internal void ChangeWorksheet(Worksheet worksheet)
		{
			_worksheet = worksheet;
			switch (_modelType)
			{
				case Side.Side1:
					_subWorksheet = _worksheet.ColumnFooter as SpreadWorksheet;
					break;
				case Side.Side2:
					_subWorksheet = _worksheet.RowHeader as SpreadWorksheet;
					break;
				default:
				case Side.Side0:
					_subWorksheet = _worksheet.ColumnHeader as SpreadWorksheet;
					break;
			}
		}


		#region ISheetStyleModel members

		/// <summary>
		/// Fixed at 1 and the setter ignores assignments, so header and footer areas never use
		/// alternating row styles.
		/// </summary>
		int ISheetStyleModel.AltRowCount
		{
			get { return 1; }
			set { }
		}

		bool ISheetStyleModel.IsEmpty()
		{
			return (_subWorksheet.IsStorageEmpty(false));
		}

		bool ISheetStyleModel.IsRowUsed(int row)
		{
			return (_subWorksheet.IsRowUsed(false, row));
		}

		// Gets the style of a given cell.
		//
		StyleInfo ISheetStyleModel.GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
		{
			bool dummy;
			return GetCompositeInfo(row, column, destInfo, out dummy);
		}
		/// <summary>
		/// Reuses destInfo when one is given: a null is replaced by a new StyleInfo and a non-empty
		/// one is reset before the composite is copied in. The composite comes from the
		/// sub-worksheet with altIndex -1. The explicit interface version above drops both its
		/// altIndex argument and the wrapText result.
		/// </summary>
		internal StyleInfo GetCompositeInfo(int row, int column, StyleInfo destInfo, out bool wrapText)
		{
			if (destInfo == null)
				destInfo = new StyleInfo();
			else if (!destInfo.IsEmpty)
				destInfo.Reset();

			StyleInfo si2 = _subWorksheet.GetCompositeStyleInfoFromModelOnly(row, column, -1, out wrapText) as StyleInfo;

			destInfo.CopyFrom(si2);

			return destInfo;

		}

		/// <summary>
		/// With a null destInfo, the sub-worksheet's own direct style object is returned, and it
		/// may be null. Otherwise the style is copied into destInfo, or destInfo is reset when no
		/// direct style exists, so the caller never keeps stale values.
		/// </summary>
		StyleInfo ISheetStyleModel.GetDirectInfo(int row, int column, StyleInfo destInfo)
		{
			StyleInfo si = _subWorksheet.GetDirectStyleInfo(row, column) as StyleInfo;

			if (destInfo == null)
			{
				return si;
			}

			if (si is StyleInfo)
				destInfo.CopyFrom(si);
			else if (!destInfo.IsEmpty)
				destInfo.Reset();

			return destInfo;

		}

		/// <summary>
		/// Alternating row styles are not kept here, so this is always null.
		/// </summary>
		StyleInfo ISheetStyleModel.GetDirectAltRowInfo(int index, StyleInfo destInfo)
		{
			return null;
		}

		/// <summary>
		/// A null info stores NoStyle, which clears the direct style. Otherwise the workbook
		/// registers the info and returns the id that is stored. -1 for row or column addresses a
		/// whole column, a whole row, or the sheet default at (-1,-1). Changed always reports a 1x1
		/// update at the given address.
		/// </summary>
		void ISheetStyleModel.SetDirectInfo(int row, int column, StyleInfo info)
		{
			_subWorksheet.SetStyleInfo(row, column, info == null ? SpreadWorkbook.NoStyle : _subWorksheet.SpreadBook.SetStyleInfo(info, 1));
			FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
		}

		void ISheetStyleModel.SetDirectAltRowInfo(int index, StyleInfo info) { }

		#endregion

		#region IRangeSupportMembers

		void IRangeSupport.AddRows(int row, int rowCount)
		{
		}

		void IRangeSupport.AddColumns(int column, int columnCount)
		{
		}

		void IRangeSupport.RemoveRows(int row, int rowCount)
		{
		}

		void IRangeSupport.RemoveColumns(int column, int columnCount)
		{
		}

		/// <summary>
		/// Removes both values and styles in the range, then reports that same range as updated.
		/// </summary>
		void IRangeSupport.Clear(int row, int column, int rowCount, int columnCount)
		{
			_subWorksheet.Clear(row, column, rowCount, columnCount, (ManipulationOptions.Values | ManipulationOptions.Styles));
			FireChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
		}

		void IRangeSupport.Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
		}

		void IRangeSupport.Move(int fromRow,
			int fromColumn,
			int toRow,
			int toColumn,
			int rowCount,
			int columnCount)
		{
		}

		void IRangeSupport.Swap(
			int fromRow,
			int fromColumn,
			int toRow,
			int toColumn,
			int rowCount,
			int columnCount) { }

		#endregion

		#region ISerializeSupport members

        /// <summary>
        /// The attributes are written first, because XmlWriter accepts attributes only before any
        /// child element of the element the caller has open.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            XmlTextWriter xmlWriter = w;
            bool hasColumnStyles = false;
            bool hasRowStyles = false;
            bool hasCellStyles = false;
            int id;
            StyleInfo si;
            ISheetStyleModel ssm = this;
			SpreadWorksheet theWorksheet = _subWorksheet;

			w.WriteAttributeString("ignoreCreateWorksheet", this.ignoreCreateWorksheetWhenSerialize.ToString(System.Globalization.CultureInfo.InvariantCulture));
			if (!this.ignoreCreateWorksheetWhenSerialize)
			{
				w.WriteAttributeString("modelType", ((int)_modelType).ToString(System.Globalization.CultureInfo.InvariantCulture));
				w.WriteAttributeString("rows", theWorksheet.RowCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
				w.WriteAttributeString("columns", theWorksheet.ColumnCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}


            //
            // PARENT style info.
            //
            si = ssm.GetDirectInfo(-1, -1, null) as StyleInfo;
            // DefaultStyle is written only when a non-empty sheet-level style exists.
            if (si != null && !si.IsEmpty)
            {
                Serializer.SerializeObject(si, "DefaultStyle", w, System.Reflection.Assembly.GetExecutingAssembly());
            }
            //
            // Column styles
            // 
            List<Tuple<int,int>> theIntervals;
            // Each interval is an inclusive start and stop pair. The style id is read from the
            // start column and then written for every index in the interval. For example, interval
            // (2,4) produces ColumnStyle elements with Index 2, 3 and 4, each holding the same
            // style. Int32.MinValue means the column has no direct style.
            theIntervals = theWorksheet.GetColumnStyleIntervals();
			int theLength = theIntervals.Count;
            for (int i = 0; i < theLength; i++)
            {
				int column, stopColumn;
				column = theIntervals[i].Item1;
				stopColumn = theIntervals[i].Item2;

                id = theWorksheet.GetDirectStyleId(-1, column);
                if (id != Int32.MinValue)
                {
					si = theWorksheet.GetStyleInfo(id, false) as StyleInfo;
					if (!hasColumnStyles)
					{
						// The wrapper element is opened lazily, so no empty ColumnStyles element
						// is written.
						xmlWriter.WriteStartElement("ColumnStyles");
						hasColumnStyles = true;
					}
					for (int j = column; j <= stopColumn; j++)
					{
						xmlWriter.WriteStartElement("ColumnStyle");
						xmlWriter.WriteAttributeString("Index", j.ToString(System.Globalization.CultureInfo.InvariantCulture));
						Serializer.SerializeObject(si, null, w, System.Reflection.Assembly.GetExecutingAssembly());
						xmlWriter.WriteEndElement();
					}
				}
            }

            if (hasColumnStyles)
            {
				xmlWriter.WriteEndElement();
			}
            //
            // Row Styles
            //
            theIntervals = theWorksheet.GetRowStyleIntervals();
			theLength = theIntervals.Count;
			for (int i = 0; i < theLength; i++)
            {
                int row, stopRow;
				row = theIntervals[i].Item1;
				stopRow = theIntervals[i].Item2;

                    id = theWorksheet.GetDirectStyleId(row, -1);
                    if (id != Int32.MinValue)
                    {
						si = theWorksheet.GetStyleInfo(id, false) as StyleInfo;
						if (!hasRowStyles)
						{
							xmlWriter.WriteStartElement("RowStyles");
							hasRowStyles = true;
						}
						for (int j = row; j <= stopRow; j++)
						{
							xmlWriter.WriteStartElement("RowStyle");
							xmlWriter.WriteAttributeString("Index", j.ToString(System.Globalization.CultureInfo.InvariantCulture));
							Serializer.SerializeObject(si, null, w, System.Reflection.Assembly.GetExecutingAssembly());
							xmlWriter.WriteEndElement();
						}
					}
			}
			if (hasRowStyles)
            {
                xmlWriter.WriteEndElement();
            }


			//
			// Cell Styles
			//
			var theEnumerator = theWorksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Cell);
			while (theEnumerator.MoveNext())
            {
                id = theEnumerator.Current;
                if (id != -1)
                {
					si = theWorksheet.GetStyleInfo(id, false) as StyleInfo;
					if (!hasCellStyles)
					{
						xmlWriter.WriteStartElement("CellStyles");
						hasCellStyles = true;
					}
					xmlWriter.WriteStartElement("CellStyle");
					xmlWriter.WriteAttributeString("Row", theEnumerator.RowIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
					xmlWriter.WriteAttributeString("Column", theEnumerator.ColumnIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
					Serializer.SerializeObject(si, null, w, System.Reflection.Assembly.GetExecutingAssembly());
					xmlWriter.WriteEndElement();
				}
            }
            if (hasCellStyles)
            {
                xmlWriter.WriteEndElement();
            }
			return true;
        }

        /// <summary>
        /// An empty element counts as success with nothing loaded.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            bool goDown = true;
            bool inColumnStyles = false;
            bool inRowStyles = false;
            bool inCellStyles = false;
            object obj;
            int row = -1;
            int column = -1;
            ISheetStyleModel ssm = this;
			XmlReader xmlReader = r;

			if (r.IsEmptyElement)
			{
				return true;
			}
			// If disconnected, an new worksheet is created.
			if (_worksheet == null && r.MoveToAttribute("ignoreCreateWorksheet") && ! XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
			{
				// Sizes the new worksheet from the attributes. For a header or footer, rows
				// becomes the area's row count and columns the sheet's column count; for the row
				// header, columns goes to the header and rows to the sheet. A missing rows
				// attribute fails the load, while a missing columns attribute leaves the count at
				// 0.
				if (r.MoveToAttribute("modelType"))
				{
					this._modelType = (Side)XmlConvert.ToInt32(r.Value);
				}
				Worksheet theWorksheet = WorksheetFactory.CreateWorksheet(null);
				int rows = 0;
				int columns = 0;
                if (r.MoveToAttribute("rows"))
				{
					rows = XmlConvert.ToInt32(r.Value);
				}
                else return false;
				if (r.MoveToAttribute("columns"))
				{
					columns = XmlConvert.ToInt32(r.Value);
				}
				switch (this._modelType)
				{
					case Side.Side1:
						theWorksheet.ColumnFooter.SetRowCount(rows, false);
						theWorksheet.ColumnCount = columns;
						break;
					case Side.Side0:
						theWorksheet.ColumnHeader.SetRowCount(rows, false);
						theWorksheet.ColumnCount = columns;
						break;
					case Side.Side2:
						theWorksheet.RowHeader.ColumnCount = columns;
						theWorksheet.RowCount = rows;
						break;
				}
				// Binding before the read loop is required, because every style applied in the
				// loop is written through _subWorksheet.
				this.AttachWorksheet(theWorksheet);
			}
            // goDown is cleared after each style is deserialized, so the next pass looks at the
            // reader's current node instead of calling Read again and skipping it.
            while (true)
            {
                if (goDown)
                {
                    if (!r.Read())
                        break;
                }
                else goDown = true;

                XmlNodeType nType = xmlReader.NodeType;
                if (nType == XmlNodeType.Element)
                {
                    if (xmlReader.Name.Equals("DefaultStyle"))
                    {
                        obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                        if (obj != null)
                            ssm.SetDirectInfo(-1, -1, (StyleInfo)obj);
                        goDown = false;
                    }
                    else if (xmlReader.Name.Equals("ColumnStyles"))
                    {
                        // ColumnStyle elements are only honored while this flag is set, that is,
                        // between ColumnStyles start and end tags; RowStyle and CellStyle work the
                        // same way.
                        inColumnStyles = true;
                    }
                    else if (inColumnStyles && xmlReader.Name.Equals("ColumnStyle"))
                    {
                        // A missing Index returns false at once, but styles already applied stay
                        // in place.
                        if (r.MoveToAttribute("Index"))
                        {
                            column = XmlConvert.ToInt32(r.Value);
                        }
                        else return false;
                        obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                        if (obj != null)
                            ssm.SetDirectInfo(-1, column, (StyleInfo)obj);
                        goDown = false;
                    }
                    else if (xmlReader.Name.Equals("RowStyles"))
                    {
                        inRowStyles = true;
                    }
                    else if (inRowStyles && xmlReader.Name.Equals("RowStyle"))
                    {
                        if (r.MoveToAttribute("Index"))
                        {
                            row = XmlConvert.ToInt32(r.Value);
                        }
                        else return false;
                        obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                        if (obj != null)
                            ssm.SetDirectInfo(row, -1, (StyleInfo)obj);
                        goDown = false;
                    }
                    else if (xmlReader.Name.Equals("CellStyles"))
                    {
                        inCellStyles = true;
                    }
                    else if (inCellStyles && xmlReader.Name.Equals("CellStyle"))
                    {
                        if (r.MoveToAttribute("Row"))
                        {
                            row = XmlConvert.ToInt32(r.Value);
                        }
                        else return false;
                        if (r.MoveToAttribute("Column"))
                        {
                            column = XmlConvert.ToInt32(r.Value);
                        }
                        else return false;
                        obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                        if (obj != null)
                            ssm.SetDirectInfo(row, column, (StyleInfo)obj);
                        goDown = false;
                    }
                    continue;
                }
                if (nType == XmlNodeType.Text)
                    continue;
                // End tags of the wrapper elements reset the flags, so stray ColumnStyle, RowStyle
                // or CellStyle elements outside them are ignored.
                if (nType == XmlNodeType.EndElement)
                {
                    if (inColumnStyles && xmlReader.Name.Equals("ColumnStyles"))
                    {
                        inColumnStyles = false;
                    }
                    else if (inRowStyles && xmlReader.Name.Equals("RowStyles"))
                    {
                        inRowStyles = false;
                    }
                    else if (inCellStyles)
                    {
                        if (xmlReader.Name.Equals("CellStyles"))
                        {
                            inCellStyles = false;
                        }
                    }
                }
                continue;
            }
            return true;
        }

        /// <summary>
        /// Snapshots the direct styles into the staging fields. The arrays and matrix are sized
        /// from the sub-worksheet's row and column counts and filled by row, column and cell
        /// enumerators. The fields are added to info and then nulled so that nothing stays staged
        /// on the live object.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            ISheetStyleModel ssm = this;
			Worksheet theWorksheet = _subWorksheet;
            int rows = _subWorksheet.RowCount;
            int cols = _subWorksheet.ColumnCount;
            
			info.AddValue("SubDefaultSheetStyleModel_saveVersion", SubDefaultSheetStyleModel._saveVersion);
			info.AddValue("ignoreCreateWorksheet", this.ignoreCreateWorksheetWhenSerialize);
			info.AddValue("_modelType", this._modelType);
			// GetDirectInfo with a null destination returns the stored style object itself, which
			// may be null.
			this.loadedSheetInfo = ssm.GetDirectInfo(-1, -1, null);
			info.AddValue("sheetInfo", this.loadedSheetInfo);
			loadedRowInfo = new SparseArray2(_subWorksheet.RowCount); // rows
			loadedColumnInfo = new SparseArray2(_subWorksheet.ColumnCount); // cols
			loadedCellInfo = new SparseMatrix(rows, cols);
			var enumerator = theWorksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Row);
			while (enumerator.MoveNext())
			{
				loadedRowInfo[enumerator.RowIndex] = enumerator.CurrentStyleInfo;
			}
			enumerator = theWorksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Column);
			while (enumerator.MoveNext())
			{
				loadedColumnInfo[enumerator.ColumnIndex] = enumerator.CurrentStyleInfo;
			}
			enumerator = theWorksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Cell);
			while (enumerator.MoveNext())
			{
				loadedCellInfo[enumerator.RowIndex, enumerator.ColumnIndex] = enumerator.CurrentStyleInfo;
			}
			// This data gets serialized.
			info.AddValue("rowInfo", loadedRowInfo);
			info.AddValue("columnInfo", loadedColumnInfo);
			info.AddValue("cellInfo", loadedCellInfo);
			loadedRowInfo = null;
			loadedColumnInfo = null;
			loadedCellInfo = null;
			loadedSheetInfo = null;
        }

        /// <summary>
        /// Restores the staged data. When ignoreCreateWorksheet is false, a fresh worksheet is
        /// created and AttachWorksheet replays the styles onto it. Otherwise the data waits for a
        /// later AttachWorksheet call.
        /// </summary>
        internal SubDefaultSheetStyleModel(SerializationInfo info, StreamingContext context)
        {

			int version = info.GetInt32("SubDefaultSheetStyleModel_saveVersion");
			this._modelType = (Side)info.GetValue("_modelType", typeof(Side));

			loadedSheetInfo = (StyleInfo)info.GetValue("sheetInfo", typeof(StyleInfo));
			loadedRowInfo = (SparseArray2)info.GetValue("rowInfo", typeof(SparseArray2));
			loadedColumnInfo = (SparseArray2)info.GetValue("columnInfo", typeof(SparseArray2));
			loadedCellInfo = (SparseMatrix)info.GetValue("cellInfo", typeof(SparseMatrix));
			this.ignoreCreateWorksheetWhenSerialize = info.GetBoolean("ignoreCreateWorksheet");
			if (!this.ignoreCreateWorksheetWhenSerialize)
			{
				AttachWorksheet(WorksheetFactory.CreateWorksheet(null));
			}
		}
		#endregion
		/// <summary>
		/// Sets the renderer on every row, column and cell direct style, then writes each one back
		/// through SetDirectInfo. This registers each style with the workbook again and raises one
		/// Changed event per entry.
		/// </summary>
		internal void Import_CorrectRenderer(IRenderer renderer)
		{
			Worksheet theWorksheet = _subWorksheet;
			ISheetStyleModel ssm = this;
			var enumerator = theWorksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Row);
			while (enumerator.MoveNext())
			{
				var si = enumerator.CurrentStyleInfo as StyleInfo;
				si.Renderer = renderer;
				ssm.SetDirectInfo(enumerator.RowIndex, -1, si);
			}
			enumerator = theWorksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Column);
			while (enumerator.MoveNext())
			{
				var si = enumerator.CurrentStyleInfo as StyleInfo;
				si.Renderer = renderer;
				ssm.SetDirectInfo(-1, enumerator.ColumnIndex, si);
			}
			enumerator = theWorksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Cell);
			while (enumerator.MoveNext())
			{
				var si = enumerator.CurrentStyleInfo as StyleInfo;
				si.Renderer = renderer;
				ssm.SetDirectInfo(enumerator.RowIndex, enumerator.ColumnIndex, si);
			}
		}
		internal int LastNonEmptyStyleRow()
		{
			return(_subWorksheet.LastNonEmptyStyleRow());
		}

		internal int LastNonEmptyStyleColumn()
		{
			// The discarded out value is extra information from the worksheet that this model does
			// not pass on.
			return _subWorksheet.LastNonEmptyStyleColumn(out _);
		}

		internal int FirstNonEmptyStyleColumn()
		{
			return _subWorksheet.FirstNonEmptyStyleColumn(out _);
		}

		internal int FirstNonEmptyStyleRow()
		{
			return _subWorksheet.FirstNonEmptyStyleRow();
		}

        #region ICellStyleQuery Interface

        bool ICellStyleQuery.HasCellGotDirectStyle(int rowIndex, int columnIndex)
        {
            return  _subWorksheet.HasDirectStyleInfo(rowIndex, columnIndex);
        }

        bool ICellStyleQuery.HasAnyCellInColumnGotDirectStyle(int columnIndex)
        {
            return _subWorksheet.HasAnyCellInColumnGotStyle(columnIndex);
        }
        bool ICellStyleQuery.HasAnyCellInRowGotDirectStyle(int rowIndex)
        {
            return _subWorksheet.HasAnyCellInRowGotStyle(rowIndex);
        }
        bool ICellStyleQuery.HasColumnGotColumnStyle(int columnIndex)
        {
            return _subWorksheet.HasColumnGotStyle(columnIndex);
        }

        bool ICellStyleQuery.HasRowGotRowStyle(int rowIndex)
        {
            return _subWorksheet.HasRowGotStyle(rowIndex);
        }

        /// <summary>
        /// Forwards to the sub-worksheet, which advances currentListIndex through the caller's
        /// sorted list.
        /// </summary>
        int ICellStyleQuery.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return _subWorksheet.NextNonEmptyColumnInRowInCellStylesFromSortedListIndex(row, listIndex, ref currentListIndex);
        }

        int ICellStyleQuery.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return _subWorksheet.PreviousNonEmptyColumnInRowInCellStylesFromSortedListIndex(row, listIndex, ref currentListIndex);
        }

        #endregion

        internal int GetStyleId(int row, int col)
        {
            return _subWorksheet.GetStyleId(row, col);
        }

        /// <summary>
        /// Writes the id straight to the sub-worksheet. Unlike SetDirectInfo, it raises no Changed
        /// event.
        /// </summary>
        internal void SetStyleId(int row, int col, int newStyleId, bool numberFormatChanged)
        {
            _subWorksheet.SetDirectStyleId(row, col, newStyleId, numberFormatChanged);
        }

        internal void CopyFrom(SubDefaultSheetStyleModel source)
        {
			// Copies the source's styles onto this model's sub-worksheet, discarding both out
			// results. No Changed event is raised.
			source._subWorksheet.SpreadWinStyleCopyTo(_subWorksheet, out _, out _);
        }

        #region IOptimizedEnumerationSupport Members

		int IOptimizedEnumerationSupport2.NextNonEmptyRow(int row)
		{
			return _subWorksheet.NextNonEmptyRowInCellStyles(row);
		}
        #endregion

		/// <summary>
		/// Rows outside 0 to RowCount-1 return false before any lookup. A row counts as used if it
		/// has a row style or any styled cell; for example, row 3 with only a row style returns
		/// true.
		/// </summary>
		bool IOptimizedEnumerationSupport.IsRowUsed(int row)
		{
			return row >= 0 && row < _subWorksheet.RowCount && (_subWorksheet.HasAnyCellInRowGotStyle(row) || _subWorksheet.HasRowGotStyle(row));
		}

		/// <summary>
		/// Row -1 searches the column styles. A valid row with a column from -1 up to ColumnCount-1
		/// searches that row's cell styles. Anything else returns -1; for example, row 5 in a 3-row
		/// header returns -1.
		/// </summary>
		int IOptimizedEnumerationSupport.NextNonEmptyColumnInRow(int row, int column)
		{
			if (row == -1)
			{
				return _subWorksheet.NextNonEmptyInColumnStyles(column);
			}
			else if (row >= 0 && row < _subWorksheet.RowCount && column >= -1 && column < _subWorksheet.ColumnCount)
			{
				return _subWorksheet.NextNonEmptyColumnInRowInCellStyles(row, column);
			}
			else
			{
				return -1;
			}
		}
	}
}
