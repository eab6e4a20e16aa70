/*
 * Flies a wheeled rigidbody vehicle once its wings are deployed. Each frame Update measures
 * forward speed and altitude drop, drains fuel by the distance covered, drives the wind audio and,
 * while the wings are out, turns throttle input into EngineTarget. FixedUpdate then runs two
 * rotation passes and the lift force when the vehicle is fast enough or airborne. Only with no
 * grounded wheels does it set IsFlying, damp velocity and push the body forward by EngineTarget.
 * Input comes from an attached AIController if there is one, otherwise from InputManager and the
 * RotateAxis value set through SetRotareAxis.
 */
using UnityEngine;
using EVP;


public class FlightHandler : MonoBehaviour
{
    public Rigidbody SelfRigidbody { get; set; }
    public VehicleController CurrentVehicleController { get; set; }
    public VehicleDamage SelfVehicleDamage { get; set; }

    public WingStateHandler WingHandler;
    public WaterCollisionHandler SelfWaterCollisionHandler { get; set; }
    public VehicleAudio SelfVehicleAudio { get; set; }

    public AudioSource WindSource;
    public AudioSource NitroLoop;

    /// <summary>
    /// Scaled by EngineTarget and Time.deltaTime as a VelocityChange, so mass is ignored; at a 0.02
    /// s step with EngineTarget 0.7 each airborne step adds 4500 * 0.7 * 0.02 = 63 units/s of
    /// forward velocity before damping.
    /// </summary>
    public float PlaneForce = 4500f;

    public float UpLiftValue = 0f; //Value of upforce produced by speed
    /// <summary>
    /// CalculateUpLift multiplies the body's weight by this value, so at full lift the upward force
    /// is five times the pull of gravity.
    /// </summary>
    public float AntiGravAdjustment = 5f; //IMPORTANT - The amount of percentage of gravities power used for lift interpolation

    public float EngineTarget = 0f; //Assigned automaticaly by input 
    public float FallingSpeed = 0f; //How quickly we are falling to the ground
    
    /// <summary>
    /// Both rotation passes lerp this toward their roll force and add it to the angular velocity
    /// target while airborne; ResetVehicle zeroes it.
    /// </summary>
    public Vector3 PlaneRollValue = Vector3.zero; //Store for bounce back
    /// <summary>
    /// Degrees per second for RotateCar, multiplied by RotateAxis, which also serves as the
    /// player's yaw input in DoRotationsUpAx.
    /// </summary>
    private float rotSpeed = 20;
    private float zrot;
    public float RotateAxis;

    /// <summary>
    /// Multiplies velocity on every airborne physics step; at 50 steps a second, 0.96 leaves about
    /// 13% of the velocity after one second if no other force acts.
    /// </summary>
    public float DampenAmount = 0.96f;
    /// <summary>
    /// Read by both rotation passes, through its fourth power, to scale rotation rate, and to limit
    /// how far the AI may pitch down.
    /// </summary>
    public float EnginePercent;
    /// <summary>
    /// Signed forward speed in local space, so it is negative when moving backwards and every speed
    /// threshold then fails.
    /// </summary>
    public float PlaneSpeed;
    /// <summary>
    /// World height sampled once per Update; the drop from PrevFixedAltitude gives FallingSpeed.
    /// </summary>
    public float FixedAltitude;
    public float PrevFixedAltitude;

    public bool IsAIControlled { get; set; }
    public bool IsFlying { get; set; }

    public bool DoFullRotations = true;

    public AIController SelfAIController { get; set; }

    public float PlayerRollInput;
    public float PlayerPitchInput;
    public float PlayerRotInput;
    public Vector2 PlayerInput;

    /// <summary>
    /// Built in DoRotations and read again by DoRotationsUpAx in the same physics step, which
    /// scales it by NormalisedSpeed for players.
    /// </summary>
    public Vector3 PitchAdjustment;

    /// <summary>
    /// Target angular velocity that each rotation pass rebuilds from zero and lerps the rigidbody
    /// toward.
    /// </summary>
    public Vector3 OutputAngularVelocity;


