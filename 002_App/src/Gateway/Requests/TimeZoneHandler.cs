using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class TimeZoneHandler : h
    {
        private ColumnIndexResolver columnResolver;

        public TimeZoneHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup, ColumnIndexResolver columnResolver)
            : base(sDirectory, net2Client, repository, lookup)
        {
            this.columnResolver = columnResolver;
        }

        public byte[] RenderTimeZone()
        {
            if (CH.a() == Messages.dX())
            {
                E builder = E.A();
                System.Data.DataSet defaultDataSet;
                lock (Ch)
                {
                    defaultDataSet = Ch.QueryDefaultTable();
                }
                if (defaultDataSet == null || defaultDataSet.Tables.Count < 1 || defaultDataSet.Tables[0].Rows.Count < 1)
                {
                    return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.FB())));
                }
                return A(builder.A(Cg, new DataSetResponse<DataSetDrop>(new DataSetDrop(defaultDataSet, Messages.p()))));
            }

            new SessionResetHandler(CH).GetDataSet();
            ClientAccessHandler clientAccess = new ClientAccessHandler(Ch, CH, CI, this.columnResolver);
            clientAccess.GetDataSet();
            if (clientAccess.IsAuthorized())
                throw new AccessDeniedException2(Messages.dI());
            throw new DataNotFoundException(Messages.Fb());
        }
    }
}
