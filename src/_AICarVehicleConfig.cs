/*
 * Serializable data holders for an AI car: its navigation path state, its physical and control
 * settings, and its per-frame inputs and readings. None of them has logic.
 */
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine;

[System.Serializable]
public class AICarVehicleData
{
    /// <summary>
    /// Path is an auto-property, so Unity does not serialize it, unlike the fields around it.
    /// </summary>
    public NavMeshPath Path { get; set; }
    public int CurPathId;
    public int CornerId;

    public List<Vector3> GeneratedPath = new List<Vector3>();
    
    public bool HasReachedDestination;
    public bool HasPathGenerated;

    /// <summary>
    /// Horizontal radius in which a path corner counts as reached.
    /// </summary>
    public float DistanceToReachWaypoint = 15;
}

[System.Serializable]
public class AICarVehicleConfig
{
    public Vector3 CenterOfMass;

    public List<Transform> WheelTransforms = new List<Transform>();
    public List<Vector3> FrontWheelsInitalRotations = new List<Vector3>();
    public List<Vector3> RearWheelsInitialRotations = new List<Vector3>();
    public List<WheelCollider> FrontWheels = new List<WheelCollider>();
    public List<WheelCollider> RearWheels = new List<WheelCollider>();

    public float ForwardStiffness;
    public float SidewaysStiffness;
    public float DamageTaken;

    public float RigidbodyDrag = 0.05f;

    /// <summary>
    /// The Header attribute only adds a label in the Unity inspector and does not change the data.
    /// </summary>
    [Header("Control Related Config")]
    public float MaxSteer = 20;
    public float MaxSpeed = 80;

    /// <summary>
    /// Both are fractions on a 0..1 scale, unlike MaxSteer and MaxSpeed.
    /// </summary>
    public float SpeedPercentLimitSteer = 0.7f;
    public float MaxSteerLimit = 0.9f;

    public float Slip = 1;
    public float Drag = 1;

    public float ForceAmount = 5500;
}

[System.Serializable]
public class AICarInputs
{
    /// <summary>
    /// Filled per frame by the AI driver.
    /// </summary>
    public float InputAcceleration;
    public float InputBrake;
    public float InputHorizontal;
    public float InputVertical;
    public float InputNitro;

    public bool IsHandbrakeActive;

    public float Speed;
    public float SpeedPercent;

    public float WantedRPM;
    public float RPMPercent;

    public float RaycastHorizontalAdjustment;
    public float RaycastSpeedAdjustment;

    /// <summary>
    /// Holds the reverse request and its timer.
    /// </summary>
    public bool WantToReverse;
    public float WantToReverseTimer;
}
