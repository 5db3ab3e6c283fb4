/*
 * Shows a result panel for a TgdzSubmitResult that scales in: up to four baZiList entries with
 * suffixes, the shengxiao line, one item per score that carries an exception, a text block, and
 * five element sprites chosen by wuxing. SetContent runs before the text is set because it
 * decides, through isContentAll, whether jkfx is shown in full or cut to 40 characters.
 * ClickUnLockBtn sends a report-start request at most once per ShowResult and then opens the pay
 * page. Update blinks the unlock light.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class YiDetectResultView : MonoBehaviour
{
	public Image roleImg;

	public Text shuxiang;

	public Image snop1;

	public Image snop2;

	public Image snop3;

	public Image snop4;

	public Image snop5;

	public Text year;

	public Text month;

	public Text day;

	public Text hour;

	public Text content;

	public YiInquiryView yiInquiryView;

	private TgdzSubmitResult info;

	public GameObject itemObj;

	public GameObject itemParent;

	public GameObject unLockLightImg;

	private float time;

	private string huoImg = "img/yi/luopan_shuhuo";

	private string huoImg1 = "img/yi/luopan_shuhuo1";

	private string jinImg = "img/yi/luopan_shujin";

	private string jinImg1 = "img/yi/luopan_shujin1";

	private string muImg = "img/yi/luopan_shumu";

	private string muImg1 = "img/yi/luopan_shumu1";

	private string shuiImg = "img/yi/luopan_shushui";

	private string shuiImg1 = "img/yi/luopan_shushui1";

	private string tuImg = "img/yi/luopan_shutu";

	private string tuImg1 = "img/yi/luopan_shutu1";

	/// <summary>
	/// -1 means no report-start request is pending; ShowResult sets it to the result id and
	/// ClickUnLockBtn sets it back after sending.
	/// </summary>
	private int resultId = -1;

	private bool isContentAll = true;

	public void ShowResult(TgdzSubmitResult result)
	{
		info = result;
		resultId = result.id;
		// Starts from zero scale so the DOScale tween grows the panel to full size over one
		// second.
		base.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
		base.gameObject.SetActive(value: true);
		base.gameObject.transform.DOScale(1f, 1f);
		LoadLocalHeadPic();
		// Each date field is filled only if baZiList has that entry; a field without one keeps
		// whatever text it had before.
		if (result.baZiList.Count > 0)
		{
			year.text = result.baZiList[0] + "年";
		}
		if (result.baZiList.Count > 1)
		{
			month.text = result.baZiList[1] + "月";
		}
		if (result.baZiList.Count > 2)
		{
			day.text = result.baZiList[2] + "日";
		}
		if (result.baZiList.Count > 3)
		{
			hour.text = result.baZiList[3] + "时";
		}
		shuxiang.text = "属相: " + result.shengxiao;
		// Reset before SetContent so that only this result's scores decide whether the text is
		// truncated.
		isContentAll = true;
		if (result.baZiScore != null)
		{
			SetContent(result.baZiScore);
		}
		if (isContentAll)
		{
			content.text = result.jkfx;
		}
		else if (result.jkfx.Length > 40)
		{
			// For example, a 55-character jkfx becomes its first 40 characters plus "..." when any
			// score has an exception; a text of 40 characters or fewer is shown unchanged.
			content.text = result.jkfx.Substring(0, 40) + "...";
		}
		else
		{
			content.text = result.jkfx;
		}
		SetSnop(result.wxRg);
	}

	/// <summary>
	/// Clones itemObj under itemParent for each score whose exception text is non-empty and hands
	/// that score to its OrganDesItemScript. The clone name uses the index in the full list, so
	/// flagged scores 0 and 3 give item0 and item3. Any such score clears isContentAll.
	/// </summary>
	public void SetContent(List<BaZiScore> scoreList)
	{
		for (int i = 0; i < scoreList.Count; i++)
		{
			if (!string.IsNullOrEmpty(scoreList[i].exception))
			{
				isContentAll = false;
				GameObject item = Object.Instantiate(itemObj);
				item.transform.SetParent(itemParent.transform);
				item.transform.localScale = Vector3.one;
				item.SetActive(value: true);
				item.name = "item" + i;
				item.GetComponent<OrganDesItemScript>().SetData(scoreList[i]);
			}
		}
	}

	/// <summary>
	/// The analytics call is guarded by resultId and then disarmed, so repeated clicks send it once
	/// per ShowResult, while the pay web view opens on every click using info.id.
	/// </summary>
	public void ClickUnLockBtn()
	{
		if (resultId != -1)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("link", 26);
			dictionary.Add("type", 6);
			dictionary.Add("reportId", resultId);
			HttpAnalysisManager.Instance.RequestReportStart(dictionary);
			resultId = -1;
		}
		string url = PathUtils.GetYiReportPayPath(info.id);
		NativeScript.ShowWebView(url);
	}

	public void LoadLocalHeadPic()
	{
		string path = Application.persistentDataPath + "/HeadPic.jpg";
		AsyncImageDownload.Instance.LoadLocalImage("PIC_INQUIRY_TAG", "HeadPic.jpg", path, roleImg, null, null);
	}

	/// <summary>
	/// The sprite for the element matching wuxing goes to snop5 in its plain form. The other four
	/// fill snop1 to snop4 from their variants ending in 1, in the order mu, shui, huo, jin, tu,
	/// skipping the matched one. A string that matches none of the five leaves all sprites
	/// unchanged.
	/// </summary>
	private void SetSnop(string wuxing)
	{
		if (wuxing.Equals("金"))
		{
			snop5.sprite = (Resources.Load(jinImg, typeof(Sprite)) as Sprite);
			snop1.sprite = (Resources.Load(muImg1, typeof(Sprite)) as Sprite);
			snop2.sprite = (Resources.Load(shuiImg1, typeof(Sprite)) as Sprite);
			snop3.sprite = (Resources.Load(huoImg1, typeof(Sprite)) as Sprite);
			snop4.sprite = (Resources.Load(tuImg1, typeof(Sprite)) as Sprite);
		}
		else if (wuxing.Equals("火"))
		{
			snop5.sprite = (Resources.Load(huoImg, typeof(Sprite)) as Sprite);
			snop1.sprite = (Resources.Load(muImg1, typeof(Sprite)) as Sprite);
			snop2.sprite = (Resources.Load(shuiImg1, typeof(Sprite)) as Sprite);
			snop3.sprite = (Resources.Load(jinImg1, typeof(Sprite)) as Sprite);
			snop4.sprite = (Resources.Load(tuImg1, typeof(Sprite)) as Sprite);
		}
		else if (wuxing.Equals("水"))
		{
			snop5.sprite = (Resources.Load(shuiImg, typeof(Sprite)) as Sprite);
			snop1.sprite = (Resources.Load(muImg1, typeof(Sprite)) as Sprite);
			snop2.sprite = (Resources.Load(huoImg1, typeof(Sprite)) as Sprite);
			snop3.sprite = (Resources.Load(jinImg1, typeof(Sprite)) as Sprite);
			snop4.sprite = (Resources.Load(tuImg1, typeof(Sprite)) as Sprite);
		}
		else if (wuxing.Equals("土"))
		{
			snop5.sprite = (Resources.Load(tuImg, typeof(Sprite)) as Sprite);
			snop1.sprite = (Resources.Load(muImg1, typeof(Sprite)) as Sprite);
			snop2.sprite = (Resources.Load(shuiImg1, typeof(Sprite)) as Sprite);
			snop3.sprite = (Resources.Load(huoImg1, typeof(Sprite)) as Sprite);
			snop4.sprite = (Resources.Load(jinImg1, typeof(Sprite)) as Sprite);
		}
		else if (wuxing.Equals("木"))
		{
			snop5.sprite = (Resources.Load(muImg, typeof(Sprite)) as Sprite);
			snop1.sprite = (Resources.Load(shuiImg1, typeof(Sprite)) as Sprite);
			snop2.sprite = (Resources.Load(huoImg1, typeof(Sprite)) as Sprite);
			snop3.sprite = (Resources.Load(jinImg1, typeof(Sprite)) as Sprite);
			snop4.sprite = (Resources.Load(tuImg1, typeof(Sprite)) as Sprite);
		}
	}

	public void Update()
	{
		// Doubling deltaTime makes time pass 1 after about half a second, so the unlock light
		// toggles roughly twice per second.
		time += Time.deltaTime * 2f;
		if (time > 1f)
		{
			if (unLockLightImg.activeSelf)
			{
				unLockLightImg.SetActive(value: false);
			}
			else
			{
				unLockLightImg.SetActive(value: true);
			}
			time = 0f;
		}
	}
}
