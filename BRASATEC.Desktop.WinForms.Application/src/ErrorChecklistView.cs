/*
 * Shows error-check results in a single-column details list; setting ErrorList keeps the given
 * sequence and rebuilds every item, with each result stored as its item's Tag.
 */
namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using BRASATEC.Desktop.Application.Abstractions;

    /// <summary>
    /// Lists the problems an error check found, errors in red and warnings in dark orange, or a
    /// single line saying there are none.
    /// </summary>
    public class ErrorChecklistView : ListView
    {
        private IEnumerable<ErrorQueryResult> _errors = new ErrorQueryResult[0];

        public ErrorChecklistView()
        {
            View = View.Details;
            Columns.Add("Message", 600);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<ErrorQueryResult> ErrorList
        {
            get { return _errors; }
            set
            {
                // Null becomes an empty sequence, so the getter never returns null.
                _errors = value ?? new ErrorQueryResult[0];
                // BeginUpdate and EndUpdate make the list redraw once after the rebuild, not once
                // per item.
                BeginUpdate();
                Items.Clear();
                foreach (ErrorQueryResult error in _errors)
                {
                    var item = new ListViewItem(error.Message) { Tag = error };
                    // Results of other types keep the default colour.
                    switch (error.Type)
                    {
                        case ErrorQueryResultType.Error:
                            item.ForeColor = Color.Firebrick;
                            break;
                        case ErrorQueryResultType.Warning:
                            item.ForeColor = Color.DarkOrange;
                            break;
                    }
                    Items.Add(item);
                }
                // The grey placeholder has no Tag, so Items.Count is 1 even with no results, and
                // code reading Tag must expect null.
                if (Items.Count == 0)
                {
                    Items.Add(new ListViewItem("No problems were found.") { ForeColor = SystemColors.GrayText });
                }
                EndUpdate();
            }
        }
    }
}
