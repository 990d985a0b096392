/*
 * Exception type that just forwards a message to Exception.
 */
using System;

namespace App.AccessControl
{
	public class DataAccessException : Exception
	{
		public DataAccessException(string p_sMessage) : base(p_sMessage) { }
	}
}
