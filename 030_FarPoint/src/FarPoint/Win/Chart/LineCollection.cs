namespace FarPoint.Win.Chart
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;

	/// <summary>
	/// Lines コレクション を表します。List&lt;Line&gt;
	/// </summary>
	[Serializable()]
	[Editor("FarPoint.Win.Chart.Design.LineCollectionEditor, FarPoint.Win.Chart.Design, Version=19.1.20264.0, Culture=Neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.NullItemLineCollectionCodeDomSerializer, GrapeCity.Win.Chart.Design.Surface.Core, Version=19.1.20264.0, Culture=Neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class LineCollection : ICollection, IEnumerable, ICollection<Line>, IEnumerable<Line>, IList, IList<Line>, ICloneable
	{
		/// <summary>
		/// The backing list starts null and is created on the first write; every member treats null
		/// as an empty collection.
		/// </summary>
		private const List<Line> DefaultOuterCollection = null;

		private List<Line> m_objOuterCollection;

		/// <summary>
		/// <see cref="LineCollection"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public LineCollection()
		{
			m_objOuterCollection = DefaultOuterCollection; //規定値設定
		}

		/// <summary>
		/// <see cref="LineCollection"/>非格同一の値を持つ新しいオブジェクトを初期化します。
		/// </summary>
		public LineCollection(LineCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException(nameof(collection));
			}
			// How deeply the Line items are copied depends on ChartHelpers.CopyLineList; Clone
			// relies on it.
			m_objOuterCollection = ChartHelpers.CopyLineList(collection.m_objOuterCollection);
		}

		/// <summary>
		/// オブジェクト を複製します。
		/// </summary>
		/// <returns>オブジェクト</returns>
		public object Clone()
		{
			return new LineCollection(this);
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

		bool ICollection<Line>.IsReadOnly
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
					m_objOuterCollection = new List<Line>();
				}
				return ((ICollection)(m_objOuterCollection)).SyncRoot;
			}
		}

		/// <summary>
		/// インデックス位置の要素を取得または設定します。
		/// </summary>
		/// <param name="index">インデックス位置</param>
		/// <returns>要素</returns>
		public Line this[int index]
		{
			get
			{
				if (m_objOuterCollection != null)
				{
					return m_objOuterCollection[index];
				}
				// With no list every index reads as null instead of throwing.
				return null;
			}
			set
			{
				if (m_objOuterCollection == null)
				{
					m_objOuterCollection = new List<Line>();
				}
				// Setting past the end pads the list with null entries. For example, setting index
				// 1 on an empty list gives [null, value].
				while (m_objOuterCollection.Count <= index)
				{
					m_objOuterCollection.Add(null);
				}
				// This compares references, so assigning the same Line instance raises no event,
				// while an equal but distinct instance does.
				if (m_objOuterCollection[index] != value)
				{
					m_objOuterCollection[index] = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// インデックス位置の要素を設定します。
		/// </summary>
		/// <param name="index">インデックス位置</param>
		/// <param name="line">要素</param>
		/// <remarks>
		/// IList{Line} 又は IList にキャストしなくても this[int] に、 line を設定できるようにメソッドを用意しました。
		/// </remarks>
		public void SetLine(int index, Line line)
		{
			// Lets callers set an item without casting to IList or IList<Line>.
			this[index] = line;
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = (Line)value;
			}
		}

		/// <summary>
		/// コレクション の末尾に要素を追加します。
		/// </summary>
		/// <param name="item">追加する要素</param>
		public void Add(Line item)
		{
			if (m_objOuterCollection == null)
			{
				m_objOuterCollection = new List<Line>();
			}
			m_objOuterCollection.Add(item);
			OnChanged(EventArgs.Empty);
		}

		int IList.Add(object value)
		{
			Add((Line)value);
			// Add has just created the list if needed, so it is non-null here.
			return m_objOuterCollection.Count - 1;
		}

		/// <summary>
		/// コレクション の末尾に要素を追加します。
		/// </summary>
		/// <param name="items">追加する要素の配列</param>
		public void AddRange(Line[] items)
		{
			if (m_objOuterCollection == null)
			{
				m_objOuterCollection = new List<Line>();
			}
			// Null entries are accepted in Add, AddRange and the Insert methods; no item is
			// validated.
			m_objOuterCollection.AddRange(items);
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// 指定したインデックスの位置にコレクションに要素を挿入します。
		/// </summary>
		/// <param name="index">挿入するリストのインデックス位置</param>
		/// <param name="item">挿入する要素</param>
		public void Insert(int index, Line item)
		{
			if (m_objOuterCollection == null)
			{
				m_objOuterCollection = new List<Line>();
			}
			m_objOuterCollection.Insert(index, item);
			OnChanged(EventArgs.Empty);
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (Line)value);
		}

		/// <summary>
		/// 指定したインデックスの位置にコレクションに要素の配列を挿入します。
		/// </summary>
		/// <param name="index">挿入するリストのインデックス位置</param>
		/// <param name="items">挿入する要素の配列</param>
		public void InsertRange(int index, Line[] items)
		{
			if (m_objOuterCollection == null)
			{
				m_objOuterCollection = new List<Line>();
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
		public bool Remove(Line item)
		{
			if (m_objOuterCollection != null)
			{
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
			Remove((Line)value);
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
		public IEnumerator<Line> GetEnumerator()
		{
			if (m_objOuterCollection != null)
			{
				return m_objOuterCollection.GetEnumerator();
			}
			// A new empty list is used so callers always get a usable enumerator.
			return new List<Line>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			if (m_objOuterCollection != null)
			{
				return ((IEnumerable)m_objOuterCollection).GetEnumerator();
			}
			return (new List<Line>()).GetEnumerator();
		}

		/// <summary>
		/// 指定した要素がコレクション に存在しているかどうかを取得します。
		/// </summary>
		/// <param name="item">検索する要素</param>
		/// <returns>存在していれば true、それ以外の場合は false</returns>
		public bool Contains(Line item)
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
		public int IndexOf(Line item)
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
		public void CopyTo(Line[] array, int arrayIndex)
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
