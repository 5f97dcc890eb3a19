/*
 * A user control that lets the user pick one of three chart bevels: automatic (a null Bevel), no
 * bevel, or a circle bevel with a width and height. SetBevel loads a bevel into the radio buttons
 * and size boxes, then sets the initialized flag. After that, each radio or size change rebuilds
 * Bevel through ValueChanged, and the Bevel setter raises BevelChanged. The circle size panel is
 * visible only while the circle option is checked.
 */
using System;
using System.Data;
using FarPoint.Win.Chart;

/// <summary>
/// Provides controls to set a chart bevel.
/// </summary>
internal partial class BevelEditor : System.Windows.Forms.UserControl
{
    private EventHandler BevelChangedEvent;
    /// <summary>
    /// Stays false until the first SetBevel, so control events fired while the editor is built or
    /// first loaded neither overwrite Bevel nor raise BevelChanged.
    /// </summary>
    bool m_bInitialized;
    private FarPoint.Win.Chart.Bevel bevel;
    /// <summary>
    /// Event raised when the bevel has changed.
    /// </summary>
    public event EventHandler BevelChanged
    {
        add
        {
            this.BevelChangedEvent += value;
        }
        remove
        {
            this.BevelChangedEvent -= value;
        }
    }

    /// <summary>
    /// Gets the selected bevel.
    /// </summary>
    public FarPoint.Win.Chart.Bevel Bevel
    {
        get
        {
            return this.bevel;
        }
        private set
        {
            // BevelChanged is raised only when the != comparison finds the value differs, so
            // assigning the instance already held stays silent; ValueChanged builds a new instance
            // for the no-bevel and circle choices.
            if (this.bevel != value)
            {
                this.bevel = value;
                this.OnBevelChanged(EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Sets the control values based on the specified bevel.
    /// </summary>
    /// <param name="bevel">Bevel to represent in the control.</param>
    public void SetBevel(FarPoint.Win.Chart.Bevel bevel)
    {
        this.Bevel = bevel;
        SetRadioButtonBevel();
        this.EnableDisableControls();
        // Set last, so the CheckedChanged and ValueChanged events that the two calls above trigger
        // during the first load are ignored by ValueChanged.
        this.m_bInitialized = true;
    }

    private void OnBevelChanged(EventArgs e)
    {
        if (this.BevelChangedEvent != null)
            this.BevelChangedEvent(this, e);
    }

    private void SetRadioButtonBevel()
    {
        // Null maps to Automatic; a bevel of any type other than NoBevel or CircleBevel leaves the
        // radio buttons and size boxes as they were.
        if (bevel == null)
            this.radioButtonAutomatic.Checked = true;
        else if (this.bevel is NoBevel)
            this.radioButtonNoBevel.Checked = true;
        else if (this.bevel is CircleBevel)
        {
            CircleBevel circleBevel = (CircleBevel)bevel;
            this.radioButtonCirleBevel.Checked = true;
            // The designer gives both size boxes a Maximum of 1584.
            this.fpNumericUpDownWidth.Value = (Decimal)circleBevel.Width;
            this.fpNumericUpDownHeight.Value = (Decimal)circleBevel.Height;
        }
    }

    /// <summary>
    /// Intializes a new instance of the BevelEditor class.
    /// </summary>
    public BevelEditor()
    {
        this.InitializeComponent();
        this.SetLabels();
        this.m_bInitialized = false;
    }

    private void SetLabels()
    {
        System.Resources.ResourceManager resourceManager = null;
        // Strings are looked up by control name under this base name, in the assembly of the
        // runtime type, and replace the designer texts.
        string baseName = "FarPoint.Win.Chart.BevelControl";
        resourceManager = new System.Resources.ResourceManager(baseName, this
            .GetType().Assembly);

        if (resourceManager != null)
        {
            this.labelHeader.Text = resourceManager.GetString("labelHeader");
            this.labelHeight.Text = resourceManager.GetString("labelHeight");
            this.labelWidth.Text = resourceManager.GetString("labelWidth");
            this.radioButtonAutomatic.Text = resourceManager.GetString
                ("radioButtonAutomatic");
            this.radioButtonCirleBevel.Text = resourceManager.GetString
                ("radioButtonCirleBevel");
            this.radioButtonNoBevel.Text = resourceManager.GetString
                ("radioButtonNoBevel");
        }
    }

    private void EnableDisableControls()
    {
        // If none of the three buttons were checked, the panel would keep its current visibility.
        if (this.radioButtonAutomatic.Checked)
            this.panelGroupCircle.Visible = false;
        else if (this.radioButtonNoBevel.Checked)
            this.panelGroupCircle.Visible = false;
        else if (this.radioButtonCirleBevel.Checked)
            this.panelGroupCircle.Visible = true;
    }

    private void fpNumericUpDownValueChanged(object sender, EventArgs e)
    {
        ValueChanged();
    }

    private void ValueChanged()
    {
        // Ignored until SetBevel has run once.
        if (!m_bInitialized)
            return;

        // Example: with circle checked and both boxes at 6, Bevel becomes new CircleBevel(6f, 6f).
        if (this.radioButtonAutomatic.Checked)
            this.Bevel = null;
        else if (this.radioButtonNoBevel.Checked)
            this.Bevel = new NoBevel();
        else if (this.radioButtonCirleBevel.Checked)
            this.Bevel = new CircleBevel((float)this.fpNumericUpDownWidth.Value, (float)this.fpNumericUpDownHeight.Value);
    }

    /// <summary>
    /// Shared by all three radio buttons, so it runs for the button losing the check as well as the
    /// one gaining it; panel visibility is updated after Bevel is rebuilt.
    /// </summary>
    private void radioButtonCheckedChanged(object sender, EventArgs e)
    {
        ValueChanged();
        this.EnableDisableControls();
    }
}
