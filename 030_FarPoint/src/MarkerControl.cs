/*
 * A user control for choosing a chart marker in one of three modes: Automatic stores a null
 * marker, No Marker stores a NoMarker, and Builtin Marker stores a BuiltinMarker built from the
 * chosen shape radio button and the size box. SetMarker loads a marker into the widgets while
 * _initialized is false, so the CheckedChanged events that loading fires do not rebuild the
 * marker. Once the flag is true, user edits run through the handlers into UpdateMarkerFromType or
 * UpdateBuiltinMarker. Those assign CurrentMarker, whose setter raises MarkerChanged. Until
 * SetMarker has been called once, user edits leave CurrentMarker unchanged.
 */
using System;
using System.Drawing;
using System.Resources;
using FarPoint.Win.Chart;

/// <summary>
/// Defines a control that displays and edits the properties for a marker.
/// </summary>
internal class MarkerControl : System.Windows.Forms.UserControl
{
    #region Private fields

    /// <summary>
    /// Default value of the marker size.
    /// </summary>
    private const float DEFAULT_MARKER_SIZE = 7.0f;

    /// <summary>
    /// The callback method to call when the marker changes.
    /// </summary>
    private EventHandler _onMarkerChanged;

    /// <summary>
    /// True if the control has been initialized.
    /// </summary>
    private bool _initialized;

    /// <summary>
    /// The currently selected marker.
    /// </summary>
    private Marker _marker;

    private System.ComponentModel.IContainer _components;
    private System.Windows.Forms.RadioButton radioButtonBuiltinMarker;
    private System.Windows.Forms.RadioButton radioButtonAutomatic;
    private System.Windows.Forms.RadioButton radioButtonNoMarker;
    private System.Windows.Forms.Label labelHeader;
    private System.Windows.Forms.Label labelShape;
    private System.Windows.Forms.Panel panelShape;
    private System.Windows.Forms.RadioButton radioButtonTriangle;
    private System.Windows.Forms.RadioButton radioButtonSquare;
    private System.Windows.Forms.RadioButton radioButtonDiamond;
    private System.Windows.Forms.RadioButton radioButtonPlus;
    private System.Windows.Forms.RadioButton radioButtonX;
    private System.Windows.Forms.RadioButton radioButtonStar;
    private System.Windows.Forms.RadioButton radioButtonCirle;
    private System.Windows.Forms.RadioButton radioButtonDot;
    private System.Windows.Forms.RadioButton radioButtonDash;
    private System.Windows.Forms.Label labelWidth;
    /// <summary>
    /// Size input for built-in markers; the constructor sets its float range, and edits raise
    /// StoredTextChanged.
    /// </summary>
    private BoundedMaskedTextBox txtMarkSize;
    private System.Windows.Forms.Panel panel1;

    #endregion Private fields

    #region Events

    /// <summary>
    /// This event fires when the marker changes.
    /// </summary>
    public event EventHandler MarkerChanged
    {
        // Adds a handler without a lock. The loop builds a combined delegate from the value last
        // read and stores it only if the field still holds that value. If another thread changed
        // the field in the meantime, CompareExchange returns the newer value and the loop tries
        // again with it.
        add
        {
            EventHandler onMarkerChanged = _onMarkerChanged;
            EventHandler handler2;
            do
            {
                handler2 = onMarkerChanged;
                // When no handler is subscribed yet, handler2 is null and Combine returns value
                // itself.
                EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                onMarkerChanged = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _onMarkerChanged, handler3, handler2);
            }
            while ((handler2 != onMarkerChanged));
        }

