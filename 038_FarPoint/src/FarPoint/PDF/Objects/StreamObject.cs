using System.ComponentModel;
using System.IO;

namespace FarPoint.PDF.Objects
{
	/// <summary>
	/// This is the object which has a stream as a data.
	/// </summary>
    [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class StreamObject : PDFObject
	{
        /// <summary>
		/// The types of write mode to the stream file.
		/// </summary>
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public enum enum_FilterType
		{
			/// <summary>
			/// Write as it is.
			/// </summary>
			Raw,
			/// <summary>
			/// Write in compressed form.
			/// </summary>
			Flate,
			/// <summary>
			/// Write to raster data in jpeg format.
			/// </summary>
			DCTDecode
		}

		#region Fields
		
		/// <summary>
		/// The stream.
		/// </summary>
		protected MemoryStream m_MemoryStream;
		/// <summary>
		/// the type of write mode
		/// </summary>
		protected enum_FilterType m_FilterType = enum_FilterType.Flate;

		#endregion

		/// <summary>
		/// Creating new stream object.
		/// </summary>
		public StreamObject()
		{
			m_MemoryStream = new MemoryStream();
			Dictionary = new DictionaryObject();
		}

		/// <summary>
		/// Get the data stream. 
		/// </summary>
		/// <returns>Stream.</returns>   
		public virtual byte[] GetStream()
		{
            // After Dispose the stream is null, so this returns null rather than throwing.
            if (m_MemoryStream == null) return null;
            // GetBuffer returns the whole internal buffer, which can be longer than the data
            // written; use GetStreamLength for the count of valid bytes.
            return m_MemoryStream.GetBuffer();
		}

        /// <summary>
        /// Get data Stream
        /// </summary>
        /// <returns>Stream</returns>
        internal Stream GetMemoryStream()
        {
            return m_MemoryStream;
        }

        /// <summary>
		/// Get length of back data.
		/// </summary>
		/// <returns>The stream length.</returns>
		public virtual int GetStreamLength()
		{
            if (m_MemoryStream == null) return 0;
            // The cast to int assumes the content stays under 2 GB.
            return (int)m_MemoryStream.Length;
		}

		/// <summary>
		/// Deallocate the resource used in the data Stream.
		/// </summary>
		public override void Dispose()
		{
            if (m_MemoryStream != null) m_MemoryStream.Close();
            // Setting the field to null makes later GetStream and GetStreamLength calls return
            // null and 0.
            m_MemoryStream = null;
		}

		/// <summary>
		/// Confirm a result of editing a stream object.
		/// </summary>
		public override void Commit()
		{
			// Called after Dispose, this throws because the stream is null. The recorded length is
			// the data length, not the buffer size.
			Dictionary["Length"] = m_MemoryStream.Length;
		}

		/// <summary>
		/// Gets or sets the write mode to the stream.
		/// </summary>
		public enum_FilterType FilterType
		{
			get{return m_FilterType;}
			set{m_FilterType = value;}
		}
	}
}
