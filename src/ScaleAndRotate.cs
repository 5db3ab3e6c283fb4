using UnityEngine;

/// <summary>
/// The figure's scale and rotate part. SetMeridian lights up a meridian shown on the figure.
/// </summary>
public class ScaleAndRotate : MonoBehaviour
{
    /// <summary>
    /// Turns on the glow (BlinkScript) of the meridian; a meridian already glowing keeps its own.
    /// </summary>
    public void SetMeridian(Transform meridian)
    {
        BlinkScript blink = meridian.GetComponent<BlinkScript>();
        if (blink == null)
        {
            blink = meridian.gameObject.AddComponent<BlinkScript>();
        }
        blink.enabled = true;
    }
}
