/*
 * Groups several line series so they can be drawn stacked, and presents them as one Y series whose
 * point count is the largest member's count. Its own settings are a gap depth limited to 0 through
 * 5 and a Percent flag, and any change to either one, or to the member collection, is reported
 * through OnChanged. The collection's Changed event is subscribed in both constructors and again
 * whenever XML reading replaces the collection, so edits to member series reach this object. In
 * XML it is a StackedLineSeries element: the two settings as attributes, then the base content,
 * then the member collection.
 */
using System;

namespace FarPoint.Win.Chart
{
	/// <summary><para>複数の折線データ系列を積み重ねた系列集合。</para></summary>
	/// <remarks><para><see cref="StackedLineSeries"/> は<see cref="ICompositeSeries"/>を実装し、折線を積み重ねて表現するための折線系列集合を保持します。<see cref="StackedLineSeries"/>に設定するサブ系列を変更するには、プロパティ<see cref="StackedLineSeries.Series"/>を使います。</para></remarks>
	[System.Serializable]
	[System.ComponentModel.TypeConverter(typeof(GenericTypeConverter<StackedLineSeries>))]
	public partial class StackedLineSeries : YSeries,
		FarPoint.Win.Chart.ICompositeSeries,
		System.ICloneable,
		System.Xml.Serialization.IXmlSerializable
	{
		/// <summary>新しいインスタンスを生成します。</summary>
		public StackedLineSeries()
		{
			// The collection is created before the subscription below, and every path that assigns
			// m_series (both constructors and ReadSeriesCollection) attaches OnCollectionChanged
			// to the new instance.
			m_series = new LineSeriesCollection();
			m_gapDepth = DefaultGapDepth;
			m_percent = DefaultPercent;

			m_series.Changed += OnCollectionChanged;
		}

		/// <summary>指定された折線系列から新しいインスタンスを生成します。</summary>
		/// <param name="group">コピー元の折線系列。</param>
		public StackedLineSeries(StackedLineSeries group)
			: base(group)
		{
			// The members come from the source through the LineSeriesCollection copy constructor,
			// and the new collection gets its own subscription so this instance reports changes to
			// its own members.
			m_series = new LineSeriesCollection(group.m_series);
			m_gapDepth = group.m_gapDepth;
			m_percent = group.m_percent;

			m_series.Changed += OnCollectionChanged;
		}

		/// <summary>折線を複製します。</summary>
		/// <returns>複製した折線。</returns>
		public object Clone()
		{
			// Cloning goes through the copy constructor, so the copy gets the base state, its own
			// member collection built from this one, and the same GapDepth and Percent.
			return new StackedLineSeries(this);
		}
		#region IListData メンバ

		/// <summary>系列に含まれるデータ点数を取得します。</summary>
		/// <value>積み重ねる折線の中でデータ点数が最も大きい折線のデータ点数。</value>
		/// <remarks>プロパティ<see cref="StackedLineSeries.Count"/> では、 プロパティ<see cref="StackedLineSeries.Series"/>で指定した積み重ねる折線のデータ点数の内、もっとも大きな値を取得します。</remarks>
		[System.ComponentModel.Browsable( false )]
		[FpCategory( "Category_Data" )]
        [ResourceKey("Count")]
		public override int Count
		{
			get
			{
				// Starting at 0 makes an empty member collection report 0 points; otherwise the
				// largest member count wins, e.g. members with 3, 5 and 2 points give 5.
				int count = 0;
				foreach (LineSeries series in m_series)
					count = System.Math.Max( count, series.Count );
				return count;
			}
		}


		#endregion

		#region ISeries メンバ
		/// <summary>積み重ねる折線系列の集合を取得します。</summary>
		/// <value><see cref="LineSeriesCollection"/>。</value>
		/// <remarks><para>プロパティ<see cref="StackedLineSeries.Series"/>は、積み重ねて表現するための折線系列の集合を保持します。</para></remarks>
		[System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content )]
		[FpCategory( "Category_Data" )]
		[ResourceKey("StackedLine_Series")]
		public LineSeriesCollection Series
		{
			get { return m_series; }
		}
		#endregion

		#region ICompositeSeries メンバ

