/*
 * The mask is made from the View/UILoading prefab under the top canvas on its first Show, and it
 * is then reused by switching it on and off.
 */
using UnityEngine;

/// <summary>
/// The loading mask shown over every screen while a request runs.
/// </summary>
public class UILoading : MonoBehaviour
{
    private static UILoading _instance;

    private static UILoading Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = Instantiate(Resources.Load("View/UILoading") as GameObject, TopCanvasScript.GetCanvas().transform, false);
                go.name = "UILoading";
                _instance = go.GetComponent<UILoading>();
            }
            return _instance;
        }
    }

    public static void Show()
    {
        Instance.gameObject.SetActive(true);
    }

    public static void Display()
    {
        Show();
    }

    public static void Hide()
    {
        // This reads _instance instead of Instance, so Hide never creates the mask and does
        // nothing before the first Show.
        if (_instance != null)
        {
            _instance.gameObject.SetActive(false);
        }
    }
}
