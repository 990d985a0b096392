/*
 * Shows IO boards with their state. For the dX method it returns the bare template to callers
 * holding Code37, Code38 and Code39, and an error page to others. Any other method reads the
 * boards under a lock on Client and renders them with the CM key.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    internal class StatusDataHandler : PageHandler
    {
        public StatusDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderStatusData()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            if (Parameters.GetHttpMethod() == Messages.dX())
            {
                // All three rights must be held together; missing any one gives the ew error.
                if (Rights.Contains(EntryKind.Code38) && Rights.Contains(EntryKind.Code39) && Rights.Contains(EntryKind.Code37))
                    return ToBytes(renderer.Render(PageName));
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.ew())));
            }

            System.Data.DataSet ioBoardDataSet;
            lock (Client)
            {
                ioBoardDataSet = Client.GetIoBoardsWithState();
            }
            return ToBytes(renderer.Render(PageName, new DataSetResponse<DataSetDrop>(new DataSetDrop(ioBoardDataSet, Messages.CM()))));
        }
    }
}
