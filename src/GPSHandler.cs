/*
 * Draws a route line from the player to a destination. SetDestination arms a request; LateUpdate
 * then either draws a straight two-point line, or snaps a NavMeshAgent onto the navmesh near the
 * player and asks it for a path to the destination. Up to MaxCornersToProcess corners are then
 * copied into the LineRenderer at the fixed height LineYPosition. HasPathBeenDrawn is set at the
 * end of the frame by a coroutine, and after five frames with no usable path the request is
 * dropped. Colours go to the material GPSMat and are written only when they differ.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;

public class GPSHandler : MonoBehaviour
{
    public NavMeshAgent NavAgent;
    public LineRenderer GPSTrail;
    public Material GPSMat;
    public float LineYPosition = 100f;
    public int MaxCornersToProcess = 10;

    public Color SuspectColorGround;
    public Color SuspectColorFlying;

    /// <summary>
    /// Counts LateUpdate frames with no usable path; SetDestination resets it.
    /// </summary>
    private int PathNotCreatedFrames = 0;

    public bool IsExactLocationUsed { get; set; }
    public bool DrawDirectlyToDestination { get; set; }

    public bool HasValidPosition { get; set; }
    public bool HasValidDestination { get; set; }

    public bool HasPathBeenDrawn { get; private set; }
    public bool IsPathBeingDrawn { get; private set; }
    public Vector3 ActiveDestination { get; set; }

    private void Awake()
    {
        SetGPSState(false);
    }

    /// <summary>
    /// Shows or hides the line; the agent is stopped or resumed only after a position has been
    /// validated, so the call from Awake toggles just the renderer.
    /// </summary>
    public void SetGPSState(bool Active)
    {
        GPSTrail.enabled = Active;

        if (HasValidPosition)
        {
            if (Active)
            {
                NavAgent.Stop();
            }
            else
            {
                NavAgent.Resume();
            }
        }
    }

    /// <summary>
    /// IDs other than 0, 1 and 2 leave the colour unchanged.
    /// </summary>
    public void SetGPSColour(int ID)
    {
        switch (ID)
        {
            case 0:
                //Red
                SetGPSColour(new Color(1, 0, 0));
                break;

            case 1:
                //Green
                SetGPSColour(new Color(0.11f, 1, 0));
                break;

            case 2:
                //Orange
                SetGPSColour(new Color(1, 102f / 255, 0));
                break;
        }
    }

    /// <summary>
    /// With SkipColourCheck the colour is written without comparing it to the current one.
    /// </summary>
    public void SetGPSColour(Color RequestedColour, bool SkipColourCheck)
    {
        if (!SkipColourCheck) SetGPSColour(RequestedColour);
        else GPSMat.SetColor("_Color", RequestedColour);
    }

    /// <summary>
    /// Reads the material colour first and writes only on a change.
    /// </summary>
    public void SetGPSColour(Color RequestedColour)
    {
        Color CurrentColour = GPSMat.GetColor("_Color");
        if (CurrentColour != RequestedColour)
        {
            GPSMat.SetColor("_Color", RequestedColour);
        }
    }


    /// <summary>
    /// Starts a new route request and clears both validity flags, so LateUpdate checks each
    /// endpoint against the navmesh again.
    /// </summary>
    public void SetDestination(Vector3 WantedDestination, bool ForceRun = true, bool UseDirectPath = false, bool UseExactLocation = false)
    {
        // A request still in progress is replaced only when ForceRun is true, which is the
        // default.
        if (HasPathBeenDrawn == false && IsPathBeingDrawn == true && ForceRun == false) return;

        IsExactLocationUsed = UseExactLocation;

        HasPathBeenDrawn = false;
        IsPathBeingDrawn = true;
        DrawDirectlyToDestination = UseDirectPath;

        ActiveDestination = WantedDestination;

        HasValidPosition = false;
        HasValidDestination = false;

        PathNotCreatedFrames = 0;

        SetGPSState(true);
    }

    /// <summary>
    /// Does work only while a request is pending; the line width is refreshed on every pending
    /// frame.
    /// </summary>
    private void LateUpdate()
    {
        if (!LevelManager.Instance.IsInLevel) return;
        if (!NavAgent.isActiveAndEnabled) return;

        Vector3 PlayerPosition = LevelManager.Instance.PlayerFlightHandler.transform.position;

            if (IsPathBeingDrawn && !HasPathBeenDrawn)
            {
                if (DrawDirectlyToDestination)
                {
                    // The direct mode finishes in a single frame, with no navmesh use.
                    SetGPSColour(SuspectColorFlying);

                    GPSTrail.SetVertexCount(2);
                    GPSTrail.SetPosition(0, new Vector3(PlayerPosition.x, LineYPosition, PlayerPosition.z));
                    GPSTrail.SetPosition(1, new Vector3(ActiveDestination.x, LineYPosition, ActiveDestination.z));

                    IsPathBeingDrawn = false;
                    HasPathBeenDrawn = true;
                }
                else
                {
                    SetGPSColour(SuspectColorGround);

                    //Make sure that both the position and the destination is inside/near to the navmesh
                    if (!HasValidPosition)
                        HasValidPosition = ValidatePosition(PlayerPosition, ValidationType.Position, 500f);

                    // Each endpoint is validated once and the flag stays set across frames; the
                    // position is handled first because validating it warps the agent before the
                    // destination is set on it.
                    if (!HasValidDestination)
                        HasValidDestination = ValidatePosition(ActiveDestination, ValidationType.Destination, 500f);

                    if (HasValidPosition && HasValidDestination)
                    {
                        NavMeshPath Path = NavAgent.path;

                        // While the agent has no path yet, or the path is invalid, the frame
                        // counts toward giving up.
                        if (NavAgent.hasPath && Path.status != NavMeshPathStatus.PathInvalid)
                        {
                            // Corners beyond MaxCornersToProcess are dropped, so a long route ends
                            // at the last kept corner instead of the destination.
                            int PointCount = Mathf.Clamp(Path.corners.Length, 0, MaxCornersToProcess);
                            GPSTrail.SetVertexCount(PointCount);

                            for (int point = 0; point < PointCount; point++)
                            {
                                // With exact location, the first and last points are replaced by
                                // the player's position and the requested destination instead of
                                // the navmesh corners; with a single corner, only the player's
                                // position is written.
                                if (IsExactLocationUsed)
                                {
                                    if (point == 0 || point == PointCount - 1)
                                    {
                                        if (point == 0)
                                        {
                                            GPSTrail.SetPosition(point, new Vector3(PlayerPosition.x, LineYPosition, PlayerPosition.z));
                                        }
                                        else if (point == PointCount - 1)
                                        {
                                            GPSTrail.SetPosition(point, new Vector3(ActiveDestination.x, LineYPosition, ActiveDestination.z));
                                        }

                                        continue;
                                    }
                                }

                                Vector3 Curve = Path.corners[point];
                                GPSTrail.SetPosition(point, new Vector3(Curve.x, LineYPosition, Curve.z));
                            }

                            // IsPathBeingDrawn clears now but HasPathBeenDrawn only at the end of
                            // the frame, so for that short span both are false and SetDestination
                            // accepts any call.
                            IsPathBeingDrawn = false;
                            StartCoroutine(MarkPathDrawn());
                        }
                        else
                        {
                            NotifyInvalidPath();
                        }
                    }
                }

                // The width is 5 at zoom 1 and scales with the minimap zoom, falling back to 1
                // when there is no minimap.
                GPSTrail.SetWidth(5f * (MinimapManager.Instance != null ? MinimapManager.Instance.ZoomLevel : 1f),
                    5f * (MinimapManager.Instance != null ? MinimapManager.Instance.ZoomLevel : 1f));
            }

    }

    private IEnumerator MarkPathDrawn()
    {
        yield return new WaitForEndOfFrame();
        HasPathBeenDrawn = true;
    }

    /// <summary>
    /// After five failed frames the request stops being processed; the line keeps whatever vertices
    /// it had.
    /// </summary>
    private void NotifyInvalidPath()
    {
        PathNotCreatedFrames++;
        if (PathNotCreatedFrames >= 5)
        {
            IsPathBeingDrawn = false;
        }
    }

    public enum ValidationType { Position, Destination }
    /// <summary>
    /// Snaps the point to the nearest navmesh within MaxDistance using area mask 1. A position
    /// warps the agent there and a destination is set as its target, and the call returns that
    /// operation's result, or false when no navmesh is near.
    /// </summary>
    private bool ValidatePosition(Vector3 Position, ValidationType Type, float MaxDistance = 500f)
    {
        NavMeshHit Hit;

        if (NavMesh.SamplePosition(Position, out Hit, MaxDistance, 1))
        {
            switch (Type)
            {
                case ValidationType.Position:
                    return NavAgent.Warp(Hit.position);

                case ValidationType.Destination:
                    return NavAgent.SetDestination(Hit.position);
            }
        }

        return false;
    }

}
