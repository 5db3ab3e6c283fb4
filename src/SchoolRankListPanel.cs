/*
 * Shows the school leaderboard: the first three schools in the top slots, the user's own record in
 * a panel and the whole list in a list view. The first Show registers a refresh-only listener and
 * loads once, and later calls only reactivate the panel. Each load replaces everything from a
 * single server result, with no paging.
 */
using System.Collections.Generic;
using System.Linq;
using static DataBaseManager;
using UnityEngine;

public class SchoolRankListPanel : MonoBehaviour
{
    public SchoolTopItem topOne;
    public SchoolTopItem topTwo;
    public SchoolTopItem topThree;
    public SelfInfoPanel selfInfoPanel;
    public ListView listView;

    private bool isInit;

    public void Show()
    {
        gameObject.SetActive(true);
        if (!isInit)
        {
            // Load-more gets null, so the list never asks for further pages.
            listView.SetListener(() =>
                {
                    GetSchoolRankList();
                },
                null
            );
            GetSchoolRankList();
            isInit = true;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void UpdateTop(List<RankInfo> top)
    {
        // Take(3) caps the count at 3, so the default branch is never reached. With fewer schools
        // the unused slots are cleared; for example, two schools clear the third slot.
        var cutList = top.Take(3).ToList();
        switch (cutList.Count)
        {
            case 0:
                topOne.ClearData();
                topTwo.ClearData();
                topThree.ClearData();
                break;
            case 1:
                topOne.SetData(cutList[0]);
                topTwo.ClearData();
                topThree.ClearData();
                break;
            case 2:
                topOne.SetData(cutList[0]);
                topTwo.SetData(cutList[1]);
                topThree.ClearData();
                break;
            case 3:
                topOne.SetData(cutList[0]);
                topTwo.SetData(cutList[1]);
                topThree.SetData(cutList[2]);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 获取学校排行数据
    /// </summary>
    private void GetSchoolRankList()
    {
        UILoading.Show();
        HttpExamManager.Instance.GetSchoolRankList(
            result =>
            {
                UILoading.Hide();

                // result.list feeds both the top three and the full list, so the leaders appear in
                // both.
                UpdateTop(result.list);
                selfInfoPanel.SetData(result.school);
                RefreshData(result);
            },
            (errorCode, errorMsg) =>
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            }
        );
    }

    private void RefreshData(ExamSchoolRank schookRank)
    {
        List<object> list = new List<object>();

        // A null result or a null list gives an empty list.
        if (schookRank != null && schookRank.list != null)
        {
            for (int i = 0, count = schookRank.list.Count; i < count; i++)
            {
                list.Add(schookRank.list[i]);

            }
        }

        listView.SetData(list);
    }
}
