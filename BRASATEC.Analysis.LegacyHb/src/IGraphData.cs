namespace BRASATEC.Analysis.LegacyHb
{
    /// <summary>
    /// Settings that keep how the HB convergence graph is drawn.
    /// </summary>
    public interface IGraphData
    {
        GraphData GraphData { get; set; }
    }
}
