/*
 * Keeps the game's save in step with the cloud through CognitoStorageStrategy, using static entry
 * points backed by one scene instance. Registered RecordWriters fill a fresh MainRecord on save
 * and read it back on load. SetDirty queues a save that Update performs once gameplay is inactive,
 * optionally followed by a sync. Each sync result arrives in OnDataSync, which reloads data when
 * no unsaved changes would be overwritten or when remote data won a conflict, and then raises
 * OnSynchronize. TTAwake must run before Initialize, and one load must complete before SetDirty
 * has any effect.
 */
using System;
using System.Security.Cryptography;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;
using Amazon.Runtime;
using Newtonsoft.Json;
using UnityEngine;

namespace PhotoFinish.Storage
{
    public class PersistentData : TTMonoBehaviour
    {
        public delegate void DataSyncHandler();

        public delegate void CorruptDataHandler(string message);

        public delegate void IncompatibleGameSaveHandler();

        /// <summary>
        /// Raised after a successful sync, once any reload it needed has completed.
        /// </summary>
        public static event DataSyncHandler OnSynchronize;

        /// <summary>
        /// Raised with the exception message when loading throws anything other than
        /// GameSaveIncompatibilityException.
        /// </summary>
        public static event CorruptDataHandler OnReadCorruptData;

        /// <summary>
        /// Raised when loading throws GameSaveIncompatibilityException.
        /// </summary>
        public static event IncompatibleGameSaveHandler OnIncompatibleGameSave;

        /// <summary>
        /// Set in TTAwake, and every static method goes through it, so the most recently awakened
        /// instance is the one used.
        /// </summary>
        private static PersistentData _instance;

        private CognitoStorageStrategy _cognitoStorageStrategy;

        /// <summary>
        /// Registration order is the order of the WriteRecord and ReadRecord calls.
        /// </summary>
        private BetterList<RecordWriter> _recordWriters = new BetterList<RecordWriter>();
        private bool _isInitialized;
        /// <summary>
        /// Cleared by Update after it saves. LoadData saves and restores this flag around the
        /// ReadRecord calls.
        /// </summary>
        private static bool _isDirty;
        /// <summary>
        /// Stays true until the next Update save. Once any SetDirty call asks for a sync, that save
        /// syncs even if later calls do not.
        /// </summary>
        private static bool _isSyncRequired;

        /// <summary>
        /// Blocks only the sync that follows a save; calling Synchronize directly still syncs.
        /// </summary>
        private static bool _debugStopSyncing;

        private static bool _isGameplayActive;

        /// <summary>
        /// Defaults to true, so resuming the app starts a sync unless this is turned off.
        /// </summary>
        private static bool _shouldSyncOnResume = true;

        /// <summary>
        /// SetDirty ignores calls until this becomes true after a load in which every writer read
        /// without throwing.
        /// </summary>
        private static bool _havePerformedAtLeastOneRead;
        /// <summary>
        /// Set in Synchronize from the ResetUser pref and consumed by the next OnDataSync, which
        /// deletes the remote data and syncs again.
        /// </summary>
        private bool _needToReset;

        public static void RaiseDataSync()
        {
            if (OnSynchronize != null)
            {
                OnSynchronize();
            }
        }

        public static void RaiseReadCorruptData(string message)
        {
            if (OnReadCorruptData != null)
            {
                OnReadCorruptData(message);
            }
        }

        public static void RaiseIncompatibleGameSave()
        {
            if (OnIncompatibleGameSave != null)
            {
                OnIncompatibleGameSave();
            }
        }

