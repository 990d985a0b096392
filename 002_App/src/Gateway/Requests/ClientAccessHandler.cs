using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using App.AccessControl;

namespace Gateway.Requests
{
    public class ClientAccessHandler : DataSetProviderBase
    {
        private ColumnIndexResolver resolver;

        private bool authorized;

        public ClientAccessHandler(Net2Client client, IDataRepository repository, IEntryLookup lookup, ColumnIndexResolver lp) : base(client, repository, lookup)
        {
            resolver = lp;
        }

        public override System.Data.DataSet GetDataSet()
        {
            authorized = false;
            string text;
            string password;
            string text2;
            int num;
            RequestThrottle throttle;
            List<int> list;
            IEntryLookup authStrategy;
            Assembly executingAssembly;
            FileVersionInfo versionInfo;
            string fileVersion;
            string text3;
            SharedGateway gateway;
            System.Data.DataSet obj;
            bool flag;
            object val2 = null;
            try
            {
                text = Options.GetString(Strings.Messages.ER());
                password = Options.GetString(Strings.Messages.eN());
                text2 = Options.GetContext().Request.RemoteEndPoint.Address.ToString();
                throttle = RequestThrottle.GetInstance();
                if (throttle.IsThrottled(text2))
                {
                    throw new AddressBlockedException(string.Format(Strings.Messages.fi(), text2));
                }
                lock (Store)
                {
                    list = Store.QueryIntColumn(text);
                }
                if (list == null)
                {
                    throw new DataNotFoundException(Strings.Messages.Fb());
                }
                num = -1;
                foreach (int item in list)
                {
                    num = resolver.Execute(item, password);
                    if (-1 != num)
                    {
                        break;
                    }
                }
                if (-1 == num)
                {
                    throttle.RecordAttempt(text2);
                    throw new DataNotFoundException(Strings.Messages.Fb());
                }
                authStrategy = new AccessFilter(num);
                executingAssembly = Assembly.GetExecutingAssembly();
                versionInfo = FileVersionInfo.GetVersionInfo(executingAssembly.Location);
                fileVersion = versionInfo.FileVersion;
                gateway = SharedGateway.GetInstance();
                flag = false;
                try
                {
                    System.Threading.Monitor.Enter(val2 = gateway, ref flag);
                    text3 = gateway.CreateSession(text, authStrategy, text2);
                    ResultBuilder resultBuilder = new ResultBuilder(0, text3, new object[] { fileVersion });
                    obj = resultBuilder.GetDataSet();
                }
                finally
                {
                    if (flag)
                    {
                        System.Threading.Monitor.Exit(val2);
                    }
                }
                new CookieHandler(Options.GetContext()).AddCookie(Strings.Messages.P(), text3);
                authorized = true;
            }
            catch (Exception ex)
            {
                obj = new ResultBuilder(103, ex.Message, new object[0]).GetDataSet();
                authorized = false;
            }
            return obj;
        }

        public bool IsAuthorized()
        {
            return authorized;
        }
    }
}
