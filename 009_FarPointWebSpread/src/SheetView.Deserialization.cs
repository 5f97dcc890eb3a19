/*
 * Restores a sheet's settings, named styles, data models and presentation models from XML, and
 * turns a handful of enum values into strings for writing. Each Deserialize method pulls nodes
 * from an XmlNodeReader in a loop. A simple element name sets a flag that routes the next Text
 * node to one property, and its end tag clears that flag. A complex element is handed to
 * Serializer, which builds a whole child object, and the loop then handles the reader's current
 * node without calling Read first. The data and presentation readers set the deserializing field
 * while they run, then fill in whatever the XML left out: they align row and column counts across
 * data models, or create default axis, span and style models sized from the sheet's current
 * counts.
 */
using System;
using System.Data.SqlTypes;
using System.Drawing;
using System.Reflection;
using FarPoint.Web.Spread.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using FarPoint.Web.Spread.Model;
using System.Security;


namespace FarPoint.Web.Spread
{
    public partial class SheetView : ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation
    {
        /// <summary>
        /// Reads the settings section: sheet name, categories, selection model, active cell, header
        /// and footer row counts, row filters, print and title info, and layout template and mode.
        /// An empty element has no children and returns at once. The method always returns true; a
        /// malformed number or enum text throws out of the loop instead.
        /// </summary>
        [
        SecurityPermission( SecurityAction.Demand, Unrestricted=true)
        ]

