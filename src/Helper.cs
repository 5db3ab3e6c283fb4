/// <summary>
/// Helpers about the figure's action phases (see ModelControllerScript).
/// </summary>
public class Helper
{
    /// <summary>
    /// Whether a phase is an idle one (待机): 88, the idle wait, or 18 to 20, the idle animations.
    /// </summary>
    public static bool isDAIJI(int phase)
    {
        return phase == (int)GSessionPhase.GS_WAIT || (phase >= 18 && phase <= 20);
    }
}
