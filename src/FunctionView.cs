/*
 * Shows one HZiwuliuzhuExcel record that arrives in FunctionContext. OnEnter stores the record,
 * starts the background animations and calls SetData, which fills in the point label, its colour
 * icon, the four time labels and the fixed tip texts. Two button handlers lead away from this
 * view. One looks up the record's meridian and pushes a search view; the other requires a
 * logged-in user, reports a page view and replaces this view with the Yi inquiry view. OnExit
 * hides and destroys the view, so each entry builds a fresh one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UIFramework;

public class FunctionView : BaseView
{
    /// <summary>
    /// Set only in OnEnter, and read by SetData and OnClickZwlzBtn, so both of those depend on
    /// OnEnter having run first.
    /// </summary>
    private HZiwuliuzhuExcel zwlzData;

    public UGUISpriteAnimation anim1;
    public UGUISpriteAnimation anim2;
    public Image bgAnim;
    public Text zwlzPoint;
    public Image zwlzPointImg;
    public Text year;
    public Text month;
    public Text day;
    public Text time;
    public Text tip1;
    public Text tip2;
    public Text tip3;
    public Text tip4;

    public FunctionView()
	{
    }

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);

        gameObject.SetActive(true);
        // The cast throws if the context is not a FunctionContext.
        zwlzData = ((FunctionContext)context).zwlzData;

        // When the first sprite animation ends, it is hidden and the second is shown, so the two
        // play one after the other.
        anim1.OnAnimFinish = delegate ()
        {
            Debug.Log("anim1 finish");
            anim1.gameObject.SetActive(false);
            anim2.gameObject.SetActive(true);
        };

        // Spins the background without end: with no wait it adds 360 degrees around z every 120
        // seconds (3 degrees a second) and restarts each loop. The null callback is never used in
        // the looping branch.
        StartCoroutine(RotateCompass(bgAnim.gameObject, 360, 0, 120, null, true, RotateMode.WorldAxisAdd));

        // Fades the background image toward alpha 0.48 over 3 seconds while it keeps spinning.
        bgAnim.DOFade(0.48f, 3);

        SetData();
	}

    public void SetData()
    {
        zwlzPoint.text = zwlzData.kaixue + "穴";
        Debug.Log(zwlzData.ganzhijishi);
        // Each of five point_color values picks its own sprite under img/ziwuliuzhu, matched
        // exactly and ordinally. Any other value leaves the image's current sprite in place.
        if (zwlzData.point_color.Equals("白"))
        {
            zwlzPointImg.sprite = Resources.Load("img/ziwuliuzhu/icon_jin", typeof(Sprite)) as Sprite;
        }
        else if (zwlzData.point_color.Equals("青"))
        {
            zwlzPointImg.sprite = Resources.Load("img/ziwuliuzhu/icon_mu", typeof(Sprite)) as Sprite;
        }
        else if (zwlzData.point_color.Equals("黑"))
        {
            zwlzPointImg.sprite = Resources.Load("img/ziwuliuzhu/icon_shui", typeof(Sprite)) as Sprite;
        }
        else if (zwlzData.point_color.Equals("赤"))
        {
            zwlzPointImg.sprite = Resources.Load("img/ziwuliuzhu/icon_huo", typeof(Sprite)) as Sprite;
        }
        else if (zwlzData.point_color.Equals("黄"))
        {
            zwlzPointImg.sprite = Resources.Load("img/ziwuliuzhu/icon_tu", typeof(Sprite)) as Sprite;
        }

        // Splitting on single spaces fills up to four labels in order. Parts past the fourth are
        // ignored, and a label with no part keeps its text. For "A B C", year, month and day get
        // A, B and C, and time is untouched. Split always returns at least one element, so year is
        // always set.
        string[] ganzhi = zwlzData.ganzhijishi.Split(' ');
        if (ganzhi.Length > 0)
        {
            year.text = ganzhi[0];
        }

        if (ganzhi.Length > 1)
        {
            month.text = ganzhi[1];
        }

        if (ganzhi.Length > 2)
        {
            day.text = ganzhi[2];
        }

        if (ganzhi.Length > 3)
        {
            time.text = ganzhi[3];
        }

        // Fixed strings, not taken from the record.
        tip1.text = "单玉堂";
        tip2.text = "一四二五三零";
        tip3.text = "子午流注";
        tip4.text = "开穴法";
    }

    /// <summary>
    /// Waits waitSeconds, then tweens the local z rotation toward angle over duringSeconds. With
    /// isLoop the tween repeats forever and callBack is never attached; otherwise callBack runs
    /// once on completion.
    /// </summary>
    private IEnumerator RotateCompass(GameObject obj, int angle, float waitSeconds, float duringSeconds, DG.Tweening.TweenCallback callBack = null, bool isLoop = false, RotateMode mode = RotateMode.FastBeyond360)
    {  
        yield return new WaitForSeconds(waitSeconds);

        if (isLoop)
        {
            obj.transform.DOLocalRotate(new Vector3(0,0,angle), duringSeconds, mode).SetLoops(-1, LoopType.Restart);
        }
        else
        {
            obj.transform.DOLocalRotate(new Vector3(0, 0, angle), duringSeconds, mode).OnComplete(callBack);
        }
    }
	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
        gameObject.SetActive(false);
        DestroySelf();
    }

        
    public override void OnClickReturnBtn()
    {
        ContextManager.Instance.Pop();
    }

    public void OnClickZwlzBtn()
    {
        // Linear search: only the first meridian whose id equals the record's meridian_id is used,
        // and if none matches, the click does nothing.
        for (int i = 0; i < App.getInstance().meridians.Count; i++)
        {
            if (App.getInstance().meridians[i].id == zwlzData.meridian_id)
            {
                // A model showing OLD_DOC is switched to MAN before the search view is pushed;
                // other model types are left as they are.
                if (GetModelControl().GetLocalModelType() == GlobalInfo.ModelType.OLD_DOC)
                {
                    GetModelControl().SwitchModel(GlobalInfo.ModelType.MAN, false);
                }

                MeridianData meridianData = App.getInstance().meridians[i];
                ZwlzSearchView.ZwlzSearchContext zwlzSearchContext = new ZwlzSearchView.ZwlzSearchContext(meridianData, zwlzData, UIType.ZwlzSearchView);
                ContextManager.Instance.Push(zwlzSearchContext);
                break;
            }
        }
    }

    public void OnClickYiBtn()
    {
        // A user not logged in as USER_LOGIN gets the login view pushed on top and stays here.
        if (UserManager.Instance.loginType != UserManager.LoginType.USER_LOGIN)
        {
            LoginView.LoginContext loginContext = new LoginView.LoginContext();
            ContextManager.Instance.Push(loginContext);
        }
        else
        {

            Dictionary<string, object> sendDic = new Dictionary<string, object>();
            //link 页面浏览日志（address表link值）
            sendDic.Add("link", 21); 
            //type 1:体质养生检测 2:病症诊断 3:症候诊断 4:方剂诊断 5:医药诊断 6:周易
            sendDic.Add("type", 6);

            HttpAnalysisManager.Instance.RequestReportStart(sendDic);

            // This view is popped before the Yi inquiry is pushed, so the Yi inquiry takes its
            // place on the stack instead of sitting above it.
            ContextManager.Instance.Pop(false);

            YiInquiryView.YiInquiryContext context = new YiInquiryView.YiInquiryContext();  
            ContextManager.Instance.Push(context);
        }

    }

	public class FunctionContext : BaseContext
	{
        public HZiwuliuzhuExcel zwlzData;

        public FunctionContext(HZiwuliuzhuExcel data) : base(UIType.FunctionView)
		{
            this.zwlzData = data;
        }
	}
}
