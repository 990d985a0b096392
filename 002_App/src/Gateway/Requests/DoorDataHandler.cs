using App.AccessControl;
using System;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class DoorDataHandler : h
    {
            public DoorDataHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
                : base(sDirectory, net2Client, repository, lookup)
            {
            }

            public byte[] RenderDoorData()
            {
                E builder = E.A();
                if (!CI.Contains(EntryKind.Code31))
                    return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.ez())));

                int iDepartmentID;
                try
                {
                    iDepartmentID = CH.GetInt(Messages.ER());
                }
                catch (DataAccessException ex)
                {
                    return A(builder.A(Messages.Er(), new ErrorResponse<string>(ex.Message)));
                }

                string strDepartmentName;
                System.Data.DataSet userDataSet;
                lock (Ch)
                {
                    strDepartmentName = Ch.GetDepartmentName(iDepartmentID);
                    userDataSet = Ch.GetUsersSorted(iDepartmentID);
                }
                return A(builder.A(Cg, new DataSetNameResponse<DataSetDrop, string>(new DataSetDrop(userDataSet, Messages.eZ()), strDepartmentName)));
            }
        }
    }
