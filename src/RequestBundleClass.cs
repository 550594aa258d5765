using System.Collections.Generic;
using TordeLix;

/// <summary>
/// A group of requests. Put sends a request and counts it. ChildRBC is a bundle of its own whose
/// requests wait until every request of this bundle has answered; then it sends them, and later
/// ones at once.
/// </summary>
public class RequestBundleClass
{
    private readonly List<System.Action> waiting = new List<System.Action>();
    private RequestBundleClass child;
    private bool released;
    private int pending;

    public RequestBundleClass()
    {
        released = true;
    }

    private RequestBundleClass(bool released)
    {
        this.released = released;
    }

    public int Count { get; private set; }

    public RequestBundleClass ChildRBC
    {
        get
        {
            if (child == null)
                child = new RequestBundleClass(false);
            return child;
        }
    }

    public void Put<T>(RequestClass<T> request)
    {
        if (request == null)
            return;
        Count++;
        pending++;
        System.Action send = () => request.Send(Answered);
        if (released)
            send();
        else
            waiting.Add(send);
    }

    public void PutIntoChild<T>(RequestClass<T> request)
    {
        ChildRBC.Put(request);
    }

    private void Answered()
    {
        pending--;
        if (pending == 0 && child != null)
            child.Release();
    }

    private void Release()
    {
        if (released)
            return;
        released = true;
        var sends = waiting.ToArray();
        waiting.Clear();
        foreach (var send in sends)
            send();
    }
}
