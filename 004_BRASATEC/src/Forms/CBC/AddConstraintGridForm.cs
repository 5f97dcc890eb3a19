/*
 * Builds its grid and buttons in code. On Load it fills the attribute column with the categorical
 * attributes only and records their indices in lstAttributes, so a combo item's position maps back
 * to the real attribute index. Picking an attribute in a row refills that row's own level lists.
 * The Add button walks every row and turns each into one AddLevelConstraint call, using the
 * positions in those per-row lists as level indices.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BRASATEC.Data.CBC;
using BRASATEC.Data.ConjointAttributes;

namespace BRASATEC.Forms.CBC
{
    /// <summary>
    /// Dialog that adds several level constraints at once: each grid row names a categorical
    /// attribute, the level to prefer and the level it is preferred to. Add writes every complete
    /// row with two different levels into the constraint info. ConstraintInfo and AttributeInfo
    /// must be set before the form is shown.
    /// </summary>
    public class AddConstraintGridForm : Form
    {
        public ICBCConstraintInfo ConstraintInfo { set { IConstraints = value; } }
        public IAttributeInfo AttributeInfo { set { IAttributes = value; } }

        public AddConstraintGridForm()
        {
            // The level columns get no column-wide items; each row's level cells receive their own
            // lists when an attribute is chosen.
            colAttribute = new DataGridViewComboBoxColumn { HeaderText = "Attribute", Width = 200, FlatStyle = FlatStyle.Flat };
            colPreferred = new DataGridViewComboBoxColumn { HeaderText = "Prefer level", Width = 180, FlatStyle = FlatStyle.Flat };
            colOther = new DataGridViewComboBoxColumn { HeaderText = "to level", Width = 180, FlatStyle = FlatStyle.Flat };

            gridConstraints = new BRASATEC.Forms.Controls.DataGridView
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Location = new System.Drawing.Point(12, 12),
                Size = new System.Drawing.Size(610, 300),
                ShowRowNumbers = true
            };
            gridConstraints.Columns.AddRange(new DataGridViewColumn[] { colAttribute, colPreferred, colOther });
            gridConstraints.CellValueChanged += gridConstraints_CellValueChanged;
            // Committing on every dirty change makes a combo choice raise CellValueChanged at once
            // instead of when the cell loses focus, so the level lists refill as soon as an
            // attribute is picked.
            gridConstraints.CurrentCellDirtyStateChanged += (s, e) => gridConstraints.CommitEdit(DataGridViewDataErrorContexts.Commit);
            // Grid data errors are swallowed instead of thrown, such as a cell value that is not
            // among its combo items.
            gridConstraints.DataError += (s, e) => e.ThrowException = false;

            // With DialogResult OK, a click runs btSave_Click and the modal form then closes with
            // OK.
            btSave = new Button { Text = "Add", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new System.Drawing.Point(472, 322), Size = new System.Drawing.Size(72, 23) };
            btCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new System.Drawing.Point(550, 322), Size = new System.Drawing.Size(72, 23) };
            btSave.Click += btSave_Click;

            Controls.Add(gridConstraints);
            Controls.Add(btSave);
            Controls.Add(btCancel);
            AcceptButton = btSave;
            CancelButton = btCancel;
            ClientSize = new System.Drawing.Size(634, 357);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            KeyPreview = true;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add Constraints";
            Load += AddConstraintGridForm_Load;
        }

        private void AddConstraintGridForm_Load(object sender, EventArgs e)
        {
            // Only categorical attributes have levels to order against each other.
            lstAttributes.Clear();
            // lstAttributes[k] holds the attribute index of the k-th combo item: with attributes 0
            // and 2 categorical and 1 not, item 1 maps to attribute 2.
            for (int i = 0; i < IAttributes.GetAttributeCount(); i++)
            {
                if (IAttributes.GetAttributeCodingMethod(i) != AttributeCodingMethod.Categorical) continue;
                lstAttributes.Add(i);
                colAttribute.Items.Add(IAttributes.GetAttributeLabel(i));
            }
        }

        /// <summary>
        /// A new attribute in a row refills that row's level lists and clears its levels.
        /// </summary>
        private void gridConstraints_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header-row events and changes in the level columns, including those raised
            // by the clearing below.
            if (e.RowIndex < 0 || e.ColumnIndex != colAttribute.Index) return;

            DataGridViewRow row = gridConstraints.Rows[e.RowIndex];
            DataGridViewComboBoxCell cellPreferred = (DataGridViewComboBoxCell)row.Cells[colPreferred.Index];
            DataGridViewComboBoxCell cellOther = (DataGridViewComboBoxCell)row.Cells[colOther.Index];
            // Values are cleared before the item lists so no cell keeps a level that is not in its
            // new list.
            cellPreferred.Value = null;
            cellOther.Value = null;
            cellPreferred.Items.Clear();
            cellOther.Items.Clear();

            int iAttribute = RowAttribute(row);
            // A cleared or unknown attribute leaves both level cells empty with no items.
            if (iAttribute < 0) return;
            for (int j = 0; j < IAttributes.GetAttributeLevelCount(iAttribute); j++)
            {
                string strLevel = IAttributes.GetAttributeLevelLabel(iAttribute, j);
                cellPreferred.Items.Add(strLevel);
                cellOther.Items.Add(strLevel);
            }
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in gridConstraints.Rows)
            {
                int iAttribute = RowAttribute(row);
                if (iAttribute < 0) continue;
                // A level's position in the cell's items is its level index, since the items were
                // added in level order; an empty value gives -1.
                int iPreferred = ((DataGridViewComboBoxCell)row.Cells[colPreferred.Index]).Items.IndexOf(row.Cells[colPreferred.Index].Value);
                int iOther = ((DataGridViewComboBoxCell)row.Cells[colOther.Index]).Items.IndexOf(row.Cells[colOther.Index].Value);
                // Rows missing a level, or naming the same level twice, are skipped without a
                // message.
                if (iPreferred < 0 || iOther < 0 || iPreferred == iOther) continue;
                IConstraints.AddLevelConstraint(iAttribute, iPreferred, iOther);
            }
        }

        /// <summary>
        /// The attribute index chosen in the row, or -1.
        /// </summary>
        private int RowAttribute(DataGridViewRow row)
        {
            int iItem = colAttribute.Items.IndexOf(row.Cells[colAttribute.Index].Value);
            // Maps the combo item's position back through lstAttributes; a null or unlisted value
            // gives -1.
            return iItem < 0 ? -1 : lstAttributes[iItem];
        }

        private readonly BRASATEC.Forms.Controls.DataGridView gridConstraints;
        private readonly DataGridViewComboBoxColumn colAttribute;
        private readonly DataGridViewComboBoxColumn colPreferred;
        private readonly DataGridViewComboBoxColumn colOther;
        private readonly Button btSave;
        private readonly Button btCancel;

        private ICBCConstraintInfo IConstraints;
        private IAttributeInfo IAttributes;
        private readonly List<int> lstAttributes = new List<int>();
    }
}
