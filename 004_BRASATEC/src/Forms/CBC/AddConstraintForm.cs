/*
 * Dialog that adds CBC constraints for one attribute through ICBCConstraintInfo, using three
 * cascaded list boxes: attribute, option, and a second level. ConstraintInfo and AttributeInfo
 * must be set before the form loads, because Load builds the attribute list from IAttributes. Each
 * selection handler refills or disables the next list, enables Add only when a complete choice
 * exists, and finishes by refreshing the summary label. Mapping arrays translate list rows into
 * attribute or level indices. The first two option rows are always the whole-attribute constraints
 * and map to -1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data;
using BRASATEC.Data.ConjointAttributes;
using BRASATEC.Data.CBC;

namespace BRASATEC.Forms.CBC
{
    #region Forms

    #region AddConstraintForm

    public class AddConstraintForm : Form
    {
        #region Properties

        /// <summary>
        /// Write-only; the stored interfaces are used by every handler and list builder, so both
        /// must be set before the form is shown.
        /// </summary>
        public ICBCConstraintInfo ConstraintInfo { set { IConstraints = value; } }
        public IAttributeInfo AttributeInfo { set { IAttributes = value; } }

        #endregion

        #region Constructor

        public AddConstraintForm()
        {
            InitializeComponent();
        }

        #endregion

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btSave = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.listBoxSelectAttribute = new System.Windows.Forms.ListBox();
            this.lblSelectAttribute = new System.Windows.Forms.Label();
            this.lblSelectOption = new System.Windows.Forms.Label();
            this.listBoxSelectOption = new System.Windows.Forms.ListBox();
            this.listBoxSelectLevel2 = new System.Windows.Forms.ListBox();
            this.lblSummary = new System.Windows.Forms.Label();
            this.toolTipText = new System.Windows.Forms.ToolTip(this.components);
            this.panelTable = new System.Windows.Forms.TableLayoutPanel();
            this.panelTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // btSave
            // 
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btSave.Location = new System.Drawing.Point(564, 331);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(72, 23);
            this.btSave.TabIndex = 0;
            this.btSave.Text = "Add";
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(642, 331);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(72, 23);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Cancel";
            // 
            // listBoxSelectAttribute
            // 
            this.listBoxSelectAttribute.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxSelectAttribute.HorizontalScrollbar = true;
            this.listBoxSelectAttribute.IntegralHeight = false;
            this.listBoxSelectAttribute.Location = new System.Drawing.Point(0, 16);
            this.listBoxSelectAttribute.Margin = new System.Windows.Forms.Padding(0);
            this.listBoxSelectAttribute.Name = "listBoxSelectAttribute";
            this.listBoxSelectAttribute.Size = new System.Drawing.Size(236, 286);
            this.listBoxSelectAttribute.TabIndex = 4;
            this.listBoxSelectAttribute.SelectedIndexChanged += new System.EventHandler(this.listBoxSelectAttribute_SelectedIndexChanged);
            // 
            // lblSelectAttribute
            // 
            this.lblSelectAttribute.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSelectAttribute.Location = new System.Drawing.Point(0, 0);
            this.lblSelectAttribute.Margin = new System.Windows.Forms.Padding(0);
            this.lblSelectAttribute.Name = "lblSelectAttribute";
            this.lblSelectAttribute.Size = new System.Drawing.Size(236, 16);
            this.lblSelectAttribute.TabIndex = 2;
            this.lblSelectAttribute.Text = "Select Attribute";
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
            // listBoxSelectOption
            // 
            this.listBoxSelectOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxSelectOption.Enabled = false;
            this.listBoxSelectOption.HorizontalScrollbar = true;
            this.listBoxSelectOption.IntegralHeight = false;
            this.listBoxSelectOption.Items.AddRange(new object[] {
            "No attribute is selected"});
            this.listBoxSelectOption.Location = new System.Drawing.Point(236, 16);
            this.listBoxSelectOption.Margin = new System.Windows.Forms.Padding(0);
            this.listBoxSelectOption.Name = "listBoxSelectOption";
            this.listBoxSelectOption.Size = new System.Drawing.Size(236, 286);
            this.listBoxSelectOption.TabIndex = 5;
            this.listBoxSelectOption.SelectedIndexChanged += new System.EventHandler(this.listBoxSelectOption_SelectedIndexChanged);
            // 
            // listBoxSelectLevel2
            // 
            this.listBoxSelectLevel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxSelectLevel2.Enabled = false;
            this.listBoxSelectLevel2.HorizontalScrollbar = true;
            this.listBoxSelectLevel2.IntegralHeight = false;
            this.listBoxSelectLevel2.Items.AddRange(new object[] {
            "Not available for current option"});
            this.listBoxSelectLevel2.Location = new System.Drawing.Point(472, 16);
            this.listBoxSelectLevel2.Margin = new System.Windows.Forms.Padding(0);
            this.listBoxSelectLevel2.Name = "listBoxSelectLevel2";
            this.listBoxSelectLevel2.Size = new System.Drawing.Size(238, 286);
            this.listBoxSelectLevel2.TabIndex = 6;
            this.listBoxSelectLevel2.SelectedIndexChanged += new System.EventHandler(this.listBoxSelectLevel2_SelectedIndexChanged);
            // 
            // lblSummary
            // 
            this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSummary.ForeColor = System.Drawing.Color.Blue;
            this.lblSummary.Location = new System.Drawing.Point(12, 317);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(550, 40);
            this.lblSummary.TabIndex = 7;
            this.lblSummary.Text = "This will create xx constraints for this attribute.  This test must be very long " +
                "so that we can test the length of text that can fit into this label control.";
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
            this.panelTable.Controls.Add(this.lblSelectAttribute, 0, 0);
            this.panelTable.Controls.Add(this.lblSelectOption, 1, 0);
            this.panelTable.Controls.Add(this.listBoxSelectLevel2, 2, 1);
            this.panelTable.Controls.Add(this.listBoxSelectAttribute, 0, 1);
            this.panelTable.Controls.Add(this.listBoxSelectOption, 1, 1);
            this.panelTable.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.panelTable.Location = new System.Drawing.Point(12, 12);
            this.panelTable.Name = "panelTable";
            this.panelTable.RowCount = 2;
            this.panelTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.panelTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.panelTable.Size = new System.Drawing.Size(710, 302);
            this.panelTable.TabIndex = 8;
            // 
            // AddConstraintForm
            // 
            this.AcceptButton = this.btSave;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(734, 366);
            this.Controls.Add(this.panelTable);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddConstraintForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Constraint";
            this.Load += new System.EventHandler(this.FormAddEditConstraint_Load);
            this.panelTable.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        #region Form Event Handlers

        private void FormAddEditConstraint_Load(object sender, EventArgs e)
        {
            // CreateAttributeList also fills aiAttributeIndices, which IdxToAtt depends on, so it
            // must run before any selection handler. The direct call then sets the initial
            // disabled state, because nothing is selected yet.
            listBoxSelectAttribute.Items.AddRange((object[])CreateAttributeList());
            listBoxSelectAttribute_SelectedIndexChanged(this, EventArgs.Empty);
        }

        #region Selection event handlers

        private void listBoxSelectAttribute_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The option list is rebuilt for the chosen attribute's coding. The rebuilt list has
            // no selection, so the direct call disables Add and the level list until an option is
            // picked.
            if (listBoxSelectAttribute.SelectedIndex > -1)
            {
                toolTipText.SetToolTip(listBoxSelectAttribute, listBoxSelectAttribute.Items[listBoxSelectAttribute.SelectedIndex].ToString());
                listBoxSelectOption.Enabled = true;
                listBoxSelectOption.Items.Clear();
                listBoxSelectOption.Items.AddRange((object[])CreateOptionList());
                listBoxSelectOption_SelectedIndexChanged(this, EventArgs.Empty);
            }
            else
            {
                // With no attribute selected, both dependent lists are disabled and show
                // placeholder text.
                toolTipText.SetToolTip(listBoxSelectAttribute, String.Empty);
                btSave.Enabled = false;
                listBoxSelectOption.Enabled = false;
                listBoxSelectOption.Items.Clear();
                listBoxSelectOption.Items.Add("No attribute is selected");
                listBoxSelectLevel2.Enabled = false;
                listBoxSelectLevel2.Items.Clear();
                listBoxSelectLevel2.Items.Add("Not available for current option");
            }
            UpdateSummary();
        }

        private void listBoxSelectOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxSelectOption.SelectedIndex > -1 && listBoxSelectOption.Enabled)
            {
                toolTipText.SetToolTip(listBoxSelectOption, listBoxSelectOption.Items[listBoxSelectOption.SelectedIndex].ToString());
                // Rows 0 and 1 are whole-attribute constraints that need no second choice, so Add
                // is enabled at once.
                if (listBoxSelectOption.SelectedIndex < 2)
                {
                    btSave.Enabled = true;
                    listBoxSelectLevel2.Enabled = false;
                    listBoxSelectLevel2.Items.Clear();
                    listBoxSelectLevel2.Items.Add("Not available for current option");
                }
                else
                {
                    // A categorical level preference needs a second level to compare against; a
                    // linear preference for another attribute is already complete.
                    if (IAttributes.GetAttributeCodingMethod(IdxToAtt(listBoxSelectAttribute.SelectedIndex)) == AttributeCodingMethod.Categorical)
                    {
                        listBoxSelectLevel2.Enabled = true;
                        listBoxSelectLevel2.Items.Clear();
                        listBoxSelectLevel2.Items.AddRange((object[])CreateLevel2List());
                        // The new level list has no selection, so this call keeps Add disabled
                        // until a level is chosen.
                        listBoxSelectLevel2_SelectedIndexChanged(this, EventArgs.Empty);
                    }
                    else
                    {
                        btSave.Enabled = true;
                        listBoxSelectLevel2.Enabled = false;
                        listBoxSelectLevel2.Items.Clear();
                        listBoxSelectLevel2.Items.Add("Not available for current option");
                    }
                }
            }
            else
            {
                toolTipText.SetToolTip(listBoxSelectOption, String.Empty);
                btSave.Enabled = false;
                listBoxSelectLevel2.Enabled = false;
                listBoxSelectLevel2.Items.Clear();
                listBoxSelectLevel2.Items.Add("Not available for current option");
            }
            UpdateSummary();
        }

        private void listBoxSelectLevel2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While disabled, the level list holds only placeholder text, so its selection is
            // ignored.
            if (listBoxSelectLevel2.Enabled)
            {
                if (listBoxSelectLevel2.SelectedIndex > -1)
                {
                    btSave.Enabled = true;
                    toolTipText.SetToolTip(listBoxSelectLevel2, listBoxSelectLevel2.Items[listBoxSelectLevel2.SelectedIndex].ToString());
                }
                else
                {
                    btSave.Enabled = false;
                    toolTipText.SetToolTip(listBoxSelectLevel2, String.Empty);
                }
            }
            else
            {
                toolTipText.SetToolTip(listBoxSelectLevel2, String.Empty);
            }
            UpdateSummary();
        }

        #endregion

        /// <summary>
        /// Adds the constraints for the current selections; the button's DialogResult of OK then
        /// closes the dialog.
        /// </summary>
        private void btSave_Click(object sender, EventArgs e)
        {
            bool bChanges = false;
            if (listBoxSelectAttribute.SelectedIndex > -1)
            {
                int iAttribute = IdxToAtt(listBoxSelectAttribute.SelectedIndex);
                AttributeCodingMethod eAttCoding = IAttributes.GetAttributeCodingMethod(iAttribute);
                int iLevels = IAttributes.GetAttributeLevelCount(iAttribute);
                // Rows 0 and 1 constrain the whole attribute; later rows compare one level or
                // attribute with another.
                if (listBoxSelectOption.SelectedIndex < 2)
                {
                    if (listBoxSelectOption.SelectedIndex == 1)
                    {
                        if (eAttCoding == AttributeCodingMethod.Categorical)
                        {
                            // Worst-to-best adds one constraint per adjacent pair, with the higher
                            // level first. As at 557, the first level is the preferred one. With 4
                            // levels this adds (1,0), (2,1) and (3,2), three constraints, matching
                            // the summary's iLevels - 1.
                            for (int i = 0; i < (iLevels - 1); i++)
                            {
                                bChanges |= IConstraints.AddLevelConstraint(iAttribute, i + 1, i);
                            }
                        }
                        else
                        {
                            // Linear and discrete linear attributes take a single sign constraint
                            // instead of level pairs.
                            bChanges |= IConstraints.AddLinearZeroConstraint(iAttribute, ConstraintComparator.LessThan);
                        }
                    }
                    else if (listBoxSelectOption.SelectedIndex == 0)
                    {
                        if (eAttCoding == AttributeCodingMethod.Categorical)
                        {
                            for (int i = 0; i < (iLevels - 1); i++)
                            {
                                // Best-to-worst reverses each pair, so level i is preferred to
                                // level i + 1.
                                bChanges |= IConstraints.AddLevelConstraint(iAttribute, i, i + 1);
                            }
                        }
                        else
                        {
                            bChanges |= IConstraints.AddLinearZeroConstraint(iAttribute, ConstraintComparator.GreaterThan);
                        }
                    }
                }
                else
                {
                    if (eAttCoding == AttributeCodingMethod.Categorical)
                    {
                        if (listBoxSelectLevel2.SelectedIndex > -1)
                        {
                            // List rows are mapped back to level indices through the arrays filled
                            // by CreateOptionList and CreateLevel2List.
                            int iLevel1 = aiIndicesToOption[listBoxSelectOption.SelectedIndex];
                            int iLevel2 = aiIndicesToLevel2[listBoxSelectLevel2.SelectedIndex];
                            bChanges |= IConstraints.AddLevelConstraint(iAttribute, iLevel1, iLevel2);
                        }
                    }
                    else
                    {
                        // For linear codings the option row maps to another attribute's index, and
                        // the selected attribute is constrained to be greater than it.
                        int iOtherAttribute = aiIndicesToOption[listBoxSelectOption.SelectedIndex];
                        bChanges |= IConstraints.AddTwoLinearsConstraint(iAttribute, ConstraintComparator.GreaterThan, iOtherAttribute);
                    }
                }
            }
        }

        #endregion

        #region Private fields

        private ListBox listBoxSelectAttribute;
        private Label lblSelectAttribute;
        private Label lblSelectOption;
        private ListBox listBoxSelectOption;
        private ListBox listBoxSelectLevel2;
        private Label lblSummary;
        private Button btSave;
        private Button btCancel;
        private ToolTip toolTipText;
        private TableLayoutPanel panelTable;
        private IContainer components;

        private ICBCConstraintInfo IConstraints;        // constraint info
        private IAttributeInfo IAttributes;             // attribute info
        /// <summary>
        /// Attributes coded Monotonic are stored as -1 because they are never listed.
        /// </summary>
        private int[] aiAttributeIndices;               // maps an attribute index to its corresponding 
                                                        // index to listBoxSelectAttribute  
        private int[] aiIndicesToOption;                // maps list index (option) to an attribute/level index
        /// <summary>
        /// Rebuilt whenever the level list is refilled.
        /// </summary>
        private int[] aiIndicesToLevel2;                // maps list index (level2) to an attribute/level index

        #endregion

        #region Private functions
        
        /// <summary>
        ///  Create the list of attributes that can be selected for user
        ///  to add specification constraints for
        /// </summary>
        /// <returns>List of attributes that can be constraint</returns>
        private string[] CreateAttributeList()
        {
            // Only Categorical, Linear and DiscreteLinear attributes are listed, in attribute
            // order and numbered consecutively. Attributes A categorical, B monotonic and C linear
            // give rows "A [...]" and "C [...]" and aiAttributeIndices {0, -1, 1}.
            int iAttributes = IAttributes.GetAttributeCount();
            aiAttributeIndices = new int[iAttributes];

            List<string> lstrValues = new List<string>();       // value of list item to be displayed
            int iIndex = 0;
            for (int i = 0; i < iAttributes; ++i)
            {
                string strLabel = IAttributes.GetAttributeLabel(i);
                AttributeCodingMethod eCoding = IAttributes.GetAttributeCodingMethod(i);
                switch (eCoding)
                {
                    case AttributeCodingMethod.Categorical:                     // these can be constrained
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.DiscreteLinear:
                        lstrValues.Add(String.Format("{0} [{1}]", strLabel, IAttributes.GetAttributeCodingMethodString(eCoding)));
                        aiAttributeIndices[i] = iIndex++;
                        break;
                    case AttributeCodingMethod.Monotonic:                       // these can NOT be constrained
                        aiAttributeIndices[i] = -1;
                        break;
                    default:
                        break;
                }
            }

            return lstrValues.ToArray();
        }

        /// <summary>
        /// Create list of options user can select for selected attribute
        /// </summary>
        /// <returns>List of options the user can add constraint for</returns>
        private string[] CreateOptionList()
        {
            if (listBoxSelectAttribute.SelectedIndex == -1)
            {
                return null;
            }
            
            // Determine which options to display based on selected attribute's coding
            // Categorical coding can be both constraint best to worst or worst to best
            // Linear and Discrete Linear codings can only be constrained to be 
            // either less than or greater than zero
            int iAttribute = IdxToAtt(listBoxSelectAttribute.SelectedIndex);
            List<string> lstrValues = null;     // value of list item to be displayed
            switch (IAttributes.GetAttributeCodingMethod(iAttribute))
            {
                case AttributeCodingMethod.Categorical:
                    int iLevels = IAttributes.GetAttributeLevelCount(iAttribute);

                    // A categorical attribute with 3 levels gives the rows best-to-worst,
                    // worst-to-best, Prefer L0, Prefer L1 and Prefer L2, with aiIndicesToOption
                    // {-1, -1, 0, 1, 2}.
                    lstrValues = new List<string>(iLevels + 2);
                    aiIndicesToOption = new int[iLevels + 2];
                    lstrValues.Add("Constrain best-to-worst");
                    aiIndicesToOption[0] = -1;
                    lstrValues.Add("Constrain worst-to-best");
                    aiIndicesToOption[1] = -1;
                    for (int i = 0; i < iLevels; ++i)
                    {
                        lstrValues.Add(String.Format("Prefer '{0}' to", IAttributes.GetAttributeLevelLabel(iAttribute, i)));
                        aiIndicesToOption[i + 2] = i;
                    }
                    break;
                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.DiscreteLinear:
                    // for linear and discrete linear self attribute is not counted
                    // and self should not be allowed to appear in the list of attributes to prefer this attribute to
                    int iAttributes = IAttributes.GetAttributeCount();
                    List<int> liOtherAttributes = new List<int>();
                    for (int i = 0; i < iAttributes; ++i)
                    {
                        if (i == iAttribute)
                        {
                            continue;
                        }
                        switch (IAttributes.GetAttributeCodingMethod(i))
                        {
                            // only linear attributes are listed
                            case AttributeCodingMethod.Linear:
                            case AttributeCodingMethod.DiscreteLinear:
                                liOtherAttributes.Add(i);
                                break;
                            default:
                                break;
                        }
                    }

                    lstrValues = new List<string>(liOtherAttributes.Count + 2);
                    aiIndicesToOption = new int[liOtherAttributes.Count + 2];
                    lstrValues.Add("Constrain greater than zero");
                    aiIndicesToOption[0] = -1;
                    lstrValues.Add("Constrain less than zero");
                    aiIndicesToOption[1] = -1;
                    for (int i = 0; i < liOtherAttributes.Count; ++i)
                    {
                        int iOtherAttribute = liOtherAttributes[i];
                        lstrValues.Add(String.Format("Prefer to '{0}'", IAttributes.GetAttributeLabel(iOtherAttribute)));
                        aiIndicesToOption[i + 2] = iOtherAttribute;
                    }
                    break;
                default:
                    break;
            }

            // Other codings produce no list.
            return lstrValues == null ? null : lstrValues.ToArray();
        }

        /// <summary>
        /// Create second list of options the use can choose from to compare 
        /// selected option category to
        /// </summary>
        /// <returns>List of categories to validate selected attribute's selected other category against</returns>
        private string[] CreateLevel2List()
        {
            // if no attribute is selected return no options
            if (listBoxSelectAttribute.SelectedIndex == -1)
            {
                return null;
            }

            // if the first 2 options are selected return no options
            if (listBoxSelectOption.SelectedIndex < 2)
            {
                return null;
            }

            // if the attribute is not categorical return no options
            int iAttribute = IdxToAtt(listBoxSelectAttribute.SelectedIndex);
            if (IAttributes.GetAttributeCodingMethod(iAttribute) != AttributeCodingMethod.Categorical)
            {
                return null;
            }

            // can't constraint/prefer self to self
            int iSelectedOption = listBoxSelectOption.SelectedIndex - 2;

            // retrieve selected attribute's coding method
            List<string> lstrValues;            // value of list item to be displayed
            List<int> liIdxOption;              // value of list item to be stored
            switch (IAttributes.GetAttributeCodingMethod(iAttribute))
            {
                case AttributeCodingMethod.Categorical:
                    liIdxOption = new List<int>();
                    int iLevels = IAttributes.GetAttributeLevelCount(iAttribute);
                    for (int i = 0; i < iLevels; ++i)
                    {
                        // With 4 levels and level 1 selected, the list holds levels 0, 2 and 3, so
                        // aiIndicesToLevel2 is {0, 2, 3}.
                        if (i != iSelectedOption) // can't constrain/prefer self to self
                        {
                            liIdxOption.Add(i);
                        }
                    }

                    lstrValues = new List<string>(iLevels - 1);
                    aiIndicesToLevel2 = new int[iLevels - 1];
                    for (int i = 0; i < iLevels - 1; ++i)
                    {
                        int iIdx = liIdxOption[i];

                        lstrValues.Add(IAttributes.GetAttributeLevelLabel(iAttribute, iIdx));

                        aiIndicesToLevel2[i] = iIdx;
                    }
                    break;
                default:
                    return null;
            }

            return lstrValues.ToArray();
        }

        /// <summary>
        /// Convert attribute indices to a listBoxSelectAttribute index
        /// </summary>
        /// <param name="iAtt">Index of an attribute</param>
        /// <returns>Corresponding item index of the attribute in listBoxSelectAttribute</returns>
        private int AttToIdx(int iAtt)
        {
            return aiAttributeIndices[iAtt];
        }

        /// <summary>
        /// Convert listBoxSelectAttribute index to an attribute index
        /// </summary>
        /// <param name="iIdx">Index of an item in listBoxSelectAttribute</param>
        /// <returns>Corresponding attribute index of the item in listBoxSelectAttribute</returns>
        private int IdxToAtt(int iIdx)
        {
            // The inverse of AttToIdx, found by a linear search over all attributes. It returns -1
            // when no attribute maps to the given row.
            int iAttributes = IAttributes.GetAttributeCount();
            for (int i = 0; i < iAttributes; ++i)
            {
                if (AttToIdx(i) == iIdx)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Update the summary about what the selected attribute and selected
        /// options will do.  Changes the about whenever a change is made to
        /// any of the listbox selction controls.
        /// </summary>
        private void UpdateSummary()
        {
            // The text depends on the mapping arrays, so each handler calls this only after its
            // lists are rebuilt.
            if (listBoxSelectAttribute.SelectedIndex > -1)
            {
                int iAttribute = IdxToAtt(listBoxSelectAttribute.SelectedIndex);
                string strAttribute = IAttributes.GetAttributeLabel(iAttribute);
                AttributeCodingMethod eCoding = IAttributes.GetAttributeCodingMethod(iAttribute);
                int iLevels = IAttributes.GetAttributeLevelCount(iAttribute);

                // Rows 2 and up are pairwise preferences: between two levels for categorical
                // attributes, or against another attribute for linear ones.
                if (listBoxSelectOption.SelectedIndex >= 2)
                {
                    if (eCoding == AttributeCodingMethod.Categorical)
                    {
                        int iPreferredLevel = aiIndicesToOption[listBoxSelectOption.SelectedIndex];
                        if (listBoxSelectLevel2.SelectedIndex > -1)
                        {
                            int iOtherLevel = aiIndicesToLevel2[listBoxSelectLevel2.SelectedIndex];
                            lblSummary.Text = String.Format("For '{0}', '{1}' will be preferred to '{2}'.",
                                strAttribute, IAttributes.GetAttributeLevelLabel(iAttribute, iPreferredLevel),
                                IAttributes.GetAttributeLevelLabel(iAttribute, iOtherLevel));
                        }
                        else
                        {
                            lblSummary.Text = String.Format("Please select an option for constraining '{0}', '{1}'.",
                                strAttribute, IAttributes.GetAttributeLevelLabel(iAttribute, iPreferredLevel));
                        }
                    }
                    else
                    {
                        int iOtherAttribute = aiIndicesToOption[listBoxSelectOption.SelectedIndex];
                        lblSummary.Text = String.Format("'{0}' will be preferred to '{1}'.",
                            strAttribute, IAttributes.GetAttributeLabel(iOtherAttribute));
                    }
                }
                else
                {
                    if (listBoxSelectOption.SelectedIndex == 1)
                    {
                        if (eCoding == AttributeCodingMethod.Categorical)
                        {
                            // The reported count of iLevels - 1 matches the adjacent-pair loop in
                            // btSave_Click.
                            lblSummary.Text = String.Format("'{0}' will be constrained worst-to-best, creating {1} constraint(s).",
                                strAttribute, (iLevels - 1));
                        }
                        else
                        {
                            lblSummary.Text = String.Format("'{0}' will be constrained to be less than zero.",
                                strAttribute);
                        }
                    }
                    else if (listBoxSelectOption.SelectedIndex == 0)
                    {
                        if (eCoding == AttributeCodingMethod.Categorical)
                        {
                            lblSummary.Text = String.Format("'{0}' will be constrained best-to-worst, creating {1} constraint(s).",
                                strAttribute, (iLevels - 1));
                        }
                        else
                        {
                            lblSummary.Text = String.Format("'{0}' will be constrained to be greater than zero.",
                                strAttribute);
                        }
                    }
                    else
                    {
                        // Reached when the option list has no selection.
                        lblSummary.Text = String.Format("Please select an option for constraining '{0}'.",
                            strAttribute);
                    }
                }
            }
            else
            {
                lblSummary.Text = "Please select an attribute to constrain.";
            }
            // The tooltip repeats the full summary text.
            toolTipText.SetToolTip(lblSummary, lblSummary.Text);
        }

        #endregion
    }

    #endregion

    #endregion
}
