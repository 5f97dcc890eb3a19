using System;

namespace FarPoint.Win.Spread {
	/// <summary>
	/// Defines style properties on a SheetView.
	/// </summary>
	public class SheetStyleProperty {
		private string description;

		// indicates which Style property bit flag corresponds to this SheetStyleProperty
		internal int styleId;

		/// <summary>
		/// Properties made through this constructor have no style bit (-1). CellType is one of
		/// them.
		/// </summary>
		protected SheetStyleProperty(string text) : this(text, -1) {
			description = text;
		}

		// for internal use only
		private SheetStyleProperty(string text, int styleProperty) {
			this.description = text;
			this.styleId = styleProperty;
		}

		/// <summary>
		/// This method overrides Object.ToString.  It returns the name of the property field.
		/// </summary>
		/// <returns>Returns the name of the property field.</returns>
		public override string ToString() {
			return description;
		}

		/// <summary>
		/// The background color of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty BackColor = new SheetStyleProperty("BackColor", 0);

		/// <summary>
		/// The foreground color of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty ForeColor = new SheetStyleProperty("ForeColor", 1);

		/// <summary>
		/// The horizontal alignment of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty HorizontalAlignment = new SheetStyleProperty("HorizontalAlignment", 2);

		/// <summary>
		/// The vertical alignment of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty VerticalAlignment = new SheetStyleProperty("VerticalAlignment", 3);

		/// <summary>
		/// The font of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty Font = new SheetStyleProperty("Font", 4);

		/// <summary>
		/// The border of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty Border = new SheetStyleProperty("Border", 5);

		/// <summary>
		/// The CellType of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty CellType = new SheetStyleProperty("CellType");

		/// <summary>
		/// The Editor of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty Editor = new SheetStyleProperty("Editor", 6);

		/// <summary>
		/// The Renderer of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty Renderer = new SheetStyleProperty("Renderer", 7);

		/// <summary>
		/// The Formatter of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty Formatter = new SheetStyleProperty("Formatter", 8);

		/// <summary>
		/// The Locked of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty Locked = new SheetStyleProperty("Locked", 9);

		/// <summary>
		/// The NoteStyle of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty NoteStyle = new SheetStyleProperty("NoteStyle", 11);

		/// <summary>
		/// Accessible to keyboard and mouse interactions to get focus.
		/// </summary>
		public static readonly SheetStyleProperty CanFocus = new SheetStyleProperty("CanFocus", 14);

		/// <summary>
		/// Accessible through TAB key to get focus.
		/// </summary>
		public static readonly SheetStyleProperty TabStop = new SheetStyleProperty("TabStop", 12);

		/// <summary>
		/// Gets or sets the color of the note indicator for this cell.
		/// </summary>
		public static readonly SheetStyleProperty NoteIndicatorColor = new SheetStyleProperty("NoteIndicatorColor", 13);

		/// <summary>
		/// Gets or sets the visual styles property.
		/// </summary>
		public static readonly SheetStyleProperty VisualStyles = new SheetStyleProperty("VisualStyles", 15);

		/// <summary>
		/// how many space(for now, space is only valid) to be indented before the text
		/// </summary>
		public static readonly SheetStyleProperty TextIndent = new SheetStyleProperty("TextIndent", 16);

		/// <summary>
		/// Gets or sets the size of the note indicator.
		/// </summary>
		public static readonly SheetStyleProperty NoteIndicatorSize = new SheetStyleProperty("NoteIndicatorSize", 17);

		/// <summary>
		/// Gets or sets cell padding.
		/// </summary>
		public static readonly SheetStyleProperty CellPadding = new SheetStyleProperty("CellPadding", 18);

		/// <summary>
		/// Gets or sets the position of the note indicator.
		/// </summary>
		public static readonly SheetStyleProperty NoteIndicatorPosition = new SheetStyleProperty("NoteIndicatorPosition", 19);

		/// <summary>
		/// The parent NamedStyle of a NamedStyle.
		/// </summary>
		public static readonly SheetStyleProperty Parent = new SheetStyleProperty("Parent", 10);

        /// <summary>
        /// The imeMode of a NamedStyle
        /// </summary>
        public static readonly SheetStyleProperty ImeMode = new SheetStyleProperty("ImeMode", 20);

        /// <summary>
        /// The ImeSentenceMode of a NamedStyle
        /// </summary>
        public static readonly SheetStyleProperty ImeSentenceMode = new SheetStyleProperty("ImeSentenceMode", 21);

        /// <summary>
        /// The inputscope of a NamedStyle
        /// </summary>
        public static readonly SheetStyleProperty InputScope = new SheetStyleProperty("InputScope", 22);

        /// <summary>
        /// The LockBackColor of a NamedStyle
        /// </summary>
        public static readonly SheetStyleProperty LockBackColor = new SheetStyleProperty("LockBackColor", 23);

        /// <summary>
        /// The LockForeColor of a NamedStyle
        /// </summary>
        public static readonly SheetStyleProperty LockForeColor = new SheetStyleProperty("LockForeColor", 24);

        /// <summary>
        /// The LockFont of a NamedStyle
        /// </summary>
        public static readonly SheetStyleProperty LockFont = new SheetStyleProperty("LockFont", 25);
    }
}
