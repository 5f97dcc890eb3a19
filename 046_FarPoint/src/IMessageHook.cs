using System;

/// <summary>Told of the activation changes of the window it hooks.</summary>
internal interface IMessageHook
{
    void HandleMessage(NativeMethods2.MouseActivateResult state, IntPtr handle);
}
