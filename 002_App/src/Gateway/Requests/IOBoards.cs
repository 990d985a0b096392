/*
 * Two read handlers for I/O board data, both demanding Code38, Code39 and Code37 from Policy and
 * otherwise throwing AccessDeniedException. One returns Store.GetIoBoards unchanged. The other
 * builds a one-row table from a board id and name taken from the request, using defaults when they
 * are absent. It then merges the Store's input and output datasets for that board into the same
 * DataSet. Store calls run inside lock(Store), which serializes them with every other handler
 * locking the same object.
 */
using System;
using System.Data;
using App.AccessControl;

namespace Gateway.Requests
{
    internal class SystemSnapshotLoader : DataSetProviderBase
    {
        public SystemSnapshotLoader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            // All three entries must be present, so lacking any one of them denies the request.
            if (Policy.Contains(EntryKind.Code38) && Policy.Contains(EntryKind.Code39) &&
                Policy.Contains(EntryKind.Code37))
            {
                lock (Store)
                {
                    return Store.GetIoBoards();
                }
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.IoBoardsAccessDenied());
            }
        }
    }

    internal class DataSetBuilder : DataSetProviderBase
    {
        public DataSetBuilder(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code38) && Policy.Contains(EntryKind.Code39) &&
                Policy.Contains(EntryKind.Code37))
            {
                // A missing parameter falls back to the default id. A present but non-numeric
                // value makes int.Parse throw FormatException before any Store data is read.
                int iBoardId = int.Parse(Options.GetParameterOrDefault(Strings.Messages.Param1(),
                                                                       Strings.Messages.DefaultIoBoardId()));
                string sBoardName = Options.GetParameterOrDefault(Strings.Messages.Param2(),
                                                                  Strings.Messages.DefaultIoBoardName());

                // The header table is added first, so it stays Tables[0]. DataSet.Merge matches
                // incoming tables by name: an incoming table whose name equals an existing one has
                // its rows merged into that table instead of being appended.
                DataSet oDataSet = new DataSet();
                DataTable oTable = oDataSet.Tables.Add();
                oTable.Columns.Add(Strings.Messages.IdColumn(), typeof(int));
                oTable.Columns.Add(Strings.Messages.NameColumn(), typeof(string));
                DataRow oRow = oTable.NewRow();
                oRow[0] = iBoardId;
                oRow[1] = sBoardName;
                oTable.Rows.Add(oRow);

                lock (Store)
                {
                    // Inputs and outputs are read under one lock, so no other handler locking
                    // Store can run between the two reads.
                    oDataSet.Merge(Store.GetIoBoardInputs(iBoardId));
                    oDataSet.Merge(Store.GetIoBoardOutputs(iBoardId));
                }
                return oDataSet;
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.IoBoardStateAccessDenied());
            }
        }
    }
}
