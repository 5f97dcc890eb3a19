namespace FarPoint.Win.Chart
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.Serialization;

	/// <summary>
	/// <para>Represents the Pareto series: a histogram whose bins are sorted from the largest to the
	/// smallest, with a line showing the cumulative share of the total.</para>
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GenericTypeConverter<ParetoSeries>))]
	public class ParetoSeries : HistogramSeries
	{
		/// <summary>
		/// The cumulative shares plotted by the line, from 0 to 1.
		/// </summary>
		DoubleCollection cumulativeValues = new DoubleCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="ParetoSeries"/> class.
		/// </summary>
		public ParetoSeries()
		{
			this.Series.Add(new HistogramLine());
		}

		/// <summary>
		/// Creates a copy of the given Pareto series.
		/// </summary>
		public ParetoSeries(ParetoSeries series) : base(series)
		{
		}

		/// <summary>
		/// Creates the series from serialized data.
		/// </summary>
		protected ParetoSeries(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Creates a copy of this series.
		/// </summary>
		public override object Clone()
		{
			return new ParetoSeries(this);
		}

		/// <summary>
		/// <para>Gets the line series that plots the cumulative share of the bins.</para>
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ResourceKey("ParetoLine")]
		public HistogramLine ParetoLine
		{
			get
			{
				EnsureCalculated();
				if (this.Series.Count > 1)
					return this.Series[1] as HistogramLine;
				return null;
			}
		}

		/// <summary>
		/// Works out the bins, then orders them from the largest count to the smallest.
		/// </summary>
		internal override void CalculateBins()
		{
			base.CalculateBins();
			int count = Math.Min(this.binApperances.Count, this.CalculatedValues.Count);
			List<int> order = new List<int>();
			for (int i = 0; i < count; i++)
				order.Add(i);
			double[] values = new double[count];
			BinApperance[] bins = new BinApperance[count];
			for (int i = 0; i < count; i++)
			{
				values[i] = this.CalculatedValues[i];
				bins[i] = this.binApperances[i];
			}
			// Stable: bins of equal count keep their order.
			order.Sort(delegate(int a, int b)
			{
				int c = values[b].CompareTo(values[a]);
				return c != 0 ? c : a.CompareTo(b);
			});
			for (int i = 0; i < count; i++)
			{
				this.CalculatedValues[i] = values[order[i]];
				this.binApperances[i] = bins[order[i]];
			}
			this.cumulativeValues.Clear();
			double total = 0;
			for (int i = 0; i < count; i++)
				total += values[i];
			double sum = 0;
			for (int i = 0; i < count; i++)
			{
				sum += values[order[i]];
				this.cumulativeValues.Add(total > 0 ? sum / total : 0);
			}
		}

		/// <summary>
		/// Updates the source and plot data of the bar and of the line.
		/// </summary>
		internal override void BindBarDataSources()
		{
			base.BindBarDataSources();
			this.isSettingDataSourceInternal = true;
			try
			{
				HistogramLine line = this.Series.Count > 1 ? this.Series[1] as HistogramLine : null;
				if (line != null)
				{
					line.CategoryNames.DataSource = this.binApperances;
					line.CategoryNames.DataField = "Value";
					line.Values.DataSource = this.cumulativeValues;
					if (line.SeriesNameDataSource == null)
						line.SeriesName = this.SeriesName;
				}
			}
			finally
			{
				this.isSettingDataSourceInternal = false;
			}
		}
	}
}
