using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a set of appearance and data characteristics for a range of cells.
    /// </summary>
    [Serializable]
    public class SparklineInfo : Sparkline
    {
        /// <summary>
        /// int.MinValue marks a sparkline not yet assigned to a group.
        /// </summary>
        private int _groupID = int.MinValue;
        /// <summary>
        /// Defaults to true, so a pasted sparkline counts as copied unless cleared to mark a cut.
        /// </summary>
        private bool _copyMode = true;

        /// <overload>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SparklineInfo"/> class.
        /// </overload>
        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SparklineInfo"/> class. 
        /// </summary>
        /// <param name="sparklineGroup">The sparkline group.</param>
        /// <param name="sparkline">The sparkline.</param>
        public SparklineInfo(ISparklineGroup sparklineGroup, ISparkline sparkline) : base(sparklineGroup, sparkline)
        {
        }

        public int GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }

        /// <summary>
        /// Gets or sets the value whether the cut and pasted cells contain the sparklines.
        /// </summary>
        /// <value>True when the cut and pasted cells contains the sparkline, False otherwise.
        /// </value>
        /// <remarks>
        /// This API can be only used when the pasting data is sparklines.
        /// This API is used to distinguish the cut and paste by role from paste.
        /// <para>It is called for internal processing.</para>
        /// </remarks>
        public bool CopyMode
        {
            get { return _copyMode; }
            set { _copyMode = value; }
        }
    }
}
