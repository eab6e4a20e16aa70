/*
 * Drives the scene's cameras from one singleton: it picks a camera mode, copies the main camera's
 * rotation and field of view onto the skybox camera, and moves the main camera through its
 * Rigidbody or transform depending on mode and angle. Update runs the smoothed third-person follow
 * on the ground, LateUpdate pins the camera behind the car while flying, and FixedUpdate handles
 * menu drift, flight rotation, first-person tracking and the underwater overlay. TimeSinceLastWing
 * links them: flight resets it to zero and the ground follow ramps it back up, easing the camera
 * back after landing.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraManager : MonoBehaviour
{

	#region Singleton:CameraManager

	public static CameraManager Instance;

	#endregion

	public WaterDetectionHandler MainCameraWaterDetectionHandler { get; set; }

	public Camera MainCamera;
	public Camera SkyboxCamera;
	public Camera UICamera;
	public Camera MinimapCamera;

	/// <summary>
	/// LastPosition, LastVelocity and LastTargetAngle carry the follow target's last position,
	/// smoothed horizontal velocity and heading in degrees between UpdateIngameCam calls;
	/// SeamlessTeleport shifts LastPosition so a world shift is not read as speed.
	/// </summary>
	private Vector3 LastPosition = Vector3.zero;
	private Vector3 LastVelocity = Vector3.zero;
	private float LastTargetAngle = 0;
	public Transform PlayerCar;
	public Transform PlayerCarFirstPerson;

	public NoiseAndScratches CameraNoiseEffect;
	public Grayscale CameraGrayscaleEffect;

	public GameObject UnderwaterUIOverlay;
	private bool UnderwaterEffectActive = false;

	private bool IsHalfFOVMode = false;

	public int CameraAngle = 0;

	/// <summary>
	/// Lerp factor for the ground follow: FixedUpdate sets it to 0 while flying and Update adds
	/// frame time until it reaches 1, so the camera blends back over about one second.
	/// </summary>
	private float TimeSinceLastWing = 1;

	private float ActiveFOVFull = 60;

	private float airTime;

	#region CutsceneHandling

	private float CutsceneTimer = 0;
	private float CutsceneCooldownBetweenSwitch = 1;
	private bool WaitingForHigherCutsceneYDist = false;
	private bool LastCutsceneStateWasY = false;

	#endregion

	public enum CameraMode
	{
		Menu,
		Cutscene,
		Ingame,
	}

	public CameraMode CurrentCameraMode
	{
		get;
		set;
	}



	private Rigidbody MainCameraRigidbody;

	// Use this for initialization

	void Awake()
	{
		// Keeps the first instance; a later copy leaves Instance unchanged but its own callbacks
		// still run.
		Instance = (Instance == null) ? this : Instance;

		MainCameraRigidbody = MainCamera.GetComponent<Rigidbody>();
		MainCameraWaterDetectionHandler = MainCamera.GetComponent<WaterDetectionHandler>();

		//Set Default Camera State
		SetCameraMode(CameraMode.Menu);
	}

	void Start()
	{
		//Force Menu Music at startup
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySound(SoundManager.SoundList.MenuMusic, 1f, 1f, true);
		}
	}

	public void SetCameraFOV(float Amount)
	{
		ActiveFOVFull = Amount;
		MainCamera.fieldOfView = Amount;
		SkyboxCamera.fieldOfView = Amount;
		UpdateFOV(IsHalfFOVMode);
	}

	public void UpdateFOV(bool UseHalfed)
	{
		// Only the deviation from 60 degrees is scaled: with ActiveFOVFull 80, full mode gives 80
		// and half mode gives 60 + 20 * 0.5 = 70.
		float Delta = ActiveFOVFull - 60;
		IsHalfFOVMode = UseHalfed;
		MainCamera.fieldOfView = 60 + (Delta * ((UseHalfed == true)?(0.5f):(1)));
		SkyboxCamera.fieldOfView = 60 + (Delta * ((UseHalfed == true) ? (0.5f) : (1)));
	}

	public void SetCameraMode(CameraMode RequestedMode)
	{
		CurrentCameraMode = RequestedMode;

		MainCamera.nearClipPlane = 0.1f;
		// Clearing half mode first means the SetCameraFOV call below applies 60 unhalved, so every
		// mode change starts from 60 degrees and a near clip of 0.1.
		UpdateFOV(false);
		SetCameraFOV(60);

		switch (RequestedMode)
		{



			case CameraMode.Menu:		//MENU
			{
				//Disable ImageEffects
				CameraNoiseEffect.enabled = false;
				CameraGrayscaleEffect.enabled = false;

				MainCameraRigidbody.interpolation = RigidbodyInterpolation.Extrapolate;

				//Resume Menu Music
				if (SoundManager.Instance != null)
				{
					SoundManager.Instance.UnPauseSound(SoundManager.SoundList.MenuMusic);
				}

				MinimapCamera.gameObject.SetActive(false);
			}
			break;

			case CameraMode.Cutscene:		//CUTSCENE
			case CameraMode.Ingame:			//INGAME
			{
				CameraAngle = 0;

				//Disable ImageEffects
				CameraNoiseEffect.enabled = false;
				CameraGrayscaleEffect.enabled = false;

				MainCameraRigidbody.interpolation = RigidbodyInterpolation.Extrapolate;

				//Pause Menu Music
				if (SoundManager.Instance != null)
				{
					SoundManager.Instance.PauseSound(SoundManager.SoundList.MenuMusic);
				}

				MinimapCamera.gameObject.SetActive(true);
			}
			break;
		}

	}


	// Update is called once per frame
	void Update()
	{
		//Syncronize Skybox Camera with the Real One
		SkyboxCamera.transform.rotation = MainCamera.transform.rotation;

		switch (CurrentCameraMode)
		{
			case CameraMode.Ingame:
			{
				switch (CameraAngle)
				{
					case 0:		//THIRD PERSON CAMERA ANGLE
					{
						if(LevelManager.Instance.PlayerFlightHandler.IsFlying == false)
						{
							if(TimeSinceLastWing < 1)
								TimeSinceLastWing += Time.deltaTime;

							UpdateIngameCam(MainCamera.transform, PlayerCar, Vector3.zero, TimeSinceLastWing);
						}
					}
					break;
				}

			}
			break;
		}
	}

	void LateUpdate()
	{
		if (LevelManager.Instance.PlayerFlightHandler.IsFlying == true && CameraAngle == 0)
		{
			// Hard-sets the position every frame while flying in third person: 6 units behind and
			// 2.75 above along the car's own axes, so the offset tilts with the car.
			MainCameraRigidbody.transform.position = PlayerCar.position - PlayerCar.transform.forward * 6 + PlayerCar.transform.up * 2.75f;
		}
	}

	void FixedUpdate()
	{
		switch (CurrentCameraMode)
		{
			case CameraMode.Menu:
			{
				// In the menu the camera drifts along world -Z at one unit per second, since
				// Time.deltaTime inside FixedUpdate is the fixed step.
				MainCameraRigidbody.MovePosition(MainCamera.transform.position + (Vector3.back) * Time.deltaTime);
			}
			break;

			case CameraMode.Ingame:
			{
				switch (CameraAngle)
				{
					case 0:		//THIRD PERSON CAMERA ANGLE
					{
						//Set Rotation
						if (LevelManager.Instance.PlayerFlightHandler.IsFlying == true)
						{
							MainCameraRigidbody.MoveRotation(Quaternion.Lerp(MainCamera.transform.rotation,
								PlayerCar.rotation, 2 * Time.deltaTime));

							// Zeroed on every flying step so that the ground follow restarts its
							// blend from the current pose once flight ends.
							TimeSinceLastWing = 0;
						}

					}
					break;

					case 1:		//FIRST PERSON CAMERA ANGLE
					{
						//Set Delta Position
						MainCameraRigidbody.MovePosition(PlayerCarFirstPerson.position);

						//Set Rotation
						MainCameraRigidbody.MoveRotation(PlayerCarFirstPerson.rotation);

					}
					break;
				}

				//Set IsUnderWater
				if (MainCameraWaterDetectionHandler.IsInWater == true)
				{
					//Enable Underwater Mode
					SetUnderwaterEffects(true);
				}
				else
				{
					//Disable Underwater Mode
					SetUnderwaterEffects(false);

				}
			}
			break;
		}
	}

	/// <summary>
	/// Activate or Deactivate "Underwater Effects" (UI)
	/// </summary>
	public void SetUnderwaterEffects(bool Active)
	{
		// Touches the overlay only on a change, so FixedUpdate can call this every step without
		// reactivating the object.
		if (this.UnderwaterEffectActive != Active)
		{
			UnderwaterUIOverlay.SetActive(Active);
			this.UnderwaterEffectActive = Active;
		}
	}

	public void SeamlessTeleport(Vector3 Movement)
	{
		// Moving LastPosition along keeps the next velocity estimate from seeing the shift: a
		// 1000-unit move in a 1/60 s frame would otherwise read as 60000 units per second.
		LastPosition += Movement;
		MainCamera.transform.position += Movement;
	}

	/// <summary>
	/// Places self behind the direction target has been moving, not the way it faces: velocity is
	/// measured frame to frame and the heading updates only above 1 unit per second, so a stopped
	/// car keeps the last heading. Yaw eases at 3 * frame time, height toward target + 2.5 at 5 *
	/// frame time, distance is 7 units and the view aims 2 units above target; LerpValue then
	/// blends position and rotation from the current pose, 1 meaning a snap.
	/// </summary>
	public void UpdateIngameCam(Transform self, Transform target, Vector3 targetOffset, float LerpValue = 1)
	{
		// for smoothing
		Vector3 velocity = (target.position + targetOffset - LastPosition) / Time.deltaTime;
		LastPosition = target.position + targetOffset;
		velocity.y = 0;
		if (velocity.magnitude > 1)
		{
			LastVelocity = Vector3.Lerp(LastVelocity, velocity, 5 * Time.deltaTime);
			// Atan2(x, z) gives yaw about Y with 0 along +Z, so motion along +X gives 90 degrees.
			LastTargetAngle = Mathf.Atan2(LastVelocity.x, LastVelocity.z) * Mathf.Rad2Deg;
		}

		float q_targetHeight = target.position.y + targetOffset.y + 2.5f;
		float q_rotationAngle = self.eulerAngles.y;
		float q_currentHeight = self.position.y;

		q_rotationAngle = Mathf.LerpAngle(q_rotationAngle, LastTargetAngle, 3f * Time.deltaTime);
		q_currentHeight = Mathf.Lerp(q_currentHeight, q_targetHeight, 5f * Time.deltaTime);
		Quaternion q_currentRotation = Quaternion.Euler(0, q_rotationAngle, 0);

		Vector3 q_camPos = target.position + targetOffset - q_currentRotation * Vector3.forward * 7;
		q_camPos.y = q_currentHeight;

		self.position = Vector3.Lerp(self.position, q_camPos, LerpValue);

		Quaternion q_camRotation = Quaternion.LookRotation(target.position + targetOffset + (Vector3.up * 2.0f) - self.position);

		self.rotation = Quaternion.Lerp(self.rotation, q_camRotation, LerpValue);
	}

	public void NextCameraAngle()
	{
		// Cycles 0, 1, 0; the angle changes in any mode, but the clip plane and FOV are switched
		// only in Ingame.
		CameraAngle++;
		if(CameraAngle >= 2)
			CameraAngle = 0;

		switch(CurrentCameraMode)
		{
			case CameraMode.Ingame:
			{
				switch (CameraAngle)
				{
					case 0:
					{
						MainCamera.nearClipPlane = 0.1f;
						UpdateFOV(false);
					}
					break;

					case 1:
					{
						MainCamera.nearClipPlane = 0.01f;
						UpdateFOV(true);
					}
					break;
				}
			}
			break;
		}
	}

	public void SetLastPositionToCurrent() {
		LastPosition = MainCamera.transform.position;
	}
}
