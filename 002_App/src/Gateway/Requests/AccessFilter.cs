/*
 * Builds a fixed set of EntryKind values from a numeric level chosen once in the constructor, then
 * answers membership queries against it. The constructor sends each known level to one population
 * method: 0 and 10 add every kind, 20 and 30 add the same standard list, 40 adds a limited list,
 * and 45 adds two kinds. Any other level leaves the set empty, so Contains is false for every
 * kind. Each population method walks Enum.GetValues and filters with a switch, so only defined
 * enum members can enter the set, and GetEntries hands out a copied list.
 */
namespace Gateway.Requests
{
    public class AccessFilter : App.AccessControl.IEntryLookup
    {
        /// <summary>
        /// Filled only during construction and never changed afterwards; the HashSet ignores any
        /// kind added twice.
        /// </summary>
        private System.Collections.Generic.HashSet<App.AccessControl.EntryKind> entries = new System.Collections.Generic.HashSet<App.AccessControl.EntryKind>();
        /// <summary>
        /// Each case returns right after one population call, so levels never combine. For example,
        /// level 45 yields only {Code30, Code135}, while level 25 or a negative level matches no
        /// case and leaves the set empty.
        /// </summary>
        public AccessFilter(int level)
        {
            switch (level)
            {
                case 0:
                {
                    this.AddAll();
                    return;
                }

                case 10:
                {
                    this.ApplyFullAccess();
                    return;
                }

                case 20:
                {
                    this.AddStandardKinds();
                    return;
                }

                case 30:
                {
                    this.ApplyStandardAccess();
                    return;
                }

                case 40:
                {
                    this.AddLimitedKinds();
                    return;
                }

                case 45:
                {
                    this.AddMinimalKinds();
                    return;
                }
            }
        }

        /// <summary>
        /// Adds every value Enum.GetValues returns; if several enum names share one underlying
        /// value, the set still holds that value once.
        /// </summary>
        private void AddAll()
        {
            foreach (App.AccessControl.EntryKind kind in System.Enum.GetValues(typeof(App.AccessControl.EntryKind)))
            {
                entries.Add(kind);
            }
        }

        /// <summary>
        /// Only delegates to AddAll, so level 10 produces exactly the same set as level 0.
        /// </summary>
        private void ApplyFullAccess()
        {
            this.AddAll();
        }

        /// <summary>
        /// Walks the whole enum but keeps just two kinds. Both are also in the limited and standard
        /// lists, so level 45 is contained in levels 40, 20 and 30.
        /// </summary>
        private void AddMinimalKinds()
        {
            foreach (App.AccessControl.EntryKind kind in System.Enum.GetValues(typeof(App.AccessControl.EntryKind)))
            {
                if (kind == App.AccessControl.EntryKind.Code30 || kind == App.AccessControl.EntryKind.Code135)
                {
                    entries.Add(kind);
                }
            }
        }

