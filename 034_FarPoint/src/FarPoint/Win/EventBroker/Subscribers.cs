/*
 * Keeps the registry of weakly referenced subscribers used by EventManager, with at most one live
 * entry per object because GetOrCreateReference looks before adding. Entries for collected objects
 * are purged before each FireEvent. Enumeration works on an array snapshot and yields only live
 * entries, so the registry can change while a pipe is firing.
 */
using System.Collections.Generic;

namespace FarPoint.Win.EventBroker
{
    /// <summary>
    /// SubscriberReference集合
    /// </summary>
    public class Subscribers : System.Collections.IEnumerable
    {
        object _syncRoot = new object();

        List<SubscriberReference> _subscribers = new List<SubscriberReference>();

        /// <summary>
        /// Collects dead entries first and removes them afterwards, because a List cannot be
        /// changed while it is being enumerated.
        /// </summary>
        internal void PurgeDeadReferences()
        {
            lock (_syncRoot)
            {
                List<SubscriberReference> deadList = new List<SubscriberReference>();

                foreach (SubscriberReference subscriber in _subscribers)
                {
                    if (!subscriber.IsAlive || subscriber.Target == null)
                        deadList.Add(subscriber);
                }

                foreach (SubscriberReference subscriber in deadList)
                    _subscribers.Remove(subscriber);
                deadList = null;
            }
        }

        internal SubscriberReference GetOrCreateReference(object obj)
        {
            SubscriberReference subscriber = GetSubscriberRaw(obj);

            if (subscriber == null)
            {
                subscriber = new SubscriberReference(obj);

                lock (_syncRoot)
                {
                    _subscribers.Add(subscriber);
                }
            }

            return subscriber;
        }

        SubscriberReference GetSubscriberRaw(object obj)
        {
            lock (_syncRoot)
            {
                foreach (SubscriberReference subscriber in _subscribers)
                {
                    // Matches by reference identity, not by Equals.
                    if (subscriber.IsAlive && subscriber.Target == obj)
                        return subscriber;
                }
            }

            return null;
        }

        internal void RemoveReference(object obj)
        {
            lock (_syncRoot)
            {
                // Scans from the end and stops at the first match, so at most one entry is removed
                // per call.
                for (int i = _subscribers.Count - 1; i >= 0; i--)
                {
                    SubscriberReference wsn = _subscribers[i];

                    if (wsn.Target == obj)
                    {
                        _subscribers.Remove(wsn);
                        return;
                    }
                }
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            SubscriberReference[] subscribers = this._subscribers.ToArray();

            for (int i = 0; i < subscribers.Length; i++)
            {
                SubscriberReference subscriber = subscribers[i];

                if (subscriber.IsAlive)
                    yield return subscriber;
            }
        }
    }
}
