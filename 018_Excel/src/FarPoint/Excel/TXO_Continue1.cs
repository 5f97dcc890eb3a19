using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// 2.4.353 TXO_Continue1
	/// Specifies the text stored in the text box in a subsequent TXO record.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute(
		 System.ComponentModel.EditorBrowsableState.Never)]
	[CLSCompliant(false)]
	public class TXO_Continue1 : IBiff8Structure
	{
		XLUnicodeStringNoCch _text;
		Int32 _cchText;

		public XLUnicodeStringNoCch text
		{
			get { return _text; }
			set { _text = value; }
		}

		public Int32 cchText
		{
			get { return _cchText; }
			private set { _cchText = value; }
		}

		/// <param name="cchText"></param>
		public TXO_Continue1(Int32 cchText)
		{
			this.cchText = cchText;
		}

		#region IBiff8Structure Members

		/// <summary>
		/// Reads the structure
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			text = new XLUnicodeStringNoCch();
			// The character count comes from the preceding TXO's cchText; the cast truncates
			// values above 32767.
			text.cch = (Int16)cchText;
			text.Read(reader);
		}

		/// <summary>
		/// Writes the structure
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			// Read or an assignment to text must come first; it is null until then.
			text.Write(writer);
		}

		/// <summary>
		/// Returns the type of the structure = BiffRec.CONTINUE
		/// </summary>
		public BiffRec Type
		{
			get { return (BiffRec.CONTINUE); }
		}

		/// <summary>
		/// Gets the size of the structure
		/// </summary>
		public Int32 Size
		{
			get { return text.Size; }
		}

		#endregion
	}
}
