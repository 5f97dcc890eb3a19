using System;

/// <summary>
/// Whether the system sends pointer messages (IsPointerInputSupported): Windows 8 (6.2) and later.
/// </summary>
internal static class TouchSupport
{
	internal static bool IsPointerInputSupported
	{
		get
		{
			OperatingSystem os = Environment.OSVersion;
			return os.Platform == PlatformID.Win32NT && os.Version >= new Version(6, 2);
		}
	}
}
