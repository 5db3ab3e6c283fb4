/*
 * Collects the child's sex and age before the photo step of an inquiry. The inquiry comes from the
 * context on entry. The sex buttons set sexType and refresh the chosen and unchosen images. The
 * confirm button checks both inputs, writes sex, age and the derived age type into the patient
 * info, then starts the child photo step. Return asks for confirmation before popping the view.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class EnterInfoChildView : BaseView
{
    public class EnterInfoChildContext : BaseContext
    {
        public InquiryEntity.InquiryInfo inquiryInfo;

        public EnterInfoChildContext(InquiryEntity.InquiryInfo temp)
            : base(UIType.EnterInfoChildView)
        {
            inquiryInfo = temp;
        }
    }

    private InquiryEntity.InquiryInfo inquiryInfo;

    public GameObject maleChoose;
    public GameObject maleNoChoose;
    public UGUISpriteAnimation male_animation;

    public GameObject femaleChoose;
    public GameObject femaleNoChoose;
    public UGUISpriteAnimation female_animation;

    public InputField inputAge;

    // 0 男 1女 -1
    private int sexType = -1;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);

        inquiryInfo = ((EnterInfoChildContext)context).inquiryInfo;

        // sexType starts at -1, so both options first show as unchosen.
        SwitchSex();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }

    public override void OnClickReturnBtn()
    {
        UIMsgDialog.Display(UIMsgDialog.Type.Warning, "你是否需要离开问诊？");
        UIMsgDialog.OnClickOkAction += OnClickToLeave;
    }

    public void OnClickToLeave()
    {
        // 移除所有视图
        ContextManager.Instance.Pop(true);
    }

    /// <summary>
    /// 切换性别
    /// </summary>
    private void SwitchSex()
    {
        // Values other than 0, 1 and -1 leave the images as they were.
        if (sexType == 0)
        {
            maleChoose.SetActive(true);
            maleNoChoose.SetActive(false);

            femaleChoose.SetActive(false);
            femaleNoChoose.SetActive(true);
        }
        else if (sexType == 1)
        {
            maleChoose.SetActive(false);
            maleNoChoose.SetActive(true);

            femaleChoose.SetActive(true);
            femaleNoChoose.SetActive(false);
        }
        else if (sexType == -1)
        {
            maleChoose.SetActive(false);
            maleNoChoose.SetActive(true);

            femaleChoose.SetActive(false);
            femaleNoChoose.SetActive(true);
        }
    }

    public void OnClickSwitchSex(int type)
    {
        sexType = type;
        SwitchSex();
    }

    public void OnClickOkBtn()
    {
        // -1 means no sex has been picked yet.
        if (sexType == -1)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请选择性别");
            return;
        }

        // Any text int.TryParse accepts passes, including a leading sign such as "-3".
        if (string.IsNullOrEmpty(inputAge.text) || !int.TryParse(inputAge.text, out _))
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请填写年龄");
            return;
        }

        inquiryInfo.GetPatientInfo().sex = sexType;
        // Text that is no number, or too large for one, is caught above like empty text.
        inquiryInfo.GetPatientInfo().age = int.Parse(inputAge.text);
        // The age type is derived from the same parsed number.
        inquiryInfo.GetPatientInfo().ageType = InquiryHelper.GetAgeTypeByNum(int.Parse(inputAge.text));

        // The patient info was updated in place, so the photo step gets the same inquiry object
        // with sex and age set.
        InquiryHelper.StartChildTakePhoto(inquiryInfo);
    }
}
