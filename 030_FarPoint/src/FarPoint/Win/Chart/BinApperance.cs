#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

#endregion
  
namespace FarPoint.Win.Chart
{
	#region Class BinOption
	
	/// <summary>
	/// A class used to set the bin option of <see cref="XYHistogramSeries">histogram series</see>.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<BinOption>))]
	public class BinOption : ISerializable
	{
		#region Constants

		/// <summary>
		/// BinCount setter clamps larger values down to this limit instead of rejecting them.
		/// </summary>
		internal static readonly int MaxBinCount = 31999;
		/// <summary>
		/// BinCount setter ignores values below this; zero or negative counts leave the option
		/// unchanged.
		/// </summary>
		internal static readonly int MinBinCount = 1;
		/// <summary>
		/// BinSize setter ignores values at or below this, so a stored bin size set through the
		/// property is always positive.
		/// </summary>
		internal static readonly double MinBinSize = 0;

		#endregion Constants

		/// <summary>
		/// Specifies the way to calculate the bins of a <see cref="XYHistogramSeries">histogram chart</see>.
		/// </summary>
		public enum HistogramBinType
		{
			/// <summary>
			/// Bin size is decided by the number of distinct data's categories in the category axis.
			/// </summary>
			ByCategory,
			/// <summary>
			/// Bin size may be calculated using a rule that tries to create the optimum number of bins in the chart. 
			/// </summary>
			Automatic,
			/// <summary>
			/// Bin size may be calculated by dividing the difference between the maximum and minimum values of the data points by the BinSize you specify.
			/// </summary>
			BinSize,
			/// <summary>
			/// Bin size may be calculated by the BinCount you specify.
			/// </summary>
			BinCount,
		}

		internal HistogramBinType BinKind;
		internal double BinSizeValue;
		internal int BinCountValue;
		internal bool OverflowEnabled;
		internal bool UnderflowEnabled;
		internal double UnderflowThreshold;
		internal double OverflowThreshold;
		/// <summary>
		/// True while the overflow threshold is left automatic; setting OverFlowValue clears it
		/// even when the value is unchanged.
		/// </summary>
		internal bool AutoOverflowFlag;
		internal bool AutoUnderflowFlag;
		/// <summary>
		/// Set whenever the bin type, size or count is changed through a public setter; SetBinType
		/// leaves it alone.
		/// </summary>
		internal bool CustomBinFlag;
		internal Series OwnerSeries;
		/// <summary>
		/// Copied and serialized alongside the user flags; the BinType setter reads these together
		/// with BinCountValue to refuse a switch to BinSize.
		/// </summary>
		internal bool RealUseOverflow;
		internal bool RealUseUnderflow;

		/// <summary>
		/// Gets or sets a value indicating the algorithm that may be used when calculating the bin size and bin count of a histogram chart.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(false)]
		[ResourceKey("BinType")]
		public HistogramBinType BinType
		{
			get
			{
				return BinKind;
			}
			set
			{
				// Any change of kind here marks the bins as user-chosen, unlike SetBinType.
				if (BinKind != value)
				{
					// Switching to BinSize is refused when no finite size is stored, or when a
					// zero size is paired with two bins that both mark overflow and underflow in
					// use.
					if (value == HistogramBinType.BinSize)
					{
						if (this.BinSizeValue == Double.PositiveInfinity)
							return;
						if (this.BinSizeValue == 0 && this.RealUseUnderflow && this.RealUseOverflow && this.BinCountValue == 2)
							return;
					}

					this.CustomBinFlag = true;
					BinKind = value;
                    OnChanged(EventArgs.Empty);
                }
			}
		}

		/// <summary>
		/// Changes the kind without touching CustomBinFlag, so the bins still count as not chosen
		/// by the user.
		/// </summary>
		internal void SetBinType(HistogramBinType type)
		{
          if (BinKind != type)
			{
				BinKind = type;
               
                OnChanged(EventArgs.Empty);
            }
		}

