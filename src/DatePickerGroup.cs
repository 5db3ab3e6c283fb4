using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A column's step to another entry while it is dragged.
/// </summary>
public delegate void OnDateUpdate();

/// <summary>
/// The wheels of a picker: one DatePicker column per entry of pickerDc, which holds each column's
/// entries and selected position. When a drag ends the picker view is told, so it can rebuild the
/// columns that depend on the one that moved.
/// </summary>
public class DatePickerGroup : MonoBehaviour
{
    public class PickerData
    {
        public int selectPos;
        public string[] pickerData;
    }

    public DatePicker[] pickers;
    public PickerView pickerView;
    public List<PickerData> pickerDc = new List<PickerData>();

    void Awake()
    {
        // Each column redraws its rows as its drag steps from entry to entry.
        for (int i = 0; i < pickers.Length; i++)
        {
            pickers[i].myGroup = this;
            pickers[i].columNum = i;
            pickers[i]._onDateUpdate += pickers[i].RefreshDateList;
        }
    }

    /// <summary>
    /// Shows one column per data entry, each at its selected position; columns beyond the data
    /// are hidden.
    /// </summary>
    public void Init(List<PickerData> datas)
    {
        pickerDc = datas;
        for (int i = 0; i < pickers.Length; i++)
        {
            pickers[i].gameObject.SetActive(i < datas.Count);
            if (i < datas.Count)
            {
                pickers[i].Init();
            }
        }
    }

    /// <summary>
    /// Gives a column new entries and a selected position.
    /// </summary>
    public void RefreshItems(int column, string[] data, int selectPos)
    {
        pickerDc[column].pickerData = data;
        pickerDc[column].selectPos = selectPos;
        if (column < pickers.Length)
        {
            pickers[column].RefreshDateList();
        }
    }

    public void ValueChanged()
    {
        pickerView.ValueChanged();
    }
}
