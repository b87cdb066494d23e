// The add-ins' UI thread, which 002 and 007 import with the add-in views: controls are created and driven on it.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace DORSAZA.AddInViews
{
    public delegate void Worker();

    /// <summary>
    /// One STA thread per AppDomain. DoWork runs the work there and returns when it has run; an exception it
    /// throws is thrown again to the caller. Work given on the dispatcher thread itself runs at once.
    /// </summary>
    public sealed class AppDispatcher
    {
        static readonly Lazy<AppDispatcher> current = new Lazy<AppDispatcher>(() => new AppDispatcher());
        readonly BlockingCollection<Action> jobs = new BlockingCollection<Action>();
        readonly Thread thread;

        AppDispatcher()
        {
            thread = new Thread(() => { foreach (Action job in jobs.GetConsumingEnumerable()) job(); });
            thread.Name = "AppDispatcher";
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static AppDispatcher Current { get { return current.Value; } }

        public void DoWork(Worker work)
        {
            if (Thread.CurrentThread == thread) { work(); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                jobs.Add(() => { try { work(); } catch (Exception e) { error = e; } done.Set(); });
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
