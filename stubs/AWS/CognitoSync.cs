// Stand-in for Amazon.CognitoSync.SyncManager: each dataset is kept in a local JSON file under persistent
// data, so saves survive a restart; a sync has no remote to reach and succeeds on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.CognitoIdentity;
using Newtonsoft.Json;
using UnityEngine;

namespace Amazon.CognitoSync.SyncManager
{
	public class CognitoSyncManager
	{
		readonly CognitoAWSCredentials m_Credentials;

		public CognitoSyncManager(CognitoAWSCredentials credentials) { m_Credentials = credentials; }

		public Dataset OpenOrCreateDataset(string datasetName)
		{
			string dir = Path.Combine(Application.persistentDataPath, "cognito");
			Directory.CreateDirectory(dir);
			return new Dataset(datasetName, Path.Combine(dir, m_Credentials.GetIdentityId().Replace(':', '_') + "." + datasetName + ".json"));
		}
	}

	public class DatasetMetadata
	{
		public string DatasetName { get; internal set; }
	}

	public class Record
	{
		public Record(string key, string value, long syncCount) { Key = key; Value = value; SyncCount = syncCount; }
		public string Key { get; private set; }
		public string Value { get; private set; }
		public long SyncCount { get; private set; }
	}

	public class SyncConflict
	{
		public SyncConflict(Record remoteRecord, Record localRecord) { RemoteRecord = remoteRecord; LocalRecord = localRecord; }
		public string Key { get { return RemoteRecord.Key; } }
		public Record RemoteRecord { get; private set; }
		public Record LocalRecord { get; private set; }
		public Record ResolveWithRemoteRecord() { return RemoteRecord; }
		public Record ResolveWithLocalRecord() { return LocalRecord; }
	}

	public class SyncSuccessEventArgs : EventArgs
	{
		public SyncSuccessEventArgs(List<Record> updatedRecords) { UpdatedRecords = updatedRecords; }
		public List<Record> UpdatedRecords { get; private set; }
	}

	public class SyncFailureEventArgs : EventArgs
	{
		public SyncFailureEventArgs(Exception exception) { Exception = exception; }
		public Exception Exception { get; private set; }
	}

	public class SyncManagerException : Exception
	{
		public SyncManagerException(string message, Exception inner = null) : base(message, inner) { }
	}
	public class NetworkException : SyncManagerException { public NetworkException(string message) : base(message) { } }
	public class DataConflictException : SyncManagerException { public DataConflictException(string message) : base(message) { } }
	public class DataStorageException : SyncManagerException { public DataStorageException(string message, Exception inner = null) : base(message, inner) { } }

	public class Dataset : IDisposable
	{
		public delegate bool SyncConflictDelegate(Dataset dataset, List<SyncConflict> conflicts);
		public delegate bool DatasetDeletedDelegate(Dataset dataset);
		public delegate bool DatasetMergedDelegate(Dataset dataset, List<string> datasetNames);

		public event EventHandler<SyncSuccessEventArgs> OnSyncSuccess;
		public event EventHandler<SyncFailureEventArgs> OnSyncFailure;
		/// <summary>
		/// In this stub OnSyncConflict, OnDatasetDeleted and OnDatasetMerged are never called,
		/// unlike the AWS SDK, which calls them during a sync when the remote reports a conflict, a
		/// deleted dataset or a merged dataset.
		/// </summary>
		public SyncConflictDelegate OnSyncConflict;
		public DatasetDeletedDelegate OnDatasetDeleted;
		public DatasetMergedDelegate OnDatasetMerged;

		readonly string m_File;
		Dictionary<string, string> m_Records;
		bool m_Disposed;

		internal Dataset(string name, string file)
		{
			Metadata = new DatasetMetadata { DatasetName = name };
			m_File = file;
			m_Records = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		public DatasetMetadata Metadata { get; private set; }

		public string Get(string key)
		{
			string value;
			return m_Records.TryGetValue(key, out value) ? value : null;
		}

		public void Put(string key, string value)
		{
			m_Records[key] = value;
			File.WriteAllText(m_File, JsonConvert.SerializeObject(m_Records));
		}

		public void Delete()
		{
			m_Records.Clear();
			File.Delete(m_File);
		}

		public void Resolve(List<Record> remoteRecords)
		{
			foreach (Record r in remoteRecords) Put(r.Key, r.Value);
		}

		public void SynchronizeAsync()
		{
			Engine.Post(() => {
				if (m_Disposed) return;
				if (OnSyncSuccess != null) OnSyncSuccess(this, new SyncSuccessEventArgs(new List<Record>()));
			});
		}

		public void Dispose() { m_Disposed = true; }
	}
}
