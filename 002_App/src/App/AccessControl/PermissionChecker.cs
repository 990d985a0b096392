using System.Data;

namespace App.AccessControl
{
	/// <summary>Whether a PIN is already held by a user other than the given one.</summary>
	public class PermissionChecker
	{
		private Net2Client m_aClient;

		public PermissionChecker(Net2Client client)
		{
			this.m_aClient = client;
		}

		public bool IsInUse(string pin, int userId)
		{
			if (string.IsNullOrEmpty(pin))
			{
				return false;
			}
			DataSet users;
			lock (this.m_aClient)
			{
				users = this.m_aClient.GetAllUsers();
			}
			foreach (DataRow row in users.Tables[0].Rows)
			{
				if (pin.Equals(row["PIN"] as string) && (int)row[Strings.Messages.b()] != userId)
				{
					return true;
				}
			}
			return false;
		}
	}
}
