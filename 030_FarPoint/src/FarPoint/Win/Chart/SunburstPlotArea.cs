/*
 * Represents the plot area of a sunburst chart: a PlotArea with a back wall, a starting depth of
 * 0.125, and the multi-series color option blocked. The wall's Changed event is forwarded as this
 * area's Changed in every constructor, in the BackWall setter and when ReadXml creates a wall, so
 * a wall edit is reported like any plot-area edit. In XML it is a SunburstPlotArea element holding
 * a BackWall element and then the base plot-area content. Binary serialization adds a BackWall
 * entry to the base data and reads it back in the protected constructor.
 */
using System;

namespace FarPoint.Win.Chart
{
	/// <summary><para>サンバーストグラフの描画領域を表します。</para></summary>
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(GenericTypeConverter<SunburstPlotArea>))]
	[System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.SunburstPlotAreaPointFSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public partial class SunburstPlotArea : PlotArea, System.ICloneable, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback
	{
		/// <summary>描画領域の奥行きの初期値。</summary>
		private const float DefaultDepth = 0.125F;
		/// <summary>
		/// Non-null after the default and copy constructors and the setter; the deserialization
		/// constructor can leave it null.
		/// </summary>
		private Wall m_backWall;

		#region MultiSeries

		/// <summary>VaryColorMultiSeries</summary>
		[System.ComponentModel.Browsable( false )]
		[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
		[Obsolete( "This chart does not support this property.", true )]
		public override bool VaryColorMultiSeries
		{
			// Obsolete with error set to true turns any reference to this property into a compile
			// error, and the browsable attributes hide it from designers.
			get { return base.VaryColorMultiSeries; }
			set { base.VaryColorMultiSeries = value; }
		}
		#endregion
		/// <summary>指定されたインスタンスパラメータ値を使用して、<see cref="SunburstPlotArea"/> クラスの新しいインスタンスを初期化します。</summary>
		public SunburstPlotArea()
		{
			// A new area starts with Wall(true), whereas the copy constructor copies the source's
			// wall.
			m_backWall = new Wall(true);
			// Set through the inherited Depth property, so a new area starts at 0.125.
			Depth = DefaultDepth;	

			m_backWall.Changed += new EventHandler( OnBackWallChanged);
		}

		/// <summary>指定された<see cref="SunburstPlotArea"/>を使用して、<see cref="SunburstPlotArea"/> クラスの新しいインスタンスを初期化します。</summary>
		/// <param name="plotArea"><see cref="SunburstPlotArea"/>。</param>
		public SunburstPlotArea(SunburstPlotArea plotArea)
			: base(plotArea)
		{
			if (plotArea == null)
				throw new System.ArgumentNullException( "plotArea" );

			// Wall's copy constructor gives the copy its own wall object, which gets its own
			// subscription.
			m_backWall = new Wall(plotArea.BackWall);
			m_backWall.Changed += new EventHandler(OnBackWallChanged);
		}

		/// <summary>描画領域の後ろに表示する壁を取得または設定します。</summary>
		/// <value>描画領域の後ろに表示する壁。</value>
		[ResourceKey( "BackWall" )]
		public Wall BackWall
		{
			get { return m_backWall; }
			set
			{
				// Assigning the current wall again does nothing; a different wall must be
				// non-null.
				if (m_backWall != value)
				{
					if (value == null)
						throw new System.ArgumentNullException( "value" );

					// A new delegate over the same target and method compares equal, so -= removes
					// the handler added earlier and the old wall no longer reports here.
					m_backWall.Changed -= new EventHandler(OnBackWallChanged);
					m_backWall = value;

					m_backWall.Changed += new EventHandler(OnBackWallChanged);

					OnChanged(System.EventArgs.Empty);
				}
			}
		}

		private void OnBackWallChanged( object sender, System.EventArgs e)
		{
			// Any wall change becomes a change of the area, with EventArgs.Empty as data.
			OnChanged(System.EventArgs.Empty);
		}

		#region ICloneable メンバー

		/// <summary>現在のインスタンスのコピーである新しいオブジェクトを作成します。</summary>
		/// <returns>このインスタンスのコピーである新しいオブジェクト。</returns>
		public object Clone()
		{
			return new SunburstPlotArea(this);
		}

		#endregion
		#region IXmlSerializable メンバー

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
			// Walks nodes until </SunburstPlotArea>, picking out the BackWall wrapper and the base
			// PlotArea element.
			while (reader.Read())
			{
				if (reader.Name == "BackWall")
				{
					// ReadStartElement steps past the <BackWall> wrapper written by WriteXml, so
					// Wall.ReadXml starts on the wall's own content.
					reader.ReadStartElement();
					// A new Wall is built for the stored data and gets the same subscription as in
					// the constructors.
					m_backWall = new Wall();
					((System.Xml.Serialization.IXmlSerializable)m_backWall).ReadXml( reader );

					m_backWall.Changed += new EventHandler(OnBackWallChanged);

					reader.Read();
				}
				else if ((reader.Name == "PlotArea") && (reader.NodeType != System.Xml.XmlNodeType.EndElement))
				{
					// Base content is read only from a PlotArea start tag; its end tag is passed
					// over.
					base.ReadXml( reader );
				}
				else if ((reader.Name == "SunburstPlotArea") && (reader.NodeType == System.Xml.XmlNodeType.EndElement))
					break;
			}
		}

		/// <summary>WriteXml 情報を書き込みます。</summary>
		/// <param name="writer">XML の出力先である<see cref="System.Xml.XmlWriter"/>。</param>
		public override void WriteXml( System.Xml.XmlWriter writer )
		{
			writer.WriteStartElement( "SunburstPlotArea" );

			// The wall is wrapped in its own BackWall element, which ReadXml matches by name
			// before handing the inner content to Wall.ReadXml.
			writer.WriteStartElement( "BackWall" );
			((System.Xml.Serialization.IXmlSerializable)m_backWall).WriteXml( writer );
			writer.WriteEndElement();

			base.WriteXml( writer );
			
			writer.WriteEndElement();
		}

		#endregion
		#region ISerializable メンバ

		/// <summary><see cref="SunburstPlotArea"/>クラスのインスタンスを、指定した<see cref="System.Runtime.Serialization.SerializationInfo"/> および <see cref="System.Runtime.Serialization.StreamingContext"/>で初期化します。</summary>
		/// <param name="info">シリアル化データ。</param>
		/// <param name="context">シリアル化のコンテキスト。</param>
		protected SunburstPlotArea( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
			:
			base( info, context )
		{
			// The wall gets the same Changed subscription as in the other constructors.
			m_backWall = (Wall)info.GetValue( "BackWall", typeof(Wall) );
			// A null BackWall entry leaves m_backWall null and skips the subscription.
			if (m_backWall != null)
				m_backWall.Changed += new EventHandler(OnBackWallChanged);
		}

		/// <summary>指定された<see cref="System.Runtime.Serialization.SerializationInfo"/> を使用して <see cref="SunburstPlotArea"/> クラスのインスタンスをシリアル化します。</summary>
		/// <param name="info">シリアル化データ。</param>
		/// <param name="context">シリアル化のコンテキスト。</param>
		public virtual void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
		{
			base.GetObjectData( info, context );
			// The key "BackWall" must match the one the deserialization constructor reads with
			// GetValue.
			info.AddValue( "BackWall", m_backWall );
		}

		#endregion
	}
}
