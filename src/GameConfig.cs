/// <summary>
/// Fixed settings of the app.
/// </summary>
public class GameConfig
{
    /// <summary>
    /// Camera size of the meridian display (phase 99), zoomed in to from the basic pose, so it is
    /// below action 1's camera_size.
    /// </summary>
    public const float CAMERA_SIZE_ZHANSHI = 4f;

    /// <summary>
    /// The app's version, sent as the "ver" header of every request.
    /// </summary>
    public const int VERSION_CODE = 1;
}
