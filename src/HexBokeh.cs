using UnityEngine;

/// <summary>
/// The intro cameras' depth-of-field effect; headless nothing is drawn, so it is only switched on and off.
/// </summary>
public class HexBokeh : MonoBehaviour
{
}
