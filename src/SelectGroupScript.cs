/*
 * Keeps one selected item among a list of buttons, switching their highlight and reporting the new
 * index through OnSelectItemCallBack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectGroupScript : MonoBehaviour
{
	public List<SelectItemScript> selectItems;

	public delegate void OnSelectItem(int pos);

	public OnSelectItem OnSelectItemCallBack;

	private int pos = -1;
	public bool canClickAgain;
	
	public void InitGroup()
	{
		for(int i = 0; i < selectItems.Count; i++){
			Button button = selectItems[i].gameObject.GetComponent<Button>();
			SelectItemScript item = button.GetComponent<SelectItemScript>();
			// Copy of the loop index so each listener captures its own button's index.
			int curPos = i;
			button.onClick.AddListener(() => {
				// A repeat click on the selected item is ignored unless canClickAgain is set, in
				// which case the callback fires again.
				if(pos == curPos && !canClickAgain) return;
				if(pos == -1){
					pos = curPos;
					selectItems[pos].SetSelect(true);
				}else{
					selectItems[pos].SetSelect(false);
					pos = curPos;
					selectItems[pos].SetSelect(true);
				}
				OnSelectItemCallBack(pos);
			});
		}
	}

	public void Clear()
	{
		for (int i = 0; i < selectItems.Count; i++)
		{
			selectItems[i].SetSelect(false);
		}
		pos = -1;
	}

	public void SetCurPos(int temp){
		if (pos != -1) selectItems[pos].SetSelect(false);
		pos = temp;
		if (pos != -1) selectItems[pos].SetSelect(true);
	}

	public int GetSelectPosition(){
		return pos;
	}

}
