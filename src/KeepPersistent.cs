/*
 * Keeps the GameObject it is attached to alive across scene loads.
 */
using UnityEngine;

public class KeepPersistent : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
