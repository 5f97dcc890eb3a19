/// <summary>
/// What the touch manipulation engine asks of a view: its panning and boundary-feedback modes, the
/// current view state (offset and zoom) it reads and sets, where the offset may go, and the
/// frozen, scrolling and trailing rows and columns it lays out while a zoom runs.
/// </summary>
internal interface IPageLayoutMetrics
{
    /// <summary>Whether an overscroll is shown as a dampened boundary feedback.</summary>
    Toggle Margins { get; }

    /// <summary>The panning mode: none, horizontal, vertical, both, or rails.</summary>
    Kind PageSize { get; }

    /// <summary>The deceleration of translation inertia.</summary>
    double ScaleFactor { get; }

    /// <summary>The zoom the manipulation deltas are measured at.</summary>
    double ZoomLevel { get; }

    /// <summary>True when the view is laid out right to left.</summary>
    bool IsLandscape { get; }

    /// <summary>True when the offset falls exactly on a row and column boundary.</summary>
    bool IsPointInside(ManipulationBounds offset);

    /// <summary>True when the zoom lies within the allowed range.</summary>
    bool IsScaleValid(double zoom);

    /// <summary>Brings the offset into the scrollable range; overshoot gets what was cut off.</summary>
    ManipulationBounds OffsetPoint(ManipulationBounds offset, out ManipulationBounds overshoot);

    /// <summary>Brings the zoom into the allowed range; ratio gets the asked zoom over the result.</summary>
    double ComputeScaledValue(double zoom, out double ratio);

    /// <summary>The state the view settles on from state when moving along direction.</summary>
    ViewState ApplyTransform(ViewState state, ManipulationBounds direction);

    /// <summary>The current offset and zoom of the view.</summary>
    ViewState Transform { get; set; }

    int FirstRow { get; }

    int LastRow { get; }

    int FirstColumn { get; }

    int LastColumn { get; }

    int HeaderRows { get; }

    int FooterRows { get; }

    int HeaderColumns { get; }

    int FooterColumns { get; }

    double GetRowHeight(int index);

    double GetColumnWidth(int index);

    double GetRowOffset(int index);

    double GetColumnOffset(int index);

    /// <summary>Runs handler once the view has applied the new layout.</summary>
    void ApplyLayout(RefreshHandler handler);

    void ResetLayout();

    void RefreshLayout();

    void ClearLayout();
}
