/*
 * Edits an IVariableInfo model through three linked areas: a variables grid with each variable's
 * label and type, a categories grid for the variable in the current row, and a panel that makes a
 * dependent variable conditional on chosen categories of another variable. Initialize stores the
 * model and locale, then fills all three areas. Each cell edit is written straight back to the
 * model, and the areas that show that data are then reloaded. The _loading flag mutes the change
 * handlers while grids are filled from code, and _callDepth mutes the offstate handler while it
 * clears other rows. The handlers use _variableInfo with no null check, so Initialize has to run
 * before the user can edit anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Desktop.WinForms.Mbc.Data.Properties;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Desktop.WinForms.Mbc.Data
{
    [ExcludeFromCodeCoverage]
    public partial class VariableInfoView : UserControl
    {
        /// <summary>
        /// The model being edited. Every read and write in this control goes through it; it is set
        /// only by Initialize.
        /// </summary>
        private IVariableInfo _variableInfo;
        /// <summary>
        /// True while a Load method writes cells from code. The CellValueChanged and
        /// CurrentCellChanged handlers then return early, so values just read from the model are
        /// not written back to it.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Used only by ValuesFile.OpenFile when importing categories. Clipboard values are parsed
        /// by double.TryParse, which uses the current culture instead.
        /// </summary>
        private CultureInfo _locale;
        /// <summary>
        /// Above zero while the offstate handler clears the checkboxes of other rows. The
        /// CellValueChanged events those writes raise see it and return.
        /// </summary>
        private int _callDepth;

        /// <summary>
        /// Raised by the "Build variable information from data file" menu item. When there is no
        /// subscriber, the click does nothing; otherwise the grids and the dependent list are
        /// reloaded after the handlers return.
        /// </summary>
        public event EventHandler BuildVariableTable;

        public VariableInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides Control.Enabled with new, so only calls made through a VariableInfoView reference
        /// swap the overlay. Code that sets Enabled through a Control or UserControl reference
        /// reaches the base property only.
        /// </summary>
        public new bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                // The disabled message and the editing area are opposites: one is visible and on
                // top, the other is hidden and sent back.
                lblDisabledMessage.Visible = !base.Enabled;
                splitContainerVarDep.Visible = base.Enabled;
                if (base.Enabled == true)
                {
                    splitContainerVarDep.BringToFront();
                    lblDisabledMessage.SendToBack();
                }
                else
                {
                    splitContainerVarDep.SendToBack();
                    lblDisabledMessage.BringToFront();
                }
            }
        }

        /// <summary>
        /// lbVariable1 gets the model before LoadDependencyInformation fills its items.
        /// </summary>
        public void Initialize(IVariableInfo varinfo, CultureInfo locale)
        {
            _variableInfo = varinfo;
            _locale = locale;
            lbVariable1.Initialize(varinfo);
            LoadVariableInformation();
            LoadDependencyInformation();
        }

        #region Private Methods
        /// <summary>
        /// Rebuilds the variables grid with one row per model variable. Column 1 is the type combo
        /// column; its choices come from every MbcVariableType value.
        /// </summary>
        private void LoadVariableInformation()
        {
            _loading = true;

            // populate the column
            var c = gridVariables.Columns[1] as DataGridViewComboBoxColumn;
            DataGridViewComboBoxHelper<MbcVariableType>.CreateHelpers(ref c, EnumerationExtensions.GetValues<MbcVariableType>());

            // Rows are cleared before RowCount is set, so no earlier cell values survive a reload.
            gridVariables.Rows.Clear();
            int iRow = _variableInfo.VariableCount;
            gridVariables.RowCount = iRow;
            for (int i = 0; i < iRow; i++)
            {
                gridVariables[0, i].Value = _variableInfo.GetVariableLabel(i);
                gridVariables[1, i].Value = _variableInfo.GetVariableType(i);
            }
            _loading = false;

            // The handler is called by hand because _loading muted it during the fill; this loads
            // the categories for whatever row is now current.
            VariableCell_CurrentCellChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the categories of variable iVar. A continuous variable leaves the grid disabled
        /// and empty. Independent shows the Value column and hides Offstate, Dependent shows
        /// Offstate and hides Value. Any other type shows neither, with labels only.
        /// </summary>
        private void LoadCategoryInformation(int iVar)
        {
            _loading = true;

            MbcVariableType type = _variableInfo.GetVariableType(iVar);
            gridCategories.Enabled = type != MbcVariableType.IndependentContinuous;

            gridCategories.Columns[1].Visible = type == MbcVariableType.Independent;
            gridCategories.Columns[2].Visible = type == MbcVariableType.Dependent;

            if (gridCategories.Enabled == true)
            {
                // Sets the row count to the category count and keeps it for the loop, all in one
                // statement.
                int iRow = gridCategories.RowCount = _variableInfo.GetVariableCategoryCount(iVar);
                for (int i = 0; i < iRow; i++)
                {
                    gridCategories[0, i].Value = _variableInfo.GetVariableCategoryLabel(iVar, i);
                    gridCategories[1, i].Value = _variableInfo.GetVariableCategoryValue(iVar, i);
                    gridCategories[2, i].Value = _variableInfo.GetVariableCategoryOffstate(iVar, i);
                }
            }
            else
            {
                gridCategories.Rows.Clear();
            }

            // The copy and paste buttons follow the grid's enabled state.
            btCopyCatLabels.Enabled = gridCategories.Enabled;
            btPasteCat.Enabled = gridCategories.Enabled;

            menuPasteCatValues.Enabled = gridCategories.Enabled;

            _loading = false;
        }

        /// <summary>
        /// Rebuilds the dependent-variable list and keeps the selection by variable index, not by
        /// list position. Example: dependents [2,5,7] with 5 selected at position 1; variable 2
        /// becomes independent, the list is now [5,7], and FindIndex selects position 0. If the
        /// chosen variable is no longer dependent, FindIndex gives -1 and nothing is selected.
        /// </summary>
        private void LoadDependencyInformation()
        {
            var items =
                _variableInfo.DependentVariables
                    .Select(v => new IndexedListBoxItem { Index = v, Label = _variableInfo.GetVariableLabel(v) })
                    .ToList();

            int iSelectedVar1 = -1;
            if (lbVariable1.SelectedIndex != -1)
            {
                iSelectedVar1 = ((IndexedListBoxItem)lbVariable1.SelectedItem).Index;
            }

            lbVariable1.Items.Clear();
            lbVariable1.Items.AddRange(items.ToArray());

            if (iSelectedVar1 != -1)
            {
                lbVariable1.SelectedIndex = items.FindIndex(x => (x.Index == iSelectedVar1));
            }

            // Called directly so the conditional panel is rebuilt even when the selected index did
            // not change.
            Variable1_SelectedIndexChanged(this, EventArgs.Empty);
        }
        #endregion

        #region Variable Cells
        /// <summary>
        /// Shows the categories for the current row. If the selected cells span more than one row,
        /// the categories grid is disabled and emptied instead, because it can show only one
        /// variable.
        /// </summary>
        private void VariableCell_CurrentCellChanged(object sender, EventArgs e)
        {
            if (_loading == true)
            {
                return;
            }

            // disable the categories grid if multiple rows selected
            if (gridVariables.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct().Count() > 1)
            {
                gridCategories.Enabled = false;
                gridCategories.Rows.Clear();
            }
            else if (gridVariables.CurrentCell != null)
            {
                LoadCategoryInformation(gridVariables.CurrentCellAddress.Y);
            }
        }

        /// <summary>
        /// Writes an edited label or type back to the model. The label column stores null or DBNull
        /// as an empty string. The dependent list is reloaded after either edit, since it shows
        /// labels and its members depend on type.
        /// </summary>
        private void VariableCell_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_loading == true)
            {
                return;
            }

            int iRow = e.RowIndex;
            if (iRow != -1)
            {
                switch (e.ColumnIndex)
                {
                    case 0:
                        {
                            string strAttLabel = string.Empty;
                            if (gridVariables[0, iRow].Value != null && gridVariables[0, iRow].Value != DBNull.Value)
                            {
                                strAttLabel = (string)gridVariables[0, iRow].Value;
                            }
                            _variableInfo.SetVariableLabel(iRow, strAttLabel);

                            LoadDependencyInformation();
                            break;
                        }
                    case 1:
                        {
                            if (gridVariables[1, iRow].Value != null && gridVariables[1, iRow].Value != DBNull.Value)
                            {
                                _variableInfo.SetVariableType(iRow, (MbcVariableType)gridVariables[1, iRow].Value);
                            }

                            // The categories for the edited row are reloaded, because its type
                            // decides whether that grid is enabled and which columns it shows.
                            LoadCategoryInformation(iRow);
                            LoadDependencyInformation();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// This makes a type picked in the combo box reach the model at once, through
        /// CellValueChanged.
        /// </summary>
        private void VariableCell_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // if this is column for category variables type then make it dirty so that
            // CellValueChanged event occurs immediately instead of lost focus event
            if (gridVariables.CurrentCellAddress.X == 1)
            {
                gridVariables.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// The event runs synchronously, so the grids are reloaded only after every subscriber has
        /// finished.
        /// </summary>
        private void VariableCell_BuildFromFile_Click(object sender, EventArgs e)
        {
            if (BuildVariableTable != null)
            {
                BuildVariableTable(this, EventArgs.Empty);

                LoadVariableInformation();
                LoadDependencyInformation();
            }
        }

        /// <summary>
        /// Copies every variable label as lines joined by "\n". string.Join writes a null label as
        /// an empty line.
        /// </summary>
        private void VariableCell_CopyVarLabels_Click(object sender, EventArgs e)
        {
            if (gridVariables.RowCount <= 0)
            {
                return;
            }

            string[] labels = new string[gridVariables.RowCount];
            for (int i = 0; i < gridVariables.RowCount; i++)
            {
                labels[i] = (string)gridVariables[0, i].Value;
            }

            Clipboard.SetText(string.Join("\n", labels), TextDataFormat.Text);
        }

        /// <summary>
        /// Pastes clipboard lines into the labels from row 0 down. The split drops empty entries,
        /// so CRLF counts as one break and blank lines are skipped. Lines beyond the row count are
        /// ignored. Each assignment raises CellValueChanged, which updates the model and reloads
        /// the dependent list once per row.
        /// </summary>
        private void VariableCell_PasteVarLabels_Click(object sender, EventArgs e)
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data.GetDataPresent(DataFormats.UnicodeText))
            {
                string strNames = data.GetData(DataFormats.UnicodeText) as string;
                var splitNames = strNames.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                // only allow pasting names for each attribute
                for (int i = 0; i < gridVariables.RowCount && i < splitNames.Length; i++)
                {
                    gridVariables[0, i].Value = splitNames[i];
                }

                gridVariables.CurrentCell = null;
            }
        }

        /// <summary>
        /// Sets the type of every row that has a selected cell, in either column. A row with both
        /// cells selected is assigned twice. Each write goes through CellValueChanged, and the
        /// final call shows the categories for the current selection.
        /// </summary>
        private void VariableCell_IndependentMenu_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell current in gridVariables.SelectedCells)
            {
                gridVariables[1, current.RowIndex].Value = MbcVariableType.Independent;
            }

            VariableCell_CurrentCellChanged(sender, e);
        }

        private void VariableCell_ContinuousMenu_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell current in gridVariables.SelectedCells)
            {
                gridVariables[1, current.RowIndex].Value = MbcVariableType.IndependentContinuous;
            }

            VariableCell_CurrentCellChanged(sender, e);
        }

        private void VariableCell_DependentMenu_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell current in gridVariables.SelectedCells)
            {
                gridVariables[1, current.RowIndex].Value = MbcVariableType.Dependent;
            }

            VariableCell_CurrentCellChanged(sender, e);
        }
        #endregion

        #region Category Cells
        /// <summary>
        /// Writes category edits to the variable in the current row of the variables grid. A label
        /// that is null or DBNull is stored as empty. A Value or Offstate cell that is null or
        /// DBNull leaves the model unchanged.
        /// </summary>
        private void CategoryCell_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_loading == true)
            {
                return;
            }

            // Nested calls raised by the offstate loop below stop here, so the loop does all the
            // work.
            if (_callDepth > 0)
            {
                return;
            }

            int iVar = gridVariables.CurrentCellAddress.Y;
            if (iVar != -1)
            {
                int iRow = e.RowIndex;
                switch (e.ColumnIndex)
                {
                    case 0:
                        {
                            string strCatLabel = string.Empty;
                            if (gridCategories[0, iRow].Value != null && gridCategories[0, iRow].Value != DBNull.Value)
                            {
                                strCatLabel = (string)gridCategories[0, iRow].Value;
                            }

                            _variableInfo.SetVariableCategoryLabel(iVar, iRow, strCatLabel);
                            break;
                        }
                    case 1:
                        {
                            if (gridCategories[1, iRow].Value != null && gridCategories[1, iRow].Value != DBNull.Value)
                            {
                                _variableInfo.SetVariableCategoryValue(iVar, iRow, (double)gridCategories[1, iRow].Value);
                            }
                            break;
                        }
                    case 2:
                        {
                            if (gridCategories[2, iRow].Value != null && gridCategories[2, iRow].Value != DBNull.Value)
                            {
                                // Checking an offstate clears all the others, so at most one
                                // category per variable is marked. Example with three categories,
                                // checking row 1: rows 0 and 2 become false in the grid and the
                                // model while _callDepth is 1, then row 1 is stored true.
                                // Unchecking stores false only, which can leave none marked.
                                bool bOffstate = (bool)gridCategories[2, iRow].Value;
                                if (bOffstate == true)
                                {
                                    _callDepth++;
                                    for (int i = 0; i < _variableInfo.GetVariableCategoryCount(iVar); i++)
                                    {
                                        if (i != iRow)
                                        {
                                            gridCategories[2, i].Value = false;
                                            _variableInfo.SetVariableCategoryOffstate(iVar, i, false);
                                        }
                                    }
                                    _callDepth--;
                                }
                                _variableInfo.SetVariableCategoryOffstate(iVar, iRow, bOffstate);
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// This makes an offstate checkbox reach the model at once, through CellValueChanged.
        /// </summary>
        private void CategoryCell_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // if this is column for offstate checkboxes then make it dirty so that
            // CellValueChanged event occurs immediately instead of lost focus event
            if (gridCategories.CurrentCellAddress.X == 2)
            {
                gridCategories.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Data errors from the categories grid are handled here. No exception is thrown and no
        /// default error dialog is shown.
        /// </summary>
        private void CategoryCell_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = true;
            e.ThrowException = false;
        }

        /// <summary>
        /// Imports category labels and values from a file chosen in a dialog. Continuous variables
        /// are skipped. For each remaining variable i and category j, Query reports whether the
        /// file has an entry. Values apply only to Independent variables. Any exception is shown in
        /// a message box, and entries applied before it stay applied.
        /// </summary>
        private void CategoryCell_ImportCategories_Click(object sender, EventArgs e)
        {
            try
            {
                using (var dialog = new ImportCategoryDataForm())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        ValuesFile valuesFile = ValuesFile.OpenFile(dialog.ImportFile, _locale);

                        // update labels and values if file line exists in project
                        for (int i = 0; i < _variableInfo.VariableCount; i++)
                        {
                            if (_variableInfo.GetVariableType(i) != MbcVariableType.IndependentContinuous)
                            {
                                for (int j = 0; j < _variableInfo.GetVariableCategoryCount(i); j++)
                                {
                                    string levelLabel = string.Empty;
                                    double levelValue = 0.0d;
                                    if (valuesFile.Query(i, j, ref levelLabel, ref levelValue) == true)
                                    {
                                        // For the variable shown in the categories grid, the
                                        // import writes to the cells. CellValueChanged then
                                        // updates the model, so the grid and the model stay in
                                        // step, and continue skips the direct writes. If the grid
                                        // is empty, for example when several rows are selected,
                                        // the model is written directly instead.
                                        if (gridCategories.RowCount >= 1)
                                        {
                                            if (i == gridVariables.CurrentCellAddress.Y)
                                            {
                                                gridCategories[0, j].Value = levelLabel;

                                                // set level value (only for categorical variables)
                                                if (_variableInfo.GetVariableType(i) == MbcVariableType.Independent)
                                                {
                                                    gridCategories[1, j].Value = levelValue;
                                                }

                                                continue;
                                            }
                                        }
                                        _variableInfo.SetVariableCategoryLabel(i, j, levelLabel);

                                        if (_variableInfo.GetVariableType(i) == MbcVariableType.Independent)
                                        {
                                            _variableInfo.SetVariableCategoryValue(i, j, levelValue);
                                        }
                                    }
                                }
                            }
                            if (i == gridVariables.CurrentCellAddress.Y)
                            {
                                gridCategories.CurrentCell = null;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Import Category Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Copies the labels of the shown categories as lines joined by "\n", the same way the
        /// variable labels are copied.
        /// </summary>
        private void CategoryCell_CopyCatLabels_Click(object sender, EventArgs e)
        {
            if (gridCategories.RowCount <= 0)
            {
                return;
            }

            string[] labels = new string[gridCategories.RowCount];
            for (int i = 0; i < gridCategories.RowCount; i++)
            {
                labels[i] = (string)gridCategories[0, i].Value;
            }

            Clipboard.SetText(string.Join("\n", labels), TextDataFormat.Text);
        }

        /// <summary>
        /// Pastes lines into the category labels from row 0 down. Blank lines are dropped, and
        /// extra lines are ignored.
        /// </summary>
        private void CategoryCell_PasteCatLabels_Click(object sender, EventArgs e)
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data.GetDataPresent(DataFormats.UnicodeText))
            {
                string strNames = data.GetData(DataFormats.UnicodeText) as string;
                var splitNames = strNames.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                // only allow pasting names for each category
                for (int i = 0; i < gridCategories.RowCount && i < splitNames.Length; i++)
                {
                    gridCategories[0, i].Value = splitNames[i];
                }

                gridCategories.CurrentCell = null;
            }
        }

        /// <summary>
        /// Pastes numbers into the Value column. If any line fails to parse, isValuesValid becomes
        /// true and the user is asked to go on; answering No leaves everything unchanged.
        /// </summary>
        private void CategoryCell_PasteCatValues_Click(object sender, EventArgs e)
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data.GetDataPresent(DataFormats.UnicodeText))
            {
                string strValues = data.GetData(DataFormats.UnicodeText) as string;
                var splitValues = strValues.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                bool isValuesValid = false;
                foreach (string val in splitValues)
                {
                    if (!double.TryParse(val, out double d))
                    {
                        isValuesValid = true;
                        break;
                    }
                }
                if (isValuesValid == true)
                {
                    if (MessageBox.Show("Some of the values on the clipboard are not numeric, and the "
                        + "corresponding level values will be set to zero.  Do you want to continue?", "Paste",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                }

                // only allow pasting numbers (or set them to zero) for each category
                for (int i = 0; i < gridCategories.RowCount && i < splitValues.Length; i++)
                {
                    double val;
                    // A line that fails to parse leaves val at 0. Example: "1.5", "abc" and "3"
                    // set rows 0 to 2 to 1.5, 0 and 3.
                    double.TryParse(splitValues[i], out val);
                    gridCategories[1, i].Value = val;
                }

                gridCategories.CurrentCell = null;
            }
        }
        #endregion

        #region Conditional Cells
        /// <summary>
        /// Moves the main splitter by the panel's height change. A positive change moves it up and
        /// gives the conditional panel more room. Example: a distance of 400 and a change of 150
        /// gives 250.
        /// </summary>
        private void PanelConditionalVariables_HeightChanged(object sender, int iNumPixels)
        {
            splitContainerVarDep.SplitterDistance -= iNumPixels;
        }

        /// <summary>
        /// Rebuilds the conditional choices for the selected dependent variable. The selector is
        /// enabled and cleared first, so with no selection it is left empty and disabled.
        /// </summary>
        private void Variable1_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewConditionalVariables.Enabled = lbVariable1.SelectedIndex > -1;
            viewConditionalVariables.Clear(viewConditionalVariables.Enabled);

            if (lbVariable1.SelectedIndex == -1)
            {
                return;
            }

            // This check comes after the clear, so a call during loading still empties the
            // selector.
            if (_loading == true)
            {
                return;
            }

            var selectedItem = (IndexedListBoxItem)lbVariable1.SelectedItem;
            int iSelVar = selectedItem.Index;

            for (int i = 0; i < _variableInfo.VariableCount; i++)
            {
                // do not include target variable nor continuous variables in list
                if (iSelVar != i && _variableInfo.GetVariableType(i) != MbcVariableType.IndependentContinuous)
                {
                    // Each choice lists every category label of that variable, so the indexes of
                    // the selection match the model's category indexes.
                    string[] categories =
                        _variableInfo.GetVariableCategoryLabels(i).ToArray();

                    viewConditionalVariables.AddVariable(i, _variableInfo.GetVariableLabel(i), categories);
                }
            }

            if (_variableInfo.DoesDependencyExist(iSelVar))
            {
                int iVar = 0;
                int[] categories = null;
                _variableInfo.GetDependency(iSelVar, ref iVar, ref categories);

                // The model stores the chosen categories as indexes, but the selector takes one
                // flag per category. Example: a condition variable with 4 categories and stored
                // indexes [0,2] gives [true,false,true,false].
                bool[] selCategories = new bool[_variableInfo.GetVariableCategoryCount(iVar)];
                foreach (int i in categories)
                {
                    selCategories[i] = true;
                }

                viewConditionalVariables.SetSelectedVariable(iVar, selCategories);
            }
            else
            {
                // When there is no dependency, -1 and an empty array are passed as the selection.
                viewConditionalVariables.SetSelectedVariable(-1, Array.Empty<bool>());
            }
        }

        /// <summary>
        /// Writes the selector's choice back as the dependency of the selected dependent variable.
        /// The cast needs lbVariable1 to have a selection, and the selector is enabled only when it
        /// does.
        /// </summary>
        private void ConditionalVariables_SelectionChanged(object sender, EventArgs e)
        {
            int iSelVar = ((IndexedListBoxItem)lbVariable1.SelectedItem).Index;

            int iVar = 0;
            bool[] categories = null;
            viewConditionalVariables.GetSelectedVariable(ref iVar, ref categories);

            // remove dependency if variable is set to -1
            if (iVar == -1)
            {
                _variableInfo.RemoveDependency(iSelVar);
            }
            else
            {
                // Turns the category flags back into indexes. Example: [false,true,true] gives
                // [1,2].
                List<int> selCategories = new List<int>();
                for (int i = 0; i < categories.Length; i++)
                {
                    if (categories[i] == true)
                    {
                        selCategories.Add(i);
                    }
                }
                _variableInfo.SetDependency(iSelVar, iVar, selCategories.ToArray());
            }
        }
        #endregion
    }
}
