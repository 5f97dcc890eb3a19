/*
 * Extends the sheet view with its default header, grid and selection colors, range-wide
 * conditional formats, XML save and open, lazily created print, title and row-template settings,
 * and sizes that take visibility into account. Save writes either the data section alone or the
 * whole object through the model Serializer. Each Open overload parses XML, finds the top-level
 * "Sheet" element, deserializes into this instance and then reloads formulas. Throughout an Open
 * call the loadingSelf and loadingDataOnly flags stay set. The title default style and the
 * hidden-column minimum width are kept here so rendering code can check or use them.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Design;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.CodeDom;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;


using System.Windows.Forms;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;
using FarPoint.Web.Spread.Design;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Provide view interface to drawing area in spread control.
    /// </summary>
    public partial class SheetView : ISerializeSupport, ISerializeSettings,
        ISerializeStyles, ISerializeData, ISerializePresentation
    {

        #region Private Members

        /// <summary>
        /// The column header, row header and sheet corner all start from the same light blue-gray
        /// value, so changing one default leaves the other two as they are.
        /// </summary>
        internal static readonly Color DefaultColumnHeaderBackColor = Color.FromArgb(231, 239, 247);
        internal static readonly Color DefaultRowHeaderBackColor = Color.FromArgb(231, 239, 247);
        internal static readonly Color DefaultSheetCornerBackColor = Color.FromArgb(231, 239, 247);
        /// <summary>
        /// Color.Empty marks that no color is set, as opposed to a concrete color such as white.
        /// </summary>
        internal static readonly Color DefaultBackColor = Color.Empty;
        internal static readonly Color DefaultCellBackColor = Color.Empty;
        internal static readonly Color DefaultGridLineColor = Color.FromArgb(208, 215, 229);
        internal static readonly Color DefaultSelectionBackColor = Color.FromArgb(234, 236, 245);

        /// <summary>
        /// Header and corner background images are paths under the client script folder; "chbg.gif"
        /// is the normal state and "chm.png" the selected state.
        /// </summary>
        internal static readonly string DefaultColumnHeaderBackgroundImage = Background.SPREAD_CLIENT_PATH + "/img/chbg.gif";
        internal static readonly string DefaultColumnHeaderSelectedBackgroundImage = Background.SPREAD_CLIENT_PATH + "/img/chm.png";
        /// <summary>
        /// The footer header has no color of its own and takes the row header default.
        /// </summary>
        internal static readonly Color DefaultFooterHeaderBackColor = DefaultRowHeaderBackColor;
        internal static readonly string DefaultSheetCornerBackgroundImage = Background.SPREAD_CLIENT_PATH + "/img/chbg.gif";
        internal static readonly string DefaultSheetCornerSelectedBackgroundImage = Background.SPREAD_CLIENT_PATH + "/img/chm.png";
        internal static readonly Color DefaultHeaderGrayAreaColor = Color.FromArgb(121, 153, 194);
        /// <summary>
        /// A baseline built on first use by IsDefaultTitleInfoStyle and shared by all sheets; it is
        /// never handed out, so callers cannot change it.
        /// </summary>
        private static TitleInfo _DefaultTitleInfo = null;
        internal static readonly Color InvisibleColor = Color.FromArgb(240, 240, 240);

        #endregion

        /// <summary>
        /// Set a Conditional Format to a list of cells
        /// </summary>
        public bool SetFormulaConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, string formula)
        {
            // The result starts as true and is ANDed with each cell's result, so one failing cell
            // makes the whole call return false while the rest are still processed; with rowCount
            // or columnCount zero or below, no cell is visited and true is returned.
            bool res = true;
            for (int r = row; r < row + rowCount; r++)
            {
                for (int c = column; c < column + columnCount; c++)
                {
                    // For example row 2, rowCount 3, column 0, columnCount 2 visits the six cells
                    // (2,0) to (4,1) one at a time through the single-cell overload.
                    res &= SetFormulaConditionalFormat(r, c, style, formula);
                }
            }

            return res;
        }

        /// <summary>
        /// Save sheet in the specified file.
        /// </summary>
        /// <param name="fileName">
        /// File name of the file to contain the settings and optionally data.
        /// </param>
        /// <param name="dataOnly">
        /// Whether to save settings and data or data only.
        /// </param>
        /// <returns>Returns the successfulness of the operation.</returns>
        public bool Save(string fileName, bool dataOnly)
        {
            try
            {
                // FileMode.Create empties an existing file or makes a new one before the stream
                // overload writes to it.
                System.IO.Stream s = System.IO.File.Open(fileName, System.IO.FileMode.Create);
                bool ret = Save(s, dataOnly);
                s.Close();
                return ret;
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                throw ex;
            }
        }


        /// <summary>
        /// Save the sheet on the specified stream.
        /// </summary>
        /// <param name="stream">
        /// Stream to contain the settings and optionally data.
        /// </param>
        /// <param name="dataOnly">
        /// Whether to save settings and data or data only.
        /// </param>
        /// <returns>Returns the successfulness of the operation.</returns>
        public bool Save(System.IO.Stream stream, bool dataOnly)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            // Output is UTF-8 XML indented by two spaces per level.
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 2;

            writer.WriteStartDocument();
            try
            {
                // In data-only mode the root "Sheet" element is written by hand; its class
                // attribute holds the runtime type, and an assembly attribute is added only when
                // that type comes from a different assembly than this code.
                if (dataOnly)
                {
                    writer.WriteStartElement("Sheet");
                    writer.WriteAttributeString("class", this.GetType().FullName);
                    if (this.GetType().Assembly != Assembly.GetExecutingAssembly())
                        writer.WriteAttributeString("assembly", this.GetType().Assembly.GetName().Name);

                    writer.WriteComment("Data Section - This section contains the sheet data.");

                    // Only the cell data goes into a "Data" child; settings, styles and
                    // presentation are left out.
                    FarPoint.Web.Spread.Model.Serializer.SerializeData(this, "Data", writer);
                    writer.WriteEndElement();
                }
                else
                {
                    // Without dataOnly the whole sheet, settings included, is written as the
                    // "Sheet" element, with the type resolved against this assembly.
                    FarPoint.Web.Spread.Model.Serializer.SerializeObject(this, "Sheet",
                        writer, Assembly.GetExecutingAssembly());
                }
                writer.WriteEndDocument();
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                throw ex;
            }
            finally
            {
                // Flushing in finally pushes buffered XML to the stream on success and on failure
                // alike; the writer is not closed, so the caller's stream stays open and remains
                // the caller's to close.
                writer.Flush();
            }
            // Failures come out as exceptions, so a normal return always reports true.
            return true;
        }


        /// <summary>
        /// Open sheet from the specified stream.
        /// </summary>
        /// <param name="fileName">
        /// File Name of the file to contain the settings and optionally data.
        /// </param>
        /// <returns>Returns the successfulness of the operation.</returns>
        public bool Open(string fileName)
        {
            // Ignore Any events during loading
            loadingSelf = true;
            // Both flags suppress event handling while the sheet rebuilds itself. If opening,
            // loading or deserializing fails below, they are reset before the exception escapes.
            loadingDataOnly = true;
            System.IO.FileStream fs = null;
            try
            {
                // The file is opened read-only and closed at once, so a missing or locked file
                // throws here with both loading flags cleared, before any parsing starts.
                fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                fs.Close();
            }
            catch
            {
                loadingSelf = false;
                loadingDataOnly = false;
                throw;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the file are not fetched while
            // it loads.
            doc.XmlResolver = null;
            try
            {
                doc.Load(fileName);
            }
            catch (Exception)
            {
                loadingSelf = false;
                loadingDataOnly = false;
                throw;
            }
            // Top-level nodes such as the XML declaration and comments are skipped until an
            // element named exactly "Sheet" (case-sensitive) is found.
            XmlNode node = doc.FirstChild;
            while (node != null && !node.Name.Equals("Sheet")) node = node.NextSibling;
            bool retVal;
            try
            {
                if (node != null)
                {
                    retVal = ((ISerializeSupport)this).Deserialize(new XmlNodeReader(node));
                }
                else
                {
                    // A document without a "Sheet" root does not throw; the sheet is left
                    // unchanged and false is returned, though formulas are still reloaded.
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                loadingSelf = false;
                loadingDataOnly = false;
                throw ex;
            }
            // Formulas are reloaded after deserialization, and while the loading flags are still
            // set, so events stay quiet during the rebuild.
            LoadFormulas(false);
            // Restore the flag.
            loadingSelf = false;
            loadingDataOnly = false;
            return retVal;
        }

        /// <summary>
        /// Open sheet from the specified stream.
        /// </summary>
        /// <param name="stream">
        /// Stream to contain the settings and optionally data.
        /// </param>
        /// <returns>Returns the successfulness of the operation.</returns>
        public bool Open(System.IO.Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            // Ignore Any events during loading
            loadingSelf = true;
            // Set before parsing so that no events fire during the load. They are reset on
            // success and before a parsing or deserialization exception escapes.
            loadingDataOnly = true;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                // The stream is read from its current position and is not closed here; that stays
                // with the caller.
                doc.Load(stream);
            }
            catch (Exception)
            {
                loadingSelf = false;
                loadingDataOnly = false;
                throw;
            }
            // As in the file overload, only a top-level element named exactly "Sheet" is
            // deserialized.
            XmlNode node = doc.FirstChild;
            while (node != null && !node.Name.Equals("Sheet")) node = node.NextSibling;
            bool retVal;
            try
            {
                if (node != null)
                {
                    retVal = ((ISerializeSupport)this).Deserialize(new XmlNodeReader(node));
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                loadingSelf = false;
                loadingDataOnly = false;
                throw ex;
            }
            // Formulas are reloaded while events are still suppressed, just as in the file
            // overload.
            LoadFormulas(false);
            // Restore the flag.
            loadingSelf = false;
            loadingDataOnly = false;
            return retVal;
        }

        #region DefaultCellType
        internal IRenderer GetDefaultCellType()
        {
            return this.defaultCellType;
        }
        #endregion



        #region PrintInfo

        /// <summary>
        /// Print information for the sheet.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("Behavior"), FpDescription("SheetView.PrintInfo")]
        public PrintInfo PrintInfo
        {
            get
            {
                // The getter never returns null: a missing instance is created on first read.
                if (printInfo == null)
                    printInfo = new PrintInfo();

                return printInfo;
            }
            set
            {
                if (printInfo != value)
                {
                    // Assigning null does not clear the setting; it resets to a fresh default
                    // PrintInfo.
                    if (value == null)
                    {
                        printInfo = new PrintInfo();
                        return;
                    }
                    printInfo = value;
                }
            }

        }

        /// <summary>
        /// Reports whether PrintInfo must be persisted: true when margins or smart print rules need
        /// it, or when any property that has a DefaultValueAttribute holds a different value;
        /// properties without that attribute are never compared.
        /// </summary>
        protected bool ShouldSerializePrintInfo()
        {
            if (printInfo._ShouldSerializeMargin() || printInfo._ShouldSerializeSmartPrintRules())
                return true;

            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(PrintInfo));
            // The base Control properties are set to runtime or are browsable == false
            foreach (System.ComponentModel.PropertyDescriptor p in props)
            {

                System.ComponentModel.DefaultValueAttribute def =
                    (System.ComponentModel.DefaultValueAttribute)p.Attributes[typeof(DefaultValueAttribute)];

                object val = p.GetValue(printInfo);

                if (def != null)
                {
                    // Null on one side only counts as a difference, and Equals is used when both
                    // sides are non-null; for example a default of 0 with a current value of 1
                    // returns true.
                    if ((def.Value == null && val != null) || (def.Value != null && val == null) ||
                        (def.Value != null && !def.Value.Equals(val)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion



        #region Model Indexes

        /// <summary>
        /// Store data model for sheet.
        /// </summary>
        internal FarPoint.Web.Spread.Model.SparseArray RowIndexes
        {
            get { return rowIndexes; }
        }

        /// <summary>
        /// Store data model for sheet.
        /// </summary>
        internal FarPoint.Web.Spread.Model.SparseArray ColumnIndexes
        {
            get { return columnIndexes; }
        }
        #endregion

        #region TitleInfo

        /// <summary>
        /// Get and set the title which is drawn at the top of
        /// the spreadsheet
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), NotifyParentProperty(true), Category("Appearance"), FpDescription("SheetView.TitleInfo")]
        public TitleInfo TitleInfo
        {
            get
            {
                // The title is made on first access and given the default style right away, so it
                // starts right-aligned with the column header color.
                if (this.title == null)
                {
                    this.title = new TitleInfo();
                    SetDefaultTitleInfoStyle(this.title);
                }
                return this.title;
            }
        }

        /// <summary>
        /// Applies a default only where the style does not already set that property, so explicit
        /// choices survive a second call.
        /// </summary>
        private static void SetDefaultTitleInfoStyle(TitleInfo t)
        {
            if (t == null)
                return;

            if (!t.StyleInfo.IsPropertySet(SheetStyleProperty.HorizontalAlign))
                t.HorizontalAlign = HorizontalAlign.Right;
            if (!t.StyleInfo.IsPropertySet(SheetStyleProperty.BackColor))
                t.BackColor = DefaultColumnHeaderBackColor;
        }

        /// <summary>
        /// Returns false for null; otherwise compares the title's style with the shared baseline,
        /// which is built on the first call.
        /// </summary>
        private bool IsDefaultTitleInfoStyle(TitleInfo t)
        {
            if (t == null)
                return false;

            if (_DefaultTitleInfo == null)
            {
                _DefaultTitleInfo = new TitleInfo();
                SetDefaultTitleInfoStyle(_DefaultTitleInfo);
            }
            return t.IsStyleEquals(_DefaultTitleInfo);
        }


        #endregion TitleInfo

        #region RowTemplate

        /// <summary>
        /// Get and set the row template.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter)), Editor(typeof(RowTemplateEditor), typeof(UITypeEditor)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), FpDescription("SheetView.RowTemplate")
        ]
        public LayoutTemplate RowTemplate
        {
            get
            {
                // Created lazily with this sheet as owner, so the getter never returns null;
                // assigning null through the internal setter makes the next read build a new
                // template.
                if (_rowTemplate == null)
                    _rowTemplate = new LayoutTemplate(this);
                return _rowTemplate;
            }
            internal set
            {
                _rowTemplate = value;
            }
        }
        #endregion

        #region LayoutMode
        /// <summary>
        /// Chooses between plain per-cell rows and rows drawn from RowTemplate; TableRowEx follows
        /// this choice when rendering.
        /// </summary>
        public enum LayoutModeType
        {
            /// <summary>
            /// Normal mode.  All rows are rendered distinct.  Each row is defined with same properties.
            /// </summary>
            CellLayoutMode,
            /// <summary>
            /// The rows are rendered based on the RowTemplate.  Each row defined in the RowTemplate is rendered
            /// with properties defined in the Template.
            /// </summary>
            RowTemplateLayoutMode
        }

        /// <summary>
        /// The Layout mode to render the Spread Rows.
        /// </summary>
        [FpDescription("SheetView.LayoutMode"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(LayoutModeType.CellLayoutMode)]
        public LayoutModeType LayoutMode
        {
            get
            {
                // When the owning spread reports Safari, cell layout is always returned whatever
                // was stored; the setter still keeps the stored value, which comes back once that
                // check no longer applies.
                if (theSpread != null && theSpread.safari == true)
                {
                    return LayoutModeType.CellLayoutMode;
                }
                return layoutMode;
            }
            set { layoutMode = value; }
        }
        #endregion


        #region ScrollingContent
        [FpDescription("SheetView.ScrollingContentVisible"), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Category("Behavior")]
        public bool ScrollingContentVisible
        {
            get { return scrollingContentVisible; }
            set { scrollingContentVisible = value; }
        }

        [FpDescription("SheetView.ScrollingContentHiddenDelay"), DefaultValue(500), Category("Behavior"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ScrollingContentHiddenDelay
        {
            get { return scrollingContentHiddenDelay; }
            set { scrollingContentHiddenDelay = value; }
        }

        [FpDescription("SheetView.ScrollingContentMaxHeight"), DefaultValue(50), Category("Behavior"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ScrollingContentMaxHeight
        {
            get { return scrollingContentMaxHeight; }
            set
            {
                // Zero is accepted; any negative value throws and leaves the old height unchanged.
                if (value >= 0)
                {
                    scrollingContentMaxHeight = value;
                    return;
                }
                throw new System.ArgumentException("ScrollingContentMaxHeight>=0", "ScrollingContentMaxHeight");
            }
        }

        [FpDescription("SheetView.ScrollingContentColumns"), DefaultValue(""), Category("Behavior"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ScrollingContentColumns
        {
            get
            {
                return scrollingContentColumns;
            }
            set
            {
                // The equality check uses the value as passed, before spaces are removed.
                if (scrollingContentColumns != value)
                {
                    // Spaces are removed before validation, so "1, 3" is stored as "1,3".
                    if (value != null)
                        value = value.Replace(" ", string.Empty);
                    // A non-empty value must match sccRegex or an ArgumentException is thrown and
                    // the old value is kept; null and empty strings are stored without any check.
                    if ((value != null) && value.Length > 0)
                    {
                        if (sccRegex.Match(value).Success)
                        {
                            scrollingContentColumns = value;
                            return;
                        }
                        else
                        {
                            throw new System.ArgumentException("ScrollingContentColumns format is: [columnIndex1],[columnIndex2]...", "ScrollingContentColumns");
                        }
                    }
                    else
                    {
                        scrollingContentColumns = value;
                    }
                }
            }
        }

        #endregion ScrollingContent

        #region PreviewRow
        [Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), FpDescription("SheetView.PreviewRowVisible"), DefaultValue(false)]
        public bool PreviewRowVisible
        {
            get { return previewRowVisible; }
            set { previewRowVisible = value; }
        }

        [Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), FpDescription("SheetView.PreviewRowColumnIndex"), DefaultValue(0)]
        public int PreviewRowColumnIndex
        {
            get { return previewRowColumnIndex; }
            set { previewRowColumnIndex = value; }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), FpDescription("SheetView.PreviewRowStyle"), Category("Appearance"), NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint)]
        public PreviewRowInfo PreviewRowStyle
        {
            set { previewRowStyle = value; }
            get { return previewRowStyle; }
        }

        /// <summary>
        /// Not browsable in the property grid; persisted as inner markup, and its contents are
        /// instantiated in a PreviewRowTemplateContainer.
        /// </summary>
        [Browsable(false), DefaultValue(null), PersistenceMode(PersistenceMode.InnerProperty), RefreshProperties(RefreshProperties.All), TemplateContainer(typeof(PreviewRowTemplateContainer)), FpDescription("SheetView.PreviewRowTemplate")]
        public ITemplate PreviewRowTemplate
        {
            set { previewRowTemplate = value; }
            get { return previewRowTemplate; }
        }

        #endregion PreviewRow

        internal bool GetVisible(ISheetAxisModel model, int index)
        {
            // Counts as in the designer only when the spread has a site in design mode.
            bool inDesigner = RalraNo != null && RalraNo.Site != null && RalraNo.Site.DesignMode;

            // RalraNo is dereferenced here even when it is null, because inDesigner is then
            // false.
            return (!inDesigner && !RalraNo.InWebBasedDesignerPrintPDF && RalraNo.InWebBasedDesigner) || model.GetVisible(index);
        }

        internal int GetColumnWidth2(int column)
        {
            // The view column is mapped to its model column first, so sorting or reordering is
            // taken into account before visibility and size are read.
            int col = GetModelColumnFromViewColumn(column);
            int width = GetVisible(columnAxisModel, col) ? columnAxisModel.GetSize(col) : 0;
            // With cell spacing, a hidden or zero-width column still returns 1 instead of 0; for
            // example a hidden column with CellSpacing 2 gives 1, and with CellSpacing 0 gives 0.
            if (CellSpacing > 0)
            {
                return Math.Max(width, 1);
            }
            return width;
        }

        internal int GetRowHeight2(int row)
        {
            int row2 = GetModelRowFromViewRow(row);
            // Unlike columns, a hidden row is always 0 high, whatever the cell spacing.
            if (!GetVisible(rowAxisModel, row2))
            {
                return 0;
            }
            return rowAxisModel.GetSize(row2);
        }

        /// <summary>
        /// A simple holder for a property's category, name and value; createSubElement stays false
        /// unless the four-argument constructor is used.
        /// </summary>
        class PropInfo
        {

            // Fields
            public string category;
            public bool createSubElement;
            public string name;
            public object prop;

            // Methods
            public PropInfo(string category, string name, object prop)
            {
                this.category = category;
                this.name = name;
                this.prop = prop;
            }

            public PropInfo(string category, string name, object prop, bool createSubElement)
            {
                this.category = category;
                this.name = name;
                this.prop = prop;
                this.createSubElement = createSubElement;
            }
        }
    }
}
