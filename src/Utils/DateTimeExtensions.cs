/*
 * Counts whole calendar months between two dates, ignoring the time of day.
 */
using System;

namespace Zalmelin.Security.SecurityHealthCheck.Utils
{
    internal static class DateTimeExtensions
    {
        public static int PassedTimeInMonths(this DateTime currentTime, DateTime pastTime)
        {
            var resultMonths = (currentTime.Year - pastTime.Year) * 12 + currentTime.Month - pastTime.Month;
            // From day 15 to day 10 two months later the sum is 2, and this step makes it 1; a
            // later pastTime gives a negative result.
            if (currentTime.Day < pastTime.Day)
            {
                resultMonths--;
            }
            return resultMonths;
        }
    }
}
