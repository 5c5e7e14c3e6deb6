/*
 * Keeps a single process-wide registry that pairs each durable queue with the caretaker that
 * stores its snapshots, and moves those snapshots between memory and storage. RegisterCaretaker
 * adds pairs to a concurrent bag. RestoreQueues reads saved state back into queues that have not
 * yet been restored. Start creates a periodic thread-pool timer that calls PersistQueues on every
 * tick, and Stop cancels that timer. IsRunning and IsPersisting are each guarded by their own
 * reader-writer lock, and IsPersisting keeps a slow save from overlapping with the next tick.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using Windows.System.Threading;

namespace WelneVio.Internals.Queuing.Durability
{
    internal class PersistenceManager 
    {
        public static PersistenceManager Instance
        {
            get { return _instance; }
        }

        public int Count
        {
            get { return Caretakers.Count; }
        }

        public void Reset()
        {
            // Replaces the bag rather than emptying it, so a loop already enumerating the old bag
            // finishes on the old pairs.
            Caretakers = new ConcurrentBag<Tuple<IDurableCollection<OutboundMessage>, Caretaker<OutboundMessage>>>();
        }

        public bool IsRunning
        {
            get
            {
                try
                {
                    // Entered inside the try, so if entering throws, the finally still runs
                    // ExitReadLock.
                    _isRunningLock.EnterReadLock();
                    return _isRunning;
                }
                finally
                {
                    _isRunningLock.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    _isRunningLock.EnterWriteLock();
                    _isRunning = value;
                }
                finally 
                {
                    _isRunningLock.ExitWriteLock();
                }
            }
        }

        public bool IsPersisting
        {
            get
            {
                try
                {
                    _isPersistingLock.EnterReadLock();
                    return _isPersisting;
                }
                finally
                {
                    _isPersistingLock.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    _isPersistingLock.EnterWriteLock();
                    _isPersisting = value;
                }
                finally
                {
                    _isPersistingLock.ExitWriteLock();
                }
            }
        }

        
        internal ConcurrentBag<Tuple<IDurableCollection<OutboundMessage>, Caretaker<OutboundMessage>>> Caretakers
        {
            get { return _caretakers; }
            private set { _caretakers = value; }
        }

        public void RegisterCaretaker(IDurableCollection<OutboundMessage> queue, Caretaker<OutboundMessage> caretaker)
        {
            // The bag allows duplicates, so registering the same pair twice makes it be restored
            // and persisted twice.
            _caretakers.Add(new Tuple<IDurableCollection<OutboundMessage>, Caretaker<OutboundMessage>>(queue, caretaker));
        }

        public async Task RestoreQueues()
        {
            // Enumerating a ConcurrentBag walks a snapshot in no fixed order, so caretakers
            // registered during the loop are not visited.
            foreach (var taker in Caretakers)
            {
                var queue = taker.Item1;
                var caretaker = taker.Item2;

                // IsRestored lets repeated calls skip caretakers already loaded, so queue contents
                // are not restored twice.
                if (caretaker.IsRestored) continue;

                await caretaker.Restore();

                var memento = caretaker.Pop();

                // An empty or missing snapshot leaves the queue untouched, so items enqueued
                // before restore are kept.
                if (memento == null || memento.Count == 0) continue;

                queue.RestoreState(memento);
            }
        }

        public async Task PersistQueues()
        {
            // Skips the tick if a previous save is still running, so slow storage never stacks
            // overlapping writes. The check and the set are made under one lock, so of two callers
            // arriving together only one passes.
            lock (_isPersistingLock)
            {
                if (IsPersisting) return;
                IsPersisting = true;
            }

            try
            {
                var tasks = new List<Task>();
                
                foreach (var taker in Caretakers)
                {
                    var queue = taker.Item1;
                    var caretaker = taker.Item2;

                    // Each queue is saved on its own pool task, so one slow caretaker does not
                    // hold up the others.
                    tasks.Add(
                              Task.Run(async () =>
                              {
                                  var memento = queue.SaveState();
                                  
                                  // An empty queue removes its stored files and in-memory
                                  // snapshots, so an empty queue is not restored from stale data
                                  // on the next run.
                                  if (memento.Count == 0)
                                  {
                                      await caretaker.ClearFiles();
                                      caretaker.Clear();
                                      return;
                                  }
                                  
                                  caretaker.Push(memento);

                                  await caretaker.Flush();
                              })
                    );
                }

                // Waits for every save, so any task's exception reaches the catch below and
                // IsPersisting stays set until all saves finish.
                await Task.WhenAll(tasks.ToArray());
            }
            catch (Exception ex)
            {
                //don't allow this to crash the app, but do log the exception
                LoggingManager.Instance.LogError("Error persisting queues", ex);
            }
            finally
            {
                // Always cleared, even after an error, so the next timer tick can persist again.
                IsPersisting = false;
            }
        }

        private static ThreadPoolTimer SetTimer()
        {

            // The timer handler goes through Instance, so ticks act on the shared manager even
            // after Reset swaps its bag.
            var callback = new TimerElapsedHandler(async timer => await Instance.PersistQueues());
            return ThreadPoolTimer.CreatePeriodicTimer(callback, Constants.DurabilityPollingInterval);

        }

        public void Start()
        {
            try
            {
                if (!IsRunning)
                {

                    // A new Lazy on each start, so a restart after Stop does not reuse the
                    // cancelled timer.
                    _timer = new Lazy<ThreadPoolTimer>(SetTimer, true);
                    // Reading Value creates the timer now, so IsRunning becomes true only after
                    // the timer exists; if creation throws, the error is logged and IsRunning
                    // stays false.
                    var timer = _timer.Value;


                    IsRunning = true;
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Instance.LogError("Unable to start persistence manager", ex);
            }
        }

        public void Stop()
        {
            try
            {
                // Stop called before Start finds no value created, so it does not create a timer
                // just to cancel it.
                if (_timer.IsValueCreated)
                {
                    _timer.Value.Cancel();
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Instance.LogError("Unable to shutdown persistence manager", ex);
            }
            finally
            {
                IsRunning = false;
            }
        }

         private bool _isRunning = false;
         private bool _isPersisting = false;
         private readonly ReaderWriterLockSlim _isRunningLock = new ReaderWriterLockSlim();
         private readonly ReaderWriterLockSlim _isPersistingLock = new ReaderWriterLockSlim();  
         /// <summary>
         /// Built lazily so Stop can test IsValueCreated without starting a timer.
         /// </summary>
         private Lazy<ThreadPoolTimer> _timer = new Lazy<ThreadPoolTimer>(SetTimer, true);
        private ConcurrentBag<Tuple<IDurableCollection<OutboundMessage>, Caretaker<OutboundMessage>>> _caretakers;
        private static PersistenceManager _instance = new PersistenceManager();

        protected PersistenceManager()
        {
            _caretakers = new ConcurrentBag<Tuple<IDurableCollection<OutboundMessage>, Caretaker<OutboundMessage>>>();
        }
       

        
    }
}
