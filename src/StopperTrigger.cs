/*
 * Records the last trigger collider entered whose name contains "PegCollider", and returns null
 * until one is entered. The physics flag is only stored.
 */
using System;
using UnityEngine;

public class StopperTrigger: MonoBehaviour 
{
	private Collider _lastCollider;
	private bool _useRealPhysics;

	private void OnTriggerEnter(Collider coll)
	{
		if (coll != _lastCollider)
		{
			if (coll.name.Contains("PegCollider"))
			{
				_lastCollider = coll;
			}
			
		}
	}

	public void SetPhysics(bool enabled)
	{
		_useRealPhysics = enabled;
	}

	public Collider GetLastCollider()
	{
		return _lastCollider;
	}

	public void Reset()
	{
	}
}
