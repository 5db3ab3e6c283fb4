/*
 * On opening, the screen hides both pickers and fills its texts from UserManager; the pickers call
 * back into the Modify methods. Each Modify sends one field through UpdateUserInfo, and the local
 * user changes only if the server accepts it. On exit the view destroys itself, so UIManager finds
 * a destroyed object and loads the prefab again on the next push.
 */
using System.Collections.Generic;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The user's profile: name, birthday, city and sex. Its pickers change one field at a time
/// (PickerView: ModifyAge, ModifyCity; SexChoosePanel: ModifySex); each change is saved on the
/// server, then kept in UserManager's user.
/// </summary>
public class RoleDetailView : BaseView
{
    public class RoleDetailContext : BaseContext
    {
        public RoleDetailContext() : base(UIType.RoleDetailView)
        {
        }
    }

    public Text nameText;
    public Text birthdayText;
    public Text cityText;
    public Text sexText;
    public SexChoosePanel sexChoosePanel;
    public PickerView pickerView;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // Both pickers stay hidden until their buttons open them.
        sexChoosePanel.gameObject.SetActive(false);
        pickerView.gameObject.SetActive(false);
        ShowInfo();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        DestroySelf();
    }

    private void ShowInfo()
    {
        UserInfo user = UserManager.Instance.userInfo;
        nameText.text = user.name;
        birthdayText.text = user.birthday;
        cityText.text = user.address;
        // 0 男, 1 女, as SexChoosePanel shows them.
        sexText.text = user.sex == 0 ? "男" : "女";
    }

    public void OnClickSexBtn()
    {
        sexChoosePanel.Show(UserManager.Instance.userInfo.sex);
    }

    public void OnClickBirthdayBtn()
    {
        pickerView.ShowYear(UserManager.Instance.userInfo.birthday, false);
    }

    public void OnClickCityBtn()
    {
        pickerView.ShowCity();
    }

    public void ModifyAge(string birthday)
    {
        // The key is the field name sent to the server, and the closure captures the new value so
        // it is written to UserManager only on success.
        UpdateUserInfo("birthday", birthday, delegate { UserManager.Instance.userInfo.birthday = birthday; });
    }

    public void ModifyCity(string city)
    {
        UpdateUserInfo("address", city, delegate { UserManager.Instance.userInfo.address = city; });
    }

    public void ModifySex(int sex)
    {
        UpdateUserInfo("sex", sex, delegate { UserManager.Instance.userInfo.sex = sex; });
    }

    private void UpdateUserInfo(string key, object value, System.Action saved)
    {
        // The mask is hidden in both the success and the failure callback.
        UILoading.Display();
        Dictionary<string, object> sendInfo = new Dictionary<string, object>();
        // The dictionary holds only the one changed field.
        sendInfo.Add(key, value);
        HttpClientManager.Instance.RequestUpdateUserInfo(sendInfo, delegate (string result)
        {
            UILoading.Hide();
            // saved runs before ShowInfo so the texts redraw with the new value; on failure
            // neither runs, and the screen keeps the old value.
            saved();
            ShowInfo();
        }, delegate (int errorCode, string errorMsg)
        {
            UILoading.Hide();
            UIMsgDialog.Display(UIMsgDialog.Type.Fail, errorMsg);
        });
    }
}
