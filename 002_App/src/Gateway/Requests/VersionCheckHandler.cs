using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    internal class VersionCheckHandler : h
    {
        public VersionCheckHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderVersionCheck()
        {
            if (CH.a() == Messages.dX())
            {
                E builder = E.A();
                return A(builder.e(Cg));
            }
            throw new AccessDeniedException2(Messages.dg());
        }
    }
}
