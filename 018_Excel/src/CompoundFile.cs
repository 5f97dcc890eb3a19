using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using FarPoint.Excel;

// Reads and writes an OLE compound file (see [MS-CFB]).
internal class CompoundFile : System.IDisposable
{
    private ISupportedProduct _product;
    private CompoundHeader _header = new CompoundHeader(); // header
    private DirectoryList _directory = new DirectoryList(); // dir stream (built from an array of directory entries)
    private SectorTable _difat = new SectorTable(); // DIF FAT (built from an array of sector numbers)
    private SectorTable _fat = new SectorTable(); // FAT (built from an array of sector numbers)
    private SectorTable _miniFat = new SectorTable(); // sector numbers used for storing data in mini-streams
    private List<int> _removedEntries = new List<int>();
    // 8 bytes sequence of compound file identifier that must be written in a valid file
    public  static ulong Signature = 0xE11AB1A1E011CFD0;

    public static int SectorSize = 512;         // 2 ^ 9, sector size
    public static int MiniSectorSize = 64;          // 2 ^ 6, mini-sector size
    public static int EntrySize = 128;         // directory entry size
    public static int ReservedSectorMarker = -6;
    public static int FatSectorMarker = -4;
    public static int DifatSectorMarker = -3;
    public static int FreeSectorMarker = -2;      // free (unused) sector
    public static int EndOfChainMarker = -1;      // end of stream
    public static string RootEntryName = "Root Entry";
    public static int MiniStreamCutoff = 0x00001000; // 4096 bytes, the minimum size of a standard stream   
    private string _rootName = RootEntryName;


    public CompoundFile(ISupportedProduct product) 
    {
        // the directory always starts with the Root Entry
        DirectoryEntry rootEntry = new DirectoryEntry();
        rootEntry.Name = RootEntryName;
        rootEntry.Flags = NodeColor.Black;
        rootEntry.Index = DirectoryEntry.NoIndex;
        rootEntry.CreatedTime = System.DateTime.Now;
        rootEntry.ModifiedTime = System.DateTime.Now;
        rootEntry.Id = DirectoryEntry.NoIndex;
        rootEntry.ParentId = DirectoryEntry.NoIndex;
        rootEntry.Index = DirectoryEntry.NoIndex;
        rootEntry.Kind = EntryType._d;
        rootEntry.Capacity = FreeSectorMarker; // a root entry has no stream contents
        rootEntry.Sequence = 0;
        rootEntry.Stream = null;
        _directory.Add(rootEntry);

        this._product = product;

    }


    /// <summary>
    /// Creates a new storage entry under the root.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <returns>
    /// True if the entry was created, False otherwise.
    /// </returns>
    public bool AddStorage(string name)
    {
        return AddStorageTo(name, _rootName);
    }

    /// <summary>
    /// Creates a new storage entry on a specified root.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <param name="rootName">
    /// The name of the parent storage.
    /// </param>
    /// <returns>
    /// True if the entry was created, False otherwise.
    /// </returns>
    public bool AddStorageTo(string name, string rootName)
    {
        int rootIndex = -1;
        // find the root
        for (int i = 0; i < _directory.Count; i++)
        {
            // compare only the first letters of names
            if (_directory[i].Name.ToUpper().StartsWith(rootName.ToUpper()[0].ToString()))
            {
                if (_directory[i].Kind == EntryType._b || _directory[i].Kind == EntryType._d)
                {
                    rootIndex = i;
                    break;
                }
            }
        }

        if (rootIndex == -1)
        {
            return false;
        }

        // if the name already exist then also return false
        if (HasStorage(name, rootName))
        {
            return false;
        }

        // create a new directory entry
        DirectoryEntry entry = new DirectoryEntry();
        entry.Name = name;
        entry.Kind = EntryType._b;  // as a storage
        entry.Flags = NodeColor.Black;  // the colors of the new entries will be black by default (simpler insertion)
        entry.Index = DirectoryEntry.NoIndex;
        entry.CreatedTime = System.DateTime.Now;
        entry.ModifiedTime = System.DateTime.Now;
        entry.Capacity = 0;
        entry.Sequence = 0;
        _directory.Add(entry);

        int entryIndex = _directory.Count - 1; // the index of the last created directory entry

        // If root has no children, just assign the index of the new entry to the child id.
        // Otherwise, a more complex procedure produces a balanced BST out of all child entries.
        if (_directory[rootIndex].Index == DirectoryEntry.NoIndex)
        {
            entry.Id = DirectoryEntry.NoIndex;
            entry.ParentId = DirectoryEntry.NoIndex;

            _directory[rootIndex].Index = entryIndex;
        }
        else
        {
            // collect all old and new child ids
            List<int> entryIndices = new List<int>();
            entryIndices.Add(_directory[rootIndex].Index);
            entryIndices.Add(entryIndex);

            CollectSiblings(_directory[rootIndex].Index, entryIndices);

            _directory[rootIndex].Index = entryIndices[(entryIndices.Count - 1) / 2];

            // get rid of the old relationship
            ClearSiblings(entryIndices);

            // make a new balanced tree
            BuildBalancedTree((entryIndices.Count - 1) / 2, 0, entryIndices.Count - 1, entryIndices);
        }

        return true;
    }


    public bool HasStorage(string name, string rootName)
    {
        int rootIndex = -1;
        // find the root
        for (int i = 0; i < _directory.Count; i++)
        {
            // compare only the first letters of names
            if (_directory[i].Name.ToUpper().StartsWith(rootName.ToUpper()[0].ToString()))
            {
                if (_directory[i].Kind == EntryType._b || _directory[i].Kind == EntryType._d)
                {
                    rootIndex = i;
                    break;
                }
            }
        }

        if (rootIndex == -1)
        {
            return false;
        }

        // if root has no children then return false
        if (_directory[rootIndex].Index == DirectoryEntry.NoIndex)
        {
            return false;
        }
        else
        {
            // collect all children in a BST, starting from the root's child
            List<int> entryIndices = new List<int>();
            entryIndices.Add(_directory[rootIndex].Index);

            CollectSiblings(_directory[rootIndex].Index, entryIndices);

            // look for a directory entry in the BST
            for (int i = 0; i < entryIndices.Count; i++)
            {
                // found?
                if (_directory[entryIndices[i]].Name.ToUpper().StartsWith(name.ToUpper()) && _directory[entryIndices[i]].Kind == EntryType._b)
                {
                    return true;
                }
            }
        }

        return false;
    }


