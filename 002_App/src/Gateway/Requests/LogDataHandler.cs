using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class LogDataHandler : h
    {
        public LogDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderLogData()
        {
            E builder = E.A();
            if (CI.Contains(EntryKind.Code33))
            {
                System.Data.DataSet timezoneDataSet;
                lock (Ch)
                {
                    timezoneDataSet = Ch.GetTimezones();
                }
                return A(builder.A(Cg, new DataSetResponse<DataSetDrop>(new DataSetDrop(timezoneDataSet, Messages.CM()))));
            }
            return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.eY())));
        }
    }
}
