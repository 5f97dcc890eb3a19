using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;
using Xunit;

namespace HTKK.Tests
{
    /// <summary>
    /// The tests share the program's static settings, so they run one at a time.
    /// </summary>
    [CollectionDefinition("HTKK", DisableParallelization = true)]
    public class HtkkCollection
    {
    }

    internal static class TestData
    {
        /// <summary>
        /// Points the program's taxpayer data at a fresh temporary folder.
        /// </summary>
        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "htkk-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            HTKKConfig.DATAFILES = folder;
            return folder;
        }

        /// <summary>
        /// Answers the program's message boxes while an action runs: each one is closed with the
        /// given answer and its message ID recorded.
        /// </summary>
        public static System.Collections.Generic.List<string> AnswerMessages(bool yes, Action action)
        {
            var seen = new System.Collections.Generic.List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    frmMessage msg = form as frmMessage;
                    if (msg != null && msg.Visible)
                    {
                        seen.Add(msg.MessageID);
                        (yes ? msg.AcceptButton : msg.CancelButton).PerformClick();
                        break;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }
    }
}
