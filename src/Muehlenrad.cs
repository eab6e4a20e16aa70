using UnityEngine;

public class Muehlenrad : MonoBehaviour
{
    private Transform thisTransform;

    private void Start()
    {
        thisTransform = transform;
    }

    //Method: Update
    //Called every frame on every GameObject or script instance on which this script or instance is attached (if active).
    private void Update()
    {
        // Spins about local Z at 10 degrees per second, whatever the frame rate.
        thisTransform.Rotate(0, 0, Time.deltaTime*10);
    }
}
