/*
 * Shows the constraints held by an IConstraintInfo as text in a multi-select list box and lets the
 * user add or remove them. Initialize must be called before the buttons are used: it stores the
 * four collaborators, subscribes to the data provider's ModelChanged and fills the list. Adding
 * goes through a modal AddConstraintForm whose ConstraintAdded event refills the list. Removal and
 * model changes edit ConstraintInfo directly and then refill. Each list position equals a
 * constraint index, because PopulateConstraints adds one line per constraint in index order.
 */
using System;
using System.Windows.Forms;
using BRASATEC.Data.Conjoint.Attributes.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.WinForms.Application;

namespace BRASATEC.Desktop.WinForms.Mbc.Data
{
    /// <summary>
    /// ConstraintView is a user control that manages interaction with IConstraintInfo. 
    /// Allows the viewing or removal of current constraints and adding of new ones
    /// through the AddConstraintForm.
    /// </summary>
    public partial class ConstraintView : UserControl
    {
        #region Data / Events

        public event EventHandler OnlineHelpRequested;

        private IConstraintInfo ConstraintInfo;
        private IConstraintDataProvider DataProvider;
        private IVariableInfo VariableInfo;
        private IWinFormsApplicationSettings AppSettings;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ConstraintView()
        {
            InitializeComponent();
        }

        public void Initialize(IConstraintInfo constraints, IConstraintDataProvider dataprovider,
            IVariableInfo varinfo, IWinFormsApplicationSettings appsettings)
        {
            // Exceptions thrown while storing the collaborators or filling the list are caught and
            // discarded, so setup stops at the failing step without telling the caller.
            try
            {
                ConstraintInfo = constraints;
                DataProvider = dataprovider;
                DataProvider.ModelChanged += new EventHandler(DataProvider_ModelChanged);
                VariableInfo = varinfo;
                AppSettings = appsettings;
                PopulateConstraints();
            }
            catch { }
        }

        #endregion

        #region Action Handlers

        private void listBoxConstraints_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Remove is enabled only while at least one constraint is selected.
            // PopulateConstraints calls this after refilling so the button matches the now empty
            // selection.
            this.tsbtRemove.Enabled = (this.listBoxConstraints.SelectedIndices.Count > 0);
        }

        private void tsbtAdd_Click(object sender, EventArgs e)
        {
            AddConstraintForm f = new AddConstraintForm();
            AppSettings.FormStateManager.Attach(f);
            f.Initialize(this.ConstraintInfo, this.DataProvider, this.VariableInfo);
            // Each ConstraintAdded raised by the dialog refills the list from ConstraintInfo.
            f.ConstraintAdded += ((EventHandler)delegate(object o, EventArgs arg)
            {
                PopulateConstraints();
            });
            f.ShowDialog(this);
        }

        private void tsbtRemove_Click(object sender, EventArgs e)
        {
            if (this.listBoxConstraints.SelectedIndices.Count > 0)
            {
                if (System.Windows.Forms.MessageBox.Show("Are you sure you want to remove the selected constraint(s)?",
                    "Remove Constraints", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                    == DialogResult.No)
                    return;
                // Selected indices are removed from highest to lowest, so each removal leaves the
                // indexes still to be removed unchanged. For example, with 1 and 3 selected,
                // removing 1 first would shift the old 3 to 2.
                for (int i = this.listBoxConstraints.SelectedIndices.Count - 1; i >= 0; i--)
                    ConstraintInfo.RemoveConstraint(this.listBoxConstraints.SelectedIndices[i]);
                PopulateConstraints();
            }
        }

        /// <summary>
        /// Drops every constraint that no longer fits the model. A part-worth constraint needs its
        /// variable present and coded None or PartWorth. A linear-zero constraint needs its
        /// variable present with a coding other than None. A two-linears constraint needs both
        /// variables present and neither coded None. The list is refilled only if something was
        /// removed.
        /// </summary>
        private void DataProvider_ModelChanged(object sender, EventArgs e)
        {
            bool bChanged = false;

            // The walk goes backward so removing constraint i does not shift the indexes of
            // constraints not yet checked.
            for (int i = ConstraintInfo.ConstraintCount - 1; i >= 0 ; i--)
            {
                bool bKillIt = false;
                Constraint c = ConstraintInfo.GetConstraint(i);
                if (c is PartWorthConstraint)
                {
                    PartWorthConstraint pc = c as PartWorthConstraint;
                    if (!DataProvider.ContainsVariableSpec(pc.Variable))
                        bKillIt = true;
                    else if (DataProvider.GetVariableSpecCoding(pc.Variable) != AttributeCodingMethod.None
                        && DataProvider.GetVariableSpecCoding(pc.Variable) != AttributeCodingMethod.PartWorth)
                        bKillIt = true;
                }
                else if (c is LinearZeroConstraint)
                {
                    LinearZeroConstraint lz = c as LinearZeroConstraint;
                    if (!DataProvider.ContainsVariableSpec(lz.Variable))
                        bKillIt = true;
                    else
                    {
                        AttributeCodingMethod eCoding = DataProvider.GetVariableSpecCoding(lz.Variable);
                        if (eCoding == AttributeCodingMethod.None)
                            bKillIt = true;
                    }
                }
                else if (c is TwoLinearsConstraint)
                {
                    TwoLinearsConstraint tl = c as TwoLinearsConstraint;
                    if (!DataProvider.ContainsVariableSpec(tl.Variable1))
                        bKillIt = true;
                    else
                    {
                        AttributeCodingMethod eCoding = DataProvider.GetVariableSpecCoding(tl.Variable1);
                        if (eCoding == AttributeCodingMethod.None)
                            bKillIt = true;
                    }
                    // Variable2 is checked even when Variable1 has already failed; either failure
                    // alone marks the constraint for removal.
                    if (!DataProvider.ContainsVariableSpec(tl.Variable2))
                        bKillIt = true;
                    else
                    {
                        AttributeCodingMethod eCoding = DataProvider.GetVariableSpecCoding(tl.Variable2);
                        if (eCoding == AttributeCodingMethod.None)
                            bKillIt = true;
                    }
                }

                if (bKillIt)
                {
                    ConstraintInfo.RemoveConstraint(i);
                    bChanged = true;
                }
            }

            if (bChanged)
                PopulateConstraints();
        }

        /// <summary>
        /// Fill the list box with the constraint descriptions.
        /// </summary>
        private void PopulateConstraints()
        {
            this.listBoxConstraints.Items.Clear();
            for (int i = 0; i < this.ConstraintInfo.ConstraintCount; i++)
            {
                Constraint c = this.ConstraintInfo.GetConstraint(i);
                // The line's text comes from the constraint's own ToString, given the variable
                // info and data provider.
                this.listBoxConstraints.Items.Add(c.ToString(VariableInfo, DataProvider));
            }
            listBoxConstraints_SelectedIndexChanged(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// F1 raises OnlineHelpRequested when a handler is attached and marks the key as handled
        /// either way.
        /// </summary>
        private void ConstraintView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                if (OnlineHelpRequested != null)
                    OnlineHelpRequested(this, EventArgs.Empty);
                e.Handled = true;
            }
        }
    }
}
