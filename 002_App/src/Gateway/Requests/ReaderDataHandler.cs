using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class ReaderDataHandler : h
    {
        public ReaderDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderReaderData()
        {
            E builder = E.A();
            if (CH.a() == Messages.dX())
            {
                if (CI.Contains(EntryKind.Code36))
                    return A(builder.e(Cg));
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.EV())));
            }

            System.Data.DataSet doorDataSet;
            lock (Ch)
            {
                doorDataSet = Ch.GetAllDoors();
            }
            bool bAllModes = CI.Contains(EntryKind.Code89) && CI.Contains(EntryKind.Code90) && CI.Contains(EntryKind.Code101) && CI.Contains(EntryKind.Code102);
            return A(builder.A(Cg, new DataSetNegatedResponse<DataSetDrop, bool>(new DataSetDrop(doorDataSet, Messages.CM()), !bAllModes)));
        }
    }
}
