/*
 * Gives lazy, per-thread access to the application object and to a default login form, each built
 * on the first read of its property.
 */
namespace SolveDex.My
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;

    /// <summary>
    /// The My module the VB compiler generates: the application object and the default form instances, one set
    /// per thread.
    /// </summary>
    [StandardModule, HideModuleName, GeneratedCode("MyTemplate", "8.0.0.0")]
    internal sealed class MyProject
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy of this field, so the first read on a new
        /// thread finds null and builds a separate object for that thread.
        /// </summary>
        [ThreadStatic]
        private static MyApplication m_Application;

        [ThreadStatic]
        private static MyForms m_Forms;

        [HelpKeyword("My.Application")]
        internal static MyApplication Application
        {
            [DebuggerHidden]
            get
            {
                // No lock is needed because the check and the assignment touch only the current
                // thread's field.
                if (m_Application == null)
                {
                    m_Application = new MyApplication();
                }
                return m_Application;
            }
        }

        [HelpKeyword("My.Forms")]
        internal static MyForms Forms
        {
            [DebuggerHidden]
            get
            {
                if (m_Forms == null)
                {
                    m_Forms = new MyForms();
                }
                return m_Forms;
            }
        }

        /// <summary>Default instances: a form is made on first use and again once the last one was disposed.</summary>
        [EditorBrowsable(EditorBrowsableState.Never), MyGroupCollection("System.Windows.Forms.Form", "Create__Instance__", "Dispose__Instance__", "My.MyProject.Forms")]
        internal sealed class MyForms
        {
            public frmLOGIN m_frmLOGIN;

            public frmLOGIN frmLOGIN
            {
                [DebuggerHidden]
                get
                {
                    // A disposed form is replaced, so reading frmLOGIN after the login form was
                    // closed and disposed gives a fresh instance rather than the unusable one.
                    if (m_frmLOGIN == null || m_frmLOGIN.IsDisposed)
                    {
                        m_frmLOGIN = new frmLOGIN();
                    }
                    return m_frmLOGIN;
                }
            }
        }
    }
}
