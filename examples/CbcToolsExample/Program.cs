/*
 * Turns on visual styles, then shows ExampleForm and runs its message loop until that window
 * closes.
 */
using System;
using System.Windows.Forms;

namespace CbcToolsExample
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.Run(new ExampleForm());
        }
    }
}
