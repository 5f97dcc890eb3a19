/*
 * Holds a handler target and the method that Pipe.FireEvent calls on it with sender and args.
 */
using System.Reflection;

class HandlerInvocation
{
    object _sender;

    MethodInfo _method;

    public HandlerInvocation(object sender, MethodInfo method)
    {
        _sender = sender;
        _method = method;
    }

    public object Target { get { return _sender; } }

    public MethodInfo Method { get { return _method; } }
}
