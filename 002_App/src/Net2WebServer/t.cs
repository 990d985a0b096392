using System;
using System.Globalization;

namespace Net2WebServer
{
    public static class t
    {
        /// <summary>The date and time the given number of minutes from now, as the forms send it.</summary>
        public static string A(double minutes)
        {
            return DateTime.Now.AddMinutes(minutes).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
