/*
 * A dialog for picking two attributes from IAttributeInfo, either to add a new interaction or to
 * replace an existing one. SetAddMode or SetEditMode must run before the form is shown. Both fill
 * the two list boxes with the same attribute strings, so a list position equals an attribute
 * index. Every selection change reruns one validation, which updates the summary label and enables
 * OK only for two distinct attributes whose interaction is not already stored. OK then writes the
 * pair back through IAttributeInfo.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BRASATEC.Data.ConjointAttributes;

namespace BRASATEC.Forms
{
    public partial class InteractionForm : Form
    {
        /// <summary>
        /// Position of the interaction being replaced; used only while bEditMode is true.
        /// </summary>
        private int iEditIdx = -1;

        #region Windows Bullshit
        private TableLayoutPanel panelLayout;
        private Button btOK;
        private Button btCancel;
        private Label lblAtt1;
        private Label lblAtt2;
        private ListBox lbAtt1;
        private ListBox lbAtt2;
        private Label lblSummary;
        #endregion

        private bool bEditMode = false;

        /// <summary>
        /// Holds the data source; the selection handler dereferences it, so a Set...Mode call must
        /// come first.
        /// </summary>
        private IAttributeInfo IAttInfo;

        public InteractionForm()
        {
            InitializeComponent();
        }

        public void SetAddMode(IAttributeInfo IAttInfo)
        {
            this.bEditMode = false;

            this.IAttInfo = IAttInfo;
            this.lbAtt1.Items.Clear();
            this.lbAtt1.Items.AddRange(this.CreateAttributeList());
            this.lbAtt2.Items.Clear();
            this.lbAtt2.Items.AddRange(this.CreateAttributeList());

            // Called directly so that, with nothing selected yet, the prompt text is set and OK
            // starts disabled.
            lbAtts_SelectedIndexChanged(this, EventArgs.Empty);
        }

        public void SetEditMode(IAttributeInfo IAttInfo, int iIdx)
        {
            this.bEditMode = true;
            iEditIdx = iIdx;
            this.IAttInfo = IAttInfo;
            this.lbAtt1.Items.Clear();
            this.lbAtt1.Items.AddRange(this.CreateAttributeList());
            this.lbAtt2.Items.Clear();
            this.lbAtt2.Items.AddRange(this.CreateAttributeList());

            int iAtt1 = 0;
            int iAtt2 = 0;
            // GetInteraction fills both attribute indexes through ref; setting SelectedIndex then
            // raises the selection handler for each list.
            this.IAttInfo.GetInteraction(iIdx, ref iAtt1, ref iAtt2);
            this.lbAtt1.SelectedIndex = iAtt1;
            this.lbAtt2.SelectedIndex = iAtt2;
        }

        /// <summary>
        /// Checks run in order: both selected, then distinct, then not yet stored; e.g. idx1 = 2
        /// and idx2 = 2 gives the "different attribute" message and disables OK.
        /// </summary>
        private void lbAtts_SelectedIndexChanged(object sender, EventArgs e)
        {
            int idx1 = this.lbAtt1.SelectedIndex;
            int idx2 = this.lbAtt2.SelectedIndex;
            
            if (idx1 != -1 && idx2 != -1)
            {
                if (idx1 != idx2)
                {
                    if (!this.IAttInfo.DoesInteractionExist(idx1, idx2))
                    {
                        this.lblSummary.Text = String.Format("This interaction will create {0} interaction term(s).", this.IAttInfo.GetInteractionTermCount(idx1, idx2));
                        this.btOK.Enabled = true;
                    }
                    else
                    {
                        this.lblSummary.Text = "This interaction already exists.";
                        this.btOK.Enabled = false;
                    }
                }
                else
                {
                    this.lblSummary.Text = "Please select a different attribute to interact with.";
                    this.btOK.Enabled = false;
                }
            }
            else
            {
                this.lblSummary.Text = "Please select two attributes to interact.";
                this.btOK.Enabled = false;
            }
        }



        /// <summary>
        /// One display string per attribute index from 0 to count - 1; a count of zero gives empty
        /// lists.
        /// </summary>
        private string[] CreateAttributeList()
        {
            int iCnt = this.IAttInfo.GetAttributeCount();
            string[] arr = new string[iCnt];
            for (int i = 0; i < iCnt; i++)
            {
                arr[i] = this.IAttInfo.GetAttributeInfoString(i);
            }
            return arr;
        }

        /// <summary>
        /// Repeats the selection checks before writing; edit mode overwrites the interaction at
        /// iEditIdx.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            int idx1 = lbAtt1.SelectedIndex;
            int idx2 = lbAtt2.SelectedIndex;
            if (idx1 != -1 && idx2 != -1 && idx1 != idx2)
            {
                if (bEditMode)
                    this.IAttInfo.SetInteraction(iEditIdx, idx1, idx2);
                else
                    this.IAttInfo.AddInteraction(idx1, idx2);
            }
        }
    }
}
