using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The massage spot on the child figure: it knows its massage step, and tapping it (OnClickCard)
/// reports that step.
/// </summary>
public class MassageClickScript : MonoBehaviour
{
    MassageDetailItem massage;

    public void SetMassage(MassageDetailItem item)
    {
        massage = item;
    }

    public void OnClickCard(BaseEventData data)
    {
        Debug.Log("massage card: " + massage.Id + " " + massage.ActionName);
    }
}
