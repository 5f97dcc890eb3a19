/*
 * Wraps an Office Open XML package in a password-protected compound file and takes it back out
 * again. To decrypt, the code loads a CompoundFile, pulls out the EncryptionInfo and
 * EncryptedPackage streams, and parses the info with an EncryptionProcessor. It then takes either
 * the standard key path or the rc4EncKey/BIFF path to produce the plain package. To encrypt, an
 * EncryptionProcessor builds the info and package streams, and CompoundFileWriter lays them out in
 * this order: header, FAT tables, a twelve-entry directory, a mini stream of small fixed records,
 * and then the package sectors. The start and size values in the directory builders index the
 * blocks that BuildFatStream lays out, so both must change together.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// Hidden from editor IntelliSense; every entry point is static, so no instance is ever
    /// created.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class XlsxEncryptionHelper
    {
        #region internal

        /// <summary>
        /// Writes a compound file with 512-byte sectors and 64-byte mini sectors; all members are
        /// static and share state only through parameters and the sbat list.
        /// </summary>
        internal class CompoundFileWriter
        {
            #region WriteCompoundFile

            /// <summary>
            /// data1 becomes EncryptionInfo inside the mini stream and must be a MemoryStream of at
            /// most 256 bytes; data2 becomes EncryptedPackage in regular sectors, must be a
            /// MemoryStream, and is grown in place. The sectors follow the header in this order:
            /// DIFAT, FAT, mini FAT, directory, mini stream, package. It returns true whenever it
            /// finishes, and failures surface as exceptions.
            /// </summary>
            public static bool WriteCompoundFile(Stream data1, Stream data2, Stream outStream)
            {
                // The whole file is built in this buffer and copied to outStream only at the end,
                // so outStream gets nothing if a step throws.
                MemoryStream memoryStream = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(memoryStream);

                int i;
                // These are fixed sector counts: 3 directory sectors (12 entries of 128 bytes =
                // 1536), 2 root mini stream sectors (the 1024 bytes BuildFatStream produces) and 1
                // mini FAT sector (128 entries).
                const int branch_count = 3;
                const int root_count = 2;
                const int xbat_count = 1;
                // bats holds the header's 109 FAT-sector slots plus any DIFAT sectors, bbat is the
                // FAT itself, and sbat is the mini FAT that BuildFatStream fills.
                List<int> bats = new List<int>();
                List<int> bbat = new List<int>();
                List<int> sbat = new List<int>();

                memoryStream.SetLength(0);
                // The package is padded with zeros to at least 0x1000 bytes, the same value
                // written as the cutoff at offset 56, so EncryptedPackage is large enough to live
                // in regular sectors rather than the mini stream.
                data2.SetLength(Math.Max(data2.Length, 0x1000));
                // The length is taken after padding, so the size recorded for EncryptedPackage
                // includes the zero tail.
                int data2Len = (int)data2.Length;
                // Calc num blocks in Data
                int num_blocks = (int)(data2.Length / 512);
                int bbat_rem = (data2.Length % 512) > 0 ? 1 : 0;
                if (bbat_rem > 0)
                    num_blocks++;
                int block_count = branch_count + root_count + xbat_count;
                // This is a first estimate, with one 4-byte FAT entry per sector and 128 entries
                // per FAT sector; for 4096 bytes, (8 + 6) * 4 = 56 bytes, which is 1 FAT sector.
                int bat_size = (num_blocks + block_count) * 4;
                int bat_blocks = bat_size / 512;
                int remains = bat_size % 512;
                if (remains > 0)
                    ++bat_blocks;

                int xbat_count2 = 0;
                bool recalculate_bats = true;
                int remain1, tail1;
                // The FAT must also describe its own sectors and any DIFAT sectors, so adding
                // either can require more FAT; the loop repeats until neither count grows. For
                // 4096 bytes, (8 + 6 + 1 + 0) * 4 = 60 still fits one sector, so it stops after
                // one pass.
                while (recalculate_bats)
                {
                    int xbat_count1 = 0;
                    recalculate_bats = false;
                    bat_size = (num_blocks + block_count + bat_blocks + xbat_count2) * 4;
                    xbat_count1 = bat_size / 512;
                    if (bat_size % 512 > 0)
                        xbat_count1++;

                    // Needing more FAT sectors than assumed changes bat_size again, so the pass is
                    // repeated.
                    if (xbat_count1 > bat_blocks)
                    {
                        bat_blocks = xbat_count1;
                        recalculate_bats = true;
                    }
                    // Is there room for bat_blocks in Header (109 BAT indexes there)
                    else if (bat_blocks > 109)
                    {
                        // remain1 is the bytes needed for indexes past the header. For example,
                        // with bat_blocks = 110: remain1 = 4, xbat_count1 = 0, tail1 = 4, which
                        // rounds up to 1; then 4 + 4 does not exceed 512, so one DIFAT sector is
                        // enough.
                        remain1 = (bat_blocks - 109) * 4;
                        xbat_count1 = remain1 / 512;
                        //Remains of last XBAT sector
                        tail1 = remain1 % 512;
                        if (tail1 > 0)
                        {
                            xbat_count1 = xbat_count1 + 1;
                        }
                        //Is there room for XBAT links on last XBAT sector?
                        if (tail1 == 0 || tail1 + 4 * xbat_count1 > 512)
                        {
                            xbat_count1 = xbat_count1 + 1;
                        }
                        // More DIFAT sectors feed back into bat_size, so the outer loop must run
                        // again.
                        if (xbat_count1 > xbat_count2)
                        {
                            xbat_count2 = xbat_count1;
                            recalculate_bats = true;
                        }
                    }
                }
                if (xbat_count2 > 0)
                {
                    // entries in 128 blocks in XBAT
                    int num_bat_per_xbat = xbat_count2 * 128 + 109;
                    int j = 0;

                    int k = 0;
                    for (i = 0; i < num_bat_per_xbat; i++)
                    {
                        // Is it the time to put link to next XBAT in's
                        // queue? We reserve last entry of each XBAT sector for this
                        int pos = i - 109;
                        // Is it the time to enter p of XBAT
                        if (pos >= 0 && pos % 128 == 127)
                        {
                            j++;
                            bats.Add(j < xbat_count2 ? j : -2);
                        }
                        else if (k < bat_blocks)
                        {
                            // FAT sectors sit right after the DIFAT sectors, so their indexes are
                            // shifted by xbat_count2; slots left over become -1.
                            bats.Add(k + xbat_count2); // enter actual bat index value
                            k++;
                        }
                        else
                        {
                            bats.Add(-1);
                        }
                    }

                }
                else
                {
                    // only Header BAT needed
                    for (i = 0; i < 109; i++)
                    {
                        if (i < bat_blocks)
                        {
                            bats.Add(i);
                        }
                        else
                        {
                            bats.Add(-1);
                        }
                    }
                }
                // bbat_start tracks the first sector of the next chain as the FAT is built; at the
                // end it is the first sector of data2.
                int bbat_start = 0;
                // Chains are recorded in file order: DIFAT sectors are marked -4, FAT sectors -3,
                // and every other chain points each sector to the next and ends with -2.
                if (bat_blocks > 0)
                {
                    // write bat_block indexes which belong actually to BAT
                    for (i = 1; i <= xbat_count2; i++)
                    {
                        bbat.Add(-4);    // xbat markers
                    }
                    bbat_start = xbat_count2;
                    for (i = 1; i <= bat_blocks; i++)
                    {
                        bbat.Add(-3);    // bat markers
                    }
                    bbat_start = bbat_start + bat_blocks;

                    // mini FAT sectors
                    for (i = 1; i < xbat_count; i++)
                    {
                        bbat.Add(i);
                    }
                    bbat.Add(-2);
                    bbat_start = bbat_start + xbat_count;

                    // directory sectors
                    for (i = 1; i < branch_count; i++)
                    {
                        bbat.Add(i + bbat_start);
                    }
                    bbat.Add(-2);
                    bbat_start = bbat_start + branch_count;

                    // mini stream sectors of the root entry
                    for (i = 1; i < root_count; i++)
                    {
                        bbat.Add(i + bbat_start);
                    }
                    bbat.Add(-2);
                    bbat_start = bbat_start + root_count;


                    // Each data sector links to the next; bbat_start now holds the package's first
                    // sector, which is passed on as the EncryptedPackage start.
                    for (i = 1; i < num_blocks; i++)
                    {
                        bbat.Add(i + bbat_start);    // block indexes
                    }
                    bbat.Add(-2);
                }

                // The header begins with a fixed eight-byte signature and a zeroed class id;
                // seeking to 20 leaves bytes 16 to 19 at zero, because MemoryStream zero-fills
                // skipped bytes.
                bw.Write(0xE11AB1A1E011CFD0);
                bw.Write((long)0);
                memoryStream.Seek(20, SeekOrigin.Begin);
                // pack the the doc header
                bw.Write(0);
                bw.Write((ushort)0x3e);
                bw.Write((ushort)0x3);
                bw.Write((ushort)0xFFFE);
                bw.Write((ushort)0x9);
                bw.Write(0x06);
                bw.Write(0);
                bw.Write(0);
                // This is the number of FAT sectors.
                bw.Write(bat_blocks);
                // The first directory sector follows the DIFAT, FAT and mini FAT sectors; for
                // example, 0 + 1 + 1 = 2.
                bw.Write(xbat_count2 + bat_blocks + xbat_count);
                bw.Write(0);
                bw.Write(0x1000);


                // The first mini FAT sector sits right after the DIFAT and FAT sectors, and the
                // next field is its sector count.
                bw.Write(bat_blocks + xbat_count2);
                bw.Write(xbat_count);
                // The first DIFAT sector and the DIFAT count are written here, or -2 and 0 when no
                // DIFAT is needed.
                if (xbat_count2 > 0)
                {
                    bw.Write(0);
                    bw.Write(xbat_count2);
                }
                else
                {
                    bw.Write(-2);
                    bw.Write(0);
                }

                // Write bats in header
                foreach (int j in bats)
                {
                    bw.Write(j);
                }
                // The FAT is written as bat_blocks full sectors of 128 ints, with entries past the
                // built chains set to -1 (free).
                for (int j = 0; j < bat_blocks * 128; j++)
                {
                    if (j < bbat.Count)
                    {
                        bw.Write(bbat[j]);
                    }

                    else
                    {
                        bw.Write(-1);
                    }
                }
                //Write Property Storage
                MemoryStream PpsWork = BuildFatStream(data1, sbat);
                PpsWork.Seek(0, SeekOrigin.Begin);
                foreach (int j in sbat)
                {
                    bw.Write(j);
                }

                // The directory receives the package's first sector, the root mini stream start
                // two sectors earlier, and the padded package length.
                MemoryStream bb = BuildDirectoryStream(bbat_start, bbat_start - root_count, data2Len);
                bb.Seek(0, SeekOrigin.Begin);
                // The directory, the mini stream and then data2 must be written in the same order
                // their chains were laid out in bbat; GetBuffer is limited by Length, so spare
                // capacity is not written.
                bw.Write(bb.GetBuffer(), 0, (int)bb.Length);
                bb.Close();
                bw.Write(PpsWork.GetBuffer(), 0, (int)PpsWork.Length);
                PpsWork.Close();
                // data2 is cast to MemoryStream, so any other stream type throws
                // InvalidCastException here.
                bw.Write(((MemoryStream)data2).GetBuffer(), 0, (int)data2.Length);
                memoryStream.Seek(0, SeekOrigin.Begin);
                outStream.Write(memoryStream.ToArray(), 0, (int)memoryStream.Length);
                bw.Close();
                return true;
            }

            #endregion

            #region BuildFatStream

            /// <summary>
            /// Builds the root mini stream and its mini FAT, with each block starting on a 64-byte
            /// boundary. The blocks are: 256 bytes of strPPS at mini sectors 0–3, a 128-byte name
            /// record at 4–5, a 128-byte mapping record at 6–7, a 64-byte transform reference at 8,
            /// and a 448-byte block from 9. Together they make 1024 bytes, which is root_count
            /// sectors. These mini sector numbers are the start values the directory builders
            /// hard-code.
            /// </summary>
            internal static MemoryStream BuildFatStream(Stream strPPS, List<int> sbat)
            {
                MemoryStream memoryStream = new MemoryStream();
                int i = 1;
                int shortidx = 0;
                byte[] temparry = new byte[256];

                // strPPS must be a MemoryStream no longer than 256 bytes, otherwise Array.Copy
                // throws; null leaves 256 zero bytes.
                if (strPPS != null)
                {
                    strPPS.Seek(0, SeekOrigin.Begin);
                    Array.Copy(((MemoryStream)strPPS).GetBuffer(), temparry, (int)strPPS.Length);
                }

                memoryStream.Write(temparry, 0, temparry.Length);
                // 256 / 64 = 4 mini sectors, so this chain is 1, 2, 3, -2.
                int numsbat1 = temparry.Length / 64;
                if (temparry.Length % 64 > 0)
                    numsbat1++;
                i = 1;
                for (; i < numsbat1; i++)
                {
                    sbat.Add(i);
                }
                sbat.Add(-2);
                // shortidx is the first mini sector of the next block; it is 4 here.
                shortidx += numsbat1;
                // The 76-byte name record is zero-padded to 128 bytes, two mini sectors, so its
                // chain is 5, -2 at entries 4 and 5.
                byte[] temp = new byte[128];
                byte[] p = BuildDataSpaceNameRecord();
                Array.Copy(p, 0, temp, 0, p.Length);
                memoryStream.Write(temp, 0, temp.Length);
                int numsbat2 = temp.Length / 64;
                if (temp.Length % 64 > 0)
                    numsbat2++;
                i = 1;
                for (; i < numsbat2; i++)
                {
                    sbat.Add(i + shortidx);
                }
                sbat.Add(-2);
                shortidx += numsbat2;
                // The 112-byte mapping record is padded to 128 bytes, mini sectors 6 and 7.
                byte[] temp1 = new byte[128];

                byte[] p1 = BuildDataSpaceMappingRecord();
                Array.Copy(p1, 0, temp1, 0, p1.Length);
                memoryStream.Write(temp1, 0, temp1.Length);
                int numsbat3 = temp1.Length / 64;
                if (temp1.Length % 64 > 0)
                    numsbat3++;

                i = 1;
                for (; i < numsbat3; i++)
                {
                    sbat.Add(i + shortidx);
                }
                sbat.Add(-2);
                shortidx += numsbat3;

                // The transform reference record is exactly 64 bytes, so its one-sector chain is
                // just -2 at entry 8.
                byte[] pphdr = BuildTransformReferenceRecord();
                memoryStream.Write(pphdr, 0, pphdr.Length);
                int numsbat4 = pphdr.Length / 64;
                if (pphdr.Length % 64 > 0)
                    numsbat4++;


                i = 1;

                for (; i < numsbat4; i++)
                {
                    sbat.Add(i + shortidx);
                }
                sbat.Add(-2);
                shortidx += numsbat4;

                // The chain length comes from the record's length, not from the 448-byte block:
                // the 213-byte record needs 4 mini sectors, so entries 9 to 12 become 10, 11, 12,
                // -2.
                byte[] pphi = new byte[448];
                byte[] ptppi = BuildEncryptionTransformRecord();
                Array.Copy(ptppi, pphi, ptppi.Length);
                memoryStream.Write(pphi, 0, pphi.Length);
                int numsbat5 = ptppi.Length / 64;
                if (ptppi.Length % 64 > 0)
                    numsbat5++;
                i = 1;
                for (; i < numsbat5; i++)
                {
                    sbat.Add(i + shortidx);
                }
                sbat.Add(-2);
                // The mini FAT is padded with -1 to 128 entries so it fills the one sector the
                // header announces; 13 entries are live.
                if (sbat.Count < 128)
                {
                    i = sbat.Count;
                    for (; i < 128; i++)
                    {
                        sbat.Add(-1);
                    }
                }

                memoryStream.Seek(0, SeekOrigin.Begin);
                return memoryStream;
            }

            #endregion

            #region BuildDirectoryStream

            /// <summary>
            /// Builds twelve 128-byte entries, 1536 bytes or three sectors. An entry's position is
            /// the id used in sibling and child links: root to 1; EncryptionInfo left 3, right 2;
            /// DataSpaces child 5; DataSpaceMap siblings 4 and 6; DataSpaceInfo right 8, child 7;
            /// TransformInfo child 9; StrongEncryptionTransform child 10. Reordering the entries
            /// breaks these links.
            /// </summary>
            internal static MemoryStream BuildDirectoryStream(int start, int start1, int len)
            {
                // A negative length is clamped to 0 before it is written as the EncryptedPackage
                // size.
                if (len < 0)
                    len = 0;
                MemoryStream memoryStream = new MemoryStream();
                byte[] dir0 = BuildRootEntry(start1);
                memoryStream.Write(dir0, 0, dir0.Length);
                byte[] dir1 = BuildEncryptionInfoEntry();
                memoryStream.Write(dir1, 0, dir1.Length);
                byte[] dir2 = BuildEncryptedPackageEntry(start, len);
                memoryStream.Write(dir2, 0, dir2.Length);
                byte[] dir3 = BuildDataSpacesEntry();
                memoryStream.Write(dir3, 0, dir3.Length);
                byte[] dir4 = BuildVersionEntry();
                memoryStream.Write(dir4, 0, dir4.Length);
                byte[] dir5 = BuildDataSpaceMapEntry();
                memoryStream.Write(dir5, 0, dir5.Length);
                byte[] dir6 = BuildDataSpaceInfoEntry();
                memoryStream.Write(dir6, 0, dir6.Length);
                byte[] dir7 = BuildStrongEncryptionDataSpaceEntry();
                memoryStream.Write(dir7, 0, dir7.Length);
                byte[] dir8 = BuildTransformInfoEntry();
                memoryStream.Write(dir8, 0, dir8.Length);
                byte[] dir9 = BuildStrongEncryptionTransformEntry();
                memoryStream.Write(dir9, 0, dir9.Length);
                byte[] dir10 = BuildPrimaryEntry();
                memoryStream.Write(dir10, 0, dir10.Length);
                byte[] dir11 = BuildEmptyEntry();
                memoryStream.Write(dir11, 0, dir11.Length);

                memoryStream.Seek(0, SeekOrigin.Begin);
                return memoryStream;
            }

            #endregion

            #region BuildRootEntry

            /// <summary>
            /// The UTF-16 name sits at 0, and its byte length including the terminator at 64 (11
            /// chars = 22). The next two chars write one byte each, because BinaryWriter's default
            /// encoding is UTF-8. Left, right and child ids come next; the four zero ints at 0x64
            /// fill offsets 100–115, then the start sector and size follow. The size 832 equals the
            /// 13 chained mini sectors (4 + 2 + 2 + 1 + 4) times 64.
            /// </summary>
            internal static byte[] BuildRootEntry(int start)
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write(Encoding.Unicode.GetBytes("Root Entry"));
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)22);
                bw.Write((char)5);
                bw.Write((char)0);
                bw.Write(-1);
                bw.Write(-1);
                bw.Write(1);
                memoryStream.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(start);
                bw.Write(832);

                return dir;
            }

            #endregion

            #region BuildEncryptionInfoEntry

            /// <summary>
            /// This entry is the root's child; its left sibling is DataSpaces (3) and its right
            /// sibling is EncryptedPackage (2). It starts at mini sector 0 with a fixed size of 248
            /// bytes, inside the 256-byte block BuildFatStream reserves for data1.
            /// </summary>
            internal static byte[] BuildEncryptionInfoEntry()
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write(Encoding.Unicode.GetBytes("EncryptionInfo"));
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)30);
                bw.Write((char)2);
                bw.Write((char)1);
                bw.Write(3);
                bw.Write(2);
                bw.Write(-1);
                memoryStream.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(248);
                return dir;
            }

            #endregion

            #region BuildEncryptedPackageEntry

            /// <summary>
            /// This is the one entry held in regular sectors, starting at the first data2 sector
            /// with the padded length; it has no siblings or children.
            /// </summary>
            internal static byte[] BuildEncryptedPackageEntry(int start, int Len)
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write(Encoding.Unicode.GetBytes("EncryptedPackage"));
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)34);
                bw.Write((char)2);
                bw.Write((char)0);
                bw.Write(-1);
                bw.Write(-1);
                bw.Write(-1);
                memoryStream.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(start);
                bw.Write(Len);
                return dir;
            }

            #endregion

            #region BuildDataSpacesEntry

            /// <summary>
            /// The name is preceded by a char with code 6, counted in the length 24 ((1 + 10 + 1) *
            /// 2). Entries with a type byte of 1 are the only ones given children; this one has
            /// child 5, and its start and size are zero.
            /// </summary>
            internal static byte[] BuildDataSpacesEntry()
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);

                bw.Write((short)6);
                bw.Write(Encoding.Unicode.GetBytes("DataSpaces"));
                bw.Seek(64, SeekOrigin.Begin);
                bw.Write((short)24);
                bw.Write((char)1);
                bw.Write((char)0);
                bw.Write(-1);
                bw.Write(-1);
                bw.Write(5);
                memoryStream.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);

                return dir;
            }

            #endregion

            #region BuildVersionEntry

            /// <summary>
            /// Starts at mini sector 4 with size 76, which is exactly the length of
            /// BuildDataSpaceNameRecord.
            /// </summary>
            internal static byte[] BuildVersionEntry()
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write(Encoding.Unicode.GetBytes("Version"));
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)16);
                bw.Write((char)2);
                bw.Write((char)1);
                bw.Write(-1);
                bw.Write(-1);
                bw.Write(-1);
                memoryStream.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(4);
                bw.Write(76);
                return dir;
            }

            #endregion

            #region BuildDataSpaceMapEntry

            /// <summary>
            /// This is the subtree's middle node, with Version (4) on the left and DataSpaceInfo
            /// (6) on the right. It starts at mini sector 6 with size 112, the length of
            /// BuildDataSpaceMappingRecord.
            /// </summary>
            internal static byte[] BuildDataSpaceMapEntry()
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write(Encoding.Unicode.GetBytes("DataSpaceMap"));
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)26);
                bw.Write((char)2);
                bw.Write((char)1);
                bw.Write(4);
                bw.Write(6);
                bw.Write(-1);
                memoryStream.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(6);
                bw.Write(112);
                return dir;
            }

            #endregion

            #region BuildDataSpaceInfoEntry

            /// <summary>
            /// Type-1 entry with child 7 and right sibling TransformInfo (8); start and size stay
            /// zero.
            /// </summary>
            internal static byte[] BuildDataSpaceInfoEntry()
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write(Encoding.Unicode.GetBytes("DataSpaceInfo"));
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)28);
                bw.Write((char)1);
                bw.Write((char)1);
                bw.Write(-1);
                bw.Write(8);
                bw.Write(7);
                bw.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);

                return dir;
            }

            #endregion

            #region BuildStrongEncryptionDataSpaceEntry

            /// <summary>
            /// Starts at mini sector 8 with size 64, the length of BuildTransformReferenceRecord.
            /// </summary>
            internal static byte[] BuildStrongEncryptionDataSpaceEntry()
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write(Encoding.Unicode.GetBytes("StrongEncryptionDataSpace"));
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)52);
                bw.Write((char)2);
                bw.Write((char)1);
                bw.Write(-1);
                bw.Write(-1);
                bw.Write(-1);
                memoryStream.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(8);
                bw.Write(64);
                return dir;
            }

            #endregion

            #region BuildTransformInfoEntry

            /// <summary>
            /// Type-1 entry whose only link is child 9, StrongEncryptionTransform.
            /// </summary>
            internal static byte[] BuildTransformInfoEntry()
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write(Encoding.Unicode.GetBytes("TransformInfo"));
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)28);
                bw.Write((char)1);
                bw.Write((char)0);
                bw.Write(-1);
                bw.Write(-1);
                bw.Write(9);
                memoryStream.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                return dir;
            }

            #endregion

            #region BuildStrongEncryptionTransformEntry

            /// <summary>
            /// Type-1 entry whose child is Primary (10).
            /// </summary>
            internal static byte[] BuildStrongEncryptionTransformEntry()
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write(Encoding.Unicode.GetBytes("StrongEncryptionTransform"));
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)52);
                bw.Write((char)1);
                bw.Write((char)1);
                bw.Write(-1);
                bw.Write(-1);
                bw.Write(10);
                memoryStream.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                return dir;
            }

            #endregion

            #region BuildPrimaryEntry

            /// <summary>
            /// Like DataSpaces, the name has a leading char with code 6, counted in length 18. It
            /// starts at mini sector 9, the 448-byte block. Closing the writer leaves the returned
            /// backing array intact.
            /// </summary>
            internal static byte[] BuildPrimaryEntry()
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write((short)6);
                bw.Write(Encoding.Unicode.GetBytes("Primary"));
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)18);
                bw.Write((char)2);
                bw.Write((char)1);
                bw.Write(-1);
                bw.Write(-1);
                bw.Write(-1);
                bw.Seek(0x64, SeekOrigin.Begin);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(0);
                bw.Write(9);
                bw.Write(208);
                memoryStream.Close();
                bw.Close();

                return dir;
            }

            #endregion

            #region BuildEmptyEntry

            /// <summary>
            /// Padding entry with name length 0 and all links -1; it fills the twelfth slot so the
            /// three directory sectors are full.
            /// </summary>
            internal static byte[] BuildEmptyEntry()
            {
                byte[] dir = new byte[128];
                MemoryStream memoryStream = new MemoryStream(dir);
                BinaryWriter bw = new BinaryWriter(memoryStream);
                memoryStream.Seek(64, SeekOrigin.Begin);
                bw.Write((short)0);
                bw.Write((short)0);
                bw.Write(-1);
                bw.Write(-1);
                bw.Write(-1);

                return dir;
            }

            #endregion

            #region BuildDataSpaceNameRecord

            /// <summary>
            /// 60 is the byte length of the 30-char UTF-16 string that follows, which has no
            /// terminator; three ints of 1 follow, making 76 bytes.
            /// </summary>
            internal static byte[] BuildDataSpaceNameRecord()
            {
                MemoryStream memoryStream = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write(60);
                bw.Write(Encoding.Unicode.GetBytes("Microsoft.Container.DataSpaces"));
                bw.Write(1);
                bw.Write(1);
                bw.Write(1);
                bw.Close();
                return memoryStream.ToArray();
            }

            #endregion

            #region BuildDataSpaceMappingRecord

            /// <summary>
            /// 104 is the byte count of the entry from its own length field through the padding: 4
            /// + 4 + 4 + 4 + 32 + 4 + 50 + 2. The values 32 and 50 are the byte lengths of the
            /// names after them, and the two trailing zero bytes round 50 up to a multiple of four.
            /// The record totals 112 bytes.
            /// </summary>
            internal static byte[] BuildDataSpaceMappingRecord()
            {
                MemoryStream memoryStream = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write((uint)(8));
                bw.Write((uint)(1));
                bw.Write((uint)(50 + 54));
                bw.Write((uint)(1));
                bw.Write((uint)0);
                bw.Write((uint)32);
                bw.Write(Encoding.Unicode.GetBytes("EncryptedPackage"));
                bw.Write((uint)(25 * 2));
                bw.Write(Encoding.Unicode.GetBytes("StrongEncryptionDataSpace"));
                bw.Write((short)(0));
                bw.Close();
                return memoryStream.ToArray();
            }

            #endregion

            #region BuildTransformReferenceRecord

            /// <summary>
            /// 50 is the byte length of the 25-char name, and the trailing two zero bytes round it
            /// to 52; the record totals 64 bytes, one mini sector.
            /// </summary>
            internal static byte[] BuildTransformReferenceRecord()
            {
                MemoryStream memoryStream = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write((uint)(8));
                bw.Write((uint)(1));
                bw.Write((uint)(25 * 2));
                bw.Write(Encoding.Unicode.GetBytes("StrongEncryptionTransform"));
                bw.Write((short)(0));
                bw.Close();
                return memoryStream.ToArray();
            }

            #endregion

            #region BuildEncryptionTransformRecord

            /// <summary>
            /// Two length-prefixed UTF-16 strings of 76 and 78 bytes come first, and the short 0
            /// pads 78 to 80; integer fields and the "AES128" text follow. The result is 213 bytes,
            /// copied into the 448-byte block at mini sector 9.
            /// </summary>
            internal static byte[] BuildEncryptionTransformRecord()
            {
                MemoryStream memoryStream = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(memoryStream);
                bw.Write((uint)(108));
                bw.Write((uint)(1));
                bw.Write((uint)(38 * 2));
                bw.Write(Encoding.Unicode.GetBytes("{FF9A3F03-56EF-4613-BDD5-5A41C1D07246}"));
                bw.Write((uint)(39 * 2));
                bw.Write(Encoding.Unicode.GetBytes("Microsoft.Container.EncryptionTransform"));
                bw.Write((short)0);
                bw.Write(1);
                bw.Write(1);
                bw.Write(1);
                bw.Write(7);
                bw.Write(Encoding.Unicode.GetBytes("AES128"));
                bw.Write((byte)(0));
                bw.Write(16);
                bw.Write(0);
                bw.Write(4);
                bw.Close();

                return memoryStream.ToArray();
            }

            #endregion
        }

        #endregion

        #region public
        //---------------------------------------------------------------------
        // XlsxEncryptionHelper::IsEncryptFile
        //---------------------------------------------------------------------
        public static bool IsEncryptFile(Stream stream, ISupportedProduct product, out Stream encryptionInfo, out Stream encryptedPackage)
        {
            // Both outputs are reset first, so null or unreadable input returns false with both
            // null. When only one stream is found, it stays in its out parameter even though the
            // result is false.
            encryptionInfo = null;
            encryptedPackage = null;
            if (stream == null || !stream.CanRead)
                return false;

            CompoundFile ss = new CompoundFile(product);
            try
            {
                ss.Load(stream);
                encryptionInfo = ss.GetStream(OleEncryptionStreamNames.EncryptionInfo);
                encryptedPackage = ss.GetStream(OleEncryptionStreamNames.EncryptedPackage);
            }
            catch
            {
                // An exception is thrown if stream is not a structured storage file.
                return false;
            }

            if (encryptionInfo == null || encryptedPackage == null)
                return false;

            return true;
        }
		
        //---------------------------------------------------------------------
        // XlsxEncryptionHelper::DecryptDocument
        //---------------------------------------------------------------------
        public static bool DecryptDocument(Stream encryptionInfo, Stream encryptedPackage, out Stream outStream, string password)
        {
            // Returns false when Parse, GenerateStandardEncryptionKey or ValidatePassword fails;
            // outStream then stays null. Every exception, including one from these calls, is
            // rethrown wrapped in ExcelException with the cause as inner exception. The body
            // matches DecryptStreams, so the two must change together.
            bool b = false;
            outStream = null;
            try
            {
                EncryptionProcessor encryption = new EncryptionProcessor();

                if (encryption.Parse(encryptionInfo))
                {
                    if (encryption.standard)
                    {
                        if (encryption.GenerateStandardEncryptionKey(password))
                        {
                            b = encryption.StandardDecrypt(encryptedPackage, out outStream);
                        }
                    }
                    else
                    {
                        // The key is stored on the processor before BiffInitDecrypt takes
                        // rc4EncKey and Key, and BiffDecryptStream runs only when ValidatePassword
                        // returns true afterward.
                        encryption.Key = encryption.GenerateEncryptionKey(password);
                        encryption.BiffInitDecrypt(encryption.rc4EncKey, encryption.Key);
                        if (encryption.ValidatePassword())
                        {
                            b = encryption.BiffDecryptStream(encryptedPackage, out outStream);
                        } //if (encryption.ValidatePassword())
                    }//if (encryption.standard)
                }// if (encryption.Parse(encryptionInfo))
            }
            catch (Exception e)
            {
                ExcelException ex = new ExcelException("StructuredStorage.DecryptData()", e);
                throw ex;
            }
            return b;
        }

        //---------------------------------------------------------------------
        // XlsxEncryptionHelper::DecryptOpenXml
        //---------------------------------------------------------------------
        public static bool DecryptOpenXml(string fileName, Stream inStream, out Stream outStream, string password, ISupportedProduct product)
        {
            // A non-empty fileName takes precedence, and inStream is checked and used only when
            // fileName is null or empty; a missing file or an empty password returns false without
            // throwing. The file is opened read-only with FileShare.ReadWrite, so a file held open
            // elsewhere can still be read.
            bool ret = false;
            outStream = null;

            if ((fileName == null || fileName.Length == 0))
            {
                if (inStream == null || !inStream.CanRead)
                    return false;
            }
            if (password == null || password.Length == 0)
                return false;

            if ((fileName == null || fileName.Length == 0))
            {
                ret = DecryptStreams(inStream, out outStream, password, product);
                // The stream is rewound after decryption so the caller can read it again; this
                // Seek throws on a non-seekable stream.
                inStream.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                if (File.Exists(fileName))
                {
                    FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    ret = DecryptStreams(fs, out outStream, password, product);
                    fs.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Extracts both streams, then runs the same standard or rc4EncKey branch as
        /// DecryptDocument, with the same ExcelException wrapping.
        /// </summary>
        internal static bool DecryptStreams(Stream inStream, out Stream outStream, string pwd, ISupportedProduct product)
        {
            bool b = false;
            outStream = null;
            Stream encryptionInfo = null;
            Stream encryptedPackage = null;

            // A failed extraction means the input did not load as a compound file or lacked a
            // stream; it returns false, and no exception escapes.
            if (!ExtractEncryptionStreams(inStream, out encryptionInfo, out encryptedPackage, product))
                return false;

            if (encryptionInfo != null && encryptedPackage != null)
            {
                try
                {
                    EncryptionProcessor encryption = new EncryptionProcessor();

                    if (encryption.Parse(encryptionInfo))
                    {
                        if (encryption.standard)
                        {
                            if (encryption.GenerateStandardEncryptionKey(pwd))
                            {
                                b = encryption.StandardDecrypt(encryptedPackage, out outStream);
                            }
                        }
                        else
                        {
                            encryption.Key = encryption.GenerateEncryptionKey(pwd);
                            encryption.BiffInitDecrypt(encryption.rc4EncKey, encryption.Key);
                            if (encryption.ValidatePassword())
                            {
                                b = encryption.BiffDecryptStream(encryptedPackage, out outStream);
                            } //if (encryption.ValidatePassword())
                        }//if (encryption.standard)
                    }// if (encryption.Parse(encryptionInfo))
                }
                catch (Exception e)
                {
                    ExcelException ex = new ExcelException("StructuredStorage.DecryptData()", e);
                    throw ex;
                }
            }
            return b;
        }

        /// <summary>
        /// Same loading logic as IsEncryptFile: load errors become false, and a stream found alone
        /// stays in its out parameter.
        /// </summary>
        internal static bool ExtractEncryptionStreams(Stream inStream, out Stream encryptionInfo, out Stream encryptedPackage, ISupportedProduct product)
        {
            CompoundFile ss = new CompoundFile(product);
            encryptionInfo = null;
            encryptedPackage = null;
            try
            {
                ss.Load(inStream);
                encryptionInfo = ss.GetStream(OleEncryptionStreamNames.EncryptionInfo);
                encryptedPackage = ss.GetStream(OleEncryptionStreamNames.EncryptedPackage);
            }
            catch
            {
                return false;
            }

            if (encryptionInfo == null || encryptedPackage == null)
                return false;

            return true;
        }

		#region Encryption

        //---------------------------------------------------------------------
        // XlsxEncryptionHelper::EncryptOpenXml
        //---------------------------------------------------------------------
        public static bool EncryptOpenXml(Stream inStream, out MemoryStream outStream, string password)
        {
            // Invalid input returns false with outStream null and does no work.
            if (inStream == null || !inStream.CanRead || string.IsNullOrEmpty(password))
            {
                outStream = null;
                return false;
            }

            return EncryptStreams(inStream, out outStream, password);
        }

        //---------------------------------------------------------------------
        // XlsxEncryptionHelper::EncryptStreams
        //---------------------------------------------------------------------
        internal static bool EncryptStreams(Stream inStream, out MemoryStream retStream, string pwd)
        {
            // retStream is allocated before any work, so a false result still hands back an empty
            // stream. Both streams come from one EncryptionProcessor: the info from the password,
            // then the package from inStream. Their MemoryStream types satisfy the casts in
            // WriteCompoundFile, though the info stream must still fit in 256 bytes.
            bool b = false;
            retStream = new MemoryStream();
            try
            {
                EncryptionProcessor encryption = new EncryptionProcessor();

                MemoryStream encryptionInfo = encryption.DataSpacesXmlDataEncryptorInfo(pwd);
                MemoryStream encryptedPage = encryption.DataSpacesXmlDataEncryptor(inStream);

                if (encryptionInfo != null && encryptedPage != null)
                {
                    // True only when both streams exist and the writer finishes; the package
                    // stream is padded in place along the way.
                    b = XlsxEncryptionHelper.CompoundFileWriter.WriteCompoundFile(encryptionInfo, encryptedPage, retStream);
                } //if (encryptionInfo != null && encryptedPage != null)
            }
            catch (Exception ex)
            {
                ExcelException e = new ExcelException("StructuredStorage.EncryptData()", ex);
                throw e;
            }
            return b;
        }

		#endregion // Encryption
		#endregion

    }
}
