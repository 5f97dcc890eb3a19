/*
 * Declares a hook that adjusts one record's utilities, passed by ref, by index.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    public interface IConstraintAlgorithm
    {
        void Constrain(int idx, ref double[] utilities);
    }      
}
