/*
 * Exception type whose constructor only supplies the message.
 */
using System;

namespace App.AccessControl
{
	public class PortNotAuthorisedException : Exception
	{
		public PortNotAuthorisedException(string p_sMessage) : base(p_sMessage) { }
	}
}
