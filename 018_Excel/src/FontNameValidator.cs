/*
 * Asks GDI+ whether a font family with the given name can be created, then releases the family
 * handle straight away, so the only result is yes or no.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

internal static class FontNameValidator
{
    // 必要なライブラリ： gdiplus.dll

    [DllImport("gdiplus.dll", CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true)]
    private static extern int GdipCreateFontFamilyFromName(string name, HandleRef pGraphics, out IntPtr pFontFamily);

    [DllImport("gdiplus.dll", CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true)]
    private static extern int GdipDeleteFontFamily(IntPtr pFontFamily);

    [SecuritySafeCritical]
    public static bool IsFontInstalled(string name)
    {
        IntPtr pFontFamily = IntPtr.Zero;
        IntPtr pToZero = IntPtr.Zero;

        // A zero handle is passed as the second argument. Any non-zero status counts as failure
        // and leaves no handle to free.
        int status = GdipCreateFontFamilyFromName(name, new HandleRef(null, pToZero), out pFontFamily);
        if (status != 0)
        {
            return false;
        }
        // Freed on success so that each check holds no handle afterwards.
        GdipDeleteFontFamily(pFontFamily);
        
        return true;
    }


}
