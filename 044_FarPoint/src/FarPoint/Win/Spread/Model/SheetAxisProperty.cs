namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// Identifies a property of a row or column axis.
	/// </summary>
	public class SheetAxisProperty
	{
		private string _text;
		/// <summary>
		/// The constructor is protected, so the set of values is closed to the static fields below
		/// and to subclasses. Instances are compared by reference.
		/// </summary>
		protected SheetAxisProperty(string text)
		{
			_text = text;
		}

		/// <summary>
		/// Gets the string value of the axis property enumeration value.
		/// </summary>
		/// <returns>The string value.</returns>
		public override string ToString()
		{
			return _text; 
		}

		/// <summary>
		/// The size (either height or width) of one or more logical row or column.
		/// </summary>
		public static readonly SheetAxisProperty Size = new SheetAxisProperty("Size");

        /// <summary>
        /// Visibility of one or more logical row or column.
        /// </summary>
        public static readonly SheetAxisProperty Visible = new SheetAxisProperty("Visible");

        /// <summary>
        /// Determines if headers are resizable.
        /// </summary>
        public static readonly SheetAxisProperty Resizable = new SheetAxisProperty("Resizable");

		public static readonly SheetAxisProperty PageBreak = new SheetAxisProperty("PageBreak");

		public static readonly SheetAxisProperty MergePolicy = new SheetAxisProperty("MergePolicy");

		public static readonly SheetAxisProperty Tag = new SheetAxisProperty("Tag");

        public static readonly SheetAxisProperty SortIndicator = new SheetAxisProperty("SortIndicator");

        /// <summary>
        /// Any is used as a query wildcard in IsPropertySet calls, for example to find indexes
        /// where the parent has anything set.
        /// </summary>
        public static readonly SheetAxisProperty Any = new SheetAxisProperty("Any");

        public static readonly SheetAxisProperty AutoFilterIndex = new SheetAxisProperty("AutoFilterIndex");

        public static readonly SheetAxisProperty AutoSortIndex = new SheetAxisProperty("AutoSortIndex");

	}
}