        /// <summary>
        /// Used for level 40 and keeps the 34 kinds listed in the switch; any other kind falls out
        /// of the switch without being added. A kind listed here but later removed from the enum
        /// would stop compiling, so the list cannot silently refer to a missing member.
        /// </summary>
        private void AddLimitedKinds()
        {
            foreach (App.AccessControl.EntryKind kind in System.Enum.GetValues(typeof(App.AccessControl.EntryKind)))
            {
                switch (kind)
                {
                    case App.AccessControl.EntryKind.Code25:
                    case App.AccessControl.EntryKind.Code26:
                    case App.AccessControl.EntryKind.Code30:
                    case App.AccessControl.EntryKind.Code31:
                    case App.AccessControl.EntryKind.Code32:
                    case App.AccessControl.EntryKind.Code33:
                    case App.AccessControl.EntryKind.Code34:
                    case App.AccessControl.EntryKind.Code35:
                    case App.AccessControl.EntryKind.Code42:
                    case App.AccessControl.EntryKind.Code43:
                    case App.AccessControl.EntryKind.Code44:
                    case App.AccessControl.EntryKind.Code46:
                    case App.AccessControl.EntryKind.Code47:
                    case App.AccessControl.EntryKind.Code48:
                    case App.AccessControl.EntryKind.Code49:
                    case App.AccessControl.EntryKind.Code50:
                    case App.AccessControl.EntryKind.Code51:
                    case App.AccessControl.EntryKind.Code52:
                    case App.AccessControl.EntryKind.Code53:
                    case App.AccessControl.EntryKind.Code105:
                    case App.AccessControl.EntryKind.Code108:
                    case App.AccessControl.EntryKind.Code113:
                    case App.AccessControl.EntryKind.Code116:
                    case App.AccessControl.EntryKind.Code118:
                    case App.AccessControl.EntryKind.Code119:
                    case App.AccessControl.EntryKind.Code120:
                    case App.AccessControl.EntryKind.Code133:
                    case App.AccessControl.EntryKind.Code135:
                    case App.AccessControl.EntryKind.Code139:
                    case App.AccessControl.EntryKind.Code142:
                    case App.AccessControl.EntryKind.Code144:
                    case App.AccessControl.EntryKind.Code146:
                    case App.AccessControl.EntryKind.Code148:
                    case App.AccessControl.EntryKind.Code155:
                    {
                        entries.Add(kind);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only delegates to AddStandardKinds, so level 30 produces the same set as level 20.
        /// </summary>
        private void ApplyStandardAccess()
        {
            this.AddStandardKinds();
        }

        /// <summary>
        /// Keeps the 50 kinds listed in the switch. It overlaps the limited list, for example
        /// Code30 to Code35, Code113 and Code148, but it is not a superset of it: Code25, Code26
        /// and Code43 appear only in the limited list. Widening a level therefore means editing the
        /// matching switch directly.
        /// </summary>
        private void AddStandardKinds()
        {
            foreach (App.AccessControl.EntryKind kind in System.Enum.GetValues(typeof(App.AccessControl.EntryKind)))
            {
                switch (kind)
                {
                    case App.AccessControl.EntryKind.Code1:
                    case App.AccessControl.EntryKind.Code5:
                    case App.AccessControl.EntryKind.Code11:
                    case App.AccessControl.EntryKind.Code12:
                    case App.AccessControl.EntryKind.Code13:
                    case App.AccessControl.EntryKind.Code14:
                    case App.AccessControl.EntryKind.Code15:
                    case App.AccessControl.EntryKind.Code16:
                    case App.AccessControl.EntryKind.Code17:
                    case App.AccessControl.EntryKind.Code19:
                    case App.AccessControl.EntryKind.Code20:
                    case App.AccessControl.EntryKind.Code24:
                    case App.AccessControl.EntryKind.Code27:
                    case App.AccessControl.EntryKind.Code28:
                    case App.AccessControl.EntryKind.Code30:
                    case App.AccessControl.EntryKind.Code31:
                    case App.AccessControl.EntryKind.Code32:
                    case App.AccessControl.EntryKind.Code33:
                    case App.AccessControl.EntryKind.Code34:
                    case App.AccessControl.EntryKind.Code35:
                    case App.AccessControl.EntryKind.Code41:
                    case App.AccessControl.EntryKind.Code42:
                    case App.AccessControl.EntryKind.Code46:
                    case App.AccessControl.EntryKind.Code47:
                    case App.AccessControl.EntryKind.Code48:
                    case App.AccessControl.EntryKind.Code49:
                    case App.AccessControl.EntryKind.Code50:
                    case App.AccessControl.EntryKind.Code51:
                    case App.AccessControl.EntryKind.Code52:
                    case App.AccessControl.EntryKind.Code53:
                    case App.AccessControl.EntryKind.Code54:
                    case App.AccessControl.EntryKind.Code55:
                    case App.AccessControl.EntryKind.Code65:
                    case App.AccessControl.EntryKind.Code68:
                    case App.AccessControl.EntryKind.Code69:
                    case App.AccessControl.EntryKind.Code70:
                    case App.AccessControl.EntryKind.Code72:
                    case App.AccessControl.EntryKind.Code73:
                    case App.AccessControl.EntryKind.Code86:
                    case App.AccessControl.EntryKind.Code87:
                    case App.AccessControl.EntryKind.Code91:
                    case App.AccessControl.EntryKind.Code99:
                    case App.AccessControl.EntryKind.Code100:
                    case App.AccessControl.EntryKind.Code113:
                    case App.AccessControl.EntryKind.Code114:
                    case App.AccessControl.EntryKind.Code125:
                    case App.AccessControl.EntryKind.Code135:
                    case App.AccessControl.EntryKind.Code148:
                    case App.AccessControl.EntryKind.Code174:
                    case App.AccessControl.EntryKind.Code175:
                    {
                        entries.Add(kind);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Constant-time hash lookup. It returns false for every kind when the constructor received
        /// an unlisted level.
        /// </summary>
        public bool Contains(App.AccessControl.EntryKind kind)
        {
            return entries.Contains(kind);
        }

        /// <summary>
        /// ToList copies the set, so callers cannot change the filter through the result. The order
        /// follows HashSet enumeration and is not guaranteed to match enum order.
        /// </summary>
        public System.Collections.Generic.IEnumerable<App.AccessControl.EntryKind> GetEntries()
        {
            return System.Linq.Enumerable.ToList(entries);
        }
    }
}
