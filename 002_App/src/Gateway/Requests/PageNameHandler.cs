using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class PageNameHandler : h
    {
        public PageNameHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderPageName()
        {
            E builder = E.A();
            if (!CI.Contains(EntryKind.Code35))
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.EU())));

            int iAccessLevelID;
            try
            {
                iAccessLevelID = CH.GetInt(Messages.ER());
            }
            catch (DataAccessException ex)
            {
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }

            string strAccessLevelName;
            System.Data.DataSet dataSetDetails;
            lock (Ch)
            {
                strAccessLevelName = Ch.GetAccessLevelName(iAccessLevelID);
                dataSetDetails = Ch.GetAccessLevelDetails(iAccessLevelID);
            }
            return A(builder.A(Cg, new KeyedStringResponse<DataSetDrop, string>(new DataSetDrop(dataSetDetails, Messages.Et()), strAccessLevelName)));
        }
    }
}
