/// <summary>
/// The figure's phases (ModelControllerScript) that screens wait for.
/// </summary>
public enum GSessionPhase
{
    /// <summary>
    /// The idle wait: the figure holds its pose and takes taps.
    /// </summary>
    GS_WAIT = 88
}
