using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Resources;
using System.Windows.Forms;

namespace FarPoint.Excel 
{
	/// <summary>
	/// Summary description for StructuredStorageHelper.
	/// </summary>
    internal class StructuredStorageHelper
    {
        #region Constructors
        /// <summary>
        /// Constructor.
		/// </summary>
		public StructuredStorageHelper()
		{
		}

        #endregion

        #region Operator
        /// <summary>
		/// This function decides if the memory stream is a workbook stream.
		/// </summary>
		/// <param name="memStream">The memory stream to tested.</param>
		/// <param name="bReader">A reader to read the given stream.</param>
		/// <returns>true if the stream is a workbook stream. Otherwise, false.</returns>
		private bool IsWorkbook(MemoryStream memStream,BinaryReader bReader)
		{
			// Read the stream type.
			memStream.Seek(0x42, System.IO.SeekOrigin.Begin);
			// Offset 0x42 holds the entry type, and only type 2 entries are accepted.
			byte streamType = bReader.ReadByte();
			if(streamType != 0x2)
			{
				return false;
			}

			// Read the stream size.
			memStream.Seek(0x40, System.IO.SeekOrigin.Begin);
			// Offset 0x40 is the name size in bytes including the terminator. 0x12 is
			// "WORKBOOK"-length (8 characters * 2 + 2), so 0x10 bytes are compared. 0xA fits 4
			// characters.
			int streamSize = bReader.ReadInt16();
			if(streamSize == 0x12)
			{
				memStream.Seek(0,System.IO.SeekOrigin.Begin);
				byte[] tmpString = bReader.ReadBytes (0x10);
				string result = System.Text.Encoding.Unicode.GetString (tmpString);
				// The comparison ignores case.
				if (result.ToUpper().Equals ("WORKBOOK"))
				{
					return true;
				}
			}
			else if(streamSize == 0xA)
			{
				memStream.Seek(0,System.IO.SeekOrigin.Begin);
				byte[] tmpString = bReader.ReadBytes (0x8);
				string result = System.Text.Encoding.Unicode.GetString (tmpString);
				if(result.ToUpper().Equals ("BOOK"))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// This function decides if the memory stream is a root entry stream.
		/// </summary>
		/// <param name="memStream">The memory stream to tested.</param>
		/// <param name="bReader">A reader to read the given stream.</param>
		/// <returns>true if the stream is a rootentry stream. Otherwise, false.</returns>
		private bool IsRootEntry(MemoryStream memStream,BinaryReader bReader)
		{
			// Read and ignore the stream type.
			memStream.Seek(0x42, System.IO.SeekOrigin.Begin);
			// The type is read but ignored, so an entry of any type passes.
			bReader.ReadByte();

			// Read the stream size.
			memStream.Seek(0x40, System.IO.SeekOrigin.Begin);
			int streamSize = bReader.ReadInt16();
			// 0x16 fits 10 characters plus the terminator, and 0x14 fits the 9-character form
			// without the space.
			if(streamSize == 0x16)
			{
				memStream.Seek(0,System.IO.SeekOrigin.Begin);
				byte[] tmpString = bReader.ReadBytes (0x14);
				string result = System.Text.Encoding.Unicode.GetString (tmpString);
				if (result.ToUpper().Equals ("ROOT ENTRY"))
				{
					return true;
				}
			}
			else if(streamSize == 0x14)
			{
				memStream.Seek(0,System.IO.SeekOrigin.Begin);
				byte[] tmpString = bReader.ReadBytes (0x12);
				string result = System.Text.Encoding.Unicode.GetString (tmpString);
				if(result.ToUpper().Equals ("ROOTENTRY"))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Find the expected excel workbook property stream.
		/// </summary>
		/// <param name="propIndex">The beginning index for searching in the given property.</param>
		/// <param name="startIndex">The last ending index expected to end searching.</param>
		/// <param name="propTable">The search space.</param>
		/// <returns>The target properties index. Otherwise, return -1.</returns>
		public int FindExcelWorkbookProperty(int propIndex, int startIndex, ArrayList propTable)
		{
			// The visited flags stop cycles in a corrupt tree. Out-of-range indices, including -1
			// for "no link", are skipped.
			bool[] visited = new bool[propTable.Count];
			Stack pending = new Stack();
			pending.Push(propIndex);

			while (pending.Count > 0)
			{
				int index = (int) pending.Pop();
				if (index < 0 || index >= propTable.Count || visited[index])
				{
					continue;
				}
				visited[index] = true;

				MemoryStream memStream = new MemoryStream((byte[]) propTable[index]);
				BinaryReader bReader = new BinaryReader(memStream);

				// Return if the property is expected.
				if(IsWorkbook(memStream,bReader))
				{
					return index;
				}

				// Find the property in the NFILE_PPDNext pattern.
				memStream.Seek(0x44, System.IO.SeekOrigin.Begin);
				int nextNum = bReader.ReadInt32();
				// Find the property in the NFILE_PPDPrev pattern.
				memStream.Seek(0x48, System.IO.SeekOrigin.Begin);
				int prevNum = bReader.ReadInt32();
				// Find the property in the NCHILDIDX_PPD pattern.
				memStream.Seek(0x4C, System.IO.SeekOrigin.Begin);
				int subPps = bReader.ReadInt32();

				// Pushing in this order pops next first, then prev, then child.
				pending.Push(subPps);
				pending.Push(prevNum);
				pending.Push(nextNum);
			}
			return -1;
		}

		/// <summary>
		/// Find the expected root entry property stream.
		/// </summary>
		/// <param name="propIndex">The beginning index for searching in the given property.</param>
		/// <param name="startIndex">The last ending index expected to end searching.</param>
		/// <param name="propTable">The search space.</param>
		/// <returns>The target properties index. Otherwise, return -1.</returns>
		public int FindRootEntryProperty(int propIndex, int startIndex, ArrayList propTable)
		{
			// This is the same walk as FindExcelWorkbookProperty, but it matches the root entry
			// instead.
			bool[] visited = new bool[propTable.Count];
			Stack pending = new Stack();
			pending.Push(propIndex);

			while (pending.Count > 0)
			{
				int index = (int) pending.Pop();
				if (index < 0 || index >= propTable.Count || visited[index])
				{
					continue;
				}
				visited[index] = true;

				MemoryStream memStream = new MemoryStream((byte[]) propTable[index]);
				BinaryReader bReader = new BinaryReader(memStream);

				// Return if the property is expected.
				if(IsRootEntry(memStream,bReader))
				{
					return index;
				}

				// Find the property in the NFILE_PPDNext pattern.
				memStream.Seek(0x44, System.IO.SeekOrigin.Begin);
				int nextNum = bReader.ReadInt32();
				// Find the property in the NFILE_PPDPrev pattern.
				memStream.Seek(0x48, System.IO.SeekOrigin.Begin);
				int prevNum = bReader.ReadInt32();
				// Find the property in the NCHILDIDX_PPD pattern.
				memStream.Seek(0x4C, System.IO.SeekOrigin.Begin);
				int subPps = bReader.ReadInt32();

				pending.Push(subPps);
				pending.Push(prevNum);
				pending.Push(nextNum);
			}
			return -1;
		}
        #endregion
    }
}
