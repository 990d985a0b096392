/*
 * Returns the data set that QueryBuilder.Build makes from Policy.GetEntries, with no rights
 * check of its own.
 */
using System.Data;
using App.AccessControl;
using Gateway.Requests;

namespace App.Reports
{
    public class SystemQueryCommand : DataSetProviderBase
    {
        public SystemQueryCommand(Net2Client client, IDataRepository repository, IEntryLookup lookup)
            : base(client, repository, lookup)
        {

        }

        public override DataSet GetDataSet()
        {
            return QueryBuilder.Build(Policy.GetEntries());
        }
    }
}
