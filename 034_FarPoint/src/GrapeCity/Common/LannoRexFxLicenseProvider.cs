/*
 * Decides whether a component may be created by fetching license data for product type T,
 * verifying it, and reacting to the resulting activation state. GetLicense is the entry point that
 * LicenseManager calls. It delegates to the virtual GetLicenseCore, which picks the design-time or
 * runtime record from LicenseStore<T>, then consults the overridable Should hooks to decide
 * whether to show a dialog or stop. The static dialogInvoker field is shared by all providers of
 * the same closed generic type, so the base ShowLicenseDialog reaches ShowLicenseDialogCore at
 * most once per T. BuildDialogContents turns the state and license data into a dialog's title,
 * kind and text.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Security.Permissions;
using GrapeCity.Common.Resources;

namespace GrapeCity.Common
{


	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class LannoRexFxLicenseProvider<T> : LicenseProvider where T : Product, new()
	{
		/// <summary>
		/// With allowExceptions false, every failure becomes a null return. With it true, IO and
		/// access errors are rethrown as new exceptions of the same type without the original
		/// message, other errors propagate unchanged, and a missing license raises
		/// LicenseException.
		/// </summary>
		public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			ILicenseData<T> license;
			try
			{
				license = GetLicenseCore(context, type, instance);
			}
			catch (Exception ex)
			{
				if (allowExceptions)
				{
					if (ex is IOException)
						throw new IOException();
					else if (ex is UnauthorizedAccessException)
						throw new UnauthorizedAccessException();
					throw;
				}
				else
					license = null;
			}

			if (license == null)
			{
				if (allowExceptions)
					throw new LicenseException(type);
				else
					return null;
			}

			var p = license.Product;

			string key;
			ActivationState state;
			// The state from VerifyLicense drives every later decision, and the key becomes the
			// returned license's LicenseKey.
			license.VerifyLicense(out state, out key);

			// At design time only a valid product or trial license is persisted through
			// WriteLicenseContext; expired, invalid or missing ones are not saved.
			if(context.UsageMode == LicenseUsageMode.Designtime)
				if(state == ActivationState.ProductActivated || state == ActivationState.TrialActivated)
					WriteLicenseContext(context);
			
			// Dialogs and termination happen only when exceptions are allowed; otherwise any
			// verified state, even an expired one, still returns a license.
			if (allowExceptions)
			{
				if (ShouldShowLicenseDialog(p, state, license, instance))
				{
					ShowLicenseDialog(type, p, state, license, instance);
				}

				// The dialog has already been shown at this point. At runtime an unusable license
				// ends the process; at design time it raises a LicenseException carrying the key
				// instead.
				if (ShouldEndApplication(p, state, license, instance))
				{
					if (license.IsRuntime)
					{
						EndApplication(p, state, license, instance);
					}
					else
					{
						throw new LicenseException(type, instance, key);
					}
				}
			}
			return new LannoRexFxLicense(key);
		}

		/// <summary>
		/// Static per closed generic type and never cleared, so once it is set, later
		/// ShowLicenseDialog calls do nothing.
		/// </summary>
		private static LicenseDialogInvoker dialogInvoker;
		/// <summary>
		/// At runtime, a null or NoLicense runtime record falls back to the design-time one only
		/// under full trust and when VerifyDesignTimeEnvironment agrees. The base override returns
		/// false, and any exception from the demand or the check is swallowed, so in both cases the
		/// runtime result stands.
		/// </summary>
		protected virtual ILicenseData<T> GetLicenseCore(LicenseContext context, Type type, object instance)
		{
			if (context.UsageMode == LicenseUsageMode.Designtime)
			{
				return GetDesignTimeLicenseCore();
			}
			else
			{
				var lic = GetRuntimeLicenseCore();

				if (lic == null || lic.State == ActivationState.NoLicense)
				{
					try
					{
						//セキュリティチェック
						new PermissionSet(PermissionState.Unrestricted).Demand();
						if (VerifyDesignTimeEnvironment())
						{
							return GetDesignTimeLicenseCore();
						}
					}
					catch
					{
					}
				}
				return lic;
			}
		}

		protected virtual ILicenseData<T> GetDesignTimeLicenseCore()
		{

			return LicenseStore<T>.DesignTimeLicense;
		}
		protected virtual ILicenseData<T> GetRuntimeLicenseCore()
		{
			return LicenseStore<T>.RunTimeLicense;
		}
		protected virtual void WriteLicenseContext(LicenseContext context)
		{
			LicenseStore<T>.Save(context);
		}
		public virtual void ShowLicenseDialog(Type type, T product, ActivationState state, ILicenseData<T> licenseData, object instance)
		{
			// The invoker's constructor calls ShowLicenseDialogCore, so this assignment both shows
			// the dialog and marks it as shown.
			if (dialogInvoker == null)
				dialogInvoker = new LicenseDialogInvoker(this, type, product, state, licenseData, instance);
		}
		/// <summary>
		/// Shows for every state except a fully activated product, so a running trial also gets a
		/// dialog.
		/// </summary>
		protected virtual bool ShouldShowLicenseDialog(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
		{
			return state != ActivationState.ProductActivated;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ShowLicenseDialogCore(Type componentType, T product, ILicenseData<T> licenseData, object instance)
		{
		}
		/// <summary>
		/// The text is the header, a blank line, the body, a blank line, the detail heading, then a
		/// dashed rule followed by the license info. For example, a runtime trial with 10 days left
		/// gets the trial header and body plus the detail block containing the key.
		/// </summary>
		protected System.Tuple<string, LicenseDialogKind, string> BuildDialogContents(T product, ActivationState state, ILicenseData<T> licenseData)
		{
			var isRuntime = licenseData.IsRuntime;
			var leftDays = licenseData.GetLeftDays();

			var title = LicenseResource.GetDialogText();
			var kind = LicenseResource.GetDialogKind(state);
			var header = LicenseResource.GetProductHeaderText(product, isRuntime, state, leftDays);
			LicenseLinkKind link;
			var body = LicenseResource.GetBodyText(product, isRuntime, state, leftDays, out link);
			var footer = LicenseResource.GetRunBodyDetailHeader();
			var detail = LicenseResource.GetLicenseInfo(product, isRuntime, state, licenseData.BaseDate, licenseData.MachineName, licenseData.SerialKey);

			var text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{4}{4}{1}{4}{4}{2}{4}--------------------------------------------------------------{4}{3}", header, body, footer, detail, Environment.NewLine);

			return new System.Tuple<string, LicenseDialogKind, string>(title, kind, text);
		}
		/// <summary>
		/// Only the two activated states keep the application running; expired, invalid, missing
		/// and any other state end it.
		/// </summary>
		protected virtual bool ShouldEndApplication(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
		{
			//アプリケーション終了判断処理
			return (state != ActivationState.ProductActivated && state != ActivationState.TrialActivated);
		}
		protected virtual void EndApplication(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
		{
			Environment.Exit(0);
		}
		protected virtual bool VerifyDesignTimeEnvironment()
		{
			return false;
		}
		/// <summary>
		/// Starts the license manager executable from the all-users application data folder through
		/// the shell when it exists; otherwise shows an error box with the BuildToActiaveLicense
		/// text.
		/// </summary>
		internal static void LaunchLicenseManager()
		{
			string actor_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GrapeCity", "gclm", "gclm.exe");
			if (File.Exists(actor_path))
			{
				System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo
				{
					FileName = actor_path,
					UseShellExecute = true
				};
				System.Diagnostics.Process.Start(processInfo);
			}
			else
			{
				System.Windows.Forms.MessageBox.Show(LicenseResource.GetString("BuildToActiaveLicense"), LicenseResource.GetDialogText(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Exists only to run ShowLicenseDialogCore from its constructor; the instance itself holds
		/// no state.
		/// </summary>
		private class LicenseDialogInvoker
		{
			public LicenseDialogInvoker(LannoRexFxLicenseProvider<T> provider, Type type, T product, ActivationState state, ILicenseData<T> licenseData, object instance)
			{
				provider.ShowLicenseDialogCore(type, product, licenseData, instance);
			}
		}
	}
}
