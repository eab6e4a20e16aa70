/*
 * Merges Unity's configured input axes with extra values set from code. SetAxis stores one value
 * per axis name, adding an entry on first use. GetAxis and GetAxisRaw add that value to the Unity
 * reading and clamp the sum.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputData
{
 public float Value = 0.0F;
 public string InputName;
 
 public InputData(string InInputName, float InValue = 0.0F)
 {
  InputName = InInputName;
  Value = InValue;
 }
}

public class InputManager : MonoBehaviour 
{
 public static InputManager Instance;
 public List<InputData> InputExtra = new List<InputData>();
 
 void Awake ()
 {
  // Each Awake replaces Instance, so the last one to wake wins.
  Instance = this;
 }
 
 float GetExtraAxisVal(string AxisName)
 {
  foreach (InputData InD in InputExtra)
  {
   if (InD.InputName == AxisName)
   {
    return InD.Value;
   }
  }
  
  return 0.0F;
 }
 
 public void SetAxis(string AxisName, float Value)
 {
  foreach (InputData InD in InputExtra)
  {
   if (InD.InputName == AxisName)
   {
    InD.Value = Value;
    return;
   }
  }
  
  InputExtra.Add(new InputData(AxisName, Value));
 }
 
 public float GetAxis(string AxisName)
 {
  // A reading of 0.8 plus an extra 0.5 gives 1, not 1.3.
  return Mathf.Clamp(Input.GetAxis(AxisName) + GetExtraAxisVal(AxisName), -1.0F, 1.0F);
 }
 
 public float GetAxisRaw(string AxisName)
 {
  return Mathf.Clamp(Input.GetAxisRaw(AxisName) + GetExtraAxisVal(AxisName), -1.0F, 1.0F);
 }
}
