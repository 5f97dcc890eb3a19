/*
 * Carries inertia-start velocities and a translation behaviour to
 * ManipulationController.ApplyInertia, which sets its deceleration for ManipulationMapper to copy
 * back.
 */
using System;

internal class InertiaStartingArgs : EventArgs
{
    private FormulaParser _velocities;

    private InertiaTranslation _translationBehavior;

    public FormulaParser Velocities => _velocities;

    public InertiaTranslation TranslationBehavior => _translationBehavior;

    public InertiaStartingArgs(FormulaParser velocities, InertiaTranslation translationBehavior)
    {
        _velocities = velocities;
        _translationBehavior = translationBehavior;
    }
}
