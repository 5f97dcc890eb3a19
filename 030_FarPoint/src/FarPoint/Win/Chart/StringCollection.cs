/*
 * Holds a list of strings in one of two modes: bound to an external data source, where reads,
 * writes and the count go through ChartHelpers using DataField to pick each item's value, or
 * unbound, where strings live in a private list created on the first write. Setting DataSource
 * throws away the private list, unsubscribes from the old source's ListChanged and subscribes to
 * the new one, so changes in a binding list surface as this collection's Changed event. While
 * bound, Count, the indexer and Clear still work, but adding, inserting, removing, searching,
 * copying and enumerating throw NotSupportedException. Unbound edits raise Changed after the list
 * has been updated.
 */
namespace FarPoint.Win.Chart
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;

	/// <summary>
	/// Strings コレクション を表します。Collection&lt;string&gt;
	/// </summary>
	[Serializable()]
	[Editor("FarPoint.Win.Chart.Design.StringCollectionEditor, FarPoint.Win.Chart.Design, Version=19.1.20264.0, Culture=Neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.NullItemStringCollectionCodeDomSerializer, GrapeCity.Win.Chart.Design.Surface.Core, Version=19.1.20264.0, Culture=Neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class StringCollection : ICollection, IEnumerable, ICollection<string>, IEnumerable<string>, IList, IList<string>, ICloneable, IDataSourceHolder
	{
		/// <summary>
		/// <see cref="DataSource"/> プロパティ の規定値を表します。
		/// </summary>
		private const object DefaultDataSource = null;

		/// <summary>
		/// <see cref="DataField"/> プロパティ の規定値を表します。
		/// </summary>
		private const string DefaultDataField = "";

		/// <summary>
		/// A null default means the backing list is not allocated until something is written.
		/// </summary>
		private const List<string> DefaultBaseCollection = null;

		/// <summary>
		/// When non-null, this takes precedence over m_objBaseCollection for the count and for both
		/// reading and writing through the indexer.
		/// </summary>
		private object m_objDataSource;
		/// <summary>
		/// Names what ChartHelpers reads or writes on each source item; the DataField setter
		/// refuses null.
		/// </summary>
		private string m_strDataField;
		/// <summary>
		/// Strings stored while unbound; null until the first write, and reset to null every time
		/// DataSource changes.
		/// </summary>
		private List<string> m_objBaseCollection;

		/// <summary>
		/// <see cref="StringCollection"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public StringCollection()
		{
			m_objDataSource = DefaultDataSource; //規定値設定
			m_strDataField = DefaultDataField; //規定値設定

			m_objBaseCollection = DefaultBaseCollection; //規定値設定
		}

		/// <summary>
		/// <see cref="StringCollection"/>非格同一の値を持つ新しいオブジェクトを初期化します。
		/// </summary>
		public StringCollection(StringCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException(nameof(collection));
			}
			// The data source reference is shared with the other collection, while its local
			// strings are duplicated through ChartHelpers.CopyStringList.
			m_objDataSource = collection.m_objDataSource;
			m_strDataField = collection.m_strDataField;
			m_objBaseCollection = ChartHelpers.CopyStringList(collection.m_objBaseCollection);
			// The copy subscribes to the shared binding list on its own, so both the original and
			// the copy raise Changed when that list changes.
			ListenToDataSource();
		}

		/// <summary>
		/// オブジェクト を複製します。
		/// </summary>
		/// <returns>オブジェクト</returns>
		public object Clone()
		{
			return new StringCollection(this);
		}

		#region //プロパティ
		/// <summary>
		/// データソース を取得または設定します。
		/// </summary>
		/// <value>データソース</value>
		/// <remarks>
		/// IList {<see cref = "System.Collections.IList" />}
		/// </remarks>
		public object DataSource
		{
			get
			{
				return this.m_objDataSource;
			}
			set
			{
				// Compares references, so assigning the current source again does nothing and does
				// not subscribe twice.
				if (m_objDataSource != value)
				{
					// This must run before the field is overwritten, because DetachFromDataSource
					// finds the list to unsubscribe from by reading m_objDataSource; doing it
					// later would leave the old list holding this collection's handler.
					DetachFromDataSource();
					m_objDataSource = value;
					// Local strings are discarded even when the new value is null, so unbinding
					// this way leaves an empty collection.
					m_objBaseCollection = null;
					ListenToDataSource();
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// 指定アイテムのフィールドを取得します。
		/// </summary>
		/// <value>アイテムのフィールド</value>
		public string DataField
		{
			get
			{
				return m_strDataField;
			}
			set
			{
				// Null is only rejected when it differs from the current value; string comparison
				// is by value.
				if (m_strDataField != value)
				{
					if (value == null)
					{
						throw new ArgumentNullException(nameof(value));
					}
					m_strDataField = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Subscribes only when ChartHelpers.AsBindingList returns an IBindingList; other sources
		/// send this collection no change notifications.
		/// </summary>
		private void ListenToDataSource()
		{
			IBindingList blst;

			blst = ChartHelpers.AsBindingList(m_objDataSource);
			if (blst != null)
			{
				blst.ListChanged += OnListChanged;
			}
		}

		private void DetachFromDataSource()
		{
			IBindingList blst;

			blst = ChartHelpers.AsBindingList(m_objDataSource);
			if (blst != null)
			{
				blst.ListChanged -= OnListChanged;
			}
		}

		/// <summary>
		/// Any kind of list change, whether add, delete or item edit, is forwarded as a plain
		/// Changed event.
		/// </summary>
		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// 要素数 を取得します。
		/// </summary>
		/// <value>要素数</value>
		public int Count
		{
			get
			{
				return GetCount();
			}
		}

		/// <summary>
		/// While bound, the count comes from ChartHelpers.GetListCount and ignores any local list.
		/// </summary>
		internal virtual int GetCount()
		{
			if (m_objDataSource != null)
			{
				return ChartHelpers.GetListCount(m_objDataSource);
			}
			if (m_objBaseCollection != null)
			{
				return m_objBaseCollection.Count;
			}
			return 0;
		}
		#endregion

		#region //メソッド
		#region IList などの実装
		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}

		bool ICollection<string>.IsReadOnly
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
				// When nothing has been stored yet the backing list is null, and false is
				// reported.
				return m_objBaseCollection != null && ((ICollection)(m_objBaseCollection)).IsSynchronized;
			}
		}

		/// <summary>
		/// Returns the collection itself rather than the backing list, which may be null or be
		/// dropped when DataSource changes, so callers lock on the same object throughout.
		/// </summary>
		object ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Reads the text at a row and column of the data source for DataField; m_objDataSource is
		/// passed even when null, leaving that case to ChartHelpers.
		/// </summary>
		internal bool TryGetBoundText(int iRow, int iCol, out string strRet)
		{
			return ChartHelpers.TryGetMultiLevelText(m_objDataSource, iRow, iCol, m_strDataField, out strRet);
		}

		/// <summary>
		/// インデックス位置の要素を取得または設定します。
		/// </summary>
		/// <param name="index">インデックス位置</param>
		/// <returns>要素</returns>
		public virtual string this[int index]
		{
			get
			{
				if (m_objDataSource != null)
				{
					return ChartHelpers.GetStringFromListItem(m_objDataSource, index, m_strDataField);
				}
				if (m_objBaseCollection != null)
				{
					return m_objBaseCollection[index];
				}
				return null;
			}
			set
			{
				// A bound write goes straight to the source item and raises no Changed here;
				// notification depends on the source's own ListChanged, if it is a binding list.
				if (m_objDataSource != null)
				{
					ChartHelpers.SetStringByProperty(m_objDataSource, index, m_strDataField, value);
					return;
				}
				if (m_objBaseCollection == null)
				{
					m_objBaseCollection = new List<string>();
				}
				// Writing past the end pads with null. Example: on an empty collection, this[2] =
				// "a" adds null three times (Count 0, 1, 2 are each ≤ 2), then replaces index 2,
				// giving null, null, "a" and one Changed.
				while (m_objBaseCollection.Count <= index)
				{
					m_objBaseCollection.Add(null);
				}
				// Equal text compares equal, so reassigning the same string raises no event.
				if (m_objBaseCollection[index] != value)
				{
					m_objBaseCollection[index] = value;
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
				this[index] = (string)value;
			}
		}

		/// <summary>
		/// コレクション の末尾に要素を追加します。
		/// </summary>
		/// <param name="item">追加する要素</param>
		public void Add(string item)
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection == null)
			{
				m_objBaseCollection = new List<string>();
			}
			m_objBaseCollection.Add(item);
			OnChanged(EventArgs.Empty);
		}

		int IList.Add(object value)
		{
			Add((string)value);
			// Add has already thrown if bound, or created the list if it was null, so the last
			// index is the new item's position.
			return m_objBaseCollection.Count - 1;
		}

		/// <summary>
		/// コレクション の末尾に要素を追加します。
		/// </summary>
		/// <param name="items">追加する要素の配列</param>
		public void AddRange(string[] items)
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection == null)
			{
				m_objBaseCollection = new List<string>();
			}
			m_objBaseCollection.AddRange(items);
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// 指定したインデックスの位置にコレクションに要素を挿入します。
		/// </summary>
		/// <param name="index">挿入するリストのインデックス位置</param>
		/// <param name="item">挿入する要素</param>
		public void Insert(int index, string item)
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection == null)
			{
				m_objBaseCollection = new List<string>();
			}
			m_objBaseCollection.Insert(index, item);
			OnChanged(EventArgs.Empty);
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (string)value);
		}

		/// <summary>
		/// 指定したインデックスの位置にコレクションに要素の配列を挿入します。
		/// </summary>
		/// <param name="index">挿入するリストのインデックス位置</param>
		/// <param name="items">挿入する要素の配列</param>
		public void InsertRange(int index, string[] items)
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection == null)
			{
				m_objBaseCollection = new List<string>();
			}
			m_objBaseCollection.InsertRange(index, items);
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// インスタンス を初期化します。
		/// </summary>
		public void Clear()
		{
			// Clearing a bound collection unbinds it instead of emptying the source: the handler
			// is removed, DataSource becomes null and DataField reverts to empty.
			if (m_objDataSource != null)
			{
				DetachFromDataSource();
				m_objDataSource = null;
				m_strDataField = String.Empty;
				OnChanged(EventArgs.Empty);
				return;
			}
			// If the list was never created, nothing changes and no Changed is raised.
			if (m_objBaseCollection != null)
			{
				m_objBaseCollection.Clear();
				OnChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// コレクション から指定した要素を削除します。
		/// </summary>
		/// <param name="item">削除する要素</param>
		/// <returns>削除されていれば true、それ以外の場合は false。(コレクション中に、削除する要素が見つからない場合も false)</returns>
		public bool Remove(string item)
		{
			// Bound items cannot be removed by value; edit the data source itself.
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection != null)
			{
				int index = m_objBaseCollection.IndexOf(item);
				if (index != -1)
				{
					m_objBaseCollection.RemoveAt(index);
					OnChanged(EventArgs.Empty);
					return true;
				}
			}
			// Also reached when nothing has been stored yet.
			return false;
		}

		void IList.Remove(object value)
		{
			Remove((string)value);
		}

		/// <summary>
		/// 指定したインデックス位置にある要素を削除します。
		/// </summary>
		/// <param name="index">削除する位置</param>
		public void RemoveAt(int index)
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection != null)
			{
				m_objBaseCollection.RemoveAt(index);
				OnChanged(EventArgs.Empty);
				return;
			}
			// With no list ever created, any index is out of range, so the exception is raised
			// here rather than by List.
			throw new ArgumentOutOfRangeException(nameof(index));
		}

		/// <summary>
		/// コレクション を反復処理する列挙子を返します。
		/// </summary>
		/// <returns>コレクション</returns>
		public IEnumerator<string> GetEnumerator()
		{
			// foreach over a bound collection therefore throws; iterate with Count and the indexer
			// instead.
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection != null)
			{
				return m_objBaseCollection.GetEnumerator();
			}
			// A fresh empty list's enumerator keeps enumeration of a never-written collection
			// working without allocating the backing list.
			return new List<string>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection != null)
			{
				return ((IEnumerable)m_objBaseCollection).GetEnumerator();
			}
			return new List<string>().GetEnumerator();
		}

		/// <summary>
		/// 指定した要素がコレクション に存在しているかどうかを取得します。
		/// </summary>
		/// <param name="item">検索する要素</param>
		/// <returns>存在していれば true、それ以外の場合は false</returns>
		public bool Contains(string item)
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			return (m_objBaseCollection != null && m_objBaseCollection.Contains(item));
		}

		bool IList.Contains(object value)
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			return (m_objBaseCollection != null && ((IList)m_objBaseCollection).Contains(value));
		}

		/// <summary>
		/// 指定した要素の位置を返します。
		/// </summary>
		/// <param name="item">検索する要素</param>
		/// <returns>要素の位置</returns>
		public int IndexOf(string item)
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection != null)
			{
				return m_objBaseCollection.IndexOf(item);
			}
			return -1;
		}

		int IList.IndexOf(object value)
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection != null)
			{
				return ((IList)m_objBaseCollection).IndexOf(value);
			}
			return -1;
		}

		/// <summary>
		/// コレクション の要素全体を配列に コピーします。
		/// </summary>
		/// <param name="array">コピーするコレクション要素の新しい配列</param>
		/// <param name="arrayIndex">配列内のコピー開始位置</param>
		public void CopyTo(string[] array, int arrayIndex)
		{
			// Unbound with no list, nothing is copied and the target array is left untouched.
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection != null)
			{
				m_objBaseCollection.CopyTo(array, arrayIndex);
			}
		}

		void ICollection.CopyTo(Array array, int arrayIndex)
		{
			if (m_objDataSource != null)
			{
				throw new NotSupportedException();
			}
			if (m_objBaseCollection != null)
			{
				((ICollection)m_objBaseCollection).CopyTo(array, arrayIndex);
			}
		}
		#endregion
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
			// Copying the delegate to a local means a handler removed between the null check and
			// the call cannot cause a NullReferenceException.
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
