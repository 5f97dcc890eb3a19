namespace FarPoint.Win
{
    /// <summary>
    /// Slots of the image array of a CheckBoxPicture; each value is the array index of the named
    /// image property.
    /// </summary>
    public enum CheckBoxPictureIndex
    {
        False = 0,
        True = 1,
        FalsePressed = 2,
        TruePressed = 3,
        Indeterminate = 4,
        IndeterminatePressed = 5,
        FalseDisabled = 6,
        TrueDisabled = 7,
        IndeterminateDisabled = 8
    }
}
