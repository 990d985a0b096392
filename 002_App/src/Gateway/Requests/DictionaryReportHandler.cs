/*
 * Shows a report form and its results, both guarded by Code30. Door and user name maps are loaded
 * first on every request and passed to the page either way. The dX method shows the form, filled
 * from the request's parameters or from a default start one day back. Any other method builds the
 * report with SecondaryDataBuilder from the same parameters and renders it with those parameters
 * echoed back.
 */
using System;
using System.Collections.Generic;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class DictionaryReportHandler : PageHandler
    {
        public DictionaryReportHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderDictionaryReport()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            Dictionary<int, string> doorNames, userNames;
            // Both maps are read under one lock, so no other code that locks Client runs between
            // the two reads. This happens before the rights check.
            lock (Client)
            {
                doorNames = Client.GetDoorNames();
                userNames = Client.GetUserNames();
            }

            if (Parameters.GetHttpMethod() == Messages.dX())
            {
                if (!Rights.Contains(EntryKind.Code30))
                    return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.FA())));

                Dictionary<string, string> settings;
                // An empty request gets a default setting: ER is set to the time 1440 minutes (24
                // hours) before now, as formatted by FormDate.
                if (Parameters.GetAll().Count <= 0)
                {
                    settings = new Dictionary<string, string>();
                    settings[Messages.ER()] = FormDate.MinutesFromNow(-1440d);
                }
                else
                {
                    settings = Parameters.GetAll();
                }
                return ToBytes(renderer.Render(PageName, new DictionaryResponse<Dictionary<string, string>, DictionaryDrop<int, string>, DictionaryDrop<int, string>>(settings, new DictionaryDrop<int, string>(doorNames), new DictionaryDrop<int, string>(userNames))));
            }

            if (!Rights.Contains(EntryKind.Code30))
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(Messages.FA())));

            System.Data.DataSet reportDataSet;
            try
            {
                lock (Client)
                {
                    // The builder runs while Client is locked, so its work does not interleave
                    // with other holders of that lock.
                    reportDataSet = new SecondaryDataBuilder(Client, Parameters, Rights).GetDataSet();
                }
            }
            catch (DataAccessException ex)
            {
                // A DataAccessException from the builder is shown as an error page instead of the
                // report.
                return ToBytes(renderer.Render(Messages.Er(), new ErrorResponse<string>(ex.Message)));
            }
            // Parameters.GetAll() is passed back as the form settings, so the form reopens with
            // the values that produced the report.
            return ToBytes(renderer.Render(PageName, new DictionaryDataSetResponse<DataSetDrop, Dictionary<string, string>, DictionaryDrop<int, string>, DictionaryDrop<int, string>>(new DataSetDrop(reportDataSet, Messages.p()), Parameters.GetAll(), new DictionaryDrop<int, string>(doorNames), new DictionaryDrop<int, string>(userNames))));
        }
    }
}
