namespace BRASATEC.Desktop.WinForms.Application
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Watches files for changes by polling: every interval (milliseconds) each watched file's
    /// time stamp, size and existence are compared with the last look, and the file's callback is
    /// called when any differs. Callbacks run on a pool thread.
    /// </summary>
    public class FileStatusMonitor : IDisposable
    {
        private class Watch
        {
            public string File;
            public Action<string> Callback;
            public string Signature;
        }

        private readonly List<Watch> _watches = new List<Watch>();
        private readonly Timer _timer;

        public FileStatusMonitor(int interval)
        {
            _timer = new Timer(Poll, null, interval, interval);
        }

        /// <summary>
        /// An empty file name is not watched.
        /// </summary>
        public void WatchFile(string file, Action<string> callback)
        {
            if (string.IsNullOrEmpty(file))
            {
                return;
            }
            lock (_watches)
            {
                _watches.Add(new Watch { File = file, Callback = callback, Signature = Signature(file) });
            }
        }

        public void UnwatchAll()
        {
            lock (_watches)
            {
                _watches.Clear();
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }

        private void Poll(object state)
        {
            List<Watch> changed;
            lock (_watches)
            {
                changed = new List<Watch>();
                foreach (Watch watch in _watches)
                {
                    string signature = Signature(watch.File);
                    if (signature != watch.Signature)
                    {
                        watch.Signature = signature;
                        changed.Add(watch);
                    }
                }
            }
            foreach (Watch watch in changed.Where(w => w.Callback != null))
            {
                watch.Callback(watch.File);
            }
        }

        private static string Signature(string file)
        {
            try
            {
                var info = new FileInfo(file);
                return info.Exists ? info.LastWriteTimeUtc.Ticks + ":" + info.Length : "missing";
            }
            catch (IOException)
            {
                return "unreadable";
            }
        }
    }
}
