namespace SolveDex.My
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.ApplicationServices;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    [EditorBrowsable(EditorBrowsableState.Never), GeneratedCode("MyTemplate", "8.0.0.0")]
    internal class MyApplication : WindowsFormsApplicationBase
    {
        private static System.Collections.ArrayList __ENCList = new System.Collections.ArrayList();

        [STAThread, EditorBrowsable(EditorBrowsableState.Advanced), DebuggerHidden]
        internal static void Main(string[] Args)
        {
            try
            {
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(WindowsFormsApplicationBase.UseCompatibleTextRendering);
            }
            finally
            {
            }
            MyProject.Application.Run(Args);
        }

        [DebuggerStepThrough]
        public MyApplication() : base(AuthenticationMode.Windows)
        {
            ArrayList a = __ENCList;
            Monitor.Enter(a);
            try
            {
                __ENCList.Add(new WeakReference(this));
            }
            finally
            {
                Monitor.Exit(a);
            }
            this.IsSingleInstance = false;
            this.EnableVisualStyles = true;
            this.SaveMySettingsOnExit = true;
            this.ShutdownStyle = ShutdownMode.AfterAllFormsClose;
        }

        [DebuggerStepThrough]
        protected override void OnCreateMainForm()
        {
            this.MainForm = (System.Windows.Forms.Form)MyProject.Forms.frmLOGIN;
        }
    }
}
