using UnityEngine;

/// <summary>
/// A full-screen blocker that takes every tap while something is in progress, with an optional
/// message.
/// </summary>
public class InputThief : MonoBehaviour
{
	public static InputThief Instance;

	public GameObject Blocker;
	public UILabel MessageLabel;

	private float _hideTime = -1f;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (_hideTime >= 0f && Time.time >= _hideTime)
		{
			Deactivate(true);
		}
	}

	/// <summary>
	/// Shows the blocker with the message; it hides itself after the given seconds.
	/// </summary>
	public void Activate(LocalizedString message, float seconds)
	{
		MessageLabel.text = message;
		Blocker.SetActive(true);
		_hideTime = Time.time + seconds;
	}

	/// <summary>
	/// Blocks taps with nothing shown, until Deactivate.
	/// </summary>
	public void ActivateHidden()
	{
		MessageLabel.text = string.Empty;
		Blocker.SetActive(true);
		_hideTime = -1f;
	}

	public void Deactivate(bool immediate)
	{
		Blocker.SetActive(false);
		_hideTime = -1f;
	}
}
