/*
 * Stores the style layers of one sheet sparsely and composes them into the style a cell actually
 * shows. Sheet, alternating-row, column, row, cell and filtered-row entries are each null, a style
 * name resolved through NamedStyleStore, or a StyleInfo copy. The compose methods start from the
 * optional parent model and then apply sheet, alternating-row, column, row, cell and filter layers
 * in that order, each over the previous result. Separate sparse stores hold conditional formats
 * and parse formats, and structural edits resize or shift them together with the style stores.
 * State round-trips through binary serialization with a save version and through XML, where inline
 * styles can optionally be merged into generated named styles.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
	/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel"]/*' />
	[
	Serializable
	]
	public class DefaultSheetStyleModel : BaseSheetStyleModel, IRangeSupport, INamedStyleSupport, ISerializable, ICanSerializeXml, ISerializeSupport, IParentStyleModelSupport,
		IParseFormatSupport, IConditionalFormatSupport, IConditionalFormatSupport2, ISerializeSupport2, IFilteredRowSupport2, IFilteredRowSupport, IFilteredRowSupport3, IArraySupport, IOptimizedFilterStyleModel, ICompositeStyleSource, ICompositeStyleProvider, ICellStyleQuery, ISheetStyleModelTableSupport
	{
		#region FIELDS

		/// <summary>
		/// Optional base model whose composite style is the starting point of every composite
		/// lookup here. Only the Parent setter hooks its Changed event; the constructors and
		/// CopyFromModel assign this field directly.
		/// </summary>
		ISheetStyleModel parent;

		/// <summary>
		/// Sheet height. Bounds checks accept -1 (meaning a whole column or the sheet) up to
		/// rowCount - 1, and the row insert and remove methods adjust it only after the stores have
		/// been resized.
		/// </summary>
		private int rowCount;
		/// <summary>
		/// Sheet width, with the same -1 convention as rowCount; the column insert and remove
		/// methods keep it in step with every column-indexed store.
		/// </summary>
		private int columnCount;
		/// <summary>
		/// Number of alternating-row style slots. The constructor and Clear set 2, and the
		/// AltRowCount setter ignores values below 2, so modulo by this count in
		/// GetCompositeCellType has a non-zero divisor.
		/// </summary>
		private int alternatingCount;

		/// <summary>
		/// Sheet-wide style: null, a style name or a StyleInfo. GetStyleObject and SetStyleObject
		/// address it as (-1, -1), and any write there drops the cached sheet composite.
		/// </summary>
		internal object SheetLevelInfo;

		/// <summary>
		/// Clone of destInfo taken right after the parent and sheet layers were composed; reused by
		/// the composite methods while idOfFetchedSheetNamedStyle equals the global
		/// NamedStyleCollection.ChangeCount. Not serialized, so a loaded model rebuilds it on first
		/// use.
		/// </summary>
		[NonSerializedAttribute]
		private object fetchedSheetNamedStyle;

		/// <summary>
		/// Direct styles per row, per column and per cell. StoreStyle decides the stored form, so
		/// each entry is null, a style name string or a private StyleInfo copy.
		/// </summary>
		internal SparseArray2 RowInfo;
		internal SparseArray2 ColumnInfo;
		internal SparseMatrix CellInfo;
		/// <summary>
		/// Conditional formats per cell. A populated position holds one ConditionalFormatCollection
		/// that can carry several formats, created on first use by SetConditionalFormat.
		/// </summary>
		internal SparseMatrix ConditionalFormatCellInfo;
		/// <summary>
		/// Row-level and column-level conditional formats, one collection per index; rows and
		/// columns without formats hold null.
		/// </summary>
		internal SparseArray2 ConditionalFormatRowInfo;
		internal SparseArray2 ConditionalFormatColumnInfo;
		/// <summary>
		/// Sheet-level conditional formats; this is one collection, not a sparse store, and Clear
		/// empties it in place.
		/// </summary>
		internal ConditionalFormatCollection ConditionalFormatSheetInfo;
		/// <summary>
		/// Styles applied to rows by filtering, composed last by GetCompositeInfo. Writes, inserts
		/// and removals skip this store while skipFilteredRow is set.
		/// </summary>
		internal SparseArray2 FilteredRowFormats;
		/// <summary>
		/// Alternating-row styles indexed 0 to alternatingCount - 1; GetStyleObject and
		/// SetStyleObject reach it with column -2.
		/// </summary>
		private SparseArray2 alternatingInfo;
		/// <summary>
		/// Resolves style names stored in every layer. The constructors, the binary deserializer
		/// and the NamedStyles setter substitute an empty collection for null.
		/// </summary>
		internal NamedStyleCollection NamedStyleStore;
		/// <summary>
		/// Boxed ParseFormatEntry values per cell, pushed into parse-aware cell types, renderers,
		/// editors and formatters when a composite is built.
		/// </summary>
		internal SparseMatrix ParseFormats;

		/// <summary>
		/// Starts at the current global change count. The cache counts as valid only while this
		/// equals NamedStyleCollection.ChangeCount and fetchedSheetNamedStyle is non-null; writes
		/// to the sheet slot and Clear set it to 0.
		/// </summary>
		[NonSerializedAttribute]
		private long idOfFetchedSheetNamedStyle = NamedStyleCollection.ChangeCount;
		/// <summary>
		/// Scratch StyleInfo handed to every ComposeStyle and FlattenStyle call on this instance,
		/// so all compose calls on one model share it.
		/// </summary>
		private StyleInfo composeBuffer = new StyleInfo();

		/// <summary>
		/// Written by GetObjectData; the deserialization constructor compares the stored value with
		/// 4 to decide whether the named-style name index is replaced.
		/// </summary>
		private const int CurrentSaveVersion = 4;

		/// <summary>
		/// When set, the filter row searches also stop at rows whose style sets Locked or carries a
		/// lock color.
		/// </summary>
		private bool includeCellLocked;
		/// <summary>
		/// Optional precomputed sheet-level composite; GetCompositeCellType(object, object, int)
		/// uses it instead of calling GetCompositeInfo(-1, -1, -1, null) again.
		/// </summary>
		internal StyleInfo DefaultCompositeStyle;
		/// <summary>
		/// While true, FilteredRowInfo hands out an empty array, so filter styles drop out of
		/// composition without being erased from FilteredRowFormats.
		/// </summary>
		private bool suspendFilter;
		/// <summary>
		/// Set through IFilteredRowSupport3. While true, row inserts and removals,
		/// SetFilteredRowFormat, RemoveFilterRowFormats and ClearFilterRowFormats leave
		/// FilteredRowFormats untouched.
		/// </summary>
		private bool skipFilteredRow;
		#endregion FIELDS

		#region CONSTRUCTORS

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.DefaultSheetStyleModel"]/*' />
		public DefaultSheetStyleModel() : this(0, 0, null, null)
		{
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.DefaultSheetStyleModel1"]/*' />
		public DefaultSheetStyleModel(int rowCount, int columnCount) : this(rowCount, columnCount, null, null)
		{
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.DefaultSheetStyleModel2"]/*' />
		public DefaultSheetStyleModel(int rowCount, int columnCount, NamedStyleCollection namedStyles) : this(rowCount, columnCount, null, namedStyles)
		{
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.DefaultSheetStyleModel3"]/*' />
		public DefaultSheetStyleModel(int rowCount, int columnCount, ISheetStyleModel parent) : 
			this(rowCount, columnCount, parent, parent != null && parent is INamedStyleSupport ? ((INamedStyleSupport)parent).NamedStyles : null)
		{
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.DefaultSheetStyleModel4"]/*' />
		public DefaultSheetStyleModel(int rowCount, int columnCount, ISheetStyleModel parent, NamedStyleCollection namedStyles)
		{
			// The parent is stored without subscribing to its Changed event, unlike assigning
			// through the Parent property.
			this.parent = parent;
			this.rowCount = rowCount;
			this.columnCount = columnCount;
			this.alternatingCount = 2;
			this.SheetLevelInfo = null;
			// Each store is created with the sheet size it is indexed by: rows for row-keyed
			// arrays, columns for column-keyed arrays, both for matrices.
			this.RowInfo = new SparseArray2(rowCount);
			this.ColumnInfo = new SparseArray2(columnCount);
			this.CellInfo = new SparseMatrix(rowCount, columnCount);
			this.ConditionalFormatCellInfo = new SparseMatrix(rowCount, columnCount);
			this.ConditionalFormatRowInfo = new SparseArray2(rowCount);
			this.ConditionalFormatColumnInfo = new SparseArray2(columnCount);
			this.ConditionalFormatSheetInfo = new ConditionalFormatCollection();
			this.FilteredRowFormats = new SparseArray2(rowCount);
			// Alternating styles start with two empty slots, matching alternatingCount set above.
			this.alternatingInfo = new SparseArray2(alternatingCount);

			// A supplied collection is kept by reference, so several sheet models built with the
			// same collection resolve names against the same set.
			this.NamedStyleStore = namedStyles != null ? namedStyles : new NamedStyleCollection();

			this.ParseFormats = new SparseMatrix(rowCount, columnCount);

		}
		#endregion CONSTRUCTORS

		#region ISerializable
		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.DefaultSheetStyleModel5"]/*' />
		protected DefaultSheetStyleModel(SerializationInfo info, StreamingContext context)
		{
			// The version is read first; at the end it decides whether the named-style name index
			// is replaced.
			int SaveVersion = info.GetInt32("DefaultSheetStyleModel_saveVersion");
			// A missing or unreadable parent is swallowed and leaves the field null, so the model
			// loads without a base.
			try
			{
				parent = (ISheetStyleModel)info.GetValue("parent", typeof(ISheetStyleModel));
			}
			catch (Exception)
			{
			}
			// These keys are read with no fallback, so a stream lacking any of them makes the
			// whole deserialization throw.
			rowCount = info.GetInt32("rowCount");
			columnCount = info.GetInt32("columnCount");
			alternatingCount = info.GetInt32("alternatingCount");
			SheetLevelInfo = info.GetValue("sheetInfo", typeof(object));
			RowInfo = (SparseArray2)info.GetValue("rowInfo", typeof(SparseArray2));
			ColumnInfo = (SparseArray2)info.GetValue("columnInfo", typeof(SparseArray2));
			CellInfo = (SparseMatrix)info.GetValue("cellInfo", typeof(SparseMatrix));
			// When these keys are absent, the stores are created empty and sized from the row and
			// column counts already read.
			try
			{
				ConditionalFormatCellInfo = (SparseMatrix)info.GetValue("conditionalFormatCellInfo", typeof(SparseMatrix));
				FilteredRowFormats = (SparseArray2)info.GetValue("filteredRowInfo", typeof(SparseArray2));
			}
			catch(SerializationException)
			{
				try
				{
					ConditionalFormatCellInfo = (SparseMatrix)info.GetValue("conditionalFormatCellInfo", typeof(SparseMatrix));
					FilteredRowFormats = (SparseArray2)info.GetValue("filteredRowInfo", typeof(SparseArray2));
				}
				catch (SerializationException)
				{
					ConditionalFormatCellInfo = new SparseMatrix(rowCount, columnCount);
					FilteredRowFormats = new SparseArray2(rowCount);
				}
			}


			// Row- and column-level conditional stores fall back to empty stores sized to the
			// sheet when their keys are missing.
			try
			{
				ConditionalFormatRowInfo = (SparseArray2)info.GetValue("conditionalFormatRowInfo", typeof(SparseArray2));
				ConditionalFormatColumnInfo = (SparseArray2)info.GetValue("conditionalFormatColumnInfo", typeof(SparseArray2));
			}
			catch (SerializationException)
			{
				ConditionalFormatRowInfo = new SparseArray2(rowCount);
				ConditionalFormatColumnInfo = new SparseArray2(columnCount);
			}

			// A missing sheet-level collection becomes an empty one so later Count and Clear calls
			// have an object to work on.
			try
			{
				ConditionalFormatSheetInfo = (ConditionalFormatCollection)info.GetValue("conditionalFormatSheetViewInfo", typeof(ConditionalFormatCollection));
			}
			catch (SerializationException)
			{
				ConditionalFormatSheetInfo = new ConditionalFormatCollection();
			}

			// No fallback here: a stream without the alternating store fails to deserialize.
			alternatingInfo = (SparseArray2)info.GetValue("alternatingInfo", typeof(SparseArray2));
			try
			{
				// Missing parse formats become an empty matrix of sheet size.
				ParseFormats = (SparseMatrix)info.GetValue("parseFormats", typeof(SparseMatrix));
			}
			catch (SerializationException)
			{
				this.ParseFormats = new SparseMatrix(rowCount, columnCount);
			}

			try
			{
				// A missing collection becomes an empty one, keeping NamedStyleStore non-null for
				// name lookups.
				NamedStyleStore = (NamedStyleCollection)info.GetValue("namedStyles", typeof(NamedStyleCollection));
			}
			catch (SerializationException)
			{
				NamedStyleStore = new NamedStyleCollection();
			}

			// For saves older than version 4 the collection's indexByName is replaced by a new
			// empty dictionary; version 4 saves keep whatever the collection deserialized.
			if (SaveVersion < 4)
			{
				this.NamedStyleStore.indexByName = new Dictionary<string, int>();
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetObjectData"]/*' />
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Every key written here must match the name the deserialization constructor reads;
			// the version goes first.
			info.AddValue("DefaultSheetStyleModel_saveVersion", CurrentSaveVersion);
			info.AddValue("parent", parent);
			info.AddValue("rowCount", rowCount);
			info.AddValue("columnCount", columnCount);
			info.AddValue("alternatingCount", alternatingCount);
			info.AddValue("sheetInfo", SheetLevelInfo);
			info.AddValue("rowInfo", RowInfo);
			info.AddValue("columnInfo", ColumnInfo);
			info.AddValue("cellInfo", CellInfo);
			// Before the conditional cell store is written, each collection is told its own
			// position through PrepareSerialize. The inner loop ends with c at -1, so each next
			// row is scanned again from its first column.
			int r = -1;
			int c = -1;
			r = this.ConditionalFormatCellInfo.GetNextRow(r);
			while (r != -1)
			{
				c = this.ConditionalFormatCellInfo.GetNextColumnAtOrAfter(r, c);
				while (c != -1)
				{
					((ConditionalFormatCollection)this.ConditionalFormatCellInfo[r, c]).PrepareSerialize(r, c);

					c = this.ConditionalFormatCellInfo.GetNextColumnAtOrAfter(r, c);
				}
				r = this.ConditionalFormatCellInfo.GetNextRow(r);
			}
			info.AddValue("conditionalFormatCellInfo", this.ConditionalFormatCellInfo);
			info.AddValue("filteredRowInfo", FilteredRowFormats);
			
			// Row and column conditional stores are walked densely from 0 to Length, and
			// PrepareSerialize receives -1 for the missing coordinate.
			r = 0;
			while (r < ConditionalFormatRowInfo.Length)
			{
				if (ConditionalFormatRowInfo[r] != null)
				{
					((ConditionalFormatCollection)ConditionalFormatRowInfo[r]).PrepareSerialize(r, -1);
				}
				r = r + 1;
			}
			c = 0;
			while (c < ConditionalFormatColumnInfo.Length)
			{
				if (ConditionalFormatColumnInfo[c] != null)
				{
					((ConditionalFormatCollection)ConditionalFormatColumnInfo[c]).PrepareSerialize(-1, c);
				}
				c = c + 1;
			}
			// These are written after PrepareSerialize has run on every populated row and column
			// collection.
			info.AddValue("conditionalFormatRowInfo", ConditionalFormatRowInfo);
			info.AddValue("conditionalFormatColumnInfo", ConditionalFormatColumnInfo);
			info.AddValue("conditionalFormatSheetViewInfo", ConditionalFormatSheetInfo);
			info.AddValue("alternatingInfo", alternatingInfo);
			info.AddValue("parseFormats", ParseFormats);
			info.AddValue("namedStyles", NamedStyleStore);
		}
		#endregion ISerializable

		#region SERIALIZE DESERIALIZE

		/// <summary>
		/// Writes the model onto w. With mergeNamedStyles false, StyleInfo entries are serialized
		/// inline. With it true, each distinct column, row and cell StyleInfo is replaced by a
		/// reference to a generated NamedStyle, the style elements are buffered in a second writer,
		/// and the combined named-style list is written before the buffer is copied back. ht lists
		/// names already taken so generated names avoid them. The only return statement returns
		/// true.
		/// </summary>
		internal virtual bool SerializeInternal(XmlTextWriter w, Hashtable ht, SortedList<StyleInfo, NamedStyle> resultNamedStyles, bool mergeNamedStyles)
		{
			// In merge mode this list receives the generated styles. It is replaced by a new list
			// only when the model already has named styles; otherwise the caller's list is filled
			// and style elements go straight to w.
			SortedList<StyleInfo, NamedStyle> newNamedStyles = resultNamedStyles;
			const string NewStyleNamePrefix = "N_s_f";
			int r, c;
			object o;
			int id;

			// Each flag records whether its wrapper element was opened, so a wrapper is written
			// only when at least one non-empty entry follows and is closed only if it was opened.
			bool namedStyleExist = false;
			bool columnStyleEexist = false, rowStyleEexist = false, cellStyleEexist = false;
			// Counts are written with the invariant culture so the reader's XmlConvert.ToInt32
			// parses them regardless of the current culture.
			w.WriteAttributeString("Rows", RowCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteAttributeString("Columns", ColumnCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
			w.WriteElementString("AltRowCount", AltRowCount.ToString(System.Globalization.CultureInfo.InvariantCulture));


			// The parent is written only when the serializer can handle its type; otherwise it is
			// dropped from the XML.
			if (Parent != null && Serializer.CanSerializeObject(Parent))
			{
				Serializer.SerializeObject(Parent, "Parent", w);
			}
			
			MemoryStream stream = new MemoryStream();
			XmlTextWriter xmlStyleWriter = null;
			XmlTextWriter originalWriter = null;
			if (NamedStyles!=null && NamedStyles.Count>0)
			{
				if (!mergeNamedStyles)
				{
					// Without merging, the existing named styles are written right away, ahead of
					// every style that may refer to them.
					Serializer.SerializeObject(NamedStyles, "NamedStyles", w, Assembly.GetExecutingAssembly());
				}
				else
				{
					// StyleInfoComparer orders the keys, so StyleInfo objects it treats as equal
					// share one generated named style.
					newNamedStyles = new SortedList<StyleInfo, NamedStyle>(new StyleInfoComparer());
					// Column, row and cell style elements are written into this UTF-8 memory
					// stream so the merged NamedStyles element can be placed before them in the
					// output.
					xmlStyleWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
				}
			}			

			// A sheet style name becomes an empty DefaultStyle element with a Name attribute; an
			// empty StyleInfo writes nothing at all.
			if (SheetLevelInfo is string)
			{
				w.WriteStartElement("DefaultStyle");
				w.WriteAttributeString("Name", (string)SheetLevelInfo);
				w.WriteEndElement();
			}
			else if (SheetLevelInfo is StyleInfo)
			{
				if (((StyleInfo)SheetLevelInfo).IsEmpty == false)
				{
					Serializer.SerializeObject(SheetLevelInfo, "DefaultStyle", w, Assembly.GetExecutingAssembly());
				}
			}

			// Alternating-row styles are written before the writer swap below, so even in merge
			// mode they stay inline and never become generated named styles.
			if (alternatingInfo.PopulatedEnd > 0)
			{
				// GetNext with id -1 yields the first populated slot and sets id to -1 once no
				// populated slot is left.
				id = -1;
				o = alternatingInfo.GetNext(ref id);
				while (id != -1)
				{
					// Empty StyleInfo slots are skipped so they neither produce an element nor
					// open the wrapper.
					if (o is StyleInfo)
					{
						if (((StyleInfo)o).IsEmpty)
						{
							o = alternatingInfo.GetNext(ref id);
							continue;
						}
					}

					if (namedStyleExist == false)
					{
						w.WriteStartElement("AltRowStyles");
						namedStyleExist = true;
					}
					w.WriteStartElement("AltRowStyle");
					w.WriteAttributeString("Index", id.ToString(System.Globalization.CultureInfo.InvariantCulture));
					if (o is string)
					{
						w.WriteAttributeString("Name", (string)o);
					}
					else
					{
						Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
					}
					w.WriteEndElement();
					o = alternatingInfo.GetNext(ref id);
				}
				if (namedStyleExist)
				{
					w.WriteEndElement();
				}
			}


			// prepare for stream and named type style

			if (mergeNamedStyles && xmlStyleWriter != null)
			{
				// From here until the cell styles are done, writes go to the buffer;
				// originalWriter is restored afterwards.
				originalWriter = w;
				w = xmlStyleWriter;
			}

			// PopulatedEnd 0 means no column entry exists, so the whole section is skipped.
			if (ColumnInfo.PopulatedEnd > 0)
			{
				c = -1;
				o = ColumnInfo.GetNext(ref c);
				while (c != -1)
				{
					if (o is StyleInfo)
					{
						if (((StyleInfo)o).IsEmpty)
						{
							o = ColumnInfo.GetNext(ref c);
							continue;
						}
					}

					if (columnStyleEexist == false)
					{
						w.WriteStartElement("ColumnStyles");
						columnStyleEexist = true;
					}

					// Element and attribute names go through ElementName so the reader matches the
					// same strings.
					w.WriteStartElement(this.ElementName("ColumnStyle"));
					w.WriteAttributeString(this.ElementName("Index"), c.ToString(System.Globalization.CultureInfo.InvariantCulture));

					if (o is string)
					{
						w.WriteAttributeString(this.ElementName("Name"), (string)o);
					}
					else if (o is StyleInfo)
					{
						// In merge mode the StyleInfo is written as a Name attribute pointing at a
						// generated named style instead of inline.
						if (mergeNamedStyles)
						{
							StyleInfo o2 = o as StyleInfo;
							if (o2 != null)
							{
								NamedStyle ns = GetOrCreateNamedStyle(ht, newNamedStyles, NewStyleNamePrefix, o2);
								w.WriteAttributeString(this.ElementName("Name"), ns.Name);
							}
						}
						else
						{
							Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
						}
					}
					w.WriteEndElement();
					o = ColumnInfo.GetNext(ref c);
				}
				if (columnStyleEexist)
				{
					w.WriteEndElement();
				}
			}

			// Same scheme as the column styles, keyed by row index.
			if (RowInfo.PopulatedEnd > 0)
			{
				r = -1;
				o = RowInfo.GetNext(ref r);
				while (r != -1)
				{
					if (o is StyleInfo)
					{
						if (((StyleInfo)o).IsEmpty)
						{
							o = RowInfo.GetNext(ref r);
							continue;
						}
					}

					if (rowStyleEexist == false)
					{
						w.WriteStartElement("RowStyles");
						rowStyleEexist = true;
					}

					w.WriteStartElement(this.ElementName("RowStyle"));
					w.WriteAttributeString(this.ElementName("Index"), r.ToString(System.Globalization.CultureInfo.InvariantCulture));

					// Any entry that is not a string reaches the following branches; in merge mode
					// a non-StyleInfo object writes no Name, without merge it is serialized
					// inline.
					if (o is string)
					{
						w.WriteAttributeString(this.ElementName("Name"), (string)o);
					}
					else if (mergeNamedStyles)
					{
						StyleInfo o2 = o as StyleInfo;
						if (o2 != null)
						{
							NamedStyle ns = GetOrCreateNamedStyle(ht, newNamedStyles, NewStyleNamePrefix, o2);
							w.WriteAttributeString(this.ElementName("Name"), ns.Name);
						}
					}
					else
					{
						Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
					}
					w.WriteEndElement();
					o = RowInfo.GetNext(ref r);
				}
				if (rowStyleEexist)
				{
					w.WriteEndElement();
				}
			}

			// Cells are visited row by row through the sparse matrix, so only populated positions
			// cost anything.
			if (CellInfo.DataRows > 0)
			{
				r = CellInfo.GetNextRow(-1);
				while (r != -1)
				{
					c = CellInfo.GetNextColumnAtOrAfter(r, -1);
					while (c != -1)
					{
						o = CellInfo[r, c];
						// Empty StyleInfo cells are skipped, except a NamedStyle with a name, so a
						// reference to an empty named style is still recorded.
						if (o is StyleInfo && ((StyleInfo)o).IsEmpty && !(o is NamedStyle && ((NamedStyle)o).Name.Length > 0))
						{
							c = CellInfo.GetNextColumnAtOrAfter(r, c);
							continue;
						}

						if (cellStyleEexist == false)
						{
							w.WriteStartElement("CellStyles");
							cellStyleEexist = true;
						}

						w.WriteStartElement(this.ElementName("CellStyle"));
						w.WriteAttributeString(this.ElementName("Row"), r.ToString(System.Globalization.CultureInfo.InvariantCulture));
						w.WriteAttributeString(this.ElementName("Column"), c.ToString(System.Globalization.CultureInfo.InvariantCulture));

						if (o is string)
						{
							w.WriteAttributeString(this.ElementName("Name"), (string)o);
						}
						else if (mergeNamedStyles)
						{
							StyleInfo o2 = o as StyleInfo;
							if (o2 != null)
							{
								NamedStyle ns = GetOrCreateNamedStyle(ht, newNamedStyles, NewStyleNamePrefix, o2);
								w.WriteAttributeString(this.ElementName("Name"), ns.Name);
							}
						}
						else
						{
							Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
						}

						w.WriteEndElement();
						c = CellInfo.GetNextColumnAtOrAfter(r, c);
					}
					r = CellInfo.GetNextRow(r);
				}
				if (cellStyleEexist)
				{
					w.WriteEndElement();
				}
			}

			// The existing named styles are written first and the generated ones after them, then
			// the buffered column, row and cell elements are copied to the real writer by
			// SparklineHelper.CopyStream.
			if (mergeNamedStyles && (xmlStyleWriter != null))
			{
				w = originalWriter;

				// Generated styles are gathered in a temporary collection rather than added to
				// NamedStyles.
				NamedStyleCollection temp = new NamedStyleCollection();
				foreach (NamedStyle oldS in NamedStyles)
				{
					temp.Add(oldS);
				}

				foreach (NamedStyle newS in newNamedStyles.Values)
				{
					temp.Add(newS);
				}
				Serializer.SerializeObject(temp, "NamedStyles", w, Assembly.GetExecutingAssembly());

				SparklineHelper.CopyStream(xmlStyleWriter, w);
			}


			// Each parse format writes its format string and, when the provider is a
			// DateTimeFormatInfo or NumberFormatInfo, that provider; any other provider type is
			// not written.
			if (ParseFormats.DataRows > 0)
			{
				w.WriteStartElement("ParseFormats");
				r = ParseFormats.GetNextRow(-1);
				while (r != -1)
				{
					c = ParseFormats.GetNextColumnAtOrAfter(r, -1);
					while (c != -1)
					{
						w.WriteStartElement("ParseFormat");
						w.WriteAttributeString("Row", r.ToString(System.Globalization.CultureInfo.InvariantCulture));
						w.WriteAttributeString("Column", c.ToString(System.Globalization.CultureInfo.InvariantCulture));
						o = ParseFormats[r, c];
						Serializer.SerializeString(((ParseFormatEntry)o).FormatString, "FormatString", w);
						if (((ParseFormatEntry)o).FormatProvider is System.Globalization.DateTimeFormatInfo)
						{
							Serializer.SerializeDateTimeFormatInfo((System.Globalization.DateTimeFormatInfo)((ParseFormatEntry)o).FormatProvider, "DateTimeFormatInfo", w);
						}
						else if (((ParseFormatEntry)o).FormatProvider is System.Globalization.NumberFormatInfo)
						{
							Serializer.SerializeNumberFormatInfo((System.Globalization.NumberFormatInfo)((ParseFormatEntry)o).FormatProvider, "NumberFormatInfo", w);
						}

						w.WriteEndElement();
						c = ParseFormats.GetNextColumnAtOrAfter(r, c);
					}
					r = ParseFormats.GetNextRow(r);
				}
				w.WriteEndElement();
			}
			// Inside the wrapper, sheet-level collections carry no position attribute, row
			// collections carry Row, column collections carry Column and cell collections both;
			// the reader picks the target store from which attributes are present.
			if (ConditionalFormatCellInfo.DataRows > 0 || ConditionalFormatRowInfo.Length > 0 || ConditionalFormatColumnInfo.Length > 0 || ConditionalFormatSheetInfo.Count > 0)
			{
				w.WriteStartElement("ConditionalFormatCollections");

				for (int index = 0; index < ConditionalFormatSheetInfo.Count; index++)
				{
					w.WriteStartElement("ConditionalFormats");
					ConditionalFormatSheetInfo[index].Serialize(w, -1, -1);
					w.WriteEndElement();
				}

				r = 0;
				while (r < ConditionalFormatRowInfo.Length)
				{
					if (ConditionalFormatRowInfo[r] != null)
					{
						w.WriteStartElement("ConditionalFormats");
						w.WriteAttributeString("Row", r.ToString(System.Globalization.CultureInfo.InvariantCulture));
						ConditionalFormatCollection cfs = (ConditionalFormatCollection)ConditionalFormatRowInfo[r];
						cfs.Serialize(w, r, -1);
						w.WriteEndElement();
					}
					r = r + 1;
				}
				c = 0;
				while (c < ConditionalFormatColumnInfo.Length)
				{
					if (ConditionalFormatColumnInfo[c] != null)
					{
						w.WriteStartElement("ConditionalFormats");
						w.WriteAttributeString("Column", c.ToString(System.Globalization.CultureInfo.InvariantCulture));
						ConditionalFormatCollection cfs = (ConditionalFormatCollection)ConditionalFormatColumnInfo[c];
						cfs.Serialize(w, -1, c);
						w.WriteEndElement();
					}
					c = c + 1;
				}
				r = ConditionalFormatCellInfo.GetNextRow(-1);
				while (r != -1)
				{
					c = ConditionalFormatCellInfo.GetNextColumnAtOrAfter(r, -1);
					while (c != -1)
					{
						w.WriteStartElement("ConditionalFormats");
						w.WriteAttributeString("Row", r.ToString(System.Globalization.CultureInfo.InvariantCulture));
						w.WriteAttributeString("Column", c.ToString(System.Globalization.CultureInfo.InvariantCulture));
						ConditionalFormatCollection cfs = (ConditionalFormatCollection)ConditionalFormatCellInfo[r, c];
						cfs.Serialize(w, r, c);
						w.WriteEndElement();
						c = ConditionalFormatCellInfo.GetNextColumnAtOrAfter(r, c);
					}
					r = ConditionalFormatCellInfo.GetNextRow(r);
				}
				w.WriteEndElement();
			}

			return true;
		}

		/// <summary>
		/// Returns the generated style already mapped to an equal StyleInfo, or creates one. The
		/// new name comes from CreateUniqueStyleName with the current list size as suffix, and the
		/// new style keeps the StyleInfo's Parent name. Example: with two styles already generated,
		/// the next is named from the prefix plus "_2".
		/// </summary>
		private NamedStyle GetOrCreateNamedStyle(Hashtable ht, SortedList<StyleInfo, NamedStyle> ns, string newName, StyleInfo si)
		{
			string name = string.Empty;
			NamedStyle o2 = ns.ContainsKey(si) ? ns[si] : null;
			if (o2 == null)
			{
				name = CreateUniqueStyleName(newName, ht, ns.Count);
				o2 = new NamedStyle(name, si.Parent, si);
				ns.Add(si, o2);
			}
			return o2;
		}

		/// <summary>
		/// Appends "_" and count to the base; while ht contains the result, the suffix is appended
		/// again to the longer name. Example: base "A", count 3 and "A_3" already taken gives
		/// "A_3_3". A null ht accepts the first candidate.
		/// </summary>
		private string CreateUniqueStyleName(string nameBase, Hashtable ht, int count)
		{
			do
			{
				nameBase = nameBase + "_" + count.ToString();
			} while (ht != null && ht.ContainsKey(nameBase));
			return nameBase;
		}

		/// <summary>
		/// Merging entry point: generated named styles are gathered into resultObject when it is a
		/// SortedList&lt;StyleInfo, NamedStyle&gt;.
		/// </summary>
		bool ISerializeSupport2.Serialize2(XmlTextWriter xmlWriter, Hashtable namedStyleNameTable, object resultObject)
		{
			return SerializeInternal(xmlWriter, namedStyleNameTable, resultObject as SortedList<StyleInfo, NamedStyle>, true);
		}
		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.Serialize"]/*' />
		public virtual bool Serialize(XmlTextWriter w)
		{
			// Non-merging entry point: styles are written inline and no name table is consulted.
			object resultNamedStyles = null;
			return SerializeInternal(w, null, resultNamedStyles as SortedList<StyleInfo, NamedStyle>, false);
		}
		/// <summary>
		/// Identity mapping; the column, row and cell element and attribute names pass through it
		/// in both the writer and the reader, keeping the two in step.
		/// </summary>
		private string ElementName(string s)
		{
			return s;
		}

		/// <summary>
		/// Assigns every count and store field from the other model, including the parent without
		/// hooking its Changed event. The sheet composite cache, filter flags, includeCellLocked
		/// and DefaultCompositeStyle stay as they were.
		/// </summary>
		private void CopyFromModel(DefaultSheetStyleModel o)
		{
			rowCount = o.rowCount;
			columnCount = o.columnCount;
			alternatingCount = o.alternatingCount;
			parent = o.parent;
			SheetLevelInfo = o.SheetLevelInfo;
			RowInfo = o.RowInfo;
			ColumnInfo = o.ColumnInfo;
			CellInfo = o.CellInfo;
			ConditionalFormatCellInfo = o.ConditionalFormatCellInfo;
			FilteredRowFormats=o.FilteredRowFormats;
			ConditionalFormatRowInfo = o.ConditionalFormatRowInfo;
			ConditionalFormatColumnInfo = o.ConditionalFormatColumnInfo;
			ConditionalFormatSheetInfo = o.ConditionalFormatSheetInfo;
			alternatingInfo = o.alternatingInfo;
			ParseFormats = o.ParseFormats;
			NamedStyleStore = o.NamedStyleStore;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.Deserialize000"]/*' />
		public virtual bool Deserialize(XmlNodeReader r)
		{
			// The reader is moved onto the text node, the object decoded, and two more reads step
			// past the text and the closing tag.
			if (r.MoveToAttribute("encoded") && r.Value == "true")
			{
				r.Read();			// To text node.
				object o = Serializer.DecodeObject(r.Value, null);
				r.Read();
				r.Read();

				if (o is DefaultSheetStyleModel)
				{


					DefaultSheetStyleModel so = o as DefaultSheetStyleModel;

					// The decoded model's stores are taken over by CopyFromModel; any other
					// decoded type returns false and leaves this model unchanged.
					CopyFromModel(so);	// set *this*
					return true;
				}
				return false;
			}

			// loop is cleared after a sub-deserializer has already advanced the reader; the while
			// condition then skips one Read so the node it stopped on is examined.
			bool loop = true;
			bool catchAltRowCount = false;
			bool catchNamedStyles = false;
			bool catchColumnStyles = false;
			bool catchRowStyles = false;
			bool catchCellStyles = false;
			bool catchParseFormat = false;
			bool catchFormatInfo = false;
			bool catchParseFormats = false;
			bool catchConditionalFormatCollections = false;

			// Row and column indices are carried from a ParseFormat element to its nested provider
			// elements.
			int styleIndexR = -1;
			int styleIndexC = -1;
			string formatString = string.Empty;

			// Both size attributes are required; without either the method returns false before
			// any store is touched.
			if (r.MoveToAttribute("Rows") == true)
			{
				rowCount = XmlConvert.ToInt32(r.Value);
			}
			else
			{
				return false;
			}
			if (r.MoveToAttribute("Columns") == true)
			{
				columnCount = XmlConvert.ToInt32(r.Value);
			}
			else
			{
				return false;
			}
		
			// The existing stores are resized in place rather than recreated; the conditional
			// sheet collection is emptied, and the other stores keep their contents.
			RowInfo.Length = ConditionalFormatCellInfo.RowCount=ParseFormats.RowCount = rowCount;
			FilteredRowFormats.Length = ConditionalFormatCellInfo.RowCount = rowCount;
			ConditionalFormatRowInfo.Length = rowCount;

			ColumnInfo.Length = ParseFormats.ColumnCount = columnCount;
			ConditionalFormatCellInfo.ColumnCount = columnCount;
			ConditionalFormatColumnInfo.Length = columnCount;

			ConditionalFormatSheetInfo.Clear();


			CellInfo.RowCount = ParseFormats.RowCount = rowCount;
			CellInfo.ColumnCount = ParseFormats.ColumnCount = columnCount;

			// A self-closing element carries only the size.
			if (r.IsEmptyElement)
				return true;

			// When loop is false the condition resets it to true without reading, so the current
			// node is processed on this pass.
			while (loop ? r.Read() : (loop = true))
			{
				switch (r.NodeType)
				{
					case XmlNodeType.Element:

						// Only sets the flag; the value arrives in the following Text node.
						if (r.Name.Equals("AltRowCount"))
						{
							catchAltRowCount = true;
							continue;
						}
						else if (r.Name.Equals("Parent"))
						{
							// The sub-deserializer consumes the whole Parent element, so the next
							// pass must not read again.
							object result = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel));
							if (result != null)
							{
								Parent = (ISheetStyleModel)result;
							}
							loop = false;
							continue;
						}
						else if (r.Name.Equals("NamedStyles"))
						{
							object result = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(NamedStyleCollection));
							if (result != null)
							{
								NamedStyles = (NamedStyleCollection)result;
							}
							loop = false;
							continue;
						}
						else if (r.Name.Equals("DefaultStyle"))
						{
							// A Name attribute means a named sheet style stored via SetDirectName;
							// otherwise the element body is a StyleInfo.
							if (r.MoveToAttribute("Name"))
							{
								SetDirectName(-1, -1, r.Value);
								continue;
							}
							StyleInfo deserializedObject = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
							if (deserializedObject != null)
							{
								SetDirectInfo(-1, -1, deserializedObject);
							}
							loop = false;
							continue;
						}
						else if (r.Name.Equals("AltRowStyles"))
						{
							catchNamedStyles = true;
							continue;
						}
						else if (catchNamedStyles && r.Name.Equals("AltRowStyle"))
						{
							// Index is required. SerializeInternal writes AltRowCount before the
							// alternating styles, so alternatingCount already holds the saved
							// count when indices are checked; an out-of-range index is read but
							// discarded.
							if (r.MoveToAttribute("Index"))
							{
								styleIndexR = XmlConvert.ToInt32(r.Value);
							}
							else
							{
								return false;
							}
							if (0 <= styleIndexR && styleIndexR < alternatingCount && r.MoveToAttribute("Name"))
							{
								SetDirectAltRowName(styleIndexR, r.Value);
								continue;
							}
							StyleInfo tempObj = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
							if (0 <= styleIndexR && styleIndexR < alternatingCount && tempObj != null)
							{
								SetDirectAltRowInfo(styleIndexR, tempObj);
							}
							loop = false;
							continue;
						}
						else if (r.Name.Equals("ColumnStyles"))
						{
							catchColumnStyles = true;
							continue;
						}
						else if (catchColumnStyles && r.Name.Equals(this.ElementName("ColumnStyle")))
						{
							if (r.MoveToAttribute(this.ElementName("Index")))
							{
								styleIndexC = XmlConvert.ToInt32(r.Value);
							}
							else
							{
								return false;
							}
							// Column styles outside 0 to columnCount - 1 are skipped rather than
							// stored.
							if (0 <= styleIndexC && styleIndexC < columnCount && r.MoveToAttribute(this.ElementName("Name")))
							{
								SetDirectName(-1, styleIndexC, r.Value);
								continue;
							}
							StyleInfo tempObj = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
							if (0 <= styleIndexC && styleIndexC < columnCount && tempObj != null)
							{
								SetDirectInfo(-1, styleIndexC, tempObj);
							}
							loop = false;
							continue;
						}
						else if (r.Name.Equals("RowStyles"))
						{
							catchRowStyles = true;
							continue;
						}
						else if (catchRowStyles && r.Name.Equals(this.ElementName("RowStyle")))
						{
							if (r.MoveToAttribute(this.ElementName("Index")))
							{
								styleIndexR = XmlConvert.ToInt32(r.Value);
							}
							else
							{
								return false;
							}
							// Row styles outside 0 to rowCount - 1 are skipped rather than stored.
							if (0 <= styleIndexR && styleIndexR < rowCount && r.MoveToAttribute(this.ElementName("Name")))
							{
								SetDirectName(styleIndexR, -1, r.Value);
								continue;
							}
							StyleInfo tempObj = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
							if (0 <= styleIndexR && styleIndexR < rowCount && tempObj != null)
							{
								SetDirectInfo(styleIndexR, -1, tempObj);
							}
							loop = false;
							continue;
						}
						else if (r.Name.Equals("CellStyles"))
						{
							catchCellStyles = true;
							continue;
						}
						else if (catchCellStyles && r.Name.Equals(this.ElementName("CellStyle")))
						{
							// Both coordinates are required; a cell style missing either makes the
							// whole call return false.
							if (r.MoveToAttribute(this.ElementName("Row")))
							{
								styleIndexR = XmlConvert.ToInt32(r.Value);
							}
							else
							{
								return false;
							}
							if (r.MoveToAttribute(this.ElementName("Column")))
							{
								styleIndexC = XmlConvert.ToInt32(r.Value);
							}
							else
							{
								return false;
							}
							if ((0 <= styleIndexR && styleIndexR <= rowCount) && (0 <= styleIndexC && styleIndexC <= columnCount) && r.MoveToAttribute(this.ElementName("Name")))
							{
								SetDirectName(styleIndexR, styleIndexC, r.Value);
								continue;
							}
							StyleInfo tempObj = (StyleInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
							if ((0 <= styleIndexR && styleIndexR <= rowCount) && (0 <= styleIndexC && styleIndexC <= columnCount) && tempObj != null)
							{
								SetDirectInfo(styleIndexR, styleIndexC, tempObj);
							}
							loop = false;
							continue;
						}
						else if (r.Name.Equals("ParseFormats"))
						{
							catchParseFormat = true;
							continue;
						}
						else if ((catchParseFormat && r.Name.Equals("ParseFormat")))
						{
							// The coordinates are remembered and catchFormatInfo opened, so the
							// FormatString and provider elements that follow apply to this cell.
							if (r.MoveToAttribute("Row"))
							{
								styleIndexR = XmlConvert.ToInt32(r.Value);
							}
							else
							{
								return false;
							}
							if (r.MoveToAttribute("Column"))
							{
								styleIndexC = XmlConvert.ToInt32(r.Value);
							}
							else
							{
								return false;
							}
							catchFormatInfo = true;
							continue;
						}
						else if (catchFormatInfo && r.Name.Equals("FormatString"))
						{
							formatString = Serializer.DeserializeString(r);
							continue;
						}
						else if (catchFormatInfo && r.Name.Equals("FormatInfo"))
						{
							catchParseFormats = true;
							continue;
						}
						else if (catchFormatInfo && r.Name.Equals("DateTimeFormatInfo"))
						{
							// A parse format is stored only when its provider element yields the
							// expected type at an in-range position; the SetParseFormat calls in
							// this loop come only from provider elements.
							object result = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
							if (result is DateTimeFormatInfo && 0 <= styleIndexR && styleIndexR < rowCount && 0 <= styleIndexC && styleIndexC < columnCount)
							{
								SetParseFormat(styleIndexR, styleIndexC, formatString, (DateTimeFormatInfo)result);
							}
							loop = false;
							continue;
						}
						else if (catchFormatInfo && r.Name.Equals("NumberFormatInfo"))
						{
							object result = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
							if (result is NumberFormatInfo && 0 <= styleIndexR && styleIndexR < rowCount && 0 <= styleIndexC && styleIndexC < columnCount)
							{
								SetParseFormat(styleIndexR, styleIndexC, formatString, (NumberFormatInfo)result);
							}
							loop = false;
							continue;
						}
						else if (r.Name.Equals("ConditionalFormatCollections"))
						{
							catchConditionalFormatCollections = true;
						}
						else if (catchConditionalFormatCollections)
						{
							// Position attributes decide the target: neither means sheet level,
							// Row alone a row, Column alone a column, both a cell. The collection
							// reads its own content after the reader returns to the element.
							if (r.Name.Equals("ConditionalFormats"))
							{
								ConditionalFormatCollection cfs = new ConditionalFormatCollection();
								int id = -1;
								int ic = -1;
								if (r.MoveToAttribute("Row"))
								{
									id = XmlConvert.ToInt32(r.Value);
								}
								if (r.MoveToAttribute("Column"))
								{
									ic = XmlConvert.ToInt32(r.Value);
								}

								r.MoveToElement();
								cfs.Deserialize(r, id, ic);
							
								if (ic == -1 && id == -1)
								{
									this.ConditionalFormatSheetInfo.Add(cfs);
								}
								else if (ic == -1)
								{
									this.ConditionalFormatRowInfo[id] = cfs;
								}
								else if (id == -1)
								{
									this.ConditionalFormatColumnInfo[ic] = cfs;
								}
								else
								{
									this.ConditionalFormatCellInfo[id,ic] = cfs;
								}
								loop = false;
							}
						}

						break;
					case XmlNodeType.Text:

						// Text matters only inside AltRowCount or inside an encoded FormatInfo
						// element; other text nodes are passed over.
						if (catchAltRowCount == true)
						{
							AltRowCount = XmlConvert.ToInt32(r.Value);
						}
						else if (catchParseFormats == true)
						{
							// FormatInfo text is an encoded object, stored only when it decodes to
							// an IFormatProvider at an in-range position.
							object result = Serializer.DecodeObject(r.Value, null);
							if (result is IFormatProvider)
							{
								if (0 <= styleIndexR && styleIndexR < rowCount && 0 <= styleIndexC && styleIndexC < columnCount)
								{
									SetParseFormat(styleIndexR, styleIndexC, formatString, (IFormatProvider)result);
								}
							}
						}
						break;
					case XmlNodeType.EndElement:

						// Closing tags clear the matching flag, so a later element with the same
						// name outside its wrapper is ignored.
						if (catchAltRowCount && r.Name.Equals("AltRowCount"))
						{
							catchAltRowCount = false;
						}
						else if (catchNamedStyles && r.Name.Equals("AltRowStyles"))
						{
							catchNamedStyles = false;
						}
						else if (catchColumnStyles && r.Name.Equals("ColumnStyles"))
						{
							catchColumnStyles = false;
						}
						else if (catchRowStyles && r.Name.Equals("RowStyles"))
						{
							catchRowStyles = false;
						}
						else if (catchCellStyles && r.Name.Equals("CellStyles"))
						{
							catchCellStyles = false;
						}
						else if (catchFormatInfo && r.Name.Equals("ParseFormat"))
						{
							catchFormatInfo = false;
						}
						else if (catchParseFormats && r.Name.Equals("FormatInfo"))
						{
							catchParseFormats = false;
						}
						else if (catchParseFormat && r.Name.Equals("ParseFormats"))
						{
							catchParseFormat = false;
						}
						else if (catchConditionalFormatCollections)
						{
							if (r.Name.Equals("ConditionalFormatCollections"))
							{
								catchConditionalFormatCollections = false;
							}
						}
						break;
				}
			}
			return true;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.CanSerializeXml"]/*' />
		public virtual bool CanSerializeXml
		{
			get
			{
				// Returns false as soon as the sheet style or any column, row, alternating or cell
				// entry implements ICanSerializeXml and reports it cannot; strings and other
				// objects pass. Conditional formats, parse formats and the parent are not
				// examined.
				if (SheetLevelInfo is ICanSerializeXml && !((ICanSerializeXml)SheetLevelInfo).CanSerializeXml)
				{
					return false;
				}

				int i = -1;
				object o = ColumnInfo.GetNext(ref i);
				while (i > -1)
				{
					if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
					{
						return false;
					}
					o = ColumnInfo.GetNext(ref i);
				}

				i = -1;
				o = RowInfo.GetNext(ref i);
				while (i > -1)
				{
					if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
					{
						return false;
					}
					o = RowInfo.GetNext(ref i);
				}

				i = -1;
				o = alternatingInfo.GetNext(ref i);
				while (i > -1)
				{
					if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
					{
						return false;
					}
					o = alternatingInfo.GetNext(ref i);
				}

				int r = CellInfo.GetNextRow(-1);
				while (r != -1)
				{
					i = CellInfo.GetNextColumnAtOrAfter(r, -1);
					while (i > -1)
					{
						o = CellInfo[r, i];
						if (o is ICanSerializeXml && !((ICanSerializeXml)o).CanSerializeXml)
						{
							return false;
						}
						i = CellInfo.GetNextColumnAtOrAfter(r, i);
					}
					r = CellInfo.GetNextRow(r);
				}

				return true;
			}
		}
		#endregion SERIALIZE DESERIALIZE

		#region PROPERTIES

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.AltRowCount"]/*' />
		/// <value><para>Gets or sets the count of the alternating row.</para>
		/// </value>
		public override int AltRowCount
		{
			get
			{
				return alternatingCount;
			}
			set
			{
				// Unchanged values and values below 2 are ignored silently. Example: from 2,
				// setting 3 resizes the alternating store to three slots and raises a sheet-wide
				// update; setting 1 does nothing.
				if (alternatingCount != value && 2 <= value)
				{
					alternatingCount = value;

					this.alternatingInfo.Length = value;

					// All -1 arguments mark the whole sheet as changed, because every row's
					// alternating style can shift.
					FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.ColumnCount"]/*' />
		/// <value>Gets the count of columns that contain this SheetStyleModel</value>
		public virtual int ColumnCount
		{
			get
			{
				return columnCount;
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.Parent"]/*' />
		/// <value><para>Gets or sets the parent ISheetStyleModel on which is this SheetStyleModel based.</para>
		/// </value>
		public virtual ISheetStyleModel Parent
		{
			get
			{
				return parent;
			}
			set
			{
				// The old parent is unhooked before the new one is hooked, so a replaced parent no
				// longer forwards its changes here; events of the new parent are re-raised through
				// onParentModelChanged.
				if (this.parent != null)
				{
					this.parent.Changed -= new SheetStyleModelEventHandler(this.onParentModelChanged);
				}
				this.parent = value;
				if (this.parent != null)
				{
					this.parent.Changed += new SheetStyleModelEventHandler(this.onParentModelChanged);
				}
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.RowCount"]/*' />
		/// <value><para>Gets the count of rows that contains this SheetStyleModel.</para>
		/// </value>
		public virtual int RowCount
		{
			get
			{
				return rowCount;
			}
		}

		/// <include file='doc\NamedStyle.uex' path='docs/doc[@for="NamedStyle.NamedStyles"]/*' />
		/// <value>A collection of StyleInfo objects for use in the sheet style model</value>
		public virtual NamedStyleCollection NamedStyles
		{
			get
			{
				return NamedStyleStore;
			}
			set
			{
				// A null value is replaced by an empty collection so name lookups still have an
				// object to search.
				if (value == null)
				{
					this.NamedStyleStore = new NamedStyleCollection();
				}
				else
				{
					this.NamedStyleStore = value;
				}
			}
		}
		#endregion PROPERTIES		

		#region METHODS

		#region IStyleModel

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetDirectName"]/*' />
		public virtual string GetDirectName(int row, int column)
		{
			// Row and column accept -1 for a whole column, a whole row, or with both -1 the sheet,
			// matching GetStyleObject's addressing.
			if (row < -1 || row >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (rowCount - 1).ToString()));
			}
			if (column < -1 || column >= columnCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (columnCount - 1).ToString()));
			}
			// A NamedStyle yields its name and a stored string is returned as is; an unnamed
			// StyleInfo or an empty slot yields an empty string.
			object ret = this.GetStyleObject(row, column);
			if (ret is NamedStyle)
			{
				return ((NamedStyle)ret).Name;
			}
			else if (ret is string)
			{
				return (string)ret;
			}
			return string.Empty;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetDirectName"]/*' />
		public virtual void SetDirectName(int row, int column, string styleName)
		{
			if (row < -1 || row >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (rowCount - 1).ToString()));
			}
			if (column < -1 || column >= columnCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (columnCount - 1).ToString()));
			}

			// A name found in NamedStyleStore goes through SetDirectInfo, where StoreStyle reduces
			// the NamedStyle back to its name and the IME check runs; an unknown name is stored as
			// a bare string and resolved at compose time.
			NamedStyle namedStyle = NamedStyleStore.Find(styleName);
			if (namedStyle != null)
			{
				SetDirectInfo(row, column, namedStyle);
				return;
			}
			// The old entry is read before storing so the event fires only when it differs from
			// the new name; StoreStyle turns an empty name into null.
			object oldValue = this.GetStyleObject(row, column);
			this.StoreStyle(styleName, row, column);
			if (!object.Equals(oldValue, styleName))
			{
				this.FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetDirectAltRowName"]/*' />
		public virtual string GetDirectAltRowName(int index)
		{
			if (index < 0 || index >= alternatingCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex6")
					, index.ToString()
					, AltRowCount.ToString()));
			}
			
			// Column -2 addresses the alternating store in GetStyleObject and SetStyleObject.
			object ret = this.GetStyleObject(index, -2);
			if (ret is NamedStyle)
			{
				return ((NamedStyle)ret).Name;
			}
			else if (ret is string)
			{
				return (string)ret;
			}
			return string.Empty;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetDirectAltRowName"]/*' />
		public virtual void SetDirectAltRowName(int index, string styleName)
		{
			if (index < 0 || index >= alternatingCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex6")
					, index.ToString()
					, AltRowCount.ToString()));
			}

			NamedStyle namedStyle = NamedStyleStore.Find(styleName);
			if (namedStyle != null)
			{
				SetDirectAltRowInfo(index, namedStyle);
				return;
			}
			object oldValue = this.GetStyleObject(index, -2);
			this.StoreStyle(styleName, index, -2);
			if (!object.Equals(oldValue, styleName))
			{
				// An alternating style can affect any row, so the event covers the whole sheet
				// instead of one cell.
				this.FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetParseFormat"]/*' />
		[CLSCompliant(false)]
		public virtual void GetParseFormat(int row, int column, ref string formatString, ref IFormatProvider info)
		{
			if (row < -1 || row >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (rowCount - 1).ToString()));
			}
			if (column < -1 || column >= columnCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (columnCount - 1).ToString()));
			}
			// An empty position sets the ref arguments to an empty string and null rather than
			// leaving the caller's values in place.
			object o = this.ParseFormats[row, column];
			if (o is ParseFormatEntry)
			{
				formatString = ((ParseFormatEntry)o).FormatString;
				info = ((ParseFormatEntry)o).FormatProvider;
				return;
			}

			formatString = string.Empty;
			info = null;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetParseFormat"]/*' />
		public virtual void SetParseFormat(int row, int column, string formatString, IFormatProvider info)
		{
			if (row < -1 || row >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (rowCount - 1).ToString()));
			}
			if (column < -1 || column >= columnCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (columnCount - 1).ToString()));
			}
			object o = null;
			// An entry is kept only for a non-empty format string or a provider; otherwise null
			// clears the position.
			if ((formatString != null && formatString.Length > 0) || info != null)
			{
				o = new ParseFormatEntry(formatString, info);
			}
			this.ParseFormats[row, column] = o;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.IsEmpty"]/*' />
		public override bool IsEmpty()
		{
			// Tests the sheet style and the alternating, cell, conditional-cell, filtered-row,
			// column, row and parse stores, then defers to the parent. Conditional row, column and
			// sheet formats are not part of the test.
			if (SheetLevelInfo == null
				&& this.alternatingInfo.PopulatedEnd == 0
				&& this.CellInfo.DataRows == 0
				&& this.ConditionalFormatCellInfo.DataRows == 0
				&& this.FilteredRowFormats.PopulatedEnd == 0
				&& this.ColumnInfo.PopulatedEnd == 0
				&& this.RowInfo.PopulatedEnd == 0
				&& this.ParseFormats.DataRows == 0)
			{
				if (parent == null || parent.IsEmpty())
				{
					return true;
				}
			}
			return false;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.IsRowUsed"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("This API is obsoleted because of its performance.", false)]
		public override bool IsRowUsed(int row)
		{
			// A row counts as used when it has a cell style, a row style, a conditional cell
			// format or a row-level conditional format; indices outside the sheet give false.
			return 0 <= row && row < rowCount && (this.CellInfo.GetRowCount(row) > 0 || this.RowInfo[row] != null || this.ConditionalFormatIsRowUsed(row) || this.ConditionalFormatRowInfo[row] != null);
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.NextNonEmptyCell"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("This API is obsoleted because of its performance.", false)]
		public override int NextNonEmptyColumnInRow(int row, int column)
		{
			// Row -1 asks for the next column carrying a column style, searching from column + 1.
			if (row == -1)
			{
				int temp = column + 1;
				return this.ColumnInfo.NextIndexInclusive(temp);
			}

			
			// For a row inside the sheet the answer is the nearer of the next cell-style column
			// and the next conditional-format column; -1 from one store lets the other decide.
			if (0 <= row && row < rowCount && -1 <= column && column < columnCount)
			{
				int temp2 = this.ConditionalFormatCellInfo.GetNextColumnAtOrAfter(row, column);
				int temp1 = this.CellInfo.GetNextColumnAtOrAfter(row, column);

				if (temp2 == -1)
					return temp1;
				if (temp1 == -1)
					return temp2;

				int temp4 = this.ConditionalFormatCellInfo.GetNextColumnAtOrAfter(row, column);
				int temp3 = this.CellInfo.GetNextColumnAtOrAfter(row, column);
				if (temp4 == -1)
					return temp3;
				if (temp3 == -1)
					return temp4;
				return Math.Min(temp4, temp3);
			}
			return -1;
		}



		/// <summary>
		/// Number of rows the cell store reports as holding data.
		/// </summary>
		internal virtual int GetNonEmptyCellStyleRowCount()
		{
			return this.CellInfo.DataRows;
		}

		internal virtual int GetNonEmptyCellStyleColumnCount()
		{
			return this.CellInfo.DataColumns;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.NextNonEmptyRow"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete("This API is obsoleted because of its performance.", false)]
		public override int NextNonEmptyRow(int row)
		{
			// Merges two stores: -1 from either lets the other decide, otherwise the smaller row
			// wins. Example: next cell style at row 7 and next conditional format at row 4 gives
			// 4. Row and column styles are not consulted.
			int temp2, temp1;
			temp2 = this.ConditionalFormatCellInfo.GetNextRow(row);
			temp1 = this.CellInfo.GetNextRow(row);
			if (temp2 == -1)
				return temp1;
			if (temp1 == -1)
				return temp2;
			return Math.Min(temp2, temp1);
		}

		#endregion IStyleModel

		#region IOptimizedFilterStyleModel
		bool IOptimizedFilterStyleModel.IncludeCellLocked
		{
			get
			{
				return this.includeCellLocked;
			}
			set
			{
				this.includeCellLocked = value;
			}
		}
		/// <summary>
		/// Walks the populated row styles, skipping entries that resolve to no StyleInfo. isRow
		/// true stops at a non-empty fore color, false at a non-empty back color, each resolved
		/// through Parent names. With IncludeCellLocked set, a Locked flag or lock color also stops
		/// the search. Returns the stopping row, or a negative value when none is left.
		/// </summary>
		int IOptimizedFilterStyleModel.NextNonEmptyRow(int row, bool isRow)
		{
			while (true)
			{
				RowInfo.NextNonNullIndex(ref row);
				if (row < 0)
					break;
				// A name unknown to NamedStyleStore resolves to null and is passed over like an
				// empty slot.
				StyleInfo tempSi = GetStyleInfoFromObject(RowInfo[row]);
				if (tempSi == null)
					continue;
				if (isRow)
				{
					if (!this.ResolveForeColor(tempSi).IsEmpty)
						break;
					if (includeCellLocked)
					{
						if (tempSi.IsPropertySet(SheetStyleProperty.Locked))
							break;
						if (!this.ResolveLockForeColor(tempSi).IsEmpty)
							break;
					}
				}
				if (!isRow)
				{
					if (!this.ResolveBackColor(tempSi).IsEmpty)
						break;
					if (includeCellLocked)
					{
						if (tempSi.IsPropertySet(SheetStyleProperty.Locked))
							break;
						if (!this.ResolveLockBackColor(tempSi).IsEmpty)
							break;
					}
				}
			}
			return row;
		}

		/// <summary>
		/// Same test over one column of the cell store: GetNextRow moves to the next row holding
		/// any cell style, and only the entry at that row and this column is examined, so rows
		/// styled only in other columns are passed over.
		/// </summary>
		int IOptimizedFilterStyleModel.NextNonEmptyRow(int row, int column, bool isRow)
		{
			while (true)
			{
				row = CellInfo.GetNextRow(row);
				if (row < 0)
					break;
				StyleInfo tempSi = GetStyleInfoFromObject(CellInfo[row, column]);
				if (tempSi!=null)
				{
					if (isRow)
					{
						if (!this.ResolveForeColor(tempSi).IsEmpty)
							break;
						if (includeCellLocked)
						{
							if (tempSi.IsPropertySet(SheetStyleProperty.Locked))
								break;
							if (!this.ResolveLockForeColor(tempSi).IsEmpty)
								break;
						}
					}
					if (!isRow)
					{
						if (!this.ResolveBackColor(tempSi).IsEmpty)
							break;
						if (includeCellLocked)
						{
							if (tempSi.IsPropertySet(SheetStyleProperty.Locked))
								break;
							if (!this.ResolveLockBackColor(tempSi).IsEmpty)
								break;
						}
					}
				}
			}
			return row;
		}

		Color IOptimizedFilterStyleModel.GetCompositeBackColor(StyleInfo si)
		{
			return this.ResolveBackColor(si);
		}
		/// <summary>
		/// Follows Parent names until a color is set, a parent is not found, or a style has no
		/// Parent. Color.IsEmpty is true only for Color.Empty, so an explicitly transparent color
		/// stops the search. Example: no lock back color on the style but Red on its parent returns
		/// Red.
		/// </summary>
		private Color ResolveLockBackColor(StyleInfo si)
		{
			Color color = si.LockBackColor;
			while (color.IsEmpty && !string.IsNullOrEmpty(si.Parent))
			{
				si = this.NamedStyleStore.Find(si.Parent);
				if (si == null)
					break;
				color = si.LockBackColor;
			}

			return color;
		}

		/// <summary>
		/// Same parent-chain lookup as ResolveLockBackColor, reading BackColor.
		/// </summary>
		private Color ResolveBackColor(StyleInfo si)
		{
			Color color = si.BackColor;
			while (color.IsEmpty && !string.IsNullOrEmpty(si.Parent))
			{
				si = this.NamedStyleStore.Find(si.Parent);
				if (si == null)
					break;
				color = si.BackColor;
			}

			return color;
		}

		/// <summary>
		/// Same parent-chain lookup as ResolveLockBackColor, reading LockForeColor.
		/// </summary>
		private Color ResolveLockForeColor(StyleInfo si)
		{
			Color color = si.LockForeColor;
			while (color.IsEmpty && !string.IsNullOrEmpty(si.Parent))
			{
				si = this.NamedStyleStore.Find(si.Parent);
				if (si == null)
					break;
				color = si.LockForeColor;
			}

			return color;
		}

		Color IOptimizedFilterStyleModel.GetCompositeForeColor(StyleInfo si)
		{
			return this.ResolveForeColor(si);
		}

		/// <summary>
		/// Same parent-chain lookup as ResolveLockBackColor, reading ForeColor.
		/// </summary>
		private Color ResolveForeColor(StyleInfo si)
		{
			Color color = si.ForeColor;
			while (color.IsEmpty && !string.IsNullOrEmpty(si.Parent))
			{
				si = this.NamedStyleStore.Find(si.Parent);
				if (si == null)
					break;
				color = si.ForeColor;
			}

			return color;
		}

		bool IOptimizedFilterStyleModel.IsConditionalFormatEmpty
		{
			get
			{
				// True only when the cell, column, row and sheet conditional stores all hold
				// nothing.
				return ConditionalFormatCellInfo.ElementCount == 0
					&& ConditionalFormatColumnInfo.Count == 0
					&& ConditionalFormatRowInfo.Count == 0
					&& ConditionalFormatSheetInfo.Count == 0;
			}
		}

		bool IOptimizedFilterStyleModel.IsFilteredStyleEmpty
		{
			get
			{
				return this.FilteredRowFormats.Count == 0;
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetCompositeInfo"]/*' />
		public override StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
		{
			// Public entry point; alternating-row styles are included.
			return ((ICompositeStyleProvider)this).GetCompositeInfo(row, column, altIndex, destInfo, false);
		}

		/// <summary>
		/// Builds the effective style: start from the parent's composite or a fresh or reset
		/// destInfo, apply the sheet style, the alternating style, then column, row, cell and
		/// filtered-row styles through ComposeStyle, and finally hand the cell's parse format to
		/// any parse-aware component. Passing -1 for row, column or altIndex leaves out that layer.
		/// </summary>
		StyleInfo ICompositeStyleProvider.GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo, bool ignoreAlternateRow)
		{
			if (row < -1 || row >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (rowCount - 1).ToString()));
			}
			if (column < -1 || column >= columnCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (columnCount - 1).ToString()));
			}
			if (altIndex < -1 || altIndex >= alternatingCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidAltIndex")
					, altIndex.ToString()
					, (alternatingCount - 1).ToString()));
			}

			// ChangeCount is read on the collection type, so a change to any named style
			// collection invalidates this cache.
			bool isCachedNamedStyleValid = fetchedSheetNamedStyle != null && idOfFetchedSheetNamedStyle == NamedStyleCollection.ChangeCount;

			if (parent != null)
			{
				// A parent with no alternating styles gets index 0; otherwise the index wraps to
				// the parent's count. Example: altIndex 3 with a parent holding 2 alternating
				// styles asks for index 1, and altIndex -1 stays -1 because C# remainder keeps the
				// sign.
				if (parent.AltRowCount == 0)
				{
					destInfo = parent.GetCompositeInfo(row, column, 0, destInfo);
				}
				else
				{
					destInfo = parent.GetCompositeInfo(row, column, altIndex % parent.AltRowCount, destInfo);
				}
			}
			else if (destInfo == null)
			{
				destInfo = new StyleInfo();
			}
			else if (!destInfo.IsEmpty)
			{
				// A reused destInfo is reset so properties from a previous cell do not carry into
				// this one.
				destInfo.Reset();
			}
			if (isCachedNamedStyleValid)
			{
				// A valid cache replaces the parent-plus-sheet result with the copy taken when the
				// cache was filled.
				destInfo.CopyFrom(fetchedSheetNamedStyle);
			}
			else
			{
				NamedStyles.ComposeStyle(SheetInfo(), destInfo, composeBuffer);
				// The clone is taken after the sheet layer and before any alternating, column, row
				// or cell layer, so it is reusable for any cell.
				fetchedSheetNamedStyle = destInfo.Clone();
				idOfFetchedSheetNamedStyle = NamedStyleCollection.ChangeCount;
			}
			// Count > 0 lets sheets without alternating styles skip the lookup.
			if (!ignoreAlternateRow && 0 <= altIndex && altIndex < alternatingCount && alternatingInfo.Count > 0)
			{
				NamedStyleStore.ComposeStyle(alternatingInfo[altIndex], destInfo, composeBuffer);
			}

			bool rowInSideSheet = 0 <= row && row < rowCount;
			bool columnInSideSheet = 0 <= column && column < columnCount;

			if (columnInSideSheet && this.ColumnInfo.Count > 0)
			{
				NamedStyleStore.ComposeStyle(this.ColumnInfo[column], destInfo, composeBuffer);
			}
			if (rowInSideSheet && RowInfo.Count > 0)
			{
				NamedStyleStore.ComposeStyle(RowInfo[row], destInfo, composeBuffer);
			}
			// Cell styles apply only when both indices lie inside the sheet.
			if (rowInSideSheet && 0 <= column && column < columnCount && this.CellInfo.ElementCount > 0)
			{
				NamedStyleStore.ComposeStyle(CellInfo[row, column], destInfo, composeBuffer);
			}

			// While SuspendFilter is set FilteredRowInfo is empty, which leaves out the filter
			// layer without erasing it.
			if (rowInSideSheet && this.FilteredRowInfo.Count > 0)
			{
				NamedStyleStore.ComposeStyle(this.FilteredRowInfo[row], destInfo, composeBuffer);
			}

			if (rowInSideSheet & columnInSideSheet)
			{
				// Parse formats reach only real cells. A parse-aware cell type takes priority;
				// only when it has none do the renderer, editor and formatter each receive the
				// format.
				if (destInfo.CellType is IParseFormatSupport || destInfo.Renderer is IParseFormatSupport || destInfo.Formatter is IParseFormatSupport || destInfo.Editor is IParseFormatSupport)
				{
					string parseFormatString = string.Empty;
					IFormatProvider parseFormatProvider = null;
					GetParseFormat(row, column, ref parseFormatString, ref parseFormatProvider);

					if (destInfo.CellType is IParseFormatSupport)
					{
						((IParseFormatSupport)destInfo.CellType).SetParseFormat(row, column, parseFormatString, parseFormatProvider);
					}
					else
					{
						if (destInfo.Renderer is IParseFormatSupport)
						{
							((IParseFormatSupport)destInfo.Renderer).SetParseFormat(row, column, parseFormatString, parseFormatProvider);
						}
						if (destInfo.Editor is IParseFormatSupport)
						{
							((IParseFormatSupport)destInfo.Editor).SetParseFormat(row, column, parseFormatString, parseFormatProvider);
						}
						if (destInfo.Formatter is IParseFormatSupport)
						{
							((IParseFormatSupport)destInfo.Formatter).SetParseFormat(row, column, parseFormatString, parseFormatProvider);
						}
					}
				}
			}
			return destInfo;
		}
		/// <summary>
		/// Virtual hook for the sheet-level style object used by the composing path of
		/// GetCompositeInfo.
		/// </summary>
		internal virtual object SheetInfo()
		{
			return SheetLevelInfo;
		}
		/// <summary>
		/// Finds cell type and formatter without a full composite: cell first, then row, then
		/// column, each filling only what is still null, returning once both are found. A named
		/// style's own CellType and Formatter are read without following its Parent. Otherwise the
		/// sheet-level composite for the row's alternating index supplies the rest, and only on
		/// that path is a parse-aware formatter given the cell's parse format.
		/// </summary>
		void IOptimizedFilterStyleModel.GetCompositeCellType(int r, int c, out ICellType ict, out FarPoint.Win.Spread.CellType.IFormatter ifmt)
		{
			ict = null;
			ifmt = null;

			int resolvedCount = 0;
			object o;

			//	cell(r,c) - StyleInfo
			StyleInfo tempInfo;
			o = CellInfo[r, c];
			if (o != null)
			{
				tempInfo = this.GetStyleInfoFromObject(o);
				if (tempInfo != null)
				{
					ict = tempInfo.CellType;
					if (ict != null)
						resolvedCount++;

					ifmt = tempInfo.Formatter;
					if (ifmt != null)
						resolvedCount++;

					// Both found at the cell level: row and column styles cannot override them,
					// since this lookup only fills nulls.
					if (resolvedCount == 2)
					{
						return;
					}
				}
			}

			// row(r) 
			o = RowInfo[r];
			if (o != null)
			{
				tempInfo = this.GetStyleInfoFromObject(o);
				if (tempInfo != null)
				{
					if (ict == null)
					{
						ict = tempInfo.CellType;
						if (ict != null)
							resolvedCount++;
					}

					if (ifmt == null)
					{
						ifmt = tempInfo.Formatter;
						if (ifmt != null)
							resolvedCount++;
					}

					if (resolvedCount == 2)
					{
						return;
					}
				}
			}

			// column(c) 
			o = this.ColumnInfo[c];
			if (o != null)
			{
				tempInfo = this.GetStyleInfoFromObject(o);
				if (tempInfo != null)
				{
					if (ict == null)
					{
						ict = tempInfo.CellType;
						if (ict != null)
							resolvedCount++;
					}

					if (ifmt == null)
					{
						ifmt = tempInfo.Formatter;
						if (ifmt != null)
							resolvedCount++;
					}

					if (resolvedCount == 2)
					{
						return;
					}
				}
			}

			// r % alternatingCount picks the alternating slot for the row. Example: row 5 with two
			// slots uses slot 1.
			tempInfo = this.GetCompositeInfo(-1, -1, r % this.alternatingCount, null);

			if (ict == null)
			{
				ict = tempInfo.CellType;
			}
			if (ifmt == null)
			{
				ifmt = tempInfo.Formatter;
			}

			// PARSE
			IParseFormatSupport ifs = ifmt as IParseFormatSupport;
			if (ifs != null)
			{
				string tempFormat = string.Empty;
				IFormatProvider tempInfoProvider = null;
				this.GetParseFormat(r, c, ref tempFormat, ref tempInfoProvider);
				ifs.SetParseFormat(r, c, tempFormat, tempInfoProvider);
			}
			return;
		}
		/// <summary>
		/// Routes to the flattened variant with alternating styles included.
		/// </summary>
		StyleInfo IOptimizedFilterStyleModel.GetCompositeInfo(int row, int column, int altRowIndex, StyleInfo destInfo)
		{
			return ((ICompositeStyleSource)this).GetCompositeInfo(row, column, altRowIndex, destInfo, false);
		}

		/// <summary>
		/// Flattened variant: named styles are expanded with FlattenStyle instead of being composed
		/// over a parent. The sheet base comes from the cache when valid, otherwise from the
		/// composing path with row, column and alternating index all -1, which also fills the
		/// cache. Filtered-row styles are not applied here, and parse formats go only to a
		/// parse-aware cell type.
		/// </summary>
		StyleInfo ICompositeStyleSource.GetCompositeInfo(int row, int column, int altRowIndex, StyleInfo destInfo, bool ignoreAlternateRow)
		{
			bool isCachedNamedStyleValid = fetchedSheetNamedStyle != null && idOfFetchedSheetNamedStyle == NamedStyleCollection.ChangeCount;

			if (destInfo == null)
			{
				destInfo = new StyleInfo();
			}
			else if (!destInfo.IsEmpty)
			{
				destInfo.ResetOverlayProperties();
			}

			if (isCachedNamedStyleValid)
			{
				destInfo = NamedStyleStore.FlattenStyle(fetchedSheetNamedStyle, destInfo, composeBuffer);
			}
			else
			{
				destInfo = ((ICompositeStyleProvider)this).GetCompositeInfo(-1, -1, -1, destInfo, ignoreAlternateRow);
			}
			if (!ignoreAlternateRow && 0 <= altRowIndex && altRowIndex < alternatingCount && alternatingInfo.Count > 0)
			{
				NamedStyleStore.FlattenStyle(alternatingInfo[altRowIndex], destInfo, composeBuffer);
			}

			bool rowInSideSheet = 0 <= row && row < rowCount;
			bool columnInSideSheet = 0 <= column && column < columnCount;

			if (columnInSideSheet && this.ColumnInfo.Count > 0)
			{
				NamedStyleStore.FlattenStyle(this.ColumnInfo[column], destInfo, composeBuffer);
			}

			if (rowInSideSheet && RowInfo.Count > 0)
			{
				NamedStyleStore.FlattenStyle(RowInfo[row], destInfo, composeBuffer);
			}

			if (rowInSideSheet && 0 <= column && column < columnCount && this.CellInfo.ElementCount > 0)
			{
				NamedStyleStore.FlattenStyle(CellInfo[row, column], destInfo, composeBuffer);
			}

			if (rowInSideSheet && columnInSideSheet && destInfo.CellType is IParseFormatSupport)
			{
				IParseFormatSupport ifs = (IParseFormatSupport)destInfo.CellType;
				string tempFormat = string.Empty;
				IFormatProvider tempInfoProvider = null;
				this.GetParseFormat(row, column, ref tempFormat, ref tempInfoProvider);
				ifs.SetParseFormat(row, column, tempFormat, tempInfoProvider);
			}
			return destInfo;
		}
		
		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetDirectInfo000"]/*' />
		public override StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo)
		{
			// With destInfo null, returns the stored StyleInfo itself or the named style found for
			// a stored name, so changes to the result change the model; with destInfo given,
			// copies into it, or resets it when the slot is empty.
			if (row < -1 || row >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (rowCount - 1).ToString()));
			}
			if (column < -1 || column >= columnCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (columnCount - 1).ToString()));
			}
			object ret = this.GetStyleObject(row, column);
			if (destInfo == null)
			{
				if (ret is StyleInfo)
				{
					return (StyleInfo)ret;
				}
				if (ret is string)
				{
					// A stored name unknown to NamedStyleStore comes back as null, the same as an
					// empty slot.
					return NamedStyleStore.Find((string)ret);
				}
				return null;
			}

			if (ret==null)
			{
				if (!destInfo.IsEmpty)
				{
					destInfo.Reset();
				}
			}
			else if (ret is StyleInfo)
			{
				destInfo.CopyFrom(ret);
			}
			else if (ret is string)
			{
				destInfo.CopyFrom(this.NamedStyleStore.Find((string)ret));
			}
			return destInfo;
		}

		/// <summary>
		/// Normalizes a store entry: a StyleInfo as is, a name through NamedStyleStore.Find (null
		/// when unknown), anything else null.
		/// </summary>
		internal virtual StyleInfo GetStyleInfoFromObject(object o)
		{
			if (o is StyleInfo)
				return (StyleInfo)o;
			if (o is string)
				return this.NamedStyleStore.Find((string)o);
			return null;
		}



		#endregion IOptimizedFilterStyleModel

		#region sheetviewnew performance

		/// <summary>
		/// Cell-type lookup for callers that already hold the row and column entries: rowObj, then
		/// columnObj, then the stored column style, then the sheet default. rowObj and columnObj
		/// count only as StyleInfo objects, so a name there is skipped, while the stored column
		/// entry is resolved by name.
		/// </summary>
		internal virtual ICellType GetCompositeCellType(object rowObj, object columnObj, int column)
		{
			StyleInfo tempInfo = rowObj as StyleInfo;
			if (tempInfo == null || tempInfo.CellType == null)
			{
				tempInfo = columnObj as StyleInfo;
				if (tempInfo == null || tempInfo.CellType == null)
				{
					object colOb = this.ColumnInfo[column];

					tempInfo = colOb != null ? this.GetStyleInfoFromObject(this.ColumnInfo[column]) : null;
					if (tempInfo == null || tempInfo.CellType == null)
					{
						// DefaultCompositeStyle, when set, avoids building the sheet composite on
						// every call.
						tempInfo = (this.DefaultCompositeStyle == null) ? this.GetCompositeInfo(-1, -1, -1, null) : this.DefaultCompositeStyle;
					}
				}
			}
			if (tempInfo == null)
				return null;
			
			return tempInfo.CellType;
		}


		/// <summary>
		/// Same fallback chain read from the stores: cell (skipped when the caller already knows it
		/// is null or empty), row, column, then the sheet composite. Only CellType is resolved; no
		/// parse format is set.
		/// </summary>
		internal virtual ICellType GetCompositeCellType(int row, int column, bool isCellObjectNullOrEmptyStyleInfo)
		{
			StyleInfo tempInfo = isCellObjectNullOrEmptyStyleInfo ? null : GetStyleInfoFromObject(CellInfo[row, column]);

			if (tempInfo == null || tempInfo.CellType == null)
			{
				tempInfo = GetStyleInfoFromObject(this.RowInfo[row]);
				if (tempInfo == null || tempInfo.CellType == null)
				{
					tempInfo = GetStyleInfoFromObject(this.ColumnInfo[column]);
					if (tempInfo == null || tempInfo.CellType == null)
					{
						tempInfo = this.GetCompositeInfo(-1, -1, -1, null);
					}
				}
			}
			if (tempInfo == null)
				return null;

			return tempInfo.CellType;
		}

		#endregion




		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetDirectInfo001"]/*' />
		public override StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo)
		{
			if (index < 0 || index >= alternatingCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex6")
					, index.ToString()
					, AltRowCount.ToString()));
			}
			// Index is range-checked above, so GetStyleObject always reaches the alternating store
			// here.
			object ret = this.GetStyleObject(index, -2);
			if (destInfo == null)
			{
				if (ret is StyleInfo)
				{
					return (StyleInfo)ret;
				}
				if (ret is string)
				{
					return NamedStyleStore.Find((string)ret);
				}
				return null;
			}

			if (ret == null)
			{
				if (!destInfo.IsEmpty)
				{
					destInfo.Reset();
				}
			}
			else
			{
				// A stored name is resolved first, so CopyFrom receives either the named style or
				// the stored StyleInfo.
				destInfo.CopyFrom(ret is string ? NamedStyleStore.Find((string)ret) : ret);
			}
			return destInfo;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetDirectInfo1"]/*' />
		public override void SetDirectInfo(int row, int column, StyleInfo info)
		{
			if (row < -1 || row >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (rowCount - 1).ToString()));
			}
			if (column < -1 || column >= columnCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (columnCount - 1).ToString()));
			}
			// StoreStyle decides the stored form: null clears, a named NamedStyle is kept as its
			// name, any other StyleInfo as a new copy. The event fires when the old entry and the
			// argument differ under object.Equals, and RaiseImeChangeIfNeeded may also raise
			// ModelChanged.
			object oldObject = this.GetStyleObject(row, column);
			this.StoreStyle(info, row, column);
			if (!object.Equals(oldObject, info))
			{
				this.FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
			}
			RaiseImeChangeIfNeeded(oldObject, info, row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetDirectInfo2"]/*' />
		public override void SetDirectAltRowInfo(int index, StyleInfo info)
		{
			// Only negative indices are rejected; SetStyleObject ignores an index at or beyond
			// alternatingCount, so such a call stores nothing.
			if (index < 0)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex6")
					, index.ToString()
					, AltRowCount.ToString()));
			}
			object oldObject = this.GetStyleObject(index, -2);
			this.StoreStyle(info, index, -2);
			if (!object.Equals(oldObject, info))
			{
				this.FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
			}
			RaiseImeChangeIfNeeded(oldObject, info, -1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
		}
		#endregion METHODS

		void IRangeSupport.AddRows(int row, int count)
		{
			// row may equal rowCount to append. Every row-keyed store receives the same insertion
			// so indices stay aligned; FilteredRowFormats is left alone while skipFilteredRow is
			// set. Example: rowCount 10 and AddRows(10, 2) appends two rows, making rowCount 12. A
			// start row outside 0 to rowCount is ignored without an event.
			if (0 <= row && row <= rowCount)
			{
				this.RowInfo.Insert(row, count);
				CellInfo.InsertRows(row, count);
				this.ConditionalFormatRowInfo.Insert(row, count);
				this.ConditionalFormatCellInfo.InsertRows(row, count);
				if (!this.skipFilteredRow)
				{
					this.FilteredRowFormats.Insert(row, count);
				}
				this.ParseFormats.InsertRows(row, count);
				rowCount += count;
				FireChanged(row, -1, count, -1, SheetStyleModelEventType.RowsAdded);
			}
		}
		void IRangeSupport.AddColumns(int column, int count)
		{
			// column may equal columnCount to append; the column, cell, conditional and parse
			// stores shift together before columnCount grows.
			if (0 <= column && column <= columnCount)
			{
				this.ColumnInfo.Insert(column, count);
				CellInfo.InsertColumns(column, count);

				this.ConditionalFormatColumnInfo.Insert(column, count);
				this.ConditionalFormatCellInfo.InsertColumns(column, count);
				this.ParseFormats.InsertColumns(column, count);
				columnCount += count;
				this.FireChanged(-1, column, -1, count, SheetStyleModelEventType.ColumnsAdded);
			}
		}

		void IRangeSupport.RemoveRows(int row, int count)
		{
			// Only the start row is checked; count is passed unchanged to each store and
			// subtracted from rowCount.
			if (0 <= row && row < rowCount)
			{
				this.RowInfo.RemoveRange(row, count);
				CellInfo.RemoveRows(row, count);
				this.ConditionalFormatRowInfo.RemoveRange(row, count);
				this.ConditionalFormatCellInfo.RemoveRows(row, count);
				if (!this.skipFilteredRow)
				{
					this.FilteredRowFormats.RemoveRange(row, count);
				}
				this.ParseFormats.RemoveRows(row, count);
				rowCount -= count;
				this.FireChanged(row, -1, count, -1, SheetStyleModelEventType.RowsRemoved);
			}
		}

		void IRangeSupport.RemoveColumns(int column, int count)
		{
			// Only the start column is checked; the same count is removed from every column-keyed
			// store and from columnCount.
			if (0 <= column && column < columnCount)
			{
				this.ColumnInfo.RemoveRange(column, count);
				CellInfo.RemoveColumns(column, count);
				this.ConditionalFormatColumnInfo.RemoveRange(column, count);
				this.ConditionalFormatCellInfo.RemoveColumns(column, count);
				this.ParseFormats.RemoveColumns(column, count);
				columnCount -= count;
				FireChanged(-1, column, -1, count, SheetStyleModelEventType.ColumnsRemoved);
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.Clear"]/*' />
		public virtual void Clear(int row, int column, int rowCount, int columnCount)
		{
			// The rowCount and columnCount parameters hide the fields; this.-qualified names are
			// the sheet size. With both indices -1 everything is cleared: row, column and cell
			// styles, conditional formats at every level, parse formats, the sheet style and its
			// cache, and alternating styles reset to two empty slots. The later branches then do
			// nothing and the events cover the whole sheet.
			if (row == -1 && column == -1)
			{
				if (this.RowCount > 0)
				{
					RowInfo.ClearRange(0, this.rowCount);
					ConditionalFormatRowInfo.ClearRange(0, this.rowCount);
				}
				if (this.columnCount > 0)
				{
					this.ColumnInfo.ClearRange(0, this.columnCount);
					this.ConditionalFormatColumnInfo.ClearRange(0, this.columnCount);
				}
				if (this.rowCount > 0 && this.columnCount > 0)
				{
					this.CellInfo.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
					this.ConditionalFormatCellInfo.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
					this.ParseFormats.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
				}
				// A custom AltRowCount drops back to 2 here without its own change event.
				this.alternatingCount = 2;
				this.alternatingInfo = new SparseArray2(alternatingCount);
				this.SheetLevelInfo = null;
				fetchedSheetNamedStyle = null;
				idOfFetchedSheetNamedStyle = 0L;


				this.ConditionalFormatSheetInfo.Clear();



			}

			// A whole-row clear removes row styles and row conditional formats, then widens to
			// every column so the cell stores below are cleared across those rows too. Example:
			// Clear(3, -1, 2, 0) clears row styles 3 and 4 and then the cells of rows 3 and 4 in
			// all columns.
			if (column == -1 && 0 <= row && row < this.rowCount)
			{
				RowInfo.ClearRange(row, rowCount);
				ConditionalFormatRowInfo[row] = null;
				for (int i = 0; i < rowCount; i++)
				{
					ConditionalFormatRowInfo[row + i] = null;
				}
				column = 0;
				columnCount = this.ColumnCount;
			}
			else if (row == -1 && 0 <= column && column < this.columnCount)
			{
				this.ColumnInfo.ClearRange(column, columnCount);
				ConditionalFormatColumnInfo[column] = null;
				for (int i = 0; i < columnCount; i++)
				{
					ConditionalFormatColumnInfo[column + i] = null;
				}
				row = 0;
				rowCount = this.rowCount;
			}
			if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
			{
				// ClearRange takes inclusive end coordinates, hence the - 1 on both ends.
				this.CellInfo.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
				this.ConditionalFormatCellInfo.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
				this.ParseFormats.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
			}
			// FireChanged notifies style listeners; RaiseStyleChanged also raises ModelChanged for
			// the same range.
			FireChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);

			RaiseStyleChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
			
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.Copy"]/*' />
		public virtual void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			// A whole-row copy copies row styles and row conditional formats and then widens to
			// every column; a whole-column copy mirrors this. The cell, conditional-cell and parse
			// stores are then handled by MoveRange with its last argument true, and only the
			// destination range is reported changed.
			if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
			{
				SparseArray2.CopyRange(this.RowInfo, fromRow, this.RowInfo, toRow, rowCount, true);
				fromColumn = 0;
				toColumn = 0;
				columnCount = this.ColumnCount;
				SparseArray2.CopyRange(this.ConditionalFormatRowInfo, fromRow, this.ConditionalFormatRowInfo, toRow, rowCount, true);
			}
			else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
			{
				SparseArray2.CopyRange(this.ColumnInfo, fromColumn, this.ColumnInfo, toColumn, columnCount, true);
				fromRow = 0;
				toRow = 0;
				rowCount = this.rowCount;
				SparseArray2.CopyRange(this.ConditionalFormatColumnInfo, fromColumn, this.ConditionalFormatColumnInfo, toColumn, columnCount, true);
			}
			// All four corners must be inside the sheet; otherwise only the row or column level
			// above has changed and no event is raised.
			if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
			{
				this.CellInfo.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
				this.ConditionalFormatCellInfo.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
				this.ParseFormats.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);

				FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
			}
		}

		/// <summary>
		/// Second notification channel beside FireChanged, raised for IME and character-set changes
		/// and by Clear; excluded from serialization, so subscribers are not carried across a
		/// binary round trip.
		/// </summary>
		[field: NonSerializedAttribute]
		internal event StyleModelChangedHandler ModelChanged;
		/// <summary>
		/// Raises ModelChanged when there is at least one subscriber.
		/// </summary>
		private void FireChange(CellRangeEventArgs e)
		{
			if (ModelChanged != null)
				ModelChanged(this, e);
		}

		/// <summary>
		/// Compares the character sets of two cell types; anything other than a text or combo box
		/// cell type, null included, counts as Ascii. Example: null against a combo box set to
		/// Numeric is a change, null against a text cell set to Ascii is not.
		/// </summary>
		internal static bool IsCharacterSetChanged(ICellType oldCellType, ICellType newCellType)
		{
			FarPoint.Win.Spread.CellType.CharacterSet oldCharSet = CharacterSet.Ascii;
			FarPoint.Win.Spread.CellType.CharacterSet newCharSet = CharacterSet.Ascii;

			if (newCellType is TextCellType)
			{
				newCharSet = ((TextCellType)newCellType).CharacterSet;
			}
			else if (newCellType is ComboBoxCellType)
			{
				newCharSet = ToCharacterSet(((ComboBoxCellType)newCellType).CharacterSet);
			}
			if (oldCellType is FarPoint.Win.Spread.CellType.TextCellType)
			{
				oldCharSet = ((FarPoint.Win.Spread.CellType.TextCellType)oldCellType).CharacterSet;
			}
			else if (oldCellType is FarPoint.Win.Spread.CellType.ComboBoxCellType)
			{
				oldCharSet = ToCharacterSet(((FarPoint.Win.Spread.CellType.ComboBoxCellType)oldCellType).CharacterSet);
			}
			return oldCharSet != newCharSet;
		}

		/// <summary>
		/// The character set of a combo box editor as the text cell type names it (the two enums
		/// list the same sets in another order).
		/// </summary>
		private static FarPoint.Win.Spread.CellType.CharacterSet ToCharacterSet(FarPoint.Win.ComboCharacterSet characterSet)
		{
			// Values outside the three listed map to Ascii.
			switch (characterSet)
			{
				case FarPoint.Win.ComboCharacterSet.AlphaNumeric:
					return FarPoint.Win.Spread.CellType.CharacterSet.AlphaNumeric;
				case FarPoint.Win.ComboCharacterSet.Alpha:
					return FarPoint.Win.Spread.CellType.CharacterSet.Alpha;
				case FarPoint.Win.ComboCharacterSet.Numeric:
					return FarPoint.Win.Spread.CellType.CharacterSet.Numeric;
				default:
					return FarPoint.Win.Spread.CellType.CharacterSet.Ascii;
			}
		}

		/// <summary>
		/// Raises ModelChanged when there was no old style and the new one has a non-inherited IME
		/// mode, input scope or sentence mode, when any of those three differs from the old style,
		/// or when the character set changes. A stored name is resolved to its named style first.
		/// The rowCount, columnCount and type arguments are not used; the event reports a 1x1 range
		/// at row and column.
		/// </summary>
		internal void RaiseImeChangeIfNeeded(object oldObject, StyleInfo newObject, int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type)
		{
			StyleInfo oldStyle = oldObject as StyleInfo;
			if (oldStyle == null && oldObject is string && NamedStyleStore != null)
				oldStyle = NamedStyleStore.Find((string)oldObject);
			if ((oldStyle == null && newObject != null && (newObject.ImeMode != System.Windows.Forms.ImeMode.Inherit || newObject.InputScope != InputScopeNameValue.Inherit || newObject.ImeSentenceMode != ImeSentenceMode.Inherit))
				|| (oldStyle != null && newObject != null && (oldStyle.ImeMode != newObject.ImeMode || oldStyle.InputScope != newObject.InputScope || oldStyle.ImeSentenceMode != newObject.ImeSentenceMode) || IsCharacterSetChanged(oldStyle == null ? null : oldStyle.CellType, newObject == null ? null : newObject.CellType)))
			{
				this.RaiseStyleChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);

			}
		}

		internal void RaiseStyleChanged(int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type)
		{
			FireChange(new CellRangeEventArgs(row, column, rowCount, columnCount, type));
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.Move"]/*' />
		public virtual void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			// Like Copy, except that row and column conditional formats move with their styles,
			// the cell-level stores use CopyRange, and both the source and destination ranges are
			// reported changed.
			if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
			{
				SparseArray2.MoveRange(this.RowInfo, fromRow, this.RowInfo, toRow, rowCount);
				SparseArray2.MoveRange(this.ConditionalFormatRowInfo, fromRow, this.ConditionalFormatRowInfo, toRow, rowCount);
				fromColumn = 0;
				toColumn = 0;
				columnCount = this.ColumnCount;
			}
			else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
			{
				SparseArray2.MoveRange(this.ColumnInfo, fromColumn, this.ColumnInfo, toColumn, columnCount);
				SparseArray2.MoveRange(this.ConditionalFormatColumnInfo, fromColumn, this.ConditionalFormatColumnInfo, toColumn, columnCount);
				fromRow = 0;
				toRow = 0;
				rowCount = this.rowCount;
			}
			if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
			{
				this.CellInfo.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
				this.ConditionalFormatCellInfo.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
				this.ParseFormats.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
				FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
				FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.Swap"]/*' />
		public virtual void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			// At the row or column level only the row or column styles are swapped; the cell,
			// conditional-cell and parse stores are then swapped over the widened block and both
			// ranges reported.
			if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
			{
				SparseArray2.SwapRange(this.RowInfo, fromRow, this.RowInfo, toRow, rowCount);
				fromColumn = 0;
				toColumn = 0;
				columnCount = this.ColumnCount;
			}
			else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
			{
				SparseArray2.SwapRange(this.ColumnInfo, fromColumn, this.ColumnInfo, toColumn, columnCount);
				fromRow = 0;
				toRow = 0;
				rowCount = this.rowCount;
			}
			if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
			{
				this.CellInfo.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
				this.ConditionalFormatCellInfo.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
				this.ParseFormats.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
				FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
				FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.NonEmptyColumnCount"]/*' />
		/// <value><para>Gets the count of non-empty columns in the SheetStyleModel.</para>
		/// </value>
		public override int NonEmptyColumnCount
		{
			get
			{
				// A row style spans every column, so any row style makes the count the full width;
				// otherwise it is the furthest extent among cell styles, column styles and
				// conditional cell formats. Example: extents 5, 9 and 3 give 9.
				if (this.RowInfo.PopulatedEnd > 0)
				{
					return this.columnCount;
				}
				return Math.Max(Math.Max(this.CellInfo.DataColumns, this.ColumnInfo.PopulatedEnd), this.ConditionalFormatCellInfo.DataColumns);
			}
		}
		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.NonEmptyRowCount"]/*' />
		/// <value><para>Gets the count of non-empty rows in the SheetStyleModel.</para>
		/// </value>
		public override int NonEmptyRowCount
		{
			get
			{
				// Mirror of NonEmptyColumnCount: any column style makes the count the full height,
				// otherwise the largest row extent of the three stores.
				if (this.ColumnInfo.PopulatedEnd > 0)
				{
					return this.rowCount;
				}
				return Math.Max(Math.Max(this.CellInfo.DataRows, this.RowInfo.PopulatedEnd), this.ConditionalFormatCellInfo.DataRows);
			}
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetFormulaConditionalFormat"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual bool SetFormulaConditionalFormat(int row, int column, NamedStyle style, string formula)
		{
			// A formula condition is an IsTrue comparison whose first condition is the formula
			// text.
			return this.SetConditionalFormat(row, column, style, ComparisonOperator.IsTrue, formula);
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetConditionalFormat"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string value)
		{
			return SetConditionalFormat(row, column, style, op, value, null);
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetConditionalFormat1"]/*' />
		protected internal virtual bool SetConditionalFormat(int row, int column, ConditionalFormat cf)
		{
			// t1 and t2 are the event's row and column counts. A column-level format reports every
			// row of that column, a row-level one every column of that row, a cell one a 1x1
			// range, and a sheet-level one row and column -1 with counts 1. The target collection
			// is created on first use; indices are not range-checked here.
			int t1 = 1;
			int t2 = 1;
			if (row == -1 && column == -1)
			{
				ConditionalFormatSheetInfo.Add(cf);
			}
			else if (row == -1)
			{
				if (ConditionalFormatColumnInfo[column] == null)
				{
					ConditionalFormatCollection cfs = new ConditionalFormatCollection();
					ConditionalFormatColumnInfo[column] = cfs;
				}

				((ConditionalFormatCollection)ConditionalFormatColumnInfo[column]).Add(cf);
				row = 0;
				t1 = rowCount;
			}
			else if (column == -1)
			{
				if (ConditionalFormatRowInfo[row] == null)
				{
					ConditionalFormatCollection cfs = new ConditionalFormatCollection();
					ConditionalFormatRowInfo[row] = cfs;
				}
				((ConditionalFormatCollection)ConditionalFormatRowInfo[row]).Add(cf);
				column = 0;
				t2 = columnCount;
			}
			else
			{
				if (ConditionalFormatCellInfo[row, column] == null)
				{
					ConditionalFormatCollection cfs = new ConditionalFormatCollection();
					ConditionalFormatCellInfo[row, column] = cfs;
				}

				((ConditionalFormatCollection)ConditionalFormatCellInfo[row, column]).Add(cf);
			}

			FireChanged(row, column, t1, t2, SheetStyleModelEventType.CellsUpdated);
			return true;
		}


		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetConditionalFormat3"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual bool SetConditionalFormat(int row, int column, ConditionalFormat[] conditionalFormats)
		{
			// res && short-circuits, so after a false result the remaining formats are not added;
			// the overload called here returns true or throws.
			bool res = true;
			if (conditionalFormats == null)
			{
				throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullConditionalFormat"), "conditionalFormats");
			}
			for (int i = 0; i < conditionalFormats.Length; i++)
			{
				res = res && SetConditionalFormat(row, column, conditionalFormats[i]);
			}
			return res;
		}
		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetConditionalFormats1"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual ConditionalFormatInfo[] GetConditionalFormats()
		{
			// Collects sheet, column, row and cell formats in that order, each tagged with its row
			// and column, -1 standing for the whole sheet, row or column.
			List<ConditionalFormatInfo> condFormats = new List<ConditionalFormatInfo>();

			if (this.ConditionalFormatSheetInfo != null && this.ConditionalFormatSheetInfo.Count > 0)
			{
				condFormats.Add(new ConditionalFormatInfo(-1, -1, this.ConditionalFormatSheetInfo));
			}
			if (ConditionalFormatColumnInfo.Count > 0)
			{
				int index = -1;
				for (int i = 0; i < ConditionalFormatColumnInfo.Count; i++)
				{
					ConditionalFormatCollection cfs = ConditionalFormatColumnInfo.GetNext(ref index) as ConditionalFormatCollection;
					if (cfs != null)
						condFormats.Add(new ConditionalFormatInfo(-1, index, cfs));
				}

			}
			if (ConditionalFormatRowInfo.Count > 0)
			{
				int index = -1;
				for (int i = 0; i < ConditionalFormatRowInfo.Count; i++)
				{
					ConditionalFormatCollection cfs = ConditionalFormatRowInfo.GetNext(ref index) as ConditionalFormatCollection;
					if (cfs != null)
						condFormats.Add(new ConditionalFormatInfo(index, -1, cfs));
				}
			}
			if (ConditionalFormatCellInfo.ElementCount > 0)
			{
				int rowIndex = -1;
				int columnIndex = -1;
				for (int i = 0; i < ConditionalFormatCellInfo.ElementCount; i++)
				{
					ConditionalFormat[] cfs = GetConditionalFormats(ref rowIndex, ref columnIndex, true);
					if (cfs != null)
						condFormats.Add(new ConditionalFormatInfo(rowIndex, columnIndex, cfs));
				}
			}
			return condFormats.ToArray();
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetConditionalFormat4"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string firstCondition, string lastCondition)
		{
			// IsTrue, IsFalse and IsEmpty may go without a first condition; every other operator
			// needs a non-empty one, and an empty one is reported with ArgumentNullException too.
			if ((op != ComparisonOperator.IsTrue && op != ComparisonOperator.IsFalse && op != ComparisonOperator.IsEmpty))
			{
				if (firstCondition == null)
				{
					throw new ArgumentNullException("firstCondition", SpreadResources.ResourceStrings2.GetString("RalraNo.NullParameter"));
				}
				if (firstCondition.Length == 0)
				{
					throw new ArgumentNullException("firstCondition", SpreadResources.ResourceStrings2.GetString("RalraNo.EmptyStringParameter"));
				}
			}
			ConditionalFormat cf = new ConditionalFormat(style);
			cf.ComparisonOperator = op;
			cf.FirstCondition = firstCondition;
			cf.LastCondition = lastCondition;

			return SetConditionalFormat(row, column, cf);
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.SetConditionalFormat5"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, FarPoint.CalcEngine.Expression firstCondition, FarPoint.CalcEngine.Expression lastCondition)
		{
			// Expression overload: the first expression is always required, whatever the operator.
			if (firstCondition == null)
			{
				throw new ArgumentNullException("firstCondition", SpreadResources.ResourceStrings2.GetString("RalraNo.NullParameter"));
			}

			ConditionalFormat cf = new ConditionalFormat(style);
			cf.ComparisonOperator = op;
			cf.FirstConditionExpression = firstCondition;
			cf.LastConditionExpression = lastCondition;

			return SetConditionalFormat(row, column, cf);
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetConditionalFormats2"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual ConditionalFormat[] GetConditionalFormats(int row, int column)
		{
			// -1 in either index selects the sheet, row or column collection; row or column
			// indices at or beyond the store's Length return null. The formats are returned in a
			// new array, so resizing or reordering it leaves the stored collection as it is.
			object o = null;
			if (row == -1 && column == -1)
			{
				o = this.ConditionalFormatSheetInfo;
			}
			else if (row == -1)
			{
				if (column<this.ConditionalFormatColumnInfo.Length)
					o = this.ConditionalFormatColumnInfo[column];

			}
			else if (column == -1)
			{
				if (row < this.ConditionalFormatRowInfo.Length)
					o = this.ConditionalFormatRowInfo[row];

			}
			else
			{
				o = this.ConditionalFormatCellInfo[row, column];
			}
			if (o != null)
			{

				object[] objects = ((ConditionalFormatCollection)o).ToArray();
				ConditionalFormat[] formats = new ConditionalFormat[objects.Length];
				objects.CopyTo(formats, 0);

				return formats;
			}
			return null;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetConditionalFormats13"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual ConditionalFormat[] GetConditionalFormats(ref int row, ref int column, bool findNext)
		{
			// With findNext, scans from row for the next row holding conditional cell formats and
			// returns that cell's formats, updating row and column by reference; null when no
			// later row has any. Without findNext it is a plain lookup.
			if (findNext)
			{
				int rowDataModelRowCount = this.ConditionalFormatCellInfo.RowCount;
				while (row < rowDataModelRowCount)
				{
					if (this.ConditionalFormatIsRowUsed(row))
					{
						column = this.ConditionalFormatNextNonEmptyColumnInRow(row, column);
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

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetCellConditionalFormats"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual ConditionalFormat[] GetCellConditionalFormats(ref int row, ref int column, bool findNext)
		{
			return GetConditionalFormats(ref row, ref column, findNext);
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetRowConditionalFormats"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual ConditionalFormat[] GetRowConditionalFormats(ref int row, bool findNext)
		{
			// findNext starts at row + 1, so pass -1 to get the first. Example: formats at rows 4
			// and 9 and row -1 returns row 4's formats with row set to 4; calling again returns
			// row 9's.
			if(findNext)
			{
				int count = this.ConditionalFormatRowInfo.Length;
				row++;
				while (row < count)
				{
					if (this.ConditionalFormatRowInfo[row] != null)
					{
						return GetConditionalFormats(row, -1);
					}
					row++;
				}
				return null;
			}
			return GetConditionalFormats(row, -1);
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetRowConditionalFormats"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual ConditionalFormat[] GetColumnConditionalFormats(ref int column, bool findNext)
		{
			// Same forward scan as GetRowConditionalFormats, over columns.
			if (findNext)
			{
				int count = this.ConditionalFormatColumnInfo.Length;
				column++;
				while (column < count)
				{
					if (this.ConditionalFormatColumnInfo[column] != null)
					{
						return GetConditionalFormats(-1, column);
					}
					column++;
				}
				return null;
			}

			return GetConditionalFormats(-1, column);
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.ClearConditionalFormats"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual void ClearConditionalFormats(int row, int column)
		{
			// Unlike SetConditionalFormat, no change event is raised here.
			if (row == -1 && column == -1)
			{
				ConditionalFormatSheetInfo.Clear();
			}
			else if (row == -1)
			{
				ConditionalFormatColumnInfo[column] = null;
			}
			else if (column == -1)
			{
				ConditionalFormatRowInfo[row] = null;
			}
			else
			{
				ConditionalFormatCellInfo[row, column] = null;
			}


		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.GetValidConditionalFormat"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual NamedStyle GetValidConditionalFormat(int row, int column, object value, ISheetDataModel dm)
		{
			// Evaluates one cell's conditional formats against value and returns the merged style
			// of all that match, or null. Only one scope is used: cell formats if any, else row,
			// else column, else sheet. A condition with a parsed expression is evaluated directly;
			// otherwise its text is parsed relative to the row or column it belongs to and
			// evaluated. Only a DefaultSheetDataModel can evaluate; any other model yields null.
			ConditionalFormatCollection cfs = new ConditionalFormatCollection();

			if (this.ConditionalFormatCellInfo[row, column] != null)
			{
				cfs.Add((ConditionalFormatCollection)this.ConditionalFormatCellInfo[row, column]);
			}
			else if (this.ConditionalFormatRowInfo != null && this.ConditionalFormatRowInfo[row] != null)
			{
				cfs.Add((ConditionalFormatCollection)this.ConditionalFormatRowInfo[row]);
			}
			else if (this.ConditionalFormatColumnInfo != null && this.ConditionalFormatColumnInfo[column] != null)
			{
				cfs.Add((ConditionalFormatCollection)this.ConditionalFormatColumnInfo[column]);
			}
			else if(this.ConditionalFormatSheetInfo != null 
				&& this.ConditionalFormatSheetInfo.Count>0)
			{
				cfs.Add(this.ConditionalFormatSheetInfo);
			}
			if (cfs.Count == 0)
			{
				return null;
			}

			if (dm is DefaultSheetDataModel)
			{
				DefaultSheetDataModel defDataModel = (DefaultSheetDataModel)dm;

				bool ret = false;
				int count = cfs.Count;
				NamedStyle newStyle = null;
				// suspendDepth is raised for the evaluation and lowered in finally, so an
				// exception cannot leave it raised.
				defDataModel.CalcController.suspendDepth++;
				ReferenceStyle oldStyle = defDataModel.CalcController.ReferenceNotation;

				try
				{
					for (int i = 0; i < count; i++)
					{
						try
						{
							ConditionalFormat conditionalFormat = cfs[i];
							object firstValue = null;
							object lastValue = null;
							if (conditionalFormat.FirstConditionExpression != null)
							{
								firstValue = defDataModel.EvaluateExpression(row, column, conditionalFormat.FirstConditionExpression);
							}
							else if (conditionalFormat.FirstCondition != null && conditionalFormat.FirstCondition.Length > 0)
							{
								// Conditions that came from a saved expression are parsed in R1C1
								// notation and the previous notation is restored afterwards.
								if (conditionalFormat.FirstConditionDeserializedFromExpression)
								{
									defDataModel.CalcController.ReferenceNotation = ReferenceStyle.R1C1;
								}
								try
								{
									Expression exp = null;
									// A column-level format is parsed with row -1 and a row-level
									// one with column -1, so its references are relative to that
									// row or column rather than to this cell.
									if (this.ConditionalFormatColumnInfo != null && this.ConditionalFormatColumnInfo[column] != null && ((ConditionalFormatCollection)this.ConditionalFormatColumnInfo[column]).Contains(conditionalFormat))
									{
										exp = defDataModel.ParseFormula(-1, column, conditionalFormat.FirstCondition);
									}
									else if (this.ConditionalFormatRowInfo != null && this.ConditionalFormatRowInfo[row] != null && ((ConditionalFormatCollection)this.ConditionalFormatRowInfo[row]).Contains(conditionalFormat))
									{
										exp = defDataModel.ParseFormula(row, -1, conditionalFormat.FirstCondition);
									}
									else
									{
										exp = defDataModel.ParseFormula(row, column, conditionalFormat.FirstCondition);
									}
									object tempValue = defDataModel.EvaluateExpression(row, column, exp);

									// A CalcError result falls back to comparing against the raw
									// condition text, and the expression is not cached, so the
									// text is parsed again on the next call.
									if (tempValue is CalcError)
									{
										firstValue = conditionalFormat.FirstCondition;
									}
									else
									{
										firstValue = tempValue;
										// A successful parse is cached on the format so later
										// calls skip parsing.
										conditionalFormat.FirstConditionExpression = exp;
									}
								}
								catch (ParseException)
								{
									firstValue = conditionalFormat.FirstCondition;
								}
								if (conditionalFormat.FirstConditionDeserializedFromExpression)
								{
									defDataModel.CalcController.ReferenceNotation = oldStyle;
								}
							}
							if (conditionalFormat.LastConditionExpression != null)
							{
								lastValue = defDataModel.EvaluateExpression(row, column, conditionalFormat.LastConditionExpression);
							}
							else if (conditionalFormat.LastCondition != null && conditionalFormat.LastCondition.Length > 0)
							{
								if (conditionalFormat.LastConditionDeserializedFromExpression)
								{
									defDataModel.CalcController.ReferenceNotation = ReferenceStyle.R1C1;
								}
								try
								{
									Expression exp = null;
									if (this.ConditionalFormatColumnInfo != null && this.ConditionalFormatColumnInfo[column] != null && ((ConditionalFormatCollection)this.ConditionalFormatColumnInfo[column]).Contains(conditionalFormat))
									{
										exp = defDataModel.ParseFormula(-1, column, conditionalFormat.LastCondition);
									}
									else if (this.ConditionalFormatRowInfo != null && this.ConditionalFormatRowInfo[row] != null && ((ConditionalFormatCollection)this.ConditionalFormatRowInfo[row]).Contains(conditionalFormat))
									{
										exp = defDataModel.ParseFormula(row, -1, conditionalFormat.LastCondition);
									}
									else
									{
										exp = defDataModel.ParseFormula(row, column, conditionalFormat.LastCondition);
									}

									object tempValue = defDataModel.EvaluateExpression(row, column, exp);

									if (tempValue is CalcError)
									{
										lastValue = conditionalFormat.LastCondition;
									}
									else
									{
										lastValue = tempValue;
										conditionalFormat.LastConditionExpression = exp;
									}
								}
								catch (ParseException)
								{
									lastValue = conditionalFormat.LastCondition;
								}
								if (conditionalFormat.LastConditionDeserializedFromExpression)
								{
									defDataModel.CalcController.ReferenceNotation = oldStyle;
								}
							}

							// Comparisons use the calc engine's binary operators. Between is
							// inclusive on both ends: value 5 with conditions 1 and 5 matches.
							// NotBetween matches only below the first or above the last.
							switch (conditionalFormat.ComparisonOperator)
							{
								case ComparisonOperator.Between:
									ret = (bool)BinaryOperatorInfo.GreaterThanOrEqualOperator.Evaluate(value, firstValue) && (bool)BinaryOperatorInfo.LessThanOrEqualOperator.Evaluate(value, lastValue);
									break;
								case ComparisonOperator.EqualTo:
									ret = (bool)BinaryOperatorInfo.EqualOperator.Evaluate(value, firstValue);
									break;
								case ComparisonOperator.GreaterThan:
									ret = (bool)BinaryOperatorInfo.GreaterThanOperator.Evaluate(value, firstValue);
									break;
								case ComparisonOperator.GreaterThanOrEqualTo:
									ret = (bool)BinaryOperatorInfo.GreaterThanOrEqualOperator.Evaluate(value, firstValue);
									break;
								// With no condition, IsTrue and IsFalse test the cell value
								// itself; a non-bool value throws on the cast and the catch below
								// skips this format. With a condition, a non-bool result counts as
								// no match.
								case ComparisonOperator.IsFalse:
									if (firstValue == null)
									{
										ret = !(bool)value;
									}
									else
									{
										ret = firstValue is bool ? !(bool)firstValue : false;
									}
									break;
								case ComparisonOperator.IsTrue:
									if (firstValue == null)
									{
										ret = (bool)value;
									}
									else
									{
										ret = firstValue is bool ? (bool)firstValue : false;
									}
									break;
								case ComparisonOperator.LessThan:
									ret = (bool)BinaryOperatorInfo.LessThanOperator.Evaluate(value, firstValue);
									break;
								case ComparisonOperator.LessThanOrEqualTo:
									ret = (bool)BinaryOperatorInfo.LessThanOrEqualOperator.Evaluate(value, firstValue);
									break;
								case ComparisonOperator.NotBetween:
									ret = (bool)BinaryOperatorInfo.LessThanOperator.Evaluate(value, firstValue) || (bool)BinaryOperatorInfo.GreaterThanOperator.Evaluate(value, lastValue);
									break;
								case ComparisonOperator.NotEqualTo:
									ret = (bool)BinaryOperatorInfo.NotEqualOperator.Evaluate(value, firstValue);
									break;
								case ComparisonOperator.IsEmpty:
									ret = value == null;
									break;
							}

							// The first match is cloned so the stored style stays untouched; later
							// matches are merged into that clone.
							if (ret)
							{
								if (newStyle == null)
								{
									newStyle = (NamedStyle)conditionalFormat.Style.Clone();
								}
								else
								{
									newStyle.Merge(conditionalFormat.Style);
								}
							}
						}
						catch
						{
							// Any failure in one format skips it and restores the reference
							// notation changed above.
							defDataModel.CalcController.ReferenceNotation = oldStyle;
						}
					}
				}
				finally
				{
					defDataModel.CalcController.suspendDepth--;
				}
				return newStyle;

			}
			return null;
		}

		/// <summary>
		/// Parses every stored condition text that has no expression yet, in R1C1 notation, for
		/// cells, rows, columns and the sheet. Row formats are parsed with column -1, column
		/// formats with row -1, sheet formats with both. Parse failures are swallowed and leave the
		/// text for later parsing; the previous notation is restored at the end.
		/// </summary>
		internal virtual void ParseConditionalFormulas(ISheetDataModel dm)
		{
			ReferenceStyle oldStyle = ((IExpressionSupport)dm).ReferenceStyle;					  
			((IExpressionSupport)dm).ReferenceStyle = ReferenceStyle.R1C1;
			ConditionalFormatCollection cec = null;

			//    Cell
			int sr = this.ConditionalFormatCellInfo.GetNextRowFrom(0);
			while (sr != -1 && sr < this.RowCount)
			{
				int sc = this.ConditionalFormatCellInfo.GetNextColumn(sr, 0);
				while (sc != -1 && sc < this.ColumnCount)
				{
					cec = (ConditionalFormatCollection)this.ConditionalFormatCellInfo[sr, sc];
					if (cec != null)
					{
						foreach (ConditionalFormat cfs in cec)
						{
							try
							{
								if (cfs.FirstConditionExpression == null && !string.IsNullOrEmpty(cfs.FirstCondition))
								{
									cfs.FirstConditionExpression = ((IExpressionSupport2)dm).ParseFormula(sr, sc, cfs.FirstCondition);
								}
							}
							catch
							{
							}

							try
							{
								if (cfs.LastConditionExpression == null && !string.IsNullOrEmpty(cfs.LastCondition))
								{
									cfs.LastConditionExpression = ((IExpressionSupport2)dm).ParseFormula(sr, sc, cfs.LastCondition);

								}
							}
							catch
							{
							}
						}
					}
					sc = this.ConditionalFormatCellInfo.GetNextColumnAtOrAfter(sr, sc);
				}
				sr = this.ConditionalFormatCellInfo.GetNextRow(sr);
			}

			//     Row
			int sr2 = this.ConditionalFormatRowInfo.NextIndexInclusive(0);
			while (sr2 != -1 && sr2 < this.RowCount)
			{
				cec = (ConditionalFormatCollection)this.ConditionalFormatRowInfo[sr2];
				if (cec != null)
				{
					foreach (ConditionalFormat cfs in cec)
					{
						try
						{
							if (cfs.FirstConditionExpression == null && !string.IsNullOrEmpty(cfs.FirstCondition))
							{
								cfs.FirstConditionExpression = ((IExpressionSupport2)dm).ParseFormula(sr2, -1, cfs.FirstCondition);
							}
						}
						catch
						{
						}
						try
						{
							if (cfs.LastConditionExpression == null && !string.IsNullOrEmpty(cfs.LastCondition))
							{
								cfs.LastConditionExpression = ((IExpressionSupport2)dm).ParseFormula(sr2, -1, cfs.LastCondition);
							}
						}
						catch
						{
						}
					}
				}
				sr2 = this.ConditionalFormatRowInfo.NextNonNullIndexOf(sr2);
			}

			//   Column
			int sc2 = this.ConditionalFormatColumnInfo.NextIndexInclusive(0);
			while (sc2 != -1 && sc2 < this.ColumnCount)
			{
				cec = (ConditionalFormatCollection)this.ConditionalFormatColumnInfo[sc2];
				if (cec != null)
				{
					foreach (ConditionalFormat cfs in cec)
					{
						try
						{
							if (cfs.FirstConditionExpression == null && !string.IsNullOrEmpty(cfs.FirstCondition))
							{
								cfs.FirstConditionExpression = ((IExpressionSupport2)dm).ParseFormula(-1, sc2, cfs.FirstCondition);
							}
						}
						catch
						{
						}
						try
						{
							if (cfs.LastConditionExpression == null && !string.IsNullOrEmpty(cfs.LastCondition))
							{
								cfs.LastConditionExpression = ((IExpressionSupport2)dm).ParseFormula(-1, sc2, cfs.LastCondition);

							}
						}
						catch
						{
						}
					}
				}
				sc2 = this.ConditionalFormatColumnInfo.NextNonNullIndexOf(sc2);
			}

			//    Sheetview
			cec = this.ConditionalFormatSheetInfo;
			if (cec != null)
			{
				foreach (ConditionalFormat cfs in cec)
				{

					try
					{
						if (cfs.FirstConditionExpression == null && !string.IsNullOrEmpty(cfs.FirstCondition))
						{
							cfs.FirstConditionExpression = ((IExpressionSupport2)dm).ParseFormula(-1, -1, cfs.FirstCondition);
						}
					}
					catch
					{
					}
					try
					{
						if (cfs.LastConditionExpression == null && !string.IsNullOrEmpty(cfs.LastCondition))
						{
							cfs.LastConditionExpression = ((IExpressionSupport2)dm).ParseFormula(-1, -1, cfs.LastCondition);

						}
					}
					catch
					{
					}
				}
			}
			((IExpressionSupport)dm).ReferenceStyle = oldStyle;
		}


		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.UnshareConditionalFormatCalculations"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete, Browsable(false)]
		public virtual void UnshareConditionalFormatCalculations(string SheetName, DefaultSheetDataModel dataModel)
		{
			// Removes every conditional format that ShouldKeepConditionalFormat rejects for
			// SheetName, across cells, rows, columns and the sheet. Each index advances only when
			// an entry is kept, because RemoveAt shifts later entries down.
			ConditionalFormatCollection cec = null;

			//    Cell
			int sr = this.ConditionalFormatCellInfo.GetNextRowFrom(0);
			int sc, i;
			while (sr != -1 && sr < this.rowCount)
			{
				sc = this.ConditionalFormatCellInfo.GetNextColumn(sr, 0);
				while (sc != -1 && sc < this.columnCount)
				{
					cec = (ConditionalFormatCollection)this.ConditionalFormatCellInfo[sr, sc];

					i = 0;
					while (i < cec.Count)
					{
						if (!this.ShouldKeepConditionalFormat(sr, sc, SheetName, cec[i], dataModel))
						{
							cec.RemoveAt(i);
						}
						else
						{
							i++;
						}
					}
					sc = this.ConditionalFormatCellInfo.GetNextColumnAtOrAfter(sr, sc);
				}
				sr = this.ConditionalFormatCellInfo.GetNextRow(sr);
			}

			//    Row
			int sr2 = this.ConditionalFormatRowInfo.NextIndexInclusive(0);
			int i2;
			while (sr2 != -1 && sr2 < this.rowCount)
			{
				cec = (ConditionalFormatCollection)this.ConditionalFormatRowInfo[sr2];
				i2 = 0;
				while (i2 < cec.Count)
				{
					if (!this.ShouldKeepConditionalFormat(sr2, -1, SheetName, cec[i2], dataModel))
					{
						cec.RemoveAt(i2);
					}
					else
					{
						i2++;
					}
				}
				sr2 = this.ConditionalFormatRowInfo.NextNonNullIndexOf(sr2);
			}



			//    Column
			int sc2 = this.ConditionalFormatColumnInfo.NextIndexInclusive(0);
			int i3;
			while (sc2 != -1 && sc2 < this.columnCount)
			{
				cec = (ConditionalFormatCollection)this.ConditionalFormatColumnInfo[sc2];
				i3 = 0;
				while (i3 < cec.Count)
				{
					if (!this.ShouldKeepConditionalFormat(-1, sc2, SheetName, cec[i3], dataModel))
					{
						cec.RemoveAt(i3);
					}
					else
					{
						i3++;
					}
				}
				sc2 = this.ConditionalFormatColumnInfo.NextNonNullIndexOf(sc2);
			}

			//    Sheetview
			cec = this.ConditionalFormatSheetInfo;
			int i4 = 0;
			while (i4 < cec.Count)
			{
				if (!this.ShouldKeepConditionalFormat(-1, -1, SheetName, cec[i4], dataModel))
				{
					cec.RemoveAt(i4);
				}
				else
				{
					i4++;
				}
			}



		}

		/// <summary>
		/// Rejects a format when either condition's expression, parsed now when only text is
		/// stored, is an ExternalCellExpression whose source is a DefaultSheetDataModel named
		/// sheetName. A condition text that fails to parse also rejects it. Anything else is kept.
		/// </summary>
		internal virtual bool ShouldKeepConditionalFormat(int row, int column, string sheetName, ConditionalFormat cfs, DefaultSheetDataModel dataModel)
		{
			if (cfs.FirstConditionExpression == null)
			{
				if (!string.IsNullOrEmpty(cfs.FirstCondition))
				{
					try
					{
						Expression expTemp = dataModel.ParseFormula(row, column, cfs.FirstCondition);
						if (expTemp is ExternalCellExpression)
						{
							object tempSource = ((ExternalCellExpression)expTemp as ExternalCellExpression).Source;
							if (tempSource is DefaultSheetDataModel
								&& (tempSource as DefaultSheetDataModel).Name == sheetName)
							{
								return false;
							}
						}
					}
					catch (System.Exception)
					{
						return false;
					}

				}
			}
			else if (cfs.FirstConditionExpression is ExternalCellExpression)
			{
				object tempSource = ((ExternalCellExpression)cfs.FirstConditionExpression as ExternalCellExpression).Source;
				if (tempSource is DefaultSheetDataModel
					&& (tempSource as DefaultSheetDataModel).Name == sheetName)
				{
					return false;
				}
			}

			if (cfs.LastConditionExpression == null)
			{
				if (!string.IsNullOrEmpty(cfs.LastCondition))
				{
					try
					{
						Expression expTemp = dataModel.ParseFormula(row, column, cfs.LastCondition);
						if (expTemp is ExternalCellExpression)
						{
							object tempSource = ((ExternalCellExpression)expTemp as ExternalCellExpression).Source;
							if (tempSource is DefaultSheetDataModel
							&& (tempSource as DefaultSheetDataModel).Name == sheetName)
							{
								return false;
							}
						}
					}
					catch (System.Exception)
					{
						return false;
					}
				}
			}
			else if (cfs.LastConditionExpression is ExternalCellExpression)
			{
				object tempSource = ((ExternalCellExpression)cfs.LastConditionExpression as ExternalCellExpression).Source;
				if (tempSource is DefaultSheetDataModel
				&& (tempSource as DefaultSheetDataModel).Name == sheetName)
				{
					return false;
				}
			}
			return true;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.ConditionalFormatIsRowUsed"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual bool ConditionalFormatIsRowUsed(int row)
		{
			// Only the conditional cell store is consulted; row-level conditional formats do not
			// count here.
			if (0 <= row && row < this.ConditionalFormatCellInfo.RowCount && this.ConditionalFormatCellInfo.GetRowCount(row) > 0)
			{
				return true;
			}
			return false;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.ConditionalFormatIsRowUsed"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool HaveOldConditionalFormat()
		{
			// True when any of the four conditional stores holds an entry; the row and column
			// stores are tested through PopulatedEnd.
			return ConditionalFormatSheetInfo.Count > 0 || this.ConditionalFormatCellInfo.ElementCount > 0 || this.ConditionalFormatColumnInfo.PopulatedEnd > 0 || this.ConditionalFormatRowInfo.PopulatedEnd > 0;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.ConditionalFormatNextNonEmptyColumnInRow"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual int ConditionalFormatNextNonEmptyColumnInRow(int row, int column)
		{
			if (0 <= row && row < this.ConditionalFormatCellInfo.RowCount && -1 <= column && column < this.ConditionalFormatCellInfo.ColumnCount)
			{
				return this.ConditionalFormatCellInfo.GetNextColumnAtOrAfter(row, column);
			}
			return -1;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.ConditionalFormatInvalidateCell"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual bool ConditionalFormatInvalidateCell(int row, int column)
		{
			// Only raises a change event so the cell is redrawn; nothing stored changes.
			FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
			return true;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.ConditionalFormatInvalidateRow"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual bool ConditionalFormatInvalidateRow(int row)
		{
			// Marks one whole row changed without touching any store.
			FireChanged(row, -1, 1, -1, SheetStyleModelEventType.CellsUpdated);
			return true;
		}

		/// <include file='doc\DefaultSheetStyleModel.uex' path='docs/doc[@for="DefaultSheetStyleModel.ConditionalFormatInvalidateColumn"]/*' />
		[EditorBrowsable(EditorBrowsableState.Never), Obsolete]
		public virtual bool ConditionalFormatInvalidateColumn(int column)
		{
			// Marks one whole column changed without touching any store.
			FireChanged(-1, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
			return true;
		}



		/// <summary>
		/// Sets the filter style for a specified row.
		/// </summary>
		/// <param name="row">The index of the filter row.</param>
		/// <param name="style">The filter style for the row.</param>
		/// <returns>true if the filter style was successfully set; otherwise, false.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool SetFilteredRowFormat(int row, StyleInfo style)
		{
			// Returns false while filter changes are being ignored; the row index is not
			// range-checked here.
			if (!skipFilteredRow)
			{
				this.FilteredRowFormats[row] = style;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Clears the filter row formats in the SheetStyleModel.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ClearFilterRowFormats()
		{
			if (!skipFilteredRow)
				this.FilteredRowFormats.Clear();
		}

		internal bool SuspendFilter
		{
			get
			{
				return suspendFilter;
			}
			set
			{
				suspendFilter = value;
			}
		}
		/// <summary>
		/// While suspended, a new empty array sized to rowCount is returned on each access, so
		/// composition sees no filter styles while FilteredRowFormats keeps them.
		/// </summary>
		internal SparseArray2 FilteredRowInfo
		{
			get
			{
				if (suspendFilter)
				{
					return new SparseArray2(rowCount);
				}
				else
				{
					return FilteredRowFormats;
				}
			}
		}



		#region IArraySupport
		/// <summary>
		/// Gets an array of values from the SheetStyleModel starting at the specified row and column index.
		/// </summary>
		/// <param name="row">The index of the row in the SheetStyleModel.</param>
		/// <param name="column">The index of the column in the SheetStyleModel.</param>
		/// <param name="rowCount">The number of rows the array to retrieve contains.</param>
		/// <param name="columnCount">The number of columns the array to retrieve contains.</param>
		/// <returns>An object array of values.</returns>
		public object[,] GetArray(int row, int column, int rowCount, int columnCount)
		{
			// A start outside the sheet returns null; counts are clipped to the sheet. Each
			// element is the stored StyleInfo or named style from GetDirectInfo(..., null), shared
			// with the model. Example: with 10 rows, GetArray(8, 0, 5, 1) returns a 2x1 array.
			object[,] ret = null;

			if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
			{
				if (row + rowCount > this.RowCount)
				{
					rowCount = this.RowCount - row;
				}
				if (column + columnCount > this.ColumnCount)
				{
					columnCount = this.ColumnCount - column;
				}
				ret = new object[rowCount, columnCount];

				for (int y = row; y < row + rowCount; y++)
				{
					for (int x = column; x < column + columnCount; x++)
					{
						ret[y - row, x - column] = GetDirectInfo(y, x, null);
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Sets a dimensional array of values into the SheetStyleModel.
		/// </summary>
		/// <param name="row">The index of the row into which to set the array of values.</param>
		/// <param name="column">The index of the column into which to set the array of values.</param>
		/// <param name="value">The array to set in the model.</param>
		public void SetArray(int row, int column, object[,] value)
		{
			// Each element goes through SetDirectInfo, so per-cell events fire and then one event
			// covers the written block. Elements must be StyleInfo or null; other types throw
			// InvalidCastException. The array's own lower bounds are honored and writing stops at
			// the sheet edge. Example: a 3x3 array at row rowCount - 2 writes two rows.
			if (value != null && 0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
			{
				int r2 = value.GetLowerBound(0);
				int rb2 = value.GetUpperBound(0);

				int c2, cb2;
				int r;
				for (r = row; r < this.RowCount && r2 <= rb2; r++, r2++)
				{
					c2 = value.GetLowerBound(1);
					cb2 = value.GetUpperBound(1);
					int c;
					for (c = column; c < this.ColumnCount && c2 <= cb2; c++, c2++)
					{
						this.SetDirectInfo(r, c, (StyleInfo)value[r2, c2]);
					}
				}
				int rowCount2 = Math.Min(this.RowCount - row, value.GetLength(0));
				int columnCount2 = Math.Min(this.ColumnCount - column, value.GetLength(1));
				FireChanged(row, column, rowCount2, columnCount2, SheetStyleModelEventType.CellsUpdated);
			}
		}
		#endregion IArraySupport


		/// <summary>
		/// Converts an incoming style into its stored form: null and an empty string clear the
		/// slot, a NamedStyle with a name is kept as that name so edits to the named style show
		/// through, and any other StyleInfo, an unnamed NamedStyle included, is kept as a new copy.
		/// Returns that copy, or null in the other cases.
		/// </summary>
		private StyleInfo StoreStyle(object o, int r, int c)
		{
			StyleInfo tempInfo = null;

			if (o == null)
			{
				this.SetStyleObject(r, c, null);
				return null;
			}

			if (o is string)
			{
				string tempOriginalName = (string)o;
				this.SetStyleObject(r, c, tempOriginalName.Length > 0 ? tempOriginalName : null);
			}
			else if (o is NamedStyle && ((NamedStyle)o).Name.Length > 0)
			{
				NamedStyle temp = (NamedStyle)o;
				this.SetStyleObject(r, c, temp.Name);
			}
			else if (o is StyleInfo)
			{
				tempInfo = new StyleInfo((StyleInfo)o);
				this.SetStyleObject(r, c, tempInfo);
			}

			return tempInfo;
		}

		/// <summary>
		/// Addressing shared with SetStyleObject: both indices in range is a cell, column -1 a row,
		/// row -1 a column, both -1 the sheet, column -2 alternating slot r; any other pair reads
		/// as null.
		/// </summary>
		private object GetStyleObject(int r, int c)
		{
			object o = null;

			if (0 <= r && r < this.rowCount && 0 <= c && c < this.columnCount)
			{
				o = this.CellInfo[r, c];
			}
			else if (0 <= r && r < this.rowCount && c == -1)
			{
				o = this.RowInfo[r];
			}
			else if (r == -1 && 0 <= c && c < this.columnCount)
			{
				o = this.ColumnInfo[c];
			}
			else if (r == -1 && c == -1)
			{
				o = this.SheetLevelInfo;
			}
			else if (c == -2 && 0 <= r && r < this.alternatingCount)
			{
				o = this.alternatingInfo[r];
			}
			return o;
		}
		/// <summary>
		/// Out-of-range addresses are ignored without an error.
		/// </summary>
		private void SetStyleObject(int r, int c, object o)
		{
			if (0 <= r && r < this.rowCount && 0 <= c && c < this.columnCount)
			{
				this.CellInfo[r, c] = o;
			}
			else if (c == -1 && 0 <= r && r < this.rowCount)
			{
				this.RowInfo[r] = o;
			}
			else if (r == -1 && 0 <= c && c < this.columnCount)
			{
				this.ColumnInfo[c] = o;
			}
			else if (r == -1 && c == -1)
			{
				this.SheetLevelInfo = o;
				// Changing the sheet style invalidates the cached sheet composite.
				fetchedSheetNamedStyle = null;
				idOfFetchedSheetNamedStyle = 0L;
			}
			else if (c == -2 && 0 <= r && r < this.alternatingCount)
			{
				this.alternatingInfo[r] = o;
			}
		}

		/// <summary>
		/// Re-raises the parent's change with the same range and type so listeners of this model
		/// refresh too.
		/// </summary>
		private void onParentModelChanged(object sender, SheetStyleModelEventArgs e)
		{
			this.FireChanged(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
		}


		/// <summary>
		/// Replaces the cell store without resizing or raising events; other members index it with
		/// rowCount and columnCount.
		/// </summary>
		internal virtual void SetInnerDataStore(SparseMatrix o)
		{
			this.CellInfo = o;
		}


		#region sheetviewnew

		bool ICellStyleQuery.HasCellGotDirectStyle(int row, int column)
		{
			return this.CellInfo[row, column] != null;
		}

		bool ICellStyleQuery.HasAnyCellInColumnGotDirectStyle(int column)
		{
			// True when the cell store reports any populated cell in that column.
			return this.CellInfo.GetColumnCount(column) > 0;
		}

		bool ICellStyleQuery.HasAnyCellInRowGotDirectStyle(int row)
		{
			return this.CellInfo.GetRowCount(row) > 0;
		}

		bool ICellStyleQuery.HasColumnGotColumnStyle(int column)
		{
			return this.ColumnInfo[column] != null;
		}

		bool ICellStyleQuery.HasRowGotRowStyle(int row)
		{
			return RowInfo[row] != null;
		}
		/// <summary>
		/// Delegates to the cell store's sorted walk; iSortedListIndex carries the position between
		/// calls.
		/// </summary>
		int ICellStyleQuery.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> list, ref int iSortedListIndex)
		{
			return this.CellInfo.GetRowColumns(row, list, ref iSortedListIndex);
		}

		int ICellStyleQuery.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> list, ref int iSortedListIndex)
		{
			return this.CellInfo.GetRowColumnsFromEnd(row, list, ref iSortedListIndex);
		}

		/// <summary>
		/// Returns the composite StyleInfo object of the sheet, its parent and the alternating row.
		/// </summary>
		/// <param name="row">the index of the row.</param>
		/// <param name="column">the index of the column.</param>
		/// <param name="altRowIndex">the index of the alternate row.</param>
		/// <param name="destInfo">The destination StyleInfo object that describes the style of the specified cell.</param>
		/// <returns>The StyleInfo object.</returns>
		StyleInfo ISheetStyleModelTableSupport.GetLowerCompositeStyleInfo(int row, int column, int altRowIndex, StyleInfo destInfo)
		{
			// Lower half of a composite, alternating styles included.
			return GetLowerCompositeStyleInfo(row, column, altRowIndex, destInfo, false);
		}

		/// <summary>
		/// First half of GetCompositeInfo: parent, sheet style with the same cache, and alternating
		/// style. Applying GetHigherCompositeStyleInfo to the same destInfo afterwards gives the
		/// column, row, cell and filter layers, so a caller can insert its own layer in between.
		/// </summary>
		private StyleInfo GetLowerCompositeStyleInfo(int row, int column, int altRowIndex, StyleInfo destInfo, bool ignoreAlternateRow)
		{
			if (row < -1 || row >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (rowCount - 1).ToString()));
			}
			if (column < -1 || column >= columnCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (columnCount - 1).ToString()));
			}
			if (altRowIndex < -1 || altRowIndex >= alternatingCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidAltIndex")
					, altRowIndex.ToString()
					, (alternatingCount - 1).ToString()));
			}

			bool isCachedNamedStyleValid = fetchedSheetNamedStyle != null && idOfFetchedSheetNamedStyle == NamedStyleCollection.ChangeCount;

			if (parent != null)
			{
				if (parent.AltRowCount == 0)
				{
					destInfo = parent.GetCompositeInfo(row, column, 0, destInfo);
				}
				else
				{
					destInfo = parent.GetCompositeInfo(row, column, altRowIndex % parent.AltRowCount, destInfo);
				}
			}
			else if (destInfo == null)
			{
				destInfo = new StyleInfo();
			}
			else if (!destInfo.IsEmpty)
			{
				destInfo.Reset();
			}
			if (isCachedNamedStyleValid)
			{
				destInfo.CopyFrom(fetchedSheetNamedStyle);
			}
			else
			{
				// Reads SheetLevelInfo directly, where GetCompositeInfo goes through SheetInfo().
				NamedStyles.ComposeStyle(SheetLevelInfo, destInfo, composeBuffer);
				fetchedSheetNamedStyle = destInfo.Clone();
				idOfFetchedSheetNamedStyle = NamedStyleCollection.ChangeCount;
			}
			if (!ignoreAlternateRow && 0 <= altRowIndex && altRowIndex < alternatingCount && alternatingInfo.Count > 0)
			{
				NamedStyleStore.ComposeStyle(alternatingInfo[altRowIndex], destInfo, composeBuffer);
			}

			return destInfo;
		}

		/// <summary>
		/// Returns a composite StyleInfo object from the indexed cell.
		/// </summary>
		/// <param name="row">the index of the row.</param>
		/// <param name="column">the index of the column.</param>
		/// <param name="altRowIndex">the index of the alternate row.</param>
		/// <param name="destInfo">The destination StyleInfo object that describes the style of the specified cell.</param>
		/// <returns>The StyleInfo object.</returns>
		StyleInfo ISheetStyleModelTableSupport.GetHigherCompositeStyleInfo(int row, int column, int altRowIndex, StyleInfo destInfo)
		{
			// Upper half of a composite for the same cell.
			return GetHigherCompositeStyleInfo(row, column, altRowIndex, destInfo, false);
		}

		/// <summary>
		/// Second half of a composite: column, row, cell and filtered-row styles plus the parse
		/// format. It does not reset destInfo, so it expects the result of the lower half or a
		/// fresh StyleInfo; altRowIndex and ignoreAlternateRow are not used.
		/// </summary>
		private StyleInfo GetHigherCompositeStyleInfo(int row, int column, int altRowIndex, StyleInfo destInfo, bool ignoreAlternateRow)
		{
			bool rowInSideSheet = 0 <= row && row < rowCount;
			bool columnInSideSheet = 0 <= column && column < columnCount;

			if (destInfo == null)
			{
				destInfo = new StyleInfo();
			}

			if (columnInSideSheet && this.ColumnInfo.Count > 0)
			{
				NamedStyleStore.ComposeStyle(this.ColumnInfo[column], destInfo, composeBuffer);
			}

			if (rowInSideSheet && RowInfo.Count > 0)
			{
				NamedStyleStore.ComposeStyle(RowInfo[row], destInfo, composeBuffer);
			}

			if (rowInSideSheet && 0 <= column && column < columnCount && this.CellInfo.ElementCount > 0)
			{
				NamedStyleStore.ComposeStyle(CellInfo[row, column], destInfo, composeBuffer);
			}

			if (rowInSideSheet && FilteredRowInfo.Count > 0)
			{
				NamedStyleStore.ComposeStyle(this.FilteredRowInfo[row], destInfo, composeBuffer);
			}

			if (rowInSideSheet && columnInSideSheet)
			{
				if (destInfo.CellType is IParseFormatSupport || destInfo.Renderer is IParseFormatSupport || destInfo.Formatter is IParseFormatSupport || destInfo.Editor is IParseFormatSupport)
				{
					string parseFormatString = string.Empty;
					IFormatProvider parseFormatProvider = null;
					GetParseFormat(row, column, ref parseFormatString, ref parseFormatProvider);

					if (destInfo.CellType is IParseFormatSupport)
					{
						((IParseFormatSupport)destInfo.CellType).SetParseFormat(row, column, parseFormatString, parseFormatProvider);
					}
					else
					{
						if (destInfo.Renderer is IParseFormatSupport)
						{
							((IParseFormatSupport)destInfo.Renderer).SetParseFormat(row, column, parseFormatString, parseFormatProvider);
						}
						if (destInfo.Editor is IParseFormatSupport)
						{
							((IParseFormatSupport)destInfo.Editor).SetParseFormat(row, column, parseFormatString, parseFormatProvider);
						}
						if (destInfo.Formatter is IParseFormatSupport)
						{
							((IParseFormatSupport)destInfo.Formatter).SetParseFormat(row, column, parseFormatString, parseFormatProvider);
						}
					}
				}
			}
			return destInfo;
		}

		#endregion



		/// <summary>
		/// Removes the filter row style of the specified row
		/// </summary>
		/// <param name="rowIndex">An index of the filter row.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void RemoveFilterRowFormats(int rowIndex)
		{
			// Skipped while filter changes are being ignored; the row index is not range-checked
			// here.
			if (!skipFilteredRow)
				this.FilteredRowFormats[rowIndex] = null;
		}


		#region IFilteredRowSupport3  avoid nest filter

		/// <summary>
		/// For service use only.
		/// </summary>
		void IFilteredRowSupport3.IgnoreFilterInfoChanging()
		{
			// Until ResumeFilterInfoChanging is called, row inserts and removals and filter style
			// writes leave FilteredRowFormats as it is.
			this.skipFilteredRow = true;
		}


		/// <summary>
		/// For service use only.
		/// </summary>
		void IFilteredRowSupport3.ResumeFilterInfoChanging()
		{
			this.skipFilteredRow = false;
		}

		/// <summary>
		/// With includeFilteredRow false the parse-format store is searched too and the nearer row
		/// wins; with true only cell styles and conditional cell formats count.
		/// </summary>
		internal int NextNonEmptyRowOrFormat(int row, bool includeFilteredRow)
		{
			int temp1 = NextNonEmptyRow(row);
			if (!includeFilteredRow)
			{
				int temp2 = this.ParseFormats.GetNextRow(row);
				if (temp1 == -1)
					return temp2;
				if (temp2 == -1)
					return temp1;
				return Math.Min(temp1, temp2);
			}
			return temp1;
		}

		/// <summary>
		/// Column counterpart of NextNonEmptyRowOrFormat, merging with parse-format columns when
		/// includeFilteredRow is false.
		/// </summary>
		private int NextNonEmptyColumnOrFormat(int row, int column, bool includeFilteredRow)
		{
			int temp1 = NextNonEmptyColumnInRow(row, column);
			if (!includeFilteredRow)
			{
				int temp2 = this.ParseFormats.GetNextColumnAtOrAfter(row, column);
				if (temp1 == -1)
					return temp2;
				if (temp2 == -1)
					return temp1;
				return Math.Min(temp1, temp2);
			}
			return temp1;
		}

		internal StyleEnumerator EnumStyle
		{
			get
			{
				return new StyleEnumerator(this);
			}
		}
		#endregion IFilteredRowSupport3

		/// <summary>
		/// Stored boxed in ParseFormats; serializable so binary saves keep the format string and
		/// provider.
		/// </summary>
		[Serializable]
		internal struct ParseFormatEntry
		{
			public string FormatString;
			public IFormatProvider FormatProvider;

			public ParseFormatEntry(string formatString, IFormatProvider formatProvider)
			{
				this.FormatString = formatString;
				this.FormatProvider = formatProvider;
			}
			public ParseFormatEntry(ParseFormatEntry other)
			{
				this.FormatString = other.FormatString;
				this.FormatProvider = other.FormatProvider;
			}
		}


		/// <summary>
		/// Cursor over positions that carry styles or parse formats; NextRow and NextColumnInRow
		/// also record their result as the current position.
		/// </summary>
		internal class StyleEnumerator : ICursorPosition
		{
			private DefaultSheetStyleModel styleModel;
			private int currentRow;
			private int currentColumn;

			public StyleEnumerator(DefaultSheetStyleModel styleModel)
			{
				if (styleModel == null)
				{
					throw new ArgumentNullException("styleModel");
				}
				this.styleModel = styleModel;
			}

			int ICursorPosition.NextRow(int row)
			{
				// Parse formats are included, so a cell with only a parse format is still visited.
				int temp = this.styleModel.NextNonEmptyRowOrFormat(row, false);
				this.currentRow = temp;
				return temp;
			}

			int ICursorPosition.NextColumnInRow(int row, int column)
			{
				int temp = this.styleModel.NextNonEmptyColumnOrFormat(row, column, false);
				this.currentColumn = temp;
				return temp;
			}

			int ICursorPosition.CurrentRow
			{
				get
				{
					return this.currentRow;
				}
				set
				{
					this.currentRow = value;
				}
			}

			int ICursorPosition.CurrentColumn
			{
				get
				{
					return this.currentColumn;
				}
				set
				{
					this.currentColumn = value;
				}
			}

			internal int NextRowWithStyle(int row)
			{
				int temp1 = this.styleModel.ConditionalFormatCellInfo.GetNextRow(row);
				int temp2 = this.styleModel.ParseFormats.GetNextRow(row);
				if (temp1 == -1)
					return temp2;
				if (temp2 > -1)
					return Math.Min(temp2, temp1);
				return -1;
			}

			internal int NextColumnWithStyle(int row, int column)
			{
				int temp1 = this.styleModel.ConditionalFormatCellInfo.GetNextColumnAtOrAfter(row, column);
				int temp2 = this.styleModel.ParseFormats.GetNextColumnAtOrAfter(row, column);
				if (temp1 == -1)
					return temp2;
				if (temp2 > -1)
					return Math.Min(temp2, temp1);
				return -1;
			}
		}


		internal delegate void StyleModelChangedHandler(object sender, CellRangeEventArgs e);

	}

}
