/*
 * Runs queued actions on a small, self-sizing set of worker threads and holds each item back until
 * free virtual memory exceeds its estimate. QueueWork enqueues under _queueLock, then wakes the
 * first idle worker, or starts a new one if none is idle and fewer than ProcessorCount exist.
 * Workers drain the shared queue, then mark themselves idle and wait up to a second for a wake-up.
 * A management thread retires workers idle longer than five seconds. ShutDown stops that thread
 * before joining every worker and emptying the queue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace BRASATEC.Shared.SpecializedThreadPool
{
    public class SpecializedThreadPool : IDisposable
    {
        /// <summary>
        /// One queued job: MemoryEstimate is in bytes because workers compare it with
        /// MemoryInfo.AvailableVirtualMemory, and Action runs on whichever worker dequeues it.
        /// </summary>
        internal class WorkItem
        {
            public long MemoryEstimate { get; set; }
            public Action Action { get; set; }
        }

        private class WorkThread : IDisposable
        {
            /// <summary>
            /// WakeUp sets this to true before the worker has taken anything, so QueueWork does not
            /// pick the same thread twice. It goes back to false at the idle wait or on shutdown.
            /// </summary>
            public bool Busy { get; private set; }
            /// <summary>
            /// This is updated at creation and when each item starts, not when it ends, so idle
            /// time is measured from the start of the last item.
            /// </summary>
            public DateTime LastOperation { get; private set; }

            private bool _keepRunning = true;

            private Thread _thread;
            private readonly SpecializedThreadPool _pool;
            private readonly AutoResetEvent _wakeUp = new AutoResetEvent(false);

            public WorkThread(SpecializedThreadPool pool)
            {
                this.Busy = false;
                this.LastOperation = DateTime.Now;
                _pool = pool;

                _thread = new Thread(Worker);
                // The worker starts at once, and because QueueWork enqueues before creating it,
                // the first drain pass finds the new item.
                _thread.Start();

                Trace.WriteLine("Thread created");
            }

            public void WakeUp()
            {
                // Ends only the idle wait. Set while the worker runs, it ends its next idle wait at
                // once, so the queue is checked again.
                _wakeUp.Set();

                this.Busy = true;
            }

            public void ShutDown()
            {
                if (_thread != null)
                {
                    this.Busy = false;
                    _keepRunning = false;

                    // A worker blocked in its sleep, its wait or a blocking call inside an action
                    // gets a ThreadInterruptedException there. Worker's catch blocks log it, and
                    // the loop then sees _keepRunning false and exits.
                    if (_thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                    {
                        this._thread.Interrupt();
                    }

                    // Join waits for any running action to return, so shutdown takes as long as
                    // the item in progress.
                    this._thread.Join();
                    this._thread = null;

                    Trace.WriteLine("Thread shut down");
                }
            }

            private void Worker()
            {
                while (_keepRunning)
                {
                    try
                    {
                        while (_pool.QueueLength > 0)
                        {
                            // This is the memory gate: while the head item's estimate exceeds free
                            // virtual memory, the worker polls once a second, so a 2 GB estimate
                            // with 1.5 GB free waits. Every worker blocks on the same head item,
                            // so smaller items behind it wait too.
                            while (_keepRunning && _pool.PeekMemoryEstimate > MemoryInfo.AvailableVirtualMemory)
                            {
                                System.Threading.Thread.Sleep(1000);
                            }

                            // Another worker may have taken the last item during the sleep, or
                            // shutdown may have been requested.
                            if (!_keepRunning || _pool.QueueLength == 0)
                            {
                                break;
                            }

                            WorkItem workItem = null;
                            lock (_pool._queueLock)
                            {
                                // Dequeue throws InvalidOperationException on an empty queue, and
                                // the outer catch logs it before the worker falls through to its
                                // idle wait.
                                workItem = _pool.Queue.Dequeue();
                            }

                            if (workItem != null)
                            {
                                Trace.WriteLine($"Work started on object {workItem.ToString()}");
                                this.LastOperation = DateTime.Now;
                                this.Busy = true;
                                // An exception from the action, including a null action, ends this
                                // drain pass through the catch below. The remaining items are
                                // picked up after the wait of up to one second.
                                workItem.Action.Invoke();
                                Trace.WriteLine($"Work ended on object {workItem.ToString()}");
                            }
                            else
                            {
                                Trace.WriteLine($"WorkItem was null!");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                    }

                    try
                    {
                        // The worker is marked idle before waiting, so QueueWork can wake it and
                        // the management thread can count its idle time.
                        this.Busy = false;
                        // WakeUp ends this wait early and the loop rechecks the queue at once.
                        _wakeUp.WaitOne(1000);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                    }
                }
            }

            public void Dispose()
            {
                ShutDown();
            }
        }

        #region Properties
        public int QueueLength => this.Queue.Count();
        internal Queue<WorkItem> Queue { get; } = new Queue<WorkItem>();

        public int ThreadCount => this._threads.Count;

        /// <summary>
        /// An empty queue gives 0, which always passes the workers' memory gate.
        /// </summary>
        public long PeekMemoryEstimate
        {
            get
            {
                if (Queue.Count == 0)
                {
                    return 0;
                }

                return Queue.Peek().MemoryEstimate;
            }
        }
        #endregion

        #region Members
        private readonly List<WorkThread> _threads = new List<WorkThread>();
        private Thread _threadManagement;

        private bool _keepManagementThreadRunning = true;

        // Maximum number of seconds a thread that has been idle for is to continue to
        // keep around before unceremoniously shutting it down
        private readonly int _idleTimeThreshold = 5;
        /// <summary>
        /// QueueWork adds workers only below this count, so an 8-processor machine has at most 8.
        /// </summary>
        private readonly int _maxThreads = Environment.ProcessorCount;

        private readonly object _queueLock = new object();
        private readonly object _threadsLock = new object();
        #endregion

        #region Public Methods
        public SpecializedThreadPool()
        {
            _threadManagement = new Thread(ManagementWorker);
            _threadManagement.Start();
        }

        ~SpecializedThreadPool()
        {
            this.Dispose();
        }

        /// <summary>
        /// The item is enqueued first so a woken or new worker sees it. With 3 busy workers and a
        /// cap of 8, a fourth is started; with 8 busy workers, the item waits until one loops back
        /// to the queue.
        /// </summary>
        public void QueueWork(long lMemoryEstimate, Action action)
        {
            var workItem = new WorkItem()
            {
                MemoryEstimate = lMemoryEstimate,
                Action = action
            };

            lock (_queueLock)
            {
                this.Queue.Enqueue(workItem);
            }

            var bQueued = false;
            lock (_threadsLock)
            foreach (var thread in _threads)
            {
                if (thread.Busy == false)
                {
                    thread.WakeUp();
                    bQueued = true;
                    break;
                }
            }

            if (bQueued == false)
            {
                // If we do not already have a maximally sized thread pool then
                // let's increase by one more
                if (_threads.Count < _maxThreads)
                {
                    var thread = new WorkThread(this);

                    lock (_threadsLock)
                    {
                        _threads.Add(thread);
                    }
                }
            }
        }

        public void ShutDown()
        {
            // The management thread is stopped and joined first, so it no longer removes entries
            // while the worker list is walked below.
            _keepManagementThreadRunning = false;
            if (_threadManagement != null)
            {
                if (_threadManagement.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                {
                    _threadManagement.Interrupt();
                }

                _threadManagement.Join();
            }

            _threadManagement = null;

            foreach (var thread in _threads)
            {
                thread.ShutDown();
            }

            _threads.Clear();
            // Items not yet started are discarded rather than run.
            this.Queue.Clear();
        }
        #endregion

        /// <summary>
        /// Each pass stops at most one idle thread and then sleeps a second, so four threads past
        /// the threshold are retired over about four passes.
        /// </summary>
        private void ManagementWorker()
        {
            while (_keepManagementThreadRunning)
            {
                try
                {
                    lock (_threadsLock)
                    foreach (var thread in _threads)
                    {
                        if (thread.Busy == false)
                        {
                            // If a thread has been idle too long then let's shut it down.
                            // The cost of running a thread keeps us from keeping around too 
                            // many threads for too long.
                            var idleTime = DateTime.Now.Subtract(thread.LastOperation);
                            if (idleTime.TotalSeconds > _idleTimeThreshold)
                            {
                                thread.ShutDown();

                                // Changing the list invalidates the foreach enumerator, hence the
                                // break. The ShutDown above runs under _threadsLock, so QueueWork
                                // waits until that worker has exited.
                                _threads.Remove(thread);

                                break;
                            }
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    System.Threading.Thread.Sleep(1000);
                }
                catch
                {
                }
            }
        }

        #region IDisposable
        public void Dispose()
        {
            // The count is logged before ShutDown clears the queue.
            Trace.WriteLine($"{Queue.Count} queue items remaining");
            this.ShutDown();
        }
        #endregion
    }
}
