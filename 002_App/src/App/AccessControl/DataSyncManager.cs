/*
 * Mirrors the item rows of a database, reached through a Net2Client, into an in-memory table keyed
 * by id, and folds timestamped records into each item's state. Callers can then take full or
 * changed-since DataSet snapshots. Attach hooks OnReady to the client's ready callback and runs it
 * at once; each run logs the list ids, rebuilds the item table, then loads and applies records.
 * Unknown record ids or a count mismatch with the database trigger an in-place refresh, and ids
 * still missing after it are skipped from then on. Client queries lock the client and item-table
 * access locks the dictionary, never both together.
 */
namespace App.AccessControl
{
    /// <summary>
    /// A singleton that counts attempts per key. A key is throttled once it has at least
    /// MaxAttempts attempts and its latest attempt is under WindowSeconds old.
    /// </summary>
    public sealed class RequestThrottle
    {
        public const int MaxAttempts = 3;
        /// <summary>
        /// 900 seconds is 15 minutes, measured from a key's most recent attempt, not its first.
        /// </summary>
        public const int WindowSeconds = 900;
        /// <summary>
        /// Maps each key to its attempt count and the UTC time of its latest attempt. Every access
        /// locks this dictionary.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, TimedCount> attempts;
        /// <summary>
        /// Creates the instance lazily under syncRoot, so concurrent first calls still share one
        /// instance.
        /// </summary>
        public static RequestThrottle GetInstance()
        {
            bool lockTaken = false;
            RequestThrottle result;
            object lockObject = default;
            try
            {
                // Enter with ref lockTaken is the expanded form of a lock statement: the finally
                // block calls Exit only if the lock was actually taken. The same pattern recurs
                // throughout this file.
                System.Threading.Monitor.Enter(lockObject = syncRoot, ref lockTaken);
                if (instance == null)
                {
                    instance = new RequestThrottle();
                }

                result = instance;
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

            return result;
        }

        private RequestThrottle()
        {
            attempts = new System.Collections.Generic.Dictionary<string, TimedCount>();
        }

        public bool IsThrottled(string key)
        {
            System.Collections.Generic.Dictionary<string, TimedCount> lockObject = default;
            TimedCount entry;
            bool lockTaken = false;
            bool throttled;
            try
            {
                System.Threading.Monitor.Enter(lockObject = attempts, ref lockTaken);
                if (!attempts.ContainsKey(key))
                {
                    throttled = false;
                }
                else
                {
                    entry = attempts[key];
                    // Example: with a count of 3, an attempt 899 seconds ago gives true and one
                    // 900 seconds ago gives false. An entry older than the window stops throttling
                    // at once, even before RecordAttempt purges it.
                    throttled = System.DateTime.UtcNow.Subtract(entry.Timestamp).TotalSeconds < WindowSeconds && !(entry.Count < MaxAttempts);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

            return throttled;
        }

        /// <summary>
        /// First purges every entry whose latest attempt is at least WindowSeconds old, then adds
        /// one to the key's count and stamps it now. Each attempt therefore restarts that key's
        /// window.
        /// </summary>
        public void RecordAttempt(string key)
        {
            System.Collections.Generic.List<string> expired;
            System.DateTime now;
            TimedCount entry;
            bool lockTaken = false;
            System.Collections.Generic.Dictionary<string, TimedCount> lockObject = default;
            try
            {
                System.Threading.Monitor.Enter(lockObject = attempts, ref lockTaken);
                // Expired keys are collected first and removed afterwards, because a Dictionary
                // cannot be modified while it is enumerated.
                expired = new System.Collections.Generic.List<string>();
                now = System.DateTime.UtcNow;
                foreach (System.Collections.Generic.KeyValuePair<string, TimedCount> pair in attempts)
                {
                    if (now.Subtract(pair.Value.Timestamp).TotalSeconds >= WindowSeconds)
                    {
                        expired.Add(pair.Key);
                    }
                }

                foreach (string expiredKey in expired)
                {
                    attempts.Remove(expiredKey);
                }

                // A purged or never-seen key starts at 0. Example: after three quick attempts and
                // 900 idle seconds, the next attempt counts as 1 and the key is no longer
                // throttled.
                if (!attempts.ContainsKey(key))
                {
                    entry = new TimedCount();
                    entry.Count = 0;
                }
                else
                {
                    entry = attempts[key];
                }

                entry.Timestamp = System.DateTime.UtcNow;
                entry.Count = entry.Count + 1;
                // The indexer adds the entry for a new key and replaces the stored one for an
                // existing key.
                attempts[key] = entry;
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        private static RequestThrottle instance = null;
        private static readonly object syncRoot = new object();
    }

    /// <summary>
    /// Thrown by Attach when a client is already attached, and by LoadRecords when the records
    /// query returns no table.
    /// </summary>
    public class SyncException : System.Exception
    {
        public SyncException(string message) : base(message)
        {
        }
    }

    public sealed class DataSyncManager
    {
        /// <summary>
        /// Set once by Attach. Reload needs it set, because Monitor.Enter throws
        /// ArgumentNullException on a null client.
        /// </summary>
        private Net2Client client;

        public static DataSyncManager GetInstance()
        {
            bool lockTaken = false;
            DataSyncManager result;
            object lockObject = default;
            try
            {
                System.Threading.Monitor.Enter(lockObject = syncRoot, ref lockTaken);
                if (instance == null)
                {
                    instance = new DataSyncManager();
                }

                result = instance;
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps each item id to its state. Every read and write in this class takes a lock on this
        /// dictionary.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, SyncState> states = new System.Collections.Generic.Dictionary<int, SyncState>();
        /// <summary>
        /// Records, per requester, the local time of its last BuildDataSet, so later calls can send
        /// only items changed since then.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.DateTime> lastBuilds = new System.Collections.Generic.Dictionary<string, System.DateTime>();
        /// <summary>
        /// Ids found in records that were still absent after a refresh. ApplyRecords skips them,
        /// and no method here removes them.
        /// </summary>
        private System.Collections.Generic.List<int> ignoredIds = new System.Collections.Generic.List<int>();
        private DataSyncManager()
        {
        }

        /// <summary>
        /// Only one client may be attached; a later call throws. client is set before the first
        /// run, so even if that run throws, another Attach still fails. The callback is registered
        /// first so later ready signals repeat the same load. OnReady runs synchronously here, so a
        /// SyncException from LoadRecords propagates out of Attach.
        /// </summary>
        public void Attach(Net2Client newClient)
        {
            if (client != null)
            {
                throw new SyncException(Strings.Messages.AlreadyAttached());
            }

            client = newClient;
            newClient.RegisterReadyCallback(new Net2Client.ReadyHandler(this.OnReady));
            this.OnReady();
        }

        /// <summary>
        /// Reloads the items from the database into states. With keepExisting false the table is
        /// cleared, so every item gets a new state and loses its recorded times. With true,
        /// existing states keep their times and only their labels change. Ids missing from the
        /// query are dropped either way. If the query yields no table, it returns false before
        /// touching states.
        /// </summary>
        private bool RefreshStates(bool keepExisting)
        {
            System.Data.DataSet result;
            int id;
            string primaryLabel, tertiaryLabel, secondaryLabel;
            System.Collections.Generic.List<int> seenIds;
            SyncState state;
            bool clientLockTaken = false;
            bool statesLockTaken;
            Net2Client clientLock = default;
            try
            {
                System.Threading.Monitor.Enter(clientLock = client, ref clientLockTaken);
                // Only the query runs under the client lock; the rows are processed after it is
                // released, so the client and states locks are never held together.
                result = client.QueryDb(Strings.Messages.ItemsQuery());
            }
            finally
            {
                if (clientLockTaken)
                {
                    System.Threading.Monitor.Exit(clientLock);
                }
            }

            if (result == null || result.Tables.Count < 1)
            {
                log.Warn(Strings.Messages.ItemsQueryFailed());
                return false;
            }

            statesLockTaken = false;
            System.Collections.Generic.Dictionary<int, SyncState> statesLock = default;
            try
            {
                System.Threading.Monitor.Enter(statesLock = states, ref statesLockTaken);
                if (!keepExisting)
                {
                    states.Clear();
                }

                seenIds = new System.Collections.Generic.List<int>();
                foreach (System.Data.DataRow row in result.Tables[0].Rows)
                {
                    // A DBNull id becomes 0 through ToInt. Such an item is kept here, but
                    // BuildDataSet never sends ids below 1.
                    id = this.ToInt(row[Strings.Messages.IdColumn()]);
                    primaryLabel = this.ToText(row[Strings.Messages.PrimaryLabelColumn()]);
                    secondaryLabel = this.ToText(row[Strings.Messages.SecondaryLabelColumn()]);
                    tertiaryLabel = this.ToText(row[Strings.Messages.TertiaryLabelColumn()]);
                    seenIds.Add(id);
                    // If the query returns an id twice, the later row only overwrites the labels
                    // stored from the earlier one.
                    if (!states.ContainsKey(id))
                    {
                        log.Debug(string.Format(Strings.Messages.ItemAddedFormat(), tertiaryLabel, secondaryLabel, primaryLabel, id));
                        states.Add(id, new SyncState(tertiaryLabel, secondaryLabel, primaryLabel));
                    }
                    else
                    {
                        state = states[id];
                        state.PrimaryLabel = primaryLabel;
                        state.SecondaryLabel = secondaryLabel;
                        state.TertiaryLabel = tertiaryLabel;
                    }
                }

                // Iterates over a copy of the pairs so entries can be removed inside the loop.
                // Example: with held ids 1, 2, 3 and queried ids 2, 3, 4, item 4 is added, 1 is
                // removed, and 2 and 3 are relabelled.
                foreach (System.Collections.Generic.KeyValuePair<int, SyncState> pair in new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, SyncState>>(states))
                {
                    if (!seenIds.Contains(pair.Key))
                    {
                        log.Debug(string.Format(Strings.Messages.ItemRemovedFormat(), pair.Value.TertiaryLabel, pair.Value.SecondaryLabel, pair.Value.PrimaryLabel, pair.Key));
                        states.Remove(pair.Key);
                    }
                }
            }
            finally
            {
                if (statesLockTaken)
                {
                    System.Threading.Monitor.Exit(statesLock);
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the count the database reports in the first cell of the count query with the
        /// number of items held.
        /// </summary>
        private bool CountMatches()
        {
            System.Data.DataSet result;
            int expected;
            bool matches;
            bool clientLockTaken = false;
            bool statesLockTaken;
            Net2Client clientLock = default;
            try
            {
                System.Threading.Monitor.Enter(clientLock = client, ref clientLockTaken);
                result = client.QueryDb(Strings.Messages.CountQuery());
            }
            finally
            {
                if (clientLockTaken)
                {
                    System.Threading.Monitor.Exit(clientLock);
                }
            }

            // Without a table or a row this returns false, which ApplyRecords treats like a
            // mismatch and answers with a refresh.
            if (result == null || result.Tables.Count < 1 || result.Tables[0].Rows.Count < 1)
            {
                log.Warn(Strings.Messages.CountQueryFailed());
                return false;
            }

            expected = this.ToInt(result.Tables[0].Rows[0][0]);
            statesLockTaken = false;
            System.Collections.Generic.Dictionary<int, SyncState> statesLock = default;
            try
            {
                System.Threading.Monitor.Enter(statesLock = states, ref statesLockTaken);
                // Example: the database reports 12 and states holds 11, so this is false and
                // ApplyRecords triggers a refresh.
                matches = expected == states.Count;
            }
            finally
            {
                if (statesLockTaken)
                {
                    System.Threading.Monitor.Exit(statesLock);
                }
            }

            if (!matches)
            {
                log.Debug(Strings.Messages.CountMismatch());
            }

            return matches;
        }

        /// <summary>
        /// Refreshes the items while keeping their states, then marks each id in ids that is still
        /// absent as ignored. If the refresh fails, nothing is marked, so those ids are tried again
        /// on the next ApplyRecords. With an empty list, as after a count mismatch alone, it only
        /// refreshes.
        /// </summary>
        private void HandleUnknownIds(System.Collections.Generic.List<int> ids)
        {
            if (!this.RefreshStates(true))
            {
                return;
            }

            bool lockTaken = false;
            System.Collections.Generic.Dictionary<int, SyncState> lockObject = default;
            try
            {
                System.Threading.Monitor.Enter(lockObject = states, ref lockTaken);
                foreach (int id in ids)
                {
                    if (!states.ContainsKey(id))
                    {
                        log.Debug(string.Format(Strings.Messages.IgnoredIdFormat(), id));
                        ignoredIds.Add(id);
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        /// <summary>
        /// Routes each record to its item's state: IsNew records go to RecordPrimary, all others to
        /// RecordSecondary. Ids below 1 are skipped. Ids that are neither held nor ignored are
        /// collected for HandleUnknownIds.
        /// </summary>
        private void ApplyRecords(System.Collections.Generic.List<SyncRecord> records)
        {
            int itemId;
            System.Collections.Generic.List<int> unknownIds = new System.Collections.Generic.List<int>();
            bool lockTaken = false;
            System.Collections.Generic.Dictionary<int, SyncState> lockObject = default;
            try
            {
                System.Threading.Monitor.Enter(lockObject = states, ref lockTaken);
                foreach (SyncRecord record in records)
                {
                    itemId = record.ItemId;
                    // 0 is also what a DBNull id becomes in ToInt, so such records are dropped
                    // here.
                    if (itemId > 0)
                    {
                        // Each Record call clears the opposite time, so the order of records from
                        // the query decides the result. Example: a primary at t=10 followed by a
                        // secondary at t=9 leaves only the secondary at t=9.
                        if (states.ContainsKey(itemId))
                        {
                            if (record.IsNew)
                            {
                                states[itemId].RecordPrimary(record.Timestamp, record.Quantity, record.Label);
                            }
                            else
                            {
                                states[itemId].RecordSecondary(record.Timestamp, record.Quantity, record.Label);
                            }
                        }
                        else if (!ignoredIds.Contains(itemId))
                        {
                            unknownIds.Add(itemId);
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

            // When unknown ids exist, the count query is not run; otherwise a count mismatch alone
            // triggers a refresh with an empty list. This runs after the states lock is released,
            // because both calls take the client lock themselves.
            if (unknownIds.Count > 0 || !this.CountMatches())
            {
                this.HandleUnknownIds(unknownIds);
            }
        }

        /// <summary>
        /// Fetches both list-id sets under the client lock and logs each id at debug level. It
        /// returns false with a warning if either set is empty; OnReady ignores the result.
        /// </summary>
        private bool LogListIds()
        {
            System.Collections.Generic.List<int> primaryIds, secondaryIds;
            bool lockTaken = false;
            Net2Client lockObject = default;
            try
            {
                System.Threading.Monitor.Enter(lockObject = client, ref lockTaken);
                primaryIds = client.GetPrimaryListIds();
                secondaryIds = client.GetSecondaryListIds();
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

            if (primaryIds.Count == 0 || secondaryIds.Count == 0)
            {
                log.Warn(Strings.Messages.NoListIds());
                return false;
            }

            foreach (int primaryId in primaryIds)
            {
                log.Debug(string.Format(Strings.Messages.PrimaryListIdFormat(), primaryId));
            }

            foreach (int secondaryId in secondaryIds)
            {
                log.Debug(string.Format(Strings.Messages.SecondaryListIdFormat(), secondaryId));
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the item table from scratch before applying records, so every state is
        /// recomputed from the full record query. If the rebuild fails, the states already held
        /// stay as they are and the records are applied to them.
        /// </summary>
        private void OnReady()
        {
            this.LogListIds();
            this.RefreshStates(false);
            this.ApplyRecords(this.LoadRecords());
        }

        /// <summary>
        /// DBNull maps to 0. Any other value goes through Convert.ToInt32, which throws on
        /// non-numeric text and rounds fractional values half to even.
        /// </summary>
        private int ToInt(object value)
        {
            if (value is System.DBNull)
            {
                return 0;
            }

            return System.Convert.ToInt32(value);
        }

        /// <summary>
        /// Convert.ToString turns DBNull into an empty string rather than null.
        /// </summary>
        private string ToText(object value)
        {
            return System.Convert.ToString(value);
        }

        /// <summary>
        /// DBNull maps to DateTime.MinValue, the value SyncState uses for an unset time. A record
        /// without a timestamp therefore never passes the strictly-later checks and changes no
        /// state.
        /// </summary>
        private System.DateTime ToDate(object value)
        {
            if (value is System.DBNull)
            {
                return System.DateTime.MinValue;
            }

            return System.Convert.ToDateTime(value);
        }

        /// <summary>
        /// Unlike the item and count queries, a missing result here throws SyncException instead of
        /// returning false. It propagates through OnReady, Attach or Reload.
        /// </summary>
        private System.Collections.Generic.List<SyncRecord> LoadRecords()
        {
            System.Collections.Generic.List<SyncRecord> records = new System.Collections.Generic.List<SyncRecord>();
            string query = Strings.Messages.RecordsQuery();
            System.Data.DataSet result = null;
            bool isNew;
            bool lockTaken = false;
            Net2Client lockObject = default;
            try
            {
                System.Threading.Monitor.Enter(lockObject = client, ref lockTaken);
                result = client.QueryDb(query);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

            if (result == null || result.Tables.Count < 1)
            {
                throw new SyncException(Strings.Messages.RecordsQueryFailed());
            }

            foreach (System.Data.DataRow row in result.Tables[0].Rows)
            {
                // Only a kind value of exactly 30 sets IsNew and routes the record to
                // RecordPrimary. Every other value, including 0 from DBNull, is treated as not
                // new.
                isNew = this.ToInt(row[Strings.Messages.KindColumn()]) == 30;
                records.Add(new SyncRecord(isNew, this.ToDate(row[Strings.Messages.TimestampColumn()]), this.ToInt(row[Strings.Messages.IdColumn()]), this.ToInt(row[Strings.Messages.QuantityColumn()]), this.ToText(row[Strings.Messages.LabelColumn()])));
            }

            return records;
        }

        /// <summary>
        /// Unlike OnReady, applies the full record query to the current states without rebuilding
        /// the item table first.
        /// </summary>
        public void Reload()
        {
            this.ApplyRecords(this.LoadRecords());
        }

        /// <summary>
        /// Builds a one-table DataSet of items for one requester. A requester seen for the first
        /// time always gets every item. After that, with full false, only items whose lastChanged
        /// is later than the requester's previous build are sent.
        /// </summary>
        public System.Data.DataSet BuildDataSet(string requester, bool full)
        {
            if (!lastBuilds.ContainsKey(requester))
            {
                lastBuilds.Add(requester, System.DateTime.MinValue);
                full = true;
            }

            System.DateTime since = lastBuilds[requester];
            System.Data.DataSet dataSet = new System.Data.DataSet();
            System.Data.DataTable table = dataSet.Tables.Add();
            // Rows.Add below fills values by position, so its argument order must match the order
            // of these columns. The quantity column receives the state's Sequence, which holds the
            // quantity of the record that last changed it.
            table.Columns.Add(Strings.Messages.ItemIdColumn(), typeof(int));
            table.Columns.Add(Strings.Messages.PrimaryLabelColumn(), typeof(string));
            table.Columns.Add(Strings.Messages.SecondaryLabelColumn(), typeof(string));
            table.Columns.Add(Strings.Messages.TertiaryLabelColumn(), typeof(string));
            table.Columns.Add(Strings.Messages.QuantityColumn(), typeof(int));
            table.Columns.Add(Strings.Messages.SourceColumn(), typeof(string));
            table.Columns.Add(Strings.Messages.PrimaryIdColumn(), typeof(int));
            table.Columns.Add(Strings.Messages.SecondaryIdColumn(), typeof(int));
            table.Columns.Add(Strings.Messages.PrimaryTimeColumn(), typeof(System.DateTime));
            table.Columns.Add(Strings.Messages.SecondaryTimeColumn(), typeof(System.DateTime));
            bool lockTaken = false;
            System.Collections.Generic.Dictionary<int, SyncState> lockObject = default;
            try
            {
                System.Threading.Monitor.Enter(lockObject = states, ref lockTaken);
                foreach (System.Collections.Generic.KeyValuePair<int, SyncState> pair in states)
                {
                    if (full || pair.Value.IsFresh(since))
                    {
                        // Items with an id below 1 are never sent, whether full is true or not.
                        if (pair.Key > 0)
                        {
                            table.Rows.Add(pair.Key, pair.Value.PrimaryLabel, pair.Value.SecondaryLabel, pair.Value.TertiaryLabel, pair.Value.Sequence, pair.Value.Source, pair.Value.PrimaryId, pair.Value.SecondaryId, pair.Value.PrimaryTime, pair.Value.SecondaryTime);
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }

            // Both this stamp and SyncState.lastChanged use local DateTime.Now, so IsFresh
            // compares times of the same kind.
            lastBuilds[requester] = System.DateTime.Now;
            return dataSet;
        }

        private static DataSyncManager instance = null;
        private static readonly object syncRoot = new object();
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DataSyncManager));
        /// <summary>
        /// One row of the records query, built only in LoadRecords and read only in ApplyRecords.
        /// </summary>
        private class SyncRecord
        {
            private bool isNew;
            private System.DateTime timestamp;
            private int itemId;
            private int quantity;
            private string label;
            public bool IsNew
            {
                get
                {
                    return isNew;
                }

                set
                {
                    isNew = value;
                }
            }

            public System.DateTime Timestamp
            {
                get
                {
                    return timestamp;
                }

                set
                {
                    timestamp = value;
                }
            }

            public int ItemId
            {
                get
                {
                    return itemId;
                }

                set
                {
                    itemId = value;
                }
            }

            public int Quantity
            {
                get
                {
                    return quantity;
                }

                set
                {
                    quantity = value;
                }
            }

            public string Label
            {
                get
                {
                    return label;
                }

                set
                {
                    label = value;
                }
            }

            public SyncRecord(bool isNew, System.DateTime timestamp, int itemId, int quantity, string label)
            {
                this.IsNew = isNew;
                this.Timestamp = timestamp;
                this.ItemId = itemId;
                this.Quantity = quantity;
                this.Label = label;
            }
        }

        /// <summary>
        /// The latest known event for one item. Recording a primary time sets the secondary time to
        /// MinValue and the reverse, so at most one of them is set. Sequence and Source always come
        /// from the record that last changed the state. lastChanged drives IsFresh.
        /// </summary>
        private class SyncState
        {
            private System.DateTime primaryTime;
            private System.DateTime secondaryTime;
            private System.DateTime primaryPairTime;
            private System.DateTime secondaryPairTime;
            private System.DateTime lastChanged;
            private string source;
            private int primaryId;
            private int secondaryId;
            private int sequence;
            private string primaryLabel;
            private string secondaryLabel;
            private string tertiaryLabel;
            public string PrimaryLabel
            {
                get
                {
                    return primaryLabel;
                }

                set
                {
                    primaryLabel = value;
                }
            }

            public string SecondaryLabel
            {
                get
                {
                    return secondaryLabel;
                }

                set
                {
                    secondaryLabel = value;
                }
            }

            public string TertiaryLabel
            {
                get
                {
                    return tertiaryLabel;
                }

                set
                {
                    tertiaryLabel = value;
                }
            }

            public int PrimaryId
            {
                get
                {
                    return primaryId;
                }
            }

            public int SecondaryId
            {
                get
                {
                    return secondaryId;
                }
            }

            public int Sequence
            {
                get
                {
                    return sequence;
                }
            }

            public System.DateTime PrimaryTime
            {
                get
                {
                    return primaryTime;
                }
            }

            public System.DateTime SecondaryTime
            {
                get
                {
                    return secondaryTime;
                }
            }

            public string Source
            {
                get
                {
                    return source;
                }
            }

            /// <summary>
            /// True only when a primary time is set and is later than the secondary time. Because
            /// each Record call clears the other side, this holds exactly when a primary record
            /// changed the times last.
            /// </summary>
            public bool HasNewerPrimary
            {
                get
                {
                    if (primaryTime != System.DateTime.MinValue && primaryTime > secondaryTime)
                    {
                        return true;
                    }

                    return false;
                }
            }

            /// <summary>
            /// The arguments run tertiary, secondary, primary, and RefreshStates passes them in
            /// that order. Ids and sequence start at -1 and times at MinValue. lastChanged is the
            /// creation time, so a new item is fresh for every requester whose last build was
            /// earlier.
            /// </summary>
            public SyncState(string tertiary, string secondary, string primary)
            {
                primaryTime = System.DateTime.MinValue;
                secondaryTime = System.DateTime.MinValue;
                primaryPairTime = System.DateTime.MinValue;
                secondaryPairTime = System.DateTime.MinValue;
                primaryId = -1;
                secondaryId = -1;
                sequence = -1;
                lastChanged = System.DateTime.Now;
                this.TertiaryLabel = tertiary;
                this.SecondaryLabel = secondary;
                this.PrimaryLabel = primary;
            }

            /// <summary>
            /// Accepts only a strictly later time than the primary time held, so replaying the same
            /// record changes nothing. Example: with primary t=5 held, a record at t=3 is ignored;
            /// one at t=7 sets primary to 7, clears secondary, and takes that record's sequence and
            /// source.
            /// </summary>
            public void RecordPrimary(System.DateTime time, int newSequence, string newSource)
            {
                if (primaryTime < time)
                {
                    primaryTime = time;
                    secondaryTime = System.DateTime.MinValue;
                    sequence = newSequence;
                    lastChanged = System.DateTime.Now;
                    source = newSource;
                }
            }

            /// <summary>
            /// Checks only against the secondary time held. A secondary at t=3 is therefore
            /// accepted even right after a primary at t=7, and clears it.
            /// </summary>
            public void RecordSecondary(System.DateTime time, int newSequence, string newSource)
            {
                if (secondaryTime < time)
                {
                    secondaryTime = time;
                    primaryTime = System.DateTime.MinValue;
                    sequence = newSequence;
                    lastChanged = System.DateTime.Now;
                    source = newSource;
                }
            }

            /// <summary>
            /// Follows the same pattern for the pair times and also sets PrimaryId, leaving
            /// primaryTime and secondaryTime untouched. SecondaryId is not reset here, so both ids
            /// can hold values at once.
            /// </summary>
            public void RecordPrimaryPair(System.DateTime time, int id, int newSequence, string newSource)
            {
                if (time > primaryPairTime)
                {
                    primaryPairTime = time;
                    secondaryPairTime = System.DateTime.MinValue;
                    primaryId = id;
                    sequence = newSequence;
                    lastChanged = System.DateTime.Now;
                    source = newSource;
                }
            }

            /// <summary>
            /// Mirrors RecordPrimaryPair: a strictly later secondary pair time wins, sets
            /// SecondaryId, and clears the primary pair time.
            /// </summary>
            public void RecordSecondaryPair(System.DateTime time, int id, int newSequence, string newSource)
            {
                if (time > secondaryPairTime)
                {
                    secondaryPairTime = time;
                    primaryPairTime = System.DateTime.MinValue;
                    secondaryId = id;
                    sequence = newSequence;
                    lastChanged = System.DateTime.Now;
                    source = newSource;
                }
            }

            /// <summary>
            /// The comparison is strict, so a state changed at exactly the since instant is not
            /// fresh.
            /// </summary>
            public bool IsFresh(System.DateTime since)
            {
                return lastChanged > since;
            }
        }
    }
}
