/*
 * Lets the user edit the active sheet's columns through a four-column grid: visibility, label,
 * data field and cell type, one grid row per sheet column. OnActive first collects the design-time
 * data components, then lists their field names in the DataField combo, then fills the rows and
 * sets which controls are enabled. Each grid edit is written into the sheet view and then applied
 * with WizardController.ApplyPropstoSpread. The toolbar buttons change the grid rows first, then
 * the sheet columns, and finally copy every row back onto the sheet. The shared _initing flag
 * keeps the handlers from writing back while the code itself fills cells, and _finish lets a
 * pending label edit be committed when the page is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Web.UI;
using System.Web.UI.Design;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Design4.Wizard;

namespace FarPoint.Web.Spread.Design4.Wizard
{
    internal partial class FpColumnConfig : StepBase
    {
        /// <summary>
        /// Entry shown in the DataField combo for a column with no data field. It is turned into an
        /// empty DataField whenever it is written to the sheet.
        /// </summary>
        readonly string unbound = "(Unbound)";

        public FpColumnConfig()
        {
            InitializeComponent();
            // These handlers push grid edits into the sheet. Each of them returns at once while
            // _initing is true.
            dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(dataGridView1_CellValueChanged);
            dataGridView1.CellContentClick += new DataGridViewCellEventHandler(dataGridView1_CellContentClick);
            dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(dataGridView1_CellEndEdit);
            
            this.StepName = "Column Settings";
        }

        /// <summary>
        /// The order matters. InitDataSource builds colDataSets, which InitDataField reads to fill
        /// the field list. That list is filled before InitControl sets the rows, so the bound names
        /// can match entries already in the combo. _initing stays true the whole time, so setting
        /// cells and the checkbox here does not write back to the sheet.
        /// </summary>
        public override bool OnActive()
        {
            _initing = true;
            InitDataSource();
            InitDataField();
            InitControl();
            InitControlState();
            _initing = false;
            return base.OnActive();
        }

        /// <summary>
        /// A cell still being edited holds its typed text in EditedFormattedValue, not in Value.
        /// Assigning that text commits it and raises CellValueChanged. _finish is true during the
        /// assignment so that handler's label branch runs; at other times label edits go through
        /// CellEndEdit only.
        /// </summary>
        public override bool OnInactive()
        {
            DataGridViewCell curcell = dataGridView1.CurrentCell;
            _finish = true;
            if (curcell != null && !curcell.Value.ToString().Equals(curcell.EditedFormattedValue))
            {
                curcell.Value = curcell.EditedFormattedValue;
            }
            _finish = false;
            return base.OnInactive();
        }

        /// <summary>
        /// Both this and SpreadDesigner return null until a WizardController is attached, which is
        /// why most methods check Spread for null first.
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

        private FarPoint.Web.Spread.Design.SpreadDesigner SpreadDesigner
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

        #region DataSource

        /// <summary>
        /// Fills colDataSets, keyed by site name, with each DataSet or IDataSource component in the
        /// Spread's design container. The table is rebuilt on every activation. If the Spread or
        /// the active sheet has no DataSourceID, it returns before that and colDataSets keeps its
        /// old value, which may be null.
        /// </summary>
        private void InitDataSource()
        {
            if (this.Spread == null || this.Spread.DataSourceID == null ||
                       this.Spread.ActiveSheetView == null || this.Spread.ActiveSheetView.DataSourceID == null)
            {
                return;
            }
            ComponentCollection comps = this.Spread.Site.Container.Components;
            colDataSets = new Hashtable();
            for (int i = 0; i <= comps.Count - 1; i++)
            {
                IComponent comp = null;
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
                    bool result = false;
                    // A component whose site name is already among the values is skipped. Adding
                    // the same key to a Hashtable again would throw.
                    foreach (IComponent item in colDataSets.Values)
                    {
                        if (item.Site.Name == comp.Site.Name)
                        {
                            result = true;
                        }
                    }
                    if (!result)
                    {
                        colDataSets.Add(comp.Site.Name, comp);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the items of grid column 2 (DataField). The unbound entry always comes first,
        /// followed by the field names of the sheet's data source. When colDataSets is null, only
        /// the unbound entry is listed.
        /// </summary>
        private void InitDataField()
        {
            SheetView sheetView = this.Spread.ActiveSheetView;
            if (sheetView == null)
            {
                return;
            }
            DataGridViewComboBoxColumn cbc = (DataGridViewComboBoxColumn)dataGridView1.Columns[2];
            cbc.Items.Clear();
            cbc.Items.Add(unbound);
            if (sheetView.DataSourceID != null && colDataSets != null)
            {
                listFieldNames(cbc, sheetView.DataSourceID, sheetView.DataMember);
            }
        }

        /// <summary>
        /// A DataSet lists the columns of the table named by dataMember, or of its first table when
        /// dataMember is empty. For example, with dataMember "" and tables Orders and Items, the
        /// columns of Orders are listed. A missing table adds nothing, and an ID not in colDataSets
        /// matches neither branch.
        /// </summary>
        private void listFieldNames(DataGridViewComboBoxColumn cbbc, string dataSourceID, string dataMember)
        {
            IComponent comp = (IComponent)colDataSets[dataSourceID];
            if (comp is DataSet)
            {
                DataSet ds = comp as DataSet;
                DataTable dt = string.IsNullOrEmpty(dataMember) ? (ds.Tables.Count > 0 ? ds.Tables[0] : null) : ds.Tables[dataMember];
                if (dt != null)
                foreach (DataColumn dc in dt.Columns)
                {
                    cbbc.Items.Add(dc.ColumnName);
                }
            }
            if (comp is IDataSource)
            {
                // An IDataSource is asked for its schema through the designer. Without a schema,
                // the code falls back to the item properties of the design-time data and lists
                // only those whose type the designer reports as bindable.
                IDataSourceViewSchema schema = SpreadDesigner.GetDataSourceSchema(comp.Site.Name, dataMember);
                cacheData = SpreadDesigner.GetDesignTimeDataSource(comp.Site.Name, dataMember, 1);

                if (schema == null && cacheData is ITypedList)
                {
                    ITypedList list = cacheData as ITypedList;
                    PropertyDescriptorCollection props = list.GetItemProperties(null);

                    foreach (PropertyDescriptor pd in props)
                    {
                        if (SpreadDesigner.IsBindableType(pd.PropertyType))
                        {
                            cbbc.Items.Add(pd.Name);
                        }
                    }
                }
                else if (schema != null)
                {
                    IDataSourceFieldSchema[] fields = schema.GetFields();
                    foreach (IDataSourceFieldSchema field in fields)
                    {
                        cbbc.Items.Add(field.Name);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Writes one grid row for each sheet column. Column 0 holds Visible and column 1 the
        /// Label. Column 2 holds the bound data column name, or the unbound entry. Column 3 holds
        /// the cell type's ToString text, or "(None)". Setting ckbCellTypes here raises
        /// CheckedChanged, but _initing makes that handler return.
        /// </summary>
        private void InitControl()
        {
            SheetView sheetView = this.Spread.ActiveSheetView;
            if (sheetView == null)
            {
                return;
            }
            IDataSourceSupport dataSource = sheetView.DataModel as IDataSourceSupport;
            ckbCellTypes.Checked = sheetView.DataAutoCellTypes;
            // RowCount is set before the loop so every index the loop uses already exists in the
            // grid.
            dataGridView1.RowCount = sheetView.ColumnCount;
            for (int i = 0; i < sheetView.Columns.Count; i++)
            {
                dataGridView1[0, i].Value = sheetView.Columns[i].Visible;
                dataGridView1[1, i].Value = sheetView.Columns[i].Label;
                if (dataSource != null && dataSource.IsColumnBound(i))
                {
                    dataGridView1[2, i].Value = dataSource.GetDataColumnName(i);
                }
                else
                {
                    dataGridView1[2, i].Value = unbound;
                }
                if (sheetView.Columns[i].CellType != null)
                {
                    dataGridView1[3, i].Value = (sheetView.Columns[i].CellType).ToString();
                }
                else
                {
                    dataGridView1[3, i].Value = "(None)";
                }
            }
            // Redraws any cell that is in edit mode so it shows the values just loaded.
            dataGridView1.RefreshEdit();
        }

        /// <summary>
        /// Matches the name exactly and case-sensitively against the CellType combo's entries.
        /// "(None)" and any unknown name give null, which clears the column's cell type. Each call
        /// returns a new instance, so settings made on the previous cell type are not carried over.
        /// </summary>
        private ICellType GetCellTypeFromIndex(string celltypeName)
        {
            if (celltypeName == "(None)") return null;
            if (celltypeName == "ButtonCellType") return new ButtonCellType();
            if (celltypeName == "CheckBoxCellType") return new CheckBoxCellType();
            if (celltypeName == "ComboBoxCellType") return new ComboBoxCellType();
            if (celltypeName == "CurrencyCellType") return new CurrencyCellType();
            if (celltypeName == "DateTimeCellType") return new DateTimeCellType();
            if (celltypeName == "DoubleCellType") return new DoubleCellType();
            if (celltypeName == "EmptyCellType") return new EmptyCellType();
            if (celltypeName == "GeneralCellType") return new GeneralCellType();
            if (celltypeName == "HyperLinkCellType") return new HyperLinkCellType();
            if (celltypeName == "ImageCellType") return new ImageCellType();
            if (celltypeName == "IntegerCellType") return new IntegerCellType();
            if (celltypeName == "LabelCellType") return new LabelCellType();
            if (celltypeName == "ListBoxCellType") return new ListBoxCellType();
            if (celltypeName == "MultiColumnComboBoxCellType") return new MultiColumnComboBoxCellType();
            if (celltypeName == "PercentCellType") return new PercentCellType();
            if (celltypeName == "RadioButtonListCellType") return new RadioButtonListCellType();
            if (celltypeName == "RegExpCellType") return new RegExpCellType();
            if (celltypeName == "TagCloudCellType") return new TagCloudCellType();
            if (celltypeName == "TextCellType") return new TextCellType();
            return null;
        }

        #region Grid Control

        /// <summary>
        /// For the Visible checkbox, EditedFormattedValue is read because the click's new state is
        /// not yet committed to Value when this event fires. A content click in any other column
        /// still re-applies the sheet to the Spread.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_initing || this.Spread == null || this.Spread.ActiveSheetView == null || e.RowIndex < 0)
            {
                return;
            }
            DataGridView dataGridView = (DataGridView)sender;
            SheetView sheetView = this.Spread.ActiveSheetView;
            if (e.ColumnIndex == 0)
            {
                bool isVisible = (bool)dataGridView[e.ColumnIndex, e.RowIndex].EditedFormattedValue;
                sheetView.Columns[e.RowIndex].Visible = isVisible;
            }
            WizardController.ApplyPropstoSpread();
        }

        /// <summary>
        /// Handles the label column only. An empty label is never written to the sheet.
        /// InitColumnName then restores the sheet's label into the cell, so clearing "Name" makes
        /// the cell show "Name" again.
        /// </summary>
        void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (_initing || this.Spread == null || this.Spread.ActiveSheetView == null || e.ColumnIndex != 1)
            {
                return;
            }
            DataGridView dataGridView = (DataGridView)sender;
            SheetView sheetView = this.Spread.ActiveSheetView;
            string label = string.Empty;
            if (e.ColumnIndex == 1)
            {
                label = (string)dataGridView[e.ColumnIndex, e.RowIndex].Value;
                if (!string.IsNullOrEmpty(label) && sheetView.Columns[e.RowIndex].Label != label)
                {
                    sheetView.Columns[e.RowIndex].Label = label;
                }
            }
            WizardController.ApplyPropstoSpread();
            if (string.IsNullOrEmpty(label) && e.ColumnIndex == 1)
            {
                InitColumnName(e.RowIndex);
            }
        }

        /// <summary>
        /// Column 2 sets DataField, with the unbound entry stored as "". Column 3 sets the cell
        /// type, and column 1 is handled only while OnInactive sets _finish.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_initing || this.Spread == null || this.Spread.ActiveSheetView == null)
            {
                return;
            }
            DataGridView dataGridView = (DataGridView)sender;
            SheetView sheetView = this.Spread.ActiveSheetView;
            IDataSourceSupport dataSource = sheetView.DataModel as IDataSourceSupport;
            string dataField = string.Empty;
            string type = string.Empty;
            if (e.ColumnIndex == 2)
            {
                dataField = (string)dataGridView[e.ColumnIndex, e.RowIndex].Value;
                if (dataField != null)
                {
                    sheetView.Columns[e.RowIndex].DataField = dataField == unbound ? "" : dataField;
                }
            }
            else if (e.ColumnIndex == 3)
            {
                // Picking a cell type for a bound column while automatic cell types are on
                // unchecks the box. Through ckbCellTypes_CheckedChanged, that turns
                // DataAutoCellTypes off, so the manual choice is kept.
                if (this.Spread.DataSource != null || !string.IsNullOrEmpty(this.Spread.DataSourceID))
                {
                    if (sheetView.DataAutoCellTypes && dataSource.IsColumnBound(e.RowIndex))
                    {
                        ckbCellTypes.Checked = false;
                    }
                }
                type = (string)dataGridView[e.ColumnIndex, e.RowIndex].Value;
                ICellType ct = GetCellTypeFromIndex(type);
                sheetView.Columns[e.RowIndex].CellType = ct;
            }
            else if (e.ColumnIndex == 1 && _finish)
            {
                string label = (string)dataGridView[e.ColumnIndex, e.RowIndex].Value;
                if (!string.IsNullOrEmpty(label) && sheetView.Columns[e.RowIndex].Label != label)
                {
                    sheetView.Columns[e.RowIndex].Label = label;
                }
            }
            WizardController.ApplyPropstoSpread();
            // After a binding change, the row's label and cell-type cells are refreshed to show
            // what the sheet holds once the change is applied.
            if (e.ColumnIndex == 2)
            {
                GridRowChanged(e.ColumnIndex, e.RowIndex);
            }
        }



        #endregion

        #region ColPage DataContent

        /// <summary>
        /// Copies every grid row onto the sheet. It turns off AutoGenerateColumns when the sheet
        /// has a data source, so the explicit column list stays in place. ColumnCount is set to the
        /// grid's row count, which adds or trims columns. Nothing is changed when the data model is
        /// not IDataSourceSupport.
        /// </summary>
        private void ConvertAutoGenColumns()
        {
            SheetView sheetView = this.Spread.ActiveSheetView;
            if (sheetView == null)
            {
                return;
            }
            IDataSourceSupport dataSource = sheetView.DataModel as IDataSourceSupport;
            if (dataSource == null)
            {
                return;
            }

            if (sheetView.DataSourceID != null || sheetView.DataSource != null)
            {
                dataSource.AutoGenerateColumns = false;
            }
            sheetView.ColumnCount = dataGridView1.RowCount;
            for (int i = 0; i < dataGridView1.RowCount; i++)
            {
                sheetView.Columns[i].Visible = (bool)dataGridView1[0, i].Value;
                string label = (string)dataGridView1[1, i].Value;
                string dataField = (string)dataGridView1[2, i].Value;
                // Labels are written only for unbound rows; bound columns keep their existing
                // label. For example, an unbound row labelled "Total" gives DataField "" and Label
                // "Total".
                if (sheetView.Columns[i].Label != label && dataField == unbound)
                {
                    sheetView.Columns[i].Label = label;
                }
                if (dataField != unbound)
                {
                    sheetView.Columns[i].DataField = dataField;
                }
                else
                {
                    sheetView.Columns[i].DataField = "";
                }
                string celltype = (string)dataGridView1[3, i].Value;

                // The cell type is replaced when the column has none, or when the grid text is
                // non-empty and differs from the current type's ToString text.
                if (sheetView.Columns[i].CellType == null || (!string.IsNullOrEmpty(celltype) && !((sheetView.Columns[i].CellType).ToString().Equals(celltype))))
                {
                    ICellType ct = GetCellTypeFromIndex(celltype);
                    sheetView.Columns[i].CellType = ct;
                }
            }
            WizardController.ApplyPropstoSpread();
        }

        /// <summary>
        /// Adds one sheet column before index, or removes the one at index. The index is first
        /// clamped to the existing columns: with 3 columns, index 5 becomes 2 and -1 becomes 0.
        /// </summary>
        private void addorRemoveColumn(int index, bool isAdd)
        {
            SheetView sheetView = this.Spread.ActiveSheetView;
            if (sheetView == null)
            {
                return;
            }
            IDataSourceSupport dataSource = sheetView.DataModel as IDataSourceSupport;
            if (dataSource == null)
            {
                return;
            }

            if (sheetView.DataSourceID != null || sheetView.DataSource != null)
            {
                dataSource.AutoGenerateColumns = false;
            }

            if (index < 0)
            {
                index = 0;
            }
            if (index >= sheetView.Columns.Count)
            {
                index = sheetView.Columns.Count - 1;
            }
            if (isAdd)
            {
                sheetView.Columns.Add(index, 1);
            }
            else
            {
                sheetView.Columns.Remove(index, 1);
            }
            WizardController.ApplyPropstoSpread();
            // For a sheet with no data source, the columns have shifted, so column 3 of the grid
            // is reloaded from the sheet's cell types. _initing is set so this does not write
            // back.
            if (string.IsNullOrEmpty(sheetView.DataSourceID) && sheetView.DataSource == null)
            {
                _initing = true;
                for (int i = 0; i < sheetView.ColumnCount; i++)
                {
                    if (sheetView.Columns[i].CellType != null)
                    {
                        dataGridView1[3, i].Value = (sheetView.Columns[i].CellType).ToString();
                    }
                    else
                    {
                        dataGridView1[3, i].Value = "(None)";
                    }
                }
                _initing = false;
            }
        }

        private void ConvertCellType(int index, bool isAdd)
        {
        }

        /// <summary>
        /// Appends a grid row with default values. ConvertAutoGenColumns then grows the sheet's
        /// ColumnCount to match, so addorRemoveColumn is not needed for an append.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            dataGridView1.RowCount += 1;
            addGridRow(dataGridView1.RowCount - 1);
            ConvertAutoGenColumns();
            InitControlState();
        }

        /// <summary>
        /// Inserts a grid row above the current one and a sheet column at the same index. It then
        /// copies all rows so the sheet matches the grid.
        /// </summary>
        private void insertButton2_Click(object sender, EventArgs e)
        {
            if (_initing || this.Spread == null || this.Spread.ActiveSheetView == null || dataGridView1.RowCount == 0)
            {
                return;
            }
            int index = dataGridView1.CurrentCell.RowIndex;
            dataGridView1.Rows.Insert(index, 1);
            addGridRow(index);
            addorRemoveColumn(index, true);
            ConvertAutoGenColumns();
            InitControlState();
        }

        /// <summary>
        /// removeGridRow returns the index of the row it removed. The sheet column at that index is
        /// then removed, and all rows are copied back.
        /// </summary>
        private void removeButton3_Click(object sender, EventArgs e)
        {
            if (_initing || this.Spread == null || this.Spread.ActiveSheetView == null || dataGridView1.RowCount == 0
                || dataGridView1.CurrentCell == null)
            {
                return;
            }
            SheetView sheetView = this.Spread.ActiveSheetView;
            int index = removeGridRow();
            addorRemoveColumn(index, false);
            ConvertAutoGenColumns();
            InitControlState();

        }

        #endregion

        #region GridMethod

        /// <summary>
        /// Gives the new row its defaults: visible, the sheet's automatic header text for that
        /// index, unbound, and "(None)". It then relabels the rows that follow it. _initing is set
        /// so these assignments do not reach the sheet, which means the method also does nothing if
        /// called while _initing is already true.
        /// </summary>
        void addGridRow(int rowIndex)
        {
            if (_initing || this.Spread == null || this.Spread.ActiveSheetView == null)
            {
                return;
            }
            SheetView sheetView = this.Spread.ActiveSheetView;
            IDataSourceSupport dataSource = sheetView.DataModel as IDataSourceSupport;
            _initing = true;
            dataGridView1[0, rowIndex].Value = true;
            dataGridView1[1, rowIndex].Value = sheetView.GetColumnAutoText(rowIndex);
            dataGridView1[2, rowIndex].Value = unbound;
            dataGridView1[3, rowIndex].Value = "(None)";
            ColumnNameChanged(rowIndex + 1, true);
            _initing = false;
            dataGridView1.RefreshEdit();
        }

        /// <summary>
        /// Removes the current row, or the last row if the current index is out of range. The
        /// current cell moves up one row: removing row 3 selects row 2, and removing row 0 or 1
        /// selects row 0. The returned value is the row index read before the removal.
        /// </summary>
        int removeGridRow()
        {
            _initing = true;
            int rowIndex = dataGridView1.CurrentCell.RowIndex;
            int colIndex = dataGridView1.CurrentCell.ColumnIndex;
            int curCellRow = rowIndex - 1 > 0 ? rowIndex - 1 : 0;
            if (rowIndex < dataGridView1.RowCount && rowIndex >= 0)
            {
                dataGridView1.Rows.RemoveAt(rowIndex);
            }
            else
            {
                dataGridView1.Rows.RemoveAt(dataGridView1.RowCount - 1);
            }

            if (curCellRow < dataGridView1.RowCount)
            {
                dataGridView1.CurrentCell = dataGridView1[colIndex, curCellRow];
            }
            ColumnNameChanged(rowIndex, false);
            _initing = false;
            return rowIndex;
        }

        /// <summary>
        /// Runs before the sheet columns are shifted, so refCol is the sheet position the grid row
        /// came from: i-1 after an insert, i+1 after a removal. An unbound row takes the automatic
        /// text for its new index unless that source column has a custom label, meaning a label
        /// that differs from its automatic text. For example, after removing row 2, grid row 2 came
        /// from sheet column 3. If that column's label is its automatic text, row 2 gets the
        /// automatic text for index 2. A refCol beyond the sheet's columns counts as not custom.
        /// Nothing changes when the data model is not IDataSourceSupport.
        /// </summary>
        void ColumnNameChanged(int index, bool isAdd)
        {
            SheetView sheetView = Spread.ActiveSheetView;
            IDataSourceSupport dataSource = sheetView.DataModel as IDataSourceSupport;
            for (int i = index; i < dataGridView1.RowCount; i++)
            {
                int refCol;
                if (isAdd)
                {
                    refCol = i - 1 > 0 ? i - 1 : 0;
                }
                else
                {
                    refCol = i + 1;
                }
                string dataField = (string)dataGridView1[2, i].Value;
                bool refLabel = false;

                if (refCol < sheetView.Columns.Count)
                {
                    refLabel = sheetView.Columns[refCol].Label != sheetView.GetColumnAutoText(refCol);
                }
                if (dataSource != null && (dataField == unbound && !refLabel))
                {
                    dataGridView1[1, i].Value = sheetView.GetColumnAutoText(i);
                }
            }
        }

        /// <summary>
        /// Puts the sheet's label back into the grid cell. _initing is set so the write does not
        /// echo back to the sheet.
        /// </summary>
        void InitColumnName(int rowIndex)
        {
            if (this.Spread == null || this.Spread.ActiveSheetView == null)
            {
                return;
            }
            SheetView sheetView = this.Spread.ActiveSheetView;
            _initing = true;
            string colName = (string)dataGridView1[1, rowIndex].Value;
            if (colName != sheetView.Columns[rowIndex].Label)
            {
                dataGridView1[1, rowIndex].Value = sheetView.Columns[rowIndex].Label;
            }
            _initing = false;
        }

        /// <summary>
        /// Reloads the row's label and cell-type cells from the sheet, with _initing set so no
        /// handler writes back.
        /// </summary>
        void GridRowChanged(int colIndex, int index)
        {
            if (this.Spread == null || this.Spread.ActiveSheetView == null)
            {
                return;
            }
            SheetView sheetView = this.Spread.ActiveSheetView;
            _initing = true;
            string colName = (string)dataGridView1[1, index].Value;
            if (colName != sheetView.Columns[index].Label)
            {
                dataGridView1[1, index].Value = sheetView.Columns[index].Label;
            }

            if (sheetView.Columns[index].CellType != null)
            {
                dataGridView1[3, index].Value = (sheetView.Columns[index].CellType).ToString();
            }
            else
            {
                dataGridView1[3, index].Value = "(None)";
            }
            _initing = false;
        }

        #endregion

        /// <summary>
        /// When the data model is not IDataSourceSupport, the whole page is disabled and the
        /// read-only note is shown. Otherwise insert and remove are enabled only while the grid has
        /// rows.
        /// </summary>
        private void InitControlState()
        {
            if (this.Spread == null || this.Spread.ActiveSheetView == null)
            {
                return;
            }
            SheetView sheetView = this.Spread.ActiveSheetView;
            IDataSourceSupport dataSource = sheetView.DataModel as IDataSourceSupport;
            if (dataSource == null)
            {
                toolStrip1.Enabled = false;
                ckbCellTypes.Enabled = false;
                tslbNote.Visible = true;
                dataGridView1.Enabled = false;
                return;
            }
            tslbNote.Visible = false;
            dataGridView1.Enabled = true;
            if (dataGridView1.RowCount == 0)
            {
                insertButton2.Enabled = false;
                removeButton3.Enabled = false;
            }
            else
            {
                insertButton2.Enabled = true;
                removeButton3.Enabled = true;
            }
        }

        /// <summary>
        /// Stores the checkbox state in DataAutoCellTypes and applies it. When it is switched on
        /// for a sheet with a DataSourceID, the bound rows' cell types are reloaded, since
        /// automatic types may have replaced them.
        /// </summary>
        private void ckbCellTypes_CheckedChanged(object sender, EventArgs e)
        {
            if (_initing || this.Spread == null || this.Spread.ActiveSheetView == null)
            {
                return;
            }
            this.Spread.ActiveSheetView.DataAutoCellTypes = ckbCellTypes.Checked;
            WizardController.ApplyPropstoSpread();
            if (ckbCellTypes.Checked && this.Spread.ActiveSheetView.DataSourceID != null)
            {
                CellTypeChanged();
            }
        }

        /// <summary>
        /// Only rows whose column is bound are refreshed from the sheet; unbound rows keep the type
        /// the user chose.
        /// </summary>
        private void CellTypeChanged()
        {
            if (_initing || this.Spread == null || this.Spread.ActiveSheetView == null)
            {
                return;
            }
            SheetView sheetView = this.Spread.ActiveSheetView;
            IDataSourceSupport dataSource = sheetView.DataModel as IDataSourceSupport;
            if (dataSource == null)
            {
                return;
            }
            _initing = true;
            for (int i = 0; i < sheetView.Columns.Count; i++)
            {
                if (dataSource.IsColumnBound(i))
                {
                    if (sheetView.Columns[i].CellType != null)
                    {
                        dataGridView1[3, i].Value = (sheetView.Columns[i].CellType).ToString();
                    }
                    else
                    {
                        dataGridView1[3, i].Value = "(None)";
                    }
                }
            }
            _initing = false;
        }

        /// <summary>
        /// True while the code itself fills grid cells or the checkbox, which makes the change
        /// handlers return. cacheData holds the design-time data last fetched by listFieldNames,
        /// and colDataSets maps site names to data components. _finish is true only while
        /// OnInactive commits a pending edit.
        /// </summary>
        private bool _initing = false;
        private IEnumerable cacheData;
        private Hashtable colDataSets;
        private bool _finish = false;
    }
}
