/*
 * Groups several point series so they can be drawn stacked, and acts as one Y series whose point
 * count is the largest member's count. Two settings of its own, a gap depth held to 0 through 5
 * and a Percent flag, and the member collection all report changes through OnChanged. Each
 * constructor, and ReadSeriesCollection when it builds a new collection, hooks the collection's
 * Changed event to OnCollectionChanged. XML output is a StackedPointSeries element holding the
 * settings as attributes, the base content, and then the member collection.
 */
using System;

namespace FarPoint.Win.Chart
{
	/// <summary><para>複数のポイントデータ系列を積み重ねた系列集合。</para></summary>
	/// <remarks><para><see cref="ICompositeSeries"/>を実装し、ポイントを積み重ねて表現するためのポイント系列を保持します。<see cref="StackedPointSeries"/>に設定するサブ系列を変更するには、プロパティ<see cref="StackedPointSeries.Series"/>を使います。</para></remarks>
	[System.Serializable]
	[System.ComponentModel.TypeConverter(typeof(GenericTypeConverter<StackedPointSeries>))]
	public partial class StackedPointSeries : YSeries,
		FarPoint.Win.Chart.ICompositeSeries,
		System.ICloneable,
		System.Xml.Serialization.IXmlSerializable
	{
		/// <summary>新しいインスタンスを生成します。</summary>
		public StackedPointSeries()
		{
			// Built before the subscription below; each assignment of m_series in this class is
			// followed by attaching OnCollectionChanged.
			m_series = new PointSeriesCollection();
			m_gapDepth = DefaultGapDepth;
			m_percent = DefaultPercent;

			m_series.Changed += OnCollectionChanged;
		}

		/// <summary>指定されたポイント系列から新しいインスタンスを生成します。</summary>
		/// <param name="group">参考となるポイント系列。</param>
		public StackedPointSeries(StackedPointSeries group)
			: base(group)
		{
			// The PointSeriesCollection copy constructor supplies the members, and this instance
			// subscribes to its own new collection rather than to the source's.
			m_series = new PointSeriesCollection(group.m_series);
			m_gapDepth = group.m_gapDepth;
			m_percent = group.m_percent;

			m_series.Changed += OnCollectionChanged;
		}

		/// <summary>ポイントの複製を生成します。</summary>
		/// <returns>複製したポイント。</returns>
		public object Clone()
		{
			// The copy constructor does the work: base state, a member collection built from this
			// one, and equal GapDepth and Percent.
			return new StackedPointSeries( this );
		}
		#region IListData メンバ

		/// <summary>系列に含まれるデータ点数を取得します。</summary>
		/// <value>積み重ねるポイント系列中データ点数が最も大きいポイント系列のデータ点数。</value>
		/// <remarks>プロパティ<see cref="StackedPointSeries.Count"/> では、 プロパティ<see cref="StackedPointSeries.Series"/>で指定した積み重ねるポイントのデータ点数の内、もっとも大きな値を取得します。</remarks>
		[System.ComponentModel.Browsable( false )]
		[FpCategory( "Category_Data" )]
        [ResourceKey("Count")]
		public override int Count
		{
			get
			{
				// An empty member collection yields 0; otherwise the result is the longest member,
				// e.g. members of 4, 7 and 1 points give 7.
				int count = 0;
				foreach (PointSeries series in m_series)
					count = System.Math.Max( count, series.Count );
				return count;
			}
		}
		#endregion

		#region ICompositeSeries メンバ

		/// <summary>積み重ねるポイント系列の集合を取得します。</summary>
		/// <value><see cref="PointSeriesCollection"/>。</value>
		/// <remarks><para>プロパティ<see cref="StackedPointSeries.Series"/>は、積み重ねて表現するためのポイント系列の集合を保持します。</para></remarks>
		[System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content )]
		[FpCategory( "Category_Data" )]
		[ResourceKey("StackedPoint_Series")]
		public PointSeriesCollection Series
		{
			get { return m_series; }
		}
		/// <summary>
		/// Exposes the same collection object as the public Series property, typed for
		/// ICompositeSeries.
		/// </summary>
		System.Collections.Generic.IList<Series> ICompositeSeries.Series
		{
			get { return this.m_series; /* PointSeriesCollection implements IList<Series> */ }
		}


		#endregion
		#region プロパティ
		/// <summary>積み重ね線の奥行きの深さを0.0から5.0で取得または設定します。</summary>
		/// <value>積み重ね線の奥行きの深さ。</value>
		[FpCategory( "Category_Appearance" )]
		[System.ComponentModel.DefaultValue( DefaultGapDepth )]
		[ResourceKey("GapDepth")]
		public System.Single GapDepth
		{
			get { return m_gapDepth; }
			set
			{
				// Assigning the current value again does nothing, not even validation.
				if (m_gapDepth != value)
				{
					// NaN fails both comparisons and is rejected by the negated form, as are
					// values below 0 or above 5; 0 and 5 themselves are allowed.
					if (!(value >= 0f) || !(value <= 5f))
						throw new System.ArgumentOutOfRangeException( "value" );

					m_gapDepth = value;
					OnChanged( System.EventArgs.Empty );
				}
			}
		}

