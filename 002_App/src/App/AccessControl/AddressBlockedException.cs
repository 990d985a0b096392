/*
 * Exception type whose only member hands its message to Exception.
 */
using System;

namespace App.AccessControl
{
	public class AddressBlockedException : Exception
	{
		public AddressBlockedException(string p_sMessage) : base(p_sMessage) { }
	}
}
