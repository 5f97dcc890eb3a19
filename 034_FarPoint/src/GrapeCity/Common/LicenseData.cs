using System;
using System.ComponentModel;

namespace GrapeCity.Common
{
	/// <summary>
	/// What is known about the licence of product T in one usage mode (design time or run time):
	/// its state and the key details shown in the licence notice. The data is what a lookup gave;
	/// a lookup that found nothing gives State NoLicense and no key.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LicenseData<T> : ILicenseData<T> where T : Product, new()
	{
		private readonly T product;
		private readonly bool isRuntime;
		private readonly ActivationState state;
		private readonly string serialKey;
		private readonly string machineName;
		private readonly DateTime baseDate;
		private readonly DateTime expiryDate;

		/// <summary>
		/// Data of a lookup that found no licence.
		/// </summary>
		public LicenseData(bool isRuntime) : this(isRuntime, ActivationState.NoLicense, string.Empty, DateTime.Today, DateTime.Today)
		{
		}

		public LicenseData(bool isRuntime, ActivationState state, string serialKey, DateTime baseDate, DateTime expiryDate)
		{
			this.product = new T();
			this.isRuntime = isRuntime;
			this.state = state;
			this.serialKey = serialKey ?? string.Empty;
			this.machineName = Environment.MachineName;
			this.baseDate = baseDate;
			this.expiryDate = expiryDate;
		}

		public T Product
		{
			get { return product; }
		}

		public ActivationState State
		{
			get { return state; }
		}

		/// <summary>
		/// Only an activated product or a running trial is valid.
		/// </summary>
		public bool IsValid
		{
			get { return state == ActivationState.ProductActivated || state == ActivationState.TrialActivated; }
		}

		public string LicenseText
		{
			get { return serialKey; }
		}

		public bool Trial
		{
			get { return state == ActivationState.TrialActivated || state == ActivationState.TrialExpired; }
		}

		public string Edition
		{
			get { return string.Empty; }
		}

		public string Features
		{
			get { return string.Empty; }
		}

		public string Domains
		{
			get { return string.Empty; }
		}

		public string SerialKey
		{
			get { return serialKey; }
		}

		public string MachineName
		{
			get { return machineName; }
		}

		public bool IsRuntime
		{
			get { return isRuntime; }
		}

		public DateTime BaseDate
		{
			get { return baseDate; }
		}

		/// <summary>
		/// Whole days from today to the expiry date; 0 or less once it has passed.
		/// </summary>
		public int GetLeftDays()
		{
			return (int)Math.Floor((expiryDate.Date - DateTime.Today).TotalDays);
		}

		public void VerifyLicense(out ActivationState state, out string licenseText)
		{
			state = this.state;
			licenseText = serialKey;
		}
	}
}
