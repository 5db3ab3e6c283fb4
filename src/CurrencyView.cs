/*
 * Runs the recharge screen, from loading the balance through paying with a third-party service to
 * confirming the result. OnEnter starts two independent requests, one for the account balance and
 * one for the goods list, and their callbacks can arrive in either order. Each goods entry becomes
 * a clickable item, and currentItem records the single selection shared by itemList and goodsList.
 * CreatePayOrder creates a server order, keeps its orderId and asks the server for a signed
 * payload that goes to NativeScript for Alipay or WeChat. The payment outcome comes back through
 * ApplePaySuccess or the two fail handlers, which branch on iapType. For a third-party success,
 * the server is polled with a retry counter before the balance is reloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIFramework;

public class CurrencyView :BaseView
{
    public Text moneyText;
    public Text useMoneyNum;
    public Text unUseMoneyNum;
    public GameObject content;
    public GameObject goodsTempItem;
    public Button helpBtn;
    public Button payButton;
    public PayHelpPanel payHelpPanel;
    /// <summary>
    /// Set by the CreatePayOrder success callback. The sign, refresh and delete requests all use
    /// it, so they always act on the most recently created order.
    /// </summary>
    private string orderId;
    public PayThirdPanel payThirdPanel;
    [HideInInspector]
    public IapType iapType;
    protected List<IapItem> itemList;
    protected List<PayEntity.AppleStore> goodsList;
    /// <summary>
    /// Retries left for the payment-status polling. The Alipay and WeChat refresh paths share this
    /// counter, and it is set back to 5 when the retries run out.
    /// </summary>
    private int payRefreshCount = 5;
    /// <summary>
    /// -1 means nothing is selected. Any other value is an index into itemList and goodsList, which
    /// CreateGoodsItem builds in the same order.
    /// </summary>
    protected int currentItem = -1;

    public class CurrencyViewContext : BaseContext
    {
        public CurrencyViewContext() : base(UIType.CurrencyView)
        {
        }
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter (context);
        helpBtn.gameObject.SetActive(false);
        RequestAccount ();
        RequestGoods ();
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit (context);
        DestroySelf();
    }

    private void RequestAccount()
    {
        // A null model is handled like a request error. The dialog's OK action pops this view, so
        // the screen is not left open without balance data.
        UILoading.Display();
        HttpPayManager.Instance.RequestAccountMoney (
            (PayEntity.AccountInfo model) => {
                UILoading.Hide();
                if (model != null)
                {
                    // UpdateMoney reads the balance from UserManager rather than from the model,
                    // so it must be stored there first.
                    UserManager.Instance.UserBenefit = model;
                    UpdateMoney();

                }else{
                    UIMsgDialog.Display(UIMsgDialog.Type.Fail,"获取账户失败");
                    UIMsgDialog.OnClickOkAction = delegate ()
                    {
                        ContextManager.Instance.Pop(true);
                    };
                }

            },
            (int errorCode, string errorMsg) => {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail,errorMsg);
                UIMsgDialog.OnClickOkAction = delegate ()
                {
                    ContextManager.Instance.Pop(true);
                };

            }
        );
    }

    /**
     * 请求列表
     **/
    private void RequestGoods()
    {
        UILoading.Display();
        HttpPayManager.Instance.RequestRechargeGoodsList(
		(List<PayEntity.AppleStore> list) => {
            UILoading.Hide();
            // A null list leaves the goods area empty and shows no message, unlike the error
            // callback. Neither case pops the view.
            if (list != null)
            {
                CreateGoodsItem(list);
            }
			
		},
		(int errorCode, string errorMsg) => {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail,errorMsg);

		});
    }

    private void UpdateMoney()
    {
        // Operators are applied left to right, so if both currency fields are numeric they are
        // summed before string.Empty turns the total into text. The two labels below show each
        // part on its own.
        moneyText.text = UserManager.Instance.UserBenefit.iosCurrency + UserManager.Instance.UserBenefit.androidCurrency + string.Empty;
        useMoneyNum.text = UserManager.Instance.UserBenefit.androidCurrency + string.Empty;
        unUseMoneyNum.text = UserManager.Instance.UserBenefit.iosCurrency + string.Empty;
    }

    /**
     * 创建子项
     **/
    private void CreateGoodsItem(List<PayEntity.AppleStore> list)
    {
        // Kept so that CreatePayOrder can find the selected goods by the same index that the item
        // click stores in currentItem.
        goodsList = list;
        itemList = new List<IapItem>();
        for (int i = 0; i < list.Count; i++) {
            GameObject listItem = Instantiate (goodsTempItem);
            // SetParent keeps the world transform by default, which can change the clone's local
            // scale. The next line resets it to one.
            listItem.transform.SetParent (content.transform);
            listItem.transform.localScale = Vector3.one;
            listItem.SetActive (true);
            listItem.name = "item" + i;
            Button btn = listItem.GetComponent<Button> ();
            IapItem iapItem = listItem.GetComponent<IapItem> ();
            iapItem.SetData (list[i]);
            itemList.Add (iapItem);
            
            // The for-loop variable is shared by all iterations, so each click handler needs its
            // own copy. Without it, every handler would see list.Count.
            int index = i;
            btn.onClick.AddListener(()=>{
                // Clicking the item that is already selected does nothing. Otherwise the previous
                // highlight is cleared first, so only one item is ever highlighted, and the pay
                // button becomes usable once any item is picked.
                if(currentItem == index)return;
                if(currentItem !=-1){
                    itemList[currentItem].SetSelect(false);
                }
                currentItem = index;
                itemList[currentItem].SetSelect(true);
                payButton.interactable = true;
            });
    }
    
}

    /**
     * 兑换协议文档
     **/
    public void OnClickAgreementBtn()
    {
        ContextManager.Instance.Push(new DocView.DocContext(), true);
    }

    public override void OnClickReturnBtn()
    {
        ContextManager.Instance.Pop(true);
    }

    /**
     * 充值记录
     **/
    public void OnClickRecordBtn()
    {
        ContextManager.Instance.Push(new CurrencyTransactionView.CurrencyTransactionViewContext(),true);
    }

    /**
     * 充值帮助问题
     **/
    public void OnClickPayTipBtn(bool show)
    {
        payHelpPanel.Show ();
    }

    /**
     * 导览相关的介绍
     **/
    public void OnClickIntroBtn()
    {
        // iOS版客户端充值的货币不可在非 iOS 客户端使用
        UIMsgDialog.Display(UIMsgDialog.Type.Fail,"苹果设备充值的子午币不能在非苹果设备上使用");
    }

    /**
     * 支付
     **/
    public void OnClickPayBtn()
    {
        // Nothing happens until an item is selected and the goods list has arrived.
        if (currentItem == -1||goodsList==null)return;
        payThirdPanel.Show();
    }

    public void CreatePayOrder(IapType temp)
    {
        // Stored before the request because the payment-outcome handlers branch on this value
        // later.
        iapType = temp;
        UILoading.Show();

        // Requires currentItem to be a valid index. OnClickPayBtn checks this before showing the
        // panel.
        var item = goodsList[currentItem];
        HttpPayManager.Instance.RequestCreateRechargeOrder (
            item.id,
            item.realPrice,
            item.amount,
            IapUtils.GetIapType(iapType),
            (PayEntity.OrderInfo model) => {
                orderId = model.orderId;
                GlobalInfo.Instance.PayType = 4;
                // Only Alipay and WeChat start a sign request. For any other type the order is
                // created, but nothing further starts here and the loading overlay stays up.
                if(iapType== IapType.ALIPAY){
                    StartAliPay();
                }else if (iapType == IapType.WECHAT){
                    StartWechatPay();
                }
             },
            (int errorCode, string errorMsg) => {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail,errorMsg);
            }
        );
    }

    /**
     * Ali签名
     **/
    private void StartAliPay()
    {
        // The server's signed string is passed unchanged to the native Alipay call. The loading
        // overlay stays up until the outcome comes back through ApplePaySuccess or a fail handler.
        HttpPayManager.Instance.RequestRechargeSignAliPay (
            orderId,
            (string result) => {
                NativeScript.AliPay(result);
            },
            (int errorCode, string errorMsg) => {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail,errorMsg);
            }
        );
    }

    /**
     * 微信签名
     **/
    private void StartWechatPay()
    {
        HttpPayManager.Instance.RequestRechargeSignWeChatPay (
            orderId,
            (PayEntity.WeChatPayItem model) => {
                // The seven signed fields go to the native WeChat call in this fixed order, with
                // the numeric timestamp converted to text.
                NativeScript.WeChatPay(model.appid, model.partnerid, model.prepayid, model.package, model.noncestr, model.timestamp.ToString(), model.sign);
            },
            (int errorCode, string errorMsg) => {
                UILoading.Hide();
                UIMsgDialog.Display(UIMsgDialog.Type.Fail,errorMsg);
            }
        );
    }


    /// <summary>
    /// For Alipay and WeChat, the native success report only starts server polling, and the balance
    /// is reloaded once the server confirms the payment. For any other type, the balance is
    /// reloaded at once and the overlay is hidden.
    /// </summary>
    public void ApplePaySuccess(){
        if(iapType == IapType.ALIPAY){
            AliPayRefresh();
        }else if(iapType == IapType.WECHAT){
            WeChatPayRefresh();
        }else{
            RequestAccount();
            UILoading.Hide();
        }
    }

    /// <summary>
    /// Hides the overlay and, for third-party payments, the panel. It shows the message only if one
    /// is given, then asks the server to delete the order.
    /// </summary>
    public void ApplePayFail(string errmsg = "")
    {
        UILoading.Hide();
        if(iapType == IapType.ALIPAY || iapType == IapType.WECHAT){
           payThirdPanel.Hide();
        }
        
        if(!string.IsNullOrEmpty(errmsg)) {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail,errmsg);
        }

        DeleteOrder();
    }

    /// <summary>
    /// Same as ApplePayFail except that the server order is kept, not deleted.
    /// </summary>
    public void ApplePayFailSaveOrder(string errmsg = "")
    {
        UILoading.Hide();
        if(iapType == IapType.ALIPAY || iapType == IapType.WECHAT){
           payThirdPanel.Hide();
        }
        
        if(!string.IsNullOrEmpty(errmsg)) {
            UIMsgDialog.Display(UIMsgDialog.Type.Fail,errmsg);
        }
    }

    /// <summary>
    /// A successful delete is ignored. Only a failure shows a dialog.
    /// </summary>
    private void DeleteOrder()
    {
        HttpPayManager.Instance.RequestRechargeDeleteOrder (
            orderId,
            (string result) => {
            },
            (int errorCode, string errorMsg) => {
                UIMsgDialog.Display(UIMsgDialog.Type.Fail,errorMsg);
                
            }
        );
    }

    /**
     * 更新支付状态
     */
    private void AliPayRefresh()
    {
         // Polls the server until the order reports as paid. With payRefreshCount at 5, an unpaid
         // order is checked at most 6 times, 2 seconds apart. The counter goes 5→4→3→2→1→0, and
         // the sixth unpaid answer shows the network message and resets the counter to 5.
         HttpPayManager.Instance.RequestRefreshAliPay (
            orderId,
            (bool isPay) => {
                if (isPay)
                {
                    UILoading.Hide();
                    payThirdPanel.Hide();
                    RequestAccount();
                }
                else
                {
                if(payRefreshCount>0){
                    payRefreshCount--;
                    StartCoroutine (RefreshAliPayAfterSecond(2f));
                }else{
                    UILoading.Hide();
                    UIMsgDialog.Display(UIMsgDialog.Type.Fail,"网络异常，请重启app重新尝试");
                    payRefreshCount = 5;
                }
                    
                }

            },
            (int errorCode, string errorMsg) => {
                // A request error also uses up one retry, and its message is shown each time
                // before the next attempt.
                UIMsgDialog.Display(UIMsgDialog.Type.Fail,errorMsg);
                if(payRefreshCount>0){
                    payRefreshCount--;
                    StartCoroutine (RefreshAliPayAfterSecond(2f));
                }else{
                    UILoading.Hide();
                    UIMsgDialog.Display(UIMsgDialog.Type.Fail,"网络异常，请重启app重新尝试");
                    payRefreshCount = 5;
                }
                

            }
        );
    }

    /**
     * 延时函数
     **/
    private IEnumerator RefreshAliPayAfterSecond(float loopTime){
        // Waits the given number of seconds on this component's coroutine, then checks again. The
        // retry therefore depends on this view staying alive.
        yield return new WaitForSeconds (loopTime);
        AliPayRefresh();
    }

    /**
     * 更新支付状态
     */
    private void WeChatPayRefresh()
    {
         // Same polling as AliPayRefresh, using the WeChat refresh endpoint and the same shared
         // payRefreshCount.
         HttpPayManager.Instance.RequestRefreshWeChatPay (
            orderId,
            (bool isPay) => {
                if (isPay)
                {
                    UILoading.Hide();
                    payThirdPanel.Hide();
                    RequestAccount();
                }
                else
                {
                    if(payRefreshCount>0){
                    payRefreshCount--;
                    StartCoroutine (RefreshWeChatPayAfterSecond(2f));
                }else{
                    UILoading.Hide();
                    UIMsgDialog.Display(UIMsgDialog.Type.Fail,"网络异常，请重启app重新尝试");
                    payRefreshCount = 5;
                }
                }

            },
            (int errorCode, string errorMsg) => {
                UIMsgDialog.Display(UIMsgDialog.Type.Fail,errorMsg);
                if(payRefreshCount>0){
                    payRefreshCount--;
                    StartCoroutine (RefreshWeChatPayAfterSecond(2f));
                }else{
                    UILoading.Hide();
                    UIMsgDialog.Display(UIMsgDialog.Type.Fail,"网络异常，请重启app重新尝试");
                    payRefreshCount = 5;
                }
            }
        );
    }

    /**
     * 延时函数
     **/
    private IEnumerator RefreshWeChatPayAfterSecond(float loopTime){
        yield return new WaitForSeconds (loopTime);
        WeChatPayRefresh();
    }
}
