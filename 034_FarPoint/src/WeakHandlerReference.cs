/*
 * Holds its target through a weak reference while keeping ordinary references to method
 * registrations, each tagged with integer ids. Every operation locks syncRoot, so registration,
 * removal and lookup never interleave on the list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

internal class WeakHandlerReference : WeakReference
{
  private List<HandlerRegistration> registrations = new List<HandlerRegistration>();
  private object syncRoot = new object();

  public WeakHandlerReference(object target)
    : base(target)
  {
  }

  /// <summary>
  /// Does nothing if a registration already pairs this method with this id. Otherwise it adds a new
  /// registration, even when the method is already registered under other ids.
  /// </summary>
  public void Register(MethodInfo method, int id)
  {
    lock (syncRoot)
    {
      foreach (HandlerRegistration registration in registrations)
      {
        if (registration.Method == method && registration.HasId(id))
          return;
      }
      registrations.Add(new HandlerRegistration(method, id));
    }
  }

  /// <summary>
  /// Drops every registration carrying this id, along with any other ids those registrations hold.
  /// Matches are collected first because a List cannot change while it is being enumerated.
  /// </summary>
  public void UnregisterById(int id)
  {
    lock (syncRoot)
    {
      List<HandlerRegistration> toRemove = new List<HandlerRegistration>();
      foreach (HandlerRegistration registration in registrations)
      {
        if (registration.HasId(id))
          toRemove.Add(registration);
      }
      foreach (HandlerRegistration registration in toRemove)
        registrations.Remove(registration);
    }
  }

  /// <summary>
  /// Drops every registration for this method, whatever its ids.
  /// </summary>
  public void UnregisterMethod(MethodInfo method)
  {
    lock (syncRoot)
    {
      List<HandlerRegistration> toRemove = new List<HandlerRegistration>();
      foreach (HandlerRegistration registration in registrations)
      {
        if (registration.Method == method)
          toRemove.Add(registration);
      }
      foreach (HandlerRegistration registration in toRemove)
        registrations.Remove(registration);
    }
  }

  /// <summary>
  /// Returns a new array, so callers can iterate it after the lock is released.
  /// </summary>
  public HandlerRegistration[] GetRegistrations(int id)
  {
    lock (syncRoot)
    {
      List<HandlerRegistration> result = new List<HandlerRegistration>();
      foreach (HandlerRegistration registration in registrations)
      {
        if (registration.HasId(id))
          result.Add(registration);
      }
      return result.ToArray();
    }
  }
}
