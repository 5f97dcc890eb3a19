// Stand-in for the vendor's DevExpress.XtraEditors.Repository.RepositoryItemTextEdit: a text editor's settings,
// batched between BeginInit and EndInit.
using System.ComponentModel;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTextEdit : ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
