/*
 * Shows the categorical dependent variables of an IVariableInfo in a list box and reports the
 * user's pick through SelectionChanged as a variable index, or -1 when nothing is picked.
 * Initialize must be called first: it subscribes to the info object's type, label and off-state
 * change events and fills the list. Any of those events rebuilds the list through VariableChanged,
 * which puts the selection back on the same variable where it is still listed. Dispose detaches
 * from the info object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using BRASATEC.Data;
using System.Diagnostics.CodeAnalysis;
using BRASATEC.Data.MBC;

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// Represents a form set up for the ID collection used in many MBC menus.
    /// </summary>
    public class ModelListView : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private BRASATEC.Forms.Controls.GroupPanel groupSubModels;
        private System.Windows.Forms.ListBox lbDependentVariables;

        /// <summary>
        /// The info source set by Initialize and reused by VariableChanged for rebuilds; it stays
        /// null until Initialize runs.
        /// </summary>
        IVariableInfo VariableInfo { get; set; }

        private ModelListViewSelectionHandler _SelectionChanged;
        /// <summary>
        /// Occurs whenever the user select a dependent variable in the list view.
        /// </summary>
        public event ModelListViewSelectionHandler SelectionChanged
        {
            // Lock-free add: the loop retries the compare-and-swap until no other thread changed
            // the field between the read and the write.
            [DebuggerStepThrough]
            add { ModelListViewSelectionHandler handler; do { handler = _SelectionChanged; } while (System.Threading.Interlocked.CompareExchange<ModelListViewSelectionHandler>(ref _SelectionChanged, (ModelListViewSelectionHandler)Delegate.Combine(handler, value), handler) != handler); }
            [DebuggerStepThrough]
            remove { ModelListViewSelectionHandler handler; do { handler = _SelectionChanged; } while (System.Threading.Interlocked.CompareExchange<ModelListViewSelectionHandler>(ref _SelectionChanged, (ModelListViewSelectionHandler)Delegate.Remove(handler, value), handler) != handler); }
        }

        /// <summary>
        /// Initializes an instance of ModelListView.
        /// </summary>
        public ModelListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the object to allow proper selection change tracking.
        /// </summary>
        /// <param name="varinfo"></param>
        /// <param name="bSelectFirst"></param>
        public void Initialize(IVariableInfo varinfo, bool bSelectFirst = true)
        {
            // Detaching first means a repeat call, such as the rebuild from VariableChanged, never
            // leaves duplicate handlers on the info object; a null varinfo fails at the next
            // subscription.
            UnsubscribeVariableInfo();
            VariableInfo = varinfo;
            VariableInfo.VariableTypeChanged += new VariableTypeChangedHandler(VariableTypeChanged);
            VariableInfo.VariableLabelChanged += VariableChanged;
            VariableInfo.VariableOffstateChanged += VariableInfo_VariableOffstateChanged;

            // Only enable non-offstate categorical dependent variables
            List<IndexedListBoxItem> li = new List<IndexedListBoxItem>();

            for (int i = 0; i < VariableInfo.VariableCount; i++)
            {
                // A variable is listed only if it is categorical and has at least one category not
                // in off-state; for example, three categories all off-state give categoryCount 0
                // and the variable is left out.
                if (VariableInfo.GetVariableType(i) == VariableType.Categorical)
                {
                    int categoryCount = 0;
                    for (int j = 0; j < VariableInfo.GetVariableCategoryCount(i); j++)
                    {
                        if (!VariableInfo.GetVariableCategoryOffstate(i, j))
                        {
                            categoryCount++;
                        }
                    }

                    if (categoryCount > 0)
                    {
                        // Index keeps the variable's position in VariableInfo, so later list
                        // positions can be mapped back to variables.
                        li.Add(new IndexedListBoxItem() { Label = VariableInfo.GetVariableLabel(i), Index = i });
                    }
                }
            }

            lbDependentVariables.Items.Clear();
            lbDependentVariables.Items.AddRange(li.ToArray());
            if (bSelectFirst && li.Count > 0)
            {
                // Setting the index fires SelectedIndexChanged, which raises SelectionChanged for
                // the first listed variable.
                lbDependentVariables.SelectedIndex = 0;
            }

            if (li.Count == 0)
            {
                try
                {
                    if (_SelectionChanged != null)
                    {
                        // With no eligible variables, subscribers are told -1 so they can clear
                        // whatever depended on the old choice.
                        Invoke(_SelectionChanged, new object[] { -1 });
                    }
                }
                catch (Exception ex)
                {
                    // The inner exception's message is shown when there is one, so a wrapped error
                    // shows its underlying cause.
                    MessageBox.Show((ex.InnerException ?? ex).Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        private void UnsubscribeVariableInfo()
        {
            if (VariableInfo != null)
            {
                // Removal with a new delegate works because delegates compare equal by target and
                // method.
                VariableInfo.VariableTypeChanged -= new VariableTypeChangedHandler(VariableTypeChanged);
                VariableInfo.VariableLabelChanged -= VariableChanged;
                VariableInfo.VariableOffstateChanged -= VariableInfo_VariableOffstateChanged;
            }
        }

        /// <summary>
        /// Type and off-state changes can add or drop a variable from the list, so both lead to a
        /// full rebuild.
        /// </summary>
        private void VariableTypeChanged(int iVariable, VariableType enumType)
        {
            VariableChanged(this, EventArgs.Empty);
        }

        private void VariableInfo_VariableOffstateChanged(int iVariable, int iCategory, bool bOffstate)
        {
            VariableChanged(this, EventArgs.Empty);
        }

        private void VariableChanged(object sender, EventArgs e)
        {
            int nSelectedVariable = -1;

            if (lbDependentVariables.SelectedIndex > -1)
            {
                // The variable index is saved rather than the list position, because positions
                // shift on rebuild: with variables 2, 5, 7 listed and 5 selected at position 1, if
                // 2 drops out, 5 is found again at position 0.
                nSelectedVariable = ((IndexedListBoxItem)lbDependentVariables.SelectedItem).Index;
            }

            Initialize(VariableInfo, false);

            for (int i = 0; i < lbDependentVariables.Items.Count; i++)
            {
                IndexedListBoxItem li = lbDependentVariables.Items[i] as IndexedListBoxItem;
                if (li.Index == nSelectedVariable)
                {
                    // If the saved variable is no longer listed, nothing is selected after the
                    // rebuild.
                    lbDependentVariables.SelectedIndex = i;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "object sender has been checked to verify it is not null")]
        private void lbDependentVariables_SelectedIndexChanged(object sender, EventArgs e)
        {

            // -1 (no selection) is passed on as is; any other list position is turned into the
            // variable index.
            int nDependentVariable = lbDependentVariables.SelectedIndex;
            if (nDependentVariable != -1)
            {
                nDependentVariable = ((IndexedListBoxItem)lbDependentVariables.SelectedItem).Index;
            }

            try
            {
                if (_SelectionChanged != null)
                {
                    Invoke(_SelectionChanged, new object[] { nDependentVariable });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show((ex.InnerException ?? ex).Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching stops a longer-lived info object from calling into this control after
                // disposal.
                UnsubscribeVariableInfo();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a group panel that fills the control, a list box that fills the panel, and
        /// wires the list box's selection event.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupSubModels = new BRASATEC.Forms.Controls.GroupPanel();
            this.lbDependentVariables = new System.Windows.Forms.ListBox();
            this.groupSubModels.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupSubModels
            // 
            this.groupSubModels.BackColor = System.Drawing.SystemColors.Window;
            this.groupSubModels.Controls.Add(this.lbDependentVariables);
            this.groupSubModels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupSubModels.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupSubModels.Location = new System.Drawing.Point(0, 0);
            this.groupSubModels.Name = "groupSubModels";
            this.groupSubModels.ShowClose = false;
            this.groupSubModels.Size = new System.Drawing.Size(250, 400);
            this.groupSubModels.StartColor = System.Drawing.SystemColors.Control;
            this.groupSubModels.TabIndex = 2;
            this.groupSubModels.TabStop = false;
            this.groupSubModels.Text = "Models";
            // 
            // lbDependentVariables
            // 
            this.lbDependentVariables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbDependentVariables.FormattingEnabled = true;
            this.lbDependentVariables.IntegralHeight = false;
            this.lbDependentVariables.Location = new System.Drawing.Point(0, 20);
            this.lbDependentVariables.Name = "lbDependentVariables";
            this.lbDependentVariables.Size = new System.Drawing.Size(250, 380);
            this.lbDependentVariables.TabIndex = 0;
            this.lbDependentVariables.SelectedIndexChanged += new System.EventHandler(this.lbDependentVariables_SelectedIndexChanged);
            // 
            // ModelListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupSubModels);
            this.Name = "ModelListView";
            this.Size = new System.Drawing.Size(250, 400);
            this.groupSubModels.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
