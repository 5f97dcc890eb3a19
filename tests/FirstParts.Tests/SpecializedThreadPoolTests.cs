/*
 * Checks that SpecializedThreadPool runs all four queued jobs, weighted 1 MB to 4 MB, while a slow
 * trace listener is attached, and that its queue is empty afterwards.
 */
using System.Diagnostics;
using System.Threading;
using BRASATEC.Shared.SpecializedThreadPool;
using Xunit;

public class SpecializedThreadPoolTests
{
    /// <summary>A trace listener that takes its time, as one writing to a console or a file does.</summary>
    private class SlowListener : TraceListener
    {
        public override void Write(string message) => Thread.Sleep(20);
        public override void WriteLine(string message) => Thread.Sleep(20);
    }

    [Fact]
    public void RunsWeightedJobsWhenMemoryAllows()
    {
        var listener = new SlowListener();
        // Trace.Listeners is global, so the finally block must remove the listener or later tests
        // would also write slowly.
        Trace.Listeners.Add(listener);
        try
        {
            var pool = new SpecializedThreadPool();
            int done = 0;
            for (int i = 0; i < 4; i++)
            {
                pool.QueueWork(1024 * 1024 * (i + 1), () => Interlocked.Increment(ref done));
            }
            // Waits up to ten seconds for all four increments; Interlocked and Volatile keep the
            // counter exact across pool threads.
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref done) == 4, 10000));
            Assert.Equal(0, pool.QueueLength);
            pool.ShutDown();
        }
        finally
        {
            Trace.Listeners.Remove(listener);
        }
    }
}
