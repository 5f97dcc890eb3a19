namespace FarPoint.Win.SuperEdit
{
    /// <summary>
    /// Raised when a user input error occurs in editing tasks.
    /// </summary>
    public delegate void UserErrorEventHandler(
		object sender, UserErrorEventArgs e);
}
