using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Describes the left, top, right, and bottom padding for a <see cref="CellView" />.
	/// </summary>
	[Serializable]
	public class CellPadding : ISerializeSupport, ISerializable, INotifyPropertyChanged, ICloneable, IEquatable<CellPadding>, IComparable<CellPadding>, IComparable
	{
		// Fields
		internal static CellPadding Default;
		
		// Events
		private PropertyChangedEventHandler m_onPropertyChangedHandler;

		/// <summary>
		/// The add and remove accessors swap the delegate with a compare-and-exchange loop, so
		/// concurrent subscribers do not lose each other's handlers; the loop retries until no
		/// other thread changed the field in between.
		/// </summary>
		[FpDescription("CellPadding.PropertyChanged")]
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = m_onPropertyChangedHandler;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.m_onPropertyChangedHandler, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                PropertyChangedEventHandler handler = m_onPropertyChangedHandler;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.m_onPropertyChangedHandler, handler3, handler2);
                }
                while (handler != handler2);
            }
        }
        static CellPadding()
        {
            Default = new CellPadding();
        }
		/// <summary>
		/// Each side uses -1 to mean unset; the getters report an unset side as 0, and
		/// serialization skips unset sides.
		/// </summary>
		private int m_all = -1;
        private int m_left = -1;
        private int m_top = -1;
        private int m_right = -1;
        private int m_bottom = -1;
		[DefaultValue(0)]
		[FpDescription("CellPadding.All")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int All
        {
            // All is recomputed on every read: the common value when the four sides match (0 if
            // all are unset), otherwise -1. For example, sides 2,2,2,2 give 2, while 2,2,3,2 give
            // -1.
            get
            {
                if (((this.m_left == this.m_right) && (this.m_right == this.m_top)) && (this.m_top == this.m_bottom))
                {
                    this.m_all = (this.m_left == -1) ? 0 : this.m_left;
                }
                else
                {
                    this.m_all = -1;
                }
                return this.m_all;
            }
            set
            {
                // This compares against the computed All, so with mixed sides any valid value
                // differs from -1 and sets all four sides.
                if (this.All != value)
                {
                    CheckValue(value, "All");
                    this.m_all = this.m_left = this.m_right = this.m_top = this.m_bottom = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("All"));
                }
            }
        }

        /// <summary>
        /// Creates a new instance of a <see cref="T:FarPoint.Win.Spread.CellPadding" /> class.
        /// </summary>
		public CellPadding()
		{
		}

        /// <summary>
        /// Creates a new instance of a <see cref="T:FarPoint.Win.Spread.CellPadding" /> class.
        /// </summary>
        /// <param name="all">The number of pixels by which <see cref="CellPadding.Left">CellPadding.Left</see>, <see cref="CellPadding.Top">CellPadding.Top</see>, <see cref="CellPadding.Right">CellPadding.Right</see>, and <see cref="CellPadding.Bottom">CellPadding.Bottom</see> are to decrease a <see cref="CellView" /> object.</param>
		public CellPadding(int all)
		{
            this.CheckValue(all, "all");
			this.m_all = this.m_left = this.m_right = this.m_top = this.m_bottom = all;
		}

        /// <summary>
        /// Creates a new instance of a <see cref="T:FarPoint.Win.Spread.CellPadding" /> class.
        /// </summary>
        /// <param name="cellPadding">The <see cref="T:FarPoint.Win.Spread.CellPadding" /> that describes the padding of a <see cref="CellView" />.</param>
		public CellPadding(CellPadding cellPadding)
		{
            if (cellPadding == null)
            {
                throw new ArgumentNullException("cellPadding");
            }
            // Only the sides are copied; m_all is left at -1, which is harmless because the All
            // getter derives it from the sides.
            this.m_left = cellPadding.m_left;
            this.m_top = cellPadding.m_top;
            this.m_right = cellPadding.m_right;
            this.m_bottom = cellPadding.m_bottom;
		}

        /// <summary>
        /// Creates a new instance of a <see cref="T:FarPoint.Win.Spread.CellPadding" /> class.
        /// </summary>
        /// <param name="left">The number of pixels by which to indent the left padding of a <see cref="CellView" />.</param>
        /// <param name="top">The number of pixels by which to indent the top padding of a <see cref="CellView" />.</param>
        /// <param name="right">The number of pixels by which to indent the right padding of a <see cref="CellView" />.</param>
        /// <param name="bottom">The number of pixels by which to indent the bottom padding of a <see cref="CellView" />.</param>
        public CellPadding(int left, int top, int right, int bottom)
		{
			this.CheckValue(left, "left");
			this.CheckValue(top, "top");
			this.CheckValue(right, "right");
			this.CheckValue(bottom, "bottom");
            this.m_left = left;
			this.m_top = top;
		    this.m_right = right;
            this.m_bottom = bottom;
		}

        /// <summary>
        /// Creates a new instance of a <see cref="T:FarPoint.Win.Spread.CellPadding" /> class from a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> and <see cref="T:System.Runtime.Serialization.StreamingContext" />.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that contains serialized <see cref="CellPadding" /> data.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination of serialization.</param>
		protected CellPadding(SerializationInfo info, StreamingContext context)
		{
            // Going through the setters validates each value, but unset sides were written as 0,
            // so a round trip turns -1 into 0 and IsEmpty becomes false.
            this.Left = info.GetInt32("Left");
            this.Top = info.GetInt32("Top");
            this.Right = info.GetInt32("Right");
            this.Bottom = info.GetInt32("Bottom");
		}

		[DefaultValue(0)]
		[FpDescription("CellPadding.Left")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public int Left
        {
            get
            {
                if (this.m_left != -1)
                {
                    return this.m_left;
                }
                return 0;
            }
            set
            {
                // The range is checked before the no-change test, so an out-of-range value throws
                // even if it equals the stored one.
                this.CheckValue(value, "Left");
                if (this.m_left != value)
                {
                    this.m_left = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Left"));
                }
            }
        }
		[DefaultValue(0)]
		[FpDescription("CellPadding.Top")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public int Top
        {
            get
            {
                if (this.m_top != -1)
                {
                    return this.m_top;
                }
                return 0;
            }
            set
            {
                this.CheckValue(value, "Top");
                if (this.m_top != value)
                {
                    this.m_top = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Top"));
                }
            }
        }
		[DefaultValue(0)]
		[FpDescription("CellPadding.Right")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public int Right
        {
            get
            {
                if (this.m_right != -1)
                {
                    return this.m_right;
                }
                return 0;
            }
            set
            {
                this.CheckValue(value, "Right");
                if (this.m_right != value)
                {
                    this.m_right = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Right"));
                }
            }
        }
		[DefaultValue(0)]
		[FpDescription("CellPadding.Bottom")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public int Bottom
        {
            get
            {
                if (this.m_bottom != -1)
                {
                    return this.m_bottom;
                }
                return 0;
            }
            set
            {
                this.CheckValue(value, "Bottom");
                if (this.m_bottom != value)
                {
                    this.m_bottom = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Bottom"));
                }
            }
        }
		[FpDescription("CellPadding.Horizontal")]
		[Browsable(false)]
        public int Horizontal
        {
            get
            {
                return this.Left + this.Right;
            }
        }
		[Browsable(false)]
		[FpDescription("CellPadding.Vertical")]
        public int Vertical
        {
            get
            {
                return this.Top + this.Bottom;
            }
        }
		[Browsable(false)]
        public bool IsEmpty
        {
            get
            {
                // Empty means every side is unset; an explicit 0 on any side makes the padding
                // non-empty, even though it reads the same.
                return (((this.m_left == -1) && (this.m_right == -1)) && ((this.m_top == -1) && (this.m_bottom == -1)));
            }
        }
		public bool Equals(CellPadding padding)
        {
            if ((object)padding == null)
            {
                return false;
            }
            // Equality compares the raw fields, so an unset side (-1) is not equal to an explicit
            // 0, although both read as 0.
            return (((this.m_left == padding.m_left) && (this.m_right == padding.m_right) && ((this.m_top == padding.m_top)) && (this.m_bottom == padding.m_bottom)));
        }
		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>true if the object is equal to the current object; otherwise, false.</returns>
		public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return Equals(obj as CellPadding);
        }
		public override int GetHashCode()
        {
            // The XOR hash is consistent with Equals because both use the same raw fields; equal
            // sides in any arrangement collide.
            return (((this.m_left ^ this.m_right) ^ this.m_top) ^ this.m_bottom);
        }
		public static bool operator ==(CellPadding a, CellPadding b)
        {
            if ((object)a == (object)b)
            {
                return true;
            }
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            return a.Equals(b);
        }
		public static bool operator !=(CellPadding a, CellPadding b)
        {
            return !(a == b);
        }
        /// <summary>
        /// Sets the raw fields with no range check and no change notification, so -1 can be stored
        /// here to mark a side unset.
        /// </summary>
        internal void SetValues(int left, int top, int right, int bottom, int all)
        {
            this.m_left = left;
            this.m_top = top;
            this.m_right = right;
            this.m_bottom = bottom;
            this.m_all = all;
        }
        internal void CopyFrom(CellPadding value, bool broadcast = true)
        {
            if (value == null)
            {
                return;
            }
            if ((object)value == (object)this)
            {
                return;
            }
            // The change test ignores m_all because All is always derived from the sides.
            bool bChanged = (this.m_left != value.m_left) || (this.m_top != value.m_top) ||
                            (this.m_right != value.m_right) || (this.m_bottom != value.m_bottom);

            m_left = value.m_left;
            m_top = value.m_top;
            m_right = value.m_right;
            m_bottom = value.m_bottom;

            if (broadcast && bChanged)
            {
                // A single "All" notification stands for any change to the sides, whichever side
                // changed.
                this.OnPropertyChanged(new PropertyChangedEventArgs("All"));
            }
        }
        public void Reset()
        {
            this.ClearAll();           
        }
        internal bool ShouldSerializeAll()
        {
            // The All getter never returns -1 when the sides match, so this is true whenever the
            // four sides agree, including when all are unset.
            return (this.All != -1);
        }
        internal bool ShouldSerializeLeft()
        {
            return (this.m_left != -1);
        }
        internal bool ShouldSerializeTop()
        {
            return (this.m_top != -1);
        }
        internal bool ShouldSerializeRight()
        {
            return (this.m_right != -1);
        }
        internal bool ShouldSerializeBottom()
        {
            return (this.m_bottom != -1);
        }
        internal void ClearAll()
        {
            if (!this.IsEmpty)
            {
                this.m_all = this.m_left = this.m_right = this.m_top = this.m_bottom = -1;
                this.OnPropertyChanged(new PropertyChangedEventArgs("All"));
            }
        }
        internal void ClearLeft()
        {
            if (this.m_left != -1)
            {
                this.m_left = -1;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Left"));
            }
        }
        internal void ClearTop()
        {
            if (this.m_top != -1)
            {
                this.m_top = -1;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Top"));
            }
        }
        internal void ClearRight()
        {
            if (this.m_right != -1)
            {
                this.m_right = -1;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Right"));
            }
        }
        internal void ClearBottom()
        {
            if (this.m_bottom != -1)
            {
            this.m_bottom = -1;
            this.OnPropertyChanged(new PropertyChangedEventArgs("Bottom"));
            }
        }
        #region -- Serialize/Deserialize --


        /// <summary>
        /// Only sides that are set are written, so a reader must treat a missing element as unset
        /// rather than 0.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            if (ShouldSerializeLeft())
                w.WriteElementString("Left", this.m_left.ToString());

            if (ShouldSerializeTop())
                w.WriteElementString("Top", this.m_top.ToString());

            if (ShouldSerializeRight())
                w.WriteElementString("Right", this.m_right.ToString());

            if (ShouldSerializeBottom())
                w.WriteElementString("Bottom", this.m_bottom.ToString());


            return true;
        }
        public bool Deserialize(XmlNodeReader r)
        {
            bool more = true;
            bool bLeft = false, bTop = false, bRight = false, bBottom = false;
            int depth = r.Depth;

            if (r.IsEmptyElement)
                return true;

            // The loop stops at the end element that closes the padding element, leaving the
            // reader positioned on it.
            while (more && r.Read())
            {
                more = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:

                        if (r.Name.Equals("Left"))
                            bLeft = true;
                        else if (r.Name.Equals("Top"))
                            bTop = true;
                        else if (r.Name.Equals("Right"))
                            bRight = true;
                        else if (r.Name.Equals("Bottom"))
                            bBottom = true;

                        break;

                    // Text is applied to whichever side element is open, using the setters, so
                    // values outside 0 to 9999999 throw here.
                    case XmlNodeType.Text:

                        if (bLeft)
                            Left = System.Xml.XmlConvert.ToInt32(r.Value);
                        else if (bTop)
                            Top = System.Xml.XmlConvert.ToInt32(r.Value);
                        else if (bRight)
                            Right = System.Xml.XmlConvert.ToInt32(r.Value);
                        else if (bBottom)
                            Bottom = System.Xml.XmlConvert.ToInt32(r.Value);

                        break;

                    case XmlNodeType.EndElement:

                        if (r.Depth == depth)
                            more = false;
                        else if (bLeft && r.Name.Equals("Left"))
                            bLeft = false;
                        else if (bTop && r.Name.Equals("Top"))
                            bTop = false;
                        else if (bRight && r.Name.Equals("Right"))
                            bRight = false;
                        else if (bBottom && r.Name.Equals("Bottom"))
                            if (r.Name.Equals("Bottom")) bBottom = false;

                        break;

                }
            }

            return true;
        }

        #endregion //-- Serialize/Deserialize --
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (m_onPropertyChangedHandler != null)
            {
                m_onPropertyChangedHandler(this, args);
            }
        }

		#region ISerializable Members

        /// <summary>
        /// Sets a <see cref="T:System.Runtime.Serialization.SerializationInfo" /> with the target object, the misc serialization information, and the fusion log.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The public getters are used, so unset sides are stored as 0.
			info.AddValue("Left", Left);
			info.AddValue("Top", Top);
			info.AddValue("Right", Right);
			info.AddValue("Bottom", Bottom);
		}

		#endregion

        private void CheckValue(int value, string argumentName)
        {
            // The allowed range is 0 to 9999999 inclusive; -1 is rejected here, so only SetValues
            // and the Clear methods can store the unset marker.
            int r = System.Convert.ToInt32(value);
            if (r < 0 || r > 9999999)
            {
                throw new ArgumentOutOfRangeException(argumentName,value,
                    argumentName + " " + SpreadResources.Strings.GetString("RalraNo.CellPadding.InvalidPaddingValue"));
            }
        }

        /// <summary>
        /// Creates a new <see cref="T:System.Object" /> that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            return new CellPadding(this);
        }

        public int CompareTo(CellPadding other)
        {
            if (other == null)
            {
                return 1;
            }
            if (this == other)
            {
                return 0;
            }
            // Fields are compared in the order left, right, top, bottom. Subtraction cannot
            // overflow because the fields stay between -1 and 9999999.
            int num = this.m_left - other.m_left;
            if (num != 0)
            {
                return num;
            }
            num = this.m_right - other.m_right;
            if (num != 0)
            {
                return num;
            }
            num = this.m_top - other.m_top;
            if (num != 0)
            {
                return num;
            }
            return (this.m_bottom - other.m_bottom);
        }

		/// <summary>
		/// Compares this instance to a specified object and returns an indication of their relative 
		/// values.
		/// </summary>
		/// <param name="obj">An object to compare.</param>
		/// <returns>A signed number indicating the relative values of this instance and <em>value</em>.
		/// <list type="table">
		/// <listheader>
		///		<term>Return value</term>
		///		<description>Description</description>
		/// </listheader>
		/// <item>
		///		<term>Less than zero</term>
		///		<description>This instance is less than value.</description>
		/// </item>
		/// <item>
		///		<term>Zero</term>
		///		<description>This instance is equal to value.</description>
		/// </item>
		/// <item>
		///		<term>Greater than zero</term>
		///		<description>This instance is greater than value.</description>
		/// </item>
		/// </list>
		/// </returns>
		/// <remarks><alert class=see>See Also:  </alert><seealso cref="M:System.IComparable.CompareTo"></seealso></remarks>
		public int CompareTo(object obj)
		{
            CellPadding other = obj as CellPadding;
            if (other != null)
            {
                return this.CompareTo(other);
            }
            if (obj == null)
            {
                return 1;
            }
			// Objects of another type are ordered by assembly-qualified type name, which gives a
			// stable order across mixed types.
			Type thisType = this.GetType();
			Type otherType = obj.GetType();
			if (thisType != otherType)
			{
				return string.CompareOrdinal(thisType.AssemblyQualifiedName, otherType.AssemblyQualifiedName);
			}
			return 0;
		}
	}
}
