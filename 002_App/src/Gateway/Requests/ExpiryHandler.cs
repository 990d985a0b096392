/*
 * Shows a page whose data comes from DataSetLoader, for callers holding Code31. A dX request
 * without the eX key gets the bare template. Otherwise the data set is loaded and rendered along
 * with whether eX was sent and the current time formatted by FormDate.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class ExpiryHandler : PageHandler
    {
        public ExpiryHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderExpiry()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            if (!Rights.Contains(EntryKind.Code31))
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.ex())));

            // Both conditions must hold to skip loading; a dX request that includes eX goes on to
            // load the data.
            if (Parameters.GetHttpMethod() == Messages.dX() && !Parameters.GetAll().ContainsKey(Messages.eX()))
                return ToBytes(renderer.Render(PageName));

            System.Data.DataSet expiryDataSet = new DataSetLoader(Parameters, Rights).GetDataSet();
            // MinutesFromNow(0d) yields the current time, and the boolean tells the page whether
            // eX was in the request.
            return ToBytes(renderer.Render(PageName, new DataSetExpiryResponse<DataSetDrop, bool, string>(new DataSetDrop(expiryDataSet, Messages.D()), Parameters.GetAll().ContainsKey(Messages.eX()), FormDate.MinutesFromNow(0d))));
        }
    }
}
