using UnityEngine;

/// <summary>
/// The marker effect shown on an acupoint of the figure; it knows which point it marks.
/// </summary>
public class PointClickScript : MonoBehaviour
{
    PointData pointData;

    public void SetPoint(PointData point)
    {
        pointData = point;
    }
}
