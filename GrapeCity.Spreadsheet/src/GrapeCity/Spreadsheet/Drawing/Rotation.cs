/*
 * Holds an immutable three-angle rotation that is compared by exact value: two rotations are equal
 * only when all three doubles compare equal with ==. The four static quarter turns differ only in
 * Revolution.
 */
using System;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>A 3-D rotation (latitude, longitude, revolution in degrees); the four flat quarter turns are named.</summary>
    [Serializable]
    public struct Rotation : IEquatable<Rotation>
    {
        public Rotation(double latitude, double longitude, double revolution)
        {
            Latitude = latitude;
            Longitude = longitude;
            Revolution = revolution;
        }

        public static readonly Rotation Rotation0 = new Rotation(0, 0, 0);

        public static readonly Rotation Rotation90 = new Rotation(0, 0, 90);

        public static readonly Rotation Rotation180 = new Rotation(0, 0, 180);

        public static readonly Rotation Rotation270 = new Rotation(0, 0, 270);

        public double Latitude { get; }

        public double Longitude { get; }

        public double Revolution { get; }

        /// <summary>
        /// True for Rotation0 and for default(Rotation), whose fields are all zero.
        /// </summary>
        public bool IsEmpty() => Latitude == 0 && Longitude == 0 && Revolution == 0;

        public bool Equals(Rotation other) => Latitude == other.Latitude && Longitude == other.Longitude && Revolution == other.Revolution;

        public override bool Equals(object obj) => obj is Rotation r && Equals(r);

        /// <summary>
        /// The XOR lets permuted values collide: (0, 0, 90) and (0, 90, 0) share a hash, though
        /// Equals still tells them apart.
        /// </summary>
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode() ^ Revolution.GetHashCode();
    }
}
