/*
 * Lets the user pick an exam identity, and for identity 2 also a school, across three panels of
 * which one is shown at a time, then sends the choice to the server. OnEnter reads which screen
 * opened the view and shows the identity panel. IdentitySubmit either asks for a school or sends
 * the choice at once. A school is picked through SchoolPanel, which returns to ChooseSchoolPanel,
 * and then ChooseSchoolSubmit sends it. On success the identity and school are written to the
 * local exam user record, a message matching the opening screen is shown, and the view pops
 * itself.
 */
using static DataBaseManager;
using UIFramework;
using UnityEngine;

public class ExamChooseIdentityView : BaseView
{
    public ChooseIdentityPanel chooseIdentityPanel;
    public ChooseSchoolPanel chooseSchoolPanel;
    public SchoolPanel schoolPanel;

    /// <summary>
    /// Starts at 1 and only ChooseSchoolSubmit changes it; UpdateIdentity sets it to 0 before
    /// storing for any identity other than 2.
    /// </summary>
    private int schoolId = 1; //学校标识

    private int identityType; //身份标识

    public UIType fromType;

    public class ExamChooseIdentityContext : BaseContext
    {
        public UIType type;

        public ExamChooseIdentityContext(UIType from) : base(UIType.ExamChooseIdentityView)
        {
            this.type = from;
        }
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // The context must be an ExamChooseIdentityContext; any other type makes the cast null and
        // this line throws.
        fromType = (context as ExamChooseIdentityContext).type;
        InitUI();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitUI()
    {
        chooseIdentityPanel.Show();
        chooseSchoolPanel.Hide();
        schoolPanel.Hide();
    }

    /// <summary>
    /// 点击提交：身份领取[老师 ？ 学生]
    /// </summary>
    /// <param name="temp"></param>
    public void IdentitySubmit(int temp)
    {
        identityType = temp;
        // 0 means no identity was picked and only shows a failure message; 2 needs a school first;
        // 1 and 3 are sent straight away with the current schoolId.
        switch (identityType)
        {
            case 0:
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请选择身份");
                break;
            case 2:
                chooseSchoolPanel.Show();
                chooseIdentityPanel.Hide();
                schoolPanel.Hide();
                break;
            case 1:
            case 3:
                RequestChangeExamIdentity();
                break;
            default:
                break;
        }
    }


    public void IdentityReturn()
    {
        Singleton<ContextManager>.Instance.Pop(true);
    }

    /// <summary>
    /// 选择学校
    /// </summary>
    /// <param name="temp"></param>
    public void ChooseSchoolSubmit(int temp)
    {
        schoolId = temp;
        RequestChangeExamIdentity();
    }

    public void ChooseSchoolPanel()
    {
        chooseIdentityPanel.Hide();
        chooseSchoolPanel.Hide();
        schoolPanel.Show();
    }

    public void ChooseSchoolReturn()
    {
        chooseSchoolPanel.Hide();
        chooseIdentityPanel.Show();
    }

    /// <summary>
    /// 选定学校后返回学校选择面板
    /// </summary>
    /// <param name="temp"></param>
    public void SchoolSubmit(int temp)
    {
        schoolPanel.Hide();
        chooseSchoolPanel.Show(temp);
    }

    public void SchoolReturn()
    {
        schoolPanel.Hide();
        chooseSchoolPanel.Show();
    }

    /// <summary>
    /// 修改或者保存身分
    /// </summary>
    public void RequestChangeExamIdentity()
    {
        UILoading.Show();
        HttpExamManager.Instance.RequestChangeExamIdentity(
            identityType,
            schoolId,
            result =>
            {
                UILoading.Hide();
                UpdateIdentity();

                // Only MainUIView and RoleDetailView get a success message; from any other screen
                // the view just closes.
                if (fromType == UIType.MainUIView)
                {
                    UIMsgDialog.Display(UIMsgDialog.Type.Success, "已选择身份");
                }
                else if (fromType == UIType.RoleDetailView)
                {
                    UIMsgDialog.Display(UIMsgDialog.Type.Success, "更改身份完成");
                }

                Singleton<ContextManager>.Instance.Pop(true);
            }, (errorCode, errorMsg) =>
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            }
        );
    }

    //更新数据库身份
    private void UpdateIdentity()
    {
        if (identityType != 2)
        {
            schoolId = 0;
        }

        // Column 0 takes the school and column 1 the identity, paired by position in values and
        // columns.
        object[] values = {schoolId, identityType};
        int[] columns = {0, 1};
        DataBaseManager.Instance.UpdateExamUserRecord(values, columns);
    }
}
