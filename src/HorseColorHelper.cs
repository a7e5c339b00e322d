/*
 * Declares a component whose Start and Update bodies are empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class HorseColorHelper : MonoBehaviour {

	#region Properties

	#endregion

	#region Delegates & Events

	#endregion

	#region Unity Methods

	void Start() {
		
	}
	
	void Update() {
		
	}

	#endregion

	#region Public Methods

	#endregion

	#region Private Methods

	#endregion

	#region Coroutines & IEnumerators

	#endregion
}
