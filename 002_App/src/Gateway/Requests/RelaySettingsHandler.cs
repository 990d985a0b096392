/*
 * Shows and switches the relays of one IO board. RenderRelay sends dX requests to RenderBoard and
 * all others to SwitchRelay, and both use BuildRelayTable to merge the board's inputs and outputs
 * by position into one nine-column table. SwitchRelay works in two rounds. Without the EZ key it
 * renders a confirmation page that carries the form keys and values forward. With the key it
 * changes one relay setting, sends the settings list back to the board, waits, and rebuilds the
 * table.
 */
using App.AccessControl;
using System;
using System.Collections.Generic;
using Net2WebServer;
using Paxton.Net2.OemClientLibrary;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    internal class RelaySettingsHandler : PageHandler
    {
        public RelaySettingsHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        /// <summary>
        /// Builds one table of board rows. Each input becomes a row; outputs are then paired with
        /// rows by position, filling columns 5 to 8 of existing rows and adding rows only when
        /// outputs outnumber inputs. With 4 inputs and 2 outputs there are 4 rows, with outputs on
        /// rows 0 and 1. With 2 inputs and 4 outputs, rows 2 and 3 are added with input id -1.
        /// </summary>
        private System.Data.DataSet BuildRelayTable(int boardId, string boardName)
        {
            System.Data.DataSet returnDataSet = new System.Data.DataSet();
            // The nine columns are filled by index below: 0 and 1 hold the board id and name, 2 to
            // 4 come from an input row, 5 to 7 come from an output row, and 8 is the zero-based
            // output position.
            System.Data.DataTable returnDataTable = returnDataSet.Tables.Add(Messages.eI());
            returnDataTable.Columns.Add(Messages.CN(), typeof(Int32));
            returnDataTable.Columns.Add(Messages.ei(), typeof(String));
            returnDataTable.Columns.Add(Messages.eJ(), typeof(Int32));
            returnDataTable.Columns.Add(Messages.ej(), typeof(String));
            returnDataTable.Columns.Add(Messages.Co(), typeof(Boolean));
            returnDataTable.Columns.Add(Messages.eK(), typeof(Int32));
            returnDataTable.Columns.Add(Messages.ek(), typeof(String));
            returnDataTable.Columns.Add(Messages.eL(), typeof(Boolean));
            returnDataTable.Columns.Add(Messages.el(), typeof(Int32));

            System.Data.DataSet inDataSet;
            System.Data.DataSet outDataSet;

            // Both reads share one lock, so no other code that locks Client runs between them.
            lock (Client)
            {
                inDataSet = Client.GetIoBoardInputs(boardId);
                outDataSet = Client.GetIoBoardOutputs(boardId);
            }
            // Only a single-table, non-empty input result is used; a null, multi-table or empty
            // result adds no input rows.
            if (inDataSet != null && inDataSet.Tables.Count == 1 && inDataSet.Tables[0].Rows.Count > 0)
            {
                // The counter increases for every input, named or not, so an unnamed input is
                // labelled by its 1-based position; the third input, for example, gets eM
                // formatted with 3.
                int iInCount = 1;
                foreach (System.Data.DataRow row in inDataSet.Tables[0].Rows)
                {
                    System.Data.DataRow row1 = returnDataTable.NewRow();
                    row1[0] = boardId;
                    row1[1] = boardName;
                    row1[2] = row[0];
                    if (row[1] == System.DBNull.Value)
                    {
                        row1[3] = string.Format(Messages.eM(), iInCount);
                    }
                    else
                    {
                        row1[3] = (String)row[1];
                    }
                    row1[4] = row[2];
                    // These are placeholders for the output columns, overwritten below if an
                    // output is paired with this row: id -1, name Messages.p(), false and position
                    // 0.
                    row1[5] = -1;
                    row1[6] = Messages.p();
                    row1[7] = false;
                    row1[8] = 0;
                    iInCount++;
                    returnDataTable.Rows.Add(row1);
                }
            }
            if (outDataSet != null && outDataSet.Tables.Count == 1 && outDataSet.Tables[0].Rows.Count > 0)
            {
                // iRowCount is the zero-based position used for pairing and for column 8, while
                // outcount is the 1-based number used in default output labels, so outcount is
                // always iRowCount plus one.
                int iRowCount = 0, outcount = 1;
                foreach (System.Data.DataRow row in outDataSet.Tables[0].Rows)
                {
                    // Output n always ends up in row n. Once the inputs run out, Rows.Count equals
                    // iRowCount, so the new row is appended at that index.
                    if (returnDataTable.Rows.Count > iRowCount)
                    {
                        returnDataTable.Rows[iRowCount][5] = row[0];
                        if (row[1] == System.DBNull.Value)
                        {
                            returnDataTable.Rows[iRowCount][6] = string.Format(Messages.em(), outcount);
                        }
                        else
                        {
                            returnDataTable.Rows[iRowCount][6] = (String)row[1];
                        }
                        returnDataTable.Rows[iRowCount][7] = row[2];
                        returnDataTable.Rows[iRowCount][8] = iRowCount;
                    }
                    else
                    {
                        System.Data.DataRow row1 = returnDataTable.NewRow();
                        row1[0] = boardId;
                        row1[1] = boardName;
                        // An output-only row gets input placeholders: id -1, name Messages.p() and
                        // false.
                        row1[2] = -1;
                        row1[3] = Messages.p();
                        row1[4] = false;
                        row1[5] = row[0];
                        if (row[1] == System.DBNull.Value)
                        {
                            row1[6] = string.Format(Messages.em(), outcount);
                        }
                        else
                        {
                            row1[6] = (String)row[1];
                        }
                        row1[7] = row[2];
                        row1[8] = iRowCount;
                        returnDataTable.Rows.Add(row1);
                    }
                    iRowCount++;
                    outcount++;
                }
            }
            return returnDataSet;
        }

        /// <summary>
        /// Renders the relay table for the board id (ER) and board name (eN) given in the request.
        /// The caller needs Code37, Code38 and Code39, and an empty table gives the en error.
        /// </summary>
        private byte[] RenderBoard()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            if (!(Rights.Contains(EntryKind.Code38) && Rights.Contains(EntryKind.Code39) && Rights.Contains(EntryKind.Code37)))
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.eO())));

            int iBoardID;
            string strName;
            try
            {
                iBoardID = Parameters.GetInt(Messages.ER());
                strName = Parameters.GetString(Messages.eN());
            }
            catch (DataAccessException ex)
            {
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }

            System.Data.DataSet relayDataSet = BuildRelayTable(iBoardID, strName);
            // BuildRelayTable always returns a set with one table, so this branch is taken when
            // the board reports no inputs and no outputs.
            if (relayDataSet == null || relayDataSet.Tables.Count < 1 || relayDataSet.Tables[0].Rows.Count < 1)
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.en())));

            bool bValid = Rights.Contains(EntryKind.Code37) && Rights.Contains(EntryKind.Code38) && Rights.Contains(EntryKind.Code39);
            return ToBytes(renderer.Render(PageName, new DataSetValidResponse<DataSetDrop, bool>(new DataSetDrop(relayDataSet, Messages.p()), bValid)));
        }

        /// <summary>
        /// Scans slots 0 to 19 and returns the first one whose eo key is in the request, or -1 when
        /// none is. With keys for slots 3 and 7 present, for example, it returns 3.
        /// </summary>
        private int FindRelaySlot()
        {
            for (int iSlot = 0; iSlot < 20; iSlot++)
            {
                string strKey = string.Format(Messages.eo(), iSlot);
                if (Parameters.Has(strKey))
                    return iSlot;
            }
            return -1;
        }

        private byte[] SwitchRelay()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            if (!Rights.Contains(EntryKind.Code29))
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.eP())));

            string strName, strRelayName;
            string strBoardKey, strNameKey, strRelayNameKey, strRelayKey, strStateKey;
            int iBoardID;
            // iIndex first holds the form slot, which is used to build the five field keys. It is
            // then overwritten with the relay index read from the form.
            int iIndex = FindRelaySlot();
            // The slot key is built before iIndex is overwritten, so the confirmation page can
            // send the same slot key back.
            string strSlotKey = string.Format(Messages.eo(), iIndex);
            bool bSwitchOn;
            try
            {
                strBoardKey = string.Format(Messages.ep(), iIndex);
                strNameKey = string.Format(Messages.eQ(), iIndex);
                strRelayNameKey = string.Format(Messages.eq(), iIndex);
                strRelayKey = string.Format(Messages.eR(), iIndex);
                strStateKey = string.Format(Messages.er(), iIndex);
                // A missing or malformed field becomes DataAccessException and is rendered as an
                // error page.
                iBoardID = Parameters.GetInt(strBoardKey);
                strName = Parameters.GetString(strNameKey);
                strRelayName = Parameters.GetString(strRelayNameKey);
                iIndex = Parameters.GetInt(strRelayKey);
                bSwitchOn = Parameters.GetBool(strStateKey);
            }
            catch (DataAccessException ex)
            {
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }

            // In the first round nothing is switched. The confirmation page receives the values
            // and their key names, so the resubmission rebuilds the same request with EZ added.
            if (!Parameters.GetAll().ContainsKey(Messages.EZ()))
            {
                string strState = bSwitchOn ? Messages.es() : Messages.eS();
                return ToBytes(renderer.Render(Messages.eT(), new PageSettingsResponse<string, string, string, string, int, string, string, int, bool, string, string, string, string, string, string>(
                    Messages.dK(),
                    string.Format(Messages.et(), iBoardID, strName),
                    string.Format(Messages.eU(), strState, strRelayName, strName),
                    strState, iBoardID, strName, strRelayName, iIndex, bSwitchOn,
                    strBoardKey, strNameKey, strRelayNameKey, strRelayKey, strStateKey,
                    strSlotKey)));
            }

            System.Data.DataSet relayDataSet = null;
            string strMessage;
            try
            {
                List<IoBoardRelaySetting> settingList;
                lock (Client)
                {
                    // The settings list is read under one lock and sent back under a separate one,
                    // so other code that locks Client can run between the read and the write.
                    settingList = Client.GetRelaySettings(iBoardID);
                }

                // Switch the configured relay line
                settingList[iIndex].RelaySetting = bSwitchOn
                    ? IoBoardRelaySetting.IoBoardSettingStates.RELAY_ON
                    : IoBoardRelaySetting.IoBoardSettingStates.RELAY_OFF;

                // Send the relay instruction to the IO board
                bool bSent;
                lock (Client)
                {
                    // The whole list is sent, with only the entry at iIndex changed.
                    bSent = Client.ActivateBoardRelays(iBoardID, settingList);
                }
                // A false return gives the eV message, but the method still goes on to rebuild the
                // table.
                if (bSent)
                    strMessage = string.Format(Messages.eu(), bSwitchOn ? Messages.es() : Messages.eS(), strRelayName);
                else
                    strMessage = Messages.eV();

                // Blocks this request's thread for 3000 ms (3 seconds) before the board is read
                // again, so the rebuilt table reflects the state after that pause.
                System.Threading.Thread.Sleep(3000);
                relayDataSet = BuildRelayTable(iBoardID, strName);
            }
            catch (ServerException)
            {
                // If the ServerException came before the rebuild, relayDataSet stays null, and the
                // page is rendered with the ev message.
                strMessage = Messages.ev();
            }
            // The last flag is whether the caller holds Code29, the same right required at entry.
            return ToBytes(renderer.Render(PageName, new DataSetMessageResponse<DataSetDrop, string, bool>(new DataSetDrop(relayDataSet, Messages.p()), strMessage, Rights.Contains(EntryKind.Code29))));
        }

        /// <summary>
        /// Routes by request method: dX shows the board, and anything else runs the switch flow.
        /// </summary>
        public byte[] RenderRelay()
        {
            if (Parameters.GetHttpMethod() == Messages.dX())
                return RenderBoard();
            return SwitchRelay();
        }
    }
}
