/*
 * Holds the six border sides of a table style element: the four outer edges plus the inner
 * vertical and horizontal lines. It lets them round-trip through XML (ISerializeSupport), binary
 * serialization (ISerializable), cloning and designer code generation. Any side may be null,
 * meaning not set. Each save path writes only the non-null sides under the names Left, Top, Right,
 * Bottom, Vertical and Horizontal, and each load path fills just the names it meets.
 * TableElementStyle reads and writes the internal side fields directly when it composes borders,
 * and the nested converter picks the shortest constructor that rebuilds the current sides.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	///     Holds the borders of a table element
	///     </summary>
	///     
	[Serializable, TypeConverter(typeof(TableBorderConverter))]
	public sealed class TableBorder : ISerializeSupport, ISerializable, ICloneable
	{
		/// <summary>
		/// Internal fields assigned directly by TableElementStyle.Compose; any side may be null,
		/// and the serializers and Clone here treat a null side as unset and skip it.
		/// </summary>
		internal ComplexBorderSide LeftSide;
		internal ComplexBorderSide TopSide;
		internal ComplexBorderSide RightSide;
		internal ComplexBorderSide BottomSide;
		/// <summary>
		/// Vertical and Horizontal are the inner lines: Compose uses Vertical for a cell's left or
		/// right side and Horizontal for its top or bottom when the cell is not on that outer edge.
		/// </summary>
		internal ComplexBorderSide VerticalSide;
		internal ComplexBorderSide HorizontalSide;

		/// <summary>
		/// Gets the vertical border from the table
		/// </summary>
		public ComplexBorderSide Vertical
		{
			get
			{
				return VerticalSide;
			}
		}

		/// <summary>
		/// Gets the horizontal border from the table
		/// </summary>
		public ComplexBorderSide Horizontal
		{
			get
			{
				return HorizontalSide;
			}
		}

		/// <summary>
		/// Gets the top border from the table
		/// </summary>
		public ComplexBorderSide Top
		{
			get
			{
				return TopSide;
			}
		}

		/// <summary>
		/// Gets the Left border from the table
		/// </summary>
		public ComplexBorderSide Left
		{
			get
			{
				return LeftSide;
			}
		}

		/// <summary>
		/// Gets the right border from the table
		/// </summary>
		public ComplexBorderSide Right
		{
			get
			{
				return RightSide;
			}
		}

		/// <summary>
		/// Gets the bottom border from the table
		/// </summary>
		public ComplexBorderSide Bottom
		{
			get
			{
				return BottomSide;
			}
		}

		/// <summary>
		/// A Constructor
		/// </summary>
		public TableBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom, ComplexBorderSide vertical, ComplexBorderSide horizontal)
		{
			// Stores the given references as they are, nulls included; nothing is copied, so one
			// side object passed in several positions is shared by all of them.
			this.LeftSide = left;
			TopSide = top;
			this.RightSide = right;
			BottomSide = bottom;
			this.VerticalSide = vertical;
			this.HorizontalSide = horizontal;
		}

		/// <summary>
		/// A Constructor
		/// </summary>
		public TableBorder()
			: this(null)
		{
		}

		/// <summary>
		/// A Constructor
		/// </summary>
		public TableBorder(ComplexBorderSide borderSide)
			: this(borderSide, borderSide, borderSide, borderSide, borderSide, borderSide)
		{
		}


		#region ISerializable implementation 
		/// <summary>
		/// Writes one child element per non-null side, in the order Left, Top, Right, Bottom,
		/// Vertical, Horizontal; a null side is left out, and Deserialize then leaves that field
		/// null. Always returns true.
		/// </summary>
		bool ISerializeSupport.Serialize(XmlTextWriter writer)
		{
			if (this.LeftSide != null)
			{
                Serializer.SerializeObject(this.LeftSide, "Left", writer, Assembly.GetExecutingAssembly());
			}
			if (TopSide != null)
			{
                Serializer.SerializeObject(TopSide, "Top", writer, Assembly.GetExecutingAssembly());
			}
			if (this.RightSide != null)
			{
                Serializer.SerializeObject(this.RightSide, "Right", writer, Assembly.GetExecutingAssembly());
			}
			if (BottomSide != null)
			{
                Serializer.SerializeObject(BottomSide, "Bottom", writer, Assembly.GetExecutingAssembly());
			}
			if (VerticalSide != null)
			{
                Serializer.SerializeObject(VerticalSide, "Vertical", writer, Assembly.GetExecutingAssembly());
			}
			if (HorizontalSide != null)
			{
                Serializer.SerializeObject(HorizontalSide, "Horizontal", writer, Assembly.GetExecutingAssembly());
			}
			return true;
		}

		bool ISerializeSupport.Deserialize(XmlNodeReader reader)
		{
			// flag true means read the next node before examining it; after a nested side has been
			// deserialized it is set false, so the node the reader stopped on is examined instead
			// of being skipped by another Read.
			bool flag = true;
			while (true)
			{
				if (flag)
				{
					if (!reader.Read())
					{
						break;
					}
				}
				else
				{
					flag = true;
				}
				// Only elements named after one of the six sides are handled; other node types and
				// unknown element names are passed over, and the loop ends when Read finds no more
				// nodes.
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						{
							if (reader.Name.Equals("Left"))
							{
								this.LeftSide = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ComplexBorderSide)) as ComplexBorderSide;
								flag = false;
								break;
							}
							if (reader.Name.Equals("Top"))
							{
								TopSide = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ComplexBorderSide)) as ComplexBorderSide;
								flag = false;
								break;
							}
							if (reader.Name.Equals("Right"))
							{
								RightSide = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ComplexBorderSide)) as ComplexBorderSide;
								flag = false;
								break;
							}
							if (reader.Name.Equals("Bottom"))
							{
								BottomSide = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ComplexBorderSide)) as ComplexBorderSide;
								flag = false;
								break;
							}
							if (reader.Name.Equals("Vertical"))
							{
								VerticalSide = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ComplexBorderSide)) as ComplexBorderSide;
								flag = false;
								break;
							}
							if (reader.Name.Equals("Horizontal"))
							{
								HorizontalSide = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ComplexBorderSide)) as ComplexBorderSide;
								flag = false;
							}
							break;
						}
				}
			}

			return true;
		}

		/// <summary>
		/// Adds only the non-null sides under the same six names; the deserialization constructor
		/// fills just the names it finds, so omitted sides come back null.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (this.LeftSide != null)
			{
				info.AddValue("Left", this.LeftSide);
			}
			if (TopSide != null)
			{
				info.AddValue("Top", TopSide);
			}
			if (this.RightSide != null)
			{
				info.AddValue("Right", this.RightSide);
			}
			if (BottomSide != null)
			{
				info.AddValue("Bottom", BottomSide);
			}
			if (VerticalSide != null)
			{
				info.AddValue("Vertical", VerticalSide);
			}
			if (HorizontalSide != null)
			{
				info.AddValue("Horizontal", HorizontalSide);
			}
		}


		internal TableBorder(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SerializationEntry current = enumerator.Current;
				this.UnpackSerializationEntry(current);
			}
		}
		/// <summary>
		/// Unknown entry names are ignored, and a value that is not a ComplexBorderSide becomes
		/// null through the as cast.
		/// </summary>
		private void UnpackSerializationEntry(SerializationEntry entry)
		{
			switch (entry.Name)
			{
				case "Left":
					this.LeftSide = entry.Value as ComplexBorderSide;
					break;

				case "Top":
					TopSide = entry.Value as ComplexBorderSide;
					break;

				case "Right":
					this.RightSide = entry.Value as ComplexBorderSide;
					break;

				case "Bottom":
					BottomSide = entry.Value as ComplexBorderSide;
					break;

				case "Vertical":
					this.VerticalSide = entry.Value as ComplexBorderSide;
					break;

				case "Horizontal":
					this.HorizontalSide = entry.Value as ComplexBorderSide;
					break;
			}
		}
		#endregion


		#region Cloneable interface implementation
		/// <summary>
		/// Each non-null side is passed to ComplexBorderSide's constructor that takes a side, so
		/// the clone gets its own side objects; null sides stay null.
		/// </summary>
		public object Clone()
		{
			return new TableBorder(
                this.LeftSide != null ? new ComplexBorderSide(this.LeftSide) : null,
                TopSide != null ? new ComplexBorderSide(TopSide) : null,
                this.RightSide != null ? new ComplexBorderSide(this.RightSide) : null,
                BottomSide != null ? new ComplexBorderSide(BottomSide) : null,
                this.VerticalSide != null ? new ComplexBorderSide(this.VerticalSide) : null,
                this.HorizontalSide != null ? new ComplexBorderSide(this.HorizontalSide) : null);
		}



		#endregion


		/// <summary>
		/// Turns a TableBorder into an InstanceDescriptor, the constructor call and arguments that
		/// designer serialization emits to recreate it.
		/// </summary>
		class TableBorderConverter : InstanceDescriptorTypeConverter
		{
			#region TableBorderConverter Implementation


			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					TableBorder ce = (TableBorder)value;
					Type t = typeof(ComplexBorderSide);
					// When all six sides compare equal through the chain left=right, top=bottom,
					// horizontal=vertical, left=top, left=horizontal, the shortest constructor is
					// chosen: parameterless if they are all null, otherwise the one-side
					// constructor. Example: new TableBorder(s) is described as TableBorder(s),
					// while a border whose Left alone differs falls through to the six-argument
					// form.
					if (ce.LeftSide == ce.RightSide && ce.TopSide == ce.BottomSide && ce.HorizontalSide == ce.VerticalSide && ce.LeftSide == ce.TopSide && ce.LeftSide == ce.HorizontalSide)
					{
						if (ce.LeftSide == null)
						{
							return new InstanceDescriptor(ce.GetType().GetConstructor(Type.EmptyTypes), null, true);
						}
						return new InstanceDescriptor(ce.GetType().GetConstructor(new Type[] { t }), new object[] { ce.LeftSide }, true);
					}
					// Argument order must match the six-parameter constructor: left, top, right,
					// bottom, vertical, horizontal.
					return new InstanceDescriptor(ce.GetType().GetConstructor(new Type[] { t, t, t, t, t, t }), new object[] { ce.LeftSide, ce.TopSide, ce.RightSide, ce.BottomSide, ce.VerticalSide, ce.HorizontalSide }, true);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			#endregion

		}


	}

}
