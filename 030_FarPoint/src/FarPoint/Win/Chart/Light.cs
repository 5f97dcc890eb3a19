using System;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents an imaginary light source which may be add to a <see cref="Scene"/>.
	/// </summary>
	[Serializable]
	public abstract class Light : IXmlSerializable
	{
		/// <summary>
		/// All three colours default to black with zero alpha, as FromArgb with three arguments
		/// takes red, green and blue and leaves alpha at its default of zero here.
		/// </summary>
		private static readonly System.Drawing.Color DefaultAmbientColor = System.Drawing.Color.FromArgb( 0, 0, 0);
		private static readonly System.Drawing.Color DefaultDiffuseColor = System.Drawing.Color.FromArgb( 0, 0, 0 );
		private static readonly System.Drawing.Color DefaultSpecularColor = System.Drawing.Color.FromArgb( 0, 0, 0 );

		private System.Drawing.Color ambientColor;
		private System.Drawing.Color diffuseColor;
		private System.Drawing.Color specularColor;

		/// <summary>
		/// The handler list is not serialized, so a deserialized light starts with no subscribers
		/// and any container must subscribe again.
		/// </summary>
		[NonSerialized]
		private EventHandler _Changed;

		/// <summary>
		/// Creates an instance of the <see cref="Light"/> class set to its default values.
		/// </summary>
		protected Light()
		{
			this.ambientColor = DefaultAmbientColor;
			this.diffuseColor = DefaultDiffuseColor;
			this.specularColor = DefaultSpecularColor;
		}

		/// <summary>
		/// Creates a copy of the <see cref="Light"/> class.
		/// </summary>
		/// <param name="light">
		/// The light to be copied into a new object.
		/// </param>
		protected Light( Light light )
		{
			// Only the colours are copied; the Changed handlers stay with the source light.
			this.ambientColor = light.ambientColor;
			this.diffuseColor = light.diffuseColor;
			this.specularColor = light.specularColor;
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating the color of the ambient light cast by an imaginary light source in the scene.
		/// </summary>
		[ResourceKey( "AmbientColor" )]
		public System.Drawing.Color AmbientColor
		{
			get
			{
				return this.ambientColor;
			}
			set
			{
				// Color equality compares the stored value and its name as well, so a named colour
				// and the same ARGB given by number count as different and raise Changed.
				if ( ambientColor != value )
				{
					ambientColor = value;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the color of the diffuse light cast by an imaginary light source in the scene.
		/// </summary>
		[ResourceKey( "DiffuseColor" )]
		public System.Drawing.Color DiffuseColor
		{
			get
			{
				return this.diffuseColor;
			}
			set
			{
				if ( diffuseColor != value )
				{
					diffuseColor = value;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the color of the specular light cast by an imaginary light source in the scene.
		/// </summary>
		[ResourceKey( "SpecularColor" )]
		public System.Drawing.Color SpecularColor
		{
			get
			{
				return this.specularColor;
			}
			set
			{
				if ( specularColor != value )
				{
					specularColor = value;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		#endregion // Public Properties

		#region Public Events

		/// <summary>
		/// Occurs when a property of the <see cref="Light"/> changes.
		/// </summary>
		public event EventHandler Changed
		{
			// The handler is combined into a fresh delegate and published with a compare-and-swap;
			// if another thread changed the field in between, the loop retries with the newer
			// value so neither subscription is lost.
			add
			{
				EventHandler current = _Changed;
				EventHandler existing;

				do
				{
					existing = current;

					EventHandler next = (EventHandler) Delegate.Combine( existing, value );

					// CompareExchange returns the value it found, and the swap took effect only
					// when that equals the value the new delegate was built from.
					current = Interlocked.CompareExchange( ref _Changed, next, existing );

				} while ( !object.ReferenceEquals( current, existing ) );
			}

			// Removal uses the same retry loop as add; removing a handler that was never added
			// leaves the list unchanged.
			remove
			{
				EventHandler current = _Changed;
				EventHandler existing;

				do
				{
					existing = current;

					EventHandler next = (EventHandler) Delegate.Remove( existing, value );

					current = Interlocked.CompareExchange( ref _Changed, next, existing );

				} while ( !object.ReferenceEquals( current, existing ) );
			}
		}

		#endregion // Public Events

		#region Protected Methods

		/// <summary>
		/// Raises the <see cref="Changed"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		/// <remarks>
		/// <b>OnChanged</b> is called by all objects that inherit <see cref="Light"/> 
		/// when the object changes. To implement the <see cref="Changed"/> event for 
		/// a custom light, override <b>OnChanged</b> in the derived class. Always 
		/// call the OnChanged method on the base class to ensure that the 
		/// <see cref="Changed"/> delegate is invoked.
		/// </remarks>
		protected virtual void OnChanged( EventArgs e )
		{
			// The field is read twice, so a handler removed on another thread between the null
			// check and the call may still run or leave a null field; callers are not protected
			// from that here.
			if ( _Changed != null )
			{
				_Changed( this, e );
			}
		}

		#endregion // Protected Methods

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
		public virtual XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the <see cref="Light"/> from xml.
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
		public virtual void ReadXml(XmlReader reader)
		{
			// Missing attributes are passed to the converter as null; what results depends on that
			// converter.
			ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter( typeof( System.Drawing.Color ) );
			this.ambientColor = (System.Drawing.Color)converter.FromInvariantString( reader.GetAttribute( "AmbientColor" ) );
			this.diffuseColor = (System.Drawing.Color)converter.FromInvariantString( reader.GetAttribute( "DiffuseColor" ) );
			this.specularColor = (System.Drawing.Color)converter.FromInvariantString( reader.GetAttribute( "SpecularColor" ) );
		}

		/// <summary>
		/// Writes the <see cref="Light"/> to an xml stream.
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
		public virtual void WriteXml(XmlWriter writer)
		{
			// Only attributes are written; the caller owns the element, and derived classes must
			// open their element before calling this.
			ChartHelpers.IValueConverter converter = ChartHelpers.ValueConverters.CreateValueConverter( typeof( System.Drawing.Color ) );

			writer.WriteAttributeString( "AmbientColor", converter.ToInvariantString( this.ambientColor ) ); 
			writer.WriteAttributeString( "DiffuseColor", converter.ToInvariantString( this.diffuseColor ) ); 
			writer.WriteAttributeString( "SpecularColor", converter.ToInvariantString( this.specularColor ) ); 
		}

		#endregion // IXmlSerializable
	}

}
