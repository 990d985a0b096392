/*
 * Exception type that only passes its message to the base Exception.
 */
using System;

namespace App.AccessControl
{
	public class AccessDeniedException : Exception
	{
		public AccessDeniedException(string p_sMessage) : base(p_sMessage) { }
	}
}