        [FpCategory("Category_Appearance")]
		[ResourceKey("BinSize")]
		public double BinSize
		{
			get
			{
                return Math.Round(BinSizeValue, 13); // rounded to hide floating point representation error, e.g. 0.9 stored as 0.9000000000000001
			}
			set
			{
                // Zero, negative and NaN-free non-positive sizes are dropped silently, leaving the
                // kind unchanged.
                if (value <= MinBinSize)
                    return;

                // Compares against the rounded value the getter returns, so assigning back what
                // was read (e.g. 0.9 over a stored 0.9000000000000001) raises no event.
                if (Math.Round(this.BinSizeValue, 13) != value)
				{
					this.BinSizeValue = value;
					// Setting a size also selects the BinSize kind, so a later BinCount assignment
					// switches the kind away again.
					BinKind = HistogramBinType.BinSize;
					CustomBinFlag = true;

                    OnChanged(EventArgs.Empty);
                }
			}
		}

		[FpCategory("Category_Appearance")]
		[ResourceKey("BinCount")]
		public int BinCount
		{
			get
			{
				return BinCountValue;
			}
			set
			{
				// Clamped before the minimum test, so 40000 becomes 31999 while 0 is ignored.
				if (value > MaxBinCount)
					value = MaxBinCount;
				
                if (value < MinBinCount)
					return;

				// Reassigning the current count still switches the kind back to BinCount and
				// raises Changed if another kind was active.
				if (BinCountValue != value || BinKind != HistogramBinType.BinCount)
				{
					BinCountValue = value;
					BinKind = HistogramBinType.BinCount;
					CustomBinFlag = true;
                    OnChanged(EventArgs.Empty);
                }
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use the overflow bin. If the overflow bin is used, the plot area shows the number of data points above the upper threshold in the last bin.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(false)]
		[ResourceKey("IsOverflowBin")]
		public bool IsOverflowBin
		{
			get
			{
				return OverflowEnabled;
			}
			set
			{
				if (OverflowEnabled != value)
				{
					OverflowEnabled = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use the underflow bin. If the underflow bin is used, the plot area shows the number of data points below the lower threshold in the first bin.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(false)]
		[ResourceKey("IsUnderflowBin")]
		public bool IsUnderflowBin
		{
			get
			{
				return UnderflowEnabled;
			}
			set
			{
				if (UnderflowEnabled != value)
				{
					UnderflowEnabled = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

        [FpCategory("Category_Appearance")]
        [ResourceKey("UnderFlowValue")]
        public double UnderFlowValue
        {
            get
            {
                return UnderflowThreshold;
            }
            set
            {
				// Cleared on every assignment, even of the same value, so setting the threshold
				// always turns off automatic underflow.
				AutoUnderflowFlag = false;
                if (UnderflowThreshold != value)
                {
                    UnderflowThreshold = value;
                    
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        [FpCategory("Category_Appearance")]
        [ResourceKey("OverFlowValue")]
        public double OverFlowValue
        {
            get
            {
                return OverflowThreshold;
            }
            set
            {
				// Cleared on every assignment, even of the same value, so setting the threshold
				// always turns off automatic overflow.
				AutoOverflowFlag = false;
                if (OverflowThreshold != value)
                {
                    OverflowThreshold = value;

                    OnChanged(EventArgs.Empty);
                }
            }
        }
		[FpCategory("Category_Appearance")]
		[ResourceKey("AutoOverFlow")]
		[DefaultValue(true)]
		public bool AutoOverFlow
		{
			get
			{
				return AutoOverflowFlag;
			}
			// Raises no Changed event, unlike the other setters.
			set
			{
				AutoOverflowFlag = value;
			}
		}


		[DefaultValue(true)]
		[FpCategory("Category_Appearance")]
		[ResourceKey("AutoUnderFlow")]
		public bool AutoUnderFlow
		{
			get
			{
				return AutoUnderflowFlag;
			}
			// Raises no Changed event, unlike the other setters.
			set
			{
				AutoUnderflowFlag = value;
			}
		}

        /// <summary>
        /// Defaults to automatic binning with both thresholds automatic; size, count and thresholds
        /// start at zero.
        /// </summary>
        internal BinOption()
        {
            BinKind = HistogramBinType.Automatic;
            OverflowEnabled = false;
            UnderflowEnabled = false;
			AutoOverflowFlag = true;
			AutoUnderflowFlag = true;
			CustomBinFlag = false;
        }
		// Creates a series BinOption with a specific series
		internal BinOption(Series series)
			: this()
		{
			this.OwnerSeries = series;
		}

		/// <summary>
		/// Does not chain to the parameterless constructor; every field comes from other, and
		/// OwnerSeries stays null.
		/// </summary>
		internal BinOption(BinOption other)
		{
			CopyFrom(other);

		}

        internal BinOption(BinOption other, Series serie)
            : this(other)
        {
            this.OwnerSeries = serie;

        }

		/// <summary>
		/// Count, size and thresholds only matter when their kind or bin is active, so stale values
		/// of an inactive setting never make two options differ.
		/// </summary>
		internal bool IsEquivalentTo(BinOption other)
		{
			if (BinKind != other.BinKind)
				return false;
			if (BinKind == HistogramBinType.BinCount &&  BinCount!= other.BinCount)
				return false;
			if (BinKind == HistogramBinType.BinSize && BinSize != other.BinSize)
				return false;
            if (OverflowEnabled != other.OverflowEnabled)
                return false;
            if (UnderflowEnabled != other.UnderflowEnabled)
                return false;
            if (OverflowEnabled && OverflowThreshold != other.OverflowThreshold)
                return false;
            if (UnderflowEnabled && UnderflowThreshold != other.UnderflowThreshold)
                return false;
			return true;
		}

		/// <summary>
		/// OwnerSeries and the Changed subscribers are not copied, so the target keeps its own
		/// owner and listeners.
		/// </summary>
		internal void CopyFrom(BinOption other, bool raiseEvent = false)
		{
            BinKind = other.BinKind;
            BinCountValue = other.BinCountValue;
			BinSizeValue = other.BinSizeValue;
            OverflowEnabled = other.OverflowEnabled;
            UnderflowEnabled = other.UnderflowEnabled;
            OverflowThreshold = other.OverflowThreshold;
            UnderflowThreshold = other.UnderflowThreshold;
            AutoOverflowFlag = other.AutoOverflowFlag;
			// Goes through the property setter, which only assigns the field and raises no event.
			AutoUnderFlow = other.AutoUnderflowFlag;
            CustomBinFlag = other.CustomBinFlag;
            RealUseOverflow = other.RealUseOverflow;
            RealUseUnderflow = other.RealUseUnderflow;
            
            if (raiseEvent)
                OnChanged(EventArgs.Empty);
		}

		#region Event
		/// <summary>
		/// Raised when the bin option changed.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Raises the <see cref="Changed"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> contains the event data.</param>
		protected virtual void OnChanged(EventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Serialization construct function.
		/// </summary>
		/// <param name="info">The serialized data.</param>
		/// <param name="context">The serialization context.</param>
		protected BinOption(SerializationInfo info, StreamingContext context)
        {
            // Reads every key unconditionally, so data written without any of these keys fails to
            // deserialize.
            BinKind = (HistogramBinType)info.GetValue("binType", typeof(HistogramBinType));
            BinSizeValue = (double)info.GetValue("binSize", typeof(double));
            BinCountValue = (int)info.GetValue("binCount", typeof(int));
            OverflowEnabled = (bool)info.GetValue("isOverflowBin", typeof(bool));
            UnderflowEnabled = (bool)info.GetValue("isUnderflowBin", typeof(bool));
            UnderflowThreshold = (double)info.GetValue("underFlowValue", typeof(double));
            OverflowThreshold = (double)info.GetValue("overFlowValue", typeof(double));
            AutoOverflowFlag = (bool)info.GetValue("autoOverFlow", typeof(bool));
            AutoUnderflowFlag = (bool)info.GetValue("autoUnderFlow", typeof(bool));
            CustomBinFlag = (bool)info.GetValue("isCustomBinType", typeof(bool));
            RealUseOverflow = (bool)info.GetValue("realUseOverflow", typeof(bool));
			RealUseUnderflow = (bool)info.GetValue("realUseUnderflow", typeof(bool));
        }

		/// <summary>
		/// Serialiation function
		/// </summary>
		/// <param name="info">The data to fill.</param>
		/// <param name="context">The serialization context.</param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("binType", BinKind);
			info.AddValue("binSize", BinSizeValue);
			info.AddValue("binCount", BinCountValue);
			info.AddValue("isOverflowBin", OverflowEnabled);
			info.AddValue("isUnderflowBin", UnderflowEnabled);
			info.AddValue("underFlowValue", UnderflowThreshold);
			info.AddValue("overFlowValue", OverflowThreshold);
			info.AddValue("autoOverFlow", AutoOverflowFlag);
			info.AddValue("autoUnderFlow", AutoUnderflowFlag);
            info.AddValue("isCustomBinType", CustomBinFlag);
            info.AddValue("realUseOverflow", RealUseOverflow);
			info.AddValue("realUseUnderflow", RealUseUnderflow);
		}
		#endregion Serialization
	}
	#endregion Class BinOption
	#region Class BinAppearance
	/// <summary>
	/// Used to display the bin result depending on the distribution of data points when set XYHistogram's AutoUpperBin and needAutoLowerbin; otherwise, it is equal to the category name by default;
	/// </summary>
	[Serializable]
	internal class BinApperance : ICustomTypeDescriptor, ISerializable
	{
		private object minValue;
		private object maxValue;
		private bool useBin;
		private bool isEqualMin;
		private bool isEqualMax;
		private object categoryName;

		public bool IsEqualMin
		{
			get 
			{
				return this.isEqualMin; 
			}
			set
			{
				this.isEqualMin = value;
			}
		}

		public bool IsEqualMax
		{
			get 
			{
				return this.isEqualMax; 
			}
			set
			{
				this.isEqualMax = value;
			}
		}
	
		/// <summary>
		/// Gets a string character that lead the bins depending on whether isEqualMin/isEqualMax set or not 
		/// and whether ends are open or close.
		/// </summary>
		public string StartBraket
		{
			// With both ends set the range uses "(" or "["; with one end open the start carries a
			// comparison sign instead, e.g. "<5" or "≥10"; with neither end it is empty.
			get
			{
				if (this.maxValue != null)
				{
					if (this.minValue != null)
					{
						if (!this.isEqualMin)
							return "(";
						else
							return "[";
					}
					else if (!this.isEqualMax)
						return "<";
					else
						return "≤";
				}
				else
				{
					if (this.minValue != null)
					{
						if (!this.isEqualMin)
							return ">";
						else
							return "≥";
					}
					else
						return "";
				}
			}
		}
		
		public string EndBracket
		{
			get
			{
				// Only a closed range gets a closing bracket; open ranges rely on the comparison
				// sign from StartBraket.
				if (this.minValue != null)
				{
					if (this.maxValue != null)
					{
						if (!this.isEqualMax)
							return ")";
						else
							return "]";
					}
					else
						return "";
				}
				else
					return "";
			}
		}
		/// <summary>
		/// Gets or sets the minimum data points of the bin;
		/// </summary>
		public object MinValue
		{
			get
			{
				return this.minValue;
			}
			set
			{
				this.minValue = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum data points of the bin;
		/// </summary>
		public object MaxValue
		{
			get
			{
				return this.maxValue;
			}
			set
			{
				this.maxValue = value;
			}
		}

		public object CategoryName
		{
			get
			{
				return this.categoryName;
			}
		}

        /// <summary>
        /// Gets or sets whether to use bin range to display.
        /// </summary>
		public bool UseBin
		{
			get
			{
				return this.useBin;
			}
			set
			{
				this.useBin = value;
			}
		}
		public string Value
		{
			get
			{
				if (this.useBin)
				{
					string strAppearance = ""; 
					
					// A comma separates the bounds only when both brackets are present; an open
					// range prints its single bound, e.g. min 1, max 5, exclusive min, inclusive
					// max gives "(1,5]".
					if (!string.IsNullOrEmpty(this.StartBraket) && !string.IsNullOrEmpty(this.EndBracket))
					{
						strAppearance = this.StartBraket + "{0},{1}" + this.EndBracket;
					}
					else
					{
						strAppearance = this.StartBraket + "{0}{1}" + this.EndBracket;
					}
					return string.Format(strAppearance, this.minValue != null ? this.minValue.ToString() : "", this.maxValue != null ? this.maxValue.ToString() : ""); 
				}
				else
					return this.categoryName.ToString();
			}
		}

		internal BinApperance()
		{

		}

		/// <summary>
		/// Create a custom bin appearance depending the bin position set.
		/// </summary>
		/// <param name="isEqualMin">Whether the bin includes its start value.</param>
		/// <param name="isEqualMax">Whether the bin includes its end value.</param>
		/// <param name="startVal">The start value of the bin, or null for an open start.</param>
		/// <param name="endVal">The end value of the bin, or null for an open end.</param>
		internal BinApperance(bool isEqualMin, bool isEqualMax, object startVal, object endVal)
		{
			this.isEqualMin = isEqualMin;
			this.isEqualMax = isEqualMax;
			this.minValue = startVal;
			this.maxValue = endVal;
			this.useBin = true;
		}

		internal BinApperance(object categoryName)
		{
			this.categoryName = categoryName;
			this.useBin = false;
		}

		/// <summary>
		/// Find the data points fall in which bin.
		/// </summary>
		/// <param name="value">The data point value.</param>
		/// <param name="listBin">The bins to search.</param>
		/// <returns>The index of the bin, or -1 if no bin contains the value.</returns>
		internal static int FindBin(double value, IList<BinApperance> listBin)
		{
			// Bins are tested in list order and the first match wins, so overlapping bins resolve
			// to the earliest one.
			int countBin = listBin.Count;

			for (int binIndex = 0; binIndex < countBin; binIndex++)
			{
				bool allowBin = true;
				BinApperance currentBin = listBin[binIndex];

				if (currentBin.minValue != null)
				{
					// A null bound leaves that side open; each bound is inclusive or exclusive by
					// its IsEqual flag. Bounds must convert to double.
					allowBin = allowBin && currentBin.isEqualMin? value >= Convert.ToDouble(currentBin.minValue) : 
						value > Convert.ToDouble(currentBin.minValue);
					if (!allowBin)
						continue;
				}

				if (currentBin.maxValue != null)
				{
					allowBin = allowBin && currentBin.isEqualMax? value <= Convert.ToDouble(currentBin.maxValue):
						value < Convert.ToDouble(currentBin.maxValue);
					if (!allowBin)
						continue;
				}

				if (allowBin)
					return binIndex;
			}
			// Returned when no bin accepts the value, including for an empty list.
			return -1;
		}

		#region "ICustomTypeDescriptor Members"
		public AttributeCollection GetAttributes()
		{
			return new AttributeCollection(null);
		}

		public string GetClassName()
		{
			return null;
		}

		public string GetComponentName()
		{
			return null;
		}

		public TypeConverter GetConverter()
		{
			return null;
		}

		public EventDescriptor GetDefaultEvent()
		{
			return null;
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return null;
		}

		public object GetEditor(System.Type editorBaseType)
		{
			return null;
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return new EventDescriptorCollection(null);
		}

		public EventDescriptorCollection GetEvents()
		{
			return new EventDescriptorCollection(null);
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// Exposes the type's own properties so property grids show the bin's public members.
			return TypeDescriptor.GetProperties(typeof(BinApperance), attributes, true);
		}

		public PropertyDescriptorCollection GetProperties()
		{
			return TypeDescriptor.GetProperties(typeof(BinApperance));
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
		#endregion

		#region "Serialization"
		protected BinApperance(SerializationInfo info, StreamingContext context)
		{
			this.minValue = info.GetValue("minValue", typeof(object));
			this.maxValue = info.GetValue("maxValue", typeof(object));
			this.useBin = (bool)info.GetValue("useBin", typeof(bool));
			this.isEqualMin = (bool)info.GetValue("isEqualMin", typeof(bool));
			this.isEqualMax = (bool)info.GetValue("isEqualMax", typeof(bool));
			this.categoryName = info.GetValue("categoryName", typeof(object));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("minValue", this.minValue);
			info.AddValue("maxValue", this.maxValue);
			info.AddValue("useBin", this.useBin);
			info.AddValue("isEqualMin", this.isEqualMin);
			info.AddValue("isEqualMax", this.isEqualMax);
			info.AddValue("categoryName", this.categoryName);
		}
		#endregion
	}

	#endregion
}
