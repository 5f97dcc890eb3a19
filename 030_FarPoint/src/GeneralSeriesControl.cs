/*
 * Keeps two check boxes in step with a waterfall series' connector-line setting and the total flag
 * of one selected row. SetSeries builds a WaterfallSeriesState that reads both values from the
 * series, then loads them into the boxes while edits are blocked. After that, each box change
 * copies both boxes into that state, whose Draw writes them to the series, and SettingsChanged is
 * raised.
 */
#region "Imports"

using System;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Chart;

#endregion "Imports"

internal partial class GeneralSeriesControl :  UserControl
{
    #region "Field"

    private const int _DefaultWidth = 27;
    private const int _DefaultY = 32;

    private Series _currentSeries;
    /// <summary>
    /// Row whose total flag is read and written. SetSeries sets it before CurrentSeries so that the
    /// new state object reads the new row.
    /// </summary>
    private int _selectedRow;
    /// <summary>
    /// Despite the name, true lets box changes reach the series. While it is false, from
    /// construction until the end of SetSeries, both handlers return, so the state object is never
    /// used before it exists.
    /// </summary>
    private bool _bLockUpdateUI;

    #endregion "Field"

    #region "Event define"

    // Raise when the data point is changed
    public event EventHandler SettingsChanged;

    #endregion

    #region "Property"

    public Series CurrentSeries
    {
        get
        {
            return _currentSeries;
        }
        private set
        {
            if ((_currentSeries != value))
            {
                _currentSeries = value;
                _waterfallDtObj = new WaterfallSeriesState(_currentSeries, _selectedRow);
                this.OnChanged(EventArgs.Empty);
            }
        }
    }

    #endregion

    internal void SetSeries(Series series, int index)
    {
        _bLockUpdateUI = false;

        _selectedRow = index;

        if (_currentSeries != series)
        {
            this.CurrentSeries = series;
        }
        else
        {
            // With the same series, only the state is rebuilt for the new row, and SettingsChanged
            // is not raised.
            _waterfallDtObj = new WaterfallSeriesState(series, index);
        }

        this.SuspendLayout();

        // Setting Checked here fires _OnAppearanceChanged, which returns because updates are still
        // blocked, so loading the boxes writes nothing back to the series.
        DrawControl();

        this.ResumeLayout();

        _bLockUpdateUI = true;
    }

    #region "Constructor"

    public GeneralSeriesControl()
    {
        InitializeComponent();

        _bLockUpdateUI = false;

        InitResource();
    }

    #endregion "Constructor"

    #region "Event handler"

    private void InitResource()
    {
        // Get the resourceManager object
        System.Resources.ResourceManager resources = GetLocalResource();

        // Set the text by language
        if ((resources != null))
        {
            checkBoxShowConnectorLines.Text = resources.GetString("checkBoxShowConnectorLines");
            checkBoxSetAsTotal.Text = resources.GetString("checkBoxSetAsTotal");
            labelHeader.Text = resources.GetString("labelHeader");
        }
    }

    private System.Resources.ResourceManager GetLocalResource()
    {
        System.Resources.ResourceManager resourceManager = null;
        string resourceName = "FarPoint.Win.Chart.GeneralSeriesControl";
        resourceManager = new System.Resources.ResourceManager(resourceName, this.GetType().Assembly);

        return resourceManager;
    }

    #region "DrawControl"

    private void DrawControl()
    {
        // draw the control
        if (_currentSeries is WaterfallSeries)
        {
            this.checkBoxShowConnectorLines.Checked = _waterfallDtObj.IsConnectorLineVisible;
            this.checkBoxSetAsTotal.Checked = _waterfallDtObj.IsTotal;
        }
    }

    #endregion

    private void _OnAppearanceChanged(Object sender, EventArgs e)
    {
        if (!_bLockUpdateUI)
            return;
        UpdateSeries();
    }

    private void OnChanged(EventArgs e)
    {
        if ((SettingsChanged != null))
        {
            SettingsChanged.Invoke(this, e);
        }
    }

    #endregion "Event handler"

    #region "Function"

    private void UpdateSeries()
    {
        // Dont waste our time here
        if (!(_bLockUpdateUI))
            return;

        // Both boxes are copied each time, whichever one changed, before Draw pushes them to the
        // series.
        _waterfallDtObj.IsTotal = checkBoxSetAsTotal.Checked;
        _waterfallDtObj.IsConnectorLineVisible = checkBoxShowConnectorLines.Checked;

        _waterfallDtObj.Draw();
        OnChanged(EventArgs.Empty);
    }

    #endregion "Function"
}
