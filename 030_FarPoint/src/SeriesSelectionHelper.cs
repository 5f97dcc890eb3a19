/*
 * Keeps the selection and drag state for a chart: the current selection, the drag in progress and
 * cached per-plot-area metrics, with StateChanged raised whenever the selection object changes.
 * The Reset methods return parts of this state to empty, and ResetDrag also disposes the cached
 * drag bitmap. AreaLocationSnapshot records the position of a label, legend or plot area, and a
 * plot area's size too, so ApplyLocation can write them back later.
 */
using System;
using System.Collections;
using System.Drawing;
using FarPoint.Win.Chart;

// Dragdrop에 관계된 object들을 담고 있는 클래스.
internal class ChartDragState
{
	private ErrorBarHolder layout;
	private PrimitiveBase ranges;
	private TextShape target;
	private DragDirection direction;
	private RectangleF dragBounds = RectangleF.Empty;
	private bool isCaptured;
	private object selection;
	private Point startPoint = Point.Empty;
	private bool isImageCached;
	private bool isDragging;
	private Bitmap dragImage;
	private RectangleF dragStartBounds = RectangleF.Empty;
	private ArrayList plotAreaStates;
	private object previousValue;
	private RectangleF selectionBounds = RectangleF.Empty;
	private AxisElement model;

	public ChartDragState()
	{
	}

	public event EventHandler StateChanged;

	public TextShape Target
	{
		get
		{
			return this.target;
		}
		set
		{
			this.target = value;
		}
	}

	public AxisElement Model
	{
		get
		{
			return this.model;
		}
		set
		{
			this.model = value;
		}
	}

	public object PreviousValue
	{
		get
		{
			return this.previousValue;
		}
	}

	public RectangleF SelectionBounds
	{
		get
		{
			return this.selectionBounds;
		}
		set
		{
			this.selectionBounds = value;
		}
	}

	public ArrayList PlotAreaStates
	{
		get
		{
			return this.plotAreaStates;
		}
		set
		{
			this.plotAreaStates = value;
		}
	}

	/// <summary>
	/// Linear search for the first entry whose Area is plotArea; returns null when the list is
	/// null, empty or has no match. Every entry is cast to PlotAreaMetrics, so any other object in
	/// the list throws InvalidCastException.
	/// </summary>
	public PlotAreaMetrics FindPlotAreaState(PlotArea plotArea)
	{
		if ((this.plotAreaStates != null) && (this.plotAreaStates.Count > 0))
		{
			foreach (object state in this.plotAreaStates)
			{
				if (((PlotAreaMetrics) state).Area == plotArea)
				{
					return (PlotAreaMetrics) state;
				}
			}
		}
		return null;
	}

	public ErrorBarHolder Layout
	{
		get
		{
			return this.layout;
		}
		set
		{
			this.layout = value;
		}
	}

	public PrimitiveBase Ranges
	{
		get
		{
			return this.ranges;
		}
		set
		{
			this.ranges = value;
		}
	}

	public bool IsDragging
	{
		get
		{
			return this.isDragging;
		}
		set
		{
			this.isDragging = value;
		}
	}

	public RectangleF DragBounds
	{
		get
		{
			return this.dragBounds;
		}
		set
		{
			this.dragBounds = value;
		}
	}

	public DragDirection Direction
	{
		get
		{
			return this.direction;
		}
		set
		{
			this.direction = value;
		}
	}

	public bool IsImageCached
	{
		get
		{
			return this.isImageCached;
		}
		set
		{
			this.isImageCached = value;
		}
	}

	public bool IsCaptured
	{
		get
		{
			return this.isCaptured;
		}
		set
		{
			this.isCaptured = value;
		}
	}

	public Point StartPoint
	{
		get
		{
			return this.startPoint;
		}
		set
		{
			this.startPoint = value;
		}
	}

	public object Selection
	{
		get
		{
			return this.selection;
		}
		set
		{
			// Selection is typed object, so != compares references, and a different object with
			// equal contents still counts as a change. The old value is saved into PreviousValue
			// before StateChanged is raised, so handlers can read both.
			if (this.selection != value)
			{
				this.previousValue = this.selection;
				this.selection = value;
				this.OnStateChanged(EventArgs.Empty);
			}
		}
	}

	private void OnStateChanged(EventArgs e)
	{
		if (StateChanged != null)
		{
			StateChanged(this, e);
		}
	}

	public RectangleF DragStartBounds
	{
		get
		{
			return this.dragStartBounds;
		}
		set
		{
			this.dragStartBounds = value;
		}
	}

	public Bitmap DragImage
	{
		get
		{
			return this.dragImage;
		}
		set
		{
			this.dragImage = value;
		}
	}

