/*
 * Exception type with a single message-only constructor over Exception.
 */
using System;

namespace App.AccessControl
{
	public class DataNotFoundException : Exception
	{
		public DataNotFoundException(string p_sMessage) : base(p_sMessage) { }
	}
}
