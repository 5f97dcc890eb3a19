/*
 * Writes and reads a row filter as a HideRowFilter XML element holding optional label attributes,
 * the column definitions and the base filter data. Deserialize walks the reader until the matching
 * end element, dispatching child elements to the collection and base readers, then attaches itself
 * to its SheetView.
 */
using System;
using System.Xml;



	namespace FarPoint.Web.Spread
	{
		[Serializable()]
        public class HideRowFilter : DefaultRowFilter
		{
			/// <summary>
			/// Passes a null sheet view and, unlike the other constructor, skips Init.
			/// </summary>
			public HideRowFilter():base((SheetView)null)
			{            
			}
			public HideRowFilter(SheetView sheetView):base(sheetView)
			{
				Init();
			}
            /// <summary>
            /// Serializes the object.
            /// </summary>
            /// <param name="w">The XmlTextWriter that will be written to.</param>
            /// <returns>true if work</returns>
			public override bool Serialize(XmlTextWriter w)
			{
				w.WriteStartElement("HideRowFilter");
				// Each label is written only when it differs from its default, so an attribute
				// missing on read leaves the field as it was.
				if(!allString.Equals("(All)"))
					w.WriteAttributeString("AllString",allString);
				if(!blanksString.Equals("(Blanks)"))
					w.WriteAttributeString("BlanksString",blanksString);
				if(!nonBlanksString.Equals("(NonBlanks)"))
					w.WriteAttributeString("NonBlanksString",nonBlanksString);
				ColumnDefinitions.Serialize(w);
				base.Serialize(w);
				w.WriteEndElement();
				return true;
			}

            /// <summary>
            /// Deserializes the object.
            /// </summary>
            /// <param name="r">The reader to read from.</param>
            /// <returns>true if work</returns>
			public override bool Deserialize(XmlNodeReader r)
			{
				// The first pass skips Read, so the node the reader is already on is examined
				// first.
				bool first=false;

				while(true)
				{
					// Running out of input before the closing element returns false and skips
					// attaching the filter.
					if(first && !r.Read())
						return false;
					first=true;
					XmlNodeType nType =r.NodeType;

					if(nType == XmlNodeType.EndElement && r.Name.Equals("HideRowFilter"))
						break;
					switch(nType)
					{
						case XmlNodeType.Element:
							if(r.Name.Equals("HideRowFilter"))
							{
								if(r.HasAttributes)
								{
									if(r.MoveToAttribute("AllString"))
										allString=r.GetAttribute("AllString");
									if(r.MoveToAttribute("BlanksString"))
										blanksString=r.GetAttribute("BlanksString");
									if(r.MoveToAttribute("NonBlanksString"))
										nonBlanksString=r.GetAttribute("NonBlanksString");
								}
							}
							else if(r.Name.Equals("FilterColumnDefinitions"))
							{
								columnDefinitionCollection = new FilterColumnDefinitionCollection();
								columnDefinitionCollection.Deserialize(r,SheetView);
								// Init runs only if the reader is still on a
								// FilterColumnDefinitions node after the collection has read.
								if(r.Name.Equals("FilterColumnDefinitions"))
									Init();
							}
							else if(r.Name.Equals("FilterByStrings"))
							{
								base.Deserialize(r);
							}
							break;
					}
				}
				// With no SheetView, the filter is read but left unattached.
				if(SheetView != null)
					SheetView.RowFilter = this;
				return true;
			}
		}
	}
