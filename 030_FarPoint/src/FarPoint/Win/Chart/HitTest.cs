namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Represents the results of a chart hit test.
    /// </summary>
	public abstract class HitTest
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HitTest"/> class.
		/// </summary>
		protected HitTest()
		{
		}
	}

    /// <summary>
    /// Represents the results of a label area hit test.
    /// </summary>
	public class LabelAreaHitTest : HitTest
	{
		private LabelArea _labelArea;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LabelAreaHitTest"/> class.
		/// </summary>
		/// <param name="labelArea">The instance of the <see cref="T:LabelArea"/> class.</param>
		public LabelAreaHitTest(LabelArea labelArea)
		{
			this._labelArea = labelArea;
		}

        /// <summary>
        /// Gets the instance of the <see cref="T:LabelArea"/> class that corresponds to the hit test.
        /// </summary>
		public LabelArea LabelArea
		{
			get
			{
				return this._labelArea;
			}
		}
	}

    /// <summary>
    /// Represents the results of a legend area hit test.
    /// </summary>
	public class LegendAreaHitTest : HitTest
	{
		private LegendArea _legendArea;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LegendAreaHitTest"/> class.
		/// </summary>
		/// <param name="legendArea">The instance of the <see cref="T:LegendArea"/> class.</param>
		public LegendAreaHitTest(LegendArea legendArea)
		{
			this._legendArea = legendArea;
		}

        /// <summary>
        /// Gets the instance of the <see cref="T:LegendArea"/> class that corresponds to the hit test.
        /// </summary>
		public LegendArea LegendArea
		{
			get
			{
				return this._legendArea;
			}
		}
	}

    /// <summary>
    /// Represents the results of a plot area hit test.
    /// </summary>
    public class PlotAreaHitTest : HitTest
    {
        private PlotArea _plotArea;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlotAreaHitTest"/> class.
        /// </summary>
        /// <param name="plotArea">The instance of the <see cref="T:PlotArea"/> class.</param>
        public PlotAreaHitTest(PlotArea plotArea)
        {
            this._plotArea = plotArea;
        }

        /// <summary>
        /// Gets the instance of the <see cref="T:PlotArea"/> class that corresponds to the hit test.
        /// </summary>
        public PlotArea PlotArea
        {
            get
            {
                return this._plotArea;
            }
        }
    }

    /// <summary>
    /// Represents the results of a series element hit test.
    /// </summary>
    public class SeriesElementHitTest : SeriesHitTest
    {
        private int _elementIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesElementHitTest"/> class.
        /// </summary>
        /// <param name="plotArea">The instance of the <see cref="T:PlotArea"/> class that contains the chart series.</param>
        /// <param name="group">The instance of the <see cref="T:Series"/> class that contains the series.</param>
        /// <param name="series">The instance of the <see cref="T:Series"/> class.</param>
        /// <param name="pointIndex">The point index.</param>
        /// <param name="elementIndex">The element index.</param>
        public SeriesElementHitTest(PlotArea plotArea, Series group, Series series, int pointIndex, int elementIndex)
            : base(plotArea, group, series, pointIndex)
        {
            this._elementIndex = elementIndex;
        }

        /// <summary>
        /// Gets the element index within the chart point that corresponds to the hit test.
        /// </summary>
        public int ElementIndex
        {
            get
            {
                return this._elementIndex;
            }
        }
    }

    /// <summary>
    /// Represents the results of a series hit test.
    /// </summary>
    public class SeriesHitTest : HitTest
    {
        private PlotArea _plotArea;
        private Series _group;
        private Series _series;
        private int _pointIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesHitTest"/> class.
        /// </summary>
        /// <param name="plotArea">The instance of the <see cref="T:PlotArea"/> class that contains the chart series.</param>
        /// <param name="group">The instance of the <see cref="T:Series"/> class that contains the series.</param>
        /// <param name="series">The instance of the <see cref="T:Series"/> class.</param>
        /// <param name="pointIndex">The point index.</param>
        public SeriesHitTest(PlotArea plotArea, Series group, Series series, int pointIndex)
        {
            this._plotArea = plotArea;
            this._group = group;
            this._series = series;
            this._pointIndex = pointIndex;
        }

        /// <summary>
        /// Gets the instance of the <see cref="T:PlotArea"/> class that contains the chart series.
        /// </summary>
        public PlotArea PlotArea
        {
            get
            {
                return this._plotArea;
            }
        }

        /// <summary>
        /// Gets the instance of the <see cref="T:Series"/> class that contains the series.
        /// </summary>
        public Series Group
        {
            get
            {
                return this._group;
            }
        }

        /// <summary>
        /// Gets the instance of the <see cref="T:Series"/> class that corresponds to the hit test.
        /// </summary>
        public Series Series
        {
            get
            {
                return this._series;
            }
        }

        /// <summary>
        /// Gets the point index within the series that corresponds to the hit test.
        /// </summary>
        public int PointIndex
        {
            get
            {
                return this._pointIndex;
            }
        }
    }
}
