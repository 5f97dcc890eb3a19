/*
 * Defines a fixed set of named sheet style properties as shared static instances, each holding a
 * display name and convertible to an integer index. Converting an instance to int calls the
 * virtual GetIndex, which identifies the instance by reference and returns its number. Subclasses
 * can override GetIndex to extend this mapping for instances they create.
 */
namespace FarPoint.Web.Spread
{
	public class SheetStyleProperty
	{
		/// <summary>
		/// The order of these declarations does not set the indexes; GetIndex assigns them, so
		/// Editor is declared third but maps to 7.
		/// </summary>
		public static readonly SheetStyleProperty BackColor = new SheetStyleProperty("BackColor");
		public static readonly SheetStyleProperty Border = new SheetStyleProperty("Border");
		public static readonly SheetStyleProperty Editor = new SheetStyleProperty("Editor");
		public static readonly SheetStyleProperty Font = new SheetStyleProperty("Font");
		public static readonly SheetStyleProperty ForeColor = new SheetStyleProperty("ForeColor");
		public static readonly SheetStyleProperty Formatter = new SheetStyleProperty("Formatter");
		public static readonly SheetStyleProperty HorizontalAlign = new SheetStyleProperty("HorizontalAlign");
		public static readonly SheetStyleProperty Locked = new SheetStyleProperty("Locked");
		public static readonly SheetStyleProperty Margin = new SheetStyleProperty("Margin");
		public static readonly SheetStyleProperty Parent = new SheetStyleProperty("Parent");
		public static readonly SheetStyleProperty Renderer = new SheetStyleProperty("Renderer");
		public static readonly SheetStyleProperty VerticalAlign = new SheetStyleProperty("VerticalAlign");
		public static readonly SheetStyleProperty TabStop = new SheetStyleProperty("TabStop");
		public static readonly SheetStyleProperty Background = new SheetStyleProperty("Background");

		/// <summary>
		/// ToString returns this value, which is set once in the constructor.
		/// </summary>
		private string name;

		/// <summary>
		/// The constructor is protected, so new instances come only from this class's static fields
		/// or from subclasses.
		/// </summary>
		protected SheetStyleProperty(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Returns a string representation of the style property.
		/// </summary>
		/// <returns>A string representing the style property.</returns>
		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// This dispatches through the instance's own GetIndex, so an override in a subclass
		/// decides the result.
		/// </summary>
		public static implicit operator int(SheetStyleProperty prop)
		{
			return prop.GetIndex(prop);
		}

		protected virtual int GetIndex(SheetStyleProperty prop)
		{
			// -1 is returned for any instance not matched below, such as one created by a subclass
			// that does not override this method.
			int index = -1;

			// Comparisons are by reference, since no equality operator is defined here, so two
			// instances with the same name still count as different.
			if (prop == SheetStyleProperty.BackColor)
				index = 0;
			else if (prop == SheetStyleProperty.Border)
				index = 1;
			else if (prop == SheetStyleProperty.Font)
				index = 2;
			else if (prop == SheetStyleProperty.ForeColor)
				index = 3;
			else if (prop == SheetStyleProperty.HorizontalAlign)
				index = 4;
			else if (prop == SheetStyleProperty.Margin)
				index = 5;
			else if (prop == SheetStyleProperty.VerticalAlign)
				index = 6;
			else if (prop == SheetStyleProperty.Editor)
				index = 7;
			else if (prop == SheetStyleProperty.Formatter)
				index = 8;
			else if (prop == SheetStyleProperty.Locked)
				index = 9;
			else if (prop == SheetStyleProperty.Renderer)
				index = 10;
			else if (prop == SheetStyleProperty.Parent)
				index = 11;
			else if (prop == SheetStyleProperty.TabStop)
				index = 12;
			else if (prop == SheetStyleProperty.Background)
				index = 14;
			// No instance is given index 13; Background yields 14.
			return index;
		}
	}
}
