/*
 * Per-model settings read by the controller: its animator, camera position and size, light colour
 * and sound name. It also shows or hides the model and restores firstRotation.
 */
using UnityEngine;

/// <summary>
/// 模型info
/// </summary>
public class ModelInfo : MonoBehaviour
{
    public ScaleAndRotate scaleAndRotate;
    public Animator animator;
    public GameObject hair;                         //头发
    public Vector3 localPosition;                   //本地位置
    public GlobalInfo.ModelType modelType;          //模型类型
    public Color modelLightColor;                   //模型光
    public float cameraSize;                        //相机尺寸
    public string soundName;                        //声音名
    public Quaternion firstRotation;

    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void InitModelRotation()
    {
        gameObject.transform.localRotation = firstRotation;
    }
}
