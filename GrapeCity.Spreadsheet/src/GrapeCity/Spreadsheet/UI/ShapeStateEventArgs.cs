namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>What changed of the shapes of a sheet.</summary>
    public class ShapeStateEventArgs : StateEventArgs
    {
        public ShapeStateEventArgs()
            : base(StateType.Shape)
        {
        }

        /// <summary>True when the data a shape shows (its text, its linked cell) changed.</summary>
        public bool DataChanged { get; set; }

        /// <summary>True when the shapes selected on the sheet changed.</summary>
        public bool Selection { get; set; }

        protected override void CombineCore(StateEventArgs other)
        {
            var o = (ShapeStateEventArgs)other;
            DataChanged |= o.DataChanged;
            Selection |= o.Selection;
        }
    }
}
