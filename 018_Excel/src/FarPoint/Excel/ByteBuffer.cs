using System.IO;

namespace FarPoint.Excel
{
    /// <summary>A growing run of bytes that serialized property sets are built in.</summary>
    internal class ByteBuffer
    {
        private readonly MemoryStream data = new MemoryStream();

        public ByteBuffer()
        {
        }

        public ByteBuffer(byte[] bytes)
        {
            Append(bytes);
        }

        /// <summary>The number of bytes held.</summary>
        internal int Length
        {
            get { return (int)data.Length; }
        }

        /// <summary>Appends bytes.</summary>
        internal void Append(byte[] bytes)
        {
            if (bytes != null)
                data.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Appends the bytes of another buffer.</summary>
        internal void AppendBuffer(ByteBuffer other)
        {
            if (other != null)
                other.data.WriteTo(data);
        }

        public byte[] ToArray()
        {
            return data.ToArray();
        }
    }
}
