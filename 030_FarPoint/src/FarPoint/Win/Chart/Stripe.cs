/*
 * Describes one band of a chart between two coordinates, From and To, drawn with an optional Fill.
 * The setters compare with the current value first and raise Changed only on a real change, after
 * rejecting NaN and infinite coordinates, while the constructors and ReadXml set the fields
 * directly without raising it. In XML a stripe is a Stripe element whose Fill, From and To
 * attributes go through the chart's value converters, with Fill left out when it is null. The
 * Changed handler list sits in a field marked NonSerialized.
 */
using System;

namespace FarPoint.Win.Chart
{
	/// <summary><para>ストライブを表すクラス。格子状の帯を作成することができます。</para></summary>
	[System.Serializable]
	[System.ComponentModel.TypeConverter( typeof(GenericTypeConverter<Stripe>) )]
	public partial class Stripe
		: System.Xml.Serialization.IXmlSerializable
	{
		#region コンストラクタ
		/// <summary>表示位置が指定されていないストライプを作成します。</summary>
		public Stripe()
		{
			// Both coordinates start at 0 and there is no Fill, so a default stripe spans zero
			// width until From and To are set.
			m_from = DefaultFrom;
			m_to = DefaultTo;
			m_fill = null;
		}

		/// <summary>表示位置が指定さたストライプを作成します。</summary>
		/// <param name="from">開始位置の座標。</param>
		/// <param name="to">終了位置の座標。</param>
		/// <param name="fill">ストライプに表示する背景。</param>
		public Stripe(double from, double to, Fill fill)
		{
			// The negated tests reject NaN, which fails every comparison, and positive or negative
			// infinity, which lie outside MinValue..MaxValue; no order between from and to is
			// required.
			if (!(double.MinValue <= from) || !(from <= double.MaxValue))
				throw new System.ArgumentOutOfRangeException("from");
			if (!(double.MinValue <= to) || !(to <= double.MaxValue))
				throw new System.ArgumentOutOfRangeException("to");

			m_from = from;
			m_to = to;
			m_fill = fill;
		}

		/// <summary>既存の<see cref="Stripe"/>と同じ設定でストライプを作成します。</summary>
		/// <param name="stripe">コピー元のストライプ。</param>
		public Stripe(Stripe stripe)
		{
			this.m_from = stripe.m_from;
			this.m_to = stripe.m_to;
			// Only the reference is assigned, so the copy and the source share one Fill object;
			// Changed subscribers are not carried over.
			this.m_fill = stripe.m_fill;
		}

		/// <summary>ストライプを複製します。</summary>
		/// <returns>複製したストライプ。</returns>
		public object Clone()
		{
			return new Stripe(this);
		}


		#endregion
		#region プロパティ

		/// <summary>ストライプに表示する色を設定または取得します。</summary>
		/// <value>背景のインスタンス。初期値はnull。</value>
		[ResourceKey("Stripe_Fill")]
		public Fill Fill
		{
			get { return m_fill; }
			set
			{
				// Null is accepted and means no fill; Changed is raised only when the value
				// differs from the current one.
				if (m_fill != value)
				{
					m_fill = value;
					OnChanged(System.EventArgs.Empty);
				}
			}
		}

		/// <summary>ストライプの開始位置の座標を取得または設定します。</summary>
		/// <value>開始位置の座標。</value>
		/// <remarks>開始位置の座標（double型）を指定します。</remarks>
		[ResourceKey("From")]
		public double From
		{
			get { return m_from; }
			set
			{
				if (m_from != value)
				{
					// Same check as the constructor; NaN always reaches it because NaN != NaN is
					// true, and then throws.
					if (!(double.MinValue <= value) || !(value <= double.MaxValue))
						throw new System.ArgumentOutOfRangeException("value");
					m_from = value;
					OnChanged(System.EventArgs.Empty);
				}
			}
		}

		/// <summary>終了位置の座標を取得または設定します。</summary>
		/// <value>終了位置の座標。</value>
		/// <remarks>終了位置の座標（double型）を指定します。</remarks>
		[ResourceKey("To")]
		public double To
		{
			get { return m_to; }
			set
			{
				if (m_to != value)
				{
					if (!(double.MinValue <= value) || !(value <= double.MaxValue))
						throw new System.ArgumentOutOfRangeException("value");
					m_to = value;
					OnChanged(System.EventArgs.Empty);
				}
			}
		}

		#endregion
		#region 実装部

		#region IXmlSerializable メンバ

		/// <summary>XmlSchema 情報を生成します。</summary>
		/// <returns>XmlSchema 情報。現在機能はありません。</returns>
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary><see cref="System.Xml.XmlReader"/>を介した XML の読み取りを行います。</summary>
		/// <param name="reader">XML の入力元である<see cref="System.Xml.XmlReader"/>。</param>
		public void ReadXml( System.Xml.XmlReader reader )
		{
			ChartHelpers.IValueConverter ctFill, ctValue;
			ctFill = ChartHelpers.ValueConverters.CreateValueConverter( typeof(Fill) );
			ctValue = ChartHelpers.ValueConverters.CreateValueConverter( typeof(System.Double) );
			
			// Fields are set directly, so no Changed event is raised and the From/To checks are
			// skipped; Fill may be absent because WriteXml omits it when null.
			m_fill = (Fill)ctFill.FromInvariantString( reader.GetAttribute( "Fill" ) );
			m_from = (System.Double)ctValue.FromInvariantString( reader.GetAttribute( "From" ) );
			m_to = (System.Double)ctValue.FromInvariantString( reader.GetAttribute( "To" ) );
		}

		/// <summary>WriteXml 情報を書き込みます。</summary>
		/// <param name="writer">XML の出力先である<see cref="System.Xml.XmlWriter"/>。</param>
		public void WriteXml( System.Xml.XmlWriter writer )
		{
			// Only attributes are written, so a stripe is an element with no child content and
			// ReadXml needs to read just those attributes.
			writer.WriteStartElement( "Stripe" );

			ChartHelpers.IValueConverter ctFill, ctValue;
			ctFill = ChartHelpers.ValueConverters.CreateValueConverter( typeof(Fill) );
			ctValue = ChartHelpers.ValueConverters.CreateValueConverter( typeof(System.Double) );

			if (m_fill != null)
				writer.WriteAttributeString( "Fill", ctFill.ToInvariantString( m_fill ) );
			writer.WriteAttributeString( "From", ctValue.ToInvariantString( m_from ) );
			writer.WriteAttributeString( "To", ctValue.ToInvariantString( m_to ) );

			writer.WriteEndElement();
		}

		#endregion
		#endregion
		#region 宣言部
		/// <summary>ストライプに表示する色を設定または取得します。</summary>
		/// <remarks>ストライプ表示の背景のインスタンス。初期値はnull。</remarks>
		private const Fill DefaultFill = null;
		/// <summary>開始位置の座標を取得または設定するプロパティの初期値。</summary>
		private const double DefaultFrom = 0d;
		/// <summary>終了位置の座標を取得または設定するプロパティの初期値。</summary>
		private const double DefaultTo = 0d;
		#endregion
		#region インスタンス変数
		private Fill m_fill;
		private double m_from;
		private double m_to;
		#endregion

		#region イベント処理
		/// <summary>
		/// NonSerialized keeps the handler list out of binary serialization, so subscribers are not
		/// serialized with the stripe.
		/// </summary>
		[field: NonSerialized]
		private System.EventHandler _changed;
		public event System.EventHandler Changed
		{
			add
			{
				System.EventHandler onNew;
				System.EventHandler onWrite = this._changed;
				do
				{
					onNew = onWrite;
					// The combined delegate is stored only if _changed still holds the list read
					// at the start of this pass; if another thread replaced it meanwhile, the loop
					// retries with the list CompareExchange returned.
					System.EventHandler onOld = System.Threading.Interlocked.CompareExchange( ref _changed, (System.EventHandler) System.EventHandler.Combine( onNew, value ), onNew );
					onWrite = onOld;
				}
				while (onWrite != (object) onNew);
			}
			remove
			{
				System.EventHandler onNew;
				System.EventHandler onWrite = this._changed;
				do
				{
					onNew = onWrite;
					// Removal uses the same compare-and-retry loop; Delegate.Remove drops the last
					// occurrence of value, and an unknown handler leaves the list as it was.
					System.EventHandler onOld = System.Threading.Interlocked.CompareExchange(ref _changed, (System.EventHandler)System.Delegate.Remove(onNew, value), onNew);
					onWrite = onOld;
				}
				while (onWrite != (object)onNew);
			}
		}

		/// <summary><see cref="FarPoint.Win.Chart.Stripe.Changed"/> イベントを発生させます。</summary>
		/// <param name="e">イベントのデータ (<b>e</b> は <b>null</b>であでも構いません)。</param>
		protected virtual void OnChanged( System.EventArgs e )
		{
			// Raises Changed only when at least one handler is subscribed.
			if (_changed != null)
				_changed(this, e);
		}
		#endregion
	}

}
