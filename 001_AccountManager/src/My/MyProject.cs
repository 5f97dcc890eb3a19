namespace AccountManager.My
{
    using Microsoft.VisualBasic;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel.Design;
    using System.Diagnostics;

    /// <summary>
    /// The My module the VB compiler generates, with the one member this program calls: the application object.
    /// </summary>
    [HideModuleName, GeneratedCode("MyTemplate", "8.0.0.0")]
    internal sealed class MyProject
    {
        [ThreadStatic]
        private static MyApplication m_Application;

        [HelpKeyword("My.Application")]
        internal static MyApplication Application
        {
            [DebuggerHidden]
            get
            {
                if (m_Application == null)
                {
                    m_Application = new MyApplication();
                }
                return m_Application;
            }
        }
    }
}
