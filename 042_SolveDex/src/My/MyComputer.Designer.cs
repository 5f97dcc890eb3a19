namespace SolveDex.My
{
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic.Devices;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    [EditorBrowsable(EditorBrowsableState.Never), GeneratedCode("MyTemplate", "8.0.0.0")]
    internal class MyComputer : Computer
    {
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerHidden]
        public MyComputer()
        {
        }
    }
}
