/*
 * An exception for a failed action that only passes its message to OperationFailedException.
 */
namespace App.AccessControl
{
	public class ActionFailureException : OperationFailedException
	{
		public ActionFailureException(string p_sMessage) : base(p_sMessage) { }
	}
}
