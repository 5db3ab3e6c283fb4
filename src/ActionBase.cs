/// <summary>
/// 动作: the animator state of one phase, the normalized time at which it freezes, and the
/// camera's size and offsets for each figure.
/// </summary>
public class ActionBase
{
    public int id;
    public string animation_name;
    public float stop_time;
    public float camera_size;
    public float camera_xoffset_man;
    public float camera_yoffset;
    public float camera_xoffset_woman;
    public float camera_yoffset_woman;
    public float camera_xoffset_child;
    public float camera_yoffset_child;
}
