/*
 * Lets code listen to any event found by reflection, whatever its delegate type, and receive it as
 * a plain EventHandler. An EventListener pairs a target object with an EventInfo. Setting Enable
 * to true subscribes a delegate obtained from an adapter, and setting it to false or disposing
 * unsubscribes that same delegate. AdapterFactory emits one EventHandlerAdapter subclass per
 * delegate type. Its Invork method has the delegate's signature and forwards the EventArgs-typed
 * argument to OnEventRaised, which raises EventRaised.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;

namespace FarPoint.Win.Spread
{
    public class EventListener : IDisposable
    {
        public readonly EventInfo EventInfo;

        public readonly object Target;

        /// <summary>
        /// Backing delegate for EventRaised, updated without locks by the add and remove accessors.
        /// </summary>
        private EventHandler eventRaised;

        private bool enabled;

        /// <summary>
        /// Created on first use and kept, so RemoveEventHandler receives the very delegate that was
        /// added. A fresh adapter would be a different target, and the removal would not match.
        /// </summary>
        private Delegate handler;

        public EventListener(object target, EventInfo eventInfo)
        {
            Target = target;
            EventInfo = eventInfo;
        }

        public bool Enable
        {
            get
            {
                return enabled;
            }
            set
            {
                // Only a change of state touches the subscription, so setting true twice
                // subscribes once.
                if (enabled != value)
                {
                    enabled = value;
                    if (value)
                    {
                        EventInfo.AddEventHandler(Target, Handler);
                    }
                    else
                    {
                        EventInfo.RemoveEventHandler(Target, Handler);
                    }
                }
            }
        }

        public event EventHandler EventRaised
        {
            add
            {
                // Reads the current list, combines, and swaps it in only if the field still holds
                // what was read; otherwise it retries with the newer value.
                EventHandler eventHandler = eventRaised;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler eventHandler3 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref eventRaised, eventHandler3, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                // Same compare-and-swap loop as add, using Delegate.Remove.
                EventHandler eventHandler = eventRaised;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler eventHandler3 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(ref eventRaised, eventHandler3, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        private Delegate Handler
        {
            get
            {
                if (handler == null)
                {
                    handler = AdapterFactory.CreateAdapter(this).EventHandler;
                }
                return handler;
            }
        }

        public override string ToString()
        {
            return EventInfo.Name;
        }

        /// <summary>
        /// The sender is this listener rather than the event's source. args is null when the
        /// event's signature had no EventArgs-compatible parameter.
        /// </summary>
        public void OnEventRaised(EventArgs args)
        {
            if (eventRaised != null)
            {
                eventRaised(this, args);
            }
        }

        /// <summary>
        /// Only unsubscribes; a second call finds Enable already false and does nothing.
        /// </summary>
        public void Dispose()
        {
            Enable = false;
        }

        /// <summary>
        /// Base of the emitted adapters; each emitted subclass adds a public instance method named
        /// Invork matching one delegate type.
        /// </summary>
        public abstract class EventHandlerAdapter
        {
            public readonly EventListener EventListener;

            public EventHandlerAdapter(EventListener eventListener)
            {
                if (eventListener == null)
                {
                    throw new ArgumentNullException();
                }
                EventListener = eventListener;
            }

            public Delegate EventHandler
            {
                get
                {
                    // Each read binds a new delegate of the event's handler type to this adapter's
                    // Invork method.
                    return Delegate.CreateDelegate(EventListener.EventInfo.EventHandlerType, this, "Invork");
                }
            }
        }

        internal static class AdapterFactory
        {
            private static readonly ModuleBuilder module;

            private static readonly AdapterTypeCache typeCache;

            /// <summary>
            /// One run-only dynamic assembly and module hold every adapter type emitted in the
            /// process.
            /// </summary>
            static AdapterFactory()
            {
                typeCache = new AdapterTypeCache();
                AssemblyName name = new AssemblyName("DynamicAssembly.dll");
                AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Run);
                module = assemblyBuilder.DefineDynamicModule("DynamicModule");
            }

            public static EventHandlerAdapter CreateAdapter(EventListener listener)
            {
                // Passing the listener selects the emitted constructor that takes an
                // EventListener.
                return Activator.CreateInstance(GetAdapterType(listener.EventInfo.EventHandlerType), listener) as EventHandlerAdapter;
            }

            private static Type GetAdapterType(Type handlerType)
            {
                if (!typeCache.TryGet(handlerType, out Type type))
                {
                    // The type is built outside the cache lock, and the type returned by Add is
                    // the one used, not necessarily the one just built.
                    type = BuildAdapterType(handlerType);
                    type = typeCache.Add(handlerType, type);
                }
                return type;
            }

            /// <summary>
            /// The adapter type built for each delegate type, shared by every thread: when two
            /// threads build one for the same delegate type, the first one kept is used by both.
            /// </summary>
            private sealed class AdapterTypeCache
            {
                private readonly Dictionary<Type, Type> types = new Dictionary<Type, Type>();

                internal bool TryGet(Type handlerType, out Type adapterType)
                {
                    lock (this.types)
                    {
                        return this.types.TryGetValue(handlerType, out adapterType);
                    }
                }

                /// <summary>Keeps the adapter type of the delegate type unless one is kept already; returns the one kept.</summary>
                internal Type Add(Type handlerType, Type adapterType)
                {
                    lock (this.types)
                    {
                        if (this.types.TryGetValue(handlerType, out Type kept))
                            return kept;
                        this.types.Add(handlerType, adapterType);
                        return adapterType;
                    }
                }
            }

            /// <summary>
            /// Emits a subclass of EventHandlerAdapter for the given delegate type and returns the
            /// created type.
            /// </summary>
            private static Type BuildAdapterType(Type handlerType)
            {
                MethodInfo method = handlerType.GetMethod("Invoke");
                ParameterInfo[] parameters = method.GetParameters();
                Type[] array = new Type[parameters.Length];
                // Ends as the index of the last parameter assignable to EventArgs, or -1 if there
                // is none. For EventHandler(object sender, EventArgs e) it is 1.
                int num = -1;
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = parameters[i].ParameterType;
                    if (typeof(EventArgs).IsAssignableFrom(array[i]))
                    {
                        num = i;
                    }
                }
                // The type name is the delegate's full name plus "Adapter".
                TypeBuilder typeBuilder = module.DefineType(handlerType.FullName + "Adapter", TypeAttributes.Public, typeof(EventHandlerAdapter));
                ConstructorBuilder constructorBuilder = typeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard | CallingConventions.HasThis, new Type[1]
                {
                typeof(EventListener)
                });
                ILGenerator ilGenerator = constructorBuilder.GetILGenerator();
                // The constructor body only passes its listener argument on to the base
                // constructor.
                ilGenerator.Emit(OpCodes.Ldarg_0);
                ilGenerator.Emit(OpCodes.Ldarg_1);
                ilGenerator.Emit(OpCodes.Call, typeof(EventHandlerAdapter).GetConstructor(new Type[1]
                {
                typeof(EventListener)
                }));
                ilGenerator.Emit(OpCodes.Ret);
                // Invork takes the delegate's own parameter types and return type, so
                // Delegate.CreateDelegate can bind it to the handler type.
                MethodBuilder methodBuilder = typeBuilder.DefineMethod("Invork", MethodAttributes.Public, method.ReturnType, array);
                ilGenerator = methodBuilder.GetILGenerator();
                ilGenerator.Emit(OpCodes.Ldarg_0);
                // Loads this.EventListener as the instance on which OnEventRaised is called.
                ilGenerator.Emit(OpCodes.Ldfld, typeof(EventHandlerAdapter).GetField("EventListener"));
                if (num == -1)
                {
                    // With no EventArgs parameter, OnEventRaised receives null.
                    ilGenerator.Emit(OpCodes.Ldnull);
                }
                else
                {
                    // Argument 0 of the instance method is the adapter itself, hence the +1. For
                    // EventHandler, num 1 loads argument 2, the EventArgs.
                    ilGenerator.Emit(OpCodes.Ldarg_S, (byte)(num + 1));
                }
                ilGenerator.Emit(OpCodes.Call, typeof(EventListener).GetMethod("OnEventRaised"));
                ilGenerator.Emit(OpCodes.Ret);
                return typeBuilder.CreateType();
            }
        }
    }
}
