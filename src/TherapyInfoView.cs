 /*
  * Shows a therapy plan before it starts: the person's details, the plan name, the total duration
  * as hours, minutes and seconds, and the methods in order, all read from the TherapyInfo in the
  * context. InitData also starts BGM, which later views stop. Start replaces this view with
  * TherapyFinishView, which carries the same TherapyInfo. Return stops BGM and pops.
  */
 using UIFramework;
 using UnityEngine;
 using UnityEngine.UI;

 public class TherapyInfoView : BaseView
 {
     public class TherapyInfoContext : BaseContext
     {
         public TherapyEntity.TherapyInfo therapyInfo;
         public TherapyInfoContext(TherapyEntity.TherapyInfo temp) : base(UIType.TherapyInfoView)
         {
             this.therapyInfo = temp;
         }
     }
     [HideInInspector]
     public TherapyEntity.TherapyInfo therapyInfo;
     public Text nameText;
     public Text sexText;
     public Text ageText;
     public Text methodNameText;
     public Text hourText;
     public Text minuteText;
     public Text secondText;
     public Text methodText;
 
 
     public override void OnEnter(BaseContext context)
     {
         base.OnEnter(context);
         therapyInfo = ((TherapyInfoContext)context).therapyInfo;
         InitData();
     }
 
     public override void OnExit(BaseContext context)
     {
         base.OnExit(context);
         DestroySelf();
     }
 
     public override void OnClickReturnBtn()
     {
         SoundManager.Instance.StopSound(SoundManager.AudioName.BGM);
         UIFramework.Singleton<ContextManager>.Instance.Pop(true);
     }
 
     public void OnClickStartBtn()
     {
         UIFramework.Singleton<ContextManager>.Instance.Pop(false);
         UIFramework.Singleton<ContextManager>.Instance.Push(new TherapyFinishView.TherapyFinishContext(therapyInfo), true);
     }
 
     private void InitData()
     {
         SoundManager.Instance.PlaySound(SoundManager.AudioName.BGM);
         nameText.text = therapyInfo.name;
         // A sex value of 0 shows one label; any other value shows the other.
         sexText.text = therapyInfo.sex == 0 ? "男" : "女";
         // Age codes 1 to 5 map to age bands; any other code leaves ageText unchanged.
         switch (therapyInfo.age)
         {
             case 1:
                 ageText.text = "<14";
                 break;
             case 2:
                 ageText.text = "14-18";
                 break;
             case 3:
                 ageText.text = "18-40";
                 break;
             case 4:
                 ageText.text = "40-65";
                 break;
             case 5:
                 ageText.text = ">65";
                 break;
         }
         methodNameText.text = therapyInfo.resultName;
         //计算总时长
         int totalTime = 0; //总时长= sum(60 * 每次穴位治疗时长)
         // therapy_time is taken as minutes and converted to seconds across all three lists; for
         // example, three points of 5 minutes and two positions of 10 minutes give 900 + 1200 =
         // 2100.
         for (int i = 0; i < therapyInfo.pointList.Count; i++)
         {
             totalTime += (therapyInfo.pointList[i].therapy_time * 60);
         }
 
         for (int i = 0; i < therapyInfo.therapyPosList_JinMo.Count; i++)
         {
             totalTime += (therapyInfo.therapyPosList_JinMo[i].therapy_time * 60);
         }
 
         for (int i = 0; i < therapyInfo.therapyPosList_GuaSha.Count; i++)
         {
             totalTime += (therapyInfo.therapyPosList_GuaSha[i].therapy_time * 60);
         }
 
         //计算时分秒=> totalTime
         int h = totalTime / 60 / 60;
         // For 2100 seconds: h = 0, m = 35, s = 0, shown as "00", "35", "00"; 100 hours or more
         // shows more than two digits.
         int m = totalTime / 60 % 60; 
         int s = totalTime % 60; 
 
         string hour = h < 10 ? "0" + h : h.ToString();
         string minute = m < 10 ? "0" + m : m.ToString();
         string second = s < 10 ? "0" + s : s.ToString();
         hourText.text = hour;
         minuteText.text = minute;
         secondText.text = second;
 
         //调理方案
         string methods = string.Empty;
         // AIJIU adds its name with no leading spaces and the other two add two spaces first, so a
         // list that does not start with AIJIU begins with spaces.
         for (int i = 0; i < therapyInfo.turnList.Count; i++)
         {
             if (therapyInfo.turnList[i] == TherapyType.TherapyMachineType.TYPE_AIJIU)
             {
                 methods += "艾灸";
                 
             }
             else if (therapyInfo.turnList[i] == TherapyType.TherapyMachineType.TYPE_JINMO)
             {
                 methods += ("  按摩");

             }
             else if (therapyInfo.turnList[i] == TherapyType.TherapyMachineType.TYPE_GUASHA)

             {
                 methods += ("  刮痧");

             }
         }
         methodText.text = methods;
     }
 }
