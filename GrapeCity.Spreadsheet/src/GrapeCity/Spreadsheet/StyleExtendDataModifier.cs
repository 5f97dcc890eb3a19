namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Changes the data a host keeps with cell styles (<see cref="StyleFormat.Extended"/>): the host derives one per
    /// kind of change; <see cref="Worksheet.ApplyStyleExtend"/> runs it over each style of a block.
    /// </summary>
    public abstract class StyleExtendDataModifier
    {
        /// <summary>The data to keep in place of <paramref name="data"/> (null when the style has none); null removes it.</summary>
        protected abstract ICompositeExtendData Modify(ICompositeExtendData data);

        internal ICompositeExtendData Apply(ICompositeExtendData data) => Modify(data);
    }
}
