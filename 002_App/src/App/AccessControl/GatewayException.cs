/*
 * Exception type that holds nothing beyond its message.
 */
using System;

namespace App.AccessControl
{
	public class GatewayException : Exception
	{
		public GatewayException(string p_sMessage) : base(p_sMessage) { }
	}
}
