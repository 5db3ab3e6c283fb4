/*
 * Fills four picker columns with year, month, day and two-hour-period lists, then hands a birthday
 * string and sex choice to yiInquiryView when confirmed. Start builds the fixed month, day and
 * hour lists; Show registers each column's fill method as its initCallBack and resets the sex
 * choice. Every list is padded with two empty entries at each end, so a list index is always the
 * value index plus 2. Changing the month column reloads the day column with 29, 30 or 31 days.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PickerNewView : MonoBehaviour
{
	public YiInquiryView yiInquiryView;

	public PickerListView one_Picker;
	public PickerListView two_Picker;
	public PickerListView three_Picker;
	public PickerListView four_Picker;

	public GameObject maleChoose;
	public GameObject maleNoChoose;
	public GameObject femaleChoose;
	public GameObject femaleNoChoose;
	public Color defaultSexColor;
	public Color chooseSexColor;
	public Text sexMale;
	public Text sexFemale;

	private string[] shicheng = new string[] {"时辰未知","子时23:00-00:59","丑时01:00-02:59","寅时03:00-04:59","卯时05:00-06:59","辰时07:00-08:59","巳时09:00-10:59","午时11:00-12:59","未时13:00-14:59","申时15:00-16:59",
		"酉时17:00-18:59","戌时19:00-20:59","亥时21:00-22:59"};
	private List<string> day_31 = new List<string> ();
	private List<string> day_30 = new List<string> ();
	private List<string> day_29 = new List<string> ();
	private List<string> months = new List<string> ();
	private List<string> hours = new List<string> ();
	private List<string> tempDays = new List<string> ();

	/// <summary>
	/// Value indexes without padding: selectMonth 5 is the sixth month and selectDay 15 is day 16.
	/// </summary>
	private int selectMonth = 5;
	private int selectDay = 15;
	private int selectHour = 5;

	private int sexType = -1;

	public void Start()
	{
		CreateMonths ();
		CreateDays ();
		CreateHours ();
	}

	public void Show()
	{
		gameObject.SetActive (true);
		one_Picker.initCallBack = ShowYear;
		two_Picker.initCallBack = ShowMonth;
		three_Picker.initCallBack = ShowDay;
		four_Picker.initCallBack = ShowHour;
		sexType = -1;
		SwitchSex ();
	}

	public void ShowYear()
	{
		long nowTimeStamp = ServerTimeManager.Instance.GetNowTime ();
		DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		// The server time is in milliseconds; integer division turns it into whole seconds before
		// adding it to the local epoch.
		DateTime dt1 = dt.AddSeconds(nowTimeStamp / 1000);
		// Counts years from 1900 through the current year inclusive.
		int yearCount = dt1.Year - 1900 + 1;
		List<string> years = new List<string>();
		years.Add(string.Empty);
		years.Add(string.Empty);
		for (int i = 0; i < yearCount; i++)
		{
			years.Add((1900 + i) + string.Empty);
		}
		years.Add(string.Empty);
		years.Add(string.Empty);
		one_Picker.SetData (years);
		// Index 85 without padding lands on list entry 87, the year 1985.
		int defaultYear = 85;
		ChangeSelectorPosition (defaultYear, one_Picker); 
	}

	public void ShowMonth()
	{
		two_Picker.SetData (months);
		ChangeSelectorPosition (5, two_Picker); 
	}

	public void ShowDay()
	{
		tempDays.Clear();
		// selectMonth counts from 0, so 1 is the second month, which gets the 29-day list.
		if (selectMonth == 1) {           //2月
			tempDays.AddRange(day_29);
		}else if (selectMonth == 3 || selectMonth == 5 || selectMonth == 8 || selectMonth == 10) { //4月6月9月11月
			tempDays.AddRange(day_30);
		} else {   //1月3月5月7月8月10月12月
			tempDays.AddRange(day_31);
		}
		three_Picker.SetData (tempDays);
		ChangeSelectorPosition (selectDay, three_Picker); 
	}

	public void ShowHour()
	{
		four_Picker.SetData (hours);
		ChangeSelectorPosition (selectHour, four_Picker); 
	}

	private void ChangeSelectorPosition(int changePos, PickerListView picker){
		picker.listView.ChangePos (changePos);
		// Converts a value index to its padded list index, e.g. day index 15 becomes 17.
		picker.pos = 2 + changePos;
	}

	public void OnClickOkBtn()
	{
		if (sexType == -1) {
			UIMsgDialog.Display(UIMsgDialog.Type.Fail, "请选择您的性别");
			return;
		}
		// Year, month and day are the selected texts; the hour part subtracts the two leading
		// blanks, giving the shicheng index of the chosen period.
		string birthday = one_Picker.selectName + "-" + two_Picker.selectName + "-" + three_Picker.selectName + "-" + (four_Picker.selectPos - 2);
		yiInquiryView.ModifyAge (birthday);
		yiInquiryView.sexType = sexType;
		this.gameObject.SetActive (false);
	}

	public void OnValueChanged(int column, int pos)
	{
		if (column == 1) {
			// Only the month column (1) reacts; removing the two leading blanks gives the month
			// index that ShowDay reads.
			selectMonth = pos - 2;
			ShowDay ();
			StartCoroutine(three_Picker.ShowChoice (false));
		}
	}

	private void SwitchSex()
	{
		// sexType 0 highlights male, 1 female and -1 neither; any other value leaves the display
		// unchanged.
		if (sexType == 0) {
			maleChoose.SetActive (true);
			maleNoChoose.SetActive (false);
			femaleChoose.SetActive (false);
			femaleNoChoose.SetActive (true);
			sexMale.color = chooseSexColor;
			sexFemale.color = defaultSexColor;
		} else if(sexType == 1){
			maleChoose.SetActive (false);
			maleNoChoose.SetActive (true);
			femaleChoose.SetActive (true);
			femaleNoChoose.SetActive (false);
			sexMale.color = defaultSexColor;
			sexFemale.color = chooseSexColor;
		}else if(sexType == -1){
			maleChoose.SetActive (false);
			maleNoChoose.SetActive (true);
			femaleChoose.SetActive (false);
			femaleNoChoose.SetActive (true);
			sexMale.color = defaultSexColor;
			sexFemale.color = defaultSexColor;
		}
	}

	public void OnClickSwitchSex(int type)
	{
		sexType = type;
		SwitchSex ();
	}

	private void CreateMonths()
	{
		months.Add(string.Empty);
		months.Add(string.Empty);
		for (int i = 0; i < 12; i++)
		{
			months.Add((i+1) + string.Empty);
		}
		months.Add(string.Empty);
		months.Add(string.Empty);
	}

	private void CreateDays(){
		day_31.Add(string.Empty);
		day_31.Add(string.Empty);
		for (int i = 0; i < 31; i++)
		{
			day_31.Add((i+1) + string.Empty);
		}
		day_31.Add(string.Empty);
		day_31.Add(string.Empty);

		day_30.Add(string.Empty);
		day_30.Add(string.Empty);
		for (int i = 0; i < 30; i++)
		{
			day_30.Add((i+1) + string.Empty);
		}
		day_30.Add(string.Empty);
		day_30.Add(string.Empty);

		day_29.Add(string.Empty);
		day_29.Add(string.Empty);
		for (int i = 0; i < 29; i++)
		{
			day_29.Add((i+1) + string.Empty);
		}
		day_29.Add(string.Empty);
		day_29.Add(string.Empty);
	}

	private void CreateHours()
	{
		hours.Add(string.Empty);
		hours.Add(string.Empty);
		// Periods go in shicheng order, so hour list index 2 holds shicheng[0].
		for (int i = 0; i < shicheng.Length; i++)
		{
			hours.Add(shicheng[i]);
		}
		hours.Add(string.Empty);
		hours.Add(string.Empty);
	}
}
