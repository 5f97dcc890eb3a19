/*
 * A WinForms user control for editing one model's settings, laid out as four tabs: variable
 * codings, general, logit and HB settings. A toolbar at the bottom shows only the buttons for the
 * current tab. Initialize must be called to bind a model; it hands the model, or parts of it, to
 * each child view. BuildPreview and ExportBuild subscriptions pass straight through to the codings
 * grid. ApplyLogit and ApplyHB are raised only from the toolbar, after the user confirms, and
 * carry the bound model's DependentVariable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Models;
using BRASATEC.Desktop.WinForms.Application;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Desktop.WinForms.Mbc.Data;
using BRASATEC.Analysis.Mbc.Hb;
using BRASATEC.Desktop.Legacy.Demographics;

namespace BRASATEC.Desktop.WinForms.Mbc.Models
{

    [ExcludeFromCodeCoverage]
    public class ModelSettingsView : UserControl
	{

		#region Local fields 
		/// <summary>
		/// Stays null until Initialize gives a model. While it is null the control is disabled, so
		/// the apply buttons that read it cannot be clicked.
		/// </summary>
		private IModel Model = null;
		#endregion

        #region Designer fields
        private IContainer components = null;
        private TabStrip tabStripModelSettings;
        private TabStripItem tabModels;
        private TabStripItem tabHBSettings;
        private HBSettingsView viewHBSettings;
        private SubModelGrid viewModel;
        private TabStripItem tabLogitSettings;
        private LogitSettingsView viewLogitSettings;
        private TabStripItem tabGeneral;
        private GeneralModelSettingsView viewGeneralSettings;
        private ToolStrip toolsGeneral;
        private ToolStripButton tsbtRestoreGeneral;
        private ToolStripButton tsbtRestoreLogit;
        private ToolStripButton tsbtRestoreHB;
        private ToolStripButton tsbtApplyLogit;
        private ToolStripButton tsbtApplyHB;
        #endregion

        #region Events

        /// <summary>
        /// Handlers are stored on viewModel's own event, so the grid raises them. viewModel already
        /// exists here because the constructor runs InitializeComponent.
        /// </summary>
        public event Action<IModel> BuildPreview
        {
            add { viewModel.BuildPreview += value; }
            remove { viewModel.BuildPreview -= value; }
        }

        public event Action<IModel> ExportBuild
        {
            add { viewModel.ExportBuild += value; }
            remove { viewModel.ExportBuild -= value; }
        }

        /// <summary>
        /// The argument is the DependentVariable of the model being edited. Receivers can use it to
        /// tell the source model apart from the others.
        /// </summary>
        public delegate void ApplySettingsHandler(int dv);
        private event ApplySettingsHandler eventApplyLogit;
        public event ApplySettingsHandler ApplyLogit
        {
            add
            {
                // Skips a handler that is already in the invocation list, compared by delegate
                // equality (same target and method). Subscribing the same handler twice therefore
                // runs it only once.
                if (eventApplyLogit == null ||
                    !eventApplyLogit.GetInvocationList().Contains(value))
                {
                    eventApplyLogit += value;
                }
            }
            remove
            {
                eventApplyLogit -= value;
            }
        }

        private event ApplySettingsHandler eventApplyHB;
        public event ApplySettingsHandler ApplyHB
        {
            add
            {
                // Same duplicate guard as ApplyLogit: a handler already subscribed is not added
                // again.
                if (eventApplyHB == null ||
                    !eventApplyHB.GetInvocationList().Contains(value))
                {
                    eventApplyHB += value;
                }
            }
            remove { eventApplyHB -= value; }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the Name of the selected tab item, for example "tabHBSettings" while the HB tab
        /// is open.
        /// </summary>
        public string CurrentTab { get { return tabStripModelSettings.SelectedItem.Name; } }

        #endregion

        #region Constructors

        public ModelSettingsView() 
            : base() 
        {
            InitializeComponent();
		}
        #endregion

		#region User Interface Events

		private void tabStripModelSettings_SelectedItemChanged(object sender, EventArgs e)
		{
			// The toolbar is hidden on the codings tab. On each other tab only that tab's buttons
			// show, and the general tab has a restore button but no apply button.
			toolsGeneral.Visible = tabStripModelSettings.SelectedItem != tabModels;
			tsbtRestoreGeneral.Visible = tabStripModelSettings.SelectedItem == tabGeneral;
			tsbtRestoreLogit.Visible = tabStripModelSettings.SelectedItem == tabLogitSettings;
			tsbtApplyLogit.Visible = tabStripModelSettings.SelectedItem == tabLogitSettings;
			tsbtRestoreHB.Visible = tabStripModelSettings.SelectedItem == tabHBSettings;
			tsbtApplyHB.Visible = tabStripModelSettings.SelectedItem == tabHBSettings;
		}

		private void tsbtRestoreGeneral_Click(object sender, EventArgs e)
		{
			viewGeneralSettings.RestoreDefaultSettings(true);
		}

		private void tsbtRestoreLogit_Click(object sender, EventArgs e)
		{
			viewLogitSettings.RestoreDefaultSettings(true);
		}

		private void tsbtApplyLogit_Click(object sender, EventArgs e)
		{
			// Answering No returns before the event is raised. Yes raises it only if there are
			// subscribers.
			if (MessageBox.Show("This will apply these settings to the other models.  Do you want to continue?",
					"Apply to all", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return;
			}
			if (eventApplyLogit != null)
			{
				eventApplyLogit(this.Model.DependentVariable);
			}
		}

		private void tsbtRestoreHB_Click(object sender, EventArgs e)
		{
			viewHBSettings.RestoreDefaultSettings(true);
		}

		private void tsbtApplyHB_Click(object sender, EventArgs e)
		{
			// Same confirm-then-raise flow as the logit apply button, using the HB event.
			if (MessageBox.Show("This will apply these settings to the other models.  Do you want to continue?",
					"Apply to all", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return;
			}
			if (eventApplyHB != null)
			{
				eventApplyHB(this.Model.DependentVariable);
			}
		}
		#endregion

		#region Public Methods        

		public void Initialize(IModel model, IVariableInfo varinfo,
			ICovariateInfoProvider covariateinfo, IWinFormsApplicationSettings appsettings)
		{
			// The control is enabled only when a model is given, so passing null disables every
			// tab and button.
			Model = model;
			Enabled = (Model != null);

			tabStripModelSettings.SelectedItem = tabModels;

            // The grid is initialized even when the model is null. The three settings views are
            // initialized only for a non-null model: general gets the whole model, logit gets
            // LogitSettings, and HB gets HBSettings plus the covariate info.
            this.viewModel.Initialize(Model, varinfo, appsettings);

            if (Model != null)
            {
				this.viewGeneralSettings.Initialize(Model, varinfo, appsettings);
				this.viewLogitSettings.Initialize(Model.LogitSettings);
				this.viewHBSettings.Initialize(Model.HBSettings, covariateinfo);
			}
		}
		#endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose. Base disposal
            // handles the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the tab strip fills the control and the toolbar docks at the bottom.
        /// Each tab holds one view that fills it, and each button's Click is wired to its handler
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ModelSettingsView));
            this.tabStripModelSettings = new TabStrip();
            this.tabModels = new TabStripItem();
            this.viewModel = new SubModelGrid();
            this.tabGeneral = new TabStripItem();
            this.viewGeneralSettings = new GeneralModelSettingsView();
            this.tabLogitSettings = new TabStripItem();
            this.viewLogitSettings = new LogitSettingsView();
            this.tabHBSettings = new TabStripItem();
            this.viewHBSettings = new HBSettingsView();
            this.toolsGeneral = new ToolStrip();
            this.tsbtRestoreGeneral = new ToolStripButton();
            this.tsbtRestoreLogit = new ToolStripButton();
            this.tsbtRestoreHB = new ToolStripButton();
            this.tsbtApplyLogit = new ToolStripButton();
            this.tsbtApplyHB = new ToolStripButton();
            ((ISupportInitialize)(this.tabStripModelSettings)).BeginInit();
            this.tabStripModelSettings.SuspendLayout();
            this.tabModels.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabLogitSettings.SuspendLayout();
            this.tabHBSettings.SuspendLayout();
            this.toolsGeneral.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabStripModelSettings
            // 
            this.tabStripModelSettings.Dock = DockStyle.Fill;
            this.tabStripModelSettings.Items.AddRange(new TabStripItem[] {
                this.tabModels,
                this.tabGeneral,
                this.tabLogitSettings,
                this.tabHBSettings});
            this.tabStripModelSettings.Location = new System.Drawing.Point(0, 0);
            this.tabStripModelSettings.Name = "tabStripModelSettings";
            this.tabStripModelSettings.ShowOverflowGlyph = TabStrip.ShowOverflowGlyphOptions.Never;
            this.tabStripModelSettings.Size = new System.Drawing.Size(800, 575);
            this.tabStripModelSettings.TabBackColor = System.Drawing.SystemColors.Window;
            this.tabStripModelSettings.TabIndex = 0;
            this.tabStripModelSettings.Text = "Project";
            this.tabStripModelSettings.SelectedItemChanged += new EventHandler(this.tabStripModelSettings_SelectedItemChanged);
            // 
            // tabModels
            // 
            this.tabModels.Controls.Add(this.viewModel);
            this.tabModels.Name = "tabModels";
            this.tabModels.Size = new System.Drawing.Size(798, 554);
            this.tabModels.TabIndex = 0;
            this.tabModels.Title = "Variable Codings";
            // 
            // viewModel
            // 
            this.viewModel.Dock = DockStyle.Fill;
            this.viewModel.Location = new System.Drawing.Point(0, 0);
            this.viewModel.Name = "viewModel";
            this.viewModel.Size = new System.Drawing.Size(798, 554);
            this.viewModel.TabIndex = 0;
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.viewGeneralSettings);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Size = new System.Drawing.Size(798, 554);
            this.tabGeneral.TabIndex = 1;
            this.tabGeneral.Title = "Model Settings";
            // 
            // viewGeneralSettings
            // 
            this.viewGeneralSettings.Dock = DockStyle.Fill;
            this.viewGeneralSettings.Location = new System.Drawing.Point(0, 0);
            this.viewGeneralSettings.Margin = new Padding(0);
            this.viewGeneralSettings.Name = "viewGeneralSettings";
            this.viewGeneralSettings.Size = new System.Drawing.Size(798, 554);
            this.viewGeneralSettings.TabIndex = 0;
            // 
            // tabLogitSettings
            // 
            this.tabLogitSettings.Controls.Add(this.viewLogitSettings);
            this.tabLogitSettings.Name = "tabLogitSettings";
            this.tabLogitSettings.Size = new System.Drawing.Size(798, 554);
            this.tabLogitSettings.TabIndex = 2;
            this.tabLogitSettings.Title = "Logit Settings";
            // 
            // viewLogitSettings
            // 
            this.viewLogitSettings.AutoScroll = true;
            this.viewLogitSettings.Dock = DockStyle.Fill;
            this.viewLogitSettings.Location = new System.Drawing.Point(0, 0);
            this.viewLogitSettings.Margin = new Padding(0);
            this.viewLogitSettings.Name = "viewLogitSettings";
            this.viewLogitSettings.Size = new System.Drawing.Size(798, 554);
            this.viewLogitSettings.TabIndex = 0;
            // 
            // tabHBSettings
            // 
            this.tabHBSettings.Controls.Add(this.viewHBSettings);
            this.tabHBSettings.Name = "tabHBSettings";
            this.tabHBSettings.Size = new System.Drawing.Size(798, 554);
            this.tabHBSettings.TabIndex = 3;
            this.tabHBSettings.Title = "HB Settings";
            // 
            // viewHBSettings
            // 
            this.viewHBSettings.AutoScroll = true;
            this.viewHBSettings.CovariatesClosed = false;
            this.viewHBSettings.Dock = DockStyle.Fill;
            this.viewHBSettings.Location = new System.Drawing.Point(0, 0);
            this.viewHBSettings.Margin = new Padding(0);
            this.viewHBSettings.Name = "viewHBSettings";
            this.viewHBSettings.Size = new System.Drawing.Size(798, 554);
            this.viewHBSettings.TabIndex = 0;
            // 
            // toolsGeneral
            // 
            this.toolsGeneral.Dock = DockStyle.Bottom;
            this.toolsGeneral.GripStyle = ToolStripGripStyle.Hidden;
            this.toolsGeneral.Items.AddRange(new ToolStripItem[] {
                this.tsbtRestoreGeneral,
                this.tsbtRestoreLogit,
                this.tsbtRestoreHB,
                this.tsbtApplyLogit,
                this.tsbtApplyHB});
            this.toolsGeneral.Location = new System.Drawing.Point(0, 575);
            this.toolsGeneral.Name = "toolsGeneral";
            this.toolsGeneral.Size = new System.Drawing.Size(800, 25);
            this.toolsGeneral.TabIndex = 1;
            this.toolsGeneral.Text = "toolsGeneral";
            // 
            // tsbtRestoreGeneral
            // 
            this.tsbtRestoreGeneral.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRestoreGeneral.Image")));
            this.tsbtRestoreGeneral.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRestoreGeneral.Name = "tsbtRestoreGeneral";
            this.tsbtRestoreGeneral.Size = new System.Drawing.Size(112, 22);
            this.tsbtRestoreGeneral.Text = "Restore Defaults";
            this.tsbtRestoreGeneral.ToolTipText = "Restore the default settings on this tab";
            this.tsbtRestoreGeneral.Click += new EventHandler(this.tsbtRestoreGeneral_Click);
            // 
            // tsbtRestoreLogit
            // 
            this.tsbtRestoreLogit.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRestoreLogit.Image")));
            this.tsbtRestoreLogit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRestoreLogit.Name = "tsbtRestoreLogit";
            this.tsbtRestoreLogit.Size = new System.Drawing.Size(112, 22);
            this.tsbtRestoreLogit.Text = "Restore Defaults";
            this.tsbtRestoreLogit.ToolTipText = "Restore the default settings on this tab";
            this.tsbtRestoreLogit.Click += new EventHandler(this.tsbtRestoreLogit_Click);
            // 
            // tsbtRestoreHB
            // 
            this.tsbtRestoreHB.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRestoreHB.Image")));
            this.tsbtRestoreHB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRestoreHB.Name = "tsbtRestoreHB";
            this.tsbtRestoreHB.Size = new System.Drawing.Size(112, 22);
            this.tsbtRestoreHB.Text = "Restore Defaults";
            this.tsbtRestoreHB.ToolTipText = "Restore the default settings on this tab";
            this.tsbtRestoreHB.Click += new EventHandler(this.tsbtRestoreHB_Click);
            // 
            // tsbtApplyLogit
            // 
            this.tsbtApplyLogit.Image = ((System.Drawing.Image)(resources.GetObject("tsbtApplyLogit.Image")));
            this.tsbtApplyLogit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtApplyLogit.Name = "tsbtApplyLogit";
            this.tsbtApplyLogit.Size = new System.Drawing.Size(87, 22);
            this.tsbtApplyLogit.Text = "Apply to all";
            this.tsbtApplyLogit.ToolTipText = "Apply these settings to the other models";
            this.tsbtApplyLogit.Click += new EventHandler(this.tsbtApplyLogit_Click);
            // 
            // tsbtApplyHB
            // 
            this.tsbtApplyHB.Image = ((System.Drawing.Image)(resources.GetObject("tsbtApplyHB.Image")));
            this.tsbtApplyHB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtApplyHB.Name = "tsbtApplyHB";
            this.tsbtApplyHB.Size = new System.Drawing.Size(87, 22);
            this.tsbtApplyHB.Text = "Apply to all";
            this.tsbtApplyHB.ToolTipText = "Apply these settings to the other models";
            this.tsbtApplyHB.Click += new EventHandler(this.tsbtApplyHB_Click);
            // 
            // ModelSettingsView
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.tabStripModelSettings);
            this.Controls.Add(this.toolsGeneral);
            this.Name = "ModelSettingsView";
            this.Size = new System.Drawing.Size(800, 600);
            ((ISupportInitialize)(this.tabStripModelSettings)).EndInit();
            this.tabStripModelSettings.ResumeLayout(false);
            this.tabModels.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabLogitSettings.ResumeLayout(false);
            this.tabHBSettings.ResumeLayout(false);
            this.toolsGeneral.ResumeLayout(false);
            this.toolsGeneral.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
