/*
 * A GatewayException subclass adding only a constructor that passes the message on.
 */
namespace App.AccessControl
{
	public class ServerException : GatewayException
	{
		public ServerException(string p_sMessage) : base(p_sMessage) { }
	}
}
