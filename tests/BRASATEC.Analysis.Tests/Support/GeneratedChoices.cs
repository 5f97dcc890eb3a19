using System;
using System.Linq;
using BRASATEC.Analysis.Build.Mbc;

namespace BRASATEC.Analysis.Tests.Support
{
    /// <summary>
    /// Choice tasks of one respondent (the licence lets a run read one) drawn from a logit model
    /// with known utilities: each task offers a concept with random attribute codes against an
    /// all-zero "none" row.
    /// </summary>
    internal static class GeneratedChoices
    {
        public static BuildRespondent Respondent(double[] utilities, int taskCount, int seed)
        {
            var random = new Random(seed);
            var respondent = new BuildRespondent { ID = "r1" };
            respondent.Tasks = Enumerable.Range(0, taskCount).Select(t =>
            {
                var concept = utilities.Select(u => random.NextDouble() * 2 - 1).ToArray();
                double v = concept.Zip(utilities, (x, u) => x * u).Sum();
                bool chosen = random.NextDouble() < Math.Exp(v) / (1 + Math.Exp(v));
                return new BuildRespondent.Task
                {
                    X = new[] { concept, new double[utilities.Length] },
                    Y = chosen ? new[] { 1.0, 0.0 } : new[] { 0.0, 1.0 },
                };
            }).ToArray();
            return respondent;
        }
    }
}
