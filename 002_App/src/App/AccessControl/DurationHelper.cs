namespace App.AccessControl
{
	public static class DurationHelper
	{
		/// <summary>
		/// The session cookie's value for a session token: the token's hash, kept as long as the
		/// session timeout; an empty token clears the cookie.
		/// </summary>
		public static string Format(string token)
		{
			if (token.Length == 0)
			{
				return "; Max-Age=0";
			}
			int timeout = SharedGateway.GetInstance().GetTimeout();
			return JsonHelper.Md5Hex(token) + (timeout > 0 ? "; Max-Age=" + timeout : string.Empty);
		}
	}
}
