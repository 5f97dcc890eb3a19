namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A renderer whose text can be turned.
    /// </summary>
    public interface ITextOrientationSupport
    {
        FarPoint.Win.TextOrientation TextOrientation { get; set; }
        /// <summary>Angle of the text when <see cref="TextOrientation"/> is custom.</summary>
        double TextRotationAngle { get; set; }
    }
}
