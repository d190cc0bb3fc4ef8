// The phone's host program: the single UI thread and its SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Solmeza.Host
{
    // A queue pumped by one thread. Tracks async-void operations so the host can wait until the app is idle.
    // Also counts the app's HTTP requests in flight (through HttpClient's diagnostic events), so "idle" waits for the network too.
    public sealed class UiThread : SynchronizationContext, IDisposable, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        readonly object gate = new object();
        readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();
        readonly Thread thread;
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly Action<string> report;
        readonly IDisposable httpSubscription;
        int outstanding;
        int requestsInFlight;
        bool running;
        bool stopped;
        long lastActivity;

        public UiThread(Action<string> report)
        {
            this.report = report;
            thread = new Thread(Pump) { IsBackground = true, Name = "UI" };
            thread.Start();
            httpSubscription = DiagnosticListener.AllListeners.Subscribe(this);
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this);
            }
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref requestsInFlight);
            }
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref requestsInFlight);
            }
            Touch();
        }

        void IObserver<DiagnosticListener>.OnCompleted()
        {
        }

        void IObserver<DiagnosticListener>.OnError(Exception error)
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnCompleted()
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnError(Exception error)
        {
        }

        public bool IsUiThread
        {
            get { return Thread.CurrentThread == thread; }
        }

        /// <summary>
        /// Returns this same instance, whereas the base SynchronizationContext returns a new plain
        /// context, so every copy posts to this one queue and thread.
        /// </summary>
        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        /// <summary>
        /// The base class hands the callback to the thread pool; here it joins the single queue
        /// that Pump runs in order.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                lastActivity = clock.ElapsedMilliseconds;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// The base class runs the callback at once on the calling thread; here it runs on the UI
        /// thread and the caller blocks until it finishes, except on the UI thread itself, where it
        /// runs inline.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread)
            {
                d(state);
                return;
            }
            Invoke(() =>
            {
                d(state);
                return true;
            });
        }

        /// <summary>
        /// The base methods do nothing; these count async-void operations so that WaitIdle can wait
        /// for them.
        /// </summary>
        public override void OperationStarted()
        {
            Interlocked.Increment(ref outstanding);
            Touch();
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref outstanding);
            Touch();
        }

        void Touch()
        {
            lock (gate)
            {
                lastActivity = clock.ElapsedMilliseconds;
            }
        }

        // Runs work on the UI thread and returns its result (exceptions are rethrown to the caller).
        public T Invoke<T>(Func<T> work)
        {
            if (IsUiThread)
            {
                return work();
            }
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(state =>
            {
                try
                {
                    done.SetResult(work());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        // Waits until nothing is queued or running, no async operation is outstanding (unless blocked on the user), and ~200 ms were quiet.
        public bool WaitIdle(Func<bool> blockedOnUser, TimeSpan timeout)
        {
            var deadline = clock.ElapsedMilliseconds + (long)timeout.TotalMilliseconds;
            while (clock.ElapsedMilliseconds < deadline)
            {
                bool idle;
                lock (gate)
                {
                    idle = queue.Count == 0 && !running && clock.ElapsedMilliseconds - lastActivity >= 200;
                }
                if (idle && Volatile.Read(ref requestsInFlight) <= 0 && (Volatile.Read(ref outstanding) <= 0 || blockedOnUser()))
                {
                    return true;
                }
                Thread.Sleep(20);
            }
            return false;
        }

        void Pump()
        {
            SetSynchronizationContext(this);
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
            while (true)
            {
                KeyValuePair<SendOrPostCallback, object> item;
                lock (gate)
                {
                    while (queue.Count == 0 && !stopped)
                    {
                        Monitor.Wait(gate);
                    }
                    if (stopped)
                    {
                        return;
                    }
                    item = queue.Dequeue();
                    running = true;
                }
                try
                {
                    item.Key(item.Value);
                }
                catch (Exception e)
                {
                    report("EXCEPTION (UI thread): " + e);
                }
                finally
                {
                    lock (gate)
                    {
                        running = false;
                        lastActivity = clock.ElapsedMilliseconds;
                    }
                }
            }
        }

        public void Dispose()
        {
            httpSubscription.Dispose();
            lock (gate)
            {
                stopped = true;
                Monitor.PulseAll(gate);
            }
        }
    }
}
