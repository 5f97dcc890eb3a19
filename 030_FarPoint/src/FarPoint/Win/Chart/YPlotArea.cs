/*
 * Models a plot area with an X index axis, a collection of Y value axes, a Z index axis, three
 * walls and a Vertical flag, and enforces the axis settings that some series kinds allow. Checks
 * run at three points: when a data-host series is added (OnSeriesAdded), when the X or Z axis
 * object is replaced, and when a property of an existing axis changes, in which case the handler
 * puts the property back to an allowed value before throwing NotSupportedException. Several checks
 * apply only while IsFirstSeriesOfKind reports true and read Series[0] to tell Pareto, Funnel and
 * other series apart. ISupportInitialize sets a flag that switches most of these checks off during
 * bulk setup, and OnChanged also uses it to skip the series-driven adjustments, such as adding a
 * secondary axis for a Pareto line. Every axis and wall forwards its own Changed event to this
 * area's OnChanged, and WriteXml and ReadXml round-trip the parts under named child elements.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Represents a plot area for YPlotArea coordinate.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GenericTypeConverter<YPlotArea>))]
    [DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.YPointFSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class YPlotArea : PlotArea, ICloneable, IWallSet, ISupportInitialize
    {
		/// <summary>
		/// A new plot area is vertical; funnel series need it false, every other data-host series
		/// needs it true.
		/// </summary>
		private const bool DEFAULT_VERTICAL = true;
		/// <summary>
		/// Resource keys for the two errors thrown when Vertical does not match the kind of series.
		/// </summary>
		internal static readonly string VerticalDifferenceFalseKey = "DoesNotSupportSetVerticalDifferenceFalse";
		internal static readonly string VerticalDifferenceTrueKey = "DoesNotSupportSetVerticalDifferenceTrue";

#region fields
        private IndexAxis _xAxis;
        private ValueAxisCollection _yAxes;
        private IndexAxis _zAxis;
        private Wall _sideWall;
        private Wall _bottomWall;
        private Wall _backWall;
        /// <summary>
        /// Checked against the series kind in the Vertical setter and in OnSeriesAdded, and set to
        /// false by OnChanged when a funnel series arrives.
        /// </summary>
        private bool _vertical;
        /// <summary>
        /// True between BeginInit and EndInit, so axis and series checks are skipped while the
        /// object is built; NonSerialized means an instance restored by binary serialization starts
        /// with the checks on.
        /// </summary>
        [NonSerialized]
        private bool _initializing;
#endregion

#region public interface
        /// <summary>
        /// Initializes a new instance of the YPlotArea class.
        /// </summary>
        public YPlotArea()
            : base()
        {
            _xAxis = new IndexAxis();
            _yAxes = new ValueAxisCollection();
            // The collection starts with one value axis, and the axis kind is set on both the
            // collection and that first axis.
            _yAxes.Add(new ValueAxis());
            _zAxis = new IndexAxis();
            _xAxis.AxisInfoType = AxisInfo.AxisType.X;
            _zAxis.AxisInfoType = AxisInfo.AxisType.Z;
            _yAxes.AxisInfoType = AxisInfo.AxisType.Y;
            _yAxes[0].AxisInfoType = AxisInfo.AxisType.Y;

            // Each wall is built with the same constructor argument, and only Changed is used from
            // them here.
            this._sideWall = new Wall(true);
            this._bottomWall = new Wall(true);
            this._backWall = new Wall(true);
            this._vertical = DEFAULT_VERTICAL;

            // These subscriptions connect every part to the validation handlers and to OnChanged;
            // a replaced part must be unhooked and its successor hooked in the same way.
            _xAxis.Changed += new EventHandler(this._xAxisChanged);
            _yAxes.Changed += new EventHandler(this._yAxesChanged);
            _yAxes.ItemsChanged +=new EventHandler(this._yAxesSeriesChanged);
            // ItemInternalChanged carries the affected axis, which the funnel check reads for its
            // auto-range settings.
            _yAxes.ItemInternalChanged +=new ValueChangedHandler(_yAxesSeriesTypeChanged);
            _zAxis.Changed += new EventHandler(this._zAxisChanged);
            _sideWall.Changed += new EventHandler(this._sideWallChanged);
            _bottomWall.Changed += new EventHandler(this._bottomWallChanged);
            _backWall.Changed += new EventHandler(this._backWallChanged);
        }

        /// <summary>
        /// Rejects a change to a series' AxisId, reported through the Y axis collection as a
        /// NamedPropertyEventArgs, while IsFirstSeriesOfKind reports true; other notifications pass
        /// without effect.
        /// </summary>
        void _yAxesSeriesChanged(object sender, EventArgs e)
        {
            NamedPropertyEventArgs pe = e as NamedPropertyEventArgs;
            if(pe != null)
            {
                if(pe.PropertyName.Equals("AxisId"))
                {
                    if(IsFirstSeriesOfKind())
                    {
                        throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisIdCannotBeChangedKey));
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the YPlotArea class.
        /// by extend Plotarea
        /// </summary>
        public YPlotArea(YPlotArea plotArea)
            : base(plotArea)
        {
            // The null check runs after base(plotArea) has already been called with the same
            // argument.
            if (plotArea == null)
            {
                throw new ArgumentNullException("plotArea");
            }

            // New axis and wall objects are built from the source's, so the handlers below attach
            // to this instance's own parts and not to the source's.
            _xAxis = new IndexAxis(plotArea._xAxis);
            _yAxes = new ValueAxisCollection(plotArea._yAxes);
            _zAxis = new IndexAxis(plotArea._zAxis);

            this._sideWall = new Wall(plotArea._sideWall);
            this._bottomWall = new Wall(plotArea._bottomWall);
            this._backWall = new Wall(plotArea._backWall);
            this._vertical = plotArea._vertical;

            // These subscriptions mirror the parameterless constructor for the parts built here.
            _xAxis.Changed += new EventHandler(this._xAxisChanged);
            _yAxes.Changed += new EventHandler(this._yAxesChanged);
            _yAxes.ItemsChanged += new EventHandler(this._yAxesSeriesChanged);
            _zAxis.Changed += new EventHandler(this._zAxisChanged);
            _sideWall.Changed += new EventHandler(this._sideWallChanged);
            _bottomWall.Changed += new EventHandler(this._bottomWallChanged);
            _backWall.Changed += new EventHandler(this._backWallChanged);
        }

        /// <summary>
        /// Creates a new YPlotArea instance that is a copy of the current instance.
        /// </summary>
        /// <returns>A YPlotArea instance that is a copy of the current instance.</returns>
        public object Clone()
        {
            return new YPlotArea(this);
        }

        /// <summary>
        /// Gets or sets the X-IndexAxis that defines an origin and a range of the X-coordinate axis.
        /// </summary>
        [ResourceKey("XAxis")]
        public IndexAxis XAxis
        {
            get
            {
                return _xAxis;
            }
            set
            {
                if (_xAxis != value)
                {
                    // The replacement is validated first, so a rejected axis leaves the old one in
                    // place; the old axis is unhooked before the swap so its later changes no
                    // longer reach this plot area.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    //-----------------------------
                    this.OnXAxisChangedMOTS(value);
                    //-----------------------------
                    _xAxis.Changed -= new EventHandler(this._xAxisChanged);
                    // The assigned axis is retyped as the X axis, whatever kind it had before.
                    _xAxis = value;
                    this._xAxis.AxisInfoType = AxisInfo.AxisType.X;
                    _xAxis.Changed += new EventHandler(this._xAxisChanged);
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y-ValueAxis that defines an origin and a range of the Y-coordinate axis.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [ResourceKey("YAxes")]
        public ValueAxisCollection YAxes
        {
            get
            {
                return _yAxes;
            }
        }

        /// <summary>
        /// Gets or sets the Z-IndexAxis that defines an origin and a range of the Z-coordinate axis.
        /// </summary>
        [ResourceKey("ZAxis")]
        public IndexAxis ZAxis
        {
            get
            {
                return _zAxis;
            }
            set
            {
                if (_zAxis != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    // Only Far or Near is accepted for the Z axis location, checked before the old
                    // axis is unhooked so a rejection changes nothing.
                    if (value.Location != AxisLocation.Far && value.Location != AxisLocation.Near)
                    {
                        throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ZAxisCrossingKey));
                    }
                    //-----------------------------
                    _zAxis.Changed -= new EventHandler(this._zAxisChanged);
                    // As with XAxis, the old axis was unhooked above and the new one is retyped
                    // and hooked here.
                    _zAxis = value;
                    this._zAxis.AxisInfoType = AxisInfo.AxisType.Z;
                    _zAxis.Changed += new EventHandler(this._zAxisChanged);
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Applies the same X axis rules as OnSeriesAdded to a candidate axis: location Near or
        /// Origin, type Text or Automatic, TickBetween on, and both auto-range flags on. It checks
        /// only while IsFirstSeriesOfKind reports true and does nothing during initialization;
        /// Reverse is not checked here.
        /// </summary>
        private void OnXAxisChangedMOTS(IndexAxis value)
        {
            if (this._initializing == true) { return; }

            if (IsFirstSeriesOfKind())
            {
                if (value.Location != AxisLocation.Near && value.Location != AxisLocation.Origin)
                {
                    throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisLocationNearKey));
                }
                if (value.AxisType != IndexAxisType.Text && value.AxisType != IndexAxisType.Automatic)
                {
                    throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisAxisTypeDifferenceTextKey));
                }
                if (!value.TickBetween)
                {
                    throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisTickBetweenTrueKey));
                }
                if (!value.AutoMaximum)
                {
                    throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisAutoMaximumTrueKey));
                }
                if (!value.AutoMinimum)
                {
                    throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisAutoMinimumTrueKey));
                }
            }  
        }

        /// <summary>
        /// Validation runs only for series that implement IChartDataHost; base.OnSeriesAdded has
        /// already run when a check throws.
        /// </summary>
        internal override void OnSeriesAdded(Series series)
        {
            if (this._initializing == true) { return; }

            base.OnSeriesAdded(series);

            if (series is IChartDataHost)
            {
                if (_xAxis != null)
                {
                    // X axis rules for data-host series: Near or Origin location, Text or
                    // Automatic type, TickBetween on and automatic minimum and maximum.
                    if (_xAxis.Location != AxisLocation.Near && _xAxis.Location != AxisLocation.Origin)
                    {
                        throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisLocationNearKey));
                    }
                    if (_xAxis.AxisType != IndexAxisType.Text && _xAxis.AxisType != IndexAxisType.Automatic)
                    {
                        throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisAxisTypeDifferenceTextKey));
                    }
                    if (!_xAxis.TickBetween)
                    {
                        throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisTickBetweenTrueKey));
                    }
                    if (!_xAxis.AutoMaximum)
                    {
                        throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisAutoMaximumTrueKey));
                    }
                    if (!_xAxis.AutoMinimum)
                    {
                        throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisAutoMinimumTrueKey));
                    }
                    // Funnel series need a reversed X axis; every other data-host series needs it
                    // not reversed.
                    if (series is FunnelSeries)
                    {
                        if (!_xAxis.Reverse)
                        {
                            throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisReverseFalseKey));
                        }
                    }
                    else
                    {
                        if (_xAxis.Reverse)
                        {
                            throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisReverseTrueKey));
                        }
                    }
                }
                if (_yAxes != null)
                {
                    // Collects the ids of all Y axes so that each series' YAxisId can be checked
                    // against them.
                    List<int> axes = new List<int>();
					foreach (ValueAxis va in _yAxes)
                    {
                        axes.Add(va.AxisId);
                    }

                    string msg = DefaultResources.ResourceManager.GetString(Axis.YAxisIdNotExistedKey);
                    if (series is ParetoSeries)
                    {
                        ParetoSeries py = series as ParetoSeries;
                        string noaxes = "";
                        // Both Pareto parts are checked before throwing, so the message lists
                        // every missing id: a bar on axis 2 and a line on axis 3, with neither
                        // present, report "2,3".
                        if (!axes.Contains(py.Bar.YAxisId))
                        {
                            noaxes = py.Bar.YAxisId.ToString();
                        }
                        if (!axes.Contains(py.ParetoLine.YAxisId))
                        {
                            noaxes += (noaxes.Length > 0 ? "," : "") + py.ParetoLine.YAxisId.ToString();
                        }
                        if (noaxes.Length > 0)
                        {
                            throw new NotSupportedException(string.Format(msg, noaxes));
                        }
                    }
                    else if (series is HistogramSeries)
                    {
                        HistogramSeries hs = series as HistogramSeries;
                        if (!axes.Contains(hs.Bar.YAxisId))
                        {
                            throw new NotSupportedException(string.Format(msg, hs.Bar.YAxisId));
                        }
                    }
                    else if (series is ClusteredBoxWhiskerSeries)
                    {
                        ClusteredBoxWhiskerSeries hs = series as ClusteredBoxWhiskerSeries;
                        if (!axes.Contains(hs.YAxisId))
                        {
                            throw new NotSupportedException(string.Format(msg, hs.YAxisId));
                        }
						// A clustered box-whisker series is checked for its own id and then for
						// each inner series, stopping at the first missing one.
						foreach (BoxWhiskerSeries bs in hs.Series)
                        {
                            if (!axes.Contains(bs.YAxisId))
                            {
                                throw new NotSupportedException(string.Format(msg, bs.YAxisId));
                            }
                        }
                    }
                    else if (series is YSeries && series is ICategorySeriesData)
                    {
                        YSeries ys = series as YSeries;
                        if (!axes.Contains(ys.YAxisId))
                        {
                            throw new NotSupportedException(string.Format(msg, ys.YAxisId));
                        }
                    }

					// Every Y axis is checked, not only those the series uses.
					foreach (ValueAxis ya in _yAxes)
                    {
                        if (series is ParetoSeries)
                        {
                            ParetoSeries py = series as ParetoSeries;
                            int bar = py.Bar.YAxisId;
                            int pl = py.ParetoLine.YAxisId;
                            // The bar and the Pareto line must be on different axes.
                            if (bar == pl)
                            {
                                throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ParetoYAxisIdCannotBeDuplicatedKey));
                            }
                            int axisId = ya.AxisId;
                            // For Pareto, the bar's axis must sit Near or Origin and the line's
                            // axis Far or Maximum; any other axis has no location rule.
                            if (axisId == bar)
                            {
                                if (ya.Location != AxisLocation.Near && ya.Location != AxisLocation.Origin)
                                {
                                    throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisLocationNearKey));
                                }
                            }
                            else if (axisId == pl)
                            {
                                if (ya.Location != AxisLocation.Far && ya.Location != AxisLocation.Maximum)
                                {
                                    throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisLocationFarKey));
                                }
                            }
                        }
                        else
                        {
                            if (ya.Location != AxisLocation.Near && ya.Location != AxisLocation.Origin)
                            {
                                throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisLocationNearKey));
                            }
                        }
                        // Every Y axis, for any data-host series, must use BetweenTicks and be
                        // neither reversed nor logarithmic.
                        if (ya.Position != AxisPosition.BetweenTicks)
                        {
                            throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisPositionBetweenTicksKey));
                        }
                        if (ya.Reverse)
                        {
                            throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisReverseFalseKey));
                        }
                        if (ya.Logarithmic)
                        {
                            throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisLogarithmicFalseKey));
                        }
                    }
                }
                bool isFunnel = series is FunnelSeries;
                // Funnel series require Vertical false and all other data-host series require
                // true; this is the same rule the Vertical setter applies.
                if (!_vertical && !isFunnel)
                {
                    throw new NotSupportedException(DefaultResources.ResourceManager.GetString(VerticalDifferenceTrueKey));
                }
                if (_vertical && isFunnel)
                {
                    throw new NotSupportedException(DefaultResources.ResourceManager.GetString(VerticalDifferenceFalseKey));
                }
            }
        }

        /// <summary>
        /// Gets or sets the side wall.
        /// </summary>
        [ResourceKey("SideWall")]
        public Wall SideWall
        {
            get
            {
                return _sideWall;
            }
            set
            {
                // Each wall setter rejects null, moves the Changed handler from the old wall to
                // the new one, and then raises OnChanged.
                if (_sideWall != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    _sideWall.Changed -= new EventHandler(this._sideWallChanged);
                    _sideWall = value;
                    _sideWall.Changed += new EventHandler(this._sideWallChanged);
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the bottom wall.
        /// </summary>
        [ResourceKey("BottomWall")]
        public Wall BottomWall
        {
            get
            {
                return _bottomWall;
            }
            set
            {
                if (_bottomWall != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    _bottomWall.Changed -= new EventHandler(this._bottomWallChanged);
                    _bottomWall = value;
                    _bottomWall.Changed += new EventHandler(this._bottomWallChanged);
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the back wall.
        /// </summary>
        [ResourceKey("BackWall")]
        public Wall BackWall
        {
            get
            {
                return _backWall;
            }
            set
            {
                if (_backWall != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    _backWall.Changed -= new EventHandler(this._backWallChanged);
                    _backWall = value;
                    _backWall.Changed += new EventHandler(this._backWallChanged);
                    OnChanged(EventArgs.Empty);
                }
            }
        }

		/// <summary>
		/// Gets or sets value that indicates vertical to a value axis or a index axis.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[ResourceKey("YPlotArea_Vertical")]
		[DefaultValue(DEFAULT_VERTICAL)]
		[ReadOnly(false)]
		public bool Vertical
		{
			get
			{
				return _vertical;
			}
			set
			{
				if (_vertical != value)
				{
					// Only the first series decides the rule, and only if it is a data-host
					// series; with no series any value is accepted.
					if (this.Series.Count > 0 && this.Series[0] is IChartDataHost)
					{
						bool isFunnel = this.Series[0] is FunnelSeries;
						if (!value && !isFunnel)
						{
							throw new NotSupportedException(DefaultResources.ResourceManager.GetString(VerticalDifferenceTrueKey));
						}
						if (value && isFunnel)
						{
							throw new NotSupportedException(DefaultResources.ResourceManager.GetString(VerticalDifferenceFalseKey));
						}
					}
					_vertical = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

#endregion
#region event handler
		/// <summary>
		/// While IsFirstSeriesOfKind reports true, a forbidden X axis property value is set back to
		/// an allowed one before the exception is thrown, so the axis is not left in a rejected
		/// state. Allowed changes, and all changes when the check does not apply, end in OnChanged.
		/// </summary>
		private void _xAxisChanged(object sender, EventArgs e)
		{
			if (this._initializing == true) return;

			if (IsFirstSeriesOfKind())
			{
				PropertyChangedEventArgs eArgs = e as PropertyChangedEventArgs;
				if (eArgs != null)
				{
					#region Location
					if (eArgs.PropertyName == "Location")
					{
						if (_xAxis.Location != AxisLocation.Near && _xAxis.Location != AxisLocation.Origin)
						{
							// Location falls back to Near, one of the two allowed values.
							_xAxis.Location = AxisLocation.Near;
							throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisLocationNearKey));
						}
					}
					#endregion
					#region AxisType
					else if (eArgs.PropertyName == "AxisType")
					{
						if (_xAxis.AxisType != IndexAxisType.Text && _xAxis.AxisType != IndexAxisType.Automatic)
						{
							_xAxis.AxisType = IndexAxisType.Text;
							throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisAxisTypeDifferenceTextKey));
						}
					}
					#endregion
					#region TickBetween
					else if (eArgs.PropertyName == "TickBetween")
					{
						if (!_xAxis.TickBetween)
						{
							_xAxis.TickBetween = true;
							throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisTickBetweenTrueKey));
						}
					}
					#endregion
					#region AutoMinimum
					else if (eArgs.PropertyName == "AutoMinimum")
					{
						if (!_xAxis.AutoMinimum)
						{
							_xAxis.AutoMinimum = true;
							throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisAutoMinimumTrueKey));
						}
					}
					#endregion
					#region AutoMaximum
					else if (eArgs.PropertyName == "AutoMaximum")
					{
						if (!_xAxis.AutoMaximum)
						{
							_xAxis.AutoMaximum = true;
							throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisAutoMaximumTrueKey));
						}
					}
					#endregion
					#region Reverse
					else if (eArgs.PropertyName == "Reverse")
					{
						// As in OnSeriesAdded, a funnel first series needs Reverse on, and any
						// other needs it off.
						if (Series[0] is FunnelSeries)
						{
							if (!_xAxis.Reverse)
							{
								_xAxis.Reverse = true;
								throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisReverseFalseKey));
							}
						}
						else
						{
							if (_xAxis.Reverse)
							{
								_xAxis.Reverse = false;
								throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.XAxisReverseTrueKey));
							}
						}
					}
					#endregion
				}
			}
			OnChanged(EventArgs.Empty);
		}
		
		/// <summary>
		/// Checks only changes whose sender is a single ValueAxis; other senders and event types go
		/// straight to OnChanged.
		/// </summary>
		private void _yAxesChanged(object sender, EventArgs e)
		{
			if (this._initializing == true) return;

			if (IsFirstSeriesOfKind())
			{
				ValueAxis va = sender as ValueAxis;
				if (va != null)
				{
					PropertyChangedEventArgs pe = e as PropertyChangedEventArgs;
					if (pe != null)
					{
						#region Location
						if (pe.PropertyName == "Location")
						{
							// With a Pareto first series, the bar's axis is reset to Near and the
							// line's axis to Far; axes used by neither keep any location.
							if (Series[0] is ParetoSeries)
							{
								ParetoSeries ps = Series[0] as ParetoSeries;
								int bar = ps.Bar.YAxisId;
								int pl = ps.ParetoLine.YAxisId;
								int axisId = va.AxisId;
								if (axisId == bar)
								{
									if (va.Location != AxisLocation.Near && va.Location != AxisLocation.Origin)
									{
										va.Location = AxisLocation.Near;
										throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisLocationNearKey));
									}
								}
								else if (axisId == pl)
								{
									if (va.Location != AxisLocation.Far && va.Location != AxisLocation.Maximum)
									{
										va.Location = AxisLocation.Far;
										throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisLocationFarKey));
									}
								}
							}
							else
							{
								if (va.Location != AxisLocation.Near && va.Location != AxisLocation.Origin)
								{
									va.Location = AxisLocation.Near;
									throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisLocationNearKey));
								}
							}
						}
						#endregion
						#region Position
						else if (pe.PropertyName == "Position")
						{
							if (va.Position != AxisPosition.BetweenTicks)
							{
								va.Position = AxisPosition.BetweenTicks;
								throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisPositionBetweenTicksKey));
							}
						}
						#endregion
						#region Reverse
						else if (pe.PropertyName == "Reverse")
						{
							if (va.Reverse)
							{
								va.Reverse = false;
								throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisReverseFalseKey));
							}
						}
						#endregion
						#region Logarithmic
						else if (pe.PropertyName == "Logarithmic")
						{
							if (va.Logarithmic)
							{
								va.Logarithmic = false;
								throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisLogarithmicFalseKey));
							}
						}
						#endregion
						#region AutoMinimum
						else if (pe.PropertyName == "AutoMinimum")
						{
							// The auto-range rules for Y axes apply only when the first series is
							// a funnel.
							if (Series[0] is FunnelSeries)
							{
								if (!va.AutoMinimum)
								{
									va.AutoMinimum = true;
									throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisAutoMinimumTrueKey));
								}
							}
						}
						#endregion
						#region AutoMaximum
						else if (pe.PropertyName == "AutoMaximum")
						{
							if (Series[0] is FunnelSeries)
							{
								if (!va.AutoMaximum)
								{
									va.AutoMaximum = true;
									throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisAutoMaximumTrueKey));
								}
							}
						}
						#endregion
					}
				}
			}
			OnChanged(EventArgs.Empty);
        }

		/// <summary>
		/// When the first series is a funnel, the axis named in the event must keep automatic
		/// minimum and maximum. Unlike the property handlers, nothing is reset before the throw and
		/// OnChanged is not raised.
		/// </summary>
		private void _yAxesSeriesTypeChanged(object sender, ValueAxisEventArgs e)
		{
            if (this._initializing == true) { return; }

			if (IsFirstSeriesOfKind())
			{
				if (Series[0] is FunnelSeries)
				{
					if (!e.Axis.AutoMinimum)
					{
						throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisAutoMinimumTrueKey));
					}
					if (!e.Axis.AutoMaximum)
					{
						throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.YAxisAutoMaximumTrueKey));
					}
				}
			}
		}

		/// <summary>
		/// The location and type rules apply whatever series are present; only the Reverse rule
		/// depends on IsFirstSeriesOfKind.
		/// </summary>
		private void _zAxisChanged(object sender, EventArgs e)
		{
            if (this._initializing == true) { return; }

			PropertyChangedEventArgs eArgs = e as PropertyChangedEventArgs;
			if (eArgs != null)
			{
				if (eArgs.PropertyName == "Location")
				{
					if (ZAxis.Location != AxisLocation.Far && ZAxis.Location != AxisLocation.Near)
					{
						ZAxis.Location = AxisLocation.Near;
						throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ZAxisCrossingKey));
					}
				}
				else if (eArgs.PropertyName == "AxisType")
				{
					// Unlike the X axis, the Z axis accepts only Text, not Automatic.
					if (ZAxis.AxisType != IndexAxisType.Text)
					{
						ZAxis.AxisType = IndexAxisType.Text;
						throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ZAxisCrossingKey));
					}
				}
				else if (eArgs.PropertyName == "Reverse")
				{
					if (ZAxis.Reverse && IsFirstSeriesOfKind())
					{
						ZAxis.Reverse = false;
						throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ZAxisReverseFalseKey));
					}
				}
			}
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// The wall handlers only forward the change; walls have no validation rules.
		/// </summary>
		private void _sideWallChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		private void _bottomWallChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		private void _backWallChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}
#endregion
#region ISerializableX メンバ
		public override XmlSchema GetSchema()
		{
			return null;
		}

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily"
            , Justification = "[Sync with MOTS for VSTS #44960] Cast here is NOT unnecessary.")]
        public override void ReadXml(XmlReader reader)
        {
            // A missing attribute gives null, and Convert.ToBoolean turns null into false.
            this._vertical = Convert.ToBoolean(reader.GetAttribute("Vertical"));

            // Child elements are recognized by name, so their order in the XML does not matter;
            // the loop ends at the closing YPlotArea tag.
            while (reader.Read())
            {
                if (reader.Name == "XAxis")
                {
                    // Moves past the XAxis wrapper so the axis reads its own content; the Read
                    // after it steps past the wrapper's end.
                    reader.ReadStartElement();

                    // A fresh axis replaces the current one and gets its kind and Changed handler;
                    // the same pattern repeats for each part below.
                    this._xAxis = new IndexAxis();
                    this._xAxis.AxisInfoType = AxisInfo.AxisType.X;
                    ((IXmlSerializable)this._xAxis).ReadXml(reader);
                    this._xAxis.Changed += new EventHandler(this._xAxisChanged);
                    reader.Read();
                }

                else if (reader.Name == "YAxes")
                {
                    reader.ReadStartElement();
                    this._yAxes = new ValueAxisCollection();
                    this._yAxes.AxisInfoType = AxisInfo.AxisType.Y;
                    ((IXmlSerializable)this._yAxes).ReadXml(reader);
                    this._yAxes.Changed += new EventHandler(this._yAxesChanged);
                    // After reading, the Y axis collection gets the Changed and ItemsChanged
                    // handlers.
                    this._yAxes.ItemsChanged += new EventHandler(this._yAxesSeriesChanged);
                    reader.Read();
                }

                else if (reader.Name == "ZAxis")
                {
                    reader.ReadStartElement();
                    this._zAxis = new IndexAxis();
                    this._zAxis.AxisInfoType = AxisInfo.AxisType.Z;
                    ((IXmlSerializable)this._zAxis).ReadXml(reader);
                    this._zAxis.Changed += new EventHandler(this._zAxisChanged);
                    reader.Read();
                }

                else if (reader.Name == "BottomWall")
                {
                    reader.ReadStartElement();
                    this._bottomWall = new Wall();
                    ((IXmlSerializable)this._bottomWall).ReadXml(reader);
                    this._bottomWall.Changed += new EventHandler(this._bottomWallChanged);
                    reader.Read();
                }

                else if (reader.Name == "BackWall")
                {
                    reader.ReadStartElement();
                    this._backWall = new Wall();
                    ((IXmlSerializable)this._backWall).ReadXml(reader);
                    this._backWall.Changed += new EventHandler(this._backWallChanged);
                    reader.Read();
                }

                else if (reader.Name == "SideWall")
                {
                    reader.ReadStartElement();
                    this._sideWall = new Wall();
                    ((IXmlSerializable)this._sideWall).ReadXml(reader);
                    this._sideWall.Changed += new EventHandler(this._sideWallChanged);
                    reader.Read();
                }

                else if (reader.Name == "PlotArea")
                {
                    // The base class reads its own PlotArea element from where the reader stands.
                    base.ReadXml(reader);
                }

                else if (reader.Name == "YPlotArea"
                    && reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Writes the current object to the specified writer.
        /// </summary>
        /// <param name="writer">a instance of XmlWriter.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public override void WriteXml(XmlWriter writer)
        {
            // *** element:YPlotArea ***
            writer.WriteStartElement("YPlotArea");
            // bool.ToString writes True or False, which Convert.ToBoolean in ReadXml reads back.
            writer.WriteAttributeString("Vertical", this._vertical.ToString());

            // *** XAxis ***
            writer.WriteStartElement("XAxis");
            ((IXmlSerializable)this._xAxis).WriteXml(writer);
            // Each part sits in its own wrapper element, matching the names ReadXml looks for.
            writer.WriteEndElement();

            // *** YAxes ***
            writer.WriteStartElement("YAxes");
            ((IXmlSerializable)this._yAxes).WriteXml(writer);
            writer.WriteEndElement();

            // *** ZAxis ***
            writer.WriteStartElement("ZAxis");
            ((IXmlSerializable)this._zAxis).WriteXml(writer);
            writer.WriteEndElement();

            // *** BottomWall ***
            writer.WriteStartElement("BottomWall");
            ((IXmlSerializable)this._bottomWall).WriteXml(writer);
            writer.WriteEndElement();

            // *** BackWall ***
            writer.WriteStartElement("BackWall");
            ((IXmlSerializable)this._backWall).WriteXml(writer);
            writer.WriteEndElement();

            // *** SideWall ***
            writer.WriteStartElement("SideWall");
            ((IXmlSerializable)this._sideWall).WriteXml(writer);
            writer.WriteEndElement();

            // *** PlotArea ***
            base.WriteXml(writer);

            // Closes YPlotArea after the base content, which gives ReadXml its stop condition.
            writer.WriteEndElement();
        }
#endregion

        #region change notification

        /// <summary>
        /// Executes a change handler and starts to notify of a change event.
        /// </summary>
        /// <param name="e">
        /// A default value of <code>EventArgs.Empty</code> to use EventArgs or 
        /// an instance of the <code>SeriesChangedEventArgs</code> to use event args including 
        /// the changed series.
        /// </param>
		protected override void OnChanged(EventArgs e)
		{
            // Only series-change notifications trigger adjustments here, and they are skipped
            // during initialization; every other event goes straight to the base.
            if (e is SeriesChangedEventArgs)
            {
                if (this._initializing)
                {
                    return;
                }

                SeriesChangedEventArgs cpe = e as SeriesChangedEventArgs;
                YPlotArea yPlot = this;
                if (cpe.Series is ParetoSeries)
                {
                    ParetoSeries ps = cpe.Series as ParetoSeries;
                    // With a single Pareto series whose bar and line share an axis, the line is
                    // moved to a secondary axis: an existing Far or Maximum axis with DisplayUnits
                    // 0.01, looked for only when there are at least two Y axes, or else a new one.
                    if (yPlot.Series.Count == 1)
                    {
                        if (ps.ParetoLine.YAxisId == ps.Bar.YAxisId)
                        {
                            int foundIdx = -1;
                            if (this.YAxes.Count >= 2)
                            {
                                for (int i = 0; i < this.YAxes.Count; i++)
                                {
                                    if (this.YAxes[i].Location == AxisLocation.Far || this.YAxes[i].Location == AxisLocation.Maximum)
                                    {
                                        if (this.YAxes[i].DisplayUnits == 0.01)
                                        {
                                            foundIdx = i;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (foundIdx == -1)
                            {
                                ValueAxis axis = new ValueAxis();
                                axis.DisplayUnits = 0.01;
                                axis.Location = AxisLocation.Far;
                                axis.AutoMaximum = false;
                                axis.AutoMinimum = false;
                                // The new axis id is the current axis count: with one axis, id 0,
                                // the new axis gets id 1.
                                axis.AxisId = yPlot.YAxes.Count;
                                yPlot.YAxes.Add(axis);
                                ps.ParetoLine.YAxisId = axis.AxisId;
                            }
                            else
                            {
                                ps.ParetoLine.YAxisId = this.YAxes[foundIdx].AxisId;
                            }
                        }
                    }
                    else
                    {
                        // With several series, a Pareto line takes the line axis of the first
                        // series, provided that series is a Pareto.
                        if (yPlot.Series[0] is ParetoSeries)
                        {
                            ps.ParetoLine.YAxisId = (yPlot.Series[0] as ParetoSeries).ParetoLine.YAxisId;
                        }
                    }
                }
                else if (cpe.Series is FunnelSeries)
                {
                    // A funnel series switches the area to horizontal, reverses the X axis and
                    // hides labels, grids and rulers on all Y axes; setting Vertical here is still
                    // checked against Series[0] by its setter.
                    this.Vertical = false;
                    this.XAxis.Reverse = true;
                    for (int i = 0; i < yPlot.YAxes.Count; i++)
                    {
                        yPlot.YAxes[i].LabelVisible = false;
                        yPlot.YAxes[i].MajorGridVisible = false;
                        yPlot.YAxes[i].MinorGridVisible = false;
                        yPlot.YAxes[i].RulerVisible = false;
                    }
                }
            }
            // Every change, adjusted or not, reaches the base notification.
            base.OnChanged(e);
		}
        #region ISupportInitialize メンバ

        /// <summary>
        /// Indicates that an object has been fully initialized.
        /// </summary>
        /// <exclude/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        void ISupportInitialize.BeginInit()
        {
            // Turns off the axis and series checks until EndInit.
            this._initializing = true;
        }

        /// <summary>
        /// Indicates that an object has been fully initialized.
        /// </summary>
        /// <exclude/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        void ISupportInitialize.EndInit()
        {
            // Only clears the flag; settings made during initialization are not checked again
            // here.
            this._initializing = false;
        }
        #endregion

        #endregion
    }

}
