using System;
using System.ComponentModel;
using System.Windows.Forms;
using Rose.Net;
using Rose.Net.OrderedPropertyGrid;

namespace RoseSettingsExample
{
    /// <summary>
    /// Shows the rose diagram settings in a standard property grid, by category, and prints them in the order the
    /// settings' PropertySorter gives (Mono's property grid orders the entries of each category by name itself).
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            var settings = new RoseProperties();
            foreach (PropertyDescriptor property in new PropertySorter().GetProperties(null, settings, null))
            {
                if (property.IsBrowsable)
                {
                    Console.WriteLine("{0}: {1} = {2}", property.Category, property.DisplayName, property.GetValue(settings));
                }
            }
            var form = new Form { Text = "Rose settings", ClientSize = new System.Drawing.Size(420, 600) };
            form.Controls.Add(new PropertyGrid
            {
                Dock = DockStyle.Fill,
                PropertySort = PropertySort.Categorized,
                SelectedObject = settings
            });
            Application.Run(form);
        }
    }
}
