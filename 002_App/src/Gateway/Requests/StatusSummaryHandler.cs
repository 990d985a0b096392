/*
 * Builds a seven-entry dictionary and renders it. Each entry is set to the Fc value when the
 * caller holds the right or rights for that entry, and to FC otherwise. Nothing here reads the
 * client; the result depends only on Rights.
 */
using System;
using System.Collections.Generic;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class StatusSummaryHandler : PageHandler
    {
        public StatusSummaryHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderStatusSummary()
        {
            TemplateRenderer renderer = TemplateRenderer.GetInstance();
            Dictionary<string, string> statusList = new Dictionary<string, string>();

            // Some entries need several rights together: this one needs both Code35 and Code34,
            // and the FE entry needs all of Code37, Code38 and Code39.
            bool bEnabled = Rights.Contains(EntryKind.Code35) && Rights.Contains(EntryKind.Code34);
            string strState = bEnabled ? Messages.Fc() : Messages.FC();
            // Dictionary.Add throws on a repeated key, so the seven key strings must all differ.
            statusList.Add(Messages.FD(), strState);

            strState = Rights.Contains(EntryKind.Code36) ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.Fd(), strState);

            bEnabled = Rights.Contains(EntryKind.Code38) && Rights.Contains(EntryKind.Code39) && Rights.Contains(EntryKind.Code37);
            strState = bEnabled ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.FE(), strState);

            strState = Rights.Contains(EntryKind.Code30) ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.Fe(), strState);

            strState = Rights.Contains(EntryKind.Code31) ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.FF(), strState);

            strState = Rights.Contains(EntryKind.Code33) ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.Ff(), strState);

            // The FG entry uses Code31, the same right as FF, so the two entries always show the
            // same value.
            strState = Rights.Contains(EntryKind.Code31) ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.FG(), strState);

            return ToBytes(renderer.Render(PageName, new DictionaryOnlyResponse<Dictionary<string, string>>(statusList)));
        }
    }
}
