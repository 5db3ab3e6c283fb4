using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The face analysis of the Yi reading: the organ regions of the health inquiry's face analysis
/// (the FaceDetectUtils that the face image carries) shine one organ at a time over the face,
/// each region named beside it as it starts (a horizontal name on a wide region, a vertical one
/// on a tall one); then faceDetectFinish is raised. The view given to InitData runs the steps.
/// </summary>
public class FaceYiDetectUtils
{
    private static FaceYiDetectUtils instance;

    public FaceDetectUtils.FaceDetectFinish faceDetectFinish;

    private MonoBehaviour view;
    private FaceDetectUtils organUtils;
    private Image face;
    private GameObject temp_name_hor;
    private GameObject temp_name_ver;
    private bool drawing;

    public static FaceYiDetectUtils getInstance()
    {
        if (instance == null)
        {
            instance = new FaceYiDetectUtils();
        }
        return instance;
    }

    public void InitData(MonoBehaviour view, FaceDetectData faceDetectData, float zoom_scale, Image face, GameObject temp_points, GameObject temp_name_hor, GameObject temp_name_ver)
    {
        this.view = view;
        this.face = face;
        this.temp_name_hor = temp_name_hor;
        this.temp_name_ver = temp_name_ver;
        organUtils = face.GetComponent<FaceDetectUtils>();
        organUtils.face = face;
        organUtils.temp_points = temp_points;
        organUtils.faceDetectOrgan = NameOrgan;
        organUtils.faceDetectFinish = Finish;
        organUtils.InitData(faceDetectData, zoom_scale, faceDetectData.IsFemale());
    }

    public void DrawOrgan(FaceDetectData faceDetectData)
    {
        organUtils.DrawOrgan(faceDetectData);
        drawing = true;
        view.StartCoroutine(Step());
    }

    private IEnumerator Step()
    {
        while (drawing)
        {
            organUtils.FaceDetectUpdate();
            yield return null;
        }
    }

    private void NameOrgan(OrganType type)
    {
        string prefix = type.ToString().ToLower();
        foreach (UIPropWidget region in face.GetComponentsInChildren<UIPropWidget>())
        {
            if (region.name != prefix && !region.name.StartsWith(prefix + "_"))
            {
                continue;
            }
            float left = float.MaxValue, right = float.MinValue, bottom = float.MaxValue, top = float.MinValue;
            foreach (Vector2 corner in region.corners)
            {
                left = System.Math.Min(left, corner.x);
                right = System.Math.Max(right, corner.x);
                bottom = System.Math.Min(bottom, corner.y);
                top = System.Math.Max(top, corner.y);
            }
            GameObject label = Object.Instantiate(right - left >= top - bottom ? temp_name_hor : temp_name_ver, face.transform);
            label.name = region.name + "_name";
            label.transform.localPosition = new Vector3((left + right) / 2, (bottom + top) / 2, 0);
            label.GetComponent<Text>().text = FaceDetectConfig.GetOrganName(type);
            label.SetActive(true);
        }
    }

    private void Finish()
    {
        drawing = false;
        if (faceDetectFinish != null)
        {
            faceDetectFinish();
        }
    }
}
