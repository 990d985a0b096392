/*
 * A RequestFailedException subclass that adds nothing but a message constructor.
 */
namespace App.AccessControl
{
	public class ProcessFailureException : RequestFailedException
	{
		public ProcessFailureException(string p_sMessage) : base(p_sMessage) { }
	}
}
