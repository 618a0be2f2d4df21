/*
 * Holds the character sheet being edited and runs a long-running background task that writes that
 * sheet to the database every five seconds while SaveRequest shows pending requests.
 * SelectCharacterSheet ties the parts together: it cancels the saver, flushes pending edits of the
 * old sheet, loads the new sheet by id and starts the saver again. _saveCancelLock guards the task
 * and its cancellation source, and a separate lock guards the sheet reference. Dispose only
 * cancels the saver.
 */
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AmbrosiaCharacterSheets.Core.Services.Working
{
    public class WorkingCharacterSheetService : IWorkingCharacterSheetService, IDisposable
    {
        /// <summary>
        /// Guards only the swap of the sheet reference; the sheet's own fields are read and changed
        /// without this lock.
        /// </summary>
        private object _currentCharacterSheetLock = new object();
        private CharacterSheet _currentCharacterSheet;
        public CharacterSheet CurrentCharacterSheet
        {
            get
            {
                lock (_currentCharacterSheetLock)
                {
                    return _currentCharacterSheet;
                }
            }
            private set
            {
                lock (_currentCharacterSheetLock)
                {
                    _currentCharacterSheet = value;
                }
            }
        }

        private object _saveCancelLock = new object();
        private CancellationTokenSource _saveCancel;

        private IAmbrosiaDatabaseService _ambrosiaDatabaseService;

        private Task _saveTask;
        /// <summary>
        /// True while a saver task exists and has not ended. A cancelled saver still counts as
        /// running while it sits in its five-second wait, because the loop checks the token only
        /// between waits.
        /// </summary>
        public bool IsSavingDatathreadRunning
        {
            get
            {
                lock (_saveCancelLock)
                {
                    return _saveTask != null && !_saveTask.IsCompleted && !_saveTask.IsCanceled;
                }
            }
        }

        public WorkingCharacterSheetService(IAmbrosiaDatabaseService ambrosiaDatabaseService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
        }

        public void SelectCharacterSheet(int id)
        {
            // Ids of zero or below are ignored, leaving the current sheet and the saver as they
            // are.
            if (id > 0)
            {
                // The saver is cancelled before swapping sheets so it does not write while the new
                // one is loaded. Edits still pending belong to the sheet being left, so they are
                // saved before it is replaced.
                StopSavingData();
                if (CurrentCharacterSheet != null && SaveRequest.NumberOfRequests > 0)
                    _ambrosiaDatabaseService.UpdateCharacterSheet(CurrentCharacterSheet);
                CurrentCharacterSheet = _ambrosiaDatabaseService.GetCharacterSheet(id);
                StartSavingData();
            }
        }

        public void StartSavingData()
        {
            lock (_saveCancelLock)
            {
                // A new source and task are created only when none exists or the last one has
                // ended. The token is passed so that a task cancelled before it starts never runs
                // SaveData.
                if (_saveTask == null || _saveTask.IsCompleted || _saveTask.IsCanceled)
                {
                    _saveCancel = new CancellationTokenSource();
                    _saveTask = new Task(SaveData, _saveCancel.Token, TaskCreationOptions.LongRunning);
                    _saveTask.Start();
                }
                else
                {
                    // The old loop can need up to five seconds to notice a cancel, so the start is
                    // retried on the thread pool every seven seconds until it has exited. For
                    // example, a cancel at 0 s is seen by the loop at about 5 s, and the retry at
                    // 7 s starts the new task. This happens after SelectCharacterSheet has
                    // returned.
                    Task.Run(() =>
                    {
                        Task.Delay(7000).Wait();
                        StartSavingData();
                    });
                }
            }
        }

        public void StopSavingData()
        {
            // Before the first start there is nothing to cancel. Cancelling a source that is
            // already cancelled has no further effect.
            if (_saveCancel != null)
            {
                lock (_saveCancelLock)
                {
                    _saveCancel.Cancel();
                }
            }
        }

        public void Dispose()
        {
            StopSavingData();
        }

        private void SaveData()
        {
            bool saveCancelled = false;
            lock (_saveCancelLock)
            {
                saveCancelled = _saveCancel.IsCancellationRequested;
            }
            // Cancellation is checked only after each wait and save, so one more wait and save can
            // follow a Cancel call.
            while (!saveCancelled)
            {
                Task.Delay(5000).Wait();
                // Saves only when something asked for a save. Only the requests seen before a
                // successful update are cleared, so a failed update is tried again and an edit made
                // during the update keeps its request.
                int requests = SaveRequest.NumberOfRequests;
                if (requests > 0)
                {
                    try
                    {
                        _ambrosiaDatabaseService.UpdateCharacterSheet(CurrentCharacterSheet);
                        Interlocked.Add(ref SaveRequest.NumberOfRequests, -requests);
                    }
                    catch
                    {
                    }
                }
                lock (_saveCancelLock)
                {
                    saveCancelled = _saveCancel.IsCancellationRequested;
                }
            }
        }
    }
}
