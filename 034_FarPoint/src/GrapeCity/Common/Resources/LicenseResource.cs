/*
 * Supplies the localized strings, images and formatted text for licensing dialogs and messages.
 * Every lookup goes through one lazily created ResourceManager using the Culture property, which
 * is null until set, so the current UI culture applies by default. Header and body text are chosen
 * by switches on runtime versus design time and on ActivationState, and the body also reports
 * which link to offer. The detail builders list assembly name, file version, build machine, date
 * and key, showing fewer lines for weaker states.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using FarPoint.Win;
using GrapeCity.Common;
using GrapeCity.Common.Resources;

namespace GrapeCity.Common.Resources
{
	internal static class LicenseResource
	{
		static CultureInfo _culture;
		static ResourceManager _rs_manager;

		private const string DialogText = "DialogText";
		private const string OKButtonText = "OKButtonText";
		private const string AboutButtonText = "AboutButtonText";
		private const string DesignNotExistHeader = "DesignNotExistHeader";
		private const string DesignNotExistBody = "DesignNotExistBody";
		private const string DesignInvalidHeader = "DesignInvalidHeader";
		private const string DesignInvalidBody = "DesignInvalidBody";
		private const string DesignTrialNotExpiredHeader = "DesignTrialNotExpiredHeader";
		private const string DesignTrialNotExpiredBodyFAQ = "DesignTrialNotExpiredBodyFAQ";
		private const string DesignTrialNotExpiredBodyActivation = "DesignTrialNotExpiredBodyActivation";
		private const string DesignTrialNotExpiredBodyShop = "DesignTrialNotExpiredBodyShop";
		private const string DesignTrialExpiredHeader = "DesignTrialExpiredHeader";
		private const string DesignTrialExpiredBody = "DesignTrialExpiredBody";
		private const string DesignProductExpiredHeader = "DesignProductExpiredHeader";
		private const string DesignProductExpiredBody = "DesignProductExpiredBody";
		private const string DesignLinkRunActivateTool = "DesignLinkRunActivateTool";
		private const string DesignLinkFAQ = "DesignLinkFAQ";
		private const string DesignLinkActivation = "DesignLinkActivation";
		private const string DesignLinkShop = "DesignLinkShop";
		private const string RunNotExistHeader = "RunNotExistHeader";
		private const string RunNotExistBody = "RunNotExistBody";
		private const string RunInvalidHeader = "RunInvalidHeader";
		private const string RunInvalidBody = "RunInvalidBody";
		private const string RunTrialNotExpiredHeader = "RunTrialNotExpiredHeader";
		private const string RunTrialNotExpiredBody = "RunTrialNotExpiredBody";
		private const string RunTrialExpiredHeader = "RunTrialExpiredHeader";
		private const string RunTrialExpiredBody = "RunTrialExpiredBody";
		private const string RunProductExpiredHeader = "RunProductExpiredHeader";
		private const string RunProductExpiredBody = "RunProductExpiredBody";
		private const string RunBodyDetailHeader = "RunBodyDetailHeader";
		private const string RunBodyDetailAssembly = "RunBodyDetailAssembly";
		private const string RunBodyDetailAssemblyVersion = "RunBodyDetailAssemblyVersion";
		private const string RunBodyDetailBuildDate = "RunBodyDetailBuildDate";
		private const string RunBodyDetailBuildMachine = "RunBodyDetailBuildMachine";
		private const string RunBodyDetailProductKey = "RunBodyDetailProductKey";
		private const string ErrorCodeMessage = "ErrorCodeMessage";
		private const string ExceptionNoLicense = "Exception_NoLicense";
		private const string ExceptionLicenseNotExist = "Exception_LicenseNotExist";
		private const string ExceptionLicenseInvalid = "Exception_LicenseInvalid";
		private const string ExceptionLicenseExpired = "Exception_LicenseExpired";
		private const string DesignTermHeader = "DesignTermHeader";
		private const string DesignTermBody = "DesignTermBody";
		private const string RunLinkTermActive = "RunLinkTermActive";
		private const string TermExpiredMessage = "TermExpiredMessage";
		private const string RunBodyDetailLicenseLocation = "RunBodyDetailLicenseLocation";

		/// <summary>
		/// Created on first use and cached in _rs_manager. The base name must match the embedded
		/// resource in this assembly, or lookups fail.
		/// </summary>
		static ResourceManager ResourceManager
		{
			get
			{
				if (_rs_manager == null)
					_rs_manager = new ResourceManager("FarPoint.Win.Spread.LicenseResource", typeof(LicenseResource).Assembly);
				return _rs_manager;
			}
		}
		/// <summary>
		/// Null until assigned; a null culture makes every lookup fall back to the current UI
		/// culture.
		/// </summary>
		internal static CultureInfo Culture
		{
			get { return _culture; }
			set { _culture = value; }
		}

		/// <summary>
		/// The image properties cast the resource object to MemoryStream, so a resource stored as
		/// another type throws InvalidCastException, while a missing one gives null.
		/// </summary>
		internal static MemoryStream errorImage
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("error", _culture);
			}
		}
		internal static MemoryStream infoImage
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("info", _culture);
			}
		}

		internal static MemoryStream warningImage
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("warning", _culture);
			}
		}

		internal static MemoryStream grapeCityImage
		{
			get
			{
				return (MemoryStream)ResourceManager.GetObject("GrapeCity", _culture);
			}
		}
		static public string GetString(string name)
		{
			return ResourceManager.GetString(name, Culture);
		}
		/// <summary>
		/// The lookup uses Culture, but formatting uses the current culture, so numbers such as
		/// leftDays follow the thread's culture. A missing resource leaves s null, and
		/// string.Format then throws ArgumentNullException.
		/// </summary>
		static string GetResourceString(string name, params object[] args)
		{
			string s = ResourceManager.GetString(name, Culture);
			return string.Format(CultureInfo.CurrentCulture, s, args);
		}

		/// <summary>
		/// Any state not listed falls back to Error, the same as missing and invalid licenses.
		/// </summary>
		public static LicenseDialogKind GetDialogKind(ActivationState state)
		{
			switch (state)
			{
				case ActivationState.NoLicense:
				case ActivationState.InvalidLicense:
					return LicenseDialogKind.Error;
				case ActivationState.ProductExpired:
				case ActivationState.TrialExpired:
					return LicenseDialogKind.Warning;
				case ActivationState.ProductActivated:
				case ActivationState.TrialActivated:
					return LicenseDialogKind.Info;
				default:
					return LicenseDialogKind.Error;
			}
		}
		public static string GetDialogText()
		{
			return GetString("DialogText");
		}

		public static string GetOkButtonText()
		{
			return GetString("OKButtonText");
		}
		public static string GetDefaultAboutButtonText()
		{
			return GetAboutButtonText('&');
		}
		/// <summary>
		/// The specifier is the only argument formatted into the AboutButtonText resource; the
		/// default passes '&amp;', the Windows Forms mnemonic prefix.
		/// </summary>
		public static string GetAboutButtonText(char specifier)
		{
			return GetResourceString("AboutButtonText", specifier);
		}
		public static string GetRunBodyDetailHeader()
		{
			return GetString(RunBodyDetailHeader);
		}
		public static string GetDesignLinkFaqText()
		{
			return GetString("DesignLinkFAQ");
		}
		public static string GetHeaderText(string product, bool isRuntime, ActivationState state, int leftDays)
		{
			return BuildHeaderMessage(product, isRuntime, state, leftDays, Environment.NewLine);
		}
		public static string GetProductHeaderText(Product product, bool isRuntime, ActivationState state, int leftDays)
		{
			return BuildHeaderMessage(product.Name, isRuntime, state, leftDays, Environment.NewLine);
		}
		/// <summary>
		/// ProductActivated gives an empty header in both modes. InvalidLicense and any unlisted
		/// state share the invalid-license text, and ProductExpired passes only the product name.
		/// </summary>
		public static string BuildHeaderMessage(string product, bool isRuntime, ActivationState state, int leftDays, string newline)
		{
			if (isRuntime)
			{
				switch (state)
				{
					case ActivationState.NoLicense:
						return GetResourceString("RunNotExistHeader", product, newline);
					case ActivationState.InvalidLicense:
					default:
						return GetResourceString("RunInvalidHeader", product, newline);
					case ActivationState.TrialExpired:
						// Unlike the design-time branch, the runtime trial headers receive no
						// product name: {0} is the newline and, for an active trial, {1} is
						// leftDays.
						return GetResourceString(RunTrialExpiredHeader, newline);
					case ActivationState.TrialActivated:
						return GetResourceString(RunTrialNotExpiredHeader, newline, leftDays);
					case ActivationState.ProductExpired:
						return GetResourceString(RunProductExpiredHeader, product);
					case ActivationState.ProductActivated:
						return "";
				}
			}
			else
			{
				switch (state)
				{
					case ActivationState.NoLicense:
						return GetResourceString("DesignNotExistHeader", product, newline);
					case ActivationState.InvalidLicense:
					default:
						return GetResourceString("DesignInvalidHeader", product, newline);
					case ActivationState.TrialExpired:
						return GetResourceString("DesignTrialExpiredHeader", product, newline);
					case ActivationState.TrialActivated:
						// Here {0} is the product, {1} the newline and {2} leftDays, so this
						// resource's placeholders differ from its runtime counterpart.
						return GetResourceString("DesignTrialNotExpiredHeader", product, newline, leftDays);
					case ActivationState.ProductExpired:
						return GetResourceString("DesignProductExpiredHeader", product);
					case ActivationState.ProductActivated:
						return "";
				}
			}
		}
		public static string GetBodyText(Product product, bool isRuntime, ActivationState state, int leftDays, out LicenseLinkKind link)
		{
			return BuildBodyMessage(product, isRuntime, state, leftDays, Environment.NewLine, out link);
		}
		/// <summary>
		/// link starts as None and only design-time branches change it, so runtime messages never
		/// carry a link.
		/// </summary>
		public static string BuildBodyMessage(Product product, bool isRuntime, ActivationState state, int leftDays, string newline, out LicenseLinkKind link)
		{
			link = LicenseLinkKind.None;

			if (isRuntime)
			{
				switch (state)
				{
					case ActivationState.NoLicense:
						return GetResourceString("RunNotExistBody", product.Name);
					case ActivationState.InvalidLicense:
					default:
						return GetResourceString("RunInvalidBody", product.Name);
					case ActivationState.TrialExpired:
						return GetResourceString(RunTrialExpiredBody, product.Name);
					case ActivationState.TrialActivated:
						return GetResourceString(RunTrialNotExpiredBody, product.Name);
					case ActivationState.ProductExpired:
						return GetString(RunProductExpiredBody);
					case ActivationState.ProductActivated:
						return "";
				}
			}
			else
			{
				switch (state)
				{
					case ActivationState.NoLicense:
						return GetString("DesignNotExistBody");
					case ActivationState.InvalidLicense:
					default:
						return GetString("DesignInvalidBody");
					case ActivationState.TrialExpired:
						link = LicenseLinkKind.Shop;
						// The same newline is passed three times to fill three placeholders in the
						// resource.
						return GetResourceString("DesignTrialExpiredBody", newline, newline, newline);
					case ActivationState.TrialActivated:
						// With more than 3 days left, the body is either an FAQ or an activation
						// prompt. At 3 or fewer, including 0 or negative values, it is the shop
						// prompt with leftDays filled in. For example, 10 days leads to the random
						// choice, while 3 days gives the shop text.
						if (leftDays > 3)
						{
							// Seeded with the current second, so calls within the same second pick
							// the same message; Next(0, 2) yields only 0 or 1.
							var r = new Random(DateTime.Now.Second);
							switch (r.Next(0, 2))
							{
								case 0:
									link = LicenseLinkKind.FAQ;
									return GetString("DesignTrialNotExpiredBodyFAQ");
								default:
									link = LicenseLinkKind.Activation;
									return GetString("DesignTrialNotExpiredBodyActivation");
							}
						}
						else
						{
							link = LicenseLinkKind.Shop;
							return GetResourceString("DesignTrialNotExpiredBodyShop", leftDays);
						}
					case ActivationState.ProductExpired:
						link = LicenseLinkKind.Activation;
						return GetString("DesignProductExpiredBody");
					case ActivationState.ProductActivated:
						return "";
				}
			}
		}
		public static string GetDesignLinkRunActivateToolText()
		{
			return GetString("DesignLinkRunActivateTool");
		}
		public static string GetRunLinkTermActiveText()
		{
			return GetString(RunLinkTermActive);
		}
		/// <summary>
		/// Throws InvalidOperationException for None, so callers must check the link kind returned
		/// by the body builders first.
		/// </summary>
		public static string GetLinkText(LicenseLinkKind type)
		{
			switch (type)
			{
				case LicenseLinkKind.FAQ:
					return GetString("DesignLinkFAQ");
				case LicenseLinkKind.Activation:
					return GetString("DesignLinkActivation");
				case LicenseLinkKind.Shop:
					return GetString("DesignLinkShop");
				default:
					throw new InvalidOperationException();
			}
		}

		public static string GetLicenseDetails(Type componentType, ILicenseData<SpreadProduct> data, Assembly execAssembly)
		{
			return BuildLicenseDetails(componentType, data, execAssembly, Environment.NewLine);
		}
		/// <summary>
		/// The location line appears only when an executing assembly is given. Machine and date
		/// appear for every state except NoLicense, and the raw serial key only when the product is
		/// not fully activated.
		/// </summary>
		public static string BuildLicenseDetails(Type componentType, ILicenseData<SpreadProduct> data, Assembly execAssembly, string newLine)
		{
			StringBuilder b = new StringBuilder();

			if (execAssembly != null)
			{
				b.Append(GetResourceString(RunBodyDetailLicenseLocation, GetAssemblyName(execAssembly)));
				b.Append(newLine);
			}

			b.Append(GetResourceString(RunBodyDetailAssembly, GetAssemblyName(componentType.Assembly)));
			b.Append(newLine);
			b.Append(GetResourceString(RunBodyDetailAssemblyVersion, GetAssemblyVersion(componentType.Assembly)));
			b.Append(newLine);
			if (data.State != ActivationState.NoLicense)
			{
				b.Append(GetResourceString(RunBodyDetailBuildMachine, data.MachineName));
				b.Append(newLine);
				b.Append(GetResourceString(RunBodyDetailBuildDate, data.BaseDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
				b.Append(newLine);
				if (data.State != ActivationState.ProductActivated)
				{
					b.Append(GetResourceString(RunBodyDetailProductKey, data.SerialKey));
					b.Append(newLine);
				}
			}
			return b.ToString();
		}
		public static string GetLicenseInfo(Product product, bool isRuntime, ActivationState state, DateTime? baseDate, string machineName, string serialKey)
		{
			return BuildLicenseInfo(product, isRuntime, state, baseDate, machineName, serialKey, Environment.NewLine);
		}
		/// <summary>
		/// Unlike BuildLicenseDetails, this also hides machine and date for invalid licenses, skips
		/// the date when baseDate is null, and shows the key only for trial states, grouped by
		/// FormatProductKey.
		/// </summary>
		public static string BuildLicenseInfo(Product product, bool isRuntime, ActivationState state, DateTime? baseDate, string machineName, string serialKey, string newLine)
		{
			StringBuilder sb = new StringBuilder();

			// The assembly reported is the one defining the concrete Product subclass, not the
			// component being licensed.
			sb.Append(GetResourceString(RunBodyDetailAssembly, GetAssemblyName(product.GetType().Assembly)));
			sb.Append(newLine);
			sb.Append(GetResourceString(RunBodyDetailAssemblyVersion, GetAssemblyVersion(product.GetType().Assembly)));
			sb.Append(newLine);
			if (state != ActivationState.NoLicense && state != ActivationState.InvalidLicense)
			{
				sb.Append(GetResourceString(RunBodyDetailBuildMachine, machineName));
				sb.Append(newLine);
				if (baseDate.HasValue)
				{
					sb.Append(GetResourceString(RunBodyDetailBuildDate, baseDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
					sb.Append(newLine);
				}
				if (state == ActivationState.TrialActivated || state == ActivationState.TrialExpired)
				{
					sb.Append(GetResourceString(RunBodyDetailProductKey, FormatProductKey(serialKey)));
					sb.Append(newLine);
				}
			}
			return sb.ToString();
		}
		/// <summary>
		/// Prefers the AssemblyFileVersion attribute and then the assembly name's version. A null
		/// assembly, or a SecurityException from GetName, yields an empty string.
		/// </summary>
		internal static string GetAssemblyVersion(Assembly ass)
		{
			if (ass != null)
			{
				object[] af = ass.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
				if (af.Length > 0)
				{
					AssemblyFileVersionAttribute package;
					package = af[0] as AssemblyFileVersionAttribute;
					if (package != null)
						return package.Version;
				}
				try
				{
					return ass.GetName().Version.ToString();
				}
				catch (System.Security.SecurityException)
				{
				}
			}
			return string.Empty;
		}
		internal static string GetAssemblyName(Assembly ass)
		{
			var n = ass.FullName;
			return n.Split(',')[0];
		}
		/// <summary>
		/// Splits the value into groups of four joined by hyphens, with a shorter last group when
		/// needed: "ABCDEFGHIJ" becomes "ABCD-EFGH-IJ". Null or empty input gives an empty string.
		/// </summary>
		internal static string FormatProductKey(string value)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;
			System.Collections.Generic.List<string> sl = new System.Collections.Generic.List<string>();
			for (int i = 0; i < value.Length; i += 4)
				sl.Add(value.Substring(i, Math.Min(4, value.Length - i)));
			return string.Join("-", sl);
		}
		public static string GetErrorCodeMessage(int code)
		{
			// The code follows a fixed 01 prefix and is padded to at least three digits, so code 7
			// gives "01-007".
			return GetResourceString(ErrorCodeMessage, string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, code));
		}
	}
}
