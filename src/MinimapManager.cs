/*
 * Keeps a list of markers, each a game object under MarkerRoot tagged with a type and an ID, and
 * moves the minimap camera above the player after each frame's movement. CreateMarker draws IDs
 * from one counter shared by every type. SetMarkerLocation finds a marker by its type and ID, and
 * ClearMarkers destroys all markers of one type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Minimap markers (objects under MarkerRoot, at world positions) and the camera above the player.
/// </summary>
public class MinimapManager : MonoBehaviour
{
	public enum MarkerType {SelfMarker, Suspect}
	public enum MarkerStates {Visible, Hidden}
	public enum MarkerSprites {SelfMarker, Suspect}

	private class Marker
	{
		public MarkerType Type;
		public int ID;
		public GameObject Obj;
	}

	public static MinimapManager Instance;
	public Transform PlayerTransform;
	public float ZoomLevel = 1;
	public Camera MinimapCamera;
	public float CameraHeight = 100;
	public Transform MarkerRoot;

	private List<Marker> Markers = new List<Marker>();
	/// <summary>
	/// This counter is never reset, so IDs are not reused after ClearMarkers.
	/// </summary>
	private int NextID;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	void LateUpdate()
	{
		// LateUpdate runs after Update, so the camera follows the position the player reached this
		// frame.
		if (MinimapCamera != null && PlayerTransform != null)
			MinimapCamera.transform.position = PlayerTransform.position + Vector3.up * CameraHeight;
	}

	/// <summary>
	/// Makes a marker and returns its ID. Flag1..Flag3 are taken as the callers pass them; nothing
	/// in the game reads them.
	/// </summary>
	public int CreateMarker(MarkerType Type, Vector3 Position, float Rotation, Vector3 Scale, Color Colour, bool Flag1, bool Flag2, bool Flag3, MarkerStates State, MarkerSprites Sprite, MarkerSprites Sprite2)
	{
		GameObject Obj = new GameObject(Type + " " + NextID + " (" + Sprite + ")");
		Obj.transform.SetParent(MarkerRoot);
		Obj.transform.position = Position;
		Obj.transform.rotation = Quaternion.Euler(0, Rotation, 0);
		Obj.transform.localScale = Scale;
		Obj.AddComponent<UISprite>().color = Colour;
		Obj.SetActive(State == MarkerStates.Visible);

		Markers.Add(new Marker {Type = Type, ID = NextID, Obj = Obj});
		// Returns the ID before incrementing: the first marker gets 0 and the next gets 1.
		return NextID++;
	}

	public void SetMarkerLocation(MarkerType Type, int ID, Vector3 Position)
	{
		// A type and ID pair that matches nothing, such as a cleared marker, is ignored.
		Marker Found = Markers.Find(M => M.Type == Type && M.ID == ID);
		if (Found != null)
			Found.Obj.transform.position = Position;
	}

	public void ClearMarkers(MarkerType Type)
	{
		foreach (Marker M in Markers)
		{
			if (M.Type == Type)
				Destroy(M.Obj);
		}
		// Entries are removed in a second pass because the list cannot change while foreach walks
		// it.
		Markers.RemoveAll(M => M.Type == Type);
	}
}
