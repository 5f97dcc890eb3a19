/*
 * Lets the user build one sensitivity table specification: a dependent variable from the list box
 * (a regular variable with some of its non-off-state categories, or a netted variable with none)
 * and a set of checked independent variables in the grid, each with an interpolation step and, for
 * Custom, a list of values. Initialize must run first, since it stores the variable info, netted
 * info and locale that every other member reads, and fills both controls. The Item getter reads
 * the screen into a SensitivityTableItem and the setter pushes one back; Check returns a message
 * for the first problem group found, or an empty string. Grid columns are used by index: 0
 * variable index, 1 check box, 2 label, 3 interpolation step, 4 custom values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Desktop.Data.Mbc.Core;
using System.Drawing;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    [ExcludeFromCodeCoverage]
	public partial class SensitivitySpecBuilderView : UserControl
	{
		/// <summary>
		/// Sets up the combo column's enum values, replaces the check box column's header with a
		/// clickable check box header, and hooks immediate commits for the check box and combo
		/// columns.
		/// </summary>
		public SensitivitySpecBuilderView()
		{
			InitializeComponent();

            // fill data grid view with interpolation types
            DataGridViewComboBoxHelper<SensitivityTableItem.InterpolationSteps>.CreateHelpers(ref colIntepolation, EnumerationExtensions.GetValues<SensitivityTableItem.InterpolationSteps>());

            // add delegate for CheckedChanged in column header
            DataGridViewCheckBoxHeaderCell chkHeader = new DataGridViewCheckBoxHeaderCell();
            // Clicking the header check box ticks or clears every row through
            // chkHeader_OnCheckBoxClicked.
            chkHeader.OnCheckBoxClicked += chkHeader_OnCheckBoxClicked;
            // Column 1 is the check box column, matching the designer's column order.
            gridIV.Columns[1].HeaderCell = chkHeader;

            // add delegate for CurrentCellDirtyStateChanged
            gridIV.CurrentCellDirtyStateChanged += delegate 
            {
                // A check box or combo cell only commits its value when it loses focus, so edits
                // in columns 1 and 3 are committed at once; this makes CellValueChanged fire
                // straight away and the custom values cell is restyled as soon as the step is
                // picked.
                if (gridIV.CurrentCellAddress.X == 1 || gridIV.CurrentCellAddress.X == 3)
                    gridIV.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
		}

        /// <summary>
        /// These three fields are only assigned in Initialize; Item and Check dereference them, so
        /// calling either before Initialize fails.
        /// </summary>
        IVariableInfo varinfo;
        INettedVariableInfo netinfo;
        CultureInfo locale;

		/// <summary>
		/// Kept out of designer serialization and the property grid because it needs Initialize to
		/// have run.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
        public SensitivityTableItem Item
		{
			get
			// F R O M    S C R E E N   T O   T A B L E
			{
                SensitivityTableItem item = new SensitivityTableItem();

                // get independent and dependent variables with selected categories
                // ----------------------------------------------------------------

                int dv_index = -1;
                bool[] dv_selected = null;

                // The list box fills in the chosen variable index and one flag per category it
                // shows for that variable.
                lbDV.GetSelectedVariable(ref dv_index, ref dv_selected);

                // Initialize numbered netted variables from the largest regular dependent index
                // plus one, so any index up to that maximum is a regular dependent variable.
                if (dv_index <= varinfo.DependentVariables.Max()) // Regular dependent variable?
                {
                    // iterate over categories, skipping off-state ones, and map
                    // the selections back to the original category indices.
                    List<int> cats = new List<int>();
                    // The list box only shows non-off-state categories, so j walks the flags while
                    // i walks all categories; e.g. four categories with category 1 off-state and
                    // flags {true, false, true} give i values 0 and 3.
                    for (int i=0, j=0; i < varinfo.GetVariableCategoryCount(dv_index); i++)
                    {
                        if (varinfo.GetVariableCategoryOffstate(dv_index, i) == false)
                        {
                            if (dv_selected[j++])
                            {
                                cats.Add(i);
                            }
                        }
                    }

                    // set objects
                    item.DependentVariable = dv_index;
                    // The lookup below is the reverse of Initialize's numbering: index Max()+1
                    // maps to the first netted label.
                    item.DependentCategories = cats.ToArray();
                }
                else
                {
                    // get variables list
                    List<string> vars = netinfo.VariableLabels.ToList();
                    
                    // variable is in netted variable list (offset past regular dependent variables)
                    item.NettedVariableLabel = vars[dv_index - varinfo.DependentVariables.Max() - 1];
                }
                
                // get checked independent variables
                // ---------------------------------
                
                // iterate over all independent variables
                List<SensitivityTableItem.IVInfo> ivs = new List<SensitivityTableItem.IVInfo>();
                // Only ticked rows become entries; a null check box value counts as unticked.
                for (int x=0; x < gridIV.RowCount; x++)
                {
                    if ((gridIV[1, x].Value != null) && ((bool)gridIV[1, x].Value))
                    {
                        int variable = Convert.ToInt32(gridIV[0, x].Value);
                        // Column 3 holds the enum value itself, as set in Initialize and
                        // SetInterpolationStep.
                        SensitivityTableItem.InterpolationSteps interp = (SensitivityTableItem.InterpolationSteps)gridIV[3, x].Value;
                        // Non-custom steps carry an empty array rather than null.
                        double[] cust_steps = new double[0];
                        if (interp == SensitivityTableItem.InterpolationSteps.Custom)
                        {
                            // Values are split on the locale's list separator and parsed with the
                            // same locale, dropping empty entries; with en-US, "1,2.5" gives {1,
                            // 2.5}. A value that does not parse throws here, which Check reports
                            // beforehand.
                            cust_steps = ((string)gridIV[4, x].Value).Split(new string[] { locale.TextInfo.ListSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToDouble(s, locale)).ToArray();
                        }
                        
                        ivs.Add(new SensitivityTableItem.IVInfo()
                        {
                            Variable = variable,
                            InterpolationStep = interp,
                            CustomSteps = cust_steps
                        });
                    }
                }

                // add independent variable list to object
                item.IndependentVariables = ivs.ToArray();

                return item;
			}
			set
			// F R O M    T A B L E    T O   S C R E E N
			{
                // Netted items skip the category mapping because netted variables show no
                // categories.
                if (!value.IsNettedVariable)
                {
				    // pre-select categories for dependent variable
                    List<bool> dv_selected = new List<bool>();
                    // Builds one flag per non-off-state category, the inverse of the getter's
                    // mapping, so the flags line up with the list box entries.
                    for (int i=0; i < varinfo.GetVariableCategoryCount(value.DependentVariable); i++)
                    {
                        if (varinfo.GetVariableCategoryOffstate(value.DependentVariable, i) == false)
                        {
                            dv_selected.Add(value.DependentCategories.Contains(i));
                        }
                    }

				    // select variable and categories in list box
				    lbDV.SetSelectedVariable(value.DependentVariable, dv_selected.ToArray());
				}
                else
                {
                    // get variables list
                    List<string> vars = netinfo.VariableLabels.ToList();

                    // variable is in netted variable list (offset past regular dependent variables)
                    lbDV.SetSelectedVariable(varinfo.DependentVariables.Max() + 1 + vars.IndexOf(value.NettedVariableLabel), new bool[0]);
                }

                // pre-select checked independent variables
                List<int> iv_simulated = value.IndependentVariables.Select(iv => iv.Variable).ToList();
                // Rows whose variable is in the item get ticked with its step; rows not in it keep
                // whatever state they already had. When the item lists a variable more than once,
                // only its first entry is used.
                for (int i=0; i < gridIV.RowCount; i++)
                {
                    int iv = Convert.ToInt32(gridIV[0, i].Value);
                    if (iv_simulated.Contains(iv))
					{
						gridIV[1, i].Value = true;
                        gridIV[3, i].Value = value.IndependentVariables.Where(v => v.Variable == iv).Select<SensitivityTableItem.IVInfo, SensitivityTableItem.InterpolationSteps>(v => v.InterpolationStep).First();
                        // custom steps?
                        if (value.IndependentVariables.Where(v => v.Variable == iv).Select(v => v.InterpolationStep).First() == SensitivityTableItem.InterpolationSteps.Custom)
                        {
                            // Writes custom values back with the locale's list separator and
                            // number format, so the getter and Check can parse them again.
                            gridIV[4, i].Value = value.IndependentVariables.Where(v => v.Variable == iv).Select(v => string.Join(locale.TextInfo.ListSeparator, v.CustomSteps.Select(s => s.ToString(locale)))).First();
                        }
					}
				}
			}
		}

        /// <summary>
        /// The variable indices (column 0) of all ticked rows; Check uses it to require at least
        /// one.
        /// </summary>
        IEnumerable<int> CheckedIndependentVariables
        {
            get
            {
                List<int> vars = new List<int>();
                for (int i = 0; i < gridIV.RowCount; i++)
                {
                    if ((gridIV[1, i].Value != null) && ((bool)gridIV[1, i].Value))
                    {
                        vars.Add(Convert.ToInt32(gridIV[0, i].Value));
                    }
                }
                return vars;
            }
            set
            {
                for (int i = 0; i < gridIV.RowCount; i++)
                {
                    // Ticks rows whose variable is in the given set and clears all the others.
                    gridIV[1, i].Value = value.Contains(Convert.ToInt32(gridIV[0, i].Value));
                }
            }
        }

		/// <summary>
		/// Must be called before Item or Check; it can be called again, as the list box is cleared
		/// and the grid row count reset.
		/// </summary>
		public void Initialize(IVariableInfo varinfo, INettedVariableInfo netinfo, CultureInfo locale)
		{
            this.varinfo = varinfo;
            this.netinfo = netinfo;
            this.locale = locale;
            

            //fill dependent variable box
			lbDV.Clear();
			// Each regular dependent variable is added under its own index with the labels of its
			// non-off-state categories only.
			foreach (int i in this.varinfo.DependentVariables)
			{
                List<string> cats = new List<string>();
                for (int j = 0; j < this.varinfo.GetVariableCategoryCount(i); j++)
                {
                    if (this.varinfo.GetVariableCategoryOffstate(i, j) == false) // Not on offstate categories
                    {
                        cats.Add(this.varinfo.GetVariableCategoryLabel(i, j));
                    }
                }
				lbDV.AddVariable(i, this.varinfo.GetVariableLabel(i), cats.ToArray());
			}

            // add netted variables
            int dv_netted_index = this.varinfo.DependentVariables.Max() + 1;
			// Netted variables get consecutive indices after the largest regular index, with no
			// categories.
			foreach (string var in this.netinfo.VariableLabels)
			{
				lbDV.AddVariable(dv_netted_index++, var, new string[0]);			
			}

			// select first dependent variable
			if (lbDV.Items.Count > 0)
                lbDV.SetSelectedVariable(this.varinfo.DependentVariables.First(), false);

            
      
			// fill independent variables
            gridIV.RowCount = this.varinfo.VariableCount - this.varinfo.DependentVariables.Count();
		    // One grid row per variable that is not Dependent; i is the variable index stored in
		    // column 0 and j the row, so the row count set above must match the number of such
		    // variables.
		    for (int i = 0, j = 0; i < this.varinfo.VariableCount; i++)
            {
                if (this.varinfo.GetVariableType(i) != MbcVariableType.Dependent)
                {
                    gridIV[0, j].Value = i;
                    gridIV[1, j].Value = false;
                    gridIV[2, j].Value = this.varinfo.GetVariableLabel(i);
                    gridIV[3, j].Value = SensitivityTableItem.InterpolationSteps.None;
                    gridIV[4, j].Value = String.Empty;
                    // New rows start at None, so this greys out and locks the custom values cell.
                    UpdateCustomStepStyle(j);

                    j++;
                }
            }
        }

        /// <summary>
        /// Returns a user-facing message, or an empty string when the screen is ready to be read
        /// through Item.
        /// </summary>
        public string Check()
        {
            // needs dependent variable/categories selected
            int dv = -1;
            bool[] dvcats = null;
			lbDV.GetSelectedVariable(ref dv, ref dvcats);

			// GetSelectedVariable leaves -1 when no variable is selected.
			if (dv == -1)
                return "Please select a dependent variable.";

            // only bother with checking categories if not netted variable
            if (dv <= varinfo.DependentVariables.Max())
            {
                // A regular dependent variable needs at least one true category flag; netted
                // variables have none to check.
                if ((dvcats == null) || (dvcats.Length == 0) || (dvcats.Where(b => b).Count() == 0))
                    return "At least one category of the dependent variable must be selected.";
            }

            // needs at least 1 independent variable checked
		    if (CheckedIndependentVariables.Count() == 0)
                return "Please check one or more independent variables";

            // custom steps need to be parseable
            List<string> error_ivs = new List<string>();
            // Every row set to Custom is validated, whether or not its check box is ticked, and
            // all such problems are gathered before returning.
            for (int i=0; i < gridIV.RowCount; i++)
            {
                if ((gridIV[3, i].Value != null) && ((SensitivityTableItem.InterpolationSteps)gridIV[3, i].Value == SensitivityTableItem.InterpolationSteps.Custom))
                {
                    int iv = Convert.ToInt32(gridIV[0, i].Value);
                    string steps = (string)gridIV[4, i].Value;

                    // check that there are any steps
                    if (string.IsNullOrEmpty(steps)) 
                    {
                        error_ivs.Add(string.Format("The list of custom values for '{0}' is empty.", varinfo.GetVariableLabel(iv)));
                    }
                    else
                    {
                        try
                        {
                            // Same split and parse as the Item getter, so anything passing here
                            // also parses there.
                            double[] d = steps.Split(new string[] { locale.TextInfo.ListSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToDouble(s, locale)).ToArray();
                            // A string made only of separators splits to nothing, so it is routed
                            // into the same message as a parse failure.
                            if (d == null || d.Length == 0)
                                throw new Exception();
                        }
                        catch
                        {
                            error_ivs.Add(string.Format("The custom values for '{0}' ('{1}') cannot be converted to a list of numbers.  Please make sure they are formatted according to the regional settings.", varinfo.GetVariableLabel(iv), steps));
                        }
                    }
                }
            }
            // All custom value problems are returned together, one per line.
            if (error_ivs.Count > 0)
                return string.Join("\n", error_ivs.ToArray());
			
			// passed
            return string.Empty;
        }

        /// <summary>
        /// Sets every row's check box to the header's state; an empty grid is left alone.
        /// </summary>
        void chkHeader_OnCheckBoxClicked(bool state) 
        {
            if (gridIV.RowCount == 0)
                return;

            gridIV.BeginEdit(true);
            for (int i = 0; i < gridIV.RowCount; i++)
            {
                // deselect row
                if(gridIV[1, i].Selected)
                    gridIV[1, i].Selected = false;

                gridIV[1, i].Value = state;
            }
            gridIV.EndEdit();
        }

        /// <summary>
        /// A change in the interpolation column shows or hides the custom values cell for that row.
        /// </summary>
        private void gridIV_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (gridIV.RowCount == 0)
                return;

            if (e.ColumnIndex == 3) // Interpolation steps combo box
            {
                UpdateCustomStepStyle(e.RowIndex);
            }
        }

        /// <summary>
        /// Every row holding at least one selected cell gets ticked, whichever column the selection
        /// is in.
        /// </summary>
        private void menuItemCheckSelected_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell cell in gridIV.SelectedCells)
            {
                gridIV[1, cell.RowIndex].Value = true;
            }
        }

        private void menuItemUncheckSelected_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell cell in gridIV.SelectedCells)
            {
                gridIV[1, cell.RowIndex].Value = false;
            }
        }

        /// <summary>
        /// Each interpolation menu item applies its step to every row holding a selected cell; a
        /// row with several selected cells is simply set again.
        /// </summary>
        private void menuItemNoInterpolation_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell cell in gridIV.SelectedCells)
            {
                SetInterpolationStep(cell.RowIndex, SensitivityTableItem.InterpolationSteps.None);
            }
        }

        private void menuItemTwoSteps_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell cell in gridIV.SelectedCells)
            {
                SetInterpolationStep(cell.RowIndex, SensitivityTableItem.InterpolationSteps.Two);
            }
        }

        private void menuItemFourSteps_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell cell in gridIV.SelectedCells)
            {
                SetInterpolationStep(cell.RowIndex, SensitivityTableItem.InterpolationSteps.Four);
            }
        }

        private void menuItemFiveSteps_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell cell in gridIV.SelectedCells)
            {
                SetInterpolationStep(cell.RowIndex, SensitivityTableItem.InterpolationSteps.Five);
            }
        }

        private void menuItemTenSteps_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell cell in gridIV.SelectedCells)
            {
                SetInterpolationStep(cell.RowIndex, SensitivityTableItem.InterpolationSteps.Ten);
            }
        }

        private void menuItemCustomSteps_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewCell cell in gridIV.SelectedCells)
            {
                SetInterpolationStep(cell.RowIndex, SensitivityTableItem.InterpolationSteps.Custom);
            }
        }

        /// <summary>
        /// Any step other than Custom greys out and locks column 4; Custom copies the label
        /// column's colours and unlocks it. The text in column 4 is left as it is, and Item ignores
        /// it unless the step is Custom.
        /// </summary>
        private void UpdateCustomStepStyle(int row)
        {
            if ((SensitivityTableItem.InterpolationSteps)gridIV[3, row].Value != SensitivityTableItem.InterpolationSteps.Custom)
            {
                gridIV[4, row].Style.BackColor = SystemColors.Control;
                gridIV[4, row].Style.ForeColor = SystemColors.ControlDark;
                gridIV[4, row].Style.SelectionBackColor = SystemColors.ControlDark;
                gridIV[4, row].Style.SelectionForeColor = SystemColors.ControlDarkDark;
                gridIV[4, row].ReadOnly = true;
            }
            else
            {
                gridIV[4, row].Style.BackColor = gridIV[2, row].Style.BackColor;
                gridIV[4, row].Style.ForeColor = gridIV[2, row].Style.ForeColor;
                gridIV[4, row].Style.SelectionBackColor = gridIV[2, row].Style.SelectionBackColor;
                gridIV[4, row].Style.SelectionForeColor = gridIV[2, row].Style.SelectionForeColor;
                gridIV[4, row].ReadOnly = false;
            }
        }
        /// <summary>
        /// Writes the step and restyles the custom values cell so both stay in step.
        /// </summary>
        private void SetInterpolationStep(int row, SensitivityTableItem.InterpolationSteps interp)
        {
            gridIV[3, row].Value = interp;
            UpdateCustomStepStyle(row);
        }
    }

}
