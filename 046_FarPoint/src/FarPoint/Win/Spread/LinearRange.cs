namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A run of consecutive row or column indexes, from Start to End inclusive.
    /// </summary>
    public struct LinearRange
    {
        /// <summary>
        /// The range holding no index (Length 0).
        /// </summary>
        public static readonly LinearRange Empty = new LinearRange(0, -1);

        private readonly int start;
        private readonly int end;

        public LinearRange(int start, int end)
        {
            this.start = start;
            this.end = end;
        }

        public int Start
        {
            get { return start; }
        }

        public int End
        {
            get { return end; }
        }

        /// <summary>
        /// The number of indexes in the range.
        /// </summary>
        public int Length
        {
            get { return end - start + 1; }
        }
    }
}
