/*
 * Sends a door-control command through the shared client once the policy holds Code101, Code90 and
 * Code102. It reads a door id and an open time from the request options and calls ControlDoor
 * while holding Store's monitor. It returns an empty status-0 result, or throws
 * AccessDeniedException.
 */
using System;
using App.AccessControl;

namespace Gateway.Requests
{
    public class ProtectedDataRequest : DataSetProviderBase
    {
        public int RetryLimit = 12;

        public ProtectedDataRequest(Net2Client client, IDataRepository repository, IEntryLookup lookup) : base(client, repository, lookup)
        {
        }

        public override System.Data.DataSet GetDataSet()
        {
            int doorId;
            byte openTime;
            bool flag;
            Net2Client client = null;
            // All three entry kinds are required, and a missing one throws without touching the
            // store.
            if (Policy.Contains(EntryKind.Code101) && Policy.Contains(EntryKind.Code90) && Policy.Contains(EntryKind.Code102))
            {
                doorId = Options.GetInt(Strings.Messages.ER());
                // The open time is a byte, so it is limited to the range 0–255.
                openTime = Options.GetByte(Strings.Messages.eN());
                flag = false;
                try
                {
                    // This takes the same Store monitor used by ClientAccessHandler's lookup, so
                    // door commands never run alongside it.
                    System.Threading.Monitor.Enter(client = Store, ref flag);
                    Store.ControlDoor(doorId, openTime);
                }
                finally
                {
                    if (flag)
                    {
                        System.Threading.Monitor.Exit(client);
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            throw new AccessDeniedException(Strings.Messages.Fo());
        }
    }
}
