/*
 * Updates one card's record. It reads the card number, card type, user id and active flag from the
 * request options, rejects card type 7 with code 104, and then calls Store.UpdateCard under a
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
            int cardType = Options.GetInt(Strings.Messages.Key2());
            int userId = Options.GetInt(Strings.Messages.Key3());
            bool isActive = Options.GetBool(Strings.Messages.Key4());

            if (cardType == 7)
            {
                return new ResultBuilder(104, Strings.Messages.CountNotSupported(), new object[0]).GetDataSet();
            }

            lock (Store)
            {
                if (!Store.UpdateCard(cardNumber, userId, cardType, isActive))
                {
                    // On failure the table carries the store's last error plus the card number,
                    // user id and card type as arguments.
                    return new ResultBuilder(1011, Store.GetLastError(), new object[] { cardNumber, userId, cardType }).GetDataSet();
                }
            }

            return new ResultBuilder(0).GetDataSet();
        }
    }
}
