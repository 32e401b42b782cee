/*
 * Static helpers that format a number of seconds as hh:mm:ss, convert a DateTime to milliseconds
 * since the Unix epoch, and locate a Data folder beside the startup directory.
 */
using System;
using System.Windows.Forms;

namespace Syrovio.Phone.Utils
{
    public class Util
    {
        // 格式化时间长度，给时间长度前面补0
        public static string FormatTimeSpan(int timeSpan)
        {
            String s = "";

            // For example, 3725 gives h = 1, leaving 125, then m = 2 and s2 = 5, which formats as
            // "01:02:05". Hours do not wrap at 24, and values of 100 or more print all their
            // digits.
            int h = timeSpan / 3600;
            timeSpan -= h * 3600;
            int m = timeSpan / 60;
            int s2 = timeSpan - m * 60;

            if (h >= 10)
            {
                s += h;
            }
            else
            {
                s += "0" + h;
            }

            s += ":";

            if (m >= 10)
            {
                s += m;
            }
            else
            {
                s += ("0" + m);
            }

            s += ":";

            if (s2 >= 10)
            {
                s += s2;
            }
            else
            {
                s += ("0" + s2);
            }

            return s;
        }

        public static long ConvertToUnixEpoch(DateTime dateTime)
        {
            // The epoch is converted to local time before subtracting, so dateTime is expected in
            // local time. Convert.ToInt64 rounds any fractional milliseconds.
            TimeSpan ts = dateTime - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return Convert.ToInt64(ts.TotalMilliseconds);
        }

        public static string GetDataDirectory()
        {
            string path = Application.StartupPath;

            // Takes the parent of the startup folder and appends "Data". For example, a startup
            // path ending in App\bin gives App\Data.
            return path.Substring(0, path.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) + System.IO.Path.DirectorySeparatorChar + "Data";
        }

    }
}
