/*
 * Updates a user's full record. After the rights check it reads sixteen request options and turns
 * blank notes into null. It refuses a PIN that PermissionChecker reports as in use for this user
 * id with code 1043. Otherwise it calls Store.UpdateUser under a lock on Store and returns 0, or
 * 1041 with the user id.
 */
using System;
using System.Data;
using App.AccessControl;
using Gateway.Requests;

namespace App.Reports
{
	public class RecordWriteCommand : DataSetProviderBase
	{
		public RecordWriteCommand(Net2Client client, IDataRepository repository, IEntryLookup lookup)
			: base(client, repository, lookup)
		{
		}

		public override DataSet GetDataSet()
		{
			if (!Policy.Contains(EntryKind.Code54))
			{
				throw new AccessDeniedException(Strings.Messages.UsersDenied());
			}

			int userId = Options.GetInt(Strings.Messages.Key1());
			int accessLevelId = Options.GetInt(Strings.Messages.Key2());
			int departmentId = Options.GetInt(Strings.Messages.Key3());
			bool antiPassback = Options.GetBool(Strings.Messages.Key4());
			bool alarmUser = Options.GetBool(Strings.Messages.Key5());
			string firstName = Options.GetString(Strings.Messages.Key6());
			string middleName = Options.GetString(Strings.Messages.Key7());
			string surname = Options.GetString(Strings.Messages.Key8());
			string telephone = Options.GetString(Strings.Messages.Key9());
			string extension = Options.GetString(Strings.Messages.Key10());
			string pin = Options.GetString(Strings.Messages.Key11());
			DateTime activationDate = Options.GetDate(Strings.Messages.Key12());
			bool active = Options.GetBool(Strings.Messages.Key13());
			string fax = Options.GetString(Strings.Messages.Key14());
			DateTime expiryDate = Options.GetDate(Strings.Messages.Key15());
			string notes = Options.GetString(Strings.Messages.Key16());
			// Empty or whitespace-only notes become null, so the store gets null rather than blank
			// text; for example "  " is passed as null.
			if (string.IsNullOrWhiteSpace(notes))
			{
				notes = null;
			}

			var checker = new PermissionChecker(Store);
			lock (Store)
			{
				// This check runs under the lock and before any update, so a rejected PIN leaves the
				// user unchanged, and the result carries the PIN as its argument.
				if (checker.IsInUse(pin, userId))
				{
					return new ResultBuilder(1043, Strings.Messages.GeneralMessage(), new object[] { pin }).GetDataSet();
				}

				if (!Store.UpdateUser(userId, accessLevelId, departmentId, antiPassback, alarmUser, firstName, middleName, surname, telephone, extension,
					pin, activationDate, active, fax, expiryDate, notes))
				{
					return new ResultBuilder(1041, Store.GetLastError(), new object[] { userId }).GetDataSet();
				}
			}

			return new ResultBuilder(0).GetDataSet();
		}
	}
}
