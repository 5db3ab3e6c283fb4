/*
 * Shows the chosen school's name and sends its id to ExamChooseIdentityView on submit. The
 * choosing happens in the school list opened through OnClickSchoolBtn, and Show(int) then fills in
 * the result.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class ChooseSchoolPanel : MonoBehaviour
{
    public ExamChooseIdentityView identityView;

    public Text schoolName;
    /// <summary>
    /// 0 means no school is chosen; Hide resets to it and submit refuses it with a message.
    /// </summary>
    private int schoolId;
    /// <summary>
    /// 展示控件
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Show(int temp)
    {
        Show();
        schoolId = temp;
        // The result is used without a null check, so the id must be known to ExamSchoolManager.
        var info = PXSingleton<ExamSchoolManager>.Instance.GetItem(schoolId);
        schoolName.text = info.schoolName;
    }

    public void Hide()
    {
        schoolId = 0;
        schoolName.text = "请选择学校";
        gameObject.SetActive(false);
    }

    //打开学校列表界面
    public void OnClickSchoolBtn()
    {
        identityView.ChooseSchoolPanel();
    }
    public void OnClickReturnBtn()
    {
        identityView.ChooseSchoolReturn();
    }
    public void OnClickSubmitBtn()
    {
        if (schoolId == 0)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请选择学校");
            return;
        }
        identityView.ChooseSchoolSubmit(schoolId);
    }
}