        bool ISerializeSettings.Deserialize(XmlNodeReader r)
        {

            // When false, the loop condition yields true without calling Read, so the node the
            // reader now stands on is dispatched again. This is needed after a helper that
            // consumes a child element, so the node the helper left the reader on is not skipped.
            bool reDeserializeNode = true;
            // Each reading flag means the reader is inside that simple element, so the next Text
            // node belongs to it. Its matching end tag clears the flag.
            bool readingSheetName=false;
            object obj;
            bool readingColumnHeaderRowCount = false;
            bool readingColumnHeaderAutoFilterIndex = false;
            bool readingActiveRow = false;
            bool readingActiveColumn = false;
            bool readingColumnFooterRowCount = false;
            bool readingLayoutMode = false;

			// Without this return, Read would step past the self-closed element into whatever
			// follows it.
			if (r.IsEmptyElement)
				return true;
			
            // The loop ends only when Read returns false. It does not stop at the section's own
            // end tag, so it consumes everything the reader can still supply.
            while ( reDeserializeNode ? r.Read() : true )
            {
                reDeserializeNode = true;

				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						// Names are compared with string.Equals, which is ordinal and
						// case-sensitive, so "name" would not match "Name" and would be skipped.
						if (r.Name.Equals("Name"))
							readingSheetName = true;
                        else if (r.Name.Equals("Categories"))
                        {
                            // ExtractNode gets the reader, and the loop skips its next Read so
                            // that the node after the categories is still examined.
                            DeserializeCategories(Serializer.ExtractNode(r));
                            reDeserializeNode = false;
                        }
                        else if (r.Name.Equals("SelectionModel"))
                        {
                            // A null result leaves the existing SelectionModel in place.
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetSelectionModel));
                            if (obj != null)
                                SelectionModel = (ISheetSelectionModel)obj;
                            reDeserializeNode = false;
                        }
                        else if (r.Name.Equals("ActiveRow"))
                            readingActiveRow = true;
                        else if (r.Name.Equals("ActiveColumn"))
                            readingActiveColumn = true;
                        else if (r.Name.Equals("ColumnHeaderRowCount"))
                            readingColumnHeaderRowCount = true;
                        else if (r.Name.Equals("ColumnHeaderAutoFilterIndex"))
                            readingColumnHeaderAutoFilterIndex = true;
                        else if (r.Name.Equals("StyleRowFilter"))
                        {
                            // The filter reads from the same reader r, and the reDeserializeNode
                            // flag stays true, so the loop calls Read normally after the filter
                            // returns. This differs from the ExtractNode cases above and below.
                            StyleRowFilter styleRowFilter = new StyleRowFilter(this);
                            styleRowFilter.Deserialize(r);
                            SetRowFilter(styleRowFilter);
                        }
                        else if (r.Name.Equals("HideRowFilter"))
                        {
                            HideRowFilter hideRowFilter = new HideRowFilter(this);
                            hideRowFilter.Deserialize(r);
                            SetRowFilter(hideRowFilter);
                        }
                        else if (r.Name.Equals("PrintInfo"))
                        {
                            ((ISerializeSupport)this.PrintInfo).Deserialize(Serializer.ExtractNode(r));
                            reDeserializeNode = false;
                        }
                        else if (r.Name.Equals("TitleInfo"))
                        {
                            this.TitleInfo.Deserialize(Serializer.ExtractNode(r));
                            reDeserializeNode = false;
                        }
						else if (r.Name.Equals("ColumnFooterRowCount"))
							readingColumnFooterRowCount = true;
						else if (r.Name.Equals("LayoutTemplate"))
						{
							// The LayoutTemplate element is loaded into RowTemplate, not into a
							// property of the same name.
							this.RowTemplate.Deserialize(Serializer.ExtractNode(r));
							reDeserializeNode = false;
						}
						else if (r.Name.Equals("LayoutMode"))
							readingLayoutMode=true;
						break;
					case XmlNodeType.Text:
                        // Only the first set flag in this chain takes the text. XmlConvert.ToInt32
                        // throws on text that is not a valid Int32, for example "12a" or
                        // "3000000000".
                        if (readingSheetName)
                            this.SheetName = r.Value;
                        else if (readingColumnHeaderRowCount)
                            this.ColumnHeader.RowCount = XmlConvert.ToInt32(r.Value);
                        else if (readingColumnHeaderAutoFilterIndex)
                            this.columnHeaderAutoFilterIndex = XmlConvert.ToInt32(r.Value);
                        else if (readingActiveRow)
                            this.ActiveRow = XmlConvert.ToInt32(r.Value);
                        else if (readingActiveColumn)
                            this.ActiveColumn = XmlConvert.ToInt32(r.Value);
                        else if (readingColumnFooterRowCount)
                            this.ColumnFooter.RowCount = XmlConvert.ToInt32(r.Value);
						else if (readingLayoutMode)
							this.LayoutMode=(SheetView.LayoutModeType)Serializer.DeserializeEnumValue(r.Value,typeof(SheetView.LayoutModeType));
						break;
					case XmlNodeType.EndElement:
						// A flag is cleared only by an end tag with its own name, so end tags of
						// any nested elements leave it set.
						if (readingSheetName && r.Name.Equals("Name"))
                            readingSheetName = false;
						else if (readingColumnHeaderRowCount && r.Name.Equals("ColumnHeaderRowCount"))
							readingColumnHeaderRowCount=false;
						else if (readingColumnHeaderAutoFilterIndex && r.Name.Equals("ColumnHeaderAutoFilterIndex"))
							readingColumnHeaderAutoFilterIndex = false;						
						else if (readingActiveRow && r.Name.Equals("ActiveRow"))
							readingActiveRow = false;
						else if (readingActiveColumn && r.Name.Equals("ActiveColumn"))
							readingActiveColumn = false;
						else if (readingColumnFooterRowCount && r.Name.Equals("ColumnFooterRowCount"))
							readingColumnFooterRowCount=false;
						else if (readingLayoutMode)
						{
							// While the layout mode flag is set, this branch takes every remaining
							// end tag, and only a LayoutMode end tag clears the flag.
							if (r.Name.Equals("LayoutMode"))
								readingLayoutMode=false;
						}
						break;
				}
            }

			// Success is reported regardless of which elements were present.
			return true;
		}
		/// <summary>
		/// Reads the styles section. Only a NamedStyles child is recognised, and every other node
		/// is read past and ignored. An empty element returns true at once.
		/// </summary>
		[
		SecurityPermission( SecurityAction.Demand, Unrestricted=true)
		]

		
		bool ISerializeStyles.Deserialize(XmlNodeReader r)
		{			
			// Same role as reDeserializeNode in the settings reader: when false, the current node
			// is handled again without calling Read.
			bool reDeserializer=true;
			object obj;
			
			if(r.IsEmptyElement)
				return true;
			
			while(reDeserializer?r.Read():true)
			{
				reDeserializer=true;
				switch(r.NodeType)
				{
					case XmlNodeType.Element:
						if(r.Name.Equals("NamedStyles"))
						{
							// When the serializer returns null, the sheet keeps its current
							// NamedStyles.
							obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(NamedStyleCollection));
							if(obj!=null)
								this.NamedStyles=(NamedStyleCollection)obj;
							reDeserializer=false;
						}
						break;
				}

			}
			// Always true; an absent NamedStyles element leaves the styles unchanged.
			return true;
		}

		/// <summary>
		/// Reads the data section, which holds the data models for the row header, column header,
		/// column footer, data area and sheet corner, plus move info. It then aligns the row and
		/// column counts of the models that were not read with those that were, and resizes the
		/// sheet's index arrays to match.
		/// </summary>
		[
		SecurityPermission( SecurityAction.Demand, Unrestricted=true)
		]

        bool ISerializeData.Deserialize(XmlNodeReader r)
        {
            bool reDeserializer = true;
            // These flags record that a model was actually replaced. A null result from the
            // serializer leaves the flag false and the old model in place.
            bool readingRowHeader = false;
            bool readingColumnHeader = false;
            bool readingColumnFooter = false;
            bool readingDataArea = false;
            object obj;
            string tempStr;
            // Working counts: they start as the sheet's counts after reading and may be
            // overwritten by header or footer counts during alignment.
            int origRowCount;
            int origColumnCount;

			if(r.IsEmptyElement)
				return true;

			// The deserializing field stays set for the whole read loop and is cleared just after
			// it.
			this.deserializing=true;
			
			while(reDeserializer?r.Read():true)
			{
				reDeserializer=true;
				switch(r.NodeType)
				{
					case XmlNodeType.Element:
						if(r.Name.Equals("RowHeader"))
						{
							// On null, the row header model is unchanged and its flag stays false.
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetDataModel)))!=null)
                            {
                                this.RowHeaderDataModel = (ISheetDataModel)obj;
                                readingRowHeader = true;
                            }
							reDeserializer=false;							
						}
						else if(r.Name.Equals("ColumnHeader"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetDataModel)))!=null)
							{
								this.ColumnHeaderDataModel=(ISheetDataModel)obj;
                                readingColumnHeader = true;
							}
							reDeserializer=false;														
						}
						else if(r.Name.Equals("ColumnFooter"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetDataModel)))!=null)
                            {
                                this.ColumnFooterDataModel = (ISheetDataModel)obj;
                                readingColumnFooter = true;
                            }

							reDeserializer=false;							
						}
						else if(r.Name.Equals("MoveInfo"))
						{
							// MoveInfo reads from the reader directly; the loop then handles the
							// reader's current node without calling Read first.
							DeserializeMoveInfo(r);
							reDeserializer=false;
						}
						else if(r.Name.Equals("DataArea"))
						{
							// The old data model's name is kept so that it can be restored if the
							// new model arrives unnamed. For example, if the old model is named
							// "Orders" and the new one has "", the new model becomes "Orders"; if
							// the new one has "Items", it keeps "Items".
							tempStr="";
							if(this.DataModel is INameSupport)
								tempStr=((INameSupport)this.DataModel).Name;
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetDataModel)))!=null)
                            {
                                // The replacement happens before the name check below, so the
                                // check inspects the newly read model.
                                this.DataModel = (ISheetDataModel)obj;
                                readingDataArea = true;
                            }
							if(this.DataModel is INameSupport)
								if((((INameSupport)this.DataModel).Name=="") && (tempStr!=""))
									((INameSupport)this.DataModel).Name=tempStr;
							reDeserializer=false;							
						}
						else if(r.Name.Equals("SheetCorner"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetDataModel)))!=null)
								this.SheetCornerDataModel=(ISheetDataModel)obj;
							reDeserializer=false;							
						}
						break;
				}

			}
			// Cleared before the alignment below, so the count changes made there run with
			// deserializing false.
			this.deserializing=false;

			// These counts are read after all models are in place, so they reflect the new
			// DataModel when one was read.
			origRowCount=this.RowCount;
			origColumnCount=this.ColumnCount;

			// set axis if dataModel not specified
			if (!readingDataArea)
			{
				// With no DataArea read, the row header decides the data model's row count. For
				// example, if RowCount is 10 and the new row header model has 25 rows,
				// DataModel.RowCount becomes 25 and origRowCount becomes 25.
				if(readingRowHeader==true)
				{
					if(origRowCount!=this.RowHeaderDataModel.RowCount)
					{
						origRowCount=this.RowHeaderDataModel.RowCount;
						this.DataModel.RowCount=origRowCount;
					}			
				}
				// Column counts come from the column header first and then from the column footer.
				if(readingColumnHeader==true)
				{							
					if(origColumnCount!=this.ColumnHeaderDataModel.ColumnCount)
					{
						origColumnCount=this.ColumnHeaderDataModel.ColumnCount;
						this.DataModel.ColumnCount=origColumnCount;
					}
				}

				// Because the footer is checked after the header, the footer's count wins when
				// both differ. For example, with 5 sheet columns, a header of 8 and a footer of 6,
				// DataModel.ColumnCount goes to 8 and then to 6.
				if(readingColumnFooter==true)
				{							
					if(origColumnCount!=this.ColumnFooterDataModel.ColumnCount)
					{
						origColumnCount=this.ColumnFooterDataModel.ColumnCount;
						this.DataModel.ColumnCount=origColumnCount;
					}
				}
			}
			else
			{
				// set headers according to dataArea
				if(readingRowHeader==false)
				{
					// With a DataArea read, each header or footer model that was not read is
					// resized to the data area. For example, a 40-row data area with an unread
					// 10-row row header makes the row header 40 rows.
					if(origRowCount!=this.RowHeaderDataModel.RowCount)
					{
						this.RowHeaderDataModel.RowCount=origRowCount;
					}			
				}
				if(readingColumnHeader==false)
				{							
					// The unread column header model is resized to the data area's column count.
					if(origColumnCount!=this.ColumnHeaderDataModel.ColumnCount)
					{
						this.ColumnHeaderDataModel.ColumnCount=origColumnCount;
					}
				}

				if(readingColumnFooter==false)
				{							
					// The unread column footer model is also given the data area's column count.
					if(origColumnCount!=this.ColumnFooterDataModel.ColumnCount)
					{
						this.ColumnFooterDataModel.ColumnCount=origColumnCount;
					}
				}
			}

			// reset sheet indexes after deserialization
			this.rowIndexes.Length=origRowCount;
			// Both index lengths use the aligned counts, so in the header-driven case they follow
			// the header sizes (25 rows in the example above).
			this.columnIndexes.Length=origColumnCount;
			
			return true;
		}

		/// <summary>
		/// Reads the presentation section: protection, skin, axis, span and style models, message
		/// and preview row styles, corner style, group infos, load-on-demand settings and top row.
		/// Any axis, span or style model that is not read is then rebuilt with a default sized from
		/// the sheet's current counts.
		/// </summary>
		[
		SecurityPermission( SecurityAction.Demand, Unrestricted=true)
		]

        bool ISerializePresentation.Deserialize(XmlNodeReader r) 
		{
			// When false, the next pass handles the current node without calling Read, after a
			// serializer call has consumed a child element.
			bool reDeserializeNode=true;
			bool readingProtect=false;
			// Container flags give meaning to the child names. RowHeader, ColumnHeader,
			// ColumnFooter, SheetCorner and DataArea become span models inside SpanModels and
			// style models inside StyleModels, and are ignored outside both. Row and Column count
			// only inside AxisModels.
			bool readingAxisModels=false;
			bool readingSpanModels=false;
			bool readingStyleModels=false;
			// These flags record which models were replaced from XML; after the loop, every model
			// whose flag is false gets a default.
			bool readingRow=false;
			bool readingCol=false;
			bool readingRowHeaderCol=false;
			bool readingColumnHeaderRow=false;
			bool readingColumnFooterRow=false;
			bool readingRowHeader=false;
			bool readingColumnHeader=false;
			bool readingColumnFooter=false;
			bool readingSheetCorner=false;
			bool readingData=false;
			bool readingRowHeaderStyle=false;
			bool readingColumnHeaderStyle=false;
			bool readingColumnFooterStyle=false;
			bool readingSheetCornerStyle=false;
			bool readingDataStyle=false;
			bool readingCornerStyleName=false;
			bool readingHeaderGrayAreaColor=false;
			bool readingLoadOnDemand=false;
			bool readingNumRows2Load=false;
			bool readingInitRows=false;
			bool readingTopRow=false;
			object obj;
			// Holds the current corner style while the corner style model is rebuilt.
			StyleInfo corner;

			if(r.IsEmptyElement)
				return true;
			
			// The deserializing field is set while the loop runs, and cleared before the default
			// models are created.
			this.deserializing=true;					
			while(reDeserializeNode?r.Read():true)
			{
				reDeserializeNode=true;
				switch(r.NodeType)
				{
					case XmlNodeType.Element:
						if(r.Name.Equals("Protect"))
							readingProtect=true;
						else if(r.Name.Equals("ActiveSkin"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(SheetSkin)))!=null)
								this.ActiveSkin = (SheetSkin)obj;
							reDeserializeNode=false;
						}
						else if(r.Name.Equals("HeaderGrayAreaColor"))
							readingHeaderGrayAreaColor=true;
						else if(r.Name.Equals("AxisModels"))
							readingAxisModels=true;
						else if(r.Name.Equals("SpanModels"))
							readingSpanModels=true;
						else if(r.Name.Equals("StyleModels"))
							readingStyleModels=true;
						else if(readingAxisModels && r.Name.Equals("Row"))
						{
							// A Row element counts only inside AxisModels, and a null result keeps
							// the old axis model and leaves the flag false.
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetAxisModel)))!=null)
							{
								this.RowAxisModel = (ISheetAxisModel)obj;
								readingRow=true;
							}
							reDeserializeNode=false;
						}
						else if(readingAxisModels && r.Name.Equals("Column"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetAxisModel)))!=null)
							{
								this.ColumnAxisModel = (ISheetAxisModel)obj;
								readingCol=true;
							}
							reDeserializeNode=false;
						}
						else if(readingAxisModels && r.Name.Equals("RowHeaderColumn"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetAxisModel)))!=null)
							{
								this.RowHeaderColumnAxisModel = (ISheetAxisModel)obj;
								readingRowHeaderCol=true;
							}
							reDeserializeNode=false;
						}
						else if(readingAxisModels && r.Name.Equals("ColumnHeaderRow"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetAxisModel)))!=null)
							{
								this.ColumnHeaderRowAxisModel = (ISheetAxisModel)obj;
								readingColumnHeaderRow=true;
							}
							reDeserializeNode=false;
						}
						else if(readingAxisModels && r.Name.Equals("ColumnFooterRow"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetAxisModel)))!=null)
							{
								this.ColumnFooterRowAxisModel = (ISheetAxisModel)obj;
								readingColumnFooterRow=true;
							}
							reDeserializeNode=false;
						}
						else if(r.Name.Equals("RowHeader"))
						{
							// SpanModels is tested before StyleModels, so if both container flags
							// were set the span model would be read.
							if(readingSpanModels)
							{
								if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetSpanModel)))!=null)
								{
									this.RowHeaderSpanModel=(ISheetSpanModel)obj;
									readingRowHeader=true;
								}
								reDeserializeNode=false;
							}
							else if(readingStyleModels)
							{
								if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetStyleModel)))!=null)
								{
									this.RowHeaderStyleModel = (ISheetStyleModel)obj;
									// The row header default is taken from the new style model's
									// entry at (-1,-1) and cast to NamedStyle. A cast of any other
									// non-null type throws InvalidCastException.
									this.rowHeaderDefault = (NamedStyle)this.RowHeaderStyleModel.GetDirectInfo(-1,-1,null);
									readingRowHeaderStyle=true;
								}
								reDeserializeNode=false;
							}
						}
						else if(r.Name.Equals("ColumnHeader"))
						{
							if(readingSpanModels)
							{
								if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetSpanModel)))!=null)
								{
									this.ColumnHeaderSpanModel=(ISheetSpanModel)obj;
									readingColumnHeader=true;
								}
								reDeserializeNode=false;
							}
							else if(readingStyleModels)
							{
								if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetStyleModel)))!=null)
								{
									this.ColumnHeaderStyleModel = (ISheetStyleModel)obj;
									// The column header default is refreshed from the new model in
									// the same way.
									this.columnHeaderDefault = (NamedStyle)this.ColumnHeaderStyleModel.GetDirectInfo(-1,-1,null);
									readingColumnHeaderStyle=true;
								}
								reDeserializeNode=false;
							}
						}
						else if(r.Name.Equals("ColumnFooter"))
						{
							if(readingSpanModels)
							{
								if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetSpanModel)))!=null)
								{
									this.ColumnFooterSpanModel=(ISheetSpanModel)obj;
									readingColumnFooter=true;
								}
								reDeserializeNode=false;
							}
							else if(readingStyleModels)
							{
								if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetStyleModel)))!=null)
								{
									this.ColumnFooterStyleModel = (ISheetStyleModel)obj;
									// The column footer default is refreshed from the new model in
									// the same way.
									this.columnFooterDefault = (NamedStyle)this.ColumnFooterStyleModel.GetDirectInfo(-1,-1,null);
									readingColumnFooterStyle=true;
								}
								reDeserializeNode=false;
							}
						}
						else if(r.Name.Equals("SheetCorner"))
						{
							if(readingSpanModels)
							{
								if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetSpanModel)))!=null)
								{
									this.SheetCornerSpanModel=(ISheetSpanModel)obj;
									readingSheetCorner=true;
								}
								reDeserializeNode=false;
							}
							else if(readingStyleModels)
							{
								if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetStyleModel)))!=null)
								{
									this.SheetCornerStyleModel = (ISheetStyleModel)obj;
									// Unlike the other style models, the corner style model
									// updates no default field here.
									readingSheetCornerStyle=true;
								}
								reDeserializeNode=false;
							}
						}								
						else if(r.Name.Equals("DataArea"))
						{
							if(readingSpanModels)
							{
								if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetSpanModel)))!=null)
								{
									this.SpanModel=(ISheetSpanModel)obj;
									readingData=true;
								}
								reDeserializeNode=false;
							}
							else if(readingStyleModels)
							{
								if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(ISheetStyleModel)))!=null)
								{
									this.StyleModel = (ISheetStyleModel)obj;
									// The data area default is refreshed from the new style model
									// at (-1,-1).
									this.dataAreaDefault = (NamedStyle)this.StyleModel.GetDirectInfo(-1,-1,null);
									readingDataStyle=true;
								}
								reDeserializeNode=false;
							}
						}
						else if(r.Name.Equals("MessageRowStyle"))
						{
							// A null result keeps the current MessageRowStyle.
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(Appearance)))!=null)
								this.MessageRowStyle = (Appearance)obj;
							reDeserializeNode=false;
						}
						else if(r.Name.Equals("PreviewRowStyle"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(PreviewRowInfo)))!=null)
								this.PreviewRowStyle = (PreviewRowInfo)obj;
							reDeserializeNode=false;
						}
						else if(r.Name.Equals("SheetCornerStyleName"))
							readingCornerStyleName=true;
						else if(r.Name.Equals("SheetCornerStyle"))
						{
							// The corner style can be read directly here, and the corner default
							// below keeps it when no corner style model was read.
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(StyleInfo)))!=null)
								this.SheetCornerStyle = (StyleInfo)obj;
							reDeserializeNode=false;
						}
						else if(r.Name.Equals("GroupInfos"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(GroupInfoCollection)))!=null)
								this.giList=obj as GroupInfoCollection ;
							reDeserializeNode=false;
						}
						else if(r.Name.Equals("AllowLoadOnDemand"))
							readingLoadOnDemand=true;
						else if(r.Name.Equals("LoadRowIncrement"))
							readingNumRows2Load=true;
						else if(r.Name.Equals("LoadInitRowCount"))
							readingInitRows=true;
						else if(r.Name.Equals("GroupFooterInfos"))
						{
							if((obj=Serializer.CreateObjectInstanceAndDeserialize(r,typeof(GroupInfoCollection)))!=null)
								this.giFooterList=obj as GroupInfoCollection;
							reDeserializeNode=false;
						}
						else if(r.Name.Equals("TopRow"))
							readingTopRow=true;
						break;
					case XmlNodeType.Text:
						// Protect uses bool.Parse, which accepts "True" or "false" in any case.
						// AllowLoadOnDemand uses XmlConvert.ToBoolean, which accepts only "true",
						// "false", "1" and "0". So "1" is valid for AllowLoadOnDemand, but for
						// Protect it throws a FormatException.
						if(readingProtect)
							this.protect=bool.Parse(r.Value);
						else if(readingCornerStyleName)
							this.SheetCornerStyleName = r.Value;
						else if(readingHeaderGrayAreaColor)
							this.HeaderGrayAreaColor = Serializer.DeserializeColorValue(r.Value);
						else if(readingLoadOnDemand)
							this.AllowLoadOnDemand= XmlConvert.ToBoolean(r.Value);
						else if(readingNumRows2Load)
							this.LoadRowIncrement = XmlConvert.ToInt32(r.Value);
						else if(readingInitRows)
							this.LoadInitRowCount=XmlConvert.ToInt32(r.Value);
						else if(readingTopRow)
							this.TopRow=XmlConvert.ToInt32(r.Value);
						break;
					case XmlNodeType.EndElement:
						// Container flags are cleared by their own end tags. Protect and
						// SheetCornerStyleName match by EndsWith, so any end tag whose name ends
						// in those words, such as "xProtect", also clears them.
						if(readingStyleModels && r.Name.Equals("StyleModels"))
							readingStyleModels=false;
						else if(readingSpanModels && r.Name.Equals("SpanModels"))
							readingSpanModels=false;
						else if(readingAxisModels && r.Name.Equals("AxisModels"))
							readingAxisModels=false;
						else if(readingProtect && r.Name.EndsWith("Protect"))
							readingProtect=false;
						else if(readingCornerStyleName && r.Name.EndsWith("SheetCornerStyleName"))
							readingCornerStyleName=false;
						else if(readingHeaderGrayAreaColor && r.Name.Equals("HeaderGrayAreaColor"))
							readingHeaderGrayAreaColor=false;
						else if(readingLoadOnDemand && r.Name.Equals("AllowLoadOnDemand"))
							readingLoadOnDemand=false;
						else if(readingNumRows2Load && r.Name.Equals("LoadRowIncrement"))
							readingNumRows2Load=false;
						else if(readingInitRows && r.Name.Equals("LoadInitRowCount"))
							readingInitRows=false;
						else if(readingTopRow)
							if(r.Name.Equals("TopRow"))
								readingTopRow=false;
						break;
				}

			}
			// Cleared before the default models are created, so those assignments run with
			// deserializing false.
			this.deserializing=false;

			// Default sizes come from the counts as they stand now. For example, with RowCount 10,
			// ColumnCount 5, one header row and one header column, the defaults are data span
			// 10x5, column header span 1x5, row header span 10x1 and corner span 1x1.
			if(!readingRow)
				this.RowAxisModel=CreateRowAxisModel(this.RowCount);

			if(!readingCol)
				this.ColumnAxisModel=CreateColumnAxisModel(this.ColumnCount);

			if(!readingRowHeaderCol)
			{
				// The row header column axis is built with the row-axis factory from
				// RowHeaderColumnCount, then given RowHeaderWidth through SetSize at index -1.
				this.RowHeaderColumnAxisModel=CreateRowAxisModel(this.RowHeaderColumnCount);
				this.rowHeaderColumnAxisModel.SetSize(-1,this.RowHeaderWidth);
			}
			if(!readingColumnHeaderRow)
			{
				// The column header row axis is built with the column-axis factory, then given
				// ColumnHeaderHeight at index -1.
				this.ColumnHeaderRowAxisModel=CreateColumnAxisModel(this.ColumnHeaderRowCount);
				this.columnHeaderRowAxisModel.SetSize(-1,this.ColumnHeaderHeight);
			}

			if(!readingData)
				this.SpanModel=CreateSpanModel(this.RowCount,this.ColumnCount);

			if(!readingColumnHeader)
				this.ColumnHeaderSpanModel=CreateSpanModel(this.ColumnHeaderRowCount,this.ColumnCount);

			if(!readingRowHeader)
				this.RowHeaderSpanModel=CreateSpanModel(this.RowCount,this.RowHeaderColumnCount);

			// The default style models are not read back into the dataAreaDefault,
			// rowHeaderDefault or columnHeaderDefault fields; those fields change only when a
			// style model comes from the XML.
			if(!readingDataStyle)
				this.StyleModel=CreateStyleModel(this.RowCount,this.ColumnCount);

			if(!readingColumnHeaderStyle)
				this.ColumnHeaderStyleModel=CreateStyleModel(this.ColumnHeaderRowCount,this.ColumnCount);

			if(!readingRowHeaderStyle)
				this.RowHeaderStyleModel=CreateStyleModel(this.RowCount,this.RowHeaderColumnCount);

			if(!readingSheetCornerStyle)
			{
				// The corner style in effect before the model is replaced is written back to the
				// new model, so a SheetCornerStyle element read above is not lost.
				corner=this.SheetCornerStyle;
				this.SheetCornerStyleModel=CreateStyleModel(this.ColumnHeaderRowCount,this.RowHeaderColumnCount);
				this.SheetCornerStyle=corner;
			}
			if(!readingSheetCorner)
				this.SheetCornerSpanModel=CreateSpanModel(this.ColumnHeaderRowCount,this.RowHeaderColumnCount);

			if(!readingColumnFooterRow)
			{
				// Footer models that were not read are built from ColumnFooterRowCount. The footer
				// axis gets ColumnFooterHeight at index -1.
				this.ColumnFooterRowAxisModel = this.CreateColumnAxisModel(this.ColumnFooterRowCount);
				this.columnFooterRowAxisModel.SetSize( -1, this.ColumnFooterHeight );
			}
			if(!readingColumnFooter)
				this.ColumnFooterSpanModel=CreateSpanModel(this.ColumnFooterRowCount,this.ColumnCount);
			if(!readingColumnFooterStyle)
				this.ColumnFooterStyleModel=CreateStyleModel(this.ColumnFooterRowCount,this.ColumnCount);
			
			// Always true; gaps in the XML are filled by the defaults above rather than reported.
			return true;

        }

        #region Serialize Methods

		/// <summary>
		/// Writes a named property by forwarding it to SpreadSerializer.CustomSerializeProp.
		/// </summary>
		private void SerializeProp(XmlTextWriter w,string name,object prop)
		{
			SpreadSerializer.CustomSerializeProp(w,name,prop);
		}

		/// <summary>
		/// Returns the text form of a value. Serializer.DefaultSerializeProp is tried first, and a
		/// non-null result is used as is. Otherwise a few enums are mapped by hand to fixed names.
		/// </summary>
		private string SerializeProp(object prop)
		{
			string str;
			
            str = Serializer.DefaultSerializeProp(prop);
			// The hand-written mapping runs only when the default serializer gives null.
			if(str==null)
			{

				if(prop is HeaderAutoText)
				{
					switch((HeaderAutoText)prop)
					{
						case HeaderAutoText.Blank:
							str="Blank";
							break;
						case HeaderAutoText.Numbers:
							str="Numbers";
							break;
						case HeaderAutoText.Letters:
							str="Letters";
							break;
					}
				}
				else if(prop is PagerMode)
				{
					switch((PagerMode)prop)
					{
						case PagerMode.NextPrev:
							str="NextPrev";
							break;
						case PagerMode.Number:
							str="Number";
							break;
						case PagerMode.Both:
							str="Both";
							break;
					}
				}
				else if(prop is ButtonType)
				{
					// ButtonType names are shortened: LinkButton is written as "Link", PushButton
					// as "Push" and ImageButton as "Image".
					switch((ButtonType)prop)
					{
						case ButtonType.LinkButton:
							str="Link";
							break;
						case ButtonType.PushButton:
							str="Push";
							break;
						case ButtonType.ImageButton:
							str="Image";
							break;
					}
				}
				else if(prop is OperationMode)
				{
					switch((OperationMode)prop)
					{
						case OperationMode.Normal:
							str = "Normal";
							break;
						case OperationMode.ReadOnly:
							str="ReadOnly";
							break;
						case OperationMode.RowMode:
							str="RowMode";
							break;
						case OperationMode.SingleSelect:
							str="SingleSelect";
							break;
					}
				}
				else if(prop is SelectionPolicy)
				{
					switch((SelectionPolicy)prop)
					{
						case SelectionPolicy.Single:
							str="Single";
							break;
						case SelectionPolicy.Range:
							str="Range";
							break;
						case SelectionPolicy.MultiRange:
							str="MultiRange";
							break;
					}                
				}
                else if (prop is CursorType)
                {
                    // Each listed cursor value maps to its own name; an unlisted value leaves str
                    // null.
                    switch ((CursorType)prop)
                    {
                        case CursorType.Auto:
                            str = "Auto";
                            break;
                        case CursorType.CrossHair:
                            str = "CrossHair";
                            break;
                        case CursorType.Default:
                            str = "Default";
                            break;
                        case CursorType.EResize:
                            str = "EResize";
                            break;
                        case CursorType.Hand:
                            str = "Hand";
                            break;
                        case CursorType.Help:
                            str = "Help";
                            break;
                        case CursorType.Move:
                            str = "Move";
                            break;
                        case CursorType.NeResize:
                            str = "NeResize";
                            break;
                        case CursorType.NotSet:
                            str = "NotSet";
                            break;
                        case CursorType.NResize:
                            str = "NResize";
                            break;
                        case CursorType.NwResize:
                            str = "NwResize";
                            break;
                        case CursorType.Pointer:
                            str = "Pointer";
                            break;
                        case CursorType.SeResize:
                            str = "SeResize";
                            break;
                        case CursorType.SResize:
                            str = "SResize";
                            break;
                        case CursorType.SwResize:
                            str = "SwResize";
                            break;
                        case CursorType.Text:
                            str = "Text";
                            break;
                        case CursorType.Wait:
                            str = "Wait";
                            break;
                        case CursorType.WResize:
                            str = "WResize";
                            break;
                        case CursorType.AllScroll:
                            str = "AllScroll";
                            break;
                        case CursorType.ColResize:
                            str = "ColResize";
                            break;
                        case CursorType.RowResize:
                            str = "RowResize";
                            break;
                        case CursorType.NoDrop:
                            str = "NoDrop";
                            break;
                        case CursorType.NotAllowed:
                            str = "NotAllowed";
                            break;
                        case CursorType.Progress:
                            str = "Progress";
                            break;
                        case CursorType.VerticalText:
                            str = "VerticalText";
                            break;
                    }
                }
            }
			
			// The result is null when the default serializer gave null and the value's type or
			// member is not among the mapped cases.
			return str;
        }

		#endregion
	}
}
