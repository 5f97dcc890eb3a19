/*
 * Keeps an ordered list of value axes for one axis type and turns item and list changes into
 * collection-level events. Add, AddRange, Insert, InsertRange and the indexer stamp the
 * collection's AxisInfoType on each incoming axis and subscribe to its Changed and PositionChanged
 * events, while Clear, Remove, RemoveAt and the indexer unsubscribe outgoing axes. Item Changed
 * events surface as the collection's Changed event, whereas PositionChanged goes out separately
 * through the internal ItemsChanged event. ReadXml and WriteXml store the axes as children of a
 * ValueAxes element, with each axis reading and writing its own content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// 表示数値軸のコレクションを格納します。
    /// </summary>
    [Serializable()]
    [Editor("FarPoint.Win.Chart.Design.ValueAxisCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.ValueAxisCollectionCodeDomSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class ValueAxisCollection : ICollection, IList, IList<ValueAxis>, IXmlSerializable
    {
        #region Members

        /// <summary>
        /// Copied onto each axis as it is added, inserted or assigned through the indexer, so all
        /// those axes report the same type as the collection.
        /// </summary>
        private AxisInfo.AxisType _axisType;
        /// <summary>
        /// Every axis in this list has this collection's two item handlers attached; code that puts
        /// an axis in or takes one out must attach or detach them to match.
        /// </summary>
        private readonly List<ValueAxis> _axes;

        /// <summary>
        /// The three delegate fields are marked NonSerialized, so subscribers are not carried along
        /// when the collection is serialized.
        /// </summary>
        [NonSerialized]
        private EventHandler _changed;

        [NonSerialized]
        private ValueChangedHandler _itemInternalChanged;

        [NonSerialized]
        private EventHandler _itemsChanged;

        #endregion // Members

        #region Properties

        internal AxisInfo.AxisType AxisInfoType
        {
            get
            {
                return this._axisType;
            }
            set
            {
                _axisType = value;
            }
        }

        #endregion // Properties

        #region Internal Constructor

        /// <summary>
        /// ValueAxisCollection コレクションを初期化します。
        /// </summary>
        internal ValueAxisCollection()
        {
            // Starts empty, with no subscribers and the default axis type.
            _axes = new List<ValueAxis>();
        }

        /// <summary>
        /// 指定した ValueAxisCollection コレクションをコピーして、ValueAxisCollection コレクションを初期化します。
        /// </summary>
        /// <param name="collection">コピーする ValueAxisCollection コレクション。</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> が null の場合。</exception>
        internal ValueAxisCollection(ValueAxisCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            // Only the axis type and new ValueAxis instances built from the source axes are taken
            // over; the source collection's event subscribers are not, and no Changed event is
            // raised during construction.
            AxisInfoType = collection.AxisInfoType;
            _axes = new List<ValueAxis>();
            for (int i = 0; i < collection._axes.Count; i++)
            {
                ValueAxis valueAxis = new ValueAxis(collection._axes[i]);
                _axes.Add(valueAxis);
                // The copies are wired to this collection's handlers but are not re-stamped with
                // AxisInfoType, unlike axes that arrive through Add.
                valueAxis.Changed += new EventHandler(this.OnValueAxisCollectionItem_Changed);
                valueAxis.PositionChanged += new EventHandler(this.OnValueAxisCollectionItem_PositionChanged);
            }
        }

        #endregion // Internal Constructor

        #region Private EventHandler

        /// <summary>
        /// Position changes of any item go only to ItemsChanged, not to Changed, and the collection
        /// rather than the item is reported as the sender.
        /// </summary>
        void OnValueAxisCollectionItem_PositionChanged(object send, System.EventArgs args)
        {
            this.RaiseItemsChanged(args);
        }
        #endregion

        #region ICollection Member

        /// <summary>
        /// 列挙可能なコレクションに含まれる要素数を取得します。
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get
            {
                return _axes.Count;
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        bool ICollection<ValueAxis>.IsReadOnly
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
                // Both members pass straight through to the inner list, so any locking done on
                // SyncRoot locks that list.
                return ((ICollection)_axes).IsSynchronized;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return ((ICollection)_axes).SyncRoot;
            }
        }

        #endregion // ICollection Member

        #region IList Member

        /// <summary>
        /// 指定したインデックス位置におけるコレクション要素を取得または設定します。
        /// </summary>
        /// <param name="index">取得または設定する要素の 0 から始まるインデックス。</param>
        /// <returns>指定したインデックス位置にあるコレクション要素。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> が null の場合。</exception>
        public ValueAxis this[int index]
        {
            get
            {
                return _axes[index];
            }
            set
            {
                // Assigning the axis already at that index is a no-op and raises no event; the
                // null check comes after this test, so assigning null to a slot throws.
                if (!object.ReferenceEquals(_axes[index], value))
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    // The old axis is detached before being replaced so it stops forwarding events
                    // into this collection; the new axis is stamped and attached, then one Changed
                    // event is raised. ItemInternalChanged is not raised on this path.
                    _axes[index].Changed -= new EventHandler(this.OnValueAxisCollectionItem_Changed);
                    _axes[index].PositionChanged -= new EventHandler(this.OnValueAxisCollectionItem_PositionChanged);
                    _axes[index] = value;
                    value.AxisInfoType = AxisInfoType;
                    _axes[index].PositionChanged += new EventHandler(this.OnValueAxisCollectionItem_PositionChanged);
                    _axes[index].Changed += new EventHandler(this.OnValueAxisCollectionItem_Changed);
                    OnChanged(System.EventArgs.Empty);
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
                // A value that is not a ValueAxis fails the cast with InvalidCastException; a null
                // passes the cast and then fails the null check in the typed setter.
                this[index] = (ValueAxis)value;
            }
        }

        /// <summary>
        /// 値軸をコレクションの末尾に追加します。
        /// </summary>
        /// <param name="item">追加する値軸。</param>           
        public void Add(ValueAxis item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // ItemInternalChanged fires before the axis is in the list, so its handlers still see
            // the old Count and contents.
            if (this._itemInternalChanged != null)
            {
                this._itemInternalChanged(this, new ValueAxisEventArgs(item));
            }
            _axes.Add(item);
            item.AxisInfoType = AxisInfoType;
            item.Changed += new EventHandler(OnValueAxisCollectionItem_Changed);
            item.PositionChanged += new EventHandler(OnValueAxisCollectionItem_PositionChanged);
            OnChanged(System.EventArgs.Empty);
        }

        int IList.Add(object value)
        {
            Add((ValueAxis)value);
            // Add always appends, so the new item's index is Count - 1; e.g. with two axes present
            // the third gets index 2.
            return Count - 1;
        }

        /// <summary>
        /// 要素のコレクションを末尾に追加します。
        /// </summary>
        /// <param name="items">追加する要素のコレクション。</param>
        /// <exception cref="ArgumentNullException"><paramref name="items"/> が null の場合。</exception>
        public void AddRange(ValueAxis[] items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            // An empty array returns early, so no Changed event is raised.
            if (items.Length == 0)
            {
                return;
            }
            // Every element is checked before any is added, so a null anywhere leaves the
            // collection unchanged rather than partly filled.
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] == null)
                {
                    throw new ArgumentNullException("items");
                }
            }
            for (int i = 0; i < items.Length; i++)
            {
                if (this._itemInternalChanged != null)
                {
                    this._itemInternalChanged(this, new ValueAxisEventArgs(items[i]));
                }
                _axes.Add(items[i]);
                items[i].AxisInfoType = AxisInfoType;
                items[i].Changed += new EventHandler(OnValueAxisCollectionItem_Changed);
                items[i].PositionChanged += new EventHandler(OnValueAxisCollectionItem_PositionChanged);
            }
            // One Changed event covers the whole batch instead of one per item.
            OnChanged(System.EventArgs.Empty);
        }

        /// <summary>
        /// 指定した要素を指定したインデックス位置に挿入します。
        /// </summary>
        /// <param name="index">新しい値軸を挿入する位置の 0 から始まるインデックス。</param>
        /// <param name="item">挿入する値軸。</param>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> が null の場合。</exception>
        public void Insert(int index, ValueAxis item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (this._itemInternalChanged != null)
            {
                this._itemInternalChanged(this, new ValueAxisEventArgs(item));
            }
            _axes.Insert(index, item);
            item.AxisInfoType = AxisInfoType;
            item.Changed += new EventHandler(OnValueAxisCollectionItem_Changed);
            item.PositionChanged += new EventHandler(OnValueAxisCollectionItem_PositionChanged);
            OnChanged(System.EventArgs.Empty);
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (ValueAxis)value);
        }

        /// <summary>
        /// 要素のコレクションをコレクション内の指定したインデックス位置に挿入します。
        /// </summary>
        /// <param name="index">このセグメントを挿入するインデックスの位置。</param>
        /// <param name="items">挿入する値軸のコレクション。</param>
        /// <exception cref="ArgumentNullException"><paramref name="items"/> が null の場合。</exception>
        public void InsertRange(int index, ValueAxis[] items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            if (items.Length == 0)
            {
                return;
            }
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] == null)
                {
                    throw new ArgumentNullException("items");
                }
            }
            for (int i = 0; i < items.Length; i++)
            {
                // Using index + i keeps the array's order: inserting [a, b] at 1 into [x, y] gives
                // [x, a, b, y]. This path does not raise ItemInternalChanged for the inserted
                // axes.
                _axes.Insert(index + i, items[i]);
                items[i].AxisInfoType = AxisInfoType;
                items[i].Changed += new EventHandler(OnValueAxisCollectionItem_Changed);
                items[i].PositionChanged += new EventHandler(OnValueAxisCollectionItem_PositionChanged);
            }
            OnChanged(System.EventArgs.Empty);
        }

        /// <summary>
        /// コレクションからにすべての項目を削除し、完了すると通知します。
        /// </summary>
        public void Clear()
        {
            // Each axis is detached before the list is emptied, so removed axes no longer raise
            // the collection's events; Changed is raised even if the collection was already empty.
            foreach (var eventHandler in _axes)
            {
                eventHandler.Changed -= new EventHandler(this.OnValueAxisCollectionItem_Changed);
                eventHandler.PositionChanged -= new EventHandler(this.OnValueAxisCollectionItem_PositionChanged);
            }
            _axes.Clear();
            OnChanged(System.EventArgs.Empty);
        }

        /// <summary>
        /// 指定した軸をコレクションから削除します。
        /// </summary>
        /// <param name="item">コレクションから削除する要素。</param>
        /// <returns>コレクションから指定した要素が削除された場合は true。これ以外は false。</returns>
        public bool Remove(ValueAxis item)
        {
            // The handlers are detached and Changed is raised whether or not the axis was found;
            // the return value alone tells whether anything was removed.
            item.Changed -= new EventHandler(OnValueAxisCollectionItem_Changed);
            item.PositionChanged -= new EventHandler(OnValueAxisCollectionItem_PositionChanged);
            bool flag = _axes.Remove(item);
            OnChanged(System.EventArgs.Empty);
            return flag;
        }

        void IList.Remove(object value)
        {
            Remove((ValueAxis)value);
        }

        /// <summary>
        /// コレクションから指定したインデックス位置にある要素を削除します。
        /// </summary>
        /// <param name="index">削除する要素の 0 から始まるインデックス。</param>
        public void RemoveAt(int index)
        {
            // The axis is fetched and detached before removal, so an invalid index throws from the
            // list before anything changes.
            _axes[index].Changed -= new EventHandler(this.OnValueAxisCollectionItem_Changed);
            _axes[index].PositionChanged -= new EventHandler(this.OnValueAxisCollectionItem_PositionChanged);
            this._axes.RemoveAt(index);
            OnChanged(System.EventArgs.Empty);
        }

        #endregion // IList Member

        #region IEnumerable<ValueAxis> Member

        /// <summary>
        /// このコレクションに対する列挙子を返します。
        /// </summary>
        /// <returns>列挙子を反復処理するために使用できるオブジェクト。</returns>
        public IEnumerator<ValueAxis> GetEnumerator()
        {
            return this._axes.GetEnumerator();
        }

        #endregion // IEnumerable<ValueAxis> Member

        #region IEnumerable Member

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._axes.GetEnumerator();
        }

        #endregion // IEnumerable Member

        #region ICollection<ValueAxis> Member

        /// <summary>
        /// コレクションに指定した値軸が含まれているかどうかを確認します。
        /// </summary>
        /// <param name="item">検索する値軸。</param>
        /// <returns><paramref name="item"/> が検出された場合は true。それ以外の場合は false</returns>
        public bool Contains(ValueAxis item)
        {
            return this._axes.Contains(item);
        }

        #endregion // ICollection<ValueAxis> Member

        #region IList<ValueAxis> Member

        /// <summary>
        /// コレクションに特定の値が含まれているかどうかを確認します。
        /// </summary>
        /// <param name="value">このコレクションに存在しているかどうかを確認するオブジェクト。</param>
        /// <returns><paramref name="value"/> パラメータが検出された場合は true。それ以外の場合は false</returns>
        bool IList.Contains(object value)
        {
            // Goes through the list's non-generic IList members, so a value of another type gives
            // false or -1 instead of throwing.
            return ((IList)this._axes).Contains(value);
        }

        /// <summary>
        /// 要素の指定したインデックス位置を取得します。
        /// </summary>
        /// <param name="item">検索する要素。</param>
        /// <returns>要素が見つかった場合は指定したコレクション要素の 0 を基点にするインデックス。それ以外の場合は -1。</returns>
        public int IndexOf(ValueAxis item)
        {
            return this._axes.IndexOf(item);
        }

        int IList.IndexOf(object value)
        {
            return ((IList)this._axes).IndexOf(value);
        }

        #endregion // IList<ValueAxis> Member

        #region ICollection Member

        /// <summary>
        /// ICollection オブジェクトの全要素を 1 次元の System.Array オブジェクトの指定したインデックス位置に取得します。
        /// </summary>
        /// <param name="array">this.ICollection からコピーする要素の出力先となる 1 次元配列。</param>
        /// <param name="arrayIndex">ターゲット配列内のコピーを開始するインデックス (0 から始まる) ターゲット配列の下限は 0 であるとします。</param>
        /// <exception cref="ArgumentNullException"><paramref name="array"/> が null の場合。</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="arrayIndex"/> が 0 より少ない値の場合。</exception>
        /// <exception cref="ArgumentException"><paramref name="array"/> が多次元です。または、this.ICollection オブジェクト内の要素の数が <paramref name="arrayIndex"/> と ターゲット配列の末尾との合計値を超えています。または、this.ICollection 型を ターゲット配列の配列型にキャストできず、この配列型上で自動的に変換できません。</exception>
        public void CopyTo(ValueAxis[] array, int arrayIndex)
        {
            this._axes.CopyTo(array, arrayIndex);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this._axes).CopyTo(array, index);
        }

        #endregion // ICollection Member

        #region Event Member

        /// <summary>
        /// コレクションが変更されたときに発生します。
        /// </summary>
        public event EventHandler Changed
        {
            // Lock-free subscribe: each pass builds a new combined delegate from the value last
            // read and swaps it in only if the field still holds that value; if another thread
            // changed it in between, CompareExchange returns the newer value and the loop tries
            // again. The remove accessor and the other two events below use the same loop with
            // Delegate.Remove.
            add
            {
                EventHandler rhs = this._changed;
                while (true)
                {
                    EventHandler comparand = rhs;
                    rhs = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._changed,
                        (EventHandler)Delegate.Combine(comparand, value), comparand);
                    if (rhs == comparand)
                        break;
                }
            }
            remove
            {
                EventHandler rhs = this._changed;
                while (true)
                {
                    EventHandler comparand = rhs;
                    rhs = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._changed,
                        (EventHandler)Delegate.Remove(comparand, value), comparand);
                    if (rhs == comparand)
                        break;
                }
            }
        }

        internal event ValueChangedHandler ItemInternalChanged
        {
            add
            {
                ValueChangedHandler rhs = this._itemInternalChanged;
                while (true)
                {
                    var comparand = rhs;
                    rhs = System.Threading.Interlocked.CompareExchange(ref this._itemInternalChanged,
                        (ValueChangedHandler)Delegate.Combine(comparand, value), comparand);
                    if (rhs == comparand)
                        break;
                }
            }
            remove
            {
                ValueChangedHandler rhs = this._itemInternalChanged;
                while (true)
                {
                    var comparand = rhs;
                    rhs = System.Threading.Interlocked.CompareExchange(ref this._itemInternalChanged,
                        (ValueChangedHandler)Delegate.Remove(comparand, value), comparand);
                    if (rhs == comparand)
                        break;
                }
            }
        }

        /// <summary>
        /// <see cref="Changed"/> イベントを発生させます。
        /// 派生クラスの独自の処理を行う場合にオーバーライドして下さい。
        /// </summary>
        /// <param name="e">コレクションのイベント情報。</param>
        protected virtual void OnChanged(EventArgs e)
        {
            // The collection is passed as the sender, and derived classes can override this to act
            // on every collection change.
            if (this._changed != null)
            {
                this._changed(this, e);
            }
        }

        internal event EventHandler ItemsChanged
        {
            add
            {
                EventHandler rhs = this._itemsChanged;
                while (true)
                {
                    EventHandler comparand = rhs;
                    rhs = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._itemsChanged,
                        (EventHandler)Delegate.Combine(comparand, value), comparand);
                    if (rhs == comparand)
                        break;
                }
            }
            remove
            {
                EventHandler rhs = this._itemsChanged;
                while (true)
                {
                    EventHandler comparand = rhs;
                    rhs = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._itemsChanged,
                        (EventHandler)Delegate.Remove(comparand, value), comparand);
                    if (rhs == comparand)
                        break;
                }
            }
        }
        /// <summary>
        /// Invoked from the PositionChanged handler of each item; does nothing when no one is
        /// subscribed.
        /// </summary>
        internal void RaiseItemsChanged(EventArgs e)
        {
            if (this._itemsChanged != null)
            {
                this._itemsChanged(this, e);
            }
        }

        private void OnValueAxisCollectionItem_Changed(object sender, System.EventArgs e)
        {
            // Property change notifications from an axis are passed on with the axis as sender and
            // the original arguments, which bypasses OnChanged and any override of it; any other
            // item change is reported as a collection change with empty arguments.
            if (e is PropertyChangedEventArgs)
            {
                if (this._changed != null)
                {
                    this._changed(sender, e);
                }
            }
            else
            {
                OnChanged(System.EventArgs.Empty);
            }
        }

        #endregion // Event Member

        #region IXmlSerializable Member

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // Returning null is the usual answer for IXmlSerializable when no schema is provided.
            return null;
        }

        /// <summary>
        /// ValueAxisCollectionクラスのxmlファイルに対しての読み込み。
        /// </summary>
        /// <param name="reader">ファイルストリーム</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // An empty ValueAxes element holds no axes, so the reader is left as it is.
            if (reader.IsEmptyElement)
                return;

            // Existing axes are kept and the loaded ones are appended after them. Each ValueAxis
            // start element is handed to a new axis to read and is then added through Add, so it
            // gets the axis type, handlers and a Changed event; reading stops at the end of the
            // ValueAxes element.
            while (reader.Read())
            {
                if (reader.Name == "ValueAxis" && reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    var valueAxis = new ValueAxis();
                    ((System.Xml.Serialization.IXmlSerializable)valueAxis).ReadXml(reader);
                    this.Add(valueAxis);
                }
                else if (reader.Name == "ValueAxes" && reader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// ValueAxisCollectionクラスのxmlファイルに対しての書き込み。
        /// </summary>
        /// <param name="writer">ファイルストリーム</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // The wrapper element name must stay ValueAxes because ReadXml looks for it to know
            // where the list ends.
            writer.WriteStartElement("ValueAxes");
            for (int i = 0; i < this._axes.Count; ++i)
            {
                var valueAxis = this._axes[i];
                ((IXmlSerializable)valueAxis).WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
