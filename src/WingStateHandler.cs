/*
 * Deploys and retracts a car's wings and turns its jet engine on or off. Toggles flip flags, and
 * Update eases the wing Z scale and the engine level between 0 and 1 at one unit per second.
 * Before deploying, raycasts check for room beside each wing; if blocked, a message shows for two
 * seconds. Only the instance marked as the player's handler changes fly controls, plays wing
 * sounds and sets the camera FOV.
 */
using UnityEngine;
using System.Collections;

public class WingStateHandler : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; later instances leave it as it is.
	/// </summary>
	public static WingStateHandler Instance;
	public bool IsPlayerWingHandler;
	public Transform LeftWing;
	public Transform RightWing;
	public GameObject NotENoughSpaceMsg;
	public ParticleSystem JetEngineParticlesLeft;
	public ParticleSystem JetEngineParticlesRight;

	/// <summary>
	/// Runs from 0 for retracted to 1 for deployed and is applied as the wings' local Z scale.
	/// </summary>
	private float ZWingScale;
	private float JetEngineActivationPercent;

	public bool IsWingsDeployed { get; set; }
	public bool IsJetEngineEnabled { get; set; }

	/// <summary>
	/// Cached so that turning the engine off stops the same source that was started.
	/// </summary>
	private AudioSource CachedNitroLoop;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	/// <summary>
	/// Calls with the current state do nothing. A deploy request can still be refused for lack of
	/// room.
	/// </summary>
	public void SetWingState(bool State)
	{
		if (IsWingsDeployed != State)
		{
			ToggleWingState();
		}
	}

	/// <summary>
	/// The sound is cached before the toggle so that ToggleJetEngineState plays the new source.
	/// </summary>
	public void SetJetEngineState(bool State, AudioSource NitroLoopSFX = null)
	{
		if (NitroLoopSFX != null)
		{
			CachedNitroLoop = NitroLoopSFX;
		}

		if (IsJetEngineEnabled != State)
		{
			ToggleJetEngineState();
		}
	}

	public void ToggleWingState()
	{
		// Rays ignore colliders on the Player layer.
		int BitMask = ~(1 << LayerMask.NameToLayer("Player"));
		RaycastHit leftWingHit, rightWingHit;
		float wingRaycastDist = 2.86f;

		// if we're not wing deployed and we want to deploy, we need to Check if we can deploy first
		if (!IsWingsDeployed && (Physics.Raycast(LeftWing.position, LeftWing.TransformDirection(Vector3.forward), out leftWingHit, wingRaycastDist, BitMask) || Physics.Raycast(RightWing.position, RightWing.TransformDirection(Vector3.back), out rightWingHit, wingRaycastDist, BitMask)))
		{
			StartCoroutine(ShowNotEnoughSpace());
			return;
		}

		IsWingsDeployed = !IsWingsDeployed;
		if (IsPlayerWingHandler)
			GameManager.Instance.SetFlyControls(IsWingsDeployed);

		if (IsPlayerWingHandler)
		{
			if (IsWingsDeployed)
			{
				// Stops the opposite wing sound so the two never overlap.
				SoundManager.Instance.StopSound(SoundManager.SoundList.WingIn);
				SoundManager.Instance.PlaySound(SoundManager.SoundList.WingOut, 1, 0.1f);
			}
			else
			{
				SoundManager.Instance.StopSound(SoundManager.SoundList.WingOut);
				SoundManager.Instance.PlaySound(SoundManager.SoundList.WingIn, 1, 0.1f);
			}
		}
	}

	IEnumerator ShowNotEnoughSpace()
	{
		// Waits for the end of the frame, shows the message, then hides it after 2 seconds.
		yield return new WaitForEndOfFrame();
		NotENoughSpaceMsg.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		NotENoughSpaceMsg.SetActive(false);

		yield return null;
	}

	public void ToggleJetEngineState(AudioSource NitroLoopSFX)
	{
		if (NitroLoopSFX != null)
		{
			CachedNitroLoop = NitroLoopSFX;
		}

		ToggleJetEngineState();
	}

	public void ToggleJetEngineState()
	{
		IsJetEngineEnabled = !IsJetEngineEnabled;
		
		if (IsJetEngineEnabled)
		{
			JetEngineParticlesLeft.Play(true);
			JetEngineParticlesRight.Play(true);

			// The player's car plays a start sound and hands the cached loop to PlaySoundDelayed;
			// other cars start the loop directly.
			if (IsPlayerWingHandler)
			{
				SoundManager.Instance.PlaySound(SoundManager.SoundList.NitroInitial, 1, 0.5f);
				SoundManager.Instance.PlaySoundDelayed(CachedNitroLoop, 1, 0.25f, true, 1.063f);
			}
			else
			{
				SoundManager.Instance.PlaySound(CachedNitroLoop, 1, 0.25f, true);
			}
		}
		else
		{
			JetEngineParticlesLeft.Stop(true);
			JetEngineParticlesRight.Stop(true);

			SoundManager.Instance.StopSound(CachedNitroLoop);
		}
	}

	void Update()
	{
		// The FOV is pushed only on frames where a wing or engine value is still changing.
		bool UpdateWingFOV = false;

		if (IsWingsDeployed && ZWingScale < 1f)
		{
			ZWingScale += Time.deltaTime;

			if (ZWingScale >= 1f)
			{
				ZWingScale = 1f;
			}

			UpdateWingScale();
			UpdateWingFOV = true;

		}
		else if (!IsWingsDeployed && ZWingScale > 0f)
		{
			ZWingScale -= Time.deltaTime;

			if (ZWingScale <= 0f)
			{
				ZWingScale = 0f;
			}

			UpdateWingScale();
			UpdateWingFOV = true;
		}

		if (IsJetEngineEnabled && JetEngineActivationPercent < 1f)
		{
			JetEngineActivationPercent += Time.deltaTime;

			if (JetEngineActivationPercent >= 1f)
			{
				JetEngineActivationPercent = 1f;
			}

			UpdateWingFOV = true;
		}
		else if (!IsJetEngineEnabled && JetEngineActivationPercent > 0f)
		{
			JetEngineActivationPercent -= Time.deltaTime;

			if (JetEngineActivationPercent <= 0f)
			{
				JetEngineActivationPercent = 0f;
			}

			UpdateWingFOV = true;
		}

		if (IsPlayerWingHandler && UpdateWingFOV)
		{
			// The FOV is 60 plus 10 for the wings plus 20 for the engine: 70 with wings only and
			// 90 with both fully on.
			CameraManager.Instance.SetCameraFOV(60 + (10 * ZWingScale) + (20 * JetEngineActivationPercent));
		}
	}

	void UpdateWingScale()
	{
		// Only Z is scaled, so wings grow along one axis.
		LeftWing.transform.localScale = new Vector3(1, 1, ZWingScale);
		RightWing.transform.localScale = new Vector3(1, 1, ZWingScale);
	}
}
