/// <summary>
/// Integer box given by its top and left position, width and height.
/// </summary>
public class FaceDetectRect
{
    public int width;
    public int top;
    public int left;
    public int height;
}
