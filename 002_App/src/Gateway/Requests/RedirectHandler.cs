/*
 * For the dX method, renders the Ez template with four fixed message strings. Any other method
 * first runs SessionResetHandler on the request's parameters and then throws RedirectException to
 * dg, so that path never returns normally.
 */
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class RedirectHandler : PageHandler
    {
        public RedirectHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderRedirect()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            if (Parameters.GetHttpMethod() == Messages.dX())
            {
                return ToBytes(renderer.Render(Messages.Ez(), new StringListResponse<string, string, string, string>(Messages.dh(), Messages.dI(), Messages.dh(), Messages.Fa())));
            }
            // The reset runs before the throw, and its returned data set is discarded.
            new SessionResetHandler(Parameters).GetDataSet();
            throw new RedirectException(Messages.dg());
        }
    }
}
