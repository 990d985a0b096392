using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class ExpiryHandler : h
    {
        public ExpiryHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderExpiry()
        {
            E builder = E.A();
            if (!CI.Contains(EntryKind.Code31))
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.ex())));

            if (CH.a() == Messages.dX() && !CH.b().ContainsKey(Messages.eX()))
                return A(builder.e(Cg));

            System.Data.DataSet expiryDataSet = new DataSetLoader(CH, CI).GetDataSet();
            return A(builder.A(Cg, new DataSetExpiryResponse<DataSetDrop, bool, string>(new DataSetDrop(expiryDataSet, Messages.D()), CH.b().ContainsKey(Messages.eX()), t.A(0d))));
        }
    }
}
