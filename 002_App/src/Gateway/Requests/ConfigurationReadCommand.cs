/*
 * Updates one card's record. It reads the card number, count, user id and active flag from the
 * request options, rejects a count of 7 with code 104, and then calls Store.UpdateCard under a
 * lock on Store, returning code 0 or 1011.
 */
using System.Text;
using App.AccessControl;

namespace Gateway.Requests
{
    using System.Data;

    public class ConfigurationReadCommand : DataSetProviderBase
    {
        public ConfigurationReadCommand(Net2Client client, IDataRepository repository, IEntryLookup lookup)
            : base(client, repository, lookup)
        {
            
        }

        public override DataSet GetDataSet()
        {
            // A caller without this right gets an AccessDeniedException instead of a result table.
            if (!Policy.Contains(EntryKind.Code55))
            {
                throw new AccessDeniedException(Strings.Messages.CardsDenied());
            }
            
            string cardNumber = Options.GetString(Strings.Messages.Key1());
            int count = Options.GetInt(Strings.Messages.Key2());
            int userId = Options.GetInt(Strings.Messages.Key3());
            bool isActive = Options.GetBool(Strings.Messages.Key4());

            if (count == 7)
            {
                return new ResultBuilder(104, Strings.Messages.CountNotSupported(), new object[0]).GetDataSet();
            }

            lock (Store)
            {
                if (!Store.UpdateCard(cardNumber, userId, count, isActive))
                {
                    // On failure the table carries the store's last error plus the card number,
                    // user id and count as arguments.
                    return new ResultBuilder(1011, Store.GetLastError(), new object[] { cardNumber, userId, count }).GetDataSet();
                }
            }

            return new ResultBuilder(0).GetDataSet();
        }
    }
}
