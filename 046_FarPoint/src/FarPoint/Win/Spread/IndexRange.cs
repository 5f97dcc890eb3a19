using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A span of row or column indexes, Start to End inclusive (the line segment of a range group).
    /// </summary>
    [Serializable]
    internal class IndexRange : IComparable
    {
        private int start;
        private int end;

        /// <summary>
        /// Creates the zero segment (0 to 0), which a group being read takes as "not set yet".
        /// </summary>
        public IndexRange()
        {
        }

        public IndexRange(int start, int end)
        {
            this.start = start;
            this.end = end;
        }

        public int Start
        {
            get { return start; }
            set { start = value; }
        }

        public int End
        {
            get { return end; }
            set { end = value; }
        }

        /// <summary>
        /// Gets the number of indexes in the span.
        /// </summary>
        public int Length
        {
            get { return end - start + 1; }
        }

        /// <summary>
        /// Tells whether this is the zero segment of a new instance.
        /// </summary>
        public bool IsZeroSegment()
        {
            return start == 0 && end == 0;
        }

        /// <summary>
        /// Tells whether the index lies in the span.
        /// </summary>
        public bool Contains(int index)
        {
            return start <= index && index <= end;
        }

        /// <summary>
        /// Tells whether the span shares at least one index with from..to.
        /// </summary>
        public bool Overlaps(int from, int to)
        {
            return start <= to && from <= end;
        }

        /// <summary>
        /// Tells whether the other span lies wholly inside this one.
        /// </summary>
        public bool IsEncompassing(IndexRange other)
        {
            return other != null && start <= other.start && other.end <= end;
        }

        /// <summary>
        /// Returns the part of the other span that lies in this one, or null when they do not meet.
        /// </summary>
        public IndexRange Split(IndexRange other)
        {
            if (other == null || !Overlaps(other.start, other.end))
                return null;
            return new IndexRange(Math.Max(start, other.start), Math.Min(end, other.end));
        }

        /// <summary>
        /// Moves the span back by the count (a negative count moves it forward).
        /// </summary>
        public void Shift(int count)
        {
            start -= count;
            end -= count;
        }

        /// <summary>
        /// Orders spans by start, then by end.
        /// </summary>
        public int CompareTo(object obj)
        {
            IndexRange other = obj as IndexRange;
            if (other == null)
                return 1;
            if (start != other.start)
                return start.CompareTo(other.start);
            return end.CompareTo(other.end);
        }

        public override bool Equals(object obj)
        {
            IndexRange other = obj as IndexRange;
            return other != null && other.start == start && other.end == end;
        }

        public override int GetHashCode()
        {
            return (start * 397) ^ end;
        }

        public override string ToString()
        {
            return start + ".." + end;
        }
    }
}
