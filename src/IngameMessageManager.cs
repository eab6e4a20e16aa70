/*
 * Shows one message at a time, fading it in, holding it and fading it out, and queues messages
 * that arrive while one is showing. ShowMessage either starts a message at once or appends it to a
 * first-in-first-out list. Update advances the timer only while in a level. Once the fade-out
 * window ends, Update pops the next queued message through ShowNextQueuedMessage.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a deferred message with its hold and fade durations until the current message finishes.
/// </summary>
public class QueuedIngameMessageStorage 
{
 public string Message;
 public float TimeUntilFade = 5.0F;
 public float TimeOfFadeInOut = 1.0F;
 
 public QueuedIngameMessageStorage(string InMessage, float InTimeUntilFade, float InTimeOfFadeInOut)
 {
  Message = InMessage;
  TimeUntilFade = InTimeUntilFade;
  TimeOfFadeInOut = InTimeOfFadeInOut;
 }
}

public class IngameMessageManager : MonoBehaviour
{
 public static IngameMessageManager Instance;
 public UIWidget MessageContainer;
 public UILabel MessageLabel;
 
 float ActiveMessageDisplayTime = 0.0F;
 float ActiveMessageFadeTime = 0.0F;
 float FadeInOutTime;
 bool IsMessageVisible = false;
 
 List<QueuedIngameMessageStorage> MessageQueue = new List<QueuedIngameMessageStorage>();

 void Awake()
 {
  Instance = (Instance == null) ? this : Instance;
  MessageContainer.alpha = 0.0F;
  MessageLabel.text = string.Empty;
 }
 
 public void ShowMessage(string Message, float TimeUntilFade = 5.0F, float TimeOfFadeInOut = 1.0F, bool ForceShow = false)
 {
  // While a message is showing, a text already waiting in the queue is dropped and others wait
  // their turn. ForceShow skips this and replaces the current message at once.
  if (IsMessageVisible && ForceShow == false)
  {
   for (int i=0; i<MessageQueue.Count; i++)
   {
    if (MessageQueue[i].Message == Message)
    {
     return;
    }
   }
   
   MessageQueue.Add(new QueuedIngameMessageStorage(Message, TimeUntilFade, TimeOfFadeInOut));
   return;
  }
  
  SoundManager.Instance.PlaySound(SoundManager.SoundList.NotificationBeep);
  MessageContainer.alpha = 0.0F;
  MessageLabel.text = Message;
  ActiveMessageFadeTime = TimeUntilFade;
  ActiveMessageDisplayTime = 0.0F;
  FadeInOutTime = TimeOfFadeInOut;
  IsMessageVisible = true;
 }
 
 void ShowNextQueuedMessage()
 {
  if (MessageQueue.Count > 0)
  {
   QueuedIngameMessageStorage Storage = MessageQueue[0];
   ShowMessage(Storage.Message, Storage.TimeUntilFade, Storage.TimeOfFadeInOut, false);
   MessageQueue.RemoveAt(0);
  }
 }
 
 void Update()
 {
  // The timer stops once it passes hold plus fade time. This also covers the idle start, where all
  // three values are zero.
  if (!LevelManager.Instance.IsInLevel || ActiveMessageDisplayTime >= ActiveMessageFadeTime + FadeInOutTime)
  {
   return;
  }
  
  ActiveMessageDisplayTime += Time.deltaTime;
  
  // With the defaults 5 and 1, alpha rises over the first second, holds until 5 s and falls until
  // 6 s.
  if (ActiveMessageDisplayTime >= ActiveMessageFadeTime && MessageContainer.alpha > 0.0F)
  {
   MessageContainer.alpha -= Time.deltaTime / FadeInOutTime;
  }
  else if (ActiveMessageDisplayTime <= FadeInOutTime && MessageContainer.alpha < 1.0F)
  {
   MessageContainer.alpha += Time.deltaTime / FadeInOutTime;
  }
  
  if (ActiveMessageDisplayTime >= ActiveMessageFadeTime + FadeInOutTime)
  {
   IsMessageVisible = false;
   ShowNextQueuedMessage();
  }
 }
}
