/*
 * Applies a V2C license update, kept as a string resource, through the Aladdin.HASP API and
 * returns the resulting HaspStatus as the process exit code. Main calls applyV2CData before it
 * looks at any argument, so the update is attempted on every run. The status comes back to Main
 * through an out parameter. With a -v style first argument, Main also prints a readable message
 * from statusMessage beside the numeric code. The methods share no fields, and the only required
 * order is that the update runs before the status is reported.
 */
using System;
using Aladdin.HASP;
using V2CInstaller.Properties;

namespace V2CInstaller {
    class Program {

        /// <summary>
        /// Returns the HaspStatus cast to int, so callers such as scripts can check the process
        /// exit code instead of parsing console output.
        /// </summary>
        static int Main(string[] args) {

            //apply V2C data:
            applyV2CData(out HaspStatus applyHaspStatus);


            //option "-v"
            if (args != null && args.Length > 0) {
                //fix the '-' char causing trouble with PowerShell
                args[0] = args[0].Replace("/", "-");
                // Together with the previous line, this turns every slash or backslash in the
                // argument into a dash. For example, "/v" and "\v" both become "-v" and "/V"
                // becomes "-V". A string like "/v/" becomes "-v-" and then fails the match below.
                args[0] = args[0].Replace("\\", "-");

                // The comparison is exact and case-sensitive over two spellings. "-verbose" or "-v
                // " with a trailing space does not print anything.
                if (args[0] == "-v" || args[0] == "-V") {
                    // For an update that was already present, this prints "Status: Update already
                    // added. (Result: n)", where n is the same integer that Main returns.
                    Console.WriteLine("Status: {0}. (Result: {1})", statusMessage(applyHaspStatus), ((int)applyHaspStatus).ToString());
                }
            }

            // UpdateAlreadyAdded produces its own exit code, distinct from StatusOk, even though
            // applyV2CData treats both as success. Scripts that test the exit code must allow for
            // both values.
            return (int)applyHaspStatus;

        }



        /// <summary>
        /// Returns true when the update was applied or was already applied before, and false
        /// otherwise. C# requires the out parameter to be set on every path, so the catch block
        /// assigns it as well.
        /// </summary>
        private static bool applyV2CData(out HaspStatus applyHaspStatus) {
            // info is passed by reference to Hasp.Update. Whatever it holds afterwards is neither
            // read nor returned by this method.
            string info = null;

            try {
                // The resource property is read inside the try block. An exception from loading
                // the embedded V2C text therefore ends up in the same catch as a failure inside
                // Hasp.Update.
                applyHaspStatus = Hasp.Update(Resources.InfoDrainagePerpetualV2C, ref info);

                // Treating UpdateAlreadyAdded as success makes repeated runs on a machine that
                // already holds the update report true rather than false.
                if (applyHaspStatus == HaspStatus.StatusOk || applyHaspStatus == HaspStatus.UpdateAlreadyAdded) {
                    return true;
                } else {
                    return false;
                }
            } catch (Exception) {
                // Every exception is mapped to SystemError. In the exit code it cannot be told
                // apart from a SystemError that Hasp.Update itself returned.
                applyHaspStatus = HaspStatus.SystemError;
                return false;
            }
        }


