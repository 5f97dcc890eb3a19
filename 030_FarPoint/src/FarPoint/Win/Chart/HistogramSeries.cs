/*
 * Turns a list of raw numbers, or category names with their values, into histogram bins and shows
 * them through a single HistogramBar kept as the first entry of the series collection. Inputs live
 * in Values and CategoryNames; they are filtered into store_r, summarized (mean, standard
 * deviation, min, max), split into bins by CalculateBins, counted by UpdateBinCounts, and then
 * bound to the bar by BindBarDataSources. The work is lazy: change handlers only set the dirty
 * flags isNeedRePrepair, isLiteNeedRePrepair, isOriginalDataPrepared and isBinsInfoInited, and
 * EnsureCalculated redoes the needed steps when Count, BinOption or Bar is read. binApperances and
 * CalculatedValues are parallel lists, one bin description and one count per index. The bar's own
 * data is guarded: it may only change while isSettingDataSourceInternal is true.
 */
namespace FarPoint.Win.Chart
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Xml.Schema;
	
	/// <summary>
	/// <para>Represents the Histogram series</para>
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GenericTypeConverter<HistogramSeries>))]
	public class HistogramSeries : YSeries, IMixSeries, ICloneable , IXmlSerializable, ICategorySeriesData, IChartDataHost, ISerializable
	{
		/// <summary>
		/// Returns the bin options without calling EnsureCalculated, unlike the public BinOption
		/// getter, so reading it never starts a recalculation.
		/// </summary>
		internal BinOption binOptionInternal
		{
			get
			{
				return this.m_binOption;
			}
		}
		/// <summary>
		/// When true, EnsureCalculated returns at once and the bins and bar data stay as they are.
		/// </summary>
		bool ignorePrepairGroupedData;

		public HistogramSeries()
		{
			// The bar is added before ListChanged is subscribed below, so adding it does not run
			// m_GroupSeries_ListChanged and clear isBinsInfoInited.
			m_series = new SeriesCollection();
            m_values = new DoubleCollection();
            binApperances = new List<BinApperance>();
			CalculatedValues = new DoubleCollection();
			m_binOption = new BinOption(this);
			categoryData = new EnhanceStringCollection(ScrollMode.Manual);
			HistogramBar bar = new HistogramBar();
			// Any change to the bar's values or category names outside BindBarDataSources throws,
			// so the bar can only show the counts calculated here.
			bar.Values.Changed += new System.EventHandler(barValueSeries_Changed);
			bar.CategoryNames.Changed += new System.EventHandler(barCategoryNamesSeries_Changed);
			bar.ErrorBarsChanged += new EventHandler(m_BarCountChanged);
			m_series.Add(bar);
			m_values.Changed += new System.EventHandler(this.HistogramValueSeries_Changed);
			base.CategoryNames.Changed += new System.EventHandler(this.m_PieCategoryNames_Changed);
			m_series.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.m_GroupSeries_ListChanged);
			m_binOption.Changed += new System.EventHandler(this.m_BinOptionChanged);
		}

		internal override int ErrorBarCapacity
		{
			get{return 0;}
		}

		void m_BarCountChanged(object sender, System.EventArgs e)
		{
			// Passes the bar's error-bar change notification on as this series' own.
			RaiseErrorBarsChanged(e);
		}

		private void barValueSeries_Changed(object sender, System.EventArgs e)
		{
			// BindBarDataSources sets isSettingDataSourceInternal around its own writes; every
			// other write to the bar's values ends here and throws.
			if(!this.isSettingDataSourceInternal)
				throw new NotSupportedException(DefaultResources.ResourceManager.GetString(HistogramDoesNotSupportDatasourceKey));
		}
		private void barCategoryNamesSeries_Changed(object sender, System.EventArgs e)
		{
			if(!this.isSettingDataSourceInternal)
				throw new NotSupportedException(DefaultResources.ResourceManager.GetString(HistogramDoesNotSupportDatasourceKey));
		}

		void m_PieCategoryNames_Changed(object sender, System.EventArgs e) 
		{
			// A category name change only asks for the plot data to be rebuilt; EnsureCalculated
			// then runs PrepairPlotData without recomputing the mean and deviation. Category names
			// matter mostly when BinType is 0, where bins are made per name.
			this.isOriginalDataPrepared = true;

			OnChanged(EventArgs.Empty);
		}

		private void m_BinOptionChanged(object sender, System.EventArgs e) 
		{
			// Forces both PrepairOriginalData and PrepairPlotData on the next EnsureCalculated,
			// but isBinsInfoInited is left alone, so the mean, deviation and automatic thresholds
			// are kept.
			this.isLiteNeedRePrepair = true;
			OnChanged(EventArgs.Empty);
		}

		private void m_GroupSeries_ListChanged(object sender, ListChangedEventArgs e) 
		{
			if(!isSettingDataSourceInternal)
			{
				// Clearing this makes the next PrepairOriginalData recompute the statistics and
				// the automatic thresholds. Changes made while the bar is being bound are ignored.
				isBinsInfoInited = false;

				OnChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the changed notification and marks the data for recalculation when a list changes.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnChanged(EventArgs e) 
		{
			base.OnChanged (e);
            // Only list-change arguments mark a full re-prepare here; the handlers in this class
            // pass EventArgs.Empty and set their own flags before calling.
            if (!this.isNeedRePrepair && e is ListChangedEventArgs)
                this.isNeedRePrepair = true;
		}

		/// <summary>
		/// Creates a copy of the given histogram series.
		/// </summary>
		/// <param name="group"></param>
		public HistogramSeries(HistogramSeries group) : base(group)
		{
			// Copies the settings and inputs of the given series; the calculated bins are not
			// copied, so CalculatedValues and binApperances start empty and isNeedRePrepair, which
			// starts true, makes the first access rebuild them.
			this.m_series = new SeriesCollection(group.m_series);
			this.m_values = new DoubleCollection(group.m_values);
			categoryData = new EnhanceStringCollection(group.categoryData, ScrollMode.Manual);
			CalculatedValues = new DoubleCollection();
            binApperances = new List<BinApperance>();
			m_binOption = new BinOption(group.m_binOption,this);
			m_values.Changed += new System.EventHandler(this.HistogramValueSeries_Changed);
			base.CategoryNames.Changed += new System.EventHandler(this.m_PieCategoryNames_Changed);
			m_binOption.Changed+= new EventHandler(m_BinOptionChanged);
			this.m_series.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.m_GroupSeries_ListChanged);

			// The bar is taken from the copied collection, so the guard and forwarding handlers
			// are attached to the copy's bar, not to the source's bar.
			HistogramBar bar = this.internalBar;
			if(bar != null)
			{
				bar.ErrorBarsChanged +=new EventHandler(this.m_BarCountChanged);
				bar.Values.Changed +=new EventHandler(this.barValueSeries_Changed);
                bar.CategoryNames.Changed += new EventHandler(this.barCategoryNamesSeries_Changed);
			}
		}

		/// <summary>
		/// Creates a copy of this series.
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			// Uses the copy constructor, so the clone gets fresh handlers and recalculates its
			// bins on first use.
			return new HistogramSeries(this);
		}

		internal override void ValidateLabelTextDirection(TextDirection direction)
		{
			CheckLabelTextDirection(direction);
		}

		internal override void ValidateLabelRotationAngle(int angle)
		{
			base.CheckLabelRotationAngle(angle);
		}

		[Browsable(false)]
		[FpCategoryAttribute("Category_Data")]
		[ResourceKey("Count")]
		public override int Count 
		{
			get 
			{
				// Count is the number of bins, not the number of input values; for example five
				// values that fall into two bins give 2.
				EnsureCalculated ();
				if (CalculatedValues == null)
					return 0;
				return CalculatedValues.Count;
			}
		}

		[ResourceKey("BinOption")]
		public BinOption BinOption
		{
			get
			{
				// Calculating first makes BinCountValue and BinSizeValue, which CalculateBins
				// writes back, match the current data before the caller reads them.
				EnsureCalculated();
				return this.m_binOption;
			}
			set
			{
				// The handler is moved from the old options object to the new one so only the
				// current one can mark the series dirty; a null value is stored without a handler.
				if(m_binOption != value)
				{
					if(m_binOption != null)
						m_binOption.Changed -= new EventHandler(this.m_BinOptionChanged);
					m_binOption = value;
					if(m_binOption != null)
						m_binOption.Changed += new EventHandler(this.m_BinOptionChanged);
					isLiteNeedRePrepair = true;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// <para> Gets a Apperance collection, containing the category names.</para>
		/// </summary>
		[FpCategoryAttribute("Category_Data")]
		[ResourceKey("Series_CategoryNames")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new StringCollection CategoryNames 
		{
			get 
			{
				// Hides the base property only to change its designer attributes; it returns the
				// same collection the constructors subscribe to.
				return base.CategoryNames;
			}
		}

		/// <summary>
		/// <para>Gets the collection of category values.</para>
		/// </summary>
		[FpCategoryAttribute("Category_Data")]
		[ResourceKey("Series_Values")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DoubleCollection Values 
		{
			get 
			{
				// Raw input values; NaN entries are kept here but skipped when binning.
				return m_values;
			}
		}

		/// <summary>
		/// <para>Sets or gets a number representing the axis on which the value for this particular series is being plotted.</para>
		/// </summary>
		[Obsolete()]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int YAxisId 
		{
			get 
			{ 
				// Always 0; the setter is not overridden.
				return 0;
			}
		}

		/// <summary>
		/// <para>Gets the bar series that plots the bins.</para>
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ResourceKey("HistogramBar")]
		public HistogramBar Bar
		{
			get
			{
				// Calculating first makes sure the bar's data sources are bound to the current
				// bins before it is returned.
				EnsureCalculated();
				return this.internalBar;
			}
		}
		private HistogramBar internalBar
		{
			get
			{
				// Null when the collection is empty or when its first entry is not a HistogramBar.
				if(this.Series!=null && this.Series.Count > 0)
					return this.m_series[0] as HistogramBar;
				return null;
			}
		}

		/// <summary>
		/// Gets or sets a value specifying the width between bars. The GapWidth represents the overlap stored as a negative float data type.
		/// </summary>
		[FpCategoryAttribute("Category_Appearance")]
		[DefaultValue(0f)]
		[ResourceKey("GapWidth")]
		public float GapWidth
		{
			get
			{
				// Stored on the bar; with no bar the getter returns 0 and the setter does nothing.
				if(this.internalBar != null)
					return this.internalBar.GapWidth;
				return 0f;
			}
			set
			{
				if(this.internalBar != null)
					this.internalBar.GapWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the series name; the name is passed on to the bar series.
		/// </summary>
		public override string SeriesName
		{
			get
			{
				return base.SeriesName;
			}
			set
			{
				// The new name is copied to the bar only when it differs from the current one.
				if(base.SeriesName != value)
				{
					base.SeriesName = value;
					if(this.internalBar != null)
						this.internalBar.SeriesName = value;
				}
			}
		}
        
        #region IMixSeries

        [FpCategoryAttribute("Category_Data")]
        [ResourceKey("Series")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        internal SeriesCollection Series
        {
            get
            {
                return this.m_series;
            }
        }

        System.Collections.Generic.IList<Series> IMixSeries.Series
        {
            get
            {
                // Exposes the same collection as the internal Series property, whose first entry
                // is the bar.
                return this.m_series;
            }
        }

        #endregion

        internal void SetAxisIndex(int aa_)
		{
			// Stores the value and marks a full re-prepare only when it differs, so setting the
			// same value twice does not cause extra work.
			if(aa_!=this.m_seriesLengthLimit)
			{
				this.m_seriesLengthLimit=aa_;
				this.isNeedRePrepair = true;
			}
		}

		private SeriesCollection m_series;
		private DoubleCollection m_values;

		/// <summary>
		/// Starts true so the first EnsureCalculated builds everything; set by value and list
		/// changes and cleared at the end of PrepairOriginalData.
		/// </summary>
		bool isNeedRePrepair = true;
		/// <summary>
		/// Set by category name changes; asks only for PrepairPlotData and is cleared in its
		/// finally block.
		/// </summary>
		bool isOriginalDataPrepared = true;
		/// <summary>
		/// Set by bin option changes and resets; asks for both preparation steps but keeps the
		/// statistics.
		/// </summary>
		bool isLiteNeedRePrepair = true;
		private int m_seriesLengthLimit = -1;
		/// <summary>
		/// Indicates that the series is updating the data sources of its bar series.
		/// </summary>
		protected internal bool isSettingDataSourceInternal;
		/// <summary>
		/// True once the mean, deviation and automatic thresholds match the current values; value
		/// and series list changes clear it.
		/// </summary>
		bool isBinsInfoInited;
		internal bool IgnorePrepairData
		{
			get
			{
				return this.ignorePrepairGroupedData;
			}
			set
			{
				this.ignorePrepairGroupedData = value;
			}
		}

        /// <summary>
        /// One entry per bin, matched by index with CalculatedValues; it is bound to the bar's
        /// category names.
        /// </summary>
        internal IList<BinApperance> binApperances;
		/// <summary>
		/// The number of values that falls into each bin.
		/// </summary>
		protected internal DoubleCollection CalculatedValues;
		/// <summary>
		/// Sample standard deviation of store_r, set in PrepairOriginalData when there are at least
		/// two values.
		/// </summary>
		double stdDev;
		double yMean;
		/// <summary>
		/// Smallest and largest value in store_r, or, when BinType is 0, the smallest and largest
		/// category total.
		/// </summary>
		double pyMin;
		double pyMax;

		/// <summary>
		/// Automatic thresholds: mean plus and minus three standard deviations, rounded to whole
		/// numbers.
		/// </summary>
		double m_overflowValue; 
		double m_underFlowValue;
		BinOption m_binOption;
		/// <summary>
		/// Rounding digits used in GetPreBinCount so a tiny floating error does not make a range
		/// that is an exact multiple of the width one bin short.
		/// </summary>
		const int c_decimalPlaces = 15;
		/// <summary>
		/// Bin bounds are rounded to this many digits before they are stored.
		/// </summary>
		const int c_showPlace = 13;
		/// <summary>
		/// Copy of Values without NaN entries, rebuilt by RefreshCavalues; all statistics and
		/// counts are based on it.
		/// </summary>
		private DoubleCollection store_r;
        const int c_defaultSeriesLength = 1;
		const float c_defaultBinSize = 0f;

		/// <summary>
		/// Bin width used when there is one value or all values are equal, where the width rule
		/// would give zero.
		/// </summary>
		const double c_minBinSize = 5;

		internal static readonly string HistogramDoesNotSupportDatasourceKey = "Histogram_DoesNotSupportSettingDatasourceForSeries";
		internal static readonly string NotsupportedSeriesNameString = "Histogram_DoesNotSupportSettingSeriesName";

		void HistogramSeries_DataChanged(object sender, EventArgs e) 
		{
			OnChanged(EventArgs.Empty);
		}
        private void HistogramValueSeries_Changed(object sender, System.EventArgs e)
        {
            // A value change makes everything stale: the data, the statistics and the bins.
            this.isNeedRePrepair = true;
            isBinsInfoInited = false;
            OnChanged(EventArgs.Empty);
        }
		IDataSourceHolder ICategorySeriesData.CategoryNames
		{
			get
			{
				return this.CategoryNames;
			}
		}
		IDataSourceHolder ICategorySeriesData.Values
		{
			get
			{
				return this.m_values;
			}
		}
		BorderStyleKind ICategorySeriesData.ChartType
		{
			// Always returns BorderStyleKind.Single.
			get
			{
				return BorderStyleKind.Single;
			}
		}

		internal void EnsureCalculated () 
		{
			// Order matters: PrepairOriginalData refreshes store_r and the statistics that
			// CalculateBins uses. A full or lite change runs both steps; a category name change
			// alone runs only the plot step; with no flags set nothing is done.
			if(ignorePrepairGroupedData)
				return;

			if(this.isNeedRePrepair||isLiteNeedRePrepair) 
			{
				PrepairOriginalData();
				PrepairPlotData();
			}
			else
				if(this.isOriginalDataPrepared)
					PrepairPlotData();
		}

		/// <summary>
		/// Restores the automatically calculated overflow value.
		/// </summary>
		public void ResetOverFlowValue() 
		{
			// Turns automatic overflow back on and restores the last calculated value, which is
			// NaN if the last calculation had no values.
			this.m_binOption.AutoOverflowFlag = true;
			this.m_binOption.OverflowThreshold = m_overflowValue;
			isLiteNeedRePrepair = true;
			OnChanged(EventArgs.Empty);
		}
		/// <summary>
		/// Restores the automatically calculated underflow value.
		/// </summary>
		public void ResetUnderFlowValue() 
		{
			// Turns automatic underflow back on and restores the last calculated value, which is
			// NaN if the last calculation had no values.
			this.m_binOption.AutoUnderflowFlag = true;
			this.m_binOption.UnderflowThreshold = m_underFlowValue;
			isLiteNeedRePrepair = true;
			OnChanged(EventArgs.Empty);
		}

        #region CalcStdDev
        double GetStdDev()
        {
            // Sample standard deviation by the formula (n·Σx² − (Σx)²) / (n·(n − 1)). For 2, 4, 6:
            // n = 3, Σx = 12, Σx² = 56, (168 − 144) / 6 = 4, and the square root is 2. Math.Max
            // keeps a tiny negative rounding result from reaching Math.Sqrt; callers only call
            // this with two or more values, because n = 1 would divide by zero.
            double sum = 0;
            double sum_square = 0;
            double value_count = 0;
            for (int i = 0; i < store_r.Count; i++)
            {
                double value = store_r[i];
                //Count every values.
                sum += value;
                sum_square += value * value;
                value_count++;
            }
            
            return Math.Sqrt(Math.Max(0, (value_count * sum_square - sum * sum) / (value_count * (value_count - 1))));
        }

        double GetSampleSize()
        {
            return 1;
        }

        double GetGroupNumber()
        {
            return 1;
        }

        double GetPlotMean()
        {
            // Mean of store_r; with no values this is 0 divided by 0, which gives NaN.
            return GetSum() / GetValuesCount();
        }
        
        double GetSum()
        {
            double sum = 0;
            double count = 0;
            for (int i = 0; i < store_r.Count; i++)
            {
                sum += store_r[i];
                count++;
            }
            return sum;
        }

        int GetValuesCount()
        {
            // Counts only the values kept in store_r, so NaN inputs are not included.
            return store_r.Count;
        }

        double Get_PlotBinSize()
        {
            // One value, or all values equal, gives a range of zero, so a fixed width of 5 is
            // used.
            if (store_r.Count == 1 || pyMin == pyMax)
                return c_minBinSize;

            if (!double.IsNaN(stdDev))
            {
                // Automatic width is 3.5·stdDev / n^(1/3), rounded to about two significant
                // digits. For example stdDev = 2 and n = 8 give 3.5·2 / 2 = 3.5; log10(3.5) rounds
                // up to 1, so xPlace = 1 and the result stays 3.5.
                double binNumber = 3.5 * stdDev / Math.Pow(GetValuesCount(), 1d/3d);
                if (binNumber == 0)
                    return binNumber;
                
                int xPlace = 2 - Convert.ToInt32(Math.Ceiling(Math.Log10(binNumber)));
                
                // A width of 10 or more gives a negative xPlace, and Math.Round cannot take
                // negative digits, so the width is scaled down by powers of ten, rounded, and
                // scaled back. For example 123.45 gives xPlace = −1, then 12.345 rounds to 12,
                // which gives 120.
                if (xPlace >= 0)
                    return Math.Round(binNumber, xPlace);
                
                //if xPlace < 0.
                xPlace = Math.Abs(xPlace);
                double base_Binsize = binNumber / Math.Pow(10, xPlace);
                base_Binsize = Math.Round(base_Binsize, 0);
                return base_Binsize * Math.Pow(10, xPlace);
            }
            // A NaN deviation gives a NaN width; CalculateBins then builds no regular bins.
            return double.NaN;
        }
        #endregion

        #region InitBinInfo
        private void PrepairOriginalData()
        {
            // store_r is always rebuilt first, so the steps below see the current values without
            // NaN.
            this.RefreshCavalues();
            int count = GetValuesCount();
            if (count == 0)
            {
                // With no values the statistics become NaN and, unless BinType is 0, the automatic
                // thresholds and the derived bin count drop to 0; a bin count the user set in
                // BinCount mode is kept.
                stdDev = yMean = m_overflowValue = m_underFlowValue = double.NaN;
                if (this.m_binOption.BinType != 0)
                {
                    if (this.m_binOption.AutoOverFlow)
                        this.m_binOption.OverflowThreshold = 0;
                    if (this.m_binOption.AutoUnderFlow)
                        this.m_binOption.UnderflowThreshold = 0;
                    if (this.m_binOption.BinType != BinOption.HistogramBinType.BinCount)
                        this.m_binOption.BinCountValue = 0;
                }
            }
            else if (!this.isBinsInfoInited && this.m_binOption.BinType != 0)
            {
                // A single value becomes the mean and both thresholds, so a series with one value
                // gets no margin bins.
                if (count == 1)
                {
                    yMean = m_overflowValue = m_underFlowValue = store_r[0];
                }
                else
                {
                    stdDev = GetStdDev();
                    yMean = GetPlotMean();
                    // For 2, 4, 6: mean 4 and deviation 2 give an overflow of 10 and an underflow
                    // of −2.
                    double over_value = yMean + 3 * stdDev;
                    m_overflowValue = Math.Round(over_value);
                    double under_value = yMean - 3 * stdDev;
                    m_underFlowValue = Math.Round(under_value);
                }
                // Calculated thresholds replace the option values only where automatic mode is on;
                // thresholds set by hand stay as they are.
                if (this.m_binOption.AutoOverFlow)
                    this.m_binOption.OverflowThreshold = m_overflowValue;
                if (this.m_binOption.AutoUnderFlow)
                    this.m_binOption.UnderflowThreshold = m_underFlowValue;
                SetPyMaxAndPyMin();
                isBinsInfoInited = true;
            }
            // Cleared even when the statistics were kept, because store_r has just been refreshed.
            isNeedRePrepair = false;
        }
        private void SetPyMaxAndPyMin()
        {
            // Starts at the opposite extremes so the first value sets both; callers only call this
            // with a non-empty store_r.
            pyMin = double.MaxValue;
            pyMax = double.MinValue;
            for (int i = 0; i < store_r.Count; i++)
            {
                pyMin = Math.Min(store_r[i], pyMin);
                pyMax = Math.Max(store_r[i], pyMax);
            }
        }
        private void RefreshCavalues()
        {
            // A new collection is made on each refresh, so earlier references to store_r keep the
            // old data. For example [1, NaN, 3] becomes [1, 3].
            store_r = new DoubleCollection();
            if (m_values != null && m_values.Count > 0)
            {
                for (int j = 0; j < m_values.Count; j++)
                {
                    if (!double.IsNaN(m_values[j]))
                    {
                        store_r.Add(m_values[j]);
                    }
                }
            }
        }

        #endregion

        private void PrepairPlotData()
        {
            try
            {
                // Binning must finish before binding, because BindBarDataSources points the bar at
                // binApperances and CalculatedValues.
                CalculateBins();
                BindBarDataSources();
            }
            catch (Exception ex)
            {
                // Only the error with this exact message, thrown for an invalid single-bin setup
                // in CalculateBins, reaches the caller; changing that message changes this
                // behavior. Other errors are ignored and the bar keeps whatever it was bound to.
                if (ex.Message == "Invalid data of BinOption.BinSize")
                    throw ex;
                else
                    return;
            }
            finally
            {
                // Runs even after an error, so a failed calculation is not retried until another
                // change sets a flag.
                isLiteNeedRePrepair = isOriginalDataPrepared = false;
            }
        }

        #region CalcBinSize & BinCount
        private int GetPreBinCount(double base_bin, double yMin, double yMax,bool isMinMargin,bool isMaxMargin)
        {
            // Counts the regular bins of width base_bin needed to cover yMin to yMax, then adds
            // one bin for each margin. For example 0 to 10 with width 3 gives 3 full bins plus a
            // remainder of 0.1 of the range, so 4 bins; with width 2.5 there is no remainder, so 4
            // bins.
            if(double.IsNaN(base_bin))
                return 0;
            int sum_BinSize = 0;
            // A width of 0 over a non-empty range gives one bin, a negative width gives none, and
            // an empty range gives one bin; the margin bins are added in every case.
            if(yMin < yMax)
            {
                if(base_bin > 0)
                {
                    sum_BinSize = (int)Math.Round((yMax - yMin) / base_bin, c_decimalPlaces);
                    if(Math.Round((yMax - (yMin + base_bin * sum_BinSize)) / (yMax - yMin),c_decimalPlaces) > 0)
                        sum_BinSize++;
                }
                else if(base_bin == 0)
                    sum_BinSize = 1;
            }
            else if(yMin == yMax)
                sum_BinSize++;
            
            if(isMinMargin)
                sum_BinSize++;
            if(isMaxMargin)
                sum_BinSize++;
            return sum_BinSize;
        }

        /// <summary>
        /// Rebuilds the bins and their counts from store_r and the bin options, and writes the
        /// chosen width and count back to the options. Numeric modes use a regular width between
        /// thresholds with optional margin bins; BinType 0 makes one bin per category name instead.
        /// </summary>
        internal virtual void CalculateBins() 
        {
            // Both lists are cleared together so their indexes stay matched; with no values and a
            // non-zero BinType they stay empty.
            this.CalculatedValues.Clear();
            this.binApperances.Clear();
            if(m_binOption.BinType!=0&&this.store_r.Count>0)
            {
                SetPyMaxAndPyMin();
                double baseBinSize = m_binOption.BinSizeValue;
                // An underflow bin is used only when its threshold is above the minimum and not
                // above the maximum, so it holds some values but not all of them.
                bool isMinMargin = m_binOption.UnderflowEnabled && m_binOption.UnderflowThreshold > pyMin && m_binOption.UnderflowThreshold <= pyMax;

                // An overflow bin follows the same rule; when both are used, the overflow
                // threshold must not be below the underflow one.
                bool isMaxMargin = m_binOption.OverflowEnabled && m_binOption.OverflowThreshold >= pyMin && m_binOption.OverflowThreshold < pyMax && (!isMinMargin || m_binOption.OverflowThreshold >= m_binOption.UnderflowThreshold);
                // Regular bins only cover the range between the thresholds that are in use; for
                // example values 0 to 20 with an underflow of 5 and an overflow of 15 give regular
                // bins from 5 to 15.
                double tmpYMin = isMinMargin? Math.Max(pyMin, m_binOption.UnderflowThreshold) : pyMin;
                double tmpYMax = isMaxMargin? Math.Min(pyMax, m_binOption.OverflowThreshold) : pyMax;
                m_binOption.RealUseOverflow = isMaxMargin;
                m_binOption.RealUseUnderflow = isMinMargin;
                if (m_binOption.BinKind == BinOption.HistogramBinType.Automatic)
                {
                    baseBinSize = Get_PlotBinSize();
                    m_binOption.BinCountValue = GetPreBinCount(baseBinSize, tmpYMin, tmpYMax, isMinMargin, isMaxMargin);
                }
                else if (m_binOption.BinKind == BinOption.HistogramBinType.BinSize)
                {
                    baseBinSize = m_binOption.BinSizeValue;
                    m_binOption.BinCountValue = GetPreBinCount(baseBinSize, tmpYMin, tmpYMax, isMinMargin, isMaxMargin);
                }
                else if (m_binOption.BinKind == BinOption.HistogramBinType.BinCount)
                {
                    // In BinCount mode the width comes from the count. Margin bins take one slot
                    // each, so 5 bins with both margins over 2 to 8 leave 3 regular bins of width
                    // 2.
                    int m_interval = m_binOption.BinCountValue;

                    if (isMinMargin)
                        m_interval -= 1;
                    if (isMaxMargin)
                        m_interval -= 1;
                    
                    if (m_interval > 0)
                        baseBinSize = m_interval > 0 ? (tmpYMax - tmpYMin) / m_interval : 0;
                    else
                    {
                        // No room for regular bins: with two margins that meet at one point the
                        // width is 0, otherwise it is infinite so the bin-count-below-3 branch
                        // below builds the margin bins.
                        if (isMaxMargin&&isMinMargin && tmpYMax - tmpYMin == 0)
                        {
                            baseBinSize = 0;
                        }
                        else
                        {
                            // If BinCount equals 0 or there is only one column with interval.
                            // Because the one column cannot display the data of number less than binSize
                            // We set Infinity for the size of this column, then the tooltip and some other value
                            // relies on the bin size will be right.
                            baseBinSize = double.PositiveInfinity;
                        }
                    }
                }
                // The width in use is written back so BinOption shows it whichever mode chose it.
                m_binOption.BinSizeValue = baseBinSize;
                if (!double.IsNaN(baseBinSize) && !double.IsInfinity(baseBinSize))
                {
                    
                    double tmpBinChanged = tmpYMin;
                    // When the bin count is above BinOption.MaxBinCount, the loop moves step
                    // indexes at a time, which cuts down the number of bins built.
                    int step = m_binOption.BinCount > BinOption.MaxBinCount ? (int)Math.Floor(m_binOption.BinCount/(1.0*BinOption.MaxBinCount)) : 1;
                    int binCount = m_binOption.BinCountValue;
                    int columnIndex = 0;
                    for (int i = 0; i < binCount; i += step)
                    {
                        if (i == 0)
                        {
                            // The first bin is either the underflow bin, with no lower bound and
                            // tmpYMin as its upper bound, or the first regular bin starting at
                            // pyMin.
                            if (isMinMargin)
                            {
                                this.binApperances.Add(new BinApperance(false, true, null, Math.Round(tmpYMin, c_showPlace)));
                            }
                            else
                            {
                                tmpBinChanged = tmpYMin + (columnIndex + step) * baseBinSize;
                                columnIndex++;
                                this.binApperances.Add(new BinApperance(true, true, Math.Round(pyMin,c_showPlace), Math.Round(tmpBinChanged,c_showPlace)));
                            }
                        }
                        else
                        {
                            // On the last index, when an overflow bin is used and the running
                            // upper bound has reached its threshold, the overflow bin is made and
                            // the loop ends.
                            if (i == m_binOption.BinCountValue - 1 && isMaxMargin && m_binOption.OverflowThreshold <= tmpBinChanged)
                            {
                                int preIndex = i-1;
                                // If the previous bin already starts exactly at the overflow
                                // threshold, it is turned into the overflow bin; otherwise it is
                                // capped at the threshold and a separate overflow bin starting at
                                // tmpYMax is added.
                                if (Convert.ToDouble(binApperances[preIndex].MinValue) == m_binOption.OverflowThreshold && m_binOption.OverflowThreshold != m_binOption.UnderflowThreshold && !binApperances[preIndex].IsEqualMin&&baseBinSize>0)
                                {
                                    this.binApperances[preIndex] = new BinApperance(false, false, Math.Round(m_binOption.OverflowThreshold, c_showPlace), null);
                                }
                                else
                                {
                                    this.binApperances[preIndex].MaxValue = m_binOption.OverflowThreshold;
                                    this.binApperances.Add(new BinApperance(false, false, Math.Round(tmpYMax, c_showPlace), null));
                                }
                                break;
                            }
                            else
                            {
                                // Each upper bound is worked out from tmpYMin and the bin index,
                                // not added to the previous bound, so rounding error does not
                                // build up. With tmpYMin 0 and width 2 the bounds are 2, 4, 6 and
                                // so on.
                                double temp = tmpYMin + (columnIndex + step) * baseBinSize;
                                this.binApperances.Add(new BinApperance(false, true, Math.Round(tmpBinChanged, c_showPlace), Math.Round(temp, c_showPlace)));
                                tmpBinChanged = temp;
                                columnIndex++;
                            }
                        }
                    }
                    UpdateBinCounts ();
                }
                else if (m_binOption.BinKind == BinOption.HistogramBinType.BinCount && m_binOption.BinCountValue < 3)
                {
                    // With an infinite width in BinCount mode only margin bins can be built. For
                    // two bins, the first is the underflow bin or one bin from pyMin to tmpYMax,
                    // and the second is the overflow bin when it is used.
                    if (m_binOption.BinCountValue == 2)
                    {
                        if (isMinMargin)
                        {
                            this.binApperances.Add(new BinApperance(false, true, null, Math.Round(tmpYMin, c_showPlace)));
                        }
                        else
                        {
                            this.binApperances.Add(new BinApperance(true, true, Math.Round(pyMin, c_showPlace), Math.Round(tmpYMax, c_showPlace)));
                        }

                        if (isMaxMargin)
                        {
                            this.binApperances.Add(new BinApperance(false, false, Math.Round(tmpYMax, c_showPlace), null));
                        }
                        UpdateBinCounts ();
                        // The second count is set to every value not counted in the first bin, so
                        // the two counts always add up to the number of values.
                        this.CalculatedValues[1] = this.store_r.Count - this.CalculatedValues[0];
                    }
                    else if (m_binOption.BinCountValue == 1)
                    {
                        if (isMinMargin)
                        {
                            this.binApperances.Add(new BinApperance(false, true, null, Math.Round(tmpYMin, c_showPlace)));
                        }
                        else if (isMaxMargin)
                        {
                            this.binApperances.Add(new BinApperance(false, false, Math.Round(tmpYMax, c_showPlace), null));
                        }
                        // A single bin must be exactly one margin bin; anything else throws the
                        // message that PrepairPlotData passes on to the caller.
                        if (this.binApperances.Count != 1)
                            throw new ArgumentNullException("Invalid data of BinOption.BinSize");
                        UpdateBinCounts ();
                    }
                }
            }
            else if (m_binOption.BinType == 0)
            {
                // Category mode: when there are as many names as values, the values are summed per
                // name, with NaN counted as 0; otherwise each name's occurrences are counted. A
                // null name is grouped as an empty name.
                Dictionary<string, double> dataList = new Dictionary<string, double>();
                if (CategoryNames.Count > 0)
                {
                    if (CategoryNames.Count == m_values.Count)
                    {
                        for (int i = 0; i < CategoryNames.Count; i++)
                        {
                            string category = CategoryNames[i];
                            if (category == null)
                                category = "";

                            if (!dataList.Keys.Contains(category))
                                dataList.Add(category, double.IsNaN(m_values[i]) ? 0 : m_values[i]);
                            else
                                dataList[category] += double.IsNaN(m_values[i]) ? 0 : m_values[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < CategoryNames.Count; i++)
                        {
                            string category = CategoryNames[i];
                            if (category == null)
                                category = "";

                            if (!dataList.Keys.Contains(category))
                                dataList.Add(category, 1);
                            else
                                dataList[category] += 1;
                        }
                    }
                }
                else
                {
                    // With no category names, one unnamed bin holds the sum of all non-NaN values.
                    dataList.Add("", GetSum());
                }
                this.pyMin = Double.MaxValue;
                this.pyMax = Double.MinValue;
                foreach (KeyValuePair<string, double> cat in dataList)
                {
                    // Categories with a negative total get no bin when names exist, but they still
                    // count toward pyMin and pyMax.
                    if (cat.Value >= 0 || CategoryNames.Count == 0)
                    {
                        this.binApperances.Add(new BinApperance(cat.Key));
                        this.CalculatedValues.Add(cat.Value);
                    }
                    this.pyMin = Math.Min(pyMin, cat.Value);
                    this.pyMax = Math.Max(pyMax, cat.Value);
                }
                m_binOption.BinCountValue = Convert.ToInt32(this.binApperances.Count);
                // Width is the spread of the totals divided by the number of bins, rounded up, and
                // at least 1. For example totals 3 and 10 give ceil(7 / 2) = 4.
                m_binOption.BinSizeValue = Math.Max(1d , Math.Ceiling((pyMax - pyMin) / m_binOption.BinCountValue));
            }
        }

        internal void UpdateBinCounts()
        {
            // Starts one zero count per bin so the indexes match binApperances.
            this.CalculatedValues.Clear();
            for(int i = 0; i < this.binApperances.Count; i++)
            {
                this.CalculatedValues.Add(0);
            }

            for(int i = 0;i < this.store_r.Count; i++)
            {
                // BinApperance.FindBin picks the bin for each value; a value that fits no bin (−1)
                // is not counted anywhere.
                int index = BinApperance.FindBin(this.store_r[i], this.binApperances);
                if(index != -1)
                    this.CalculatedValues[index]++;
            }
        }

        #endregion CalcBinSize & BinCount

        /// <summary>
        /// Updates the source and plot data of the bar series.
        /// </summary>
        internal virtual void BindBarDataSources() 
        {
            // Update source and plot data of bar series
            this.isSettingDataSourceInternal = true;
            // The flag lets the bar's guard handlers accept the writes below; the finally block
            // resets it even if a write throws.
            try
            {
                HistogramBar bar = this.internalBar;
                if (bar != null)
                {
                    // The user's original sources are kept on the bar, and the bar is then bound
                    // to the calculated bins: bin descriptions through their Value field, and
                    // counts from CalculatedValues.
                    bar.OrgCategorySource = CategoryNames.DataSource;

                    bar.OrgValueSource = Values.DataSource;

                    bar.CategoryNames.DataSource = this.binApperances;
                    bar.CategoryNames.DataField = "Value";

                    bar.Values.DataSource = CalculatedValues;
                    // The series name is copied only when the bar's name does not come from a data
                    // source.
                    if (bar.SeriesNameDataSource == null)
                        bar.SeriesName = this.SeriesName;
                }
            }
            finally
            {
                this.isSettingDataSourceInternal = false;
            }
        }

		/// <summary>
		/// Implements GetSchema.
		/// </summary>
		/// <returns>null.</returns>
		public override XmlSchema GetSchema()
		{
			// Returns null; no schema is given.
			return null;
		}

		/// <summary>
		/// <para>Implements Read XML</para>
		/// </summary>
		/// <param name="reader">Source input XML file.</param>
		public override void ReadXml(XmlReader reader)
		{ 

            // Reads the bin options from the attributes written by WriteXml before the base class
            // reads the rest. Each attribute must be present: Enum.Parse and bool.Parse throw on a
            // missing one.
            ChartHelpers.IValueConverter float_TC = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            ChartHelpers.IValueConverter double_TC = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double));
			this.m_binOption.BinKind = (BinOption.HistogramBinType)Enum.Parse(typeof(BinOption.HistogramBinType),reader.GetAttribute("AxisOption"));
			this.m_binOption.BinSizeValue = (double)double_TC.FromInvariantString(reader.GetAttribute("BinSize"));
			this.m_binOption.BinCountValue = Convert.ToInt32(reader.GetAttribute("BinCount"));
			this.m_binOption.OverflowEnabled = bool.Parse(reader.GetAttribute("IsOverflowBin"));
			this.m_binOption.UnderflowEnabled = bool.Parse(reader.GetAttribute("IsUnderflowBin"));
			this.m_binOption.OverflowThreshold = (double)double_TC.FromInvariantString(reader.GetAttribute("OverFlowValue"));
			this.m_binOption.UnderflowThreshold = (double)double_TC.FromInvariantString(reader.GetAttribute("UnderFlowValue"));
			this.m_binOption.AutoOverflowFlag = bool.Parse(reader.GetAttribute("AutoOverFlow"));
			this.m_binOption.AutoUnderflowFlag = bool.Parse(reader.GetAttribute("AutoUnderFlow"));
			base.ReadXml(reader);
		}

		/// <summary>
		/// <para>Implements Read XML</para>
		/// </summary>
		/// <param name="reader">Source input XML file.</param>
		protected override bool ReadXmlElement(XmlReader reader)
		{
			// The base class gets the first chance at each element; only elements it does not
			// handle are tried here.
			if(base.ReadXmlElement(reader)) return true;

			if(this.ReadXmlElement1(reader)) return true;

			return false;
		}
		private bool ReadXmlElement1(XmlReader reader)
		{
			// Values and CategoryNames are read into the existing collections, so the change
			// handlers attached to them stay in place.
			if (reader.Name=="Values")
			{
				ChartHelpers.ReadDoubleCollectionXml(reader,this.m_values);
				return true;
			}
			else if (reader.Name=="CategoryNames")
			{
                ChartHelpers.ReadStringCollectionXml(reader, this.CategoryNames);
				return true;
			}
			else if (reader.Name=="AxisOption")
			{
				m_binOption.BinKind=(BinOption.HistogramBinType)Enum.Parse(typeof(BinOption.HistogramBinType),reader.ReadContentAsString());
				return true;
			}
            else if (reader.Name == "Series" && reader.NodeType != XmlNodeType.EndElement)
            {
                // The series collection is replaced by a new one and ListChanged is attached
                // again; the end-tag check keeps a closing Series tag from being read as a new
                // collection.
                this.m_series = new SeriesCollection();
                ((IXmlSerializable)this.m_series).ReadXml(reader);
                this.m_series.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.m_GroupSeries_ListChanged);
                return true;
            }
			return false;
		}

		/// <summary>
		/// <para> Implements WriteXml.</para>
		/// </summary>
		/// <param name="writer">Output XML.</param>
		public override void WriteXml(XmlWriter writer)
		{
			// The attribute names must match those read in ReadXml; the order of the child
			// elements (base content, series, values, category names) is the order they are
			// written.
			writer.WriteStartElement(this.GetType().Name);
            ChartHelpers.IValueConverter float_TC = ChartHelpers.ValueConverters.CreateValueConverter(typeof(float));
            ChartHelpers.IValueConverter double_TC = ChartHelpers.ValueConverters.CreateValueConverter(typeof(double)); 
			writer.WriteAttributeString("AxisOption",m_binOption.BinKind.ToString());
			writer.WriteAttributeString("BinSize",double_TC.ToInvariantString(this.m_binOption.BinSizeValue));
			writer.WriteAttributeString("BinCount",this.m_binOption.BinCountValue.ToString());
			writer.WriteAttributeString("IsOverflowBin",this.m_binOption.OverflowEnabled.ToString());
			writer.WriteAttributeString("IsUnderflowBin",this.m_binOption.UnderflowEnabled.ToString());
			writer.WriteAttributeString("OverFlowValue",double_TC.ToInvariantString(this.m_binOption.OverflowThreshold));
			writer.WriteAttributeString("UnderFlowValue",double_TC.ToInvariantString(this.m_binOption.UnderflowThreshold));
			writer.WriteAttributeString("AutoOverFlow",this.m_binOption.AutoOverflowFlag.ToString());
			writer.WriteAttributeString("AutoUnderFlow",this.m_binOption.AutoUnderflowFlag.ToString());

			base.WriteXml(writer);
			((IXmlSerializable)this.m_series).WriteXml(writer);
			writer.WriteStartElement("Values");
			if(this.m_values!=null)
			{
				ChartHelpers.WriteDoubleCollectionXml(writer,this.m_values,"Values");
			}
			writer.WriteEndElement();
			writer.WriteStartElement("CategoryNames");
			if(this.CategoryNames != null)
			{
				ChartHelpers.WriteStringCollectionXml(writer,this.CategoryNames,"CategoryNames");
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		#region ISerializable Members
		static readonly string c_ignorePrepairData = "ignorePrepairData";
		static readonly string c_stdDev = "stdDev";
		static readonly string c_binOption = "binOption";
		static readonly string c_series = "series";
		static readonly string c_values = "values";
		/// <summary>
		/// Creates the series from serialized data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected HistogramSeries(SerializationInfo info, StreamingContext context)
			: base(info, context)
        {
			// Keys must match those written by GetObjectData. Calculated bins are not stored, so
			// they start empty, and the dirty flags from field initializers make the first access
			// recalculate them.
			this.ignorePrepairGroupedData = (bool)info.GetValue(c_ignorePrepairData, typeof(bool));
			this.stdDev = (double)info.GetValue(c_stdDev, typeof(double));
        	this.m_binOption = (BinOption)info.GetValue(c_binOption, typeof(BinOption));
			this.m_series = (SeriesCollection)info.GetValue(c_series, typeof(SeriesCollection));
			this.m_values = (DoubleCollection)info.GetValue(c_values, typeof(DoubleCollection));
			CalculatedValues = new DoubleCollection();
			binApperances = new List<BinApperance>();
			// The change handlers are attached again, as in the other constructors, so edits made
			// after loading still mark the data dirty.
			m_values.Changed += new System.EventHandler(this.HistogramValueSeries_Changed);
			base.CategoryNames.Changed += new System.EventHandler(this.m_PieCategoryNames_Changed);
			m_binOption.Changed += new EventHandler(m_BinOptionChanged);
			this.m_series.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.m_GroupSeries_ListChanged);
			HistogramBar bar = this.internalBar;
			if(bar != null)
			{
				bar.ErrorBarsChanged += new EventHandler(this.m_BarCountChanged);
				bar.Values.Changed += new EventHandler(this.barValueSeries_Changed);
				bar.CategoryNames.Changed += new EventHandler(this.barCategoryNamesSeries_Changed);
			}
            
        }

		/// <summary>
		/// Writes the series data for serialization.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the same five keys the serialization constructor reads, after the base data;
            // the bins and counts are rebuilt after loading rather than stored.
            base.GetObjectData(info, context);
			info.AddValue(c_ignorePrepairData, this.ignorePrepairGroupedData);
			info.AddValue(c_stdDev, this.stdDev);
        	info.AddValue(c_binOption, this.m_binOption);
			info.AddValue(c_series, this.m_series);
			info.AddValue(c_values, this.m_values);
        }

		#endregion
	}

}
