namespace GrapeCity.Spreadsheet
{
    /// <summary>One border line of a range or a style as programs change it.</summary>
    public interface IBorder
    {
        BorderLineStyle LineStyle { get; set; }

        Color Color { get; set; }
    }
}
