/*
 * Holds inspector-set references to one vehicle's wheels, horn, collider, AI handler, rigidbody
 * and hazard-light objects; it has no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehicleRefData : MonoBehaviour
{
    public List<Transform> Wheels = new List<Transform>();

    public AudioSource HornAudio;
    public GameObject ColliderObj;
    public AICarHandler CarHandlerScript;
    public Rigidbody Rigidbody;
    public Transform HazardLightsOff, HazardLightsOn;
}
