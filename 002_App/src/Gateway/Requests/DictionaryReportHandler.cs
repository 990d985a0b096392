using System;
using System.Collections.Generic;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class DictionaryReportHandler : h
    {
        public DictionaryReportHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderDictionaryReport()
        {
            E builder = E.A();
            Dictionary<int, string> doorNames, userNames;
            lock (Ch)
            {
                doorNames = Ch.GetDoorNames();
                userNames = Ch.GetUserNames();
            }

            if (CH.a() == Messages.dX())
            {
                if (!CI.Contains(EntryKind.Code30))
                    return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.FA())));

                Dictionary<string, string> settings;
                if (CH.b().Count <= 0)
                {
                    settings = new Dictionary<string, string>();
                    settings[Messages.ER()] = t.A(-1440d);
                }
                else
                {
                    settings = CH.b();
                }
                return A(builder.A(Cg, new DictionaryResponse<Dictionary<string, string>, DictionaryDrop<int, string>, DictionaryDrop<int, string>>(settings, new DictionaryDrop<int, string>(doorNames), new DictionaryDrop<int, string>(userNames))));
            }

            if (!CI.Contains(EntryKind.Code30))
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(Messages.FA())));

            System.Data.DataSet reportDataSet;
            try
            {
                lock (Ch)
                {
                    reportDataSet = new SecondaryDataBuilder(Ch, CH, CI).GetDataSet();
                }
            }
            catch (DataAccessException ex)
            {
                return A(builder.A(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }
            return A(builder.A(Cg, new DictionaryDataSetResponse<DataSetDrop, Dictionary<string, string>, DictionaryDrop<int, string>, DictionaryDrop<int, string>>(new DataSetDrop(reportDataSet, Messages.p()), CH.b(), new DictionaryDrop<int, string>(doorNames), new DictionaryDrop<int, string>(userNames))));
        }
    }
}
