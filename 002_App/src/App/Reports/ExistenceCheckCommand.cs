/*
 * Silences a set of alarms. After the rights check it reads an id string from the request options,
 * parses it with QueryBuilder.ParseIds, and passes the ids to Store.SilenceAlarms under a lock on
 * Store.
 */
namespace App.Reports
{
    using System.Data;
    using App.AccessControl;
    using Gateway.Requests;

    public class ExistenceCheckCommand : DataSetProviderBase
    {
        public ExistenceCheckCommand(Net2Client client, IDataRepository repository, IEntryLookup lookup)
            : base(client, repository, lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (!Policy.Contains(EntryKind.Code114))
            {
                throw new AccessDeniedException(Strings.Messages.AlarmsDenied());
            }

            var ids = Options.GetParameterOrDefault(Strings.Messages.Key1(), Strings.Messages.GeneralMessage());

            lock (Store)
            {
                if (!Store.SilenceAlarms(QueryBuilder.ParseIds(ids)))
                {
                    // Failure gives code 105 with the store's last error and no arguments; both
                    // results are built while the lock is held.
                    return new ResultBuilder(105, Store.GetLastError(), new object[0]).GetDataSet();
                }

                return new ResultBuilder(0).GetDataSet();
            }
        }
    }
}
