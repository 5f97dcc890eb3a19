using System.Threading;
using BRASATEC.Shared.SpecializedThreadPool;
using Xunit;

public class SpecializedThreadPoolTests
{
    [Fact]
    public void RunsWeightedJobsWhenMemoryAllows()
    {
        var pool = new SpecializedThreadPool();
        int done = 0;
        for (int i = 0; i < 4; i++)
        {
            pool.QueueWork(1024 * 1024 * (i + 1), () => Interlocked.Increment(ref done));
        }
        Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref done) == 4, 30000));
        Assert.Equal(0, pool.QueueLength);
        pool.ShutDown();
    }
}