		/// <summary>積み重ねる系列の集合を取得します。</summary>
		/// <value><see cref="LineSeriesCollection"/>。</value>
		/// <remarks><para>プロパティ<see cref="ICompositeSeries.Series"/>は、積み重ねて表現するための折線系列の集合を保持します。</para></remarks>
		System.Collections.Generic.IList<Series> ICompositeSeries.Series
		{
			// Returns the same collection object as Series, typed as IList<Series>, so both views
			// see the same members.
			get { return this.m_series; /* LineSeriesCollection implements IList<Series> */ }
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
				// An equal value returns at once with no range check and no event; only a real
				// change is validated and reported.
				if (m_gapDepth != value)
				{
					// Written as negated comparisons so that NaN, which fails both comparisons, is
					// rejected along with values outside 0..5; for example 5.5 and -0.1 throw,
					// while 0 and 5 are accepted.
					if (!(value >= 0f) || !(value <= 5f))
						throw new System.ArgumentOutOfRangeException( "value" );

					m_gapDepth = value;
					OnChanged( System.EventArgs.Empty );
				}
			}
		}

		/// <summary>積み重ね線を通常の積み上げモードか、相対的な積み上げモードかを true から false で取得または設定します。</summary>
		/// <value>１つの折線を積みあげるか、相対的な積み重ね線を表示が可能かどうかを設定します。</value>
		/// <remarks><para>積み重ね線を相対的に描画するか、値を積み上げて通常の積み重ね線を描画するかを設定できます。初期値でDefaultPercent（false）となります。</para></remarks>
		[FpCategory( "Category_Appearance" )]
		[System.ComponentModel.DefaultValue( DefaultPercent )]
		[ResourceKey("StackedLine_Percent")]
		public System.Boolean Percent
		{
			get { return m_percent; }
			set
			{
				// Like GapDepth, Percent raises OnChanged only when the value actually flips.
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
			// Re-declared only to attach Browsable(false) and EditorBrowsable(Never), which hide
			// it from the property grid and editor completion; the object returned is the base's
			// own.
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
			// Attributes are read while the reader is still on this element's start tag, before
			// base.ReadXml is handed the reader; the field is set directly, so the 0..5 check and
			// the Changed event of GapDepth are bypassed.
			m_gapDepth = (System.Single)gtc.FromInvariantString( reader.GetAttribute( "GapDepth" ) );

			// bool.Parse accepts the "True" or "False" text that bool.ToString writes in WriteXml,
			// in any letter case; a missing attribute gives null, and bool.Parse throws on null.
			m_percent = bool.Parse(reader.GetAttribute("Percent"));

			base.ReadXml(reader);
		}

		/// <summary>XML の要素を読み取ります。</summary>
		/// <param name="reader">XML の入力元である<see cref="System.Xml.XmlReader"/>。</param>
		/// <returns>要素を読み取った場合は true、それ以外の場合は false。</returns>
		protected override bool ReadXmlElement( System.Xml.XmlReader reader )
		{
			// Child elements go to the base type first; only one it does not handle is tested as
			// the member collection, and false tells the caller nothing here consumed it.
			if (base.ReadXmlElement( reader ))
				return true;
			else if (ReadSeriesCollection( reader ))

				return true;
			else
				return false;
		}

		private bool ReadSeriesCollection( System.Xml.XmlReader reader )
		{
			// The end-tag test keeps a closing LineSeriesCollection tag from being taken as a new
			// collection to read.
			if ((reader.Name == "LineSeriesCollection") && (reader.NodeType != System.Xml.XmlNodeType.EndElement))
			{
				// A fresh collection replaces the current one instead of appending to it, and it
				// gets the same Changed subscription the constructors give.
				m_series = new LineSeriesCollection();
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
			// GapDepth and Percent have to come straight after WriteStartElement, since XmlWriter
			// rejects attributes once child content has been written; that is why they precede
			// base.WriteXml.
			writer.WriteStartElement( "StackedLineSeries" );

			ChartHelpers.IValueConverter gtc;
			gtc = ChartHelpers.ValueConverters.CreateValueConverter( typeof(System.Single) );
			writer.WriteAttributeString( "GapDepth", gtc.ToInvariantString( m_gapDepth ) );

			writer.WriteAttributeString("Percent", m_percent.ToString());

			// The base content is written inside this element, followed by the member collection,
			// which ReadSeriesCollection later recognizes by its element name.
			base.WriteXml(writer);

			((System.Xml.Serialization.IXmlSerializable)this.m_series).WriteXml( writer );

			writer.WriteEndElement();
		}

		#endregion
		#endregion
		#region 宣言部
		/// <summary>積み重ね線の奥行きの深さを0.0から5.0で取得または設定するプロパティ<see cref="StackedLineSeries.GapDepth"/> の初期値。</summary>
		private const float DefaultGapDepth    = 1.5f;
		/// <summary>積み重ね線を通常の積み上げモードか、相対的な積み上げモードかを true から false で取得または設定するプロパティ<see cref="StackedLineSeries.Percent"/> の初期値。</summary>
		private const bool DefaultPercent = false;
		#endregion
		#region インスタンス変数
		/// <summary>
		/// Member series to stack; replaced as a whole only by ReadSeriesCollection, which
		/// subscribes to the new instance.
		/// </summary>
		private LineSeriesCollection m_series;
		/// <summary>
		/// Kept within 0 to 5 when set through GapDepth; starts at 1.5.
		/// </summary>
		private float m_gapDepth;
		private bool m_percent;
		#endregion

		#region イベント処理
		/// <summary>
		/// Relays any change in the member collection as a change of this series, passing
		/// EventArgs.Empty instead of the collection's own event data.
		/// </summary>
		private void OnCollectionChanged( object sender, System.EventArgs e )
		{
			OnChanged( System.EventArgs.Empty );
		}
		#endregion
	}
}
