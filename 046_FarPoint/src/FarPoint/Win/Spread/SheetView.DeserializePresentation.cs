/*
 * Restores a sheet's presentation from XML by walking one reader node by node between BeginInit
 * and EndInit: skin, grid lines, axis, span and style models, page breaks, view index arrays,
 * notes, filter bar, charts, conditional formatting and table views. Flags record which container
 * element is open, so a name such as RowHeader becomes a span or a style model depending on where
 * it sits. After the loop, defaults are built for each model the XML did not supply, backed by the
 * worksheet when the data model is a WorksheetDataModel. A second helper reloads formulas with the
 * calculation engine switched to R1C1 for the duration of the call.
 */
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SheetView : System.ComponentModel.Component, 
		FarPoint.Win.ISerializeSupport, 
		FarPoint.Win.Spread.ISerializeSettings, 
		FarPoint.Win.Spread.ISerializeStyles, 
		FarPoint.Win.Spread.ISerializeData, 
		FarPoint.Win.Spread.ISerializePresentation2, 
		FarPoint.Win.Spread.ISerializePresentation, 
		System.Runtime.Serialization.ISerializable, 
		System.Runtime.Serialization.IDeserializationCallback, 
		System.ComponentModel.ISupportInitialize, 
		FarPoint.Win.Spread.IFilterSupport, 
		FarPoint.Win.Spread.ISerializeDrawing, 
		System.ICloneable, 
		FarPoint.Win.Spread.IRangeGroupSupport, 
		System.IDisposable, 
		FarPoint.Win.ISerializeSupport3, 
		FarPoint.Win.Spread.ISerializeStyles2, 
		global::IImportState,
		System.ComponentModel.ICustomTypeDescriptor
	{
		/// <summary>
		/// Returns true when the element is empty or the reader runs out of nodes, and false only
		/// when a TableView entry fails to deserialize; the loop breaks only when Read returns
		/// false, so it consumes everything the reader has left, not just the presentation element.
		/// </summary>
		bool FarPoint.Win.Spread.ISerializePresentation.Deserialize(System.Xml.XmlNodeReader reader)
		{
			// When a nested deserializer has already moved the reader, readNext is set to false so
			// the next pass examines the reader's current node instead of calling Read and
			// skipping it.
			bool readNext = true;
			// These four flags, together with inTableViews, track the open container element and
			// are cleared by the matching end elements near the bottom of the loop.
			bool inGridLines = false;
			bool inAxisModels = false;
			bool inSpanModels = false;
			bool inStyleModels = false;
			// Each has* flag records that the XML supplied a model, so the fallback code after the
			// loop leaves that model alone.
			bool hasRowAxis = false;
			bool hasColumnAxis = false;
			bool hasRowHeaderColumnAxis = false;
			bool hasColumnHeaderRowAxis = false;
			bool hasColumnFooterRowAxis = false;
			bool hasStyleModel = false;
			bool hasRowHeaderStyle = false;
			bool hasColumnHeaderStyle = false;
			bool hasColumnFooterStyle = false;
			bool hasSheetCornerStyle = false;
			bool hasFooterCornerStyle = false;
			bool hasFilterBarHeaderStyle = false;
			// Set when FilterBarHeaderStyle is present but empty with no attributes, or marked
			// with a default attribute; after the loop it selects BindAuxStyle instead of copying
			// the row header style.
			bool defaultFilterBarHeaderStyle = false;

			// An empty element returns before BeginInit, so the sheet is left completely
			// unchanged.
			if (((System.Xml.XmlReader)reader).IsEmptyElement)
			{
				return true;
			}

			// Nested deserializers reading through this reader type can fetch the sheet's
			// worksheet under the key "worksheet".
			if (reader is RalraNoXmlNodeReader)
			{
				RalraNoXmlNodeReader spreadReader = reader as RalraNoXmlNodeReader;
				spreadReader.SetContextData("worksheet", worksheet);
			}

			object obj;
			bool inTableViews = false;
			// Table ranges are cleared first, so only the TableView entries in this XML remain
			// afterwards.
			TableRanges.Clear();
			((System.ComponentModel.ISupportInitialize)this).BeginInit();

			// The deserializing flag is cleared together with EndInit after the loop, and also on
			// the early return false, which first drops the table ranges already read.
			deserializing = true;
			// Each pass handles one node: start elements either open a section, deserialize a
			// child object, or are ignored; end elements only close sections.
			while (true)
			{
				if (readNext) {
					if (!((System.Xml.XmlReader)reader).Read()) {
						break;
					}
				} else {
					readNext = true;
				}

				if (((System.Xml.XmlReader)reader).NodeType == System.Xml.XmlNodeType.Element) {
					if (((System.Xml.XmlReader)reader).Name.Equals("ActiveSkin")) {
						obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(SheetSkin));
						if (obj != null) {
							// VisualStyles and ColumnFooterVisible are captured before the skin is
							// assigned and written back after the replay below, so neither the
							// skin nor the replayed values change them.
							FarPoint.Win.VisualStyles visualStyles = VisualStyles;
							bool footerVisible = this.ColumnFooterVisible;
							activeSkin = (SheetSkin)obj;
							// Only four keys from PropertyValues are reapplied after the skin; any
							// other key in the collection is ignored here.
							foreach (string key in PropertyValues.Keys) {
								if (key.Equals("GrayAreaBackColor")) {
									this.GrayAreaBackColor =(System.Drawing.Color)PropertyValues[key];
								} else if (key.Equals("ColumnHeaderVisible")) {
									ColumnHeaderVisible = (bool)PropertyValues[key];
								} else if (key.Equals("RowHeaderVisible")) {
									this.RowHeaderVisible = (bool)PropertyValues[key];
								} else if (key.Equals("AutoFilterMode")) {
									this.AutoFilterMode = (FarPoint.Win.Spread.AutoFilterMode)PropertyValues[key];
								}
							}
							VisualStyles = visualStyles;
							this.ColumnFooterVisible = footerVisible;
						}
						readNext = false;
						continue;
					}

					// Opening GridLines switches matching to grid-line names only, until the
					// matching end element clears the flag.
					if (((System.Xml.XmlReader)reader).Name.Equals("GridLines")) {
						inGridLines = true;
						continue;
					}

					// While inside GridLines, an element whose name matches none of these branches
					// is passed over and the loop simply reads on.
					if (inGridLines) {
						if (((System.Xml.XmlReader)reader).Name.Equals("CornerHorizontal")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								SheetCornerHorizontalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("CornerVertical")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.SheetCornerVerticalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("FooterCornerHorizontal")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.ColumnFooterSheetCornerHorizontalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("FooterCornerVertical")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.ColumnFooterSheetCornerVerticalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("ColumnHeaderHorizontal")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.ColumnHeaderHorizontalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("ColumnHeaderVertical")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.ColumnHeaderVerticalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("FilterBarVertical")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.FilterBarVerticalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("FilterBarHorizontal")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.FilterBarHorizontalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("FilterBarHeaderVertical")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.FilterBarHeaderVerticalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("FilterBarHeaderHorizontal")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.FilterBarHeaderHorizontalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("ColumnFooterHorizontal")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.ColumnFooterHorizontalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("ColumnFooterVertical")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.ColumnFooterVerticalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("RowHeaderHorizontal")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.RowHeaderHorizontalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("RowHeaderVertical")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.RowHeaderVerticalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("Horizontal")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.HorizontalGridLine = (GridLine)obj;
							}
							readNext = false;
						} else if (((System.Xml.XmlReader)reader).Name.Equals("Vertical")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(GridLine));
							if (obj != null) {
								this.VerticalGridLine = (GridLine)obj;
							}
							readNext = false;
							continue;
						}
					} else {
						// Outside GridLines, section openers are tested before the names they
						// qualify, so RowHeader, ColumnHeader, ColumnFooter, SheetCorner and
						// DataArea are routed by whichever of SpanModels or StyleModels is open.
						if (((System.Xml.XmlReader)reader).Name.Equals("AxisModels")) {
							inAxisModels = true;
							continue;
						}
						// ReadPageBreaks is called with true for row breaks and false for column
						// breaks; readNext stays true, so the loop calls Read on the next pass.
						if (((System.Xml.XmlReader)reader).Name.Equals("rowBreaks")) {
							ReadPageBreaks(reader, true);
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("colBreaks")) {
							ReadPageBreaks(reader, false);
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("svRowIndexes")) {
							// The result goes through an as cast and is assigned even when it is
							// null, unlike the grid-line branches, which keep the current value on
							// null.
							this.RowIndexes = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(global::SparseArray2)) as global::SparseArray2;
							readNext = false;
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("svColumnIndexes")) {
							this.ColumnIndexes = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(global::SparseArray2)) as global::SparseArray2;
							readNext = false;
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("svRowViewIndexes")) {
							this.RowViewIndexes = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(global::SparseArray2)) as global::SparseArray2;
							readNext = false;
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("svColumnViewIndexes")) {
							this.ColumnViewIndexes = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(global::SparseArray2)) as global::SparseArray2;
							readNext = false;
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("SpanModels")) {
							inSpanModels = true;
							continue;
						}

						if (((System.Xml.XmlReader)reader).Name.Equals("StyleModels")) {
							inStyleModels = true;
							continue;
						}

						// Axis names are recognised only inside AxisModels; the same names
						// elsewhere fall through unhandled.
						if (inAxisModels && ((System.Xml.XmlReader)reader).Name.Equals("Row")) {
							// The injector gives the deserialized axis model the sheet's
							// worksheet; the data row axis gets no Side, while the header axes
							// below pass Side2 for the row header column, Side0 for the column
							// header row and Side1 for the column footer row.
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetAxisModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::AxisModelInjector(worksheet));
							if (obj != null) {
								RowAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)obj;
								// Setting hasRowAxis stops the fallback from creating a default
								// row axis; if deserialization yields null the flag stays false
								// and the default can still be built.
								hasRowAxis = true;
							}
							readNext = false;
							continue;
						}
						if (inAxisModels && ((System.Xml.XmlReader)reader).Name.Equals("Column")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetAxisModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::AxisModelInjector(worksheet));

							if (obj != null) {
								this.ColumnAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)obj;
								hasColumnAxis = true;
							}
							readNext = false;
							continue;
						}
						if (inAxisModels && ((System.Xml.XmlReader)reader).Name.Equals("RowHeaderColumn")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetAxisModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::AxisModelInjector(worksheet, global::Side.Side2));

							if (obj != null) {
								this.RowHeaderColumnAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)obj;
								hasRowHeaderColumnAxis = true;
							}
							readNext = false;
							continue;
						}
						if (inAxisModels && ((System.Xml.XmlReader)reader).Name.Equals("ColumnHeaderRow")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetAxisModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::AxisModelInjector(worksheet, global::Side.Side0));

							if (obj != null) {
								ColumnHeaderRowAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)obj;
								hasColumnHeaderRowAxis = true;
							}
							readNext = false;
							continue;
						}
						if (inAxisModels && ((System.Xml.XmlReader)reader).Name.Equals("ColumnFooterRow")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetAxisModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::AxisModelInjector(worksheet, global::Side.Side1));
							if (obj != null) {
								ColumnFooterRowAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)obj;
								hasColumnFooterRowAxis = true;
							}
							readNext = false;
							continue;
						}
						// If RowHeader appears outside both SpanModels and StyleModels, neither
						// inner branch runs and the element is ignored.
						if (((System.Xml.XmlReader)reader).Name.Equals("RowHeader")) {
							if (inSpanModels) {
								// Span injectors use the same Side mapping as the axis and style
								// injectors: Side2 for the row header, Side0 for the column
								// header, Side1 for the column footer.
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader,
									typeof(FarPoint.Win.Spread.Model.ISheetSpanModel),
									typeof(FarPoint.Win.ISerializeSupport),
									System.Reflection.Assembly.GetExecutingAssembly(),
									null,
									new global::SpanModelDeserializeInjector(worksheet, global::Side.Side2));
								if (obj != null) {
									RowHeaderSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)obj;
								}
								readNext = false;
								continue;
							} else if (inStyleModels) {
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetStyleModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::SheetStyleInjector(worksheet, global::Side.Side2));

								if (obj != null) {
									RowHeaderStyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)obj;
									hasRowHeaderStyle = true;
								}
								readNext = false;
								continue;
							}
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("ColumnHeader")) {
							if (inSpanModels) {
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetSpanModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::SpanModelDeserializeInjector(worksheet, global::Side.Side0));

								if (obj != null) {
									this.ColumnHeaderSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)obj;
								}
								readNext = false;
								continue;
							} else if (inStyleModels) {
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetStyleModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::SheetStyleInjector(worksheet, global::Side.Side0));

								if (obj != null) {
									ColumnHeaderStyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)obj;
									hasColumnHeaderStyle = true;
								}
								readNext = false;
								continue;
							}
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("ColumnFooter")) {
							if (inSpanModels) {
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetSpanModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::SpanModelDeserializeInjector(worksheet, global::Side.Side1));

								if (obj != null) {
									ColumnFooterSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)obj;
								}
								readNext = false;
								continue;
							} else if (inStyleModels) {
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetStyleModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::SheetStyleInjector(worksheet, global::Side.Side1));

								if (obj != null) {
									ColumnFooterStyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)obj;
									hasColumnFooterStyle = true;
								}
								readNext = false;
								continue;
							}
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("SheetCorner")) {
							if (inSpanModels) {
								// The sheet corner span model uses the plain overload, with no
								// interface type, assembly or injector.
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader,
									typeof(FarPoint.Win.Spread.Model.ISheetSpanModel));
								if (obj != null) {
									SheetCornerSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)obj;
								}
								readNext = false;
								continue;
							} else if (inStyleModels) {
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader,
									typeof(FarPoint.Win.Spread.Model.ISheetStyleModel));
								if (obj != null) {
									// The parent the deserialized model already holds is captured
									// before the SheetCornerStyleModel setter runs and written
									// back afterwards, so the model keeps that parent whatever the
									// setter assigns; BindCornerStyle runs only for models that
									// expose a parent.
									FarPoint.Win.Spread.Model.ISheetStyleModel parentModel = null;
									FarPoint.Win.Spread.Model.IParentStyleModelSupport parentSupport = obj as FarPoint.Win.Spread.Model.IParentStyleModelSupport;
									if (parentSupport != null) {
										parentModel = parentSupport.Parent;
									}
									SheetCornerStyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)obj;
									if (parentSupport != null) {
										parentSupport.Parent = parentModel;
										BindCornerStyle();
									}
									hasSheetCornerStyle = true;
								}
								readNext = false;
								continue;
							}
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("DataArea")) {
							if (inSpanModels) {
								// The data area span model, like the sheet corner one, is
								// deserialized without an injector, while the data area style
								// model below gets a SheetStyleInjector with no Side.
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
									reader,
									typeof(FarPoint.Win.Spread.Model.ISheetSpanModel));
								if (obj != null) {
									SpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)obj;
								}
								readNext = false;
								continue;
							} else if (inStyleModels) {
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(
								reader,
								typeof(FarPoint.Win.Spread.Model.ISheetStyleModel),
								typeof(FarPoint.Win.ISerializeSupport),
								System.Reflection.Assembly.GetExecutingAssembly(),
								null,
								new global::SheetStyleInjector(worksheet));
								if (obj != null) {
									StyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)obj;
									hasStyleModel = true;
								}
								readNext = false;
								continue;
							}
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("SheetCornerStyle")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader,
								typeof(FarPoint.Win.Spread.StyleInfo));
							if (obj != null) {
								this.SheetCornerStyle = (FarPoint.Win.Spread.StyleInfo)obj;
							}
							readNext = false;
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("ColumnFooterSheetCornerStyle")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader,
								typeof(FarPoint.Win.Spread.StyleInfo));
							if (obj != null) {
								this.ColumnFooterSheetCornerStyle = (FarPoint.Win.Spread.StyleInfo)obj;
								// Only the footer corner style sets a flag; when it is missing,
								// the fallback clones the sheet corner style into it.
								hasFooterCornerStyle = true;
							}
							readNext = false;
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("GroupInfos")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader,
								typeof(FarPoint.Win.Spread.GroupInfoCollection));
							if (obj != null) {
								GroupInfos2 = obj as FarPoint.Win.Spread.GroupInfoCollection;
							}
							readNext = false;
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("Notes")) {
							// Existing notes are cleared first so the XML replaces them; every
							// deserialized note is then given this sheet, and the foreach cast
							// requires each contained object to be a CellNote.
							NotesContainer.ContainedObjects.Clear();
							NotesContainer.Deserialize(reader);
							foreach (FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note in NotesContainer.ContainedObjects) {
								note.Sheet = this;
							}
							readNext = false;
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("FilterBar")) {
							obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.FilterBar));
							if (obj != null) {
								this.FilterBar = (FarPoint.Win.Spread.FilterBar)obj;
							}
							readNext = false;
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("FilterBarHeaderStyle")) {
							// && binds tighter than ||, so the style is deserialized when the
							// element has content, or when it is empty but has attributes and none
							// named default; an empty element with no attributes or with a default
							// attribute only sets the marker, and readNext stays true.
							if (!(((System.Xml.XmlReader)reader).IsEmptyElement) || ((System.Xml.XmlReader)reader).AttributeCount > 0 && !((System.Xml.XmlReader)reader).MoveToAttribute("default"))
							{
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.StyleInfo));
								if (obj != null) {
									FilterBarHeaderStyle = (FarPoint.Win.Spread.StyleInfo)obj;
									hasFilterBarHeaderStyle = true;
								}
								readNext = false;
							} else {
								defaultFilterBarHeaderStyle = true;
							}
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("Charts")) {
							// Existing charts are disposed before the collection reads its new
							// contents from the same reader.
							DisposeCharts();
							((System.Xml.Serialization.IXmlSerializable)this.Charts).ReadXml(reader);
							readNext = false;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("EnhancedConditionalFormatting")) {
							// The direct cast means a result of another type throws instead of
							// becoming null; the reference style is then set to R1C1 through
							// SetReferenceStyle with true as its first argument.
							conditionalFormattingModel = (ConditionalFormattingModel)FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ConditionalFormattingModel),
								typeof(FarPoint.Win.ISerializeSupport),System.Reflection.Assembly.GetExecutingAssembly(), null, null);
							this.SetReferenceStyle(true, GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
							readNext = false;
							continue;
						}
						if (((System.Xml.XmlReader)reader).Name.Equals("TableViewCollection")) {
							inTableViews = true;
							continue;
						}
						// Inside TableViewCollection each TableView is appended to TableRanges in
						// document order.
						if (inTableViews) {
							if (((System.Xml.XmlReader)reader).Name.Equals("TableView")) {
								obj = FarPoint.Win.Spread.Serializer.CreateObjectInstanceAndDeserialize(reader,
									typeof(FarPoint.Win.Spread.Model.ITableRange),
									typeof(FarPoint.Win.Spread.ISerializePresentation)) as FarPoint.Win.Spread.Model.ITableRange;
								if (obj != null) {
									TableRanges.Add((FarPoint.Win.Spread.Model.ITableRange)obj);
								} else {
									// A TableView that cannot be deserialized aborts the whole
									// load: the ranges read so far are dropped, initialization and
									// the deserializing flag are closed as at the normal end, and
									// false is returned without building any default models.
									TableRanges.Clear();
									((System.ComponentModel.ISupportInitialize)this).EndInit();
									this.deserializing = false;
									return false;
								}

								readNext = false;
								continue;
							}
						}

					}
				} else if (((System.Xml.XmlReader)reader).NodeType == System.Xml.XmlNodeType.EndElement) {

					// The inSection test comes first in each condition, so a same-named end
					// element only clears its flag when that section is actually open.
					if (inGridLines && ((System.Xml.XmlReader)reader).Name.Equals("GridLines")) {
						inGridLines = false;
					} else if (inStyleModels && ((System.Xml.XmlReader)reader).Name.Equals("StyleModels")) {
						inStyleModels = false;
					} else if (inSpanModels && ((System.Xml.XmlReader)reader).Name.Equals("SpanModels")) {
						inSpanModels = false;
					} else if (inAxisModels && ((System.Xml.XmlReader)reader).Name.Equals("AxisModels")) {
						inAxisModels = false;
					} else if (inTableViews) {
						if (((System.Xml.XmlReader)reader).Name.Equals("TableViewCollection")) {
							inTableViews = false;
						}
					}
				}
			}
			// The filter bar is resized to the final column count before EndInit, since
			// ColumnCount may have changed while axis models were loaded.
			this.FilterBar.SetColumnCount(this.ColumnCount);
			((System.ComponentModel.ISupportInitialize)this).EndInit();
			this.deserializing = false;
			
			// This decides which family of default models is built below: worksheet-backed Sub*
			// models when true, count-sized Default* models otherwise.
			bool isWorksheetData = DataModel is FarPoint.Win.Spread.Model.WorksheetDataModel;
			// The data row and column axes are replaced only when none was read and the field is
			// still null, whereas the header and footer axes below are rebuilt whenever the XML
			// omitted them.
			if (!hasRowAxis && rowAxisModel == null) {
				RowAxisModel = new FarPoint.Win.Spread.Model.WorksheetAxisModel(
						FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical,
						new global::FarPoint.Win.Spread.SheetView.RowAxisModel2(),
						(GrapeCity.Spreadsheet.Worksheet)worksheet);
			}
			if (!hasColumnAxis && this.columnAxisModel == null) {
				ColumnAxisModel = new FarPoint.Win.Spread.Model.WorksheetAxisModel(
						FarPoint.Win.Spread.Model.SheetAxisOrientation.Horizontal,
						new global::FarPoint.Win.Spread.SheetView.ColumnAxisModel2(),
						(GrapeCity.Spreadsheet.Worksheet)worksheet);
			}
			if (!hasRowHeaderColumnAxis) {
				if (isWorksheetData) {
					// The sub-axis model gets the current RowHeaderColumnCount and Side2, matching
					// the side used when this axis is deserialized.
					RowHeaderColumnAxisModel = new FarPoint.Win.Spread.Model.SubWorksheetAxisModel(RowHeaderColumnCount, null, worksheet, global::Side.Side2);
				} else {
					RowHeaderColumnAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(
							this.RowHeaderColumnCount,
							FarPoint.Win.Spread.Model.SheetAxisOrientation.Horizontal,
							new global::FarPoint.Win.Spread.SheetView.RowHeaderColumnAxisParent());
				}
			}
			if (!hasColumnHeaderRowAxis) {
				if (isWorksheetData) {
					ColumnHeaderRowAxisModel = new FarPoint.Win.Spread.Model.SubWorksheetAxisModel(this.ColumnHeaderRowCount, null, worksheet, global::Side.Side0);
				} else {
					ColumnHeaderRowAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(
							this.ColumnHeaderRowCount,
							FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical,
							new global::FarPoint.Win.Spread.SheetView.ColumnHeaderRowAxisParent());
				}
			}
			if (!hasColumnFooterRowAxis) {
				if ( isWorksheetData) {
					ColumnFooterRowAxisModel = new FarPoint.Win.Spread.Model.SubWorksheetAxisModel(this.ColumnFooterRowCount, null, worksheet, global::Side.Side1);
				} else {
					ColumnFooterRowAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(
															this.ColumnFooterRowCount,
															FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical,
															new global::FarPoint.Win.Spread.SheetView.ColumnFooterRowAxisParent());
				}
			}
			// When the XML has no data area style model, a new one is built only if none exists;
			// an existing WorksheetStyleModel is kept and resized to the worksheet's row and
			// column counts instead.
			if (!hasStyleModel) {
				if (this.styleModel == null) {
					FarPoint.Win.Spread.RalraNo spread = this.GetFirstOwnerSpread();
					FarPoint.Win.Spread.RalraNo ownerSpread = spread;
					// Computed from the owning spread's LegacyBehaviors.Style bit and the current
					// styleModel field; when true the new model is built without a
					// BuiltInStyleModel parent.
					bool skipBuiltInParent = spread != null && (ownerSpread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) == 0 && styleModel is FarPoint.Win.Spread.Model.WorksheetStyleModel;

					this.StyleModel = new FarPoint.Win.Spread.Model.WorksheetStyleModel(worksheet,
						skipBuiltInParent ? null : new global::FarPoint.Win.Spread.SheetView.BuiltInStyleModel(), namedStyles);
				} else {
					FarPoint.Win.Spread.Model.WorksheetStyleModel worksheetStyleModel = this.styleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
					if (worksheetStyleModel != null) {
						worksheetStyleModel.InitSizes(((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).RowCount, ((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).ColumnCount);
					}
				}
			}
			if (!hasColumnFooterStyle) {
				if (isWorksheetData) {
					ColumnFooterStyleModel = new FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel((GrapeCity.Spreadsheet.Worksheet)worksheet, global::Side.Side1);
				} else {
					// For a non-worksheet data model the footer style is sized
					// ColumnFooterRowCount by ColumnCount; the header below uses
					// ColumnHeaderRowCount by ColumnCount and the row header RowCount by
					// RowHeaderColumnCount.
					ColumnFooterStyleModel = new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(
						this.ColumnFooterRowCount,
						this.ColumnCount,
						new global::FarPoint.Win.Spread.SheetView.ColumnFooterStyleParent(),
						namedStyles);
				}
			}
			if (!hasColumnHeaderStyle) {
				if (isWorksheetData) {
					ColumnHeaderStyleModel = new FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel((GrapeCity.Spreadsheet.Worksheet)worksheet, global::Side.Side0);
				} else {
					ColumnHeaderStyleModel = new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(
																this.ColumnHeaderRowCount,
																this.ColumnCount,
																new global::FarPoint.Win.Spread.SheetView.ColumnHeaderStyleParent(),
																namedStyles);
				}
			}
			if (!hasRowHeaderStyle) {
				if (isWorksheetData) {
					RowHeaderStyleModel = new FarPoint.Win.Spread.Model.SubDefaultSheetStyleModel((GrapeCity.Spreadsheet.Worksheet)worksheet, global::Side.Side2);
				} else {
					RowHeaderStyleModel = new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(
						this.RowCount,
						this.RowHeaderColumnCount,
						new global::FarPoint.Win.Spread.SheetView.RowHeaderStyleParent(),
						namedStyles);
				}
			}
			if (!hasSheetCornerStyle) {
				// Without a saved sheet corner style model, a default one sized
				// ColumnHeaderRowCount by RowHeaderColumnCount is applied with false as the second
				// argument.
				this.ApplyStyleModel(new FarPoint.Win.Spread.Model.DefaultSheetStyleModel(this.ColumnHeaderRowCount, this.RowHeaderColumnCount, null, this.namedStyles), false);
			}
			// A saved FilterBarHeaderStyle wins; otherwise the default marker binds the auxiliary
			// style, and failing that a row header style read from the XML supplies the composite
			// style it returns for the arguments -1, -1, -1 and null.
			if(!hasFilterBarHeaderStyle) {
				if (defaultFilterBarHeaderStyle) {
					BindAuxStyle();
				} else if (hasRowHeaderStyle) {
					FilterBarHeaderStyle = RowHeaderStyleModel.GetCompositeInfo(-1, -1, -1, null);
				}
			}
			if (!hasFooterCornerStyle) {
				// The footer corner takes a clone, not a shared reference, of the sheet corner
				// named style, so later changes to one do not reach the other.
				ColumnFooterSheetCornerStyle2 = this.SheetCornerStyle2.Clone() as global::SheetNamedStyle;
			}
			// A non-empty row or column view index array marks the sheet as having a custom order;
			// the flag is only ever set here, never cleared.
			if (this.RowViewIndexes != null && !this.RowViewIndexes.IsEmpty || this.ColumnViewIndexes != null && !this.ColumnViewIndexes.IsEmpty) {
				this.hasCustomRowOrder = true;
			}

			// Locked styles are reset last, after every style model, default or deserialized, is
			// in place.
			ResetLockedStyles();

			return true;
		}

		/// <summary>
		/// Does nothing without a worksheet; otherwise the workbook set's calculation engine runs
		/// ReloadFormulas in R1C1 reference style.
		/// </summary>
		internal void ReloadFormulasR1C1()
		{
			if (this.worksheet != null)
			{
				// The previous style is saved so the finally block can restore it even when
				// ReloadFormulas throws.
				global::GrapeCity.Spreadsheet.ReferenceStyle previousStyle = ((global::GrapeCity.Spreadsheet.WorkbookSet)this.worksheet.OwnerWorkbookSet).CalculationEngine.ReferenceStyle;
				try
				{
					((global::GrapeCity.Spreadsheet.WorkbookSet)this.worksheet.OwnerWorkbookSet).CalculationEngine.ReferenceStyle = global::GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
					this.ReloadFormulas();
				}
				finally
				{
					((global::GrapeCity.Spreadsheet.WorkbookSet)this.worksheet.OwnerWorkbookSet).CalculationEngine.ReferenceStyle = previousStyle;
				}
			}
		}
	}
}
