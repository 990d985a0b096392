/*
 * Base for requests that run procedure commands through a shared Net2Client. RunProc takes a lock
 * on the client so queries from different request threads run one at a time. HasPermissions builds
 * its command with ProcedureCommand and reads the answer from the row count.
 */
using log4net;
using System;
using System.Data;

namespace App.AccessControl
{
	public class DataRequestBase
	{
		protected Net2Client m_aDataAccess;

		protected static readonly log4net.ILog s_aLog = LogManager.GetLogger(typeof(global::Gateway.Requests.DataSetProviderBase));

		public DataRequestBase(Net2Client p_aDataAccess)
		{
			this.m_aDataAccess = p_aDataAccess;
		}

		protected DataSet RunProc(string p_sProc)
		{
			DataRequestBase.s_aLog.Debug(p_sProc);
			DataSet dataSet;
			lock (this.m_aDataAccess)
			{
				dataSet = this.m_aDataAccess.QueryDb(p_sProc);
			}
			// A null result or one with no tables is turned into an exception, so callers can
			// index Tables[0] without checks.
			if (dataSet == null || dataSet.Tables.Count <= 0)
			{
				throw new Exception(Strings.Messages.EmptyResultMessage());
			}
			return dataSet;
		}

		public bool HasPermissions(string p_sPermissions, int p_iLoginId)
		{
			// An empty permission string returns false without querying.
			if (p_sPermissions.Length <= 0)
			{
				return false;
			}
			ProcedureCommand r = new ProcedureCommand(Strings.Messages.PermissionsProcName());
			// A login id of zero or less is left out of the command entirely.
			if (p_iLoginId > 0)
			{
				r.AddParam(string.Format(Strings.Messages.LoginIdParamFormat(), p_iLoginId));
			}
			// Each single quote is doubled, the SQL escape for a quote inside a string literal.
			r.AddParam(string.Format(Strings.Messages.PermissionsParamFormat(), p_sPermissions.Replace("'", "''")));
			// Any row in the first table means the permissions are held.
			return this.RunProc(r.ToString()).Tables[0].Rows.Count > 0;
		}
	}
}