    public bool RemoveStorage(string name, string rootName)
    {
        int rootIndex = -1;
        // find the root
        for (int i = 0; i < _directory.Count; i++)
        {
            // compare only the first letters of names
            if (_directory[i].Name.ToUpper().StartsWith(rootName.ToUpper()[0].ToString()))
            {
                if (_directory[i].Kind == EntryType._b || _directory[i].Kind == EntryType._d)
                {
                    rootIndex = i;
                    break;
                }
            }
        }

        if (rootIndex == -1)
        {
            return false;
        }

        // if root has no children then return false
        if (_directory[rootIndex].Index == DirectoryEntry.NoIndex)
        {
            return false;
        }

        int entryIndex = -1;

        // collect all children in a BST, starting from the root's child
        List<int> entryIndices = new List<int>();
        entryIndices.Add(_directory[rootIndex].Index);

        CollectSiblings(_directory[rootIndex].Index, entryIndices);

        // look for a directory entry in the BST
        for (int i = 0; i < entryIndices.Count; i++)
        {
            // found?
            if (_directory[entryIndices[i]].Name.ToUpper().StartsWith(name.ToUpper()) && _directory[entryIndices[i]].Kind == EntryType._b)
            {
                // remember the found entry's index, remove it from the collection
                entryIndex = entryIndices[i];

                entryIndices.RemoveAt(i);

                break;
            }
        }

        // if a directory entry wasn't found then return false
        if (entryIndex == -1)
        {
            return false;
        }

        // if root is the only item in the tree then just disconnect the root from its child id
        if (entryIndices.Count == 0)
        {
            _directory[rootIndex].Index = DirectoryEntry.NoIndex;
        }
        else // more than one element in the tree
        {

            // create a tree from the rest
            _directory[rootIndex].Index = entryIndices[(entryIndices.Count - 1) / 2];
            // get rid off the old relationship
            ClearSiblings(entryIndices);

            // make a new balanced tree
            BuildBalancedTree((entryIndices.Count - 1) / 2, 0, entryIndices.Count - 1, entryIndices);
        }

        ClearRemovalList();
        MarkForRemoval(entryIndex);
        RemoveMarkedEntries();

        return true;
    }

    /// <summary>
    /// Creates a new stream entry under the root.
    /// </summary>
    /// <param name="name">
    /// The name of a new stream entry.
    /// </param>
    /// <param name="stream">
    /// The new entry's contents.
    /// </param>
    /// <returns>
    /// True if the stream was added or replaced, False otherwise.
    /// </returns>
    public bool AddStream(string name, Stream stream)
    {
        return AddStreamTo(name, stream, _rootName);
    }


    public bool AddStreamTo(string name, Stream stream, string rootName)
    {
        int rootIndex = -1;
        // find the root
        for (int i = 0; i < _directory.Count; i++)
        {
            // compare only the first letters of names
            if (_directory[i].Name.ToUpper().StartsWith(rootName.ToUpper()[0].ToString()))
            {
                if (_directory[i].Kind == EntryType._b || _directory[i].Kind == EntryType._d)
                {
                    rootIndex = i;
                    break;
                }
            }
        }

        if (rootIndex == -1)
        {
            return false;
        }

        // if the stream already exists then just replace its contents
        if (HasStream(name, rootName))
        {
            GetEntry(name).Stream = stream;
            return true;
        }

        // create a new directory entry
        DirectoryEntry entry = new DirectoryEntry();
        entry.Name = name;
        entry.Kind = EntryType._c;  // as a stream
        entry.Flags = NodeColor.Black;   // the colors of the new entries will be black by default (simpler insertion)
        entry.Index = DirectoryEntry.NoIndex;
        entry.CreatedTime = System.DateTime.Now;
        entry.ModifiedTime = System.DateTime.Now;
        entry.Capacity = 0;
        entry.Sequence = 0;
        entry.Stream = stream;
        _directory.Add(entry);

        int entryIndex = _directory.Count - 1; // the index of the last created directory entry

        // If root has no children, just assign the index of the new entry to the child id.
        // Otherwise, a more complex procedure produces a balanced BST out of all child entries.
        if (_directory[rootIndex].Index == DirectoryEntry.NoIndex)
        {
            entry.Id = DirectoryEntry.NoIndex;
            entry.ParentId = DirectoryEntry.NoIndex;

            _directory[rootIndex].Index = entryIndex;
        }
        else
        {
            // collect all old and new child ids
            List<int> entryIndices = new List<int>();
            entryIndices.Add(_directory[rootIndex].Index);
            entryIndices.Add(entryIndex);

            CollectSiblings(_directory[rootIndex].Index, entryIndices);

            _directory[rootIndex].Index = entryIndices[(entryIndices.Count - 1) / 2];

            // get rid of the old relationship
            ClearSiblings(entryIndices);

            // make a new balanced tree
            BuildBalancedTree((entryIndices.Count - 1) / 2, 0, entryIndices.Count - 1, entryIndices);
        }

        return true;
    }


    public bool HasStream(string name, string rootName)
    {
        int rootIndex = -1;
        // find the root
        for (int i = 0; i < _directory.Count; i++)
        {
            // compare only the first letters of names
            if (_directory[i].Name.ToUpper().StartsWith(rootName.ToUpper()[0].ToString()))
            {
                if (_directory[i].Kind == EntryType._b || _directory[i].Kind == EntryType._d)
                {
                    rootIndex = i;
                    break;
                }
            }
        }

        if (rootIndex == -1)
        {
            return false;
        }

        // if root has no children then return false
        if (_directory[rootIndex].Index == DirectoryEntry.NoIndex)
        {
            return false;
        }
        else
        {
            // collect all children in a BST, starting from the root's child
            List<int> entryIndices = new List<int>();
            entryIndices.Add(_directory[rootIndex].Index);

            CollectSiblings(_directory[rootIndex].Index, entryIndices);

            // look for a directory entry in the BST
            for (int i = 0; i < entryIndices.Count; i++)
            {
                if (name.ToUpper() == KnownNames.WorkbookStream.ToUpper() || name.ToUpper() == KnownNames.BookStream.ToUpper())
                {
                    if (_directory[entryIndices[i]].Name.ToUpper().Contains(KnownNames.BookStream.ToUpper()) && _directory[entryIndices[i]].Kind == EntryType._c)
                    {
                        return true;
                    }
                }
                // found?
                if (_directory[entryIndices[i]].Name.ToUpper().StartsWith(name.ToUpper()) && _directory[entryIndices[i]].Kind == EntryType._c)
                {
                    return true;
                }
            }
        }

        return false;
    }


