namespace BRASATEC.Desktop.WinForms.Core
{
    /// <summary>
    /// A list entry showing a label for an item known by its index (a variable, a model).
    /// </summary>
    public class IndexedListBoxItem
    {
        public int Index { get; set; }

        public string Label { get; set; }

        public override string ToString()
        {
            return Label;
        }
    }
}
