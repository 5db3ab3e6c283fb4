/*
 * Shows a scrolling picker in one of two modes and hands the chosen value back to a profile view.
 * ShowYear builds year, month, day and optional hour columns. ShowCity builds province, city and
 * area columns from a bundled JSON resource. Both pass their columns to pickGroup through
 * ShowPicker. While the picker is open, ValueChanged compares the stored selection indexes with
 * each column's selectPos to find which column moved, then refills the columns that depend on it.
 * ClickOkBtn joins the chosen entries with dashes and delivers them; OK and Cancel both reset the
 * stored indexes to 0 and hide the panel.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PickerView : MonoBehaviour {
    public DatePickerGroup pickGroup;
    public Button okbtn;
    public Button cancelbtn;
    public RoleDetailView roleDetailView;
    public YiInquiryView yiInquiryView;
    /// <summary>
    /// Holds every province read by the last ShowCity call; ValueChanged indexes it with the
    /// province column's position to find the cities and areas to show.
    /// </summary>
    private List<CityEntity.CityInfo> AllCityList = new List<CityEntity.CityInfo>();

    private PickType pickType;
    //当前选择
    private int one_select = 0;
    private int two_select = 0;
    private int three_select = 0;
    /// <summary>
    /// Never changed here, so the hour column always opens at index 0.
    /// </summary>
    private int four_select = 0;
    //时辰
    private string[] shicheng = new string[] {"时辰未知","子时23:00-00:59","丑时01:00-02:59","寅时03:00-04:59","卯时05:00-06:59"
    ,"辰时07:00-08:59","巳时09:00-10:59","午时11:00-12:59","未时13:00-14:59","申时15:00-16:59","酉时17:00-18:59",
    "戌时19:00-20:59","亥时21:00-22:59"};
    private string[] day_31 = new string[31];
    private string[] day_30 = new string[30];
    private string[] day_29 = new string[29];
    public enum PickType
    {
        AGE,CITY
    }

    //年月日
    public void ShowYear(string userBirthday,bool needTime)
    {
        List<DatePickerGroup.PickerData> pickerData = new List<DatePickerGroup.PickerData>();
        pickType = PickType.AGE;
        // Dividing by 1000 treats the server time as milliseconds since the Unix epoch, and the
        // result is added to the epoch converted to local time.
        long nowTime = ServerTimeManager.Instance.GetNowTime();
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        System.DateTime dt = startTime.AddSeconds(nowTime / 1000);

        // There is one entry per year from 1900 through the current year, so index = year - 1900;
        // a year part of 1985 selects index 85.
        int yearCount = dt.Year - 1900 + 1;
        string[] years = new string[yearCount];
		for (int i = 0; i < yearCount; i++)
		{
            years[i] = (1900 + i).ToString() + string.Empty; 
		}
        string[] months = new string[12];
        for (int i = 0; i < 12; i++)
        {
            months[i] = (i + 1).ToString() + string.Empty;
        }
        for(int i = 0;i < 31;i++)
        {
            day_31[i] = (i+1).ToString() + string.Empty;
        }
        for (int i = 0; i < 30; i++)
        {
            day_30[i] = (i + 1).ToString() + string.Empty;
        }
        for (int i = 0; i < 29; i++)
        {
            day_29[i] = (i + 1).ToString() + string.Empty;
        }
        //自动默认当前用户年月日
        if (!string.IsNullOrEmpty(userBirthday))
		{
            // Expects at least three dash-separated numbers, year, month and day, and turns each
            // into a zero-based index; a month part "03" parses to 3 and selects index 2. With
            // fewer parts or non-numeric parts, the array access or int.Parse throws.
            string[] data = userBirthday.Split('-');

            one_select = int.Parse(data[0]) - 1900;
            two_select = int.Parse(data[1]) - 1;
            three_select = int.Parse(data[2]) - 1;
        }
        else
		{
            //年
            one_select = dt.Year - 1900;
            two_select = dt.Month - 1;
            three_select = dt.Day - 1;
		}
        // The length of the day column depends on the month alone: February gets 29 entries, the
        // four 30-day months get 30, and the year is not consulted.
        int month = two_select + 1;
        string[] days = null;
        if(month == 2)
		{
            days = day_29;
		}
        else if(month == 4 || month == 6 || month == 9 || month == 11)
		{
            days = day_30;
		}
        else
		{
            days = day_31;
		}

        DatePickerGroup.PickerData column = new DatePickerGroup.PickerData();
        column.selectPos = one_select;
        column.pickerData = years;
        pickerData.Add(column);

        column = new DatePickerGroup.PickerData();
        column.selectPos = two_select;
        column.pickerData = months;
        pickerData.Add(column);

        column = new DatePickerGroup.PickerData();
        column.selectPos = three_select;
        column.pickerData = days;
        pickerData.Add(column);

        Debug.Log("one_select : " + one_select);
        Debug.Log("two_select : " + two_select);
        Debug.Log("three_select : " + three_select);
        // The optional fourth column lists the 13 hour labels; ClickOkBtn stores the chosen index
        // rather than the label text.
        if (needTime)
        {
            column = new DatePickerGroup.PickerData();
            column.selectPos = four_select;
            column.pickerData = shicheng;
            pickerData.Add(column);
        }

        ShowPicker(pickerData);
    }

    public void ShowCity()
    {
        List<DatePickerGroup.PickerData> pickerData = new List<DatePickerGroup.PickerData>();
        pickType = PickType.CITY;
        AllCityList.Clear();
        TextAsset cityText = Resources.Load("Json/province") as TextAsset;
        JsonData jd = JsonMapper.ToObject(cityText.text);
        string[] provinceArray = new string[jd.Count];
        for (int i = 0; i < jd.Count; i++)
        {
            CityEntity.CityInfo info = JsonMapper.ToObject<CityEntity.CityInfo>(jd[i].ToJson());
            AllCityList.Add(info);
            provinceArray[i] = info.name;
        }
        // The stored positions must fall within the province list and within that province's city
        // list.
        CityEntity.CityInfo ci = AllCityList[one_select];
        string[] cityArray = ci.GetCityArray();
        string[] areaArray = ci.city[two_select].area.ToArray();
        DatePickerGroup.PickerData column = new DatePickerGroup.PickerData();
        column.selectPos = one_select;
        column.pickerData = provinceArray;
        pickerData.Add(column);

        column = new DatePickerGroup.PickerData();
        column.selectPos = two_select;
        column.pickerData = cityArray;
        pickerData.Add(column);

        column = new DatePickerGroup.PickerData();
        column.selectPos = three_select;
        column.pickerData = areaArray;
        pickerData.Add(column);
        ShowPicker(pickerData);
    }

    private void ShowPicker(List<DatePickerGroup.PickerData> datas)
    {
        gameObject.SetActive(true);
        pickGroup.Init(datas);
    }

    public void ClickOkBtn()
    {
        // For a date, columns 0 to 2 contribute their visible text and column 3, when present,
        // contributes its index. Choosing month 3, day 7 and hour entry 4 ends the string in
        // "-3-7-4".
        if(pickType == PickType.AGE)
        {
            string birthday = string.Empty;
            for (int i = 0; i < pickGroup.pickerDc.Count; i++)
            {
                if (i == 3)
                {
                    birthday += ((i == 0) ? string.Empty : "-") + pickGroup.pickerDc[i].selectPos;
                }
                else
                {
                    birthday += ((i == 0) ? string.Empty : "-") + pickGroup.pickerDc[i].pickerData[pickGroup.pickerDc[i].selectPos];
                }
            }
            // A non-null roleDetailView takes precedence; otherwise the date goes to
            // yiInquiryView, which must then be set.
            if(roleDetailView != null)
            {
                roleDetailView.ModifyAge(birthday);
            } else
            {
                yiInquiryView.ModifyAge(birthday);
            }
            
        }
        else if(pickType == PickType.CITY)
        {
            string city = string.Empty;
            for (int i = 0; i < pickGroup.pickerDc.Count; i++)
            {
                city += ((i == 0) ? string.Empty : "-") + pickGroup.pickerDc[i].pickerData[pickGroup.pickerDc[i].selectPos];
            }
            if(roleDetailView != null)
            {
                roleDetailView.ModifyCity(city);
            } else
            {

            }
        }
        one_select = 0;
        two_select = 0;
        three_select = 0;
        gameObject.SetActive(false);
    }

    public void ClickCancelBtn()
    {
        one_select = 0;
        two_select = 0;
        three_select = 0;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 数据发生变化 刷新数据
    /// </summary>
    public void ValueChanged()
    {
        // Each call handles only the first changed column it finds, checking province before city.
        // A new province resets city and area to 0 before the areas are read, so the old city
        // index is never looked up in the new province's list.
        if (pickType == PickType.CITY)
        {
            if (one_select != pickGroup.pickerDc[0].selectPos)
            {
                two_select = 0;
                three_select = 0;
                pickGroup.pickerDc[1].selectPos = 0;
                pickGroup.pickerDc[2].selectPos = 0;
                CityEntity.CityInfo ci = AllCityList[pickGroup.pickerDc[0].selectPos];
                string[] cityArray = ci.GetCityArray();
                string[] areaArray = ci.city[pickGroup.pickerDc[1].selectPos].area.ToArray();
                //刷新市
                pickGroup.RefreshItems(1, cityArray, 0);
                //刷新区
                pickGroup.RefreshItems(2, areaArray, 0);
                one_select = pickGroup.pickerDc[0].selectPos;
            }
            else if (two_select != pickGroup.pickerDc[1].selectPos)
            {
                three_select = 0;
                pickGroup.pickerDc[2].selectPos = 0;
                CityEntity.CityInfo ci = AllCityList[pickGroup.pickerDc[0].selectPos];
                string[] areaArray = ci.city[pickGroup.pickerDc[1].selectPos].area.ToArray();
                pickGroup.RefreshItems(2, areaArray, 0);
                two_select = pickGroup.pickerDc[1].selectPos;
            }
        }else if(pickType == PickType.AGE)
        {
            // Only a change of month matters here; changing the year leaves the day column as it
            // is. The day column is refilled and reset to its first entry, so moving to month 4
            // swaps in the 30-entry list.
            if (two_select != pickGroup.pickerDc[1].selectPos)
            {
                three_select = 0;
                pickGroup.pickerDc[2].selectPos = 0;
                string[] days = null;
                int month = pickGroup.pickerDc[1].selectPos+1;
                if (month == 2)
                {
                    days = day_29;
                }
                else if (month == 4 || month == 6 || month == 9 || month == 11)
                {
                    days = day_30;
                }
                else
                {
                    days = day_31;
                }
                pickGroup.RefreshItems(2, days, 0);
                two_select = pickGroup.pickerDc[1].selectPos;
            }
        }
    }
}
