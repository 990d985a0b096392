namespace App.AccessControl
{
	public class V : GatewayException
	{
		public V(string p_sMessage) : base(p_sMessage) { }
	}
}
