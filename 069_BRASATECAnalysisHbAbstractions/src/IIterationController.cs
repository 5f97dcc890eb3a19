/*
 * Tracks iterations through start and finish calls and a continuation check, after Initialize with
 * settings and an accumulator.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    public interface IIterationController
    {
        void Initialize(IHbSettings settings, IDrawAccumulator accumulator);
        int CurrentIteration { get; }
        void StartIteration();
        void FinishIteration();
        bool ShouldContinueIterating();
    }
}
