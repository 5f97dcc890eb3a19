/*
 * Carries the linear velocities and the translation inertia behavior into
 * ManipulationController.ConfigureInertia. That method may set DesiredDeceleration, which
 * TouchEventMapper.ApplyInertiaSettings copies back to the touch event.
 */
using System;

internal class InertiaStartingState : EventArgs
{
    private TouchVelocities _velocities;
    private InertiaBehavior _translationBehavior;

    public InertiaStartingState(TouchVelocities velocities, InertiaBehavior translationBehavior)
    {
        this._velocities = velocities;
        this._translationBehavior = translationBehavior;
    }

    public TouchVelocities Velocities
    {
        get
        {
            return this._velocities;
        }
    }

    public InertiaBehavior TranslationBehavior
    {
        get
        {
            return this._translationBehavior;
        }
    }
}
