/*
 * Runs the player's missile and bullet weapons. Start builds pools of missile and explosion
 * objects. Each frame, Update counts down cooldowns, flies awake missiles, retires missiles after
 * MissileMaxAwakeTime and recharges ammo. The fire methods spend ammo, start cooldowns and dim the
 * HUD buttons. Explosions and missiles are reused by flipping their awake flags, and the pools
 * grow when every pooled object is busy. A negative ammo count means unlimited.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WeaponManager : MonoBehaviour
{
	public enum WeaponTypes
	{
		Missile,
		Bullet
	}

	/// <summary>
	/// Each value, cast to int, indexes DefaultPooledExplosions, ExplosionTemplates and
	/// TotalAwakeExplosions, so all three must follow this order.
	/// </summary>
	public enum ExplosionTypes
	{
		Explosion1,
		Explosion2,
		BulletExplosion,
		GroundExplosion,
	}

	/// <summary>
	/// Set by the first Awake; later instances leave it as it is.
	/// </summary>
	public static WeaponManager Instance;

	/// <summary>
	/// A negative count means unlimited: it is shown as ∞ and is never decremented. Recharge
	/// happens only when the matching max is above zero.
	/// </summary>
	public int TotalMissileAmmo;
	public int MaxMissileAmmo;
	public float MissileCooldown = 1.0f;
	public float BulletCooldown = 0.1f;
	public int TotalBulletAmmo = -1;
	public int MaxBulletAmmo = -1;

	// pooling instances
	public int DefaultPooledMissiles = 5;
	/// <summary>
	/// Missiles are destroyed after this many seconds, and their turn rate falls linearly to zero
	/// over the same time.
	/// </summary>
	public float MissileMaxAwakeTime = 5;
	/// <summary>
	/// Holds the number of explosions pre-created per type, indexed by ExplosionTypes.
	/// </summary>
	public List<int> DefaultPooledExplosions = new List<int>(4);
	public List<GameObject> ExplosionTemplates = new List<GameObject>();
	public GameObject MissileTemplate;

	// HUD Items
	public UISprite MissileFireButton;
	public UISprite BulletFireButton;
	public UILabel MissileAmmoLabel;
	public UILabel BulletAmmoLabel;

	// Tweaks
	public LayerMask BulletHitLayerMask;

	public List<MissileData> Missiles = new List<MissileData>();
	public List<ExplosionData> Explosions = new List<ExplosionData>();

	/// <summary>
	/// Compared with Missiles.Count to decide whether a new missile must be created.
	/// </summary>
	public int TotalAwakeMissiles { get; set; }
	/// <summary>
	/// Holds per-type awake counters, created in Start. DoExplosion needs Start to have run first.
	/// </summary>
	public List<int> TotalAwakeExplosions { get; set; }

	public float RemainingMissileCooldown { get; set; }
	public float RemainingBulletCooldown { get; set; }

	/// <summary>
	/// These timers build up while ammo is below max and reset on each recharge.
	/// </summary>
	private float TimeSinceLastMissileCharge;
	private float TimeSinceLastBulletCharge;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	// Use this for initialization
	void Start()
	{
		for (int i = 0; i < DefaultPooledMissiles; i++)
		{
			InstantiateMissile();
		}

		TotalAwakeExplosions = new List<int>();

		for (int i = 0; i < DefaultPooledExplosions.Count; i++)
		{
			TotalAwakeExplosions.Add(0);

			for (int j = 0; j < DefaultPooledExplosions[i]; j++)
			{
				InstantiateExplosion((ExplosionTypes)i);
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (RemainingMissileCooldown > 0)
		{
			// The remaining time is clamped at zero. For example, 0.05 left with a 0.1 frame gives
			// 0, and the button becomes fully opaque again.
			RemainingMissileCooldown = ((RemainingMissileCooldown - Time.deltaTime) <= 0) ? 0 : RemainingMissileCooldown - Time.deltaTime;

			if (RemainingMissileCooldown <= 0)
			{
				MissileFireButton.alpha = 1;
			}
		}

		if (RemainingBulletCooldown > 0)
		{
			RemainingBulletCooldown = ((RemainingBulletCooldown - Time.deltaTime) <= 0) ? 0 : RemainingBulletCooldown - Time.deltaTime;

			if (RemainingBulletCooldown <= 0)
			{
				BulletFireButton.alpha = 1;
			}
		}

		// DestroyMissile only changes flags and transforms, so the list is not changed while it is
		// being looped over.
		foreach (MissileData Missile in Missiles)
		{
			if (Missile.IsMissileAwake)
			{
				Missile.TotalAwakeTime += Time.deltaTime;

				if (Missile.TotalAwakeTime < MissileMaxAwakeTime)
				{
					MissileFlightCalculations(Missile);
				}
				else
				{
					DestroyMissile(Missile);
				}
			}
		}

		// Replenish ammo
		if (MaxMissileAmmo > 0 && TotalMissileAmmo < MaxMissileAmmo)
		{
			// One missile comes back every 15 seconds and one bullet every 1.5 seconds. With max 4
			// and 1 left, missiles are full again after 45 seconds.
			TimeSinceLastMissileCharge += Time.deltaTime;

			if (TimeSinceLastMissileCharge >= 15)
			{
				TotalMissileAmmo++;
				TimeSinceLastMissileCharge = 0;
				MissileAmmoLabel.text = (TotalMissileAmmo < 0) ? "∞" : TotalMissileAmmo.ToString();
			}
		}

		if (MaxBulletAmmo > 0 && TotalBulletAmmo < MaxBulletAmmo)
		{
			TimeSinceLastBulletCharge += Time.deltaTime;

			if (TimeSinceLastBulletCharge >= 1.5f)
			{
				TotalBulletAmmo++;
				TimeSinceLastBulletCharge = 0;
				BulletAmmoLabel.text = (TotalBulletAmmo < 0) ? "∞" : TotalBulletAmmo.ToString();
			}
		}
	}

	/// <summary>
	/// Sets both the max and the current count. The default -1 makes a weapon unlimited and turns
	/// off its recharge.
	/// </summary>
	public void SetLevelAmmoCounts(int MissileCount = -1, int BulletCount = -1)
	{
		MaxMissileAmmo = MissileCount;
		MaxBulletAmmo = BulletCount;

		TotalMissileAmmo = MissileCount;
		TotalBulletAmmo = BulletCount;

		MissileAmmoLabel.text = (TotalMissileAmmo < 0) ? "∞" : TotalMissileAmmo.ToString();
		BulletAmmoLabel.text = (TotalBulletAmmo < 0) ? "∞" : TotalBulletAmmo.ToString();
	}

	/// <summary>
	/// Wraps an angle into -180..180. For example, 370 becomes 10, -190 becomes 170, 200 becomes
	/// -160, and 360 becomes 0.
	/// </summary>
	public float GetFixedDegrees(float Angle)
	{
		for (; Angle < 0; Angle += 360) { }

		for (; Angle > 360; Angle -= 360) { }

		if (Angle > 180)
		{
			Angle -= 360;
		}

		return Angle;
	}

	/// <summary>
	/// Takes the difference of each Euler axis separately, wrapped into -180..180.
	/// </summary>
	public Vector3 EulerAnglesBetween(Quaternion FromAngle, Quaternion ToAngle)
	{
		Vector3 Diff = (ToAngle.eulerAngles - FromAngle.eulerAngles);
		return new Vector3(GetFixedDegrees(Diff.x), GetFixedDegrees(Diff.y), GetFixedDegrees(Diff.z)); // return the fixed of x, y, z's angle difference
	}

	/// <summary>
	/// Steers a missile toward TargetObj, then sets its velocity to the player's velocity at launch
	/// plus 50 along its nose. Without a target it flies straight along its current heading.
	/// </summary>
	private void MissileFlightCalculations(MissileData Missile)
	{
		if (Missile.TargetObj != null)
		{
			Vector3 TargetWantedDirection = Quaternion.LookRotation(Missile.TargetObj.position - Missile.MissileObj.transform.position).eulerAngles;
			float AngleDifferenceX = GetFixedDegrees(GetFixedDegrees(TargetWantedDirection.x) - GetFixedDegrees(Missile.MissileObj.transform.rotation.eulerAngles.x));
			float AngleDifferenceY = GetFixedDegrees(GetFixedDegrees(TargetWantedDirection.y) - GetFixedDegrees(Missile.MissileObj.transform.rotation.eulerAngles.y));

			if (AngleDifferenceY > 0)
			{
				// The yaw error maps to -1..1 as error/180*3, so 30 degrees gives 0.5 and 60 or
				// more saturates. An error of exactly 0 leaves the previous WantedDir value.
				Missile.WantedDir.x = Mathf.Clamp((AngleDifferenceY / 180) * 3, -1, 1);
			}
			else if (AngleDifferenceY < 0)
			{
				Missile.WantedDir.x = Mathf.Clamp((AngleDifferenceY / 180) * 3, -1, 1);
			}

			if (AngleDifferenceX > 0)
			{
				Missile.WantedDir.y = Mathf.Clamp((AngleDifferenceX / 180) * 3, -1, 1);
			}
			else if (AngleDifferenceX < 0)
			{
				Missile.WantedDir.y = Mathf.Clamp((AngleDifferenceX / 180) * 3, -1, 1);
			}

			Vector3 wantedLookUp = Vector3.zero;
			// Turn strength falls linearly with missile age and drops to a quarter while the
			// player is not flying. For example, with LockOnValue 1 at 2.5 of 5 seconds while
			// flying, turnSpd is 1 and lookUpSpd is 2.5.
			float turnSpd = 2 * Missile.LockOnValue * (1f - (Missile.TotalAwakeTime / MissileMaxAwakeTime)) * ((LevelManager.Instance.PlayerFlightHandler.IsFlying) ? 1 : 0.25f);
			float lookUpSpd = 5 * Missile.LockOnValue * (1f - (Missile.TotalAwakeTime / MissileMaxAwakeTime)) * ((LevelManager.Instance.PlayerFlightHandler.IsFlying) ? 1 : 0.25f);
			wantedLookUp += Quaternion.identity * Missile.MissileObj.transform.right * turnSpd * Missile.WantedDir.y;
			wantedLookUp += Quaternion.identity * Missile.MissileObj.transform.up * lookUpSpd * Missile.WantedDir.x;
			// A blend factor of 50*deltaTime is about 0.83 at 60 fps and reaches 1, a snap to the
			// target value, at frame times of 0.02 seconds or more.
			Missile.MissileRigidbody.angularVelocity = Vector3.Lerp(Missile.MissileRigidbody.angularVelocity, wantedLookUp, 50 * Time.deltaTime);
		}

		Missile.MissileRigidbody.velocity = Missile.PlayerVelocityWhenFired + Missile.MissileObj.transform.forward * 50;
	}

	public void DestroyMissile(MissileData Missile)
	{
		// This guard keeps TotalAwakeMissiles from being decremented twice for the same missile.
		if (!Missile.IsMissileAwake)
		{
			return;
		}

		Missile.IsMissileAwake = false;

		// Random.Range(0, 2) returns 0 or 1, so each explosion type has an even chance.
		DoExplosion(UnityEngine.Random.Range(0, 2) == 0 ? ExplosionTypes.Explosion1 : ExplosionTypes.Explosion2, Missile.MissileObj.transform.position);
		Missile.MissileObj.transform.position = Vector3.zero;
		Missile.MissileRigidbody.velocity = Vector3.zero;
		Missile.MissileRigidbody.angularVelocity = Vector3.zero;
		// The missile is parked at the origin as kinematic with zeroed motion until FireMissile
		// launches it again.
		Missile.MissileRigidbody.isKinematic = true;

		Missile.FireParticles.Stop(true);

		TotalAwakeMissiles--;
	}

	public void FireBullet()
	{
		if (RemainingBulletCooldown > 0)
			return;

		// Unlike FireMissile, an empty click here still starts the cooldown, which spaces out
		// repeated clicks.
		if (TotalBulletAmmo == 0)
		{
			SoundManager.Instance.PlaySound(SoundManager.SoundList.OutOfAmmoClick);
			RemainingBulletCooldown = BulletCooldown;
			return;
		}

		SoundManager.Instance.PlaySound(SoundManager.SoundList.BulletFire, 1, 0.5f);

		RaycastHit BulletHit;
		Transform PlayerTransform = LevelManager.Instance.PlayerFlightHandler.transform;

		// The ray starts one unit above the player, points along its forward, reaches up to 1000
		// units and ignores triggers. Only a hit spawns an explosion.
		if (Physics.Raycast(PlayerTransform.position + PlayerTransform.up, PlayerTransform.forward, out BulletHit, 1000, BulletHitLayerMask, QueryTriggerInteraction.Ignore))
		{
			DoExplosion(ExplosionTypes.BulletExplosion, BulletHit.point);

			if (BulletHit.collider.CompareTag("AI"))
			{
				FlightHandler BotFlightHandler = BulletHit.collider.transform.GetComponentInParent<FlightHandler>();
				EVP.VehicleDamage VehicleDamage = BotFlightHandler.SelfVehicleDamage;
			}
		}

		if (TotalBulletAmmo > 0)
		{
			TotalBulletAmmo--;
			BulletAmmoLabel.text = TotalBulletAmmo.ToString();
		}
		// This point is reached only after a shot, so the warning appears on the shot that uses
		// the last bullet while missiles are already at 0.
		if (TotalBulletAmmo == 0 && TotalMissileAmmo == 0)
		{
			IngameMessageManager.Instance.ShowMessage("[b]Out of ammo![/b] You can still smash into suspects!", 5, 1);
			IngameMessageManager.Instance.ShowMessage("Restart the level if you want to try again and conserve ammo!", 5, 1);
		}

		RemainingBulletCooldown = BulletCooldown;

		// The button stays dimmed until Update counts the cooldown down to zero.
		if (BulletCooldown > 0)
			BulletFireButton.alpha = 0.3f;
	}

	public void FireMissile()
	{
		if (RemainingMissileCooldown > 0)
			return;

		// With no missiles left, this only clicks and does not start a cooldown.
		if (TotalMissileAmmo == 0)
		{
			SoundManager.Instance.PlaySound(SoundManager.SoundList.OutOfAmmoClick);
			return;
		}

		// The missile spawns 3 units ahead of and 1 unit above the player. TargetObj and
		// LockOnValue are not set here, so the missile keeps whatever values it already holds.
		MissileData Missile = GetSleepingMissile();
		Transform PlayerTransform = LevelManager.Instance.PlayerFlightHandler.transform;

		// The missile leaves from the front of the car, with its rotation and its velocity.
		Missile.MissileObj.transform.position = PlayerTransform.position + PlayerTransform.forward * 3 + PlayerTransform.up;
		Missile.MissileObj.transform.rotation = PlayerTransform.rotation;
		Missile.PlayerVelocityWhenFired = LevelManager.Instance.PlayerFlightHandler.SelfRigidbody.velocity;
		Missile.MissileRigidbody.isKinematic = false;
		Missile.TotalAwakeTime = 0;
		Missile.IsMissileAwake = true;
		Missile.FireParticles.Play(true);

		TotalAwakeMissiles++;

		if (TotalMissileAmmo > 0)
		{
			TotalMissileAmmo--;
			MissileAmmoLabel.text = TotalMissileAmmo.ToString();
		}

		RemainingMissileCooldown = MissileCooldown;

		if (MissileCooldown > 0)
			MissileFireButton.alpha = 0.3f;
	}

	public void DoExplosion(ExplosionTypes Type, Vector3 Position)
	{
		// Takes a pooled explosion of this type, places it and plays it, then plays one of two
		// explosion sounds with a random value between 0.9 and 1.1.
		ExplosionData Explosion = GetSleepingExplosion(Type);

		Explosion.ExplosionObj.transform.position = Position;
		Explosion.IsExplosionAwake = true;
		Explosion.ExplosionParticleSystem.Play(true);

		TotalAwakeExplosions[(int)Type] = TotalAwakeExplosions[(int)Type] + 1;

		SoundManager.SoundList RandomExplosionSound;

		switch (UnityEngine.Random.Range(0, 2))
		{
			// The default label shares case 0 so that RandomExplosionSound is always assigned.
			default:
			case 0:
				RandomExplosionSound = SoundManager.SoundList.Explosion1;
				break;

			case 1:
				RandomExplosionSound = SoundManager.SoundList.Explosion2;
				break;
		}

		SoundManager.Instance.PlaySound(RandomExplosionSound, UnityEngine.Random.Range(0.9f, 1.1f));
	}

	/// <summary>
	/// When the awake count has reached the pool size, the pool grows by one. Otherwise the first
	/// sleeping missile is returned.
	/// </summary>
	public MissileData GetSleepingMissile()
	{
		if (TotalAwakeMissiles >= Missiles.Count)
		{
			return InstantiateMissile();
		}

		foreach (MissileData Missile in Missiles)
		{
			if (!Missile.IsMissileAwake)
			{
				return Missile;
			}
		}

		return null;
	}


	public ExplosionData GetSleepingExplosion(ExplosionTypes Type)
	{
		// The awake counter for this type is compared with a linear count over every explosion, so
		// each call costs time in proportion to the pool size.
		if (TotalAwakeExplosions[(int)Type] >= GetTotalExplosionsOfType(Type))
		{
			return InstantiateExplosion(Type);
		}

		foreach (ExplosionData Explosion in Explosions)
		{
			if (!Explosion.IsExplosionAwake && Explosion.Type == Type)
			{
				return Explosion;
			}
		}

		return null;
	}

	public int GetTotalExplosionsOfType(ExplosionTypes Type)
	{
		int TotalType = 0;
		for (int i = 0; i < Explosions.Count; i++)
		{
			if (Explosions[i].Type == Type)
			{
				TotalType++;
			}
		}

		return TotalType;
	}

	/// <summary>
	/// A new MissileData starts asleep with default fields and is added to the pool at once.
	/// </summary>
	private MissileData InstantiateMissile()
	{
		GameObject MissileObj = GameObject.Instantiate(MissileTemplate);
		MissileData Missile = new MissileData(MissileObj);

		Missiles.Add(Missile);
		return Missile;
	}

	private ExplosionData InstantiateExplosion(ExplosionTypes Type)
	{
		GameObject ExplosionObj = GameObject.Instantiate(ExplosionTemplates[(int)Type]);
		ExplosionData Explosion = new ExplosionData(ExplosionObj, Type);
		Explosions.Add(Explosion);
		return Explosion;
	}
}

/// <summary>
/// One pooled missile: its object and the parts WeaponManager flies it with.
/// </summary>
public class MissileData
{
	public GameObject MissileObj;
	public Rigidbody MissileRigidbody;
	public ParticleSystem FireParticles;
	public bool IsMissileAwake;
	public float TotalAwakeTime;
	public Transform TargetObj;
	/// <summary>
	/// x is the yaw input and y the pitch input, each in -1..1. They are updated only while a
	/// target exists.
	/// </summary>
	public Vector2 WantedDir;
	public float LockOnValue;
	public Vector3 PlayerVelocityWhenFired;

	public MissileData(GameObject InMissileObj)
	{
		MissileObj = InMissileObj;
		// Takes the Rigidbody on the root object and the first ParticleSystem found in it or its
		// children.
		MissileRigidbody = InMissileObj.GetComponent<Rigidbody>();
		FireParticles = InMissileObj.GetComponentInChildren<ParticleSystem>();
	}
}

/// <summary>
/// One pooled explosion of a given type.
/// </summary>
public class ExplosionData
{
	public GameObject ExplosionObj;
	public ParticleSystem ExplosionParticleSystem;
	public bool IsExplosionAwake;
	public WeaponManager.ExplosionTypes Type;

	public ExplosionData(GameObject InExplosionObj, WeaponManager.ExplosionTypes InType)
	{
		ExplosionObj = InExplosionObj;
		// Takes the first ParticleSystem found on the object or its children.
		ExplosionParticleSystem = InExplosionObj.GetComponentInChildren<ParticleSystem>();
		Type = InType;
	}
}
