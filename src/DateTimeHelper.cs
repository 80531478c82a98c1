using System;

/// <summary>
/// Timestamps used as unique file names.
/// </summary>
public class DateTimeHelper
{
    /// <summary>
    /// Milliseconds since the Unix epoch.
    /// </summary>
    public static long getTimestamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
