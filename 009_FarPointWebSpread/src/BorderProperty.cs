/*
 * Defines fifteen named border properties as shared static instances. Each one converts to its
 * name as text and to its position in one static list as a number. Parse maps a name back to its
 * instance, and GetEnumerator walks the instances in list order, so the list order sets every
 * number the int conversion gives.
 */
using System;
using System.Collections;
namespace FarPoint.Web.Spread
{
	public class BorderProperty
	{
		//constructor
		protected BorderProperty( string name)
		{
			// Instances made here are not added to the list by themselves; only those placed in
			// the list below get a non-negative Index.
			this.name = name;
		}

		//override ToString()
		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// return the index of BorderProperty in the list
		/// </summary>
		/// <returns>int</returns>
		public virtual int Index
		{
			get
			{
				// IndexOf compares references because Equals is not overridden. BorderColor gives
				// 0, BorderSizeTop gives 9 and BorderStyleTop gives 14, while an instance absent
				// from the list gives -1.
				return list.IndexOf(this);
			}
		}

		/// <summary>
		/// convert BorderProperty to int
		/// </summary>
		/// <param name="prop">BorderProperty</param>
		/// <returns>int</returns>
		public static implicit operator int(BorderProperty prop)
		{
			// Reordering the list changes every converted value.
			return prop.Index;
		}

        /// <summary>
        /// Returns a BorderProperty matching the specified name
        /// </summary>
        /// <param name="name">Name of BorderProperty</param>
        public static BorderProperty Parse(string name)
        {
            // The match is exact and case-sensitive: "BorderSize" finds its instance, but
            // "bordersize" finds none.
            foreach (BorderProperty prop in list)
                if (prop.name.Equals(name))
                    return prop;
            // No match, including a null name, returns null rather than throwing.
            return null;
        }

        /// <summary>
        /// Gets an enumerator over the list of BorderProperty
        /// </summary>
        /// <returns>IEnumerator</returns>
        public static IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

		public static readonly BorderProperty BorderColor = new BorderProperty("BorderColor");
		public static readonly BorderProperty BorderColorBottom = new BorderProperty("BorderColorBottom");
		public static readonly BorderProperty BorderColorLeft = new BorderProperty("BorderColorLeft");
		public static readonly BorderProperty BorderColorRight = new BorderProperty("BorderColorRight");
		public static readonly BorderProperty BorderColorTop = new BorderProperty("BorderColorTop");
		public static readonly BorderProperty BorderSize = new BorderProperty("BorderSize");
		public static readonly BorderProperty BorderSizeBottom = new BorderProperty("BorderSizeBottom");
		public static readonly BorderProperty BorderSizeLeft = new BorderProperty("BorderSizeLeft");
		public static readonly BorderProperty BorderSizeRight = new BorderProperty("BorderSizeRight");
		public static readonly BorderProperty BorderSizeTop = new BorderProperty("BorderSizeTop");
		public static readonly BorderProperty BorderStyle = new BorderProperty("BorderStyle");
		public static readonly BorderProperty BorderStyleBottom = new BorderProperty("BorderStyleBottom");
		public static readonly BorderProperty BorderStyleLeft = new BorderProperty("BorderStyleLeft");
		public static readonly BorderProperty BorderStyleRight = new BorderProperty("BorderStyleRight");
		public static readonly BorderProperty BorderStyleTop = new BorderProperty("BorderStyleTop");
	
		/// <summary>
		/// Static fields initialize in textual order, so this list must stay after the fields
		/// above; placed before them, it would fill with nulls.
		/// </summary>
		private static ArrayList list = new ArrayList(new BorderProperty[] {
																			  BorderColor,
																			  BorderColorBottom,
																			  BorderColorLeft,
																			  BorderColorRight,
																			  BorderColorTop,
																			  BorderSize,
																			  BorderSizeBottom,
																			  BorderSizeLeft,
																			  BorderSizeRight,
																			  BorderSizeTop,
																			  BorderStyle,
																			  BorderStyleBottom,
																			  BorderStyleLeft,
																			  BorderStyleRight,
																			  BorderStyleTop
																		  });
		/// <summary>
		/// ToString returns this value and Parse matches against it.
		/// </summary>
		private string name;		
	}
}
