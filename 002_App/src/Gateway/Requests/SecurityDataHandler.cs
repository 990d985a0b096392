/*
 * Lists access levels, read under a lock on the shared Client and rendered with the CM key. The
 * caller must hold both Code34 and Code35; otherwise the Eu error page is shown.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class SecurityDataHandler : PageHandler
    {
        public SecurityDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderSecurityData()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            // A missing Code34 or a missing Code35 is each enough to refuse.
            if (!(Rights.Contains(EntryKind.Code34) && Rights.Contains(EntryKind.Code35)))
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.Eu())));

            System.Data.DataSet dataSetAccessLevels;
            lock (Client)
            {
                dataSetAccessLevels = Client.GetAccessLevels();
            }
            return ToBytes(renderer.Render(PageName, new DataSetResponse<DataSetDrop>(new DataSetDrop(dataSetAccessLevels, Messages.CM()))));
        }
    }
}
