using UnityEngine;

public class BarnCameraHelper : MonoBehaviour {

    // The rotation speed
    public float rotationSpeed = 6.0f;

    // The lerp speed
    public float lerpSpeed = 3.25f;

    // Use this for initialization
    void Awake()
    {

    }

    void OnDestroy()
    {
    }

    public void StartDragging()
    {
    }

    public void StopDragging()
    {
    }

    // Update is called once per frame
    void LateUpdate()
    {
    }
}
