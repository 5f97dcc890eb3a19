/*
 * Writes the spreadsheet control's state to XML through several serialization interfaces, each
 * writing into an XmlTextWriter supplied by the caller. Settings go into a RootWorkbook element
 * followed by per-sheet settings. Styles write table styles and named styles, then only the sheets
 * that own a separate style collection. Data writes every sheet's cell data, and presentation
 * writes the skin, the font and each sheet's viewport and presentation. Each per-sheet element
 * carries its zero-based index and a saveVersion of 20, and the newer style and presentation paths
 * share a context list of sorted style lists: one per sheet, then a trailing workbook entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, System.ComponentModel.ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// Writes workbook-level settings inside one RootWorkbook element and closes it. Then each
        /// sheet writes its own settings through ISerializeSettings inside a sibling Sheets
        /// element. Every path that completes returns true.
        /// </summary>
        bool ISerializeSettings.Serialize(XmlTextWriter writer)
        {
            // The sheet count is read once here and reused by the per-sheet loop at the end of the
            // method.
            int sheetCount = Sheets.Count;
            bool sheetsStarted = false;

            // Opened here and closed just before the per-sheet loop, so every workbook setting
            // written below lands inside this element.
            writer.WriteStartElement("RootWorkbook");
            // Numbers are written with the invariant culture so the text is the same whatever the
            // current culture is. Booleans below go through bool.ToString and come out as True or
            // False.
            writer.WriteElementString("ActiveSheetIndex", spreadView.ActiveSheetIndex.ToString(CultureInfo.InvariantCulture));

            Dictionary<string, InputMap> inputMaps = new Dictionary<string, InputMap>();
            Dictionary<string, InputMap> defaultInputMaps = new Dictionary<string, InputMap>();
            // ShouldSerializeInputMap fills both dictionaries by key. The loop looks up every key
            // of inputMaps in defaultInputMaps, so a key missing there would throw
            // KeyNotFoundException.
            if (ShouldSerializeInputMap(inputMaps, defaultInputMaps))
            {
                writer.WriteStartElement("InputMaps");
                foreach (string key in inputMaps.Keys)
                {
                    InputMap map = inputMaps[key];
                    InputMap defaultMap = defaultInputMaps[key];
                    // A null map still produces an element named by its key, marked with
                    // IsNull="True", instead of being dropped from the output.
                    if (map == null)
                    {
                        writer.WriteStartElement(key);
                        writer.WriteAttributeString("IsNull", "True");
                        writer.WriteEndElement();
                    }
                    else
                    {
                        // IsParentDefault is changed only for the duration of the write. It
                        // records whether the map's parent equals the default map for the same
                        // key. The earlier value is put back afterwards, so the live map keeps its
                        // own setting.
                        bool wasParentDefault = map.IsParentDefault;
                        map.IsParentDefault = InputMapPersistence.AreInputMapsEqual(map.Parent, defaultMap);
                        Serializer.SerializeObject(map, key, writer);
                        map.IsParentDefault = wasParentDefault;
                    }
                }
                writer.WriteEndElement();
            }

            writer.WriteElementString("AllowDragDrop", spreadView.AllowDragDrop.ToString());
            writer.WriteElementString("ShowCellErrors", spreadView.ShowCellErrors.ToString());
            writer.WriteElementString("ShowOutline", spreadView.ShowOutline.ToString());
            writer.WriteElementString("ShowRowErrors", spreadView.ShowRowErrors.ToString());
            writer.WriteElementString("AllowDragFill", spreadView.AllowDragFill.ToString());
            writer.WriteElementString("EnableDragFillMenu", spreadView.EnableDragFillMenu.ToString());
            writer.WriteElementString("AllowCellOverflow", AllowCellOverflow.ToString());
            writer.WriteElementString("AllowColumnMove", AllowColumnMove.ToString());
            writer.WriteElementString("AllowColumnMoveMultiple", AllowColumnMoveMultiple.ToString());
            writer.WriteElementString("AllowEditOverflow", AllowEditOverflow.ToString());
            Serializer.SerializeEnum(RangeDragFillMode, "RangeDragFillMode", writer);

            // The CustomFillSeriesList element is always written. Only the lists from index
            // initialCount up to Count go inside it, each as one SeriesList element.
            writer.WriteStartElement("CustomFillSeriesList");
            for (int listIndex = spreadView.CustomFillSeriesList.initialCount; listIndex < spreadView.CustomFillSeriesList.Count; listIndex++)
            {
                List<string> items = spreadView.CustomFillSeriesList.GetCustomList(listIndex);
                // Each item is appended with a trailing comma and the last character is then cut
                // off. For example, items Mon, Tue, Wed build "Mon,Tue,Wed," and are written as
                // "Mon,Tue,Wed".
                string joined = string.Empty;
                for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
                {
                    joined = joined + items[itemIndex] + ",";
                }
                joined = joined.Substring(0, joined.Length - 1);
                writer.WriteElementString("SeriesList", joined);
            }
            writer.WriteEndElement();

            writer.WriteElementString("DragFillDataOnly", spreadView.DragFillDataOnly.ToString());
            Serializer.SerializeEnum(spreadView.CellSpanSelectionPolicy, "CellSpanSelectionPolicy", writer);
            writer.WriteElementString("AllowEditorReservedLocations", AllowEditorReservedLocations.ToString());
            writer.WriteElementString("AllowUserFormulas", spreadView.AllowUserFormulas.ToString());
            writer.WriteElementString("AllowRowMove", AllowRowMove.ToString());
            writer.WriteElementString("AllowRowMoveMultiple", AllowRowMoveMultiple.ToString());
            writer.WriteElementString("ShowDragBandOnMoving", ShowDragBandOnMoving.ToString());
            writer.WriteElementString("AllowSheetMove", AllowSheetMove.ToString());
            writer.WriteElementString("AllowUndo", AllowUndo.ToString());
            if (ShouldSerializeGroupBarText())
            {
                writer.WriteElementString("GroupBarText", GroupBarText);
            }
            writer.WriteElementString("AllowUserZoom", spreadView.AllowUserZoom.ToString());
            writer.WriteElementString("AutoClipboard", spreadView.AutoClipboard.ToString());
            writer.WriteElementString("AutoAdvance", spreadView.AutoAdvance.ToString());
            writer.WriteElementString("StatusBarVisible", StatusBarVisible.ToString());
            writer.WriteElementString("AllowScrollChaining", AllowScrollChaining.ToString());
            Serializer.SerializeEnum(FocusCellMode, "FocusCellMode", writer);

            bool serializeBackColor = true;
            try
            {
                // Control's ShouldSerializeBackColor is non-public, so it is looked up by
                // reflection. If the method is not found, or the lookup or the call throws,
                // serializeBackColor stays true and BackColor is written anyway.
                MethodInfo shouldSerializeBackColor = typeof(Control).GetMethod("ShouldSerializeBackColor", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
                if (shouldSerializeBackColor != null)
                {
                    serializeBackColor = (bool)shouldSerializeBackColor.Invoke(this, null);
                }
            }
            catch
            {
            }
            if (serializeBackColor)
            {
                Serializer.SerializeColor(BackColor, "BackColor", writer);
            }
            // The background image and its layout are written unconditionally, unlike BackColor
            // above.
            Serializer.SerializeImage(BackgroundImage, "BackgroundImage", writer);
            Serializer.SerializeEnum(BackgroundImageLayout, "BackgroundImageLayout", writer);
            writer.WriteElementString("BorderCollapse", BorderCollapse.ToString());
            Serializer.SerializeEnum(RightToLeft, "RightToLeft", writer);
            writer.WriteElementString("TabStripInsertTab", spreadView.TabStripInsertTab.ToString());
            writer.WriteElementString("UseOptimizedSelectionForTouch", selectionEnabled.ToString());
            writer.WriteElementString("TouchSelectionGripperThickness", cellPadding.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeColor(gridColor, "TouchSelectionGripperLineColor", writer);
            Serializer.SerializeColor(gripperBackColorValue, "TouchSelectionGripperBackColor", writer);
            writer.WriteElementString("TapToAddSelection", showHorizGrid.ToString());
            writer.WriteElementString("ShowGrippersInEditingStatus", showGrippersFlag.ToString());
            writer.WriteElementString("AutoScrollWhenKeyboardShowing", allowZoom.ToString());
            Serializer.SerializeEnum(resizeIndicatorValue, "ResizeZeroIndicator", writer);
            Serializer.SerializeEnum(inputScope, "InputScope", writer);
            Serializer.SerializeEnum(panningMode, "PanningMode", writer);
            Serializer.SerializeEnum(boundaryMode, "BoundaryFeedbackMode", writer);
            writer.WriteElementString("AllowUserToTouchZoom", touchFeedback.ToString());
            writer.WriteElementString("TouchZoomSnapDistance", snapDistanceValue.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("TouchDropDownScale", scaleFactor.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("HeaderIndicatorPositionAdjusting", headerAdjustValue.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("PaintSelectionBorder", allowResizing.ToString());
            writer.WriteElementString("PaintSelectionHeader", allowMoving.ToString());
            writer.WriteElementString("PaintActiveCellInSelection", activeCellPaintFlag.ToString());
            writer.WriteElementString("RowHeaderAutoWidthMax", ScrollOffset.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(spreadView.VerticalScrollbarMode, "VerticalScrollbarMode", writer);
            Serializer.SerializeEnum(spreadView.HorizontalScrollbarMode, "HorizontalScrollbarMode", writer);

            // Snap points are written only when the columnWidths list exists and has entries, as
            // one TouchZoomSnapPoint per value in list order. Otherwise no TouchZoomSnapPoints
            // element appears at all.
            if (columnWidths != null && columnWidths.Count > 0)
            {
                writer.WriteStartElement("TouchZoomSnapPoints");
                for (int pointIndex = 0; pointIndex < columnWidths.Count; pointIndex++)
                {
                    writer.WriteElementString("TouchZoomSnapPoint", columnWidths[pointIndex].ToString(CultureInfo.InvariantCulture));
                }
                writer.WriteEndElement();
            }

            writer.WriteElementString("ScrollTipPolicy", ScrollTipPolicy.ToString());
            writer.WriteElementString("ScrollBarTrackPolicy", ScrollBarTrackPolicy.ToString());
            writer.WriteElementString("ScrollBarShowMax", ScrollBarShowMax.ToString());
            writer.WriteElementString("ScrollBarMaxAlign", ScrollBarMaxAlign.ToString());
            Serializer.SerializeEnum(borderStyle, "BorderStyle", writer);
            Serializer.SerializeEnum(spreadView.ButtonDrawMode, "ButtonDrawMode", writer);
            writer.WriteElementString("CellNoteIndicatorVisible", spreadView.CellNoteIndicatorVisible.ToString());
            Serializer.SerializeEnum(spreadView.ClipboardOptions, "ClipboardOptions", writer);
            Serializer.SerializeEnum(spreadView.AutoFitColumnOptions, "AutofitColumnOptions", writer);
            Serializer.SerializeEnum(spreadView.AutoFitRowOptions, "AutofitRowOptions", writer);
            writer.WriteElementString("ClipboardPasteToFill", spreadView.ClipboardPasteToFill.ToString());
            Serializer.SerializeEnum(spreadView.ColumnSplitBoxAlignment, "ColumnSplitBoxAlignment", writer);
            Serializer.SerializeEnum(ImeMode, "ImeMode", writer);
            writer.WriteElementString("AutoImeMode", AutoImeMode.ToString());
            Serializer.SerializeEnum(ImeSentenceMode, "ImeSentenceMode", writer);
            Serializer.SerializeEnum(spreadView.SpreadScaleMode, "SpreadScaleMode", writer);
            Serializer.SerializeEnum(spreadView.ColumnSplitBoxPolicy, "ColumnSplitBoxPolicy", writer);
            writer.WriteElementString("EditModePermanent", spreadView.EditModePermanent.ToString());
            writer.WriteElementString("EditModeReplace", spreadView.EditModeReplace.ToString());
            writer.WriteElementString("HorizontalScrollBarHeight", HorizontalScrollBarHeight.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(spreadView.HorizontalScrollBarPolicy, "HorizontalScrollBarPolicy", writer);
            writer.WriteElementString("HorizontalScrollBarSmallChange", spreadView.HorizontalScrollBarSmallChange.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("AllowRowMoveDataAllowAddNew", spreadView.AllowRowMoveDataAllowAddNew.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("LeftTab", spreadView.LeftTab.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("MoveActiveOnFocus", spreadView.MoveActiveOnFocus.ToString());
            writer.WriteElementString("RetainSelectionBlock", spreadView.RetainSelectionBlock.ToString());
            writer.WriteElementString("RightToLeft", RightToLeft.ToString());
            Serializer.SerializeEnum(spreadView.RowSplitBoxAlignment, "RowSplitBoxAlignment", writer);
            Serializer.SerializeEnum(spreadView.RowSplitBoxPolicy, "RowSplitBoxPolicy", writer);
            Serializer.SerializeEnum(spreadView.SelectionBlockOptions, "SelectionBlockOptions", writer);
            writer.WriteElementString("SheetCount", SheetCount.ToString(CultureInfo.InvariantCulture));

            // The tab strip writes its own child elements into this wrapper through its
            // ISerializeSupport implementation.
            writer.WriteStartElement("TabStrip");
            ((ISerializeSupport)TabStrip).Serialize(writer);
            writer.WriteEndElement();

            Serializer.SerializeEnum(spreadView.TabStripPlacement, "TabStripPlacement", writer);
            Serializer.SerializeEnum(spreadView.TabStripPolicy, "TabStripPolicy", writer);
            // The tab ratio is read from Workbook cast to the concrete
            // GrapeCity.Spreadsheet.Workbook type. The cast throws InvalidCastException if
            // Workbook is any other implementation.
            writer.WriteElementString("TabStripRatio", ((GrapeCity.Spreadsheet.Workbook)Workbook).SheetTabRatio.ToString(CultureInfo.InvariantCulture));
            // Tag is written only when the Serializer reports it can handle the object; otherwise
            // no Tag element is produced.
            if (Serializer.CanSerializeObject(Tag))
            {
                Serializer.SerializeObject(Tag, "Tag", writer);
            }
            Serializer.SerializeObjectInternal(spreadView.TextTipAppearance, "TextTipAppearance", (XmlWriter)writer);
            writer.WriteElementString("TextTipDelay", spreadView.TextTipDelay.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("TextTipPolicy", spreadView.TextTipPolicy.ToString());
            writer.WriteElementString("VerticalScrollBarWidth", VerticalScrollBarWidth.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("AllowCellContentFloat", AllowCellContentFloat.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(spreadView.VerticalScrollBarPolicy, "VerticalScrollBarPolicy", writer);
            writer.WriteElementString("VerticalScrollBarSmallChange", spreadView.VerticalScrollBarSmallChange.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(spreadView.VisualStyles, "VisualStyles", writer);

            // The focus cell colour is exported by DefaultSchemeColor against this control's
            // workbook, inside a focusCellColor wrapper.
            writer.WriteStartElement("focusCellColor");
            DefaultSchemeColor.Export(writer, (GrapeCity.Spreadsheet.IWorkbook)workbook, null);
            writer.WriteEndElement();

            writer.WriteStartElement("FocusRenderer");
            Serializer.SerializeObject(FocusRenderer, "IFocusRenderer", writer);
            writer.WriteEndElement();

            writer.WriteStartElement("InterfaceRenderer");
            // The check reads the interfaceRenderer field, not the property. When the field is
            // null, the InterfaceRenderer wrapper is still written but stays empty.
            if (spreadView.interfaceRenderer != null)
            {
                Serializer.SerializeObject(spreadView.InterfaceRenderer, "IInterfaceRenderer", writer);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("SelectionRenderer");
            // Same pattern as above: the SelectionRenderer wrapper is always present, and it has
            // content only when the selectionRenderer field is non-null.
            if (spreadView.selectionRenderer != null)
            {
                Serializer.SerializeObject(spreadView.SelectionRenderer, "ISelectionRenderer", writer);
            }
            writer.WriteEndElement();

            // Unlike the two renderers above, this wrapper is left out entirely unless
            // ShouldSerializeCellNoteIndicatorRenderer returns true.
            if (ShouldSerializeCellNoteIndicatorRenderer())
            {
                writer.WriteStartElement("CellNoteIndicatorRenderer");
                Serializer.SerializeObject(spreadView.CellNoteIndicatorRenderer, "INoteIndicatorRenderer2", writer);
                writer.WriteEndElement();
            }

            writer.WriteElementString("SuspendAnimations", SuspendAnimations.ToString());
            Serializer.SerializeObjectInternal(spreadView.HorizontalScrollBar, "HorizontalScrollBar", (XmlWriter)writer);
            Serializer.SerializeObjectInternal(spreadView.VerticalScrollBar, "VerticalScrollBar", (XmlWriter)writer);
            Serializer.SerializeObjectInternal(StatusBar2, "StatusBar", (XmlWriter)writer);
            Serializer.SerializeObjectInternal(spreadView.TitleInfo, "TitleInfo", (XmlWriter)writer);
            Serializer.SerializeImage(spreadView.TabStripInsertTabImage, "TabStripInsertTabImage", writer);
            // Protection data is written only when the structure is protected.
            if (IsProtectedStructure)
            {
                WriteProtectedStructure(writer);
            }

            // Document properties get their own wrapper, filled by SerializeDocumentProperties.
            writer.WriteStartElement("DocumentProperties");
            SerializeDocumentProperties(writer);
            writer.WriteEndElement();

            // Closes RootWorkbook, so the per-sheet settings below become its sibling rather than
            // its child.
            writer.WriteEndElement();

            // Sheets is opened lazily on the first pass. With zero sheets, neither a Sheets
            // element nor any Sheet element is written.
            for (int index = 0; index < sheetCount; index++)
            {
                if (!sheetsStarted)
                {
                    writer.WriteStartElement("Sheets");
                    sheetsStarted = true;
                }
                writer.WriteStartElement("Sheet");
                writer.WriteAttributeString("index", index.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("saveVersion", "20");
                // Each sheet serializes through its ISerializeSettings implementation, with the
                // executing assembly handed to the Serializer.
                Serializer.SerializeObject(Sheets[index], typeof(ISerializeSettings), null, writer, Assembly.GetExecutingAssembly());
                writer.WriteEndElement();
            }
            if (sheetsStarted)
            {
                writer.WriteEndElement();
            }
            return true;
        }

        /// <summary>
        /// Delegates to WorkbookProtectionExtensions, passing the workbook cast to its concrete
        /// type together with LegacyPassword.
        /// </summary>
        private void WriteProtectedStructure(XmlTextWriter writer)
        {
            GrapeCity.Spreadsheet.Win.WorkbookProtectionExtensions.SerializeProtectedStructure((GrapeCity.Spreadsheet.Workbook)Workbook, LegacyPassword, writer);
        }

        /// <summary>
        /// Reads the protected structure back into the workbook from the node reader. The legacy
        /// password comes back through the out parameter into a local.
        /// </summary>
        private void ReadProtectedStructure(XmlNodeReader reader)
        {
            byte[] legacyPassword;
            GrapeCity.Spreadsheet.Win.WorkbookProtectionExtensions.DeserializeProtectedStructure((GrapeCity.Spreadsheet.Workbook)Workbook, out legacyPassword, reader);
        }

        /// <summary>
        /// Writes table styles and the workbook's named styles merged with the context's workbook
        /// entry. Then, for each sheet whose own styles produce a non-empty merge, it writes one
        /// Sheet element inside a lazily opened Sheets element.
        /// </summary>
        bool ISerializeStyles2.Serialize2(XmlTextWriter writer, object context)
        {
            int sheetCount = Sheets.Count;
            bool sheetsStarted = false;
            NamedStyleCollection workbookStyles = NamedStyles;
            // The context is expected to be a list of sorted style lists. Any other type gives
            // null here.
            List<SortedList<StyleInfo, NamedStyle>> styleLists = context as List<SortedList<StyleInfo, NamedStyle>>;
            // The entry at index sheetCount is the workbook-level list, merged with the workbook
            // NamedStyles to form what is written as NamedStyles. For example, with 3 sheets the
            // context holds 4 lists and index 3 is used here.
            NamedStyleCollection mergedStyles = SparklineHelper.MergeNamedStyles(styleLists[sheetCount], workbookStyles);

            SerializeTableStyleCollection(writer);
            Serializer.SerializeObject(mergedStyles, "NamedStyles", writer, Assembly.GetExecutingAssembly());

            for (int index = 0; index < sheetCount; index++)
            {
                SheetView sheet = Sheets[index];
                NamedStyleCollection sheetStyles = sheet.NamedStyles;
                // Both start empty, so a sheet that has no styles of its own ends with zero merged
                // entries and is skipped below.
                SortedList<StyleInfo, NamedStyle> sheetStyleList = new SortedList<StyleInfo, NamedStyle>();
                NamedStyleCollection sheetMergedStyles = new NamedStyleCollection();
                // The per-sheet list is taken only when the context has exactly one entry per
                // sheet plus the workbook entry. Otherwise the empty list is used for the merge.
                if (styleLists != null && styleLists.Count == sheetCount + 1)
                {
                    sheetStyleList = styleLists[index];
                }
                // A sheet's styles count as its own only when they are non-null, non-empty and not
                // the same object as the workbook collection. A sheet sharing the workbook
                // collection writes nothing here.
                if (sheetStyles != null && !ReferenceEquals(sheetStyles, workbookStyles) && sheetStyles.Count > 0)
                {
                    sheetMergedStyles = SparklineHelper.MergeNamedStyles(sheetStyleList, sheetStyles);
                }
                if (sheetMergedStyles.Count > 0)
                {
                    if (!sheetsStarted)
                    {
                        writer.WriteStartElement("Sheets");
                        sheetsStarted = true;
                    }
                    writer.WriteStartElement("Sheet");
                    writer.WriteAttributeString("index", index.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("saveVersion", "20");
                    // The merged collection is passed in, not the sheet's NamedStyles, so the
                    // written styles include the entries taken from the context.
                    Serializer.SerializeStyles2(sheet, null, writer, sheetMergedStyles);
                    writer.WriteEndElement();
                }
            }
            if (sheetsStarted)
            {
                writer.WriteEndElement();
            }
            return true;
        }

        /// <summary>
        /// Writes the table style collection only when it exists and is not in its empty state with
        /// TableStyleMedium2 as the default. For example, an empty collection with default
        /// TableStyleMedium2 writes nothing. The method returns true in every case.
        /// </summary>
        private bool SerializeTableStyleCollection(XmlTextWriter writer)
        {
            if (tableStyles != null)
            {
                if (tableStyles.Count > 0 || tableStyles.DefaultStyle != "TableStyleMedium2")
                {
                    Serializer.SerializeObject(tableStyles, "TableStyleCollection", writer, Assembly.GetExecutingAssembly());
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the workbook NamedStyles as they stand, without merging a context. It then writes
        /// a Sheet element for each sheet whose own styles pass the same three checks used in
        /// Serialize2.
        /// </summary>
        bool ISerializeStyles.Serialize(XmlTextWriter writer)
        {
            int sheetCount = Sheets.Count;
            bool sheetsStarted = false;
            NamedStyleCollection workbookStyles = NamedStyles;

            SerializeTableStyleCollection(writer);
            Serializer.SerializeObject(workbookStyles, "NamedStyles", writer, Assembly.GetExecutingAssembly());

            for (int index = 0; index < sheetCount; index++)
            {
                SheetView sheet = Sheets[index];
                NamedStyleCollection sheetStyles = sheet.NamedStyles;
                // Non-null, non-empty and a different object from the workbook collection. A sheet
                // failing any of these gets no Sheet element.
                if (sheetStyles != null && !ReferenceEquals(sheetStyles, workbookStyles) && sheetStyles.Count > 0)
                {
                    if (!sheetsStarted)
                    {
                        writer.WriteStartElement("Sheets");
                        sheetsStarted = true;
                    }
                    writer.WriteStartElement("Sheet");
                    writer.WriteAttributeString("index", index.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("saveVersion", "20");
                    Serializer.SerializeStyles(sheet, null, writer);
                    writer.WriteEndElement();
                }
            }
            if (sheetsStarted)
            {
                writer.WriteEndElement();
            }
            return true;
        }

        /// <summary>
        /// Writes EnableCrossSheetReference, then a Sheets element that is always present, holding
        /// one Sheet element per sheet. With zero sheets the Sheets element is written empty.
        /// </summary>
        bool ISerializeData.Serialize(XmlTextWriter writer)
        {
            int sheetCount = Sheets.Count;
            writer.WriteElementString("EnableCrossSheetReference", EnableCrossSheetReference.ToString(CultureInfo.InvariantCulture));
            writer.WriteStartElement("Sheets");
            for (int index = 0; index < sheetCount; index++)
            {
                SheetView sheet = Sheets[index];
                writer.WriteStartElement("Sheet");
                writer.WriteAttributeString("index", index.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("saveVersion", "20");
                Serializer.SerializeData(sheet, null, writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Same layout as the overload above, but dataOnly is passed through to SerializeData for
        /// every sheet.
        /// </summary>
        bool ISerializeData.Serialize(XmlTextWriter writer, bool dataOnly)
        {
            int sheetCount = Sheets.Count;
            writer.WriteElementString("EnableCrossSheetReference", EnableCrossSheetReference.ToString(CultureInfo.InvariantCulture));
            writer.WriteStartElement("Sheets");
            for (int index = 0; index < sheetCount; index++)
            {
                SheetView sheet = Sheets[index];
                writer.WriteStartElement("Sheet");
                writer.WriteAttributeString("index", index.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("saveVersion", "20");
                Serializer.SerializeData(sheet, null, writer, dataOnly);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Writes skin and font settings, then one Sheet element per sheet with its viewport and
        /// presentation. The shared styleNames table is used for sheets that have no style
        /// collection of their own.
        /// </summary>
        bool ISerializePresentation2.Serialize2(XmlTextWriter writer, Hashtable styleNames, object context)
        {
            int sheetCount = Sheets.Count;
            // An empty NoSkin element is always written first, whether or not a skin follows.
            writer.WriteElementString("NoSkin", string.Empty);
            // The comparison is by reference, so a skin equal to the default but held in a
            // separate instance is still written.
            if (!ReferenceEquals(DefaultSpreadSkins.Default, spreadView.skin))
            {
                Serializer.SerializeObject(spreadView.skin, "SpreadSkin", writer);
            }
            // The DefaultSkin name is written only when a default skin is set and it is not a
            // DefaultSpreadSkin, or any type derived from it.
            if (defaultSkin != null && !(defaultSkin is DefaultSpreadSkin))
            {
                writer.WriteElementString("DefaultSkin", defaultSkin.Name);
            }

            List<SortedList<StyleInfo, NamedStyle>> styleLists = context as List<SortedList<StyleInfo, NamedStyle>>;
            // When the font should not be serialized, an empty Font element is written in its
            // place, so a Font element is present either way.
            if (ShouldSerializeFont())
            {
                Serializer.SerializeFont(Font, "Font", (XmlWriter)writer);
            }
            else
            {
                writer.WriteElementString("Font", string.Empty);
            }

            writer.WriteStartElement("Sheets");
            for (int index = 0; index < sheetCount; index++)
            {
                SheetView sheet = Sheets[index];
                writer.WriteStartElement("Sheet");
                writer.WriteAttributeString("index", index.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("saveVersion", "20");
                // The ViewportInfo element appears only for sheets that GetViewportInfo returns
                // information for.
                SpreadViewportInfo viewportInfo = spreadView.GetViewportInfo(sheet);
                if (viewportInfo != null)
                {
                    writer.WriteStartElement("ViewportInfo");
                    viewportInfo.Serialize(writer);
                    writer.WriteEndElement();
                }
                NamedStyleCollection sheetStyles = sheet.NamedStyles;
                // A sheet with a non-empty style collection that is not the same object as the
                // namedStyles field gets a name table built from its own styles and the context
                // entry at its own index.
                if (sheetStyles != null && sheetStyles.Count > 0 && !ReferenceEquals(namedStyles, sheet.NamedStyles))
                {
                    Serializer.SerializePresentation(sheet, null, writer, SparklineHelper.CreateStyleNameTable(sheet.NamedStyles), styleLists[index]);
                }
                else
                {
                    // Other sheets use the caller's shared styleNames table and the trailing
                    // workbook entry at index sheetCount. For example, with 2 sheets that entry is
                    // at index 2.
                    Serializer.SerializePresentation(sheet, null, writer, styleNames, styleLists[sheetCount]);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return true;
        }
    }
}
