/*
 * Shows paged money history under two tabs: transactions (tableIndex 1) and recharges (tableIndex
 * 2). Each tab keeps its own rows, last loaded page and finished flag. Switching tabs therefore
 * reuses loaded rows and requests only when the tab is empty and not finished. Request fetches the
 * next page of the active tab and appends it. The list view's first callback clears the active tab
 * and starts again from page 1, and its second fetches the next page. A tab is finished once its
 * row count equals the server total.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyTransactionView : BaseView
{
    public class CurrencyTransactionViewContext : BaseContext
    {
        public CurrencyTransactionViewContext()
            : base(UIType.CurrencyTransactionView)
        {

        }
    }

    private List<PayEntity.MoneyLog> transactionList = new List<PayEntity.MoneyLog>();
    private List<PayEntity.MoneyLog> rechargeList = new List<PayEntity.MoneyLog>();

    public ListView listView;
    public Image transactionLine;
    public Image rechargeLine;

    /// <summary>
    /// 1 selects transactions, 2 recharges; also sent as the request type.
    /// </summary>
    private int tableIndex;
    /// <summary>
    /// 请求的页数
    /// </summary>
    private int transactionPage;
    /// <summary>
    /// Last page loaded per tab; 0 means nothing loaded yet.
    /// </summary>
    private int rechargePage;

    /// <summary>
    /// 实际交易页数
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Once set, these block further requests for their tab until the list view's first callback
    /// clears them.
    /// </summary>
    private bool isTransactionListFinish;
    private bool isRechargeListFinish;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);

        InitUI();
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    private void InitUI()
    {
        transactionLine.gameObject.SetActive(true);
        rechargeLine.gameObject.SetActive(false);

        tableIndex = 1;
        // Both tabs start empty at page 0, with the transactions tab selected.
        transactionPage = rechargePage = 0;

        listView.SetListener(() => {
            if (tableIndex == 1)
            {
                isTransactionListFinish = false;
                transactionPage = 0;
                transactionList.Clear();
            }
            else if (tableIndex == 2)
            {
                isRechargeListFinish = false;
                rechargePage = 0;
                rechargeList.Clear();
            }
            Request();
        },
        () =>
        {
            Request();
        });

        Request();
    }

    /// <summary>
    /// Copies into a List&lt;object&gt; for SetData, replacing the shown rows with the tab's whole
    /// list each time.
    /// </summary>
    private void RefreshData(List<PayEntity.MoneyLog> list)
    {
        List<object> l = new List<object>();
        for (int i = 0; i < list.Count; i++)
        {
            l.Add(list[i]);
        }
        listView.SetData(l);
    }

    public override void OnClickReturnBtn()
    {
        ContextManager.Instance.Pop(true);
    }

    public void OnClickTransactionBtn()
    {
        tableIndex = 1;
        transactionLine.gameObject.SetActive(true);
        rechargeLine.gameObject.SetActive(false);

        if (transactionList.Count > 0)
        {
            RefreshData(transactionList);
        }
        else if(!isTransactionListFinish)
        {
            Request();
        }
    }

    public void OnClickRechargeBtn()
    {
        tableIndex = 2;
        transactionLine.gameObject.SetActive(false);
        rechargeLine.gameObject.SetActive(true);

        if (rechargeList.Count > 0)
        {
            RefreshData(rechargeList);
        }
        else if(!isRechargeListFinish)
        {
            Request();
        }
    }

	static HttpBaseManager.FailCallBack failCallBack;

    private void Request()
    {
        if (tableIndex == 1 && isTransactionListFinish)
        {
            return;
        }

        if (tableIndex == 2 && isRechargeListFinish)
        {
            return;
        }

        // The page counter moves forward only in the success callback, so after a failure the same
        // page is asked for again; e.g. with page 2 loaded, page 3 is requested.
        if (tableIndex == 1)
        {
            currentPage = transactionPage + 1;
        }

        if (tableIndex == 2)
        {
            currentPage = rechargePage + 1;
        }

        UILoading.Show();
		HttpPayManager.Instance.GetBillsRunningWater(tableIndex, currentPage, result =>
        {
            UILoading.Hide();

            for (int i = 0; i < result.list.Count; i++)
            {
                if (tableIndex == 1)
                {
                    transactionList.Add(result.list[i]);
                }
                else if (tableIndex == 2)
                {
                    rechargeList.Add(result.list[i]);
                }
            }

            if (tableIndex == 1)
            {
                RefreshData(transactionList);
            }
            else if (tableIndex == 2)
            {
                RefreshData(rechargeList);
            }

            if (tableIndex == 1)
            {
                transactionPage = currentPage;
                // e.g. if the total is 25 and pages hold 10 rows, the third page brings the count
                // to 25 and ends the tab.
                if (transactionList.Count == result.total)
                {
                    isTransactionListFinish = true;
                }
            }
            else if (tableIndex == 2)
            {
                rechargePage = currentPage;
                if (rechargeList.Count == result.total)
                {
                    isRechargeListFinish = true;
                }
            }
        }, (errorCode, errorMsg) =>
        {
            UILoading.Hide();
            // A failure shows the server message and leaves lists and page counters unchanged.
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });
    }
}
