/*
 * An Exception subclass adding only a constructor that forwards the message.
 */
using System;

namespace App.AccessControl
{
	public class MaintenanceException : Exception
	{
		public MaintenanceException(string p_sMessage) : base(p_sMessage) { }
	}
}
