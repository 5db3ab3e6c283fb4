/*
 * Switches one item between selected and default looks by toggling optional image and background
 * objects and recolouring its text. Every object reference is null-checked, so any of them can be
 * left unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectItemScript : MonoBehaviour
{
	public GameObject commonImg;
	public GameObject selectImg;
	public GameObject defaultImg;
	public Text nameText;
	private bool isSelect = false;
	public Color selectColor;
	public Color defaultColor;

	public GameObject selectBg;
	public GameObject defaultBg;

	/// <summary>
	/// Fully transparent black acts as "no colour set": a select or default colour equal to it
	/// leaves the text colour unchanged.
	/// </summary>
	private Color transColor = new Color(0f, 0f, 0f, 0f);

	public void SetText(string value)
	{
		if (nameText != null) {
			nameText.text = value;
		}
	}

	public void SetDefaultColor(Color color)
	{
		defaultColor = color;
		// Applied at once, even while the item is selected.
		nameText.color = defaultColor;
	}

	public void SetSelect(bool temp)
	{
		isSelect = temp;
		if (isSelect) {
			SetObjActive(selectImg, true);
			SetObjActive(defaultImg, false);
			SetObjActive(selectBg, true);
			SetObjActive(defaultBg, false);

			if(nameText != null && selectColor != transColor){
				nameText.color = selectColor;
			}
		} else {
			SetObjActive(selectImg, false);
			SetObjActive(defaultImg, true);
			SetObjActive(selectBg, false);
			SetObjActive(defaultBg, true);

			if(nameText != null && defaultColor != transColor){
				nameText.color = defaultColor;
			}
		}
	}

	private void SetObjActive(GameObject obj, bool select)
	{
		if (obj != null) {
			obj.SetActive(select);
		}
	}

	public void SetDefaultImage(string temp){
		if (defaultImg != null) {
			// The path is looked up under a Resources folder; if it does not load as a Sprite, the
			// image gets null.
			defaultImg.GetComponent<Image>().sprite = Resources.Load(temp,typeof(Sprite)) as Sprite;  
		}
	}

	public void SetCommonImage(string temp){
		if (commonImg != null) {
			commonImg.GetComponent<Image>().sprite = Resources.Load(temp,typeof(Sprite)) as Sprite;  
		}
	}

	public bool IsSelect()
	{
		return isSelect;
	}
}
