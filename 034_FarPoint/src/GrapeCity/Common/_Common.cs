/*
 * Checks the product license when a component is created, and can show a modal license form or end
 * the process depending on the result. SpreadProduct supplies the fixed name, id and version that
 * the generic license manager is keyed on. CheckLicense picks the design-time or run-time license
 * by host process name, verifies it, shows the form at most once per process, and exits the
 * process for unlicensed states outside the designer.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Resources;

namespace GrapeCity.Common
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SpreadProduct : BasedProduct
    {
        public const string PRODUCT_NAME = "Spread.NET V18 EN";
        public const string PRODUCT_GUID = "da57a717-0389-4e69-89bc-f5e71c20177b";

        public override Version Version
        {
            get
            {
                // A new Version is parsed on every get, so callers get equal but separate objects.
                return Version.Parse("18.2.20254.0");
            }
        }

        public override Guid Guid
        {
            get
            {
                return new Guid(PRODUCT_GUID);
            }
        }

        public override string Name
        {
            get
            {
                return PRODUCT_NAME;
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SpreadLicenseHelper
    {
        /// <summary>
        /// Shared across all calls, so once set the form is never shown again in this process.
        /// </summary>
        static LicenseForm licenseForm = null;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void CheckLicense(object instance, Type componentType)
        {
            bool design = IsDesignTime();
            LicenseData<SpreadProduct> licenseData;

            if (design)
            {
                licenseData = GcLicenseManager<SpreadProduct>.DesignTimeLicense;
            }
            else
            {
                licenseData = GcLicenseManager<SpreadProduct>.RunTimeLicense;
            }

            // If no license data exists, the state stays NoLicense, and that state leads to the
            // form.
            ActivationState state = ActivationState.NoLicense;
            String message = "";
            if (licenseData != null)
            {
                licenseData.VerifyLicense(out state, out message);
            }

            // CheckActiveState is true for every state except Community, so an activated license
            // also reaches the form.
            if (CheckActiveState(state))
            {
                if (!design)
                {
                    // The design-time result overwrites state, so the exit check below uses this
                    // result, not the run-time one.
                    LicenseData<SpreadProduct> licenseDataForDesignTime = GcLicenseManager<SpreadProduct>.DesignTimeLicense;
                    licenseDataForDesignTime.VerifyLicense(out state, out message);
                    if (!CheckActiveState(state))
                    {
                        // A Community design-time license at run time skips the form entirely.
                        return;
                    }
                }
                ShowLicenseForm(componentType, new SpreadProduct(), licenseData, Assembly.GetEntryAssembly(), instance);
                // For example, NoLicense at run time shows the form, then ends the process once
                // the dialog closes.
                if (IsShowDialog(state))
                {
                    ExitGui();
                }
            }
        }

        public static void CheckLicense2(object instnace, Type componentType)
        {
            // Only ProductActivated or Community lets the process continue; any other state exits
            // with code 0.
            ActivationState state = GcLicenseManager<SpreadProduct>.DesignTimeLicense.State;
            if (state != ActivationState.ProductActivated && state != ActivationState.Community)
            {
                System.Environment.Exit(0);
            }
        }

        internal static void ShowLicenseManager()
        {
            // The path is built under the machine-wide application data folder.
            string licenseManagerPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GrapeCity", "gclm", "gclm.exe");
            if (System.IO.File.Exists(licenseManagerPath))
            {
                Process.Start(licenseManagerPath);
            }
            else
            {
                // Without the manager executable, the user only gets an error message box.
                System.Windows.Forms.MessageBox.Show(Resources.LicenseResource.GetString("BuildToActiaveLicense"), Resources.LicenseResource.GetDialogText(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        static void ShowLicenseForm(Type componentType, SpreadProduct product, LicenseData<SpreadProduct> licenseData, Assembly entryAssembly, object instance)
        {
            if (licenseForm == null)
            {
                licenseForm = new LicenseForm(componentType, product, licenseData, entryAssembly, instance);
                // ShowDialog blocks the caller until the user closes the form.
                licenseForm.ShowDialog();
            }
        }

        static bool CheckActiveState(ActivationState s)
        {
            return s != ActivationState.Community;
        }

        static bool IsShowDialog(ActivationState state)
        {
            switch (state)
            {
                case ActivationState.Community:
                case ActivationState.ProductActivated:
                    return false;
            }
            return !IsDesignTime();
        }
        static void ExitGui()
        {
            System.Environment.Exit(0);
        }
        static bool IsDesignTime()
        {
            // Process names are compared ordinally, so case must match exactly.
            return string.CompareOrdinal(Process.GetCurrentProcess().ProcessName, "devenv") == 0 || string.CompareOrdinal(Process.GetCurrentProcess().ProcessName, "DesignToolsServer") == 0;
        }
    }
}
