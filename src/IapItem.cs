/*
 * One purchase option row: SetData shows the coin amount in a larger rich-text size and the price
 * after a yuan sign, and SetSelect toggles the highlight image and switches both texts between the
 * select colour and their own defaults.
 */
using UnityEngine;
using UnityEngine.UI;

public class IapItem : MonoBehaviour
{
    public GameObject selectImg;
    public Text nameText;
    public Text priceText;

    private PayEntity.AppleStore iapItem;

    public Color selectColor;

    public Color defaultNameColor;
    public Color defaultPriceColor;

    public void SetData(PayEntity.AppleStore temp)
    {
        iapItem = temp;
        nameText.text = "<size=40>" + iapItem.amount + "</size> 子午币";
        priceText.text = "￥" + iapItem.realPrice;
    }

    public void SetSelect(bool temp)
    {
        selectImg.SetActive(temp);

        if (temp)
        {
            nameText.color = selectColor;
            priceText.color = selectColor;
        }
        else
        {
            nameText.color = defaultNameColor;
            priceText.color = defaultPriceColor;
        }
    }
}
