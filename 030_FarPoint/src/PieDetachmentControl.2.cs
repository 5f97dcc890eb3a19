/*
 * Editor for the detachment of one pie slice. A track bar and a number box show the same value:
 * the track bar holds the value times 1000, and the number box holds the value with three
 * decimals. Bind loads the slice's value from the series. After that, moving either control writes
 * the value back into PieDetachments and raises DetachmentChanged. The isUpdating flag stops the
 * two controls' change handlers from triggering each other, and isBound blocks writes to the
 * series while Bind is loading.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System;
using FarPoint.Win.Chart;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class PieDetachmentControl : UserControl {
	private bool isBound;
	private bool isUpdating;
	private int detachmentIndex;
	private PieSeries series;
	private IContainer components;
	private TrackBar trackBarDetachment;
	private Label labelDetachment;
	private Label labelHeader;
	private PercentNumericUpDown numericUpDownDetachment;
	public event EventHandler DetachmentChanged;
	/// <summary>
	/// The setter raises DetachmentChanged only when the index actually changes.
	/// </summary>
	public int DetachmentIndex {
		get {
			return this.detachmentIndex;
		}
		private set {
			if (value != detachmentIndex) {
				detachmentIndex = value;
				OnDetachmentChanged(EventArgs.Empty);
			}
		}
	}
	public PieSeries Series {
		get {
			return this.series;
		}
		private set {
			if (this.series != value) {
				this.series = value;
				OnDetachmentChanged(EventArgs.Empty);
			}
		}
	}
	public PieDetachmentControl() {
		InitializeComponent();
		LocalizeText();
		this.isBound = false;
	}

	/// <summary>
	/// Text from the resource manager replaces the designer text on both labels.
	/// </summary>
	private void LocalizeText() {
		ResourceManager r = null;
		string base_name = "FarPoint.Win.Chart.PieDetachmentControl";
		r = new ResourceManager(base_name, GetType().Assembly);
		if (r != null) {
			this.labelDetachment.Text = r.GetString("labelDetachment");
			this.labelHeader.Text = r.GetString("labelHeader");
		}
	}

	/// <summary>
	/// The field is set directly, so a new index raises no event of its own. isBound stays false
	/// during Synchronize, so moving the track bar there does not write back into the series.
	/// </summary>
	public void Bind(PieSeries series, int index) {
		Series = series;
		this.detachmentIndex = index;
		this.isBound = false;
		Synchronize();
		this.isBound = true;
	}

	/// <summary>
	/// A missing or NaN entry is shown as 0. An index outside the series count leaves the controls
	/// as they are. Example: a detachment of 0.25 puts the track bar at 250.
	/// </summary>
	private void Synchronize() {
		if (Series.Count > this.detachmentIndex && this.detachmentIndex >= 0) {
			float pieDetachmentValue = this.detachmentIndex < Series.PieDetachments.Count ? !float.IsNaN(Series.PieDetachments[this.detachmentIndex]) ? Series.PieDetachments[this.detachmentIndex] : 0 : 0;
			this.trackBarDetachment.Value = (int)Math.Round(pieDetachmentValue * 1000);
		}
	}

	private void OnDetachmentChanged(EventArgs e) {
		if (DetachmentChanged != null) {
			DetachmentChanged(this, e);
		}
	}

	private void OneTrackBarValueChanged(object sender, EventArgs e) {
		if (!this.isUpdating) {
			this.isUpdating = true;
			this.numericUpDownDetachment.Value = Convert.ToDecimal(this.trackBarDetachment.Value / 1000f);
			OnDetachmentValueChanged();
			this.isUpdating = false;
		}
	}

	/// <summary>
	/// PieDetachments is padded with NaN up to the index before writing. Example: with 2 entries
	/// and index 4, three NaN entries are added and then slot 4 gets the value.
	/// </summary>
	private void OnDetachmentValueChanged() {
		if (!this.isBound) return;
		while (Series.PieDetachments.Count <= this.detachmentIndex) {
			Series.PieDetachments.Add(float.NaN);
		}
		Series.PieDetachments[this.detachmentIndex] = this.trackBarDetachment.Value / 1000f;
		OnDetachmentChanged(EventArgs.Empty);
	}

	private void OnNumericUpDownDetachmentValueChanged(object sender, EventArgs e) {
		if (!this.isUpdating) {
			this.isUpdating = true;
			// Example: 1.234 in the number box moves the track bar to 1234.
			this.trackBarDetachment.Value = (int)(this.numericUpDownDetachment.Value * 1000);
			OnDetachmentValueChanged();
			this.isUpdating = false;
		}
	}

	protected override void Dispose(bool disposing) {
		if (disposing && this.components != null) {
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The track bar runs from 0 to 4000 and the number box from 0 to 4 with three decimals,
	/// matching the factor of 1000 used by the handlers.
	/// </summary>
	private void InitializeComponent() {
		this.trackBarDetachment = new TrackBar();
		this.labelDetachment = new Label();
		this.labelHeader = new Label();
		this.numericUpDownDetachment = new PercentNumericUpDown();

		((ISupportInitialize)this.trackBarDetachment).BeginInit();
		((ISupportInitialize)this.numericUpDownDetachment).BeginInit();
		base.SuspendLayout();
		// 
		// trackBarDetachment
		// 
		this.trackBarDetachment.AutoSize = false;
		this.trackBarDetachment.Location = new Point(81, 24);
		this.trackBarDetachment.Maximum = 4000;
		this.trackBarDetachment.Name = "trackBarDetachment";
		this.trackBarDetachment.Size = new Size(80, 30);
		this.trackBarDetachment.TabIndex = 1;
		this.trackBarDetachment.TickStyle = TickStyle.None;
		this.trackBarDetachment.ValueChanged += OneTrackBarValueChanged;
		// 
		// labelDetachment
		// 
		this.labelDetachment.AutoSize = true;
		this.labelDetachment.Location = new Point(2, 25);
		this.labelDetachment.Name = "labelDetachment";
		this.labelDetachment.Size = new Size(68, 13);
		this.labelDetachment.TabIndex = 0;
		this.labelDetachment.Text = "&Detachment:";
		// 
		// labelHeader
		// 
		this.labelHeader.AutoSize = true;
		this.labelHeader.Font = new Font("Tahoma", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		this.labelHeader.Location = new Point(2, 1);
		this.labelHeader.Name = "labelHeader";
		this.labelHeader.Size = new Size(97, 18);
		this.labelHeader.TabIndex = 86;
		this.labelHeader.Text = "Detachment";
		// 
		// fpNumericUpDownDetachment
		// 
		this.numericUpDownDetachment.DecimalPlaces = 3;
		this.numericUpDownDetachment.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
		this.numericUpDownDetachment.Location = new Point(177, 23);
		this.numericUpDownDetachment.Maximum = new decimal(new int[] {
            4,
            0,
            0,
            0});
		this.numericUpDownDetachment.Name = "fpNumericUpDownDetachment";
		this.numericUpDownDetachment.Size = new Size(58, 20);
		this.numericUpDownDetachment.TabIndex = 2;
		this.numericUpDownDetachment.IsPercent = false;
		this.numericUpDownDetachment.ValueChanged += OnNumericUpDownDetachmentValueChanged;
		// 
		// PieDetachmentControl
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.BackColor = Color.White;
		this.Controls.Add(this.numericUpDownDetachment);
		this.Controls.Add(this.trackBarDetachment);
		this.Controls.Add(this.labelDetachment);
		this.Controls.Add(this.labelHeader);
		this.DoubleBuffered = true;
		this.Name = "PieDetachmentControl";
		this.Size = new Size(287, 274);
		((ISupportInitialize)this.trackBarDetachment).EndInit();
		((ISupportInitialize)this.numericUpDownDetachment).EndInit();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
