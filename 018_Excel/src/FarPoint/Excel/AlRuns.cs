/*
 * Reads and writes one list of format runs: a 16-bit count followed by that many FormatRun
 * entries. Read takes the list length from the count, while Write emits the stored count and then
 * every array element, so a caller building one by hand must keep cRuns and rgRuns the same
 * length.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for AlRuns.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class AlRuns : IBiff8Structure
	{
		ushort cRuns_;
		FormatRun [] rgRuns_;
		#region Properties

		public ushort cRuns{
			get {return cRuns_;}
			set {	
					if(value < 3 && value > 256)
						throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.OutOfRange")); 
					cRuns_ = value;
				}
		}
		public FormatRun [] rgRuns{
			get {return rgRuns_;}
			set { rgRuns_ = value;}
		}
	
		#endregion

		#region IBiff8Structure Members

		/// <summary>
		/// Reads the 16-bit count first, then builds exactly that many runs in stream order. A
		/// count of zero leaves an empty array, not null.
		/// </summary>
		public void Read(BinaryReader reader)
		{
			cRuns_ = reader.ReadUInt16();
			System.Collections.Generic.List<FormatRun> runs = new System.Collections.Generic.List<FormatRun>();
			for( int i = 0; i < cRuns_; i++ )
			{
				FormatRun run= new FormatRun();
				run.Read(reader);
				runs.Add(run);
			}
			rgRuns_ = runs.ToArray();
		}
		
		/// <summary>
		/// The count written is the cRuns_ field, not rgRuns_.Length, so the two must agree for a
		/// reader to recover the same runs.
		/// </summary>
		public void Write(BinaryWriter writer)
		{
			writer.Write(cRuns_);
			foreach(FormatRun run in rgRuns_)
			{
				run.Write(writer);
			}
		}
		#endregion

		#region IBiff8Structure Members

		public FarPoint.Excel.BiffRec Type
		{
			get{ return BiffRec.ALRUNS ; }
		}

		public int Size
		{
			// Two bytes for the count plus one fixed FormatRun size per array element; for
			// example, 3 runs give 2 + 3 × FormatRun.Size.
			get { return 2 + new FormatRun().Size*rgRuns_.Length; }
		}
		#endregion
	}
}
