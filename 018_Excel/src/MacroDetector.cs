using FarPoint.Excel;

internal static class MacroDetector
{
    public static bool HasVbaProject(CacheContext.CacheState state)
    {
        return state.m_j("/xl/vbaProject.bin") != null;
    }
}
