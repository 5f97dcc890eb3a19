using System;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// Provides data for an IntelliSense item event.
/// </summary>
internal class IntelliSenseItemEventArgs : EventArgs
{
	/// <summary>
	/// Gets the IntelliSense item.
	/// </summary>
	/// <returns>The IntelliSense item.</returns>
	public GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry Entry { get; private set; }

	/// <summary>
	/// Gets the position.
	/// </summary>
	/// 
	/// <returns>
	/// The position.
	/// </returns>
	public int Position { get; }

	/// <summary>
	/// Creates a new instance of this class.
	/// 建立此類別的新執行個體。
	/// </summary>
	/// <param name="entry">Entry value.</param>
	public IntelliSenseItemEventArgs(GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry entry)
	{
		// Only one constructor sets each property, so Position stays 0 when built from an entry
		// and Entry stays null when built from a position.
		Entry = entry;
	}

	/// <summary>
	/// 	<para>Create a new instance of this class.</para>
	/// 	<para>建立此類別的新執行個體。</para>
	/// </summary>
	/// <param name="position">The position.</param>
	public IntelliSenseItemEventArgs(int position)
	{
		Position = position;
	}
}

/// <summary>
/// Detects the version of the Windows operating system.
/// 偵測 Windows 作業系統的版本。
/// </summary>
[SecurityCritical]
internal static class WindowsVersionDetector
{
	private static NtdllInterop s_ntdll = new NtdllInterop();

	/// <summary>
	/// Gets the option that matches the running Windows version.
	/// </summary>
	public static ExtendedOption GetWindowsVersion()
	{
		GetOSVersionInfo(s_ntdll);
		// Each property call re-queries RtlGetVersion, so one detection makes several native
		// calls; the first call's result is discarded. Build 22000 and above on a workstation maps
		// to Option18.
		if (MajorVersion == 10 && MinorVersion == 0 && BuildNumber >= 22000 && IsWorkstation)
		{
			return ExtendedOption.Option18;
		}
		// Checked after the workstation case, so a server with build 20348 or later maps to
		// Option19 and never reaches the Windows 10 test.
		if (MajorVersion == 10 && MinorVersion == 0 && BuildNumber >= 20348 && IsServer)
		{
			return ExtendedOption.Option19;
		}
		if (MajorVersion == 10 && MinorVersion == 0 && IsWorkstation)
		{
			return ExtendedOption.Option17;
		}
		// Any major version other than 10, or a server below build 20348, lands here.
		return ExtendedOption.Option0;
	}

	private static int MajorVersion => GetOSVersionInfo(s_ntdll).Top;

	private static int MinorVersion => GetOSVersionInfo(s_ntdll).Right;

	private static int BuildNumber => GetOSVersionInfo(s_ntdll).Bottom;

	private static bool IsWorkstation => IsWorkstationProduct();

	private static bool IsServer => IsServerProduct();

	private static NativeWindowInfo GetOSVersionInfo(NtdllInterop impl)
	{
		NativeWindowInfo info = default(NativeWindowInfo);
		// RtlGetVersion reads the size field before filling the struct, so it must hold the
		// marshalled size of the struct or the call fails.
		info.Left = Marshal.SizeOf((object)info);
		// A nonzero status means failure; the exception propagates out of GetWindowsVersion rather
		// than falling back to Option0.
		if (impl.QueryVersion(ref info) != 0)
		{
			throw new InvalidOperationException("Failed to call internal RtlGetVersion.");
		}
		return info;
	}

	private static bool IsServerProduct()
	{
		OrdinalKind productType = GetOSVersionInfo(s_ntdll).Category;
		if (productType == OrdinalKind.Double || productType == OrdinalKind.Triple)
		{
			return true;
		}
		return false;
	}

	private static bool IsWorkstationProduct()
	{
		OrdinalKind productType = GetOSVersionInfo(s_ntdll).Category;
		if (productType == OrdinalKind.Single)
		{
			return true;
		}
		return false;
	}
}

internal class NtdllInterop
{
	private const string NtdllLibrary = "ntdll.dll";

	private const string User32Library = "user32.dll";

	[SecurityCritical]
	[DllImport("ntdll.dll", EntryPoint = "RtlGetVersion", CharSet = CharSet.Unicode, SetLastError = true)]
	internal static extern DefaultSearchMode RtlGetVersion(ref NativeWindowInfo a);

	public DefaultSearchMode QueryVersion(ref NativeWindowInfo a)
	{
		return RtlGetVersion(ref a);
	}
}
