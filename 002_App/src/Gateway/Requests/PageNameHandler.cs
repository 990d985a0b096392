/*
 * Shows one access level's details and name, chosen by the ER request value, for callers holding
 * Code35. The name and the details come from two client calls made under one lock, and are then
 * rendered with the Et key.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class PageNameHandler : PageHandler
    {
        public PageNameHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderPageName()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            if (!Rights.Contains(EntryKind.Code35))
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.EU())));

            int iAccessLevelID;
            try
            {
                // A missing or non-integer value becomes DataAccessException and is rendered as an
                // error page.
                iAccessLevelID = Parameters.GetInt(Messages.ER());
            }
            catch (DataAccessException ex)
            {
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }

            string strAccessLevelName;
            System.Data.DataSet dataSetDetails;
            lock (Client)
            {
                // One lock covers both reads, which keeps other code that locks Client from
                // running between them.
                strAccessLevelName = Client.GetAccessLevelName(iAccessLevelID);
                dataSetDetails = Client.GetAccessLevelDetails(iAccessLevelID);
            }
            return ToBytes(renderer.Render(PageName, new KeyedStringResponse<DataSetDrop, string>(new DataSetDrop(dataSetDetails, Messages.Et()), strAccessLevelName)));
        }
    }
}
