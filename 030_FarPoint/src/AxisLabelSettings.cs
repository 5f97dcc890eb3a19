/*
 * Holds a detached copy of one axis's label options and can write it back. LoadFromAxis fills the
 * fields according to the concrete axis type of TargetAxis, and ApplyToAxis sets the same
 * properties on that axis; the formatter is written for every axis. Negative red and multi-level
 * exist only on some types, so they are read and written only for those types.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Chart;
using ILabelFormatter = FarPoint.Win.ILabelFormatter;

internal class AxisLabelSettings : AxisSettingsBase {
	public bool LabelNegativeRed {
		get {
			return labelNegativeRed;
		}
		set {
			labelNegativeRed = value;
		}
	}

	public bool LabelVisible {
		get {
			return labelVisible;
		}
		set {
			labelVisible = value;
		}
	}

	public bool AutoLabelUnit {
		get {
			return autoLabelUnit;
		}
		set {
			autoLabelUnit = value;
		}
	}

	public double LabelUnit {
		get {
			return labelUnit;
		}
		set {
			labelUnit = value;
		}
	}

	public float LabelOffset {
		get {
			return labelOffset;
		}
		set {
			labelOffset = value;
		}
	}

	public ILabelFormatter LabelFormatter {
		get {
			return labelFormatter;
		}
		set {
			labelFormatter = value;
		}
	}

	/// <summary>
	/// These attributes hide the property from IntelliSense and the property grid. It is still
	/// copied by LoadFromAxis and ApplyToAxis for each listed axis type.
	/// </summary>
	[Obsolete("Use of LabelNumberFormat is not recommended because it is being deprecated. Please use new LabelFormatter instead.")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public string LabelNumberFormat {
		get {
			return labelNumberFormat;
		}
		set {
			labelNumberFormat = value;
		}
	}

	public Font LabelTextFont {
		get {
			return labelTextFont;
		}
		set {
			labelTextFont = value;
		}
	}

	public Fill LabelTextFill {
		get {
			return labelTextFill;
		}
		set {
			labelTextFill = value;
		}
	}

	public bool MultiLevel {
		get {
			return multiLevel;
		}
		set {
			multiLevel = value;
		}
	}

	/// <summary>
	/// The formatter is read here from the Axis base type, so it is set for any axis, including
	/// types that LoadFromAxis does not list.
	/// </summary>
	public AxisLabelSettings(Axis axis) : base(axis) {
		labelFormatter = axis.LabelFormatter;
	}

	/// <summary>
	/// Tests the types in this order and uses the first match, with IndexAxis tested before
	/// ValueAxis. Types without a negative-red option pass false. An axis that matches none of
	/// these types leaves the fields at their defaults. labelFormatter is not touched here, and
	/// multiLevel is set only for IndexAxis.
	/// </summary>
	protected override void LoadFromAxis() {
		if (TargetAxis is IndexAxis) {
			IndexAxis indexAxis = TargetAxis as IndexAxis;
			setValues(indexAxis.LabelVisible, indexAxis.AutoLabelUnit, indexAxis.LabelUnit, indexAxis.LabelOffset, indexAxis.LabelNumberFormat, indexAxis.LabelTextFont, indexAxis.LabelTextFill, false);
			multiLevel = indexAxis.MultiLevel;
			return;
		}
		if (TargetAxis is ValueAxis) {
			ValueAxis valueAxis = TargetAxis as ValueAxis;
			setValues(valueAxis.LabelVisible, valueAxis.AutoLabelUnit, valueAxis.LabelUnit, valueAxis.LabelOffset, valueAxis.LabelNumberFormat, valueAxis.LabelTextFont, valueAxis.LabelTextFill, valueAxis.LabelNegativeRed);
			return;
		}
		if (TargetAxis is PolarAngleAxis) {
			PolarAngleAxis polarAngleAxis = TargetAxis as PolarAngleAxis;
			setValues(polarAngleAxis.LabelVisible, polarAngleAxis.AutoLabelUnit, polarAngleAxis.LabelUnit, polarAngleAxis.LabelOffset, polarAngleAxis.LabelNumberFormat, polarAngleAxis.LabelTextFont, polarAngleAxis.LabelTextFill, false);
			return;
		}
		if (TargetAxis is PolarRadiusAxis) {
			PolarRadiusAxis polarRadiusAxis = TargetAxis as PolarRadiusAxis;
			setValues(polarRadiusAxis.LabelVisible, polarRadiusAxis.AutoLabelUnit, polarRadiusAxis.LabelUnit, polarRadiusAxis.LabelOffset, polarRadiusAxis.LabelNumberFormat, polarRadiusAxis.LabelTextFont, polarRadiusAxis.LabelTextFill, false);
			return;
		}
		if (TargetAxis is RadarValueAxis) {
			RadarValueAxis radarValueAxis = TargetAxis as RadarValueAxis;
			setValues(radarValueAxis.LabelVisible, radarValueAxis.AutoLabelUnit, radarValueAxis.LabelUnit, radarValueAxis.LabelOffset, radarValueAxis.LabelNumberFormat, radarValueAxis.LabelTextFont, radarValueAxis.LabelTextFill, radarValueAxis.LabelNegativeRed);
			return;
		}
		if (TargetAxis is RadarIndexAxis) {
			RadarIndexAxis radarIndexAxis = TargetAxis as RadarIndexAxis;
			setValues(radarIndexAxis.LabelVisible, radarIndexAxis.AutoLabelUnit, radarIndexAxis.LabelUnit, radarIndexAxis.LabelOffset, radarIndexAxis.LabelNumberFormat, radarIndexAxis.LabelTextFont, radarIndexAxis.LabelTextFill, false);
			return;
		}
	}

	/// <summary>
	/// Assigns the eight shared options in one place. The last argument is negative red, which
	/// callers pass as false when the axis has no such option.
	/// </summary>
	private void setValues(bool labelVisible, bool autoLabelUnit, double labelUnit, float labelOffset, string labelNumberFormat, Font labelTextFont, Fill labelTextFill, bool labelNegativeRed) {
		this.labelVisible = labelVisible;
		this.autoLabelUnit = autoLabelUnit;
		this.labelUnit = labelUnit;
		this.labelOffset = labelOffset;
		this.labelNumberFormat = labelNumberFormat;
		this.labelTextFont = labelTextFont;
		this.labelTextFill = labelTextFill;
		this.labelNegativeRed = labelNegativeRed;
	}

	/// <summary>
	/// Uses the same type order as LoadFromAxis, so values loaded through one branch are written
	/// back through the same branch. Both LabelNumberFormat and the formatter are written.
	/// </summary>
	public override void ApplyToAxis() {
		if (TargetAxis is IndexAxis) {
			IndexAxis indexAxis = TargetAxis as IndexAxis;
			indexAxis.LabelVisible = labelVisible;
			indexAxis.AutoLabelUnit = autoLabelUnit;
			indexAxis.LabelUnit = labelUnit;
			indexAxis.LabelOffset = labelOffset;
			indexAxis.LabelNumberFormat = labelNumberFormat;
			indexAxis.LabelTextFont = labelTextFont;
			indexAxis.LabelTextFill = labelTextFill;
			indexAxis.MultiLevel = multiLevel;
		} else if (TargetAxis is ValueAxis) {
			ValueAxis valueAxis = TargetAxis as ValueAxis;
			valueAxis.LabelVisible = labelVisible;
			valueAxis.AutoLabelUnit = autoLabelUnit;
			valueAxis.LabelUnit = labelUnit;
			valueAxis.LabelOffset = labelOffset;
			valueAxis.LabelNumberFormat = labelNumberFormat;
			valueAxis.LabelTextFont = labelTextFont;
			valueAxis.LabelTextFill = labelTextFill;
			valueAxis.LabelNegativeRed = labelNegativeRed;
		} else if (TargetAxis is PolarAngleAxis) {
			PolarAngleAxis polarAngleAxis = TargetAxis as PolarAngleAxis;
			polarAngleAxis.LabelVisible = labelVisible;
			polarAngleAxis.AutoLabelUnit = autoLabelUnit;
			polarAngleAxis.LabelUnit = labelUnit;
			polarAngleAxis.LabelOffset = labelOffset;
			polarAngleAxis.LabelNumberFormat = labelNumberFormat;
			polarAngleAxis.LabelTextFont = labelTextFont;
			polarAngleAxis.LabelTextFill = labelTextFill;
		} else if (TargetAxis is PolarRadiusAxis) {
			PolarRadiusAxis polarRadiusAxis = TargetAxis as PolarRadiusAxis;
			polarRadiusAxis.LabelVisible = labelVisible;
			polarRadiusAxis.AutoLabelUnit = autoLabelUnit;
			polarRadiusAxis.LabelUnit = labelUnit;
			polarRadiusAxis.LabelOffset = labelOffset;
			polarRadiusAxis.LabelNumberFormat = labelNumberFormat;
			polarRadiusAxis.LabelTextFont = labelTextFont;
			polarRadiusAxis.LabelTextFill = labelTextFill;
		} else if (TargetAxis is RadarValueAxis) {
			RadarValueAxis radarValueAxis = TargetAxis as RadarValueAxis;
			radarValueAxis.LabelVisible = labelVisible;
			radarValueAxis.AutoLabelUnit = autoLabelUnit;
			radarValueAxis.LabelUnit = labelUnit;
			radarValueAxis.LabelOffset = labelOffset;
			radarValueAxis.LabelNumberFormat = labelNumberFormat;
			radarValueAxis.LabelTextFont = labelTextFont;
			radarValueAxis.LabelTextFill = labelTextFill;
			radarValueAxis.LabelNegativeRed = labelNegativeRed;
		} else if (TargetAxis is RadarIndexAxis) {
			RadarIndexAxis radarIndexAxis = TargetAxis as RadarIndexAxis;
			radarIndexAxis.LabelVisible = labelVisible;
			radarIndexAxis.AutoLabelUnit = autoLabelUnit;
			radarIndexAxis.LabelUnit = labelUnit;
			radarIndexAxis.LabelOffset = labelOffset;
			radarIndexAxis.LabelNumberFormat = labelNumberFormat;
			radarIndexAxis.LabelTextFont = labelTextFont;
			radarIndexAxis.LabelTextFill = labelTextFill;
		}
		// Runs for every axis, even one that matches no branch above, so a formatter cleared in
		// settings is also cleared on the axis.
		TargetAxis.LabelFormatter = labelFormatter;
	}

	private bool labelNegativeRed;

	private bool labelVisible;

	private bool autoLabelUnit;

	private double labelUnit;

	private float labelOffset;

	/// <summary>
	/// Plain-text format kept alongside labelFormatter; both are written back.
	/// </summary>
	private string labelNumberFormat;

	private Font labelTextFont;

	private Fill labelTextFill;

	/// <summary>
	/// Assigned only by the constructor and the LabelFormatter setter.
	/// </summary>
	private ILabelFormatter labelFormatter;

	/// <summary>
	/// Read from IndexAxis only, and written to IndexAxis only.
	/// </summary>
	private bool multiLevel;
}
