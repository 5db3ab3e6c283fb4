/*
 * Drives a step-by-step compass animation that turns the current solar term, a birthday and a face
 * scan into a reading. The start button requests the solar term, whose ring turns before the date
 * picker appears. A parsed birthday then requests the four pillars, whose rings turn in a
 * staggered sequence, followed by the five-element ring, the health ring and the face detection
 * view. Each step starts the next from a tween completion callback or a coroutine that waits
 * default_wait_time. When face analysis finishes, clouds and a random constellation play, then the
 * stored birthday, faceId and sexType are submitted and the result view is shown.
 */
using UnityEngine;
using System.Collections;
using UIFramework;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System;

/// <summary>
/// 周易查询View
/// </summary>
public class YiInquiryView : BaseView
{

    /// <summary>
    /// Context used to push this view; it only passes UIType.YiInquiryView to the base context.
    /// </summary>
    public class YiInquiryContext : BaseContext
    {
        public YiInquiryContext() : base(UIType.YiInquiryView)
        {

        }
    }

    public GameObject bg_1;
    public GameObject bg_2;
    public GameObject luopoan_star;
    public GameObject luopan_baguapan;
    public GameObject luopan_jieqi;
    public GameObject luopan_shizhu;
    public GameObject luopan_wuxing;
    public GameObject luopan_rizhu;
    public GameObject luopan_yuezhu;
    public GameObject luopan_nianpan;
    public GameObject luopan_jiankangquan;

    public GameObject bagua;

    public Button btn_start;
    public GameObject arrow;
    public Text title;

    public YiDetectView yiDetectView;
    public Image weatherImg;
    public GameObject headObj;
    /// <summary>
    /// Written by HandleSolarTerms and read again by HandleJianKang, so the health ring turns by
    /// the same angle as the solar-term ring; it stays 0 until a solar term arrives.
    /// </summary>
    private int solarTermsAngle;
    public GameObject cloudImg;
    public Image constellationImg;

    /// <summary>
    /// Maps the hour index from the birthday string to the hour value sent to the server: index 0
    /// gives -1, index 1 gives 23, and index k from 2 to 12 gives 2k-3, e.g. 3 gives 3. Indexes
    /// outside 0..12 throw.
    /// </summary>
    private int[] hour_change = { -1, 23, 1, 3, 5, 7, 9, 11, 13, 15, 17, 19, 21 };
    public long faceId;

    /// <summary>
    /// Cleared at the start of each RequestTGDZ and set on success; HandleWuxin skips the
    /// five-element rotation while it is null.
    /// </summary>
    private TgdzResult tgdzResult = null;
    /// <summary>
    /// Last requested birthday, kept so AfterYiFaceDetectOver can submit the same values.
    /// </summary>
    private int year;
    private int month;
    private int day;
    private int hour;

    public YiDetectResultView yiDetectResultView;
    public Image tips;
    public UGUISpriteAnimation tips_animation;
    public Button readBtn;

    public PickerNewView pickerNewView;

    public int sexType;//1——男，2——女

    //动画速度
    private float speed = 30f;

    //每一次转动后默认等待时间
    private float default_wait_time = 2f;

    //指南针显示天气图片url
    private string weatherDuoYunImg = "img/yi/luopan_duoyun";
    private string weatherYinImg = "img/yi/luopan_yin";
    private string weatherQingImg = "img/yi/luopan_qing";
    private string weatherLeiImg = "img/yi/luopan_lei";
    private string weatherYuImg = "img/yi/luopan_yu";

    //展示星座图片url
    private string constellationImgPath = "img/yi/xingzuo";

    //五行角度
    private int[] wx_angle = { 0, 96, 132, 168, 144 };

    //记录不点击开始按钮之前指南针星盘的角度
    private float recordSouthAngle = 0;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        GetModelControl().ShowModel(false);
        // Endless background spins: GetChangeAngle negates 360, so each pass turns -360 degrees,
        // bg_1 in 240 seconds and bg_2 in 180.
        StartCoroutine(RotateCompass(bg_1, 360, 0f, 240f, null, true, RotateMode.WorldAxisAdd));
        StartCoroutine(RotateCompass(bg_2, 360, 0f, 180f, null, true, RotateMode.WorldAxisAdd));

