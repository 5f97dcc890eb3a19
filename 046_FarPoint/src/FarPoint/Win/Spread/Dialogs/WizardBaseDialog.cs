/*
 * Base for multi-step wizard dialogs: a two-row table shows the current step's control in its top
 * row and Cancel, Back, Next and Finish in its bottom row. Subclasses supply StepCount and
 * GetStepControl and may override the virtual hooks to validate a step, react to navigation or
 * finish. The zero-based step index is changed only through ActiveInnerTextBox, which also
 * rewrites the title. Each Back or Next click moves the index by one, swaps the step control
 * through ShowStepControl and refreshes which buttons are enabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace FarPoint.Win.Spread.Dialogs {
    internal abstract class WizardBaseDialog : ModelessFormBase
    {
        /// <summary>
        /// Zero-based index of the visible step; it is written through ActiveInnerTextBox so the
        /// title stays in step with it.
        /// </summary>
        private int step = 0;
        private string stepTemplate;

        public WizardBaseDialog(RalraNo spread) : base(spread)
        {
            // The format string read here is applied in the ActiveInnerTextBox setter with the
            // one-based step number and StepCount.
            stepTemplate = new MultilingualResourcesManager(typeof(WizardBaseDialog)).GetString("StepTemplate");

            InitializeComponent();
            LocalizeUi();
            HookEvents();
            // Controls swapped into or out of the panel are hooked or unhooked recursively, so
            // each step control is wired only while it is shown.
            mainPanel.ControlAdded += MainPanel_ControlAdded;
            mainPanel.ControlRemoved += MainPanel_ControlRemoved;
            btnBack.Enabled = false;
            visibleWhenDisableControlList.Add(btnBack);
            visibleWhenDisableControlList.Add(nextButton);
        }

        #region API

        protected virtual void OnFinish() { }
        protected virtual void OnStepForward() { }
        protected virtual bool CanLeaveStep(int currentIndex) => true;
        protected virtual void OnCancel() { }
        protected virtual void OnStepBack() { }
        protected virtual bool CanFinish() => true;
        /// <summary>
        /// The first step control is placed before base.OnLoad runs so it is already in the panel
        /// at load time; focus, the title and the buttons are set afterwards.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Control first = GetStepControl(0);
            ShowStepControl(first);

            base.OnLoad(e);

            ActiveControl = first;
            // Assigning 0 goes through the setter to write the title, filling the template with 1
            // and StepCount.
            ActiveInnerTextBox = 0;
            PopulateButtons();
        }

        #endregion API

        #region UI

        private void LocalizeUi()
        {
            var uiRes = new MultilingualResourcesManager(typeof(WizardBaseDialog));
            btnBack.Text = uiRes.GetString("btnBack.Text");
            cancelButton.Text = global::SpreadResources.ResourceStrings2.GetString("RalraNo.Cancel");
            nextButton.Text = uiRes.GetString("btnNext.Text");
            finishButton.Text = uiRes.GetString("btnFinish.Text");
        }

        protected void ShowStepControl(Control content)
        {
            // Cell (0,0) holds one step control at a time: the old one is removed first, which
            // raises ControlRemoved and unhooks it.
            mainPanel.Controls.Remove(mainPanel.GetControlFromPosition(0, 0));
            mainPanel.Controls.Add(content, 0, 0);
            // Spanning all five columns gives the step control the full width above the button
            // row.
            mainPanel.SetColumnSpan(content, 5);
            content.Dock = DockStyle.Fill;
        }

        private void MainPanel_ControlRemoved(object sender, ControlEventArgs e)
        {
            UnhookRecursive(e.Control);
        }

        private void MainPanel_ControlAdded(object sender, ControlEventArgs e)
        {
            HookRecursive(e.Control);
        }



        #endregion UI

        IContainer components = null;
        private int savedPanelHeight;

        #region Internal dialog event handlers

        private void HookEvents()
        {
            btnBack.Click += BtnBack_Click;
            cancelButton.Click += BtnCancel_Click;
            nextButton.Click += BtnNext_Click;
            finishButton.Click += BtnFinish_Click;
        }

        private void PopulateButtons()
        {
            // Back is off on the first step and Next is off on the last; with StepCount 3 at step
            // 2, Back is on and Next is off. Finish depends only on CanFinish, not on the step.
            btnBack.Enabled = step != 0;

            nextButton.Enabled = !(step == StepCount - 1);
            finishButton.Enabled = CanFinish();
        }

        #endregion Internal dialog event handlers

        internal override void EnterCompactMode()
        {
            // The panel height is saved before the base enters compact mode and restored after the
            // base leaves it.
            savedPanelHeight = mainPanel.Height;
            base.EnterCompactMode();
        }

        internal override void ExitCompactMode()
        {
            base.ExitCompactMode();
            mainPanel.Height = savedPanelHeight;
        }

        private void BtnFinish_Click(object sender, EventArgs e)
        {
            // Finish also requires the current step to pass CanLeaveStep before OnFinish runs.
            if(CanLeaveStep(step))
            {
                OnFinish();
            }
        }

        private void BtnNext_Click(object sender, EventArgs e)
        {
            if (CanLeaveStep(step))
            {
                // This local shadows the field; the setter stores the new index and updates the
                // title before the next step control is fetched. There is no bounds check here,
                // because PopulateButtons disables Next on the last step.
                int step = ActiveInnerTextBox + 1;
                ActiveInnerTextBox = step;

                ShowStepControl(GetStepControl(step));

                OnStepForward();
                PopulateButtons();

                nextButton.Focus();
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            OnCancel();
        }

        /// <summary>
        /// Going back does not consult CanLeaveStep; Back is disabled on step 0, which keeps the
        /// index from dropping below zero.
        /// </summary>
        private void BtnBack_Click(object sender, EventArgs e)
        {
            int step = ActiveInnerTextBox - 1;
            ActiveInnerTextBox = step;

            ShowStepControl(GetStepControl(step));

            OnStepBack();
            PopulateButtons();

            nextButton.Focus();
        }

        internal RalraNo StartSheet { get => spread; }

        /// <summary>
        /// Setting this updates the title to TitlePrefix plus stepTemplate formatted with the
        /// one-based step and StepCount, so index 1 of 4 steps passes 2 and 4.
        /// </summary>
        private protected int ActiveInnerTextBox { get => step; set { step = value; Text = TitlePrefix + string.Format(stepTemplate, step + 1, StepCount); } }
        private protected virtual string TitlePrefix { get { return string.Empty; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Controls

        // mainpanel is itself a TableLayoutPanel, just named this way to make code cleaner.


        protected abstract Control GetStepControl(int step);
        /// <summary>
        /// GetStepControl is called with indices from 0 to StepCount - 1 each time a step is shown,
        /// including on repeat visits.
        /// </summary>
        protected abstract int StepCount { get;}

        /// <summary>
        /// Lays out row 0 for step content and row 1 for buttons; column 0 takes the remaining
        /// width, so the auto-sized buttons in columns 1 to 4 sit at the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.cancelButton = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.finishButton = new System.Windows.Forms.Button();
            this.mainPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.AutoSize = true;
            this.cancelButton.Location = new System.Drawing.Point(183, 386);
            this.cancelButton.Name = "btnCancel";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnBack.AutoSize = true;
            this.btnBack.Location = new System.Drawing.Point(264, 386);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 2;
            this.btnBack.Text = "< Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.nextButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.nextButton.AutoSize = true;
            this.nextButton.Location = new System.Drawing.Point(345, 386);
            this.nextButton.Name = "btnNext";
            this.nextButton.Size = new System.Drawing.Size(75, 23);
            this.nextButton.TabIndex = 3;
            this.nextButton.Text = "Next >";
            this.nextButton.UseVisualStyleBackColor = true;
            this.finishButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.finishButton.AutoSize = true;
            this.finishButton.Location = new System.Drawing.Point(426, 386);
            this.finishButton.Name = "btnFinish";
            this.finishButton.Size = new System.Drawing.Size(75, 23);
            this.finishButton.TabIndex = 4;
            this.finishButton.Text = "Finish";
            this.finishButton.UseVisualStyleBackColor = true;
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(503, 371);
            this.mainPanel.TabIndex = 0;
            this.mainPanel.Controls.Add(this.cancelButton, 1, 1);
            this.mainPanel.Controls.Add(this.btnBack, 2, 1);
            this.mainPanel.Controls.Add(this.nextButton, 3, 1);
            this.mainPanel.Controls.Add(this.finishButton, 4, 1);
            this.mainPanel.ColumnCount = 5;
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainPanel.RowCount = 2; // row1: main content , row2: navigation buttons.
            this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ClientSize = new System.Drawing.Size(510, 420);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.mainPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "WizardBaseDialog";
            this.Text = "WizardBaseDialog";
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private protected Button cancelButton;
        Button btnBack;
        private protected Button nextButton;
        private protected Button finishButton;
        TableLayoutPanel mainPanel;
        #endregion Controls
    }
}
