namespace FarPoint.Win.Spread
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using System.Xml;
	using FarPoint.Win.Spread.CellType;

	/// <summary>
	/// Title of the spreadsheet.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class TitleInfo : ISerializeSupport, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Every appearance setting of the title lives in this style; the public properties only
		/// forward to it. InitializeDefaults replaces the instance, so do not cache a reference to
		/// it.
		/// </summary>
		private StyleInfo style=new StyleInfo();
		private object val;
		private int height=DefaultHeight;
		private const int DefaultHeight=22;
		private bool visible=false;
		[NonSerialized]
		private PropertyChangeHandler _Changed;

		public TitleInfo()
		{
			InitializeDefaults( false );
		}

		[Browsable( false ), EditorBrowsable( EditorBrowsableState.Never )]
		public StyleInfo StyleInfo
		{
			get
			{
				return style;
			}
		}

		/// <summary>
		/// Fires the property changed event.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void FireChanged( string propertyName )
		{
			if ( _Changed != null )
				_Changed( this, new PropertyChangedEventArgs( propertyName ) );
		}

		internal event PropertyChangeHandler Changed
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				_Changed += value;
			}

			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				_Changed -= value;
			}
		}

		/// <summary>
		/// Gets or sets the background color of the title.
		/// </summary>
		/// <value>The Color value of the background.</value>
		[NotifyParentProperty( true )]
		[DefaultValue( typeof( Color ), "231, 239, 247")]
		[FpDescription( "TitleInfo.BackColor" )]
		public Color BackColor 
		{ 
			get 
			{ 
				return style.BackColor; 
			}
			set 
			{ 
				if ( style.BackColor != value )
				{
					style.BackColor = value;
					FireChanged( "TitleBackColor" );
				}
			} 
		}

		/// <summary>
		/// Gets or sets the foreground color of the title.
		/// </summary>
		/// <value>The Color value of the foreground.</value>
		[NotifyParentProperty( true )]
		[DefaultValue( typeof( Color ), "")]
		[FpDescription( "TitleInfo.ForeColor" )]
		public Color ForeColor
		{ 
			get 
			{ 
				return style.ForeColor; 
			}
			set 
			{ 
				if ( style.ForeColor != value )
				{
					style.ForeColor = value;
					FireChanged( "TitleForeColor" );
				}
			} 
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the title in the spreadsheet.
		/// </summary>
		/// <value>The horizontal alignment value.</value>
		[NotifyParentProperty( true )]
		[DefaultValue( CellHorizontalAlignment.General )]
		[FpDescription( "TitleInfo.HorizontalAlign" )]
		public CellHorizontalAlignment HorizontalAlign 
		{ 
			get 
			{ 
				return style.HorizontalAlignment; 
			}
			set 
			{ 
				if ( style.HorizontalAlignment != value )
				{
					style.HorizontalAlignment = value;
					FireChanged( "TitleHorizontalAlign" );
				}
			} 
		}

        /// <summary>
        /// Gets or sets the vertical alignment of the title in the spreadsheet.
        /// </summary>
        /// <value>The vertical alignment value.</value>
		[NotifyParentProperty( true )]
		[DefaultValue( CellVerticalAlignment.General )]
		[FpDescription( "TitleInfo.VerticalAlign" )]
		public CellVerticalAlignment VerticalAlign 
		{ 
			get 
			{ 
				return style.VerticalAlignment; 
			}
			set 
			{
				if ( style.VerticalAlignment != value )
				{
					style.VerticalAlignment = value;
					FireChanged( "TitleVerticalAlign" );
				}
			} 
		}

		/// <summary>
		/// Gets or sets the font of the title.
		/// </summary>
		/// <value>The Font value of the text.</value>
		[FpDescription( "TitleInfo.Font" )]
		[DefaultValue( null )]
		[RefreshProperties( RefreshProperties.All )]
		public Font Font 
		{ 
			get 
			{ 
				return style.Font; 
			}
			set 
			{ 
				if ( style.Font != value )
				{
					style.Font = value;
					FireChanged( "TitleFont" );
				}
			} 
		}

        /// <summary>
        /// Gets or sets the cell type of the title.
        /// </summary>
        /// <value>The <see cref="CellType.ICellType">ICellType</see> value to be set.</value>
        [FpDescription( "TitleInfo.CellType" )]
		[NotifyParentProperty( true )]
		[DefaultValue( null )]
		[RefreshProperties( RefreshProperties.All )]
		[TypeConverter( typeof( FarPoint.Win.Spread.CellType.DesignTimeCellTypeConverter ) )]
		public ICellType CellType
		{
			get
			{
				return style.CellType;
			}
			set
			{
				if ( style.CellType != value )
				{
					style.CellType = value;
					FireChanged( "TitleCellType" );
				}
			}
		}

        /// <summary>
        /// Determines if the title is visible.  A value of true indicates that the title is visible, false that it is not.
        /// The value is false by default.
        /// </summary>
        /// <value>True if visible, false otherwise.</value>
        [FpDescription( "TitleInfo.Visible" )]
        [Bindable( true ), NotifyParentProperty( true ), DefaultValue( false )]
		public bool Visible 
		{ 
			get 
			{ 
				return visible; 
			}
			set 
			{
				if ( visible != value )
				{
					visible = value;
					FireChanged( "TitleVisible" );
				}
			} 
		}

		/// <summary>
		/// Gets or sets the Border outline of the title.
		/// </summary>
		/// <value>The Border outlining the title.</value>
		[FpDescription( "TitleInfo.Border" )]
		[NotifyParentProperty( true )]
		[DefaultValue( null )]
		[RefreshProperties( RefreshProperties.All )]
		[TypeConverter( typeof( BorderConverter ) )]
		public IBorder Border
		{ 
			get 
			{ 
				return style.Border; 
			}
			set 
			{ 
				if ( style.Border != value )
				{
					style.Border = value;
					FireChanged( "TitleBorder" );
				}
			} 
		}

		/// <summary>
		/// Gets or sets the height of the title.
		/// </summary>
		/// <value>The int value of the height.</value>
		[DefaultValue( DefaultHeight )]
		[NotifyParentProperty( true )]
		[FpDescription( "TitleInfo.Height" )]
		public int Height
		{ 
			get 
			{ 
				return height;
			}
			set 
			{ 
				if ( height != value )
				{
					// Only values that differ from the current height get here, so setting the
					// current value is never rejected. Zero is allowed and negative values throw.
					if ( value < 0 )
						throw new ArgumentException( SpreadResources.Strings.GetString("RalraNo.InvalidTitleHeight"), "TitleHeight", new Exception() );
					height = value;
					FireChanged( "TitleHeight" );
				}
			} 
		}

		/// <summary>
		/// Gets or sets the title text. Note that the text is formatted with the formatter of the style
		/// when one is set and the <see cref="Value">Value</see> is not null.
		/// </summary>
		/// <value>The String value of the title text.</value>
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		[FpDescription( "TitleInfo.Text" )]
		public string Text 
		{ 
			get 
			{ 
				// Value is shown through the style's formatter when one is set; otherwise through
				// ToString. A null value, or a formatter result of null, is shown as an empty
				// string.
				string text=null;
				if ( val != null )
					text = val.ToString();

				if ( val != null && style.Formatter != null )
				{
					text = style.Formatter.Format( val );
				}

				if ( text == null )
					return string.Empty;

				return text;
			}
			set 
			#region function
			{ 
				// With an existing value and a formatter, the new text is parsed straight away.
				// The check below compares references, so a parsed result equal in value but a new
				// object still counts as a change.
				if ( val != null && style.Formatter != null )
				{
					object newVal = style.Formatter.Parse( value );
					if ( val != newVal )
					{
						val = newVal;
						FireChanged( "TitleText" );
					}
				}
				else
				{
					// This compares against the formatted text, so setting the same text that is
					// already shown raises no change notice.
					if ( this.Text != value )
					{
						if ( style.Formatter != null )
						{
							val = style.Formatter.Parse( value );
						}
						else
							val = value;

						FireChanged( "TitleText" );
					}
				}
			}
			#endregion
		}

        /// <summary>
        /// Gets or sets the title value.
        /// </summary>
        /// <value>The object value of the title.</value>
        [DefaultValue( null )]
		[Browsable( false )]
		public object Value 
		{ 
			get 
			{ 
				return val; 
			}
			set 
			{
				// Unlike the other setters, this one always raises TitleValue, even when the value
				// does not change.
				val = value;
				FireChanged( "TitleValue" );
			} 
		}

		/// <summary>
		/// Serializes this instance.
		/// </summary>
		/// <returns>Always returns true.</returns>
		public bool Serialize( XmlTextWriter w )
		{

			// BackColor is written whenever it is not empty, so the default light blue is also
			// saved and read back.
			if ( !BackColor.IsEmpty )
				Serializer.SerializeColor( BackColor, "BackColor", w );

			if ( Border != null )
				Serializer.SerializeObject( Border, "Border", w );

			if ( CellType != null )
				Serializer.SerializeObject( CellType, "CellType", w );
    
			if ( Font != null )
				Serializer.SerializeFont( Font, "Font", w );

			if ( !ForeColor.IsEmpty )
				Serializer.SerializeColor( ForeColor, "ForeColor", w );

			if ( HorizontalAlign != TitleInfo.DefaultHorizontalAlign )
				Serializer.SerializeEnum( HorizontalAlign, "HorizontalAlignment", w );

			if ( VerticalAlign != TitleInfo.DefaultVerticalAlign )
				Serializer.SerializeEnum( VerticalAlign, "VerticalAlignment", w );

			if ( Height != TitleInfo.DefaultHeight )
				Serializer.SerializeObject( Height, "Height", w );

			if ( Serializer.CanSerializeObject(Value) )
			{
				Serializer.SerializeObject( Value, "Value", w );
			}

			if ( ! Serializer.IsDefaultValue( this, "Visible", Visible ) )
				w.WriteElementString( "Visible", Serializer.DefaultSerializeProp( Visible ) );
			
			return true;
		}

		/// <summary>
		/// Deserializes the title from the specified reader.
		/// </summary>
		/// <param name="r">The reader.</param>
		/// <returns>Always returns true.</returns>
		public bool Deserialize( XmlNodeReader r )
		{
			bool read = true;
			bool visibleState = false;
			bool inBackColor = false;
			bool inForeColor = false;
			bool inHorizontalAlignment = false;
			bool inVerticalAlignment = false;

            // A self-closing element has no children. Reading on would move into the parent's
            // following siblings.
            if( r.IsEmptyElement )
                return true;

            // When a child handler has already consumed its own subtree and left the reader on the
            // next node, read is false. That skips one Read so that node is not lost.
            while (read ? r.Read() : true )
			{
				read = true;
				switch( r.NodeType )
				{
					case XmlNodeType.Element:
						if ( r.Name.Equals( "BackColor" ) )
						{
							inBackColor = true;
						}
						else if ( r.Name.Equals( "Border" ) )
						{
							object child = Serializer.CreateObjectInstanceAndDeserialize( r, typeof( FarPoint.Win.IBorder ) );
							if ( child != null )
								style.Border = (FarPoint.Win.IBorder)child;
							read = false;
						}
						else if ( r.Name.Equals( "CellType" ) )
						{
							object child = Serializer.CreateObjectInstanceAndDeserialize( r, typeof( FarPoint.Win.Spread.CellType.ICellType ) );
							if ( child != null )
								style.CellType = (FarPoint.Win.Spread.CellType.ICellType)child;
							read = false;
						}
						else if ( r.Name.Equals( "Font" ) )
						{
							style.Font = Serializer.DeserializeFont( Serializer.ExtractNode( r ) );
							read = false;
						}
						else if ( r.Name.Equals( "ForeColor" ) )
						{
							inForeColor = true;
						}
						else if ( r.Name.Equals( "HorizontalAlignment" ) )
						{
							inHorizontalAlignment = true;
						}
						else if ( r.Name.Equals( "VerticalAlignment" ) )
						{
							inVerticalAlignment = true;
						}
						else if ( r.Name.Equals( "Height" ) )
						{
							// Height is assigned to the field directly, so a negative stored value
							// is not rejected, and no change event fires while loading.
							object child = Serializer.CreateObjectInstanceAndDeserialize( r, typeof( int ) );
							if ( child != null )
								height = (int)child;
							read = false;
						}
						else if ( r.Name.Equals( "Value" ) )
						{
							object child = Serializer.CreateObjectInstanceAndDeserialize( r, null );
							if ( child != null )
								val = child;
							read = false;
						}
						else if ( r.Name.Equals( "Visible" ) )
						{
							visibleState = true;
						}
						break;
					// Simple properties come as text nodes. The in* flags record which element the
					// text belongs to, and each flag is cleared again at that element's end tag.
					case XmlNodeType.Text:
						if ( inBackColor )
						{
							style.BackColor = Serializer.DeserializeColorValue(r.Value);
						}
						else if ( inForeColor )
						{
							style.ForeColor = Serializer.DeserializeColorValue(r.Value);
						}
						else if ( inHorizontalAlignment )
						{
							style.HorizontalAlignment = (CellHorizontalAlignment)Serializer.DeserializeEnumValue( r.Value, typeof( CellHorizontalAlignment ) );
						}
						else if ( inVerticalAlignment )
						{
							style.VerticalAlignment = (CellVerticalAlignment)Serializer.DeserializeEnumValue( r.Value, typeof( CellVerticalAlignment ) );
						}
						else if ( visibleState )
						{
							// Unlike the other fields, Visible goes through its property, so a
							// change raises TitleVisible during loading.
							Visible = (bool)Serializer.DefaultDeserializeProp( this.Visible, r.Value );
						}
						break;
					case XmlNodeType.EndElement:
						if ( inBackColor && r.Name.Equals( "BackColor" ) )
						{
							inBackColor = false;
						}
						else if ( inForeColor && r.Name.Equals( "ForeColor" ) )
						{
							inForeColor = false;
						}
						else if ( inHorizontalAlignment && r.Name.Equals( "HorizontalAlignment" ) )
						{
							inHorizontalAlignment = false;
						}
						else if ( inVerticalAlignment && r.Name.Equals( "VerticalAlignment" ) )
						{
							inVerticalAlignment = false;
						}
						else if ( visibleState )
						{
							if ( r.Name.Equals( "Visible" ) )
								visibleState = false;
						}
						break;
				}

			}
			return true;
		}
		private static Color DefaultBackColor = Color.Empty;
		private static Color DefaultForeColor = Color.Empty;
		private static CellHorizontalAlignment DefaultHorizontalAlign = CellHorizontalAlignment.General;
		private static CellVerticalAlignment DefaultVerticalAlign = CellVerticalAlignment.General;
		/// <summary>
		/// Restores every setting to its default. A change event fires only when fireChanged is
		/// true, as Reset requests; the constructor does not.
		/// </summary>
		internal void InitializeDefaults( bool fireChanged )
		{
			style = new StyleInfo();
			// DefaultBackColor is overwritten a few lines below; assigning it here has no lasting
			// effect.
			style.BackColor = DefaultBackColor;
			style.ForeColor = DefaultForeColor;
			style.HorizontalAlignment = DefaultHorizontalAlign;
			style.VerticalAlignment = DefaultVerticalAlign;
			height = DefaultHeight;
			visible = false;
			val = null;
			// This runs after BackColor was set to DefaultBackColor (Color.Empty), so a new or
			// reset title gets this light blue. It matches the DefaultValue attribute on BackColor
			// ("231, 239, 247"), which the designer uses to decide what to persist.
			style.BackColor = Color.FromArgb(231, 239, 247);
            if ( fireChanged )
                FireChanged( "ResetTitle" );
		}

		/// <summary>
		/// Resets the title to its default settings.
		/// </summary>
		public void Reset()
		{
			InitializeDefaults( true );
		}

		/// <summary>
		/// Implements the ISerializable interface and returns the data needed to serialize this title.
		/// </summary>
		/// <param name="info">A SerializationInfo to populate with data. </param>
		/// <param name="context">The destination (see StreamingContext) for this serialization.</param>
		public void GetObjectData( System.Runtime.Serialization.SerializationInfo info, StreamingContext context ) 
		{
			info.AddValue("BackColor", style.BackColor);
			info.AddValue("Border", style.Border);
			info.AddValue("CellType", style.CellType);
			info.AddValue("Font", style.Font); 
			info.AddValue("ForeColor", style.ForeColor);
			info.AddValue("HorizontalAlignment", style.HorizontalAlignment);
			info.AddValue("VerticalAlignment", style.VerticalAlignment);
			// The key names here must match those read by the serialization constructor below.
			info.AddValue("TitleHeight", height);
			info.AddValue("TitleVisible", visible);
			info.AddValue("Value", val);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TitleInfo"/> class.
		/// </summary>
		/// <param name="si">Serialization info.</param>
		/// <param name="ctx">Streaming context.</param>
		protected TitleInfo( System.Runtime.Serialization.SerializationInfo si, StreamingContext ctx ) 
		{
			// The field initializer has already created style before this body runs, so the
			// assignments below have a target.
			style.BackColor = (Color)si.GetValue( "BackColor", typeof( Color ) );
			style.Border = (IBorder)si.GetValue( "Border", typeof( IBorder ) );
			style.CellType = (ICellType)si.GetValue( "CellType", typeof( ICellType ) );
			style.Font = (Font)si.GetValue( "Font" , typeof( Font ) ); 
			style.ForeColor = (Color)si.GetValue( "ForeColor", typeof( Color ) );
			style.HorizontalAlignment = (CellHorizontalAlignment)si.GetValue( "HorizontalAlignment", typeof( CellHorizontalAlignment ) );
			style.VerticalAlignment = (CellVerticalAlignment)si.GetValue( "VerticalAlignment", typeof( CellVerticalAlignment ) );
			height = (int)si.GetValue( "TitleHeight", typeof( int ) );
			visible = (bool)si.GetValue( "TitleVisible", typeof( bool ) );
			val = si.GetValue( "Value", typeof( object ) );
		}
	}
}
