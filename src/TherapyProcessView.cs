/*
 * Specialises the therapy process screen for three machine types. On entry it takes the first
 * entry of curTurnList as the machine type, fills therapyDatas from that type's list, sets the
 * titles and tips and marks the picture or video tab. Only then does it hand over to the base
 * OnEnter, which starts the state machine. The overridden hooks show, play and stop the sprite
 * animation for the type and start or stop its sounds at the base class's fixed points.
 * OnClickSwitchType changes the display mode and restarts the current entry.
 */
using System.Collections.Generic;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using static TherapyEntity;
using static TherapyType;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class TherapyProcessView : TherapyProcessBaseView
{
    
    public GameObject animationPanel;
    public UGUISpriteAnimation aj_anim;
    public UGUISpriteAnimation qz_anim;
    public UGUISpriteAnimation gs_anim;
    public UGUISpriteAnimation jmq_o_anim;
    public UGUISpriteAnimation jmq_u_anim;

    /// <summary>
    /// Type for this screen; left unchanged if curTurnList is empty, and read by every hook's
    /// switch.
    /// </summary>
    public TherapyMachineType curMachineType;

    public Text picText;
    public Text videoText;

    /// <summary>
    /// Tab colours: the selected tab gets chooseColor and the other defaultColor.
    /// </summary>
    public Color chooseColor;
    public Color defaultColor;

    public GameObject picLine;
    public GameObject videoLine;

    /// <summary>
    /// Context that carries the TherapyInfo into OnEnter.
    /// </summary>
    public class TherapyProcessContext : BaseContext
    {
        public TherapyInfo therapyInfo;
        public TherapyProcessContext(TherapyInfo temp) : base(UIType.TherapyProcessView)
        {
            therapyInfo = temp;
        }
    }

    public override void OnEnter(BaseContext context)
    {
        // The cast throws if any other context type is passed.
        therapyInfo = ((TherapyProcessContext)context).therapyInfo;
        // Cleared first so the list holds only the current type's entries.
        therapyDatas.Clear();
        if (therapyInfo.curTurnList.Count > 0)
        {
            curMachineType = therapyInfo.curTurnList[0];
        }
        // A type outside these three cases adds no entries and leaves the texts unchanged.
        switch (curMachineType)
        {
            case TherapyMachineType.TYPE_AIJIU:
                posTitle.text = "穴位位置";
                methodTitle.text = "艾灸方法";
                therapyCDPanel.SetTipText("艾灸时间");
                finishTips.text = "请收起灸具";
                therapyDatas.AddRange(therapyInfo.pointList);
                break;
            case TherapyMachineType.TYPE_JINMO:
                posTitle.text = "按摩位置";
                methodTitle.text = "按摩方法";
                therapyCDPanel.SetTipText("按摩时间");
                finishTips.text = "请收起按摩设备";
                therapyDatas.AddRange(therapyInfo.therapyPosList_JinMo);
                break;
            case TherapyMachineType.TYPE_GUASHA:
                posTitle.text = "刮痧位置";
                methodTitle.text = "刮痧方法";
                therapyCDPanel.SetTipText("刮痧时间");
                finishTips.text = "请收起刮痧设备";
                therapyDatas.AddRange(therapyInfo.therapyPosList_GuaSha);
                break;
        }

        // Marks the tab from the saved preference before the base class reads the same preference
        // in INIT.
        SwitchType(PreferUtils.GetInt("therapy_show_model"));

        // Called last because base OnEnter starts INIT, which indexes therapyDatas by posIndex, so
        // the list must be filled first.
        base.OnEnter(context);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
    }

    /// <summary>
    /// Stops the type's finish sound, which ArrivedWarningTimeExtra started, once the countdown
    /// ends.
    /// </summary>
    public override void CountDownOkExtra()
    {
        switch (curMachineType)
        {
            case TherapyMachineType.TYPE_AIJIU:
                SoundManager.Instance.StopSound(SoundManager.AudioName.AIJIU_FINISH);
                break;
            case TherapyMachineType.TYPE_JINMO:
                SoundManager.Instance.StopSound(SoundManager.AudioName.ANMO_FINISH);
                break;
            case TherapyMachineType.TYPE_GUASHA:
                SoundManager.Instance.StopSound(SoundManager.AudioName.GUASHA_FINISH);
                break;
        }
    }

    /// <summary>
    /// Shows the animation object for the type. For TYPE_JINMO, jinmo_type 0 shows jmq_o_anim and
    /// hides jmq_u_anim, 1 does the reverse, and any other value leaves both as they were.
    /// </summary>
    public override void StartScrollExtra()
    {
        switch (curMachineType)
        {
            case TherapyMachineType.TYPE_AIJIU:

                aj_anim.gameObject.SetActive(true);
                break;
            case TherapyMachineType.TYPE_JINMO:

                if (therapyDatas[posIndex].jinmo_type == 0)
                {
                    jmq_o_anim.gameObject.SetActive(true);
                    jmq_u_anim.gameObject.SetActive(false);
                }
                else if (therapyDatas[posIndex].jinmo_type == 1)
                {
                    jmq_u_anim.gameObject.SetActive(true);
                    jmq_o_anim.gameObject.SetActive(false);
                }


                break;
            case TherapyMachineType.TYPE_GUASHA:

                gs_anim.gameObject.SetActive(true);
                break;

        }
    }

    /// <summary>
    /// Starts the type's animation if it is not already playing and plays the type's start sound;
    /// for TYPE_JINMO, jinmo_type picks the animation as in StartScrollExtra.
    /// </summary>
    public override void MethodCountDownExtra()
    {
        switch (curMachineType)
        {
            case TherapyMachineType.TYPE_AIJIU:

                if (!aj_anim.IsPlaying)
                {
                    aj_anim.Play();
                }

                SoundManager.Instance.PlaySound(SoundManager.AudioName.AIJIU_START);

                break;
            case TherapyMachineType.TYPE_JINMO:

                if (therapyDatas[posIndex].jinmo_type == 0)
                {
                    if (!jmq_o_anim.IsPlaying)
                    {
                        jmq_o_anim.Play();
                    }

                }
                else if (therapyDatas[posIndex].jinmo_type == 1)
                {
                    if (!jmq_u_anim.IsPlaying)
                    {
                        jmq_u_anim.Play();
                    }

                }

                SoundManager.Instance.PlaySound(SoundManager.AudioName.ANMO_START);

                break;
            case TherapyMachineType.TYPE_GUASHA:

                if (!gs_anim.IsPlaying)
                {
                    gs_anim.Play();
                }

                SoundManager.Instance.PlaySound(SoundManager.AudioName.GUASHA_START);

                break;
        }
    }


    /// <summary>
    /// Stops the type's animations without hiding them; for TYPE_JINMO both are stopped whatever
    /// the jinmo_type.
    /// </summary>
    public override void InitExtra()
    {
        switch (curMachineType)
        {
            case TherapyMachineType.TYPE_AIJIU:
                if (aj_anim.IsPlaying)
                {
                    aj_anim.Stop();
                }
                break;
            case TherapyMachineType.TYPE_JINMO:
                if (jmq_o_anim.IsPlaying)
                {
                    jmq_o_anim.Stop();
                }
                if (jmq_u_anim.IsPlaying)
                {
                    jmq_u_anim.Stop();
                }
                break;
            case TherapyMachineType.TYPE_GUASHA:
                if (gs_anim.IsPlaying)
                {
                    gs_anim.Stop();
                }
                break;
        }
    }

    /// <summary>
    /// Stops both the start and the finish sound of the current type; the base adds the WARNING
    /// sound.
    /// </summary>
    public override void CloseAllSoundExtra()
    {
        switch (curMachineType)
        {
            case TherapyMachineType.TYPE_AIJIU:
                SoundManager.Instance.StopSound(SoundManager.AudioName.AIJIU_START);
                SoundManager.Instance.StopSound(SoundManager.AudioName.AIJIU_FINISH);
                break;
            case TherapyMachineType.TYPE_JINMO:
                SoundManager.Instance.StopSound(SoundManager.AudioName.ANMO_START);
                SoundManager.Instance.StopSound(SoundManager.AudioName.ANMO_FINISH);
                break;
            case TherapyMachineType.TYPE_GUASHA:
                SoundManager.Instance.StopSound(SoundManager.AudioName.GUASHA_START);
                SoundManager.Instance.StopSound(SoundManager.AudioName.GUASHA_FINISH);
                break;
        }
    }

    /// <summary>
    /// On resume only the animation restarts; the start sound stopped by StopExtra is not played
    /// again.
    /// </summary>
    public override void ContinueExtra()
    {
        switch (curMachineType)
        {
            case TherapyMachineType.TYPE_AIJIU:

                if (!aj_anim.IsPlaying)
                {
                    aj_anim.Play();
                }

                break;
            case TherapyMachineType.TYPE_JINMO:

                if (therapyDatas[posIndex].jinmo_type == 0)
                {
                    if (!jmq_o_anim.IsPlaying)
                    {
                        jmq_o_anim.Play();
                    }
                }
                else if (therapyDatas[posIndex].jinmo_type == 1)
                {
                    if (!jmq_u_anim.IsPlaying)
                    {
                        jmq_u_anim.Play();
                    }
                }

                break;
            case TherapyMachineType.TYPE_GUASHA:

                if (!gs_anim.IsPlaying)
                {
                    gs_anim.Play();
                }

                break;
        }
    }

    /// <summary>
    /// On pause, stops the animation and the type's start sound; the finish sound is not stopped
    /// here.
    /// </summary>
    public override void StopExtra()
    {
        switch (curMachineType)
        {
            case TherapyMachineType.TYPE_AIJIU:

                if (aj_anim.IsPlaying)
                {
                    aj_anim.Stop();
                }

                SoundManager.Instance.StopSound(SoundManager.AudioName.AIJIU_START);
                break;
            case TherapyMachineType.TYPE_JINMO:

                if (therapyDatas[posIndex].jinmo_type == 0)
                {
                    if (jmq_o_anim.IsPlaying)
                    {
                        jmq_o_anim.Stop();
                    }

                }
                else if (therapyDatas[posIndex].jinmo_type == 1)
                {
                    if (jmq_u_anim.IsPlaying)
                    {
                        jmq_u_anim.Stop();
                    }

                }

                SoundManager.Instance.StopSound(SoundManager.AudioName.ANMO_START);

                break;
            case TherapyMachineType.TYPE_GUASHA:

                if (gs_anim.IsPlaying)
                {
                    gs_anim.Stop();
                }

                SoundManager.Instance.StopSound(SoundManager.AudioName.GUASHA_START);

                break;
        }
    }

    /// <summary>
    /// Plays the type's finish sound; the base calls this at most once per entry.
    /// </summary>
    public override void ArrivedWarningTimeExtra()
    {
        switch (curMachineType)
        {
            case TherapyMachineType.TYPE_AIJIU:

                SoundManager.Instance.PlaySound(SoundManager.AudioName.AIJIU_FINISH);

                break;
            case TherapyMachineType.TYPE_JINMO:

                SoundManager.Instance.PlaySound(SoundManager.AudioName.ANMO_FINISH);

                break;
            case TherapyMachineType.TYPE_GUASHA:

                SoundManager.Instance.PlaySound(SoundManager.AudioName.GUASHA_FINISH);

                break;
        }
    }

    /// <summary>
    /// All three types play the same TIME_OK sound; any other type plays nothing.
    /// </summary>
    public override void FinishExtra()
    {
        switch (curMachineType)
        {
            case TherapyMachineType.TYPE_AIJIU:

                SoundManager.Instance.PlaySound(SoundManager.AudioName.TIME_OK);

                break;
            case TherapyMachineType.TYPE_JINMO:

                SoundManager.Instance.PlaySound(SoundManager.AudioName.TIME_OK);

                break;
            case TherapyMachineType.TYPE_GUASHA:

                SoundManager.Instance.PlaySound(SoundManager.AudioName.TIME_OK);

                break;
        }
    }

    /// <summary>
    /// Stops the pending state, then saves the mode before restarting INIT, because HandleTherapy
    /// and Init read the preference as soon as the coroutine starts. The current entry is kept and
    /// restarts from its point.
    /// </summary>
    public void OnClickSwitchType(int type)
    {
        StopCoroutine(MethodName);
        SwitchType(type);
        PreferUtils.SetInt("therapy_show_model", type);
        StartCoroutine(MethodName, HandleStatus.INIT);
    }

    /// <summary>
    /// Type 0 selects the video tab and any other value the picture tab; only the tabs' look
    /// changes here.
    /// </summary>
    void SwitchType(int type)
    {
        if (type == 0)
        {
            picText.color = defaultColor;
            videoText.color = chooseColor;
            picLine.SetActive(false);
            videoLine.SetActive(true);
        }
        else
        {
            picText.color = chooseColor;
            videoText.color = defaultColor;
            picLine.SetActive(true);
            videoLine.SetActive(false);
        }

    }
}
