/*
 * Shows the users for a filter id taken from the ER request value, for callers holding Code31. The
 * page also gets a flag built from whether the caller holds both Code34 and Code35; the response
 * receives that flag negated.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class CardDataHandler : PageHandler
    {
        public CardDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderCardData()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            if (!Rights.Contains(EntryKind.Code31))
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.ey())));

            int iFilterID;
            try
            {
                // A missing or non-integer value becomes DataAccessException and is rendered as an
                // error page.
                iFilterID = Parameters.GetInt(Messages.ER());
            }
            catch (DataAccessException ex)
            {
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }

            System.Data.DataSet userDataSet;
            lock (Client)
            {
                // The lock on Client keeps this call from overlapping any other code that locks
                // the same instance.
                userDataSet = Client.GetUsersFiltered(iFilterID);
            }
            // Both rights must be held. If either is missing, bEditable is false and the response
            // gets true.
            bool bEditable = Rights.Contains(EntryKind.Code34) && Rights.Contains(EntryKind.Code35);
            return ToBytes(renderer.Render(PageName, new DataSetNegatedResponse<DataSetDrop, bool>(new DataSetDrop(userDataSet), !bEditable)));
        }
    }
}
