/*
 * Writes a cookie header onto the response of the HttpListener context given at construction and
 * reads request cookies back by name. AddCookie passes the value through DurationHelper.Format
 * before AddHeader builds the header text from the Strings.Messages format and name.
 */
namespace App.AccessControl
{
    public class CookieHandler
    {
        public const string SessionName = "sethro";
        private System.Net.HttpListenerContext context;
        public CookieHandler(System.Net.HttpListenerContext context)
        {
            this.context = context;
        }

        public void AddHeader(string name, string value)
        {
            context.Response.Headers.Add(Strings.Messages.CookieHeader(), string.Format(Strings.Messages.CookieFormat(), Strings.Messages.CookieName(), value));
        }

        public void AddCookie(string name, string value)
        {
            this.AddHeader(name, DurationHelper.Format(value));
        }

        /// <summary>
        /// Scans the request cookies in order and returns the value of the first one whose name
        /// matches with case-sensitive ==, or null when none matches or the collection is empty.
        /// </summary>
        public string GetCookie(string name)
        {
            foreach (System.Net.Cookie cookie in context.Request.Cookies)
            {
                if (cookie.Name == name)
                {
                    return cookie.Value;
                }
            }

            return null;
        }
    }
}
