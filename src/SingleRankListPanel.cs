/*
 * Shows the per-user leaderboard: the top three users, the user's own level, badge and record, and
 * a paged list of all users. The first Show registers the refresh and load-more listeners and
 * loads both the top three and page 1. A refresh repeats both requests, while load-more only
 * fetches the next page of 20. Pages are appended to selfRankingList, which RefreshData copies
 * into the list view.
 */
using System.Collections.Generic;
using System.Linq;
using static DataBaseManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 排行榜单人对战界面
/// </summary>
public class SingleRankListPanel : MonoBehaviour
{
    public SingleTopItem topOne;
    public SingleTopItem topTwo;
    public SingleTopItem topThree;
    public Image rankImg;
    public Text rankInfo;
    public SelfInfoPanel selfInfoPanel;
    public ListView listView;
    private int pageSize = 20;
    /// <summary>
    /// The last page loaded; it is 0 until the first load, after which page 1 sets it.
    /// </summary>
    private int currentPage;
    private bool isInit;
    private List<RankInfo> selfRankingList = new List<RankInfo>();

    public void Show()
    {
        gameObject.SetActive(true);
        if (!isInit)
        {
            listView.SetListener(() =>
                {
                    RequestTopThree();
                    GetPersonRankList(true);
                },
                () =>
                {
                    GetPersonRankList(false);
                }
            );
            RequestTopThree();
            GetPersonRankList(true);
            isInit = true;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void RequestTopThree()
    {
        UILoading.Show();
        HttpExamManager.Instance.GetPersonTopThree(
            (result =>
            {
                UILoading.Hide();
                UpdateTop(result.top);
                UpdateGradObj(result.user);
                selfInfoPanel.SetData(result.user);
            }
            ),
            (errorCode, errorMsg) =>
            {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            }
        );
    }

    private void UpdateTop(List<RankInfo> top)
    {
        // Take(3) limits the count to 3, so the default branch is never reached; for example, one
        // user fills the first slot and clears the other two.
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

    private void UpdateGradObj(ExamUserRecord record)
    {
        // Levels 8 and above are treated as the top level and skip the next-level lookup. Below
        // that, ExamLevelManager gives the score and name needed for the next level; for example,
        // NextScore 30 asks for 30 familiar points to reach NextLevelName.
        if (record.levelId >= 8)
        {
            rankImg.sprite =
                Resources.Load("ExamLevel/" + record.levelId, typeof(Sprite)) as Sprite;
            rankInfo.text = "恭喜您，您已升至最高等级";
        }
        else
        {
            var item = PXSingleton<ExamLevelManager>.Instance.GetItem(record.levelId);
            rankImg.sprite =
                Resources.Load("ExamLevel/" + record.levelId, typeof(Sprite)) as Sprite;
            rankInfo.text = "拥有" + item.NextScore + "个熟悉穴位可升至【" + item.NextLevelName + "】";
        }
    }

    private void GetPersonRankList(bool isFirst)
    {
        UILoading.Show();
        // Refresh asks for page 1 and load-more asks for currentPage + 1, so page 2 comes after
        // one page.
        var page = isFirst ? 1 : currentPage + 1;
        HttpExamManager.Instance.GetPersonRankList(
            page,
            pageSize,
            (result =>
            {
                UILoading.Hide();
                if (result != null)
                {
                    if (isFirst)
                    {
                        listView.SetLoadDataOver(false);
                        selfRankingList.Clear();
                    }

                    // An empty page ends load-more. Only an empty first page updates currentPage
                    // and clears the shown list.
                    if (result.Count == 0)
                    {
                        listView.SetLoadDataOver(true);
                        if (isFirst)
                        {
                            currentPage = page;
                            RefreshData();
                        }
                    }
                    else
                    {
                        currentPage = page;
                        selfRankingList.AddRange(result);
                        RefreshData();
                    }
                }
                else
                {
                    // A null result stops load-more but keeps the rows already shown.
                    listView.SetLoadDataOver(true);
                }
            }),
            (errorCode, errorMsg) =>
            {
                // On error currentPage stays the same, so the next load-more repeats the same
                // page.
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
            }
        );
    }

    private void RefreshData()
    {
        List<object> list = new List<object>();

        for (int i = 0, count = selfRankingList.Count; i < count; i++)
        {
            list.Add(selfRankingList[i]);
        }

        listView.SetData(list);
    }
}
