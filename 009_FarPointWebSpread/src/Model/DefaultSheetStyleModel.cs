using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;

namespace FarPoint.Web.Spread.Model
{
    /// <summary>
    /// Represents the style for an entire sheet or fragment of a sheet.
    /// </summary>
    [Serializable]
    public class DefaultSheetStyleModel : BaseSheetStyleModel,
        IRangeSupport, INamedStyleSupport, ISerializable, ICanSerializeXml,
        IParentStyleModelSupport, IParseFormatSupport, IConditionalFormatSupport, IFilteredRowSupport,
        ISerializeSupport2, ISerializeSupport
    {
        /// <summary>
        /// Written by GetObjectData under "DefaultSheetStyleModel_saveVersion". When reading,
        /// fields a stream may lack are recovered by catching SerializationException rather than by
        /// testing this number.
        /// </summary>
        private const int saveVersion = 3;
        private ISheetStyleModel parent;
        private int rowCount;
        private int columnCount;
        private int alternatingCount;
        private object sheetInfo;
        [NonSerialized]
        private object composedSheetInfo;
        [NonSerialized]
        private long composedNamedStyleCollectionVersion = NamedStyleCollection.StyleInfoVersion;

        /// <summary>
        /// Row, column, cell and alternating stores hold either a style name string or a StyleInfo,
        /// and null means nothing is attached. The conditional-format stores hold
        /// ConditionalFormatCollection objects. filteredRowInfo holds one StyleInfo per row.
        /// </summary>
        private SparseArray rowInfo;
        private SparseArray columnInfo;
        private SparseMatrix cellInfo;
        private SparseMatrix conditionalFormatCellInfo;
        private SparseArray conditionalFormatRowInfo;
        private SparseArray conditionalFormatColumnInfo;
        private SparseArray filteredRowInfo;
        private SparseArray alternatingInfo;
        private NamedStyleCollection namedStyles;
        private SparseMatrix parseFormats;
        private NamedStyle compose = new NamedStyle(null);
        /// <summary>
        /// True only while Serialize2 runs, or after Deserialize sees ShortXmlName. It switches
        /// GetTagName to the short tag set.
        /// </summary>
        private bool shortName = false;
        /// <summary>
        /// While true, FilteredRowInfo returns an empty array, so composed styles ignore filter
        /// styles without discarding them.
        /// </summary>
        private bool suspendFilter = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultSheetStyleModel"/> class.
        /// </summary>
        public DefaultSheetStyleModel()
            : this(0, 0, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultSheetStyleModel"/> class.
        /// </summary>
        /// <param name="rowCount">The number of rows in the fragment.</param>
        /// <param name="columnCount">The number of columns in the fragment.</param>
        public DefaultSheetStyleModel(int rowCount, int columnCount)
            : this(rowCount, columnCount, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultSheetStyleModel"/> class.
        /// </summary>
        /// <param name="rowCount">The number of rows in the fragment.</param>
        /// <param name="columnCount">The number of columns in the fragment.</param>
        /// <param name="namedStyles">The collection of named styles for the sheet.</param>
        public DefaultSheetStyleModel(int rowCount, int columnCount, NamedStyleCollection namedStyles)
            : this(rowCount, columnCount, null, namedStyles)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultSheetStyleModel"/> class.
        /// </summary>
        /// <param name="rowCount">The number of rows in the fragment.</param>
        /// <param name="columnCount">The number of columns in the fragment.</param>
        /// <param name="parent">The style model for the parent sheet.</param>
        /// <remarks>
        /// This automatically attaches the parent's collection of named styles.
        /// </remarks>
        public DefaultSheetStyleModel(int rowCount, int columnCount, ISheetStyleModel parent)
            : this(rowCount, columnCount, parent, (parent != null && parent is INamedStyleSupport) ? ((INamedStyleSupport)parent).NamedStyles : null)
        {
        }
                /// <summary>
        /// Initializes a new instance of the <see cref="DefaultSheetStyleModel"/> class.
        /// </summary>
        /// <param name="rowCount">The number of rows in the fragment.</param>
        /// <param name="columnCount">The number of columns in the fragment.</param>
        /// <param name="parent">The style model for the parent sheet.</param>
        /// <param name="namedStyles">The collection of named styles for the sheet.</param>
        public DefaultSheetStyleModel(int rowCount, int columnCount, ISheetStyleModel parent,
            NamedStyleCollection namedStyles) 
        {
            this.parent = parent;

            this.rowCount = rowCount;
            this.columnCount = columnCount;
            // Two alternating rows by default; the AltRowCount setter never accepts fewer.
            this.alternatingCount = 2;
            this.sheetInfo = null;

            this.rowInfo = new SparseArray(rowCount);
            this.columnInfo = new SparseArray(columnCount);
            this.cellInfo = new SparseMatrix(rowCount, columnCount);

            this.conditionalFormatCellInfo = new SparseMatrix(rowCount, columnCount);
            this.conditionalFormatRowInfo = new SparseArray(rowCount);
            this.conditionalFormatColumnInfo = new SparseArray(columnCount);
            this.filteredRowInfo = new SparseArray(rowCount);

            this.alternatingInfo = new SparseArray(this.alternatingCount);
            // namedStyles is never null after construction. The NamedStyles setter and the
            // deserialization constructor keep that rule, so callers dereference it without
            // checks.
            if (namedStyles != null)
            {
                this.namedStyles = namedStyles;
            }
            else
            {
                this.namedStyles = new NamedStyleCollection();
            }

            this.parseFormats = new SparseMatrix(rowCount, columnCount);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultSheetStyleModel"/> class.
        /// </summary>
        /// <param name="info">The data to be used to create the class.</param>
        /// <param name="context">The context of the serialization.</param>
        protected DefaultSheetStyleModel(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("DefaultSheetStyleModel_saveVersion");

            // Any failure reading the parent is ignored and the model is left without a parent.
            try
            {
                parent = (ISheetStyleModel)info.GetValue("parent", typeof(ISheetStyleModel));
            }
            catch(Exception)
            {
            }
            rowCount = info.GetInt32("rowCount");
            columnCount = info.GetInt32("columnCount");
            alternatingCount = info.GetInt32("alternatingCount");
            sheetInfo = info.GetValue("sheetInfo", typeof(object));
            rowInfo = (SparseArray)info.GetValue("rowInfo", typeof(SparseArray));
            columnInfo = (SparseArray)info.GetValue("columnInfo", typeof(SparseArray));
            cellInfo = (SparseMatrix)info.GetValue("cellInfo", typeof(SparseMatrix));

            // Both fields share one try block. If either is missing from the stream, both are
            // replaced with empty stores sized to the restored dimensions.
            try
            {
                conditionalFormatCellInfo = (SparseMatrix)info.GetValue("conditionalFormatCellInfo", typeof(SparseMatrix));
                filteredRowInfo = (SparseArray)info.GetValue("filteredRowInfo", typeof(SparseArray));
            }
            catch (SerializationException)
            {
                conditionalFormatCellInfo = new SparseMatrix(rowCount, columnCount);
                filteredRowInfo = new SparseArray(rowCount);
            }
            try
            {
                conditionalFormatRowInfo = (SparseArray)info.GetValue("conditionalFormatRowInfo", typeof(SparseArray));
                conditionalFormatColumnInfo = (SparseArray)info.GetValue("conditionalFormatColumnInfo", typeof(SparseArray));
            }
            catch (SerializationException)
            {
                conditionalFormatRowInfo = new SparseArray(rowCount);
                conditionalFormatColumnInfo = new SparseArray(columnCount);
            }
            // There is no fallback here, so a stream without alternatingInfo fails
            // deserialization.
            alternatingInfo = (SparseArray)info.GetValue("alternatingInfo", typeof(SparseArray));
            try
            {
                parseFormats = (SparseMatrix)info.GetValue("parseFormats", typeof(SparseMatrix));
            }
            catch (SerializationException)
            {
                parseFormats = new SparseMatrix(rowCount, columnCount);
            }
            compose = new NamedStyle(null);
            try
            {
                // A stream without named styles gets a fresh empty collection, keeping namedStyles
                // non-null.
                namedStyles = (NamedStyleCollection)info.GetValue("namedStyles", typeof(NamedStyleCollection));
            }
            catch (SerializationException)
            {
                namedStyles = new NamedStyleCollection();
            }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true),
        SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the class
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The <see cref="StreamingContext"/> for the serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key must match the one the deserialization constructor reads first.
            info.AddValue("DefaultSheetStyleModel_saveVersion", saveVersion);

            info.AddValue("parent", parent);
            info.AddValue("rowCount", rowCount);
            info.AddValue("columnCount", columnCount);
            info.AddValue("alternatingCount", alternatingCount);
            info.AddValue("sheetInfo", sheetInfo);
            info.AddValue("rowInfo", rowInfo);
            info.AddValue("columnInfo", columnInfo);
            info.AddValue("cellInfo", cellInfo);

            // Each conditional format collection is stamped with its own coordinates before the
            // graph is handed to the formatter. Cell entries get (row, column), row entries (row,
            // -1) and column entries (-1, column).
            int matrixRow = -1, matrixCol = -1;
            matrixRow = conditionalFormatCellInfo.NextNonEmptyRow(matrixRow);
            while (matrixRow != -1)
            {
                matrixCol = conditionalFormatCellInfo.NextNonEmptyColumnInRow(matrixRow, matrixCol);
                // The inner loop ends only when matrixCol is -1, so each following row is scanned
                // again from its first column.
                while (matrixCol != -1)
                {
                    ((ConditionalFormatCollection)conditionalFormatCellInfo[matrixRow, matrixCol]).SetCellRef(matrixRow, matrixCol);
                    matrixCol = conditionalFormatCellInfo.NextNonEmptyColumnInRow(matrixRow, matrixCol);
                }

                matrixRow = conditionalFormatCellInfo.NextNonEmptyRow(matrixRow);
            }
            info.AddValue("conditionalFormatCellInfo", conditionalFormatCellInfo);
            info.AddValue("filteredRowInfo", filteredRowInfo);

            int i = 0;
            // This walks every index up to Length, not just stored entries, so the cost grows with
            // the row count.
            for (; i < conditionalFormatRowInfo.Length; i++)
            {
                if (conditionalFormatRowInfo[i] != null)
                {
                    ((ConditionalFormatCollection)conditionalFormatRowInfo[i]).SetCellRef(i, -1);
                }
            }
            int j = 0;
            for (; j < conditionalFormatColumnInfo.Length; j++)
            {
                if (conditionalFormatColumnInfo[j] != null)
                {
                    ((ConditionalFormatCollection)conditionalFormatColumnInfo[j]).SetCellRef(-1, j);
                }
            }

            info.AddValue("conditionalFormatRowInfo", conditionalFormatRowInfo);
            info.AddValue("conditionalFormatColumnInfo", conditionalFormatColumnInfo);
            info.AddValue("alternatingInfo", alternatingInfo);
            info.AddValue("parseFormats", parseFormats);
            info.AddValue("namedStyles", namedStyles);
        }

        #region XmlSerialization
        /// <summary>
        /// Serializes this instance to xml.
        /// </summary>
        /// <param name="w">The xml writer that will write the xml.</param>
        public bool Serialize2(XmlTextWriter w)
        {
            // Short tag names are in effect only for the duration of this call; shortName is
            // restored to false afterwards.
            shortName = true;
            bool returnValue = Serialize(w);
            shortName = false;
            return returnValue;
        }

        /// <summary>
        /// Serializes this instance to xml.
        /// </summary>
        /// <param name="w">The xml writer that will write the xml.</param>
        public bool Serialize(XmlTextWriter w)
        {
			int row, column;
			bool
				hasAltRowStyles = false,
				hasColumnStyles = false,
				hasRowStyles = false,
				hasCellStyles = false,
				hasParseFormats = false;

            object o;

            // XmlTextWriter accepts attributes only before any element content, so ShortXmlName,
            // Rows and Columns must be written before the first child element. Deserialize also
            // fails unless Rows and Columns are present.
            if (shortName)
            {
                w.WriteAttributeString("ShortXmlName", "true");
            }

            w.WriteAttributeString("Rows", this.RowCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("Columns", this.ColumnCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // AltRowCount is written before the alternating row styles. The reader checks each
            // AltRowStyle index against alternatingCount, which must already hold the restored
            // count.
            w.WriteElementString("AltRowCount", this.AltRowCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

            if (this.Parent != null)
            {
                if (Serializer.CanSerializeObject(this.Parent))
                {
                    Serializer.SerializeObject(this.Parent, "Parent", w);
                }
            }

			// The collection is written only when it has entries. On read, its absence leaves the
			// existing collection in place.
			if (this.NamedStyles != null && this.NamedStyles.Count > 0)
			{
				Serializer.SerializeObject(this.NamedStyles, "NamedStyles", w, Assembly.GetExecutingAssembly());
			}
            // A sheet style that is a name is written as a Name attribute. A StyleInfo is written
            // inline only when it has at least one property set. Any other object is not written.
            if (sheetInfo != null)
            {
                // check for null or empty sheet style
                if (sheetInfo is string)
                {
                    w.WriteStartElement("DefaultStyle");
                    w.WriteAttributeString("Name", (string)sheetInfo);
                    w.WriteEndElement();
                }
                else if (sheetInfo is StyleInfo)
                {
                    if (!((StyleInfo)sheetInfo).IsEmpty)
                    {
                        Serializer.SerializeObject(sheetInfo, "DefaultStyle", w, Assembly.GetExecutingAssembly());
                    }
                }    
                
            }

			// The AltRowStyles wrapper is opened lazily on the first entry worth writing, so a
			// store holding only empty StyleInfo objects writes nothing. The closing tag is
			// guarded by the same flag.
			if (this.alternatingInfo.DataLength > 0)
			{
				row = -1;
				o = this.alternatingInfo.NextNonNull(ref row);
				while (row != -1)
				{
                    // Empty StyleInfo entries are skipped. Name strings and non-StyleInfo objects
                    // are always written. The alternating row tags use fixed names, never
                    // GetTagName, and the reader matches them literally.
                    if ((!(o is StyleInfo)) || !((StyleInfo)o).IsEmpty)
                    {
                        if (!hasAltRowStyles)
                        {
                            w.WriteStartElement("AltRowStyles");
                            hasAltRowStyles = true;
                        }

                        w.WriteStartElement("AltRowStyle");
                        w.WriteAttributeString("Index", row.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        if (o is string)
                        {
                            w.WriteAttributeString("Name", (string)o);
                        }
                        else
                        {
                            Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
                        }
                        w.WriteEndElement();
                    }
					o = this.alternatingInfo.NextNonNull(ref row);
				}
				if (hasAltRowStyles)
				{
					w.WriteEndElement();
				}
			}
			if (this.columnInfo.DataLength > 0)
			{
				column = -1;
				o = this.columnInfo.NextNonNull(ref column);
				while (column != -1)
				{
                    if ((!(o is StyleInfo)) || !((StyleInfo)o).IsEmpty)
                    {
                        if (!hasColumnStyles)
                        {
                            w.WriteStartElement("ColumnStyles");
                            hasColumnStyles = true;
                        }

                        // Column, row and cell entries go through GetTagName, so their tags shrink
                        // in short mode. The reader applies the same mapping after seeing
                        // ShortXmlName.
                        w.WriteStartElement(this.GetTagName("ColumnStyle"));
                        w.WriteAttributeString(this.GetTagName("Index"), column.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        // Column entries that are neither a name nor a StyleInfo produce an
                        // element carrying only the index.
                        if (o is string)
                        {
                            w.WriteAttributeString(this.GetTagName("Name"), (string)o);
                        }
                        else if (o is StyleInfo)
                        {
                            Serializer.SerializeObject(o, typeof(ISerializeSupport),
                                null, w);
                        }
                        w.WriteEndElement();
                    }
					o = this.columnInfo.NextNonNull(ref column);
				}
				if (hasColumnStyles)
				{
					w.WriteEndElement();
				}
			}

			if (this.rowInfo.DataLength > 0)
			{
				row = -1;
				o = this.rowInfo.NextNonNull(ref row);
				while (row != -1)
                {
                    if ((!(o is StyleInfo)) || !((StyleInfo)o).IsEmpty)
                    {
                        if (!hasRowStyles)
                        {
                            w.WriteStartElement("RowStyles");
                            hasRowStyles = true;
                        }

                        w.WriteStartElement(this.GetTagName("RowStyle"));
                        w.WriteAttributeString(this.GetTagName("Index"), row.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        if (o is string)
                        {
                            w.WriteAttributeString(this.GetTagName("Name"), (string)o);
                        }
                        else
                        {
                            Serializer.SerializeObject(o, typeof(ISerializeSupport),
                                null, w);
                        }
                        w.WriteEndElement();
                    }
                    o = this.rowInfo.NextNonNull(ref row);
				}
				if (hasRowStyles)
				{
					w.WriteEndElement();
				}
			}
			if (this.cellInfo.DataRows > 0)
			{
				row = this.cellInfo.NextNonEmptyRow(-1);
				while (row != -1)
				{
					column = this.cellInfo.NextNonEmptyColumnInRow(row, -1);
					while (column != -1)
					{
						o = this.cellInfo[row, column];
                        // The second test keeps a NamedStyle with a non-empty name regardless of
                        // the emptiness test before it.
                        if (((!(o is StyleInfo)) || !((StyleInfo)o).IsEmpty) || 
                            (o is NamedStyle && ((NamedStyle)o).Name.Length > 0))
                        {
                            if (!hasCellStyles)
                            {
                                w.WriteStartElement("CellStyles");
                                hasCellStyles = true;
                            }

                            w.WriteStartElement(this.GetTagName("CellStyle"));
                            w.WriteAttributeString(this.GetTagName("Row"), row.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            w.WriteAttributeString(this.GetTagName("Column"), column.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            if (o is string)
                            {
                                w.WriteAttributeString(this.GetTagName("Name"), (string)o);
                            }
                            else
                            {
                                // Cell styles are written through ISerializeSupport2, while row
                                // and column styles use ISerializeSupport.
                                Serializer.SerializeObject(o, typeof(ISerializeSupport2),
                                    null, w);
                            }
                            w.WriteEndElement();
                        }
						column = this.cellInfo.NextNonEmptyColumnInRow(row, column);
					}
					row = this.cellInfo.NextNonEmptyRow(row);
				}
				if (hasCellStyles)
				{
					w.WriteEndElement();
				}
			}

			// Unlike the style sections, this wrapper is written whenever the matrix has data,
			// with no lazy opening.
			if (this.parseFormats.DataRows > 0)
			{
				w.WriteStartElement("ParseFormats");
				row = this.parseFormats.NextNonEmptyRow(-1);
				while (row != -1)
				{
					column = this.parseFormats.NextNonEmptyColumnInRow(row, -1);
					while (column != -1)
					{
						w.WriteStartElement("ParseFormat");
						w.WriteAttributeString("Row", row.ToString(System.Globalization.CultureInfo.InvariantCulture));
						w.WriteAttributeString("Column", column.ToString(System.Globalization.CultureInfo.InvariantCulture));

						o = this.parseFormats[row, column];
						// FormatString is written before the provider because the reader keeps the
						// last FormatString and uses it when the provider element arrives. Only
						// DateTimeFormatInfo and NumberFormatInfo providers are written; others
						// are not.
						Serializer.SerializeString(((ParseFormat)o).FormatString, "FormatString", w);
						if ((((ParseFormat)o).Info as DateTimeFormatInfo) != null)
						{
							Serializer.SerializeDateTimeFormatInfo((DateTimeFormatInfo)((ParseFormat)o).Info, "DateTimeFormatInfo", w);
						}
						else if ((((ParseFormat)o).Info as NumberFormatInfo) != null)
						{
							Serializer.SerializeNumberFormatInfo((NumberFormatInfo)((ParseFormat)o).Info, "NumberFormatInfo", w);
						}

						w.WriteEndElement();

						column = this.parseFormats.NextNonEmptyColumnInRow(row, column);
					}
					row = this.parseFormats.NextNonEmptyRow(row);
				}
				w.WriteEndElement();
			}
            // The row and column tests compare array length, not stored entries. Any model with
            // rows or columns therefore writes this wrapper even when it holds no conditional
            // formats.
            if (conditionalFormatCellInfo.DataRows > 0 || conditionalFormatRowInfo.Length > 0 || conditionalFormatColumnInfo.Length > 0)
			{
				w.WriteStartElement("ConditionalFormatCollections");
								
				row = 0;
				for (; row < conditionalFormatRowInfo.Length; row++)
				{
					if (conditionalFormatRowInfo[row] != null)
					{
                        // Row formats carry only a Row attribute and column formats only a Column
                        // attribute. The reader infers the kind from which attributes exist, so
                        // these attribute sets must not overlap.
                        w.WriteStartElement("ConditionalFormats");
                        w.WriteAttributeString("Row", row.ToString(System.Globalization.CultureInfo.InvariantCulture));
						ConditionalFormatCollection collection = (ConditionalFormatCollection)conditionalFormatRowInfo[row];
						collection.Serialize(w, row, -1);
						w.WriteEndElement();
					}
				}
				column = 0;
				for (; column < conditionalFormatColumnInfo.Length; column++)
				{
					if (conditionalFormatColumnInfo[column] != null)
					{
						w.WriteStartElement("ConditionalFormats");
                        w.WriteAttributeString("Column", column.ToString(System.Globalization.CultureInfo.InvariantCulture));
						ConditionalFormatCollection collection = (ConditionalFormatCollection)conditionalFormatColumnInfo[column];
						collection.Serialize(w, -1, column);
						w.WriteEndElement();
					}
				}
				row = conditionalFormatCellInfo.NextNonEmptyRow(-1);
				while (row != -1)
				{
					column = conditionalFormatCellInfo.NextNonEmptyColumnInRow(row, -1);
					while (column != -1)
					{
						w.WriteStartElement("ConditionalFormats");
                        w.WriteAttributeString("Row", row.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        w.WriteAttributeString("Column", column.ToString(System.Globalization.CultureInfo.InvariantCulture));
						ConditionalFormatCollection collection = (ConditionalFormatCollection)conditionalFormatCellInfo[row, column];
						collection.Serialize(w, row, column);
						w.WriteEndElement();
						column = conditionalFormatCellInfo.NextNonEmptyColumnInRow(row, column);
					}
					row = conditionalFormatCellInfo.NextNonEmptyRow(row);
				}
				w.WriteEndElement();
			}

			return true;
        }
        
        /// <summary>
        /// Maps long XML names to short ones when shortName is set: Name→n, Row→r, Column→c,
        /// Index→i. ColumnStyle, RowStyle and CellStyle all map to "s". The reader therefore tells
        /// the three apart only by which wrapper element it is inside. Names not listed here, such
        /// as the Row and Column attributes of ParseFormat and ConditionalFormats, are never
        /// shortened.
        /// </summary>
        private string GetTagName(string name)
        {
            bool shortName = this.shortName;
            if (shortName)
            {
                if (name == "Name")
                {
                    return "n";
                }
                else if (name == "Row")
                {
                    return "r";
                }
                else if (name == "Column")
                {
                    return "c";
                }
                else if (name == "Index")
                {
                    return "i";
                }
                else if (name == "ColumnStyle" || name == "RowStyle" || name == "CellStyle")
                {
                    return "s";
                }
            }
            return name;
        }

		/// <summary>
		/// Deserializes the xml into this instance.
		/// </summary>
		/// <param name="r">The xml node reader that reads the xml nodes.</param>
        public bool Deserialize(XmlNodeReader r)
        {
            // This flag facilitates writing the front of the loop
            // in a way that the data reads are clustered
            // and after the start element and end element check. 
            // It forces a data read on the first pass.
            // after the first pass it is set to true.
            bool readFlag = true;
            // Each wrapper flag is set by the wrapper's start tag and cleared by its end tag.
            // Child elements such as AltRowStyle, or the short tag "s", are recognised only while
            // the matching flag is set.
            bool altRowCountFlag = false;
            bool altRowStylesFlag = false;
            bool columnStylesFlag = false;
            bool rowStylesFlag = false;
            bool cellStylesFlag = false;
            bool parseFormatFlag = false;
            bool parseInfoFlag = false;
            bool formatInfoFlag = false;
            bool conditionalFormatFlag = false;
            // The result of the data read is parked here.
            object o;
            // row, column and formatString are carried across elements. A ParseFormat element sets
            // row and column, and a later FormatString, DateTimeFormatInfo, NumberFormatInfo or
            // FormatInfo element applies them.
            int row = -1, column = -1;
            string formatString = string.Empty;

            if (r.MoveToAttribute("Rows"))
            {
                rowCount = XmlConvert.ToInt32(r.Value);
            }
            else
            {
                return false;
            }

            if (r.MoveToAttribute("Columns"))
            {
                columnCount = XmlConvert.ToInt32(r.Value);
            }
            else
            {
                return false;
            }

            // Only the presence of ShortXmlName matters; its value is never read. The flag must be
            // set before any child element is matched, because GetTagName is used in the checks
            // below.
            this.shortName = false;
            if (r.MoveToAttribute("ShortXmlName"))
            {
                this.shortName = true;
            }

            // Every store is resized to the dimensions read from the element before any child is
            // applied. The setters below validate indexes against rowCount and columnCount.
            // alternatingInfo is not resized here; the AltRowCount element does that through the
            // property.
            rowInfo.Length = cellInfo.Rows = parseFormats.Rows = rowCount;
			filteredRowInfo.Length = conditionalFormatCellInfo.Rows = rowCount;
			conditionalFormatCellInfo.Columns = columnCount;
			conditionalFormatColumnInfo.Length = columnCount;
			conditionalFormatRowInfo.Length = rowCount;
            columnInfo.Length = cellInfo.Columns = parseFormats.Columns = columnCount;
			// An element with no content is still a valid, empty model once the resize above is
			// done.
			if (r.IsEmptyElement)
			{
				return true;
			}

			ConditionalFormatCollection collection;
            while (true)
            {
                if (readFlag)
                {
                    if (!r.Read())
                    {
						break;
                    }
                }
                else
                {
                    readFlag = true;
                }

                // The initial read checks for specific node types: elements, attributes, text, and end elements.
                switch (r.NodeType)
                {
                    case XmlNodeType.Element :
                        // element read
                        if (r.Name.Equals("AltRowCount"))
                        {
                            altRowCountFlag = true;
                            break;
                        }
                        else if (r.Name.Equals("Parent"))
                        {
                            // A null result keeps the current parent rather than clearing it.
                            o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel));
                            if (o != null)
                            {
                                this.Parent = (ISheetStyleModel)o;
                            }
                            readFlag = false;
                        }
                        else if (r.Name.Equals("NamedStyles"))
                        {
                            o = Serializer.CreateObjectInstanceAndDeserialize( r, typeof(NamedStyleCollection));
                            if (o != null)
                            {
                                this.NamedStyles = (NamedStyleCollection)o;
                            }
                            readFlag = false;
                        }
                        else if (r.Name.Equals("DefaultStyle"))
                        {
                            if (r.MoveToAttribute("Name"))
                            {
                                // A named default style is stored through SetDirectName. An inline
                                // style is deserialized as a StyleInfo and stored only when
                                // deserialization yields an object.
                                this.SetDirectName(-1, -1, r.Value);
                            }
                            else
                            {
                                o = Serializer.CreateObjectInstanceAndDeserialize( r, typeof(StyleInfo));
                                if (o != null)
                                {
                                    this.SetDirectInfo(-1, -1, (StyleInfo)o);
                                }
                                readFlag = false;
                            }
                        }
                        else if (r.Name.Equals("AltRowStyles"))
                        {
                            altRowStylesFlag = true;
                        }
                        else if (altRowStylesFlag && r.Name.Equals("AltRowStyle"))
                        {
                            // A missing Index aborts with false. Entries already applied before
                            // this point remain in the model.
                            if (r.MoveToAttribute("Index"))
                            {
                                row = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            // An entry whose index is out of range, or that has no Name, still has
                            // its StyleInfo subtree read. The result is then dropped when out of
                            // range, so the reader stays positioned correctly and does not abort.
                            if (0 <= row && row < this.alternatingCount && r.MoveToAttribute("Name"))
                            {
                                this.SetDirectAltRowName(row, r.Value);
                            }
                            else
                            {
                                o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (0 <= row && row < this.alternatingCount && o != null)
                                {
                                    this.SetDirectAltRowInfo(row, (StyleInfo)o);
                                }
                                readFlag = false;
                            }
                        }
                        else if (r.Name.Equals("ColumnStyles"))
                        {
                            columnStylesFlag = true;
                        }
                        else if (columnStylesFlag && r.Name.Equals(this.GetTagName("ColumnStyle")))
                        {
                            if (r.MoveToAttribute(this.GetTagName("Index")))
                            {
                                column = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }

                            if (0 <= column && column < this.columnCount && r.MoveToAttribute(this.GetTagName("Name")))
                            {
                                this.SetDirectName(-1, column, r.Value);
                            }
                            else
                            {
                                o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (0 <= column && column < this.columnCount && o != null)
                                {
                                    this.SetDirectInfo(-1, column, (StyleInfo)o);
                                }
                                readFlag = false;
                            }
                        }
                        else if (r.Name.Equals("RowStyles"))
                        {
                            rowStylesFlag = true;
                        }
                        else if (rowStylesFlag && r.Name.Equals(this.GetTagName("RowStyle")))
                        {
                            if (r.MoveToAttribute(this.GetTagName("Index")))
                            {
                                row = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }

                            if (0 <= row && row < this.rowCount && r.MoveToAttribute(this.GetTagName("Name")))
                            {
                                this.SetDirectName(row, -1, r.Value);
                            }
                            else
                            {
                                o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (0 <= row && row < this.rowCount && o != null)
                                {
                                    this.SetDirectInfo(row, -1, (StyleInfo)o);
                                }
                                readFlag = false;
                            }
                        }
                        else if (r.Name.Equals("CellStyles"))
                        {
                            cellStylesFlag = true;
                        }
                        else if (cellStylesFlag && r.Name.Equals(this.GetTagName("CellStyle")))
                        {
                            if (r.MoveToAttribute(this.GetTagName("Row")))
                            {
                                row = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if (r.MoveToAttribute(this.GetTagName("Column")))
                            {
                                column = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }

                            if (0 <= row && row <= this.rowCount && 0 <= column && column <= this.columnCount && r.MoveToAttribute(this.GetTagName("Name")))
                            {
                                this.SetDirectName(row, column, r.Value);
                            }
                            else
                            {
                                o = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (0 <= row && row <= this.rowCount && 0 <= column && column <= this.columnCount && o != null)
                                {
                                    this.SetDirectInfo(row, column, (StyleInfo)o);
                                }
                                readFlag = false;
                            }
                        }
                        else if (r.Name.Equals("ParseFormats"))
                        {
                            parseFormatFlag = true;
                        }
                        else if (parseFormatFlag && r.Name.Equals("ParseFormat"))
                        {
                             if (r.MoveToAttribute("Row"))
                            {
                                row = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            if (r.MoveToAttribute("Column"))
                            {
                                column = XmlConvert.ToInt32(r.Value);
                            }
                            else
                            {
                                return false;
                            }
                            parseInfoFlag = true;
                        }
                        else if (parseInfoFlag && r.Name.Equals("FormatString"))
                        {
                            formatString = Serializer.DeserializeString(r);
                        }
                        else if (parseInfoFlag && r.Name.Equals("FormatInfo"))
                        {
                            formatInfoFlag = true;
                        }
                        else if (parseInfoFlag && r.Name.Equals("DateTimeFormatInfo"))
                        {
                            // ExtractNode consumes the element, hence readFlag is false. The parse
                            // format is applied only for in-range coordinates, using whatever
                            // formatString was read before this element.
                            o = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
                            if (o as DateTimeFormatInfo != null)
                            {
                                if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
                                {
                                    SetParseFormat(row, column, formatString, (DateTimeFormatInfo)o);
                                }
                            }
                            readFlag = false;
                        }
                        else if (parseInfoFlag && r.Name.Equals("NumberFormatInfo"))
                        {
                            o = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
                            if (o as NumberFormatInfo != null)
                            {
                                if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
                                {
                                    SetParseFormat(row, column, formatString, (NumberFormatInfo)o);
                                }
                            }
                            readFlag = false;
                        }
						else if (r.Name.Equals("ConditionalFormatCollections"))
						{
							conditionalFormatFlag = true;
						}
						else if (conditionalFormatFlag)
						{
							// The attributes present decide the target store. Row only gives a row
							// format, Column only a column format, and both give a cell format; a
							// missing attribute stays -1. The reader is moved back to the element
							// so the collection can read its own content. Any collection already
							// in that slot is replaced, not merged.
							if (r.Name.Equals("ConditionalFormats"))
							{
								collection = new ConditionalFormatCollection();
                                row = -1;
                                column = -1;
                                if (r.MoveToAttribute("Row"))
                                {
                                    row = XmlConvert.ToInt32(r.Value);
                                }
                                if (r.MoveToAttribute("Column"))
                                {
                                    column = XmlConvert.ToInt32(r.Value);
                                }
                                r.MoveToElement();
                                collection.Deserialize(r, row, column);
                                if (column == -1)
                                {
                                    conditionalFormatRowInfo[row] = collection;
                                }
								else if (row == -1)
								{
									conditionalFormatColumnInfo[column] = collection;
								}
								else
								{
									conditionalFormatCellInfo[row, column] = collection;
								}
								readFlag = false;
							}
						}

                        break;
                    // The AltRowCount text goes through the property setter, so values below 2 are
                    // ignored and the current count is kept.
                    case XmlNodeType.Text :
                        // data read
                        if (altRowCountFlag)
                        {
                            this.AltRowCount = XmlConvert.ToInt32(r.Value);
                            break;
                        }
                        else if (formatInfoFlag)
                        {
                            // A FormatInfo element carries its provider as encoded text. It is
                            // applied only when the decoded object is an IFormatProvider and the
                            // row and column read from the enclosing ParseFormat are in range.
                            o = Serializer.DecodeObject(r.Value);
                            if (o as IFormatProvider != null)
                            {
                                if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
                                {
                                    SetParseFormat(row, column, formatString, (IFormatProvider)o);
                                }
                            }
                        }
                        break;
                    case XmlNodeType.EndElement :
                        // end of the element
                        if (altRowCountFlag && r.Name.Equals("AltRowCount"))
                        {
                            altRowCountFlag = false;
                        }
                        else if (altRowStylesFlag && r.Name.Equals("AltRowStyles"))
                        {
                            altRowStylesFlag = false;
                        }
                        else if (columnStylesFlag && r.Name.Equals("ColumnStyles"))
                        {
                            columnStylesFlag = false;
                        }
                        else if (rowStylesFlag && r.Name.Equals("RowStyles"))
                        {
                            rowStylesFlag = false;
                        }
                        else if (cellStylesFlag && r.Name.Equals("CellStyles"))
                        {
                            cellStylesFlag = false;
                        }
                        else if (parseInfoFlag && r.Name.Equals("ParseFormat"))
                        {
                            parseInfoFlag = false;
                        }
                        else if (formatInfoFlag && r.Name.Equals("FormatInfo"))
                        {
                            formatInfoFlag = false;
                        }
                        else if (parseFormatFlag && r.Name.Equals("ParseFormats"))
                        {
                            parseFormatFlag = false;
                        }
						else if(conditionalFormatFlag)
						{
							if (r.Name.Equals("ConditionalFormatCollections"))
							{
								conditionalFormatFlag = false;
							}
						}
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a value indicating whether this instance can be serialized
        /// to xml.
        /// </summary>
        /// <value><computeroutput>true</computeroutput> if this instance can serialize to xml; otherwise, <computeroutput>false</computeroutput>.</value>
        public bool CanSerializeXml
        {
            // Only entries that implement ICanSerializeXml can veto; name strings and other
            // objects always pass. The sheet style, column, row, alternating and cell stores are
            // checked in turn, and the first refusal returns false.
            get
            {
                // Test sheetInfo for serialize ability.
                if (sheetInfo is ICanSerializeXml && !((ICanSerializeXml)sheetInfo).CanSerializeXml)
                {
                    return false;
                }

                // Test the streams of sparse arrays for serialize ability.
                int i = -1;
                object o = columnInfo.NextNonNull(ref i);
                // NextNonNull sets the index to -1 once the store is exhausted, which ends each
                // loop.
                while (i > -1)
                {
                    if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
                    {
                        return false;
                    }
                    o = columnInfo.NextNonNull(ref i);
                }
                i = -1;
                o = rowInfo.NextNonNull(ref i);
                while (i > -1)
                {
                    if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
                    {
                        return false;
                    }
                    o = rowInfo.NextNonNull(ref i);
                }
                i = -1;
                o = alternatingInfo.NextNonNull(ref i);
                while (i > -1)
                {
                    if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
                    {
                        return false;
                    }
                    o = alternatingInfo.NextNonNull(ref i);
                }

                // The sparse matrix requires nested loops.
                int r = cellInfo.NextNonEmptyRow(-1);
                while (r != -1)
                {
                    i = cellInfo.NextNonEmptyColumnInRow(r, -1);
                    while (i > -1)
                    {
                        o = cellInfo[r, i];
                        if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
                        {
                            return false;
                        }
                        i = cellInfo.NextNonEmptyColumnInRow(r, i);
                    }
                    r = cellInfo.NextNonEmptyRow(r);
                }

                return true;
            }
        }
        #endregion

        #region IStyleModel Members

        /// <summary>
        /// Gets or sets the number of alt rows that in the sheet.
        /// </summary>
        /// <value>The count.</value>
        public override int AltRowCount
        {
            get
            {
                return alternatingCount;
            }
            set
            {
                // Values below 2 are ignored without error. alternatingInfo is resized with the
                // count so valid alternating indexes stay 0..value-1.
                if (alternatingCount != value)
                {
                    if (2 <= value)
                    {
                        alternatingCount = value;
						alternatingInfo.Length = value;
					}
                }
            }
        }

        /// <summary>
        /// Gets the number of columns in the fragment.
        /// </summary>
        /// <value>The number of columns in the fragment.</value>
        public virtual int ColumnCount
        {
            get
            {
                return columnCount;
            }
        }

        /// <summary>
        /// Gets the number of rows in the fragment.
        /// </summary>
        /// <value>The number of rows in the fragment.</value>
        public virtual int RowCount
        {
            get
            {
                return rowCount;
            }
        }

        /// <summary>
        /// Gets or sets the parent fragment's style model.
        /// </summary>
        /// <value>The parent fragment's style model.</value>
        public ISheetStyleModel Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
        #endregion

        #region INamedStyleSupport Members

        /// <summary>
        /// Gets the collection of cell (element) styles (<see cref="NamedStyle" /> objects) for the sheet. Use the collection to create and store named styles that can be attached to elements in the sheet.
        /// </summary>
        /// <value>A collection of cell (element) styles.</value>
        public virtual NamedStyleCollection NamedStyles
        {
            get
            {
                return namedStyles;
            }

            set
            {
                // Assigning null installs a new empty collection rather than leaving the field
                // null.
                if ( value == null)
                {
                    namedStyles = new NamedStyleCollection();
                }
                else
                {
                    namedStyles = value;
                }
            }
        }
        #endregion
        #region INamedStyleSupport Members

        /// <summary>
        /// Gets the name of the style directly attached to an element.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
		/// <returns>The name of the style directly attached to the element.</returns>
        /// <remarks>
        /// If this style does not exist in the collection, a new one is created. If the
        /// element does not have a style explicitly attached (thereby using a parent or
        /// default style), an empty string is returned.
        /// </remarks>
        public virtual string GetDirectName(int row, int column)
        {
            // -1 selects the whole column, the whole row, or with both -1 the whole sheet. Other
            // negative or too-large indexes raise IndexOutOfRangeException.
            if (row < -1 || row >= rowCount)
            {
                throw new IndexOutOfRangeException("Invalid row index: " + row.ToString() +
                    " (must be between -1 and " + (rowCount - 1).ToString() + ").");
            }
            if (column < -1 || column >= this.columnCount)
            {
                throw new IndexOutOfRangeException("Invalid column index: " + column.ToString() +
                    " (must be between -1 and " + (columnCount - 1).ToString() + ").");
            }

            // The result is an empty string when nothing is attached or when an unnamed StyleInfo
            // is attached.
            object o = GetStyle(row, column);

            if (o is NamedStyle)
            {
                return ((NamedStyle)o).Name;
            }
            if (o is string)
            {
                return (string)o;
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets the name of the style directly attached to an element.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="styleName">The style name.</param>
        /// <remarks>
        /// Calling this method with an empty String detaches the directly attached style.
        /// If the named style exists in the collection (<see cref="NamedStyleCollection" />),
        /// the style is attached; otherwise, a new style is added to the collection and this
        /// new style is attached.
        /// </remarks>
        public virtual void SetDirectName(int row, int column, string styleName)
        {
            if (row < -1 || row >= rowCount)
            {
                throw new IndexOutOfRangeException("Invalid row index: " + row.ToString() +
                    " (must be between -1 and " + (rowCount - 1).ToString() + ").");
            }
            if (column < -1 || column >= this.columnCount)
            {
                throw new IndexOutOfRangeException("Invalid column index: " + column.ToString() +
                    " (must be between -1 and " + (columnCount - 1).ToString() + ").");
            }

            // If a style of this name exists, it goes through SetDirectInfo, which stores its
            // name. Otherwise AddStyle stores the name string as given, and an empty name clears
            // the slot.
            NamedStyle style = namedStyles.Find(styleName);
            if (style != null)
            {
                SetDirectInfo(row, column, style);
            }
            else
            {
                GetStyle(row, column);
                AddStyle(styleName, row, column);
            }
        }

        /// <summary>
        /// Gets the name of the row directly attached to an index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <value>The style name of the style directly attached to an index.</value>
        /// <remarks>
        /// If this style does not exist in the collection, a new one is created. If the
        /// element does not have a style explicitly attached (thereby using a parent or
        /// default style), an empty string is returned.
        /// </remarks>
		public virtual string GetDirectAltRowName(int index)
		{
            if (index < 0 || index >= alternatingCount)
            {
                throw new IndexOutOfRangeException("Invalid index: " + index.ToString() +
                    " (must be between 0 and " + AltRowCount.ToString() + ").");
            }

            // Column -2 addresses the alternating-row store in GetStyle.
            object o = GetStyle(index, -2);

            if (o is NamedStyle)
			{
				return ((NamedStyle)o).Name;
			}
			if (o is string)
			{
				return (string)o;
            }

            return string.Empty;
		}

        /// <summary>
        /// Sets the name of the style directly attached to an index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="styleName">The style name.</param>
        /// <remarks>
        /// Calling this method with an empty String detaches the directly attached style.
        /// If the named style exists in the collection (<see cref="NamedStyleCollection" />),
        /// the style is attached; otherwise, a new style is added to the collection and this
        /// new style is attached.
        /// </remarks>
		public virtual void SetDirectAltRowName(int index, string styleName)
		{
            if (index < 0 || index >= alternatingCount)
            {
                throw new IndexOutOfRangeException("Invalid index: " + index.ToString() +
                    " (must be between 0 and " + AltRowCount.ToString() + ").");
            }

            // A style found in the collection is attached by name through SetDirectAltRowInfo.
            // Otherwise the name is stored as given at alternating slot index.
            NamedStyle style = namedStyles.Find(styleName);
            if (style != null)
            {
                SetDirectAltRowInfo(index, style);
            }
            else
            {
                GetStyle(index, -1);
                AddStyle(styleName, index, -2);
            }
		}
        #endregion

        /// <summary>
        /// Gets new information about parsing and value display.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="formatString">A format string.</param>
        /// <param name="info">An IFormatProvider object</param>
        public void GetParseFormat(int row, int column, ref string formatString, ref IFormatProvider info)
        {
            if (row < -1 || row >= rowCount)
            {
                throw new IndexOutOfRangeException("Invalid row index: " + row.ToString() +
                    " (must be between -1 and " + (rowCount - 1).ToString() + ").");
            }
            if (column < -1 || column >= this.columnCount)
            {
                throw new IndexOutOfRangeException("Invalid column index: " + column.ToString() +
                    " (must be between -1 and " + (columnCount - 1).ToString() + ").");
            }

            // The stored value is a boxed ParseFormat. When none is stored, the outputs are reset
            // to an empty string and null.
            object o = parseFormats[row, column];
            if (o is ParseFormat)
            {
                formatString = ((ParseFormat)o).FormatString;
                info = ((ParseFormat)o).Info;
            }
            else
            {
                formatString = string.Empty;
                info = null;
            }
        }

        /// <summary>
        /// Sets new information about parsing and value display.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="formatString">A format string.</param>
        /// <param name="info">An IFormatProvider object</param>
        public void SetParseFormat(int row, int column, string formatString, IFormatProvider info)
        {
            if (row < -1 || row >= rowCount)
            {
                throw new IndexOutOfRangeException("Invalid row index: " + row.ToString() +
                    " (must be between -1 and " + (rowCount - 1).ToString() + ").");
            }
            if (column < -1 || column >= this.columnCount)
            {
                throw new IndexOutOfRangeException("Invalid column index: " + column.ToString() +
                    " (must be between -1 and " + (columnCount - 1).ToString() + ").");
            }

            object o = null;
            // A null or empty format string together with a null provider clears the slot instead
            // of storing an empty ParseFormat.
            if ((formatString != null && formatString.Length > 0) || info != null)
            {
                o = new ParseFormat(formatString, info);
            }

            parseFormats[row, column] = o;
        }    



        /// <summary>
        /// Returns a value that indicates whether this fragment is not using any other styles.
        /// </summary>
        /// <returns>True if the style is a default style, and false if it is not.</returns>
        public override bool IsEmpty()
        {
            // Every store that is tested must be empty, and a parent that is not empty makes this
            // model non-empty too.
            if (sheetInfo == null && alternatingInfo.DataLength == 0 && cellInfo.DataRows == 0 && conditionalFormatCellInfo.DataRows == 0 &&
				filteredRowInfo.DataLength == 0 && columnInfo.DataLength == 0 && rowInfo.DataLength == 0 && parseFormats.DataRows == 0)
			{
                if (parent == null || parent.IsEmpty())
				{
					return true;
				}
			}
			return false;
        }

        // see IStyleModel
        public override bool IsRowUsed(int row)
        {
            // A row counts as used when it has a cell style, a row style, a cell conditional
            // format or a row conditional format. Indexes outside 0..RowCount-1 are never used.
            if (0 <= row && row < rowCount)
            {
                if (cellInfo.GetRowUsed(row) > 0 || rowInfo[row] != null || ConditionalFormatIsRowUsed(row) || conditionalFormatRowInfo[row] != null)
                {
                    return true;
                }
            }
            return false;
        }
        // see IStyleModel
        public override int NextNonEmptyColumnInRow(int row, int column)
        {
            // For row -1 only column styles are scanned, starting after the given column.
            if (row == -1)
            {
                for (int i = column + 1; i < columnInfo.Length; i++)
                {
                    if (columnInfo[i] != null)
                    {
                        return i;
                    }
                }
                return -1;
            }
            if (0 <= row && row < rowCount && -1 <= column && column < columnCount)
            {
				// For real rows, the next column is the nearer of the next cell style and the next
				// cell conditional format. For example, from column 1, with a cell style at 5 and
				// a conditional format at 3, the result is 3. It is -1 only when neither exists.
				int matrixColumn = conditionalFormatCellInfo.NextNonEmptyColumnInRow(row, column);
				int cellColumn = cellInfo.NextNonEmptyColumnInRow(row, column);

				if (matrixColumn == -1)
				{
					return cellColumn;
				}
				else if (cellColumn == -1)
				{
					return matrixColumn;
				}

				matrixColumn = conditionalFormatCellInfo.NextNonEmptyColumnInRow(row, column);
				cellColumn = cellInfo.NextNonEmptyColumnInRow(row, column);

				if (matrixColumn == -1)
				{
					return cellColumn;
				}
				else if (cellColumn == -1)
				{
					return matrixColumn;
				}
				return Math.Min(matrixColumn, cellColumn);
            }
            return -1;
        }

        // see IStyleModel
        public override int NextNonEmptyRow(int row)
        {
			// The next row is the nearer of the next row with cell styles and the next row with
			// cell conditional formats. Row styles alone do not make a row appear here.
			int matrixRow = conditionalFormatCellInfo.NextNonEmptyRow(row);
			int cellRow = cellInfo.NextNonEmptyRow(row);

			if (matrixRow == -1)
			{
				return cellRow;
			}
			else if (cellRow == -1)
			{
				return matrixRow;
			}

            return Math.Min(matrixRow, cellRow);
        }

        /// <summary>
        /// Gets the composite style information for an element. The values in the default fragment (fragment) are combined with those for the style directly attached (fragment or default).
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="destInfo">The object to use to store the result.</param>
        /// <returns>The resulting <see cref="StyleInfo" />.</returns>
        /// <remarks>
        /// Calling this method is useful for determining how a cell (element) will appear at run time.
        /// </remarks>
        /// <example>
        /// This example determines the background color of cell (0,0).
        /// <code>[C#]
        /// //Bind cellType to a GeneralCellType
        /// GeneralCellType cellType = new GeneralCellType();
        /// <FONT COLOR="#0000FF">string</FONT> colorString;
        /// 
        /// // Set the column's cell type
        /// <FONT COLOR="#2B91AF">SpreadModel</FONT>.Sheets[0].Columns[4].CellType = cellType;
        /// 
        /// // Get the column's composite style
        /// StyleInfo cs = SpreadModel.Sheets[0].GetCompositeInfo(-1, 4, -1, <FONT COLOR="#2B91AF">null</FONT>);
        /// 
        /// //Get the color of the composite style
        /// colorString = cs.BackColor.ToString(CultureInfo.InvariantCulture);
        /// 
        /// // Display the composite style information in a message box
        /// MessageBox.Show(<FONT COLOR="#A31515">"This column's BackColor is: "</FONT> + colorString, <FONT COLOR="#A31515">"GetCompositeInfo"</FONT>,MessageBoxButtons.OK);
        /// // Output in a message box: 
        /// //   This column's BackColor is: Color [Lavender]
        /// 
        /// 
        /// </code></example>
        public override StyleInfo GetCompositeInfo(int row, int column,  int altIndex, StyleInfo destInfo)
        {
            if (row < -1 || row >= rowCount)
            {
                throw new IndexOutOfRangeException("Invalid row index: " + row.ToString() +
                    " (must be between -1 and " + (rowCount - 1).ToString() + ").");
            }
            if (column < -1 || column >= this.columnCount)
            {
                throw new IndexOutOfRangeException("Invalid column index: " + column.ToString() +
                    " (must be between -1 and " + (columnCount - 1).ToString() + ").");
            }
            // altIndex may be -1, meaning no alternating-row style, or 0..AltRowCount-1.
            if (altIndex < -1 || altIndex >= alternatingCount)
            {
                throw new IndexOutOfRangeException("Invalid altIndex: " + altIndex.ToString() +
                    " (must be between -1 and " + (alternatingCount - 1).ToString() + ").");
            }

            if (parent!=null)
            {
				// A parent reporting an AltRowCount of 0 would make the modulo below divide by
				// zero, so index 0 is passed instead.
				if (parent.AltRowCount == 0)
				{
					destInfo = parent.GetCompositeInfo(row, column, 0, destInfo);
				}
				else
				{
                    // C# remainder keeps the sign of the dividend. With a parent AltRowCount of 2,
                    // altIndex 3 maps to 1 and altIndex -1 stays -1, so "no alternating row"
                    // passes through to the parent unchanged.
                    destInfo = parent.GetCompositeInfo(row, column, altIndex % parent.AltRowCount, destInfo);
				}
            }
			else
            {
                // Without a parent, the composition starts from a new or reset StyleInfo, so
                // properties left in a reused destInfo by the caller never leak into the result.
                if (destInfo == null)
                {
                    destInfo = new StyleInfo();
                }
                else if (!destInfo.IsEmpty)
                {
                    destInfo.Reset();
                }
            }
			// The sheet-level layer is cached in composedSheetInfo. A cache hit needs a cached
			// object and a version equal to the static NamedStyleCollection.StyleInfoVersion. Any
			// change to that counter forces a recompose on the next call. SetStyle(-1, -1) also
			// clears the cache by nulling composedSheetInfo and zeroing the version.
			if (this.composedSheetInfo != null && this.composedNamedStyleCollectionVersion == NamedStyleCollection.StyleInfoVersion)
			{
				StyleInfo destStyleInfo = this.sheetInfo as StyleInfo;
				StyleInfo composedStyleInfo = this.composedSheetInfo as StyleInfo;
				// On a cache hit, the cached copy's font is refreshed from sheetInfo before it is
				// copied out. If sheetInfo sets no font, the cached font is reset instead. Both
				// steps apply only when sheetInfo and the cache are StyleInfo objects.
				if (composedStyleInfo != null && destStyleInfo != null)
				{
					if (destStyleInfo.IsPropertySet(SheetStyleProperty.Font))
					{
						composedStyleInfo.Font.CopyFrom(destStyleInfo.Font);
						// Copying the font also copies its internal members,
						// so the font size is copied again explicitly afterwards.
						composedStyleInfo.Font.Size = destStyleInfo.Font.Size;
					}
					else
					{
						composedStyleInfo.Reset(SheetStyleProperty.Font);
					}
				}
				destInfo.CopyFrom(this.composedSheetInfo);
			}
			else
			{
				// On a miss, the sheet style is composed into destInfo, and a clone is kept, so
				// later edits to destInfo by the caller do not alter the cache. The current
				// StyleInfoVersion is recorded so the cache stays valid until that counter moves.
				this.NamedStyles.Compose(this.sheetInfo, destInfo);
				this.composedSheetInfo = destInfo.Clone();
				this.composedNamedStyleCollectionVersion = NamedStyleCollection.StyleInfoVersion;
			}

            // Layers are composed into destInfo in this order: sheet, alternating row, column,
            // row, cell, filtered row. Reordering them changes the result wherever two layers set
            // the same property. An altIndex of -1 skips the alternating layer.
            if (0 <= altIndex && altIndex < alternatingCount)
            {
                namedStyles.Compose(alternatingInfo[altIndex], destInfo);
            }

            if (0 <= column && column < columnCount)
            {
				this.namedStyles.Compose(this.columnInfo[column], destInfo);
			}

            if (0 <= row && row < rowCount)
            {
				this.namedStyles.Compose(this.rowInfo[row], destInfo);
			}

            if (0 <= row && row < rowCount && 0 <= column && column < columnCount)
            {
				this.namedStyles.Compose(this.cellInfo[row, column], destInfo);
			}

			// This goes through the FilteredRowInfo property rather than the field, so when
			// SuspendFilter is true an empty array is composed and filter styles have no effect.
			if(0<=row && row < rowCount)
			{
				this.namedStyles.Compose(this.FilteredRowInfo[row],destInfo);
			}

			// The parse format of this one cell is pushed into the composed cell type object in
			// place. Only real cell coordinates do this; whole-row, whole-column and sheet lookups
			// leave the cell type untouched.
			if (destInfo.CellType is IParseFormatSupport && 0 <= row && row < rowCount && 0 <= column && column < columnCount)
            {
				IParseFormatSupport support = (IParseFormatSupport)destInfo.CellType;
				string formatString = string.Empty;
                IFormatProvider info = null;
                GetParseFormat(row, column, ref formatString, ref info);
                support.SetParseFormat(row, column, formatString, info);
			}

            return destInfo;
        }

        /// <summary>
        /// Gets the style information directly attached to an element.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="destInfo">The object that stores the return information.</param>
        /// <returns>The resulting <see cref="StyleInfo" /> (the object passed in 
        /// or, if null, the object used for the attached style).</returns>
        public override StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo)
        {
            if (row < -1 || row >= rowCount)
            {
                throw new IndexOutOfRangeException("Invalid row index: " + row.ToString() +
                    " (must be between -1 and " + (rowCount - 1).ToString() + ").");
            }
            if (column < -1 || column >= this.columnCount)
            {
                throw new IndexOutOfRangeException("Invalid column index: " + column.ToString() +
                    " (must be between -1 and " + (columnCount - 1).ToString() + ").");
            }

            // With no destInfo, the stored StyleInfo itself or the named style from the collection
            // is returned, not a copy, so changes to it alter the model. With a destInfo, the
            // style is copied in, or destInfo is reset when nothing is attached.
            object o = GetStyle(row, column);
            if (destInfo == null)
            {
                if (o is StyleInfo)
				{
                    return (StyleInfo)o;
				}
				else if (o is string)
				{
					return namedStyles.Find((string)o);
                }
                return null;
            }

            if (o == null)
            {
                if (!destInfo.IsEmpty)
                {
                    destInfo.Reset();
                }
            }
            else if (o is StyleInfo)
            {
                destInfo.CopyFrom(o);
            }
			else if (o is string)
            {
				destInfo.CopyFrom(namedStyles.Find((string)o));
            }
            return destInfo;
        }

        public override StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo)
        {
            if (index < 0 || index >= alternatingCount)
            {
                throw new IndexOutOfRangeException("Invalid index: " + index.ToString() +
                    " (must be between 0 and " + AltRowCount.ToString() + ").");
            }

            // Same contract as GetDirectInfo, applied to alternating slot index.
            object o = GetStyle(index, -2);
            if (destInfo == null)
            {
                if (o is StyleInfo)
                {
                    return (StyleInfo)o;
                }
                else if (o is string)
                {
                    return namedStyles.Find((string)o);
                }
                return null;
            }

            if (o == null)
            {
                if (!destInfo.IsEmpty)
                {
                    destInfo.Reset();
                }
            }
            else 
            {
                destInfo.CopyFrom(o is string ? namedStyles.Find((string)o) : o);
            }
            return destInfo;
        }

        /// <summary>
        /// Applies an element style to an element.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="info">The <see cref="StyleInfo" /> object containing formatting information
        /// to apply.</param>
        /// <remarks>
        /// If the style argument is null, the existing style for the element is removed;
        /// otherwise it is replaced by.
        /// </remarks>
        public override void SetDirectInfo(int row, int column, StyleInfo info)
        {
            if (row < -1 || row >= rowCount)
            {
                throw new IndexOutOfRangeException("Invalid row index: " + row.ToString() +
                    " (must be between -1 and " + (rowCount - 1).ToString() + ").");
            }
            if (column < -1 || column >= this.columnCount)
            {
                throw new IndexOutOfRangeException("Invalid column index: " + column.ToString() +
                    " (must be between -1 and " + (columnCount - 1).ToString() + ").");
            }

            // A null info removes the attached style. A named NamedStyle is stored by name, and
            // any other StyleInfo by reference.
            GetStyle(row, column);
            AddStyle(info, row, column);
        }

        public override void SetDirectAltRowInfo(int index, StyleInfo info)
        {
            // Only negative indexes raise here. An index at or past AltRowCount reaches SetStyle,
            // which ignores it.
            if (index < 0)
            {
                throw new IndexOutOfRangeException("Invalid index: " + index.ToString() +
                    " (must be between 0 and " + AltRowCount.ToString() + ").");
            }

            GetStyle(index, -2);
            AddStyle(info, index, -2);
        }

        #region IRangeSupport Members

        /// <summary>
        /// Adds rows to the fragment at the specified location.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="rowCount">The number of rows to add.</param>
        void IRangeSupport.AddRows(int row, int rowCount)
        {
            // row may equal RowCount to append. All row-indexed stores shift together so they stay
            // aligned; column-indexed stores are untouched. For example, AddRows(10, 3) on 10 rows
            // gives 13.
            if (0 <= row && row <= this.rowCount)
            {
                rowInfo.InsertRange(row, rowCount);
                cellInfo.InsertRows(row, rowCount);
				conditionalFormatRowInfo.InsertRange(row, rowCount);
				conditionalFormatCellInfo.InsertRows(row, rowCount);
				filteredRowInfo.InsertRange(row, rowCount);
                parseFormats.InsertRows(row, rowCount);
                this.rowCount += rowCount;
            }
        }

        /// <summary>
        /// Adds columns to the fragment at the specified location.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <param name="columnCount">The number of columns to add.</param>
        void IRangeSupport.AddColumns(int column, int columnCount)
        {
            // column may equal ColumnCount to append. All column-indexed stores shift together;
            // row-only stores such as filteredRowInfo are untouched.
            if (0 <= column && column <= this.columnCount)
            {
                columnInfo.InsertRange(column, columnCount);
                cellInfo.InsertColumns(column, columnCount);
				conditionalFormatColumnInfo.InsertRange(column, columnCount);
				conditionalFormatCellInfo.InsertColumns(column, columnCount);
                parseFormats.InsertColumns(column, columnCount);
                this.columnCount += columnCount;
            }
        }

        /// <summary>
        /// Removes rows from the fragment at the specified location.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="rowCount">The number of rows to remove.</param>
        void IRangeSupport.RemoveRows(int row, int rowCount)
        {
            // row must be an existing row. Every row-indexed store is shortened by the same count
            // so indexes stay aligned across stores.
            if (0 <= row && row < this.rowCount)
            {
                rowInfo.RemoveRange(row, rowCount);
                cellInfo.RemoveRows(row, rowCount);
				conditionalFormatRowInfo.RemoveRange(row, rowCount);
				conditionalFormatCellInfo.RemoveRows(row, rowCount);
				filteredRowInfo.RemoveRange(row, rowCount);
                parseFormats.RemoveRows(row, rowCount);
                this.rowCount -= rowCount;
            }
        }

        /// <summary>
        /// Removes columns from the fragment at the specified location.
        /// </summary>
        /// <param name="column">The column index.</param>
        /// <param name="columnCount">The number of columns to remove.</param>
        void IRangeSupport.RemoveColumns(int column, int columnCount)
        {
            // column must be an existing column. Every column-indexed store is shortened by the
            // same count.
            if (0 <= column && column < this.columnCount)
            {
                columnInfo.RemoveRange(column, columnCount);
                cellInfo.RemoveColumns(column, columnCount);
				conditionalFormatColumnInfo.RemoveRange(column, columnCount);
				conditionalFormatCellInfo.RemoveColumns(column, columnCount);
                parseFormats.RemoveColumns(column, columnCount);
                this.columnCount -= columnCount;
            }
        }
        #endregion
        #region IRangeSupport Members

        /// <summary>
        /// Clears the range including any attached cell (element) styles.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <param name="rowCount">The number of rows for the range.</param>
        /// <param name="columnCount">The number of columns for the range.</param>
        /// <remarks>
        /// To clear cell (element) area use the <see cref="Clear(int, int, int, int)"/> method.
        /// To clear column styles and data, pass -1 for the row argument.
        /// To clear row styles and data, pass -1 for the column argument.
        /// If row is -1 and column is -1, all styles and data are cleared, and the
        /// alternate row count is reset to its default value (2).
        /// </remarks>
        public virtual void Clear(int row, int column, int rowCount, int columnCount)
        {
			if (row == -1 && column == -1)
			{
                // The full clear resets the alternating count to 2 and drops the sheet style. The
                // parent, named styles and filtered-row styles are kept.
                this.rowInfo.Clear(0, this.rowCount);
                this.columnInfo.Clear(0, this.columnCount);
                // ClearRange takes inclusive end indexes, hence the -1.
                this.cellInfo.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
				this.conditionalFormatRowInfo.Clear(0, this.rowCount);
				this.conditionalFormatColumnInfo.Clear(0, this.columnCount);
				this.conditionalFormatCellInfo.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
                this.parseFormats.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
                alternatingCount = 2;
                alternatingInfo = new SparseArray(alternatingCount);
				sheetInfo = null;
			}
			else if (column == -1 && 0 <= row && row < this.rowCount)
			{
				// A row clear removes the row styles, then widens to every column so the cells in
				// those rows are cleared below. For example, Clear(2, -1, 3, 0) clears row styles
				// 2..4 and all cells in rows 2..4.
				rowInfo.Clear(row, rowCount);
				column = 0;
				columnCount = ColumnCount;
			}
            else if (row == -1 && 0 <= column && column < this.columnCount)
			{
				// A column clear removes the column styles, then widens to every row so the cells
				// in those columns are cleared below.
				columnInfo.Clear(column, columnCount);
				row = 0;
				rowCount = this.rowCount;
			}


            if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
			{
		        // End indexes are inclusive: a range starting at row 2 with rowCount 3 ends at row
		        // 4.
		        cellInfo.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
				conditionalFormatCellInfo.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
			    parseFormats.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
			}
        }

        /// <summary>
        /// Copies a group of cells from one position to another.
        /// </summary>
        /// <param name="fromRow">The row index of the starting cell of the range to copy.</param>
        /// <param name="fromColumn">The column index of the starting cell of the range to copy.</param>
        /// <param name="toRow">The row index of the destination.</param>
        /// <param name="toColumn">The column index of the destination.</param>
        /// <param name="rowCount">The number of rows for the range.</param>
        /// <param name="columnCount">The number of columns for the range. A value of -1 specifies column operations instead of cell operations.</param>
        /// <remarks>
        /// To copy cell (element) area use the <see cref="Copy(int,int,int,int,int,int)"/> method. The fragment containing the original information is unaffected by the 
        /// operation, whether or not the ranges overlap.
        /// To copy columns, pass -1 for the fromRow argument and toRow arguments.
        /// To copy rows, pass -1 for the fromColumn argument and toColumn argument.		
        /// If fromRow and fromColumn are both -1, all fragment styles and data are copied.
        /// </remarks>
        public virtual void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
            {
                // Row copy moves row styles first, then widens to all columns so the cell-level
                // stores are copied for the same rows below.
                SparseArray.Copy(rowInfo, fromRow, rowInfo, toRow, rowCount, true);
                fromColumn = 0;
                toColumn = 0;
                columnCount = ColumnCount;
            }
            else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
			{
				SparseArray.Copy(columnInfo, fromColumn, columnInfo, toColumn, columnCount, true);
				fromRow = 0;
				toRow = 0;
				rowCount = this.rowCount;
			}

            // Cell-level copying needs both the source start and the destination start inside the
            // model.
            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
			{
		        this.cellInfo.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
				this.conditionalFormatCellInfo.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
				this.parseFormats.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
            }
        }

        /// <summary>
        /// Moves a group of cells from one position to another.
        /// </summary>
        /// <param name="fromRow">The row index of the starting cell of the range to move.</param>
        /// <param name="fromColumn">The column index of the starting cell of the range to move.</param>
        /// <param name="toRow">The row index of the destination.</param>
        /// <param name="toColumn">The column index of the destination.</param>
        /// <param name="rowCount">The number of rows for the range.</param>
        /// <param name="columnCount">The number of columns for the range. A value of -1 specifies column operations instead of cell operations.</param>
        /// <remarks>
        /// To move cell (element) area use the <see cref="Move(int,int,int,int,int,int)"/> method. The source location becomes empty.
        /// To move columns, pass -1 for the fromRow and toRow arguments.
        /// To move rows, pass -1 for the fromColumn and toColumn arguments.
        /// If fromRow and fromColumn are both -1, all fragment styles and data are moved.
        /// </remarks>
        public virtual void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
            {
                // Row move handles row styles first, then widens to all columns so the cell-level
                // stores follow.
                SparseArray.Move(rowInfo, fromRow, rowInfo, toRow, rowCount);
                fromColumn = 0;
                toColumn = 0;
                columnCount = ColumnCount;
            }
			else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
			{
				SparseArray.Move(columnInfo, fromColumn, columnInfo, toColumn, columnCount);
				fromRow = 0;
				toRow = 0;
				rowCount = this.rowCount;
			}

            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
			{
		        this.cellInfo.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
				this.conditionalFormatCellInfo.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
				this.parseFormats.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            }
        }

        /// <summary>
        /// Swaps a group of cells in one position with a group of cells in another position.
        /// </summary>
        /// <param name="fromRow">The row index of the starting cell of the range to swap.</param>
        /// <param name="fromColumn">The column index of the starting cell of the range to swap.</param>
        /// <param name="toRow">The row index of the destination.</param>
        /// <param name="toColumn">The column index of the destination.</param>
        /// <param name="rowCount">The number of rows for the range.</param>
        /// <param name="columnCount">The number of columns for the range. A value of -1 specifies column operations instead of cell operations.</param>
        /// <remarks>
        /// To swap cell (element) area use the <see cref="Swap(int,int,int,int,int,int)"/> method. The information at both locations is swapped.
        /// To swap columns, pass -1 for the fromRow and toRow arguments.
        /// To swap rows, pass -1 for the fromColumn and toColumn arguments.
        /// </remarks>
        public virtual void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
            {
                // Row swap handles row styles first, then widens to all columns so the cell-level
                // stores follow.
                SparseArray.Swap(rowInfo, fromRow, rowInfo, toRow, rowCount);
                fromColumn = 0;
                toColumn = 0;
                columnCount = ColumnCount;
            }
			else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
			{
				SparseArray.Swap(columnInfo, fromColumn, columnInfo, toColumn, columnCount);
				fromRow = 0;
				toRow = 0;
				rowCount = this.rowCount;
			}

            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
			{
		        cellInfo.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
				conditionalFormatCellInfo.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
				parseFormats.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
            }
        }
        #endregion
		/// <summary>
		/// Gets the number of columns in the fragment that has content.
		/// </summary>
		/// <value>The number of columns in the fragment that has content.</value>
		public override int NonEmptyColumnCount
		{
			get
			{
				// This is the largest extent among cell styles, column styles and cell conditional
				// formats. For example, if these are 4, 7 and 5, the result is 7.
				return Math.Max(Math.Max(cellInfo.DataColumns, columnInfo.DataLength), conditionalFormatCellInfo.DataColumns);
			}
		}
		/// <summary>
		/// Gets the number of rows in the fragment that has content.
		/// </summary>
		/// <value>The number of rows in the fragment that has content.</value>
		public override int NonEmptyRowCount
		{
			get
			{
				return Math.Max(Math.Max(cellInfo.DataRows,rowInfo.DataLength), conditionalFormatCellInfo.DataRows);
			}
		}
		/// <summary>
		/// Sets a conditional format for a cell based on a formula.
		/// </summary>
		/// <param name="row">The row index of the cell (or -1 if this is a column conditional format).</param>
		/// <param name="column">The column index of the cell (or -1 if this is a row conditional format).</param>
		/// <param name="style">The style to apply to the cell if the condition is met.</param>
		/// <param name="formula">A formula representing the result of the condition.</param>
		/// <returns>True if unique; false if the conditional format already exists.</returns>
		/// <remarks>
		/// The conditional format is considered unique if the combination of style
		/// and condition do not already exist in another conditional format for the same cell.</remarks>
		public virtual bool SetFormulaConditionalFormat(int row, int column, NamedStyle style, string formula)
		{
			// A formula condition is an IsTrue comparison whose first condition is the formula.
			return SetConditionalFormat(row, column, style, ComparisonOperator.IsTrue, formula);
		}
		/// <summary>
		/// Sets a conditional format for a cell based on a comparison.
		/// </summary>
		/// <param name="row">The row index of the cell (or -1 if this is a column conditional format).</param>
		/// <param name="column">The column index of the cell (or -1 if this is a row conditional format).</param>
		/// <param name="style">The style to apply to the cell if the condition is met.</param>
		/// <param name="comparison">The comparison operator to be used.</param>
		/// <param name="value">The right-hand operand to the comparison operator.  (The left-hand operand is the value of the cell.)</param>
		/// <returns>True if unique; false if the conditional format already exists.</returns>
		public virtual bool SetConditionalFormat(int row, int column, NamedStyle style, FarPoint.Web.Spread.ComparisonOperator op,string value)
		{
			return SetConditionalFormat(row, column, style, op, value, null);
		}
		private bool SetConditionalFormat(int row, int column, ConditionalFormat cf)
		{
			// Returns false only for (-1, -1). In every other case the format is appended to the
			// collection for that cell, row or column, which is created on first use, and true is
			// returned.
			if (row == -1 && column == -1)
			{
				return false;
			}
			if (row == -1)
			{
				if (conditionalFormatColumnInfo[column] == null)
				{
					ConditionalFormatCollection cc = new ConditionalFormatCollection();
					conditionalFormatColumnInfo[column] = cc;
				}
				ConditionalFormatCollection c = (ConditionalFormatCollection)conditionalFormatColumnInfo[column];
				c.Add(cf);
				row = 0;
			}
			else if (column == -1)
			{
				if (conditionalFormatRowInfo[row] == null)
				{
					ConditionalFormatCollection cc = new ConditionalFormatCollection();
					conditionalFormatRowInfo[row] = cc;
				}
				ConditionalFormatCollection c = (ConditionalFormatCollection)conditionalFormatRowInfo[row];
				c.Add(cf);
				column = 0;
			}
			else
			{
				if (conditionalFormatCellInfo[row, column] == null)
				{
					ConditionalFormatCollection cc = new ConditionalFormatCollection();
					conditionalFormatCellInfo[row, column] = cc;
				}
				ConditionalFormatCollection c = (ConditionalFormatCollection)conditionalFormatCellInfo[row, column];
				c.Add(cf);
			}
			return true;
		}
		/// <summary>
		/// Sets a conditional format for a cell with either a comparison or a range of values.
		/// </summary>
		/// <param name="row">The row index of the cell (or -1 if this is a column conditional format).</param>
		/// <param name="column">The column index of the cell (or -1 if this is a row conditional format).</param>
		/// <param name="style">The style to apply to the cell if the condition is met.</param>
		/// <param name="comparison">The comparison operator to be used.</param>
		/// <param name="firstCondition">The first literal value or formula for the condition.</param>
		/// <param name="lastCondition">The last literal value or formula for the condition.</param>
		/// <returns>True if unique; false if the conditional format already exists.</returns>
		public virtual bool SetConditionalFormat(int row, int column, NamedStyle style, FarPoint.Web.Spread.ComparisonOperator op,
			string firstCondition, string lastCondition)
		{
			// IsTrue, IsFalse and IsEmpty may omit the first condition. For other operators, both
			// null and an empty string raise ArgumentNullException.
			if (op != FarPoint.Web.Spread.ComparisonOperator.IsTrue && op != FarPoint.Web.Spread.ComparisonOperator.IsFalse && 
				op!=FarPoint.Web.Spread.ComparisonOperator.IsEmpty)
			{
				if (firstCondition == null)
				{
					throw new ArgumentNullException("firstCondition", "The parameter cannot be null.");
				}
				if (firstCondition.Length == 0)
				{
					throw new ArgumentNullException("firstCondition", "The parameter must contain a string value other than String.Empty.");
				}
			}
			ConditionalFormat conditionalFormat = new ConditionalFormat(style);
			conditionalFormat.ComparisonOperator = op;
			conditionalFormat.FirstCondition = firstCondition;
			conditionalFormat.LastCondition = lastCondition;
			return SetConditionalFormat(row, column, conditionalFormat);
		}
		/// <summary>
		/// Sets a conditional format for a cell with either a comparison or a range of values.
		/// </summary>
		/// <param name="row">The row index of the cell (or -1 if this is a column conditional format).</param>
		/// <param name="column">The column index of the cell (or -1 if this is a row conditional format).</param>
		/// <param name="style">The style to apply to the cell if the condition is met.</param>
		/// <param name="comparison">The comparison operator to be used.</param>
		/// <param name="firstCondition">The first expression for the condition.</param>
		/// <param name="lastCondition">The last expression for the condition.</param>
		/// <returns>True if unique; false if the conditional format already exists.</returns>
		public bool SetConditionalFormat(int row, int column, NamedStyle style, FarPoint.Web.Spread.ComparisonOperator op,
			FarPoint.CalcEngine.Expression firstCondition, FarPoint.CalcEngine.Expression lastCondition)
		{
			// The expression form always needs a first condition, whatever the operator.
			if (firstCondition == null)
			{
				throw new ArgumentNullException("firstCondition", "The parameter cannot be null.");
			}
			ConditionalFormat conditionalFormat = new ConditionalFormat(style);
			conditionalFormat.ComparisonOperator = op;
			conditionalFormat.FirstConditionExpression = firstCondition;
			conditionalFormat.LastConditionExpression = lastCondition;
			return SetConditionalFormat(row, column, conditionalFormat);
		}
		/// <summary>
		/// Gets the conditional formats associated with the same element.
		/// </summary>
		/// <param name="row">The row index of the cell (or -1 if this is a column conditional format).</param>
		/// <param name="column">The column index of the cell (or -1 if this is a row conditional format).</param>
		/// <returns>An array of conditional formats.</returns>
		public ConditionalFormat[] GetConditionalFormats(int row, int column)
		{
			object o = null;
			// Returns null for (-1, -1) or when nothing is stored. Otherwise it returns a new
			// array holding the stored ConditionalFormat objects.
			if (row == -1 && column == -1)
			{
				return null;
			}
			if (row == -1)
			{
				if (conditionalFormatColumnInfo.Length > column)
				{
					o = conditionalFormatColumnInfo[column];
				}
			}
			else if (column == -1)
			{
				if (conditionalFormatRowInfo.Length > row)
				{
					o = conditionalFormatRowInfo[row];
				}
			}
			else
			{
				o = conditionalFormatCellInfo[row, column];
			}
			if (o != null)
			{
				object[] list = ((ConditionalFormatCollection)o).ToArray();
				ConditionalFormat[] returnValue = new ConditionalFormat[list.Length];
				list.CopyTo(returnValue, 0);
				return returnValue;
			}
			return null;
		}
		/// <summary>
		/// Gets the conditional formats for a range.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <returns>An array of conditional formats.</returns>
		public virtual ConditionalFormat[] GetConditionalFormats(ref int row, ref int column, bool findNext)
		{
			// Scanning starts at row and after column. When a row yields nothing, column comes
			// back as -1, so the next row is scanned from its start. On a hit, row and column hold
			// the found position, so passing them back continues after it. Starting from row -1
			// and column -1 scans the whole sheet.
			if (findNext)
			{
				int rows = conditionalFormatCellInfo.Rows;
				while (row < rows)
				{
					if (ConditionalFormatIsRowUsed(row))
					{
						column = ConditionalFormatNextNonEmptyColumnInRow(row, column);
						if (row != -1 && column != -1)
						{
							return GetConditionalFormats(row, column);
						}
					}
					row++;
				}
				return null;
			}
			return GetConditionalFormats(row, column);
		}
		/// <summary>
		/// Gets the conditional formats for a range of cells.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <returns>An array of conditional formats.</returns>
		public virtual ConditionalFormat[] GetCellConditionalFormats(ref int row, ref int column, bool findNext)
		{
			return GetConditionalFormats(ref row, ref column, findNext);
		}
		/// <summary>
		/// Gets the conditional formats for a range of rows.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <returns>An array of conditional formats.</returns>
		public virtual ConditionalFormat[] GetRowConditionalFormats(ref int row, bool findNext)
		{
			if (findNext)
			{
				int rows = conditionalFormatRowInfo.Length;
				// The search starts after row, so pass -1 to begin at row 0. On return, row holds
				// the found index, or Length when none was found.
				row = row + 1;
				while (row < rows)
				{
					if (conditionalFormatRowInfo[row] != null)
					{
						return GetConditionalFormats(row, -1);
					}
					row++;
				}
				return null;
			}
			return GetConditionalFormats(row, -1);
		}
		/// <summary>
		/// Gets the conditional formats for a range of columns.
		/// </summary>
		/// <param name="columns">The column index.</param>
		/// <returns>An array of conditional formats.</returns>
		public virtual ConditionalFormat[] GetColumnConditionalFormats(ref int column, bool findNext)
		{
			if (findNext)
			{
				int columns = conditionalFormatColumnInfo.Length;
				// The search starts after column, so pass -1 to begin at column 0. On return,
				// column holds the found index, or Length when none was found.
				column = column + 1;
				while (column < columns)
				{
					if (conditionalFormatColumnInfo[column] != null)
					{
						return GetConditionalFormats(-1, column);
					}
					column++;
				}
				return null;
			}
			return GetConditionalFormats(-1, column);
		}
		/// <summary>
		/// Removes all conditional formats from a cell.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		public void ClearConditionalFormats(int row, int column)
		{
			// Only the cell-level store is cleared; row and column conditional formats stay.
			conditionalFormatCellInfo[row, column] = null;
		}
		/// <summary>
		/// Gets a valid conditional format style for a cell.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <param name="value">The value of the cell.</param>
		/// <returns>The first style that meets the conditions, starting at the cell level up through the sheet level.</returns>
		public virtual NamedStyle GetValidConditionalFormat(int row, int column, object value, ISheetDataModel dm)
		{
			ConditionalFormatCollection conditionalFormatCollection = new ConditionalFormatCollection();
			// Only the most specific level present is evaluated: cell formats, else row formats,
			// else column formats. The levels are never merged.
			if (this.conditionalFormatCellInfo[row, column] != null)
			{
				conditionalFormatCollection.Add((ConditionalFormatCollection)this.conditionalFormatCellInfo[row, column]);
			}
			else if (this.conditionalFormatRowInfo != null && this.conditionalFormatRowInfo[row] != null)
			{
				conditionalFormatCollection.Add((ConditionalFormatCollection)this.conditionalFormatRowInfo[row]);
			}
			else if (this.conditionalFormatColumnInfo != null && this.conditionalFormatColumnInfo[column] != null)
			{
				conditionalFormatCollection.Add((ConditionalFormatCollection)this.conditionalFormatColumnInfo[column]);
			}
			if (conditionalFormatCollection.Count == 0)
			{
				return null;
			}
            // Conditions are evaluated only against a DefaultSheetDataModel; any other data model
            // yields null.
            if (dm is DefaultSheetDataModel)
			{
                DefaultSheetDataModel dsdm = (DefaultSheetDataModel)dm;
				bool flag = false;
                int count = conditionalFormatCollection.Count;
				
                ReferenceStyle rst = dsdm.CalcController.ReferenceStyle;
				for (int i = 0; i < count; i++)
				{
					try
					{
						ConditionalFormat f = conditionalFormatCollection[i];
						object obj2 = null;
						object obj3 = null;
						if (f.FirstConditionExpression != null)
						{
                            // Stored expressions are evaluated with R1C1 references, and the
                            // caller's reference style is restored right after.
                            dsdm.CalcController.ReferenceStyle = ReferenceStyle.R1C1;
                            obj2 = dsdm.EvaluateExpression(row, column, f.FirstConditionExpression);
                            dsdm.CalcController.ReferenceStyle = rst;
						}
						else if (f.FirstCondition != null && f.FirstCondition.Length>0)
						{
							if (f.FirstConditionDeserializedFromExpression)
							{
                                dsdm.CalcController.ReferenceStyle = ReferenceStyle.R1C1;
							}
                            FarPoint.CalcEngine.Expression expFirst = dsdm.ParseFormula(row, column, f.FirstCondition);
							obj2 = dsdm.EvaluateExpression(row, column, expFirst);
							// The parsed expression is stored back on the format, so later calls
							// take the stored-expression branch above.
							f.FirstConditionExpression = expFirst;
							if (f.FirstConditionDeserializedFromExpression)
							{
                                dsdm.CalcController.ReferenceStyle = rst;
							}
						}
						if (f.LastConditionExpression != null)
						{
                            dsdm.CalcController.ReferenceStyle = ReferenceStyle.R1C1;
                            obj3 = dsdm.EvaluateExpression(row, column, f.LastConditionExpression);
                            dsdm.CalcController.ReferenceStyle = rst;
						}
						else if (f.LastCondition != null && f.LastCondition.Length>0)
						{
							if (f.LastConditionDeserializedFromExpression)
							{
                                dsdm.CalcController.ReferenceStyle = ReferenceStyle.R1C1;
							}
                            FarPoint.CalcEngine.Expression expLast = dsdm.ParseFormula(row, column, f.LastCondition);
							obj3 = dsdm.EvaluateExpression(row, column, expLast);
							f.LastConditionExpression = expLast;
							if (f.LastConditionDeserializedFromExpression)
							{
                                dsdm.CalcController.ReferenceStyle = rst;
							}
						}
						switch (f.ComparisonOperator)
						{
							case FarPoint.Web.Spread.ComparisonOperator.Between :
								// Between is inclusive at both ends: with bounds 1 and 5, the
								// value 5 matches. NotBetween matches only values strictly
								// outside.
								flag = ((bool) FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOrEqualOperator.Evaluate(value, obj2)) && ((bool) FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOrEqualOperator.Evaluate(value, obj3));
								break;
							case FarPoint.Web.Spread.ComparisonOperator.EqualTo :
								flag = (bool) FarPoint.CalcEngine.BinaryOperatorInfo.EqualOperator.Evaluate(value, obj2);
								break;

							case FarPoint.Web.Spread.ComparisonOperator.GreaterThan :
								flag = (bool) FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOperator.Evaluate(value, obj2);
								break;

							case FarPoint.Web.Spread.ComparisonOperator.GreaterThanOrEqualTo :
								flag = (bool) FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOrEqualOperator.Evaluate(value, obj2);
								break;

							case FarPoint.Web.Spread.ComparisonOperator.IsFalse:
								if (obj2 == null)
								{
									// With no condition value, the cell value itself must be a
									// bool. Any other value throws on the cast, and the catch
									// below skips this format.
									flag = !(bool)value;
								}
								else
								{
									flag = (obj2 is bool) ? !(bool)obj2 : false;
								}
								break;

							case FarPoint.Web.Spread.ComparisonOperator.IsTrue:
								if (obj2 == null)
								{
									flag = (bool)value;
								}
								else
								{
									flag = (obj2 is bool) ? (bool)obj2 : false;
								}
								break;

							case FarPoint.Web.Spread.ComparisonOperator.LessThan:
								flag = (bool) FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOperator.Evaluate(value, obj2);
								break;

							case FarPoint.Web.Spread.ComparisonOperator.LessThanOrEqualTo:
								flag = (bool) FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOrEqualOperator.Evaluate(value, obj2);
								break;

							case FarPoint.Web.Spread.ComparisonOperator.NotBetween:
								flag = ((bool) FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOperator.Evaluate(value, obj2)) || ((bool) FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOperator.Evaluate(value, obj3));
								break;

							case FarPoint.Web.Spread.ComparisonOperator.NotEqualTo:
								flag = (bool) FarPoint.CalcEngine.BinaryOperatorInfo.NotEqualOperator.Evaluate(value, obj2);
								break;

							case FarPoint.Web.Spread.ComparisonOperator.IsEmpty:
								// Only a null value counts as empty.
								flag = (value == null);
								break;
						}
						if (flag)
						{
                            // The first format that matches, in stored order, decides the style.
                            return f.Style;
						}
					}
					catch
					{
                        // The reference style is restored here too, so an exception in parsing or
                        // evaluating one format does not leave R1C1 set. That format is then
                        // skipped.
                        dsdm.CalcController.ReferenceStyle = rst;
                        continue;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Gets a value denoting whether the row has content.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <returns>True if the row has content; false otherwise.</returns>
		public virtual bool ConditionalFormatIsRowUsed(int row)
		{
			// Only cell-level conditional formats count; row and column formats do not make a row
			// used here.
			if (0 <= row && row < conditionalFormatCellInfo.Rows)
			{
				if (conditionalFormatCellInfo.GetRowUsed(row) > 0)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Gets the next non-empty cell in a row.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <returns>The column number or -1 if there are no more.</returns>
		public virtual int ConditionalFormatNextNonEmptyColumnInRow(int row, int column)
		{
			if (0 <= row && row < conditionalFormatCellInfo.Rows && -1 <= column && column < conditionalFormatCellInfo.Columns)
			{
				return conditionalFormatCellInfo.NextNonEmptyColumnInRow(row, column);
			}
			return -1;
		}
		/// <summary>
		/// Attempts to leave the cell unaltered in the sheet specific details of this cell type.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <returns>True if the cell can be left unaltered as serialized; false otherwise.</returns>
		public virtual bool ConditionalFormatInvalidateCell(int row, int column)
		{
			// This model keeps no cached per-cell state for conditional formats, so the answer is
			// always true.
			return true;
		}
		/// <summary>
		/// Attempts to leave the row unaltered in the sheet specific details of this cell type.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <returns>True if the row can be left unaltered as serialized; false otherwise.</returns>
		public virtual bool ConditionalFormatInvalidateRow(int row)
		{
			return true;
		}
		/// <summary>
		/// Attempts to leave the column unaltered in the sheet specific details of this cell type.
		/// </summary>
		/// <param name="column">The column index.</param>
		/// <returns>True if the column can be left unaltered as serialized; false otherwise.</returns>
		public virtual bool ConditionalFormatInvalidateColumn(int column)
		{
			return true;
		}
		/// <summary>
		/// Sets a style for one filtered row.
		/// </summary>
		/// <param name="row">The row index of the row.</param>
		/// <param name="style">The style to apply to the row.</param>
		/// <returns>True if the operation succeeds; false otherwise.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool SetFilteredRowFormat(int row, StyleInfo style)
		{
			// The style is composed last in GetCompositeInfo, after the cell layer. The call
			// always reports success.
			this.filteredRowInfo[row]=style;

			return true;
		}

		/// <summary>
		/// Clears all styles for filtered rows.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ClearFilterRowFormats()
		{
			filteredRowInfo.Clear();
		}

        internal bool SuspendFilter
		{
            get
			{
                return suspendFilter;
			}
			set
			{
                suspendFilter=value;
			}
		}

        internal SparseArray FilteredRowInfo
        {
            get
            {
                // A new empty array is allocated on every read while suspended. The stored filter
                // styles are left intact for when the filter resumes.
                if (suspendFilter)
                {
                    // just return a new empty SparseArray so any get styles will not be affected 
                    // by the filter styles.
                    return new SparseArray(this.rowCount);
                }
                else
                {
                    return filteredRowInfo;
                }
            }
        }


		/// <summary>
		/// Gets the cells of the specified area in an array.
		/// </summary>
		/// <param name="row">The row index of the starting cell.</param>
		/// <param name="column">The column index of the starting cell.</param>
		/// <param name="rowCount">The number of cells to include in the array along the row axis.</param>
		/// <param name="columnCount">The number of cells to include in the array along the column axis.</param>
		/// <returns>An array that contains the cells.</returns>
		public object[,] GetArray (int row, int column, int rowCount, int columnCount)
		{
			// Intialize the return variable
			object [,] values = null;

			// If the specified range is within the boundaries 
			// of the fragment, get the cell values
			if (row >= 0  &&  row < RowCount  &&  column >= 0  &&  column <ColumnCount)
			{
				// The range is clipped to the model. For example, with 10 rows, starting at row 8
				// with rowCount 5 yields 2 rows. A start outside the model returns null.
				if (row + rowCount > RowCount)
				{
					rowCount = RowCount - row;
				}

				if (column + columnCount > ColumnCount)
				{
					columnCount = ColumnCount - column;
				}

				values = new object [rowCount, columnCount];
				for (int i = row; i < row + rowCount; i++)
				{
					for (int j = column; j < column + columnCount; j++)
					{
						// Each element is what GetDirectInfo returns with no destination: the
						// stored StyleInfo itself, the named style, or null.
						values [i - row, j - column] = this.GetDirectInfo(i, j, null);
					}
				}
			}

			// Return the array of cell values
			return values;
		}


		/// <summary>
		/// Sets the values of the cells for the specified area using an array.
		/// </summary>
		/// <param name="row">The row index of the starting cell.</param>
		/// <param name="column">The column index of the starting cell.</param>
		/// <param name="value">The values for the cells.</param>
		public void SetArray (int row, int column, object [,] value)
		{
			// If the array isn't null and the range to be set
			// is valid, set the cell values
			if (value != null  &&  row >= 0  &&  row < RowCount  &&  column >= 0  &&  column < ColumnCount)
			{
				// The array's own lower bounds are honoured. Copying stops at the model edge or
				// the array end, whichever comes first, and extra elements are ignored.
				int rowStartBound = value.GetLowerBound (0);
				int rowEndBound = value.GetUpperBound (0);
				int columnStartBound;
				int columnEndBound = value.GetUpperBound (1);

				for (int i = row; i < RowCount  &&  rowStartBound <= rowEndBound; i++, rowStartBound++)
				{
					columnStartBound = value.GetLowerBound (1);
					for (int j = column; j < ColumnCount  &&  columnStartBound <= columnEndBound; j++, columnStartBound++)
					{
						// Each element must be a StyleInfo or null, since the cast throws
						// otherwise. A null element removes the attached style.
						SetDirectInfo (i, j, (StyleInfo) value [rowStartBound, columnStartBound]);
					}
				}
			}
		}


        /// <summary>
        /// Normalises what gets stored. Null or an empty string clears the slot. A NamedStyle with
        /// a non-empty name is stored as its name, not as the object. Any other StyleInfo is stored
        /// by reference. Only in that last case is the stored StyleInfo returned; otherwise the
        /// result is null.
        /// </summary>
        private StyleInfo AddStyle(object o, int row, int column)
        {
            StyleInfo style = null;

            if (o == null)
            {
                this.SetStyle(row, column, null);
                return null;
            }
            else if (o is string)
            {
                string s = (((string)o).Length > 0) ? (string)o : null;
                this.SetStyle(row, column, s);
            }
            else if (o is NamedStyle && ((NamedStyle)o).Name.Length > 0)
            {
                NamedStyle namedStyle = (NamedStyle)o;
                this.SetStyle(row, column, namedStyle.Name);
            }
            else if (o is StyleInfo)
            {
                style = (StyleInfo)o;
                this.SetStyle(row, column, style);
            }
            return style;
        }
		
		
		/// <summary>
		/// Coordinate convention shared by GetStyle and SetStyle: (r, c) is a cell, (r, -1) a row,
		/// (-1, c) a column, (-1, -1) the whole sheet, and (i, -2) alternating-row slot i. Any
		/// other combination reads as null. Each slot holds a style name string, a StyleInfo, or
		/// null.
		/// </summary>
		private object GetStyle(int row, int column)
        {
            object style = null;

            if (0 <= row && row < rowCount && 0 <= column && column < columnCount)
            {
                style = this.cellInfo[row, column];
            }
            else if (0 <= row && row < rowCount && column == -1)
            {
                style = this.rowInfo[row];
            }
            else if (row == -1 && 0 <= column && column < columnCount)
            {
                style = this.columnInfo[column];
            }
            else if (row == -1 && column == -1)
            {
                style = this.sheetInfo;
            }
            else if (column == -2 && 0 <= row && row < this.alternatingCount)
            {
                style = this.alternatingInfo[row];
            }

            return style;
        }


        /// <summary>
        /// Writes follow the same coordinate convention as GetStyle. Coordinates outside every
        /// branch are silently ignored rather than raising.
        /// </summary>
        private void SetStyle(int row, int column, object style)
        {
            if (0 <= row && row < rowCount && 0 <= column && column < columnCount)
            {
                cellInfo[row, column] = style;
            }
            else if (column == -1 && 0 <= row && row < rowCount)
            {
                rowInfo[row] = style;
            }
            else if (row == -1 && 0 <= column && column < columnCount)
            {
                columnInfo[column] = style;
            }
            else if (row == -1 && column == -1)
            {
                this.sheetInfo = style;
                // Replacing the sheet style invalidates the cached composition used by
                // GetCompositeInfo.
                this.composedSheetInfo = null;
				this.composedNamedStyleCollectionVersion = 0;
            }
            else if (column == -2 && 0 <= row && row < this.alternatingCount)
            {
                this.alternatingInfo[row] = style;
            }
		}


        // Used to keep track of parsing and display of values
        [Serializable]
        private struct ParseFormat
        {
            /// <summary>
            /// A value type, so storing it in parseFormats boxes a copy. Later changes to a local
            /// ParseFormat do not reach the stored one.
            /// </summary>
            public string FormatString;
            public IFormatProvider Info;

            public ParseFormat( string formatString, IFormatProvider info)
            {
                FormatString = formatString;
                Info = info;
            }

            public ParseFormat(ParseFormat format)
            {
                FormatString = format.FormatString;
                Info = format.Info;
            }
        }
    }
}
