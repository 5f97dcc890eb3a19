/*
 * A Windows Forms control that shows and edits a chart series' drop-line visibility and line
 * style. Bind takes a series, wraps it in a DropLinesSettings helper, fills the checkbox and line
 * editor from the helper, and enables the line editor only while the checkbox is checked. A user
 * edit goes through one of the two change handlers to SaveControls, which copies the control state
 * into the helper, calls Draw to write it to the series, and raises Changed. The
 * _notifyToolThreadSwap flag stays false for the whole of Bind, so change events fired while the
 * controls are being loaded neither write back nor raise Changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data;
using FarPoint.Win.Chart;
using System.Drawing.Drawing2D;

  /// <summary>
  /// The control type that is used for setting series drop line properties.
  /// </summary>
  internal class DropLinesControl : System.Windows.Forms.UserControl {

    //Event that fires whenever the DropLinesControl's control state changes.
    private EventHandler EventHandler = null;

    //When false, control changes are not written back to the series.
    private bool _notifyToolThreadSwap;
    private DropLinesSettings _helper;
    private Series _series;

    /// <summary>
    /// The event that fires whenever the user alters the drop line options.
    /// </summary>
    public event EventHandler Changed
    {
      add
      {
        // Lock-free subscribe: the combined delegate is swapped in only if the field still holds
        // the value read, otherwise the loop retries with the newer value so concurrent
        // subscriptions are not lost.
        EventHandler eventHandler3 = this.EventHandler;
        EventHandler eventHandler;
        do
        {
          eventHandler = eventHandler3;
          EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler, value);
          eventHandler3 = System.Threading.Interlocked.CompareExchange(ref this.EventHandler, value2, eventHandler);
        }
        while ((object)eventHandler3 != eventHandler);
      }
      remove
      {
        EventHandler eventHandler3 = this.EventHandler;
        EventHandler eventHandler;
        do
        {
          eventHandler = eventHandler3;
          // Same retry loop as add, removing the handler instead of combining it.
          EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler, value);
          EventHandler eventHandler4 = System.Threading.Interlocked.CompareExchange(ref this.EventHandler, value2, eventHandler);
          eventHandler3 = eventHandler4;
        }
        while ((object)eventHandler3 != eventHandler);
      }
    }

    /// <summary>
    /// The series whose drop lines this control edits.
    /// </summary>
    public Series TargetSeries
    {
      set
      {
        // Assigning the same series again keeps the existing helper and raises no event.
        if (this._series != value)
        {
          this._series = value;
          this._helper = new DropLinesSettings(this._series);
          // OnChanged does not check _notifyToolThreadSwap, so Changed is raised here even when
          // the assignment comes from Bind.
          this.OnChanged(System.EventArgs.Empty);
        }
      }
      get
      {
        return this._series;
      }
    }

    private void OnChanged(System.EventArgs e)
    {
      if ((object)this.EventHandler != null)
      {
        this.EventHandler(this, e);
      }
    }

    /// <summary>
    /// Constructor that creates an instance of the control.
    /// </summary>
    public DropLinesControl()
    {
      this.InitializeComponent();
      this.LoadResources();
    }

    /// <summary>
    /// Replaces the designer texts of the checkbox and label with strings from the control's
    /// resources, looked up by control name; it runs after InitializeComponent so these texts win.
    /// </summary>
    private void LoadResources()
    {
      System.Resources.ResourceManager resourceManager = null;
      string baseName = "FarPoint.Win.Chart.DropLinesControl";
      resourceManager = new System.Resources.ResourceManager(baseName, this.GetType().Assembly);
      if (resourceManager != null)
      {
        this.checkBoxDropLinesVisible.Text = resourceManager.GetString("checkBoxDropLinesVisible");
        this.labelFill.Text = resourceManager.GetString("labelFill");
      }
	  }

    /// <summary>
    /// Called to set the tool state.
    /// </summary>
    /// <param name="externalSeries">Series</param>
    internal void Bind(Series externalSeries)
    {
      this._notifyToolThreadSwap = false;
      // When the series is unchanged, the helper is still rebuilt around it so the controls show
      // the series' current values.
      if (this._series != externalSeries)
      {
        this.TargetSeries = externalSeries;
      }
      else
      {
        this._helper = new DropLinesSettings(externalSeries);
      }
      // Setting Checked inside LoadControls fires checkBox_CheckedChanged, which returns at once
      // because the flag is false at this point.
      this.LoadControls();
      // Called here directly because the checkbox handler skips it while the flag is false.
      this.UpdateEnabledState();
      this._notifyToolThreadSwap = true;
    }

    /// <summary>
    /// With drop lines hidden, the line editor is greyed out.
    /// </summary>
    private void UpdateEnabledState()
    {
      this.borderControlDropLine.Enabled = this.checkBoxDropLinesVisible.Checked;
    }

    /// <summary>
    /// To set the control based on helper object.
    /// </summary>
    private void LoadControls()
    {
      // Relies on _helper having been created by Bind or TargetSeries before it is read.
      this.checkBoxDropLinesVisible.Checked = this._helper.DropLinesVisible;
      this.borderControlDropLine.LoadLine(this._helper.DropLinesLine);
    }

    /// <summary>
    /// To set the helper object based on the control's state.
    /// </summary>
    private void SaveControls()
    {
      //if we're not supposed to notify others, just drop
      //out of this and avoid resetting anything.
      if (!this._notifyToolThreadSwap)
      {
        // Guards against write-back while Bind is loading the controls.
        return;
      }

      this._helper.DropLinesVisible = this.checkBoxDropLinesVisible.Checked;
      this._helper.DropLinesLine = this.borderControlDropLine.Line;
      // Draw is the step that actually pushes the helper's two values onto the series.
      this._helper.Draw();

      this.OnChanged(System.EventArgs.Empty);
    }

    private void borderControlDropLine_LineChanged(object sender, EventArgs e)
    {
      if (!this._notifyToolThreadSwap)
      {
        return;
      }
      this.SaveControls();
    }

    //event handler for checkboxes
    private void checkBox_CheckedChanged(object sender, EventArgs e)
    {
      if (!this._notifyToolThreadSwap)
      {
        return;
      }
      // Save runs before the enabled state is refreshed, so the series is updated even while the
      // editor is being disabled.
      this.SaveControls();
      this.UpdateEnabledState();
    }

    /// <summary>
    /// Releases the resources used by the control.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this._components != null))
      {
        this._components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: a bold heading label, the visibility checkbox, and the line editor placed
    /// below the checkbox; both input controls are wired to the handlers above.
    /// </summary>
    private void InitializeComponent()
    {
      this.labelFill = new System.Windows.Forms.Label();
      this.checkBoxDropLinesVisible = new System.Windows.Forms.CheckBox();
      this.borderControlDropLine = new BorderControl();
      this.SuspendLayout();
      // 
      // labelFill
      // 
      this.labelFill.AutoSize = true;
      this.labelFill.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
      this.labelFill.Location = new System.Drawing.Point(2, 1);
      this.labelFill.Name = "labelFill";
      this.labelFill.Size = new System.Drawing.Size(88, 18);
      this.labelFill.TabIndex = 45;
      this.labelFill.Text = "Drop Lines";
      // 
      // checkBoxDropLinesVisible
      // 
      this.checkBoxDropLinesVisible.AutoSize = true;
      this.checkBoxDropLinesVisible.Location = new System.Drawing.Point(3, 25);
      this.checkBoxDropLinesVisible.Name = "checkBoxDropLinesVisible";
      this.checkBoxDropLinesVisible.Size = new System.Drawing.Size(110, 17);
      this.checkBoxDropLinesVisible.TabIndex = 41;
      this.checkBoxDropLinesVisible.Text = "&Drop Lines Visible";
      this.checkBoxDropLinesVisible.UseVisualStyleBackColor = true;
      this.checkBoxDropLinesVisible.CheckedChanged += this.checkBox_CheckedChanged;
      // 
      // borderControlDropLine
      // 
      this.borderControlDropLine.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
      this.borderControlDropLine.Caption = "";
      this.borderControlDropLine.Location = new System.Drawing.Point(0, 41);
      this.borderControlDropLine.Name = "borderControlDropLine";
      this.borderControlDropLine.Size = new System.Drawing.Size(267, 244);
      this.borderControlDropLine.TabIndex = 42;
      this.borderControlDropLine.LineChanged += this.borderControlDropLine_LineChanged;
      // 
      // DropLinesControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.borderControlDropLine);
      this.Controls.Add(this.checkBoxDropLinesVisible);
      this.Controls.Add(this.labelFill);
      this.Name = "DropLinesControl";
      this.Size = new System.Drawing.Size(259, 307);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private IContainer _components = null;
    private Label labelFill;
    private CheckBox checkBoxDropLinesVisible;
    private BorderControl borderControlDropLine;
  }