    public bool RemoveStream(string name, string rootName)
    {
        int rootIndex = -1;
        // find the root
        for (int i = 0; i < _directory.Count; i++)
        {
            // compare only the first letters of names
            if (_directory[i].Name.ToUpper().StartsWith(rootName.ToUpper()[0].ToString()))
            {
                if (_directory[i].Kind == EntryType._b || _directory[i].Kind == EntryType._d)
                {
                    rootIndex = i;
                    break;
                }
            }
        }

        if (rootIndex == -1)
        {
            return false;
        }

        // if root has no children then return false
        if (_directory[rootIndex].Index == DirectoryEntry.NoIndex)
        {
            return false;
        }

        int entryIndex = -1;


        // collect all children in a BST, starting from the root's child
        List<int> entryIndices = new List<int>();
        entryIndices.Add(_directory[rootIndex].Index);

        CollectSiblings(_directory[rootIndex].Index, entryIndices);

        // look for a directory entry in the BST
        for (int i = 0; i < entryIndices.Count; i++)
        {
            if (name.ToUpper() == KnownNames.WorkbookStream.ToUpper() || name.ToUpper() == KnownNames.BookStream.ToUpper())
            {
                if (_directory[entryIndices[i]].Name.ToUpper().Contains(KnownNames.BookStream) && _directory[entryIndices[i]].Kind == EntryType._c)
                {
                    // remember the found entry's index, remove it from the collection
                    entryIndex = entryIndices[i];
                    entryIndices.RemoveAt(i);

                    break;
                }
            }

            // found?
            if (_directory[entryIndices[i]].Name.ToUpper().StartsWith(name.ToUpper()) && _directory[entryIndices[i]].Kind == EntryType._c)
            {
                // remember the found entry's index, remove it from the collection
                entryIndex = entryIndices[i];

                entryIndices.RemoveAt(i);

                break;
            }
        }

        // if a directory entry wasn't found then return false
        if (entryIndex == -1)
        {
            return false;
        }

        // if root is the only item in the tree then just disconnect the root from its child id
        if (entryIndices.Count == 0)
        {
            _directory[rootIndex].Index = DirectoryEntry.NoIndex;
        }
        else // more than one element in the tree
        {
            // create a tree from the rest
            _directory[rootIndex].Index = entryIndices[(entryIndices.Count - 1) / 2];

            // get rid off the old relationship
            ClearSiblings(entryIndices);

            // make a new balanced tree
            BuildBalancedTree((entryIndices.Count - 1) / 2, 0, entryIndices.Count - 1, entryIndices);
        }

        ClearRemovalList();
        MarkForRemoval(entryIndex);
        RemoveMarkedEntries();

        return true;
    }


    /// <summary>
    /// Gets a stream under the root.
    /// </summary>
    /// <param name="name">
    /// The name.
    /// </param>
    /// <returns>
    /// The stream contents, or null if the stream wasn't found.
    /// </returns>
    public Stream GetStream(string name)
    {
        return GetStreamFrom(name, _rootName);
    }


    public Stream GetStreamFrom(string name, string rootName)
    {
        int rootIndex = -1;
        // find the root
        for (int i = 0; i < _directory.Count; i++)
        {
            // compare only the first letters of names
            if (_directory[i].Name.ToUpper().StartsWith(rootName.ToUpper()[0].ToString()))
            {
                if (_directory[i].Kind == EntryType._b || _directory[i].Kind == EntryType._d)
                {
                    rootIndex = i;
                    break;
                }
            }
        }

        if (rootIndex == -1)
        {
            return null;
        }

        // if root has no children then return null
        if (_directory[rootIndex].Index == DirectoryEntry.NoIndex)
        {
            return null;
        }

        int entryIndex = -1;

        // collect all children in a BST, starting from the root's child
        List<int> entryIndices = new List<int>();
        entryIndices.Add(_directory[rootIndex].Index);

        CollectSiblings(_directory[rootIndex].Index, entryIndices);

        // look for a directory entry in the BST
        for (int i = 0; i < entryIndices.Count; i++)
        {
            if (name.ToUpper() == KnownNames.WorkbookStream.ToUpper() || name.ToUpper() == KnownNames.BookStream.ToUpper())
            {
                if (_directory[entryIndices[i]].Name.ToUpper().Contains(KnownNames.BookStream.ToUpper()) && _directory[entryIndices[i]].Kind == EntryType._c)
                {
                    // remember the found entry's index, remove it from the collection
                    entryIndex = entryIndices[i];
                    entryIndices.RemoveAt(i);

                    break;
                }
            }

            // found?
            if (_directory[entryIndices[i]].Name.ToUpper().StartsWith(name.ToUpper()) && _directory[entryIndices[i]].Kind == EntryType._c)
            {
                // remember the found entry's index, remove it from the collection
                entryIndex = entryIndices[i];

                entryIndices.RemoveAt(i);

                break;
            }
        }

        // if a directory entry wasn't found then return null
        if (entryIndex == -1)
        {
            return null;
        }

        // return the entry's stream
        return _directory[entryIndex].Stream;
    }


