/*
 * Reports whether the package state holds a part at /xl/vbaProject.bin.
 */
using FarPoint.Excel;

internal static class MacroDetector
{
    public static bool HasVbaProject(CacheContext.CacheState state)
    {
        return state.GetPart("/xl/vbaProject.bin") != null;
    }
}