		/// <summary>積み重ね線を通常の積み上げモードか、相対的な積み上げモードかを true から false で取得または設定します。</summary>
		/// <value>１つのポイントを積みあげるか、相対的な積み重ね線を表示が可能かどうかを設定します。</value>
		/// <remarks><para>積み重ね線を相対的に描画するか、値を積み上げて通常の積み重ね線を描画するかを設定できます。初期値でDefaultPercent（false）となります。</para></remarks>
		[FpCategory( "Category_Appearance" )]
		[System.ComponentModel.DefaultValue( DefaultPercent )]
		[ResourceKey("StackedPoint_Percent")]
		public System.Boolean Percent
		{
			get { return m_percent; }
			set
			{
				// OnChanged fires only when the flag actually changes.
				if (m_percent != value)
				{
					m_percent = value;
					OnChanged( System.EventArgs.Empty );
				}
			}
		}

		/// <summary>カテゴリ名の集合を取得します。</summary>
		[System.ComponentModel.Browsable( false )]
		[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
		public new StringCollection CategoryNames
		{
			// Re-declared only to carry the attributes that hide it from the property grid and
			// editors; it returns the base's collection.
			get { return base.CategoryNames; }
		}
		#endregion
		#region 実装部

		#region IXmlSerializable メンバ

		/// <summary>XmlSchema 情報を生成します。</summary>
		/// <returns>XmlSchema 情報。現在機能はありません。</returns>
		public override System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary><see cref="System.Xml.XmlReader"/>を介した XML の読み取りを行います。</summary>
		/// <param name="reader">XML の入力元である<see cref="System.Xml.XmlReader"/>。</param>
		public override void ReadXml( System.Xml.XmlReader reader )
		{
			ChartHelpers.IValueConverter gtc;
			gtc = ChartHelpers.ValueConverters.CreateValueConverter( typeof(System.Single) );
			// Read from the start tag before base.ReadXml takes the reader, and stored straight
			// into the field, so no range check or Changed event happens.
			m_gapDepth = (System.Single)gtc.FromInvariantString( reader.GetAttribute( "GapDepth" ) );

			// Matches the "True"/"False" text written by bool.ToString in WriteXml; a missing
			// attribute makes bool.Parse throw on null.
			m_percent = bool.Parse(reader.GetAttribute("Percent"));

			base.ReadXml(reader);
		}

		/// <summary>XML の要素を読み取ります。</summary>
		/// <param name="reader">XML の入力元である<see cref="System.Xml.XmlReader"/>。</param>
		/// <returns>要素を読み取った場合は true、それ以外の場合は false。</returns>
		protected override bool ReadXmlElement( System.Xml.XmlReader reader )
		{
			// The base type sees each child element first; only elements it leaves are tried as
			// the member collection.
			if (base.ReadXmlElement( reader ))
				return true;
			else if (ReadSeriesCollection( reader ))
				return true;
			else
				return false;
		}

		private bool ReadSeriesCollection( System.Xml.XmlReader reader )
		{
			// A PointSeriesCollection end tag must not start a new read, hence the NodeType test.
			if ((reader.Name == "PointSeriesCollection") && (reader.NodeType != System.Xml.XmlNodeType.EndElement))
			{
				// The existing collection is replaced, not added to, and the new one gets the same
				// Changed subscription as in the constructors.
				m_series = new PointSeriesCollection();
				((System.Xml.Serialization.IXmlSerializable)m_series).ReadXml( reader );
				m_series.Changed += OnCollectionChanged;
				return true;
			}
			return false;
		}

		/// <summary>WriteXml 情報を書き込みます。</summary>
		/// <param name="writer">XML の出力先である<see cref="System.Xml.XmlWriter"/>。</param>
		public override void WriteXml( System.Xml.XmlWriter writer )
		{
			// Attributes are written before any child content, since XmlWriter refuses attributes
			// after content has been written.
			writer.WriteStartElement( "StackedPointSeries" );

			ChartHelpers.IValueConverter gtc;
			gtc = ChartHelpers.ValueConverters.CreateValueConverter( typeof(System.Single) );
			writer.WriteAttributeString( "GapDepth", gtc.ToInvariantString( m_gapDepth ) );

			writer.WriteAttributeString("Percent", m_percent.ToString());

			// Base content goes inside this element, then the member collection that
			// ReadSeriesCollection recognizes by name.
			base.WriteXml(writer);

			((System.Xml.Serialization.IXmlSerializable)this.m_series).WriteXml( writer );

			writer.WriteEndElement();
		}

		#endregion
		#endregion
		#region 宣言部
		/// <summary>積み重ね線の奥行きの深さを0.0から5.0で取得または設定するプロパティ<see cref="StackedPointSeries.GapDepth"/> の初期値。</summary>
		private const float DefaultGapDepth = 1.5f;
		/// <summary>積み重ね線を通常の積み上げモードか、相対的な積み上げモードかを true から false で取得または設定するプロパティ<see cref="StackedPointSeries.Percent"/> の初期値。</summary>
		private const bool DefaultPercent = false;
		#endregion
		#region インスタンス変数

		/// <summary>
		/// Member series to stack; replaced wholesale only while reading XML.
		/// </summary>
		private PointSeriesCollection m_series;
		/// <summary>
		/// Held to 0..5 by the GapDepth setter; starts at 1.5.
		/// </summary>
		private float m_gapDepth;
		private bool m_percent;

		#endregion
		#region イベント処理
		/// <summary>
		/// Passes a member-collection change on as a change of this series, with EventArgs.Empty as
		/// data.
		/// </summary>
		private void OnCollectionChanged( object sender, System.EventArgs e )
		{
			OnChanged( System.EventArgs.Empty );
		}
		#endregion
	}
}
