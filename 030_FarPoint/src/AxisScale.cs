/*
 * Describes the numeric range of one chart axis. It holds min and max, an inverted flag, a
 * logarithmic flag with its base, and lists of major, minor and custom tick values. Normalize maps
 * a value to a fraction of the range, Clamp pins a value into it, and Contains and Overlaps test
 * values and intervals against it. An override value can be set or cleared to change what
 * ClampedValue returns.
 */
using System.Collections.Generic;
using System;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class AxisScale : _go {
	private double min;
	private double max = 1;
	private bool inverted;
	private bool logarithmic;
	private double logBase = 2;
	private List<double> majorTicks;
	private List<double> minorTicks;
	private List<double> customTicks;
	private bool isFixed;
	private bool hasOverride;
	private double overrideValue;
	public double Min {
		get {
			return this.min;
		}
		set {
			this.min = value;
		}
	}
	public double Max {
		get {
			return this.max;
		}
		set {
			this.max = value;
		}
	}
	public bool IsInverted {
		get {
			return this.inverted;
		}
		set {
			this.inverted = value;
		}
	}
	public bool IsLogarithmic {
		get {
			return this.logarithmic;
		}
		set {
			this.logarithmic = value;
		}
	}
	public double LogBase {
		get {
			return this.logBase;
		}
		set {
			this.logBase = value;
		}
	}
	/// <summary>
	/// Uses the override when one is set; otherwise 1 on a log scale and 0 on a linear one, pinned
	/// into the range. Example: linear, Min 2, Max 10, no override gives Clamp(0) = 2.
	/// </summary>
	public double ClampedValue {
		get {
			return Clamp(this.hasOverride ? this.overrideValue : this.logarithmic ? 1 : 0);
		}
	}
	public List<double> MajorTicks {
		get {
			return this.majorTicks;
		}
		set {
			this.majorTicks = value;
		}
	}
	public List<double> MinorTicks {
		get {
			return this.minorTicks;
		}
		set {
			this.minorTicks = value;
		}
	}
	public List<double> CustomTicks {
		get {
			return this.customTicks;
		}
		set {
			this.customTicks = value;
		}
	}
	public bool IsFixed {
		get {
			return this.isFixed;
		}
		set {
			this.isFixed = value;
		}
	}
	/// <summary>
	/// Both bounds are inclusive.
	/// </summary>
	public bool Contains(double val) {
		return this.min <= val && val <= this.max;
	}

	/// <summary>
	/// The endpoints are swapped first, so the interval may be given in either order. On a log
	/// scale any endpoint at or below zero makes the result false, since it has no logarithm.
	/// </summary>
	public bool Overlaps(double x1, double x2) {
		if (x1 > x2) {
			double tempVal = x1;
			x1 = x2;
			x2 = tempVal;
		}

		if (this.logarithmic) {
			if (x1 <= 0 || x2 <= 0) {
				return false;
			}
		}

		return (this.min <= x2 && x1 <= this.max);
	}

	public double Clamp(double value) {
		return Math.Max(this.min, Math.Min(value, this.max));
	}

	/// <summary>
	/// Returns the position of value as a fraction of the range, measured from Max instead of Min
	/// when inverted. Example: linear, Min 0, Max 10, value 2.5 gives 0.25, or 0.75 when inverted.
	/// On a base-10 log scale with Min 1 and Max 100, value 10 gives 0.5.
	/// </summary>
	public double Normalize(double value) {
		if (this.logarithmic) {
			double numLog = Math.Log(value, this.logBase);
			double minLog = Math.Log(this.min, this.logBase);
			double maxLog = Math.Log(this.max, this.logBase);

			if (this.inverted) {
				return (maxLog - numLog) / (maxLog - minLog);
			} else {
				return (numLog - minLog) / (maxLog - minLog);
			}
		} else {
			if (this.inverted) {
				return (this.max - value) / (this.max - this.min);
			} else {
				return (value - this.min) / (this.max - this.min);
			}
		}
	}

	internal void SetOverride(double val) {
		this.hasOverride = true;
		this.overrideValue = val;
	}

	internal void ClearOverride() {
		this.hasOverride = false;
	}
}
