/*
 * An empty MonoBehaviour: it declares no fields or methods and adds no behavior.
 */
using UnityEngine;

public class GameplayManager : MonoBehaviour 
{
}
