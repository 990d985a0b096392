/*
 * Shows all doors. For the dX method it returns the bare template, but only to callers holding
 * Code36. For other methods it loads every door under a lock on Client and renders them with the
 * CM key and a flag.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class ReaderDataHandler : PageHandler
    {
        public ReaderDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderReaderData()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            if (Parameters.GetHttpMethod() == Messages.dX())
            {
                if (Rights.Contains(EntryKind.Code36))
                    return ToBytes(renderer.Render(PageName));
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.EV())));
            }

            System.Data.DataSet doorDataSet;
            lock (Client)
            {
                doorDataSet = Client.GetAllDoors();
            }
            // All four rights must be held for bAllModes; missing any one makes the negated value
            // passed to the page true.
            bool bAllModes = Rights.Contains(EntryKind.Code89) && Rights.Contains(EntryKind.Code90) && Rights.Contains(EntryKind.Code101) && Rights.Contains(EntryKind.Code102);
            return ToBytes(renderer.Render(PageName, new DataSetNegatedResponse<DataSetDrop, bool>(new DataSetDrop(doorDataSet, Messages.CM()), !bAllModes)));
        }
    }
}
