/*
 * Modal dialog that shows groups of check boxes or radio buttons, one group per title, stacked
 * above a right-aligned OK/Cancel row. The constructor builds the outer two-row table and the
 * buttons. SetOptions, called directly or through the four-argument constructor, stores the
 * titles, choice names, per-group mode flags and column count, then builds one OptionGroupPanel
 * per title into a new settings table. Derived classes locate a group by its title through
 * SelectItems, SetItemsEnabled and GetSelectedItems, and override OnOk/OnCancel, which run before
 * DialogResult is set and the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    internal class OptionsForm : System.Windows.Forms.Form
    {
        protected FarPoint.MultilingualResourcesManager ResourcesManager;

        /// <summary>
        /// Parallel arrays indexed by group: optionsTitles[i], optionsNames[i] and
        /// checkBoxOrRadioButton[i] describe group i, and the other two arrays need at least as
        /// many entries as optionsTitles.
        /// </summary>
        private string[] optionsTitles;
        private string[][] optionsNames;
        /// <summary>
        /// True gives a group of check boxes with multiple selection; false gives radio buttons
        /// with a single selection.
        /// </summary>
        private bool[] checkBoxOrRadioButton;
        /// <summary>
        /// One column count is shared by every group and must be nonzero, because OptionGroupPanel
        /// divides by it.
        /// </summary>
        private int numberOfColumn;

        private System.Windows.Forms.TableLayoutPanel tblSettings;
        private System.ComponentModel.IContainer components;
        private Button OkBtn;
        private Button CancelBtn;
        private TableLayoutPanel tblMainLayout;
        private TableLayoutPanel tblOkCancel;

        public OptionsForm() : base()
        {
            ResourcesManager = new FarPoint.MultilingualResourcesManager(this.GetType());
            InitializeComponents();
            // Set after InitializeComponents, so these resource strings replace the literal "OK"
            // and "Cancel" captions assigned there.
            OkBtn.Text = SpreadResources.p_ab.GetString("RalraNo.OK");
            CancelBtn.Text = SpreadResources.p_ab.GetString("RalraNo.Cancel");
        }
        /// <summary>
        /// Hook called from InitializeComponents while layout is suspended, during the base
        /// constructor, so it runs before any derived constructor body and before SetOptions
        /// creates the option groups.
        /// </summary>
        protected virtual void CustomizeLayout()
        {
        }
        public void SetOptions(string[] optionsTitles, int numberOfColumn, string[][] optionsNames, bool[] checkBoxOrRadioButton)
        {
            this.optionsTitles = optionsTitles;
            this.numberOfColumn = numberOfColumn;
            this.optionsNames = optionsNames;
            this.checkBoxOrRadioButton = checkBoxOrRadioButton;
            // Groups are built right away from the stored arrays, which are kept so later lookups
            // can map a row index to a title.
            InitializeClassMembers();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the buttons and outer table exist before
        /// SetOptions adds the groups.
        /// </summary>
        public OptionsForm(string[] optionsTitles, int numberOfColumn, string[][] optionsNames, bool[] checkBoxOrRadioButton): this()
        {
            SetOptions(optionsTitles, numberOfColumn, optionsNames, checkBoxOrRadioButton);
        }
        protected override void OnShown(EventArgs e)
        {
            // The first control in tblSettings is the first OptionGroupPanel; its OnGotFocus
            // passes focus on to its checked choice or its first choice.
            base.OnShown(e);

            // achieve focus to first form element when layout of the form has finished
            tblSettings.Controls[0]?.Focus();
        }

        /// <summary>
        /// Builds a one-column, auto-sizing table in row 0 of tblMainLayout, the row that stretches
        /// to 100 percent. It then adds one auto-size row and one OptionGroupPanel per title, in
        /// title order, so the panel for title i sits in row i and the lookup methods can find it
        /// by optionsTitles[i].
        /// </summary>
        private void InitializeClassMembers()
        { 
            SuspendLayout();
            tblMainLayout.SuspendLayout();
            tblSettings = new TableLayoutPanel();
            tblSettings.Dock = DockStyle.Fill;
            tblSettings.AutoSize = true;
            tblSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tblSettings.ColumnCount = 1;
            tblSettings.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tblMainLayout.Controls.Add(tblSettings, 0, 0);
            
            for (int optionIndex = 0; optionIndex < optionsTitles.Length; optionIndex ++)
            {
                tblSettings.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                var optionPanel = new OptionGroupPanel(optionsTitles[optionIndex], optionsNames[optionIndex], checkBoxOrRadioButton[optionIndex], numberOfColumn);
                optionPanel.ResumeLayout(false);
                optionPanel.Margin = new Padding(0);
                optionPanel.Dock = DockStyle.Fill;
                tblSettings.Controls.Add(optionPanel, 0, optionIndex);
                optionPanel.ResumeLayout(false);
            }

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;

            tblMainLayout.ResumeLayout(false);
            tblMainLayout.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Adds the given button straight to the form, not to tblOkCancel, at an absolute position
        /// anchored bottom-left. It then moves the form's own tab stops after it: if okBtn.TabIndex
        /// is 5, OK becomes 6 and Cancel 7.
        /// </summary>
        protected void PlaceButton(Button okBtn, int buttonsWidthSum, int locationY)
        {
            okBtn.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            okBtn.Location = new Point(buttonsWidthSum, locationY);
            Controls.Add(okBtn);

            OkBtn.TabIndex = okBtn.TabIndex + 1;
            CancelBtn.TabIndex = OkBtn.TabIndex + 1;
        }

        /// <summary>
        /// OnCancel runs while the form is still open, before DialogResult is set and Close is
        /// called.
        /// </summary>
        private void OnCancelBtnClicked(EventArgs e)
        {
            OnCancel(e);
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// OnOk runs first, so an override can still read the option controls, for example through
        /// GetSelectedItems, before the form closes.
        /// </summary>
        private void OnOkBtnClicked(EventArgs e)
        {
            OnOk(e);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Empty hook for derived classes; keyboard Enter also reaches it, because the OK button is
        /// the AcceptButton.
        /// </summary>
        protected virtual void OnOk(EventArgs e)
        {            
        }
        protected virtual void OnCancel(EventArgs e)
        {            
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            OnCancelBtnClicked(e);
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            OnOkBtnClicked(e);
        }

        /// <summary>
        /// Finds the first group whose title equals optionsTitles[rowIndex] and sets Enabled to the
        /// value of disable on each listed choice, so true enables and false disables. The
        /// columnIndex values are positions in that group's options array, not grid columns. If no
        /// title matches, nothing changes.
        /// </summary>
        protected void SetItemsEnabled(int rowIndex, int[] columnIndex, bool disable)
        {
            foreach (OptionGroupPanel optionPnl in tblSettings.Controls)
            {
                if (optionPnl.Title.Equals(optionsTitles[rowIndex]))
                {
                    optionPnl.EnableItems(columnIndex, disable);
                    return;
                }
            }
        }

        /// <summary>
        /// Only ever sets Checked to true and never clears boxes already checked; for a radio group
        /// only columns[0] is applied.
        /// </summary>
        protected void SelectItems(int rowIndex, int[] columns)
        {
            foreach (OptionGroupPanel optionPnl in tblSettings.Controls)
            {
                if (optionPnl.Title.Equals(optionsTitles[rowIndex]))
                {
                    optionPnl.CheckItems(columns);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the checked choice indices of the matching group in ascending order: at most one
        /// for a radio group, an empty array when nothing is checked, and null only when no group
        /// title matches.
        /// </summary>
        protected int[] GetSelectedItems(int rowIndex)
        {
            foreach (OptionGroupPanel optionPnl in tblSettings.Controls)
            {
                if (optionPnl.Title.Equals(optionsTitles[rowIndex]))
                {
                    return optionPnl.GetCheckedIndices();
                }
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the outer layout. tblMainLayout has a stretching row 0, filled later by
        /// SetOptions, and an auto-size row 1 holding tblOkCancel, whose first column takes all
        /// spare width so OK and Cancel stay at the right edge.
        /// </summary>
        private void InitializeComponents()
        {
            this.tblMainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.tblOkCancel = new System.Windows.Forms.TableLayoutPanel();
            this.OkBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            tblMainLayout.SuspendLayout();
            tblOkCancel.SuspendLayout();
            SuspendLayout();           
            // 
            // okBtn
            // 
            OkBtn.Anchor = System.Windows.Forms.AnchorStyles.Right;
            OkBtn.Name = "btnOk";
            OkBtn.TabIndex = 0;
            OkBtn.Text = "OK";
            OkBtn.UseVisualStyleBackColor = true;
            OkBtn.Click += new System.EventHandler(OkBtn_Click);
            // 
            // cancelBtn
            // 
            CancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Right;
            CancelBtn.Name = "btnCancel";
            CancelBtn.TabIndex = 1;
            CancelBtn.Text = "Cancel";
            CancelBtn.UseVisualStyleBackColor = true;
            CancelBtn.Click += new System.EventHandler(CancelBtn_Click);
            //
            // ok and cancel button layout table
            //
            this.tblMainLayout.ColumnCount = 1;
            this.tblMainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblMainLayout.Controls.Add(this.tblOkCancel, 0, 1);
            this.tblMainLayout.Name = "tblMainLayout";
            this.tblMainLayout.RowCount = 2;
            this.tblMainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tblMainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tblMainLayout.AutoSize = true;
            this.tblMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblMainLayout.Dock = DockStyle.Fill;

            tblOkCancel.ColumnCount = 3;
            tblOkCancel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tblOkCancel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tblOkCancel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tblOkCancel.Controls.Add(CancelBtn, 2, 0);
            tblOkCancel.Controls.Add(OkBtn, 1, 0);
            // Added without a cell position, so it flows into the first free cell, column 0, the
            // percent column, since cells 1 and 2 are already taken by the buttons.
            var dummyPanel = new Panel { Size = new Size(3, 3) };
            tblOkCancel.Controls.Add(dummyPanel);
            tblOkCancel.Name = "tblOkCancel";
            tblOkCancel.RowCount = 1;
            tblOkCancel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tblOkCancel.Dock = DockStyle.Fill;
            tblOkCancel.AutoSize = true;
            tblOkCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tblOkCancel.Margin = new Padding(0);
            //
            // optionsFrom
            //
            StartPosition = FormStartPosition.CenterParent;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(180, 180);
            Controls.Add(this.tblMainLayout);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Padding = new Padding(3, 3, 3, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OptionsForm";
            ShowIcon = false;
            // Enter and Esc click these buttons, so keyboard use also goes through OnOk and
            // OnCancel and closes the form.
            AcceptButton = OkBtn;
            CancelButton = CancelBtn;

            // Runs while every layout is still suspended, so an override can add or move controls
            // before the first layout pass.
            CustomizeLayout();

            tblOkCancel.ResumeLayout(false);
            tblMainLayout.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Two-row table holding an underlined title label above a grid of check boxes or radio
        /// buttons, one per choice.
        /// </summary>
        private class OptionGroupPanel : TableLayoutPanel
        {
            public string Title { get; set; }

            public string[] Choices { get; set; }

            public bool MultiSelect { get; set; }

            /// <summary>
            /// Hides TableLayoutPanel.ColumnCount to hold the requested number of choice columns;
            /// the panel's own grid is set to a single column through base.ColumnCount.
            /// </summary>
            public new int ColumnCount { get; set; }

            private TableLayoutPanel tblOption;

            private UnderlinedLabel titleLbl;

            private Panel separator;

            public OptionGroupPanel(string compName, string[] options, bool chkOrRdiBtn, int column)
            {
                Title = compName;
                ColumnCount = column;

                Choices = options;
                MultiSelect = chkOrRdiBtn;

                tblOption = new TableLayoutPanel();
                this.SuspendLayout();
                tblOption.SuspendLayout();

                base.ColumnCount = 1;
                this.RowCount = 2;
                
                this.Padding = new Padding();
                this.Margin = new Padding();
                this.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                this.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

                titleLbl = new UnderlinedLabel();
                titleLbl.Text = compName;
                titleLbl.AutoSize = true;
                titleLbl.TextAlign = ContentAlignment.MiddleLeft;
                titleLbl.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
                titleLbl.Margin = new Padding(0, 3, 0, 3);
                this.Controls.Add(titleLbl, 0, 0);

                // Ceiling division: 7 options in 3 columns give 7 / 3 + 1 = 3 rows, and 6 options
                // in 3 columns give 2. A column count of 0 throws DivideByZeroException.
                var rowCountOfOptionLayout = (options.Length % column == 0) ? options.Length / column : ((options.Length / column) + 1);
                tblOption.Margin = new Padding(6, 0, 0, 0);
                tblOption.ColumnCount = column;
                tblOption.RowCount = rowCountOfOptionLayout;
                tblOption.AutoSize = true;
                tblOption.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                tblOption.Dock = DockStyle.Fill;
                for (int i = 0; i < column; i++)
                    tblOption.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

                for(int i =0; i < tblOption.RowCount; i++)
                    tblOption.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                // Each choice is added at column j % column and row j / column. The control index of each choice in
                // tblOption therefore equals its index in options, which EnableItems, CheckItems
                // and GetCheckedIndices rely on.
                for (int j = 0; j < options.Length; j++)
                {
                    // The mode flag decides the control type, and CheckItems and GetCheckedIndices
                    // later cast to that same type.
                    if (chkOrRdiBtn)
                        tblOption.Controls.Add(new CheckBox { Text = options[j], AutoSize = true }, j % column, j / column);
                    else
                        tblOption.Controls.Add(new RadioButton { Text = options[j], AutoSize = true }, j % column, j / column);
                }
                AutoSize = true;
                AutoSizeMode = AutoSizeMode.GrowAndShrink;
                this.Controls.Add(tblOption, 0, 1);

                tblOption.ResumeLayout(false);
                tblOption.PerformLayout();
                this.ResumeLayout(false);
                this.PerformLayout();
            }

            /// <summary>
            /// Passes focus to the first checked choice, or else to the first choice, so tabbing
            /// into a group lands on one of its buttons.
            /// </summary>
            protected override void OnGotFocus(EventArgs e)
            {
                var checkedIndex = GetCheckedIndices();
                if (checkedIndex != null && checkedIndex.Length != 0)
                {
                    tblOption.Controls[checkedIndex[0]]?.Focus();
                    return;
                }

                // if none are checked, give focus to first child control
                tblOption.Controls[0]?.Focus();
            }

            /// <summary>
            /// Sets Enabled to the value of disable exactly as given, so passing true enables the
            /// choices; each index is a position in the options array.
            /// </summary>
            public void EnableItems(int[] indexs, bool disable)
            {
                for (int i = 0; i < indexs.Length; i++)
                    tblOption.Controls[indexs[i]].Enabled = disable;
            }

            /// <summary>
            /// An empty array does nothing. In multi-select mode every listed box is checked. In
            /// radio mode only indexs[0] is checked, and because radio buttons auto-check, the
            /// other buttons in tblOption are cleared.
            /// </summary>
            public void CheckItems(int[] indexs)
            {
                if (indexs.Length != 0)
                {
                    if (MultiSelect)
                    {
                        for (int i = 0; i < indexs.Length; i++)
                            ((CheckBox)tblOption.Controls[indexs[i]]).Checked = true;
                    } else
                        ((RadioButton)tblOption.Controls[indexs[0]]).Checked = true;
                }

            }

            /// <summary>
            /// Scans in control order, which matches option order. In radio mode the scan stops at
            /// the first checked button, so the result has at most one index.
            /// </summary>
            public int[] GetCheckedIndices()
            {
                var checkedIndex = new List<int>();
                if (MultiSelect)
                    for (int i = 0; i < tblOption.Controls.Count; i++)
                    {
                        if (((CheckBox)tblOption.Controls[i]).Checked)
                            checkedIndex.Add(i);
                    } else
                        for (int j = 0; j < tblOption.Controls.Count; j++)
                        {
                            if (((RadioButton)tblOption.Controls[j]).Checked)
                            {
                                checkedIndex.Add(j);
                                break;
                            }
                        }
                return checkedIndex.ToArray();
            }
        }
    }
}
