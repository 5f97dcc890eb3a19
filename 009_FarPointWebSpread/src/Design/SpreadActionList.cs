/*
 * Builds the smart-tag panel for a RalraNo control and carries out its actions. Control-wide
 * options are written through property descriptors, while sheet options such as AllowSort are
 * written straight to the active SheetView and followed by Refresh. The DataSourceID setter ties
 * the panel to the data-source services on SpreadDesigner: it maps the framework's "new" and "no
 * data source" entries, rebuilds the sheet's columns from the source schema, then refreshes. The
 * class also acts as context, service provider and editor service, so the Sheets UI type editor
 * that EditSheets calls opens its dialogs through the design host.
 */
namespace FarPoint.Web.Spread.Design
{
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Resources;
    using System.Text;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.Design.WebControls;
    using System.Web.UI.WebControls;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
    /// Smart-tag panel for RalraNo. It also serves as the type descriptor context, service
    /// provider and editor service that EditSheets hands to the Sheets UI type editor, so that
    /// editor's dialogs open through the host.
    /// </summary>
    public class SpreadActionList : DesignerActionList, ITypeDescriptorContext, IServiceProvider, IWindowsFormsEditorService
    {
        /// <summary>
        /// Set once in the constructor. It stays null if the component is not a RalraNo, and every
        /// member here then fails when it dereferences it.
        /// </summary>
        private RalraNo theSpread;
        /// <summary>
        /// The owning designer. Dialogs and data-source lookups are delegated to it.
        /// </summary>
        private SpreadDesigner spreadDesigner;
        /// <summary>
        /// Resolves the localized captions used in GetSortedActionItems from a resource table in
        /// the control's assembly.
        /// </summary>
        private ResourceManager resMgr = new ResourceManager("FarPoint.Web.Spread.Spread", typeof(RalraNo).Assembly);

        public SpreadActionList(IComponent component, SpreadDesigner spreadDesigner)
            : base(component)
        {
            this.spreadDesigner = spreadDesigner;
            theSpread = component as RalraNo;
        }

        /// <summary>
        /// Looks the property up in the control's TypeDescriptor collection, so designer-added or
        /// filtered properties are found too. A missing name throws ArgumentException with propName
        /// as the parameter name instead of returning null.
        /// </summary>
        private PropertyDescriptor GetPropertyByName(String propName)
        {
            PropertyDescriptor pd;
            pd = TypeDescriptor.GetProperties(theSpread)[propName];
            if (pd == null)
                throw new ArgumentException("Property not found!", propName);
            else
                return pd;
        }

