#region Using Directives

using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Drawing.Printing;
using FarPoint.Web.Spread.Model;
using System.Xml.Serialization;


#endregion


namespace FarPoint.Web.Spread
{
	/// <summary>
	/// <para>The SpreadCommandEventArgs enable the Command event to expose command information 
	/// in the Command events.</para>
	/// </summary>
    public class SpreadCommandEventArgs : CommandEventArgs
    {

        #region Fields

        /// <summary>
        /// Holds the editor contents; stays null when the three-argument constructor is used, so
        /// readers must check for null.
        /// </summary>
        ArrayList editValues;
        /// <remarks>
        /// Indicate if this command event was handled by user.
        /// If true the command will no longer be handled by Spread.
        /// </remarks>
        bool handled = false;
        /// <summary>
        /// The sheet the command was raised for; stored as given, null is not rejected.
        /// </summary>
        SheetView sheetView = null;

        #endregion

        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="SpreadCommandEventArgs"/> class.</para>
        /// </summary>
        /// <param name="sheetView">
        /// <para>A <see cref="SheetView"/> that reflects the SheetView of the spread Command event.</para>
        /// </param>
        /// <param name="commandName">
        /// <para>The string identifying the command.</para>
        /// </param>
        /// <param name="argument">
        /// <para>The argument associated with the command.</para>
        /// </param>
        public SpreadCommandEventArgs(SheetView sheetView, string commandName, object argument) : this(sheetView, commandName, argument, null) 
		{
		}

	
        /// <summary>
        /// <para>Initializes a new instance of the <see cref="SpreadCommandEventArgs"/> class
        /// using the specified <see cref="SheetView"/>, command name, argument, and integer
        /// arguments.</para>
        /// </summary>
        /// <param name="sheetView">
        /// <para>A <see cref="SheetView"/> that reflects the SheetView of the spread Command event.</para>
        /// </param>
        /// <param name="commandName">
        /// <para>The string identifying the command.</para>
        /// </param>
        /// <param name="argument">
        /// <para>The argument associated with the command.</para>
        /// </param>
        /// <param name="editValues">
        /// <para>A <see cref="System.Collections.ArrayList"/> that represents the contents of the 
        /// editor being in use.  This is only used for &quot;Edit*&quot; command events.</para>
        /// </param>
        public SpreadCommandEventArgs(SheetView sheetView, string commandName, object argument, ArrayList editValues) : base (commandName, argument)
		{
            // Both values are stored as passed with no copy, so changes the caller makes to the
            // list later show through EditValues.
            this.sheetView = sheetView;
            this.editValues = editValues;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the sheet supplied at construction; there is no setter, so it is fixed for the life
        /// of the event.
        /// </summary>
        public SheetView SheetView
        {
            get { return sheetView; }
        }
        /// <summary>
        /// <para>Gets the editing values in the SpreadCommandEventArgs.</para>
        /// </summary>
        public ArrayList EditValues 
        {
            get {
                return editValues;
            }
        }

        /// <summary>
        /// Gets or sets whether a handler has dealt with the command. It starts false; setting it
        /// true tells Spread not to process the command further.
        /// </summary>
        public bool Handled
        {
            get
            {
                return handled;
            }
            set
            {
                handled = value;
            }
        }

        #endregion
	}
}
