/*
 * Lists departments for callers holding Code53. They are read under a lock on the shared Client
 * and rendered with the CM key; anyone else gets the eW error page.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class ScheduleDataHandler : PageHandler
    {
        public ScheduleDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderScheduleData()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            // Rights are checked before the client is touched, so a refused request makes no
            // client call.
            if (Rights.Contains(EntryKind.Code53))
            {
                System.Data.DataSet departmentDataSet;
                lock (Client)
                {
                    departmentDataSet = Client.GetDepartments();
                }
                return ToBytes(renderer.Render(PageName, new DataSetResponse<DataSetDrop>(new DataSetDrop(departmentDataSet, Messages.CM()))));
            }
            return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.eW())));
        }
    }
}
