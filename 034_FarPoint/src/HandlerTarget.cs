/*
 * Holds a target object and a reflected method, both fixed at construction.
 */
using System.Reflection;

internal class HandlerTarget
{
  private object target;
  private MethodInfo method;

  public HandlerTarget(object target, MethodInfo method)
  {
    this.target = target;
    this.method = method;
  }

  public object Target => this.target;

  public MethodInfo Method => this.method;
}
