/*
 * Stores an object array of logical length mnlength in two parts: positions below
 * MAX_UNPACKED_LENGTH live in the plain array marray, and positions at or above it live in
 * mpacked, a list of index/value entries kept sorted by index so that the lower-bound search
 * BinaryInsertEx can find them. The indexer, the range operations and the next-value scans all
 * branch on that threshold. The static copy routines split one range into up to four segments by
 * the thresholds of the source and the destination. Null means empty: storing null removes a
 * packed entry and lets the used length of marray shrink. Serialization writes only the filled
 * parts under short keys; the deserialization constructor stashes them in the load fields,
 * OnDeserialization rebuilds both parts, and Deserialized is raised once every nested SparseArray
 * value has raised its own.
 */
using System;
using System.Collections;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// SparseArray is a memory optimized array implementation.
	/// </summary>
    [Serializable]
    internal class SparseArray : System.Runtime.Serialization.ISerializable,
        System.Runtime.Serialization.IDeserializationCallback
	{
        /// <summary>
        /// Smallest buffer CalcNewAlloc hands out; the sizes it returns are this value doubled some
        /// number of times.
        /// </summary>
        private const int INITIAL_CAPACITY =  32;
        /// <summary>
        /// Equals int.MaxValue; it caps Length and InsertRange and is the fallback size in
        /// CalcNewAlloc.
        /// </summary>
        private const int MAXIMUM_CAPACITY = 2147483647;

		#region Fields
        /// <summary>
        /// Written as SparseArray_saveVersion; the deserialization constructor treats any other
        /// stored number as the older layout.
        /// </summary>
        const int saveVersion = 1;
		/// <summary>
		/// Dense storage for positions below MAX_UNPACKED_LENGTH; only the first mnused slots can
		/// hold values.
		/// </summary>
		private object[] marray;

        /// <summary>
        /// Entries for positions at or above MAX_UNPACKED_LENGTH, sorted by Index ascending; only
        /// the first mnelements_packed are live.
        /// </summary>
        [NonSerialized] 
        // use an element struct rather than two arrays
        private Element[] mpacked;

        /// <summary>
        /// Allocated length of marray; writes at or past it need ResizeArray first.
        /// </summary>
        [NonSerialized]
		private int mnalloc_array;

        /// <summary>
        /// Allocated length of mpacked; BinaryInsert grows it when the live count reaches it.
        /// </summary>
        [NonSerialized]
        private int mnalloc_packed;

        /// <summary>
        /// Count of non-null values in marray as tracked by the setters; with mnelements_packed it
        /// decides IsEmpty and ElementCount.
        /// </summary>
        [NonSerialized]
		private int mnelements_array;

        /// <summary>
        /// Number of live entries at the front of mpacked.
        /// </summary>
        [NonSerialized]
        private int mnelements_packed;

		/// <summary>
		/// One past the highest marray slot that may hold a value; reads at or beyond it return
		/// null without touching marray.
		/// </summary>
		private int mnused;

		/// <summary>
		/// Logical length; positions at or beyond it read as null and writes there are ignored.
		/// </summary>
		private int mnlength;

        /// <summary>
        /// Threshold between the two stores. It is an instance field that GetObjectData does not
        /// write, so a deserialized array starts again at 200000; change it only through
        /// MaxUnpackedLength, which moves values across.
        /// </summary>
        private int MAX_UNPACKED_LENGTH = 200000;

        /// <summary>
        /// These hold the pieces read by the deserialization constructor until OnDeserialization
        /// turns them into mpacked and marray.
        /// </summary>
        [NonSerialized]
        private int[] loadindexes;

        [NonSerialized]
        private object[] loadpacked;

        [NonSerialized]
        private object[] loadarray;

        /// <summary>
        /// Set when the stored version differs from saveVersion; it selects the older rebuild path
        /// in OnDeserialization.
        /// </summary>
        [NonSerialized]
        private bool loadoldver;
		#endregion

		#region Constructors
		public SparseArray()
		{
		}

		/// <summary>
		/// Sets only the logical length; no storage is allocated until a value is written.
		/// </summary>
		public SparseArray(int length) : this()
		{
			mnlength = length;
		}

        /// <summary>
        /// Same as SparseArray(length); the bool is ignored.
        /// </summary>
        public SparseArray(int length, bool dummy)
            : this(length)
        { }

		public SparseArray(int length, Array data) : this(length)
		{
			if (data == null)
			{
				return;
			}
			int lb = data.GetLowerBound(0);
			// n is the number of source items used, at most length; e.g. length 10 with a 4-item
			// array gives n = 4, while a null or empty array leaves this array empty.
			int n = Math.Min(length, data.GetUpperBound(0) - lb + 1);
			if (n <= 0)
			{
				return;
			}
			// marray is sized for all n items even when some go to mpacked; the first min(n,
			// MAX_UNPACKED_LENGTH) items are copied as one block and all of them are counted as
			// elements, nulls included.
			ResizeArray(n);
			Array.Copy(data, marray, Math.Min(n,MAX_UNPACKED_LENGTH));
			mnused = mnelements_array = Math.Min(n,MAX_UNPACKED_LENGTH);
			// Items past the threshold become one packed entry per position in ascending order, so
			// mpacked is sorted; e.g. with threshold 200000, data item 200005 becomes
			// Element(200005, value).
			if (n>MAX_UNPACKED_LENGTH) {
                // we need to build packed - zero run not supported by custom deserializer, so not optimal; otherwise not optimal only if a lot of zero run
                ResizePacked(n-MAX_UNPACKED_LENGTH);
				for (int i=0; i<n-MAX_UNPACKED_LENGTH;i++) {
					mpacked[i]=new Element(i+MAX_UNPACKED_LENGTH,data.GetValue(i+MAX_UNPACKED_LENGTH));
				}
				mnelements_packed=n-MAX_UNPACKED_LENGTH;
			};
		}

        // this ctor called for all derived classes
        protected SparseArray(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Keys in the current layout: l is the length, e the empty flag, a the used part of
            // marray, c its element count, p the packed count, and i and b the packed indexes and
            // values.
            int savedver= info.GetInt32("SparseArray_saveVersion");
            if (savedver==saveVersion) {
                mnlength = (int)info.GetInt32("l");

                bool fEmpty = (bool)info.GetBoolean("e");
                if (fEmpty)
                    return;

                // marray comes back exactly mnused long, so its allocated size is that length
                // rather than a CalcNewAlloc size.
                marray = (object[])info.GetValue("a", typeof(object[]));
                mnalloc_array = mnused = marray.Length;
                mnelements_array = info.GetInt32("c");

                mnelements_packed = info.GetInt32("p");
                // mpacked itself is rebuilt in OnDeserialization from these two arrays; until then
                // mnelements_packed is set but mpacked is null.
                if (mnelements_packed > 0)
                {
                    loadindexes = (int[])info.GetValue("i", typeof(int[]));
                    loadpacked = (object[])info.GetValue("b", typeof(object[]));
                }
            } else {
                // support for version 4.0.1 only; removed IsPacked detection, sparse_flag and formula threshold otpimization
                loadoldver = true;

                // Older layout: p means the data was saved as index/value pairs in i and d,
                // otherwise d holds the whole dense array; b marks an empty array.
                mnlength = (int)info.GetInt32("l");

                bool fPacked = (bool)info.GetBoolean("p");
                bool fEmpty = (bool)info.GetBoolean("b");
                // not easy to convert to new format without a lot of memory consumption
                // as such recreate it with data
                if (!fEmpty)
                {
                    if (fPacked)
                    {
                        loadindexes = (int[])info.GetValue("i", typeof(int[]));
                        loadpacked = (object[])info.GetValue("d", typeof(object[]));
                    }
                    else
                    {
                        loadarray = (object[])info.GetValue("d", typeof(object[]));
                    }
                } 
            }
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand,SerializationFormatter=true)]
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand,SerializationFormatter=true)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Only the first mnused slots of marray and the live packed entries are written, the
            // packed entries split into parallel index and value arrays; an empty array writes
            // just the version, the length and the flag.
            bool fEmpty = IsEmpty;

            info.AddValue("SparseArray_saveVersion", saveVersion);
            info.AddValue("l", mnlength);
            info.AddValue("e", fEmpty);
            if (fEmpty)
                return;
            object[] data = new object[mnused];
            Array.Copy(marray, data, mnused);
            info.AddValue("a", data);
            info.AddValue("c", mnelements_array);
            info.AddValue("p", mnelements_packed);
            if (mnelements_packed > 0)
            {
                int[] indexes = new int[mnelements_packed];
                object[] packed = new object[mnelements_packed];
                for (int i = 0; i < mnelements_packed; i++)
                {
                    indexes[i] = mpacked[i].Index;
                    packed[i] = mpacked[i].Data;
                }
                info.AddValue("i", indexes);
                info.AddValue("b", packed);
            }
        }
		#endregion

		#region Properties
		public bool IsEmpty
		{
			get
			{
				// True for zero length or when both element counters are zero, whatever the
				// buffers still contain.
				return (mnlength==0) || ((mnelements_array==0) && (mnelements_packed==0));
			}
		}
		#endregion

		#region SparseArray Implementation Related

		#region Resize
		/// <summary>
		/// Returns the needed array length
		/// </summary>
		/// <param name="alloc">The minimum storage required</param>
		/// <returns>Calculated storage required(actual size will be the next larger 2^n)</returns>
		private int CalcNewAlloc(int alloc)
		{
			// Doubles from 32 until the size reaches alloc; e.g. 100 gives 32, 64, 128 and returns
			// 128, while 0 or 1 give 32.
			int new_alloc = INITIAL_CAPACITY;
			while (new_alloc < alloc && new_alloc <= MAXIMUM_CAPACITY)
			{
				new_alloc *= 2;
			}
			if (new_alloc < 0)
			{
				new_alloc = MAXIMUM_CAPACITY;
			}
			return new_alloc;
		}

		private void ResizeArray(int alloc)
		{
			// Grows or shrinks marray; the first mnused slots are copied, and callers pass at
			// least mnused, so no stored value is lost.
			int new_alloc = CalcNewAlloc(alloc);
			object[] array = new object[new_alloc];
			if (mnused > 0)
			{
				Array.Copy(marray, 0, array, 0, mnused);
			}
			mnelements_array = Math.Min(mnelements_array, new_alloc);
			marray = array;
			mnalloc_array=new_alloc;
		}

        private void ResizePacked(int alloc)
        {
            // Copies the live entries into a buffer of CalcNewAlloc(alloc) entries; callers pass
            // the live count or more.
            int new_alloc = CalcNewAlloc(alloc);
            Element[] array = new Element[new_alloc];
            if (mnelements_packed > 0)
            {
                Array.Copy(mpacked, 0, array, 0, Math.Min(mnelements_packed, new_alloc));
            }
            mpacked = array;
            mnelements_packed = Math.Min(mnelements_packed, new_alloc);
            mnalloc_packed = new_alloc;
        }
		#endregion

		#region Index And Insert
        /// <summary>
        /// Lower-bound search: returns the first position in mpacked whose Index is at least index,
        /// or mnelements_packed if there is none. E.g. with Indexes 200003, 200010, 200020, index
        /// 200010 returns 1, 200015 returns 2 and 200030 returns 3. With no live entries it returns
        /// 0 without reading mpacked, so callers may use it while mpacked is null.
        /// </summary>
        internal int BinaryInsertEx(int index)
        {
            int h = -1, l = mnelements_packed;
            int m;

            while (l-h>1) 
            {
                m = (h+l)/2;
                if (index <= mpacked[m].Index)
                    l = m;
                else
                    h = m;

                if ( (l < mnelements_packed && mpacked[l].Index < index) || 
                    (0 <= h && index < mpacked[h].Index) )
                    break;
            }
            
            return l;
        }
        
        /// <summary>
        /// Sets, replaces or removes the packed value at index and keeps mpacked sorted: a non-null
        /// value replaces a matching entry or is inserted at the lower-bound position with later
        /// entries moved right; null removes a matching entry and is otherwise ignored.
        /// </summary>
        private void BinaryInsert(int index, object o)
        {            
            int m = BinaryInsertEx(index);

            // Growing before the branch guarantees one free slot past the live entries, which the
            // right shift below writes into and the left shift on removal reads from.
            if (mnelements_packed == mnalloc_packed) // we're doing it this way, as opposed to a dynamic expansion routine for peformance reasons
                ResizePacked(mnalloc_packed+1);
                
            if (m<mnelements_packed && index == mpacked[m].Index)
            { // Replace or remove old value
                if (o == null)
                { // Remove
                    if (mnelements_packed-m > 0)
                        Array.Copy(mpacked, m+1, mpacked, m, mnelements_packed-m);

                    mnelements_packed--;
                }
                else // replace
                    mpacked[m].Data = o;
            }
            else
            {  // need to insert
                if (o != null)
                {
                    // move elements one to the right if anything; array size already checked
                    // Optimized away if insert at end of array, but that's the same memcpy check
                    if (mnelements_packed-m > 0)
                        Array.Copy(mpacked, m, mpacked, m+1, mnelements_packed-m);

                    mpacked[m].Index = index;
                    mpacked[m].Data = o;
                    mnelements_packed++;
                }
            }

        }

        /// <summary>
        /// Exact match: the position of the entry whose Index equals index, or -1.
        /// </summary>
        private int BinarySearch(int index)
        {
			int m = BinaryInsertEx(index);
			if (m<mnelements_packed && index == mpacked[m].Index)
			{
				return m;
			}
			return -1;
        }

		#endregion

		#region Getter And Setter

		public Object this[int index]
		{
			get 
			{
				// Out-of-range positions and empty arrays read as null before either store is
				// touched, so marray may still be null here.
				if (index < 0 || index>=mnlength)
				{
					return null;
				}
				if (mnelements_array==0 && mnelements_packed==0)
				{
					return null;
				}
				// At or above the threshold the value comes only from mpacked, whatever marray
				// holds.
				if (index >= MAX_UNPACKED_LENGTH) 
				{
					int m = BinarySearch(index);
					return m==-1? null : mpacked[m].Data;
				}
				if (index >= mnused)
				{
					return null;
				}
				return marray[index];
			}
			set 
			{
				// Writes outside 0..Length-1 are dropped without an exception.
				if (index < 0 || index >= mnlength)
				{
					return;
				}
                if (index >= MAX_UNPACKED_LENGTH) 
                    BinaryInsert(index,value);
				else  //(set this[..] == null && mnused >= mnlength) makes no difference but we just ignore it in this case
				{
					// Below the threshold a non-null write past mnused grows marray and moves
					// mnused to index+1; any other write sets recount so RecountUsed can pull
					// mnused back over trailing nulls. E.g. with mnused 5, setting [9] gives
					// mnused 10, and setting [9] back to null walks mnused back to the highest
					// remaining non-null slot plus one.
					bool recount = false;
					if (mnused <= index && value!=null)
					{
						if (index+1 > mnalloc_array)
						{
							ResizeArray(index+1);
						}
						mnused = index+1;
					}
					else
					{
						recount =true;
					}
					// The element count changes only when a slot goes between null and non-null;
					// replacing one value with another keeps it.
					if ((index<mnused) && (marray[index]!=null) && (value == null))
					{
						mnelements_array--;
					}
					else if ((index<mnused) && (marray[index]==null) && (value!=null))
					{
						mnelements_array++;
					}
					// While marray is unallocated (mnalloc_array 0), a null write past mnused has
					// nothing to store and is skipped.
					if (index < mnalloc_array)
					{
						marray[index] = value;
                        if (recount)
                            RecountUsed();
					}
				}
			}
		}

		#endregion

        /// <summary>
        /// Lowers mnused while the slot just below it is null; it stops at the last non-null slot
        /// or at 0 and never raises mnused.
        /// </summary>
        private void RecountUsed() 
        {
            for (int i = mnused - 1; i >= 0; i--, mnused--)
                if (marray[i] != null)
                    break;
        }
		#region Array Properties

        /// <summary>
        /// Changing the threshold moves values so that every position sits again in the store its
        /// index belongs to.
        /// </summary>
        public int MaxUnpackedLength
        {
            get { 
                return MAX_UNPACKED_LENGTH;
            }
            set {
                int prev_threshold = MAX_UNPACKED_LENGTH;
                MAX_UNPACKED_LENGTH = value;
                // Lowering: slots from the new threshold up to mnused go to BinaryInsert, which
                // skips nulls; they all lie below the old threshold and so before every existing
                // packed entry. mnused is then cut to the new threshold and marray reallocated for
                // that size.
                if (prev_threshold > value)
                {
                    // need to process from new value up to mnused-1
                    if (mnused > value)
                    {
                        for (int i = value; i < mnused; i++)
                        {
                            BinaryInsert(i, marray[i]);
                            marray[i] = null;
                        }

                        mnused = value;

                        if (mnalloc_array > mnused / 2)
                            ResizeArray(mnused);
                    }
                } 
                else if (prev_threshold < value)
                {
                    // Raising: because mpacked is sorted, the entries below the new threshold form
                    // its prefix; they are copied into marray in order and then cut from the
                    // front. E.g. raising from 10 to 20 with entries 12, 15 and 25 copies 12 and
                    // 15, sets mnused to 16 and leaves only 25 packed.
                    int i = 0;
                    // read all elements while new index < value (redundant to mnelements_packed cond, since array always > MAX_UNPACKED_LENGTH;
                    // we abuse that packed array is sorted
                    for (;
                        i < mnelements_packed && mpacked[i].Index < value;
                        i++) 
                    {
                        if (mnalloc_array <= mpacked[i].Index) // resize if needed
                            ResizeArray(mpacked[i].Index+1);

                        marray[mpacked[i].Index] = mpacked[i].Data;
                    }

                    // shrink
                    if (i > 0)
                    {
                        // The moved indexes are all at least the old threshold, which is at least
                        // the old mnused, so the last one sets the new mnused.
                        mnused = mpacked[i-1].Index + 1; // new mnused = index of last element + 1
                        mnelements_array += i;
                        
                        mnelements_packed -= i;
                        Array.Copy(mpacked, i, mpacked, 0, mnelements_packed);

                        if (mnalloc_packed > mnelements_packed / 2)
                            ResizePacked(mnelements_packed);
                    }
                }

            }
        }


		public int Length
		{
			get
			{
				return mnlength;
			}
			set
			{
				// Negative values or values over MaxCapacity are ignored. Shrinking drops packed
				// entries from the end while their Index is past the new length, reallocates
				// mpacked when under half of it is live, and clears marray from the new length to
				// mnused; growing changes only mnlength.
				if (value < 0 || value > SparseArray.MaxCapacity)
                {
					return;
				}

				mnlength = value;
                if (mnelements_packed>0) {
                    while (mnelements_packed>0 && mpacked[mnelements_packed-1].Index >= mnlength)
                        mnelements_packed--;
                    if (mnelements_packed<mnalloc_packed/2)
                        ResizePacked(mnelements_packed);
                }

				if (value < mnused)
				{
					Array.Clear(marray, value, mnused-value);
					mnused = value;
				}
			}
		}

        /// <summary>
        /// SparseArray.Length less null elements at end of array
        /// </summary>
        public int DataLength 
        {
            get {
                // Highest stored position plus one: the last packed entry if any, since it lies
                // above every marray slot, otherwise mnused. E.g. Length 1000 with values only at
                // 3 and 7 gives 8.
                return mnelements_packed>0? mpacked[mnelements_packed-1].Index+1 : mnused;
            }
        }

		public static int MaxCapacity
		{
			get
			{
				return MAXIMUM_CAPACITY;
			}
		}
		#endregion

		#region Fancy Array Strategies
		/// <summary>
		/// Drops both buffers and all counters but keeps Length, so the array reads as all null
		/// with the same size.
		/// </summary>
		public void Clear()
		{
			mpacked = null;
			marray = null;
			mnalloc_array = 0;
            mnalloc_packed = 0;
			mnelements_array = 0;
            mnelements_packed = 0;
			mnused = 0;
		}

		/// <summary>
		/// Removing the range and inserting as many empty positions empties it, while every later
		/// value keeps its position and Length is unchanged.
		/// </summary>
		public void Clear(int index, int count)
		{
			if (index < 0 || count < 0 || mnlength < index+count)
			{
				return;
			}
			InternalRemoveRange(index,count);
			InternalInsertRange(index,count);
		}

		/// <summary>
		/// Arguments that do not fit are ignored without an exception; the range starts at position
		/// 0 in both arrays.
		/// </summary>
		public static void Copy(SparseArray src, SparseArray dest, int count, bool cloneElements)
		{
			if ( src==null || dest==null ||
				count<=0 || count>src.mnlength || count>dest.mnlength)
			{
				return;
			}
			InternalCopy(src,0,dest,0,count,cloneElements);
		}

		/// <summary>
		/// Each range must lie inside its array's Length; with cloneElements, ICloneable values are
		/// copied through Clone and the others are shared.
		/// </summary>
		public static void Copy(SparseArray src, int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
		{
			if ( src==null || dest==null ||
				srcIndex<0 || srcIndex >= src.mnlength ||
				destIndex < 0 || destIndex >= dest.mnlength ||
				count<=0 || count>src.mnlength-srcIndex || count>dest.mnlength-destIndex)
			{
				return;
			}
			InternalCopy(src,srcIndex,dest,destIndex,count,cloneElements);
		}

		public static void Move(SparseArray src, SparseArray dest, int count)
		{
			if ( src==null || dest==null ||
				count<=0 || count>src.mnlength || count>dest.mnlength)
			{
				return;
			}
			// The range passes through a temporary array so that clearing the source cannot wipe
			// values before they reach dest, even when src and dest are the same array.
			SparseArray tmp = new SparseArray(count);
			InternalCopy(src,0,tmp,0,count,false);
			src.Clear(0, count);
			InternalCopy(tmp,0,dest,0,count,false);

		}

		/// <summary>
		/// Same three steps with offsets; the source range is left empty afterwards.
		/// </summary>
		public static void Move(SparseArray src, int srcIndex, SparseArray dest, int destIndex, int count)
		{
			if ( src==null || dest==null ||
				srcIndex<0 || srcIndex >= src.mnlength ||
				destIndex < 0 || destIndex >= dest.mnlength ||
				count<=0 || count>src.mnlength-srcIndex || count>dest.mnlength-destIndex)
			{
				return;
			}
			SparseArray tmp = new SparseArray(count);
			InternalCopy(src,srcIndex,tmp,0,count,false);
			src.Clear(srcIndex, count);
			InternalCopy(tmp,0,dest,destIndex,count,false);
		}

		public static void Swap(SparseArray src, SparseArray dest, int count)
		{
			if ( src==null || dest==null ||
				count<=0 || count>src.mnlength || count>dest.mnlength)
			{
				return;
			}
			Swap(src,0,dest,0,count);

		}

		public static void Swap(SparseArray src, int srcIndex, SparseArray dest,int destIndex, int count)
		{
			if ( src==null || dest==null ||
				srcIndex<0 || srcIndex >= src.mnlength ||
				destIndex < 0 || destIndex >= dest.mnlength ||
				count<=0 || count>src.mnlength-srcIndex || count>dest.mnlength-destIndex)
			{
				return;
			}
			// dest's range is saved to tmp before it is overwritten, then tmp is written into src;
			// values are moved, never cloned.
			SparseArray tmp = new SparseArray(count);
			InternalCopy(dest,destIndex,tmp,0,count,false);
			InternalCopy(src,srcIndex,dest,destIndex,count,false);
			InternalCopy(tmp,0,src,srcIndex,count,false);
		}

        /// <summary>
        /// Copies count positions between the dense parts of two arrays. n_roomfor_count is how
        /// many source positions lie inside src.marray; the rest of the destination range is
        /// cleared, since those source positions read as null. E.g. a src.marray of length 32 with
        /// srcIndex 30 and count 5 copies 2 and clears 3.
        /// </summary>
        private static void Unpacked2Unpacked(SparseArray src , int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
        {
            int i = 0;

            if (dest.mnalloc_array < destIndex+count)
            {
                dest.ResizeArray(destIndex+count);
            }


            int n_roomfor_count = count;
            if (src.marray != null && srcIndex < src.marray.Length) 
            {
                n_roomfor_count = src.marray.Length - srcIndex;
            }
            n_roomfor_count = Math.Min(n_roomfor_count,count);


            if (src.marray == null || srcIndex >= src.marray.Length)
            {
                Array.Clear(dest.marray, destIndex, n_roomfor_count);
            } 
            else if(cloneElements)
            {
                for(i=0; i < n_roomfor_count; i++)
                {
                    if (src.marray[srcIndex+i] is ICloneable)
                    {
                        dest.marray[destIndex+i] = ((ICloneable)src.marray[srcIndex+i]).Clone();
                    }
                    else
                    {
                        dest.marray[destIndex+i] = src.marray[srcIndex+i];
                    }
                }
            }
            else
            {
                // copy only min of src.mnalloc
                Array.Copy(src.marray, srcIndex, dest.marray, destIndex, n_roomfor_count);
            }

            // fill clear elements that could not be copied above
            if (count > n_roomfor_count)
                Array.Clear(dest.marray, destIndex+n_roomfor_count, count-n_roomfor_count);

            // mnused is extended over the range and RecountUsed trims trailing nulls written by
            // the copy; the element count is raised to at least destIndex plus the copied span
            // rather than recounted.
            if (dest.mnused<destIndex+count)
            {
                dest.mnused = destIndex+count;
                dest.RecountUsed();
            }
            dest.mnelements_array = Math.Max(dest.mnelements_array, destIndex+n_roomfor_count);
        }

        /// <summary>
        /// Copies dense source positions into dest's packed part by building a new entry array: c
        /// counts the non-null source values, start and end bound the dest entries inside the
        /// target range, and center is the net size change. E.g. dest entries 105, 107, 120, target
        /// 104..108 and two non-null source values give start 0, end 2, center 0, so three entries
        /// remain.
        /// </summary>
        private static void Unpacked2Packed(SparseArray src , int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
        {
            int i = 0;
            int c = 0;

            if (src.marray != null)
            {
                for (i=0, c=0; i < count; i++)
                {
                    if (srcIndex+i < src.marray.Length && src.marray[srcIndex+i] != null)
                        c++;
                }
            }

            // invariant: nothing in the packed region can exceed dest.threshold (undef. behav. possible)
            int start = dest.BinaryInsertEx(destIndex);
            int end = dest.BinaryInsertEx(destIndex+count);

            // calculate center size (-existing values that were within the range), since this will get overwritten
            int center = c - (end-start);
            Element[] temp = new Element[center + dest.mnelements_packed];

            if (src.marray != null)
                if (cloneElements)
                {
                    for (i=0, c=0; i < count; i++)
                    {
                        if (srcIndex+i < src.marray.Length)
                        {
                            // null is not ICloneable, so this test also skips nulls; c advances
                            // only for non-null values, matching the count above.
                            if (src.marray[srcIndex+i] is ICloneable)
                                temp[start+c] = new Element(destIndex+i, ((ICloneable)src.marray[srcIndex+i]).Clone());
                            else if (src.marray[srcIndex+i] != null)
                                temp[start+c] = new Element(destIndex+i, src.marray[srcIndex+i]);

                            if (src.marray[srcIndex+i] != null)
                                c++;
                        }
                    }
                }
                else
                {
                    for (i=0, c=0; i < count; i++)
                        if (srcIndex+i < src.marray.Length && src.marray[srcIndex+i] != null)
                            {
                                temp[start+c] = new Element(destIndex+i, src.marray[srcIndex+i]);
                                c++;
                            }
                }

            // Entries before start stay in place and entries from end onward move by center, so
            // the result stays sorted.
            if (dest.mpacked != null)
            { 
                // copy old values left & right outside range
                Array.Copy(dest.mpacked, 0, temp, 0, start);
                Array.Copy(dest.mpacked, end, temp, end+center, dest.mnelements_packed-end);
            }
            
            // The buffer is exactly the live size, so the next BinaryInsert on dest will grow it.
            dest.mpacked = temp;
            dest.mnalloc_packed = temp.Length;
            dest.mnelements_packed += center;

        }

        /// <summary>
        /// Copies source packed entries into dest's dense part. start and c select the entries
        /// inside the source range; each is placed in a null-filled buffer at its offset from
        /// srcIndex, and the whole buffer is copied, so positions without a source entry become
        /// null in dest. n_dest_elements limits the span to positions below dest's threshold.
        /// </summary>
        private static void Packed2Unpacked(SparseArray src , int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
        {
            int i;
            int c=0;
            int index2;

            // find indexes (comparable to Packed2Packed)
            int start = src.BinaryInsertEx(srcIndex);

            for (c=0; (start+c < src.mnelements_packed && src.mpacked[start+c].Index < srcIndex+count); c++) ;

            // size for loop/allocation
            int n_dest_elements = Math.Min(Math.Max(dest.MAX_UNPACKED_LENGTH - destIndex, 0), count);
            object[] temp = new object[n_dest_elements];

            if (cloneElements)
            {
                for (i=0; i < c; i++) 
                {
                    index2 = src.mpacked[start+i].Index;
                    // Entries are in index order, so the first one past the usable span ends the
                    // loop.
                    if (index2 >= srcIndex+n_dest_elements) //outside bounds
                        break;

                    if (src.mpacked[start+i].Data is ICloneable)
                        temp[index2-srcIndex] = ((ICloneable)src.mpacked[start+i].Data).Clone();
                    else
                        temp[index2-srcIndex] = src.mpacked[start+i].Data;
                }
            }
            else
                for (i=0; i < c; i++) 
                {
                    index2 = src.mpacked[start+i].Index;
                    if (index2 >= srcIndex+n_dest_elements) //outside bounds
                        break;

                    temp[index2-srcIndex] = src.mpacked[start+i].Data;
                }

            // make sure we have enough space
            if (dest.mnalloc_array < destIndex+n_dest_elements)
                dest.ResizeArray(destIndex+n_dest_elements);

            // copy elements in packed range
            Array.Copy(temp, 0, dest.marray, destIndex, n_dest_elements);

            // some elements could be outside, but need to extend array nevertheless if needed
            if (dest.mnused < destIndex+n_dest_elements)
            {
                dest.mnused = destIndex+n_dest_elements;
                dest.RecountUsed();
            }

            dest.mnelements_array = Math.Max(dest.mnelements_array, destIndex+n_dest_elements);
        }

        /// <summary>
        /// Copies packed entries between packed parts: c source entries in the range replace d dest
        /// entries in the target range, so size = c - d is the net change. Each copied Index moves
        /// by destIndex - srcIndex; e.g. srcIndex 300 and destIndex 500 turn 305 into 505.
        /// </summary>
        private static void Packed2Packed(SparseArray src , int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
        {
            int i,c=0;

            int start = src.BinaryInsertEx(srcIndex);
            for (c=0; (start+c < src.mnelements_packed && src.mpacked[start+c].Index < srcIndex+count); c++) ;

            // target size
            int start2 = dest.BinaryInsertEx(destIndex);
            int d = 0;
            for (d=0; (start2+d < dest.mnelements_packed && dest.mpacked[start2+d].Index < destIndex+count); d++) ;

            // calculate center size new size (-existing values that should be replaced)
            int size = c - d;

            if (dest.mnalloc_packed < dest.mnelements_packed+size)
                dest.ResizePacked(dest.mnelements_packed+size);
            Element[] temp = new Element[size + dest.mnelements_packed];

            if (cloneElements)
            {
                for (i=0; i<c; i++) 
                {
                    object o;
                    o = src.mpacked[start+i].Data;
                    if (o is ICloneable) o = ((ICloneable)o).Clone();
                    temp[start2+i] = new Element(destIndex+src.mpacked[start+i].Index-srcIndex, o);
                }
            }
            else
            {
                // block memcpy
                if (c > 0)
                    Array.Copy(src.mpacked, start, temp, start2, c);

                for (i=0; i<c; i++)
                    temp[start2+i].Index = destIndex+src.mpacked[start+i].Index-srcIndex;
            }

            // Dest entries before start2 stay, and those after the d replaced ones move by size,
            // so the order stays sorted.
            if (dest.mpacked != null)
            {
                Array.Copy(dest.mpacked, 0, temp, 0, start2);
                Array.Copy(dest.mpacked, start2+d, temp, start2+d+size, dest.mnelements_packed-start2-d);
            }
            
            dest.mpacked = temp;
            dest.mnalloc_packed = temp.Length;
            dest.mnelements_packed += size;
        }

		/// <summary>
		/// Splits the range by the two thresholds into up to four consecutive segments:
		/// count_unpacked counts source positions in src's dense part and count_packed counts
		/// destination positions in dest's dense part. Dense-to-dense runs first, then
		/// dense-to-packed, packed-to-dense and packed-to-packed, each advancing both indexes. E.g.
		/// both thresholds 100, srcIndex 90, destIndex 95, count 20: 5 go dense to dense, 5 dense
		/// to packed, and source 100-109 go packed to packed at 105-114.
		/// </summary>
		protected static void InternalCopy(SparseArray src , int srcIndex, SparseArray dest, int destIndex, int count, bool cloneElements)
		{
            int count_unpacked = 0, count_packed = 0;
            if (srcIndex < src.MAX_UNPACKED_LENGTH)
                count_unpacked = Math.Min(count, src.MAX_UNPACKED_LENGTH - srcIndex); // how many elements in src are in unpacked area
            if (destIndex < dest.MAX_UNPACKED_LENGTH)
                count_packed = Math.Min(count, dest.MAX_UNPACKED_LENGTH - destIndex);

            if (count_unpacked > 0)
            {
                if (count_packed > 0)
                {
                    int _count = Math.Min(count_unpacked, count_packed);

                    Unpacked2Unpacked(src, srcIndex, dest, destIndex, _count, cloneElements);

                    count_unpacked-=_count;
                    srcIndex+=_count;
                    destIndex+=_count;
                    count-=_count;
                } 

                if (count_unpacked > 0) // remaining values overlap packed region
                {
                    Unpacked2Packed(src, srcIndex, dest, destIndex, count_unpacked, cloneElements);

                    destIndex += count_unpacked;
                    srcIndex += count_unpacked;
                    count -= count_unpacked;
                }
            }
            
            if (count > 0)
            {
                if (destIndex < dest.MAX_UNPACKED_LENGTH)
                {
                    int _count = Math.Min(count, dest.MAX_UNPACKED_LENGTH - destIndex);
                    Packed2Unpacked(src, srcIndex, dest, destIndex, _count, cloneElements);

                    destIndex += _count;
                    srcIndex += _count;
                    count -= _count;
                }

                if (count > 0)
                {
                    Packed2Packed(src, srcIndex, dest, destIndex, count, cloneElements);
                }
            }
		}
		#endregion

		/// <summary>
		/// index may equal Length to append; invalid or overflowing requests are ignored.
		/// </summary>
		public void InsertRange(int index, int count)
		{
			if (index < 0 || index > mnlength || count <= 0 
				|| count + mnlength > MAXIMUM_CAPACITY)
			{
				return;
			}
			InternalInsertRange(index, count);
		}

		/// <summary>
		/// Packed entries at or after index move up by count, and marray slots from index to mnused
		/// move right with the gap cleared. E.g. mnused 5, inserting 2 at 3 moves slots 3 and 4 to
		/// 5 and 6 and sets mnused to 7. With index at or past mnused only Length changes.
		/// </summary>
		protected void InternalInsertRange(int index, int count)
		{
            // Shift pointers to the right (indexes= /values= functions could be access again)
            if (mnelements_packed > 0)
            {
                int m = BinaryInsertEx(index);

                for (int i=m; i < mnelements_packed; i++)
                    mpacked[i].Index+=count;
            }
            
            // marray grows before the shift so the moved tail fits.
            if (mnused > 0 && (mnused + count) > mnalloc_array)
            {
                ResizeArray(mnused + count);
            }
			if (index < mnused)
			{
				Array.Copy(marray, index, marray, index + count, mnused - index);
				Array.Clear(marray, index, count);
				mnused += count;
			}
			
			mnlength += count;
		}

		/// <summary>
		/// Requests with index outside the array or count above Length are ignored.
		/// </summary>
		public void RemoveRange(int index, int count)
		{
			if (index < 0 || index >= mnlength || count <= 0 || count > mnlength)
			{
				return;
			}
			InternalRemoveRange(index,count);
		}

		/// <summary>
		/// Deletes positions index..index+count-1 and shifts every later position down by count. In
		/// the packed part m1 and m2 bound the entries inside the range; entries from m2 on lose
		/// count from their Index and are copied over the removed block.
		/// </summary>
		protected void InternalRemoveRange(int index, int count)
		{
			if (mnelements_packed > 0 && index <= mpacked[mnelements_packed-1].Index)
			{
                // Discard removed elements
                int m1 = BinaryInsertEx(index); // first removed idx
                int m2 = BinaryInsertEx(index+count); // first idx after removed range
                
                // Shift pointers we free the element between; note: this is NOT the cleared range, but the shift region!
                for (int i = m2; i < mnelements_packed; i++)
                    mpacked[i].Index-=count;
                
                if (m1 != m2)
                {
                    Array.Copy(mpacked, m2, mpacked, m1, mnelements_packed-m2);
                    mnelements_packed-=m2-m1;
                }


                if (mnelements_packed < mnalloc_packed/2)
                    ResizePacked(mnelements_packed);
                
			}
			// Dense part: the kept tail moves left and the vacated slots at the end are cleared
			// before RecountUsed finds the new mnused. E.g. mnused 10, removing 3 at 2 copies
			// slots 5-9 to 2-6 and clears 7-9; removing 5 at 8 copies nothing and clears 8-9.
			if (index < mnused)
			{
				if (marray != null && mnused - index - count > 0) // rightshift elements we keep
					Array.Copy(marray, index + count, marray, index, mnused - index - count);
                if (marray != null) // free remaining elements concerned (or later) after shift
                {
                    Array.Clear(marray, Math.Max(index, mnused-count), Math.Min(mnused - index,count));                
                    if (mnused > index) // only, if we removed non-null values
                        RecountUsed();
                }
				// Storage is reallocated when less than half of it is used, so later writes may
				// need ResizeArray again.
				if (mnused < mnalloc_array/2)
				{
					ResizeArray(mnused);
				}
			}
			
			// Length never goes below zero.
			mnlength = Math.Max(0, mnlength - count);
		}

        /// <summary>
        /// Visits every position 0..Length-1 including nulls; the end is fixed when the enumerator
        /// is created.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new SparseArrayEnumerator(this,true,false,0,mnlength-1);
        }

        /// <summary>
        /// Visits only positions that hold a value, stepping with NextNonNullIndex.
        /// </summary>
        public IEnumerator GetNonNullEnumerator()
        {
            return new SparseArrayEnumerator(this,false,false,0,mnlength-1);
        }
        
        // iterates through values efficiently
        public object NextNonNull(ref int index)
        {
            // Pass -1 to start. index becomes the position of the next stored non-null value after
            // it and that value is returned; at the end index becomes -1 and null is returned.
            // Packed positions use the lower bound of index+1; dense positions are scanned up to
            // mnused.
            if (index >= MAX_UNPACKED_LENGTH)
            {                
                index = BinaryInsertEx(index+1);
                if (index < mnelements_packed)
                {
                    object o = mpacked[index].Data;
                    index = mpacked[index].Index;
                    return o;
                }
                else
                {
                    index = -1;
                    return null;
                }
            }
            else
            {
                index++;
                while (index < mnused && marray[index] == null)
                    index++;
                // At the end of the used part the search moves on to the first packed entry.
                if (index < mnused)
                    return marray[index];
                else if (mnelements_packed > 0)
                {
                    index = mpacked[0].Index;
                    return mpacked[0].Data;
                }
                else
                {
                    index = -1;
                    return null;
                }
            }
        }

        /// <summary>
        /// Same walk as NextNonNull, returning only the position, or -1 at the end.
        /// </summary>
        public int NextNonNullIndex(ref int index)
        {
            if (index >= MAX_UNPACKED_LENGTH)
            {                
                index = BinaryInsertEx(index+1);
                if (index < mnelements_packed)
                    index = mpacked[index].Index;
                else
                    index = -1;
                
            }
            else
            {
                index++;
                while (index < mnused && marray[index] == null)
                    index++;
                if (index < mnused)
                    return index;
                else if (mnelements_packed > 0)
                    index = mpacked[0].Index;
                else
                    index = -1;
            }
            return index;
        }

        /// <summary>
        /// Returns the first empty position after index that is below Length, or -1.
        /// </summary>
        public int NextNullIndex(ref int index) 
        {
            // packed stores non-empty values
            if (index >= MAX_UNPACKED_LENGTH)
            {
                int nextFullSlot = index > -1 ? BinaryInsertEx(index) : -1; // the witnessed slot

                // The loop advances index and m together while the packed entries are consecutive.
                for (int m = BinaryInsertEx(index+=1);
                    index < mnlength && m < mnelements_packed && mpacked[m].Index == index; // we insert only consecutive elements, since it's the existing next slot all along
                    index++, m++);

                // E.g. threshold 10 with entries 11 and 12: starting at 10 returns 13 if Length is
                // above 13.
                if (index < mnlength)
                    return index;
            }
            // array stores all elements; null is empty
            else
            {
                // Dense part: the scan stops at the first null or at mnused, since every slot from
                // mnused on reads as null.
                index++;
                while (index < mnused && marray[index]!= null) 
                    index++;

                if (index < mnlength)
                    return index;
            }
            return -1; // while trailing packed values exist, the client will invoke our interface below mnlength only
        }

        /// <summary>
        /// Steps back one so that index itself is included; NextNonEmptyIndex starts after it.
        /// </summary>
        public int FirstNonEmptyIndex(int index)
        {
            index--;
            return NextNonNullIndex(ref index);
        }

        public int NextNonEmptyIndex(int index)
        {
            return NextNonNullIndex(ref index);
        }
        
        /// <summary>
        /// Determine if an obect is present in the array
        /// </summary>
        /// <param name="value">a null value is illegal</param>
        /// <returns>-1 if no element of array equals value, or the index of the first element that equals value</returns>
        public int Contains(Object value)
        {
            // Searches in NextNonNull order, dense part then packed, comparing with value.Equals;
            // a null value throws ArgumentNullException. Returns -1 when nothing matches, because
            // the walk then ends with index -1.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Indices returned in 2.0 order (could be packed elements at end)
            int index = -1;
            do {
                object o = NextNonNull(ref index);
                if (o != null && value.Equals(o))
                    break;
            } while (index != -1);

            return index;
        }

        
		#region Casts
		/// <summary>
		/// Length equals the source array's length; non-null items go through the indexer, so those
		/// at or above the threshold land in mpacked.
		/// </summary>
		public static implicit operator SparseArray(Object[] array)
		{
			int lb = array.GetLowerBound(0);
			int n = array.GetUpperBound(0) - lb + 1;
			SparseArray sparseArray = new SparseArray(n);
			for (int i=0; i < n; i++)
			{
				if (array[lb+i] != null)
				{
					sparseArray[i]= array[lb+i];
				}
			}
			return sparseArray;
		}

		/// <summary>
		/// Builds a dense array of Length items: the first mnused from marray, then each packed
		/// entry at its own index.
		/// </summary>
		public static implicit operator Object[](SparseArray array)
		{
			if (array.mnelements_array==0 && array.mnelements_packed == 0)
			{
				return new Object[array.mnlength];
			}
			Object[] arr = new Object[array.mnlength];
			int i=0;

			for (;i < array.mnused; i++)
			{
				arr[i] = array.marray[i];
			}
            // fill in any packed values
            for (i=0; i < array.mnelements_packed; i++)
            {
                arr[array.mpacked[i].Index]= array.mpacked[i].Data;
            }
			return arr;
		}
		#endregion

        #region Deserializer Callback
        /// <summary>
        /// Runs after the object graph is deserialized and builds mpacked and marray from the load
        /// fields.
        /// </summary>
        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(Object sender) 
        {
            if (loadoldver) {
                // was packed (detected during serialization)
                if (loadindexes != null && loadpacked != null) 
                {
                    // Old packed form: the loaded indexes are sorted, so the leading i below the
                    // threshold go to marray and the rest to mpacked. E.g. threshold 100 with
                    // indexes 5, 40, 150 gives i = 2, mnused 41 and one packed entry 150.
                    int length = Math.Min(loadindexes.Length, loadpacked.Length);                        

                    int i;
                    for (i = 0; i < length && loadindexes[i] < MAX_UNPACKED_LENGTH; i++) ;

                    // optimized packing (binary search on non-int would be less efficient)
                    // The used length, and so mnused, is the highest loaded index plus one.
                    int usedLength = i > 0 ? loadindexes[i-1] + 1 : 0;
                    ResizeArray(usedLength);
                    for (int j = 0; j < i; j++)
                        marray[loadindexes[j]] = loadpacked[j];

                    mnelements_array = i; 
                    mnused = usedLength;
                
                    if (i < length)
                    {
                        ResizePacked(length-i);
                        
                        // move remaining elements to packed array; assumes sorted
                        for (int j = i; j < length; j++)
                        {
                            mpacked[j-i].Index = loadindexes[j];
                            mpacked[j-i].Data = loadpacked[j];
                        }
                    }

                    mnelements_packed = length-i;
                } else if (loadarray != null) 
                {
                    // Old dense form: the first min(length, threshold) items fill marray and are
                    // counted; later non-null items become packed entries in index order.
                    int length = loadarray.Length;
                    int max = Math.Min(length, MAX_UNPACKED_LENGTH); //for savety only
                    // was unpacked (detected during serialization); we need to find out if we need to pack for performance reasons
                    ResizeArray(max);
                    Array.Copy(loadarray, marray, max);
                    mnelements_array = 0;
                    for (int i=0; i<max; i++)
                        if (marray[i]!= null)
                            mnelements_array++;
                    mnused = max;

                    if (max < length)
                    {
                        ResizePacked(length-max);
                        for (int i=max; i<length; i++)
                            if (loadarray[i] != null)
                            {
                                mpacked[mnelements_packed].Index = i;
                                mpacked[mnelements_packed].Data = loadarray[i];
                                mnelements_packed++;
                            }
                    }
                }

            } else {
                // Current layout: marray came back in the constructor, so only mpacked is rebuilt
                // from the saved index and value arrays.
                if (mnelements_packed>0)
                {
                    mpacked = new Element[CalcNewAlloc(mnelements_packed)];
                    mnalloc_packed = mpacked.Length;
                    for (int i=0; i < mnelements_packed; i++)
                    {
                        mpacked[i].Index = loadindexes[i];
                        mpacked[i].Data = loadpacked[i];
                    }
                }
            }

            // search for SparseArrays; if any are found, register events, actual Deseria..
            int index = -1;
            // Each nested SparseArray value is subscribed to and counted; Deserialized is raised
            // here only when there are none, otherwise after the last nested one reports.
            cSparseArrays = 0;
            Object o = NextNonNull(ref index);
            while (o != null)
            {
                if (o is SparseArray) 
                {
                    ((SparseArray)o).Deserialized += new EventHandler(SparseArray_Deserialized);
                    cSparseArrays++;
                }
                o = NextNonNull(ref index);
            }
            if (cSparseArrays == 0)
                OnDeserialized(EventArgs.Empty);
        }

        /// <summary>
        /// Backing delegate for Deserialized; add and remove are synchronized on the instance.
        /// </summary>
        private EventHandler deserializedHandler;
        /// <summary>
        /// Nested SparseArray values that have still to raise Deserialized.
        /// </summary>
        private int cSparseArrays;
        public event EventHandler Deserialized {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add { deserializedHandler = (EventHandler)Delegate.Combine(deserializedHandler, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove { deserializedHandler = (EventHandler)Delegate.Remove(deserializedHandler, value); }
        }

        protected virtual void OnDeserialized(EventArgs e)
        {
            if (deserializedHandler != null) deserializedHandler(this, e);
        }

        /// <summary>
        /// Unsubscribes from the child, which works because a new delegate for the same target and
        /// method compares equal, and raises this array's event when the count reaches zero.
        /// </summary>
        private void SparseArray_Deserialized(Object sender, EventArgs e)
        {
            ((SparseArray)sender).Deserialized -= new EventHandler(SparseArray_Deserialized);
            cSparseArrays--;
            if (cSparseArrays == 0)
                OnDeserialized(EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Sum of the two tracked counters.
        /// </summary>
        public int ElementCount
        {
            get { return mnelements_array + mnelements_packed; }
        }

        #region SparseArrayEnumerator
        /// <summary>
        /// Pairs an absolute position with its value inside mpacked.
        /// </summary>
        [Serializable]
        private struct Element
        {
            public int Index;
            public object Data;

            public Element(int index, object data)
            {
                Index = index;
                Data = data;
            }
        }

        /// <summary>
        /// Walks positions mnmin..mnmax of a SparseArray, held in the field named marray, returning
        /// either values or positions.
        /// </summary>
        private class SparseArrayEnumerator : IEnumerator
        {
            private SparseArray marray;
            private int mnindex;
            private bool mbnulls;
            private bool mbindex;
            private int mnmin, mnmax;

            public SparseArrayEnumerator(SparseArray array, bool includeNull, bool returnIndex, int start, int end)
            {
                marray = array;
                mbnulls = includeNull;
                mbindex = returnIndex;
                mnmin = start;
                mnmax = end;

                Reset();
            }
            

            /// <summary>
            /// Throws outside 0..Length-1. In the packed part the value, or its index when mbindex
            /// is set, comes from an exact search, and a position without an entry gives null.
            /// </summary>
            public object Current
            {
                get
                {
                    if (mnindex<0 || mnindex >= marray.Length)
                    {
                        throw new InvalidOperationException("No current object.");
                    }
                    else if (mnindex >= marray.MAX_UNPACKED_LENGTH) 
                    {
                        // This is the packed position of mnindex, or -1 when no value is stored
                        // there.
                        int m = marray.BinarySearch(mnindex);
                        if (m == -1)
                            return null;
                        
                        if (mbindex)
                            return marray.mpacked[m].Index;
                        
                        return marray.mpacked[m].Data;
                    } else
                    {
                        if (mbindex)
                            return mnindex;
                        
                        if (mnindex < marray.mnused)
                            return marray.marray[mnindex];
                        
                        return null;
                    }
                }
            }

            /// <summary>
            /// With nulls every position is visited; otherwise NextNonNullIndex jumps to the next
            /// value and gives -1 at the end, which fails the range test.
            /// </summary>
            public bool MoveNext()
            {
                if (mbnulls)
                    mnindex++;
                else
                    marray.NextNonNullIndex(ref mnindex);

                if (mnmin <= mnindex && mnindex <= mnmax) 
                    return true;
                else
                    return false;
            }

            /// <summary>
            /// Starts one before mnmin, so the first MoveNext lands on mnmin or on the first value
            /// at or after it.
            /// </summary>
            public void Reset()
            {
                mnindex = mnmin - 1;
            }
        }
        #endregion
		#endregion
	}
}
