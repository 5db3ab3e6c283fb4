/*
 * Shows a paged list of health records in listView. Init registers pull-to-refresh and load-more
 * handlers once and loads page 1. GetHealthFileInfo requests one page of NumPerPage records: a
 * first-page result replaces InfoList, and a later page is appended to it. RefreshData pushes
 * InfoList to the list view, and the update and delete methods edit InfoList in place before
 * redrawing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthInfoView : UIFramework.BaseView
{

    public ListView listView;

    private int CurRoleId;
    /// <summary>
    /// Makes the listener registration and first load happen only once. Later Init calls just
    /// reactivate the object.
    /// </summary>
    private bool IsEventInit;

    /// <summary>
    /// Pages are numbered from 1, with 10 records per page. After page 3 has loaded, InfoList holds
    /// up to 30 records and a load-more asks for page 4.
    /// </summary>
    private int PageId = 1;
    private int NumPerPage = 10;

    private List < InquiryEntity.HealthFileInfo > InfoList = new List<InquiryEntity.HealthFileInfo>();

    public void Init() {
        gameObject.SetActive(true);
        if (IsEventInit) return;
        listView.SetListener(() => {
            //下拉刷新

            PageId = 1;
            GetHealthFileInfo(true);
        }, () => {
            //上拉加载
            PageId++;
            Debug.Log("pageId: " + PageId);
            GetHealthFileInfo(false);
        });

        IsEventInit = true;
        InitData();
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }


    private void InitData() {
        CurRoleId = UserManager.Instance.userInfo.id;
        GetHealthFileInfo(true);
    }


    private void GetHealthFileInfo(bool isFirst) {

        var param = new Dictionary<string, object>();
        string token = PreferUtils.GetString("token");
        // Without a stored token, the device UDID is sent in its place.
        if (string.IsNullOrEmpty(token)) {
            param.Add("udid", NativeScript.GetUDID());
        }
        param.Add("relationId", 0);
        param.Add("page", PageId);
        param.Add("num", NumPerPage);

        UILoading.Display();
        HttpClientManager.Instance.RequestHealthResult(param,result => {
            UILoading.Hide();
            if (result != null) {

                // A refresh clears the old records and the end-of-data flag before new ones are
                // added.
                if (isFirst) {
                    //只有首先查询才判断
                    listView.SetLoadDataOver(false);
                    InfoList.Clear();
                }


                // An empty page marks the end of the data. The list is still redrawn, so a refresh
                // that returns nothing shows an empty list.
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

        // listView.SetData takes a List<object>, and a List<HealthFileInfo> cannot be converted to
        // it, so the records are copied into a new list.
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
        // Only the first record with a matching id is set to paySource 1 and redrawn. If no id
        // matches, nothing happens.
        for (int i = 0; i < InfoList.Count; i++) {
            if (InfoList[i].id == file_id) {
                InfoList[i].paySource = 1;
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
        // Removes only the first matching record and stops, so RemoveAt never shifts entries that
        // the loop still has to visit.
        for (int i = 0; i < InfoList.Count; i++) {
            if (InfoList[i].id == file_id) {
                InfoList.RemoveAt(i);
                RefreshData();
                break;
            }
        }
    }
}