        /// <summary>
        /// Sets the dirty flag to true();, which will trigger a save in the next update if we are not in gameplay.
        /// if forceSync is set to true, we will also trigger a full network sync
        /// </summary>
        /// <param name="forceSync">If set to <c>true</c> force sync.</param>
        public static void SetDirty(bool forceSync = false)
        {
            // Names the calling method from its stack frame for the warning. A too-early call is
            // dropped, not queued.
            if (_instance == null || _instance._cognitoStorageStrategy == null || _instance._cognitoStorageStrategy._dataSet == null) {
                System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(1);
                System.Reflection.MethodBase method = frame.GetMethod();
                Type type = method.DeclaringType;
                string name = method.Name;
                Logger.Warning(String.Format("Dirty flag being set by {0}::{1} before initialization.  Ignoring.", type, name));
            } else if (!_havePerformedAtLeastOneRead) {
                System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(1);
                System.Reflection.MethodBase method = frame.GetMethod();
                Type type = method.DeclaringType;
                string name = method.Name;
                Logger.Warning(String.Format("Dirty flag being set by {0}::{1} before first read but after initialization.  Ignoring.", type, name));
            } else {
                _isDirty = true;
                _isSyncRequired = _isSyncRequired || forceSync;
            }
        }        
        
        /// <summary>
        /// inform us if we are in a gameplay state, which will delay data sync until back in between race states.
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        public static void SetIsGameplayActive(bool isActive)
        {
            _isGameplayActive = isActive;
        }
        
        protected override void TTAwake()
        {
            _instance = this;
        }
        
        public static void DebugStopSyncing()
        {
            _debugStopSyncing = true;
        }
        
        public static void DebugResumeSyncing()
        {
            _debugStopSyncing = false;
        }
        
        public void Update()
        {
            // Saves at most once per frame and never while gameplay is active, so changes made
            // mid-race accumulate into one save after it ends.
            if (_instance._isInitialized && _isDirty && !_isGameplayActive) {

                Save(_isSyncRequired);

                // we check if a full sync is required - this will only be true if we're saving progress that should be stored immediately remotely....
                _isSyncRequired = false;

                // indicate that we've saved out all the progress
                _isDirty = false;
            }
        }

        public static void SetAppResumeSyncBehavior(bool shouldSyncOnResume)
        {
            _shouldSyncOnResume = shouldSyncOnResume;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // A pauseStatus of false means the app is resuming.
            if (!pauseStatus && _instance != null && _instance._isInitialized && _shouldSyncOnResume)
            {
                Logger.Debug("Calling synchronize because of app resume");
                Synchronize();
            }
        }
        
        public static void Initialize(CognitoSyncManager syncManager)
        {
            // Needs TTAwake to have run first, because _instance is null before that.
            _instance._cognitoStorageStrategy = new CognitoStorageStrategy(syncManager, _instance.OnDataSync);

            // Marked ready only after the strategy exists, because Update and OnApplicationPause
            // use this flag before touching it.
            _instance._isInitialized = true;
        }


        public static void RegisterRecordWriter(RecordWriter writer)
        {
            Logger.Debug("Registering record writer: " + writer.GetType().Name);
            // A writer registered after a load misses that load's ReadRecord.
            _instance._recordWriters.Add(writer);
        }

        public static void Save(bool sync = false)
        {
            // Each save starts from an empty record, so anything no writer fills in is absent from
            // the stored JSON.
            MainRecord record = new MainRecord();

            foreach (RecordWriter writer in _instance._recordWriters)
            {
                writer.WriteRecord(record);
            }

            // SaveData stores locally only. The sync below pushes it when requested and not
            // stopped by DebugStopSyncing.
            _instance._cognitoStorageStrategy.SaveData(record);
            if (!_debugStopSyncing && sync) {
                Logger.Info("Triggering post save sync", "cyan");
                Synchronize();
            }
        }

        public static void HandleIdentityChange()
        {
            _instance._cognitoStorageStrategy.HandleIdentityChange();
        }

        public static void Synchronize()
        {
            // A ResetUser pref of 1 is consumed once here; the reset itself happens in OnDataSync
            // when this sync reports back.
            if (PlayerPrefs.HasKey(PlayerPrefKeys.ResetUser) && PlayerPrefs.GetInt(PlayerPrefKeys.ResetUser) == 1) {
                PlayerPrefs.DeleteKey(PlayerPrefKeys.ResetUser);
                _instance._needToReset = true;
                Logger.Warning("Performing reset of persistent data.");
            }

            _instance._cognitoStorageStrategy.SynchronizeData();
        }

