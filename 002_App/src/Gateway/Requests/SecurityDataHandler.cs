using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class SecurityDataHandler : h
    {
        public SecurityDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderSecurityData()
        {
            E builder = E.A();
            if (!(CI.Contains(EntryKind.Code34) && CI.Contains(EntryKind.Code35)))
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.Eu())));

            System.Data.DataSet dataSetAccessLevels;
            lock (Ch)
            {
                dataSetAccessLevels = Ch.GetAccessLevels();
            }
            return A(builder.A(Cg, new DataSetResponse<DataSetDrop>(new DataSetDrop(dataSetAccessLevels, Messages.CM()))));
        }
    }
}
