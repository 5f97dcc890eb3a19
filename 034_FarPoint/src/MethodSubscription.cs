/*
 * Records one reflected handler method and the pipe IDs it listens on. The constructor adds the
 * first ID, and AddPipeIndex ignores IDs already present. SubscriberReference filters
 * subscriptions by pipe through ContainsPipeIndex.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

class MethodSubscription
{
    MethodInfo _method;

    List<int> _pipeIDs = new List<int>();

    public MethodSubscription(MethodInfo mi, int addressID)
    {
        _method = mi;
        _pipeIDs.Add(addressID);
    }

    public void AddPipeIndex(int pipeID)
    {
        if (!_pipeIDs.Contains(pipeID))
            _pipeIDs.Add(pipeID);
    }

    public void RemovePipeIndex(int pipeID)
    {
        _pipeIDs.Remove(pipeID);
    }

    public bool ContainsPipeIndex(int pipeID)
    {
        return _pipeIDs.Contains(pipeID);
    }

    public void ClearPipeIndexes()
    {
        _pipeIDs.Clear();
    }

    public MethodInfo Method { get { return _method; } }
}
