namespace Gateway.Requests
{
    public class aL : App.AccessControl.V
    {
        public aL(string p_sMessage) : base(p_sMessage) { }
    }
}
