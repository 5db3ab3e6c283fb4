/// <summary>
/// 模型部件: the path of one point object under the man's and under the woman's figure.
/// </summary>
public class ModelBase
{
    public string Full_path;
    public string NV_Full_path;
}
