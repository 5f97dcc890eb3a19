namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    using MathNet.Numerics.Random;

    /// <summary>
    /// Uniform numbers from a Mersenne Twister (MT19937). Until Seed is called the generator uses
    /// the twister's standard default seed, 5489.
    /// </summary>
    public class MTUniformGenerator : IUniformDistributionSampler
    {
        private const int DefaultSeed = 5489;

        private MersenneTwister _twister = new MersenneTwister(DefaultSeed, false);

        public void Seed(int seed)
        {
            _twister = new MersenneTwister(seed, false);
        }

        public double NextDouble(double max)
        {
            return _twister.NextDouble() * max;
        }
    }
}
