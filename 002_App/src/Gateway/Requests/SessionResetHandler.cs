/*
 * Logs out the caller by removing its session token from the shared gateway under the gateway's
 * monitor. It then overwrites the session cookie with a fixed value and returns an empty status-0
 * result. No policy check is made here.
 */
using App.AccessControl;

namespace Gateway.Requests
{
    public class SessionResetHandler : IDataSetSource
    {
        private IDataRepository repository;

        public SessionResetHandler(IDataRepository parameters)
        {
            repository = parameters;
        }

        public System.Data.DataSet GetDataSet()
        {
            SharedGateway gateway = SharedGateway.GetInstance();
            object value = null;
            bool flag = false;
            try
            {
                // This is the same lock ClientAccessHandler holds while creating sessions, so
                // creation and removal do not interleave.
                System.Threading.Monitor.Enter(value = gateway, ref flag);
                gateway.RemoveSession(repository.GetSessionToken());
            }
            finally
            {
                if (flag)
                {
                    System.Threading.Monitor.Exit(value);
                }
            }
            // This uses the same cookie name that login writes, replacing the token with the Fj()
            // value.
            new CookieHandler(repository.GetContext()).AddCookie(Strings.Messages.P(), Strings.Messages.Fj());
            return new ResultBuilder(0).GetDataSet();
        }
    }
}
