using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class ScheduleDataHandler : h
    {
        public ScheduleDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderScheduleData()
        {
            E builder = E.A();
            if (CI.Contains(EntryKind.Code53))
            {
                System.Data.DataSet departmentDataSet;
                lock (Ch)
                {
                    departmentDataSet = Ch.GetDepartments();
                }
                return A(builder.A(Cg, new DataSetResponse<DataSetDrop>(new DataSetDrop(departmentDataSet, Messages.CM()))));
            }
            return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.eW())));
        }
    }
}
