using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security;
using System.Security.Cryptography;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// This control is used to manage if the License and Message is process or not for Design Time
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
	public class ChartDesigntimeLicense : System.ComponentModel.License
	{
        /// <summary>
        /// The key is the requesting type's ToString() text. It is fixed at construction and is
        /// what LicenseKey reports.
        /// </summary>
        private string _key;

        /// <summary>
        /// Constructor of ChartDesigntimeLicense
        /// </summary>
        /// <param name="type">Type argument</param>
        public ChartDesigntimeLicense(Type type)
        {
            // type must be non-null, because ToString() is called on it here.
            this._key = type.ToString();
        }

        /// <summary>
        /// Dispose the control.Nothing to do.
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
