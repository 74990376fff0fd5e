/*
 * Queries the Windows Security Center WMI namespace for registered antispyware, antivirus and
 * firewall products. Each result comes back as a Solution holding its display name and raw
 * productState. The three public finders differ only in the WMI class name they pass to FindAll,
 * which builds a WQL SELECT over that class.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace TalvaVel.Common.Security
{
    internal static class Center
    {
        public static List<Solution> FindAllAntispywares()
        {
            return FindAll("AntiSpywareProduct");
        }

        public static List<Solution> FindAllAntiviruses()
        {
            return FindAll("AntiVirusProduct");
        }

        public static List<Solution> FindAllFirewalls()
        {
            return FindAll("FirewallProduct");
        }

        private static List<Solution> FindAll(string kind)
        {
            var list = new List<Solution>();
            try
            {
                using (var searcher = new ManagementObjectSearcher(_scope, "SELECT displayName, productState FROM " + kind))
                {
                    foreach (var item in searcher.Get())
                    {
                        list.Add(new Solution((string)item["displayName"], Convert.ToUInt32(item["productState"])));
                    }
                }
            }
            catch (Exception)
            {
                // The security center is absent here (Windows Server, another system); Logger calls this, so it logs nothing.
            }
            // A failure partway through keeps the items already read, so the list may be partial
            // or empty.
            return list;
        }

        private static readonly string _scope = @"root\SecurityCenter2";
    }
}
