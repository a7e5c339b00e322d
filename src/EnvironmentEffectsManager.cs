using UnityEngine;

/// <summary>
/// The race scene's set dressing. Headless there is nothing to stream in, so it is ready once started.
/// </summary>
public class EnvironmentEffectsManager : MonoBehaviour
{
	public static EnvironmentEffectsManager Instance;

	public Transform GateFrame;

	[HideInInspector]
	public bool IsLoadingComplete;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		IsLoadingComplete = true;
	}

	/// <summary>
	/// Reverse races mirror the whole view; mirroring the gate frame back keeps its numbers readable.
	/// </summary>
	public void ReverseGateFrame()
	{
		Vector3 scale = GateFrame.localScale;
		GateFrame.localScale = new Vector3(-scale.x, scale.y, scale.z);
	}
}
