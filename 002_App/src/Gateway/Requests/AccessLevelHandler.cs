/*
 * Serves a door page and the actions that can be taken on it. RenderAccessLevel checks rights,
 * reads the door id, loads the door row, and then either shows the page or runs one action. The
 * action is chosen by which form key is present: silencing alarms, or sending door command 1, 2 or
 * 0. Door commands need an EZ confirmation key; without it, Redirect renders a confirmation page
 * that carries the door id and the action key. Each call to the shared Client is made inside a
 * lock on it.
 */
using System;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class AccessLevelHandler : PageHandler
    {
        public AccessLevelHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        /// <summary>
        /// Builds the confirmation page. The door id goes into a one-element string array, and the
        /// title is the prefix followed by the door row's CM column, so prefix "P" and name "N"
        /// give "PN". It needs doorDataSet to have at least one row, which RenderAccessLevel checks
        /// before calling it.
        /// </summary>
        private byte[] Redirect(TemplateRenderer renderer, string strModeKey, string strTitlePrefix, int iDoorID, System.Data.DataSet doorDataSet)
        {
            string[] ids = new string[] { iDoorID.ToString() };
            string strTitle = string.Concat(strTitlePrefix, doorDataSet.Tables[0].Rows[0][Messages.CM()]);
            return ToBytes(renderer.Render(Messages.Ez(), new RedirectResponse<string, string, string[], string, string>(Messages.dL(), string.Concat(Messages.eA(), iDoorID), ids, strModeKey, strTitle)));
        }

        /// <summary>
        /// Sends one control command to a door and returns one of the two given messages. Only
        /// ServerException becomes the error message; any other exception propagates.
        /// </summary>
        private string SendDoorCommand(int iDoorID, byte command, string strSuccessMessage, string strErrorMessage)
        {
            try
            {
                lock (Client)
                {
                    Client.ControlDoor(iDoorID, command);
                }
                return strSuccessMessage;
            }
            catch (ServerException)
            {
                return strErrorMessage;
            }
        }

        public byte[] RenderAccessLevel()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            // Code36 is needed for any use of this page and is checked before the id is parsed.
            if (!Rights.Contains(EntryKind.Code36))
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.EV())));

            int iDoorID;
            try
            {
                // A missing or non-integer id surfaces as DataAccessException and is shown as an
                // error page.
                iDoorID = Parameters.GetInt(Messages.ER());
            }
            catch (DataAccessException ex)
            {
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }

            System.Data.DataSet doorDataSet;
            lock (Client)
            {
                doorDataSet = Client.GetDoors(iDoorID);
            }
            // This guards the row-zero reads below and in Redirect; a null set, a set with no
            // tables or a table with no rows all give the Ev error.
            if (doorDataSet == null || doorDataSet.Tables.Count < 1 || doorDataSet.Tables[0].Rows.Count < 1)
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.Ev())));

            // Tests bit 0x10 of the EW column. For example, 0x13 & 0x10 = 0x10 gives true, and
            // 0x0F & 0x10 = 0 gives false.
            bool bRegisterEnabled = (((int)doorDataSet.Tables[0].Rows[0][Messages.EW()] & 0x00010) != 0x00000);

            // For the dX method the page is shown with the flag, and no action runs.
            if (Parameters.GetHttpMethod() == Messages.dX())
            {
                return ToBytes(renderer.Render(PageName, new DataSetFlagResponse<DataSetDrop, bool>(new DataSetDrop(doorDataSet, Messages.p()), bRegisterEnabled)));
            }

            string strRegisterMessage;
            // The branches are tried in this order and the first key present wins, so a request
            // holding both Ew and Ey only silences alarms.
            if (Parameters.GetAll().ContainsKey(Messages.Ew()))
            {
                // Each action has its own right, checked after the page right Code36.
                if (!Rights.Contains(EntryKind.Code114))
                    return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.EY())));

                lock (Client)
                {
                    // Silencing alarms has no confirmation step, unlike the door commands below,
                    // and its result picks between the EX and Ex messages.
                    if (Client.SilenceAlarms(new int[] { iDoorID }))
                        strRegisterMessage = Messages.EX();
                    else
                        strRegisterMessage = Messages.Ex();
                }
            }
            else if (Parameters.GetAll().ContainsKey(Messages.Ey()))
            {
                if (!Rights.Contains(EntryKind.Code90))
                    return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.eC())));
                // Without EZ the request gets a confirmation page instead of an action; the
                // resubmission that carries EZ reaches the command.
                if (!Parameters.GetAll().ContainsKey(Messages.EZ()))
                    return Redirect(renderer, Messages.Ey(), Messages.ea(), iDoorID, doorDataSet);

                strRegisterMessage = SendDoorCommand(iDoorID, 1, Messages.eB(), Messages.eb());
            }
            else if (Parameters.GetAll().ContainsKey(Messages.ec()))
            {
                if (!Rights.Contains(EntryKind.Code102))
                    return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.ee())));
                if (!Parameters.GetAll().ContainsKey(Messages.EZ()))
                    return Redirect(renderer, Messages.ec(), Messages.eD(), iDoorID, doorDataSet);

                strRegisterMessage = SendDoorCommand(iDoorID, 2, Messages.ed(), Messages.eE());
            }
            else if (Parameters.GetAll().ContainsKey(Messages.eF()))
            {
                if (!Rights.Contains(EntryKind.Code101))
                    return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.eH())));
                if (!Parameters.GetAll().ContainsKey(Messages.EZ()))
                    return Redirect(renderer, Messages.eF(), Messages.ef(), iDoorID, doorDataSet);

                strRegisterMessage = SendDoorCommand(iDoorID, 0, Messages.eG(), Messages.eg());
            }
            else
            {
                // When no action key is present, the page is shown with the eh message.
                strRegisterMessage = Messages.eh();
            }
            return ToBytes(renderer.Render(PageName, new DataSetFlagStringResponse<DataSetDrop, bool, string>(new DataSetDrop(doorDataSet, Messages.p()), bRegisterEnabled, strRegisterMessage)));
        }
    }
}