    public string FindParentName(string name)
    {
        for (int i = 0; i < _directory.Count; i++)
        {
            // skip entries without children
            if (_directory[i].Index != DirectoryEntry.NoIndex)
            {
                // collect all children in a BST, starting from the entry's child
                List<int> entryIndices = new List<int>();
                entryIndices.Add(_directory[i].Index);

                CollectSiblings(_directory[i].Index, entryIndices);

                // look for a directory entry in the BST
                for (int j = 0; j < entryIndices.Count; j++)
                {
                    // found?
                    if (_directory[entryIndices[j]].Name.ToUpper().StartsWith(name.ToUpper()))
                    {
                        return _directory[i].Name;
                    }
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Returns the names of all streams that are children of a specified root.
    /// </summary>
    /// <param name="rootName">
    /// The root name.
    /// </param>
    /// <returns>
    /// An array of the stream names, or null if the root wasn't found or has no children.
    /// </returns>
    public string[] GetStreamNames(string rootName)
    {
        int rootIndex = -1;
        // find the root
        for (int i = 0; i < _directory.Count; i++)
        {
            if (_directory[i].Name.ToUpper().StartsWith(rootName.ToUpper()))
            {
                if (_directory[i].Kind == EntryType._b || _directory[i].Kind == EntryType._d)
                {
                    rootIndex = i;
                    break;
                }
            }
        }

        if (rootIndex == -1)
        {
            return null;
        }

        // if root has no children then return null
        if (_directory[rootIndex].Index == DirectoryEntry.NoIndex)
        {
            return null;
        }
        else
        {
            // collect all children in a BST, starting from the root's child
            List<int> entryIndices = new List<int>();
            List<string> paths = new List<string>();

            entryIndices.Add(_directory[rootIndex].Index);

            CollectSiblings(_directory[rootIndex].Index, entryIndices);

            // go through all of root's children
            for (int i = 0; i < entryIndices.Count; i++)
            {
                if (_directory[entryIndices[i]].Kind == EntryType._c)
                {
                    paths.Add(_directory[entryIndices[i]].Name);
                }
            }
            return paths.ToArray();
        }
    }


    /// <summary>
    /// Returns the names of all storages that are children of a specified root.
    /// </summary>
    /// <param name="rootName">
    /// The root name.
    /// </param>
    /// <returns>
    /// An array of the storage names, or null if the root wasn't found or has no children.
    /// </returns>
    public string[] GetStorageNames(string rootName)
    {
        int rootIndex = -1;
        // find the root
        for (int i = 0; i < _directory.Count; i++)
        {
            if (_directory[i].Name.ToUpper().StartsWith(rootName.ToUpper()))
            {
                if (_directory[i].Kind == EntryType._b || _directory[i].Kind == EntryType._d)
                {
                    rootIndex = i;
                    break;
                }
            }
        }

        if (rootIndex == -1)
        {
            return null;
        }

        // if root has no children then return null
        if (_directory[rootIndex].Index == DirectoryEntry.NoIndex)
        {
            return null;
        }
        else
        {
            // collect all children in a BST, starting from the root's child
            List<int> entryIndices = new List<int>();
            List<string> storageNames = new List<string>();

            entryIndices.Add(_directory[rootIndex].Index);

            CollectSiblings(_directory[rootIndex].Index, entryIndices);

            // go through all of root's children
            for (int i = 0; i < entryIndices.Count; i++)
            {
                if (_directory[entryIndices[i]].Kind == EntryType._b)
                {
                    storageNames.Add(_directory[entryIndices[i]].Name);
                }
            }
            return storageNames.ToArray();
        }
    }


    /// <summary>
    /// Returns the directory entry with a specified name.
    /// </summary>
    /// <param name="name">The directory entry's name.</param>
    /// <returns>The directory entry with a specified name.</returns>
    public DirectoryEntry GetEntry(string name)
    {
        DirectoryEntry entry = _directory[name];

        return entry;
    }

    /// <summary>
    /// Removes an old directory entry with a specified name and inserts a new one. 
    /// </summary>
    /// <param name="replacement">The new directory entry.</param>
    public void SetEntry(DirectoryEntry replacement)
    {
        if (_directory.ContainsName(replacement.Name))
        {
            _directory.RemoveByName(replacement.Name);
        }

        _directory.Add(replacement);
    }


    /// <summary>
    /// Initializes the compound file object with the contents of a specified stream.
    /// </summary>
    /// <param name="inStream">CompoundFile contents.</param>
    /// <returns>Whether the compound file was initialized OK or not.</returns>
    public bool Load(Stream inStream)
    {
        BinaryReader reader = null;

        try
        {
            reader = new BinaryReader(inStream, Encoding.Unicode);

            // is it a OLE compound file?
            if (!HasSignature(reader))
            {
                return false;
            }

            // read the header and global variables
            ReadHeader(reader);

            // read the allocation tables
            ReadAllocationTables(reader);

            // read the directory stream
            ReadDirectory(reader);

        }
        catch
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Writes the compound file into a specified stream.
    /// </summary>
    /// <param name="outStream">CompoundFile contents.</param>
    /// <returns>Whether the compound file was written OK or not.</returns>
    public bool Save(Stream outStream)
    {
        BinaryWriter writer = null;

        try
        {
            writer = new BinaryWriter(outStream, Encoding.Unicode);

            // prepare the objects before writing them
            PrepareForSave();

            WriteContents(writer);
        }
        catch
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Creates a copy of itself.
    /// </summary>
    /// <returns>
    /// The copy.
    /// </returns>
    public CompoundFile Clone()
    {
        CompoundFile copy = new CompoundFile(this._product);
        
        copy._difat = this._difat.Clone();
        copy._directory = this._directory.Clone();
        copy._fat = this._fat.Clone();
        copy._header = this._header.Clone();
        copy._miniFat = this._miniFat.Clone();
        copy._removedEntries = new List<int>();

        return copy;
    }

    /// <summary>
    /// Checks if a specified file is a OLE compound file.
    /// Note: The specified file access is always read only.
    /// </summary>
    /// <param name="path">The file path.</param>
    /// <returns>True if the file is a OLE compound file, False otherwise.</returns>
    public static bool IsCompoundFilePath(string path)
    {
        FileStream fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        bool result = IsCompoundFileStream(fileStream);

        fileStream.Close();

        return result;
    }


    /// <summary>
    /// Checks if a specified stream is a OLE compound file.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <returns>True if the stream is a OLE compound file, False otherwise.</returns>
    public static bool IsCompoundFileStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);

        ulong signature = reader.ReadUInt64();
        bool result = false;

        // the signature is always the first 8 bytes in the file
        if (signature == Signature)
        {
            result = true;
        }

        reader.BaseStream.Seek(0, SeekOrigin.Begin);

        return result;
    }


    private bool HasSignature(BinaryReader r)
    {
        // the signature is always the first 8 bytes in the file
        r.BaseStream.Seek(0, SeekOrigin.Begin);
        return r.ReadUInt64() == Signature;
    }

    private void ReadHeader(BinaryReader r)
    {
        // the file header is always at the start of the file
        r.BaseStream.Seek(0, SeekOrigin.Begin);
        _header.Read(r);

        // update the global variables
        SectorSize = _header.SectorSize;
        MiniSectorSize = _header.MiniSectorSize;
    }

    private void ReadAllocationTables(BinaryReader r)
    {
        // build an array of sector numbers (each of them is 4 bytes long) that serves as Double Indirect File Allocation Table (DIFAT)
        _difat.AddRange(_header.FatSectors);

        int remainingCount = _header.FatSectorCount - _header.FatSectors.Length;
        int difatSector = _header.FirstDifatSector;

        int indicesPerSector = (SectorSize - 4) / 4;
        while (remainingCount > 0)
        {
            // move the position to the next sector 
            SeekSector(difatSector, r);

            // read the sectors 
            _difat.ReadEntries(r, Math.Min(indicesPerSector, remainingCount)); // the remaining sectors count in DIFAT can be less than a full sector

            remainingCount -= Math.Min(indicesPerSector, remainingCount);

            if (remainingCount > 0)
            {
                difatSector = r.ReadInt32();
            }
        }

        // build an array of sector numbers (each of them is 4 bytes long) that serves as File Allocation Table (FAT)
        for (int i = 0; i < _difat.Count; i++)
        {
            // calculate FAT sector position values from FAT sector id values
            SeekSector(_difat[i], r);

            _fat.ReadEntries(r, SectorSize / 4);
        }

        // build an array of sector numbers (each of them is 4 bytes long) that serves as the mini FAT
        List<int> sectorIndices = _fat.GetChain(_header.FirstMiniFatSector);

        for (int i = 0; i < sectorIndices.Count; i++)
        {
            SeekSector(sectorIndices[i], r);

            _miniFat.ReadEntries(r, SectorSize / 4);
        }
    }


    private void ReadDirectory(BinaryReader r)
    {
        // clear the directory entries
        _directory.Clear();

        // calculate the directory stream position values from directory stream id values
        int directoryStart = _header.FirstDirectorySector;
        List<int> sectorIndices = _fat.GetChain(directoryStart);

        for (int i = 0; i < sectorIndices.Count; i++)
        {
            SeekSector(sectorIndices[i], r);

            _directory.ReadEntries(r, SectorSize / EntrySize);
        }

        // a root name written without the space is normalized to "Root Entry"
        if (_directory[0].Name.ToUpper() == RootEntryName.Replace(" ", "").ToUpper())
        {
            _directory[0].Name = RootEntryName;
        }

        // root directory entry's name should start with the first letter of "Root Entry"
        if (!(_directory[0].Name.ToUpper().StartsWith(RootEntryName.ToUpper()[0].ToString())))
        {
            throw new System.Exception(PriraLioResource.resourceManager.GetString("PriraLio.InputStreamIsNotAValidCompoundFileStream"));
        }
        _rootName = _directory[0].Name;

        // get all streams
        for (int i = 1; i < _directory.Count; i++)
        {
            if (_directory[i].Kind == EntryType._c)
            {
                _directory[i].Stream = ReadEntryStream(_directory[i], r);
            }
        }
    }

    private Stream ReadEntryStream(DirectoryEntry e, BinaryReader r)
    {
        if (e == null)
        {
            return null;
        }

        // If a directory entry's stream size is greater than or equal to the cutoff value, the stream is a standard stream. 
        // Otherwise, the stream is a mini stream. All mini streams are stored in the mini stream container (Root Entry's stream).
        if (e.Sequence < _header.MiniStreamCutoff)
        {
            return ReadMiniStream(e.Capacity, e.Sequence, r);
        }

        return ReadStandardStream(e.Capacity, e.Sequence, r);
    }


    /// <summary>
    /// Reads out a specified stream from a compound file
    /// </summary>
    /// <param name="startSector">the first sector of the stream</param>
    /// <param name="streamSize">the stream size (in bytes)</param>
    /// <param name="reader">the binary reader of the compound file</param>
    /// <returns>the stream contents, or null on failure</returns>
    private Stream ReadStandardStream(int startSector, int streamSize, BinaryReader reader)
    {
        // calculate stream sector positions from a stream sector id values
        List<int> sectorIndices = _fat.GetChain(startSector);

        List<SectorRun> runs = GetSectorRuns(sectorIndices);

        bool isBiffReader = this._product is JalneFenBiffRead8;

        int sectorTotal = 0;
        foreach (SectorRun run in runs)
        {
            sectorTotal += run.SectorCount;
        }

        if (isBiffReader && sectorTotal > 20000)
        {
            try
            {

                SegmentNode node = null;
                for (int i = 0; i < runs.Count; i++)
                {
                    SeekSector(runs[i].StartSector, reader);

                    int length = SectorSize * runs[i].SectorCount;

                    if ((i == runs.Count - 1) && ((streamSize % SectorSize) != 0))
                    {
                        length -= (SectorSize - (streamSize % SectorSize));
                    }

                    length = Math.Min(length, (int)(reader.BaseStream.Length - reader.BaseStream.Position));

                    node = new SegmentNode(node, reader.BaseStream.Position, length);
                }

                SegmentedStream segmentedStream = null;
                segmentedStream = new SegmentedStream(reader.BaseStream, node);
                return segmentedStream;
            }
            catch
            {
                return null;
            }


        }

        MemoryStream memoryStream = null;

        try
        {
            memoryStream = new MemoryStream();

            for (int i = 0; i < runs.Count; i++)
            {
                SeekSector(runs[i].StartSector, reader);

                int length = SectorSize * runs[i].SectorCount;

                if (i == runs.Count - 1 && streamSize % SectorSize != 0)
                {
                    length -= SectorSize - streamSize % SectorSize;
                }

                // last sector can have some blank data at the end
                length = Math.Min(length, (int)(reader.BaseStream.Length - reader.BaseStream.Position));

                memoryStream.Write(reader.ReadBytes(length), 0, length);
            }

            memoryStream.Seek(0, SeekOrigin.Begin);

            return memoryStream;

        }
        catch
        {
            if (memoryStream != null)
            {
                memoryStream.Close();
            }

            return null;
        }
    }


    private Stream ReadMiniStream(int streamLocation, int streamSize, BinaryReader reader)
    {
        MemoryStream memoryStream = null;

        try
        {
            // calculate mini-stream positions from a mini stream id values
            List<int> sectorIndices = _miniFat.GetChain(streamLocation);

            // all mini streams are taken from the root stream
            memoryStream = new MemoryStream();

            for (int i = 0; i < sectorIndices.Count; i++)
            {
                SeekMiniSector(sectorIndices[i], reader);

                // the last sector of the mini stream can be less than the mini sector size (because of padding)
                int length = MiniSectorSize;

                if (i == sectorIndices.Count - 1 && streamSize % MiniSectorSize != 0)
                {
                    length = streamSize % MiniSectorSize;
                }

                memoryStream.Write(reader.ReadBytes(length), 0, length);
            }

            memoryStream.Seek(0, SeekOrigin.Begin);

            return memoryStream;
        }
        catch
        {
            if (memoryStream != null)
            {
                memoryStream.Close();
            }

            return null;
        }
    }


    private List<SectorRun> GetSectorRuns(List<int> r)
    {

        // find the first sector
        SectorRun current = new SectorRun(0, 0);
        List<SectorRun> runs = new List<SectorRun>();

        for (int i = 0; i < r.Count; i++)
        {
            // is it the first sector?
            if (current.SectorCount == 0)
            {
                current.StartSector = r[i];
                current.SectorCount = 1;
            }
            else
            {
                // is it continuous with the first one?
                if (r[i] == current.SectorCount + current.StartSector)
                {
                    current.SectorCount++;
                }
                else
                {
                    // collect the current run
                    runs.Add(current);

                    current.SectorCount = 0;

                    // get back one index and start over again
                    i--;
                }
            }
        }

        runs.Add(current);

        return runs;
    }
    private void PrepareForSave() {
      DirectoryEntry rootEntry = _directory[0];

      if (rootEntry.Name != RootEntryName) {
        throw new System.Exception(PriraLioResource.resourceManager.GetString("PriraLio.InvalidRootEntry"));
      }

      if (rootEntry.Kind != EntryType._d || rootEntry.Id != DirectoryEntry.NoIndex || rootEntry.ParentId != DirectoryEntry.NoIndex) {
        throw new System.ArgumentException(PriraLioResource.resourceManager.GetString("PriraLio.InvalidRootEntryProperties"));
      }

      if (_directory.Count > 1 && rootEntry.Index == DirectoryEntry.NoIndex) {
        throw new System.Exception(PriraLioResource.resourceManager.GetString("PriraLio.InvalidChildIDOfRootEntry"));
      }

      PadDirectory();

      // step 1: create the arrays that define the Compound File format

      // a) sectors and mini sectors that are used for storing data
      _difat = new SectorTable();  // DIFAT
      _fat = new SectorTable();  // FAT
      _miniFat = new SectorTable(); // sector numbers used for storing data in mini streams

      // b) variables that control how many sectors and mini sectors are to be used for storing data;
      // the allocation tables take sectors themselves, so the count has to be iterated

      // initial calculations: the first guess of the required sector count
      int directorySectorCount = (int) Math.Ceiling(this._directory.Count * (double)EntrySize / SectorSize); // directory entries
      int streamSectorCount = GetSectorCount() + directorySectorCount; // stream contents
      int miniStreamSectorCount = (int) Math.Ceiling(GetMiniSectorCount() / (double)(SectorSize / MiniSectorSize)); // mini-stream contents
      int totalSectorCount = streamSectorCount + miniStreamSectorCount;


      // loop here till the required sector count reaches a stable number
      int fatStart;
      int directoryStart;
      int fatIndicesPerSector = (SectorSize / 4); // how many FAT indices are there in a FAT sector
      int miniFatIndicesPerSector = (SectorSize / 4);  // how many mini sector indices are there in a FAT sector 
      int difatIndicesPerSector = (SectorSize - 4) / 4; // how many DIFAT indices are there in a DIFAT sector (last index is not used - it's the next DIFAT sector index)

      // the second guess of the required sector counts
      int fatSectorCount = (int) Math.Ceiling(totalSectorCount / (double) fatIndicesPerSector);
      // the header holds a fixed number of indices, the remaining indices must be written in DIFAT chain sectors
      int difatSectorCount = (int) Math.Ceiling(Math.Max(0, fatSectorCount - CompoundHeader.HeaderDifatSlots) / (double) difatIndicesPerSector);
      int miniFatSectorCount = (int) Math.Ceiling(GetMiniSectorCount() / (double) miniFatIndicesPerSector);

      // the next count resulted from the second guess
      int nextTotalSectorCount = streamSectorCount + miniStreamSectorCount + fatSectorCount + difatSectorCount + miniFatSectorCount;

      // reiterate untill we reach a fixed required sector count
      while (nextTotalSectorCount != totalSectorCount) {
        totalSectorCount = nextTotalSectorCount;

        fatSectorCount = (int) Math.Ceiling(totalSectorCount / (double) fatIndicesPerSector);
        difatSectorCount = (int) Math.Ceiling(Math.Max(0, fatSectorCount - CompoundHeader.HeaderDifatSlots) / (double) difatIndicesPerSector);

        nextTotalSectorCount = streamSectorCount + miniStreamSectorCount + fatSectorCount + difatSectorCount + miniFatSectorCount;
      }


      // step 2: Fill the FAT and the DIFAT arrays then fill the header. 

      // allocate the stream sectors
      AllocateStreams();

      int miniFatStart = FreeSectorMarker;

      if (miniStreamSectorCount > 0) {
        // allocate the mini stream container of the root entry
        int miniStreamStart = this._fat.Allocate(miniStreamSectorCount, AllocationType.Chain);
        this._directory[0].Capacity = miniStreamStart;
        this._directory[0].Sequence = GetMiniSectorCount() * MiniSectorSize;

        // allocate the mini FAT sectors
        miniFatStart = this._fat.Allocate(miniFatSectorCount, AllocationType.Chain);
    }

    // allocate the FAT sectors
    fatStart = this._fat.Allocate(fatSectorCount, AllocationType.Fat);

    // allocate the directory sectors
    directoryStart = this._fat.Allocate(directorySectorCount, AllocationType.Chain);

    // allocate the DIFAT sectors
    int difatStart = this._fat.Allocate(difatSectorCount, AllocationType.Difat);

    // record the FAT sector indices in the DIFAT
    for (int i = fatStart; i < fatStart + fatSectorCount; i++) {
      this._difat.Append(i);
    }

    // fill the header
    this._header = new CompoundHeader();
    this._header.FirstMiniFatSector = miniFatStart;
    this._header.MiniFatSectorCount = miniFatSectorCount;
    this._header.FirstDirectorySector = directoryStart;
    this._header.FatSectorCount = this._difat.Count;
    this._header.DifatSectorCount = difatSectorCount;
    this._header.FirstDifatSector = difatSectorCount > 0 ? difatStart : FreeSectorMarker;

    // fill the current header's DIFAT array with indices
    if (difatSectorCount > 0) {
      // fill the DIFAT array - use all header indices
      this._header.FatSectors = new int[CompoundHeader.HeaderDifatSlots];

      for (int i = 0; i < this._header.FatSectors.Length; i++) {
        this._header.FatSectors[i] = this._difat[i];
      }
    }
    else {
      // fill the DIFAT array - use the minimum number of indices and the leave the remaining blank
      this._header.FatSectors = this._difat.ToArray();
    }
  }

    /// <summary>
    /// Adds extra (blank) entries to the directory array 
    /// so the array's length must be divisible by directory sector length.
    /// </summary>
    private void PadDirectory()
    {
        int entriesPerSector = SectorSize / EntrySize;

        // is it divisible?
        if (_directory.Count % entriesPerSector == 0)
        {
            return;
        }

        int paddingCount = entriesPerSector - (_directory.Count % entriesPerSector);

        for (int i = 0; i < paddingCount; i++)
        {
            DirectoryEntry entry = _directory.CreateEntry("");

            entry.Id = DirectoryEntry.NoIndex;
            entry.ParentId = DirectoryEntry.NoIndex;
            entry.Index = DirectoryEntry.NoIndex;
            entry.Kind = EntryType.Deleted;
        }
    }


    /// <summary>
    /// Calculates the number of sectors required to write the stream contents.
    /// </summary>
    private int GetSectorCount()
    {
        int count = 0;

        for (int i = 0; i < _directory.Count; i++)
        {
            DirectoryEntry entry = _directory[i];

            if (entry.IsDeleted == false)
            {
                count += entry.CountRegularSectors();
            }
        }

        return count;
    }


    /// <summary>
    /// Calculates the number of mini sectors required to write the mini stream contents.
    /// </summary>
    private int GetMiniSectorCount()
    {
        int count = 0;

        for (int i = 0; i < _directory.Count; i++)
        {
            DirectoryEntry entry = _directory[i];

            if (entry.IsDeleted == false)
            {
                count += entry.CountMiniSectors();
            }
        }

        return count;
    }


    /// <summary>
    /// Fills the FAT and the mini FAT arrays with the sector id values of the streams. 
    /// </summary>
    private void AllocateStreams()
    {
        for (int i = 0; i < _directory.Count; i++)
        {
            DirectoryEntry entry = _directory[i];

            if (entry.IsDeleted == false)
            {
                // write stream references
                if ((entry.Kind == EntryType._c) && entry.IsMiniStream())
                {
                    // use mini stream sectors
                    int sectorCount = entry.CountMiniSectors();

                    entry.Capacity = this._miniFat.Allocate(sectorCount, AllocationType.Chain);

                    entry.Sequence = (int)entry.Stream.Length;
                }
                else if (entry.Kind == EntryType._c)
                {
                    // use normal sectors
                    int sectorCount = entry.CountRegularSectors();

                    entry.Capacity = this._fat.Allocate(sectorCount, AllocationType.Chain);

                    entry.Sequence = (int)entry.Stream.Length;
                }
            }
        }
    }


    void IDisposable.Dispose()
    {
        // for SpreadWin close all streams
        bool isSpreadWin = (this._product != null && this._product.Product == SupportedProduct.SpreadWin);

        if (isSpreadWin && _directory != null && _directory.Count > 0)
        {
            foreach (DirectoryEntry entry in _directory)
            {
                if (entry.Stream != null)
                {
                    entry.Stream.Close();
                }
            }
        }
    }

    private void WriteContents(BinaryWriter writer)
    {
        // write the header
        this._header.Write(writer);

        // write streams
        for (int i = 0; i < this._directory.Count; i++)
        {
            if (this._directory[i].Kind == EntryType._c && this._directory[i].Capacity != FreeSectorMarker)
            {
                if (this._directory[i].IsMiniStream())
                {
                    SeekMiniSector(this._directory[i].Capacity, writer);
                }
                else
                {
                    SeekSector(this._directory[i].Capacity, writer);
                }

                ((MemoryStream)this._directory[i].Stream).WriteTo(writer.BaseStream);
            }
        }

        // move to the directory sectors
        SeekSector(this._header.FirstDirectorySector, writer);

        // write directory entries
        for (int i = 0; i < this._directory.Count; i++)
        {
            this._directory[i].Write(writer);
        }

        // write the mini FAT
        if (_header.FirstMiniFatSector != FreeSectorMarker)
        {
            SeekSector(_header.FirstMiniFatSector, writer);
            this._miniFat.WriteEntries(writer, 0, this._miniFat.Count);
        }


        // write FAT sectors   
        int index = 0;

        for (int i = 0; i < this._difat.Count; i++)
        {
            SeekSector(this._difat[i], writer);

            // write FAT
            int count = SectorSize / 4;

            this._fat.WriteEntries(writer, index, count);

            index += count;
        }

        index = CompoundHeader.HeaderDifatSlots;

        // if there are more FAT sectors than the header holds, write the DIFAT sector chain ([MS-CFB], 2.5)
        int difatSector = _header.FirstDifatSector;

        int indicesPerSector = (SectorSize - 4) / 4;

        while (index < _header.FatSectorCount)
        {
            // move to the DIFAT sector
            SeekSector(difatSector, writer);

            // write DIFAT (last indice in DIFAT must point to the next DIFAT chain sector)
            _difat.WriteEntries(writer, index, indicesPerSector);

            index += indicesPerSector;

            if (index < _header.FatSectorCount)
            {
                difatSector++;

                // add the next DIFAT sector position (indice)
                writer.Write(difatSector);
            }
            else
            {
                // it's the last sector, so there is no next DIFAT sector 
                writer.Write(EndOfChainMarker);
            }
        }

        writer.Flush();
    }

    private void SeekSector(int r, BinaryReader s)
    {
        long position = CompoundHeader.DefaultSectorSize + SectorSize * ((long)r);

        s.BaseStream.Seek(position, SeekOrigin.Begin);
    }

    private void SeekSector(int r, BinaryWriter s)
    {
        long position = CompoundHeader.DefaultSectorSize + SectorSize * ((long)r);

        s.BaseStream.Seek(position, SeekOrigin.Begin);
    }


    private void SeekMiniSector(int r, BinaryReader s)
    {
        // how many mini sectors fit into a sector
        int miniSectorsPerSector = SectorSize / MiniSectorSize;

        // note: mini streams are stored in chained root stream sectors!
        int sectorIndex = (int)Math.Floor(r / (float)miniSectorsPerSector);
        List<int> sectorIndices = this._fat.GetChain(_directory[0].Capacity);

        SeekSector(sectorIndices[sectorIndex], s);

        // calculate the mini stream sector offset within the sector
        long offset = (r % miniSectorsPerSector) * MiniSectorSize;

        // go to the mini stream sector start
        s.BaseStream.Seek(offset, SeekOrigin.Current);
    }


    private void SeekMiniSector(int r, BinaryWriter s)
    {
        // how many mini sectors fit into a sector
        int miniSectorsPerSector = SectorSize / MiniSectorSize;

        // note: mini streams are stored in chained root stream sectors!
        int sectorIndex = (int)Math.Floor(r / (float)miniSectorsPerSector);
        List<int> sectorIndices = this._fat.GetChain(_directory[0].Capacity);
        SeekSector(sectorIndices[sectorIndex], s);

        // calculate the mini stream sector offset within the sector
        long offset = (r % miniSectorsPerSector) * MiniSectorSize;

        // go to the mini stream sector start
        s.BaseStream.Seek(offset, SeekOrigin.Current);
    }


    private void CollectSiblings(int r, List<int> s)
    {
        // walk the tree in pre-order (left subtree before right subtree) without recursion,
        // visiting every entry at most once
        HashSet<int> visited = new HashSet<int>(s);
        visited.Add(r);

        Stack<int> pending = new Stack<int>();
        pending.Push(r);

        while (pending.Count > 0)
        {
            int node = pending.Pop();

            if (node != r)
            {
                s.Add(node);
            }

            int left = this._directory[node].Id;
            int right = this._directory[node].ParentId;

            // go down-right (pushed first, so it is handled after the left subtree)
            if (right != DirectoryEntry.NoIndex && visited.Add(right))
            {
                pending.Push(right);
            }

            // go down-left
            if (left != DirectoryEntry.NoIndex && visited.Add(left))
            {
                pending.Push(left);
            }
        }
    }


    private void BuildBalancedTree(int rootIndex, int first, int last, List<int> entryIndices)
    {
        if (first >= last)
        {
            return;
        }

        int nodeIndex = entryIndices[rootIndex];

        // left root node
        if (first != rootIndex)
        {
            int leftIndex = first + (rootIndex - first) / 2;

            this._directory[nodeIndex].Id = entryIndices[leftIndex];

            BuildBalancedTree(leftIndex, first, rootIndex - 1, entryIndices);
        }

        // right root node
        if (last != rootIndex)
        {
            int rightIndex = rootIndex + 1 + (last - rootIndex) / 2;

            this._directory[nodeIndex].ParentId = entryIndices[rightIndex];

            BuildBalancedTree(rightIndex, rootIndex + 1, last, entryIndices);
        }
    }

    private void ClearSiblings(List<int> entryIndices)
    {
        for (int i = 0; i < entryIndices.Count; ++i)
        {
            this._directory[entryIndices[i]].Id = DirectoryEntry.NoIndex;
            this._directory[entryIndices[i]].ParentId = DirectoryEntry.NoIndex;
        }
    }

    private void MarkForRemoval(int r)
    {
        DirectoryEntry entry = _directory[r];

        // a storage or the root also takes its children along
        if (entry.Kind == EntryType._d || entry.Kind == EntryType._b)
        {
            // assume the entry we want to remove has a tree
            if (this._directory[r].Index != DirectoryEntry.NoIndex)
            {
                List<int> children = new List<int>();
                children.Add(this._directory[r].Index);

                // collect the tree
                CollectSiblings(this._directory[r].Index, children);

                for (int i = 0; i < children.Count; i++)
                {
                    // mark the child for removal
                    MarkForRemoval(children[i]);
                }
            }
        }
        this._removedEntries.Add(r);
    }

    private void ClearRemovalList()
    {
        this._removedEntries.Clear();
    }

    private void RemoveMarkedEntries()
    {
        for (int p = 0; p < this._removedEntries.Count; p++)
        {
            int removedIndex = this._removedEntries[p];

            // remove the entry
            this._directory.RemoveAt(removedIndex);

            // fix all child relationships as upper indices are gonna be replaced by lower indices
            for (int i = 0; i < this._directory.Count; i++)
            {
                // left child?
                if (this._directory[i].Id > removedIndex)
                {
                    this._directory[i].Id = this._directory[i].Id - 1;
                }

                // right child?
                if (this._directory[i].ParentId > removedIndex)
                {
                    this._directory[i].ParentId = this._directory[i].ParentId - 1;
                }

                // BST child?
                if (this._directory[i].Index > removedIndex)
                {
                    this._directory[i].Index = this._directory[i].Index - 1;
                }
            }

            // fix the remaining indices in the removal list
            for (int i = p + 1; i < this._removedEntries.Count; i++)
            {
                if (this._removedEntries[i] > removedIndex)
                {
                    this._removedEntries[i] = this._removedEntries[i] - 1;
                }
            }
        }

        this._removedEntries.Clear();
    }
    internal CompoundHeader Header
    {
        get { return this._header; }
    }
    internal DirectoryList Directory
    {
        get { return this._directory; }
    }
    internal SectorTable FatSectors
    {
        get { return this._difat; }
    }
    internal SectorTable Sectors
    {
        get { return this._fat; }
    }
    internal SectorTable MiniSectors
    {
        get { return this._miniFat; }
    }
    internal string RootName
    {
        get { return this._rootName; }
    }

    /// <summary>
    /// Represents a part of a directory entry content (stream) as stored on disk 
    /// (see [MS-CFB] for more information).
    /// </summary>
    private class SegmentNode
    {
        /// <summary>
        /// The segment file position.
        /// </summary>
        public long Offset;

        /// <summary>
        /// The segment size (in bytes).
        /// </summary>
        public long Length2;

        /// <summary>
        /// The previous segment in the chain.
        /// </summary>
        public SegmentNode Previous;

        /// <summary>
        /// The next segment in the chain.
        /// </summary>
        public SegmentNode Next;

        /// <summary>
        /// A chain start position (in bytes).
        /// </summary>
        internal long LogicalStart;

        /// <summary>
        /// A chain end position (in bytes).
        /// </summary>
        internal long LogicalEnd;

        /// <summary>
        /// Sets the references and the property values.
        /// </summary>
        /// <param name="previousNode">The previous segment in the chain.</param>
        /// <param name="offset">The segment file position.</param>
        /// <param name="length">The segment size (in bytes).</param>
        public SegmentNode(SegmentNode previousNode, long offset, long length)
        {
            if (previousNode != null)
            {
                this.Previous = previousNode;

                // the previous segment gets the reference to the current segment
                previousNode.Next = this;
            }

            // We are expecting the very end of the chain
            this.Next = null;

            this.Offset = offset;
            this.Length2 = length;
        }


        /// <summary>
        /// Gets the very first segment in the chain.
        /// </summary>
        /// <returns>The very first segment in the chain.</returns>
        public SegmentNode GetFirst()
        {
            SegmentNode node = this;

            while (node.Previous != null)
            {
                node = node.Previous;
            }

            return node;
        }


        /// <summary>
        /// Gets the last segment in the chain.
        /// </summary>
        /// <returns>The last segment in the chain.</returns>
        public SegmentNode GetLast()
        {
            SegmentNode node = this;

            while (node.Next != null)
            {
                node = node.Next;
            }

            return node;
        }


        /// <summary>
        /// Calculates the start and the end positions (in bytes) for all segments in the chain.
        /// </summary>
        public void ComputeLogicalRanges()
        {
            SegmentNode node = this.GetFirst();

            long position = 0;

            while (node != null)
            {
                node.LogicalStart = position;
                position += node.Length2;
                node.LogicalEnd = position - 1;

                node = node.Next;
            }
        }
    }

    /// <summary>
    /// Combines individual segments into one "chained" stream and reads out all segments in one.
    /// </summary>
    private class SegmentedStream : System.IO.Stream
    {
        private System.IO.Stream _baseStream;

        private long _position;

        private SegmentNode _current;

        private long _length;

        public SegmentedStream(System.IO.Stream baseStream, SegmentNode lastNode)
        {
            this._baseStream = baseStream;
            this._current = lastNode;
            this._current.ComputeLogicalRanges();
            this._length = lastNode.GetLast().LogicalEnd + 1;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }


        public override void WriteByte(byte value)
        {
            throw new NotSupportedException();
        }


        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }


        private long GetBasePosition(long position)
        {
            // move the cursor to the prev range object?
            if (position < this._current.LogicalStart && this._current.Previous != null)
            {
                this._current = this._current.Previous;

                return GetBasePosition(position);
            }

            // move the cursor to the next range object?
            if (position > this._current.LogicalEnd && this._current.Next != null)
            {
                this._current = this._current.Next;

                return GetBasePosition(position);
            }

            // return the stream file position
            return this._current.Offset + (position - this._current.LogicalStart);
        }


        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    {
                        this._position = offset;
                        break;
                    }
                case SeekOrigin.Current:
                    {
                        this._position += offset;
                        break;
                    }
                case SeekOrigin.End:
                    {
                        SegmentNode lastNode = this._current.GetLast();
                        this._position = lastNode.LogicalEnd + offset;
                        break;
                    }
            }

            return this._position;
        }


        public override void Flush()
        {
            this._baseStream.Flush();
        }


        public override long Position
        {
            get
            {
                return this._position;
            }
            set
            {
                if (this._position != value)
                {
                    this._position = value;
                }
            }
        }


        public override long Length
        {
            get { return _length; }
        }


        public override bool CanRead
        {
            get { return this._baseStream.CanRead; }
        }


        public override bool CanSeek
        {
            get { return true; }
        }


        public override bool CanWrite
        {
            get { return false; }
        }


        public override int ReadByte()
        {
            this._position++;

            bool movedToNext = false;

            while (this._position > this._current.LogicalEnd)
            {
                if (this._current.Next == null)
                {
                    return -1;
                }

                this._current = this._current.Next;
                movedToNext = true;
            }

            if (movedToNext)
            {
                this._baseStream.Position = this._current.Offset;
            }

            return this._baseStream.ReadByte();
        }


        public override void Close()
        {
            this._baseStream = null;
        }


        public override int Read(byte[] buffer, int offset, int count)
        {
            int totalRead = 0;

            long basePosition = 0;

            // set the cursor position
            if (this._baseStream.Position != (basePosition = this.GetBasePosition(_position)))
            {
                this.SeekBase(basePosition);
            }

            while (count > 0)
            {
                int readCount = (int)Math.Min(this._current.LogicalEnd - this._position + 1, count);

                if (readCount > 0)
                {
                    readCount = this._baseStream.Read(buffer, totalRead + offset, readCount);
                    this._position += readCount;
                    count -= readCount;
                    totalRead += readCount;
                }
                else
                {
                    if (this._current.Next == null)
                    {
                        break;
                    }

                    this._current = this._current.Next;

                    this.SeekBase(this._current.Offset + this._position - this._current.LogicalStart);

                    continue;
                }
            }

            return totalRead;
        }


        private void SeekBase(long target)
        {
            // to seek forward or backward?
            long delta = (target - this._baseStream.Position);


            if (Math.Abs(delta) > target)
            {
                this._baseStream.Seek(target, SeekOrigin.Begin);
            }
            else
            {
                this._baseStream.Seek(delta, SeekOrigin.Current);
            }
        }

        protected override void Dispose(bool disposing)
        {
            this._baseStream = null;
        }
    }

    /// <summary>
    /// Represents a sector start index and a number (size) of continuous 
    /// sectors starting from the start index.
    /// </summary>
    private struct SectorRun
    {
        /// <summary>
        /// The very first sector index.
        /// </summary>
        public int StartSector;

        /// <summary>
        /// The number (size) of continuous sectors.
        /// </summary>
        public int SectorCount;

        /// <summary>
        /// Construct a new instance.
        /// </summary>
        /// <param name="startSector">The very first sector index.</param>
        /// <param name="sectorCount">The number (size) of continuous sectors.</param>
        public SectorRun(int startSector, int sectorCount)
        {
            this.StartSector = startSector;
            this.SectorCount = sectorCount;
        }
    }
}
