/*
 * Stores a MainRecord as JSON in a Cognito Sync dataset named userdata, alongside a SHA-1 check
 * value and a version entry. It reports each sync outcome through the callback given to the
 * constructor. SaveData only writes locally; SynchronizeData starts an async sync whose success,
 * failure and conflict handlers decide what the callback receives. Conflicts are resolved per key.
 * After an identity change the remote side wins. Otherwise local wins for every key if its json
 * shows more region progress; failing that, the higher sync count wins, with local kept on a tie.
 * Datasets merged in from other identities are synced, deleted and disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;
using Amazon.Runtime;
using Newtonsoft.Json;

namespace PhotoFinish.Storage
{
    public class CognitoStorageStrategy : StorageStrategy
    {
        /// <summary>
        /// PersistentData.SetDirty checks this for null to tell whether storage is ready;
        /// ReinitializeDataSet replaces it.
        /// </summary>
        public Dataset _dataSet;
        private CognitoSyncManager _syncManager;
        /// <summary>
        /// One SHA1 instance is reused for every ComputeHash call.
        /// </summary>
        private SHA1 _sha1;
        /// <summary>
        /// Receives true after a sync that needs no further round, and receives the retryOnFailure
        /// value from HandleSyncFailure.
        /// </summary>
        private Action<bool> _dataSyncCb;

        /// <summary>
        /// Recomputed on each successful sync from whether a json entry is present; DeleteData does
        /// nothing while this is false.
        /// </summary>
        private bool _userDataSetExistsOnRemote;
        /// <summary>
        /// Set by HandleIdentityChange and cleared by the next successful sync, which then starts
        /// one more sync instead of calling back. While it is set, every conflict resolves to
        /// remote.
        /// </summary>
        private bool _identityChanged;

        /// <summary>
        /// Set when any conflict key resolves to remote. PersistentData.OnDataSync reads and clears
        /// it so a reload happens even over unsaved local changes.
        /// </summary>
        public bool _conflictWasResolvedInFavorOfRemote;

        /// <summary>
        /// Opens the userdata dataset and wires its handlers immediately, so the first sync's
        /// events already reach the callback.
        /// </summary>
        public CognitoStorageStrategy(CognitoSyncManager syncManager, Action<bool> callback)
        {
            _sha1 = SHA1.Create();

            _syncManager = syncManager;

            _dataSyncCb = callback;

            ReinitializeDataSet();
        }

        /// <summary>
        /// Only sets a flag; it takes effect at the next sync conflict and the next sync success.
        /// </summary>
        public void HandleIdentityChange()
        {
            _identityChanged = true;
        }

        public void SaveData(MainRecord record)
        {
            Logger.Info("Saving data...", "cyan");

            string json = JsonConvert.SerializeObject(record);
            Logger.Debug(json);
            string hash = ComputeHash(json);

            // All three keys are written locally; nothing reaches the remote until SynchronizeData
            // runs.
            _dataSet.Put("json", json);
            _dataSet.Put("hash", hash);
            _dataSet.Put("version", "1");
        }

        public void SynchronizeData()
        {
            _dataSet.SynchronizeAsync();
        }

        public MainRecord LoadData()
        {
            MainRecord record = null;

            Logger.Info("Loading data...", "cyan");
               
            string json = _dataSet.Get("json");

            // A missing json entry yields null, which PersistentData.LoadData treats as a new
            // user. When a Facebook id is cached, the missing record is also logged as a warning.
            if (json == null)
            {
                if (!string.IsNullOrEmpty(FacebookManager.CachedFacebookId))
                {
                    Logger.Warning("No json record exists for user with facebook id!");
                }

                Logger.Info("No json record exists.", "cyan");
            }
            else
            {
                Logger.Debug(json);
                string storedHash = _dataSet.Get("hash");
                string hash = ComputeHash(json);
                // A mismatch is logged, and the JSON is still deserialized and returned.
                if (storedHash != hash)
                {
                    Logger.Error("Detected bad hash!");
                    Logger.Debug("Detected bad hash: " + hash + " vs " + storedHash);
                }

                // Any exception from JsonConvert propagates. PersistentData catches it and raises
                // its corrupt-data event.
                record = JsonConvert.DeserializeObject<MainRecord>(json);
            }

            return record;
        }

        public void DeleteData()
        {
            Logger.Info("Deleting data", "cyan");

            // Only deletes when a sync has found the user's data.
            if (_userDataSetExistsOnRemote)
            {
                _dataSet.Delete();
            }
        }

        private void ReinitializeDataSet()
        {
            // The previous dataset is disposed before a new one is opened, and handlers are
            // attached to the fresh instance.
            if (_dataSet != null)
            {
                _dataSet.Dispose();
            }

            _dataSet = _syncManager.OpenOrCreateDataset("userdata");

            _dataSet.OnSyncSuccess += HandleSyncSuccess;
            _dataSet.OnSyncFailure += HandleSyncFailure;
            // Conflict, merged and deleted handlers are assigned rather than added, so each holds
            // exactly this one handler; success and failure use +=.
            _dataSet.OnSyncConflict = HandleSyncConflict;
            _dataSet.OnDatasetMerged = HandleDatasetMerged;
            _dataSet.OnDatasetDeleted = HandleDatasetDeleted;
        }

        private string ComputeHash(string s)
        {
            // The length is appended before hashing, so "ab" hashes the bytes of "ab2". The 20
            // SHA-1 bytes become 40 uppercase hex characters through X2.
            byte[] hashBytes = _sha1.ComputeHash(Encoding.UTF8.GetBytes(s + s.Length));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hashBytes)
            {
                sb.Append(b.ToString("X2"));
            }

            return sb.ToString();
        }

        private void HandleSyncSuccess(object sender, SyncSuccessEventArgs e)
        {
            Logger.Info("Sync was success!", "cyan");        
            // Recomputed on every success, so a later sync that leaves no json entry turns
            // DeleteData back into a no-op.
            _userDataSetExistsOnRemote = _dataSet.Get("json") != null;

            // After an identity change, the first success starts exactly one more sync, and only
            // that second success calls back with true.
            if (_identityChanged)
            {
                _identityChanged = false;
                Logger.Info("Triggering re-sync because of changed identity", "cyan");
                _dataSet.SynchronizeAsync();
            }
            else
            {
                _dataSyncCb(true);
            }

        }

        private void HandleSyncFailure(object sender, SyncFailureEventArgs e)
        {
            // This value is passed to the callback, so the callback gets true only for the cases
            // marked retryable below, and false for everything else.
            bool retryOnFailure = false;
            Dataset dataset = sender as Dataset;

            if (dataset.Metadata != null)
            {
                Logger.Warning("Sync failed for dataset : " + dataset.Metadata.DatasetName);
            }
            else
            {
                Logger.Warning("Sync failed");
            }

           
            // Network errors and data conflicts are marked retryable; a DataConflictException is
            // also logged in full.
            if (e.Exception is NetworkException)
            {
                retryOnFailure = true;
            }
            else if (e.Exception is DataConflictException)
            {
                Logger.Exception(e.Exception);
                retryOnFailure = true;
            }
            else if (e.Exception is DataStorageException)
            {
                if (e.Exception.InnerException != null && e.Exception.InnerException is AmazonServiceException)
                {
                    // A storage error wrapping a service error that itself wraps the baseStream
                    // ArgumentNullException is logged only as a warning.
                    if (e.Exception.InnerException.InnerException != null && e.Exception.InnerException.InnerException is ArgumentNullException
                            && e.Exception.InnerException.InnerException.Message.StartsWith("Argument cannot be null.\nParameter name: baseStream"))
                    {
                        Logger.Warning("Caught mischaracterized network exception");
                    }
                    else
                    {
                        AmazonServiceException ase = e.Exception.InnerException as AmazonServiceException;
                        // A message starting with Current SyncCount for: gets a log line without
                        // the message text; other service errors also log the message.
                        if (ase.Message.StartsWith("Current SyncCount for:"))
                        {
                            Logger.Error(String.Format("Sync count: DataStorageException with StatusCode of {0} and ErrorCode of {1} and type {2}",
                                                                            ase.StatusCode, ase.ErrorCode, ase.GetType()));
                        }
                        else
                        {
                            Logger.Error(String.Format("DataStorageException with StatusCode of {0} and ErrorCode of {1} and type {2}",
                                                                            ase.StatusCode, ase.ErrorCode, ase.GetType()));
                            Logger.Error("DataStorageException with message: " + ase.Message);
                        }

                        Logger.Exception(e.Exception);
                    }
                }
                else
                {
                    Logger.Error("DataStorageException without inner ASE");
                    Logger.Exception(e.Exception);
                }
                // Every DataStorageException ends up retryable, whatever its inner exceptions are.
                retryOnFailure = true;
            }
            else if (e.Exception is ArgumentNullException && e.Exception.Message.StartsWith("Argument cannot be null.\nParameter name: baseStream"))
            {
                retryOnFailure = true;
            }
            else
            {
                // Any other exception is logged, and the callback receives false.
                Logger.Exception(e.Exception);
            }


            _dataSyncCb(retryOnFailure);
        }

        /// <summary>
        /// Builds one resolved record per conflict, hands them all to Resolve in a single call and
        /// returns true.
        /// </summary>
        private bool HandleSyncConflict(Dataset dataset, List<SyncConflict> conflicts)
        {
            if (_identityChanged)
            {
                Logger.Info("Handling 'conflict' between local cache and remote record for new identity", "cyan");
            }
            else if (dataset.Metadata != null)
            {
                Logger.Warning("Sync conflict for dataset: " + dataset.Metadata.DatasetName);
            }
            else
            {
                Logger.Warning("Sync conflict");
            }
            List<Record> resolvedRecords = new List<Record>();

            // After an identity change, every key takes the remote record, so the new identity's
            // data replaces the local cache.
            if (_identityChanged)
            {
                foreach (SyncConflict conflict in conflicts)
                {
                    Logger.Debug("resolving conflict for: " + conflict.Key);
                    Logger.Debug("Local: " + conflict.LocalRecord.Value);
                    Logger.Debug("Remote: " + conflict.RemoteRecord.Value);
                    resolvedRecords.Add(conflict.ResolveWithRemoteRecord());
                    Logger.Debug("Choosing remote record due to identity change");
                    _conflictWasResolvedInFavorOfRemote = true;
                }
            }
            else
            {
                // Only the json key is parsed. Its region progress decides whether every key,
                // including hash and version, keeps the local record. For example, a local score
                // of 12 against a remote score of 9 keeps local everywhere, even with lower sync
                // counts.
                bool preferLocalBasedOnProgressTests = false;
                // check the json records first to determine if the local record should be preferred despite having a lower sync count (because of progress resets)
                foreach (SyncConflict syncConflict in conflicts)
                {
                    if (syncConflict.Key.Equals ("json"))
                    {
                        MainRecord localMainRecord = JsonConvert.DeserializeObject<MainRecord>(syncConflict.LocalRecord.Value);
                        MainRecord remoteMainRecord = JsonConvert.DeserializeObject<MainRecord>(syncConflict.RemoteRecord.Value);

                        int localProgressScore = ComputeProgressScore(localMainRecord);
                        int remoteProgressScore = ComputeProgressScore(remoteMainRecord);

                        // A tie leaves the flag false, so equal progress falls back to comparing
                        // sync counts.
                        if (localProgressScore > remoteProgressScore)
                        {
                            preferLocalBasedOnProgressTests = true;
                        }
                    }
                }

                foreach (SyncConflict conflict in conflicts)
                {
                    Logger.Debug("resolving conflict for: " + conflict.Key);
                    Logger.Debug("Local: " + conflict.LocalRecord.Value);
                    Logger.Debug("Remote: " + conflict.RemoteRecord.Value);

                    // With the progress preference set, local is taken for every key; a lower
                    // local sync count is still chosen but logged as an error.
                    if (preferLocalBasedOnProgressTests)
                    {
                        if (conflict.LocalRecord.SyncCount < conflict.RemoteRecord.SyncCount)
                        {
                            Logger.Error("Choosing local " + conflict.Key + " record with lower sync count because of progress test!");
                        }
                        else
                        {
                            Logger.Debug("Choosing local record because of progress");
                        }

                        resolvedRecords.Add(conflict.ResolveWithLocalRecord());
                    }
                    else if (conflict.LocalRecord.SyncCount < conflict.RemoteRecord.SyncCount)
                    {
                        Logger.Debug("Choosing remote record");
                        resolvedRecords.Add(conflict.ResolveWithRemoteRecord());
                        _conflictWasResolvedInFavorOfRemote = true;
                    }
                    else
                    {
                        if (conflict.LocalRecord.SyncCount == conflict.RemoteRecord.SyncCount)
                        {
                            Logger.Debug("Choosing local record");
                        }
                        else
                        {
                            Logger.Error("Record " + conflict.Key + " has local sync count greater than remote sync count!");
                        }
                        resolvedRecords.Add(conflict.ResolveWithLocalRecord());
                    }
                }
            }

            dataset.Resolve(resolvedRecords);

            return true;
        }

        private int ComputeProgressScore(MainRecord record)
        {
            int score = 0;

            // Sums three counters over every region, with null counted as 0. For example, amateur
            // 3, major null and championship 1 give 4. Training, FTUE and seasonal counters are
            // not included.
            foreach (RegionRecord region in record.regionDataManagerRecord.regions.Values)
            {
                score += (region.curIdxAmateur ?? 0) + (region.curIdxMajor ?? 0) + (region.curIdxChampionship ?? 0);
            }

            return score;
        }

        /// <summary>
        /// Logs the dataset name and returns true. It serves both userdata and the merged datasets.
        /// </summary>
        private bool HandleDatasetDeleted(Dataset dataset)
        {
            Logger.Info(dataset.Metadata.DatasetName + " Dataset has been deleted", "cyan");

            return true;
        }

        /// <summary>
        /// Each merged dataset is synced once to pull it in, then deleted and synced again to push
        /// the delete, and only then disposed; a failed sync disposes it at once.
        /// </summary>
        public bool HandleDatasetMerged(Dataset localDataset, List<string> mergedDatasetNames)
        {
            Logger.Info("Merging data sets", "cyan");

            foreach (var datasetName in mergedDatasetNames)
            {
                Logger.Info("DS: " + datasetName, "cyan");

                // Each merged name gets its own dataset instance and its own handlers.
                var dataSet = _syncManager.OpenOrCreateDataset(datasetName);
                dataSet.OnDatasetDeleted = HandleDatasetDeleted;
                // Declared as null first so the lambda can refer to itself and unsubscribe after
                // the first success.
                EventHandler<SyncSuccessEventArgs> syncSuccessHandler = null;
                syncSuccessHandler += (sender, e) =>
                {
                    var dataset = (Dataset) sender;
                    string syncedDatasetName = dataset.Metadata != null ? dataset.Metadata.DatasetName : "un-named";
                    Logger.Info("Successfully synced the merged data set " + syncedDatasetName + " prior to deletion", "cyan");
                    dataset.Delete();
                    // Swapping the handlers makes the second sync's success dispose the dataset
                    // rather than delete it again.
                    dataset.OnSyncSuccess -= syncSuccessHandler;
                    dataset.OnSyncSuccess += (sender2, e2) =>
                    {
                        Dataset datasetToDelete = (Dataset) sender2;
                        Logger.Info("Successfully pushed the delete of the merged dataset via sync", "cyan");
                        datasetToDelete.Dispose();
                    };
                    dataset.SynchronizeAsync();
                };
                dataSet.OnSyncSuccess += syncSuccessHandler;
                // A failure at either sync disposes the dataset. The method itself returns true
                // before any of these syncs finish.
                dataSet.OnSyncFailure += (sender, e) => ((Dataset) sender).Dispose();
                dataSet.SynchronizeAsync();
            }

            Logger.Info("End of Datasets", "cyan");   
            return true;
        }

        #region exceptions
        public class BadHashException : Exception
        {
            public BadHashException(string message): base(message) { }
        }

        /// <summary>
        /// PersistentData catches this type separately and raises its incompatible-save event
        /// instead of the corrupt-data event.
        /// </summary>
        public class GameSaveIncompatibilityException : Exception
        {
            public GameSaveIncompatibilityException(string message) : base(message) { }
        }
        #endregion
    }
}
