/*
 * Declares the element's public events. The matching On methods in the main class part raise each
 * event only when it has handlers, after the related state has already changed.
 */
namespace FarPoint.Win
{
	using System;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.ComponentModel;
	using System.ComponentModel.Design;

	partial class ElementWindowless
	{
		[PropertyKey("ElementWindowless.BackgroundImageChanged")]
		public event System.EventHandler BackgroundImageChanged;

		/// <summary>
		/// Raised only when the element is visible and enabled and the current cursor position,
		/// mapped into the parent's client coordinates, lies inside its bounds.
		/// </summary>
		[PropertyKey("ElementWindowless.Click")]
		public event System.EventHandler Click;

		[PropertyKey("ElementWindowless.DoubleClick")]
		public event System.EventHandler DoubleClick;

		[PropertyKey("ElementWindowless.FontChanged")]
		public event System.EventHandler FontChanged;

		[PropertyKey("ElementWindowless.ForegroundImageChanged")]
		public event System.EventHandler ForegroundImageChanged;

		/// <summary>
		/// After handlers run, a left press toggles State unless CancelMouse was set, and the flag
		/// is then cleared.
		/// </summary>
		[PropertyKey("ElementWindowless.MouseDown")]
		public event System.Windows.Forms.MouseEventHandler MouseDown;

		[PropertyKey("ElementWindowless.MouseMove")]
		public event System.Windows.Forms.MouseEventHandler MouseMove;

		[PropertyKey("ElementWindowless.MouseUp")]
		public event System.Windows.Forms.MouseEventHandler MouseUp;

		[PropertyKey("ElementWindowless.PictureChanged")]
		public event System.EventHandler PictureChanged;

		[PropertyKey("ElementWindowless.ParentChanged")]
		public event EventHandler ParentChanged;

		/// <summary>
		/// Many setters raise this before PropertyChanged; OnChanged refreshes even with no
		/// handlers.
		/// </summary>
		[PropertyKey("ElementWindowless.Changed")]
		public event EventHandler Changed;

		[PropertyKey("ElementWindowless.PropertyChanged")]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised before the name is stored, so handlers still see the old Name.
        /// </summary>
        [PropertyKey("ElementWindowless.NameChanging")]
        public event NameChangingEventHandler NameChanging;
	}
}
