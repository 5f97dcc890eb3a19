/*
 * Edits the label options of one chart axis through a WinForms panel. SetAxis takes a snapshot of
 * the axis into an AxisLabelSettings, copies it into the controls, sets their enabled and visible
 * states, and only then sets isInitialized, so the change events raised while loading write
 * nothing back. After that, each edit event leads to saveSettings, which copies the controls into
 * the same settings object, calls ApplyToAxis and raises Changed. The label format comes from one
 * of three sources: a formatter object picked in the dialog or read from the axis, a plugin that
 * turns the typed text into a formatter, or the plain text stored as a number format.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Chart;
using ILabelFormatter = FarPoint.Win.ILabelFormatter;
using ILabelFormatterPlugin = FarPoint.Win.Chart.Design.ILabelFormatterPlugin;

internal class AxisLabelControl : UserControl {
	/// <summary>
	/// Raised when the Axis setter switches to another axis and after each saveSettings that writes
	/// to the axis, so listeners can refresh.
	/// </summary>
	public event EventHandler Changed;

	/// <summary>
	/// Setting a different axis rebuilds settings from it and raises Changed, but does not refresh
	/// the controls; SetAxis does that afterwards.
	/// </summary>
	public Axis Axis {
		get {
			return axis;
		}
		set {
			if (axis != value) {
				axis = value;
				settings = new AxisLabelSettings(axis);
				OnChanged(EventArgs.Empty);
			}
		}
	}

	public AxisLabelControl() {
		initializeComponent();
		isInitialized = false;
		// textFont and textFill already exist here because field initializers run before the
		// constructor body; isInitialized stays false, so no edit reaches an axis until SetAxis
		// has been called.
		appearanceTabs.AddTab(textFont, DefaultResources.Font);
		appearanceTabs.AddTab(textFill, DefaultResources.Fill);
		textFont.Dock = DockStyle.Fill;
		textFill.Dock = DockStyle.Fill;
		textFill.Caption = "";
		// Font and fill changes share the handler used by the format text box, so each one saves
		// the whole settings object.
		textFont.SelectedFontChanged += new EventHandler(AxisLabelControl_eText);
		textFill.FillChanged += new EventHandler(AxisLabelControl_eText);
		// Bounds what can be typed for the offset, and gives the unit only a minimum.
		visibleNumberOffset.SetFloatRange(typeof(float), 1584f, true, 0f, true);
		labelUnit.SetFloatMinimum(0f, false);
		textFont.AutoSize = true;
		// The localized texts replace the designer defaults set in initializeComponent, so this
		// call must come after that one.
		loadResources();
		loadChartModel();
	}

	/// <summary>
	/// Takes the last registered label formatter plugin only when none is held yet and the list has
	/// more than one entry. It keeps the object returned by Clone(), so the SetFormatCode calls
	/// made here act on that object rather than on the registered one.
	/// </summary>
	private void loadChartModel() {
		if (formatterPlugin == null && ChartModel.LabelFormatterPlugins != null && ChartModel.LabelFormatterPlugins.Count > 1) {
			formatterPlugin = ChartModel.LabelFormatterPlugins[ChartModel.LabelFormatterPlugins.Count - 1].Clone();
		}
	}

	/// <summary>
	/// Each GetString result replaces a control's text; a key that is missing from the resources
	/// gives null.
	/// </summary>
	private void loadResources() {
		ResourceManager resources = null;
		string baseName = "FarPoint.Win.Chart.AxisLabelControl";
		resources = new ResourceManager(baseName, GetType().Assembly);
		if (resources != null) {
			button1.Text = resources.GetString("btnLabelNumberFormat");
			labelLabelUnit.Text = resources.GetString("cbLabelUnit");
			checkBoxAutoLabelUnit.Text = resources.GetString("checkBoxAutoLabelUnit");
			checkBoxLabelVisible.Text = resources.GetString("checkBoxLabelVisible");
			labelHeader.Text = resources.GetString("labelHeader");
			labelLabelFormat.Text = resources.GetString("labelLabelFormat");
			labelLabelOffset.Text = resources.GetString("labelLabelOffset");
			checkBoxLabelNegativeRed.Text = resources.GetString("checkBoxLabelNegativeRed");
			checkBoxMultiLevel.Text = resources.GetString("checkBoxLabelMultiLevel");
		}
	}

	/// <summary>
	/// isInitialized is cleared for the whole reload so that the CheckedChanged and text events
	/// raised by loadSettings are ignored. When the same axis is passed again, settings is still
	/// rebuilt from it; the Axis setter would skip that, because the reference is equal.
	/// </summary>
	public void SetAxis(Axis axis) {
		isInitialized = false;
		if (Axis != axis) {
			Axis = axis;
		} else {
			settings = new AxisLabelSettings(axis);
		}
		loadSettings();
		// Must run after loadSettings because it reads the check boxes that loadSettings has just
		// filled.
		updateControlStates();
		isInitialized = true;
	}

	/// <summary>
	/// Copies settings into the controls, and a formatter object takes precedence over the plain
	/// number format. With a formatter, the box shows its FormatString and is read-only, since
	/// typed text would not change that formatter. Without one, the box is editable and shows
	/// LabelNumberFormat.
	/// </summary>
	private void loadSettings() {
		checkBoxLabelVisible.Checked = settings.LabelVisible;
		checkBoxAutoLabelUnit.Checked = settings.AutoLabelUnit;
		textFont.LoadFont(settings.LabelTextFont);
		textFill.LoadFill(settings.LabelTextFill);
		visibleNumberOffset.NumericValue = settings.LabelOffset;
		labelUnit.NumericValue = settings.LabelUnit;
		if (settings.LabelFormatter != null) {
			axisLabelFormatter = settings.LabelFormatter;
			textBoxLabelFormat.Text = settings.LabelFormatter.FormatString;
			textBoxLabelFormat.ReadOnly = true;
		} else {
			axisLabelFormatter = null;
			textBoxLabelFormat.ReadOnly = false;
			textBoxLabelFormat.Text = settings.LabelNumberFormat;
		}
		checkBoxLabelNegativeRed.Checked = settings.LabelNegativeRed;
		checkBoxMultiLevel.Checked = settings.MultiLevel;
	}

	private void updateControlStates() {
		// Visibility is handled first, because the auto-unit state also depends on LabelVisible.
		updateLabelVisibleState();
		updateAutoLabelUnitState();
	}

	/// <summary>
	/// Writes the check box into settings and enables the controls that depend on visibility.
	/// ValueAxis and RadarValueAxis show the negative-red option and hide multi-level. Any other
	/// axis hides negative red and shows multi-level only for IndexAxis, so at most one of the two
	/// boxes placed at the same height is visible.
	/// </summary>
	private void updateLabelVisibleState() {
		settings.LabelVisible = checkBoxLabelVisible.Checked;
		labelLabelFormat.Enabled = settings.LabelVisible;
		labelLabelOffset.Enabled = settings.LabelVisible;
		visibleNumberOffset.Enabled = settings.LabelVisible;
		textBoxLabelFormat.Enabled = button1.Enabled = settings.LabelVisible;
		appearanceTabs.Enabled = settings.LabelVisible;
		Axis targetAxis = settings.TargetAxis;
		if (targetAxis is ValueAxis || targetAxis is RadarValueAxis) {
			checkBoxLabelNegativeRed.Enabled = settings.LabelVisible;
			checkBoxLabelNegativeRed.Visible = true;
			checkBoxMultiLevel.Visible = false;
			return;
		}
		checkBoxMultiLevel.Visible = targetAxis is IndexAxis;
		checkBoxLabelNegativeRed.Visible = false;
	}

	/// <summary>
	/// Does nothing until SetAxis has finished, which keeps load-time events from writing
	/// half-filled values back. Options that only some axis types have are copied only for those
	/// types; otherwise settings keeps the loaded value.
	/// </summary>
	private void saveSettings() {
		if (!isInitialized) {
			return;
		}
		settings.LabelVisible = checkBoxLabelVisible.Checked;
		if (axis is ValueAxis || axis is RadarValueAxis) {
			settings.LabelNegativeRed = checkBoxLabelNegativeRed.Checked;
		}
		settings.LabelUnit = Convert.ToDouble(labelUnit.NumericValue);
		settings.LabelOffset = Convert.ToSingle(visibleNumberOffset.NumericValue);
		settings.AutoLabelUnit = checkBoxAutoLabelUnit.Checked;
		settings.LabelTextFont = textFont.SelectedFont;
		settings.LabelTextFill = textFill.CurrentFill;
		// A held formatter object is kept. With no plugin or an empty box, the text is stored as
		// LabelNumberFormat and LabelFormatter keeps its current value. Otherwise the plugin
		// parses the text: for example, typing 0.00 with no formatter held and a plugin present
		// calls SetFormatCode with 0.00 and stores the plugin's Formatter.
		if (axisLabelFormatter != null || formatterPlugin == null || string.IsNullOrEmpty(textBoxLabelFormat.Text)) {
			if (axisLabelFormatter != null) {
				settings.LabelFormatter = axisLabelFormatter;
			} else {
				settings.LabelNumberFormat = textBoxLabelFormat.Text;
			}
		} else {
			formatterPlugin.SetFormatCode(textBoxLabelFormat.Text);
			settings.LabelFormatter = formatterPlugin.Formatter;
		}
		if (axis is IndexAxis) {
			settings.MultiLevel = checkBoxMultiLevel.Checked;
		}
		// Writes the whole settings object to the axis, including fields this method did not
		// change, and then notifies listeners.
		settings.ApplyToAxis();
		OnChanged(EventArgs.Empty);
	}

	/// <summary>
	/// The unit box and its caption are enabled only when labels are visible and the automatic unit
	/// is off; for example, visible with auto on disables both.
	/// </summary>
	private void updateAutoLabelUnitState() {
		settings.AutoLabelUnit = checkBoxAutoLabelUnit.Checked;
		checkBoxAutoLabelUnit.Enabled = settings.LabelVisible;
		labelUnit.Enabled = !settings.AutoLabelUnit && settings.LabelVisible;
		labelLabelUnit.Enabled = !settings.AutoLabelUnit && settings.LabelVisible;
	}

	protected void OnChanged(EventArgs e) {
		if (Changed != null) {
			Changed(this, e);
		}
	}

	private void AxisLabelControl_eText(object sender, EventArgs e) {
		saveSettings();
	}

	/// <summary>
	/// Ignored during load, where SetAxis sets the states itself once.
	/// </summary>
	private void checkBoxAutoLabelUnit_CheckedChanged(object sender, EventArgs e) {
		if (!isInitialized) {
			return;
		}
		updateAutoLabelUnitState();
		saveSettings();
	}

	/// <summary>
	/// Turning labels off disables the dependent controls through updateControlStates before the
	/// save.
	/// </summary>
	private void checkBoxLabelVisible_CheckedChanged(object sender, EventArgs e) {
		if (!isInitialized) {
			return;
		}
		updateControlStates();
		saveSettings();
	}

	/// <summary>
	/// The dialog starts from the current text, and Cancel changes nothing. On OK, either a
	/// formatter object from the dialog is held, or the old one is dropped and the dialog's text is
	/// saved as a plain format.
	/// </summary>
	private void button1_Click(object sender, EventArgs e) {
		LabelNumberFormatDialog dialog = new LabelNumberFormatDialog();
		dialog.SetFormatCode(textBoxLabelFormat.Text);
		DialogResult result = dialog.ShowDialog();
		if (result == DialogResult.OK) {
			// Assigned before Text, because setting Text raises TextChanged, and the save that
			// follows then already sees this formatter.
			if (dialog.Formatter is ILabelFormatter) {
				axisLabelFormatter = (ILabelFormatter)dialog.Formatter;
				textBoxLabelFormat.Text = axisLabelFormatter.FormatString;
				textBoxLabelFormat.ReadOnly = true;
				return;
			}
			// Clearing settings.LabelFormatter as well is needed because the plain-text branch of
			// saveSettings does not overwrite it, which would leave the old formatter on the axis.
			if (axisLabelFormatter != null) {
				if (axisLabelFormatter is IDisposable) {
					((IDisposable)axisLabelFormatter).Dispose();
				}
				axisLabelFormatter = null;
				settings.LabelFormatter = null;
			}
			// With a null formatter the box is left empty, and saveSettings then takes the
			// plain-format branch even when a plugin exists.
			textBoxLabelFormat.Text = dialog.Formatter == null ? string.Empty : dialog.Formatter.ToString();
			textBoxLabelFormat.ReadOnly = false;
			saveSettings();
		}
	}

	/// <summary>
	/// The offset and unit boxes raise StoredTextChanged, and each raise leads to a full save.
	/// </summary>
	private void visibleNumberOffset_StoredTextChanged(object sender, EventArgs e) {
		saveSettings();
	}

	private void labelUnit_StoredTextChanged(object sender, EventArgs e) {
		saveSettings();
	}

	/// <summary>
	/// Shared by the negative-red and multi-level boxes; saveSettings decides by axis type which of
	/// them is copied.
	/// </summary>
	private void checkBox_CheckedChanged(object sender, EventArgs e) {
		saveSettings();
	}

	/// <summary>
	/// components is disposed when present; the base call disposes the child controls.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates and places the child controls with layout suspended, so the positions are applied in
	/// one pass at the end.
	/// </summary>
	private void initializeComponent() {
		labelHeader = new Label();
		labelLabelOffset = new Label();
		checkBoxLabelVisible = new CheckBox();
		checkBoxAutoLabelUnit = new CheckBox();
		labelLabelUnit = new Label();
		labelLabelFormat = new Label();
		textBoxLabelFormat = new TextBox();
		button1 = new Button();
		checkBoxLabelNegativeRed = new CheckBox();
		flowLayoutPanel = new FlowLayoutPanel();
		appearanceTabs = new AppearanceTabPanel();
		labelUnit = new BoundedMaskedTextBox();
		visibleNumberOffset = new BoundedMaskedTextBox();
		checkBoxMultiLevel = new CheckBox();
		flowLayoutPanel.SuspendLayout();
		SuspendLayout();
		//
		// labelHeader
		//
		labelHeader.AutoSize = true;
		labelHeader.Font = new Font("Tahoma", 11.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		labelHeader.Location = new Point(2, 0);
		labelHeader.Name = "labelHeader";
		labelHeader.Size = new Size(49, 18);
		labelHeader.TabIndex = 0;
		labelHeader.Text = "Label";
		//
		// labelLabelOffset
		//
		labelLabelOffset.AutoSize = true;
		labelLabelOffset.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		labelLabelOffset.Location = new Point(127, 22);
		labelLabelOffset.Name = "labelLabelOffset";
		labelLabelOffset.Size = new Size(70, 13);
		labelLabelOffset.TabIndex = 2;
		labelLabelOffset.Text = "Label &Offset:";
		//
		// checkBoxLabelVisible
		//
		checkBoxLabelVisible.AutoSize = true;
		// Checked is set before the CheckedChanged handler is attached below, so construction
		// raises no save for it.
		checkBoxLabelVisible.Checked = true;
		checkBoxLabelVisible.CheckState = CheckState.Checked;
		checkBoxLabelVisible.Location = new Point(7, 22);
		checkBoxLabelVisible.Name = "checkBoxLabelVisible";
		checkBoxLabelVisible.Size = new Size(85, 17);
		checkBoxLabelVisible.TabIndex = 1;
		checkBoxLabelVisible.Text = "Lab&el Visible";
		checkBoxLabelVisible.UseVisualStyleBackColor = true;
		checkBoxLabelVisible.CheckedChanged += new EventHandler(checkBoxLabelVisible_CheckedChanged);
		//
		// checkBoxAutoLabelUnit
		//
		checkBoxAutoLabelUnit.AutoSize = true;
		checkBoxAutoLabelUnit.Location = new Point(7, 47);
		checkBoxAutoLabelUnit.Name = "checkBoxAutoLabelUnit";
		checkBoxAutoLabelUnit.Size = new Size(99, 17);
		checkBoxAutoLabelUnit.TabIndex = 4;
		checkBoxAutoLabelUnit.Text = "&Auto Label Unit";
		checkBoxAutoLabelUnit.UseVisualStyleBackColor = true;
		checkBoxAutoLabelUnit.CheckedChanged += new EventHandler(checkBoxAutoLabelUnit_CheckedChanged);
		//
		// labelLabelUnit
		//
		labelLabelUnit.AutoSize = true;
		labelLabelUnit.Location = new Point(127, 48);
		labelLabelUnit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		labelLabelUnit.Name = "cbLabelUnit";
		labelLabelUnit.Size = new Size(58, 13);
		labelLabelUnit.TabIndex = 5;
		labelLabelUnit.Text = "Label Uni&t:";
		//
		// labelLabelFormat
		//
		labelLabelFormat.AutoSize = true;
		labelLabelFormat.Location = new Point(4, 73);
		labelLabelFormat.Name = "labelLabelFormat";
		labelLabelFormat.Size = new Size(73, 13);
		labelLabelFormat.TabIndex = 7;
		labelLabelFormat.Text = "Label For&mat:";
		//
		// textBoxLabelFormat
		//
		textBoxLabelFormat.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		textBoxLabelFormat.Location = new Point(83, 70);
		textBoxLabelFormat.Name = "textBoxLabelFormat";
		textBoxLabelFormat.Size = new Size(154, 20);
		textBoxLabelFormat.TabIndex = 8;
		// Shares the font and fill handler, so each keystroke triggers saveSettings once SetAxis
		// has finished.
		textBoxLabelFormat.TextChanged += new EventHandler(AxisLabelControl_eText);
		//
		// button1
		//
		button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		button1.AutoSize = true;
		button1.Location = new Point(242, 68);
		button1.Name = "btnLabelNumberFormat";
		button1.Size = new Size(26, 23);
		button1.TabIndex = 9;
		button1.Text = "...";
		button1.UseVisualStyleBackColor = true;
		button1.Click += new EventHandler(button1_Click);
		//
		// checkBoxLabelNegativeRed
		//
		checkBoxLabelNegativeRed.AutoSize = true;
		checkBoxLabelNegativeRed.Location = new Point(3, 100);
		checkBoxLabelNegativeRed.Name = "cbLabelNegativeRed";
		checkBoxLabelNegativeRed.Size = new Size(121, 17);
		checkBoxLabelNegativeRed.TabIndex = 11;
		checkBoxLabelNegativeRed.Text = "Label Negative Red";
		checkBoxLabelNegativeRed.UseVisualStyleBackColor = true;
		checkBoxLabelNegativeRed.CheckedChanged += new EventHandler(checkBox_CheckedChanged);
		//
		// appearanceTabs
		//
		appearanceTabs.Location = new Point(0, 132);
		appearanceTabs.Name = "fpTabUserControl";
		appearanceTabs.Size = new Size(346, 370);
		appearanceTabs.TabIndex = 10;
		//
		// labelUnit
		//
		labelUnit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		// Starts with no stored text; loadSettings supplies the value through NumericValue.
		labelUnit.StoredText = null;
		labelUnit.Location = new Point(253, 45);
		labelUnit.Name = "txtLabelUnit";
		labelUnit.Size = new Size(58, 20);
		labelUnit.TabIndex = 6;
		labelUnit.ValidatingType = typeof(double);
		labelUnit.StoredTextChanged += new EventHandler(labelUnit_StoredTextChanged);
		//
		// visibleNumberOffset
		//
		visibleNumberOffset.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		visibleNumberOffset.StoredText = null;
		visibleNumberOffset.Location = new Point(266, 20);
		visibleNumberOffset.Name = "txtLabelOffset";
		visibleNumberOffset.Size = new Size(45, 20);
		visibleNumberOffset.TabIndex = 3;
		visibleNumberOffset.ValidatingType = typeof(double);
		visibleNumberOffset.StoredTextChanged += new EventHandler(visibleNumberOffset_StoredTextChanged);
		//
		// checkBoxMultiLevel
		//
		checkBoxMultiLevel.AutoSize = true;
		checkBoxMultiLevel.Location = new Point(7, 100);
		checkBoxMultiLevel.Name = "chkMultiLevel";
		checkBoxMultiLevel.Size = new Size(152, 17);
		checkBoxMultiLevel.TabIndex = 12;
		checkBoxMultiLevel.Text = "Multi-level Category Labels";
		checkBoxMultiLevel.UseVisualStyleBackColor = true;
		checkBoxMultiLevel.CheckedChanged += new EventHandler(checkBox_CheckedChanged);
		//
		// AxisLabelControl
		//
		AutoScaleDimensions = new SizeF(96f, 96f);
		AutoScaleMode = AutoScaleMode.Dpi;
		BackColor = Color.White;
		Controls.Add(checkBoxMultiLevel);
		Controls.Add(checkBoxLabelNegativeRed);
		Controls.Add(appearanceTabs);
		Controls.Add(labelUnit);
		Controls.Add(visibleNumberOffset);
		Controls.Add(button1);
		Controls.Add(textBoxLabelFormat);
		Controls.Add(labelLabelFormat);
		Controls.Add(labelLabelUnit);
		Controls.Add(checkBoxAutoLabelUnit);
		Controls.Add(labelHeader);
		Controls.Add(labelLabelOffset);
		Controls.Add(checkBoxLabelVisible);
		Name = "AxisLabelControl";
		Size = new Size(340, 499);
		flowLayoutPanel.ResumeLayout(false);
		flowLayoutPanel.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// Compared by reference in the Axis setter and in SetAxis.
	/// </summary>
	private Axis axis;

	/// <summary>
	/// Working copy that the controls are loaded from and saved into; ApplyToAxis pushes it to the
	/// axis.
	/// </summary>
	private AxisLabelSettings settings;

	/// <summary>
	/// False from construction until the end of each SetAxis; saveSettings and the check box
	/// handlers do nothing while it is false.
	/// </summary>
	private bool isInitialized;

	internal const decimal DefaultLabelGap = 4.5m;

	internal const decimal DefaultLabelUnit = 1.0m;

	/// <summary>
	/// Null when two or fewer plugins are registered; typed text is then stored as a plain number
	/// format.
	/// </summary>
	private ILabelFormatterPlugin formatterPlugin;

	/// <summary>
	/// When non-null, the box is read-only and this formatter takes precedence in saveSettings.
	/// </summary>
	private ILabelFormatter axisLabelFormatter;

	private IContainer components;

	private Label labelHeader;

	private Label labelLabelOffset;

	private CheckBox checkBoxLabelVisible;

	private CheckBox checkBoxAutoLabelUnit;

	private Label labelLabelUnit;

	private Label labelLabelFormat;

	private TextBox textBoxLabelFormat;

	private AppearanceTabPanel appearanceTabs;

	private Button button1;

	private BoundedMaskedTextBox visibleNumberOffset;

	private BoundedMaskedTextBox labelUnit;

	private CheckBox checkBoxLabelNegativeRed;

	private FlowLayoutPanel flowLayoutPanel;

	private CheckBox checkBoxMultiLevel;

	/// <summary>
	/// Created by field initializers so that they exist before the constructor adds them as
	/// appearance tabs.
	/// </summary>
	private FontPicker textFont = new FontPicker();

	private FillControl textFill = new FillControl();
}
