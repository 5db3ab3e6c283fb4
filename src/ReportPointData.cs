/// <summary>
/// Pairs one point with its pointType category, which runs from 1 to 4.
/// </summary>
public class ReportPointData
{
    public int pointType; //pointType 感知穴:1大椎  2督脉 3膀胱经 4心包经
    public PointData pointData;
}
