using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The property bindings a formula binding reads, by the name the formula gives them. A binding added here
/// reports its changes to the formula binding (its parent), which then recalculates.
/// </summary>
internal class BindingRegistry : IEnumerable<PropertyBinding>
{
    private readonly FormulaBinding owner;
    private readonly Dictionary<string, PropertyBinding> targets = new Dictionary<string, PropertyBinding>(StringComparer.OrdinalIgnoreCase);

    public BindingRegistry(FormulaBinding owner)
    {
        this.owner = owner;
    }

    public void AddTarget(string name, PropertyBinding target)
    {
        target.Parent = this.owner;
        this.targets[name] = target;
    }

    /// <summary>The binding of that name; null when the formula names no such binding.</summary>
    public IResettable GetTarget(string name)
    {
        PropertyBinding target;
        return this.targets.TryGetValue(name, out target) ? target : null;
    }

    /// <summary>Releases every binding (they stop listening to their sources) and forgets them.</summary>
    public void ClearAll()
    {
        foreach (PropertyBinding target in this.targets.Values)
        {
            target.Dispose();
        }
        this.targets.Clear();
    }

    public IEnumerator<PropertyBinding> GetEnumerator()
    {
        return this.targets.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}
