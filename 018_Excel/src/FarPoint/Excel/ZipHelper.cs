/*
 * Packs a table of named in-memory streams into a zip package and unpacks a package back into such
 * a table. On the way out, CompressFiles walks MemoryFolder.FileTable and hands each stream to a
 * CompressFile overload, which opens one entry per name on a ZipOutputStream; CloseZipOutputStream
 * then finishes the archive. On the way in, ExtractZip reads entries in sequence and copies each
 * into a rewound MemoryStream registered under its entry name. MemoryFolder can also keep the raw
 * package as a cached ZipFile and register each entry's inflater stream, which OpenFile copies
 * into memory on first open. ZipEntryStream exposes one entry of a ZipOutputStream as a writable
 * Stream that counts the bytes written through it.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Globalization;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

namespace FarPoint.Excel
{
    /// <summary>
    /// Static helpers over SharpZipLib; every method returns false or null on null or empty
    /// arguments instead of throwing.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ZipHelper
   {
        /// <summary>
        /// Public and mutable, and read each time a stream is set up, so a change affects only zip
        /// streams created afterwards.
        /// </summary>
        public static int COMPRESS_LEVEL = 3;
        /// <summary>
        /// Buffered overload: reads the whole stream first so that Size and Crc are on the entry
        /// before PutNextEntry writes its header. Returns false without writing when an argument is
        /// null, the name is empty, or either stream cannot be written or read.
        /// </summary>
        public static bool CompressFile(ZipOutputStream zipOutputStream, Crc32 crc, string fileName, Stream fileStream)
        {
            if(zipOutputStream == null || fileName == null || fileName.Length == 0 ||fileStream == null)
                return false;
            if (!zipOutputStream.CanWrite || !fileStream.CanRead)
                return false;
            ZipEntry entry = new ZipEntry(fileName);
            // The buffer is sized from Length, so the source must report its length, and the whole
            // entry is held in memory at once.
            byte[] buffer = new byte[fileStream.Length];
            int total = 0, n;
            // Read may return fewer bytes than asked, so the loop keeps reading until the buffer
            // is full or Read returns 0.
            while (total < buffer.Length && (n = fileStream.Read(buffer, total, buffer.Length - total)) > 0)
                total += n;
            entry.DateTime = DateTime.Now;
            entry.Size = fileStream.Length;
            // The same Crc32 is shared across all entries by CompressFiles; without Reset each
            // checksum would carry over the bytes of earlier entries.
            crc.Reset();
            crc.Update(buffer);
            entry.Crc = crc.Value;
            zipOutputStream.PutNextEntry(entry);
            zipOutputStream.Write(buffer, 0, buffer.Length);
            buffer = null;
            return true;
        }
        /// <summary>
        /// Streaming overload: copies the source in 4096-byte chunks without computing a CRC
        /// itself. It is used by CompressFiles when the caller supplies the zip stream.
        /// </summary>
        public static bool CompressFile(ZipOutputStream zipOutputStream, string fileName, Stream fileStream)
        {
            if (zipOutputStream == null || fileName == null || fileName.Length == 0 || fileStream == null)
                return false;
            if (!zipOutputStream.CanWrite || !fileStream.CanRead)
                return false;
            ZipEntry entry = new ZipEntry(fileName);
            // PNG data is already compressed, so names ending in .png, in any letter case, are
            // stored without deflating.
            if (fileName.EndsWith(".Png", StringComparison.CurrentCultureIgnoreCase))
                entry.CompressionMethod = CompressionMethod.Stored;
            entry.DateTime = DateTime.Now;
            long size = 0;
            zipOutputStream.PutNextEntry(entry); 
            byte[] buffer = new byte[4096];
            int read;
            // The do-while writes once more after Read returns 0; that final call writes zero
            // bytes and does nothing.
            do
            {
                read = fileStream.Read(buffer, 0, 4096);
                size += read;
                zipOutputStream.Write(buffer, 0, read);
            } while (read > 0);
            entry.Size = size;
            buffer = null;
            return true;
        }
        /// <summary>
        /// Order matters: the open entry is closed before Finish writes the central directory, and
        /// Close then closes the underlying stream when the zip stream owns it.
        /// </summary>
        public static bool CloseZipOutputStream(ZipOutputStream zipOutputStream)
        {
            // Returns false only for a null stream; otherwise this is the only shown place that
            // finishes an archive.
            if (zipOutputStream == null)
                return false;
            zipOutputStream.CloseEntry();
            zipOutputStream.Finish();
            zipOutputStream.Close();
            return true;
        }
        /// <summary>
        /// File.Create creates or overwrites the file. The zip stream keeps its default ownership,
        /// so closing it also closes the file.
        /// </summary>
        public static ZipOutputStream GetZipOutputStream(string fileName)
        {
            if (fileName == null || fileName.Length == 0)
                return null;
            Stream stream = File.Create(fileName);
            if(stream == null)
                return null;
            return new ZipOutputStream(stream);
        }
        public static ZipOutputStream GetZipOutputStream(Stream stream)
        {
            if (stream == null)
                return null;
               // The caller's stream stays open: its owner closes it.
               return new ZipOutputStream(stream) { IsStreamOwner = false };
        }
        /// <summary>
        /// Unlike GetZipOutputStream(Stream), this leaves the zip stream owning the caller's
        /// stream, so closing the zip also closes that stream.
        /// </summary>
        public static ZipOutputStream GetZipOutputStreamAndSetCompressLevel(Stream stream)
        {
            if (stream == null)
                return null;
            var zStream = new ZipOutputStream(stream);
            zStream.SetLevel(COMPRESS_LEVEL);
            return zStream;
        }
        /// <summary>
        /// Writes every non-null file in the folder into targetStream, and closes the zip stream
        /// even if a write throws; targetStream stays open.
        /// </summary>
        public static bool CompressFiles(MemoryFolder mFolder, Stream targetStream)
        {
            // Rejects a non-writable target before any zip stream is created, so nothing is
            // written in that case.
            if (mFolder == null || mFolder.FileTable == null || targetStream == null || !targetStream.CanWrite)
                return false;
            ZipOutputStream zipOutputStream = GetZipOutputStream(targetStream);
            if (zipOutputStream == null)
                return false;
            try
            {
                zipOutputStream.SetLevel(COMPRESS_LEVEL);  //0 - store only to 9 - means best compression             
                // A single Crc32 serves all entries; CompressFile resets it before each one.
                Crc32 crc = new Crc32();
                // Hashtable key order is not defined, so the order of entries in the archive
                // follows the table's internal order, not the order of insertion.
                foreach (string name in mFolder.FileTable.Keys)
                {                
                    Stream stream = mFolder.GetFile(name);
                    // Null values are placeholders left by CreateEmptyMemoryFile; they produce no
                    // entry.
                    if (stream != null)
                        CompressFile(zipOutputStream, crc, name, stream);
                }
            }
            finally
            {
                CloseZipOutputStream(zipOutputStream);
            }
            // Returns true even when a single CompressFile call returned false for one entry.
            return true;
        }
        /// <summary>
        /// Writes into a zip stream owned by the caller and does not close it; the caller must
        /// still call CloseZipOutputStream. Names found in byPassFilenames are skipped. The match
        /// uses that collection's own Contains with the stored key, so whether letter case matters
        /// depends on the collection passed in.
        /// </summary>
        public static bool CompressFiles(MemoryFolder mFolder, ZipOutputStream zipOutputStream, ICollection<string> byPassFilenames)
        {
            if (mFolder == null || mFolder.FileTable == null || zipOutputStream == null)
                return false;
            foreach (string name in mFolder.FileTable.Keys)
            {
                if(byPassFilenames == null || !byPassFilenames.Contains(name))
                {
                  Stream stream = mFolder.GetFile(name);
                  if (stream != null)
                    CompressFile(zipOutputStream, name, stream);
                }
            }
            return true;
        }
        /// <summary>
        /// Creates or overwrites the file. The zip stream made by CompressFiles does not own this
        /// file stream, so it is closed here after the archive is finished.
        /// </summary>
        public static bool CompressFiles(MemoryFolder mFolder, string fileName)
        {
            if (mFolder == null || mFolder.FileTable == null || fileName == null || fileName.Length == 0)
                return false;
            Stream stream = File.Create(fileName);
            if (stream == null)
                return false;
            bool result = CompressFiles(mFolder, stream);
            stream.Close();
            stream.Dispose();
            return result;
        }
        /// <summary>
        /// Reads entries one after another and copies each into its own MemoryStream in 64 KiB
        /// chunks. An entry with no data, such as a directory, is registered with an empty stream.
        /// Returns null for a null or unreadable stream.
        /// </summary>
        public static MemoryFolder ExtractZip(Stream zipStream)
        {
            if (zipStream == null || !zipStream.CanRead)
                return null;
            MemoryFolder mfder = new MemoryFolder();
            ZipInputStream unzipInputSteam = new ZipInputStream(zipStream);
            ZipEntry item = null;
            while ((item = unzipInputSteam.GetNextEntry()) != null)
            {
                string dstFileName = item.Name;
                {
                    MemoryStream ms = new MemoryStream();                    
                    int size = 65536;
                    byte[] data = new byte[size];
                    while (true)
                    {
                        size = unzipInputSteam.Read(data, 0, 65536);
                        if (size > 0)
                            ms.Write(data, 0, size);
                        else
                            break;
                    }
                    // Rewound so that the first reader starts at byte 0.
                    ms.Seek(0, SeekOrigin.Begin);
                    mfder.CreateMemoryFile(dstFileName, ms);
                }
            }
            // Closing the ZipInputStream also closes zipStream, because the stream keeps its
            // default ownership.
            unzipInputSteam.Close();
            unzipInputSteam.Dispose();            
            return mfder;
        }
        /// <summary>
        /// Returns null for an empty path or a missing file; otherwise the file is opened read-only
        /// for the extraction.
        /// </summary>
        public static MemoryFolder ExtractZip(string fileName)
        {
            if (fileName == null || fileName.Length == 0)
                return null;
            if (!File.Exists(fileName))
                return null;
            MemoryFolder mfder = null;
            using(Stream stream = File.OpenRead(fileName))
            {
                mfder = ExtractZip(stream);
                stream.Close();
            }
            return mfder;
        }
        /// <summary>
        /// Keeps package parts as named streams. Keys are cleaned with ZipEntry.CleanName and
        /// compared case-insensitively under the current culture. A value can be a MemoryStream, an
        /// inflater stream from the cached zip, or null as a placeholder.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public class MemoryFolder:IDisposable
        {
            internal Hashtable FileTable;  
            private string _currentPath;
            private ExcelOpenFlags _flags;
            /// <summary>
            /// Created lazily by OpeningCachingOnlyDrawing; Clone shares this same dictionary
            /// instance rather than copying it.
            /// </summary>
            private Dictionary<short, FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Drawing1> _cachingOnlyDrawing = null;
            public List<string> cacheHaveFilterObjectList = new List<string>();
            /// <summary>
            /// Only CreateMemoryFile, CreateEmptyMemoryFile and RemoveMemoryFile take this lock;
            /// lookups through OpenFile do not.
            /// </summary>
            private object _syncRoot = new object();
            /// <summary>
            /// Holds the whole package after ConvertToCacheZipFile; Clone shares it, and Dispose
            /// only drops the reference.
            /// </summary>
            private ICSharpCode.SharpZipLib.Zip.ZipFile _cacheZipFile = null;
            private XFile _rootFile = null;

            /// <summary>
            /// Convert every stored stream to a MemoryStream
            /// </summary>
            public void ConvertToMemoryStreams()
            {
                // Keys are copied into a list first because OpenFile stores the converted stream
                // back into FileTable, and changing a Hashtable while enumerating it throws. Keys
                // are already cleaned, so OpenFile is told not to clean them again.
                if(FileTable != null)
                {
                    List<string> keys = new List<string>();
                    foreach(string key in FileTable.Keys)                
                        keys.Add(key);
                    foreach(string key in keys)
                        OpenFile(key, false, true);
               }
            }
            public string CurrentPath
            {
                get { return _currentPath; }
                set { _currentPath = value; }
            }
            public MemoryFolder()
            {
                 _currentPath = string.Empty;
                // Names are stored with their original case, but lookups ignore case, so
                // "xl/Workbook.xml" and "xl/workbook.xml" are the same key.
                FileTable = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));
            }

            public ExcelOpenFlags OpeningFlags
            {
                get { return _flags; }
                set { _flags = value; }
            }

            
            public Dictionary<short, FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Drawing1> OpeningCachingOnlyDrawing
            {
                get 
                {
                    if (_cachingOnlyDrawing == null)
                        _cachingOnlyDrawing = new Dictionary<short, FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Drawing1>();
                    return _cachingOnlyDrawing; 
                }
            }

            /// <summary>
            /// Does nothing until ConvertToCacheZipFile has run. Otherwise it replaces the table
            /// with one entry per zip entry, holding the entry's input stream uncopied, and then
            /// rebuilds RootFile from the new table.
            /// </summary>
            public void CreateFilesFromCacheZipFile()
            {
                if(_cacheZipFile != null)
                {                    
                    _currentPath = string.Empty;
                    FileTable = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));    
                    foreach (ZipEntry item in _cacheZipFile)
                    {
                        string dstFileName = item.Name;
                        CreateMemoryFile(dstFileName, _cacheZipFile.GetInputStream(item));                         
                    }
                    var odr = new ObjectsDeserializer(this, true);
                    _rootFile = PackageRelationships.CreateXFile(odr);
                }
            }

            /// <summary>
            /// Discards the current table, copies the whole source from its start into a
            /// CacheZipStream in 4096-byte chunks, and opens a ZipFile over the copy. The source
            /// must support Seek. Entries are not registered until CreateFilesFromCacheZipFile is
            /// called.
            /// </summary>
            public void ConvertToCacheZipFile(Stream file)
            {
                FileTable = new Hashtable(StringComparer.Create(CultureInfo.CurrentCulture, true));    
                
                file.Seek(0, SeekOrigin.Begin);
                CacheZipStream tF = new CacheZipStream();
                byte[] buffer = new byte[4096];
                int read = 0;
                read = file.Read(buffer, 0, 4096);
                while (read > 0)
                {
                    tF.Write(buffer, 0, read);
                    read = file.Read(buffer, 0, 4096);
                }
                _cacheZipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(tF);
            }

            /// <summary>
            /// Create memory file which contains the opening Excel file content in memory
            /// </summary>
            public bool CreateMemoryFile(string fileName, Stream stream)
            {
                // Rejects a null or empty name, a null stream, or a stream that can neither read
                // nor write. Backslashes become forward slashes and a leading slash is dropped, so
                // "\xl\workbook.xml" is stored as "xl/workbook.xml".
                lock (_syncRoot)
                {
                    if (fileName == null || fileName.Length == 0 || stream == null)
                        return false;
                    if (!stream.CanRead && !stream.CanWrite)
                        return false;
                    string name = NormalizeFileName(fileName, true);
                    // A replaced stream is not closed. When the existing key differs only in case,
                    // the key keeps its first spelling and only the value changes.
                    if (FileTable.Contains(name))
                        FileTable[name] = stream;
                    else
                        FileTable.Add(name, stream);
                    return true;
                }
            }
            /// <summary>
            /// Registers the name with a null value: HasFile then reports it, GetFile returns null
            /// for it, and CompressFiles skips it. correctFileName receives the cleaned name, or
            /// null when the name is rejected.
            /// </summary>
            public bool CreateEmptyMemoryFile(string fileName, out string correctFileName)
            {
                lock (_syncRoot)
                {
                    correctFileName = null;
                    if (fileName == null || fileName.Length == 0)
                        return false;
                    string name = NormalizeFileName(fileName, true);
                    correctFileName = name;
                    if (FileTable.Contains(name))
                        FileTable[name] = null;
                    else
                        FileTable.Add(name, null);
                    return true;
                }
            }
            private string _ConvertRelativeFilePath(string fileName)
            {
                return ZipEntry.CleanName(fileName);
            }

            internal string GetLowerCaseKey(string fileName)
            {
                return NormalizeFileName(fileName, false);
            }
            /// <summary>
            /// true keeps the cleaned name's case; false also lower-cases it with the invariant
            /// culture.
            /// </summary>
            internal string NormalizeFileName(string fileName, bool allowLowerAndUpperCase)
            {
                if (allowLowerAndUpperCase)
                    return ZipEntry.CleanName(fileName);
                else
                    return ZipEntry.CleanName(fileName).ToLowerInvariant();
            }
            /// <summary>
            /// Reports true for null placeholders too, which tells them apart from absent names
            /// where GetFile returns null for both.
            /// </summary>
            internal bool HasFile(string fileName)
            {
                string name = NormalizeFileName(fileName, true);
                return FileTable.ContainsKey(name);
            }
            /// <summary>
            /// Get the memory stream file which stores the opening Excel file content in memory. 
            /// </summary>
            public Stream GetFile(string fileName)
            {
                return FindFile(fileName, true);
            }

            /// <summary>
            /// With allowLowerAndUpperCase false the name is not cleaned, so case still does not
            /// matter but slashes must already match the stored key.
            /// </summary>
            internal Stream FindFile(string fileName, bool allowLowerAndUpperCase)
            {
                return OpenFile(fileName, allowLowerAndUpperCase, false);
            }
            internal Stream CopyToMemoryStream(Stream stream)
            {
                // A MemoryStream is returned as the same instance; any other stream is copied in
                // full into a new MemoryStream, which is rewound before it is returned.
                if (stream != null && stream is MemoryStream == false)
                {
                    // Inflater streams from the cached zip cannot be rewound; they are copied while
                    // still at their start (see OpenFile).
                    if (!(stream is ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream)) stream.Position = 0;
                    MemoryStream tmp = new MemoryStream();
                    int readLen;
                    int size = 4096;
                    byte[] buffer = new byte[size];
                    do
                    {
                        readLen = stream.Read(buffer, 0, size);
                        if (readLen > 0)
                            tmp.Write(buffer, 0, readLen);
                    } while (readLen != 0);
                    tmp.Seek(0, SeekOrigin.Begin);
                    return tmp;
                }
                return stream;
            }
            /// <summary>
            /// Returns the stored stream positioned at its start. A seekable stream is rewound in
            /// place, and a non-seekable one is replaced by a memory copy. With ConvertToMemory
            /// set, the stream is always replaced by a MemoryStream.
            /// </summary>
            internal Stream OpenFile(string fileName, bool allowLowerAndUpperCase, bool ConvertToMemory)
            {
                if (fileName == null || fileName.Length == 0 || FileTable == null)
                    return null;
                // Callers that pass false must already supply a cleaned key.
                string findName = allowLowerAndUpperCase ? NormalizeFileName(fileName, true) : fileName;
                if (FileTable.Contains(findName))
                {
                    Stream fileStream = FileTable[findName] as Stream;
                    if (fileStream != null)
                    {
                        if (ConvertToMemory)
                        {  //Convert to memory stream
                            FileTable[findName] = fileStream = CopyToMemoryStream(fileStream);
                        }
                        if (fileStream.CanSeek) fileStream.Seek(0, SeekOrigin.Begin);                        
                        // A stream that cannot seek, such as an entry of the cached zip, is copied
                        // into memory on its first open, so later opens can rewind it.
                        else FileTable[findName] = fileStream = CopyToMemoryStream(fileStream);
                            
                    }
                    // A placeholder key yields null here, the same result as a missing key.
                    return fileStream;
                }
                return null;
            }


            /// <summary>
            /// Set by CreateFilesFromCacheZipFile and by Clone, each through ObjectsDeserializer
            /// and PackageRelationships.CreateXFile.
            /// </summary>
            public XFile RootFile
            {
                get { return _rootFile; }
                internal set { _rootFile = value; }
            }  

            public bool RemoveMemoryFile(string fileName)
            {
                lock (_syncRoot)
                {
                    if (fileName == null || fileName.Length == 0 || FileTable == null)
                        return false;
                    // The lower-cased key still finds names stored in any case because the table's
                    // comparer ignores case. The removed stream is not closed.
                    fileName = _ConvertRelativeFilePath(fileName);
                    string findName = fileName.ToLowerInvariant();
                    if (FileTable.Contains(findName))
                        FileTable.Remove(findName); 
                    // Returns true whether or not a name was removed; false only for an empty name
                    // or a missing table.
                    return true;
                }
            }

            /// <summary>
            /// The table copy is shallow, so both folders hold the same stream objects and reading
            /// through one moves the position the other sees, until OpenFile rewinds it. The filter
            /// list is copied, the drawing cache and cached zip are shared, and RootFile is rebuilt
            /// from the clone's own table.
            /// </summary>
            public MemoryFolder Clone()
            {
                MemoryFolder m = new MemoryFolder();
                m.FileTable = FileTable.Clone() as Hashtable;
                m._currentPath = this._currentPath;
                ObjectsDeserializer odr = new ObjectsDeserializer(m, true);
                m._rootFile = PackageRelationships.CreateXFile(odr);
                m._flags = this._flags;
                foreach (string str in this.cacheHaveFilterObjectList)
                {
                    m.cacheHaveFilterObjectList.Add(str);
                }

                m._cachingOnlyDrawing = this._cachingOnlyDrawing;
                m._cacheZipFile = this._cacheZipFile;
                return m;

            }
            #region IDisposable Members
            /// <summary>
            /// Only drops the cached zip reference; the stored streams are left open.
            /// </summary>
            public void Dispose()
            {
                _cacheZipFile = null;
            }

            #endregion
        }
        /// <summary>
        /// Writes a single entry: the constructor opens the entry on the zip stream, writes pass
        /// through to it, and Close records the byte count as the entry size. Closing this wrapper
        /// does not close the zip stream.
        /// </summary>
        internal class ZipEntryStream : Stream
        {
            private Stream baseStream;
            private ZipEntry entry;
            /// <summary>
            /// Counts only bytes written through this wrapper; Length reports this count instead of
            /// the zip stream's length.
            /// </summary>
            private long length;
            public ZipEntryStream(ZipOutputStream stream, string name)
            {
                baseStream = stream;
                entry = new ZipEntry(name);
                entry.DateTime = DateTime.Now;
                length = 0;
                stream.PutNextEntry(entry);
            }

            public override bool CanRead
            {
                get { return baseStream.CanRead; }
            }

            public override bool CanSeek
            {
                get { return baseStream.CanSeek; }
            }

            public override bool CanWrite
            {
                get { return baseStream.CanWrite; }
            }

            public override void Flush()
            {
                baseStream.Flush();
            }

            public override long Length
            {
                get { return length; }
            }

            public override long Position
            {
                get
                {
                    return baseStream.Position;
                }
                set
                {
                    baseStream.Position = value;
                }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return baseStream.Read(buffer, offset, count);
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                return baseStream.Seek(offset, origin);
            }

            public override void SetLength(long value)
            {
                    baseStream.SetLength(value);
               
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                baseStream.Write(buffer, offset, count);
                length += count;
            }
            public override void Close()
            {
                // Size is set only after the data has been written, from the running count kept by
                // Write.
                entry.Size = this.Length;
                base.Close();
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
            }
        }

    }

   
}
