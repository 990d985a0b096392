/*
 * For the dX method, renders the page's bare template. Any other method throws RedirectException
 * to dg, the same target RedirectHandler uses, and never returns normally.
 */
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    internal class VersionCheckHandler : PageHandler
    {
        public VersionCheckHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderVersionCheck()
        {
            if (Parameters.GetHttpMethod() == Messages.dX())
            {
                TemplateRenderer renderer = TemplateRenderer.GetInstance();
                return ToBytes(renderer.Render(PageName));
            }
            throw new RedirectException(Messages.dg());
        }
    }
}
