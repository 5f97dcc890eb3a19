/*
 * Names the selectable sampling methods, each with an explicit integer value.
 */
namespace BRASATEC.Analysis.Hb.Abstractions
{
    public enum MonteCarloMethod
    {
        MetropolisHastings = 0,
        Hamiltonian = 1,
        NoUTurn = 2
    }
}
