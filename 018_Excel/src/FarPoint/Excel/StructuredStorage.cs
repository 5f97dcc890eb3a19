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
	/// Summary description for StructuredStorage.
	/// </summary>
    internal class StructuredStorage
	{
        #region PInvoke API's
		/// <summary>
		/// Init or detect a docfile.
		/// </summary>
		/// <param name="stream">A stream for reading.</param>
		/// <returns>Zero if the stream is a structured storage stream or an OLE file.
		/// Otherwise, -1.</returns>
        public static long StgIsStorageStream(System.IO.Stream stream)
		{
			// The reader is never closed, because closing a BinaryReader also closes the caller's
			// stream.
			BinaryReader		bReader = new BinaryReader(stream);
			// This will get the OLE header hex 0xd0cf1ll
			ulong               headerStorage1 = bReader.ReadUInt64();
			int					results = -1;

			// This value is the eight-byte compound document signature, read little-endian from
			// offset 0.
			if (headerStorage1 == 0xe11ab1a1e011cfd0L)
			{
				results = 0;
			}
			// This rewinds so the caller reads from the start, since the check leaves the position
			// at 8. The stream must be seekable.
			bReader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
			return results;
		}

		/// <summary>
		/// Init or detect a docfile.
		/// </summary>
		/// <param name="fileName">A file name for reading.</param>
		/// <returns>Zero if the file is a structured storage or an OLE file.
		/// Otherwise, -1.</returns>
		public static long StgIsStorageFile(string fileName)
		{
			// A file shorter than eight bytes makes ReadUInt64 throw EndOfStreamException instead
			// of returning -1.
			FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read);
			long result = StgIsStorageStream(stream);
			stream.Close();
			return result;
		}

		/// <summary>
		/// The first 0x200 bytes hold the header, so sector N starts at 0x200 + N * 0x200. The
		/// whole sector must lie inside the stream: sector 3 covers 0x800 to 0x9FF, so Length must
		/// be at least (3 + 2) * 0x200 = 0xA00. Negative IDs, such as the -2 end-of-chain marker,
		/// are rejected.
		/// </summary>
		private static bool SeekSector(Stream stream, long secID)
		{
			if (secID < 0 || (secID + 2) * 0x200 > stream.Length)
			{
				return false;
			}
			stream.Seek(0x200 + secID * 0x200, SeekOrigin.Begin);
			return true;
		}

		/// <summary>
		/// This function reads data from a stream.
		/// </summary>
		/// <param name="inStream">A stream for reading.</param>
        /// <param name="outStream">A stream for saving and extracting workbook stream object while reading the file.</param>
		/// <returns>true if the stream is read successfully. Otherwise, false.</returns>
		public static bool StgStreamRead(Stream inStream, out Stream outStream)
		{
			BinaryReader		bReader = new BinaryReader(inStream);
			// This will get the OLE header hex 0xd0cf1ll
			ulong               headerStorage1 = bReader.ReadUInt64();

			int					propsIndex = -1;			// the root entry's index
			int					workbookIndex = -1;		// the workbook's index
			int					workbookLength = 0;		// beg. of the length property

			// check to see if document is a valid OLE type
			if (headerStorage1 != 0xe11ab1a1e011cfd0L)
			{
				outStream = null;
				return false;
			}

			int					index;
			StructuredStorageHelper sdoDoc = new StructuredStorageHelper();

			//---------------------------
			// gets the property list
			//---------------------------
			// go to bat sector low
			inStream.Seek(0x2C, SeekOrigin.Begin);
			uint                batSec = bReader.ReadUInt32();

			// get first sector of properties
			inStream.Seek(0x30, SeekOrigin.Begin);
			int                 propStart = bReader.ReadInt32();


			// get first secID from extra bat sectors
			inStream.Seek(0x44, SeekOrigin.Begin);
			int                 extraBAT = bReader.ReadInt32();

			// see if there are extra bat sectors
			inStream.Seek(0x48, SeekOrigin.Begin);
			int                 numExBAT = bReader.ReadInt32();

			// go to sbat start
			inStream.Seek(0x3C, SeekOrigin.Begin);
			int                 sbatStart = bReader.ReadInt32();
			
			// number of sbats
			inStream.Seek(0x40, SeekOrigin.Begin);
			int                 num_sbats = bReader.ReadInt32();

			// every sector counted by the header has to lie inside the stream
			long                fileSectors = inStream.Length / 0x200;
			// These counts size batArray and smallBlocks below. Bounding them by the file's sector
			// count stops a corrupt header from forcing huge allocations.
			if (batSec > fileSectors || numExBAT < 0 || numExBAT > fileSectors || num_sbats < 0 || num_sbats > fileSectors)
			{
				outStream = null;
				return false;
			}

			// get the extra BAT locations if applicable
			inStream.Seek(0x4C, SeekOrigin.Begin);
			int[]               batArray = new int[batSec];
			// The header holds at most 0x6D (109) table sector IDs, starting at 0x4C. Since 0x4C +
			// 109 * 4 = 0x200, they fill the header exactly, and any more live in extra sectors.
			int					maxSize = (int)Math.Min(batSec,0x6D);
			for (index = 0; index < maxSize; index++)
			{
				batArray[index] = bReader.ReadInt32();
			}

			// get any extra bat stuff
			int                 sectorCount;
			int                 secID;
			if ( numExBAT > 0 )
			{
				if (!SeekSector(inStream, extraBAT))
				{
					outStream = null;
					return false;
				}
				for (sectorCount = 0; sectorCount < numExBAT; sectorCount++)
				{
					if ( sectorCount > 0 )
					{
						// This steps back over the last int read, which is the link to the next
						// extra sector, and seeks there. The reads that follow overwrite that slot
						// with real entries. The index == 0 test keeps the index from reaching -1.
						if (index == 0 || !SeekSector(inStream, batArray[--index]))
						{
							outStream = null;
							return false;
						}
					}
					maxSize = (int)Math.Min(batSec,maxSize + 0x80);
					for (; index < maxSize ; index++ )
					{
						batArray[index] = bReader.ReadInt32();
					}
					// Each extra sector carries 127 table sector IDs plus one link, so the slot
					// holding the link is not counted as filled.
					maxSize--;
				}
			}

			// we now have first secID of the bat stored in batArray[0] bytes
			int[]               completeBAT = new int[(batSec * 0x200)/4];
			int					batPtr = 0;

			// loop reading property storages into complete bat
			for (sectorCount = 0; sectorCount < batSec; sectorCount++)
			{
				// get each 0x200 length sector in bat
				if (!SeekSector(inStream, batArray[sectorCount]))
				{
					outStream = null;
					return false;
				}
				for (index = 0; index < (0x200 / 4); index++)
				{
					// this is an INT sized read
					completeBAT[batPtr++] = bReader.ReadInt32();
				}
			}

			// reads the property entries
			// go to first property sector location
			ArrayList           fullProperties = new ArrayList();
			int                 propID = propStart;

			// -2 ends a chain. Each directory sector holds four 0x80-byte entries.
			while (propID != -2 )
			{
				// Visits are capped at one per table entry, so a cyclic chain ends in failure
				// instead of looping forever.
				if (propID < 0 || propID >= completeBAT.Length || fullProperties.Count / 4 >= completeBAT.Length || !SeekSector(inStream, propID))
				{
					outStream = null;
					return false;
				}
				for (index = 0; index < 4; index++ )
				{
					byte[]		propertyEntry = bReader.ReadBytes(0x80);
					fullProperties.Add(propertyEntry);
				}
				propID = completeBAT[propID];
			}

			// get the Excel Workbook property/stream 
			int                 workbookProperty = sdoDoc.FindExcelWorkbookProperty(0, 0, fullProperties);
			if (workbookProperty == -1 )
			{
				outStream = null;
				return false;
			}
			MemoryStream               tempStream = new MemoryStream((byte[])fullProperties[workbookProperty]);
			BinaryReader               workbookTmpReader = new BinaryReader(tempStream);
			// In each 0x80-byte entry, offset 0x74 holds the start sector and offset 0x78 holds
			// the stream size.
			tempStream.Seek(0x74, System.IO.SeekOrigin.Begin);
			workbookIndex = workbookTmpReader.ReadInt32();
			workbookLength = workbookTmpReader.ReadInt32();
			workbookTmpReader.Close();

			// This rejects sizes larger than the file, and it also caps the allocation of
			// workbookArray.
			if (workbookLength < 0 || workbookLength > inStream.Length)
			{
				outStream = null;
				return false;
			}

			// Seems that a workbook stream with length 0 requires use the reference
			// of root entry
			if (workbookIndex == 0)
			{
				// The root entry's start sector is used below as the first data sector when the
				// workbook starts at index 0.
				int rootEntryProperty = sdoDoc.FindRootEntryProperty(0, 0, fullProperties);
				if (rootEntryProperty == -1)
				{
					outStream = null;
					return false;
				}
				tempStream = new MemoryStream((byte[])fullProperties[rootEntryProperty]);
				workbookTmpReader = new BinaryReader(tempStream);
				tempStream.Seek(0x74, System.IO.SeekOrigin.Begin);
				propsIndex = workbookTmpReader.ReadInt32();
				workbookTmpReader.Close();
			}

			// We've got stream.
			byte[]      workbookArray = new byte[workbookLength];
			int         copyPos = 0;

			// Read from smaller 0x40 structures
			if (sbatStart != -2 && workbookLength < 0x1000)
			{
				// Prepare buffer blocks.
				byte[]  smallBlocks = new byte[num_sbats * 0x200];

				// Process each block
				propID = sbatStart;
				while (propID != -2 )
				{
					// The copyPos bound stops the chain after num_sbats sectors, so a cyclic chain
					// cannot overrun smallBlocks.
					if (copyPos >= smallBlocks.Length || propID < 0 || propID >= completeBAT.Length || !SeekSector(inStream, propID))
					{
						outStream = null;
						return false;
					}
					byte[]      tmpArray = bReader.ReadBytes(0x200);
					System.Array.Copy(tmpArray,0,smallBlocks,copyPos,0x200);
					copyPos += 0x200;
					propID = completeBAT[propID];
				}

				// secBATSpan is the number of sectors that an sbat spans
				int	            secBATSpan = (num_sbats * 0x200) / 4;
				int[]           secBATID = new int[secBATSpan];
				// Countinue with the loop
				tempStream = new MemoryStream(smallBlocks);
				BinaryReader    secBATReader = new BinaryReader(tempStream);
				// Process each block
				for (index = 0; index < secBATSpan; index++)
				{
					secBATID[index] = secBATReader.ReadInt32();
				}
				secBATReader.Close();

				int	 smallBlockID = workbookIndex;
				// secMarker SID (secID Counter)
				int secMarker = workbookIndex;
				// See the OOP Storage Files structure
				int sectorsTillData = (workbookIndex + 1) * 0x200;
				// See above
				if ( workbookIndex == 0 )
				{
					sectorsTillData = (propsIndex + 1) * 0x200;
				}

				int secMarkCounter = 0;
				int smallBlocksRead = 0;
				copyPos = 0;
				while (smallBlockID != -2 )
				{
					// The count of blocks read caps the walk at secBATSpan steps, so a cyclic
					// chain fails instead of looping.
					if (smallBlockID < 0 || smallBlockID >= secBATSpan || smallBlocksRead++ >= secBATSpan)
					{
						outStream = null;
						return false;
					}
					// Blocks are read one after another from the current base: eight blocks of
					// 0x40 bytes fill one 0x200-byte sector.
					int pos = sectorsTillData + secMarkCounter++ * 0x40;
					if (pos < 0 || pos + 0x40L > inStream.Length)
					{
						outStream = null;
						return false;
					}
					inStream.Seek(pos, SeekOrigin.Begin);
					byte[] smallBlockTmp = bReader.ReadBytes(0x40);
					// The last block may be partial, so only the bytes still missing from
					// workbookLength are copied.
					if (copyPos < workbookLength)
					{
						System.Array.Copy(smallBlockTmp,0,workbookArray,copyPos,Math.Min(0x40,workbookLength - copyPos));
					}
					copyPos+=0x40;
					// After every eight blocks, the base moves to the sector reached by following
					// secBATID from secMarker.
					if ((copyPos % 0x200) == 0)
					{
						if (secMarker < 0 || secMarker >= secBATSpan)
						{
							outStream = null;
							return false;
						}
						secMarker = secBATID[secMarker];
						sectorsTillData = (secMarker + 1) * 0x200;
						secMarkCounter=0;
					}
					smallBlockID = secBATID[smallBlockID];
				}

			}
			else
			{
				/** Read from 0x200 (512) bytes structures **/
				try
				{
					propID = workbookIndex;
					int sectorsRead = 0;
					while ( propID != -2 )
					{
						// A chain longer than the whole table must be cyclic.
						if (sectorsRead++ >= completeBAT.Length)
						{
							bReader.Close();
							outStream = null;
							return false;
						}
						inStream.Seek(0x200 + propID * 0x200, SeekOrigin.Begin);
						byte[] tmpArray = bReader.ReadBytes(0x200);
						if (copyPos < workbookLength)
						{
							System.Array.Copy(tmpArray,0,workbookArray,copyPos,Math.Min(0x200,workbookLength - copyPos));
						}
						copyPos+=512;
						propID = completeBAT[propID];
					}
				}
				catch
				{
					bReader.Close();
					outStream = null;
					return false;
				}
			}

			// We've done the read and have the workbook stream into the workbookArray
			outStream = new MemoryStream(workbookArray);
			return true;
		}

		/// <summary>
		/// This function writes data to a stream.
		/// </summary>
		/// <param name="streamName">For creating a workbook stream object.</param>
		/// <param name="biffStream">A biff stream for reading.</param>
		/// <param name="outStream">A stream for writing.</param>
		/// <returns>true if save data in a stream successfully. Otherwise, false.</returns>
		public static bool StgStreamWrite(string streamName, Stream biffStream, Stream outStream)
		{
			// The whole container is built in memory and copied to outStream only at the end.
			MemoryStream storage = new MemoryStream();
			BinaryWriter bWriter = new BinaryWriter(storage);
			int secIDmarker = 0;

			ArrayList sectorChain = new ArrayList();

			storage.SetLength(0);
			// The stream is padded to at least 0x1000 bytes so it is always stored in regular
			// sectors and never in small blocks. biffStream must therefore be writable and
			// seekable.
			biffStream.SetLength(System.Math.Max(biffStream.Length,0x1000));

			// This rounds up: 0x1000 bytes gives 8 sectors, and 0x1001 gives 9.
			int streamSIDS = (int)biffStream.Length/0x200;
			if ( (biffStream.Length % 0x200) > 0 ) { streamSIDS++; }

			// This is the one sector holding the directory entries.
			int tmpFatReqSIDS = 1;
			int satSectors = ((streamSIDS + tmpFatReqSIDS) * 4);
			int numsatsectors = satSectors/0x200;

			if ( (satSectors % 0x200) > 0 ) { numsatsectors++; }
			int numdifsectors = 0; // define and set to zero
			bool foundmatch = true;
			// The table must also list its own sectors and the extra sectors, so adding table
			// sectors can require more. For streamSIDS 8: (8 + 1) * 4 = 36 bytes needs 1 sector,
			// and (8 + 1 + 1) * 4 = 40 still needs 1, so the loop stops.
			while ( foundmatch )
			{
				int satNumSectors;
				foundmatch = false;
				satNumSectors = (streamSIDS + tmpFatReqSIDS + numsatsectors + numdifsectors) * 4;
				satNumSectors = satNumSectors/0x200;
				if ( ( (streamSIDS + tmpFatReqSIDS + numsatsectors + numdifsectors) * 4) % 0x200 > 0 )
					satNumSectors++;

				if ( satNumSectors > numsatsectors )
				{
					numsatsectors = satNumSectors;
					foundmatch = true;
				}
				else
				{
					// Beyond 109 table sectors, the remaining IDs have to go into extra sectors.
					if ( numsatsectors > 0x6d )
					{
						int difNumSectors = (numsatsectors - 0x6D)*4;
						satNumSectors = difNumSectors/0x200;
						int rem = (difNumSectors%0x200);
						if ( rem > 0 )
							satNumSectors++;

						if ( rem + (4 * satNumSectors) > 0x200 )
							satNumSectors++;

						if ( satNumSectors > numdifsectors )
						{
							numdifsectors = satNumSectors;
							foundmatch = true;
						}
					}
				}
			}

			// Build an array of SAT sector numbers
			ArrayList satSectorArray = new ArrayList();
			int tmpIndex;
			// Sector layout: extra sectors first, then table sectors, then the directory, then the
			// data.
			for (tmpIndex = 0; tmpIndex < numsatsectors; tmpIndex++) 
				satSectorArray.Add(tmpIndex + numdifsectors);

			// Build an ArrayList of DIF sector numbers
			int difSectorArrayPtr = 0;
			if ( numdifsectors > 0 )
			{
				// Extra sectors are chained 0 -> 1 -> ... and the last one ends with -2.
				for (difSectorArrayPtr = 0; difSectorArrayPtr < (numdifsectors-1);difSectorArrayPtr++ ) {
					sectorChain.Add(difSectorArrayPtr + 1);
				}
				sectorChain.Add(-2);
				difSectorArrayPtr++;
			}
			for (; difSectorArrayPtr < (numdifsectors + numsatsectors);difSectorArrayPtr++) {
				// -3 marks sectors that hold the table itself.
				sectorChain.Add(-3); // SAT sector
			}

			// The directory is a single-sector chain.
			sectorChain.Add(-2);

			// the rest of the streams secID for idStartSector
			for (tmpIndex = 1;tmpIndex < streamSIDS;tmpIndex++ ) {
				// Each data sector points to the next one, and the final entry is -2.
				sectorChain.Add(tmpIndex + numdifsectors + numsatsectors + 1);
			}
			sectorChain.Add(-2);

			// this section writes the primary header
			bWriter.Write(0xe11ab1a1e011cfd0L);		// 0x00 : ole 2.0 identifier
			bWriter.Write(0);					// 0x08 : clsid
			bWriter.Write(0);					// 0x0C : clsid
			storage.Seek(0x14, SeekOrigin.Begin);
			bWriter.Write(0);					// 0x14 : clsid
			bWriter.Write((short)0x3e);				// 0x18 : version (Microsoft-speak for significant
													// change in data types)
			bWriter.Write((short)0x3);				// 0x1A : dll version
			// 0x1C : byteorder (ff - little endian)
			bWriter.Write((short)-2);
			// 0x1E : Sector bitshift(512b sectors)
			bWriter.Write((short)9);
			// 0x20 : Mini sector bitshift(64b sectors)
			bWriter.Write(6);
			bWriter.Write(0);					// 0x24 : unused
			bWriter.Write(0);					// 0x28 : unused
			bWriter.Write(numsatsectors);			// 0x2c : SAT sectors (count)
			// The directory sector comes directly after the extra and table sectors.
			bWriter.Write(numdifsectors + numsatsectors); // 0x30 : idStartSector (doc prop sID)
			bWriter.Write(0);						// 0x34 : unknown
			bWriter.Write(0x1000);					// 0x38 : small stream size
			// No small blocks are written, which is consistent with the 0x1000 padding above.
			bWriter.Write(-2);				// 0x3c : SBAT Start (none)
			bWriter.Write(0);						// 0x40 : SBAT length (count)

			// Do we have anymore DIFSectors - if so, use idExtraStartSector (first DIF sID
			if ( numdifsectors > 0 )
			{
				// 0x44 : idExtraSector: sID of first DIF sector
				bWriter.Write(0);
				// 0x48 : DIF sectors (count)
				bWriter.Write(numdifsectors);
			} 
			else
			{
				bWriter.Write(-2);
				bWriter.Write(0);
			}

			// write the rootEntry property
			Byte[] rootEntry = new Byte[0x80];
			MemoryStream rootentrystream = new MemoryStream(rootEntry);
			BinaryWriter rootBinWriter = new BinaryWriter(rootentrystream);
			// "Root Entry" is 10 UTF-16 characters, so 20 bytes plus a 2-byte terminator gives the
			// 0x16 written below.
			rootBinWriter.Write(System.Text.Encoding.Unicode.GetBytes("Root Entry"));

			rootentrystream.Seek(0x40, SeekOrigin.Begin);
			rootBinWriter.Write((short)0x16); // 64 bytes cbuf w null
			// Type 5 marks the root, and the child link points to entry 1, the workbook.
			rootBinWriter.Write((byte)0x05);
			rootBinWriter.Write((byte)0x00);
			rootBinWriter.Write(-1); // propleft
			rootBinWriter.Write(-1); // propright
			rootBinWriter.Write(1);  // propdir

			rootentrystream.Seek(0x64, SeekOrigin.Begin);
			rootBinWriter.Write(0x00);
			rootBinWriter.Write(0x00);
			rootBinWriter.Write(0x00);
			rootBinWriter.Write(0x00);
			rootBinWriter.Write(-2); // secid of start
			rootBinWriter.Write(0x00); // rootentry size

			// write the workbook property
			Byte[] workbookEntry = new byte[0x80];
			MemoryStream workbookentrystream = new MemoryStream(workbookEntry);
			BinaryWriter workbookBinWriter = new BinaryWriter(workbookentrystream);
			workbookBinWriter.Write(System.Text.Encoding.Unicode.GetBytes(streamName));

			workbookentrystream.Seek(0x40, SeekOrigin.Begin);
			// The size is fixed at 0x12 whatever streamName is. That equals 8 characters plus the
			// terminator.
			workbookBinWriter.Write((short)0x12); // 64 bytes cbuf w/ null
			// Type 2 is what IsWorkbook requires at offset 0x42.
			workbookBinWriter.Write((byte)0x02);
			workbookBinWriter.Write((byte)0x01);
			workbookBinWriter.Write(-1); // propleft not set
			workbookBinWriter.Write(-1); // propright not set
			workbookBinWriter.Write(-1); // propdir not set

			workbookentrystream.Seek(0x64, SeekOrigin.Begin);
			workbookBinWriter.Write(0x00);
			workbookBinWriter.Write(0x00);
			workbookBinWriter.Write(0x00);
			workbookBinWriter.Write(0x00);
			// Data starts in the sector right after the directory.
			workbookBinWriter.Write(numdifsectors + numsatsectors + 1); // secid of start
			// This size includes the padding up to 0x1000.
			workbookBinWriter.Write((int)biffStream.Length); // workbook size

			// write the propclean
			Byte[] propEntry = new Byte[0x80];
			MemoryStream propentrystream = new MemoryStream(propEntry);
			BinaryWriter propBinWriter = new BinaryWriter(propentrystream);
			// In the unused entries, only the left, right and child links are set, each to -1.
			propentrystream.Seek(0x44, SeekOrigin.Begin);

			propBinWriter.Write(-1);
			propBinWriter.Write(-1);
			propBinWriter.Write(-1);

			int headerRestCount = 0;

			// satSectorArray
			for(tmpIndex = 0;tmpIndex < numsatsectors;tmpIndex++ ) 
			{
				// After the 109 header slots, every 128th slot receives the link to the next extra
				// sector. tmpIndex-- retries the same table ID in the following slot.
				if(((tmpIndex-108+headerRestCount)>0) && (((tmpIndex-108+headerRestCount) % 0x80) == 0)) 
				{
					bWriter.Write(headerRestCount = headerRestCount + 1);
					tmpIndex--;
				} 
				else
					bWriter.Write((int)satSectorArray[tmpIndex]);
			}
			int lastBorderRest = 0;
			
			if ( numdifsectors > 0 )
			{
				// This is the fill position within the last extra sector. Without extra sectors it
				// is the header bytes written so far, and the rest up to 0x200 is filled with -1.
				lastBorderRest = (satSectorArray.Count -109 + headerRestCount) * 4 % 0x200;
			} 
			else
			{
				lastBorderRest = (int)storage.Length;
			}

			if ( lastBorderRest > 0 )
			{
				for(tmpIndex = lastBorderRest; tmpIndex < 0x200;tmpIndex+=4) 
					bWriter.Write(-1);
			}

			// write the sectorchain (0x03, 0x04, 0x05....)
			secIDmarker = 1 + numdifsectors;
			foreach(int item in sectorChain) bWriter.Write(item);

			// check if the end of the sector is reached if no, fill it with fill bytes
			lastBorderRest = sectorChain.Count * 4 % 0x200;

			// The table is padded with -1 up to the sector boundary.
			if ( lastBorderRest > 0 )
			{
				for(tmpIndex= lastBorderRest;tmpIndex < 0x200;tmpIndex+=4) bWriter.Write(-1);
			}

			// write the workbook properties
			secIDmarker += numsatsectors;

			// write the root and workbook stream
			bWriter.Write(rootEntry);
			rootBinWriter.Close();
			bWriter.Write(workbookEntry);
			workbookBinWriter.Close();
			// The two empty entries bring the directory to 4 * 0x80 = 0x200 bytes, one full
			// sector.
			bWriter.Write(propEntry);
			bWriter.Write(propEntry);
			propBinWriter.Close();

			// write the stream
			secIDmarker ++;
			// biffStream must be a MemoryStream. GetBuffer can be longer than Length, so Length
			// limits the write.
			bWriter.Write(((MemoryStream) biffStream).GetBuffer(), 0, (int)(biffStream.Length));
			secIDmarker += streamSIDS;

			// write to outStream
			storage.Seek(0, System.IO.SeekOrigin.Begin);
			outStream.Write(storage.ToArray(),0,(int)storage.Length);
			bWriter.Close();
			return true;
		}

		///<summary>overloaded function-- just opens stream when fileName is passed</summary>
		///<param name="fileName">filename or path of the structured storage file</param>
		///<param name="stream">receives the workbook stream read from the file</param>
		///<returns>returns a bool of success</returns>
		public static bool StgOpenStorage(string fileName, out Stream stream)
		{
			// Read the file.
			FileStream bLoad = File.Open(fileName, FileMode.Open, FileAccess.Read);
			// Get a stream struct.
			bool result = StructuredStorage.StgStreamRead(bLoad, out stream);
			// Close the input stream.
			bLoad.Close();
			return result;
		}

		///<summary>overloaded function-- takes a memory stream and places it into a structured storage file</summary>
		///<param name="fileName">path of file to create or overwrite</param>
		///<param name="stream">BIFF stream to place in the container</param>
		///<param name="streamName">name of the workbook stream in the container</param>
		///<returns>returns a bool of success</returns>
		public static bool StgCreateDocfile(string fileName, string streamName, Stream stream)
		{
			// Create a file.
			FileStream bCreate = File.Create (fileName);

			// Save as a structural storage stream.
			bool bRc = StructuredStorage.StgStreamWrite(streamName, stream, bCreate);

			// Close a stream.
			bCreate.Close ();
			// File.Create overwrites any existing file.
			return bRc;
		}

		///<summary>overloaded it does nothing</summary>
		public static void ReleaseStgMedium(int type, int stgMedium)
		{
		}
		#endregion
    }
}
