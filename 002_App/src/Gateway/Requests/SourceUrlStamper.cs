/*
 * Loads a data set and rewrites one column in each table as an absolute URL on this server. For
 * each table it finds the first column whose lowercased name equals fk(). It prefixes every row's
 * value in that column with the request's scheme and server, the configured path segment, and
 * BX(). Tables without such a column are returned unchanged.
 */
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
            int imageColumn;
            string columnName;
            foreach (System.Data.DataTable dataTable in dataSet.Tables)
            {
                imageColumn = -1;
                foreach (System.Data.DataColumn column in dataTable.Columns)
                {
                    // Only the column name is lowercased, so the match ignores the column's casing
                    // when fk() itself is lowercase.
                    columnName = column.ToString().ToLower();
                    if (columnName == Strings.Messages.fk())
                    {
                        // Only the first matching column is used, and the break skips any later
                        // matches.
                        imageColumn = dataTable.Columns.IndexOf(column);
                        break;
                    }
                }
                if (imageColumn < 0)
                {
                    continue;
                }
                foreach (System.Data.DataRow row in dataTable.Rows)
                {
                    row.SetField<string>(imageColumn, string.Concat(baseUrl, pathSegment, Strings.Messages.BX(), row.ItemArray[imageColumn]));
                }
            }
            return dataSet;
        }
    }
}
