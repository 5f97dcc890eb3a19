namespace FarPoint.Win.Chart
{
    /// <summary>Specifies the line style if it is using a compound line.</summary>
    public enum CompoundType
    {
        /// <summary>Specifies a compound line in which single lines are drawn the entire length of the compound line and have the same thickness.</summary>
        Simple = 0,
        /// <summary>Specifies a compound line in which single lines are drawn the entire length of the compound line and are each half the thickness of the compound line.</summary>
        Double = 1,
        /// <summary>Specifies a compound line in which the middle line of a triple line is drawn the entire length of the compound line and is half the thickness of the compound line, and two thinner lines are drawn on either side of the center line and half the thickness of the center line.</summary>
        ThickThin = 2,
        /// <summary>Specifies a compound line in which the middle line of a triple is drawn the entire length of the compound line and is half the thickness of the compound line, and two thinner lines are drawn on either side of the center line and half the thickness of the center line.</summary>
        ThinThick = 3,
        /// <summary>Specifies a compound line in which both lines of a double line are drawn the entire length of the compound line and are each one-third the thickness of the compound line.</summary>
        Triple = 4
    }
}
