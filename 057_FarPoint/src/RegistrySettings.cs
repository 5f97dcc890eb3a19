/*
 * Keeps string settings in a per-user registry key, opening it afresh for every read or write and
 * closing it afterward. Any registry error is swallowed, so writes can silently do nothing and
 * reads fall back to the caller's default.
 */
using System;
using Microsoft.Win32;

/// <summary>
/// Reads and writes the designer's startup settings in the user registry.
/// </summary>
internal static class RegistrySettings
{
    /// <summary>
    /// Opens each level for writing and creates it when missing, reopening after CreateSubKey to
    /// get a writable handle. Any exception leaves the result null. The intermediate keys are
    /// closed in finally, but the returned Startup key stays open and the caller must close it.
    /// </summary>
    private static RegistryKey CreateRegistryKey()
    {
        // write current user registry key for application
        // HKEY_CURRENT_USER\\Software\\VB and VBA Program Settings\\FarPoint.Win.Spread.Design\\Startup
        RegistryKey regKeyParent = null, regKeySection = null, regKeySubsection = null, regKey = null;

        try
        {
            regKeyParent = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
            regKeySection = regKeyParent.OpenSubKey("VB and VBA Program Settings", true);
            if (regKeySection == null)
            {
                regKeyParent.CreateSubKey("VB and VBA Program Settings");
                regKeySection = regKeyParent.OpenSubKey("VB and VBA Program Settings", true);
            }
            regKeySubsection = regKeySection.OpenSubKey("FarPoint.Win.Spread.Design", true);
            if (regKeySubsection == null)
            {
                regKeySection.CreateSubKey("FarPoint.Win.Spread.Design");
                regKeySubsection = regKeySection.OpenSubKey("FarPoint.Win.Spread.Design", true);
            }
            regKey = regKeySubsection.OpenSubKey("Startup", true);
            if (regKey == null)
            {
                regKeySubsection.CreateSubKey("Startup");
                regKey = regKeySubsection.OpenSubKey("Startup", true);
            }
        }
        catch
        {
        }
        finally
        {
            if (regKeySection != null)
                regKeySection.Close();

            if (regKeySubsection != null)
                regKeySubsection.Close();
        }

        return regKey;
    }

    public static void SetRegKeyValue(string key, string value)
    {
        RegistryKey regKey = CreateRegistryKey();

        try
        {
            // If the key could not be opened, regKey is null and this throws; the empty catch
            // swallows it, so the value is simply not saved.
            regKey.SetValue(key, value, RegistryValueKind.String);
        }
        catch
        {
        }
        finally
        {
            if (regKey != null) regKey.Close();
        }
    }

    public static string GetRegKeyValue(string key, string defValue = "")
    {
        RegistryKey regKey = CreateRegistryKey();
        object obj = null;

        try
        {
            // GetValue yields defValue when the name is absent, and a value of another registry
            // kind is turned into text by ToString below.
            obj = regKey.GetValue(key, defValue);
        }
        catch
        {
        }
        finally
        {
            if (regKey != null) regKey.Close();
        }

        // obj stays null only when the key could not be opened or the read threw; for example,
        // GetRegKeyValue("x") with no usable key returns an empty string.
        if (obj != null)
            return obj.ToString();
        else
            return defValue;
    }
}
