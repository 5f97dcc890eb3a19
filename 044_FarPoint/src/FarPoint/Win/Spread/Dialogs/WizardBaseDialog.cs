/*
 * Provides a step-by-step dialog in which a subclass supplies the step count and a panel for each
 * step index. The base places that panel in the top cell of a two-row table above Cancel, Back,
 * Next and Finish, and it hooks the controls of every panel added to or removed from that table.
 * Next and Finish call ValidateStep for the current step and proceed only when it returns true;
 * Back moves without validation. Each step change updates the title with progress text and
 * refreshes which buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using System.Drawing;

namespace FarPoint.Win.Spread.Dialogs
{
    internal abstract class WizardBaseDialog : ModelessFormBase
    {
        int pIndex;
        string wizardProgressMessageFormat;
        private int heightBeforeAutoSize;
        private System.ComponentModel.IContainer components;
        private protected Button cancelButton;
        Button btnBack;
        private protected Button nextButton;
        private protected Button finishButton;
        TableLayoutPanel mainPanel;

        protected abstract int StepCount { get; }
        protected abstract Control GetStepPanel(int nextPage);
        /// <summary>
        /// Setting the step also rewrites the window title. Index 1 of 3 formats the step template
        /// with 2 and 3 and appends the result to TitleText.
        /// </summary>
        private protected int CurrentStep
        {
            get { return pIndex; }
            set
            {
                this.pIndex = value;
                this.Text = TitleText + string.Format(wizardProgressMessageFormat, pIndex + 1, StepCount);
            }
        }
        public WizardBaseDialog(RalraNo s)
            : base(s)
        {
            wizardProgressMessageFormat = new FarPoint.MultilingualResourcesManager(typeof(WizardBaseDialog)).GetString("StepTemplate");
            InitializeComponent();
            Init();
            addControlEventHandler();
            // Each panel entering or leaving mainPanel, together with its children, is passed to
            // HookRecursive or UnhookRecursive.
            mainPanel.ControlAdded += this.OnMainPanelControlAdded;
            mainPanel.ControlRemoved += this.OnMainPanelControlRemoved;
            btnBack.Enabled = false;
            visibleWhenDisableControlList.Add(btnBack);
            visibleWhenDisableControlList.Add(nextButton);
        }
        protected virtual void OnStepShown() { }
        protected virtual void OnStepHidden() { }
        protected virtual bool ValidateStep(int targetPageIndex) { return true; }
        protected virtual void CancelWizard() { }
        protected virtual void FinishWizard() { }
        protected virtual bool CanFinish()
        {
            return true;
        }

        /// <summary>
        /// The first panel is placed before base.OnLoad runs, so the form loads with step 0 already
        /// in its layout.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            var control = GetStepPanel(0);
            ShowStepPanel(control);
            base.OnLoad(e);
            this.ActiveControl = control;
            this.CurrentStep = 0; // no interruption check
            UpdateButtons();
        }
        void Init()
        {
            var resManager = new FarPoint.MultilingualResourcesManager(typeof(WizardBaseDialog));
            btnBack.Text = resManager.GetString("btnBack.Text");
            cancelButton.Text = SpreadResources.ResourceManager.GetString("RalraNo.Cancel");
            nextButton.Text = resManager.GetString("btnNext.Text");
            finishButton.Text = resManager.GetString("btnFinish.Text");
        }
        protected void ShowStepPanel(Control control)
        {
            // Whatever control sits in the top cell is removed before the new panel takes that
            // cell across all five columns. Removal does not dispose it, so subclasses can cache
            // and reuse panels.
            mainPanel.Controls.Remove(mainPanel.GetControlFromPosition(0, 0));
            mainPanel.Controls.Add(control, 0, 0);
            mainPanel.SetColumnSpan(control, 5);
            control.Dock = DockStyle.Fill;
        }
        private void OnMainPanelControlRemoved(object sender, ControlEventArgs e)
        {
            UnhookRecursive(e.Control);
        }
        private void OnMainPanelControlAdded(object sender, ControlEventArgs e)
        {
            HookRecursive(e.Control);
        }
        void addControlEventHandler()
        {
            btnBack.Click += new System.EventHandler(this.OnBackClick);
            cancelButton.Click += new System.EventHandler(this.OnCancelClick);
            nextButton.Click += new System.EventHandler(this.OnNextClick);
            finishButton.Click += new EventHandler(this.OnFinishClick);
        }
        /// <summary>
        /// With StepCount 3, Back is disabled at index 0 and Next at index 2. Finish depends only
        /// on CanFinish, so it can be enabled on every step.
        /// </summary>
        void UpdateButtons()
        {
            btnBack.Enabled = pIndex != 0;
            nextButton.Enabled = pIndex != (StepCount - 1);
            finishButton.Enabled = CanFinish();
        }
        internal override void SaveLayoutState()
        {
            // The table height is recorded before the base saves its state and restored after the
            // base restores it.
            heightBeforeAutoSize = mainPanel.Height;
            base.SaveLayoutState();
        }
        internal override void RestoreLayoutState()
        {
            base.RestoreLayoutState();
            mainPanel.Height = heightBeforeAutoSize;
        }
        void OnFinishClick(object sender, EventArgs e)
        {
            var p = CurrentStep;
            if (ValidateStep(p))
            {
                FinishWizard();
            }
        }
        /// <summary>
        /// The step index changes only when validation passes, and the new panel is requested after
        /// CurrentStep is updated.
        /// </summary>
        private void OnNextClick(object sender, EventArgs e)
        {
            var p = CurrentStep;
            if (ValidateStep(p))
            {
                CurrentStep = ++p;
                ShowStepPanel(GetStepPanel(p));
                OnStepShown();
                UpdateButtons();
                nextButton.Focus();
            }
        }
        void OnCancelClick(object sender, EventArgs e)
        {
            CancelWizard();
        }
        /// <summary>
        /// Back skips ValidateStep. OnStepHidden runs after the previous panel is already shown
        /// again.
        /// </summary>
        void OnBackClick(object sender, EventArgs e)
        {
            var p = CurrentStep;
            CurrentStep = --p;
            ShowStepPanel(GetStepPanel(p));
            OnStepHidden();
            UpdateButtons();
            nextButton.Focus();
        }
        internal RalraNo ParentSpread
        {
            get { return spread; }
        }
        private protected virtual string TitleText => string.Empty;

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer
        /// <summary>
        /// Column 0 takes all spare width, so the four auto-sized button columns line up at the
        /// right. Row 0 stretches for the step panel and row 1 fits the buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.cancelButton = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.finishButton = new System.Windows.Forms.Button();
            this.mainPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            this.mainPanel.SuspendLayout();
            // 
            // btnCancel
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.AutoSize = true;
            this.cancelButton.Location = new System.Drawing.Point(183, 386);
            this.cancelButton.Name = "btnCancel";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // btnBack
            // 
            this.btnBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnBack.AutoSize = true;
            this.btnBack.Location = new System.Drawing.Point(264, 386);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 2;
            this.btnBack.Text = "< Back";
            this.btnBack.UseVisualStyleBackColor = true;
            // 
            // btnNext
            // 
            this.nextButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.nextButton.AutoSize = true;
            this.nextButton.Location = new System.Drawing.Point(345, 386);
            this.nextButton.Name = "btnNext";
            this.nextButton.Size = new System.Drawing.Size(75, 23);
            this.nextButton.TabIndex = 3;
            this.nextButton.Text = "Next >";
            this.nextButton.UseVisualStyleBackColor = true;
            // 
            // btnFinish
            // 
            this.finishButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.finishButton.AutoSize = true;
            this.finishButton.Location = new System.Drawing.Point(426, 386);
            this.finishButton.Name = "btnFinish";
            this.finishButton.Size = new System.Drawing.Size(75, 23);
            this.finishButton.TabIndex = 4;
            this.finishButton.Text = "Finish";
            this.finishButton.UseVisualStyleBackColor = true;
            // 
            // mainPanel
            // 
            this.mainPanel.Dock = DockStyle.Fill;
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
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.mainPanel.RowCount = 2;
            this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            //
            // WizardBaseDialog
            //
            ClientSize = new Size(510, 420);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            this.Controls.Add(this.mainPanel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "WizardBaseDialog";
            this.Text = "WizardBaseDialog";
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
