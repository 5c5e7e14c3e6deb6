/*
 * Holds a bounded stack of buffer snapshots in memory and saves them to a folder through a file
 * store, one numbered file per snapshot. Flush writes the snapshots newest first as name-0, name-1
 * and so on. Restore reads those files back once, pushes them so the newest ends on top, and then
 * empties the folder. A reader-writer lock guards the restored flag that keeps Restore from
 * running twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage;

namespace WelneVio.Internals.Queuing.Durability
{
    class Caretaker<T>
    {
        private bool _isRestored;
        private readonly IFileStore<T[]> _fileStore;
        private readonly ConcurrentFixedSizeStack<Memento<T>> _savedStates;
        private readonly ReaderWriterLockSlim IsRestoredLock = new ReaderWriterLockSlim();

        public Caretaker(string folderName, string fileName, int capacity)
        {
            _savedStates = new ConcurrentFixedSizeStack<Memento<T>>(capacity);
            Folder = folderName;
            File = fileName;
            _isRestored = false;
            _fileStore = FileStoreFactory.GetFileStore<T[]>(null);
        }

        public string Folder { get; private set; }
        public string File { get; private set; }

        public bool IsRestored
        {
            get
            {
                try
                {
                    IsRestoredLock.EnterReadLock();
                    return _isRestored;
                }
                finally{IsRestoredLock.ExitReadLock();}
            }
            private set
            {
                try
                {
                    IsRestoredLock.EnterWriteLock();
                    _isRestored = value;
                }
                finally {IsRestoredLock.ExitWriteLock();}
            }
        }

        public int Count { get { return _savedStates.Size; } }
        public int Capacity { get { return _savedStates.Capacity; } }

        public void Push(Memento<T> state)
        {
            _savedStates.Push(state);
        }

        public Memento<T> Pop()
        {
            return _savedStates.Pop();
        }

        public void Clear()
        {
            _savedStates.Clear();
        }

        public async Task ClearFiles()
        {
            await _fileStore.ClearDirectory(Folder).ConfigureAwait(false);
        }

        public async Task Flush()
        {
            var lastStates = _savedStates.ToArray();
            if (lastStates.Length == 0) return;
            try
            {
                var stateCount = 0;
                foreach (var state in lastStates)
                {
                    // Empty snapshots are skipped without using up a number, so the files stay
                    // numbered from 0 with no gaps.
                    if (state.State.Length == 0) continue;
                    await _fileStore.WriteToFile(Folder, StateFileName(File, stateCount), state.State);
                    stateCount++;
                }
            }
            catch (AggregateException ae)
            {
                // Only an AggregateException is caught and logged here; any other exception passes
                // to the caller.
                LoggingManager.Instance.LogError(string.Format("Error flushing buffer contents to disk at location {0}/{1}", Folder, File),
                                        ae.Flatten());
            }
        }

        internal async Task<T[]> RestoreFile(string folderName, string baseFileName, int stateCount)
        {
            return await _fileStore.ReadFromFile(Folder, StateFileName(File, stateCount)).ConfigureAwait(false);
        }

        public async Task Restore()
        {
            if (IsRestored) { return; }
            var capacity = _savedStates.Capacity;
            try
            {
                var states = new Dictionary<int, T[]>(capacity);
                // Reads one file for each possible slot from 0 to capacity-1, since Flush never
                // writes more snapshots than the stack holds.
                for (var i = 0; i < capacity; i++)
                {
                    states.Add(i, await RestoreFile(Folder, File, i));
                }
                
                // Pushing from the highest number down leaves file 0, which was written from the
                // newest snapshot, on top, as it was before the flush.
                foreach (var state in states.OrderByDescending(x=>x.Key))
                {
                    // Null or empty results are skipped, so only saved snapshots are pushed.
                    if (state.Value != null && state.Value.Length > 0)
                    {
                        _savedStates.Push(new Memento<T>(state.Value));
                    }
                }
                // The folder is emptied after reading so the same snapshots are not loaded again
                // by a later restore.
                await ClearFiles();
            }
            catch (AggregateException ae)
            {
                LoggingManager.Instance.LogError(string.Format("Error restoring buffer contents from disk at location {0}/{1}", Folder, File),
                                        ae.Flatten());
            }
            finally
            {
                // Set in finally, so even a failed restore is not retried on this instance.
                IsRestored = true;
            }
        }

        /// <summary>
        /// Builds a file name from the base name and the index; for example, "buffer" and 2 give
        /// "buffer-2".
        /// </summary>
        public static string StateFileName(string baseFileName, int stateCount)
        {
            return string.Format("{0}-{1}", baseFileName, stateCount);
        }
    }
}
