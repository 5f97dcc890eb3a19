using System;
using System.ComponentModel;

namespace GrapeCity.Common.SA3
{
    /// <summary>
    /// The licence a grid control holds while it lives: the licence that the licence provider
    /// granted at construction, kept until the control is disposed.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class SA3License : License
    {
        private License granted;

        /// <summary>
        /// Wraps the licence the provider granted; the provider throws instead of granting when no
        /// valid licence is found, so a control never holds a licence that was not granted.
        /// </summary>
        internal SA3License(License granted)
        {
            if (granted == null)
                throw new ArgumentNullException("granted");
            this.granted = granted;
        }

        /// <summary>
        /// Gets the key of the granted licence.
        /// </summary>
        public override string LicenseKey
        {
            get { return granted != null ? granted.LicenseKey : null; }
        }

        /// <summary>
        /// Releases the granted licence.
        /// </summary>
        public override void Dispose()
        {
            if (granted != null)
            {
                granted.Dispose();
                granted = null;
            }
        }
    }
}
