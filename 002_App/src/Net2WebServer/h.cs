using System.Text;
using App.AccessControl;

namespace Net2WebServer
{
    /// <summary>
    /// The base of the page handlers: the page's template name, the server, the request's
    /// parameters and the user's rights.
    /// </summary>
    public abstract class h
    {
        protected string Cg;
        protected Net2Client Ch;
        protected IDataRepository CH;
        protected IEntryLookup CI;

        protected h(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
        {
            Cg = sDirectory;
            Ch = net2Client;
            CH = repository;
            CI = lookup;
        }

        /// <summary>The rendered page as UTF-8 bytes.</summary>
        protected byte[] A(string page)
        {
            return Encoding.UTF8.GetBytes(page);
        }
    }
}
