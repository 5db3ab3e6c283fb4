/*
 * Shows one shared message dialog: the first Display makes it from the View/UIMsgDialog prefab
 * under the top canvas, and later calls reuse it, only setting its type and text and showing it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message dialog over every screen. The actions set after Display run once, when its OK
/// or cancel button is clicked, and the dialog goes.
/// </summary>
public class UIMsgDialog : MonoBehaviour
{
    public enum Type
    {
        Success,
        Fail,
        Warning
    }

    public delegate void OnClickConfirm();
    public delegate void OnClickClose();

    public static OnClickConfirm OnClickOkAction;
    public static OnClickClose OnClickCancelAction;

    public Text msgText;
    public Button okBtn;
    public Button cancelBtn;
    public Type type;

    private static UIMsgDialog _instance;

    public static void Display(Type type, string msg)
    {
        // Unity's == also gives true for a destroyed dialog, so a new one is then made.
        if (_instance == null)
        {
            GameObject go = Instantiate(Resources.Load("View/UIMsgDialog") as GameObject, TopCanvasScript.GetCanvas().transform, false);
            go.name = "UIMsgDialog";
            _instance = go.GetComponent<UIMsgDialog>();
        }
        _instance.type = type;
        _instance.msgText.text = msg;
        _instance.gameObject.SetActive(true);
    }

    void Awake()
    {
        okBtn.onClick.AddListener(OnClickOk);
        cancelBtn.onClick.AddListener(OnClickCancel);
    }

    private void OnClickOk()
    {
        // Read before Close, which clears both static actions; read after it, the action would
        // always be null.
        OnClickConfirm action = OnClickOkAction;
        Close();
        if (action != null)
        {
            action();
        }
    }

    private void OnClickCancel()
    {
        OnClickClose action = OnClickCancelAction;
        Close();
        if (action != null)
        {
            action();
        }
    }

    private void Close()
    {
        // Actions set for one showing are dropped here, so they never run after a later click.
        OnClickOkAction = null;
        OnClickCancelAction = null;
        gameObject.SetActive(false);
    }
}
