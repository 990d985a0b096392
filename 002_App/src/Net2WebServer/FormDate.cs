using System;
using System.Globalization;

namespace Net2WebServer
{
    public static class FormDate
    {
        /// <summary>The date and time the given number of minutes from now, as the forms send it.</summary>
        public static string MinutesFromNow(double minutes)
        {
            return DateTime.Now.AddMinutes(minutes).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
