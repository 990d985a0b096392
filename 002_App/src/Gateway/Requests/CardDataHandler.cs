using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class CardDataHandler : h
    {
        public CardDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderCardData()
        {
            E builder = E.A();
            if (!CI.Contains(EntryKind.Code31))
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.ey())));

            int iFilterID;
            try
            {
                iFilterID = CH.GetInt(Messages.ER());
            }
            catch (DataAccessException ex)
            {
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }

            System.Data.DataSet userDataSet;
            lock (Ch)
            {
                userDataSet = Ch.GetUsersFiltered(iFilterID);
            }
            bool bEditable = CI.Contains(EntryKind.Code34) && CI.Contains(EntryKind.Code35);
            return A(builder.A(Cg, new DataSetNegatedResponse<DataSetDrop, bool>(new DataSetDrop(userDataSet), !bEditable)));
        }
    }
}
