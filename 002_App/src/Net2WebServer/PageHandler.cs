using System.Text;
using App.AccessControl;

namespace Net2WebServer
{
    /// <summary>
    /// The base of the page handlers: the page's template name, the server, the request's
    /// parameters and the user's rights.
    /// </summary>
    public abstract class PageHandler
    {
        protected string PageName;
        protected Net2Client Client;
        protected IDataRepository Parameters;
        protected IEntryLookup Rights;

        protected PageHandler(string pageName, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
        {
            PageName = pageName;
            Client = net2Client;
            Parameters = repository;
            Rights = lookup;
        }

        /// <summary>The rendered page as UTF-8 bytes.</summary>
        protected byte[] ToBytes(string page)
        {
            return Encoding.UTF8.GetBytes(page);
        }
    }
}
