// Stand-in for the vendor's DevExpress.XtraEditors.Repository.RepositoryItemProgressBar: a progress bar's settings.
using System;
using System.ComponentModel;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemProgressBar : ISupportInitialize
    {
        private bool _showTitle;

        internal event EventHandler Changed;

        /// <summary>Shows the position as a percentage over the bar.</summary>
        public bool ShowTitle
        {
            get => _showTitle;
            set
            {
                _showTitle = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
