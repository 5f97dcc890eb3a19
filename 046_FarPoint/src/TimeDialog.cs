/*
 * Shows a time-picker form: a 200x200 clock control with OK, Now and Cancel buttons below it,
 * exposed to callers through ISubEditor. The title shows the time as "hh:mm:ss" through formatInfo
 * and is refreshed on TimeChanged, Now and SetValue. SetValue accepts a full DateTime without
 * range checks. GetValue returns only the time of day, clamped to minTime..maxTime. OK, Space on
 * OK and a double-click on the clock raise ValueChanged then CloseUp; Cancel and Escape raise only
 * CloseUp.
 */
using FarPoint.PluginCalendar.WinForms;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

[Serializable]
internal class TimeDialog : Form, ISubEditor
{
	private FpClock clock;
	private FpButton okButton;
	private FpButton cancelButton;
	private FpButton nowButton;
	private string okText;
	private string cancelText;
	private DateTimeFormatInfo formatInfo;
	/// <summary>
	/// maxTime and minTime bound only what GetValue returns; the clock itself can show any time.
	/// </summary>
	private TimeSpan maxTime;
	private TimeSpan minTime;
	private DateTime defaultTime;

	public event EventHandler ValueChanged;

	public event EventHandler CloseUp;

	public TimeDialog(string okText, string cancelText, string nowText, DateTimeFormatInfo formatInfo, VisualStyles visualStyles, DateTime defaultTime, TimeSpan maxTime, TimeSpan minTime)
	{
		this.okText = okText;
		this.cancelText = cancelText;
		this.formatInfo = formatInfo;
		this.maxTime = maxTime;
		this.minTime = minTime;
		this.defaultTime = defaultTime;
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.ControlBox = false;
		base.KeyPreview = true;
		base.KeyUp += OnFormKeyUp;
		clock = new FarPoint.PluginCalendar.WinForms.FpClock(false);
		okButton = new FpButton();
		cancelButton = new FpButton();
		nowButton = new FpButton();
		okButton.VisualStyles = visualStyles;
		cancelButton.VisualStyles = visualStyles;
		nowButton.VisualStyles = visualStyles;
		// With these set, Enter clicks OK and Escape clicks Cancel.
		base.AcceptButton = okButton;
		base.CancelButton = cancelButton;
		clock.ClockStyle = ClockStyle.DotNET;
		clock.AllowMoveHands = AllowMoveHands.OnceInDoubleClicking;
		clock.ShowAMPM = true;
		clock.Location = new Point(0, 0);
		clock.Size = new Size(200, 200);
		// The layout matches the date dialog: OK, Now and Cancel at x=5, 70 and 135, y=205, each
		// 60x22, under the 200x200 clock.
		okButton.Location = new Point(5, 205);
		okButton.Size = new Size(60, 22);
		cancelButton.Location = new Point(135, 205);
		cancelButton.Size = new Size(60, 22);
		nowButton.Location = new Point(70, 205);
		nowButton.Size = new Size(60, 22);
		cancelButton.Text = cancelText;
		okButton.Text = okText;
		nowButton.Text = nowText;
		nowButton.ForeColor = Color.Red;
		base.Controls.Add(clock);
		base.Controls.Add(okButton);
		base.Controls.Add(nowButton);
		base.Controls.Add(cancelButton);
		clock.TimeChanged += OnTimeChanged;
		clock.DoubleClick += OnClockDoubleClick;
		okButton.Click += OnOkClick;
		cancelButton.Click += OnCancelClick;
		cancelButton.KeyUp += OnCancelKeyUp;
		okButton.KeyUp += OnOkKeyUp;
		nowButton.Click += OnNowClick;
		Text = System.DateTime.Now.ToString("hh:mm:ss", this.formatInfo);
	}

