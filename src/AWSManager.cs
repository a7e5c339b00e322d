using System;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;
using UnityEngine;

/// <summary>
/// Holds the player's Cognito identity and the sync manager the save is kept with.
/// </summary>
public class AWSManager : MonoBehaviour
{
	public static AWSManager Instance;
	public static event Action OnIdentityChange;

	public CognitoSyncManager SyncManager;
	private CognitoAWSCredentials _credentials;

	void Awake()
	{
		Instance = this;
		_credentials = new CognitoAWSCredentials();
		SyncManager = new CognitoSyncManager(_credentials);
	}

	public string GetCognitoId()
	{
		return _credentials.GetIdentityId();
	}
}
