/*
 * Holds chart stripes in an ordered list that never contains null, and turns any change to the
 * list, or to a stripe in it, into one Changed event of its own. Each insertion path subscribes
 * the collection to the stripe's Changed event and each removal path unsubscribes it, so a stripe
 * stops reporting once it leaves the list. The non-generic IList members cast and forward to the
 * typed ones. In XML the collection is a Stripes element holding one Stripe element per item, in
 * list order. Both constructors are internal.
 */
namespace FarPoint.Win.Chart
{
	/// <summary>ストライプリストのクラス。ストライプを格納できます。</summary>
	[System.Serializable]
	[System.ComponentModel.Editor("FarPoint.Win.Chart.Design.StripeCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public partial class StripeCollection
		: System.Collections.ICollection,
		System.Collections.IEnumerable,
		System.Collections.Generic.ICollection<Stripe>,
		System.Collections.Generic.IEnumerable<FarPoint.Win.Chart.Stripe>,
		System.Collections.IList,
		System.Collections.Generic.IList<Stripe>,
		System.Xml.Serialization.IXmlSerializable
	{
		#region コンストラクタ
		/// <summary>新しいインスタンスを生成します。</summary>
		internal StripeCollection()
		{
			m_list = new System.Collections.Generic.List<Stripe>();
		}

		/// <summary>指定された<see cref="FarPoint.Win.Chart.StripeCollection"/>から、新しいインスタンスを生成します。</summary>
		internal StripeCollection( StripeCollection collection )
		{
			if (collection == null)
				throw new System.ArgumentNullException( "collection" );

			// Each stripe is cloned, so the new collection owns separate Stripe objects and
			// editing them does not raise the source's Changed, although each clone still shares
			// its Fill with its source; no event fires while copying.
			m_list = new System.Collections.Generic.List<Stripe>();
			for (int i = 0; i < collection.m_list.Count; i++)
			{
				Stripe stripe = (Stripe)collection.m_list[i].Clone();
				m_list.Add( stripe );

				stripe.Changed += m_stripe_Changed;
			}
		}


		#endregion
		#region ICollection メンバ

		/// <summary>要素の数を取得します。</summary>
		/// <value>要素の数。</value>
		public int Count
		{
			get { return m_list.Count; }
		}


		#endregion
		#region IList メンバ

		/// <summary>固定化されているかどうかを取得する値を取得します。</summary>
		/// <value>固定化されていることを表すには true、それ以外の場合は false。</value>
		bool System.Collections.IList.IsFixedSize
		{
			get { return false; }
		}

		/// <summary>読み取り専用かどうかを取得する値を取得します。</summary>
		/// <value>読み取り専用であれば true、読み取りと書き込みの両方が可能な場合は false。</value>
		bool System.Collections.Generic.ICollection<Stripe>.IsReadOnly
		{
			get { return false; }
		}
		bool System.Collections.IList.IsReadOnly
		{
			get { return false; }
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			// Both come from the inner List, which reports itself as not synchronized; SyncRoot is
			// the object callers can lock on.
			get { return ((System.Collections.ICollection)m_list).IsSynchronized; }
		}
		object System.Collections.ICollection.SyncRoot
		{
			get { return ((System.Collections.ICollection)m_list).SyncRoot; }
		}

		/// <summary>指定したインデックスのストライプを取得または設定します。</summary>
		/// <value>
		/// ストライプの参照（を表す）。プロパティ値は読み取りと書き込みの両方が可能です。
		/// </value>
		/// <param name="index">要素を取得する位置を表す、0 から始まるインデックス。</param>
		/// <returns>指定したインデックス位置のストライプ。</returns>
		/// <remarks>このインデクサは、配列メンバにアクセスする場合と同様に、ストライプにアクセスするためにも使用します。ストライプを追加する場合には、メソッド<b>Add()</b>を使用します。</remarks>
		public Stripe this[ int index ]
		{
			get { return m_list[index]; }

			set
			{
				// Assigning the stored stripe again does nothing; an invalid index throws here
				// before any change, and null still fails the check below because stored elements
				// are never null.
				if (m_list[index] != value)
				{
					if (value == null)
						throw new System.ArgumentNullException( "value" );

					// The outgoing stripe is detached so its later edits no longer raise this
					// collection's Changed event.
					m_list[index].Changed -= this.m_stripe_Changed;

					m_list[index] = value;

					m_list[index].Changed += this.m_stripe_Changed;

					OnChanged( System.EventArgs.Empty );
				}
			}
		}

	
		/// <summary>要素を取得または設定します。</summary>
		/// <value>要素。</value>
		object System.Collections.IList.this[ int index ]
		{
			get { return this[index]; }
			// A value that is not a Stripe makes the cast throw InvalidCastException; null passes
			// the cast and is rejected by the typed indexer.
			set { this[index] = (Stripe)value; }
		}


		/// <summary>ストライプを追加します。</summary>
		/// <param name="item">追加する<see cref="Stripe"/>オブジェクト。</param>
		/// <remarks>ストライプ修正時、イベント<b>Changed</b>が発生します。</remarks>
		public void Add(Stripe item)
		{
			if (item == null)
				throw new System.ArgumentNullException("item");

			// Duplicates are allowed, so the same stripe can appear twice and is then subscribed
			// twice.
			m_list.Add(item);

			item.Changed += this.m_stripe_Changed;

			OnChanged(System.EventArgs.Empty);
		}

		/// <summary>要素を追加します。</summary>
		/// <param name="val">追加する要素。</param>
		/// <returns>新しい要素のインデックス。</returns>
		int System.Collections.IList.Add( object val )
		{
			this.Add( (Stripe)val );

			// Add always appends, so the new index is Count - 1: a list that held 3 stripes
			// returns 3.
			return this.Count - 1;
		}

		/// <summary>複数のストライプを一括で追加します。</summary>
		/// <param name="items">ストライプの参照。</param>
		/// <remarks>ストライプ修正時、イベント<b>Changed</b>が発生します。</remarks>
		public void AddRange(Stripe[] items)
		{
			if (items == null)
				throw new System.ArgumentNullException( "items" );
			// An empty array is a no-op and raises no event.
			if (items.Length != 0)
			{
				// Every item is checked before any is added, so a null anywhere leaves the list
				// unchanged.
				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == null)
						throw new System.ArgumentNullException( "items" );
				}

				for (int i = 0; i < items.Length; i++)
				{
					m_list.Add(items[i]);

					items[i].Changed += this.m_stripe_Changed;
				}
				// One Changed event covers the whole batch rather than one per stripe.
				OnChanged( System.EventArgs.Empty );
			}
		}


		/// <summary>指定したインデックス位置に、ストライプを挿入します。</summary>
		/// <param name="index">ストライプを挿入する位置を指定するインデックス番号。</param>
		/// <param name="item"><see cref="Stripe"/>オブジェクト。</param>
		public void Insert( int index, Stripe item )
		{
			if (item == null)
				throw new System.ArgumentNullException( "item" );

			// List.Insert throws ArgumentOutOfRangeException for an index below 0 or above Count
			// before the stripe is subscribed; an index equal to Count appends.
			m_list.Insert( index, item );

			item.Changed += this.m_stripe_Changed;

			OnChanged( System.EventArgs.Empty );
		}

		/// <summary>要素を挿入します。</summary>
		/// <param name="index">新しい要素を挿入する位置。</param>
		/// <param name="val">挿入する要素。</param>
		void System.Collections.IList.Insert( int index, object val )
		{
			this.Insert( index, (Stripe)val );
		}

		/// <summary>複数のStripeを一括で、指定したインデックス位置から挿入します。</summary>
		/// <param name="index">挿入する位置を指定するインデックス番号。</param>
		/// <param name="items"><see cref="Stripe"/>オブジェクトの配列。</param>
		/// <remarks>ストライプ修正時、イベント<b>Changed</b>が発生します。</remarks>
		public void InsertRange( int index, Stripe[] items )
		{
			if (items == null)
				throw new System.ArgumentNullException( "items" );
			if (items.Length != 0)
			{
				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == null)
						throw new System.ArgumentNullException( "items" );
				}

				for (int i = 0; i < items.Length; i++)
				{
					// index + i keeps the array order: inserting [a, b] at 1 into [x, y] gives [x,
					// a, b, y]. A bad index fails on the first insert, before the list changes.
					this.m_list.Insert( index + i, items[i] );

					items[i].Changed += this.m_stripe_Changed;
				}
				OnChanged( System.EventArgs.Empty );
			}
		}


		/// <summary>すべてのストライプを削除します。</summary>
		/// <remarks>メソッド<b>Clear()</b>を使用すると、<b>Changed</b>変更イベントが発生します。</remarks>
		public void Clear()
		{
			// Every stripe is detached before the list is emptied, so removed stripes stop
			// reporting here; Changed fires even when the list was already empty.
			for ( int i = 0; i < m_list.Count; i++ )
			{
				m_list[i].Changed -= this.m_stripe_Changed;
			}

			m_list.Clear();

			OnChanged( System.EventArgs.Empty );
		}

		
		/// <summary>指定したストライプを削除します。</summary>
		/// <param name="item">ストライプの参照（を表す）。</param>
		/// <returns>削除の実行を示す <b>bool</b> 値。</returns>
		/// <remarks>指定した<b>StripeCollection</b>から、指定した<see cref="Stripe"/>を削除します。メソッド<b>Remove()</b>を使用すると、<b>Changed</b>変更イベントが発生します。</remarks>
		public bool Remove( Stripe item )
		{
			// The handler is detached before the search, and Changed is raised whether or not the
			// stripe was found; r tells the caller whether it was.
			item.Changed -= this.m_stripe_Changed;
			bool r = m_list.Remove( item );

			OnChanged(System.EventArgs.Empty);
			return r;
		}

		/// <summary>指定したオブジェクトを削除します。</summary>
		/// <param name="val">削除するオブジェクトの値。</param>
		void System.Collections.IList.Remove( object val )
		{
			this.Remove( (Stripe)val );
		}


		/// <summary>指定したインデックスにあるストライプを削除します。</summary>
		/// <param name="index">削除するストライプのインデックス位置。</param>
		/// <remarks>指定したインデックスにあるストライプを削除します。メソッド<b>RemoveAt()</b>を使用すると、<b>Changed</b>変更イベントが発生します。</remarks>
		public void RemoveAt( int index )
		{
			// An invalid index throws here, before anything is detached or raised.
			m_list[index].Changed -= this.m_stripe_Changed;

			m_list.RemoveAt( index );

			OnChanged( System.EventArgs.Empty );
		}


		#endregion
		#region IEnumerable メンバ

		/// <summary>コレクションを反復処理する列挙子を返します。</summary>
		/// <returns>コレクション内を反復処理できる列挙子。</returns>
		public System.Collections.Generic.IEnumerator<Stripe> GetEnumerator()
		{
			// The List enumerator is returned as is, so changing the collection during a foreach
			// makes the next MoveNext throw InvalidOperationException.
			return m_list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_list.GetEnumerator();
		}


		#endregion

		#region 実装部
		#region Contains, IndexOf

		/// <summary>指定したストライプが<b>StripeCollection</b>に存在するかどうかを判断します。</summary>
		/// <param name="item">ストライプの参照（を表す）。</param>
		/// <returns>指定のストライプが<b>StripeCollection</b>に存在すれば true、それ以外の場合は false。</returns>
		public bool Contains( Stripe item )
		{
			return m_list.Contains( item );
		}

		/// <summary>指定したオブジェクトが<b>StripeCollection</b>に存在するかどうかを判断します。</summary>
		/// <param name="val">比較する要素。</param>
		/// <returns>指定した値が要素に含まれていれば true、それ以外は false。</returns>
		bool System.Collections.IList.Contains( object val )
		{
			// For an object that is not a Stripe the inner List returns false, and IndexOf below
			// returns -1, rather than throwing.
			return ((System.Collections.IList)m_list).Contains( val );
		}

		/// <summary>指定したストライプのインデックスを検索します。</summary>
		/// <param name="item">ストライプの参照（を表す）。</param>
		/// <returns>最初に見つかったストライプのインデックス。見つからない場合は -1。</returns>
		public int IndexOf( Stripe item )
		{
			return m_list.IndexOf( item );
		}

		/// <summary>指定したオブジェクトのインデックスを検索します。</summary>
		/// <param name="val">検出する値。</param>
		/// <returns>最初に見つかったオブジェクトの位置。</returns>
		int System.Collections.IList.IndexOf( object val )
		{
			return ((System.Collections.IList)m_list).IndexOf( val );
		}


		#endregion
		#region CopyTo

		/// <summary><b>StripeCollection</b>のストライプを、配列の指定した位置から始まるようにコピーします。</summary>
		/// <param name="array">ストライプのコピー先となる配列。</param>
		/// <param name="arrayIndex">コピーを開始する<b>array</b>内のインデックス。</param>
		public void CopyTo( Stripe[] array, int arrayIndex )
		{
			// Throws when array has fewer than Count slots from arrayIndex onward.
			m_list.CopyTo( array, arrayIndex );
		}

		/// <summary>配列を、コレクションのインデックスが指定された位置から始まるようにコピーします。</summary>
		/// <param name="array">要素のコピー先となる1次元配列。</param>
		/// <param name="index">コピーが開始されるインデックス位置。</param>
		void System.Collections.ICollection.CopyTo( System.Array array, int index )
		{
			((System.Collections.ICollection)m_list).CopyTo( array, index );
		}


		#endregion


		#endregion
		#region 宣言部
		#endregion
		#region インスタンス変数
		/// <summary>
		/// Backing list; no member hands it out, so every change goes through the methods above and
		/// the subscriptions stay in step with the contents.
		/// </summary>
		private System.Collections.Generic.List<Stripe> m_list;
		#endregion
		#region イベント処理

		#region Changed
		/// <summary>
		/// NonSerialized keeps subscribers out of binary serialization of the collection.
		/// </summary>
		[field: System.NonSerialized]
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
					// Same lock-free compare-and-retry as Stripe.Changed: the store succeeds only
					// if no other thread changed _changed since it was read.
					System.EventHandler onOld = System.Threading.Interlocked.CompareExchange(ref _changed, (System.EventHandler)System.EventHandler.Combine(onNew, value), onNew);
					onWrite = onOld;
				}
				while (onWrite != (object)onNew);
			}
			remove
			{
				System.EventHandler onNew;
				System.EventHandler onWrite = this._changed;
				do
				{
					onNew = onWrite;
					System.EventHandler onOld = System.Threading.Interlocked.CompareExchange(ref _changed, (System.EventHandler)System.Delegate.Remove(onNew, value), onNew);
					onWrite = onOld;
				}
				while (onWrite != (object)onNew);
			}
		}

		/// <summary><see cref="FarPoint.Win.Chart.StripeCollection.Changed"/> イベントを発生させます。</summary>
		/// <param name="e">イベントのデータ (<b>e</b> は <b>null</b>であでも構いません)。</param>
		protected virtual void OnChanged( System.EventArgs e )
		{
			// Raised only when there is at least one subscriber.
			if (_changed != null)
				_changed(this, e);
		}

		/// <summary>
		/// Forwards a stripe's change as a collection change; the sender passed on is the
		/// collection, not the stripe, and the data becomes EventArgs.Empty.
		/// </summary>
		private void m_stripe_Changed( object sender, System.EventArgs e )
		{
			OnChanged( System.EventArgs.Empty );
		}


		#endregion



		#endregion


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
			// An empty <Stripes/> has no end tag, so the loop below would read past it into the
			// parent's content; returning leaves the reader on that element.
			if (reader.IsEmptyElement)
				return;

			// Stripes read here go through Add, so existing items are kept and each added stripe
			// raises Changed.
			while (reader.Read())
			{
				// Stripe.ReadXml reads only attributes and leaves the reader on the Stripe
				// element; the next Read then moves past it.
				if ((reader.Name == "Stripe") && (reader.NodeType != System.Xml.XmlNodeType.EndElement))
				{
					Stripe stripe = new Stripe();
					((System.Xml.Serialization.IXmlSerializable)stripe).ReadXml( reader );
					Add( stripe );
				}
				else if ((reader.Name == "Stripes") && (reader.NodeType == System.Xml.XmlNodeType.EndElement))
					break;
			}
		}

		/// <summary>WriteXml 情報を書き込みます。</summary>
		/// <param name="writer">XML の出力先である<see cref="System.Xml.XmlWriter"/>。</param>
		public void WriteXml( System.Xml.XmlWriter writer )
		{
			// Every item is written in list order inside one Stripes element, whose end tag is
			// where ReadXml stops.
			writer.WriteStartElement( "Stripes" );

			for (int i = 0; i < m_list.Count; i++)
			{
				Stripe item = m_list[i];
				((System.Xml.Serialization.IXmlSerializable)item).WriteXml( writer );
			}

			writer.WriteEndElement();
		}

		#endregion
	}
}
