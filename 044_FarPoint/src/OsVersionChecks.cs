/*
 * Reports whether the running Windows version is at least Vista, 7 or 8, based on
 * Environment.OSVersion. Each answer is computed on first use and then cached in its own nullable
 * field.
 */
using System;

internal static class OsVersionChecks
{
    private static bool? isWindows8OrLater = null;
    public static bool IsWindows8OrLater
    {
        get
        {
            if (isWindows8OrLater.HasValue == false)
            {
                // Version comparison looks at Major first and then Minor, so 6.2 and 10.0 pass
                // this check while 6.1 does not.
                if (Environment.OSVersion.Version >= new Version(6, 2))
                {
                    isWindows8OrLater = true;
                }
                else
                {
                    isWindows8OrLater = false;
                }
            }
            return isWindows8OrLater.Value;
        }
    }

    private static bool? isWindows7OrLater = null;
    public static bool IsWindows7OrLater
    {
        get
        {
            if (isWindows7OrLater.HasValue == false)
            {
                // Version 6.1 or higher passes here, so every system that passes the 6.2 check
                // passes this one too.
                if (Environment.OSVersion.Version >= new Version(6, 1))
                {
                    isWindows7OrLater = true;
                }
                else
                {
                    isWindows7OrLater = false;
                }
            }
            return isWindows7OrLater.Value;
        }
    }

    private static bool? isVistaOrLater = null;
    public static bool IsVistaOrLater
    {
        get
        {
            if (isVistaOrLater.HasValue == false)
            {
                // Only Major is compared here, so every 6.x version and anything higher passes.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    isVistaOrLater = true;
                }
                else
                {
                    isVistaOrLater = false;
                }
            }
            return isVistaOrLater.Value;
        }
    }
}
