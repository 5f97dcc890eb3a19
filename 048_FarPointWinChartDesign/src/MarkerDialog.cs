/*
 * Hosts a MarkerControl with OK and Cancel in a fixed dialog sized around it, at least 180 pixels
 * wide.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// Edits a marker (its shape and size) with the chart's marker page; OK keeps the marker shown.
  /// </summary>
  internal class MarkerDialog : Form
  {
    private MarkerControl markerControl;
    private Button buttonOK;
    private Button buttonCancel;

    public MarkerDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Gets or sets the marker edited; null stands for an automatic marker.
    /// </summary>
    public Marker Marker
    {
      // Reads the control's current choice, so it holds edits even after Cancel; callers check the
      // dialog result.
      get { return this.markerControl.CurrentMarker; }
      set { this.markerControl.SetMarker(value); }
    }

    private void InitializeComponent()
    {
      this.markerControl = new MarkerControl();
      this.buttonOK = new Button();
      this.buttonCancel = new Button();
      this.SuspendLayout();

      this.markerControl.Location = new Point(8, 8);
      this.buttonOK.Size = new Size(75, 23);
      this.buttonOK.Text = DefaultResources.btnOk;
      this.buttonOK.DialogResult = DialogResult.OK;
      this.buttonCancel.Size = new Size(75, 23);
      this.buttonCancel.Text = DefaultResources.btnCancel;
      this.buttonCancel.DialogResult = DialogResult.Cancel;

      int width = Math.Max(this.markerControl.Width + 16, 180);
      int top = this.markerControl.Bottom + 8;
      this.buttonOK.Location = new Point(width - 166, top);
      this.buttonCancel.Location = new Point(width - 83, top);

      this.AcceptButton = this.buttonOK;
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new Size(width, top + 31);
      this.Controls.AddRange(new Control[] { this.markerControl, this.buttonOK, this.buttonCancel });
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = DefaultResources.PointMarker;
      this.ResumeLayout(false);
    }
  }
}
