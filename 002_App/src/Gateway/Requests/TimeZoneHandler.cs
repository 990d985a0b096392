/*
 * For the dX method, shows the data set from QueryDefaultTable, or the FB error when it is null or
 * its first table is missing or empty. For other methods it resets the session through
 * SessionResetHandler and runs ClientAccessHandler with the injected column resolver. It then ends
 * by throwing: RedirectException to dI when that handler reports authorized, DataNotFoundException
 * otherwise.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class TimeZoneHandler : PageHandler
    {
        /// <summary>
        /// The resolver is given at construction and is only handed on to ClientAccessHandler.
        /// </summary>
        private ColumnIndexResolver columnResolver;

        public TimeZoneHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup, ColumnIndexResolver columnResolver)
            : base(sDirectory, net2Client, repository, lookup)
        {
            this.columnResolver = columnResolver;
        }

        public byte[] RenderTimeZone()
        {
            if (Parameters.GetHttpMethod() == Messages.dX())
            {
                TemplateRenderer renderer = TemplateRenderer.GetInstance();
                System.Data.DataSet defaultDataSet;
                lock (Client)
                {
                    defaultDataSet = Client.QueryDefaultTable();
                }
                if (defaultDataSet == null || defaultDataSet.Tables.Count < 1 || defaultDataSet.Tables[0].Rows.Count < 1)
                {
                    return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.FB())));
                }
                return ToBytes(renderer.Render(PageName, new DataSetResponse<DataSetDrop>(new DataSetDrop(defaultDataSet, Messages.p()))));
            }

            // The reset runs before the access check, so it happens whichever way the check goes.
            new SessionResetHandler(Parameters).GetDataSet();
            ClientAccessHandler clientAccess = new ClientAccessHandler(Client, Parameters, Rights, this.columnResolver);
            // The return value is discarded; IsAuthorized is read only after this call has run.
            clientAccess.GetDataSet();
            if (clientAccess.IsAuthorized())
                throw new RedirectException(Messages.dI());
            throw new DataNotFoundException(Messages.Fb());
        }
    }
}