        // The yi_doc preference is 0 until the tips have been shown once; setting it to 1 keeps
        // them from appearing on later visits.
        if (PreferUtils.GetInt("yi_doc") == 0)
        {
            tips.gameObject.SetActive(true);
            PreferUtils.SetInt("yi_doc", 1);
            StartCoroutine(ReadMove());
        }
    }

    IEnumerator ReadMove()
    {
        yield return new WaitForSeconds(0);
        // Pulses the read button's alpha toward 0.4 and back every second, forever (yoyo loop with
        // -1 loops).
        readBtn.gameObject.GetComponent<Image>().DOFade(0.4f, 1).SetLoops(-1, LoopType.Yoyo);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        AsyncImageDownload.Instance.ClearImageTexture2D("PIC_INQUIRY_TAG");
        DestroySelf();
    }

    /// <summary>
    /// 点击语音播报按钮
    /// </summary>
    public void ClickReadBtn()
    {

        // Hides the button, starts the attached voice clip if there is one and it is idle, and
        // plays the sprite animation; OnAnimFinish is assigned with =, replacing any earlier
        // handler.
        readBtn.gameObject.SetActive(false);
        if (tips_animation.gameObject.GetComponent<AudioSource>() != null &&
         !tips_animation.gameObject.GetComponent<AudioSource>().isPlaying)
        {
            tips_animation.gameObject.GetComponent<AudioSource>().Play();
        }
        tips_animation.Play();
        tips_animation.OnAnimFinish = delegate ()
        {
            if (tips_animation.gameObject.GetComponent<AudioSource>() != null &&
        tips_animation.gameObject.GetComponent<AudioSource>().isPlaying)
            {
                tips_animation.gameObject.GetComponent<AudioSource>().Stop();
            }
            // After the animation the voice stops and the tips fade out over 2 seconds before
            // being deactivated.
            tips.DOFade(0, 2).OnComplete(delegate ()
            {
                tips.gameObject.SetActive(false);
            });
        };

    }

    /// <summary>
    /// 继续往下执行开始动画
    /// </summary>
    private void HandleSolarTerms(int angle, string solarTerms)
    {
        // Example: angle 90 turns the ring to -90 degrees in 3 seconds; on completion the title
        // shows the solar-term text, the ring sound started by RotateCompass stops, and the date
        // picker follows after the wait.
        solarTermsAngle = angle;
        StartCoroutine(RotateCompass(luopan_jieqi, solarTermsAngle, 0, (GetChangeTime(solarTermsAngle)), delegate ()
        {
            DebugUtils.Log("节气转动完毕");
            title.text = solarTerms;
            luopan_jieqi.GetComponent<AudioSource>().Stop();
            StartCoroutine(AfterHandleSolarTerms());
        }, false, RotateMode.FastBeyond360));
    }

    /// <summary>
    /// 节气结束后，显示生日选择
    /// </summary>
    IEnumerator AfterHandleSolarTerms()
    {
        yield return new WaitForSeconds(default_wait_time);
        pickerNewView.Show();
    }

    /// <summary>
    /// 处理八字数据
    /// </summary>
    private void HandleBazi(int yearAngle, int monthAngle, int dayAngle, int hourAngle, string bazi_year, string bazi_month, string bazi_day)
    {
        // The four pillar rings start 0, 0.5, 1 and 1.5 seconds apart, and the hour ring takes
        // twice the usual time. Only the year ring's callback continues the sequence, so the next
        // step does not wait for the other three rings.
        StartCoroutine(RotateCompass(luopan_shizhu, hourAngle, 0, GetChangeTime(hourAngle) * 2, delegate ()
        {
            luopan_shizhu.GetComponent<AudioSource>().Stop();
        }, false, RotateMode.FastBeyond360));

        StartCoroutine(RotateCompass(luopan_rizhu, dayAngle, 0.5f, GetChangeTime(dayAngle), delegate ()
        {
            luopan_rizhu.GetComponent<AudioSource>().Stop();
        }, false, RotateMode.FastBeyond360));

        StartCoroutine(RotateCompass(luopan_yuezhu, monthAngle, 1f, GetChangeTime(monthAngle), delegate ()
        {
            luopan_yuezhu.GetComponent<AudioSource>().Stop();
        }, false, RotateMode.FastBeyond360));

        StartCoroutine(RotateCompass(luopan_nianpan, yearAngle, 1.5f, GetChangeTime(yearAngle), delegate ()
        {
            Debug.Log("八字转动完毕");
            // The title shows only the year, month and day pillars; the hour pillar is turned but
            // not printed.
            title.text = "您的生辰是" + bazi_year + "年" + bazi_month + "月" + bazi_day + "日";
            luopan_nianpan.GetComponent<AudioSource>().Stop();
            StartCoroutine(AfterHandleBazi());
        }, false, RotateMode.FastBeyond360));

    }

    /// <summary>
    /// 八字结束之后，处理五行
    /// </summary>
    IEnumerator AfterHandleBazi()
    {
        yield return new WaitForSeconds(default_wait_time);
        HandleWuxin();
    }

    /// <summary>
    /// 处理五行
    /// </summary>
    private void HandleWuxin()
    {
        // Without a pillar result the five-element ring is skipped and the health step still
        // follows after the wait.
        if (tgdzResult != null)
        {
            // Element text matching none of the five keeps angle 0, which RotateCompass turns into
            // a full -360 degree turn lasting 6 seconds. Example: 木 gives 96, a -96 degree turn in
            // 3.2 seconds.
            int angle = 0;
            if (tgdzResult.wx.Equals("金"))
            {
                angle = wx_angle[0];
            }
            else if (tgdzResult.wx.Equals("木"))
            {
                angle = wx_angle[1];

            }
            else if (tgdzResult.wx.Equals("水"))
            {
                angle = wx_angle[2];

            }
            else if (tgdzResult.wx.Equals("火"))
            {
                angle = wx_angle[3];

            }
            else if (tgdzResult.wx.Equals("土"))
            {
                angle = wx_angle[4];
            }
            StartCoroutine(RotateCompass(luopan_wuxing, angle, 0, GetChangeTime(angle), delegate ()
            {
                DebugUtils.Log("五行转动完毕");
                luopan_wuxing.GetComponent<AudioSource>().Stop();
                StartCoroutine(AfterHandleWuxin());
            }, false, RotateMode.FastBeyond360));
        }
        else
        {
            StartCoroutine(AfterHandleWuxin());
        }

    }

    /// <summary>
    /// 五行之后，处理健康
    /// </summary>
    IEnumerator AfterHandleWuxin()
    {
        yield return new WaitForSeconds(default_wait_time);
        HandleJianKang();
    }

    /// <summary>
    /// 处理健康
    /// </summary>
    private void HandleJianKang()
    {
        // Reuses solarTermsAngle; when it is 0 the ring makes a full turn in 6 seconds.
        StartCoroutine(RotateCompass(luopan_jiankangquan, solarTermsAngle, 0, GetChangeTime(solarTermsAngle), delegate ()
        {
            DebugUtils.Log("健康转动完毕");
            luopan_jiankangquan.GetComponent<AudioSource>().Stop();
            StartCoroutine(AfterHandleJianKang());
        }, false, RotateMode.FastBeyond360));
    }

    IEnumerator AfterHandleJianKang()
    {
        yield return new WaitForSeconds(default_wait_time);
        ShowDetectView();
    }

    /// <summary>
    /// 点击开始按钮 发起节气查询请求
    /// </summary>
    public void ClickStartButton()
    {
        // Hides the start button, shows the arrow, requests the solar term that begins the
        // sequence, reports a start event and starts native position-angle updates, which
        // LockQianKun and Close stop.
        btn_start.gameObject.SetActive(false);
        arrow.SetActive(true);
        RequestSolarTerms();

        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("link", 22);
        map.Add("type", 6);

        HttpAnalysisManager.Instance.RequestReportStart(map);

        NativeScript.StartPositionAngle();

    }

    /// <summary>
    /// 锁定星盘卦位
    /// </summary>
    public void LockQianKun()
    {
        NativeScript.StopPositionAngle();
        // Snaps the recorded angle to the nearest multiple of 15, rounding a remainder above 7 up:
        // 52.9 truncates to 52 with remainder 7 and gives 45, while 53 gives 60. For negative
        // angles the remainder is never above 7, so -23 gives -15. The result is tweened in over 2
        // seconds.
        int angle = (int)(recordSouthAngle);
        int pos = angle % 15;
        int finalAngle = (angle / 15 + ((pos > 7) ? 1 : 0)) * 15;
        luopan_baguapan.transform.DOLocalRotate(new Vector3(0, 0, finalAngle), 2);
    }

    /// <summary>
    /// 显示面相界面
    /// </summary>
    public void ShowDetectView()
    {
        arrow.SetActive(false);
        yiDetectView.Show();
    }

    /// <summary>
    /// 修改时间
    /// </summary>
    public void ModifyAge(string birthday)
    {
        DebugUtils.Log("modify birthday : " + birthday);
        // Expects four dash-separated integers, year-month-day-hourIndex, e.g. "1990-5-12-3"
        // requests 1990, 5, 12 with hour index 3; fewer fields or non-numeric text throw.
        string[] temp = birthday.Split('-');
        RequestTGDZ(int.Parse(temp[0]), int.Parse(temp[1]), int.Parse(temp[2]), int.Parse(temp[3]));
    }

    /// <summary>
    /// 没有检测到人脸
    /// </summary>
    public void YiFaceDetectNoFace()
    {
        // Leaves this view when no face was found.
        ContextManager.Instance.Pop(true);
    }


    /// <summary>
    /// 分析完成
    /// </summary>
    public void YiFaceDetectOver()
    {
        DebugUtils.Log("面相分析完毕");

        // Starts the closing sequence: clouds, then a constellation after 4 seconds, then the
        // submit in AfterYiFaceDetectOver.
        arrow.SetActive(true);

        StartCloudAnimation();
    }

    IEnumerator AfterYiFaceDetectOver()
    {
        yield return new WaitForSeconds(3);
        // Runs 3 seconds after the constellation fade, sending the birthday saved by RequestTGDZ
        // (hour converted again through hour_change) with faceId and sexType; on success the bagua
        // rises 200 units over 1.5 seconds and the result view shows.
        HttpClientManager.Instance.RequestTgdzSubmit(year, month, day, hour_change[hour], faceId, sexType,
            delegate (TgdzSubmitResult result)
            {
                bagua.transform.DOLocalMoveY(bagua.transform.localPosition.y + 200, 1.5f, false);
                yiDetectResultView.ShowResult(result);
            }, delegate (int errorCode, string errorMsg)
           {
               UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
           });
    }

    #region HTTP REQUEST

    /// <summary>
    /// 请求节气信息
    /// </summary>
    public void RequestSolarTerms()
    {
        HttpClientManager.Instance.RequestSolarTerms(
            delegate (string result)
            {
                // An angle of -1 means the solar-term text was not recognised; the sequence then
                // stops without a message, with the arrow shown and no date picker.
                int angle = YiUtils.Instance.GetSolarTermsAngle(result);
                if (angle != -1)
                {
                    HandleSolarTerms(angle, result);
                }
            }, delegate (int errorCode, string errorMsg)
           {
               UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
           });
    }



    /// <summary>
    /// 请求天干地支
    /// </summary>
    public void RequestTGDZ(int year, int month, int day, int hour)
    {
        this.year = year;
        this.month = month;
        this.day = day;
        this.hour = hour;
        // Cleared so the five-element step cannot reuse the previous request's result.
        tgdzResult = null;
        HttpClientManager.Instance.RequestTGDZ(year, month, day, hour_change[hour],
            delegate (TgdzResult result)
            {
                tgdzResult = result;
                // bazi holds the year, month, day and hour pillars in that order; each is mapped
                // to a ring angle.
                int year_angle = YiUtils.Instance.GetTgdzAngle(result.bazi[0]);
                int month_angle = YiUtils.Instance.GetTgdzAngle(result.bazi[1]);
                int day_angle = YiUtils.Instance.GetTgdzAngle(result.bazi[2]);
                int hour_angle = YiUtils.Instance.GetTgdzAngle(result.bazi[3]);
                HandleBazi(year_angle, month_angle, day_angle, hour_angle, result.bazi[0], result.bazi[1], result.bazi[2]);
            }, delegate (int errorCode, string errorMsg)
           {
               UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
           });
    }

    /// <summary>
    /// 请求天气
    /// </summary>
    public void RequestWeather(string sheng, string shi, string qu)
    {
        HttpClientManager.Instance.RequestWeather(sheng, shi, qu, delegate (Weather result)
        {
            HandleWeather(result);
        }, delegate (int errorCode, string errorMsg)
    {
        UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
    });

    }

    #endregion

    /// <summary>
    /// 处理天气数据
    /// </summary>
    public void HandleWeather(Weather result)
    {
        // Checks run in order, so text containing both 晴 and 雨 shows the sunny image and 阴 wins
        // over 多云; unmatched text hides the icon, and a null result shows the sunny image.
        if (result != null)
        {
            weatherImg.gameObject.SetActive(true);
            if (result.weather.Contains("晴"))
            {
                weatherImg.sprite = Resources.Load(weatherQingImg, typeof(Sprite)) as Sprite;
            }
            else if (result.weather.Contains("阴"))
            {
                weatherImg.sprite = Resources.Load(weatherYinImg, typeof(Sprite)) as Sprite;
            }
            else if (result.weather.Contains("多云"))
            {
                weatherImg.sprite = Resources.Load(weatherDuoYunImg, typeof(Sprite)) as Sprite;
            }
            else if (result.weather.Contains("雨"))
            {
                weatherImg.sprite = Resources.Load(weatherYuImg, typeof(Sprite)) as Sprite;
            }
            else if (result.weather.Contains("雷"))
            {
                weatherImg.sprite = Resources.Load(weatherLeiImg, typeof(Sprite)) as Sprite;
            }
            else
            {
                weatherImg.gameObject.SetActive(false);
            }
        }
        else
        {
            weatherImg.gameObject.SetActive(true);
            weatherImg.sprite = Resources.Load(weatherQingImg, typeof(Sprite)) as Sprite;
        }
    }

    public override void OnClickReturnBtn()
    {
        UIMsgDialog.Display(UIMsgDialog.Type.Warning, "您是否确定退出？");
        // Close runs when the warning dialog is confirmed.
        UIMsgDialog.OnClickOkAction += Close;
    }

    public void Close()
    {
        // Stops native angle updates before leaving, as LockQianKun does.
        NativeScript.StopPositionAngle();
        ContextManager.Instance.Pop(true);
    }

    private IEnumerator RotateCompass(GameObject obj, int angle, float waitSeconds, float duringSeconds, TweenCallback callBack = null, bool isLoop = false, RotateMode mode = RotateMode.FastBeyond360)
    {
        // Waits waitSeconds, starts the object's sound if it has an idle AudioSource, then tweens
        // local Z to the negated angle from GetChangeAngle. Looping spins restart forever and
        // never call callBack; one-shot spins call it on completion, where callers stop the sound.
        yield return new WaitForSeconds(waitSeconds);

        if (obj.GetComponent<AudioSource>() != null && !obj.GetComponent<AudioSource>().isPlaying)
        {
            obj.GetComponent<AudioSource>().Play();
        }

        angle = GetChangeAngle(angle);
        if (isLoop)
        {
            obj.transform.DOLocalRotate(new Vector3(0, 0, angle), duringSeconds, mode).SetLoops(-1, LoopType.Restart);
        }
        else
        {
            obj.transform.DOLocalRotate(new Vector3(0, 0, angle), duringSeconds, mode).OnComplete(callBack);
        }
    }

    /// <summary>
    /// 修改整个星盘的角度
    /// </summary>
    public void ChangePositionAngle(float angle)
    {
        // Sets the bagua ring's absolute Z rotation directly, with no tween, and keeps the value
        // for LockQianKun.
        recordSouthAngle = angle;
        luopan_baguapan.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }

    public void GetCurLocation(string result)
    {
        DebugUtils.Log("result: " + result);
        // Expects three '#'-separated fields, passed in order as sheng, shi and qu; fewer fields
        // throw.
        string[] temp = result.Split('#');
        RequestWeather(temp[0], temp[1], temp[2]);
    }

    private int GetChangeAngle(int angle)
    {
        // Zero becomes a full turn, and the sign is flipped so rings turn the negative way: 90
        // gives -90 and 0 gives -360.
        if (angle == 0)
        {
            angle = 360;
        }
        return -angle;
    }

    private float GetChangeTime(int angle)
    {
        // Duration is angle / speed, e.g. 96 gives 3.2 seconds; zero uses 180, so the full turn
        // made for angle 0 lasts 6 seconds.
        if (angle == 0)
        {
            angle = 180;
        }
        return angle / speed;
    }

    //开始云的动画
    private void StartCloudAnimation()
    {
        StartCoroutine(StartConstellation());
        // Moves the cloud to local X equal to its rect's x (the left edge relative to the pivot)
        // plus 360 over 12 seconds.
        cloudImg.transform.DOLocalMoveX(cloudImg.GetComponent<RectTransform>().rect.x + 360, 12);
        cloudImg.GetComponent<AudioSource>().Play();
    }

    //显示星座
    private IEnumerator StartConstellation()
    {
        yield return new WaitForSeconds(4);
        // Integer Random.Range excludes the upper bound, so rd is 1 to 6 and the sprite is
        // xingzuo1 to xingzuo6.
        int rd = UnityEngine.Random.Range(1, 7);
        constellationImg.sprite = Resources.Load(constellationImgPath + rd, typeof(Sprite)) as Sprite;
        constellationImg.gameObject.SetActive(true);
        // Replaces the title with the constellation image, which fades in over 3 seconds before
        // the submit coroutine starts.
        title.gameObject.SetActive(false);
        constellationImg.DOFade(1, 3).OnComplete(delegate ()
        {
            StartCoroutine(AfterYiFaceDetectOver());
        });
    }
}
