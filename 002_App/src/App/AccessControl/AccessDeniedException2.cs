using System;

namespace App.AccessControl
{
	public class AccessDeniedException2 : Exception
	{
		[System.Runtime.CompilerServices.SpecialName]
		public string GetMessageText()
		{
			return base.Message;
		}

		public AccessDeniedException2(string p_sMessage) : base(p_sMessage) { }
	}
}
