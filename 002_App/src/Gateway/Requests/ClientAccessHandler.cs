/*
 * Authenticates an operator and opens a session for the requesting client. It reads an operator
 * name and password from the request options and rejects throttled client addresses. It looks up
 * the candidate ids for that name in the shared store and asks the resolver for an access level.
 * On success it creates a session token in the shared gateway, returns it with the assembly file
 * version, and sets it as a cookie. Any exception becomes a status-103 result, and IsAuthorized
 * reports whether the most recent call succeeded.
 */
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

        /// <summary>
        /// Set to false at the start of every GetDataSet call and to true only as its last
        /// successful step.
        /// </summary>
        private bool authorized;

        public ClientAccessHandler(Net2Client client, IDataRepository repository, IEntryLookup lookup, ColumnIndexResolver columnResolver) : base(client, repository, lookup)
        {
            resolver = columnResolver;
        }

        public override System.Data.DataSet GetDataSet()
        {
            // Reset before anything can throw, so a failure at any step leaves the handler
            // unauthorized.
            authorized = false;
            string operatorName;
            string password;
            string clientAddress;
            int level;
            RequestThrottle throttle;
            List<int> operatorIds;
            IEntryLookup authStrategy;
            string fileVersion;
            string sessionToken;
            SharedGateway gateway;
            System.Data.DataSet result;
            bool flag;
            object val2 = null;
            try
            {
                operatorName = Options.GetString(Strings.Messages.ER());
                password = Options.GetString(Strings.Messages.eN());
                clientAddress = Options.GetContext().Request.RemoteEndPoint.Address.ToString();
                throttle = RequestThrottle.GetInstance();
                // A blocked address fails before any lookup, and the catch below turns it into a
                // status-103 result.
                if (throttle.IsThrottled(clientAddress))
                {
                    throw new AddressBlockedException(string.Format(Strings.Messages.fi(), clientAddress));
                }
                // Store is locked around each use here and in other request handlers, so calls on
                // the shared client do not interleave.
                lock (Store)
                {
                    operatorIds = Store.QueryIntColumn(operatorName);
                }
                // An unknown name and a wrong password throw the same exception type with the same
                // message.
                if (operatorIds == null)
                {
                    throw new DataNotFoundException(Strings.Messages.Fb());
                }
                // -1 means no match, and the loop stops at the first id whose check returns
                // anything else. For example, with ids [4, 9], where Execute(4, pw) gives -1 and
                // Execute(9, pw) gives 2, the level is 2. An empty list leaves -1.
                level = -1;
                foreach (int item in operatorIds)
                {
                    level = resolver.Execute(item, password);
                    if (-1 != level)
                    {
                        break;
                    }
                }
                if (-1 == level)
                {
                    // An attempt is recorded only for this failed-password path, not for a null id
                    // list.
                    throttle.RecordAttempt(clientAddress);
                    throw new DataNotFoundException(Strings.Messages.Fb());
                }
                authStrategy = new AccessFilter(level);
                fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
                gateway = SharedGateway.GetInstance();
                flag = false;
                try
                {
                    // The ref flag makes the finally block release the monitor only if it was
                    // actually taken.
                    System.Threading.Monitor.Enter(val2 = gateway, ref flag);
                    sessionToken = gateway.CreateSession(operatorName, authStrategy, clientAddress);
                    // Status 0, the session token as the message, and the file version as the
                    // single extra value.
                    result = new ResultBuilder(0, sessionToken, new object[] { fileVersion }).GetDataSet();
                }
                finally
                {
                    if (flag)
                    {
                        System.Threading.Monitor.Exit(val2);
                    }
                }
                // This runs after the gateway lock is released. If it throws, the session already
                // exists, but the catch replaces the result with status 103.
                new CookieHandler(Options.GetContext()).AddCookie(Strings.Messages.P(), sessionToken);
                authorized = true;
            }
            catch (Exception ex)
            {
                // Any exception, including throttling and lookup failures, is reported with the
                // exception's message instead of being rethrown.
                result = new ResultBuilder(103, ex.Message, new object[0]).GetDataSet();
                authorized = false;
            }
            return result;
        }

        public bool IsAuthorized()
        {
            return authorized;
        }
    }
}
