using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents event data indicating that cell edit mode is starting.
	/// </summary>
	public class EditModeStartingEventArgs : EventArgs
	{

		bool _bEditFormula;
		bool _bCancel;
        /// <summary>
        /// Stays false unless the three-argument constructor is used.
        /// </summary>
        bool _richTextSupported;
        /// <summary>
        /// Always starts false because no constructor sets it, so only a handler can turn rich-text
        /// editing on.
        /// </summary>
        bool _richText;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditModeStartingEventArgs"/> class.
		/// </summary>
		/// <param name="editFormula">Sets whether to display/edit the formula (if present) rather than value when edit starts.</param>
		/// <param name="cancel">Sets to cancel the character input when edit mode starts.</param>
		public EditModeStartingEventArgs(bool editFormula, bool cancel)
		{
			_bEditFormula = editFormula;
			_bCancel = cancel;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="EditModeStartingEventArgs"/> class.
		/// </summary>
		/// <param name="editFormula">Sets whether to display/edit the formula (if present) rather than value when edit starts.</param>
		public EditModeStartingEventArgs(bool editFormula)
		{
			_bEditFormula = editFormula;
			// Same as the two-argument form with cancel false.
			_bCancel = false;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="EditModeStartingEventArgs"/> class.
		/// </summary>
		/// <param name="editFormula">Sets whether to display/edit the formula (if present) rather than value when edit starts.</param>
		/// <param name="cancel">Sets to cancel the character input when edit mode starts.</param>
		/// <param name="richTextSupported">Whether current editing cell has rich text enabled.</param>
		public EditModeStartingEventArgs(bool editFormula, bool cancel, bool richTextSupported)
			: this(editFormula, cancel)
		{
            // Cancel and EditFormula are already set by the chained constructor, so only the
            // rich-text support flag is added here.
            _richTextSupported = richTextSupported;
		}

        /// <summary>
        /// Gets or sets whether rich text are enabled for the editing cell.
        /// </summary>
	    public bool RichText
	    {
            // Can be set true even when RichTextSupported is false, because this class does not
            // tie the two together.
            get { return _richText; }
            set { _richText = value; }
	    }

        /// <summary>
        /// Gets whether current editing cell has rich text supported.
        /// </summary>
	    public bool RichTextSupported
	    {
            get { return _richTextSupported; }
	    }

		/// <summary>
		/// Gets or sets whether editor should display/edit the formula (if present) rather than value when edit starts.
		/// </summary>
		public bool EditFormula
		{
			get
			{
				return _bEditFormula;
			}
			set
			{
				_bEditFormula = value;
			}
		}

		/// <summary>
		/// Gets or sets whether editing should be canceled.
		/// </summary>
        public bool Cancel
		{
			get
			{
				return _bCancel;
			}
			set
			{
				_bCancel = value;
			}
		}
	}
}
