/*
 * Holds four per-side cell padding values, where -1 marks a side as unset while the public getters
 * report an unset side as 0. Setters check the range and raise PropertyChanged only when a value
 * really changes, and the internal Clear methods return sides to unset. Equality, hashing,
 * ordering, IsEmpty and XML output all use the raw fields rather than the getters. An unset side
 * and a side set to 0 therefore read the same but compare as different. Values travel through
 * binary serialization, which stores getter values, and through an XML element form, which stores
 * only the sides that are set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Threading;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// 格子的填充是可伸缩的边在观众的定制之外,从它的实际大小细胞。
    /// </summary>
    [Serializable]
    public class CellPadding : ISerializable, INotifyPropertyChanged, ISerializeSupport, ICloneable, IEquatable<CellPadding>, IComparable<CellPadding>, IComparable
    {
        /// <summary>
        /// Shared mutable instance created with every side unset.
        /// </summary>
        internal static CellPadding Default = new CellPadding();
        private PropertyChangedEventHandler mPropertyChanged;
        /// <summary>
        /// The four side fields are the real state. mAll is only a cache that the All getter
        /// refreshes on each read.
        /// </summary>
        private int mAll = -1;
        private int mLeft = -1;
        private int mTop = -1;
        private int mRight = -1;
        private int mBottom = -1;

        public CellPadding()
        {
        }

        /// <summary>
        /// 构造CellPadding
        /// </summary>
        public CellPadding(int all)
        {
            // Throws ArgumentOutOfRangeException for a value outside 0 to 9,999,999 before any
            // field is written.
            Validate(all, "all");
            mAll = mLeft = mRight = mTop = mBottom = all;
        }

        /// <summary>
        /// 构造CellPadding
        /// </summary>
        public CellPadding(CellPadding cellPadding)
        {
            if (cellPadding == null)
            {
                throw new ArgumentNullException("cellPadding");
            }
            // Copies raw fields, so unset sides stay unset. mAll keeps its -1 start value and is
            // recomputed when All is first read.
            mLeft = cellPadding.mLeft;
            mTop = cellPadding.mTop;
            mRight = cellPadding.mRight;
            mBottom = cellPadding.mBottom;
        }

        /// <summary>
        /// 构造CellPadding
        /// </summary>
        public CellPadding(int left, int top, int right, int bottom)
        {
            Validate(left, "left");
            Validate(top, "top");
            Validate(right, "right");
            Validate(bottom, "bottom");

            mLeft = left;
            mTop = top;
            mRight = right;
            mBottom = bottom;
        }

        /// <summary>
        /// 构造CellPadding
        /// </summary>
        protected CellPadding(SerializationInfo info, StreamingContext context)
        {
            // Goes through the public setters, so each value is range-checked. Because
            // GetObjectData stores getter values, a side that was unset comes back as 0.
            this.Left = info.GetInt32("Left");
            this.Top = info.GetInt32("Top");
            this.Right = info.GetInt32("Right");
            this.Bottom = info.GetInt32("Bottom");
        }

        /// <summary>
        /// 获取或设置此单元格边距的左，上，右和底部边距的大小（以 像素为单位）。  
        /// </summary>
        [
        DefaultValue(0),
        FpDescription("CellPadding.All"),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int All
        {
            get
            {
                // Reports one value only when the four raw sides match. All sides 3 gives 3, all
                // sides unset gives 0, and left 2 with the others 3 gives -1.
                if ((mLeft == mRight) && (mRight == mTop) && (mTop == mBottom))
                {
                    mAll = (mLeft == -1) ? 0 : mLeft;
                }
                else
                {
                    mAll = -1;
                }
                return mAll;
            }
            set
            {
                // The comparison uses the getter. On a fresh padding, setting All to 0 finds 0
                // already reported and does nothing: the sides stay unset and no event fires.
                if (All != value)
                {
                    Validate(value, "All");
                    mAll = mLeft = mRight = mTop = mBottom = value;
                    // One "All" notification covers all four side changes; no per-side events are
                    // raised.
                    OnPropertyChanged(new PropertyChangedEventArgs("All"));
                }
            }
        }

        /// <summary>
        /// 获取或设置此单元格 边距的左边缘 的大小（以像素为单位）。  
        /// </summary>
        [DefaultValue(0),
        FpDescription("CellPadding.Left"),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)]
        public int Left
        {
            get
            {
                // Unset (-1) reads as 0. ShouldSerializeLeft or IsEmpty can tell an unset side
                // from an explicit 0.
                if (mLeft != -1)
                {
                    return mLeft;
                }
                return 0;
            }
            set
            {
                // Validation runs before the comparison, so -1 throws here even when the side is
                // already unset. ClearLeft is the only public-facing way back to unset.
                this.Validate(value, "Left");
                if (mLeft != value)
                {
                    mLeft = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Left"));
                }
            }
        }

        /// <summary>
        /// 获取或设置此单元格 边距的上边缘 的大小（以 像素为单位）。  
        /// </summary>
        [DefaultValue(0),
        FpDescription("CellPadding.Top"),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)]
        public int Top
        {
            get
            {
                if (mTop != -1)
                {
                    return mTop;
                }
                return 0;
            }
            set
            {
                this.Validate(value, "Top");
                if (mTop != value)
                {
                    mTop = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Top"));
                }
            }
        }

        /// <summary>
        /// 获取或设置此单元格 边距的右边缘 的大小（以像素为单位）。  
        /// </summary>
        [DefaultValue(0),
        FpDescription("CellPadding.Right"),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)]
        public int Right
        {
            get
            {
                if (mRight != -1)
                {
                    return mRight;
                }
                return 0;
            }
            set
            {
                this.Validate(value, "Right");
                if (mRight != value)
                {
                    mRight = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Right"));
                }
            }
        }

        /// <summary>
        /// 获取或设置此单元格 边距的下边缘 的大小（以 像素为单位）。  
        /// </summary>
        [DefaultValue(0),
        FpDescription("CellPadding.Bottom"),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)]
        public int Bottom
        {
            get
            {
                if (mBottom != -1)
                {
                    return mBottom;
                }
                return 0;
            }
            set
            {
                this.Validate(value, "Bottom");
                if (mBottom != value)
                {
                    mBottom = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Bottom"));
                }
            }
        }

        /// <summary>
        /// 获取左右边距之和
        /// </summary>
        [FpDescription("CellPadding.Horizontal"),
        Browsable(false)]
        public int Horizontal
        {
            get
            {
                // Unset sides count as 0: Left unset and Right 4 gives 4.
                return Left + Right;
            }
        }

        /// <summary>
        /// 获取上下边距之和
        /// </summary>
        [
        FpDescription("CellPadding.Vertical"),
        Browsable(false)]
        public int Vertical
        {
            get
            {
                return Top + Bottom;
            }
        }

        /// <summary>
        /// 获取指示 所有边距是否均未设置的值  
        /// </summary>
        [Browsable(false)]
        public bool IsEmpty
        {
            get
            {
                // Checks only the side fields. A side set explicitly to 0 makes the padding
                // non-empty, even though every getter still returns 0.
                return (mLeft == -1 && mRight == -1 && mTop == -1 && mBottom == -1);
            }
        }

        public bool Equals(CellPadding padding)
        {
            if ((object)padding == null)
            {
                return false;
            }

            // Compares raw fields, so Left unset differs from Left set to 0. mAll is left out
            // because it is only a cache.
            return (mLeft == padding.mLeft
                && mRight == padding.mRight
                && mTop == padding.mTop
                && mBottom == padding.mBottom);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return Equals(obj as CellPadding);
        }

        public override int GetHashCode()
        {
            // XORs the same fields that Equals compares, so equal paddings hash alike. Sides 1, 2,
            // 1, 2 and four unset sides both hash to 0.
            return mLeft ^ mRight ^ mTop ^ mBottom;
        }
        /// <summary>
        /// 比较两个CellPadding是否相等
        /// </summary>
        /// <param name="a">比较对象1</param>
        /// <param name="b">比较对象2</param>
        /// <returns></returns>
        public static bool operator ==(CellPadding a, CellPadding b)
        {
            // The casts to object keep this operator from calling itself. Two nulls or the same
            // instance are equal; a single null is not.
            if ((object)a == (object)b) return true;
            if ((object)a == null || (object)b == null) return false;
            return a.Equals(b);
        }

        /// <summary>
        /// 比较是否不相等
        /// </summary>
        /// <param name="a">比较对象1</param>
        /// <param name="b">比较对象2</param>
        /// <returns></returns>
        public static bool operator !=(CellPadding a, CellPadding b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Writes the raw fields directly, with no Validate call and no PropertyChanged event. -1
        /// still means unset. The mAll value written here is replaced the next time All is read.
        /// </summary>
        internal void SetValues(int left, int top, int right, int bottom, int all)
        {
            mLeft = left;
            mTop = top;
            mRight = right;
            mBottom = bottom;
            mAll = all;
        }

        internal void CopyFrom(CellPadding cellPadding, bool firePropertyChange = true)
        {
            if (cellPadding == null)
                return;
            if ((object)cellPadding == (object)this)
                return;
            // The change test runs on raw fields before copying, so turning an explicit 0 into
            // unset still counts as a change.
            bool isModified = (mLeft != cellPadding.mLeft ||
                mTop != cellPadding.mTop ||
                mRight != cellPadding.mRight ||
                mBottom != cellPadding.mBottom);

                mLeft = cellPadding.mLeft;
                mTop = cellPadding.mTop;
                mRight = cellPadding.mRight;
                mBottom = cellPadding.mBottom;
            // A single "All" notification covers any mix of changed sides. mAll is not copied
            // because the All getter recomputes it.
            if (firePropertyChange && isModified)
            {
                OnPropertyChanged(new PropertyChangedEventArgs("All"));
            }
        }

        /// <summary>
        /// 重置为默认值
        /// </summary>
        public void Reset()
        {
            ClearAll();
        }

        /// <summary>
        /// Relies on the All getter: true when the four sides match, including when all are unset
        /// (All then reads 0), and false when they differ.
        /// </summary>
        internal bool ShouldSerializeAll()
        {
            return (All != -1);
        }
        internal bool ShouldSerializeLeft()
        {
            return (mLeft != -1);
        }

        internal bool ShouldSerializeTop()
        {
            return (mTop != -1);
        }

        internal bool ShouldSerializeRight()
        {
            return (mRight != -1);
        }

        internal bool ShouldSerializeBottom()
        {
            return (mBottom != -1);
        }

        internal void ClearAll()
        {
            // The IsEmpty guard means clearing an already empty padding raises no event.
            if (!IsEmpty)
            {
                mAll = mLeft = mRight = mTop = mBottom = -1;
                OnPropertyChanged(new PropertyChangedEventArgs("All"));
            }
        }
        internal void ClearLeft()
        {
            if (mLeft != -1)
            {
                mLeft = -1;
                OnPropertyChanged(new PropertyChangedEventArgs("Left"));
            }
        }
        internal void ClearTop()
        {
            if (mTop != -1)
            {
                mTop = -1;
                OnPropertyChanged(new PropertyChangedEventArgs("Top"));
            }
        }
        internal void ClearRight()
        {
            if (mRight != -1)
            {
                mRight = -1;
                OnPropertyChanged(new PropertyChangedEventArgs("Right"));
            }
        }
        internal void ClearBottom()
        {
            if (mBottom != -1)
            {
                mBottom = -1;
                OnPropertyChanged(new PropertyChangedEventArgs("Bottom"));
            }
        }

        /// <summary>
        /// 格子填充器对象属性序列化到xml
        /// </summary>
        /// <param name="w">格子填充器对象序列化对象</param>
        /// <returns></returns>
        public bool Serialize(XmlTextWriter w)
        {
            // Only sides that are set are written, each as a child element holding the raw number.
            // Reading the XML back leaves absent sides as they were.
            if (ShouldSerializeLeft())
            {
                w.WriteElementString("Left", mLeft.ToString());
            }
            if (ShouldSerializeTop())
            {
                w.WriteElementString("Top", mTop.ToString());
            }
            if (ShouldSerializeRight())
            {
                w.WriteElementString("Right", mRight.ToString());
            }
            if (ShouldSerializeBottom())
            {
                w.WriteElementString("Bottom", mBottom.ToString());
            }
            return true;
        }

        /// <summary>
        /// 从xml反序列化格子填充器对象
        /// </summary>
        /// <param name="r">格子填充器反序列化对象</param>
        /// <returns></returns>
        public bool Deserialize(XmlNodeReader r)
        {

            // Each flag marks which side element the reader is inside, so the next Text node is
            // applied to that side.
            bool doRead = true;
            bool isLeft = false;
            bool isTop = false;
            bool isRight = false;
            bool isBottom = false;
            // Depth of the padding element itself; the EndElement at this depth ends reading.
            int depth = r.Depth;

            // A self-closing element has no end tag to stop the loop, so this returns at once with
            // every side unchanged.
            if (r.IsEmptyElement)
            {
                return true;
            }

            // doRead is always true when the condition is tested, so every pass reads one node.
            // Reading stops at the end element that closes the padding element, leaving the
            // reader on it.
            while (!doRead || r.Read())
            {
                doRead = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Element names other than the four sides set no flag, so their text is
                        // ignored.
                        if (r.Name.Equals("Left"))
                        {
                            isLeft = true;
                        }
                        else if (r.Name.Equals("Top"))
                        {
                            isTop = true;
                        }
                        else if (r.Name.Equals("Right"))
                        {
                            isRight = true;
                        }
                        else if (r.Name.Equals("Bottom"))
                        {
                            isBottom = true;
                        }
                        break;

                    case XmlNodeType.Text:
                        if (isLeft)
                        {
                            // Values go through the setters, so each is range-checked and may
                            // raise PropertyChanged. XmlConvert.ToInt32 throws on text that is not
                            // an integer.
                            this.Left = XmlConvert.ToInt32(r.Value);
                        }
                        else if (isTop)
                        {
                            this.Top = XmlConvert.ToInt32(r.Value);
                        }
                        else if (isRight)
                        {
                            this.Right = XmlConvert.ToInt32(r.Value);
                        }
                        else if (isBottom)
                        {
                            this.Bottom = XmlConvert.ToInt32(r.Value);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // Tested before any name check, so the padding element's closing tag ends
                        // reading whatever flags are set.
                        if (r.Depth == depth)
                        {
                            return true;
                        }
                        if (isLeft && r.Name.Equals("Left"))
                        {
                            isLeft = false;
                        }
                        else if (isTop && r.Name.Equals("Top"))
                        {
                            isTop = false;
                        }
                        else if (isRight && r.Name.Equals("Right"))
                        {
                            isRight = false;
                        }
                        else if (isBottom)
                        {
                            if (r.Name.Equals("Bottom"))
                            {
                                isBottom = false;
                            }
                        }
                        break;
                }
            }

            // Reached only when the reader runs out of nodes before the padding element's closing
            // tag.
            return true;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Stores getter values, so unset sides are written as 0.
            info.AddValue("Left", this.Left);
            info.AddValue("Top", this.Top);
            info.AddValue("Right", this.Right);
            info.AddValue("Bottom", this.Bottom);
        }

        [FpDescription("CellPadding.PropertyChanged")]
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: combines against a snapshot and retries when another thread
                // changed mPropertyChanged between the read and the CompareExchange.
                PropertyChangedEventHandler handler = this.mPropertyChanged;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.mPropertyChanged, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove. Removing a handler that is not
                // attached leaves the list unchanged.
                PropertyChangedEventHandler handler = this.mPropertyChanged;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)
                    Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.mPropertyChanged, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (this.mPropertyChanged != null)
            {
                this.mPropertyChanged(this, args);
            }
        }

        #region Helper methods
        private void Validate(int value, string paramName)
        {
            // Accepts 0 through 0x98967f (9,999,999) inclusive. The unset marker -1 is rejected,
            // so the public setters can never unset a side.
            int num = Convert.ToInt32(value);
            if ((num < 0) || (num > 0x98967f))
            {
                throw new ArgumentOutOfRangeException(paramName, (object)value, paramName + " " + global::SpreadResources.ResourceStrings2.GetString("RalraNo.CellPadding.InvalidPaddingValue"));
            }
        }
        #endregion

        public object Clone()
        {
            // Goes through the copy constructor, so unset sides stay unset in the clone.
            return new CellPadding(this);
        }

        public int CompareTo(CellPadding other)
        {
            // A null other orders before this padding.
            if (other == null)
                return 1;

            if ((object)this == (object)other)
                return 0;

            // Orders by raw Left, then Right, Top and Bottom, returning the first nonzero
            // difference. Left 2 against Left 5 gives -3, and an unset side (-1) sorts before 0.
            int d = mLeft - other.mLeft;
            if (d != 0) return d;

            d = mRight - other.mRight;
            if (d != 0) return d;

            d = mTop - other.mTop;
            if (d != 0) return d;

            d = mBottom - other.mBottom;
            if (d != 0) return d;
            return 0;
        }

        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            CellPadding other = obj as CellPadding;
            if (other != null)
            {
                return this.CompareTo(other);
            }

            Type typea = this.GetType();
            Type typeb = obj.GetType();
            if (typea != typeb)
            {
                // An object that is not a CellPadding is ordered by ordinal comparison of the two
                // assembly-qualified type names.
                return string.CompareOrdinal(typea.AssemblyQualifiedName, typeb.AssemblyQualifiedName);
            }
            return 0;
        }
    }

   
}
