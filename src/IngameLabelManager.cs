/*
 * Drives the in-flight HUD labels. While a player plane exists, Update refreshes the speed and
 * altitude labels every frame unless that label's ManualUpdate flag is set. Other code can call
 * UpdateLabel directly to refresh a label or to force custom text.
 */
using UnityEngine;

public class IngameLabelManager : MonoBehaviour
{
 public static IngameLabelManager Instance;
 public UILabel SpeedLabel;
 public UILabel AltitudeLabel;
 public UILabel TaskLabel;
 
 public bool SpeedLabelManualUpdate;
 public bool AltitudeLabelManualUpdate;
 public bool TaskLabelManualUpdate = true;
 
 public enum LabelType {Speed, Altitude, Task};

 void Awake()
 {
  // The first instance stays the shared one, and a later copy does not replace it.
  Instance = (Instance == null) ? this : Instance;
 }

 void Update() 
 {
  if (LevelManager.Instance.PlayerFlightHandler != null)
  {
   if (!SpeedLabelManualUpdate)
   {
    UpdateLabel(LabelType.Speed);
   }
   if (!AltitudeLabelManualUpdate)
   {
    UpdateLabel(LabelType.Altitude);
   }
   if (!TaskLabelManualUpdate)
   {
    UpdateLabel(LabelType.Task);
   }
  }
 }
 
 public void UpdateLabel(LabelType Label, string ForceLabel = "")
 {
  switch (Label)
  {
   case LabelType.Speed:
    // An empty ForceLabel builds the readout. 2.23694 is the m/s-to-mph ratio, so a PlaneSpeed of
    // 10 shows as 22 mph, and 3.28084 turns metres into feet.
    SpeedLabel.text = ((ForceLabel == string.Empty) ? "[b]Speed:[/b] " + Mathf.RoundToInt((LevelManager.Instance.PlayerFlightHandler.PlaneSpeed * 2.23694f)) + " mph" : ForceLabel);
   break;
   
   case LabelType.Altitude:
    AltitudeLabel.text = ((ForceLabel == string.Empty) ? "[b]Altitude:[/b] " + Mathf.RoundToInt((LevelManager.Instance.PlayerFlightHandler.FixedAltitude * 3.28084f)) + " ft" : ForceLabel);
   break;
   
   case LabelType.Task:
   break;
  }
 }
}
