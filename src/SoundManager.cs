/*
 * Plays, stops and pauses audio by SoundList name, looking each name up in Sounds by its enum
 * value, or works on an AudioSource passed directly. Every play first sets pitch, volume and loop
 * on the source, so values from an earlier play do not carry over.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;

	/// <summary>
	/// Inserting or reordering entries shifts the index of every later sound in Sounds.
	/// </summary>
	public enum SoundList
	{
		MenuMusic,
		SirenStringer,
		SirenWail,
		SirenYelp,
		NotificationBeep,
		TorComplete,
		OutOfAmmoClick,
		BulletFire,
		Explosion1,
		Explosion2,
		WingIn,
		WingOut,
		NitroInitial,
	}

	/// <summary>
	/// One source per SoundList entry, in the enum's order.
	/// </summary>
	public List<AudioSource> Sounds = new List<AudioSource>();

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	public void PlaySound(SoundList Sound, float Pitch = 1, float Volume = 1, bool Loop = false)
	{
		// For example, SirenWail has the value 2, so it plays Sounds[2].
		PlaySound(Sounds[(int)Sound], Pitch, Volume, Loop);
	}

	public void PlaySound(AudioSource Source, float Pitch = 1, float Volume = 1, bool Loop = false)
	{
		SetupSource(Source, Pitch, Volume, Loop);
		Source.Play();
	}

	public void PlaySoundDelayed(AudioSource Source, float Pitch, float Volume, bool Loop, float Delay)
	{
		SetupSource(Source, Pitch, Volume, Loop);
		// Delay is in seconds.
		Source.PlayDelayed(Delay);
	}

	void SetupSource(AudioSource Source, float Pitch, float Volume, bool Loop)
	{
		Source.pitch = Pitch;
		Source.volume = Volume;
		Source.loop = Loop;
	}

	public void StopSound(SoundList Sound)
	{
		StopSound(Sounds[(int)Sound]);
	}

	public void StopSound(AudioSource Source)
	{
		Source.Stop();
	}

	public void PauseSound(SoundList Sound)
	{
		Sounds[(int)Sound].Pause();
	}

	public void UnPauseSound(SoundList Sound)
	{
		Sounds[(int)Sound].UnPause();
	}
}
