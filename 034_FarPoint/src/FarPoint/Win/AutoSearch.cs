namespace FarPoint.Win
{
    /// <summary>
    /// How typed characters search the list of a combo box.
    /// </summary>
    public enum AutoSearch
    {
        /// <summary>
        /// Typing does not search the list.
        /// </summary>
        Off,
        /// <summary>
        /// Each character moves to the next item starting with it.
        /// </summary>
        SingleCharacter,
        /// <summary>
        /// Characters typed in a row are matched together against the start of the items.
        /// </summary>
        MultipleCharacter,
        /// <summary>
        /// Moves to the first item after the current one that starts with the character.
        /// </summary>
        SingleGreaterThan
    }
}