        /// <summary>
        /// The converter lets the panel show and accept the colour as a web colour string.
        /// </summary>
        [TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter))]
        public Color GridLineColor
        {
            get
            {
                // With no active sheet, the getter reports Color.Empty and the setter does
                // nothing.
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                    return sv.GridLineColor;
                else
                    return Color.Empty;
            }
            set
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                {
                    sv.GridLineColor = value;
                    Refresh();
                }
            }
        }

        public bool EnableClientScript
        {
            get { return theSpread.EnableClientScript; }
            set
            {
                // Setting through the descriptor rather than the property itself lets the host
                // record the change for undo and persistence.
                PropertyDescriptor pd = GetPropertyByName("EnableClientScript");
                pd.SetValue(theSpread, value);
            }
        }

        public bool EnableAjaxCall
        {
            get { return theSpread.EnableAjaxCall; }
            set
            {
                PropertyDescriptor pd = GetPropertyByName("EnableAjaxCall");
                pd.SetValue(theSpread, value);
            }
        }

        public bool EditModeReplace
        {
            get { return theSpread.EditModeReplace; }
            set
            {
                PropertyDescriptor pd = GetPropertyByName("EditModeReplace");
                pd.SetValue(theSpread, value);
            }
        }

        /// <summary>
        /// Sheet-level options like this one write the active SheetView directly and then call
        /// Refresh. Without an active sheet they read as false and ignore writes.
        /// </summary>
        public bool AllowUserFormulas
        {
            get
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                    return sv.AllowUserFormulas;
                else
                    return false;
            }
            set
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                {
                    sv.AllowUserFormulas = value;
                    Refresh();
                }
            }
        }

        public bool ClientAutoCalculation
        {
            get { return theSpread.ClientAutoCalculation; }
            set
            {
                PropertyDescriptor pd = GetPropertyByName("ClientAutoCalculation");
                pd.SetValue(theSpread, value);
            }
        }

        public bool AllowDelete
        {
            get
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                    return sv.AllowDelete;
                else
                    return false;
            }
            set
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                {
                    sv.AllowDelete = value;
                    Refresh();
                }
            }
        }

        public bool AllowInsert
        {
            get
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                    return sv.AllowInsert;
                else
                    return false;
            }
            set
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                {
                    sv.AllowInsert = value;
                    Refresh();
                }
            }
        }

        public bool AllowPage
        {
            get
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                    return sv.AllowPage;
                else
                    return false;
            }
            set
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                {
                    sv.AllowPage = value;
                    Refresh();
                }
            }
        }

        public bool AllowSort
        {
            get
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                    return sv.AllowSort;
                else
                    return false;
            }
            set
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                {
                    sv.AllowSort = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// OperationMode.Normal is reported when there is no active sheet.
        /// </summary>
        public OperationMode OperationMode
        {
            get
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                    return sv.OperationMode;
                else
                    return OperationMode.Normal;
            }
            set
            {
                SheetView sv = theSpread.ActiveSheetView;
                if (sv != null)
                {
                    sv.OperationMode = value;
                    Refresh();
                }
            }
        }

        public String ID
        {
            get { return theSpread.ID; }
            set
            {
                // A null or empty ID is dropped silently, so clearing the field in the panel keeps
                // the old ID.
                if (value != null && value.Length > 0)
                {
                    PropertyDescriptor pd = GetPropertyByName("ID");
                    pd.SetValue(theSpread, value);
                }
            }
        }

        public void AutoFormat()
        {
            spreadDesigner.ShowAutoFormat();
        }

        public void SpreadDesigner()
        {
            spreadDesigner.ShowDesigner();
        }

        public void SpreadWizard()
        {
            spreadDesigner.ShowWizard();
        }

        /// <summary>
        /// Runs only after the user confirms with Yes. Any other answer leaves the control
        /// untouched.
        /// </summary>
        public void ResetSpread()
        {
            if (MessageBox.Show("Are you sure you want to reset the spreadsheet? You will lose all custom settings.", "Spread Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // The control's own Reset runs first. Then the sheet count is forced to one before
                // the descriptor-level resets.
                theSpread.Reset();
                theSpread.Sheets.Count = 1;
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(theSpread);
                foreach (PropertyDescriptor pd in pdc)
                {
                    // Each property is reset on its own, and a failure on one is swallowed so the
                    // rest still reset.
                    try
                    {
                        pd.ResetValue(theSpread);
                    }
                    catch
                    { }
                }
                // These five writes come after the reset loop so they override the defaults it
                // restored. The result is a 400×200 pixel control with a 1-pixel solid black
                // border.
                pdc["Height"].SetValue(theSpread, Unit.Pixel(200));
                pdc["Width"].SetValue(theSpread, Unit.Pixel(400));
                pdc["BorderColor"].SetValue(theSpread, Color.Black);
                pdc["BorderStyle"].SetValue(theSpread, System.Web.UI.WebControls.BorderStyle.Solid);
                pdc["BorderWidth"].SetValue(theSpread, Unit.Pixel(1));
            }
        }

        /// <summary>
        /// Opens the Sheets collection editor with this object as both context and service
        /// provider. The editor's ShowDialog requests therefore reach
        /// IWindowsFormsEditorService.ShowDialog below.
        /// </summary>
        public void EditSheets()
        {
            PropertyDescriptor pd = GetPropertyByName("Sheets");
            UITypeEditor editor = pd.GetEditor(typeof(System.Drawing.Design.UITypeEditor)) as UITypeEditor;
            // The value the editor returns is discarded, so the edit must change the existing
            // Sheets object in place to take effect.
            editor.EditValue(this, this, pd.GetValue(theSpread));
            // Refresh raises a change after the dialog closes so the design surface redraws.
            Refresh();
        }

        public object GetDataSourceFromID()
        {
            string dataSourceID = this.DataSourceID;
            return spreadDesigner.GetDataSourceFromID(dataSourceID);
        }

        public IDataSourceDesigner GetDataSourceDesigner()
        {
            return spreadDesigner.GetDataSourceDesigner();
        }

        public bool CanConfigure
        {
            get
            {
                // False whenever no data-source designer is available, which also keeps the
                // Configure item off the panel.
                IDataSourceDesigner ds = GetDataSourceDesigner();
                return ds != null && ds.CanConfigure;
            }
        }

        public bool CanRefreshSchema
        {
            get
            {
                IDataSourceDesigner ds = GetDataSourceDesigner();
                return ds != null && ds.CanRefreshSchema;
            }
        }

        public void Configure()
        {
            IDataSourceDesigner ds = GetDataSourceDesigner();
            if (ds != null && ds.CanConfigure)
                ds.Configure();
        }

        public void RefreshSchema()
        {
            IDataSourceDesigner ds = GetDataSourceDesigner();
            if (ds != null && ds.CanRefreshSchema)
                ds.RefreshSchema(true);
            // Runs whether or not the data-source designer refreshed, so the control designer is
            // told in either case.
            spreadDesigner.OnSchemaRefreshed();
        }

        /// <summary>
        /// Always true and ignores writes, so the panel opens automatically instead of waiting for
        /// the smart-tag glyph to be clicked.
        /// </summary>
        public override bool AutoShow
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// DataSourceIDConverter supplies the drop-down of data-source IDs, including the
        /// framework's "new" and "no data source" entries.
        /// </summary>
        [TypeConverter(typeof(System.Web.UI.Design.WebControls.DataSourceIDConverter))]
        public string DataSourceID
        {
            get
            {
                string str = theSpread.DataSourceID;
                // An empty binding is shown as the framework's localized "no data source" text so
                // it matches the drop-down entry. The setter maps that text back to empty.
                if (string.IsNullOrEmpty(str))
                {
                    ResourceManager manager = new ResourceManager("System.Design", typeof(DataSourceIDConverter).Assembly);
                    str = manager.GetString("DataSourceIDChromeConverter_NoDataSource");

                }
                return str;
            }
            set
            {
                ResourceManager manager = new ResourceManager("System.Design", typeof(DataSourceIDConverter).Assembly);
                string strA = manager.GetString("DataSourceIDChromeConverter_NewDataSource");
                string strB = manager.GetString("DataSourceIDChromeConverter_NoDataSource");
                // Choosing the framework's "no data source" entry clears the binding.
                if ((value != null) && value.Equals(strB))
                    value = string.Empty;
                // Choosing the "new data source" entry starts the create dialog instead of storing
                // the text. When a source is made, the callback comes back through this setter
                // with the new ID.
                if ((value != null) && value.Equals(strA)) {
                    this.CreateDataSource();
                    return;
                }

                // Column setup needs an active sheet. Without one, the columns are left as they
                // are but the ID is still stored and refreshed below.
                SheetView sheet = theSpread.ActiveSheetView;
                if (sheet != null)
                {
                    // auto generate the columns
                    IDataSourceViewSchema schema = spreadDesigner.GetDataSourceSchema(value, theSpread.DataMember);
                    if (schema != null)
                    {
                        // Columns are mapped by hand here, so automatic generation is turned off.
                        // It is turned back on below only when the schema has no fields.
                        sheet.AutoGenerateColumns = false;

                        System.Collections.ArrayList fields = new System.Collections.ArrayList();
                        IDataSourceFieldSchema[] schemaFields = schema.GetFields();
                        if (schemaFields != null && schemaFields.Length > 0)
                        {
                            foreach (IDataSourceFieldSchema @field in schemaFields)
                            {
                                if (spreadDesigner.IsBindableType(@field.DataType))
                                {
                                    fields.Add(@field);
                                }
                            }
                            // Only fields that IsBindableType accepts become columns, in schema
                            // order. For example, with fields Id, Name and Photo where Photo is
                            // rejected, ColumnCount becomes 2, column 0 is bound to Id and column
                            // 1 to Name. If every field is rejected, ColumnCount becomes 0 and
                            // automatic generation stays off.
                            sheet.ColumnCount = fields.Count;
                            for (int i = 0; i < fields.Count; i++)
                            {
                                IDataSourceFieldSchema @field = (IDataSourceFieldSchema)fields[i];
                                sheet.SetModelDataColumn(i, @field.Name);
                            }
                        }
                        else
                        {
                            // An empty schema gives nothing to map, so columns are generated from
                            // the data at run time.
                            sheet.AutoGenerateColumns = true;
                        }
                    }
                    else
                    {
                        sheet.AutoGenerateColumns = true;
                        //  remove celltypes of the columns
                        for (int i = 0; i < sheet.Columns.Count; i++)
                        {
                            if (sheet.Columns[i].CellType != null)
                            {
                                sheet.Columns[i].CellType = null;
                            }
                        }
                    }
                }
                // The ID is stored only after the columns are rebuilt. Then RefreshSchema and
                // Refresh let both designers and the surface pick up the new binding.
                theSpread.DataSourceID = value;
                RefreshSchema();
                Refresh();
            }
        }

        private void CreateDataSource()
        {
            ResourceManager manager = new ResourceManager("System.Design", typeof(DataSourceIDConverter).Assembly);
            // Runs the create dialog inside a designer transaction with the framework's localized
            // description. A true return from the callback commits the transaction and false
            // cancels it.
            System.Web.UI.Design.ControlDesigner.InvokeTransactedChange(this.Component, new TransactedChangeCallback(this.CreateDataSourceCallback), null, manager.GetString("BaseDataBoundControl_CreateDataSourceTransaction"));
        }

        private bool CreateDataSourceCallback(object context)
        {
            string str;
            // The dialog is parented to the control designer and limited to IDataSource types. The
            // final argument asks it to set the new source as the data source, and str receives
            // the new ID.
            System.Windows.Forms.DialogResult result2 = BaseDataBoundControlDesigner.ShowCreateDataSourceDialog(this.spreadDesigner, typeof(IDataSource), true, out str);
            if (str.Length > 0)
            {
                // Goes through this class's own DataSourceID setter, so the column rebuild and
                // refresh steps run for the new source too.
                this.DataSourceID = str;
            }
            // Only OK commits the transaction, even if an ID was already assigned above.
            return (result2 == DialogResult.OK);
        }

        /// <summary>
        /// Flips EnableAjaxCall through its descriptor and sets it back. The value ends unchanged,
        /// but both descriptor writes raise the host's change notifications, which is what makes
        /// the surface redraw after a direct SheetView write.
        /// </summary>
        private void Refresh()
        {
            RalraNo spread = theSpread;
            PropertyDescriptor pd = TypeDescriptor.GetProperties(spread)["EnableAjaxCall"];
            bool orgVal = (bool)pd.GetValue(spread);
            pd.SetValue(spread, !orgVal);
            pd.SetValue(spread, orgVal);
        }

        /// <summary>
        /// Rebuilt on each call, so the conditional items follow the current binding. Each item's
        /// member name must match a public property or method on this class, because the panel
        /// binds to it by name. Renaming one breaks its item.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection actionItems = new DesignerActionItemCollection();

            string txt = resMgr.GetString("setDataSource");
            // The DataSourceID item is tied to the control through RelatedComponent, so the panel
            // treats the entry as belonging to the spread.
            DesignerActionPropertyItem datasource = new DesignerActionPropertyItem("DataSourceID", txt, "Data", txt);
            datasource.RelatedComponent = this.theSpread;
            actionItems.Add(datasource);

            // A null result means the current ID does not resolve to a data source. In that case
            // the data-source commands are left out and the AllowUserFormulas item is shown
            // instead.
            object datasrc = GetDataSourceFromID();
            if (datasrc != null)
            {
                string txt1 = resMgr.GetString("configueDataSource");
                // Configure and Update Schema appear only when the resolved source's designer
                // supports them.
                if (this.CanConfigure) {
                    actionItems.Add(new DesignerActionMethodItem(this, "Configure", txt1, "Data", txt1, false));
                }

                string txt2 = resMgr.GetString("updateSchema");
                if (this.CanRefreshSchema) {
                    actionItems.Add(new DesignerActionMethodItem(this, "RefreshSchema", txt2, "Data", txt2, false));
                }
            }

            string txtEditSheets = resMgr.GetString("editSheets");
            actionItems.Add(new DesignerActionMethodItem(this, "EditSheets", txtEditSheets, "Design", txtEditSheets, false));

            string txt3 = resMgr.GetString("editModeReplace");
            actionItems.Add(new DesignerActionPropertyItem("EditModeReplace", txt3, "Behavior", txt3));

            string txt4 = resMgr.GetString("enableAjaxCall");
            actionItems.Add(new DesignerActionPropertyItem("EnableAjaxCall", txt4, "Behavior", txt4));

            string txt5 = resMgr.GetString("clientAutoCalculation");
            actionItems.Add(new DesignerActionPropertyItem("ClientAutoCalculation", txt5, "Behavior", txt5));

            string txt6 = resMgr.GetString("operationMode");
            actionItems.Add(new DesignerActionPropertyItem("OperationMode", txt6, "Appearance", txt6));

            DesignerDataSourceView view = null; string strDataSourceID, strDataMember;
            // A designer view is fetched only for an IDataSource. For other results view stays
            // null, and both AllowDelete and AllowInsert are offered.
            if (datasrc is IDataSource)
            {
                strDataSourceID = (string)theSpread.DataSourceID;
                strDataMember = (string)theSpread.DataMember;
                view = spreadDesigner.GetDesignerView(strDataSourceID, strDataMember);
            }

            // When a view exists, Delete and Insert are offered only if it supports them.
            if (view == null || view.CanDelete)
            {
                string txt9 = resMgr.GetString("allowDelete");
                actionItems.Add(new DesignerActionPropertyItem("AllowDelete", txt9, "Behavior", txt9));
            }

            if (view == null || view.CanInsert)
            {
                string txt10 = resMgr.GetString("allowInsert");
                actionItems.Add(new DesignerActionPropertyItem("AllowInsert", txt10, "Behavior", txt10));
            }

            string txt11 = resMgr.GetString("allowPage");
            actionItems.Add(new DesignerActionPropertyItem("AllowPage", txt11, "Behavior", txt11));

            string txt12 = resMgr.GetString("allowSort");
            actionItems.Add(new DesignerActionPropertyItem("AllowSort", txt12, "Behavior", txt12));

            // Formula editing is offered only for unbound sheets.
            if (datasrc == null)
            {
                String txt7 = resMgr.GetString("allowUserFormulas");
                actionItems.Add(new DesignerActionPropertyItem("AllowUserFormulas", txt7, "Behavior", txt7));
            }

            String txt14 = resMgr.GetString("openSpreadDesigner");
            actionItems.Add(new DesignerActionMethodItem(this, "SpreadDesigner", txt14, "Design", txt14, false));

            String txt13 = "Spread Quick Start Wizard...";
            actionItems.Add(new DesignerActionMethodItem(this, "SpreadWizard", txt13, "Design", txt13, false));

            String txt15 = resMgr.GetString("autoFormat");
            actionItems.Add(new DesignerActionMethodItem(this, "AutoFormat", txt15, "Appearance", txt15, false));

            String txt18 = "(ID)";
            actionItems.Add(new DesignerActionPropertyItem("ID", txt18, "Misc", txt18));

            String txt19 = resMgr.GetString("aboutInfo");
            StringBuilder str = new StringBuilder(txt19 + "  " + theSpread.About);
            actionItems.Add(new DesignerActionTextItem(str.ToString(), "About"));

            string txt20 = "Reset Spread Control";
            // The final true also publishes Reset as a designer verb, so it shows on the
            // designer's verb menu as well as on the panel.
            actionItems.Add(new DesignerActionMethodItem(this, "ResetSpread", txt20, "Behavior", txt20, true));

            return actionItems;
        }

        /// <summary>
        /// Context members for the Sheets editor. Container is null when the control is not sited.
        /// </summary>
        public IContainer Container
        {
            get
            {
                if (theSpread.Site != null)
                    return theSpread.Site.Container;
                else
                    return null;
            }
        }

        public object Instance
        {
            get { return theSpread; }
        }

        /// <summary>
        /// Change notifications are not forwarded here. The editor proceeds because
        /// OnComponentChanging always returns true, and Refresh after the dialog does the redraw.
        /// </summary>
        public void OnComponentChanged()
        { }

        public bool OnComponentChanging()
        {
            return true;
        }

        /// <summary>
        /// Always the Sheets descriptor, matching the only value EditSheets passes to an editor.
        /// </summary>
        public PropertyDescriptor PropertyDescriptor
        {
            get
            {
                PropertyDescriptor pd;
                pd = GetPropertyByName("Sheets");
                return pd;
            }
        }

        /// <summary>
        /// The panel itself answers requests for IWindowsFormsEditorService. All other services go
        /// to DesignerActionList.GetService.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IWindowsFormsEditorService))
                return this;
            else
                return GetService(serviceType);
        }

        void IWindowsFormsEditorService.CloseDropDown()
        { }

        /// <summary>
        /// Drop-down requests are ignored, so editors can only interact through ShowDialog.
        /// </summary>
        void IWindowsFormsEditorService.DropDownControl(System.Windows.Forms.Control control)
        { }

        /// <summary>
        /// The dialog is shown through the host's IUIService, taken from the control's site, so it
        /// is parented and themed by the designer.
        /// </summary>
        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            IUIService uiService = theSpread.Site.GetService(typeof(IUIService)) as IUIService;
            return uiService.ShowDialog(dialog);
        }
        
    }
}
