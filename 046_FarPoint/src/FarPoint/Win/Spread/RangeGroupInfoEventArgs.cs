using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Tells which group changed and how (its state, or a child group added or removed).
    /// </summary>
    internal class RangeGroupInfoEventArgs : EventArgs
    {
        private readonly RangeGroupInfo group;
        private readonly RangeGroupInfoEventType type;

        public RangeGroupInfoEventArgs(RangeGroupInfo group, RangeGroupInfoEventType type)
        {
            this.group = group;
            this.type = type;
        }

        public RangeGroupInfo Group
        {
            get { return group; }
        }

        public RangeGroupInfoEventType Type
        {
            get { return type; }
        }
    }
}
