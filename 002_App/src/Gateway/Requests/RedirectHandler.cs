using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class RedirectHandler : h
    {
        public RedirectHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderRedirect()
        {
            E builder = E.A();
            if (CH.a() == Messages.dX())
            {
                return A(builder.A(Messages.Ez(), new StringListResponse<string, string, string, string>(Messages.dh(), Messages.dI(), Messages.dh(), Messages.Fa())));
            }
            new SessionResetHandler(CH).GetDataSet();
            throw new AccessDeniedException2(Messages.dg());
        }
    }
}
