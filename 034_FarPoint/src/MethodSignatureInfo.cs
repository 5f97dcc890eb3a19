/*
 * Stores a method signature: owning type, return type and argument types. All three are set once
 * in the constructor, and the argument array is kept exactly as passed in.
 */
using System;

internal class MethodSignatureInfo
{
  private Type resultType;
  private Type[] argumentTypes;
  private Type ownerType;

  public MethodSignatureInfo(Type ownerType, Type resultType, Type[] argumentTypes)
  {
    this.resultType = resultType;
    this.argumentTypes = argumentTypes;
    this.ownerType = ownerType;
  }

  public Type ResultType => this.resultType;

  public Type[] ArgumentTypes => this.argumentTypes;

  public Type OwnerType => this.ownerType;
}
