/*
 * Base class for types that produce a DataSet from the shared client. LoadDataSet logs the query,
 * refuses it unless the policy holds Code135, runs it under a lock on the client and rejects empty
 * results. Subclasses override GetDataSet; the base version returns null.
 */
using System;
using App.AccessControl;
using log4net;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public abstract class DataSetProviderBase : IDataSetSource
    {
        protected static readonly ILog Log = LogManager.GetLogger(typeof(DataSetProviderBase));

        protected Net2Client Store;
        protected IDataRepository Options;
        protected IEntryLookup Policy;

        public DataSetProviderBase(Net2Client store, IDataRepository options, IEntryLookup policy)
        {
            Store = store;
            Options = options;
            Policy = policy;
        }

        protected System.Data.DataSet LoadDataSet(string query)
        {
            Log.Debug(query);
            System.Data.DataSet result = null;
            // The right is checked before the query runs. A refusal is logged together with the
            // query and raised as AccessDeniedException.
            if (!Policy.Contains(EntryKind.Code135))
            {
                Log.ErrorFormat(Messages.FH(), query);
                throw new AccessDeniedException(Messages.Fh());
            }

            lock (Store)
            {
                result = Store.QueryDb(query);
            }
            // A null result, or one with no tables, throws with the query appended to the message.
            // A result that has tables but no rows passes.
            if (result == null || result.Tables.Count <= 0)
                throw new AddressBlockedException(Messages.Fg() + query);
            return result;
        }

        /// <summary>
        /// Subclasses that do not override this give callers null.
        /// </summary>
        public virtual System.Data.DataSet GetDataSet()
        {
            return null;
        }
    }
}
