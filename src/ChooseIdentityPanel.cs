/*
 * Lets the user pick an identity type from a SelectGroupScript and hands it to
 * ExamChooseIdentityView on submit or return. Show sets up the group once, then preselects the
 * type stored in DataBaseManager's examUserRecord. Group positions are zero-based and identityType
 * is one-based.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class ChooseIdentityPanel : MonoBehaviour
{
    public ExamChooseIdentityView identityView;

    /// <summary>
    /// Guards Init so the group setup and its callback happen only on the first Show.
    /// </summary>
    private bool isInit;
    public Button returnBtn;//返回按钮
    public SelectGroupScript selectGroup;
    /// <summary>
    /// One-based, and 0 until a stored record or a pick sets it. It is kept across Hide, so the
    /// next Show reselects the last pick when no record exists.
    /// </summary>
    private int identityType;//身份类型 高中生 大学生 职业考生
    /// <summary>
    /// 展示控件
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        Init();
        DataBaseManager.ExamUserRecord info = DataBaseManager.Instance.examUserRecord;
        //更新身份信息
        if (info != null)
        {
            identityType = info.type;
        }
        // Example: type 2 selects position 1. With no record and no earlier pick, identityType is
        // 0, giving position -1: nothing selected.
        selectGroup.SetCurPos(identityType - 1);
    }

    public void Hide()
    {
        selectGroup.Clear();
        gameObject.SetActive(false);
    }

    private void Init()
    {
        if (!isInit)
        {
            // The return button is hidden when the view was opened from the main UI view.
            if (identityView.fromType == UIType.MainUIView)
            {
                returnBtn.gameObject.SetActive(false);
            }
            else
            {
                returnBtn.gameObject.SetActive(true);
            }
            selectGroup.InitGroup();
            selectGroup.OnSelectItemCallBack = (pos) =>
            {
                OnTitleSelect(pos);
            };
            isInit = true;
        }
    }
    private void OnTitleSelect(int pos)
    {
        identityType = pos + 1;
    }

    public void OnClickSubmitBtn()
    {
        // Submits whatever identityType holds, which is still 0 if nothing was ever chosen.
        identityView.IdentitySubmit(identityType);
    }

    public void OnClickReturnBtn()
    {
        identityView.IdentityReturn();
    }
}
