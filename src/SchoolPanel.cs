/*
 * Builds the school picker: a scrolling list of schools grouped under their first-letter key
 * nameFirstEn, plus a column of letter buttons that scroll the list to their group. The list is
 * fetched from HttpExamManager only on the first Show, with a loading indicator that is hidden on
 * both success and failure. InitSchool groups the results into schoolList, sorts the groups by
 * key, then instantiates a header per group with its schools as children, together with a matching
 * letter button. Clicking a school sends its id to identityView.SchoolSubmit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SchoolPanel : MonoBehaviour
{
    public ExamChooseIdentityView identityView;

    public GameObject letterContent;
    public GameObject letterItemTemp;
    /// <summary>
    /// One SchoolInfo per distinct nameFirstEn, each holding its schools in the order they arrived.
    /// </summary>
    private List<SchoolInfo> schoolList = new List<SchoolInfo>();
    public GameObject schoolContent;
    public GameObject schoolTypeItemTemp;
    public GameObject schoolItemTemp;
    private bool isInit;

    private class SchoolInfo
    {
        public int id;
        public string type;
        /// <summary>
        /// Set to the group object's rect height once its school items are attached.
        /// </summary>
        public float Height;
        public List<ExamEntity.ExamSchool> List = new List<ExamEntity.ExamSchool>();
    }

    /// <summary>
    /// 展示控件
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        Init();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Init()
    {
        if (!isInit)
        {
            RequestExamSchoolList();
            // Set as soon as the request starts, so later Shows do not retry a failed request.
            isInit = true;
        }
    }

    private void RequestExamSchoolList()
    {
        UILoading.Display();
        HttpExamManager.Instance.RequestExamSchoolList((result) =>
        {
            UILoading.Hide();
            // A null result leaves the panel empty.
            if (result != null)
            {
                InitSchool(result);
            }
        }, (errorCode, errorMsg) =>
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });
    }

    private void InitSchool(List<ExamEntity.ExamSchool> examSchoolList)
    {
        for (int i = 0; i < examSchoolList.Count; i++)
        {
            UpdateOrAddSchool(examSchoolList[i]);
        }
        // Groups are ordered by string key with the default comparer; schools within a group keep
        // the server's order.
        schoolList = schoolList.OrderBy(o => o.type).ToList();
        for (int i = 0; i < schoolList.Count; i++)
        {
            GameObject go = GameObject.Instantiate(schoolTypeItemTemp);
            go.SetActive(true);
            go.name = schoolList[i].type;

            for (int j = 0; j < schoolList[i].List.Count; j++)
            {
                GameObject item = GameObject.Instantiate(schoolItemTemp);
                item.SetActive(true);
                item.name = schoolList[i].List[j].id + string.Empty;
                item.transform.SetParent(go.transform);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                UpdateSchoolItem(schoolList[i].List[j], item);
            }
            // The school items are attached before the group is placed under schoolContent and its
            // height is read.
            go.transform.SetParent(schoolContent.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            UpdateSchoolType(schoolList[i], go);
            schoolList[i].Height = go.GetComponent<RectTransform>().rect.height;

            GameObject letterGo = GameObject.Instantiate(letterItemTemp);
            letterGo.SetActive(true);
            letterGo.name = schoolList[i].type;
            letterGo.transform.SetParent(letterContent.transform);
            letterGo.transform.localScale = Vector3.one;
            letterGo.transform.localPosition = Vector3.zero;
            UpdateLetterItem(schoolList[i], letterGo, go);
        }
    }

    private void UpdateOrAddSchool(ExamEntity.ExamSchool school)
    {
        if (schoolList.Count <= 0)
        {
            SchoolInfo info = new SchoolInfo();
            info.type = school.nameFirstEn;
            info.List.Add(school);
            schoolList.Add(info);
        }
        else
        {
            // Groups are found by exact key. A school whose id is already in its group is not
            // added again, so a duplicate in the response shows only once.
            SchoolInfo info = schoolList.Find(o => o.type == school.nameFirstEn);
            if (info != null)
            {
                ExamEntity.ExamSchool examSchool = info.List.Find(o => o.id == school.id);
                if (examSchool != null)
                {
                    info.type = school.nameFirstEn;
                    examSchool.id = school.id;
                }
                else
                {
                    info.List.Add(school);
                }
            }
            else
            {
                SchoolInfo schoolInfo = new SchoolInfo();
                schoolInfo.type = school.nameFirstEn;
                schoolInfo.List.Add(school);
                schoolList.Add(schoolInfo);
            }
        }
    }

    private void UpdateLetterItem(SchoolInfo info, GameObject obj, GameObject Item)
    {
        SelectItemScript selectItem = obj.GetComponent<SelectItemScript>();
        selectItem.SetText(info.type);
        // The handler keeps the group's header object rather than a position, so the jump uses
        // wherever layout has placed the header at click time.
        obj.GetComponent<Button>().onClick.AddListener(() =>
        {
            JumpToPos(info.List, Item);
        });
    }

    //跳到指定位置
    private void JumpToPos(List<ExamEntity.ExamSchool> infoList, GameObject Item)
    {
        float posY = Item.transform.localPosition.y;
        // Only y changes and x is reset to 0; for example, a header at local y -600 gives an
        // anchored y of 560.
        schoolContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Mathf.Abs(posY) - 40);
    }

    private void UpdateSchoolType(SchoolInfo info, GameObject obj)
    {
        SelectItemScript selectItem = obj.GetComponent<SelectItemScript>();
        selectItem.SetText(info.type);
    }

    private void UpdateSchoolItem(ExamEntity.ExamSchool info, GameObject obj)
    {
        SelectItemScript selectItem = obj.GetComponent<SelectItemScript>();
        selectItem.SetText(info.name);
        // Listeners are added once, because InitSchool runs only after the single request.
        obj.GetComponent<Button>().onClick.AddListener(() =>
        {
            identityView.SchoolSubmit(info.id);
        });
    }
    public void OnClickReturnBtn()
    {
        identityView.SchoolReturn();
    }
}
