/*
 * Runs a 15-second timed step. OnEnter plays a tips sound; after 1.5 seconds StartFire shows the
 * progress button, plays FIRE and starts CountDown. CountDown ticks once a second, fills
 * progressImg and switches to the warning colour and sound in the last ten seconds. At zero it
 * stops the sounds, disables the button and, one second later, replaces this view with
 * TherapyProcessView. Pause and resume stop and restart the CountDown coroutine by name, while
 * totalTime carries the remaining count between runs. Return and Skip stop the sounds and replace
 * this view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
 using UIFramework;
 using UnityEngine;
using UnityEngine.UI;

 public class TherapyFireView : BaseView
 {
     public class TherapyFireContext : BaseContext
     {
         public TherapyEntity.TherapyInfo therapyInfo;
         public TherapyFireContext(TherapyEntity.TherapyInfo temp) : base(UIType.TherapyFireView)
         {
             this.therapyInfo = temp;
         }
     }
     public TherapyEntity.TherapyInfo therapyInfo;
     public Text downCount;
     
     public Text stopText;
     public Image progressImg;
     public Button progressBtn;
     private bool isStop;
     /// <summary>
     /// Seconds remaining; CountDown decrements it and it is never reset, because each visit gets a
     /// new instance.
     /// </summary>
     private int totalTime = 15;
     private int warningTime = 10;
     private float scale;
     public Color warningColor;
     public Color defaultColor;
     public GameObject bg;
     public override void OnEnter(BaseContext context)
     {
         base.OnEnter(context);
         therapyInfo = ((TherapyFireContext)context).therapyInfo;
         // With 15 seconds each tick adds 1/15 ≈ 0.0667 to the fill; the last tick also sets the
         // fill to exactly 1.
         scale = (1f / totalTime);
         SoundManager.Instance.PlaySound(SoundManager.AudioName.FIRE_TIPS);
         StartCoroutine(StartFire(1.5f));
     }
 
     public override void OnExit(BaseContext context)
     {
         base.OnExit(context);
         DestroySelf();
     }
 
     private IEnumerator StartFire(float second)
     {
         yield return new WaitForSeconds(second);
         progressBtn.gameObject.SetActive(true);
         SoundManager.Instance.PlaySound(SoundManager.AudioName.FIRE);
         // Started by name so that StopCoroutine("CountDown") in OnClickStopBtn can stop it; the 0
         // is its start delay.
         StartCoroutine("CountDown", 0);
     }

     private IEnumerator CountDown(float second)
     {
         yield return new WaitForSeconds(second);
         // Shows the count, waits a second, then decrements. For example, 11 shows "11", becomes
         // 10 and meets warningTime, so the warning colour is applied.
         while (totalTime > 0)
         {
             downCount.text = totalTime.ToString();
             yield return new WaitForSeconds(1);
             totalTime--;
             progressImg.fillAmount += scale;
             if (totalTime <= warningTime)
             {
            
                 downCount.color = warningColor;
                 // The warning sound plays only while stopText reads 暂停, the label OnClickStopBtn
                 // sets when the count resumes.
                 if ("暂停".Equals(stopText.text))
                 {
                     SoundManager.Instance.PlaySound(SoundManager.AudioName.WARNING);
                 }
             }
             // On the tick that reaches zero the loop also ends, so FinishFire is started exactly
             // once.
             if (totalTime == 0)
             {
                 progressImg.fillAmount = 1;
                 downCount.text = "0";
                 CloseAllSound();
                 progressBtn.interactable = false;
                 StartCoroutine(FinishFire(1));
             }
         }

     }
 
     private IEnumerator FinishFire(int second)
     {
         yield return new WaitForSeconds(second);
         ContextManager.Instance.Pop(false);
         ContextManager.Instance.Push(new TherapyProcessView.TherapyProcessContext(therapyInfo), true);
     }
 
     public void OnClickStopBtn()
     {
         DebugUtils.Log("OnClickStopBtn: " + isStop);
         if (isStop)
         {
             isStop = false;
             stopText.text = "暂停";
             // Resumes after 0.5 s from the current totalTime. A pause during the one-second wait
             // cancels the decrement, so the same number is shown again on resume.
             StartCoroutine("CountDown", 0.5f);
         }
         else
         {
             isStop = true;
             stopText.text = "继续";
             SoundManager.Instance.StopSound(SoundManager.AudioName.WARNING);
             StopCoroutine("CountDown");
         }
     }
 
     public override void OnClickReturnBtn()
     {
         CloseAllSound();
         UIFramework.Singleton<ContextManager>.Instance.Pop(false);
         UIFramework.Singleton<ContextManager>.Instance.Push(new TherapyInfoView.TherapyInfoContext(therapyInfo), true);
     }
     /// <summary>
     /// 调理方案 治疗过程 跳过艾灸
     /// </summary>
     public void OnClickSkipBtn()
     {
         CloseAllSound();
 
         UIFramework.Singleton<ContextManager>.Instance.Pop(false);
         UIFramework.Singleton<ContextManager>.Instance.Push(new TherapyProcessView.TherapyProcessContext(therapyInfo), true);
     }
     #region 声音
     private void CloseAllSound()
     {
         SoundManager.Instance.StopSound(SoundManager.AudioName.FIRE);
         SoundManager.Instance.StopSound(SoundManager.AudioName.WARNING);
     }
     #endregion
 }
