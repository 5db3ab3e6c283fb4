/*
 * Shows the second paged record list in the same way as HealthInfoView. Init registers refresh and
 * load-more handlers once and loads page 1, and GetYiFileInfo replaces or appends a page of
 * TgdzSubmitResult records. Show initialises the view on its first call and only reactivates it
 * after that. The update and delete methods edit InfoList and then redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class YiInfoView : UIFramework.BaseView
{
    /// <summary>
    /// Lets the first Show run Init, which starts the first load. Later calls only reactivate the
    /// object. It works separately from IsEventInit, which guards Init itself.
    /// </summary>
    private bool isInit;
    public ListView listView;

    private int CurRoleId;
    private bool IsEventInit;

    /// <summary>
    /// Pages start at 1, with 10 records per page. If loading page 4 fails, PageId drops back to 3,
    /// so the next load-more asks for page 4 again.
    /// </summary>
    private int PageId = 1;
    private int NumPerPage = 10;

    private List<TgdzSubmitResult> InfoList = new List<TgdzSubmitResult>();

    public void Init() {
        gameObject.SetActive(true);
        if (IsEventInit) return;
        listView.SetListener(() => {
            //下拉刷新
            PageId = 1;
            GetYiFileInfo(true);
        }, () => {
            //上拉加载
            PageId++;
            Debug.Log("pageId: " + PageId);
            GetYiFileInfo(false);
        });

        IsEventInit = true;
        InitData();
    }

    public void Show()
    {
        if (!isInit)
        {
            Init();
            isInit = true;
        }
        else
        { gameObject.SetActive(true); }
        
    }

    public void Hide() {
        gameObject.SetActive(false);
    }


    private void InitData() {
        CurRoleId = UserManager.Instance.userInfo.id;
        GetYiFileInfo(true);
    }

    private void GetYiFileInfo(bool isFirst) {

        // Only paging parameters are sent. Unlike the health list, there is no token check and no
        // UDID.
        var param = new Dictionary<string, object>();
        param.Add("page", PageId);
        param.Add("num", NumPerPage);

        UILoading.Display();
        HttpClientManager.Instance.RequestYiResult(param,result => {
            UILoading.Hide();
            if (result != null) {

                // A refresh clears the old records and the end-of-data flag before new ones are
                // added.
                if (isFirst) {
                    //只有首次查询才判断
                    listView.SetLoadDataOver(false);
                    InfoList.Clear();
                }


                // An empty page marks the end of the data and redraws, so an empty refresh leaves
                // the list blank.
                if (result.Count == 0) {
                    //没有数据
                    listView.SetLoadDataOver(true);
                    RefreshData();
                } else {
                    InfoList.AddRange(result);
                    RefreshData();
                }

            } else {
                //请求到结尾了
                listView.SetLoadDataOver(true);
            }


        }, (errorCode, errorMsg) => {
            UILoading.Hide();
            // A failed load-more asks for the same page next time.
            if (!isFirst) PageId--;
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });
    }

    private void RefreshData() {

        // Copied into a List<object> because SetData takes that type and a List<TgdzSubmitResult>
        // cannot be converted to it.
        List<object> list = new List<object>();
        for (int i = 0; i < InfoList.Count; i++) {
            list.Add(InfoList[i]);
        }
        listView.SetData(list);
    }

    /// <summary>
    /// 支付成功后，会相应的更改其支付状态
    /// </summary>
    /// <param name="file_id">File identifier.</param>
    public void UpdateFileItemStatus(int file_id) {
        // Only the first record with a matching id gets status 1 and is redrawn. If no id matches,
        // nothing changes.
        for (int i = 0; i < InfoList.Count; i++) {
            if (InfoList[i].id == file_id) {
                InfoList[i].status = 1;
                RefreshData();
                break;
            }
        }
    }

    /// <summary>
    /// 删除记录后 重新刷新列表信息
    /// </summary>
    /// <param name="file_id">File identifier.</param>
    public void DeleteFileInfo(int file_id) {
        // Removes the first matching record and stops, so later indexes are never read after the
        // shift.
        for (int i = 0; i < InfoList.Count; i++) {
            if (InfoList[i].id == file_id) {
                InfoList.RemoveAt(i);
                RefreshData();
                break;
            }
        }
    }
}
