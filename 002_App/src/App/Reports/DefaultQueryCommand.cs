/*
 * Returns the data set that LoadDataSet produces for the first request option; unlike the other
 * handlers, it makes no rights check.
 */
using System.Text;
using System.Data;
using App.AccessControl;
using Gateway.Requests;

namespace App.Reports
{
    public class DefaultQueryCommand : DataSetProviderBase
    {
        public DefaultQueryCommand(Net2Client client, IDataRepository repository, IEntryLookup lookup)
            : base(client, repository, lookup)

        {
        }

        public override DataSet GetDataSet()
        {
            return LoadDataSet(Options.GetString(Strings.Messages.Key1()));
        }
    }
}
