/*
 * Initialized with a task-type count, after which Draw updates the TaskScales array.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    public interface ITaskScaleEstimation
    {
        bool IsInitialized { get; }
        double[] TaskScales { get; }
        void Initialize(int tasktypecount);
        void Draw();
    }
}
