/*
 * Receives a window handle together with a NativeMethods.ActivateState value.
 */
using System;

internal interface IWindowHandleSink
{
    void AssignWindowHandle(NativeMethods.ActivateState state, IntPtr handle);
}
