// Stand-in for Amazon.CognitoIdentity: no sign-in service; the identity is a local anonymous id kept under persistent data.
using System;
using System.IO;
using UnityEngine;

namespace Amazon.CognitoIdentity
{
	public class CognitoAWSCredentials
	{
		string m_IdentityId;

		public string GetIdentityId()
		{
			if (m_IdentityId != null) return m_IdentityId;
			string file = Path.Combine(Application.persistentDataPath, "cognito-identity");
			if (!File.Exists(file)) File.WriteAllText(file, "local:" + Guid.NewGuid().ToString("D"));
			return m_IdentityId = File.ReadAllText(file);
		}
	}
}
