namespace FarPoint.Win.SuperEdit
{
	/// <summary>
	/// Resource "code" used in addition to the localized string resource
	/// of the standard error messages.  For customization of error messages,
	/// find the appropriate resource in FarPoint.Win.SuperEdit.Resources.resx,
	/// and replace it with your own preferred message.
	/// </summary>
	public enum UserErrorCode 
	{
		/// <summary>
		/// For when a character is entered at a location that should not
		/// accept character input
		/// 
		/// Problem: the character typed is not allowed in that
		/// type of field position
		/// 
		/// Correct:  type the right kind of character for this
		/// field on the screen
		/// </summary>
		InvalidCharacter = 1,
		
		/// <summary>
		/// For when a user attempts to move the cell position outside of
		/// an edit boundary.
		/// 
		/// Problem:  You can use alt-left or alt-right to move left and right
		/// in this edit box, but you can't use arrow keys to get here-- it's
		/// outside the bounds of editable text.
		/// </summary>
		InvalidMovement = 2,
		
		/// <summary>
		/// For when a user attempts to do an unrecognized or inappropriate action
		/// </summary>
		InvalidAction = 3,
		
		/// <summary>
		/// For when an attempt is made to enter more characters than there are
		/// available spaces in a text field.
		/// </summary>
		ExceedLimit = 4,

		/// <summary>
		/// For when the user attempts to push down the spin button when min value is reached in
		/// the cell, when the minimum value is reached.
		/// </summary>
		ButtonMin = 5,

		/// <summary>
		/// For when the user attempts to push up the spin button, when the maximum  value is
		/// reached.
		/// </summary>
		ButtonMax = 6,
		
		/// <summary>
		/// For when the user attempts to enter a value that is outside of the max/min bounds
		/// </summary>
		OutOfRange = 7,
        
        /// <summary>
        /// For when the user attempts to perform an action when the popup or dropdown is visible
        /// </summary>
        PopupOrDropdownVisible = 8,

		/// <summary>
		/// For when the user attempts to enter a value which is not permitted by the desired data type.
		/// </summary>
		DataNotAllowed = 9,

		/// <summary>
		/// Catch-all error number
		/// </summary>
		GenericError = 999
	}


}
