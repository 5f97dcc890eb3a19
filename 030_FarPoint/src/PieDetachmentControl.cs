#region "Imports"

using System;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Chart;

#endregion "Imports"

/// <summary>
/// This library is for pie chart data detachment, which allows user to set different
/// detachment by clicking UI up/down or set it using property grid (property detachment).
/// The maximum detachment value is 4.0 makes all detached points far from the center of
/// the pie chart.
/// </summary>
internal partial class PieDetachmentControl : System.Windows.Forms.UserControl
{
    #region "Events and delegates"
    // Raise when the detachment value is changed.
    public event EventHandler DetachmentChanged;

    // Fields
    private int _selectedRow;

    private PieSeries _pieSeries;

    private bool _completeInit = false;

    private bool _updating;
    #endregion

    #region "Properties"
    public int DetachmentIndex
    {
        get
        {
            return _selectedRow;
        }
        private set
        {
            if ((value != _selectedRow))
            {
                _selectedRow = value;
                OnChanged(EventArgs.Empty);
            }
        }
    }

    public PieSeries TargetSeries
    {
        get
        {
            return _pieSeries;
        }
        private set
        {
            if ((_pieSeries != value))
            {
                _pieSeries = value;
                OnChanged(EventArgs.Empty);
            }
        }
    }
    #endregion Properties

    #region "Constructor"
    public PieDetachmentControl()
    {
        InitializeComponent();
        _init();

        // SetSeries sets this to true; until then UpdateSeries ignores slider and number box
        // changes.
        _completeInit = false;
    }
    #endregion


    #region "Function"
    private void _init()
    {
        // Get the resourceManager object
        System.Resources.ResourceManager resources = null;
        {
            string resourceName = "FarPoint.Win.Chart.PieDetachmentControl";
            resources = new System.Resources.ResourceManager(resourceName, this.GetType().Assembly);
        }

        // Set the text by language
        if ((resources != null))
        {
            labelDetachment.Text = resources.GetString("labelDetachment");
            labelHeader.Text = resources.GetString("labelHeader");
        }
    }

    /// <summary>
    /// To set the PieSeries and selected pie point index.
    /// Users could access the Pie point detachment by calling .PieDetachment[Index].
    /// </summary>        
    /// <remarks>
    /// If the control shows the UI in the pie property dialog, the series could be
    /// null before setting.
    /// </remarks>
    public void SetSeries(PieSeries series, int index)
    {
        this.TargetSeries = series;
        // Set straight to the field, not through DetachmentIndex, so no second DetachmentChanged
        // event is raised.
        this._selectedRow = index;
        // Cleared while the slider is loaded, so a later call does not write it back to the series.
        _completeInit = false;
        DrawControls();

        _completeInit = true;
    }

    private void DrawControls()
    {
        // A row outside the series leaves the slider where it was. TargetSeries must not be null
        // here.
        if (this.TargetSeries.Count > _selectedRow && _selectedRow >= 0)
        {
            // A missing entry or NaN means no detachment, shown as 0.
            float detachment = _selectedRow < this.TargetSeries.PieDetachments.Count ? !float.IsNaN(this.TargetSeries.PieDetachments[this._selectedRow]) ? this.TargetSeries.PieDetachments[this._selectedRow] : 0f : 0f;

            // The slider works in thousandths, so 1.25 becomes 1250. A value outside the slider's
            // range is shown at its nearest end.
            this.trackBarDetachment.Value = (int)Math.Round(Math.Max(this.trackBarDetachment.Minimum, Math.Min(this.trackBarDetachment.Maximum, detachment * 1000d)));
        }
    }
    #endregion

    #region "Event handler"

    // Raise our event to designer
    private void OnChanged(EventArgs e)
    {
        if ((DetachmentChanged != null))
        {
            DetachmentChanged(this, e);
        }
    }

    // In time of changing the status of UI, such as scroll up and down button,
    // we will raise event DetachmentChanged, then do:
    //      1. Take the new value of the NumericUpDown
    //      2. Caculate the new detachment = (float)(value / 1000)
    //         Detachment is represented from 0.000 - 4.000, while our value
    //          is set 0 - 4000
    //      3. Raise our event to notify the parent control
    private void trackBarDetachment_ValueChanged(object sender, EventArgs e)
    {
        // Each handler sets the other control, which raises that control's ValueChanged; this flag
        // stops the second call, so each user change updates the series only once.
        if ((_updating == false))
        {
            _updating = true;

            // Convert from value 0 - 4000 to 0 - 4.0
            this.fpNumericUpDownDetachment.Value = Convert.ToDecimal(this.trackBarDetachment.Value / 1000F);
            UpdateSeries();

            _updating = false;
        }
    }

    private void fpNumericUpDownDetachment_ValueChanged(object sender, EventArgs e)
    {
        if ((_updating == false))
        {
            _updating = true;

            // Truncates to thousandths; the number box already allows only 3 decimal places, so
            // this matches the slider.
            this.trackBarDetachment.Value = (int)(this.fpNumericUpDownDetachment.Value * 1000);
            UpdateSeries();

            _updating = false;
        }
    }
    #endregion "Event handler"

    #region "Helper function"
    /// <remarks>
    /// Update the pie detachment setting of the selected point
    /// </remarks>
    private void UpdateSeries()
    {
        if (_completeInit == false)
        {
            return;
        }

        // Set detached slice
        do
        {
            // Pads the list with NaN (no detachment) up to _selectedRow so the indexed write below
            // is in range. For row 5 and 2 entries, entries 2 to 5 are added.
            if (this.TargetSeries.PieDetachments.Count > _selectedRow)
            {
                break;
            }
            this.TargetSeries.PieDetachments.Add(float.NaN);
        }
        while (true);
        // Taken from the slider, which both handlers have just set, so either control gives the
        // same value: 2500 becomes 2.5.
        this.TargetSeries.PieDetachments[_selectedRow] = (float)(this.trackBarDetachment.Value / 1000f);

        // Raise our event to the databinded
        OnChanged(EventArgs.Empty);
    }
    #endregion
}
