using System;
using System.Windows.Forms;

/// <summary>
/// Forwards every message to the wrapped target except non-client hit tests, which answer
/// transparent (the preview grid of the text-to-columns wizard lets the mouse through).
/// Taken from the 044 form of the class.
/// </summary>
internal class WindowTargetWrapper : IWindowTarget, IDisposable
{
    private const int WM_NCHITTEST = 0x0084;
    private const int HTTRANSPARENT = -1;

    private protected IWindowTarget innerTarget;

    public WindowTargetWrapper(IWindowTarget windowTarget)
    {
        this.innerTarget = windowTarget;
    }

    public void OnHandleChange(IntPtr newHandle)
    {
        innerTarget.OnHandleChange(newHandle);
    }

    public void OnMessage(ref Message m)
    {
        switch (m.Msg)
        {
            case WM_NCHITTEST:
                m.Result = new IntPtr(HTTRANSPARENT);
                break;

            default:
                innerTarget.OnMessage(ref m);
                break;
        }
    }

    /// <summary>
    /// Disposes the inner target if it is disposable; later calls do nothing.
    /// </summary>
    public void Dispose()
    {
        if (innerTarget != null)
        {
            IDisposable disposable = innerTarget as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            innerTarget = null;
            GC.SuppressFinalize(this);
        }
    }
}
