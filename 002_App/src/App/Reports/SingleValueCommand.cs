/*
 * Renames a department. After the rights check it reads the department id and name, then calls
 * Store.UpdateDepartment under a lock on Store. It returns code 0, or 1021 with the store's last
 * error and the department id.
 */
using System.Data;
using System.Text;
using App.AccessControl;
using Gateway.Requests;

namespace App.Reports
{
	public class SingleValueCommand : DataSetProviderBase
	{
		public SingleValueCommand(Net2Client client, IDataRepository repository, IEntryLookup lookup)
			: base(client, repository, lookup)
		{

		}

		public override DataSet GetDataSet()
		{
            if (!Policy.Contains(EntryKind.Code71))
            {
                throw new AccessDeniedException(Strings.Messages.DepartmentsDenied());
            }

            int departmentId = Options.GetInt(Strings.Messages.Key1());
            string name = Options.GetString(Strings.Messages.Key2());

            // Locking Store keeps this update from overlapping other handlers that lock the same
            // object.
            lock (Store)
            {
                if (!Store.UpdateDepartment(departmentId, name))
                {
                    return new ResultBuilder(1021, Store.GetLastError(),
                        new object[] { departmentId }).GetDataSet();
                }
            }

            return new ResultBuilder(0).GetDataSet();
        }
    }
}
