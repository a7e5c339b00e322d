using UnityEngine;

/// <summary>
/// A training button of the foal screen; Id names its activity in the training data.
/// </summary>
public class TrainingButton : MonoBehaviour
{
	public string Id;
}
