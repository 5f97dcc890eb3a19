/*
 * Records one reflected method together with the integer ids it is registered under. AddId skips
 * ids already present, and RemoveId drops one occurrence.
 */
using System.Collections.Generic;
using System.Reflection;

internal class HandlerRegistration
{
  private MethodInfo method;
  private List<int> ids = new List<int>();

  public HandlerRegistration(MethodInfo method, int id)
  {
    this.method = method;
    ids.Add(id);
  }

  public void AddId(int id)
  {
    if (ids.Contains(id))
      return;
    ids.Add(id);
  }

  public void RemoveId(int id) => ids.Remove(id);

  public bool HasId(int id) => ids.Contains(id);

  public void ClearIds() => ids.Clear();

  public MethodInfo Method => method;
}