	public void Reset()
	{
		// Clearing the selection raises StateChanged, when something was selected, before the plot
		// area states, target, model and drag data are dropped, so handlers still see those
		// values.
		this.selectionBounds = RectangleF.Empty;
		this.ResetSelection();
		this.ResetPlotAreaStates();
		this.ResetTarget();
		this.ResetModel();
		this.ResetDrag();
	}

	private void ResetTarget()
	{
		this.target = null;
	}

	private void ResetModel()
	{
		Model = null;
	}

	public void ResetSelection()
	{
		this.dragBounds = RectangleF.Empty;
		// Going through the property raises StateChanged if a selection existed; previousValue is
		// cleared only afterwards, so handlers still find the old selection there.
		Selection = null;
		this.previousValue = null;
	}

	public void ResetDrag()
	{
		this.isDragging = false;
		this.direction = DragDirection.None;
		this.startPoint = Point.Empty;
		this.isCaptured = false;
		this.dragStartBounds = RectangleF.Empty;
		// The bitmap belongs to this state and is disposed here; anything else still holding
		// DragImage must not use it after ResetDrag.
		if (this.dragImage != null)
		{
			this.dragImage.Dispose();
		}
		this.dragImage = null;
		this.isImageCached = false;
	}

	public void ResetPlotAreaStates()
	{
		if (this.plotAreaStates != null)
		{
			// The list is cleared in place before the reference is dropped, so any other holder of
			// the same ArrayList, such as a Clone, sees it emptied.
			this.plotAreaStates.Clear();
		}
		this.plotAreaStates = null;
		this.layout = null;
		this.ranges = null;
	}

	public ChartDragState Clone()
	{
		// MemberwiseClone makes a shallow copy: the clone shares the plotAreaStates list, the drag
		// bitmap, the selection objects and the StateChanged subscribers with the original.
		return (ChartDragState) base.MemberwiseClone();
	}

	internal bool IsResizing
	{
		get
		{
			// Every direction other than None and Move counts as resizing.
			return ((this.Direction != DragDirection.None) && (this.Direction != DragDirection.Move));
		}
	}

	internal bool IsMoving
	{
		get
		{
			return (this.Direction == DragDirection.Move);
		}
	}

	internal PlotArea SelectedPlotArea
	{
		get
		{
			PlotArea area = null;
			// A selected point or series leads to its plot area through SeriesInfo; any other
			// selection gives null.
			if (this.Selection is PlotArea)
			{
				area = this.Selection as PlotArea;
			}
			else if (this.Selection is SeriesInfo)
			{
				area = (this.Selection as SeriesInfo).PlotArea;
			}
			return area;
		}
	}

	internal LegendArea SelectedLegendArea
	{
		get
		{
			if (this.Selection is LegendArea)
			{
				return (LegendArea) this.Selection;
			}
			return null;
		}
	}

	internal LabelArea SelectedLabelArea
	{
		get
		{
			if (this.Selection is LabelArea)
			{
				return (LabelArea) this.Selection;
			}
			return null;
		}
	}

}

internal class AreaLocationSnapshot
{
	private PointF location;
	private SizeF size;
	private object area;

	internal PointF Location
	{
		get
		{
			return this.location;
		}
		set
		{
			this.location = value;
		}
	}

	internal SizeF Size
	{
		get
		{
			return this.size;
		}
		set
		{
			this.size = value;
		}
	}

	internal object Area
	{
		get
		{
			return this.area;
		}
		set
		{
			// Setting Area captures the object's current Location. Only a PlotArea also records
			// its Size, while label and legend areas store SizeF.Empty, and an object of any other
			// type leaves location and size as they were.
			this.area = value;
			if (this.area is LabelArea)
			{
				LabelArea labelArea = this.area as LabelArea;
				this.location = labelArea.Location;
				this.size = SizeF.Empty;
			}
			else if (this.area is LegendArea)
			{
				LegendArea legendArea = this.area as LegendArea;
				this.location = legendArea.Location;
				this.size = SizeF.Empty;
			}
			else if (this.area is PlotArea)
			{
				PlotArea plotArea = this.area as PlotArea;
				this.location = plotArea.Location;
				this.size = plotArea.Size;
			}
		}
	}

	internal AreaLocationSnapshot(object area)
	{
		this.Area = area;
	}

	/// <summary>
	/// Writes the captured values back to the same object: label and legend areas get only their
	/// location, a plot area gets location and size, and other types are ignored.
	/// </summary>
	internal void ApplyLocation()
	{
		if (this.area is LabelArea)
		{
			LabelArea labelArea = this.area as LabelArea;
			labelArea.Location = this.location;
		}
		else if (this.area is LegendArea)
		{
			LegendArea legendArea = this.area as LegendArea;
			legendArea.Location = this.location;
		}
		else if (this.area is PlotArea)
		{
			PlotArea plotArea = this.area as PlotArea;
			plotArea.Location = this.location;
			plotArea.Size = this.size;
		}
	}

}
