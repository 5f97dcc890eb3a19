/*
 * Writes a sheet to XML in four sections (Settings, Styles, Data and Presentation) and reads those
 * sections back, handing each section's subtree to the matching interface method. Settings are
 * driven by Props, a table built by InitPropArray that pairs each property name with a category
 * and its value at build time. Writing groups these entries into one element per category and
 * skips defaults, while reading maps element names back onto properties through TypeDescriptor.
 * Data writes the cell data models plus a sparse list of moved columns. Presentation writes only
 * the non-empty axis, span and style models, detaching the sheet's NamedStyles from the style
 * models during the write and reattaching it afterwards.
 */
namespace FarPoint.Web.Spread {
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Xml;

    using FarPoint.Web.Spread.Model;
    using System.Security.Permissions;

    /// <summary>
    /// The sheetview.
    /// </summary>
    public partial class SheetView : ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation {
        /// <summary>
        /// Rebuilds Props from the sheet's properties as they are at the time of the call, so code
        /// that writes settings must call this first. The optional fourth argument marks an entry
        /// that is written as a child element instead of as text, and only SelectionBorder sets it
        /// here.
        /// </summary>
        protected void InitPropArray() {
            // Each name must match both the XML element name and a public property name, because
            // DeserializeCategories looks it up in both places. The frozen counts are taken from
            // the frozRows and frozCols fields.
            Props = new PropInfo[] {
                // Appearance Category
                new PropInfo("Appearance", "StartingRowNumber", StartingRowNumber),
                new PropInfo("Appearance", "StartingColumnNumber", StartingColumnNumber),
                new PropInfo("Appearance", "RowHeaderAutoText", this.RowHeader.AutoText),
                new PropInfo("Appearance", "RowHeaderAutoTextIndex", this.RowHeader.AutoTextIndex),
                new PropInfo("Appearance", "ColumnHeaderAutoText", this.ColumnHeader.AutoText),
                new PropInfo("Appearance", "ColumnHeaderAutoTextIndex", this.ColumnHeader.AutoTextIndex),
                new PropInfo("Appearance", "RowHeaderWidth", this.RowHeader.Width),
                new PropInfo("Appearance", "ColumnHeaderHeight", this.ColumnHeader.Height),
                new PropInfo("Appearance", "RowHeaderVisible", this.RowHeader.Visible),
                new PropInfo("Appearance", "ColumnHeaderVisible", this.ColumnHeader.Visible),
                new PropInfo("Appearance", "SelectionBorder", SelectionBorder, true),
                new PropInfo("Appearance", "SelectionForeColor", SelectionForeColor),
                new PropInfo("Appearance", "SelectionBackColor", SelectionBackColor),
                new PropInfo("Appearance", "HeaderGrayAreaColor", HeaderGrayAreaColor),
                new PropInfo("Appearance", "SelectionForeColor", SelectionForeColor),
                new PropInfo("Appearance", "GridLines", GridLines),
                new PropInfo("Appearance", "GridLineColor", GridLineColor),
                new PropInfo("Appearance", "BackColor", BackColor),
                new PropInfo("Appearance", "GroupBarBackColor", GroupBarBackColor),
                new PropInfo("Appearance", "GroupBarHeight", GroupBarHeight),
                new PropInfo("Appearance", "LockBackColor", LockBackColor),               
                new PropInfo("Appearance", "LockForeColor", LockForeColor),

                // Behavior Category
                new PropInfo("Behavior", "PageSize", PageSize),
                new PropInfo("Behavior", "PageMaxAlign", PageMaxAlign),
                new PropInfo("Behavior", "AllowDelete", AllowDelete),
                new PropInfo("Behavior", "AllowInsert", AllowInsert),
                new PropInfo("Behavior", "AllowPage", AllowPage),
                new PropInfo("Behavior", "AllowSort", AllowSort),
                new PropInfo("Behavior", "AllowGroup", AllowGroup),
                new PropInfo("Behavior", "GroupBarVisible", GroupBarVisible),
                new PropInfo("Behavior", "GroupMaximumLevel", GroupMaximumLevel),
                new PropInfo("Behavior", "AllowColumnMove", AllowColumnMove),
                new PropInfo("Behavior", "AllowUserFormulas", AllowUserFormulas),
                new PropInfo("Behavior", "IsTrackingViewState", IsTrackingViewState),
                new PropInfo("Behavior", "RenderEditors", RenderEditors),
                new PropInfo("Behavior", "OperationMode", OperationMode),
                new PropInfo("Behavior", "ClickHeaderCellToExpand", ClickHeaderCellToExpand),
                new PropInfo("Behavior", "SelectionPolicy", SelectionPolicy),
                new PropInfo("Behavior", "EnableRowEditTemplate", EnableRowEditTemplate),
                new PropInfo("Appearance", "GrayAreaCursorType", GrayAreaCursorType),
                new PropInfo("Appearance", "GrayAreaCursorImageUrl", GrayAreaCursorImageUrl),
                new PropInfo("Layout", "AllowTableCorner", AllowTableCorner),
                new PropInfo("Behavior", "ScrollingContentVisible", ScrollingContentVisible),
                new PropInfo("Behavior", "ScrollingContentHiddenDelay", ScrollingContentHiddenDelay),
                new PropInfo("Behavior", "ScrollingContentColumns", ScrollingContentColumns),
                new PropInfo("Behavior", "ScrollingContentMaxHeight", ScrollingContentMaxHeight),
                new PropInfo("Appearance", "PreviewRowVisible", PreviewRowVisible),
                new PropInfo("Appearance", "PreviewRowColumnIndex", PreviewRowColumnIndex),
                new PropInfo("Behavior", "AutoPostBack", AutoPostBack),
                new PropInfo("Behavior", "DataAutoCellTypes", DataAutoCellTypes),
                new PropInfo("Behavior", "Visible", Visible),
                // Layout
                new PropInfo("Layout", "CellSpacing", CellSpacing),
                new PropInfo("Layout", "DefaultRowHeight", DefaultRowHeight),
                new PropInfo("Layout", "DefaultColumnWidth", DefaultColumnWidth),
                new PropInfo("Layout", "ColumnCount", ColumnCount),
                new PropInfo("Layout", "RowCount", RowCount),
                new PropInfo("Layout", "ColumnHeaderRowCount", ColumnHeaderRowCount),
                new PropInfo("Layout", "RowHeaderColumnCount", RowHeaderColumnCount),
                new PropInfo("Layout", "FrozenRowCount", frozRows),
                new PropInfo("Layout", "FrozenColumnCount", frozCols),

                new PropInfo("Appearance", "ColumnFooterHeight", this.ColumnFooter.Height),
                new PropInfo("Appearance", "ColumnFooterVisible", this.ColumnFooter.Visible),
				new PropInfo("Behavior", "GroupFooterVisible", GroupFooterVisible),
            };
            // Groups entries by category, which the settings writer relies on to open each
            // category element once; with string.Compare the order is Appearance, Behavior,
            // Layout. Array.Sort is not stable, so entries inside one category need not keep the
            // order listed above.
            Array.Sort(Props, delegate(PropInfo x, PropInfo y) { return string.Compare(x.category, y.category); });
        }

