/*
 * Shows a paged list of health file records fetched from the server, with refresh and load-more
 * through ListView. Init registers the two listeners once and then loads page 1. GetHealthFileInfo
 * sends the page number and page size, adding udid when no token is stored, and shows a loading
 * indicator while it waits. On success it collects results in InfoList and hands a copy to
 * listView. An empty or null result marks loading as finished.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class TherapyListView : BaseView
{
    /// <summary>
    /// Makes sure the listeners are registered only once per instance, even if Init runs again.
    /// </summary>
    private bool IsEventInit = false;
    public ListView listView;
    private int PageId = 1;
    private int NumPerPage = 10;
    private List<InquiryEntity.HealthFileInfo> InfoList = new List<InquiryEntity.HealthFileInfo>();

    public class TherapyListContext : UIFramework.BaseContext
    {
        public TherapyListContext() : base(UIType.TherapyListView)
        {

        }
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        gameObject.SetActive(true);
        Init();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
        DestroySelf();
    }

    public override void OnClickReturnBtn()
    {
        UIFramework.Singleton<ContextManager>.Instance.Pop(true);
        UIFramework.Singleton<ContextManager>.Instance.Push(new RoleInfoView.RoleInfoContext(), true);
    }

    public void Init()
    {
        if (IsEventInit)
        {
            return;
        }
        this.listView.SetListener(() =>
        {
            PageId = 1;
            GetHealthFileInfo(true);
        }, () =>
        {
            PageId++;
            Debug.Log("pageId: " + PageId);
            GetHealthFileInfo(false);
        });
        IsEventInit = true;
        GetHealthFileInfo(true);
    }

    private void GetHealthFileInfo(bool isFirst)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        var token = PreferUtils.GetString("token");
        // udid is added only when no token is stored; otherwise the request carries just
        // relationId, page and num.
        if (string.IsNullOrEmpty(token))
        {
            param.Add("udid", NativeScript.GetUDID());
        }
        param.Add("relationId", 0);
        param.Add("page", PageId);
        param.Add("num", NumPerPage);
        UILoading.Display();
        HttpClientManager.Instance.RequestHealthResult(param, delegate (List<InquiryEntity.HealthFileInfo> result)
        {
            UILoading.Hide();
                if (result != null)
                {
                    // A first-page load clears the old records and re-enables load-more before the
                    // new results are added.
                    if (isFirst)
                    {
                        listView.SetLoadDataOver(false);
                        InfoList.Clear();
                    }
                    // An empty page ends load-more but still refreshes, so a refresh that returns
                    // nothing shows an empty list.
                    if (result.Count == 0)
                    {
                        listView.SetLoadDataOver(true);
                        RefreshData();

                    }
                    else
                    {
                        InfoList.AddRange(result);
                        RefreshData();
                    }
                }
                else
                {

                    // A null result ends load-more without clearing InfoList, even on a first-page
                    // load, so the old rows stay.
                    listView.SetLoadDataOver(true);
                }
            },
            delegate (int errorCode, string errorMsg)
            {
                UILoading.Hide();
                // A failed load-more asks for the same page next time.
                if (!isFirst) PageId--;
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            });
    }

    /// <summary>
    /// Copies the records into a List&lt;object&gt;, the element type SetData takes, so every call
    /// rebuilds the full list.
    /// </summary>
    private void RefreshData()
    {
        List<object> listarry = new List<object>();
        for (int i = 0; i < InfoList.Count; i++)
        {

            listarry.Add(InfoList[i]);
        }
        listView.SetData(listarry);
    }
}
