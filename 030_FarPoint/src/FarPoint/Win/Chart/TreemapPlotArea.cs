namespace FarPoint.Win.Chart
{
	using System;
	using System.Runtime.Serialization;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Xml.Schema;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;

	/// <summary>
	/// Represents the plot area of a Treemap chart.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GenericTypeConverter<TreemapPlotArea>))]
	[DesignerSerializer( "GrapeCity.Win.Chart.Design.Surface.Core.TreemapPlotAreaPointFSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
	public class TreemapPlotArea : PlotArea, ICloneable, ISerializable
	{
		private Wall _backWall;

		/// <summary>
		/// Gets or sets a value indicating whether the colors automatically
		/// vary by category when a chart has multiple <see cref="Series"/>.
		/// </summary>
		/// <remarks>
		/// This chart does not support this property.
		/// </remarks>
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		Obsolete("This chart does not support this property.", true)
		]
		public override bool VaryColorMultiSeries
		{
			get
			{
				return base.VaryColorMultiSeries;
			}
			set
			{
				base.VaryColorMultiSeries = value;
			}
		}

		/// <summary>
		/// Gets or sets the wall that consists of the background
		/// of the chart.
		/// </summary>
		/// <value>The <see cref="Wall"/> bounding the back of the chart's plot area.</value>
		/// <exception cref="ArgumentNullException">
		/// The property is set to a null reference (<b>Nothing</b> in Visual Basic).
		/// </exception>
		[ResourceKey("BackWall")]
		public Wall BackWall
		{
			get
			{
				return _backWall;
			}
			set
			{
				if (_backWall != value)
				{
					// Null is rejected before unhooking the old wall, so a failed set leaves the
					// current wall and its handler in place.
					if (value == null)
						throw new ArgumentNullException("value");
					// The handler is moved from the old wall to the new one so only the current
					// wall raises this plot area's Changed event.
					_backWall.Changed -= new EventHandler(OnPropertyChanged);
					_backWall = value;
					_backWall.Changed += new EventHandler(OnPropertyChanged);
					OnChanged(EventArgs.Empty);
				}
			}
		}


        private void OnPropertyChanged(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

		/// <summary>
		/// Initializes a new <b>TreemapPlotArea</b> object.
		/// </summary>
		public TreemapPlotArea()
            : base()
		{
			_backWall = new Wall(true);
			_backWall.Changed += new EventHandler(OnPropertyChanged);
		}


		/// <summary>
		/// Initializes a new <b>TreemapPlotArea</b> object with the specified
		/// <b>TreemapPlotArea</b> object.
		/// </summary>
		public TreemapPlotArea(TreemapPlotArea plotArea)
            : base(plotArea)
		{
			if (plotArea == null)
				throw new ArgumentNullException("plotArea");
			// The back wall is copied rather than shared, so changing the copy's wall does not
			// affect the source.
			_backWall = new Wall(plotArea.BackWall);
			_backWall.Changed += new EventHandler(OnPropertyChanged);
		}


		/// <summary>
		/// Creates a copy of this <b>TreemapPlotArea</b> object.
		/// </summary>
		/// <returns>The new <b>TreemapPlotArea</b> object.</returns>
		public new object Clone()
		{
			return new TreemapPlotArea(this);
		}


		/// <summary>
		/// This method is reserved and should not be used. 
		/// When implementing the <see cref="T:System.Xml.Serialization.IXmlSerializable" /> interface, you should return null (Nothing in Visual Basic) from this method
		///  and instead, if specifying a custom schema is required, apply the <see cref="T:System.Xml.Serialization.XmlSchemaProviderAttribute" /> to the class.
		/// </summary>
		/// <returns>null </returns>
		public override XmlSchema GetSchema()
		{
			return null;
		}


		/// <summary>
		/// Generates an object from its XML representation.
		/// </summary>
		/// <param name="reader"><see cref="T:System.Xml.XmlReader" /> stream from which the object is deserialized. </param>
		public override void ReadXml(XmlReader reader)
		{
			while (reader.Read())
			{
				if (reader.Name == "BackWall")
				{
                            // The reader is consumed until the matching TreemapPlotArea end
                            // element; the wall is replaced with a new instance, and no handler is
                            // removed from the one it replaces.
                            reader.ReadStartElement();
                            _backWall = new Wall();
                            ((IXmlSerializable)_backWall).ReadXml(reader);
                            _backWall.Changed += new EventHandler(OnPropertyChanged);
                            // Moves past the BackWall end tag so the loop resumes on the next
                            // sibling.
                            reader.Read();
                }
				else if (reader.Name == "PlotArea" && reader.NodeType != XmlNodeType.EndElement)
                {
					base.ReadXml(reader);
				}
				else if (reader.Name == "TreemapPlotArea" && reader.NodeType == XmlNodeType.EndElement)
                {
					// Stopping at the end tag leaves the reader positioned for the parent's own
					// reading.
					break; 
				}
			}
		}


		/// <summary>
		/// Converts an object into its XML representation.
		/// </summary>
		/// <param name="writer"><see cref="T:System.Xml.XmlWriter" /> stream to which the object is serialized.</param>
		public override void WriteXml(XmlWriter writer)
		{
            writer.WriteStartElement("TreemapPlotArea");
            writer.WriteStartElement("BackWall");
            ((IXmlSerializable)_backWall).WriteXml(writer);
            writer.WriteEndElement();
            base.WriteXml(writer);
            writer.WriteEndElement();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TreemapPlotArea"/> class.
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		protected TreemapPlotArea( SerializationInfo info, StreamingContext context )
            : base( info, context )
		{
			// The restored wall gets the same Changed handler as in the other
			// constructors.
			_backWall = ( Wall ) info.GetValue( "BackWall", typeof ( Wall ) );
			if (_backWall != null)
				_backWall.Changed += new EventHandler(OnPropertyChanged);
		}

		/// <summary>
		/// Populates a SerializationInfo with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );
			info.AddValue( "BackWall", _backWall );
		}

		
	}
}
