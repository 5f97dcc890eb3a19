namespace FarPoint.Win.Chart
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;

	/// <summary>
	/// Detachments コレクション を表します。List&lt;float&gt;
	/// </summary>
	[Serializable()]
	[Editor("FarPoint.Win.Chart.Design.DetachmentCollectionEditor, FarPoint.Win.Chart.Design, Version=19.1.20264.0, Culture=Neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class DetachmentCollection : ICollection, IEnumerable, ICollection<float>, IEnumerable<float>, IList, IList<float>, ICloneable
	{
		/// <summary>
		/// The backing list starts null and is created on the first write; every member treats null
		/// as an empty collection.
		/// </summary>
		private const List<float> DefaultOuterCollection = null;

		private List<float> m_objOuterCollection;

		/// <summary>
		/// <see cref="DetachmentCollection"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DetachmentCollection()
		{
			m_objOuterCollection = DefaultOuterCollection; //規定値設定
		}

		/// <summary>
		/// <see cref="DetachmentCollection"/>非格同一の値を持つ新しいオブジェクトを初期化します。
		/// </summary>
		public DetachmentCollection(DetachmentCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException(nameof(collection));
			}
			m_objOuterCollection = ChartHelpers.CopyFloatList(collection.m_objOuterCollection);
		}

		/// <summary>
		/// オブジェクト を複製します。
		/// </summary>
		/// <returns>オブジェクト</returns>
		public object Clone()
		{
			return new DetachmentCollection(this);
		}

		#region //プロパティ
		/// <summary>
		/// 要素数 を取得します。
		/// </summary>
		/// <value>要素数</value>
		public int Count
		{
			get
			{
				if (m_objOuterCollection != null)
				{
					return m_objOuterCollection.Count;
				}
				return 0;
			}
		}

		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}

		bool ICollection<float>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				// A list that was never created is treated as an unsynchronized empty list.
				return m_objOuterCollection != null && ((ICollection)(m_objOuterCollection)).IsSynchronized;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				if (m_objOuterCollection == null)
				{
					m_objOuterCollection = new List<float>();
				}
				return ((ICollection)(m_objOuterCollection)).SyncRoot;
			}
		}

		/// <summary>
		/// インデックス位置の要素を取得または設定します。
		/// </summary>
		/// <param name="index">インデックス位置</param>
		/// <returns>要素</returns>
		/// <remarks>引き数の範囲は 0 から 4</remarks>
		public float this[int index]
		{
			get
			{
				if (m_objOuterCollection != null)
				{
					return m_objOuterCollection[index];
				}
				// With no list every index reads as NaN, the same value used to pad gaps in the
				// setter.
				return Single.NaN;
			}
			set
			{
				// The negated form also rejects NaN, because every comparison with NaN is false;
				// Add and Insert use plain comparisons, which let NaN through.
				if (!(0f <= value) || !(value <= 4f))
				{
					throw new ArgumentOutOfRangeException(nameof(value));
				}
				if (m_objOuterCollection == null)
				{
					m_objOuterCollection = new List<float>();
				}
				// Setting past the end pads the list with NaN. For example, setting index 2 on an
				// empty list gives [NaN, NaN, value].
				while (m_objOuterCollection.Count <= index)
				{
					m_objOuterCollection.Add(Single.NaN);
				}
				// Assigning an equal value raises no event; a NaN slot never compares equal, so
				// overwriting it always raises one.
				if (m_objOuterCollection[index] != value)
				{
					m_objOuterCollection[index] = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = (float)value;
			}
		}

		/// <summary>
		/// コレクション の末尾に要素を追加します。
		/// </summary>
		/// <param name="item">追加する要素</param>
		public void Add(float item)
		{
			if (item < 0f || 4f < item)
			{
				throw new ArgumentOutOfRangeException(nameof(item));
			}
			if (m_objOuterCollection == null)
			{
				m_objOuterCollection = new List<float>();
			}
			m_objOuterCollection.Add(item);
			OnChanged(EventArgs.Empty);
		}

		int IList.Add(object value)
		{
			Add((float)value);
			// Add has just created the list if needed, so it is non-null here.
			return m_objOuterCollection.Count - 1;
		}

		/// <summary>
		/// コレクション の末尾に要素を追加します。
		/// </summary>
		/// <param name="items">追加する要素の配列</param>
		public void AddRange(float[] items)
		{
			// Every item is checked before anything is added, so a bad value leaves the list
			// unchanged.
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] < 0f || 4f < items[i])
				{
					throw new ArgumentOutOfRangeException("items[" + i.ToString() + "]");
				}
			}
			if (m_objOuterCollection == null)
			{
				m_objOuterCollection = new List<float>();
			}
			m_objOuterCollection.AddRange(items);
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// 指定したインデックスの位置にコレクションに要素を挿入します。
		/// </summary>
		/// <param name="index">挿入するリストのインデックス位置</param>
		/// <param name="item">挿入する要素</param>
		public void Insert(int index, float item)
		{
			if (item < 0f || 4f < item)
			{
				throw new ArgumentOutOfRangeException(nameof(item));
			}
			if (m_objOuterCollection == null)
			{
				m_objOuterCollection = new List<float>();
			}
			m_objOuterCollection.Insert(index, item);
			OnChanged(EventArgs.Empty);
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (float)value);
		}

		/// <summary>
		/// 指定したインデックスの位置にコレクションに要素の配列を挿入します。
		/// </summary>
		/// <param name="index">挿入するリストのインデックス位置</param>
		/// <param name="items">挿入する要素の配列</param>
		public void InsertRange(int index, float[] items)
		{
			// All items are validated first, so the insert is all-or-nothing with respect to the
			// range check.
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] < 0f || 4f < items[i])
				{
					throw new ArgumentOutOfRangeException("items[" + i.ToString() + "]");
				}
			}
			if (m_objOuterCollection == null)
			{
				m_objOuterCollection = new List<float>();
			}
			m_objOuterCollection.InsertRange(index, items);
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// インスタンス を初期化します。
		/// </summary>
		public void Clear()
		{
			if (m_objOuterCollection != null)
			{
				m_objOuterCollection.Clear();
				OnChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// コレクション から指定した要素を削除します。
		/// </summary>
		/// <param name="item">削除する要素</param>
		/// <returns>削除されていれば true、それ以外の場合は false。(コレクション中に、削除する要素が見つからない場合も false)</returns>
		public bool Remove(float item)
		{
			if (m_objOuterCollection != null)
			{
				// IndexOf uses float equality, so NaN can never be found and removed this way.
				int index = m_objOuterCollection.IndexOf(item);
				if (index != -1)
				{
					m_objOuterCollection.RemoveAt(index);
					OnChanged(EventArgs.Empty);
					return true;
				}
			}
			return false;
		}

		void IList.Remove(object value)
		{
			Remove((float)value);
		}

		/// <summary>
		/// 指定したインデックス位置にある要素を削除します。
		/// </summary>
		/// <param name="index">削除する位置</param>
		public void RemoveAt(int index)
		{
			if (m_objOuterCollection != null)
			{
				m_objOuterCollection.RemoveAt(index);
				OnChanged(EventArgs.Empty);
				return;
			}
			// An index is out of range when no list exists, since the collection counts as empty.
			throw new ArgumentOutOfRangeException(nameof(index));
		}

		/// <summary>
		/// コレクション を反復処理する列挙子を返します。
		/// </summary>
		/// <returns>コレクション</returns>
		public IEnumerator<float> GetEnumerator()
		{
			if (m_objOuterCollection != null)
			{
				return m_objOuterCollection.GetEnumerator();
			}
			return new List<float>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			if (m_objOuterCollection != null)
			{
				return ((IEnumerable)m_objOuterCollection).GetEnumerator();
			}
			return new List<float>().GetEnumerator();
		}

		/// <summary>
		/// 指定した要素がコレクション に存在しているかどうかを取得します。
		/// </summary>
		/// <param name="item">検索する要素</param>
		/// <returns>存在していれば true、それ以外の場合は false</returns>
		public bool Contains(float item)
		{
			return (m_objOuterCollection != null && m_objOuterCollection.Contains(item));
		}

		bool IList.Contains(object value)
		{
			return (m_objOuterCollection != null && ((IList)m_objOuterCollection).Contains(value));
		}

		/// <summary>
		/// 指定した要素の位置を返します。
		/// </summary>
		/// <param name="item">検索する要素</param>
		/// <returns>要素の位置</returns>
		public int IndexOf(float item)
		{
			if (m_objOuterCollection != null)
			{
				return m_objOuterCollection.IndexOf(item);
			}
			return -1;
		}

		int IList.IndexOf(object value)
		{
			if (m_objOuterCollection != null)
			{
				return ((IList)m_objOuterCollection).IndexOf(value);
			}
			return -1;
		}

		/// <summary>
		/// コレクション の要素全体を配列に コピーします。
		/// </summary>
		/// <param name="array">コピーするコレクション要素の新しい配列</param>
		/// <param name="arrayIndex">配列内のコピー開始位置</param>
		public void CopyTo(float[] array, int arrayIndex)
		{
			if (m_objOuterCollection != null)
			{
				m_objOuterCollection.CopyTo(array, arrayIndex);
			}
		}

		void ICollection.CopyTo(Array array, int arrayIndex)
		{
			if (m_objOuterCollection != null)
			{
				((ICollection)m_objOuterCollection).CopyTo(array, arrayIndex);
			}
		}
		#endregion

		#region //イベント処理
		#region Changed / OnChanged
		/// <summary>
		/// オブジェクトが変更された後に発生させます。
		/// </summary>
		/// <remarks>
		///		Note to inheritors: When overriding <see cref="OnChanged"/> in a derived class,
		///		be sure to call the base class's <see cref="OnChanged"/> method so that the registered
		///		delegates receive the event.
		/// </remarks>
		[field: NonSerialized]
		public event EventHandler Changed;

		/// <summary>
		/// 任意に継承してオブジェクトが変更された後に発生させます。
		/// </summary>
		/// <param name="e">イベント データ を格納している EventArgs</param>
		/// <remarks>
		///		継承先で OnChanged メソッドをオーバーライドする場合は、イベントの差出送を受けるために、継承元のクラスにある OnChanged メソッドを必ず呼び出す
		/// </remarks>
		protected virtual void OnChanged(EventArgs e)
		{
			EventHandler changed;
			// The delegate is copied to a local so it cannot become null between the check and the
			// invoke.
			changed = this.Changed;
			if (changed != null)
			{
				changed(this, e);
			}
		}
		#endregion
		#endregion
	}
}
