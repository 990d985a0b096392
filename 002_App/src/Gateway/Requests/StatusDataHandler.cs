using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    internal class StatusDataHandler : h
    {
        public StatusDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderStatusData()
        {
            E builder = E.A();
            if (CH.a() == Messages.dX())
            {
                if (CI.Contains(EntryKind.Code38) && CI.Contains(EntryKind.Code39) && CI.Contains(EntryKind.Code37))
                    return A(builder.e(Cg));
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.ew())));
            }

            System.Data.DataSet ioBoardDataSet;
            lock (Ch)
            {
                ioBoardDataSet = Ch.GetIoBoardsWithState();
            }
            return A(builder.A(Cg, new DataSetResponse<DataSetDrop>(new DataSetDrop(ioBoardDataSet, Messages.CM()))));
        }
    }
}
