/*
 * Describes a named gradient as a style plus an array of GradientSection stops, with reset, copy
 * and XML read/write support. Reset, used by the default constructor, gives a null name,
 * GradientStyle.None and two transparent sections. Serialize writes Name, GradientStyle and a
 * GradientSections list. Deserialize reads the same shape back, handing each section to
 * GradientSection through Serializer.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Serialization;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using System.ComponentModel;


namespace FarPoint.Win.Spread.DrawingSpace 
{
	[Serializable, TypeConverterAttribute(typeof(PSGradientConverter))]
	public class PSGradient : ISerializeSupport
	{
		#region Private Members
		// Members and initialize
		private string _strName;
		private GradientStyle _gradStyle;
		private GradientSection[] _goSections;

		#endregion
		#region Constructors
		public PSGradient()
		{
			Reset();
		}

		/// <summary>
		/// Copies name and style. Array.Clone copies the array but not the sections, so the copy
		/// shares GradientSection instances with the source. Any argument other than a PSGradient
		/// yields the reset defaults.
		/// </summary>
		public PSGradient(Object cloneFrom) : this()
		{
			if(cloneFrom != null && cloneFrom is PSGradient)
			{
				PSGradient _oGradient = (PSGradient)cloneFrom;
				_strName = _oGradient.Name;
				_gradStyle = _oGradient.Style;
				if(_oGradient.Sections != null)
					_goSections = (GradientSection[]) _oGradient.Sections.Clone();
			}
		}
		#endregion
		#region Clone this object
		
		public virtual Object Clone()
		{
			return new PSGradient(this);
		}
		
		#endregion
		#region Clear this object
		
		public virtual void Reset()
		{
			ResetName();
			ResetStyle();
			ResetSections();
		}

		#region Property Name
		
		public virtual void ResetName()
		{
			_strName = null;
		}

		[DefaultValue((string)null)]
		public virtual string Name
		{
			get{return _strName;}
			set{_strName = value;}
		}
		#endregion
		#region Style Property
		public virtual void ResetStyle()
		{
			_gradStyle = GradientStyle.None;
		}
		
		[DefaultValue(GradientStyle.None)]
		[NotifyParentProperty(true)]
		public virtual GradientStyle Style
		{
			get{return _gradStyle;}
			set{_gradStyle = value;}
		}
				#endregion
				#region Sections Property
		public virtual void ResetSections()
		{
			_goSections = new GradientSection[] { new GradientSection(Color.Transparent), new GradientSection(Color.Transparent) };
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public virtual GradientSection[] Sections
		{
			get{return _goSections;}
			set{_goSections = value;}
		}
		#endregion
		#endregion
		#region Serialize
		public bool Serialize(System.Xml.XmlTextWriter w)
		{
			// Name is omitted when null or empty, and the section list when there are no sections;
			// GradientStyle is always written.
			if(_strName != null && _strName.Length > 0)
				Serializer.SerializeString(_strName, "Name", w);
			Serializer.SerializeEnum(_gradStyle, "GradientStyle", w);
			if (_goSections != null && _goSections.Length > 0)
			{
				w.WriteStartElement("GradientSections");
				foreach(GradientSection o in _goSections)
				{
					Serializer.SerializeObject(o, "GradientSection", w);
				}
				w.WriteEndElement();
			}
			
			return true;
		}
		#endregion
		#region Deserialize
		public bool Deserialize(System.Xml.XmlNodeReader r)
		{
			// The first pass looks at the current node without reading. bStartedFirst is cleared
			// after each GradientSection because reading the section has already advanced the
			// reader, and the node it stopped on must be examined before the next Read.
			// iChildDepth remembers the depth of Name or GradientStyle, so an end element above
			// that depth means the gradient itself has closed.
			bool bStartedFirst = false, bStartStyle = false, bStartedSections = false;
			int iChildDepth = -1;

			object gradSection;
			System.Collections.ArrayList alstSections = new System.Collections.ArrayList();

			while(bStartedFirst ? r.Read() : true)
			{
				bStartedFirst = true;
				switch(r.NodeType)
				{

					case XmlNodeType.Element:
						if(r.Name.Equals("Name"))
						{
							iChildDepth = r.Depth;
							Name = Serializer.DeserializeString(r);
						}
						else if(r.Name.Equals("GradientStyle"))
						{
							iChildDepth = r.Depth;
							bStartStyle = true;
						}
						else if(r.Name.Equals("GradientSections"))
						{
							bStartedSections = true;
						}
						else if(r.Name.Equals("GradientSection"))
						{
							gradSection = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(GradientSection));
							if(gradSection is GradientSection)
							{
								alstSections.Add(gradSection);
							}
							bStartedFirst = false;
							continue;
						}
						break;
					case XmlNodeType.Text:
						if(bStartStyle)
						{
							Style = (GradientStyle) Serializer.DeserializeEnumValue(r.Value, typeof(GradientStyle));
							continue;
						}
						break;
					case XmlNodeType.EndElement:
						if(bStartStyle && r.Name.Equals("GradientStyle"))
						{
							bStartStyle = false;
						}
						else if(bStartedSections && r.Name.Equals("GradientSections"))
						{
							// Sections are replaced when the end of GradientSections is reached,
							// or with an empty array when the gradient ends without them.
							_goSections = new GradientSection[alstSections.Count];
							alstSections.CopyTo(_goSections);
							return true;
						}
						else if(iChildDepth >= 0 && r.Depth < iChildDepth)
						{
							// For example, with Name at depth 3, the gradient's end element at
							// depth 2 ends the read. If no GradientSections element was seen, the
							// default two sections are replaced by an empty array.
							if(!bStartedSections)
								_goSections = new GradientSection[0];
							return true;
						}
						break;
				}
			}
			return true;
		}

		#endregion
	}
}
