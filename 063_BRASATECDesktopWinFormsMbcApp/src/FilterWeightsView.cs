/*
 * Hosts three stacked collapsible group panels for respondent filters, respondent weights and task
 * filters, all bound to the project passed to Initialize. Initialize must run before
 * RestoreDefaults or the checkbox handler, since both read Project. The checkbox writes
 * UseRespondentFilter back to the project and enables or disables the filter view. HeightChanged
 * handlers re-stack the panels below the one that changed, 5 pixels apart, and set this control's
 * Height to the last panel's Bottom. SizeChanged handlers center each inner view horizontally.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Desktop.WinForms.Data.Core;
using System.Windows.Forms;
namespace BRASATEC.Desktop.WinForms.Mbc.App;

[ExcludeFromCodeCoverage]
public class FilterWeightsView : UserControl
{
    private IContainer components;
    private GroupPanel groupRespWeights;
    private RespondentWeightView viewRespondentWeights;
    private GroupPanel groupRespFilters;
    private Panel panelRespFilters;
    private RespondentFilterView viewRespondentFilters;
    private CheckBox ckUseRespondentFilters;
    private GroupPanel groupTaskFilter;
    private Data.TaskFilterMiniView viewTaskFilters;
    private BRASATEC.Desktop.Data.Mbc.Project.IMBCProject Project { get; set; }

    /// <summary>
    /// Used in the centering formula below, so content shifts right by half the scrollbar width
    /// when the vertical scrollbar shows.
    /// </summary>
    private int ScrollBarWidth
    {
        get
        {
            if (VerticalScroll.Visible)
            {
                return SystemInformation.VerticalScrollBarWidth;
            }

            return 0;
        }
    }

    [DefaultValue(false)]
    public bool FiltersCollapsed
    {
        get { return groupRespFilters.Closed; }
        set { groupRespFilters.Closed = value; }
    }

    [DefaultValue(false)]
    public bool WeightsCollapsed
    {
        get { return groupRespWeights.Closed; }
        set { groupRespWeights.Closed = value; }
    }

    public FilterWeightsView()
    {
        InitializeComponent();
    }

    public void Initialize(BRASATEC.Desktop.Data.Mbc.Project.IMBCProject project)
    {
        Project = project;

        // Setting Checked may raise CheckedChanged, which writes the same value back to the
        // project; Enabled is also set here in case the value did not change and no event fired.
        ckUseRespondentFilters.Checked = Project.UseRespondentFilter;
        viewRespondentFilters.Enabled = ckUseRespondentFilters.Checked;
        // Each view gets its own adapter over the same demographic data.
        viewRespondentFilters.Initialize(new DemographicVariableInfoAdapter(Project.DemographicData), Project.RespondentFilterInfo);

        viewRespondentWeights.Initialize(new DemographicVariableInfoAdapter(Project.DemographicData), Project.RespondentWeightInfo);

        viewTaskFilters.Initialize(Project.TaskListInfo);
    }

    public void RestoreDefaults()
    {
        // If the box was checked, this raises CheckedChanged, which clears
        // Project.UseRespondentFilter and disables the filter view.
        ckUseRespondentFilters.Checked = false;
        viewRespondentWeights.SelectedIndex = 0;

        // Every task is marked included in the project data, not in the list control.
        for (int taskIndex = 0; taskIndex < Project.TaskListInfo.GetTaskCount(); taskIndex++)
        {
            Project.TaskListInfo.SetIncludeTask(taskIndex, true);
        }

        // The list is refreshed after the include flags change so its shown checks match the
        // project.
        viewTaskFilters.RefreshList();
    }

    private void ckUseRespondentFilters_CheckedChanged(object sender, EventArgs e)
    {
        Project.UseRespondentFilter = ckUseRespondentFilters.Checked;
        viewRespondentFilters.Enabled = ckUseRespondentFilters.Checked;
    }

    private void groupRespFilters_SizeChanged(object sender, EventArgs e)
    {
        if (DesignMode)
        {
            return;
        }

        // Example: group 600, panel 400, scrollbar 17 gives (600 - 400 + 17) / 2 = 108. Math.Max
        // keeps Left at 0 when the group is narrower than the panel.
        panelRespFilters.Left = Math.Max((groupRespFilters.Width - panelRespFilters.Width + ScrollBarWidth) / 2, 0);
    }

    private void groupRespFilters_HeightChanged(object sender, int iNumPixels)
    {
        // Weights is moved before tasks, so groupTaskFilter uses the updated
        // groupRespWeights.Bottom.
        groupRespWeights.Top = groupRespFilters.Bottom + 5;
        groupTaskFilter.Top = groupRespWeights.Bottom + 5;
        Height = groupTaskFilter.Bottom;
    }

    private void groupRespWeights_SizeChanged(object sender, EventArgs e)
    {
        if (DesignMode)
        {
            return;
        }

        viewRespondentWeights.Left = Math.Max((groupRespWeights.Width - viewRespondentWeights.Width + ScrollBarWidth) / 2, 0);
    }

    private void groupRespWeights_HeightChanged(object sender, int iNumPixels)
    {
        groupTaskFilter.Top = groupRespWeights.Bottom + 5;
        Height = groupTaskFilter.Bottom;
    }

    private void groupTaskFilter_SizeChanged(object sender, EventArgs e)
    {
        if (DesignMode)
        {
            return;
        }

        viewTaskFilters.Left = Math.Max((groupTaskFilter.Width - viewTaskFilters.Width + ScrollBarWidth) / 2, 0);
    }

    private void groupTaskFilter_HeightChanged(object sender, int iNumPixels)
    {
        // The task panel is last in the stack, so only this control's height follows it.
        Height = groupTaskFilter.Bottom;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            groupRespWeights = new GroupPanel();
            viewRespondentWeights = new RespondentWeightView();
            groupRespFilters = new GroupPanel();
            panelRespFilters = new Panel();
            viewRespondentFilters = new RespondentFilterView();
            ckUseRespondentFilters = new CheckBox();
            groupTaskFilter = new GroupPanel();
            viewTaskFilters = new Data.TaskFilterMiniView();
            groupRespWeights.SuspendLayout();
            groupRespFilters.SuspendLayout();
            panelRespFilters.SuspendLayout();
            groupTaskFilter.SuspendLayout();
            SuspendLayout();
            // 
            // groupRespWeights
            // 
            groupRespWeights.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupRespWeights.BackColor = SystemColors.Window;
            groupRespWeights.Controls.Add(viewRespondentWeights);
            groupRespWeights.Location = new Point(0, 305);
            groupRespWeights.Margin = new Padding(0, 5, 0, 0);
            groupRespWeights.Name = "groupRespWeights";
            groupRespWeights.Size = new Size(600, 300);
            groupRespWeights.TabIndex = 2;
            groupRespWeights.TabStop = false;
            groupRespWeights.Text = "Respondent Weights";
            groupRespWeights.HeightChanged += groupRespWeights_HeightChanged;
            groupRespWeights.SizeChanged += groupRespWeights_SizeChanged;
            // 
            // viewRespondentWeights
            // 
            viewRespondentWeights.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            viewRespondentWeights.FormattingEnabled = true;
            viewRespondentWeights.IntegralHeight = false;
            viewRespondentWeights.Location = new Point(0, 20);
            viewRespondentWeights.Name = "viewRespondentWeights";
            viewRespondentWeights.NoneText = "Do not weight respondents";
            viewRespondentWeights.Size = new Size(400, 280);
            viewRespondentWeights.TabIndex = 0;
            // 
            // groupRespFilters
            // 
            groupRespFilters.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupRespFilters.BackColor = SystemColors.Window;
            groupRespFilters.Controls.Add(panelRespFilters);
            groupRespFilters.Location = new Point(0, 0);
            groupRespFilters.Margin = new Padding(0);
            groupRespFilters.Name = "groupRespFilters";
            groupRespFilters.Size = new Size(600, 300);
            groupRespFilters.TabIndex = 1;
            groupRespFilters.TabStop = false;
            groupRespFilters.Text = "Respondent Filters";
            groupRespFilters.HeightChanged += groupRespFilters_HeightChanged;
            groupRespFilters.SizeChanged += groupRespFilters_SizeChanged;
            // 
            // panelRespFilters
            // 
            panelRespFilters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            panelRespFilters.Controls.Add(viewRespondentFilters);
            panelRespFilters.Controls.Add(ckUseRespondentFilters);
            panelRespFilters.Location = new Point(0, 20);
            panelRespFilters.Margin = new Padding(0);
            panelRespFilters.Name = "panelRespFilters";
            panelRespFilters.Padding = new Padding(3);
            panelRespFilters.Size = new Size(400, 280);
            panelRespFilters.TabIndex = 0;
            // 
            // viewRespondentFilters
            // 
            viewRespondentFilters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            viewRespondentFilters.Location = new Point(0, 32);
            viewRespondentFilters.Name = "viewRespondentFilters";
            viewRespondentFilters.ReadOnly = false;
            viewRespondentFilters.Size = new Size(400, 248);
            viewRespondentFilters.TabIndex = 1;
            // 
            // ckUseRespondentFilters
            // 
            ckUseRespondentFilters.CheckAlign = ContentAlignment.MiddleRight;
            ckUseRespondentFilters.Location = new Point(6, 6);
            ckUseRespondentFilters.Name = "ckUseRespondentFilters";
            ckUseRespondentFilters.Size = new Size(327, 20);
            ckUseRespondentFilters.TabIndex = 0;
            ckUseRespondentFilters.Text = "Use respondent filters";
            ckUseRespondentFilters.TextAlign = ContentAlignment.MiddleRight;
            ckUseRespondentFilters.CheckedChanged += ckUseRespondentFilters_CheckedChanged;
            // 
            // groupTaskFilter
            // 
            groupTaskFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupTaskFilter.BackColor = SystemColors.Window;
            groupTaskFilter.Controls.Add(viewTaskFilters);
            groupTaskFilter.Location = new Point(0, 610);
            groupTaskFilter.Margin = new Padding(0, 5, 0, 0);
            groupTaskFilter.Name = "groupTaskFilter";
            groupTaskFilter.Size = new Size(600, 300);
            groupTaskFilter.TabIndex = 3;
            groupTaskFilter.TabStop = false;
            groupTaskFilter.Text = "Task Filters";
            groupTaskFilter.HeightChanged += groupTaskFilter_HeightChanged;
            groupTaskFilter.SizeChanged += groupTaskFilter_SizeChanged;
            // 
            // viewTaskFilters
            // 
            viewTaskFilters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            viewTaskFilters.CheckOnClick = true;
            viewTaskFilters.FormattingEnabled = true;
            viewTaskFilters.IntegralHeight = false;
            viewTaskFilters.Location = new Point(0, 20);
            viewTaskFilters.Name = "viewTaskFilters";
            viewTaskFilters.Size = new Size(400, 280);
            viewTaskFilters.TabIndex = 0;
            // 
            // FilterWeightsView
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(groupTaskFilter);
            Controls.Add(groupRespFilters);
            Controls.Add(groupRespWeights);
            Name = "FilterWeightsView";
            Size = new Size(600, 910);
            groupRespWeights.ResumeLayout(false);
            groupRespFilters.ResumeLayout(false);
            panelRespFilters.ResumeLayout(false);
            groupTaskFilter.ResumeLayout(false);
            ResumeLayout(false);
    }
    #endregion
}
