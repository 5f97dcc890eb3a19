/*
 * Shows an IModel's variable specs as an editable spread grid and writes user edits back to that
 * model. Each row holds a hidden spec index, an independent-variable combo, a coding combo, and
 * one checkbox per category of the dependent variable that is not switched off. Initialize
 * subscribes to model and variable-info events, fills the combos, builds the category columns and
 * then calls LoadModel, which rebuilds every row from the model. Cell edits call the model's
 * SetVariableSpec* methods while _preventReload suppresses the ModelChanged reload. Toolbar and
 * menu actions change the model and then redraw the whole grid through LoadModel. A grouped spec
 * appears as consecutive locked rows that share one spec index and a link control.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.WinForms.Application;
using BRASATEC.Extensions.Core;

#endregion

namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
    /// <summary>
    /// User control placed on a form; it has no use until Initialize has been called, because every
    /// handler reads _model and _variableInfo.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SubModelGrid : UserControl
    {
        #region Constants

        /// <summary>
        /// Holds the spec index for each row. The sheet setup hides this column, and SpecIndices
        /// reads it back to map rows to specs.
        /// </summary>
        private const int IndexColumn    = 0;
        private const int VariableColumn = 1;
        private const int CodingColumn   = 2;
        /// <summary>
        /// Category checkbox columns start here, so the column for compacted category position k is
        /// FirstCategoryColumn + k. CategoryColumnCount subtracts the literal 3, which must stay
        /// equal to this value.
        /// </summary>
        private const int FirstCategoryColumn = 3;

        #endregion
        #region Fields

        /// <summary>
        /// Plain text cell type used for the locked variable and coding cells of group rows.
        /// </summary>
        private readonly GeneralCellType      _cellText                = new GeneralCellType();
        /// <summary>
        /// Regular coding choices. Cell values hold the description text, which the edit handler
        /// turns back into the enum with FromDescription.
        /// </summary>
        private readonly ComboBoxCellType     _cellCoding              = new ComboBoxCellType();
        private readonly ComboBoxCellType     _cellUserSpecifiedCoding = new ComboBoxCellType();
        /// <summary>
        /// One combo instance is shared by the whole variable column and by every normal row, so
        /// replacing its Items in LoadIndependentVariables updates all of them at once.
        /// </summary>
        private readonly ComboBoxCellType     _cellVariables           = new ComboBoxCellType();

        /// <summary>
        /// Maps a compacted column position to a category index of the dependent variable, skipping
        /// off-state categories. For example, with categories 0, 1 and 2 where 1 is off, the map is
        /// {0→0, 1→2}, so the checkbox in column 4 stands for category 2.
        /// </summary>
        private readonly Dictionary<int, int> _categoryColumnIndexLookup = new Dictionary<int, int>();

        /// <summary>
        /// Labels of all variables, including the dependent one, indexed by variable index.
        /// LoadModel uses this list to turn a variable index into display text, and the edit
        /// handler uses IndexOf to turn the text back, so duplicate labels resolve to the first
        /// match.
        /// </summary>
        private readonly List<string> _variableLabels = new List<string>();

        private IModel       _model;
        private IVariableInfo _variableInfo;

        private IWinFormsApplicationSettings _appSettings;

        /// <summary>
        /// Set to true while a cell edit or checkbox click is being written to the model.
        /// Model_ModelChanged then skips LoadModel, which would otherwise rebuild every row in the
        /// middle of the user's edit.
        /// </summary>
        private bool _preventReload;

        #endregion
        #region Constructors and Destructor

        /// <summary>
        /// The combo item lists are set once here; the sheet's columns and category layout are only
        /// built later, in Initialize.
        /// </summary>
        public SubModelGrid()
        {
            this.InitializeComponent();

            this.sheetModel.GrayAreaBackColor = SystemColors.AppWorkspace;

            // Limits the variable drop-down to 20 visible entries before it scrolls.
            this._cellVariables.MaxDrop = 20;

            this._cellCoding.Items = new[]
                                     {
                                         AttributeCodingMethod.PartWorth.ToDescription(),
                                         AttributeCodingMethod.Linear.ToDescription(),
                                         AttributeCodingMethod.LogLinear.ToDescription(),
                                         AttributeCodingMethod.None.ToDescription()
                                     };

            // Rows whose coding is Continuous get this shorter list instead of the
            // regular codings.
            this._cellUserSpecifiedCoding.Items = new[]
                                                  {
                                                      AttributeCodingMethod.Continuous.ToDescription(),
                                                      AttributeCodingMethod.None.ToDescription()
                                                  };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
        #region Events

        private event Action<IModel> EventBuildPreview;
        public  event Action<IModel>   BuildPreview
        {
            add
            {
                // Skips a handler that is already subscribed, so adding the same delegate twice
                // still raises it only once. Remove uses the normal delegate semantics.
                if (this.EventBuildPreview == null || !this.EventBuildPreview.GetInvocationList().Contains(value))
                {
                    this.EventBuildPreview += value;
                }
            }
            remove { this.EventBuildPreview -= value; }
        }

        private event Action<IModel> EventExportBuild;
        public  event Action<IModel>   ExportBuild
        {
            add
            {
                // Same duplicate guard as BuildPreview: a handler already present in the
                // invocation list is not added again.
                if (this.EventExportBuild == null || !this.EventExportBuild.GetInvocationList().Contains(value))
                {
                    this.EventExportBuild += value;
                }
            }
            remove { this.EventExportBuild -= value; }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Number of category checkbox columns. After LoadDependentCategories this equals the size
        /// of _categoryColumnIndexLookup. In the null-model path of Initialize, the 4 columns give
        /// a count of 1.
        /// </summary>
        private int CategoryColumnCount
        {
            get { return this.sheetModel.ColumnCount - 3; }
        }

        /// <summary>
        /// One entry per row, in row order, so the array has RowCount entries. All rows of a group
        /// share one spec index. The whole sheet is rescanned on every read.
        /// </summary>
        private int[] SpecIndices
        {
            get
            {
                List<int> indices = new List<int>();
                for (int r = 0; r < this.sheetModel.RowCount; r++)
                {
                    indices.Add((int)this.sheetModel.Cells[r, IndexColumn].Value);
                }

                return indices.ToArray();
            }
        }

        /// <summary>
        /// Union of all selection ranges as distinct row numbers in ascending order. For example,
        /// selections covering rows 2–3 and 3–5 give [2, 3, 4, 5].
        /// </summary>
        private int[] SelectedRows
        {
            get
            {
                HashSet<int> rows = new HashSet<int>();
                foreach (FarPoint.Win.Spread.Model.CellRange selected in this.sheetModel.GetSelections())
                {
                    for (int i = 0; i < selected.RowCount; i++)
                    {
                        rows.Add(selected.Row + i);
                    }
                }

                return rows.OrderBy(x => x).ToArray();
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Call order matters. The labels must be cached before LoadModel indexes them, and the
        /// category lookup must be built before the blank-spec code below reads entry 0. A null
        /// model only resets the sheet to an empty 4-column layout, subscribes to nothing and
        /// leaves _model unset.
        /// </summary>
        public void Initialize(IModel model, IVariableInfo varinfo, IWinFormsApplicationSettings appsettings)
        {
            this._appSettings = appsettings;

            // Initialize an empty grid
            if (model == null)
            {
                this.sheetModel.ColumnCount = 4;
                this.sheetModel.ColumnHeader.Cells.Get(1, FirstCategoryColumn).Value = string.Empty;
                this.sheetModel.RowCount = 0;
                return;
            }

            // We are operating on the real model
            this._model = model;
            this._model.ModelChanged += this.Model_ModelChanged;

            // Attach to the variable info to see if changes are made outside
            // of this class - need to know because we need to redraw the model if
            // this happens
            this._variableInfo = varinfo;
            this._variableInfo.VariableOffstateChanged += this.VariableOffstateChanged;
            this._variableInfo.VariableTypeChanged     += this.VariableTypeChanged;
            this._variableInfo.VariableLabelChanged += this.VariableChanged;
            // Cached here; VariableChanged rebuilds this list along with the combo items.
            this.LoadVariableLabels();

            this.LoadIndependentVariables();
            this.LoadDependentCategories();

            // A model with no specs gets one blank spec so the user has a row to fill in. When the
            // dependent variable has exactly one active category, that category is preselected,
            // because there is nothing else to choose.
            if (this._model.NumVariableSpecs == 0)
            {
                this._model.AddVariableSpec(1);
                if (this.CategoryColumnCount == 1)
                {
                    this._model.SetVariableSpecCategories(0, new[] { this._categoryColumnIndexLookup[0] });
                }
            }

            this.LoadModel();
        }

        /// <summary>
        /// The variable combo lists only variables whose type is not Dependent, in variable order.
        /// Existing rows are not reloaded, so a cell may still show a label that is no longer
        /// offered.
        /// </summary>
        private void LoadIndependentVariables()
        {
            List<string> vars = new List<string>();
            for (int i = 0; i < this._variableInfo.VariableCount; i++)
            {
                if (this._variableInfo.GetVariableType(i) != MbcVariableType.Dependent)
                {
                    vars.Add(this._variableInfo.GetVariableLabel(i));
                }
            }

            this._cellVariables.Items        = vars.ToArray();
            this._cellVariables.Editable     = false;
            this.sheetModel.Columns[VariableColumn].CellType = this._cellVariables;
        }

        /// <summary>
        /// Rebuilds the category columns from the dependent variable's categories that are not off.
        /// The sheet is resized to 3 fixed columns plus one column per active category, and the
        /// lookup is refilled from position 0 upward.
        /// </summary>
        private void LoadDependentCategories()
        {
            this._categoryColumnIndexLookup.Clear();
            List<string> categories = new List<string>();
            int          j          = 0;
            for (int i = 0; i < this._variableInfo.GetVariableCategoryCount(this._model.DependentVariable); i++)
            {
                if (!this._variableInfo.GetVariableCategoryOffstate(this._model.DependentVariable, i))
                {
                    categories.Add(this._variableInfo.GetVariableCategoryLabel(this._model.DependentVariable, i));
                    this._categoryColumnIndexLookup[j++] = i;
                }
            }

            this.sheetModel.ColumnCount = categories.Count + FirstCategoryColumn;

            for (int i = 0; i < categories.Count; i++)
            {
                this.sheetModel.Columns[i + FirstCategoryColumn].CellType = new CheckBoxCellType();
                this.sheetModel.Columns[i + FirstCategoryColumn].HorizontalAlignment = CellHorizontalAlignment.Center;
                this.sheetModel.Columns[i + FirstCategoryColumn].VerticalAlignment = CellVerticalAlignment.Center;
                this.sheetModel.ColumnHeader.Cells.Get(1, i + FirstCategoryColumn).Value = categories[i];
                // Clamps the column width to between 100 and 150. A preferred width of 80 becomes
                // 100, and 220 becomes 150.
                this.sheetModel.Columns[i + FirstCategoryColumn].Width = Math.Max(Math.Min(this.sheetModel.Columns[i + FirstCategoryColumn].GetPreferredWidth(), 150.0f), 100.0f);
            }
            if (categories.Count > 0)
            {
                // Makes the top header cell span every category column, so the group caption
                // covers all of them.
                this.sheetModel.ColumnHeader.Cells.Get(0, FirstCategoryColumn).ColumnSpan = categories.Count;
            }

            // With two or fewer category columns, the top header row is sized from its own
            // preferred height; otherwise it is sized from data row 0. Both cases add 6 of
            // padding.
            if (categories.Count <= 2)
            {
                this.sheetModel.ColumnHeader.Rows[0].Height = this.sheetModel.ColumnHeader.Rows[0].GetPreferredHeight() + 6;
            }
            else
            {
                this.sheetModel.ColumnHeader.Rows[0].Height = this.sheetModel.GetPreferredRowHeight(0, false, false) + 6;
            }

            this.sheetModel.ColumnHeader.Rows[1].Height = this.sheetModel.ColumnHeader.Rows[1].GetPreferredHeight() + 6;
        }

        /// <summary>
        /// Rebuilds every row from the model in spec order. A plain spec takes one row; a group
        /// takes one row per member. For example, specs [single, group of 3, single] give row 0 →
        /// spec 0, rows 1–3 → spec 1 and row 4 → spec 2. Any edit state not already stored in the
        /// model is lost.
        /// </summary>
        private void LoadModel()
        {
            // Removing ControlStrip objects as well as cells is very slow
            // (it scans the entire list of ControlStrips every time one is changed)
            // so just remove the rows first
            this.sheetModel.RowCount = 0;
            this.sheetModel.ClearControls();

            // Reading NumVariableSpecs once means the loop runs over the spec count taken at the
            // start of the rebuild.
            int nvar       = this._model.NumVariableSpecs;
            this.sheetModel.RowCount = 0;
            int              currentRow = 0;
            for (int i = 0; i < nvar; i++)
            {
                if (!this._model.IsGroup(i))
                {
                    int               var    = -1;
                    AttributeCodingMethod coding = AttributeCodingMethod.Linear;
                    int[]                categoryIndices = null;
                    this._model.GetVariableSpec(i, ref var, ref coding, ref categoryIndices);

                    this.sheetModel.RowCount++;
                    this.SetNormalStyle(currentRow, i, coding == AttributeCodingMethod.Continuous);
                    this.sheetModel.Cells[currentRow, IndexColumn].Value    = i;
                    // A variable index of -1 marks a blank spec, so its variable cell is left
                    // empty.
                    if (var != -1)
                    {
                        this.sheetModel.Cells[currentRow, VariableColumn].Value = this._variableLabels[var];
                    }

                    this.sheetModel.Cells[currentRow, CodingColumn].Value = coding.ToDescription();
                    foreach (KeyValuePair<int, int> kvp in this._categoryColumnIndexLookup)
                    {
                        // Every category column of a plain row is written as true or false,
                        // depending on whether that spec's category list contains the mapped
                        // category index.
                        this.sheetModel.Cells[currentRow, FirstCategoryColumn + kvp.Key].Value = categoryIndices.Contains(kvp.Value);
                    }

                    currentRow++;
                }
                else // group of variables
                {
                    string               groupName             = string.Empty;
                    int[]                variables             = null;
                    AttributeCodingMethod coding                = AttributeCodingMethod.Linear;
                    int[]                groupCategoryIndices = null;
                    this._model.GetVariableSpec(i, ref groupName, ref variables, ref coding, ref groupCategoryIndices);

                    // Group members each carry exactly one category, groupCategoryIndices[j]. Only
                    // the matching cell is set to true; the other cells are left without a value,
                    // which GridModel_ButtonClicked treats as unchecked.
                    this.sheetModel.RowCount += variables.Length;
                    for (int j = 0; j < variables.Length; j++)
                    {
                        this.SetGroupStyle(currentRow + j, i, j == 0, coding == AttributeCodingMethod.Continuous);
                        this.sheetModel.Cells[currentRow + j, IndexColumn].Value    = i;
                        this.sheetModel.Cells[currentRow + j, VariableColumn].Value = this._variableLabels[variables[j]];
                        // Only the first row of a group shows the coding. SetGroupStyle clears the
                        // coding cell of the later rows.
                        if (j == 0)
                        {
                            this.sheetModel.Cells[currentRow + j, CodingColumn].Value = coding.ToDescription();
                        }

                        foreach (KeyValuePair<int, int> kvp in this._categoryColumnIndexLookup)
                        {
                            if (kvp.Value == groupCategoryIndices[j])
                            {
                                this.sheetModel.Cells[currentRow + j, FirstCategoryColumn + kvp.Key].Value = true;
                            }
                        }
                    }

                    // Adds a link control over the group's rows, labelled with the group name.
                    // After confirmation, clicking it uncollapses the group by that name and
                    // redraws, so the members return as separate specs.
                    FpGroupLink.AddLink(this.sheetModel,
                                        currentRow,
                                        currentRow + variables.Length - 1,
                                        groupName,
                                        (sender, e) =>
                                        {
                                            if (MessageBox.Show(
                                                "Are you sure you want to remove this variable group?",
                                                "Remove variable group",
                                                MessageBoxButtons.YesNo,
                                                MessageBoxIcon.Question) == DialogResult.Yes)
                                            {
                                                FpGroupLink link = (FpGroupLink)sender;
                                                this._model.UncollapseVariables(link.Text);
                                                this.sheetModel.RemoveControl(link);
                                                this.LoadModel();
                                            }
                                        });

                    // Moves past all rows of the group, so the next spec starts right after its
                    // last member.
                    currentRow += variables.Length;
                }
            }
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// Any model change triggers a full redraw, except while this control is writing an edit to
        /// the model itself.
        /// </summary>
        private void Model_ModelChanged(object sender, EventArgs e)
        {
            if (!this._preventReload)
            {
                this.LoadModel();
            }
        }

        /// <summary>
        /// A type change can move a variable into or out of the independent list, so only the combo
        /// items are refreshed. Existing rows keep their values.
        /// </summary>
        private void VariableTypeChanged(int iVariable, MbcVariableType enumType)
        {
            this.LoadIndependentVariables();
        }

        /// <summary>
        /// The label cache is rebuilt before the combo so that both hold the new labels.
        /// </summary>
        private void VariableChanged(object sender, EventArgs e)
        {
            this.LoadVariableLabels();
            this.LoadIndependentVariables();
        }

        private void LoadVariableLabels()
        {
            this._variableLabels.Clear();
            for (int i = 0; i < this._variableInfo.VariableCount; i++)
            {
                this._variableLabels.Add(this._variableInfo.GetVariableLabel(i));
            }
        }

        private void VariableOffstateChanged(int iVariable, int iCategory, bool bOffstate)
        {
            if (this._model == null)
            {
                return;
            }

            // Only an off-state change on the dependent variable changes the column layout. The
            // columns are rebuilt first, because LoadModel reads the new lookup when it fills the
            // checkboxes.
            if (iVariable == this._model.DependentVariable)
            {
                this.LoadDependentCategories();
                this.LoadModel();
            }
        }

        /// <summary>
        /// Writes a single cell change to the model, using the spec index read from the hidden
        /// column of the edited row. On a plain row, choosing a continuous independent variable
        /// forces Continuous coding. Choosing any other variable while the row still shows
        /// Continuous resets both the model and the cell to Linear. The row is then restyled so the
        /// coding combo offers the matching list.
        /// </summary>
        private void GridModel_EditChange(object sender, EditorNotifyEventArgs e)
        {
            // Add a blank row for the user so they can add more variables
            if (this._model.NumVariableSpecs == 0)
            {
                this._model.AddVariableSpec(1);
            }

            try
            {
                this._preventReload = true;
                int var = (int)this.sheetModel.Cells[e.Row, IndexColumn].Value;

                if (!this._model.IsGroup(var))
                {
                    switch (e.Column)
                    {
                        case VariableColumn:
                            int index = this._variableLabels.IndexOf((string)this.sheetModel.Cells[e.Row, VariableColumn].Value);
                            // The variable index comes from the label's position in
                            // _variableLabels, which covers all variables, so it lines up with the
                            // indices that _variableInfo uses.
                            if (this._variableInfo.GetVariableType(index) == MbcVariableType.IndependentContinuous)
                            {
                                this._model.SetVariableSpecVariable(var, index, AttributeCodingMethod.Continuous);
                            }
                            else
                            {
                                this._model.SetVariableSpecVariable(var, index);

                                //Make sure model is not still coded with UserContinuous
                                if (((string)this.sheetModel.Cells[e.Row, CodingColumn].Value).FromDescription<AttributeCodingMethod>() == AttributeCodingMethod.Continuous)
                                {
                                    this._model.SetVariableSpecCoding(var, AttributeCodingMethod.Linear);
                                    this.sheetModel.Cells[e.Row, CodingColumn].Value = AttributeCodingMethod.Linear.ToDescription();
                                }
                            }
                            break;

                        case CodingColumn:
                            AttributeCodingMethod selection = ((string)this.sheetModel.Cells[e.Row, CodingColumn].Value).FromDescription<AttributeCodingMethod>();
                            this._model.SetVariableSpecCoding(var, selection);
                            break;
                    }

                    this.SetNormalStyle(e.Row, var, this._model.GetVariableSpecCoding(var) == AttributeCodingMethod.Continuous);
                }
                else if (e.Column == CodingColumn)
                {
                    AttributeCodingMethod selection = ((string)this.sheetModel.Cells[e.Row, CodingColumn].Value).FromDescription<AttributeCodingMethod>();
                    if (this._model.CanChangeCollapsedCoding(this._variableInfo, var, selection))
                    {
                        this._model.SetVariableSpecCoding(var, selection);
                    }
                    else
                    {
                        MessageBox.Show(string.Format("The coding cannot be changed to '{0}' because the variables cannot be grouped under that coding.", selection.ToDescription()),
                                        "Cannot change coding",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Asterisk);
                        this.sheetModel.Cells[e.Row, CodingColumn].Value = this._model.GetVariableSpecCoding(var).ToDescription();
                    }
                }
            }
            finally
            {
                // Cleared in finally, so a failed model call cannot leave ModelChanged reloads
                // switched off for good.
                this._preventReload = false;
            }
        }

        private void GridModel_ButtonClicked(object sender, EditorNotifyEventArgs e)
        {
            // Clicks outside the category columns are ignored; only the checkbox columns change a
            // spec's categories.
            if (e.Column >= FirstCategoryColumn)
            {
                this.GridModel_ButtonClicked(e.Row);
            }
        }

        /// <summary>
        /// Replaces the spec's whole category set with the categories whose cells are checked in
        /// this row, mapped through the lookup. Cells without a value count as unchecked. A
        /// negative spec index marks a blank row and changes nothing.
        /// </summary>
        private void GridModel_ButtonClicked(int row)
        {
            try
            {
                this._preventReload = true;
                int var = (int)this.sheetModel.Cells[row, IndexColumn].Value;
                if (var < 0)
                {
                    return; // blank row
                }

                List<int> selected = new List<int>();
                foreach (int kvp in this._categoryColumnIndexLookup.Keys)
                {
                    if (this.sheetModel.Cells[row, FirstCategoryColumn + kvp].Value != null)
                    {
                        if ((bool)this.sheetModel.Cells[row, FirstCategoryColumn + kvp].Value)
                        {
                            selected.Add(this._categoryColumnIndexLookup[kvp]);
                        }
                    }
                }

                this._model.SetVariableSpecCategories(var, selected.ToArray());
            }
            finally
            {
                this._preventReload = false;
            }
        }

        private void GridModel_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Insert and Ctrl+C run the same copy as the toolbar button; the grid's own
            // AutoClipboard is turned off in the sheet setup.
            if ((e.Control && e.KeyCode == Keys.Insert) || (e.Control && e.KeyCode == Keys.C))
            {
                this.CopyModelButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Appends one blank spec and its row without a full reload. The new spec is last, so its
        /// index is NumVariableSpecs - 1 after the add. The cell shows Linear, and with a single
        /// category that category is checked in both the cell and the model.
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            this.sheetModel.RowCount++;
            int row = this.sheetModel.RowCount - 1;
            this._model.AddVariableSpec(1);
            int var = this._model.NumVariableSpecs - 1;
            this.SetNormalStyle(row, var, false);
            this.sheetModel.Cells[row, IndexColumn].Value = var;
            this.sheetModel.Cells[row, CodingColumn].Value = AttributeCodingMethod.Linear.ToDescription();
            if (this.CategoryColumnCount == 1)
            {
                this.sheetModel.Cells[row, FirstCategoryColumn].Value = true;
                this._model.SetVariableSpecCategories(var, new[] { this._categoryColumnIndexLookup[0] });
            }

            // Move selection marker down to new row
            this.SetActiveRow(new[] { var });
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            // needs to remove rows in reverse order
            // because model restructures itself after
            // each row

            List<int> selectedRows = this.SelectedRows.ToList();
            if (selectedRows.Count == 0)
            {
                return;
            }

            if (MessageBox.Show(
                "Are you sure you want to remove the selected row(s)?",
                "Remove Rows",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // Selected rows become distinct spec indices, sorted from highest to lowest. Each
            // removal renumbers the specs that follow it, so removing from the top index down
            // keeps the remaining indices valid. For example, removing specs {1, 4} removes 4
            // first and then 1.
            List<int> specIndices = selectedRows.Select(r => this.SpecIndices[r]).Distinct().OrderByDescending(i => i).ToList();
            int       minRow      = specIndices.Min();

            while (specIndices.Count > 0)
            {
                this._model.RemoveVariableSpec(specIndices[0]);
                specIndices.RemoveAt(0);
            }

            this.LoadModel();
            // The smallest removed spec index is used as the row for the new active cell.
            this.sheetModel.SetActiveCell(minRow, 0, true);
            this.gridModel.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
        }

        private void RemoveAllRows_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(
                "Are you sure you want to remove all row(s)?",
                "Remove Rows",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // Every spec is removed, highest index first, for the same renumbering reason as
            // single-row removal; the grid is then redrawn once.
            List<int> specIndices = this.SpecIndices.Distinct().OrderByDescending(i => i).ToList();

            while (specIndices.Count > 0)
            {
                this._model.RemoveVariableSpec(specIndices[0]);
                specIndices.RemoveAt(0);
            }

            this.LoadModel();
        }

        private void RemoveEmptyRows_Click(object sender, EventArgs e)
        {
            this._model.RemoveEmptyVariableSpecs();
            this.LoadModel();
        }

        private void UpButton_Click(object sender, EventArgs e)
        {
            int nSelected = this.SelectedRows.Count();
            if (nSelected == 0)
            {
                return;
            }

            int[] indices = this.SelectedRows.Select(r => this.SpecIndices[r]).Distinct().OrderBy(x => x).ToArray();
            // Nothing moves when a selected spec is already at the top, or when every spec is
            // selected.
            if ((indices.Min() == 0) || (this._model.NumVariableSpecs == indices.Length))
            {
                return;
            }

            bool moved = false;
            // Swapping in ascending order moves a block as one unit. For example, [2, 3] swaps 2↔1
            // and then 3↔2, so the block ends at [1, 2].
            foreach (int t in indices)
            {
                moved |= this._model.SwapVariableSpec(t, t - 1);
            }

            if (moved)
            {
                // Reload the display
                this.LoadModel();
                // After the reload, the moved specs are reselected at their new indices, one lower
                // than before.
                this.SetRowSelection(indices.Select(x => x - 1));
            }
        }

        private void DownButton_Click(object sender, EventArgs e)
        {
            int nSelected = this.SelectedRows.Count();
            if (nSelected == 0)
            {
                return;
            }

            int[] indices = this.SelectedRows.Select(r => this.SpecIndices[r]).Distinct().OrderByDescending(x => x).ToArray();
            // Nothing moves when a selected spec is already last, or when every spec is selected.
            if ((indices.Max() == (this._model.NumVariableSpecs - 1)) || (this._model.NumVariableSpecs == indices.Length))
            {
                return;
            }

            bool moved = false;
            // Descending order mirrors the up case. With 5 specs, [3, 2] swaps 3↔4 and then 2↔3,
            // leaving the block at [3, 4].
            foreach (int t in indices)
            {
                moved |= this._model.SwapVariableSpec(t, t + 1);
            }

            if (moved)
            {
                // Reload the display
                this.LoadModel();
                this.SetRowSelection(indices.Select(x => x + 1));
            }
        }

        /// <summary>
        /// Rows that belong to groups are dropped, since their category cells are locked. Each
        /// remaining row has every category cell set to true, and GridModel_ButtonClicked then
        /// writes that row's categories to the model.
        /// </summary>
        private void CheckAllButton_Click(object sender, EventArgs e)
        {
            List<int> selectedRows = this.SelectedRows.ToList();
            // Skip groups
            selectedRows.RemoveAll(r => this._model.IsGroup(this.SpecIndices[r]));
            if (selectedRows.Count == 0)
            {
                return;
            }

            foreach (int row in selectedRows)
            {
                for (int j = FirstCategoryColumn; j < this.sheetModel.ColumnCount; j++)
                {
                    this.sheetModel.Cells[row, j].Value = true;
                }

                this.GridModel_ButtonClicked(row);
            }
        }

        /// <summary>
        /// Same as check-all but sets every category cell to false, so each non-group selected row
        /// ends with an empty category set in the model.
        /// </summary>
        private void UncheckAllButton_Click(object sender, EventArgs e)
        {
            List<int> selectedRows = this.SelectedRows.ToList();
            // Skip groups
            selectedRows.RemoveAll(r => this._model.IsGroup(this.SpecIndices[r]));
            if (selectedRows.Count == 0)
            {
                return;
            }

            foreach (int row in selectedRows)
            {
                for (int j = FirstCategoryColumn; j < this.sheetModel.ColumnCount; j++)
                {
                    this.sheetModel.Cells[row, j].Value = false;
                }

                this.GridModel_ButtonClicked(row);
            }
        }

        private void CopyModelButton_Click(object sender, EventArgs e)
        {
            // Copies the selected rows, or every row when nothing is selected.
            int[]         selectedRows = this.SelectedRows.Any() ? this.SelectedRows : Enumerable.Range(0, this.sheetModel.RowCount).ToArray();
            StringBuilder text         = new StringBuilder();
            foreach (int i in selectedRows)
            {
                // Each line is tab separated: a 1-based row number, the variable text, the coding
                // text, then each category cell's value in column order. Group members after the
                // first have an empty coding, and unset group cells print as empty.
                text.Append($"{i + 1}\t{this.sheetModel.Cells[i, VariableColumn].Value}\t{this.sheetModel.Cells[i, CodingColumn].Value}");
                foreach (KeyValuePair<int, int> kvp in this._categoryColumnIndexLookup)
                {
                    text.Append($"\t{this.sheetModel.Cells[i, FirstCategoryColumn + kvp.Key].Value}");
                }

                text.AppendLine();
            }

            Clipboard.SetText(text.ToString());
        }

        /// <summary>
        /// The grid is redrawn only when the grouping dialog returns OK, because the dialog changes
        /// the model directly.
        /// </summary>
        private void CollapseButton_Click(object sender, EventArgs e)
        {
            AddCollapsedVariableForm form = new AddCollapsedVariableForm();
            this._appSettings.FormStateManager.Attach(form);

            form.Initialize(this._variableInfo, this._model);
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                this.LoadModel();
            }
        }

        private void PreviewButton_Click(object sender, EventArgs e)
        {
            if (this.EventBuildPreview != null)
            {
                // Invoke runs the subscribed handlers on this control's UI thread and passes the
                // current model.
                this.Invoke(this.EventBuildPreview, this._model);
            }
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            if (this.EventExportBuild != null)
            {
                this.Invoke(this.EventExportBuild, this._model);
            }
        }

        private void AddAllPartWorth_Click(object sender, EventArgs e)
        {
            int[] variableindices = null;
            // With a single active category, each new spec gets that category. Otherwise the
            // category list passed in is null.
            if (this.CategoryColumnCount == 1)
            {
                variableindices = new[] { this._categoryColumnIndexLookup[0] };
            }

            // A model holding only one blank, ungrouped spec has that placeholder removed first,
            // so it does not stay in front of the added variables.
            if ((this._model.NumVariableSpecs == 1) && !this._model.IsGroup(0) && (this._model.GetVariableSpecVariable(0) == -1))
            {
                this._model.RemoveVariableSpec(0);
            }

            // Adds one spec per independent variable in variable order, without checking for specs
            // already present. Continuous variables always get Continuous coding, and dependent
            // variables are skipped.
            for (int i = 0; i < this._variableInfo.VariableCount; i++)
            {
                switch (this._variableInfo.GetVariableType(i))
                {
                    case MbcVariableType.Independent:
                        this._model.AddVariableSpec(i, AttributeCodingMethod.PartWorth, variableindices);
                        break;

                    case MbcVariableType.IndependentContinuous:
                        this._model.AddVariableSpec(i, AttributeCodingMethod.Continuous, variableindices);
                        break;

                    case MbcVariableType.Dependent:
                        break;
                }
            }

            this.LoadModel();
        }

        private void AddAllLinear_Click(object sender, EventArgs e)
        {
            int[] variableindices = null;
            if (this.CategoryColumnCount == 1)
            {
                variableindices = new[] { this._categoryColumnIndexLookup[0] };
            }

            // Same blank-placeholder removal as the Part Worth version; this routine differs only
            // in giving independent variables Linear coding.
            if ((this._model.NumVariableSpecs == 1) && !this._model.IsGroup(0) && (this._model.GetVariableSpecVariable(0) == -1))
            {
                this._model.RemoveVariableSpec(0);
            }

            for (int i = 0; i < this._variableInfo.VariableCount; i++)
            {
                switch (this._variableInfo.GetVariableType(i))
                {
                    case MbcVariableType.Independent:
                        this._model.AddVariableSpec(i, AttributeCodingMethod.Linear, variableindices);
                        break;

                    case MbcVariableType.IndependentContinuous:
                        this._model.AddVariableSpec(i, AttributeCodingMethod.Continuous, variableindices);
                        break;

                    case MbcVariableType.Dependent:
                        break;
                }
            }

            this.LoadModel();
        }

        private void PartWorth_Click(object sender, EventArgs e)
        {
            this.SetCodingOnSelection(AttributeCodingMethod.PartWorth);
        }

        private void Linear_Click(object sender, EventArgs e)
        {
            this.SetCodingOnSelection(AttributeCodingMethod.Linear);
        }

        private void Loglinear_Click(object sender, EventArgs e)
        {
            this.SetCodingOnSelection(AttributeCodingMethod.LogLinear);
        }

        private void Excluded_Click(object sender, EventArgs e)
        {
            // Excluded corresponds to AttributeCodingMethod.None.
            this.SetCodingOnSelection(AttributeCodingMethod.None);
        }

        private void SetCodingOnSelection(AttributeCodingMethod coding)
        {
            if (!this.SelectedRows.Any())
            {
                return;
            }

            // Distinct spec indices mean a group is updated once even when several of its rows are
            // selected. The grid is redrawn once, after all specs have been changed.
            foreach (int specIndex in this.SelectedRows.Select(r => this.SpecIndices[r]).Distinct())
            {
                // None (the Excluded menu) applies to every selected spec. Any other coding
                // silently skips continuous variables, groups whose first variable is continuous,
                // and groups the model says cannot take that coding.
                if (coding != AttributeCodingMethod.None)
                {
                    if (this._model.IsGroup(specIndex))
                    {
                        int[] variables = this._model.GetVariableSpecVariables(specIndex);
                        if (variables.Length > 0 && this._variableInfo.GetVariableType(variables[0]) == MbcVariableType.IndependentContinuous)
                        {
                            continue;
                        }

                        if (!this._model.CanChangeCollapsedCoding(this._variableInfo, specIndex, coding))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        int variable = this._model.GetVariableSpecVariable(specIndex);
                        if (variable != -1 && this._variableInfo.GetVariableType(variable) == MbcVariableType.IndependentContinuous)
                        {
                            continue;
                        }
                    }
                }

                this._model.SetVariableSpecCoding(specIndex, coding);
            }

            this.LoadModel();
        }

        private void SetNormalStyle(int row, int group, bool bContinuous)
        {
            // Rows alternate in colour by spec index: odd specs get Azure, even specs get the
            // window colour. All rows of a group therefore share one colour.
            this.sheetModel.Rows[row].BackColor = group % 2 == 1 ? Color.Azure : SystemColors.Window;

            this.sheetModel.Cells[row, VariableColumn].CellType      = this._cellVariables;
            this.sheetModel.Cells[row, VariableColumn].HorizontalAlignment = CellHorizontalAlignment.Left;
            this.sheetModel.Cells[row, VariableColumn].VerticalAlignment   = CellVerticalAlignment.Center;
            this.sheetModel.Cells[row, VariableColumn].Locked               = false;

            this.sheetModel.Cells[row, CodingColumn].HorizontalAlignment = CellHorizontalAlignment.Left;
            this.sheetModel.Cells[row, CodingColumn].VerticalAlignment   = CellVerticalAlignment.Center;
            this.sheetModel.Cells[row, CodingColumn].Locked               = false;

            // Continuous rows get the short coding list (Continuous or None), and all other rows
            // get the regular list, so the coding shown always belongs to the offered choices.
            if (bContinuous)
            {
                this.sheetModel.Cells[row, CodingColumn].CellType = this._cellUserSpecifiedCoding; 
            }
            else
            {
                this.sheetModel.Cells[row, CodingColumn].CellType = this._cellCoding;
            }

            for (int j = FirstCategoryColumn; j < this.sheetModel.ColumnCount; j++)
            {
                this.sheetModel.Cells[row, j].Locked = false;
            }
        }

        /// <summary>
        /// Locks the variable and category cells of group rows, shows the variable as plain text,
        /// and leaves the coding editable only on the first row of the group. The later rows have
        /// their coding cleared and locked, so GridModel_EditChange only ever sees coding edits on
        /// a group's first row.
        /// </summary>
        private void SetGroupStyle(int row, int group, bool bFirst, bool bContinuous)
        {
            this.sheetModel.Rows[row].BackColor = group % 2 == 1 ? Color.Azure : SystemColors.Window;

            this.sheetModel.Cells[row, VariableColumn].CellType      = this._cellText;
            this.sheetModel.Cells[row, VariableColumn].HorizontalAlignment = CellHorizontalAlignment.Left;
            this.sheetModel.Cells[row, VariableColumn].VerticalAlignment   = CellVerticalAlignment.Center;
            this.sheetModel.Cells[row, VariableColumn].Locked               = true;

            if (bFirst)
            {
                this.sheetModel.Cells[row, CodingColumn].HorizontalAlignment = CellHorizontalAlignment.Left;
                this.sheetModel.Cells[row, CodingColumn].VerticalAlignment   = CellVerticalAlignment.Center;
                this.sheetModel.Cells[row, CodingColumn].Locked               = false;
                if (bContinuous)
                {
                    this.sheetModel.Cells[row, CodingColumn].CellType = this._cellUserSpecifiedCoding;
                }
                else
                {
                    this.sheetModel.Cells[row, CodingColumn].CellType = this._cellCoding;
                }
            }
            else
            {
                this.sheetModel.Cells[row, CodingColumn].CellType          = this._cellText;
                this.sheetModel.Cells[row, CodingColumn].Value             = string.Empty;
                this.sheetModel.Cells[row, CodingColumn].HorizontalAlignment = CellHorizontalAlignment.Left;
                this.sheetModel.Cells[row, CodingColumn].VerticalAlignment   = CellVerticalAlignment.Center;
                this.sheetModel.Cells[row, CodingColumn].Locked               = true;
            }

            for (int j = FirstCategoryColumn; j < this.sheetModel.ColumnCount; j++)
            {
                this.sheetModel.Cells[row, j].Locked = true;
            }
        }

        private void SetRowSelection(IEnumerable<int> varspecs)
        {
            // Finds every row whose spec index is in varspecs. It activates the first of those
            // rows and selects rows.Count rows from there, across every column. The selection
            // covers the right rows only when they form one contiguous block, as the moved specs
            // in the up and down actions do.
            List<int> rows = this.SpecIndices.Select((s, i) => new { Index = i, Value = s }).Where(s => varspecs.Contains(s.Value)).Select(s => s.Index).ToList();
            this.sheetModel.SetActiveCell(rows.Min(), 0, true);
            this.gridModel.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
            this.sheetModel.AddSelection(rows.Min(), -1, rows.Count, this.sheetModel.ColumnCount);
        }

        private void SetActiveRow(IEnumerable<int> varspecs)
        {
            // Moves the active cell to the first row of the given specs and scrolls it into view,
            // without changing the selection.
            List<int> rows = this.SpecIndices.Select((s, i) => new { Index = i, Value = s }).Where(s => varspecs.Contains(s.Value)).Select(s => s.Index).ToList();
            this.sheetModel.SetActiveCell(rows.Min(), 0, true);
            this.gridModel.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
        }

        #endregion
        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Spread control hosting sheetModel. Its cell events are wired to the edit, button and key
        /// handlers during setup.
        /// </summary>
        private FarPoint.Win.Spread.RalraNo gridModel;
        /// <summary>
        /// The single sheet that every method here reads and writes rows on.
        /// </summary>
        private FarPoint.Win.Spread.SheetView sheetModel;
        private System.Windows.Forms.Label lblNote;
        /// <summary>
        /// Context menu of the grid. Its entries apply a coding to all selected rows through
        /// SetCodingOnSelection.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip menuCoding;
        private System.Windows.Forms.ToolStripMenuItem menuPartWorth;
        private System.Windows.Forms.ToolStripMenuItem menuLinear;
        private System.Windows.Forms.ToolStripMenuItem menuLoglinear;
        private System.Windows.Forms.ToolStripMenuItem menuExcluded;
        private System.Windows.Forms.ToolStrip toolStripActions;
        private System.Windows.Forms.ToolStripSplitButton tsbtAdd;
        private System.Windows.Forms.ToolStripMenuItem menuAddAllLinear;
        private System.Windows.Forms.ToolStripMenuItem menuAddAllPartWorth;
        private System.Windows.Forms.ToolStripButton tsbtCollapse;
        private System.Windows.Forms.ToolStripButton tsbtPreview;
        private System.Windows.Forms.ToolStripButton tsbtExport;
        private System.Windows.Forms.ToolStripButton tsbtUp;
        private System.Windows.Forms.ToolStripButton tsbtDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsbtCheckAll;
        private System.Windows.Forms.ToolStripButton tsbtUncheckAll;
        private System.Windows.Forms.ToolStripSplitButton tsbtRemove;
        private System.Windows.Forms.ToolStripMenuItem menuItemRemoveAllRows;
        private System.Windows.Forms.ToolStripMenuItem menuItemRemoveEmptyRows;
        private System.Windows.Forms.TableLayoutPanel table;
        private System.Windows.Forms.ToolStripButton _copyModelButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

        /// <summary>
        /// Builds the child controls: the toolbar, the grid with its coding context menu, and the
        /// note label. It wires every button and menu item to the handlers above. The sheet starts
        /// with 4 columns, two header rows, a hidden index column and 3 frozen columns. Cell types
        /// set on columns here are overridden per cell by SetNormalStyle and SetGroupStyle once
        /// rows are loaded.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer2 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer2 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer3 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer3 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer1 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer1 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer6 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer6 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer7 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer7 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer4 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer4 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer5 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer5 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer8 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer8 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer9 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer9 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer10 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer10 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.CellType.ColumnHeaderRenderer columnHeaderRenderer11 = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
            FarPoint.Win.Spread.CellType.RowHeaderRenderer rowHeaderRenderer11 = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
            FarPoint.Win.Spread.DefaultFocusIndicatorRenderer defaultFocusIndicatorRenderer1 = new FarPoint.Win.Spread.DefaultFocusIndicatorRenderer();
            FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer1 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle1 = new FarPoint.Win.Spread.NamedStyle("HeaderDefault");
            FarPoint.Win.Spread.NamedStyle namedStyle2 = new FarPoint.Win.Spread.NamedStyle("RowHeaderDefault");
            FarPoint.Win.Spread.NamedStyle namedStyle3 = new FarPoint.Win.Spread.NamedStyle("CornerDefault");
            FarPoint.Win.Spread.CellType.CornerRenderer cornerRenderer1 = new FarPoint.Win.Spread.CellType.CornerRenderer();
            FarPoint.Win.Spread.NamedStyle namedStyle4 = new FarPoint.Win.Spread.NamedStyle("DataAreaDefault");
            FarPoint.Win.Spread.CellType.GeneralCellType generalCellType1 = new FarPoint.Win.Spread.CellType.GeneralCellType();
            FarPoint.Win.Spread.SpreadSkin spreadSkin1 = new FarPoint.Win.Spread.SpreadSkin();
            FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer2 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
            FarPoint.Win.Spread.DefaultScrollBarRenderer defaultScrollBarRenderer3 = new FarPoint.Win.Spread.DefaultScrollBarRenderer();
            FarPoint.Win.Spread.CellType.ComboBoxCellType comboBoxCellType1 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
            FarPoint.Win.Spread.CellType.ComboBoxCellType comboBoxCellType2 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
            FarPoint.Win.Spread.CellType.CheckBoxCellType checkBoxCellType1 = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubModelGrid));
            this.gridModel = new FarPoint.Win.Spread.RalraNo();
            this.menuCoding = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuPartWorth = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLinear = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLoglinear = new System.Windows.Forms.ToolStripMenuItem();
            this.menuExcluded = new System.Windows.Forms.ToolStripMenuItem();
            this.sheetModel = new FarPoint.Win.Spread.SheetView();
            this.lblNote = new System.Windows.Forms.Label();
            this.toolStripActions = new System.Windows.Forms.ToolStrip();
            this.tsbtAdd = new System.Windows.Forms.ToolStripSplitButton();
            this.menuAddAllLinear = new System.Windows.Forms.ToolStripMenuItem();
            this.menuAddAllPartWorth = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbtRemove = new System.Windows.Forms.ToolStripSplitButton();
            this.menuItemRemoveAllRows = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemRemoveEmptyRows = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbtUp = new System.Windows.Forms.ToolStripButton();
            this.tsbtDown = new System.Windows.Forms.ToolStripButton();
            this.tsbtCheckAll = new System.Windows.Forms.ToolStripButton();
            this.tsbtUncheckAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._copyModelButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtCollapse = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtPreview = new System.Windows.Forms.ToolStripButton();
            this.tsbtExport = new System.Windows.Forms.ToolStripButton();
            this.table = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.gridModel)).BeginInit();
            this.menuCoding.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sheetModel)).BeginInit();
            this.toolStripActions.SuspendLayout();
            this.table.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeaderRenderer2
            // 
            columnHeaderRenderer2.BackColor = System.Drawing.SystemColors.Control;
            columnHeaderRenderer2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeaderRenderer2.ForeColor = System.Drawing.SystemColors.ControlText;
            columnHeaderRenderer2.Name = "columnHeaderRenderer2";
            columnHeaderRenderer2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            columnHeaderRenderer2.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer2
            // 
            rowHeaderRenderer2.BackColor = System.Drawing.SystemColors.Control;
            rowHeaderRenderer2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rowHeaderRenderer2.ForeColor = System.Drawing.SystemColors.ControlText;
            rowHeaderRenderer2.Name = "rowHeaderRenderer2";
            rowHeaderRenderer2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            rowHeaderRenderer2.TextRotationAngle = 0D;
            // 
            // columnHeaderRenderer3
            // 
            columnHeaderRenderer3.Name = "columnHeaderRenderer3";
            columnHeaderRenderer3.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer3
            // 
            rowHeaderRenderer3.Name = "rowHeaderRenderer3";
            rowHeaderRenderer3.TextRotationAngle = 0D;
            // 
            // columnHeaderRenderer1
            // 
            columnHeaderRenderer1.Name = "columnHeaderRenderer1";
            columnHeaderRenderer1.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer1
            // 
            rowHeaderRenderer1.Name = "rowHeaderRenderer1";
            rowHeaderRenderer1.TextRotationAngle = 0D;
            // 
            // columnHeaderRenderer6
            // 
            columnHeaderRenderer6.BackColor = System.Drawing.SystemColors.Control;
            columnHeaderRenderer6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeaderRenderer6.ForeColor = System.Drawing.SystemColors.ControlText;
            columnHeaderRenderer6.Name = "columnHeaderRenderer6";
            columnHeaderRenderer6.RightToLeft = System.Windows.Forms.RightToLeft.No;
            columnHeaderRenderer6.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer6
            // 
            rowHeaderRenderer6.BackColor = System.Drawing.SystemColors.Control;
            rowHeaderRenderer6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rowHeaderRenderer6.ForeColor = System.Drawing.SystemColors.ControlText;
            rowHeaderRenderer6.Name = "rowHeaderRenderer6";
            rowHeaderRenderer6.RightToLeft = System.Windows.Forms.RightToLeft.No;
            rowHeaderRenderer6.TextRotationAngle = 0D;
            // 
            // columnHeaderRenderer7
            // 
            columnHeaderRenderer7.Name = "columnHeaderRenderer7";
            columnHeaderRenderer7.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer7
            // 
            rowHeaderRenderer7.Name = "rowHeaderRenderer7";
            rowHeaderRenderer7.TextRotationAngle = 0D;
            // 
            // columnHeaderRenderer4
            // 
            columnHeaderRenderer4.BackColor = System.Drawing.SystemColors.Control;
            columnHeaderRenderer4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeaderRenderer4.ForeColor = System.Drawing.SystemColors.ControlText;
            columnHeaderRenderer4.Name = "columnHeaderRenderer4";
            columnHeaderRenderer4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            columnHeaderRenderer4.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer4
            // 
            rowHeaderRenderer4.BackColor = System.Drawing.SystemColors.Control;
            rowHeaderRenderer4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rowHeaderRenderer4.ForeColor = System.Drawing.SystemColors.ControlText;
            rowHeaderRenderer4.Name = "rowHeaderRenderer4";
            rowHeaderRenderer4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            rowHeaderRenderer4.TextRotationAngle = 0D;
            // 
            // columnHeaderRenderer5
            // 
            columnHeaderRenderer5.Name = "columnHeaderRenderer5";
            columnHeaderRenderer5.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer5
            // 
            rowHeaderRenderer5.Name = "rowHeaderRenderer5";
            rowHeaderRenderer5.TextRotationAngle = 0D;
            // 
            // columnHeaderRenderer8
            // 
            columnHeaderRenderer8.BackColor = System.Drawing.SystemColors.Control;
            columnHeaderRenderer8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeaderRenderer8.ForeColor = System.Drawing.SystemColors.ControlText;
            columnHeaderRenderer8.Name = "columnHeaderRenderer8";
            columnHeaderRenderer8.RightToLeft = System.Windows.Forms.RightToLeft.No;
            columnHeaderRenderer8.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer8
            // 
            rowHeaderRenderer8.BackColor = System.Drawing.SystemColors.Control;
            rowHeaderRenderer8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rowHeaderRenderer8.ForeColor = System.Drawing.SystemColors.ControlText;
            rowHeaderRenderer8.Name = "rowHeaderRenderer8";
            rowHeaderRenderer8.RightToLeft = System.Windows.Forms.RightToLeft.No;
            rowHeaderRenderer8.TextRotationAngle = 0D;
            // 
            // columnHeaderRenderer9
            // 
            columnHeaderRenderer9.Name = "columnHeaderRenderer9";
            columnHeaderRenderer9.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer9
            // 
            rowHeaderRenderer9.Name = "rowHeaderRenderer9";
            rowHeaderRenderer9.TextRotationAngle = 0D;
            // 
            // columnHeaderRenderer10
            // 
            columnHeaderRenderer10.BackColor = System.Drawing.SystemColors.Control;
            columnHeaderRenderer10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeaderRenderer10.ForeColor = System.Drawing.SystemColors.ControlText;
            columnHeaderRenderer10.Name = "columnHeaderRenderer10";
            columnHeaderRenderer10.RightToLeft = System.Windows.Forms.RightToLeft.No;
            columnHeaderRenderer10.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer10
            // 
            rowHeaderRenderer10.BackColor = System.Drawing.SystemColors.Control;
            rowHeaderRenderer10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rowHeaderRenderer10.ForeColor = System.Drawing.SystemColors.ControlText;
            rowHeaderRenderer10.Name = "rowHeaderRenderer10";
            rowHeaderRenderer10.RightToLeft = System.Windows.Forms.RightToLeft.No;
            rowHeaderRenderer10.TextRotationAngle = 0D;
            // 
            // columnHeaderRenderer11
            // 
            columnHeaderRenderer11.Name = "columnHeaderRenderer11";
            columnHeaderRenderer11.TextRotationAngle = 0D;
            // 
            // rowHeaderRenderer11
            // 
            rowHeaderRenderer11.Name = "rowHeaderRenderer11";
            rowHeaderRenderer11.TextRotationAngle = 0D;
            // 
            // gridModel
            // 
            this.gridModel.AccessibleDescription = "gridModel, Sheet1, Row 0, Column 0, ";
            this.gridModel.AllowUserZoom = false;
            this.gridModel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridModel.AutoClipboard = false;
            this.gridModel.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.gridModel.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Always;
            this.gridModel.ContextMenuStrip = this.menuCoding;
            this.gridModel.FocusRenderer = defaultFocusIndicatorRenderer1;
            this.gridModel.HorizontalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
            this.gridModel.HorizontalScrollBar.Name = "";
            this.gridModel.HorizontalScrollBar.Renderer = defaultScrollBarRenderer1;
            this.gridModel.HorizontalScrollBar.TabIndex = 30;
            this.gridModel.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.gridModel.Location = new System.Drawing.Point(0, 0);
            this.gridModel.Margin = new System.Windows.Forms.Padding(0);
            this.gridModel.Name = "gridModel";
            namedStyle1.BackColor = System.Drawing.SystemColors.Control;
            namedStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            namedStyle1.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle1.NoteIndicatorColor = System.Drawing.Color.Red;
            namedStyle1.Renderer = columnHeaderRenderer11;
            namedStyle1.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle2.BackColor = System.Drawing.SystemColors.Control;
            namedStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            namedStyle2.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle2.NoteIndicatorColor = System.Drawing.Color.Red;
            namedStyle2.Renderer = rowHeaderRenderer11;
            namedStyle2.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle3.BackColor = System.Drawing.SystemColors.Control;
            namedStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            namedStyle3.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            namedStyle3.NoteIndicatorColor = System.Drawing.Color.Red;
            namedStyle3.Renderer = cornerRenderer1;
            namedStyle3.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            namedStyle4.BackColor = System.Drawing.SystemColors.Window;
            namedStyle4.CellType = generalCellType1;
            namedStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            namedStyle4.NoteIndicatorColor = System.Drawing.Color.Red;
            namedStyle4.Renderer = generalCellType1;
            this.gridModel.NamedStyles.AddRange(new FarPoint.Win.Spread.NamedStyle[] {
            namedStyle1,
            namedStyle2,
            namedStyle3,
            namedStyle4});
            this.gridModel.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Always;
            this.gridModel.SelectionBlockOptions = FarPoint.Win.Spread.SelectionBlockOptions.Columns;
            this.gridModel.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sheetModel});
            this.gridModel.Size = new System.Drawing.Size(800, 456);
            spreadSkin1.ColumnFooterDefaultStyle = namedStyle1;
            spreadSkin1.ColumnHeaderDefaultStyle = namedStyle1;
            spreadSkin1.CornerDefaultStyle = namedStyle3;
            spreadSkin1.DefaultStyle = namedStyle4;
            spreadSkin1.FocusRenderer = defaultFocusIndicatorRenderer1;
            spreadSkin1.Name = "CustomSkin1";
            spreadSkin1.RowHeaderDefaultStyle = namedStyle2;
            spreadSkin1.ScrollBarRenderer = defaultScrollBarRenderer2;
            spreadSkin1.SelectionRenderer = new FarPoint.Win.Spread.DefaultSelectionRenderer();
            this.gridModel.Skin = spreadSkin1;
            this.gridModel.TabIndex = 3;
            this.gridModel.VerticalScrollBar.Buttons = new FarPoint.Win.Spread.FpScrollBarButtonCollection("BackwardLineButton,ThumbTrack,ForwardLineButton");
            this.gridModel.VerticalScrollBar.Name = "";
            this.gridModel.VerticalScrollBar.Renderer = defaultScrollBarRenderer3;
            this.gridModel.VerticalScrollBar.TabIndex = 31;
            this.gridModel.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.gridModel.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.GridModel_ButtonClicked);
            this.gridModel.EditChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.GridModel_EditChange);
            this.gridModel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GridModel_KeyDown);
            this.gridModel.SetViewportLeftColumn(0, 0, 3);
            this.gridModel.SetActiveViewport(0, 0, -1);
            // 
            // menuCoding
            // 
            this.menuCoding.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuPartWorth,
            this.menuLinear,
            this.menuLoglinear,
            this.menuExcluded});
            this.menuCoding.Name = "menuCoding";
            this.menuCoding.Size = new System.Drawing.Size(239, 92);
            // 
            // menuPartWorth
            // 
            this.menuPartWorth.Name = "menuPartWorth";
            this.menuPartWorth.Size = new System.Drawing.Size(238, 22);
            this.menuPartWorth.Text = "Set selected rows to Part Worth";
            this.menuPartWorth.Click += new System.EventHandler(this.PartWorth_Click);
            // 
            // menuLinear
            // 
            this.menuLinear.Name = "menuLinear";
            this.menuLinear.Size = new System.Drawing.Size(238, 22);
            this.menuLinear.Text = "Set selected rows to Linear";
            this.menuLinear.Click += new System.EventHandler(this.Linear_Click);
            // 
            // menuLoglinear
            // 
            this.menuLoglinear.Name = "menuLoglinear";
            this.menuLoglinear.Size = new System.Drawing.Size(238, 22);
            this.menuLoglinear.Text = "Set selected rows to Log-linear";
            this.menuLoglinear.Click += new System.EventHandler(this.Loglinear_Click);
            // 
            // menuExcluded
            // 
            this.menuExcluded.Name = "menuExcluded";
            this.menuExcluded.Size = new System.Drawing.Size(238, 22);
            this.menuExcluded.Text = "Set selected rows to Excluded";
            this.menuExcluded.Click += new System.EventHandler(this.Excluded_Click);
            // 
            // sheetModel
            // 
            this.sheetModel.Reset();
            this.sheetModel.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sheetModel.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sheetModel.ColumnCount = 4;
            this.sheetModel.ColumnHeader.RowCount = 2;
            this.sheetModel.RowCount = 1;
            this.sheetModel.ActiveSkin = FarPoint.Win.Spread.DefaultSkins.Classic;
            this.sheetModel.AutoCalculation = false;
            this.sheetModel.Cells.Get(0, 1).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.sheetModel.Cells.Get(0, 1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sheetModel.Cells.Get(0, 2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.sheetModel.Cells.Get(0, 2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sheetModel.Cells.Get(0, 3).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sheetModel.Cells.Get(0, 3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sheetModel.ColumnFooter.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetModel.ColumnFooter.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sheetModel.ColumnFooter.DefaultStyle.Parent = "HeaderDefault";
            this.sheetModel.ColumnFooter.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetModel.ColumnFooterSheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sheetModel.ColumnFooterSheetCornerStyle.Parent = "HeaderDefault";
            this.sheetModel.ColumnHeader.AutoText = FarPoint.Win.Spread.HeaderAutoText.Blank;
            this.sheetModel.ColumnHeader.Cells.Get(0, 1).ColumnSpan = 2;
            this.sheetModel.ColumnHeader.Cells.Get(0, 1).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sheetModel.ColumnHeader.Cells.Get(0, 1).Value = "Select Independent Variables";
            this.sheetModel.ColumnHeader.Cells.Get(0, 1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sheetModel.ColumnHeader.Cells.Get(0, 3).Value = "Predicting Categories of Dependent Variable";
            this.sheetModel.ColumnHeader.Cells.Get(1, 1).Value = "Independent Variables";
            this.sheetModel.ColumnHeader.Cells.Get(1, 2).Value = "Coding";
            this.sheetModel.ColumnHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetModel.ColumnHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sheetModel.ColumnHeader.DefaultStyle.Parent = "HeaderDefault";
            this.sheetModel.ColumnHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetModel.ColumnHeader.Rows.Get(1).Height = 35F;
            this.sheetModel.Columns.Get(0).Visible = false;
            comboBoxCellType1.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
            this.sheetModel.Columns.Get(1).CellType = comboBoxCellType1;
            this.sheetModel.Columns.Get(1).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sheetModel.Columns.Get(1).Label = "Independent Variables";
            this.sheetModel.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sheetModel.Columns.Get(1).Width = 148F;
            this.sheetModel.Columns.Get(2).BackColor = System.Drawing.SystemColors.Window;
            comboBoxCellType2.ButtonAlign = FarPoint.Win.ButtonAlign.Right;
            comboBoxCellType2.Items = new string[] {
        "Part Worth",
        "Linear",
        "Log-linear"};
            this.sheetModel.Columns.Get(2).CellType = comboBoxCellType2;
            this.sheetModel.Columns.Get(2).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sheetModel.Columns.Get(2).Label = "Coding";
            this.sheetModel.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sheetModel.Columns.Get(2).Width = 100F;
            this.sheetModel.Columns.Get(3).CellType = checkBoxCellType1;
            this.sheetModel.Columns.Get(3).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sheetModel.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sheetModel.Columns.Get(3).Width = 218F;
            this.sheetModel.FrozenColumnCount = 3;
            this.sheetModel.RowHeader.Columns.Default.Resizable = false;
            this.sheetModel.RowHeader.Columns.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetModel.RowHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sheetModel.RowHeader.DefaultStyle.Parent = "HeaderDefault";
            this.sheetModel.RowHeader.Rows.Default.VisualStyles = FarPoint.Win.VisualStyles.Auto;
            this.sheetModel.SheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sheetModel.SheetCornerStyle.Parent = "HeaderDefault";
            this.sheetModel.ShowRowSelector = true;
            this.sheetModel.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // lblNote
            // 
            this.lblNote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblNote.AutoSize = true;
            this.lblNote.ForeColor = System.Drawing.Color.Blue;
            this.lblNote.Location = new System.Drawing.Point(3, 459);
            this.lblNote.Margin = new System.Windows.Forms.Padding(3);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(569, 13);
            this.lblNote.TabIndex = 5;
            this.lblNote.Text = "Note: Select multiple categories per row for generic effects.  Check one category per row for alternative-specific effects.";
            // 
            // toolStripActions
            // 
            this.toolStripActions.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtAdd,
            this.tsbtRemove,
            this.tsbtUp,
            this.tsbtDown,
            this.tsbtCheckAll,
            this.tsbtUncheckAll,
            this.toolStripSeparator1,
            this._copyModelButton,
            this.toolStripSeparator2,
            this.tsbtCollapse,
            this.toolStripSeparator3,
            this.tsbtPreview,
            this.tsbtExport});
            this.toolStripActions.Location = new System.Drawing.Point(0, 0);
            this.toolStripActions.Name = "toolStripActions";
            this.toolStripActions.Size = new System.Drawing.Size(800, 25);
            this.toolStripActions.TabIndex = 7;
            this.toolStripActions.Text = "toolStrip1";
            // 
            // tsbtAdd
            // 
            this.tsbtAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuAddAllLinear,
            this.menuAddAllPartWorth});
            this.tsbtAdd.Image = ((System.Drawing.Image)(resources.GetObject("tsbtAdd.Image")));
            this.tsbtAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtAdd.Name = "tsbtAdd";
            this.tsbtAdd.Size = new System.Drawing.Size(32, 22);
            this.tsbtAdd.Text = "Add";
            this.tsbtAdd.ToolTipText = "Add a row";
            this.tsbtAdd.ButtonClick += new System.EventHandler(this.AddButton_Click);
            // 
            // menuAddAllLinear
            // 
            this.menuAddAllLinear.Name = "menuAddAllLinear";
            this.menuAddAllLinear.Size = new System.Drawing.Size(298, 22);
            this.menuAddAllLinear.Text = "Add all independent variables (Linear)";
            this.menuAddAllLinear.Click += new System.EventHandler(this.AddAllLinear_Click);
            // 
            // menuAddAllPartWorth
            // 
            this.menuAddAllPartWorth.Name = "menuAddAllPartWorth";
            this.menuAddAllPartWorth.Size = new System.Drawing.Size(298, 22);
            this.menuAddAllPartWorth.Text = "Add all independent variables (Part Worth)";
            this.menuAddAllPartWorth.Click += new System.EventHandler(this.AddAllPartWorth_Click);
            // 
            // tsbtRemove
            // 
            this.tsbtRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtRemove.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemRemoveAllRows,
            this.menuItemRemoveEmptyRows});
            this.tsbtRemove.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRemove.Image")));
            this.tsbtRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRemove.Name = "tsbtRemove";
            this.tsbtRemove.Size = new System.Drawing.Size(32, 22);
            this.tsbtRemove.Text = "Remove";
            this.tsbtRemove.ToolTipText = "Remove selected rows";
            this.tsbtRemove.ButtonClick += new System.EventHandler(this.RemoveButton_Click);
            // 
            // menuItemRemoveAllRows
            // 
            this.menuItemRemoveAllRows.Name = "menuItemRemoveAllRows";
            this.menuItemRemoveAllRows.Size = new System.Drawing.Size(191, 22);
            this.menuItemRemoveAllRows.Text = "Remove all rows...";
            this.menuItemRemoveAllRows.Click += new System.EventHandler(this.RemoveAllRows_Click);
            // 
            // menuItemRemoveEmptyRows
            // 
            this.menuItemRemoveEmptyRows.Name = "menuItemRemoveEmptyRows";
            this.menuItemRemoveEmptyRows.Size = new System.Drawing.Size(191, 22);
            this.menuItemRemoveEmptyRows.Text = "Remove empty rows...";
            this.menuItemRemoveEmptyRows.Click += new System.EventHandler(this.RemoveEmptyRows_Click);
            // 
            // tsbtUp
            // 
            this.tsbtUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtUp.Image = ((System.Drawing.Image)(resources.GetObject("tsbtUp.Image")));
            this.tsbtUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtUp.Name = "tsbtUp";
            this.tsbtUp.Size = new System.Drawing.Size(23, 22);
            this.tsbtUp.Text = "Move the selected row or group up";
            this.tsbtUp.Click += new System.EventHandler(this.UpButton_Click);
            // 
            // tsbtDown
            // 
            this.tsbtDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtDown.Image = ((System.Drawing.Image)(resources.GetObject("tsbtDown.Image")));
            this.tsbtDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtDown.Name = "tsbtDown";
            this.tsbtDown.Size = new System.Drawing.Size(23, 22);
            this.tsbtDown.Text = "Move the selected row or group down";
            this.tsbtDown.Click += new System.EventHandler(this.DownButton_Click);
            // 
            // tsbtCheckAll
            // 
            this.tsbtCheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtCheckAll.Image = ((System.Drawing.Image)(resources.GetObject("tsbtCheckAll.Image")));
            this.tsbtCheckAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtCheckAll.Name = "tsbtCheckAll";
            this.tsbtCheckAll.Size = new System.Drawing.Size(23, 22);
            this.tsbtCheckAll.Text = "Check all categories for selected rows";
            this.tsbtCheckAll.Click += new System.EventHandler(this.CheckAllButton_Click);
            // 
            // tsbtUncheckAll
            // 
            this.tsbtUncheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtUncheckAll.Image = ((System.Drawing.Image)(resources.GetObject("tsbtUncheckAll.Image")));
            this.tsbtUncheckAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtUncheckAll.Name = "tsbtUncheckAll";
            this.tsbtUncheckAll.Size = new System.Drawing.Size(23, 22);
            this.tsbtUncheckAll.Text = "Uncheck all categories for selected rows";
            this.tsbtUncheckAll.Click += new System.EventHandler(this.UncheckAllButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // _copyModelButton
            // 
            this._copyModelButton.Image = ((System.Drawing.Image)(resources.GetObject("_copyModelButton.Image")));
            this._copyModelButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._copyModelButton.Name = "_copyModelButton";
            this._copyModelButton.Size = new System.Drawing.Size(55, 22);
            this._copyModelButton.Text = "Copy";
            this._copyModelButton.ToolTipText = "Copy the variable codings to the clipboard";
            this._copyModelButton.Click += new System.EventHandler(this.CopyModelButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtCollapse
            // 
            this.tsbtCollapse.Image = ((System.Drawing.Image)(resources.GetObject("tsbtCollapse.Image")));
            this.tsbtCollapse.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtCollapse.Name = "tsbtCollapse";
            this.tsbtCollapse.Size = new System.Drawing.Size(130, 22);
            this.tsbtCollapse.Text = "Group && Collapse...";
            this.tsbtCollapse.ToolTipText = "Group & collapse variables";
            this.tsbtCollapse.Click += new System.EventHandler(this.CollapseButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtPreview
            // 
            this.tsbtPreview.Image = ((System.Drawing.Image)(resources.GetObject("tsbtPreview.Image")));
            this.tsbtPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtPreview.Name = "tsbtPreview";
            this.tsbtPreview.Size = new System.Drawing.Size(77, 22);
            this.tsbtPreview.Text = "Preview...";
            this.tsbtPreview.ToolTipText = "Preview the design matrix";
            this.tsbtPreview.Click += new System.EventHandler(this.PreviewButton_Click);
            // 
            // tsbtExport
            // 
            this.tsbtExport.Image = ((System.Drawing.Image)(resources.GetObject("tsbtExport.Image")));
            this.tsbtExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtExport.Name = "tsbtExport";
            this.tsbtExport.Size = new System.Drawing.Size(70, 22);
            this.tsbtExport.Text = "Export...";
            this.tsbtExport.ToolTipText = "Export the design matrix";
            this.tsbtExport.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // table
            // 
            this.table.ColumnCount = 1;
            this.table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.table.Controls.Add(this.lblNote, 0, 1);
            this.table.Controls.Add(this.gridModel, 0, 0);
            this.table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.table.Location = new System.Drawing.Point(0, 25);
            this.table.Margin = new System.Windows.Forms.Padding(0);
            this.table.Name = "table";
            this.table.RowCount = 2;
            this.table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.table.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.table.Size = new System.Drawing.Size(800, 475);
            this.table.TabIndex = 8;
            // 
            // SubModelGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.table);
            this.Controls.Add(this.toolStripActions);
            this.Name = "SubModelGrid";
            this.Size = new System.Drawing.Size(800, 500);
            ((System.ComponentModel.ISupportInitialize)(this.gridModel)).EndInit();
            this.menuCoding.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sheetModel)).EndInit();
            this.toolStripActions.ResumeLayout(false);
            this.toolStripActions.PerformLayout();
            this.table.ResumeLayout(false);
            this.table.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
