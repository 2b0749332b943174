using System;
using System.Threading;
using System.Threading.Tasks;

namespace Autotrack
{
    /// <summary>
    /// Runs work on the CAD (UI) thread: the thread that called Initialize. Work from other
    /// threads goes through that thread's synchronization context; where it has none (a console
    /// host), the work runs on the calling thread, one piece at a time.
    /// </summary>
    public class ThreadManager
    {
        public static ThreadManager Manager { get; private set; }

        private readonly SynchronizationContext context;
        private readonly int uiThreadId;
        private readonly object sync = new object();

        private ThreadManager(SynchronizationContext context)
        {
            this.context = context;
            uiThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public static void Initialize()
        {
            Manager = new ThreadManager(SynchronizationContext.Current);
        }

        public void RunOnUiThread(Action action)
        {
            if (context == null || Thread.CurrentThread.ManagedThreadId == uiThreadId)
            {
                lock (sync)
                    action();
                return;
            }
            Exception error = null;
            context.Send(_ => { try { action(); } catch (Exception e) { error = e; } }, null);
            if (error != null)
                throw error;
        }

        public Task RunOnUiThreadAsync(Action action) => Task.Run(() => RunOnUiThread(action));

        public void Sleep(int milliseconds) => Thread.Sleep(milliseconds);
    }
}
