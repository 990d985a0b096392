using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class PageLookupHandler : h
    {
        public PageLookupHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderPageLookup()
        {
            E builder = E.A();
            if (!CI.Contains(EntryKind.Code33))
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.ET())));

            int iTimezoneID;
            try
            {
                iTimezoneID = CH.GetInt(Messages.ER());
            }
            catch (DataAccessException ex)
            {
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }

            System.Data.DataSet dataSetSlots;
            lock (Ch)
            {
                dataSetSlots = Ch.GetTimezoneSlots(iTimezoneID);
            }
            if (dataSetSlots == null || dataSetSlots.Tables.Count < 2 || dataSetSlots.Tables[0].Rows.Count < 1)
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.ES())));

            string strName = (string)dataSetSlots.Tables[0].Rows[0][Messages.CM()];
            return A(builder.A(Cg, new KeyedDataResponse<DataSetDrop, string>(new DataSetDrop(dataSetSlots, Messages.Es(), 1), strName)));
        }
    }
}
