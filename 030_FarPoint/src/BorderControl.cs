/*
 * Lets the user edit a chart border line by choosing automatic (a null Line), no line (a NoLine)
 * or a solid line built from the colour button, width box and transparency controls. LoadLine
 * pushes a Line into the controls while eventsEnabled is false. After that, each control handler
 * calls UpdateLine, which rebuilds Line and raises LineChanged through the private setter when the
 * value differs. The track bar and numeric box mirror each other and feed the alpha of the solid
 * colour. Caption renames the heading, and an empty one hides it and moves the controls up.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Chart;

internal partial class BorderControl : UserControl
{
  private const float DefaultWidth = 0.75f;
  private EventHandler lineChanged;
  private Line line;
  private string caption;
  /// <summary>
  /// False from construction until LoadLine finishes; while false, UpdateLine returns at once, so
  /// controls set from code do not rewrite Line.
  /// </summary>
  private bool eventsEnabled;

  public event EventHandler LineChanged
  {
    add { lineChanged += value; }
    remove { lineChanged -= value; }
  }

  public Line Line
  {
    get
    {
      return line;
    }
    // Raises LineChanged only when the value differs, so choosing automatic again (null to null)
    // raises nothing.
    private set
    {
      if (line != value)
      {
        line = value;
        OnLineChanged(EventArgs.Empty);
      }
    }
  }

  private void OnLineChanged(EventArgs e)
  {
    if (lineChanged != null)
      lineChanged(this, e);
  }

  /// <summary>
  /// Line types other than NoLine and SolidLine leave the controls as they are.
  /// </summary>
  private void UpdateControlsFromLine()
  {
    if (line == null)
    {
      radioButtonFillAutomatic.Checked = true;
      txtSolidLineWidth.NumericValue = DefaultWidth;
    }
    // No line
    else if (line is NoLine)
    {
      radioButtonFillNo.Checked = true;
      txtSolidLineWidth.NumericValue = DefaultWidth;
    }
    // Solid line
    else if (line is SolidLine)
    {
      // Alpha becomes a truncated 0–100 track bar value: alpha 255 gives 0, alpha 0 gives 100.
      SolidLine solidLine = (SolidLine)line;

      radioButtonFillSolid.Checked = true;
      // The button keeps only RGB; the alpha goes to the transparency controls instead.
      btnSolidColor.SelectedColor = Color.FromArgb(solidLine.Color.R, solidLine.Color.G, solidLine.Color.B);
      txtSolidLineWidth.NumericValue = solidLine.Width;

      // Transparency
      trackBarTransparency.Value = (int)((255 - solidLine.Color.A) / 2.55f);
    }
  }

  public string Caption
  {
    get
    {
      return caption;
    }
    set
    {
      if (caption != value)
      {
        caption = value;
        ApplyCaption(value);
      }
    }
  }

  private void ApplyCaption(string caption)
  {
    labelBorder.Text = caption;
    if (string.IsNullOrEmpty(caption))
    {
      labelBorder.Visible = false;

      // Each child control, the hidden label included, moves up 20 pixels into the space the
      // heading used.
      foreach (Control c in Controls)
      {
        c.Location = new Point(c.Location.X, c.Location.Y - 20);
      }
    }
  }

  public BorderControl()
  {
    eventsEnabled = false;
    InitializeComponent();
    LoadResources();

    txtSolidLineWidth.SetFloatRange(typeof(Single), 3f, true, 0f, false);

    // Holds the resource text, so a later Caption equal to it skips ApplyCaption.
    caption = labelBorder.Text;
  }

  private void LoadResources()
  {
    System.Resources.ResourceManager resources = null;

    string baseName = "FarPoint.Win.Chart.BorderControl";

    // Texts are looked up under the control names in this assembly's resources, replacing the
    // designer texts at construction.
    resources = new System.Resources.ResourceManager(baseName, GetType().Assembly);

    if (resources != null)
    {
      labelBorder.Text = resources.GetString("labelBorder");
      labelColor.Text = resources.GetString("labelColor");
      labelTransparency.Text = resources.GetString("labelTransparency");
      labelWidth.Text = resources.GetString("labelWidth");

      radioButtonFillAutomatic.Text = resources.GetString("radioButtonFillAutomatic");
      radioButtonFillNo.Text = resources.GetString("radioButtonFillNo");
      radioButtonFillSolid.Text = resources.GetString("radioButtonFillSolid");
    }
  }

  public void LoadLine(Line line)
  {
    // To prevent from firing event, disable event here and re-enable it after initialization.
    eventsEnabled = false;

    // This can still raise LineChanged; the flag only stops the handlers fired by the steps below
    // from rebuilding Line out of half-set controls.
    Line = line;

    UpdateControlsFromLine();
    UpdatePanelVisibility();

    eventsEnabled = true;
  }

  private void UpdatePanelVisibility()
  {
    if (radioButtonFillAutomatic.Checked)
      pnlSolidLine.Visible = false;
    else if (radioButtonFillNo.Checked)
      pnlSolidLine.Visible = false;
    else if (radioButtonFillSolid.Checked)
      pnlSolidLine.Visible = true;

    Invalidate();
  }

  /// <summary>
  /// Rebuilds Line from whichever radio button is checked, taking width and colour from the
  /// controls for a solid line.
  /// </summary>
  private void UpdateLine()
  {
    // In case of initial value.
    if (!eventsEnabled)
      return;

    // Automatic
    if (radioButtonFillAutomatic.Checked)
    {
      Line = null;
    }
    // No line
    else if (radioButtonFillNo.Checked)
    {
      Line = new NoLine();
    }
    // Solid line.
    else if (radioButtonFillSolid.Checked)
    {
      // Transparency T becomes alpha 255 − T × 2.55, truncated: T 0 gives 255 (opaque), T 100
      // gives 0.
      Color color = Color.FromArgb((int)(255 - trackBarTransparency.Value * 2.55), btnSolidColor.SelectedColor);

      Line = new SolidLine(color, Convert.ToSingle(txtSolidLineWidth.NumericValue));
    }
  }

  private void btnSolidColor_Click(object sender, EventArgs e)
  {
    UpdateLine();
  }

  private void trackBarTransparency_ValueChanged(object sender, EventArgs e)
  {
    // The two controls set each other; ValueChanged fires only on a real change, so the echo ends
    // after one round.
    numericUpDownTransparency.Value = Convert.ToDecimal(trackBarTransparency.Value);

    UpdateLine();
  }

  private void numericUpDownTransparency_ValueChanged(object sender, EventArgs e)
  {
    trackBarTransparency.Value = Convert.ToInt16(numericUpDownTransparency.Value);

    UpdateLine();
  }

  private void radioButtonFillAutomatic_CheckedChanged(object sender, EventArgs e)
  {
    // Unchecking a button also fires CheckedChanged, so only the newly checked button acts.
    if (radioButtonFillAutomatic.Checked)
    {
      pnlSolidLine.Visible = false;
      UpdateLine();
    }
  }

  private void radioButtonFillNo_CheckedChanged(object sender, EventArgs e)
  {
    if (radioButtonFillNo.Checked)
    {
      pnlSolidLine.Visible = false;
      UpdateLine();
    }
  }

  private void radioButtonFillSolid_CheckedChanged(object sender, EventArgs e)
  {
    if (radioButtonFillSolid.Checked)
    {
      pnlSolidLine.Visible = true;
      UpdateLine();
    }
  }

  private void txtSolidLineWidth_StoredTextChanged(object sender, EventArgs e)
  {
    UpdateLine();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }
}
