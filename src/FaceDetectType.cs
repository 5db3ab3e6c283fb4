/// <summary>
/// Whose photo a photo panel takes; it picks the tag of the upload.
/// </summary>
public enum FaceDetectType
{
    CHILD,
    ADULT,
    YI
}
