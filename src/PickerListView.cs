using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One wheel of PickerNewView: a list of entries (with two blank ones at each end) whose row in
/// the middle of the five in view is chosen. pos is the middle row's index in the list; a drag
/// moves the list by whole rows, and where it comes to rest the middle row becomes the choice
/// (selectPos, selectName) and PickerNewView hears which wheel changed.
/// </summary>
public class PickerListView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public NSUListView.IUListView listView;
    public PickerNewView pickerNewView;
    /// <summary>
    /// The height of a row, as the prefab sets it.
    /// </summary>
    public float itemHeight = 80;

    /// <summary>
    /// Fills the wheel on its next frame; it is called once.
    /// </summary>
    public Action initCallBack;

    [HideInInspector]
    public int pos;
    [HideInInspector]
    public int selectPos;
    [HideInInspector]
    public string selectName;

    private List<string> datas = new List<string>();
    private float dragStartY;

    void Update()
    {
        if (initCallBack != null)
        {
            Action init = initCallBack;
            initCallBack = null;
            init();
            StartCoroutine(ShowChoice(false));
        }
    }

    public void SetData(List<string> datas)
    {
        this.datas = datas;
        listView.SetData(datas.ConvertAll(data => (object)data));
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragStartY = eventData.position.y;
    }

    /// <summary>
    /// Dragging up by a row's height brings the next entry to the middle; the blank ends never get
    /// there.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        int rows = Mathf.RoundToInt((eventData.position.y - dragStartY) / itemHeight);
        pos = Math.Max(2, Math.Min(pos + rows, datas.Count - 3));
        listView.ChangePos(pos - 2);
        StartCoroutine(ShowChoice(true));
    }

    /// <summary>
    /// Once the list is at rest, its middle row is the choice; notify tells PickerNewView the
    /// wheel's column (0 year, 1 month, 2 day, 3 hour) and the row.
    /// </summary>
    public IEnumerator ShowChoice(bool notify)
    {
        yield return null;
        selectPos = pos;
        selectName = datas[pos];
        if (notify)
        {
            PickerListView[] columns = { pickerNewView.one_Picker, pickerNewView.two_Picker, pickerNewView.three_Picker, pickerNewView.four_Picker };
            pickerNewView.OnValueChanged(Array.IndexOf(columns, this), pos);
        }
    }
}
