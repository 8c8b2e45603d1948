using System;
using System.Collections.Generic;


/// <summary>
/// Queues actions from any thread so they can run later on the thread that calls RunPending.
/// </summary>
public class Dispatcher : IDispatcher
{
    private readonly object stateLock = new object();
    private readonly List<Action> pending = new List<Action>();

    public void Invoke(Action fn)
    {
        lock (stateLock)
        {
            this.pending.Add(fn);
        }
    }

    public void RunPending()
    {
        lock (stateLock)
        {
            // The batch is taken out first, so an action that calls Invoke on this thread queues
            // for the next call.
            Action[] batch = this.pending.ToArray();
            this.pending.Clear();
            foreach (Action fn in batch)
            {
                // These run while the lock is held, so an action that calls Invoke on another
                // thread waits until the whole batch ends.
                fn();
            }
        }
    }
}
