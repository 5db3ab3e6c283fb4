/*
 * Runs a paged questionnaire. RequestQuestion fetches the question list, CreateQuestions builds
 * one page of option buttons for the question at questionNum, and Previous and Next move that
 * index and rebuild the page. Each answer is kept in that question's own resultList, so going back
 * shows earlier choices. AppUpdate polls every frame to update the page counter and to enable Next
 * or Submit only once the current question has an answer. Submit gathers every resultList and the
 * face and tongue IDs from inquiryInfo into a ReportInfo, lets the derived class add fields
 * through SubmitExtraInfo, posts the JSON and hands the reply to SubmitResult.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 问诊界面
/// </summary>
public abstract class QuestionBaseView : BaseView
{
    /// <summary>
    /// Extra report data sent as the reportExtend field of ReportInfo. Submit fills only the face
    /// and tongue IDs and multipleAnswerIdList, which holds one inner list per question in question
    /// order, so diagnosePulseId and answerIdList keep their default values here.
    /// </summary>
    protected class HReportExtend
    {
        public long diagnoseFaceId;
        public long diagnoseTongueId;
        public long diagnosePulseId;
        public List<int> answerIdList;
        public List<List<int>> multipleAnswerIdList;
    }

    /// <summary>
    /// Request body serialized with LitJson.JsonMapper in Submit. This class sets sex, age (from
    /// the patient's ageType), illnessId, imgFace and reportExtend; any other field is left to
    /// SubmitExtraInfo in the derived class.
    /// </summary>
    protected class ReportInfo
    {
        public int sex;           //性别
        public int age;           //年龄
        public int illnessId;     //疾病ID
        public string userName;    //用户名
        public string openId;      //用户id
        public string extend;      //额外信息: {“diagnoseFaceId”:168,”diagnoseTongueId”:98,diagnosePulseId:13,”answerIdList”:[1,2,4],”multipleAnswerIdList”:[[1,2],[3,4,5,6],[2,3,4,5]]}
        public object id;
        public List<string> imgFace;
        public HReportExtend reportExtend;
    }

    /// <summary>
    /// Supplies the face and tongue IDs, the sick ID and the patient info that Submit reads;
    /// nothing here assigns it, so it has to be set before Submit runs.
    /// </summary>
    protected InquiryEntity.InquiryInfo inquiryInfo;

    //问题
    public GameObject content1;
    /// <summary>
    /// Hidden template that CreateQuestions clones once per option into content1.
    /// </summary>
    public GameObject temp1;
    public Text title;
    public Text questionsNumText;     //问题页面计数
    /// <summary>
    /// Views of the options on the current page, in the same order as the current question's item
    /// list; the click handlers look options up here by index.
    /// </summary>
    private List<QuestionItemView> itemList;
    /// <summary>
    /// Zero-based index of the current question. OnEnter resets it to 0, Previous and Next change
    /// it by one, and AppUpdate shows it plus one.
    /// </summary>
    private int questionNum;//第几个问题
    /// <summary>
    /// Index in itemList of the selected option of a single-choice question, or -1 when none is
    /// selected. Next resets it, and CreateQuestions sets it when a saved single-choice answer is
    /// found.
    /// </summary>
    private int currentItem = -1;//被选择的item
    private List<InquiryEntity.Question> questions;

    //按钮
    public Button previousBtn;
    public Button nextBtn;
    public Button submitBtn;
    public Button replayBtn;

    //提示
    public GameObject chooseMoreTip;
    public GameObject chooseOneTip;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // Each entry starts at the first question.
        questionNum = 0;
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
        // Asks for confirmation; pressing OK calls OnClickToLeave, which leaves closing to the
        // derived class's Close.
        UIMsgDialog.Display(UIMsgDialog.Type.Warning, "你是否需要离开问诊？");
        UIMsgDialog.OnClickOkAction += OnClickToLeave;
    }

    private void OnClickToLeave()
    {
        Close();
    }

    /// <summary>
    /// 请求页面问题
    /// </summary>
    protected void RequestQuestion(int id, int sex, int age)
    {
        UILoading.Display();

        // On success the list arrives in SuccessRequestQuestion; on failure EarlySubmitFailed
        // hides the spinner and shows the server's message.
        HttpClientManager.Instance.RequestQuestion(id, sex, age, SuccessRequestQuestion, EarlySubmitFailed);
    }

    private void SuccessRequestQuestion(List<InquiryEntity.Question> result)
    {
        UILoading.Hide();

        // The view is activated only once data is there, and the page for the current questionNum
        // is then built.
        gameObject.SetActive(true);

        questions = result;
        CreateQuestions();
    }

    private static void EarlySubmitFailed(int errorCode, string errorMsg)
    {
        UILoading.Hide();
        UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
    }

    /// <summary>
    /// 生成问题
    /// </summary>
    private void CreateQuestions()
    {
        // Stops the native combined video before the new title is passed to StartCompose below.
        NativeScript.StopCombineVideo();
        // With no questions there is nothing to show, so the dialog's OK button closes the view.
        if (questions == null || questions.Count == 0)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "没有数据");
            UIMsgDialog.OnClickOkAction += OnClickToLeave;
            return;
        }
        //设置问题
        title.text = questions[questionNum].title;
        if (questions[questionNum].isMultipleChoice == 1)
        {
            chooseMoreTip.SetActive(true);
            chooseOneTip.SetActive(false);
        }
        else
        {
            chooseMoreTip.SetActive(false);
            chooseOneTip.SetActive(true);
        }

        NativeScript.StartCompose(questions[questionNum].title);
        // The list is reused but emptied, because its entries belong to the option objects
        // destroyed below.
        if (itemList != null)
            itemList.Clear();
        else
            itemList = new List<QuestionItemView>();

        //清除问题选项
        for (int j = 0; j < content1.transform.childCount; j++)
        {
            // Unity's Destroy takes effect at the end of the frame, so childCount stays the same
            // during this loop and every old option is removed.
            Destroy(content1.transform.GetChild(j).gameObject);
        }

        //生成问题选项
        for (int i = 0; i < questions[questionNum].item.Count; i++)
        {
            GameObject go = Instantiate(temp1);
            go.transform.SetParent(content1.transform);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            go.name = "item" + i;
            Button bt = go.GetComponent<Button>();

            QuestionItemView item = go.GetComponent<QuestionItemView>();
            // The option's id is stored as the object name and parsed back with Convert.ToInt32 in
            // the click handler.
            item.gameObject.name = questions[questionNum].item[i].id.ToString();
            item.SetText(questions[questionNum].item[i].subject);
            // Restores earlier answers: every saved option of a multiple-choice question is
            // marked, and for single choice the saved option also becomes currentItem so a later
            // click can unmark it.
            if (questions[questionNum].isMultipleChoice == 1)
            {
                if (questions[questionNum].CheckIdExist(questions[questionNum].item[i].id))
                {
                    item.SetChoosed(true);
                }
            }
            else
            {
                if (questions[questionNum].CheckIdExist(questions[questionNum].item[i].id))
                {
                    item.SetChoosed(true);
                    currentItem = i;
                }
            }

            itemList.Add(item);

            //添加点击事件
            int itemIndex = i;
            bt.onClick.AddListener(delegate ()
            {
                // Multiple choice toggles this option: an id already in resultList is removed and
                // unmarked, otherwise it is added and marked. For example, resultList [3] and a
                // click on option 5 gives [3,5], and a second click on 5 gives [3] again.
                if (questions[questionNum].isMultipleChoice == 1)
                {
                    currentItem = itemIndex;
                    int optionId = System.Convert.ToInt32(itemList[currentItem].gameObject.name);
                    if (questions[questionNum].CheckIdExist(optionId))
                    {
                        itemList[currentItem].SetChoosed(false);
                        questions[questionNum].resultList.Remove(optionId);
                    }
                    else
                    {
                        itemList[currentItem].SetChoosed(true);
                        questions[questionNum].resultList.Add(optionId);
                    }
                }
                else
                {
                    // Single choice: clicking the selected option does nothing; otherwise the old
                    // one is unmarked and resultList is replaced by the single new id.
                    if (currentItem == itemIndex)
                        return;
                    if (currentItem == -1)
                    {
                        currentItem = itemIndex;
                        itemList[currentItem].SetChoosed(true);
                    }
                    else
                    {
                        itemList[currentItem].SetChoosed(false);
                        currentItem = itemIndex;
                        itemList[currentItem].SetChoosed(true);
                    }
                    questions[questionNum].resultList.Clear();
                    questions[questionNum].resultList.Add(System.Convert.ToInt32(itemList[currentItem].gameObject.name));
                }
            });
        }
    }

    /// <summary>
    /// 点击重放视频
    /// </summary>
    public void ClickRePlayBtn()
    {
        // Restarts the native combined video by stopping it and then playing it.
        NativeScript.StopCombineVideo();
        NativeScript.PlayCombineVideo();
    }

    public override void AppUpdate()
    {
        base.AppUpdate();

        // Runs every frame, and before the questions have loaded there is nothing to update.
        if (questions == null || questions.Count == 0)
            return;
        //设置问题计数
        questionsNumText.text = (questionNum + 1) + "/" + questions.Count + "页";

        //按钮相关
        if (questionNum == 0)
        {
            // Each button state is written only when it differs from the one wanted, so the
            // per-frame poll doesn't set it again every frame.
            if (previousBtn.IsInteractable())
                previousBtn.interactable = false;
        }
        else
        {
            if (!previousBtn.IsInteractable())
                previousBtn.interactable = true;
        }

        // On the last page Submit replaces Next. Either one is enabled only when the current
        // question has at least one answer, so no question can be skipped.
        if (questionNum + 1 == questions.Count)
        {
            if (nextBtn.gameObject.activeSelf)
                nextBtn.gameObject.SetActive(false);
            if (!submitBtn.gameObject.activeSelf)
                submitBtn.gameObject.SetActive(true);
            if (questions[questionNum].resultList.Count == 0)
            {
                if (submitBtn.IsInteractable())
                    submitBtn.interactable = false;
            }
            else
            {
                if (!submitBtn.IsInteractable())
                    submitBtn.interactable = true;
            }
        }
        else
        {
            if (!nextBtn.gameObject.activeSelf)
                nextBtn.gameObject.SetActive(true);
            if (submitBtn.gameObject.activeSelf)
                submitBtn.gameObject.SetActive(false);
            if (questions[questionNum].resultList.Count == 0)
            {
                if (nextBtn.IsInteractable())
                    nextBtn.interactable = false;
            }
            else
            {
                if (!nextBtn.IsInteractable())
                    nextBtn.interactable = true;
            }
        }

    }

    public void Previous()
    {
        // AppUpdate disables Previous on the first page. currentItem is kept, and CreateQuestions
        // sets it again when the earlier question has a saved single answer.
        questionNum--;
        CreateQuestions();
    }

    public void Next()
    {
        questionNum++;
        // Cleared because it indexes options of the page being left; CreateQuestions sets it again
        // if the new question already has a saved single answer.
        currentItem = -1;
        CreateQuestions();
    }

    public void Submit()
    {
        UILoading.Show();

        //生成结果
        List<int> multipleAnswer = new List<int>();
        List<List<int>> multipleAnswerList = new List<List<int>>();
        // Walks the questions in order, so position k of multipleAnswerList is the resultList of
        // question k; these are the same list objects the questions hold.
        for (int i = 0; i < questions.Count; i++)
        {
            multipleAnswer.Add(questions[i].id);
            multipleAnswerList.Add(questions[i].resultList);
        }

        HReportExtend reportExtendTemp = new HReportExtend();
        reportExtendTemp.diagnoseFaceId = inquiryInfo.faceId;
        reportExtendTemp.diagnoseTongueId = inquiryInfo.tongueId;

        List<string> images = new List<string>();
        // A cut face image from GlobalInfo is added to imgFace and then cleared, so a later submit
        // doesn't send it again.
        if (!string.IsNullOrEmpty(GlobalInfo.Instance.CutFaceImage))
        {
            images.Add(GlobalInfo.Instance.CutFaceImage);
            GlobalInfo.Instance.CutFaceImage = string.Empty;
        }

        reportExtendTemp.multipleAnswerIdList = multipleAnswerList;

        string token = PreferUtils.GetString("token");
        ReportInfo requestInfo = new ReportInfo
        {
            sex = inquiryInfo.GetPatientInfo().sex,
            imgFace = images,
            age = inquiryInfo.GetPatientInfo().ageType,
            illnessId = inquiryInfo.sickId,
        };

        // The derived class adds its own fields before reportExtend is attached and the whole
        // object is serialized.
        SubmitExtraInfo(requestInfo);

        requestInfo.reportExtend = reportExtendTemp;

        string submitJson = LitJson.JsonMapper.ToJson(requestInfo);
        UILoading.Display();
        // The reply goes to SuccessSubmit, which hides the spinner and passes it to SubmitResult;
        // a failure shows the server's message.
        HttpClientManager.Instance.RequestSubmitResult(submitJson, SuccessSubmit, EarlySubmitFailed);
    }

    /// <summary>
    /// Hook for the derived class to fill its own fields of the request before it is serialized.
    /// </summary>
    protected abstract void SubmitExtraInfo(ReportInfo reportInfo);

    private void SuccessSubmit(InquiryEntity.HealthFileInfo result)
    {
        UILoading.Hide();

        SubmitResult(result);
    }

    /// <summary>
    /// Receives the health file returned after a successful submit.
    /// </summary>
    protected abstract void SubmitResult(InquiryEntity.HealthFileInfo result);

    /// <summary>
    /// Called when the user confirms leaving, or when the request returns no questions.
    /// </summary>
    protected abstract void Close();
}
