/*
 * Base class for one question part. InitData shows the question, lets a subclass build its options
 * through InitDataExtra, and wires the OK, next and commit buttons. OK hands over to
 * ClickOkBtnExtra, next resets the part with InitView and asks ExamQuesView for the next question,
 * and commit submits. Subclasses share hasChoosed and currentItem and override the three Extra
 * hooks.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using static DataBaseManager;
/// <summary>
/// 通用考试模块父类
/// </summary>
public class QuesPartView : MonoBehaviour
{
    public GameObject content;
    public GameObject quesItem;
    public Text quesInfo;
    public Button okBtn;
    public Button nextBtn;
    public ExamQuesView examQuesView;
    public Image shadow;
    public Button commitBtn;

    protected bool hasChoosed = false;
    protected int currentItem = -1;

    /// <summary>
    /// 视图初始化，代码初始化属性
    /// </summary>
    protected void InitView()
    {
        hasChoosed = false;
        quesInfo.gameObject.SetActive(true);
        shadow.gameObject.SetActive(false);
        quesInfo.text = string.Empty;
        // InitData adds new listeners for each question, so they are removed here; without this
        // the handlers would fire once for every earlier question.
        okBtn.onClick.RemoveAllListeners();
        nextBtn.onClick.RemoveAllListeners();
        commitBtn.onClick.RemoveAllListeners();
        //设置按钮状态

        okBtn.interactable = false;
        commitBtn.gameObject.SetActive(false);
        okBtn.gameObject.SetActive(false);
        nextBtn.gameObject.SetActive(false);
        //题目选项按钮重置
        currentItem = -1;

        //题目选项列表销毁
        examQuesView.DestoryChild(content);

        //处理子类状态初始化

        InitViewExtra();

        //视图隐藏
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 普通问题刷新数据函数：注册公有事件
    /// </summary>
    public void InitData(ExamEntity.QuestionInfo info)
    {
        // InitView hides the part, so it has to be shown again here for each new question.
        this.gameObject.SetActive(true);
        quesInfo.text = info.QuesInfo;

        //子类UI更新
        InitDataExtra(info);

        okBtn.gameObject.SetActive(true);
        okBtn.onClick.AddListener(
            () => { ClickOkBtn(info); }
        );

        okBtn.gameObject.SetActive(true);
        nextBtn.onClick.AddListener(
            () => { ClickNextBtn(); }
        );

        commitBtn.onClick.AddListener(
            () => { ClickCommitBtn(); }
        );
    }

    /// <summary>
    /// 普通点击OK按钮函数
    /// </summary>
    public void ClickOkBtn(ExamEntity.QuestionInfo info)
    {
        ClickOkBtnExtra(info);
    }

    /// <summary>
    /// 普通点击Next按钮函数 --- 进入下一题,重置初始化：
    /// </summary>
    public void ClickNextBtn()
    {
        // InitView runs before NextQuestion so the old options and listeners are gone before the
        // next question is set up.
        InitView();
        examQuesView.NextQuestion();
    }

    /// <summary>
    /// 答题-提交
    /// </summary>
    public void ClickCommitBtn()
    {
        examQuesView.SubmitOnClick();
    }


    /// <summary>
    ///  普通判断用户选择与答案列表是否匹配,选中一致返回true / 否则false
    /// </summary>
    protected bool isAnswerExist(List<int> SelectId, List<int> IdList)
    {
        //返回所有选中的元素中都存在于标准答案列表,并且长度一致 即：完全一致，且长度一致
        return SelectId.TrueForAll(val => IdList.Contains(val)) && SelectId.Count == IdList.Count;
    }

    /// <summary>
    /// 子类初始化
    /// </summary>
    public virtual void InitViewExtra() { }

    /// <summary>
    ///  子类刷新
    /// </summary>
    public virtual void InitDataExtra(ExamEntity.QuestionInfo info) { }

    /// <summary>
    /// Called on OK with the same info object that InitData received, so the selections made by
    /// option clicks are visible here.
    /// </summary>
    public virtual void ClickOkBtnExtra(ExamEntity.QuestionInfo info) { }
}
