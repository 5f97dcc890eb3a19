using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a light which has a positional source.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof( GenericTypeConverter<PositionalLight> ) )]
	public class PositionalLight : Light, ICloneable
	{
		/// <summary>
		/// All three position components default to zero, matching the DefaultValue attributes on
		/// the properties.
		/// </summary>
		private const float DefaultPositionX = 0;
		private const float DefaultPositionY = 0;
		private const float DefaultPositionZ = 0;

		private float positionX;
		private float positionY;
		private float positionZ;

		/// <summary>
		/// Creates an instance of the <see cref="PositionalLight"/> class using default values.
		/// </summary>
		public PositionalLight()
			: base()
		{
			this.positionX = DefaultPositionX;
			this.positionY = DefaultPositionY;
			this.positionZ = DefaultPositionZ;
		}

		/// <summary>
		/// Creates a copy of the <see cref="PositionalLight"/> class.
		/// </summary>
		/// <param name="light">
		/// The light to be copied into a new object.
		/// </param>
		public PositionalLight( PositionalLight light )
			: base( light )
		{
			this.positionX = light.positionX;
			this.positionY = light.positionY;
			this.positionZ = light.positionZ;
		}

		#region ICloneable

		/// <summary>
		/// Creates a copy of the <see cref="PositionalLight"/> class.
		/// </summary>
		/// <returns>
		/// A copy of the object.
		/// </returns>
		public object Clone()
		{
			// The copy constructor copies the base colours too; Changed subscribers are not
			// carried over.
			return new PositionalLight( this );
		}

		#endregion // ICloneable

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating the X position of an imaginary light source in the scene.
		/// </summary>
		[DefaultValue( DefaultPositionX )]
		[ResourceKey( "PositionX" )]
		public float PositionX
		{
			get
			{
				return this.positionX;
			}
			set
			{
				// Setting the same value again raises no Changed event.
				if ( positionX != value )
				{
					// The float is widened to double before comparing; NaN fails both comparisons
					// and infinities exceed the double range, so only NaN and ±Infinity are
					// rejected.
					if ( !( Double.MinValue <= value ) || !( value <= Double.MaxValue ) )
					{
						// only fail for crazy values like NaN or Infinate
						throw new ArgumentOutOfRangeException( "value" ); // unlocalized
					}
					positionX = value;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the Y position of an imaginary light source in the scene.
		/// </summary>
		[DefaultValue( DefaultPositionY )]
		[ResourceKey( "PositionY" )]
		public float PositionY
		{
			get
			{
				return this.positionY;
			}
			set
			{
				if ( positionY != value )
				{
					// Same NaN and infinity check as PositionX.
					if ( !( Double.MinValue <= value ) || !( value <= Double.MaxValue ) )
					{
						// only fail for crazy values like NaN or Infinate
						throw new ArgumentOutOfRangeException( "value" ); // unlocalized
					}
					positionY = value;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the Z position of an imaginary light source in the scene.
		/// </summary>
		[DefaultValue( DefaultPositionZ )]
		[ResourceKey( "PositionZ" )]
		public float PositionZ
		{
			get
			{
				return this.positionZ;
			}
			set
			{
				if ( positionZ != value )
				{
					// Same NaN and infinity check as PositionX.
					if ( !( Double.MinValue <= value ) || !( value <= Double.MaxValue ) )
					{
						// only fail for crazy values like NaN or Infinate
						throw new ArgumentOutOfRangeException( "value" ); // unlocalized
					}
					positionZ = value;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		#endregion

		#region IXmlSerializable

		/// <summary>
		///	This method is reserved and should not be used.
		/// </summary>
		/// <seealso cref="XmlSchema" />
		/// <remarks>
		///	When you implement <see cref="IXmlSerializable"/>, you should return null (Nothing in Visual Basic) 
		///	from this method, and instead, if specifying a custom schema is required, apply the 
		///	<see cref="XmlSchemaProviderAttribute"/> to the class.
		/// </remarks>
		public override XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the <see cref="PositionalLight"/> from xml.
		/// </summary>
		/// <param name="reader">
		/// A <see cref="XmlReader"/> that reads the serialized object.
		/// </param>
		/// <remarks>
		///	 In your <see cref="IXmlSerializable"/> implementation,
		///	 <see cref="ReadXml(XmlReader)"/> should reconstitute your object using the data that 
		///	 was written by <see cref="WriteXml(XmlWriter)"/>, for example, by reading the attributes 
		///  and elements that were written by your implementation of the WriteXml.
		/// </remarks>
		public override void ReadXml(XmlReader reader)
		{
			// Reading assigns the fields directly, so no Changed event fires and no range check
			// runs on loaded values.
			ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter( typeof( Single ) );

			this.positionX = (float)converter.FromInvariantString( reader.GetAttribute( "PositionX" ) );
			this.positionY = (float)converter.FromInvariantString( reader.GetAttribute( "PositionY" ) );
			this.positionZ = (float)converter.FromInvariantString( reader.GetAttribute( "PositionZ" ) );

			// The base attributes are read from the same element, so the reader must still sit on
			// the PositionalLight start tag.
			base.ReadXml( reader );
        }

		/// <summary>
		/// Writes the <see cref="PositionalLight"/> to an xml stream.
		/// </summary>
		/// <param name="writer">
		///	The <see cref="XmlWriter"/> stream to which the object is serialized.
		///	This writer handles the nesting of the xml that this object may appear in.
		/// </param>
		/// <remarks>
		///	 Implement <see cref="WriteXml(XmlWriter)"/> to 
		///	 convert your object into an XML representation. The WriteXml method writes the 
		///	 inner XML of the object; the framework takes care of writing the start and 
		///	 end tags.
		///	 <p/>Implement <see cref="WriteXml(XmlWriter)"/> to specify how your object
		///	 is serialized using XML serialization. This method is called by the Xml serializer 
		///	 when the containing class attempts to serialize your data.
		/// </remarks>
		public override void WriteXml( XmlWriter writer )
		{
			// The element name here is what LightCollection.ReadXml matches on; renaming it breaks
			// loading.
			writer.WriteStartElement( "PositionalLight" );
			ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter( typeof( Single ) );

			writer.WriteAttributeString( "PositionX", converter.ToInvariantString( this.positionX ) );
			writer.WriteAttributeString( "PositionY", converter.ToInvariantString( this.positionY ) );
			writer.WriteAttributeString( "PositionZ", converter.ToInvariantString( this.positionZ ) );
			// Base colours are written as attributes, so this must run before the end tag and
			// before any child content.
			base.WriteXml( writer );
			writer.WriteEndElement();
		}

		#endregion // IXmlSerializable
	}
}
