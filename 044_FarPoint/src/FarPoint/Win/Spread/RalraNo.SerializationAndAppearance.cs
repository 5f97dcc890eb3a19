/*
 * Reads and writes the workbook-level parts of the spreadsheet control as XML, and holds its
 * appearance overrides, initialization hooks and sort and filter events. Each XML reader scans for
 * a "Sheets" element and passes every in-range "Sheet" subtree, chosen by its index attribute, to
 * that sheet's own matching deserializer. Workbook-wide elements such as table styles, named
 * styles, fonts and skins are handled before or around the sheets. BeginInit suspends layout, and
 * EndInit then runs the deferred post-load steps in a fixed order: sheet registration, table
 * styles, per-sheet layout, formulas and expressions under the invariant culture, and finally skin
 * application. The sort and filter events store handlers with lock-free compare-and-swap loops,
 * and their Raise helpers build event args and pass any Cancel or changed flags back to the
 * caller.
 */
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Touch;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData,
         ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3,
         ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, IHostChildControls,
         IManipulationEvents, ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        /// <summary>
        /// Reads the styles section. It detaches and drops the current table style collection, then
        /// replaces TableStyleCollection and NamedStyles when those elements appear and sends each
        /// Sheet subtree to that sheet's style deserializer. Sheets are never added here: with 3
        /// sheets, an index of 5 is skipped. It returns false only when a Sheet element has no
        /// index attribute, and in that case it returns before the fallback collection and handler
        /// at the end are set up.
        /// </summary>
        bool ISerializeStyles.Deserialize(System.Xml.XmlNodeReader reader)
        {
            // When false, a nested deserializer has already moved the reader past a subtree, so
            // the next pass examines the current node instead of calling Read, which would skip a
            // sibling.
            bool readNext = true;
            bool inSheets = false;
            // Snapshot of the sheet count; every bounds check in this method compares against it.
            int sheetCount = this.Sheets.Count;
            if (this.tableStyles != null)
            {
                // Unsubscribing before dropping the reference stops the old collection from
                // calling m_aj on this control while its replacement is loaded.
                this.tableStyles.CollectionChanged -= new TableStyleCollectionChangedEventHandler(this.m_aj);
                this.tableStyles = null;
            }
            // The loop ends only when Read returns false at the end of the stream, or through an
            // early return.
            while (true)
            {
                if (readNext)
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                else
                {
                    readNext = true;
                }
                System.Xml.XmlNodeType nodeType = reader.NodeType;
                if (nodeType == System.Xml.XmlNodeType.EndElement)
                {
                    // Only the closing Sheets tag leaves sheet mode; every other end tag is
                    // ignored.
                    if (inSheets && reader.Name.Equals("Sheets"))
                    {
                        inSheets = false;
                    }
                    continue;
                }
                if (nodeType != System.Xml.XmlNodeType.Element)
                {
                    continue;
                }
                // Unlike Sheet, this element is accepted at any depth, not only inside Sheets.
                if (reader.Name.Equals("TableStyleCollection"))
                {
                    // The collection is created with an injector bound to this Workbook, and m_e
                    // is then called on the stored collection with the same workbook.
                    this.TableStyleCollection = (Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableStyleCollection), typeof(ISerializeSupport), System.Reflection.Assembly.GetCallingAssembly(), null, new TableStyleCollection.TableStyleInjector(this.Workbook)) as TableStyleCollection);
                    this.tableStyles.m_e(this.Workbook);
                    // The serializer consumed the whole element, so the reader already sits on the
                    // following node.
                    readNext = false;
                    continue;
                }
                if (reader.Name.Equals("NamedStyles"))
                {
                    this.NamedStyles = (NamedStyleCollection)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(NamedStyleCollection), typeof(ISerializeSupport), System.Reflection.Assembly.GetCallingAssembly(), null, new NamedStyleCollection.NamedStyleCollectionInjector(this.Workbook));
                    readNext = false;
                    continue;
                }
                // Sheet elements are acted on only while this flag is set.
                if (reader.Name.Equals("Sheets"))
                {
                    inSheets = true;
                    continue;
                }
                if (!inSheets)
                {
                    continue;
                }
                if (!reader.Name.Equals("Sheet"))
                {
                    continue;
                }
                // A Sheet element without an index attribute aborts the whole read with false.
                // Sections that were already applied stay in place.
                if (!reader.MoveToAttribute("index"))
                {
                    return false;
                }
                // XmlConvert.ToInt32 throws FormatException on non-integer text. Negative and
                // out-of-range values are skipped without error.
                int index = System.Xml.XmlConvert.ToInt32(reader.Value);
                if (0 > index)
                {
                    continue;
                }
                if (index >= sheetCount)
                {
                    continue;
                }
                ISerializeStyles serializeStyles = this.Sheets[index];
                if (reader.MoveToAttribute("saveVersion"))
                {
                    ((SheetView)serializeStyles).zoomLevel = System.Xml.XmlConvert.ToInt32(reader.Value);
                }
                // ExtractNode supplies a reader limited to this Sheet subtree and leaves the outer
                // reader past it, which is why readNext becomes false.
                serializeStyles.Deserialize(Serializer.ExtractNode(reader));
                readNext = false;
            }
            // If the stream had no TableStyleCollection, a new one for the Workbook is created, so
            // tableStyles is never null after a successful read.
            if (this.tableStyles == null)
            {
                this.TableStyleCollection = new TableStyleCollection(this.Workbook);
            }
            // The handler is attached only here, after loading, so building the collection above
            // raises no change callbacks into this control.
            this.tableStyles.CollectionChanged += new TableStyleCollectionChangedEventHandler(this.m_aj);
            return true;
        }

        /// <summary>
        /// Reads the data section. Unlike the other readers, it can append sheets: an index equal
        /// to the current count adds one sheet. Cross-sheet references stay disabled while sheets
        /// load, and the finally block sets them to the value read from an
        /// EnableCrossSheetReference element, or to the earlier setting if that element is absent.
        /// It returns false only for a Sheet element without an index.
        /// </summary>
        bool ISerializeData.Deserialize(System.Xml.XmlNodeReader reader)
        {
            bool readNext = true;
            int sheetCount = this.Sheets.Count;
            bool inSheets = false;
            // Starts from the current setting; text inside an EnableCrossSheetReference element
            // overwrites it.
            bool crossSheetReference = this.crossSheetReferenceEnabled;
            // When cross-sheet references were on, the first sheet's custom names are cleared
            // before anything is read.
            if (crossSheetReference && sheetCount > 0)
            {
                this.Sheets[0].ClearCustomNames();
            }
            // Kept off for the whole loop. The finally block restores it even if a sheet
            // deserializer throws.
            this.EnableCrossSheetReference = false;
            try
            {
                bool inCrossSheetReference = false;
                while (true)
                {
                    if (readNext)
                    {
                        if (!reader.Read())
                        {
                            break;
                        }
                    }
                    else
                    {
                        readNext = true;
                    }
                    System.Xml.XmlNodeType nodeType = reader.NodeType;
                    // Text nodes matter only inside EnableCrossSheetReference. bool.Parse accepts
                    // "true" or "false" in any case and throws on other text.
                    if (nodeType == System.Xml.XmlNodeType.Text)
                    {
                        if (!inCrossSheetReference)
                        {
                            continue;
                        }
                        crossSheetReference = bool.Parse(reader.Value);
                        continue;
                    }
                    // An end tag closes either Sheets or EnableCrossSheetReference, whichever is
                    // open.
                    if (nodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        if (inSheets && reader.Name.Equals("Sheets"))
                        {
                            inSheets = false;
                        }
                        else if (inCrossSheetReference)
                        {
                            if (reader.Name.Equals("EnableCrossSheetReference"))
                            {
                                inCrossSheetReference = false;
                            }
                        }
                        continue;
                    }
                    if (nodeType != System.Xml.XmlNodeType.Element)
                    {
                        continue;
                    }
                    if (reader.Name.Equals("Sheets"))
                    {
                        inSheets = true;
                        continue;
                    }
                    if (reader.Name.Equals("EnableCrossSheetReference"))
                    {
                        inCrossSheetReference = true;
                        continue;
                    }
                    if (!inSheets)
                    {
                        continue;
                    }
                    if (!reader.Name.Equals("Sheet"))
                    {
                        continue;
                    }
                    // As in the other readers, a Sheet element without an index fails the whole
                    // read. The finally block still restores cross-sheet references.
                    if (!reader.MoveToAttribute("index"))
                    {
                        return false;
                    }
                    int index = System.Xml.XmlConvert.ToInt32(reader.Value);
                    if (0 > index)
                    {
                        continue;
                    }
                    // Checked against the live count, not the snapshot, so sheets can grow one at
                    // a time. With 2 sheets, index 2 grows the collection to 3, and a later index
                    // 3 grows it to 4; index 4 arriving straight after 2 sheets is skipped.
                    if (index > this.Sheets.Count)
                    {
                        continue;
                    }
                    if (index == this.Sheets.Count)
                    {
                        // Growing by exactly one keeps indices contiguous, which requires the
                        // stream to list new sheets in ascending order.
                        this.Sheets.Count = index + 1;
                    }
                    ISerializeData serializeData = this.Sheets[index];
                    ((SheetView)serializeData).isColumnBusy = this.isSortingEnabled;
                    // The flag is read at the moment each sheet is reached, so an
                    // EnableCrossSheetReference element affects only the Sheet elements that
                    // follow it.
                    if (!crossSheetReference)
                    {
                        ((SheetView)serializeData).ClearCustomNames();
                    }
                    if (reader.MoveToAttribute("saveVersion"))
                    {
                        ((SheetView)serializeData).zoomLevel = System.Xml.XmlConvert.ToInt32(reader.Value);
                    }
                    // The sheet's isColumnBusy flag holds the isSortingEnabled value only while
                    // this subtree is read, and is set back to false after it.
                    serializeData.Deserialize(Serializer.ExtractNode(reader));
                    ((SheetView)serializeData).isColumnBusy = false;
                    readNext = false;
                }
            }
            finally
            {
                // Applies the final value once, after every sheet is loaded.
                this.EnableCrossSheetReference = crossSheetReference;
            }
            return true;
        }

        /// <summary>
        /// Loads validations on every sheet. EndInit calls this right after LoadFormulas.
        /// </summary>
        internal void ApplySheetStates()
        {
            foreach (SheetView sheetView in this.Sheets)
            {
                sheetView.LoadValidationsAfterImport();
            }
        }

        /// <summary>
        /// For each sheet, it enters a formula engine context on that sheet's worksheet at row 0,
        /// column 0, and re-applies the sheet's conditional formatting. Clearing the field and then
        /// assigning through the ConditionalFormatting property runs the property setter with the
        /// stored model as a new value. A host model first gets m_c(sheet, true, false). A null
        /// model is left as null.
        /// </summary>
        internal void ApplyConditionalFormatting()
        {
            GrapeCity.CalcEngine.FormulaEngine formulaEngine = ((GrapeCity.Spreadsheet.WorkbookBase)this.Workbook).FormulaEngine;
            foreach (SheetView sheetView in this.Sheets)
            {
                // The context makes formula parsing inside the setter resolve against this sheet.
                // It is left with ExitContext at the end of each pass.
                formulaEngine.EnterContext(sheetView.Worksheet, 0, 0, false);
                ConditionalFormattingHost host = sheetView.conditionalFormatting as ConditionalFormattingHost;
                if (host == null)
                {
                    IConditionalFormattingModel conditionalFormatting = sheetView.conditionalFormatting;
                    if (conditionalFormatting != null)
                    {
                        sheetView.conditionalFormatting = null;
                        sheetView.ConditionalFormatting = conditionalFormatting;
                    }
                }
                else
                {
                    host.m_c(sheetView, true, false);
                    sheetView.conditionalFormatting = null;
                    sheetView.ConditionalFormatting = host;
                }
                formulaEngine.ExitContext();
            }
        }

        /// <summary>
        /// Refreshes charts only on sheets that have a non-empty chart list; all other sheets are
        /// left alone.
        /// </summary>
        internal void RebuildSheetCaches()
        {
            foreach (SheetView sheetView in this.Sheets)
            {
                if (sheetView.chartList != null && sheetView.chartList.Count > 0)
                {
                    sheetView.RefreshCharts();
                }
            }
        }

        /// <summary>
        /// Calls RefreshDataModel on every sheet, in collection order.
        /// </summary>
        internal void ReinitializeSheets()
        {
            foreach (SheetView sheetView in this.Sheets)
            {
                sheetView.RefreshDataModel();
            }
        }

        /// <summary>
        /// Switches the shared calculation engine to the given reference style, loads each sheet's
        /// expressions, then restores the previous style in finally, even if a sheet throws.
        /// EndInit passes R1C1.
        /// </summary>
        internal void LoadExpressionsWithReferenceStyle(GrapeCity.Spreadsheet.ReferenceStyle referenceStyle)
        {
            GrapeCity.Spreadsheet.ReferenceStyle previousReferenceStyle = ((GrapeCity.Spreadsheet.WorkbookBase)this.Workbook).WorkbookSet.CalculationEngine.ReferenceStyle;
            try
            {
                ((GrapeCity.Spreadsheet.WorkbookBase)this.Workbook).WorkbookSet.CalculationEngine.ReferenceStyle = referenceStyle;
                foreach (SheetView sheetView in this.Sheets)
                {
                    sheetView.LoadExpressionECF();
                }
            }
            finally
            {
                ((GrapeCity.Spreadsheet.WorkbookBase)this.Workbook).WorkbookSet.CalculationEngine.ReferenceStyle = previousReferenceStyle;
            }
        }

        /// <summary>
        /// Does nothing while isLoading is set; otherwise refreshes every sheet's drawing
        /// container.
        /// </summary>
        internal void RefreshSheetCalculations()
        {
            if (!this.isLoading)
            {
                foreach (SheetView sheetView in this.Sheets)
                {
                    sheetView.RefreshDrawingContainer();
                }
            }
        }

        /// <summary>
        /// Reloads formulas on sheets whose HasDefaultStyle is false, passing recalculate through.
        /// With zero sheets nothing runs, not even the formula text box refresh. The text box on
        /// the root workbook is refreshed once, after all sheets.
        /// </summary>
        public void LoadFormulas(bool recalculate)
        {
            int count = this.Sheets.Count;
            if(count > 0)
            {
                foreach (SheetView sheetView in this.Sheets)
                {
                    if (!sheetView.HasDefaultStyle)
                    {
                        sheetView.ReloadFormulas(recalculate, false);
                    }
                }
                this.GetRootWorkbook().RefreshFormulaTextBox(false);
            }
        }

        /// <summary>
        /// Writes a Sheets element with one Sheet per sheet, carrying its index in invariant
        /// culture and a saveVersion of 20, followed by that sheet's drawing content. The drawing
        /// reader below reads this same layout. Always returns true.
        /// </summary>
        bool ISerializeDrawing.Serialize(System.Xml.XmlTextWriter writer)
        {
            int count = this.Sheets.Count;
            writer.WriteStartElement("Sheets");
            for (int i = 0; i < count; i++)
            {
                SheetView sheetView = this.Sheets[i];
                writer.WriteStartElement("Sheet");
                writer.WriteAttributeString("index", i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteAttributeString("saveVersion", 20.ToString());
                Serializer.SerializeDrawing(sheetView, null, writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Reads the layout written by the drawing serializer. It handles no workbook-level
        /// elements, skips out-of-range indices against the snapshot count, and gives each sheet a
        /// subtree reader already moved onto its first node. Returns false only for a Sheet element
        /// without an index.
        /// </summary>
        bool ISerializeDrawing.Deserialize(System.Xml.XmlNodeReader reader)
        {
            bool readNext = true;
            bool inSheets = false;
            int sheetCount = this.Sheets.Count;
            while (true)
            {
                if (readNext)
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                else
                {
                    readNext = true;
                }
                System.Xml.XmlNodeType nodeType = reader.NodeType;
                if (nodeType == System.Xml.XmlNodeType.EndElement)
                {
                    if (inSheets && reader.Name.Equals("Sheets"))
                    {
                        inSheets = false;
                    }
                    continue;
                }
                if (nodeType != System.Xml.XmlNodeType.Element)
                {
                    continue;
                }
                if (reader.Name.Equals("Sheets"))
                {
                    inSheets = true;
                    continue;
                }
                if (!inSheets)
                {
                    continue;
                }
                if (!reader.Name.Equals("Sheet"))
                {
                    continue;
                }
                if (!reader.MoveToAttribute("index"))
                {
                    return false;
                }
                int index = System.Xml.XmlConvert.ToInt32(reader.Value);
                if (0 > index)
                {
                    continue;
                }
                if (index >= sheetCount)
                {
                    continue;
                }
                SheetView sheetView = this.Sheets[index];
                if (reader.MoveToAttribute("saveVersion"))
                {
                    sheetView.zoomLevel = System.Xml.XmlConvert.ToInt32(reader.Value);
                }
                System.Xml.XmlNodeReader xmlNodeReader = Serializer.ExtractNode(reader);
                // Moves the extracted reader onto its first node before handing it over, so the
                // sheet's drawing deserializer starts on content instead of before it.
                xmlNodeReader.Read();
                ((ISerializeDrawing)sheetView).Deserialize(xmlNodeReader);
                readNext = false;
            }
            return true;
        }

        /// <summary>
        /// Reads the presentation section. It first clears Skin2 and the view's Skin3, calling m_d
        /// on the old Skin3 first. It then applies Font, NoSkin, SpreadSkin and DefaultSkin, and
        /// per-sheet viewport and presentation data. At the end, when no SpreadSkin was read and no
        /// NoSkin element appeared, Skin is set to the default skin. Returns false only for a Sheet
        /// element without an index.
        /// </summary>
        bool ISerializePresentation.Deserialize(System.Xml.XmlNodeReader reader)
        {
            bool readNext = true;
            bool inSheets = false;
            int sheetCount = this.Sheets.Count;
            this.Skin2 = null;
            if (this.spreadView.Skin3 != null)
            {
                this.spreadView.Skin3.m_d(this.spreadView);
            }
            this.spreadView.Skin3 = null;
            // Records that the stream asked for no skin, which blocks the default skin at the end.
            bool noSkin = false;
            while (true)
            {
                if (readNext)
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                else
                {
                    readNext = true;
                }
                System.Xml.XmlNodeType nodeType = reader.NodeType;
                if (nodeType == System.Xml.XmlNodeType.EndElement)
                {
                    if (inSheets && reader.Name.Equals("Sheets"))
                    {
                        inSheets = false;
                    }
                    continue;
                }
                if (nodeType != System.Xml.XmlNodeType.Element)
                {
                    continue;
                }
                if (reader.Name.Equals("Font"))
                {
                    // An empty Font element resets Font to null through the property, which also
                    // clears customFont, so ShouldSerializeFont turns false and the control falls
                    // back to its ambient font.
                    if (reader.IsEmptyElement)
                    {
                        this.Font = null;
                        continue;
                    }
                    this.Font = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
                    readNext = false;
                    continue;
                }
                if (reader.Name.Equals("NoSkin"))
                {
                    noSkin = true;
                    continue;
                }
                if (reader.Name.Equals("SpreadSkin"))
                {
                    // The deserialized skin is held in Skin2 and applied to the control only in
                    // EndInit.
                    this.Skin2 = (SpreadSkin)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(SpreadSkin));
                    readNext = false;
                    continue;
                }
                // The first Read moves onto the element's text, whose value is the skin name
                // passed to Find. The second Read moves onto the closing tag, so the loop's next
                // Read continues after it. The result goes straight into the skin field, not
                // Skin2.
                if (reader.Name.Equals("DefaultSkin"))
                {
                    reader.Read();
                    this.skin = DefaultSpreadSkins.Find(reader.Value);
                    reader.Read();
                    continue;
                }
                if (reader.Name.Equals("Sheets"))
                {
                    inSheets = true;
                    continue;
                }
                if (!inSheets)
                {
                    continue;
                }
                if (!reader.Name.Equals("Sheet"))
                {
                    continue;
                }
                if (!reader.MoveToAttribute("index"))
                {
                    return false;
                }
                int index = System.Xml.XmlConvert.ToInt32(reader.Value);
                if (0 > index)
                {
                    continue;
                }
                if (index >= sheetCount)
                {
                    continue;
                }
                SheetView sheetView = this.Sheets[index];
                if (reader.MoveToAttribute("saveVersion"))
                {
                    sheetView.zoomLevel = System.Xml.XmlConvert.ToInt32(reader.Value);
                }
                System.Xml.XmlNodeReader xmlNodeReader = Serializer.ExtractNode(reader);
                xmlNodeReader.Read();
                // An optional leading ViewportInfo element is read into a new SpreadViewportInfo
                // and assigned to the sheet. The extra Read after it moves on, so the sheet's
                // presentation deserializer starts at the next node.
                if (xmlNodeReader.NodeType == System.Xml.XmlNodeType.Element && xmlNodeReader.Name.Equals("ViewportInfo"))
                {
                    SpreadViewportInfo spreadViewportInfo = new SpreadViewportInfo();
                    spreadViewportInfo.Deserialize(xmlNodeReader);
                    sheetView.ViewportInfo = spreadViewportInfo;
                    xmlNodeReader.Read();
                }
                ((ISerializePresentation)sheetView).Deserialize(xmlNodeReader);
                readNext = false;
            }
            // Example: a stream with only a DefaultSkin element leaves Skin2 null and noSkin
            // false, so this branch still assigns the default skin.
            if (this.Skin2 == null && !noSkin)
            {
                this.Skin = FarPoint.Win.Spread.DefaultSpreadSkins.Default;
            }
            return true;
        }

        /// <summary>
        /// Overridden only to hide Cursor from the designer, data binding and code serialization;
        /// getting and setting pass straight to Control.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                base.Cursor = value;
            }
        }
        /// <summary>
        /// Text is always null and the setter discards its value, so the control never shows a
        /// caption.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public override string Text
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        /// <summary>
        /// Lets the designer serialize Font only when a font was set through Font or ApplyBaseFont.
        /// Setting null makes this false again.
        /// </summary>
        internal bool ShouldSerializeFont()
        {
            return this.customFont != null;
        }
        /// <summary>
        /// The setter stores the value both in Control.Font and in customFont. When the Style
        /// legacy flag is set, it also becomes the workbook's default spread font. spreadView is
        /// then told through m_ahe.
        /// </summary>
        [FpDescription("RalraNo.Font")]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = (this.customFont = value);
                if ((this.legacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None)
                {
                    GrapeCity.Spreadsheet.Win.SCStyleExtensions.SetDefaultSpreadFont(this.Workbook, value);
                }
                this.spreadView.m_ahe();
            }
        }
        /// <summary>
        /// Stores the font the same way the Font setter does, but skips the legacy workbook font
        /// update and the m_ahe call to spreadView.
        /// </summary>
        internal void ApplyBaseFont(Font value)
        {
            base.Font = (this.customFont = value);
        }
        /// <summary>
        /// Hidden from IntelliSense; same result as the Sheets indexer, including its behavior for
        /// an out-of-range index.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SheetView GetSheet(int index)
        {
            return this.Sheets[index];
        }
        /// <summary>
        /// ForeColor always reports Color.Empty, and the setter ignores its value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Bindable(false)]
        public override Color ForeColor
        {
            get
            {
                return Color.Empty;
            }
            set
            {
            }
        }
        /// <summary>
        /// Handlers passed to add are not stored, so subscribers to this event are never called
        /// through it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public event System.EventHandler ForeColorChanged
        {
            add
            {
            }
            remove
            {
            }
        }
        /// <summary>
        /// Passes straight through to Control.Tag; it exists only to carry the attributes.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [FpDescription("RalraNo.Tag")]
        public object Tag
        {
            get
            {
                return base.Tag;
            }
            set
            {
                base.Tag = value;
            }
        }
        /// <summary>
        /// This and the following scroll and zoom properties only forward to spreadView. Their
        /// DefaultValue attributes tell the designer when to serialize, and the real storage and
        /// defaults live in spreadView.
        /// </summary>
        [FpDescription("RalraNo.HorizontalScrollBarHeight")]
        [DefaultValue(-1)]
        [Category("Layout")]
        public int HorizontalScrollBarHeight
        {
            get
            {
                return this.spreadView.HorizontalScrollBarHeight;
            }
            set
            {
                this.spreadView.HorizontalScrollBarHeight = value;
            }
        }
        /// <summary>
        /// Forwards to spreadView; the designer skips serializing it while it equals 1.
        /// </summary>
        [Category("Layout")]
        [FpDescription("RalraNo.HorizontalScrollBarSmallChange")]
        [DefaultValue(1)]
        public int HorizontalScrollBarSmallChange
        {
            get
            {
                return this.spreadView.HorizontalScrollBarSmallChange;
            }
            set
            {
                this.spreadView.HorizontalScrollBarSmallChange = value;
            }
        }
        /// <summary>
        /// Forwards to spreadView; the designer skips serializing it while it equals 1.
        /// </summary>
        [FpDescription("RalraNo.VerticalScrollBarSmallChange")]
        [DefaultValue(1)]
        [Category("Layout")]
        public int VerticalScrollBarSmallChange
        {
            get
            {
                return this.spreadView.VerticalScrollBarSmallChange;
            }
            set
            {
                this.spreadView.VerticalScrollBarSmallChange = value;
            }
        }
        /// <summary>
        /// Forwards to spreadView; the designer skips serializing it while it equals -1.
        /// </summary>
        [Category("Layout")]
        [FpDescription("RalraNo.VerticalScrollBarWidth")]
        [DefaultValue(-1)]
        public int VerticalScrollBarWidth
        {
            get
            {
                return this.spreadView.VerticalScrollBarWidth;
            }
            set
            {
                this.spreadView.VerticalScrollBarWidth = value;
            }
        }
        /// <summary>
        /// Forwards to spreadView; the designer skips serializing it while it is true.
        /// </summary>
        [Category("Behavior")]
        [FpDescription("RalraNo.AllowUserZoom")]
        [DefaultValue(true)]
        public bool AllowUserZoom
        {
            get
            {
                return this.spreadView.AllowUserZoom;
            }
            set
            {
                this.spreadView.AllowUserZoom = value;
            }
        }

        /// <summary>
        /// Must be paired with EndInit, which clears IsInitializing and calls the matching
        /// ResumeLayout.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            this.IsInitializing = true;
            base.SuspendLayout();
        }

        /// <summary>
        /// Applies table styles to each sheet whose HasDefaultStyle is false. EndInit runs this
        /// only after a matching BeginInit.
        /// </summary>
        private void PrepareSheets()
        {
            foreach (SheetView sheetView in this.Sheets)
            {
                if (!sheetView.HasDefaultStyle)
                {
                    sheetView.ApplyTableStyles();
                }
            }
        }

        /// <summary>
        /// Finishes initialization. In design mode it first registers any sheet that has no site.
        /// Then it applies table styles and refreshes each sheet's layout, named styles, viewport,
        /// frozen panes, control container state, sparklines and selection. Under the invariant
        /// culture it loads formulas, validations, conditional formatting, data models, R1C1
        /// expressions and charts. Last, it notifies the view, applies any pending Skin2, resumes
        /// layout and refreshes drawings and notes.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            // In the designer, sheets without a site are registered as components at their index.
            // Their data sources are bound by name and m_cd is called on any drawing container.
            if (this.DesignMode)
            {
                int count = this.Sheets.Count;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        SheetView sheetView = this.Sheets[i];
                        if (sheetView.Site == null)
                        {
                            this.Sheets.RegisterSheetComponent(sheetView, i);
                            sheetView.BindDataSourceByName();
                            if (sheetView.DrawingContainer != null)
                            {
                                sheetView.DrawingContainer.m_cd();
                            }
                        }
                    }
                }
            }
            // True only after BeginInit, so calling EndInit alone skips table styles but still
            // runs every later step.
            if (this.IsInitializing)
            {
                this.PrepareSheets();
            }
            this.IsInitializing = false;
            this.Sheets.ValidateSheetNames();
            foreach (SheetView sheetView2 in this.Sheets)
            {
                sheetView2.InitializeColumnsLayout();
                sheetView2.RefreshNamedStyles();
                if (sheetView2.Models.r != null)
                {
                    sheetView2.ViewportInfo = sheetView2.Models.r;
                }
                // Assigning each frozen count to itself reruns the setter's logic now that the
                // sheet is initialized; counts of zero are left alone.
                if (sheetView2.FrozenColumnCount > 0)
                {
                    sheetView2.FrozenColumnCount = sheetView2.FrozenColumnCount;
                }
                if (sheetView2.FrozenRowCount > 0)
                {
                    sheetView2.FrozenRowCount = sheetView2.FrozenRowCount;
                }
                // The active sheet is matched by SheetName, after names were validated above. It
                // gets m_b(true) and every other sheet gets m_b(false).
                if (this.ActiveSheet != null && sheetView2.SheetName == this.ActiveSheet.SheetName)
                {
                    sheetView2.ControlContainer.m_b(true);
                }
                else
                {
                    sheetView2.ControlContainer.m_b(false);
                }
                // isCellBusy is forced true, and in design mode the reference style is forced to
                // R1C1, only while sparkline formulas reload and the selection handler refreshes.
                // The finally block restores both values even on an exception.
                bool wasCellBusy = sheetView2.isCellBusy;
                sheetView2.isCellBusy = true;
                ReferenceStyle referenceStyle = sheetView2.ReferenceStyle;
                try
                {
                    if (this.DesignMode)
                    {
                        sheetView2.ReferenceStyle = ReferenceStyle.R1C1;
                    }
                    sheetView2.ReloadSparklineFormulas();
                    sheetView2.RefreshSelectionHandler();
                }
                finally
                {
                    sheetView2.isCellBusy = wasCellBusy;
                    sheetView2.ReferenceStyle = referenceStyle;
                }
            }
            // The workbook-level load steps parse formulas with the invariant culture, and the
            // finally block restores the engine's default culture afterwards.
            GrapeCity.CalcEngine.FormulaEngine formulaEngine = ((GrapeCity.Spreadsheet.WorkbookBase)this.Workbook).FormulaEngine;
            formulaEngine.SetExplicitCulture(System.Globalization.CultureInfo.InvariantCulture);
            try
            {
                // Keeps the workbook name equal to the control's Name, and writes it only when the
                // two differ.
                if (((GrapeCity.Spreadsheet.Workbook)this.workbook).Name != this.Name)
                {
                    ((GrapeCity.Spreadsheet.Workbook)this.workbook).Name = this.Name;
                }
                // The order matters: formulas load with recalculation first, so validations,
                // conditional formatting, data models, R1C1 expressions and chart refreshes all
                // run against loaded formulas.
                this.LoadFormulas(true);
                this.ApplySheetStates();
                this.ApplyConditionalFormatting();
                this.ReinitializeSheets();
                this.LoadExpressionsWithReferenceStyle(GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
                this.RebuildSheetCaches();
            }
            finally
            {
                formulaEngine.RestoreDefaultCulture();
            }
            // An empty property name is passed to the view as the notification for every sheet.
            foreach (SheetView sheetView3 in this.Sheets)
            {
                this.spreadView.OnSheetViewPropertyChanged(sheetView3, new SheetViewPropertyChangeEventArgs(string.Empty));
            }
            // The pending skin is applied once, while the control's VisualStyles and every sheet's
            // VisualStyles are kept. With 2 sheets the array has 3 slots: slot 0 holds the
            // control's value and slots 1 and 2 hold the sheets'. All three are written back after
            // Apply. Clearing Skin2 prevents a second application.
            if (this.Skin2 != null)
            {
                int sheetCount = this.SheetCount;
                VisualStyles[] visualStyles = new VisualStyles[sheetCount + 1];
                visualStyles[0] = this.VisualStyles;
                for (int i = 0; i < sheetCount; i++)
                {
                    visualStyles[i + 1] = this.Sheets[i].VisualStyles;
                }
                this.Skin2.Apply(this);
                this.VisualStyles = visualStyles[0];
                for (int i = 0; i < sheetCount; i++)
                {
                    this.Sheets[i].VisualStyles = visualStyles[i + 1];
                }
                this.Skin2 = null;
            }
            // Matches the SuspendLayout in BeginInit.
            base.ResumeLayout();
            // Calls m_n(false) on the active sheet's drawing container only after layout has
            // resumed.
            if (this.ActiveSheet != null && this.ActiveSheet.DrawingContainer != null)
            {
                this.ActiveSheet.DrawingContainer.m_n(false);
            }
            foreach (SheetView sheetView4 in this.Sheets)
            {
                sheetView4.RefreshNoteVisibility();
            }
        }
        /// <summary>
        /// Both accessors use a lock-free loop. They read the current delegate, build a combined or
        /// reduced copy, and swap it in with CompareExchange. If another thread changed the field
        /// in between, they retry. Removing a handler that is not present leaves the delegate
        /// unchanged. The other sort and filter events below use the same pattern.
        /// </summary>
        [FpDescription("RalraNo.Sorted")]
        public event SortedEventHandler Sorted
        {
            add
            {
                SortedEventHandler sortedEventHandler = this.sortedHandler;
                SortedEventHandler sortedEventHandler2;
                do
                {
                    sortedEventHandler2 = sortedEventHandler;
                    SortedEventHandler value2 = (SortedEventHandler)Delegate.Combine(sortedEventHandler2, value);
                    sortedEventHandler = Interlocked.CompareExchange<SortedEventHandler>(ref this.sortedHandler, value2, sortedEventHandler2);
                }
                while (sortedEventHandler != sortedEventHandler2);
            }
            remove
            {
                SortedEventHandler sortedEventHandler = this.sortedHandler;
                SortedEventHandler sortedEventHandler2;
                do
                {
                    sortedEventHandler2 = sortedEventHandler;
                    SortedEventHandler value2 = (SortedEventHandler)Delegate.Remove(sortedEventHandler2, value);
                    sortedEventHandler = Interlocked.CompareExchange<SortedEventHandler>(ref this.sortedHandler, value2, sortedEventHandler2);
                }
                while (sortedEventHandler != sortedEventHandler2);
            }
        }

        /// <summary>
        /// Invokes the stored delegate only when at least one handler is attached; subclasses can
        /// override to intercept the event.
        /// </summary>
        protected virtual void OnSorted(SortedEventArgs e)
        {
            if (this.sortedHandler != null)
            {
                this.sortedHandler.Invoke(this, e);
            }
        }

        /// <summary>
        /// Converts each SortInfo into SortArgs and raises Sorted. A ComplexSortInfo supplies its
        /// SortBy, Icon and Color; a plain entry gets Values, None and Color.Empty. A null entry
        /// leaves a null slot in the array. Afterwards, if the sorted sheet is active, the view is
        /// not holding a formula and a formula text box exists, the editor is refreshed for the
        /// active cell, mapped from view to model coordinates.
        /// </summary>
        internal void RaiseSorted(SheetView sheet, int col, int row, int colCount, int rowCount, SortInfo[] sortInfo, SortingMode sortingMode, bool bAfterSort)
        {
            SortArgs[] array = new SortArgs[sortInfo.Length];
            for (int i = 0; i < sortInfo.Length; i++)
            {
                SortInfo sortInfo2 = sortInfo[i];
                SortBy sortBy = SortBy.Values;
                ConditionalFormattingIcon icon = ConditionalFormattingIcon.None;
                Color color = Color.Empty;
                if (sortInfo2 is ComplexSortInfo)
                {
                    ComplexSortInfo complexSortInfo = (ComplexSortInfo)sortInfo2;
                    sortBy = complexSortInfo.SortBy;
                    icon = complexSortInfo.Icon;
                    color = complexSortInfo.Color;
                }
                // The type test above is false for null, so only this check keeps a null entry
                // from being dereferenced.
                if (sortInfo2 != null)
                {
                    array[i] = new SortArgs(sortInfo2.Index, sortBy, sortInfo2.Ascending, icon, color);
                }
            }
            SortedEventArgs e = new SortedEventArgs(sheet, col, row, colCount, rowCount, array, sortingMode, bAfterSort);
            this.OnSorted(e);
            if (this.ActiveSheet == sheet && !this.spreadView.IsFormulaHolding && this.spreadView.FormulaTextBox != null)
            {
                this.spreadView.UpdateFormulaEditor(sheet.GetModelRowFromViewRow(sheet.ActiveRowIndex), sheet.GetModelColumnFromViewColumn(sheet.ActiveColumnIndex), true);
            }
        }
        /// <summary>
        /// Same lock-free add and remove pattern as Sorted.
        /// </summary>
        [FpDescription("RalraNo.Sorting")]
        public event SortingEventHandler Sorting
        {
            add
            {
                SortingEventHandler sortingEventHandler = this.sortingHandler;
                SortingEventHandler sortingEventHandler2;
                do
                {
                    sortingEventHandler2 = sortingEventHandler;
                    SortingEventHandler value2 = (SortingEventHandler)Delegate.Combine(sortingEventHandler2, value);
                    sortingEventHandler = Interlocked.CompareExchange<SortingEventHandler>(ref this.sortingHandler, value2, sortingEventHandler2);
                }
                while (sortingEventHandler != sortingEventHandler2);
            }
            remove
            {
                SortingEventHandler sortingEventHandler = this.sortingHandler;
                SortingEventHandler sortingEventHandler2;
                do
                {
                    sortingEventHandler2 = sortingEventHandler;
                    SortingEventHandler value2 = (SortingEventHandler)Delegate.Remove(sortingEventHandler2, value);
                    sortingEventHandler = Interlocked.CompareExchange<SortingEventHandler>(ref this.sortingHandler, value2, sortingEventHandler2);
                }
                while (sortingEventHandler != sortingEventHandler2);
            }
        }

        protected virtual void OnSorting(SortingEventArgs e)
        {
            if (this.sortingHandler != null)
            {
                this.sortingHandler.Invoke(this, e);
            }
        }

        /// <summary>
        /// Builds SortArgs exactly as RaiseSorted does and raises Sorting before the sort. It
        /// returns the Cancel flag the handlers left, so true tells the caller to stop the sort.
        /// </summary>
        internal bool RaiseSorting(SheetView sheet, int col, int row, int colCount, int rowCount, SortInfo[] sortInfo, SortingMode sortingMode, bool bAfterSort)
        {
            SortArgs[] array = new SortArgs[sortInfo.Length];
            for (int i = 0; i < sortInfo.Length; i++)
            {
                SortInfo sortInfo2 = sortInfo[i];
                SortBy sortBy = SortBy.Values;
                ConditionalFormattingIcon icon = ConditionalFormattingIcon.None;
                Color color = Color.Empty;
                if (sortInfo2 is ComplexSortInfo)
                {
                    ComplexSortInfo complexSortInfo = (ComplexSortInfo)sortInfo2;
                    sortBy = complexSortInfo.SortBy;
                    icon = complexSortInfo.Icon;
                    color = complexSortInfo.Color;
                }
                if (sortInfo2 != null)
                {
                    array[i] = new SortArgs(sortInfo2.Index, sortBy, sortInfo2.Ascending, icon, color);
                }
            }
            SortingEventArgs sortingEventArgs = new SortingEventArgs(sheet, col, row, colCount, rowCount, array, sortingMode, bAfterSort);
            this.OnSorting(sortingEventArgs);
            return sortingEventArgs.Cancel;
        }
        /// <summary>
        /// Same lock-free add and remove pattern as Sorted.
        /// </summary>
        [FpDescription("RalraNo.AutoSortingColumn")]
        public event AutoSortingColumnEventHandler AutoSortingColumn
        {
            add
            {
                AutoSortingColumnEventHandler autoSortingColumnEventHandler = this.autoSortingColumnHandler;
                AutoSortingColumnEventHandler autoSortingColumnEventHandler2;
                do
                {
                    autoSortingColumnEventHandler2 = autoSortingColumnEventHandler;
                    AutoSortingColumnEventHandler value2 = (AutoSortingColumnEventHandler)Delegate.Combine(autoSortingColumnEventHandler2, value);
                    autoSortingColumnEventHandler = Interlocked.CompareExchange<AutoSortingColumnEventHandler>(ref this.autoSortingColumnHandler, value2, autoSortingColumnEventHandler2);
                }
                while (autoSortingColumnEventHandler != autoSortingColumnEventHandler2);
            }
            remove
            {
                AutoSortingColumnEventHandler autoSortingColumnEventHandler = this.autoSortingColumnHandler;
                AutoSortingColumnEventHandler autoSortingColumnEventHandler2;
                do
                {
                    autoSortingColumnEventHandler2 = autoSortingColumnEventHandler;
                    AutoSortingColumnEventHandler value2 = (AutoSortingColumnEventHandler)Delegate.Remove(autoSortingColumnEventHandler2, value);
                    autoSortingColumnEventHandler = Interlocked.CompareExchange<AutoSortingColumnEventHandler>(ref this.autoSortingColumnHandler, value2, autoSortingColumnEventHandler2);
                }
                while (autoSortingColumnEventHandler != autoSortingColumnEventHandler2);
            }
        }

        protected virtual void OnAutoSortingColumn(AutoSortingColumnEventArgs e)
        {
            if (this.autoSortingColumnHandler != null)
            {
                this.autoSortingColumnHandler.Invoke(this, e);
            }
        }

        /// <summary>
        /// Raises AutoSortingColumn. Handlers may change SortFrozenRows and SortTrailingFrozenRows;
        /// both are copied back into the ref parameters, even when the sort is cancelled. The
        /// returned Cancel flag tells the caller whether to stop.
        /// </summary>
        internal bool RaiseAutoSortingColumn(SheetView sheetView, int col, bool bAsc, bool bSortFrozenRows, ref bool bOldSortFrozenRows, ref bool bOldSortTrailingFrozenRows)
        {
            AutoSortingColumnEventArgs autoSortingColumnEventArgs = new AutoSortingColumnEventArgs(sheetView, col, bAsc, bSortFrozenRows, bOldSortFrozenRows, bOldSortTrailingFrozenRows);
            this.OnAutoSortingColumn(autoSortingColumnEventArgs);
            bOldSortFrozenRows = autoSortingColumnEventArgs.SortFrozenRows;
            bOldSortTrailingFrozenRows = autoSortingColumnEventArgs.SortTrailingFrozenRows;
            return autoSortingColumnEventArgs.Cancel;
        }
        /// <summary>
        /// Same lock-free add and remove pattern as Sorted.
        /// </summary>
        [FpDescription("RalraNo.AutoSortedColumn")]
        public event AutoSortedColumnEventHandler AutoSortedColumn
        {
            add
            {
                AutoSortedColumnEventHandler autoSortedColumnEventHandler = this.autoSortedColumnHandler;
                AutoSortedColumnEventHandler autoSortedColumnEventHandler2;
                do
                {
                    autoSortedColumnEventHandler2 = autoSortedColumnEventHandler;
                    AutoSortedColumnEventHandler value2 = (AutoSortedColumnEventHandler)Delegate.Combine(autoSortedColumnEventHandler2, value);
                    autoSortedColumnEventHandler = Interlocked.CompareExchange<AutoSortedColumnEventHandler>(ref this.autoSortedColumnHandler, value2, autoSortedColumnEventHandler2);
                }
                while (autoSortedColumnEventHandler != autoSortedColumnEventHandler2);
            }
            remove
            {
                AutoSortedColumnEventHandler autoSortedColumnEventHandler = this.autoSortedColumnHandler;
                AutoSortedColumnEventHandler autoSortedColumnEventHandler2;
                do
                {
                    autoSortedColumnEventHandler2 = autoSortedColumnEventHandler;
                    AutoSortedColumnEventHandler value2 = (AutoSortedColumnEventHandler)Delegate.Remove(autoSortedColumnEventHandler2, value);
                    autoSortedColumnEventHandler = Interlocked.CompareExchange<AutoSortedColumnEventHandler>(ref this.autoSortedColumnHandler, value2, autoSortedColumnEventHandler2);
                }
                while (autoSortedColumnEventHandler != autoSortedColumnEventHandler2);
            }
        }

        protected virtual void OnAutoSortedColumn(AutoSortedColumnEventArgs e)
        {
            if (this.autoSortedColumnHandler != null)
            {
                this.autoSortedColumnHandler.Invoke(this, e);
            }
        }

        /// <summary>
        /// Raises AutoSortedColumn, then refreshes the formula editor under the same conditions as
        /// RaiseSorted. It uses the sorted column and the active row, both mapped to model
        /// coordinates, not the active column.
        /// </summary>
        internal void RaiseAutoSortedColumn(SheetView sheetView, int col, bool bAsc, bool bSortTrailingFrozenRows)
        {
            AutoSortedColumnEventArgs e = new AutoSortedColumnEventArgs(sheetView, col, bAsc, bSortTrailingFrozenRows);
            this.OnAutoSortedColumn(e);
            if (this.ActiveSheet == sheetView && !this.spreadView.IsFormulaHolding && this.spreadView.FormulaTextBox != null)
            {
                this.spreadView.UpdateFormulaEditor(sheetView.GetModelRowFromViewRow(sheetView.ActiveRowIndex), sheetView.GetModelColumnFromViewColumn(col), true);
            }
        }
        /// <summary>
        /// Same lock-free add and remove pattern as Sorted.
        /// </summary>
        [FpDescription("RalraNo.AutoFilteringColumn")]
        public event AutoFilteringColumnEventHandler AutoFilteringColumn
        {
            add
            {
                AutoFilteringColumnEventHandler autoFilteringColumnEventHandler = this.autoFilteringColumnHandler;
                AutoFilteringColumnEventHandler autoFilteringColumnEventHandler2;
                do
                {
                    autoFilteringColumnEventHandler2 = autoFilteringColumnEventHandler;
                    AutoFilteringColumnEventHandler value2 = (AutoFilteringColumnEventHandler)Delegate.Combine(autoFilteringColumnEventHandler2, value);
                    autoFilteringColumnEventHandler = Interlocked.CompareExchange<AutoFilteringColumnEventHandler>(ref this.autoFilteringColumnHandler, value2, autoFilteringColumnEventHandler2);
                }
                while (autoFilteringColumnEventHandler != autoFilteringColumnEventHandler2);
            }
            remove
            {
                AutoFilteringColumnEventHandler autoFilteringColumnEventHandler = this.autoFilteringColumnHandler;
                AutoFilteringColumnEventHandler autoFilteringColumnEventHandler2;
                do
                {
                    autoFilteringColumnEventHandler2 = autoFilteringColumnEventHandler;
                    AutoFilteringColumnEventHandler value2 = (AutoFilteringColumnEventHandler)Delegate.Remove(autoFilteringColumnEventHandler2, value);
                    autoFilteringColumnEventHandler = Interlocked.CompareExchange<AutoFilteringColumnEventHandler>(ref this.autoFilteringColumnHandler, value2, autoFilteringColumnEventHandler2);
                }
                while (autoFilteringColumnEventHandler != autoFilteringColumnEventHandler2);
            }
        }

        protected virtual void OnAutoFilteringColumn(AutoFilteringColumnEventArgs e)
        {
            if (this.autoFilteringColumnHandler != null)
            {
                this.autoFilteringColumnHandler.Invoke(this, e);
            }
        }

        /// <summary>
        /// Raises AutoFilteringColumn with the filter pattern and returns the Cancel flag, so true
        /// tells the caller to skip filtering that column.
        /// </summary>
        internal bool RaiseAutoFilteringColumn(SheetView sheetView, int col, string pattern)
        {
            AutoFilteringColumnEventArgs autoFilteringColumnEventArgs = new AutoFilteringColumnEventArgs(sheetView, col, pattern);
            this.OnAutoFilteringColumn(autoFilteringColumnEventArgs);
            return autoFilteringColumnEventArgs.Cancel;
        }
    }
}
