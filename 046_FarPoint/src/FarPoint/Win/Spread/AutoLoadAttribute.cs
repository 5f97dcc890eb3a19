using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Marks an assembly whose formula functions the control loads by itself, and (inherited by
    /// subclasses) each function class in it to load; a class can opt out with Enabled = false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = true)]
    public sealed class AutoLoadAttribute : Attribute
    {
        public AutoLoadAttribute()
            : this(true)
        {
        }

        public AutoLoadAttribute(bool enabled)
        {
            Enabled = enabled;
        }

        /// <summary>True when the marked function is loaded.</summary>
        public bool Enabled { get; }
    }
}
