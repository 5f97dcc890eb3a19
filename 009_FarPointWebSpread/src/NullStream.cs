/*
 * Wraps another stream for writing only. Length, Position and Flush go straight to the wrapped
 * stream, while reading, seeking and resizing throw NotSupportedException. A caller can switch
 * AllowWrites between writes to keep some of the output and drop the rest.
 */
using System;
using System.IO;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A response filter that passes writes on to the filter it wraps only while AllowWrites is
	/// on, and drops them otherwise.
	/// </summary>
	internal class NullStream : Stream
	{
		private Stream inner;
		private bool allowWrites = true;

		public NullStream(Stream inner)
		{
			this.inner = inner;
		}

		public bool AllowWrites
		{
			get { return allowWrites; }
			set { allowWrites = value; }
		}

		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override long Length
		{
			get { return inner.Length; }
		}

		public override long Position
		{
			get { return inner.Position; }
			set { inner.Position = value; }
		}

		public override void Flush()
		{
			inner.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// With AllowWrites off the bytes are dropped without error, so the caller sees the
			// write as done.
			if (allowWrites)
				inner.Write(buffer, offset, count);
		}

		public override void Close()
		{
			// Closing the wrapper also closes the wrapped stream, so neither can be written to
			// afterwards.
			inner.Close();
			base.Close();
		}
	}
}
