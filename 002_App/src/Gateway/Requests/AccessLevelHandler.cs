using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class AccessLevelHandler : h
    {
        public AccessLevelHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        private byte[] Redirect(E builder, string strModeKey, string strTitlePrefix, int iGroupID, System.Data.DataSet dataSetAccessAreaGroup)
        {
            string[] ids = new string[] { iGroupID.ToString() };
            string strTitle = string.Concat(strTitlePrefix, dataSetAccessAreaGroup.Tables[0].Rows[0][Messages.CM()]);
            return A(builder.A(Messages.Ez(), new RedirectResponse<string, string, string[], string, string>(Messages.dL(), string.Concat(Messages.eA(), iGroupID), ids, strModeKey, strTitle)));
        }

        private string SendDoorCommand(int iGroupID, byte command, string strSuccessMessage, string strErrorMessage)
        {
            try
            {
                lock (Ch)
                {
                    Ch.ControlDoor(iGroupID, command);
                }
                return strSuccessMessage;
            }
            catch (V)
            {
                return strErrorMessage;
            }
        }

        public byte[] RenderAccessLevel()
        {
            E builder = E.A();
            if (!CI.Contains(EntryKind.Code36))
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.EV())));

            int iGroupID;
            try
            {
                iGroupID = CH.GetInt(Messages.ER());
            }
            catch (DataAccessException ex)
            {
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }

            System.Data.DataSet dataSetAccessAreaGroup;
            lock (Ch)
            {
                dataSetAccessAreaGroup = Ch.GetDoors(iGroupID);
            }
            if (dataSetAccessAreaGroup == null || dataSetAccessAreaGroup.Tables.Count < 1 || dataSetAccessAreaGroup.Tables[0].Rows.Count < 1)
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.Ev())));

            bool bRegisterEnabled = (((int)dataSetAccessAreaGroup.Tables[0].Rows[0][Messages.EW()] & 0x00010) != 0x00000);

            if (CH.a() == Messages.dX())
            {
                return A(builder.A(Cg, new DataSetFlagResponse<DataSetDrop, bool>(new DataSetDrop(dataSetAccessAreaGroup, Messages.p()), bRegisterEnabled)));
            }

            string strRegisterMessage;
            if (CH.b().ContainsKey(Messages.Ew()))
            {
                if (!CI.Contains(EntryKind.Code114))
                    return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.EY())));

                lock (Ch)
                {
                    if (Ch.SilenceAlarms(new int[] { iGroupID }))
                        strRegisterMessage = Messages.EX();
                    else
                        strRegisterMessage = Messages.Ex();
                }
            }
            else if (CH.b().ContainsKey(Messages.Ey()))
            {
                if (!CI.Contains(EntryKind.Code90))
                    return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.eC())));
                if (!CH.b().ContainsKey(Messages.EZ()))
                    return Redirect(builder, Messages.Ey(), Messages.ea(), iGroupID, dataSetAccessAreaGroup);

                strRegisterMessage = SendDoorCommand(iGroupID, 1, Messages.eB(), Messages.eb());
            }
            else if (CH.b().ContainsKey(Messages.ec()))
            {
                if (!CI.Contains(EntryKind.Code102))
                    return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.ee())));
                if (!CH.b().ContainsKey(Messages.EZ()))
                    return Redirect(builder, Messages.ec(), Messages.eD(), iGroupID, dataSetAccessAreaGroup);

                strRegisterMessage = SendDoorCommand(iGroupID, 2, Messages.ed(), Messages.eE());
            }
            else if (CH.b().ContainsKey(Messages.eF()))
            {
                if (!CI.Contains(EntryKind.Code101))
                    return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.eH())));
                if (!CH.b().ContainsKey(Messages.EZ()))
                    return Redirect(builder, Messages.eF(), Messages.ef(), iGroupID, dataSetAccessAreaGroup);

                strRegisterMessage = SendDoorCommand(iGroupID, 0, Messages.eG(), Messages.eg());
            }
            else
            {
                strRegisterMessage = Messages.eh();
            }
            return A(builder.A(Cg, new DataSetFlagStringResponse<DataSetDrop, bool, string>(new DataSetDrop(dataSetAccessAreaGroup, Messages.p()), bRegisterEnabled, strRegisterMessage)));
        }
    }
}
