/*
 * Lets the user pick Alipay (1) or WeChat (2) and asks CurrencyView to create an order with that
 * type.
 */
using UnityEngine;

public class PayThirdPanel : MonoBehaviour
{
    public CurrencyView currencyView;

    public SelectItemScript aliPay;
    public SelectItemScript wxPay;

    private IapType iapType;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClickCancelBtn()
    {
        Hide();
    }

    public void SelectPayMethod(int temp)
    {
        // Arguments other than 1 and 2 change nothing.
        if (temp == 1)
        {
            iapType = IapType.ALIPAY;
            aliPay.SetSelect(true);
            wxPay.SetSelect(false);
        }
        else if (temp == 2)
        {
            iapType = IapType.WECHAT;
            aliPay.SetSelect(false);
            wxPay.SetSelect(true);
        }
    }

    public void OnClickPayBtn()
    {
        // Orders are created only for a type other than APPSTORE.
        if (iapType == IapType.APPSTORE)
        {
            return;
        }

        currencyView.CreatePayOrder(iapType);
    }
}
