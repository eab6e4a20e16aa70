// Stand-in for the game's Android plugin loader (the phone's vibrator): no device; it logs.
using UnityEngine;

public static class JarLoader
{
	public static void DoHapticFeedback(int strength) => Debug.Log("Haptic feedback " + strength);
}
