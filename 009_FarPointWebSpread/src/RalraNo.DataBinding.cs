/*
 * Handles the data side of the control: it reads posted form fields into a per-cell change record,
 * writes row edits back to an ASP.NET data source, and routes data and appearance properties to
 * the active sheet. On postback, GetChildrenPostData picks out form keys shaped like "row,col"
 * under the control's UniqueID and hands each to MarkCellDirty. MarkCellDirty asks the cell's
 * editor for its posted value, compares it with the current text or bound data, and records real
 * changes in the shared xmlDoc through SetCellDirty. UpdateRow, InsertRow and DeleteRow pass the
 * data source through CloneDataSource, build key and value dictionaries, run the view operation
 * with dataSourceCallback setting IsValid and cachedException, then detach any clone. ParseValue
 * and IsSameValue turn posted strings into values of the bound column's type, so comparisons and
 * updates work on typed data.
 */
namespace FarPoint.Web.Spread
{
    using FarPoint.Excel;
    using FarPoint.Web.Spread.Design;
    using FarPoint.Web.Spread.Editor;
    using FarPoint.Web.Spread.Model;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Web.UI;
    using System.Web.UI.Design.WebControls;
    using System.Web.UI.WebControls;
    using System.Xml;

    public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
    {
        /// <summary>
        /// Changed post data raises no event from this control; the body is intentionally empty, so
        /// any reaction to edits has to come from the code that reads the dirty-cell record.
        /// </summary>
        void IPostBackDataHandler.RaisePostDataChangedEvent()
        { 
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Registering for postback makes the page call this control's post-data handler on
            // every postback, even when no form field name matches its UniqueID exactly; the cell
            // fields are named UniqueID plus separator plus "row,col", so an exact match would not
            // otherwise occur.
            Page.RegisterRequiresPostBack(this);
            // Load-on-demand is switched into incremental mode only on the first request; on later
            // postbacks IncrementLoad keeps whatever value it already has.
            if (!Page.IsPostBack && AllowLoadOnDemand)
            {
                IncrementLoad = true;
            }
        }

        /// <summary>
        /// Records a changed cell value in xmlDoc as &lt;root&gt;&lt;data&gt;&lt;row
        /// key="R"&gt;&lt;cell key="C"&gt;value&lt;/cell&gt;&lt;/row&gt;&lt;/data&gt;&lt;/root&gt;.
        /// For example, SetCellDirty(3, 2, "abc") produces a row element keyed "3" holding a cell
        /// keyed "2" with text "abc"; a second call for the same cell replaces the text instead of
        /// adding a new element. Any negative row is stored under the single key "newRow", so all
        /// cells of the row being inserted share one row element.
        /// </summary>
        private void SetCellDirty(int row, int col, object val)
        {
            // The document is created lazily on the first dirty cell, so a postback with no
            // changes leaves xmlDoc null.
            if (xmlDoc == null)
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<root><data></data></root>");
            }
            if (xmlDoc != null)
            {
                XmlNode dataNode = xmlDoc.DocumentElement.SelectSingleNode("//data");
                string xpath = "row[@key='" + row + "']";
                if (row < 0)
                {
                    xpath = "row[@key='newRow']";
                }
                // Rows are looked up by their key attribute relative to the data node, which keeps
                // one row element per row number.
                XmlNode rowNode = dataNode.SelectSingleNode(xpath);
                if (rowNode == null)
                {
                    rowNode = xmlDoc.CreateElement("row");
                    XmlAttribute keyAttribute = xmlDoc.CreateAttribute("key");
                    if (row >= 0)
                    {
                        keyAttribute.Value = row.ToString();
                    }
                    else
                    {
                        keyAttribute.Value = "newRow";
                    }
                    rowNode.Attributes.Append(keyAttribute);
                    dataNode.AppendChild(rowNode);
                }
                // A null value still leaves an empty row element behind, because the row is
                // created before this check; only the cell is skipped.
                if (rowNode != null && val != null)
                {
                    XmlNode cellNode = rowNode.SelectSingleNode("cell[@key='" + col + "']");
                    if (cellNode == null)
                    {
                        cellNode = xmlDoc.CreateElement("cell");
                        cellNode.InnerText = val.ToString();
                        XmlAttribute attribute = xmlDoc.CreateAttribute("key");
                        attribute.Value = col.ToString();
                        cellNode.Attributes.Append(attribute);
                        rowNode.AppendChild(cellNode);
                    }
                    else
                    {
                        cellNode.InnerText = val.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the leading run of digits and minus signs and drops everything after the first
        /// other character, so "12" stays "12", "5_x" becomes "5" and "-1abc" becomes "-1". If the
        /// very first character is neither a digit nor '-', lastIndex stays -1 and the whole string
        /// is returned unchanged, which then fails int.Parse in the caller.
        /// </summary>
        private static string TrimNumber(string arg)
        {
            int lastIndex = -1;
            for (int i = 0; i < arg.Length; i++)
            {
                char ch = arg[i];
                if ((ch < '0') || (ch > '9'))
                {
                    if (ch != '-')
                    {
                        break;
                    }
                }
                lastIndex = i;
            }
            if (lastIndex != -1)
            {
                return arg.Substring(0, lastIndex + 1);
            }
            return arg;
        }

        /// <summary>
        /// Walks every posted form key, turns those that name a cell into row and column numbers,
        /// and marks each such cell through MarkCellDirty. The row being edited is handled
        /// separately afterwards, so that without client script its visible columns are read even
        /// if their keys did not match above.
        /// </summary>
        private void GetChildrenPostData()
        {
            foreach (string key in base.Page.Request.Form.Keys)
            {
                // The __EVENTTARGET key is included because the control that caused the postback
                // may be a cell; its real name is read from that field's value rather than from
                // the key.
                if ((key != null) && ((key.StartsWith(base.UniqueID) || key.StartsWith("__EVENTTARGET"))))
                {
                    string name = key;
                    if (name.StartsWith("__EVENTTARGET"))
                    {
                        name = base.Page.Request.Form["__EVENTTARGET"];
                    }
                    // After removing the UniqueID prefix and separator, a cell key looks like
                    // "3,2"; anything that does not split into exactly two parts on ',' is not a
                    // cell and is ignored.
                    name = name.Replace(base.UniqueID + IdSeparator, "");
                    string[] parts = name.Split(new char[] { ',' });
                    if ((parts != null) && (parts.Length == 2))
                    {
                        int row = -1;
                        int col = -1;
                        // A part that cannot be parsed leaves its number at -1; a failed column
                        // then fails the col >= 0 test below, so malformed keys are dropped
                        // silently.
                        try
                        {
                            row = int.Parse(TrimNumber(parts[0]));
                            col = int.Parse(TrimNumber(parts[1]));
                        }
                        catch
                        {
                        }
                        // With client script on, any cell with row >= -1 and col >= 0 is marked.
                        // Without client script, the edit row is excluded here: when adding a new
                        // row, row -1 is skipped, otherwise the current EditRow is skipped,
                        // because the block below marks those cells column by column.
                        if ((this.EnableClientScript || ((!this.IsNewRow || (row != -1)) && (this.IsNewRow || (row != this.ActiveSheetView.EditRow)))) && (row >= -1) && (col >= 0))
                        {
                            this.MarkCellDirty(row, col);
                        }
                    }
                }
            }
            // Marks the whole edit row when client script is off and a row is being edited, or
            // when client script is on and the sheet is in row mode with a row edit template in
            // use.
            if (((!this.EnableClientScript && (this.ActiveSheetView != null)) && (this.ActiveSheetView.EditRow >= 0)) || ((this.EnableClientScript && (this.ActiveSheetView != null)) && ((this.ActiveSheetView.EditRow >= 0) && (this.ActiveSheetView.EnableRowEditTemplate && (this.ActiveSheetView.OperationMode == FarPoint.Web.Spread.OperationMode.RowMode))) && (this.RowEditTemplate != null)))
            {
                int editRow = this.ActiveSheetView.EditRow;
                // Goes ahead when a new row is being added or when the edit row still lies inside
                // RowCount; an edit row past the end of a non-new sheet is skipped.
                if ((!this.IsNewRow && (editRow >= this.ActiveSheetView.RowCount)) == false)
                {
                    if (this.IsNewRow)
                    {
                        // A new row is marked under row -1, which SetCellDirty stores under the
                        // "newRow" key.
                        editRow = -1;
                    }
                    for (int i = 0; i < this.ActiveSheetView.ColumnCount; i++)
                    {
                        // Only visible columns are read, since hidden columns have no posted
                        // editor fields.
                        if (this.ActiveSheetView.GetColumnVisible(i) == true)
                        {
                            this.MarkCellDirty(editRow, i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the posted value for one cell from its editor and, if it differs from what the
        /// sheet holds, records it through SetCellDirty. Row -1 passes the range check and stands
        /// for the new row; for it every non-null value other than Unchanged counts as a change,
        /// because the comparison below runs only for rows &gt;= 0.
        /// </summary>
        private void MarkCellDirty(int row, int col)
        {
            if ((row >= this.ActiveSheetView.RowCount) || (col >= this.ActiveSheetView.ColumnCount))
            {
                return;
            }
            // The editor looks up its posted field under the same "UniqueID + separator + row,col"
            // name that GetChildrenPostData parsed.
            string id = this.UniqueID + this.IdSeparator + row + "," + col;
            IEditor editor = null;
            StyleInfo sinfo = this.ActiveSheetView.GetStyleInfo(row, col);
            // A cell is treated as locked only when the sheet is protected and the cell's style
            // explicitly sets Locked to true; a Locked value inherited without being set on the
            // style does not block the edit.
            bool localLocked = (((this.ActiveSheetView.Protect && (sinfo != null)) && sinfo.IsPropertySet(SheetStyleProperty.Locked)) && sinfo.Locked) ? true : false;
            if (((sinfo != null) && localLocked))
            {
                return;
            }
            if ((sinfo != null) && sinfo.IsPropertySet(SheetStyleProperty.Editor))
            {
                editor = sinfo.Editor;
            }
            if (editor == null)
            {
                editor = this.ActiveSheetView.GetDefaultEditor();
            }
            object val = editor.GetEditorValue(this, id);
            // Unchanged is a sentinel the editor returns when nothing was posted for the cell; it
            // and null both mean no change.
            bool changed = (val != null) && (val != RalraNo.Unchanged);
            if (row >= 0)
            {
                if (changed)
                {
                    // For a bound column with a stored data key, the posted value is parsed to the
                    // column's type and compared with the row's original data value under its data
                    // column name. For example, an original int 5 and a posted "5" parse to 5,
                    // IsSameValue returns true, and the cell is not marked.
                    Hashtable dataKey = this.ActiveSheetView.GetDataKey(row) as Hashtable;
                    if ((dataKey != null) && this.ActiveSheetView.IsColumnBound(col))
                    {
                        IDictionary dicVal = dataKey["value"] as IDictionary;
                        IDataSourceSupport ds = this.ActiveSheetView.DataModel as IDataSourceSupport;
                        if (ds != null)
                        {
                            object parsedValue = this.ParseValue(val, row, col);
                            int modelcol = this.ActiveSheetView.GetModelColumnFromViewColumn(col);
                            string dsName = ds.GetDataColumnName(modelcol);
                            changed = IsSameValue(dicVal[dsName], parsedValue) == false;
                        }
                    }
                    else
                    {
                        // For unbound cells, the posted value is compared as text with what the
                        // sheet currently displays. A combo box that posts values instead of items
                        // is first mapped back to its item text, so value "2" at index 1 compares
                        // against Items[1].
                        string s = val.ToString();
                        ComboBoxEditor cbed = editor as ComboBoxEditor;
                        if ((cbed != null) && cbed.UseValue)
                        {
                            int iVal = cbed.Values.IndexOf(val);
                            if (iVal >= 0)
                            {
                                s = cbed.Items[iVal] as string;
                            }
                        }
                        ComboBoxCellType cbt = editor as ComboBoxCellType;
                        if ((cbt != null) && cbt.UseValue)
                        {
                            s = cbt.Format(val);
                        }
                        string text = this.ActiveSheetView.GetText(row, col);
                        // When EncodeValue is on, the sheet text is HTML-encoded before comparing,
                        // so it matches the form in which the posted editor value arrives.
                        if (((this.Page != null) && (this.Page.Server != null)) && (this.EncodeValue && (text != null)))
                        {
                            text = this.Page.Server.HtmlEncode(text);
                        }
                        // Text that differs only as null versus empty string is not a change: with
                        // text null and s "", text != s is true but neither side has length, so
                        // changed becomes false.
                        changed = (text != s) && ((((text != null) && (text.Length > 0)) || (s.Length > 0)) == true);
                    }
                }
            }
            if (changed)
            {
                this.SetCellDirty(row, col, val);
            }
        }

        /// <summary>
        /// Literal text and whitespace between the control's inner tags are dropped; only real
        /// child controls and objects are added.
        /// </summary>
        protected override void AddParsedSubObject(object c)
        {
            if (!(c is LiteralControl))
            {
                base.AddParsedSubObject(c);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("Gets the background color of the active sheet in the FarPoint Spread component. To change the BackColor, please use the BackColor property of the SheetView class."), Browsable(false)]
        public override Color BackColor
        {
            get
            {
                // Reads the color from the active sheet; the control's own BackColor is used only
                // when there is no active sheet.
                SheetView activeSheetView = this.ActiveSheetView;
                if (activeSheetView != null)
                {
                    return activeSheetView.BackColor;
                }
                return base.BackColor;
            }
            set
            {
                // Setting the color here is rejected, so any code or markup that assigns BackColor
                // on the control fails at run time instead of being ignored.
                throw new InvalidOperationException("Please use SheetView's BackColor property to set the BackColor.");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), RefreshProperties(RefreshProperties.Repaint), PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true), Category("Appearance"), FpDescription("RalraNo.Tab")]
        public TabInfo Tab
        {
            get
            {
                // Reattaches the tab settings to this control each time they are read, so the
                // owner reference holds even after the settings object was assigned or
                // deserialized without it.
                if (this.tabInfo.Spread != this)
                {
                    this.tabInfo.Spread = this;
                }
                return this.tabInfo;
            }
        }

        [PersistenceMode(PersistenceMode.InnerProperty), Category("Appearance"), FpDescription("RalraNo.CommandBar"), NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CommandBarInfo CommandBar
        {
            get
            {
                return this.commandBarInfo;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance"), NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), FpDescription("RalraNo.Pager"), PersistenceMode(PersistenceMode.InnerProperty)]
        public PagerInfo Pager
        {
            get
            {
                return this.pagerInfo;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance"), NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), PersistenceMode(PersistenceMode.InnerProperty), FpDescription("RalraNo.HierBar")]
        public HierBarInfo HierBar
        {
            get
            {
                return this.hierBarInfo;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("This property is not used. To change the font for all the cells, please use SheetView class DefaultStyle property.")]
        public override FontInfo Font
        {
            get
            {
                // Reading Font throws, so anything that enumerates and reads the control's
                // properties must skip it; the Browsable(false) and hidden serialization
                // attributes keep designers from reading it.
                throw new InvalidOperationException("Please use SheetView's DefaultStyle property to set the Font.");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override Color ForeColor
        {
            get
            {
                // Both reading and writing ForeColor throw; colors for cells come from the sheet's
                // DefaultStyle.
                throw new InvalidOperationException("Please use SheetView's DefaultStyle property to set the ForeColor.");
            }
            set
            {
                throw new InvalidOperationException("Please use SheetView's DefaultStyle property to set the ForeColor.");
            }
        }

        /// <summary>
        /// Returns the data source's total row count when it pages itself, since the sheet then
        /// holds only the current page; otherwise the sheet's own RowCount, or 0 when there is no
        /// active sheet.
        /// </summary>
        internal int TotalRowCount
        {
            get
            {
                SheetView activeSheetView = this.ActiveSheetView;
                if (this.IsDataSourcePaging)
                {
                    // IsDataSourcePaging is true only with a non-null active sheet, so this
                    // dereference cannot hit a null sheet.
                    return activeSheetView.TotalRowCount;
                }
                if (activeSheetView != null)
                {
                    return activeSheetView.RowCount;
                }
                return 0;
            }
        }

        internal bool IsDataSourcePaging
        {
            get
            {
                SheetView activeSheetView = this.ActiveSheetView;
                if ((activeSheetView != null) && activeSheetView.AllowPage)
                {
                    // GetPagingSupport is a non-public method found by reflection on the data
                    // model's runtime type; a model that lacks it makes this property false.
                    MethodInfo method = activeSheetView.DataModel.GetType().GetMethod("GetPagingSupport", BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance);
                    if (method != null)
                    {
                        DefaultSheetDataModel.IPagingSupport support = method.Invoke(activeSheetView.DataModel, new object[0]) as DefaultSheetDataModel.IPagingSupport;
                        if (support != null)
                        {
                            DataSourceView view = support.GetView();
                            // Paging counts as handled by the data source only when its view can
                            // both page and report a total row count; views whose type name is
                            // LinqDataSourceView are excluded regardless of those flags.
                            if (((view != null) && (view.GetType().Name != "LinqDataSourceView")) && (view.CanRetrieveTotalRowCount && view.CanPage))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        [Category("Data"), DefaultValue((string)null), FpDescription("RalraNo.DataSourceID"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), TypeConverter(typeof(DataSourceIDConverter))]
        public string DataSourceID
        {
            get
            {
                SheetView activeSheetView = this.ActiveSheetView;
                if (activeSheetView != null)
                {
                    return activeSheetView.DataSourceID;
                }
                return null;
            }
            set
            {
                SheetView activeSheetView = this.ActiveSheetView;
                // Nothing happens when the ID is unchanged or there is no active sheet. The next
                // test also treats null and empty as equal, so going from null to "" does nothing.
                if ((activeSheetView != null) && (activeSheetView.DataSourceID != value))
                {
                    if ((!string.IsNullOrEmpty(activeSheetView.DataSourceID) || !string.IsNullOrEmpty(value)))
                    {
                        activeSheetView.DataSourceID = value;
                        if (this.Site != null && this.Site.DesignMode)
                        {
                            // In the designer the EnableAjaxCall property is set to its opposite
                            // and back through its property descriptor, leaving its value as it
                            // was; the method then returns without resolving the data source
                            // control.
                            PropertyDescriptor pd = TypeDescriptor.GetProperties(this)["EnableAjaxCall"];
                            bool b = (bool)pd.GetValue(this);
                            pd.SetValue(this, !b);
                            pd.SetValue(this, b);
                            return;
                        }

                        if (!string.IsNullOrEmpty(value))
                        {
                            // At run time the ID is resolved to a control through FindControl, and
                            // that control becomes the data model's source; if no control is found
                            // or the model does not support data sources, only the sheet's
                            // DataSourceID is changed.
                            Control c = FindControl(this, value);
                            if (c != null)
                            {
                                IDataSourceSupport model = activeSheetView.DataModel as IDataSourceSupport;
                                if (model != null)
                                {
                                    model.DataSource = c;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Clearing the ID also detaches the data model from its current data
                            // source, if it has one.
                            IDataSourceSupport currentModel = activeSheetView.DataModel as IDataSourceSupport;
                            if ((currentModel != null) && (currentModel.DataSource != null))
                            {
                                currentModel.DataSource = null;
                            }
                        }
                    }
                }
            }
        }

        public override void DataBind()
        {
            // Reselecting data before the base binding refreshes paged or data-source-driven
            // models, so DataBind sees current rows.
            FlushData();
            base.DataBind();
        }

        /// <summary>
        /// Asks the active sheet's data model to select again from its data source. If the model
        /// has no GetPagingSupport method but wraps another model through IGroupSupport, the
        /// wrapped TargetModel is used instead; models with neither do nothing.
        /// </summary>
        protected void FlushData()
        {
            SheetView activeSheetView = this.ActiveSheetView;
            object model = activeSheetView.DataModel;
            MethodInfo method = model.GetType().GetMethod("GetPagingSupport", BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance);
            if ((method == null) && (model is IGroupSupport))
            {
                IGroupSupport support = model as IGroupSupport;
                method = support.TargetModel.GetType().GetMethod("GetPagingSupport", BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance);
                model = support.TargetModel;
            }
            if (method != null)
            {
                DefaultSheetDataModel.IPagingSupport pagingSupport = method.Invoke(model, new object[0]) as DefaultSheetDataModel.IPagingSupport;
                if (pagingSupport != null)
                {
                    pagingSupport.DoSelect(true);
                }
            }
        }

        public void RecreateControl()
        {
            // Rebuilds the rendered child controls by running the pre-render step again outside
            // the normal page cycle.
            OnPreRender(EventArgs.Empty);
        }

        /// <summary>
        /// Writes one edited row back through the data source view's Update. The returned IsValid
        /// is what dataSourceCallback set from the update's outcome; with no active sheet the
        /// result is true, and a missing data key gives false. If DataSource is not an IDataSource,
        /// nothing is sent and the current IsValid is returned.
        /// </summary>
        private bool UpdateRow(int row, ArrayList editValues)
        {
            SheetView activeSheetView = this.ActiveSheetView;
            if (activeSheetView == null)
            {
                return true;
            }
            IDataSource dataObject = this.DataSource as IDataSource;
            if (dataObject != null)
            {
                IDictionary values = new Hashtable();
                IDictionary oldKeys = null;
                IDictionary oldValues = null;
                string viewName = this.DataMember;
                if (viewName == null)
                {
                    viewName = string.Empty;
                }
                // Cloning matters only for LinqDataSource; other sources come back as the same
                // object, and RemoveDataSource below detaches only the clone.
                dataObject = this.CloneDataSource(dataObject);
                DataSourceView view = dataObject.GetView(viewName);
                // The data key is a Hashtable holding the primary keys under "key" and the row's
                // original values under "value", as read below.
                Hashtable dataKey = activeSheetView.GetDataKey(row) as Hashtable;
                if (dataKey == null)
                {
                    return false;
                }

                bool allValues = false;
                // ConflictDetection is read by reflection, so any source exposing that property is
                // handled; sources without it are treated as not comparing all values.
                PropertyInfo pi = dataObject.GetType().GetProperty("ConflictDetection", typeof(ConflictOptions));
                if (pi != null)
                {
                    ConflictOptions co = (ConflictOptions)pi.GetValue(dataObject, null);
                    allValues = co == ConflictOptions.CompareAllValues;
                }
                // Prepare primary keys
                oldKeys = dataKey["key"] as IDictionary;
                // Prepare old values
                oldValues = dataKey["value"] as IDictionary;
                if (oldValues != null)
                {
                    foreach (string key in oldValues.Keys)
                    {
                        // With CompareAllValues every original value is kept, nulls included;
                        // otherwise null and DBNull originals are left out. For example, originals
                        // {Id:1, Name:"A", Note:null} seed values as {Id:1, Name:"A"} unless all
                        // values are compared.
                        if (allValues || (oldValues[key] != null && oldValues[key] != DBNull.Value))
                        {
                            values.Add(key, oldValues[key]);
                        }
                    }
                }
                // editValues is indexed by view column starting at the sheet's firstCol, so it
                // must hold an entry for each column in that window; columns left at Unchanged and
                // unbound columns keep their original values.
                int absoluteColumn = activeSheetView.firstCol;
                for (int i = absoluteColumn; i < (absoluteColumn + activeSheetView.ColumnCount); i++)
                {
                    object value = editValues[i];
                    if ((value != Unchanged) && activeSheetView.IsColumnBound(i))
                    {
                        IDataSourceSupport ds = activeSheetView.DataModel as IDataSourceSupport;
                        if (ds != null)
                        {
                            value = this.ParseValue(value, row, i);
                            int absoluteModelCol = activeSheetView.GetModelColumnFromViewColumn(i);
                            string dsName = ds.GetDataColumnName(absoluteModelCol);
                            // Edited values overwrite the seeded originals by data column name;
                            // continuing the example, editing Name to "B" sends {Id:1, Name:"B"}.
                            // Columns whose data column name is null or empty are skipped.
                            if (dsName != null && dsName.Length > 0)
                            {
                                values[dsName] = value;
                            }
                        }
                    }
                }
                view.Update(oldKeys, values, oldValues, new DataSourceViewOperationCallback(this.dataSourceCallback));
                RemoveDataSource(dataObject);
            }
            return this.IsValid;
        }

        /// <summary>
        /// Remove the nwely created datasource object from its page
        /// </summary>
        private void RemoveDataSource(IDataSource ds)
        {

            // Only a data source whose type name is LinqDataSource was added to the page by
            // CloneDataSource, so only that kind is removed again.
            if (ds != null && ds.GetType().Name == "LinqDataSource")
            {
                Control ctrl = (Control)ds;
                ctrl.Page.Controls.Remove(ctrl); // required for removing event handler for internal purpose
            }
        }


        /// <summary>
        /// Clnoe the editiing datasource
        /// LinqDataSource stores the DataContext in the viewState
        /// If the data context and its related object are created in the 
        /// previous page update cycle, they won't be reused.
        /// To execute LinqDataSource. Update, Delete or Insert methods, 
        /// we need to create LinqDataSource and copy its settings 
        /// to avoid exceptions.
        /// It omly applies to LinqDataSource.As other datasource control 
        /// does not store internal state, it is returns the same object.
        /// </summary>
        private IDataSource CloneDataSource(IDataSource ds)
        {
            if (ds == null)
            {
                return null;
            }
            // The type is matched by name, so other data source types, including subclasses with
            // different names, pass through unchanged.
            if (ds.GetType().Name == "LinqDataSource")
            {
                // Internal use. dynamic creation is required.
                IDataSource newDS = ds.GetType().Assembly.CreateInstance("System.Web.UI.WebControls.LinqDataSource") as IDataSource;
                if (newDS != null) // CreateInstance could return null
                {
                    Control c = ds as Control;
                    // The newDS must be attched to the page to use the page object
                    // in Query() in ContextDataSourceView.ExecuteSelect
                    // Add ds object before copying the properties
                    c.Page.Controls.Add((Control)newDS);

                    CopyProperty(ds, newDS, "ContextTypeName");
                    CopyProperty(ds, newDS, "TableName");
                    CopyProperty(ds, newDS, "OrderBy");
                    CopyProperty(ds, newDS, "GroupBy");
                    CopyProperty(ds, newDS, "OrderGroupsBy");
                    CopyProperty(ds, newDS, "Select");
                    CopyProperty(ds, newDS, "Where");
                    CopyProperty(ds, newDS, "AutoGenerateOrderByClause");
                    CopyProperty(ds, newDS, "AutoGenerateWhereClause");
                    CopyProperty(ds, newDS, "EnableDelete");
                    CopyProperty(ds, newDS, "EnableInsert");
                    CopyProperty(ds, newDS, "EnableUpdate");

                    CopyCollectionProperty(ds, newDS, "WhereParameters");
                    CopyCollectionProperty(ds, newDS, "DeleteParameters");
                    CopyCollectionProperty(ds, newDS, "GroupByParameters");
                    CopyCollectionProperty(ds, newDS, "InsertParameters");
                    CopyCollectionProperty(ds, newDS, "OrderByParameters");
                    CopyCollectionProperty(ds, newDS, "OrderGroupsByParameters");
                    CopyCollectionProperty(ds, newDS, "SelectParameters");
                    CopyCollectionProperty(ds, newDS, "UpdateParameters");

                    // From here on the caller works with the new instance, which must later be
                    // passed to RemoveDataSource so it leaves the page's controls.
                    ds = newDS;
                }
            }
            return ds;
        }
        /// <summary>
        /// Copies one property by name through reflection; if either object lacks a public property
        /// of that name, nothing is copied and no error is raised.
        /// </summary>
        private void CopyProperty(object src, object dest, string pname)
        {
            if (src == null || dest == null || pname == null)
            {
                return;
            }

            PropertyInfo pinfoDest = dest.GetType().GetProperty(pname);
            PropertyInfo pinfoSrc = src.GetType().GetProperty(pname);

            if (pinfoDest != null && pinfoSrc != null)
            {
                pinfoDest.SetValue(dest, pinfoSrc.GetValue(src, null), null);
            }
        }

        /// <summary>
        /// Appends every parameter from the source object's named ParameterCollection to the
        /// destination's collection of the same name, after any parameters the destination already
        /// holds.
        /// </summary>
        private void CopyCollectionProperty(object src, object dest, string pname)
        {
            if (src == null || dest == null || pname == null)
            {
                return;
            }

            PropertyInfo pinfoSrc = src.GetType().GetProperty(pname);
            PropertyInfo pinfoDest = dest.GetType().GetProperty(pname);
            ParameterCollection pcSrc = pinfoSrc.GetValue(src, null) as ParameterCollection;
            ParameterCollection pcDest = pinfoDest.GetValue(dest, null) as ParameterCollection;

            foreach (Parameter p in pcSrc)
            {
                pcDest.Add(p);
            }
        }

        /// <summary>
        /// This function solves boxing/unboxing issues.
        /// </summary>
        private bool IsSameValue(object val1, object val2)
        {
            // Two nulls are equal and a null against a non-null is not; only then are types looked
            // at.
            if (val1 == null && val2 == null)
            {
                return true;
            }
            else if (val1 == null || val2 == null)
            {
                return false;
            }
            else if (val1.GetType() == val2.GetType())
            {
                return val1.Equals(val2);
            }
            // different types.
            // try ot covert the item to the type with val1
            try
            {
                // Conversion goes toward the type of val1, so the argument order matters:
                // IsSameValue(5, 5m) converts 5m to int 5 and returns true, and IsSameValue("5",
                // 5) converts 5 to "5" and returns true. A conversion that throws, such as "abc"
                // to int, counts as different.
                object newVal2 = Convert.ChangeType(val2, val1.GetType());
                return val1.Equals(newVal2);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes one row through the data source view using the stored keys and original values.
        /// The sheet row is removed and the data reselected only if dataSourceCallback reported
        /// success; the return value follows the same rules as UpdateRow.
        /// </summary>
        private bool DeleteRow(int row)
        {
            SheetView activeSheetView = this.ActiveSheetView;
            if (activeSheetView == null)
            {
                return true;
            }
            IDataSource dataObject = this.DataSource as IDataSource;
            if (dataObject != null)
            {
                IDictionary values = null;
                IDictionary oldKeys = null;
                string viewName = this.DataMember;
                if (viewName == null)
                {
                    viewName = string.Empty;
                }
                dataObject = this.CloneDataSource(dataObject);
                DataSourceView view = dataObject.GetView(viewName);
                Hashtable dataKey = activeSheetView.GetDataKey(row) as Hashtable;
                if (dataKey == null)
                {
                    return false;
                }
                oldKeys = dataKey["key"] as IDictionary;
                values = dataKey["value"] as IDictionary;
                // Model reaction to data source view changes is switched off for the delete and
                // the sheet row removal, then switched back on before FlushData reselects the
                // data.
                IgnoreDataSourceViewChanged(activeSheetView.DataModel, true);
                view.Delete(oldKeys, values, new DataSourceViewOperationCallback(this.dataSourceCallback));
                if (this.IsValid)
                {
                    activeSheetView.RemoveRows(row, 1);
                }
                IgnoreDataSourceViewChanged(activeSheetView.DataModel, false);
                if (this.IsValid)
                {
                    this.FlushData();
                }
                RemoveDataSource(dataObject);
            }
            return this.IsValid;
        }

        /// <summary>
        /// Inserts the new row's edited values through the data source view's Insert. Values are
        /// parsed with row -1, the row index used for the new row elsewhere, and stored by data
        /// column name; columns left at Unchanged or unbound are not sent.
        /// </summary>
        private bool InsertRow(ArrayList editValues)
        {
            SheetView activeSheetView = this.ActiveSheetView;
            if (activeSheetView == null)
            {
                return true;
            }
            IDataSource dataObject = this.DataSource as IDataSource;
            if (dataObject != null)
            {
                IDictionary values = new Hashtable();
                string viewName = this.DataMember;
                if (viewName == null)
                {
                    viewName = string.Empty;
                }
                dataObject = this.CloneDataSource(dataObject);
                DataSourceView view = dataObject.GetView(viewName);
                int absoluteColumn = activeSheetView.firstCol;
                for (int i = absoluteColumn; i < (absoluteColumn + activeSheetView.ColumnCount); i++)
                {
                    object value = editValues[i];
                    if ((value != Unchanged) && activeSheetView.IsColumnBound(i))
                    {
                        IDataSourceSupport ds = activeSheetView.DataModel as IDataSourceSupport;
                        if (ds != null)
                        {
                            value = this.ParseValue(value, -1, i);
                            int absoluteModelCol = activeSheetView.GetModelColumnFromViewColumn(i);
                            string dsName = ds.GetDataColumnName(absoluteModelCol);
                            values[dsName] = value;
                        }
                    }
                }
                view.Insert(values, new DataSourceViewOperationCallback(this.dataSourceCallback));
                // Data is reselected after a successful insert only when the view's type name is
                // LinqDataSourceView.
                if ((view.GetType().Name == "LinqDataSourceView") && this.IsValid)
                {
                    this.FlushData();
                }
                RemoveDataSource(dataObject);
            }
            return this.IsValid;
        }

        /// <summary>
        /// return true if the given key is included in DataKeyNames.
        /// </summary>
        private bool IsKey(string key)
        {
            // Null or empty names are never keys; other names are compared case-sensitively
            // against the active sheet's DataKeyNames.
            if (key == null || key.Length == 0)
            {
                return false;
            }

            IList lst = ActiveSheetView.DataKeyNames;
            if (lst != null)
            {
                foreach (string s in lst)
                {
                    if (key.Equals(s))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Turns a posted editor value into the value stored for a bound column. The cell's
        /// formatter, if any, parses the text first; then the value is converted to the data
        /// column's type reported by the model's GetDataColumnType, found by reflection. For a
        /// column of type int?, "12" becomes 12 while "" fails conversion and becomes null; for a
        /// string column, "" becomes null.
        /// </summary>
        private object ParseValue(object val, int row, int column)
        {
            if (val != null && val != Unchanged)
            {
                // don't get informative
                StyleInfo directInfo = ActiveSheetView.StyleModel.GetDirectInfo(row, column, null);

                if (directInfo == null)
                {
                    directInfo = new StyleInfo();
                    directInfo.CellType = new GeneralCellType();
                }

                StyleInfo info = ActiveSheetView.GetStyleInfo(row, column);
                if (info.Formatter != null)
                {
                    // When both the formatter and the style model support parse formats, the
                    // format string and provider the formatter reports for this cell are stored in
                    // the style model after parsing.
                    if (info.Formatter is IParseFormatSupport && ActiveSheetView.StyleModel is IParseFormatSupport)
                    {
                        IFormatProvider fp = null;
                        string fs = "";

                        IParseFormatSupport sm = (IParseFormatSupport)ActiveSheetView.StyleModel;
                        IParseFormatSupport cf = (IParseFormatSupport)info.Formatter;
                        val = info.Formatter.Parse(val.ToString());
                        cf.GetParseFormat(row, column, ref fs, ref fp);
                        sm.SetParseFormat(row, column, fs, fp);
                    }
                    else
                    {                        
                        val = info.Formatter.Parse(val.ToString());
                    }
                }
            }

            Type baseType = null;
            // Models without a public GetDataColumnType method get no type conversion, and the
            // formatter's result is returned as is.
            MethodInfo columnTypeMethod = ActiveSheetView.DataModel.GetType().GetMethod("GetDataColumnType", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            if (columnTypeMethod != null)
            {
                baseType = columnTypeMethod.Invoke(ActiveSheetView.DataModel, new object[] { column }) as Type;
                if (baseType != null)
                {
                    Type valueType = (val == null) ? null : val.GetType();
                    if (val != null && valueType != baseType)
                    {
                        if (IsNullable(baseType))
                        {
                            Type underlyingType = Nullable.GetUnderlyingType(baseType);
                            if (valueType != underlyingType)
                            {
                                try
                                {
                                    // For nullable columns the value is converted to the
                                    // underlying type; a failed conversion keeps the original
                                    // value unless its text is empty, in which case it becomes
                                    // null.
                                    val = Convert.ChangeType(val, underlyingType);
                                }
                                catch
                                {
                                    // Could be parsing error. Reset an empty value to null
                                    if (val.ToString() == string.Empty)
                                    {
                                        val = null;
                                    }
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                // For non-nullable columns a failed conversion leaves the value as
                                // it was, so a string may reach the data source for a numeric
                                // column.
                                val = Convert.ChangeType(val, baseType);
                            }
                            catch
                            {
                            }
                        }
                    }
                    if (baseType == typeof(string) && val != null && val.ToString() == string.Empty)
                    {
                        val = null;
                    }
                    // LinqDataSource bug
                    IDataSource ds = this.DataSource as IDataSource;
                    // With a LinqDataSource, a null for a decimal, double, float, int or short
                    // column is sent as an empty string instead.
                    if (ds != null && ds.GetType().Name == "LinqDataSource" && val == null)
                    {
                        if (baseType == typeof(decimal)
                            || baseType == typeof(double)
                            || baseType == typeof(float)
                            || baseType == typeof(int)
                            || baseType == typeof(short))
                        {
                            // fix the problem to set numeric value.
                            val = "";
                        }
                    }
                }
            }

            return val;
        }

        private bool IsNullable(Type t)
        {
            // True only for a closed Nullable<T>: int? gives true, while int and the open
            // Nullable<> definition give false.
            return t != null
                    && t.IsGenericType
                    && !t.IsGenericTypeDefinition
                    && typeof(Nullable<>) == t.GetGenericTypeDefinition();
        }

        /// <summary>
        /// Completion callback for Update, Insert and Delete: it stores the exception, or null on
        /// success, in cachedException and sets IsValid to match. Returning true tells the data
        /// source view the exception was handled, so it is not rethrown from the operation.
        /// </summary>
        private bool dataSourceCallback(int rows, Exception e)
        {
            cachedException = e;
            if (e != null)
            {
                this.IsValid = false;
            }
            else
            {
                this.IsValid = true;
            }
            return true;
        }

        [FpDescription("RalraNo.DataSource"), Category("Data"), Bindable(true), TypeConverter(typeof(System.Web.UI.Design.DataSourceConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue((string)null)]
        public object DataSource
        {
            get
            {
                // In the designer the value is kept in the control's own field; at run time it is
                // read from the active sheet, and is null when there is none.
                if (this.Site != null && this.Site.DesignMode)
                {
                    return this.dataSource;
                }
                SheetView activeSheetView = this.ActiveSheetView;
                if (activeSheetView != null)
                {
                    return activeSheetView.DataSource;
                }
                return null;
            }
            set
            {
                // The field is kept in every case, but the sheet receives the value only when at
                // least one sheet exists and an active sheet is set; the current DataMember is
                // passed along with it.
                this.dataSource = value;
                if (this.Sheets.Count > 0)
                {
                    if (this.Site != null && this.Site.DesignMode)
                    {
                        SheetView activeSheetView = this.ActiveSheetView;
                        if (activeSheetView != null)
                        {
                            activeSheetView.DataSource = value;
                            activeSheetView.DataMember = this.DataMember;
                        }
                    }
                    else if (this.ActiveSheetView != null)
                    {
                        this.ActiveSheetView.DataSource = value;
                        this.ActiveSheetView.DataMember = this.DataMember;
                    }
                }
            }
        }

        [Bindable(true), Category("Data"), TypeConverter(typeof(System.Web.UI.Design.DataMemberConverter)), FpDescription("RalraNo.DataMember"), DefaultValue((string)null)]
        public string DataMember
        {
            get
            {
                // Same split as DataSource: the designer reads the stored field, run time reads
                // the active sheet.
                if (this.Site != null && this.Site.DesignMode)
                {
                    return this.dataMember;
                }
                SheetView activeSheetView = this.ActiveSheetView;
                if (activeSheetView != null)
                {
                    return activeSheetView.DataMember;
                }
                return null;
            }
            set
            {
                // As with DataSource, the value is kept on the control and pushed to the active
                // sheet only when sheets exist.
                this.dataMember = value;
                if (this.Sheets.Count > 0)
                {
                    if (this.Site != null && this.Site.DesignMode)
                    {
                        SheetView activeSheetView = this.ActiveSheetView;
                        if (activeSheetView != null)
                        {
                            activeSheetView.DataMember = value;
                        }
                    }
                    else if (this.ActiveSheetView != null)
                    {
                        this.ActiveSheetView.DataMember = value;
                    }
                }
            }
        }

        [PersistenceMode(PersistenceMode.InnerProperty), System.ComponentModel.Editor(typeof(SheetViewCollectionEditor), typeof(UITypeEditor)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Data"), NotifyParentProperty(true), FpDescription("RalraNo.Sheets")]
        public SheetViewCollection Sheets
        {
            get
            {
                return this.sheetViews;
            }
        }
    }
}
