/*
 * Stores a list of objects with up to int.MaxValue logical slots in two parts. Indexes below
 * UnpackedLimit live in a plain array (PackedValues); indexes at or above it live in a list of
 * index/value pairs (SparseEntries), kept sorted and searched by binary search. The indexer,
 * insertion, deletion and the static copy, move and swap helpers send each position to one of the
 * two parts, and move values across the boundary when lengths or the limit change. Null means an
 * empty slot. Custom serialization writes both parts with a version number and also reads an older
 * layout; OnDeserialization rebuilds the sparse list and raises Changed once every nested
 * SparseArray2 value has raised its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

/// <summary>
/// Serialization goes through GetObjectData and the protected constructor; the runtime then calls
/// IDeserializationCallback.OnDeserialization, which fills SparseEntries from the saved index and
/// value arrays.
/// </summary>
[Serializable]
class SparseArray2 : ISerializable, IDeserializationCallback {
    /// <summary>
    /// Smallest array GetCapacity hands out; every allocation is this value doubled zero or more
    /// times, so a request for 100 slots yields 128.
    /// </summary>
    private const int MinCapacity = 32;
    private const int maxValue = 2147483647;
    /// <summary>
    /// Same value as the initializer of UnpackedLimit below.
    /// </summary>
    internal const int DefaultUnpackedLimit = 200000;

    /// <summary>
    /// Dense storage for indexes below UnpackedLimit; its length is PackedCapacity, and it is null
    /// before the first write and after Clear.
    /// </summary>
    internal object[] PackedValues;
    /// <summary>
    /// Entries for indexes at or above UnpackedLimit, held in ascending Index order in the first
    /// SparseCount slots; FindSparseIndex's binary search relies on that order.
    /// </summary>
    internal SparseEntry[] SparseEntries;
    /// <summary>
    /// Length of PackedValues as allocated by EnsurePackedCapacity.
    /// </summary>
    internal int PackedCapacity;
    /// <summary>
    /// Length of SparseEntries as allocated by EnsureSparseCapacity or by the copy helpers that
    /// build a new entry array.
    /// </summary>
    internal int SparseCapacity;
    /// <summary>
    /// Number of non-null values in the dense part, which the indexer updates as slots change
    /// between null and non-null.
    /// </summary>
    internal int PackedCount;
    /// <summary>
    /// Backing field for SparseCount; assign through the property so that a count rising from zero
    /// widens the dense part.
    /// </summary>
    internal int sparseCount;
    /// <summary>
    /// One past the last dense slot in use; the indexer raises it to index + 1 on a non-null write,
    /// and TrimPackedLength pulls it back past trailing nulls.
    /// </summary>
    protected int PackedLength;
    /// <summary>
    /// Addressable length reported by Length; it can be far larger than anything stored, since
    /// unwritten slots read as null.
    /// </summary>
    protected int LogicalLength;
    /// <summary>
    /// Parallel index and value arrays read during deserialization and copied into the two parts by
    /// OnDeserialization.
    /// </summary>
    private int[] savedIndexes;
    private object[] savedValues;
    /// <summary>
    /// Whole value array from the older layout without packing, which OnDeserialization splits into
    /// the two parts.
    /// </summary>
    private object[] legacyValues;
    /// <summary>
    /// Set by the deserialization constructor when the saved version is below 1.
    /// </summary>
    private bool isLegacyFormat;
    /// <summary>
    /// Nested SparseArray2 values whose Changed event has not fired since deserialization; this
    /// array raises Changed when the count reaches zero.
    /// </summary>
    private int pendingChildCount;

    /// <summary>
    /// One stored value above the dense part, together with its absolute index.
    /// </summary>
    [Serializable]
    internal struct SparseEntry {
        public int Index;
        public object Value;

        public SparseEntry(int index, object value) {
            this.Index = index;
            this.Value = value;
        }
    }

    /// <summary>
    /// Walks the positions start..end of its owner, either every index or only the non-null ones.
    /// It reads the owner's fields directly on each step, so changes made to the owner during
    /// enumeration show up in what it returns.
    /// </summary>
    private class SparseEnumerator : IEnumerator {
        private SparseArray2 owner;
        private int currentIndex;
        /// <summary>
        /// True visits every index; false jumps to the next non-null index through
        /// NextNonNullIndex.
        /// </summary>
        private bool stepEachIndex;
        /// <summary>
        /// When true, Current yields the position instead of the value.
        /// </summary>
        private bool returnIndexes;
        /// <summary>
        /// Inclusive bounds of the walk.
        /// </summary>
        private int start;
        private int end;

        public SparseEnumerator(SparseArray2 sparseArray, bool stepEachIndex, bool returnIndexes, int start, int end) {
            this.owner = sparseArray;
            this.stepEachIndex = stepEachIndex;
            this.returnIndexes = returnIndexes;
            this.start = start;
            this.end = end;
            this.Reset();
        }

        /// <summary>
        /// Throws before the first MoveNext and after the end, because currentIndex then lies
        /// outside 0..Length-1. Below the limit, the index or the dense slot is returned without
        /// checking whether a value is stored, so in index mode every position there is yielded.
        /// Above the limit, an empty slot yields null in both modes.
        /// </summary>
        public object Current {
            get {
                if (currentIndex < 0 || currentIndex >= this.owner.Length)
                    throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.CurrentObjectNotExist"));

                if (currentIndex < this.owner.UnpackedLimit) {
                    if (returnIndexes)
                        return currentIndex;

                    if (currentIndex < this.owner.PackedLength)
                        return this.owner.PackedValues[currentIndex];

                    return null;
                }

                // Above the limit FindSparseEntry gives the entry at this index, or -1 when no
                // value is stored there.
                int index = this.owner.FindSparseEntry(currentIndex);

                if (index == -1)
                    return null;

                if (returnIndexes)
                    return this.owner.SparseEntries[index].Index;

                return this.owner.SparseEntries[index].Value;
            }
        }

        /// <summary>
        /// In non-null mode, NextNonNullIndex sets currentIndex to -1 when nothing follows; that
        /// fails the start check and ends the walk. In step mode the walk ends once currentIndex
        /// passes end.
        /// </summary>
        public bool MoveNext() {
            if (this.stepEachIndex) {
                currentIndex++;
            } else {
                this.owner.NextNonNullIndex(ref currentIndex);
            }

            return (this.start <= currentIndex) && (currentIndex <= end);
        }

        /// <summary>
        /// Starts one before start, so the first MoveNext lands on start itself, or in non-null
        /// mode on the first non-null index at or after start.
        /// </summary>
        public void Reset() {
            currentIndex = this.start - 1;
        }
    }

    /// <summary>
    /// Setting a positive count while it is zero widens the dense part to exactly UnpackedLimit,
    /// allocating that much capacity if needed. So whenever sparse entries exist, the dense part
    /// spans every index below the limit and the sparse part begins right above it. Example: with
    /// limit 200000 and PackedLength 10, the first sparse entry grows capacity to 262144 and sets
    /// PackedLength to 200000.
    /// </summary>
    protected int SparseCount {
        get { return this.sparseCount; }
        set {
            if (this.sparseCount == 0 && this.PackedLength != this.UnpackedLimit && value > 0) {
                if (this.UnpackedLimit > PackedCapacity)
                    this.EnsurePackedCapacity(this.UnpackedLimit);

                this.PackedLength = this.UnpackedLimit;
            }

            this.sparseCount = value;
        }
    }
    /// <summary>
    /// Index where the dense part ends and sparse entries begin; change it through UnpackedLength,
    /// which also moves stored values across the new boundary.
    /// </summary>
    internal int UnpackedLimit = 200000;
    /// <summary>
    /// When true and no sparse entries exist, each write to the dense part trims trailing nulls
    /// from PackedLength; DisableAutoTrim turns this off for batches of writes.
    /// </summary>
    private bool autoTrim = true;

    public SparseArray2() { }

    /// <summary>
    /// Sets only the logical length; no storage is allocated until a value is written.
    /// </summary>
    public SparseArray2(int length) : this() {
        this.LogicalLength = length;
    }

    /// <summary>
    /// The second argument is ignored; this behaves like the length-only constructor.
    /// </summary>
    [Obsolete]
    public SparseArray2(int length, bool unused)
        : this(length) {
    }

    /// <summary>
    /// Copies the first min(length, element count) values. Those below UnpackedLimit go into the
    /// dense array, and the rest become one sparse entry per index, in ascending order. Example:
    /// with limit 200000 and 200005 values, 200000 go to the dense part and entries are made for
    /// 200000..200004.
    /// </summary>
    public SparseArray2(int length, Array values)
        : this(length) {
        if (values != null) {
            int lowerBound = values.GetLowerBound(0);
            // The element count comes from the array's bounds, so an array with a nonzero lower
            // bound is counted from that bound; length caps the count.
            int total = Math.Min(length, values.GetUpperBound(0) - lowerBound + 1);

            if (total <= 0)
                return;

            EnsurePackedCapacity(total);

            Array.Copy(values, PackedValues, Math.Min(total, this.UnpackedLimit));

            this.PackedLength = this.PackedCount = Math.Min(total, this.UnpackedLimit);

            if (total > this.UnpackedLimit) {
                EnsureSparseCapacity(total - this.UnpackedLimit);

                for (int index = 0; index < total - this.UnpackedLimit; index++)
                    this.SparseEntries[index] = new SparseEntry(index + this.UnpackedLimit, values.GetValue(index + this.UnpackedLimit));

                // PackedLength already equals the limit here, so the setter's widening step
                // changes nothing.
                this.SparseCount = total - this.UnpackedLimit;
            }
        }
    }

    /// <summary>
    /// Reads either the versioned layout written by GetObjectData or an older one. Sparse data is
    /// only parked in savedIndexes and savedValues here; OnDeserialization turns it into
    /// SparseEntries.
    /// </summary>
    protected SparseArray2(SerializationInfo info, StreamingContext context) {
        bool isEmpty;
        int version = info.GetInt32("SparseArray_saveVersion");

        if (version >= 1) {
            this.LogicalLength = info.GetInt32("l");

            // An empty array saves only its length and this flag.
            isEmpty = info.GetBoolean("e");

            if (isEmpty)
                return;

            this.PackedValues = (object[])info.GetValue("a", typeof(object[]));
            // GetObjectData writes exactly PackedLength dense slots, so the array read back gives
            // both the capacity and the used length.
            this.PackedCapacity = this.PackedLength = this.PackedValues.Length;
            this.PackedCount = info.GetInt32("c");

            // Version 1 data carries no limit and keeps the field default. The limit is read
            // before SparseCount is set, whose setter widens the dense part to the limit.
            if (version > 1)
                this.UnpackedLimit = info.GetInt32("MAX_UNPACKED_LENGTH");

            // SparseEntries stays unallocated until OnDeserialization, even though the count is
            // already set here.
            this.SparseCount = info.GetInt32("p");

            if (this.SparseCount > 0) {
                this.savedIndexes = (int[])info.GetValue("i", typeof(int[]));
                this.savedValues = (object[])info.GetValue("b", typeof(object[]));
            }

            return;
        }

        // Older layout: here key p is a packed flag and b an empty flag, whereas in the newer
        // layout p is the sparse count and b the sparse values.
        this.isLegacyFormat = true;

        this.LogicalLength = info.GetInt32("l");

        bool isPacked = info.GetBoolean("p");
        isEmpty = info.GetBoolean("b");

        if (isEmpty)
            return;

        // A packed save holds parallel index and value arrays; otherwise d is the full value
        // array.
        if (isPacked) {
            this.savedIndexes = (int[])info.GetValue("i", typeof(int[]));
            this.savedValues = (object[])info.GetValue("d", typeof(object[]));
        } else {
            this.legacyValues = (object[])info.GetValue("d", typeof(object[]));
        }
    }

    /// <summary>
    /// Writes version 2, the logical length and an empty flag. A non-empty array adds the dense
    /// slots cut to PackedLength, PackedCount, SparseCount, the sparse entries split into an index
    /// array and a value array, and finally the limit. The deserialization constructor reads the
    /// same keys back.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
        info.AddValue("SparseArray_saveVersion", 2);
        info.AddValue("l", this.LogicalLength);
        info.AddValue("e", this.IsEmpty);

        if (this.IsEmpty)
            return;

        // Copying only PackedLength slots keeps unused capacity out of the saved data.
        object[] data = new object[this.PackedLength];
        Array.Copy(this.PackedValues, data, this.PackedLength);

        info.AddValue("a", data);
        info.AddValue("c", this.PackedCount);
        info.AddValue("p", this.SparseCount);

        if (this.SparseCount > 0) {
            int[] indexes = new int[this.SparseCount];
            object[] values = new object[this.SparseCount];

            for (int index = 0; index < this.SparseCount; index++) { 
                indexes[index] = this.SparseEntries[index].Index;
                values[index] = this.SparseEntries[index].Value;
            }

            info.AddValue("i", indexes);
            info.AddValue("b", values);
        }

        info.AddValue("MAX_UNPACKED_LENGTH", this.UnpackedLimit);
    }

    /// <summary>
    /// True when the length is zero, or when neither part holds a counted value.
    /// </summary>
    public bool IsEmpty {
        get { return (this.LogicalLength == 0 || (this.PackedCount == 0 && this.SparseCount == 0)); }
    }

    /// <summary>
    /// Doubles MinCapacity until it reaches required, so requests of 0 to 32 give 32, 33 gives 64,
    /// and 200000 gives 262144. The result is not compared with the current capacity, so callers
    /// use it to shrink as well as grow.
    /// </summary>
    private int GetCapacity(int required) {
        int capacity = MinCapacity;

        while ((capacity < required) && (capacity <= maxValue))
            capacity <<= 1;

        if (capacity < 0)
            capacity = 0x7fffffff;

        return capacity;
    }

    /// <summary>
    /// Reallocates PackedValues at GetCapacity(required), even when that is smaller than now, and
    /// copies the first PackedLength slots. DeleteRange and UnpackedLength use it to shrink the
    /// array. PackedCount is clamped to the new capacity.
    /// </summary>
    protected void EnsurePackedCapacity(int required) {
        int capacity = this.GetCapacity(required);
        object[] values = new object[capacity];

        if (this.PackedLength > 0)
            Array.Copy(this.PackedValues, 0, values, 0, this.PackedLength);

        if (this.PackedCount > capacity)
            this.PackedCount = capacity;

        this.PackedValues = values;
        PackedCapacity = capacity;
    }

    /// <summary>
    /// Same scheme for SparseEntries: a fresh array sized by GetCapacity, the first SparseCount
    /// entries copied over, and SparseCount cut back if the new array is smaller.
    /// </summary>
    internal void EnsureSparseCapacity(int required) {
        int capacity = this.GetCapacity(required);
        SparseEntry[] entries = new SparseEntry[capacity];

        if (this.SparseCount > 0 && this.SparseEntries != null)
            Array.Copy(this.SparseEntries, entries, Math.Min(this.SparseCount, capacity));

        this.SparseEntries = entries;

        if (this.SparseCount > capacity)
            this.SparseCount = capacity;

        this.SparseCapacity = capacity;
    }

    /// <summary>
    /// Binary search over the first SparseCount entries for the first position whose Index is at
    /// least index, or SparseCount when every entry is smaller. low stays on a position whose Index
    /// is below index (or -1), and high on one whose Index is at least index (or SparseCount).
    /// Example: for indexes 200003, 200010 and 200020, searching 200010 gives 1, 200011 gives 2 and
    /// 300000 gives 3.
    /// </summary>
    internal int FindSparseIndex(int index) {
        int low = -1;
        int high = this.SparseCount;

        while ((high - low) > 1) {
            int middle = (low + high) >> 1;

            if (index <= this.SparseEntries[middle].Index)
                high = middle;
            else
                low = middle;

            if (((high < this.SparseCount) && (this.SparseEntries[high].Index < index)) || ((0 <= low) && (index < this.SparseEntries[low].Index)))
                break;
        }

        return high;
    }

    /// <summary>
    /// Stores value at index among the sorted entries. A non-null value replaces an existing entry
    /// or is inserted in order; null removes an existing entry; null for an absent index changes
    /// nothing. The dense part and PackedCount are not touched.
    /// </summary>
    private void SetSparseValue(int index, object value) {
        int position;

        // An index above the last entry goes at the end without a binary search.
        if (this.SparseCount > 0 && index > this.SparseEntries[this.SparseCount - 1].Index)
            position = this.SparseCount;
        else
            position = this.FindSparseIndex(index);

        // Growing before the shifts keeps one spare slot, because both Array.Copy calls below read
        // or write the slot at SparseCount.
        if (this.SparseCount >= this.SparseCapacity)
            this.EnsureSparseCapacity(this.SparseCapacity + 1);

        if (position < this.SparseCount && index == this.SparseEntries[position].Index) {
            if (value != null) {
                this.SparseEntries[position].Value = value;
                return;
            }

            if (this.SparseCount - position > 0)
                Array.Copy(this.SparseEntries, position + 1, this.SparseEntries, position, this.SparseCount - position);

            // The decrement goes through the property; removing the last entry leaves the dense
            // part at the limit.
            this.SparseCount--;
        } else {
            if (value != null) {
                if (this.SparseCount - position > 0)
                    Array.Copy(this.SparseEntries, position, this.SparseEntries, position + 1, this.SparseCount - position);

                this.SparseEntries[position].Index = index;
                this.SparseEntries[position].Value = value;
                // Through the setter, the first entry widens the dense part to the limit.
                this.SparseCount++;
            }
        }
    }

    /// <summary>
    /// Returns the position of the entry holding exactly index, or -1.
    /// </summary>
    private int FindSparseEntry(int index) {
        int position = this.FindSparseIndex(index);

        if (position < this.SparseCount && index == this.SparseEntries[position].Index)
            return position;

        return -1;
    }

    /// <summary>
    /// Reads and writes are routed by UnpackedLimit: indexes at or above it use the sorted entries,
    /// and those below it use PackedValues. Any index outside 0..Length-1 throws
    /// IndexOutOfRangeException with a resource message.
    /// </summary>
    public object this[int index] {
        get {
            if (index < 0 || index >= this.LogicalLength)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex7"), index.ToString(), this.LogicalLength.ToString()));

            // With nothing counted, reads return null without touching arrays that may not be
            // allocated yet.
            if (this.PackedCount == 0 && this.SparseCount == 0)
                return null;

            if (index >= this.UnpackedLimit) {
                int position = this.FindSparseEntry(index);

                if (position == -1)
                    return null;
                
                return this.SparseEntries[position].Value;
            }

            // Slots between PackedLength and the limit hold nothing.
            if (index >= this.PackedLength)
                return null;
            
            return this.PackedValues[index];
        }
        set {
            if (index < 0 || index >= LogicalLength)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex7"), index.ToString(), this.LogicalLength.ToString()));

            if (index >= this.UnpackedLimit) {
                this.SetSparseValue(index, value);
                return;
            }

            bool trimNeeded = false;

            // A non-null write past the used dense length extends it to index + 1, growing
            // capacity first. Example: with PackedLength 3, writing index 9 sets it to 10 and
            // leaves 3..8 null.
            if (this.PackedLength <= index && value != null) {
                int newLength = index + 1;

                if (newLength > PackedCapacity)
                    this.EnsurePackedCapacity(newLength);

                this.PackedLength = newLength;
            } else if (this.SparseCount == 0) {
                trimNeeded = true;
            }

            // PackedCount follows only null/non-null transitions, so replacing one value with
            // another leaves it unchanged.
            if (index < this.PackedLength) {
                object oldValue = this.PackedValues[index];

                if (oldValue != null && value == null)
                    PackedCount--;
                else if (oldValue == null && value != null)
                    PackedCount++;
            }

            // A null write beyond the allocated capacity has nothing to clear and is skipped.
            if (index < this.PackedCapacity) {
                this.PackedValues[index] = value;

                if (trimNeeded && this.autoTrim)
                    this.TrimPackedLength();
            }
        }
    }

    /// <summary>
    /// Stops the indexer from trimming PackedLength after each write; pair it with EnableAutoTrim.
    /// </summary>
    internal void DisableAutoTrim() {
        this.autoTrim = false;
    }

    /// <summary>
    /// Turns trimming back on and trims once, covering the writes made in the meantime.
    /// </summary>
    internal void EnableAutoTrim() {
        this.autoTrim = true;
        this.TrimPackedLength();
    }

    /// <summary>
    /// Walks back from PackedLength over null slots. Example: a, null, b, null, null with
    /// PackedLength 5 ends at 3.
    /// </summary>
    private void TrimPackedLength() {
        int index;

        for (index = this.PackedLength - 1; (index >= 0) && (PackedValues[index] == null); index--)
            this.PackedLength--;
    }

    /// <summary>
    /// Moves the boundary between the two parts and relocates stored values that now fall on the
    /// other side.
    /// </summary>
    public int UnpackedLength {
        get { return this.UnpackedLimit; }
        set {
            int oldLimit = this.UnpackedLimit;
            this.UnpackedLimit = value;
            int index;
            // Lowering the limit below the used dense length moves each slot from the new limit up
            // to the old length into sparse entries and clears it; SetSparseValue skips the nulls.
            // oldLength is taken first because the first entry added can raise SparseCount from
            // zero, and the setter then resets PackedLength to the new limit.
            if (oldLimit > value && this.PackedLength > value) {
                int oldLength = this.PackedLength;

                for (index = value; index < oldLength; index++) {
                    SetSparseValue(index, this.PackedValues[index]);
                    this.PackedValues[index] = null;
                }

                this.PackedLength = value;

                // When the capacity exceeds half the new length, the dense array is reallocated at
                // GetCapacity of that length, for example 1024 slots for a limit of 1000.
                if (this.PackedCapacity > this.PackedLength / 2)
                    this.EnsurePackedCapacity(this.PackedLength);
            } else if (oldLimit < value) {
                for (index = 0; index < this.SparseCount && this.SparseEntries[index].Index < value; ++index) {
                    if (this.PackedCapacity <= this.SparseEntries[index].Index)
                        this.EnsurePackedCapacity(this.SparseEntries[index].Index + 1);

                    this.PackedValues[this.SparseEntries[index].Index] = this.SparseEntries[index].Value;
                }

                // PackedLength becomes one past the last moved index, the moved entries are
                // dropped from the front, and the remaining entries shift down.
                if (index > 0) {
                    this.PackedLength = this.SparseEntries[index - 1].Index + 1;
                    this.SparseCount -= index;

                    Array.Copy(this.SparseEntries, index, this.SparseEntries, 0, this.SparseCount);

                    if (this.SparseCapacity > this.SparseCount / 2)
                        this.EnsureSparseCapacity(this.SparseCount);
                }
            }
        }
    }

    /// <summary>
    /// A smaller length drops sparse entries at or beyond it and clears dense slots beyond it. A
    /// larger length only changes LogicalLength, since the new slots read as null.
    /// </summary>
    public int Length {
        get { return LogicalLength; }
        set {
            int num;

            if (value < 0 || value > int.MaxValue) {
                num = int.MaxValue;
                throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidLength"), value.ToString(), num.ToString()));
            }

            num = this.LogicalLength;
            this.LogicalLength = value;

            if (this.SparseCount > 0) {
                // Entries are sorted, so removing them only needs SparseCount to be cut back from
                // the end.
                for (int index = this.SparseCount - 1; index >= 0 && this.SparseEntries[index].Index >= this.LogicalLength; index--)
                    num = this.SparseCount--;

                // Shrinks the sparse array once less than half of it is in use.
                if (this.SparseCount < this.SparseCapacity / 2)
                    this.EnsureSparseCapacity(this.SparseCount);
            }

            // Array.Clear drops the references, so cut values are not kept alive by the dense
            // array.
            if (value < this.PackedLength) {
                Array.Clear(this.PackedValues, value, this.PackedLength - value);
                this.PackedLength = value;
            }
        }
    }

    /// <summary>
    /// Returns the internal dense array itself, sized by capacity rather than PackedLength, or null
    /// if nothing is allocated. Writes through it bypass PackedCount and PackedLength.
    /// </summary>
    public object[] GetPackedValues() {
        return this.PackedValues;
    }

    /// <summary>
    /// One past the highest stored index: the last sparse entry's index + 1 when entries exist,
    /// otherwise PackedLength. Example: a last entry at 200007 gives 200008.
    /// </summary>
    public int PopulatedEnd {
        get {
            if (this.SparseCount > 0)
                return this.SparseEntries[this.SparseCount - 1].Index + 1;
            
            return this.PackedLength;
        }
    }

    /// <summary>
    /// Equal to int.MaxValue, the bound the Length setter checks against.
    /// </summary>
    public static int MaxLength {
        get { return 0x7fffffff; }
    }

    /// <summary>
    /// Drops both arrays and all counts but keeps LogicalLength, so every slot then reads as null;
    /// storage is reallocated on the next write.
    /// </summary>
    public void Clear() {
        this.SparseEntries = null;
        this.PackedValues = null;
        this.PackedCapacity = 0;
        this.SparseCapacity = 0;
        this.PackedCount = 0;
        this.SparseCount = 0;
        this.PackedLength = 0;
    }

    /// <summary>
    /// Empties index..index+count-1 without moving later values: DeleteRange removes the slots and
    /// InsertCore puts back as many empty ones. Example: with length 10, ClearRange(2, 3) shrinks
    /// the array to 7 and grows it back to 10, leaving 2..4 null and 5..9 in place.
    /// </summary>
    public void ClearRange(int index, int count) {
        if (index < 0 || index >= this.LogicalLength)
            throw new ArgumentOutOfRangeException("index");

        if (count < 0)
            throw new ArgumentOutOfRangeException("count");

        if (this.LogicalLength < index + count)
            throw new ArgumentException();

        this.DeleteRange(index, count);
        this.InsertCore(index, count);
    }

    /// <summary>
    /// Copies the first count slots of source onto the first count slots of destination. With
    /// isCopy, values that implement ICloneable are cloned; otherwise the references are shared.
    /// </summary>
    public static void Copy(SparseArray2 source, SparseArray2 destination, int count, bool isCopy) {
        if (source == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullSourceSparseArray"));

        if (destination == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullDestinationSparseArray"));

        if (count <= 0 || count > source.LogicalLength)
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SourceSparseArrayTooShort"), source.LogicalLength.ToString()));

        if (count > destination.LogicalLength)
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.DestinationSparseArrayTooShort"), destination.LogicalLength.ToString()));

        CopyElements(source, 0, destination, 0, count, isCopy);
    }

    /// <summary>
    /// Like Copy but between arbitrary start indexes; count must fit in both arrays from their
    /// starts.
    /// </summary>
    public static void CopyRange(SparseArray2 source, int sourceIndex, SparseArray2 destination, int destinationIndex, int count, bool isCopy) {
        if (source == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullSourceSparseArray"));

        if (sourceIndex < 0 || sourceIndex >= source.LogicalLength)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSourceIndex"), source.LogicalLength.ToString()));

        if (destination == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullDestinationSparseArray"));

        if (destinationIndex < 0 || destinationIndex >= destination.LogicalLength)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDestinationIndex"), destination.LogicalLength.ToString()));

        if (count <= 0 || count > (source.LogicalLength - sourceIndex))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SourceSparseArrayTooShort"), source.LogicalLength.ToString()));

        if (count > (destination.LogicalLength - destinationIndex))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.DestinationSparseArrayTooShort"), destination.LogicalLength.ToString()));

        CopyElements(source, sourceIndex, destination, destinationIndex, count, isCopy);
    }

    /// <summary>
    /// Moves the first count slots in three steps: the values go into a temporary array, the source
    /// range is emptied with ClearRange, and the temporary values are written to the destination.
    /// Holding the values apart lets source and destination be the same array without the clearing
    /// erasing what is being moved.
    /// </summary>
    public static void Move(SparseArray2 source, SparseArray2 destination, int count) {
        if (source == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullSourceSparseArray"));

        if (destination == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullDestinationSparseArray"));

        if (count <= 0 || count > source.LogicalLength)
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SourceSparseArrayTooShort"), source.LogicalLength.ToString()));

        if (count > destination.LogicalLength)
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.DestinationSparseArrayTooShort"), destination.LogicalLength.ToString()));

        SparseArray2 buffer = new SparseArray2(count);
        CopyElements(source, 0, buffer, 0, count, false);
        source.ClearRange(0, count);
        CopyElements(buffer, 0, destination, 0, count, false);
    }

    /// <summary>
    /// Same three steps as Move over arbitrary ranges; where the two ranges overlap in one array,
    /// the destination values win and the rest of the source range ends up empty.
    /// </summary>
    public static void MoveRange(SparseArray2 source, int sourceIndex, SparseArray2 destination, int destinationIndex, int count) {
        if (source == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullSourceSparseArray"));

        if (sourceIndex < 0 || sourceIndex >= source.LogicalLength)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSourceIndex"), source.LogicalLength.ToString()));

        if (destination == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullDestinationSparseArray"));

        if (destinationIndex < 0 || destinationIndex >= destination.LogicalLength)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDestinationIndex"), destination.LogicalLength.ToString()));

        if (count <= 0 || count > (source.LogicalLength - sourceIndex))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SourceSparseArrayTooShort"), source.LogicalLength.ToString()));

        if (count > (destination.LogicalLength - destinationIndex))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.DestinationSparseArrayTooShort"), destination.LogicalLength.ToString()));

        SparseArray2 buffer = new SparseArray2(count);

        CopyElements(source, sourceIndex, buffer, 0, count, false);
        source.ClearRange(sourceIndex, count);
        CopyElements(buffer, 0, destination, destinationIndex, count, false);
    }

    /// <summary>
    /// Exchanges the first count slots through SwapRange.
    /// </summary>
    public static void Swap(SparseArray2 source, SparseArray2 destination, int count) {
        if (source == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullSourceSparseArray"));

        if (destination == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullDestinationSparseArray"));

        if (count <= 0 || count > source.LogicalLength)
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SourceSparseArrayTooShort"), source.LogicalLength.ToString()));

        if (count > destination.LogicalLength)
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.DestinationSparseArrayTooShort"), destination.LogicalLength.ToString()));

        SwapRange(source, 0, destination, 0, count);
    }

    /// <summary>
    /// A temporary array saves the destination range before the source overwrites it, then goes
    /// into the source range.
    /// </summary>
    public static void SwapRange(SparseArray2 source, int sourceIndex, SparseArray2 destination, int destinationIndex, int count) {
        if (source == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullSourceSparseArray"));

        if (sourceIndex < 0 || sourceIndex >= source.LogicalLength)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSourceIndex"), source.LogicalLength.ToString()));

        if (destination == null)
            throw new ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullDestinationSparseArray"));

        if (destinationIndex < 0 || destinationIndex >= destination.LogicalLength)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidDestinationIndex"), destination.LogicalLength.ToString()));

        if (count <= 0 || count > (source.LogicalLength - sourceIndex))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.SourceSparseArrayTooShort"), source.LogicalLength.ToString()));

        if (count > (destination.LogicalLength - destinationIndex))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.DestinationSparseArrayTooShort"), destination.LogicalLength.ToString()));

        SparseArray2 buffer = new SparseArray2(count);
        CopyElements(destination, destinationIndex, buffer, 0, count, false);
        CopyElements(source, sourceIndex, destination, destinationIndex, count, false);
        CopyElements(buffer, 0, source, sourceIndex, count, false);
    }

    /// <summary>
    /// Copies between two dense parts. Source slots past the source array's allocated length read
    /// as null, so the matching destination slots receive null.
    /// </summary>
    private static void CopyPackedToPacked(SparseArray2 source, int sourceIndex, SparseArray2 destination, int destinationIndex, int count, bool isCopy) {
        int offset = 0;

        if (destination.PackedCapacity < destinationIndex + count)
            destination.EnsurePackedCapacity(destinationIndex + count);

        int available = count;

        // available is how many of the count slots lie inside the source array. Example: source
        // capacity 64, sourceIndex 60 and count 10 give 4; the other 6 destination slots are
        // cleared.
        if (source.PackedValues != null && sourceIndex < source.PackedValues.Length)
            available = source.PackedValues.Length - sourceIndex;

        available = Math.Min(available, count);
        
        // With no source array, or a start past its end, the whole destination range is cleared.
        if (source.PackedValues == null || sourceIndex >= source.PackedValues.Length) {
            Array.Clear(destination.PackedValues, destinationIndex, available);
        } else if (isCopy) {
            for (offset = 0; offset < available; ++offset) {
                if (source.PackedValues[sourceIndex + offset] is ICloneable)
                    destination.PackedValues[destinationIndex + offset] = ((ICloneable)source.PackedValues[sourceIndex + offset]).Clone();
                else
                    destination.PackedValues[destinationIndex + offset] = source.PackedValues[sourceIndex + offset];
            }
        } else {
            // Array.Copy handles overlapping ranges, so source and destination may be the same
            // array.
            Array.Copy(source.PackedValues, sourceIndex, destination.PackedValues, destinationIndex, available);
        }

        if (count > available)
            Array.Clear(destination.PackedValues, destinationIndex + available, count - available);

        // PackedLength is extended over the copied range and then trimmed, so copied trailing
        // nulls do not count as used.
        if (destination.PackedLength < destinationIndex + count) {
            destination.PackedLength = destinationIndex + count;
            destination.TrimPackedLength();
        }

        destination.PackedCount = Math.Max(destination.PackedCount, destinationIndex + available);
    }

    /// <summary>
    /// Copies a dense source range into the destination's sparse entries. The entries already in
    /// the destination range are replaced by one entry per non-null source value, in a new array
    /// that also holds the untouched entries before and after. Example: with destination entries at
    /// 200001, 200005 and 200050, copying 10 slots holding 3 values to 200000 gives first 0, last 2
    /// and delta 1: the 3 new entries, then 200050, 4 in all.
    /// </summary>
    private static void CopyPackedToSparse(SparseArray2 source, int sourceIndex, SparseArray2 destination, int destinationIndex, int count, bool isCopy) {
        int valueCount = 0;
        int offset = 0;

        // The first pass counts non-null values so the new array can be sized before it is filled.
        if (source.PackedValues != null) {
            offset = 0;
            valueCount = 0;

            while (offset < count) {
                if (sourceIndex + offset < source.PackedValues.Length && source.PackedValues[sourceIndex + offset] != null)
                    ++valueCount;

                ++offset;
            }
        }

        int first = destination.FindSparseIndex(destinationIndex);
        int last = destination.FindSparseIndex(destinationIndex + count);
        int delta = valueCount - (last - first);
        SparseEntry[] entries = new SparseEntry[destination.GetCapacity(delta + destination.SparseCount)];

        if (source.PackedValues != null) {
            if (isCopy) {
                offset = 0;
                valueCount = 0;

                while (offset < count) {
                    if (sourceIndex + offset < source.PackedValues.Length) {
                        // Values are placed from first in source order, so the new entries keep
                        // ascending Index order.
                        if (source.PackedValues[sourceIndex + offset] is ICloneable)
                            entries[first + valueCount] = new SparseEntry(destinationIndex + offset, ((ICloneable)source.PackedValues[sourceIndex + offset]).Clone());
                        else if (source.PackedValues[sourceIndex + offset] != null)
                            entries[first + valueCount] = new SparseEntry(destinationIndex + offset, source.PackedValues[sourceIndex + offset]);

                        if (source.PackedValues[sourceIndex + offset] != null)
                            ++valueCount;
                    }

                    ++offset;
                }
            } else {
                offset = 0;
                valueCount = 0;

                while (offset < count) {
                    if (sourceIndex + offset < source.PackedValues.Length && source.PackedValues[sourceIndex + offset] != null) {
                        entries[first + valueCount] = new SparseEntry(destinationIndex + offset, source.PackedValues[sourceIndex + offset]);
                        ++valueCount;
                    }

                    ++offset;
                }
            }
        }

        // Entries before the range keep their places; those after it move by delta.
        if (destination.SparseEntries != null) {
            Array.Copy(destination.SparseEntries, 0, entries, 0, first);
            Array.Copy(destination.SparseEntries, last, entries, last + delta, destination.SparseCount - last);
        }

        destination.SparseEntries = entries;
        destination.SparseCapacity = entries.Length;
        // Through the setter, a count rising from zero widens the destination's dense part to its
        // limit.
        destination.SparseCount += delta;
    }

    /// <summary>
    /// Copies a sparse source range into the destination's dense part. Values go into a scratch
    /// array at their offset from sourceIndex, so slots without an entry become null, and the
    /// scratch array then overwrites the destination range in a single copy.
    /// </summary>
    private static void CopySparseToPacked(SparseArray2 source, int sourceIndex, SparseArray2 destination, int destinationIndex, int count, bool isCopy) {
        int offset;
        int entryCount = 0;
        int start = source.FindSparseIndex(sourceIndex);

        for (entryCount = 0; start + entryCount < source.SparseCount && source.SparseEntries[start + entryCount].Index < sourceIndex + count; ++entryCount)
        ;

        // Clamps the range to the slots below the destination limit; for example, limit 200000,
        // destinationIndex 199995 and count 10 give 5.
        int packedCount = Math.Min(Math.Max(destination.UnpackedLimit - destinationIndex, 0), count);
        object[] values = new object[packedCount];

        // Only entries inside the clamped range are taken, and the loop stops at the first one
        // beyond it because entries are sorted.
        for (offset = 0; offset < entryCount && source.SparseEntries[start + offset].Index < sourceIndex + packedCount; ++offset) {
            if (isCopy && source.SparseEntries[start + offset].Value is ICloneable)
                values[source.SparseEntries[start + offset].Index - sourceIndex] = ((ICloneable)source.SparseEntries[start + offset].Value).Clone();
            else
                values[source.SparseEntries[start + offset].Index - sourceIndex] = source.SparseEntries[start + offset].Value;
        }

        if (destination.PackedCapacity < destinationIndex + packedCount)
            destination.EnsurePackedCapacity(destinationIndex + packedCount);

        Array.Copy(values, 0, destination.PackedValues, destinationIndex, packedCount);

        // As in CopyPackedToPacked, PackedLength is extended over the written range and then
        // trimmed.
        if (destination.PackedLength < destinationIndex + packedCount) {
            destination.PackedLength = destinationIndex + packedCount;
            destination.TrimPackedLength();
        }

        destination.PackedCount = Math.Max(destination.PackedCount, destinationIndex + packedCount);
    }

    /// <summary>
    /// Replaces the destination entries in destinationIndex..destinationIndex+count-1 with the
    /// source entries from the matching source range, each Index rebased by destinationIndex -
    /// sourceIndex. Example: a source entry at 200010, with sourceIndex 200000 and destinationIndex
    /// 300000, becomes 300010.
    /// </summary>
    private static void CopySparseToSparse(SparseArray2 source, int sourceIndex, SparseArray2 destination, int destinationIndex, int count, bool isCopy) {
        int offset;
        int sourceStart = source.FindSparseIndex(sourceIndex);
        int sourceCount = 0;
        int replacedCount = 0;

        // sourceCount and replacedCount count the entries inside each range, scanning forward from
        // the lower-bound position.
        for (sourceCount = 0; sourceStart + sourceCount < source.SparseCount && source.SparseEntries[sourceStart + sourceCount].Index < sourceIndex + count; ++sourceCount)
        ;

        int destinationStart = destination.FindSparseIndex(destinationIndex);

        for (replacedCount = 0; destinationStart + replacedCount < destination.SparseCount && destination.SparseEntries[destinationStart + replacedCount].Index < destinationIndex + count; ++replacedCount)
        ;

        int delta = sourceCount - replacedCount;

        if (destination.SparseCapacity < destination.SparseCount + delta)
            destination.EnsureSparseCapacity(destination.SparseCount + delta);

        // Writing into a fresh array means no source entry is overwritten before it is read, even
        // when source and destination are the same array.
        SparseEntry[] entries = new SparseEntry[destination.GetCapacity(delta + destination.SparseCount)];

        if (isCopy) {
            for (offset = 0; offset < sourceCount; ++offset) {
                object value = source.SparseEntries[sourceStart + offset].Value;

                if (value is ICloneable)
                    value = ((ICloneable)value).Clone();

                entries[destinationStart + offset] = new SparseEntry(destinationIndex + source.SparseEntries[sourceStart + offset].Index - sourceIndex, value);
            }
        } else {
            // Array.Copy brings over both fields of each struct; the loop then rewrites only
            // Index.
            if (sourceCount > 0)
                Array.Copy(source.SparseEntries, sourceStart, entries, destinationStart, sourceCount);

            for (offset = 0; offset < sourceCount; ++offset)
                entries[destinationStart + offset].Index = destinationIndex + source.SparseEntries[sourceStart + offset].Index - sourceIndex;
        }

        if (destination.SparseEntries != null) {
            Array.Copy(destination.SparseEntries, 0, entries, 0, destinationStart);
            Array.Copy(destination.SparseEntries, destinationStart + replacedCount, entries, destinationStart + replacedCount + delta, destination.SparseCount - destinationStart - replacedCount);
        }

        destination.SparseEntries = entries;
        destination.SparseCapacity = entries.Length;
        destination.SparseCount += delta;
    }

    /// <summary>
    /// Splits a copy at each array's UnpackedLimit into up to four pieces (dense to dense, dense to
    /// sparse, sparse to dense, sparse to sparse), advancing both indexes after each one. Example:
    /// with both limits at 200000, sourceIndex 199990, destinationIndex 199995 and count 20, 5
    /// slots go dense to dense, 5 go dense to sparse (199995..199999 onto 200000..200004), and 10
    /// go sparse to sparse.
    /// </summary>
    internal static void CopyElements(SparseArray2 source, int sourceIndex, SparseArray2 destination, int destinationIndex, int count, bool isCopy) {
        int sourcePacked = 0;
        int destinationPacked = 0;

        // sourcePacked and destinationPacked are how many of the count slots lie below each
        // array's limit.
        if (sourceIndex < source.UnpackedLimit)
            sourcePacked = Math.Min(count, source.UnpackedLimit - sourceIndex);

        if (destinationIndex < destination.UnpackedLimit)
            destinationPacked = Math.Min(count, destination.UnpackedLimit - destinationIndex);

        if (sourcePacked > 0) {
            if (destinationPacked > 0) {
                int step = Math.Min(sourcePacked, destinationPacked);
                CopyPackedToPacked(source, sourceIndex, destination, destinationIndex, step, isCopy);
                sourcePacked -= step;
                sourceIndex += step;
                destinationIndex += step;
                count -= step;
            }

            if (sourcePacked > 0) {
                CopyPackedToSparse(source, sourceIndex, destination, destinationIndex, sourcePacked, isCopy);
                destinationIndex += sourcePacked;
                sourceIndex += sourcePacked;
                count -= sourcePacked;
            }
        }

        // Whatever is left starts in the source's sparse part; it goes to dense slots first while
        // the destination still has room below its limit.
        if (count > 0) {
            if (destinationIndex < destination.UnpackedLimit) {
                int step = Math.Min(count, destination.UnpackedLimit - destinationIndex);
                CopySparseToPacked(source, sourceIndex, destination, destinationIndex, step, isCopy);
                destinationIndex += step;
                sourceIndex += step;
                count -= step;
            }

            if (count > 0)
                CopySparseToSparse(source, sourceIndex, destination, destinationIndex, count, isCopy);
        }
    }

    /// <summary>
    /// Opens count empty slots at index and shifts later values up; index may equal Length, which
    /// appends.
    /// </summary>
    public void Insert(int index, int count) {
        if (index < 0 || index > LogicalLength)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex7"), index.ToString(), this.LogicalLength.ToString()));

        if (count <= 0 || count + LogicalLength > int.MaxValue)
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount3"), count.ToString(), (int.MaxValue - this.LogicalLength).ToString()));

        this.InsertCore(index, count);
    }

    /// <summary>
    /// Shifts stored values at or after index up by count and raises LogicalLength; no bounds are
    /// checked here, so callers validate first.
    /// </summary>
    protected void InsertCore(int index, int count) {
        // When inserting inside the dense part pushes it past the limit, the dense array is first
        // grown beyond the limit to hold the shifted values, and the overflow then moves into
        // sparse entries. Example: with limit 200000 and PackedLength 199998, inserting 5 at index
        // 10 gives PackedLength 200003, so the three slots now at 200000..200002 become sparse
        // entries.
        if ((this.PackedLength + count) > this.UnpackedLimit && index < this.PackedLength) {
            if (this.PackedLength > 0 && (this.PackedLength + count) > PackedCapacity)
                this.EnsurePackedCapacity(this.PackedLength + count);

            Array.Copy(this.PackedValues, index, this.PackedValues, index + count, this.PackedLength - index);
            Array.Clear(this.PackedValues, index, count);
            this.PackedLength = this.PackedLength + count;

            int overflow = this.PackedLength - this.UnpackedLimit;

            this.EnsureSparseCapacity(overflow + this.SparseCount);

            // Every existing entry lies at or above the limit and so past index, and all of them
            // shift up by count first; the overflow indexes then fall below them, and
            // SetSparseValue inserts them in order.
            if (this.SparseCount > 0) {
                for (int entry = this.FindSparseIndex(index); entry < this.SparseCount; entry++)
                    this.SparseEntries[entry].Index += (count);
            }

            // Null overflow slots are skipped, since SetSparseValue would store nothing for them.
            for (int offset = 0; offset < overflow; offset++) {
                if (this.PackedValues.GetValue(offset + this.UnpackedLimit) != null)
                    this.SetSparseValue(offset + this.UnpackedLimit, this.PackedValues.GetValue(offset + this.UnpackedLimit));
            }

            // Clearing the slots above the limit leaves nothing in the dense array past it.
            Array.Clear(this.PackedValues, this.UnpackedLimit, overflow);
            this.PackedLength = this.PackedCount = this.UnpackedLimit;
        } else {
            // Otherwise, entries from the lower-bound position on shift up, then dense values at
            // or after index move up and the gap is cleared; an index past PackedLength leaves the
            // dense part alone.
            if (this.SparseCount > 0) {
                for (int entry = this.FindSparseIndex(index); entry < this.SparseCount; entry++) {
                    var item = this.SparseEntries[entry];
                    item.Index += count;
                    this.SparseEntries[entry] = item;
                }
            }

            if (this.PackedLength > 0 && (this.PackedLength + count) > this.PackedCapacity)
                this.EnsurePackedCapacity(this.PackedLength + count);

            if (index < this.PackedLength) {
                Array.Copy(this.PackedValues, index, this.PackedValues, index + count, this.PackedLength - index);
                Array.Clear(this.PackedValues, index, count);
                this.PackedLength += count;
            }
        }

        this.LogicalLength += count;
    }

    /// <summary>
    /// Removes count slots at index, shifting later values down and shortening Length.
    /// </summary>
    public void RemoveRange(int index, int count) {
        if (index < 0 || index >= LogicalLength)
            throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex7"), index.ToString(), this.LogicalLength.ToString()));

        if (count <= 0 || count > (LogicalLength - index))
            throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCount3"), count.ToString(), this.LogicalLength.ToString()));

        this.DeleteRange(index, count);
    }

    /// <summary>
    /// Removes index..index+count-1 from both parts and shifts everything after the range down by
    /// count. Sparse entries whose shifted index falls below UnpackedLimit are moved into the dense
    /// part.
    /// </summary>
    protected void DeleteRange(int index, int count) {
        int lastMovedEntry = -1;

        // Skipped when every entry lies before index, since then nothing in the sparse part moves.
        if (this.SparseCount > 0 && index <= this.SparseEntries[this.SparseCount - 1].Index) {
            int first = this.FindSparseIndex(index);
            int last = this.FindSparseIndex(index + count);

            // Entries from last on shift down by count. lastMovedEntry ends on the highest of them
            // whose new index is below the limit; because entries are sorted, every entry up to it
            // is below the limit as well.
            for (int entry = last; entry < this.SparseCount; entry++) {
                var item = this.SparseEntries[entry];
                item.Index -= count;
                this.SparseEntries[entry] = item;

                if (item.Index < this.UnpackedLimit)
                    lastMovedEntry = entry;
            }

            // The deleted entries are those in first..last-1; the tail is copied over them and
            // lastMovedEntry moves back by the same amount. Example: with entries at 200002,
            // 200004 and 200010, deleting 3 slots at 200003 gives first 1 and last 2; the 200010
            // entry becomes 200007 at position 1, and SparseCount becomes 2.
            if (first != last) {
                Array.Copy(this.SparseEntries, last, this.SparseEntries, first, this.SparseCount - last);

                this.SparseCount = this.SparseCount - (last - first);
                lastMovedEntry = lastMovedEntry - (last - first);
            }

            if (this.SparseCount < this.SparseCapacity / 2)
                this.EnsureSparseCapacity(this.SparseCount);
        }

        // Dense values after the range move down by count and the vacated end is cleared, but
        // PackedLength itself stays and is lowered only by the trimming below. Example: with
        // PackedLength 10, index 3 and count 4, slots 7..9 move to 3..5 and 6..9 are cleared.
        if (index < this.PackedLength) {
            if (this.PackedValues != null && this.PackedLength - index - count > 0)
                Array.Copy(this.PackedValues, index + count, this.PackedValues, index, this.PackedLength - index - count);

            if (this.PackedValues != null) {
                Array.Clear(this.PackedValues, Math.Max(index, this.PackedLength - count), Math.Min(this.PackedLength - index, count));

                if (this.PackedLength > index) {
                    // Entries that dropped below the limit are written into their dense slots.
                    if (lastMovedEntry >= 0) {
                        int lastIndex = this.SparseEntries[lastMovedEntry].Index;

                        if (lastIndex > PackedCapacity)
                            this.EnsurePackedCapacity(lastIndex);

                        for (int entry = 0; entry <= lastMovedEntry; entry++) {
                            SparseEntry item = this.SparseEntries[entry];
                            this.PackedValues[item.Index] = item.Value;
                            this.SparseEntries[entry] = item;
                        }

                        // If every remaining entry moved, the sparse part is emptied and
                        // PackedLength ends just after the highest moved index; otherwise the
                        // moved prefix is removed and the rest shift to the front.
                        if (lastMovedEntry >= SparseCount - 1) {
                            Array.Clear(this.SparseEntries, 0, this.SparseEntries.Length);
                            this.SparseCount = 0;
                            this.PackedLength = lastIndex + 1;
                        } else {
                            Array.Copy(this.SparseEntries, lastMovedEntry + 1, this.SparseEntries, 0, this.SparseCount - (lastMovedEntry + 1));
                            Array.Clear(this.SparseEntries, this.SparseCount - (lastMovedEntry + 1), (lastMovedEntry + 1));
                            this.SparseCount = this.SparseCount - (lastMovedEntry + 1);
                        }
                    }

                    // Trailing nulls are trimmed only once no sparse entries remain, since
                    // otherwise the dense part stays at the limit.
                    if (this.SparseCount == 0)
                        this.TrimPackedLength();
                }
            }

            // Shrinks the dense array once less than half of it is in use; for example,
            // PackedLength 20 in 128 slots reallocates to 32.
            if (this.PackedLength < (PackedCapacity / 2))
                this.EnsurePackedCapacity(this.PackedLength);
        }

        // Clamped at zero.
        this.LogicalLength = Math.Max(0, this.LogicalLength - count);
    }

    /// <summary>
    /// Visits every index 0..Length-1 in order; Current is null for empty slots.
    /// </summary>
    public IEnumerator GetForwardEnumerator() {
        return new SparseEnumerator(this, true, false, 0, this.LogicalLength - 1);
    }

    /// <summary>
    /// Visits only the non-null indexes from 0 to Length-1, in ascending order, through
    /// NextNonNullIndex.
    /// </summary>
    public IEnumerator GetReverseEnumerator() {
        return new SparseEnumerator(this, false, false, 0, this.LogicalLength - 1);
    }

    /// <summary>
    /// Returns the first non-null value after position and moves position to its index, or returns
    /// null and sets position to -1 when none is left; start from -1 to get the first value. Below
    /// the limit it scans dense slots, then falls through to the first sparse entry at or after
    /// where the scan stopped.
    /// </summary>
    public object GetNext(ref int position) {
        if (position < this.UnpackedLimit) {
            position++;

            while (position < this.PackedLength && this.PackedValues[position] == null)
                position++;

            if (position < this.PackedLength)
                return this.PackedValues[position];
            
            int index = this.FindSparseIndex(position);

            if (0 <= index && index < this.SparseCount) {
                position = this.SparseEntries[index].Index;
                return this.SparseEntries[index].Value;
            }

            position = -1;

            return null;
        }

        // Above the limit, the lower bound of position + 1 is the next stored entry.
        position = this.FindSparseIndex(position + 1);

        if (position < this.SparseCount) {
            object value = this.SparseEntries[position].Value;
            position = this.SparseEntries[position].Index;

            return value;
        }

        position = -1;

        return null;
    }

    /// <summary>
    /// Moves position to the next index after it that holds a value and returns it, or -1 when
    /// there is none. Dense slots are scanned one by one; from limit - 1 on, the search becomes a
    /// binary search of the entries.
    /// </summary>
    public int NextNonNullIndex(ref int position) {
        if (position < this.UnpackedLimit - 1) {
            position++;

            while (position < this.PackedLength && this.PackedValues[position] == null)
                position++;

            // The scan stops exactly at the limit when the dense part is full length; that slot is
            // checked through the indexer and, if empty, the search continues in the sparse part.
            if (position == this.UnpackedLimit) {
                if (this[position] != null)
                    return position;

                return NextNonNullIndex(ref position);
            }

            if (position < this.PackedLength)
                return position;
            
            position = -1;
        } else {
            position = this.FindSparseIndex(position + 1);

            if (position < this.SparseCount)
                position = this.SparseEntries[position].Index;
            else
                position = -1;
        }

        return position;
    }

    /// <summary>
    /// Moves position back to an earlier index and returns it, or -1. Above the limit, the entry
    /// just before the lower bound of position is the previous stored one; when there is none, the
    /// search continues from the last dense slot.
    /// </summary>
    public int PreviousNonNullIndex(ref int position) {
        if (position > this.UnpackedLimit - 1) {
            position = this.FindSparseIndex(position);

            if (position == 0) {
                if (this.PackedLength == 0) {
                    position = -1;
                } else {
                    position = this.PackedLength - 1;

                    object value = this.PackedValues[position];

                    if (value != null)
                        return position;

                    // The recursive call continues in the dense branch and leaves its result in
                    // position.
                    PreviousNonNullIndex(ref position);
                }
            } else if (position <= this.SparseEntries.Length) {
                position = this.SparseEntries[position - 1].Index;
            } else {
                position = -1;
            }
        } else {
            // From at or past the end of the dense part, the result is its last slot, PackedLength
            // - 1.
            if (position >= this.PackedLength) {
                position = this.PackedLength - 1;
            } else {
                // Otherwise the search steps back over null slots; running past 0 leaves -1.
                position = position - 1;

                while (position >= 0 && PackedValues[position] == null)
                    position = position - 1;
            }

            if (position < this.PackedLength)
                return position;
            
            position = -1;
        }

        return position;
    }

    /// <summary>
    /// Moves position to the next index after it that holds no value and returns it, or -1; it
    /// returns -1 at once when PackedLength is 0.
    /// </summary>
    public int NextEmptyIndex(ref int position) {
        if (this.PackedLength == 0) {
            position = -1;
            return position;
        }

        int step = 1;

        if (position >= UnpackedLimit) {
            int index;
            if (position > -1)
                index = FindSparseIndex(position);
            else
                index = -1;
            if (SparseEntries == null || SparseEntries.Length == 0) {
                position = -1;
            }
            else {
                // When the entry found is more than one past position, position + 1 is empty.
                // Example: entries at 200003..200005 and position 200000 give 200001.
                if ((SparseEntries[index].Index != position) && (SparseEntries[index].Index > position + 1)) {
                    position = position + 1;
                    return position;
                }
                // Otherwise the run of consecutive indexes is skipped, so position 200002 with
                // entries at 200003, 200004 and 200005 gives 200006, provided that is below
                // Length.
                for (int items = SparseEntries.Length; index < items - 1 && SparseEntries[index + 1].Index == SparseEntries[index].Index + 1;)
                    index++;
                if (SparseEntries[index].Index == 0) {
                    position = -1;
                    return position;
                }
                position = SparseEntries[index].Index + step;
                if (position < LogicalLength)
                    return position;
            }
        }
        else {
            // Below the limit, the search steps over non-null dense slots; landing on the limit
            // passes the check to the sparse part through the indexer, and if that slot is taken,
            // the search continues from there.
            position = position + 1;
            while (position < PackedLength && PackedValues[position] != null) {
                position = position + 1;
            }
            if (position == this.UnpackedLimit) {
                if (this[position] == null)
                    return position;
                else
                    return NextEmptyIndex(ref position);
            }
            else if (position < LogicalLength)
                return position;
        }

        return -1;
    }
    /// <summary>
    /// Moves position to an earlier index that holds no value and returns it, or -1.
    /// </summary>
    public int PreviousEmptyIndex(ref int position) {
        if (this.PackedLength == 0) {
            position = -1;
            return position;
        }

        int step = -1;

        if (position >= this.UnpackedLimit) {
            int index;

            if (position > -1)
                index = this.FindSparseIndex(position);
            else
                index = -1;
            if (SparseEntries == null || SparseEntries.Length == 0) {
                position = -1;
            }
            else {
                // When position itself has no entry, it is compared with the entry before it: a
                // gap of more than one means position - 1 is empty. Example: entries at
                // 200003..200005 and 200010 with position 200008 give 200007.
                if (SparseEntries[index].Index != position) {
                    index = index - 1;
                    if (index == -1) {
                        position = -1;
                        return position;
                    }
                    if (position > (SparseEntries[index].Index + 1)) {
                        position = position - 1;
                        return position;
                    }
                }
                // Otherwise the search walks back over the run of consecutive entries. A run that
                // starts at the limit continues the search in the dense part from limit - 1;
                // otherwise the index before the run is returned, so position 200005 with entries
                // at 200003..200005 gives 200002.
                for (int items = SparseEntries.Length; index > 0 && SparseEntries[index].Index == SparseEntries[index - 1].Index + 1; ) {
                    index--;
                }
                if (SparseEntries[index].Index == UnpackedLimit) {
                    position=(UnpackedLimit-1);
                    if (this[position] == null) {
                        return position;
                    }
                    else {
                        return PreviousEmptyIndex(ref position);
                    }
                }
                if (SparseEntries[index].Index == 0) {
                    position = -1;
                    return position;
                }
                position = SparseEntries[index].Index + step;
                if (position < LogicalLength)
                    return position;
            }
        }
        else {
            // Below the limit, the search steps back over non-null dense slots; passing 0 gives
            // -1.
            position = position - 1;
            while (position >= 0 && PackedValues[position] != null) {
                position = position - 1;
            }
            if (position < LogicalLength)
                return position;
        }
        return -1;
    }

    /// <summary>
    /// Searches from position itself rather than after it.
    /// </summary>
    public int NextIndexInclusive(int position) {
        position--;
        return NextNonNullIndex(ref position);
    }

    /// <summary>
    /// Same as NextNonNullIndex, but the caller's variable is left unchanged.
    /// </summary>
    public int NextNonNullIndexOf(int position) {
        return NextNonNullIndex(ref position);
    }

    /// <summary>
    /// Checks the absolute indexes position + offsets[i] for each i after rangeIndex, and returns
    /// the offset of the first one holding a value, leaving rangeIndex on it; -1 when none does.
    /// The walk expects ascending offsets, since once an index reaches the limit the rest are
    /// matched against the sorted entries. Example: position 100, offsets 0, 5 and 9, rangeIndex
    /// -1, and a value only at 105 return 5 with rangeIndex 1.
    /// </summary>
    public int FindNextInOffsets(int position, List<int> offsets, ref int rangeIndex) {
        rangeIndex++;
        int count = offsets.Count;

        if (rangeIndex >= count || rangeIndex < 0)
            return -1;

        int num = offsets[rangeIndex] + position;

        if (num >= UnpackedLimit)
            return FindNextInSparse(position, offsets, ref rangeIndex);

        while (num < PackedLength && PackedValues[num] == null) {
            ++rangeIndex;

            if (rangeIndex >= count)
                return -1;

            num = offsets[rangeIndex] + position;
        }

        if (num >= UnpackedLimit && rangeIndex < count)
            return FindNextInSparse(position, offsets, ref rangeIndex);
        
        // A dense index past PackedLength holds nothing.
        if (num < PackedLength)
            return num - position;

        return -1;
    }

    /// <summary>
    /// Merges the remaining offsets with the sorted entries: an entry below the target advances to
    /// the next entry, an entry above it moves rangeIndex to the next offset, and a match returns
    /// its offset. Returns -1 when either list runs out.
    /// </summary>
    private int FindNextInSparse(int index, List<int> offsets, ref int rangeIndex) {
        int normalValue = offsets[rangeIndex] + index;
        int position = FindSparseIndex(normalValue);

        while (position < SparseCount) {
            int result = this.SparseEntries[position].Index;

            if (normalValue == result)
                return result - index;

            if (normalValue > result) {
                ++position;
                continue;
            }

            rangeIndex++;

            if (rangeIndex >= offsets.Count)
                break;

            normalValue = offsets[rangeIndex] + index;
        }

        return -1;
    }

    /// <summary>
    /// Backward counterpart of FindNextInOffsets: checks position + rangeSpans[i] for each i before
    /// rangeIndex, highest first, and returns the first offset whose index holds a value, with
    /// rangeIndex left on it.
    /// </summary>
    public int FindPreviousInOffsets(int position, List<int> rangeSpans, ref int rangeIndex) {
        rangeIndex--;
        int num = rangeSpans.Count;

        if (rangeIndex >= num || rangeIndex < 0)
            return -1;

        int num2 = rangeSpans[rangeIndex] + position;

        if (num2 >= UnpackedLimit) {
            // If the sparse part has no match, the search continues in the dense part from the
            // offset rangeIndex was left on.
            num2 = FindPreviousInSparse(position, rangeSpans, ref rangeIndex);

            if (num2 == -1) {
                if (rangeIndex >= 0)
                    num2 = rangeSpans[rangeIndex] + position;
                else
                    return -1;
            } else {
                return num2;
            }
        }

        // Offsets beyond the used dense length are skipped before null slots are checked.
        while (num2 >= PackedLength) {
            rangeIndex--;

            if (rangeIndex >= 0)
                num2 = rangeSpans[rangeIndex] + position;
            else
                return -1;
        }

        while (PackedValues[num2] == null) {
            rangeIndex--;

            if (rangeIndex >= 0)
                num2 = rangeSpans[rangeIndex] + position;
            else
                return -1;
        }

        return num2 - position;
    }

    /// <summary>
    /// Walks the entries and the offsets downward together: an entry above the target steps to the
    /// previous entry, an entry below it steps to the previous offset, and a match returns its
    /// offset.
    /// </summary>
    private int FindPreviousInSparse(int index, List<int> offsets, ref int rangeIndex) {
        int num = offsets[rangeIndex] + index;
        int position = FindSparseIndex(num);
        
        // When every entry is below the target, the target holds nothing, so the search moves to
        // the previous offset and the last entry.
        if (position == SparseCount) {
            position--;
            rangeIndex--;

            if (rangeIndex < 0)
                return -1;

            num = offsets[rangeIndex] + index;
        }

        while (position >= 0) {
            int result = this.SparseEntries[position].Index;

            if (num == result)
                return result - index;

            if (num < result) {
                position--;
                continue;
            }

            rangeIndex--;

            if (rangeIndex < 0)
                break;

            num = offsets[rangeIndex] + index;
        }

        return -1;
    }

    /// <summary>
    /// Wrapper that leaves the caller's variable unchanged.
    /// </summary>
    internal int PreviousNonNullIndexOf(int position) {
        return PreviousNonNullIndex(ref position);
    }

    /// <summary>
    /// Returns the lowest index whose value Equals value, or -1 when none matches. Only stored
    /// values are scanned, through GetNext, and null is rejected because empty slots are null.
    /// </summary>
    public int IndexOf(object value) {
        if (value == null)
            throw new ArgumentNullException("value");

        int position = -1;
        do {
            object item = GetNext(ref position);

            if (item != null && value.Equals(item))
                break;

        } while (position != -1);
        return position;
    }

    /// <summary>
    /// Builds an array of the same length and writes only the non-null elements through the
    /// indexer, so the counts and the split between the two parts are kept.
    /// </summary>
    public static implicit operator SparseArray2(object[] array) {
        int lowerBound = array.GetLowerBound(0);
        int length = array.GetUpperBound(0) - lowerBound + 1;
        SparseArray2 result = new SparseArray2(length);

        for (int num = 0; num < length; ++num) {
            if (array[lowerBound + num] != null)
                result[num] = array[lowerBound + num];
        }

        return result;
    }

    /// <summary>
    /// Allocates a full-length array, so a very large Length allocates that many slots even when
    /// few values are stored. Dense slots are copied first, then each sparse entry goes to its own
    /// index.
    /// </summary>
    public static implicit operator object[](SparseArray2 array) {
        if (array.PackedCount == 0 && array.SparseCount == 0)
            return new object[array.LogicalLength];
        
        object[] values = new object[array.LogicalLength];
        int index = 0;

        while (index < array.PackedLength) {
            values[index] = array.PackedValues[index];

            ++index;
        }

        index = 0;

        while (index < array.SparseCount) {
            values[array.SparseEntries[index].Index] = array.SparseEntries[index].Value;

            ++index;
        }

        return values;
    }

    /// <summary>
    /// Finishes what the deserialization constructor started: builds the two parts from the saved
    /// arrays, then watches nested SparseArray2 values.
    /// </summary>
    void IDeserializationCallback.OnDeserialization(object sender) {
        int total, index, packedTotal;

        if (this.isLegacyFormat) {
            // Older packed save: the saved indexes are taken as ascending, so the leading ones
            // below the limit go to dense slots and the rest become sparse entries in the same
            // order. Example: with limit 200000, indexes 3, 7 and 200001 give PackedCount 2 and
            // one entry; setting SparseCount then widens PackedLength from 8 to the limit.
            if (this.savedIndexes != null && this.savedValues != null) {
                total = Math.Min(this.savedIndexes.Length, this.savedValues.Length);

                for (packedTotal = 0; packedTotal < total && this.savedIndexes[packedTotal] < UnpackedLimit; ++packedTotal)
                ;

                // The dense part reaches one past the last index below the limit.
                int packedLength = packedTotal > 0 ? this.savedIndexes[packedTotal - 1] + 1 : 0;
                EnsurePackedCapacity(packedLength);

                for (index = 0; index < packedTotal; ++index)
                    this.PackedValues[this.savedIndexes[index]] = this.savedValues[index];

                this.PackedCount = packedTotal;
                this.PackedLength = packedLength;
                
                if (packedTotal < total) {
                    EnsureSparseCapacity(total - packedTotal);

                    for (index = packedTotal; index < total; ++index) {
                        this.SparseEntries[index - packedTotal].Index = this.savedIndexes[index];
                        this.SparseEntries[index - packedTotal].Value = this.savedValues[index];
                    }
                }

                this.SparseCount = total - packedTotal;
            } else {
                // Older unpacked save: slots up to the limit are copied and their non-null values
                // counted; non-null values past the limit become entries in index order.
                if (this.legacyValues != null) {
                    total = this.legacyValues.Length;

                    packedTotal = Math.Min(total, UnpackedLimit);

                    EnsurePackedCapacity(packedTotal);

                    Array.Copy(this.legacyValues, this.PackedValues, packedTotal);

                    this.PackedCount = 0;

                    for (index = 0; index < packedTotal; ++index) {
                        if (this.PackedValues[index] != null)
                            ++this.PackedCount;
                    }

                    this.PackedLength = packedTotal;
                    
                    if (packedTotal < total) {
                        EnsureSparseCapacity(total - packedTotal);

                        for (index = packedTotal; index < total; ++index) {
                            if (this.legacyValues[index] != null) {
                                this.SparseEntries[this.SparseCount].Index = index;
                                this.SparseEntries[this.SparseCount].Value = this.legacyValues[index];
                                ++this.SparseCount;
                            }
                        }
                    }
                }
            }
        } else if (this.SparseCount > 0) {
            this.EnsureSparseCapacity(this.SparseCount);

            for (index = 0; index < this.SparseCount; ++index) {
                this.SparseEntries[index].Index = this.savedIndexes[index];
                this.SparseEntries[index].Value = this.savedValues[index];
            }
        }

        // OnChildChanged is attached to every nested SparseArray2 value, and each one is counted.
        // With none, Changed is raised at once; otherwise it is raised when the last of them
        // raises its own Changed.
        index = -1;
        this.pendingChildCount = 0;

        for (object item = this.GetNext(ref index); item != null; item = this.GetNext(ref index)) {
            if (item is SparseArray2) {
                ((SparseArray2)item).Changed += new EventHandler(this.OnChildChanged);
                ++this.pendingChildCount;
            }
        }

        if (this.pendingChildCount == 0)
            this.OnChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Lock-free add and remove: the new delegate is built from the current one and stored with
    /// CompareExchange, retrying if another thread changed the field between the read and the swap.
    /// </summary>
    public event EventHandler Changed {
        add {
            EventHandler original;
            EventHandler current = this.changedHandler;

            do {
                original = current;
                EventHandler combined = (EventHandler)Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.changedHandler, combined, original);

            } while (current != original);
        }
        remove {
            EventHandler original;
            EventHandler current = this.changedHandler;

            do {
                original = current;
                EventHandler combined = (EventHandler)Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.changedHandler, combined, original);

            } while (current != original);
        }
    }

    protected virtual void OnChanged(EventArgs e) {
        if (this.changedHandler != null)
            this.changedHandler(this, e);
    }

    /// <summary>
    /// Detaches itself from the child, so each child is counted only once, and raises Changed when
    /// the last pending child reports.
    /// </summary>
    private void OnChildChanged(object sender, EventArgs e) {
        ((SparseArray2)sender).Changed -= new EventHandler(this.OnChildChanged);
        --this.pendingChildCount;

        if (this.pendingChildCount == 0)
            this.OnChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Number of stored values in both parts, as tracked by PackedCount and SparseCount.
    /// </summary>
    public int Count {
        get { return this.PackedCount + this.SparseCount; }
    }

    const int SaveVersion = 2;
    /// <summary>
    /// Backing delegate for the Changed event, which its accessors update through CompareExchange.
    /// </summary>
    EventHandler changedHandler = null;
}
