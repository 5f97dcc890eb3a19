/*
 * Declares a sink for per-record draws, with flags for saving draws overall and for the current
 * draw.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    public interface IDrawAccumulator
    {
        bool SavingDraws
        {
            get;
            set;
        }
        bool SaveThisDraw
        {
            get;
            set;
        }

        void BeginDrawSet();
        void AddDraw(int idx, double fit, double[] beta);
    }
}
