namespace FarPoint.Web.Spread
{
    using System;

    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.ComponentModel;
    using System.Xml;
    using System.Reflection;
    using System.Drawing.Design;
    using System.Drawing;
    using System.Web.UI.WebControls;
    using System.Web.UI;
    using System.ComponentModel.Design.Serialization;

    internal class GroupInfoConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType.Equals(typeof(InstanceDescriptor)))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(InstanceDescriptor)) && (value is GroupInfo))
            {
                // Design-time code generation rebuilds a GroupInfo with its parameterless
                // constructor and no arguments. The property values are not held in the
                // descriptor.
                return new InstanceDescriptor(value.GetType().GetConstructor(new Type[0]), new object[0], false);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// <see cref="GroupInfo"/> is a data object encapsulating style attributes used to present grouping columns.
    /// </summary>
    [
    Serializable(),
    TypeConverter(typeof(GroupInfoConverter))
    ]
    public class GroupInfo : FarPoint.Web.Spread.Model.ICanSerializeXml, FarPoint.Web.Spread.Model.ISerializeSupport
    {
        private StyleInfo style;
        private string className;

        private HorizontalAlign defaultHorizontalAlignment = HorizontalAlign.Left;
        private VerticalAlign defaultVerticalAlignment = VerticalAlign.Middle;
        private static Color defaultBackColor = Color.White;
        private static Color defaultForeColor = Color.SteelBlue;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupInfo"/> class.
        /// </summary>
        public GroupInfo()
            : base()
        {
            // The constructor runs Reset, so every new instance starts with the default colours,
            // alignment and a 2-pixel solid light-green bottom border.
            Reset();        
        }

        /// <summary>
        /// Reset all attribe of the current GroupInfo to default.
        /// </summary>
        /// <remarks>
        /// Removes RowBorderBottom made with application into GroupInfo.
        /// </remarks>
        public void Reset()
        {
            // A new StyleInfo is made first, because all of the property setters below write into
            // this style.
            style = new StyleInfo();
            ForeColor = defaultForeColor;
            BackColor = defaultBackColor;
            HorizontalAlign = defaultHorizontalAlignment;
            VerticalAlign = defaultVerticalAlignment;
            Border borderDown = new Border();
            borderDown.BorderSizeBottom = 2;
            borderDown.BorderColorBottom = Color.LightGreen;
            borderDown.BorderStyleBottom = BorderStyle.Solid;
            // Setting the border marks it as set in the style, so Serialize writes even the
            // default border.
            this.Border = borderDown;
            className = null;
            this.Background = new Background ();
            // The TabStop setter always stores false, whatever value it is given.
            TabStop = false;
        }

        /// <summary>
        /// This member internal used.
        /// </summary>
        /// <param name="appearance"></param>
        /// <returns></returns>
        public Appearance GetAppearance(Appearance appearance)
        {
            // If null is passed, a new Appearance is made, filled from the style, and returned.
            if (appearance == null)
            {
                appearance = new Appearance();
            }
            style.GetAppearance(appearance);

            return appearance;
        }

        /// <summary>
        /// Gets or sets the foreground color.
        /// </summary>
        [
        TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)),
        DefaultValue(typeof(Color), "SteelBlue"),
        FpDescription("Appearance.ForeColor")
        ]
        public Color ForeColor
        {
            get { return style.ForeColor; }
            set { style.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        [
        TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)),
        DefaultValue(typeof(Color), "White"),
        FpDescription("Appearance.BackColor")
        ]
        public Color BackColor
        {
            get { return style.BackColor; }
            set { style.BackColor = value; }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        [
        FpDescription("Appearance.Font"),
        DefaultValue(null)
        ]
        public FontInfo Font
        {
            get { return style.Font; }
            set { style.Font = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment.
        /// </summary>
        /// <value>The default value is <b>HorizontalAlign.Left</b>.</value>
        [
        DefaultValue(HorizontalAlign.Left),
        FpDescription("Appearance.HorizontalAlign")
        ]
        public HorizontalAlign HorizontalAlign
        {
            get { return style.HorizontalAlign; }
            set { style.HorizontalAlign = value; }
        }

        /// <summary>
        /// Gets or sets the vertical alignment.
        /// </summary>
        /// <value>The default value is <b>VerticalAlign.Middle</b>.</value>
        [
        DefaultValue(VerticalAlign.Middle),
        FpDescription("Appearance.VerticalAlign")
        ]
        public VerticalAlign VerticalAlign
        {
            get { return style.VerticalAlign; }
            set { style.VerticalAlign = value; }
        }

        /// <summary>
        /// Gets or sets the border.
        /// </summary>
        [
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.InnerProperty),
        FpDescription("GroupInfo.Border")
        ]
        public Border Border
        {
            get { return style.Border; }
            set { style.Border = value; }
        }

        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        FpDescription("StyleInfo.Background")
        ]
        public Background Background
        {
            get { return style.Background; }
            set { style.Background = value; }
        }

        /// <summary>
        /// <para>Specifies whether the user can move to the cell with the Tab key and place the input focus in the sheet.</para>
        /// The default value is <b>false</b>.
        /// </summary>
        [
        FpDescription("GroupInfo.TabStop"),
        DefaultValue(false)
        ]
        public bool TabStop
        {
            get { return style.TabStop; }
            // The value passed in is ignored and false is always stored, so reading the property
            // always gives false.
            set { style.TabStop = false; }
        }

        /// <summary>
        /// Gets and sets the CSS class.
        /// </summary>
        [
        DefaultValue(null),
        NotifyParentProperty(true),
        FpDescription("GroupInfo.CssClass")
        ]
        public string CssClass
        {
            get { return className; }
            set { className = value; }
        }

        [Browsable(false)]
        public bool CanSerializeXml
        {
            get
            {
                return true;
            }
        }

        public virtual bool Serialize(XmlTextWriter w)
        {
            // Colours are written only when they differ from the static defaults, so on load an
            // absent element leaves the value from Reset.
            if (BackColor != defaultBackColor)
            {
                Model.Serializer.SerializeColor( BackColor, "BackColor", w );
            }
            if (ForeColor != defaultForeColor)
            {
                Model.Serializer.SerializeColor(ForeColor, "ForeColor", w);
            }
            if (style.IsPropertySet(SheetStyleProperty.Border))
            {
                Model.Serializer.SerializeObject(this.Border, "Border", w);
            }
            if (style.IsPropertySet(SheetStyleProperty.Font))
            {
                Model.Serializer.SerializeFont(Font, "Font", w);
            }
            // Alignment is written only when it was set and differs from its default.
            if (style.IsPropertySet(SheetStyleProperty.HorizontalAlign) && HorizontalAlign != defaultHorizontalAlignment)
            {
                Model.Serializer.SerializeEnum(HorizontalAlign, "HorizontalAlign", w);
            }
            if (style.IsPropertySet(SheetStyleProperty.VerticalAlign) && VerticalAlign != defaultVerticalAlignment)
            {
                Model.Serializer.SerializeEnum(VerticalAlign, "VerticalAlign", w);
            }
            if (CssClass != null && CssClass.Length > 0)
            {
                Model.Serializer.SerializeString(CssClass, "CssClass", w);
            }
            if (style.IsPropertySet(SheetStyleProperty.Background))
            {
                Model.Serializer.SerializeObject(this.Background, "Background", w);
            }
            if (style.IsPropertySet(SheetStyleProperty.TabStop))
            {
                // The TabStop element is written as the text of a boolean, which Deserialize reads
                // back with Convert.ToBoolean.
                w.WriteElementString("TabStop", this.TabStop.ToString());
            }
            return true;
        }

        public virtual bool Deserialize(XmlNodeReader r)
        {
            bool b = true;

            bool backColorCheck=false;
            bool foreColorCheck=false;
            bool horizontalAlignCheck=false;
            bool verticalAlignCheck=false;
            bool cssClassCheck=false;

            bool TabStopCheck = false;

            // An empty element holds no child values, so the defaults from Reset stay in place.
            if( r.IsEmptyElement )
            {
                return true;
            }
            // Here b set to false means a helper has already moved the reader past a child
            // element, so the next node is read without calling Read again.
            while (!b || r.Read())
            {
                b = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("BackColor"))
                        {
                            backColorCheck = true;
                        }
                        else if (r.Name.Equals("Border"))
                        {
                            // After reading the Border subtree, b is cleared so the loop handles
                            // the node the helper left the reader on.
                            object o = Model.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Border));
                            if (o != null)
                            {
                                this.Border = (Border)o;
                            }
                            b = false;
                        }
                        else if (r.Name.Equals("Background"))
                        {
                            // Here b is not cleared after reading Background, unlike for Border
                            // and Font, so the loop calls Read again on the next pass.
                            object o = Model.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Background));
                            if (o != null)
                            {
                                this.Background = (Background)o;
                            }
                        }
                        else if (r.Name.Equals("Font"))
                        {
                            // The font is read into the existing Font object rather than replaced,
                            // so font values not in the XML are kept.
                            Model.Serializer.DeserializeFont(Font, Model.Serializer.ExtractNode(r));
                            b = false;
                        }
                        else if (r.Name.Equals("ForeColor"))
                        {
                            foreColorCheck = true;
                        }
                        else if (r.Name.Equals("HorizontalAlign"))
                        {
                            horizontalAlignCheck = true;
                        }
                        else if (r.Name.Equals("VerticalAlign"))
                        {
                            verticalAlignCheck = true;
                        }
                        else if (r.Name.Equals("CssClass"))
                        {
                            cssClassCheck = true;
                        }
                        else if (r.Name.Equals("TabStop"))
                        {
                            TabStopCheck = true;
                        }
                        break;
                    // Text is given to whichever simple element is open, according to the flag set
                    // when its start tag was read.
                    case XmlNodeType.Text:
                        if (backColorCheck)
                        {
                            BackColor = Model.Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (foreColorCheck)
                        {
                            ForeColor = Model.Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (horizontalAlignCheck)
                        {
                            HorizontalAlign = (HorizontalAlign)Model.Serializer.DeserializeEnumValue(r.Value, typeof(HorizontalAlign));
                        }
                        else if (verticalAlignCheck)
                        {
                            VerticalAlign = (VerticalAlign)Model.Serializer.DeserializeEnumValue(r.Value, typeof(VerticalAlign));
                        }
                        else if (cssClassCheck)
                        {
                            CssClass = r.Value;
                        }
                        else if (TabStopCheck)
                        {
                            // Whatever the text holds, the setter stores false. Text that is not a
                            // boolean makes Convert.ToBoolean throw a FormatException.
                            this.TabStop = Convert.ToBoolean(r.Value );
                        }
                        break;
                    // Each flag is cleared only at the matching end tag, so later text nodes do
                    // not go to the wrong property.
                    case XmlNodeType.EndElement:
                        if (backColorCheck && r.Name.Equals("BackColor"))
                        {
                            backColorCheck = false;
                        }
                        else if (foreColorCheck && r.Name.Equals("ForeColor"))
                        {
                            foreColorCheck = false;
                        }
                        else if (horizontalAlignCheck && r.Name.Equals("HorizontalAlign"))
                        {
                            horizontalAlignCheck = false;
                        }
                        else if (verticalAlignCheck && r.Name.Equals("VerticalAlign"))
                        {
                            verticalAlignCheck = false;
                        }
                        else if (cssClassCheck && r.Name.Equals("CssClass"))
                        {
                            cssClassCheck = false;
                        }
                        else if (TabStopCheck && r.Name.Equals("TabStop"))
                        {
                            TabStopCheck = false;
                        }
                        break;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// <see cref="GroupInfoCollection"/> is a ordered collection of <see cref="GroupInfo"/>.
    /// </summary>
    [
    Serializable(),
    Editor(typeof(ShowHelpCollectionEditor), typeof(UITypeEditor))
    ]
    public class GroupInfoCollection : System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, FarPoint.Web.Spread.Model.ICanSerializeXml, FarPoint.Web.Spread.Model.ISerializeSupport
    {
        private ArrayList styles;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupInfoCollection"/> class.
        /// </summary>
        public GroupInfoCollection()
            : base()
        {
            // The list is made only when needed, so null stands for an empty collection and every
            // member has to handle that.
            styles = null;      // allocated only when needed
        }


        
        public bool Serialize(XmlTextWriter w)
        {
            


            foreach (GroupInfo gi in this)
            {
               // Each item is written as a "GroupInfo" element with the executing assembly, so the
               // type can be resolved when it is read back.
               Model.Serializer.SerializeObject(gi, "GroupInfo", w, Assembly.GetExecutingAssembly());
            }
            return true;        
        }

        public bool Deserialize(XmlNodeReader r)
        {
            bool b = true;
            GroupInfo gi;
            if (r.IsEmptyElement)
            {
                return true;
            }
            while (!b || r.Read())
            {
                b = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("GroupInfo"))
                        {
                            // Null results are skipped, and b is cleared because the helper has
                            // already read the whole GroupInfo subtree.
                            gi = (GroupInfo)Model.Serializer.CreateObjectInstanceAndDeserialize(r, typeof(GroupInfo));
                            if (gi != null)
                            {
                                this.Add(gi);
                            }
                            b = false;
                        }
                        break;

                }
            }

            return true;
        }

        /// <summary>
        /// Gets a value indicating whether or not this object can be serialized.
        /// </summary>
        public bool CanSerializeXml
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the number of <see cref="GroupInfo"/> objects currently in the <see cref="GroupInfoCollection"/>.
        /// </summary>
        public virtual int Count
        {
            get
            {
                if (styles == null)
                {
                    return 0;
                }
                else
                {
                    return styles.Count;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating that the object is synchronized (that is, thread-safe).
        /// </summary>
        public virtual bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the object that can be used to synchronize access to the collection of this class.
        /// </summary>
        /// <value>The object that can be used to synchronize access to the collection of this class.</value>
        public virtual GroupInfoCollection SyncRoot
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Copies the collection of <see cref="GroupInfo"/> objects.
        /// </summary>
        /// <param name="groupInfos"><see cref="GroupInfo"/> array to copy to.</param>
        /// <param name="index">The index value of the groupInfos element to copy to.</param>
        public virtual void CopyTo(GroupInfo[] groupInfos, int index)
        {
            CopyTo((Array)groupInfos, index);
        }

        /// <summary>
        /// Copies the collection of <see cref="GroupInfo"/> objects to an array.
        /// </summary>
        /// <param name="array">The array to copy to.</param>
        /// <param name="index">The index value of the array element to copy to.</param>
        public virtual void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw (new ArgumentNullException("Specified array argument is null (Nothing)."));
            }
            if (array.Rank != 1)
            {
                throw (new ArgumentException("Specified array must have rank of 1 (specified array has rank=" + array.Rank.ToString() + ")."));
            }
            // This length check runs before the negative-index check. It uses the count at the
            // time, and an empty collection with index equal to the array length still throws
            // here.
            if (index >= array.Length || this.Count > array.Length - index)
            {
                throw (new ArgumentException("Specified array has insufficient length (array length is " + array.Length.ToString() + ", length required is at least " + (this.Count + index).ToString() + ")."));
            }
            if (index < 0)
            {
                throw (new IndexOutOfRangeException("Specified index is invalid: " + index.ToString() + " (must be greater than 0)."));
            }
            if (this.styles == null)
            {
                return;
            }
            try
            {
                for (int i = 0, n = this.styles.Count; i < n; i++)
                {
                    array.SetValue(styles[i], index + i);
                }
            }
            catch (Exception)
            {
                // Any error from SetValue, such as a wrong element type, is thrown again
                // unchanged.
                throw;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the <see cref="GroupInfoCollection"/> is fixed in size.
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the <see cref="GroupInfoCollection"/> is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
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
                if (value is GroupInfo)
                {
                    this[index] = (GroupInfo)value;
                }
                else
                {
                    // Passing null here throws a NullReferenceException, because GetType is called
                    // on the null value.
                    throw (new ArgumentException("Invalid object type specified: " + value.GetType().ToString() + " (must be GroupInfo)."));
                }
            }
        }

        /// <summary>
        /// Gets and sets the <see cref="GroupInfo"/>.
        /// </summary>
        public virtual GroupInfo this[int index]
        {
            get
            {
                if (0 <= index && index < this.Count)
                {
                    return (GroupInfo)this.styles[index];
                }
                else{
                    throw (new IndexOutOfRangeException("Invalid index: " + index.ToString()));
                }
            }
            set
            {
                if (value == null)
                {
                    throw (new ArgumentNullException("value", "Cannot set a member of NamedStyleCollection to null -- call RemoveAt instead."));
                }
                // Only an existing index can be set, so the list is never null by this point and
                // the allocation below never runs.
                if (0 <= index && index < this.Count)
                {
                    if (styles == null)
                    {
                        styles = new ArrayList();
                    }
                    styles[index] = value;
                }
                else
                {
                    throw (new IndexOutOfRangeException("Invalid index: " + index.ToString()));
                }
            }
        }

        int IList.Add(object value)
        {
            if (value is GroupInfo)
            {
                return this.Add((GroupInfo)value);
            }
            else
            {
                throw (new ArgumentException("Invalid object type specified: " + value.GetType().ToString() + " (must be GroupInfo)."));
            }
        }

        /// <summary>
        /// Adds a range of <see cref="GroupInfoCollection"/>.
        /// </summary>
        /// <param name="c">The collection containing the GroupInfo objects to add to the end of the GroupInfoCollection.</param>
        public virtual void AddRange(ICollection c)
        {
            // Items that are not GroupInfo are skipped quietly, but null items in the array
            // overload make Add throw.
            foreach (object o in c)
            {
                if (o is GroupInfo)
                {
                    this.Add((GroupInfo)o);
                }
            }
        }

        /// <summary>
        /// Adds a range of <see cref="GroupInfoCollection"/>.
        /// </summary>
        /// <param name="array">The collection containing the GroupInfo objects to add to the end of the GroupInfoCollection.</param>
        public virtual void AddRange(GroupInfo[] array)
        {
            foreach (GroupInfo item in array)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Adds a <see cref="GroupInfo"/>.
        /// </summary>
        /// <param name="value">The GroupInfo to add to the end of the GroupInfoCollection.</param>
        public virtual int Add(GroupInfo value)
        {
            if (value == null)
            {
                throw (new ArgumentNullException("value"));
            }
            else
            {
                int n = this.Count;
                if (styles == null)
                {
                    styles = new ArrayList();
                }
                styles.Add(value);
                // Returns the index of the new item, which is the count before it was added.
                return n;
            }
        }

        /// <summary>
        /// Removes all elements from the <see cref="GroupInfoCollection"/>.
        /// </summary>
        public virtual void Clear()
        {
            // Drops the list altogether, so it is made again on the next Add or Insert.
            styles = null;
        }

        bool IList.Contains(object value)
        {
            return value is GroupInfo && Contains((GroupInfo)value);
        }

        /// <summary>
        /// Determines whether or not a specified <see cref="GroupInfo"/> is contained in the <see cref="GroupInfoCollection"/>.
        /// </summary>
        /// <param name="value">The GroupInfo to locate in the GroupInfoCollection.</param>
        /// <returns>
        /// true if the GroupInfoCollection contains the specified GroupInfo; otherwise, false.
        /// </returns>
        public virtual bool Contains(GroupInfo value)
        {
            return this.IndexOf(value) > -1;
        }

        int IList.IndexOf(object value)
        {
            if (value is GroupInfo)
            {
                return this.IndexOf((GroupInfo)value);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Gets the index of a <see cref="GroupInfo"/> in the <see cref="GroupInfoCollection"/>.
        /// </summary>
        /// <param name="value">The GroupInfo to search for in the GroupInfoCollection.</param>
        /// <returns>
        /// The index of the GroupInfo object if found in the GroupInfoCollection; otherwise, -1.
        /// </returns>
        public virtual int IndexOf(GroupInfo value)
        {
            if (styles == null)
            {
                return -1;
            }
            else
            {
                return this.styles.IndexOf(value);
            }
        }

        void IList.Insert(int index, object value)
        {
            if (value is GroupInfo)
            {
                this.Insert(index, (GroupInfo)value);
            }
            else
            {
                throw (new ArgumentException("Invalid object type specified: " + value.GetType().ToString() + " (must be GroupInfo)."));
            }
        }

        /// <summary>
        /// Inserts a <see cref="GroupInfo"/> into the GroupInfoCollection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index where value should be inserted.</param>
        /// <param name="value">The Object to insert into the GroupInfoCollection.</param>
        public virtual void Insert(int index, GroupInfo value)
        {
            if (value == null)
            {
                throw (new ArgumentNullException("value"));
            }
            else
            {
                int n = this.Count;
                // An index equal to Count is allowed and appends the item at the end.
                if (0 <= index && index <= n)
                {
                    if (styles == null)
                    {
                        styles = new ArrayList();
                    }
                    styles.Insert(index, value);
                }
                else
                {
                    throw (new IndexOutOfRangeException("Invalid index specified: " + index.ToString() + " (should be between 0 and " + this.Count.ToString() + ")"));
                }
            }
        }

        void IList.Remove(object value)
        {
            if (value is GroupInfo)
            {
                this.Remove((GroupInfo)value);
            }
            else
            {
                throw (new ArgumentException("Invalid object type specified: " + value.GetType().ToString() + " (must be GroupInfo)."));
            }
        }

        /// <summary>
        /// Removes a specified <see cref="GroupInfo"/> from the <see cref="GroupInfoCollection"/>.
        /// </summary>
        /// <param name="value">The GroupInfo to remove from the GroupInfoCollection.</param>
        public virtual void Remove(GroupInfo value)
        {
            int k = this.IndexOf(value);
            if (k > -1)
            {
                this.RemoveAt(k);
            }
        }

        /// <summary>
        /// Removes the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the GroupInfo to remove.</param>
        public virtual void RemoveAt(int index)
        {
            int n = this.Count;
            if (0 <= index && index < n)
            {
                // The range check ensures styles is not null here, since Count is 0 when it is
                // null.
                styles.RemoveAt(index);
            }
            else
            {
                throw (new IndexOutOfRangeException("Invalid index specified: " + index.ToString() + " (should be between 0 and " + this.Count.ToString() + ")"));
            }
        }

        /// <summary>
        /// Returns an enumerator that can iterate the <see cref="GroupInfoCollection"/>.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            if (styles != null)
            {
                return styles.GetEnumerator();
            }
            else
            {
                // When the list is null, an empty array's enumerator is returned, so foreach works
                // without a null check.
                return (new GroupInfo[0]).GetEnumerator();
            }
        }
    }
}