        public static void DeleteData()
        {
            _instance._cognitoStorageStrategy.DeleteData();
        }

        /// <summary>
        /// Force the system to load data into memory right now.
        /// </summary>
        /// <remarks>
        /// This should only be used in situations where we need the cached copy
        /// of the data (eg. Unit Tests), but we do not care about being up-to-date
        /// on network sync.
        /// </remarks>
        public static void ForceDataLoadWithoutSync()
        {
            try {
                _instance.LoadData();
            } catch (CognitoStorageStrategy.GameSaveIncompatibilityException ignored) {
                Logger.Exception(ignored);
                RaiseIncompatibleGameSave();
            } catch (Exception e) {
                Logger.Exception(e);
                RaiseReadCorruptData(e.Message);
            }
        }

        private void LoadData()
        {
            // Loading replaces in-memory state with stored data, so unsaved changes flagged by
            // _isDirty can be overwritten. The method only warns.
            if (_isDirty) {
                Logger.Warning("Attempting to LoadData with the dirty flag set.  This can cause loss of in-memory progress.");
            }
            bool didCreateNew = false;
            MainRecord record = _cognitoStorageStrategy.LoadData();

            // For a new user the writers first fill the record with their current values. The read
            // below then round-trips them, and the closing Save stores them.
            if (record == null)
            {
                Logger.Warning("No record found, so initializing a new one.");
                didCreateNew = true;
                record = new MainRecord();

                foreach (RecordWriter writer in _recordWriters)
                {
                    writer.WriteRecord(record);
                }
            }

            // _isDirty is cleared during reads so a writer that sets it while reading can be
            // detected and reset. The finally block restores the earlier value even if a reader
            // throws.
            bool oldIsDirty = _isDirty;
            try {
                _isDirty = false;
                foreach (RecordWriter writer in _recordWriters) {
                    writer.ReadRecord(record);
                    if (_isDirty) {
                        Logger.Warning(writer.GetType().Name + " set the dirty flag during ReadRecord.  Ignoring.");
                        _isDirty = false;
                    }
                }
                // Reached only if every ReadRecord returns normally; from then on SetDirty takes
                // effect.
                _havePerformedAtLeastOneRead = true;
            } finally {
                _isDirty = oldIsDirty;
            }

            // Saves without syncing, so the new record reaches the remote at a later sync.
            if (didCreateNew)
            {
                Save();
            }

        }


        /// <summary>
        /// Receives the strategy's callback value. A false value with no pending reset raises
        /// nothing and loads nothing.
        /// </summary>
        private void OnDataSync(bool success)
        {
            // A pending reset takes priority over the result. Remote data is deleted, but only if
            // a sync found a json entry, and then a new sync starts.
            if (_needToReset) {
                _needToReset = false;
                DeleteData();
                Synchronize();
            } else if (success) {
                // Reloads when there are no unsaved changes or when a conflict put remote data in
                // place. Otherwise the load is skipped so the pending save keeps the local
                // changes.
                if (!_isDirty || _cognitoStorageStrategy._conflictWasResolvedInFavorOfRemote) {
                    _cognitoStorageStrategy._conflictWasResolvedInFavorOfRemote = false;
                    try {
                        LoadData();
                    } catch (CognitoStorageStrategy.GameSaveIncompatibilityException e) {
                        Logger.Exception(e);
                        RaiseIncompatibleGameSave();
                        return;
                    } catch (Exception e) {
                        Logger.Exception(e);
                        RaiseReadCorruptData(e.Message);
                        return;
                    }
                }

                // Load errors raise their own events and return above, so this is reached only
                // after a successful reload or a skipped one.
                RaiseDataSync();
            }
        }
    }
}
