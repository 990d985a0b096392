/*
 * Shows the slots of one timezone, chosen by the ER request value, for callers holding Code33. The
 * slot data set must have at least two tables and a row in its first table. The name is taken from
 * that row, and the data set is rendered with the Es key and the index 1.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class PageLookupHandler : PageHandler
    {
        public PageLookupHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderPageLookup()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            if (!Rights.Contains(EntryKind.Code33))
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.ET())));

            int iTimezoneID;
            try
            {
                iTimezoneID = Parameters.GetInt(Messages.ER());
            }
            catch (DataAccessException ex)
            {
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }

            System.Data.DataSet dataSetSlots;
            lock (Client)
            {
                // The read runs under a lock on Client, like every other client call in these
                // handlers.
                dataSetSlots = Client.GetTimezoneSlots(iTimezoneID);
            }
            // Fewer than two tables, or no row in the first table, gives the ES error before the
            // name is read.
            if (dataSetSlots == null || dataSetSlots.Tables.Count < 2 || dataSetSlots.Tables[0].Rows.Count < 1)
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.ES())));

            // The cast requires the CM column to hold a string; it does not convert, so a DBNull
            // there would throw.
            string strName = (string)dataSetSlots.Tables[0].Rows[0][Messages.CM()];
            return ToBytes(renderer.Render(PageName, new KeyedDataResponse<DataSetDrop, string>(new DataSetDrop(dataSetSlots, Messages.Es(), 1), strName)));
        }
    }
}
