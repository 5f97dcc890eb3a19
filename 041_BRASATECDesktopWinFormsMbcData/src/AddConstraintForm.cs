/*
 * Builds model constraints from a three-column choice: a variable spec, a first option and, for
 * part-worth specs only, a second category. Initialize turns each variable spec from the data
 * provider into a SubmodelInfo. That object fills the variable list, supplies the option texts,
 * checks the selection and creates the constraint objects. The selection handlers call each other
 * in a chain, so every change refills the lists to its right and recomputes whether Add is
 * enabled. Add passes each created constraint to the constraint store and raises ConstraintAdded
 * once per constraint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Extensions.Core;
using Constraint = BRASATEC.Desktop.Data.Mbc.Core.Constraint;
 
namespace BRASATEC.Desktop.WinForms.Mbc.Data
{
    public class AddConstraintForm : Form
    {
        public event EventHandler ConstraintAdded;
 
        private IConstraintInfo ConstraintInfo;
        private IConstraintDataProvider DataProvider;
        private IVariableInfo VariableInfo;
        /// <summary>
        /// Counts Add clicks rather than constraints, although one click can add several
        /// constraints.
        /// </summary>
        private int iAddCount;
        /// <summary>
        /// Kept in the same order as lbVariable.Items, so lbVariable.SelectedIndex is used directly
        /// as an index into this list.
        /// </summary>
        private List<SubmodelInfo> lstSubmodels = new List<SubmodelInfo>();
 
        // copied from the designer
        private TableLayoutPanel panelTable;
        private Label lblSelectVariable;
        private Label lblSelectOption;
        private ListBox lbSecondOption;
        private IContainer components;
        private ListBox lbVariable;
        private ListBox lbFirstOption;
        private Button btClose;
        private Button btAdd;
        private ToolTip toolTipText;
        private Label lblSummary;
 
        public AddConstraintForm()
        {
            InitializeComponent();
        }
 
        public void Initialize(IConstraintInfo constraints, IConstraintDataProvider provider, IVariableInfo varinfo)
        {
            ConstraintInfo = constraints;
            DataProvider = provider;
            VariableInfo = varinfo;
 
            lbVariable.Items.Clear();
 
            //
            // go through DataProvider and set up the list of submodels
            // a submodel corresponds to a variable spec (e.g., 'Mode')
            //

            for (var iSub = 0; iSub < DataProvider.NumVariableSpecs; iSub++)
            {
                // A non-group spec reports one independent variable through the ref arguments, and
                // iIV starts at -1 so a spec that never sets it is skipped.
                if (!DataProvider.IsGroup(iSub))
                {
                    // easy case: single independent variable
                    var iIV = -1;
                    var codingMethod = AttributeCodingMethod.Continuous;
                    var rgIVs = (int[])null; // null for non-group
                    DataProvider.GetVariableSpec(iSub, ref iIV, ref codingMethod, ref rgIVs);
 
                    // sanity check
                    if (iIV != -1)
                    {
                        // create a new submodel
                        var sub = new SubmodelInfo
                        {
                            ID = DataProvider.GetVariableSpecID(iSub),
                            IndependentVariable = iIV,
                            Label = VariableInfo.GetVariableLabel(iIV),
                            Categories = VariableInfo.GetVariableCategoryLabels(iIV).ToArray(),
                            Coding = codingMethod
                        };
 
                        // add it to our lists
                        lstSubmodels.Add(sub);
                        // Added to both collections at the same point so their indices stay
                        // aligned.
                        lbVariable.Items.Add(sub);
                    }
                }
                else
                {
                    // is a group; get submodel information
                    var szGroupLabel = string.Empty;
                    var codingMethod = AttributeCodingMethod.Continuous;
                    var rgIVs = (int[])null;
                    var rgReferenceIVs = (int[])null;
                    // The group overload returns the group label and its independent variables
                    // instead of a single variable.
                    DataProvider.GetVariableSpec(iSub, ref szGroupLabel, ref rgIVs, ref codingMethod, ref rgReferenceIVs);
 
                    // synthesize labels for the categories for this submodel
                    var lstCategoryLabels = new List<string>();
                    // The category count is taken from the first variable of the group, so rgIVs
                    // must hold at least one entry; a group labelled "Size" with 3 categories gets
                    // "Size_1", "Size_2", "Size_3".
                    for (var iCat = 0; iCat < VariableInfo.GetVariableCategoryCount(rgIVs[0]); iCat++)
                    {
                        lstCategoryLabels.Add(string.Format("{0}_{1}", szGroupLabel, iCat + 1));
                    }
 
                    // IndependentVariable is -1 for a group, and that -1 becomes the Option.Index
                    // when this group appears as another spec's option.
                    var sub = new SubmodelInfo
                    {
                        ID = DataProvider.GetVariableSpecID(iSub),
                        IndependentVariable = -1,
                        Label = szGroupLabel,
                        Categories = lstCategoryLabels.ToArray(),
                        Coding = codingMethod
                    };
 
                    lstSubmodels.Add(sub);
                    lbVariable.Items.Add(sub);
                }
            }
 
            // prep all of the submodels so that the First/Second lists are handled correctly
            foreach (var ss in lstSubmodels)
            {
                // Options are built only after every submodel exists, because a continuous-type
                // spec lists the other specs as options; any coding not handled below leaves
                // Options null.
                switch (ss.Coding)
                {
                    case AttributeCodingMethod.None:
                        continue;
                    case AttributeCodingMethod.PartWorth:
                        // Part-worth options are the spec's own categories, with Index set to each
                        // category's position.
                        ss.Options = ss.Categories.Select((s, idx) => new SubmodelInfo.Option { ID = ss.ID, Index = idx, Label = s, Coding = ss.Coding }).ToArray();
                        break;
                    case AttributeCodingMethod.Continuous:
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.LogLinear:
                        // Continuous, Linear and LogLinear options are all the other specs with
                        // one of those codings. Specs are matched by label, so two specs with the
                        // same label exclude each other.
                        ss.Options = lstSubmodels.Where(s => string.Compare(s.Label, ss.Label) != 0
                                                          && (s.Coding == AttributeCodingMethod.Continuous
                                                           || s.Coding == AttributeCodingMethod.Linear
                                                           || s.Coding == AttributeCodingMethod.LogLinear))
                                                 .Select(s => new SubmodelInfo.Option { ID = s.ID, Index = s.IndependentVariable, Label = s.Label, Coding = s.Coding }).ToArray();
                        break;
 
                    default: continue;
                }
            }
 
            // Fills the dependent lists at once; with nothing selected this shows the placeholder
            // and disables Add.
            lbVariable_SelectedIndexChanged(this, EventArgs.Empty);
        }
 
        private void lbVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            var idx = lbVariable.SelectedIndex;
 
            // changes based on which constraint is selected
            lbFirstOption.Enabled = lbVariable.SelectedIndex != -1;
            lbFirstOption.Items.Clear();
 
            if (idx != -1)
            {
                // Items come from GetFirstOptions, so list positions 0 and 1 are fixed choices and
                // later positions map to Options[position - 2].
                lbFirstOption.Items.AddRange(lstSubmodels[idx].GetFirstOptions());
 
                // set up the Add button (default is false)
                btAdd.Enabled = lstSubmodels[idx].IsValid(lbFirstOption.SelectedIndex, lbSecondOption.SelectedIndex);
            }
            else
            {
                lbFirstOption.Items.Add("No variable is selected");
                btAdd.Enabled = false;
            }
 
            // fake a change into the lbFirstOption list to populate the lbSecondOption list if necessary
            lbFirstOption_SelectedIndexChanged(this, EventArgs.Empty);
        }
 
        /// <summary>
        /// The second list is only filled for part-worth specs when a category (first index 2 or
        /// more) is chosen; otherwise it is disabled with a placeholder.
        /// </summary>
        private void lbFirstOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            var idx = lbVariable.SelectedIndex;
            string[] rg = null;
            if (idx != -1)
            {
                rg = lstSubmodels[idx].GetSecondOptions(lbFirstOption.SelectedIndex);
            }
 
            if (idx != -1 && rg != null)
            {
                lbSecondOption.Enabled = true;
                lbSecondOption.Items.Clear();
                lbSecondOption.Items.AddRange(rg);
            }
            else
            {
                lbSecondOption.Enabled = false;
                lbSecondOption.Items.Clear();
                lbSecondOption.Items.Add("Not available");
            }
 
            // fake a change into the lbSecondOption list
            lbSecondOption_SelectedIndexChanged(this, EventArgs.Empty);
 
            // add button is whatever the variable says it is.  this handles the cases where
            // we don't need to set both variables
            if (idx != -1)
                btAdd.Enabled = lstSubmodels[idx].IsValid(lbFirstOption.SelectedIndex, lbSecondOption.SelectedIndex);
        }

        private void lbSecondOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            var idx = lbVariable.SelectedIndex;
            if (idx != -1)
                btAdd.Enabled = lstSubmodels[idx].IsValid(lbFirstOption.SelectedIndex, lbSecondOption.SelectedIndex);
        }
 
        /// <summary>
        /// Add is enabled only while IsValid holds, so a variable and a first option are selected
        /// when this runs.
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e)
        {
            var idx = lbVariable.SelectedIndex;
            foreach (var c in lstSubmodels[idx].CreateConstraint(lbFirstOption.SelectedIndex, lbSecondOption.SelectedIndex))
            {
                ConstraintInfo.AddConstraint(c);
                if (ConstraintAdded != null) ConstraintAdded(this, EventArgs.Empty);
            }
 
            // The counter is raised once per click, whatever number of constraints the click
            // produced.
            lblSummary.Text = string.Format("{0} constraints added", ++iAddCount);
        }
 
        #region For SubmodelInfo
 
        /// <summary>
        /// Describes one variable spec as shown in the variable list, and turns the first and
        /// second list indices into constraint objects.
        /// </summary>
        private class SubmodelInfo
        {
            /// <summary>
            /// Index is a category position for part-worth options and an independent variable
            /// index (or -1 for a group) for continuous-type options.
            /// </summary>
            public class Option
            {
                public string ID { get; set; }
                public int Index { get; set; }
                public string Label { get; set; }
                public AttributeCodingMethod Coding { get; set; }
 
                public override string ToString()
                {
                    return Label;
                }
            }
 
            public string ID { get; set; }
            public int IndependentVariable { get; set; }
            public string Label { get; set; }
            public AttributeCodingMethod Coding { get; set; }
            public string[] Categories { get; set; }
            public Option[] Options { get; set; }
 
            // the ListBox wants this
            public override string ToString()
            {
                return string.Format("{0} [{1}]", Label, Coding.ToDescription());
            }
 
            /// <summary>
            /// For categories A, B, C with part-worth coding the list is best-to-worst,
            /// worst-to-best, A, B, C. The goto into case None returns the list, and a coding not
            /// named here throws.
            /// </summary>
            public string[] GetFirstOptions()
            {
                var lst = new List<string>();
 
                switch (Coding)
                {
                    case AttributeCodingMethod.PartWorth:
                        lst.Add("Constrain best-to-worst");
                        lst.Add("Constrain worst-to-best");
                        lst.AddRange(Options.Select(o => o.Label));
                        goto case AttributeCodingMethod.None;
                    case AttributeCodingMethod.Continuous:
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.LogLinear:
                        lst.Add("Constrain greater than zero");
                        lst.Add("Constrain less than zero");
                        lst.AddRange(Options.Select(o => string.Format("Prefer to '{0}'", o.Label)));
                        goto case AttributeCodingMethod.None;
                    case AttributeCodingMethod.None:
                        return lst.ToArray();
 
                    // fatal
                    default: throw new Exception();
                }
            }
 
            /// <summary>
            /// Drops the category picked in the first list, so the second list has one entry fewer.
            /// With A, B, C and first index 3 (B), the result is A, C.
            /// </summary>
            public string[] GetSecondOptions(int iFirstOption)
            {
                if (Coding != AttributeCodingMethod.PartWorth) return null;
                if (iFirstOption < 2) return null;
                return Options.Where((o, i) => i != iFirstOption - 2).Select(o => o.Label).ToArray();
            }
 
            /// <summary>
            /// A selection is invalid when no first option is chosen, or when a part-worth category
            /// is chosen without a second category.
            /// </summary>
            public bool IsValid(int iFirstOption, int iSecondOption)
            {
                // default case is an invalid selection
                if (iFirstOption == -1)
                    return false;
 
                // only invalid subcase is the one where we're doing part-worths
                if (Coding == AttributeCodingMethod.PartWorth)
                    if (iFirstOption >= 2)
                        if (iSecondOption == -1)
                            return false;
 
                return true;
            }
 
            /// <summary>
            /// Index 0 or 1 produces a chain of constraints over the category order; any other
            /// index produces a single constraint that involves one picked category or one other
            /// spec.
            /// </summary>
            public Constraint[] CreateConstraint(int iFirstOption, int iSecondOption)
            {
                var lst = new List<Constraint>();
                switch (Coding)
                {
                    case AttributeCodingMethod.PartWorth:
                        if (iFirstOption == 0)
                        {
                            // For n categories this adds n-1 pairs (0,1), (1,2) and so on. A spec
                            // with a single category yields no constraints.
                            for (var i = 0; i < Categories.Length-1; i++)
                            {
                                lst.Add(new PartWorthConstraint { Variable=ID, Category1=i, Category2=i+1 });
                            }
                        }
                        else if (iFirstOption == 1)
                        {
                            for (var i = 0; i < Categories.Length - 1; i++)
                            {
                                lst.Add(new PartWorthConstraint { Variable = ID, Category1 = i + 1, Category2 = i });
                            }
                        }
                        else
                        {
                            // The second index counts positions in the list that has the first
                            // category removed, so an index at or past that category is moved up
                            // by one. With A, B, C and first index 3, Category1 is 1 (B); a second
                            // index of 1 (C) becomes 2.
                            var c = new PartWorthConstraint { Variable = ID, Category1 = iFirstOption - 2, Category2 = iSecondOption };
                            if (c.Category2 >= c.Category1) c.Category2++;
                            lst.Add(c);
                        }
                        break;
                    default:
                        // single
                        if (iFirstOption == 0)
                        {
                            lst.Add(new LinearZeroConstraint { Variable = ID, Comparator = ConstraintComparator.GreaterThan });
                        }
                        else if (iFirstOption == 1)
                        {
                            lst.Add(new LinearZeroConstraint { Variable = ID, Comparator = ConstraintComparator.LessThan });
                        }
                        else
                        {
                            // The chosen option corresponds to the "Prefer to" entry at position
                            // iFirstOption, and its spec ID becomes Variable2 with GreaterThan.
                            lst.Add(new TwoLinearsConstraint { Variable1 = ID, Variable2 = Options[iFirstOption-2].ID, Comparator = ConstraintComparator.GreaterThan });
                        }
 
                        break;
                }
                return lst.ToArray();
            }
        }
 
        #endregion

        #region Designer Code
 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both option lists start disabled with placeholder text. btClose is the CancelButton and
        /// has DialogResult OK, so pressing Escape and clicking Close end the dialog the same way.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.panelTable = new System.Windows.Forms.TableLayoutPanel();
            this.lblSelectVariable = new System.Windows.Forms.Label();
            this.lblSelectOption = new System.Windows.Forms.Label();
            this.lbSecondOption = new System.Windows.Forms.ListBox();
            this.lbVariable = new System.Windows.Forms.ListBox();
            this.lbFirstOption = new System.Windows.Forms.ListBox();
            this.btClose = new System.Windows.Forms.Button();
            this.btAdd = new System.Windows.Forms.Button();
            this.toolTipText = new System.Windows.Forms.ToolTip(this.components);
            this.lblSummary = new System.Windows.Forms.Label();
            this.panelTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTable
            // 
            this.panelTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTable.ColumnCount = 3;
            this.panelTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.panelTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.panelTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.34F));
            this.panelTable.Controls.Add(this.lblSelectVariable, 0, 0);
            this.panelTable.Controls.Add(this.lblSelectOption, 1, 0);
            this.panelTable.Controls.Add(this.lbSecondOption, 2, 1);
            this.panelTable.Controls.Add(this.lbVariable, 0, 1);
            this.panelTable.Controls.Add(this.lbFirstOption, 1, 1);
            this.panelTable.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.panelTable.Location = new System.Drawing.Point(12, 12);
            this.panelTable.Name = "panelTable";
            this.panelTable.RowCount = 2;
            this.panelTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.panelTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.panelTable.Size = new System.Drawing.Size(710, 312);
            this.panelTable.TabIndex = 12;
            // 
            // lblSelectVariable
            // 
            this.lblSelectVariable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSelectVariable.Location = new System.Drawing.Point(0, 0);
            this.lblSelectVariable.Margin = new System.Windows.Forms.Padding(0);
            this.lblSelectVariable.Name = "lblSelectVariable";
            this.lblSelectVariable.Size = new System.Drawing.Size(236, 16);
            this.lblSelectVariable.TabIndex = 2;
            this.lblSelectVariable.Text = "Select Variable";
            // 
            // lblSelectOption
            // 
            this.lblSelectOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSelectOption.Location = new System.Drawing.Point(236, 0);
            this.lblSelectOption.Margin = new System.Windows.Forms.Padding(0);
            this.lblSelectOption.Name = "lblSelectOption";
            this.lblSelectOption.Size = new System.Drawing.Size(236, 16);
            this.lblSelectOption.TabIndex = 3;
            this.lblSelectOption.Text = "Options";
            // 
            // lbSecondOption
            // 
            this.lbSecondOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbSecondOption.Enabled = false;
            this.lbSecondOption.HorizontalScrollbar = true;
            this.lbSecondOption.IntegralHeight = false;
            this.lbSecondOption.Items.AddRange(new object[] {
            "Not available for current option"});
            this.lbSecondOption.Location = new System.Drawing.Point(472, 16);
            this.lbSecondOption.Margin = new System.Windows.Forms.Padding(0);
            this.lbSecondOption.Name = "lbSecondOption";
            this.lbSecondOption.Size = new System.Drawing.Size(238, 296);
            this.lbSecondOption.TabIndex = 6;
            this.lbSecondOption.SelectedIndexChanged += new System.EventHandler(this.lbSecondOption_SelectedIndexChanged);
            // 
            // lbVariable
            // 
            this.lbVariable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbVariable.HorizontalScrollbar = true;
            this.lbVariable.IntegralHeight = false;
            this.lbVariable.Location = new System.Drawing.Point(0, 16);
            this.lbVariable.Margin = new System.Windows.Forms.Padding(0);
            this.lbVariable.Name = "lbVariable";
            this.lbVariable.Size = new System.Drawing.Size(236, 296);
            this.lbVariable.TabIndex = 4;
            this.lbVariable.SelectedIndexChanged += new System.EventHandler(this.lbVariable_SelectedIndexChanged);
            // 
            // lbFirstOption
            // 
            this.lbFirstOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbFirstOption.Enabled = false;
            this.lbFirstOption.HorizontalScrollbar = true;
            this.lbFirstOption.IntegralHeight = false;
            this.lbFirstOption.Items.AddRange(new object[] {
            "No variable is selected"});
            this.lbFirstOption.Location = new System.Drawing.Point(236, 16);
            this.lbFirstOption.Margin = new System.Windows.Forms.Padding(0);
            this.lbFirstOption.Name = "lbFirstOption";
            this.lbFirstOption.Size = new System.Drawing.Size(236, 296);
            this.lbFirstOption.TabIndex = 5;
            this.lbFirstOption.SelectedIndexChanged += new System.EventHandler(this.lbFirstOption_SelectedIndexChanged);
            // 
            // btClose
            // 
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btClose.Location = new System.Drawing.Point(642, 330);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(72, 23);
            this.btClose.TabIndex = 10;
            this.btClose.Text = "Close";
            // 
            // btAdd
            // 
            this.btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btAdd.Location = new System.Drawing.Point(564, 330);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(72, 23);
            this.btAdd.TabIndex = 9;
            this.btAdd.Text = "Add";
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // lblSummary
            // 
            this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSummary.AutoSize = true;
            this.lblSummary.Location = new System.Drawing.Point(9, 335);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(373, 13);
            this.lblSummary.TabIndex = 13;
            this.lblSummary.Text = "Select options and click Add to create constraints.  Click Close when finished.";
            // 
            // AddConstraintForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btClose;
            this.ClientSize = new System.Drawing.Size(734, 366);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.panelTable);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btAdd);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "AddConstraintForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Constraints";
            this.panelTable.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
