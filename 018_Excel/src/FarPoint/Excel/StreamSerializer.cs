using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace FarPoint.Excel
{
	/// <summary>
	/// Stream serializer which serializes object as XML stream.
	/// </summary>
	internal class StreamSerializer : IStreamSerializer
	{
		// fields
		private Type _type;
		private XmlSerializer _xmlSerializer;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="type">type which will be serialized/deserialized</param>
		public StreamSerializer(Type type)
		{
			_type = type;
		}

		/// <summary>
		/// type which this serializer is dealing with
		/// </summary>
		public Type Type
		{
			get { return _type; }
		}
		/// <summary>
		/// just do serialize
		/// </summary>
		/// <param name="serializer">XmlSerializer</param>
		/// <param name="stream">stream to serialize</param>
		/// <param name="obj">object to serialize</param>
		protected virtual void DoSerialize(XmlSerializer serializer, Stream stream, object obj)
		{
			// Booleans are written as 1/0 rather than true/false. The output is UTF-8 with no
			// indentation.
			XmlTextWriter writer = new BooleanToOneZeroXmlWriter(stream, System.Text.Encoding.UTF8);
			writer.Formatting = Formatting.None;
			serializer.Serialize(writer, obj);
			// The writer is flushed but not closed, so buffered output reaches the caller's stream
			// and that stream stays open.
			writer.Flush();
		}
		/// <summary>
		/// just do deserialize
		/// </summary>
		/// <param name="serializer">XmlSerializer</param>
		/// <param name="stream">stream to deserialize from</param>
		/// <returns>deserialized object</returns>
		protected virtual object DoDeserialize(XmlSerializer serializer, Stream stream)
		{
			XmlTextReader reader = new XmlTextReader(stream);
			// DTDs are skipped and no resolver is set, so reading never fetches external resources
			// or expands DTD entities.
			reader.DtdProcessing = DtdProcessing.Ignore;
			reader.XmlResolver = null;
			reader.WhitespaceHandling = WhitespaceHandling.Significant;
			reader.Normalization = true;
			return serializer.Deserialize(reader);
		}
		/// <summary>
		/// real XmlSerializer used to perform serialization/deserialization
		/// </summary>
		protected XmlSerializer XmlSerializer
		{
			get
			{
				if (_xmlSerializer == null)
				{
					// Built on first use and reused for every later call on this instance.
					_xmlSerializer = new XmlSerializer(Type);
				}
				return _xmlSerializer;
			}
		}
		/// <summary>
		/// serialize object into given stream
		/// </summary>
		/// <param name="stream">stream to receive serialized data</param>
		/// <param name="obj">object to serialize</param>
		public void Serialize(Stream stream, object obj)
		{
			if (obj == null || stream == null || !stream.CanWrite)
				return;
			XmlSerializer serializer = XmlSerializer;
			if (serializer == null)
				return;
			// Objects not assignable to Type are silently ignored, while subclasses are accepted.
			if (Type.IsInstanceOfType(obj))
			{
				DoSerialize(serializer, stream, obj);
			}
		}
		/// <summary>
		/// deserialize data in given stream
		/// </summary>
		/// <param name="stream">stream which holds serialized data</param>
		/// <returns>deserialized object or null if deserialization fail</returns>
		public object Deserialize(Stream stream)
		{
			if (stream == null || !stream.CanRead)
				return null;
			XmlSerializer serializer = XmlSerializer;
			if (serializer == null)
				return null;
			try
			{
				object objToReturn = DoDeserialize(serializer, stream);
				// A result of another type is treated like a failure and returns null.
				if (objToReturn != null && Type.IsInstanceOfType(objToReturn))
				{
					return objToReturn;
				}
			}
			catch
			{
				// do nothing, will return null at end of this method
			}
			return null;
		}
	}
}