	private void OnCancelKeyUp(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Space)
		{
			base.DialogResult = DialogResult.Cancel;
			if (CloseUp != null)
			{
				CloseUp(this, EventArgs.Empty);
			}
		}
	}

	private void OnOkKeyUp(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Space)
		{
			base.DialogResult = DialogResult.OK;
			if (ValueChanged != null)
			{
				ValueChanged(this, System.EventArgs.Empty);
			}
			if (CloseUp != null)
			{
				CloseUp(this, System.EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Escape raises CloseUp without setting DialogResult.
	/// </summary>
	private void OnFormKeyUp(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Escape && CloseUp != null)
		{
			CloseUp(this, EventArgs.Empty);
		}
	}

	private void OnNowClick(object sender, EventArgs e)
	{
		clock.CurrentTime = DateTime.Now;
		Text = DateTime.Now.ToString("hh:mm:ss", formatInfo);
	}

	private void OnOkClick(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.OK;
		if (ValueChanged != null)
		{
			ValueChanged(this, System.EventArgs.Empty);
		}
		if (CloseUp != null)
		{
			CloseUp(this, System.EventArgs.Empty);
		}
	}

	public void SetShowSeconds(bool showSeconds)
	{
		clock.ShowSeconds = showSeconds;
	}

	/// <summary>
	/// A double-click commits the current time without setting DialogResult, unlike the OK button.
	/// </summary>
	private void OnClockDoubleClick(object sender, EventArgs e)
	{
		if (ValueChanged != null)
		{
			ValueChanged(this, System.EventArgs.Empty);
		}
		if (CloseUp != null)
		{
			CloseUp(this, System.EventArgs.Empty);
		}
	}

	private void OnCancelClick(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.Cancel;
		if (CloseUp != null)
		{
			CloseUp(this, EventArgs.Empty);
		}
	}

	private void OnTimeChanged(object sender, TimeChangedEventArgs e)
	{
		DateTime time = e.Time;
		Text = time.ToString("hh:mm:ss", formatInfo);
	}

	public Point GetLocation(Rectangle bounds)
	{
		okButton.Value = 0;
		cancelButton.Value = 0;
		nowButton.Value = 0;
		Point result = default(Point);
		Size preferredSize = GetPreferredSize();
		Rectangle workingArea = Screen.FromRectangle(bounds).WorkingArea;
		result.Y = workingArea.Y + workingArea.Height / 2 - preferredSize.Height / 2;
		result.X = workingArea.X + workingArea.Width / 2 - preferredSize.Width / 2;
		return result;
	}

	public Control GetSubEditorControl()
	{
		return this;
	}

	/// <summary>
	/// The clock's time of day is clamped into minTime..maxTime. For example, with limits
	/// 08:00..17:00, a clock at 18:30 returns 17:00 and one at 07:10 returns 08:00.
	/// </summary>
	public object GetValue()
	{
		TimeSpan timeOfDay = clock.CurrentTime.TimeOfDay;
		if (timeOfDay >= minTime && timeOfDay <= maxTime)
		{
			return timeOfDay;
		}
		if (timeOfDay < minTime)
		{
			return minTime;
		}
		return maxTime;
	}

	/// <summary>
	/// The parse fallback matches the date dialog: a DateTime is used directly, other non-empty
	/// text is parsed with the current culture, any parse failure becomes DateTime.Now, and null or
	/// empty text uses defaultTime.
	/// </summary>
	public void SetValue(object value)
	{
		DateTime dateTime;
		if (value is DateTime)
		{
			dateTime = (DateTime)value;
		}
		else if (value != null && value.ToString().Length > 0)
		{
			try
			{
				try
				{
					dateTime = DateTime.Parse(value.ToString(), CultureInfo.CurrentCulture);
				}
				catch
				{
					throw new ArgumentException();
				}
			}
			catch (ArgumentException)
			{
				dateTime = DateTime.Now;
			}
		}
		else
		{
			dateTime = defaultTime;
		}
		clock.CurrentTime = dateTime;
		Text = dateTime.ToString("hh:mm:ss", formatInfo);
	}

	/// <summary>
	/// The client width is the larger of the Cancel button's right edge plus the OK button's left
	/// margin and the clock's right edge. The client height is OK's bottom plus that same margin.
	/// Border sizes are then added. With the constructor layout, that is max(195 + 5, 200) = 200
	/// wide and 227 + 5 = 232 high.
	/// </summary>
	public Size GetPreferredSize()
	{
		int num = base.Size.Width - base.ClientSize.Width;
		int num2 = base.Size.Height - base.ClientSize.Height;
		int width = Math.Max(cancelButton.Bounds.Right + okButton.Bounds.Left, clock.Bounds.Right);
		int height = okButton.Bounds.Bottom + okButton.Bounds.Left;
		return new Size(width + num, height + num2);
	}
}
