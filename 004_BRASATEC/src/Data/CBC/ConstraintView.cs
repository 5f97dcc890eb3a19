/*
 * Shows the preference constraints held by an ICBCConstraintInfo as one readable line each, with
 * attribute and level names taken from IAttributeInfo. The user can add constraints through a
 * wizard or a grid dialog, or remove the selected ones. AttributeInfo must be assigned before
 * ConstraintInfo, whose setter fills the list. Every change ends in PopulateConstraints, which
 * rebuilds the whole list from the constraint store, so after each rebuild list position i matches
 * constraint i. F1 pressed in either dialog is passed on as OnlineHelpRequested.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Forms.CBC;

namespace BRASATEC.Data.CBC
{
    public partial class ConstraintView : UserControl
    {
        public event EventHandler OnlineHelpRequested;

        public IAttributeInfo AttributeInfo { get; set; }

        /// <summary>
        /// Write-only, and it throws while AttributeInfo is still null because the formatting
        /// methods need it for labels. In the designer, or for a null value, it stores the value
        /// but leaves the list untouched.
        /// </summary>
        public ICBCConstraintInfo ConstraintInfo
        {
            set
            {
                if (AttributeInfo == null)
                    throw new Exception("The attribute interface should be set first.  Somebody really screwed up.");

                IConstraints = value;

                if (DesignMode == false && IConstraints != null)
                    PopulateConstraints();
            }
        }

        public ConstraintView()
        {
            InitializeComponent();
        }

        private void listBoxConstraints_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Remove is usable only while at least one row is selected; the list allows extended
            // multi-selection.
            btRemove.Enabled = (listBoxConstraints.SelectedIndices.Count > 0);
        }

        /// <summary>
        /// Opens the wizard dialog on the same constraint store and attribute info. The list is
        /// rebuilt only when the dialog returns OK, and F1 in the dialog is routed to
        /// ConstraintView_KeyUp.
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e)
        {
            AddConstraintForm dlg = new AddConstraintForm();
            dlg.KeyUp += new KeyEventHandler(ConstraintView_KeyUp);
            dlg.ConstraintInfo = IConstraints;
            dlg.AttributeInfo = AttributeInfo;
            if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                PopulateConstraints();
        }

        private void menuWizard_Click(object sender, EventArgs e)
        {
            // The wizard menu item and the main part of the split Add button open the same dialog.
            btAdd_Click(sender, e);
        }

        private void menuGrid_Click(object sender, EventArgs e)
        {
            // Same flow as btAdd_Click, but with the grid dialog.
            AddConstraintGridForm form = new AddConstraintGridForm();
            form.KeyUp += new KeyEventHandler(ConstraintView_KeyUp);
            form.ConstraintInfo = IConstraints;
            form.AttributeInfo = AttributeInfo;
            if (form.ShowDialog(this) == DialogResult.OK)
                PopulateConstraints();
        }

        private void btRemove_Click(object sender, EventArgs e)
        {
            if (listBoxConstraints.SelectedIndices.Count <= 0)
                return;

            if (MessageBox.Show("Are you sure you want to remove the selected constraint(s)?", "Remove Constraints",
                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            // Removes from the highest selected position down, so no removal can shift a
            // constraint still to be removed. With rows 1 and 3 selected, 3 goes first and 1 is
            // still at 1; in the other order the old constraint 3 would have moved to 2.
            for (int iConstraint = listBoxConstraints.SelectedIndices.Count - 1; iConstraint >= 0; iConstraint--)
                IConstraints.RemoveConstraint(listBoxConstraints.SelectedIndices[iConstraint]);

            PopulateConstraints();
        }

        /// <summary>
        /// Builds text such as 'Size', 'Small' should be preferred over 'Large'. An attribute index
        /// outside 0..count-1 gives UNKNOWNATT_n with both levels as UNKNOWNLEV_n, while a bad
        /// level alone gives UNKNOWNLEV_n for just that level, so bad indices still produce a line.
        /// </summary>
        private string FormatLevelConstraint(int iAtt, int iLev1, int iLev2)
        {
            string strAttLabel = string.Empty;
            string strLev1Label = string.Empty;
            string strLev2Label = string.Empty;

            int iAttributeCount = AttributeInfo.GetAttributeCount();
            if (iAtt >= 0 && iAtt < iAttributeCount)
            {
                strAttLabel = AttributeInfo.GetAttributeLabel(iAtt);
                int iLevelCount = AttributeInfo.GetAttributeLevelCount(iAtt);
                if (iLev1 >= 0 && iLev1 < iLevelCount)
                    strLev1Label = AttributeInfo.GetAttributeLevelLabel(iAtt, iLev1);
                else
                    strLev1Label = string.Format("UNKNOWNLEV_{0}", iLev1);

                if (iLev2 >= 0 && iLev2 < iLevelCount)
                    strLev2Label = AttributeInfo.GetAttributeLevelLabel(iAtt, iLev2);
                else
                    strLev2Label = string.Format("UNKNOWNLEV_{0}", iLev2);
            }
            else
            {
                strAttLabel = string.Format("UNKNOWNATT_{0}", iAtt);
                strLev1Label = string.Format("UNKNOWNLEV_{0}", iLev1);
                strLev2Label = string.Format("UNKNOWNLEV_{0}", iLev2);
            }


            return String.Format("'{0}', '{1}' should be preferred over '{2}'", strAttLabel, strLev1Label, strLev2Label);
        }

        /// <summary>
        /// Gives, for example, 'Price' should be less than zero; a comparator other than
        /// GreaterThan or LessThan leaves the comparator words empty.
        /// </summary>
        private string FormatLinearZeroConstraint(int iAtt, ConstraintComparator comparator)
        {
            string strAttLabel = string.Empty;
            int iAttributeCount = AttributeInfo.GetAttributeCount();
            if (iAtt >= 0 && iAtt < iAttributeCount)
                strAttLabel = AttributeInfo.GetAttributeLabel(iAtt);
            else
                strAttLabel = string.Format("UNKNOWNATT_{0}", iAtt);

            string strComparator = string.Empty;
            if (comparator == ConstraintComparator.GreaterThan)
                strComparator = "greater than";
            else if (comparator == ConstraintComparator.LessThan)
                strComparator = "less than";

            return string.Format("'{0}' should be {1} zero", strAttLabel, strComparator);
        }

        private string FormatTwoLinearsConstraint(int iAtt1, ConstraintComparator comparator, int iAtt2)
        {
            string strAtt1Label = string.Empty;
            string strAtt2Label = string.Empty;
            int iAttributeCount = AttributeInfo.GetAttributeCount();
            if (iAtt1 >= 0 && iAtt1 < iAttributeCount)
            	strAtt1Label = AttributeInfo.GetAttributeLabel(iAtt1);
            else
                strAtt1Label = string.Format("UNKNOWNATT_{0}", iAtt1);

            if (iAtt2 >= 0 && iAtt2 < iAttributeCount)
                strAtt2Label = AttributeInfo.GetAttributeLabel(iAtt2);
            else
                strAtt2Label = string.Format("UNKNOWNATT_{0}", iAtt2);

            // LessThan swaps the placeholders, so attributes A and B with LessThan read 'B' should
            // be preferred over 'A'. Any other comparator leaves the format empty, the result is
            // empty text, and PopulateConstraints lists a placeholder instead.
            string strComparator = string.Empty;
            if (comparator == ConstraintComparator.GreaterThan)
                strComparator = "'{0}' should be preferred over '{1}'";
            else if (comparator == ConstraintComparator.LessThan)
                strComparator = "'{1}' should be preferred over '{0}'";

            return string.Format(strComparator, strAtt1Label, strAtt2Label);
        }

        private void PopulateConstraints()
        {
            listBoxConstraints.Items.Clear();

            int iConstraintCount = IConstraints.GetConstraintCount();
            if (iConstraintCount > 0)
            {
                for (int iConstraint = 0; iConstraint < iConstraintCount; iConstraint++)
                {
                    string strConstraintText = string.Empty;

                    // Each branch reads the constraint's fields through ref parameters preset with
                    // defaults; a type not matched here keeps empty text.
                    ConstraintType type = IConstraints.GetConstraintType(iConstraint);
                    switch (type)
                    {
                        case ConstraintType.Level:
                            {
                                int iAttribute = 0;
                                int iLevel1 = 0;
                                int iLevel2 = 0;
                                IConstraints.GetLevelConstraint(iConstraint, ref iAttribute, ref iLevel1, ref iLevel2);
                                strConstraintText = FormatLevelConstraint(iAttribute, iLevel1, iLevel2);
                            }
                            break;
                        case ConstraintType.LinearZero:
                            {
                                int iAttribute = 0;
                                ConstraintComparator comparator = ConstraintComparator.GreaterThan;
                                IConstraints.GetLinearZeroConstraint(iConstraint, ref iAttribute, ref comparator);
                                strConstraintText = FormatLinearZeroConstraint(iAttribute, comparator);
                            }
                            break;
                        case ConstraintType.TwoLinears:
                            {
                                int iAttribute1 = 0;
                                int iAttribute2 = 0;
                                ConstraintComparator comparator = ConstraintComparator.GreaterThan;
                                IConstraints.GetTwoLinearsConstraint(iConstraint, ref iAttribute1, ref comparator, ref iAttribute2);
                                strConstraintText = FormatTwoLinearsConstraint(iAttribute1, comparator, iAttribute2);
                            }
                            break;
                    }

                    // Constraints whose text is empty, from an unknown type or comparator, are
                    // listed as a placeholder, so list position i stays constraint i for removal.
                    if (strConstraintText == string.Empty)
                        strConstraintText = string.Format("UNKNOWNCONSTRAINT_{0}", iConstraint);
                    listBoxConstraints.Items.Add(strConstraintText);
                }
            }
            // Called directly to bring the Remove button in line with the rebuilt list, for
            // example disabling it when nothing is selected after a removal.
            listBoxConstraints_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void ConstraintView_KeyUp(object sender, KeyEventArgs e)
        {
            // Acts on F1 only, and marks the key handled even when nobody subscribes to
            // OnlineHelpRequested; other keys pass through.
            if (e.KeyCode == Keys.F1)
            {
                if (OnlineHelpRequested != null)
                    OnlineHelpRequested(this, EventArgs.Empty);

                e.Handled = true;
            }
        }

        /// <summary>
        /// Set only through ConstraintInfo. The add, remove and populate paths use it without a
        /// null check, so ConstraintInfo must be set before the user acts.
        /// </summary>
        private ICBCConstraintInfo IConstraints;
    }
}
