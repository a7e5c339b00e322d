using UnityEngine;

/// <summary>
/// Base behaviour whose Awake and Start hand on to TTAwake and TTStart.
/// </summary>
public class TTMonoBehaviour : MonoBehaviour
{
	protected void Awake()
	{
		TTAwake();
	}

	protected void Start()
	{
		TTStart();
	}

	protected virtual void TTAwake()
	{
	}

	protected virtual void TTStart()
	{
	}
}
