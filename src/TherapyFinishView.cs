/*
 * Shows the screen between treatment steps and sends the user on to the next step. OnEnter takes
 * the TherapyInfo from the context and picks curMachineType from the first entry of curTurnList,
 * or TYPE_FINISH when that list is empty. It then switches the step markers, background panels and
 * labels, and fills therapyDatas. In every case except the finish case, it sets the grid
 * constraint and calls CreateListView, which clones tempItem once for each entry. OnClickNextBtn
 * pops this view and then pushes a view chosen by curMachineType. Both buttons stop sounds first.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
using static TherapyType;

public class TherapyFinishView : BaseView
{
    public class TherapyFinishContext : BaseContext
     {
         public TherapyEntity.TherapyInfo therapyInfo;
         public TherapyFinishContext(TherapyEntity.TherapyInfo temp) : base(UIType.TherapyFinishView)
         {
             this.therapyInfo = temp;
         }
     }
     /// <summary>
     /// The same TherapyInfo object is passed on, unchanged, into the context of whichever view is
     /// pushed next.
     /// </summary>
     public TherapyEntity.TherapyInfo therapyInfo;
 
     /// <summary>
     /// Cleared at the start of every OnEnter and then filled by the switch; CreateListView reads
     /// it to build one row per entry.
     /// </summary>
     public List<TherapyEntity.TherapyData> therapyDatas = new List<TherapyEntity.TherapyData>();
 
     public GameObject no1;
     public GameObject no2;
     public GameObject no3;
     public GameObject aijiu;
     public GameObject anmo;
     public GameObject guasha;
 
     public GameObject bg;
     public GameObject bgEnd;
     public GameObject bgEndAj;
     public GameObject bgEndJmq;
     public GameObject bgEndGs;
     public GameObject content;
     public GridLayoutGroup gridLayoutGroup;
     public GameObject tempItem;
     public Text tips;
 
     public Button nextBtn;
     public Text nextBtnText;
 
     /// <summary>
     /// Set in OnEnter and read again by OnClickNextBtn to pick the next view, so Next only routes
     /// correctly after OnEnter has run.
     /// </summary>
     public TherapyMachineType curMachineType;
 
     public override void OnEnter(BaseContext context)
     {
         base.OnEnter(context);
         gameObject.SetActive(true);
         therapyInfo = ((TherapyFinishContext)context).therapyInfo;
 
         therapyDatas.Clear();
         bool hasItem = false;
         // Only the first entry of curTurnList decides the layout; any later entries are ignored
         // here.
         if (therapyInfo.curTurnList.Count > 0)
         {
             curMachineType = (therapyInfo.curTurnList[0]);
         }
         else
         {
             curMachineType = TherapyMachineType.TYPE_FINISH;
         }
         switch (curMachineType)
         {
             // Lists one name per turnList entry, in order and including duplicates; an entry that
             // matches none of the three types still adds a row whose data_name was never set.
             case TherapyMachineType.TYPE_AIJIU:
                 { 
                 bg.SetActive(true);
                 bgEnd.SetActive(false);
                 tips.text = "外治法调理方案";
                 nextBtnText.text = "开始艾灸";
                 no1.SetActive(true);
                 no2.SetActive(false);
                 no3.SetActive(false);
                 aijiu.SetActive(true);
                 anmo.SetActive(false);
                 guasha.SetActive(false);
 
                 List<TherapyEntity.TherapyData> nameList = new List<TherapyEntity.TherapyData>();
                     for (int i = 0; i < therapyInfo.turnList.Count; i++)
                     {
                         TherapyEntity.TherapyData nameData = new TherapyEntity.TherapyData();
                         if (therapyInfo.turnList[i] == TherapyMachineType.TYPE_AIJIU)
                         {
                             nameData.data_name = "艾灸";
                         }
 
                         if (therapyInfo.turnList[i] == TherapyMachineType.TYPE_JINMO)
                         {
                             nameData.data_name = "按摩";
                         }
                         if (therapyInfo.turnList[i] == TherapyMachineType.TYPE_GUASHA)
                         {
                             nameData.data_name = "刮痧";
                         }
                         nameList.Add(nameData);
                     }
                     hasItem = true;
                 
                     therapyDatas.AddRange(nameList);
                     break;
                 }
 
             // This step lists the entries of pointList.
             case TherapyMachineType.TYPE_JINMO:
                 {
                 bg.SetActive(true);
                 bgEnd.SetActive(false);
                 tips.text = "上述穴位已全部灸完";
                 nextBtnText.text = "开始按摩";
                 no1.SetActive(false);
                 no2.SetActive(true);
                 no3.SetActive(false);
                 aijiu.SetActive(false);
                 anmo.SetActive(true);
                 guasha.SetActive(false);
 
                 hasItem = true;
                 therapyDatas.AddRange(therapyInfo.pointList);
                 break;
                 }
             // This step lists therapyPosList_JinMo, not therapyPosList_GuaSha.
             case TherapyMachineType.TYPE_GUASHA:
                 {
                 bg.SetActive(true);
                 bgEnd.SetActive(false);
                 tips.text = "上述部位已全部按摩完";
                 nextBtnText.text = "开始刮痧";
                 no1.SetActive(false);
                 no2.SetActive(false);
                 no3.SetActive(true);
                 aijiu.SetActive(false);
                 anmo.SetActive(false);
                 guasha.SetActive(true);
 
                 hasItem = true;
                 therapyDatas.AddRange(therapyInfo.therapyPosList_JinMo);
                 break;
                 }
             // Each end panel is switched on when its type appears in turnList; panels for absent
             // types keep the state they already had. No list is built for this case.
             case TherapyMachineType.TYPE_FINISH:
                 {
                 bg.SetActive(false);
                 bgEnd.SetActive(true);
                     for (int i = 0; i < therapyInfo.turnList.Count; i++)
                     {
                         if (therapyInfo.turnList[i] == TherapyMachineType.TYPE_AIJIU)
                         {
                             bgEndAj.SetActive(true);
                         }
 
                         if (therapyInfo.turnList[i] == TherapyMachineType.TYPE_JINMO)
                         {
                             bgEndJmq.SetActive(true);
                         }
                         if (therapyInfo.turnList[i] == TherapyMachineType.TYPE_GUASHA)
                         {
                             bgEndGs.SetActive(true);
                         }
                     }
                     hasItem = false;
                 
                 break;
                 }
         }
 
         // If curMachineType matches no case, hasItem stays false and only the earlier Clear has
         // taken effect.
         if (hasItem)
         {
             // Seven or more entries give a constraint count of 2; for example 7 entries give 2
             // and 6 entries give 1.
             if (therapyDatas.Count > 6)
             {
                 gridLayoutGroup.constraintCount = 2;
             }
             else
             {
                 gridLayoutGroup.constraintCount = 1;
             }
             CreateListView();
         }
     }
 
     private void CreateListView()
     {
         // Creates a clone named item0, item1 and so on for each entry; tempItem needs a Text on
         // its root, because the GetComponent result is used without a check. Clones are never
         // removed here; the whole view is destroyed in OnExit.
         for (int i = 0; i < therapyDatas.Count; i++)
         {
             GameObject item = GameObject.Instantiate(tempItem);
             item.transform.SetParent(content.transform); ;
             // SetParent keeps the world transform, so the local scale is reset afterwards so the
             // clone sits at the content's scale.
             item.transform.localScale = Vector3.one;
             item.SetActive(true);
             item.name = "item" + i;
             Text text = item.GetComponent<Text>();
             text.text = therapyDatas[i].data_name;
         }
     }
 
     /// <summary>
     /// Hides and destroys the view, so every visit builds a fresh instance with an empty list.
     /// </summary>
     public override void OnExit(BaseContext context)
     {
         base.OnExit(context);
         gameObject.SetActive(false);
         DestroySelf();
     }
 
     /// <summary>
     /// Stops all three sounds, then swaps this view for MainUIView.
     /// </summary>
     public override void OnClickReturnBtn()
     {
         CloseAllSound();
 
         UIFramework.Singleton<ContextManager>.Instance.Pop(true);
         UIFramework.Singleton<ContextManager>.Instance.Push(new MainUIView.MainUIContext(), true);
     }
 
     public void OnClickNextBtn()
     {
         CloseAllSound();
         // The pop happens before the switch, so a type with no case leaves the stack with this
         // view removed and nothing pushed.
         UIFramework.Singleton<ContextManager>.Instance.Pop(true);
         switch (curMachineType)
         {
             case TherapyMachineType.TYPE_AIJIU:
                 UIFramework.Singleton<ContextManager>.Instance.Push(new TherapyFireView.TherapyFireContext(therapyInfo), true);
                 break;
             case TherapyMachineType.TYPE_JINMO:
             case TherapyMachineType.TYPE_GUASHA:
                 UIFramework.Singleton<ContextManager>.Instance.Push(new TherapyProcessView.TherapyProcessContext(therapyInfo), true);
                 break;
             default:
                 break;
         }
 
     }
     #region 声音
     /// <summary>
     /// Also stops BGM, which TherapyInfoView.InitData starts playing.
     /// </summary>
     private void CloseAllSound()
     {
         SoundManager.Instance.StopSound(SoundManager.AudioName.FIRE);
         SoundManager.Instance.StopSound(SoundManager.AudioName.WARNING);
         SoundManager.Instance.StopSound(SoundManager.AudioName.BGM);
     }
     #endregion
 }
