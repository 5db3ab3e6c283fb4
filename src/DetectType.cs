/// <summary>
/// What a photo panel takes: the face (checked for glasses) or the tongue.
/// </summary>
public enum DetectType
{
    GLASS,
    TONGUE
}
