/*
 * Creates draw accumulators sized by record, draw and beta counts.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    public interface IDrawAccumulatorFactory
    {
        IDrawAccumulator Get(int recordcount, int drawcount, int betacount);
    }
}
