/*
 * Defines an exception type that carries no message, data or inner exception.
 */
using UnityEngine;
using System;

namespace RenmeTec
{
	public class AssetBundleDownloadFailedException : Exception
	{
		public AssetBundleDownloadFailedException()
		{
		}
	}
}
