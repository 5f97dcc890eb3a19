/*
 * Reads and writes the formatting runs of a text box as a flat sequence of 8-byte entries. TxORuns
 * is built with the record's byte size, and Read derives the number of Run entries from it, then
 * reads one TxOLastRun. Each Run keeps a character position and a font index, and TxOLastRun keeps
 * the text length. Write emits the same layout back, so the runs and the last run must be set
 * first.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// 2.4.353 TxORuns
	/// Specifies the formatting runs for the text to be displayed in the text box.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute(
		 System.ComponentModel.EditorBrowsableState.Never)]
	[CLSCompliant(false)]
	public class TxORuns : IBiff8Structure
	{
		#region Property

		private Run[] _rgTxoRuns;
		private TxOLastRun _lastRun;
		/// <summary>
		/// Byte length passed in by the caller. Read uses it to size the run array, and Size
		/// returns it unchanged.
		/// </summary>
		private readonly Int32 _size;

		/// <summary>
		/// The constructor. Initializes the size of its own.
		/// </summary>
		public TxORuns(Int32 size)
		{
			_size = size;
		}

		/// <summary>
		/// Gets or sets an array of formatting runs.
		/// </summary>
		public Run[] rgTxoRuns
		{
			get { return _rgTxoRuns; }
			set { _rgTxoRuns = value; }
		}

		public TxOLastRun lastRun
		{
			get { return _lastRun; }
			set { _lastRun = value; }
		}

		#endregion

		#region IBiff8Structure Members

		#region Methods

		public void Read(BinaryReader reader)
		{
			// Every entry is 8 bytes and the last one is the TxOLastRun. For example, a size of 24
			// gives 24/8 - 1 = 2 runs plus the last run. A size below 8 gives a negative length,
			// and a size that is not a multiple of 8 drops the leftover bytes.
			rgTxoRuns = new Run[_size / 8 - 1];
			for (Int32 i = 0; i < rgTxoRuns.Length; i++)
			{
				rgTxoRuns[i] = new Run();
				rgTxoRuns[i].Read(reader);
			}
			lastRun = new TxOLastRun();
			lastRun.Read(reader);
		}
		/// <summary>
		/// Write operation
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			// Throws if Read has not run and the caller has not set rgTxoRuns and lastRun.
			for (Int32 i = 0; i < rgTxoRuns.Length; i++)
			{
				rgTxoRuns[i].Write(writer);
			}
			lastRun.Write(writer);
		}

		#endregion


		public BiffRec Type
		{
			get { return (BiffRec.CONTINUE); }
		}

		public Int32 Size
		{
			// Not recomputed from the arrays, so changing rgTxoRuns after construction does not
			// change it.
			get { return _size; }
		}

		#endregion
	}

	/// <summary>
	/// A single formatting run.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute(
		 System.ComponentModel.EditorBrowsableState.Never)]
	[CLSCompliant(false)]
	public class Run : IBiff8Structure
	{
		#region Property

		private UInt16 _ich;
		private UInt16 _ifnt;
		/// <summary>
		/// Font and FontColor are neither read nor written here; only ich and ifnt go to the
		/// stream.
		/// </summary>
		private System.Drawing.Font _font;
		private System.Drawing.Color _fontColor;

		public UInt16 ich
		{
			get { return _ich; }
			set { _ich = value; }
		}

		public UInt16 ifnt
		{
			get { return _ifnt; }
			set { _ifnt = value; }
		}

		public System.Drawing.Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		public System.Drawing.Color FontColor
		{
			get { return _fontColor; }
			set { _fontColor = value; }
		}

		#endregion

		#region IBiff8Structure Members

		#region Methods

		public void Read(BinaryReader reader)
		{
			ich = reader.ReadUInt16();
			ifnt = reader.ReadUInt16();
			// Skips the four trailing bytes of the 8-byte entry. Write fills them with zeros.
			reader.ReadUInt16();
			reader.ReadUInt16();
		}
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			writer.Write(ich);
			writer.Write(ifnt);
			writer.Write((UInt16)0);
			writer.Write((UInt16)0);
		}

		#endregion

		#region Properties

		public BiffRec Type
		{
			get { return BiffRec.NOTAVAILABLE; }
		}

		public Int32 Size
		{
			get { return 8; }
		}
		#endregion

		#endregion
	}

	[System.ComponentModel.EditorBrowsableAttribute(
		 System.ComponentModel.EditorBrowsableState.Never)]
	[CLSCompliant(false)]
	public class TxOLastRun : IBiff8Structure
	{
		#region Property

		private UInt16 _cchText;

		public UInt16 cchText
		{
			get { return _cchText; }
			set { _cchText = value; }
		}

		#endregion

		#region IBiff8Structure Members

		#region Methods

		public void Read(BinaryReader reader)
		{
			cchText = reader.ReadUInt16();
			// Six reserved bytes follow cchText, which keeps this entry at 8 bytes like a Run.
			reader.ReadUInt16();
			reader.ReadUInt32();
		}
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			writer.Write(cchText);
			writer.Write((UInt16)0);
			writer.Write((UInt32)0);
		}

		#endregion

		#region Properties

		public BiffRec Type
		{
			get { return BiffRec.NOTAVAILABLE; }
		}

		public Int32 Size
		{
			get { return 8; }
		}

		#endregion

		#endregion
	}
}
