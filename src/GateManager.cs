/*
 * Animates the starting gates. OpenGates swings each front gate 45 degrees over 0.2 s, starting
 * one gate per frame and all left gates before the right ones. ShutGateAtLaneNumber returns one
 * lane's rear gate pair to zero local rotation.
 */
using UnityEngine;
using DG.Tweening;

public class GateManager : MonoBehaviour
{
	public static GateManager Instance;

	public InGameGateMover GateMover;

	public Transform[] FrontGatesLeft;
	public Transform[] FrontGatesRight;
	
	public Transform[] RearGatesLeft;
	public Transform[] RearGatesRight;
	
	void Awake()
	{
		Instance = this;
	}

	public void MoveGateFromTrack()
	{
		GateMover.HideGate();
	}

	public void OpenGates()
	{
		StartCoroutine(DoOffsetGateOpening());
	}

	System.Collections.IEnumerator DoOffsetGateOpening()
	{
		for (int i = 0; i < FrontGatesLeft.Length; i++)
		{
			FrontGatesLeft[i].DORotate(new Vector3(0f, -45f, 0f), 0.2f, RotateMode.LocalAxisAdd);
				
			yield return new WaitForEndOfFrame();
		}

		for (int i = 0; i < FrontGatesRight.Length; i++)
		{
			FrontGatesRight[i].DORotate(new Vector3(0f, 45f, 0f), 0.2f, RotateMode.LocalAxisAdd);
			
			yield return new WaitForEndOfFrame();
		}
	}

	public void ShutGateAtLaneNumber(int lane)
	{
		// Lanes are 1-based, so lane 1 uses index 0; lane 0 or a lane past the array length
		// throws.
		RearGatesLeft[lane - 1].DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f, RotateMode.Fast);
		RearGatesRight[lane - 1].DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f, RotateMode.Fast);
	}
}
