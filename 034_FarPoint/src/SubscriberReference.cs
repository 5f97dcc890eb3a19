/*
 * Wraps one subscriber object in a weak reference together with its method subscriptions, so
 * subscribing never keeps the object alive. All changes to and queries of the subscription list
 * run under a per-instance lock, and FireEvent reads them through GetSubscriptionsForPipe.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

class SubscriberReference : WeakReference
{
    List<MethodSubscription> _eventInfos = new List<MethodSubscription>();

    object _syncRoot = new object();

    /// <summary>
    /// trackResurrection is false, so Target reads null once the object becomes unreachable, even
    /// before finalization.
    /// </summary>
    public SubscriberReference(object obj) : base(obj, false) { }

    public void AddSubscription(MethodInfo method, int pipeID)
    {
        lock (_syncRoot)
        {
            foreach (MethodSubscription eb in _eventInfos)
            {
                // An exact method-and-pipe pair already present is ignored; the same method on
                // another pipe gets its own new entry.
                if (eb.Method == method && eb.ContainsPipeIndex(pipeID))
                    return;
            }

            _eventInfos.Add(new MethodSubscription(method, pipeID));
        }
    }

    public void RemovePipeSubscriptions(int pipeID)
    {
        lock (_syncRoot)
        {
            List<MethodSubscription> evts = new List<MethodSubscription>();

            foreach (var eb in _eventInfos)
            {
                if (eb.ContainsPipeIndex(pipeID))
                    evts.Add(eb);
            }

            foreach (var eb in evts)
                _eventInfos.Remove(eb);
        }
    }

    public void RemoveMethodSubscriptions(MethodInfo method)
    {
        lock (_syncRoot)
        {
            List<MethodSubscription> evts = new List<MethodSubscription>();

            foreach (var eb in _eventInfos)
            {
                if (eb.Method == method)
                    evts.Add(eb);
            }

            foreach (var eb in evts)
                _eventInfos.Remove(eb);
        }
    }

    public MethodSubscription[] GetSubscriptionsForPipe(int addressID)
    {
        lock (_syncRoot)
        {
            List<MethodSubscription> infos = new List<MethodSubscription>();

            foreach (var eb in _eventInfos)
            {
                if (eb.ContainsPipeIndex(addressID))
                    infos.Add(eb);
            }

            // Returns a copy, so the caller can iterate it after the lock is released.
            return infos.ToArray();
        }
    }


}
