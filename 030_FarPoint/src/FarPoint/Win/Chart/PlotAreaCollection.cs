/*
 * Keeps an ordered list of plot areas that rejects null, and turns both structural edits and edits
 * inside any member into ListChanged notifications. Each insertion subscribes the collection to
 * the member's Changed event, and removal, replacement and Clear unsubscribe it, so a member edit
 * is reported as ItemChanged at that member's current index. The copy constructor clones each
 * member, so the copy and the source hold separate plot area objects. Writing XML emits a
 * PlotAreas element containing each area in order; reading creates the concrete plot area type
 * named by each element and appends it through Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// <see cref="FarPoint.Win.Chart.PlotArea"/>オブジェクトの順序付けされたコレクションです。
	/// </summary>
	[Serializable]
	[Editor("FarPoint.Win.Chart.Design.PlotAreaCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class PlotAreaCollection :IList, ICollection, IEnumerable, IList<PlotArea>, ICollection<PlotArea>, IEnumerable<PlotArea>, IXmlSerializable
	{
		/// <summary>
		/// The backing list never holds null, because Add, AddRange, Insert, InsertRange and the
		/// indexer setter all reject it.
		/// </summary>
		private List<PlotArea> _array;

		/// <summary>
		/// 初期化されるコレクションのインスタンスを表します。
		/// </summary>
		internal PlotAreaCollection()
		{
			_array = new List<PlotArea>();
		}

		/// <summary>
		/// 指定した <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> と同じ要素で新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="collection">要素がコピーされるコレクション。</param>
		internal PlotAreaCollection(PlotAreaCollection collection)
		{
			// Each element must implement ICloneable, or the cast throws InvalidCastException. The
			// clones are subscribed so that their changes reach this collection's ListChanged
			// event.
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}

			_array = new List<PlotArea>();
			for (int i = 0; i < collection._array.Count; i++)
			{
				PlotArea area = (PlotArea)((ICloneable)collection._array[i]).Clone();
				_array.Add(area);
				area.Changed += new EventHandler(this.ChildObject_Changed);
			}
		}

        /// <summary>
        /// コレクション内に含まれている <see cref="FarPoint.Win.Chart.PlotArea"/> の数を返します。
        /// </summary>
        [Browsable(false)]
		public int Count
		{
			get { return _array.Count; }
		}

		#region Interface Properties

		bool IList.IsFixedSize
		{
			get { return false; }
		}

		bool ICollection<PlotArea>.IsReadOnly
		{
			get { return false; }
		}

		bool IList.IsReadOnly
		{
			get { return false; }
		}

		bool ICollection.IsSynchronized
		{
			get { return ((ICollection)_array).IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get { return ((ICollection)_array).SyncRoot; }
		}

		#endregion

		/// <summary>
		/// 指定したインデックスの <see cref="FarPoint.Win.Chart.PlotArea"/> を取得または設定します。
		/// </summary>
		public PlotArea this[int index]
		{
			get { return _array[index]; }
			set
			{
                // Assigning the instance already stored does nothing. A different instance is
                // swapped in, the handler moves from the old member to the new one, and the change
                // is reported as one ItemChanged rather than a delete plus an add.
                if (_array[index] != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    _array[index].Changed -= ChildObject_Changed;
                    _array[index] = value;
                    _array[index].Changed += ChildObject_Changed;

                    ListChangedEventArgs e = new ListChangedEventArgs(System.ComponentModel.ListChangedType.ItemChanged, index);
                    OnListChanged(e);
                }
			}
		}

		#region Interface Properties

		object IList.this[int index]
		{
			get { return this[index]; }
			// A value that is not a PlotArea throws InvalidCastException from the cast.
			set { this[index] = (PlotArea)value; }
		}

		#endregion
		#region Adding and Inserting

		/// <summary>
		/// <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> の末尾に <see cref="FarPoint.Win.Chart.PlotArea"/> を追加します。
		/// </summary>
		public void Add(PlotArea item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// The item is subscribed after it is added, so ChildObject_Changed can find it with
			// IndexOf.
			_array.Add(item);
			item.Changed += ChildObject_Changed;

			ListChangedEventArgs e = new ListChangedEventArgs(ListChangedType.ItemAdded, _array.Count - 1);
			OnListChanged(e);
		}

		#region Interface Methods

		int IList.Add(object item)
		{
			Add((PlotArea)item);

			// Returns the index of the item just appended.
			return Count - 1;
		}

		#endregion
		/// <summary>
		/// コレクションの末尾に <see cref="FarPoint.Win.Chart.PlotArea"/> 配列を追加します。
		/// </summary>
		public void AddRange(PlotArea[] items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			// An empty array changes nothing and raises no event.
			if (items.Length != 0)
			{
				int lastCount = this.Count;

				// Every item is checked before any is added, so a null anywhere leaves the
				// collection unchanged.
				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == null)
					{
						throw new ArgumentNullException("items");
					}
				}

				for (int i = 0; i < items.Length; i++)
				{
					_array.Add(items[i]);
					items[i].Changed += ChildObject_Changed;
				}

				// One ItemAdded event covers the whole range, with NewIndex at the last added item
				// and OldIndex at the previous last index. For example, adding 3 items to a list
				// of 2 reports new 4 and old 1.
				ListChangedEventArgs e = new ListChangedEventArgs(ListChangedType.ItemAdded, _array.Count - 1, lastCount - 1);
				OnListChanged(e);
			}
		}

		/// <summary>
		/// 指定したインデックスを含め、コレクション内にある要素を後方にずらし、<see cref="FarPoint.Win.Chart.PlotArea"/>を挿入します。
		/// </summary>
		/// <param name="index">要素が挿入される位置の開始インデックス。</param>
		/// <param name="item">挿入される <see cref="FarPoint.Win.Chart.PlotArea"/> 。</param>
		/// <exception cref="System.ArgumentNullException">
		///	コレクションに挿入される要素が <c>null</c> です。
		/// </exception>
		public void Insert(int index, PlotArea item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// List.Insert throws for an index outside 0..Count, before the item is subscribed.
			_array.Insert(index, item);
			item.Changed += ChildObject_Changed;

			ListChangedEventArgs e = new ListChangedEventArgs(ListChangedType.ItemAdded, index);
			OnListChanged(e);
		}

		#region Interface Methods

		void IList.Insert(int index, object item)
		{
			Insert(index, (PlotArea)item);
		}

		#endregion
		/// <summary>
		/// 指定したインデックスを含め、要素をコレクションの後方にずらし、
		/// <see cref="FarPoint.Win.Chart.PlotArea"/> のコレクションを挿入します。
		/// </summary>
		/// <param name="index">要素が挿入される位置の開始インデックス。</param>
		/// <param name="items">挿入される <see cref="FarPoint.Win.Chart.PlotArea"/> のコレクション。</param>
		public void InsertRange(int index, PlotArea[] items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			if (items.Length != 0)
			{
				int lastCount = this.Count;

				for (int i = 0; i < items.Length; i++)
				{
					if (items[i] == null)
					{
						throw new ArgumentNullException("items");
					}
				}

				for (int i = 0; i < items.Length; i++)
				{
					// The items keep their array order, going to index, index + 1, and so on.
					_array.Insert(index + i, items[i]);
					items[i].Changed += ChildObject_Changed;
				}

				// Reported the same way as AddRange: NewIndex is the final last index, not the
				// insertion point. For example, inserting 2 items at 0 into a list of 3 reports
				// new 4 and old 2.
				ListChangedEventArgs e = new ListChangedEventArgs(ListChangedType.ItemAdded, _array.Count - 1, lastCount - 1);
				OnListChanged(e);
			}
		}

		#endregion
		#region Clearing and Removing

		/// <summary>
		/// <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> から要素をすべて削除します。
		/// </summary>
		public void Clear()
		{
			// Every member is unsubscribed before the list is cleared, then one Reset with index
			// −1 is reported.
			for (int i = 0; i < _array.Count; i++)
			{
				_array[i].Changed -= ChildObject_Changed;
			}

			_array.Clear();

			ListChangedEventArgs e = new ListChangedEventArgs(ListChangedType.Reset, -1);
			OnListChanged(e);
		}

		/// <summary>
		/// <see cref="FarPoint.Win.Chart.PlotAreaCollection"/>から最初に見つかる要素を削除します。
		/// </summary>
		/// <param name="item">
		/// 削除する<see cref="FarPoint.Win.Chart.PlotArea"/>。
		/// </param>
		/// <returns>
		/// 要素が正常に削除された場合は、<b>true</b>(<b>Visual Basic</b>では<b>True</b>)。
		/// それ以外の場合は<b>false</b>(<b>Visual Basic</b>では<b>False</b>)。
		/// このメソッドは、<see cref="FarPoint.Win.Chart.PlotAreaCollection"/> に<see cref="FarPoint.Win.Chart.PlotArea"/>が見つからなかった場合も<b>false</b>を返します。
		/// </returns>
		public bool Remove(PlotArea item)
		{
			// The handler is removed before membership is known, and a null item throws
			// NullReferenceException here. ItemDeleted is raised only when List.Remove succeeds.
			item.Changed -= ChildObject_Changed;

			// 二重登録されるかもわからないので、IndexOfで、そのIndexも一緒にListChangedEventArgs投げる
			int index = _array.IndexOf(item);
			bool removed = _array.Remove(item);
			if (removed)
			{
				ListChangedEventArgs e = new ListChangedEventArgs(ListChangedType.ItemDeleted, index);
				OnListChanged(e);
			}
			return removed;
		}

		#region Interface Methods

		void IList.Remove(object item)
		{
			Remove((PlotArea)item);
		}

		#endregion
		/// <summary>
		/// <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> から指定したインデックスの要素を削除します。
		/// </summary>
		/// <param name="index">削除する要素のインデックスを特定する0から始まるインデックス。</param>
		public void RemoveAt(int index)
		{
			// An out-of-range index throws from the list indexer before anything changes.
			_array[index].Changed -= ChildObject_Changed;

			_array.RemoveAt(index);

			ListChangedEventArgs e = new ListChangedEventArgs(ListChangedType.ItemDeleted, index);
			OnListChanged(e);
		}
		#endregion
		#region Collections

		/// <summary>
		/// PlotAreaCollectionを反復処理する列挙子を返します。
		/// </summary>
		/// <returns></returns>
		public IEnumerator<PlotArea> GetEnumerator()
		{
			// Enumerates the live list; changing the collection during enumeration makes the List
			// enumerator throw.
			return _array.GetEnumerator();
		}

		#region Interface Methods

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _array.GetEnumerator();
		}

		#endregion
		#endregion
		#region Searching

		/// <summary>
		/// <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> に指定した <see cref="FarPoint.Win.Chart.PlotArea"/> が含まれているかどうかを判断します。
		/// </summary>
		/// <param name="item">
		///  <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> 内で検索する <see cref="FarPoint.Win.Chart.PlotArea"/>。
		/// 指定しない場合は既定値として、<b>null</b> がセットされます。
		/// </param>
		/// <returns>
		/// 指定した <see cref="FarPoint.Win.Chart.PlotArea"/> 値が <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> に
		/// 含まれていれば、<b>true</b>(<b>Visual Basic</b>では<b>True</b>)。それ以外の場合は <b>false</b>(<b>Visual Basic</b> では <b>False</b>)。
		/// </returns>
		public bool Contains(PlotArea item)
		{
			return _array.Contains(item);
		}

		#region Interface Methods

		bool IList.Contains(object item)
		{
			// Goes through IList, so objects of other types give false here, or −1 from IndexOf,
			// instead of throwing.
			return ((IList)_array).Contains(item);
		}

		#endregion
		/// <summary>
		/// <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> の先頭から最後までを検索し、指定した 
		/// <see cref="FarPoint.Win.Chart.PlotArea"/> の最初に出現したインデックスを返します。
		/// </summary>
		/// <param name="item">
		/// <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> 内で検索する <see cref="FarPoint.Win.Chart.PlotArea"/>。
		/// 指定しない場合は既定値として、<b>null</b> がセットされます。
		/// </param>
		/// <returns>
		/// <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> 全体が検索された場合、指定した 
		/// <see cref="FarPoint.Win.Chart.PlotArea"/> の<b>最初に出現したインデックス</b>。
		/// それ以外の場合は、<c>-1</c>。
		/// </returns>
		public int IndexOf(PlotArea item)
		{
			return _array.IndexOf(item);
		}

		#region Interface Methods

		int IList.IndexOf(object item)
		{
			return ((IList)_array).IndexOf(item);
		}

		#endregion
		#endregion
		#region Copying

		/// <summary>
		/// <see cref="FarPoint.Win.Chart.PlotAreaCollection"/> の要素を配列にコピーします。
		/// </summary>
		/// <param name="array">要素がコピーされる1次元配列。このプロパティは、配列の0から始まるインデックスで行われます。</param>
		/// <param name="arrayIndex">コピーの開始位置としての、配列の0から始まるインデックス。</param>
		public void CopyTo(PlotArea[] array, int arrayIndex)
		{
			_array.CopyTo(array, arrayIndex);
		}

		#region Interface Methods

		void ICollection.CopyTo(Array array, int arrayIndex)
		{
			((IList)_array).CopyTo(array, arrayIndex);
		}

		#endregion
		#endregion

		#region List Changes events

		/// <summary>
		/// Changed is raised only through OnChanged. Member edits and structural changes are
		/// reported through ListChanged instead.
		/// </summary>
		[NonSerialized]
		private EventHandler _changed;

		/// <summary>
		/// <see cref="PlotAreaCollection"/> の現在の値が変更された時に発生します。
		/// </summary>
		public event EventHandler Changed
		{
			// Same lock-free compare-and-swap subscription as PlotArea.Changed.
			add
			{
				EventHandler handler = _changed;
				EventHandler newHandler;
				do
				{
					newHandler = (EventHandler)System.Delegate.Combine(handler, value);
				}
				while (handler != (handler = System.Threading.Interlocked.CompareExchange(
					ref _changed, newHandler, handler)));
			}
			remove
			{
				EventHandler handler = _changed;
				EventHandler newHandler;
				do
				{
					newHandler = (EventHandler)System.Delegate.Remove(handler, value);
				}
				while (handler != (handler = System.Threading.Interlocked.CompareExchange(
					ref _changed, newHandler, handler)));
			}
		}

		/// <summary>
		/// イベントを発生させます。 
		/// </summary>
		/// <param name="e">
		/// <see cref="Changed"/> イベントのイベントデータが格納されている <see cref="EventArgs"/>。
		/// </param>
		protected virtual void OnChanged(EventArgs e)
		{
			if (_changed != null)
			{
				_changed(this, e);
			}
		}

		private void ChildObject_Changed(object sender, EventArgs e)
		{
			// The index is looked up when the event fires, so it follows later inserts and
			// removals. An area stored twice reports its first position.
			int index = _array.IndexOf((PlotArea)sender);
			ListChangedEventArgs ea = new ListChangedEventArgs(ListChangedType.ItemChanged, index);
			OnListChanged(ea);
		}

		#region ListChanged

		[NonSerialized]
		private ListChangedEventHandler _listChanged;

		/// <summary>
		/// Occurs when the list changes or an item in the list changes.
		/// </summary>
		public event ListChangedEventHandler ListChanged
		{
			// Same retry loop, applied to the ListChanged delegate.
			add
			{
				ListChangedEventHandler handler = _listChanged;
				ListChangedEventHandler newHandler;
				do
				{
					newHandler = (ListChangedEventHandler)System.Delegate.Combine(handler, value);
				}
				while (handler != (handler = System.Threading.Interlocked.CompareExchange(
					ref _listChanged, newHandler, handler)));
			}
			remove
			{
				ListChangedEventHandler handler = _listChanged;
				ListChangedEventHandler newHandler;
				do
				{
					newHandler = (ListChangedEventHandler)System.Delegate.Remove(handler, value);
				}
				while (handler != (handler = System.Threading.Interlocked.CompareExchange(
					ref _listChanged, newHandler, handler)));
			}
		}

		/// <summary>
		/// Raises the ListChanged event.
		/// </summary>
		/// <param name="e">A <see cref="ListChangedEventArgs"/> that contains the event data.</param>
		protected virtual void OnListChanged(ListChangedEventArgs e)
		{
			// Every structural change and forwarded member change arrives here.
			if (_listChanged != null)
			{
				_listChanged(this, e);
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// XML スキーマを返します。常に null です。
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// XMLReaderの情報（XmlElementに対して操作）からメンバ変数等を初期化する
		/// </summary>
		/// <param name="reader">XMLReader</param>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			// A self-closing PlotAreas element has no children and no end tag, so reading stops at
			// once instead of walking into the nodes that follow.
			if (reader.IsEmptyElement)
			{
				return;
			}

			while (reader.Read())
			{
				// The element name selects the concrete type. The new area reads itself from the
				// reader, then Add appends it, subscribes to it and raises ItemAdded. Unrecognized
				// names are skipped, and the loop ends at the PlotAreas end element.
				if (reader.Name == "YPlotArea")
				{
					YPlotArea yPlotArea = new YPlotArea();
					((IXmlSerializable)yPlotArea).ReadXml(reader);
					this.Add(yPlotArea);
				}
				else if (reader.Name == "XYPlotArea")
				{
					XYPlotArea xyPlotArea = new XYPlotArea();
					((IXmlSerializable)xyPlotArea).ReadXml(reader);
					this.Add(xyPlotArea);
				}
				else if (reader.Name == "XYZPlotArea")
				{
					XYZPlotArea xyzPlotArea = new XYZPlotArea();
					((System.Xml.Serialization.IXmlSerializable)xyzPlotArea).ReadXml(reader);
					this.Add(xyzPlotArea);
				}
				else if (reader.Name == "PiePlotArea")
				{
					PiePlotArea piePlotArea = new PiePlotArea();
					((System.Xml.Serialization.IXmlSerializable)piePlotArea).ReadXml(reader);
					this.Add(piePlotArea);
				}
				else if (reader.Name == "SunburstPlotArea")
				{
					SunburstPlotArea sunburstPlotArea = new SunburstPlotArea();
					((System.Xml.Serialization.IXmlSerializable)sunburstPlotArea).ReadXml(reader);
					this.Add(sunburstPlotArea);
				}
				else if (reader.Name == "RadarPlotArea")
				{
					RadarPlotArea radarPlotArea = new RadarPlotArea();
					((System.Xml.Serialization.IXmlSerializable)radarPlotArea).ReadXml(reader);
					this.Add(radarPlotArea);
				}
				else if (reader.Name == "PolarPlotArea")
				{
					PolarPlotArea polarPlotArea = new PolarPlotArea();
					((System.Xml.Serialization.IXmlSerializable)polarPlotArea).ReadXml(reader);
					this.Add(polarPlotArea);
				}
				else if (reader.Name == "TreemapPlotArea")
				{
					TreemapPlotArea treemapPlotArea = new TreemapPlotArea();
					((System.Xml.Serialization.IXmlSerializable)treemapPlotArea).ReadXml(reader);
					this.Add(treemapPlotArea);
				}
				else if (reader.Name == "PlotAreas" && reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
			}
		}

		/// <summary>
		/// メンバ変数等の情報からXmlElementを生成して、XMLWriterに渡す
		/// </summary>
		/// <param name="writer">XMLWriter</param>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			// Each area writes its own element inside PlotAreas, in list order, which ReadXml
			// restores by appending.
			writer.WriteStartElement("PlotAreas");
			for (int i = 0; i < _array.Count; ++i)
			{
				PlotArea plotArea = _array[i];
				((System.Xml.Serialization.IXmlSerializable)plotArea).WriteXml(writer);
			}
			writer.WriteEndElement();
		}
	}
}
