/// <summary>
/// Walks the call stack from the caller's caller outward, skipping each frame whose method is named
/// Clone, and returns true only when the first other frame is MergePropertyDescriptor.CopyValue;
/// constructor frames give null and so false.
/// </summary>
internal class CopyValueCallDetector
{
    public static bool IsCalledFromMergeCopy()
    {
        System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(2);
        System.Reflection.MethodInfo method = stackFrame.GetMethod() as System.Reflection.MethodInfo;
        int i = 3;
        while (method != null && method.Name.Equals("Clone"))
        {
            stackFrame = new System.Diagnostics.StackFrame(i);
            method = stackFrame.GetMethod() as System.Reflection.MethodInfo;
            i++;
        }
        if (method != null && method.Name.Equals("CopyValue") && method.DeclaringType.Name.Equals("MergePropertyDescriptor"))
            return true;
        else
            return false;
    }
}
