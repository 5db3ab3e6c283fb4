/// <summary>
/// Addresses of the app's pages and files on the server.
/// </summary>
public class PathUtils
{
    /// <summary>
    /// The user agreement page.
    /// </summary>
    public static string GetDocRequirement()
    {
        return HttpUtils.IP + "/doc/requirement.html";
    }
}
