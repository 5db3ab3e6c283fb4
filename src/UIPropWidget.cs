using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One organ region over the face picture: the outline through its points, placed on the face
/// image, filled with the organ's mask. It stays hidden until the analysis shows it, and its mask
/// pulses while it shines.
/// </summary>
public class UIPropWidget : MonoBehaviour
{
    public Image area;
    /// <summary>
    /// The outline's corners in the face image's space: its centre is 0, y grows upward.
    /// </summary>
    public List<Vector2> corners = new List<Vector2>();
    private OrganType type;
    private float alpha;
    private bool shining;

    public void SetType(OrganType type)
    {
        this.type = type;
    }

    /// <summary>
    /// points are picture pixels (y downward); zoom_scale turns them into the face image's units
    /// and zoom is the image's width. showPoints marks each corner with a copy of temp_points;
    /// fill gives the region the organ's mask.
    /// </summary>
    public void InitData(List<Point> points, float zoom_scale, GameObject temp_points, bool showPoints, bool fill, float zoom)
    {
        foreach (Point p in points)
        {
            Vector2 corner = new Vector2(p.x * zoom_scale - zoom / 2, zoom / 2 - p.y * zoom_scale);
            corners.Add(corner);
            if (showPoints)
            {
                GameObject mark = Instantiate(temp_points, transform);
                mark.transform.localPosition = new Vector3(corner.x, corner.y, 0);
                mark.SetActive(true);
            }
        }
        alpha = fill ? FaceDetectConfig.GetPanelAlpha(type) : 0;
        area.color = new Color(1, 1, 1, alpha);
        gameObject.SetActive(false);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void Shine()
    {
        shining = true;
    }

    public void StopShine()
    {
        shining = false;
        area.color = new Color(1, 1, 1, alpha);
    }

    void Update()
    {
        if (shining)
        {
            area.color = new Color(1, 1, 1, alpha * Mathf.Abs(Mathf.Sin(Time.time * 3)));
        }
    }
}
