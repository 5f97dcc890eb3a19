using System;
using System.Web.UI;

namespace FarPoint.Web.Spread.Model
{
    public partial class DefaultSheetDataModel
    {
        /// <summary>
        /// The paging of a model bound to a data source control: which page of rows the next
        /// select reads, and how many rows the source holds in all. It works on the model's own
        /// paging state.
        /// </summary>
        [Serializable]
        internal class DataSourcePaging : IPagingSupport
        {
            private DefaultSheetDataModel model;

            public DataSourcePaging(DefaultSheetDataModel model)
            {
                this.model = model;
            }

            public int TotalRowCount
            {
                get { return model.totalRowCount; }
            }

            public int MaximumRows
            {
                get { return model.maximumRows; }
                set { model.maximumRows = value; }
            }

            public int StartRowIndex
            {
                get { return model.startRowIndex; }
                set { model.startRowIndex = value; }
            }

            public bool CloneDataSource
            {
                get { return model.cloneDataSource; }
                set { model.cloneDataSource = value; }
            }

            /// <summary>
            /// Reads the current page from the source, on a copy of the source control when asked.
            /// </summary>
            public void DoSelect(bool cloneDataSource)
            {
                bool old = model.cloneDataSource;
                model.cloneDataSource = cloneDataSource;
                try
                {
                    model.DoSelect();
                }
                finally
                {
                    model.cloneDataSource = old;
                }
            }

            public DataSourceView GetView()
            {
                return model.GetView();
            }
        }
    }
}
