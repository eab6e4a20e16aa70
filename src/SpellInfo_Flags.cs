/*
 * Spell flags as distinct bits, so several can be combined in one value.
 */
using UnityEngine;
using UnityEngine.AI;

[System.FlagsAttribute]
public enum SpellInfo_Flags : int {
	Passive = 1,
	InstantCast = 2,
	PowerCostInPct = 4,
}
