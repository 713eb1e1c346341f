using System;
using System.Net;
using DalraRel;

namespace IMSClient
{
    /// <summary>
    /// Conversions between the values of the servers (dates as yyyyMMdd ints, times as HHmm ints,
    /// ids as text) and the values the app works with.
    /// </summary>
    public static class ConvertExtensions
    {
        /// <summary>
        /// The date as the yyyyMMdd int the server expects, e.g. 20160330.
        /// </summary>
        public static int ToDBInt(this DateTime date)
        {
            return date.Year * 10000 + date.Month * 100 + date.Day;
        }

        public static int? ToDBIntN(this DateTime? date)
        {
            return date?.ToDBInt();
        }

        /// <summary>
        /// A yyyyMMdd int as "dd/MM/yy".
        /// </summary>
        public static string ToDateString(this int date)
        {
            return $"{date % 100:00}/{date / 100 % 100:00}/{date / 10000 % 100:00}";
        }

        public static string ToDateString(this int? date)
        {
            return date?.ToDateString();
        }

        /// <summary>
        /// An HHmm int as "HH:mm".
        /// </summary>
        public static string ToTimeString(this int time)
        {
            return $"{time / 100:00}:{time % 100:00}";
        }

        /// <summary>
        /// Like ToInt: 0 when the value is missing or not a whole number.
        /// </summary>
        public static long ToLong(this object val, bool checkNumeric = true)
        {
            return long.TryParse(val.ToStringTrim(), out long result) ? result : 0;
        }

        /// <summary>
        /// "IP[:PORT]" as an endpoint, with defaultPort when no port is given; null when the IP or
        /// the port is not valid.
        /// </summary>
        public static IPEndPoint ToEndPoint(this string address, int defaultPort)
        {
            string[] parts = address.Split(':');
            int port = defaultPort;
            if (parts.Length > 2 || !parts[0].IsValidIP() || (parts.Length == 2 && !int.TryParse(parts[1], out port)))
                return null;
            return new IPEndPoint(IPAddress.Parse(parts[0]), port);
        }
    }
}
