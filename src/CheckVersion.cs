/// <summary>
/// The version check's result. The scripts read nothing of it: a version that must be replaced
/// comes back as ErrorCodeUtils.CODE_VERSION_ERROR instead.
/// </summary>
public class CheckVersion
{
}
