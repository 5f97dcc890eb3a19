using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// An array of a given length that stores only the entries set to a non-default value (row or column formulas
    /// of a sheet: few entries over a million indexes). Reading an index never set gives default(T).
    /// </summary>
    [Serializable]
    public class SparseArray<T>
    {
        private readonly List<int> _keys = new List<int>();
        private readonly List<T> _values = new List<T>();
        private int _length;

        public SparseArray(int length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException(nameof(length));
            _length = length;
        }

        /// <summary>Number of indexes; shortening it drops the entries past the new end.</summary>
        public int Length
        {
            get { return _length; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value));
                if (value < _length)
                    RemoveEntries(value, _length - value);
                _length = value;
            }
        }

        /// <summary>Number of entries that hold a value.</summary>
        public int DataLength
        {
            get { return _keys.Count; }
        }

        public T this[int index]
        {
            get
            {
                int i = _keys.BinarySearch(index);
                return i >= 0 ? _values[i] : default(T);
            }
            set
            {
                if (index < 0 || index >= _length)
                    throw new ArgumentOutOfRangeException(nameof(index));
                int i = _keys.BinarySearch(index);
                if (EqualityComparer<T>.Default.Equals(value, default(T)))
                {
                    if (i >= 0)
                    {
                        _keys.RemoveAt(i);
                        _values.RemoveAt(i);
                    }
                }
                else if (i >= 0)
                {
                    _values[i] = value;
                }
                else
                {
                    _keys.Insert(~i, index);
                    _values.Insert(~i, value);
                }
            }
        }

        /// <summary>First index after <paramref name="index"/> that holds a value, or -1.</summary>
        public int NextNonEmptyIndex(int index)
        {
            int i = _keys.BinarySearch(index);
            i = i >= 0 ? i + 1 : ~i;
            return i < _keys.Count ? _keys[i] : -1;
        }

        /// <summary>Last index before <paramref name="index"/> that holds a value, or -1.</summary>
        public int PreviousNonEmptyIndex(int index)
        {
            int i = _keys.BinarySearch(index);
            i = i >= 0 ? i - 1 : ~i - 1;
            return i >= 0 ? _keys[i] : -1;
        }

        /// <summary>Empties <paramref name="count"/> indexes from <paramref name="index"/> on.</summary>
        public void Clear(int index, int count)
        {
            RemoveEntries(index, count);
        }

        /// <summary>Opens <paramref name="count"/> empty indexes at <paramref name="index"/>; the entries after
        /// it move up and those pushed past the end are dropped.</summary>
        public void InsertRange(int index, int count)
        {
            if (count <= 0)
                return;
            int i = _keys.BinarySearch(index);
            if (i < 0)
                i = ~i;
            for (int k = i; k < _keys.Count; k++)
                _keys[k] += count;
            RemoveEntries(_length, int.MaxValue - _length);
        }

        /// <summary>Copies <paramref name="count"/> entries (empty ones too) from one array to another or within one.</summary>
        public static void Copy(SparseArray<T> source, int sourceIndex, SparseArray<T> target, int targetIndex, int count)
        {
            T[] block = source.Read(sourceIndex, count);
            target.Write(targetIndex, block);
        }

        /// <summary>As <see cref="Copy"/>, emptying the source indexes not overwritten by the target block.</summary>
        public static void Move(SparseArray<T> source, int sourceIndex, SparseArray<T> target, int targetIndex, int count)
        {
            T[] block = source.Read(sourceIndex, count);
            source.Clear(sourceIndex, count);
            target.Write(targetIndex, block);
        }

        /// <summary>Exchanges two blocks of <paramref name="count"/> entries.</summary>
        public static void Swap(SparseArray<T> array1, int index1, SparseArray<T> array2, int index2, int count)
        {
            T[] block1 = array1.Read(index1, count);
            T[] block2 = array2.Read(index2, count);
            array1.Write(index1, block2);
            array2.Write(index2, block1);
        }

        private T[] Read(int index, int count)
        {
            var block = new T[Math.Max(0, count)];
            for (int k = 0; k < block.Length; k++)
                block[k] = this[index + k];
            return block;
        }

        private void Write(int index, T[] block)
        {
            for (int k = 0; k < block.Length; k++)
            {
                if (index + k < _length)
                    this[index + k] = block[k];
            }
        }

        private void RemoveEntries(int index, int count)
        {
            if (count <= 0)
                return;
            long end = (long)index + count;
            int i = _keys.BinarySearch(index);
            if (i < 0)
                i = ~i;
            int n = 0;
            while (i + n < _keys.Count && _keys[i + n] < end)
                n++;
            _keys.RemoveRange(i, n);
            _values.RemoveRange(i, n);
        }
    }
}
