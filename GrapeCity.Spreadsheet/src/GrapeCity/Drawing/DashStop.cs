using System;

namespace GrapeCity.Drawing
{
    /// <summary>A dash and the space after it, in line widths.</summary>
    [Serializable]
    public struct DashStop
    {
        public DashStop(float dashLength, float spaceLength)
        {
            DashLength = dashLength;
            SpaceLength = spaceLength;
        }

        public float DashLength { get; }

        public float SpaceLength { get; }
    }
}
