using System;

/// <summary>
/// The server's clock as the app knows it: the offset between the server's time and the local
/// time, measured once by the time check.
/// </summary>
public class ServerTimeManager : UIFramework.Singleton<ServerTimeManager>
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Server time minus local time, in milliseconds; 0 until the time check answered.
    /// </summary>
    private long diffTime;

    public void InitServerTime(DateTime localTime, long serverTime)
    {
        diffTime = serverTime - ToMillis(localTime);
    }

    public long GetDiffTime()
    {
        return diffTime;
    }

    /// <summary>
    /// The server's time now, in milliseconds since 1970.
    /// </summary>
    public long GetNowTime()
    {
        return ToMillis(DateTime.Now) + diffTime;
    }

    /// <summary>
    /// A server time in milliseconds as a local date and time.
    /// </summary>
    public DateTime GetDateTime(long time)
    {
        return Epoch.AddMilliseconds(time).ToLocalTime();
    }

    private static long ToMillis(DateTime time)
    {
        return (long)(time.ToUniversalTime() - Epoch).TotalMilliseconds;
    }
}
