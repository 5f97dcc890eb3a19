/*
 * Draws standard normal values by the polar rejection method, using an injected uniform generator.
 * It then scales them to a given mean and variance, or mixes a vector of them through a matrix
 * into correlated draws. Each rejection round yields two normals: one is returned and the other is
 * cached in the instance fields. Consecutive DrawNormal calls therefore alternate between
 * generating a pair and serving the cached value, and both DrawNormalVector overloads consume
 * draws from that same stream.
 */
using System;
using System.Collections.Generic;
using BRASATEC.Application;

namespace BRASATEC.Data.HB
{
    public class MultivariateNormals
    {
        IRandomNumberGenerator oRandGen;
        double m_dNormal1;
        double m_dNormal2;
        /// <summary>
        /// True when m_dNormal1 holds the unused second value of the last generated pair.
        /// </summary>
        bool m_bNextNormalReady;
        
        double[] m_adDraws;

        public MultivariateNormals(IRandomNumberGenerator rand)
        {
            oRandGen = rand;
            m_dNormal1 = 0.0;
            m_dNormal2 = 0.0;
            m_bNextNormalReady = false;
        }

        public double DrawNormal()
        {
            if ( !m_bNextNormalReady )
            {
                double w = 0;
                // Keeps only points strictly inside the unit circle; w of zero is rejected because
                // Math.Log(0) and the division by w would not give a finite factor.
                do
                {
                    m_dNormal1 = 2.0 * oRandGen.NextDouble( 1.0 ) - 1.0;
                    m_dNormal2 = 2.0 * oRandGen.NextDouble( 1.0 ) - 1.0;
                    w = m_dNormal1 * m_dNormal1 + m_dNormal2 * m_dNormal2;
                } while ( w <= 0.0 || w >= 1.0 );

                // Example: u = 0.6, v = 0 gives w = 0.36 and c = sqrt(-2·ln 0.36 / 0.36) ≈ 2.38,
                // so 0 is returned now and 0.6·2.38 ≈ 1.43 is cached for the next call.
                double c = Math.Sqrt( -2.0 * Math.Log( w ) / w );
                m_dNormal1 = m_dNormal1 * c;
                m_bNextNormalReady = true;
                return m_dNormal2 * c;
            }
            else
            {
                m_bNextNormalReady = false;
                return m_dNormal1;
            }
        }

        public double DrawNormal( double dMean, double dVariance )
        {
            // Scales by the standard deviation, so a negative dVariance makes Math.Sqrt return
            // NaN.
            return DrawNormal() * Math.Sqrt( dVariance ) + dMean;
        }

        public void DrawNormalVector( ref double[] adVector, double[,] aadCovariances )
        {
            int dim = adVector.Length;
            m_adDraws = new double[dim];
            for ( int i = 0; i < dim; i++ )
            {
                m_adDraws[i] = DrawNormal();
            }
            BRASATEC.Application.ArrayInitialize.InitializeZero( adVector );
            for ( int i = 0; i < dim; i++ )
            {
                for ( int j = 0; j < dim; j++ )
                {
                    // Computes adVector = M·z for independent standard normals z, so the result
                    // has covariance M·Mᵀ; aadCovariances must be at least dim by dim.
                    adVector[i] = adVector[i] + aadCovariances[i, j] * m_adDraws[j];
                }
            }
        }

        public void DrawNormalVector( ref double[] adVector, double[] adMeans, double[,] aadCovariances )
        {
            int dim = adVector.Length;
            m_adDraws = new double[dim];
            for ( int i = 0; i < dim; i++ )
            {
                m_adDraws[i] = DrawNormal();
            }
            // adMeans is copied over the start of adVector, so it may not be longer than adVector;
            // the mixed draws are then added on top of the means.
            adMeans.CopyTo( adVector, 0 );
            for ( int i = 0; i < dim; i++ )
            {
                for ( int j = 0; j < dim; j++ )
                {
                    adVector[i] = adVector[i] + aadCovariances[i, j] * m_adDraws[j];
                }
            }
        }
    }
}
