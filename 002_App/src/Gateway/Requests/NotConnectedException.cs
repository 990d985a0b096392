/*
 * A ServerException subtype whose only constructor passes its message on.
 */
namespace Gateway.Requests
{
    public class NotConnectedException : App.AccessControl.ServerException
    {
        public NotConnectedException(string p_sMessage) : base(p_sMessage) { }
    }
}
