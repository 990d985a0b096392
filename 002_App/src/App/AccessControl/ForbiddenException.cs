/*
 * An Exception subclass that only passes its message to the base constructor.
 */
using System;

namespace App.AccessControl
{
	public class ForbiddenException : Exception
	{
		public ForbiddenException(string p_sMessage) : base(p_sMessage) { }
	}
}
