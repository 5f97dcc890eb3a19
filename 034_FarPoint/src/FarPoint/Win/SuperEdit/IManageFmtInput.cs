namespace FarPoint.Win.SuperEdit
{
    /// <summary>
    /// The interface format abstracts implementation of input formatting in a strongly typed environment. In a
    /// strongly typed context input formatting is quite different. We're no longer dealing with just text so the
    /// editor interface needs to be reviewed. In the case of integers we have to have a way to step negative input.
    /// Also in double and doubles the options for input are a bit more limited. In a two caret situation you cannot
    /// enter a full double/decimal.
    /// In a data aware object what component is responsible for formatting the data, the editor or the bound data type?
    /// Are we converting the type to a string then reparsing it with a mask formatter or is there a binding formatter.
    /// What if irregular formatting is required, what at times aren't we able to parse doubles that were entered?
    /// "We aren't, we just supplied a mask that can parse what was supplied and have designed it so that the
    /// end user can only enter data the way we want it."
    ///
    /// Since this is a difficult environment we're defining this interface so that intra-assembly editors
    /// can provide a default input and formatting manager. When the default input manager is configured with a
    /// database bound editor, or refreshes it realizes it is androgynous, it will instantiate a Strongly TypedManager
    /// which will look differently with mask management.
    /// </summary>
    public interface IManageFmtInput
    {
        /// <summary>
        /// Example: (-) if input manager sees WX it should not allow the integer to go past its minimum. 
        /// Gets and Sets the MinimumValue Allowed
        /// </summary>
        object MinimumValue { get; set; }
        /// <summary>
        /// Example: () if input manager sees WX it should not allow the integer to go past its maximum
        /// Gets and Sets the MaximumValue Allowed
        /// </summary>
        object MaximumValue { get; set; }
        /// <summary>
        /// Gets and Sets the Initial Value
        /// </summary>
        object InitialValue { get; set; }
        /// <summary>
        /// Since the manager is the class that parses the inbound info and supplies the members used by the
        /// export route this class's job is to provide a new formatted string based on the current text provided.
        /// This is the same as an Export() routine.
        /// </summary>
        /// <returns>initialized Text</returns>
        string GetInitialText();

        #region Character Input

        /// <summary>
        /// With everything that's been said about interface purity and minimalism, this one requires a lot of inbound
        /// context. This functions takes all kinds of input data and returns a new string that is the result of the
        /// character input that occured on the original string at the selection specified. If anything Caret related
        /// occurs we pass back the results via the outbound values resultText and resultCaretPos. The return value from
        /// the function indicates whether the inbound character string resulted in a formerly valid input.
        /// 
        /// The inbound characters are: currText, selStart, selLength, inputKey, inputChar and overwrite mode.
        /// The first three indicate the text state and caret before character input, the inputKey and inputChar are
        /// used to determine the input character; the overwrite mode determines if the superedit is off inserting
        /// or overwriting.
        /// 
        /// The outbound characters are: resultText and resultCaretPos which represent what a set of text should look
        /// like to accommodate character input and the resulting position of the caret when we're done inputting
        /// the characters.
        /// 
        /// The outbound return value indicates if this input action should be counted as valid input to the
        /// superedit object. 
        /// </summary>
        /// <param name="inputKey">KeyCode Of The Input Key</param>
        /// <param name="inputChar">KeyChar of the Input Key</param>
        /// <param name="currText">Text Contained In The Editor Before The Character Input</param>
        /// <param name="selStart">Begin Selection Index</param>
        /// <param name="selLength">Length Of Selection</param>
        /// <param name="resultText">Outbound New Text With Character Input Formatting</param>
        /// <param name="resultCaretPos">The Location Of the caretPosition After Input has Occured</param>
        /// <param name="overwriteMode">Overwrite Option</param>
        /// <returns>Indicates whether or not the ext is valid</returns>
        bool CharInput(
            int inputKey,
            char inputChar,
            string currText,
            int selStart,
            int selLength,
            out string resultText,
            out int resultCaretPos,
            bool overwriteMode);

        #endregion
        #region Change Text

        /// <summary>
        /// Same as the CharInput function only not needing as much context.
        /// The input action is not a character but a string of text that is to replace the selection
        /// specified.
        /// </summary>
        /// <param name="currText">The Current Text</param>
        /// <param name="selStart">The Beginning Selection Point</param>
        /// <param name="selLength">The Length Of The Selection</param>
        /// <param name="insertText">The Text Being Inserted</param>
        /// <param name="resultText">The Out Resulting Text</param>
        /// <param name="resultCaretPos">The Out Resulting CaretPosition</param>
        /// <param name="validateChanges"></param>
        /// <returns>Whether Or Not The Result is valid input</returns>
        bool ChangeText(
            string currText,
            int selStart,
            int selLength,
            string insertText,
            out string resultText,
            out int resultCaretPos,
            bool validateChanges);

        /// <summary>
        /// Same as the CharInput function only not needing as much context.
        /// The input action is not a character but a string of text that is to replace the selection
        /// specified.
        /// Or a new text or replacement text to be displayed.
        /// </summary>
        /// <param name="insertText">The Text Being Inserted</param>
        /// <param name="resultText">The Out Resulting Text</param>
        /// <returns></returns>
        bool ChangeText(string insertText, out string resultText);

        #endregion

        #region Character input pos

        /// <summary>
        /// Entering a control requires the formatter to determine where input may initially be
        /// entered. This function returns where the first place is that input can go as per the mask.
        /// Usually it is the zero position.
        /// </summary>
        /// <param name="currText">Input Text</param>
        /// <returns>Allowed to input Position</returns>
        int GetInitialInputPos(string currText);

        /// <summary>
        /// Determines if Input is allowed at the particular position in the current Text.
        /// </summary>
        /// <param name="currText">current text string</param>
        /// <param name="position">position to check</param>
        /// <returns>true if input is allowed at the particular position</returns>
        bool IsInputAllowedAtPos(string currText, int position);

        /// <summary>
        /// Returns where the maximum text can be entered in a given setup
        /// Also this is the place where the end of text controls can be located
        /// Eg: An input mask like aa:dd:dd will return 2 as input mask allows a user to input only two characters and 
        /// that's where the caret can be located.
        /// </summary>
        /// <param name="currText">Input text</param>
        /// <returns> Position till where the input is allowed</returns>
        int GetLastPosInputIsAllowed(string currText);

        /// <summary>
        /// Arrow traversal invokes this function, the end text control uses this function as well.
        /// This function given a position and a direction to travel as well as the current text
        /// will determine where the next place the caret should be placed.
        /// </summary>
        /// <param name="currText">current text</param>
        /// <param name="position">current position</param>
        /// <param name="direction">direction requested</param>
        /// <returns>Next default input position</returns>
        int GetNextInputPos(string currText, int position, int direction);

        /// <summary>
        /// This function returns what type of position the character given should be in the input manager.
        /// </summary>
        /// <param name="currText"> current text</param>
        /// <param name="position"> position to be checked</param>
        /// <returns>Input position type</returns>
        InputPosType GetCaretTypeAtPos(string currText, int position);

        /// <summary>
        /// Support for input character increment or decrement.
        /// </summary>
        /// <param name="currText"> current text</param>
        /// <param name="position"> position where arrow is to be changed</param>
        /// <param name="incrAmt"> amount of increment/decrement</param>
        /// <param name="wrapValueFlag"> option to wrap values</param>
        /// <param name="initValueIfBlank"> initial value to be used in case of blank values</param>
        /// <param name="resultText"> result string</param>
        /// <param name="resultCaretPos"> result caret position</param>
        /// <returns></returns>
        bool IncrementValue(
            string currText,
            int position,
            object incrAmt,
            bool wrapValueFlag,
            object initValueIfBlank,
            out string resultText,
            out int resultCaretPos);
        #endregion

        /// <summary>
        /// Retrive format string at the given position for the give current text
        /// </summary>
        /// <param name="currText">current text</param>
        /// <param name="position">position for the format string</param>
        /// <returns>the format string at the given position</returns>
        string GetFormatStringAtPos(string currText, int position);

        /// <summary>
        /// Decides the sign from text alone rather than from a parsed value.
        /// InputPosType.LiteralPos notes that a negative sign may itself be input, so the sign can
        /// change while the digits stay the same. Callers should not assume how null or empty text
        /// is answered, since that is left to each implementer.
        /// </summary>
        bool IsNegative(string text);
    }
}