        #region ISerializeSupport Members
        /// <summary>
        /// Writes the sections in the order Settings, Styles, Data, Presentation, each under the
        /// element name that ISerializeSupport.Deserialize matches when reading back. Always
        /// returns true.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter w) {
            FarPoint.Web.Spread.Model.Serializer.SerializeSettings(this, "Settings", w);
            // Styles is left out when there are no named styles, the same check
            // ISerializeStyles.Serialize makes; when Styles is absent, the reader simply never
            // enters that branch.
            if (NamedStyles != null && NamedStyles.Count > 0)
                FarPoint.Web.Spread.Model.Serializer.SerializeStyles(this, "Styles", w);
            FarPoint.Web.Spread.Model.Serializer.SerializeData(this, "Data", w);
            FarPoint.Web.Spread.Model.Serializer.SerializePresentation(this, "Presentation", w);
            return true;
        }
        #endregion

        #region ISerializeSettings Members
        /// <summary>
        /// Writes the Settings section: the sheet name, the Props entries grouped by category, then
        /// selection, active cell, header and footer row counts, row filter, print, title and
        /// template info, and layout mode. Numbers use the invariant culture so the text does not
        /// vary with the server's culture.
        /// </summary>
        bool ISerializeSettings.Serialize(XmlTextWriter w) {
            int len;
            string category = null;

            // move start here since "Props" may not be initialized before deserialize                        
            InitPropArray();
            // Props always holds entries after InitPropArray, so Props[0] below exists.
            len = Props.GetLength(0);

            // Both null and an empty name skip the Name element.
            if (SheetName != null && SheetName.Length > 0)
                w.WriteElementString("Name", SheetName);

            // The resulting shape is Categories containing Appearance, Behavior and Layout
            // elements, each holding only the entries written for that category.
            w.WriteStartElement("Categories");

            // The first category is opened before the loop so that the loop only has to close and
            // reopen on a change; the last one is closed after the loop.
            category = Props[0].category;
            w.WriteStartElement(category);

            // Only properties that are not at their default value are written
            for (int i = 0; i < len; i++) {
                // Because Props is sorted by category, a new category means the previous group is
                // finished; if entries of one category were not adjacent, that category element
                // would be written more than once.
                if (!Props[i].category.Equals(category)) {
                    w.WriteEndElement();
                    category = Props[i].category;
                    w.WriteStartElement(category);
                }
                // Entries flagged createSubElement go to SerializeProp together with the writer,
                // and no default-value check is made here, unlike for the text entries below.
                if (Props[i].createSubElement) {
                    // style will be serialized as child element
                    SerializeProp(w, Props[i].name, Props[i].prop);
                } else {
                    // A plain entry becomes an element containing its text only when
                    // Serializer.IsDefaultValue says it differs from the default; for example,
                    // RowCount at its default writes nothing, and on reading the property is then
                    // not assigned.
                    if (!FarPoint.Web.Spread.Model.Serializer.IsDefaultValue(this, Props[i].name, Props[i].prop))
                        w.WriteElementString(Props[i].name, SerializeProp(Props[i].prop));
                }
            }
            w.WriteEndElement();   // end of index category

            w.WriteEndElement();    // end of Categories

            // The selection is written only when it has at least one entry.
            if (SelectionModel != null && SelectionModel.Count > 0)
                FarPoint.Web.Spread.Model.Serializer.SerializeObject(SelectionModel, "SelectionModel", w);

            // The active cell is written only when both coordinates are set; -1 in either one
            // drops both elements.
            if (ActiveRow != -1 && ActiveColumn != -1) {
                w.WriteElementString("ActiveRow", ActiveRow.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("ActiveColumn", ActiveColumn.ToString(CultureInfo.InvariantCulture));
            }

            // The header row count is written every time, whether or not it is at its default.
            w.WriteElementString("ColumnHeaderRowCount", this.ColumnHeader.RowCount.ToString(CultureInfo.InvariantCulture));
            // rowFilter
            if (ShouldSerializeRowFilter()) {
                // The auto-filter index comes before the filter's own XML, and both are written
                // only when ShouldSerializeRowFilter agrees.
                w.WriteElementString("ColumnHeaderAutoFilterIndex", columnHeaderAutoFilterIndex.ToString(CultureInfo.InvariantCulture));
                rowFilter.Serialize(w);                
            }

            // Like the header row count, the footer row count is written every time.
            w.WriteElementString("ColumnFooterRowCount", this.ColumnFooter.RowCount.ToString(CultureInfo.InvariantCulture));
            
            // print info
            if (ShouldSerializePrintInfo()) {
                // PrintInfo writes its content through its own ISerializeSupport implementation,
                // inside a wrapper element created here.
                w.WriteStartElement("PrintInfo");
                (this.PrintInfo as ISerializeSupport).Serialize(w);
                w.WriteEndElement();
            }


            // title info
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(this.TitleInfo, "TitleInfo", w);

            // RowTemplate is stored under the element name LayoutTemplate, so readers must look
            // for that name.
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(RowTemplate, "LayoutTemplate", w);


            FarPoint.Web.Spread.Model.Serializer.SerializeEnum(LayoutMode, "LayoutMode", w);

            return true;
            }
        #endregion

        #region ISerializeStyles Members
        /// <summary>
        /// Writes the sheet's NamedStyles only when the collection has entries. The local variable
        /// shadows the property, so the getter is read once.
        /// </summary>
        bool ISerializeStyles.Serialize(XmlTextWriter w) {
            // serialize NamedStyles if present
            NamedStyleCollection NamedStyles = this.NamedStyles;
            if (NamedStyles != null && NamedStyles.Count > 0)
                FarPoint.Web.Spread.Model.Serializer.SerializeObject(NamedStyles, "NamedStyles", w);

            return true;
            }
        #endregion

        #region ISerializeData Members
        /// <summary>
        /// Writes the five cell data models (data area, row header, column header, sheet corner and
        /// column footer) each under its own element, then the column move map. Always returns
        /// true.
        /// </summary>
        bool ISerializeData.Serialize(XmlTextWriter w) {
            // serialize the data
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(DataModel, "DataArea", w);

            FarPoint.Web.Spread.Model.Serializer.SerializeObject(RowHeaderDataModel, "RowHeader", w);
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnHeaderDataModel, "ColumnHeader", w);
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(SheetCornerDataModel, "SheetCorner", w);
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnFooterDataModel, "ColumnFooter", w);
            SerializeMoveInfo(w);
            return true;
        }
        
        /// <summary>
        /// ColumnIndexes maps view position i to model column, and only positions whose entry
        /// differs from i are written. For example, entries [0, 2, 1] give Info vIndex=1 mIndex=2
        /// and Info vIndex=2 mIndex=1, with position 0 left out. An unmoved layout yields an empty
        /// MoveInfo element, and a map with no data writes nothing at all. Null entries are
        /// skipped, and every other entry must be a boxed int for the cast.
        /// </summary>
        private bool SerializeMoveInfo(XmlTextWriter w) {
            if (ColumnIndexes != null && ColumnIndexes.DataLength > 0) {
                w.WriteStartElement("MoveInfo");
                for (int i = 0; i < ColumnIndexes.DataLength; i++) {
                        object o = ColumnIndexes[i];
                        if (o!=null && i != (int)o) {
                            w.WriteStartElement("Info");
                            w.WriteAttributeString("vIndex", i.ToString());
                            w.WriteAttributeString("mIndex", ColumnIndexes[i].ToString());
                            w.WriteEndElement();
                        }
                }
                w.WriteEndElement();
            }

            return true;
        }

        /// <summary>
        /// Reads the Info children of a MoveInfo element and stores each vIndex/mIndex pair in
        /// ColumnIndexes, accepting either casing of the attribute names. Always returns true.
        /// </summary>
        private bool DeserializeMoveInfo(XmlNodeReader r) {
            int vInd = -1;
            int mInd = -1;			
            // The loaded moves replace the sheet's current column order.
            this.ColumnIndexes.Clear();
            // Steps from the MoveInfo start tag onto its first child, so the reader must be on
            // MoveInfo when this is called.
            r.Read();
            // In effect the loop runs while the current node is named Info, since the MoveInfo
            // test can only fail when the Info test already has; a node with any other name,
            // including the closing MoveInfo, ends it.
            while (!r.Name.Equals("MoveInfo") && r.Name.Equals("Info")) {
                XmlNodeType xmlNodeType = r.NodeType;
                if (xmlNodeType == XmlNodeType.Element && r.Name.Equals("Info")) {
                    // A missing attribute leaves its value at -1, and the check below then ignores
                    // that pair.
                    if (r.MoveToAttribute(("vIndex")) || r.MoveToAttribute(("vindex"))) vInd = XmlConvert.ToInt32(r.Value);
					if (r.MoveToAttribute(("mIndex")) || r.MoveToAttribute(("mindex"))) mInd = XmlConvert.ToInt32(r.Value);
                    // Example: vIndex=3 and mIndex=0 on a map of length 2 grow the map to length 4
                    // and set entry 3 to 0.
                    if (vInd >= 0 && mInd >= 0) {
                        // The loaded move is stored at its view position, the map grown to hold
                        // it; no other entry moves.
                        if (vInd >= this.ColumnIndexes.Length) this.ColumnIndexes.Length = vInd + 1;
                        this.ColumnIndexes[vInd] = mInd;
                    }
                }
                r.Read();
                // Both values are reset after each node, so a later Info that lacks an attribute
                // cannot reuse the previous pair.
                vInd = -1;
                mInd = -1;

            }

            return true;
        }
        
        /// <summary>
        /// Writes the same models and move map as the other overload, but here the row and column
        /// header models come before the data area.
        /// </summary>
        bool ISerializeData.Serialize(XmlTextWriter w, bool saveDataSource) {
            // serialize the data
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(RowHeaderDataModel, "RowHeader", w);
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnHeaderDataModel, "ColumnHeader", w);
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(DataModel, "DataArea", w);
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(SheetCornerDataModel, "SheetCorner", w);
            FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnFooterDataModel, "ColumnFooter", w);
            SerializeMoveInfo(w);
            return true;
        }
        #endregion

        #region ISerializePresentation Members
        /// <summary>
        /// Writes presentation state: the non-empty axis, span and style models grouped under
        /// wrapper elements, then single styles, skin, grouping, load-on-demand settings and the
        /// top row. While this runs, the sheet's NamedStyles is detached from each style model that
        /// shares it, and it is reattached at the end.
        /// </summary>
        bool ISerializePresentation.Serialize(XmlTextWriter w) {
            // serialize the presentation
            NamedStyleCollection NamedStyles = this.NamedStyles;
            bool flag = false;
            INamedStyleSupport nss;

            // -------------------------------------------------------------------------------------
            // first to check if the component serialized
            bool sscs = SheetCornerStyleModel != null && !(SheetCornerStyleModel.IsEmpty());
            bool scss = SheetCornerSpanModel != null && !(SheetCornerSpanModel.IsEmpty());
            bool csacs = ColumnFooterRowAxisModel != null && !(ColumnFooterRowAxisModel.IsEmpty());
            bool cssms = ColumnFooterSpanModel != null && !(ColumnFooterSpanModel.IsEmpty());
            bool cfsms = ColumnFooterStyleModel != null && !(ColumnFooterStyleModel.IsEmpty());

            bool rows = RowAxisModel != null && !(RowAxisModel.IsEmpty());
            bool cols = ColumnAxisModel != null && !(ColumnAxisModel.IsEmpty());
            bool rhcs = RowHeaderColumnAxisModel != null && !(RowHeaderColumnAxisModel.IsEmpty());
            bool chrs = ColumnHeaderRowAxisModel != null && !(ColumnHeaderRowAxisModel.IsEmpty());
            // amc covers the five axis models, abcd the five span models and defg the five style
            // models. For example, if only SpanModel holds spans, abcd is true and SpanModels gets
            // a single DataArea child.
            bool amc = rows || cols || rhcs || chrs || csacs;
            bool rhsms = RowHeaderSpanModel != null && !(RowHeaderSpanModel.IsEmpty());
            bool chsms = ColumnHeaderSpanModel != null && !(ColumnHeaderSpanModel.IsEmpty());
            bool sms = SpanModel != null && !(SpanModel.IsEmpty());
            bool abcd = rhsms || chsms || sms || scss || cssms;

            bool rhss = RowHeaderStyleModel != null && !(RowHeaderStyleModel.IsEmpty());
            bool chss = ColumnHeaderStyleModel != null && !(ColumnHeaderStyleModel.IsEmpty());
            bool ss = StyleModel != null && !(StyleModel.IsEmpty());
            bool defg = rhss || chss || ss || sscs || cfsms;

            bool mrs = MessageRowStyle != null && !(MessageRowStyle.IsEmpty);
            bool scs = SheetCornerStyle != null && !(SheetCornerStyle.IsEmpty);

            bool hasActiveKin = ActiveSkin != null;

            // Start Serialize
            // -------------------------------------------------------------------------------------
            if (protect == false) w.WriteElementString("Protect", protect.ToString());

            #region Serialize items that should be serialized independently

            // Detaching happens only when the sheet has named styles. A model is detached only if
            // it holds the very same collection instance, compared by reference; a model holding a
            // different collection keeps it.
            if (NamedStyles != null && NamedStyles.Count > 0) {
                // detach the NamedStyles from the style models while they are serialized
                if (StyleModel is INamedStyleSupport) {
                    nss = (INamedStyleSupport)StyleModel;
                    if (nss.NamedStyles == NamedStyles)
                        nss.NamedStyles = null;
                }
                if (ColumnHeaderStyleModel is INamedStyleSupport) {
                    nss = (INamedStyleSupport)ColumnHeaderStyleModel;
                    if (nss.NamedStyles == NamedStyles)
                        nss.NamedStyles = null;
                }
                if (RowHeaderStyleModel is INamedStyleSupport) {
                    nss = (INamedStyleSupport)RowHeaderStyleModel;
                    if (nss.NamedStyles == NamedStyles)
                        nss.NamedStyles = null;
                }
                if (SheetCornerStyleModel is INamedStyleSupport) {
                    nss = (INamedStyleSupport)SheetCornerStyleModel;
                    if (nss.NamedStyles == NamedStyles)
                        nss.NamedStyles = null;
                }
                if (ColumnFooterStyleModel is INamedStyleSupport) {
                    nss = (INamedStyleSupport)ColumnFooterStyleModel;
                    if (nss.NamedStyles == NamedStyles)
                        nss.NamedStyles = null;
                }
                // flag records that the detach pass ran, so the restore pass at the end runs
                // exactly when this block did.
                flag = true;
            }

            // ActiveSkin should be serialized to as an independent element
            if (hasActiveKin)
                FarPoint.Web.Spread.Model.Serializer.SerializeObject(ActiveSkin, "ActiveSkin", w);
            
            // HeaderGrayAreaColor is also a Props entry, so a non-default value can appear in both
            // the Settings and Presentation sections.
            if (!FarPoint.Web.Spread.Model.Serializer.IsDefaultValue(this, "HeaderGrayAreaColor", HeaderGrayAreaColor))
                FarPoint.Web.Spread.Model.Serializer.SerializeColor(this.HeaderGrayAreaColor, "HeaderGrayAreaColor", w);
            
            if (amc) {
                w.WriteStartElement("AxisModels");
                if (rows) FarPoint.Web.Spread.Model.Serializer.SerializeObject(RowAxisModel, "Row", w);
                if (cols) FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnAxisModel, "Column", w);
                if (rhcs) FarPoint.Web.Spread.Model.Serializer.SerializeObject(RowHeaderColumnAxisModel, "RowHeaderColumn", w);
                if (chrs) FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnHeaderRowAxisModel, "ColumnHeaderRow", w);
                if (csacs) FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnFooterRowAxisModel, "ColumnFooterRow", w);
                w.WriteEndElement();
            }

            if (abcd) {
                w.WriteStartElement("SpanModels");
                if (rhsms) FarPoint.Web.Spread.Model.Serializer.SerializeObject(RowHeaderSpanModel, "RowHeader", w);
                if (chsms) FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnHeaderSpanModel, "ColumnHeader", w);
                if (sms) FarPoint.Web.Spread.Model.Serializer.SerializeObject(SpanModel, "DataArea", w);
                if (scss) FarPoint.Web.Spread.Model.Serializer.SerializeObject(SheetCornerSpanModel, "SheetCorner", w);
                if (cssms) FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnFooterSpanModel, "ColumnFooter", w);
                w.WriteEndElement();
            }
            if (defg) {
                w.WriteStartElement("StyleModels");
                if (rhss) FarPoint.Web.Spread.Model.Serializer.SerializeObject(RowHeaderStyleModel, "RowHeader", w);
                if (chss) FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnHeaderStyleModel, "ColumnHeader", w);
                if (ss) FarPoint.Web.Spread.Model.Serializer.SerializeObject(StyleModel, "DataArea", w);
                if (sscs) FarPoint.Web.Spread.Model.Serializer.SerializeObject(SheetCornerStyleModel, "SheetCorner", w);
                if (cfsms) FarPoint.Web.Spread.Model.Serializer.SerializeObject(ColumnFooterStyleModel, "ColumnFooter", w);
                w.WriteEndElement();
            }
            
            if (mrs) {
                FarPoint.Web.Spread.Model.Serializer.SerializeObject(MessageRowStyle, "MessageRowStyle", w);
            }

            if (scs) {
                FarPoint.Web.Spread.Model.Serializer.SerializeObject(SheetCornerStyle, "SheetCornerStyle", w);
            }
            #endregion
            
            // GroupInfos should be serialize
            GroupInfoCollection col = this.GroupInfos;
            if (col != null && col.Count > 0) {
                FarPoint.Web.Spread.Model.Serializer.SerializeObject(col, "GroupInfos", w);
            }

            // bool.ToString gives "True", and lowering it yields "true", the XML Schema boolean
            // form.
            w.WriteElementString("AllowLoadOnDemand", AllowLoadOnDemand.ToString(CultureInfo.InvariantCulture).ToLower());
            w.WriteElementString("LoadRowIncrement ", LoadRowIncrement.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("LoadInitRowCount ", LoadInitRowCount.ToString(CultureInfo.InvariantCulture));

            col = this.GroupFooterInfos;
            if (col != null && col.Count > 0) {
                FarPoint.Web.Spread.Model.Serializer.SerializeObject(col, "GroupFooterInfos", w);
            }
            // The top row is written every time, using invariant-culture digits.
            w.WriteElementString("TopRow", TopRow.ToString(CultureInfo.InvariantCulture));

            bool preS = PreviewRowStyle != null && !(PreviewRowStyle.IsEmpty);
            
            if (preS) { // PreviewRowStyle
                FarPoint.Web.Spread.Model.Serializer.SerializeObject(PreviewRowStyle, "PreviewRowStyle", w);
            }

            // The restore pass is not in a finally block, so an exception thrown while writing
            // leaves the detached models without the collection.
            if (flag) // restore namedstyle
            {
                if (StyleModel is INamedStyleSupport) {
                    nss = (INamedStyleSupport)StyleModel;
                    // Any style model implementing INamedStyleSupport whose collection is null or
                    // empty gets the sheet's collection here, including a model that had none
                    // before this call.
                    if (nss.NamedStyles == null || nss.NamedStyles.Count == 0)
                        nss.NamedStyles = NamedStyles;
                }
                if (ColumnHeaderStyleModel is INamedStyleSupport) {
                    nss = (INamedStyleSupport)ColumnHeaderStyleModel;
                    if (nss.NamedStyles == null || nss.NamedStyles.Count == 0)
                        nss.NamedStyles = NamedStyles;
                }
                if (RowHeaderStyleModel is INamedStyleSupport) {
                    nss = (INamedStyleSupport)RowHeaderStyleModel;
                    if (nss.NamedStyles == null || nss.NamedStyles.Count == 0)
                        nss.NamedStyles = NamedStyles;
                }
                if (SheetCornerStyleModel is INamedStyleSupport) {
                    nss = (INamedStyleSupport)SheetCornerStyleModel;
                    if (nss.NamedStyles == null || nss.NamedStyles.Count == 0)
                        nss.NamedStyles = NamedStyles;
                }
                if (ColumnFooterStyleModel is INamedStyleSupport) {
                    nss = (INamedStyleSupport)ColumnFooterStyleModel;
                    if (nss.NamedStyles == null || nss.NamedStyles.Count == 0)
                        nss.NamedStyles = NamedStyles;
                }
            }

            return true;
            }
        #endregion

        #region Deserialization Methods

        #region '0' ISerializeSupport
        /// <summary>
        /// This is a code access security demand: each caller on the stack must hold unrestricted
        /// SecurityPermission, or a SecurityException is thrown.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Unrestricted = true)]
        bool ISerializeSupport.Deserialize(XmlNodeReader r) {
            // ExtractNode already moves the reader past the handled node
            bool read = true;
            // When a section has been extracted, read is false and the loop re-examines the
            // current node instead of calling Read. For example, after Settings is extracted the
            // reader may sit on the Styles start tag, which another Read would skip.
            while (!read || r.Read()) 
            {
                read = true;
                if (r.NodeType == XmlNodeType.Element) {
                    if (r.Name.Equals("Settings"))
                    {
                        // When the sheet is loading itself, any Settings, Styles or Presentation
                        // section means more than data is being loaded, so loadingDataOnly is
                        // cleared; a Data section alone leaves the flag unchanged.
                        if (loadingSelf) loadingDataOnly = false;
                        (this as ISerializeSettings).Deserialize(FarPoint.Web.Spread.Model.Serializer.ExtractNode(r));
                        read = false;
                    }
                    else if (r.Name.Equals("Styles"))
                    {
                        if (loadingSelf) loadingDataOnly = false;
                        (this as ISerializeStyles).Deserialize(FarPoint.Web.Spread.Model.Serializer.ExtractNode(r));
                        read = false;
                    }
                    else if (r.Name.Equals("Data"))
                    {
                        (this as ISerializeData).Deserialize(FarPoint.Web.Spread.Model.Serializer.ExtractNode(r));
                        read = false;
                    }
                    else if (r.Name.Equals("Presentation"))
                    {
                        if (loadingSelf) loadingDataOnly = false;
                        (this as ISerializePresentation).Deserialize(FarPoint.Web.Spread.Model.Serializer.ExtractNode(r));
                        read = false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region '1' Settings
        /// <summary>
        /// Reads the Categories subtree. Each element named after a Props entry arms startE with i
        /// left at that entry, and the text node that follows converts and assigns the value.
        /// Example: an AllowPage element containing "true" matches the AllowPage entry,
        /// DeserializeProp converts "true" against the stored value, and the result is set through
        /// the AllowPage property descriptor. Always returns true.
        /// </summary>
        private bool DeserializeCategories(XmlNodeReader r) {
            bool read = true;
            bool startE = false;
            int i = 0;
            int len;
            object o;
            PropertyDescriptorCollection pc;

            // Property descriptors are fetched once and looked up by entry name for each value; a
            // name with no matching public property is converted but not assigned.
            pc = TypeDescriptor.GetProperties(this);
            // Props may still be null when reading comes before any write, so it is built on
            // demand here.
            if (this.Props == null)
                this.InitPropArray();
            len = Props.Length;
            while (!read || r.Read()) {
                read = true;
                switch (r.NodeType) {
                    case XmlNodeType.Element:
                        // Category wrapper elements carry no value of their own and their children
                        // are matched one by one, so the category an entry appears under is not
                        // checked.
                        if (r.Name.Equals("Appearance")) break;
                        if (r.Name.Equals("Behavior")) break;
                        if (r.Name.Equals("Layout")) break;
                        // On a match the loop breaks with i still pointing at the matching entry,
                        // which the Text case uses; without a match i ends at len and startE stays
                        // false.
                        for (i = 0; i < len; i++)
                            if (r.Name.Equals(Props[i].name)) {
                                // Sub-element entries are read as whole objects by
                                // Serializer.CreateObjectInstanceAndDeserialize. read is set to
                                // false so that the node the reader is left on is examined next
                                // without another Read.
                                if (Props[i].createSubElement) {
                                    // These are Design Time Components
                                    // They are slightly different from the rest due to the
                                    // way they should be deserialized.
                                    if (Props[i].name.Equals("SelectionBorder"))
                                    {
                                    	o = FarPoint.Web.Spread.Model.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Border));
                                    	if (o != null) this.SelectionBorder  = (Border)o;
                                    	read = false;
                                    }
                                    else if (Props[i].name.Equals("MessageRowStyle"))
                                    {
                                    	o = FarPoint.Web.Spread.Model.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Appearance));
                                    	if (o != null) this.MessageRowStyle = (Appearance) o;
                                    	read = false;
                                    }
                                }
                                else
                                    startE = true;
                                break;
                            }
                        // A matched plain entry skips the legacy-name check below.
                        if (startE) break;
                        // backward compatibility: used to be "AllowFormula"
                        if (r.Name.Equals("AllowFormula")) {
                            // The legacy element AllowFormula is redirected by leaving i at the
                            // AllowUserFormulas entry, so its text sets that property.
                            for (i = 0; i < len; i++) {
                                if (Props[i].name.Equals("AllowUserFormulas"))
                                    break;
                            }
                            startE = true;
                        }
                        break;
                    // Text that arrives with no armed entry, such as the value of an unknown
                    // element, stops reading with a SerializationException.
                    case XmlNodeType.Text:
                        if (!startE)
                            throw new SerializationException("!!!unmapped element or attribute value!!!");
                        // The stored value is passed by reference together with the raw text. The
                        // property is assigned only when the result is non-null and is an instance
                        // of the property's declared type, so a null or mismatched result leaves
                        // the property unchanged.
                        o = DeserializeProp(ref Props[i].prop, r.Value);
                        PropertyDescriptor pd = pc[Props[i].name];
                        if (o != null && pd != null && pd.PropertyType.IsInstanceOfType(o)) pd.SetValue(this, o);
                        // Disarming after each value makes the next value wait for its own
                        // matching element.
                        startE = false;
                        break;
                }
            }

            return true;
        }
        #endregion

        #endregion
    }
}
