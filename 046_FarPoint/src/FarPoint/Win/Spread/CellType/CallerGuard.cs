using System;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Tells a cell type who is copying it. While the cells of a merged range are filled with the
    /// value and style of its anchor (<see cref="EnterMergeCopyValue"/>), a cell type's Clone returns
    /// the cell type itself, so that the merged cells share one instance; any other copy is a new
    /// object.
    /// </summary>
    internal static class CallerGuard
    {
        [ThreadStatic]
        private static int mergeCopyDepth;

        /// <summary>
        /// Gets whether the current thread is inside a merge value copy.
        /// </summary>
        internal static bool IsMergeCopyValueCaller()
        {
            return mergeCopyDepth > 0;
        }

        /// <summary>
        /// Marks the current thread as copying the value of a merged range until the returned object
        /// is disposed (scopes nest).
        /// </summary>
        internal static IDisposable EnterMergeCopyValue()
        {
            mergeCopyDepth++;
            return new Scope();
        }

        private sealed class Scope : IDisposable
        {
            private bool disposed;

            public void Dispose()
            {
                if (disposed)
                    return;
                disposed = true;
                mergeCopyDepth--;
            }
        }
    }
}
