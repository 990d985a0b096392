using System;
using System.Data;
using App.AccessControl;

namespace Gateway.Requests
{
    public class SourceUrlStamper : DataSetProviderBase
    {
        private string pathSegment;

        public SourceUrlStamper(Net2Client client, IDataRepository repository, IEntryLookup lookup, string segment) : base(client, repository, lookup)
        {
            pathSegment = segment;
        }

        public override System.Data.DataSet GetDataSet()
        {
            System.Data.DataSet dataSet = LoadDataSet(Strings.Messages.fK());
            string baseUrl = Options.GetContext().Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped);
            int num;
            string text;
            foreach (System.Data.DataTable dataTable in dataSet.Tables)
            {
                num = -1;
                foreach (System.Data.DataColumn item2 in dataTable.Columns)
                {
                    text = item2.ToString().ToLower();
                    if (text == Strings.Messages.fk())
                    {
                        num = dataTable.Columns.IndexOf(item2);
                        break;
                    }
                }
                if (num < 0)
                {
                    continue;
                }
                foreach (System.Data.DataRow row in dataTable.Rows)
                {
                    object[] parts = new object[4]
                    {
                        baseUrl,
                        pathSegment,
                        Strings.Messages.BX(),
                        row.ItemArray[num]
                    };
                    row.SetField<string>(num, string.Concat(parts));
                }
            }
            return dataSet;
        }
    }
}
