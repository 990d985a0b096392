/*
 * Updates an access level's name and extents. After the rights check it reads the level id and
 * name, then parses each non-blank indexed option from index 3 on with ParseRelayPair. The array
 * goes to Store.UpdateAccessLevel under a lock on Store, returning 0, or 1001 with the level id.
 */
namespace App.Reports
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using App.AccessControl;
	using Gateway.Requests;

	public class IndexedListCommand : RelayPairParser
	{
		public IndexedListCommand(Net2Client client, IDataRepository repository, IEntryLookup lookup)
			: base(client, repository, lookup)
        {
		}

        public override DataSet GetDataSet()
		{
			if (!Policy.Contains(EntryKind.Code57))
			{
				throw new AccessDeniedException(Strings.Messages.AccessLevelsDenied());
			}

            int accessLevelId = Options.GetInt(Strings.Messages.Key1());
            string name = Options.GetString(Strings.Messages.Key2());
            var extents = new List<Extent>();

            // Indexes are read in order until one has no key; if no key exists from index 3 on, an
            // empty array is sent to the store.
            for (int index = 3; ; index++)
            {
                string key = string.Format(Strings.Messages.IndexedKeyFormat(), index);
                if (!Options.Has(key))
                {
                    break;
                }

                string value = Options.GetString(key);
                if (value.Trim().Length > 0)
                {
                    extents.Add(ParseRelayPair(key, value));
                }
            }

            lock (Store)
			{
                if (!Store.UpdateAccessLevel(accessLevelId, name, extents.ToArray()))
				{
					return new ResultBuilder(1001, Store.GetLastError(), new object[] { accessLevelId }).GetDataSet();
				}
			}

			return new ResultBuilder(0).GetDataSet();
		}
	}
}
