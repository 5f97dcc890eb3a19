/*
 * Routes calls by string address through a static publish/subscribe broker. Subscribe resolves
 * subscriber methods by reflection, either by name and parameter types or through
 * SubscriberAttribute addresses. It then gets or creates the Pipe for each address and records the
 * method against that pipe's ID in a weakly held SubscriberReference in the shared registry.
 * Invoke looks the address up in Pipes, and FireEvent calls every live subscriber's matching
 * methods with (sender, args), so a handler must accept those two arguments. A subscriber passed
 * as a Type binds static methods; any other object binds instance methods.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace FarPoint.Win.EventBroker
{
    /// <summary>
    /// 消息管理器
    /// </summary>
    public class EventManager
    {
        /// <summary>
        /// Shared by all callers; the pipe IDs handed out here are what subscriptions store.
        /// </summary>
        static Pipes _pipes = new Pipes();

        static Subscribers _subscribers = new Subscribers();

        /// <summary>
        /// 消息项集合
        /// </summary>
        public static Pipes Pipes { get { return _pipes; } }

        internal static Subscribers SubscriberRegistry { get { return _subscribers; } }

        /// <summary>
        /// 触发指定 <paramref name="address"/> 上的消息。
        /// </summary>
        /// <param name="address">消息地址</param>
        /// <param name="sender">触发者</param>
        /// <param name="args">要携带的参数</param>
        public static void Invoke(string address, object sender, object args)
        {
            // Find never creates a pipe, so invoking an address that nobody subscribed to, or
            // whose pipe was removed, does nothing.
            Pipe pipe = _pipes.Find(address);

            if (pipe == null) return;

            pipe.FireEvent(sender, args);
        }

        public static void Publish(object publisher)
        {
        }

        /// <summary>
        /// 订阅指定名称的,指定参数的事件
        /// </summary>
        public static void Subscribe(string address, object subscriber, string methodName, params Type[] argsTypes)
        {
            // A Type subscriber selects static methods and is itself stored weakly as the target;
            // any other object selects instance methods. Both public and non-public methods are
            // searched.
            Type subscriberType = null;

            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic;

            if (subscriber is Type)
            {
                subscriberType = (Type)subscriber;
                bindingFlags |= BindingFlags.Static;
            }
            else
            {
                subscriberType = subscriber.GetType();
                bindingFlags |= BindingFlags.Instance;
            }

            // With no argsTypes, the lookup matches only a parameterless method.
            Type[] args = new Type[0];

            if (argsTypes != null && argsTypes.Length != 0)
                args = argsTypes;

            // GetMethod needs an exact parameter-type match; if none is found, the call does
            // nothing.
            MethodInfo mi = subscriberType.GetMethod(methodName, bindingFlags, null, args, null);

            if (mi != null)
            {
                // Get creates the pipe if needed, so the subscription has an ID before anyone
                // fires it. Subscribing the same method to the same address again is ignored by
                // AddSubscription.
                Pipe p = _pipes.Get(address);
                SubscriberReference subScriber = SubscriberRegistry.GetOrCreateReference(subscriber);
                subScriber.AddSubscription(mi, p.Index);
            }
        }

        /// <summary>
        /// 订阅对象包涵的所有方法
        /// </summary>
        /// <param name="subscriber">订阅者</param>
        public static void Subscribe(object subscriber)
        {
            Type subscriberType = null;

            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic;

            if (subscriber is Type)
            {
                subscriberType = (Type)subscriber;
                bindingFlags |= BindingFlags.Static;
            }
            else
            {
                subscriberType = subscriber.GetType();
                bindingFlags |= BindingFlags.Instance;
            }

            // Every method carrying SubscriberAttribute is registered once per attribute, so a
            // method with several attributes listens on several addresses; inherited attributes
            // count because GetCustomAttributes is called with inherit true.
            MethodInfo[] mis = subscriberType.GetMethods(bindingFlags);

            foreach (MethodInfo mi in mis)
            {
                SubscriberAttribute[] subscriberAttributes = (SubscriberAttribute[])mi.GetCustomAttributes(typeof(SubscriberAttribute), true);

                foreach (SubscriberAttribute sa in subscriberAttributes)
                {
                    string address = sa.Address;
                    Pipe p = _pipes.Get(sa.Address);

                    SubscriberReference subScriber = SubscriberRegistry.GetOrCreateReference(subscriber);

                    subScriber.AddSubscription(mi, p.Index);
                }
            }
        }

        /// <summary>
        /// 订阅对象的指定名称的事件
        /// </summary>
        public static void Subscribe(object subscriber, string methodName)
        {
            Type subscriberType = null;

            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic;

            if (subscriber is Type)
            {
                subscriberType = (Type)subscriber;
                bindingFlags |= BindingFlags.Static;
            }
            else
            {
                subscriberType = subscriber.GetType();
                bindingFlags |= BindingFlags.Instance;
            }

            // Only overloads named methodName that carry SubscriberAttribute are registered, each
            // on the address its attribute gives.
            MethodInfo[] mis = (MethodInfo[])subscriberType.GetMember(methodName, MemberTypes.Method, bindingFlags);

            foreach (MethodInfo mi in mis)
            {
                SubscriberAttribute[] subscriberAttributes = (SubscriberAttribute[])mi.GetCustomAttributes(typeof(SubscriberAttribute), true);

                foreach (SubscriberAttribute sa in subscriberAttributes)
                {
                    string address = sa.Address;
                    Pipe p = _pipes.Get(sa.Address);

                    SubscriberReference subScriber = SubscriberRegistry.GetOrCreateReference(subscriber);

                    subScriber.AddSubscription(mi, p.Index);
                }
            }
        }

        /// <summary>
        /// 取消订阅 <paramref name="subscriber"/> 的所有订阅。
        /// </summary>
        public static void UnSubscribe(object subscriber)
        {
            // Removes the registry entry whose target is this object, dropping all of its
            // subscriptions at once.
            _subscribers.RemoveReference(subscriber);
        }
    }

    /// <summary>
    /// 消息管道集合
    /// </summary>
    public class Pipes : IEnumerable<Pipe>
    {
        /// <summary>
        /// Guards Get, Remove and RemoveAll; Find and enumeration take no lock.
        /// </summary>
        object _syncRoot = new object();

        List<Pipe> _pipes = new List<Pipe>();

        /// <summary>
        /// An address's ID is its position in this list; entries are never removed one by one, so
        /// an ID stays tied to its address until RemoveAll.
        /// </summary>
        List<string> _addressToID = new List<string>();

        public Pipes()
        {
        }

        internal string GetAddress(int pipeID)
        {
            if (0 <= pipeID && pipeID < _addressToID.Count)
                return _addressToID[pipeID];

            return null;
        }

        /// <summary>
        /// 获取指定地址上的消息项，如果该地址上不存在消息项则创建消息项并返回。
        /// </summary>
        public Pipe Get(string address)
        {
            lock (_syncRoot)
            {
                Pipe pipe = null;

                // Linear, case-sensitive search. A new address is appended and takes the next ID,
                // so the third distinct address gets ID 2.
                int pipeID = _addressToID.IndexOf(address);

                if (pipeID == -1)
                {
                    _addressToID.Add(address);
                    pipeID = _addressToID.Count - 1;
                }
                else
                {
                    // A known address may have no pipe after Remove. A fresh Pipe is then made
                    // with the same ID, so existing subscriptions for that address apply to it
                    // again.
                    pipe = GetPipe(pipeID);
                }

                if (pipe == null)
                {
                    pipe = new Pipe(this, pipeID);
                    _pipes.Add(pipe);
                }

                return pipe;
            }
        }

        /// <summary>
        /// 获取指定地址上的消息项，如果该消息项不存在则null
        /// </summary>
        public Pipe Find(string address)
        {
            int pipeID = _addressToID.IndexOf(address);

            if (pipeID == -1) return null;

            return GetPipe(pipeID);
        }

        /// <summary>
        /// Pipes are found by scanning for a matching ID, because _pipes order stops following IDs
        /// once a pipe is removed and recreated.
        /// </summary>
        Pipe GetPipe(int pipeID)
        {
            foreach (Pipe p in this)
            {
                if (pipeID == p.Index)
                    return p;
            }

            return null;
        }

        /// <summary>
        /// 移除指定地址的消息项
        /// </summary>
        public void Remove(string address)
        {
            lock (_syncRoot)
            {
                // Drops only the Pipe object; the address keeps its ID, so Find returns null until
                // Get recreates the pipe.
                Pipe p = Find(address);

                if (p != null)
                    _pipes.Remove(p);
            }
        }

        /// <summary>
        /// 移除所有消息项
        /// </summary>
        public void RemoveAll()
        {
            lock (_syncRoot)
            {
                // Clearing the address list restarts ID numbering at 0 for the next new address.
                _pipes.Clear();
                _addressToID.Clear();
            }
        }

        #region IEnumerable<Pipe> Members

        public IEnumerator<Pipe> GetEnumerator()
        {
            return _pipes.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _pipes.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// 消息管道，可以用来触发消息。
    /// </summary>
    public class Pipe
    {
        Pipes _pipes;

        int _pipeID;

        internal Pipe(Pipes owner, int pipeID)
        {
            _pipes = owner;
            _pipeID = pipeID;
        }

        /// <summary>
        /// 消息项的地址
        /// </summary>
        public string Address { get { return _pipes.GetAddress(_pipeID); } }

        /// <summary>
        /// The ID that subscriptions are stored under; Address maps it back through the owning
        /// Pipes.
        /// </summary>
        internal int Index { get { return _pipeID; } }

        static List<PublishedEventInfo> _recycles = new List<PublishedEventInfo>();

        /// <summary>
        /// 触发消息
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="args">参数</param>
        public void FireEvent(object sender, object args)
        {
            // Every handler gets the same two-element argument array, sender first, then args.
            object[] newArgs = new object[2] { sender, args };

            Queue<HandlerInvocation> queue = new Queue<HandlerInvocation>();

            CircleEventArgs circleEvent = args as CircleEventArgs;

            // Dead weak references are dropped before handlers are collected.
            EventManager.SubscriberRegistry.PurgeDeadReferences();

            // Handlers are collected first and invoked afterwards, so subscriptions added or
            // removed by a handler do not change this round. Each queued item holds a strong
            // reference to its target.
            foreach (SubscriberReference subscriber in EventManager.SubscriberRegistry)
            {
                MethodSubscription[] events = subscriber.GetSubscriptionsForPipe(_pipeID);

                foreach (MethodSubscription info in events)
                {
                    if (subscriber.IsAlive && subscriber.Target != null)
                        queue.Enqueue(new HandlerInvocation(subscriber.Target, info.Method));
                }
            }

            // When args is a CircleEventArgs, its flag is cleared before each call, and a handler
            // that calls Push goes back to the end of the queue. Example: with queue A, B, C, if A
            // pushes, the order becomes B, C, A, and A runs again after C. The loop ends only when
            // no handler pushes.
            while (queue.Count > 0)
            {
                if (circleEvent != null)
                    circleEvent.Reset();

                HandlerInvocation sa = queue.Dequeue();

                // An exception from a handler comes out wrapped in TargetInvocationException and
                // stops the remaining handlers.
                sa.Method.Invoke(sa.Target, newArgs);

                if (circleEvent != null && circleEvent.IsPushed)
                    queue.Enqueue(sa);
            }
        }

        public void PublishEvent(object publisher, EventInfo eventInfo)
        {
        }
    }
}
