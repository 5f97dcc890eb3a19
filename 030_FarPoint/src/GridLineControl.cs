/*
 * Property page that edits either the major or the minor grid line of one axis, chosen by the
 * ViewMode given to the constructor. LoadAxis takes a fresh GridLineSettings snapshot of the axis,
 * copies the chosen visibility and Line into fields, and pushes them into the check box and
 * BorderControl. A user edit in either control is written into the snapshot, applied to the axis
 * at once, and announced through SettingsChanged. The isPropertyChanging flag is false while
 * loading, so control updates made by the code itself are not written back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FarPoint.Win.Chart;

internal class GridLineControl : UserControl
{
    /// <summary>
    /// Backing delegate for SettingsChanged; raised by OnChanged.
    /// </summary>
    private EventHandler changed;
    private Axis orgAxis;
    private Line gridLine;
    private bool gridLineVisible;
    /// <summary>
    /// Snapshot of the axis's grid values; rebuilt on each LoadAxis and written back as a whole on
    /// each edit.
    /// </summary>
    private GridLineSettings clonableGridLines;
    private ViewMode gridType;
    /// <summary>
    /// Gate for the edit handlers: false during construction and LoadAxis, true once a load has
    /// finished.
    /// </summary>
    private bool isPropertyChanging;
    private IContainer components;
    private BorderControl borderControlGridLine;
    private CheckBox checkBoxGridVisible;
    private System.Windows.Forms.Label labelHeader;
    private System.Windows.Forms.Label labelGridLine;

    /// <summary>
    /// Add and remove retry until the field is swapped without another thread having replaced it in
    /// between, so concurrent subscriptions are not lost.
    /// </summary>
    public event EventHandler SettingsChanged
    {
        add
        {
            EventHandler handler2;
            EventHandler changed = this.changed;
            do
            {
                handler2 = changed;
                EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                // CompareExchange returns the value it found; if that differs from handler2 the
                // field changed meanwhile and the loop combines again with the new value.
                changed = Interlocked.CompareExchange<EventHandler>(ref this.changed, handler3, handler2);
            }
            while (changed != handler2);
        }
        remove
        {
            EventHandler handler2;
            EventHandler changed = this.changed;
            do
            {
                handler2 = changed;
                EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                changed = Interlocked.CompareExchange<EventHandler>(ref this.changed, handler3, handler2);
            }
            while (changed != handler2);
        }
    }

    /// <summary>
    /// The setter is private and reached only through LoadAxis; it rebuilds the snapshot and raises
    /// SettingsChanged only when the reference actually changes.
    /// </summary>
    public Axis TargetAxis
    {
        get
        {
            return this.orgAxis;
        }
        private set
        {
            if (this.orgAxis != value)
            {
                this.orgAxis = value;
                this.clonableGridLines = new GridLineSettings(this.orgAxis);
                this.OnChanged(EventArgs.Empty);
            }
        }
    }

    public GridLineControl(ViewMode gridType)
    {
        this.gridType = gridType;
        this.InitializeComponent();
        this.TranslateCultureResources();
        this.isPropertyChanging = false;
    }

    private void TranslateCultureResources()
    {
        // The three texts come from a resource set named after this control in its own assembly,
        // replacing the designer defaults.
        ResourceManager resources = new ResourceManager("FarPoint.Win.Chart.GridLineControl", this.GetType().Assembly);
        this.checkBoxGridVisible.Text = resources.GetString("checkBoxGridVisible");
        this.labelGridLine.Text = resources.GetString("labelGridLine");
        this.labelHeader.Text = resources.GetString("labelHeader");
    }

    /// <summary>
    /// Loading runs with the gate closed, because setting the check box below raises CheckedChanged
    /// and would otherwise write the same values back to the axis.
    /// </summary>
    public void LoadAxis(Axis axis)
    {
        this.isPropertyChanging = false;
        if (this.orgAxis != axis)
        {
            this.TargetAxis = axis;
        }
        else
        {
            // Same axis as before: the snapshot is still rebuilt so values changed elsewhere since
            // the last load are picked up, but no SettingsChanged is raised.
            this.clonableGridLines = new GridLineSettings(axis);
        }
        this.UpdateFormat();
        this.UpdateControls();
        // Opens the gate only after the controls reflect the axis; before the first LoadAxis, user
        // edits are ignored.
        this.isPropertyChanging = true;
    }

    private void checkBoxGridVisible_CheckedChanged(object sender, EventArgs e)
    {
        if (this.isPropertyChanging)
        {
            this.gridLineVisible = this.checkBoxGridVisible.Checked;
            this.UpdateAxis();
            // Keeps the line editor enabled only while the grid line is visible.
            this.UpdateControls();
        }
    }

    private void borderControlGridLine_LineChanged(object sender, EventArgs e)
    {
        if (this.isPropertyChanging)
        {
            this.gridLine = this.borderControlGridLine.Line;
            this.UpdateAxis();
        }
    }

    private void UpdateAxis()
    {
        // Second guard so a call made while loading never reaches the axis.
        if (!this.isPropertyChanging)
        {
            return;
        }
        if (this.gridType == ViewMode.Default)
        {
            this.clonableGridLines.MajorGridVisible = this.gridLineVisible;
            this.clonableGridLines.MajorGridLine = this.gridLine;
        }
        else
        {
            this.clonableGridLines.MinorGridVisible = this.gridLineVisible;
            this.clonableGridLines.MinorGridLine = this.gridLine;
        }
        // Writes all four values, so the pair this control does not edit is written back as it was
        // read when the snapshot was built.
        this.clonableGridLines.ApplyToAxis();
        this.OnChanged(EventArgs.Empty);
    }

    private void UpdateControls()
    {
        this.checkBoxGridVisible.Checked = this.gridLineVisible;
        this.borderControlGridLine.Enabled = this.gridLineVisible;
    }

    private void UpdateFormat()
    {
        // Header text is chosen by grid type on each load, overriding the resource text set in the
        // constructor.
        if (this.gridType == ViewMode.Default)
        {
            this.labelHeader.Text = DefaultResources.MajorGridLineTitle;
        }
        else
        {
            this.labelHeader.Text = DefaultResources.MinorGridLineTitle;
        }
        if (this.gridType == ViewMode.Default)
        {
            this.gridLineVisible = this.clonableGridLines.MajorGridVisible;
            this.gridLine = this.clonableGridLines.MajorGridLine;
        }
        else
        {
            this.gridLineVisible = this.clonableGridLines.MinorGridVisible;
            this.gridLine = this.clonableGridLines.MinorGridLine;
        }
        // If LoadLine raises LineChanged, the closed gate keeps that handler from writing back to
        // the axis.
        this.borderControlGridLine.LoadLine(this.gridLine);
    }

    private void OnChanged(EventArgs e)
    {
        if (this.changed != null)
        {
            this.changed(this, e);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the child controls and layout; the texts set here are replaced by
    /// TranslateCultureResources and, for the header, by UpdateFormat.
    /// </summary>
    private void InitializeComponent()
    {
        this.checkBoxGridVisible = new CheckBox();
        this.labelHeader = new System.Windows.Forms.Label();
        this.labelGridLine = new System.Windows.Forms.Label();
        this.borderControlGridLine = new BorderControl();
        this.SuspendLayout();
        // 
        // checkBoxGridVisible
        // 
        this.checkBoxGridVisible.AutoSize = true;
        this.checkBoxGridVisible.Location = new Point(3, 25);
        this.checkBoxGridVisible.Name = "checkBoxGridVisible";
        this.checkBoxGridVisible.Size = new Size(101, 17);
        this.checkBoxGridVisible.TabIndex = 70;
        this.checkBoxGridVisible.Text = "Grid Line &Visible";
        this.checkBoxGridVisible.UseVisualStyleBackColor = true;
        this.checkBoxGridVisible.CheckedChanged += new EventHandler(this.checkBoxGridVisible_CheckedChanged);
        // 
        // labelHeader
        // 
        this.labelHeader.AutoSize = true;
        this.labelHeader.Font = new Font("Tahoma", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.labelHeader.Location = new Point(2, 1);
        this.labelHeader.Name = "labelHeader";
        this.labelHeader.Size = new Size(76, 18);
        this.labelHeader.TabIndex = 88;
        this.labelHeader.Text = "Grid Line";
        // 
        // labelGridLine
        // 
        this.labelGridLine.AutoSize = true;
        this.labelGridLine.Location = new Point(1, 52);
        this.labelGridLine.Name = "labelGridLine";
        this.labelGridLine.Size = new Size(52, 13);
        this.labelGridLine.TabIndex = 89;
        this.labelGridLine.Text = "Grid Line:";
        // 
        // borderControlGridLine
        // 
        this.borderControlGridLine.BackColor = Color.FromArgb(255, 255, 255);
        this.borderControlGridLine.Caption = "";
        this.borderControlGridLine.Location = new Point(0, 68);
        this.borderControlGridLine.Name = "borderControlGridLine";
        this.borderControlGridLine.Size = new Size(265, 210);
        this.borderControlGridLine.TabIndex = 71;
        this.borderControlGridLine.LineChanged += new EventHandler(this.borderControlGridLine_LineChanged);
        // 
        // GridLineControl
        // 
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.BackColor = Color.White;
        this.Controls.Add(this.labelGridLine);
        this.Controls.Add(this.labelHeader);
        this.Controls.Add(this.checkBoxGridVisible);
        this.Controls.Add(this.borderControlGridLine);
        this.Name = "GridLineControl";
        this.Size = new Size(268, 327);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
