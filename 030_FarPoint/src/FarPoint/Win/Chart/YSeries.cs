using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Base for series drawn in a YPlotArea: the values are plotted against the categories of its
	/// index axis and one of its value axes, chosen by a non-negative id.
	/// </summary>
	[Serializable]
	public abstract class YSeries : Series
	{
		private const int DefaultYAxisId = 0;
		private const bool DefaultLabelContainsCategoryName = false;

		/// <summary>
		/// The category names, created in the constructor and never replaced.
		/// </summary>
		internal StringCollection categoryData;
		private int yAxisId;
		private bool labelContainsCategoryName;

		/// <summary>
		/// Creates a YSeries instance.
		/// </summary>
		protected YSeries()
		{
			this.categoryData = new StringCollection();
			this.yAxisId = DefaultYAxisId;
			this.labelContainsCategoryName = DefaultLabelContainsCategoryName;
			this.categoryData.Changed += new EventHandler(this.CategoryNames_Changed);
		}

		/// <summary>
		/// Copy ctor; the category names are copied into a new collection.
		/// </summary>
		protected YSeries(YSeries series)
			: base(series)
		{
			this.categoryData = new StringCollection(series.categoryData);
			this.yAxisId = series.yAxisId;
			this.labelContainsCategoryName = series.labelContainsCategoryName;
			this.categoryData.Changed += new EventHandler(this.CategoryNames_Changed);
		}

		/// <summary>
		/// Restores a series written by GetObjectData; missing entries keep their defaults.
		/// </summary>
		internal YSeries(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			this.yAxisId = DefaultYAxisId;
			this.labelContainsCategoryName = DefaultLabelContainsCategoryName;
			SerializationInfoEnumerator entries = info.GetEnumerator();
			while (entries.MoveNext())
			{
				switch (entries.Current.Name)
				{
					case "CategoryNames":
						this.categoryData = entries.Current.Value as StringCollection;
						break;
					case "YAxisId":
						this.yAxisId = (int)entries.Current.Value;
						break;
					case "LabelContainsCategoryName":
						this.labelContainsCategoryName = (bool)entries.Current.Value;
						break;
				}
			}
			if (this.categoryData == null)
			{
				this.categoryData = new StringCollection();
			}
			this.categoryData.Changed += new EventHandler(this.CategoryNames_Changed);
		}

		/// <summary>
		/// Gets the collection of category names shown on the index axis.
		/// </summary>
		[FpCategory("Category_Data")]
		[ResourceKey("Series_CategoryNames")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual StringCollection CategoryNames
		{
			get
			{
				return this.categoryData;
			}
		}

		/// <summary>
		/// Gets or sets the id of the value axis the series is plotted against.
		/// </summary>
		[DefaultValue(DefaultYAxisId)]
		[ResourceKey("YAxisId")]
		public virtual int YAxisId
		{
			get
			{
				return this.yAxisId;
			}
			set
			{
				// Setting the same value returns early; a negative id throws.
				if (this.yAxisId != value)
				{
					if (value < 0)
					{
						throw new ArgumentOutOfRangeException("value");
					}
					this.yAxisId = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the category name is included in the data point labels.
		/// </summary>
		[FpCategory("Category_Labels")]
		[DefaultValue(DefaultLabelContainsCategoryName)]
		[ResourceKey("Series_LabelContainsCategoryName")]
		public bool LabelContainsCategoryName
		{
			get
			{
				return this.labelContainsCategoryName;
			}
			set
			{
				if (this.labelContainsCategoryName != value)
				{
					this.labelContainsCategoryName = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		private void CategoryNames_Changed(object sender, EventArgs e)
		{
			this.OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// True when every category name that is not empty reads as a number in the current
		/// culture; such names are never taken for dates.
		/// </summary>
		internal bool IsCategoryNumeric()
		{
			double number;
			foreach (string name in this.CategoryNames)
			{
				if (!string.IsNullOrEmpty(name) && !double.TryParse(name, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out number))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The smallest finite category value (a day number for date categories); double.MaxValue
		/// when there is none.
		/// </summary>
		internal double GetMinimum()
		{
			List<double> values;
			ChartHelpers.GetCategoryValues(out values, this);
			double minimum = double.MaxValue;
			if (values != null)
			{
				foreach (double value in values)
				{
					if (ChartHelpers.IsFiniteValue(value))
					{
						minimum = Math.Min(minimum, value);
					}
				}
			}
			return minimum;
		}

		/// <summary>
		/// The largest finite category value; double.MinValue when there is none.
		/// </summary>
		internal double GetMaximum()
		{
			List<double> values;
			ChartHelpers.GetCategoryValues(out values, this);
			double maximum = double.MinValue;
			if (values != null)
			{
				foreach (double value in values)
				{
					if (ChartHelpers.IsFiniteValue(value))
					{
						maximum = Math.Max(maximum, value);
					}
				}
			}
			return maximum;
		}

		/// <summary>
		/// Places the points of a date axis: one entry for each axis slot (day start, start + 1 ...),
		/// holding the first point whose category falls on that day, or -1 when none does; the
		/// slots that get a point are marked used. Returns -1, with no entries, when the series
		/// gives no category values.
		/// </summary>
		internal int GetCategoryEntries(bool[] used, int start, out List<SeriesEntry> entries, AxisScale scale)
		{
			List<double> values;
			ChartHelpers.GetCategoryValues(out values, this);
			entries = null;
			if (values == null)
			{
				return -1;
			}
			entries = new List<SeriesEntry>(used.Length);
			for (int slot = 0; slot < used.Length; slot++)
			{
				entries.Add(new SeriesEntry(-1, start + slot));
			}
			for (int i = 0; i < values.Count; i++)
			{
				if (ChartHelpers.IsFiniteValue(values[i]))
				{
					int slot = (int)Math.Floor(values[i]) - start;
					if (slot >= 0 && slot < used.Length && !used[slot])
					{
						entries[slot] = new SeriesEntry(i, values[i]);
						used[slot] = true;
					}
				}
			}
			return entries.Count;
		}

		#region Serialization

		public override XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the axis id and the category name flag; a missing attribute keeps the default.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			string yAxisIdText = reader.GetAttribute("YAxisId");
			if (yAxisIdText != null)
			{
				this.yAxisId = int.Parse(yAxisIdText, CultureInfo.InvariantCulture);
			}
			string containsCategoryText = reader.GetAttribute("LabelContainsCategoryName");
			if (containsCategoryText != null)
			{
				this.labelContainsCategoryName = bool.Parse(containsCategoryText);
			}
			base.ReadXml(reader);
		}

		/// <summary>
		/// Writes only attributes; the caller has opened the element, and the category names are
		/// written by the derived series.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("YAxisId", this.yAxisId.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("LabelContainsCategoryName", this.labelContainsCategoryName.ToString());
			base.WriteXml(writer);
		}

		internal override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("CategoryNames", this.categoryData);
			info.AddValue("YAxisId", this.yAxisId);
			info.AddValue("LabelContainsCategoryName", this.labelContainsCategoryName);
		}

		#endregion
	}
}
