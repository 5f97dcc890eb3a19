/*
 * Builds an ILambda carrying a prior covariance matrix. Create chooses the matrix by coding
 * method, and only the dummy-coding case fills it. Any enum value without a case returns a Lambda
 * whose matrix is left null.
 */
using System;
using BRASATEC.Data;

namespace BRASATEC.MBC.HB {
    public static class LambdaFactory {
        public static ILambda Create(VariableCodingMethod enumCoding, int iNumVariables, double dPriorVariance, int iPriorDegreesOfFreedom) {

            Lambda lambda = new Lambda();

            switch (enumCoding) {
                case VariableCodingMethod.DummyCoding:
                    lambda.aadPriors = DummyCodingPriorCovarianceMatrix(iNumVariables, dPriorVariance, iPriorDegreesOfFreedom);
                    break;

                case VariableCodingMethod.Categorical:
                case VariableCodingMethod.Continuous:
                    throw new NotImplementedException();
            }

            return (lambda);
        }

        /// <summary>
        /// Yields a diagonal matrix of dPriorVariance times (iNumVariables +
        /// iPriorDegreesOfFreedom). For example, 3 variables, variance 2 and 5 degrees of freedom
        /// give 16 on the diagonal. Zero variables give an empty matrix.
        /// </summary>
        private static double[,] DummyCodingPriorCovarianceMatrix(int iNumVariables, double dPriorVariance, int iPriorDegreesOfFreedom) {
            double[,] priors = new double[iNumVariables, iNumVariables];

            for (int i = 0; i < iNumVariables; i++) {
                priors[i,i] = dPriorVariance;
            }

            // The scaling pass covers every cell, but off-diagonal cells stay 0.
            for (int i = 0; i < iNumVariables; i++) {
                for (int j = 0; j < iNumVariables; j++) {
                    priors[i, j] = priors[i,j] * (iNumVariables + iPriorDegreesOfFreedom);
                }
            }

            return (priors);
        }
    }

    class Lambda : ILambda {

        public double[,] aadPriors;

        private void ComputeLambda() {
        }
    }
}
