/*
 * Centralizes the localized text and embedded images used to report a component's license status.
 * Text comes from one lazily created resource manager. Images and byte blobs come from a second
 * manager keyed by this type. Both are looked up in the optional Culture override. The message
 * methods walk the same cascade of license checks (usage mode, then existence, validity, full
 * function and expiry) to pick a header, a body with a follow-up link action, or an exception
 * text, filling in a fixed product name and a caller-chosen line separator. Helpers also build a
 * line-by-line detail report with a masked product key and assembly information.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;

namespace GrapeCity.Licenses
{
	internal static class LicenseResource
	{
		/// <summary>
		/// When null, resource lookups use the current UI culture. Number formatting inside
		/// FormatString uses the current culture whatever this holds.
		/// </summary>
		private static CultureInfo culture;

		private static ResourceManager imageResources;

		private static ResourceManager resources;

		private const string DialogTextKey = "DialogText";

		private const string PowerToolsPhoneUrlKey = "PowerToolsPhoneUrl";

		private const string OkButtonTextKey = "OKButtonText";

		private const string AboutButtonTextKey = "AboutButtonText";

		private const string DesignNotExistHeaderKey = "DesignNotExistHeader";

		private const string DesignNotExistBodyKey = "DesignNotExistBody";

		private const string DesignInvalidHeaderKey = "DesignInvalidHeader";

		private const string DesignInvalidBodyKey = "DesignInvalidBody";

		private const string DesignTrialNeverExpiredHeaderKey = "DesignTrialNeverExpiredHeader";

		private const string DesignTrialNeverExpiredBodyKey = "DesignTrialNeverExpiredBody";

		private const string DesignTrialNotExpiredHeaderKey = "DesignTrialNotExpiredHeader";

		private const string DesignTrialNotExpiredBodyFaqKey = "DesignTrialNotExpiredBodyFAQ";

		private const string DesignTrialNotExpiredBodyActivationKey = "DesignTrialNotExpiredBodyActivation";

		private const string DesignTrialNotExpiredBodyShopKey = "DesignTrialNotExpiredBodyShop";

		private const string DesignTrialExpiredHeaderKey = "DesignTrialExpiredHeader";

		private const string DesignTrialExpiredBodyKey = "DesignTrialExpiredBody";

		private const string DesignLinkRunActivateToolKey = "DesignLinkRunActivateTool";

		private const string DesignLinkFaqKey = "DesignLinkFAQ";

		private const string DesignLinkActivationKey = "DesignLinkActivation";

		private const string DesignLinkShopKey = "DesignLinkShop";

		private const string RunNoLicenseHeaderKey = "RunNoLicenseHeader";

		private const string RunNoLicenseBodyKey = "RunNoLicenseBody";

		private const string RunNotExistHeaderKey = "RunNotExistHeader";

		private const string RunNotExistBodyKey = "RunNotExistBody";

		private const string RunInvalidHeaderKey = "RunInvalidHeader";

		private const string RunInvalidBodyKey = "RunInvalidBody";

		private const string RunTrialNotExpiredHeaderKey = "RunTrialNotExpiredHeader";

		private const string RunTrialNotExpiredBodyKey = "RunTrialNotExpiredBody";

		private const string RunTrialExpiredHeaderKey = "RunTrialExpiredHeader";

		private const string RunTrialExpiredBodyKey = "RunTrialExpiredBody";

		private const string RunTrialNeverExpiredHeaderKey = "RunTrialNeverExpiredHeader";

		private const string RunTrialNeverExpiredBodyKey = "RunTrialNeverExpiredBody";

		private const string RunBodyDetailHeaderKey = "RunBodyDetailHeader";

		private const string RunBodyDetailLicenseLocationKey = "RunBodyDetailLicenseLocation";

		private const string RunBodyDetailAssemblyKey = "RunBodyDetailAssembly";

		private const string RunBodyDetailAssemblyVersionKey = "RunBodyDetailAssemblyVersion";

		private const string RunBodyDetailInstallDateKey = "RunBodyDetailInstallDate";

		private const string RunBodyDetailBuildDateKey = "RunBodyDetailBuildDate";

		private const string RunBodyDetailBuildMachineKey = "RunBodyDetailBuildMachine";

		private const string RunBodyDetailProductKeyKey = "RunBodyDetailProductKey";

		private const string ErrorCodeMessageKey = "ErrorCodeMessage";

		private const string ExceptionNoLicenseKey = "Exception_NoLicense";

		private const string ExceptionLicenseNotExistKey = "Exception_LicenseNotExist";

		private const string ExceptionLicenseInvalidKey = "Exception_LicenseInvalid";

		private const string ExceptionLicenseExpiredKey = "Exception_LicenseExpired";

		private static ResourceManager ImageResources
		{ 
			get 
			{
				if (imageResources == null)
				{
					// The base name is this type's full name, so these objects come from a
					// different resource set than the text served by Resources.
					imageResources = new ResourceManager(typeof(LicenseResource));
				}
				return imageResources;
			}
		}

		/// <summary>
		/// Created on first use and reused afterwards; every text key constant below is resolved
		/// through this manager.
		/// </summary>
		internal static ResourceManager Resources
		{ 
			get 
			{
				if (resources == null)
				{
					resources = new ResourceManager("LicenseResource", typeof(LicenseResource).Assembly);
				}
				return resources;
			}
		}

		internal static CultureInfo Culture
		{ 
			get
			{
				return culture; 
			}
			set
			{ 
				culture = value; 
			}
		}

		internal static MemoryStream Error
		{ 
			get
			{
				object @object = ImageResources.GetObject("error", culture);
				// A missing resource gives null, which the cast passes through. A resource stored
				// as another type throws InvalidCastException.
				return (MemoryStream)@object;
			}
		}

		internal static MemoryStream Info
		{ 
			get
			{
				object @object = ImageResources.GetObject("info", culture);
				return (MemoryStream)@object;
			}
		}

		internal static MemoryStream Warning
		{ 
			get
			{
				object @object = ImageResources.GetObject("warning", culture);
				return (MemoryStream)@object;
			}
		}

		internal static MemoryStream GrapeCity
		{ 
			get
			{
				object @object = ImageResources.GetObject("GrapeCity", culture);
				return (MemoryStream)@object;
			}
		}

		/// <summary>
		/// Unlike the icon properties, this returns a raw byte array, so the resource must be
		/// stored as byte[] for the cast to succeed.
		/// </summary>
		internal static byte[] Gsac
		{ 
			get
			{
				object @object = ImageResources.GetObject("gsac", culture);
				return (byte[])@object;
			}
		}

		internal static byte[] Gsac64
		{ 
			get
			{
				object @object = ImageResources.GetObject("gsac64", culture);
				return (byte[])@object;
			}
		}

		private static string GetString(string resourceName)
		{
			return Resources.GetString(resourceName, Culture);
		}

		/// <summary>
		/// The lookup honours Culture, but placeholders are filled using CurrentCulture. A key
		/// missing from the resources gives a null format, which string.Format rejects with
		/// ArgumentNullException.
		/// </summary>
		private static string FormatString(string resourceName, params object[] args)
		{
			string format = Resources.GetString(resourceName, Culture);
			return string.Format(CultureInfo.CurrentCulture, format, args);
		}

		/// <summary>
		/// Collapses the license into three states. Empty, missing or invalid gives none. A
		/// non-full-function license that has expired gives trial_expired. Everything else,
		/// including unexpired trials, gives normal. UsageMode plays no part here.
		/// </summary>
		public static LicenseState GetLicenseState(PowerToolsLicense license)
		{
			if (license.IsEmpty || !license.Exist || !license.Valid)
			{
				return LicenseState.none;
			}
			if (!license.FullFunction && license.Expired)
			{
				return LicenseState.trial_expired;
			}
			return LicenseState.normal;
		}

		public static string GetDialogText()
		{
			return GetString(DialogTextKey);
		}

		public static string GetOkButtonText()
		{
			return GetString(OkButtonTextKey);
		}

		public static string GetPowerToolsPhoneUrl()
		{
			return GetString(PowerToolsPhoneUrlKey);
		}

		public static string GetAboutButtonLabel()
		{
			// '&' is the Windows Forms mnemonic marker, so the label form places an access-key
			// prefix wherever the template puts its placeholder.
			return GetAboutButtonText('&');
		}

		public static string GetAboutButtonText(char c)
		{
			return FormatString(AboutButtonTextKey, new object[] { c });
		}

		public static string GetRunBodyDetailHeader()
		{
			return GetString(RunBodyDetailHeaderKey);
		}

		public static string GetDesignMessage(Type constrolType, PowerToolsLicense license)
		{
			// Uses Environment.NewLine; the WithSeparator variant lets a caller supply a different
			// separator string.
			return GetDesignMessageWithSeparator(constrolType, license, Environment.NewLine);
		}

		/// <summary>
		/// The checks run in a fixed order, and the first one that fails picks the header. The
		/// design-time branch never tests IsEmpty. The run-time branch starts with IsEmpty and
		/// returns an unformatted header for it. A full-function license that IsPRO matches no
		/// branch and reaches the exception, so callers must ask only when there is something to
		/// report. Example: a design-time trial that exists, is valid and has not expired gets the
		/// not-expired header, formatted with the name, the separator and DaysLeft.
		/// </summary>
		public static string GetDesignMessageWithSeparator(Type constrolType, PowerToolsLicense license, string newLine)
		{
			string str = string.Empty;

			// Every formatted template in this method receives this fixed literal as its name.
			str = "Spread";
			if (license.UsageMode == LicenseUsageMode.Designtime)
			{
				if (!license.Exist)
				{
					return FormatString(DesignNotExistHeaderKey, new object[] { str, newLine });
				}
				if (!license.Valid)
				{
					return FormatString(DesignInvalidHeaderKey, new object[] { str, newLine });
				}
				if (license.FullFunction)
				{
					if (!license.IsPRO)
					{
						return FormatString(DesignTrialNeverExpiredHeaderKey, new object[]
						{
							str,
							newLine
						});
					}
				}
				else
				{
					if (!license.Expired)
					{
						return FormatString(DesignTrialNotExpiredHeaderKey, new object[]
						{
							str,
							newLine,
							license.DaysLeft
						});
					}
					return FormatString(DesignTrialExpiredHeaderKey, new object[]
					{
						str,
						newLine
					});
				}
			}
			else
			{
				if (license.IsEmpty)
				{
					return GetString(RunNoLicenseHeaderKey);
				}
				if (!license.Exist)
				{
					return FormatString(RunNotExistHeaderKey, new object[] { str, newLine });
				}
				if (!license.Valid)
				{
					return FormatString(RunInvalidHeaderKey, new object[] { str, newLine });
				}
				if (license.FullFunction)
				{
					if (!license.IsPRO)
					{
						return FormatString(RunTrialNeverExpiredHeaderKey, new object[] { newLine });
					}
				}
				else
				{
					if (!license.Expired)
					{
						return FormatString(RunTrialNotExpiredHeaderKey, new object[]
						{
							newLine,
							license.DaysLeft
						});
					}
					return FormatString(RunTrialExpiredHeaderKey, new object[] { newLine });
				}
			}
			throw new InvalidOperationException();
		}

		public static string GetMessageWithAction(Type constrolType, PowerToolsLicense license, out LicenseAction linkType)
		{
			return GetMessageWithActionAndSeparator(constrolType, license, Environment.NewLine, out linkType);
		}

		/// <summary>
		/// Mirrors the header cascade, so a header and body taken from the two methods describe the
		/// same case. linkType starts at none, so the out value is set on every path. Only the
		/// three design-time trial branches change it, all to link_shop; run-time bodies carry no
		/// link.
		/// </summary>
		public static string GetMessageWithActionAndSeparator(Type constrolType, PowerToolsLicense license, string newLine, out LicenseAction linkType)
		{
			linkType = LicenseAction.none;
			string str = string.Empty;

			str = "Spread";
			if (license.UsageMode == LicenseUsageMode.Designtime)
			{
				if (!license.Exist)
				{
					return GetString(DesignNotExistBodyKey);
				}
				if (!license.Valid)
				{
					return GetString(DesignInvalidBodyKey);
				}
				if (license.FullFunction)
				{
					if (!license.IsPRO)
					{
						linkType = LicenseAction.link_shop;
						return GetString(DesignTrialNeverExpiredBodyKey);
					}
				}
				else
				{
					if (!license.Expired)
					{
						linkType = LicenseAction.link_shop;
						return FormatString(DesignTrialNotExpiredBodyShopKey, new object[] { license.DaysLeft });
					}
					linkType = LicenseAction.link_shop;
					// The template receives the separator as all three arguments, so it can break
					// lines wherever it places them.
					return FormatString(DesignTrialExpiredBodyKey, new object[]
					{
						newLine,
						newLine,
						newLine
					});
				}
			}
			else
			{
				if (license.IsEmpty)
				{
					return FormatString(RunNoLicenseBodyKey, new object[] { str });
				}
				if (!license.Exist)
				{
					return FormatString(RunNotExistBodyKey, new object[] { str });
				}
				if (!license.Valid)
				{
					return FormatString(RunInvalidBodyKey, new object[] { str });
				}
				if (license.FullFunction)
				{
					if (!license.IsPRO)
					{
						return FormatString(RunTrialNeverExpiredBodyKey, new object[] { str });
					}
				}
				else
				{
					if (!license.Expired)
					{
						return FormatString(RunTrialNotExpiredBodyKey, new object[] { str });
					}
					return FormatString(RunTrialExpiredBodyKey, new object[] { str });
				}
			}
			// Reached only for a full-function PRO license, the same case that makes the header
			// method throw.
			throw new InvalidOperationException();
		}

		public static string GetActivateToolLinkText()
		{
			return GetString(DesignLinkRunActivateToolKey);
		}

		/// <summary>
		/// Only the three link actions have text; none or any other value throws. Check that a
		/// linkType returned by GetMessageWithAction is not none before passing it here.
		/// </summary>
		public static string GetLinkTextForAction(LicenseAction linkType)
		{
			switch (linkType)
			{
				case LicenseAction.link_faq:
					{
						return GetString(DesignLinkFaqKey);
					}
				case LicenseAction.link_activation:
					{
						return GetString(DesignLinkActivationKey);
					}
				case LicenseAction.link_shop:
					{
						return GetString(DesignLinkShopKey);
					}
			}
			throw new InvalidOperationException();
		}

		public static string GetFaqLinkText()
		{
			return GetString(DesignLinkFaqKey);
		}

		public static string GetLicenseDetails(Type constrolType, PowerToolsLicense license, Assembly licenseLocationAssembly)
		{
			return GetLicenseDetailsWithSeparator(constrolType, license, licenseLocationAssembly, Environment.NewLine);
		}

		/// <summary>
		/// Builds one line per fact, and every line, including the last, ends with newLine. The
		/// lines are: license location (only when an assembly is given), control assembly name, and
		/// file version. For a non-empty license they continue with build machine, build date in
		/// invariant yyyy-MM-dd form, and the masked product key when the license exists but is not
		/// full-function.
		/// </summary>
		public static string GetLicenseDetailsWithSeparator(Type constrolType, PowerToolsLicense license, Assembly licenseLocationAssembly, string newLine)
		{
			StringBuilder sb = new StringBuilder();
			if (licenseLocationAssembly != null)
			{
				sb.Append(FormatString(RunBodyDetailLicenseLocationKey, new object[] { GetAssemblyShortName(licenseLocationAssembly) }));
				sb.Append(newLine);
			}
			sb.Append(FormatString(RunBodyDetailAssemblyKey, new object[] { GetAssemblyShortName(constrolType.Assembly) }));
			sb.Append(newLine);
			sb.Append(FormatString(RunBodyDetailAssemblyVersionKey, new object[] { GetAssemblyFileVersion(constrolType.Assembly) }));
			sb.Append(newLine);
			if (!license.IsEmpty)
			{
				sb.Append(FormatString(RunBodyDetailBuildMachineKey, new object[] { license.ComputerName }));
				sb.Append(newLine);
				sb.Append(FormatString(RunBodyDetailBuildDateKey, new object[] { license.CompiledDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) }));
				sb.Append(newLine);
				if (license.Exist && !license.FullFunction)
				{
					sb.Append(FormatString(RunBodyDetailProductKeyKey, new object[] { MaskLicenseKey(license.LicenseKey) }));
					sb.Append(newLine);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Keeps the first and last four characters and replaces the middle with fixed masked
		/// groups, whatever the key's length. Example: the 12-character ABCD12345678 becomes
		/// ABCD-****-****-****-****-5678. For a 5-to-7-character key the two ends overlap. Keys of
		/// four characters or fewer come back unchanged.
		/// </summary>
		private static string MaskLicenseKey(string key)
		{
			if (key.Length > 4)
			{
				return key.Substring(0, 4) + "-****-****-****-****-" + key.Substring(key.Length - 4, 4);
			}
			return key;
		}

		/// <summary>
		/// Prefers the AssemblyFileVersion attribute string and falls back to the assembly name's
		/// version. A null assembly, or a SecurityException while reading the name, yields an empty
		/// string.
		/// </summary>
		internal static string GetAssemblyFileVersion(Assembly assembly)
		{
			if (assembly != null)
			{
				object[] array = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
				if (array.Length > 0)
				{
					AssemblyFileVersionAttribute assemblyFileVersionAttribute = array[0] as AssemblyFileVersionAttribute;
					if (assemblyFileVersionAttribute != null)
					{
						return assemblyFileVersionAttribute.Version;
					}
				}
				try
				{
					return assembly.GetName().Version.ToString();
				}
				catch (System.Security.SecurityException)
				{
				}
			}
			return string.Empty;
		}

		internal static string GetAssemblyShortName(Assembly assembly)
		{
			// The first comma-separated part of the display name is the simple name, so "MyLib,
			// Culture=neutral" gives "MyLib".
			string fullName = assembly.FullName;
			return fullName.Split(new char[] { ',' })[0];
		}

		internal static string GetMachineName ()
		{
			string machineName = "";
			// Any exception while reading the machine name is swallowed, leaving an empty string.
			try {machineName = System.Environment.MachineName;}
			catch {} 
			return machineName;
		
		}

        public static string GetErrorCode(int errorCode)
        {
            // The code is rendered with invariant formatting as a fixed prefix 1 padded to two
            // digits and the number padded to three. So errorCode 7 becomes "01-007", and values
            // over 999 simply print more digits.
            return FormatString(ErrorCodeMessageKey, new[] { string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D3}", 1, errorCode) });
        }

        /// <summary>
        /// Returns null when the license is non-empty, exists, is valid and has not expired, so
        /// callers can treat null as no error. This method looks at neither UsageMode nor
        /// FullFunction, and its expired text takes no name argument.
        /// </summary>
        public static string GetLicenseErrorMessage(PowerToolsLicense license, Type controlType)
		{
			string str = null;
			string text = String.Empty;

			text = "Spread";
			if (license.IsEmpty)
			{
				str = FormatString(ExceptionNoLicenseKey, new object[] { (text) });
			}
			else
			{
				if (!license.Exist)
				{
					str = FormatString(ExceptionLicenseNotExistKey, new object[] { (text) });
				}
				else
				{
					if (!license.Valid)
					{
						str = FormatString(ExceptionLicenseInvalidKey, new object[] { (text) });
					}
					else
					{
						if (license.Expired)
						{
							str = GetString(ExceptionLicenseExpiredKey);
						}
					}
				}
			}
			return str;
		}
	}
}
