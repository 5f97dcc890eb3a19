using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a light which has a directional source.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof( GenericTypeConverter<DirectionalLight> ) )]
	public class DirectionalLight : Light, ICloneable
	{
		/// <summary>
		/// All three direction components default to zero, which matches the DefaultValue
		/// attributes on the properties so designers treat a new light as unchanged.
		/// </summary>
		private const float DefaultDirectionX = 0;
		private const float DefaultDirectionY = 0;
		private const float DefaultDirectionZ = 0;

		private float directionX;
		private float directionY;
		private float directionZ;

		/// <summary>
		/// Creates an instance of the <see cref="DirectionalLight"/> class using default values.
		/// </summary>
		public DirectionalLight()
			: base()
		{
			this.directionX = DefaultDirectionX;
			this.directionY = DefaultDirectionY;
			this.directionZ = DefaultDirectionZ;
		}

		/// <summary>
		/// Creates a copy of the <see cref="DirectionalLight"/> class.
		/// </summary>
		/// <param name="light">
		/// The light to be copied into a new object.
		/// </param>
		public DirectionalLight( DirectionalLight light )
			: base( light )
		{
			this.directionX = light.directionX;
			this.directionY = light.directionY;
			this.directionZ = light.directionZ;
		}

		#region ICloneable

		/// <summary>
		/// Creates a copy of the <see cref="DirectionalLight"/> class.
		/// </summary>
		/// <returns>
		/// A copy of the object.
		/// </returns>
		public object Clone()
		{
			// The copy constructor copies the base colours too; Changed subscribers are not
			// carried over because the event field lives only on the original.
			return new DirectionalLight( this );
		}

		#endregion // ICloneable

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating the direction of an imaginary light source in the scene.
		/// </summary>
		[DefaultValue( DefaultDirectionX )]
		[ResourceKey( "DirectionX" )]
		public float DirectionX
		{
			get
			{
				return this.directionX;
			}
			set
			{
				// Setting the same value again raises no Changed event, so listeners only see real
				// edits.
				if ( directionX != value )
				{
					// The float is widened to double before comparing; NaN fails both comparisons
					// and infinities exceed the double range, so only NaN and ±Infinity are
					// rejected. Every finite float passes.
					if ( !( Double.MinValue <= value ) || !( value <= Double.MaxValue ) )
					{
						// only fail for crazy values like NaN or Infinate
						throw new ArgumentOutOfRangeException( "value" ); // unlocalized
					}
					directionX = value;
					// The field is updated before OnChanged so handlers read the new value.
					OnChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the direction of an imaginary light source in the scene.
		/// </summary>
		[DefaultValue( DefaultDirectionY )]
		[ResourceKey( "DirectionY" )]
		public float DirectionY
		{
			get
			{
				return this.directionY;
			}
			set
			{
				if ( directionY != value )
				{
					// Same NaN and infinity check as DirectionX; finite values of any size are
					// accepted.
					if ( !( Double.MinValue <= value ) || !( value <= Double.MaxValue ) )
					{
						// only fail for crazy values like NaN or Infinate
						throw new ArgumentOutOfRangeException( "value" ); // unlocalized
					}
					directionY = value;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the direction of an imaginary light source in the scene.
		/// </summary>
		[DefaultValue( DefaultDirectionZ )]
		[ResourceKey( "DirectionZ" )]
		public float DirectionZ
		{
			get
			{
				return this.directionZ;
			}
			set
			{
				if ( directionZ != value )
				{
					// Same NaN and infinity check as DirectionX; finite values of any size are
					// accepted.
					if ( !( Double.MinValue <= value ) || !( value <= Double.MaxValue ) )
					{
						// only fail for crazy values like NaN or Infinate
						throw new ArgumentOutOfRangeException( "value" ); // unlocalized
					}
					directionZ = value;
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
		/// Reads the <see cref="DirectionalLight"/> from xml.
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
			// Reading assigns the fields directly, skipping the property setters, so no Changed
			// event fires and no range check runs on loaded values.
			ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter( typeof( Single ) );

			this.directionX = (float)converter.FromInvariantString( reader.GetAttribute( "DirectionX" ) );
			this.directionY = (float)converter.FromInvariantString( reader.GetAttribute( "DirectionY" ) );
			this.directionZ = (float)converter.FromInvariantString( reader.GetAttribute( "DirectionZ" ) );

			// The base attributes are read from the same element, so this must run while the
			// reader is still positioned on the DirectionalLight start tag.
			base.ReadXml( reader );
        }

		/// <summary>
		/// Writes the <see cref="DirectionalLight"/> to an xml stream.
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
			// The element name here is what LightCollection.ReadXml matches on to pick the light
			// type; renaming it breaks loading.
			writer.WriteStartElement( "DirectionalLight" );
			ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter( typeof( Single ) );

			writer.WriteAttributeString( "DirectionX", converter.ToInvariantString( this.directionX ) );
			writer.WriteAttributeString( "DirectionY", converter.ToInvariantString( this.directionY ) );
			writer.WriteAttributeString( "DirectionZ", converter.ToInvariantString( this.directionZ ) );
			// Base colours are written as attributes, so they must come before any child content
			// and before the end tag.
			base.WriteXml( writer );
			writer.WriteEndElement();
		}

		#endregion // IXmlSerializable
	}
}
