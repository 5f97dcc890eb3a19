/*
 * Holds the settings for a row drawn at the top of a print preview: colors, border, font, height,
 * alignment, padding, visibility and a column index. These settings are persisted three ways: as
 * XML through Serialize and Deserialize, through .NET runtime serialization with GetObjectData and
 * the protected constructor, and in the designer through the ShouldSerialize and Reset pairs.
 * Every setter raises PropertyChanged only when the stored value really changes, and Height and
 * Visible first raise the internal PropertyChanging. Padding is created on first read and
 * subscribed, so edits made inside it surface as a "Padding" change on this object.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;


namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Defines the appearance for the row used on the top on the print preview.
	/// </summary>
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	public class PreviewRowInfo : ISerializeSupport, ISerializable, INotifyPropertyChanged
	{
		private const int DEFAULT_COLUMN_INDEX = 0;
		internal const int DefaultHeight = 15;
		private const bool DEFAULT_VISIBLE = false;

		private const HorizontalAlignment DEFAULT_HORIZONTAL_ALIGNMENT = HorizontalAlignment.Left;
		private const VerticalAlignment DEFAULT_VERTICAL_ALIGNMENT = VerticalAlignment.Top;

		private static readonly Color DEFAULT_BACK_COLOR = Color.White;
		private static readonly Color DEFAULT_FORE_COLOR = Color.Black;
		private static readonly Font DEFAULT_FONT = null;
		private static readonly IBorder DEFAULT_BORDER = null;

		private Color backColorValue = DEFAULT_BACK_COLOR;
		private IBorder borderValue = DEFAULT_BORDER;
		private int columnIndexValue = DEFAULT_COLUMN_INDEX;
		private Font fontValue = DEFAULT_FONT;
		private Color foreColorValue = DEFAULT_FORE_COLOR;
		private int heightValue = DefaultHeight;
		private HorizontalAlignment horizontalAlignmentValue = DEFAULT_HORIZONTAL_ALIGNMENT;
		private CellPadding paddingValue;
		/// <summary>
		/// Gets no initializer, so it starts at the enum's zero value; ResetVerticalAlignment and
		/// ShouldSerializeVerticalAlignment also treat zero as the default.
		/// </summary>
		private VerticalAlignment verticalAlignmentValue;
		private bool visibleValue;
		/// <summary>
		/// Marked NonSerialized so PropertyChanging subscribers are not written out with the object
		/// by runtime serialization.
		/// </summary>
		[NonSerialized]
		private PropertyChangingEventHandler propertyChangingHandler;

		public PreviewRowInfo()
		{
		}

		/// <summary>
		/// Runtime deserialization constructor that reads each value under the same key
		/// GetObjectData writes. Values are assigned through the property setters, so a negative
		/// ColumnIndex or Height throws here. A null Padding is replaced by a new, subscribed
		/// CellPadding.
		/// </summary>
		protected PreviewRowInfo( SerializationInfo info, StreamingContext context )
		{
			BackColor = (Color)info.GetValue( "BackColor", typeof( Color ) );
			Border = (IBorder)info.GetValue( "Border", typeof( IBorder ) );
			ColumnIndex = (int)info.GetValue( "ColumnIndex", typeof( int ) );
			Font = (Font)info.GetValue( "Font", typeof( Font ) );
			ForeColor = (Color)info.GetValue( "ForeColor", typeof( Color ) );
			Height = (int)info.GetValue( "Height", typeof( int ) );
			this.HorizontalAlignment = (HorizontalAlignment)info.GetValue( "HorizontalAlignment", typeof( HorizontalAlignment ) );
			Padding = (CellPadding)info.GetValue( "Padding", typeof( CellPadding ) );
			this.VerticalAlignment = (VerticalAlignment)info.GetValue( "VerticalAlignment", typeof( VerticalAlignment ) );
			Visible = info.GetBoolean( "Visible" );
		}

		[FpDescriptionAttribute ("PreviewRowInfo.BackColor" )]
		[DefaultValue (typeof(Color), "White")]
		public virtual Color BackColor
		{
			get
			{
				return backColorValue;
			}

			set
			{
				if (backColorValue != value)
				{
					backColorValue = value;
					OnPropertyChanged( new PropertyChangedEventArgs( "BackColor" ) );
				}
			}
		}

		[FpDescriptionAttribute ("PreviewRowInfo.Border" )]
		[DefaultValue (null), TypeConverter( typeof( BorderConverter ) )]
		public virtual IBorder Border
		{
			get
			{
				return borderValue;
			}

			set
			{
				// Because Border is an interface type, this is a reference comparison, so
				// assigning a different but equal border object still raises PropertyChanged.
				if (Border != value)
				{
					borderValue = value;
					OnPropertyChanged( new PropertyChangedEventArgs( "Border" ) );
				}
			}
		}

		[FpDescriptionAttribute ("PreviewRowInfo.ColumnIndex" )]
		[DefaultValue (0)]
		public int ColumnIndex
		{
			get
			{
				return columnIndexValue;
			}

			set
			{
				if( value != columnIndexValue )
				{
					// The check runs only when the value differs. The stored value starts at 0 and
					// is always checked, so a negative index can never be stored.
					if( value < 0 )
					{
						string msg = String.Format( SpreadResources.Strings.GetString("RalraNo.PreviewRowInfo.ColumnIndex"), value);
						throw new ArgumentException( msg, "ColumnIndex" );
					}

					columnIndexValue = value;
					OnPropertyChanged( new PropertyChangedEventArgs( "ColumnIndex" ) );
				}
			}
		}

		[FpDescriptionAttribute ("PreviewRowInfo.Font" )]
		[DefaultValue (null)]
		public virtual Font Font
		{
			get
			{
				return this.fontValue;
			}

			set
			{
				if( this.fontValue != value )
				{
					this.fontValue = value;
					OnPropertyChanged( new PropertyChangedEventArgs( "Font" ) );
				}
			}
		}

		[DefaultValue (typeof(Color), "Black")]
		[FpDescriptionAttribute ("PreviewRowInfo.ForeColor" )]
		public virtual Color ForeColor
		{
			get
			{
				return foreColorValue;
			}

			set
			{
				if (foreColorValue != value )
				{
					foreColorValue = value;
					OnPropertyChanged( new PropertyChangedEventArgs( "ForeColor" ) );
				}
			}
		}

		[DefaultValue (15)]
		[FpDescriptionAttribute ("PreviewRowInfo.Height" )]
		public int Height
		{
			get
			{
				return heightValue;
			}

			set
			{
				// Unlike ColumnIndex, the range check runs before the equality check: 0 is
				// accepted and -1 throws even if nothing would change.
				if( value < 0 )
				{
					throw new ArgumentOutOfRangeException( "Height" );
				}

				if( heightValue != value )
				{
					// Raised before the field is written, so PropertyChanging handlers can still
					// read the old height.
					OnPropertyChanging( new PropertyChangingEventArgs( "Height" ) );
					heightValue = value;
					OnPropertyChanged( new PropertyChangedEventArgs( "Height" ) );
				}
			}
		}

		[DefaultValue (HorizontalAlignment.Left)]
		[FpDescriptionAttribute ("PreviewRowInfo.HorizontalAlignment" )]
		public virtual HorizontalAlignment HorizontalAlignment
		{
			get
			{
				return this.horizontalAlignmentValue;
			}

			set
			{
				if (this.horizontalAlignmentValue != value)
				{
					this.horizontalAlignmentValue = value;
					OnPropertyChanged( new PropertyChangedEventArgs( "HorizontalAlignment" ) );
				}
			}
		}

		[FpDescriptionAttribute ("PreviewRowInfo.Padding" )]
		[TypeConverter( typeof( ExpandableObjectConverter ) ), DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		public virtual CellPadding Padding
		{
			get
			{
				// The getter has a side effect: the first read creates and subscribes an empty
				// CellPadding. ShouldSerializePadding and GetObjectData therefore create it as
				// well.
				if (paddingValue == null)
				{
					paddingValue = new CellPadding();
					paddingValue.PropertyChanged += new PropertyChangedEventHandler( OnPaddingChanged );
				}

				return paddingValue;
			}

			set
			{
				if (paddingValue != value)
				{
					// The old padding is unsubscribed first so that its later edits no longer
					// raise "Padding" on this object.
					if( paddingValue != null )
					{
						paddingValue.PropertyChanged -= new PropertyChangedEventHandler( OnPaddingChanged );
					}
					// Null is turned into a fresh empty CellPadding, so ResetPadding leaves a new
					// instance in place rather than null.
					paddingValue = value ?? new CellPadding();
					paddingValue.PropertyChanged += new PropertyChangedEventHandler( OnPaddingChanged );
					OnPropertyChanged( new PropertyChangedEventArgs( "Padding" ) );
				}
			}
		}

		/// <summary>
		/// Forwards any property change inside the current CellPadding as a change of this object's
		/// Padding property.
		/// </summary>
		private void OnPaddingChanged( object sender, PropertyChangedEventArgs e )
		{
			OnPropertyChanged( new PropertyChangedEventArgs( "Padding" ) );
		}

		[DefaultValue (VerticalAlignment.Top)]
		[FpDescriptionAttribute ("PreviewRowInfo.VerticalAlignment" )]
		public virtual VerticalAlignment VerticalAlignment
		{
			get
			{
				return verticalAlignmentValue;
			}

			set
			{
				if (verticalAlignmentValue != value)
				{
					verticalAlignmentValue = value;
					OnPropertyChanged( new PropertyChangedEventArgs( "VerticalAlignment" ) );
				}
			}
		}

		[DefaultValue(false), NotifyParentProperty(true)]
		[FpDescriptionAttribute ("PreviewRowInfo.Visible" )]
		public bool Visible
		{
			get
			{
				return visibleValue;
			}

			set
			{
				if (visibleValue != value)
				{
					OnPropertyChanging( new PropertyChangingEventArgs( "Visible" ) );
					visibleValue = value;
					OnPropertyChanged( new PropertyChangedEventArgs( "Visible" ) );
				}
			}
		}

		/// <summary>
		/// The ShouldSerialize methods serve the designer and also gate each element that Serialize
		/// writes, so a value equal to its default is never written to XML.
		/// </summary>
		internal bool ShouldSerializeBackColor()
		{
			return BackColor != DEFAULT_BACK_COLOR;
		}

		internal bool ShouldSerializeBorder()
		{
			return Border != DEFAULT_BORDER;
		}

		internal bool ShouldSerializeColumnIndex()
		{
			return ColumnIndex != 0;
		}

		internal bool ShouldSerializeFont()
		{
			return Font != DEFAULT_FONT;
		}

		internal bool ShouldSerializeForeColor()
		{
			return ForeColor != DEFAULT_FORE_COLOR;
		}

		internal bool ShouldSerializeHeight()
		{
			return Height != 15;
		}

		internal bool ShouldSerializeHorizontalAlignment()
		{
			return this.HorizontalAlignment != 0;
		}

		internal bool ShouldSerializePadding()
		{
			// Reads through the lazy getter, so calling this creates a padding object if none
			// exists yet.
			return !this.Padding.IsEmpty;
		}

		internal bool ShouldSerializeVerticalAlignment()
		{
			return this.VerticalAlignment != 0;
		}

		internal bool ShouldSerializeVisible()
		{
			// The default is false, so only true is ever written.
			return Visible;
		}

		public void ResetBackColor()
		{
			BackColor = DEFAULT_BACK_COLOR;
		}

		public void ResetBorder()
		{
			Border = DEFAULT_BORDER;
		}

		public void ResetColumnIndex()
		{
			ColumnIndex = 0;
		}

		public void ResetFont()
		{
			Font = DEFAULT_FONT;
		}

		public void ResetForeColor()
		{
			ForeColor = DEFAULT_FORE_COLOR;
		}

		public void ResetHeight()
		{
			Height = 15;
		}

		public void ResetHorizontalAlignment()
		{
			this.HorizontalAlignment = 0;
		}

		public void ResetPadding()
		{
			Padding = null;
		}

		public void ResetVerticalAlignment()
		{
			this.VerticalAlignment = 0;
		}

		public void ResetVisible()
		{
			Visible = false;
		}

		/// <summary>
		/// Each reset goes through its setter, so only properties that actually change raise
		/// events. A changed Height or Visible also raises PropertyChanging first.
		/// </summary>
		public void Reset()
		{
			ResetBackColor();
			ResetBorder();
			ResetColumnIndex();
			ResetFont();
			ResetForeColor();
			ResetHeight();
			ResetHorizontalAlignment();
			ResetPadding();
			ResetVerticalAlignment();
			ResetVisible();
		}

		/// <summary>
		/// Writes one child element per non-default property into w's current element. The caller
		/// is expected to write the surrounding element. For example, Height 20 with Visible true
		/// writes only &lt;Height&gt;20&lt;/Height&gt;&lt;Visible&gt;True&lt;/Visible&gt;. It
		/// always returns true.
		/// </summary>
		public bool Serialize( XmlTextWriter w )
		{
			if( ShouldSerializeBackColor() )
			{
				Serializer.SerializeColor( BackColor, "BackColor", w );
			}
			if( ShouldSerializeBorder() )
			{
				Serializer.SerializeObject( Border, "Border", w );
			}
			if( ShouldSerializeColumnIndex() )
			{
				w.WriteElementString( "ColumnIndex", ColumnIndex.ToString() );
			}
			if( ShouldSerializeFont() )
			{
				Serializer.SerializeFont( Font, "Font", w );
			}
			if( ShouldSerializeForeColor() )
			{
				Serializer.SerializeColor( ForeColor, "ForeColor", w );
			}
			if( ShouldSerializeHeight() )
			{
				w.WriteElementString( "Height", Height.ToString() );
			}
			if( ShouldSerializeHorizontalAlignment() )
			{
				Serializer.SerializeEnum( HorizontalAlignment, "HorizontalAlignment", w );
			}
			if( ShouldSerializePadding() )
			{
				Serializer.SerializeObject( Padding, "Padding", w );
			}
			if( ShouldSerializeVerticalAlignment() )
			{
				Serializer.SerializeEnum( VerticalAlignment, "VerticalAlignment", w );
			}
			if( ShouldSerializeVisible() )
			{
				w.WriteElementString( "Visible", Visible.ToString() );
			}
			return true;
		}

		/// <summary>
		/// Reads the child elements that Serialize writes, with the reader on the enclosing
		/// element. A start tag for a simple value sets its flag, the following text node applies
		/// the value through the setter, and the matching end tag clears the flag. Unknown elements
		/// set no flag, so their text is ignored. Properties with no element keep their current
		/// values rather than being reset to defaults.
		/// </summary>
		public bool Deserialize( XmlNodeReader r )
		{
			bool isElementRead = true;
			bool backColor = false;
			bool columnIndex = false;
			bool foreColor = false;
			bool height = false;
			bool horizontalAlignment = false;
			bool verticalAlignment = false;
			bool visible = false;

			// An empty enclosing element means every property was at its default when written, so
			// nothing is read.
			if( r.IsEmptyElement )
			{
				return true;
			}

			// The loop has no exit on the enclosing end tag; it runs until Read returns false.
			// When a helper has already moved the reader past a complex element, isElementRead is
			// false and this pass skips Read, so the node the helper stopped on is not skipped.
			while( isElementRead ? r.Read() : true )
			{
				isElementRead = true;
				switch( r.NodeType )
				{
					case XmlNodeType.Element:
						{
							if( r.Name.Equals( "BackColor" ) )
							{
								backColor = true;
								continue;
							}
							if( r.Name.Equals( "Border" ) )
							{
								// Border, Font and Padding have nested content that the Serializer
								// helpers consume themselves, which is why these branches clear
								// isElementRead.
								Border =  Serializer.CreateObjectInstanceAndDeserialize( r, typeof(IBorder) ) as IBorder;
								isElementRead = false;
								continue;
							}
							if( r.Name.Equals( "ColumnIndex" ) )
							{
								columnIndex = true;
								continue;
							}
							if( r.Name.Equals( "Font" ) )
							{
								Font = Serializer.DeserializeFont(  Serializer.ExtractNode( r ) );
								isElementRead = false;
								continue;
							}
							if( r.Name.Equals( "ForeColor" ) )
							{
								foreColor = true;
								continue;
							}
							if( r.Name.Equals( "Height" ) )
							{
								height = true;
								continue;
							}
							if( r.Name.Equals( "HorizontalAlignment" ) )
							{
								horizontalAlignment = true;
								continue;
							}
							if( r.Name.Equals( "Padding" ) )
							{
								Padding =  Serializer.CreateObjectInstanceAndDeserialize( r, typeof( CellPadding ) ) as CellPadding;
								isElementRead = false;
								continue;
							}
							if( r.Name.Equals( "VerticalAlignment" ) )
							{
								verticalAlignment = true;
								continue;
							}
							if( r.Name.Equals( "Visible" ) )
							{
								visible = true;
								continue;
							}
							continue;
						}

					case XmlNodeType.Text:
						{
							if( backColor )
							{
								BackColor = Serializer.DeserializeColorValue( r.Value );
								continue;
							}
							if( columnIndex )
							{
								// XmlConvert parses without regard to culture. A negative value
								// reaches the setter, which throws.
								ColumnIndex = XmlConvert.ToInt32( r.Value );
								continue;
							}
							if( foreColor )
							{
								ForeColor = Serializer.DeserializeColorValue( r.Value );
								continue;
							}
							if( height )
							{
								Height = XmlConvert.ToInt32( r.Value );
								continue;
							}
							if( horizontalAlignment )
							{
								this.HorizontalAlignment = (HorizontalAlignment)Serializer.DeserializeEnumValue( r.Value, typeof( HorizontalAlignment ) );
								continue;
							}
							if( verticalAlignment )
							{
								this.VerticalAlignment = (VerticalAlignment)Serializer.DeserializeEnumValue( r.Value, typeof( VerticalAlignment ) );
								continue;
							}
							if( visible )
							{
								// Lowercased because Serialize writes bool.ToString(), which gives
								// "True", while XmlConvert.ToBoolean accepts only "true", "false",
								// "1" or "0".
								Visible = XmlConvert.ToBoolean( r.Value.ToLower( System.Globalization.CultureInfo.InvariantCulture ) );
								continue;
							}
							continue;
						}

					// Each flag is cleared only by its own end tag, so a value is applied from the
					// text of its own element only.
					case XmlNodeType.EndElement:
						{
							if( backColor && r.Name.Equals( "BackColor" ) )
							{
								backColor = false;
							}
							else if( columnIndex && r.Name.Equals( "ColumnIndex" ) )
							{
								columnIndex = false;
							}
							else if( foreColor && r.Name.Equals( "ForeColor" ) )
							{
								foreColor = false;
							}
							else if( height && r.Name.Equals( "Height" ) )
							{
								height = false;
							}
							else if( horizontalAlignment && r.Name.Equals( "HorizontalAlignment" ) )
							{
								horizontalAlignment = false;
							}
							else if( verticalAlignment && r.Name.Equals( "VerticalAlignment" ) )
							{
								verticalAlignment = false;
							}
							else if( visible )
							{
								if( r.Name.Equals( "Visible" ) )
								{
									visible = false;
								}
							}

							continue;
						}
				}
			}

			return true;
		}

		/// <summary>
		/// Unlike Serialize, this writes all ten values whether or not they are defaults. Reading
		/// Padding here creates it if it is absent.
		/// </summary>
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			info.AddValue( "BackColor", BackColor );
			info.AddValue( "Border", Border );
			info.AddValue( "ColumnIndex", ColumnIndex );
			info.AddValue( "Font", Font );
			info.AddValue( "ForeColor", ForeColor );
			info.AddValue( "Height", Height );
			info.AddValue( "HorizontalAlignment", HorizontalAlignment );
			info.AddValue( "Padding", Padding );
			info.AddValue( "VerticalAlignment", VerticalAlignment );
			info.AddValue( "Visible", Visible );
		}

		#region INotifyPropertyChanged interface

		[FpDescriptionAttribute ("PreviewRowInfo.PropertyChanged" )]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="args">A PropertyChangedEventArgs that contains the event data.</param>
		protected virtual void OnPropertyChanged( PropertyChangedEventArgs args )
		{
			// Raised by every setter on a real change and by OnPaddingChanged. An override that
			// does not call this base method stops PropertyChanged subscribers from being
			// notified.
			if( PropertyChanged != null )
			{
				PropertyChanged( this,  args );
			}
		}

		#endregion

		#region INotifyPropertyChanging Member

		/// <summary>
		/// The handlers are stored in the NonSerialized field. Synchronized makes add and remove
		/// lock on this instance. Only the Height and Visible setters raise this event.
		/// </summary>
		internal event PropertyChangingEventHandler PropertyChanging
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add
			{
				propertyChangingHandler += value;
			}
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove
			{
				propertyChangingHandler -= value;
			}
		}

		private void OnPropertyChanging( PropertyChangingEventArgs e )
		{
			if( propertyChangingHandler != null )
			{
				propertyChangingHandler( this, e );
			}
		}
		#endregion
	}
}
