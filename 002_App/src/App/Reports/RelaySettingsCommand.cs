/*
 * Sets the relay states of one I/O board. It reads the board id and collects relay settings from
 * consecutively indexed option keys starting at index 2. Each non-blank setting is parsed by
 * ParseRelaySetting, and the list goes to Store.ActivateBoardRelays under a lock on Store,
 * returning 0 or 1050.
 */
using System;
using System.Collections.Generic;
using System.Data;
using App.AccessControl;
using Gateway.Requests;
using Paxton.Net2.OemClientLibrary;

namespace App.Reports
{
	internal class RelaySettingsCommand : RelaySettingParser
    {
		public RelaySettingsCommand(Net2Client client, IDataRepository repository, IEntryLookup lookup)
            : base(client, repository, lookup)
        {
        }

        public override DataSet GetDataSet()
		{
            if (!Policy.Contains(EntryKind.Code29))
            {
                throw new AccessDeniedException(Strings.Messages.RelaysDenied());
            }

            int boardId = Options.GetInt(Strings.Messages.Key1());
            var settings = new List<IoBoardRelaySetting>();

            // The loop ends at the first missing index, so keys after a gap are never read: with
            // keys for 2, 3 and 5, only 2 and 3 are taken. A blank value is skipped without ending
            // the loop.
            for (int index = 2; ; index++)
            {
                string key = string.Format(Strings.Messages.IndexedKeyFormat(), index);
                if (!Options.Has(key))
                {
                    break;
                }

                string value = Options.GetString(key);
                if (value.Trim().Length > 0)
                {
                    settings.Add(ParseRelaySetting(key, value));
                }
            }

            lock (Store)
            {
                if (!Store.ActivateBoardRelays(boardId, settings))
                {
                    return new ResultBuilder(1050, Store.GetLastError(), new object[] { boardId }).GetDataSet();
                }
            }
			return new ResultBuilder(0).GetDataSet();
		}
	}
}
