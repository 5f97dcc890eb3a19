using System;

static class AxisDirectionClassifier
{
    public static void Classify(int dx, int dy, out bool xLocked, out bool yLocked)
    {
        xLocked = false;
        yLocked = false;
        // Purely vertical movement locks to Y. This also keeps the division below from dividing by
        // zero.
        if (dx == 0)
        {
            yLocked = true;
            return;
        }
        // The angle uses the magnitude of dy/dx, so the signs of the movement do not matter, and
        // atan never exceeds 90°.
        double angle = Math.Atan(Math.Abs(dy / (double)dx)) / 3.1415926535897931 * 180.0;
        // A shallow angle under 20° locks to X.
        if (angle < 20.0)
        {
            xLocked = true;
        }
        if (angle > 75.0 && angle < 105.0)
        {
            yLocked = true;
        }
    }
}
