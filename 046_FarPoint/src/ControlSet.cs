using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>The controls a formula binding depends on, each once, in the order they were added.</summary>
internal class ControlSet : IEnumerable<Control>, ICollection
{
    private readonly List<Control> controls = new List<Control>();

    public int Count
    {
        get { return this.controls.Count; }
    }

    /// <summary>Adds the control unless it is already in the set.</summary>
    public void Add(Control control)
    {
        if (!this.controls.Contains(control))
        {
            this.controls.Add(control);
        }
    }

    public bool Contains(Control control)
    {
        return this.controls.Contains(control);
    }

    /// <summary>Copies the controls, in order, into the array from the index on.</summary>
    public void CopyTo(System.Array array, int index)
    {
        ((ICollection)this.controls).CopyTo(array, index);
    }

    bool ICollection.IsSynchronized
    {
        get { return false; }
    }

    object ICollection.SyncRoot
    {
        get { return ((ICollection)this.controls).SyncRoot; }
    }

    public IEnumerator<Control> GetEnumerator()
    {
        return this.controls.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.controls.GetEnumerator();
    }
}
