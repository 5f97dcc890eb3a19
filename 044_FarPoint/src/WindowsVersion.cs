/*
 * Maps the running Windows version to an ItemKind from version data that the native call behind
 * NtdllInterop fills in. Each version property repeats that call, so Current makes several native
 * calls, and any nonzero status throws InvalidOperationException.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
[System.Security.SecurityCritical]
static class WindowsVersion {
	static NtdllInterop ntdll;
	[System.Security.SecurityCritical]
	static WindowsVersion() {
		ntdll = new NtdllInterop();
	}
	static int MajorVersion => GetVersionInfo(ntdll).Field2;
	static int MinorVersion => GetVersionInfo(ntdll).Field3;
	static int BuildNumber => GetVersionInfo(ntdll).Field4;
	static bool IsWorkstation => CheckWorkstation();
	static bool IsServer => CheckServer();
	public static ItemKind Current() {
		GetVersionInfo(ntdll);
		// The order of the branches matters: a 10.0 workstation with build 22000 gives Kind18,
		// while build 19045 falls through to Kind17, and a 10.0 server below build 20348 ends at
		// Kind0.
		if (MajorVersion == 10 && MinorVersion == 0 && BuildNumber >= 22000 && IsWorkstation) {
			return ItemKind.Kind18;
		} else if (MajorVersion == 10 && MinorVersion == 0 && BuildNumber >= 20348 && IsServer) {
			return ItemKind.Kind19;
		} else if (MajorVersion == 10 && MinorVersion == 0 && IsWorkstation) {
			return ItemKind.Kind17;
		} else {
			return ItemKind.Kind0;
		}
	}
	static NativeMessageInfo GetVersionInfo(NtdllInterop interop) {
		// Field1 is set to the struct's own size before the call, as the native version query
		// expects.
		NativeMessageInfo info = new NativeMessageInfo {Field1 = System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeMessageInfo))
};
		if (interop.m_b(ref info) != 0) {
			throw new InvalidOperationException("Failed to call internal RtlGetVersion.");
		}
		return info;
	}
	static bool CheckServer() {
		NativeKind kind = GetVersionInfo(ntdll).Kind;
		return kind == NativeKind.Secondary || kind == NativeKind.Tertiary;
	}
	static bool CheckWorkstation() {
		NativeKind kind = GetVersionInfo(ntdll).Kind;
		return kind == NativeKind.Primary;
	}
}
