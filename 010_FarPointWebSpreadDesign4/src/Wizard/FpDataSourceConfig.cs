/*
 * Lets the user pick a design-time data source component and one of its tables or views for the
 * active sheet, and pushes that choice to the spread. OnActive refills both combo boxes from the
 * DataSet and IDataSource components in the spread's container, restores the current binding, then
 * enables or disables controls, all while initing is set. Selection changes flow through the two
 * SelectedIndexChanged handlers into ApplytoSpread, which sets DataSource, DataMember and
 * DataSourceID, may rebuild columns from the schema, and ends with
 * WizardController.ApplyPropstoSpread. The source combo always holds "(None)" at index 0, sorted
 * component names in the middle and "<New data source ...>" last, and several methods index into
 * it by that layout.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Web.UI;
using System.Web.UI.Design;

using FarPoint.Web.Spread.Model;


namespace FarPoint.Web.Spread.Design4.Wizard
{
    internal partial class FpDataSourceConfig : StepBase
    {

        #region fields

        /// <summary>
        /// Site name of the selected source, or "(None)"; GenerateColumns reads its schema by this
        /// name, and a cancelled new-source dialog restores the combo text from it.
        /// </summary>
        private string dataSource;
        /// <summary>
        /// Combo text last applied by ApplytoSpread. Comparing it with the new text decides whether
        /// columns are regenerated or cell types cleared; starting at "(None)" means choosing
        /// "(None)" first clears nothing.
        /// </summary>
        private string dataSourceID = "(None)";
        private string dataMenber;
        /// <summary>
        /// Maps each site name to its DataSet or IDataSource component; rebuilt by every
        /// InitControls call.
        /// </summary>
        private Hashtable colDataSets;
        private IEnumerable cacheData = null;
        /// <summary>
        /// True while OnActive refills the controls. Selection handlers raised then still call
        /// ApplytoSpread, but skip forcing AutoGenerateColumns and skip clearing column cell types.
        /// </summary>
        bool initing;

        #endregion

        #region property

        /// <summary>
        /// Returns null when no wizard controller is attached.
        /// </summary>
        private RalraNo Spread
        {
            get
            {
                if (WizardController != null)
                {
                    return WizardController.Spread;
                }
                return null;
            }
        }

        private Design.SpreadDesigner SpreadDesigner
        {
            get
            {
                if (WizardController != null)
                {
                    return WizardController.SpreadDesigner;
                }
                return null;
            }
        }

        #endregion

        #region constructor

        public FpDataSourceConfig()
        {
            InitializeComponent();

            StepName = "Data Binding";
        }

        #endregion


        #region overloaded method

        /// <summary>
        /// Controls are cleared before refilling so items do not pile up across activations, the
        /// current binding is restored only after the lists exist, and button state is set last
        /// because it depends on the restored selection.
        /// </summary>
        public override bool OnActive()
        {
            initing = true;
            ResetControls();
            InitControls();
            InitDataBind();
            SetButtonstate();
            initing = false;
            return base.OnActive();
        }

        /// <summary>
        /// Without a controller the step allows leaving without running the base logic.
        /// </summary>
        public override bool OnInactive()
        {
            if (WizardController == null)
            {
                return true;
            }
            return base.OnInactive();
        }
        #endregion


        #region private method

        /// <summary>
        /// Index 0 or below means "(None)" or no selection: the binding is removed, and when a
        /// source was bound before and the sheet auto-creates cell types, every column's cell type
        /// is cleared. Otherwise the source is bound by name; with no member chosen, a DataSet
        /// falls back to its first table, so a DataSet with tables Orders and Items binds Orders.
        /// </summary>
        private void ApplytoSpread()
        {
            SheetView sheet = WizardController.Spread.ActiveSheetView;
            if (sheet == null)
            {
                return;
            }
            if (this.cbbDataSource.SelectedIndex <= 0)
            {
                // If (None) Selected
                SpreadDesigner.DataSource = null;
                this.Spread.DataMember = null;
                this.Spread.DataSourceID = null;
                if (this.Spread.ActiveSheetView != null && this.dataSourceID != "(None)" && !this.initing)
                {
                    if (this.Spread.ActiveSheetView.DataAutoCellTypes)
                    {
                        for (int eachCols = 0; eachCols < this.Spread.ActiveSheetView.Columns.Count; eachCols++)
                        {
                            if (this.Spread.ActiveSheetView.Columns[eachCols].CellType != null)
                            {
                                this.Spread.ActiveSheetView.Columns[eachCols].CellType = null;
                            }
                        }
                    }
                }
            }
            else
            {
                SpreadDesigner.DataSource = cbbDataSource.Text;
                if (dataMenber == null)
                {
                    DataSet ds = null;
                    if (this.cbbDataSource.SelectedIndex > 0 && this.colDataSets[this.cbbDataSource.Text] is DataSet)
                    {
                        ds = (DataSet)this.colDataSets[this.cbbDataSource.Text];
                    }
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        this.Spread.DataMember = ds.Tables[0].TableName;
                    }
                    SpreadDesigner.DataSource = cbbDataSource.Text;
                }
                else
                {
                    this.Spread.DataMember = dataMenber;
                }
                // Moving to a different source turns auto-generation on so GenerateColumns
                // rebuilds the columns; reapplying the same source keeps the current columns.
                if (!this.initing)
                {
                    if (this.dataSourceID != cbbDataSource.Text)
                    {
                        this.Spread.ActiveSheetView.AutoGenerateColumns = true;
                    }
                }
                GenerateColumns();
            }
            // Recorded after the apply so the next call can tell whether the source changed.
            dataSourceID = cbbDataSource.Text;
            WizardController.ApplyPropstoSpread();

        }

        /// <summary>
        /// Runs only while AutoGenerateColumns is on, and turns it off once a schema is found, so
        /// one request rebuilds columns once. Only bindable fields are kept, ColumnCount is set to
        /// their number and column i is bound to the i-th kept field; a schema of three fields with
        /// one unbindable type gives two columns bound in schema order. An empty field list clears
        /// the flag and leaves the columns as they are.
        /// </summary>
        private void GenerateColumns()
        {
            SheetView sv = this.Spread.ActiveSheetView;
            if (sv != null && sv.AutoGenerateColumns)
            {
                IDataSourceViewSchema schema = SpreadDesigner.GetDataSourceSchema(dataSource, dataMenber);
                if (schema != null)
                {
                    sv.AutoGenerateColumns = false;
                    ArrayList fields = new ArrayList();
                    IDataSourceFieldSchema[] schemaFields = schema.GetFields();
                    if (schemaFields != null && schemaFields.Length > 0)
                    {
                        foreach (IDataSourceFieldSchema iField in schemaFields)
                        {
                            if (SpreadDesigner.IsBindableType(iField.DataType))
                            {
                                fields.Add(iField);
                            }
                        }
                        sv.ColumnCount = fields.Count;
                        for (int i = 0; i < fields.Count; i++)
                        {
                            IDataSourceFieldSchema iField = (IDataSourceFieldSchema)fields[i];
                            sv.SetModelDataColumn(i, iField.Name);
                        }
                    }
                }
            }

        }
        private void ResetControls()
        {
            cbbDataSource.Items.Clear();
            cbbDataMember.Items.Clear();
        }
        /// <summary>
        /// Collects DataSet and IDataSource components from the spread's container. When two share
        /// a site name, the first one found wins.
        /// </summary>
        private void InitControls()
        {
            colDataSets = new Hashtable();
            ComponentCollection comps = Spread.Site.Container.Components;
            cbbDataSource.Items.Add("(None)");
            IComponent comp;
            ArrayList compArr = new ArrayList();

            for (int i = 0; i <= comps.Count - 1; i++)
            {
                comp = null;
                if (comps[i] is DataSet)
                {
                    comp = comps[i];
                }
                else if (comps[i] is IDataSource)
                {
                    comp = comps[i];
                }
                if (comp != null)
                {
                    bool bFloagRepeat = false;
                    foreach (IComponent eachComp in colDataSets.Values)
                    {
                        // Site names are the hashtable keys, so this check keeps Add from being
                        // called twice with the same key.
                        if (eachComp.Site.Name == comp.Site.Name)
                        {
                            bFloagRepeat = true;
                        }
                    }
                    if (!bFloagRepeat)
                    {
                        this.colDataSets.Add(comp.Site.Name, comp);
                        compArr.Add(comp.Site.Name);
                    }

                }
            }
            if (compArr != null && compArr.Count > 0)
            {
                // Sorted names go between "(None)" and the final "<New data source ...>" entry.
                compArr.Sort();
                foreach (string compName in compArr)
                {
                    cbbDataSource.Items.Add(compName);
                }
            }

            cbbDataSource.Items.Add("<New data source ...>");

        }
        /// <summary>
        /// The current source comes from the designer first, then from a container component whose
        /// site name equals DataSourceID. A name missing from the list leaves SelectedIndex at -1,
        /// which falls back to "(None)".
        /// </summary>
        private void InitDataBind()
        {
            IDataSourceProvider iProvider = this.SpreadDesigner;
            IComponent currentDataSource = null;
            if (iProvider != null)
            {
                currentDataSource = iProvider.GetSelectedDataSource() as IComponent;
            }

            if (currentDataSource == null && !string.IsNullOrEmpty(Spread.DataSourceID))
            {
                //try to get based on DataSourceId
                System.ComponentModel.Design.ComponentDesigner sheetViewDesigner = this.SpreadDesigner;
                foreach (IComponent iItem in sheetViewDesigner.Component.Site.Container.Components)
                {
                    if (iItem.Site.Name.Equals(Spread.DataSourceID))
                    {
                        currentDataSource = iItem;
                        break;
                    }
                }
            }

            if (currentDataSource != null)
            {
                SheetView sheet = Spread.ActiveSheetView;
                IEnumerable en = sheet.DataModel as IEnumerable;

                dataSource = currentDataSource.Site.Name;
                // The member is captured before the combo text is set, because the selection
                // handlers raised by that assignment overwrite dataMenber and Spread.DataMember;
                // it is written back afterwards.
                string currentMember = WizardController.Spread.DataMember;
                this.cbbDataSource.Text = dataSource;
                if (this.cbbDataSource.SelectedIndex == -1)
                {
                    this.cbbDataSource.SelectedIndex = 0;
                }

                dataMenber = currentMember;
                if (dataMenber != null)
                {
                    cbbDataMember.Text = dataMenber;
                }
                dataMenber = currentMember;
                WizardController.Spread.DataMember = currentMember;
            }
            else
            {
                this.cbbDataSource.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// When the sheet's data model does not support data sources, the note is shown and every
        /// control is disabled. Otherwise Configure is enabled only for a real source whose
        /// designer can configure it.
        /// </summary>
        private void SetButtonstate()
        {
            SheetView sheet = WizardController.Spread.ActiveSheetView;
            if (sheet == null)
            {
                return;
            }
            IDataSourceSupport idss = sheet.DataModel as IDataSourceSupport;
            if (idss == null)
            {
                lblNote.Visible = true;
                btnConfig.Enabled = false;
                cbbDataMember.Enabled = false;
                cbbDataSource.Enabled = false;
                return;
            }
            if (this.cbbDataSource.SelectedIndex == 0)
            {
                this.btnConfig.Enabled = false;
                return;
            }

            IDataSourceDesigner dataSourceDesigner = this.GetDataSourceDesigner();
            if (dataSourceDesigner != null && dataSourceDesigner.CanConfigure)
            {
                this.btnConfig.Enabled = true;
            }
            else
            {
                this.btnConfig.Enabled = false;
            }
        }

        /// <summary>
        /// Index 0 clears the binding, the last index opens the new-source dialog, and any other
        /// index refreshes the schema, fills the member list, selects its first entry and applies.
        /// </summary>
        private void cbbDataSource_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            cbbDataMember.Items.Clear();

            if (this.cbbDataSource.SelectedIndex == 0)
            {
                dataSource = "(None)";
                this.SetButtonstate();
                ApplytoSpread();
                return;
            }

            if (this.cbbDataSource.SelectedIndex == this.cbbDataSource.Items.Count - 1)
            {
                // On success the callback has already inserted and selected the new name, which
                // raises this handler again for that item. On cancel the previous source name is
                // put back.
                if (this.CreateDataSourceCallback(null))
                {
                    ApplytoSpread();
                }
                else
                {
                    this.cbbDataSource.Text = dataSource;
                }
                return;
            }

            IDataSourceDesigner dataSourceDesigner = GetDataSourceDesigner();
            if (dataSourceDesigner != null && dataSourceDesigner.CanRefreshSchema)
            {
                dataSourceDesigner.RefreshSchema(false);
            }

            dataSource = cbbDataSource.SelectedItem.ToString();

            if (this.colDataSets[dataSource] is IDataSource)
            {
                IDataSource curDs = this.colDataSets[dataSource] as IDataSource;
                if (((IComponent)curDs).Site != null)
                {
                    this.cacheData = SpreadDesigner.GetDesignTimeDataSource(((IComponent)curDs).Site.Name, cbbDataMember.Text, 1);
                }
            }

            // Fills the member list for the chosen component; selecting entry 0 raises the member
            // handler, which applies the choice before the apply call below.
            ListTableNames(this.cbbDataMember, (IComponent)this.colDataSets[dataSource]);
            if (this.cbbDataMember.Items.Count > 0)
            {
                this.cbbDataMember.SelectedIndex = 0;
            }
            SetButtonstate();
            ApplytoSpread();

        }
        /// <summary>
        /// DataSet tables are listed by ToString and IDataSource components by view names; any
        /// other component adds nothing.
        /// </summary>
        private void ListTableNames(ComboBox fpcbbDataMember, IComponent objDataset)
        {
            if (objDataset is System.Data.DataSet)
            {
                DataSet cur = (DataSet)objDataset;
                foreach (DataTable t in cur.Tables)
                {
                    fpcbbDataMember.Items.Add(t.ToString());
                }
            }
            else if (objDataset is IDataSource)
            {
                System.Collections.ICollection source = ((System.Web.UI.IDataSource)objDataset).GetViewNames();
                foreach (string t in source)
                {
                    fpcbbDataMember.Items.Add(t);
                }
            }
        }
        /// <summary>
        /// Returns null for "(None)", for no selection, or without a designer.
        /// </summary>
        private IDataSourceDesigner GetDataSourceDesigner()
        {
            if (this.SpreadDesigner != null && this.cbbDataSource.SelectedIndex > 0)
            {
                return this.SpreadDesigner.GetDataSourceDesigner(this.cbbDataSource.SelectedItem.ToString());
            }

            return null;
        }
        /// <summary>
        /// Shows the standard create-data-source dialog, which returns the new component's name
        /// through typeName. The name is inserted just before the last entry so "&lt;New data
        /// source ...&gt;" stays last, and Count - 2 selects the inserted name. Returns true only
        /// when the dialog ends with OK.
        /// </summary>
        private bool CreateDataSourceCallback(object context)
        {
            string typeName = string.Empty;

            DialogResult result = System.Web.UI.Design.WebControls.BaseDataBoundControlDesigner.ShowCreateDataSourceDialog(SpreadDesigner, typeof(IDataSource), true, out typeName);
            if (typeName.Length > 0)
            {
                IDataSource newDataSource = (IDataSource)Spread.Site.Container.Components[typeName];

                if (newDataSource != null)
                {
                    this.colDataSets.Add(typeName, newDataSource);
                }

                this.cbbDataSource.Items.Insert(this.cbbDataSource.Items.Count - 1, typeName);
                this.cbbDataSource.SelectedIndex = this.cbbDataSource.Items.Count - 2;
            }

            return result == DialogResult.OK;
        }
        #endregion

        #region private event handler

        /// <summary>
        /// After configuration the source handler runs again to refresh the schema, member list and
        /// columns.
        /// </summary>
        private void btnConfig_Click(object sender, System.EventArgs e)
        {

            IDataSourceDesigner dataSourceDesigner = this.GetDataSourceDesigner();
            if (dataSourceDesigner != null && dataSourceDesigner.CanConfigure)
            {
                dataSourceDesigner.Configure();
                this.cbbDataSource_SelectedIndexChanged(sender, e);
            }

        }

        /// <summary>
        /// A real member together with a real source forces auto-generation outside initialization,
        /// so the columns follow the newly chosen table.
        /// </summary>
        private void cbbDataMember_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            dataMenber = cbbDataMember.Text;
            SetButtonstate();
            if (this.cbbDataMember.SelectedIndex >= 0 && this.cbbDataSource.SelectedIndex > 0)
            {
                if (!this.initing && this.Spread.ActiveSheetView != null)
                {
                    this.Spread.ActiveSheetView.AutoGenerateColumns = true;
                }
                ApplytoSpread();
            }
        }

        #endregion


    }
}