        // Uses the same retry loop as add. Removing a handler that was never added returns the
        // list unchanged, so the swap succeeds and nothing changes.
        remove
        {
            EventHandler onMarkerChanged = _onMarkerChanged;
            EventHandler handler2;
            do
            {
                handler2 = onMarkerChanged;
                EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                onMarkerChanged = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _onMarkerChanged, handler3, handler2);
            }
            while ((handler2 != onMarkerChanged));
        }
    }

    /// <summary>
    /// Gets the marker currently being displayed by this control.
    /// </summary>
    public Marker CurrentMarker
    {
        get
        {
            return _marker;
        }

        // The setter is private, so outside code can change the marker only through SetMarker. The
        // event is raised only when != reports a change, so assigning null over null raises
        // nothing.
        private set
        {
            if (_marker != value)
            {
                _marker = value;
                // The event is raised after the field is stored, so handlers that read
                // CurrentMarker see the new value.
                OnMarkerChanged(EventArgs.Empty);
            }
        }
    }

    #endregion Events

    #region Public methods

    /// <summary>
    /// Initializes the control using the specified marker.
    /// </summary>
    /// <param name="marker">The marker used to initialize the control.</param>
    public void SetMarker(FarPoint.Win.Chart.Marker marker)
    {
        // This assignment can raise MarkerChanged before the widgets are updated.
        CurrentMarker = marker;
        // Clearing the flag makes the CheckedChanged events fired by UpdateControls return early.
        // Otherwise, checking the Builtin radio for a loaded BuiltinMarker(Star, 5) could build a
        // new marker from the old shape radio and size text and replace the one just passed in.
        _initialized = false;
        // UpdateControls reads _marker, so CurrentMarker must be assigned first.
        this.UpdateControls();
        this.UpdateShapePanel();
        // From here on, user edits rebuild the marker and raise MarkerChanged.
        _initialized = true;
    }

    #endregion Public methods

    #region Private methods

    /// <summary>
    /// Raises the <see cref="MarkerChanged"/> event.
    /// </summary>
    /// <param name="e">The event data.</param>
    private void OnMarkerChanged(EventArgs e)
    {
        // Does nothing when no handler is subscribed; the control itself is passed as sender.
        if (_onMarkerChanged != null)
            _onMarkerChanged(this, e);
    }

    /// <summary>
    /// Updates the UI to match the marker property.
    /// </summary>
    private void UpdateControls()
    {
        // Null means Automatic mode: the size box is reset to DEFAULT_MARKER_SIZE and the shape
        // radios keep their current state.
        if (_marker == null)
        {
            radioButtonAutomatic.Checked = true;
            txtMarkSize.NumericValue = DEFAULT_MARKER_SIZE;
            panelShape.Visible = false;
        }
        else if (_marker is NoMarker)
        {
            radioButtonNoMarker.Checked = true;
            txtMarkSize.NumericValue = DEFAULT_MARKER_SIZE;
            panelShape.Visible = false;
        }
        else if (_marker is BuiltinMarker)
        {
            // A marker that is neither null, NoMarker nor BuiltinMarker matches no branch, so
            // every widget keeps its current state.
            BuiltinMarker markerId = (BuiltinMarker)_marker;
            panelShape.Visible = true;
            radioButtonBuiltinMarker.Checked = true;
            txtMarkSize.NumericValue = markerId.Size;

            // If Shape matches none of these values, the shape radio chosen earlier stays checked.
            if (markerId.Shape == MarkerShape.Circle)
            {
                radioButtonCirle.Checked = true;
            }
            else if (markerId.Shape == MarkerShape.Dash)
            {
                radioButtonDash.Checked = true;
            }
            else if (markerId.Shape == MarkerShape.Diamond)
            {
                radioButtonDiamond.Checked = true;
            }
            else if (markerId.Shape == MarkerShape.Dot)
            {
                radioButtonDot.Checked = true;
            }
            else if (markerId.Shape == MarkerShape.Plus)
            {
                radioButtonPlus.Checked = true;
            }
            else if (markerId.Shape == MarkerShape.Square)
            {
                radioButtonSquare.Checked = true;
            }
            else if (markerId.Shape == MarkerShape.Star)
            {
                radioButtonStar.Checked = true;
            }
            else if (markerId.Shape == MarkerShape.Triangle)
            {
                radioButtonTriangle.Checked = true;
            }
            else if (markerId.Shape == MarkerShape.X)
            {
                radioButtonX.Checked = true;
            }
        }
    }

    /// <summary>
    /// Constructs the controls and initializes defaults.
    /// </summary>
    public MarkerControl()
    {
        // The designer widgets must exist before resource text is applied to them.
        InitializeComponent();

        LoadResourceStrings();
        // The size box must exist before its range is set.
        this.txtMarkSize.SetFloatRange(typeof(float), 72.0f, true, 0f, false);
        // Edits made before the first SetMarker call do not produce a marker.
        _initialized = false;
    }

    /// <summary>
    /// Loads UI text variables from resource file.
    /// </summary>
    private void LoadResourceStrings()
    {
        ResourceManager resourceManager = null;

        String filename = "FarPoint.Win.Chart.MarkerControl";
        // Looks up resources by this base name in the assembly that defines this control.
        // GetString throws MissingManifestResourceException if no matching resource set is found.
        resourceManager = new ResourceManager(filename, GetType().Assembly);

        if (resourceManager != null)
        {
            // These strings replace the designer's default texts, including their & access keys.
            labelHeader.Text = resourceManager.GetString("labelHeader");
            labelShape.Text = resourceManager.GetString("labelShape");
            labelWidth.Text = resourceManager.GetString("labelWidth");
            radioButtonAutomatic.Text = resourceManager.GetString("radioButtonAutomatic");
            radioButtonBuiltinMarker.Text = resourceManager.GetString("radioButtonBuiltinMarker");
            radioButtonCirle.Text = resourceManager.GetString("radioButtonCirle");
            radioButtonDash.Text = resourceManager.GetString("radioButtonDash");
            radioButtonDiamond.Text = resourceManager.GetString("radioButtonDiamond");
            radioButtonDot.Text = resourceManager.GetString("radioButtonDot");
            radioButtonNoMarker.Text = resourceManager.GetString("radioButtonNoMarker");
            radioButtonPlus.Text = resourceManager.GetString("radioButtonPlus");
            radioButtonSquare.Text = resourceManager.GetString("radioButtonSquare");
            radioButtonStar.Text = resourceManager.GetString("radioButtonStar");
            radioButtonTriangle.Text = resourceManager.GetString("radioButtonTriangle");
            radioButtonX.Text = resourceManager.GetString("radioButtonX");
        }
    }

    /// <summary>
    /// Update the marker property based on the state of the marker widgets.
    /// </summary>
    private void UpdateMarkerFromType()
    {
        if (_initialized == true)
        {
            // Checked in a fixed order: Automatic, then No Marker, then Builtin. If no mode radio
            // is checked, CurrentMarker is left unchanged.
            if (radioButtonAutomatic.Checked)
            {
                CurrentMarker = null;
            }
            else if (radioButtonNoMarker.Checked)
            {
                // A new instance is created on each call, so a size edit made while No Marker is
                // selected also stores a fresh NoMarker.
                CurrentMarker = new NoMarker();
            }
            else if (radioButtonBuiltinMarker.Checked)
            {
                // Size edits reach the built-in marker only through this branch, so size matters
                // only in Builtin mode.
                UpdateBuiltinMarker();
            }
        }
    }

    /// <summary>
    /// Updates the UI to match the state of the marker widgets.
    /// </summary>
    private void UpdateShapePanel()
    {
        // Reads only the radio buttons and ignores _initialized, so the panel follows the selected
        // mode even before SetMarker is called.
        if (radioButtonAutomatic.Checked)
        {
            panelShape.Visible = false;
        }
        else if (radioButtonNoMarker.Checked)
        {
            panelShape.Visible = false;
        }
        else if (radioButtonBuiltinMarker.Checked)
        {
            panelShape.Visible = true;
        }
    }

    /// <summary>
    /// Change the marker properties to the builtin marker described by the
    /// user interface.
    /// </summary>
    private void UpdateBuiltinMarker()
    {
        if (_initialized == true)
        {
            // The size is read once and applied to whichever shape is checked.
            float markerSize = Convert.ToSingle(txtMarkSize.NumericValue);

            // The shape radios share panel1, so normally only one of them is checked. If none is
            // checked, CurrentMarker is left unchanged.
            if (radioButtonCirle.Checked)
            {
                CurrentMarker = new BuiltinMarker(MarkerShape.Circle, markerSize);
            }
            else if (radioButtonDot.Checked)
            {
                CurrentMarker = new BuiltinMarker(MarkerShape.Dot, markerSize);
            }
            else if (radioButtonPlus.Checked)
            {
                CurrentMarker = new BuiltinMarker(MarkerShape.Plus, markerSize);
            }
            else if (radioButtonSquare.Checked)
            {
                CurrentMarker = new BuiltinMarker(MarkerShape.Square, markerSize);
            }
            else if (radioButtonStar.Checked)
            {
                CurrentMarker = new BuiltinMarker(MarkerShape.Star, markerSize);
            }
            else if (radioButtonTriangle.Checked)
            {
                CurrentMarker = new BuiltinMarker(MarkerShape.Triangle, markerSize);
            }
            else if (radioButtonX.Checked)
            {
                CurrentMarker = new BuiltinMarker(MarkerShape.X, markerSize);
            }
            else if (radioButtonDash.Checked)
            {
                CurrentMarker = new BuiltinMarker(MarkerShape.Dash, markerSize);
            }
            else if (radioButtonDiamond.Checked)
            {
                CurrentMarker = new BuiltinMarker(MarkerShape.Diamond, markerSize);
            }
        }
    }

    /// <summary>
    /// Handles the CheckChanged events for the marker shapes.
    /// </summary>
    private void ShapeRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        // CheckedChanged fires both for the button being checked and for the one being cleared, so
        // one click can build the marker twice and raise MarkerChanged twice.
        UpdateBuiltinMarker();
    }

    /// <summary>
    /// Handles the CheckChanged event for the marker type buttons.
    /// </summary>
    private void MarkerTypeRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        // The panel's visibility is updated even while _initialized is false. The marker is then
        // rebuilt only if _initialized is true.
        UpdateShapePanel();
        this.UpdateMarkerFromType();
    }

    /// <summary>
    /// Handles the change event for the marker size.
    /// </summary>
    private void MarkSizeTextBox_StoredTextChanged(object sender, EventArgs e)
    {
        // A size edit goes through the mode check, so in Automatic mode it stores null again and
        // raises nothing.
        UpdateMarkerFromType();
    }

    /// <summary>
    /// Releases resources used by this object.
    /// </summary>
    /// <param name="disposing">True if being called from Dispose, false if being called from the finalizer.</param>
    protected override void Dispose(bool disposing)
    {
        // _components is disposed only when disposing is true.
        if (disposing && (_components != null))
            _components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Constructs this object's children.
    /// </summary>
    // WARNING: This method is required by the Windows Form Designer.  It may be modified using the Windows Form Designer.  Do not modify using the code editor.
    private void InitializeComponent()
    {
        this.radioButtonBuiltinMarker = new System.Windows.Forms.RadioButton();
        this.radioButtonAutomatic = new System.Windows.Forms.RadioButton();
        this.radioButtonNoMarker = new System.Windows.Forms.RadioButton();
        this.labelHeader = new System.Windows.Forms.Label();
        this.labelShape = new System.Windows.Forms.Label();
        this.panelShape = new System.Windows.Forms.Panel();
        this.panel1 = new System.Windows.Forms.Panel();
        this.radioButtonDiamond = new System.Windows.Forms.RadioButton();
        this.radioButtonSquare = new System.Windows.Forms.RadioButton();
        this.radioButtonTriangle = new System.Windows.Forms.RadioButton();
        this.radioButtonCirle = new System.Windows.Forms.RadioButton();
        this.radioButtonDash = new System.Windows.Forms.RadioButton();
        this.radioButtonStar = new System.Windows.Forms.RadioButton();
        this.radioButtonDot = new System.Windows.Forms.RadioButton();
        this.radioButtonX = new System.Windows.Forms.RadioButton();
        this.radioButtonPlus = new System.Windows.Forms.RadioButton();
        this.txtMarkSize = new BoundedMaskedTextBox();
        this.labelWidth = new System.Windows.Forms.Label();
        this.panelShape.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // radioButtonBuiltinMarker
        // 
        this.radioButtonBuiltinMarker.AutoSize = true;
        this.radioButtonBuiltinMarker.Location = new System.Drawing.Point(4, 67);
        this.radioButtonBuiltinMarker.Name = "radioButtonBuiltinMarker";
        this.radioButtonBuiltinMarker.Size = new System.Drawing.Size(89, 17);
        this.radioButtonBuiltinMarker.TabIndex = 3;
        this.radioButtonBuiltinMarker.Text = "&Builtin Marker";
        this.radioButtonBuiltinMarker.UseVisualStyleBackColor = true;
        this.radioButtonBuiltinMarker.CheckedChanged += new EventHandler(this.MarkerTypeRadioButton_CheckedChanged);
        // 
        // radioButtonAutomatic
        // 
        this.radioButtonAutomatic.AutoSize = true;
        this.radioButtonAutomatic.Checked = true;
        this.radioButtonAutomatic.Location = new System.Drawing.Point(4, 25);
        this.radioButtonAutomatic.Name = "radioButtonAutomatic";
        this.radioButtonAutomatic.Size = new System.Drawing.Size(73, 17);
        this.radioButtonAutomatic.TabIndex = 1;
        this.radioButtonAutomatic.TabStop = true;
        this.radioButtonAutomatic.Text = "A&utomatic";
        this.radioButtonAutomatic.UseVisualStyleBackColor = true;
        this.radioButtonAutomatic.CheckedChanged += new EventHandler(this.MarkerTypeRadioButton_CheckedChanged);
        // 
        // radioButtonNoMarker
        // 
        this.radioButtonNoMarker.AutoSize = true;
        this.radioButtonNoMarker.Location = new System.Drawing.Point(4, 46);
        this.radioButtonNoMarker.Name = "radioButtonNoMarker";
        this.radioButtonNoMarker.Size = new System.Drawing.Size(74, 17);
        this.radioButtonNoMarker.TabIndex = 2;
        this.radioButtonNoMarker.Text = "&No Marker";
        this.radioButtonNoMarker.UseVisualStyleBackColor = true;
        this.radioButtonNoMarker.CheckedChanged += new EventHandler(this.MarkerTypeRadioButton_CheckedChanged);
        // 
        // labelHeader
        // 
        this.labelHeader.AutoSize = true;
        this.labelHeader.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.labelHeader.Location = new System.Drawing.Point(2, 1);
        this.labelHeader.Name = "labelHeader";
        this.labelHeader.Size = new System.Drawing.Size(62, 18);
        this.labelHeader.TabIndex = 0;
        this.labelHeader.Text = "Marker";
        // 
        // labelShape
        // 
        this.labelShape.AutoSize = true;
        this.labelShape.Location = new System.Drawing.Point(3, 44);
        this.labelShape.Name = "labelShape";
        this.labelShape.Size = new System.Drawing.Size(41, 13);
        this.labelShape.TabIndex = 3;
        this.labelShape.Text = "Shape:";
        // 
        // panelShape
        // 
        this.panelShape.Controls.Add(this.panel1);
        this.panelShape.Controls.Add(this.txtMarkSize);
        this.panelShape.Controls.Add(this.labelShape);
        this.panelShape.Controls.Add(this.labelWidth);
        this.panelShape.Location = new System.Drawing.Point(18, 90);
        this.panelShape.Name = "panelShape";
        this.panelShape.Size = new System.Drawing.Size(233, 262);
        this.panelShape.TabIndex = 4;
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.radioButtonDiamond);
        this.panel1.Controls.Add(this.radioButtonSquare);
        this.panel1.Controls.Add(this.radioButtonTriangle);
        this.panel1.Controls.Add(this.radioButtonCirle);
        this.panel1.Controls.Add(this.radioButtonDash);
        this.panel1.Controls.Add(this.radioButtonStar);
        this.panel1.Controls.Add(this.radioButtonDot);
        this.panel1.Controls.Add(this.radioButtonX);
        this.panel1.Controls.Add(this.radioButtonPlus);
        this.panel1.Location = new System.Drawing.Point(51, 44);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(107, 275);
        this.panel1.TabIndex = 13;
        // 
        // radioButtonDiamond
        // 
        this.radioButtonDiamond.AutoSize = true;
        this.radioButtonDiamond.Location = new System.Drawing.Point(3, 33);
        this.radioButtonDiamond.Name = "radioButtonDiamond";
        this.radioButtonDiamond.Size = new System.Drawing.Size(66, 17);
        this.radioButtonDiamond.TabIndex = 5;
        this.radioButtonDiamond.Text = "D&iamond";
        this.radioButtonDiamond.UseVisualStyleBackColor = true;
        this.radioButtonDiamond.CheckedChanged += new EventHandler(this.ShapeRadioButton_CheckedChanged);
        // 
        // radioButtonSquare
        // 
        this.radioButtonSquare.AutoSize = true;
        this.radioButtonSquare.Checked = true;
        this.radioButtonSquare.Location = new System.Drawing.Point(3, 12);
        this.radioButtonSquare.Name = "radioButtonSquare";
        this.radioButtonSquare.Size = new System.Drawing.Size(59, 17);
        this.radioButtonSquare.TabIndex = 4;
        this.radioButtonSquare.TabStop = true;
        this.radioButtonSquare.Text = "&Square";
        this.radioButtonSquare.UseVisualStyleBackColor = true;
        this.radioButtonSquare.CheckedChanged += new EventHandler(this.ShapeRadioButton_CheckedChanged);
        // 
        // radioButtonTriangle
        // 
        this.radioButtonTriangle.AutoSize = true;
        this.radioButtonTriangle.Location = new System.Drawing.Point(3, 54);
        this.radioButtonTriangle.Name = "radioButtonTriangle";
        this.radioButtonTriangle.Size = new System.Drawing.Size(63, 17);
        this.radioButtonTriangle.TabIndex = 6;
        this.radioButtonTriangle.Text = "Tri&angle";
        this.radioButtonTriangle.UseVisualStyleBackColor = true;
        this.radioButtonTriangle.CheckedChanged += new EventHandler(this.ShapeRadioButton_CheckedChanged);
        // 
        // radioButtonCirle
        // 
        this.radioButtonCirle.AutoSize = true;
        this.radioButtonCirle.Location = new System.Drawing.Point(4, 77);
        this.radioButtonCirle.Name = "radioButtonCirle";
        this.radioButtonCirle.Size = new System.Drawing.Size(51, 17);
        this.radioButtonCirle.TabIndex = 7;
        this.radioButtonCirle.Text = "&Circle";
        this.radioButtonCirle.UseVisualStyleBackColor = true;
        this.radioButtonCirle.CheckedChanged += new EventHandler(this.ShapeRadioButton_CheckedChanged);
        // 
        // radioButtonDash
        // 
        this.radioButtonDash.AutoSize = true;
        this.radioButtonDash.Location = new System.Drawing.Point(4, 192);
        this.radioButtonDash.Name = "radioButtonDash";
        this.radioButtonDash.Size = new System.Drawing.Size(49, 17);
        this.radioButtonDash.TabIndex = 12;
        this.radioButtonDash.Text = "Das&h";
        this.radioButtonDash.UseVisualStyleBackColor = true;
        this.radioButtonDash.CheckedChanged += new EventHandler(this.ShapeRadioButton_CheckedChanged);
        // 
        // radioButtonStar
        // 
        this.radioButtonStar.AutoSize = true;
        this.radioButtonStar.Location = new System.Drawing.Point(3, 100);
        this.radioButtonStar.Name = "radioButtonStar";
        this.radioButtonStar.Size = new System.Drawing.Size(45, 17);
        this.radioButtonStar.TabIndex = 8;
        this.radioButtonStar.Text = "S&tar";
        this.radioButtonStar.UseVisualStyleBackColor = true;
        this.radioButtonStar.CheckedChanged += new EventHandler(this.ShapeRadioButton_CheckedChanged);
        // 
        // radioButtonDot
        // 
        this.radioButtonDot.AutoSize = true;
        this.radioButtonDot.Location = new System.Drawing.Point(4, 169);
        this.radioButtonDot.Name = "radioButtonDot";
        this.radioButtonDot.Size = new System.Drawing.Size(42, 17);
        this.radioButtonDot.TabIndex = 11;
        this.radioButtonDot.Text = "D&ot";
        this.radioButtonDot.UseVisualStyleBackColor = true;
        this.radioButtonDot.CheckedChanged += new EventHandler(this.ShapeRadioButton_CheckedChanged);
        // 
        // radioButtonX
        // 
        this.radioButtonX.AutoSize = true;
        this.radioButtonX.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.radioButtonX.Location = new System.Drawing.Point(4, 123);
        this.radioButtonX.Name = "radioButtonX";
        this.radioButtonX.Size = new System.Drawing.Size(31, 17);
        this.radioButtonX.TabIndex = 9;
        this.radioButtonX.Text = "&X";
        this.radioButtonX.UseVisualStyleBackColor = true;
        this.radioButtonX.CheckedChanged += new EventHandler(this.ShapeRadioButton_CheckedChanged);
        // 
        // radioButtonPlus
        // 
        this.radioButtonPlus.AutoSize = true;
        this.radioButtonPlus.Location = new System.Drawing.Point(4, 146);
        this.radioButtonPlus.Name = "radioButtonPlus";
        this.radioButtonPlus.Size = new System.Drawing.Size(44, 17);
        this.radioButtonPlus.TabIndex = 10;
        this.radioButtonPlus.Text = "&Plus";
        this.radioButtonPlus.UseVisualStyleBackColor = true;
        this.radioButtonPlus.CheckedChanged += new EventHandler(this.ShapeRadioButton_CheckedChanged);
        // 
        // txtMarkSize
        // 
        this.txtMarkSize.StoredText = null;
        this.txtMarkSize.Location = new System.Drawing.Point(51, 3);
        this.txtMarkSize.Name = "txtMarkSize";
        this.txtMarkSize.Size = new System.Drawing.Size(95, 20);
        this.txtMarkSize.TabIndex = 1;
        this.txtMarkSize.ValidatingType = typeof(double);
        this.txtMarkSize.StoredTextChanged += new EventHandler(this.MarkSizeTextBox_StoredTextChanged);
        // 
        // labelWidth
        // 
        this.labelWidth.AutoSize = true;
        this.labelWidth.Location = new System.Drawing.Point(3, 6);
        this.labelWidth.Name = "labelWidth";
        this.labelWidth.Size = new System.Drawing.Size(30, 13);
        this.labelWidth.TabIndex = 0;
        this.labelWidth.Text = "Si&ze:";
        // 
        // MarkerControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.panelShape);
        this.Controls.Add(this.labelHeader);
        this.Controls.Add(this.radioButtonBuiltinMarker);
        this.Controls.Add(this.radioButtonAutomatic);
        this.Controls.Add(this.radioButtonNoMarker);
        this.Name = "MarkerControl";
        this.Size = new System.Drawing.Size(267, 369);
        this.panelShape.ResumeLayout(false);
        this.panelShape.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.panel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion Private methods
}
