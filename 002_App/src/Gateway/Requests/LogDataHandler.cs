/*
 * Lists timezones for callers holding Code33 and shows the eY error page to everyone else. The
 * list is read under a lock on the shared Client and rendered with the CM key.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class LogDataHandler : PageHandler
    {
        public LogDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderLogData()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            // Rights are checked before any client call, so a refused request never reaches the
            // client.
            if (Rights.Contains(EntryKind.Code33))
            {
                System.Data.DataSet timezoneDataSet;
                lock (Client)
                {
                    timezoneDataSet = Client.GetTimezones();
                }
                return ToBytes(renderer.Render(PageName, new DataSetResponse<DataSetDrop>(new DataSetDrop(timezoneDataSet, Messages.CM()))));
            }
            return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.eY())));
        }
    }
}
