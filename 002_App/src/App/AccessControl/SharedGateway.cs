/*
 * Holds the process-wide session table. A lazily created singleton maps random GUID tokens to
 * session records holding expiry, the MD5 hex hash of the token, client address, operator name and
 * rights. Lookups by token or by hash drive validity checks, refreshes and rights lookups, and
 * expired entries are purged when a validity check fails. Only GetInstance locks; RequestHandler
 * locks on the instance around each other call.
 */
using System;
using log4net;
using System.Collections.Generic;

namespace App.AccessControl
{
    public sealed class SharedGateway
	{
		#region Variable_definitions
		private static SharedGateway instance = null;
		private static readonly object syncRoot = new object();

		private static readonly ILog log = LogManager.GetLogger(typeof(SharedGateway));


		const int DefaultTimeout = 3600;
		private Dictionary<String, JobInfo> sessions;
		/// <summary>
		/// A timeout of zero or less turns off the expiry check in IsSessionValid, but GetExpiry
		/// still stamps DefaultTimeout, so FindTokenByHash skips a session and PurgeExpired removes
		/// it 3600 s after its last refresh.
		/// </summary>
		private int timeout = DefaultTimeout;
		#endregion

		#region Public_methods
		public static SharedGateway GetInstance()
		{
			lock (syncRoot)
			{
				if (instance == null) { instance = new SharedGateway(); }
				return instance;
			}
		}

		public int GetTimeout()
		{
			return timeout;
		}

		public void SetTimeout(int seconds)
		{
			timeout = seconds;
		}
		#endregion

		#region Private_methods
		SharedGateway()
		{
			sessions = new Dictionary<String, JobInfo>();
		}

        /// <summary>
        /// Timeout 900 gives now plus 900 s; timeout 0 or -5 gives now plus 3600 s.
        /// </summary>
        private DateTime GetExpiry()
        {
            if (timeout > 0)
            {
                return DateTime.Now.AddSeconds(timeout);
            }
            else
            {
                return DateTime.Now.AddSeconds(DefaultTimeout);
            }
        }

        public string CreateSession(string user, IEntryLookup entries, string clientAddress)
		{
			string token = Guid.NewGuid().ToString();

			// JobInfo is a value type, so the record is filled in a local copy and then stored;
			// any later change must be written back the same way.
			JobInfo session = default(JobInfo);
			session.Token = token;
			session.Expires = GetExpiry();

			// FindTokenByHash matches this 32-character hash, so a caller can hold the hash
			// instead of the token.
			session.TokenHash = JsonHelper.Md5Hex(token);

			session.ClientAddress = clientAddress;
			session.OperatorName = user;
			session.Rights = entries;

			sessions[token] = session;
			log.Debug(string.Format(Strings.Messages.cT(), token, session.Expires.ToString()));
			return token;
		}

		/// <summary>
		/// An unknown or expired token triggers PurgeExpired, which also removes that token if it
		/// has expired; with a timeout of zero or less any stored token counts as valid whatever
		/// its expiry.
		/// </summary>
		public bool IsSessionValid(string token)
		{
			if (!sessions.ContainsKey(token))
			{
				log.Debug(string.Format(Strings.Messages.ct(), token));
				PurgeExpired();

				return false;
			}
			else if (timeout > 0)
			{
				if (DateTime.Now >= sessions[token].Expires)
				{
					log.Debug(string.Format(Strings.Messages.cU(), token));
					PurgeExpired();

					return false;
				}
			}
			else
			{
				log.Debug(string.Format(Strings.Messages.cu(), sessions.Count));
			}

			return true;
		}

		public string FindTokenByHash(string hash)
		{
			// MD5 hex is 32 characters, so null and other lengths are rejected before the scan;
			// expired sessions are skipped here but not removed.
			if (hash == null || hash.Length != 32)
			{
				return Strings.Messages.p();
			}

			foreach (JobInfo session in sessions.Values)
			{
				if (DateTime.Now >= session.Expires)
				{
					continue;
				}

				if (hash == session.TokenHash)
				{
					return session.Token;
				}
			}
			return Strings.Messages.p();
		}

		public bool HasTokenForHash(string hash)
		{
			string token = FindTokenByHash(hash);
			return (token.Length > 0);
		}

		public void RefreshSession(String token)
		{
			if (!sessions.ContainsKey(token))
			{
				return;
			}

			// The record is changed in a copy and stored back, because a struct's field cannot be
			// assigned through the dictionary indexer.
			JobInfo session = sessions[token];
			session.Expires = GetExpiry();

			sessions[token] = session;

			log.Debug(string.Format(Strings.Messages.cV(), token, sessions[token].Expires.ToString()));
        }

        public IEntryLookup GetUser(string token)
        {
            if (sessions.ContainsKey(token))
            {
                return sessions[token].Rights;
            }

            return null;
        }

		public bool RemoveSession(string token)
		{
			// Unknown or expired tokens return false without reaching Remove, though the validity
			// check may already have purged an expired one.
			if (!IsSessionValid(token))
			{
				return false;
			}

			sessions.Remove(token);
			return true;
		}

		private void PurgeExpired()
		{
			// Remove expired session IDs, track expired ID's in a list,
			// then remove the items.
			// Items arnt removed from within the loop in which they are identified.

			List<String> expired = new List<String>();

			// Removing entries while enumerating Keys would throw InvalidOperationException, which
			// is why the removal runs in a second pass.
			foreach (string token in sessions.Keys)
			{
				if (DateTime.Now >= sessions[token].Expires)
				{
					expired.Add(token);
				}
			}

			for (int i = 0; i < expired.Count; i++)
			{
				sessions.Remove(expired[i]);
			}
		}

		/// <summary>
		/// Returns the operator name stored at creation; this lookup does not check expiry.
		/// </summary>
		public string GetSessionPayload(String token)
		{
			if (!sessions.ContainsKey(token))
			{
				log.Debug(string.Format(Strings.Messages.ct(), token));

				return Strings.Messages.p();
			}

			return sessions[token].OperatorName;
		}

		public string GetClientAddress(String token)
		{
			if (!sessions.ContainsKey(token))
			{
				log.Debug(string.Format(Strings.Messages.ct(), token));

				return Strings.Messages.p();
			}

			return sessions[token].ClientAddress;
		}
		#endregion
	}
}
