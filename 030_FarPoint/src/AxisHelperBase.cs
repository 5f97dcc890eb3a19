/*
 * Abstract wrapper around a chart Axis: the public constructor stores the axis and then calls
 * Initialize, which runs before any subclass constructor body.
 */
using FarPoint.Win.Chart;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

abstract class AxisHelperBase {
	private Axis axis;

	protected internal Axis Axis {
		get {
			return this.axis;
		}
		set {
			this.axis = value;
		}
	}

	public AxisHelperBase(Axis axis) {
		this.axis = axis;
		Initialize();
	}

	protected AxisHelperBase() {
	}

	protected abstract void Initialize();

	public abstract void Refresh();
}
