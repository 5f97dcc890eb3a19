/*
 * Holds recent motion samples and turns them into a velocity per axis, with newer samples weighted
 * more; each Add also drops old entries when the new step's duration exceeds theirs by more than
 * 200000 ticks.
 */
using System;

internal class MotionSampleBuffer : RingBuffer<MotionSample>
{
    internal double ComputeVelocity(MotionAxis axis)
    {
        if (this.Count == 0)
        {
            return 0.0;
        }
        double num = 0.0;
        // This is the sum of the weights 1 to Count; for 3 samples it is 6, so the weights 1, 2
        // and 3 form a weighted mean.
        int num2 = (1 + this.Count) * this.Count / 2;
        for (int i = this.Count - 1; i >= 0; i--)
        {
            double num3 = 0.0;
            if (axis == MotionAxis.LinearX)
            {
                num3 = this[i].translationX;
            }
            else if (axis == MotionAxis.LinearY)
            {
                num3 = this[i].translationY;
            }
            else if (axis == MotionAxis.Expansion)
            {
                num3 = this[i].expansion;
            }
            else if (axis == MotionAxis.Angular)
            {
                num3 = this[i].rotation;
            }
            double num4 = this.GetRate(num3, this[i].elapsedTicks);
            num4 *= i + 1;
            num += num4;
        }
        // The mean of rates per tick is scaled to a rate per 10000 ticks; for rates 0.001 and
        // 0.002, the mean is (0.001 + 0.004) / 3 × 10000 ≈ 16.7.
        return num / num2 * 10000.0;
    }

    private double GetRate(double value, long ticks)
    {
        return value / ticks;
    }

    public override void Add(MotionSample sample)
    {
        base.Add(sample);
        // Each match removes the oldest entry, and i is held so the position is tested again after
        // the shift; the new sample never matches itself.
        for (int i = 0; i < this.Count; i++)
        {
            if (sample.elapsedTicks - this[i].elapsedTicks > 200000L)
            {
                this.RemoveOldest();
                i--;
            }
        }
    }
}
