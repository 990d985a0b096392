/*
 * Shows the users of one department, chosen by the ER request value, together with the
 * department's name, for callers holding Code31. The name and the sorted user list are fetched
 * under one lock on Client and then rendered with the eZ key.
 */
using App.AccessControl;
using System;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class DoorDataHandler : PageHandler
    {
            public DoorDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
                : base(sDirectory, net2Client, repository, lookup)
            {
            }

            public byte[] RenderDoorData()
            {
                TemplateRenderer renderer = TemplateRenderer.GetInstance();
                if (!Rights.Contains(EntryKind.Code31))
                    return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.ez())));

                int iDepartmentID;
                try
                {
                    // A missing or non-integer value becomes DataAccessException and is rendered
                    // as an error page.
                    iDepartmentID = Parameters.GetInt(Messages.ER());
                }
                catch (DataAccessException ex)
                {
                    return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(ex.Message)));
                }

                string strDepartmentName;
                System.Data.DataSet userDataSet;
                lock (Client)
                {
                    // Both reads share one lock, so nothing else that locks Client runs between
                    // them.
                    strDepartmentName = Client.GetDepartmentName(iDepartmentID);
                    userDataSet = Client.GetUsersSorted(iDepartmentID);
                }
                return ToBytes(renderer.Render(PageName, new DataSetNameResponse<DataSetDrop, string>(new DataSetDrop(userDataSet, Messages.eZ()), strDepartmentName)));
            }
        }
    }
