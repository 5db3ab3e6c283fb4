using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen that lists points and shows them on the figure: a point button shows that point, the
/// eye button shows or hides them all, recover gives up the tapped point and return goes back to
/// the screen it was opened from (fromType). What each does to the figure is in the subclass's
/// Extra hooks.
/// </summary>
public class SearchView : BaseView
{
    public Text nameText;
    public GameObject content;
    public GameObject itemTemp;
    public GameObject recover;
    public GameObject returnBtn;

    protected UIType fromType;
    protected List<PointData> points;
    protected List<SelectItemScript> itemList = new List<SelectItemScript>();
    /// <summary>
    /// The listed point selected, -1 for none.
    /// </summary>
    protected int currentItem = -1;
    protected PointData clickPointData;
    /// <summary>
    /// Whether the eye button has the points shown.
    /// </summary>
    protected bool isLook = false;
    /// <summary>
    /// Set while the figure shows one tapped point, with the list closed and recover offered.
    /// </summary>
    protected bool isEnlarge = false;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        recover.SetActive(false);
        returnBtn.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    public virtual void InitUI()
    {
    }

    /// <summary>
    /// Shows the figure; the old doctor carries no points, so the man takes his place.
    /// </summary>
    public virtual void InitModelControll()
    {
        GetModelControl().ShowModel(true);
        if (GetModelControl().GetCurModel().modelType == GlobalInfo.ModelType.OLD_DOC)
        {
            GetModelControl().SwitchModel(GlobalInfo.ModelType.MAN, false);
        }
    }

    /// <summary>
    /// Lists the points under the title, a button each.
    /// </summary>
    protected void SetUIData(string name, List<PointData> points)
    {
        this.points = points;
        nameText.text = name;
        for (int i = 0; i < points.Count; i++)
        {
            GameObject item = Instantiate(itemTemp);
            item.name = "item" + i;
            item.SetActive(true);
            AddChild(item, content);
            SelectItemScript itemScript = item.GetComponent<SelectItemScript>();
            itemScript.SetText(points[i].description_name);
            itemList.Add(itemScript);

            int index = i;
            item.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                OnClickPointBtn(index);
            });
        }
    }

    /// <summary>
    /// Taps are ignored while the figure is moving, as on the timed acupoint item.
    /// </summary>
    private void OnClickPointBtn(int index)
    {
        if (GetModelControl().FrGetCurrentPhase() != (int)GSessionPhase.GS_WAIT)
        {
            return;
        }
        if (currentItem != -1)
        {
            itemList[currentItem].SetSelect(false);
        }
        currentItem = index;
        itemList[currentItem].SetSelect(true);

        clickPointData = points[index];
        isEnlarge = true;
        CloseUI();
        recover.SetActive(true);
        returnBtn.SetActive(false);
        OnClickPointBtnExtra(clickPointData);
    }

    public void OnClickEyeBtn()
    {
        isLook = !isLook;
        OnClickEyeBtnExtra(isLook);
    }

    public void OnClickRecoverBtn()
    {
        if (currentItem != -1)
        {
            itemList[currentItem].SetSelect(false);
            currentItem = -1;
        }
        isEnlarge = false;
        content.SetActive(true);
        recover.SetActive(false);
        returnBtn.SetActive(true);
        OnClickRecoverBtnExtra();
    }

    /// <summary>
    /// The figure is cleared and back in the basic pose for the screen below, which is fromType.
    /// </summary>
    public override void OnClickReturnBtn()
    {
        OnClickReturnBtnExtra();
        GetModelControl().HideCurPoints();
        GetModelControl().InitAction();
        ContextManager.Instance.Pop();
    }

    protected void CloseUI()
    {
        content.SetActive(false);
    }

    protected virtual void OnClickPointBtnExtra(PointData pointData)
    {
    }

    protected virtual void OnClickEyeBtnExtra(bool isOpen)
    {
    }

    protected virtual void OnClickRecoverBtnExtra()
    {
    }

    protected virtual void OnClickReturnBtnExtra()
    {
    }
}
