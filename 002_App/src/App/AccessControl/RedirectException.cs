/*
 * An exception whose message text GetUrl hands back unchanged as a URL.
 */
using System;

namespace App.AccessControl
{
	public class RedirectException : Exception
	{
		public string GetUrl()
		{
			return base.Message;
		}

		public RedirectException(string p_sMessage) : base(p_sMessage) { }
	}
}
