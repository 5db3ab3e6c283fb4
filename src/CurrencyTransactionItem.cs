/*
 * One row of the money history: it shows order id, memo, server time as yyyy-MM-dd HH:mm:ss, a
 * signed and coloured amount, and a status chosen by type.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyTransactionItem : NSUListView.IUListItemView
{
    public Text title;
    public Text contentText;
    public Text date;
    public Text status;
    public Text money;

    private PayEntity.MoneyLog info;

    public void Awake()
    {
    }

    public override void SetData(object temp)
    {
        info = (PayEntity.MoneyLog)temp;

		title.text = "订单号：" + info.relationId;
        contentText.text = info.memoName;
        date.text = ServerTimeManager.Instance.GetDateTime(info.time).ToString("yyyy-MM-dd HH:mm:ss");

        // Positive amounts get a plus sign and blue; zero and negatives are shown unchanged in
        // black, e.g. -30 shows "-30".
        if (info.money > 0)
        {
            money.text = "+" + info.money;
            money.color = new Color(39f / 255f, 141f / 255f, 1f, 1f);
        }
        else
        {
            money.text = "" + info.money;
            money.color = Color.black;
        }

        // Cleared first, so types other than 1, 9, 10 and 11 show no status.
        status.text = "";

        if (info.type == 11 || info.type == 1)
        {
            status.text = "支付成功";
        }
        else if (info.type == 9 || info.type == 10)
        {
            status.text = info.type == 10 ? "充值退款" : "充值成功";
        }
    }

    public void ClickItem()
    {
    }
}
