/*
 * Stores a long array of objects in two parts. Positions below PackedLimit live in a plain object
 * array (DenseValues) used up to DenseLength. Positions at or above it live in Entries, a
 * key-sorted array of key/value pairs searched by binary search. The indexer, the range edits
 * (InsertRange, RemoveRange, ResetRange, Length) and the static copy, cut and swap helpers all
 * work through this split, and move values across the boundary when a shift carries them past it;
 * CopyElements picks one of four helpers by which side each position lies on. The Seek methods and
 * enumerators walk non-null or null positions across both parts. Custom serialization writes the
 * dense prefix and the entries as parallel arrays, and the deserialization callback rebuilds
 * Entries, also reads an older layout, and raises Changed once any nested arrays it holds have
 * raised theirs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;

/// <summary>
/// When SparseCount goes from zero to positive, its setter pads DenseLength to PackedLimit. Because
/// of this, the dense branches of the indexer and Seek methods treat slots past DenseLength as null
/// and look for entries only from PackedLimit on. The logical length (DeclaredLength) is separate
/// from both parts, and a new array allocates nothing until its first non-null write.
/// </summary>
[Serializable]
internal class SparseArray2 : ISerializable, IDeserializationCallback
{
    /// <summary>
    /// Leaves DeclaredLength at 0 and all storage unallocated; PackedLimit keeps its initial value.
    /// </summary>
    public SparseArray2()
    {
    }

    /// <summary>
    /// Only sets the logical length; every position reads as null and nothing is allocated until a
    /// non-null value is written.
    /// </summary>
    public SparseArray2(int length) : this()
    {
        DeclaredLength = length;
    }

    /// <summary>
    /// The sparse flag is ignored; the result is the same as SparseArray2(length).
    /// </summary>
    [Obsolete]
    public SparseArray2(int length, bool sparse) : this(length)
    {
    }

    /// <summary>
    /// Copies the first min(length, array length) elements: up to PackedLimit of them go into
    /// DenseValues and the rest become one entry per position. Example with the default limit of
    /// 200000, length 250000 and a 300000-element array: slots 0..199999 are dense, and 50000
    /// entries hold keys 200000..249999. A null array gives an all-null array of the given length.
    /// </summary>
    public SparseArray2(int length, Array array) : this(length)
    {
        if (array != null)
        {
            int lowerBound = array.GetLowerBound(0);
            int length2 = Math.Min(length, array.GetUpperBound(0) - lowerBound + 1);
            if (length2 > 0)
            {
                EnsureDenseCapacity(length2);
                Array.Copy(array, DenseValues, Math.Min(length2, PackedLimit));
                // NonNullDenseCount takes the copied count as it is; nulls in the source are not
                // subtracted.
                DenseLength = (NonNullDenseCount = Math.Min(length2, PackedLimit));
                if (length2 > PackedLimit)
                {
                    EnsureEntryCapacity(length2 - PackedLimit);
                    for (int i = 0; i < length2 - PackedLimit; i++)
                    {
                        Entries[i] = new SparseEntry(i + PackedLimit, array.GetValue(i + PackedLimit));
                    }
                    // Assigned after the entries are filled; DenseLength already equals
                    // PackedLimit here, so the setter has nothing to pad.
                    SparseCount = length2 - PackedLimit;
                }
            }
        }
    }

    /// <summary>
    /// Reads either the versioned layout written by GetObjectData (version 1 or 2) or, for a
    /// version below 1, an older layout that is only recorded here. Entries are never built in this
    /// constructor: keys and values wait in pendingKeys and pendingValues until OnDeserialization
    /// runs, after the object graph is complete.
    /// </summary>
    protected SparseArray2(SerializationInfo info, StreamingContext context)
    {
        int @int = info.GetInt32("SparseArray_saveVersion");
        if (@int >= 1)
        {
            DeclaredLength = info.GetInt32("l");
            bool boolean = info.GetBoolean("e");
            // An empty array was saved without storage, so only the length is restored.
            if (boolean)
            {
                return;
            }
            DenseValues = (object[])info.GetValue("a", typeof(object[]));
            // The saved array is exactly DenseLength long, so capacity and length start out equal.
            DenseCapacity = (DenseLength = DenseValues.Length);
            NonNullDenseCount = info.GetInt32("c");
            // Going through the SparseCount setter pads DenseLength when entries exist, using the
            // PackedLimit value current at this point, which is the field's initial value because
            // the saved limit is only read below.
            SparseCount = info.GetInt32("p");
            if (SparseCount > 0)
            {
                pendingKeys = (int[])info.GetValue("i", typeof(int[]));
                pendingValues = (object[])info.GetValue("b", typeof(object[]));
            }
            // Version 1 streams carry no limit, so PackedLimit keeps its initial 200000.
            if (@int > 1)
            {
                PackedLimit = info.GetInt32("MAX_UNPACKED_LENGTH");
                return;
            }
        }
        else
        {
            // legacyFormat tells OnDeserialization to build storage from pendingKeys/pendingValues
            // or from legacyValues.
            legacyFormat = true;
            DeclaredLength = info.GetInt32("l");
            bool boolean2 = info.GetBoolean("p");
            bool boolean3 = info.GetBoolean("b");
            // When the "b" flag is set, only the length is restored. Otherwise the "p" flag
            // chooses between parallel key/value arrays and a single array of values indexed by
            // position.
            if (!boolean3)
            {
                if (boolean2)
                {
                    pendingKeys = (int[])info.GetValue("i", typeof(int[]));
                    pendingValues = (object[])info.GetValue("d", typeof(object[]));
                    return;
                }
                legacyValues = (object[])info.GetValue("d", typeof(object[]));
            }
        }
    }

    /// <summary>
    /// Writes version 2: the logical length, an empty flag, the dense prefix cut to DenseLength,
    /// the non-null counter, the entry count, the entries split into parallel key and value arrays,
    /// and PackedLimit. An empty array writes only the first three values, and the keys match what
    /// the deserialization constructor reads.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        bool flag = IsEmpty;
        info.AddValue("SparseArray_saveVersion", 2);
        info.AddValue("l", DeclaredLength);
        info.AddValue("e", flag);
        if (!flag)
        {
            // Copying only DenseLength slots keeps spare capacity out of the stream.
            object[] array = new object[DenseLength];
            Array.Copy(DenseValues, array, DenseLength);
            info.AddValue("a", array);
            info.AddValue("c", NonNullDenseCount);
            info.AddValue("p", SparseCount);
            if (SparseCount > 0)
            {
                int[] array2 = new int[SparseCount];
                object[] array3 = new object[SparseCount];
                for (int i = 0; i < SparseCount; i++)
                {
                    array2[i] = Entries[i].Key;
                    array3[i] = Entries[i].Value;
                }
                info.AddValue("i", array2);
                info.AddValue("b", array3);
            }
            info.AddValue("MAX_UNPACKED_LENGTH", PackedLimit);
        }
    }

    /// <summary>
    /// Assigning a positive count while the count was zero and DenseLength is not yet PackedLimit
    /// first grows DenseValues to at least PackedLimit and then sets DenseLength to it. Example:
    /// PackedLimit 200000 and DenseLength 10; storing the first entry makes DenseLength 200000, and
    /// the indexer then reads slots 10..199999 from DenseValues, where they hold null.
    /// </summary>
    protected int SparseCount
    {
        get
        {
            return sparseCount;
        }
        set
        {
            if (sparseCount == 0 && DenseLength != PackedLimit && value > 0)
            {
                if (PackedLimit > DenseCapacity)
                {
                    EnsureDenseCapacity(PackedLimit);
                }
                DenseLength = PackedLimit;
            }
            sparseCount = value;
        }
    }

    public bool IsEmpty
    {
        get
        {
            // Decided from the counters alone, without scanning storage.
            return DeclaredLength == 0 || (NonNullDenseCount == 0 && SparseCount == 0);
        }
    }

    /// <summary>
    /// Returns the smallest power of two that is at least value, starting from 32. Value 0 or 32
    /// gives 32, 33 gives 64, and 200000 gives 262144. EnsureDenseCapacity and EnsureEntryCapacity
    /// size their arrays with it, so the capacities they set are powers of two.
    /// </summary>
    int RoundUpCapacity(int value)
    {
        int num = 32;
        while (num < value && num <= MaxArrayLength)
        {
            num <<= 1;
        }
        // A doubling that has wrapped negative is replaced by MaxArrayLength.
        if (num < 0)
        {
            num = MaxArrayLength;
        }
        return num;
    }

    /// <summary>
    /// Replaces DenseValues with a fresh array of RoundUpCapacity(newLength) slots and copies the
    /// first DenseLength values, so it can shrink as well as grow. RemoveSpan and UnpackedLength
    /// pass DenseLength itself to release spare capacity.
    /// </summary>
    protected void EnsureDenseCapacity(int newLength)
    {
        int num = RoundUpCapacity(newLength);
        object[] dest = new object[num];
        if (DenseLength > 0)
        {
            Array.Copy(DenseValues, 0, dest, 0, DenseLength);
        }
        // Keeps the counter within the new capacity.
        if (NonNullDenseCount > num)
        {
            NonNullDenseCount = num;
        }
        DenseValues = dest;
        DenseCapacity = num;
    }

    /// <summary>
    /// Applies the same reallocation rule to Entries: a new array of RoundUpCapacity(newLength)
    /// slots, the first SparseCount entries copied, and SparseCount cut to the new capacity if it
    /// was larger. Used both to grow before inserts and to shrink after removals.
    /// </summary>
    internal void EnsureEntryCapacity(int newLength)
    {
        int num = RoundUpCapacity(newLength);
        SparseEntry[] array = new SparseEntry[num];
        if (SparseCount > 0 && Entries != null)
        {
            Array.Copy(Entries, 0, array, 0, Math.Min(SparseCount, num));
        }
        Entries = array;
        if (SparseCount > num)
        {
            SparseCount = num;
        }
        EntryCapacity = num;
    }

    /// <summary>
    /// Binary search for the first entry slot whose key is at or above key, giving a result in
    /// 0..SparseCount; SparseCount means every stored key is smaller. Example with keys 200000,
    /// 200005, 200010: key 200005 gives 1, 200007 gives 2, 300000 gives 3 and 0 gives 0. The loop
    /// keeps Entries[lo].Key &lt; key &lt;= Entries[hi].Key, with lo starting at -1 and hi at
    /// SparseCount, and the extra test leaves the loop as soon as that bracket no longer holds.
    /// </summary>
    internal int FindEntryIndex(int key)
    {
        int num = -1;
        int num2 = SparseCount;
        while (num2 - num > 1)
        {
            int num3 = num + num2 >> 1;
            if (key <= Entries[num3].Key)
            {
                num2 = num3;
            }
            else
            {
                num = num3;
            }
            if ((num2 < SparseCount && Entries[num2].Key < key) || (0 <= num && key < Entries[num].Key))
            {
                break;
            }
        }
        return num2;
    }

    /// <summary>
    /// Stores obj under a key in Entries and keeps keys ascending. An existing key gets its value
    /// replaced, or is removed when obj is null; a new key is inserted at its sorted position only
    /// when obj is non-null. A key above the last one skips the search and appends. The indexer,
    /// OpenGap and UnpackedLength call it only for positions at or above PackedLimit.
    /// </summary>
    void set(int key, object obj)
    {
        int num;
        if (SparseCount > 0 && key > Entries[SparseCount - 1].Key)
        {
            num = SparseCount;
        }
        else
        {
            num = FindEntryIndex(key);
        }
        // Growing when full also matters for removals. The left shift below reads SparseCount -
        // num slots starting at num + 1, which reaches index SparseCount, and the right shift for
        // inserts writes there.
        if (SparseCount >= EntryCapacity)
        {
            EnsureEntryCapacity(EntryCapacity + 1);
        }
        if (num < SparseCount && key == Entries[num].Key)
        {
            if (obj != null)
            {
                Entries[num].Value = obj;
                return;
            }
            if (SparseCount - num > 0)
            {
                Array.Copy(Entries, num + 1, Entries, num, SparseCount - num);
            }
            SparseCount--;
            return;
        }
        else if (obj != null)
        {
            if (SparseCount - num > 0)
            {
                Array.Copy(Entries, num, Entries, num + 1, SparseCount - num);
            }
            Entries[num].Key = key;
            Entries[num].Value = obj;
            SparseCount++;
        }
    }

    /// <summary>
    /// Returns the slot holding exactly this key, or -1 when FindEntryIndex lands on a larger key
    /// or past the end.
    /// </summary>
    int indexOfKey(int key)
    {
        int num = FindEntryIndex(key);
        if (num < SparseCount && key == Entries[num].Key)
        {
            return num;
        }
        return -1;
    }

    /// <summary>
    /// Reads and writes go to DenseValues below PackedLimit and to Entries from PackedLimit on;
    /// both throw IndexOutOfRangeException outside 0..Length-1.
    /// </summary>
    public object this[int index]
    {
        get
        {
            if (index < 0 || index >= DeclaredLength)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex7"), index.ToString(), DeclaredLength.ToString()));
            }
            // Neither part holds anything counted, so the result is null without touching storage.
            if (NonNullDenseCount == 0 && SparseCount == 0)
            {
                return null;
            }
            if (index >= PackedLimit)
            {
                int num = indexOfKey(index);
                if (num == -1)
                {
                    return null;
                }
                return Entries[num].Value;
            }
            else
            {
                // Dense slots past DenseLength were never written or have been trimmed, so they
                // read as null.
                if (index >= DenseLength)
                {
                    return null;
                }
                return DenseValues[index];
            }
        }
        set
        {
            if (index < 0 || index >= DeclaredLength)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex7"), index.ToString(), DeclaredLength.ToString()));
            }
            // Positions at or above PackedLimit are handled by set, which also removes the entry
            // when value is null.
            if (index >= PackedLimit)
            {
                set(index, value);
                return;
            }
            // flag asks for trailing nulls to be trimmed after the write. It is set only when the
            // write does not extend DenseLength and no entries exist, because with entries
            // DenseLength stays at PackedLimit.
            bool flag = false;
            // Example: with DenseLength 5, writing a non-null value at 9 grows capacity if needed
            // and makes DenseLength 10, with slots 5..8 null. Writing a null past DenseLength does
            // not extend it.
            if (DenseLength <= index && value != null)
            {
                int num = index + 1;
                if (num > DenseCapacity)
                {
                    EnsureDenseCapacity(num);
                }
                DenseLength = num;
            }
            else if (SparseCount == 0)
            {
                flag = true;
            }
            // NonNullDenseCount changes only when a slot inside DenseLength turns from null to
            // non-null or back; replacing one non-null value with another leaves it alone.
            if (index < DenseLength)
            {
                object obj = DenseValues[index];
                if (obj != null && value == null)
                {
                    NonNullDenseCount--;
                }
                else if (obj == null && value != null)
                {
                    NonNullDenseCount++;
                }
            }
            // A null written past DenseCapacity has no slot to go to and needs none.
            if (index < DenseCapacity)
            {
                DenseValues[index] = value;
                // After a null write, firstMove walks DenseLength back past every trailing null.
                // Example: DenseLength 10, slot 9 cleared and slots 6..8 already null gives
                // DenseLength 6.
                if (flag && isNeedPush)
                {
                    firstMove();
                }
            }
        }
    }

    /// <summary>
    /// Lets callers write many nulls without trimming the dense tail after each one; EnableAutoTrim
    /// trims once at the end, when no entries exist.
    /// </summary>
    internal void DisableAutoTrim()
    {
        isNeedPush = false;
    }

    /// <summary>
    /// Restores the flag the indexer setter reads, so later null writes trim again.
    /// </summary>
    internal void EnableAutoTrim()
    {
        isNeedPush = true;
        if (SparseCount == 0)
        {
            firstMove();
        }
    }

    /// <summary>
    /// Lowers DenseLength while the slot just below it is null; capacity, the counter and Entries
    /// are untouched. It is called only when no entries exist, or right after DenseLength has been
    /// extended over a copied span.
    /// </summary>
    void firstMove()
    {
        for (int i = DenseLength - 1; i >= 0; i--)
        {
            if (DenseValues[i] != null)
            {
                break;
            }
            DenseLength--;
        }
    }

    /// <summary>
    /// Reads or moves the boundary between the two parts. Lowering it moves dense values at or
    /// above the new limit into Entries and shrinks DenseValues. Raising it moves entries below the
    /// new limit into DenseValues and drops them from Entries.
    /// </summary>
    public int UnpackedLength
    {
        get
        {
            return PackedLimit;
        }
        set
        {
            // PackedLimit is updated first because set and the SparseCount setter compare against
            // the new limit.
            int num = PackedLimit;
            PackedLimit = value;
            if (num > value && DenseLength > value)
            {
                // The bound is captured first because the first entry that set creates can make
                // the SparseCount setter reset DenseLength to the new PackedLimit. Example: old
                // limit 200000, DenseLength 200000, new limit 150000: slots 150000..199999 that
                // hold values become entries, and those slots are nulled.
                int oldLength = DenseLength;
                for (int i = value; i < oldLength; i++)
                {
                    set(i, DenseValues[i]);
                    DenseValues[i] = null;
                }
                DenseLength = value;
                // This test always holds here, since DenseCapacity is above the new DenseLength,
                // so DenseValues is reallocated to RoundUpCapacity(DenseLength).
                if (DenseCapacity > DenseLength / 2)
                {
                    EnsureDenseCapacity(DenseLength);
                    return;
                }
            }
            else if (num < value)
            {
                // Entries are sorted, so those now below the limit form a prefix. Each one is
                // written to its dense slot, and DenseLength follows the last one moved. Example:
                // the limit is raised to 210000 with entries 200003, 205000 and 220000; the first
                // two move into DenseValues, DenseLength becomes 205001, and 220000 stays as the
                // only entry.
                int i = 0;
                while (i < SparseCount && Entries[i].Key < value)
                {
                    if (DenseCapacity <= Entries[i].Key)
                    {
                        EnsureDenseCapacity(Entries[i].Key + 1);
                    }
                    DenseValues[Entries[i].Key] = Entries[i].Value;
                    NonNullDenseCount++;
                    DenseLength = Entries[i].Key + 1;
                    i++;
                }
                // The moved entries are removed by shifting the rest to the front, and Entries is
                // then reallocated to fit the remaining count.
                if (i > 0)
                {
                    SparseCount -= i;
                    Array.Copy(Entries, i, Entries, 0, SparseCount);
                    if (EntryCapacity > SparseCount / 2)
                    {
                        EnsureEntryCapacity(SparseCount);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Setting a shorter length drops entries at or past it, nulls dense slots past it and cuts
    /// DenseLength to it; growing changes only DeclaredLength. Accepted values are
    /// 0..MaxArrayLength.
    /// </summary>
    public int Length
    {
        get
        {
            return DeclaredLength;
        }
        set
        {
            if (value < 0 || value > MaxArrayLength)
            {
                throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidLength"), value.ToString(), MaxArrayLength.ToString()));
            }
            DeclaredLength = value;
            if (SparseCount > 0)
            {
                // Entries are sorted, so those out of range form a suffix that is removed from the
                // end.
                int i = SparseCount - 1;
                while (i >= 0 && Entries[i].Key >= DeclaredLength)
                {
                    SparseCount--;
                    i--;
                }
                // Entry storage shrinks once fewer than half its slots are in use.
                if (SparseCount < EntryCapacity / 2)
                {
                    EnsureEntryCapacity(SparseCount);
                }
            }
            if (value < DenseLength)
            {
                Array.Clear(DenseValues, value, DenseLength - value);
                DenseLength = value;
            }
        }
    }

    /// <summary>
    /// Hands out DenseValues itself, not a copy. It can be longer than DenseLength, or null, and
    /// writes through it do not update NonNullDenseCount or DenseLength.
    /// </summary>
    public object[] GetDenseValues()
    {
        return DenseValues;
    }

    /// <summary>
    /// One past the highest position holding data: the last entry's key + 1 when entries exist,
    /// otherwise DenseLength. Example: a last entry at key 250000 gives 250001.
    /// </summary>
    public int UsedLength
    {
        get
        {
            if (SparseCount > 0)
            {
                return Entries[SparseCount - 1].Key + 1;
            }
            return DenseLength;
        }
    }

    public static int MaxLength
    {
        get
        {
            return MaxArrayLength;
        }
    }

    /// <summary>
    /// Frees both parts but keeps Length and PackedLimit, so afterwards every position reads as
    /// null.
    /// </summary>
    public void Clear()
    {
        Entries = null;
        DenseValues = null;
        DenseCapacity = 0;
        EntryCapacity = 0;
        NonNullDenseCount = 0;
        SparseCount = 0;
        DenseLength = 0;
    }

    /// <summary>
    /// Nulls start..start + length - 1 without changing Length: RemoveSpan closes the span, then
    /// OpenGap reopens an empty one in its place. Example: with Length 10, ResetRange(2, 3) shifts
    /// 5..9 down to 2..6, then shifts them back to 5..9, leaving 2..4 null.
    /// </summary>
    public void ResetRange(int start, int length)
    {
        if (start < 0 || start >= DeclaredLength)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        if (length < 0)
        {
            throw new ArgumentOutOfRangeException("count");
        }
        if (DeclaredLength < start + length)
        {
            throw new ArgumentException();
        }
        RemoveSpan(start, length);
        OpenGap(start, length);
    }

    /// <summary>
    /// Copies the first count positions of src onto the first count positions of dest. With
    /// newObjects, values that implement ICloneable are cloned rather than shared.
    /// </summary>
    public static void CopyPrefix(SparseArray2 src, SparseArray2 dest, int count, bool newObjects)
    {
        if (src == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullSourceSparseArray"));
        }
        if (dest == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullDestinationSparseArray"));
        }
        if (count <= 0 || count > src.DeclaredLength)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.SourceSparseArrayTooShort"), src.DeclaredLength.ToString()));
        }
        if (count > dest.DeclaredLength)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.DestinationSparseArrayTooShort"), dest.DeclaredLength.ToString()));
        }
        CopyElements(src, 0, dest, 0, count, newObjects);
    }

    /// <summary>
    /// Same as CopyPrefix but with any start positions; both spans must lie within their arrays'
    /// Length.
    /// </summary>
    public static void CopyRange(SparseArray2 src, int srcIndex, SparseArray2 dest, int destIndex, int count, bool newObjects)
    {
        if (src == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullSourceSparseArray"));
        }
        if (srcIndex < 0 || srcIndex >= src.DeclaredLength)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidSourceIndex"), src.DeclaredLength.ToString()));
        }
        if (dest == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullDestinationSparseArray"));
        }
        if (destIndex < 0 || destIndex >= dest.DeclaredLength)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidDestinationIndex"), dest.DeclaredLength.ToString()));
        }
        if (count <= 0 || count > src.DeclaredLength - srcIndex)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.SourceSparseArrayTooShort"), src.DeclaredLength.ToString()));
        }
        if (count > dest.DeclaredLength - destIndex)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.DestinationSparseArrayTooShort"), dest.DeclaredLength.ToString()));
        }
        CopyElements(src, srcIndex, dest, destIndex, count, newObjects);
    }

    /// <summary>
    /// Moves the first count positions of src to dest and nulls them in src. The copy goes through
    /// temp so that dest may be src itself, because the values are taken out before ResetRange
    /// clears them.
    /// </summary>
    public static void CutPrefix(SparseArray2 src, SparseArray2 dest, int count)
    {
        if (src == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullSourceSparseArray"));
        }
        if (dest == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullDestinationSparseArray"));
        }
        if (count <= 0 || count > src.DeclaredLength)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.SourceSparseArrayTooShort"), src.DeclaredLength.ToString()));
        }
        if (count > dest.DeclaredLength)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.DestinationSparseArrayTooShort"), dest.DeclaredLength.ToString()));
        }
        SparseArray2 temp = new SparseArray2(count);
        CopyElements(src, 0, temp, 0, count, false);
        src.ResetRange(0, count);
        CopyElements(temp, 0, dest, 0, count, false);
    }

    /// <summary>
    /// Range form of CutPrefix with the same staging through temp, so src and dest may be one array
    /// with overlapping spans.
    /// </summary>
    public static void CutRange(SparseArray2 src, int srcIndex, SparseArray2 dest, int destIndex, int count)
    {
        if (src == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullSourceSparseArray"));
        }
        if (srcIndex < 0 || srcIndex >= src.DeclaredLength)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidSourceIndex"), src.DeclaredLength.ToString()));
        }
        if (dest == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullDestinationSparseArray"));
        }
        if (destIndex < 0 || destIndex >= dest.DeclaredLength)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidDestinationIndex"), dest.DeclaredLength.ToString()));
        }
        if (count <= 0 || count > src.DeclaredLength - srcIndex)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.SourceSparseArrayTooShort"), src.DeclaredLength.ToString()));
        }
        if (count > dest.DeclaredLength - destIndex)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.DestinationSparseArrayTooShort"), dest.DeclaredLength.ToString()));
        }
        SparseArray2 temp = new SparseArray2(count);
        CopyElements(src, srcIndex, temp, 0, count, false);
        src.ResetRange(srcIndex, count);
        CopyElements(temp, 0, dest, destIndex, count, false);
    }

    /// <summary>
    /// Exchanges the first count positions of src and dest through SwapRanges.
    /// </summary>
    public static void SwapPrefix(SparseArray2 src, SparseArray2 dest, int count)
    {
        if (src == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullSourceSparseArray"));
        }
        if (dest == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullDestinationSparseArray"));
        }
        if (count <= 0 || count > src.DeclaredLength)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.SourceSparseArrayTooShort"), src.DeclaredLength.ToString()));
        }
        if (count > dest.DeclaredLength)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.DestinationSparseArrayTooShort"), dest.DeclaredLength.ToString()));
        }
        SwapRanges(src, 0, dest, 0, count);
    }

    /// <summary>
    /// Exchanges two spans of equal length using temp: dest's span is saved, src's span is copied
    /// over it, then the saved values are copied into src's span. Values are moved, never cloned.
    /// </summary>
    public static void SwapRanges(SparseArray2 src, int srcIndex, SparseArray2 dest, int destIndex, int count)
    {
        if (src == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullSourceSparseArray"));
        }
        if (srcIndex < 0 || srcIndex >= src.DeclaredLength)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidSourceIndex"), src.DeclaredLength.ToString()));
        }
        if (dest == null)
        {
            throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullDestinationSparseArray"));
        }
        if (destIndex < 0 || destIndex >= dest.DeclaredLength)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidDestinationIndex"), dest.DeclaredLength.ToString()));
        }
        if (count <= 0 || count > src.DeclaredLength - srcIndex)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.SourceSparseArrayTooShort"), src.DeclaredLength.ToString()));
        }
        if (count > dest.DeclaredLength - destIndex)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.DestinationSparseArrayTooShort"), dest.DeclaredLength.ToString()));
        }
        SparseArray2 temp = new SparseArray2(count);
        CopyElements(dest, destIndex, temp, 0, count, false);
        CopyElements(src, srcIndex, dest, destIndex, count, false);
        CopyElements(temp, 0, src, srcIndex, count, false);
    }

    /// <summary>
    /// Dense-to-dense run of CopyElements: both spans lie below their arrays' PackedLimit. num2 is
    /// how many source slots exist in src.DenseValues, capped at count, and source positions past
    /// its end, or a missing array, copy as null. Example: src.DenseValues with 64 slots, srcIndex
    /// 60 and count 10 copies 4 slots and clears dest slots destIndex + 4 through destIndex + 9.
    /// </summary>
    static void m_s(SparseArray2 src, int srcIndex, SparseArray2 dest, int destIndex, int count, bool newObjects)
    {
        int num = 0;
        if (dest.DenseCapacity < destIndex + count)
        {
            dest.EnsureDenseCapacity(destIndex + count);
        }
        int num2 = count;
        if (src.DenseValues != null && srcIndex < src.DenseValues.Length)
        {
            num2 = src.DenseValues.Length - srcIndex;
        }
        num2 = Math.Min(num2, count);
        // Here num2 equals count, so the whole span is cleared.
        if (src.DenseValues == null || srcIndex >= src.DenseValues.Length)
        {
            Array.Clear(dest.DenseValues, destIndex, num2);
        }
        else if (newObjects)
        {
            for (num = 0; num < num2; num++)
            {
                if (src.DenseValues[srcIndex + num] is ICloneable)
                {
                    dest.DenseValues[destIndex + num] = ((ICloneable)src.DenseValues[srcIndex + num]).Clone();
                }
                else
                {
                    dest.DenseValues[destIndex + num] = src.DenseValues[srcIndex + num];
                }
            }
        }
        else
        {
            Array.Copy(src.DenseValues, srcIndex, dest.DenseValues, destIndex, num2);
        }
        if (count > num2)
        {
            Array.Clear(dest.DenseValues, destIndex + num2, count - num2);
        }
        // DenseLength is extended over the span and trailing nulls are then trimmed, so a null
        // copied tail does not leave DenseLength past the last value.
        if (dest.DenseLength < destIndex + count)
        {
            dest.DenseLength = destIndex + count;
            dest.firstMove();
        }
        // The counter is raised to at least destIndex + num2 rather than recounted.
        dest.NonNullDenseCount = Math.Max(dest.NonNullDenseCount, destIndex + num2);
    }

    /// <summary>
    /// Dense-to-sparse run of CopyElements: the source span is below src's PackedLimit and the
    /// destination at or above dest's. It counts the non-null source values (num) and finds the
    /// existing dest entries inside the destination span (slots num3 up to num4). It then builds a
    /// new Entries array in which those entries are replaced by one entry per non-null source
    /// value; num5 is the net change in SparseCount.
    /// </summary>
    static void m_t(SparseArray2 src, int srcIndex, SparseArray2 dest, int destIndex, int count, bool newObjects)
    {
        int num = 0;
        int num2 = 0;
        if (src.DenseValues != null)
        {
            num2 = 0;
            num = 0;
            while (num2 < count)
            {
                if (srcIndex + num2 < src.DenseValues.Length && src.DenseValues[srcIndex + num2] != null)
                {
                    num++;
                }
                num2++;
            }
        }
        int num3 = dest.FindEntryIndex(destIndex);
        int num4 = dest.FindEntryIndex(destIndex + count);
        // Example: dest keys 200001, 200003, 200010, destIndex 200000, count 5, and source values
        // non-null at offsets 0 and 2. This gives num = 2, num3 = 0, num4 = 2 and num5 = 0. The
        // new array holds 200000, 200002 and 200010, and SparseCount stays 3.
        int num5 = num - (num4 - num3);
        SparseEntry[] array = new SparseEntry[dest.RoundUpCapacity(num5 + dest.SparseCount)];
        if (src.DenseValues != null)
        {
            if (newObjects)
            {
                num2 = 0;
                num = 0;
                while (num2 < count)
                {
                    if (srcIndex + num2 < src.DenseValues.Length)
                    {
                        // A null is not ICloneable, so null source values fall through both tests
                        // and get no entry.
                        if (src.DenseValues[srcIndex + num2] is ICloneable)
                        {
                            array[num3 + num] = new SparseEntry(destIndex + num2, ((ICloneable)src.DenseValues[srcIndex + num2]).Clone());
                        }
                        else if (src.DenseValues[srcIndex + num2] != null)
                        {
                            array[num3 + num] = new SparseEntry(destIndex + num2, src.DenseValues[srcIndex + num2]);
                        }
                        if (src.DenseValues[srcIndex + num2] != null)
                        {
                            num++;
                        }
                    }
                    num2++;
                }
            }
            else
            {
                num2 = 0;
                num = 0;
                while (num2 < count)
                {
                    if (srcIndex + num2 < src.DenseValues.Length && src.DenseValues[srcIndex + num2] != null)
                    {
                        array[num3 + num] = new SparseEntry(destIndex + num2, src.DenseValues[srcIndex + num2]);
                        num++;
                    }
                    num2++;
                }
            }
        }
        if (dest.Entries != null)
        {
            Array.Copy(dest.Entries, 0, array, 0, num3);
            // Entries after the replaced span land right after the new ones: num4 + num5 equals
            // num3 + num.
            Array.Copy(dest.Entries, num4, array, num4 + num5, dest.SparseCount - num4);
        }
        dest.Entries = array;
        dest.EntryCapacity = array.Length;
        // Assigned through the setter, so a first entry pads dest's DenseLength to PackedLimit.
        dest.SparseCount += num5;
    }

    /// <summary>
    /// Sparse-to-dense run of CopyElements: source positions at or above src's PackedLimit go into
    /// dest.DenseValues. Only the first num4 positions, the part of the span below dest's
    /// PackedLimit, are filled. Values are gathered into a temporary block at key - srcIndex and
    /// copied as a whole, so positions without an entry overwrite dest with null. Example: srcIndex
    /// 200000, entries 200002 and 200008, count 5 gives the block null, null, value, null, null.
    /// </summary>
    static void m_u(SparseArray2 src, int srcIndex, SparseArray2 dest, int destIndex, int count, bool newObjects)
    {
        int num;
        int num2 = 0;
        int num3 = src.FindEntryIndex(srcIndex);
        num2 = 0;
        while (num3 + num2 < src.SparseCount && src.Entries[num3 + num2].Key < srcIndex + count)
        {
            num2++;
        }
        int num4 = Math.Min(Math.Max(dest.PackedLimit - destIndex, 0), count);
        object[] array = new object[num4];
        for (num = 0; num < num2; num++)
        {
            int num5 = src.Entries[num3 + num].Key;
            if (num5 >= srcIndex + num4)
            {
                break;
            }
            if (newObjects && src.Entries[num3 + num].Value is ICloneable)
            {
                array[num5 - srcIndex] = ((ICloneable)src.Entries[num3 + num].Value).Clone();
            }
            else
            {
                array[num5 - srcIndex] = src.Entries[num3 + num].Value;
            }
        }
        if (dest.DenseCapacity < destIndex + num4)
        {
            dest.EnsureDenseCapacity(destIndex + num4);
        }
        Array.Copy(array, 0, dest.DenseValues, destIndex, num4);
        if (dest.DenseLength < destIndex + num4)
        {
            dest.DenseLength = destIndex + num4;
            dest.firstMove();
        }
        dest.NonNullDenseCount = Math.Max(dest.NonNullDenseCount, destIndex + num4);
    }

    /// <summary>
    /// Sparse-to-sparse run of CopyElements: the num2 source entries in the span replace the num3
    /// dest entries in the destination span, each rekeyed by destIndex - srcIndex. dest gets a
    /// newly built Entries array with the surrounding entries copied before and after them.
    /// Example: srcIndex 300000 and destIndex 250000 turn source keys 300001 and 300004 into 250001
    /// and 250004.
    /// </summary>
    static void m_v(SparseArray2 src, int srcIndex, SparseArray2 dest, int destIndex, int count, bool newObjects)
    {
        int num = src.FindEntryIndex(srcIndex);
        int num2 = 0;
        int num3 = 0;
        num2 = 0;
        while (num + num2 < src.SparseCount && src.Entries[num + num2].Key < srcIndex + count)
        {
            num2++;
        }
        int num4 = dest.FindEntryIndex(destIndex);
        num3 = 0;
        while (num4 + num3 < dest.SparseCount && dest.Entries[num4 + num3].Key < destIndex + count)
        {
            num3++;
        }
        int num5 = num2 - num3;
        if (dest.EntryCapacity < dest.SparseCount + num5)
        {
            dest.EnsureEntryCapacity(dest.SparseCount + num5);
        }
        SparseEntry[] array = new SparseEntry[dest.RoundUpCapacity(num5 + dest.SparseCount)];
        if (newObjects)
        {
            for (int i = 0; i < num2; i++)
            {
                object o = src.Entries[num + i].Value;
                if (o is ICloneable)
                {
                    o = ((ICloneable)o).Clone();
                }
                array[num4 + i] = new SparseEntry(destIndex + src.Entries[num + i].Key - srcIndex, o);
            }
        }
        else
        {
            // SparseEntry is a struct, so Array.Copy copies key/value pairs, and rekeying the
            // copies leaves src.Entries untouched even when src is dest.
            if (num2 > 0)
            {
                Array.Copy(src.Entries, num, array, num4, num2);
            }
            for (int i = 0; i < num2; i++)
            {
                array[num4 + i].Key = destIndex + src.Entries[num + i].Key - srcIndex;
            }
        }
        if (dest.Entries != null)
        {
            Array.Copy(dest.Entries, 0, array, 0, num4);
            // Entries that followed the replaced dest span move to num4 + num2, right after the
            // inserted ones.
            Array.Copy(dest.Entries, num4 + num3, array, num4 + num3 + num5, dest.SparseCount - num4 - num3);
        }
        dest.Entries = array;
        // Assigned through the setter, which pads DenseLength to PackedLimit when dest had no
        // entries before.
        dest.SparseCount += num5;
    }

    /// <summary>
    /// Splits a copy into up to four runs by which side of each array's PackedLimit the current
    /// positions fall on: dense to dense (m_s), dense to sparse (m_t), sparse to dense (m_u) and
    /// sparse to sparse (m_v). srcIndex, destIndex and count advance after each run. Example with
    /// both limits 200000, srcIndex 199990, destIndex 199995, count 20: m_s copies 5, m_t copies
    /// the next 5 to 200000..200004, and m_v copies the last 10 from 200000 to 200005.
    /// </summary>
    protected static void CopyElements(SparseArray2 src, int srcIndex, SparseArray2 dest, int destIndex, int count, bool newObjects)
    {
        int num2 = 0;
        int num4 = 0;
        // num2 counts source positions below src's limit and num4 destination positions below
        // dest's, each capped at count.
        if (srcIndex < src.PackedLimit)
        {
            num2 = Math.Min(count, src.PackedLimit - srcIndex);
        }
        if (destIndex < dest.PackedLimit)
        {
            num4 = Math.Min(count, dest.PackedLimit - destIndex);
        }
        if (num2 > 0)
        {
            int num5;
            if (num4 > 0)
            {
                num5 = Math.Min(num2, num4);
                m_s(src, srcIndex, dest, destIndex, num5, newObjects);
                num2 -= num5;
                srcIndex += num5;
                destIndex += num5;
                count -= num5;
            }
            if (num2 > 0)
            {
                m_t(src, srcIndex, dest, destIndex, num2, newObjects);
                destIndex += num2;
                srcIndex += num2;
                count -= num2;
            }
        }
        // Whatever remains now starts at or above src's PackedLimit.
        if (count > 0)
        {
            if (destIndex < dest.PackedLimit)
            {
                int num5 = Math.Min(count, dest.PackedLimit - destIndex);
                m_u(src, srcIndex, dest, destIndex, num5, newObjects);
                destIndex += num5;
                srcIndex += num5;
                count -= num5;
            }
            if (count > 0)
            {
                m_v(src, srcIndex, dest, destIndex, count, newObjects);
            }
        }
    }

    /// <summary>
    /// Inserts length null positions before start, shifting later positions up and growing Length;
    /// start may equal Length to append.
    /// </summary>
    public void InsertRange(int start, int length)
    {
        if (start < 0 || start > DeclaredLength)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex7"), start.ToString(), DeclaredLength.ToString()));
        }
        if (length <= 0 || length + DeclaredLength > MaxArrayLength)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount3"), length.ToString(), (MaxArrayLength - DeclaredLength).ToString()));
        }
        OpenGap(start, length);
    }

    /// <summary>
    /// Shifts positions at and after start up by length, leaving the gap null, and adds length to
    /// DeclaredLength. When the shift would push dense values past PackedLimit, the dense part is
    /// first shifted inside a larger buffer and the overflow is then moved into Entries. Otherwise
    /// entries and dense slots are shifted separately.
    /// </summary>
    protected void OpenGap(int start, int length)
    {
        if (DenseLength + length > PackedLimit && start < DenseLength)
        {
            if (DenseLength > 0 && DenseLength + length > DenseCapacity)
            {
                EnsureDenseCapacity(DenseLength + length);
            }
            Array.Copy(DenseValues, start, DenseValues, start + length, DenseLength - start);
            Array.Clear(DenseValues, start, length);
            DenseLength += length;
            // num dense slots now lie at or above PackedLimit. Example: with PackedLimit 200000
            // and DenseLength 199998, inserting 5 at 100 gives DenseLength 200003 and num 3.
            int num = DenseLength - PackedLimit;
            EnsureEntryCapacity(num + SparseCount);
            if (SparseCount > 0)
            {
                // Existing entries are shifted before the overflow is added, so their keys end up
                // at or above PackedLimit + length. The overflow keys stay below PackedLimit +
                // num, which is no more than that, so set keeps the order.
                for (int i = FindEntryIndex(start); i < SparseCount; i++)
                {
                    Entries[i].Key += length;
                }
            }
            for (int n = 0; n < num; n++)
            {
                // Null overflow slots need no entry. The first set call can also make the
                // SparseCount setter pull DenseLength back to PackedLimit.
                if (DenseValues.GetValue(n + PackedLimit) != null)
                {
                    set(n + PackedLimit, DenseValues.GetValue(n + PackedLimit));
                }
            }
            Array.Clear(DenseValues, PackedLimit, num);
            // The dense part ends exactly at PackedLimit, and NonNullDenseCount is set to that
            // length rather than recounted.
            DenseLength = (NonNullDenseCount = PackedLimit);
        }
        else
        {
            // Entries at or after start move up by length; keys are changed in place, which works
            // because Entries is an array of structs.
            if (SparseCount > 0)
            {
                for (int i = FindEntryIndex(start); i < SparseCount; i++)
                {
                    Entries[i].Key += length;
                }
            }
            if (DenseLength > 0 && DenseLength + length > DenseCapacity)
            {
                EnsureDenseCapacity(DenseLength + length);
            }
            // A start at or past DenseLength means no dense value has to move.
            if (start < DenseLength)
            {
                Array.Copy(DenseValues, start, DenseValues, start + length, DenseLength - start);
                Array.Clear(DenseValues, start, length);
                DenseLength += length;
            }
        }
        DeclaredLength += length;
    }

    /// <summary>
    /// Deletes length positions starting at start, shifting later positions down and shrinking
    /// Length.
    /// </summary>
    public void RemoveRange(int start, int length)
    {
        if (start < 0 || start >= DeclaredLength)
        {
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex7"), start.ToString(), DeclaredLength.ToString()));
        }
        if (length <= 0 || length > DeclaredLength - start)
        {
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidCount3"), length.ToString(), DeclaredLength.ToString()));
        }
        RemoveSpan(start, length);
    }

    /// <summary>
    /// Closes a span in both parts. Entries at or after the span move down by length and entries
    /// inside it are dropped. Any entries that fall below PackedLimit (num tracks the last of them)
    /// are moved into DenseValues after the dense part has been shifted. DeclaredLength goes down
    /// by length, never below 0.
    /// </summary>
    protected void RemoveSpan(int start, int length)
    {
        int num = -1;
        if (SparseCount > 0 && start <= Entries[SparseCount - 1].Key)
        {
            int num2 = FindEntryIndex(start);
            // Entries num2..num3 - 1 lie inside the span, and those from num3 on are rekeyed.
            // Example: keys 200002, 200006, 200012 with start 200000 and length 5 give num2 0 and
            // num3 1; the keys become 200001 and 200007, and 200002 is dropped.
            int num3 = FindEntryIndex(start + length);
            for (int i = num3; i < SparseCount; i++)
            {
                Entries[i].Key -= length;
                if (Entries[i].Key < PackedLimit)
                {
                    num = i;
                }
            }
            if (num2 != num3)
            {
                Array.Copy(Entries, num3, Entries, num2, SparseCount - num3);
                SparseCount -= num3 - num2;
                // num follows its entry to the new slot after the shift; it stays negative when no
                // entry went below the limit.
                num -= num3 - num2;
            }
            if (SparseCount < EntryCapacity / 2)
            {
                EnsureEntryCapacity(SparseCount);
            }
        }
        if (start < DenseLength)
        {
            if (DenseValues != null && DenseLength - start - length > 0)
            {
                Array.Copy(DenseValues, start + length, DenseValues, start, DenseLength - start - length);
            }
            if (DenseValues != null)
            {
                // Clears the vacated tail. Example: DenseLength 10, start 2, length 3 copies slots
                // 5..9 to 2..6 and clears 7..9. With length 8 nothing is copied and slots 2..9 are
                // cleared.
                Array.Clear(DenseValues, Math.Max(start, DenseLength - length), Math.Min(DenseLength - start, length));
                if (DenseLength > start)
                {
                    // Entries 0..num now have keys below PackedLimit and are written into their
                    // dense slots, up to key num4.
                    if (num >= 0)
                    {
                        int num4 = Entries[num].Key;
                        if (num4 > DenseCapacity)
                        {
                            EnsureDenseCapacity(num4);
                        }
                        for (int i = 0; i <= num; i++)
                        {
                            SparseEntry entry = Entries[i];
                            DenseValues[entry.Key] = entry.Value;
                        }
                        // If every entry moved, Entries is cleared and DenseLength ends just after
                        // the highest moved key; otherwise the remaining entries shift to the
                        // front.
                        if (num >= SparseCount - 1)
                        {
                            Array.Clear(Entries, 0, Entries.Length);
                            SparseCount = 0;
                            DenseLength = num4 + 1;
                        }
                        else
                        {
                            Array.Copy(Entries, num + 1, Entries, 0, SparseCount - (num + 1));
                            Array.Clear(Entries, SparseCount - (num + 1), num + 1);
                            SparseCount -= num + 1;
                        }
                    }
                    // With no entries left, DenseLength can drop from PackedLimit back to the last
                    // non-null slot.
                    if (SparseCount == 0)
                    {
                        firstMove();
                    }
                }
            }
            // Dense storage shrinks once less than half of it is in use.
            if (DenseLength < DenseCapacity / 2)
            {
                EnsureDenseCapacity(DenseLength);
            }
        }
        DeclaredLength = Math.Max(0, DeclaredLength - length);
    }

    /// <summary>
    /// Visits every position 0..Length-1 in order, nulls included, and yields the values.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return new SparseEnumerator(this, true, false, 0, DeclaredLength - 1);
    }

    /// <summary>
    /// Advances with SeekNextNonNull, so it yields only non-null values, in ascending position
    /// order.
    /// </summary>
    public IEnumerator GetReverseEnumerator()
    {
        return new SparseEnumerator(this, false, false, 0, DeclaredLength - 1);
    }

    /// <summary>
    /// Moves key to the next position after it that holds a value and returns that value; at the
    /// end key becomes -1 and null is returned. Pass -1 to start from position 0. Dense slots are
    /// scanned one by one, and entries are found with FindEntryIndex.
    /// </summary>
    public object SeekNextValue(ref int key)
    {
        if (key < PackedLimit)
        {
            key++;
            while (key < DenseLength && DenseValues[key] == null)
            {
                key++;
            }
            if (key < DenseLength)
            {
                return DenseValues[key];
            }
            // Past the dense prefix, the first entry at or after key is the next value.
            int num = FindEntryIndex(key);
            if (0 <= num && num < SparseCount)
            {
                key = Entries[num].Key;
                return Entries[num].Value;
            }
            key = -1;
            return null;
        }
        else
        {
            key = FindEntryIndex(key + 1);
            if (key < SparseCount)
            {
                object result = Entries[key].Value;
                key = Entries[key].Key;
                return result;
            }
            key = -1;
            return null;
        }
    }

    /// <summary>
    /// Returns the next non-null position after key and also stores it in key, or -1 in both when
    /// there is none. Example: PackedLimit 200000, dense slots 199990..199999 null, an entry at
    /// 200007, and key 199985. The scan stops at 200000, this[200000] is null, and the recursive
    /// call in the sparse branch finds 200007.
    /// </summary>
    public int SeekNextNonNull(ref int key)
    {
        if (key < PackedLimit - 1)
        {
            key++;
            while (key < DenseLength && DenseValues[key] == null)
            {
                key++;
            }
            // The scan reaches exactly PackedLimit only when DenseLength has reached it; that
            // position belongs to Entries, so it is checked through the indexer.
            if (key != PackedLimit)
            {
                if (key < DenseLength)
                {
                    return key;
                }
                key = -1;
            }
            else
            {
                if (this[key] != null)
                {
                    return key;
                }
                return SeekNextNonNull(ref key);
            }
        }
        else
        {
            key = FindEntryIndex(key + 1);
            if (key < SparseCount)
            {
                key = Entries[key].Key;
            }
            else
            {
                key = -1;
            }
        }
        return key;
    }

    /// <summary>
    /// Returns the nearest non-null position before key and stores it in key, or -1. From the
    /// sparse side it steps to the previous entry, or, when no entry comes before key, to the end
    /// of the dense prefix.
    /// </summary>
    public int SeekPreviousNonNull(ref int key)
    {
        if (key > PackedLimit - 1)
        {
            key = FindEntryIndex(key);
            if (key == 0)
            {
                if (DenseLength == 0)
                {
                    key = -1;
                }
                else
                {
                    key = DenseLength - 1;
                    object obj = DenseValues[key];
                    if (obj != null)
                    {
                        return key;
                    }
                    // The recursive call continues the dense scan below DenseLength - 1 and leaves
                    // its result in key, which is returned below.
                    SeekPreviousNonNull(ref key);
                }
            }
            else if (key <= Entries.Length)
            {
                key = Entries[key - 1].Key;
            }
            else
            {
                key = -1;
            }
        }
        else
        {
            // Starting at or past DenseLength, the last dense slot is taken as the result.
            if (key >= DenseLength)
            {
                key = DenseLength - 1;
            }
            else
            {
                key--;
                while (key >= 0 && DenseValues[key] == null)
                {
                    key--;
                }
            }
            // The scan ends at -1 when nothing earlier is non-null, and -1 is then returned.
            if (key < DenseLength)
            {
                return key;
            }
            key = -1;
        }
        return key;
    }

    /// <summary>
    /// Returns the next null position after key, within Length, and stores it in key, or -1. An
    /// array whose dense part is empty returns -1 at once. On the sparse side the result lies just
    /// past the run of consecutive keys containing or following key. Example: with keys 200000,
    /// 200001, 200002, 200005, starting from 200000 the run ends at 200002, giving 200003; starting
    /// from 200003 the next entry is 200005, more than one ahead, giving 200004.
    /// </summary>
    public int SeekNextNull(ref int key)
    {
        if (DenseLength == 0)
        {
            key = -1;
            return key;
        }
        int num = 1;
        if (key >= PackedLimit)
        {
            int num2;
            if (key > -1)
            {
                num2 = FindEntryIndex(key);
            }
            else
            {
                num2 = -1;
            }
            if (Entries == null || Entries.Length == 0)
            {
                key = -1;
            }
            else
            {
                if (Entries[num2].Key != key && Entries[num2].Key > key + 1)
                {
                    key++;
                    return key;
                }
                int num3 = Entries.Length;
                while (num2 < num3 - 1 && Entries[num2 + 1].Key == Entries[num2].Key + 1)
                {
                    num2++;
                }
                if (Entries[num2].Key == 0)
                {
                    key = -1;
                    return key;
                }
                key = Entries[num2].Key + num;
                if (key < DeclaredLength)
                {
                    return key;
                }
            }
        }
        else
        {
            key++;
            while (key < DenseLength && DenseValues[key] != null)
            {
                key++;
            }
            // Reaching PackedLimit passes the check to the indexer, since that position is stored
            // in Entries.
            if (key != PackedLimit)
            {
                if (key < DeclaredLength)
                {
                    return key;
                }
            }
            else
            {
                if (this[key] == null)
                {
                    return key;
                }
                // PackedLimit held a value, so the search continues in the sparse branch.
                return SeekNextNull(ref key);
            }
        }
        return -1;
    }

    /// <summary>
    /// Counterpart of SeekNextNull going down: returns the nearest null position before key and
    /// stores it in key, or -1. On the sparse side it steps just below the run of consecutive keys
    /// at or before key. A run starting at PackedLimit sends the search to the dense part at
    /// PackedLimit - 1. Example: keys 200003 and 200004 with key 200004 give 200002.
    /// </summary>
    public int SeekPreviousNull(ref int key)
    {
        if (DenseLength == 0)
        {
            key = -1;
            return key;
        }
        int num = -1;
        if (key >= PackedLimit)
        {
            int num2;
            if (key > -1)
            {
                num2 = FindEntryIndex(key);
            }
            else
            {
                num2 = -1;
            }
            if (Entries == null || Entries.Length == 0)
            {
                key = -1;
            }
            else
            {
                if (Entries[num2].Key != key)
                {
                    num2--;
                    if (num2 == -1)
                    {
                        key = -1;
                        return key;
                    }
                    // key is more than one past the previous entry, so key - 1 has no entry and is
                    // null.
                    if (key > Entries[num2].Key + 1)
                    {
                        key--;
                        return key;
                    }
                }
                while (num2 > 0 && Entries[num2].Key == Entries[num2 - 1].Key + 1)
                {
                    num2--;
                }
                if (Entries[num2].Key == PackedLimit)
                {
                    key = PackedLimit - 1;
                    if (this[key] == null)
                    {
                        return key;
                    }
                    return SeekPreviousNull(ref key);
                }
                else if (Entries[num2].Key == 0)
                {
                    key = -1;
                    return key;
                }
                key = Entries[num2].Key + num;
                if (key < DeclaredLength)
                {
                    return key;
                }
            }
        }
        else
        {
            // Dense side: scans down over non-null slots; -1 comes back when every earlier slot is
            // non-null.
            key--;
            while (key >= 0 && DenseValues[key] != null)
            {
                key--;
            }
            if (key < DeclaredLength)
            {
                return key;
            }
        }
        return -1;
    }

    /// <summary>
    /// Includes key itself by starting the search one below it.
    /// </summary>
    public int GetNonNullAtOrAfter(int key)
    {
        key--;
        return SeekNextNonNull(ref key);
    }

    /// <summary>
    /// Searches strictly after key; key is passed by value, so the caller's variable does not
    /// change.
    /// </summary>
    public int GetNextNonNull(int key)
    {
        return SeekNextNonNull(ref key);
    }

    /// <summary>
    /// Walks the offsets in dpt from slot nextI + 1 and returns the first offset whose position
    /// rowIndex + offset holds a value, leaving nextI on it. It returns -1 when nextI is out of
    /// range, or when a position passes the dense prefix below PackedLimit. Positions at or above
    /// PackedLimit go to FindNextSparseOffset, whose merge needs the offsets in ascending order.
    /// </summary>
    public int GetNextNonNullOffset(int rowIndex, List<int> dpt, ref int nextI)
    {
        nextI++;
        int count = dpt.Count;
        if (nextI >= count || nextI < 0)
        {
            return -1;
        }
        int num = dpt[nextI] + rowIndex;
        if (num >= PackedLimit)
        {
            return FindNextSparseOffset(rowIndex, dpt, ref nextI);
        }
        while (num < DenseLength && DenseValues[num] == null)
        {
            nextI++;
            if (nextI >= count)
            {
                break;
            }
            num = dpt[nextI] + rowIndex;
        }
        if (num >= PackedLimit && nextI < count)
        {
            return FindNextSparseOffset(rowIndex, dpt, ref nextI);
        }
        if (num < DenseLength)
        {
            return num - rowIndex;
        }
        return -1;
    }

    /// <summary>
    /// Merges the ascending target positions with the sorted entry keys: an equal pair returns the
    /// offset, a target above the key moves to the next entry, and a target below it moves nextI
    /// on. Example: rowIndex 200000, offsets 3, 5, 9 and entry keys 200004 and 200009; 200003 and
    /// 200005 miss, and 200009 matches, returning 9 with nextI at 2.
    /// </summary>
    int FindNextSparseOffset(int rowIndex, List<int> offsets, ref int nextI)
    {
        int num = offsets[nextI] + rowIndex;
        int num2 = FindEntryIndex(num);
        while (num2 < SparseCount)
        {
            int key = Entries[num2].Key;
            if (num == key)
            {
                return key - rowIndex;
            }
            if (num > key)
            {
                num2++;
            }
            else
            {
                nextI++;
                if (nextI >= offsets.Count)
                {
                    break;
                }
                num = offsets[nextI] + rowIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// Backward counterpart of GetNextNonNullOffset: steps nextI down through dpt and returns the
    /// first offset whose position holds a value, or -1. When the sparse search finds nothing but
    /// offsets remain, the dense loop continues from the offset where that search stopped.
    /// </summary>
    public int GetPreviousNonNullOffset(int rowIndex, List<int> dpt, ref int nextI)
    {
        nextI--;
        int count = dpt.Count;
        if (nextI >= count || nextI < 0)
        {
            return -1;
        }
        int num = dpt[nextI] + rowIndex;
        if (num >= PackedLimit)
        {
            num = FindPreviousSparseOffset(rowIndex, dpt, ref nextI);
            if (num != -1)
            {
                return num;
            }
            if (nextI < 0)
            {
                return -1;
            }
            num = dpt[nextI] + rowIndex;
        }
        // Positions past DenseLength count as null, and the short-circuit keeps them from indexing
        // DenseValues.
        while (num >= DenseLength || DenseValues[num] == null)
        {
            nextI--;
            if (nextI < 0)
            {
                return -1;
            }
            num = dpt[nextI] + rowIndex;
        }
        return num - rowIndex;
    }

    /// <summary>
    /// Backward merge of offsets with entry keys. A target past every entry can never match, so it
    /// is skipped together with the step to the last entry. Example: rowIndex 200000, offsets 2, 6,
    /// 20 with nextI on 20, and keys 200002 and 200006. 200020 is past both, then 200006 matches
    /// and 6 is returned.
    /// </summary>
    int FindPreviousSparseOffset(int rowIndex, List<int> offsets, ref int nextI)
    {
        int num = offsets[nextI] + rowIndex;
        int num2 = FindEntryIndex(num);
        if (num2 == SparseCount)
        {
            num2--;
            nextI--;
            if (nextI < 0)
            {
                return -1;
            }
            num = offsets[nextI] + rowIndex;
        }
        while (num2 >= 0)
        {
            int key = Entries[num2].Key;
            if (num == key)
            {
                return key - rowIndex;
            }
            if (num < key)
            {
                num2--;
            }
            else
            {
                nextI--;
                if (nextI < 0)
                {
                    break;
                }
                num = offsets[nextI] + rowIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// key is passed by value, so only the result reports the position.
    /// </summary>
    internal int GetPreviousNonNull(int key)
    {
        return SeekPreviousNonNull(ref key);
    }

    /// <summary>
    /// Returns the position of the first value, in ascending order, for which value.Equals returns
    /// true, or -1 when none does. Null is rejected because stored nulls are never visited.
    /// </summary>
    public int IndexOf(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        int num = -1;
        object obj;
        do
        {
            obj = SeekNextValue(ref num);
            if (obj != null && value.Equals(obj))
            {
                return num;
            }
        }
        while (num != -1);
        return num;
    }

    /// <summary>
    /// Writes only the non-null elements through the indexer, so positions from PackedLimit on
    /// become entries and NonNullDenseCount counts exactly the non-null dense values.
    /// </summary>
    public static implicit operator SparseArray2(object[] array)
    {
        int lowerBound = array.GetLowerBound(0);
        int num = array.GetUpperBound(0) - lowerBound + 1;
        SparseArray2 sparseArray = new SparseArray2(num);
        for (int i = 0; i < num; i++)
        {
            if (array[lowerBound + i] != null)
            {
                sparseArray[i] = array[lowerBound + i];
            }
        }
        return sparseArray;
    }

    /// <summary>
    /// Expands into a plain array of Length slots: the dense prefix is copied and each entry is
    /// placed at its key; everything else stays null.
    /// </summary>
    public static implicit operator object[](SparseArray2 sparseArray)
    {
        if (sparseArray.NonNullDenseCount == 0 && sparseArray.SparseCount == 0)
        {
            return new object[sparseArray.DeclaredLength];
        }
        object[] array = new object[sparseArray.DeclaredLength];
        int num = 0;
        while (num < sparseArray.DenseLength)
        {
            array[num] = sparseArray.DenseValues[num];
            num++;
        }
        num = 0;
        while (num < sparseArray.SparseCount)
        {
            array[sparseArray.Entries[num].Key] = sparseArray.Entries[num].Value;
            num++;
        }
        return array;
    }

    /// <summary>
    /// Finishes deserialization. A legacy stream is turned into dense values and entries split at
    /// PackedLimit; a current stream has its pending keys and values copied into Entries, using the
    /// SparseCount the constructor already set. Then it subscribes to Changed on every stored value
    /// that is itself a SparseArray2. It raises Changed at once if there are none; otherwise
    /// formulaArray_Changed raises it after each of them has raised theirs.
    /// </summary>
    void IDeserializationCallback.OnDeserialization(object sender)
    {
        if (legacyFormat)
        {
            if (pendingKeys != null && pendingValues != null)
            {
                int num = Math.Min(pendingKeys.Length, pendingValues.Length);
                int num2 = 0;
                // Keys are taken as ascending: the leading run below PackedLimit becomes dense and
                // the rest become entries. Example: keys 5, 9, 200004 with limit 200000 give num2
                // = 2, DenseLength 10 and one entry.
                while (num2 < num && pendingKeys[num2] < PackedLimit)
                {
                    num2++;
                }
                int top = num2 > 0 ? pendingKeys[num2 - 1] + 1 : 0;
                EnsureDenseCapacity(top);
                int i;
                for (i = 0; i < num2; i++)
                {
                    DenseValues[pendingKeys[i]] = pendingValues[i];
                }
                NonNullDenseCount = num2;
                DenseLength = top;
                if (num2 < num)
                {
                    EnsureEntryCapacity(num - num2);
                    for (i = num2; i < num; i++)
                    {
                        Entries[i - num2].Key = pendingKeys[i];
                        Entries[i - num2].Value = pendingValues[i];
                    }
                }
                // Assigned after DenseLength, so the setter pads the dense part to PackedLimit
                // when entries exist.
                SparseCount = num - num2;
            }
            else if (legacyValues != null)
            {
                // Older single-array form: the first PackedLimit values go to DenseValues with
                // only the non-null ones counted, and each non-null value after them becomes an
                // entry, in position order.
                int num3 = legacyValues.Length;
                int num4 = Math.Min(num3, PackedLimit);
                EnsureDenseCapacity(num4);
                Array.Copy(legacyValues, DenseValues, num4);
                NonNullDenseCount = 0;
                int i = 0;
                while (i < num4)
                {
                    if (DenseValues[i] != null)
                    {
                        NonNullDenseCount++;
                    }
                    i++;
                }
                DenseLength = num4;
                if (num4 < num3)
                {
                    EnsureEntryCapacity(num3 - num4);
                    for (i = num4; i < num3; i++)
                    {
                        if (legacyValues[i] != null)
                        {
                            Entries[SparseCount].Key = i;
                            Entries[SparseCount].Value = legacyValues[i];
                            // DenseLength already equals PackedLimit here, because values past it
                            // exist, so the setter has nothing to pad on the first increment.
                            SparseCount++;
                        }
                    }
                }
            }
        }
        else if (SparseCount > 0)
        {
            // Entries were not built in the constructor; the count it set is now used to size
            // them.
            EnsureEntryCapacity(SparseCount);
            for (int i = 0; i < SparseCount; i++)
            {
                Entries[i].Key = pendingKeys[i];
                Entries[i].Value = pendingValues[i];
            }
        }
        // numOfFormulaArray counts nested arrays that have not reported yet; each one unsubscribes
        // and decrements it in formulaArray_Changed.
        int num5 = -1;
        numOfFormulaArray = 0;
        object valueAndKey = SeekNextValue(ref num5);
        while (valueAndKey != null)
        {
            if (valueAndKey is SparseArray2)
            {
                SparseArray2 formulaArray = (SparseArray2)valueAndKey;
                formulaArray.Changed += new EventHandler(formulaArray_Changed);
                numOfFormulaArray++;
            }
            valueAndKey = SeekNextValue(ref num5);
        }
        if (numOfFormulaArray == 0)
        {
            OnChanged(EventArgs.Empty);
            return;
        }
    }

    /// <summary>
    /// Add and remove swap the handler with Interlocked.CompareExchange and retry when another
    /// thread changed it between the read and the swap, so concurrent subscriptions are not lost.
    /// </summary>
    public event EventHandler Changed
    {
        add
        {
            EventHandler eventHandler = changedHandler;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref changedHandler, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler eventHandler = changedHandler;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange(ref changedHandler, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Raised at the end of deserialization; subclasses can override it to react.
    /// </summary>
    protected virtual void OnChanged(EventArgs e)
    {
        if (changedHandler != null)
        {
            changedHandler(this, e);
        }
    }

    /// <summary>
    /// A nested array has finished: it is unsubscribed, and once the last one has reported, this
    /// array raises its own Changed. Removing with a new delegate works because delegates compare
    /// equal by target and method.
    /// </summary>
    void formulaArray_Changed(object sender, EventArgs e)
    {
        SparseArray2 formulaArray = (SparseArray2)sender;
        formulaArray.Changed -= new EventHandler(formulaArray_Changed);
        numOfFormulaArray--;
        if (numOfFormulaArray == 0)
        {
            OnChanged(EventArgs.Empty);
            return;
        }
    }

    #region Property
    /// <summary>
    /// Sum of NonNullDenseCount and the entry count, read from the counters rather than the
    /// storage.
    /// </summary>
    public int TotalNonNullCount
    {
        get
        {
            return NonNullDenseCount + SparseCount;
        }
    }
    #endregion

    /// <summary>
    /// Values for positions 0..PackedLimit - 1, with index equal to position; null until the first
    /// non-null write or copy allocates it.
    /// </summary>
    internal object[] DenseValues;

    /// <summary>
    /// Entries for positions at or above PackedLimit, keys strictly ascending in slots
    /// 0..SparseCount - 1; slots past SparseCount are spare.
    /// </summary>
    internal SparseEntry[] Entries;

    /// <summary>
    /// Length of DenseValues as last allocated.
    /// </summary>
    internal int DenseCapacity;

    /// <summary>
    /// Length of Entries as last allocated.
    /// </summary>
    internal int EntryCapacity;

    /// <summary>
    /// Number of non-null dense slots, kept by the indexer on null/non-null changes; some bulk
    /// paths set it by formula instead of counting.
    /// </summary>
    internal int NonNullDenseCount;

    /// <summary>
    /// Backing field of SparseCount; assigning the property instead also applies its padding rule.
    /// </summary>
    internal int sparseCount;

    /// <summary>
    /// Number of leading dense slots in use; slots past it read as null.
    /// </summary>
    protected int DenseLength;

    /// <summary>
    /// Logical length reported by Length; every index check is made against it, independent of what
    /// is stored.
    /// </summary>
    protected int DeclaredLength;

    const int MinCapacity = 32;

    /// <summary>
    /// Upper bound for Length and for inserts; also caps RoundUpCapacity.
    /// </summary>
    const int MaxArrayLength = int.MaxValue;

    /// <summary>
    /// Same value as PackedLimit's initial value.
    /// </summary>
    internal const int DefaultThreshold = 200000;

    /// <summary>
    /// Entry keys read by the deserialization constructor, held with pendingValues until
    /// OnDeserialization builds Entries from them.
    /// </summary>
    int[] pendingKeys;

    object[] pendingValues;

    /// <summary>
    /// Whole value array from the older layout, split at PackedLimit in OnDeserialization.
    /// </summary>
    object[] legacyValues;

    bool legacyFormat;

    /// <summary>
    /// Nested SparseArray2 values that have not yet raised Changed since deserialization.
    /// </summary>
    int numOfFormulaArray;

    /// <summary>
    /// Matches the version number GetObjectData writes.
    /// </summary>
    const int SparseArray_saveVersion = 2;

    EventHandler changedHandler;

    /// <summary>
    /// Boundary between the two parts: positions below it are stored in DenseValues, the rest in
    /// Entries. Changing it through UnpackedLength moves values across.
    /// </summary>
    internal int PackedLimit = 200000;

    /// <summary>
    /// Read by the indexer setter: when true and no entries exist, writing into the dense part
    /// trims trailing nulls.
    /// </summary>
    bool isNeedPush = true;

    /// <summary>
    /// One stored position and its value. As a struct held in an array, Entries[i].Key can be
    /// changed in place, and Array.Copy duplicates pairs rather than sharing them.
    /// </summary>
    [Serializable]
    internal struct SparseEntry
    {
        public SparseEntry(int key, object value)
        {
            Key = key;
            Value = value;
        }

        public int Key;

        public object Value;
    }

    /// <summary>
    /// Enumerates the owner's positions from start to the end position kept in index, either every
    /// position (byIndex) or only non-null ones. It yields the position itself when isKey is set
    /// and the value otherwise, reading the owner's current state on each step.
    /// </summary>
    private class SparseEnumerator : IEnumerator
    {
        public SparseEnumerator(SparseArray2 sp, bool isByIndex, bool isKeyorValue, int startIndex, int endIndex)
        {
            owner = sp;
            byIndex = isByIndex;
            isKey = isKeyorValue;
            start = startIndex;
            // index holds the last position to visit.
            index = endIndex;
            Reset();
        }

        public object Current
        {
            get
            {
                // position is -1 before the first MoveNext and ends at Length or -1, so Current
                // throws at those points.
                if (position < 0 || position >= owner.Length)
                {
                    throw new InvalidOperationException(SpreadResources.Strings.GetString("RalraNo.CurrentObjectNotExist"));
                }
                if (position >= owner.PackedLimit)
                {
                    // indexOfKey gives -1 when no entry holds this position.
                    int num = owner.indexOfKey(position);
                    if (num == -1)
                    {
                        return null;
                    }
                    if (isKey)
                    {
                        return owner.Entries[num].Key;
                    }
                    return owner.Entries[num].Value;
                }
                else
                {
                    if (isKey)
                    {
                        // Below PackedLimit the position itself is the key.
                        return position;
                    }
                    if (position < owner.DenseLength)
                    {
                        return owner.DenseValues[position];
                    }
                    return null;
                }
            }
        }

        public bool MoveNext()
        {
            if (byIndex)
            {
                position++;
            }
            else
            {
                owner.SeekNextNonNull(ref position);
            }
            // When SeekNextNonNull runs out it sets position to -1, which is below start, so this
            // returns false.
            return start <= position && (position <= index);
        }

        public void Reset()
        {
            // Starts one before start so the first MoveNext lands on start, or on the first
            // non-null position at or after it.
            position = start - 1;
        }

        SparseArray2 owner;

        bool byIndex;

        bool isKey;

        int start;

        int index;

        int position;
    }
}
