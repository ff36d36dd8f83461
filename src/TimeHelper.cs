/*
 * Static tick constants and helpers built on local DateTime.Now. The constants are in
 * 100-nanosecond ticks and can be compared directly with DateTime.Ticks values.
 */
using System;

public class TimeHelper
{
    public static long OneDay = System.TimeSpan.TicksPerDay;
    public static long OneHour = System.TimeSpan.TicksPerHour;
    public static long OneMinute = System.TimeSpan.TicksPerMinute;
    /// <summary>
    /// 600,000,000 / 2 = 300,000,000 ticks, which is 30 seconds.
    /// </summary>
    public static long HalfMinute = (long)OneMinute / 2;
    public static long OneSecond = System.TimeSpan.TicksPerSecond;

    public static long GetCurrentTimeInMilisecond()
    {
        // Milliseconds counted from DateTime.MinValue in local time, not from the Unix epoch.
        return (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond);
    }

    public static long MinutesToTicks(int minutes)
    {
        // The int is widened to long before multiplying, so large minute counts do not overflow
        // int.
        return minutes * TimeSpan.TicksPerMinute;
    }

    /// <summary>
    /// Get time differetn from now and input time
    /// </summary>
    /// <param name="time">time from</param>
    /// <returns>difftime</returns>
    public static long GetDiffTimeFromNowInMilisecond(long time)
    {
        // The input must use the same millisecond scale as GetCurrentTimeInMilisecond; the sign of
        // the difference is dropped.
        return Math.Abs(GetCurrentTimeInMilisecond() - time);
    }

    /// <summary>
    /// // Get differentce beween now and input time, return in ticks
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static long GetDiffFromNowInTicks(long time)
    {
        long now = DateTime.Now.Ticks;
        return now - time;
    }

    public static string GetTimeStringFormated(TimeSpan time)
    {
        return $"{time.Hours}h : {time.Minutes}m : {time.Seconds}s";
    }

    public static string GetTimeStringFormatNoSpace(DateTime time)
    {
        return $"{time.Day}/{time.Month}/{time.Year}";
    }

    /// <summary>
    /// Returns true when the current month number or the current year is greater than the stored
    /// one. For example, stored month 12 and current month 1 of the next year fails the month test
    /// but passes the year test.
    /// </summary>
    public static bool isNewMonth(long time)
    {
        DateTime now = DateTime.Now;
        DateTime time1 = new DateTime(time);

        if (now.Month > time1.Month)
        {
            return true;
        }

        if (now.Year > time1.Year)
        {
            return true;
        }

        return false;
    }
}
