/*
 * Provides a chart settings dialog, a text box subclass, and a helper that delays event handling.
 * The dialog writes each change straight into the chart's DataSetting and refreshes the chart, so
 * OK only closes it; Cancel or a plain close puts back a snapshot taken at construction.
 * ValidatingTextBox shows AutoSize to the designer and lets internal code raise Validating.
 * DelayedEventHandler keeps the last sender and args and uses a 20 ms WinForms timer to invoke the
 * wrapped delegate once the delay has passed since the latest event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread.Chart;

internal class ChartEmptyCellDialog : Form
{
	private SpreadChart _chart;

	/// <summary>
	/// Separate copy of the chart's three data settings, taken before any control can change them;
	/// Cancel_Click restores from it.
	/// </summary>
	private ChartDataSetting _originalSetting;

	/// <summary>
	/// Set by Cancel_Click so that OnClosing does not run the revert a second time after the Cancel
	/// button was used.
	/// </summary>
	private bool _cancelled;

	private System.ComponentModel.IContainer components;

	private System.Windows.Forms.Label label1;

	private System.Windows.Forms.RadioButton gapsRadio;

	private System.Windows.Forms.CheckBox showHiddenDataCheckBox;

	private System.Windows.Forms.RadioButton zeroRadio;

	private System.Windows.Forms.RadioButton connectRadio;

	private System.Windows.Forms.Button cancelButton;

	private System.Windows.Forms.Button okButton;

	/// <summary>
	/// Shared by all instances so the dialog reopens where it last closed; int.MinValue in both
	/// coordinates means no position has been saved yet.
	/// </summary>
	private static System.Drawing.Point s_lastLocation = new System.Drawing.Point(int.MinValue, int.MinValue);

	/// <summary>
	/// Initializes a new instance of the ChartEmptyCellDialog class.
	/// </summary>
	public ChartEmptyCellDialog()
	{
		InitializeComponent();
		ApplyResources();
	}

	/// <summary>
	/// Replaces the designer text with localized strings, then widens the form by 60 and moves the
	/// three radios right by 20 to leave room for them.
	/// </summary>
	private void ApplyResources()
	{
		System.Resources.ResourceManager resources = null;
		resources = SpreadResources.p_k;
		this.Text = resources.GetString("ChartEmptyCellSetting.Title");
		this.label1.Text = resources.GetString("Label.ShowEmptyCellAs");
		this.gapsRadio.Text = resources.GetString("RadioButton.Gap");
		this.zeroRadio.Text = resources.GetString("RadioButton.Zero");
		this.connectRadio.Text = resources.GetString("RadioButton.Connect");
		this.showHiddenDataCheckBox.Text = resources.GetString("CheckBox.ShowHiddenData");
		this.okButton.Text = resources.GetString("Button.OK");
		this.cancelButton.Text = resources.GetString("Button.Cancel");			
		this.Width += 60;
		this.gapsRadio.Left += 20;
		this.zeroRadio.Left += 20;
		this.connectRadio.Left += 20;
	}
	
	/// <summary>
	/// _chart must be set before InitializeSettings, because checking a radio or the check box
	/// there fires handlers that write into _chart.DataSetting.
	/// </summary>
	public ChartEmptyCellDialog(SpreadChart parent, bool showdatasetting): this()
	{
		_chart = parent;
		_originalSetting = new ChartDataSetting(_chart.DataSetting.EmptyValueStyle, _chart.DataSetting.ShowHiddenData, _chart.DataSetting.NotANumberAsZero);

		this.InitializeSettings(parent.DataSetting.EmptyValueStyle, parent.DataSetting.ShowHiddenData, showdatasetting);
	}

	/// <summary>
	/// A style outside the three cases leaves every radio unchecked. The Gaps radio can still be
	/// checked here even when it is disabled.
	/// </summary>
	private void InitializeSettings(EmptyValueStyle style, bool showHiddenData, bool showDataSetting)
	{
		gapsRadio.Enabled = showDataSetting;

		switch (style)
		{
			case EmptyValueStyle.Gaps:
				gapsRadio.Checked = true;
				break;
			case EmptyValueStyle.Zero:
				zeroRadio.Checked = true;
				break;
			case EmptyValueStyle.Connect:
				connectRadio.Checked = true;
				break;
		}

		showHiddenDataCheckBox.Checked = showHiddenData;
	}

	public bool ShowHiddenData 
	{ 
		get
		{
			return showHiddenDataCheckBox.Checked;
		}
	}

	/// <summary>
	/// Falls through to Connect whenever neither Gaps nor Zero is checked, including when no radio
	/// is checked.
	/// </summary>
	public EmptyValueStyle EmptyValueStyle 
	{ 
		get
		{
			if (gapsRadio.Checked)
			{
				return EmptyValueStyle.Gaps;
			}
			else if (zeroRadio.Checked)
			{
				return EmptyValueStyle.Zero;
			}
			else
			{
				return EmptyValueStyle.Connect;
			}
		}
	}

	/// <summary>
	/// The position is restored only after the form is shown, which overrides the CenterScreen
	/// start position. Owner must be set by the caller, since it is read without a null check.
	/// </summary>
	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);

		if(s_lastLocation.X != int.MinValue && s_lastLocation.Y != int.MinValue)
		{
			this.Location = s_lastLocation;
		}

		// Hides the owner while the dialog is shown.
		this.Owner.Visible = false;
	}

	protected override void OnClosed(EventArgs e)
	{
		this.Owner.Visible = true;
		base.OnClosed(e);
	}

	/// <summary>
	/// The location is saved before any revert, so every way of closing records it.
	/// </summary>
	protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
	{
		s_lastLocation = this.Location;

		// Treats a close without OK, such as the title-bar close, as a cancel. A Cancel result
		// that did not come through Cancel_Click also reverts, while _cancelled skips a repeat
		// after the Cancel button.
		if(this.DialogResult == DialogResult.None || (this.DialogResult == DialogResult.Cancel && !_cancelled))
		{
			Cancel_Click(cancelButton, EventArgs.Empty);
		}

		base.OnClosing(e);
	}

	/// <summary>
	/// The settings have already been applied by the CheckedChanged handlers, so accepting only
	/// sets the result.
	/// </summary>
	private void OK_Click(Object sender, EventArgs e)
	{
		this.DialogResult = DialogResult.OK;
	}
	
	/// <summary>
	/// The chart is restored and redrawn only if at least one of the three compared settings
	/// differs from the snapshot.
	/// </summary>
	private void Cancel_Click(Object sender, EventArgs e)
	{
		_cancelled = true;
		this.DialogResult = DialogResult.Cancel;

		if (_chart.DataSetting.ShowHiddenData != _originalSetting.ShowHiddenData || _chart.DataSetting.EmptyValueStyle != _originalSetting.EmptyValueStyle ||
			_chart.DataSetting.NotANumberAsZero != _originalSetting.NotANumberAsZero)
		{
			// We have to reset back to the orginal setting as the Showhiddendata checkbox can
			// be checked or unchecked which will update the setting.
			_chart.DataSetting = _originalSetting;
			_chart.UpdateLayoutAll(-1, -1, -1, -1,true);
			_chart.m_ai();
		}
	}

	/// <summary>
	/// Unlike the radio handlers, this also calls UpdateLayoutAll with -1 arguments and true before
	/// m_ai.
	/// </summary>
	private void ShowHiddenData_CheckedChanged(object sender, EventArgs e)
	{
		_chart.DataSetting.ShowHiddenData = showHiddenDataCheckBox.Checked;

		_chart.UpdateLayoutAll(-1, -1, -1, -1, true);
		_chart.m_ai();
	}
	
	private void Gaps_CheckedChanged(object sender, EventArgs e)
	{
		// Changes the setting immediately.
		_chart.DataSetting.EmptyValueStyle = EmptyValueStyle.Gaps;
		
		// We need to refresh the chart to display the result properly
		_chart.m_ai();
	}

	private void ZeroRadio_CheckedChanged(object sender, EventArgs e)
	{
		// Changes the setting immediately.
		_chart.DataSetting.EmptyValueStyle = EmptyValueStyle.Zero;

		// We need to refresh the chart to display the result properly
		_chart.m_ai();
	}
	
	private void ConnectRadio_CheckedChanged(object sender, EventArgs e)
	{
		// Changes the setting immediately.
		_chart.DataSetting.EmptyValueStyle = EmptyValueStyle.Connect;

		// We need to refresh the chart to display the result properly
		_chart.m_ai();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			Font.Dispose();
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	#region Component Designer generated code

	private void InitializeComponent()
	{
		this.Font = new System.Drawing.Font("Meiryo UI", 9f);
		this.label1 = new System.Windows.Forms.Label();
		this.gapsRadio = new System.Windows.Forms.RadioButton();
		this.showHiddenDataCheckBox = new System.Windows.Forms.CheckBox();
		this.zeroRadio = new System.Windows.Forms.RadioButton();
		this.connectRadio = new System.Windows.Forms.RadioButton();
		this.cancelButton = new System.Windows.Forms.Button();
		this.okButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// label1
		// 
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(4, 7);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(106, 13);
		this.label1.TabIndex = 0;
		this.label1.Text = "Show empty cells as:";
		// 
		// GapsRadio
		// 
		this.gapsRadio.AutoSize = true;
		this.gapsRadio.Location = new System.Drawing.Point(116, 5);
		this.gapsRadio.Name = "GapsRadio";
		this.gapsRadio.Size = new System.Drawing.Size(50, 17);
		this.gapsRadio.TabIndex = 1;
		this.gapsRadio.TabStop = true;
		this.gapsRadio.Text = "&Gaps";
		this.gapsRadio.UseVisualStyleBackColor = true;
		this.gapsRadio.CheckedChanged += new System.EventHandler(this.Gaps_CheckedChanged);
		// 
		// ShowHiddenDataCheckBox
		// 
		this.showHiddenDataCheckBox.AutoSize = true;
		this.showHiddenDataCheckBox.Location = new System.Drawing.Point(7, 74);
		this.showHiddenDataCheckBox.Name = "ShowHiddenDataCheckBox";
		this.showHiddenDataCheckBox.Size = new System.Drawing.Size(211, 17);
		this.showHiddenDataCheckBox.TabIndex = 4;
		this.showHiddenDataCheckBox.Text = "Show data in &hidden rows and columns";
		this.showHiddenDataCheckBox.UseVisualStyleBackColor = true;
		this.showHiddenDataCheckBox.CheckedChanged += new System.EventHandler(this.ShowHiddenData_CheckedChanged);
		// 
		// ZeroRadio
		// 
		this.zeroRadio.AutoSize = true;
		this.zeroRadio.Location = new System.Drawing.Point(116, 28);
		this.zeroRadio.Name = "ZeroRadio";
		this.zeroRadio.Size = new System.Drawing.Size(47, 17);
		this.zeroRadio.TabIndex = 2;
		this.zeroRadio.TabStop = true;
		this.zeroRadio.Text = "&Zero";
		this.zeroRadio.UseVisualStyleBackColor = true;
		this.zeroRadio.CheckedChanged += new System.EventHandler(this.ZeroRadio_CheckedChanged);
		// 
		// ConnectRadio
		// 
		this.connectRadio.AutoSize = true;
		this.connectRadio.Location = new System.Drawing.Point(116, 51);
		this.connectRadio.Name = "ConnectRadio";
		this.connectRadio.Size = new System.Drawing.Size(120, 17);
		this.connectRadio.TabIndex = 3;
		this.connectRadio.TabStop = true;
		this.connectRadio.Text = "Conn&ect data points";
		this.connectRadio.UseVisualStyleBackColor = true;
		this.connectRadio.CheckedChanged += new System.EventHandler(this.ConnectRadio_CheckedChanged);
		// 
		// Cancel
		// 
		this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(158, 101);
		this.cancelButton.Name = "Cancel";
		this.cancelButton.Size = new System.Drawing.Size(75, 23);
		this.cancelButton.TabIndex = 6;
		this.cancelButton.Text = "&Cancel";
		this.cancelButton.UseVisualStyleBackColor = true;
		this.cancelButton.Click += new System.EventHandler(this.Cancel_Click);
		// 
		// OK
		// 
		this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.okButton.Location = new System.Drawing.Point(77, 101);
		this.okButton.Name = "OK";
		this.okButton.Size = new System.Drawing.Size(75, 23);
		this.okButton.TabIndex = 5;
		this.okButton.Text = "&OK";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += new System.EventHandler(this.OK_Click);
		// 
		// ChartEmptyCellSetting
		// 
		this.AcceptButton = this.okButton;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(240, 131);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.connectRadio);
		this.Controls.Add(this.zeroRadio);
		this.Controls.Add(this.showHiddenDataCheckBox);
		this.Controls.Add(this.gapsRadio);
		this.Controls.Add(this.label1);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "ChartEmptyCellSetting";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Hidden and Empty Cell Settings";
		this.ResumeLayout(false);
		this.PerformLayout();

	}

	#endregion
}

/// <summary>
/// TextBox that makes AutoSize visible in the designer and lets internal callers fire Validating.
/// </summary>
internal class ValidatingTextBox : TextBox
{
#region Methods

    /// <summary>
    /// Browsable and Visible serialization let the designer show AutoSize and save it.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override bool AutoSize {
        get {
            return base.AutoSize;
        }
        set {
            base.AutoSize = value;
        }
    }

	/// <summary>
	/// The caller supplies the CancelEventArgs, so it can read e.Cancel after the Validating
	/// handlers have run.
	/// </summary>
	internal void RaiseValidating(System.ComponentModel.CancelEventArgs e)
	{
		this.OnValidating(e);
	}

#endregion
}

/// <summary>
/// Wraps any delegate taking a sender and an EventArgs-compatible second argument. Only the most
/// recent pending sender and args are kept.
/// </summary>
internal sealed class DelayedEventHandler : IDisposable
{
#region Private Fields

    private int _mouseButtonKey;

    private EventArgs _pendingArgs;

    private object _pendingSender;

    private DateTime _lastEventTime;

    private Timer _timer;

    private bool _repeat;

    private TimeSpan _delay;

    private Delegate _handler;
#endregion

#region Constructors

    public DelayedEventHandler(Delegate processEventDelegate): this(processEventDelegate, 350, false)
    {
    }

    public DelayedEventHandler(Delegate processEventDelegate, int delayMilliseconds): this(processEventDelegate, delayMilliseconds, false)
    {
    }

    /// <summary>
    /// The delegate is checked by reflection for exactly two parameters, with the second assignable
    /// to EventArgs, because ProcessEvent calls it through DynamicInvoke with two arguments. The
    /// shorter constructors use a 350 ms delay and repeat off.
    /// </summary>
    public DelayedEventHandler(Delegate processEventDelegate, int delayMilliseconds, bool repeat)
    {
        if (processEventDelegate == null)
        {
            throw new ArgumentNullException("processEventDelegate");
        }

        ParameterInfo[] pi = processEventDelegate.Method.GetParameters();
        if (pi == null || pi.Length != 2 || !typeof (EventArgs).IsAssignableFrom(pi[1].ParameterType))
        {
            throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.InvalidDelegateSignature"), "processEventDelegate");
        }

        if (delayMilliseconds < 0)
        {
            throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.NegativeValue"), "delayMilliseconds");
        }
        _handler = processEventDelegate;
        _delay = TimeSpan.FromMilliseconds(delayMilliseconds);
        _repeat = repeat;

        // Picks key 2 when the mouse buttons are swapped and 1 otherwise; HandleEvent passes it to
        // m_at.
        if (SystemInformation.MouseButtonsSwapped)
        {
            _mouseButtonKey = 2;
        }
        else
        {
            _mouseButtonKey = 1;
        }

        // The timer starts disabled and only IsPending turns it on, so HandleEvent calls the
        // delegate at once until the caller enables it.
        _timer = new Timer();
        _timer.Interval = 20;
        _timer.Tick += new EventHandler(this.Timer_Tick);
        _timer.Enabled = false;
    }
#endregion

#region Public Methods
    /// <summary>
    /// Each call replaces the stored sender and args and restarts the delay, so a burst of events
    /// produces one call with the last args.
    /// </summary>
    public void HandleEvent (object sender, EventArgs e)
    {
        _pendingArgs = e;
        _pendingSender = sender;
        _lastEventTime = DateTime.Now;

        if (!this.IsPending)
        {
            this.ProcessEvent();
            return;
        }

        // With repeat off and a nonzero result from m_at, the timestamp is moved back by delay
        // plus 100 ms. With a 350 ms delay it is set 450 ms ago, so the next tick finds the
        // difference at least the delay and processes the event.
        if (!_repeat && NativeMethods.m_at(_mouseButtonKey) != 0)
        {
            _lastEventTime = DateTime.Now - _delay - TimeSpan.FromMilliseconds(100);
        }
    }

    public TimeSpan Delay
    {
        get
        {
            return this._delay;
        }
        set
        {
            this._delay = value;
        }
    }

    /// <summary>
    /// Alias for the timer's Enabled state; turning it off stops ticks, but the stored args stay.
    /// </summary>
    [DefaultValue(false)]
    public bool IsPending
    {
        get
        {
            return this._timer.Enabled;
        }
        set
        {
            this._timer.Enabled = value;
        }
    }

    /// <summary>
    /// Reads and writes the same _repeat flag that controls the mouse-button check in HandleEvent.
    /// </summary>
    public bool ProcessImmediately
    {
        get
        {
            return this._repeat;
        }
        set
        {
            this._repeat = value;
        }
    }
#endregion

#region Private Methods
    /// <summary>
    /// Runs every 20 ms while pending; it fires only when args are stored and at least _delay has
    /// passed since the last HandleEvent.
    /// </summary>
    private void Timer_Tick(object sender, EventArgs e)
    {
        if (_pendingArgs == null)
        {
            return;
        }

        TimeSpan difference = DateTime.Now - _lastEventTime;

        if (difference < _delay)
        {
            return;
        }

        this.ProcessEvent();
    }

	private void ProcessEvent()
	{
	    try
	    {
            // The stored values are copied and cleared before the call, so the same event cannot
            // run again on a later tick.
            object[] args = new object[]{_pendingSender, _pendingArgs};
		    _pendingSender = null;
		    _pendingArgs = null;

	        _handler.DynamicInvoke(args);
	    }
		catch
		{
		    // If the delegate throws, the timer and delegate are released before the exception is
		    // rethrown, so the instance cannot be used again.
		    Dispose();
		    throw;
		}
		finally
		{
		    _pendingArgs = null;
		    _pendingSender = null;
		}
	}

    /// <summary>
    /// Releases the timer and delegate only when called with disposing true; the finalizer path
    /// does nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (_timer != null)
            {
                _timer.Enabled = false;
                _timer.Dispose();
                _timer = null;
            }

            if (_handler != null)
            {
                _handler = null;
            }
        }
    }
#endregion

#region IDisposable Members
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
#endregion

#region Destructor

    ~DelayedEventHandler()
    {
        Dispose(false);
    }
#endregion
}
