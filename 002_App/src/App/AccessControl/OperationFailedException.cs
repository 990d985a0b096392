/*
 * Exception type that passes one message string to Exception.
 */
using System;

namespace App.AccessControl
{
	public class OperationFailedException : Exception
	{
		public OperationFailedException(string p_sMessage) : base(p_sMessage) { }
	}
}
