/*
 * Drives the main screen's exam controls: an on/off switch pair, a button that opens
 * ExamMemoryView, and a dice button that starts a random-point session. Turning the switch on
 * needs a logged-in user with the module opened, then a document version check. Only after that
 * check succeeds are the buttons swapped, the state saved through DataBaseManager.SetIsExam and
 * the study image shown. The dice path plays a sprite animation with a 3-2-1 count, then fetches
 * random point ids, resets the session counters in DataBaseManager and pushes ExamPointSearchView
 * for the first point. ShowExam restores the panel's visibility and switch state from the module
 * settings and the saved flag.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 测穴模块
/// </summary>
public class ExamPanelScript : MonoBehaviour
{
    public Button examSwitchOff;
    public Button examSwitchOn;
    public Button examBtn;
    public Button diceBtn;
    public Text countNum;//随机骰子的数字
    public MainUIView mainUIView;

    /// <summary>
    /// Set in ClickDiceBtn and read again in DiceAnimationOver to clear its frame callback.
    /// </summary>
    private UGUISpriteAnimation anim;

    /// <summary>
    /// Guards InitExamPanel so that repeated calls do not add the listeners twice.
    /// </summary>
    private bool isEvent;

    // 初始化当前显示面板状态
    public void InitExamPanel()
    {
        if (!isEvent)
        {
            // 切换测穴开关ON
            examSwitchOff.onClick.AddListener(delegate ()
            {
                // Clicking the off button turns exam mode on, and clicking the on button turns it
                // off.
                ClickExamSwitch(false, true);
            }); 
            // 切换测穴开关OFF
            examSwitchOn.onClick.AddListener(delegate ()
            {
                ClickExamSwitch(true, false);
            }); 
            // 点击测穴按钮
            examBtn.onClick.AddListener(delegate ()
            {
                OpenExamView();
            });
            // 点击骰子按钮
            diceBtn.onClick.AddListener(delegate ()
            {
                ClickDiceBtn();
            });
            isEvent = true;
        }
    }

    // 测穴开关
    public void ClickExamSwitch(bool isOff, bool isOn)
    {
        // A user who is not logged in is sent to login. A logged-in user without the module opened
        // is sent to AdsView for that module.
        if (UserManager.Instance.loginType != UserManager.LoginType.USER_LOGIN)
        {
            ContextManager.Instance.Push(new LoginView.LoginContext());
        }
        else if(ModuleManager.Instance.IsOpenModuleUser(ModuleManager.KEY_POINT_STUDY))
        {
            ExamSwitch(isOff, isOn);
        }
        else
        {
            ContextManager.Instance.Push(new AdsView.AdsContext(ModuleManager.KEY_POINT_STUDY));
        }
    }

    private void ExamSwitch(bool isOff, bool isOn)
    {
        // Only turning on waits for CheckPointStudyDocVersion. The buttons and the stored flag
        // change in its success callback, so a failure leaves the switch off and shows a dialog.
        if (!isOff && isOn)
        {
            UILoading.Display();
            DocManager.Instance.CheckPointStudyDocVersion(delegate ()
            {
                UILoading.Hide();
                examSwitchOff.gameObject.SetActive(isOff);
                examSwitchOn.gameObject.SetActive(isOn);
                DataBaseManager.Instance.SetIsExam(isOn);
                mainUIView.ShowStudyImg(true);
            }
            , delegate ()
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, "初始化地址失败");
            });
        }
        else
        {
            // Turning off takes effect at once, with no network check.
            examSwitchOff.gameObject.SetActive(isOff);
            examSwitchOn.gameObject.SetActive(isOn);
            DataBaseManager.Instance.SetIsExam(isOn);
            mainUIView.ShowStudyImg(false);
        }
    }

    // 开启记忆穴位界面
    private void OpenExamView()
    {
        ContextManager.Instance.Push(new ExamMemoryView.ExamMemoryContext());
    }

    // 点击骰子
    void ClickDiceBtn()
    {
        // The click is ignored unless the model is in the GS_WAIT phase, and also while the dice
        // animation is already playing.
        if (mainUIView.GetModelControl().FrGetCurrentPhase() != (int)GSessionPhase.GS_WAIT)
        {
            return;
        }
        anim = diceBtn.gameObject.GetComponent<UGUISpriteAnimation>();
        if (anim.IsPlaying)
        {
            return;
        }
        // AllowDaiJi is disabled for the animation and enabled again in DiceAnimationOver.
        mainUIView.GetModelControl().AllowDaiJi(false);
        // Both callbacks are assigned before Rewind, so this run reports its frames and its
        // completion here.
        anim.OnAnimFinish = DiceAnimationOver;
        anim.FramEvent = ShowDiceCount;
        anim.Rewind();
    }

    // 骰子动画播完回调事件
    void DiceAnimationOver()
    {
        mainUIView.GetModelControl().AllowDaiJi(true);
        // Clearing FramEvent keeps ShowDiceCount from being called after the session request
        // starts.
        anim.FramEvent = null;
        InitDiceBg();
        RequestRangePoint();
    }

    // 显示骰子（筛子）结果
    void ShowDiceCount(int fram)
    {
        // The first frame event shows the count starting at 3. It changes to 2 at frame 25 and to
        // 1 at frame 50.
        if (!countNum.gameObject.activeSelf)
        {
            countNum.gameObject.SetActive(true);
            countNum.text = "3";
        }
        
        if (fram == 25)
        {
            countNum.text = "2";
        }
        if (fram == 50)
        {
            countNum.text = "1";
        }
    }

    // 初始化骰子
    void InitDiceBg()
    {
        countNum.gameObject.SetActive(false);
        countNum.text = string.Empty;
    }

    // 请求随机穴位
    void RequestRangePoint()
    {
        UILoading.Show();
        HttpExamManager.Instance.RequestRangePoint(delegate (List<int> result)
        {
            UILoading.Hide();
            // All session counters restart at zero before the new list is built. ExamQuesView
            // advances CurRandomPointIndex and adds to the other counters on each submit.
            DataBaseManager.Instance.ExamRandomPointList.Clear();
            DataBaseManager.Instance.CurRandomPointIndex = 0;
            DataBaseManager.Instance.RandomAllCount = 0;
            DataBaseManager.Instance.RandomRightCount = 0;
            DataBaseManager.Instance.RandomSocreAdd = 0;

            int CurPointIndex = DataBaseManager.Instance.CurRandomPointIndex;
            for (int i = 0; i < result.Count; i++)
            {
                // Each returned id becomes PointData, kept in the order the server returned.
                PointData point = PointBaseManager.Instance.GetItem(result[i]);
                DataBaseManager.Instance.ExamRandomPointList.Add(point);
            }

            ContextManager.Instance.Push(new ExamPointSearchView.ExamPointSearchContext(DataBaseManager.Instance.ExamRandomPointList[CurPointIndex]));

        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });
    }

    public void ShowExam()
    {
        // The panel is hidden in AR mode or when the module key is not open, and nothing else runs
        // in that case.
        if (GlobalInfo.Instance.IsARMode || !ModuleManager.Instance.IsOpenModuleKey(ModuleManager.KEY_POINT_STUDY))
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }

        if (ModuleManager.Instance.IsOpenModuleUser(ModuleManager.KEY_POINT_STUDY))
        {
            // The guide is pushed while the stored show_point_study_guide value is 0.
            if (PreferUtils.GetInt("show_point_study_guide") == 0)
            {
                ContextManager.Instance.Push(new GuideView.GuideContext(GuideType.POINT_STUDY), false);
            }
            // The saved flag is applied again through ExamSwitch, so turning on here also runs the
            // version check. Users without the module always get the off state.
            if(DataBaseManager.Instance.GetIsExam())
            {
                ExamSwitch(false, true);
            }
            else
            {
                ExamSwitch(true, false);
            }
        }
        else
        {
            ExamSwitch(true, false);
        }
    }
}
