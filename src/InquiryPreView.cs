/*
 * Lets the user pick one pre-question before an inquiry. CreatePreQuestions clones a template item
 * for each question and wires up single selection. Next then leaves this view and starts either
 * the inquiry tied to TIZHI_ID or an illness inquiry for the chosen id.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UIFramework;
using static InquiryEntity;

public class InquiryPreView : BaseView
{
    private List<PreQuestion> preQuestions;
    public GameObject content1;
    public GameObject temp1;
    private List<QuestionItemView> itemList;
    /// <summary>
    /// Index of the chosen item in itemList, or -1 while nothing is chosen.
    /// </summary>
    private int currentItem = -1;
    public Button previousBtn;
    public Button nextBtn;

    public InquiryPreView()
	{
    }

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
        preQuestions = ((InquiryPreContext)context).preQuestions;
        CreatePreQuestions();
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
        UIMsgDialog.OnClickOkAction += Close;
    }

    private void Close()
    {
        ContextManager.Instance.Pop();
    }

    void CreatePreQuestions()
    {
        itemList = new List<QuestionItemView>();
        for (int i = 0; i < preQuestions.Count; i++)
        {
            GameObject tempObject = Instantiate(temp1);
            // SetParent keeps the world transform, so the local scale is set back to one
            // afterwards.
            tempObject.transform.SetParent(content1.transform);
            tempObject.transform.localScale = Vector3.one;
            tempObject.SetActive(true);
            tempObject.name = "item" + i;
            Button itemButton = tempObject.GetComponent<Button>();
            QuestionItemView itemView = tempObject.GetComponent<QuestionItemView>();
            itemView.SetText(preQuestions[i].name2);
            itemList.Add(itemView);

            // A fresh copy for each iteration, since the loop variable i is shared by all handlers
            // and would read preQuestions.Count once the loop ends.
            int itemIndex = i;
            itemButton.onClick.AddListener(delegate ()
            {
                // Clicking the already chosen item again changes nothing.
                if(currentItem == itemIndex)
                {
                    return;
                }
                
                // Any choice enables Next, and the previous choice is unmarked so that only one
                // item shows as chosen.
                nextBtn.interactable = true;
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
            });
        }
    }

    public void Next()
    {
        // Precondition: an item is chosen, since -1 is not a valid index into preQuestions. This
        // view is popped before the next inquiry starts.
        ContextManager.Instance.Pop(false);
        DebugUtils.Log("选择：" + currentItem);
        // TIZHI_ID starts StartTzInquiry; any other id is passed on as an illness id.
        if(preQuestions[currentItem].id == InquiryHelper.TIZHI_ID)
        {
            InquiryHelper.StartTzInquiry();
        }
        else
        {
            InquiryHelper.StartIllnessInquiry(preQuestions[currentItem].id);
        }
    }

	public class InquiryPreContext : BaseContext
	{
        public List<PreQuestion> preQuestions;

        public InquiryPreContext(List<PreQuestion> question_temp) : base(UIType.InquiryPreView)
		{
            this.preQuestions = question_temp;
        }
	}
}
