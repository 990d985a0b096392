/*
 * Updates a time zone's name and intervals. It reads the time zone id and name, then builds
 * intervals from indexed option keys starting at index 3, parsing each non-blank value with
 * ParseRelayTriple. The intervals go as an array to Store.UpdateTimezone under a lock on Store,
 * returning 0, or 1031 with the time zone id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using App.AccessControl;
using Gateway.Requests;

namespace App.Reports
{
    public class EntriesLoadCommand : RelayTripleParser
    {
        public EntriesLoadCommand(Net2Client client, IDataRepository repository, IEntryLookup lookup)
            : base(client, repository, lookup)
        {
        }

        public override System.Data.DataSet GetDataSet()
        {
            if (!Policy.Contains(EntryKind.Code56))
            {
                throw new AccessDeniedException(Strings.Messages.TimezonesDenied());
            }

            var timezoneId = Options.GetInt(Strings.Messages.Key1());
            var name = Options.GetString(Strings.Messages.Key2());
            var intervals = new List<Interval>();

            // Reading stops at the first index with no key, so keys for 3 and 4 but not 5 yield
            // two values. Whitespace-only values are skipped, and the loop goes on.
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
                    intervals.Add(ParseRelayTriple(key, value));
                }
            }

            lock (Store)
            {
                if (!Store.UpdateTimezone(timezoneId, name, intervals.ToArray()))
                {
                    return new ResultBuilder(1031, Store.GetLastError(),
                        new object[] { timezoneId }).GetDataSet();
                }
            }
            return new ResultBuilder(0).GetDataSet();
        }
    }
}
