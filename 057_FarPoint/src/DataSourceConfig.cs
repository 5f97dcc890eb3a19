/*
 * Drives a wizard page that binds the Spread control to a DataSet or BindingSource from the
 * designer's component container, or leaves it unbound with editable row and column counts.
 * CanShow rebuilds the page with event handling turned off. FillDataSources lists the container's
 * sources and selects the current one, FillDataMembers lists that source's table names, and the
 * enabled and visible states follow from those. After that, the combo and up-down handlers write
 * each user choice back to the Spread or its BindingSource and notify the host. The handleEvents
 * flag is shared state that keeps programmatic selections from being written back.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using FarPoint.Win.Spread.Design;

[ToolboxItem(false)]
internal partial class DataSourceConfig : WizardPage
{
    /// <summary>
    /// Maps each listed source name to its DataSet or BindingSource. It is rebuilt on every
    /// FillDataSources call and read back by name in OnDataSourceChanged.
    /// </summary>
    private Hashtable dataSources;
    private string selectedDataMember;
    private string selectedDataSource;
    /// <summary>
    /// Cleared while the page copies values from the Spread into its controls, so the change
    /// handlers below return early instead of writing those values back.
    /// </summary>
    private bool handleEvents = true;

    public DataSourceConfig()
    {
        InitializeComponent();
        this.StepName = "Data Binding";
        LoadLocalizedStrings();
    }

    public override bool CanShow()
    {
        try
        {
            // Selections made during the refresh raise SelectedIndexChanged and ValueChanged. With
            // the flag off they do not rebind the Spread, and the finally block turns handling
            // back on even if the refresh throws.
            this.handleEvents = false;
            RefreshPage();
        }
        finally
        {
            this.handleEvents = true;
        }
        return base.CanShow();
    }

    private void LoadLocalizedStrings()
    {
        if (common.rm == null)
        {
            common.LoadResourceManagerForStrings();
        }
        if (common.rm != null)
        {
            this.DataSourceLabel.Text = common.rm.GetString("Wizard_lbl_dataSource");
            this.DataTableLabel.Text = common.rm.GetString("Wizard_lbl_dataTable");
            this.ColumnCountLabel.Text = common.rm.GetString("Wizard_lbl_unbound_columnCount");
            this.RowCountLabel.Text = common.rm.GetString("Wizard_lbl_unbound_rowCount");
            this.StepName = common.rm.GetString("Wizard_StepName_DataBinding");
        }
    }

    private void RefreshPage()
    {
        // Order matters here. The table combo must be filled before its enabled state is taken
        // from its item count, and the source combo's selection must be set before the unbound
        // controls check it.
        FillDataSources();
        UpdateDataTableEnabled();
        UpdateUnboundControls(false);
    }

    private void FillDataSources()
    {
        // The source combo is rebuilt as (None) at index 0, then the found names, then the
        // new-source entry last. With two sources that makes four items, and index 3 is the new
        // entry, which OnDataSourceChanged relies on.
        this.DataSourceCombo.Items.Clear();
        this.DataTableCombo.Items.Clear();
        this.dataSources = new Hashtable();
        // Only components sited in the same designer container as the Spread are offered, so the
        // Spread must have a Site at this point.
        ComponentCollection siteComponents = this.Spread.Site.Container.Components;
        ArrayList names = new ArrayList();
        if (common.rm == null)
        {
            common.LoadResourceManagerForStrings();
        }
        this.DataSourceCombo.Items.Add(common.rm.GetString("Wizard_DataSource_None"));
        for (int i = 0; i <= siteComponents.Count - 1; i++)
        {
            IComponent component = null;
            string componentName = string.Empty;
            if (siteComponents[i] is DataSet)
            {
                component = siteComponents[i];
                componentName = ((DataSet)siteComponents[i]).DataSetName;
            }
            else if (siteComponents[i] is BindingSource)
            {
                component = siteComponents[i];
                componentName = ((BindingSource)siteComponents[i]).Site.Name;
            }
            if (component != null)
            {
                // Names are matched case-insensitively, so if the container holds "Sales" and
                // "sales", only the first one met is listed and stored.
                if (!ContainsDataSourceName(componentName))
                {
                    this.dataSources.Add(componentName, component);
                    names.Add(componentName);
                }
            }
        }
        if (names != null && names.Count > 0)
        {
            foreach (string name in names)
            {
                this.DataSourceCombo.Items.Add(name);
            }
        }
        this.DataSourceCombo.Items.Add(common.rm.GetString("Wizard_DataSource_New"));
        if (this.Spread.DataSource == null)
        {
            this.DataSourceCombo.SelectedIndex = 0;
        }
        else
        {
            bool found = false;
            foreach (DictionaryEntry entry in this.dataSources)
            {
                // A current DataSource not found among the listed components leaves the combo on
                // (None), even though the Spread stays bound to it.
                if (object.Equals(entry.Value, this.Spread.DataSource))
                {
                    this.DataSourceCombo.SelectedItem = (string)entry.Key;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                this.DataSourceCombo.SelectedIndex = 0;
            }
        }
        this.selectedDataSource = this.DataSourceCombo.Text;
        FillDataMembers(this.DataTableCombo, (IComponent)this.Spread.DataSource);
        // With no data source, FillDataMembers put only the Spread's DataMember into the list, so
        // setting Text selects that single item.
        if (this.Spread.DataSource == null)
        {
            if (string.IsNullOrEmpty(this.Spread.DataMember))
            {
                this.DataTableCombo.SelectedIndex = -1;
                return;
            }
            this.DataTableCombo.Text = this.Spread.DataMember;
            return;
        }
        if (this.Spread.DataSource is BindingSource)
        {
            BindingSource bindingSource = (BindingSource)this.Spread.DataSource;
            if (bindingSource.DataMember == string.Empty)
            {
                // An empty BindingSource DataMember selects the first table, or nothing when the
                // list is empty.
                this.DataTableCombo.SelectedIndex = this.DataTableCombo.Items.Count > 0 ? 0 : -1;
                return;
            }
            this.DataTableCombo.Text = bindingSource.DataMember;
            return;
        }
        if (this.Spread.DataSource is DataSet)
        {
            this.DataTableCombo.Text = this.Spread.DataMember;
        }
    }

    /// <summary>
    /// The row and column count controls appear only when (None) is selected and the Spread has no
    /// data source. When resetCounts is true, both sheet counts are returned to their property
    /// defaults through their descriptors before the up-downs are loaded from the sheet.
    /// </summary>
    private void UpdateUnboundControls(bool resetCounts)
    {
        if (this.DataSourceCombo.SelectedIndex == 0 && this.Spread.DataSource == null)
        {
            this.RowCountLabel.Visible = true;
            this.RowCountUpDown.Visible = true;
            this.ColumnCountLabel.Visible = true;
            this.ColumnCountUpDown.Visible = true;
            if (resetCounts)
            {
                TypeDescriptor.GetProperties(this.Spread.ActiveSheet)["ColumnCount"].ResetValue(this.Spread.ActiveSheet);
                TypeDescriptor.GetProperties(this.Spread.ActiveSheet)["RowCount"].ResetValue(this.Spread.ActiveSheet);
            }
            this.ColumnCountUpDown.Value = this.Spread.ActiveSheet.ColumnCount;
            this.RowCountUpDown.Value = this.Spread.ActiveSheet.RowCount;
            return;
        }
        this.RowCountLabel.Visible = false;
        this.RowCountUpDown.Visible = false;
        this.ColumnCountLabel.Visible = false;
        this.ColumnCountUpDown.Visible = false;
    }

    /// <summary>
    /// Linear scan over the keys with a case-insensitive compare; returns false when the table is
    /// empty.
    /// </summary>
    private bool ContainsDataSourceName(string name)
    {
        bool found = false;
        foreach (string key in this.dataSources.Keys)
        {
            if (string.Compare(key, name, true) == 0)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    private bool AddNewDataSource()
    {
        return false;
    }

    /// <summary>
    /// Fills the combo with choices for the given source and picks one. A DataSet lists its tables
    /// and prefers the Spread's DataMember when it names one of them, otherwise the first. A
    /// BindingSource lists tables only when it wraps a DataSet, and prefers its own DataMember. Any
    /// other source leaves the list empty, which disables the table combo.
    /// </summary>
    private void FillDataMembers(ComboBox combo, IComponent dataSource)
    {
        combo.Items.Clear();
        if (dataSource == null)
        {
            if (!string.IsNullOrEmpty(this.Spread.DataMember))
            {
                combo.Items.Add(this.Spread.DataMember);
            }
            return;
        }
        if (dataSource is DataSet)
        {
            DataSet dataSet = (DataSet)dataSource;
            foreach (DataTable table in dataSet.Tables)
            {
                combo.Items.Add(table.TableName);
            }
            if (combo.Items.Count > 0)
            {
                if (!string.IsNullOrEmpty(this.Spread.DataMember) && combo.Items.Contains(this.Spread.DataMember))
                {
                    combo.Text = this.Spread.DataMember;
                    return;
                }
                combo.SelectedIndex = 0;
                return;
            }
        }
        else if (dataSource is BindingSource)
        {
            BindingSource bindingSource = (BindingSource)dataSource;
            if (bindingSource.DataSource is DataSet)
            {
                DataSet dataSet = (DataSet)bindingSource.DataSource;
                if (dataSet != null)
                {
                    foreach (DataTable table in dataSet.Tables)
                    {
                        combo.Items.Add(table.TableName);
                    }
                    if (combo.Items.Count > 0)
                    {
                        if (string.IsNullOrEmpty(bindingSource.DataMember))
                        {
                            combo.SelectedIndex = 0;
                        }
                        else
                        {
                            combo.Text = bindingSource.DataMember;
                        }
                    }
                }
            }
        }
    }

    private void UpdateDataTableEnabled()
    {
        this.DataTableCombo.Enabled = this.DataTableCombo.Items.Count > 0;
    }

    public void OnDataSourceChanged(object sender, EventArgs e)
    {
        if (!this.handleEvents)
        {
            return;
        }
        bool resetCounts = false;
        this.DataTableCombo.Items.Clear();
        // Index 0 unbinds, the last index is the new-source entry, and any index in between is
        // looked up by its text in dataSources.
        if (this.DataSourceCombo.SelectedIndex == 0)
        {
            this.Spread.DataSource = null;
            this.selectedDataSource = "(None)";
        }
        else if (this.DataSourceCombo.SelectedIndex == this.DataSourceCombo.Items.Count - 1)
        {
            // When AddNewDataSource reports that nothing was added, the combo text is put back to
            // the previously chosen source name.
            if (!AddNewDataSource())
            {
                this.DataSourceCombo.Text = this.selectedDataSource;
            }
        }
        else
        {
            this.selectedDataSource = this.DataSourceCombo.Text;
            try
            {
                this.Spread.DataSource = this.dataSources[this.selectedDataSource];
                FillDataMembers(this.DataTableCombo, (IComponent)this.Spread.DataSource);
            }
            catch (Exception ex)
            {
                if (common.rm == null)
                {
                    common.LoadResourceManagerForStrings();
                }
                MessageBox.Show(ex.Message, common.rm.GetString("WizardWarning"));
                // Selecting index 0 here raises SelectedIndexChanged again while handling is on,
                // so the nested call unbinds the Spread after a failed bind.
                this.DataSourceCombo.SelectedIndex = 0;
            }
        }
        // When the unbound controls are shown, setting the up-down values can raise their
        // ValueChanged handlers, which write the same counts back to the sheet.
        UpdateUnboundControls(resetCounts);
        this.Host.NotifyComponentChanged();
        this.Host.RefreshDesignerActions();
        UpdateDataTableEnabled();
    }

    public void OnDataMemberChanged(object sender, EventArgs e)
    {
        if (!this.handleEvents)
        {
            return;
        }
        // selectedDataMember is recorded even when the Spread has no data source; in that case
        // nothing else changes besides the host notification.
        this.selectedDataMember = this.DataTableCombo.Text;
        if (this.Spread.DataSource is BindingSource)
        {
            BindingSource bindingSource = (BindingSource)this.Spread.DataSource;
            // A BindingSource takes the table through its DataMember property descriptor, whereas
            // a bare DataSet needs the Spread's own DataMember set.
            TypeDescriptor.GetProperties(bindingSource)["DataMember"].SetValue(bindingSource, this.DataTableCombo.Text);
        }
        else if (this.Spread.DataSource is DataSet)
        {
            this.Spread.DataMember = this.DataTableCombo.Text;
        }
        this.Host.NotifyComponentChanged();
    }

    public void OnColumnCountChanged(object sender, EventArgs e)
    {
        if (!this.handleEvents)
        {
            return;
        }
        // Negative entries are not applied. The up-down is reset to the sheet's current count with
        // handling off, so the reset does not re-enter this handler; zero and positive values go
        // to the sheet.
        if (this.ColumnCountUpDown.Value < decimal.Zero)
        {
            this.handleEvents = false;
            this.ColumnCountUpDown.Value = this.Spread.ActiveSheet.ColumnCount;
            this.handleEvents = true;
        }
        else
        {
            this.Spread.ActiveSheet.ColumnCount = (int)this.ColumnCountUpDown.Value;
        }
        this.Host.NotifyComponentChanged();
    }

    public void OnRowCountChanged(object sender, EventArgs e)
    {
        if (!this.handleEvents)
        {
            return;
        }
        // Mirrors the column handler: a negative row count snaps back to the sheet's RowCount, and
        // anything else is cast to int and assigned.
        if (this.RowCountUpDown.Value < decimal.Zero)
        {
            this.handleEvents = false;
            this.RowCountUpDown.Value = this.Spread.ActiveSheet.RowCount;
            this.handleEvents = true;
        }
        else
        {
            this.Spread.ActiveSheet.RowCount = (int)this.RowCountUpDown.Value;
        }
        this.Host.NotifyComponentChanged();
    }
}
