/*
 * Builds a synchronized data set for the caller's session, but only when its lookup contains
 * Code31. A request parameter decides whether a full build is requested. The build runs under the
 * DataSyncManager singleton's monitor, and callers without Code31 get an AccessDeniedException.
 */
using System;
using App.AccessControl;

namespace Gateway.Requests
{
    public class DataSetLoader : IDataSetSource
    {
        private IDataRepository repository;

        private IEntryLookup lookup;

        public DataSetLoader(IDataRepository parameters, IEntryLookup authStrategy)
        {
            repository = parameters;
            lookup = authStrategy;
        }

        public System.Data.DataSet GetDataSet()
        {
            string text;
            bool full;
            DataSyncManager manager;
            System.Data.DataSet dataSet;
            object val = null;
            if (lookup.Contains(EntryKind.Code31))
            {
                text = repository.GetParameterOrDefault(Strings.Messages.ER(), Strings.Messages.FI());
                // This is an ordinal, case-sensitive comparison. A missing parameter is compared
                // as the FI() default.
                full = Strings.Messages.Fi().Equals(text);
                manager = DataSyncManager.GetInstance();
                bool flag = false;
                try
                {
                    // The singleton is locked during the build, so concurrent requests build one
                    // at a time, each with its own session token.
                    System.Threading.Monitor.Enter(val = manager, ref flag);
                    dataSet = manager.BuildDataSet(repository.GetSessionToken(), full);
                }
                finally
                {
                    if (flag)
                    {
                        System.Threading.Monitor.Exit(val);
                    }
                }
                return dataSet;
            }
            // The denial is thrown rather than turned into a result here, so the caller must
            // handle it.
            throw new AccessDeniedException(Strings.Messages.FJ());
        }
    }
}
