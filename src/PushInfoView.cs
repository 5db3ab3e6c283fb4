/*
 * Lists the logged-in user's push messages ten at a time and lets them be picked and deleted in a
 * manage mode. OnEnter builds the UI and requests the first page. The list view's two listeners
 * either reload from offset 0 or fetch the next page, and RequestPushList appends each page to
 * infoList before RefreshData hands it to listView. Manage mode turns off load-more and shows
 * per-item choice, while NoticeChoosed and OnClickChooseAllBtn keep deleteInfoIdList and the
 * choose-all mark in step with infoList. Deletion waits for confirmation in UIMsgDialog, after
 * which DeletePushInfo calls the server and trims infoList.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class PushInfoView : BaseView
{
    private List<PushMessage> infoList = new List<PushMessage>();
    private List<long> deleteInfoIdList = new List<long>();
    public class PushInfoContext : BaseContext
    {
        public PushInfoContext() : base(UIType.PushInfoView)
        {
        }

    }

    public GameObject manageBtn;
    public GameObject finishBtn;
    public GameObject managePanel;
    public GameObject chooseAllMark;

    public ListView listView;

    /// <summary>
    /// Offset of the next page to request. It grows by 10 per non-empty page, e.g. 0, 10, 20, and
    /// shrinks by one per deleted message.
    /// </summary>
    private int curMaxNum;
    /// <summary>
    /// True once an empty page showed that every message is loaded.
    /// </summary>
    private bool isLoadOver;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        GetModelControl().ShowModel(false);
        this.InitUI();
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        RefreshData(false);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        this.DestroySelf();
    }

    private void InitUI()
    {
        this.manageBtn.SetActive(true);
        this.finishBtn.SetActive(false);
        this.managePanel.SetActive(false);
        this.chooseAllMark.SetActive(false);
        // The first listener restarts from offset 0 only outside manage mode, when manageBtn is
        // visible; the second requests the page at the current offset.
        this.listView.SetListener(delegate ()
        {
            if (this.manageBtn.activeSelf)
            {
                this.curMaxNum = 0;
                this.RequestPushList(true);
            }
        }, delegate ()
        {
            this.RequestPushList(false);
        });
        RequestPushList(true);
    }
    private void RequestPushList(bool isFirst)
    {
        UILoading.Display();
        // Passes curMaxNum and curMaxNum + 9 as the range, for example 10 and 19 for the second
        // page.
        HttpClientManager.Instance.requestPushMessages(UserManager.Instance.userInfo.id, curMaxNum, curMaxNum + 9,
            delegate (List<PushMessage> result)
            {
                UILoading.Hide();
                // A null result only hides the loading indicator. On a first-page request infoList
                // is cleared only once data arrives, so a failed reload keeps the old list on
                // screen.
                if (result != null)
                {
                    if (isFirst)
                    {
                        listView.SetLoadDataOver(false);
                        isLoadOver = false;
                        infoList.Clear();
                    }
                    // An empty page marks the end of the list. The offset advances by a full 10
                    // even when a page held fewer messages.
                    if (result.Count == 0)
                    {
                        listView.SetLoadDataOver(true);
                        isLoadOver = true;
                    }
                    else
                    {
                        curMaxNum += 10;
                        infoList.AddRange(result);
                    }
                    RefreshData(false);
                }
            },
            delegate (int errorCode, string errorMsg)
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            });
    }

    /// <summary>
    /// Every message's isDelete and isChoose flags are overwritten here, so any per-item choice is
    /// lost on each call; OnClickChooseAllBtn relies on this to select or clear every message at
    /// once.
    /// </summary>
    private void RefreshData(bool isDelete, bool isChooseAll = false)
    {
        List<object> list = new List<object>();
        for (int i = 0; i < infoList.Count; i++)
        {
            infoList[i].isDelete = isDelete;
            infoList[i].isChoose = isChooseAll;
            list.Add(infoList[i]);
        }
        listView.SetData(list);
    }

    /// <summary>
    /// Called on each item toggle. The choose-all mark shows when the chosen count equals the
    /// loaded count, for example 3 of 3.
    /// </summary>
    public void NoticeChoosed(long id, bool isChoosed)
    {
        if (isChoosed)
        {
            this.deleteInfoIdList.Add(id);
        }
        else if (this.deleteInfoIdList.Contains(id))
        {
            this.deleteInfoIdList.Remove(id);
        }
        for (int i = 0; i < this.infoList.Count; i++)
        {
            if (id == this.infoList[i].id)
            {
                this.infoList[i].isChoose = isChoosed;
                break;
            }
        }
        if (this.deleteInfoIdList.Count == this.infoList.Count)
        {
            this.chooseAllMark.SetActive(true);
        }
        else
        {
            this.chooseAllMark.SetActive(false);
        }
    }

    public void SetIsRead(long id)
    {
        for (int i = 0; i < this.infoList.Count; i++)
        {
            if (id == infoList[i].id)
            {
                infoList[i].isRead = true;
                break;
            }
        }
    }

    public override void OnClickReturnBtn()
    {
        Singleton<ContextManager>.Instance.Pop(true);
    }

    /// <summary>
    /// Entering manage mode starts with nothing chosen and stops paging, so infoList cannot grow
    /// while ids are being picked.
    /// </summary>
    public void OnClickManageBtn()
    {
        this.manageBtn.SetActive(false);
        this.finishBtn.SetActive(true);
        this.managePanel.SetActive(true);
        this.chooseAllMark.SetActive(false);
        this.deleteInfoIdList.Clear();
        this.RefreshData(true);
        this.listView.SetNeedLoadMore(false);
    }

    /// <summary>
    /// Leaving manage mode keeps deleteInfoIdList as it is; OnClickManageBtn clears it when the
    /// mode is entered again.
    /// </summary>
    public void OnClickFinishBtn()
    {
        this.manageBtn.SetActive(true);
        this.finishBtn.SetActive(false);
        this.managePanel.SetActive(false);
        this.chooseAllMark.SetActive(false);
        this.RefreshData(false);
        this.listView.SetNeedLoadMore(true);
    }

    /// <summary>
    /// The mark's current state sets the direction: if it is shown, every choice is cleared; if it
    /// is hidden, every loaded message is chosen.
    /// </summary>
    public void OnClickChooseAllBtn()
    {
        this.deleteInfoIdList.Clear();
        if (this.chooseAllMark.activeSelf)
        {
            this.chooseAllMark.SetActive(false);
            this.RefreshData(true);
        }
        else
        {
            this.chooseAllMark.SetActive(true);
            for (int i = 0; i < this.infoList.Count; i++)
            {
                this.deleteInfoIdList.Add(this.infoList[i].id);
            }
            this.RefreshData(true, true);
        }
    }

    /// <summary>
    /// Deletion runs only from the dialog's OK action; with nothing chosen, a failure message is
    /// shown instead.
    /// </summary>
    public void OnClickDeleteBtn()
    {
        if (this.deleteInfoIdList.Count == 0)
        {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请选择需要删除的信息");
            return;
        }
        UIMsgDialog.Display(UIMsgDialog.Type.Warning, "你是否需要删除所选消息？");
        UIMsgDialog.OnClickOkAction += this.DeletePushInfo;
    }

    private void DeletePushInfo()
    {
        UILoading.Display();
        // When every message is loaded and picked, the literal "-1" is sent instead of a JSON id
        // array such as [3,7].
        string push_ids = this.isLoadOver && this.deleteInfoIdList.Count == this.infoList.Count ? "-1" : LitJson.JsonMapper.ToJson(this.deleteInfoIdList);
        int user_id = UserManager.Instance.userInfo.id;
        HttpClientManager.Instance.deletePushMessages(push_ids, user_id,
            delegate (string result)
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Success, "删除成功");
                // Picked messages are removed locally only after the server confirms, and the next
                // page's offset moves back by each. The view stays in delete mode with nothing chosen.
                for (int i = 0; i < this.deleteInfoIdList.Count; i++)
                {
                    for (int j = 0; j < this.infoList.Count; j++)
                    {
                        if (this.deleteInfoIdList[i] == this.infoList[j].id)
                        {
                            // The break leaves the inner loop right after the removal, so the
                            // shifted indexes of infoList are not read again for this id.
                            this.infoList.Remove(this.infoList[j]);
                            this.curMaxNum--;
                            break;
                        }
                    }
                }
                this.chooseAllMark.SetActive(false);
                this.deleteInfoIdList.Clear();
                RefreshData(true);
            },
            delegate (int errorCode, string errorMsg)
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            });
    }
}
