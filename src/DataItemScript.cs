/*
 * Drives one organ row of a progress display. SetItemData picks the icon, label and timing for an
 * organ type, Show starts from empty, and Update raises the blue image's fillAmount on randomly
 * chosen frames until it is full. The fill also snaps to full when the elapsed server time equals
 * timeMax. SetInfo and SetItemData both write timeMax and randomMax, so whichever runs last sets
 * them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DataItemScript : MonoBehaviour
{

    public Image organImg, gray, blue;
    public Text organName, num;
    private float timeMax = 2f;
    private int progressValue = 100;
    /// <summary>
    /// randomMax is the skip threshold. Update draws 0 to 4 each frame and skips when the draw is
    /// below it, so 3 skips about three frames in five and 0 never skips.
    /// </summary>
    private float randomMax = 3f;

    long time_new;
    int curProgressValue = 0;
    bool isShow = false;
    /// <summary>
    /// The step added per counted frame. At 2, going from 0 to 100 takes 50 counted frames.
    /// </summary>
    int scale = 2;
    int randomNum;
    // Use this for initialization
    void Start()
    {
    }

    /**
     * 设置数据项完成时间
     */
    public void SetInfo(float max, float random, int scale)
    {
        this.timeMax = max;
        this.randomMax = random;
        this.scale = scale;
    }

    // Update is called once per frame
    void Update()
    {
        if (isShow)
        {
            // This value and time_new are both GetNowTime() integer-divided by 1000, so their
            // difference is in the same units.
            long new_s = ServerTimeManager.Instance.GetNowTime() / 1000;

            long elapsed = new_s - time_new;
            // The match must be exact: elapsed is a whole number and timeMax a float such as 2 or
            // 3, so only a frame that lands on that difference snaps to full.
            if (elapsed == this.timeMax)
            {
                blue.fillAmount = 1f;
                curProgressValue = progressValue;
            }
            else
            {
                if (randomMax != 0)
                {
                    randomNum = UnityEngine.Random.Range(0, 5);
                    if (randomNum < randomMax)
                    {
                        return;//随机值小于最大值
                    }
                }
                // The cap keeps a counted frame at 100 from adding more.
                if (curProgressValue < progressValue)
                {
                    curProgressValue += scale;
                }
                blue.fillAmount = curProgressValue / 100f;
            }
            // Stopping needs curProgressValue to equal progressValue exactly. After that, Update
            // does nothing until Show runs again.
            if (curProgressValue == progressValue)
            {
                isShow = false;
            }
        }
    }

    public void Show()
    {
        // Progress and fill are reset before the start time is taken, so calling Show again
        // restarts from empty.
        curProgressValue = 0;
        blue.fillAmount = 0f;
        time_new = ServerTimeManager.Instance.GetNowTime() / 1000;
        isShow = true;
    }

    //刚开始的时候要清除掉原有加载的颜色
    public void ClearBlue()
    {
        // This only deactivates the object. Show resets fillAmount but does not activate it again.
        this.blue.gameObject.SetActive(false);
    }

    /// <summary>
    // 设置数据
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isFemale"></param>
    /// <param name="num"></param>
    public void SetItemData(OrganType type, bool isFemale, int num)
    {
        // The count shown is one higher than the one passed in, so 0 displays as 1.
        num++;
        string name = string.Empty;
        string spritePath = string.Empty;
        switch (type)
        {
            case OrganType.Shen:
                name = "肾";
                spritePath = "img/facedetect/dataorgan/icon_shen";
                this.timeMax = 2f;
                this.randomMax = 3f;
                break;
            case OrganType.Fei:
                name = "肺";
                spritePath = "img/facedetect/dataorgan/icon_fei";
                this.timeMax = 3f;
                this.randomMax = 4f;
                break;
            case OrganType.Gan:
                name = "肝";
                spritePath = "img/facedetect/dataorgan/icon_gan";
                this.timeMax = 3f;
                this.randomMax = 4f;
                break;
            case OrganType.Shengzhi:
                name = "生殖";
                if (isFemale)
                {
                    spritePath = "img/facedetect/dataorgan/icon_nvshengzhi";
                }
                else
                {
                    spritePath = "img/facedetect/dataorgan/icon_nanshengzhi";
                }
                this.timeMax = 2f;
                this.randomMax = 3f;
                break;
            case OrganType.DaChang:
                name = "大肠";
                spritePath = "img/facedetect/dataorgan/icon_dachang";
                this.timeMax = 3f;
                this.randomMax = 4f;
                break;
            case OrganType.XiaoChang:
                name = "小肠";
                spritePath = "img/facedetect/dataorgan/icon_xiaochang";
                this.timeMax = 2f;
                this.randomMax = 3f;
                break;
            case OrganType.Dan:
                name = "胆";
                spritePath = "img/facedetect/dataorgan/icon_dan";
                this.timeMax = 2f;
                this.randomMax = 3f;
                break;
            case OrganType.Wei:
                name = "胃";
                spritePath = "img/facedetect/dataorgan/icon_wei";
                this.timeMax = 3f;
                this.randomMax = 4f;
                break;
            case OrganType.Xin:
                name = "心";
                spritePath = "img/facedetect/dataorgan/icon_xin";
                this.timeMax = 3f;
                this.randomMax = 4f;
                break;
            case OrganType.Pi:
                name = "脾";
                spritePath = "img/facedetect/dataorgan/icon_pi";
                this.timeMax = 2f;
                this.randomMax = 3f;
                break;
            // An unlisted type leaves the name and sprite path empty and keeps the current timing
            // values.
            default:
                break;
        }
        organImg.sprite = Resources.Load(spritePath, typeof(Sprite)) as Sprite;
        organName.text = name;
        this.num.text = num + string.Empty;
    }
}
