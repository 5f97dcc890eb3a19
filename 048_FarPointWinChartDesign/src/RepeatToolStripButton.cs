using System;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// A tool strip button that raises <see cref="Repeated"/> when pressed and again and again while
  /// it is held down (the designer's elevation and rotation buttons turn the 3D chart this way).
  /// </summary>
  internal class RepeatToolStripButton : ToolStripButton
  {
    private const int FirstDelay = 400;
    private const int RepeatInterval = 50;
    private readonly Timer timer = new Timer();

    /// <summary>
    /// Occurs when the button is pressed, then at every repeat while it stays pressed.
    /// </summary>
    public event EventHandler Repeated;

    public RepeatToolStripButton()
    {
      this.timer.Tick += new EventHandler(this.Timer_Tick);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Button == MouseButtons.Left)
      {
        OnRepeated(EventArgs.Empty);
        this.timer.Interval = FirstDelay;
        this.timer.Start();
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      this.timer.Stop();
      base.OnMouseUp(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      this.timer.Stop();
      base.OnMouseLeave(e);
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
      this.timer.Interval = RepeatInterval;
      OnRepeated(EventArgs.Empty);
    }

    protected virtual void OnRepeated(EventArgs e)
    {
      if (Repeated != null)
      {
        Repeated(this, e);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this.timer.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