    /// <summary>
    /// Every component comes from this GameObject; WingHandler is not fetched here and must already
    /// be assigned, because Start calls ResetVehicle, which uses it.
    /// </summary>
    private void Awake()
    {
        this.SelfAIController = GetComponent<AIController>();

        this.CurrentVehicleController = GetComponent<VehicleController>();

        this.SelfVehicleDamage = GetComponent<VehicleDamage>();

        this.SelfWaterCollisionHandler = GetComponent<WaterCollisionHandler>();

        this.SelfVehicleAudio = GetComponent<VehicleAudio>();

        this.IsAIControlled = SelfAIController != null;

        this.SelfRigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Runs after Awake has cached the rigidbody, damage and AI components that ResetVehicle needs.
    /// </summary>
    private void Start()
    {
        ResetVehicle();
    }

    /// <summary>
    /// Stops all motion and keeps only the heading, levelling pitch and roll.
    /// </summary>
    public void FlipVehicle()
    {
        SelfRigidbody.velocity = Vector3.zero;
        SelfRigidbody.angularVelocity = Vector3.zero;

        // Maps yaw into the -180 to 180 range, e.g. 270 becomes -90, which is the same heading.
        float Direction = GetFixedDegrees(transform.rotation.eulerAngles.y);
        transform.rotation = Quaternion.Euler(new Vector3(0f, Direction, 0f));
    }

    /// <summary>
    /// Clears flight state, folds the wings, switches off the jet, resets the AI if present and
    /// repairs the vehicle.
    /// </summary>
    public void ResetVehicle()
    {
        this.UpLiftValue = 0f;
        this.EngineTarget = 0f;
        this.FallingSpeed = 0f;


        this.PlaneRollValue = Vector3.zero;

        // The wind source is started at zero volume so that Update only has to change its volume
        // and pitch afterwards.
        if(WindSource != null)
        {
            if(WindSource.isActiveAndEnabled)
            {
                WindSource.Play();
                WindSource.volume = 0f;
            }
        }

        SelfRigidbody.velocity = Vector3.zero;
        SelfRigidbody.angularVelocity = Vector3.zero;

        // The jet is switched off separately, so it is cleared even when the wings are already
        // folded.
        WingHandler.SetWingState(false);
        WingHandler.SetJetEngineState(false); //Ensure it gets turned off even if player is on the ground

        if (IsAIControlled)
            SelfAIController.ResetVehicle();

        SelfVehicleDamage.Repair();
    }

    /// <summary>
    /// Per-frame work: measurement, fuel, audio, then engine target; FixedUpdate reads the
    /// PlaneSpeed computed here.
    /// </summary>
    private void Update()
    {
        // Only the player's own vehicle moves the minimap self marker, placed 20 units ahead of
        // it.
        if(!IsAIControlled)
        {
            MinimapManager.Instance.SetMarkerLocation(MinimapManager.MarkerType.SelfMarker, LevelManager.Instance.PlayerMarkerID, 
                (transform.position + (transform.forward * 20)));

        }

        // Speed is computed before draining fuel, so the drain uses this frame's speed times frame
        // time, i.e. distance.
        CalculateSpeed();
        FuelManager.Instance.DrainFuel(PlaneSpeed * Time.deltaTime);
        CalculateAltitude();

        // Engine audio and wind audio swap on IsFlying, which FixedUpdate sets.
        if (WindSource != null)
        {
            if (IsFlying)
            {
                SelfVehicleAudio.enabled = false;
                // The speed term plus up to 0.2 from falling is clamped to 0..1 and halved, e.g.
                // speed 30 and FallingSpeed 50 give 0.5 + 0.2 = 0.7, so the volume is 0.35; the
                // maximum is 0.5.
                WindSource.volume = Mathf.Clamp01((PlaneSpeed / 60) + Mathf.Clamp(FallingSpeed / 200, 0, 0.2f)) / 2;
                WindSource.pitch = Random.Range(0.95f, 1.05f);
            }
            else
            {
                SelfVehicleAudio.enabled = true;
                WindSource.volume = 0f;
            }
        }

        // EngineTarget is updated only while the wings are deployed; otherwise it keeps its last
        // value.
        if (CurrentVehicleController == null) return;
        if (!WingHandler.IsWingsDeployed) return;

        UpdateEngineTarget();
    }

    /// <summary>
    /// IsFlying is cleared first so that it stays true only on steps where this method confirms
    /// airborne flight.
    /// </summary>
    private void FixedUpdate()
    {
        IsFlying = false;

        if (CurrentVehicleController == null) return;
        if (!WingHandler.IsWingsDeployed) return; //We don't actually want to later on do stuff with physics if the player is not flying

        // Below 10 units/s nothing happens; on the ground the vehicle also needs a normalised
        // speed of 0.35 (21 units/s) before it responds, while in the air 10 is enough.
        if (PlaneSpeed >= 10)
        {
            if (PlaneSpeed / 60 >= 0.35f || CurrentVehicleController.groundedWheels <= 0)
            {
                // Both passes lerp angularVelocity toward their own target, so the second pass
                // works on the result of the first.
                DoRotations();

                DoRotationsUpAx();

                CalculateUpLift();

                if (CurrentVehicleController.groundedWheels <= 0)
                {
                    IsFlying = true;

                    // Damping runs before the forward push, so the new thrust is not reduced on
                    // the step it is added.
                    DampenPlane();

                    //Forward force
                    SelfRigidbody.AddForce((SelfRigidbody.transform.forward * PlaneForce * EngineTarget) * Time.deltaTime,
                        ForceMode.VelocityChange);
                }
            }
        }
    }

    /// <summary>
    /// Builds a target angular velocity from roll and pitch input: pitch around transform.right,
    /// roll along transform.forward, a self-righting roll when there is no horizontal input, and,
    /// in the air, a world-up yaw proportional to bank.
    /// </summary>
    private void DoRotations()
    {
        //Reset our output angular velocity back to 0
        OutputAngularVelocity = Vector3.zero;

        // Rate scale from engine power: EnginePercent to the fourth power clamped to 0.2..0.45,
        // relative to a 0.033 s frame; e.g. EnginePercent 0.8 gives 0.41, times 0.02/0.033 is
        // about 0.25.
        float EditedDeltaTime = Mathf.Clamp(Mathf.Pow(EnginePercent, 4), 0.2f, 0.45f) * (Time.deltaTime / 0.033f);

        float Row;
        float Pitch;
        float Yaw;

        //We want it to start rolling the plane as soon as we hit the motor
        //We can't do this with gravity as it is tied to the .mass (shared over all entities)
        //So we use vector adjustment each fixedframe to start the vehicle rolling
        Vector3 RollForce = Vector3.zero;

        if (IsAIControlled)
        {
            PlayerInput.x = Mathf.Clamp(SelfAIController.WantedHorizontal, -1f, 1f);
            // The AI's downward pitch is limited by engine power, e.g. EnginePercent 0.5 allows
            // vertical input from -0.5 to 1.
            PlayerInput.y = Mathf.Clamp(SelfAIController.WantedVertical, -1f * Mathf.Clamp(EnginePercent, 0.25f, 1f), 1f);

            Row = (DoFullRotations == true ? 10f : 7f) * EditedDeltaTime;
            Pitch = (DoFullRotations == true ? 0.02f : 0.1f) * EditedDeltaTime;
            Yaw = 7f * EditedDeltaTime;
        }
        else
        {
            // The default label shares the joystick case, so any other control method is read as
            // joystick input.
            switch (GameManager.Instance.SelectedControlMethod)
            {
                default:
                case GameManager.ControlMethods.Joystick:

                    PlayerInput.x = Mathf.Clamp(InputManager.Instance.GetAxis("Horizontal"), -1f, 1f);
                    PlayerInput.y = Mathf.Clamp(InputManager.Instance.GetAxis("Vertical"), -1f, 1f);

                    Row = (DoFullRotations == true ? 3f : 0.5f) * EditedDeltaTime;
                    Pitch = (DoFullRotations == true ? 0.02f : 0.1f) * EditedDeltaTime;
                    Yaw = 7f * EditedDeltaTime;

                    break;

                case GameManager.ControlMethods.Tilt:

                    // Tilt input is amplified before clamping, so a vertical tilt of 0.25 already
                    // gives full pitch.
                    PlayerInput.x = Mathf.Clamp(InputManager.Instance.GetAxis("Horizontal") * 2, -1f, 1f);
                    PlayerInput.y = Mathf.Clamp(InputManager.Instance.GetAxis("Vertical") * 4, -1f, 1f);

                    Row =  (DoFullRotations == true ? 3f : 0.5f) * EditedDeltaTime;
                    Pitch = (DoFullRotations == true ? 0.02f : 0.01f) * EditedDeltaTime;
                    Yaw = 7f * EditedDeltaTime;

                    break;
            }

        }

        PlayerRollInput = PlayerInput.x;
        PlayerPitchInput = PlayerInput.y;

        float PitchDegrees = GetPitchDegrees();

        float RollDegrees = GetRollDegrees();
        float ValidRollDegrees = DoFullRotations ? 360f : 30f;

        // Roll outside ±90 degrees counts as inverted, which swaps the input that triggers the
        // pitch boost below.
        bool IsUpsideDown = (RollDegrees < -90f || RollDegrees > 90f);

        // Speed normalised so that 60 units/s equals 1.
        float NormalisedSpeed = PlaneSpeed / 60;

        bool IsRightInput = PlayerInput.x > 0f;
        bool IsLeftInput = PlayerInput.x < 0f;
        // Only the vertical flags have a 0.05 dead zone; any nonzero horizontal value counts as
        // roll input.
        bool IsUpInput = PlayerInput.y > 0.05f;
        bool IsDownInput = PlayerInput.y < -0.05f;

        //Add our roll power
        float ZRotation = GetRollPercent(SelfRigidbody.transform.localRotation.eulerAngles.z, IsRightInput ? 1 : IsLeftInput ? 1 : 1);

        // The roll push along forward has magnitude ValidRollDegrees times Pitch; full-rotation
        // mode scales it by the input, while limited mode scales it by the gap between the input
        // and the current roll fraction, e.g. ZRotation 0.2 and input 0.6 give 0.4, and ZRotation
        // 0.8 gives -0.2, pushing back.
        if (IsLeftInput || IsRightInput)
        {
            //Add our roll for our roll val
            RollForce = (Quaternion.identity * SelfRigidbody.transform.forward) *
                        (IsLeftInput && !DoFullRotations ? ValidRollDegrees : -ValidRollDegrees)
                        * Pitch;

            // In limited mode the base sign is positive for left input and negative for right.
            if (DoFullRotations)
            {
                RollForce *= PlayerInput.x;
            }
            else
            {
                if (IsRightInput)
                {
                    if (IsUpsideDown)
                    {
                        RollForce *= PlayerInput.x;
                    }
                    else
                    {
                        RollForce *= ZRotation >= PlayerInput.x ?
                            -(ZRotation - PlayerInput.x)
                            : PlayerInput.x - ZRotation;
                    }
                }
                else if (IsLeftInput)
                {
                    if (IsUpsideDown)
                    {
                        RollForce *= PlayerInput.x;
                    }
                    else
                    {
                        RollForce *= ZRotation >= PlayerInput.x ?
                            -(ZRotation - Mathf.Abs(PlayerInput.x))
                            : Mathf.Abs(PlayerInput.x) - ZRotation;
                    }
                }
            }
        }

        // Both pitch branches OR together, so this is simply IsDownInput when inverted and
        // IsUpInput otherwise.
        bool HasPressedAdjustButton =
            IsUpsideDown ? (PitchDegrees >= 0f && IsDownInput) || (PitchDegrees < 0f && IsDownInput)
                         : (PitchDegrees >= 0f &&   IsUpInput) || (PitchDegrees < 0f &&   IsUpInput);

        //Yaw + up/down
        PitchAdjustment = (Quaternion.identity * SelfRigidbody.transform.right) *
            Yaw * PlayerInput.y;

        // That input raises the pitch rate by 20%.
        PitchAdjustment *= HasPressedAdjustButton ? 1.2f : 1f;
        // Player pitch scales with speed, e.g. at 30 units/s it is halved; AI pitch does not.
        if (!IsAIControlled) PitchAdjustment *= NormalisedSpeed;

        //Add the rotation values to the output
        OutputAngularVelocity += PitchAdjustment;

        // With no roll input the plane pushes back against its roll, e.g. limited mode, roll 15
        // degrees, speed 60 and a 0.02 s step give ModForce 0.025 and a factor of 0.5 * 1 * -0.025
        // * 20000 * 0.02 = -5 along forward.
        if (!IsLeftInput && !IsRightInput)
        {
            //Bounce back return
            float ModForce = (RollDegrees / ValidRollDegrees) / 20;

            RollForce = SelfRigidbody.transform.forward * (0.5f * NormalisedSpeed * -ModForce * 20000) * Time.deltaTime;
        }

        //Visual roll
        RollForce = Vector3.Lerp(RollForce, RollForce + SelfRigidbody.transform.forward, 5f * Time.deltaTime);

        //Add it to our actual visual
        PlaneRollValue = Vector3.Lerp(PlaneRollValue, RollForce, 5f * Time.deltaTime);

        // Banking yaws the plane around world up, in proportion to the roll as a fraction of the
        // valid range.
        if(CurrentVehicleController.groundedWheels <= 0)
        {
            OutputAngularVelocity += Quaternion.identity * (Vector3.up * Row * -(RollDegrees / ValidRollDegrees));
        }

        if(CurrentVehicleController.groundedWheels <= 0)
        {
            if(DoFullRotations)
            {
                OutputAngularVelocity += PlaneRollValue;
            }
            else
            {
                // In limited mode the roll is added only while IsValidRoll accepts the pitch
                // angle; right input uses direction 2, the negative-limit check.
                OutputAngularVelocity = IsValidRoll(transform.localRotation.eulerAngles.x, IsRightInput ? 2 : IsLeftInput ? 1 : 1) ? OutputAngularVelocity + PlaneRollValue : OutputAngularVelocity;
            }
        }

        //Update our output
        SelfRigidbody.angularVelocity = Vector3.Lerp(SelfRigidbody.angularVelocity,
            OutputAngularVelocity, 20 * Time.deltaTime);
    }

    /// <summary>
    /// Turns around local y by -20 * RotateAxis degrees per second; it is not called from this
    /// class.
    /// </summary>
    public void RotateCar()
    {
        transform.Rotate(0, -rotSpeed * RotateAxis * Time.deltaTime, 0);
    }

    /// <summary>
    /// Stores the axis read by RotateCar and, for players, by DoRotationsUpAx.
    /// </summary>
    public void SetRotareAxis(float rotDirection)
    {
        RotateAxis = rotDirection;
    }

    /// <summary>
    /// Same structure as DoRotations, but rolls around transform.up. It is fed by RotateAxis or the
    /// AI horizontal value, takes its roll fraction from the x angle, and reuses the
    /// PitchAdjustment built earlier in the step.
    /// </summary>
    private void DoRotationsUpAx()
    {
        //Reset our output angular velocity back to 0
        OutputAngularVelocity = Vector3.zero;

        float EditedDeltaTime = Mathf.Clamp(Mathf.Pow(EnginePercent, 4), 0.2f, 0.45f) * (Time.deltaTime / 0.033f);

        float Row;
        float Pitch;

        //We want it to start rolling the plane as soon as we hit the motor
        //We can't do this with gravity as it is tied to the .mass (shared over all entities)
        //So we use vector adjustment each fixedframe to start the vehicle rolling
        Vector3 RollForce = Vector3.zero;

        if (IsAIControlled)
        {
            // The AI path also writes PlayerInput.y here, with the same engine-limited range as in
            // DoRotations.
            zrot = Mathf.Clamp(SelfAIController.WantedHorizontal, -1f, 1f);
            PlayerInput.y = Mathf.Clamp(SelfAIController.WantedVertical, -1f * Mathf.Clamp(EnginePercent, 0.25f, 1f), 1f);

            Row = (DoFullRotations == true ? 10f : 7f) * EditedDeltaTime;
            Pitch = (DoFullRotations == true ? 0.02f : 0.1f) * EditedDeltaTime;
        }
        else
        {

            zrot = RotateAxis;

            Row = (DoFullRotations == true ? 3f : 0.5f) * EditedDeltaTime;
            Pitch = (DoFullRotations == true ? 0.02f : 0.1f) * EditedDeltaTime;
            
        }

        PlayerRotInput = zrot;

        float RollDegrees = GetRollDegrees();
        float ValidRollDegrees = DoFullRotations ? 360f : 30f;

        bool IsUpsideDown = (RollDegrees < -90f || RollDegrees > 90f);

        float NormalisedSpeed = PlaneSpeed / 60;

        // As in DoRotations, there is no dead zone on this axis.
        bool IsRightInput = zrot > 0f;
        bool IsLeftInput = zrot < 0f;

        //Add our roll power
        float ZRotation = GetRollPercent(SelfRigidbody.transform.localRotation.eulerAngles.x, IsRightInput ? 2 : IsLeftInput ? 1 : 1);

        if (IsLeftInput || IsRightInput)
        {
            //Add our roll for our roll val
            RollForce = (Quaternion.identity * SelfRigidbody.transform.up) *
                        (IsLeftInput && !DoFullRotations ? ValidRollDegrees : -ValidRollDegrees)
                        * Pitch;



            if (DoFullRotations)
            {
                RollForce *= zrot;
            }
            else
            {
                if (IsRightInput)
                {
                    if (IsUpsideDown)
                    {
                        RollForce *= zrot;
                    }
                    else
                    {
                        RollForce *= ZRotation >= zrot ?
                            -(ZRotation - zrot)
                            : zrot - ZRotation;
                    }
                }
                else if (IsLeftInput)
                {
                    if (IsUpsideDown)
                    {
                        RollForce *= zrot;
                    }
                    else
                    {
                        RollForce *= ZRotation >= zrot ?
                            -(ZRotation - Mathf.Abs(zrot))
                            : Mathf.Abs(zrot) - ZRotation;
                    }
                }
            }
        }

        // PitchAdjustment was already scaled by speed in DoRotations, so for players it is scaled
        // again here.
        if (!IsAIControlled) PitchAdjustment *= NormalisedSpeed;

        //Add the rotation values to the output
        OutputAngularVelocity += PitchAdjustment;

        // The self-righting push is along up, but its size still comes from the z roll angle.
        if (!IsLeftInput && !IsRightInput)
        {
            //Bounce back return
            float ModForce = (RollDegrees / ValidRollDegrees) / 20;

            RollForce = SelfRigidbody.transform.up * (0.5f * NormalisedSpeed * -ModForce * 20000) * Time.deltaTime;
        }

        //Visual roll
        RollForce = Vector3.Lerp(RollForce, RollForce + SelfRigidbody.transform.up, 5f * Time.deltaTime);

        //Add it to our actual visual
        PlaneRollValue = Vector3.Lerp(PlaneRollValue, RollForce, 5f * Time.deltaTime);

        if (CurrentVehicleController.groundedWheels <= 0)
        {
            OutputAngularVelocity += Quaternion.identity * (Vector3.up * Row * -(RollDegrees / ValidRollDegrees));
        }

        // The roll is added only when airborne, under the same limited-mode validity check as
        // DoRotations.
        if (CurrentVehicleController.groundedWheels <= 0)
        {
            if (DoFullRotations)
            {
                OutputAngularVelocity += PlaneRollValue;
            }
            else
            {
                OutputAngularVelocity = IsValidRoll(transform.localRotation.eulerAngles.x, IsRightInput ? 2 : IsLeftInput ? 1 : 1) ? OutputAngularVelocity + PlaneRollValue : OutputAngularVelocity;
            }
        }

        //Update our output
        SelfRigidbody.angularVelocity = Vector3.Lerp(SelfRigidbody.angularVelocity,
            OutputAngularVelocity, 20 * Time.deltaTime);
    }

    /// <summary>
    /// Maps throttle from -1..1 onto a target around 0.5: 0 gives 0.5, -1 gives 0.2, and +1 gives
    /// 0.7. The jet adds 0.2, players get a pitch-based adjustment, and the result is clamped to
    /// ±2.5.
    /// </summary>
    private void UpdateEngineTarget()
    {
        EngineTarget = IsAIControlled ? CurrentVehicleController.throttleInput : InputManager.Instance.GetAxis("Acceleration");

        // The zero case is tested first, so tiny input near zero also yields exactly 0.5.
        if (Mathf.Approximately(EngineTarget, 0f))
        {
            EngineTarget = 0.5f;
        }
        else if (EngineTarget < 0f)
        {
            EngineTarget = 0.5f - (0.3f * Mathf.Abs(EngineTarget));
        }
        else if (EngineTarget > 0f)
        {
            //We want it to start at 0.5 then go up 0.2 each throtal increment
            EngineTarget = 0.5f + (0.2f * Mathf.Abs(EngineTarget));
        }

        // e.g. full throttle, jet on and a player pitch of 50 degrees: 0.7 + 0.2 + lerp(0.2, 0.4,
        // 0.33) is about 1.17.
        if (WingHandler.IsJetEngineEnabled)
        {
            EngineTarget += 0.2f;
        }

        float PitchAdjust = 0f;

        float PitchDegrees = GetPitchDegrees();

        float TargetAngle = 180f;

        // Only players get the adjustment: pitch below -20 lowers the target, reaching -0.4 at 180
        // (e.g. -100 gives -0.2); pitch above 20 raises it, up to 0.2 at 45 and 0.4 at 60 or more.
        if (!IsAIControlled)
        {
            //If the car has their nose facing downwards...
            if (PitchDegrees < -20f)
            {
                PitchAdjust = Mathf.Lerp(0f, -0.4f, Mathf.Clamp(Mathf.InverseLerp(20f, TargetAngle, Mathf.Abs(PitchDegrees)), 0f, 1f));
            }
            else if (PitchDegrees > 20f)
            {
                if (PitchDegrees <= 45f)
                {
                    PitchAdjust = Mathf.Lerp(0f, 0.2f, Mathf.Clamp(Mathf.InverseLerp(20f, 45f, PitchDegrees), 0f, 1f));
                }
                else
                {
                    PitchAdjust = Mathf.Lerp(0.2f, 0.4f, Mathf.Clamp(Mathf.InverseLerp(45f, 60f, PitchDegrees), 0f, 1f));
                }
            }
            else
            {
                //Between the degree of -20f and 20f, ignore it 
            }
        }

        EngineTarget += PitchAdjust;
        // The clamp bounds the value that FixedUpdate multiplies into the forward force.
        EngineTarget = Mathf.Clamp(EngineTarget, -2.5f, 2.5f);
    }

    /// <summary>
    /// Returns EnginePercent moved toward EngineTarget by a lerp fraction of 0.04 *
    /// ThrottleAcceleration * deltaTime; IsSlower further scales that fraction by EnginePercent *
    /// (1 - EngineTarget), and Lerp clamps the fraction to 0..1.
    /// </summary>
    private float CalculateEnginePercent(float ThrottleAcceleration, bool IsSlower = false)
    {
        if (IsSlower)
        {
            return Mathf.Lerp(EnginePercent, EngineTarget, 0.04f *
                ((ThrottleAcceleration * (EnginePercent - (EnginePercent * EngineTarget)))) * Time.deltaTime);
        }

        return Mathf.Lerp(EnginePercent, EngineTarget, 0.04f * ThrottleAcceleration * Time.deltaTime);
    }

    /// <summary>
    /// Runs every airborne step just before the forward push.
    /// </summary>
    private void DampenPlane()
    {
        SelfRigidbody.angularVelocity *= 0.99f; //So we dont spin in the air
        SelfRigidbody.velocity *= DampenAmount; //So we dont end up going too fast on the descent
    }

    /// <summary>
    /// Converts world velocity into local space; its z component is the signed speed along the
    /// vehicle's forward axis.
    /// </summary>
    private void CalculateSpeed()
    {
        Vector3 ForwardDirection = SelfRigidbody.transform.InverseTransformDirection(SelfRigidbody.velocity);
        PlaneSpeed = Mathf.Clamp(ForwardDirection.z, float.MinValue, float.MaxValue);
    }

    //If we ain't flying, start falling :3
    private void CalculateAltitude()
    {
        // The previous height must be saved before overwriting; the drop is per frame, not per
        // second, and rising counts as zero.
        PrevFixedAltitude = FixedAltitude;
        FixedAltitude = SelfRigidbody.transform.position.y;

        FallingSpeed = PrevFixedAltitude - FixedAltitude;
        if (FallingSpeed < 0f) FallingSpeed = 0f;
    }

    /// <summary>
    /// Lift ramps from 0 to 1 as speed goes from 0 to 18 units/s; since FixedUpdate only calls this
    /// at 10 units/s or more, the smallest lift used is 10/18, about 0.56.
    /// </summary>
    private void CalculateUpLift()
    {
        UpLiftValue = Mathf.InverseLerp(0f, 0.3f, PlaneSpeed / 60);

        // The cap at the body's weight only takes effect when the weight is below 1, since the
        // lift value never exceeds 1.
        if (UpLiftValue > Mathf.Abs(Physics.gravity.y * SelfRigidbody.mass))
        {
            UpLiftValue = Mathf.Abs(Physics.gravity.y * SelfRigidbody.mass);
        }

        // e.g. mass 1000, gravity -9.81 and lift 0.6 give 0.6 * 9810 * 5 = 29430 N upward against
        // 9810 N of weight.
        Vector3 Adjustment = Vector3.up * UpLiftValue * Mathf.Abs(Physics.gravity.y * SelfRigidbody.mass) * AntiGravAdjustment;
        SelfRigidbody.AddForce(Adjustment, ForceMode.Force);
    }

    public float GetRollDegrees()
    {
        return GetFixedDegrees(SelfRigidbody.transform.localEulerAngles.z);
    }
    public float GetPitchDegrees()
    {
        return GetFixedDegrees(SelfRigidbody.transform.localEulerAngles.x);
    }

    /// <summary>
    /// Wraps any angle into -180..180, e.g. 350 becomes -10, 540 becomes 180, and 360 becomes 0.
    /// </summary>
    public float GetFixedDegrees(float Angle)
    {
        while (Angle < 0)
            Angle += 360;

        while (Angle > 360)
            Angle -= 360;

        if (Angle > 180)
            Angle -= 360;

        return Angle;
    }

    /// <summary>
    /// Direction 1 returns the positive roll as a fraction of the valid range; any other direction
    /// returns the negative side, clamped to 0..1, e.g. limited mode at -15 degrees gives 0.5 with
    /// direction 2 and 0 with direction 1.
    /// </summary>
    public float GetRollPercent(float ZRotation, int Direction)
    {
        return Mathf.Clamp(Direction == 1 ? GetFixedDegrees(ZRotation) / (DoFullRotations ? 360f : 30) : GetFixedDegrees(ZRotation) / -(DoFullRotations ? 360f : 30), 0f, 1f);
    }

    /// <summary>
    /// Direction 1 checks below the positive limit and any other value checks above the negative
    /// limit; in full-rotation mode wrapped angles always pass, and in limited mode 40 degrees
    /// fails direction 1 but passes direction 2.
    /// </summary>
    public bool IsValidRoll(float ZRotation, int Direction)
    {
        return Direction == 1 ? GetFixedDegrees(ZRotation) < (DoFullRotations ? 360f : 30f) : GetFixedDegrees(ZRotation) > -(DoFullRotations ? 360f : 30f);
    }
}
