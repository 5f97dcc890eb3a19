/*
 * Reads and writes a sheet's XML form. The top-level ISerializeSupport.Deserialize walks the sheet
 * element and hands each named section (Settings, Styles, Data, Presentation, Drawing, Sparklines)
 * to its own reader as an extracted subtree. While it runs, the isDeserializing, isLoadingDocument
 * and isDeserializingSection flags are set and the workbook's UI manager is suspended. The section
 * readers share one pull-loop pattern: a read flag is cleared after a subtree is handed off, so
 * the next pass examines the current node without calling Read again. Sparkline formulas are
 * written and reloaded under R1C1 reference style, and the sheet's own style is put back
 * afterwards.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    partial class SheetView
    {
        /// <summary>
        /// Presentation output that also takes a property table and a target object; both go
        /// unchanged to the shared writer with the flag set to true.
        /// </summary>
        bool ISerializePresentation2.Serialize2(System.Xml.XmlTextWriter writer, Hashtable properties, object target)
        {
            return this.SerializePresentationModels(writer, true, properties, target);
        }

        /// <summary>
        /// Plain presentation output: the same shared writer with the flag false and no property
        /// table or target.
        /// </summary>
        bool ISerializePresentation.Serialize(XmlTextWriter writer)
        {
            return this.SerializePresentationModels(writer, false, null, null);
        }

        /// <summary>
        /// Reads drawing shapes from the reader first, then scans the rest of the nodes for a
        /// SparklineContainer element. A container found there replaces the current one and has its
        /// formulas reloaded.
        /// </summary>
        bool ISerializeDrawing.Deserialize(XmlNodeReader reader)
        {
            drawingShapes.Deserialize(reader);
            // An existing default container is rebound to this sheet even when the stream has no
            // sparkline element.
            if (sparklineContainer is DefaultSparklineContainer)
            {
                ((DefaultSparklineContainer)sparklineContainer).ChangeOwner(this);
            }

            // When false, the node the reader already sits on is examined instead of reading a new
            // one; this is needed after a nested deserializer has moved the reader itself.
            bool bRead = true;
            while (true)
            {
                if (bRead == true)
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                else
                {
                    bRead = true;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (reader.Name.Equals("SparklineContainer"))
                    {
                        // The reader is passed directly, so the container instance comes from the
                        // element; the writer below records the concrete type name in a "class"
                        // attribute.
                        object container = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ISparklineContainer));
                        if (container != null)
                        {
                            sparklineContainer = (ISparklineContainer)container;
                            // Formulas are reloaded under R1C1, the same style Serialize switches
                            // to before writing them, and the caller's style is restored
                            // afterwards.
                            FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle = ReferenceStyle;
                            ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                            sparklineContainer.Owner = this;
                            this.ReloadFormulas();
                            ReferenceStyle = referenceStyle;
                            // Subscribed only for a newly read container, so sparkline model
                            // changes reach OnSparklineModelUpdated.
                            sparklineContainer.Changed += new SparklineModelEventHandler(OnSparklineModelUpdated);
                        }
                        // The nested call consumed the element, so the following pass inspects the
                        // current node without reading past it.
                        bRead = false;
                    }
                }
            }
            // Runs after the whole drawing stream is consumed.
            this.CloseModelessForms();
            return true;
        }

        bool ISerializeDrawing.Serialize(XmlTextWriter writer)
        {
            // Shapes are always written, under the DrawingContainer element name, before any
            // sparkline data.
            Serializer.SerializeObject(drawingShapes, "DrawingContainer", writer, Assembly.GetExecutingAssembly());
            if (sparklineContainer != null)
            {
                // The sheet's reference style is saved so the finally block can restore it and
                // reload formulas even if writing throws.
                FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle = ReferenceStyle;
                try
                {
                    // Switching to R1C1 and reloading makes the container's formulas serialize in
                    // the same style that Deserialize uses when it reloads them.
                    ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                    this.ReloadFormulas();
                    writer.WriteStartElement("SparklineContainer");
                    // The full type name lets the reader create the same concrete container class.
                    writer.WriteAttributeString("class", sparklineContainer.GetType().FullName);
                    ((ISerializeSupport)sparklineContainer).Serialize(writer);
                    writer.WriteEndElement();
                }
                finally
                {
                    ReferenceStyle = referenceStyle;
                    this.ReloadFormulas();
                }
            }
            return true;
        }

        /// <summary>
        /// Top-level sheet reader. It dispatches each known section element to its reader and
        /// ignores any other element. It then refreshes the data model and ends initialization, and
        /// finally restores the load flags and raises the deserialized event.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            // These flags are raised before any section is read so that code reacting to property
            // changes can tell a load is in progress.
            isDeserializing = true;
            this.CloseModelessForms();
            bool flag = true;
            this.isDeserializingSection = true;
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // The previous loading state is kept so a nested load does not clear the flag set by
            // an outer one.
            bool oldLoadingState = this.isLoadingDocument;
            // The UI manager is reached through the worksheet's workbook set; it may be null, and
            // every use checks for that.
            var spreadUiManager = ((global::CustomWorkbookSet)((GrapeCity.Spreadsheet.WorkbookBase)Worksheet.WorkbookImpl).WorkbookSet).WinUIManager;

            try
            {
                this.isLoadingDocument = true;
                if (spreadUiManager != null)
                {
                    // UI processing is suspended for the whole load; the finally block resumes it
                    // even when a section throws.
                    spreadUiManager.SuspendProcessUIManager();
                }
                while (true)
                {
                    if (flag)
                    {
                        if (!reader.Read())
                        {
                            break;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("Settings"))
                        {
                            // Any section other than Data clears isDeserializingSection before it
                            // is read; the Data branch leaves the flag as it is.
                            this.isDeserializingSection = false;
                            ((ISerializeSettings)this).Deserialize(Serializer.ExtractNode(reader));
                            // Each section reader received an extracted subtree, so the outer
                            // reader's current node is examined again instead of skipping it.
                            flag = false;
                        }
                        else if (reader.Name.Equals("Styles"))
                        {
                            this.isDeserializingSection = false;
                            ((ISerializeStyles)this).Deserialize(Serializer.ExtractNode(reader));
                            flag = false;
                        }
                        else if (reader.Name.Equals("Data"))
                        {
                            ((ISerializeData)this).Deserialize(Serializer.ExtractNode(reader));
                            flag = false;
                        }
                        else if (reader.Name.Equals("Presentation"))
                        {
                            this.isDeserializingSection = false;
                            ((ISerializePresentation)this).Deserialize(Serializer.ExtractNode(reader));
                            flag = false;
                        }
                        else if (reader.Name.Equals("Drawing"))
                        {
                            this.isDeserializingSection = false;
                            ((ISerializeDrawing)this).Deserialize(Serializer.ExtractNode(reader));
                            flag = false;
                        }
                        else if (reader.Name.Equals("Sparklines"))
                        {
                            this.isDeserializingSection = false;
                            ((ISerializeSupport)this.SparklineContainer).Deserialize(Serializer.ExtractNode(reader));
                            flag = false;
                        }
                    }
                }
                // Runs once after all sections, so the data model reflects every section read.
                RefreshDataModel();
                // EndInit runs under R1C1 so formulas processed while initialization completes use
                // that style; the caller's style is restored right after.
                FarPoint.Win.Spread.Model.ReferenceStyle referenceStyle = ReferenceStyle;
                ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                ((ISupportInitialize)this).EndInit();
                ReferenceStyle = referenceStyle;
            }
            finally
            {
                // Restores state whether or not reading succeeded.
                this.isLoadingDocument = oldLoadingState;
                isDeserializing = false;
                if (spreadUiManager != null)
                {
                    spreadUiManager.ResumeProcessUIManager();
                }
            }

            // Cleared only after a load that did not throw.
            isDeserializingSection = false;

            // Subscribers are notified only after the flags are restored and the UI manager is
            // resumed.
            if (deserializedHandler != null)
            {
                deserializedHandler(this, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// Reads the Categories subtree. Group elements such as Appearance are skipped, a few
        /// special elements are deserialized as objects or fonts, and any other element name is
        /// looked up in propertySlots so its following text node becomes that property's value. A
        /// Protect value is held back and applied last.
        /// </summary>
        private bool DeserializeCategories(XmlNodeReader reader)
        {
            bool bRead = true;
            bool bAssignPropertiesValue = false;
            int index = 0;
            object obj;

            // Property descriptors let values be set by name and type-checked before assignment.
            PropertyDescriptorCollection pd = TypeDescriptor.GetProperties(this);
            if (this.propertySlots == null)
            {
                // The slot table is built lazily on first use.
                InitPropArray();
            }
            int count = this.propertySlots.Length;
            PropertyDescriptor property;
            // bUsingNewProtect marks that the next text node belongs to a Protect element;
            // bProtected and bProtect hold the parsed value until the loop ends.
            bool bProtected = false;
            bool bProtect = false;
            bool bUsingNewProtect = false;
            while (true)
            {
                if (bRead == true)
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                else
                {
                    bRead = true;
                }
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Group elements carry no value of their own; their children are handled
                        // by later passes.
                        if (reader.Name.Equals("Appearance"))
                            continue;
                        else if (reader.Name.Equals("Behavior"))
                            continue;
                        else if (reader.Name.Equals("Layout"))
                            continue;
                        else if (reader.Name.Equals("Miscellaneous"))
                        {
                            // Reads one node ahead to see whether a Tag element follows; the
                            // second Read moves past the node reached after that.
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Tag"))
                            {
                                Tag = Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(object));
                            }
                            reader.Read();
                        }
                        else if (reader.Name.Equals("GroupBarInfo"))
                        {
                            // The result is cast to the property's type, so an element of a
                            // different type throws InvalidCastException.
                            this.GroupBarInfo = (GroupBarInfo)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(object));
                            bRead = false;
                        }
                        else if (reader.Name.Equals("ScrollingContentInfo"))
                        {
                            this.ScrollingContentInfo = (ScrollingContentInfo)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(object));
                            bRead = false;
                        }
                        else if (reader.Name.Equals("PreviewRowInfo"))
                        {
                            this.PreviewRowInfo = (PreviewRowInfo)Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(reader), typeof(object));
                            bRead = false;
                        }
                        else if (reader.Name.Equals("LockFont"))
                        {
                            LockFont = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
                            bRead = false;
                        }
                        else if (reader.Name.Equals("NullFont"))
                        {
                            NullFont = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
                            bRead = false;
                        }
                        else if (reader.Name.Equals("SelectionFont"))
                        {
                            SelectionFont = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
                            bRead = false;
                        }
                        else if (reader.Name.Equals("Protect"))
                        {
                            // Only marks the state; the value arrives in the next text node.
                            bUsingNewProtect = true;
                        }
                        else
                        {
                            // Linear search over the slot labels. With no match, index ends equal
                            // to count and no value is assigned for this element.
                            index = 0;
                            while (index < count)
                            {
                                if (reader.Name.Equals(this.propertySlots[index].Label))
                                {
                                    bAssignPropertiesValue = true;
                                    break;
                                }
                                index++;
                            }
                        }
                        continue;

                    case XmlNodeType.Text:
                        if (bAssignPropertiesValue)
                        {
                            // The converter is chosen by the slot's current value: string slots
                            // use the string reader, BackgroundImage is decoded as an image, and
                            // everything else goes through DeserializeProperty with the slot value
                            // as a template.
                            if (this.propertySlots[index].Value is string)
                                obj = Serializer.DeserializeString(reader);
                            else if (propertySlots[index].Label == "BackgroundImage")
                                obj = Serializer.DeserializeImage(reader.Value);
                            else
                                obj = DeserializeProperty(ref propertySlots[index].Value, reader.Value);
                            property = pd[this.propertySlots[index].Label];

                            // The property is set only when the converted object fits the
                            // property's type; a null or mismatched result is skipped but still
                            // recorded below.
                            if (obj != null && property != null && property.PropertyType.IsInstanceOfType(obj))
                            {
                                property.SetValue(this, obj);
                            }
                            PropertyValues.Add(this.propertySlots[index].Label, obj);
                            bAssignPropertiesValue = false;
                        }
                        else
                        {
                            // Text outside any matched property or Protect element is treated as
                            // an unmapped element and stops reading with a SerializationException.
                            if (!bUsingNewProtect)
                            {
                                throw new SerializationException(SpreadResources.ResourceStrings2.GetString("RalraNo.UnmappedElementOrAttribute"));
                            }
                            bProtected = true;
                            // The text is lowercased first, so "True" becomes "true" and
                            // XmlConvert.ToBoolean returns true.
                            bProtect = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            bUsingNewProtect = false;
                            // Records that the sheet's protection came from the stream.
                            hasProtectOverride = true;
                        }
                        continue;

                    default:
                        continue;
                }
            }
            // Protection is applied after every other category property, with protectPending set
            // first.
            if (bProtected)
            {
                protectPending = true;
                property = pd["Protect"];
                property.SetValue(this, bProtect);
                PropertyValues.Add("Protect", bProtect);
                bUsingNewProtect = false;
            }
            return true;
        }

        /// <summary>
        /// This will deserialize all settings on the SheetView from the specified
        /// reader.
        /// </summary>
        /// <param name="reader">The reader positioned on the settings node.</param>
        /// <returns>Boolean indicates that it is succeed or not.</returns>
        bool ISerializeSettings.Deserialize(XmlNodeReader reader)
        {
            // Each of these flags is raised by a start tag, tells the Text case which setting the
            // next text node holds, and is lowered by the matching end tag.
            bool bRead = true;
            bool bSheetName = false;
            bool bTabColor = false;
            bool bFrozenLineColor = false;
            bool bFrozenLineColorT = false;
            bool bAllowAutoSortColumns = false;
            bool bColumnHeaderAutoSortIndex = false;
            bool bColumnHeaderAutoFilterIndex = false;
            // The table is cleared even for an empty Settings element.
            PropertyValues.Clear(); //Clear the Hashtable.

            // An empty element returns before BeginInit, so no BeginInit/EndInit pair is started.
            if (reader.IsEmptyElement)
            {
                return true;
            }

            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // only begin init for the deserialize process.
            deserializing = true;

            while (true)
            {
                if (bRead == true)
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                else
                    bRead = true;

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("SheetName"))
                        {
                            bSheetName = true;
                        }
                        else if (reader.Name.Equals("tabColor"))
                        {
                            bTabColor = true;
                        }
                        else if (reader.Name.Equals("frozenLineColor"))
                        {
                            bFrozenLineColor = true;
                        }
                        else if (reader.Name.Equals("frozenLinethickness"))
                        {
                            bFrozenLineColorT = true;
                        }
                        else if (reader.Name.Equals("PrintInfo"))
                        {
                            ((ISerializeSupport)PrintInfo).Deserialize(Serializer.ExtractNode(reader));
                            bRead = false;
                        }
                        else if (reader.Name.Equals("Categories"))
                        {
                            DeserializeCategories(Serializer.ExtractNode(reader));
                            bRead = false;
                        }
                        else if (reader.Name.Equals("SelectionModel"))
                        {
                            // Replacing the selection model can change the unit and policy, so
                            // both are read first and assigned again after the swap.
                            var value = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.Model.ISheetSelectionModel));
                            if (value != null)
                            {
                                // The SelectionModel,SelectionPolicy and SelectionUnit may be changed  
                                FarPoint.Win.Spread.Model.SelectionUnit selectionunit = SelectionUnit;
                                FarPoint.Win.Spread.Model.SelectionPolicy selectionpolicy = SelectionPolicy;
                                this.SelectionModel = (FarPoint.Win.Spread.Model.ISheetSelectionModel)value;
                                SelectionUnit = selectionunit;
                                SelectionPolicy = selectionpolicy;
                            }
                            bRead = false;
                        }
                        else if (reader.Name.Equals("TitleInfo"))
                        {
                            object obj2 = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TitleInfo));
                            if (obj2 != null)
                            {
                                this.TitleData = (TitleInfo)obj2;
                                // The new title object is hooked to the sheet's child-change
                                // handler; the old object's subscription is left as it was.
                                this.TitleData.Changed += new global::PropertyChangedHandler(this.HandleChildPropertyChanged);
                            }
                            bRead = false;
                        }
                        else if (reader.Name.Equals("AutoSortColumns"))
                        {
                            // ColumnHeaderAutoSortIndex and Column are recognized only while
                            // inside AutoSortColumns.
                            bAllowAutoSortColumns = true;
                        }
                        else if (bAllowAutoSortColumns && reader.Name.Equals("ColumnHeaderAutoSortIndex"))
                        {
                            bColumnHeaderAutoSortIndex = true;
                        }
                        else if (bAllowAutoSortColumns && reader.Name.Equals("Column"))
                        {
                            // Columns without an index attribute, or with an index outside 0 to
                            // ColumnCount-1, are skipped; for example index 5 on a 5-column sheet
                            // is ignored.
                            if (!reader.MoveToAttribute("index"))
                            {
                                continue;
                            }
                            // XmlConvert.ToInt32 throws FormatException for text that is not an
                            // integer.
                            var columnIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
                            if (0 > columnIndex) { continue; }
                            if (columnIndex >= ColumnCount) { continue; }
                            if (reader.MoveToAttribute("allowAutoSort"))
                            {
                                this.AllowAutoSort2[columnIndex] =
                                    XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            // The two attributes are independent: a missing showSortIndicator
                            // leaves the allowAutoSort value already stored in place.
                            if (!reader.MoveToAttribute("showSortIndicator"))
                            {
                                continue;
                            }
                            this.ShowIndicator2[columnIndex] =
                                XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (reader.Name.Equals("ColumnHeaderAutoFilterIndex"))
                        {
                            bColumnHeaderAutoFilterIndex = true;
                        }
                        else if (reader.Name.Equals("StyleRowFilter"))
                        {
                            // The filter reads its own element from the reader, finishes through
                            // its deserialization callback, and is installed with SetRowFilter
                            // before being applied to the rows.
                            StyleRowFilter headerFilter = new StyleRowFilter(this);
                            headerFilter.Deserialize(reader);
                            if (headerFilter != null)
                            {
                                ((System.Runtime.Serialization.IDeserializationCallback)headerFilter).OnDeserialization(this);
                            }
                            SetRowFilter(headerFilter, true, false);
                            headerFilter.ApplyAutoFilter();
                        }
                        else if (reader.Name.Equals("HideRowFilter"))
                        {
                            // Same sequence as the style filter, for the filter type that hides
                            // rows.
                            HideRowFilter headerStructureFilter = new HideRowFilter(this);
                            headerStructureFilter.Deserialize(reader);
                            if (headerStructureFilter != null)
                            {
                                ((System.Runtime.Serialization.IDeserializationCallback)headerStructureFilter).OnDeserialization(this);
                            }
                            SetRowFilter(headerStructureFilter, true, false);
                            headerStructureFilter.ApplyAutoFilter();
                        }
                        continue;

                    case XmlNodeType.Text:
                        // The first raised flag decides which setting the text node sets.
                        if (bSheetName)
                        {
                            SheetName = reader.Value;
                        }
                        else if (bTabColor)
                        {
                            // Color text is parsed and converted to the worksheet's color data
                            // form.
                            this.worksheet.TabColor = Serializer.DeserializeColorValue(reader.Value).ToColorData();
                        }
                        else if (bFrozenLineColor)
                        {
                            this.worksheet.Options.FrozenLineColor = Serializer.DeserializeColorValue(reader.Value).ToColorData();
                        }
                        else if (bFrozenLineColorT)
                        {
                            // Thickness is read as an integer; non-integer text throws
                            // FormatException.
                            this.worksheet.Options.FrozenLineThickness = System.Xml.XmlConvert.ToInt32(reader.Value);
                        }
                        else if (bColumnHeaderAutoSortIndex)
                        {
                            autoSortColumnIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
                        }
                        else if (bColumnHeaderAutoFilterIndex)
                        {
                            autoFilterColumnIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
                        }
                        continue;

                    case XmlNodeType.EndElement:
                        // The name is checked along with the flag, so an end tag of an unrelated
                        // nested element leaves the pending setting active.
                        if (bSheetName && reader.Name.Equals("SheetName"))
                        {
                            bSheetName = false;
                        }
                        else if (bTabColor && reader.Name.Equals("tabColor"))
                        {
                            bTabColor = false;
                        }
                        else if (bFrozenLineColor && reader.Name.Equals("frozenLineColor"))
                        {
                            bFrozenLineColor = false;
                        }
                        else if (bFrozenLineColorT && reader.Name.Equals("frozenLinethickness"))
                        {
                            bFrozenLineColorT = false;
                        }
                        else if (bColumnHeaderAutoSortIndex && reader.Name.Equals("ColumnHeaderAutoSortIndex"))
                        {
                            bColumnHeaderAutoSortIndex = false;
                        }
                        else if (bAllowAutoSortColumns && reader.Name.Equals("AutoSortColumns"))
                        {
                            bAllowAutoSortColumns = false;
                        }
                        continue;
                }
            }
            ((ISupportInitialize)this).EndInit();
            this.deserializing = false;// after end init the deserializing flag should be false.

            return true;
        }

        /// <summary>
        /// Reads the Styles section. A NamedStyles element replaces the sheet's named styles when
        /// an object is produced, and a Sparklines element here is passed to the sparkline
        /// container, as in the top-level reader.
        /// </summary>
        bool ISerializeStyles.Deserialize(XmlNodeReader reader)
        {
            bool bRead = true;
            // An empty element returns before BeginInit.
            if (reader.IsEmptyElement)
            {
                return true;
            }
            object obj;
            ((ISupportInitialize)this).BeginInit();
            while (true)
            {
                if (bRead == true)
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                else
                    bRead = true;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("NamedStyles"))
                        {
                            obj = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FarPoint.Win.Spread.NamedStyleCollection));
                            if (obj != null)
                            {
                                NamedStyles = (NamedStyleCollection)obj;
                            }
                            // The collection was read from this reader, so its current node is
                            // examined next instead of being skipped.
                            bRead = false;
                        }
                        else if (reader.Name.Equals("Sparklines"))
                        {
                            this.isDeserializingSection = false;
                            ((ISerializeSupport)this.SparklineContainer).Deserialize(Serializer.ExtractNode(reader));
                            bRead = false;
                        }
                        // This break only leaves the switch; the loop continues until Read returns
                        // false.
                        break;
                }
            }
            ((ISupportInitialize)this).EndInit();
            return true;
        }

        /// <summary>
        /// Sets a new column footer model and reports the change in footer row count to the sheet.
        /// For example, going from 2 rows to 5 gives splitRows 3 and calls OnAddColumnFooterRows(2,
        /// 3); going from 2 to 1 gives -1 and calls OnRemoveColumnFooterRows(1, 1).
        /// </summary>
        private void ApplyColumnFooterDataModel(FarPoint.Win.Spread.Model.ISheetDataModel value)
        {
            // Captured before the swap, because ColumnFooterRowCount reflects the new model
            // afterwards.
            int oldCount = this.ColumnFooterRowCount;

            var w = value as FarPoint.Win.Spread.Model.AggregationDataModel;
            if (w != null)
            {
                // For an aggregation model, base formula loading is held off while the model is
                // assigned and rows are added or removed, then resumed at the end.
                w.SuspendBaseFormulaLoading();
            }

            this.ColumnFooterDataModel = value;

            int splitRows = this.ColumnFooterRowCount - oldCount;

            if (splitRows != 0)
            {
                if (splitRows > 0)
                {
                    this.OnAddColumnFooterRows(oldCount, splitRows);
                }
                else
                {
                    // Removal starts at the new count and covers the rows past it.
                    this.OnRemoveColumnFooterRows(this.ColumnFooterRowCount, oldCount - this.ColumnFooterRowCount);
                }
            }

            if (w != null)
            {
                w.ResumeBaseFormulaLoading();
            }
        }
    }
}
