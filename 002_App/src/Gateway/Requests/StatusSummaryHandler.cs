using System;
using System.Collections.Generic;
using App.AccessControl;
using Net2WebServer;
using Messages = Strings.Messages;

namespace Gateway.Requests
{
    public class StatusSummaryHandler : h
    {
        public StatusSummaryHandler(string sDirectory, Net2Client net2Client, IDataRepository repository, IEntryLookup lookup)
            : base(sDirectory, net2Client, repository, lookup)
        {
        }

        public byte[] RenderStatusSummary()
        {
            E builder = E.A();
            Dictionary<string, string> statusList = new Dictionary<string, string>();

            bool bEnabled = CI.Contains(EntryKind.Code35) && CI.Contains(EntryKind.Code34);
            string strState = bEnabled ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.FD(), strState);

            strState = CI.Contains(EntryKind.Code36) ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.Fd(), strState);

            bEnabled = CI.Contains(EntryKind.Code38) && CI.Contains(EntryKind.Code39) && CI.Contains(EntryKind.Code37);
            strState = bEnabled ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.FE(), strState);

            strState = CI.Contains(EntryKind.Code30) ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.Fe(), strState);

            strState = CI.Contains(EntryKind.Code31) ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.FF(), strState);

            strState = CI.Contains(EntryKind.Code33) ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.Ff(), strState);

            strState = CI.Contains(EntryKind.Code31) ? Messages.Fc() : Messages.FC();
            statusList.Add(Messages.FG(), strState);

            return A(builder.A(Cg, new DictionaryOnlyResponse<Dictionary<string, string>>(statusList)));
        }
    }
}
