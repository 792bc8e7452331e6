/*
 * Gives seconds since the Unix epoch, either for now or for a given DateTime, as a whole number in
 * a string or as a fractional double.
 */
using System;

public class DateTimeUtilities
{
    public static string get_epoch_utc_timestamp()
    {
        // DateTime subtraction ignores Kind, so an epoch of unspecified kind still lines up with
        // UtcNow.
        var epoch_timespan = DateTime.UtcNow - new DateTime(1970, 1, 1);
        // The cast truncates toward zero and drops the fraction of a second.
        int now = (int) epoch_timespan.TotalSeconds;
        return Convert.ToString(now);
    }

    public static double get_epoch_utc_timestamp_double()
    {
        var epoch_timespan = DateTime.UtcNow - new DateTime(1970, 1, 1);
        double now = epoch_timespan.TotalSeconds;
        return now;
    }

    public static double get_timestamp_from_epoch_double(DateTime date)
    {
        // ToUniversalTime treats a Local or Unspecified date as local time and shifts it to UTC,
        // while a Utc date is left unchanged.
        return (date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
    }
}
