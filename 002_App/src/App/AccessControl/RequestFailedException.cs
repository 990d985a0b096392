/*
 * Exception type whose only data is a message, handed unchanged to the base Exception.
 */
using System;

namespace App.AccessControl
{
	public class RequestFailedException : Exception
	{
		public RequestFailedException(string p_sMessage) : base(p_sMessage) { }
	}
}
