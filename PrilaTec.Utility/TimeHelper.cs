using System;

namespace PrilaTec.Utility
{
    public class TimeHelper
    {
        /// <summary>
        /// Unix time in seconds, as text.
        /// </summary>
        public static string GetTimeStamp(DateTime time)
        {
            TimeSpan span = time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Convert.ToInt64(Math.Floor(span.TotalSeconds)).ToString();
        }
    }
}