        /// <summary>
        /// A pure lookup from status to English text with no side effects. It always returns a
        /// non-null string because every branch, including default, assigns statusMsg.
        /// </summary>
        private static string statusMessage(HaspStatus status) {
            string statusMsg;

            switch (status) {
                case HaspStatus.StatusOk: statusMsg = "Status OK"; break;
                case HaspStatus.InvalidAddress: statusMsg = "Invalid address"; break;
                case HaspStatus.InvalidFeature: statusMsg = "Invalid feature"; break;
                case HaspStatus.NotEnoughMemory: statusMsg = "Not enough memory"; break;
                case HaspStatus.TooManyOpenFeatures: statusMsg = "Too many open features"; break;
                case HaspStatus.AccessDenied: statusMsg = "Access Denied"; break;
                case HaspStatus.IncompatibleFeature: statusMsg = "Incompatible feature"; break;
                case HaspStatus.ContainerNotFound: statusMsg = "Container not found"; break;
                case HaspStatus.TooShort: statusMsg = "Buffer too short"; break;
                case HaspStatus.InvalidHandle: statusMsg = "Invalid handle"; break;
                case HaspStatus.InvalidFile: statusMsg = "Invalid file"; break;
                case HaspStatus.DriverTooOld: statusMsg = "Driver too old"; break;
                case HaspStatus.NoTime: statusMsg = "No time"; break;
                case HaspStatus.SystemError: statusMsg = "System Error"; break;
                case HaspStatus.DriverNotFound: statusMsg = "Driver not found"; break;
                case HaspStatus.InvalidFormat: statusMsg = "Invalid format"; break;
                case HaspStatus.RequestNotSupported: statusMsg = "Request not supported"; break;
                case HaspStatus.InvalidUpdateObject: statusMsg = "Invalid update object"; break;
                case HaspStatus.KeyIdNotFound: statusMsg = "Key ID not found"; break;
                case HaspStatus.InvalidUpdateData: statusMsg = "Invalid update data"; break;
                case HaspStatus.UpdateNotSupported: statusMsg = "Update not supported"; break;
                case HaspStatus.InvalidUpdateCounter: statusMsg = "Invalid update counter"; break;
                case HaspStatus.InvalidVendorCode: statusMsg = "Invalid vendor code"; break;
                case HaspStatus.EncryptionNotSupported: statusMsg = "Encryption not supported"; break;
                case HaspStatus.InvalidTime: statusMsg = "Invalid time"; break;
                case HaspStatus.NoBatteryPower: statusMsg = "No battery power"; break;
                case HaspStatus.UpdateNoAckSpace: statusMsg = "Update no ack space"; break;
                case HaspStatus.TerminalServiceDetected: statusMsg = "Terminal service detected"; break;
                case HaspStatus.FeatureNotImplemented: statusMsg = "Feature not implemented"; break;
                case HaspStatus.UnknownAlgorithm: statusMsg = "Unknown algorithm"; break;
                case HaspStatus.InvalidSignature: statusMsg = "Invalid signature"; break;
                case HaspStatus.FeatureNotFound: statusMsg = "Feature not found"; break;
                case HaspStatus.NoLog: statusMsg = "No log"; break;
                case HaspStatus.LocalCommErr: statusMsg = "Local communications error"; break;
                case HaspStatus.UnknownVcode: statusMsg = "Unknown vendor code"; break;
                case HaspStatus.InvalidXmlSpec: statusMsg = "Invalid XML specification"; break;
                case HaspStatus.InvalidXmlScope: statusMsg = "Invalid XML scope"; break;
                case HaspStatus.TooManyKeys: statusMsg = "Too many keys"; break;
                case HaspStatus.TooManyUsers: statusMsg = "Too many users"; break;
                case HaspStatus.BrokenSession: statusMsg = "Broken Session"; break;
                case HaspStatus.RemoteCommErr: statusMsg = "Remote communications error"; break;
                case HaspStatus.FeatureExpired: statusMsg = "Feature expired"; break;
                case HaspStatus.TooOldLM: statusMsg = "Too old licence manager"; break;
                case HaspStatus.DeviceError: statusMsg = "Device Error"; break;
                case HaspStatus.UpdateBlocked: statusMsg = "Update blocked"; break;
                case HaspStatus.TimeError: statusMsg = "Time error"; break;
                case HaspStatus.SChannelError: statusMsg = "Secure channel error"; break;
                case HaspStatus.StorageCorrupt: statusMsg = "Corrupt Storage"; break;
                case HaspStatus.NoVlib: statusMsg = "Vendor library not found"; break;
                case HaspStatus.InvVlib: statusMsg = "Invalid vendor library"; break;
                case HaspStatus.ScopeResultsEmpty: statusMsg = "Empty scope results"; break;
                case HaspStatus.VmDetected: statusMsg = "VM detected"; break;
                case HaspStatus.HardwareModified: statusMsg = "Hardware modified"; break;
                case HaspStatus.UserDenied: statusMsg = "User denied"; break;
                case HaspStatus.UpdateTooOld: statusMsg = "Update too old"; break;
                case HaspStatus.UpdateTooNew: statusMsg = "Update too new"; break;
                case HaspStatus.OldVlib: statusMsg = "Vendor library too old"; break;
                case HaspStatus.UploadError: statusMsg = "Upload errror"; break;
                case HaspStatus.InvalidRecipient: statusMsg = "Invalid recipient"; break;
                case HaspStatus.InvalidDetachAction: statusMsg = "Invalid detach action"; break;
                case HaspStatus.TooManyProducts: statusMsg = "Too many products"; break;
                case HaspStatus.InvalidProduct: statusMsg = "Invalid product"; break;
                case HaspStatus.UnknownRecipient: statusMsg = "Unknown recipient"; break;
                case HaspStatus.InvalidDuration: statusMsg = "Invalid duration"; break;
                case HaspStatus.CloneDetected: statusMsg = "Clone detected"; break;
                case HaspStatus.UpdateAlreadyAdded: statusMsg = "Update already added"; break;
                case HaspStatus.HaspInactive: statusMsg = "HASP inactive"; break;
                case HaspStatus.NoDetachableFeature: statusMsg = "No detachable feature"; break;
                case HaspStatus.TooManyHosts: statusMsg = "Too many hosts"; break;
                case HaspStatus.RehostNotAllowed: statusMsg = "Rehost not allowed"; break;
                case HaspStatus.LicenseRehosted: statusMsg = "License rehosted"; break;
                case HaspStatus.RehostAlreadyApplied: statusMsg = "Rehost already applied"; break;
                case HaspStatus.CannotReadFile: statusMsg = "Cannot read file"; break;
                case HaspStatus.ExtensionNotAllowed: statusMsg = "Extension not allowed"; break;
                case HaspStatus.DetachDisabled: statusMsg = "Detach Disabled"; break;
                case HaspStatus.RehostDisabled: statusMsg = "Rehost disabled"; break;
                case HaspStatus.DetachedLicenseFound: statusMsg = "Detached license found"; break;
                case HaspStatus.RecipientOldLm: statusMsg = "Recipient old licence manager"; break;
                case HaspStatus.SecureStoreIdMismatch: statusMsg = "Secure storae ID mismatch"; break;

                case HaspStatus.NoApiDylib: statusMsg = "No API Dynamic library"; break;
                case HaspStatus.InvalidApiDylib: statusMsg = "Invalid API dynamic library"; break;
                case HaspStatus.InvalidObject: statusMsg = "Invalid object"; break;
                case HaspStatus.InvalidParameter: statusMsg = "Invalid parameter"; break;
                case HaspStatus.AlreadyLoggedIn: statusMsg = "Already logged in"; break;
                case HaspStatus.AlreadyLoggedOut: statusMsg = "Already logged out"; break;
                case HaspStatus.OperationFailed: statusMsg = "Operation failed"; break;
                case HaspStatus.NoExtensionBlock: statusMsg = "No extension block"; break;
                case HaspStatus.InvalidPortType: statusMsg = "Invalid port type"; break;
                case HaspStatus.InvalidPort: statusMsg = "Invalid port"; break;
                case HaspStatus.NetDllBroken: statusMsg = ".NET DLL broken"; break;
                case HaspStatus.NotImplemented: statusMsg = "Not implemented"; break;
                case HaspStatus.InternalError: statusMsg = "Internal error"; break;

                // Covers HaspStatus members not listed above as well as integers with no enum
                // member. status.ToString() gives the member name in the first case and the digits
                // in the second, so the text still identifies the value.
                default: statusMsg = "Unknown status (" + status.ToString() + ")"; break;
            }

            return statusMsg;
        }

    }
}
