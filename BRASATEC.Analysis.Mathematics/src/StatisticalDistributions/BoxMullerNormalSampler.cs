/*
 * Turns uniform draws into standard normals with the Box-Muller transform. A buffer of bufferSize,
 * rounded up to an even count and at least 2, is filled and handed out front to back before it is
 * refilled. The vector methods draw n independent normals z and multiply them by the lower
 * triangle of the matrix, read as a Cholesky factor L, giving Lz; the mean overloads then add a
 * mean. The rectangular and jagged matrix overloads take the same steps.
 */
namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    using System;

    /// <summary>
    /// Standard normal draws by the Box-Muller transform of pairs of uniforms. The normals are made
    /// bufferSize at a time (rounded up to an even count) and handed out in order.
    /// </summary>
    public class BoxMullerNormalSampler : INormalDistributionSampler
    {
        private readonly IUniformDistributionSampler _uniforms;
        private readonly double[] _buffer;
        private int _next;

        public BoxMullerNormalSampler(IUniformDistributionSampler uniforms, int bufferSize)
        {
            _uniforms = uniforms;
            // Each Fill step writes a pair, so the length is made even: bufferSize 5 gives 6, and
            // 0 or 1 gives 2.
            _buffer = new double[Math.Max(2, bufferSize + (bufferSize % 2))];
            // Starting at the end makes the first DrawNormal fill the buffer.
            _next = _buffer.Length;
        }

        public double DrawNormal()
        {
            if (_next >= _buffer.Length)
            {
                Fill();
            }

            return _buffer[_next++];
        }

        public void DrawNormalVector(double[,] cholesky, ref double[] result)
        {
            // The dimension comes from the matrix, and result must already hold at least n
            // elements.
            int n = cholesky.GetLength(0);
            var z = new double[n];
            for (int i = 0; i < n; i++)
            {
                z[i] = DrawNormal();
            }

            for (int i = 0; i < n; i++)
            {
                double sum = 0;
                // Only columns up to i are read, so entries above the diagonal are ignored. For
                // example, rows {2,0} and {1,3} with z {0.5, -1} give {1, -2.5}.
                for (int j = 0; j <= i; j++)
                {
                    sum += cholesky[i, j] * z[j];
                }

                result[i] = sum;
            }
        }

        public void DrawNormalVector(double[] mean, double[,] cholesky, ref double[] result)
        {
            DrawNormalVector(cholesky, ref result);
            // The mean is added after the correlated draw, over mean.Length elements.
            for (int i = 0; i < mean.Length; i++)
            {
                result[i] += mean[i];
            }
        }

        public void DrawNormalVector(double[][] cholesky, ref double[] result)
        {
            int n = cholesky.Length;
            var z = new double[n];
            for (int i = 0; i < n; i++)
            {
                z[i] = DrawNormal();
            }

            for (int i = 0; i < n; i++)
            {
                double sum = 0;
                for (int j = 0; j <= i; j++)
                {
                    sum += cholesky[i][j] * z[j];
                }

                result[i] = sum;
            }
        }

        public void DrawNormalVector(double[] mean, double[][] cholesky, ref double[] result)
        {
            DrawNormalVector(cholesky, ref result);
            for (int i = 0; i < mean.Length; i++)
            {
                result[i] += mean[i];
            }
        }

        private void Fill()
        {
            for (int i = 0; i < _buffer.Length; i += 2)
            {
                // 1 - u lies in (0, 1], so the logarithm stays finite.
                double u1 = 1.0 - _uniforms.NextDouble(1);
                double u2 = _uniforms.NextDouble(1);
                double radius = Math.Sqrt(-2.0 * Math.Log(u1));
                // The cosine and sine of one angle at the same radius give two independent
                // standard normals from two uniforms.
                double angle = 2.0 * Math.PI * u2;
                _buffer[i] = radius * Math.Cos(angle);
                _buffer[i + 1] = radius * Math.Sin(angle);
            }

            _next = 0;
        }
    }
}
