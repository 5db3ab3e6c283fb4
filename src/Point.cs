/// <summary>
/// A landmark on the picture, in pixels from its top left corner, as the face service gives it.
/// </summary>
public class Point
{
    public int x;
    public int y;
}
