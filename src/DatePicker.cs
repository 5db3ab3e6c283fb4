/*
 * Shows one scrolling column of a date picker: five text rows centred on the selected entry of
 * this column's data in myGroup.pickerDc[columNum], and a vertical drag steps that selection by
 * one row per item height. Awake reads the row height from the template, Init spawns the rows once
 * and fills them, each accepted drag step fires _onDateUpdate, and ending the drag snaps the row
 * parent back and notifies the group.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DatePicker : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler {
	[HideInInspector]
	public float _updateLength;
	public GameObject _itemObj;
	public Transform _itemParent;
	private bool isCreateItem;
	[HideInInspector]
	public DatePickerGroup myGroup;
	public event OnDateUpdate _onDateUpdate;
	private Vector3 oldDragPos;
	[HideInInspector]
	public int columNum;
	private int _itemNum = 5;
	
	void Awake () {
		_itemObj.SetActive (false);
		// Row height in local units; a drag must travel at least this far on screen before the
		// selection moves.
		_updateLength = _itemObj.GetComponent<RectTransform> ().sizeDelta.y;
	}

	public void Init() {
		if (!isCreateItem){
			for (int i = 0; i < _itemNum; i++) {
				// With five rows, 5 / 2 is 2, so offsets run from -2 to 2 and offset 0 is the
				// centre row.
				int real_i = - (_itemNum / 2) + i;
				SpawnItem(real_i);
			}
			isCreateItem = true;
		}
		RefreshDateList ();
	}
	
	private GameObject SpawnItem(float real_i){
		GameObject obj = GameObject.Instantiate (_itemObj);
		obj.SetActive (true);
		obj.transform.SetParent (_itemParent);
		obj.transform.localScale = new Vector3 (1, 1, 1);
		obj.transform.localEulerAngles = Vector3.zero;
		// Only the centre row keeps the template's text colour; the others are greyed.
		if (real_i != 0) {
			obj.GetComponent<Text>().color = new Color(172f/255f,172f/255f,172f/255f);
		}
		return obj;
	}

	public void OnBeginDrag(PointerEventData eventData){
		oldDragPos = eventData.position;
	}
	
	public void OnDrag(PointerEventData eventData){
		UpdateSelectDate (eventData);
	}
	
	public void OnEndDrag(PointerEventData eventData){
		_itemParent.localPosition = Vector3.zero;
		myGroup.ValueChanged ();
	}
	
	private void UpdateSelectDate(PointerEventData eventData){
		// At most one step per event; oldDragPos moves only when the step is accepted, so dragging
		// past either end keeps adding distance without moving.
		if (Mathf.Abs (eventData.position.y - oldDragPos.y) >= _updateLength) {
			int dir;
			if (eventData.position.y > oldDragPos.y) {
				dir = 1;
			} else {
				dir = -1;
			}
			int currentPos = myGroup.pickerDc [columNum].selectPos + dir;
			if (IsInSize(currentPos, myGroup.pickerDc [columNum].pickerData)) {
				myGroup.pickerDc [columNum].selectPos = currentPos;
				oldDragPos = eventData.position;
				_onDateUpdate ();
			}
		}
	}
	
	public void RefreshDateList(){
		if (!this.gameObject.activeSelf) {
			return;
		}
		int currentPos = 0;
		for (int i = 0; i < _itemNum; i++) {
			int real_i = - (_itemNum / 2) + i;
			string content = string.Empty;
			currentPos = myGroup.pickerDc [columNum].selectPos + real_i;
			if (IsInSize(currentPos, myGroup.pickerDc [columNum].pickerData)) {
				content = myGroup.pickerDc [columNum].pickerData [currentPos];
			}
			_itemParent.GetChild(i).GetComponent<Text>().text = content;
		}
	}
	
	public bool IsInSize(int currentPos, string[] data){
		if (currentPos < 0) {
			return false;
		}
		if (currentPos < data.Length) {
			return true;
		}
		return false;
	}
}
