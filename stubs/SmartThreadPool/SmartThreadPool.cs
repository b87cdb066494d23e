// Working replacement for SmartThreadPool (Amib.Threading), which no registry serves: the members 002 and 003 call.
// A pool or work items group runs at most Concurrency items at once, in the order queued, each on a thread of its own;
// a group's items also count against its pool's limit. Cancel(true) aborts an item that is running.
using System;
using System.Collections.Generic;
using System.Threading;
using Amib.Threading.Internal;

namespace Amib.Threading
{
    public delegate object WorkItemCallback(object state);

    public class STPStartInfo
    {
        public int MaxWorkerThreads { get; set; } = 25;
        public int MinWorkerThreads { get; set; }
        public bool StartSuspended { get; set; }
    }

    public class WIGStartInfo
    {
        public bool StartSuspended { get; set; }
    }

    public interface IWorkItemResult
    {
        bool IsCompleted { get; }
        bool IsCanceled { get; }
        Exception Exception { get; }
        bool Cancel(bool abortExecution);
    }

    public interface IWorkItemsGroup
    {
        int Concurrency { get; set; }
        bool IsIdle { get; }
        void Start();
        IWorkItemResult QueueWorkItem(WorkItemCallback callback);
        IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state);
        IWorkItemResult QueueWorkItem<T>(Action<T> action, T arg);
    }

    public class SmartThreadPool : WorkItemsGroup
    {
        public SmartThreadPool() : this(new STPStartInfo()) { }

        public SmartThreadPool(STPStartInfo info) : base(null, info.MaxWorkerThreads, info.StartSuspended) { }

        public IWorkItemsGroup CreateWorkItemsGroup(int concurrency, WIGStartInfo info)
        {
            return new WorkItemsGroup(this, concurrency, info.StartSuspended);
        }
    }
}

namespace Amib.Threading.Internal
{
    public class WorkItemsGroup : IWorkItemsGroup
    {
        readonly WorkItemsGroup pool;
        readonly Queue<WorkItem> queue = new Queue<WorkItem>();
        int running;
        bool started;

        internal WorkItemsGroup(WorkItemsGroup pool, int concurrency, bool startSuspended)
        {
            this.pool = pool;
            Concurrency = concurrency;
            started = !startSuspended;
        }

        public int Concurrency { get; set; }

        public bool IsIdle { get { lock (queue) return running == 0 && queue.Count == 0; } }

        public void Start()
        {
            lock (queue) started = true;
            Pump();
        }

        public IWorkItemResult QueueWorkItem(WorkItemCallback callback) { return QueueWorkItem(callback, null); }

        public IWorkItemResult QueueWorkItem<T>(Action<T> action, T arg) { return QueueWorkItem(s => { action((T)s); return null; }, arg); }

        public IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state)
        {
            var item = new WorkItem(callback, state);
            lock (queue) queue.Enqueue(item);
            Pump();
            return item;
        }

        void Pump()
        {
            while (true)
            {
                WorkItem item;
                lock (queue)
                {
                    if (!started || running >= Concurrency || queue.Count == 0) return;
                    item = queue.Dequeue();
                    running++;
                }
                WorkItemCallback run = s =>
                {
                    try { item.Execute(); }
                    finally { lock (queue) running--; Pump(); }
                    return null;
                };
                if (pool != null) pool.QueueWorkItem(run);
                else new Thread(() => run(null)) { IsBackground = true }.Start();
            }
        }
    }

    public class WorkItem : IWorkItemResult
    {
        readonly WorkItemCallback callback;
        readonly object state;
        Thread thread;

        internal WorkItem(WorkItemCallback callback, object state)
        {
            this.callback = callback;
            this.state = state;
        }

        public bool IsCompleted { get; private set; }
        public bool IsCanceled { get; private set; }
        public Exception Exception { get; private set; }
        public object Result { get; private set; }

        internal void Execute()
        {
            lock (this)
            {
                if (IsCanceled) return;
                thread = Thread.CurrentThread;
            }
            try { Result = callback(state); }
            catch (Exception e) { Exception = e; }
            finally
            {
                lock (this) { thread = null; IsCompleted = true; }
            }
        }

        public bool Cancel(bool abortExecution)
        {
            Thread running;
            lock (this)
            {
                if (IsCompleted || IsCanceled) return false;
                if (thread != null && !abortExecution) return false;
                IsCanceled = true;
                running = thread;
            }
            if (running != null) running.Abort();
            return true;
        }
    }
}
