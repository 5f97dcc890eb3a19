/*
 * A WinForms user control that edits the layout settings of one chart series: gap depth, gap
 * width, overlap, origin and percent stacking. LoadSeries hands it a series, the view type and a
 * title, then Update() copies the series values into trackbars, numeric boxes and checkboxes, and
 * EnableUI shows either the clustered panel or the stacked panel. Control events go through
 * Update(sender, e), which writes the control values back to the series and raises
 * SettingsChanged. The dirty flag and the inClusteredBarChangedHandler flag stop these two
 * directions, and each trackbar and its numeric partner, from feeding back into each other.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data; 
using System.Resources;

using FarPoint.Win.Chart;

internal class CompositeSeriesControl : System.Windows.Forms.UserControl
{
	/// <summary>
	/// Shared vertical position of the first editor row, used by the stacked gap depth pair and by
	/// txtOrigin.
	/// </summary>
	private const int FirstRowTop = 27;

	public event EventHandler SettingsChanged;
	private FarPoint.Win.Chart.Series series;
	private FarPoint.Win.Chart.ChartViewType viewType;
	/// <summary>
	/// While false, Update(sender, e) and OnSeriesChanged return at once. LoadSeries and Update()
	/// clear it so that filling the controls does not write their values back into the series.
	/// </summary>
	private bool dirty = false;
	private	string	_header;
	/// <summary>
	/// Set while one trackbar and numeric box pair is being synchronized, so the partner's change
	/// handler does nothing. The overlap pair and both stacked pairs share this one flag.
	/// </summary>
	private bool inClusteredBarChangedHandler;

	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.CheckBox checkBoxPercent;
	private System.Windows.Forms.TrackBar trackBarOverlap;
	private System.Windows.Forms.Label labelOverlap;
	private System.Windows.Forms.Label labelOrigin;
	private System.Windows.Forms.CheckBox checkBoxAutoOrigin;
	private System.Windows.Forms.TrackBar trackStackedBarGapWidth;
	private System.Windows.Forms.Label labelGapWidth;
	private System.Windows.Forms.TrackBar trackBarStackedGapDepth;
	private System.Windows.Forms.Label labelGapDepth;
	private System.Windows.Forms.Label labelHeader;
	private System.Windows.Forms.Panel pnlStackedSeries;
	private System.Windows.Forms.Panel pnlClusterdSeries;
	private System.Windows.Forms.TrackBar trackBarClusteredGapDepth;
	private System.Windows.Forms.Label label2;
	private System.Windows.Forms.TrackBar trackBarClusteredGapWidth;
	private System.Windows.Forms.Label labelClusteredGapDepth;
	private BoundedMaskedTextBox txtOrigin;
	private PercentNumericUpDown fpNumericUpDownClusteredGapDepth;
	private PercentNumericUpDown fpNumericUpDownStackedGapWidth;
	private PercentNumericUpDown fpNumericUpDownStackedGapDepth;
	private PercentNumericUpDown fpNumericUpDownOverlap;
	private PercentNumericUpDown fpNumericUpDownClusteredGapWidth;

	/// <summary>
	/// Keeps the title and shows it in labelHeader. Until it is set, the label shows the resource
	/// text loaded in the constructor.
	/// </summary>
	public string HeaderText
	{
		set
		{
			this._header = value;
			this.labelHeader.Text = _header;
		}
		get
		{
			return this._header;
		}
	}

	/// <summary>
	/// The setter is private, so it is set only through LoadSeries. A change reruns EnableUI
	/// because the gap depth controls are enabled only for ChartViewType.View3D.
	/// </summary>
	public FarPoint.Win.Chart.ChartViewType ViewType
	{
		private set
		{
			if(this.viewType != value)
			{
				this.viewType = value;
				EnableUI();
			}
		}
		get
		{
			return this.viewType;
		}
	}

	/// <summary>
	/// Moves the Changed subscription from the old series to the new one, so only the current
	/// series reaches OnSeriesChanged.
	/// </summary>
	public FarPoint.Win.Chart.Series Series
	{
		private set
		{
			if(this.series != value)
			{
				if(this.series != null)
				{
					this.series.Changed -= new EventHandler(this.OnSeriesChanged);
				}

				this.series = value;

				if(this.series != null)
				{
					this.series.Changed += new EventHandler(this.OnSeriesChanged);
				}

				// SettingsChanged is raised here before LoadSeries has refreshed the controls from
				// the new series.
				OnUpdateControl(EventArgs.Empty);
			}
		}
		get
		{
			return this.series;
		}
	}

	/// <summary>
	/// Reloads the controls when the series changes elsewhere. When Update(sender, e) writes to the
	/// series, dirty is already false, so the Changed events it causes are ignored here.
	/// </summary>
	private void OnSeriesChanged(object sender, EventArgs e)
	{
		if (!dirty)
		{
			return;
		}
		Update();
		EnableUI();
	}

	/// <summary>
	/// Chooses the panel by series type. Clustered bars get the clustered panel with overlap and
	/// origin. Box-whisker series get the clustered panel with auto origin forced on and gap depth
	/// disabled. Every other type gets the stacked panel. Nothing changes when series is null.
	/// </summary>
	private void EnableUI() 
	{
		if(this.series != null)
		{
			if(this.series is FarPoint.Win.Chart.ClusteredBarSeries)
			{
				this.pnlStackedSeries.Visible = false;
				this.pnlClusterdSeries.Visible = true;
				this.fpNumericUpDownClusteredGapDepth.Enabled = this.trackBarClusteredGapDepth.Enabled = labelClusteredGapDepth.Enabled = (this.viewType == FarPoint.Win.Chart.ChartViewType.View3D);
				labelOrigin.Enabled = checkBoxAutoOrigin.Enabled = true;
				trackBarOverlap.Enabled = labelOverlap.Enabled = fpNumericUpDownOverlap.Enabled = true;
			}
			else if(this.series is FarPoint.Win.Chart.ClusteredBoxWhiskerSeries)
			{
				this.pnlClusterdSeries.Visible = true;
				this.pnlStackedSeries.Visible = false;

				labelGapDepth.Enabled = labelOrigin.Enabled = checkBoxAutoOrigin.Enabled = false;
				// Checking this box fires OnAutoOriginCheckedChanged, which calls Update(sender,
				// e) and then EnableUI again.
				this.checkBoxAutoOrigin.Checked = true;
				fpNumericUpDownClusteredGapDepth.Enabled = trackBarClusteredGapDepth.Enabled = false;
			}
			else
			{
				this.pnlStackedSeries.Visible = true;
				this.pnlClusterdSeries.Visible = false;
				this.trackBarStackedGapDepth.Enabled = this.fpNumericUpDownStackedGapDepth.Enabled = this.labelGapDepth.Enabled = (this.viewType == FarPoint.Win.Chart.ChartViewType.View3D);
				// Only StackedBarSeries has a gap width written in Update(sender, e), so the width
				// row is hidden for the line, point and area types.
				this.fpNumericUpDownStackedGapWidth.Visible = this.trackStackedBarGapWidth.Visible = this.labelGapWidth.Visible =(this.series is FarPoint.Win.Chart.StackedBarSeries);
			}
			this.txtOrigin.Enabled = !this.checkBoxAutoOrigin.Checked;
		}
	}

	public CompositeSeriesControl()
	{
		InitializeComponent(); 
		// txtOrigin accepts any double, with both bounds inclusive.
		this.txtOrigin.SetTypedRange(typeof(double), double.MaxValue, true, double.MinValue, true);
		this.Disposed += new EventHandler(_OnDisposed);

		ResourceManager resources = null; 

		String resourceName = "FarPoint.Win.Chart.CompositeSeriesControl"; 
         // Texts come from the named resource set in this control's assembly and replace the texts
         // set in InitializeComponent.
         resources = new System.Resources.ResourceManager(resourceName, this.GetType().Assembly);

		if(resources != null)
		{
			this.checkBoxAutoOrigin.Text = resources.GetString("checkBoxAutoOrigin");
			this.checkBoxPercent.Text = resources.GetString("checkBoxPercent");
			this.label2.Text = resources.GetString("label2");
			this.labelClusteredGapDepth.Text = resources.GetString("labelClusteredGapDepth");
			this.labelGapDepth.Text = resources.GetString("labelGapDepth");
			this.labelGapWidth.Text = resources.GetString("labelGapWidth");
			this.labelHeader.Text = resources.GetString("labelHeader");
			this.labelOrigin.Text = resources.GetString("labelOrigin");
			this.labelOverlap.Text = resources.GetString("labelOverlap");
		}
	}

	/// <summary>
	/// The order of steps matters. dirty is cleared first so that control events raised while
	/// loading do not write back to the series. The series is set before Update() reads from it,
	/// and EnableUI runs after the values are in place.
	/// </summary>
	public void LoadSeries(FarPoint.Win.Chart.Series series, ChartViewType viewType, string title)
	{
		this.dirty = false;
		this.ViewType = viewType;
		this.Series = series;
		this.HeaderText = title;
		Update();
		EnableUI();
		this.dirty = true;
	}

	private void _OnDisposed(object sender, EventArgs e)
	{
		if(this.series != null)
		{
			this.series.Changed -= new EventHandler(this.OnSeriesChanged);
		}

	}

	/// <summary>
	/// Series to controls. Each trackbar holds a value times 100, so GapDepth 1.5 becomes 150 on
	/// the trackbar and 1.5 in the numeric box. Gap values must lie within 0 to 5 and Overlap
	/// within -1 to 1 to fit the trackbar ranges.
	/// </summary>
	private void Update()
	{
		this.dirty = false;
		if (this.series != null)
		{
			if (this.series is FarPoint.Win.Chart.ClusteredBarSeries)
			{
				FarPoint.Win.Chart.ClusteredBarSeries clusterBarSeries = (FarPoint.Win.Chart.ClusteredBarSeries)this.series;
				this.checkBoxAutoOrigin.Checked = clusterBarSeries.AutoOrigin;
				// This trackbar reacts only to Scroll, so setting it here raises no handler. The
				// numeric box's handler on the next line reaches Update(sender, e), which returns
				// because dirty is false.
				this.trackBarClusteredGapDepth.Value = Convert.ToInt32(clusterBarSeries.GapDepth*100);
				this.fpNumericUpDownClusteredGapDepth.Value = Convert.ToDecimal(clusterBarSeries.GapDepth);
				this.trackBarClusteredGapWidth.Value = Convert.ToInt32(clusterBarSeries.GapWidth*100);
				this.fpNumericUpDownClusteredGapWidth.Value = Convert.ToDecimal(clusterBarSeries.GapWidth);
				this.txtOrigin.NumericValue = clusterBarSeries.Origin;
				// The ValueChanged handler copies this value into the overlap numeric box, so
				// -0.25 becomes -25 here and -0.25 there.
				this.trackBarOverlap.Value = Convert.ToInt32(clusterBarSeries.Overlap*100);
			}
			else if (this.series is FarPoint.Win.Chart.ClusteredBoxWhiskerSeries)
			{
				FarPoint.Win.Chart.ClusteredBoxWhiskerSeries boxWiskerSeries = (FarPoint.Win.Chart.ClusteredBoxWhiskerSeries)this.series;
				this.checkBoxAutoOrigin.Checked = true;
				this.trackBarClusteredGapWidth.Value = Convert.ToInt32(boxWiskerSeries.GapWidth*100);
				this.fpNumericUpDownClusteredGapWidth.Value = Convert.ToDecimal(boxWiskerSeries.GapWidth);
				this.trackBarOverlap.Value = Convert.ToInt32(boxWiskerSeries.Overlap*100);
				// Box-whisker series keep an overlap value, but the user cannot edit it here.
				trackBarOverlap.Enabled = labelOverlap.Enabled = false;
				fpNumericUpDownOverlap.Enabled = false;
			}
			else if (this.series is FarPoint.Win.Chart.StackedBarSeries)
			{
				FarPoint.Win.Chart.StackedBarSeries stackedSeries = (FarPoint.Win.Chart.StackedBarSeries)this.series;
				// Only the trackbars are set here. Their ValueChanged handlers copy the value into
				// the numeric boxes.
				this.trackBarStackedGapDepth.Value = Convert.ToInt32(stackedSeries.GapDepth*100);
				this.trackStackedBarGapWidth.Value = Convert.ToInt32(stackedSeries.GapWidth*100);
				this.checkBoxPercent.Checked = stackedSeries.Percent;
			}
			else
			{
				// The line, point and area types share the stacked panel. Any other type leaves
				// depth at 0 and percent unchecked.
				int depth = 0;
				bool percent = false;
				if (this.series is FarPoint.Win.Chart.StackedLineSeries)
				{	
					FarPoint.Win.Chart.StackedLineSeries stackedSeries = (FarPoint.Win.Chart.StackedLineSeries)this.series;
					depth = Convert.ToInt32(stackedSeries.GapDepth*100);
					percent = stackedSeries.Percent;
				}
				else if (this.series is FarPoint.Win.Chart.StackedPointSeries)
				{	
					FarPoint.Win.Chart.StackedPointSeries stackedSeries = (FarPoint.Win.Chart.StackedPointSeries)this.series;
					depth = Convert.ToInt32(stackedSeries.GapDepth*100);
					percent = stackedSeries.Percent;
				}
				else if (this.series is FarPoint.Win.Chart.StackedAreaSeries)
				{	
					FarPoint.Win.Chart.StackedAreaSeries stackedSeries = (FarPoint.Win.Chart.StackedAreaSeries)this.series;
					depth = Convert.ToInt32(stackedSeries.GapDepth*100);
					percent = stackedSeries.Percent;
				}
				this.trackBarStackedGapDepth.Value = depth;
				this.checkBoxPercent.Checked = percent;
			}
		}
		this.dirty = true;
	}

	/// <summary>
	/// Controls to series, the reverse of Update(). A trackbar value of 75 becomes a property value
	/// of 0.75f. dirty is cleared during the writes so that OnSeriesChanged ignores the resulting
	/// Changed events.
	/// </summary>
	private void Update(object sender, EventArgs e)
	{
		if (!dirty)
		{
			return;
		}
		dirty = false;
		if (this.series != null)
		{
			if (this.series is FarPoint.Win.Chart.ClusteredBarSeries)
			{
				FarPoint.Win.Chart.ClusteredBarSeries clusterBarSeries = (FarPoint.Win.Chart.ClusteredBarSeries)this.series;
				clusterBarSeries.GapDepth = (this.trackBarClusteredGapDepth.Value / 100f);
				clusterBarSeries.GapWidth = (this.trackBarClusteredGapWidth.Value / 100f);
				clusterBarSeries.Overlap = (this.trackBarOverlap.Value /100f);
				clusterBarSeries.AutoOrigin = this.checkBoxAutoOrigin.Checked;
				clusterBarSeries.Origin = Convert.ToDouble(this.txtOrigin.NumericValue);
			}
			else if (this.series is FarPoint.Win.Chart.ClusteredBoxWhiskerSeries)
			{
				FarPoint.Win.Chart.ClusteredBoxWhiskerSeries boxWiskerSeries = (FarPoint.Win.Chart.ClusteredBoxWhiskerSeries)this.series;
				boxWiskerSeries.GapWidth = (this.trackBarClusteredGapWidth.Value / 100f);
				boxWiskerSeries.Overlap = (this.trackBarOverlap.Value /100f);
			}
			else if (this.series is FarPoint.Win.Chart.StackedBarSeries)
			{
				FarPoint.Win.Chart.StackedBarSeries stackedSeries = (FarPoint.Win.Chart.StackedBarSeries)this.series;
				stackedSeries.GapDepth = (this.trackBarStackedGapDepth.Value / 100f);
				stackedSeries.GapWidth = (this.trackStackedBarGapWidth.Value / 100f);
				stackedSeries.Percent = this.checkBoxPercent.Checked;
			}
			else if (this.series is FarPoint.Win.Chart.StackedPointSeries)
			{
				FarPoint.Win.Chart.StackedPointSeries stackedSeries = (FarPoint.Win.Chart.StackedPointSeries)this.series;
				stackedSeries.GapDepth = (this.trackBarStackedGapDepth.Value / 100f);
				stackedSeries.Percent = this.checkBoxPercent.Checked;
			}
			else if (this.series is FarPoint.Win.Chart.StackedLineSeries)
			{
				FarPoint.Win.Chart.StackedLineSeries stackedSeries = (FarPoint.Win.Chart.StackedLineSeries)this.series;
				stackedSeries.GapDepth = (this.trackBarStackedGapDepth.Value / 100f);
				stackedSeries.Percent = this.checkBoxPercent.Checked;
			}
			else if (this.series is FarPoint.Win.Chart.StackedAreaSeries)
			{
				FarPoint.Win.Chart.StackedAreaSeries stackedSeries = (FarPoint.Win.Chart.StackedAreaSeries)this.series;
				stackedSeries.GapDepth = (this.trackBarStackedGapDepth.Value / 100f);
				stackedSeries.Percent = this.checkBoxPercent.Checked;
			}
		}
		// Raised after each accepted edit, even when series is null.
		OnUpdateControl(EventArgs.Empty);

		this.dirty = true;
	}

	/// <summary>
	/// The control is the sender. Nothing happens when there are no subscribers.
	/// </summary>
	private void OnUpdateControl(EventArgs e) 
	{
		if (SettingsChanged != null) 
		{
			this.SettingsChanged(this, e);
		}
	}

	/// <summary>
	/// A trackbar value of 40 sets the numeric box to 0.40. The flag stops
	/// OnClusteredBarNumericChanged from writing the value back.
	/// </summary>
	private void OnClusteredBarChanged(object sender, EventArgs e)
	{
		if (!inClusteredBarChangedHandler)
		{
			inClusteredBarChangedHandler = true;
			fpNumericUpDownOverlap.Value = Convert.ToDecimal(trackBarOverlap.Value / 100f);
			Update(sender, e);
			inClusteredBarChangedHandler=false;
		}
	}

	/// <summary>
	/// The reverse direction: a numeric value of 0.40 sets the trackbar to 40, and the trackbar
	/// handler is blocked by the flag.
	/// </summary>
	private void OnClusteredBarNumericChanged(object sender, EventArgs e)
	{
		if (!inClusteredBarChangedHandler)
		{
			inClusteredBarChangedHandler = true;
			trackBarOverlap.Value = Convert.ToInt32(fpNumericUpDownOverlap.Value * 100);
			Update(sender, e);
			inClusteredBarChangedHandler=false;
		}
	}

	/// <summary>
	/// Writes the checkbox value first, then reruns EnableUI so txtOrigin is enabled only while
	/// auto origin is unchecked.
	/// </summary>
	private void OnAutoOriginCheckedChanged(object sender, System.EventArgs e)
	{
		Update(sender, e);
		EnableUI();
	}

	private void OnCheckBoxPercentCheckedChanged(object sender, System.EventArgs e)
	{
		Update(sender, e);
	}

	/// <summary>
	/// Syncs the numeric box under the shared flag and then writes to the series.
	/// </summary>
	private void OnTrackStackedBarGapDepthChanged(object sender, EventArgs e)
	{
		if (!inClusteredBarChangedHandler)
		{
			inClusteredBarChangedHandler = true;
			fpNumericUpDownStackedGapDepth.Value = Convert.ToDecimal(trackBarStackedGapDepth.Value / 100f);
			Update(sender, e);
			inClusteredBarChangedHandler=false;
		}
	}

	private void OnTrackStackedBarGapWidthChanged(object sender, EventArgs e)
	{
		if (!inClusteredBarChangedHandler)
		{
			inClusteredBarChangedHandler= true;
			fpNumericUpDownStackedGapWidth.Value = Convert.ToDecimal(trackStackedBarGapWidth.Value / 100f);
			Update(sender, e);
			inClusteredBarChangedHandler = false;
		}
	}

	/// <summary>
	/// Setting the trackbar, for example 1.25 to 125, fires its ValueChanged handler, which then
	/// writes to the series. An unchanged value writes nothing.
	/// </summary>
	private void OStackedBarTrackChanged(object sender, EventArgs e)
	{
		trackBarStackedGapDepth.Value = Convert.ToInt32(fpNumericUpDownStackedGapDepth.Value * 100);
	}

	private void OnStackedBarTrackWChanged(object sender, EventArgs e)
	{
		trackStackedBarGapWidth.Value = Convert.ToInt32(fpNumericUpDownStackedGapWidth.Value * 100);
	}

	private void OnFPNumericValueChanged(object sender, EventArgs e)
	{
		Update(sender, e);
	}

	/// <summary>
	/// Scroll is raised only by user movement. Setting the numeric box also runs its own handler,
	/// which calls Update(sender, e) as well.
	/// </summary>
	private void OnTrackBarClusteredGapDepthScroll(object sender, EventArgs e)
	{
		this.fpNumericUpDownClusteredGapDepth.Value = Convert.ToDecimal(this.trackBarClusteredGapDepth.Value / 100f);
		Update(sender, e);
	}

	private void OnFpNumericUpDownStackedValueChanged(object sender, EventArgs e)
	{
		// The (int) cast truncates toward zero, so 1.5 gives 150.
		this.trackBarClusteredGapDepth.Value =(int) (this.fpNumericUpDownClusteredGapDepth.Value * 100);
		Update(sender, e);
	}

	private void OnTrackBarClusteredGapWidthScroll(object sender, EventArgs e)
	{
		this.fpNumericUpDownClusteredGapWidth.Value = Convert.ToDecimal(this.trackBarClusteredGapWidth.Value / 100f);
		Update(sender, e);
	}

	/// <summary>
	/// Mirrors the clustered gap width numeric box into its trackbar and writes the new value to
	/// the series.
	/// </summary>
	private void OnFpNumericUpDownClusteredGapWidthValueChanged(object sender, EventArgs e)
	{
		this.trackBarClusteredGapWidth.Value =(int) (this.fpNumericUpDownClusteredGapWidth.Value * 100);
		Update(sender, e);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Both panels sit at the same location, and EnableUI decides which one is visible. Each
	/// trackbar covers a hundredfold of its numeric box's range, and the origin box reports its
	/// edits through StoredTextChanged.
	/// </summary>
	private void InitializeComponent()
	{
		this.labelClusteredGapDepth = new System.Windows.Forms.Label();
		this.checkBoxPercent = new System.Windows.Forms.CheckBox();
		this.trackBarOverlap = new System.Windows.Forms.TrackBar();
		this.labelOverlap = new System.Windows.Forms.Label();
		this.labelOrigin = new System.Windows.Forms.Label();
		this.checkBoxAutoOrigin = new System.Windows.Forms.CheckBox();
		this.trackStackedBarGapWidth = new System.Windows.Forms.TrackBar();
		this.labelGapWidth = new System.Windows.Forms.Label();
		this.trackBarStackedGapDepth = new System.Windows.Forms.TrackBar();
		this.labelGapDepth = new System.Windows.Forms.Label();
		this.labelHeader = new System.Windows.Forms.Label();
		this.pnlStackedSeries = new System.Windows.Forms.Panel();
		this.fpNumericUpDownStackedGapWidth = new PercentNumericUpDown();
		this.fpNumericUpDownStackedGapDepth = new PercentNumericUpDown();
		this.pnlClusterdSeries = new System.Windows.Forms.Panel();
		this.fpNumericUpDownOverlap = new PercentNumericUpDown();
		this.fpNumericUpDownClusteredGapWidth = new PercentNumericUpDown();
		this.fpNumericUpDownClusteredGapDepth = new PercentNumericUpDown();
		this.txtOrigin = new BoundedMaskedTextBox();
		this.trackBarClusteredGapDepth = new System.Windows.Forms.TrackBar();
		this.label2 = new System.Windows.Forms.Label();
		this.trackBarClusteredGapWidth = new System.Windows.Forms.TrackBar();
		((System.ComponentModel.ISupportInitialize)(this.trackBarOverlap)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.trackStackedBarGapWidth)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.trackBarStackedGapDepth)).BeginInit();
		this.pnlStackedSeries.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownStackedGapWidth)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownStackedGapDepth)).BeginInit();
		this.pnlClusterdSeries.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownOverlap)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownClusteredGapWidth)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownClusteredGapDepth)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.trackBarClusteredGapDepth)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.trackBarClusteredGapWidth)).BeginInit();
		this.SuspendLayout();
		// 
		// labelClusteredGapDepth
		// 
		this.labelClusteredGapDepth.AutoSize = true;
		this.labelClusteredGapDepth.Location = new System.Drawing.Point(6, 60);
		this.labelClusteredGapDepth.Name = "labelClusteredGapDepth";
		this.labelClusteredGapDepth.Size = new System.Drawing.Size(62, 13);
		this.labelClusteredGapDepth.TabIndex = 11;
		this.labelClusteredGapDepth.Text = "Gap &Depth:";
		// 
		// checkBoxPercent
		// 
		this.checkBoxPercent.AutoSize = true;
		this.checkBoxPercent.Location = new System.Drawing.Point(2, 3);
		this.checkBoxPercent.Name = "checkBoxPercent";
		this.checkBoxPercent.Size = new System.Drawing.Size(63, 17);
		this.checkBoxPercent.TabIndex = 1;
		this.checkBoxPercent.Text = "&Percent";
		this.checkBoxPercent.UseVisualStyleBackColor = true;
		this.checkBoxPercent.CheckedChanged += new System.EventHandler(this.OnCheckBoxPercentCheckedChanged);
		// 
		// trackBarOverlap
		// 
		this.trackBarOverlap.AutoSize = false;
		this.trackBarOverlap.Location = new System.Drawing.Point(88, 127);
		this.trackBarOverlap.Maximum = 100;
		this.trackBarOverlap.Minimum = -100;
		this.trackBarOverlap.Name = "trackBarOverlap";
		this.trackBarOverlap.Size = new System.Drawing.Size(80, 30);
		this.trackBarOverlap.TabIndex = 18;
		this.trackBarOverlap.TickStyle = System.Windows.Forms.TickStyle.None;
		this.trackBarOverlap.ValueChanged += new System.EventHandler(this.OnClusteredBarChanged);
		// 
		// labelOverlap
		// 
		this.labelOverlap.AutoSize = true;
		this.labelOverlap.Location = new System.Drawing.Point(7, 130);
		this.labelOverlap.Name = "labelOverlap";
		this.labelOverlap.Size = new System.Drawing.Size(47, 13);
		this.labelOverlap.TabIndex = 17;
		this.labelOverlap.Text = "&Overlap:";
		// 
		// labelOrigin
		// 
		this.labelOrigin.AutoSize = true;
		this.labelOrigin.Location = new System.Drawing.Point(6, 30);
		this.labelOrigin.Name = "labelOrigin";
		this.labelOrigin.Size = new System.Drawing.Size(37, 13);
		this.labelOrigin.TabIndex = 9;
		this.labelOrigin.Text = "O&rigin:";
		// 
		// checkBoxAutoOrigin
		// 
		this.checkBoxAutoOrigin.AutoSize = true;
		this.checkBoxAutoOrigin.Location = new System.Drawing.Point(2, 10);
		this.checkBoxAutoOrigin.Name = "checkBoxAutoOrigin";
		this.checkBoxAutoOrigin.Size = new System.Drawing.Size(78, 17);
		this.checkBoxAutoOrigin.TabIndex = 8;
		this.checkBoxAutoOrigin.Text = "A&uto Origin";
		this.checkBoxAutoOrigin.UseVisualStyleBackColor = true;
		this.checkBoxAutoOrigin.CheckedChanged += new System.EventHandler(this.OnAutoOriginCheckedChanged);
		// 
		// trackStackedBarGapWidth
		// 
		this.trackStackedBarGapWidth.AutoSize = false;
		this.trackStackedBarGapWidth.Location = new System.Drawing.Point(88, 60);
		this.trackStackedBarGapWidth.Maximum = 500;
		this.trackStackedBarGapWidth.Name = "trackStackedBarGapWidth";
		this.trackStackedBarGapWidth.Size = new System.Drawing.Size(80, 30);
		this.trackStackedBarGapWidth.TabIndex = 6;
		this.trackStackedBarGapWidth.TickStyle = System.Windows.Forms.TickStyle.None;
		this.trackStackedBarGapWidth.Value = 150;
		this.trackStackedBarGapWidth.Visible = false;
		this.trackStackedBarGapWidth.ValueChanged += new System.EventHandler(this.OnTrackStackedBarGapWidthChanged);
		// 
		// labelGapWidth
		// 
		this.labelGapWidth.AutoSize = true;
		this.labelGapWidth.Location = new System.Drawing.Point(6, 65);
		this.labelGapWidth.Name = "labelGapWidth";
		this.labelGapWidth.Size = new System.Drawing.Size(61, 13);
		this.labelGapWidth.TabIndex = 5;
		this.labelGapWidth.Text = "Gap &Width:";
		this.labelGapWidth.Visible = false;
		// 
		// trackBarStackedGapDepth
		// 
		this.trackBarStackedGapDepth.AutoSize = false;
		this.trackBarStackedGapDepth.Location = new System.Drawing.Point(88, FirstRowTop);
		this.trackBarStackedGapDepth.Maximum = 500;
		this.trackBarStackedGapDepth.Name = "trackBarStackedGapDepth";
		this.trackBarStackedGapDepth.Size = new System.Drawing.Size(80, 30);
		this.trackBarStackedGapDepth.TabIndex = 3;
		this.trackBarStackedGapDepth.TickStyle = System.Windows.Forms.TickStyle.None;
		this.trackBarStackedGapDepth.Value = 150;
		this.trackBarStackedGapDepth.ValueChanged += new System.EventHandler(this.OnTrackStackedBarGapDepthChanged);
		// 
		// labelGapDepth
		// 
		this.labelGapDepth.AutoSize = true;
		this.labelGapDepth.Location = new System.Drawing.Point(5, 29);
		this.labelGapDepth.Name = "labelGapDepth";
		this.labelGapDepth.Size = new System.Drawing.Size(62, 13);
		this.labelGapDepth.TabIndex = 2;
		this.labelGapDepth.Text = "Gap &Depth:";
		// 
		// labelHeader
		// 
		this.labelHeader.AutoSize = true;
		this.labelHeader.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
		this.labelHeader.Location = new System.Drawing.Point(2, 1);
		this.labelHeader.Name = "labelHeader";
		this.labelHeader.Size = new System.Drawing.Size(68, 18);
		this.labelHeader.TabIndex = 0;
		this.labelHeader.Text = "Stacked";
		// 
		// pnlStackedSeries
		// 
		this.pnlStackedSeries.Controls.Add(this.fpNumericUpDownStackedGapWidth);
		this.pnlStackedSeries.Controls.Add(this.fpNumericUpDownStackedGapDepth);
		this.pnlStackedSeries.Controls.Add(this.checkBoxPercent);
		this.pnlStackedSeries.Controls.Add(this.labelGapDepth);
		this.pnlStackedSeries.Controls.Add(this.trackBarStackedGapDepth);
		this.pnlStackedSeries.Controls.Add(this.labelGapWidth);
		this.pnlStackedSeries.Controls.Add(this.trackStackedBarGapWidth);
		this.pnlStackedSeries.Location = new System.Drawing.Point(3, 22);
		this.pnlStackedSeries.Name = "pnlStackedSeries";
		this.pnlStackedSeries.Size = new System.Drawing.Size(296, 100);
		this.pnlStackedSeries.TabIndex = 14;
		// 
		// fpNumericUpDownStackedGapWidth
		// 
		this.fpNumericUpDownStackedGapWidth.DecimalPlaces = 2;
		this.fpNumericUpDownStackedGapWidth.Increment = new decimal(new int[] {1, 0, 0, 131072});
		this.fpNumericUpDownStackedGapWidth.Location = new System.Drawing.Point(175, 63);
		this.fpNumericUpDownStackedGapWidth.Maximum = new decimal(new int[] {5, 0, 0, 0});
		this.fpNumericUpDownStackedGapWidth.Name = "fpNumericUpDownStackedGapWidth";
		this.fpNumericUpDownStackedGapWidth.Size = new System.Drawing.Size(58, 20);
		this.fpNumericUpDownStackedGapWidth.TabIndex = 7;
		this.fpNumericUpDownStackedGapWidth.ShowPercent = false;
		this.fpNumericUpDownStackedGapWidth.Value = new decimal(new int[] {150, 0, 0, 131072});
		this.fpNumericUpDownStackedGapWidth.ValueChanged += new System.EventHandler(this.OnStackedBarTrackWChanged);
		// 
		// fpNumericUpDownStackedGapDepth
		// 
		this.fpNumericUpDownStackedGapDepth.DecimalPlaces = 2;
		this.fpNumericUpDownStackedGapDepth.Increment = new decimal(new int[] {1, 0, 0, 131072});
		this.fpNumericUpDownStackedGapDepth.Location = new System.Drawing.Point(174, FirstRowTop);
		this.fpNumericUpDownStackedGapDepth.Maximum = new decimal(new int[] {5, 0, 0, 0});
		this.fpNumericUpDownStackedGapDepth.Name = "fpNumericUpDownStackedGapDepth";
		this.fpNumericUpDownStackedGapDepth.Size = new System.Drawing.Size(58, 20);
		this.fpNumericUpDownStackedGapDepth.TabIndex = 4;
		this.fpNumericUpDownStackedGapDepth.ShowPercent = false;
		this.fpNumericUpDownStackedGapDepth.Value = new decimal(new int[] {150, 0, 0, 131072});
		this.fpNumericUpDownStackedGapDepth.ValueChanged += new System.EventHandler(this.OStackedBarTrackChanged);
		// 
		// pnlClusterdSeries
		// 
		this.pnlClusterdSeries.Controls.Add(this.fpNumericUpDownOverlap);
		this.pnlClusterdSeries.Controls.Add(this.fpNumericUpDownClusteredGapWidth);
		this.pnlClusterdSeries.Controls.Add(this.fpNumericUpDownClusteredGapDepth);
		this.pnlClusterdSeries.Controls.Add(this.txtOrigin);
		this.pnlClusterdSeries.Controls.Add(this.labelClusteredGapDepth);
		this.pnlClusterdSeries.Controls.Add(this.trackBarClusteredGapDepth);
		this.pnlClusterdSeries.Controls.Add(this.trackBarOverlap);
		this.pnlClusterdSeries.Controls.Add(this.label2);
		this.pnlClusterdSeries.Controls.Add(this.labelOverlap);
		this.pnlClusterdSeries.Controls.Add(this.trackBarClusteredGapWidth);
		this.pnlClusterdSeries.Controls.Add(this.checkBoxAutoOrigin);
		this.pnlClusterdSeries.Controls.Add(this.labelOrigin);
		this.pnlClusterdSeries.Location = new System.Drawing.Point(3, 22);
		this.pnlClusterdSeries.Name = "pnlClusterdSeries";
		this.pnlClusterdSeries.Size = new System.Drawing.Size(296, 199);
		this.pnlClusterdSeries.TabIndex = 15;
		// 
		// fpNumericUpDownOverlap
		// 
		this.fpNumericUpDownOverlap.DecimalPlaces = 2;
		this.fpNumericUpDownOverlap.Increment = new decimal(new int[] {1, 0, 0, 131072});
		this.fpNumericUpDownOverlap.Location = new System.Drawing.Point(175, 128);
		this.fpNumericUpDownOverlap.Maximum = new decimal(new int[] {1, 0, 0, 0});
		this.fpNumericUpDownOverlap.Minimum = new decimal(new int[] {1, 0, 0, -2147483648});
		this.fpNumericUpDownOverlap.Name = "fpNumericUpDownOverlap";
		this.fpNumericUpDownOverlap.Size = new System.Drawing.Size(58, 20);
		this.fpNumericUpDownOverlap.TabIndex = 19;
		this.fpNumericUpDownOverlap.ShowPercent = false;
		this.fpNumericUpDownOverlap.ValueChanged += new System.EventHandler(this.OnClusteredBarNumericChanged);
		// 
		// fpNumericUpDownClusteredGapWidth
		// 
		this.fpNumericUpDownClusteredGapWidth.DecimalPlaces = 2;
		this.fpNumericUpDownClusteredGapWidth.Increment = new decimal(new int[] {1, 0, 0, 131072});
		this.fpNumericUpDownClusteredGapWidth.Location = new System.Drawing.Point(174, 94);
		this.fpNumericUpDownClusteredGapWidth.Maximum = new decimal(new int[] {5, 0, 0, 0});
		this.fpNumericUpDownClusteredGapWidth.Name = "fpNumericUpDownClusteredGapWidth";
		this.fpNumericUpDownClusteredGapWidth.Size = new System.Drawing.Size(58, 20);
		this.fpNumericUpDownClusteredGapWidth.TabIndex = 16;
		this.fpNumericUpDownClusteredGapWidth.ShowPercent = false;
		this.fpNumericUpDownClusteredGapWidth.Value = new decimal(new int[] {150, 0, 0, 131072});
		this.fpNumericUpDownClusteredGapWidth.ValueChanged += new System.EventHandler(this.OnFpNumericUpDownClusteredGapWidthValueChanged);
		// 
		// fpNumericUpDownClusteredGapDepth
		// 
		this.fpNumericUpDownClusteredGapDepth.DecimalPlaces = 2;
		this.fpNumericUpDownClusteredGapDepth.Increment = new decimal(new int[] {1, 0, 0, 131072});
		this.fpNumericUpDownClusteredGapDepth.Location = new System.Drawing.Point(175, 58);
		this.fpNumericUpDownClusteredGapDepth.Maximum = new decimal(new int[] {5, 0, 0, 0});
		this.fpNumericUpDownClusteredGapDepth.Name = "fpNumericUpDownClusteredGapDepth";
		this.fpNumericUpDownClusteredGapDepth.Size = new System.Drawing.Size(58, 20);
		this.fpNumericUpDownClusteredGapDepth.TabIndex = 13;
		this.fpNumericUpDownClusteredGapDepth.ShowPercent = false;
		this.fpNumericUpDownClusteredGapDepth.Value = new decimal(new int[] {150, 0, 0, 131072});
		this.fpNumericUpDownClusteredGapDepth.ValueChanged += new System.EventHandler(this.OnFpNumericUpDownStackedValueChanged);
		// 
		// txtOrigin
		// 
		this.txtOrigin.StoredText = null;
		this.txtOrigin.Location = new System.Drawing.Point(88, FirstRowTop);
		this.txtOrigin.Name = "txtOrigin";
		this.txtOrigin.Size = new System.Drawing.Size(79, 20);
		this.txtOrigin.TabIndex = 10;
		this.txtOrigin.ValidatingType = typeof(double);
		this.txtOrigin.StoredTextChanged += new System.EventHandler(this.OnFPNumericValueChanged);
		// 
		// trackBarClusteredGapDepth
		// 
		this.trackBarClusteredGapDepth.AutoSize = false;
		this.trackBarClusteredGapDepth.Location = new System.Drawing.Point(88, 58);
		this.trackBarClusteredGapDepth.Maximum = 500;
		this.trackBarClusteredGapDepth.Name = "trackBarClusteredGapDepth";
		this.trackBarClusteredGapDepth.Size = new System.Drawing.Size(80, 30);
		this.trackBarClusteredGapDepth.TabIndex = 12;
		this.trackBarClusteredGapDepth.TickStyle = System.Windows.Forms.TickStyle.None;
		this.trackBarClusteredGapDepth.Value = 150;
		this.trackBarClusteredGapDepth.Scroll += new System.EventHandler(this.OnTrackBarClusteredGapDepthScroll);
		// 
		// label2
		// 
		this.label2.AutoSize = true;
		this.label2.Location = new System.Drawing.Point(7, 96);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(61, 13);
		this.label2.TabIndex = 14;
		this.label2.Text = "Gap &Width:";
		// 
		// trackBarClusteredGapWidth
		// 
		this.trackBarClusteredGapWidth.AutoSize = false;
		this.trackBarClusteredGapWidth.Location = new System.Drawing.Point(88, 91);
		this.trackBarClusteredGapWidth.Maximum = 500;
		this.trackBarClusteredGapWidth.Name = "trackBarClusteredGapWidth";
		this.trackBarClusteredGapWidth.Size = new System.Drawing.Size(80, 30);
		this.trackBarClusteredGapWidth.TabIndex = 15;
		this.trackBarClusteredGapWidth.TickStyle = System.Windows.Forms.TickStyle.None;
		this.trackBarClusteredGapWidth.Value = 150;
		this.trackBarClusteredGapWidth.Scroll += new System.EventHandler(this.OnTrackBarClusteredGapWidthScroll);
		// 
		// CompositeSeriesControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.Controls.Add(this.labelHeader);
		this.Controls.Add(this.pnlStackedSeries);
		this.Controls.Add(this.pnlClusterdSeries);
		this.Name = "CompositeSeriesControl";
		this.Size = new System.Drawing.Size(302, 437);
		((System.ComponentModel.ISupportInitialize)(this.trackBarOverlap)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.trackStackedBarGapWidth)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.trackBarStackedGapDepth)).EndInit();
		this.pnlStackedSeries.ResumeLayout(false);
		this.pnlStackedSeries.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownStackedGapWidth)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownStackedGapDepth)).EndInit();
		this.pnlClusterdSeries.ResumeLayout(false);
		this.pnlClusterdSeries.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownOverlap)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownClusteredGapWidth)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownClusteredGapDepth)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.trackBarClusteredGapDepth)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.trackBarClusteredGapWidth)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
