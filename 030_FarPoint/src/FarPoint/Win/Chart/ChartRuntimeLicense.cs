using System;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// License granted to RallaTec at run time.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
	public class ChartRuntimeLicense : System.ComponentModel.License
	{
        /// <summary>
        /// The key is the requesting type's ToString() text and never changes after construction.
        /// </summary>
        private string _key;

        /// <summary>
        /// Constructor of ChartRuntimeLicense
        /// </summary>
        /// <param name="type">Type argument</param>
        public ChartRuntimeLicense(Type type)
        {
            // type must be non-null, because ToString() is called on it here.
            this._key = type.ToString();
        }

        /// <summary>
        /// Dispose the license. Nothing to do.
        /// </summary>
        public override void Dispose()
        {
        }

		/// <summary>
		/// Return the current license key.
		/// </summary>
        public sealed override string LicenseKey
        {
            get { return this._key; }
        }
	}
}
