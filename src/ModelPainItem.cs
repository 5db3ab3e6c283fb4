/// <summary>
/// A pain part to show on the figure: the model parts that show it and the action that turns the
/// figure to it.
/// </summary>
public class ModelPainItem
{
    public string Woman_Painshow;       //疼痛部位：模型子路径列表
    public int Woman_animation_id;      //动作id
}
