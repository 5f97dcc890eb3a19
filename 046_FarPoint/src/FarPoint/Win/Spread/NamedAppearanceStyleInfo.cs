namespace FarPoint.Win.Spread
{
	using System;
	using System.Text;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Drawing;
	using System.Runtime.Serialization;

	/// <summary>
	/// Summary description for NamedAppearanceStyleInfo.
	/// </summary>
	[Serializable] 
	[TypeConverter(typeof(global::NamedAppearanceStyleConverter))]
	public sealed class NamedAppearanceStyleInfo : AppearanceStyleInfo, System.ICloneable, ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Holds the name used to look up a shared style in the spread's NamedStyles. The setter
		/// never stores null, but Deserialize can store null when the attribute is absent.
		/// </summary>
		string m_cellStyleName;
		const int CURRENT_SAVE_VERSION = 1;
		/// <summary>
		/// Parameterless constructor for internal use; it leaves the name null until it is set.
		/// </summary>
		internal NamedAppearanceStyleInfo(){}

        /// <summary>
        /// Initializes a new instance of the NamedAppearanceStyleInfo class.
        /// </summary>
		public NamedAppearanceStyleInfo(string cellStyleName)
		{
			this.CellStyleName = cellStyleName;
		}

        /// <summary>
        /// Gets or sets the name of the named style info.
        /// </summary>
		[TypeConverter(typeof(FarPoint.Win.Spread.Design.NamedAppearanceStyleNamePropertyConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[FpDescription("pd:NamedCellStyle_CellStyleName")]
		public string CellStyleName
		{
			get
			{
				return m_cellStyleName;
			}
			set
			{
				// Null is rejected because HasSameSettings calls Equals on this field.
				if(value == null)
					throw new ArgumentNullException("CellStyleName");
	
				// A changed name raises no property-changed notification.
				if(this.m_cellStyleName != value)
				{
					m_cellStyleName = value;
				}
			}
		}

        /// <summary>
        /// Initializes a new instance of the NamedAppearanceStyleInfo class.
        /// </summary>
		public NamedAppearanceStyleInfo(SerializationInfo info, StreamingContext context)
		{	
			// The version is read, which makes deserialization throw if the entry is missing, but
			// the value is not otherwise used while only one format exists.
			int iVersion = info.GetInt32("NamedCellStyle_saveVersion");

			this.m_cellStyleName = info.GetString("_cellStyleName");
		}

        /// <summary>
        /// Returns the data needed to serialize the target object.
        /// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("NamedCellStyle_saveVersion", CURRENT_SAVE_VERSION);
			info.AddValue("_cellStyleName", this.m_cellStyleName);
		}

        /// <summary>
        /// Returns whether all required elements were serialized.
        /// </summary>
		public bool Serialize(System.Xml.XmlTextWriter w)
		{		
			// The name is written as an attribute of the element the caller has already opened, so
			// it must be written before any child content.
			w.WriteAttributeString("cellStyleName", this.m_cellStyleName);

            return true;
		}

        /// <summary>
        /// Returns whether all required elements were deserialized.
        /// </summary>
		public bool Deserialize(System.Xml.XmlNodeReader r)
		{
		    // GetAttribute returns null if the attribute is missing, which bypasses the null check
		    // in CellStyleName.
		    this.m_cellStyleName = r.GetAttribute("cellStyleName");

            return true;
		}

        /// <summary>
        /// Gets the back color of the style.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color BackColor
        {
            // This property and the ones below hide the base-class appearance values and return
            // empties. Real values come only from GetActualStyle, which resolves the named style.
            get
            {
                return Color.Empty;
            }
        }

        /// <summary>
        /// Gets the fore color of the style.
        /// </summary> 
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color ForeColor
        {
            get
            {
                return Color.Empty;
            }
        }

        /// <summary>
        /// Gets the font of the named style.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Font Font
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the border of the named style.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
        public new IBorder Border
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the text indent of the named style.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int TextIndent
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the horizontal alignment of the named style.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new CellHorizontalAlignment HorizontalAlignment
        {
            get
            {
                return CellHorizontalAlignment.General;
            }
        }

        /// <summary>
        /// Gets the vertical alignment of the named style.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new CellVerticalAlignment VerticalAlignment
        {
            get
            {
                return CellVerticalAlignment.General;
            }
        }     

        /// <summary>
        /// Returns a copy of this appearance style.
        /// </summary>
        public override AppearanceStyleInfo Clone()
        {
            // Only the name is copied; any settings inherited from the base instance are not
            // carried over.
            return new NamedAppearanceStyleInfo(m_cellStyleName);
        }

        /// <summary>
        /// Get actual style of this appearance style based on context.
        /// </summary>
        /// <param name="context">Context data</param>
        public override AppearanceStyleInfo GetActualStyle(DynamicStyleInfoContext context)
        {
            // The named style is looked up afresh on every call, so renaming or removing a style
            // in NamedStyles takes effect at once.
            RalraNo spread = context.Spread;

            NamedStyle ns = spread.NamedStyles.Find(m_cellStyleName);
            if (ns != null)
            {
                // A new plain AppearanceStyleInfo is built so that callers get a copy of the
                // resolved values and the shared NamedStyle stays unchanged.
                AppearanceStyleInfo resultStyle = new AppearanceStyleInfo();
                resultStyle.CopySetProperties(ns);

                return resultStyle;
            }

            // When no style has that name, the result is null rather than an empty style, and
            // callers must handle that.
            return null;
        }

        /// <summary>
        /// Returns a string that represents the appearance style.
        /// </summary>
        public override string ToString()
        {
            return "NamedAppearanceStyleInfo {}";
        }

        internal override bool HasSameSettings(AppearanceStyleInfo a)
        {        
            if(object.ReferenceEquals(this, a))
                return true;

            NamedAppearanceStyleInfo rhs = a as NamedAppearanceStyleInfo;
            if(rhs == null)
                return false;

            // The exact runtime types are compared because the as-cast above also accepts derived
            // types.
            Type t1 = this.GetType();
            Type t2 = (a as object).GetType();

            if(t1 != t2) 
                return false;

            // The comparison is ordinal and case-sensitive. It throws if this instance's name is
            // null, which can happen after Deserialize or the internal constructor.
            return m_cellStyleName.Equals(rhs.m_cellStyleName);
        }
	}
}
